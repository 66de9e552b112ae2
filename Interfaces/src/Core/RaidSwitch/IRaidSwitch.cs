/*
 * Declares firmware and boot configuration operations for a switch to RAID. These cover UEFI and
 * boot-order queries, a mode-switch request, the safe-mode boot setting, and scheduling and
 * cleanup of a safe-mode installer.
 */
namespace Interfaces.Core.RaidSwitch
{
    public enum BootMode
    {
        Normal,
        Safe
    }

    public interface IRaidSwitch
    {
        bool IsUefiBasedSystem { get; }
        bool IsRstConfigVariablePresent { get; }
        bool IsWindowsManagerAtFirstBoot { get; }
        bool SetWindowsBootManagerAtBoot0();
        void SwitchModeToRaid();
        void CleanUpSwitchToRaidRequest();
        void SetBootMode(BootMode mode);
        void SetUpSafeModeInstaller(string safeModeDataPath, string setupPath);
        void CleanUpScheduledSafeModeInstaller();
        void CleanUpScheduledSetup();
    }
}
