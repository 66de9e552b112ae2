/*
 * Contract for one notification type; GetContent returns its toast header and body.
 */
namespace RstNotifier.ServiceNotifications
{
    interface IServiceNotification
    {
        #region Methods

        (string header, string content) GetContent();

        #endregion Methods
    }
}
