/*
 * Read-only contract for a storage port: its identifier, negotiated link speed, attached device
 * type and id, and whether a device is present, plus a host, controller, port and LUN physical
 * address.
 */
using RST.Types;

namespace RstInterfaces.Components
{
    public interface IPortModel
    {
        uint Id { get; }
        PhySpeedEnum NegotiatedLinkSpeed { get; }
        bool IsExternal { get; }
        PhyDeviceTypeEnum DeviceType { get;}
        uint DeviceId { get; }
        bool IsPopulated { get; }

        #region physical properties

        int PhyAddressHost { get; }
        int PhyAddressController { get;}
        int PhyAddressPort { get; }
        int PhyAddressLun { get; }

        /// <summary>
        /// Nullable, so a port may report no remap bus width or speed.
        /// </summary>
        PcieBusWidthEnum? RemapPcieBusWidth { get; }
        PcieBusSpeedEnum? RemapPcieBusSpeed { get; }
        #endregion
    }
}
