namespace RstViewModels.Manage
{
    using global::Autofac.Features.AttributeFilters;
    using RstInterfaces.ActivityManagement;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using RstInterfaces.Utils;
    using RstInterfaces.Verifiers;
    using RstUtils;
    using RstUtils.Verifiers;
    using System.Windows.Input;

    /// <summary>
    /// Mark as spare view model
    /// </summary>
    /// <seealso cref="RstInterfaces.Base.IContextWithReload" />
    public class MarkAsSpareDiskViewModel : NotifyPropertyChanged, IContextWithReload
    {
        /// <summary>
        /// The data template resource name
        /// </summary>
        private const string _dataTemplateResourceName = "MarkAsSpareDiskTemplate";

        /// <summary>
        /// The model.
        /// </summary>
        private readonly IDiskModel _model;

        /// <summary>
        /// The disk actions.
        /// </summary>
        private readonly IDiskActions _diskActions;

        /// <summary>
        /// The context switcher.
        /// </summary>
        private readonly IContextSwitcher _contextSwitcher;

        /// <summary>
        /// The toast.
        /// </summary>
        private readonly IToast _toast;

        /// <summary>
        /// The resource fetcher.
        /// </summary>
        private readonly IResourceFetcher _resourceFetcher;

        /// <summary>
        /// The spare disk verifier.
        /// </summary>
        private readonly IVerifier<IDiskModel> _spareDiskVerifier;

        /// <summary>
        /// The cancel enabled.
        /// </summary>
        private bool _isCancelEnabled;

        /// <summary>
        /// The mark as spare enabled.
        /// </summary>
        private bool _isMarkAsSpareEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkAsSpareDiskViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="diskActions">The disk actions.</param>
        /// <param name="contextSwitcher">The context switcher.</param>
        /// <param name="resourceFetcher">The resource fetcher.</param>
        /// <param name="spareDiskVerifier">The spare disk verifier.</param>
        /// <param name="toast">The toast.</param>
        public MarkAsSpareDiskViewModel(IDiskModel model, IDiskActions diskActions, IContextSwitcher contextSwitcher, IResourceFetcher resourceFetcher, [KeyFilter(VerifiersEnum.SpareDiskReq)] IVerifier<IDiskModel> spareDiskVerifier, IToast toast)
        {
            this._model = model;
            this._diskActions = diskActions;
            this._contextSwitcher = contextSwitcher;
            this._resourceFetcher = resourceFetcher;
            this._toast = toast;
            this._spareDiskVerifier = spareDiskVerifier;

            // The fields are checked only after all of them are assigned, so any null argument
            // throws here, before any setter runs the verifier.
            this._model.ThrowOnNull(nameof(this._model));
            this._diskActions.ThrowOnNull(nameof(this._diskActions));
            this._contextSwitcher.ThrowOnNull(nameof(this._contextSwitcher));
            this._resourceFetcher.ThrowOnNull(nameof(this._resourceFetcher));
            this._toast.ThrowOnNull(nameof(this._toast));
            this._spareDiskVerifier.ThrowOnNull(nameof(this._spareDiskVerifier));

            this.IsCancelEnabled = true;
            // The value is passed through the verifier in the setter, so this line can still leave
            // the action disabled.
            this.IsMarkAsSpareEnabled = true;
        }

        /// <summary>
        /// Gets the name of the data template resource.
        /// </summary>
        /// <value>
        /// The name of the data template resource.
        /// </value>
        public string DataTemplateResourceName
        {
            get
            {
                return _dataTemplateResourceName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is mark as spare enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is mark as spare enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsMarkAsSpareEnabled
        {
            get
            {
                return _isMarkAsSpareEnabled;
            }

            set
            {
                // The verifier is re-run on every assignment. Setting the property to false never
                // calls it, and setting it to true enables the action only if the disk passes the
                // check.
                _isMarkAsSpareEnabled = value && this._spareDiskVerifier.Validate(this._model);

                this.OnPropertyChanged(nameof(this.IsMarkAsSpareEnabled));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is cancel enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is cancel enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsCancelEnabled
        {
            get
            {
                return _isCancelEnabled;
            }

            set
            {
                _isCancelEnabled = value;
                this.OnPropertyChanged(nameof(this.IsCancelEnabled));
            }
        }

        /// <summary>
        /// Gets the mark as spare command.
        /// </summary>
        /// <value>
        /// The mark as spare command.
        /// </value>
        public ICommand MarkAsSpareCommand
        {
            get
            {
                return new RelayCommand(this.MarkAsSpare);
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(this.Cancel);
            }
        }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        public void Reload()
        {
            // IsCancelEnabled is false only while marking is in progress, so a reload during it
            // does not interrupt this screen.
            if (this.IsCancelEnabled)
            {
                this._contextSwitcher.SetDefaultContext();            
            }
        }

        /// <summary>
        /// Executes the mark it as a spare disk.
        /// </summary>
        private async void MarkAsSpare()
        {
            // These setters notify on their own, so unlike the volume screens, no blanket
            // property-changed call is needed.
            this.IsMarkAsSpareEnabled = false;
            this.IsCancelEnabled = false;
            // The action's result only chooses the toast text. The screen returns to the overview
            // either way.
            this.SendActionToast(await this._diskActions.MarkAsSpare.InvokeAsync(this._model));
            this.Cancel();
        }

        /// <summary>
        /// Sends the action toast.
        /// </summary>
        /// <param name="isActionSuccessful">if set to <c>true</c> [is action successfull].</param>
        private void SendActionToast(bool isActionSuccessful)
        {
            var toastMessageResource = isActionSuccessful ? ResourceKeys.DiskMarkedAsSpare : ResourceKeys.FailedDiskMarkAsSpare;
            // The disk's Model value is formatted into the message as argument {0}.
            this._toast.SendInfo(this._resourceFetcher.Fetch(ResourceKeys.MarkAsSpareDisk), string.Format(this._resourceFetcher.Fetch(toastMessageResource), this._model.Model));
        }

        /// <summary>
        /// Cancel this instance.
        /// </summary>
        private void Cancel()
        {
            this._contextSwitcher.SetDefaultContext();
        }
    }
}
