/*
 * Runs as a short-lived helper with two modes chosen by the first argument. With "notify" it turns
 * the argument list into a localized header and body through the service notification provider and
 * shows them as an error toast. With anything else it starts the RstHSA.Wpf app elevated, unless a
 * process of that name is already running. An exception in either mode is logged, not rethrown.
 */
using NLog;
using RstInfrastructure;
using RstInfrastructure.AppModel;
using RstInfrastructure.Toast;
using RstInterfaces.Infrastructure;
using RstInterfaces.Utils;
using RstUtils;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace RstNotifier
{
    class Program
    {
        #region DAL
        private static IAppModel _appModel = new AppModel();
        #endregion

        private static ILogger _logger;
        private const string _notificationsFlagKey = "serviceNotificationsFlag";
        private const string EXEC_NAME = "RstHSA.Wpf.exe";

        static void Main(string[] args)
        {
            // The logger is created before the try block so that the catch can log through it.
            _logger = NLog.LogManager.GetCurrentClassLogger().ConfigPath(_appModel.StoragePath);

            try
            {
                // The length check keeps args[0] from throwing on an empty list. The provider
                // parses the ID in args[1] later, and a missing or non-numeric ID gets the
                // unknown-notification text.
                if (args.Length != 0 && args[0] == "notify")
                {
                    _logger.Info("Notification app activated with 'notify' arg. Sending the notification...");

                    var resourceFetcher = new ResourceFetcher();
                    var provider = new ServiceNotifications.ServiceNotificationsProvider(resourceFetcher);
                    (string header, string content) = provider.GetContent(args);

                    IToast toast = new Toast(_logger, resourceFetcher);
                    toast.SendError(header, content);

                    // Keeps the process alive one more second after SendError returns, before Main
                    // ends.
                    Thread.Sleep(1000);
                }
                else
                {
                    _logger.Info("Notification app activated witout proper args. Trying to activate the HSA...");

                    // GetProcessesByName matches process names without the .exe extension.
                    if (Process.GetProcessesByName("RstHSA.Wpf").Length != 0)
                    {
                        _logger.Info("The HSA app is already running.");
                        return;
                    }

                    // Everything after the last backslash of this executable's path is cut off next.
                    string executablePath = Assembly.GetExecutingAssembly().Location;
                    int lastBackslashIndex = executablePath.LastIndexOf("\\");
                    // Example: from C:\Apps\Notifier\RstNotifier.exe the folder is
                    // C:\Apps\Notifier, and GetFullPath resolves the parent step to
                    // C:\Apps\RstHSA.Wpf\RstHSA.Wpf.exe, a sibling folder.
                    string fullName = Path.GetFullPath(executablePath.Substring(0, lastBackslashIndex) + @"\..\"
                        + @"RstHSA.Wpf\\" + EXEC_NAME);

                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = fullName;
                    // The runas verb needs UseShellExecute and asks Windows for elevation. If the
                    // user declines, Process.Start throws and the catch logs it.
                    startInfo.Verb = "runas";
                    startInfo.UseShellExecute = true;
                    _logger.Info("Activating the HSA");
                    Process.Start(startInfo);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Notification app crashed");
            }
        }
    }
}
