/*
 * Refreshable contract for the manage page data: disks, arrays, ports, Optane controllers and
 * ATAPI devices, a Rescan call, and a Reload event for listeners. The two aliases at the top bind
 * the short interface names to their nested namespaces, and C# resolves an alias before any type
 * imported by a using directive.
 */
using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using System;
using System.Collections.Generic;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.Port;

namespace RstInterfaces.Manage
{
    public interface IManageModel : IRefreshable
    {
        event EventHandler Reload;
        IEnumerable<IDiskModel> DiskModels { get; }
        IEnumerable<IArrayModel> ArrayModels { get; }
        IEnumerable<IPortModel> PortModels { get; }
        IEnumerable<IOptaneControllerModel> OptaneControllerModels { get; }
        IEnumerable<IATAPIDeviceModel> ATAPIDeviceModels { get; }
        void Rescan();
    }
}
