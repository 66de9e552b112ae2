/*
 * Shared read-only state for one port: whether it is populated, whether it is external, link
 * speed, attached device and its address, plus an optional PCIe remap width and speed. Derived
 * classes set the values through protected setters, and ATAPIDeviceModel reads IsExternal and
 * NegotiatedLinkSpeed from it.
 */
using NLog;
using RST.Types;
using RstInterfaces.Components.Port;
using RstUtils;

namespace CyteVia.Components
{
    public abstract class BasePortModel : IPortModel
    {
        protected ILogger _logger;

        [MapAttribute]
        public bool IsPopulated { get; protected set; }
        [MapAttribute]
        public bool IsExternal { get; protected set; }
        [MapAttribute]
        public uint Id { get; protected set; }
        [MapAttribute]
        public PhySpeedEnum NegotiatedLinkSpeed { get; protected set; }
        [MapAttribute]
        public PhyDeviceTypeEnum DeviceType { get; protected set; }
        [MapAttribute]
        public uint DeviceId { get; protected set; }
        [MapAttribute]
        public int PhyAddressHost { get; protected set; }
        [MapAttribute]
        public int PhyAddressController { get; protected set; }
        [MapAttribute]
        public int PhyAddressPort { get; protected set; }
        [MapAttribute]
        public int PhyAddressLun { get; protected set; }
        /// <summary>
        /// These are nullable, like the parameters of GetPCIeWidth and GetPCIeSpeed, where null
        /// becomes -1.
        /// </summary>
        [MapAttribute]
        public PcieBusWidthEnum? RemapPcieBusWidth { get; protected set; }
        [MapAttribute]
        public PcieBusSpeedEnum? RemapPcieBusSpeed { get; protected set; }
    }
}
