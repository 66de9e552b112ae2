/*
 * Optane actions: plain or forced disable and reboot take no argument, while enable takes a slow
 * and a fast disk, optionally with an NgsaFileCacheModeEnum mode. All share IActionsStatus busy
 * state.
 */
using RstInterfaces.Components;
using RST.Types;

namespace RstInterfaces.ActivityManagement
{
    public interface IOptaneActions : IActionsStatus
    {
        IAction DisableOptaneAction { get; }
        IAction DisableOptaneWithForce { get; }
        IAction<(IDiskModel slowDisk, IDiskModel fastDisk)> EnableOptaneAction { get; }
        IAction<(IDiskModel slowDisk, IDiskModel fastDisk, NgsaFileCacheModeEnum mode)> EnableOptaneActionWithMode { get; }
        IAction RebootAction { get; }

    }
}
