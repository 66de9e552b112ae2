/*
 * Edits a volume's name and then applies the rename. NewName starts as the current name. Every
 * change to it runs the name verifier and recomputes whether renaming is allowed. Rename disables
 * both buttons, awaits the model's rename, and shows a toast built from the old and new names. It
 * then restores NewName and returns to the default context. Reload leaves the page only when no
 * rename is running.
 */
using Autofac.Features.AttributeFilters;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Utils;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using System.Windows.Input;

namespace RstViewModels.Manage
{
    public class RenameVolumeViewModel : NotifyPropertyChanged, IContextWithReload
    {
        private const string _dataTemplateResourceName = "RenameVolumeTemplate";
        private IVolumeModel _model;
        private string _newName;
        private IContextSwitcher _contextSwitcher;
        private IVerifier<string> _nameVerifier;
        private IResourceFetcher _resourceFetcher;
        private IToast _toast;

        public RenameVolumeViewModel(IVolumeModel model, IContextSwitcher contextSwitcher, [KeyFilter(VerifiersEnum.Volume_Name)] IVerifier<string> nameVerifier, IResourceFetcher resourceFetcher, IToast toast)
        {
            _model = model;
            // Set through the field, not the property, so that OnNameChanged does not run.
            // IsRenameEnabled therefore stays false until the user edits the name.
            _newName = model.Name;
            _contextSwitcher = contextSwitcher;
            _resourceFetcher = resourceFetcher;
            _toast = toast;
            _nameVerifier = nameVerifier;

            IsCancelEnabled = true;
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

        public string NewName
        {
            get
            {
                return _newName;
            }
            set
            {
                if (_newName != value)
                {
                    _newName = value;

                    // Validation runs before NewName's own notification, so IsRenameEnabled is
                    // raised first.
                    OnNameChanged();
                    OnPropertyChanged(nameof(NewName));
                }
            }
        }

        public bool IsCancelEnabled
        {
            get;
            private set;
        }

        public bool IsRenameEnabled
        {
            get;
            private set;
        }

        public ICommand RenameCommand
        {
            get
            {
                return new RelayCommand(Rename, null);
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

        public IVerifier<string> NameVerifier
        {
            get
            {
                return _nameVerifier;
            }
        }

        public void Reload()
        {
            // IsCancelEnabled is false during a rename, so a reload then keeps this page open.
            if (IsCancelEnabled)
                _contextSwitcher.SetDefaultContext();
        }

        private void OnNameChanged()
        {
            // Must run before HasError is read on the next line, because that property reflects
            // this validation.
            VeriferExtension.Validate(NameVerifier, _newName);
            // Both conditions are needed. A valid name is not enough when the model itself refuses
            // renaming.
            IsRenameEnabled = _model.CanRename() && !_nameVerifier.HasError;
            OnPropertyChanged(nameof(IsRenameEnabled));
        }

        private async void Rename()
        {
            IsCancelEnabled = false;
            IsRenameEnabled = false;
            // Refreshes every binding, because IsCancelEnabled and IsRenameEnabled do not notify
            // when they are set here.
            OnPropertyChanged(string.Empty);
            SendActionToast(await _model.Rename(_newName));
            // Runs after the toast, so the toast still sees the NewName the user typed.
            Cancel();
        }

        void SendActionToast(bool isSuccessful)
        {
            var title = _resourceFetcher.Fetch(ResourceKeys.RenameVolumeViewModel_title);
            // The success text takes both Model.Name and NewName. The failure text takes only
            // Model.Name.
            var message = isSuccessful ?
                string.Format(_resourceFetcher.Fetch(ResourceKeys.RenameVolumeViewModel_Success), Model.Name, NewName) :
                string.Format(_resourceFetcher.Fetch(ResourceKeys.RenameVolume_Failure), Model.Name);

            _toast.SendInfo(title, message);
        }

        private void Cancel()
        {
            // Resetting through the property re-runs validation and recomputes IsRenameEnabled for
            // the restored name.
            NewName = _model.Name;
            _contextSwitcher.SetDefaultContext();
        }
    }
}
