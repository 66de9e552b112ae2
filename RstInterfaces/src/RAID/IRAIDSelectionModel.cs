/*
 * Contract for the RAID selection step: bus type, RAID level and volume name together with their
 * supported options. UpdateConfig returns the resulting IRAIDDataModel.
 */
using System.Collections.Generic;
using RST.Types;

namespace RstInterfaces.RAID
{
    public interface IRAIDSelectionModel
    {
        IEnumerable<DiskTypeEnum> AvailableBuses { get; }
        DiskTypeEnum BusType { get; set; }
        RaidLevelEnum? SelectedRaidLevel { get; set; }
        IEnumerable<RaidLevelEnum> SupportedRaidLevels { get; }
        string VolumeName { get; set; }

        IRAIDDataModel UpdateConfig();
        bool IsBusSupported(DiskTypeEnum busType);

        bool IsRaidEnable(RaidLevelEnum raidLevel);
    }
}
