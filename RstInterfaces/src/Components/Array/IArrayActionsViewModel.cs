/*
 * Array action state: an overall enabled flag, visibility of the two add actions, and one command
 * for switching views.
 */
using System.Windows.Input;

namespace RstInterfaces.Components.Array
{
    public interface IArrayActionsViewModel
    {
        bool IsActionsEnabled { get; }

        bool IsAddDiskToArrayVisible { get; }

        bool IsAddVolumeToArrayVisible { get; }

        ICommand SwitchToViewCommand { get; }
    }
}
