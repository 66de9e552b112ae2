/*
 * A disposable worker, started by an async StartWorker, that reports through the AnyEvent and
 * CustomEvent handlers.
 */
using System;
using System.Threading.Tasks;

namespace RST.Event
{
    public interface IRstEventWorker : IDisposable
    {
        event EventHandler<RstEventArgs> AnyEvent;
        event EventHandler<RstEventArgs> CustomEvent;

        Task StartWorker();
    }
}
