/*
 * One fast and slow disk pair with its status, validity, current, recommended and supported file
 * cache modes, and required actions; disposable.
 */
using System.Collections.Generic;
using RST.Types;

namespace RstInterfaces.Components
{
    public interface IOptaneDiskPairModel : IUpdatable, System.IDisposable
    {
        IDiskModel FastDisk { get; }
        OptaneDiskPairStatusEnum OptaneDiskPairStatus { get; }
        IDiskModel SlowDisk { get; }
        bool IsValid { get; }
        bool IsDisposed { get; }
        NgsaFileCacheModeEnum? FileCacheModeCurrent { get; }
        NgsaFileCacheModeEnum? FileCacheModeRecommended { get; }
        IEnumerable<NgsaFileCacheModeEnum> FileCacheModeSupported { get; }
        IEnumerable<OptaneDiskPairActionRequiredEnum> RequiredActions { get; }
        /// <summary>
        /// Combines raw IOptaneDiskPair data with prebuilt disk models; note that slowDisk comes
        /// before fastDisk here.
        /// </summary>
        void Update(IOptaneDiskPair data, IDiskModel slowDisk, IDiskModel fastDisk);
    }
}
