/*
 * Enables caching for a slow and fast disk pair by running a compiled action on both disk ids,
 * then checks the result against the Optane controller model. A wait on the Optane-mode-changed
 * event starts before the call. If that wait yields false, data is refreshed explicitly so the
 * controller list is current before the check. If either disk is missing, or the invoke fails, the
 * result is false.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RST.Event;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstUtils;

namespace CyteVia.ActivityManagement.Actions
{
    public class EnableOptaneWithDisksAction : BaseAction<(IDiskModel slowDisk, IDiskModel fastDisk)>
    {
        private readonly IEventAsyncAwaiter _eventAwaiter;
        private readonly Func<uint, uint, uint> _action;
        private readonly IRefreshAction _refreshAction;
        private readonly Func<IEnumerable<IOptaneControllerModel>> _optaneControllerModelFunc;

        public EnableOptaneWithDisksAction(
            IActionInvoker invoker,
            Expression<Func<uint, uint, uint>> actionExpression,
            IEventAsyncAwaiter eventAwaiter,
            IRefreshAction refreshAction,
            Func<IEnumerable<IOptaneControllerModel>> optaneControllerModelFunc)
            : base(invoker, actionExpression.Body, null, null)
        {
            _action = actionExpression.Compile();
            _eventAwaiter = eventAwaiter;
            _refreshAction = refreshAction;
            _optaneControllerModelFunc = optaneControllerModelFunc;
        }

        protected override async Task<bool> InvokeAsyncCore((IDiskModel slowDisk, IDiskModel fastDisk) args)
        {
            if (args.slowDisk.IsNotNull() && args.fastDisk.IsNotNull())
            {
                // The two ids are read here and later handed to the controller check.
                var slowDiskId = args.slowDisk.Id;
                var fastDiskId = args.fastDisk.Id;

                var eventWait = _eventAwaiter.WaitOnEvent(RstEvents.OptaneModeChanged, false, 5u);
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.slowDisk.Id, args.fastDisk.Id)))
                {
                    // Awaited only after a successful invoke. A false result falls back to a
                    // manual refresh.
                    if (!await eventWait)
                    {
                        await _refreshAction.TryRefreshData();
                    }

                    return CheckIsOptaneEnabled(slowDiskId, fastDiskId);
                }
            }

            return false;
        }

        private bool CheckIsOptaneEnabled(uint slowDiskId, uint fastDiskId)
        {
            (IOptaneControllerModel item, bool any) firstOrDefault = _optaneControllerModelFunc.Invoke()
                .TrySingleOrDefault();

            // False when the controller list yields no item. Otherwise both ids must match: slow 2
            // and fast 4 pass only for a controller whose SlowDisk is 2 and FastDisk is 4.
            return firstOrDefault.any
                   && firstOrDefault.item.FastDisk.Id == fastDiskId
                   && firstOrDefault.item.SlowDisk.Id == slowDiskId;
        }
    }
}
