/*
 * Changes a volume's strip size and RAID level over a chosen set of disks, then checks the result
 * by reading the model back. The constructor compiles the call expression once and gives its body
 * to the base class together with the event awaiter. Each run starts waiting for the
 * VolumeChgMigration event, makes the call with plain ids, and after a successful call awaits that
 * event. It then looks up the volume's parent array and reports success only if the array holds
 * every requested disk and the volume shows the requested strip size and RAID level.
 */
using RST.Event;
using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using static RST.Event.RstEvents;
using static RstUtils.EnumerableExtension;
using static RstUtils.ObjectExtension;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// Action changing the RAID level of a volume.
    /// </summary>
    /// <seealso cref="CyteVia.ActivityManagement.Actions.BaseAction" />
    public class VolumeRaidLevelChangeAction : BaseAction<(IVolumeModel volumeModel, StripSizeEnum stripSize, RaidLevelEnum raidLevel, IEnumerable<IDiskModel> disksIds)>
    {
        /// <summary>
        /// The action
        /// </summary>
        private readonly Func<uint, StripSizeEnum, RaidLevelEnum, List<uint>, uint> _action;

        /// <summary>
        /// Function to get Array Model.
        /// </summary>
        private readonly Func<IEnumerable<IArrayModel>> _arraysModelsFunc;

        /// <summary>
        /// Function to get Refresh Action
        /// </summary>
        private readonly Func<IRefreshAction> _refreshActionFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeRaidLevelChangeAction"/> class.
        /// </summary>
        /// <param name="invoker">The action invoker.</param>
        /// <param name="actionExpression">Action expression.</param>
        /// <param name="eventAwaiter">The event awaiter.</param>
        /// <param name="arrayModelsFunc">Function to get Array Model.</param>
        /// <param name="refreshActionFunc">Function to get Refresh Action.</param>
        public VolumeRaidLevelChangeAction(IActionInvoker invoker,
                                           Expression<Func<uint, StripSizeEnum, RaidLevelEnum, List<uint>, uint>> actionExpression,
                                           IEventAsyncAwaiter eventAwaiter,
                                           Func<IEnumerable<IArrayModel>> arrayModelsFunc,
                                           Func<IRefreshAction> refreshActionFunc = null)
            : base(invoker, actionExpression?.Body, null, eventAwaiter)
        {
            // The base constructor has already run with a possibly null body via the
            // null-conditional, so a null expression is rejected here, before Compile would
            // dereference it.
            actionExpression.ThrowOnNull(nameof(actionExpression));

            _arraysModelsFunc = arrayModelsFunc;
            _refreshActionFunc = refreshActionFunc;

            _action = actionExpression.Compile();
            _arraysModelsFunc.ThrowOnNull(nameof(_arraysModelsFunc));
            _action.ThrowOnNull(nameof(_action));
        }

        /// <summary>
        /// Core action handler.
        /// </summary>
        /// <returns>
        ///  Status of the operation.
        /// </returns>
        protected override async Task<bool> InvokeAsyncCore((IVolumeModel volumeModel, StripSizeEnum stripSize, RaidLevelEnum raidLevel, IEnumerable<IDiskModel> disksIds) args)
        {
            if (args.volumeModel.IsNotNull() && args.disksIds.IsNotNull())
            {
                // The wait is started before the call and awaited only after the call succeeds, so
                // it is already in place while the change runs; on failure the task is left
                // unawaited.
                var eventAwaitTask = AwaitOnEvent(VolumeChgMigration, _refreshActionFunc?.Invoke());
                // The list is built once and reused both for the call and for the membership check
                // below.
                List<uint> disksIds = args.disksIds.Select(x => x.Id).ToList();

                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.volumeModel.Id, args.stripSize, args.raidLevel, disksIds)))
                {
                    await eventAwaitTask;
                    (var parentArray, var arrayRetrieveResult) = _arraysModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.volumeModel.ArrayId);
                    // The lookup goes by the volume's ArrayId; if no single array matches, the
                    // method falls through to false.
                    if (arrayRetrieveResult)
                    {
                        (var parentVolume, var volumeRetrieveResult) = parentArray.Volumes.TrySingleOrDefault(x => x.Id == args.volumeModel.Id);

                        var arrayDisks = parentArray.Disks?.Select(x => x.Id);
                        if (arrayDisks.IsNotNull())
                        {
                            // Requested disks {3, 5} with array disks {1, 3, 5} give true; {3, 7}
                            // gives false. An empty request gives true.
                            var changeExecuted = disksIds.All(x => arrayDisks.Contains(x));
                            if (volumeRetrieveResult && changeExecuted)
                            {
                                // The call counts as applied only when the reloaded volume reports
                                // both requested values.
                                return parentVolume.StripSize == args.stripSize && parentVolume.RaidLevel == args.raidLevel;
                            }
                        }
                    }
                }
            }

            // A null volume or disk list, a failed call, a missing array, volume or disk list all
            // end here.
            return false;
        }
    }
}
