/*
 * Provides one delegate per component model kind: disks, third-party disks, volumes, arrays,
 * ports, ATAPI devices, Optane controllers and hybrid disks. Callers invoke a Func to get that
 * kind's sequence at call time instead of holding a sequence captured earlier, and a delegate can
 * be passed on and invoked later by other code.
 */
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.HybridDisk;
using RstInterfaces.Components.Port;
using System;
using System.Collections.Generic;

namespace RstInterfaces.Components
{
    /// <summary>
    /// Provides wrapper of event handlers
    /// </summary>
    public interface ICompModelsService
    {
        Func<IEnumerable<IDiskModel>> DiskModelsFunc { get; }
        Func<IEnumerable<IThirdPartyDiskModel>> ThirdPartyDiskModelsFunc { get; }
        Func<IEnumerable<IVolumeModel>> VolumeModelsFunc { get; }
        Func<IEnumerable<IArrayModel>> ArrayModelsFunc { get; }
        Func<IEnumerable<Port.IPortModel>> PortModelsFunc { get; }
        Func<IEnumerable<AtapiDevice.IATAPIDeviceModel>> AtapiDevicesFunc { get; }
        Func<IEnumerable<IOptaneControllerModel>> OptaneControllerModelsFunc { get; }
        Func<IEnumerable<IHybridDiskModel>> HybridDiskModelsFunc { get; }
    }
}
