/*
 * Shown after a safe removal that needs a restart, and offers only a reboot. Each dependency is
 * checked with ThrowOnNull after it is assigned. Reboot awaits the disk actions' reboot operation
 * and then calls Reload. Reload always returns to the default context. Unlike the other pages, it
 * has no condition that keeps the page open.
 */
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Utils;
using RstUtils;
using System;
using System.Windows.Input;

namespace RstViewModels.Manage
{
    public class RestartAfterSafeDeviceRemovalViewModel : NotifyPropertyChanged, IContextWithReload
    {
        private const string _dataTemplateResourceName = "RestartAfterSafeDeviceRemovalTemplate";
        private readonly IDiskModel _model;
        private readonly IDiskActions _diskActions;
        private readonly IContextSwitcher _contextSwitcher;
        private readonly IResourceFetcher _resourceFetcher;

        public RestartAfterSafeDeviceRemovalViewModel(IDiskModel model, IDiskActions diskActions, IContextSwitcher contextSwitcher, IResourceFetcher resourceFetcher)
        {
            _model = model;
            _diskActions = diskActions;
            _contextSwitcher = contextSwitcher;
            _resourceFetcher = resourceFetcher;

            // Run after the assignments. The names passed in are the field names, not the
            // constructor parameter names.
            _model.ThrowOnNull(nameof(_model));
            _diskActions.ThrowOnNull(nameof(_diskActions));
            _contextSwitcher.ThrowOnNull(nameof(_contextSwitcher));
            _resourceFetcher.ThrowOnNull(nameof(_resourceFetcher));
        }

        public string DataTemplateResourceName
        {
            get
            {
                return _dataTemplateResourceName;
            }
        }

        public ICommand RebootCommand
        {
            get
            {
                return new RelayCommand(Reboot, null);
            }
        }

        public void Reload()
        {
            // Has no in-progress guard, so any reload leaves this page straight away.
            _contextSwitcher.SetDefaultContext();
        }

        private async void Reboot()
        {
            await _diskActions.Reboot.InvokeAsync();
            // Runs only after the awaited reboot action completes. It then returns to the default
            // context.
            Reload();
        }
    }
}
