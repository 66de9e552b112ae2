/*
 * Controller actions: one takes a tuple of the controller and the isROHIEnabled flag; VMD remap,
 * its revert and reboot take no argument.
 */
using RstInterfaces.Components;

namespace RstInterfaces.ActivityManagement
{
    public interface IControllerActions : IActionsStatus
    {
        IAction<(IControllerModel controller, bool isROHIEnabled)> RebuildOnHotAction { get; }
        IAction RemapUnderVMDAction { get; }
        IAction RevertRemapUnderVMDAction { get; }
        IAction RebootAction { get; }
    }
}
