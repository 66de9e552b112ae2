/*
 * Wraps one disk's data as a model for the rest of the program, combining values copied from an
 * IDisk with port details from an IPortModel. The constructor stores its dependencies and then
 * runs Update, the same method callers use later to refresh the model, so the first fill and every
 * refresh take one path. Update raises Updated once all values are set. A few properties are
 * computed on read: the address string from localized resources, and hybrid membership from the
 * hybrid disk type.
 */
namespace CyteVia.Components
{
    using System;
    using global::Autofac.Features.AttributeFilters;
    using RST.Types;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using IPortModel = RstInterfaces.Components.Port.IPortModel;
    using RstInterfaces.Components.Port;
    using RstUtils;
    using RstInterfaces.Exceptions;
    using RstInterfaces.Utils;
    using NLog;

    public class DiskModel : BaseDiskModel, IDiskModel
    {
        #region .ctor
        /// <summary>
        /// The logger and controller type are stored before Update runs, because Update logs
        /// through _logger.
        /// </summary>
        public DiskModel(IDisk data, IPortModel portModel, ILogger logger, IResourceFetcher resourceFetcher, ControllerTypeEnum controllerType)
        {
            IsDisposed = false;
            _resourceFetcher = resourceFetcher;
            _logger = logger;
            ControllerType = controllerType;
            this.Update(data, portModel);
        }

        #endregion

        #region Properties

        [Map]
        public ulong BlockSize { get; protected set; }

        [Map]
        public bool Smart { get; protected set; }

        [Map]
        public uint ArrayId { get; protected set; }

        [Map]
        public uint NcqDepth { get; protected set; }

        [Map]
        public LockSecuritySettingsEnum LockSecuritySettings { get; protected set; }

        [Map]
        public WriteCachePolicyEnum WriteCachePolicy { get; protected set; }

        public string DiskAddressString
        {
            get
            {
                // An offline disk shows the absence text for both controller and port. Otherwise
                // the text reads like "<controller label> <DiskAddressController>, <port label>
                // <DiskAddressPort>". The resources are fetched again on each read.
                return this.State == DiskStateEnum.OFFLINE
                    ? _resourceFetcher.Fetch(ResourceKeys.Disks_Address_Controller) + " " + _resourceFetcher.Fetch(ResourceKeys.DiskAddressAbsence) + 
                      ", " + _resourceFetcher.Fetch(ResourceKeys.Disks_Address_Port) + " " + _resourceFetcher.Fetch(ResourceKeys.DiskAddressAbsence)
                    : $"{_resourceFetcher.Fetch(ResourceKeys.Disks_Address_Controller)} {this.DiskAddressController}, " + 
                      $"{_resourceFetcher.Fetch(ResourceKeys.Disks_Address_Port)} {this.DiskAddressPort}";
            }
        }

        [Map]
        public bool? DoesFirmwareNeedUpdate
        {
            get => _doesFirmwareNeedUpdate;

            // Null and false both store false, so once set, the getter yields true or false and
            // never null.
            protected set
            {
                if (value is true)
                {
                    _doesFirmwareNeedUpdate = true;
                }
                else
                {
                    _doesFirmwareNeedUpdate = false;
                }                
            }
        }

        [Map]
        public bool? IsOptaneModule { get; protected set; }

        [Map]
        public bool HasPartition { get; protected set; }

        public override event EventHandler Updated;

        [Map]
        public bool? WindowsFlushingEnabled { get; protected set; }

        [Map]
        public bool? IsPrebootVisible { get; protected set; }

        [Map]
        public bool? IsHmbSupported { get; protected set; }

        [Map]
        public HybridNvmeDiskType? HybridNvmeDiskType { get; protected set; }

        [Map]
        public uint? HDRaidSubClassCodeSwitchCounter { get; protected set; }

        [Map]
        public bool? HDRaidSubClassCodeInRaid { get; protected set; }

        [Map]
        public bool? HasNcqSupport { get; protected set; }

        /// <summary>
        /// Null when the hybrid type is not known; any type other than None counts as part of a
        /// hybrid.
        /// </summary>
        public bool? IsPartOfHybrid => HybridNvmeDiskType.IsNull() ? (bool?)null : HybridNvmeDiskType != RST.Types.HybridNvmeDiskType.None;
        
        [Map]
        public bool? IsShadowMbrEnabled { get; private set; }

        public PartitionTypeEnum DiskPartitionType { get; private set; }

        #endregion

        #region Methods

        public void Update(IDisk data, IPortModel portModel)
        {
            // Mapping comes first so the explicit assignments below overwrite what it set, such as
            // WindowsFlushingEnabled, which takes the _real value from data instead.
            data.MapProperties<IDisk, IDiskModel>(this, _logger);
            // Without a port model, the port-derived values keep whatever they held before.
            if (portModel != null)
            {
                this.IsExternal = portModel.IsExternal;
                this.NegotiatedLinkSpeed = portModel.NegotiatedLinkSpeed;
                this.PortModelId = portModel.Id;
                this.PcieBusWidth = GetPCIeWidth(portModel.RemapPcieBusWidth);
                this.PcieBusSpeed = GetPCIeSpeed(portModel.RemapPcieBusSpeed, portModel.RemapPcieBusWidth);
            }
            this.WindowsFlushingEnabled = data.WindowsFlushingEnabled_real;
            // A null partition type becomes Unknown, since DiskPartitionType is not nullable.
            this.DiskPartitionType = data.PartitionType ?? PartitionTypeEnum.Unknown;
            Model = Model.Trim();

            // Raised after every property is set, so handlers read the refreshed state.
            Updated?.Invoke(this, new EventArgs());
            _logger?.Info($"DiskModel: Updated Disk ID:{data.Id} ");
        }
        #endregion
    }
}
