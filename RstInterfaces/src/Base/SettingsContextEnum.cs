/*
 * Settings page contexts: Settings is 0 and VMDRemapping is 1.
 */
namespace RstInterfaces.Base
{
    public enum SettingsContextEnum
    {
        Settings,
        VMDRemapping
    }
}
