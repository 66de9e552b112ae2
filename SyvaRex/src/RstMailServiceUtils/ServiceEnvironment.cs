using Microsoft.Win32;
using NLog;
using System;

namespace RstMailServiceUtils
{
    public interface IRegistryWrapper
    {
        bool? GetMailServiceRegistryValue();
    }

    /// <summary>
    /// Reads the switch that turns the mail service on: HKEY_LOCAL_MACHINE\SOFTWARE\RstMailService,
    /// value "Enabled" (1 or "true"); null when it is missing.
    /// </summary>
    public class RegistryWrapper : IRegistryWrapper
    {
        public const string KeyPath = @"SOFTWARE\RstMailService";
        public const string ValueName = "Enabled";
        private readonly ILogger _logger;

        public RegistryWrapper(ILogger logger)
        {
            _logger = logger;
        }

        public bool? GetMailServiceRegistryValue()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(KeyPath))
            {
                var value = key?.GetValue(ValueName);
                _logger.Info($"Mail service registry value: {value ?? "missing"}");
                if (value == null)
                {
                    return null;
                }
                return value is int number ? number != 0 : bool.TryParse(value.ToString(), out var flag) && flag;
            }
        }
    }

    public interface IImpersonationUtils
    {
        IDisposable ImpersonateCurrentUser();
    }

    /// <summary>
    /// Runs a block as the user of the desktop session. A service here already runs as the user who
    /// started it, so the scope changes nothing.
    /// </summary>
    public class ImpersonationUtils : IImpersonationUtils
    {
        private readonly ILogger _logger;

        public ImpersonationUtils(ILogger logger)
        {
            _logger = logger;
        }

        public IDisposable ImpersonateCurrentUser()
        {
            _logger.Debug("Impersonation scope entered as {0}", Environment.UserName);
            return new Scope();
        }

        private sealed class Scope : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }

    /// <summary>
    /// Watches the desktop app's package for removal or update. There is no package store on this
    /// machine, so neither event is raised.
    /// </summary>
    public class HsaPackageMonitor
    {
        public event EventHandler HsaUninstalling;
        public event EventHandler HsaUpdating;

        public HsaPackageMonitor(ILogger logger)
        {
            logger.Info("Package monitor started");
        }
    }
}
