/*
 * Assembles toast XML from the fragments rendered by ToastMessage, ToastImage and ToastAction, and
 * hands it to the Windows notification manager. The constructor stores each fragment as a string.
 * GetToastXml wraps the message and image in a ToastGeneric binding and appends the optional
 * action. GetNotification parses the result into the ToastNotification that Send shows. Failures
 * when showing the toast or reading the notifier setting are swallowed and reported through the
 * return value.
 */
using System.Diagnostics.CodeAnalysis;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace RstInfrastructure.Toast
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum ToastArgLaunch
    {
        ReLaunch
    }

    public sealed class ToastContent
    {
        #region Properties
        private string Action{ get; set; }
        /// <summary>
        /// This is fixed at ReLaunch, so the root element always reads launch='ReLaunch'.
        /// </summary>
        private ToastArgLaunch ArgLaunch => ToastArgLaunch.ReLaunch;
        private string Image { get; set; }
        private string Message { get; set; }
        private string ToastVisual
        {
            get
            {
                var visualBuilder = new System.Text.StringBuilder();
                visualBuilder.Append("<visual><binding template='ToastGeneric'>");
                // The message goes before the image so the text elements lead the binding. A null
                // fragment appends nothing.
                visualBuilder.Append(Message);
                visualBuilder.Append(Image);
                visualBuilder.Append("</binding></visual>");

                return visualBuilder.ToString();
            }
        }
        #endregion

        #region Public methods
        public ToastContent(ToastMessage message, ToastImage image, ToastAction action)
        {
            // Each part is rendered once here. A null part becomes a null string and is left out
            // of the XML.
            Message = message?.ToString();
            Image = image?.ToString();
            Action = action?.ToString();
        }

        /// <summary>Check if toast is enabled</summary>
        public static bool? IsEnabled()
        {
            try
            {
                var toastNotifier = ToastNotificationManager.GetDefault().CreateToastNotifier();
                return toastNotifier.Setting == NotificationSetting.Enabled;
            }
            catch
            {
                return null;
            }
        }
        
        /// <summary>Send this toast</summary>
        public bool Send()
        {
            // GetNotification runs outside the try, so malformed fragment XML makes LoadXml throw
            // to the caller instead of Send returning false.
            var notification = GetNotification();

            try
            {
                var notifier = ToastNotificationManager.CreateToastNotifier();
                notifier.Show(notification);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Private methods
        /// <summary>Get notification from Xml</summary>
        private ToastNotification GetNotification()
        {
            var xml = new XmlDocument();
            xml.LoadXml(GetToastXml());
            return new ToastNotification(xml);
        }

        /// <summary>Get Xml from toast</summary>
        private string GetToastXml()
        {
            // For example: <toast launch='ReLaunch'><visual><binding
            // template='ToastGeneric'><text>T</text><text>C</text><image
            // .../></binding></visual><actions>...</actions></toast>.
            return $"<toast launch='{ArgLaunch}'>" +
                   ToastVisual +
                   Action +
                   "</toast>";
        }

        #endregion
    }
}
