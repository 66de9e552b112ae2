/*
 * Splits the file cache size, in MB, into system, user pinned app, hard pinned, auto and
 * unallocated shares as soon as the model is built. Each share is capped by what the earlier
 * shares left, so together they never exceed FileCacheSize.
 */
namespace CyteVia.Components
{
    using System;
    using Intel.Optane.Pinning;
    using RstInterfaces.Components;

    public class CacheDataStatisticsModel : ICacheDataStatisticsModel
    {
        private IPinningServiceApi _pinningServiceApi;

        public CacheDataStatisticsModel(IPinningServiceApi pinningApi)
        {
            _pinningServiceApi = pinningApi;
            GetCacheStatistics();
        }

        public bool IsStatisticsVisible { get; private set; }

        public ulong SystemFileMB { get; private set; }

        public ulong HardPinnedMB { get; private set; }

        public ulong AutoNgsaMB { get; private set; }

        public ulong UnallocatedMB { get; private set; }

        public ulong UserPinnedAppsAndSdkMB { get; private set; }

        public ulong FileCacheSize { get; private set; }

        private void GetCacheStatistics()
        {
            try
            {
                IsStatisticsVisible = true;

                var cacheStats = _pinningServiceApi.GetFileCacheStatus();

                this.FileCacheSize = cacheStats.FileCacheSizeMB;
                var nonAllocatedSize = FileCacheSize;

                // Order matters. For example, with size 100, system 30, app 20, user 10 plus
                // uncached 5 and auto 50, the shares are 30, 20 and 15, then auto 50 minus 30
                // gives 20, leaving 15 unallocated.
                SystemFileMB = Math.Min(cacheStats.SizeSystemCachedFilesMB, nonAllocatedSize);
                nonAllocatedSize -= SystemFileMB;

                UserPinnedAppsAndSdkMB = Math.Min(cacheStats.SizeAppCachedFilesMB, nonAllocatedSize);
                nonAllocatedSize -= UserPinnedAppsAndSdkMB;

                HardPinnedMB = Math.Min(cacheStats.SizeUserCachedFilesMB + cacheStats.SizeUserUnCachedFilesMB, nonAllocatedSize);
                nonAllocatedSize -= HardPinnedMB;

                // Auto cached size is counted net of system files; Max keeps the unsigned
                // subtraction from wrapping.
                AutoNgsaMB = Math.Max(cacheStats.SizeAutoCacheFilesMB, SystemFileMB) - SystemFileMB;
                AutoNgsaMB = Math.Min(AutoNgsaMB, nonAllocatedSize);
                nonAllocatedSize -= AutoNgsaMB;

                UnallocatedMB = nonAllocatedSize;
            }
            catch (Exception)
            {
                // Any failure hides the statistics, and shares set before the failure keep their
                // values.
                IsStatisticsVisible = false;
            }
        }
    }
}
