using Intel.Optane.Pinning;
using RstInterfaces.Pinning;
using RstUtils;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace RstViewModels.Pinning
{
    /// <summary>
    /// Lists the pinned applications; pinning takes a dropped application path, else asks the
    /// picker for one.
    /// </summary>
    public class PinningAppViewModel : PinnedItemsViewModel, IPinningAppViewModel
    {
        public PinningAppViewModel(IPinningModel model, IPickerModel picker, Func<string, IPinnedItem> pinnedItemFunc)
            : base(model, picker, pinnedItemFunc, x => x.ItemType == PinnedItemType.App)
        {
        }

        public ObservableCollection<IPinnedItem> PinnedApplications => Shown;

        /// <summary>The parameter is a dropped application path, or null to pick one.</summary>
        public ICommand PinApplicationCommand => new RelayCommand(x => PinApplication(x as string));

        /// <summary>The parameter is the pinned application to unpin.</summary>
        public ICommand UnPinApplicationCommand => new RelayCommand(x => UnPin(x as IPinnedItem), x => x is IPinnedItem);

        private async void PinApplication(string path)
        {
            var application = path == null ? await _picker.PickAppFileAsync() : _pinnedItemFunc(path);
            if (application.IsNotNull())
            {
                await Pin(application.ForSingle());
            }
        }
    }
}
