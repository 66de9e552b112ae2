/*
 * Declares UInt64-backed enums for fast-disk caching: pinning availability, initial data location,
 * concatenated volume state, operation progress, disk pair checks, migration type and separation
 * mode. Each enum sets UnsupportedValue to UInt64.MaxValue, and several add extra codes as single
 * bits from 0x100 or 0x200 upward, above their sequential codes. Only the concatenated volume
 * state enum gives its members display keys beyond UnsupportedValue, so the others have no display
 * text of their own.
 */
using System;
using RstHsaMwRpcClientInterface;

namespace RST.Types
{
    /// <summary>
    /// Zero means the controller is unsupported, so a default value reads as unavailable, not as
    /// Available.
    /// </summary>
    public enum OptanePinningStatusEnum : UInt64
    {
        ControllerUnsupported = 0,
        SkuTooSmall = 1,
        OperationInProgress = 2,
        OptaneDisabled = 3,
        FileCacheTooSmall = 4,
        Available = 5,
        DataDriveUnsupported = 6,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// The two fatal codes sit at 0x100 and 0x200, outside the sequential range 0 to 6.
        /// </summary>
        PINNING_ERROR_DRIVER_FATAL = 0x100,
        PINNING_ERROR_SERVICE_FATAL = 0x200,
        PINNING_AVAILABLE = Available,
        PINNING_CACHE_TOO_SMALL = FileCacheTooSmall,
        PINNING_DISABLED_IN_BIOS = OptaneDisabled,
        /// <summary>
        /// PINNING_HW_NOT_SUPPORTED equals ControllerUnsupported, 0, which is also the default
        /// value.
        /// </summary>
        PINNING_HW_NOT_SUPPORTED = ControllerUnsupported,
    };
    /// <summary>
    /// Zero means no fast disk is present.
    /// </summary>
    public enum OptaneInitialDataLocationEnum : UInt64
    {
        NoOptane = 0,
        DataOnFast = 1,
        DataOnSlow = 2,
        NoDataDrive = 3,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// Unknown is NoOptane under another name, so 0 reads as both.
        /// </summary>
        Unknown = NoOptane,
    };
    public enum OptaneVolumeConcatStateEnum : UInt64
    {
        [Localization("UNKNOWN")]
        Unknown = 0,
        [Localization("NORMAL")]
        Normal = 1,
        [Localization("REBUILD")]
        Rebuild = 2,
        [Localization("MIGRATION")]
        Migration = 3,
        [Localization("SMART_EVENT_ON_SLOW")]
        SmartEventOccuredOnSlow = 4,
        [Localization("SMART_EVENT_ON_FAST")]
        SmartEventOccuredOnFast = 5,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// Bits from 0x100 are separate from the codes 0 to 5; the two SmartData aliases after them
        /// reuse codes 5 and 4 along with their keys.
        /// </summary>
        AllDisksUnbound = 0x100,
        DegradedArray = 0x200,
        SlowDiskUnbound = 0x400,
        [Localization("SMART_EVENT_ON_FAST")] OpTypeVolFastDiskHasSmartData = SmartEventOccuredOnFast,
        [Localization("SMART_EVENT_ON_SLOW")] OpTypeVolSlowDiskHasSmartData = SmartEventOccuredOnSlow,
    };
    /// <summary>
    /// Ordered codes for a multi-step operation; each started state is followed by its Complete or
    /// Finalizing state.
    /// </summary>
    public enum OptaneOperationStatusEnum : UInt64
    {
        NotInProgress = 0,
        NgsaSeperation = 1,
        NgsaSeperationComplete = 2,
        SRTAccelerationDisabling = 3,
        SRTAccelerationDisablingComplete = 4,
        NgsaConcatenation = 5,
        NgsaConcatenationFinalizing = 6,
        NgsaCreationStarted = 7,
        SRTAccelerationWTSwitch = 8,
        SRTAccelerationWTSwitchComplete = 9,
        NgsaClearBlockCache = 10,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// Null and None are further names for 0, and Decoupling and Migration map to the
        /// separation and concatenation start codes, 1 and 5.
        /// </summary>
        Null = NotInProgress,
        /// <summary>
        /// Optimization starts at 0x200, not 0x100; these bits lie above the sequential codes,
        /// which end at 10.
        /// </summary>
        Optimization = 0x200,
        PassThrough = 0x400,
        PreShutDown = 0x800,
        Suspended = 0x1000,
        Hibernate = 0x2000,
        Decoupling = NgsaSeperation,
        Migration = NgsaConcatenation,
        None = NotInProgress,
    };
    /// <summary>
    /// Zero is Valid, so any nonzero code blocks pairing; ActionRequired is detailed by
    /// OptaneDiskPairActionRequiredEnum.
    /// </summary>
    public enum OptaneDiskPairStatusEnum : UInt64
    {
        Valid = 0,
        DiskIdAreEqual = 1,
        InternalError = 2,
        FastDiskIsTooBig = 3,
        SlowDiskNotSupported = 4,
        FastDiskNotSupported = 5,
        VolumeNotExist = 6,
        FastDiskContainsSystemComponents = 7,
        SlowDiskDynamic = 8,
        Concatenated = 9,
        ActionRequired = 10,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        Corrupt = 0x100,
        DISABLED_DUE_TO_LINES_CONFIG = 0x200,
        Unknown = 0x400,
        /// <summary>
        /// Connected and Enabled both equal Concatenated, 9, so a status of 9 reads as all three.
        /// </summary>
        Connected = Concatenated,
        Enabled = Concatenated,
    };
    /// <summary>
    /// No member is zero, so a default value has no name here and Enum.IsDefined returns false for
    /// it.
    /// </summary>
    public enum OptaneDiskPairActionRequiredEnum : UInt64
    {
        VMDRemap = 1,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        AccelerateMode = 0x100,
    };

    /// <summary>
    /// None is 3 and Unknown is 0; the two are distinct and should not be merged.
    /// </summary>
    public enum OptaneMigrationTypeEnum : UInt64
    {
        Unknown = 0,
        Creation = 1,
        Separation = 2,
        None = 3,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// MigrateToOptane and MigrateFromOptane are Creation and Separation, 1 and 2.
        /// </summary>
        MigrateToOptane = Creation,
        MigrateFromOptane = Separation,
    };

    public enum OptaneSeparationModeEnum : UInt64
    {
        Unknown = 0,
        NotSafe = 1,
        Safe = 2,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

}
