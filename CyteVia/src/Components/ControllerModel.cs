using System;
using System.Collections.Generic;
using System.Linq;
using RST.Types;
using RstInterfaces.Components;
using RstUtils;

namespace CyteVia.Components
{
    /// <summary>
    /// This class holds data for Controller as it comes from the cli
    /// </summary>
    public class ControllerModel : BaseControllerModel, IControllerModel
    {
        #region RaidTypeModel class

        /// <summary>
        /// One RAID level as supported by this controller: the level's own limits with its strip
        /// sizes narrowed to those the controller allows.
        /// </summary>
        private class RaidTypeModel
        {
            public RaidTypeModel(IRaidType raidType, ISet<StripSizeEnum> controllerSupportedStripSizes)
            {
                RaidLevel = raidType.RaidLevel;
                MinDisks = raidType.MinDisks;
                MaxDisks = raidType.MaxDisks;
                SizeAlgorithm = raidType.SizeAlgorithm;
                IsRedundant = raidType.IsRedundant;
                DefaultStripSizeMix = raidType.DefaultStripSizeMix;
                DefaultStripSizeSSD = raidType.DefaultStripSizeSSD;

                SupportedStripSizes = new HashSet<StripSizeEnum>(raidType.SupportedStripSize);
                // Keeps only the strip sizes that both the RAID level and the controller list; the
                // result can be empty.
                SupportedStripSizes.IntersectWith(controllerSupportedStripSizes);

                // Copied as given; GetSupportedMigrations later drops targets this controller does
                // not support.
                SupportedMigration = new HashSet<RaidLevelEnum>(raidType.SupportedMigrations);
            }

            // Common to all raid levels
            public RaidLevelEnum RaidLevel { get; set; }
            public uint MinDisks { get; set; }
            public uint? MaxDisks { get; set; }
            public RaidSizeAlgorithmEnum SizeAlgorithm { get; set; }
            public bool IsRedundant { get; set; }

            // cli information holders

            public HashSet<StripSizeEnum> SupportedStripSizes { get; set; }

            /// <summary>
            /// Indexed by disk count, not by position: entry n is the default for an array of n
            /// disks.
            /// </summary>
            public List<StripSizeEnum> DefaultStripSizeSSD { get; set; }

            public List<StripSizeEnum> DefaultStripSizeMix { get; set; }

            public HashSet<RaidLevelEnum> SupportedMigration { get; set; }
        }

        #endregion

        #region Members

        /// <summary>
        /// Holds only levels the controller reports and for which a RAID type description exists;
        /// rebuilt on every Update.
        /// </summary>
        private Dictionary<RaidLevelEnum, RaidTypeModel> _supportedRaids;
        #endregion

        public ControllerModel(IController data, IEnumerable<IRaidType> raidTypes,
            IEnumerable<IDiskModel> disks)
        {
            Update(data, raidTypes, disks);
        }

        public IEnumerable<IDiskModel> DiskList { get; set; }

        public override event EventHandler Updated;

        // Controller limitations
        public uint TotalDisksSupported { get; protected set; }
        public uint TotalVolumesSupported { get; protected set; }
        public uint DisksPerArraySupported { get; protected set; }
        public uint VolumesPerArraySupported { get; protected set; }
        public uint RemainingVolumeSlots { get; protected set; }
        public uint OptaneNeededVolumeSlots { get; protected set; }
        /// <summary>
        /// Null unless the controller is SATA and reports a flag set.
        /// </summary>
        public bool? IsAHCIMode => CheckIsControllerInAHCIMode();

        /// <summary>
        /// Update the data source of this Controller
        /// </summary>
        /// <param name="data"></param>
        public void Update(IController data,
            IEnumerable<IRaidType> raidTypes,
            IEnumerable<IDiskModel> disks)
        {
            _supportedFeatures = data.SupportedFeatures;
            Id = data.Id;
            Name = data.Name;
            ControllerScsiHost = data.ControllerScsiHost;
            ControllerType = data.ControllerType;
            DiskList = disks;
            TotalDisksSupported = data.TotalDisksSupported;
            TotalVolumesSupported = data.TotalVolumesSupported;
            DisksPerArraySupported = data.DisksPerArraySupported;
            VolumesPerArraySupported = data.VolumesPerArraySupported;
            MajorDriverVersion = data.MajorDriverVersion;
            MinorDriverVersion = data.MinorDriverVersion;
            HotFixDriverVersion = data.HotFixDriverVersion;
            BuildDriverVersion = data.BuildDriverVersion;
            RemainingVolumeSlots = data.RemainingVolumeSlots;
            OptaneNeededVolumeSlots = data.OptaneNeededVolumeSlots;
            ROHIEnabled = data.RohiEnabled;
            IsVMDRemapScheduled = data.VmdRemapScheduled;
            VendorId = data.VendorId;
            DeviceId = data.DeviceId;
            // Null is kept as null and not replaced by an empty set, so
            // CheckIsControllerInAHCIMode can answer null.
            Flags = data.ControllerFlags.IsNotNull() ? new HashSet<ControllerFlagsEnum>(data.ControllerFlags) : null;
            // Must run before Updated is raised so that handlers query the new RAID data.
            ResolveRaids(data.SupportedRaidLevel, data.SupportedStripSize, raidTypes);

            Updated?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Get a set of strip sizes that are supported by this controller for the input data.
        /// </summary>
        /// <param name="raidLevel"></param>
        /// <returns></returns>
        public IEnumerable<StripSizeEnum> GetSupportedStripSizes(RaidLevelEnum raidLevel)
        {
            // Throws KeyNotFoundException for a level not in _supportedRaids; this applies to
            // every accessor here that indexes it directly.
            return _supportedRaids[raidLevel].SupportedStripSizes;
        }

        /// <summary>
        /// Get the Default value for the strip size - returns 0 if fails.
        /// </summary>
        /// <param name="raidLevel"></param>
        /// <param name="diskList"></param>
        /// <returns></returns>
        public StripSizeEnum GetDefaultStripSize(RaidLevelEnum raidLevel, IEnumerable<IDiskModel> diskList)
        {
            // A single non-SSD disk selects the mixed table. An empty list uses the SSD table at
            // index 0.
            var isHdd = diskList.Any(x => x.IsSsd == false);

            try
            {
                if (isHdd)
                {
                    // The disk count is the list index, so a count past the table end throws
                    // ArgumentOutOfRangeException, caught below.
                    return _supportedRaids[raidLevel].DefaultStripSizeMix[diskList.Count()];
                }
                return _supportedRaids[raidLevel].DefaultStripSizeSSD[diskList.Count()];
            }
            catch (ArgumentOutOfRangeException)
            {
                // An unknown strip size stands for no default. An unknown level throws
                // KeyNotFoundException, which this catch does not handle.
                return StripSizeEnum.StripSizeUnknown;
            }
        }

        /// <summary>
        /// Returns a list containing the controller's supported raid levels
        /// </summary>
        /// <returns></returns>
        public IEnumerable<RaidLevelEnum> GetControllerSupportedRaidLevels()
        {
            // UNKNOWN and Disk can be keys in the dictionary but are not offered as levels to
            // create.
            return _supportedRaids.Keys
                .Where(x => x != RaidLevelEnum.UNKNOWN &&
                            x != RaidLevelEnum.Disk)
                .ToList();
        }

        /// <summary>
        /// This function returns the minimum amount of disks the controller supports per raid level the argument supplied
        /// </summary>
        /// <param name="raidLevel"></param>
        /// <returns></returns>
        public int GetMinimumDiskAmount(RaidLevelEnum raidLevel)
        {
            return (int)_supportedRaids[raidLevel].MinDisks;
        }

        /// <summary>
        /// This function returns the maximum amount of disks the controller supports per raid level the argument supplied.
        /// In case of an unknown raid type then we default to 0. In case this field isn't initialized at the CLI, then we default to the disk per array supported value.
        /// </summary>
        /// <param name="raidLevel"></param>
        /// <returns></returns>
        public int GetMaximumDiskAmount(RaidLevelEnum raidLevel)
        {
            // The level's own maximum is used only when set and not above the controller's
            // per-array limit; for example a maximum of 8 with a limit of 6 gives 6.
            if (_supportedRaids.ContainsKey(raidLevel))
            {
                if (_supportedRaids[raidLevel].MaxDisks != null &&
                    _supportedRaids[raidLevel].MaxDisks <= DisksPerArraySupported)
                {
                    return (int) _supportedRaids[raidLevel].MaxDisks;
                }
                else
                {
                    return (int) DisksPerArraySupported;
                }
            }
            return 0;
        }

        /// <summary>
        /// This function tells whether this raid level is redundant and persists data on more than 1 disk
        /// </summary>
        /// <param name="raidLevel"></param>
        /// <returns></returns>
        public bool IsRaidRedundant(RaidLevelEnum raidLevel)
        {
            return _supportedRaids[raidLevel].IsRedundant;
        }

        /// <summary>
        /// This function returns the size algorithm of this raid level
        /// </summary>
        /// <param name="raidLevel"></param>
        /// <returns></returns>
        public RaidSizeAlgorithmEnum GetSizeAlgorithm(RaidLevelEnum raidLevel)
        {
            return _supportedRaids[raidLevel].SizeAlgorithm;
        }

        /// <summary>
        /// Returns a list of supported raid migrations for the input raid level
        /// </summary>
        /// <param name="raidLevel"></param>
        /// <returns></returns>
        public IEnumerable<RaidLevelEnum> GetSupportedMigrations(RaidLevelEnum raidLevel)
        {
            // Keeps only migration targets this controller also supports.
            return _supportedRaids[raidLevel].SupportedMigration.Intersect(_supportedRaids.Keys.ToList());
        }

        /// <summary>
        /// Builds the supported raid types and the different configurations the cli supports
        /// </summary>
        /// <param name="supportedRaidLevels"></param>
        /// <param name="supportedStripSizes"></param>
        /// <param name="raidTypes"></param>
        protected void ResolveRaids(ISet<RaidLevelEnum> supportedRaidLevels, ISet<StripSizeEnum> supportedStripSizes, IEnumerable<IRaidType> raidTypes)
        {
            _supportedRaids = new Dictionary<RaidLevelEnum, RaidTypeModel>();

            // Levels with no matching RAID type are skipped. A repeated RaidLevel in raidTypes
            // would not throw, because FirstOrDefault takes the first match.
            foreach (var raidLevel in supportedRaidLevels)
            {
                var relevantRaidType = raidTypes.FirstOrDefault(x => x.RaidLevel == raidLevel);

                if (relevantRaidType != null)
                {
                    var raidTypeModel = new RaidTypeModel(relevantRaidType, supportedStripSizes);
                    _supportedRaids.Add(relevantRaidType.RaidLevel, raidTypeModel);
                }
            }
        }

        protected bool? CheckIsControllerInAHCIMode()
        {
            // AHCI mode is reported only for SATA controllers; any other type gives null.
            if (Flags.IsNotNull() && ControllerType == ControllerTypeEnum.SATA)
            {
                // the check for this value is performed in the caller.
                return Flags.Contains(ControllerFlagsEnum.AHCI_Mode_Enabled); // if not - will return false.
            }
            return null;
        }

        #region IDisposable Implementation
        /// <summary>
        /// Disposes the disks from the last Update; disposing twice does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            DiskList.DisposeItems();
        }
        #endregion
    }
}
