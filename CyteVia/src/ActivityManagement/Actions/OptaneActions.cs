using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using System.Diagnostics.CodeAnalysis;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// Actions for Optane disk related.
    /// </summary>
    public class OptaneActions : BaseActions, IOptaneActions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptaneActions"/> class.
        /// </summary>
        /// <param name="disableOptaneAction">Disable optane action.</param>
        /// <param name="disableOptaneWithForce">Optane disable with force action.</param>
        /// <param name="enableOptaneAction">Enable optane action.</param>
        /// <param name="enableOptaneActionWithMode">Enable optane action with cache mode</param>
        /// <param name="rebootAction">Reboot action.</param>
        /// <param name="actionInvoker">Action invoker.</param>
        public OptaneActions(IAction disableOptaneAction,
                             IAction disableOptaneWithForce,
                             IAction<(IDiskModel diskAccelerator, IDiskModel diskToAccelerate)> enableOptaneAction,
                             IAction<(IDiskModel diskAccelerator, IDiskModel diskToAccelerate, NgsaFileCacheModeEnum cacheMode)> enableOptaneActionWithMode,
                             IAction rebootAction,
                             IActionInvoker actionInvoker) : base(actionInvoker)
        {
            // Both disable actions take no argument; the choice of the forced variant is left to
            // the caller.
            DisableOptaneAction = disableOptaneAction;
            DisableOptaneWithForce = disableOptaneWithForce;
            // In both enable actions the first disk accelerates the second; the order of the tuple
            // matters.
            EnableOptaneAction = enableOptaneAction;
            // This variant also passes a cache mode, while the other relies on whatever the driver
            // does by default.
            EnableOptaneActionWithMode = enableOptaneActionWithMode;
            RebootAction = rebootAction;
        }

        /// <summary>
        /// Disable optane action.
        /// </summary>
        public IAction DisableOptaneAction { get; }

        /// <summary>
        /// Optane disable with force action.
        /// </summary>
        public IAction DisableOptaneWithForce { get; }

        /// <summary>
        /// Enable optane action.
        /// </summary>
        public IAction<(IDiskModel slowDisk, IDiskModel fastDisk)> EnableOptaneAction { get; }

        /// <summary>
        /// Enable optane action with cache mode.
        /// </summary>
        public IAction<(IDiskModel slowDisk, IDiskModel fastDisk, NgsaFileCacheModeEnum mode)> EnableOptaneActionWithMode { get; }

        /// <summary>
        /// Reboot action.
        /// </summary>
        public IAction RebootAction { get; }
    }
}
