/*
 * Wraps a content value with bindable checked, enabled and visible flags. Each setter raises a
 * property-change notification only when the value actually changes. IsChecked is nullable so that
 * a third, indeterminate state can be shown.
 */
using RstUtils;
using System;

namespace RstViewModels.Common
{
    public class CheckableViewModel<T> : NotifyPropertyChanged
    {
        private bool? _isChecked;
        private bool _isEnabled;
        private bool _isVisible;
        private T _content;

        public CheckableViewModel(T content)
        {
            Content = content;
            // New items start visible, with IsChecked null and IsEnabled false, since those fields
            // keep their defaults.
            _isVisible = true;
        }

        public T Content
        {
            get { return _content; }
            set
            {
                // When the current content is null, the assignment always happens and notifies,
                // even if the new value is also null. Otherwise Equals decides, so setting an
                // equal value is ignored.
                if (_content == null || !_content.Equals(value))
                {
                    _content = value;
                    OnPropertyChanged("Content");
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
                // This is a lifted comparison: null versus false counts as a change, so moving
                // from null to false raises IsChecked.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }
    }
}
