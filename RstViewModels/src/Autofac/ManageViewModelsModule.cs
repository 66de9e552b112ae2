/*
 * Registers the Manage page's view models with Autofac. Each operation view model is keyed as an
 * IContextWithReload by a value from one of four context enums, so consumers select a screen by
 * key. The component, properties and actions view models are registered under their own
 * interfaces. Disk view models are built by a hand-written factory rather than the one Autofac
 * generates.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstViewModels.Components;
using RstViewModels.Components.Array;
using RstViewModels.Components.Disk;
using RstViewModels.Components.Volume;
using RstInterfaces.Components.Disk;
using RstInterfaces.Utils;
using RstViewModels.Manage;
using System;
using ArrayViewModel = RstViewModels.Components.Array.ArrayViewModel;
using DiskViewModel = RstViewModels.Components.Disk.DiskViewModel;
using VolumeViewModel = RstViewModels.Components.Volume.VolumeViewModel;

namespace RstViewModels.Autofac
{
    public class ManageViewModelsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<ManageViewModel>().AsImplementedInterfaces().WithAttributeFiltering();

            // Autofac compares keys with Equals, and enum equality includes the enum type, so
            // VolumeContextEnum.Rename cannot clash with a value of another enum that has the same
            // number. Keys within one enum must stay distinct, because registering two types under
            // the same key leaves the later one as the default for that key.
            builder.RegisterType<RenameVolumeViewModel>().Keyed<IContextWithReload>(VolumeContextEnum.Rename).WithAttributeFiltering();
            builder.RegisterType<InitializeVolumeViewModel>().Keyed<IContextWithReload>(VolumeContextEnum.Initialize);
            builder.RegisterType<VerifyVolumeViewModel>().Keyed<IContextWithReload>(VolumeContextEnum.Verify);
            builder.RegisterType<DeleteVolumeViewModel>().Keyed<IContextWithReload>(VolumeContextEnum.DeleteVolume);

            builder.RegisterType<ManageStorageViewModel>().Keyed<IContextWithReload>(StorageContextEnum.DeleteStorage).WithAttributeFiltering();
            builder.RegisterType<MarkAsSpareDiskViewModel>().Keyed<IContextWithReload>(DiskContextEnum.MarkAsSpare).WithAttributeFiltering();
            builder.RegisterType<ClearMetadataViewModel>().Keyed<IContextWithReload>(DiskContextEnum.ClearMetadataDisk).WithAttributeFiltering();

            builder.RegisterType<IncreaseVolumeSizeViewModel>().Keyed<IContextWithReload>(VolumeContextEnum.IncreaseSize);
            builder.RegisterType<ChangeCacheModeViewModel>().Keyed<IContextWithReload>(VolumeContextEnum.ChangeCacheMode);
            builder.RegisterType<AddDiskToArrayViewModel>().Keyed<IContextWithReload>(ArrayContextEnum.AddDiskToArray).WithAttributeFiltering();
            builder.RegisterType<AddVolumeToArrayViewModel>().Keyed<IContextWithReload>(ArrayContextEnum.AddVolumeToArray).WithAttributeFiltering();
            builder.RegisterType<ChangeRaidTypeViewModel>().Keyed<IContextWithReload>(VolumeContextEnum.ChangeRaidType).WithAttributeFiltering();
            builder.RegisterType<SafeDeviceRemovalViewModel>().Keyed<IContextWithReload>(DiskContextEnum.SafeDeviceRemoval).WithAttributeFiltering();
            builder.RegisterType<RebuildVolumeViewModel>().Keyed<IContextWithReload>(VolumeContextEnum.Rebuild).WithAttributeFiltering();
            builder.RegisterType<RestartAfterSafeDeviceRemovalViewModel>().Keyed<IContextWithReload>(DiskContextEnum.RestartAfterSafeDeviceRemoval).WithAttributeFiltering();

            builder.RegisterType<ArrayViewModel>().AsImplementedInterfaces();
            builder.RegisterType<ArrayActionsViewModel>().AsImplementedInterfaces().WithAttributeFiltering();

            builder.RegisterType<DiskViewModel>().AsImplementedInterfaces();
            // Resolving Func<IDiskModel, IDiskViewModel> returns this lambda. The properties
            // factory and the resource fetcher are resolved once, when the Func is built. Every
            // call then constructs DiskViewModel directly, so the DiskViewModel registration above
            // is not used for those instances.
            builder.Register<Func<IDiskModel, IDiskViewModel>>((args) =>
            {
                var propertiesFunc = args.Resolve<Func<IDiskModel, IDiskPropertiesViewModel>>();
                var resourceFetcher = args.Resolve<IResourceFetcher>();
                return model => new DiskViewModel(model, propertiesFunc, resourceFetcher);
            });

            // WithAttributeFiltering lets KeyFilter attributes on these constructors choose among
            // the keyed contexts.
            builder.RegisterType<DiskPropertiesViewModel>().AsImplementedInterfaces().WithAttributeFiltering();
            builder.RegisterType<DiskActionsViewModel>().AsImplementedInterfaces().WithAttributeFiltering();

            builder.RegisterType<VolumeViewModel>().AsImplementedInterfaces();
            builder.RegisterType<VolumePropertiesViewModel>().AsImplementedInterfaces();
            builder.RegisterType<VolumeActionsViewModel>().AsImplementedInterfaces().WithAttributeFiltering();

            builder.RegisterType<ATAPIDeviceViewModel>().AsImplementedInterfaces();
            builder.RegisterType<PortViewModel>().AsImplementedInterfaces();
            builder.RegisterType<StorageStatusViewModel>().AsImplementedInterfaces();
        }
    }
}
