namespace RstViewModels.Informations.Notes
{
    using System.Windows.Input;
    using RstInterfaces.Informations;
    using RstInterfaces.Settings;
    using RstInterfaces.Utils;
    using RstUtils;

    /// <summary>
    /// Defines the <see cref="NotificationsOffNoteViewModel" /> class.
    /// </summary>
    public class NotificationsOffNoteViewModel : NotifyPropertyChanged, INoteViewModel
    {
        private const string _dataTemplateResourceName = "NotificationsOffNoteDataTemplate";

        private readonly ISettingsOpener _settingsOpener;
        private readonly IToast _toast;
        private readonly INotesPriorities _priorities;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsOffNoteViewModel"/> class.
        /// </summary>
        /// <param name="settingsOpener">The <see cref="ISettingsOpener"/> file</param>
        /// <param name="priorities">The <see cref="INotesPriorities"/> file</param>
        public NotificationsOffNoteViewModel(ISettingsOpener settingsOpener, INotesPriorities priorities, IToast toast)
        {
            // All three dependencies are checked before any field is assigned, so a null argument
            // fails construction instead of failing later on use.
            settingsOpener.ThrowOnNull(nameof(settingsOpener));
            priorities.ThrowOnNull(nameof(priorities));
            toast.ThrowOnNull(nameof(toast));

            _settingsOpener = settingsOpener;
            _toast = toast;
            _priorities = priorities;
        }

        /// <summary>
		/// Gets displayed information priority.Smaller number means higher priority.
		/// </summary>
		public uint Priority =>
            _priorities.GetPriority<NotificationsOffNoteViewModel>();

        /// <summary>
		/// Gets a value indicating whether it should be displayed.
		/// </summary>
		public bool ShouldBeDisplayed =>
            CheckForNotificationsEnabled();

        /// <summary>
        /// Gets DataTemplate Name
        /// </summary>
		public string DataTemplateResourceName =>
            _dataTemplateResourceName;

        /// <summary>
        /// Gets the OpenNotificationsSettingsCommand
        /// </summary>
        public ICommand OpenNotificationsSettingsCommand
        {
            get
            {
               // A new command is built on each read, and its null second argument is passed as
               // given.
               return new RelayCommand(OpenNotificationsSettings,null);
            }
        }

        private void OpenNotificationsSettings()
        {
            _settingsOpener.OpenSettings();
        }

        /// <summary>
        /// Despite the name, this returns true only when toasts are disabled, which is when the
        /// note should be shown.
        /// </summary>
        private bool CheckForNotificationsEnabled()
        {
            return _toast.IsEnabled() == false;
        }
    }
}
