/*
 * Shared state for disk models: address, type, size, sector sizes, firmware and port-related
 * fields, each tagged for mapping, with protected setters that derived classes fill. It also turns
 * a nullable PCIe generation and lane width into one link figure, and uses -1 whenever either
 * input is missing or not recognized. Firmware strings are filtered when assigned, and Dispose
 * only sets a flag.
 */
using System;
using System.Text.RegularExpressions;
using NLog;
using RST.Types;
using RstInterfaces.Utils;
using RstUtils;


namespace CyteVia.Components
{
    public abstract class BaseDiskModel
    {
        /// <summary>
        /// A sentinel of -1 rather than 0 keeps an unknown link apart from real values, since every
        /// known result is a positive product.
        /// </summary>
        protected const int UnknownPcieParameter = -1;

        protected ILogger _logger;
        protected bool _doesFirmwareNeedUpdate;
        protected string _firmwareVersion;
        protected IResourceFetcher _resourceFetcher;

        /// <summary>
        /// This only marks the model disposed. Repeat calls return early, and nothing else is
        /// released here.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
        }

        /// <summary>
        /// Picks a per-lane value by generation and multiplies it by the lane count from
        /// GetPCIeWidth. For example, PCIe_Bus_V3 with Four_Lane gives 1000 * 4 = 4000, and
        /// PCIe_Bus_V2 with Two_Lane gives 500 * 2 = 1000. A null or unlisted generation returns -1
        /// before the width is looked at.
        /// </summary>
        protected virtual int GetPCIeSpeed(PcieBusSpeedEnum? pcieSpeed, PcieBusWidthEnum? pcieWidth)
        {
            int pciSpeedValue = 0;
            if (pcieSpeed != null)
            {
                switch (pcieSpeed)
                {
                    case PcieBusSpeedEnum.PCIe_Bus_V1:
                        pciSpeedValue = 250;
                        break;
                    case PcieBusSpeedEnum.PCIe_Bus_V2:
                        pciSpeedValue = 500;
                        break;
                    case PcieBusSpeedEnum.PCIe_Bus_V3:
                        pciSpeedValue = 1000;
                        break;
                    case PcieBusSpeedEnum.PCIe_Bus_V4:
                        pciSpeedValue = 2000;
                        break;
                    default:
                        return UnknownPcieParameter;
                }
            }
            else
            {
                return UnknownPcieParameter;
            }
            // An unknown width makes GetPCIeWidth return -1, and the speed is unknown too.
            var width = GetPCIeWidth(pcieWidth);
            return width == UnknownPcieParameter ? UnknownPcieParameter : pciSpeedValue * width;
        }

        /// <summary>
        /// Only one, two and four lanes are recognized. A null or any other width gives -1, which
        /// GetPCIeSpeed then passes through.
        /// </summary>
        protected virtual int GetPCIeWidth(PcieBusWidthEnum? pcieWidth)
        {
            if (pcieWidth != null)
            {

                switch (pcieWidth)
                {
                    case PcieBusWidthEnum.One_Lane:
                        return 1;
                    case PcieBusWidthEnum.Two_Lane:
                        return 2;
                    case PcieBusWidthEnum.Four_Lane:
                        return 4;
                    default:
                        return UnknownPcieParameter;
                }
            }
            return UnknownPcieParameter;
        }

        [MapAttribute]
        public uint Id { get; protected set; }

        [MapAttribute]
        public int DiskAddressHost { get; protected set; }

        [MapAttribute]
        public int DiskAddressController { get; protected set; }

        [MapAttribute]
        public int DiskAddressPort { get; protected set; }

        [MapAttribute]
        public int DiskAddressLun { get; protected set; }

        [MapAttribute]
        public DeviceTypeEnum DeviceType { get; protected set; }

        [MapAttribute]
        public string SerialNumber { get; protected set; }

        [MapAttribute]
        public DiskTypeEnum Type { get; protected set; }

        [MapAttribute]
        public DiskStateEnum State { get; protected set; }

        [MapAttribute]
        public DiskUsageEnum Usage { get; protected set; }

        [MapAttribute]
        public uint ControllerId { get; protected set; }

        [MapAttribute]
        public ulong TotalSize { get; protected set; }

        [MapAttribute]
        public bool IsSystemDisk { get; protected set; }

        [MapAttribute]
        public bool IsSsd { get; protected set; }

        [MapAttribute]
        public bool IsSshd { get; protected set; }

        [MapAttribute]
        public string Model { get; protected set; }

        [MapAttribute]
        public string FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }
            protected set
            {
                // Removes every character that is not a letter, digit, dot, underscore, comma,
                // parenthesis or hyphen, so "1.0 A#" becomes "1.0A". Null stays null rather than
                // becoming an empty string.
                _firmwareVersion = value != null ? Regex.Replace(value, @"[^0-9a-zA-Z\._,()\-]", string.Empty) : value;
            }
        }

        [MapAttribute]
        public uint CurrentSpeed { get; protected set; }

        [MapAttribute]
        public uint PhysicalSectorSize { get; protected set; }

        [MapAttribute]
        public uint LogicalSectorSize { get; protected set; }

        [MapAttribute]
        public string ControllerSerialNumber { get; protected set; }

        // PortModel properties
        [MapAttribute]
        public bool? IsExternal { get; protected set; }
        [MapAttribute]
        public PhySpeedEnum NegotiatedLinkSpeed { get; protected set; }
        [MapAttribute]
        public uint? PortModelId { get; protected set; }
        [MapAttribute]
        public int PcieBusWidth { get; protected set; }
        [MapAttribute]
        public int PcieBusSpeed { get; protected set; }

        [MapAttribute]
        public ushort? NvmeControllerVendorId { get; protected set; }

        [MapAttribute]
        public ushort? NvmeControllerDeviceId { get; protected set; }

        [MapAttribute]
        public bool? IsPasswordProtected { get; protected set; }

        /// <summary>
        /// Unlike the surrounding properties, this one has no MapAttribute and is set only through
        /// its protected setter.
        /// </summary>
        public ControllerTypeEnum ControllerType { get; protected set; }

        public bool IsDisposed { get; protected set; }

        public virtual event EventHandler Updated;
    }
}
