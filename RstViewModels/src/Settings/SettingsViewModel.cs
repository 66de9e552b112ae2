/*
 * Presents the system notification status, the app's information-window setting and the
 * automatic-rebuild-on-hot-plug option to the settings page, reading each value live from the
 * settings model. A status update from the model re-announces only NotificationStatus. Setting the
 * rebuild option disables its switch while the model applies the change asynchronously, then
 * enables it again.
 */
using System.Windows.Input;
using RstInterfaces.Settings;
using RstInterfaces.Utils;
using RstUtils;

namespace RstViewModels.Settings
{
    public class SettingsViewModel : NotifyPropertyChanged, ISettingsViewModel
    {
        private const string _dataTemplateResourceName = "SettingsTemplate";

        public string DataTemplateResourceName => _dataTemplateResourceName;

        private ISettingsModel _settingsModel;
        private IResourceFetcher _resourceFetcher;
        /// <summary>
        /// Starts true and is false only while a rebuild-on-hot-plug change is being awaited.
        /// </summary>
        private bool _isAutomaticRebuildOnHotPlugSwitchEnabled;

        public SettingsViewModel(ISettingsModel settingsModel, IResourceFetcher resourceFetcher)
        {
            _settingsModel = settingsModel;
            _resourceFetcher = resourceFetcher;
            _settingsModel.SettingsStatusUpdated += OnNotificationStatusChanged;
            IsAutomaticRebuildOnHotPlugSwitchEnabled = true;
        }

        /// <summary>
        /// Returns if notifications are enabled on system level.
        /// </summary>
        public bool? IsNotificationsStatusEnabled
        {
            get
            {
                return _settingsModel.IsNotificationStatusEnabled;
            }
        }

        public bool? IsAutomaticRebuildOnHotPlugEnabled
        {
            get
            {
                return _settingsModel.IsAutomaticRebuildOnHotPlugEnabled;
            }
            set
            {
                // The value is not stored here; the getter keeps reporting the model's value until
                // the async change completes and raises a notification.
                SetAutomaticRebuildOnHotPlugStatus(value);
            }
        }

        public bool IsAutomaticRebuildOnHotPlugAvailable
        {
            get
            {
                // Available exactly when the model reports a non-null state.
                return _settingsModel.IsAutomaticRebuildOnHotPlugEnabled != null;
            }
        }

        public bool IsAutomaticRebuildOnHotPlugSwitchEnabled
        {
            get
            {
                return _isAutomaticRebuildOnHotPlugSwitchEnabled;
            }
            set
            {
                _isAutomaticRebuildOnHotPlugSwitchEnabled = value;
                OnPropertyChanged(nameof(IsAutomaticRebuildOnHotPlugSwitchEnabled));
            }
        }

        /// <summary>
        /// Returns if notifications on system level are enabled, disabled or are N/A.
        /// </summary>
        public string NotificationStatus 
        { 
            get
            {
                // Maps null to the unsupported text, false to OFF and true to ON.
                if (IsNotificationsStatusEnabled.IsNull())
                {
                    return _resourceFetcher.Fetch(ResourceKeys.UNSUPPORTED_FEATURE);
                }
                else if (IsNotificationsStatusEnabled != null && !(bool)IsNotificationsStatusEnabled)
                {
                    return _resourceFetcher.Fetch(ResourceKeys.OFF);
                }
                else
                {
                    return _resourceFetcher.Fetch(ResourceKeys.ON);
                }
            }
        }

        /// <summary>
        /// Returns information if notifications are enabled for Rapid Storage Technology.
        /// </summary>
        public bool? IsInformationWindowEnabled
        {
            get
            {
                return _settingsModel.CheckIfInfoWindowEnabled();
            }
            set
            {
                // A null from the binding is passed to the model as false.
                _settingsModel.ChangeInfoWindowState(value == true);
                OnPropertyChanged(nameof(IsInformationWindowEnabled));
            }
        }

        /// <summary>
        /// Instance of relay command that will invoke window for turning Windows notification on.
        /// </summary>
        public ICommand OpenNotificationsSettings
        {
            get 
            { 
                // A new command is built on each get; executing it asks the model to open the
                // system notification settings.
                return new RelayCommand(
                        x =>
                    {
                        _settingsModel.OpenNotificationsSettings();
                    }, 
                    null); 
            }
        }

        private void OnNotificationStatusChanged(object sender, object e)
        {
            // IsNotificationsStatusEnabled is read live but not announced here; only the derived
            // text is.
            OnPropertyChanged(nameof(NotificationStatus));
        }

        /// <summary>
        /// async void lets the property setter start the change without waiting; a null request is
        /// treated as false.
        /// </summary>
        private async void SetAutomaticRebuildOnHotPlugStatus(bool? rebuildOnHotPlug)
        {
            IsAutomaticRebuildOnHotPlugSwitchEnabled = false;
            // Only a true result raises the change notification so bindings re-read the model; on
            // false no notification is raised.
            if (await _settingsModel.SetAutomaticRebuildOnHotPlugStatus(rebuildOnHotPlug == true))
            {
                OnPropertyChanged(nameof(IsAutomaticRebuildOnHotPlugEnabled));
            }

            // The switch is enabled again whatever the result.
            IsAutomaticRebuildOnHotPlugSwitchEnabled = true;
        }
    }
}
