/*
 * Wraps the pinning service to pin and unpin applications, files and directories, list pinned
 * items and compute free file cache space, turning service failures into errors produced by the
 * exception raiser. The constructor starts a background check that calls CheckPinningStatus
 * through PeriodicTask with a five-second interval and a token that Dispose cancels, and
 * StatusChanged is raised only when availability flips, as tracked in _isPinningAvailable. Pin and
 * unpin run their service calls on the thread pool, then re-check status and ask the refresh
 * action to reload data. CheckPinningStatus requires the first Optane controller model and the
 * service's pin info to both report pinning available.
 */
using Intel.Optane.Pinning;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Pinning;
using RstInterfaces.Utils;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace CyteVia.ActivityManagement
{
    public class PinningManager : IPinningActions, IDisposable
    {
        private IPinningServiceApi _pinningService;
        private Func<IEnumerable<IOptaneControllerModel>> _optaneControllerModelsFunc;
        private IExceptionRaiser<HsaExceptionBase> _exceptionRaiser;
        private Func<PinApplication, IPinnedItem> _pinnedItemAppFunc;
        private Func<PinFile, IPinnedItem> _pinnedItemFileFunc;
        private NLog.ILogger _logger;
        /// <summary>
        /// Its token is the one passed to the periodic availability check; Dispose cancels it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Last availability reported through StatusChanged; starting at false means the first
        /// successful check raises StatusChanged with true.
        /// </summary>
        private bool _isPinningAvailable = false;
        private IRefreshAction _refreshAction;
     
        public event EventHandler<bool> StatusChanged;     

        public PinningManager(IPinningServiceApi pinning, 
            Func<IEnumerable<IOptaneControllerModel>> optaneControllerModelsFunc,
            Func<PinApplication, IPinnedItem> pinnedItemAppFunc,
            Func<PinFile, IPinnedItem> pinnedItemFileFunc,
            IExceptionRaiser<HsaExceptionBase> exceptionRaiser,
            NLog.ILogger logger,
            IRefreshAction refreshAction)
        {
            _pinningService = pinning;
            _optaneControllerModelsFunc = optaneControllerModelsFunc;
            _exceptionRaiser = exceptionRaiser;
            _pinnedItemAppFunc = pinnedItemAppFunc;
            _pinnedItemFileFunc = pinnedItemFileFunc;
            _logger = logger;
            _cancellationTokenSource = new CancellationTokenSource();
            _refreshAction = refreshAction;

            // Not awaited (the method is async void), so construction continues while the periodic
            // check runs.
            CheckPinningServiceAvailability();
        }

        public async Task<IEnumerable<IPinnedItem>> GetPinnedItems()
        {
            // Throws before any service read when pinning is unavailable, so callers get the
            // specific availability error rather than a read failure.
            CheckPinningStatus();
            return await Task.Run(() =>
            {
                var pinnedFiles = GetPinnedFilesAndDirs();
                var pinnedApps = GetPinnedApplications();

                // Union puts files first, then GroupBy on FilePath keeps the first item of each
                // group, so a file entry wins over an application entry with the same path.
                return pinnedFiles.Union(pinnedApps)
                                  .GroupBy(item => item.FilePath)
                                  .Select(group => group.First());
            });
        }

        public async Task PinItems(IEnumerable<IPinnedItem> itemsToPin)
        {
            await Task.Run(() =>
            {
                // Each application is pinned in its own service call; the wrapper rethrows, so the
                // first failure leaves the loop and later applications stay unpinned.
                var toPinApps = itemsToPin.Where(a=>a.ItemType == PinnedItemType.Application);
                foreach (var appInfo in toPinApps)
                {
                    TryCatchActionWrapper(() => 
                    {
                        _pinningService.PinApplication(appInfo.FilePath);
                        // Migration is triggered after each pin, but its failure is only logged
                        // and does not fail the pin.
                        TriggerMigrationIgnoreError();
                    }, 
                    ErrorCode.PINNING_PIN);
                }

                // Except drops the application items and any duplicates, so the remaining files
                // and directories go in one batched call; the lazy Where above is evaluated again
                // here.
                var toPinFilesAndFolders = itemsToPin.Except(toPinApps);
                if (toPinFilesAndFolders.Count() > 0)
                {
                    TryCatchActionWrapper(() =>
                    {
                        _pinningService.PinFilesDirectories(toPinFilesAndFolders.Select(p => p.FilePath).ToList());
                        TriggerMigrationIgnoreError();
                    },
                    ErrorCode.PINNING_PIN_FILE);
                }
            });

            // Reached only if the pinning work succeeded; an exception inside Task.Run propagates
            // through the await and skips both the status check and the refresh.
            CheckPinningStatus();
            await _refreshAction.TryRefreshData();
        }

        public async Task UnPinItems(IEnumerable<IPinnedItem> itemsToUnPin)
        {
            await Task.Run(() =>
            {
                var toUnPinApps = itemsToUnPin.Where(a => a.ItemType == PinnedItemType.Application);
                foreach (var appInfo in toUnPinApps)
                {
                    TryCatchActionWrapper(() => 
                    {
                        _pinningService.UnpinApplication(appInfo.FilePath);
                        TriggerMigrationIgnoreError();
                    },
                    ErrorCode.PINNING_UNPIN);
                }

                // Unlike pinning, no migration is triggered after unpinning files and directories.
                var toUnPinFilesAndFolders = itemsToUnPin.Except(toUnPinApps);
                if (toUnPinFilesAndFolders.Count() > 0)
                {
                    TryCatchActionWrapper(() =>
                    {
                        _pinningService.UnpinFilesDirectories(toUnPinFilesAndFolders.Select(p => p.FilePath).ToList());
                    },
                    ErrorCode.PINNING_UNPIN_FILE);
                }
            });

            // As with pinning, a failure above skips this status check and the data refresh.
            CheckPinningStatus();
            await _refreshAction.TryRefreshData();
        }

        public ulong GetRemainingFileCacheSpace()
        {
            try
            {
                var fileCacheStatus = _pinningService.GetFileCacheStatus();

                ulong fileCacheSizeMB = fileCacheStatus.FileCacheSizeMB;
                // Each used part is capped at the cache size, and the result floors at zero.
                // Example: cache 1000, app 200, user 300+100 gives used 600 and remaining 400;
                // cache 1000, app 300, user 500+400 gives used 1200, so 0.
                ulong pinnedFileSize = Math.Min(fileCacheStatus.SizeAppCachedFilesMB, fileCacheSizeMB);
                ulong cachedFileSize = Math.Min(fileCacheStatus.SizeUserCachedFilesMB + fileCacheStatus.SizeUserUnCachedFilesMB, fileCacheSizeMB);

                ulong usedFileSize = pinnedFileSize + cachedFileSize;
                return usedFileSize >= fileCacheSizeMB ? 0UL : fileCacheSizeMB - usedFileSize;
            }
            catch (Exception ex)
            {
                // The error is logged here and then rethrown to the caller without translation.
                _logger.Error(ex, "Unable to get file cache status");
                throw ex;
            }
        }

        public void Dispose()
        {
            // Signals cancellation to the periodic availability check started in the constructor.
            _cancellationTokenSource.Cancel(true);
        }

        private void TriggerMigrationIgnoreError()
        {
            try
            {
                _pinningService.TriggerMigration();
            }
            catch (Exception ex)
            {
                // Swallowed on purpose: callers treat migration as best effort after a pin.
                _logger.Error("Trigger migration failed after pinning an item.", ex.ToString());
            }
        }
        
        private IEnumerable<IPinnedItem> GetPinnedApplications()
        {
            try
            {
                // ToList runs the service call and the mapping inside the try, so their failures
                // are translated here rather than later, when the caller enumerates.
                return _pinningService.GetPinnedApplications()
                                      .Select(x => _pinnedItemAppFunc.Invoke(x)).ToList();
            }
            catch (PinException ex)
            {
                // A PinException becomes the get-pinned-apps error carrying the inner exception;
                // any other failure, including one from the mapping function, becomes the generic
                // controller error without it.
                throw _exceptionRaiser.ThrowException(ErrorCode.PINNING_GET_PINNED_APPS, "", ex);
            }
            catch(Exception)
            {
                throw _exceptionRaiser.ThrowException(ErrorCode.CONTROLLER_GENERIC_EXCEPTION);
            }
        }

        private IEnumerable<IPinnedItem> GetPinnedFilesAndDirs()
        {
            try
            {
                // Same pattern as GetPinnedApplications, with the files-and-directories error
                // code.
                return _pinningService.GetPinnedFilesDirectories()
                                      .Select(x => _pinnedItemFileFunc.Invoke(x)).ToList();
            }
            catch (PinException ex)
            {
                throw _exceptionRaiser.ThrowException(ErrorCode.PINNING_GET_PINNED_FILES_DIRECTORIES, "", ex);
            }
            catch(Exception)
            {
                throw _exceptionRaiser.ThrowException(ErrorCode.CONTROLLER_GENERIC_EXCEPTION);
            }
        }

        private void TryCatchActionWrapper(Action action, ErrorCode defaultError)
        {
            try
            {
                action.Invoke();
            }
            catch (PinException pinEx)
            {
                // Two internal errors get their own codes; every other PinException uses the
                // caller's defaultError. What is thrown here is not caught by the catch clause
                // below, since sibling catch clauses do not catch each other's throws.
                switch (pinEx.InternalError)
                {
                    case PinError.FileCacheTooSmall:
                        throw _exceptionRaiser.ThrowException(ErrorCode.PINNING_FILE_CACHE_TOO_SMALL, "", pinEx);
                    case PinError.TargetPathInvalid:
                        throw _exceptionRaiser.ThrowException(ErrorCode.PINNING_TARGET_PATH_INVALID, "", pinEx);
                    default:
                        throw _exceptionRaiser.ThrowException(defaultError, "", pinEx);
                }
            }
            catch(Exception)
            {
                // Non-pin failures lose their details and become the generic controller error.
                throw _exceptionRaiser.ThrowException(ErrorCode.CONTROLLER_GENERIC_EXCEPTION);
            }
        }

        public void CheckPinningStatus()
        {
            try
            {
                // Only the first controller model is checked; First throws on an empty sequence,
                // which the last catch turns into PINNING_UNAVAILABLE.
                var optaneModel = _optaneControllerModelsFunc.Invoke().First();
                if (optaneModel.OptaneStatus.PinningStatus != RST.Types.OptanePinningStatusEnum.PINNING_AVAILABLE)
                {
                    var failReason = GetErrorCodeForPinning(optaneModel);
                    throw _exceptionRaiser.ThrowException(failReason);
                }

                // Even when the controller reports pinning available, the service's own pin info
                // must also say Available.
                if (_pinningService.GetPinningInfo().PinAvailability != PinAvailability.Available)
                {
                    throw _exceptionRaiser.ThrowException(ErrorCode.PINNING_UNAVAILABLE);
                }
            }
            catch(HsaExceptionBase ex)
            {
                // HsaExceptionBase errors are rethrown as they are, so one that carries a specific
                // code is not rewrapped as PINNING_UNAVAILABLE below.
                throw ex;
            }
            catch (Exception ex)
            {
                throw _exceptionRaiser.ThrowException(ErrorCode.PINNING_UNAVAILABLE, "", ex);
            }
        }

        private ErrorCode GetErrorCodeForPinning(IOptaneControllerModel optaneModel)
        {
            ErrorCode failReason;

            // Optane being disabled takes precedence over whatever pinning status is reported.
            if (!optaneModel.OptaneStatus.IsOptaneEnabled)
            {
                return ErrorCode.PINNING_DISABLED_IN_BIOS;
            }

            var pinningStatus = optaneModel.OptaneStatus.PinningStatus;

            switch (pinningStatus)
            {
                case RST.Types.OptanePinningStatusEnum.PINNING_ERROR_DRIVER_FATAL:
                    failReason = ErrorCode.PINNING_FATAL_ERROR;
                    break;
                case RST.Types.OptanePinningStatusEnum.PINNING_ERROR_SERVICE_FATAL:
                    failReason = ErrorCode.PINNING_SERVICE_ERROR;
                    break;
                case RST.Types.OptanePinningStatusEnum.PINNING_DISABLED_IN_BIOS:
                    failReason = ErrorCode.PINNING_DISABLED_IN_BIOS;
                    break;
                case RST.Types.OptanePinningStatusEnum.PINNING_CACHE_TOO_SMALL:
                    // A too-small cache may be refined into the mixed-mode variant, depending on
                    // the disk pair.
                    failReason = CheckFileCacheTooSmall(optaneModel);
                    break;
                case RST.Types.OptanePinningStatusEnum.PINNING_HW_NOT_SUPPORTED:
                    failReason = ErrorCode.PINNING_DISABLED_UNSUPPORTED_PLATFORM;
                    break;
                default:
                    failReason = ErrorCode.PINNING_UNAVAILABLE;
                    break;
            }
            return failReason;
        }
        
        private ErrorCode CheckFileCacheTooSmall(IOptaneControllerModel model)
        {
            // The mixed-mode code is returned only when a pair is found that is disabled due to
            // lines config and is in mixed read-write file cache mode; otherwise the plain
            // too-small code applies.
            var (optaneDiskPair, hasPair) = model.DiskPairsModel.TrySingleOrDefault();
            if (hasPair && optaneDiskPair.OptaneDiskPairStatus == RST.Types.OptaneDiskPairStatusEnum.DISABLED_DUE_TO_LINES_CONFIG
                && optaneDiskPair.FileCacheModeCurrent == RST.Types.NgsaFileCacheModeEnum.Ngsa_FileCache_Mode_Mixed_Rw)
                return ErrorCode.PINNING_ERR_CACHE_TOO_SMALL_MIXED_MODE;
            
            return ErrorCode.PINNING_CACHE_TOO_SMALL;
        }

        private async void CheckPinningServiceAvailability()
        {
            await PeriodicTask.Run(TimeSpan.FromSeconds(5), _cancellationTokenSource.Token, () => 
            {
                // Any exception from CheckPinningStatus counts as unavailable. Events fire only on
                // a transition: an available state followed by a failing check gives one false
                // event, and repeated failures give none.
                try
                {
                    CheckPinningStatus();
                    if (!_isPinningAvailable)
                    {
                        _isPinningAvailable = true;
                        StatusChanged?.Invoke(this, true);
                    }
                }
                catch
                {
                    if (_isPinningAvailable)
                    {
                        _isPinningAvailable = false;
                        StatusChanged?.Invoke(this, false);
                    }
                }
            });
        }
    }
}
