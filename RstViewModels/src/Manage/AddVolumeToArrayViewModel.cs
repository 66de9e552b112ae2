/*
 * Drives a dialog for adding a volume to an existing RAID array. The constructor builds the
 * add-volume model from the array through the supplied factory, seeds the name with the model's
 * default and lists the model's supported RAID levels. The model validates every name change, and
 * adding is enabled only while the name is valid and the model accepts the chosen level and name.
 * Adding awaits the model, reports the outcome in a toast and returns to the default context.
 */
using RST.Types;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Manage;
using RstInterfaces.Utils;
using RstUtils;
using RstViewModels.RAID;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RstViewModels.Manage
{
    public class AddVolumeToArrayViewModel : NotifyPropertyChanged, IContextWithReload
    {
        private const string _dataTemplateResourceName = "AddVolumeToArrayTemplate";
        #region Fields
        private readonly IAddVolumeToArrayModel _model;
        private readonly IContextSwitcher _contextSwitcher;
        private readonly IResourceFetcher _resourceFetcher;
        private readonly IToast _toast;
        private bool _isCancelEnabled;
        /// <summary>
        /// Backing flag only; the exposed IsAddVolumeEnabled also requires a valid name and the
        /// model's approval.
        /// </summary>
        private bool _isAddVolumeEnabled;
        private string _name;
        /// <summary>
        /// Null until the user picks a RAID entry through RaidSelectedCommand, and passed as is to
        /// the model's checks and add call.
        /// </summary>
        private RaidLevelEnum? _selectedRaidLevel;
        #endregion
        #region Constructor
        public AddVolumeToArrayViewModel(Func<IArrayModel, IAddVolumeToArrayModel> modelFunc, IArrayModel arrayModel, IContextSwitcher contextSwitcher, IToast toast, IResourceFetcher resourceFetcher)
        {
            modelFunc.ThrowOnNull(nameof(modelFunc));
            arrayModel.ThrowOnNull(nameof(arrayModel));
            contextSwitcher.ThrowOnNull(nameof(contextSwitcher));
            toast.ThrowOnNull(nameof(toast));
            resourceFetcher.ThrowOnNull(nameof(resourceFetcher));
            _model = modelFunc.Invoke(arrayModel);
            _model.ThrowOnNull(nameof(_model));
            _contextSwitcher = contextSwitcher;
            _resourceFetcher = resourceFetcher;
            _toast = toast;
            // _model must be assigned first because the Name setter calls _model.CheckVolumeName;
            // if the default name is null the setter sees no change, so no validation runs and
            // NameHasError stays false.
            SetDefaultName();
            AvailableRaids = GetRaidViewModels();
            IsCancelEnabled = true;
            IsAddVolumeEnabled = true;
        }
        #endregion
        #region Properties
        public string DataTemplateResourceName => _dataTemplateResourceName;

        public bool IsAddVolumeEnabled
        {
            // Recomputed on every read, so the view only sees a new value when a notification is
            // raised, such as the all-properties one from ChangeName.
            get { return _isAddVolumeEnabled && !NameHasError && _model.CanVolumeBeAdded(_selectedRaidLevel, Name); }
            set
            {
                // No equality check: setting true again still notifies, which lets SelectRaid make
                // the view re-query the model with the new level.
                _isAddVolumeEnabled = value;
                OnPropertyChanged(nameof(IsAddVolumeEnabled));
            }
        }
        public bool IsCancelEnabled
        {
            get { return _isCancelEnabled; }
            set
            {
                if (_isCancelEnabled != value)
                {
                    _isCancelEnabled = value;
                    OnPropertyChanged(nameof(IsCancelEnabled));
                }
            }
        }
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    ChangeName(_name);
                    OnPropertyChanged(nameof(Name));
                }
            }
        }
        public string ModelName => _model.ArrayName.IsNotNull() ? _model.ArrayName : string.Empty;
        public string ErrorMessage { get; private set; }
        public bool NameHasError { get; private set; }
        #endregion
        #region Command properties
        public System.Windows.Input.ICommand AddVolumeToArrayCommand => new RelayCommand(AddVolumeToArray);
        public System.Windows.Input.ICommand CancelCommand => new RelayCommand(Cancel);
        public System.Windows.Input.ICommand RaidSelectedCommand => new RelayCommand(x => { SelectRaid(x as RAIDInfoViewModel); });
        #endregion
        #region Collection properties
        public IEnumerable<RAIDInfoViewModel> AvailableRaids { get; set; }
        #endregion
        #region IContextWithReload implementation
        public void Reload()
        {
            // Cancel is disabled while an add is awaiting the model, so a reload at that point
            // leaves the dialog in place.
            if (IsCancelEnabled)
                _contextSwitcher.SetDefaultContext();
        }
        #endregion
        #region Private methods
        private async void AddVolumeToArray()
        {
            // Writes the backing field directly and notifies by hand, disabling the button before
            // the await so a second add cannot start while cancelling is also blocked.
            _isAddVolumeEnabled = false;
            IsCancelEnabled = false;
            OnPropertyChanged(nameof(IsAddVolumeEnabled));
            string volumeName = Name.IsNotNull() ? Name : string.Empty;
            var isVolumeAdded = await _model.AddVolumeToArray(_selectedRaidLevel, volumeName);
            SendActionToast(isVolumeAdded, volumeName);
            Cancel();
        }
        private void SendActionToast(bool isActionSuccessful, string volumeName)
        {
            var actionResult = isActionSuccessful ? ResourceKeys.SUCCESFULL_VOLUME_ADD : ResourceKeys.UNSUCCESFULL_VOLUME_ADD;
            var toastType = ResourceKeys.VOLUME_ADD;
            // The fetched result text is a format string receiving the volume name and the array
            // name, the latter empty when the model reports none.
            _toast.SendInfo(_resourceFetcher.Fetch(toastType), string.Format(_resourceFetcher.Fetch(actionResult), volumeName, ModelName));
        }
        private void Cancel()
        {
            _contextSwitcher.SetDefaultContext();
        }
        private IEnumerable<RAIDInfoViewModel> GetRaidViewModels()
        {
            // ToList builds the entries once, so the same RAIDInfoViewModel instances are returned
            // on every read of AvailableRaids.
            return _model.GetSupportedRaidLevels().Select(raidLevel => new RAIDInfoViewModel(raidLevel, _resourceFetcher) { IsEnabled = true }).ToList();
        }
        private void SetDefaultName()
        {
            Name = _model.GetVolumeDefaultName();
        }
        private void ChangeName(string name)
        {
            var (nameCorrect, error) = _model.CheckVolumeName(name);
            ErrorMessage = error;
            NameHasError = !nameCorrect;
            // An empty property name tells bindings that every property changed, so ErrorMessage,
            // NameHasError and IsAddVolumeEnabled refresh together.
            OnPropertyChanged(string.Empty);
        }
        private void SelectRaid(RAIDInfoViewModel raidInfo)
        {
            // A null parameter, or one that is not a RAIDInfoViewModel and so becomes null through
            // the cast, is ignored.
            if (raidInfo.IsNotNull())
            {
                _selectedRaidLevel = raidInfo.RaidLevel;
                IsAddVolumeEnabled = true;
            }
        }
        #endregion
    }
}
