using Intel.Optane.Pinning;
using RstInterfaces.Pinning;
using RstUtils;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace RstViewModels.Pinning
{
    /// <summary>
    /// Lists the pinned applications; pinning asks the picker for an application file.
    /// </summary>
    public class PinningAppViewModel : NotifyPropertyChanged, IPinningAppViewModel
    {
        private readonly IPinningModel _model;
        private readonly IPickerModel _picker;

        public PinningAppViewModel(IPinningModel model, IPickerModel picker)
        {
            model.ThrowOnNull(nameof(model));
            picker.ThrowOnNull(nameof(picker));
            _model = model;
            _picker = picker;
            Refresh();
        }

        public ObservableCollection<IPinnedItem> PinnedApplications { get; } = new ObservableCollection<IPinnedItem>();

        public ICommand PinApplicationCommand => new RelayCommand(PinApplication);

        /// <summary>The parameter is the pinned application to unpin.</summary>
        public ICommand UnPinApplicationCommand => new RelayCommand(x => UnPinApplication(x as IPinnedItem), x => x is IPinnedItem);

        private async void PinApplication()
        {
            var application = await _picker.PickAppFileAsync();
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
                PinnedApplications.Clear();
                foreach (var item in items.Where(x => x.ItemType == PinnedItemType.App))
                {
                    PinnedApplications.Add(item);
                }
            }
        }
    }
}
