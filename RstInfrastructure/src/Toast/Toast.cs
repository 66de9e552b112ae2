/*
 * Builds and shows Windows toast notifications for information and error messages, and logs each
 * send. SendInfo and SendError pick an icon and delegate to SendToast. SendToast composes a
 * ToastContent from a ToastMessage, a ToastImage and an optional ToastAction, and logs an error
 * when Send reports failure. The error toast adds one button whose label and arguments come from
 * the resource fetcher.
 */
using NLog;
using RstInterfaces.Utils;

namespace RstInfrastructure.Toast
{
    public sealed class Toast : IToast
    {
        private const string ALERT_ICON_SOURCE = "Assets/Images/ToastIcons/AlertSolid.png";
        private const string INFO_ICON_SOURCE = "Assets/Images/ToastIcons/InformationSolid.png";
        private ILogger _logger;
        private IResourceFetcher _resourceFetcher;

        public Toast(ILogger logger, IResourceFetcher resourceFetcher)
        {
            _logger = logger;
            _resourceFetcher = resourceFetcher;
        }

        public void SendInfo(string title, string content)
        {
            SendToast(new ToastMessage(title, content), new ToastImage(INFO_ICON_SOURCE));
            // This info entry is written whether or not the send succeeded, since SendToast logs
            // failures separately.
            _logger?.Info($"Sent toast: {content}");
        }

        public void SendError(string title, string content)
        {
            // Unlike _logger, _resourceFetcher is used without a null check, so it must be
            // non-null for error toasts.
            var actionContent = _resourceFetcher.Fetch(ResourceKeys.IDS_Event_View_Button);
            var actionArgs = _resourceFetcher.Fetch(ResourceKeys.IDS_Edge_Application_Name);
            SendToast(new ToastMessage(title, content), new ToastImage(ALERT_ICON_SOURCE),
                new ToastAction(actionContent, actionArgs));
            _logger?.Info($"Sent toast: {content}");
        }

        private void SendToast(ToastMessage message, ToastImage image, ToastAction action = null)
        {
            var toastContent = new ToastContent(message, image, action);
            var result = toastContent.Send();
            if (!result)
            {
                _logger?.Error("Toast message was not send");
            }
        }

        /// <summary>
        /// This returns null when the notifier setting cannot be read, as opposed to false when
        /// toasts are disabled.
        /// </summary>
        public bool? IsEnabled()
        {
            return ToastContent.IsEnabled();
        }
    }
}
