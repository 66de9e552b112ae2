using RST.Types;
using System;

#pragma warning disable UnitTest_CheckTestMethods
namespace RstInterfaces.Settings
{
    [Flags]
    public enum DeviceTypeEnum
    {
        None = 0,
        [Localization("OPTANE_PRODUCT_NAME")]
        Optane = 1 << 0,
        [Localization("RAID_VOLUME")]
        RaidVolume = 1 << 1,
        [Localization("PASS_THROUGH_DISK")]
        Disk = 1 << 2,
        [Localization("SYSTEM")]
        System = Optane | RaidVolume | Disk,
        [Localization("OPTANE_PRODUCT_NAME")]
        VirtualVolume = Optane,
        [Localization("RAID_VOLUME")]
        VolumeType = RaidVolume,
        [Localization("PASS_THROUGH_DISK")]
        PhysicalDriveType = Disk,
        /// <summary>
        /// A bit that no setting checks, so an unknown event never passes the filter.
        /// </summary>
        Unknown = 1 << 3,
    }
}
