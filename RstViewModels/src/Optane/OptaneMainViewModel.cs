namespace RstViewModels.Optane {
    using global::Autofac;
    using global::Autofac.Features.AttributeFilters;
    using global::Autofac.Features.Indexed;
    using NLog;
    using RST.Event;
    using RstInterfaces;
    using RstInterfaces.ActivityManagement;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using RstInterfaces.Exceptions;
    using RstInterfaces.Optane;
    using RstInterfaces.Optane.Models;
    using RstInterfaces.Utils;
    using RstInterfaces.Verifiers;
    using RstUtils;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using VerifierExtension = RstUtils.Verifiers.VeriferExtension;

    /// <summary>
    /// Optane view model implementing tab content
    /// </summary>
    /// <seealso cref="RstViewModels.AbstractTabViewModel" />
    /// <seealso cref="RstInterfaces.Optane.IOptaneMainViewModel" />
    public class OptaneMainViewModel : AbstractTabViewModel, IOptaneMainViewModel, IContextSwitcher<OptaneStatusEnum, IOptaneModel>, IContextSwitcher {        
        private const string _dataTemplateResourceName = "OptaneMainTemplate";

        public string DataTemplateResourceName => _dataTemplateResourceName;

        #region Fields

        private readonly ICommand _closeErrorForEnablingCommand;
        private readonly ICommand _closeErrorForDisablingCommand;
        private readonly ICommand _closeAppCommand;
        private readonly ICommand _rebootCommand;
        private IContext _currentChildViewModel;
        private OptaneStatusEnum _currentOptaneStatus;
        private ICommand _closeErrorCommand;
        private string _errorButtonText;
        private bool _showAlertIcon;
        private bool _displayIntelPageLink;
        private bool _isPinningEnabled;
        private bool _isToolTipVisible;
        private string _pinningInfoMessage;
        private bool _isSelected;
        private IVerifier _pinningAvaliableVerifier;
        private readonly ILogger _logger;
        private IExceptionRaiser<HsaExceptionBase> _exceptionRaiser;
        private IResourceFetcher _resourceFetcher;
        private IPinningActions _pinningManager;
        private IIndex<OptaneStatusEnum, Func<IContextSwitcher<OptaneStatusEnum, IOptaneModel>, IOptaneModel, IContext>> _optaneContextDict;
        private IRstAnyEventProvider _rstAnyEventProvider;
        private IExceptionHandler _exceptionHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OptaneMainViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="logger">Logging mechanism</param>
        /// <param name="avaliableVerifier">The avaliable verifier.</param>
        /// <param name="exceptionRaiser">Creates exceptions.</param>
        /// <param name="volatileOptaneOptimizationModelFunc">Donwloads optimziation model</param>
        /// <param name="cacheDataStatisticsModelFunc">Downloads optane model</param>
        /// <param name="resourceFetcher">Resource manager</param>
        /// <param name="pinningManager">Pinning manager</param>
        /// <param name="optaneContextDict">Dictionary mapping OptaneStatusEnum to an optane context</param>
        /// <param name="rstAnyEventProvider">Provides notification about events</param>
        /// <param name="exceptionHandler">Handles raised exceptions</param>
        public OptaneMainViewModel(IOptaneModel model,
                                   ILogger logger,
                                   [KeyFilter(VerifiersEnum.OptaneAvailable)] IVerifier avaliableVerifier,
                                   IExceptionRaiser<HsaExceptionBase> exceptionRaiser,
                                   Func<IEnumerable<IOptaneOptimizationInfoModel>> volatileOptaneOptimizationModelFunc,
                                   Func<ICacheDataStatisticsModel> cacheDataStatisticsModelFunc,
                                   IResourceFetcher resourceFetcher,
                                   IPinningActions pinningManager,
                                   IIndex<OptaneStatusEnum, Func<IContextSwitcher<OptaneStatusEnum, IOptaneModel>, IOptaneModel, IContext>> optaneContextDict,
                                   IRstAnyEventProvider rstAnyEventProvider,
                                   IExceptionHandler exceptionHandler) {
            this.Model = model;
            this._logger = logger;
            this._closeAppCommand = new RstUtils.RelayCommand(CloseAppHandler, null);
            this._closeErrorForEnablingCommand = new RstUtils.RelayCommand(this.CloseErrorForEnablingCommandHandler, null);
            this._closeErrorForDisablingCommand = new RstUtils.RelayCommand(this.CloseErrorForDisablingCommandHandler, null);
            this._rebootCommand = new RstUtils.RelayCommand(this.RebootCommandHandler, null);
            this._pinningAvaliableVerifier = avaliableVerifier;
            this._exceptionRaiser = exceptionRaiser;
            this._resourceFetcher = resourceFetcher;
            this._pinningManager = pinningManager;
            this._optaneContextDict = optaneContextDict;
            this._rstAnyEventProvider = rstAnyEventProvider;
            // Every event batch refreshes the model first, so the warnings below read fresh disk
            // state; subscribing here means the handler can fire before the constructor finishes.
            this._rstAnyEventProvider.RstAnyEvent += this.OptaneRstAnyEventHandle;
            this._exceptionHandler = exceptionHandler;

            // Pinning flags are set before the first child page is built, so that page sees the
            // verifier result from the start.
            this.UpdatePinningVisibility();

            this._pinningManager.StatusChanged += this.CheckPinningService;

            // Status changes are subscribed before UpdateChildModel runs, so a change raised
            // during construction still reaches StatusChanged.
            this.Model.StatusChanged += this.StatusChanged;

            this.UpdateChildModel();
        }

        /// <summary>
        /// Async void: an exception from RefreshModel or from the handler is not returned to the
        /// event provider. Only one notice is raised per batch; SMART events win over both
        /// recovery-volume events when several arrive together.
        /// </summary>
        private async void OptaneRstAnyEventHandle(object sender, IEnumerable<RstEvents> e) {
            await this.Model.RefreshModel();
            if (e.Any(x => x == RstEvents.SmartData || x == RstEvents.OptaneSmartData)) {
                this.ThrowSmartEventToast();
            } else if (e.Any(x => x == RstEvents.RecoveryVolumeTakeOver)) {
                this._exceptionHandler.Handle(this._exceptionRaiser.ThrowException(ErrorCode.RecoveryVolumeExistsWarning, null));
            } else if (e.Any(x => x == RstEvents.RecoveryVolumeCreated)) {
                this._exceptionHandler.Handle(this._exceptionRaiser.ThrowException(ErrorCode.RecoveryVolumeCreatedInformation, null));
            }
        }

        private void ThrowSmartEventToast() {
            // The && binds tighter than ||, so either a fast disk reporting SMART data or the
            // matching concatenation state raises the warning. FastDisk is null-checked, but
            // OptaneStatus is read without a check.
            if (this.Model.FastDisk.IsNotNull() && this.Model.FastDisk.Smart ||
                            this.Model.OptaneStatus.ConcatenationState == RST.Types.OptaneVolumeConcatStateEnum.OpTypeVolFastDiskHasSmartData) {
                this._exceptionHandler.Handle(this._exceptionRaiser.ThrowException(ErrorCode.OptaneDiskHasSmartWarning, null));
            }

            // Checked separately from the fast disk, so both warnings can be raised for one event.
            if (this.Model.SlowDisk.IsNotNull() && this.Model.SlowDisk.Smart ||
                            this.Model.OptaneStatus.ConcatenationState == RST.Types.OptaneVolumeConcatStateEnum.OpTypeVolSlowDiskHasSmartData) {
                this._exceptionHandler.Handle(this._exceptionRaiser.ThrowException(ErrorCode.HardDiskHasSmartWarning, null));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the title of the containing tab
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title => this._resourceFetcher.Fetch(ResourceKeys.OptaneTitle);
        
        /// <summary>
        /// Gets the icon text.
        /// </summary>
        /// <value>
        /// The icon text.
        /// </value>
        public char IconText => '\uE9AD';

        /// <summary>
        /// Gets the current child view model.
        /// </summary>
        /// <value>
        /// The current child view model.
        /// </value>
        public IContext CurrentChildViewModel {
            get { return this._currentChildViewModel; }
            private set {
                this._currentChildViewModel = value;
                this.OnPropertyChanged();
            }
        }
        
        public ICommand RebootCommand => this._rebootCommand;

        /// <summary>
        /// Gets the close error handling command
        /// </summary>
        /// <value>
        /// The close error command.
        /// </value>
        public ICommand CloseErrorCommand {
            get { return this._closeErrorCommand; }
            private set {
                this._closeErrorCommand = value;
                this.OnPropertyChanged();
                this.OnPropertyChanged(nameof(this.DisplayCloseErrorButton));
            }
        }

        /// <summary>
        /// Gets the error button text.
        /// </summary>
        /// <value>
        /// The error button text.
        /// </value>
        public string ErrorButtonText {
            get { return this._errorButtonText; }
            private set {
                if (value == this._errorButtonText) {
                    return;
                }
                this._errorButtonText = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show alert icon].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show alert icon]; otherwise, <c>false</c>.
        /// </value>
        public override bool ShowAlertIcon {
            get { return this._showAlertIcon; }
            protected set {
                this._showAlertIcon = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is closing blocked.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is closing blocked; otherwise, <c>false</c>.
        /// </value>
        public bool IsClosingBlocked {
            get {
                // Every status must be listed in one of the two groups; a status added to the enum
                // but not here makes this getter throw ArgumentOutOfRange.
                switch (this._currentOptaneStatus) {
                    case OptaneStatusEnum.Enabled:
                    case OptaneStatusEnum.AccelerationEnabled:
                    case OptaneStatusEnum.Disabled:
                    case OptaneStatusEnum.ErrorOptaneRstDisabled:
                    case OptaneStatusEnum.ErrorSlowDiskSata:
                    case OptaneStatusEnum.ErrorSlowDiskRpmSetting:
                    case OptaneStatusEnum.ErrorFastDiskExists:
                    case OptaneStatusEnum.ErrorMemoryTooSmall:
                    case OptaneStatusEnum.ErrorMemoryTooBig:
                    case OptaneStatusEnum.ErrorSystemVolumeOnSlowDisk:
                    case OptaneStatusEnum.ErrorUnsupportedIrrtFormat:
                    case OptaneStatusEnum.ErrorAfterdarkRequirementsNotMet:
                    case OptaneStatusEnum.Error:
                    case OptaneStatusEnum.ErrorProcAndChipsetSettingMismatch:
                        return false;
                    // Closing is blocked while an enable or disable runs or a reboot is pending.
                    case OptaneStatusEnum.EnablingInProgress:
                    case OptaneStatusEnum.DisablingInProgress:
                    case OptaneStatusEnum.ErrorOptaneRstDisabling:
                    case OptaneStatusEnum.Reboot:
                    case OptaneStatusEnum.ErrorReserveRebootRequired:
                        return true;
                    default:
                        throw this._exceptionRaiser.ThrowException(ErrorCode.ArgumentOutOfRange);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [display close error button].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [display close error button]; otherwise, <c>false</c>.
        /// </value>
        public bool DisplayCloseErrorButton => this.CloseErrorCommand != null;

        /// <summary>
        /// Gets a value indicating whether [display Intel page link].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [display Intel page link]; otherwise, <c>false</c>.
        /// </value>
        public bool DisplayIntelPageLink {
            get { return this._displayIntelPageLink; }
            private set {
                if (value == this._displayIntelPageLink) {
                    return;
                }
                this._displayIntelPageLink = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is pinning enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this is pinning enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsPinningEnabled {
            get { return this._isPinningEnabled; }
            set {
                this._isPinningEnabled = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is tooltip visible.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this is tooltip visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsToolTipVisible {
            get { return this._isToolTipVisible; }
            set {
                this._isToolTipVisible = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the pinning info message.
        /// </summary>
        /// <value>
        /// The pinning info message.
        /// </value>
        public string PinningInfoMessage {
            get { return this._pinningInfoMessage; }
            set {
                this._pinningInfoMessage = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public override bool IsSelected {
            get { return this._isSelected; }
            set {
                if (this._isSelected != value) {
                    this._isSelected = value;
                    this.OnPropertyChanged();
                }
            }
        }

        private IOptaneModel Model { get; }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Static and empty: the close command only has to exist for binding, and closing needs no
        /// model work.
        /// </summary>
        private static void CloseAppHandler() {
            // Nothing needs to be done to close the UI app.
        }

        private void RebootCommandHandler() {
            this.Model.Reboot();
        }

        /// <summary>
        /// Closes the error for disabling command handler.
        /// </summary>
        private void CloseErrorForDisablingCommandHandler() {
            //// check if optane is in fact disabled
            //// yes -> model status disabled
            //// no -> model status enabled
            this.Model.Status = this.Model.OptaneStatus.GetCorrectEnabledStatus();
        }

        /// <summary>
        /// Closes the error for enabling command handler.
        /// </summary>
        private void CloseErrorForEnablingCommandHandler() {
            //// model status disabled
            this.Model.Status = OptaneStatusEnum.Disabled;
        }

        private void StatusChanged(object sender, IOptaneStatusChangedEventArgs optaneStatusChangedEventArgs) {
            // A repeat of the current status does not rebuild the child page, which would
            // otherwise dispose and recreate it.
            if (optaneStatusChangedEventArgs.NewStatus == this._currentOptaneStatus) {
                return;
            }

            this.UpdateChildModel();
        }
        
        /// <summary>
        /// Updates the child view model according to the current status.
        /// </summary>
        private void UpdateChildModel() {
            // The status is read from the model, not from the event args, so the page matches the
            // model even if it moved on again.
            this._currentOptaneStatus = this.Model.Status;
            this.UpdatePinningVisibility();

            // The link is shown for this status only.
            if (this._currentOptaneStatus == OptaneStatusEnum.ErrorSystemVolumeOnSlowDisk) {
                //// add link to intel webside
                this.DisplayIntelPageLink = true;
            } else {
                this.DisplayIntelPageLink = false;
            }

            switch (this._currentOptaneStatus) {
                case OptaneStatusEnum.ErrorSystemVolumeOnSlowDisk:
                    //// notification with alert icon
                    this.ShowAlertIcon = true;
                    break;
                case OptaneStatusEnum.Error:
                    //// notification with alert icon
                    this.ShowAlertIcon = true;
                    break;
                default:
                    //// no alert icon
                    this.ShowAlertIcon = false;
                    break;
            }

            // Runs after the switch above, so for Enabled this decides the alert icon; the SMART
            // states raise warnings instead and leave the icon false as set above.
            if (this._currentOptaneStatus == OptaneStatusEnum.Enabled) {
                switch (this.Model.OptaneStatus.ConcatenationState) {
                    case RST.Types.OptaneVolumeConcatStateEnum.OpTypeVolFastDiskHasSmartData:
                    case RST.Types.OptaneVolumeConcatStateEnum.OpTypeVolSlowDiskHasSmartData:
                        this.ThrowSmartEventToast();
                        break;
                    default:
                        this.ShowAlertIcon = false;
                        break;
                }
            }

            // Always last, so the new page is built after the alert and pinning flags are set.
            this.SwitchContext(this._currentOptaneStatus, this.Model);
        }

        private void UpdatePinningVisibility() {
            this.IsPinningEnabled = VerifierExtension.Validate(this._pinningAvaliableVerifier);
            this.IsToolTipVisible = !this.IsPinningEnabled;
            // The verifier's message is copied only when pinning is unavailable; otherwise the
            // previous message stays but its tooltip is hidden.
            if (this.IsToolTipVisible) {
                this.PinningInfoMessage = this._pinningAvaliableVerifier.ErrorMessage;
            }
        }

        private void CheckPinningService(object sender, bool e) {
            this.UpdatePinningVisibility();
        }
        #endregion

        public void SwitchContext(OptaneStatusEnum action, IOptaneModel args) {
            // The index lookup throws for a status with no registered factory; only a factory that
            // returns null reaches the fallback below.
            IContext viewModel = this._optaneContextDict[action](this, args);
            if (viewModel == null) {
                // The page falls back to the default before throwing, so the tab never shows an
                // empty page.
                this.SetDefaultContext();
                this._logger.Warn($"Could not redirect to appropriate view model based on status {this.Model.Status}");
                throw this._exceptionRaiser.ThrowException(ErrorCode.ArgumentOutOfRange);
            }

            // The old page is disposed only once a new one exists, and before the swap, so it
            // stops reacting to model events.
            if (this.CurrentChildViewModel is IDisposable disposableContext) {
                disposableContext.Dispose();
            }
            this.CurrentChildViewModel = viewModel;
        }

        public void SetDefaultContext() {
            // Only Enabled or Disabled is chosen, and the old page is not disposed here, unlike in
            // SwitchContext.
            var defaultViewModel = this.Model.IsOptaneEnabled ? 
                this._optaneContextDict[OptaneStatusEnum.Enabled](this, this.Model)
                : this._optaneContextDict[OptaneStatusEnum.Disabled](this, this.Model);
            this.CurrentChildViewModel = defaultViewModel;
        }
    }
}
