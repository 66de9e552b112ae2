using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using System;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// Actions for disk related.
    /// </summary>
    public class DiskActions : BaseActions, IDiskActions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiskActions"/> class.
        /// </summary>
        /// <param name="markAsAvailable">Mark as available action.</param>
        /// <param name="markAsSpare">Mark as spare action.</param>
        /// <param name="clearMetadata">Clear metadata action.</param>
        /// <param name="suppressSmart">Supress smart action.</param>
        /// <param name="markAsNormal">Mark as normal action.</param>
        /// <param name="rebootAction">Reboot action.</param>
        /// <param name="actionInvoker">Action invoker.</param>
        public DiskActions(IAction<IDiskModel> markAsAvailable,
                           IAction<IDiskModel> markAsSpare,
                           IAction<IDiskModel> clearMetadata,
                           IAction<IDiskModel> suppressSmart,
                           IAction<IDiskModel> markAsNormal,
                           IAction<IDiskModel> safeDeviceRemoval,
                           IAction rebootAction,
                           IActionInvoker actionInvoker) : base(actionInvoker)
        {
            // Each disk action takes the target IDiskModel as its argument; only Reboot takes
            // none.
            MarkAsAvailable = markAsAvailable;
            MarkAsSpare = markAsSpare;
            ClearMetadata = clearMetadata;
            SuppressSmart = suppressSmart;
            MarkAsNormal = markAsNormal;
            SafeDeviceRemoval = safeDeviceRemoval;
            // The reboot action is stored under the property name Reboot, not RebootAction as in
            // the other action sets.
            Reboot = rebootAction;
        }

        /// <summary>
        /// Mark as available action.
        /// </summary>
        public IAction<IDiskModel> MarkAsAvailable { get; }

        /// <summary>
        /// Mark as spare action.
        /// </summary>
        public IAction<IDiskModel> MarkAsSpare { get; }

        /// <summary>
        /// Clear metadata action.
        /// </summary>
        public IAction<IDiskModel> ClearMetadata { get; }

        /// <summary>
        /// Supress ssmart action.
        /// </summary>
        public IAction<IDiskModel> SuppressSmart { get; }

        /// <summary>
        /// Mark as normal action
        /// </summary>
        public IAction<IDiskModel> MarkAsNormal { get; }

        public IAction<IDiskModel> SafeDeviceRemoval { get; }

        /// <summary>
        /// Reboot action
        /// </summary>
        public IAction Reboot { get; }
    }
}
