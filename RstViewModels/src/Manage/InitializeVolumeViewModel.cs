namespace RstViewModels.Manage
{
    using System;
    using System.Windows.Input;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using RstInterfaces.Utils;
    using RstUtils;

    /// <summary>
    /// Initialize volume viewmodel. Use this viewmodel to initialize drives
    /// </summary>
    /// <seealso cref="RstUtils.NotifyPropertyChanged" />
    public class InitializeVolumeViewModel : NotifyPropertyChanged, IContextWithReload
    {
        /// <summary>
        /// The data template resource name
        /// </summary>
        private const string _dataTemplateResourceName = "InitializeVolumeTemplate";

        /// <summary>
        /// The model
        /// </summary>
        private IVolumeModel _model;

        /// <summary>
        /// The context switcher
        /// </summary>
        private IContextSwitcher _contextSwitcher;

        /// <summary>
        /// The resource fetcher.
        /// </summary>
        private IResourceFetcher _resourceFetcher;

        /// <summary>
        /// The toast.
        /// </summary>
        private IToast _toast;

        /// <summary>
        /// Initializes a new instance of the <see cref="InitializeVolumeViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="contextSwitcher">The context switcher.</param>
        /// <param name="resourceFetcher">The resource fetcher.</param>
        /// <param name="toast">The toast.</param>
        public InitializeVolumeViewModel(IVolumeModel model, IContextSwitcher contextSwitcher, IResourceFetcher resourceFetcher, IToast toast)
        {
            this._model = model;
            this._contextSwitcher = contextSwitcher;
            this._toast = toast;
            this._resourceFetcher = resourceFetcher;

            // Initialize is offered only if the model allows it at construction; this value is not
            // recomputed later.
            this.IsInitializeEnabled = this._model.CanInitialize();
            this.IsCancelEnabled = true;
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public IVolumeModel Model
        {
            get
            {
                return this._model;
            }

            private set
            {
                if (this._model != value)
                {
                    this._model = value;
                    this.OnPropertyChanged(nameof(this.Model));
                }
            }
        }

        /// <summary>
        /// Gets the initialize command.
        /// </summary>
        /// <value>
        /// The initialize command.
        /// </value>
        public ICommand InitializeCommand
        {
            get
            {
                return new RelayCommand(this.Initialize);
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
        /// Gets a value indicating whether this instance is cancel enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is cancel enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsCancelEnabled { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is initialize enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is initialize enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsInitializeEnabled { get; private set; }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        public void Reload()
        {
            // IsCancelEnabled is false only while initialization is running, so a reload during it
            // keeps this screen until the operation finishes.
            if (this.IsCancelEnabled)
            {
                this._contextSwitcher.SetDefaultContext();
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private async void Initialize()
        {
            // Both buttons are disabled before the await so that initialization cannot be
            // triggered twice or cancelled midway.
            this.IsInitializeEnabled = false;
            this.IsCancelEnabled = false;
            // An empty property name forces every binding to refresh, because these auto setters
            // do not notify.
            this.OnPropertyChanged(string.Empty);
            // The view returns to the overview after the toast, whatever the outcome of the
            // initialization.
            this.SendActionToast(await this._model.Initialize());
            this.Cancel();
        }

        /// <summary>
        /// Sends the action toast.
        /// </summary>
        /// <param name="isSuccessful">if set to <c>true</c> [is successfull].</param>
        private void SendActionToast(bool isSuccessful)
        {
            var toastTitleResource = ResourceKeys.InitailizeVolumeDialogTitle;
            var toastMessageResource = isSuccessful ? ResourceKeys.PassInitializeMessage : ResourceKeys.FailInitializeMessage;
            // Unlike the other actions, this message is used as fetched, with no volume name
            // formatted into it.
            this._toast.SendInfo(this._resourceFetcher.Fetch(toastTitleResource), this._resourceFetcher.Fetch(toastMessageResource));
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
