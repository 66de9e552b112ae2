/*
 * Groups every kind of storage model behind one disposable object, with one read-only sequence per
 * kind, so callers can read disks, arrays, volumes, controllers, ports and caching state from a
 * single source. The two aliases fix which namespace the ATAPI device and port model names resolve
 * to.
 */
using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using RstInterfaces.Components;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.HybridDisk;
using RstInterfaces.Components.Port;
using System;
using System.Collections.Generic;

namespace RstInterfaces.ActivityManagement
{
    /// <summary>
    /// A snapshot of all the storage models, grouped by kind; disposing it releases the models it
    /// holds.
    /// </summary>
    public interface IModelsSet : IDisposable
    {
        IEnumerable<IArrayModel> ArrayModels { get; }
        IEnumerable<IControllerModel> ControllerModels { get; }
        IEnumerable<IThirdPartyControllerModel> ThirdPartyControllerModels { get; }
        IEnumerable<IDiskModel> DiskModels { get; }
        IEnumerable<IThirdPartyDiskModel> ThirdPartyDiskModels { get; }
        /// <summary>
        /// The caching controllers, disk pairs and statuses are listed separately here, although
        /// IOptaneControllerModel also reaches its pairs and status through its own members.
        /// </summary>
        IEnumerable<IOptaneControllerModel> OptaneControllerModels { get; }
        IEnumerable<IOptaneDiskPairModel> OptaneDiskPairModels { get; }
        IEnumerable<IOptaneStatus> OptaneStatusModels { get; }
        IEnumerable<IVolumeModel> VolumeModels { get; }
        IEnumerable<IPortModel> PortModels { get; }
        IEnumerable<ISystemInfoModel> SystemInfoModels { get; }
        IEnumerable<IATAPIDeviceModel> ATAPIDeviceModels { get; }
        IEnumerable<IHybridDiskModel> HybridDiskModels { get; }
    }
}
