namespace RstInterfaces.Components
{
    // Model class for mapping of ICacheDataStatistics
    public interface ICacheDataStatisticsModel
    {
        // Data pinned by SDKs/apps specifically for performance reasons
        ulong HardPinnedMB { get; }
        // Flag to control whether the model is relevant for display
        bool IsStatisticsVisible { get; }
        // OS data placed on the cache
        ulong SystemFileMB { get; }
        // AutoProjectedNgsaMB
        ulong AutoNgsaMB { get; }
        // Unallocated cache is the additional free space available
        ulong UnallocatedMB { get; }
        // Data pinned by character-designated applications
        ulong UserPinnedAppsAndSdkMB { get; }
        /// <summary>
        /// gets cache size to display
        /// </summary>
        ulong FileCacheSize { get; }
    }
}
