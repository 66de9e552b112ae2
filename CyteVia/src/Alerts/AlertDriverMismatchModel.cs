/*
 * Holds one driver mismatch alert: the driver major version it reports, fixed at construction, and
 * a dismissed flag that callers may change.
 */
namespace CyteVia.Alerts
{
    using RstInterfaces.Alerts;

    public class AlertDriverMismatchModel : IAlertDriverMismatchModel
    {
        public AlertDriverMismatchModel(int driverMajorVersion, bool dismissed)
        {
            Dismissed = dismissed;
            DriverMajorVersion = driverMajorVersion;
        }

        public bool Dismissed { get; set; }

        public int DriverMajorVersion { get; private set; }
    }
}
