/*
 * Models a controller from an IThirdPartyController, copying its identity, driver version parts,
 * vendor and device IDs, flags and supported features together with the list of its disk models.
 * Update refreshes all of these and raises Updated. Dispose releases the disk models the
 * controller holds.
 */
using RstInterfaces.Base;
namespace CyteVia.Components
{
    using System;
    using System.Collections.Generic;
    using RST.Types;
    using RstInterfaces.Components;
    using RstUtils;

    public class ThirdPartyControllerModel : BaseControllerModel, IThirdPartyControllerModel
    {
        #region .ctor
        public ThirdPartyControllerModel(IThirdPartyController data, IEnumerable<IRaidType> raidTypes, IEnumerable<IThirdPartyDiskModel> disks)
        {
            this.Update(data, raidTypes, disks);
        }
        #endregion

        #region Events

        public override event EventHandler Updated;

        #endregion

        #region Properties
        public  IEnumerable<IThirdPartyDiskModel> DiskList { get; set; }

        #endregion

        #region Methods

        public void Update(IThirdPartyController data, IEnumerable<IRaidType> raidTypes, IEnumerable<IThirdPartyDiskModel> disks)
        {
            this._supportedFeatures = data.SupportedFeatures;
            this.Id = data.Id;
            this.Name = data.Name;
            this.ControllerScsiHost = data.ControllerScsiHost;
            this.ControllerType = data.ControllerType;
            this.DiskList = disks;
            MinorDriverVersion = data.MinorDriverVersion;
            HotFixDriverVersion = data.HotFixDriverVersion;
            BuildDriverVersion = data.BuildDriverVersion;
            ROHIEnabled = data.RohiEnabled;
            IsVMDRemapScheduled = data.VmdRemapScheduled;
            VendorId = data.VendorId;
            DeviceId = data.DeviceId;
            // Flags are copied into a HashSet so duplicates collapse; a null source gives null
            // Flags.
            this.Flags = data.ControllerFlags.IsNotNull() ? new HashSet<ControllerFlagsEnum>(data.ControllerFlags) : null;
            // Raised after every field is set, so handlers see the refreshed state.
            Updated?.Invoke(this, new EventArgs());
        }

        public virtual void Dispose()
        {
            // Repeated calls return at once, so the disks are disposed only through the first
            // call.
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            // The controller owns the disk models it was given and disposes each one.
            this.DiskList.DisposeItems();
        }

        #endregion
    }
}
