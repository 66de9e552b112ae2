/*
 * Backs a mail notifier settings screen. It edits the sender, host, port and recipients, and picks
 * device types and severities from the offered options. It also saves the config to a file,
 * installs or restarts the notification service, and sends a test notification.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RstInterfaces.Settings
{
    public interface ISettingsMailNotifierModel
    {
        string SenderAddress { get; set; }
        string Hostname { get; set; }
        string PortNumber { get; set; }

        IEnumerable<string> Recipients { get; set; }

        int MaxRecipientsCapacity { get; }

        DeviceTypeEnum DeviceTypes { get; set; }

        IEnumerable<DeviceTypeEnum> AvailableDeviceTypes { get; }

        SeverityEnum Severities { get; set; }
        IEnumerable<SeverityEnum> AvailableSeverities { get; }

        bool SaveConfigToFile();

        Task InstallServiceIfNotExistsAsync();

        Task SendTestNotificationAsync(string senderAddress, List<string> recipients);

        Task<bool> RestartServiceAsync();
    }
}
