/*
 * Passes a boolean to a compiled delegate through the invoker and returns the invoker's result.
 * There is no event wait, no refresh and no model check afterwards.
 */
using RstInterfaces.ActivityManagement;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RstUtils;

namespace CyteVia.ActivityManagement.Actions
{
    public class SetLPMAction : BaseAction<bool>
    {
        private Func<bool, uint> _action;

        public SetLPMAction(IActionInvoker invoker, Expression<Func<bool, uint>> actionExpression) :
            base(invoker, actionExpression.Body)
        {
            _action = actionExpression.Compile();
        }

        protected async override Task<bool> InvokeAsyncCore(bool args)
        {
            // The invoker's success is returned as it is, and nothing confirms that the setting
            // took effect.
            if (_action.IsNotNull() && await _invoker.TryInvokeAction(() => _action.Invoke(args)))
            {
                return true;
            }

            return false;
        }
    }
}
