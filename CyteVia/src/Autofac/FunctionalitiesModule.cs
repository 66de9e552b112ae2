/*
 * Registers the application's feature models with Autofac, each exposed under every interface it
 * implements and created anew on each resolve unless marked otherwise. WithAttributeFiltering lets
 * a type's constructor parameters marked with a KeyFilter attribute receive keyed services, such
 * as the verifiers registered under VerifiersEnum keys in VerifiersModule.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using RstInterfaces.ActivityManagement;
using CyteVia.ActivityManagement.Polling;
using CyteVia.About;
using CyteVia.Main;
using CyteVia.Manage;
using CyteVia.Optane;
using CyteVia.Performance;
using CyteVia.RAID;
using CyteVia.Settings;
using CyteVia.ActivityManagement;
using CyteVia.Components;
using CyteVia.Pinning;

namespace CyteVia.Autofac
{
    public class FunctionalitiesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<MainModel>().AsImplementedInterfaces();

            builder.RegisterType<ManageModel>().AsImplementedInterfaces();
            builder.RegisterType<StorageModel>().AsImplementedInterfaces();
            builder.RegisterType<AddDiskToArrayModel>().AsImplementedInterfaces().WithAttributeFiltering();
            builder.RegisterType<AddVolumeToArrayModel>().AsImplementedInterfaces().WithAttributeFiltering();

            builder.RegisterType<RAIDModel>().AsImplementedInterfaces().WithAttributeFiltering();
            builder.RegisterType<RAIDDataModel>().AsImplementedInterfaces();
            builder.RegisterType<RAIDConfigurationModel>().AsImplementedInterfaces().WithAttributeFiltering();
            builder.RegisterType<RAIDConfirmationModel>().AsImplementedInterfaces();
            builder.RegisterType<RAIDSelectionModel>().AsImplementedInterfaces().WithAttributeFiltering();

            builder.RegisterType<SettingsModel>().AsImplementedInterfaces().WithAttributeFiltering();

            builder.RegisterType<PerformanceModel>().AsImplementedInterfaces();

            // Pinning: one manager for the pinning service, the cache statistics and the pinned
            // items it lists.
            builder.RegisterType<PinningManager>().AsImplementedInterfaces().SingleInstance();
            // With no SingleInstance, each resolve of PinningModel, PinnedItem or
            // CacheDataStatisticsModel creates a new object, while any of them that depends on the
            // pinning manager gets the same instance.
            builder.RegisterType<PinningModel>().AsImplementedInterfaces();
            builder.RegisterType<PinnedItem>().AsImplementedInterfaces();
            builder.RegisterType<CacheDataStatisticsModel>().AsImplementedInterfaces();

            // The IPolling constructor parameter is filled with OptanePolling resolved by its own
            // type, so OptanePolling must be resolvable as itself. Any other IPolling registration
            // is not used for OptaneModel.
            builder.RegisterType<OptaneModel>().AsImplementedInterfaces()
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(IPolling), (pi, ctx) => ctx.Resolve<OptanePolling>());

            builder.RegisterType<CopyrightNotice>().AsImplementedInterfaces();
        }
    }
}
