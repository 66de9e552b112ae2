/*
 * Contract for the storage inventory: arrays, ATAPI devices, disks, third-party disks, Optane
 * controllers, ports and hybrid disks, plus a Rescan call. Compared with the manage model, it adds
 * third-party and hybrid disks but declares no base interface and no reload event.
 */
using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using System.Collections.Generic;
using RstInterfaces.Components;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.HybridDisk;
using RstInterfaces.Components.Port;

namespace RstInterfaces.Manage
{
    public interface IStorageModel
    {
        IEnumerable<IArrayModel> ArrayModels { get; }

        IEnumerable<IATAPIDeviceModel> ATAPIDeviceModels { get; }

        IEnumerable<IDiskModel> DiskModels { get; }

        IEnumerable<IThirdPartyDiskModel> ThirdPartyDiskModels { get; }

        IEnumerable<IOptaneControllerModel> OptaneControllerModels { get; }

        IEnumerable<IPortModel> PortModels { get; }

        void Rescan();

        IEnumerable<IHybridDiskModel> HybridDiskModels { get; }
    }
}
