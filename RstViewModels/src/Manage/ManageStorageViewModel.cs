namespace RstViewModels.Manage
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using IPortModel = RstInterfaces.Components.Port.IPortModel;
    using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
    using RstInterfaces.Components.Port;
    using RstInterfaces.Components.Disk;
    using RstInterfaces.Components.AtapiDevice;
    using RstInterfaces.Components.Array;
    using RstInterfaces.Manage;
    using RstInterfaces.Utils;
    using RstUtils;

    /// <summary>
    /// Manage storage viewmodel
    /// </summary>
    /// <seealso cref="RstUtils.NotifyPropertyChanged" />
    /// <seealso cref="RstInterfaces.Base.IContextWithReload" />
    public class ManageStorageViewModel : NotifyPropertyChanged, IContextWithReload
    {
        /// <summary>
        /// The data template resource name
        /// </summary>
        private const string _dataTemplateResourceName = "StorageViewTemplate";

        /// <summary>
        /// The resource fetcher.
        /// </summary>
        private readonly IResourceFetcher _resourceFetcher;

        /// <summary>
        /// The context switcher.
        /// </summary>
        private readonly IContextSwitcher _contextSwitcher;

        /// <summary>
        /// The model.
        /// </summary>
        private readonly IStorageModel _model;

        /// <summary>
        /// The disk view model function.
        /// </summary>
        private readonly Func<IDiskModel, IContextSwitcher<DiskContextEnum, IDiskModel>, IDiskViewModel> _diskViewModelFunc;

        /// <summary>
        /// The array view model function.
        /// </summary>
        private readonly Func<IArrayModel, IArrayContextSwitcher, IArrayViewModel> _arrayViewModelFunc;

        /// <summary>
        /// The atapi device view model function.
        /// </summary>
        private readonly Func<IATAPIDeviceModel, IATAPIDeviceViewModel> _atapiDeviceViewModelFunc;

        /// <summary>
        /// The port view model function.
        /// </summary>
        private readonly Func<IPortModel, IPortViewModel> _portViewModelFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageStorageViewModel"/> class.
        /// </summary>
        /// <param name="contextSwitcher">The context switcher.</param>
        /// <param name="model">The model.</param>
        /// <param name="storageStatusViewModel">The storage status view model.</param>
        /// <param name="resourceFetcher">The resource fetcher.</param>
        /// <param name="diskViewModelFunc">The disk view model function.</param>
        /// <param name="arrayViewModelFunc">The array view model function.</param>
        /// <param name="atapiDeviceViewModelFunc">The atapi device view model function.</param>
        /// <param name="portViewModelFunc">The port view model function.</param>
        public ManageStorageViewModel(
            IContextSwitcher contextSwitcher,
            IStorageModel model,
            IStorageStatusViewModel storageStatusViewModel,
            IResourceFetcher resourceFetcher,
            Func<IDiskModel, IContextSwitcher<DiskContextEnum, IDiskModel>, IDiskViewModel> diskViewModelFunc,
            Func<IArrayModel, IArrayContextSwitcher, IArrayViewModel> arrayViewModelFunc,
            Func<IATAPIDeviceModel, IATAPIDeviceViewModel> atapiDeviceViewModelFunc,
            Func<IPortModel, IPortViewModel> portViewModelFunc)
        {
            this._model = model;
            this._contextSwitcher = contextSwitcher;
            this._resourceFetcher = resourceFetcher;
            this._diskViewModelFunc = diskViewModelFunc;
            this._arrayViewModelFunc = arrayViewModelFunc;
            this._atapiDeviceViewModelFunc = atapiDeviceViewModelFunc;
            this._portViewModelFunc = portViewModelFunc;

            // The item list is built once, in the constructor. Rescan does not refill it; it
            // switches to the default context, which yields a fresh storage view from the parent.
            this.Items = new ObservableCollection<ISelectable>(this.CreateStorageItems());
            this.StatusViewModel = storageStatusViewModel;
        }

        /// <summary>
        /// Gets the rescan command.
        /// </summary>
        /// <value>
        /// The rescan command.
        /// </value>
        public ICommand RescanCommand
        {
            get { return new RelayCommand(this.Rescan); }
        }

        /// <summary>
        /// Gets the name of the data template resource.
        /// </summary>
        /// <value>
        /// The name of the data template resource.
        /// </value>
        public string DataTemplateResourceName
        {
            get { return _dataTemplateResourceName; }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public ObservableCollection<ISelectable> Items { get; }

        /// <summary>
        /// Gets the status view model.
        /// </summary>
        /// <value>
        /// The status view model.
        /// </value>
        public IStorageStatusViewModel StatusViewModel { get; private set; }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        public void Reload()
        {
            // Any reload simply swaps in a fresh default context, which rebuilds the whole item
            // list.
            this._contextSwitcher.SetDefaultContext();
        }

        /// <summary>
        /// Creates the storage items.
        /// </summary>
        /// <returns>collection of <see cref="ISelectable"/></returns>
        private IEnumerable<ISelectable> CreateStorageItems()
        {
            // Union removes duplicates by the items' equality and keeps the order of first
            // appearance. The list therefore shows Optane arrays first, then arrays, disks, ATAPI
            // devices and finally empty ports.
            return this.CreateOptaneArrayViewModels()
                       .Union(this.CreateArrayViewModels())
                       .Union(this.CreateDisksViewModels())
                       .Union(this.CreateATAPIDeviceViewModels())
                       .Union(this.CreateEmptyPorts());
        }

        /// <summary>
        /// Creates the disks view models.
        /// </summary>
        /// <returns>collection of <see cref="ISelectable"/></returns>
        private IEnumerable<ISelectable> CreateDisksViewModels()
        {
            // If the switcher does not implement the disk switcher interface, the "as" cast passes
            // null to the factory rather than throwing.
            return this._model.DiskModels.Select(x => this._diskViewModelFunc(x, this._contextSwitcher as IContextSwitcher<DiskContextEnum, IDiskModel>))
                                         .ToList();
        }

        /// <summary>
        /// Creates the array view models.
        /// </summary>
        /// <returns>collection of <see cref="ISelectable"/></returns>
        private IEnumerable<ISelectable> CreateArrayViewModels()
        {
            // If the switcher is not an IArrayContextSwitcher, the cast yields null, and each
            // array view model receives null.
            return this._model.ArrayModels.Select(x => this._arrayViewModelFunc(x, this._contextSwitcher as IArrayContextSwitcher))
                                          .ToList();
        }

        /// <summary>
        /// Creates the empty ports.
        /// </summary>
        /// <returns>collection of <see cref="ISelectable"/></returns>
        private IEnumerable<ISelectable> CreateEmptyPorts()
        {
            // Each list is materialised with ToList so that the factories run once, here, and not
            // again on every enumeration.
            return this._model.PortModels.Select(x => this._portViewModelFunc(x))
                                         .ToList();
        }

        /// <summary>
        /// Creates the optane array view models.
        /// </summary>
        /// <returns>collection of <see cref="ISelectable"/></returns>
        private IEnumerable<ISelectable> CreateOptaneArrayViewModels()
        {
            // Optane controllers are wrapped directly, not through a factory. The disk factory is
            // passed on so that the wrapper can build view models for its own disks.
            return this._model.OptaneControllerModels
                       .Select(x => new Components.OptaneArrayViewModel(this._contextSwitcher as IContextSwitcher<DiskContextEnum, IDiskModel>, x, this._resourceFetcher, this._diskViewModelFunc))
                       .ToList();
        }

        /// <summary>
        /// Creates the atapi device view models.
        /// </summary>
        /// <returns>collection of <see cref="ISelectable"/></returns>
        private IEnumerable<ISelectable> CreateATAPIDeviceViewModels()
        {
            return this._model.ATAPIDeviceModels.Select(x => this._atapiDeviceViewModelFunc(x))
                                                .ToList();
        }

        /// <summary>
        /// Rescans this instance.
        /// </summary>
        private void Rescan()
        {
            // The rescan is requested first. The context switch then builds a new storage view
            // that reads the model after the rescan call has returned.
            this._model.Rescan();
            this._contextSwitcher.SetDefaultContext();
        }
    }
}
