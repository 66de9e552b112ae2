/*
 * Tracks the first Optane controller and turns its reported state into a Status value. On
 * construction and on every DataRefreshed it reloads the controller, that controller's disks and
 * system info, recomputes Status, then raises DisksChanged. The Status and Progress setters both
 * raise StatusChanged, which is how callers follow enabling and disabling. Enabling needs disk ids
 * from PrepareEnabling first and can use a mode from SetEnableMode. Disabling and recovery use a
 * poller: RST events and some statuses start it, and its progress events move Status on and
 * trigger a refresh. Dispose detaches the three handlers the constructor attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using RST.Event;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Components.HybridDisk;
using RstInterfaces.Exceptions;
using RstInterfaces.Optane;
using RstInterfaces.Optane.Models;
using CyteVia.Components;
using RstUtils;
using RST.Types;

namespace CyteVia.Optane
{
    public class OptaneModel: IOptaneModel, IProgressEventHandler, IDisposable
    {
        /// <summary>
        /// Static, yet assigned in every constructor, so all instances log through the logger
        /// passed most recently.
        /// </summary>
        private static ILogger _logger;
        /// <summary>
        /// Null until PrepareEnabling sets it; EnableOptane refuses to run while either id is null.
        /// </summary>
        private uint? _fastDiskId;
        private uint? _dataDriveId;
        private OptaneStatusEnum _status;
        private uint _progress;
        private readonly IOptaneActions _optaneActions;
        private readonly IDiskActions _diskActions;

        private readonly Func<IEnumerable<IOptaneControllerModel>> _optaneControllerModelsFunc;
        /// <summary>
        /// Rebuilt by GetData. The controller filter is a lazy Where, so each enumeration calls the
        /// disk supplier again.
        /// </summary>
        private IEnumerable<IDiskModel> _diskModels;
        private readonly Func<IEnumerable<IDiskModel>> _diskModelsFunc;
        private readonly Func<IEnumerable<ISystemInfoModel>> _systemInfoModelsFunc;
        private readonly IRefreshAction _refreshAction;
        private readonly IExceptionRaiser<HsaExceptionBase> _exceptionRaiser;
        private readonly IPolling _optanePolling;
        private readonly IRstAnyEventProvider _rstAnyEventProvider;
        /// <summary>
        /// Written only by DisableOptane, which also appends its slow and fast disks to the list
        /// below on every call.
        /// </summary>
        private bool _switchToNvmeBeforeRestart;
        private List<IDiskModel> _disksToSwitchToNvme;
        private readonly Func<IEnumerable<IHybridDiskModel>> _hybridDiskModelsFunc;

        /// <summary>
        /// _optanePolling is assigned before the first GetData because UpdateStatus reads
        /// IsRunning. An exception thrown from that first GetData aborts construction.
        /// </summary>
        public OptaneModel(Func<IEnumerable<IOptaneControllerModel>> optaneControllerModelsFunc, Func<IEnumerable<IDiskModel>> diskModelsFunc, IOptaneActions optaneActions, IDiskActions diskActions, ILogger logger, Func<IEnumerable<ISystemInfoModel>> systemInfoModelsFunc, Func<IEnumerable<IHybridDiskModel>> hybridDiskModelsFunc, IRefreshAction refreshAction, IExceptionRaiser<HsaExceptionBase> exceptionRaiser, IRstAnyEventProvider rstAnyEventProvider, IPolling optanePolling)
        {
            _optaneControllerModelsFunc = optaneControllerModelsFunc;
            _diskModelsFunc = diskModelsFunc;
            _hybridDiskModelsFunc = hybridDiskModelsFunc;
            _exceptionRaiser = exceptionRaiser;
            _optaneActions = optaneActions;
            _diskActions = diskActions;
            _logger = logger;
            _systemInfoModelsFunc = systemInfoModelsFunc;
            _refreshAction = refreshAction;
            _refreshAction.DataRefreshed += GetData;
            Status = OptaneStatusEnum.Uninitialized;

            _optanePolling = optanePolling;
            GetData(this, EventArgs.Empty);
            _optanePolling.ProgressEvent += ProgressEventHandler;
            _rstAnyEventProvider = rstAnyEventProvider;
            _rstAnyEventProvider.RstAnyEvent += RstAnyEventHandler;
            _switchToNvmeBeforeRestart = false;
            _disksToSwitchToNvme = new List<IDiskModel>();
            SelectedEnableMode = null;
        }

        /// <summary>
        /// Only the removed, finished, canceled and failed events matter; any one of them restarts
        /// the poller unless it is already running.
        /// </summary>
        public async void RstAnyEventHandler(object sender, IEnumerable<RstEvents> events)
        {
            if (events.Any(x => x == RstEvents.OptaneRemoved || x == RstEvents.OptaneActionFinished || x == RstEvents.OptaneCanceled ||
                                x == RstEvents.OptaneFailed) && (!_optanePolling.IsRunning))
            {
                _optanePolling.Start();
            }
        }

        public event EventHandler<IOptaneStatusChangedEventArgs> StatusChanged;
        public event EventHandler DisksChanged;

        #region IOptaneModel

        public IOptaneControllerModel OptaneControllerModel { get; private set; }
        public IOptaneStatus OptaneStatus => OptaneControllerModel?.OptaneStatus;
        /// <summary>
        /// Unlike OptaneStatus, these two getters and IsOptaneEnabled need a controller model and
        /// throw when none was found.
        /// </summary>
        public IDiskModel FastDisk => OptaneControllerModel.FastDisk;
        public IDiskModel SlowDisk => OptaneControllerModel.SlowDisk;
        /// <summary>
        /// Recomputed on every read through GetHybridDiskModel.
        /// </summary>
        public IHybridDiskModel HybridDiskModel => GetHybridDiskModel();

        public OptaneStatusEnum Status
        {
            get { return _status; }
            // Raises StatusChanged with the new and previous status and the current progress, even
            // when the value is unchanged.
            set
            {
                var oldStatus = _status;
                _status = value;
                StatusChanged?.Invoke(this, new OptaneStatusChangedEventArgs(_status, oldStatus, _progress, _exceptionRaiser));
            }
        }

        public uint Progress
        {
            get => _progress;
            // A progress update is reported as a StatusChanged whose old and new status are the
            // same.
            set
            {
                _progress = value;
                StatusChanged?.Invoke(this,
                    new OptaneStatusChangedEventArgs(_status, _status, _progress, _exceptionRaiser));
            }
        }

        public bool IsOptaneEnabled => OptaneControllerModel.OptaneStatus.IsOptaneEnabled;

        public IEnumerable<IOptaneDiskPairModel> OptaneDiskPairsModel => OptaneControllerModel.DiskPairsModel;

        public ISystemInfoModel SystemInfoModel { get; private set; }

        public bool IsHybrid
        {
            // True only when both prepared ids match disks on this controller with the caching and
            // storage roles. With null ids nothing matches, so the result is false.
            // SingleOrDefault throws if two disks share an Id.
            get
            {
                var fastDisk = _diskModels.SingleOrDefault(d => d.Id == _fastDiskId);
                var dataDrive = _diskModels.SingleOrDefault(d => d.Id == _dataDriveId);
                if (!fastDisk.IsNull() && !dataDrive.IsNull() &&
                    fastDisk.HybridNvmeDiskType == HybridNvmeDiskType.CachingDisk &&
                    dataDrive.HybridNvmeDiskType == HybridNvmeDiskType.StorageDisk)
                {
                    return true;
                }

                return false;
            }
        }

        public NgsaFileCacheModeEnum? SelectedEnableMode { get; private set; }

        /// <summary>
        /// Null when the pair list is null. Otherwise it is the pair matching both prepared ids, or
        /// null if none matches.
        /// </summary>
        public IOptaneDiskPairModel SelectedDiskPair =>
            OptaneDiskPairsModel?.SingleOrDefault(x => x.FastDisk.Id == _fastDiskId && x.SlowDisk.Id == _dataDriveId);

        /// <summary>
        /// Only stores the ids; they are not checked until EnableOptane or a lookup uses them.
        /// </summary>
        public void PrepareEnabling(uint fastDiskId, uint dataDriveId)
        {
            _fastDiskId = fastDiskId;
            _dataDriveId = dataDriveId;
            _logger.Info($"Enabling prepared");
        }

        /// <summary>
        /// The caller awaits it to receive a failure; progress is followed through StatusChanged.
        /// </summary>
        public async Task EnableOptane()
        {
            _logger.Info($"Enabling started");
            // Every exception raised in this block, including the null-id and wrong-state ones, is
            // rethrown as CannotEnableOptane with the first exception inside it.
            try
            {
                if (_fastDiskId == null)
                {
                    throw _exceptionRaiser.ThrowException(ErrorCode.CannotEnableOptaneFastDiskIdNull, "FastDisk Id is Null");
                }

                if (_dataDriveId == null)
                {
                    throw _exceptionRaiser.ThrowException(ErrorCode.CannotEnableOptaneDataDriveIdNull, "DataDrive Id is Null");
                }

                // Enabling is allowed only from ReadyToEnable or ReadyToUpdateFirmware.
                if (Status.Equals(OptaneStatusEnum.ReadyToEnable) ||
                    Status.Equals(OptaneStatusEnum.ReadyToUpdateFirmware))
                {
                    // Enabling is announced before the pair lookup. If no pair matches, Status
                    // goes back to ReadyToEnable and the method returns without an error.
                    Status = OptaneStatusEnum.Enabling;

                    // A missing disk yields null here, which is passed on to the action.
                    var slowDisk = _diskModels.FirstOrDefault(d => d.Id == _dataDriveId);
                    var fastDisk = _diskModels.FirstOrDefault(d => d.Id == _fastDiskId);

                    var diskPair =
                        OptaneDiskPairsModel.FirstOrDefault(
                            p => p.FastDisk.Id == _fastDiskId && p.SlowDisk.Id == _dataDriveId);

                    if (diskPair.IsNull())
                    {
                        _logger.Info($"Selected Pair is null. Enabling canceled");
                        Status = OptaneStatusEnum.ReadyToEnable;
                        return;
                    }

                    var enabled = false;

                    // Mode precedence: a mode chosen through SetEnableMode comes first, then the
                    // pair's recommended mode unless it is the in-development value, and otherwise
                    // the plain action. For example, with no chosen mode and Cache recommended,
                    // the mode action runs with Cache.
                    if (_optaneActions.EnableOptaneActionWithMode.IsSupported && SelectedEnableMode.IsNotNull())
                    {
                        enabled = await _optaneActions.EnableOptaneActionWithMode.InvokeAsync((slowDisk, fastDisk, SelectedEnableMode.Value));
                    }
                    else if (_optaneActions.EnableOptaneActionWithMode.IsSupported && diskPair.FileCacheModeRecommended.IsNotNull() &&
                        diskPair.FileCacheModeRecommended != NgsaFileCacheModeEnum.In_Development_DoNotUseInProduction)
                    {
                        enabled = await _optaneActions.EnableOptaneActionWithMode.InvokeAsync((slowDisk, fastDisk, diskPair.FileCacheModeRecommended.Value));
                    }
                    else
                    {
                        enabled = await _optaneActions.EnableOptaneAction.InvokeAsync((slowDisk, fastDisk));
                    }

                    // Only a false result resets Status. On success Status stays Enabling until a
                    // later refresh recomputes it.
                    if (!enabled)
                    {
                        Status = OptaneStatusEnum.ReadyToEnable;
                    }
                }
                else
                {
                    throw _exceptionRaiser.ThrowException(ErrorCode.IncorrectOptaneState, $"Incorrect Optane status {Status}");
                }
            }
            catch (Exception exception)
            {
                throw _exceptionRaiser.ThrowException(ErrorCode.CannotEnableOptane, "Error enabling optane", exception);
            }

            _logger.Info($"Enabling finished");
        }

        public void DisableOptane(bool switchToNvme = false)
        {
            // These lines run before the try, so a missing controller model here is not wrapped as
            // CannotDisableOptane.
            _switchToNvmeBeforeRestart = switchToNvme;
            _disksToSwitchToNvme.Add(SlowDisk);
            _disksToSwitchToNvme.Add(FastDisk);
            _logger.Info($"Disabling started");
            try
            {
                if (OptaneStatus != null && OptaneStatus.IsOptaneEnabled)
                {
                    // Resetting progress raises StatusChanged before the action starts.
                    Progress = 0;
                    // A matching hybrid disk selects the normal disable action, and otherwise the
                    // forced one. The returned task is not awaited, so the finish log below only
                    // marks that the action started. Completion arrives through
                    // ProgressEventHandler.
                    if (HybridDiskModel.IsNotNull())
                    {
                        _optaneActions.DisableOptaneAction.InvokeAsync();
                    }
                    else
                    {
                        _optaneActions.DisableOptaneWithForce.InvokeAsync();
                    }
                }
                else if (!Status.Equals(OptaneStatusEnum.GettingStatus))
                {
                    throw _exceptionRaiser.ThrowException(ErrorCode.IncorrectOptaneState, $"Incorrect Optane status {Status}");
                }
            }
            catch (Exception exception)
            {
                throw _exceptionRaiser.ThrowException(ErrorCode.CannotDisableOptane, "Error disabling optane", exception);
            }

            _logger.Info($"Disabling finished");
        }

        public void Reboot()
        {
            _optaneActions.RebootAction.InvokeAsync();
        }

        #endregion

        private void GetData(object sender, EventArgs args)
        {
            // Only the first controller is used. With none, the disk set is emptied, and
            // UpdateStatus then sees a null OptaneStatus.
            OptaneControllerModel = _optaneControllerModelsFunc.Invoke().FirstOrDefault();
            if (OptaneControllerModel == null)
            {
                _diskModels = Enumerable.Empty<IDiskModel>();
            }
            else
            {
                _diskModels = _diskModelsFunc.Invoke().Where(d => d.ControllerId == OptaneControllerModel.ControllerId);
            }

            SystemInfoModel = _systemInfoModelsFunc.Invoke().FirstOrDefault();

            // UpdateStatus runs first, so if it throws, DisksChanged is not raised for this
            // refresh.
            UpdateStatus();
            OnDisksChanged();
        }

        public async void ProgressEventHandler(object sender, uint progress)
        {
            // Every report updates Progress. At 100, Disabling becomes WaitingRestart and
            // Migrating becomes GettingStatus, and each is followed by a refresh that recomputes
            // Status through GetData. Other statuses only record the progress.
            Progress = progress;
            if (progress == 100)
            {
                if (Status == OptaneStatusEnum.Disabling)
                {
                    Status = OptaneStatusEnum.WaitingRestart;
                    await _refreshAction.TryRefreshData();
                }
                else if(Status == OptaneStatusEnum.Migrating)
                {
                    Status = OptaneStatusEnum.GettingStatus;
                    await _refreshAction.TryRefreshData();
                }
            }
        }

        private void UpdateStatus()
        {
            // With no status from the controller, Status is set to WaitingEnabling and nothing is
            // logged or checked.
            if (OptaneStatus == null)
            {
                Status = OptaneStatusEnum.WaitingEnabling;
                return;
            }

            WriteOptaneStatusInfo(OptaneStatus);
            WriteDiskPairsInfo();

            // A hang only counts while an operation is running. It is raised as not critical.
            if ((OptaneStatus.CurrentOperationStatus != OptaneOperationStatusEnum.None) && (OptaneStatus.MigrationHanged))
            {
                throw _exceptionRaiser.ThrowException(ErrorCode.MigrationHang, "Migration Hang occured", isCritical: false);
            }

            try
            {
                // Only Disabling or Failed start the poller, and only when it is not already
                // running.
                Status = OptaneStatus.GetOptaneStatusEnum();
                if (Status != OptaneStatusEnum.Migrating && !_optanePolling.IsRunning)
                {
                    if (Status == OptaneStatusEnum.Disabling || Status == OptaneStatusEnum.Failed)
                    {
                        _optanePolling.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                throw _exceptionRaiser.ThrowException(ErrorCode.CannotGetOptaneStatus, "Exception during get OptaneStatus", ex);
            }
        }

        private void WriteDiskPairsInfo()
        {
            // Each pair is logged in its own try, so one pair that fails to format does not stop
            // the rest.
            foreach (var diskPair in OptaneControllerModel.DiskPairsModel)
            {
                try
                {
                    _logger.Info($"DiskPairInfo: SlowDiskId: {diskPair.SlowDisk.Id}, " + $"FastDiskId: {diskPair.FastDisk.Id}, OptaneStatus: {diskPair.OptaneDiskPairStatus}");
                }
                catch (Exception ex)
                {
                    _logger.Warn("Error in getting disk pair info", ex);
                }
            }
        }

        private void WriteOptaneStatusInfo(IOptaneStatus status)
        {
            try
            {
                // A failure while building the status text is logged as a warning and does not
                // stop the status update.
                _logger.Info(status.GetOptaneStatusInfo());
            }
            catch (Exception ex)
            {
                _logger.Warn("Error in getting optane status info", ex);
            }
        }

        private void OnDisksChanged()
        {
            DisksChanged?.Invoke(this, EventArgs.Empty);
        }

        public async Task RefreshModel()
        {
            await _refreshAction.TryRefreshData();
        }

        public void Dispose()
        {
            _optanePolling.ProgressEvent -= ProgressEventHandler;
            _refreshAction.DataRefreshed -= GetData;
            _rstAnyEventProvider.RstAnyEvent -= RstAnyEventHandler;
        }

        public bool CanChangeMode()
        {
            // True when the prepared pair recommends a mode other than Cache or the in-development
            // value, and supports more than one mode besides those two. For example, a supported
            // list of Cache plus two other modes counts 2, which passes.
            return OptaneDiskPairsModel.Any(pair => pair.FastDisk.Id == _fastDiskId && pair.SlowDisk.Id == _dataDriveId &&
                                               pair.FileCacheModeRecommended.IsNotNull() && pair.FileCacheModeSupported.IsNotNull() &&
                                               pair.FileCacheModeRecommended != NgsaFileCacheModeEnum.Cache && pair.FileCacheModeRecommended != NgsaFileCacheModeEnum.In_Development_DoNotUseInProduction &&
                                               pair.FileCacheModeSupported.Count(y => y != NgsaFileCacheModeEnum.Cache && y != NgsaFileCacheModeEnum.In_Development_DoNotUseInProduction) > 1);
        }

        public void SetEnableMode(NgsaFileCacheModeEnum mode)
        {
            // A mode set here takes precedence over the pair's recommendation in EnableOptane.
            SelectedEnableMode = mode;
        }

        public IHybridDiskModel GetHybridDiskModel()
        {
            // Returns null unless Optane is enabled. Otherwise it returns the first enabled hybrid
            // model whose caching disk matches FastDisk or whose storage disk matches SlowDisk.
            if (IsOptaneEnabled)
            {
                return _hybridDiskModelsFunc.Invoke().FirstOrDefault(
                    x => (x.CachingDisk?.Id == FastDisk.Id ||
                          x.StorageDisk?.Id == SlowDisk.Id) && x.IsOptaneEnabled);
            }

            return null;
        }
    }
}
