/*
 * Represents one RAID volume as state mapped from volume data, plus Can methods that decide
 * whether an operation is allowed now and async methods that hand that operation to the shared
 * volume actions object. Subscribers learn of changes through Updated, which fires after each
 * Update, each status change of the actions object and each polling progress tick. Polling runs
 * per volume Id and feeds OperationProgress. Dispose unhooks the actions handler and disposes
 * polling.
 */
using RstInterfaces.ActivityManagement;
using RST.Types;
using RstInterfaces.Components;
using RstInterfaces.Utils;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Autofac.Features.AttributeFilters;
using NLog;


namespace CyteVia.Components
{
    public class VolumeModel : IVolumeModel
    {
        IVolumeActions _volumeActions;
        /// <summary>
        /// Set by Delete and not reset anywhere here, so after one delete request CanDelete stays
        /// false for this instance.
        /// </summary>
        bool _isDeleteInProgress;
        ILogger _logger;
        private IPolling<UInt32> _polling;
        IVerifier<IVolumeModel> _increaseVolumeSizeVerifier;
        IVerifier<IVolumeModel> _changeRaidTypeVerifier;
        IVerifier<IVolumeModel> _markAsNormalVerifier;

        /// <summary>
        /// The KeyFilter attributes make Autofac pass, for each verifier parameter, the verifier
        /// registered under that enum key.
        /// </summary>
        public VolumeModel(
            IVolumeActions volumeActions,
            IVolume data,
            ISystemInfoModel systemInfo,
            [KeyFilter(VerifiersEnum.IncreaseVolumeSizeVerifier)] IVerifier<IVolumeModel> increaseVolumeSizeVerifier,
            [KeyFilter(VerifiersEnum.ChangeRaidVerifier)] IVerifier<IVolumeModel> changeRaidTypeVerifier,
            [KeyFilter(VerifiersEnum.MarkAsNormalVerifier)] IVerifier<IVolumeModel> markAsNormalVerifier,
            ILogger logger,
            IPolling<uint> polling)
        {
            _volumeActions = volumeActions;
            // Any status change of the actions object re-raises Updated through this handler;
            // Dispose removes it again.
            _volumeActions.StatusChange += OnActionsStatusChanged;
            _polling = polling;
            _polling.ProgressEvent += (OnPolling);
            _isDeleteInProgress = false;

            _logger = logger;

            _increaseVolumeSizeVerifier = increaseVolumeSizeVerifier;
            _changeRaidTypeVerifier = changeRaidTypeVerifier;
            _markAsNormalVerifier = markAsNormalVerifier;

            // Update must run first because Name is filled in by the mapping that the OEM check
            // reads.
            Update(data);
            // Computed only here; later Update calls do not recompute it, even if Name changes.
            IsOemReservedVolume = Name == systemInfo.OemReservedVolumeName;
        }

        public event EventHandler Updated;

        [Map]
        public string Name { get; private set; }
        [Map]
        public UInt64 TotalSize { get; private set; }
        [Map]
        public UInt32 Id { get; private set; }
        [Map]
        public UInt32 ArrayId { get; private set; }
        [Map]
        public VolumeStateEnum State { get; private set; }

        [Map]
        public RaidLevelEnum RaidLevel { get; private set; }
        [Map]
        public bool IsSystemVolume { get; private set; }
        [Map]
        public Boolean? WindowsFlushingEnabled { get; private set; }
        [Map]
        public UInt32? PhysicalSectorSize { get; private set; }
        [Map]
        public UInt32? LogicalSectorSize { get; private set; }
        [Map]
        public UInt32? BadBlocks { get; private set; }

        [Map]
        public VolumeCachePolicyEnum CachePolicy { get; private set; }

        [Map]
        public StripSizeEnum StripSize { get; private set; }

        [Map]
        public bool IsInitialized { get; private set; }

        public bool IsOemReservedVolume { get; private set; }
        public bool IsExpandable { get; set; }
        public bool HasPartition { get; set; }
        public bool IsRaidLevelSupported { get; set; }

        public bool IsPollingRunning
        {
            get
            {
                return _polling.IsRunning;
            }
        }

        public bool IsActionPending
        {
            get
            {
                return _volumeActions.IsBusy;
            }
        }

        public UInt32 OperationProgress { get; private set; }

        [Map]
        public Boolean? IsAccelerated { get; private set; }

        public bool IsDisposed { get; private set; }

        [Map]
        public UInt32? DeviceNumber { get; private set; }

        public void Update(IVolume data)
        {
            AutoMap.MapProperties(data, this, _logger);
            // The data reports these flags as nullable; a missing value counts as false, e.g.
            // IsExpandable null gives false.
            IsRaidLevelSupported = data.IsRaidLevelSupported ?? false;
            IsExpandable = data.IsExpandable ?? false;
            HasPartition = data.HasPartition ?? false;
            OnUpdated();
        }

        public void StartPolling()
        {
            // Polling is keyed by this volume's Id, so it depends on Update having already mapped
            // Id.
            _polling.Start(Id);
        }

        public void StopPolling()
        {
            _polling.Stop();
        }

        public bool CanRename()
        {
            // Rename is allowed only while no action is busy, the volume is Normal and the rename
            // action is supported.
            return !_volumeActions.IsBusy &&
                State == VolumeStateEnum.Normal &&
                _volumeActions.RenameVolumeAction.IsSupported;
        }

        public bool CanRepair()
        {
            // Repair is offered only for RAID1, RAID5 or RAID10 and never for the OEM reserved
            // volume; unlike most gates it does not look at busy state or action support.
            var raidLevel = RaidLevel;
            return (raidLevel == RaidLevelEnum.RAID1 ||
                raidLevel == RaidLevelEnum.RAID5 ||
                raidLevel == RaidLevelEnum.RAID10) &&
                IsOemReservedVolume != true;
        }

        public async Task<bool> Rename(string newName)
        {
            // The action receives a tuple of this volume and the new name; its result is returned
            // as is.
            return await _volumeActions.RenameVolumeAction.InvokeAsync((this, newName));
        }

        public bool CanDelete()
        {
            return !_volumeActions.IsBusy &&
                _volumeActions.DeleteVolumeAction.IsSupported &&
                !IsSystemVolume &&
                RaidLevel != RaidLevelEnum.Recovery &&
                !_isDeleteInProgress;
        }

        public async Task<bool> Delete()
        {
            // The flag is set before the action runs, so CanDelete already returns false while the
            // delete is in flight.
            _isDeleteInProgress = true;
            return await _volumeActions.DeleteVolumeAction.InvokeAsync(this);
        }

        public bool CanInitialize()
        {
            return !_volumeActions.IsBusy &&
                !IsInitialized &&
                State == VolumeStateEnum.Normal &&
                _volumeActions.InitializeVolumeAction.IsSupported;
        }

        public async Task<bool> Initialize()
        {
            return await _volumeActions.InitializeVolumeAction.InvokeAsync(this);
        }

        public async Task<bool> Verify()
        {
            return await _volumeActions.VerifyVolumeAction.InvokeAsync(this);
        }

        public bool CanVerify()
        {
            // This gate does not check IsBusy; it only needs an initialized, Normal volume and a
            // supported verify action.
            return IsInitialized &&
                State == VolumeStateEnum.Normal &&
                _volumeActions.VerifyVolumeAction.IsSupported;
        }
        public void Cancel()
        {
            // The returned task is not awaited, so Cancel returns before the cancel action
            // finishes and its result is dropped.
            _volumeActions.CancelVolumeAction.InvokeAsync(this);
        }

        public bool CanCancel()
        {
            // Cancel is offered only while idle and while the volume is in Verify or VerifyAndFix;
            // every other case falls through to false.
            if (!_volumeActions.IsBusy)
            {
                if (State == VolumeStateEnum.Verify || State == VolumeStateEnum.VerifyAndFix)
                {
                    return _volumeActions.CancelVolumeAction.IsSupported;
                }
            }
            return false;
        }

        public async Task<bool> IncreaseVolumeSize()
        {
            return await _volumeActions.VolumeExpandAction.InvokeAsync(this);
        }

        public bool CanIncreaseSize()
        {
            return !_volumeActions.IsBusy &&
                _volumeActions.VolumeExpandAction.IsSupported &&
                _increaseVolumeSizeVerifier.Validate(this);
        }

        public async Task<bool> MarkAsNormal()
        {
            return await _volumeActions.MarkAsNormalAction.InvokeAsync(this);
        }

        public bool CanMarkAsNormal()
        {
            // The whole decision rests on the mark-as-normal verifier; no busy or support check is
            // made here.
            return _markAsNormalVerifier.Validate(this);
        }

        public void Dispose()
        {
            // Repeated calls return at once, so the handler is removed and polling disposed only
            // on the first call.
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            _volumeActions.StatusChange -= OnActionsStatusChanged;
            _polling?.Dispose();
        }

        public bool CanSetCachePolicy()
        {
            return  !_volumeActions.IsBusy &&
                State == VolumeStateEnum.Normal &&
                _volumeActions.SetVolumeCachePolicyAction.IsSupported;
        }

        public async Task<bool> SetCachePolicy(VolumeCachePolicyEnum policy)
        {
            // The gate is checked again here, so a call made while another action is busy returns
            // false without invoking the action.
            if (!CanSetCachePolicy())
            {
                _logger.Info("App is busy now.");
                return false;
            }
            _logger.Info($"Trying to set CacheMode to:{policy}");
            return await _volumeActions.SetVolumeCachePolicyAction.InvokeAsync((this, policy));
        }

        public async Task<bool> SetWindowsFlushingStatus(bool status)
        {
            return await _volumeActions.SetVolumeWindowFlushingAction.InvokeAsync((this, status));
        }

        public async Task<bool> ChangeRaidType(StripSizeEnum newStripSize, RaidLevelEnum newRaidLevel, ulong newSizeInBytes, IEnumerable<IDiskModel> disks)
        {
            // The raid change action receives a tuple of this volume, the strip size, the RAID
            // level and the disk list.
            return await _volumeActions.VolumeRaidChangeAction.InvokeAsync((this, newStripSize, newRaidLevel, disks));
        }

        public bool CanChangeRaidType()
        {
            // Only support and the raid change verifier decide this; busy state is not checked.
            return _volumeActions.VolumeRaidChangeAction.IsSupported && _changeRaidTypeVerifier.Validate(this);
        }

        #region Event

        private void OnUpdated()
        {
            Updated?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Gates such as CanRename depend on IsBusy, so re-raising Updated on a status change lets
        /// subscribers evaluate them again.
        /// </summary>
        private void OnActionsStatusChanged(object sender, EventArgs e)
        {
            OnUpdated();
        }

        private void OnPolling(object sender, uint e)
        {
            // The polled value is stored as is, e.g. 40 then 100; at 100 polling is disposed, and
            // Updated still fires for that final value.
            OperationProgress = e;
            if (OperationProgress == 100)
            {
                _polling.Dispose();
            }
            OnUpdated();
        }

        #endregion
    }
}
