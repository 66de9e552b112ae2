// Stand-in for the file-pinning service SDK (Intel.Optane.Pinning); see README.
namespace Intel.Optane.Pinning
{
    public enum PinnedItemType
    {
        File,
        Folder,
        App,
        Application = App,
        FILE = File,
    }

    /// <summary>Where a pinned item's data lies.</summary>
    public enum PinDataLocation
    {
        None,
        Cache,
        Disk,
    }
}
