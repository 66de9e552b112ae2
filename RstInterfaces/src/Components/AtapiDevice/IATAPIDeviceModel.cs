/*
 * Read-only ATAPI device data: type, port, firmware, model, link speed and serial; IsExternal here
 * is a plain bool.
 */
using RST.Types;

namespace RstInterfaces.Components.AtapiDevice
{
    public interface IATAPIDeviceModel
    {
        DeviceTypeEnum DeviceType { get; }
        int DiskAddressPort { get; }
        string FirmwareVersion { get; }
        bool IsExternal { get; }
        string Model { get; }
        PhySpeedEnum NegotiatedLinkSpeed { get; }
        string SerialNumber { get; }
    }
}
