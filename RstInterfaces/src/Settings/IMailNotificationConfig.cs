/*
 * Holds the sender, mail host, port and recipients, plus the sets of device types and severities
 * to notify about.
 */
using System.Collections.Generic;

namespace RstInterfaces.Settings
{
    public interface IMailNotificationConfig
    {
        string SenderAddress { get; set; }
        string Hostname { get; set; }
        int PortNumber { get; set; }

        IEnumerable<string> Recipients { get; set; }

        DeviceTypeEnum CheckedDeviceTypes { get; set; }
        SeverityEnum CheckedSeverities { get; set; }
    }
}
