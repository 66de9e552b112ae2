/*
 * Builds a disk model from third-party disk data plus an optional port model, copying matching
 * fields automatically and taking link details from the port. The constructor stores the resource
 * fetcher, logger and controller type before calling Update, so the mapping can log. Later calls
 * to Update refresh the same instance and raise Updated.
 */
using NLog;
using RstInterfaces.Components;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using RstInterfaces.Components.Port;
using RstInterfaces.Utils;
using RstUtils;
using RST.Types;
using System;

namespace CyteVia.Components
{
    public class ThirdPartyDiskModel : BaseDiskModel, IThirdPartyDiskModel
    {
        public ThirdPartyDiskModel(IThirdPartyDisk data, IPortModel portModel, ILogger logger,
            IResourceFetcher resourceFetcher, ControllerTypeEnum controllerType)
        {
            IsDisposed = false;
            _resourceFetcher = resourceFetcher;
            _logger = logger;
            ControllerType = controllerType;
            Update(data, portModel);
        }

        public override event EventHandler Updated;

        public void Update(IThirdPartyDisk data, IPortModel portModel)
        {
            AutoMap.MapProperties(data, this, _logger);
            // Without a port model this step is skipped, so the port-derived fields keep whatever
            // values they already held.
            if (portModel != null)
            {
                IsExternal = portModel.IsExternal;
                NegotiatedLinkSpeed = portModel.NegotiatedLinkSpeed;
                PortModelId = portModel.Id;
                PcieBusWidth = GetPCIeWidth(portModel.RemapPcieBusWidth);
                PcieBusSpeed = GetPCIeSpeed(portModel.RemapPcieBusSpeed, portModel.RemapPcieBusWidth);
            }

            Model = Model.Trim();
            // When Update runs from the constructor no handler can be attached yet, so only later
            // refreshes notify anyone.
            Updated?.Invoke(this, new EventArgs());
            _logger?.Info($"ThirdPartyDiskModel: Updated Disk ID:{data.Id} ");
        }
    }
}
