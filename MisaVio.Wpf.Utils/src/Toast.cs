using NLog;
using RstInterfaces.Utils;

namespace MisaVio.Wpf.Utils
{
    /// <summary>
    /// Class responsibile for sending toast messages.
    /// </summary>
    public sealed class Toast : IToast
    {
        //***** Fields ******\\
        private const string ALERT_ICON_SOURCE = "Assets/Images/ToastIcons/AlertSolid.png";
        private const string INFO_ICON_SOURCE = "Assets/Images/ToastIcons/InformationSolid.png";

        /// <summary>
        /// Both dependencies are taken as given. They are not checked for null, so a missing one
        /// fails on first use.
        /// </summary>
        private ILogger _logger;
        private IResourceFetcher _resourceFetcher;

        //***** Constructor ******\\
        public Toast(ILogger logger, IResourceFetcher resourceFetcher)
        {
            _logger = logger;
            _resourceFetcher = resourceFetcher;
        }

        //***** Methods ******\\
        /// <summary>
        /// Sends info toast.
        /// </summary>
        /// <param name="title">The title of the toast.</param>
        /// <param name="content">The content of the toast.</param>
        public void SendInfo(string title, string content)
        {
            SendToast(
                new ToastMessage(title, content), 
                new ToastImage(INFO_ICON_SOURCE));

            // The log entry is written even when sending fails. In that case SendToast has already
            // logged an error first.
            _logger.Info($"Sent toast: {content}");
        }

        /// <summary>
        /// Sends error toast.
        /// </summary>
        /// <param name="title">The title of the toast.</param>
        /// <param name="content">The content of the toast.</param>
        public void SendError(string title, string content)
        {
            // The button label and the protocol argument come from resources, so the error action
            // is localized. The argument is launched by protocol activation.
            string actionContent = _resourceFetcher.Fetch(ResourceKeys.ToastNotificationActionString);
            string arguments = _resourceFetcher.Fetch(ResourceKeys.ToastNotificationActionArgument);
            SendToast(
                new ToastMessage(title, content),
                new ToastImage(ALERT_ICON_SOURCE),
                new ToastAction(actionContent, arguments));

            _logger.Info($"Sent toast: {content}");
        }

        /// <summary>
        /// Sends the toast.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="image">The image.</param>
        /// <param name="action">The action.</param>
        private void SendToast(ToastMessage message, ToastImage image, ToastAction action = null)
        {
            var toast = new ToastContent(message, image, action);
            if(!toast.Send())
            {
                _logger.Error("Toast message was not send");
            }
        }

        /// <summary>
        /// Passes through ToastContent.IsEnabled. Null means the state could not be determined,
        /// which is not the same as false.
        /// </summary>
        public bool? IsEnabled()
        {
            return ToastContent.IsEnabled();
        }
    }
}
