/*
 * Returns a volume to the normal state through a compiled delegate keyed by volume Id, then
 * confirms the new state in the volume list. This class keeps its own event awaiter and calls
 * WaitOnEvent on it directly for DegradedMode. The base class receives only the invoker and the
 * expression body. All three dependencies are checked in the constructor.
 */
using RstInterfaces.Components;
using RstInterfaces.ActivityManagement;
using System;
using RST.Event;
using System.Threading.Tasks;
using RstUtils;
using RST.Types;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CyteVia.ActivityManagement.Actions
{
    public class MarkVolumeAsNormalAction : BaseAction<IVolumeModel>
    {
        private Func<uint, uint> _action;
        private IEventAsyncAwaiter _eventAwaiter;
        private Func<IEnumerable<IVolumeModel>> _volumeModelsFunc;

        /// <summary>
        /// Reading Body through ?. means a null expression does not throw a NullReferenceException
        /// at this point.
        /// </summary>
        public MarkVolumeAsNormalAction(IActionInvoker invoker, Expression<Func<uint, uint>> actionExpression, IEventAsyncAwaiter eventAwaiter, Func<IEnumerable<IVolumeModel>> volumeModelsFunc) : base(invoker, actionExpression?.Body)
        {
            actionExpression.ThrowOnNull(nameof(actionExpression));
            _eventAwaiter = eventAwaiter;
            _volumeModelsFunc = volumeModelsFunc;
            _action = actionExpression.Compile();
            _eventAwaiter.ThrowOnNull(nameof(_eventAwaiter));
            _action.ThrowOnNull(nameof(_action));
            _volumeModelsFunc.ThrowOnNull(nameof(_volumeModelsFunc));
        }

        protected async override Task<bool> InvokeAsyncCore(IVolumeModel args)
        {
            if (args.IsNotNull())
            {
                // The wait is started before the invocation and is awaited only when the
                // invocation succeeds. If the invocation fails, this task is left without being
                // awaited.
                var awaitedEvent = _eventAwaiter.WaitOnEvent(RstEvents.DegradedMode, waitingTime: 5);
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Id)))
                {
                    await awaitedEvent;
                    // Item2 is true only when some volume matches both the Id and VST_NORMAL.
                    return _volumeModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.Id && x.State == VolumeStateEnum.VST_NORMAL).Item2;
                }
            }

            return false;
        }
    }
}
