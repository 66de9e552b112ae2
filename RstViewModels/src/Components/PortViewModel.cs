/*
 * Shows a storage port model as a selectable entry. Its display name combines an internal or
 * external label, a port word and the port number, each fetched as resource text. Update can be
 * called again with a new model: it replaces the stored model, recomputes both fields and then
 * announces that every property changed.
 */
using RstInterfaces.Base;
using RstInterfaces.Components.Port;
using RstInterfaces.Utils;
using RstUtils;

namespace RstViewModels.Components
{
    public class PortViewModel : NotifyPropertyChanged, IPortViewModel
    {
        private const string _propertiesTemplateResourcesName = "PortPropertiesDataTemplate";
        private const string _dataTemplateResourcesName = "PortDataTemplate";
        private bool _isSelected;

        private string _portLocation;
        private string _portNumber;

        /// <summary>
        /// Not readonly, because Update swaps in a new model.
        /// </summary>
        private IPortModel _model;
        private readonly IResourceFetcher _resourceFetcher;

        public PortViewModel(IPortModel model, IResourceFetcher resourceFetcher)
        {
            model.ThrowOnNull(nameof(model));
            resourceFetcher.ThrowOnNull(nameof(resourceFetcher));

            _resourceFetcher = resourceFetcher;

            Update(model);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public string PropertiesTemplateResourcesName => _propertiesTemplateResourcesName;

        public string DataTemplateResourcesName => _dataTemplateResourcesName;

        public string PortLocation
        {
            get => _portLocation;
            // These setters raise no notification; Update relies on its all-properties
            // notification instead.
            set
            {
                if (_portLocation != value)
                    _portLocation = value;
            }
        }

        public string PortNumber
        {
            get => _portNumber;
            set
            {
                if (_portNumber != value)
                    _portNumber = value;
            }
        }

        /// <summary>
        /// Example: with IsExternal false and PhyAddressPort 3, Name is the internal-port text, the
        /// port text and "3" joined by single spaces.
        /// </summary>
        public string Name => $"{PortLocation} {_resourceFetcher.Fetch(ResourceKeys.PORT)} {PortNumber}";

        public string AutomationId => Name;

        public void Update(IPortModel args)
        {
            _model = args;
            PortLocation = _model.IsExternal ? _resourceFetcher.Fetch(ResourceKeys.ExternalPort) : _resourceFetcher.Fetch(ResourceKeys.InternalPort);
            PortNumber = _model.PhyAddressPort.ToString();
            // An empty property name is the data-binding convention for "all properties changed".
            // It also refreshes Name and AutomationId, which are computed from the two fields and
            // have no notification of their own.
            OnPropertyChanged(string.Empty);
        }
    }
}
