/*
 * Presents an Optane controller model as display strings for a selectable list entry and its
 * properties panel. The constructor subscribes to the model's Updated event and then runs Update
 * once, so the strings are filled before any binding reads them. Each later model update reruns
 * Update, which pushes fresh values through the property setters. Missing values become resource
 * texts such as unknown or N/A instead of being left empty. Dispose only detaches the event
 * handler and leaves the model itself alone, so whoever owns the model stays responsible for it.
 */
using System;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstInterfaces.Utils;
using RstUtils;

namespace RstViewModels.Components
{
    public class OptaneVolumeViewModel : NotifyPropertyChanged, RstInterfaces.Base.ISelectable, IDisposable
    {
        private bool _isSelected;
        private string _status;
        private string _type;
        private string _usableDriveCapacity;
        private string _systemVolume;
        private string _physicalSectorSize;
        private string _logicalSectorSize;
        private bool _showDataLossProtectionWarning;


        /// <summary>
        /// Kept so that Dispose can detach the same handler that the constructor attached.
        /// </summary>
        private readonly IOptaneControllerModel _model;
        private readonly IResourceFetcher _resourceFetcher;

        public OptaneVolumeViewModel(IOptaneControllerModel model, IResourceFetcher resourceFetcher)
        {
            _model = model;
            _resourceFetcher = resourceFetcher;

            // Subscribing before the first Update means later model changes rerun Update. The
            // subscription keeps this object reachable from the model until Dispose runs.
            _model.Updated += OnModelUpdated;
            Update();
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Unlike the other setters, this one raises a change notification even when the
                // value is unchanged.
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public virtual string PropertiesTemplateResourcesName => "OptaneVolumePropertiesDataTemplate";

        public virtual string DataTemplateResourcesName => "OptaneVolumeDataTempalate";

        public string Status
        {
            get => _status;
            set
            {
                // The setters compare before assigning, so when a repeated Update produces the
                // same text, no notification is raised and bindings are not read again.
                if (_status != value)
                {
                    _status = value;
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        public string Type
        {
            get => _type;
            set
            {
                if (_type != value)
                {
                    // The stored text is upper-cased. Assigning the same text in a different case,
                    // such as "raid" after "RAID", still counts as a change and notifies again.
                    _type = value.ToUpper();
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        public string UsableDriveCapacity
        {
            get => _usableDriveCapacity;
            set
            {
                if (_usableDriveCapacity != value)
                {
                    _usableDriveCapacity = value;
                    OnPropertyChanged(nameof(UsableDriveCapacity));
                }
            }
        }

        public bool ShowDataLossProtectionWarning
        {
            get => _showDataLossProtectionWarning;
            set
            {
                if (_showDataLossProtectionWarning != value)
                {
                    _showDataLossProtectionWarning = value;
                    OnPropertyChanged(nameof(ShowDataLossProtectionWarning));
                }
            }
        }

        public string SystemVolume
        {
            get => _systemVolume;
            set
            {
                if (_systemVolume != value)
                {
                    _systemVolume = value;
                    OnPropertyChanged(nameof(SystemVolume));
                }
            }
        }

        public string PhysicalSectorSize
        {
            get => _physicalSectorSize;
            set
            {
                if (_physicalSectorSize != value)
                {
                    _physicalSectorSize = value;
                    OnPropertyChanged(nameof(PhysicalSectorSize));
                }
            }
        }

        public string LogicalSectorSize
        {
            get => _logicalSectorSize;
            set
            {
                if (_logicalSectorSize != value)
                {
                    _logicalSectorSize = value;
                    OnPropertyChanged(nameof(LogicalSectorSize));
                }
            }
        }

        public void Dispose() => _model.Updated -= OnModelUpdated;

        protected virtual void Update()
        {
            Status = _resourceFetcher.GetEnumString(_model.OptaneVolumeConcatState);
            // Usable capacity is taken from the slow disk's total size, not from a size on the
            // controller model itself; without a data disk it reads N/A, as on the array.
            UsableDriveCapacity = _model.SlowDisk != null ? _model.SlowDisk.TotalSize.Format() : _resourceFetcher.Fetch(ResourceKeys.TNa);
            // Three-way mapping: no value gives the unknown text, true gives the yes text and
            // false gives the no text.
            SystemVolume = _model.IsSystemVolume == null ? _resourceFetcher.Fetch(ResourceKeys.ReportUnknown) : _model.IsSystemVolume == true ? _resourceFetcher.Fetch(ResourceKeys.BooleanYes) : _resourceFetcher.Fetch(ResourceKeys.BooleanNo);

            // Sector sizes go through BytesFormatter only when the model has a value; otherwise
            // the unknown text is shown.
            PhysicalSectorSize = _model.PhysicalSectorSize.HasValue
                                     ? BytesFormatter.Format(_model.PhysicalSectorSize.Value)
                                     : _resourceFetcher.Fetch(ResourceKeys.ReportUnknown);

            LogicalSectorSize = _model.LogicalSectorSize.HasValue
                                    ? BytesFormatter.Format(_model.LogicalSectorSize.Value)
                                    : _resourceFetcher.Fetch(ResourceKeys.ReportUnknown);

            // The warning flag mirrors the model's safe-removal-off flag directly, with no
            // resource lookup.
            ShowDataLossProtectionWarning = _model.IsSafeDeviceRemovalOff;
        }

        /// <summary>
        /// Reruns Update on whichever thread raises the model event.
        /// </summary>
        private void OnModelUpdated(object sender, EventArgs e) => Update();
    }
}
