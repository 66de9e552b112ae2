/*
 * Marks a disk as available through a compiled delegate keyed by disk Id, then checks the outcome
 * against a fresh read of the disk list. The refresh action and the event awaiter are passed to
 * the base class. InvokeAsyncCore starts an UpdateDisk wait before the call, awaits it after a
 * successful invocation and then looks the disk up again by Id.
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
    public class MarkDiskAsAvailableAction : BaseAction<IDiskModel>
    {
        private readonly Func<uint, uint> _action;
        private readonly Func<IEnumerable<IDiskModel>> _diskModelsFunc;

        public MarkDiskAsAvailableAction(IActionInvoker invoker, Expression<Func<uint, uint>> actionExpression, Func<IEnumerable<IDiskModel>> diskModelsFunc, IEventAsyncAwaiter eventAwaiter, IRefreshAction refreshAction = null) : base(invoker, actionExpression.Body, refreshAction, eventAwaiter)
        {
            _diskModelsFunc = diskModelsFunc;
            _action = actionExpression.Compile();

            _diskModelsFunc.ThrowOnNull(nameof(_diskModelsFunc));
            _action.ThrowOnNull(nameof(_action));
        }

        protected async override Task<bool> InvokeAsyncCore(IDiskModel args)
        {
            // The field checks repeat the constructor's ThrowOnNull checks. A null disk returns
            // false without invoking anything.
            if (args.IsNotNull() && _action.IsNotNull() && _diskModelsFunc.IsNotNull())
            {
                var eventWaitTask = AwaitOnEvent(RstEvents.UpdateDisk);
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Id)))
                {
                    await eventWaitTask;
                    (var disk, var result) = _diskModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.Id);
                    if (result)
                    {
                        // Success means the disk is not a spare. Any usage other than DUSE_SPARE
                        // counts, so a disk that never was a spare also returns true.
                        return disk.Usage != DiskUsageEnum.DUSE_SPARE;
                    }
                }
            }

            return false;
        }
    }
}
