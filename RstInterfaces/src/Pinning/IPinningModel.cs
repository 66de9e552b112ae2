/*
 * Declares a pinning model whose operations report outcome as a bool or a Success tuple, with
 * HasError and ErrorMessage describing failures.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RstInterfaces.Pinning
{
    public interface IPinningModel
    {
        bool HasError { get; }
        string ErrorMessage { get; }
        Task<(bool Success, IEnumerable<IPinnedItem>)> TryGetPinnedItems();
        Task<bool> TryUnPinItems(IEnumerable<IPinnedItem> itemsToUnpin);
        Task<bool> TryPinItems(IEnumerable<IPinnedItem> itemsToPin);
        /// <summary>
        /// Unlike the Try variant, returns the value with no success flag.
        /// </summary>
        double GetRemainingFileCacheSpaceGB();
        (bool Success, double) TryGetRemainingFileCacheSpaceGB();
    }
}
