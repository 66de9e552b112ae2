using Intel.Optane.Pinning;
using RstInterfaces.Pinning;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace RstViewModels.Pinning
{
    /// <summary>
    /// Lists the pinned files and folders; pinning takes dropped paths, else asks the picker for
    /// files or a folder.
    /// </summary>
    public class PinningFilesAndFoldersViewModel : PinnedItemsViewModel, IPinningFilesAndFoldersViewModel
    {
        public PinningFilesAndFoldersViewModel(IPinningModel model, IPickerModel picker, Func<string, IPinnedItem> pinnedItemFunc)
            : base(model, picker, pinnedItemFunc, x => x.ItemType != PinnedItemType.App)
        {
        }

        public ObservableCollection<IPinnedItem> PinnedItems => Shown;

        /// <summary>The parameter is a list of dropped file paths, or null to pick files.</summary>
        public ICommand PinFileCommand => new RelayCommand(x => PinFiles(x as IEnumerable<string>));

        /// <summary>The parameter is a dropped folder path, or null to pick one.</summary>
        public ICommand PinFolderCommand => new RelayCommand(x => PinFolder(x as string));

        /// <summary>The parameter is the pinned item to unpin.</summary>
        public ICommand UnPinCommand => new RelayCommand(x => UnPin(x as IPinnedItem), x => x is IPinnedItem);

        private async void PinFiles(IEnumerable<string> paths)
        {
            var files = paths == null ? await _picker.PickFilesAsync() : paths.Select(_pinnedItemFunc).ToList();
            if (files.IsNotNull() && files.Any())
            {
                await Pin(files);
            }
        }

        private async void PinFolder(string path)
        {
            var folder = path == null ? await _picker.PickFolderAsync() : _pinnedItemFunc(path);
            if (folder.IsNotNull())
            {
                await Pin(folder.ForSingle());
            }
        }
    }
}
