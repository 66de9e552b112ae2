namespace RstViewModels.Manage
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using RstInterfaces.Utils;
    using RstUtils;

    /// <summary>
    /// Increase volume size viewmodel.
    /// </summary>
    /// <seealso cref="RstUtils.NotifyPropertyChanged" />
    public class IncreaseVolumeSizeViewModel : NotifyPropertyChanged, IContextWithReload
    {
        /// <summary>
        /// The data template resource name
        /// </summary>
        private const string _dataTemplateResourceName = "IncreaseVolumeSizeTemplate";

        /// <summary>
        /// The model
        /// </summary>
        private IVolumeModel _model;

        /// <summary>
        /// The context switcher.
        /// </summary>
        private IContextSwitcher _contextSwitcher;

        /// <summary>
        /// The resource fetcher.
        /// </summary>
        private IResourceFetcher _resourceFetcher;

        /// <summary>
        /// The volume models function.
        /// </summary>
        private Func<IEnumerable<IVolumeModel>> _volumeModelsFunc;

        /// <summary>
        /// The toast.
        /// </summary>
        private IToast _toast;

        /// <summary>
        /// Initializes a new instance of the <see cref="IncreaseVolumeSizeViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="contextSwitcher">The context switcher.</param>
        /// <param name="resourceFetcher">The resource fetcher.</param>
        /// <param name="volumeModelsFunc">The volume models function.</param>
        /// <param name="toast">The toast.</param>
        public IncreaseVolumeSizeViewModel(IVolumeModel model, IContextSwitcher contextSwitcher, IResourceFetcher resourceFetcher, Func<IEnumerable<IVolumeModel>> volumeModelsFunc, IToast toast)
        {
            this._model = model;
            this._contextSwitcher = contextSwitcher;
            this._resourceFetcher = resourceFetcher;
            this._volumeModelsFunc = volumeModelsFunc;
            this._toast = toast;

            // Increase is offered only if the model allows it at construction time; the flag is
            // not re-evaluated afterwards.
            this.IsIncreaseSizeEnabled = this._model.CanIncreaseSize();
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
        /// Gets the increase volume size command.
        /// </summary>
        /// <value>
        /// The increase volume size command.
        /// </value>
        public ICommand IncreaseVolumeSizeCommand
        {
            get
            {
                return new RelayCommand(this.IncreaseVolumeSize);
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
        /// Gets a value indicating whether this instance is increase size enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is increase size enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsIncreaseSizeEnabled { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is cancel enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is cancel enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsCancelEnabled { get; private set; }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        public void Reload()
        {
            // IsCancelEnabled is false only while the resize is running, so a reload during the
            // operation does not leave this screen.
            if (this.IsCancelEnabled)
            {
                this._contextSwitcher.SetDefaultContext();
            }
        }

        /// <summary>
        /// Cancel this instance.
        /// </summary>
        private void Cancel()
        {
            this._contextSwitcher.SetDefaultContext();
        }

        /// <summary>
        /// Increase volume size.
        /// </summary>
        private async void IncreaseVolumeSize()
        {
            // Both buttons are disabled before the await so the resize cannot be started twice and
            // the screen cannot be left mid-operation.
            this.IsCancelEnabled = false;
            this.IsIncreaseSizeEnabled = false;
            // An empty property name makes the bindings re-read every property, because the auto
            // setters raise no notification of their own.
            this.OnPropertyChanged(string.Empty);
            // The original size is read before the action, as the volume may report its new size
            // once the action has run.
            var originalVolume = this._volumeModelsFunc().TrySingleOrDefault(x => x.Id == this._model.Id);
            this.SendActionToast(await this._model.IncreaseVolumeSize(), originalVolume);
            this.Cancel();
        }

        /// <summary>
        /// Sends the action toast.
        /// </summary>
        /// <param name="isSuccessful">if set to <c>true</c> [is successfull].</param>
        /// <param name="originalVolume">The volume before the resize: Item2 tells whether a single match was found, and Item1 holds that match.</param>
        private void SendActionToast(bool isSuccessful, (IVolumeModel, bool) originalVolume)
        {
            // If no single volume matches, the size is left as an empty string, and the success
            // message is still sent. The size is shown in whole gigabytes; for example, 512.4
            // becomes "512".
            var originalSize = originalVolume.Item2 ? BytesFormatter.ToGigaBytes(originalVolume.Item1.TotalSize).ToString("F0") : string.Empty;

            var toastTitle = this._resourceFetcher.Fetch(ResourceKeys.IncreaseVolumeSize);
            // Only the success message carries the size, as argument {1}. The failure message gets
            // just the name, as argument {0}.
            var toastMessage = isSuccessful ? string.Format(this._resourceFetcher.Fetch(ResourceKeys.IncreaseVolumeSucess), this._model.Name, originalSize)
                                             : string.Format(this._resourceFetcher.Fetch(ResourceKeys.IncreaseVolumeFailed), this._model.Name);
            this._toast.SendInfo(toastTitle, toastMessage);
        }
    }
}
