/*
 * Exposes a single boolean action, SetLPMAction, given through the constructor, while the action
 * invoker is handed to the base class.
 */
using RstInterfaces.ActivityManagement;

namespace CyteVia.ActivityManagement.Actions
{
    public class PerformanceActions : BaseActions, IPerformanceActions 
    {
        public PerformanceActions(IAction<bool> setLPMAction, IActionInvoker actionInvoker) : base(actionInvoker)
        {
            _actionInvoker = actionInvoker;
            SetLPMAction = setLPMAction;
        }

        public IAction<bool> SetLPMAction { get;  }
    }
}
