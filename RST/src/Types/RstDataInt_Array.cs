/*
 * Declares UInt64-backed enums for strip sizes, partition type, volume state, volume cache policy,
 * write cache policy and system status, and most members carry a Localization display key. Each
 * enum puts UnsupportedValue at UInt64.MaxValue. Several enums also add extra codes as single bits
 * from 0x100 upward, above their sequential codes. Alias members reuse an existing value and carry
 * the same display key, so a value read back cannot tell which alias produced it but still shows
 * the same text.
 */
using System;
using RstHsaMwRpcClientInterface;

namespace RST.Types
{
    /// <summary>
    /// Each strip size is one bit, so a set of sizes can be sent as a mask; each step doubles the
    /// size, from 2kB at 0x01 to 64MB at 0x8000.
    /// </summary>
    public enum StripSizeEnum : UInt64
    {
        /// <summary>
        /// Zero means no size, so an empty mask and the unknown size are the same value; NONE and
        /// None below are further names for it.
        /// </summary>
        [Localization("UNKNOWN")]
        StripSizeUnknown = 0x0,
        [Localization("StripSize2kB")]
        StripSize2kB = 0x01,
        [Localization("StripSize4kB")]
        StripSize4kB = 0x02,
        [Localization("StripSize8kB")]
        StripSize8kB = 0x04,
        [Localization("StripSize16kB")]
        StripSize16kB = 0x08,
        [Localization("StripSize32kB")]
        StripSize32kB = 0x10,
        [Localization("StripSize64kB")]
        StripSize64kB = 0x20,
        [Localization("StripSize128kB")]
        StripSize128kB = 0x40,
        [Localization("StripSize256kB")]
        StripSize256kB = 0x80,
        [Localization("StripSize512kB")]
        StripSize512kB = 0x100,
        /// <summary>
        /// Worked value: 0x200 is bit 9, and 2kB doubled nine times is 1024kB, which is this 1MB
        /// size.
        /// </summary>
        [Localization("StripSize1MB")]
        StripSize1MB = 0x200,
        [Localization("StripSize2MB")]
        StripSize2MB = 0x400,
        [Localization("StripSize4MB")]
        StripSize4MB = 0x800,
        [Localization("StripSize8MB")]
        StripSize8MB = 0x1000,
        [Localization("StripSize16MB")]
        StripSize16MB = 0x2000,
        [Localization("StripSize32MB")]
        StripSize32MB = 0x4000,
        [Localization("StripSize64MB")]
        StripSize64MB = 0x8000,
        /// <summary>
        /// All bits are set here, so if the enum is used as a mask, a bit test for any single size
        /// also succeeds on this value; compare it for equality before testing bits.
        /// </summary>
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        [Localization("UNKNOWN")] NONE = StripSizeUnknown,
        [Localization("UNKNOWN")] None = StripSizeUnknown,
    };

    /// <summary>
    /// Partition style codes; none of these members has a display key.
    /// </summary>
    public enum PartitionTypeEnum : UInt64
    {
        Unknown = 0,
        GPT = 1,
        MBR = 2,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// Sequential codes, not flags. Several codes share a display key, so the UI cannot tell them
    /// apart: Uninitialized, UnknownMapState and others all show UNKNOWN.
    /// </summary>
    public enum VolumeStateEnum : UInt64
    {
        [Localization("UNKNOWN")]
        Unknown = 0,
        [Localization("NORMAL")]
        Normal = 1,
        [Localization("DEGRADED")]
        Degraded = 2,
        [Localization("FAILED")]
        Failed = 3,
        [Localization("INITIALIZING")]
        Initializing = 4,
        [Localization("REBUILDING")]
        Rebuilding = 5,
        [Localization("VERIFYING")]
        Verifying = 6,
        [Localization("VERIFY_AND_FIX")]
        VerifyingAndFix = 7,
        [Localization("MIGRATING")]
        GeneralMigration = 8,
        [Localization("LOCKED")]
        Locked = 9,
        [Localization("UNKNOWN")]
        Uninitialized = 10,
        [Localization("UNKNOWN")]
        UnknownMapState = 11,
        [Localization("UNKNOWN")]
        StateChanging = 12,
        /// <summary>
        /// Shown to the user as rebuilding.
        /// </summary>
        [Localization("REBUILDING")]
        DiskReplace = 13,
        [Localization("UNKNOWN")]
        UnknownMigrType = 14,
        [Localization("UNKNOWN")]
        BrokenClone = 15,
        /// <summary>
        /// A non-redundant volume with a failed disk shows FAILED, the same text as Failed.
        /// </summary>
        [Localization("FAILED")]
        NonRedundantVolumeFailedDisk = 16,
        /// <summary>
        /// Codes 17 to 30 carry a Manual prefix and mostly reuse the NORMAL, DEGRADED, SYNCING and
        /// RECOVERY_IN_USE keys, so the UI shows them like their plain counterparts.
        /// </summary>
        [Localization("NORMAL")]
        ManualNormal = 17,
        [Localization("NORMAL")]
        ManualRecoveryNotPresent = 18,
        [Localization("DEGRADED")]
        ManualRecoveryFailed = 19,
        [Localization("SYNCING")]
        ManualSyncing = 20,
        [Localization("NO_BACKUP")]
        ManualNoBackup = 21,
        [Localization("NORMAL")]
        ManualRecoveryNotPresentNoBackup = 22,
        [Localization("RECOVERY_DISK_READ_ONLY")]
        ManualRecoveryMounted = 23,
        [Localization("RECOVERY_IN_USE")]
        ManualRecoveryInUse = 24,
        [Localization("DEGRADED")]
        ManualRecoveryInUseMasterNotPresent = 25,
        [Localization("DEGRADED")]
        ManualRecoveryInUseMasterFailed = 26,
        [Localization("RECOVERY_IN_USE")]
        ManualRecoveryInUseNoBackup = 27,
        [Localization("DEGRADED")]
        ManualRecoveryInUseMasterNotPresentNoBackup = 28,
        [Localization("MASTER_DISK_READ_ONLY")]
        ManualRecoveryInUseMasterMounted = 29,
        [Localization("REVERSE_SYNCING")]
        ManualReverseSyncing = 30,
        /// <summary>
        /// Codes 31, 36 and 41 all show POWER_SAVING_MODE.
        /// </summary>
        [Localization("POWER_SAVING_MODE")]
        DCPowerSave = 31,
        [Localization("NORMAL")]
        RecoveryNotPresent = 32,
        [Localization("DEGRADED")]
        RecoveryFailed = 33,
        [Localization("RECOVERY_IN_USE")]
        RecoveryInUse = 34,
        [Localization("SYNCING")]
        Syncing = 35,
        [Localization("POWER_SAVING_MODE")]
        SyncPausedDCPowerSave = 36,
        [Localization("NORMAL")]
        RecoveryNotPresentNoBackup = 37,
        [Localization("DEGRADED")]
        RecoveryInUseMasterNotPresent = 38,
        [Localization("DEGRADED")]
        RecoveryInUseMasterFailed = 39,
        [Localization("REVERSE_SYNCING")]
        ReverseSyncing = 40,
        [Localization("POWER_SAVING_MODE")]
        RecoveryInUseDCPowerSave = 41,
        [Localization("DEGRADED")]
        RecoveryInUseMasterNotPresentNoBackup = 42,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// Extra states start at 0x100 and take one bit each, above the highest sequential code,
        /// 42, so they cannot collide with it.
        /// </summary>
        [Localization("MARKING_AS_NORMAL_IN_PROGRESS")] MarkingAsNormalInProgress = 0x100,
        [Localization("REBUILDING_NORMAL")] RebuildingNormal = 0x200,
        [Localization("REBUILDING_RVOL")] RebuildingRvol = 0x400,
        [Localization("LOCKING")] Locking = 0x800,
        [Localization("UNLOCKING")] Unlocking = 0x1000,
        [Localization("OFFLINE")] OFFLINE = 0x2000,
        /// <summary>
        /// Aliases from here on map to the codes above; for example, VST_NORMAL, NORMAL and Normal
        /// are one value, 1, and compare equal.
        /// </summary>
        [Localization("DEGRADED")] DEGRADED = Degraded,
        [Localization("FAILED")] FAILED = Failed,
        [Localization("NORMAL")] NORMAL = Normal,
        [Localization("INITIALIZING")] VST_INITIALIZING = Initializing,
        [Localization("NORMAL")] VST_NORMAL = Normal,
        [Localization("VERIFYING")] VST_VERIFYING = Verifying,
        [Localization("VERIFY_AND_FIX")] VST_VERIFYING_AND_FIXING = VerifyingAndFix,
        [Localization("VERIFYING")] Verify = Verifying,
        [Localization("VERIFY_AND_FIX")] VerifyAndFix = VerifyingAndFix,
        [Localization("VERIFYING")] VerificationInProgress = Verifying,
        [Localization("VERIFY_AND_FIX")] VerificationInProgressNeedsRepair = VerifyingAndFix,
        [Localization("MIGRATING")] IncreaseSizeInProgress = GeneralMigration,
    };

    /// <summary>
    /// Values are sequential and must be compared for equality, not as bits.
    /// </summary>
    public enum VolumeCachePolicyEnum : UInt64
    {
        [Localization("UNKNOWN")]
        Unknown = 0,
        [Localization("OFF")]
        Disabled = 1,
        [Localization("WRITE_THROUGH_CACHE")]
        WriteThroughCache = 2,
        [Localization("WRITE_BACK_CACHE")]
        WriteBackCache = 3,
        [Localization("READ_ONLY")]
        ReadCache = 4,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// Balanced and OptimizedWriteThrough sit at 0x100 and 0x200, apart from the sequential
        /// codes 0 to 4.
        /// </summary>
        [Localization("BALANCED")] Balanced = 0x100,
        [Localization("OPTIMIZED_WRITE_THROUGH")] OptimizedWriteThrough = 0x200,
        /// <summary>
        /// Off is Disabled under another name, and both show OFF.
        /// </summary>
        [Localization("OFF")] Off = Disabled,
        [Localization("WRITE_BACK_CACHE")] WriteBack = WriteBackCache,
        [Localization("WRITE_THROUGH_CACHE")] WriteThrough = WriteThroughCache,
    };

    /// <summary>
    /// Unknown is 0, so an unset field reads as unknown rather than as Off.
    /// </summary>
    public enum WriteCachePolicyEnum : UInt64
    {
        [Localization("UNKNOWN")]
        Unknown = 0,
        [Localization("DISABLED")]
        Off = 1,
        [Localization("ENABLED")]
        On = 2,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };
    /// <summary>
    /// Ordered by severity: Normal 0, Warning 1, Error 2.
    /// </summary>
    public enum SystemStatusEnum : UInt64
    {
        [Localization("STORAGE_STATUS_TEXT_NORMAL")]
        Normal = 0x0,
        [Localization("STORAGE_STATUS_TEXT_WARNING")]
        Warning = 0x1,
        [Localization("STORAGE_STATUS_TEXT_ERROR")]
        Error = 0x2,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// UNDEFINED carries no display key, and at 0x100 it lies outside the 0 to 2 severity
        /// order, so an ordered comparison such as status &gt;= Error is also true for it.
        /// </summary>
        UNDEFINED = 0x100,
        /// <summary>
        /// OK, OTHER and ALERT are aliases of Normal, Warning and Error, with matching keys.
        /// </summary>
        [Localization("STORAGE_STATUS_TEXT_NORMAL")] OK = Normal,
        [Localization("STORAGE_STATUS_TEXT_WARNING")] OTHER = Warning,
        [Localization("STORAGE_STATUS_TEXT_ERROR")] ALERT = Error,
    };

}
