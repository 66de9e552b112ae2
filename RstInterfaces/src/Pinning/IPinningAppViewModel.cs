/*
 * View-model contract exposing pinned applications as an observable collection for data binding,
 * with commands to pin and unpin them.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace RstInterfaces.Pinning
{
    public interface IPinningAppViewModel
    {
        ObservableCollection<IPinnedItem> PinnedApplications { get; }

        ICommand PinApplicationCommand { get; }
        ICommand UnPinApplicationCommand { get; }
    }
}
