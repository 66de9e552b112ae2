/*
 * Holds eight factory delegates, one for each kind of component model: disks, third-party disks,
 * volumes, arrays, ports, ATAPI devices, Optane controllers and hybrid disks. They are passed to
 * the constructor and exposed through get-only properties. The class never invokes them, so what a
 * caller receives depends on the delegate it calls, at the moment it calls it.
 */
using System;
using System.Collections.Generic;
using RstInterfaces.Components;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.HybridDisk;
using RstInterfaces.Components.Port;

namespace CyteVia.Components
{
    /// <summary>
    /// Gives out factories, not collections, so each caller gets a fresh set of models at the time
    /// it asks.
    /// </summary>
    public class CompModelsService : ICompModelsService
    {
        /// <summary>
        /// Each argument is stored as given, with no null check. A null factory is not rejected
        /// here; it fails only when a caller invokes that property.
        /// </summary>
        public CompModelsService(Func<IEnumerable<IDiskModel>> diskModelsFunc, 
            Func<IEnumerable<IThirdPartyDiskModel>> thirdPartyDiskModelsFunc, 
            Func<IEnumerable<IVolumeModel>> volumeModelsFunc, 
            Func<IEnumerable<IArrayModel>> arrayModelsFunc,
            Func<IEnumerable<IPortModel>> portViewModelFunc,
            Func<IEnumerable<IATAPIDeviceModel>> atapiDeviceFunc,
            Func<IEnumerable<IOptaneControllerModel>> optaneControllerModelFunc,
            Func<IEnumerable<IHybridDiskModel>> hybridDisksModelsFunc
            )
        {
            DiskModelsFunc = diskModelsFunc;
            ThirdPartyDiskModelsFunc = thirdPartyDiskModelsFunc;
            VolumeModelsFunc = volumeModelsFunc;
            ArrayModelsFunc = arrayModelsFunc;
            // This parameter is named for view models but is stored as PortModelsFunc.
            PortModelsFunc = portViewModelFunc;
            AtapiDevicesFunc = atapiDeviceFunc;
            OptaneControllerModelsFunc = optaneControllerModelFunc;
            HybridDiskModelsFunc = hybridDisksModelsFunc;
        }
        /// <summary>
        /// These properties have no setter, so each one returns the delegate from construction for
        /// the life of the instance.
        /// </summary>
        public Func<IEnumerable<IDiskModel>> DiskModelsFunc { get; }
        public Func<IEnumerable<IThirdPartyDiskModel>> ThirdPartyDiskModelsFunc { get; }
        public Func<IEnumerable<IVolumeModel>> VolumeModelsFunc { get; }
        public Func<IEnumerable<IArrayModel>> ArrayModelsFunc { get; }
        public Func<IEnumerable<IPortModel>> PortModelsFunc { get; }
        public Func<IEnumerable<IATAPIDeviceModel>> AtapiDevicesFunc { get; }
        public Func<IEnumerable<IOptaneControllerModel>> OptaneControllerModelsFunc { get; }
        public Func<IEnumerable<IHybridDiskModel>> HybridDiskModelsFunc { get; }
    }
}
