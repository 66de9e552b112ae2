/*
 * Groups a volume's properties view model and actions view model under one selectable item, both
 * produced by injected factories. The main constructor first decides from the volume's state
 * whether an operation is running, starting or stopping the model's polling, and only then builds
 * the two child view models. Template resource names let the view pick its data templates, and
 * Dispose passes disposal on to the properties view model.
 */
using System;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Components.Volume;
using RstUtils;

namespace RstViewModels.Components.Volume
{
    public class VolumeViewModel : NotifyPropertyChanged, IVolumeViewModel
    {
        /// <summary>
        /// Builds only Properties; Actions and the model stay null and InProgress stays false.
        /// </summary>
        public VolumeViewModel(Func<IVolumePropertiesViewModel> propertiesFunc)
        {
            propertiesFunc.ThrowOnNull(nameof(propertiesFunc));

            Properties = propertiesFunc.Invoke();
            Properties.ThrowOnNull(nameof(Properties));
        }

        public VolumeViewModel(IVolumeModel model, IContextSwitcher<VolumeContextEnum, IVolumeModel> contextSwitcher, Func<IVolumeModel, IVolumePropertiesViewModel> propertiesFunc,
             Func<IVolumeModel, 
                 IContextSwitcher<VolumeContextEnum, IVolumeModel>, 
                 IVolumeActionsViewModel> actionsFunc)
        {
            propertiesFunc.ThrowOnNull(nameof(propertiesFunc));
            actionsFunc.ThrowOnNull(nameof(actionsFunc));
            model.ThrowOnNull(nameof(model));
            contextSwitcher.ThrowOnNull(nameof(contextSwitcher));

            _model = model;

            // InProgress is decided once here and no change is raised for it, so later state
            // changes do not update it.
            SetInProgress();

            Properties = propertiesFunc.Invoke(model);
            Properties.ThrowOnNull(nameof(Properties));

            Actions = actionsFunc.Invoke(model, contextSwitcher);
            Actions.ThrowOnNull(nameof(Actions));


        }

        #region PropertiesTemplateName

        public virtual string PropertiesTemplateResourcesName { get { return _propertiesTemplateResourceName; } }

        #endregion

        #region DataTemplateName

        public virtual string DataTemplateResourcesName { get { return _dataTemplateResourceName; } }

        #endregion

        #region IVolumeModel

        #region IsSelected

        /// <summary>
        /// A change is raised only when the value differs, so assigning the same value again stays
        /// silent.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        #endregion

        #region Properties

        public IVolumePropertiesViewModel Properties
        {
            get;
            private set;
        }

        #endregion

        #region Actions

        public IVolumeActionsViewModel Actions
        {
            get;
            private set;
        }

        #endregion

        #region InProgress

        public bool InProgress
        {
            get;
            private set;
        }

        #endregion

        #endregion

        #region helpers

        /// <summary>
        /// For the rebuilding, verifying, locking and unlocking states, polling is started, and
        /// InProgress becomes true only if the model then reports polling as running. If it does
        /// not, the switch exits with InProgress still false. Every other state stops polling and
        /// clears InProgress.
        /// </summary>
        private void SetInProgress()
        {
            var state = _model.State;

            switch (state)
            {
                case RST.Types.VolumeStateEnum.RebuildingNormal:
                case RST.Types.VolumeStateEnum.RebuildingRvol:
                case RST.Types.VolumeStateEnum.Verifying:
                case RST.Types.VolumeStateEnum.Locking:
                case RST.Types.VolumeStateEnum.Unlocking:
                    _model.StartPolling();

                    if (_model.IsPollingRunning == true)
                    {
                        InProgress = true;
                        return;
                    }

                    break;

                default:
                    _model.StopPolling();
                    InProgress = false;
                    break;
              
            }
        }
        
        #endregion

        /// <summary>
        /// Disposes Properties, which detaches it from the model's Updated event when it is a
        /// VolumePropertiesViewModel.
        /// </summary>
        public void Dispose()
        {
            Properties.Dispose();
        }

        /// <summary>
        /// These keys name the data templates the view looks up; the getters above are virtual so a
        /// subclass can return other keys.
        /// </summary>
        private const string _propertiesTemplateResourceName = "VolumePropertiesDataTemplate2";
        private const string _dataTemplateResourceName = "VolumeDataTempalate2";

        private bool _isSelected;

        private readonly IVolumeModel _model;
    }
}
