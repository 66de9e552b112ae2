/*
 * Queries Win32 classes in the root\CIMV2 namespace of the local machine over one lazily opened
 * DCOM CIM session, and can delete services by name. Each public enumeration goes through a
 * retrying helper that returns a materialized list, or an empty sequence after repeated failures.
 * The session opens on first access through the CimSession property and is released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Management.Infrastructure;
using Microsoft.Management.Infrastructure.Options;
using NLog;
using ILogger = NLog.ILogger;

namespace RstMailServiceUtils.Cim
{
	public interface ICimHelper
	{
		void Dispose();
		IEnumerable<CimInstance> EnumerateBiosInstances();
		IEnumerable<CimInstance> EnumerateCpuInstances();
		IEnumerable<CimInstance> EnumerateOsInstances();
		IEnumerable<CimInstance> EnumerateSystemInstances();
		IEnumerable<CimInstance> EnumerateUserAccounts();
		void RemoveService(string serviceName);
	}

	public class CimHelper : ICimHelper, IDisposable
	{
		public const string Cimv2Namespace = @"root\CIMV2";
		public const string StorageNamespace = @"root\Microsoft\Windows\Storage";

		private const string ComputerName = "localhost";
		private const string SystemInstanceClass = "Win32_ComputerSystem";
		private const string OSInstanceClass = "Win32_OperatingSystem";
		private const string CpuInstanceClass = "Win32_Processor";
		private const string BiosInstanceClass = "Win32_BIOS";
		private const string ServiceClass = "Win32_Service";
		private const string UserAccountClass = "Win32_UserAccount";
		private readonly ILogger _logger;
		private CimSession _cimSession;

		/// <summary>
		/// Creates the session only on first use, so constructing the helper touches no CIM; later
		/// calls reuse the same session.
		/// </summary>
		private CimSession CimSession => _cimSession ?? (_cimSession = CreateLocalSession());

		public CimHelper(ILogger logger)
		{
			_logger = logger;
		}

		public IEnumerable<CimInstance> EnumerateSystemInstances()
		{
			return EnumerateCimInstances(SystemInstanceClass);
		}

		public IEnumerable<CimInstance> EnumerateOsInstances()
		{
			return EnumerateCimInstances(OSInstanceClass);
		}

		public IEnumerable<CimInstance> EnumerateCpuInstances()
		{
			return EnumerateCimInstances(CpuInstanceClass);
		}

		public IEnumerable<CimInstance> EnumerateBiosInstances()
		{
			return EnumerateCimInstances(BiosInstanceClass);
		}

		public IEnumerable<CimInstance> EnumerateUserAccounts()
		{
			return EnumerateCimInstances(UserAccountClass);
		}

		public void RemoveService(string serviceName)
		{
			var services = EnumerateCimInstances(ServiceClass);
			foreach (var service in services)
			{
				// A missing property collection, property or value becomes an empty name, which
				// matches only an empty serviceName.
				var serviceNameCim = service.CimInstanceProperties?["Name"]?.Value?.ToString() ?? string.Empty;
				// Ordinal, case-sensitive match; every service with this name is deleted, not just
				// the first.
				if (serviceNameCim == serviceName)
				{
					var result = CimSession.InvokeMethod(service, "Delete", null);
					_logger.Info("Deleting service {0} result {1}", serviceName, result.ReturnValue.Value.ToString());
				}
			}
		}

		private CimSession CreateLocalSession()
		{
			var dcomOptions = new DComSessionOptions { Timeout = TimeSpan.FromSeconds(15) };
			return CimSession.Create(ComputerName, dcomOptions);
		}

		private IEnumerable<CimInstance> EnumerateCimInstances(string className)
		{
			var retries = 3;

			while (retries > 0)
			{
				try
				{
					// ToList forces the full enumeration here, so CIM errors raised while reading
					// results are caught by this try.
					return CimSession.EnumerateInstances(Cimv2Namespace, className).ToList();
				}
				catch (CimException cimException)
				{
					_logger.Error(cimException, "Enumerating " + className + " failed with error: " + cimException.Message + ". Retrying...");
				}

				// Reached only after a failure; the pause also runs after the third attempt, so
				// total failure sleeps about 15 seconds before returning empty.
				System.Threading.Thread.Sleep(5000);
				retries--;
			}

			return Enumerable.Empty<CimInstance>();
		}

		#region IDisposable Support

		private bool disposedValue = false;

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					// Checks the field rather than the property, so disposing an unused helper
					// does not open a session just to close it.
					if (_cimSession != null)
					{
						CimSession.Close();
						CimSession.Dispose();
					}
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion IDisposable Support
	}
}
