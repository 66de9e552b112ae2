/*
 * Finds, among the injected collections, the Optane disk pair whose status is Concatenated, the
 * single system info entry, and the Optane-enabled hybrid disk whose caching and storage disks
 * match that pair's fast and slow disks by Id. All three are resolved once in the constructor and
 * exposed through read-only properties.
 */
using RstInterfaces.Components;
using RstInterfaces.Components.HybridDisk;
using RstInterfaces.Optane;
using RST.Types;
using RstUtils;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Optane
{
    public class OptaneConcatenatedModel : IOptaneConcatenatedModel
    {
        private readonly ISystemInfoModel _systemInfoModel;

        public OptaneConcatenatedModel(IEnumerable<ISystemInfoModel> systemInfoModels, IEnumerable<IOptaneDiskPairModel> optaneDiskPairModels, IEnumerable<IHybridDiskModel> hybridDisks)
        {
            // should be only one
            ConcatenatedDiskPair = optaneDiskPairModels.SingleOrDefault(pair => pair.OptaneDiskPairStatus == OptaneDiskPairStatusEnum.Concatenated);
            // SingleOrDefault throws when more than one item matches. Without a concatenated pair
            // no hybrid disk matches.
            _systemInfoModel = systemInfoModels.SingleOrDefault();
            // should be only one
            HybridDiskModel = hybridDisks.SingleOrDefault(x => x.IsOptaneEnabled && ConcatenatedDiskPair != null && ConcatenatedDiskPair.FastDisk.Id == x.CachingDisk.Id && ConcatenatedDiskPair.SlowDisk.Id == x.StorageDisk.Id);
        }

        public IOptaneDiskPairModel ConcatenatedDiskPair { get; }

        public IHybridDiskModel HybridDiskModel { get; }

        /// <summary>
        /// True only when a matching hybrid disk was found, which also requires that a concatenated
        /// pair was found.
        /// </summary>
        public bool IsHybrid => HybridDiskModel.IsNotNull();

        /// <summary>
        /// Reads through the single system info entry captured in the constructor.
        /// </summary>
        public ulong TotalSystemMemory => _systemInfoModel.TotalSystemMemory;
    }
}
