/*
 * Runs a cancellable mail task driven by a notification config, and accepts batches of event data
 * for that task.
 */
using RST.Event;
using RstInterfaces.Settings;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RstInterfaces.MailService
{
    public interface IMailSender
    {
        Task StartMailTask(IMailNotificationConfig mailClientConfig, CancellationToken token);

        void Add(IEnumerable<IRstEventData> rstEventData);
    }
}
