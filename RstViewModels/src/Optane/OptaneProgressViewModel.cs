namespace RstViewModels.Optane {
    using RstInterfaces;
    using RstInterfaces.Components;
    using RstInterfaces.Optane;
    using RstInterfaces.Optane.Models;
    using RstInterfaces.Utils;
    using System;

    /// <summary>
    /// View model handing ui logic for progress display
    /// </summary>
    /// <seealso cref="RstViewModels.AbstractOptaneViewModel" />
    public class OptaneProgressViewModel : AbstractOptaneViewModel {
        #region Fields

        private uint? _progress;
        private bool _isProgressVisible;
        private readonly IResourceFetcher _resourceFetcher;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OptaneProgressViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="processNameKey">The name of ongoing process.</param>
        /// <param name="reportProgress">Set if the process actually support reporting progress</param>
        /// <param name="resourceFetcher">Resources downloader</param>
        public OptaneProgressViewModel(IOptaneModel model, ResourceKeys processNameKey, bool reportProgress, IResourceFetcher resourceFetcher)
            : base(model) {
            this._resourceFetcher = resourceFetcher;
            this.ProcessName = this._resourceFetcher.Fetch(processNameKey);
            // Only processes that report progress listen to status changes; the others keep
            // Progress null, which the view can show as indeterminate.
            if (reportProgress) {
                this.Model.StatusChanged += this.Model_OptaneStatusChanged;
            } else {
                // view model is binded, so notification is fired
                this.Progress = null;
            }

            // progress is visible after some delay, so async operations can show UI's conting
            this.IsProgressVisible = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the progress of current process.
        /// </summary>
        /// <value>
        /// The progress.
        /// </value>
        public uint? Progress {
            get { return this._progress; }
            set {
                this._progress = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is progress visible.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is progress visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsProgressVisible {
            get { return this._isProgressVisible; }
            set {
                this._isProgressVisible = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the name of the process.
        /// </summary>
        /// <value>
        /// The name of the process.
        /// </value>
        public string ProcessName { get; }

        /// <summary>
        /// Gets the name of the data template resource.
        /// </summary>
        /// <value>
        /// The name of the data template resource.
        /// </value>
        public override string DataTemplateResourceName => "OptaneProgressView";
        #endregion

        #region Event Handlers

        private void Model_OptaneStatusChanged(object sender, IOptaneStatusChangedEventArgs e) {
            // The bar appears on the first positive value and is never hidden here, so a quick
            // operation that only reports 0 never shows it.
            if (e.Progress > 0 && !this.IsProgressVisible)
            {
                this.IsProgressVisible = true;
            }

            // Null and numeric values compare as lifted nullables, so a change from null to 0 is
            // still raised.
            if (this.Progress != e.Progress) {
                this.Progress = e.Progress;
            }
        }
        #endregion
    }
}
