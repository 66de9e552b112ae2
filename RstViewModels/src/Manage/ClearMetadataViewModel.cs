/*
 * Backs the confirmation dialog that clears a disk's metadata. The command's can-execute check and
 * the enable flag both ask the clear-metadata verifier about this disk. Running the command
 * disables both buttons, awaits the disk action, reports the outcome in a toast and returns to the
 * default context. Reload also returns to the default context, unless an operation is in progress.
 */
namespace RstViewModels.Manage
{
    using System.Windows.Input;
    using global::Autofac.Features.AttributeFilters;
    using RstInterfaces.ActivityManagement;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using RstInterfaces.Utils;
    using RstInterfaces.Verifiers;
    using RstUtils;
    using RstUtils.Verifiers;

    public class ClearMetadataViewModel : NotifyPropertyChanged, IContextWithReload
    {
        private const string _dataTemplateResourceName = "ClearMetadataTemplate";
        private readonly IDiskModel _model;
        private readonly IContextSwitcher _contextSwitcher;
        private readonly IDiskActions _diskActions;
        private readonly IVerifier<IDiskModel> _clearDiskMetadataVerifier;
        private readonly IToast _toast;
        private readonly IResourceFetcher _resourceFetcher;
        private bool _isCancelEnabled;
        private bool _isClearMetadataEnabled;

        public ClearMetadataViewModel(IDiskModel model, IDiskActions diskActions, IResourceFetcher resourceFetcher, IToast toast, [KeyFilter(VerifiersEnum.ClearDiskMetadata)] IVerifier<IDiskModel> clearDiskMetadataVerifier, IContextSwitcher contextSwitcher) : base()
        {
            _model = model;
            _contextSwitcher = contextSwitcher;
            _clearDiskMetadataVerifier = clearDiskMetadataVerifier;
            _diskActions = diskActions;
            _resourceFetcher = resourceFetcher;
            _toast = toast;

            // Each dependency except the toast is null-checked after it is assigned.
            _model.ThrowOnNull(nameof(_model));
            _contextSwitcher.ThrowOnNull(nameof(_contextSwitcher));
            _clearDiskMetadataVerifier.ThrowOnNull(nameof(_clearDiskMetadataVerifier));
            _diskActions.ThrowOnNull(nameof(_diskActions));
            _resourceFetcher.ThrowOnNull(nameof(_resourceFetcher));

            _isCancelEnabled = true;
            _isClearMetadataEnabled = true;
        }

        public string DiskName
        {
            // Shows the disk's Model string, which is also used in the toast text.
            get => _model.Model;
        }

        public ICommand ClearMetadataCommand => new RelayCommand(ClearMetadata, CanClearMetadata);

        public ICommand CancelCommand => new RelayCommand(Cancel);

        public string DataTemplateResourceName => _dataTemplateResourceName;

        public bool IsCancelEnabled
        {
            get => _isCancelEnabled;
            set
            {
                if (_isCancelEnabled != value)
                {
                    _isCancelEnabled = value;
                    OnPropertyChanged(nameof(IsCancelEnabled));
                }
            }
        }

        public bool IsClearMetadataEnabled
        {
            get => _isClearMetadataEnabled;
            set
            {
                // With the short-circuit &&, assigning false skips the verifier, while assigning
                // true still gives false if the verifier rejects the disk. The change is raised on
                // every set, even when the value stays the same.
                _isClearMetadataEnabled = value && _clearDiskMetadataVerifier.Validate(_model);
                OnPropertyChanged(nameof(IsClearMetadataEnabled));
            }
        }

        /// <summary>
        /// Does nothing while clearing is running (cancel disabled), so a reload cannot close the
        /// dialog in the middle of the action.
        /// </summary>
        public void Reload()
        {
            if (IsCancelEnabled)
            {
                _contextSwitcher.SetDefaultContext();
            }
        }

        private bool CanClearMetadata() => _clearDiskMetadataVerifier.Validate(_model);

        private async void ClearMetadata()
        {
            // Both flags are cleared before the await so that the buttons stay off while the
            // action runs; the dialog closes whatever the result.
            IsClearMetadataEnabled = false;
            IsCancelEnabled = false;
            SendActionToast(await _diskActions.ClearMetadata.InvokeAsync(_model));
            Cancel();
        }

        private void Cancel()
        {
            _contextSwitcher.SetDefaultContext();
        }

        private void SendActionToast(bool isActionSuccessful)
        {
            // Success and failure use different message keys, each formatted with the disk's Model
            // string under the Confirmation caption.
            ResourceKeys requestedText = isActionSuccessful ? ResourceKeys.MetadataCleared : ResourceKeys.FailedClearMetadata;
            string caption = _resourceFetcher.Fetch(ResourceKeys.Confirmation);
            _toast.SendInfo(caption, string.Format(_resourceFetcher.Fetch(requestedText), _model.Model));
        }
    }
}
