/*
 * A read-only view of a session's storage configuration. It gives controllers, disks, volumes,
 * arrays, RAID types, Optane pairs, system info and third-party devices, each as an enumerable of
 * an interface type.
 */
using RST.Types;
using System;
using System.Collections.Generic;

namespace RST.Data.SessionData
{
    /// <summary>
    /// Disposable, so whoever holds an instance should dispose it when done with the lists.
    /// </summary>
    public interface IRstData : IDisposable
    {
        IEnumerable<IController> ControllerList { get; }
        IEnumerable<IDisk> DiskList { get; }
        IEnumerable<IHybridDiskSet> HybridDiskSetList { get; }
        IEnumerable<IOptaneDiskPair> OptaneDiskPairList { get; }
        IEnumerable<IOptaneInfo> OptaneInfoList { get; }
        IEnumerable<IRaidType> RaidTypeList { get; }
        IEnumerable<IVolume> VolumeList { get; }
        IEnumerable<IRaidArray> RaidArrayList { get; }
        IEnumerable<IPhysicalInterface> PhysicalInterfaceList { get; }
        IEnumerable<ISystemInfo> SystemInfoList { get; }
        IEnumerable<IThirdPartyController> ThirdPartyControllerList { get; }
        IEnumerable<IThirdPartyDisk> ThirdPartyDiskList { get; }
        IEnumerable<IThirdPartyPhysicalInterface> ThirdPartyPhysicalInterfaceList { get; }
    }
}
