/*
 * Wraps pinning actions so that callers get success flags instead of exceptions. Each Try method
 * runs one action and clears the error state on success. On an HsaExceptionBase it awaits the
 * exception handler, records the handler's message for the error code and sets HasError; other
 * exception types propagate. The last items fetched successfully are kept and returned even when a
 * later fetch fails.
 */
namespace CyteVia.Pinning
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using RstInterfaces.ActivityManagement;
    using RstInterfaces.Exceptions;
    using RstInterfaces.Pinning;
    using RstUtils;
    using RstUtils.Consts;

    public class PinningModel : IPinningModel
    {
        private IPinningActions _actions;
        private IExceptionHandler _exceptionHandler;
        private IEnumerable<IPinnedItem> _pinnedItems;

        public PinningModel(IPinningActions pinningActions, IExceptionHandler exceptionHandler)
        {
            // Starts empty, so a first failed fetch returns an empty list, not null.
            _pinnedItems = new List<IPinnedItem>();
            _actions = pinningActions;
            _exceptionHandler = exceptionHandler;
        }

        public string ErrorMessage { get; private set; }

        public bool HasError { get; private set; }

        public async Task<(bool, IEnumerable<IPinnedItem>)> TryGetPinnedItems()
        {
            try
            {
                await SetPinnedItems();
                ClearErrors();
                return (true, _pinnedItems);
            }
            catch (HsaExceptionBase e)
            {
                // Handling is awaited before the message is looked up, so HasError turns true only
                // after the handler finishes.
                await _exceptionHandler.Handle(e);

                ErrorMessage = _exceptionHandler.GetErrorMessage(e.ErrorCode);
                HasError = true;
                return (false, _pinnedItems);
            }
        }

        public async Task<bool> TryPinItems(IEnumerable<IPinnedItem> itemsToPin)
        {
            try
            {
                await _actions.PinItems(itemsToPin);
                ClearErrors();
                return true;
            }
            catch (HsaExceptionBase e)
            {
                await _exceptionHandler.Handle(e);

                ErrorMessage = _exceptionHandler.GetErrorMessage(e.ErrorCode);
                HasError = true;
                return false;
            }
        }

        public async Task<bool> TryUnPinItems(IEnumerable<IPinnedItem> itemsToUnpin)
        {
            try
            {
                await _actions.UnPinItems(itemsToUnpin);
                ClearErrors();
                return true;
            }
            catch (HsaExceptionBase e)
            {
                await _exceptionHandler.Handle(e);

                ErrorMessage = _exceptionHandler.GetErrorMessage(e.ErrorCode);
                HasError = true;
                return false;
            }
        }

        public double GetRemainingFileCacheSpaceGB()
        {
            // The actions report remaining space in MB, and the extension converts it to GB.
            return _actions.GetRemainingFileCacheSpace().ToGigaBytesFrom(StorageConstants.MemoryUnit.MbMemoryUnit);
        }

        /// <summary>
        /// Unlike the methods above, this catches every exception type and leaves HasError and
        /// ErrorMessage unchanged; NaN marks the failed value.
        /// </summary>
        public (bool, double) TryGetRemainingFileCacheSpaceGB()
        {
            try
            {
                var value = GetRemainingFileCacheSpaceGB();
                return (true, value);
            }
            catch
            {
                return (false, double.NaN);
            }
        }

        private async Task SetPinnedItems()
        {
            // The stored items are replaced only when the fetch completes; a throw leaves the
            // previous ones in place.
            _pinnedItems = await _actions.GetPinnedItems();
        }

        private void ClearErrors()
        {
            HasError = false;
            ErrorMessage = string.Empty;
        }
    }
}
