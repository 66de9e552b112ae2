/*
 * Builds a read-only snapshot of an ATAPI device by copying model, type, port, serial and firmware
 * fields from a disk record, and link details from its port when one is given.
 */
using RST.Types;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.Port;

namespace CyteVia.Components
{
    public class ATAPIDeviceModel : IATAPIDeviceModel
    {

        public ATAPIDeviceModel(IDisk data, IPortModel portModel)
        {
            // Without a port, IsExternal stays false and NegotiatedLinkSpeed keeps the enum's
            // default value. The data argument is read with no check, so it must not be null.
            if (portModel != null)
            {
                IsExternal = portModel.IsExternal;
                NegotiatedLinkSpeed = portModel.NegotiatedLinkSpeed;
            }

            Model = data.Model;
            DeviceType = data.DeviceType;
            DiskAddressPort = data.DiskAddressPort;
            SerialNumber = data.SerialNumber;
            FirmwareVersion = data.FirmwareVersion;
        }

        /// <summary>
        /// Does the same copy as the IDisk overload, but for a third-party disk record.
        /// </summary>
        public ATAPIDeviceModel(IThirdPartyDisk data, IPortModel portModel)
        {
            if (portModel != null)
            {
                IsExternal = portModel.IsExternal;
                NegotiatedLinkSpeed = portModel.NegotiatedLinkSpeed;
            }

            Model = data.Model;
            DeviceType = data.DeviceType;
            DiskAddressPort = data.DiskAddressPort;
            SerialNumber = data.SerialNumber;
            FirmwareVersion = data.FirmwareVersion;
        }

        public bool IsExternal { get; private set; }
        public PhySpeedEnum NegotiatedLinkSpeed { get; private set; }
        public string Model { get; private set; }
        public DeviceTypeEnum DeviceType { get; private set; }
        public int DiskAddressPort { get; private set; }
        public string SerialNumber { get; private set; }
        public string FirmwareVersion { get; private set; }
    }
}
