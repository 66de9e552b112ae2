/*
 * Presents one disk's actions to bound UI. Each visibility flag requires both that the shared
 * actions object supports the action and that a keyed verifier accepts the current disk model. The
 * enabled flag blocks input while this view model awaits a command or the shared actions object
 * reports busy. Each command marks itself pending, awaits its async action, sends a localized
 * toast formatted with the disk's model string, and then clears the flag, raising a blanket
 * property change before and after. The constructor subscribes to StatusChange, and Dispose must
 * be called to detach that handler.
 */
using Autofac.Features.AttributeFilters;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Components.Disk;
using RstInterfaces.Utils;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Input;

namespace RstViewModels.Components.Disk
{
    /// <summary>
    /// Disk counterpart of the volume actions view model; it also redraws on the shared actions'
    /// StatusChange event.
    /// </summary>
    public class DiskActionsViewModel : NotifyPropertyChanged, IDiskActionsViewModel, INotifyPropertyChanged, IDisposable
    {
        #region ctor

        /// <summary>
        /// Verifiers are resolved by Autofac key, so the three same-typed parameters are told apart
        /// only by KeyFilter.
        /// </summary>
        public DiskActionsViewModel(IDiskModel model, IDiskActions diskActions
            , IContextSwitcher<DiskContextEnum, IDiskModel> contextSwitcher
            , IResourceFetcher resourceFetcher
            , IToast toast
        , [KeyFilter(VerifiersEnum.AvailableDiskVerifier)] IVerifier<IDiskModel> availableDiskVerifier
            , [KeyFilter(VerifiersEnum.ClearMetadataVerifier)] IVerifier<IDiskModel> clearMetadataVerifier
            , [KeyFilter(VerifiersEnum.SpareDiskVerifier)] IVerifier<IDiskModel> spareDiskVerifier
            , [KeyFilter(VerifiersEnum.MarkDiskAsNormal)] IVerifier<IDiskModel> markDiskAsNormalVerifier)
        {
            _markDiskAsNormalVerifier = markDiskAsNormalVerifier;
            _diskModel = model;
            _diskActions = diskActions;
            _spareDiskVerifier = spareDiskVerifier;
            _availableDiskVerifier = availableDiskVerifier;
            _clearMetadataVerifier = clearMetadataVerifier;
            _contextSwitcher = contextSwitcher;
            _toast = toast;
            _resourceFetcher = resourceFetcher;

            // Null checks run after assignment, but the constructor still throws before
            // subscribing, so no handler is left attached.
            _diskModel.ThrowOnNull(nameof(_diskModel));
            _diskActions.ThrowOnNull(nameof(_diskActions));
            _spareDiskVerifier.ThrowOnNull(nameof(_spareDiskVerifier));
            _availableDiskVerifier.ThrowOnNull(nameof(_availableDiskVerifier));
            _clearMetadataVerifier.ThrowOnNull(nameof(_clearMetadataVerifier));
            _contextSwitcher.ThrowOnNull(nameof(_contextSwitcher));
            _toast.ThrowOnNull(nameof(_toast));
            _resourceFetcher.ThrowOnNull(nameof(_resourceFetcher));

            // This subscription keeps the view model reachable from the actions object until
            // Dispose removes it.
            _diskActions.StatusChange += DiskActions_StatusChange;
        }

        #endregion


        #region IDiskActionsViewModel implementation

        public bool IsActionsEnabled
        {
            get
            {
                // Both terms are needed: the pending flag only covers this instance's own awaits,
                // while IsBusy also covers actions started elsewhere through the shared actions
                // object, whose StatusChange makes bindings read this again.
                return !_isActionPending && !_diskActions.IsBusy;
            }
        }

        public bool IsMarkAsSpareVisible
        {
            // The && short-circuits, so the verifier is consulted only for actions the actions
            // object supports, and it is re-run against the live model on every read.
            get { return _diskActions.MarkAsSpare.IsSupported && _spareDiskVerifier.Validate(_diskModel); }
        }

        public bool IsMarkAsAvailableVisible
        {
            get { return _diskActions.MarkAsAvailable.IsSupported && _availableDiskVerifier.Validate(_diskModel); }
        }

        public bool IsClearMetadataVisible
        {
            get { return _diskActions.ClearMetadata.IsSupported && _clearMetadataVerifier.Validate(_diskModel); }
        }

        public bool IsSupressSmartVisible
        {
            get
            {
                // Unlike the other flags, this one checks neither IsSupported nor a verifier; it
                // follows the model's Smart value alone.
                return _diskModel.Smart;
            }
        }

        /// <summary>
        /// A null flag is treated as false.
        /// </summary>
        public bool IsMarkDiskAsNormalVisible
        {
            get { return _diskActions.MarkAsNormal.IsSupported && _markDiskAsNormalVerifier.Validate(_diskModel); }
        }

        public bool IsSafeDeviceRemovalVisible
        {
            get
            {
                // The model flag is nullable, so only an explicit true shows the action; both null
                // and false hide it.
                if (_diskModel.HDRaidSubClassCodeInRaid != null)
                {
                    return (bool)_diskModel.HDRaidSubClassCodeInRaid;
                }
                return false;
            }
        }

        #endregion 

        #region SwitchToViewCommand

        public ICommand SwitchToViewCommand
        {
            // A new RelayCommand is built on every read, and the bound command parameter is passed
            // through unchanged to SwitchToView.
            get { return new RelayCommand(x => { SwitchToView(x); }); }
        }

        #endregion

        #region MarkAsAvailableCommand

        public ICommand MarkAsAvailableCommand
        {
            get { return new RelayCommand(MarkAsAvailable); }
        }

        #endregion

        #region SuppressSmartCommand
        
        public ICommand SuppressSmartCommand
        {
            get { return new RelayCommand(SuppressSmartEvents); }
        }

        #endregion

        #region MarkDiskAsNormalCommand

        public ICommand MarkDiskAsNormalCommand
        {
            get { return new RelayCommand(MarkDiskAsNormal); }
        }

        #endregion

        #region helpers

        public void Dispose()
        {
            // This removes the handler added in the constructor; without it the shared actions
            // object keeps this instance reachable and keeps raising refreshes on it.
            _diskActions.StatusChange -= DiskActions_StatusChange;
        }

        /// <summary>
        /// async void: the pending flag is cleared only if the awaited action returns normally.
        /// </summary>
        private async void MarkAsAvailable()
        {
            _isActionPending = true;

            // The empty property name refreshes every binding, so IsActionsEnabled reads false
            // before the await yields.
            OnPropertyChanged(string.Empty);

            var isSuccessful = await _diskActions.MarkAsAvailable.InvokeAsync(_diskModel);
            // The toast is sent while the pending flag is still set, so the message appears before
            // actions re-enable.
            SendMarkAsAvailableToast(isSuccessful);

            _isActionPending = false;

            OnPropertyChanged(string.Empty);
        }


        private async void SuppressSmartEvents()
        {
            _isActionPending = true;

            OnPropertyChanged(string.Empty);

            // This follows the same pending, toast, release sequence as MarkAsAvailable, with only
            // the action and resource keys changed.
            var isSuccessful = await _diskActions.SuppressSmart.InvokeAsync(_diskModel);
            SendSupressSmartToast(isSuccessful);

            _isActionPending = false;
            OnPropertyChanged(string.Empty);
        }

        private async void MarkDiskAsNormal()
        {
            _isActionPending = true;
            OnPropertyChanged(string.Empty);

            var isSuccessful = await _diskActions.MarkAsNormal.InvokeAsync(_diskModel);
            // Here the success or failure content key is chosen inline instead of through a
            // per-action toast helper.
            SendActionToast(ResourceKeys.MARK_AS_NORMAL, isSuccessful ? ResourceKeys.MARK_AS_NORMAL_SUCCESS : ResourceKeys.MARK_AS_NORMAL_FAIL);

            _isActionPending = false;
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Any status change in the shared actions may alter IsBusy, so every binding is refreshed.
        /// </summary>
        private void DiskActions_StatusChange(object sender, EventArgs e)
        {
            // No state is stored here; the handler only asks bindings to re-read the properties,
            // which pull their current values from the actions object and the model.
            OnPropertyChanged(string.Empty);
        }

        private void SendMarkAsAvailableToast(bool isSuccessful)
        {
            var titleKey = ResourceKeys.DisksPage_MarkAsAvailable_ModalTitle;
            var contentKey = isSuccessful ? ResourceKeys.DisksPage_MarkAsAvailable_SuccessText : ResourceKeys.DisksPage_MarkAsAvailable_FailureText;

            SendActionToast(titleKey, contentKey);
        }

        private void SendSupressSmartToast(bool isSuccessful)
        {
            var titleKey = ResourceKeys.DiskSuppressMonitoring_ModalTitle;
            var contentKey = isSuccessful ? ResourceKeys.DiskSuppressMonitoring_SuccessText : ResourceKeys.DiskSuppressMonitoring_FailureText;

            SendActionToast(titleKey, contentKey);
        }

        /// <summary>
        /// Both keys are resolved through the resource fetcher. The content string receives
        /// _diskModel.Model as {0}, so a content resource of "{0} updated" with model "X" yields "X
        /// updated".
        /// </summary>
        private void SendActionToast(ResourceKeys title, ResourceKeys content)
        {
            // Content resources take the disk model string as their first format argument.
            _toast.SendInfo(_resourceFetcher.Fetch(title), string.Format(_resourceFetcher.Fetch(content), _diskModel.Model));
        }

        private void SwitchToView(object contextObj)
        {
            DiskContextEnum context;
            try
            {
                // Enum.ToObject accepts a boxed enum or an integral value. A null or non-integral
                // parameter throws, but an integer with no named member still converts, so 99
                // becomes (DiskContextEnum)99 and is passed on.
                context = (DiskContextEnum)Enum.ToObject(typeof(DiskContextEnum), contextObj);
            }
            catch
            {
                // Swallowing the conversion failure turns a bad parameter into a silent no-op
                // rather than a crash in the binding.
                return;
            }

            _contextSwitcher.SwitchContext(context, _diskModel);
        }

        /// <summary>
        /// Builds a label such as "&lt;type&gt; &lt;kind&gt; (&lt;size&gt;)" and appends the
        /// system-disk label when flagged.
        /// </summary>
        private string GetName()
        {
            var name = new StringBuilder();
            // For example, a model type string "T SSD" and a formatted size "1 TB" give "T SSD (1
            // TB)".
            name.Append(GetModelType() + " (" + BytesFormatter.Format(_diskModel.TotalSize) + ")");

            // Comparing with == true makes a null flag behave like false, so only an explicit true
            // adds the label.
            if (_diskModel.IsSystemDisk == true)
            {
                name.Append(_resourceFetcher.Fetch(ResourceKeys.Common_SystemDiskLabel));
            }

            return name.ToString();
        }

        /// <summary>
        /// Optane takes precedence over SSD; anything not flagged as either is labelled as an HDD.
        /// </summary>
        private string GetModelType()
        {
            if (_diskModel.IsOptaneModule == true)
            {
                // Every branch builds the same prefix, the localized Type enum string followed by
                // a space; only the kind resource that follows it differs.
                return _resourceFetcher.GetEnumString(_diskModel.Type) + " " +  _resourceFetcher.Fetch(ResourceKeys.DisksPage_OptaneModuleModel);
            }
            else if (_diskModel.IsSsd == true)
            {
                return _resourceFetcher.GetEnumString(_diskModel.Type) + " " + _resourceFetcher.Fetch(ResourceKeys.DisksPage_SsdModel);
            }

            // Disks whose Optane and SSD flags are both null or false fall through to this HDD
            // label.
            return _resourceFetcher.GetEnumString(_diskModel.Type) + " " + _resourceFetcher.Fetch(ResourceKeys.DisksPage_HddModel);
        }

        #endregion


        /// <summary>
        /// There is one keyed verifier per gated action. Each one is handed _diskModel on every
        /// visibility read, so its verdict tracks the model's current state.
        /// </summary>
        private readonly IVerifier<IDiskModel> _spareDiskVerifier;
        private readonly IVerifier<IDiskModel> _markDiskAsNormalVerifier;
        private readonly IVerifier<IDiskModel> _availableDiskVerifier;
        private readonly IVerifier<IDiskModel> _clearMetadataVerifier;

        private readonly IDiskModel _diskModel;
        private readonly IDiskActions _diskActions;
        private readonly IContextSwitcher<DiskContextEnum, IDiskModel> _contextSwitcher;
        private readonly IResourceFetcher _resourceFetcher;
        private readonly IToast _toast;

        /// <summary>
        /// IsActionsEnabled reads this flag. It is set and cleared around each command's await, and
        /// it starts false by default.
        /// </summary>
        private bool _isActionPending;
    }
}
