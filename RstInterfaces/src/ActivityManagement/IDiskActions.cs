/*
 * Disk actions where each one takes the target IDiskModel, except Reboot, which takes no argument.
 * All of them share the busy flag and StatusChange event from IActionsStatus.
 */
using RstInterfaces.Components;

namespace RstInterfaces.ActivityManagement
{
    public interface IDiskActions : IActionsStatus
    {
        IAction<IDiskModel> MarkAsAvailable { get; }
        IAction<IDiskModel> MarkAsSpare { get; }
        IAction<IDiskModel> ClearMetadata { get; }
        IAction<IDiskModel> SuppressSmart { get; }
        IAction<IDiskModel> MarkAsNormal { get; }
        IAction<IDiskModel> SafeDeviceRemoval { get; }
        IAction Reboot { get; }
    }
}
