/*
 * Reports the progress of one volume, chosen by id at Start, as a 0–100 percentage through
 * ProgressEvent every 500 ms. Each tick reads the volume models again from the injected source,
 * finds the one with the stored id and scales its raw progress against a fixed maximum. Unlike the
 * Optane poller, it never stops on its own, and the loop runs until Stop or Dispose cancels it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using System.Collections.Generic;

namespace CyteVia.ActivityManagement.Polling
{
    public class VolumePolling : PollingBase, IPolling<uint>
    {
        private Func<IEnumerable<IVolumeVolatileModel>> _volatileVolumeModelFunc;
        private Task _pollingTask;
        /// <summary>
        /// Read on every tick, so it must be set before StartPolling begins the loop, as Start
        /// does.
        /// </summary>
        private uint _volumeId;
        private object _pollingLock;
        private bool _isRunning;
        private readonly uint _maximumProgress = 4294960000u;

        public VolumePolling(Func<IEnumerable<IVolumeVolatileModel>> volatileVolumeModelFunc)
        {
            _volatileVolumeModelFunc = volatileVolumeModelFunc;
            _pollingTask = Task.CompletedTask;
            _pollingLock = new object();
        }

        #region IPolling

        public event EventHandler<uint> ProgressEvent;

        /// <summary>
        /// Set by Start and cleared by Stop.
        /// </summary>
        public bool IsRunning 
        { 
            get
            {
                lock (_pollingLock)
                {
                    return _isRunning;
                }
            }
        }
        
        public void Start(uint id)
        {
            // A running loop is kept; Stop lets a later Start begin a new one.
            if (!IsRunning)
            {
                _isRunning = true;
                _volumeId = id;
                _pollingTask = StartPolling(TimeSpan.FromMilliseconds(500));
            }
        }

        public void Stop()
        {
            if (IsRunning)
            {
                CancelPolling();
                _isRunning = false;
            }
        }
        #endregion IPolling

        #region PollingBase
        protected override void DoPolling()
        {
            // When no model has the id, the event is still raised, with progress 0.
            IVolumeVolatileModel model = _volatileVolumeModelFunc.Invoke().Where(i => i.Id == this._volumeId).FirstOrDefault();
            ProgressEvent?.Invoke(null, GetCurrentProgress(model));
        }
        #endregion PollingBase

        private uint GetCurrentProgress(IVolumeVolatileModel model)
        {
            if (model == null)
            {
                return 0;
            }
            // Raw progress is taken as a fraction of _maximumProgress and truncated by the cast:
            // half the maximum gives 50, and the maximum itself gives 100.
            return (uint)(decimal.Divide(model.Progress.Value, _maximumProgress) * 100);
        }
    }
}
