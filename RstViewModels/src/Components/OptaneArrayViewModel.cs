/*
 * Shows an Optane controller as an array: two disk view models, fast first and slow second, and
 * one volume view model, built from the controller model. Disk view models come from an injected
 * factory that receives the disk context switcher. Update formats the slow disk's size as the
 * total, rebuilds both collections and sets fixed text for available space and cache. Each rebuild
 * first disposes the child view models it replaces. Dispose performs the same teardown without
 * rebuilding.
 */
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Components.Disk;
using RstInterfaces.Utils;
using RstUtils;
using System;
using System.Collections.ObjectModel;
using RST.Types;

namespace RstViewModels.Components
{
    public class OptaneArrayViewModel : NotifyPropertyChanged, ISelectable, IDisposable
    {
        /// <summary>
        /// Zero bytes, passed to BytesFormatter on each Update, so available space always shows the
        /// formatted zero.
        /// </summary>
        private const ulong AvailableSpaceConst = 0;

        private bool _isSelected;
        private ObservableCollection<OptaneVolumeViewModel> _volumes;
        private ObservableCollection<IDiskViewModel> _disks;
        private string _name;
        private string _totalSize;
        private string _availableSpace;
        private string _dataDiskCache;

        private readonly IContextSwitcher<DiskContextEnum, IDiskModel> _diskContextSwitcher;
        private readonly IOptaneControllerModel _model;
        private readonly IResourceFetcher _resourceFetcher;
        private readonly Func<IDiskModel, IContextSwitcher<DiskContextEnum, IDiskModel>, IDiskViewModel> _diskViewModelFunc;

        public OptaneArrayViewModel(
            IContextSwitcher<DiskContextEnum, IDiskModel> diskContextSwitcher,
            IOptaneControllerModel model,
            IResourceFetcher resourceFetcher,
            Func<IDiskModel, IContextSwitcher<DiskContextEnum, IDiskModel>, IDiskViewModel> diskViewModelFunc)
        {
            _diskContextSwitcher = diskContextSwitcher;
            _diskViewModelFunc = diskViewModelFunc;
            _model = model;
            _resourceFetcher = resourceFetcher;
            _volumes = new ObservableCollection<OptaneVolumeViewModel>();
            _disks = new ObservableCollection<IDiskViewModel>();
            _totalSize = string.Empty;

            Update();
        }

        #region Public Properties
        /// <summary>
        /// This setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public virtual string PropertiesTemplateResourcesName => "OptaneArrayPropertiesDataTemplate";
        public virtual string DataTemplateResourcesName => "OptaneArrayDataTemplate";

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }
        public string TotalSize
        {
            get { return _totalSize; }
            set
            {
                if (_totalSize != value)
                {
                    _totalSize = value;
                    OnPropertyChanged(nameof(TotalSize));
                }
            }
        }
        public string AvailableSpace
        {
            get { return _availableSpace; }
            set
            {
                if (_availableSpace != value)
                {
                    _availableSpace = value;
                    OnPropertyChanged(nameof(AvailableSpace));
                }
            }
        }
        public string DataDiskCache
        {
            get { return _dataDiskCache; }
            set
            {
                if (_dataDiskCache != value)
                {
                    _dataDiskCache = value;
                    OnPropertyChanged(nameof(DataDiskCache));
                }
            }
        }
        /// <summary>
        /// ClearViewModels works on the backing fields, so a collection assigned through these
        /// setters is the one disposed and cleared on the next Update or Dispose.
        /// </summary>
        public ObservableCollection<OptaneVolumeViewModel> Volumes
        {
            get { return _volumes; }
            set
            {
                if (_volumes != value)
                {
                    _volumes = value;
                    OnPropertyChanged(nameof(Volumes));
                }
            }
        }
        public ObservableCollection<IDiskViewModel> Disks
        {
            get { return _disks; }
            set
            {
                if (_disks != value)
                {
                    _disks = value;
                    OnPropertyChanged(nameof(Disks));
                }
            }
        }
        #endregion

        #region Public Methods
        public void Dispose()
        {
            ClearViewModels();
        }
        #endregion

        #region Private Methods
        protected virtual void Update()
        {
            // If there is no slow disk, the total size shows N/A instead of a formatted byte
            // count.
            TotalSize = _model.SlowDisk != null
                ? BytesFormatter.Format(_model.SlowDisk.TotalSize)
                : _resourceFetcher.Fetch(ResourceKeys.TNa);

            // Clearing before creating keeps each collection at exactly two disks and one volume
            // after every Update, and disposes the children that are being replaced.
            ClearViewModels();
            CreateViewModels(_model.FastDisk, _model.SlowDisk, _model);

            AvailableSpace = BytesFormatter.Format(AvailableSpaceConst);
            DataDiskCache = _resourceFetcher.Fetch(ResourceKeys.TCreateArrayVolumeSacceeding);
        }
        protected void CreateViewModels(IDiskModel fastDisk, IDiskModel slowDisk, IOptaneControllerModel optaneControllerModel)
        {
            // Adding in this order places the fast disk at index 0 and the slow disk at index 1.
            Disks.Add(_diskViewModelFunc(fastDisk, _diskContextSwitcher));
            Disks.Add(_diskViewModelFunc(slowDisk, _diskContextSwitcher));
            Volumes.Add(new OptaneVolumeViewModel(optaneControllerModel, _resourceFetcher));
        }
        void ClearViewModels()
        {
            foreach (var volume in _volumes)
                volume.Dispose();

            // The foreach casts each element to DiskViewModel so that its Dispose can be called to
            // detach its model handler.
            foreach (DiskViewModel diskViewModel in _disks)
                diskViewModel.Dispose();

            // The collections are cleared only after every child is disposed, so no disposed view
            // model stays visible in the bound collections.
            _volumes.Clear();
            _disks.Clear();
        }

        void OnModelUpdate(object sender, EventArgs e)
        {
            Update();
        }
        #endregion

    }
}
