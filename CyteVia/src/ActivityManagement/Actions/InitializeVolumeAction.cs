/*
 * Starts initialization of one volume through a compiled delegate and reports whether the volume
 * list afterwards shows that volume as initializing. The base class receives the expression body
 * and the event awaiter. InvokeAsyncCore starts a VolumeStateChanged wait, runs the delegate on
 * the volume Id through the invoker, awaits the event and then reads the volumes again.
 */
using RstInterfaces.Components;
using RstInterfaces.ActivityManagement;
using System;
using RST.Event;
using System.Collections.Generic;
using RST.Types;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RstUtils;

namespace CyteVia.ActivityManagement.Actions
{
    public class InitializeVolumeAction : BaseAction<IVolumeModel>
    {
        private Func<uint, uint> _action;
        /// <summary>
        /// Held as a supplier rather than a list, so each call reads the volume models as they
        /// stand after the event.
        /// </summary>
        private Func<IEnumerable<IVolumeModel>> _volumeModelsFunc;
        private Func<IRefreshAction> _refreshActionFunc;

        public InitializeVolumeAction(
            IActionInvoker invoker,
            Expression<Func<uint, uint>> actionExpression,
            IEventAsyncAwaiter eventAwaiter,
            Func<IEnumerable<IVolumeModel>> volumeModelsFunc,
            Func<IRefreshAction> refreshActionFunc = null)
            : base(invoker, actionExpression.Body, eventAwaiter: eventAwaiter)
        {
            _volumeModelsFunc = volumeModelsFunc;
            _action = actionExpression.Compile();
            _refreshActionFunc = refreshActionFunc;

            _volumeModelsFunc.ThrowOnNull(nameof(_volumeModelsFunc));
            _action.ThrowOnNull(nameof(_action));
        }

        protected override async Task<bool> InvokeAsyncCore(IVolumeModel args)
        {
            if (args.IsNotNull())
            {
                // The wait is created before the invocation and is awaited only if the invocation
                // succeeds. The refresh action comes from the optional factory and is null when no
                // factory was given.
                var eventTask = AwaitOnEvent(RstEvents.VolumeStateChanged, _refreshActionFunc?.Invoke());
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Id)))
                {
                    await eventTask;
                    (var volume, var result) = _volumeModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.Id);
                    // Returns false when no single volume matches the Id, or when the matched
                    // volume is in any state other than VST_INITIALIZING.
                    return result && volume.State == VolumeStateEnum.VST_INITIALIZING;
                }
            }

            return false;
        }
    }
}
