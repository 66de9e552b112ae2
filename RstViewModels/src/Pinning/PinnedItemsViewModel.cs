using Intel.Optane.Pinning;
using RstInterfaces.Pinning;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RstViewModels.Pinning
{
    /// <summary>
    /// Lists the pinned items that one pinning screen shows, and pins and unpins them.
    /// </summary>
    public abstract class PinnedItemsViewModel : NotifyPropertyChanged
    {
        protected readonly IPickerModel _picker;
        protected readonly Func<string, IPinnedItem> _pinnedItemFunc;
        private readonly IPinningModel _model;
        private readonly Func<IPinnedItem, bool> _isShown;

        protected PinnedItemsViewModel(IPinningModel model, IPickerModel picker, Func<string, IPinnedItem> pinnedItemFunc, Func<IPinnedItem, bool> isShown)
        {
            model.ThrowOnNull(nameof(model));
            picker.ThrowOnNull(nameof(picker));
            _model = model;
            _picker = picker;
            _pinnedItemFunc = pinnedItemFunc;
            _isShown = isShown;
        }

        /// <summary>The pinned items are asked for when the page is used, so an unavailable service shows its error there.</summary>
        public ICommand RefreshPinnedCommand => new RelayCommand(Refresh);

        protected ObservableCollection<IPinnedItem> Shown { get; } = new ObservableCollection<IPinnedItem>();

        protected async Task Pin(IEnumerable<IPinnedItem> items)
        {
            if (await _model.TryPinItems(items))
            {
                Refresh();
            }
        }

        protected async void UnPin(IPinnedItem item)
        {
            if (await _model.TryUnPinItems(item.ForSingle()))
            {
                Refresh();
            }
        }

        protected async void Refresh()
        {
            var (success, items) = await _model.TryGetPinnedItems();
            if (success)
            {
                var pinned = items.Where(_isShown).ToList();
                // Refreshes may end on two threads at once: each swaps the whole list.
                lock (Shown)
                {
                    Shown.Clear();
                    pinned.ForEach(Shown.Add);
                }
            }
        }
    }
}
