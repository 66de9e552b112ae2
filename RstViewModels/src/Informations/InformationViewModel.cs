/*
 * Drives a paged list of information notes and the setting that decides whether that window
 * appears. The constructor keeps only the notes whose ShouldBeDisplayed is true, sorts them by
 * ascending Priority, and starts on the first one. The next and previous commands move CurrentNote
 * through that fixed list. The counter, display index and close-button properties are all derived
 * from CurrentNote's position in the list. The "don't show" checkbox writes straight through to
 * the application settings whenever its value changes.
 */
using RstInterfaces.Application;
using RstInterfaces.Informations;
using RstUtils;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace RstViewModels.Informations
{
    public class InformationViewModel : NotifyPropertyChanged, IInformationViewModel
    {
        private readonly List<INoteViewModel> _notes;
        private readonly IApplicationSettings _applicationSettings;

        /// <summary>
        /// Nullable so that it can bind to a checkbox. ChangeAppSettings treats null the same as
        /// false.
        /// </summary>
        private bool? _dontShowWindowChecked;

        public InformationViewModel(IEnumerable<INoteViewModel> allNotes, IApplicationSettings applicationSettings)
        {
            allNotes.ThrowOnNull(nameof(allNotes));
            applicationSettings.ThrowOnNull(nameof(applicationSettings));

            _applicationSettings = applicationSettings;
            // The checkbox starts as the inverse of the stored setting. If the window is currently
            // enabled, the box starts unchecked.
            _dontShowWindowChecked = !_applicationSettings.CheckIsInfoWindowEnabled();
            // ShouldBeDisplayed and Priority are read here, once per note, while the list is
            // built. Later changes in a note's state do not change the list. If no note qualifies,
            // the list is empty and CurrentNote is null.
            _notes = allNotes.Where(x => x.ShouldBeDisplayed).OrderBy(x => x.Priority).ToList();
            CurrentNote = _notes.FirstOrDefault();
        }

        public INoteViewModel CurrentNote
        {
            get;
            private set;
        }

        public int CurrentNoteDisplayIndex
        {
            get
            {
                // Gives a 1-based position for the counter. With three notes and the second one
                // current, IndexOf returns 1, so this shows 2. With no notes, IndexOf(null)
                // returns -1, so this shows 0.
                return _notes.IndexOf(CurrentNote) + 1;
            }
        }

        public int NumberOfNotes
        {
            get
            {
                return _notes.Count;
            }
        }

        public ICommand NextCommand
        {
            get
            {
                return new RelayCommand(Next, null);
            }
        }

        public ICommand PreviousCommand
        {
            get
            {
                return new RelayCommand(Previous, CanPrevious);
            }
        }

        public bool IsCloseButtonVisible
        {
            get
            {
                // True on the last note. It is also true when there are no notes, because both
                // values are then 0.
                return CurrentNoteDisplayIndex == NumberOfNotes;
            }
        }

        public bool IsCounterVisible
        {
            get
            {
                return _notes.Count > 1;
            }
        }
        public bool? DontShowWindowCheck
        {
            get
            {
                return _dontShowWindowChecked;
            }
            set
            {
                // Writing the same value again neither touches the settings nor raises a
                // notification.
                if(_dontShowWindowChecked != value)
                {
                    _dontShowWindowChecked = value;
                    ChangeAppSettings();
                    OnPropertyChanged(nameof(DontShowWindowCheck));
                }
            }
        }

        private void Next()
        {
            if (_notes.HasNextElement(CurrentNote))
            {
                CurrentNote = _notes.NextElement(CurrentNote);
                // An empty property name tells bindings that every property may have changed. This
                // refreshes the index, the close button and CanPrevious together.
                OnPropertyChanged(string.Empty);
            }
        }

        private void Previous()
        {
            if (_notes.HasPreviousElement(CurrentNote))
            {
                CurrentNote = _notes.PreviousElement(CurrentNote);
                OnPropertyChanged(string.Empty);
            }
        }

        private bool CanPrevious()
        {
            return _notes.HasPreviousElement(CurrentNote);
        }

        void ChangeAppSettings()
        {
            // Only an explicit true disables the window. Both false and null re-enable it.
            if(_dontShowWindowChecked == true)
            {
                _applicationSettings.DisableInfoWindow();
            }
            else
            {
                _applicationSettings.EnableInfoWindow();
            }
        }
    }
}
