/*
 * Holds the mail-notification settings shown for editing and moves them between memory, a config
 * file and the mail service. The constructor fetches the localized product name and test-mail
 * texts, seeds empty defaults, then reads the config file and replaces the defaults only when that
 * read succeeds. SaveConfigToFile copies the current values into a MailNotificationConfig, while
 * SendTestNotificationAsync sends straight through the mail manager with the current host and
 * port. PortNumber is kept as text and becomes an int only when saving or sending, falling back to
 * 25 if it does not parse. Installing and restarting the service are handed to the service
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using SolretorInterfaces.Application;
using SolretorInterfaces.Settings;
using SolretorInterfaces.Utils;
using SolretorUtils;

namespace CyteVia.Settings
{
    public class SettingsMailNotifierModel : ISettingsMailNotifierModel
    {
        #region Constants
        /// <summary>
        /// Copied into MaxRecipientsCapacity in the constructor; nothing in this class checks
        /// Recipients.Count against it.
        /// </summary>
        public const int MAX_RECIPIENTS_CAPACITY = 3;
        /// <summary>
        /// Used by SetPortNumber whenever the PortNumber text does not parse, so "" or "abc" both
        /// become 25.
        /// </summary>
        private const int DEFAULT_PORT_NUMBER = 25;

        #endregion \ Constants

        #region Private Members
        private string ProductName;
        private string TestNotificationSubject;
        private string TestNotificationBody;

        // Dependency Injection
        private IMailNotifierConfigManager _configManager;
        private IApplicationSettings _applicationSettings;
        private readonly ISolretorMailServiceManager _solretorMailServiceManager;
        private readonly IMailManager _mailManager;
        private readonly IResourceFetcher _resourceFetcher;
        #endregion \ Private Members

        #region Constructor
        public SettingsMailNotifierModel(IMailNotifierConfigManager configManager,
            IApplicationSettings applicationSettings,
            ISolretorMailServiceManager solretorMailServiceManager,
            IMailManager mailManager,
            IResourceFetcher resourceFetcher)
        {
            _solretorMailServiceManager = solretorMailServiceManager;
            _configManager = configManager;
            _applicationSettings = applicationSettings;
            _mailManager = mailManager;
            _resourceFetcher = resourceFetcher;

            // ProductName must be fetched before the two String.Format calls below, which insert
            // it into the fetched subject and body templates.
            ProductName = _resourceFetcher.Fetch(ResourceKeys.SolretorProductName);
            TestNotificationSubject = String.Format(_resourceFetcher.Fetch(ResourceKeys.TestNotificationSubject), ProductName);
            TestNotificationBody = String.Format(_resourceFetcher.Fetch(ResourceKeys.TestNotificationBody), ProductName);

            // Set default members
            SenderAddress = String.Empty;
            Hostname = String.Empty;
            PortNumber = String.Empty;
            Recipients = new List<string>();
            MaxRecipientsCapacity = MAX_RECIPIENTS_CAPACITY;

            // Fixed choices offered for selection; the chosen values live separately in
            // DeviceTypes and Severities.
            AvailableDeviceTypes = new List<DeviceTypeEnum>()
            {
                DeviceTypeEnum.Switch,
                DeviceTypeEnum.AccessPoint,
                DeviceTypeEnum.Controller,
            };

            AvailableSeverities = new List<SeverityEnum>()
            {
                SeverityEnum.Critical,
                SeverityEnum.Major,
                SeverityEnum.Minor,
            };

            // Try to get settings from file
            var configReadTuple = GetConfigFromFile();
            // On a failed read the defaults above stay, and DeviceTypes and Severities keep their
            // default enum values.
            if (configReadTuple.Success)
            {
                // Update returns early on a null config, so a successful read that carries no
                // config also leaves the defaults.
                Update(configReadTuple.MailConfig);
            }
        }

        #endregion \ Constructor

        #region ISettingsMailNotifierModel

        public string SenderAddress { get; set; }

        public string Hostname { get; set; }

        public string PortNumber { get; set; }

        public IList<string> Recipients { get; set; }

        public int MaxRecipientsCapacity { get; }

        public DeviceTypeEnum DeviceTypes { get; set; }

        public SeverityEnum Severities { get; set; }

        public IEnumerable<DeviceTypeEnum> AvailableDeviceTypes { get; }

        public IEnumerable<SeverityEnum> AvailableSeverities { get; }

        /// <summary>
        /// Installs only when the service is missing, then waits one extra second on top of the
        /// delay inside InstallServiceAsync.
        /// </summary>
        public async Task InstallServiceIfNotExistsAsync()
        {
            if (!_solretorMailServiceManager.CheckIsServiceInstalled())
            {
                await _solretorMailServiceManager.InstallServiceAsync();
                await Task.Delay(TimeSpan.FromSeconds(1));
            }
        }
        
        public async Task<bool> RestartServiceAsync()
        {
            return await _solretorMailServiceManager.RestartServiceAsync();
        }

        /// <summary>
        /// Returns false without writing when the configured path is null or empty; otherwise
        /// returns the config manager's write result.
        /// </summary>
        public bool SaveConfigToFile()
        {
            var path = _applicationSettings.GetMailNotifierConfigPath();

            if (String.IsNullOrEmpty(path))
            {
                return false;
            }
            
            // Recipients.ToList() builds a new list, so later edits to Recipients do not change
            // the saved object; PortNumber "587" is saved as 587 and "" as 25.
            var mailNotifierConfig = new MailNotificationConfig()
            {
                SenderAddress = SenderAddress,
                Hostname = Hostname,
                PortNumber = SetPortNumber(PortNumber),
                Recipients = Recipients.ToList(),
                CheckedDeviceTypes = DeviceTypes,
                CheckedSeverities = Severities
            };

            return _configManager.WriteToFile(path, mailNotifierConfig);
        }

        /// <summary>
        /// Uses the passed sender and recipients rather than SenderAddress and Recipients, but host
        /// and port come from the current properties; exceptions from the mail manager are not
        /// caught here and reach the caller.
        /// </summary>
        public async Task SendTestNotificationAsync(string senderAddress, IEnumerable<string> recipients)
        {
            MailMessage mailMessage = _mailManager.PrepareTestMail(senderAddress, recipients, TestNotificationSubject, TestNotificationBody);
            var portNumer = SetPortNumber(PortNumber);
            await _mailManager.SendMailAsync(mailMessage, Hostname, portNumer);
        }

        #endregion \ ISettingsMailNotifierModel

        #region Private methods

        /// <summary>
        /// Get config stored in file specified in application settings.
        /// </summary>
        /// <returns>Config object and flag that determines if getting config was successful or not</returns>
        private (bool Success, IMailNotificationConfig MailConfig) GetConfigFromFile()
        {
            (bool Success, IMailNotificationConfig MailConfig) readConfigTuple = (false, null);
            // A null or empty path leaves the result as (false, null); otherwise the config
            // manager's tuple is returned as is.
            var filePath = _applicationSettings.GetMailNotifierConfigPath();

            if(!String.IsNullOrEmpty(filePath))
            {
                readConfigTuple = _configManager.ReadFromFile(filePath);
            }
            
            return readConfigTuple;
        }

        /// <summary>
        /// Updates all fields based on the provided config.
        /// </summary>
        /// <param name="mailNotificationConfig">Updated properties</param>
        private void Update(IMailNotificationConfig mailNotificationConfig)
        {
            if (mailNotificationConfig.IsNull())
            {
                return;
            }

            SenderAddress = mailNotificationConfig.SenderAddress;
            Hostname = mailNotificationConfig.Hostname;
            // Turns the stored int back into text, for example 25 becomes "25".
            PortNumber = mailNotificationConfig.PortNumber.ToString();
            // Assigns the config's list reference itself, so Recipients and the loaded config
            // share one list.
            Recipients = mailNotificationConfig.Recipients;
            DeviceTypes = mailNotificationConfig.CheckedDeviceTypes;
            Severities = mailNotificationConfig.CheckedSeverities;
        }

        private int SetPortNumber(string portNumberString)
        {
            // TryParse also fails on null and on values outside the int range; there is no port
            // range check, so "0" passes through as 0.
            return Int32.TryParse(portNumberString, out var portNumber) ? portNumber : DEFAULT_PORT_NUMBER;
        }

        #endregion \ Private methods
    }
}
