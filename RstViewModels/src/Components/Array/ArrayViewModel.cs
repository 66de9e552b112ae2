/*
 * Builds the display entry for one array from its model. The main constructor checks its inputs,
 * creates a child view model for each volume and each disk through the factory delegates, builds
 * the actions view model and then fills the display strings through Update. Name, sizes and cache
 * text are copied once and raise no change notification, so later model changes show only if
 * Update runs again. The lists can be replaced through setters, and Dispose disposes and empties
 * both.
 */
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Components.Array;
using RstInterfaces.Components.Disk;
using RstInterfaces.Components.Volume;
using RstInterfaces.Utils;
using RstUtils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;

namespace RstViewModels.Components.Array
{
    /// <summary>
    /// Array entry holding one child view model per volume and disk of the model, plus its actions.
    /// </summary>
    public class ArrayViewModel : NotifyPropertyChanged, IArrayViewModel
    {
        /// <summary>
        /// The template names are resource keys, and they are exposed through virtual properties so
        /// a derived class can return different keys.
        /// </summary>
        private const string _propertiesTemplateResourcesName = "ArrayPropertiesDataTemplate";
        private const string _dataTemplateResourcesName = "ArrayDataTemplate";

        private bool _isSelected;
        private ObservableCollection<IVolumeViewModel> _volumes;
        private ObservableCollection<IDiskViewModel> _disks;

        readonly IContextSwitcher<ArrayContextEnum, IArrayModel> _contextSwitcher;
        readonly IArrayModel _model;
        readonly IResourceFetcher _resourceFetcher;

        /// <summary>
        /// Parameterless constructor leaves the model, fetcher and Actions null, so Update and
        /// Actions must not be used on such an instance.
        /// </summary>
        public ArrayViewModel()
        {
            // Empty lists let VolumeName and Dispose work on an instance that has no model.
            _volumes = new ObservableCollection<IVolumeViewModel>();
            _disks = new ObservableCollection<IDiskViewModel>();
        }

        public ArrayViewModel(
            IArrayModel model,
            Func<IVolumeModel, IContextSwitcher<VolumeContextEnum, IVolumeModel>, IVolumeViewModel> volumesFunc,
            Func<IDiskModel, IContextSwitcher<DiskContextEnum, IDiskModel>, IDiskViewModel> disksFunc,
            IArrayContextSwitcher contextSwitcher,
            Func<IArrayModel, IContextSwitcher<ArrayContextEnum, IArrayModel>, IArrayActionsViewModel> arrayActionsFunc,
            IResourceFetcher resourceFetcher)
        {
            volumesFunc.ThrowOnNull(nameof(volumesFunc));
            disksFunc.ThrowOnNull(nameof(disksFunc));
            contextSwitcher.ThrowOnNull(nameof(contextSwitcher));
            model.ThrowOnNull(nameof(model));
            resourceFetcher.ThrowOnNull(nameof(resourceFetcher));
            arrayActionsFunc.ThrowOnNull(nameof(arrayActionsFunc));

            _contextSwitcher = contextSwitcher;
            _model = model;
            _resourceFetcher = resourceFetcher;

            // Children are built at once because the collection constructor enumerates the query;
            // a null child view model throws during construction.
            _volumes = new ObservableCollection<IVolumeViewModel>(
                    _model.Volumes.Select(
                        x =>
                        {
                            // The same array switcher is passed to every volume and disk factory,
                            // so its type must also convert to the volume and disk switcher
                            // interfaces.
                            IVolumeViewModel volumeVM = volumesFunc.Invoke(x, contextSwitcher);
                            volumeVM.ThrowOnNull(nameof(volumeVM));
                            return volumeVM;
                        }));

            _disks = new ObservableCollection<IDiskViewModel>(
                    _model.Disks.Select(
                        x =>
                        {
                            IDiskViewModel diskVM = disksFunc.Invoke(x, contextSwitcher);
                            diskVM.ThrowOnNull(nameof(diskVM));
                            return diskVM;
                        }));

            // The actions view model gets the same model and switcher as the children, so its
            // context switches act on this array.
            var actions = arrayActionsFunc.Invoke(_model, _contextSwitcher);
            actions.ThrowOnNull(nameof(actions));
            Actions = actions;

            // Update is virtual and is called from the constructor, so an override runs before the
            // derived class's constructor body.
            Update();
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            // Raises a change notification even when the value is unchanged, unlike the disk view
            // model.
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public virtual string PropertiesTemplateResourcesName => _propertiesTemplateResourcesName;

        public virtual string DataTemplateResourcesName => _dataTemplateResourcesName;

        public IArrayActionsViewModel Actions { get; private set; }

        public ObservableCollection<IVolumeViewModel> Volumes
        {
            get
            {
                return _volumes;
            }

            set
            {
                // Only the reference is compared, so setting the same collection again raises no
                // notification.
                if (_volumes != value)
                {
                    _volumes = value;
                    OnPropertyChanged("Volumes");
                }
            }
        }

        public ObservableCollection<IDiskViewModel> Disks
        {
            get
            {
                return _disks;
            }

            set
            {
                if (_disks != value)
                {
                    _disks = value;
                    OnPropertyChanged("Disks");
                }
            }
        }

        public string Name { get; private set; }

        /// <summary>
        /// Takes the name of the first volume; no volumes gives null.
        /// </summary>
        public string VolumeName
        {
            get
            {
                // The current Volumes list is read on each get, but replacing Volumes raises no
                // notification for VolumeName itself.
                var activeVolume = Volumes.FirstOrDefault();
                if (activeVolume.IsNotNull())
                {
                    return activeVolume.Properties.Name;
                }

                return null;
            }
        }

        public string Size { get; private set; }

        public string AvailableSpace { get; private set; }

        public string DataDiskCache { get; private set; }

        protected virtual void Update()
        {
            Name = _model.Name;
            // Both sizes go through the same formatter as the disk view models, so the units match
            // across the tree.
            Size = BytesFormatter.Format(_model.TotalSize);
            AvailableSpace = BytesFormatter.Format(_model.FreeSize);
            // A boolean is passed to the enum text lookup, so the fetcher must map true and false
            // to display text.
            DataDiskCache = _resourceFetcher.GetEnumString(_model.IsWriteCacheEnabled);
        }

        public void Dispose()
        {
            // Dispose can be called on a parameterless instance because both lists always exist.
            ClearViewModels();
        }

        /// <summary>
        /// Disposes the children before clearing them, so the lists no longer hold disposed items.
        /// </summary>
        private void ClearViewModels()
        {
            _volumes.DisposeItems();
            _disks.DisposeItems();

            // Clearing an observable collection raises a reset notification, so bound views drop
            // the disposed children.
            _volumes.Clear();
            _disks.Clear();
        }
    }
}
