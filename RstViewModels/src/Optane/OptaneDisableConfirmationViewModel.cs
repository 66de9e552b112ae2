namespace RstViewModels.Optane
{
    using NLog;
    using RstInterfaces.ActivityManagement;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using RstInterfaces.Utils;
    using RstUtils;
    using RstInterfaces.Exceptions;
    using RstInterfaces.Optane.Models;

    public class OptaneDisableConfirmationViewModel : AbstractOptaneViewModel
    {
        private IContextSwitcher<OptaneStatusEnum, IOptaneModel> _contextSwitcher;
        private IDiskActions _diskActions;

        public OptaneDisableConfirmationViewModel(IOptaneModel model,
            ResourceKeys confirmHeaderKey,
            ResourceKeys confirmMessageKey,
            IResourceFetcher resourceFetcher,
            IContextSwitcher<OptaneStatusEnum, IOptaneModel> contextSwitcher)
            : base(model)
        {
            // Starts false, so unless the view sets it, a successful disable does not move to the
            // post disable screen.
            ShouldSwitch = false;
            _contextSwitcher = contextSwitcher;
            DisableCommand = new RelayCommand(DisableOptane, null);
            // Cancel only returns to the default context; nothing on the model is changed.
            CancelCommand = new RelayCommand(_contextSwitcher.SetDefaultContext, null);
            ConfirmationHeader = resourceFetcher.Fetch(confirmHeaderKey);
            ConfirmationMessage = resourceFetcher.Fetch(confirmMessageKey);
        }

        /// <summary>
        /// Command to be executed if the user has indicated to Disable memory
        /// </summary>
        public RelayCommand DisableCommand { get; }

        /// <summary>
        /// Command to be executed if the user has indicated to Cancel operation
        /// </summary>
        public RelayCommand CancelCommand { get; }

        /// <summary>
        /// Resource value for this control's header
        /// </summary>
        public string ConfirmationHeader { get; }

        /// <summary>
        /// Resource value for this control indicating purpose of existing
        /// </summary>
        public string ConfirmationMessage { get; }

        /// <summary>
        /// Flag indicating whether or not the UI should
        /// switch to the post disable screen upon success
        /// </summary>
        public bool ShouldSwitch { get; set; }

        /// <summary>
        /// Flag to dictate whether or not to show the ui warning about
        /// hybrid with raided HDDs
        /// </summary>
        public bool ShowBeforeHybridDiskMoveWarning => (Model.OptaneControllerModel?.IsSafeDeviceRemovalSupported ?? false)
                                                        && Model.SlowDisk.HybridNvmeDiskType == RST.Types.HybridNvmeDiskType.HDD
                                                        && Model.FastDisk.HybridNvmeDiskType == RST.Types.HybridNvmeDiskType.NVMe
                                                        && Model.SlowDisk.HDRaidSubClassCodeInRaid.HasValue
                                                        && Model.FastDisk.HDRaidSubClassCodeInRaid.HasValue;

        /// <summary>
        /// Code data template name for use when locating DataTemplate within resource dictionary
        /// </summary>
        public override string DataTemplateResourceName => "OptaneDisableConfirmationView";

        /// <summary>
        /// async void so it can be bound to a command. Only HsaExceptionBase is caught here; any
        /// other exception escapes to the caller's synchronization context.
        /// </summary>
        private async void DisableOptane()
        {
            try
            {
                // Switch to disable exective screen with transition animation
                _contextSwitcher.SwitchContext(OptaneStatusEnum.ExecutingDisable, Model);

                // ShouldSwitch is read at click time, so whatever the view set before confirming
                // is what gets passed.
                Model.DisableOptane(ShouldSwitch);
            }
            catch (HsaExceptionBase)
            {
                // On failure the executing screen is replaced by the default context so the user
                // is not left on it.
                _contextSwitcher.SetDefaultContext();
            }
        }
    }
}
