/*
 * Backs a settings screen: it reports and changes notification, rebuild-on-hot-plug, VMD remapping
 * and info-window settings by delegating to injected toast, controller-action, verifier and
 * application-settings services. The constructor reads the notification state and starts a
 * one-second polling loop, which raises SettingsStatusUpdated when that state changes; Dispose
 * cancels the loop. Rebuild-on-hot-plug applies only to controllers that pass the feature verifier
 * and have disks.
 */
namespace CyteVia.Settings
{
    using global::Autofac.Features.AttributeFilters;
    using RstInterfaces.ActivityManagement;
    using RstInterfaces.Application;
    using RstInterfaces.Components;
    using RstInterfaces.Settings;
    using RstInterfaces.Utils;
    using RstInterfaces.Verifiers;
    using RstUtils;
    using RstUtils.Verifiers;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using RST.Types;

    public class SettingsModel : ISettingsModel, IDisposable
    {
        /// <summary>
        /// Shared with the polling loop; cancelling it through Dispose is what stops the checks.
        /// </summary>
        private CancellationTokenSource _cancellationSource;

        private IRefreshAction _refreshAction;
        private IControllerActions _controllerActions;
        private IApplicationSettings _applicationSettings;

        /// <summary>
        /// These factories are called on each query, so the lists are read when they are needed
        /// rather than captured at construction.
        /// </summary>
        private Func<IEnumerable<IDiskModel>> _diskModelsFunc;
        private Func<IEnumerable<IControllerModel>> _controllerModelsFunc;
        private Func<IEnumerable<IThirdPartyControllerModel>> _thirdPartyControllerModelsFunc;
        private IVerifier<(ControllerFeaturesEnum features, uint controller)> _featuresVerifier;
        private IVerifier _vmdRemappingVerifier;
        private IVerifier _vmdScheduledVerifier;
        private IToast _toast;
        private ISettingsOpener _settingsOpener;

        public SettingsModel(IRefreshAction refreshAction,
            IControllerActions controllerActions,
            Func<IEnumerable<IDiskModel>> diskModelsFunc,
            Func<IEnumerable<IControllerModel>> controllerModelsFunc,
            Func<IEnumerable<IThirdPartyControllerModel>> thirdPartyControllerModelsFunc,
            [KeyFilter(VerifiersEnum.ControllerFeaturesSupport)] IVerifier<(ControllerFeaturesEnum features, uint controller)> featuresVerifier,
            [KeyFilter(VerifiersEnum.VMDRemapRequired)] IVerifier vmdRemappingVerifier,
            [KeyFilter(VerifiersEnum.VMDRemapScheduled)] IVerifier vmdScheduledVerifier,
            IToast toast,
            IApplicationSettings applicationSettings,
            ISettingsOpener settingsOpener)
        {
            _refreshAction = refreshAction;
            _applicationSettings = applicationSettings;
            _controllerActions = controllerActions;
            _diskModelsFunc = diskModelsFunc;
            _controllerModelsFunc = controllerModelsFunc;
            _thirdPartyControllerModelsFunc = thirdPartyControllerModelsFunc;
            _featuresVerifier = featuresVerifier;
            _vmdScheduledVerifier = vmdScheduledVerifier;
            _toast = toast;
            _settingsOpener = settingsOpener;
            _vmdRemappingVerifier = vmdRemappingVerifier;
            // Seeded before polling starts, so the first poll raises the event only if the state
            // has changed since construction.
            IsNotificationStatusEnabled = _toast.IsEnabled();
            _cancellationSource = new CancellationTokenSource();
            StartCheckingStatus();
        }

        public event EventHandler SettingsStatusUpdated;

        public bool? IsNotificationStatusEnabled { get; private set; }

        public bool? IsAutomaticRebuildOnHotPlugEnabled
        {
            get
            {
                // Reports the first qualifying controller's state, or null when no controller
                // supports rebuild-on-hot and has disks attached.
                var latestController = UpdateControllersWithRohiSupport().FirstOrDefault();
                return latestController?.ROHIEnabled;
            }
        }

        public bool? IsVMDAvailable => _vmdRemappingVerifier.Validate();

        public bool? IsVMDRemapScheduled => _vmdScheduledVerifier.Validate();

        public void OpenNotificationsSettings() => _settingsOpener.OpenSettings();

        public async Task<bool> SetAutomaticRebuildOnHotPlugStatus(bool enable)
        {
            var resultOfRohiSetState = true;
            var controllers = UpdateControllersWithRohiSupport();
            // Controllers are updated in turn, and the loop stops after the first failure, leaving
            // later controllers unchanged; with no qualifying controllers the result is true.
            foreach (var controller in controllers)
            {
                if (!resultOfRohiSetState)
                {
                    break;
                }

                resultOfRohiSetState = await _controllerActions.RebuildOnHotAction.InvokeAsync((controller, enable));
            }

            // Data is refreshed whether or not every controller succeeded.
            await _refreshAction.TryRefreshData();
            return resultOfRohiSetState;
        }

        public async Task<bool> PerformVMDAction(bool enable)
        {
            if (enable)
            {
                return await _controllerActions.RemapUnderVMDAction.InvokeAsync();
            }
            else
            {
                return await _controllerActions.RevertRemapUnderVMDAction.InvokeAsync();
            }
        }

        public void ChangeInfoWindowState(bool isEnabled)
        {
            if (isEnabled)
            {
                _applicationSettings.EnableInfoWindow();
            }
            else
            {
                _applicationSettings.DisableInfoWindow();
            }
        }

        public bool CheckIfInfoWindowEnabled() => _applicationSettings.CheckIsInfoWindowEnabled();

        /// <summary>
        /// Starts the reboot action and returns without awaiting it.
        /// </summary>
        public void Reboot() => _controllerActions.RebootAction.InvokeAsync();

        /// <summary>
        /// Cancel(false) runs every registered callback before any exception is reported.
        /// </summary>
        public void Dispose() => _cancellationSource.Cancel(false);

        private async void StartCheckingStatus()
        {
            // async void lets the constructor start the loop without waiting for it; PeriodicTask
            // receives the one-second interval, the token and the callback.
            await PeriodicTask.Run(
                TimeSpan.FromSeconds(1),
                _cancellationSource.Token,
                UpdateSettingsStatus);
        }

        private void UpdateSettingsStatus()
        {
            var isEnabled = _toast.IsEnabled();

            // The event fires only when the state changes, not on every tick.
            if (IsNotificationStatusEnabled != isEnabled)
            {
                IsNotificationStatusEnabled = isEnabled;
                SettingsStatusUpdated?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Deferred: the feature verifier and the disk check run each time the result is
        /// enumerated, against the list returned by this call of the factory.
        /// </summary>
        private IEnumerable<IControllerModel> UpdateControllersWithRohiSupport() => _controllerModelsFunc()
            .Where(x => _featuresVerifier.Validate((ControllerFeaturesEnum.SetRebuildOnHot, x.Id)) && x.DiskList.Any());
    }
}
