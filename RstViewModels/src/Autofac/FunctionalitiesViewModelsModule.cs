/*
 * Autofac module that registers the main window's feature view models and pulls in the Manage,
 * RAID, About and Optane modules, so loading this one module wires all of them. Registrations
 * marked WithAttributeFiltering honour KeyFilter attributes on their constructors.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using RstViewModels.Informations;
using RstViewModels.Informations.Notes;
using RstViewModels.Main;
using RstViewModels.Performance;
using RstViewModels.Pinning;
using RstViewModels.Settings;

namespace RstViewModels.Autofac
{
    public class FunctionalitiesViewModelsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // SingleInstance gives one shared MainViewModel for the container's lifetime. The
            // other registrations here use Autofac's default of a new instance per resolve.
            builder.RegisterType<MainViewModel>().AsImplementedInterfaces().SingleInstance();

            builder.RegisterType<InformationViewModel>().AsImplementedInterfaces();
            builder.RegisterType<NotesPriorities>().AsImplementedInterfaces();
            builder.RegisterType<NotificationsOffNoteViewModel>().AsImplementedInterfaces();
            builder.RegisterType<ChangeModeOnHybridDeviceNoteViewModel>().AsImplementedInterfaces().WithAttributeFiltering();

            // Registering a child module runs its Load against this same builder.
            builder.RegisterModule(new ManageViewModelsModule());
            builder.RegisterModule(new RAIDViewModelsModule());
            builder.RegisterModule(new AboutViewModelsModule());
            builder.RegisterModule(new OptaneViewModelsModule());

            builder.RegisterType<PerformanceViewModel>().AsImplementedInterfaces();

            builder.RegisterType<PinningAppViewModel>().AsImplementedInterfaces().WithAttributeFiltering();
            builder.RegisterType<PinningFilesAndFoldersViewModel>().AsImplementedInterfaces().WithAttributeFiltering();

            builder.RegisterType<SettingsViewModel>().AsImplementedInterfaces();
        }
    }
}
