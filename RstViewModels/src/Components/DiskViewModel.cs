/*
 * Turns one disk model into localized display strings and flags for the UI. Update reads the
 * model, formats each value with the resource fetcher or BytesFormatter, and stores it in a
 * property whose setter raises PropertyChanged only when the text changes. The two-argument
 * constructor computes these values once. The full constructor also keeps a context switcher,
 * toast, awaiter and disk-list factory, and reruns Update on each model Updated event until
 * Dispose detaches the handler. Icon and the boolean flags are not cached: they are recomputed
 * from the live model on every read. Equality and hashing use only the model Id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Utils;
using RstUtils;
using RST.Types;

namespace RstViewModels.Components
{
	public class DiskViewModel : NotifyPropertyChanged, ISelectable
	{
		#region Private members
		bool _isSelected;
		string _name;
		string _configurationName;
		string _size;
		string _systemText;
		string _systemYesNo;
		string _diskAddressPort;
		string _diskAddressController;
		string _portLocation;
		string _status;
		string _type;
		string _usage;
		string _serialNumber;
		string _modelName;
		string _firmware;
		string _passwordProtection;
		string _dataCache;
		string _nativeCommandQueuing;
		string _transferRate;
		string _physicalSectorSize;
		string _logicalSectorSize;
		string _pcieBusWidth;
		string _pcieBusSpeed;
		string _safeDeviceRemoval;
		#endregion
		#region Protected fields
		/// <summary>
		/// Model object associated with given View Model.
		/// </summary>
		protected IDiskModel _model;
		/// <summary>
		/// Set only by the full constructor, so it stays null when the status-only constructor is
		/// used.
		/// </summary>
		IContextSwitcher<DiskContextEnum, IDiskModel> _contextSwitcher;
		/// <summary>
		/// Resource fetcher object used to obtain text or region specific data.
		/// </summary>
		protected IResourceFetcher _resourceFetcher;
		/// <summary>
		/// Like the context switcher, this is assigned only by the full constructor and is null
		/// otherwise.
		/// </summary>
		IToast _toast;
		/// <summary>
		/// Use to check if given Disk operation is currently in progress.
		/// </summary>
		IEventAsyncAwaiter _eventAwaiter;
		/// <summary>
		/// Dependency injection to get all Disk Models (used for mark as spare functionality).
		/// </summary>
		Func<IEnumerable<IDiskModel>> _diskModelsFunc;
		#endregion
		#region Ctors
		/// <summary>
		/// Create a disk VM.  This is used for status and properties only.
		/// Metadata operations (mark as spare, clear metadata, etc) are not supported.
		/// </summary>
		public DiskViewModel(IDiskModel model, IResourceFetcher resourceFetcher)
		{
			_model = model;
			_resourceFetcher = resourceFetcher;
			// No handler is attached to the model's Updated event here, so these values are a
			// snapshot and do not follow later model changes.
			Update();
		}

		/// <summary>
		/// Creates a disk VM with metadata operations available.
		/// </summary>
		public DiskViewModel(IDiskModel model, IContextSwitcher<DiskContextEnum, IDiskModel> contextSwitcher,
			IResourceFetcher resourceFetcher, IToast toast,
			IEventAsyncAwaiter eventAwaiter, Func<IEnumerable<IDiskModel>> diskModelsFunc)
		{
			// The model's Updated event reruns Update until Dispose unsubscribes it.
			_model = model;
			_resourceFetcher = resourceFetcher;
			_contextSwitcher = contextSwitcher;
			_toast = toast;
			_eventAwaiter = eventAwaiter;
			_diskModelsFunc = diskModelsFunc;
			// The handler is attached before the first Update, so an Updated event raised from
			// here on refreshes the values computed below.
			_model.Updated += OnModelUpdated;
			Update();
		}
		#endregion

		#region Public members
		public virtual string PropertiesTemplateResourcesName => "DiskPropertiesDataTemplate";
		public virtual string DataTemplateResourcesName => "DiskDataTemplate";
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				// Assigning the current value again raises no PropertyChanged, so a repeated
				// selection does not notify bindings.
				if (_isSelected != value)
				{
					_isSelected = value;
					OnPropertyChanged(nameof(IsSelected));
				}
			}
		}

		public bool IsNVMeProperty => _model.Type == DiskTypeEnum.DiskTypeNVMe;

		public bool IsMarkAsSpareVisible => false;
		public bool IsClearMetadataVisible => false;
		public bool IsMarkAsAvailableVisible => false;

		public bool IsSmartOccured => _model.Smart;

		/// <summary>
		/// A counter with no value counts as not zero, so this returns false.
		/// </summary>
		public bool IsHdRaidSubClassCodeSwitchCounterZero
		{
			get
			{
				if (!_model.HDRaidSubClassCodeSwitchCounter.HasValue)
					return false;

				return _model.HDRaidSubClassCodeSwitchCounter.Value == 0;
			}
		}

		/// <summary>
		/// Visible only when the hybrid type is None or Cache and the model reports an in-RAID
		/// value, whether true or false. Any other hybrid type, including the -1 cast returned when
		/// the model has none, hides it.
		/// </summary>
		public bool IsSafeDeviceRemovalVisible
		{
			get
			{
				if (HybridNvmeDiskType == HybridNvmeDiskType.HybridNvmeDiskNone || 
					HybridNvmeDiskType == HybridNvmeDiskType.HybridNvmeDiskCache)
				{
					return _model.HDRaidSubClassCodeInRaid.HasValue;
				}

				return false;
			}
		}

		/// <summary>
		/// Because the zero check returns false for a missing counter, the switch shows the in-RAID
		/// value whenever the counter is null or non-zero. For example, counter null with InRaid
		/// true gives true; counter 0 with InRaid true gives false.
		/// </summary>
		public bool IsSafeDeviceRemovalSwitchActive
		{
			get
			{
				if (!IsHdRaidSubClassCodeSwitchCounterZero && _model.HDRaidSubClassCodeInRaid.HasValue)
					return _model.HDRaidSubClassCodeInRaid.Value;

				return false;
			}
		}

		/// <summary>
		/// True for every usage except system. Through the null-conditional, a null model also
		/// gives true, because null compared to the enum value is false.
		/// </summary>
		public bool IsSystemDiskVisible => !(_model?.Usage == DiskUsageEnum.DiskUsageSystem);
		public uint ID
		{
			get { return _model.Id; }
		}
		public string Name
		{
			get { return _name; }
			set
			{
				// Every string property below uses the same compare-then-notify pattern. Update
				// can therefore reassign all of them on each model event, and only the values that
				// changed notify the view.
				if (_name != value)
				{
					_name = value;
					OnPropertyChanged(nameof(Name));
				}
			}
		}
		public string ConfigurationName
		{
			get { return _configurationName; }
			set
			{
				if (_configurationName != value)
				{
					_configurationName = value;
					OnPropertyChanged(nameof(ConfigurationName));
				}
			}
		}
		public string Size
		{
			get { return _size; }
			set
			{
				if (_size != value)
				{
					_size = value;
					OnPropertyChanged(nameof(Size));
				}
			}
		}
		public string SystemText
		{
			get { return _systemText; }
			set
			{
				if (_systemText != value)
				{
					_systemText = value;
					OnPropertyChanged(nameof(SystemText));
				}
			}
		}
		public string SystemYesNo
		{
			get { return _systemYesNo; }
			set
			{
				if (_systemYesNo != value)
				{
					_systemYesNo = value;
					OnPropertyChanged(nameof(SystemYesNo));
				}
			}
		}
		public string DiskAddressPort
		{
			get { return _diskAddressPort; }
			set
			{
				if (_diskAddressPort != value)
				{
					_diskAddressPort = value;
					OnPropertyChanged(nameof(DiskAddressPort));
				}
			}
		}
		public string DiskAddressController
		{
			get { return _diskAddressController; }
			set
			{
				if (_diskAddressController != value)
				{
					_diskAddressController = value;
					OnPropertyChanged(nameof(DiskAddressController));
				}
			}
		}
		public string PortLocation
		{
			get { return _portLocation; }
			set
			{
				if (_portLocation != value)
				{
					_portLocation = value;
					OnPropertyChanged(nameof(PortLocation));
				}
			}
		}
		public string Status
		{
			get
			{
				return _status;
			}
			set
			{
				if (_status != value)
				{
					_status = value;
					OnPropertyChanged(nameof(Status));
				}
			}
		}
		public string Type
		{
			get { return _type; }
			set
			{
				if (_type != value)
				{
					_type = value;
					OnPropertyChanged(nameof(Type));
				}
			}
		}
		public string Usage
		{
			get { return _usage; }
			set
			{
				if (_usage != value)
				{
					_usage = value;
					OnPropertyChanged(nameof(Usage));
				}
			}
		}
		public string SerialNumber
		{
			get { return _serialNumber; }
			set
			{
				if (_serialNumber != value)
				{
					_serialNumber = value;
					OnPropertyChanged(nameof(SerialNumber));
				}
			}
		}
		public string ModelName
		{
			get { return _modelName; }
			set
			{
				if (_modelName != value)
				{
					_modelName = value;
					OnPropertyChanged(nameof(ModelName));
				}
			}
		}
		public string Firmware
		{
			get { return _firmware; }
			set
			{
				if (_firmware != value)
				{
					_firmware = value;
					OnPropertyChanged(nameof(Firmware));
				}
			}
		}
		public string SafeDeviceRemoval
		{
			get { return _safeDeviceRemoval; }
			set
			{
				if (_safeDeviceRemoval != value)
				{
					_safeDeviceRemoval = value;
					OnPropertyChanged(nameof(SafeDeviceRemoval));
				}
			}
		}
		public string PasswordProtection
		{
			get { return _passwordProtection; }
			set
			{
				if (_passwordProtection != value)
				{
					_passwordProtection = value;
					OnPropertyChanged(nameof(PasswordProtection));
				}
			}
		}
		public string DataCache
		{
			get { return _dataCache; }
			set
			{
				if (_dataCache != value)
				{
					_dataCache = value;
					OnPropertyChanged(nameof(DataCache));
				}
			}
		}
		public string NativeCommandQueuing
		{
			get { return _nativeCommandQueuing; }
			set
			{
				if (_nativeCommandQueuing != value)
				{
					_nativeCommandQueuing = value;
					OnPropertyChanged(nameof(NativeCommandQueuing));
				}
			}
		}
		public string TransferRate
		{
			get { return _transferRate; }
			set
			{
				if (_transferRate != value)
				{
					_transferRate = value;
					OnPropertyChanged(nameof(TransferRate));
				}
			}
		}
		public string PhysicalSectorSize
		{
			get { return _physicalSectorSize; }
			set
			{
				if (_physicalSectorSize != value)
				{
					_physicalSectorSize = value;
					OnPropertyChanged(nameof(PhysicalSectorSize));
				}
			}
		}
		public string LogicalSectorSize
		{
			get { return _logicalSectorSize; }
			set
			{
				if (_logicalSectorSize != value)
				{
					_logicalSectorSize = value;
					OnPropertyChanged(nameof(LogicalSectorSize));
				}
			}
		}
		public string PcieBusWidth
		{
			get { return _pcieBusWidth; }
			set
			{
				if (_pcieBusWidth != value)
				{
					_pcieBusWidth = value;
					OnPropertyChanged(nameof(PcieBusWidth));
				}
			}
		}
		public string PcieBusSpeed
		{
			get { return _pcieBusSpeed; }
			set
			{
				if (_pcieBusSpeed != value)
				{
					_pcieBusSpeed = value;
					OnPropertyChanged(nameof(PcieBusSpeed));
				}
			}
		}
		/// <summary>
		/// Picks a resource key from disk type and state and looks it up on every read.
		/// </summary>
		public object Icon
		{
			get
			{
				bool isValid = false;
				object iconObject = null;

				// The order of the checks matters. Failed and degraded states come before Locked,
				// and Locked comes before the offline test, so a failed disk with Free usage still
				// gets the alert icon. A SATA disk in the Locked state resolves "SATAIconLocked".
				if (_model.Type == DiskTypeEnum.DiskTypeSATA)
				{
					if (_model.State == DiskStateEnum.DiskStateFailed ||
						_model.State == DiskStateEnum.DiskStateDegraded ||
						_model.State == DiskStateEnum.DiskStateDegradedToFail)
					{
						(iconObject, isValid) = _resourceFetcher.GetAppResourceObject("SATAIconAlert");
					}
					else if (_model.State == DiskStateEnum.DiskStateLocked)
					{
						(iconObject, isValid) = _resourceFetcher.GetAppResourceObject("SATAIconLocked");
					}
					else if (_model.State == DiskStateEnum.DiskStateNonRstOrRaid ||
							 _model.Usage == DiskUsageEnum.DiskUsageFree)
					{
						(iconObject, isValid) = _resourceFetcher.GetAppResourceObject("SATAIconOffline");
					}
					else
					{
						(iconObject, isValid) = _resourceFetcher.GetAppResourceObject("SATAIcon");
					}
				}
				else if (_model.Type == DiskTypeEnum.DiskTypeNVMe)
				{

					// Same ladder as SATA, with PCIe resource names.
					if (_model.State == DiskStateEnum.DiskStateFailed ||
						_model.State == DiskStateEnum.DiskStateDegraded ||
						_model.State == DiskStateEnum.DiskStateDegradedToFail)
					{
						(iconObject, isValid) = _resourceFetcher.GetAppResourceObject("PCIeIconAlert");
					}
					else if (_model.State == DiskStateEnum.DiskStateLocked)
					{
						(iconObject, isValid) = _resourceFetcher.GetAppResourceObject("PCIeIconLocked");
					}
					else if (_model.State == DiskStateEnum.DiskStateNonRstOrRaid ||
							 _model.Usage == DiskUsageEnum.DiskUsageFree)
					{
						(iconObject, isValid) = _resourceFetcher.GetAppResourceObject("PCIeIconOffline");
					}
					else
					{
						(iconObject, isValid) = _resourceFetcher.GetAppResourceObject("PCIeIcon");
					}
				}

				// An empty string is returned when the lookup reports failure, or when the type is
				// neither SATA nor NVMe, because isValid then stays false.
				return isValid ? iconObject : string.Empty;
			}
		}
		/// <summary>
		/// Used for UI Automation testing
		/// This value uniquely identifies the disk location based on controller and port numbers.
		/// </summary>
		public string AutomationId =>
				_diskAddressController != null && _diskAddressPort != null ?
				string.Format("Ctrl_{0}_Port_{1}", _diskAddressController, _diskAddressPort) :
				"UnknownLocation";

		public string DiskAddressString => _model.DiskAddressString;

		/// <summary>
		/// This value should be used as the content of the controls that have
		/// drop down menu features enabled.
		/// String in format: Manufacturer_Model(Controller_Port)
		/// </summary>
		public string ComboBoxText
		{
			// Example: a non-Optane system disk with model "M" and address string "A" gives "M (A)
			// (" plus the fetched system-disk text plus ")".
			get
			{
				string comboBoxText = ModelName;

				// Only an Optane module replaces the model name. It uses the size from
				// RoundSizeToExpectedSize, shown in GB, followed by a fetched text. A null or
				// false flag keeps ModelName.
				if (_model.IsOptaneModule.HasValue)
				{
					if(_model.IsOptaneModule.Value)
					{
						int extendedSize = OptaneModuleSizeMapping.RoundSizeToExpectedSize(_model.TotalSize);

						comboBoxText = $"{extendedSize} GB {_resourceFetcher.Fetch(ResourceKeys.TExpectedScenarioTextCarmelDrive)}";
					}
				}

				comboBoxText += " (" + DiskAddressString + ")";

				if (_model.IsSystemDisk)
					comboBoxText += " (" + _resourceFetcher.Fetch(ResourceKeys.TSystemDiskText) + ")";

				return comboBoxText;
			}
		}

		public HybridNvmeDiskType HybridNvmeDiskType
		{
			get
			{
				// With no hybrid type on the model, this returns the enum value cast from -1.
				if (!_model.HybridNvmeDiskType.HasValue)
					return (HybridNvmeDiskType)(-1);

				return _model.HybridNvmeDiskType.Value;
			}
		}

		/// <summary>
		/// A null support flag is shown as No, just like false.
		/// </summary>
		public string IsHmbSupported =>
			_model.IsHmbSupported == true
				? _resourceFetcher.Fetch(ResourceKeys.TYes)
				: _resourceFetcher.Fetch(ResourceKeys.TNo);

		public string EventViewerQueryPath { get; private set; }
		public string ControllerSerialNumber { get; private set; }
		#endregion

		#region Methods
		/// <summary>
		/// Removing a handler that was never added has no effect, so this call also works on
		/// instances made with the status-only constructor.
		/// </summary>
		public void Dispose()
		{
			_model.Updated -= OnModelUpdated;
		}

		/// <summary>
		/// Two view models built over models with the same Id compare equal even if they are
		/// separate instances. GetHashCode hashes the same Id so that hashed collections stay
		/// consistent.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is DiskViewModel disk)
				return disk.ID == ID;

			return false;
		}
		public override int GetHashCode()
		{
			return ID.GetHashCode();
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Creates a String with all relevant data, and assigns it the corresponding view model property.
		/// This method is virtual because the properties based on disk state may be overriden in derrived classes.
		/// </summary>
		protected virtual void Update()
		{
			// The builder first collects the localized Type text, which later becomes Name for a
			// disk that has not failed.
			StringBuilder textBuilder = new StringBuilder();
			DiskAddressPort = _model.DiskAddressPort.ToString();
			DiskAddressController = _model.DiskAddressController.ToString();
			// A null IsExternal means the location is unknown, so the N/A text is shown instead of
			// internal or external.
			if (_model.IsExternal != null)
			{
				PortLocation = _model.IsExternal.Value ?
						_resourceFetcher.Fetch(ResourceKeys.TDisksPortLocationExternal) :
						_resourceFetcher.Fetch(ResourceKeys.TDisksPortLocationInternal);
			}
			else
			{
				PortLocation = _resourceFetcher.Fetch(ResourceKeys.TNa);
			}

			// The checks run in this order: an Optane module takes the cache suffix even if it is
			// also an SSD.
			if (_model.IsOptaneModule == true)
			{
				Type = _resourceFetcher.GetEnumString(_model.Type) + " " + _resourceFetcher.Fetch(ResourceKeys.TDisksCacheText);
			}
			else if(_model.IsSsd)
			{
				Type = _resourceFetcher.GetEnumString(_model.Type) + " " + _resourceFetcher.Fetch(ResourceKeys.TXDiskSsdTypeDriveText);
			}
			else
			{
				Type = _resourceFetcher.GetEnumString(_model.Type) + " " + _resourceFetcher.Fetch(ResourceKeys.TXDiskNonSsdTypeDriveText);
			}

			textBuilder.Append(Type);
			Status = _resourceFetcher.GetEnumString(_model.State);
			// Only an explicit true enables this. Both false and null show the disabled text.
			SafeDeviceRemoval = _model.HDRaidSubClassCodeInRaid == true ? _resourceFetcher.Fetch(ResourceKeys.TDisksSafeDeviceRemovalEnabled) : _resourceFetcher.Fetch(ResourceKeys.TDisksSafeDeviceRemovalDisabled);
			Usage = _resourceFetcher.GetEnumString(_model.Usage);
			Size = BytesFormatter.Format(_model.TotalSize);
			SerialNumber = _model.SerialNumber;
			ModelName = _model.Model;
			Firmware = _model.FirmwareVersion;

			// Both values must be positive, or both fields show N/A. For example, width 4 and
			// speed 3940 give "x4" and "3940 MB/s".
			if (_model.PcieBusWidth > 0 && _model.PcieBusSpeed > 0)
			{
				PcieBusSpeed = $"{_model.PcieBusSpeed} MB/s";
				PcieBusWidth = $"x{_model.PcieBusWidth}";
			}
			else
			{
				PcieBusWidth = PcieBusSpeed = _resourceFetcher.Fetch(ResourceKeys.TNa);
			}

			// SystemText is set only for a system disk and cleared otherwise.
			if (_model.IsSystemDisk)
			{
				SystemText = _resourceFetcher.Fetch(ResourceKeys.TDisksSystemText);
				SystemYesNo = _resourceFetcher.Fetch(ResourceKeys.TYes);
			}
			else
			{
				SystemText = null;
				SystemYesNo = _resourceFetcher.Fetch(ResourceKeys.TNo);
			}
			PasswordProtection = GetDiskPasswordProtectedState();
			DataCache = _resourceFetcher.GetEnumString(_model.WriteCachePolicy);
			NativeCommandQueuing = _model.HasNcqSupport == true ? _resourceFetcher.Fetch(ResourceKeys.TYes) : _resourceFetcher.Fetch(ResourceKeys.TNo);
			TransferRate = GetTransferRate();
			PhysicalSectorSize = BytesFormatter.Format(_model.PhysicalSectorSize);
			LogicalSectorSize = BytesFormatter.Format(_model.LogicalSectorSize);

			// Size has to be assigned before this block, because ConfigurationName is built from
			// it.
			if (_model.State == DiskStateEnum.DiskStateFailed)
			{
				// In this case the Disk could be inaccessible,
				// for example in the Disk Controller BIOS it is hidden.
				ConfigurationName = Name = _resourceFetcher.Fetch(ResourceKeys.TDisksFailedDiskCannotAccessDisk);
			}
			else
			{
				// For other states, Name is the localized Type text collected above.
				Name = textBuilder.ToString();

				textBuilder = new StringBuilder();
				// Appending the enum itself writes its member name, not localized text. A system
				// disk of type DiskTypeSATA with Size "500 GB" gives "DiskTypeSATA (500 GB)
				// (System)".
				textBuilder.Append(_model.Type);
				textBuilder.Append(" (" + Size + ")");
				if (_model.IsSystemDisk)
				{
					textBuilder.Append(" (System)");
				}
				ConfigurationName = textBuilder.ToString();
			}

			// Every Update call rewrites the query file on disk.
			EventViewerQueryPath = GetEventViewerPath();
			ControllerSerialNumber = null;
		}

		/// <summary>
		/// Any object that wants this particular viewmodel object to update should register the update action with this method
		/// </summary>
		protected void OnModelUpdated(object sender, EventArgs e)
		{
			Update();
		}

		private string GetDiskPasswordProtectedState()
		{
			// Locked-with-password maps to Yes, and enabled or frozen map to No. No protection and
			// any unlisted value map to N/A.
			switch (_model.LockSecuritySettings)
			{
				case LockSecuritySettingsEnum.LockSecuritySettingsNoPasswordProtection:
					return _resourceFetcher.Fetch(ResourceKeys.TNa);
				case LockSecuritySettingsEnum.LockSecuritySettingsPasswordProtectionEnabledlocked:
					return _resourceFetcher.Fetch(ResourceKeys.TYes);
				case LockSecuritySettingsEnum.LockSecuritySettingsPasswordProtectionEnabled:
				case LockSecuritySettingsEnum.LockSecuritySettingsPasswordProtectionEnabledfrozen:
					return _resourceFetcher.Fetch(ResourceKeys.TNo);
				default:
					return _resourceFetcher.Fetch(ResourceKeys.TNa);
			}
		}

		private string GetTransferRate()
		{
			// Only the three listed link speeds have a text. Not connected and any other value
			// fall through to N/A.
			switch (_model.NegotiatedLinkSpeed)
			{
				case PhySpeedEnum.PhySpeedNotConnected:
					return _resourceFetcher.Fetch(ResourceKeys.TNa);
				case PhySpeedEnum.PhySpeedOneAndAHalfGbs:
					return _resourceFetcher.Fetch(ResourceKeys.TDiskTransferRate15GbpsOneShortName);
				case PhySpeedEnum.PhySpeedThreeGbs:
					return _resourceFetcher.Fetch(ResourceKeys.TDiskTransferRate30GbpsOneShortName);
				case PhySpeedEnum.PhySpeedSixGbs:
					return _resourceFetcher.Fetch(ResourceKeys.TDiskTransferRate60GbpsOneShortName);
			}
			return _resourceFetcher.Fetch(ResourceKeys.TNa);
		}

		void MarkAsSpare()
		{
			_contextSwitcher?.SwitchContext(DiskContextEnum.MarkAsSpareContext, _model);
		}

		void ClearMetadata()
		{
			_contextSwitcher?.SwitchContext(DiskContextEnum.ClearMetadataContext, _model);
		}

		void SendMarkAsAvaliableToast(bool isActionSuccessful)
		{
			var titleResource = ResourceKeys.TToastMarkAsAvailableTitle;
			var textResource = isActionSuccessful ?
				ResourceKeys.TToastActionSucceeded :
				ResourceKeys.TToastActionFailed;

			SendActionToast(titleResource, textResource);
		}

		void SendResetSmartToast(bool isActionSuccessful)
		{
			var titleResource = ResourceKeys.TToastResetSmartTitle;
			var textResource = isActionSuccessful ?
				ResourceKeys.TToastActionSucceeded :
				ResourceKeys.TToastActionFailed;

			SendActionToast(titleResource, textResource);
		}

		void SendActionToast(ResourceKeys title, ResourceKeys content)
		{
			_toast.SendInfo(_resourceFetcher.Fetch(title), String.Format(_resourceFetcher.Fetch(content), Name));
		}

		/// <summary>
		/// Writes a fixed event-log query to query.xml in the temp folder and returns the
		/// command-line argument that points to it. Any existing file is deleted first, so each
		/// call leaves exactly this query in place.
		/// </summary>
		string GetEventViewerPath()
		{
			// This is a query for EventViewer.
			// It will show the events being triggered by our windows service.
			var query =
					@"<QueryList>
                                <Query Id='0' Path='Application'>
                                    <Select Path = 'Application'>*[System[Provider[@Name = 'IAStorDataMgrSvc'] and (Level = 3)]] </Select>
                                </Query>
                             </QueryList>";

			// This file should be stored inside TEMP folder (won't be visible for user)
			var tempFile = Path.Combine(Path.GetTempPath(), "query.xml");

			if (File.Exists(tempFile))
			{
				File.Delete(tempFile);
			}

			File.WriteAllText(tempFile, query);

			// This is how EventViewer accepts the query location
			return "/v:\"" + tempFile + "\"";
		}
		#endregion
	}
}
