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
        DS_ONLINE_DISK = 0x100,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
