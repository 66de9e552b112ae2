/*
 * Mutable RAID volume request returned by the RAID, selection and configuration models. It holds
 * the controller, target array, level, bus type, name, disks, preservation disk, sizes, strip size
 * and two optional features. Its nullable members let a choice stay unset instead of taking a
 * default value.
 */
using System.Collections.Generic;
using RST.Types;
using RstInterfaces.Components;

namespace RstInterfaces.RAID
{
    public interface IRAIDDataModel
    {
        IControllerModel ControllerModel { get; }
        IArrayModel SelectedArray { get; set; }
        RaidLevelEnum? RaidLevel { get; set; }
        DiskTypeEnum? BusType { get; set; }
        string VolumeName { get; set; }
        IEnumerable<IDiskModel> SelectedDisks { get; set; }
        IDiskModel PreservationDisk { get; set; }
        ulong? VolumeSize { get; set; }
        ulong? MaxVolumeSize { get; set; }
        StripSizeEnum? StripSize { get; set; }
        bool? EnableWriteBackCache { get; set; }
        bool? InitializeParity { get; set; }
    }
}
