using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using static RstUtils.ObjectExtension;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// Action performed on a volume.
    /// </summary>
    /// <seealso cref="CyteVia.ActivityManagement.Actions.BaseAction" />
    public class VolumeAction : BaseAction<IVolumeModel>
    {
        /// <summary>
        /// The action
        /// </summary>
        private readonly Func<uint, uint> _action;

        /// <summary>
        /// Function to get Refresh Action
        /// </summary>
        private readonly Func<IRefreshAction> _refreshActionFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeAction"/> class.
        /// </summary>
        /// <param name="invoker">The action invoker.</param>
        /// <param name="actionExpression">Action expression.</param>
        /// <param name="refreshActionFunc">Function to get Refresh Action.</param>
        public VolumeAction(IActionInvoker invoker, Expression<Func<uint, uint>> actionExpression, Func<IRefreshAction> refreshActionFunc)
            : base(invoker, actionExpression.Body)
        {
            // The refresh action comes from a function, so it is resolved on each call rather than
            // at construction, and it may be null.
            _refreshActionFunc = refreshActionFunc;

            // The expression is compiled once, here, while the base class keeps only its body.
            _action = actionExpression.Compile();
            _action.ThrowOnNull(nameof(_action));
        }

        /// <summary>
        /// Core action handler.
        /// </summary>
        /// <returns>
        ///  Status of the operation.
        /// </returns>
        protected override async Task<bool> InvokeAsyncCore(IVolumeModel args)
        {
            if (args.IsNotNull())
            {
                // The driver is called with the volume Id only; a null volume returns false and
                // the driver is not called.
                if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Id)))
                {
                    // This runs only after a successful call; success is then reported without
                    // checking the refreshed state.
                    await RefreshData(_refreshActionFunc?.Invoke());
                    return true;
                }
            }

            return false;
        }
    }
}
