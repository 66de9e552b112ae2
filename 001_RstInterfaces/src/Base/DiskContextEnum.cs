namespace RstInterfaces.Base
{
    /// <summary>
    /// Disk operations the view can switch to.
    /// </summary>
    public enum DiskContextEnum
    {
        MarkAsSpare,
        ClearMetadata
    }
}
