namespace RstViewModels.Optane
{
    using RstInterfaces.Base;
    using RstInterfaces.Optane;
    using RstInterfaces.Optane.Models;
    using RstUtils;

    public abstract class AbstractTabViewModel : NotifyPropertyChanged
    {
        private bool _isSelected;
        private AlertLevels _alertLevel;

        protected AbstractTabViewModel()
        {
        }

        public abstract string Title { get; }

        /// <summary>
        /// Value indicating the level of alert to show when this tab is active
        /// </summary>
        public AlertLevels AlertLevel
        {
            get => _alertLevel;
            set
            {
                _alertLevel = value;
                OnPropertyChanged(nameof(AlertLevel));
                // ShowAlertIcon is derived from AlertLevel, so it has to be raised here too or
                // bound icons keep showing the old state.
                OnPropertyChanged(nameof(ShowAlertIcon));
            }
        }

        /// <summary>
        /// Property indicating whether or not to show the alert icon for this tab.
        /// </summary>
        public virtual bool ShowAlertIcon
        {
            // Any level other than None shows the icon, so a tab with an alert keeps its icon
            // whether or not it is selected.
            get => AlertLevel != AlertLevels.None;
            // The setter does nothing; the value always comes from AlertLevel.
            protected set { } // No implementation on purpose
        }

        /// <summary>
        /// Identifies if the tab is selected
        /// </summary>
        public virtual bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
