/*
 * Runs safe removal on a disk, and on its hybrid partner too when there is one. The constructor
 * finds that partner once, among the disks the supplied function returns. It then enables the
 * buttons, and the removal button is also gated by the disk's RAID state. The removal disables
 * both buttons and removes the selected disk and then the partner. It shows a toast for the
 * selected disk only. Finally it switches either to a restart-required disk context or to the
 * default context.
 */
using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Utils;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace RstViewModels.Manage
{
    public class SafeDeviceRemovalViewModel : NotifyPropertyChanged, IContextWithReload
    {
        private const string _dataTemplateResourceName = "SafeDeviceRemovalTemplate";
        private readonly IDiskModel _model;
        private readonly IDiskModel _modelInHybridPair;
        private readonly IDiskActions _diskActions;
        private readonly IContextSwitcher _contextSwitcher;
        private readonly IToast _toast;
        private readonly IResourceFetcher _resourceFetcher;

        bool _isCancelEnabled;
        bool _isSafeDeviceRemovalEnabled;

        public SafeDeviceRemovalViewModel(
            IDiskModel model, 
            IDiskActions diskActions, 
            IContextSwitcher contextSwitcher, 
            IResourceFetcher resourceFetcher, 
            IToast toast,
            Func<IEnumerable<IDiskModel>> disksModelsFunc)
        {
            _model = model;
            // Runs before the null checks below, and it already reads _model.Id.
            _modelInHybridPair = FindOtherHybridDisk(disksModelsFunc);
            _diskActions = diskActions;
            _contextSwitcher = contextSwitcher;
            _resourceFetcher = resourceFetcher;
            _toast = toast;

            _model.ThrowOnNull(nameof(_model));
            _diskActions.ThrowOnNull(nameof(_diskActions));
            _contextSwitcher.ThrowOnNull(nameof(_contextSwitcher));
            _resourceFetcher.ThrowOnNull(nameof(_resourceFetcher));
            _toast.ThrowOnNull(nameof(_toast));

            IsCancelEnabled = true;
            // Goes through the setter's RAID rule, so the button can start disabled even though
            // true is passed.
            IsSafeDeviceRemovalEnabled = true;
        }

        public string DataTemplateResourceName
        {
            get
            {
                return _dataTemplateResourceName;
            }
        }

        public bool IsSafeDeviceRemovalEnabled
        {
            get { return _isSafeDeviceRemovalEnabled; }
            set
            {
                // Enabled only while the disk is in RAID and has switches left.
                if (_model.HDRaidSubClassCodeInRaid != null &&
                    _model.HDRaidSubClassCodeInRaid == true &&
                    _model.HDRaidSubClassCodeSwitchCounter != null &&
                    _model.HDRaidSubClassCodeSwitchCounter > 0)
                {
                    // The requested value is kept only in this case. For example, a switch counter
                    // of 0 forces false even when true is requested.
                    _isSafeDeviceRemovalEnabled = value;
                }
                else
                {
                    _isSafeDeviceRemovalEnabled = false;
                }

                // Raised on every set, even when the stored value is unchanged.
                OnPropertyChanged(nameof(IsSafeDeviceRemovalEnabled));
            }
        }

        public bool IsCancelEnabled
        {
            get { return _isCancelEnabled; }
            set
            {
                _isCancelEnabled = value;
                OnPropertyChanged(nameof(IsCancelEnabled));
            }
        }

        public ICommand SafeDeviceRemovalCommand
        {
            get
            {
                return new RelayCommand(SafeDeviceRemoval, null);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(Cancel, null);
            }
        }

        public void Reload()
        {
            if (IsCancelEnabled)
                _contextSwitcher.SetDefaultContext();
        }

        private async void SafeDeviceRemoval()
        {
            IContextSwitcher<DiskContextEnum, IDiskModel> diskSwitcher = null;
            // Decided from the disk's state before the removal runs. Only a boot-usage Optane
            // module needs a restart.
            bool restartRequired = _model.IsOptaneModule == true && _model.Usage == DiskUsageEnum.RST_DISK_USAGE_BOOT;

            IsSafeDeviceRemovalEnabled = false;
            IsCancelEnabled = false;

            // Only this result drives the toast and the next context. The partner's result is not
            // used.
            bool isSuccess = await _diskActions.SafeDeviceRemoval.InvokeAsync(_model);

            if (_modelInHybridPair != null)
            {
                await _diskActions.SafeDeviceRemoval.InvokeAsync(_modelInHybridPair);
            }

            SendActionToast(isSuccess);

            // The restart page is reached only when all three conditions hold and the switcher
            // supports disk contexts. In every other case, including failure, it returns to the
            // default context.
            if (isSuccess && _contextSwitcher is IContextSwitcher<DiskContextEnum, IDiskModel> && restartRequired)
            {
                diskSwitcher = _contextSwitcher as IContextSwitcher<DiskContextEnum, IDiskModel>;
                diskSwitcher.SwitchContext(DiskContextEnum.RestartRequired, _model);
            }
            else
            {
                Cancel();
            }
        }

        private IDiskModel FindOtherHybridDisk(Func<IEnumerable<IDiskModel>> disksModelsFunc)
        {
            // The function is called once. The filtered query is then enumerated again by each of
            // the checks below.
            var hybridDisks = disksModelsFunc().Where(x => x.HybridNvmeDiskType == HybridNvmeDiskType.Cache || x.HybridNvmeDiskType == HybridNvmeDiskType.Data);
            
            // A partner is looked for only when there are exactly two hybrid disks and the
            // selected disk is one of them. For example, Cache A and Data B with A selected
            // returns B. Three hybrid disks returns null.
            if (hybridDisks.Count() != 2 || !hybridDisks.Any(x => x.Id == _model.Id))
            {
                return null;
            }

            // Null as well when the selected disk is not one of the two.
            return hybridDisks.SingleOrDefault(x => x.Id != _model.Id);
        }

        private void SendActionToast(bool isActionSuccessful)
        {
            var messageKey = isActionSuccessful ? ResourceKeys.safeDevRem_Success : ResourceKeys.safeDevRem_Failure;

            // The message is formatted with the selected disk's Model, so a paired removal names
            // only that disk.
            _toast.SendInfo(_resourceFetcher.Fetch(ResourceKeys.SafeDeviceRemovalViewModel_Title), string.Format(_resourceFetcher.Fetch(messageKey), _model.Model));
        }

        private void Cancel()
        {
            _contextSwitcher.SetDefaultContext();
        }
    }
}
