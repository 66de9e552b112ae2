/*
 * Turns an ATAPI device model into display strings for a bound view. The constructor checks both
 * dependencies, stores the resource fetcher and then calls Update. Update copies and formats each
 * model field into a property with a private setter. Each setter raises a change notification only
 * when its value differs. Later calls to Update with a new model refresh the view and notify only
 * the fields that changed.
 */
namespace RstViewModels.Components
{
    using System;
    using RstInterfaces.Components.AtapiDevice;
    using RstInterfaces.Utils;
    using RstUtils;

    /// <summary>
    /// Defines the <see cref="ATAPIDeviceViewModel" /> class.
    /// </summary>
    public class ATAPIDeviceViewModel : NotifyPropertyChanged, IATAPIDeviceViewModel
    {
        /// <summary>
        /// Returned by the virtual template-name properties, so a subclass can override those
        /// properties to name other templates.
        /// </summary>
        private static readonly string _propertiesTemplateResourcesName = "ATAPIDevicePropertiesDataTemplate";
        private static readonly string _dataTemplateResourcesName = "ATAPIDeviceDataTemplate";

        /// <summary>
        /// Assigned once in the constructor; Update uses it for localized port-location and
        /// not-applicable text and for enum display strings.
        /// </summary>
        private readonly IResourceFetcher _resourceFetcher;
        /// <summary>
        /// Holds the model from the most recent Update call and is replaced on every call.
        /// </summary>
        private IATAPIDeviceModel _model;
        private bool _isSelected;
        private string _portLocation;
        private string _modelName;
        private string _firmware;
        private string _portAddress;
        private string _serialNumber;
        private string _transferRate;

        /// <summary>
        /// Initializes a new instance of the <see cref="ATAPIDeviceViewModel"/> class.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="resourceFetcher">
        /// The resource Fetcher.
        /// </param>
        public ATAPIDeviceViewModel(IATAPIDeviceModel model, IResourceFetcher resourceFetcher)
        {
            // Both arguments are checked before any field is set, so a null argument fails here
            // instead of later inside Update.
            resourceFetcher.ThrowOnNull(nameof(resourceFetcher));
            model.ThrowOnNull(nameof(model));

            _resourceFetcher = resourceFetcher;

            // This call has to stay after the fetcher is assigned, because Update reads
            // _resourceFetcher while filling PortLocation, SerialNumber and TransferRate.
            Update(model);
        }

        /// <summary>
        /// Gets specific disk properties in Resource dictionary (DataTemplate)
        /// </summary>
        public virtual string PropertiesTemplateResourcesName => _propertiesTemplateResourcesName;

        /// <summary>
        /// Gets specific disk properties in Resource dictionary (DataTemplate)
        /// </summary>
        public virtual string DataTemplateResourcesName => _dataTemplateResourcesName;

        /// <summary>
        /// Gets PortAddress.
        /// </summary>
        public string PortAddress
        {
            get
            {
                return _portAddress;
            }

            private set
            {
                // String inequality compares values, so an Update that yields the same text raises
                // no PropertyChanged for this field. The other setters follow the same pattern.
                if (_portAddress != value)
                {
                    _portAddress = value;
                    OnPropertyChanged(nameof(PortAddress));
                }
            }
        }

        /// <summary>
        /// Gets PortLocation.
        /// </summary>
        public string PortLocation
        {
            get
            {
                return _portLocation;
            }

            private set
            {
                if (_portLocation != value)
                {
                    _portLocation = value;
                    OnPropertyChanged(nameof(PortLocation));
                }
            }
        }

        /// <summary>
        /// Gets ModelName of the device.
        /// </summary>
        public string ModelName
        {
            get
            {
                return _modelName;
            }

            private set
            {
                if (_modelName != value)
                {
                    _modelName = value;
                    OnPropertyChanged(nameof(ModelName));
                }
            }
        }

        /// <summary>
        /// Gets Firmware.
        /// </summary>
        public string Firmware
        {
            get
            {
                return _firmware;
            }

            private set
            {
                if (_firmware != value)
                {
                    _firmware = value;
                    OnPropertyChanged(nameof(Firmware));
                }
            }
        }

        /// <summary>
        /// Gets SerialNumber.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }

            private set
            {
                if (_serialNumber != value)
                {
                    _serialNumber = value;
                    OnPropertyChanged(nameof(SerialNumber));
                }
            }
        }

        /// <summary>
        /// Gets TransferRate.
        /// </summary>
        public string TransferRate
        {
            get
            {
                return _transferRate;
            }

            private set
            {
                if (_transferRate != value)
                {
                    _transferRate = value;
                    OnPropertyChanged(nameof(TransferRate));
                }
            }
        }

        /// <summary>
        /// Gets AutomationId.
        /// </summary>
        public string AutomationId => "Port_" + PortAddress;

        /// <summary>
        /// Gets or sets a value indicating whether IsSelected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // IsSelected is the only property with a public setter; the view can toggle it
                // without going through Update.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Update method.
        /// </summary>
        /// <param name="args">. The <see cref="IATAPIDeviceModel"/></param>
        public void Update(IATAPIDeviceModel args)
        {
            // The new model is stored before any field is read, so every property below reflects
            // this argument rather than the previous model.
            _model = args;

            // The port value is converted with ToString, and AutomationId builds on the result, so
            // an address of 3 gives the automation id "Port_3".
            PortAddress = _model.DiskAddressPort.ToString();
            // The external flag chooses between two resource strings, so the shown location
            // follows the fetcher's localized text.
            PortLocation = _model.IsExternal
                ? _resourceFetcher.Fetch(ResourceKeys.PortLocationExternal)
                : _resourceFetcher.Fetch(ResourceKeys.PortLocationInternal);
            // Leading and trailing whitespace is trimmed from the model string, so "  ABC  " is
            // shown as "ABC".
            ModelName = _model.Model.Trim();
            Firmware = _model.FirmwareVersion;
            // A null serial and an empty serial both show the not-applicable resource text; any
            // other value is shown as it is, without trimming.
            SerialNumber = string.IsNullOrEmpty(_model.SerialNumber)
                ? _resourceFetcher.Fetch(ResourceKeys.NotApplicable)
                : _model.SerialNumber;
            // The negotiated link speed is passed to the fetcher, which turns the enum value into
            // its display string.
            TransferRate = _resourceFetcher.GetEnumString(_model.NegotiatedLinkSpeed);
        }
    }
}
