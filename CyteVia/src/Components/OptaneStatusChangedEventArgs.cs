/*
 * Carries an Optane status transition to event handlers: the old status, the new status and a
 * progress value. Two getters classify the new status, one for whether a process is running and
 * one for whether its progress is indeterminate. Both hand any status they don't list to the
 * injected exception raiser.
 */
namespace CyteVia.Components
{
    using RST.Types;
    using RstInterfaces.Components;
    using System;
    using RstInterfaces.Exceptions;

    public class OptaneStatusChangedEventArgs : EventArgs, IOptaneStatusChangedEventArgs
    {
        #region Fields

        private IExceptionRaiser<HsaExceptionBase> _exceptionRaiser;

        #endregion

        #region Ctor

        /// <summary>
        /// Shorthand for a transition without progress; it chains to the full constructor with
        /// progress 0.
        /// </summary>
        public OptaneStatusChangedEventArgs(OptaneStatusEnum status, OptaneStatusEnum oldStatus, IExceptionRaiser<HsaExceptionBase> exceptionRaiser) : this(status, oldStatus, 0, exceptionRaiser)
        {
        }

        public OptaneStatusChangedEventArgs(OptaneStatusEnum status, OptaneStatusEnum oldStatus, uint progress, IExceptionRaiser<HsaExceptionBase> exceptionRaiser)
        {
            _exceptionRaiser = exceptionRaiser;
            this.NewStatus = status;
            this.OldStatus = oldStatus;
            this.Progress = progress;
        }

        #endregion

        #region Properties

        public OptaneStatusEnum NewStatus { get; }

        public OptaneStatusEnum OldStatus { get; }

        public uint Progress { get; }

        public bool IsProcessInProgress
        {
            get
            {
                // Running covers enabling, disabling, paused, passivating, optimizing and a
                // degraded array. Settled states such as not enabled or restart required return
                // false.
                switch (NewStatus)
                {
                    case OptaneStatusEnum.NotEnabled:
                    case OptaneStatusEnum.AcceleratingEnabled:
                    case OptaneStatusEnum.OperationNotSupported:
                    case OptaneStatusEnum.RestartRequiredToEnable:
                    case OptaneStatusEnum.RestartRequiredToDisable:
                    case OptaneStatusEnum.AcceleratingAllDisksUnbound:
                    case OptaneStatusEnum.AcceleratingSlowDiskUnbound:
                        return false;
                    case OptaneStatusEnum.AcceleratingEnabling:
                    case OptaneStatusEnum.AcceleratingDisabling:
                    case OptaneStatusEnum.AcceleratingPaused:
                    case OptaneStatusEnum.AcceleratingPasivating:
                    case OptaneStatusEnum.AcceleratingOptimizing:
                    case OptaneStatusEnum.DegradedArray:
                        return true;
                    default:
                        // A status outside both lists ends in the exception produced by the raiser
                        // for OnUnknownOptaneStatus, so this getter only yields a value for the
                        // listed statuses.
                        throw _exceptionRaiser.ThrowException(ErrorCode.OnUnknownOptaneStatus);
                }
                
            }
        }

        public bool IsProcessIndeterminate
        {
            get
            {
                // Only passivating and optimizing return true. The other running states, such as
                // enabling, paused or a degraded array, return false here even though
                // IsProcessInProgress returns true for them.
                switch (NewStatus)
                {
                    case OptaneStatusEnum.NotEnabled:
                    case OptaneStatusEnum.AcceleratingEnabled:
                    case OptaneStatusEnum.AcceleratingEnabling:
                    case OptaneStatusEnum.AcceleratingDisabling:
                    case OptaneStatusEnum.AcceleratingPaused:
                    case OptaneStatusEnum.OperationNotSupported:
                    case OptaneStatusEnum.RestartRequiredToEnable:
                    case OptaneStatusEnum.RestartRequiredToDisable:
                    case OptaneStatusEnum.AcceleratingAllDisksUnbound:
                    case OptaneStatusEnum.AcceleratingSlowDiskUnbound:
                    case OptaneStatusEnum.DegradedArray:
                        return false;
                    case OptaneStatusEnum.AcceleratingPasivating:
                    case OptaneStatusEnum.AcceleratingOptimizing:
                        return true;
                    default:
                        // Same fallback as IsProcessInProgress for unlisted statuses.
                        throw _exceptionRaiser.ThrowException(ErrorCode.OnUnknownOptaneStatus);
                }
            }
        }
        #endregion
    }
}
