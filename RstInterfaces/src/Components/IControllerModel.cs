/*
 * A controller model with capacity limits and RAID rules. Queries keyed by RAID level return the
 * supported strip sizes, a default strip size for a disk set, disk count bounds, the size
 * algorithm, redundancy and supported migrations.
 */
using System.Collections.Generic;
using RstInterfaces.Base;
using RST.Types;

namespace RstInterfaces.Components
{
    public interface IControllerModel : IBaseControllerModel
    {
        uint TotalDisksSupported { get; }
        uint TotalVolumesSupported { get; }
        uint DisksPerArraySupported { get; }
        uint VolumesPerArraySupported { get; }
        /// <summary>
        /// Slot counts are unsigned, so remaining and needed slots are both zero or more.
        /// </summary>
        uint RemainingVolumeSlots { get; }
        uint OptaneNeededVolumeSlots { get; }
        bool IsDisposed { get; }
        bool? IsAHCIMode { get; }
        /// <summary>
        /// DiskList is settable, so the disk models are assigned from outside the controller.
        /// </summary>
        IEnumerable<IDiskModel> DiskList { get; set; }
        /// <summary>
        /// Gets supported stripe sizes for chosen raid type
        /// </summary>
        /// <returns>Collection of supported stripe sizes</returns>
        IEnumerable<StripSizeEnum> GetSupportedStripSizes(RaidLevelEnum raidLevel);

        /// <summary>
        /// Unlike GetSupportedStripSizes, the default also depends on the chosen disk list.
        /// </summary>
        StripSizeEnum GetDefaultStripSize(RaidLevelEnum raidLevel, IEnumerable<IDiskModel> diskList);

        IEnumerable<RaidLevelEnum> GetControllerSupportedRaidLevels();

        /// <summary>
        /// The minimum and maximum disk amounts are returned as int and together bound the disk
        /// count for one level.
        /// </summary>
        int GetMinimumDiskAmount(RaidLevelEnum raidLevel);

        int GetMaximumDiskAmount(RaidLevelEnum raidLevel);

        RaidSizeAlgorithmEnum GetSizeAlgorithm(RaidLevelEnum raidLevel);

        bool IsRaidRedundant(RaidLevelEnum raidLevel);
        IEnumerable<RaidLevelEnum> GetSupportedMigrations(RaidLevelEnum raidLevel);
    }
}
