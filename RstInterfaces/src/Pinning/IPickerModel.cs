/*
 * Declares asynchronous pickers for one app file, several files or one folder, each yielding
 * pinned items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RstInterfaces.Pinning
{
    public interface IPickerModel
    {
        Task<IPinnedItem> PickAppFileAsync();
        Task<IEnumerable<IPinnedItem>> PickFilesAsync();
        Task<IPinnedItem> PickFolderAsync();
    }
}
