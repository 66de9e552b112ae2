/*
 * Bridges the RST event worker to the application. It subscribes to the worker's AnyEvent and
 * CustomEvent, then starts the worker from the constructor without awaiting it. Only batches
 * flagged IsAnyEvent are passed on, always with a null sender. Any-event batches are logged, and
 * the current refresh action runs to completion before RstAnyEvent is raised; custom batches go
 * straight to RstCustomEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RST;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Exceptions;
using NLog;
using RST.Types;
using RST.Event;

namespace CyteVia.ActivityManagement.Events
{
    public class EventManager : IRstAnyEventProvider
    {
        private IExceptionRaiser<HsaExceptionBase> _exceptionRaiser;
        private IExceptionHandler _exceptionHandler;
        private IRstEventWorker _eventWorker;
        private ILogger _logger;
        private Func<IRefreshAction> _refreshActionSource;

        public EventManager(IExceptionRaiser<HsaExceptionBase> exceptionRaiser, IExceptionHandler exceptionHandler, IRstEventWorker eventWorker, Func<IRefreshAction> refreshActionSource,ILogger logger)
        {
            _logger = logger;
            _eventWorker = eventWorker;
            _exceptionRaiser = exceptionRaiser;
            _exceptionHandler = exceptionHandler;
            _eventWorker.AnyEvent += OnAnyEvent;
            _eventWorker.CustomEvent += OnCustomEvent;

            _refreshActionSource = refreshActionSource;
            // Handlers are attached before the worker starts, so its first events reach them.
            StartWorker();
        }

        private void OnCustomEvent(object sender, RstEventArgs e)
        {
            if (e.rstEvent.IsAnyEvent)
            {
                RstCustomEvent?.Invoke(null, e.rstEvent.CurrentEvents);
            }
        }

        public event EventHandler<IEnumerable<RstEvents>> RstAnyEvent;
        public event EventHandler<IEnumerable<RstEvents>> RstCustomEvent;

        private async void OnAnyEvent(object sender, RstEventArgs e)
        {
            if (e.rstEvent.IsAnyEvent)
            {
                // For events A and B, the logged text is "Events appeared: A, B, ", keeping the
                // trailing separator.
                var logBuilder = e.rstEvent.CurrentEvents.Aggregate(new StringBuilder("Events appeared: "),
                   (current, next) => current.Append(next.ToString() + ", "));
                _logger.Info(logBuilder.ToString());

                // Either the source or the action it returns may be null; in that case no refresh
                // is awaited.
                var refreshTask = _refreshActionSource?.Invoke()?.TryRefreshData();
                if (refreshTask != null)
                {
                    await refreshTask;
                }
                RstAnyEvent?.Invoke(null, e.rstEvent.CurrentEvents);
            }
        }

        private async void StartWorker()
        {
            try
            {
                await _eventWorker.StartWorker();
            }
            catch (RstDataExceptionBase e)
            {
                // Only RstDataExceptionBase is handed to the exception handler here.
                await _exceptionHandler.Handle(e);
            }
        }
    }
}
