/*
 * Describes one pinned entry with a settable name, path, item type, location and size, and
 * read-only short path and thumbnail values.
 */
using Intel.Optane.Pinning;
using RstInterfaces.Utils;

namespace RstInterfaces.Pinning
{
    public interface IPinnedItem
    {
        string Name { get; set; }
        string FilePath { get; set; }
        string ShortFilePath { get; }
        string Thumbnail { get; }
        string ThumbnailColor { get; }
        PinnedItemType ItemType { get; set; }
        PinDataLocation Location { get; set; }
        long Size { get; set; }
    }
}
