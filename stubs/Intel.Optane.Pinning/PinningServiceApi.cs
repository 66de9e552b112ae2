// Stand-in for the file-pinning service SDK (Intel.Optane.Pinning): the service keeps the pinned
// applications, files and folders of this process and counts their sizes against its file cache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Intel.Optane.Pinning
{
    /// <summary>
    /// Keeps pinned executables in a list and pinned paths in a dictionary that maps each path to
    /// where its data lies, all held in memory by this object. Pinning first checks that every path
    /// is a non-empty existing file or directory and that the applications plus the union of pinned
    /// paths fit in the cache size passed to the constructor; a failed check throws PinException
    /// before anything is stored. Sizes are re-measured from disk on each call and the total is
    /// rounded up to whole mebibytes, so a 1-byte file counts as 1 MB and 1048577 bytes as 2 MB.
    /// New paths start on Disk and move to Cache only when TriggerMigration runs.
    /// </summary>
    public enum PinError
    {
        InternalError,
        FileCacheTooSmall,
        TargetPathInvalid,
        NotPinned,
    }

    public enum PinAvailability
    {
        Available,
        Unavailable,
    }

    public class PinException : Exception
    {
        public PinException(PinError error, string message) : base(message) { InternalError = error; }

        public PinError InternalError { get; }
    }

    public class PinApplication
    {
        public string ExecutablePath { get; set; }
    }

    public class PinFile
    {
        public string Name { get; set; }
        public PinDataLocation DataLocation { get; set; }
    }

    public class FileCacheStatus
    {
        public ulong FileCacheSizeMB { get; set; }
        public ulong SizeSystemCachedFilesMB { get; set; }
        public ulong SizeAppCachedFilesMB { get; set; }
        public ulong SizeUserCachedFilesMB { get; set; }
        public ulong SizeUserUnCachedFilesMB { get; set; }
        public ulong SizeAutoCacheFilesMB { get; set; }
    }

    public class PinningInfo
    {
        public PinAvailability PinAvailability { get; set; }
    }

    public interface IPinningServiceApi
    {
        void PinApplication(string executablePath);
        void UnpinApplication(string executablePath);
        void PinFilesDirectories(List<string> paths);
        void UnpinFilesDirectories(List<string> paths);
        void TriggerMigration();
        IEnumerable<PinApplication> GetPinnedApplications();
        IEnumerable<PinFile> GetPinnedFilesDirectories();
        FileCacheStatus GetFileCacheStatus();
        PinningInfo GetPinningInfo();
    }

    public class PinningServiceApi : IPinningServiceApi
    {
        private readonly ulong _cacheSizeMB;
        private readonly List<string> _applications = new List<string>();
        private readonly Dictionary<string, PinDataLocation> _files = new Dictionary<string, PinDataLocation>();

        public PinningServiceApi(ulong cacheSizeMB = 16384)
        {
            _cacheSizeMB = cacheSizeMB;
        }

        public void PinApplication(string executablePath)
        {
            Check(new[] { executablePath }, Size(_applications) + Size(new[] { executablePath }));
            if (!_applications.Contains(executablePath))
            {
                _applications.Add(executablePath);
            }
        }

        public void UnpinApplication(string executablePath)
        {
            if (!_applications.Remove(executablePath))
            {
                throw new PinException(PinError.NotPinned, executablePath + " is not pinned");
            }
        }

        public void PinFilesDirectories(List<string> paths)
        {
            Check(paths, Size(_applications) + Size(_files.Keys.Union(paths)));
            paths.ForEach(x => _files[x] = PinDataLocation.Disk);
        }

        public void UnpinFilesDirectories(List<string> paths)
        {
            if (paths.Any(x => !_files.ContainsKey(x)))
            {
                throw new PinException(PinError.NotPinned, "A path is not pinned");
            }
            paths.ForEach(x => _files.Remove(x));
        }

        /// <summary>Moves the pinned data into the cache.</summary>
        public void TriggerMigration()
        {
            foreach (var path in _files.Keys.ToList())
            {
                _files[path] = PinDataLocation.Cache;
            }
        }

        public IEnumerable<PinApplication> GetPinnedApplications() => _applications.Select(x => new PinApplication { ExecutablePath = x }).ToList();

        public IEnumerable<PinFile> GetPinnedFilesDirectories() => _files.Select(x => new PinFile { Name = x.Key, DataLocation = x.Value }).ToList();

        public FileCacheStatus GetFileCacheStatus()
        {
            return new FileCacheStatus
            {
                FileCacheSizeMB = _cacheSizeMB,
                SizeAppCachedFilesMB = Size(_applications),
                SizeUserCachedFilesMB = Size(_files.Where(x => x.Value == PinDataLocation.Cache).Select(x => x.Key)),
                SizeUserUnCachedFilesMB = Size(_files.Where(x => x.Value != PinDataLocation.Cache).Select(x => x.Key)),
            };
        }

        public PinningInfo GetPinningInfo() => new PinningInfo { PinAvailability = PinAvailability.Available };

        private void Check(IEnumerable<string> paths, ulong pinnedMB)
        {
            if (paths.Any(x => string.IsNullOrEmpty(x) || (!File.Exists(x) && !Directory.Exists(x))))
            {
                throw new PinException(PinError.TargetPathInvalid, "The path does not exist");
            }
            if (pinnedMB > _cacheSizeMB)
            {
                throw new PinException(PinError.FileCacheTooSmall, "The file cache is too small");
            }
        }

        private static ulong Size(IEnumerable<string> paths)
        {
            long bytes = 0;
            foreach (var path in paths)
            {
                if (File.Exists(path))
                {
                    bytes += new FileInfo(path).Length;
                }
                else if (Directory.Exists(path))
                {
                    bytes += Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).Sum(x => new FileInfo(x).Length);
                }
            }
            return (ulong)(bytes + 1048575) / 1048576;
        }
    }
}
