/*
 * Lets the user choose a disk to rebuild a volume onto and then runs the rebuild. The constructor
 * filters the supplied disks through a compatibility verifier keyed for rebuilding, wraps each
 * match in a RAIDDiskViewModel, and preselects the first one. Rebuild disables both buttons,
 * awaits the rebuild action on the selected disk, shows a success or failure toast, and returns to
 * the default context. Reload leaves the page only while no rebuild is in progress.
 */
using Autofac.Features.AttributeFilters;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Utils;
using RstInterfaces.Verifiers;
using RstUtils;
using RstViewModels.RAID;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace RstViewModels.Manage
{
    public class RebuildVolumeViewModel : NotifyPropertyChanged, IContextWithReload
    {
        const string _dataTemplateResourceName = "RebuildVolumeTemplate";

        IVolumeModel _model;
        IContextSwitcher _contextSwitcher;
        IResourceFetcher _resourceFetcher;
        IToast _toast;

        /// <summary>
        /// Set from the view's selection. The setter raises no change notification.
        /// </summary>
        private RAIDDiskViewModel _selectedDiskForRebuild;

        private IVerifier<(IDiskModel, IVolumeModel)> _diskForVolumeRebuildVerifier;
        private IEnumerable<IDiskModel> _diskModels;
        private IVolumeActions _volumeActions;

        public RebuildVolumeViewModel(
            IVolumeModel model, 
            IContextSwitcher contextSwitcher, 
            IResourceFetcher resourceFetcher, 
            IToast toast,
            [KeyFilter(VerifiersEnum.Rebuilding_IfDiskIsCompatible)] IVerifier<(IDiskModel, IVolumeModel)> diskForVolumeRebuildVerifier,
            IEnumerable<IDiskModel> diskModels,
            IVolumeActions volumeActions)
        {
            _model = model;
            _contextSwitcher = contextSwitcher;
            _resourceFetcher = resourceFetcher;
            _toast = toast;
            _diskForVolumeRebuildVerifier = diskForVolumeRebuildVerifier;
            _diskModels = diskModels;
            _volumeActions = volumeActions;

            // These flags have private setters without notification. The view sees new values only
            // through the explicit OnPropertyChanged calls.
            IsCancelEnabled = true;
            DiskToRebuildTo = new List<RAIDDiskViewModel>();
            // Must run before the First call below, which needs the list already filled.
            SetupRebuildDisks();
            // Construction requires at least one compatible disk, because First throws on an empty
            // list.
            SelectedDiskForRebuild = DiskToRebuildTo.First();
            IsRebuildEnabled = true;
        }

        public bool IsCancelEnabled
        {
            get;
            private set;
        }

        public bool IsRebuildEnabled
        {
            get;
            private set;
        }

        public ICommand RebuildVolumeCommand
        {
            get
            {
                // Each read of the property builds a new command object.
                return new RelayCommand(Rebuild, null);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(Cancel, null);
            }
        }

        public string DataTemplateResourceName
        {
            get
            {
                return _dataTemplateResourceName;
            }
        }

        public List<RAIDDiskViewModel> DiskToRebuildTo
        {
            get;
            private set;
        }

        public RAIDDiskViewModel SelectedDiskForRebuild
        {
            get
            {
                return _selectedDiskForRebuild;
            }
            set
            {
                _selectedDiskForRebuild = value;
            }
        }

        public void Reload()
        {
            // IsCancelEnabled is false while a rebuild runs. A reload during that time therefore
            // leaves the page in place until the rebuild finishes.
            if (IsCancelEnabled)
                _contextSwitcher.SetDefaultContext();
        }

        private async void Rebuild()
        {
            IsCancelEnabled = false;
            IsRebuildEnabled = false;
            // Refreshes every binding at once, because neither flag notifies on its own.
            OnPropertyChanged(string.Empty);

            var diskToRebuildWith = _selectedDiskForRebuild.GetDiskModel();
            // Passes the volume and the chosen disk as one tuple, in the same order the verifier
            // checked them.
            var isActionSuccessful = await _volumeActions.RebuildVolumeAction.InvokeAsync((_model, diskToRebuildWith));
            SendActionToast(isActionSuccessful);
            // Returns to the default context whether the rebuild succeeded or failed. The toast is
            // the only sign of the outcome.
            Cancel();
        }

        private void SendActionToast(bool isSuccessful)
        {
            var actionTitle = ResourceKeys.rebuild_VolumeAction;
            var actionMessage = isSuccessful ? ResourceKeys.action_Success : ResourceKeys.action_Failed;

            _toast.SendInfo(_resourceFetcher.Fetch(actionTitle), _resourceFetcher.Fetch(actionMessage));
        }

        private void Cancel()
        {
            _contextSwitcher.SetDefaultContext();
        }

        private void SetupRebuildDisks()
        {
            foreach (var disk in _diskModels)
            {
                // The verifier's out result is discarded. Only the pass or fail decision matters
                // here.
                if (_diskForVolumeRebuildVerifier.Validate((disk, _model), out var _))
                {
                    var rebuildingDiskViewModel = new RAIDDiskViewModel(disk, _resourceFetcher);
                    DiskToRebuildTo.Add(rebuildingDiskViewModel);

                }
            }
        }
    }
}
