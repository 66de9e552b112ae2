/*
 * Wraps an alert model so that views can reach the underlying alert.
 */
namespace RstInterfaces.Alerts
{
    public interface IAlertViewModel
    {
        IAlertModel AlertModel { get; }
    }
}
