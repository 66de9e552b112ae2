/*
 * Describes one physical disk as the data layer reports it. It covers identity and placement
 * (array, controller, and host/controller/port/LUN address), size and sector geometry, state and
 * usage, and caching and security settings. A long tail of optional attributes follows.
 */
using System;

namespace RST.Types
{
    public interface IDisk
    {
        UInt32 Id { get; }
        DiskTypeEnum Type { get; }
        DeviceTypeEnum DeviceType { get; }
        /// <summary>
        /// State and Usage are ulong enums whose aliases share values, so a disk in state Normal
        /// also reads as NORMAL and DST_HEALTHY. Which alias Enum.ToString prints for a shared
        /// value is not guaranteed.
        /// </summary>
        DiskStateEnum State { get; }
        DiskUsageEnum Usage { get; }
        UInt32 ArrayId { get; }
        UInt32 ControllerId { get; }
        UInt64 TotalSize { get; }
        bool IsSystemDisk { get; }
        bool IsSsd { get; }
        bool IsSshd { get; }
        Int32 DiskAddressHost { get; }
        Int32 DiskAddressController { get; }
        Int32 DiskAddressPort { get; }
        Int32 DiskAddressLun { get; }
        String Model { get; }
        String FirmwareVersion { get; }
        String SerialNumber { get; }
        UInt32 CurrentSpeed { get; }
        UInt64 BlockSize { get; }
        UInt64 TotalBlocks { get; }
        UInt64 FreeBlocks { get; }
        UInt32 PhysicalSectorSize { get; }
        UInt32 LogicalSectorSize { get; }
        bool HasPartition { get; }
        bool Smart { get; }
        UInt32 NcqDepth { get; }
        WriteCachePolicyEnum WriteCachePolicy { get; }
        LockSecuritySettingsEnum LockSecuritySettings { get; }
        /// <summary>
        /// From here on most members are nullable; a null bool? is neither true nor false, so test
        /// with == true or HasValue.
        /// </summary>
        bool? IsOptaneModule { get; }
        bool? DoesFirmwareNeedUpdate { get; }
        bool? WindowsFlushingEnabled { get; }
        bool? WindowsWriteCachePolicySetting { get; }
        bool? WindowsFlushingEnabled_real { get; }
        bool? IsCpuAttachedStorage { get; }
        bool? IsPrebootVisible { get; }
        bool? IsHmbSupported { get; }
        bool? IsHmbEnabled { get; }
        UInt64? HmbMemorySizeInMegaBytes { get; }
        bool? HasNcqSupport { get; }
        PartitionTypeEnum? PartitionType { get; }
        int? NumberOfPartitions { get; }
        bool? IsRrtMaster { get; }
        UInt32? WindowsDeviceNumber { get; }
        UInt32? WindowsDeviceType { get; }
        String VendorInformation { get; }
        String Description { get; }
        bool? IsZpodd { get; }
        DiskPowerStateEnum? PowerState { get; }
        /// <summary>
        /// This property has the same name as its enum type; in implementations C# still resolves
        /// HybridNvmeDiskType.Cache to the enum member, by the rule for a member named like its
        /// type.
        /// </summary>
        HybridNvmeDiskType? HybridNvmeDiskType { get; }
        String ControllerSerialNumber { get; }
        bool? IsShadowMbrEnabled { get; }
        UInt16? NvmeControllerVendorId { get; }
        UInt16? NvmeControllerDeviceId { get; }
        bool? IsPasswordProtected { get; }
        UInt32? HDRaidSubClassCodeSwitchCounter { get; }
        bool? HDRaidSubClassCodeInRaid { get; }
    }
}
