/*
 * Asks for a disk to return to the normal state through a compiled delegate keyed by disk Id, then
 * confirms the result in the disk list. The UpdateDisk wait starts before the invocation and is
 * awaited only when the invoker reports success. The list is read only after that wait has
 * finished.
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
    public class MarkDiskAsNormalAction : BaseAction<IDiskModel>
    {
        private readonly Func<uint, uint> _action;
        private readonly Func<IEnumerable<IDiskModel>> _diskModelsFunc;

        public MarkDiskAsNormalAction(IActionInvoker invoker, Expression<Func<uint, uint>> actionExpression, Func<IEnumerable<IDiskModel>> diskModelsFunc, IEventAsyncAwaiter eventAwaiter, IRefreshAction refreshAction = null) : base(invoker, actionExpression.Body, refreshAction, eventAwaiter)
        {
            _diskModelsFunc = diskModelsFunc;
            _action = actionExpression.Compile();

            _diskModelsFunc.ThrowOnNull(nameof(_diskModelsFunc));
            _action.ThrowOnNull(nameof(_action));
        }

        protected async override Task<bool> InvokeAsyncCore(IDiskModel args)
        {
            if (args.IsNotNull())
            {
                var eventWaitTask = AwaitOnEvent(RstEvents.UpdateDisk);
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Id)))
                {
                    await eventWaitTask;
                    // Item2 is the found flag. The lookup filters on Id and DST_HEALTHY together,
                    // so a disk that is present but in any other state gives false.
                    return _diskModelsFunc.Invoke().TrySingleOrDefault(disk => disk.Id == args.Id && disk.State == DiskStateEnum.DST_HEALTHY).Item2;
                }
            }

            return false;
        }
    }
}
