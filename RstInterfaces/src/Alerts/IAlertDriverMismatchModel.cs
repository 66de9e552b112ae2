/*
 * Describes an alert that also carries a driver major version number.
 */
namespace RstInterfaces.Alerts
{
    public interface IAlertDriverMismatchModel : IAlertModel
    {
        int DriverMajorVersion { get; }
    }
}
