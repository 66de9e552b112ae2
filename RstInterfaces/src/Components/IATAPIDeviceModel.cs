/*
 * Read-only contract describing an ATAPI-attached device: its type, port address, firmware, model
 * and serial strings, external attachment and negotiated link speed.
 */
using RST.Types;

namespace RstInterfaces.Components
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
