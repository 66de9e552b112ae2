/*
 * Registers the data model types with an Autofac container so that disk, volume, array,
 * controller, Optane, port and ATAPI device models can be resolved through their interfaces. Most
 * types are registered by concrete class. Port and ATAPI device models are built by factory
 * lambdas that pick the concrete class from the runtime type of the typed parameters passed at
 * resolve time. One shared ModelsCache is exposed as both IModelsCache and IRefreshAction, and
 * each IEnumerable of a model interface is registered through a delegate that reads the matching
 * property of that cache.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

using Autofac;
using Autofac.Features.AttributeFilters;
using Autofac.Builder;
using Autofac.Core;
using NLog;

using RstInterfaces.ActivityManagement;
using RstInterfaces.Exceptions;
using RstInterfaces.Components;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.HybridDisk;
using RstInterfaces.Components.Port;

using RST.Types;
using CyteVia.Components;
using CyteVia.ActivityManagement;
using CyteVia.ActivityManagement.Polling;
using CyteVia.Exceptions;

namespace CyteVia.Autofac
{
    /// <summary>
    /// The CyteVia autofac module.
    /// </summary>
    public class DataModelsModule : global::Autofac.Module
    {
        #region Autofac.Module

        /// <summary>
        /// Load autofac modules
        /// </summary>
        /// <param name="builder">Autofac container builder.</param>
        protected override void Load(ContainerBuilder builder)
        {
            // AsImplementedInterfaces exposes ArrayModel only under its interfaces, so resolving
            // the concrete class itself fails. No lifetime is given, so each resolve creates a new
            // instance. WithAttributeFiltering makes Autofac honour filter attributes on the
            // constructor parameters. The same applies to every registration below that uses it.
            builder
                .RegisterType<ArrayModel>()
                    .AsImplementedInterfaces()
                    .WithAttributeFiltering();

            builder
                .RegisterType<ControllerModel>()
                    .AsImplementedInterfaces();

            builder
                .RegisterType<ThirdPartyControllerModel>()
                    .AsImplementedInterfaces();

            builder
                .RegisterType<DiskModel>()
                    .AsImplementedInterfaces()
                    .WithAttributeFiltering();

            builder
                .RegisterType<ThirdPartyDiskModel>()
                    .AsImplementedInterfaces()
                    .WithAttributeFiltering();

            builder
                .RegisterType<OptaneControllerModel>()
                    .AsImplementedInterfaces()
                    .WithAttributeFiltering();

            builder
                .RegisterType<OptaneDiskPairModel>()
                    .AsImplementedInterfaces();

            builder
                .RegisterType<OptaneOptimizationInfoModel>()
                    .AsImplementedInterfaces();

            builder
                .RegisterType<OptaneStatus>()
                    .AsImplementedInterfaces();

            builder
                .RegisterType<OptaneStatusChangedEventArgs>()
                    .AsImplementedInterfaces();

            // The caller must pass a TypedParameter as the first parameter. Its value decides the
            // concrete class: an IPhysicalInterface gives PortModel, and an
            // IThirdPartyPhysicalInterface gives ThirdPartyPortModel. The IPhysicalInterface check
            // runs first, so a value implementing both interfaces becomes a PortModel.
            builder
                .Register<IPortModel>((ctx, par) =>
                {
                    try
                    {
                        var logger = ctx.Resolve<ILogger>();
                        // If no parameter is passed, ElementAt throws. If the first parameter is
                        // not a TypedParameter, the cast throws. Both exceptions reach the catch
                        // below.
                        var physicalInterface = ((TypedParameter)par.ElementAt(0)).Value as IPhysicalInterface;
                        if (physicalInterface != null)
                        {
                            return new PortModel(physicalInterface, logger);
                        }

                        var physicalThirdPartyInterface = ((TypedParameter)par.ElementAt(0)).Value as IThirdPartyPhysicalInterface;
                        if (physicalThirdPartyInterface != null)
                        {
                            return new ThirdPartyPortModel(physicalThirdPartyInterface, logger);
                        }

                        // This is reached when the value is null or neither interface; it is
                        // wrapped immediately by the catch below.
                        throw new Exception("Unexpected type parameters");
                    }
                    catch (Exception ex)
                    {
                        // Every failure in this factory surfaces as an HsaException with
                        // ERROR_INTERNAL_ERROR and the original exception as inner exception. That
                        // includes failures resolving ILogger and failures in the model
                        // constructors.
                        throw new HsaException(ErrorCode.ERROR_INTERNAL_ERROR, "Unable to resolve IPortModel", ex, false);
                    }
                });

            // Needs at least two typed parameters: position 1 holds the parent IPortModel and
            // position 0 the device, as IDisk or IThirdPartyDisk. Both device kinds produce an
            // ATAPIDeviceModel through different constructor overloads. The parent is checked
            // first, so a null or wrongly typed parent fails even when the device is valid.
            builder
                .Register<IATAPIDeviceModel>((ctx, par) =>
                {
                    try
                    {
                        var parent = ((TypedParameter)par.ElementAt(1)).Value as IPortModel;
                        if (parent != null)
                        {
                            var physicalDevice = ((TypedParameter)par.ElementAt(0)).Value as IDisk;
                            if (physicalDevice != null)
                            {
                                return new ATAPIDeviceModel(physicalDevice, parent);
                            }

                            var physicalThirdPartyDevice = ((TypedParameter)par.ElementAt(0)).Value as IThirdPartyDisk;
                            if (physicalThirdPartyDevice != null)
                            {
                                return new ATAPIDeviceModel(physicalThirdPartyDevice, parent);
                            }
                        }

                        // This is reached when the parent is missing or the device matches neither
                        // interface; the catch below wraps it.
                        throw new Exception("Unexpected type parameters.");
                    }
                    catch (Exception ex)
                    {
                        throw new HsaException(ErrorCode.ERROR_INTERNAL_ERROR, "Unable to resolve IATAPIDeviceModel", ex, false);
                    }
                });

            builder
                .RegisterType<SystemInfoModel>()
                    .AsImplementedInterfaces();

            builder
                .RegisterType<VolatileOptaneMigrationModel>()
                    .AsImplementedInterfaces();

            // Any VolumeModel constructor parameter declared as IPolling<uint> receives a
            // VolumePolling instead of the default registration for that interface. Because it is
            // resolved by concrete type, the container must expose VolumePolling as itself, or
            // creating a VolumeModel fails.
            builder
                .RegisterType<VolumeModel>()
                    .WithParameter(new ResolvedParameter(
                        (pi, ctx) => pi.ParameterType == typeof(IPolling<uint>),
                        (pi, ctx) => ctx.Resolve<VolumePolling>()))
                    .AsImplementedInterfaces()
                    .WithAttributeFiltering();

            builder
                .RegisterType<HybridDiskModel>()
                    .AsImplementedInterfaces();

            builder
                .RegisterType<VolumeVolatileModel>()
                    .AsImplementedInterfaces();

            // SingleInstance gives one ModelsCache per container and shares it between both
            // services. A refresh triggered through IRefreshAction therefore changes the same
            // object the collection resolvers below read from.
            builder
                .RegisterType<ModelsCache>()
                    .SingleInstance()
                    .As<IModelsCache>()
                    .As<IRefreshAction>();

            builder
                .RegisterType<ModelsSet>()
                    .AsImplementedInterfaces();

            builder
                .RegisterType<VolatileModelsSet>()
                    .AsImplementedInterfaces();

            // Here we actually register access to models from models cache.
            builder.Register(ResolveDiskModels);

            builder.Register(ResolveThirdPartyDiskModels);

            builder.Register(ResolveVolumeModels);

            builder.Register(ResolveArrayModels);

            // This is the collection of existing pair models from the cache, unlike the
            // parameterised factory for a single pair registered further down.
            builder.Register(ResolveOptaneDiskPairModels);

            builder.Register(ResolveControllerModels);

            builder.Register(ResolveThirdPartyControllerModels);

            builder.Register(ResolveOptaneControllers);

            // Registers a factory for a single IOptaneDiskPairModel that takes its inputs from
            // resolve-time parameters. It does not read from the cache.
            builder.Register(ResolveOptaneDiskPair);

            builder.Register(ResolveOptaneStatus);

            builder.Register(ResolveVolatileOptaneMigrationModels);

            builder.Register(ResolveVolumeVolatileModels);

            builder.Register(ResolveVolatileOptaneOptimizationModels);

            builder.Register(ResolvePortModels);

            builder.Register(ResolveATAPIDeviceModels);

            builder.Register(ResolveSystemInfoModels);

            builder.Register(ResolveHybridDiskModels);

            builder
                .RegisterType<CompModelsService>()
                    .AsImplementedInterfaces();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Expects three parameters in order: the IOptaneDiskPair, the slow IDiskModel and the fast
        /// IDiskModel. A parameter that is not a TypedParameter, or has the wrong value type,
        /// yields null through the as casts. Fewer than three parameters make ElementAt throw. The
        /// model is built only when both disk Ids match the pair's handles. For example, with
        /// FastDiskHandle 5 and SlowDiskHandle 3, passing disks with Id 3 then 5 builds the model,
        /// while passing them swapped returns null.
        /// </summary>
        private IOptaneDiskPairModel ResolveOptaneDiskPair(
            IComponentContext context,
            IEnumerable<Parameter> parameters)
        {
            IOptaneDiskPairModel optaneDiskPairModel = null;

            var optaneDiskPair = (parameters.ElementAt(0) as TypedParameter)
                ?.Value as IOptaneDiskPair;
            var slowDisk = (parameters.ElementAt(1) as TypedParameter)
                ?.Value as IDiskModel;
            var fastDisk = (parameters.ElementAt(2) as TypedParameter)
                ?.Value as IDiskModel;

            if (optaneDiskPair != null &&
                slowDisk != null &&
                fastDisk != null &&
                fastDisk.Id == optaneDiskPair.FastDiskHandle &&
                slowDisk.Id == optaneDiskPair.SlowDiskHandle)
            {
                optaneDiskPairModel =
                    new OptaneDiskPairModel(optaneDiskPair, slowDisk, fastDisk);
            }

            return optaneDiskPairModel;
        }

        /// <summary>
        /// Each cache-backed resolver resolves the shared IModelsCache and returns one of its
        /// properties as the cache exposes it, with no filtering in this class. The results reflect
        /// the cache's state at the time of resolving.
        /// </summary>
        private IEnumerable<IDiskModel> ResolveDiskModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().DiskModels;
        }

        private IEnumerable<IThirdPartyDiskModel> ResolveThirdPartyDiskModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().ThirdPartyDiskModels;
        }

        private IEnumerable<IVolumeModel> ResolveVolumeModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().VolumeModels;
        }

        private IEnumerable<IArrayModel> ResolveArrayModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().ArrayModels;
        }

        private IEnumerable<IControllerModel> ResolveControllerModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().ControllerModels;
        }

        private IEnumerable<IThirdPartyControllerModel> ResolveThirdPartyControllerModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().ThirdPartyControllerModels;
        }

        private IEnumerable<IOptaneDiskPairModel> ResolveOptaneDiskPairModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().OptaneDiskPairModels;
        }

        /// <summary>
        /// The collection comes from OptaneStatusModels. OptaneStatus is also registered above
        /// under its own interfaces, but that registration does not feed this enumerable.
        /// </summary>
        private IEnumerable<IOptaneStatus> ResolveOptaneStatus(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().OptaneStatusModels;
        }

        private IEnumerable<IOptaneControllerModel> ResolveOptaneControllers(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().OptaneControllerModels;
        }

        private IEnumerable<IVolatileOptaneMigrationModel> ResolveVolatileOptaneMigrationModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().VolatileOptaneMigrationModels;
        }

        private IEnumerable<IVolumeVolatileModel> ResolveVolumeVolatileModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().VolumeVolatileModels;
        }

        /// <summary>
        /// This reads VolatileOptaneOptimizationModels but is typed as
        /// IOptaneOptimizationInfoModel. Consumers ask for
        /// IEnumerable&lt;IOptaneOptimizationInfoModel&gt; to receive it.
        /// </summary>
        private IEnumerable<IOptaneOptimizationInfoModel> ResolveVolatileOptaneOptimizationModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().VolatileOptaneOptimizationModels;
        }

        private IEnumerable<IPortModel> ResolvePortModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().PortModels;
        }

        private IEnumerable<ISystemInfoModel> ResolveSystemInfoModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().SystemInfoModels;
        }

        /// <summary>
        /// The cached ATAPI device models come from the cache property, not from the ATAPI factory
        /// registered above.
        /// </summary>
        private IEnumerable<IATAPIDeviceModel> ResolveATAPIDeviceModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().ATAPIDeviceModels;
        }

        /// <summary>
        /// HybridDiskModel is also registered by type above. Resolving
        /// IEnumerable&lt;IHybridDiskModel&gt; returns this cache property.
        /// </summary>
        private IEnumerable<IHybridDiskModel> ResolveHybridDiskModels(IComponentContext context)
        {
            return context.Resolve<IModelsCache>().HybridDiskModels;
        }

        #endregion
    }
}
