/*
 * Grows a volume by running a compiled action on its id, then confirms the growth against a new
 * read of the volume list. A wait on the volume-updated event, with a refresh action if a factory
 * was supplied, is set up before the invoke and awaited after it succeeds.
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
    public class IncreaseVolumeSizeAction : BaseAction<IVolumeModel>
    {
        private Func<uint, uint> _action;
        private Func<IEnumerable<IVolumeModel>> _volumeModelsFunc;
        private Func<IRefreshAction> _refreshActionFunc;

        public IncreaseVolumeSizeAction(
            IActionInvoker invoker,
            Expression<Func<uint, uint>> actionExpression,
            IEventAsyncAwaiter eventAwaiter,
            Func<IEnumerable<IVolumeModel>> volumeModelsFunc,
            Func<IRefreshAction> refreshActionFunc = null)
            : base(invoker, actionExpression.Body, null, eventAwaiter)
        {
            _volumeModelsFunc = volumeModelsFunc;
            _action = actionExpression.Compile();
            _refreshActionFunc = refreshActionFunc;
            _volumeModelsFunc.ThrowOnNull(nameof (_volumeModelsFunc));
            _action.ThrowOnNull(nameof (_action));
        }

        protected override async Task<bool> InvokeAsyncCore(IVolumeModel args)
        {
            if (args.IsNotNull())
            {
                // Created before the invoke so the wait covers the action's run. With no refresh
                // factory, null is passed.
                var eventAwaitTask = AwaitOnEvent(RstEvents.VolumeUpdated, _refreshActionFunc?.Invoke());
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Id)))
                {
                    await eventAwaitTask;
                    // The volume is looked up by id. If none is found, the result is false.
                    var (item, any) = _volumeModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.Id);
                    if (any)
                    {
                        // The comparison uses the size the argument held before the call: 100
                        // before and 150 after gives true, while 100 both times gives false.
                        return item.TotalSize > args.TotalSize;
                    }
                }
            }

            return false;
        }
    }
}
