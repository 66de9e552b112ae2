/*
 * Sets a volume's cache policy through a compiled delegate that takes the volume Id and the
 * policy, then confirms the policy in the volume list. There is no event wait. After the invoker
 * reports success, the method awaits RefreshData with the action from the factory and then reads
 * the volumes again.
 */
using RstInterfaces.Components;
using RstInterfaces.ActivityManagement;
using RST.Types;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RstUtils;

namespace CyteVia.ActivityManagement.Actions
{
    public class SetVolumeCachePolicyAction : BaseAction<(IVolumeModel, VolumeCachePolicyEnum)>
    {
        private Func<uint, VolumeCachePolicyEnum, uint> _action;
        private Func<IRefreshAction> _refreshActionFunc;
        private Func<IEnumerable<IVolumeModel>> _volumeModelsFunc;

        public SetVolumeCachePolicyAction(IActionInvoker invoker, Expression<Func<uint, VolumeCachePolicyEnum, uint>> actionExpression, Func<IRefreshAction> refreshActionFunc, Func<IEnumerable<IVolumeModel>> volumeModelsFunc) : base(invoker, actionExpression.Body)
        {
            _refreshActionFunc = refreshActionFunc;
            _volumeModelsFunc = volumeModelsFunc;
            _action = actionExpression.Compile();
            // The refresh factory is required here, whereas the other volume actions take it as
            // optional.
            _refreshActionFunc.ThrowOnNull(nameof(_refreshActionFunc));
            _action.ThrowOnNull(nameof(_action));
            _volumeModelsFunc.ThrowOnNull(nameof(_volumeModelsFunc));
        }

        protected async override Task<bool> InvokeAsyncCore((IVolumeModel, VolumeCachePolicyEnum) args)
        {
            // A null volume short-circuits to false before the invoker is reached.
            if (args.Item1.IsNotNull() && await _invoker.TryInvokeAction(() => _action.Invoke(args.Item1.Id, args.Item2)))
            {
                await RefreshData(_refreshActionFunc?.Invoke());
                (var volume, var result) = _volumeModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.Item1.Id);
                // Success needs a volume with the same Id whose CachePolicy equals the requested
                // value. The RefreshData result itself is not checked.
                return result && volume.CachePolicy == args.Item2;
            }

            return false;
        }
    }
}
