/*
 * Drives the dialog that moves an existing volume to another RAID level, and can also rename it
 * and add disks. The constructor finds the volume's array and controller through the two creation
 * functions. It builds the disk list with the array's own disks first, checked and locked. It then
 * offers only the migrations that the controller supports and the migration verifier accepts, and
 * preselects the first. Every change of RAID level or disk selection reruns the same steps: choose
 * a stripe size, rebuild the proposed-configuration summary, enable or disable the unchecked
 * disks, and refresh all bindings. The change command renames the volume if needed, checks the
 * rules again, submits the migration, shows a toast and returns to the default context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Autofac.Features.AttributeFilters;
using RST.Types;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Components.Disk;
using RstInterfaces.Exceptions;
using RstInterfaces.Utils;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using RstViewModels.Components;
using RstViewModels.Components.Disk;
using RstViewModels.RAID;
using DiskViewModel = RstViewModels.Components.Disk.DiskViewModel;

namespace RstViewModels.Manage
{
    internal class ChangeRaidTypeViewModel : NotifyPropertyChanged, IContextWithReload
    {
        private const string _dataTemplateResourceName = "ChangeRaidTypeTemplate";
        private IVolumeModel _model;
        private Func<IEnumerable<IControllerModel>> _controllersCreationFunc;
        /// <summary>
        /// Called at construction and again after a rename in GetNewVolumeModel, so each call
        /// yields the arrays as they are at that moment.
        /// </summary>
        private Func<IEnumerable<IArrayModel>> _arraysCreationFunc;
        private IContextSwitcher _contextSwitcher;
        private IVerifier<(IVolumeModel, RaidLevelEnum)> _raidLevelMigrationVerifier;
        private IVerifier<IDiskModel> _diskForRaidVerifier;
        private IVerifier<(IDiskModel, IEnumerable<IDiskModel>)> _diskCompatibilityWithDiskSet;

        private IControllerModel _controllerModel;
        private IEnumerable<StripSizeEnum> _availableStripSizes = Enumerable.Empty<StripSizeEnum>();
        private List<RAIDInfoViewModel> _availableRaids;
        private string _volumeName;
        private RAIDInfoViewModel _selectedRaidInfo;
        private StripSizeEnum _selectedStripSize;
        /// <summary>
        /// The disks of the volume's array come first, checked and disabled; the rest are the
        /// controller's disks that the add-to-array verifier accepted, left unchecked.
        /// </summary>
        private List<RAIDDiskViewModel> _availableDisks;
        private Components.Array.ArrayViewModel _proposedArrayViewModel;
        private IExceptionRaiser<HsaExceptionBase> _exceptionRaiser;
        private IResourceFetcher _resourceFetcher;
        private bool _isChangeRaidEnabled;
        private IToast _toast;
        private ProposedConfigurationViewModel _propConfig;

        public ChangeRaidTypeViewModel(
            IVolumeModel model,
            IContextSwitcher contextSwitcher,
            Func<IEnumerable<IControllerModel>> controllersCreationFunc,
            Func<IEnumerable<IArrayModel>> arraysCreationFunc,
            [KeyFilter(VerifiersEnum.RaidLevelMigration)] IVerifier<(IVolumeModel, RaidLevelEnum)> raidLevelMigrationVerifier,
            [KeyFilter(VerifiersEnum.Name)] IVerifier<string> nameVerifier,
            [KeyFilter(VerifiersEnum.DiskAddToArray)] IVerifier<(IArrayModel, IDiskModel)> diskAddToArrayVerifier,
            [KeyFilter(VerifiersEnum.DiskForRaid)] IVerifier<IDiskModel> diskForRaidVerifier,
            [KeyFilter(VerifiersEnum.DiskCompabilityWithRaidDisk)] IVerifier<(IDiskModel model, IEnumerable<IDiskModel> diskSet)> diskCompatibilityWithDiskSet,
            IExceptionRaiser<HsaExceptionBase> exceptionRaiser,
            IResourceFetcher resourceFetcher,
            IToast toast)
        {
            _model = model;
            _contextSwitcher = contextSwitcher;
            _raidLevelMigrationVerifier = raidLevelMigrationVerifier;
            _diskForRaidVerifier = diskForRaidVerifier;
            _toast = toast;

            _isChangeRaidEnabled = true;
            IsCancelEnabled = true;
            NameVerifier = nameVerifier;
            _diskCompatibilityWithDiskSet = diskCompatibilityWithDiskSet;
            _controllersCreationFunc = controllersCreationFunc;
            _arraysCreationFunc = arraysCreationFunc;
            _exceptionRaiser = exceptionRaiser;
            _resourceFetcher = resourceFetcher;
            // The order matters: SetPossibleRaids needs the controller found here, and
            // SetProposedConfiguration and CheckStripSizeSupport read SelectedRaidInfo, so they
            // must run after SetInitialRaidLevel.
            SetControllerModelAndDisks(_model, diskAddToArrayVerifier);
            _volumeName = _model.Name;
            _proposedArrayViewModel = new Components.Array.ArrayViewModel();
            SetPossibleRaids();
            SetInitialRaidLevel();
            SetProposedConfiguration();
            CheckStripSizeSupport();
        }

        public IVolumeModel Model
        {
            get => _model;
            private set
            {
                if (_model != value)
                {
                    _model = value;
                    OnPropertyChanged(nameof(Model));
                }
            }
        }

        public string VolumeName
        {
            get => _volumeName;
            set
            {
                if (_volumeName != value)
                {
                    _volumeName = value;
                    // Validation runs on every edit, but the name is stored even when validation
                    // fails; the summary is rebuilt so that it shows the new name at once.
                    NameVerifier.Validate(_volumeName);
                    SetProposedConfiguration();
                    OnPropertyChanged(nameof(VolumeName));
                }
            }
        }

        public RAIDInfoViewModel SelectedRaidInfo
        {
            get => _selectedRaidInfo;
            set
            {
                if (_selectedRaidInfo != value)
                {
                    _selectedRaidInfo = value;
                    OnPropertyChanged(nameof(SelectedRaidInfo));
                }
            }
        }

        public StripSizeEnum SelectedStripSize
        {
            get => _selectedStripSize;
            set
            {
                if (_selectedStripSize != value)
                {
                    _selectedStripSize = value;
                    OnPropertyChanged(nameof(SelectedStripSize));
                }
            }
        }

        public IEnumerable<StripSizeEnum> AvailableStripSizes
        {
            get => _availableStripSizes;
            set
            {
                if (_availableStripSizes != value)
                {
                    _availableStripSizes = value;
                    OnPropertyChanged(nameof(AvailableStripSizes));
                }
            }
        }

        public IEnumerable<RAIDInfoViewModel> AvailableRaids { get => _availableRaids; }

        public IEnumerable<RAIDDiskViewModel> AvailableDisks => _availableDisks;

        public IVerifier<string> NameVerifier { get; }

        public Components.Array.ArrayViewModel ProposedArrayViewModel
        {
            get => _proposedArrayViewModel;
            set
            {
                if (_proposedArrayViewModel != value)
                {
                    _proposedArrayViewModel = value;
                    OnPropertyChanged(nameof(ProposedArrayViewModel));
                }
            }
        }

        /// <summary>
        /// Each get returns a new RelayCommand, and the parameter is cast with as, so an argument
        /// of any other type arrives as null.
        /// </summary>
        public ICommand RaidSelectedCommand => new RelayCommand(x => RaidSelectedChanged(x as RAIDInfoViewModel));

        /// <summary>
        /// CanChangeRaidType also serves as the can-execute check, so the button follows the
        /// checked-disk count and the migration verifier.
        /// </summary>
        public ICommand ChangeRaidTypeCommand => new RelayCommand(ChangeRaidTypeAsync, CanChangeRaidType);

        public ICommand SelectionCommand => new RelayCommand(x => DiskSelectionChanged(x as RAIDDiskViewModel));

        public ICommand CancelCommand => new RelayCommand(Cancel);

        public string DataTemplateResourceName => _dataTemplateResourceName;

        public bool IsStripSizeSupported { get; private set; }

        public bool IsCancelEnabled { get; private set; }

        public bool IsChangeRaidEnabled
        {
            get => _isChangeRaidEnabled;
            // The non-short-circuit & evaluates CanChangeRaidType on every set; assigning true
            // still gives false when the current selection cannot be migrated.
            private set => _isChangeRaidEnabled = CanChangeRaidType() & value;
        }

        public ProposedConfigurationViewModel ProposedConfiguration
        {
            get => _propConfig;
            set
            {
                _propConfig = value;
                OnPropertyChanged(nameof(ProposedConfiguration));
            }
        }

        /// <summary>
        /// Does nothing while an operation is running (cancel disabled), so a reload does not leave
        /// the dialog before the migration finishes.
        /// </summary>
        public void Reload()
        {
            if (IsCancelEnabled)
            {
                _contextSwitcher.SetDefaultContext();
            }
        }

        private void Cancel()
        {
            _contextSwitcher.SetDefaultContext();
        }

        /// <summary>
        /// Example: with two disks already in the array and one more checked, three disks are
        /// counted against the controller's minimum and maximum for the selected level. The
        /// migration verifier is consulted only when the volume allows a change and that count is
        /// in range.
        /// </summary>
        private bool CanChangeRaidType()
        {
            var minDisks = _controllerModel.GetMinimumDiskAmount(SelectedRaidInfo.RaidLevel);
            var maxDisks = _controllerModel.GetMaximumDiskAmount(SelectedRaidInfo.RaidLevel);
            if (_model.CanChangeRaidType())
            {
                if (_availableDisks.Where(x => x.IsChecked == true).Count().InRange(minDisks, maxDisks))
                {
                    return _raidLevelMigrationVerifier.Validate((_model, SelectedRaidInfo.RaidLevel));
                }
            }

            return false;
        }

        private async void ChangeRaidTypeAsync()
        {
            // Both flags are cleared first, and all bindings are refreshed (an empty property
            // name), so the user cannot cancel or resubmit while the awaits run.
            IsCancelEnabled = false;
            IsChangeRaidEnabled = false;
            OnPropertyChanged(string.Empty);
            // The array id is captured before renaming because the renamed volume is looked up
            // again by this id and its new name.
            var arrayId = _model.ArrayId;
            if (VolumeName != _model.Name && _model.CanRename())
            {
                if (await _model.Rename(VolumeName))
                {
                    _model = GetNewVolumeModel(arrayId);
                }
            }

            // Checked again against the model that was reloaded after a rename.
            if (CanChangeRaidType())
            {
                // Only checked disks that are still enabled are sent, which leaves out the array's
                // existing disks because those were created disabled.
                var diskToChangeTo = _availableDisks.Where(x => x.IsChecked == true && x.IsEnabled).Select(y => y.GetDiskModel());

                bool changeRaidResult = await _model.ChangeRaidType(_selectedStripSize, SelectedRaidInfo.RaidLevel, 0ul, diskToChangeTo);
                SendActionToast(changeRaidResult);
            }

            // The dialog returns to the default context whatever the outcome of the rename or the
            // migration.
            Cancel();
        }

        /// <summary>
        /// Lists the levels the controller can migrate to from the volume's current level, keeping
        /// only those the migration verifier accepts for this volume.
        /// </summary>
        private void SetPossibleRaids()
        {
            _availableRaids = new List<RAIDInfoViewModel>();
            foreach (var raidLevel in _controllerModel.GetSupportedMigrations(_model.RaidLevel))
            {
                if (_raidLevelMigrationVerifier.Validate((_model, raidLevel)))
                {
                    _availableRaids.Add(CreateRaidInfo(raidLevel));
                }
            }
        }

        private void SetControllerModelAndDisks(IVolumeModel volume, IVerifier<(IArrayModel, IDiskModel)> diskAddToArrayVerifier)
        {
            // First throws InvalidOperationException if no array has the volume's ArrayId, and
            // likewise below if no controller matches the array's ControllerId.
            IArrayModel array = _arraysCreationFunc().Where(x => x.Id == volume.ArrayId).First();

            _controllerModel = _controllersCreationFunc().Where(x => x.Id == array.ControllerId).First();
            _availableDisks = _controllerModel.DiskList.Where(x => diskAddToArrayVerifier.Validate((array, x))).Select(y => new RAIDDiskViewModel(y, _resourceFetcher)).ToList();
            var disksInArray = _controllerModel.DiskList.Where(x => x.ArrayId == array.Id).Select(y => new RAIDDiskViewModel(y, _resourceFetcher) { IsEnabled = false, IsChecked = true });
            // Inserted at index 0 so that the array's current disks lead the list.
            _availableDisks.InsertRange(0, disksInArray);
        }

        private RAIDInfoViewModel CreateRaidInfo(RaidLevelEnum raidLevels)
        {
            return new RAIDInfoViewModel(raidLevels, _resourceFetcher)
            {
                IsEnabled = true,
            };
        }

        private void SetInitialRaidLevel()
        {
            // FirstOrDefault leaves SelectedRaidInfo null when no migration is offered.
            SelectedRaidInfo = AvailableRaids.FirstOrDefault();
            if (SelectedRaidInfo != null)
            {
                SelectedRaidInfo.IsSelected = true;
            }
        }

        /// <summary>
        /// Only unchecked disks are touched; checked ones keep whatever IsEnabled they had.
        /// Example: with a maximum of four and four disks checked, every unchecked disk is
        /// disabled. Below the maximum, a disk is enabled only if it passes the for-RAID verifier
        /// and is compatible with the whole checked set.
        /// </summary>
        private void FilterAvailableDisks()
        {
            List<IDiskModel> checkedDisks = _availableDisks.Where(x => x.IsChecked == true).Select(y => y.GetDiskModel()).ToList();
            int maxDisks = _controllerModel.GetMaximumDiskAmount(SelectedRaidInfo.RaidLevel);
            foreach (var disk in _availableDisks.Where(x => x.IsChecked == false))
            {
                disk.IsEnabled = (maxDisks > checkedDisks.Count()) && _diskForRaidVerifier.Validate(disk.GetDiskModel()) && _diskCompatibilityWithDiskSet.Validate((disk.GetDiskModel(), checkedDisks));
            }
        }

        /// <summary>
        /// Stripe sizes are listed only for RAID 0, 5 and 10. For other levels the flag is cleared,
        /// but AvailableStripSizes keeps its earlier contents and a stripe size is still chosen
        /// below. The choice prefers the controller's default for the level and the checked disks,
        /// then the volume's current stripe size if it is listed, then the first listed size.
        /// </summary>
        private bool CheckStripSizeSupport()
        {
            if (_selectedRaidInfo.RaidLevel == RaidLevelEnum.Raid0 || _selectedRaidInfo.RaidLevel == RaidLevelEnum.Raid5 || _selectedRaidInfo.RaidLevel == RaidLevelEnum.Raid10)
            {
                IsStripSizeSupported = true;
                AvailableStripSizes = _controllerModel.GetSupportedStripSizes(_selectedRaidInfo.RaidLevel).ToList();
            }
            else
            {
                IsStripSizeSupported = false;
            }

            var selectedDisks = _availableDisks.Where(x => x.IsChecked == true).Select(y => y.GetDiskModel());
            var defaultStripSize = StripSizeEnum.None;
            defaultStripSize = _controllerModel.GetDefaultStripSize(_selectedRaidInfo.RaidLevel, selectedDisks);
            // If the controller's default is not in the list, FirstOrDefault yields the enum's
            // default value rather than a listed size.
            if (defaultStripSize != StripSizeEnum.None)
            {
                // Before any stripe-size list is loaded, for example when the first level offered
                // does not support stripe sizes, the list is empty and this gives the default.
                SelectedStripSize = _availableStripSizes.FirstOrDefault(x => x == defaultStripSize);
            }
            else if (_availableStripSizes.ContainsAny(x => x == _model.StripSize))
            {
                SelectedStripSize = _availableStripSizes.FirstOrDefault(x => x == _model.StripSize);
            }
            else
            {
                SelectedStripSize = _availableStripSizes.FirstOrDefault();
            }

            return IsStripSizeSupported;
        }

        /// <summary>
        /// Choosing the current level again does nothing. Otherwise stripe sizes are chosen first,
        /// then the summary is rebuilt and the disk limits applied, all for the new level.
        /// </summary>
        private void RaidSelectedChanged(RAIDInfoViewModel raidInfo)
        {
            if (raidInfo != SelectedRaidInfo)
            {
                SelectedRaidInfo = raidInfo;
                CheckStripSizeSupport();
                SetProposedConfiguration();
                FilterAvailableDisks();
                OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Recomputes everything from the checked states in _availableDisks, since the default
        /// stripe size, the summary and which disks stay enabled all depend on them.
        /// </summary>
        private void DiskSelectionChanged(RAIDDiskViewModel diskViewModel)
        {
            CheckStripSizeSupport();
            SetProposedConfiguration();
            FilterAvailableDisks();
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Builds a new summary on every call. The lazy query is enumerated by the
        /// ObservableCollection constructor, so the snapshot shows the check states at this moment.
        /// </summary>
        private void SetProposedConfiguration()
        {
            IEnumerable<DiskViewModel> selectedDisks = _availableDisks.Where(x => x.IsChecked == true).Select(x => x.GetDiskModel()).Select<IDiskModel, DiskViewModel>(x =>
            {
                Func<IDiskModel, IDiskPropertiesViewModel> propsCreate = new Func<IDiskModel, IDiskPropertiesViewModel>(y => new DiskPropertiesViewModel(y, _resourceFetcher, null));
                return new DiskViewModel(x, propsCreate, _resourceFetcher);
            });
            ProposedConfiguration = new ProposedConfigurationViewModel()
            {
                Name = VolumeName,
                Type = _resourceFetcher.GetEnumString(SelectedRaidInfo.RaidLevel),
                SelectedDisks = new ObservableCollection<IDiskViewModel>(selectedDisks),
            };
        }

        /// <summary>
        /// Item2 of TrySingleOrDefault is used as the found flag. If the array is not found, the
        /// exception raiser's error is thrown; otherwise the volume carrying the new name is taken
        /// from the array's Volumes.
        /// </summary>
        private IVolumeModel GetNewVolumeModel(uint arrayId)
        {
            var result = _arraysCreationFunc().TrySingleOrDefault(x => x.Id == arrayId);
            if (result.Item2)
            {
                return result.Item1.Volumes.TrySingleOrDefault(x => x.Name == VolumeName).Item1;
            }

            throw _exceptionRaiser.ThrowException(ErrorCode.InternalError, "", null, false);
        }

        /// <summary>
        /// After a rename, _model is the reloaded volume, so both messages carry its current name
        /// together with the target level's display string.
        /// </summary>
        private void SendActionToast(bool isSuccessful)
        {
            var caption = _resourceFetcher.Fetch(ResourceKeys.ActionStatusChange);
            var text = isSuccessful ?
                    string.Format(_resourceFetcher.Fetch(ResourceKeys.VolumeChanged), _model.Name, _resourceFetcher.GetEnumString(SelectedRaidInfo.RaidLevel)) :
                    string.Format(_resourceFetcher.Fetch(ResourceKeys.FailedChangeVolume), _model.Name, _resourceFetcher.GetEnumString(SelectedRaidInfo.RaidLevel));

            _toast.SendInfo(caption, text);
        }
    }
}
