/*
 * Holds the choices gathered while setting up a RAID volume, tied at construction to one
 * controller. Every selection property starts out null, meaning not yet chosen. RAIDSelectionModel
 * keeps a stored bus or level only while it remains usable, and RAIDConfirmationModel acts on
 * EnableWriteBackCache and InitializeParity only when they are exactly true.
 */
using RstInterfaces.Components;
using RstInterfaces.RAID;

using System.Collections.Generic;

using RST.Types;

namespace CyteVia.RAID
{
    public class RAIDDataModel : IRAIDDataModel
    {
        public RAIDDataModel(IControllerModel controllerModel)
        {
            ControllerModel = controllerModel;
            SelectedArray = null;
            BusType = null;
            RaidLevel = null;
            VolumeName = null;
            PreservationDisk = null;
            VolumeSize = null;
            SelectedDisks = null;
            StripSize = null;
            EnableWriteBackCache = null;
            InitializeParity = null;
        }

        public RaidLevelEnum? RaidLevel { get; set; }

        public DiskTypeEnum? BusType { get; set; }

        public string VolumeName { get; set; }

        public IEnumerable<IDiskModel> SelectedDisks { get; set; }

        public ulong? VolumeSize { get; set; }

        /// <summary>
        /// Not assigned in the constructor, but as a nullable it still starts as null.
        /// </summary>
        public ulong? MaxVolumeSize { get; set; }

        public StripSizeEnum? StripSize { get; set; }

        public bool? EnableWriteBackCache { get; set; }

        public IControllerModel ControllerModel { get; }

        public IArrayModel SelectedArray { get; set; }

        public IDiskModel PreservationDisk { get; set; }

        public bool? InitializeParity { get; set; }
    }
}
