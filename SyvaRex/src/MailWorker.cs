/*
 * Bridges the storage event source to the mail sender with two long-running loops that share one
 * cancellation source. One loop blocks on buffered events, groups them by event type and hands
 * them to the sender's Add. The other runs the sender's queue-draining task. Start launches both
 * loops, and Stop cancels them and waits for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using RST.Event;
using RstHsaMwRpcClientInterface;
using RstInterfaces.MailService;
using RstInterfaces.Settings;
using RstUtils;

namespace SyvaRex
{
    public class MailWorker : IMailWorker
    {
        /// <summary>
        /// The upper 16 bits of the controller field carry the event type; the lower bits are not
        /// used here.
        /// </summary>
        private const uint _eventTypeMask = 0xFFFF0000;

        private CancellationTokenSource _cancellationTokenSource;
        private bool _isWorking;
        private ILogger _logger;
        private IMailSender _mailSender;
        private Task _mailSenderTask;
        private Task _mainTask;
        private IRstEventSource _rstEventSource;

        public MailWorker(IRstEventSource eventSource, IMailSender mailSender, ILogger logger)
        {
            eventSource.ThrowOnNull(nameof(eventSource));
            mailSender.ThrowOnNull(nameof(mailSender));
            logger.ThrowOnNull(nameof(logger));

            _rstEventSource = eventSource;
            _mailSender = mailSender;
            _logger = logger;
            _cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Groups event vectors by the type taken from each item's controller field, giving one
        /// event-data object per distinct type; empty input gives an empty list.
        /// </summary>
        private IEnumerable<IRstEventData> GetEvents(IEnumerable<RstEventResult> eventSourceData)
        {
            var rstEventsMap = new Dictionary<RstEventType, IList<ulong>>();
            foreach (var eventItem in eventSourceData)
            {
                var eventType = GetEventType(eventItem.controllerScsiHost);
                if (!rstEventsMap.ContainsKey(eventType))
                {
                    rstEventsMap.Add(eventType, new List<ulong>());
                }
                rstEventsMap[eventType].Add(eventItem.eventVector);
            }

            return rstEventsMap.
                Select(pair => new RstEventData(pair.Value, pair.Key)).
                ToList();
        }

        /// <summary>
        /// Worked example: 0x00030005 masks to 0x00030000 and shifts to 3, which is returned if 3
        /// is a defined RstEventType. A defined None is remapped to Instance, while an undefined
        /// value returns None.
        /// </summary>
        private RstEventType GetEventType(uint controllerScsiHost)
        {
            var eventDict = (controllerScsiHost & _eventTypeMask) >> 16;

            if (Enum.IsDefined(typeof(RstEventType), (int)eventDict))
            {
                var eventType = (RstEventType)eventDict;

                if (eventType == RstEventType.None)
                {
                    eventType = RstEventType.Instance;
                }

                return eventType;
            }
            else
            {
                return RstEventType.None;
            }
        }

        private async Task WaitOnEvents(IRstEventSource eventClient, CancellationToken token)
        {
            uint bufferTimeout = 100;
            while (true)
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }
                // Task.Run's token only prevents the wait from starting; once the blocking call
                // runs, cancellation is noticed only after it returns and the loop checks the
                // token again. Each returned batch, even an empty one, goes to Add, which queues
                // nothing when no event passes.
                var eventResultSet = await Task.Run(() => eventClient.WaitOnEventBuffered(uint.MaxValue, bufferTimeout), token);
                _mailSender.Add(GetEvents(eventResultSet));
            }
        }

        public void Start(IMailNotificationConfig mailClientConfig)
        {
            _mainTask = Task.Factory.StartNew(() => WaitOnEvents(_rstEventSource, _cancellationTokenSource.Token), TaskCreationOptions.LongRunning);
            _mailSenderTask = Task.Factory.StartNew(() => _mailSender.StartMailTask(mailClientConfig, _cancellationTokenSource.Token), TaskCreationOptions.LongRunning);
            _isWorking = true;
        }

        /// <summary>
        /// Does nothing unless Start has run; exceptions from the cancelled loops are logged, and
        /// the token source is disposed either way.
        /// </summary>
        public void Stop()
        {
            if (!_isWorking)
            {
                return;
            }

            try
            {
                _cancellationTokenSource.Cancel();
                Task.WaitAll(_mainTask, _mailSenderTask);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error in main task");
            }
            finally
            {
                _cancellationTokenSource.Dispose();
                _isWorking = false;
            }
        }

        public bool IsWorking { get => _isWorking; }
    }
}
