/*
 * Windows service host that wires up and runs the mail notification pipeline. OnStart resolves the
 * user's culture and checks the registry switch. It then builds the data, resource, config and
 * sender objects, finds and reads the JSON configuration, and only then starts the worker. Any
 * failed step logs the problem and stops the service. Package-monitor events stop the service on
 * update, and on uninstall they also remove the service and its configuration.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using RstHsaMwRpcClientInterface;
using RstInterfaces.MailService;
using RstInterfaces.Utils;
using RstMailServiceUtils;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using RstMailServiceUtils.Cim;
using RstUtils;

namespace SyvaRex
{
    public class MailService : ServiceBase
    {
        private ICimHelper _cimHelper = null;
        private ILogger _logger = null;
        private IMailWorker _mailWorker = null;
        private IImpersonationUtils _impersonationUtils = null;

        /// <summary>
        /// Returns the current user's locale; OnStart calls it while impersonating, so the mail
        /// language follows the impersonated user rather than the service account.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLCID();

        private IContainer components = null;

        public MailService()
        {
            InitializeComponent();
            AutoLog = false;
        }

        /// <summary>
        /// Fixed location under the machine-wide common application data folder; startup and
        /// uninstall both use it, so they agree on which file is read and which is deleted.
        /// </summary>
        private string CombineConfigPath()
        {
            string commonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            return System.IO.Path.Combine(commonAppDataPath, "Intel\\RST", "RstMailConfig.json");
        }

        /// <summary>
        /// Builds the path while impersonating the current user and also stores the impersonation
        /// helper in its field. Success only means the path could be built, not that the file
        /// exists.
        /// </summary>
        private (bool success, string configPath) FindConfigFile()
        {
            bool success = false;
            string configPath = string.Empty;
            _impersonationUtils = new ImpersonationUtils(_logger);
            using (_impersonationUtils.ImpersonateCurrentUser())
            {
                try
                {
                    configPath = CombineConfigPath();
                    success = true;
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Error while finding config file.");
                }
            }
            return (success, configPath);
        }

        /// <summary>
        /// On uninstall, removes the service registration through CIM and deletes the configuration
        /// file if present, before stopping.
        /// </summary>
        private void HsaPackageMonitor_HsaUninstalling(object sender, EventArgs e)
        {
            _cimHelper.RemoveService("RstMailService");
            string configPath = CombineConfigPath();
            if (File.Exists(configPath))
            {
                File.Delete(configPath);
            }
            Stop();
        }

        private void HsaPackageMonitor_HsaUpdating(object sender, EventArgs e)
        {
            Stop();
        }

        private bool IsServiceEnabledInRegistry()
        {
            try
            {
                IRegistryWrapper registryWrapper = new RegistryWrapper(_logger);
                bool? registryValue = registryWrapper.GetMailServiceRegistryValue();
                // Only an explicit true enables the service; a missing value (null), false or a
                // read error all count as disabled.
                return registryValue == true;
            }
            catch(Exception e)
            {
                _logger.Error(e);
                return false;
            }
        }

        protected override void OnStart(string[] args)
        {
            _logger = NLog.LogManager.GetCurrentClassLogger();
            _logger.Info("Starting service...");
            CultureInfo systemCulture;
            try
            {
                var impersonationUtils = new ImpersonationUtils(_logger);
                using (impersonationUtils.ImpersonateCurrentUser())
                {
                    int lcid = GetUserDefaultLCID();
                    systemCulture = new CultureInfo(lcid);
                }
            }
            catch (Exception e)
            {
                // Fallback when impersonation or the LCID lookup fails, so the resource fetcher
                // always receives a culture.
                systemCulture= new CultureInfo("en-US");
                _logger.Error(e, "Error while fetching user language. Setting en-US.");
            }

            // This check comes before any event hooks, RPC clients or the worker are created, so a
            // disabled service stops without them.
            if (IsServiceEnabledInRegistry() == false)
            {
                _logger.Info("Service disabled in registry. Stopping...");
                Stop();
                return;
            }

            var hsaPackageMonitor = new HsaPackageMonitor(_logger);
            hsaPackageMonitor.HsaUninstalling += HsaPackageMonitor_HsaUninstalling;
            hsaPackageMonitor.HsaUpdating += HsaPackageMonitor_HsaUpdating;

            IRstDataSource rstDataSource = new RstHsaMwRpcClient.RpcDataClient();
            RST.Data.SessionData.IRstData rstData = new RST.Data.SessionData.RstData(() => rstDataSource, new RST.Data.DataListFactory());
            IMailServiceResourceFetcher resourceFetcher = new MailServiceResourceFetcher(systemCulture);
            var converterWrapper = new JsonConverterWrapper();
            var mailManager = new MailManager(_logger);
            ISecureDirectoryCreator secureDirectoryCreator = new SecureDirectoryCreator(_logger);
            ISecureFileCreator secureFileCreator = new SecureFileCreator(_logger);
            IFileSystemWrapper fileSystemWrapper = new FileSystemWrapper();
            IMailNotifierConfigManager configManager =
                new MailNotifierConfigManager(converterWrapper, _logger, secureDirectoryCreator, secureFileCreator, fileSystemWrapper);
            _cimHelper = new CimHelper(_logger);
            // Any language other than English turns on the extra English copy of the system report
            // in each mail.
            bool localized = systemCulture.TwoLetterISOLanguageName != "en";
            var mailSender = new MailSender(rstData, _logger, resourceFetcher, _cimHelper, mailManager, localized);

            _mailWorker = new MailWorker(new RstHsaMwRpcClient.RpcEventClient(), mailSender, _logger);

            (bool success, string configPath) = FindConfigFile();
            if (!success)
            {
                _logger.Error("Failed to find configuration file - stopping service");
                Stop();
                return;
            }
            (bool validConfig, var config) = configManager.ReadFromFile(configPath);
            // An invalid configuration stops the service with the worker created but never
            // started, so OnStop finds it not running.
            if (validConfig)
            {
                _mailWorker.Start(config);
            }
            else
            {
                _logger.Error("Failed to read configuration file - stopping service");
                Stop();
                return;
            }
        }

        protected override void OnStop()
        {
            // Cancels both worker loops and waits for them; a service disabled in the registry has
            // no worker.
            _mailWorker?.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }

    }
}
