/*
 * The shared poller contract: stop, a running flag, progress events and disposal.
 */
using System;

namespace RstInterfaces.ActivityManagement
{
    public interface IPollingBase : IProgressEventProvider, IDisposable
    {
        void Stop();
        bool IsRunning { get; }
    }
}
