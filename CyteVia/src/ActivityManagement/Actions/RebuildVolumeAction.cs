/*
 * Calls a compiled delegate with the volume Id first and the disk Id second, through the invoker.
 * After a successful invocation it awaits RefreshData with the optional refresh action from the
 * factory and returns true. No model is read again to confirm the change.
 */
using RstInterfaces.Components;
using RstInterfaces.ActivityManagement;
using System;
using System.Linq.Expressions;
using RstUtils;
using System.Threading.Tasks;

namespace CyteVia.ActivityManagement.Actions
{
    public class RebuildVolumeAction : BaseAction<(IVolumeModel, IDiskModel)>
    {
        private Func<uint, uint, uint> _action;
        private Func<IRefreshAction> _refreshActionFunc;

        public RebuildVolumeAction(IActionInvoker invoker, Expression<Func<uint, uint, uint>> actionExpression, Func<IRefreshAction> refreshActionFunc = null) : base(invoker, actionExpression.Body)
        {
            _refreshActionFunc = refreshActionFunc;
            _action = actionExpression.Compile();
            _action.ThrowOnNull(nameof(_action));
        }

        protected override async Task<bool> InvokeAsyncCore((IVolumeModel, IDiskModel) args)
        {
            // Both the volume and the disk must be non-null. Otherwise the method returns false
            // and the invoker is never called.
            if (args.Item1.IsNotNull() && args.Item2.IsNotNull())
            {
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Item1.Id, args.Item2.Id)))
                {
                    // The refresh result is awaited but not used, so true follows from a
                    // successful invocation alone.
                    await RefreshData(_refreshActionFunc?.Invoke());
                    return true;
                }
            }

            return false;
        }
    }
}
