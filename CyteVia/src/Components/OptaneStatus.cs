/*
 * Reduces an IOptaneInfo snapshot plus three extra checks to read-only Optane status flags, all
 * fixed in the constructor. GetOptaneStatusEnum turns those flags into one OptaneStatusEnum and
 * defers to GetCorrectEnabledStatus for an idle, enabled volume. GetOptaneStatusInfo renders a
 * subset of the flags as text. Unknown operation states go to the injected exception raiser.
 */
namespace CyteVia.Components
{
    using RST.Types;
    using RstInterfaces.Components;
    using RstInterfaces.Exceptions;

    public class OptaneStatus : IOptaneStatus
    {
        #region Fields

        private IExceptionRaiser<HsaExceptionBase> _exceptionRaiser;

        #endregion

        #region Ctor

        /// <summary>
        /// The tuple maps in order to HasSupported_DiskPairs, HasEnoughVolumeSlots and
        /// RequiresVMDRemap.
        /// </summary>
        public OptaneStatus(IOptaneInfo optaneInfo, (bool, bool, bool) additionalChecks, IExceptionRaiser<HsaExceptionBase> exceptionRaiser)
        {
            _exceptionRaiser = exceptionRaiser;
            this.ControllerId = optaneInfo.ControllerID;
            this.CurrentOperationStatus = optaneInfo.OperationStatus;
            this.IsOptaneEnabled = optaneInfo.InitialDataLocation != OptaneInitialDataLocationEnum.Unknown;
            this.MigrationHanged = false;
            this.ConcatenationState = optaneInfo.VolumeConcatState;
            this.IsRestartRequired = optaneInfo.IsRestartRequired;
            this.PinningStatus = optaneInfo.PinningStatus;
            this.HasSupported_DiskPairs = additionalChecks.Item1;
            this.HasEnoughVolumeSlots = additionalChecks.Item2;
            this.RequiresVMDRemap = additionalChecks.Item3;
            // Must follow the assignments above, because GetIsSupportedOptane reads
            // HasEnoughVolumeSlots, HasSupported_DiskPairs, IsOptaneEnabled and IsRestartRequired
            // from this instance; moved earlier, it would see them all as false.
            this.IsSupported_Optane = GetIsSupportedOptane(optaneInfo);
            this.IsSupported_CPU = optaneInfo.IsSupported_CPU;
            this.IsSupported_PCH = optaneInfo.IsSupported_PCH;
            this.IsSupported_OS = optaneInfo.IsSupported_OS;
            this.IsSupported_PreOs = optaneInfo.IsSupported_Feature;
        }

        #endregion

        #region Properties

        public uint ControllerId { get; }
        public OptaneOperationStatusEnum CurrentOperationStatus { get; }
        public OptaneVolumeConcatStateEnum ConcatenationState { get; }
        public OptanePinningStatusEnum PinningStatus { get; }
        public bool IsOptaneEnabled { get; }
        public bool MigrationHanged { get; }
        public bool IsRestartRequired { get; }
        public bool EventErrorHappened { get; }
        public bool IsSupported_Optane { get; }
        public bool IsSupported_CPU { get; }
        public bool IsSupported_PCH { get; }
        public bool IsSupported_OS { get; }
        public bool IsSupported_PreOs { get; }
        public bool HasSupported_DiskPairs { get; }
        public bool HasEnoughVolumeSlots { get; }
        public bool RequiresVMDRemap{ get; }

        #endregion

        #region Methods

        public string GetOptaneStatusInfo()
        {
            return $"OperationStatus: {CurrentOperationStatus}, " +
                   $"Hanged: {MigrationHanged}, " +
                   $"ConcatenationType: {ConcatenationState}, " +
                   $"IsRestartRequired: {IsRestartRequired}, " +
                   $"IsOptaneEnabled: {IsOptaneEnabled}, " +
                   $"EventErrorHappened: {EventErrorHappened}";
        }

        public OptaneStatusEnum GetOptaneStatusEnum()
        {
      
            // Checks run in a fixed order: unsupported first, then a degraded array, then the
            // operation status. For example, an idle, disabled system without support gets
            // OperationNotSupported even if its array is degraded.
            if (!this.IsOptaneEnabled && !this.IsSupported_Optane)
            {
                return OptaneStatusEnum.OperationNotSupported;
            }
            else if (this.ConcatenationState == OptaneVolumeConcatStateEnum.DegradedArray)
            {
                return OptaneStatusEnum.DegradedArray;
            }
            switch (this.CurrentOperationStatus)
            {
                // Null means no operation is running. A pending restart is reported as the restart
                // needed to reach the opposite state: an enabled volume needs a restart to
                // disable, and a disabled one needs a restart to enable.
                case OptaneOperationStatusEnum.Null:
                    if (this.IsRestartRequired)
                    {
                        return this.IsOptaneEnabled ? OptaneStatusEnum.RestartRequiredToDisable : OptaneStatusEnum.RestartRequiredToEnable;
                    }
                    return this.IsOptaneEnabled ? this.GetCorrectEnabledStatus() : OptaneStatusEnum.NotEnabled;
                case OptaneOperationStatusEnum.Suspended:
                case OptaneOperationStatusEnum.Hibernate:
                    return OptaneStatusEnum.AcceleratingPaused;
                case OptaneOperationStatusEnum.Migration:
                case OptaneOperationStatusEnum.Decoupling:
                    return OptaneStatusEnum.AcceleratingEnabling;
                case OptaneOperationStatusEnum.Optimization:
                case OptaneOperationStatusEnum.PassThrough:
                    return OptaneStatusEnum.AcceleratingOptimizing;
                case OptaneOperationStatusEnum.PreShutDown:
                    return OptaneStatusEnum.AcceleratingPasivating;
                // Any other operation status ends in the exception produced by the raiser for
                // OnUnknownOptaneStatus.
                default: throw _exceptionRaiser.ThrowException(ErrorCode.OnUnknownOptaneStatus);
            }

        }

        /// <summary>
        /// Only the two unbound concatenation states change the answer; every other state,
        /// including DegradedArray when called directly, maps to Enabled.
        /// </summary>
        public OptaneStatusEnum GetCorrectEnabledStatus()
        {
            switch (this.ConcatenationState)
            {
                case OptaneVolumeConcatStateEnum.AllDisksUnbound:
                    return OptaneStatusEnum.AcceleratingAllDisksUnbound;
                case OptaneVolumeConcatStateEnum.SlowDiskUnbound:
                    return OptaneStatusEnum.AcceleratingSlowDiskUnbound;
                default:
                    return OptaneStatusEnum.Enabled;
            }
        }

       

        private bool GetIsSupportedOptane(IOptaneInfo optaneInfo)
        {
            // Any running operation counts as supported. When idle, the platform must report
            // support and enough volume slots, plus at least one of: supported pairs, enabled
            // Optane or a pending restart. For example, IsSupported true and slots true, but no
            // pairs, not enabled and no restart, gives false.
            return optaneInfo.OperationStatus != OptaneOperationStatusEnum.Null ||
                       (optaneInfo.IsSupported && this.HasEnoughVolumeSlots && (this.HasSupported_DiskPairs || this.IsOptaneEnabled || this.IsRestartRequired)); 
        }
        #endregion
    }
}
