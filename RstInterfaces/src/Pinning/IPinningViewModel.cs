/*
 * Declares the main pinning screen contract: pin, refresh and unpin commands, the filter options
 * with the selected option and search text, status strings, an enabled flag, a refresh-in-progress
 * flag and a nested explorer view model.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace RstInterfaces.Pinning
{
    public interface IPinningViewModel
    {
        ICommand PinFileCommand { get; }
        ICommand PinFolderCommand { get; }
        ICommand PinApplicationCommand { get; }
        ICommand RefreshPinnedCommand { get; }
        ICommand UnPinCommand { get; }

        IEnumerable<FilterByEnum> FilterByOptions { get; }

        FilterByEnum SelectedFilterOption { get; set; }
        string SearchBoxText { get; set; }
        /// <summary>
        /// Typed as a string, unlike the model's double GB values.
        /// </summary>
        string RemainingFileCacheSpaceGB { get; }
        void PinItems(IEnumerable<IPinnedItem> itemsToPin);
        string PinningInfoMessage { get; }
        bool IsEnabled { get; }
        bool PinningRefreshInProgress { get; }
        IPinningExplorerViewModel PinningExplorerViewModel { get; }
    }
}
