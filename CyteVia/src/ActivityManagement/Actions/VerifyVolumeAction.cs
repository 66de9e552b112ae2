/*
 * Starts verification of a volume through a compiled delegate that takes the volume Id and a
 * repair flag. It succeeds when the volume, read again afterwards, is in one of the two verifying
 * states. The repair flag comes from CanRepair, which combines model flags with CheckRaidLevel. A
 * VolumeStateChanged wait, carrying the optional refresh action, starts before the invocation and
 * is awaited only after it succeeds.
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
    public class VerifyVolumeAction : BaseAction<IVolumeModel>
    {
        private Func<uint, bool, uint> _action;
        private Func<IEnumerable<IVolumeModel>> _volumeModelsFunc;
        private Func<IRefreshAction> _refreshActionsFunc;

        public VerifyVolumeAction(IActionInvoker invoker, Expression<Func<uint, bool, uint>> actionExpression, IEventAsyncAwaiter eventAwaiter, Func<IEnumerable<IVolumeModel>> volumeModelsFunc, Func<IRefreshAction> refreshActionsFunc = null)
            : base(invoker, actionExpression.Body, eventAwaiter: eventAwaiter)
        {
            _action = actionExpression.Compile();
            _volumeModelsFunc = volumeModelsFunc;
            _refreshActionsFunc = refreshActionsFunc;
            _action.ThrowOnNull(nameof(_action));
            _volumeModelsFunc.ThrowOnNull(nameof(_volumeModelsFunc));
        }

        protected async override Task<bool> InvokeAsyncCore(IVolumeModel args)
        {
            if (args.IsNotNull())
            {
                var awaitEventTask = AwaitOnEvent(RstEvents.VolumeStateChanged, _refreshActionsFunc?.Invoke());

                // CanRepair is evaluated inside the lambda, so the flag is computed when the
                // invoker runs the delegate, from the same model object passed in.
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Id, CanRepair(args))))
                {
                    await awaitEventTask;
                    (var volume, var result) = _volumeModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.Id);
                    if (result)
                    {
                        // Both VST_VERIFYING_AND_FIXING and VST_VERIFYING count as success, so the
                        // result does not show whether repair was actually requested.
                        return volume.State == VolumeStateEnum.VST_VERIFYING_AND_FIXING || volume.State == VolumeStateEnum.VST_VERIFYING ? true : false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Repair is requested only when the RAID level is supported, the volume is not OEM
        /// reserved and CheckRaidLevel passes. For example, a RAID5 volume with both flags
        /// favourable gives true, and the same volume marked OEM reserved gives false.
        /// </summary>
        private bool CanRepair(IVolumeModel model) => model.IsRaidLevelSupported && model.IsOemReservedVolume == false && CheckRaidLevel(model.RaidLevel) ? true : false;

        /// <summary>
        /// Only RAID1, RAID10 and RAID5 pass. Every other level makes CanRepair false, even on a
        /// supported volume.
        /// </summary>
        private bool CheckRaidLevel(RaidLevelEnum volumeRaidLevel) => volumeRaidLevel == RaidLevelEnum.RST_RAID1 || volumeRaidLevel == RaidLevelEnum.RST_RAID10 || volumeRaidLevel == RaidLevelEnum.RST_RAID5;
    }
}
