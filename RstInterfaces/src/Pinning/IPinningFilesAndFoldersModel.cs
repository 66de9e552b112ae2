/*
 * Contract for pinning and unpinning batches of files and folders and listing pinned ones; each
 * call returns a success flag beside HasError and ErrorMessage.
 */
using System.Collections.Generic;

namespace RstInterfaces.Pinning
{
    public interface IPinningFilesAndFoldersModel
    {
        bool HasError { get; }
        string ErrorMessage { get; }

        bool TryPinItems(IEnumerable<IPinnedItem> items);
        bool TryUnpin(IEnumerable<IPinnedItem> items);
        bool TryGetPinnedFilesAndFolders(out IEnumerable<IPinnedItem> pinnedItems);
    }
}
