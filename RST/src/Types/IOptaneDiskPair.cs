/*
 * Pairs a slow disk with a fast one by handle. It adds the pair status, the current and
 * recommended NGSA file cache modes (either can be null), the supported modes and the required
 * actions.
 */
using System;
using System.Collections.Generic;

namespace RST.Types
{
    public interface IOptaneDiskPair
    {
        UInt32 SlowDiskHandle { get; }
        UInt32 FastDiskHandle { get; }
        OptaneDiskPairStatusEnum OptaneDiskPairStatus { get; }
        NgsaFileCacheModeEnum? FileCacheModeCurrent { get; }
        NgsaFileCacheModeEnum? FileCacheModeRecommended { get; }
        HashSet<NgsaFileCacheModeEnum> FileCacheModeSupported { get; }
        HashSet<OptaneDiskPairActionRequiredEnum> ActionsRequired { get; }
    }
}
