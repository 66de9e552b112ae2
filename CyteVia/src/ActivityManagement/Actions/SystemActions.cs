using RST.Types;
using RstInterfaces.ActivityManagement;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// Actions for system (host, cpu) related.
    /// </summary>
    /// <seealso cref="CyteVia.ActivityManagement.Actions.BaseActions" />
    public class SystemActions : BaseActions, ISystemActions
    {
        /// <summary>
        /// Constructor of <see cref="SystemActions"/> class.
        /// </summary>
        /// <param name="setLPMAction">Set LPM Action</param>
        /// <param name="resetPersistentEventAction">Reset event action</param>
        /// <param name="actionInvoker">Action invoker.</param>
        public SystemActions(IAction<bool> setLPMAction, IAction<PersistentEventsEnum> resetPersistentEventAction, IActionInvoker actionInvoker) : base(actionInvoker)
        {
            // The invoker is also assigned to _actionInvoker after being passed to the base
            // constructor.
            _actionInvoker = actionInvoker;

            // The LPM action takes a bool switch, and the reset action takes the persistent event
            // to reset.
            SetLPMAction = setLPMAction;
            ResetPersistentEventAction = resetPersistentEventAction;            
        }

        /// <summary>
        /// Set LPM performed action
        /// </summary>
        public IAction<bool> SetLPMAction { get; }

        /// <summary>
        /// Reset event performed action
        /// </summary>
        public IAction<PersistentEventsEnum> ResetPersistentEventAction { get; }

    }
}
