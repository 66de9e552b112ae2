/*
 * Common disk data: a four-part address, serial and model identity, type, state and usage enums,
 * size in bytes, sector sizes, link and PCIe bus figures, controller ties and several nullable
 * flags. Disposable, and it raises Updated through IUpdatable.
 */
using RstInterfaces.Components;
using RST.Types;

namespace RstInterfaces.Base
{
    public interface IBaseDiskModel : IUpdatable, System.IDisposable
    {
        uint Id { get; }
        /// <summary>
        /// Disk address consists of 4 values
        /// </summary>
        int DiskAddressHost { get; }
        /// <summary>
        /// Together with DiskAddressHost, port and LUN, this forms the four-part disk address.
        /// </summary>
        int DiskAddressController { get; }
        int DiskAddressPort { get; }
        int DiskAddressLun { get; }
        DeviceTypeEnum DeviceType { get; }
        string SerialNumber { get; }
        DiskTypeEnum Type { get; }
        DiskStateEnum State { get; }
        DiskUsageEnum Usage { get; }
        /// <summary>
        /// ControllerId and ControllerType describe the owning controller on the disk itself,
        /// alongside the ControllerSerialNumber string.
        /// </summary>
        uint ControllerId { get; }
        /// <summary>
        /// Disk size in bytes
        /// </summary>
        ulong TotalSize { get; }
        bool IsSystemDisk { get; }
        bool IsSsd { get; }
        bool IsSshd { get; }
        string Model { get; }
        string FirmwareVersion { get; }
        uint CurrentSpeed { get; }
        /// <summary>
        /// The physical and logical sector sizes are kept separately, because a disk can report,
        /// for example, 4096 physical with 512 logical.
        /// </summary>
        uint PhysicalSectorSize { get; }
        uint LogicalSectorSize { get; }
        string ControllerSerialNumber { get; }
        /// <summary>
        /// Nullable here, unlike the plain bool IsExternal in IATAPIDeviceModel.
        /// </summary>
        bool? IsExternal { get; }
        PhySpeedEnum NegotiatedLinkSpeed { get; }
        uint? PortModelId { get; }
        int PcieBusWidth { get; }
        int PcieBusSpeed { get; }
        ControllerTypeEnum ControllerType { get; }
        ushort? NvmeControllerVendorId { get; }
        ushort? NvmeControllerDeviceId { get; }
        bool? IsPasswordProtected { get; }
    }
}
