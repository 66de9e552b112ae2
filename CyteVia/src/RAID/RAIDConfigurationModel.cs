/*
 * Holds the in-progress choices for one RAID volume and checks each change against the
 * controller's limits for the chosen level. The constructor copies the level from a shared
 * IRAIDDataModel and replays its saved disks through SelectDisk. It then restores a preserved disk
 * or a saved volume size and picks a strip size. Afterwards callers drive SelectDisk, DeselectDisk
 * and the setters, and each of these recomputes the disk-count flags, the size limits and the
 * feature switches. GetConfig writes the current choices back into that same data model, and
 * ResetConfig clears them. When too few disks are selected, DisableFeatures zeroes the volume size
 * and turns the options off.
 */
namespace CyteVia.RAID
{
    using global::Autofac.Features.AttributeFilters;
    using RstInterfaces.Components;
    using RstInterfaces.Exceptions;
    using RstInterfaces.RAID;
    using RstInterfaces.Verifiers;
    using RstUtils;
    using RstUtils.Verifiers;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using static RST.Defines;
    using RST.Types;

    public class RAIDConfigurationModel : IRAIDConfigurationModel
    {
        private const int _generalMinDiskCount = 2;
        private const ulong _generalMinVolumeSize = 2147483648; // 2GiB

        private IExceptionRaiser<HsaExceptionBase> _exceptionRaiser;
        private IRAIDDataModel _config;
        private IControllerModel _controllerModel;
        private IVerifier<IDiskModel> _diskForRaidVerifier;

        private List<IDiskModel> _selectedDisks;
        /// <summary>
        /// Deferred query built by SetPreservableDisks; it re-runs CanBePreserved over
        /// _selectedDisks each time it is enumerated, so it follows later selection changes.
        /// </summary>
        private IEnumerable<IDiskModel> _preservableDisks;
        /// <summary>
        /// Filled by CheckStripSizeSupport as a materialized list only for levels with strip
        /// support, and null otherwise.
        /// </summary>
        private IEnumerable<StripSizeEnum> _availableStripSizes;
        private IEnumerable<IDiskModel> _availableDisks;

        /// <summary>
        /// Copied from the config once at construction and used by the disk-count, size and parity
        /// logic, while SelectedRaidLevel rereads the config on every access.
        /// </summary>
        private RaidLevelEnum _selectedRaidLevel;
        private IDiskModel _preservedDisk;
        /// <summary>
        /// These two fields mirror the matching Checked properties and are the values GetConfig
        /// writes out.
        /// </summary>
        private bool _enabledWriteBackCache;
        private bool _initializeParity;

        public RAIDConfigurationModel(IRAIDDataModel config,
            IExceptionRaiser<HsaExceptionBase> exceptionRaiser,
            [KeyFilter(VerifiersEnum.DiskForRAID)] IVerifier<IDiskModel> diskForRaidVerifier)
        {
            _exceptionRaiser = exceptionRaiser;
            _config = config;
            _controllerModel = _config.ControllerModel;
            _diskForRaidVerifier = diskForRaidVerifier;
            _selectedDisks = new List<IDiskModel>();

            // The level must be read first because CountDisks, called from each replayed
            // SelectDisk, asks the controller for limits for that level; InitStripSize runs after
            // the replay and replaces the strip size chosen there when the level supports strips.
            InitRaidLevel();
            InitDisks();
            InitStripSize();
            // Recounted here because with no saved disks SelectDisk never ran and both flags are
            // still false; with an empty selection and a controller minimum above zero, this marks
            // the model as short of disks.
            CountDisks();

            if (IsNotEnoughDisks)
            {
                DisableFeatures();
            }
        }

        public bool IsNotEnoughDisks { get; private set; }

        public bool IsMaxDisksNumberSelected { get; private set; }

        public bool IsSystemDiskSelected { get; private set; }

        public bool IsVolumeSizeChangeEnable { get; private set; }

        public bool IsStripSizeSupported
        {
            get;
            private set;
        }

        public bool IsStripSizeEnabled { get; private set; }

        /// <summary>
        /// Reading this property runs CanInitializeParity, which can also change
        /// IsInitializationParityChecked.
        /// </summary>
        public bool IsInitializationParityEnable => CanInitializeParity();

        public bool IsInitializationParityChecked { get; private set; }

        public bool IsWriteBackCacheChecked { get; private set; }

        public bool IsWriteBackCacheSupported
        {
            get
            {
                // Computed on each read: it needs at least the controller minimum of disks, and
                // every selected disk must report Windows flushing as false.
                return !IsNotEnoughDisks && _selectedDisks.All(d => d.WindowsFlushingEnabled == false);
            }
        }

        public bool IsWriteBackCacheEnable
        {
            get;
            private set;
        }

        public bool IsDataPreservationEnabled { get; private set; }

        public bool IsInitializationParitySupported
        {
            get
            {
                // Uses the level from the config, not the copy taken at construction.
                return SelectedRaidLevel.Equals(RaidLevelEnum.Raid5) || SelectedRaidLevel.Equals(RaidLevelEnum.Raid1);
            }
        }

        public ulong MaxVolumeSize { get; private set; }

        public ulong MinVolumeSize { get; private set; }

        public ulong VolumeSize { get; private set; }

        public string VolumeName => _config.VolumeName;

        public RaidLevelEnum SelectedRaidLevel => _config.RaidLevel.Value;

        public IDiskModel PreservedDisk => _preservedDisk;

        public IEnumerable<IDiskModel> AvailableDisks => _availableDisks;

        public IEnumerable<IDiskModel> SelectedDisks => _selectedDisks;

        public IEnumerable<IDiskModel> PreservableDisks => _preservableDisks;

        public IEnumerable<StripSizeEnum> AvailableStripSizes => _availableStripSizes;

        public StripSizeEnum SelectedStripSize { get; private set; }

        public void SelectDisk(IDiskModel diskModel)
        {
            // Once the maximum is reached the disk is not added, but flags, sizes and strip size
            // are still recomputed for the current selection.
            if (!IsMaxDisksNumberSelected)
            {
                _selectedDisks.Add(diskModel);
                CountDisks();
            }

            CheckSystemDiskSelected();

            if (IsNotEnoughDisks)
            {
                DisableFeatures();
                return;
            }
            else if (IsSystemDiskSelected)
            {
                // With a system disk selected, the array is tied to it: the size can't be changed
                // and the system disk becomes the preserved disk, which sets VolumeSize to the
                // estimated maximum.
                IsVolumeSizeChangeEnable = false;
                SetPreservedDisk(_selectedDisks.First(x => x.IsSystemDisk));
            }
            else
            {
                // Limits are recomputed from the new selection and the volume is reset to the full
                // estimated size, so any size set earlier is discarded.
                SetMinVolumeSize();
                SetMaxVolumeSize();
                VolumeSize = MaxVolumeSize;
                if (_preservedDisk == null)
                {
                    IsVolumeSizeChangeEnable = true;
                }
                else
                {
                    // Re-applying the preserved disk recomputes the limits and keeps size changes
                    // locked while it is set.
                    SetPreservedDisk(_selectedDisks.FirstOrDefault(x => x == _preservedDisk));
                }
            }

            SetPreservableDisks();
            IsWriteBackCacheEnable = CanSetWriteBackCache();
            IsStripSizeEnabled = true;
            // The strip size is chosen again on each selection that leaves enough disks, because
            // the controller's default is asked for with the current disk list.
            SelectStripSize();
        }

        public void DeselectDisk(IDiskModel diskModel)
        {
            // Removing a disk that is not selected leaves the list as it is, but the flags and
            // sizes are still recomputed.
            _selectedDisks.Remove(diskModel);
            CountDisks();
            CheckSystemDiskSelected();

            // A removed disk can no longer be preserved, so that choice is dropped before the
            // sizes are recomputed.
            if (_preservedDisk == diskModel)
            {
                _preservedDisk = null;
            }

            // Below the minimum only DisableFeatures runs, so the preservable disks and the strip
            // size keep their last values.
            if (IsNotEnoughDisks)
            {
                DisableFeatures();
            }
            else
            {
                SetMinVolumeSize();
                SetMaxVolumeSize();
                VolumeSize = MaxVolumeSize;
                if (_preservedDisk == null)
                {
                    IsVolumeSizeChangeEnable = true;
                }
                else
                {
                    SetPreservedDisk(_selectedDisks.FirstOrDefault(x => x == _preservedDisk));
                    IsVolumeSizeChangeEnable = false;
                }

                SetPreservableDisks();
                IsWriteBackCacheEnable = CanSetWriteBackCache();
                IsStripSizeEnabled = true;
                SelectStripSize();
            }
        }

        public bool CanBeSelected(IDiskModel diskModel)
        {
            return CheckCanBeSelected();

            bool CheckCanBeSelected()
            {
                // The rules run in order: an empty selection accepts any disk; at the maximum only
                // a disk that is already selected passes; with the system disk selected, a disk
                // smaller than the smallest selected one is refused; a system disk is refused when
                // it is larger than the smallest selected disk. With 500 GB and 1 TB disks
                // selected, a 1 TB system disk is refused and a 500 GB one passes.
                var selectedDisksCount = _selectedDisks.Count;
                if (selectedDisksCount == 0)
                {
                    return true;
                }

                if (IsMaxDisksNumberSelected && !_selectedDisks.Contains(diskModel))
                {
                    return false;
                }

                if (IsSystemDiskSelected && diskModel.TotalSize < GetSmallestSize())
                {
                    return false;
                }

                if (diskModel.IsSystemDisk && diskModel.TotalSize > GetSmallestSize())
                {
                    return false;
                }

                return true;
            }
        }

        public void SetPreservedDisk(IDiskModel diskModel)
        {
            _preservedDisk = diskModel;
            // With too few disks the disk is only stored; otherwise the limits are recomputed, the
            // volume takes the full estimated size, and size changes are allowed only when null
            // clears the preserved disk.
            if (!IsNotEnoughDisks)
            {
                SetMaxVolumeSize();
                SetMinVolumeSize();
                VolumeSize = MaxVolumeSize;
                IsVolumeSizeChangeEnable = diskModel == null;
            }
        }

        public bool CanBePreserved(IDiskModel diskModel)
        {
            // A disk qualifies only when it is selected, is as small as the smallest selected disk
            // and has a partition; Contains is checked first, so Min is never reached with an
            // empty selection.
            if (_selectedDisks.Contains(diskModel) &&
                    diskModel.TotalSize == GetSmallestSize() &&
                    diskModel.HasPartition)
            {
                return true;
            }

            return false;
        }

        public void SetVolumeSize(ulong size)
        {
            // While size changes are locked, the raiser's RST_FAILURE exception is thrown instead.
            if (IsVolumeSizeChangeEnable)
            {
                VolumeSize = size;
            }
            else
            {
                throw _exceptionRaiser.ThrowException(RST_FAILURE, string.Empty);
            }
        }

        public void SetStripSize(StripSizeEnum stripSize)
        {
            // Allowed only when the level supports strips and enough disks are selected to enable
            // them.
            if (IsStripSizeEnabled && IsStripSizeSupported)
            {
                SelectedStripSize = stripSize;
            }
            else
            {
                throw _exceptionRaiser.ThrowException(RST_FAILURE, string.Empty);
            }
        }

        public void SetVolumeInitialization(bool? state)
        {
            // A null state counts as false.
            _initializeParity = state.GetValueOrDefault();
            IsInitializationParityChecked = _initializeParity;
        }

        public void SetWriteBackCache(bool? state)
        {
            _enabledWriteBackCache = state.GetValueOrDefault();
            IsWriteBackCacheChecked = _enabledWriteBackCache;
        }

        public IRAIDDataModel GetConfig()
        {
            // Writes into the same config instance that was passed to the constructor and returns
            // it.
            _config.SelectedDisks = _selectedDisks;
            _config.PreservationDisk = _preservedDisk;
            _config.VolumeSize = VolumeSize;
            _config.StripSize = SelectedStripSize;
            _config.MaxVolumeSize = MaxVolumeSize;
            _config.EnableWriteBackCache = _enabledWriteBackCache;
            _config.InitializeParity = _initializeParity;
            return _config;
        }

        public IRAIDDataModel ResetConfig()
        {
            // Clears the chosen values in the shared config but leaves the level, volume name, bus
            // type and MaxVolumeSize; this model's own fields are not touched.
            _config.SelectedDisks = null;
            _config.PreservationDisk = null;
            _config.VolumeSize = null;
            _config.StripSize = null;
            _config.EnableWriteBackCache = null;
            _config.InitializeParity = null;
            return _config;
        }

        public bool CanGetConfig() => !IsNotEnoughDisks;

        public bool CanInitializeParity()
        {
            // This has side effects: RAID 5 with more than four disks forces parity initialization
            // on and makes it unchangeable, while a preserved disk or a level other than RAID 5 or
            // RAID 1 forces it off. The second check runs last, so five RAID 5 disks with a
            // preserved disk end unchecked.
            bool canInitializeVolume = true;
            if (_selectedRaidLevel == RaidLevelEnum.Raid5 && _selectedDisks.Count > 4)
            {
                canInitializeVolume = false;
                SetVolumeInitialization(true);
            }

            if (PreservedDisk != null || (_selectedRaidLevel != RaidLevelEnum.Raid5 && _selectedRaidLevel != RaidLevelEnum.Raid1))
            {
                SetVolumeInitialization(false);
                canInitializeVolume = false;
            }

            return canInitializeVolume;
        }

        private void CountDisks()
        {
            IsMaxDisksNumberSelected = false;
            IsNotEnoughDisks = false;
            // Example: if the controller reports a minimum of 2 and a maximum of 4 for the level,
            // one disk sets IsNotEnoughDisks and four or more set IsMaxDisksNumberSelected; both
            // flags are cleared first, so each call reflects only the current count.
            uint min = (uint)_controllerModel.GetMinimumDiskAmount(_selectedRaidLevel);
            uint max = (uint)_controllerModel.GetMaximumDiskAmount(_selectedRaidLevel);
            if (_selectedDisks.Count >= max)
            {
                IsMaxDisksNumberSelected = true;
            }

            if (_selectedDisks.Count < min)
            {
                IsNotEnoughDisks = true;
            }
        }

        private bool CheckStripSizeSupport()
        {
            // Sizes are fetched from the controller for the copied level and materialized with
            // ToList, so later reads don't query the controller again.
            if (_config.RaidLevel == RaidLevelEnum.Raid0 ||
                _config.RaidLevel == RaidLevelEnum.Raid10 ||
                _config.RaidLevel == RaidLevelEnum.Raid5)
            {
                IsStripSizeSupported = true;
                _availableStripSizes = _controllerModel.GetSupportedStripSizes(_selectedRaidLevel).ToList();
            }
            else
            {
                IsStripSizeSupported = false;
            }

            return IsStripSizeSupported;
        }

        private void DisableFeatures()
        {
            // Only the volume size and the feature switches are reset, and parity initialization
            // is unchecked; MinVolumeSize, MaxVolumeSize and the preserved disk are left as they
            // were.
            VolumeSize = 0;
            IsStripSizeEnabled = false;
            IsWriteBackCacheEnable = false;
            IsVolumeSizeChangeEnable = false;
            IsDataPreservationEnabled = false;
            SetVolumeInitialization(false);
        }

        private ulong EstimateArrayMaxSize(IEnumerable<IDiskModel> selectedDisks)
        {
            ulong arrayMaxSize = 0;
            var selectedDisksCount = (uint)selectedDisks.Count();

            // An empty list yields zero without calling Min, which throws on an empty sequence.
            if (selectedDisksCount > 0)
            {
                // Capacity is based on the smallest disk because each member contributes only that
                // much. For three 500 GB disks, RAID 0 gives 1500 GB, RAID 5 gives 1000 GB and
                // RAID 1 gives 500 GB.
                var smallestDiskSize = selectedDisks.Min(x => x.TotalSize);
                switch (_selectedRaidLevel)
                {
                    case RaidLevelEnum.Raid0:
                        arrayMaxSize = smallestDiskSize * selectedDisksCount;
                        break;
                    case RaidLevelEnum.Raid1:
                    case RaidLevelEnum.Recovery:
                        arrayMaxSize = smallestDiskSize;
                        break;
                    case RaidLevelEnum.Raid5:
                        arrayMaxSize = smallestDiskSize * (selectedDisksCount - 1);
                        break;
                    case RaidLevelEnum.Raid10:
                        // The multiplication comes before the integer division: four 500 GB disks
                        // give 2000 / 2 = 1000 GB, and five give 2500 / 2 = 1250 GB.
                        arrayMaxSize = smallestDiskSize * selectedDisksCount / 2;
                        break;
                    case RaidLevelEnum.Raid3:
                        arrayMaxSize = 0;
                        break;
                    // Any other level leaves the size at zero.
                    default:
                        break;
                }
            }

            return arrayMaxSize;
        }

        private ulong GetSmallestSize()
        {
            // Min throws on an empty selection; this class calls it only from checks that first
            // make sure at least one disk is selected.
            return _selectedDisks.Min(x => x.TotalSize);
        }

        private bool CheckSystemDiskSelected()
        {
            IsSystemDiskSelected = _selectedDisks.FirstOrDefault(x => x.IsSystemDisk) != null;
            return IsSystemDiskSelected;
        }

        private void SetMinVolumeSize()
        {
            MinVolumeSize = _generalMinVolumeSize;
        }

        private void SetMaxVolumeSize()
        {
            MaxVolumeSize = EstimateArrayMaxSize(_selectedDisks);
        }

        private void SetPreservableDisks() => _preservableDisks = _selectedDisks.Where(x => CanBePreserved(x));

        private void InitDisks()
        {
            // Deferred query: the controller's disk list is filtered by the config's bus type and
            // by the RAID disk verifier each time AvailableDisks is enumerated.
            _availableDisks = _controllerModel.DiskList.Where(x => x.Type == _config.BusType &&
                _diskForRaidVerifier.Validate(x));

            // Saved disks go through SelectDisk, so they obey the same count limit as the user's
            // choices, and disks beyond the maximum are not added.
            if (_config.SelectedDisks != null)
            {
                foreach (var disk in _config.SelectedDisks)
                {
                    SelectDisk(disk);
                }
            }

            // The saved size is restored only when no preserved disk applies, since preserving
            // fixes the volume at its full size; SetVolumeSize throws if size changes are locked
            // at this point, for example when a system disk was among the saved disks.
            if (_config.PreservationDisk != null &&
                CanBePreserved(_config.PreservationDisk))
            {
                SetPreservedDisk(_config.PreservationDisk);
            }
            else if (_config.VolumeSize != null)
            {
                SetVolumeSize(_config.VolumeSize.Value);
            }
        }

        private void InitStripSize()
        {
            CheckStripSizeSupport();
            // For levels without strip support, SelectedStripSize keeps whatever value it already
            // had.
            if (IsStripSizeSupported)
            {
                // A saved size is kept only if the controller offers it for this level; otherwise
                // NONE is selected.
                if (_config.StripSize != null
                    && AvailableStripSizes.Contains(_config.StripSize.Value))
                {
                    SelectedStripSize = _config.StripSize.Value;
                }
                else
                {
                    SelectedStripSize = StripSizeEnum.NONE;
                }
            }
        }

        private bool CanSetWriteBackCache()
        {
            // Any selected disk with Windows flushing turned on disables write-back cache, and an
            // empty selection allows it.
            bool enable = true;
            foreach (var disk in _selectedDisks)
            {
                if (disk.WindowsFlushingEnabled == true)
                {
                    enable = false;
                    break;
                }
            }

            return enable;
        }

        private void InitRaidLevel()
        {
            // The level is required because the disk limits, sizes and strip support all depend on
            // it.
            if (_config.RaidLevel == null)
            {
                throw new Exception("Raid Level mustn't be null!");
            }

            _selectedRaidLevel = _config.RaidLevel.Value;
        }

        private void SelectStripSize()
        {
            // The controller's default for the level and the current disks takes priority; NONE
            // means it gives no default, and the current choice is then checked against the
            // available sizes.
            var stripSize = _controllerModel.GetDefaultStripSize(SelectedRaidLevel, SelectedDisks);
            if (stripSize != StripSizeEnum.NONE)
            {
                SelectedStripSize = stripSize;
                return;
            }

            // Available sizes are set only for levels with strip support; otherwise the choice is
            // left as it is.
            if (AvailableStripSizes != null && !AvailableStripSizes.ContainsAny(x => x == SelectedStripSize))
            {
                // FirstOrDefault gives the enum's default value if the list is empty.
                SelectedStripSize = AvailableStripSizes.FirstOrDefault();
            }
        }
    }
}
