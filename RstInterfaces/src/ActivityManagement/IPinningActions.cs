/*
 * Declares asynchronous operations to list, pin and unpin items, plus a boolean status-change
 * event, an on-demand status check and a query for remaining file cache space.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RstInterfaces.Pinning;

namespace RstInterfaces.ActivityManagement
{
    public interface IPinningActions
    {
        Task<IEnumerable<IPinnedItem>> GetPinnedItems();

        Task PinItems(IEnumerable<IPinnedItem> itemsToPin);

        Task UnPinItems(IEnumerable<IPinnedItem> itemsToUnPin);

        event EventHandler<bool> StatusChanged;
        void CheckPinningStatus();
        ulong GetRemainingFileCacheSpace();
    }
}
