using System;
using RstInterfaces.Base;
using RST.Types;

namespace RstInterfaces.Components
{
    /// <summary>
    /// An own-platform disk, with array membership, security and caching details.
    /// </summary>
    public interface IDiskModel : IBaseDiskModel
    {
        string DiskAddressString { get; }
        bool? DoesFirmwareNeedUpdate { get; }
        /// <summary>
        /// For NvMe Gen3 drives
        /// </summary>
        bool? IsHmbSupported { get; }
        /// <summary>
        /// Only meaningful while the disk is in an array.
        /// </summary>
        uint ArrayId { get; }
        uint NcqDepth { get; }
        LockSecuritySettingsEnum LockSecuritySettings { get; }
        WriteCachePolicyEnum WriteCachePolicy { get;  }
        bool HasPartition { get; }
        PartitionTypeEnum DiskPartitionType { get; }
        uint? HDRaidSubClassCodeSwitchCounter { get; }
        bool? HDRaidSubClassCodeInRaid { get; }
        /// <summary>
        /// Is Optane Memory Module? Can be nullable due to OS admin privileges
        /// </summary>
        bool? IsOptaneModule { get; }
        bool? WindowsFlushingEnabled { get; }
        bool? IsPrebootVisible { get; }
        bool IsDisposed { get; }
        ulong BlockSize { get;}
        bool Smart { get; }
        HybridNvmeDiskType? HybridNvmeDiskType { get; }
        bool? HasNcqSupport { get; }
        bool? IsPartOfHybrid { get; }
        /// <summary>Specifies if HDD has shadow MBR enable</summary>
        bool? IsShadowMbrEnabled { get; }
    }
}
