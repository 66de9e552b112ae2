namespace RstViewModels.Manage
{
    using System;
    using global::Autofac.Features.AttributeFilters;
    using global::Autofac.Features.Indexed;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using RstInterfaces.Components.Array;
    using RstInterfaces.Manage;
    using RstUtils;

    /// <summary>
    /// Manage Page View Model
    /// </summary>
    /// <seealso cref="RstUtils.NotifyPropertyChanged" />
    /// <seealso cref="RstInterfaces.Manage.IManageViewModel" />
    public class ManageViewModel : NotifyPropertyChanged, IManageViewModel, IArrayContextSwitcher
    {
        /// <summary>
        /// The selected content.
        /// </summary>
        private IContextWithReload _selectedContent;

        /// <summary>
        /// The manage model.
        /// </summary>
        private IManageModel _manageModel;

        /// <summary>
        /// The is selected value.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// The is visible value.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// The volume context dictionary.
        /// </summary>
        private IIndex<VolumeContextEnum, Func<IVolumeModel, IContextSwitcher, IContextWithReload>> _volumeContextDict;
        
        /// <summary>
        /// The disk context dictionary.
        /// </summary>
        private IIndex<DiskContextEnum, Func<IDiskModel, IContextSwitcher, IContextWithReload>> _diskContextDic;

        /// <summary>
        /// The array context dictionary.
        /// </summary>
        private IIndex<ArrayContextEnum, Func<IArrayModel, IContextSwitcher, IContextWithReload>> _arrayContextDic;

        /// <summary>
        /// The storage context function.
        /// </summary>
        private Func<IManageViewModel, IContextWithReload> _storageContextFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageViewModel" /> class.
        /// </summary>
        /// <param name="manageModel">The manage model.</param>
        /// <param name="storageContextFunc">The storage context function.</param>
        /// <param name="volumeContextDic">The volume context dic.</param>
        /// <param name="diskContextDic">The disk context dic.</param>
        /// <param name="arrayContextDic">The array context dic.</param>
        public ManageViewModel(IManageModel manageModel, [KeyFilter(StorageContextEnum.ManageStorage)] Func<IContextSwitcher, IContextWithReload> storageContextFunc, IIndex<VolumeContextEnum, Func<IVolumeModel, IContextSwitcher, IContextWithReload>> volumeContextDic, IIndex<DiskContextEnum, Func<IDiskModel, IContextSwitcher, IContextWithReload>> diskContextDic, IIndex<ArrayContextEnum, Func<IArrayModel, IContextSwitcher, IContextWithReload>> arrayContextDic)
        {
            this._manageModel = manageModel;
            // The handler is attached for the lifetime of the model, and nothing here detaches it.
            this._manageModel.Reload += this.OnReload;
            this._volumeContextDict = volumeContextDic;
            this._diskContextDic = diskContextDic;
            this._arrayContextDic = arrayContextDic;
            this._storageContextFunc = storageContextFunc;
            // The default context is set here, at the end of the constructor, so SelectedContent
            // is already set before any Reload event can reach OnReload.
            this.SetDefaultContext();
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            // This title is a fixed literal and does not come from the resource fetcher.
            get { return "Manage"; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                if (this._isSelected != value)
                {
                    this._isSelected = value;
                    // Leaving the page resets it, so returning to it shows the storage overview
                    // and not a half-finished action screen.
                    if (!this._isSelected)
                    {
                        this.SetDefaultContext();
                    }

                    this.OnPropertyChanged(nameof(this.IsSelected));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }

            set
            {
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.OnPropertyChanged(nameof(this.IsVisible));
                }
            }
        }

        /// <summary>
        /// Gets or sets the manage model.
        /// </summary>
        /// <value>
        /// The manage model.
        /// </value>
        public IManageModel ManageModel
        {
            get
            {
                return this._manageModel;
            }

            set
            {
                // Reloads follow the model assigned last.
                if (this._manageModel != value)
                {
                    if (this._manageModel != null) this._manageModel.Reload -= this.OnReload;
                    this._manageModel = value;
                    if (value != null) value.Reload += this.OnReload;
                    this.OnPropertyChanged(nameof(this.ManageModel));
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected content.
        /// </summary>
        /// <value>
        /// The selected content.
        /// </value>
        public IContextWithReload SelectedContent
        {
            get
            {
                return this._selectedContent;
            }

            set
            {
                // Change notification is raised only when the reference differs, so setting the
                // same context again does not rebind the view.
                if (this._selectedContent != value)
                {
                    this._selectedContent = value;
                    this.OnPropertyChanged(nameof(this.SelectedContent));
                }
            }
        }

        /// <summary>
        /// Switches the specified context action.
        /// </summary>
        /// <param name="contextAction">The context action.</param>
        /// <param name="args">Arguments to pass to the context creator.</param>
        public void SwitchContext(VolumeContextEnum contextAction, IVolumeModel args)
        {
            // The indexer throws if no factory is registered for the key. Each call creates a new
            // context and passes this instance as its switcher.
            this.SelectedContent = this._volumeContextDict[contextAction](args, this);
        }

        /// <summary>
        /// Switches the specified context action.
        /// </summary>
        /// <param name="action">The context action.</param>
        /// <param name="args">Arguments to pass to the context creator.</param>
        public void SwitchContext(DiskContextEnum action, IDiskModel args)
        {
            this.SelectedContent = this._diskContextDic[action](args, this);
        }

        /// <summary>
        /// Switches the specified context action.
        /// </summary>
        /// <param name="action">The context action.</param>
        /// <param name="args">Arguments to pass to the context creator.</param>
        public void SwitchContext(ArrayContextEnum action, IArrayModel args)
        {
            this.SelectedContent = this._arrayContextDic[action](args, this);
        }

        /// <summary>
        /// Sets the default context.
        /// </summary>
        public void SetDefaultContext()
        {
            // The storage factory receives this instance. That is why the cast to
            // IArrayContextSwitcher in the storage view succeeds for arrays.
            this.SelectedContent = this._storageContextFunc(this);
        }

        /// <summary>
        /// Called when [reload].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnReload(object sender, EventArgs e)
        {
            // The current context decides how to react. The action screens ignore the reload while
            // an operation is running, and the others switch back to the overview.
            this._selectedContent.Reload();
        }
    }
}
