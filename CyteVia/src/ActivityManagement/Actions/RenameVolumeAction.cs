/*
 * Renames a volume through a compiled delegate that takes the volume Id and the new name, then
 * confirms the name in the volume list. An UpdateVolume wait, carrying the optional refresh action
 * from the factory, starts before the invocation. That wait is awaited only when the invoker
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

namespace CyteVia.ActivityManagement.Actions
{
    public class RenameVolumeAction : BaseAction<(IVolumeModel, string)>
    {
        private Func<uint, string, uint> _action;
        private Func<IEnumerable<IVolumeModel>> _volumeModelsFunc;
        private Func<IRefreshAction> _refreshActionFunc;

        public RenameVolumeAction(IActionInvoker invoker, Expression<Func<uint, string, uint>> actionExpression, IEventAsyncAwaiter eventAwaiter, Func<IEnumerable<IVolumeModel>> volumeModelsFunc, Func<IRefreshAction> refreshActionFunc = null) :
            base(invoker, actionExpression.Body, eventAwaiter: eventAwaiter)
        {
            _action = actionExpression.Compile();
            _volumeModelsFunc = volumeModelsFunc;
            _refreshActionFunc = refreshActionFunc;

            _volumeModelsFunc.ThrowOnNull(nameof(_volumeModelsFunc));
            _action.ThrowOnNull(nameof(_action));
        }

        protected async override Task<bool> InvokeAsyncCore((IVolumeModel, string) args)
        {
            // Both the volume and the new name must be non-null. A null name returns false without
            // any call.
            if (args.Item1.IsNotNull() && args.Item2.IsNotNull())
            {
                var eventTask = AwaitOnEvent(RstEvents.UpdateVolume, _refreshActionFunc?.Invoke());
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Item1.Id, args.Item2)))
                {
                    await eventTask;
                    // The lookup matches by Name only, not by Id. It succeeds when it finds a
                    // single volume carrying the new name, whatever that volume's Id is.
                    return _volumeModelsFunc.Invoke().TrySingleOrDefault(x => x.Name == args.Item2).Item2;
                }
            }

            return false;
        }
    }
}
