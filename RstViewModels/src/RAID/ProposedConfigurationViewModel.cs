/*
 * Carries the display data of a volume about to be created: its name, its RAID type text, its size
 * text and its disk list. Each setter stores the value and then raises a change notification with
 * the property's name, so bindings re-read it. Replacing SelectedDisks raises a notification, but
 * adding to the existing collection relies on the collection's own events.
 */
using System;
using System.Collections.ObjectModel;
using RstInterfaces.Components.Disk;
using RstUtils;

namespace RstViewModels.RAID
{
    public class ProposedConfigurationViewModel : NotifyPropertyChanged
    {
        private ObservableCollection<IDiskViewModel> _selectedDisks;

        public ObservableCollection<IDiskViewModel> SelectedDisks
        {
            get
            {
                return _selectedDisks;
            }
            set
            {
                _selectedDisks = value;
                OnPropertyChanged(nameof(SelectedDisks));
            }
        }

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        private string _type;

        public string Type
        {
            get
            {
                return _type; 
            }

            set
            {
                _type = value;
                OnPropertyChanged(nameof(Type));
            }
        }

        /// <summary>
        /// Size is kept as display text; RAIDConfirmationViewModel fills Name, Type and
        /// SelectedDisks but never sets it, so it stays null there.
        /// </summary>
        private string _size;

        public string Size
        {
            get
            {
                return _size;
            }

            set
            {
                _size = value;
                OnPropertyChanged(nameof(Size));
            }
        }
    }
}
