/*
 * Marks a disk as a spare through a compiled delegate keyed by disk Id. Success is decided from
 * the disk's Usage in lists read after an UpdateDisk event. The event wait starts before the
 * invocation and is awaited only after a successful invocation. More than one usage value is
 * accepted as success.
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
    public class MarkDiskAsSpareAction : BaseAction<IDiskModel>
    {
        private readonly Func<uint, uint> _action;
        private readonly Func<IEnumerable<IDiskModel>> _diskModelsFunc;

        public MarkDiskAsSpareAction(IActionInvoker invoker, Expression<Func<uint, uint>> actionExpression, Func<IEnumerable<IDiskModel>> diskModelsFunc, IEventAsyncAwaiter eventAwaiter, IRefreshAction refreshAction = null) :
            base(invoker, actionExpression.Body, refreshAction, eventAwaiter)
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
                    (var disk, var result) = _diskModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.Id);
                    if (result)
                    {
                        // A disk already reported as DUSE_SPARE succeeds at once, without a second
                        // read of the list.
                        if (disk.Usage == DiskUsageEnum.DUSE_SPARE)
                        {
                            return true;
                        }

                        (var diskUpdate, var resultUpdate) = _diskModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.Id);

                        // This branch uses a second read of the supplier and still requires its
                        // found flag. It succeeds when the first read shows DUSE_RAID, or when the
                        // first read shows DUSE_AVAILABLE and the second read shows DUSE_RAID. For
                        // example, DUSE_AVAILABLE on both reads gives false.
                        if (resultUpdate && (disk.Usage == DiskUsageEnum.DUSE_RAID || (disk.Usage == DiskUsageEnum.DUSE_AVAILABLE && diskUpdate.Usage == DiskUsageEnum.DUSE_RAID)))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
