/*
 * View-model contract binding pinned files and folders as an observable collection, with separate
 * commands to pin a file, pin a folder, refresh and unpin.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
namespace RstInterfaces.Pinning
{
    public interface IPinningFilesAndFoldersViewModel
    {
        ObservableCollection<IPinnedItem> PinnedItems { get; }

        ICommand PinFileCommand { get; }
        ICommand PinFolderCommand { get; }
        ICommand RefreshPinnedCommand { get; }
        ICommand UnPinCommand { get; }
    }
}
