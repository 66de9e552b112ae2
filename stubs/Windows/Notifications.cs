// Stand-in for WinRT's Windows.Data.Xml.Dom and Windows.UI.Notifications: a toast is shown by
// writing its XML to standard output; the user's switch for app notifications is read from the
// registry value HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\PushNotifications\ToastEnabled.
using System;

namespace Windows.Data.Xml.Dom
{
    public sealed class XmlDocument
    {
        private readonly System.Xml.XmlDocument _document = new System.Xml.XmlDocument();

        public void LoadXml(string xml) => _document.LoadXml(xml);

        public string GetXml() => _document.OuterXml;
    }
}

namespace Windows.UI.Notifications
{
    using Windows.Data.Xml.Dom;

    public enum NotificationSetting
    {
        Enabled,
        DisabledForApplication,
        DisabledForUser,
        DisabledByGroupPolicy,
        DisabledByManifest,
    }

    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content) { Content = content; }

        public XmlDocument Content { get; }
    }

    public sealed class ToastNotifier
    {
        public NotificationSetting Setting
        {
            get
            {
                var enabled = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\PushNotifications", "ToastEnabled", 1);
                // Only the user's switch is read, so DisabledForApplication, DisabledByGroupPolicy
                // and DisabledByManifest, which WinRT can report, never come from this stub.
                return enabled is int value && value == 0 ? NotificationSetting.DisabledForUser : NotificationSetting.Enabled;
            }
        }

        public void Show(ToastNotification notification) => Console.Out.WriteLine(notification.Content.GetXml());
    }

    public sealed class ToastNotificationManagerForUser
    {
        public ToastNotifier CreateToastNotifier() => new ToastNotifier();
    }

    public static class ToastNotificationManager
    {
        public static ToastNotifier CreateToastNotifier() => new ToastNotifier();

        public static ToastNotificationManagerForUser GetDefault() => new ToastNotificationManagerForUser();
    }
}
