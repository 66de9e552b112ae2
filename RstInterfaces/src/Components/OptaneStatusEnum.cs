/*
 * Lists the states the memory-caching feature can report, from the enabling and disabling steps
 * through errors and restart requirements; many names are aliases that share the value of an
 * earlier member.
 */
namespace RstInterfaces.Components
{
    /// <summary>
    /// The order of the members sets their numeric values, so add new members only at the end.
    /// </summary>
    public enum OptaneStatusEnum
    {
        /// <summary>
        /// Disabled is 0 and each implicit member after it counts up by one, so Enabled is 1 and
        /// ChangeEnableMode is 19, just below the first explicit value, 20.
        /// </summary>
        Disabled,
        Enabled, //Volume is Initialized.
        EnablingStarted,
        EnablingProgress,
        /// <summary>
        /// Disabling goes through three steps, one after another.
        /// </summary>
        DisablingProgressStep1,
        DisablingProgressStep2,
        DisableFinalizingStep3,
        FatalError,
        Disconnected,
        NotSupported,
        Supported,
        Rebuild,
        RestartRequiredAfterEnable,
        RestartRequiredAfterDisable,
        WarningBeforeEnabling,
        WarningBeforeDisabling,
        EnabledWithSmartEventOnFast,
        EnabledWithSmartEventOnSlow,
        PinningOperationFailedInfo,
        ChangeEnableMode,
        /// <summary>
        /// From here on the values are explicit and leave gaps (22, 28, 31-34, 51-53 and 56-57 are
        /// unused), so a number read from elsewhere may match no named member.
        /// </summary>
        AcceleratingAllDisksUnbound = 20,
        AcceleratingDisabling = 21,
        AcceleratingEnabling = 23,
        AcceleratingOptimizing = 24,
        AcceleratingPasivating = 25,
        AcceleratingPaused = 26,
        AcceleratingSlowDiskUnbound = 27,
        DegradedArray = 29,
        Disabling = 30,
        ErrorAfterdarkRequirementsNotMet = 35,
        ErrorFastDiskExists = 36,
        ErrorMemoryTooBig = 37,
        ErrorMemoryTooSmall = 38,
        ErrorOptaneRstDisabled = 39,
        ErrorOptaneRstDisabling = 40,
        ErrorProcAndChipsetSettingMismatch = 41,
        ErrorReserveRebootRequired = 42,
        ErrorSlowDiskRpmSetting = 43,
        ErrorSlowDiskSata = 44,
        ErrorSystemVolumeOnSlowDisk = 45,
        ErrorUnsupportedIrrtFormat = 46,
        ExecutingDisable = 47,
        Failed = 48,
        GettingStatus = 49,
        Migrating = 50,

        ReadyToUpdateFirmware = 54,
        Reboot = 55,
        Uninitialized = 58,
        WaitingEnabling = 59,
        WaitingRestart = 60,
        /// <summary>
        /// The aliases from here on reuse existing values, except AccelerationEnabled, which is 61
        /// and is not equal to AcceleratingEnabled (1); ToString on a shared value returns only one
        /// of its names.
        /// </summary>
        AcceleratingEnabled = Enabled,
        AccelerationEnabled = 61,
        DisablingInProgress = DisablingProgressStep1,
        Enabling = EnablingStarted,
        EnablingInProgress = EnablingProgress,
        Error = FatalError,
        NotEnabled = Disabled,
        OperationNotSupported = NotSupported,
        RestartRequiredToDisable = RestartRequiredAfterDisable,
        RestartRequiredToEnable = RestartRequiredAfterEnable,
        /// <summary>
        /// ReadyToEnable and NotEnabled both equal Disabled, so these three states cannot be told
        /// apart by value.
        /// </summary>
        ReadyToEnable = Disabled,
    }
}
