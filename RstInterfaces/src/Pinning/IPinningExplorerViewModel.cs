/*
 * Declares an explorer view model that raises property-change notifications and exposes filtered
 * pinned items, an empty-result text, drop and unpin commands, and the current unpin selection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RstInterfaces.Pinning
{
    public interface IPinningExplorerViewModel: INotifyPropertyChanged
    {
        IEnumerable<IPinnedItem> FilteredPinnedItems { get; }
        string NoFilteredItemsText { get; }
        ICommand PinnedDroppedCommand { get; }
        ICommand UnPinCommand { get; }
        IEnumerable<IPinnedItem> SelectedItemsToUnPin { get; }
        Task ApplyFilters(FilterByEnum filterOption, string filterBox);
        /// <summary>
        /// Takes a new item list together with the same filter inputs that ApplyFilters uses.
        /// </summary>
        Task ApplyPinnedItems(IEnumerable<IPinnedItem> pinnedItems, FilterByEnum filterOption, string filterBox);
    }
}
