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
    public class PinningFilesAndFoldersViewModel : NotifyPropertyChanged, IPinningFilesAndFoldersViewModel
    {
        private readonly IPinningModel _model;
        private readonly IPickerModel _picker;
        private readonly Func<string, IPinnedItem> _pinnedItemFunc;

        public PinningFilesAndFoldersViewModel(IPinningModel model, IPickerModel picker, Func<string, IPinnedItem> pinnedItemFunc)
        {
            model.ThrowOnNull(nameof(model));
            picker.ThrowOnNull(nameof(picker));
            _model = model;
            _picker = picker;
            _pinnedItemFunc = pinnedItemFunc;
            Refresh();
        }

        public ObservableCollection<IPinnedItem> PinnedItems { get; } = new ObservableCollection<IPinnedItem>();

        /// <summary>The parameter is a list of dropped file paths, or null to pick files.</summary>
        public ICommand PinFileCommand => new RelayCommand(x => PinFiles(x as IEnumerable<string>));

        /// <summary>The parameter is a dropped folder path, or null to pick one.</summary>
        public ICommand PinFolderCommand => new RelayCommand(x => PinFolder(x as string));

        public ICommand RefreshPinnedCommand => new RelayCommand(Refresh);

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

        private async System.Threading.Tasks.Task Pin(IEnumerable<IPinnedItem> items)
        {
            if (await _model.TryPinItems(items))
            {
                Refresh();
            }
        }

        private async void UnPin(IPinnedItem item)
        {
            if (await _model.TryUnPinItems(item.ForSingle()))
            {
                Refresh();
            }
        }

        private async void Refresh()
        {
            var (success, items) = await _model.TryGetPinnedItems();
            if (success)
            {
                var pinned = items.Where(x => x.ItemType != PinnedItemType.App).ToList();
                // Refreshes may end on two threads at once: each swaps the whole list.
                lock (PinnedItems)
                {
                    PinnedItems.Clear();
                    pinned.ForEach(PinnedItems.Add);
                }
            }
        }
    }
}
