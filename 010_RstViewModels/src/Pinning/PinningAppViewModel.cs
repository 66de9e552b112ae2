using Intel.Optane.Pinning;
using RstInterfaces.Pinning;
using RstUtils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace RstViewModels.Pinning
{
    /// <summary>
    /// Lists the pinned applications; pinning takes a dropped application path, else asks the
    /// picker for one.
    /// </summary>
    public class PinningAppViewModel : NotifyPropertyChanged, IPinningAppViewModel
    {
        private readonly IPinningModel _model;
        private readonly IPickerModel _picker;
        private readonly Func<string, IPinnedItem> _pinnedItemFunc;

        public PinningAppViewModel(IPinningModel model, IPickerModel picker, Func<string, IPinnedItem> pinnedItemFunc)
        {
            model.ThrowOnNull(nameof(model));
            picker.ThrowOnNull(nameof(picker));
            _model = model;
            _picker = picker;
            _pinnedItemFunc = pinnedItemFunc;
            Refresh();
        }

        public ObservableCollection<IPinnedItem> PinnedApplications { get; } = new ObservableCollection<IPinnedItem>();

        /// <summary>The parameter is a dropped application path, or null to pick one.</summary>
        public ICommand PinApplicationCommand => new RelayCommand(x => PinApplication(x as string));

        /// <summary>The parameter is the pinned application to unpin.</summary>
        public ICommand UnPinApplicationCommand => new RelayCommand(x => UnPinApplication(x as IPinnedItem), x => x is IPinnedItem);

        private async void PinApplication(string path)
        {
            var application = path == null ? await _picker.PickAppFileAsync() : _pinnedItemFunc(path);
            if (application.IsNotNull() && await _model.TryPinItems(application.ForSingle()))
            {
                Refresh();
            }
        }

        private async void UnPinApplication(IPinnedItem application)
        {
            if (await _model.TryUnPinItems(application.ForSingle()))
            {
                Refresh();
            }
        }

        private async void Refresh()
        {
            var (success, items) = await _model.TryGetPinnedItems();
            if (success)
            {
                var pinned = items.Where(x => x.ItemType == PinnedItemType.App).ToList();
                // Refreshes may end on two threads at once: each swaps the whole list.
                lock (PinnedApplications)
                {
                    PinnedApplications.Clear();
                    pinned.ForEach(PinnedApplications.Add);
                }
            }
        }
    }
}
