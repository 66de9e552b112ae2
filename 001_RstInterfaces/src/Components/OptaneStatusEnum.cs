namespace RstInterfaces.Components
{
    /// <summary>
    /// The order of the members sets their numeric values, so add new members only at the end.
    /// </summary>
    public enum OptaneStatusEnum
    {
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
        ChangeEnableMode
    }
}
