/*
 * Extends the base disk view model with a check state, an enabled flag and a one-line label for a
 * disk that can be picked as a RAID member. Update rebuilds that label and copies the size into
 * ConfigurationName each time the base refresh runs, and every setter raises a change only when
 * the value actually differs.
 */
using System;
using RstInterfaces.Components;
using RstInterfaces.RAID;
using RstInterfaces.Utils;

namespace RstViewModels.RAID
{
    public class RAIDDiskViewModel : Components.DiskViewModel
    {
        private bool _isEnabled;
        /// <summary>
        /// Nullable so a bound check box can show an indeterminate state; it starts as false, not
        /// null.
        /// </summary>
        private bool?  _isChecked;
        private string _checkerName;

        public RAIDDiskViewModel(IDiskModel model, IResourceFetcher resourceFetcher)
            : base(model, resourceFetcher)
        {
            _isChecked = false;
            _isEnabled = true;
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(nameof(IsEnabled));
                }
            }
        }
        
        public bool? IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }
        
        public string CheckerName
        {
            get
            {
                return _checkerName;
            }
            set
            {
                if (_checkerName != value)
                {
                    _checkerName = value;
                    OnPropertyChanged(nameof(CheckerName));
                }
            }
        }
        
        /// <summary>
        /// Exposes the disk model that the base class holds, unchanged.
        /// </summary>
        public IDiskModel GetDiskModel()
        {
            return _model;
        }

        protected override void Update()
        {
            // The base refresh runs first, so the label is built only after it has run.
            base.Update();
            var name = "";
            // The label reads type, disk word, address, then the size in brackets, for example
            // "<type> <disk> <address> (<size>) " with a trailing space; a system disk then adds
            // "(<system text>)" after it.
            name += _resourceFetcher.GetEnumString(_model.Type) + " " + _resourceFetcher.Fetch(ResourceKeys.Disk) + " ";
            name += DiskAddressString;
            name += " (";
            name += Size;
            name += ") ";
            // Only an exact true appends the system suffix.
            if (_model.IsSystemDisk == true)
            {
                name += "(";
                name += SystemText;
                name += ")";
            }
            CheckerName = name;
            ConfigurationName = Size;
        }
    }
}
