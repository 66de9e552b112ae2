/*
 * Enables caching for a slow and fast disk pair in a chosen file cache mode, passing both disk ids
 * and the mode to an action compiled from an expression. The constructor checks its arguments
 * before compiling the expression. On invoke, a wait on the Optane-mode-changed event starts first
 * and the action then runs through the invoker. A false wait result triggers an explicit refresh.
 * Success means the pair list holds an enabled pair with the same two disk ids.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RST.Event;
using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstUtils;

namespace CyteVia.ActivityManagement.Actions
{
    public class EnableOptaneWithFileCacheMode : BaseAction<(IDiskModel slowDisk, IDiskModel fastDisk, NgsaFileCacheModeEnum fileCacheMode)>
    {
        private readonly IEventAsyncAwaiter _eventAwaiter;
        private readonly Func<uint, uint, NgsaFileCacheModeEnum, uint> _action;
        private readonly Func<IEnumerable<IOptaneDiskPairModel>> _optaneDiskPairModelsFunc;
        private readonly IRefreshAction _refreshAction;

        public EnableOptaneWithFileCacheMode(
            IActionInvoker invoker,
            Expression<Func<uint, uint, NgsaFileCacheModeEnum, uint>> actionExpression,
            IEventAsyncAwaiter eventAwaiter,
            Func<IEnumerable<IOptaneDiskPairModel>> optaneDiskPairModelsFunc,
            IRefreshAction refreshAction)
            : base(invoker, actionExpression.Body, null, null)
        {
            actionExpression.ThrowOnNull(nameof (actionExpression));
            eventAwaiter.ThrowOnNull(nameof (eventAwaiter));
            optaneDiskPairModelsFunc.ThrowOnNull(nameof (optaneDiskPairModelsFunc));
            refreshAction.ThrowOnNull(nameof (refreshAction));
            _action = actionExpression.Compile();
            // The compiled delegate is checked as well before it is stored.
            _action.ThrowOnNull(nameof (_action));
            _eventAwaiter = eventAwaiter;
            _optaneDiskPairModelsFunc = optaneDiskPairModelsFunc;
            _refreshAction = refreshAction;
        }

        protected override async Task<bool> InvokeAsyncCore((IDiskModel slowDisk, IDiskModel fastDisk,
            NgsaFileCacheModeEnum fileCacheMode) args)
        {
            // Both disks are required. If either is null, nothing is invoked and the result is
            // false.
            if (args.slowDisk.IsNotNull() && args.fastDisk.IsNotNull())
            {
                var eventWait = _eventAwaiter.WaitOnEvent(RstEvents.OptaneModeChanged, false, 5u);
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.slowDisk.Id, args.fastDisk.Id, args.fileCacheMode)))
                {
                    // A false wait result leads to a refresh, so the pair list read next reflects
                    // the change.
                    if (!await eventWait)
                    {
                        await _refreshAction.TryRefreshData();
                    }
                    return CheckIsOptaneEnabled(args.slowDisk, args.fastDisk, args.fileCacheMode);
                }
            }

            return false;
        }

        private bool CheckIsOptaneEnabled(IDiskModel slowDisk, IDiskModel fastDisk, NgsaFileCacheModeEnum mode)
        {
            // Any one matching pair is enough. A pair with the right ids but a status other than
            // Enabled does not count, and an empty list gives false.
            return _optaneDiskPairModelsFunc.Invoke()
                .ContainsAny(pair => pair.OptaneDiskPairStatus == OptaneDiskPairStatusEnum.Enabled
                                     && pair.SlowDisk.Id == slowDisk.Id
                                     && pair.FastDisk.Id == fastDisk.Id);
        }
    }
}
