/*
 * Bindable contract for paging through notes: the current note with its display index and the note
 * count, next and previous commands, and visibility flags.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace RstInterfaces.Informations
{
    public interface IInformationViewModel : INotifyPropertyChanged
    {
        INoteViewModel CurrentNote { get; }

        int CurrentNoteDisplayIndex { get; }

        ICommand NextCommand { get; }

        int NumberOfNotes { get; }

        ICommand PreviousCommand { get; }

        bool? DontShowWindowCheck { get; set; }

        bool IsCounterVisible { get; }
        bool IsCloseButtonVisible { get; }
    }
}
