/*
 * Keeps alerts per tab, lets callers update them, and raises an event when the alert set changes.
 */
using System.Collections.Generic;

namespace RstInterfaces.Alerts
{
    public enum AlertsTabEnum
    {
        ABOUT_TAB_ALERTS
    }

    public interface IAlertManager
    {
        bool UpdateAlert(AlertsTabEnum alertsTabEnum, IAlertModel alert);

        IList<IAlertModel> GetAlerts(AlertsTabEnum alertsTabEnum);

        event System.EventHandler AlertsChanged;
    }
}
