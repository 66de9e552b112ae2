/*
 * Runs one long-running background loop that polls the event source for buffered batches, groups
 * each batch by the event type held in the upper 16 bits of the controller host field, and raises
 * one event per group. StartWorker must be called before anything is raised. Dispose cancels the
 * token, and the loop ends after its current wait returns. Handlers run on the worker thread, not
 * on the caller's thread.
 */
using RstHsaMwRpcClientInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RST.Event
{
    /// <summary>
    /// Waits on the service's events in the background and raises CustomEvent for custom events
    /// and AnyEvent for the others.
    /// </summary>
    public class RstEventWorker : IRstEventWorker
    {
        private readonly Func<IRstEventSource> _source;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private Task _worker;

        public event EventHandler<RstEventArgs> AnyEvent;
        public event EventHandler<RstEventArgs> CustomEvent;

        public RstEventWorker(Func<IRstEventSource> source)
        {
            _source = source;
        }

        public Task StartWorker()
        {
            // Only the first call starts a loop and later calls do nothing; the returned task is
            // already complete and does not track the loop.
            if (_worker == null)
            {
                var token = _cancellation.Token;
                _worker = Task.Factory.StartNew(() => Work(_source(), token), token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            }
            return Task.CompletedTask;
        }

        private void Work(IRstEventSource source, CancellationToken token)
        {
            // Cancellation is checked only between waits, so stopping can lag by up to one full
            // wait.
            while (!token.IsCancellationRequested)
            {
                var groups = source.WaitOnEventBuffered(500, 100)
                    .GroupBy(x => GetEventType(x.controllerScsiHost), x => x.eventVector);
                foreach (var group in groups)
                {
                    var data = new RstEventData(group.ToList(), group.Key);
                    // A custom group goes only to CustomEvent. Any other group is raised on
                    // AnyEvent only when its data reports IsAnyEvent, and is dropped otherwise.
                    if (data.EventType == RstEventType.CustomEvent)
                    {
                        CustomEvent?.Invoke(this, new RstEventArgs(data));
                    }
                    else if (data.IsAnyEvent)
                    {
                        AnyEvent?.Invoke(this, new RstEventArgs(data));
                    }
                }
            }
        }

        private static RstEventType GetEventType(uint controllerScsiHost)
        {
            // Masks and shifts out the upper half, so 0x00030005 gives 3. An undefined type maps
            // to None, and a value equal to None is reported as Instance, so None from here always
            // means the type was not recognised.
            var type = (int)((controllerScsiHost & 0xFFFF0000) >> 16);
            if (!Enum.IsDefined(typeof(RstEventType), type))
            {
                return RstEventType.None;
            }
            return type == (int)RstEventType.None ? RstEventType.Instance : (RstEventType)type;
        }

        public void Dispose()
        {
            _cancellation.Cancel();
        }
    }
}
