using RstInterfaces.Settings;
using System.Diagnostics;

namespace MisaVio.Wpf.Utils
{
    /// <summary>
    /// Opens the notification page of the system settings.
    /// </summary>
    public class SettingsOpener : ISettingsOpener
    {
        public const string NotificationSettingsUri = "ms-settings:notifications";

        public void OpenSettings()
        {
            Process.Start(new ProcessStartInfo(NotificationSettingsUri) { UseShellExecute = true });
        }
    }
}
