/*
 * Starts and stops mail work from a config, and reports whether it is running.
 */
using RstInterfaces.Settings;

namespace RstInterfaces.MailService
{
    public interface IMailWorker
    {
        void Start(IMailNotificationConfig mailClientConfig);
        void Stop();

        bool IsWorking { get; }
    }
}
