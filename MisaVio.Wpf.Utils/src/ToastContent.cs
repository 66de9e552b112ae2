/*
 * Builds the XML for a Windows toast from pre-rendered message, image and action fragments and
 * shows it. The toast element carries the launch argument, then the visual binding with the
 * message before the image, and the action fragment last.
 */
using System;
using System.Text;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using ToastArgLaunch = RstInfrastructure.Toast.ToastArgLaunch;

namespace MisaVio.Wpf.Utils
{
    public sealed class ToastContent
    {
        public ToastContent(
            ToastMessage message,
            ToastImage image,
            ToastAction action)
        {
            // A null part becomes a null string, which StringBuilder.Append and string.Format
            // write as nothing, so that part is left out of the XML.
            Message = message?.ToString();
            Image = image?.ToString();
            Action = action?.ToString();
        }

        private string Action { get; set; }
        private ToastArgLaunch ArgLaunch => ToastArgLaunch.ReLaunch;
        private string Image { get; set; }
        private string Message { get; set; }
        private string ToastVisual
        {
            get
            {
                var result = new StringBuilder();
                result.Append("<visual><binding template='ToastGeneric'>");
                result.Append(Message);
                result.Append(Image);
                result.Append("</binding></visual>");
                return result.ToString();
            }
        }

        public static bool? IsEnabled()
        {
            try
            {
                return ToastNotificationManager.GetDefault().CreateToastNotifier().Setting ==
                       NotificationSetting.Enabled;
            }
            catch
            {
                // Null means the notification setting could not be read, as distinct from false
                // for a disabled setting.
                return null;
            }
        }

        public bool Send()
        {
            // The XML is parsed before the try, so a LoadXml exception reaches the caller; only a
            // failure while showing maps to false.
            var toast = GetNotification();
            try
            {
                ToastNotificationManager.CreateToastNotifier().Show(toast);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private ToastNotification GetNotification()
        {
            var result = new XmlDocument();
            result.LoadXml(GetToastXml());
            return new ToastNotification(result);
        }

        private string GetToastXml()
        {
            return string.Format("<toast launch='{0}'>{1}{2}</toast>", ArgLaunch, ToastVisual, Action);
        }
    }
}
