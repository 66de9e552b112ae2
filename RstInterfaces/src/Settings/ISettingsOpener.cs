/*
 * Contract with a single call that opens the settings.
 */
namespace RstInterfaces.Settings
{
    public interface ISettingsOpener
    {
        void OpenSettings();
    }
}
