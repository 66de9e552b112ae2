/*
 * Wires the desktop app into an Autofac container and then brings it up. It registers the modules
 * and the storage client types and builds the container. It attaches the message callback to the
 * exception handler, runs the connection and version checks, and then runs the notification
 * settings checks. Finally it resolves the event provider. Container is set as soon as the build
 * finishes, so it stays set even when a check fails and Configure returns null.
 */
using Autofac;
using CyteVia.Application;
using CyteVia.About;
using CyteVia.Autofac;
using CyteVia.Exceptions;
using Intel.Optane.Pinning;
using Newtonsoft.Json.Linq;
using NLog;
using RST.Actions;
using RST.Data;
using RST.Data.SessionData;
using RST.Data.VolatileData;
using RST.Event;
using RstHsaMwRpcClient;
using RstHsaMwRpcClientInterface;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Application;
using RstInterfaces.Exceptions;
using RstInterfaces.Infrastructure;
using RstInterfaces.Pinning;
using RstInterfaces.Utils;
using RstViewModels.Autofac;
using MisaVio.Wpf.Utils;
using System.Globalization;
using AppModel = RstInfrastructure.AppModel.AppModel;

namespace MisaVio.Wpf.Autofac
{
    /// <summary>
    /// The desktop app's composition root: the models and view models of their modules over the
    /// storage service's data, actions and events. It touches no WPF type.
    /// </summary>
    public static class AutofacConfiguration
    {
        public static IContainer Container { get; private set; }

        /// <summary>
        /// Builds the container, runs the start-up checks and starts the storage events. The
        /// exception handler raises displayMessage for each critical error, from the start on; a
        /// failed check goes to that handler and gives no container.
        /// </summary>
        public static IContainer Configure(System.EventHandler<(string, string)> displayMessage = null)
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<DataModelsModule>();
            builder.RegisterModule<ActivityModule>();
            builder.RegisterModule<FunctionalitiesModule>();
            builder.RegisterModule<VerifiersModule>();
            builder.RegisterModule<FunctionalitiesViewModelsModule>();

            // A single RpcDataClient instance serves both the data reads and the actions.
            builder.RegisterType<RpcDataClient>().As<IRstDataSource>().As<IRstActionSource>().SingleInstance();
            // No lifetime is given, so Autofac's default applies and each resolve creates a new
            // event client.
            builder.RegisterType<RpcEventClient>().As<IRstEventSource>();
            builder.RegisterType<DataListFactory>().As<IDataListFactory<JObject>>().SingleInstance();
            // ExternallyOwned means the container never disposes RstData instances.
            builder.RegisterType<RstData>().As<IRstData>().ExternallyOwned();
            builder.RegisterType<RstVolatileData>().As<IRstVolatileData>().SingleInstance();
            builder.RegisterType<RstServerData>().As<IRstServerData>().SingleInstance();
            builder.RegisterType<RstActions>().As<IRstActions>().SingleInstance();
            builder.RegisterType<RstEventWorker>().As<IRstEventWorker>().SingleInstance();

            builder.Register(c => LogManager.GetLogger("RstHSA")).As<ILogger>().SingleInstance();
            builder.RegisterType<ResourceFetcher>().As<IResourceFetcher>().SingleInstance();
            builder.RegisterType<RstInfrastructure.Toast.Toast>().As<IToast>().SingleInstance();
            builder.RegisterType<AppModel>().As<IAppModel>().SingleInstance();
            builder.RegisterType<ExceptionHandler>().As<IExceptionHandler>().SingleInstance();
            // Registered through a lambda so that the app model's LocalSettings, not the model
            // itself, is passed in.
            builder.Register(c => new ApplicationSettings(c.Resolve<IAppModel>().LocalSettings, c.Resolve<IExceptionRaiser<HsaExceptionBase>>()))
                .As<IApplicationSettings>().SingleInstance();
            builder.RegisterType<SettingsOpener>().AsImplementedInterfaces();
            builder.RegisterType<PickerModel>().AsImplementedInterfaces();
            // The controller list function is called once, when AboutModel is resolved, so
            // AboutModel gets the controllers as they are at that moment.
            builder.Register(c => new AboutModel(c.Resolve<IAppModel>().Version, c.Resolve<IResourceFetcher>(), c.Resolve<System.Func<System.Collections.Generic.IEnumerable<RstInterfaces.Components.IControllerModel>>>()()))
                .AsImplementedInterfaces();
            builder.RegisterType<PinningServiceApi>().As<IPinningServiceApi>().SingleInstance();
            // The language is the UI culture name at the time Configure runs, for example "en-US".
            builder.RegisterType<RstViewModels.Main.MainViewModel>().AsImplementedInterfaces().SingleInstance()
                .WithParameter("language", CultureInfo.CurrentUICulture.Name);

            Container = builder.Build();

            var exceptionHandler = Container.Resolve<IExceptionHandler>();
            // Subscribed before the checks so that start-up failures reach displayMessage; a null
            // callback adds no handler.
            exceptionHandler.DisplayMessage += displayMessage;
            var startupCheckers = Container.Resolve<IStartupCheckers>();
            try
            {
                // Only HsaExceptionBase is caught; any other exception propagates out of
                // Configure.
                startupCheckers.ConnectionChecks(false, false);
                startupCheckers.CheckVersionCompatibility();
            }
            catch (HsaExceptionBase e)
            {
                // Blocks until the handler finishes, so the message is raised before null is
                // returned.
                exceptionHandler.Handle(e).GetAwaiter().GetResult();
                return null;
            }
            // Runs only after both checks succeed, outside the try, so its exceptions are not
            // handled here.
            startupCheckers.NotificationsSettingsChecks();
            // Resolved only so that it gets constructed; the instance is not kept.
            Container.Resolve<IRstAnyEventProvider>();
            return Container;
        }
    }
}
