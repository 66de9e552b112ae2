namespace RstViewModels.Manage {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using RstInterfaces.Components.Disk;
    using RstInterfaces.Manage;
    using RstInterfaces.Utils;
    using RstUtils;
    using RstViewModels.Common;

    /// <summary>
    /// ViewModel for a view that allows to add disks to array
    /// </summary>
    public class AddDiskToArrayViewModel : NotifyPropertyChanged, IContextWithReload {
        private const string _dataTemplateResourceName = "AddDiskToArrayTemplate";
        private readonly IAddDiskToArrayModel _model;
        private readonly IContextSwitcher _contextSwitcher;
        private readonly IResourceFetcher _resourceFetcher;
        private readonly IToast _toast;
        private readonly Func<IDiskModel, IDiskViewModel> _diskViewModelFunc;
        private bool _isCancelEnabled;
        private bool _isAddDiskToArrayEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddDiskToArrayViewModel" /> class.
        /// </summary>
        public AddDiskToArrayViewModel(IArrayModel arrayModel,
                                        Func<IArrayModel, IAddDiskToArrayModel> modelFunc,
                                        Func<IDiskModel, IDiskViewModel> diskViewModelFunc,
                                        IContextSwitcher contextSwitcher,
                                        IToast toast,
                                        IResourceFetcher resourceFetcher) {
            arrayModel.ThrowOnNull(nameof(arrayModel));
            modelFunc.ThrowOnNull(nameof(modelFunc));
            diskViewModelFunc.ThrowOnNull(nameof(diskViewModelFunc));
            contextSwitcher.ThrowOnNull(nameof(contextSwitcher));
            toast.ThrowOnNull(nameof(toast));
            resourceFetcher.ThrowOnNull(nameof(resourceFetcher));

            _contextSwitcher = contextSwitcher;
            _toast = toast;
            _resourceFetcher = resourceFetcher;

            // The model is built from the array model by the factory, so the null check on it
            // comes after the factory call.
            _model = modelFunc(arrayModel);
            _diskViewModelFunc = diskViewModelFunc;
            _model.ThrowOnNull(nameof(_model));

            // Built before the enabled flags are set, as the add flag's setter queries the model.
            AvailableDisks = SetAvailableDisks();

            // Both start enabled; the add flag may still end false if the model cannot add disks.
            IsCancelEnabled = true;
            IsAddDiskToArrayEnabled = true;
        }

        /// <summary>
        /// Gets the list of available disks that can be added to array.
        /// </summary>
        /// <value>
        /// The list of available disks.
        /// </value>
        public List<CheckableViewModel<IDiskViewModel>> AvailableDisks { get; }

        /// <summary>
        /// Gets the name of the data template resource.
        /// </summary>
        /// <value>
        /// The name of the data template resource.
        /// </value>
        public string DataTemplateResourceName => _dataTemplateResourceName;

        /// <summary>
        /// Gets or sets a value indicating whether adding disks to array is enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if adding disks to array is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsAddDiskToArrayEnabled {
            get { return _isAddDiskToArrayEnabled; }
            set {
                // The stored value is always ANDed with the model's check, so setting true can
                // still read back false.
                _isAddDiskToArrayEnabled = value && _model.CanAddDisksToArray();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether cancel is enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if cancel is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsCancelEnabled {
            get { return _isCancelEnabled; }
            set {
                _isCancelEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the add disk to array command.
        /// </summary>
        /// <value>
        /// The add disk to array command.
        /// </value>
        public ICommand AddDiskToArrayCommand =>
            new RelayCommand(AddDiskToArray, CanAddDisksToArray);

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public ICommand CancelCommand => new RelayCommand(Cancel);

        /// <summary>
        /// Gets the selection command.
        /// </summary>
        /// <value>
        /// The selection command.
        /// </value>
        public ICommand SelectionCommand => new RelayCommand(SelectionChanged);

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        public void Reload() {
            // While an add is running Cancel is disabled, so a reload then does not leave the
            // page.
            if (IsCancelEnabled) {
                _contextSwitcher.SetDefaultContext();
            }
        }

        private List<CheckableViewModel<IDiskViewModel>> SetAvailableDisks() {
            var list = new List<CheckableViewModel<IDiskViewModel>>();

            // Disks already in the array are shown checked and disabled, so they cannot be
            // unchecked; free disks start unchecked and enabled.
            list.AddRange(_model.GetModelDisks().Select(x => CreateCheckableViewModel(x, true, false)));
            list.AddRange(_model.GetAvailableDisks().Select(x => CreateCheckableViewModel(x, false, true)));

            return list;
        }

        private CheckableViewModel<IDiskViewModel> CreateCheckableViewModel(IDiskModel model, bool isChecked, bool isEnabled) {
            var diskViewModel = _diskViewModelFunc(model);
            diskViewModel.ThrowOnNull(nameof(diskViewModel));

            return new CheckableViewModel<IDiskViewModel>(diskViewModel) { IsChecked = isChecked, IsEnabled = isEnabled };
        }

        /// <summary>
        /// Async void: both flags are cleared first so the user cannot add twice or cancel
        /// mid-operation. The page always leaves afterwards, success or not.
        /// </summary>
        private async void AddDiskToArray() {
            IsAddDiskToArrayEnabled = false;
            IsCancelEnabled = false;

            var disksToAdd = GetDisksToAdd();
            var result = await _model.AddDisksToArray(disksToAdd);
            // Only the first disk is named in the toast, even when several are added; with none
            // selected the name is empty.
            SendActionToast(result, disksToAdd.FirstOrDefault()?.Model);
            Cancel();
        }

        private void SendActionToast(bool isActionSuccessful, string disks) {
            var disk = disks.IsNull() ? string.Empty : disks;
            var template = isActionSuccessful ? ResourceKeys.AddDiskToArraySucceedDescription
                                              : ResourceKeys.AddDiskToArrayFailDescription;
            var title = ResourceKeys.AddDiskToArrayTitle;

            // The template takes the disk as {0} and the array name as {1}.
            _toast.SendInfo(_resourceFetcher.Fetch(title), string.Format(_resourceFetcher.Fetch(template), disk, _model.ArrayName));
        }

        /// <summary>
        /// Counts the disks left after the model's DistinctModelDisks, so checked disks already in
        /// the array alone do not enable adding.
        /// </summary>
        private bool CanAddDisksToArray() => GetDisksToAdd().Count() > 0 && _model.CanAddDisksToArray();

        private void Cancel() {
            _contextSwitcher.SetDefaultContext();
        }

        private void SelectionChanged() {
            // The query is deferred, so it is re-run for every unchecked disk in the loop below
            // and sees the current checks.
            var selectedDisks = from x in AvailableDisks
                                where x.IsChecked == true
                                select x.Content.GetModel();

            foreach (var x in AvailableDisks) {
                if (x.IsChecked == false) {
                    // Checked disks are never re-evaluated; only unchecked ones are enabled or
                    // disabled by validity against the current selection.
                    x.IsEnabled = _model.CheckDiskValidForSelectedDisks(x.Content.GetModel(), selectedDisks);
                }
            }

            OnPropertyChanged(nameof(AddDiskToArrayCommand));
        }

        private IEnumerable<IDiskModel> GetDisksToAdd() {
            var modelDisks = from x in AvailableDisks
                             where x.IsChecked == true
                             select x.Content.GetModel();

            // All checked disks, including those already in the array, go to the model, which
            // decides what is left to add.
            return _model.DistinctModelDisks(modelDisks);
        }
    }
}
