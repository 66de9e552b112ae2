using Intel.Optane.Pinning;
using RstInterfaces.Pinning;
using RstUtils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace RstViewModels.Pinning
{
    /// <summary>
    /// Lists the pinned files and folders; pinning asks the picker for files or a folder.
    /// </summary>
    public class PinningFilesAndFoldersViewModel : NotifyPropertyChanged, IPinningFilesAndFoldersViewModel
    {
        private readonly IPinningModel _model;
        private readonly IPickerModel _picker;

        public PinningFilesAndFoldersViewModel(IPinningModel model, IPickerModel picker)
        {
            model.ThrowOnNull(nameof(model));
            picker.ThrowOnNull(nameof(picker));
            _model = model;
            _picker = picker;
            Refresh();
        }

        public ObservableCollection<IPinnedItem> PinnedItems { get; } = new ObservableCollection<IPinnedItem>();

        public ICommand PinFileCommand => new RelayCommand(PinFiles);

        public ICommand PinFolderCommand => new RelayCommand(PinFolder);

        public ICommand RefreshPinnedCommand => new RelayCommand(Refresh);

        /// <summary>The parameter is the pinned item to unpin.</summary>
        public ICommand UnPinCommand => new RelayCommand(x => UnPin(x as IPinnedItem), x => x is IPinnedItem);

        private async void PinFiles()
        {
            var files = await _picker.PickFilesAsync();
            if (files.IsNotNull() && files.Any())
            {
                await Pin(files);
            }
        }

        private async void PinFolder()
        {
            var folder = await _picker.PickFolderAsync();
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
                PinnedItems.Clear();
                foreach (var item in items.Where(x => x.ItemType != PinnedItemType.App))
                {
                    PinnedItems.Add(item);
                }
            }
        }
    }
}
