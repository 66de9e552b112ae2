/*
 * The Optane state of one controller: enabled flag, status object, fast and slow disks, disk
 * pairs, concatenation state, sector sizes, data location, migration type, file cache size and
 * safe device removal flags.
 */
using System.Collections.Generic;
using RstInterfaces.Verifiers;
using RST.Types;

namespace RstInterfaces.Components
{
    public interface IOptaneControllerModel : IUpdatable
    {
        uint ControllerId { get; }
        IEnumerable<IOptaneDiskPairModel> DiskPairsModel { get;  }
        bool IsOptaneEnabled { get; }
        IOptaneStatus OptaneStatus { get;  }
        IDiskModel FastDisk { get; }
        IDiskModel SlowDisk { get; }
        OptaneVolumeConcatStateEnum OptaneVolumeConcatState { get; }
        /// <summary>
        /// Nullable values in this model are left without a value when not reported, unlike the
        /// plain bools.
        /// </summary>
        bool? IsSystemVolume { get; }
        uint? PhysicalSectorSize { get; }
        uint? LogicalSectorSize { get; }
        OptaneInitialDataLocationEnum InitialDataLocation { get; }
        OptaneMigrationTypeEnum? MigrationType { get; }
        ulong? FileCacheSize { get; }
        bool IsSafeDeviceRemovalSupported { get; }
        bool IsSafeDeviceRemovalOff { get; }
        /// <summary>
        /// Refreshes from raw IOptaneInfo together with prebuilt pair and disk models, the status,
        /// and a verifier keyed by a feature and controller id tuple, so every one of those inputs
        /// must be built before this call.
        /// </summary>
        void Update(IOptaneInfo optaneInfo, IEnumerable<IOptaneDiskPairModel> pairs, IEnumerable<IDiskModel> disks, IOptaneStatus optaneStatus, IVerifier<(ControllerFeaturesEnum feature, uint controllerId)> controllerFeatureVerifier);
    }
}
