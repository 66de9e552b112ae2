/*
 * Declares UInt64-backed enums for RAID level, system and service features, persistent events,
 * recovery sync setting, lock security, file cache mode and size algorithm. RAID level, feature
 * and event values are single bits, while sync, security, cache mode and size algorithm use
 * sequential codes, and some of these add extra bits from 0x100. Each enum sets UnsupportedValue
 * to UInt64.MaxValue, which has every bit set.
 */
using System;
using RstHsaMwRpcClientInterface;

namespace RST.Types
{
    /// <summary>
    /// Most levels are single bits, but NGSA at 0x20 sits between Raid6 and RaidIrrt; several
    /// unsupported levels share the UNKNOWN display key.
    /// </summary>
    public enum RaidLevelEnum : UInt64
    {
        [Localization("RAID_INVALID")]
        RaidInvalid = 0,
        [Localization("RAID0")]
        Raid0 = 1,
        [Localization("RAID1")]
        Raid1 = 2,
        [Localization("RAID10")]
        Raid10 = 4,
        [Localization("RAID5")]
        Raid5 = 8,
        /// <summary>
        /// Raid6 shows UNKNOWN, and so do Raid1E through Raid60 and RaidUnknown, so none of them
        /// has its own text.
        /// </summary>
        [Localization("UNKNOWN")]
        Raid6 = 0x10,
        [Localization("RECOVERY")]
        RaidIrrt = 0x1000,
        [Localization("UNKNOWN")]
        Raid1E = 0x2000,
        [Localization("UNKNOWN")]
        Raid3 = 0x4000,
        [Localization("UNKNOWN")]
        Raid30 = 0x8000,
        [Localization("UNKNOWN")]
        Raid50 = 0x10000,
        [Localization("UNKNOWN")]
        Raid60 = 0x20000,
        /// <summary>
        /// Displayed with the same key as Raid0.
        /// </summary>
        [Localization("RAID0")]
        RaidSDR0 = 0x40000,
        /// <summary>
        /// This is bit 31, well above the other levels, so it does not overlap them in a mask.
        /// </summary>
        [Localization("UNKNOWN")]
        RaidUnknown = 0x80000000,
        /// <summary>
        /// NGSA carries no display key of its own.
        /// </summary>
        NGSA = 0x20,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// Disk and SINGLE_DISK show the same text but are different bits, 0x100 and 0x800, so an
        /// equality check must accept both.
        /// </summary>
        [Localization("SINGLE_DISK")] Disk = 0x100,
        [Localization("ROOT")] ROOT = 0x200,
        [Localization("RAID1_ELASTIC")] Raid1Elastic = 0x400,
        [Localization("SINGLE_DISK")] SINGLE_DISK = 0x800,
        [Localization("UNKNOWN")] UNKNOWN = RaidUnknown,
        [Localization("RAID1")] RAID1 = Raid1,
        [Localization("RAID10")] RAID10 = Raid10,
        [Localization("RAID5")] RAID5 = Raid5,
        /// <summary>
        /// The RST_ names and the upper-case names are aliases of Raid1, Raid10 and Raid5 and
        /// compare equal to them.
        /// </summary>
        [Localization("RAID1")] RST_RAID1 = Raid1,
        [Localization("RAID10")] RST_RAID10 = Raid10,
        [Localization("RAID5")] RST_RAID5 = Raid5,
        [Localization("RECOVERY")] RECOVERY = RaidIrrt,
        [Localization("RECOVERY")] Recovery = RaidIrrt,
    };
    public enum SystemFeaturesEnum : UInt64
    {
        /// <summary>
        /// Feature bits can be OR-ed together; for example, 0x21 means email notification plus
        /// pinning support.
        /// </summary>
        EmailNotification = 0x1,
        Enterprise = 0x2,
        PerformanceModeSupport = 0x4,
        LakeTinySupport = 0x8,
        VmdRemapSupport = 0x10,
        PinningSupport = 0x20,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// Alias of VmdRemapSupport, bit 0x10.
        /// </summary>
        SystemVMDRemap = VmdRemapSupport,
    };

    public enum PersistentEventsEnum : UInt64
    {
        PinningFeatureRemoved = 0x1,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// Flag bits a service may advertise together.
    /// </summary>
    public enum ServiceFeaturesEnum : UInt64
    {
        AdministratorOnlyAccess = 0x01,
        NormalUserAccess = 0x02,
        SoftReset = 0x04,
        NgsaAutomationErrors = 0x08,
        SingleStorageUtilityInstance = 0x10,
        ActionDataLossValidation = 0x20,
        MultipleHsaLaunchNotification = 0x40,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    public enum IrrtSyncSettingEnum : UInt64
    {
        /// <summary>
        /// Zero is the invalid setting, so a default value reads as invalid, not as manual.
        /// </summary>
        IrrtInvalidSync = 0,
        IrrtManualSync = 1,
        IrrtAutomaticSync = 2,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    public enum LockSecuritySettingsEnum : UInt64
    {
        Unknown = 0,
        None = 1,
        High = 2,
        Max = 3,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// Extra settings use bits from 0x100, above the codes 0 to 3.
        /// </summary>
        [Localization("IGNORE_DISK_LOCKING")] IgnoreDiskLocking = 0x100,
        [Localization("MAXIMUM_SECURITY_WO_POWER_CYCLE_ENABLED")] MaximumSecurityWoPowerCycleEnabled = 0x200,
        [Localization("LOCK_SECURITY_SETTINGS_PASSWORD_PROTECTION_ENABLEDFROZEN")] LockSecuritySettingsPasswordProtectionEnabledfrozen = 0x400,
        [Localization("LOCK_SECURITY_SETTINGS_PASSWORD_PROTECTION_ENABLEDLOCKED")] LockSecuritySettingsPasswordProtectionEnabledlocked = 0x800,
        /// <summary>
        /// HighSecurityEnabled and LockSecuritySettingsPasswordProtectionEnabled are both High, 2,
        /// so they are one value.
        /// </summary>
        HighSecurityEnabled = High,
        MaximumSecurityEnabled = Max,
        LockSecuritySettingsNoPasswordProtection = None,
        LockSecuritySettingsPasswordProtectionEnabled = High,
    };

    public enum NgsaFileCacheModeEnum : UInt64
    {
        /// <summary>
        /// Default is 0, and the extra modes from 0x100 sit above Responsive, 2.
        /// </summary>
        Default = 0,
        Performance = 1,
        Responsive = 2,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        Cache = 0x100,
        In_Development_DoNotUseInProduction = 0x200,
        Ngsa_FileCache_Mode_Mixed_Rw = 0x400,
    };
    /// <summary>
    /// Sequential codes, not bits; the names do not match the values, so Rsa5 is 2 and Rsa6 is 3.
    /// </summary>
    public enum RaidSizeAlgorithmEnum : UInt64
    {
        Rsa0 = 0,
        Rsa1 = 1,
        Rsa5 = 2,
        Rsa6 = 3,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };
}
