namespace RST.Types
{
    /// <summary>
    /// Describes how a disk relates to its volume through the metadata state; Hidden is listed only
    /// for completeness and is not used.
    /// </summary>
    public enum DiskVolportStateEnum : ulong
    {
        Unknown = 0,                 /// Disk is unknown.
        Concatenated,                /// Metadata is clear and the disk and volume are combined.
        Passthrough,                 /// Metadata is clear and the disk is available for partitioning.
        PassthroughAfterSeparation,  /// Metadata is clear, the disk is partitioned independently, the volume has been removed.
        Hidden,                      /// This state isn't used and appears here for the sake of completeness.
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
