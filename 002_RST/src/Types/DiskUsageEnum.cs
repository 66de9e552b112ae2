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
        DU_BOOT_DISK = 0x100,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
