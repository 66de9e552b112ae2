/*
 * Manages the Windows service keyed "SolretorMailService": installs it through the PowerShell
 * New-Service command, reports whether it exists or runs, starts, stops and restarts it, sends it
 * a custom command, and repoints its executable through a CIM helper. Each operation looks the
 * service up anew by key name from ServiceController.GetServices. The public async methods push
 * blocking ServiceController work onto Task.Run, catch and log exceptions, and return the outcome
 * as a bool. Start, stop and restart wait up to 15 seconds for the target status; WaitForStatus
 * throws when that runs out, which the async wrappers turn into false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using System.Management.Automation;
using SolretorInterfaces.Utils;
using System.ServiceProcess;
using SolretorMailServiceUtils.Cim;
using SolretorInterfaces.Application;
using SolretorUtils;

namespace CyteVia.Settings
{
    /// <summary>
    /// SolretorMailService windows service manager
    /// </summary>
    public class SolretorMailServiceManager : ISolretorMailServiceManager
    {
        #region Constants

        /// <summary>
        /// ServiceController.ExecuteCommand accepts custom codes from 128 to 255, so this is the
        /// lowest allowed value.
        /// </summary>
        private const int SendTestMailCustomCommandCode = 128;

        #endregion \ Constants

        #region Private members

        private readonly string ServiceName;
        private readonly string ServiceDesc;

        private readonly IApplicationSettings _applicationSettings;
        private readonly ILogger _logger;
        private readonly IResourceFetcher _resourceFetcher;
        private readonly ICimHelper _cimHelper;
        /// <summary>
        /// Shared limit for every WaitForStatus call in this class.
        /// </summary>
        private readonly TimeSpan _serviceTimeout = TimeSpan.FromSeconds(15);
        #endregion

        #region Constructor
        
        public SolretorMailServiceManager(ILogger logger, IApplicationSettings applicationSettings, IResourceFetcher resourceFetcher, ICimHelper cimHelper)
        {
            _applicationSettings = applicationSettings;
            _logger = logger;
            _resourceFetcher = resourceFetcher;

            ServiceName = _resourceFetcher.Fetch(ResourceKeys.MailNotifierServiceName);
            ServiceDesc = _resourceFetcher.Fetch(ResourceKeys.MailNotifierServiceDesc);

            _cimHelper = cimHelper;
        }
        #endregion

        #region ISolretorMailServiceManager

        /// <summary>
        /// Waits 3 seconds after installing, then reports whether the service now appears in the
        /// service list; exceptions are logged and give false.
        /// </summary>
        public async Task<bool> InstallServiceAsync()
        {
            var servicePath = _applicationSettings.GetMailNotifierServicePath();

            try
            {
                // The PowerShell pipeline runs synchronously, so it is moved off the calling
                // thread.
                await Task.Run(() => InstallService(servicePath));
                await Task.Delay(TimeSpan.FromSeconds(3));
                return CheckIsServiceInstalled();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error while SolretorMailService installation");
            }

            return false;
        }

        private void InstallService(string servicePath)
        {
            using (var powershell = PowerShell.Create())
            {

                // The service depends on SolretorMwService, so Windows starts that service first
                // and refuses to start this one without it.
                powershell.AddCommand("New-Service")
                .AddParameter("Name", "SolretorMailService")
                .AddParameter("DisplayName", ServiceName)
                .AddParameter("Description", ServiceDesc)
                .AddParameter("BinaryPathName", servicePath)
                .AddParameter("StartupType", "Automatic")
                .AddParameter("DependsOn", "SolretorMwService");

                // The returned objects are not used; success is judged afterwards by
                // CheckIsServiceInstalled.
                powershell.Invoke<ServiceController>();
            }
        }

        /// <summary>
        /// Compares the key name "SolretorMailService", not the localized display name fetched from
        /// resources.
        /// </summary>
        public bool CheckIsServiceInstalled()
        {
            var services = ServiceController.GetServices();
            return services.ContainsAny(s => s.ServiceName == "SolretorMailService");
        }

        /// <summary>
        /// Starts the service first if its status is not Running, then sends custom command 128;
        /// any exception, including one from a null controller, is logged and yields false.
        /// </summary>
        public async Task<bool> SendTestMailAsync()
        {
            try
            {
                var sc = GetServiceController();
                if(sc.Status != ServiceControllerStatus.Running)
                {
                    // The bool from StartServiceAsync is not checked; if the start failed,
                    // ExecuteCommand is still attempted and any throw lands in the catch below.
                    await StartServiceAsync();
                }
                sc.ExecuteCommand(SendTestMailCustomCommandCode);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error while sending test mail");

                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Gives false only when StartService throws; a service already running or start-pending
        /// returns true with no action.
        /// </summary>
        public async Task<bool> StartServiceAsync()
        {
            var success = false;
            try
            {
                await Task.Run(() => StartService());

                success = true;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error while SolretorMailService starting");
            }
            
            return success;
        }

        /// <summary>
        /// Gives false only when RestartService throws, for example when the 15-second wait runs
        /// out.
        /// </summary>
        public async Task<bool> RestartServiceAsync()
        {
            var success = false;

            try
            {
                await Task.Run(() => RestartService());

                success = true;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error while SolretorMailService restarting");
            }
            return success;
        }

        /// <summary>
        /// Gives false only when StopService throws; a service already stopped or stop-pending
        /// returns true.
        /// </summary>
        public async Task<bool> StopServiceAsync()
        {
            var success = false;

            try
            {
                await Task.Run(() => StopService());

                success = true;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error while SolretorMailService stopping");
            }

            return success;
        }

        /// <summary>
        /// Counts StartPending as running; a missing service gives false instead of throwing.
        /// </summary>
        public bool CheckIsServiceRunning()
        {
            var sc = GetServiceController();

            if (sc.IsNull())
            {
                return false;
            }

            if(sc.Status == ServiceControllerStatus.Running
                || sc.Status == ServiceControllerStatus.StartPending)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Does nothing when the CIM helper returns an empty string or the path already matches;
        /// otherwise changes the path and restarts synchronously, and exceptions from the restart
        /// are not caught here.
        /// </summary>
        public async Task UpdateServicePathIfNeededAsync(string correctPath)
        {
            var currentPath = await _cimHelper.GetServicePathAsync("SolretorMailService");
            if(currentPath == string.Empty || currentPath == correctPath)
            {
                return;
            }

            await _cimHelper.ChangeServicePathAsync("SolretorMailService", correctPath);
            RestartService();
        }

        private void StopService()
        {
            var sc = GetServiceController();

            // A service already stopping is left alone and not waited for.
            if (sc.Status != ServiceControllerStatus.Stopped
               && sc.Status != ServiceControllerStatus.StopPending)
            {
                sc.Stop();
                sc.WaitForStatus(ServiceControllerStatus.Stopped, _serviceTimeout);
            }
        }

        private void StartService()
        {
            var sc = GetServiceController();

            if (sc.Status != ServiceControllerStatus.Running
               && sc.Status != ServiceControllerStatus.StartPending)
            {
                sc.Start();
                sc.WaitForStatus(ServiceControllerStatus.Running, _serviceTimeout);
            }
        }

        private void RestartService()
        {
            var sc = GetServiceController();

            // Only a Running service is stopped first; in any other state Start is called
            // directly.
            if (sc.Status == ServiceControllerStatus.Running)
            {
                sc.Stop();
                sc.WaitForStatus(ServiceControllerStatus.Stopped, _serviceTimeout);
            }

            sc.Start();
            sc.WaitForStatus(ServiceControllerStatus.Running, _serviceTimeout);
        }

        /// <summary>
        /// Returns null when no service has that key name, and a new controller on each call, so
        /// its Status is current as of the lookup.
        /// </summary>
        private static ServiceController GetServiceController()
        {
            var services = ServiceController.GetServices();
            return services
                .Where(s => s.ServiceName == "SolretorMailService")
                .FirstOrDefault();
        }
        #endregion
    }
}
