/*
 * Builds the options for the RAID selection step from a shared configuration: candidate buses, the
 * controller's supported RAID levels, a volume name, a bus and a RAID level. The constructor
 * checks its dependencies for null, then initializes name, bus and level in that order, because
 * enabling a level counts disks on the already chosen BusType. Values stored in the configuration
 * are kept only if still usable; otherwise the first usable option is taken. UpdateConfig writes
 * the selections back into the same configuration object and returns it.
 */
using Autofac.Features.AttributeFilters;

using RstInterfaces.Components;
using RstInterfaces.RAID;
using RstInterfaces.Verifiers;

using RstUtils;

using System;
using System.Collections.Generic;
using System.Linq;

using RST.Types;

namespace CyteVia.RAID
{
    using RstUtils.Verifiers;

    public class RAIDSelectionModel : IRAIDSelectionModel
    {
        private IRAIDDataModel _config;
        private IControllerModel _controllerModel;
        private IEnumerable<IVolumeModel> _volumeModels;
        private IVerifier<IControllerModel> _raidCapacityVerifier;
        private IVerifier<IDiskModel> _diskForRaidVerifier;
        private IVerifier<(ControllerFeaturesEnum, uint)> _controllerFeatureVerifier;

        public RAIDSelectionModel(IRAIDDataModel config,
                                [KeyFilter(VerifiersEnum.RaidCapacityVerifier)] IVerifier<IControllerModel> raidCapacityVerifier,
                                [KeyFilter(VerifiersEnum.DiskForRaidVerifier)] IVerifier<IDiskModel> diskForRaidVerifier,
                                [KeyFilter(VerifiersEnum.ControllerFeatureVerifier)] IVerifier<(ControllerFeaturesEnum, uint)> controllerFeatureVerifier,
                                IEnumerable<IVolumeModel> volumeModels)
        {
            _config = config;
            _controllerModel = config.ControllerModel;
            _volumeModels = volumeModels;
            _raidCapacityVerifier = raidCapacityVerifier;
            _diskForRaidVerifier = diskForRaidVerifier;
            _controllerFeatureVerifier = controllerFeatureVerifier;

            _config.ThrowOnNull(nameof(_config));
            _controllerModel.ThrowOnNull(nameof(_controllerModel));
            _volumeModels.ThrowOnNull(nameof(_volumeModels));
            _raidCapacityVerifier.ThrowOnNull(nameof(_raidCapacityVerifier));
            _diskForRaidVerifier.ThrowOnNull(nameof(_diskForRaidVerifier));
            _controllerFeatureVerifier.ThrowOnNull(nameof(_controllerFeatureVerifier));

            // Only SATA and NVMe are offered; IsBusSupported decides which of them can actually be
            // chosen.
            AvailableBuses = new List<DiskTypeEnum> { DiskTypeEnum.SATA, DiskTypeEnum.NVMe };
            SupportedRaidLevels = _controllerModel.GetControllerSupportedRaidLevels();

            InitVolumeName();
            InitBusType();
            InitSelectedRaid();
        }

        public IEnumerable<DiskTypeEnum> AvailableBuses { get; }

        public IEnumerable<RaidLevelEnum> SupportedRaidLevels { get; }

        public string VolumeName { get; set; }

        public RaidLevelEnum? SelectedRaidLevel { get; set; }

        public DiskTypeEnum BusType { get; set; }

        /// <summary>
        /// True when the capacity verifier accepts the controller. Both IsBusSupported and
        /// IsRaidEnable require it to be true.
        /// </summary>
        private bool IsRaidCapacityExceeded => _raidCapacityVerifier.Validate(_controllerModel);

        /// <summary>
        /// This function can determine if a certain bus type is supported.
        /// </summary>
        /// <param name="busType">The certain bus type</param>
        /// <returns>a bool value indicating if the bus type is supported</returns>
        public bool IsBusSupported(DiskTypeEnum busType)
        {
            // A bus is usable only when the controller has a disk of that type with ArrayId 0, the
            // capacity check passes, and the controller reports RAID support for that bus.
            return _controllerModel.DiskList.IsNotNull() &&
                    _controllerModel.DiskList.Any(x => x.Type == busType && x.ArrayId == 0) &&
                    IsRaidCapacityExceeded &&
                    IsBusTypeSupported(busType);
        }

        /// <summary>
        /// This function can check if a certaion raid level is supported by current configuration.
        /// </summary>
        /// <param name="raidLevel">certain raid level want to check</param>
        /// <returns>a bool value indicating if the raid level is supported or not.</returns>
        public bool IsRaidEnable(RaidLevelEnum raidLevel)
        {
            // Counts disks on the current BusType that pass the disk verifier and compares that
            // count with the level's minimum; for example, three eligible disks meet a minimum of
            // two. With a null DiskList, the lifted comparison against null is false, so no level
            // is enabled.
            return _controllerModel.DiskList?.Where(x => x.Type == BusType && _diskForRaidVerifier.Validate(x)).Count() >= _controllerModel.GetMinimumDiskAmount(raidLevel) && IsRaidCapacityExceeded;
        }

        /// <summary>
        /// This function can return a configured raid configuration.
        /// </summary>
        /// <returns>the configured raid configuration</returns>
        public IRAIDDataModel UpdateConfig()
        {
            // Without a selected level, the configuration is left untouched and an
            // InvalidOperationException is thrown.
            if (SelectedRaidLevel.HasValue)
            {
                _config.RaidLevel = SelectedRaidLevel;
                _config.BusType = BusType;
                _config.VolumeName = VolumeName;

                return _config;
            }

            throw new InvalidOperationException($"Unexpected raid configuraiton");
        }

        private void InitVolumeName()
        {
            // A name already stored in the configuration is kept as is.
            if (_config.VolumeName != null)
            {
                VolumeName = _config.VolumeName;
                return;
            }

            SetDefaultName();
        }

        private void SetDefaultName()
        {
            // Starts at the number of existing volumes, formatted to four digits, and counts up
            // past taken names. For example, with volume_0000 and volume_0002, the count 2 gives
            // volume_0002, which is taken, so volume_0003 is used.
            int count = _volumeModels.Count();
            string defaultVolumeName = "volume_" + count.ToString("D4");

            while (_volumeModels.Select(x => x.Name).Contains(defaultVolumeName))
            {
                count += 1;
                defaultVolumeName = "volume_" + count.ToString("D4");
            }

            VolumeName = defaultVolumeName;
        }

        private void InitBusType()
        {
            if (_config.BusType != null)
            {
                // A stored bus is kept only if still supported. Otherwise FirstOrDefault yields
                // the enum's default value rather than falling back to another bus.
                BusType = AvailableBuses.FirstOrDefault(x => x == _config.BusType && IsBusSupported(x));
                return;
            }

            // Picks the first supported bus in AvailableBuses order, SATA before NVMe, or the
            // enum's default value if none qualifies.
            BusType = AvailableBuses.FirstOrDefault(x => IsBusSupported(x));
        }

        private void InitSelectedRaid()
        {
            // The stored level is kept only when it is among the supported levels and enabled for
            // the chosen bus.
            if (_config.RaidLevel != null)
            {
                // When nothing matches, no level is selected.
                SelectedRaidLevel = SupportedRaidLevels.Where(x => x == _config.RaidLevel.Value && IsRaidEnable(x)).Cast<RaidLevelEnum?>().FirstOrDefault();
                return;
            }

            // Casting to the nullable type makes FirstOrDefault return null rather than an enum
            // value when no level is enabled. Otherwise the first enabled level in the
            // controller's order is selected.
            SelectedRaidLevel = SupportedRaidLevels.Where(x => IsRaidEnable(x)).Cast<RaidLevelEnum?>().FirstOrDefault();
        }

        private bool IsBusTypeSupported(DiskTypeEnum busType)
        {
            switch (busType)
            {
                case DiskTypeEnum.SATA:
                    // The bus counts as supported when the controller reports its RAID feature.
                    return _controllerFeatureVerifier.Validate((ControllerFeaturesEnum.SATARAIDSupport, _controllerModel.Id));
                case DiskTypeEnum.NVMe:
                    // NVMe is checked against the NVMe-specific RAID feature for this controller's
                    // Id.
                    return _controllerFeatureVerifier.Validate((ControllerFeaturesEnum.NVMeRAIDSupport, _controllerModel.Id));
            }

            // Any bus other than SATA or NVMe is reported as unsupported.
            return false;
        }
    }
}
