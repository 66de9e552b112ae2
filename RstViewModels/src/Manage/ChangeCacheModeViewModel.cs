/*
 * Drives a dialog for changing a volume's cache policy. The constructor offers four policies as
 * radio entries, checks the volume's current one and enables write-back only when Windows flushing
 * is reported as disabled. Choosing an entry updates the selected policy, with its description and
 * warning, and enables the change button only when it differs from the current policy. Changing
 * awaits the model, reports the result in a toast and returns to the default context, which Cancel
 * and Reload also do.
 */
using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Utils;
using RstUtils;
using RstViewModels.Common;
using System.Collections.Generic;

namespace RstViewModels.Manage
{
    public class ChangeCacheModeViewModel : NotifyPropertyChanged, IContextWithReload
    {
        private const string _dataTemplateResourceName = "ChangeCacheModeTemplate";

        public ChangeCacheModeViewModel(IVolumeModel model, IContextSwitcher contextSwitcher, IRefreshAction refreshAction, IResourceFetcher resourceFetcher, IToast toast)
        {
            // _model is assigned first because IsWindowsFlushingDisabled, read in the loop below,
            // goes through Model.
            _model = model;
            _contextSwitcher = contextSwitcher;
            // Starts at the current policy, so the description and warning match the checked entry
            // before any selection is made.
            _selectedCachePolicy = model.CachePolicy;
            _refreshAction = refreshAction;
            _resourceFetcher = resourceFetcher;
            _toast = toast;
            IsCancelEnable = true;
            CacheModeTypes = new List<CheckableViewModel<VolumeCachePolicyEnum>>
            {
                new CheckableViewModel<VolumeCachePolicyEnum>(VolumeCachePolicyEnum.WriteBack),
                new CheckableViewModel<VolumeCachePolicyEnum>(VolumeCachePolicyEnum.WriteThrough),
                new CheckableViewModel<VolumeCachePolicyEnum>(VolumeCachePolicyEnum.OptimizedWriteThrough),
                new CheckableViewModel<VolumeCachePolicyEnum>(VolumeCachePolicyEnum.Off)
            };
            foreach (var x in CacheModeTypes)
            {
                x.IsChecked = x.Content == model.CachePolicy;
                // Entries other than WriteBack are always enabled; WriteBack is enabled only when
                // WindowsFlushingEnabled compares equal to false, yet it is still checked when it
                // is already the current policy.
                x.IsEnabled = x.Content != VolumeCachePolicyEnum.WriteBack || IsWindowsFlushingDisabled;
            }
        }

        #region Properties
        public string DataTemplateResourceName => _dataTemplateResourceName;
        public List<CheckableViewModel<VolumeCachePolicyEnum>> CacheModeTypes { get; }
        public IVolumeModel Model
        {
            get
            {
                return _model;
            }

            private set
            {
                if (_model != value)
                {
                    _model = value;
                    OnPropertyChanged(nameof(Model));
                }
            }
        }
        public bool IsWindowsFlushingDisabled => Model.WindowsFlushingEnabled == false; 
        #endregion
        #region Command properties
        public System.Windows.Input.ICommand RadioButtonChangedCommand => new RelayCommand(x => { RadioSelectionChanged(x as CheckableViewModel<VolumeCachePolicyEnum>); });
        #endregion

        #region Property changed notifiers
        /// <summary>
        /// Has no notification of its own; it reaches the view through the all-properties
        /// notifications raised by SelectedCachePolicy and SetCacheMode.
        /// </summary>
        public bool IsChangeModeButtonEnable { get; private set; }
        public bool IsWriteBackWarningActive => SelectedCachePolicy == VolumeCachePolicyEnum.WriteBack;
        public string CacheModeDescription
        {
            get
            {
                switch (SelectedCachePolicy)
                {
                    case VolumeCachePolicyEnum.Off:
                        return _resourceFetcher.Fetch(ResourceKeys.CACHE_MODE_1_DESCRIPTION);
                    case VolumeCachePolicyEnum.OptimizedWriteThrough:
                        return _resourceFetcher.Fetch(ResourceKeys.CACHE_MODE_2_DESCRIPTION);
                    case VolumeCachePolicyEnum.WriteBack:
                        return _resourceFetcher.Fetch(ResourceKeys.CACHE_MODE_3_DESCRIPTION);
                    case VolumeCachePolicyEnum.WriteThrough:
                        return _resourceFetcher.Fetch(ResourceKeys.CACHE_MODE_4_DESCRIPTION);
                    // Policies outside the four handled cases yield an empty description.
                    default:
                        return string.Empty;
                }
            }
        }
        #endregion
        #region Command properties
        public System.Windows.Input.ICommand ChangeCacheModeCommand => new RelayCommand(SetCacheMode);
        public System.Windows.Input.ICommand CancelCommand => new RelayCommand(Cancel);
        #endregion
        #region Property changed notifiers
        public bool IsCancelEnable { get; private set; }
        #endregion

        #region Private methods
        private void RadioSelectionChanged(CheckableViewModel<VolumeCachePolicyEnum> policySelected)
        {
            // Set before SelectedCachePolicy so the notification raised there carries the new
            // value; re-selecting the volume's current policy disables the button again.
            IsChangeModeButtonEnable = policySelected.Content != Model.CachePolicy;
            SelectedCachePolicy = policySelected.Content;
        }
        private VolumeCachePolicyEnum SelectedCachePolicy
        {
            get { return _selectedCachePolicy; }
            set
            {
                if (_selectedCachePolicy != value)
                {
                    _selectedCachePolicy = value;
                    // The empty name refreshes every bound property, including
                    // CacheModeDescription, IsWriteBackWarningActive and IsChangeModeButtonEnable.
                    OnPropertyChanged(string.Empty);
                }
            }
        }
        #endregion
        #region IContextWithReload implementation
        public void Reload()
        {
            // IsCancelEnable turns false during SetCacheMode, so a reload while the change is
            // pending keeps the dialog open.
            if (IsCancelEnable)
                _contextSwitcher.SetDefaultContext();
        }
        #endregion

        #region Fields
        private IVolumeModel _model;
        private IContextSwitcher _contextSwitcher;
        private VolumeCachePolicyEnum _selectedCachePolicy;
        private IRefreshAction _refreshAction;
        private IResourceFetcher _resourceFetcher;
        private IToast _toast;
        #endregion
        private async void SetCacheMode()
        {
            // Both buttons are disabled before the await so the change cannot be resubmitted or
            // cancelled midway.
            IsCancelEnable = false;
            IsChangeModeButtonEnable = false;
            OnPropertyChanged(string.Empty);
            var succeeded = await Model.SetCachePolicy(SelectedCachePolicy);
            SendActionToast(succeeded);
            Cancel();
        }
        private void Cancel()
        {
            _contextSwitcher.SetDefaultContext();
        }
        private void SendActionToast(bool isSuccessful)
        {
            var volumeModified = _resourceFetcher.Fetch(ResourceKeys.VOLUME_MODIFIED);
            // Item2 of each tuple is the display string for the policy; the current one is read
            // from the model after the awaited change.
            var currentPolicy = _resourceFetcher.TryGetEnumString(_model.CachePolicy).Item2;
            var futurePolicy = _resourceFetcher.TryGetEnumString(SelectedCachePolicy).Item2;
            // The success message is formatted with both the current and the selected policy,
            // while the failure message receives only the current one.
            var message = isSuccessful ? string.Format(_resourceFetcher.Fetch(ResourceKeys.SUCCESFULL_STATUS_CHANGE_INFO), currentPolicy, futurePolicy)
                : string.Format(_resourceFetcher.Fetch(ResourceKeys.UNSUCCESFULL_STATUS_CHANGE_INFO), currentPolicy);
            _toast.SendInfo(volumeModified,message);
        }
    }
}
