/*
 * Reads a mail notification config from a file path and writes one back, and each operation
 * reports success.
 */
using RstInterfaces.Settings;

namespace RstInterfaces.Utils
{
    public interface IMailNotifierConfigManager
    {
        (bool success, IMailNotificationConfig mailNotificationConfig) ReadFromFile(string filePath);

        bool ToFile(string filePath, IMailNotificationConfig mailNotificationConfig);
    }
}
