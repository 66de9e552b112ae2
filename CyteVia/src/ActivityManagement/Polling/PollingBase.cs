/*
 * Base for the pollers: StartPolling runs the subclass's DoPolling on a fixed period through
 * PeriodicTask.Run, and CancelPolling and Dispose cancel the token of the most recent run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RstUtils;


namespace CyteVia.ActivityManagement.Polling
{
    public abstract class PollingBase : IDisposable
    {
        private CancellationTokenSource _cancellationSource;
        
        public PollingBase()
        {
            _cancellationSource = new CancellationTokenSource();
        }
        
        public void Dispose()
        {
            this.CancelPolling();
        }

        protected async Task StartPolling(TimeSpan period)
        {
            // A fresh source for each run lets a loop start again after an earlier cancel, since a
            // cancelled source cannot be reset.
            _cancellationSource = new CancellationTokenSource();
            await PeriodicTask.Run(period, _cancellationSource.Token, DoPolling);
        }

        protected void CancelPolling()
        {
            _cancellationSource.Cancel(false);
        }

        protected abstract void DoPolling();
    }
}
