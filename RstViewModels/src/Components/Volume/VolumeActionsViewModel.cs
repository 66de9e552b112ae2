/*
 * Exposes a volume's available actions to the view: visibility flags that pair each action's
 * IsSupported with a state rule or an injected verifier, commands that run the actions, and a
 * checkbox for the Windows write-back cache. Cancel and MarkAsNormal set a pending flag and raise
 * a change for every property before and after awaiting their action, so the view re-reads
 * IsActionsEnabled and every visibility flag. Mark-as-normal and the cache toggle report their
 * outcome through a toast whose text comes from the resource fetcher. The model, actions and
 * verifiers are fixed at construction; afterwards only the pending flag and the checkbox, which is
 * built on first use, change.
 */
using System;
using System.Windows.Input;
using Autofac.Features.AttributeFilters;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Components.Volume;
using RstInterfaces.Utils;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using RstViewModels.Common;

namespace RstViewModels.Components.Volume
{
    public partial class VolumeActionsViewModel : NotifyPropertyChanged, IVolumeActionsViewModel
    {
        #region ctor

        /// <summary>
        /// Every dependency is required, and each is checked with ThrowOnNull before any field is
        /// assigned. The four verifiers are chosen through Autofac KeyFilter keys, so each must be
        /// registered under its matching key.
        /// </summary>
        public VolumeActionsViewModel(IVolumeModel model, IVolumeActions volumeActions
            , IContextSwitcher<VolumeContextEnum, IVolumeModel> contextSwitcher
            , IResourceFetcher resourceFetcher
            , IToast toast
            , [KeyFilter(VerifiersEnum.IncreaseVolumeSizeVerifier)] IVerifier<IVolumeModel> increaseVolumeSizeVerifier
            , [KeyFilter(VerifiersEnum.ChangeRaidTypeVerifier)] IVerifier<IVolumeModel> changeRaidTypeVerifier
            , [KeyFilter(VerifiersEnum.MarkAsNormalVerifier)] IVerifier<IVolumeModel> markAsNormalVerifier
            , [KeyFilter(VerifiersEnum.RebuildVerifier)] IVerifier<IVolumeModel> rebuildVerifier)
        {
            model.ThrowOnNull(nameof(model));
            volumeActions.ThrowOnNull(nameof(volumeActions));
            contextSwitcher.ThrowOnNull(nameof(contextSwitcher));
            resourceFetcher.ThrowOnNull(nameof(resourceFetcher));
            increaseVolumeSizeVerifier.ThrowOnNull(nameof(increaseVolumeSizeVerifier));
            changeRaidTypeVerifier.ThrowOnNull(nameof(changeRaidTypeVerifier));
            markAsNormalVerifier.ThrowOnNull(nameof(markAsNormalVerifier));
            rebuildVerifier.ThrowOnNull(nameof(rebuildVerifier));
            toast.ThrowOnNull(nameof(toast));

            _isActionPending = false;
            _model = model;
            _contextSwitcher = contextSwitcher;
            _volumeActions = volumeActions;
            _increaseVolumeSizeVerifier = increaseVolumeSizeVerifier;
            _changeRaidTypeVerifier = changeRaidTypeVerifier;
            _markAsNormalVerifier = markAsNormalVerifier;
            _rebuildVerifier = rebuildVerifier;

            _resourceFetcher = resourceFetcher;
            _toast = toast;
        }

        #endregion

        #region SwitchToViewCommand

        /// <summary>
        /// A new RelayCommand is built on each read, and its parameter is handed to SwitchToView,
        /// which converts it to a VolumeContextEnum.
        /// </summary>
        public ICommand SwitchToViewCommand
        {
            get { return new RelayCommand(x => { SwitchToView(x); }); }
        }

        #endregion

        #region CancelCommand

        public ICommand CancelCommand
        {
            get { return new RelayCommand(Cancel); }
        }

        #endregion

        #region MarkAsNormalCommand

        public ICommand MarkAsNormalCommand
        {
            get { return new RelayCommand(MarkAsNormal); }
        }

        #endregion

        #region ChangeWindowFlushingStateCommand

        public ICommand ChangeWindowFlushingStateCommand
        {
            get { return new RelayCommand(SetWindowFlushing); }
        }

        #endregion

        #region IVolumeActionsViewModel Members

        /// <summary>
        /// False while one of this view model's own actions is being awaited or while the shared
        /// actions object reports busy; this class raises a change for it only around Cancel and
        /// MarkAsNormal.
        /// </summary>
        public bool IsActionsEnabled
        {
            get { return !_isActionPending && !_volumeActions.IsBusy; }
        }

        /// <summary>
        /// Each visibility flag needs the action to be supported and the volume to pass a rule. The
        /// rule is re-evaluated on every read, so the view sees a new state only after a property
        /// change is raised.
        /// </summary>
        public bool IsRenameVolumeVisible
        {
            get { return _volumeActions.RenameVolumeAction.IsSupported && CanRename(); }
        }

        public bool IsDeleteVolumeVisible
        {
            get { return _volumeActions.DeleteVolumeAction.IsSupported && CanDelete(); }
        }

        public bool IsInitializeVolumeVisible
        {
            get { return _volumeActions.InitializeVolumeAction.IsSupported && CanInitialize(); }
        }

        public bool IsVerifyVolumeVisible
        {
            get { return _volumeActions.VerifyVolumeAction.IsSupported && CanVerify(); }
        }

        public bool IsModifyCacheModeVisible
        {
            get { return _volumeActions.SetVolumeCachePolicyAction.IsSupported && CanModifyCachePolicy(); }
        }

        public bool IsCancelVisible
        {
            get { return _volumeActions.CancelVolumeAction.IsSupported && CanCancel(); }
        }

        /// <summary>
        /// These four hand the state rule to the injected verifier and call Validate on the current
        /// model each time the property is read.
        /// </summary>
        public bool IsMarkAsNormalVisible
        {
            get { return _volumeActions.MarkAsNormalAction.IsSupported && _markAsNormalVerifier.Validate(_model); }
        }

        public bool IsIncreaseVolumeSizeVisible
        {
            get { return _volumeActions.VolumeExpandAction.IsSupported && _increaseVolumeSizeVerifier.Validate(_model); }
        }

        public bool IsChangeRaidTypeVisible
        {
            get { return _volumeActions.VolumeRaidChangeAction.IsSupported && _changeRaidTypeVerifier.Validate(_model); }
        }

        public bool IsRebuildVisible
        {
            get { return _volumeActions.RebuildVolumeAction.IsSupported && _rebuildVerifier.Validate(_model); }
        }

        /// <summary>
        /// The checkbox is built on first read and then reused, so its IsVisible and IsEnabled
        /// reflect the model as it was at that moment. Later reads do not recompute them.
        /// </summary>
        public CheckableViewModel<string> WindowFlushingBufferCheck
        {
            get
            {
                if (_windowFlushingBufferViewModel.IsNull())
                {
                    _windowFlushingBufferViewModel = CreateWriteBackCacheCheckableViewModel();
                }
                return _windowFlushingBufferViewModel;
            }
        }

        #endregion

        #region helpers

        /// <summary>
        /// Enum.ToObject accepts integral values and enum members; a null or non-integral parameter
        /// throws and the command quietly does nothing. An integer that matches no defined member
        /// is not rejected and is passed on as is.
        /// </summary>
        private void SwitchToView(object contextObj)
        {
            VolumeContextEnum context;
            try
            {
                context = (VolumeContextEnum)Enum.ToObject(typeof(VolumeContextEnum), contextObj);
            }
            catch
            {
                return;
            }

            _contextSwitcher.SwitchContext(context, _model);
        }

        private async void Cancel()
        {
            // Setting the pending flag and raising a change for all properties (empty name)
            // disables the actions while the cancel is awaited. The second notification re-enables
            // them and refreshes visibility, which may have changed with the volume's state.
            _isActionPending = true;

            OnPropertyChanged(string.Empty);

            await _volumeActions.CancelVolumeAction.InvokeAsync(_model);

            _isActionPending = false;

            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Rename, cache-policy changes and verification require the Normal state. Initialize and
        /// Verify split on IsInitialized, so at most one of them is visible.
        /// </summary>
        private bool CanRename()
        {
            return _model.State == RST.Types.VolumeStateEnum.Normal;
        }

        /// <summary>
        /// Deletion is hidden only for the system volume; the volume's state is not checked.
        /// </summary>
        private bool CanDelete()
        {
            return !_model.IsSystemVolume;
        }

        private bool CanInitialize()
        {
            return !_model.IsInitialized && _model.State == RST.Types.VolumeStateEnum.Normal;
        }

        private bool CanVerify()
        {
            return _model.IsInitialized && _model.State == RST.Types.VolumeStateEnum.Normal;
        }

        private bool CanCancel()
        {
            // Cancel stops a running verification, so it follows the model's rule.
            return _model.CanCancel();
        }

        private bool CanModifyCachePolicy()
        {
            return _model.State == RST.Types.VolumeStateEnum.Normal;
        }

        private async void MarkAsNormal()
        {
            _isActionPending = true;

            OnPropertyChanged(string.Empty);

            // The toast is sent before the pending flag clears. It reports success or failure,
            // with the volume's name placed in the message.
            var isSuccessful = await _volumeActions.MarkAsNormalAction.InvokeAsync(_model);
            SendMarkAsNormalToast(isSuccessful);

            _isActionPending = false;
            OnPropertyChanged(string.Empty);
        }

        private async void SetWindowFlushing()
        {
            var isSuccess = false;

            // The checkbox is disabled for the duration of the call so it cannot be toggled again
            // before the result arrives.
            WindowFlushingBufferCheck.IsEnabled = false;

            if (WindowFlushingBufferCheck.IsChecked != null)
            {
                // IsChecked already holds the value the user clicked to, so that value is sent
                // together with the model as a tuple. On failure the box is reset to the model's
                // current setting, which may itself be null.
                isSuccess = await _volumeActions.SetVolumeWindowFlushingAction.InvokeAsync((_model, WindowFlushingBufferCheck.IsChecked.Value));

                if (isSuccess == false)
                {
                    WindowFlushingBufferCheck.IsChecked = _model.WindowsFlushingEnabled;
                }
            }

            WindowFlushingBufferCheck.IsEnabled = true;

            // A toast is sent even when nothing was invoked; a box still null reads as disabled.
            SendWindowFlushingToast(isSuccess);
        }

        /// <summary>
        /// The title is the same either way; only the body key depends on the outcome, and its
        /// format string takes the volume name as argument 0.
        /// </summary>
        private void SendMarkAsNormalToast(bool isSuccessful)
        {
            var titleKey = ResourceKeys.VolumesPage_MarkAsNormalModal_Title;
            var contentKey = isSuccessful ? ResourceKeys.VolumesPage_MarkAsNormalModal_SuccessText : ResourceKeys.VolumesPage_MarkAsNormalModal_FailureText;

            var title = _resourceFetcher.Fetch(titleKey);
            var content = string.Format(_resourceFetcher.Fetch(contentKey), _model.Name);

            _toast.SendInfo(title, content);
        }

        private void SendWindowFlushingToast(bool isSuccessful)
        {
            var titleKey = ResourceKeys.VolumesPage_ModifyWindowWriteBackCacheModal_Title;
            var contentKey = isSuccessful ? ResourceKeys.VolumesPage_ModifyWindowWriteBackCacheModal_SuccessText : ResourceKeys.VolumesPage_ModifyWindowWriteBackCacheModal_FailureText;

            // The state word is read from the checkbox after any revert, so a failed change
            // reports the setting the box was reset to rather than the one requested. It is
            // lowercased to fit inside the sentence.
            var stateKey = WindowFlushingBufferCheck.IsChecked == true ? ResourceKeys.VolumesPage_ModifyWindowWriteBackCacheModal_EnabledOption : ResourceKeys.VolumesPage_ModifyWindowWriteBackCacheModal_DisabledOption;

            var title = _resourceFetcher.Fetch(titleKey);
            var content = string.Format(_resourceFetcher.Fetch(contentKey), _resourceFetcher.Fetch(stateKey).ToLower());

            _toast.SendInfo(title, content);
        }

        /// <summary>
        /// When the model reports null for Windows flushing, the box is hidden, disabled and has
        /// IsChecked null. Otherwise it shows the model's value and is visible only if the action
        /// is supported.
        /// </summary>
        private CheckableViewModel<string> CreateWriteBackCacheCheckableViewModel()
        {
            return new CheckableViewModel<string>(null)
            {
                IsVisible = _volumeActions.SetVolumeWindowFlushingAction.IsSupported && _model.WindowsFlushingEnabled != null,
                IsEnabled = _model.WindowsFlushingEnabled != null,
                IsChecked = _model.WindowsFlushingEnabled
            };
        }

        #endregion

        private readonly IVolumeModel _model;

        private readonly IContextSwitcher<VolumeContextEnum, IVolumeModel> _contextSwitcher;

        private readonly IVolumeActions _volumeActions;

        private readonly IVerifier<IVolumeModel> _increaseVolumeSizeVerifier;
        private readonly IVerifier<IVolumeModel> _changeRaidTypeVerifier;
        private readonly IVerifier<IVolumeModel> _markAsNormalVerifier;
        private readonly IVerifier<IVolumeModel> _rebuildVerifier;

        private readonly IResourceFetcher _resourceFetcher;
        private readonly IToast _toast;

        /// <summary>
        /// True only while Cancel or MarkAsNormal is awaiting its action; IsActionsEnabled reads
        /// it.
        /// </summary>
        private bool _isActionPending;

        /// <summary>
        /// Null until WindowFlushingBufferCheck is first read.
        /// </summary>
        private CheckableViewModel<string> _windowFlushingBufferViewModel;
    }
}
