/*
 * Turns storage events into notification mails and sends them from a queue. Add is called by the
 * event-watching loop. It maps each raw event to a severity, device type and name, and keeps those
 * the configuration allows. It then enqueues at most one mail, built from the first event that
 * survives. StartMailTask runs concurrently: it stores the configuration and drains the queue one
 * message per second through the mail manager. The concurrent queue is the only hand-off between
 * the two paths. Filtering and mail building read the configuration that StartMailTask stores, so
 * it has to run before Add.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using RST.Data.SessionData;
using RstInterfaces.MailService;
using RstInterfaces.Settings;
using RstInterfaces.Utils;
using SyvaRex.Report;
using RstMailServiceUtils.Cim;
using RstUtils;

namespace SyvaRex
{
    public class MailSender : IMailSender
    {
        /// <summary>
        /// Machine name, captured once at construction; it fills both the subject and the intro
        /// line of every mail.
        /// </summary>
        private readonly string SystemName;

        private ICimHelper _cimHelper;
        private IMailNotificationConfig _config;
        private ILogger _logger;
        private IMailServiceResourceFetcher _resourceFetcher;
        private IRstData _rstData;
        private IMailManager _mailManager;
        /// <summary>
        /// When true, each body gets an English copy of the system report appended after the
        /// localized one.
        /// </summary>
        private bool _localized;
        /// <summary>
        /// Written by Add on the event thread and read by StartMailTask on the mail thread, hence
        /// the concurrent queue.
        /// </summary>
        private ConcurrentQueue<MailMessage> _mailQueue = new ConcurrentQueue<MailMessage>();

        public MailSender(
            IRstData rstData,
            ILogger logger,
            IMailServiceResourceFetcher resourceFetcher,
            ICimHelper cimHelper,
            IMailManager mailManager,
            bool localized
            )
        {
            // Every dependency except the flag must be non-null; the configuration is supplied
            // later, through StartMailTask.
            rstData.ThrowOnNull();
            logger.ThrowOnNull();
            resourceFetcher.ThrowOnNull();
            cimHelper.ThrowOnNull();
            mailManager.ThrowOnNull();

            _rstData = rstData;
            _logger = logger;
            _resourceFetcher = resourceFetcher;
            _cimHelper = cimHelper;
            _mailManager = mailManager;
            _localized = localized;
            this.SystemName = Environment.MachineName;
        }

        /// <summary>
        /// Builds one mail per call, not one per event. Events from all batches are flattened and
        /// filtered, and only the first match names the device and severity. For example, three raw
        /// events of which the second and third pass the filter yield a single mail about the
        /// second. If nothing passes, including on empty input, nothing is queued.
        /// </summary>
        public void Add(IEnumerable<RST.Event.IRstEventData> rstEventData)
        {
            List<MailEvent> eventList = new List<MailEvent>();

            foreach (var eventData in rstEventData)
            {
                eventList.AddRange(MapRstEventDataToMailEvents(eventData));
            }

            if (eventList.Count > 0)
            {
                var recentEvent = eventList.First();
                var mailBody = PrepareMailBody(recentEvent.DeviceType, recentEvent.Name);
                var mailMessage = PrepareMail(mailBody, recentEvent);
                _mailQueue.Enqueue(mailMessage);
            }
        }

        /// <summary>
        /// Runs until the token is cancelled. The cancelled Task.Delay throws outside the try
        /// block, so cancellation ends the method with an exception rather than a normal return.
        /// Send failures are logged and the loop goes on, but the failed message has already been
        /// dequeued and is not retried. At most one message leaves per second, so a backlog drains
        /// at that rate.
        /// </summary>
        public async Task StartMailTask(IMailNotificationConfig mailClientConfig, CancellationToken token)
        {
            mailClientConfig.ThrowOnNull();
            _config = mailClientConfig;

            MailMessage mail = null;
            while (true)
            {
                try
                {
                    // The Count check only skips the attempt on an empty queue; TryDequeue still
                    // decides whether a message was taken.
                    if (_mailQueue.Count > 0 && _mailQueue.TryDequeue(out mail))
                    {
                        await _mailManager.SendMailAsync(mail, _config.Hostname, _config.PortNumber);
                    }
                    mail = null;
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Exception in mail sending task");
                }
                await Task.Delay(TimeSpan.FromSeconds(1), token);
            }
        }

        /// <summary>
        /// The body is the intro line, a blank line, then a system report that is built anew for
        /// every mail. The intro format receives the machine name, event name and localized
        /// device-type text as arguments 0, 1 and 2.
        /// </summary>
        private string PrepareMailBody(DeviceTypeEnum deviceType, string eventName)
        {
            SystemReport systemReport = new SystemReport(_rstData, _resourceFetcher, _cimHelper);
            var strBuilder = new System.Text.StringBuilder();
            string deviceTypeString = _resourceFetcher.GetEnumString(deviceType);
            string introMessageBodyString = string.Format(
                _resourceFetcher.Fetch(ResourceKeys.MailServiceIntroMessageBody),
                    SystemName, eventName, deviceTypeString);
            strBuilder.AppendLine(introMessageBodyString);
            strBuilder.AppendLine();
            strBuilder.AppendLine(systemReport.ToString());
            // Non-English locales get the English report appended after a blank line, so the mail
            // carries both versions.
            if (_localized)
            {
                string systemReportInEnglish = systemReport.GetEnglish();
                strBuilder.AppendLine();
                strBuilder.AppendLine(systemReportInEnglish);
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Subject format arguments are the severity, the system-notification text and the machine
        /// name, in that order. Sender and recipients come from the configuration stored by
        /// StartMailTask. Null or empty recipient entries are skipped, while any other malformed
        /// address makes the MailAddress constructor throw out of Add.
        /// </summary>
        private MailMessage PrepareMail(string body, MailEvent recentEvent)
        {
            var mailMessage = new MailMessage();
            var systemNotificationSubject = _resourceFetcher.Fetch(ResourceKeys.SystemNotificationSubject);
            var mailServiceSubject = _resourceFetcher.Fetch(ResourceKeys.MailServiceSubject);

            var subject = string.Format(mailServiceSubject, recentEvent.Severity, systemNotificationSubject, SystemName);
            mailMessage.From = new MailAddress(_config.SenderAddress);
            mailMessage.Subject = subject;
            mailMessage.Body = body;

            foreach (var mailAddress in _config.Recipients)
            {
                if (!string.IsNullOrEmpty(mailAddress))
                {
                    mailMessage.To.Add(new MailAddress(mailAddress));
                }
            }

            return mailMessage;
        }

        /// <summary>
        /// One event-data item may carry several events; each is mapped and kept only when both its
        /// severity and device type pass the configured masks. HasFlag needs every bit of the
        /// event's value to be set in the mask. So an event tagged with three device-type flags,
        /// such as a hot plug, passes only when all three are checked.
        /// </summary>
        private IEnumerable<MailEvent> MapRstEventDataToMailEvents(RST.Event.IRstEventData rstEventData)
        {
            var output = new List<MailEvent>();

            foreach (var rstEvent in rstEventData.CurrentEvents)
            {
                var (severity, deviceType, eventName) = GetSeverityAndDeviceType(rstEvent);
                bool isEventChecked = _config.CheckedSeverities.HasFlag(severity);
                bool isDeviceChecked = _config.CheckedDeviceTypes.HasFlag(deviceType);

                //output takes only events with both checked severity and device type
                if (isDeviceChecked && isEventChecked)
                {
                    output.Add(new MailEvent(severity, deviceType, eventName));
                }
            }

            return output;
        }

        /// <summary>
        /// Fixed table from event kind to severity, device-type flags and the English name used in
        /// the mail. Hot plug, hot unplug and resume events carry all three device-type flags;
        /// values not listed fall to Unknown with a generic name.
        /// </summary>
        private (SeverityEnum, DeviceTypeEnum, string) GetSeverityAndDeviceType(RST.Event.RstEvents rstEvent)
        {
            return rstEvent switch
            {
                RST.Event.RstEvents.DeviceHotPlug => (SeverityEnum.Information, DeviceTypeEnum.VirtualVolume | DeviceTypeEnum.VolumeType | DeviceTypeEnum.PhysicalDriveType, "Device hot plug"),
                RST.Event.RstEvents.DeviceHotUnplug => (SeverityEnum.Warning, DeviceTypeEnum.VirtualVolume | DeviceTypeEnum.VolumeType | DeviceTypeEnum.PhysicalDriveType, "Device hot unplug"),
                RST.Event.RstEvents.ResumeFromS3S4 => (SeverityEnum.Information, DeviceTypeEnum.VirtualVolume | DeviceTypeEnum.VolumeType | DeviceTypeEnum.PhysicalDriveType, "Resumed from S3/S4"),
                RST.Event.RstEvents.VolumeAdded => (SeverityEnum.Information, DeviceTypeEnum.VolumeType, "Volume added"),
                RST.Event.RstEvents.VolumeRemoved => (SeverityEnum.Warning, DeviceTypeEnum.VolumeType, "Volume removed"),
                RST.Event.RstEvents.VolumeSerialNoChanged => (SeverityEnum.Information, DeviceTypeEnum.VolumeType, "Volume serial number changed"),
                RST.Event.RstEvents.VolumeStatusChange => (SeverityEnum.Information, DeviceTypeEnum.VolumeType, "Volume status change"),
                RST.Event.RstEvents.IrrtStateChange => (SeverityEnum.Information, DeviceTypeEnum.VolumeType, "IRRT state change"),
                RST.Event.RstEvents.VolumeAreaStateChange => (SeverityEnum.Information, DeviceTypeEnum.VolumeType, "Volume's migration state change"),
                RST.Event.RstEvents.VolumeMapStateChange => (SeverityEnum.Information, DeviceTypeEnum.VolumeType, "Volume map state change"),
                RST.Event.RstEvents.VolumeRaidLevelChanged => (SeverityEnum.Information, DeviceTypeEnum.VolumeType, "Volume raid level change"),
                RST.Event.RstEvents.DiskArrayOrdinalChanged => (SeverityEnum.Information, DeviceTypeEnum.VolumeType, "Disk array ordinal change"),
                RST.Event.RstEvents.SrtVolumeOrdinalChanged => (SeverityEnum.Information, DeviceTypeEnum.VolumeType, "SRT volume ordinal change"),
                RST.Event.RstEvents.SrtHealth => (SeverityEnum.Error, DeviceTypeEnum.VolumeType, "SRT health change"),
                RST.Event.RstEvents.SrtMode => (SeverityEnum.Information, DeviceTypeEnum.VolumeType, "SRT mode change"),
                RST.Event.RstEvents.SrtSsdCacheVolumeOrdinalChanged => (SeverityEnum.Information, DeviceTypeEnum.VolumeType, "SRT SSD cache volume ordinal change"),
                RST.Event.RstEvents.DiskStateChange => (SeverityEnum.Information, DeviceTypeEnum.PhysicalDriveType, "Disk state change"),
                RST.Event.RstEvents.DiskSmart => ProcessSmartEvent(),
                RST.Event.RstEvents.AdvancedTransformProvisioned => (SeverityEnum.Information, DeviceTypeEnum.PhysicalDriveType, "Charlo has been provisioned on the device"),
                RST.Event.RstEvents.AdvancedTransformUnprovisioned => (SeverityEnum.Information, DeviceTypeEnum.PhysicalDriveType, "Charlo has been unprovisioned on the device"),
                RST.Event.RstEvents.NgsaEnabled => (SeverityEnum.Information, DeviceTypeEnum.VirtualVolume, "NGSA enabled"),
                RST.Event.RstEvents.NgsaDisabled => (SeverityEnum.Information, DeviceTypeEnum.VirtualVolume, "NGSA disabled"),
                RST.Event.RstEvents.NgsaRebuilding => (SeverityEnum.Information, DeviceTypeEnum.VirtualVolume, "NGSA rebuilding"),
                RST.Event.RstEvents.NgsaRebuildDone => (SeverityEnum.Information, DeviceTypeEnum.VirtualVolume, "NGSA rebuild done"),
                RST.Event.RstEvents.MigrationStoppedPerformRollback => (SeverityEnum.Warning, DeviceTypeEnum.VirtualVolume, "Migration stopped, perform rollback"),
                RST.Event.RstEvents.SmartTimerEvent => (SeverityEnum.Error, DeviceTypeEnum.VirtualVolume, "SmartTimer discovered event during polling"),
                RST.Event.RstEvents.BadBlockMigration => (SeverityEnum.Error, DeviceTypeEnum.VirtualVolume, "Bad block during migration"),
                RST.Event.RstEvents.SecondInstance => (SeverityEnum.Unknown, DeviceTypeEnum.Unknown, "Second instance of HSA launched"),
                _ => (SeverityEnum.Unknown, DeviceTypeEnum.Unknown, "Unsupported value")
            };
        }

        /// <summary>
        /// SMART events are always errors, and their device type comes from the current disk data
        /// rather than the event. If any disk with the SMART flag has an ArrayId matching a RAID
        /// array's Id, the event counts as a volume event; otherwise it is a physical-drive event.
        /// </summary>
        private (SeverityEnum, DeviceTypeEnum, string) ProcessSmartEvent()
        {
            var disksWithSmart = _rstData.DiskList.Where(d => d.Smart);
            var arraysWithSmartDisks = _rstData.RaidArrayList.Where(r => disksWithSmart.Any(d => d.ArrayId == r.Id));
            if (arraysWithSmartDisks.Any())
                return (SeverityEnum.Error, DeviceTypeEnum.VolumeType, "Disk SMART");
            else
                return (SeverityEnum.Error, DeviceTypeEnum.PhysicalDriveType, "Disk SMART");
        }
    }
}
