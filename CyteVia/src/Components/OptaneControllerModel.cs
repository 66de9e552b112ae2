/*
 * Holds the Optane acceleration state of one controller: the fast and slow disks, disk pairs,
 * status and sector sizes taken from an IOptaneInfo. The constructor stores the controller model
 * and delegates to Update, which callers also use to refresh. Update raises Updated only after
 * every property and the feature verifier have been replaced. Feature support is not stored; it is
 * asked from the verifier on each read, keyed by the current ControllerId.
 */
namespace CyteVia.Components
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RST.Types;
    using RstInterfaces.Components;
    using RstInterfaces.Verifiers;
    using global::Autofac.Features.AttributeFilters;

    public class OptaneControllerModel : IOptaneControllerModel
    {
        #region Fields

        private IVerifier<(ControllerFeaturesEnum, uint)> _controllerFeatureVerifier;
        private IControllerModel _controllerModel;

        #endregion

        #region .ctor

        /// <summary>
        /// Autofac's KeyFilter attribute makes the container supply the verifier registered under
        /// PinningStatusVerifier.
        /// </summary>
        public OptaneControllerModel(IOptaneInfo optaneInfo, IControllerModel controllerModel, IEnumerable<IOptaneDiskPairModel> pairs, IEnumerable<IDiskModel> disks, IOptaneStatus optaneStatus, [KeyFilter(VerifiersEnum.PinningStatusVerifier)] IVerifier<(ControllerFeaturesEnum, uint)> controllerFeatureVerifier)
        { 
            _controllerModel = controllerModel;
            this.Update(optaneInfo, pairs, disks, optaneStatus, controllerFeatureVerifier);
        }

        #endregion

        #region Events

        public event EventHandler Updated;

        #endregion

        #region Properties

        public uint ControllerId { get; private set; }
        public IEnumerable<IOptaneDiskPairModel> DiskPairsModel { get; private set; }
        /// <summary>
        /// Enabled means the initial data location is known; Unknown reads as disabled.
        /// </summary>
        public bool IsOptaneEnabled => this.InitialDataLocation != OptaneInitialDataLocationEnum.Unknown;
        public IOptaneStatus OptaneStatus { get; private set; }
        public IDiskModel FastDisk { get; private set; }
        public IDiskModel SlowDisk { get; private set; }
        public OptaneVolumeConcatStateEnum OptaneVolumeConcatState { get; private set; }
        public bool? IsSystemVolume { get; private set; }
        public uint? PhysicalSectorSize { get; private set; }
        public uint? LogicalSectorSize { get; private set; }
        public OptaneInitialDataLocationEnum InitialDataLocation { get; private set; }
        public OptaneMigrationTypeEnum? MigrationType { get; private set; }
        public ulong? FileCacheSize { get; private set; }
        /// <summary>
        /// False when no verifier is set. Otherwise true only when the verifier accepts the
        /// safe-removal feature for this controller; its detail output is discarded.
        /// </summary>
        public bool IsSafeDeviceRemovalSupported => _controllerFeatureVerifier?.Validate((ControllerFeaturesEnum.HsciSafeDeviceRemoval, ControllerId), out _) == true;
        /// <summary>
        /// Removal is off while the slow disk still reports the RAID subclass code.
        /// </summary>
        public bool IsSafeDeviceRemovalOff => IsSafeDeviceRemovalSupported && SlowDisk?.HDRaidSubClassCodeInRaid == true;

        #endregion

        #region Methods

        public void Update(IOptaneInfo optaneInfo, IEnumerable<IOptaneDiskPairModel> pairs, IEnumerable<IDiskModel> disks, IOptaneStatus optaneStatus, IVerifier<(ControllerFeaturesEnum, uint)> controllerFeatureVerifier)
        {
            this.DiskPairsModel = pairs;
            this.ControllerId = optaneInfo.ControllerID;
            this.OptaneStatus = optaneStatus;

            // Disks are matched by Id against the handles in optaneInfo. With no match the
            // property is null, which IsSafeDeviceRemovalOff tolerates through its
            // null-conditional check.
            this.FastDisk = disks.FirstOrDefault(d => d.Id == optaneInfo?.FastDiskHandle);
            this.SlowDisk = disks.FirstOrDefault(d => d.Id == optaneInfo?.AcceleratedDiskHandle);
            this.OptaneVolumeConcatState = optaneInfo.VolumeConcatState;
            this.IsSystemVolume = optaneInfo.IsSystemVolume;
            this.PhysicalSectorSize = optaneInfo.PhysicalSectorSize;
            this.LogicalSectorSize = optaneInfo.LogicalSectorSize;
            this.InitialDataLocation = optaneInfo.InitialDataLocation;
            this.MigrationType = optaneInfo.MigrationType;
            // Replacing the verifier here means later reads of IsSafeDeviceRemovalSupported use
            // the one passed to the latest Update.
            _controllerFeatureVerifier = controllerFeatureVerifier;
            this.FileCacheSize = optaneInfo.FileCacheSize;
            // Raised last, so handlers see the full refreshed state.
            this.OnUpdated();
        }

        private void OnUpdated()
        {
            this.Updated?.Invoke(this, new EventArgs());
        }

        #endregion
    }
}
