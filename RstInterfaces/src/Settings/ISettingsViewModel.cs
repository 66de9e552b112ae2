/*
 * Settings context that shows notification status as both a flag and text, offers a command to
 * open notification settings, and has a settable information window flag.
 */
using System.Windows.Input;
using RstInterfaces.Base;

namespace RstInterfaces.Settings
{
    public interface ISettingsViewModel : IContext
    {
        bool? IsNotificationsStatusEnabled { get; }

        string NotificationStatus { get; }

        ICommand OpenNotificationsSettings { get; }

        bool? IsInformationWindowEnabled { get; set; }
    }
}
