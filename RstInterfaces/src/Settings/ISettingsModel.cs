/*
 * Contract for system settings. It has nullable status flags for notifications, VMD, VMD remap and
 * rebuild on hot plug, and asynchronous setters that return success. It also covers the info
 * window state and reboot, and raises an event when the settings status is updated.
 */
using System;
using System.Threading.Tasks;

namespace RstInterfaces.Settings
{
    public interface ISettingsModel
    {
        event EventHandler SettingsStatusUpdated;

        bool? IsNotificationStatusEnabled { get; }

        bool? IsVMDAvailable { get; }

        bool? IsVMDRemapScheduled { get; }

        bool? IsAutomaticRebuildOnHotPlugEnabled { get; }

        void OpenNotificationsSettings();

        Task<bool> SetAutomaticRebuildOnHotPlugStatus(bool enable);

        Task<bool> PerformVMDAction(bool enable);

        void ChangeInfoWindowState(bool isEnabled);

        bool CheckIfInfoWindowEnabled();

        void Reboot();
    }
}
