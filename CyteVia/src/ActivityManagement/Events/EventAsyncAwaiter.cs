/*
 * Waits up to a given number of seconds for one RstEvents value to be reported by the event
 * provider. WaitOnEvent resets the collected events, subscribes OnAnyEvent, and races a delay
 * against a 500 ms periodic check, both tied to one cancellation token. The check cancels the
 * token once the expected event has been collected, optionally showing a toast. The race's outcome
 * and the collected events then decide the result, and the subscription is removed when the wait
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RstInterfaces.ActivityManagement;
using NLog;
using RstInterfaces.Utils;
using RstUtils;
using RST.Event;

namespace CyteVia.ActivityManagement.Events
{
    public class EventAsyncAwaiter : IEventAsyncAwaiter
    {
        private RstEvents _expectedEvent;
        private IRstAnyEventProvider _eventProvider;
        private IEnumerable<RstEvents> _currentEvents;
        private ILogger _logger;
        private IResourceFetcher _resourceFetcher;
        private IToast _toast;
        private bool _launchToast;
        private CancellationTokenSource _cancellationTokenSource;

        public EventAsyncAwaiter(IRstAnyEventProvider eventProvider, ILogger logger, IToast toast, IResourceFetcher resourceFetcher)
        {
            _eventProvider = eventProvider;
            _resourceFetcher = resourceFetcher;
            _toast = toast;
            _logger = logger;
            _currentEvents = new List<RstEvents>();
        }

        public async Task<bool> WaitOnEvent(RstEvents expectedEvent, bool launchToast = true, uint waitingTime = 5)
        {
            // Each wait starts with an empty set, a new token source and its own subscription, so
            // events from an earlier wait do not count and an earlier wait's end does not end it.
            _currentEvents = new List<RstEvents>();
            _cancellationTokenSource = new CancellationTokenSource();
            _eventProvider.RstAnyEvent += OnAnyEvent;
            _expectedEvent = expectedEvent;
            _launchToast = launchToast;
            return await StartWaitingForEvent(TimeSpan.FromSeconds(waitingTime));
        }

        private void OnAnyEvent(object sender, IEnumerable<RstEvents> events)
        {
            // Union keeps each event once across all batches received during this wait.
            _currentEvents = _currentEvents.Union(events);
        }

        private async Task<bool> StartWaitingForEvent(TimeSpan waitingTime)
        {
            try
            {
                var delayTask = Task.Delay(waitingTime, _cancellationTokenSource.Token);
                var periodicCheckingTask = PeriodicTask.Run(TimeSpan.FromMilliseconds(500), _cancellationTokenSource.Token, HandleEventUsingToast);

                var completed = await Task.WhenAny(delayTask, periodicCheckingTask);

                // When the check cancels the token, the delay also ends as canceled and may win
                // the race. The second test still yields true then, because the event was
                // collected. With the default of 5, false comes only if 5 seconds pass without the
                // event.
                if (completed.Id == delayTask.Id && !_currentEvents.Any(x => x == _expectedEvent))
                {
                    _cancellationTokenSource.Cancel();
                    _logger.Warn("Expected event " + _expectedEvent.ToString() + " was not received.");
                    return false;
                }

                _cancellationTokenSource.Cancel();
                _logger.Info("Received expexcted event: " + _expectedEvent.ToString());
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Unknown error during waiting on expexcted event " + _expectedEvent.ToString());
                return false;
            }
            finally
            {
                // HandleEventUsingToast may already have unsubscribed, and removing the handler a
                // second time has no effect.
                _eventProvider.RstAnyEvent -= OnAnyEvent;
            }
        }

        private void HandleEventUsingToast()
        {
            if (_currentEvents.Any(x => x == _expectedEvent))
            {
                // Unsubscribing before cancelling means no later batch changes the collected set.
                _eventProvider.RstAnyEvent -= OnAnyEvent;
                _cancellationTokenSource.Cancel(false);
                if (_launchToast)
                {
                    // Both strings come from the resource fetcher; the second is keyed by the
                    // event's name.
                    _toast.SendInfo(_resourceFetcher.Fetch(ResourceKeys.Expected_event_occured), _resourceFetcher.Fetch(_expectedEvent.ToString()));
                }
            }
        }
    }
}
