/*
 * Clears one persistent event value through a compiled delegate, then confirms that the system
 * information no longer lists that value. Both the invocation and RefreshData must succeed before
 * the system info supplier is read. Only the first system info entry is examined.
 */
using RstInterfaces.Components;
using RstInterfaces.ActivityManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RstUtils;
using RST.Types;

namespace CyteVia.ActivityManagement.Actions
{
    public class ResetPersistentEventAction : BaseAction<PersistentEventsEnum>
    {
        private readonly Func<IEnumerable<ISystemInfoModel>> _systemInfoFunc;
        private readonly Func<PersistentEventsEnum, uint> _action;

        public ResetPersistentEventAction(Func<IEnumerable<ISystemInfoModel>> systemInfoFunc, IActionInvoker invoker, Expression<Func<PersistentEventsEnum, uint>> actionExpression, IRefreshAction refreshAction, IEventAsyncAwaiter eventAwaiter = null) :
            base(invoker, actionExpression.Body, refreshAction, eventAwaiter)
        {
            _action = actionExpression.Compile();
            _systemInfoFunc = systemInfoFunc;
            _systemInfoFunc.ThrowOnNull(nameof(systemInfoFunc));
        }

        protected async override Task<bool> InvokeAsyncCore(PersistentEventsEnum args)
        {
            // The && short-circuits, so RefreshData runs only after a successful invocation. A
            // failed refresh returns false.
            if (await _invoker.TryInvokeAction(() => _action.Invoke(args)) && await RefreshData())
            {
                // The ?. on the sequence and FirstOrDefault give null for a null or empty result.
                // The IsNotNull check below turns that null into false.
                var persistentEvent = _systemInfoFunc.Invoke()?.FirstOrDefault();

                if (persistentEvent.IsNotNull() && persistentEvent.PersistentEvents.IsNotNull())
                {
                    // Returns true when the refreshed list lacks args. For example, a list that
                    // still holds the value gives false.
                    return !persistentEvent.PersistentEvents.Contains(args);
                }
            }

            return false;
        }
    }
}
