namespace RST.Types
{
    /// <summary>
    /// The two read-only-mount usages reuse the keys UNKNOWN and AVALIABLE, so they display the
    /// same as other members; key spellings must match the resource names exactly.
    /// </summary>
    public enum DiskUsageEnum : ulong
    {
        [Localization("UNKNOWN")] Unknown = 0,  /// Unknown Usage.
        [Localization("ARRAY_DISK")] ArrayMember, /// Readable and writable.
        [Localization("AVALIABLE")] PassThru, /// Available for hosting.
        [Localization("OFFLINE_ARRAY")] OfflineArray,  /// Offline, previously assigned to array.
        [Localization("SPARE")] Spare,  /// Disk configured as spare.
        [Localization("UNKNOWN")] ArrayMemberReadOnlyMount, /// Readable, but not writable.
        [Localization("AVALIABLE")] PassThruReadOnlyMount, /// Hosted but not writable.
        [Localization("ENHANCED_DISK")] EnhancedDisk, /// This disk has partner disk. Supported on RRTP and RakerLake platforms.
        [Localization("ARRAY_DISK")] DU_DATA_DISK = ArrayMember,
        [Localization("DU_BOOT_DISK")] DU_BOOT_DISK = 0x100,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
        [Localization("CREATED")] CREATED = 0x200,
        [Localization("DISK_USAGE_SYSTEM")] DiskUsageSystem = 0x400,
        [Localization("FAILED")] Failed = 0x800,
        [Localization("FOR_VOLUME_REBUILD")] FOR_VOLUME_REBUILD = 0x1000,
        [Localization("MISCELLANEOUS")] Miscellaneous = 0x2000,
        [Localization("RAPID_START_RAPID_RESTORE")] RapidStartRapidRestore = 0x4000,
        [Localization("AVALIABLE")] DUSE_AVAILABLE = PassThru,
        [Localization("ARRAY_DISK")] DUSE_RAID = ArrayMember,
        [Localization("SPARE")] DUSE_SPARE = Spare,
        [Localization("ARRAY_DISK")] Data = ArrayMember,
        [Localization("AVALIABLE")] DiskUsageFree = PassThru,
        [Localization("AVALIABLE")] PASSTHROUGH = PassThru,
        [Localization("DU_BOOT_DISK")] RST_DISK_USAGE_BOOT = DU_BOOT_DISK,
        [Localization("SPARE")] SPARE = Spare,
        [Localization("SPARE")] SpareDisk = Spare,
        [Localization("DISK_USAGE_SYSTEM")] System = DiskUsageSystem,
    }
}
