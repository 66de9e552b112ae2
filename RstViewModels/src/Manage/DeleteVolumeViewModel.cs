namespace RstViewModels.Manage
{
    using System;
    using System.Windows.Input;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using RstInterfaces.Utils;
    using RstUtils;

    /// <summary>
    /// View model for deleting volumes.
    /// </summary>
    /// <seealso cref="RstUtils.NotifyPropertyChanged" />
    public class DeleteVolumeViewModel : NotifyPropertyChanged, IContextWithReload
    {
        /// <summary>
        /// The data template resource name
        /// </summary>
        private const string _dataTemplateResourceName = "DeleteVolumeTemplate";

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
        /// Initializes a new instance of the <see cref="DeleteVolumeViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="contextSwitcher">The context switcher.</param>
        /// <param name="resourceFetcher">The resource fetcher.</param>
        /// <param name="toast">The toast.</param>
        public DeleteVolumeViewModel(IVolumeModel model, IContextSwitcher contextSwitcher, IResourceFetcher resourceFetcher, IToast toast)
        {
            this._model = model;
            this._contextSwitcher = contextSwitcher;
            this._resourceFetcher = resourceFetcher;
            this._toast = toast;

            // Delete is offered only if the model allows it when this view model is built; the
            // flag is not re-evaluated later, even if the volume's state changes.
            this.IsDeleteEnabled = this._model.CanDelete();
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
        /// Gets the delete command.
        /// </summary>
        /// <value>
        /// The delete command.
        /// </value>
        public ICommand DeleteCommand
        {
            get
            {
                // Each read of the property yields a new command, so a binding that reads it twice
                // holds two distinct command objects.
                return new RelayCommand(this.Delete);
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
        /// Gets a value indicating whether this instance is delete enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is delete enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeleteEnabled { get; private set; }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        public void Reload()
        {
            // IsCancelEnabled is false only while a delete is running, so a reload during the
            // operation leaves this screen in place. The toast and the return to the overview then
            // still happen when the delete completes.
            if (this.IsCancelEnabled)
            {
                this._contextSwitcher.SetDefaultContext();
            }
        }

        /// <summary>
        /// Deletes this instance.
        /// </summary>
        private async void Delete()
        {
            // Both buttons are turned off before the await so that a second delete or a cancel
            // cannot start while the first delete is still pending.
            this.IsCancelEnabled = false;
            this.IsDeleteEnabled = false;
            // The properties have plain auto setters that raise no notification. An empty property
            // name tells the bindings to re-read every property, which makes them pick up the two
            // flags just cleared.
            this.OnPropertyChanged(string.Empty);
            // The model's result only chooses the toast text. The view returns to the overview
            // afterwards whether the delete succeeded or failed.
            this.SendActionToast(await this._model.Delete());
            this.Cancel();
        }

        /// <summary>
        /// Sends the action toast.
        /// </summary>
        /// <param name="isActionSuccessful">if set to <c>true</c> [is action successfull].</param>
        private void SendActionToast(bool isActionSuccessful)
        {
            var toastTitleResourceKey = ResourceKeys.DeleteNotification;
            var toastMessageResourceKey = isActionSuccessful ? ResourceKeys.PassDeleteMessage : ResourceKeys.FailDeletingMessage;

            // The message resource is used as a format string, with the volume name as argument
            // {0}.
            this._toast.SendInfo(this._resourceFetcher.Fetch(toastTitleResourceKey), string.Format(this._resourceFetcher.Fetch(toastMessageResourceKey), this._model.Name));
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
