/*
 * Optane page view model contract. It hosts a current child context and exposes the title, icon
 * character, selection, closing block, alert icon and error button state for binding.
 */
using System.Windows.Input;
using RstInterfaces.Base;

namespace RstInterfaces.Optane
{
    public interface IOptaneMainViewModel : IContext
    {
        ICommand CloseErrorCommand { get; }

        IContext CurrentChildViewModel { get; }

        bool DisplayCloseErrorButton { get; }

        bool DisplayIntelPageLink { get; }

        string ErrorButtonText { get; }

        char IconText { get; }

        bool IsClosingBlocked { get; }

        bool IsSelected { get; set; }

        bool ShowAlertIcon { get; }

        string Title { get; }
    }
}
