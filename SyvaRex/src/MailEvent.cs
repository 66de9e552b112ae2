/*
 * Immutable value carrying one notification event that passed filtering: its severity, the
 * device-type flags it concerns and a readable name for mail text.
 */
using RstInterfaces.Settings;

namespace SyvaRex
{
    public struct MailEvent
    {
        public SeverityEnum Severity { get; }
        public DeviceTypeEnum DeviceType { get; }
        public string Name { get; }

        public MailEvent(SeverityEnum severity, DeviceTypeEnum deviceType, string name)
        {
            this.Severity = severity;
            this.DeviceType = deviceType;
            this.Name = name;
        }
    }
}
