/*
 * Exposes array-level action state to a view: whether actions are enabled, whether the add-disk
 * and add-volume entries are shown, and a command that switches the array context. Visibility
 * combines each action's IsSupported flag with a keyed verifier run against the same array model.
 * The command converts its parameter to ArrayContextEnum and hands it, with the model, to the
 * context switcher. All dependencies are injected once and never reassigned.
 */
using RstInterfaces.ActivityManagement;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Components.Array;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using System;
using System.Windows.Input;
using Autofac.Features.AttributeFilters;

namespace RstViewModels.Components.Array
{
    public class ArrayActionsViewModel : NotifyPropertyChanged, IArrayActionsViewModel
    {
        private readonly IArrayModel _model;
        private readonly IArrayActions _actions;
        private readonly IContextSwitcher<ArrayContextEnum, IArrayModel> _contextSwitcher;

        private readonly IVerifier<IArrayModel> _arrayDisksExpansionVerifier;
        private readonly IVerifier<IArrayModel> _arrayVolumeExpansionVerifier;


        /// <summary>
        /// Both verifiers have the same type, so KeyFilter picks each registration by its
        /// VerifiersEnum key; swapping the attributes would swap which check gates which entry.
        /// </summary>
        public ArrayActionsViewModel(IArrayModel model, IArrayActions actions, IContextSwitcher<ArrayContextEnum,IArrayModel> contextSwitcher,
            [KeyFilter(VerifiersEnum.ArrayDisksExpansionVerifier)] IVerifier<IArrayModel> arrayDisksExpansionVerifier,
            [KeyFilter(VerifiersEnum.ArrayVolumeExpansionVerifier)] IVerifier<IArrayModel> arrayVolumeExpansionVerifier)
        {
            model.ThrowOnNull(nameof(model));
            actions.ThrowOnNull(nameof(actions));
            contextSwitcher.ThrowOnNull(nameof(contextSwitcher));
            arrayDisksExpansionVerifier.ThrowOnNull(nameof(arrayDisksExpansionVerifier));
            arrayVolumeExpansionVerifier.ThrowOnNull(nameof(arrayVolumeExpansionVerifier));

            _model = model;
            _actions = actions;
            _contextSwitcher = contextSwitcher;
            _arrayDisksExpansionVerifier = arrayDisksExpansionVerifier;
            _arrayVolumeExpansionVerifier = arrayVolumeExpansionVerifier;
        }

        public bool IsActionsEnabled => !_actions.IsBusy;

        /// <summary>
        /// The &amp;&amp; short-circuits, so the verifier only runs when the action is supported.
        /// </summary>
        public bool IsAddDiskToArrayVisible => _actions.AddDiskToArrayAction.IsSupported && _arrayDisksExpansionVerifier.Validate(_model);

        public bool IsAddVolumeToArrayVisible => _actions.AddVolumeToArrayAction.IsSupported && _arrayVolumeExpansionVerifier.Validate(_model);

        /// <summary>
        /// Each read builds a new RelayCommand that forwards the command parameter to SwitchToView.
        /// </summary>
        public ICommand SwitchToViewCommand => new RelayCommand((x) => 
            {
                this.SwitchToView(x);
            });

        private void SwitchToView(object contextObj)
        {
            ArrayContextEnum context;

            try
            {
                // Enum.ToObject takes a boxed integral or enum value; a null or string parameter
                // throws and the catch drops the request, but an integer with no matching member,
                // such as 7, still converts.
                context = (ArrayContextEnum)Enum.ToObject(typeof(ArrayContextEnum), contextObj);
            }
            catch
            {
                return;
            }

            _contextSwitcher.SwitchContext(context, _model);
        }
    }
}
