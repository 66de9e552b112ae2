/*
 * Stores the mail notification settings as JSON. MailNotificationConfig is the shape that is
 * written and read, and the manager loads or saves it through injected JSON, file and creator
 * services. Saving creates the secured directory, then the file, then writes the text. Both
 * reading and saving log failures and report them through their result instead of throwing.
 */
using NLog;
using RstInterfaces.Settings;
using RstInterfaces.Utils;
using System;
using System.Collections.Generic;
using System.IO;

namespace RstMailServiceUtils
{
    /// <summary>
    /// The mail settings as kept in the JSON settings file.
    /// </summary>
    public class MailNotificationConfig : IMailNotificationConfig
    {
        public string SenderAddress { get; set; }
        public string Hostname { get; set; }
        public int PortNumber { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new config, or a file whose JSON lacks this key, still has
        /// an enumerable list of recipients.
        /// </summary>
        public IEnumerable<string> Recipients { get; set; } = new List<string>();
        public DeviceTypeEnum CheckedDeviceTypes { get; set; }
        public SeverityEnum CheckedSeverities { get; set; }
    }

    /// <summary>
    /// Reads and writes the mail settings file.
    /// </summary>
    public class MailNotifierConfigManager : IMailNotifierConfigManager
    {
        private readonly IJsonConverterWrapper _jsonConverter;
        private readonly ILogger _logger;
        private readonly ISecureDirectoryCreator _directoryCreator;
        private readonly ISecureFileCreator _fileCreator;
        private readonly IFileSystemWrapper _fileSystem;

        public MailNotifierConfigManager(IJsonConverterWrapper jsonConverter, ILogger logger, ISecureDirectoryCreator directoryCreator,
            ISecureFileCreator fileCreator, IFileSystemWrapper fileSystem)
        {
            _jsonConverter = jsonConverter;
            _logger = logger;
            _directoryCreator = directoryCreator;
            _fileCreator = fileCreator;
            _fileSystem = fileSystem;
        }

        public (bool success, IMailNotificationConfig mailNotificationConfig) ReadFromFile(string filePath)
        {
            try
            {
                var config = _jsonConverter.Deserialize<MailNotificationConfig>(_fileSystem.ReadAllText(filePath));
                // A null result from the converter counts as failure, but without a log entry.
                return (config != null, config);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Reading mail settings failed");
                return (false, null);
            }
        }

        public bool ToFile(string filePath, IMailNotificationConfig mailNotificationConfig)
        {
            try
            {
                // The order matters: the directory gets its rights before the file is created, so
                // a new file inherits them. An existing file is kept and then overwritten by the
                // write.
                _directoryCreator.CreateDirectory(Path.GetDirectoryName(filePath));
                _fileCreator.CreateFile(filePath);
                _fileSystem.WriteAllText(filePath, _jsonConverter.Serialize(mailNotificationConfig));
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Writing mail settings failed");
                return false;
            }
        }
    }
}
