/*
 * Confirms and runs a verification of a volume. Whether verification is offered is decided once,
 * from the model's CanVerify, at construction. Verify disables both buttons, awaits the model's
 * verification, shows a success or failure toast naming the volume, and returns to the default
 * context. Reload leaves the page only while cancelling is still enabled, that is, while no
 * verification is running.
 */
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Utils;
using RstUtils;
using System;
using System.Windows.Input;

namespace RstViewModels.Manage
{
    public class VerifyVolumeViewModel : NotifyPropertyChanged, IContextWithReload
    {
        private const string _dataTemplateResourceName = "VerifyVolumeTemplate";
        IVolumeModel _model;
        IContextSwitcher _contextSwitcher;
        IResourceFetcher _resourceFetcher;
        IToast _toast;

        public VerifyVolumeViewModel(IVolumeModel model, IResourceFetcher resourceFetcher, IContextSwitcher contextSwitcher, IToast toast)
        {
            _model = model;
            _contextSwitcher = contextSwitcher;
            _toast = toast;
            _resourceFetcher = resourceFetcher;

            IsCancelEnable = true;
            // Not re-evaluated afterwards. If the volume's state changes while the page is open,
            // the button does not follow it.
            IsVerifyEnable = _model.CanVerify();
        }
        public IVolumeModel Model
        {
            get
            {
                return _model;
            }

            private set
            {
                if (_model != value)
                {
                    _model = value;
                    OnPropertyChanged(nameof(Model));
                }
            }
        }

        public ICommand VerifyCommand
        {
            get
            {
                return new RelayCommand(Verify, null);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(Cancel, null);
            }
        }

        public string DataTemplateResourceName
        {
            get
            {
                return _dataTemplateResourceName;
            }
        }

        public bool IsCancelEnable
        {
            get;
            private set;
        }

        public bool IsVerifyEnable
        {
            get;
            private set;
        }


        public void Reload()
        {
            // IsCancelEnable is false during a verification, so a reload then keeps this page
            // open.
            if (IsCancelEnable)
                _contextSwitcher.SetDefaultContext();
        }

        async void Verify()
        {
            IsCancelEnable = false;
            IsVerifyEnable = false;
            // Both flags have private setters without notification, so an empty name is raised to
            // refresh every binding at once.
            OnPropertyChanged(string.Empty);
            SendActionToast(await _model.Verify());
            // Returns to the default context after the toast, whether the verification succeeded
            // or failed.
            Cancel();
        }

        void SendActionToast(bool isActionSuccessful)
        {
            var actionTitle = ResourceKeys.verify_VolumeAction;
            var actionMessage = isActionSuccessful ? ResourceKeys.verifyVolume_Success : ResourceKeys.verifyVolume_Failed;

            // Both outcomes format the volume's Name into the fetched message.
            _toast.SendInfo(_resourceFetcher.Fetch(actionTitle), string.Format(_resourceFetcher.Fetch(actionMessage), _model.Name));
        }

        void Cancel()
        {
            _contextSwitcher.SetDefaultContext();
        }
    }
}
