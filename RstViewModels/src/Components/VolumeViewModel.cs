/*
 * Exposes one storage volume to the UI as display strings, capability flags and commands, and
 * routes the volume's actions to a context switcher. The full constructor subscribes to the
 * model's Updated event and runs Update. Update rebuilds every display string, starts or stops the
 * model's polling based on the volume state, and re-announces the command properties. Capability
 * checks are read live from the model on each get, while rebuild eligibility comes from an
 * injected verifier. Action methods only switch to the matching volume context with the model. The
 * write-flushing switch instead calls the model directly and asks for a data refresh on success.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Autofac.Features.AttributeFilters;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Utils;
using RstInterfaces.Verifiers;
using RstUtils;

namespace RstViewModels.Components
{
    public class VolumeViewModel : NotifyPropertyChanged, RstInterfaces.Base.ISelectable
    {
        private bool _isSelected;
        private string _name;
        private string _status;
        private string _systemVolume;
        private string _type;
        private string _size;
        private string _blocksWithMediaErrors;
        private string _dataStripSize;
        private string _physicalSectorSize;
        private string _logicalSectorSize;
        private string _isInitialized;
        /// <summary>
        /// Raw progress number behind CompletionPercent; a negative value hides the percentage.
        /// </summary>
        private int _operationProgress;
        private bool _progressRingVisible;

        /// <summary>
        /// Every action method calls this null-conditionally, so without a switcher the actions do
        /// nothing.
        /// </summary>
        private readonly IContextSwitcher<VolumeContextEnum, IVolumeModel> _contextSwitcher;
        private readonly IVolumeModel _model;
        /// <summary>
        /// Also called null-conditionally, so a successful flushing change without it simply skips
        /// the refresh.
        /// </summary>
        private readonly IRefreshAction _refreshAction;
        private readonly IResourceFetcher _resourceFetcher;
        private readonly IToast _toast;
        private readonly IVerifier<IVolumeModel> _volumeRebuildVerifier;

        /// <summary>
        /// Leaves every field null; any member that reads the model or the fetcher needs the full
        /// constructor.
        /// </summary>
        public VolumeViewModel()
        {
        }

        /// <summary>
        /// The KeyFilter attribute makes Autofac supply the verifier registered under the
        /// VolumeRebuildVerifier key, rather than any other IVerifier of the same type.
        /// </summary>
        public VolumeViewModel([KeyFilter(VerifiersEnum.VolumeRebuildVerifier)] IVerifier<IVolumeModel> volumeRebuildVerifier, IContextSwitcher<VolumeContextEnum, IVolumeModel> contextSwitcher, IVolumeModel model, IRefreshAction refreshAction, IResourceFetcher resourceFetcher, IToast toast)
        {
            _contextSwitcher = contextSwitcher;
            _model = model;
            _resourceFetcher = resourceFetcher;
            // Subscribed before the first Update. The refresh action, toast and verifier are
            // assigned after this line, but Update uses none of them.
            _model.Updated += OnModelUpdated;
            _refreshAction = refreshAction;
            _toast = toast;
            _volumeRebuildVerifier = volumeRebuildVerifier;

            Update();
        }

        public bool IsWindowsFlushingSwitchOn
        {
            get
            {
                // On only when the model reports true; every other value reads as off.
                return _model.WindowsFlushingEnabled == true;
            }

            set
            {
                // The switch's value is the requested flushing status. The call is fire-and-forget;
                // the data is refreshed only if the model reports success.
                SetWindowsFlushing(value);
                // Raised at once, before the asynchronous call has finished. The binding therefore
                // rereads the getter and shows the model's current value, not the requested one,
                // until the model changes.
                OnPropertyChanged(nameof(IsWindowsFlushingSwitchOn));
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Raises a notification even when the value is unchanged.
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public bool CanInitialize => _model.CanInitialize();

        public bool CanIncreaseSize => _model.CanIncreaseSize();

        public bool CanCancel => _model.CanCancel();

        public bool CanChangeRaidType => _model.CanChangeRaidType();

        public bool CanMarkAsNormal => _model.CanMarkAsNormal();

        public bool CanRebuild
        {
            get
            {
                // Only the verifier's boolean result is used; its out value is discarded.
                return _volumeRebuildVerifier.Validate(_model, out _);
            }

        }



        public virtual string PropertiesTemplateResourcesName => "VolumePropertiesDataTemplate";

        public virtual string DataTemplateResourcesName => "VolumeDataTempalate";

        /// <summary>
        /// Looked up from the model's cache policy on every get; it is not stored in a field.
        /// </summary>
        public string CacheMode => _resourceFetcher.GetEnumString(_model.CachePolicy);

        #region Commands

        /// <summary>
        /// Each get builds a new RelayCommand whose can-execute asks the model live. Update
        /// announces this property name so that bindings fetch a fresh instance.
        /// </summary>
        public ICommand RenameVolumeCommand => new RelayCommand(() => Rename(), () => _model.CanRename());

        /// <summary>
        /// Unlike the rename and rebuild commands, no can-execute check is passed here, so
        /// CanInitialize is not consulted.
        /// </summary>
        public ICommand InitializeVolumeCommand => new RelayCommand(Initialize);

        /// <summary>
        /// Enablement follows CanRebuild, so the verifier runs each time the command is asked
        /// whether it can execute.
        /// </summary>
        public ICommand RebuildVolumeCommand => new RelayCommand(() => Rebuild(), () => CanRebuild);

        private void ModifyCacheMode()
        {
            _contextSwitcher?.SwitchContext(VolumeContextEnum.WriteCache, _model);
        }
        #endregion

        public bool IsNoActionPending => !_model.IsActionPending;

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        public string Status
        {
            get => _status;
            set
            {
                if (_status != value)
                {
                    _status = value;
                    OnPropertyChanged(nameof(Status));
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

        public string Type
        {
            get => _type;
            set
            {
                if (_type != value)
                {
                    _type = value.ToUpper();
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        public string Size
        {
            get => _size;
            set
            {
                if (_size != value)
                {
                    _size = value;
                    OnPropertyChanged(nameof(Size));
                }
            }
        }

        public string BlocksWithMediaErrors
        {
            get => _blocksWithMediaErrors;
            set
            {
                if (_blocksWithMediaErrors != value)
                {
                    _blocksWithMediaErrors = value;
                    OnPropertyChanged(nameof(BlocksWithMediaErrors));
                }
            }
        }

        public string DataStripSize
        {
            get => _dataStripSize;
            set
            {
                if (_dataStripSize != value)
                {
                    _dataStripSize = value;
                    OnPropertyChanged(nameof(DataStripSize));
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

        public string IsInitialized
        {
            get => _isInitialized;
            set
            {
                if (_isInitialized != value)
                {
                    _isInitialized = value;
                    OnPropertyChanged(nameof(IsInitialized));
                }
            }
        }

        public string CompletionPercent
        {
            get
            {
                // Example: an OperationProgress of 42 becomes "42", is parsed back to 42 and reads
                // as "42%"; a value of -1 reads as empty text.
                if (_operationProgress >= 0)
                {
                    return _operationProgress + "%";
                }

                return string.Empty;
            }

            set
            {
                // The value must be integer text, because int.Parse throws on anything else. The
                // notification is raised even when the number is unchanged.
                _operationProgress = int.Parse(value);
                OnPropertyChanged(nameof(CompletionPercent));
            }
        }

        public bool InProgress
        {
            get => _progressRingVisible;
            set
            {
                if (_progressRingVisible != value)
                {
                    _progressRingVisible = value;
                    OnPropertyChanged(nameof(InProgress));
                }
            }
        }

        /// <summary>
        /// Besides detaching the handler, this disposes the model, so the model must not be used
        /// elsewhere once this object is disposed.
        /// </summary>
        public void Dispose()
        {
            _model.Updated -= OnModelUpdated;
            _model.Dispose();
        }

        protected virtual void Update()
        {
            // The assignments go through setters that compare first, except CompletionPercent, so
            // unchanged values mostly raise no notification.
            Name = _model.Name;
            Status = _resourceFetcher.GetEnumString(_model.State);
            // The listed in-progress states start the model's polling. InProgress becomes true
            // only if polling is actually running; otherwise it keeps its previous value. Every
            // other state stops polling and sets InProgress to false.
            switch (_model.State)
            {
                case RST.Types.VolumeStateEnum.VerificationInProgress:
                case RST.Types.VolumeStateEnum.VerificationInProgressNeedsRepair:
                case RST.Types.VolumeStateEnum.Rebuilding:
                case RST.Types.VolumeStateEnum.MarkingAsNormalInProgress:
                case RST.Types.VolumeStateEnum.IncreaseSizeInProgress:
                    _model.StartPolling();
                    if (_model.IsPollingRunning)
                    {
                        InProgress = true;
                    }

                    break;

                default:
                    _model.StopPolling();
                    InProgress = false;
                    break;
            }

            // Two-way yes/no mapping; there is no unknown text for this flag here.
            SystemVolume = _model.IsSystemVolume ? _resourceFetcher.Fetch(ResourceKeys.BooleanYes) : _resourceFetcher.Fetch(ResourceKeys.BooleanNo);

            // The Type setter upper-cases the fetched RAID level text.
            Type = _resourceFetcher.GetEnumString(_model.RaidLevel);
            Size = _model.TotalSize.Format();
            // The bad block count is shown as its plain number text.
            BlocksWithMediaErrors = _model.BadBlocks.ToString();

            PhysicalSectorSize = _model.PhysicalSectorSize.HasValue
                                     ? BytesFormatter.Format(_model.PhysicalSectorSize.Value)
                                     : _resourceFetcher.Fetch(ResourceKeys.ReportUnknown);

            LogicalSectorSize = _model.LogicalSectorSize.HasValue
                                    ? BytesFormatter.Format(_model.LogicalSectorSize.Value)
                                    : _resourceFetcher.Fetch(ResourceKeys.ReportUnknown);
            DataStripSize = _resourceFetcher.GetEnumString(_model.StripSize);

            IsInitialized = _model.IsInitialized ? _resourceFetcher.Fetch(ResourceKeys.BooleanYes) : _resourceFetcher.Fetch(ResourceKeys.BooleanNo);
            CompletionPercent = _model.OperationProgress.ToString();

            // Announces the command properties by name so that bindings fetch newly built
            // commands. The two string literals are not checked against property names the way the
            // nameof entries are.
            OnPropertyChanged("DeleteVolumeCommand");
            OnPropertyChanged(nameof(RenameVolumeCommand));
            OnPropertyChanged(nameof(InitializeVolumeCommand));
            OnPropertyChanged("VerifyVolumeCommand");
            OnPropertyChanged("ModifyCacheModeCommand");
        }

        /// <summary>
        /// Each action method follows this pattern: it hands the model to the context switcher with
        /// its own context value, and does nothing when there is no switcher.
        /// </summary>
        protected void Rename()
        {
            _contextSwitcher?.SwitchContext(VolumeContextEnum.Rename, _model);
        }

        protected void Rebuild()
        {
            _contextSwitcher?.SwitchContext(VolumeContextEnum.Rebuild, _model);
        }

        protected void Initialize()
        {
            _contextSwitcher?.SwitchContext(VolumeContextEnum.Initialize, _model);
        }

        protected void Verify()
        {
            _contextSwitcher?.SwitchContext(VolumeContextEnum.Verify, _model);
        }

        protected void IncreaseVolumeSize()
        {
            _contextSwitcher?.SwitchContext(VolumeContextEnum.IncreaseSize, _model);
        }

        protected void Delete()
        {
            _contextSwitcher?.SwitchContext(VolumeContextEnum.Delete, _model);
        }

        protected void ChangeRaidType()
        {
            _contextSwitcher?.SwitchContext(VolumeContextEnum.ChangeRaidType, _model);
        }

        /// <summary>
        /// Reruns Update on whichever thread raises the model event.
        /// </summary>
        private void OnModelUpdated(object sender, EventArgs e) => Update();

        /// <summary>
        /// Being async void, it returns to the caller at the first await and reports no outcome
        /// back. A false result leaves the data unrefreshed.
        /// </summary>
        private async void SetWindowsFlushing(bool status)
        {
            if ((await _model.SetWindowsFlushingStatus(status)))
            {
                _refreshAction?.TryRefreshData();
                return;
            }
        }

        private async void MarkAsNormal()
        {
            var isActionSuccessful = await _model.MarkAsNormal();
            SendActionToast(isActionSuccessful);
        }

        private void SendActionToast(bool isSuccessful)
        {
            _resourceFetcher.Fetch(ResourceKeys.Success);
            if (!isSuccessful)
            {
                string.Format(_resourceFetcher.Fetch(ResourceKeys.MarkAsNormalTheData), _model.Name);
                return;
            }

            string.Format(_resourceFetcher.Fetch(ResourceKeys.DataOnMarkedNormal), _model.Name);
        }
    }
}
