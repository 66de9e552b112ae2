/*
 * Wraps one IDiskModel as a list entry. A constructor stores the model and resource fetcher, gets
 * a properties view model from a factory delegate, and the full constructor also gets an actions
 * view model bound to the context switcher. It then derives the display name from the properties'
 * type and size plus a system label, the icon from disk type, state and usage through the resource
 * fetcher, and, in the full constructor, a controller/port automation id. Only IsSelected raises
 * change notifications afterwards.
 */
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Components.Disk;
using RstInterfaces.Utils;
using RstUtils;
using System;
using System.Linq;
using System.Text;

namespace RstViewModels.Components.Disk
{
    /// <summary>
    /// List entry for a single disk; Name, Icon and AutomationId are computed once at construction.
    /// </summary>
    public class DiskViewModel : NotifyPropertyChanged, IDiskViewModel
    {
        /// <summary>
        /// Returned by the virtual DataTemplateResourcesName, so a derived class overrides that
        /// property to use another template.
        /// </summary>
        private const string _dataTemplateResourceName = "DiskDataTemplate2";

        private bool _isSelected;
        private IDiskModel _model;
        private IResourceFetcher _resourceFetcher;

        /// <summary>
        /// This constructor checks no arguments for null and leaves Actions and AutomationId null.
        /// </summary>
        public DiskViewModel(IDiskModel model, Func<IDiskModel, IDiskPropertiesViewModel> propertiesFun, IResourceFetcher resourceFetcher)
        {
            _model = model;
            // Properties must exist before GetName runs, because the name is built from
            // Properties.Type and Properties.Size.
            Properties = propertiesFun.Invoke(model);
            _resourceFetcher = resourceFetcher;
            Name = GetName();
            Icon = GetIcon();
        }

        /// <summary>
        /// Every dependency goes through ThrowOnNull before either factory is invoked, and both
        /// factory results are checked after, so a null anywhere stops construction before any
        /// display value is built.
        /// </summary>
        public DiskViewModel(IDiskModel model, IResourceFetcher resourceFetcher, IContextSwitcher<DiskContextEnum, IDiskModel> contextSwitcher, Func<IDiskModel, IContextSwitcher<DiskContextEnum, IDiskModel>, IDiskActionsViewModel> actionsFunc, Func<IDiskModel, IDiskPropertiesViewModel> propertiesFunc)
        {
            _model = model;
            _resourceFetcher = resourceFetcher;
            _model.ThrowOnNull(nameof(_model));
            _resourceFetcher.ThrowOnNull(nameof(_resourceFetcher));
            contextSwitcher.ThrowOnNull(nameof(contextSwitcher));
            actionsFunc.ThrowOnNull(nameof(actionsFunc));
            propertiesFunc.ThrowOnNull(nameof(propertiesFunc));

            // Actions gets the context switcher so its commands can open disk screens for this
            // model.
            Actions = actionsFunc.Invoke(model, contextSwitcher);
            Properties = propertiesFunc.Invoke(model);
            Actions.ThrowOnNull(nameof(Actions));
            Properties.ThrowOnNull(nameof(Properties));

            // GetIcon reads only the model and fetcher, while GetName needs Properties, which is
            // already assigned above, so this order is safe.
            Icon = GetIcon();
            Name = GetName();
            AutomationId = GetAutomationId();
        }

        public virtual string DataTemplateResourcesName => _dataTemplateResourceName;

        /// <summary>
        /// Forwarded from the properties view model, so the properties template follows whatever
        /// that factory returned.
        /// </summary>
        public virtual string PropertiesTemplateResourcesName => Properties.PropertiesTemplateResourcesName;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Skipping equal values means a binding is notified only on a real selection
                // change.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Read from the model on every call, unlike Name, whose system label was captured at
        /// construction.
        /// </summary>
        public bool IsSystem => _model.IsSystemDisk;

        /// <summary>
        /// Icon and Name can be replaced from outside, but setting them raises no PropertyChanged.
        /// </summary>
        public object Icon { get; set; }

        public string Name { get; set; }

        public string AutomationId { get; private set; }

        public IDiskActionsViewModel Actions { get; }

        public IDiskPropertiesViewModel Properties { get; }

        public IDiskModel GetModel() => _model;

        /// <summary>
        /// Picks the icon from disk type and state: locked first, then offline, then alert, then
        /// the normal icon. Any disk type other than SATA or PCIe, or a resource lookup that fails,
        /// gives an empty string instead of an icon.
        /// </summary>
        private object GetIcon()
        {
            // Stays false for any type other than SATA or PCIe, since neither branch then runs.
            bool isIconSet = false;
            object icon = null;

            if (_model.Type == RST.Types.DiskTypeEnum.Sata)
            {
                // Locked is tested before usage, so a locked SATA disk with Miscellaneous usage
                // gets the locked icon, not the offline one.
                if (_model.State == RST.Types.DiskStateEnum.Locked)
                {
                    ( icon,  isIconSet ) = _resourceFetcher.GetAppResourceObject("SATAIconLocked");
                }

                else if (_model.State == RST.Types.DiskStateEnum.M3Locked || _model.Usage == RST.Types.DiskUsageEnum.Miscellaneous)
                {
                    ( icon,  isIconSet ) = _resourceFetcher.GetAppResourceObject("SATAIconOffline");
                }

                else if (_model.State == RST.Types.DiskStateEnum.HpaDetected || _model.State == RST.Types.DiskStateEnum.BioscmosDetected || _model.State == RST.Types.DiskStateEnum.LegacyRaidDetected)
                {
                    ( icon,  isIconSet ) = _resourceFetcher.GetAppResourceObject("SATAIconAlert");
                }

                else
                {
                    ( icon,  isIconSet ) = _resourceFetcher.GetAppResourceObject("SATAIcon");
                }
            }
            else if (_model.Type == RST.Types.DiskTypeEnum.Pcie)
            {
                // Same precedence as the SATA branch: locked, then M3Locked or Miscellaneous
                // usage, then the three detected states, then normal.
                if (_model.State == RST.Types.DiskStateEnum.Locked)
                {
                    ( icon,  isIconSet ) = _resourceFetcher.GetAppResourceObject("PCIeIconLocked");
                }

                else if (_model.State == RST.Types.DiskStateEnum.M3Locked || _model.Usage == RST.Types.DiskUsageEnum.Miscellaneous)
                {
                    ( icon,  isIconSet ) = _resourceFetcher.GetAppResourceObject("PCIeIconOffline");
                }

                else if (_model.State == RST.Types.DiskStateEnum.HpaDetected || _model.State == RST.Types.DiskStateEnum.BioscmosDetected || _model.State == RST.Types.DiskStateEnum.LegacyRaidDetected)
                {
                    ( icon,  isIconSet ) = _resourceFetcher.GetAppResourceObject("PCIeIconAlert");
                }

                else
                {
                    ( icon,  isIconSet ) = _resourceFetcher.GetAppResourceObject("PCIeIcon");
                }
            }

            // The lookup's flag decides, so an object returned with a false flag is discarded too.
            if (isIconSet == false)
            {
                return string.Empty;
            }

            return icon;
        }

        /// <summary>
        /// Example: controller 0, port 3 gives "Ctrl_0_Port_3".
        /// </summary>
        private string GetAutomationId()
        {
            return $"Ctrl_{_model.DiskAddressController}_Port_{_model.DiskAddressPort}";
        }

        private string GetName()
        {
            StringBuilder name = new StringBuilder();

            // Example: Type "SATA SSD" and Size "500 GB" give "SATA SSD (500 GB)".
            name.Append($"{Properties.Type} ({Properties.Size})");

            // A system disk gets the fetched label in parentheses, giving "SATA SSD (500 GB)
            // (label)".
            if (_model.IsSystemDisk == true)
            {
                name.Append(" (");
                name.Append(_resourceFetcher.Fetch(ResourceKeys.SystemLabel));
                name.Append(")");
            }
            return name.ToString();
        }


        /// <summary>
        /// Only Actions is disposed; Properties is left to its owner.
        /// </summary>
        public void Dispose()
        {
            // Null-conditional because the first constructor never assigns Actions.
            Actions?.Dispose();
        }
    }
}
