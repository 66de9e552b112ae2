namespace RstViewModels.Components
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Input;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using RstInterfaces.Components.Disk;
    using RstInterfaces.Components.Volume;
    using RstInterfaces.Utils;
    using RstUtils;

    /// <summary>
    /// Defines the <see cref="ArrayViewModel" /> class.
    /// </summary>
    public class ArrayViewModel : NotifyPropertyChanged, ISelectable, IDisposable
    {
        /// <summary>
        /// The parameterless constructor leaves the model, switcher and fetcher null, so Update,
        /// AddDisk, CreateAditionalVolume and the IsAdd properties throw on an instance built that
        /// way.
        /// </summary>
        private bool _isSelected;
        private string _name;
        private string _size;
        private string _availableSpace;
        private string _dataDiskCache;
        private ObservableCollection<IVolumeViewModel> _volumes;
        private ObservableCollection<IDiskViewModel> _disks;

        private IContextSwitcher<ArrayContextEnum, IArrayModel> _arrayContextSwitcher;
        private IArrayModel _model;
        private IResourceFetcher _resourceFetcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayViewModel"/> class.
        /// </summary>
        public ArrayViewModel()
        {
            // The collections are created empty here so Dispose and VolumeName work without a null
            // check.
            _volumes = new ObservableCollection<IVolumeViewModel>();
            _disks = new ObservableCollection<IDiskViewModel>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayViewModel"/> class.
        /// </summary>
        /// <param name="volumes"> Volumes collection </param>
        /// <param name="disks"> Disks collection </param>
        /// <param name="arrayContextSwitcher">The array context switcher.</param>
        public ArrayViewModel(IEnumerable<IVolumeViewModel> volumes, IEnumerable<IDiskViewModel> disks, IContextSwitcher<ArrayContextEnum, IArrayModel> arrayContextSwitcher, IArrayModel model, IResourceFetcher resourceFetcher)
        {
            _arrayContextSwitcher = arrayContextSwitcher;
            _model = model;
            _resourceFetcher = resourceFetcher;
            // The incoming sequences are copied into new observable collections, so later changes
            // to the caller's sequences do not reach this view model.
            _volumes = new ObservableCollection<IVolumeViewModel>(volumes);
            _disks = new ObservableCollection<IDiskViewModel>(disks);
            // Update runs last because it reads the model and fetcher assigned above; since it is
            // virtual, a derived override runs before the derived constructor body.
            Update();
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsSelected
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Unlike the other setters, this raises the change notification even when the
                // value is unchanged.
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Gets specific array properties in Resource dictionary (DataTemplate)
        /// </summary>
        public virtual string PropertiesTemplateResourcesName => "ArrayPropertiesDataTemplate";

        /// <summary>
        /// Gets specific array properties in Resource dictionary (DataTemplate)
        /// </summary>
        public virtual string DataTemplateResourcesName => "ArrayDataTemplate";

        /// <summary>
        /// Gets the ICommand ChangeSizeCommand
        /// </summary>
        public ICommand ChangeSizeCommand => new RelayCommand(ChangeSize, null);

        /// <summary>
        /// Gets or sets the VolumesCollection
        /// </summary>
        public ObservableCollection<IVolumeViewModel> Volumes
        {
            // Replacing the whole collection raises Volumes but not VolumeName, so a binding on
            // VolumeName is not refreshed by this setter.
            get => _volumes;
            set
            {
                if (_volumes != value)
                {
                    _volumes = value;
                    OnPropertyChanged(nameof(Volumes));
                }
            }
        }

        /// <summary>
        /// Gets or sets the DisksCollection
        /// </summary>
        public ObservableCollection<IDiskViewModel> Disks
        {
            get => _disks;

            set
            {
                if (_disks != value)
                {
                    _disks = value;
                    OnPropertyChanged(nameof(Disks));
                }
            }
        }


        /// <summary>
        /// Gets a value indicating whether IsAddDiskVisible
        /// </summary>
        public bool IsAddDiskVisible => _model.CanAddDiskToArray();

        /// <summary>
        /// Gets a value indicating whether IsAddVolumeVisible
        /// </summary>
        public bool IsAddVolumeVisible => _model.CanAddVolumeToArray();

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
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
        
        /// <summary>
        /// Gets VolumeName.
        /// </summary>
        public string VolumeName => Volumes.FirstOrDefault()?.Properties.Name;

        /// <summary>
        /// Gets or sets Size.
        /// </summary>
        public string Size
        {
            get { return _size; }
            set
            {
                if (_size != value)
                {
                    _size = value;
                    OnPropertyChanged(nameof(Size));
                }
            }
        }

        /// <summary>
        /// Gets or sets AvailableSpace.
        /// </summary>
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

        /// <summary>
        /// Gets or sets a value indicating whether DataDiskCache is enabled.
        /// </summary>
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
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            ClearViewModels();
        }

        /// <summary>
        /// Update
        /// </summary>
        protected virtual void Update()
        {
            Name = _model.Name;
            // Sizes are shown as formatted text, so Size and AvailableSpace cannot be compared or
            // summed as numbers.
            Size = BytesFormatter.Format(_model.TotalSize);
            AvailableSpace = BytesFormatter.Format(_model.FreeSize);
            // The cache state is shown as a localized enum string rather than a bool, despite the
            // property comment.
            DataDiskCache = _resourceFetcher.GetEnumString(_model.IsWriteCacheEnabled);
        }

        /// <summary>
        /// Defines the AddDisk method.
        /// </summary>
        protected void AddDisk()
        {
            _arrayContextSwitcher.SwitchContext(ArrayContextEnum.AddDisk, _model);
        }

        /// <summary>
        /// Defines the ChangeSize method.
        /// </summary>
        protected void ChangeSize()
        {
        }

        /// <summary>
        /// Defines the CreateAditionalVolume method.
        /// </summary>
        protected void CreateAditionalVolume()
        {
            _arrayContextSwitcher.SwitchContext(ArrayContextEnum.AddVolume, _model);
        }

        /// <summary>
        /// Defines the ClearViewModels method.
        /// </summary>
        private void ClearViewModels()
        {
            // Each child is disposed before the collections are cleared, because after Clear this
            // view model holds no reference with which to dispose them.
            foreach (var t in _volumes) t.Dispose();

            foreach (var t in _disks)
            {
                t.Dispose();
            }

            // Clearing raises collection change events, so bound views empty out when the array is
            // disposed.
            _volumes.Clear();
            _disks.Clear();
        }
    }
}
