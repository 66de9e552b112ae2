/*
 * Drives the confirmation step of RAID volume creation. It shows the proposed volume and a text
 * list of its disks, and once the delete-data box is ticked it creates the volume, then optionally
 * enables write-back cache and initializes parity, sending a toast after each operation. The
 * constructor builds the confirmation model from the chosen configuration and actions, subscribes
 * to its refresh event and fills the display state once. While CreateVolume runs, a flag makes
 * RefreshRaised ignore refreshes. Both the finished creation and an outside refresh end in
 * SetDefaultContext, which unsubscribes, disposes the model and resets the RAID context switcher.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using RST.Types;
using RstInterfaces.Base;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components.Disk;
using RstInterfaces.Exceptions;
using RstInterfaces.RAID;
using RstUtils;
using RstInterfaces.Utils;
using RstViewModels.Components.Disk;
using RstInterfaces.Components;

namespace RstViewModels.RAID
{
    public class RAIDConfirmationViewModel : NotifyPropertyChanged, IRAIDContext
    {
        private IContextSwitcher<RAIDContextEnum, IRAIDDataModel> _contextSwitcher;
        private IRAIDDataModel _config;
        private IEventAsyncAwaiter _eventAwaiter;
        private bool _isProgressVisible;
        /// <summary>
        /// True only while CreateVolume runs, so refreshes arriving during volume creation do not
        /// dispose the model mid-operation.
        /// </summary>
        private bool _isRefreshTriggered;
        /// <summary>
        /// Cleared when creation starts and never set back; it disables both commands so neither
        /// Back nor a second creation can run during the operation.
        /// </summary>
        private bool _isEnabled;
        private bool _deleteDataChecked;
        /// <summary>
        /// Built once by SetProposedConfiguration; it starts null, and appending to a null string
        /// yields just the appended text.
        /// </summary>
        private string _diskModelNames;
        private IRAIDConfirmationModel _confirmationModel;
        private ProposedConfigurationViewModel _proposedArrayViewModel;
        private IResourceFetcher _resourceFetcher;
        private IToast _toast;
        private IMainContextSwitcher _mainContextSwitcher;

        public RAIDConfirmationViewModel(
            IContextSwitcher<RAIDContextEnum, IRAIDDataModel> contextSwitcher,
            IMainContextSwitcher mainContextSwitcher,
            IRAIDDataModel config,
            IRAIDActions actions,
            IRefreshAction refreshActions,
            Func<IRAIDDataModel, IRAIDActions, IRAIDConfirmationModel> modelCreationFunc,
            IEventAsyncAwaiter eventAwaiter,
            IToast toast,
            IResourceFetcher resourceFetcher)
        {
            _config = config;
            _contextSwitcher = contextSwitcher;
            _eventAwaiter = eventAwaiter;
            _toast = toast;
            _isEnabled = true;
            _isProgressVisible = false;
            _resourceFetcher = resourceFetcher;
            // The model is created and owned here; SetDefaultContext later unsubscribes from it
            // and disposes it.
            _confirmationModel = modelCreationFunc(config, actions);
            _confirmationModel.RefreshRaised += RefreshRaised;
            _isRefreshTriggered = false;
            _mainContextSwitcher = mainContextSwitcher;
            // Must come after _config and _resourceFetcher are assigned, because it reads both to
            // build the display data.
            SetProposedConfiguration();
        }

        public RAIDContextEnum Context
        {
            get { return RAIDContextEnum.Confirmation; }
        }

        public string DataTemplateResourceName
        {
            get 
            { 
                return "RAIDConfirmationTemplate";
            }
        }

        public ICommand BackCommand
        {
            get
            {
                // A new command is returned on every get, so raising PropertyChanged for
                // BackCommand makes bindings fetch a command whose enablement reflects the current
                // _isEnabled.
                return new RelayCommand(
                    Back,
                    () => _isEnabled);
            }
        }

        public ICommand CreateVolumeCommand
        {
            get
            {
                return new RelayCommand(
                    CreateVolume,
                    CanCreateVolume);
            }
        }

        public string DiskModelNames
        {
            get 
            {
                return _diskModelNames;
            }
        }

        public bool DeleteDataChecked
        {
            get
            {
                return _deleteDataChecked;
            }
            set
            {
                _deleteDataChecked = value;
                OnPropertyChanged(nameof(DeleteDataChecked));
                // CreateVolumeCommand depends on this flag through CanCreateVolume, so it is
                // re-announced to give bindings a command with fresh enablement.
                OnPropertyChanged(nameof(CreateVolumeCommand));
            }
        }

        public bool IsProgressVisible
        {
            get 
            {
                return _isProgressVisible;
            }
            set
            {
                // Notifies only on an actual change of value.
                if (_isProgressVisible != value)
                {
                    _isProgressVisible = value;
                    OnPropertyChanged(nameof(IsProgressVisible));
                }
            }
        }

        public ProposedConfigurationViewModel ProposedArrayViewModel
        {
            get
            {
                return _proposedArrayViewModel;
            }
        }

        private void Back()
        {
            _contextSwitcher.SwitchContext(RAIDContextEnum.ChooseVolumeProperties, _config);
        }

        private bool CanCreateVolume()
        {
            // All three must hold: the model allows creation, no creation is in progress, and the
            // user has confirmed data deletion.
            return _confirmationModel.CanCreateVolume() && _isEnabled && DeleteDataChecked;
        }

        private async void CreateVolume()
        {
            IsProgressVisible = true;
            // Set before the first await so refreshes raised by the operation itself do not reach
            // SetDefaultContext and dispose the model.
            _isRefreshTriggered = true;
            _isEnabled = false;
            // Re-announcing both commands makes the UI fetch new ones whose checks now see
            // _isEnabled as false.
            OnPropertyChanged(nameof(BackCommand));
            OnPropertyChanged(nameof(CreateVolumeCommand));
            var (result, model) = await _confirmationModel.CreateVolume();
            // Sent for success and failure alike; on failure the configured name is shown, because
            // the returned model may not describe a created volume.
            SendCreateVolumeToast(result, model);

            // Follow-up steps run only after a successful creation, and each runs only when its
            // option equals true.
            if (result)
            {
                if (_config.EnableWriteBackCache == true)
                {
                    // Read from the creation result before SetWriteBackCache, so the toast can
                    // show the policy before and after the change.
                    var oldCachePolicy = model.CachePolicy;
                    var (cacheResult, cacheResultModel) = await _confirmationModel.SetWriteBackCache();
                    SendWriteBackCacheToast(cacheResult, cacheResultModel, oldCachePolicy);
                }

                if (_config.InitializeParity == true)
                {
                    var (parityResult, parityResultModel) = await _confirmationModel.InitializeParity();
                    SendInitializeVolumeToast(parityResult, parityResultModel);
                }
            }

            // Whatever the outcome, the flag is cleared, the model is disposed and the main view
            // switches to the RAID page.
            _isRefreshTriggered = false;
            SetDefaultContext();
            _mainContextSwitcher.SwitchMainContext(MainContextEnum.RAID);
        }

        private void SetProposedConfiguration()
        {
            // A lazy query: enumerating it again below creates a second set of DiskViewModel
            // objects, separate from the ones placed in SelectedDisks.
            var diskModels = _config.SelectedDisks.Select(x => new DiskViewModel(
                x,
                y => new DiskPropertiesViewModel(y, _resourceFetcher, null),
                _resourceFetcher));

            var proposedArrayViewModel = new ProposedConfigurationViewModel()
            {
                Name = _config.VolumeName,
                Type = _resourceFetcher.GetEnumString(_config.RaidLevel),
                SelectedDisks = new ObservableCollection<IDiskViewModel>(diskModels)
            };

            _proposedArrayViewModel = proposedArrayViewModel;

            StringBuilder diskStringBuilder = new StringBuilder();
            // The list text starts with a column header line, followed by one line per disk.
            diskStringBuilder.AppendLine(_resourceFetcher.Fetch(ResourceKeys.VOLUME_DISKS_COLUMN_HEADERS));

            // The preservation disk is left out of the text list but stays in SelectedDisks.
            foreach (var diskViewModel in diskModels.Where(d => d.GetModel().Id != _config.PreservationDisk?.Id))
            {
                diskStringBuilder.AppendLine(GetDiskName(diskViewModel));
            }

            // Runs once per instance, so this appends to a null field and the result is just the
            // built text.
            _diskModelNames += diskStringBuilder.ToString();
        }

        /// <summary>
        /// Handles refreshes from the model: outside a running creation, any refresh abandons this
        /// step and returns to the default context.
        /// </summary>
        private void RefreshRaised(object sender, EventArgs e)
        {
            if (!_isRefreshTriggered)
            {
                SetDefaultContext();
            }
        }

        private void SetDefaultContext()
        {
            // Unsubscribing before Dispose keeps further refresh events from reaching this handler
            // after the model is released.
            _confirmationModel.RefreshRaised -= RefreshRaised;

            _confirmationModel.Dispose();
            _contextSwitcher.SetDefaultContext();
        }

        private void SendCreateVolumeToast(bool isSuccessful, IVolumeModel model)
        {
            var toastTitle = _resourceFetcher.Fetch(ResourceKeys.RAID);
            var toastBody = isSuccessful
                ? string.Format(_resourceFetcher.Fetch(ResourceKeys.VOLUME_CREATE_INFO_TOAST_SUCCESS), model.Name)
                : string.Format(_resourceFetcher.Fetch(ResourceKeys.VOLUME_CREATE_INFO_TOAST_FAILURE), _config.VolumeName);

            _toast.SendInfo(toastTitle, toastBody);
        }

        private void SendWriteBackCacheToast(bool isSuccessful, IVolumeModel model, VolumeCachePolicyEnum oldCachePolicy)
        {
            var toastTitle = _resourceFetcher.Fetch(ResourceKeys.CacheHeader);
            // Only Item2 of each returned tuple is used as display text.
            string valueFrom = _resourceFetcher.TryGetEnumString(oldCachePolicy).Item2;
            string valueTo = _resourceFetcher.TryGetEnumString(model.CachePolicy).Item2;
            // Success shows the old and new policy; failure shows only the old one.
            var toastBody = isSuccessful
                ? string.Format(_resourceFetcher.Fetch(ResourceKeys.CACHE_CHANGE_INFO_TOAST_SUCCESS), valueFrom, valueTo)
                : string.Format(_resourceFetcher.Fetch(ResourceKeys.CACHE_CHANGE_INFO_TOAST_FAILURE), valueFrom);

            _toast.SendInfo(toastTitle, toastBody);
        }

        private void SendInitializeVolumeToast(bool isSuccessful, IVolumeModel model)
        {
            var toastTitle = _resourceFetcher.Fetch(ResourceKeys.INITIALIZE);
            // Unlike the creation toast, both branches use the model's name.
            var toastBody = isSuccessful
                ? string.Format(_resourceFetcher.Fetch(ResourceKeys.VOLUME_INITIALIZE_INFO_TOAST_SUCCESS), model.Name)
                : string.Format(_resourceFetcher.Fetch(ResourceKeys.VOLUME_INITIALIZE_INFO_TOAST_FAILURE), model.Name);

            _toast.SendInfo(toastTitle, toastBody);
        }

        /// <summary>
        /// Builds one list line in the form "&lt;type&gt; &lt;port word&gt; &lt;address&gt;
        /// (&lt;size&gt;) " followed by "(&lt;system disk text&gt;)" when the disk is the system
        /// disk.
        /// </summary>
        private string GetDiskName(IDiskViewModel model)
        {
            StringBuilder diskNameStringBuilder = new StringBuilder();
            diskNameStringBuilder.Append(_resourceFetcher.GetEnumString(model.GetModel().Type));
            diskNameStringBuilder.Append(" " + _resourceFetcher.Fetch(ResourceKeys.PORT) + " ");
            diskNameStringBuilder.Append(model.Properties.DiskAddressString);
            diskNameStringBuilder.Append(" (");
            diskNameStringBuilder.Append(model.Properties.Size);
            diskNameStringBuilder.Append(") ");

            if (model.GetModel().IsSystemDisk)
            {
                diskNameStringBuilder.Append("(");
                diskNameStringBuilder.Append(_resourceFetcher.Fetch(ResourceKeys.SYSTEM_DISK));
                diskNameStringBuilder.Append(")");
            }

            return diskNameStringBuilder.ToString();
        }
    }
}
