/*
 * Changes a volume's Windows flushing setting through a compiled delegate that takes the volume Id
 * and a boolean. The setting is confirmed in the volume list after RefreshData. All three
 * constructor inputs are required and checked, and there is no event wait.
 */
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RstUtils;

namespace CyteVia.ActivityManagement.Actions
{
    public class SetVolumeWindowsFlushingAction : BaseAction<(IVolumeModel volume, bool isEnabled)>
    {
        private readonly Func<IRefreshAction> _refreshActionFunc;
        private readonly Func<uint, bool, uint> _action;
        private readonly Func<IEnumerable<IVolumeModel>> _volumeModelsFunc;

        public SetVolumeWindowsFlushingAction(IActionInvoker invoker, Expression<Func<uint, bool, uint>> actionExpression, Func<IEnumerable<IVolumeModel>> volumeModelsFunc, Func<IRefreshAction> refreshActionFunc) :
            base(invoker, actionExpression.Body)
        {
            _action = actionExpression.Compile();
            _refreshActionFunc = refreshActionFunc;
            _volumeModelsFunc = volumeModelsFunc;

            _refreshActionFunc.ThrowOnNull(nameof(_refreshActionFunc));
            _action.ThrowOnNull(nameof(_action));
            _volumeModelsFunc.ThrowOnNull(nameof(_volumeModelsFunc));
        }

        protected async override Task<bool> InvokeAsyncCore((IVolumeModel volume, bool isEnabled) args)
        {
            if (args.volume.IsNotNull())
            {
                // The delegate receives the negation of isEnabled, while the final check compares
                // WindowsFlushingEnabled with isEnabled itself. For example, isEnabled true sends
                // false to the delegate and succeeds only when the refreshed volume reports true.
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.volume.Id, !args.isEnabled)))
                {
                    await RefreshData(_refreshActionFunc?.Invoke());
                    (var volumeData, var result) = _volumeModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.volume.Id);
                    // Also returns false when no single volume has the original Id.
                    return result && volumeData.WindowsFlushingEnabled == args.isEnabled;
                }
            }

            return false;
        }
    }
}
