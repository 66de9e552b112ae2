/*
 * Invokes a compiled delegate on a disk Id through the invoker. Success is judged from the disk's
 * State in the list read after an UpdateDisk event. The refresh action and the event awaiter go to
 * the base class. The event wait starts before the call and is awaited only when the invoker
 * reports success.
 */
using RstInterfaces.Components;
using RstInterfaces.ActivityManagement;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using RST.Event;
using System.Threading.Tasks;
using RstUtils;
using RST.Types;

namespace CyteVia.ActivityManagement.Actions
{
    public class ResetDiskSmartEventAction : BaseAction<IDiskModel>
    {
        private Func<uint, uint> _action;
        private Func<IEnumerable<IDiskModel>> _diskModelsFunc;

        public ResetDiskSmartEventAction(IActionInvoker invoker, Expression<Func<uint, uint>> actionExpression, Func<IEnumerable<IDiskModel>> diskModelsFunc, IEventAsyncAwaiter eventAwaiter, IRefreshAction refreshAction = null) :
            base(invoker, actionExpression.Body, refreshAction, eventAwaiter)
        {
            _diskModelsFunc = diskModelsFunc;
            _action = actionExpression.Compile();
            _diskModelsFunc.ThrowOnNull(nameof(_diskModelsFunc));
            _action.ThrowOnNull(nameof(_action));
        }

        protected override async Task<bool> InvokeAsyncCore(IDiskModel args)
        {
            if (args.IsNotNull())
            {
                // The wait task is created before the invocation so that it already exists while
                // the call runs.
                var eventWaitTask = AwaitOnEvent(RstEvents.UpdateDisk);
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Id)))
                {
                    await eventWaitTask;
                    (var disk, var result) = _diskModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.Id);
                    if (result)
                    {
                        // Success means the disk is not DST_FAILED. Any other state returns true,
                        // including a state the call did not change. A disk missing from the list
                        // returns false.
                        return disk.State != DiskStateEnum.DST_FAILED;
                    }
                }
            }

            return false;
        }
    }
}
