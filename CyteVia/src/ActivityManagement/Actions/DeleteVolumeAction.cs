/*
 * Deletes a volume by running an action, compiled from an expression, on the volume's id, then
 * confirms the deletion against the current volume list. A wait on the volume-deleted event is set
 * up first, with a refresh action if a factory was supplied. The action then runs through the
 * invoker. True comes back only after that wait finishes and the id is gone from the list.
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
    public class DeleteVolumeAction : BaseAction<IVolumeModel>
    {
        private Func<uint, uint> _action;
        private Func<IEnumerable<IVolumeModel>> _volumeModelsFunc;
        private Func<IRefreshAction> _refreshActionFunc;

        public DeleteVolumeAction(
            IActionInvoker invoker,
            Expression<Func<uint, uint>> actionExpression,
            IEventAsyncAwaiter eventAwaiter,
            Func<IEnumerable<IVolumeModel>> volumeModelsFunc,
            Func<IRefreshAction> refreshActionsFunc = null)
            : base(invoker, actionExpression.Body, null, eventAwaiter)
        {
            _volumeModelsFunc = volumeModelsFunc;
            _action = actionExpression.Compile();
            _refreshActionFunc = refreshActionsFunc;
            _volumeModelsFunc.ThrowOnNull(nameof (_volumeModelsFunc));
            _action.ThrowOnNull(nameof (_action));
        }

        protected override async Task<bool> InvokeAsyncCore(IVolumeModel args)
        {
            if (args.IsNotNull())
            {
                // The wait is created before the invoke so it is already pending while the action
                // runs. With no refresh factory, null is passed instead of a refresh action.
                var eventTask = AwaitOnEvent(RstEvents.VolumeDeleted, _refreshActionFunc?.Invoke());
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Id)))
                {
                    await eventTask;
                    // Example: after deleting id 7, a list holding 3 and 5 gives true, while a
                    // list that still holds 7 gives false.
                    if (!_volumeModelsFunc.Invoke().ContainsAny(x => args.Id == x.Id))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
