/*
 * A note for the information window whose visibility depends on a keyed verifier. Its sort
 * position comes from a shared priority table, keyed by this class. InformationViewModel reads
 * ShouldBeDisplayed and Priority while it filters and orders the notes. DataTemplateResourceName
 * supplies the resource key the view uses to pick this note's template.
 */
using Autofac.Features.AttributeFilters;
using RstInterfaces.Informations;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;

namespace RstViewModels.Informations.Notes
{
    public class ChangeModeOnHybridDeviceNoteViewModel : NotifyPropertyChanged, INoteViewModel
    {
        const string _dataTemplateResourceName = "ChangeModeOnHybridDeviceDataTemplate";
        readonly INotesPriorities _priorities;
        readonly IVerifier _changeToPerformanceModeVerifier;

        public ChangeModeOnHybridDeviceNoteViewModel(
            INotesPriorities priorities, 
            [KeyFilter(VerifiersEnum.ChangeModeOnHybridDevice)] IVerifier changeToPerformanceModeVerifier)
        {
            priorities.ThrowOnNull(nameof(priorities));
            changeToPerformanceModeVerifier.ThrowOnNull(nameof(changeToPerformanceModeVerifier));

            _priorities = priorities;
            _changeToPerformanceModeVerifier = changeToPerformanceModeVerifier;
        }

        public uint Priority
        {
            get
            {
                // Looked up on every read rather than cached. The value therefore follows whatever
                // the priority table returns at that moment.
                return _priorities.GetPriority<ChangeModeOnHybridDeviceNoteViewModel>();
            }
        }

        public bool ShouldBeDisplayed
        {
            get
            {
                // Runs the verifier on every read, so the result reflects the state at the time it
                // is asked.
                return _changeToPerformanceModeVerifier.Validate();
            }
        }

        public string DataTemplateResourceName
        {
            get
            {
                return _dataTemplateResourceName;
            }
        }
    }
}
