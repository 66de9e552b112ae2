/*
 * Maps each verifier to a VerifiersEnum key under a service type IVerifier<T>, where T is what the
 * verifier checks. Consumers obtain one by asking for both the key and that exact service type.
 * Registrations with WithAttributeFiltering can take keyed services in their own constructors.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using RST.Types;
using RstInterfaces.Components;
using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
using RstInterfaces.Verifiers;
using CyteVia.Verifiers;
using System.Collections.Generic;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.HybridDisk;

namespace CyteVia.Autofac
{
    public class VerifiersModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Registered only under the key, not as its own type or as an unkeyed interface, so a
            // consumer must request IVerifier<string> with key RAIDVolumeName; the same holds for
            // every keyed entry below.
            builder.RegisterType<NameVerifier>()
                .Keyed<IVerifier<string>>(VerifiersEnum.RAIDVolumeName);

            // WithAttributeFiltering applies to this verifier's own constructor, letting
            // KeyFilter-marked parameters receive keyed services.
            builder.RegisterType<MarkAsSpareVerifier>()
               .Keyed<IVerifier<IDiskModel>>(VerifiersEnum.MarkAsSpare)
               .WithAttributeFiltering();

            builder.RegisterType<MarkAsAvailableVerifier>()
                .Keyed<IVerifier<IDiskModel>>(VerifiersEnum.MarkAsAvailable);

            // Both the key and the generic argument must match on resolve; here the argument is a
            // tuple of a controller feature and a uint.
            builder.RegisterType<ControllerFeatureVerifier>()
                .Keyed<IVerifier<(ControllerFeaturesEnum, uint)>>(VerifiersEnum.ControllerFeatures);

            builder.RegisterType<DiskForRaidVerifier>()
                .Keyed<IVerifier<IDiskModel>>(VerifiersEnum.DiskForRAID)
                .WithAttributeFiltering();

            builder.RegisterType<ClearMetadataVerifier>()
               .Keyed<IVerifier<IDiskModel>>(VerifiersEnum.ClearMetadata)
               .WithAttributeFiltering();

            // The order of WithAttributeFiltering and Keyed in the chain does not change the
            // resulting registration.
            builder.RegisterType<DiskAddToArrayVerifier>()
                .WithAttributeFiltering()
                .Keyed<IVerifier<(IArrayModel, IDiskModel)>>(VerifiersEnum.DiskAddToArray);

            builder.RegisterType<ArrayDiskExpansionVerifier>()
                .Keyed<IVerifier<IArrayModel>>(VerifiersEnum.ArrayDiskExpansion)
                .WithAttributeFiltering();

            builder.RegisterType<DiskCompatibilityWithDisksSetVerifier>()
                .Keyed<IVerifier<(IDiskModel, IEnumerable<IDiskModel>)>>(VerifiersEnum.DiskCompatibilityWithDisksSet)
                .WithAttributeFiltering();

            // QuickRaidTransformationPossibility, NormalVolumeExpansion, MarkVolumeAsNormal and
            // VolumeRebuild share IVerifier<IVolumeModel>, so only the key tells them apart; the
            // IDiskModel and IArrayModel verifiers work the same way.
            builder.RegisterType<ChangeRaidTypeVerifier>()
                .WithAttributeFiltering()
                .Keyed<IVerifier<IVolumeModel>>(VerifiersEnum.QuickRaidTransformationPossibility);

            builder.RegisterType<IncreaseVolumeSizeVerifier>()
                .Keyed<IVerifier<IVolumeModel>>(VerifiersEnum.NormalVolumeExpansion);

            builder.RegisterType<ArrayVolumeExpansionVerifier>()
                .Keyed<IVerifier<IArrayModel>>(VerifiersEnum.ArrayVolumeExpansion)
                .WithAttributeFiltering();

            // Tuple element order is part of the service type, so (IArrayModel, RaidLevelEnum)
            // does not match a request for (RaidLevelEnum, IArrayModel).
            builder.RegisterType<RaidToArrayCompatibilityVerifier>()
                .Keyed<IVerifier<(IArrayModel, RaidLevelEnum)>>(VerifiersEnum.RaidToArrayCompatibility);

            builder.RegisterType<RaidLevelMigrationVerifier>()
                .WithAttributeFiltering()
                .Keyed<IVerifier<(IVolumeModel, RaidLevelEnum)>>(VerifiersEnum.RaidLevelMigration);

            builder.RegisterType<RAIDCreationVerifier>()
                .Keyed<IVerifier<IControllerModel>>(VerifiersEnum.RAIDCreation);

            // The only registration without a key, so it is resolved through the interfaces it
            // implements.
            builder.RegisterType<RAIDDataVerifier>().AsImplementedInterfaces();

            builder.RegisterType<MarkVolumeAsNormalVerifier>()
                .WithAttributeFiltering()
                .Keyed<IVerifier<IVolumeModel>>(VerifiersEnum.MarkVolumeAsNormal);

            // Disk comes first and volume second in this tuple; a request with the order reversed
            // finds nothing.
            builder.RegisterType<DiskForVolumeRebuildVerifier>()
                .Keyed<IVerifier<(IDiskModel, IVolumeModel)>>(VerifiersEnum.DiskForVolumeRebuild)
                .WithAttributeFiltering();

            builder.RegisterType<VolumeRebuildVerifier>()
                .Keyed<IVerifier<IVolumeModel>>(VerifiersEnum.VolumeRebuild)
                .WithAttributeFiltering();

            builder.RegisterType<MarkDiskAsNormalVerifier>()
                .Keyed<IVerifier<IDiskModel>>(VerifiersEnum.MarkDiskAsNormal)
                .WithAttributeFiltering();

            // Registered under the non-generic IVerifier service, where the key alone selects
            // among the VMD remapping, VMD scheduled, Optane available and hybrid device mode
            // verifiers.
            builder.RegisterType<VMDRemappingVerifier>()
                .Keyed<IVerifier>(VerifiersEnum.VMDRemappingStatus)
                .WithAttributeFiltering();

            builder.RegisterType<VMDScheduledVerifier>()
                .Keyed<IVerifier>(VerifiersEnum.VMDScheduledOperation)
                .WithAttributeFiltering();

            builder.RegisterType<OptaneReEnableVerifier>()
                .Keyed<IVerifier<IOptaneControllerModel>>(VerifiersEnum.OptaneReEnable);

            // Reached only through key OptaneAvailable, even though the class name refers to
            // pinning.
            builder.RegisterType<PinningAvaliableVerifier>()
                .Keyed<IVerifier>(VerifiersEnum.OptaneAvailable);

            // Reached only through key ChangeModeOnHybridDevice on the non-generic IVerifier
            // service.
            builder.RegisterType<PerformanceModeRecomendedVerifier>()
                .Keyed<IVerifier>(VerifiersEnum.ChangeModeOnHybridDevice);
        }
    }
}
