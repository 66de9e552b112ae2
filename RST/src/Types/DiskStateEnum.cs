namespace RST.Types
{
    /// <summary>
    /// The localization keys follow each member's meaning; ConfigIsUprev shows as INCOMPATIBLE.
    /// </summary>
    public enum DiskStateEnum : ulong
    {
        [Localization("UNKNOWN")] Unknown = 0,  /// Unknown state.
        [Localization("OFFLINE")] Offline,  /// Disk is offline but not missing.
        [Localization("MISSING")] Missing,  /// Disk is offline and missing from array.
        [Localization("FAILED")] Failed, /// Disk has failed or is unusable.
        [Localization("SMART_EVENT_TRIGGERED")] SmartEventTriggered,  /// Disk has SMART alerts flagged.
        [Localization("INCOMPATIBLE")] ConfigIsUprev,  /// Disk configuration is invalid for this driver.
        [Localization("NORMAL")] Normal,  /// Disk is fully operational.
        [Localization("LOCKED")] Locked,  /// Disk is locked.
        [Localization("MANUAL_OFFLINE")] ManualOffline, /// Disk was manually offlined.
        [Localization("FORMATTING")] Formatting,  /// Disk is formatting.
        [Localization("DS_ONLINE_DISK")] DS_ONLINE_DISK = 0x100,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
        [Localization("BIOSCMOS_DETECTED")] BioscmosDetected = 0x200,
        [Localization("HPA_DETECTED")] HpaDetected = 0x400,
        [Localization("LEGACY_RAID_DETECTED")] LegacyRaidDetected = 0x800,
        [Localization("M3_LOCKED")] M3Locked = 0x1000,
        [Localization("DISK_STATE_DEGRADED")] DiskStateDegraded = 0x2000,
        [Localization("DISK_STATE_DEGRADED_TO_FAIL")] DiskStateDegradedToFail = 0x4000,
        [Localization("DISK_STATE_NON_RST_OR_RAID")] DiskStateNonRstOrRaid = 0x8000,
        [Localization("NEW")] New = 0x10000,
        [Localization("NO_DISK")] NoDisk = 0x20000,
        [Localization("NOT_SUPPORTED")] NotSupported = 0x40000,
        [Localization("SPARE")] SPARE = 0x80000,
        [Localization("UNRECOGNIZE")] Unrecognize = 0x100000,
        [Localization("SMART_EVENT_TRIGGERED")] AT_RISK = SmartEventTriggered,
        [Localization("FAILED")] DST_FAILED = Failed,
        [Localization("NORMAL")] DST_HEALTHY = Normal,
        [Localization("FAILED")] DiskStateFailed = Failed,
        [Localization("LOCKED")] DiskStateLocked = Locked,
        [Localization("INCOMPATIBLE")] Incompatible = ConfigIsUprev,
        [Localization("NORMAL")] NORMAL = Normal,
        [Localization("OFFLINE")] OFFLINE = Offline,
    }
}
