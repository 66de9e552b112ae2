/*
 * Keeps alerts grouped by tab and stores them as JSON in the application settings. Construction
 * loads the saved container, or a fresh one from the factory when nothing is saved. It then adds
 * or removes the driver mismatch alert on the SystemValidation tab to match the current
 * controllers. Each change goes through SaveAlerts, which writes the whole container back to the
 * settings. Adding or replacing an alert also raises AlertsChanged.
 */
namespace CyteVia.Alerts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RST.Types;
    using RstInterfaces.Alerts;
    using RstInterfaces.Application;
    using RstInterfaces.Components;
    using RstInterfaces.Utils;
    using RstUtils;

    public class AlertManager : IAlertManager
    {
        private Func<IEnumerable<IControllerModel>> _controllersFunc;
        private IApplicationSettings _applicationSettings;
        private IDictionary<AlertsTabEnum, IList<IAlertModel>> _alertsContainer;
        private Func<IDictionary<AlertsTabEnum, IList<IAlertModel>>> _alertsContainerFunc;
        private Func<IList<IAlertModel>> _alertsListFunc;
        /// <summary>
        /// Builds a driver mismatch alert from a major driver version and a dismissed flag.
        /// </summary>
        private Func<int, bool, IAlertDriverMismatchModel> _alertModelFunc;
        private IHsaPackageVersionProvider _hsaVersionProvider;
        private IJsonConverterWrapper _jsonConverterWrapper;

        public AlertManager(
            Func<IEnumerable<IControllerModel>> controllersFunc,
            IApplicationSettings applicationSettings,
            Func<IDictionary<AlertsTabEnum, IList<IAlertModel>>> alertsContainerFunc,
            Func<IList<IAlertModel>> alertsListFunc,
            Func<int, bool, IAlertDriverMismatchModel> alertModelFunc,
            IHsaPackageVersionProvider versionProvider,
            IJsonConverterWrapper jsonConverterWrapper)
        {
            _controllersFunc = controllersFunc;
            _applicationSettings = applicationSettings;
            _alertsContainerFunc = alertsContainerFunc;
            _alertsListFunc = alertsListFunc;
            _alertModelFunc = alertModelFunc;
            _hsaVersionProvider = versionProvider;
            _jsonConverterWrapper = jsonConverterWrapper;

            // Must run before CheckAlerts, which reads _alertsContainer.
            LoadAlertsContainer();

            CheckAlerts();
        }

        public event EventHandler AlertsChanged;

        /// <summary>
        /// Replaces the first alert in the tab whose runtime type exactly equals the new alert's
        /// type, then saves and raises AlertsChanged. Returns false, with nothing saved, when the
        /// tab is absent or holds no alert of that type.
        /// </summary>
        public bool UpdateAlert(AlertsTabEnum alertsTabEnum, IAlertModel alert)
        {
            IList<IAlertModel> alerts = null;

            if (_alertsContainer.TryGetValue(alertsTabEnum, out alerts))
            {
                for (int i = 0; i < alerts.Count(); i++)
                {
                    if (alerts[i].GetType() == alert.GetType())
                    {
                        alerts[i] = alert;
                        SaveAlerts();
                        this.AlertsChanged?.Invoke(this, EventArgs.Empty);
                        return true;
                    }
                }
            }

            return false;
        }

        public IList<IAlertModel> GetAlerts(AlertsTabEnum alertsTabEnum)
        {
            // A present tab returns its stored list, so changes made to it alter the container
            // without being saved. An absent tab gets a new list from the factory, which is not
            // stored.
            if (this._alertsContainer.ContainsKey(alertsTabEnum))
            {
                return _alertsContainer[alertsTabEnum];
            }

            return _alertsListFunc.Invoke();
        }

        private void LoadAlertsContainer()
        {
            var jsonData = this._applicationSettings.GetAlertsJson();

            if (string.IsNullOrEmpty(jsonData))
            {
                this._alertsContainer = this._alertsContainerFunc.Invoke();
            }
            else
            {
                this._alertsContainer = _jsonConverterWrapper.Deserialize<IDictionary<AlertsTabEnum, IList<IAlertModel>>>(jsonData);
            }
        }

        private void CheckAlerts()
        {
            int majorDriver;

            // Adds the alert only when the tab lacks one and a mismatch exists, and removes it
            // only when one exists and the mismatch is gone. In the other cases nothing changes,
            // so an existing alert keeps its saved version and dismissed state.
            if (!AlertExists<IAlertDriverMismatchModel>(AlertsTabEnum.SystemValidation) && IsDriverMismatch(out majorDriver))
            {
                var driverMismatch = _alertModelFunc.Invoke(majorDriver, false);
                // The alert goes into a fresh list so AddAlerts can either append its items or
                // store that list as the tab's list.
                var alerts = _alertsListFunc.Invoke();
                alerts.Add(driverMismatch);
                AddAlerts(AlertsTabEnum.SystemValidation, alerts);
            }
            else if (AlertExists<IAlertDriverMismatchModel>(AlertsTabEnum.SystemValidation) && !IsDriverMismatch(out majorDriver))
            {
                RemoveAlert<IAlertDriverMismatchModel>(AlertsTabEnum.SystemValidation);
            }
        }

        private bool AlertExists<T>(AlertsTabEnum alertTabKey)
        {
            if (_alertsContainer.ContainsKey(alertTabKey))
            {
                return _alertsContainer[alertTabKey].ContainsAny(a => a is T);
            }

            return false;
        }

        /// <summary>
        /// Reports a mismatch when the first IrrtHybrid or HybridSoftware controller has a higher
        /// major driver version than the installed package's major version. Returns false, with
        /// majorDriver 0, when the controllers are null or none is hybrid.
        /// </summary>
        private bool IsDriverMismatch(out int majorDriver)
        {
            majorDriver = 0;

            var controllers = _controllersFunc.Invoke();

            var hybridController = controllers?.FirstOrDefault(c => c.ControllerType == ControllerTypeEnum.IrrtHybrid || c.ControllerType == ControllerTypeEnum.HybridSoftware);

            if (hybridController.IsNotNull() && _hsaVersionProvider.Major < hybridController.MajorDriverVersion)
            {
                // True when any disk of any controller has an NVMe controller device id from
                // 0x09C0 to 0x09FF inclusive.
                bool isOnlyVirtual = controllers.Any(c => c.DiskList.Any(d => d.NvmeControllerDeviceId >= 0x09C0 && d.NvmeControllerDeviceId <= 0x09FF));

                // Only this device id with driver 19 is raised to 20. For example, package major
                // 18, controller 19, device 0x46C7 and a disk at 0x09D0 give 20; the same case
                // without such a disk gives 19.
                if (hybridController.DeviceId == 0x46C7 && hybridController.MajorDriverVersion == 19 && isOnlyVirtual)
                {
                    majorDriver = 20;
                }
                else
                {
                    majorDriver = hybridController.MajorDriverVersion;
                }

                return true;
            }

            return false;
        }

        private void SaveAlerts()
        {
            var jsonData = this._jsonConverterWrapper.Serialize(_alertsContainer);
            this._applicationSettings.SetAlertsJson(jsonData);
        }

        private void RemoveAlert<T>(AlertsTabEnum alertsTabEnum)
        {
            if (this._alertsContainer.ContainsKey(alertsTabEnum))
            {
                // CheckAlerts calls this only after AlertExists found a match, so FindIndex
                // locates one.
                var index = this._alertsContainer[alertsTabEnum].ToList().FindIndex(a => a is T);
                this._alertsContainer[alertsTabEnum].RemoveAt(index);

                // An emptied tab is removed, so AlertExists and GetAlerts treat it as absent.
                if (this._alertsContainer[alertsTabEnum].Count == 0)
                {
                    this._alertsContainer.Remove(alertsTabEnum);
                }
            }

            // Saves even when the tab is absent, and raises no AlertsChanged.
            this.SaveAlerts();
        }

        private void AddAlerts(AlertsTabEnum alertsTabEnum, IList<IAlertModel> alertsToAdd)
        {
            if (this._alertsContainer.ContainsKey(alertsTabEnum))
            {
                foreach (var alert in alertsToAdd)
                {
                    this._alertsContainer[alertsTabEnum].Add(alert);
                }
            }
            else
            {
                // The caller's list itself becomes the tab's list.
                this._alertsContainer.Add(alertsTabEnum, alertsToAdd);
            }

            SaveAlerts();
            this.AlertsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
