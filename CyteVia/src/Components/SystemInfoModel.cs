/*
 * Holds system-wide storage settings copied from an ISystemInfo: LPM status, VMD remap support,
 * supported actions, system status and persistent events. Update refreshes them and raises
 * Updated. Total memory is not stored; it is queried on each read.
 */
namespace CyteVia.Components
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using NLog;
    using RST.Types;
    using RstInterfaces.Components;
    using RstUtils;

    public class SystemInfoModel : ISystemInfoModel
    {

        private ILogger _logger;

        #region .ctor

        public SystemInfoModel(ISystemInfo systemInfo, ILogger logger)
        {
        _logger = logger;
            Update(systemInfo);
        }

        #endregion

        #region Events

        public event EventHandler Updated;

        #endregion

        #region Properties


        public bool LPMStatus { get; private set; }

        public bool VmdRemapSupport { get; private set; }

        /// <summary>
        /// Each read queries the size afresh. On failure the error is logged with the return value
        /// in hex, and totalMem is still returned as GetTotalSize gave it.
        /// </summary>
        public ulong TotalSystemMemory 
        {
            get
            {
                var (totalMem, success, returnValue) = SystemMemoryInfo.GetTotalSize();
                if (!success)
                {
                    _logger.Error($"Getting system memory size failed. GlobalMemoryStatusEx returned error. ErorCode: 0x{returnValue:X}");
                }

                return totalMem;
            } 
        }

        public string OemReservedVolumeName { get; private set; }

        public List<string> SupportedActionsSignatures { get; private set; }

        public IEnumerable<PersistentEventsEnum> PersistentEvents { get; private set; }

        public SystemStatusEnum SystemStatus { get; private set; }
 
        #endregion

        #region Methods

        public void Update(ISystemInfo systemInfo)
        {
            // With a null systemInfo, every property keeps its previous value, yet Updated is
            // still raised below.
            if (systemInfo != null)
            {
                this.LPMStatus = systemInfo.LPMStatus;
                this.OemReservedVolumeName = systemInfo.OemReservedVolumeName;
                this.SupportedActionsSignatures = systemInfo.SupportedActions;
                this.SystemStatus = systemInfo.SystemStatus;
                // True only when the supported features include SystemVMDRemap.
                this.VmdRemapSupport = systemInfo.SupportedFeatures.Contains(SystemFeaturesEnum.SystemVMDRemap);
                // Copied into a HashSet so duplicate events collapse to one; a null source leaves
                // PersistentEvents null.
                this.PersistentEvents = systemInfo.PersistentEvents.IsNotNull() ? new HashSet<PersistentEventsEnum>(systemInfo.PersistentEvents) : null;
            }
            this.OnUpdated();
            
}

        private void OnUpdated()
        {
            this.Updated?.Invoke(this, new EventArgs());
        }

        #endregion
    }
}
