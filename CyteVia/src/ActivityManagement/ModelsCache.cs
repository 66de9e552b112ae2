/*
 * Keeps one current models set built from a fresh data snapshot and rebuilds it whenever RST
 * events arrive or TryRefreshData is called. Refresh requests pass through
 * CheckRefreshTaskRequired under _flagLockObj. It either starts a Refresh loop, or sets a flag so
 * the running loop makes one more pass, or drops the request when a pass is already queued. Each
 * pass builds the new set on the thread pool, then swaps it in under _dataLockObj and raises
 * DataRefreshed. The getters read under the same lock, except for the volatile models, which come
 * from a set that refresh never replaces.
 */
using RST.Data.SessionData;
using RST.Event;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.HybridDisk;
using RstInterfaces.Components.Port;
using RstInterfaces.Exceptions;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyteVia.ActivityManagement
{
    public class ModelsCache : IModelsCache
    {
        /// <summary>
        /// Cast with unchecked because the hex literal is above int.MaxValue; Refresh passes it as
        /// the ErrorCode when building or swapping a models set fails.
        /// </summary>
        private const int _unexpectedExceptionErrorCode = unchecked((int)0xA0080000);

        private Func<IRstData> _rstDataFactory;
        private Func<IRstData, IModelsSet> _modelsSetFactory;

        /// <summary>
        /// Static, so the count in the log line is shared by every ModelsCache in the process; it
        /// rises once per pass of the Refresh loop, repeated passes included.
        /// </summary>
        private static uint _refreshCount = 0;

        /// <summary>
        /// Replaced as a whole by Refresh and read by the getters, both under _dataLockObj; the
        /// previous set is disposed when it is replaced.
        /// </summary>
        private IModelsSet _modelsSet;
        private IVolatileModelsSet _volatileModelsSet;

        /// <summary>
        /// Null until the first refresh, which CheckRefreshTaskRequired treats as a reason to start
        /// one; afterwards it holds the latest loop, which callers await even when they did not
        /// start it.
        /// </summary>
        private Task _refreshTask;

        private IExceptionRaiser<HsaExceptionBase> _exceptionRaiser;
        private IExceptionHandler _exceptionHandler;
        private ILogger _logger;

        /// <summary>
        /// Set when a refresh is requested while one runs, so the running loop makes one more pass;
        /// several requests in that time collapse into that one pass.
        /// </summary>
        private bool _isRefreshNeeded;

        /// <summary>
        /// _dataLockObj guards the models set reference; _flagLockObj guards the pending flag and
        /// the decision to start a task.
        /// </summary>
        private object _dataLockObj;
        private object _flagLockObj;

        public event EventHandler DataRefreshed;

        public ModelsCache(Func<IRstData> dataFactory, Func<IRstData, IModelsSet> modelsSetFactory, IVolatileModelsSet volatileModelsSet, IExceptionRaiser<HsaExceptionBase> exceptionRaiser, IExceptionHandler exceptionHandler, ILogger logger)
        {
            _rstDataFactory = dataFactory;
            _modelsSetFactory = modelsSetFactory;
            _volatileModelsSet = volatileModelsSet;

            _logger = logger;
            _exceptionHandler = exceptionHandler;
            _exceptionRaiser = exceptionRaiser;

            _dataLockObj = new object();
            _flagLockObj = new object();

            _isRefreshNeeded = false;

            // The first set is built synchronously, so the getters have data before any refresh
            // has run.
            _modelsSet = CreateModelsSet();
        }

        /// <summary>
        /// The lock only orders this read against the swap in Refresh; the returned sequence
        /// belongs to whichever set was current at that moment.
        /// </summary>
        public IEnumerable<IDiskModel> DiskModels 
        {
            get 
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.DiskModels;
                }       
            }
        }

        public IEnumerable<IThirdPartyDiskModel> ThirdPartyDiskModels 
        {
            get
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.ThirdPartyDiskModels;
                }
            }
        }

        public IEnumerable<IPortModel> PortModels 
        {
            get
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.PortModels;
                }
            }
        }

        public IEnumerable<IVolumeModel> VolumeModels 
        {
            get
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.VolumeModels;
                }
            }
        }

        public IEnumerable<IArrayModel> ArrayModels
        {
            get
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.ArrayModels;
                }
            }
        }

        public IEnumerable<IControllerModel> ControllerModels 
        {
            get
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.ControllerModels;
                }
            }
        }

        public IEnumerable<IThirdPartyControllerModel> ThirdPartyControllerModels
        {
            get
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.ThirdPartyControllerModels;
                }
            }
        }

        public IEnumerable<IOptaneDiskPairModel> OptaneDiskPairModels 
        {
            get
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.OptaneDiskPairModels;
                }
            }
        }

        public IEnumerable<IOptaneStatus> OptaneStatusModels 
        {
            get
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.OptaneStatusModels;
                }
            }
        }

        public IEnumerable<IOptaneControllerModel> OptaneControllerModels
        {
            get 
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.OptaneControllerModels;
                }
            }
        }

        public IEnumerable<ISystemInfoModel> SystemInfoModels
        {
            get
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.SystemInfoModels;
                }
            }
        }

        public IEnumerable<IATAPIDeviceModel> ATAPIDeviceModels
        {
            get
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.ATAPIDeviceModels;
                }
            }
        }

        public IEnumerable<IHybridDiskModel> HybridDiskModels
        {
            get
            {
                lock (_dataLockObj)
                {
                    return _modelsSet.HybridDiskModels;
                }
            }
        }

        /// <summary>
        /// No lock is taken because the volatile set is the one given at construction and Refresh
        /// never replaces it.
        /// </summary>
        public IEnumerable<IVolatileOptaneMigrationModel> VolatileOptaneMigrationModels 
        {
            get
            {
                return _volatileModelsSet.VolatileOptaneMigrationModels;
            }
        }

        public IEnumerable<IVolumeVolatileModel> VolumeVolatileModels
        {
            get
            {
                return _volatileModelsSet.VolumeVolatileModels;
            }
        }

        /// <summary>
        /// Return volatile models informations for optane optimization
        /// </summary>
        public IEnumerable<IOptaneOptimizationInfoModel> VolatileOptaneOptimizationModels
        {
            get
            {
                return _volatileModelsSet.VolatileOptaneOptimizationModels;
            }
        }

        /// <summary>
        /// Monitor locks are re-entrant, so CheckRefreshTaskRequired can read this property while
        /// it already holds _flagLockObj.
        /// </summary>
        private bool IsRefreshNeeded
        {
            get 
            {
                lock (_flagLockObj)
                {
                    return _isRefreshNeeded;
                }
            }
            set
            {
                lock (_flagLockObj)
                {
                    _isRefreshNeeded = value;
                }
            }
        }

        /// <summary>
        /// async void, so the event source cannot await it and the bool result is dropped;
        /// HsaExceptionBase failures are handled inside TryRefreshData.
        /// </summary>
        public async void RstAnyEventHandler(object sender, IEnumerable<RstEvents> events)
        {
            await TryRefreshData();
        }

        /// <summary>
        /// Returns false only after an HsaExceptionBase from the refresh has been passed to the
        /// exception handler; any other exception propagates to the caller.
        /// </summary>
        public async Task<bool> TryRefreshData()
        {
            try
            {
                await RefreshData();
            }
            catch (HsaExceptionBase e)
            {
                await _exceptionHandler.Handle(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disposes only the current models set; a running refresh task and the volatile set are
        /// not touched.
        /// </summary>
        public void Dispose()
        {
            lock (_dataLockObj)
            {
                _modelsSet.Dispose();
            }
        }

        /// <summary>
        /// A caller that starts no task still awaits the current one, so when its request was
        /// queued as an extra pass it waits until that pass has run.
        /// </summary>
        private async Task RefreshData()
        {
            if(CheckRefreshTaskRequired())
            {
                InvokeRefresh();
            }

            await _refreshTask;
        }

        private bool CheckRefreshTaskRequired()
        {
            lock (_flagLockObj)
            {
                // Starts a new loop when none has been made yet, or when the last one has finished
                // with no pending request.
                if (_refreshTask == null || (IsRefreshNeeded == false && IsTaskRunning() == false))
                {
                    return true;
                }
                else if (IsRefreshNeeded == true && IsTaskRunning() == true)
                {
                    // A pass is already queued behind the running one, so this request adds
                    // nothing and is dropped.
                    _logger.Info("ModelsCache: refresh has been  blocked");
                    return false;
                }
                else if (IsRefreshNeeded == false && IsTaskRunning() == true)
                {
                    // Queues one extra pass, since the running loop sees the flag at its while
                    // check and goes round again; the field is written directly because the lock
                    // is already held.
                    _isRefreshNeeded = true;
                    return false;
                }

                // Reached when a request is pending but the task has finished; no task starts and
                // the caller awaits the finished one.
                return false;
            }
        }

        /// <summary>
        /// A refresh counts as running until its task completes, also while suspended in its await.
        /// </summary>
        private bool IsTaskRunning()
        {
            return !_refreshTask.IsCompleted;
        }

        private async Task Refresh()
        {
            do
            {
                // Cleared before the build, not after, so a request arriving during the build sets
                // it again and causes one more pass instead of being lost.
                IsRefreshNeeded = false;

                _refreshCount++;

                try
                {
                    // Built on the thread pool, and the lock is taken only for the swap, so
                    // getters are not blocked while the data is read.
                    IModelsSet newModelsSet = await Task.Run(() => CreateModelsSet());

                    lock (_dataLockObj)
                    {
                        // Disposal and replacement happen inside one lock, so no getter can read
                        // the reference between the two steps.
                        _modelsSet.Dispose();
                        _modelsSet = newModelsSet;
                    }
                }
                catch(Exception e)
                {
                    // Any failure ends the loop without raising DataRefreshed; the raiser is given
                    // the fixed error code, an empty message and the original exception.
                    throw _exceptionRaiser.ThrowException((ErrorCode)_unexpectedExceptionErrorCode, "", e);
                }

                // Raised once per pass, after the swap, with a null sender, so handlers read the
                // new models.
                OnDataRefresh();

                _logger.Info($"ModelsCache: {_refreshCount} refresh  processed");
            }
            while (IsRefreshNeeded);
        }

        private void InvokeRefresh()
        {
            _refreshTask = Refresh();
        }

        private IModelsSet CreateModelsSet()
        {
            // The data object is disposed as soon as the factory returns, so the returned set
            // outlives it and must not rely on it afterwards.
            using (IRstData rstData = _rstDataFactory())
            {
                return _modelsSetFactory(rstData);
            }     
        }

        private void OnDataRefresh()
        {
            DataRefreshed?.Invoke(null, new EventArgs());
        }
    }
}
