/*
 * Root view model that holds each page's view model and the state shared across the main window.
 * All child view models arrive through the constructor and are exposed as read-only properties.
 * The constructor decides once whether the information window opens at start-up. It then puts the
 * manage page into its default context and selects it. Text flow direction is recomputed from the
 * language string on every read.
 */
using RstInterfaces.About;
using RstInterfaces.Application;
using RstInterfaces.Base;
using RstInterfaces.Informations;
using RstInterfaces.Main;
using RstInterfaces.Manage;
using RstInterfaces.Optane;
using RstInterfaces.Pinning;
using RstInterfaces.Performance;
using RstInterfaces.RAID;
using RstInterfaces.Settings;
using RstInterfaces.Utils;
using RstUtils;

namespace RstViewModels.Main
{
    public class MainViewModel : NotifyPropertyChanged, IMainViewModel, IMainContextSwitcher
    {
        /// <summary>
        /// The language identifier. Only its first two characters are used, to choose the flow
        /// direction.
        /// </summary>
        string _language;
        IMainModel _mainModel;
        bool _isInfoOpened;

        public MainViewModel(
            string language, 
            IOptaneMainViewModel optaneMainViewModel, 
            IAboutViewModel aboutViewModel, 
            IManageViewModel managePageViewModel,
            IRAIDViewModel raidViewModel,
            IMainModel mainModel, 
            IPinningAppViewModel pinningAppViewModel,
            IPinningFilesAndFoldersViewModel filePinningViewModel,
            IPerformanceViewModel performanceViewModel,
            ISettingsViewModel settingsViewModel,
            IInformationViewModel informationViewModel,
            IApplicationSettings applicationSettings)
        {
            _language = language;
            ManageViewModel = managePageViewModel;
            _mainModel = mainModel;
            OptaneMainViewModel = optaneMainViewModel;
            AboutViewModel = aboutViewModel;
            RAIDViewModel = raidViewModel;
            PinningAppViewModel = pinningAppViewModel;
            PinningFilesAndFoldersViewModel = filePinningViewModel;
            PerformanceViewModel = performanceViewModel;
            SettingsViewModel = settingsViewModel;
            InformationViewModel = informationViewModel;

            // The information window opens only when at least one note survived the filtering and
            // the stored setting still allows the window. After this, the flag changes only
            // through IsInformationViewOpened.
            _isInfoOpened = informationViewModel.NumberOfNotes != 0 && applicationSettings.CheckIsInfoWindowEnabled();

            // Must run after ManageViewModel is assigned, because the None case calls into it.
            SwitchMainContext(MainContextEnum.None);
        }

        public IManageViewModel ManageViewModel
        {
            get;
        }

        public IRAIDViewModel RAIDViewModel
        {
            get;
        }

        public IOptaneMainViewModel OptaneMainViewModel
        {
            get;
        }

        public IAboutViewModel AboutViewModel
        {
            get;
        }

        public IPinningAppViewModel PinningAppViewModel
        {
            get;
        }

        public IPerformanceViewModel PerformanceViewModel
        {
            get;
        }

        public ISettingsViewModel SettingsViewModel
        {
            get;
        }

        public IMainModel MainModel => _mainModel;
        public IPinningFilesAndFoldersViewModel PinningFilesAndFoldersViewModel
        {
            get;
        }

        public FlowUiDirection FlowDirection
        {
            get
            {
                // Computed on every access rather than stored. The language never changes after
                // construction, so the result is stable.
                return SetFlowDirection();
            }
        }

        public bool IsInformationViewOpened
        {
            get
            {
                return _isInfoOpened;
            }
            set
            {
                // Notifies only on an actual change, so writing the same value again does not
                // refresh the binding.
                if(_isInfoOpened != value)
                {
                    _isInfoOpened = value;
                    OnPropertyChanged(nameof(IsInformationViewOpened));
                }
            }
        }
        public IInformationViewModel InformationViewModel
        {
            get;
            private set;
        }

        private FlowUiDirection SetFlowDirection()
        {
            // Matches on the two-letter prefix only. For example, "ar-SA" gives right-to-left and
            // "en-US" gives left-to-right.
            if (_language.Substring(0, 2) == "ar" || _language.Substring(0, 2) == "he")
            {
                return FlowUiDirection.RightToLeft;
            }

            return FlowUiDirection.LeftToRight;
        }

        public void SwitchMainContext(MainContextEnum context)
        {
            // Only None has behaviour here. Any other context value passes through without effect.
            if (context == MainContextEnum.None)
            {
                ManageViewModel.SetDefaultContext();
                ManageViewModel.IsSelected = true;
            }
        }
    }
}
