/*
 * Turns one disk model into the localized strings a disk-properties template binds to, plus flags
 * that drive visibility. The constructor stores the model, resource fetcher and optional
 * controller-feature verifier, then calls SetDisplayedProperties once. That method fills the
 * string properties through private helpers and raises a single change notification, so later
 * model changes show only if it runs again. The safe-device-removal flags are computed on each
 * read from the hybrid NVMe type, the RAID sub-class code fields and the verifier. Building the
 * properties also writes an Event Viewer query file into the temp folder.
 */
using Autofac.Features.AttributeFilters;
using RST.Types;
using RstInterfaces.Components;
using RstInterfaces.Components.Disk;
using RstInterfaces.Utils;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using System;
using System.Linq;
using System.Security;
using System.Text;

namespace RstViewModels.Components.Disk
{
    public class DiskPropertiesViewModel : NotifyPropertyChanged, IDiskPropertiesViewModel
    {
        /// <summary>
        /// Returned by the virtual PropertiesTemplateResourcesName; a subclass override can return
        /// a different template key.
        /// </summary>
        private const string _propertiesTemplateResourcesName = "DiskPropertiesDataTemplate2";

        private readonly IDiskModel _model;
        private readonly IResourceFetcher _resourceFetcher;
        private readonly IVerifier<ValueTuple<ControllerFeaturesEnum, uint>> _controllerFeatureVerifier;
        /// <summary>
        /// Static, so one lock serializes the query-file write across every instance.
        /// </summary>
        private static readonly object _queryFileLock = new object();

        /// <summary>
        /// The verifier defaults to null when none is registered; IsSafeDeviceRemovalVisible then
        /// treats the controller feature as unsupported.
        /// </summary>
        public DiskPropertiesViewModel(IDiskModel model, IResourceFetcher resourceFetcher, [KeyFilter(VerifiersEnum.ControllerFeatureVerifier)] IVerifier<ValueTuple<ControllerFeaturesEnum, uint>> controllerFeatureVerifier = null)
        {
            _model = model;
            _resourceFetcher = resourceFetcher;
            _controllerFeatureVerifier = controllerFeatureVerifier;

            _model.ThrowOnNull(nameof(_model));
            _resourceFetcher.ThrowOnNull(nameof(_resourceFetcher));

            SetDisplayedProperties();
        }

        public virtual string PropertiesTemplateResourcesName => _propertiesTemplateResourcesName;

        public bool IsNVMeProperty => _model?.Type == DiskTypeEnum.Pcie;

        public bool IsSmartOccured => _model?.Smart == true;

        /// <summary>
        /// Also true when the model is null, because a null usage is not equal to System.
        /// </summary>
        public bool IsSystemDiskVisible => _model?.Usage != DiskUsageEnum.System;

        public bool IsHdRaidSubClassCodeSwitchCounterZero
        {
            get
            {
                // A null counter yields false, so "not zero" here includes "unknown".
                if(_model?.HDRaidSubClassCodeSwitchCounter == null)
                {
                    return false;
                }
                else
                {
                    return (_model.HDRaidSubClassCodeSwitchCounter.Value == 0);
                }
            }
        }

        public bool IsSafeDeviceRemovalVisible
        {
            get
            {
                // With no verifier the null-conditional gives null, and == true turns that into
                // false.
                bool isControllerFeatureValid = _controllerFeatureVerifier?.Validate(new ValueTuple<ControllerFeaturesEnum, uint>(ControllerFeaturesEnum.HsciSafeDeviceRemoval, _model.ControllerId)) == true;
                bool isHybridDiskTypeValid = (_model.HybridNvmeDiskType == HybridNvmeDiskType.HybridAAlignedNVMeSSD || _model.HybridNvmeDiskType == HybridNvmeDiskType.HybridANonAlignedNVMeSSD);

                // Both the controller feature and an aligned or non-aligned hybrid NVMe type must
                // hold; the result is then the InRaid flag itself. Example: feature supported,
                // aligned type, InRaid false gives false; InRaid null also gives false.
                if (isControllerFeatureValid && isHybridDiskTypeValid)
                {
                    if (_model.HDRaidSubClassCodeInRaid != null)
                    {
                        return (bool)_model.HDRaidSubClassCodeInRaid;
                    }
                }

                return false;
            }
        }

        public bool IsSafeDeviceRemovalSwitchActive
        {
            get 
            {
                // Because IsHdRaidSubClassCodeSwitchCounterZero is false for a null counter, a
                // null counter still reaches the InRaid check; only a counter of exactly 0 forces
                // false.
                if (IsHdRaidSubClassCodeSwitchCounterZero == false)
                {
                    if(_model.HDRaidSubClassCodeInRaid != null)
                    {
                        return (bool)_model.HDRaidSubClassCodeInRaid;
                    }
                }

                return false;
            }
        }

        public string SafeDeviceRemoval
        {
            get
            {
                // Only an explicit true selects the reverting text; false and null both show the
                // candidate status.
                if (_model.HDRaidSubClassCodeInRaid == true)
                {
                    return _resourceFetcher.Fetch(ResourceKeys.RevertingCandidateStatus);
                }

                return _resourceFetcher.Fetch(ResourceKeys.CandidateStatus);
            }
        }

        public string Header
        {
            get; 
            private set;
        }

        public string Status
        {
            get;
            private set;
        }

        public string Usage
        {
            get;
            private set;
        }

        public string Size
        {
            get; 
            private set;
        }

        public string DiskAddressString
        {
            get; 
            private set;
        }

        public string PortLocation
        {
            get;
            private set;
        }

        public string EventViewerQueryPath
        {
            get; 
            private set;
        }

        public string Type
        {
            get; 
            private set;
        }

        public string BusType
        {
            get;
            private set;
        }

        public string ControllerType
        {
            get;
            private set;
        }

        public string SerialNumber
        {
            get; 
            private set;
        }

        public string ModelName
        {
            get; 
            private set;
        }

        public string Firmware
        {
            get; 
            private set;
        }

        public string SystemYesNo
        {
            get; 
            private set;
        }

        public string PasswordProtection
        {
            get; 
            private set;
        }

        public string DataCache
        {
            get;
            private set;
        }

        public string NativeCommandQueuing
        {
            get;
            private set;
        }

        public string TransferRate
        {
            get;
            private set;
        }

        public string PhysicalSectorSize
        {
            get; 
            private set;
        }

        public string LogicalSectorSize
        {
            get;
            private set;
        }

        public string PcieBusWidth
        {
            get;
            private set;
        }

        public string PcieBusSpeed
        {
            get;
            private set;
        }

        public string IsHmbSupported
        {
            get;
            private set;
        }

        public string ControllerSerialNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// Must run after the constructor has set _model and _resourceFetcher, because every helper
        /// reads them.
        /// </summary>
        protected virtual void SetDisplayedProperties()
        {
            Status = _resourceFetcher.GetEnumString(_model.State);
            Usage = _resourceFetcher.GetEnumString(_model.Usage);
            Size = BytesFormatter.Format(_model.TotalSize);
            // Header must come after Size, because GetHeader embeds the already formatted Size
            // string.
            Header = GetHeader();
            DiskAddressString = GetDiskAddressString();
            PortLocation = GetPortLocation();
            EventViewerQueryPath = GetEventViewerPath();
            Type = GetModelType();
            SerialNumber = _model.SerialNumber;
            ModelName = _model.Model;
            Firmware = _model.FirmwareVersion;
            // IsSystemDisk is a plain bool here, unlike HasNcqSupport below, which is nullable and
            // compared to true so null shows as No.
            SystemYesNo = _model.IsSystemDisk ? _resourceFetcher.Fetch(ResourceKeys.YesKey) : _resourceFetcher.Fetch(ResourceKeys.NoKey);
            PasswordProtection = GetDiskPasswordProtectedState();
            DataCache = _resourceFetcher.GetEnumString(_model.WriteCachePolicy);
            NativeCommandQueuing = _model.HasNcqSupport == true ? _resourceFetcher.Fetch(ResourceKeys.YesKey) : _resourceFetcher.Fetch(ResourceKeys.NoKey);
            TransferRate = GetTransferRate();
            PhysicalSectorSize = BytesFormatter.Format(_model.PhysicalSectorSize);
            LogicalSectorSize = BytesFormatter.Format(_model.LogicalSectorSize);
            IsHmbSupported = GetHMBSupport();
            PcieBusSpeed = GetPCIeBusSpeed();
            PcieBusWidth = GetPCIeBusWidth();
            BusType = GetModelBusType();
            ControllerSerialNumber = _model.ControllerSerialNumber;

            // An empty property name is the INotifyPropertyChanged convention for all properties
            // having changed, so one call refreshes every binding.
            OnPropertyChanged(String.Empty);
        }

        private string GetEventViewerPath()
        {
            // A fixed query for level 3 (warning) entries from one provider in the Application
            // log.
            string xmlQuery =
               @"<QueryList>
                                <Query Id='0' Path='Application'>
                                    <Select Path = 'Application'>*[System[Provider[@Name = 'IAStorDataMgrSvc'] and (Level = 3)]] </Select>
                                </Query>
                             </QueryList>";

            string xmlFilepath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "query.xml");

            // Storage views may be built on two threads at once (a rescan and the reload after it),
            // and both write this file.
            lock (_queryFileLock)
            {
                // The delete and write run inside the lock, so two builders cannot interleave on
                // the same file.
                if (System.IO.File.Exists(xmlFilepath))
                {
                    System.IO.File.Delete(xmlFilepath);
                }

                System.IO.File.WriteAllText(xmlFilepath, xmlQuery);
            }

            // The path is quoted after /v: so a temp folder containing spaces stays a single
            // argument.
            return $"/v:\"{xmlFilepath}\"";
        }

        private string GetDiskAddressString()
        {
            if (_model.State == DiskStateEnum.NoDisk)
            {
                // A NoDisk slot has no address, so both the controller and port values become the
                // not-available text.
                return $"{_resourceFetcher.Fetch(ResourceKeys.DiskAddressControllerKey)} {_resourceFetcher.Fetch(ResourceKeys.NotAvailablePropertyValue)}, {_resourceFetcher.Fetch(ResourceKeys.DiskAddressPortKey)} {_resourceFetcher.Fetch(ResourceKeys.NotAvailablePropertyValue)}";
            }

            return $"{_resourceFetcher.Fetch(ResourceKeys.DiskAddressControllerKey)} {_model.DiskAddressController}, {_resourceFetcher.Fetch(ResourceKeys.DiskAddressPortKey)} {_model.DiskAddressPort}";
        }

        private string GetPortLocation()
        {
            // A null IsExternal means the location is unknown and falls through to not available.
            if (_model.IsExternal != null)
            {
                if ((bool)_model.IsExternal == false)
                {
                    return _resourceFetcher.Fetch(ResourceKeys.PortLocationInternalScreenInfoLabel);
                }
                else
                {
                    return _resourceFetcher.Fetch(ResourceKeys.PortLocationExternalScreenInfoLabel);
                }
            }
            return _resourceFetcher.Fetch(ResourceKeys.NotAvailablePropertyValue);
        }

        private string GetHeader()
        {
            if(_model.State != DiskStateEnum.NoDisk)
            {
                // Type is interpolated directly, giving the enum name rather than the localized
                // string that GetModelType uses.
                StringBuilder headerSb = new StringBuilder($"{_model.Type} ({Size})");

                if (_model.IsSystemDisk == true)
                {
                    headerSb.Append(" (" + _resourceFetcher.Fetch(ResourceKeys.SystemDiskInformationHeaderLabel) + ")");
                }

                return headerSb.ToString();
            }
            else
            {
                // Empty ports get a fixed label with no type or size.
                return _resourceFetcher.Fetch(ResourceKeys.EmptyPortText);
            }
        }

        private string GetModelType()
        {
            // The Optane flag takes precedence; IsSsd is only checked for non-Optane disks.
            if(_model?.IsOptaneModule == true)
            {
                return _resourceFetcher.GetEnumString(_model.Type) + " " + _resourceFetcher.Fetch(ResourceKeys.OptaneDiskInformationSubLabel);
            }
            else
            {
                if (_model.IsSsd)
                {
                    return _resourceFetcher.GetEnumString(_model.Type) + " " + _resourceFetcher.Fetch(ResourceKeys.SSDLabel);
                }
                else
                {
                    return _resourceFetcher.GetEnumString(_model.Type) + " " + _resourceFetcher.Fetch(ResourceKeys.HDDLabel);
                }
            }
        }

        private string GetModelBusType()
        {
            // Same localized Type as GetModelType but without the SSD, HDD or Optane suffix.
            return _resourceFetcher.GetEnumString(_model.Type);
        }

        private string GetDiskPasswordProtectedState()
        {
            switch (_model.LockSecuritySettings)
            {
                case LockSecuritySettingsEnum.IgnoreDiskLocking:
                    return _resourceFetcher.Fetch(ResourceKeys.NotAvailablePropertyValue);

                // HighSecurityEnabled maps to No and both maximum modes map to Yes;
                // IgnoreDiskLocking and any unlisted value show not available.
                case LockSecuritySettingsEnum.HighSecurityEnabled:
                    return _resourceFetcher.Fetch(ResourceKeys.NoKey);

                case LockSecuritySettingsEnum.MaximumSecurityEnabled:
                case LockSecuritySettingsEnum.MaximumSecurityWoPowerCycleEnabled:
                    return _resourceFetcher.Fetch(ResourceKeys.YesKey);

                default:
                    return _resourceFetcher.Fetch(ResourceKeys.NotAvailablePropertyValue);
            }
        }

        private string GetTransferRate()
        {
            switch (_model.NegotiatedLinkSpeed)
            {
                // Unknown and any speed not listed here both end at the not-available text.
                case PhySpeedEnum.Unknown:
                    return _resourceFetcher.Fetch(ResourceKeys.NotAvailablePropertyValue);
                case PhySpeedEnum.GenerationI:
                    return _resourceFetcher.Fetch(ResourceKeys.GenerationI);
                case PhySpeedEnum.GenerationII:
                    return _resourceFetcher.Fetch(ResourceKeys.GenerationII);
                case PhySpeedEnum.GenerationIII:
                    return _resourceFetcher.Fetch(ResourceKeys.GenerationIII);
            }

            return _resourceFetcher.Fetch(ResourceKeys.NotAvailablePropertyValue);
        }

        private string GetHMBSupport()
        {
            // A null support flag is treated as not supported.
            if (_model.IsHmbSupported != true)
            {
                return _resourceFetcher.Fetch(ResourceKeys.NoKey);
            }

            return _resourceFetcher.Fetch(ResourceKeys.YesKey);
        }

        private string GetPCIeBusSpeed()
        {
            // Speed and width share the same test, so both show not available together. Example:
            // width 4 with speed 0 gives not available for each, while width 4 and speed 1000 give
            // "1000 MB/s" here and "x4" in GetPCIeBusWidth.
            if (_model.PcieBusWidth > 0 && _model.PcieBusSpeed > 0)
            {
                return $"{_model.PcieBusSpeed} MB/s";
            }
            return _resourceFetcher.Fetch(ResourceKeys.NotAvailablePropertyValue);
        }

        private string GetPCIeBusWidth()
        {
            if (_model.PcieBusWidth > 0 && _model.PcieBusSpeed > 0)
            {
                return $"x{_model.PcieBusWidth}";
            }
            return _resourceFetcher.Fetch(ResourceKeys.NotAvailablePropertyValue);
        }
    }
}
