using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using System;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// Actions for controller related.
    /// </summary>
    public class ControllerActions : BaseActions, IControllerActions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerActions"/> class.
        /// </summary>
        /// <param name="remapUnderVmdAction">Remap under VMD action.</param>
        /// <param name="revertRemapUnderVMDAction">Revert remap under VMD action.</param>
        /// <param name="rebootAction">Reboot action.</param>
        /// <param name="rebuildOnHotAction">Rebuild On Hot action.</param>
        /// <param name="actionInvoker">Action invoker.</param>
        public ControllerActions(IAction remapUnderVmdAction,
                                 IAction revertRemapUnderVMDAction,
                                 IAction rebootAction,
                                 IAction<(IControllerModel controller, bool status)> rebuildOnHotAction,
                                 IActionInvoker actionInvoker) : base(actionInvoker)
        {
            // These are plain holders for injected actions; the invoker goes only to BaseActions.
            RebuildOnHotAction = rebuildOnHotAction;
            // The remap and revert-remap actions are received as untyped IAction because they take
            // no argument.
            RemapUnderVMDAction = remapUnderVmdAction;
            RevertRemapUnderVMDAction = revertRemapUnderVMDAction;
            RebootAction = rebootAction;
        }

        /// <summary>
        /// Rebuild on hot action.
        /// </summary>
        public IAction<(IControllerModel controller, bool isROHIEnabled)> RebuildOnHotAction { get; }

        /// <summary>
        /// Remapping VMD action action.
        /// </summary>
        public IAction RemapUnderVMDAction { get; }

        /// <summary>
        /// Revert remap action action.
        /// </summary>
        public IAction RevertRemapUnderVMDAction { get; }

        /// <summary>
        /// Reboot action.
        /// </summary>
        public IAction RebootAction { get; }
    }
}
