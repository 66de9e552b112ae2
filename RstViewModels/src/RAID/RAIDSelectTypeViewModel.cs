/*
 * Drives the screen for choosing a bus type, a RAID level and a volume name, all kept on a
 * selection model built from the incoming configuration. The constructor builds the four level
 * cards and the bus cards, enables each from the model's support answers, and then picks initial
 * choices that are enabled. A bus change writes the bus to the model, recomputes which levels are
 * enabled and moves the level selection if it became disabled; a level click writes the level to
 * the model. Next is allowed once a bus is checked, a level is selected and the name verifier has
 * no error, and it then hands the updated configuration to the context switcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Autofac.Features.AttributeFilters;
using RST.Types;
using RstInterfaces.Base;
using RstInterfaces.RAID;
using RstInterfaces.Utils;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using RstViewModels.Common;

namespace RstViewModels.RAID
{
    public class RAIDSelectTypeViewModel : NotifyPropertyChanged, IRAIDContext
    {
        private const string _dataTemplateResourceName = "RAIDSelectTypeTemplate";

        private bool _isSelectedRaidInfoVisible;
        private IContextSwitcher<RAIDContextEnum, IRAIDDataModel> _contextSwitcher;
        private IVerifier<string> _nameVerifier;
        private IRAIDSelectionModel _selectionModel;
        private RAIDInfoViewModel _selectedRaidInfo;
        private IResourceFetcher _resourceFetcher;

        public RAIDSelectTypeViewModel(IContextSwitcher<RAIDContextEnum, IRAIDDataModel> switcher, IRAIDDataModel config,
            Func<IRAIDDataModel, IRAIDSelectionModel> modelCreationFunc, [KeyFilter(VerifiersEnum.NotEmpty)] IVerifier<string> nameVerifier,
            IResourceFetcher resourceFetcher)
        {
            // The volume name, bus and level are stored on this model rather than in fields here.
            _selectionModel = modelCreationFunc(config);
            _nameVerifier = nameVerifier;
            _isSelectedRaidInfoVisible = false;
            _contextSwitcher = switcher;
            _resourceFetcher = resourceFetcher;
            // The fetcher must be set before the cards are built. Levels must exist before buses,
            // because the bus setup may call BusSelectedChange, which reads AvailableRaids and
            // SelectedRaidInfo.
            InitRaidLevels();
            InitBusTypes();
            VolumeName = _selectionModel.VolumeName;
        }

        public RAIDContextEnum Context
        {
            get
            {
                return RAIDContextEnum.SelectRAIDType;
            }
        }

        public string DataTemplateResourceName
        {
            get { return _dataTemplateResourceName; }
        }
        
        public string VolumeName
        {
            get
            {
                return _selectionModel.VolumeName;
            }
            set
            {
                if (_selectionModel.VolumeName != value)
                {
                    _selectionModel.VolumeName = value;
                    // CanNext checks the verifier's error state, so raising a NextCommand change
                    // makes the view fetch a new command and re-evaluate it.
                    _nameVerifier.Validate(_selectionModel.VolumeName);
                    OnPropertyChanged(nameof(NextCommand));
                    OnPropertyChanged(nameof(VolumeName));
                }
            }
        }

        public bool IsSelectedRaidInfoVisible
        {
            get
            {
                return _isSelectedRaidInfoVisible;
            }
            set
            {
                if (_isSelectedRaidInfoVisible != value)
                {
                    _isSelectedRaidInfoVisible = value;
                    OnPropertyChanged(nameof(IsSelectedRaidInfoVisible));
                }
            }
        }

        public ICommand NextCommand
        {
            get
            {
                // A new command instance is returned on every read.
                return new RelayCommand(Next, CanNext);
            }
        }

        public ICommand RaidSelectedCommand
        {
            get
            {
                // Expects the clicked RAIDInfoViewModel as its parameter; RaidSelectedChanged
                // reads its RaidLevel directly.
                return new RelayCommand(x => RaidSelectedChanged(x as RAIDInfoViewModel));
            }
        }

        public ICommand BusSelectedCommand
        {
            get
            {
                return new RelayCommand(x => BusSelectedChange(x as CheckableViewModel<DiskTypeEnum>));
            }
        }

        public IVerifier<string> NameVerifier
        {
            get
            {
                return _nameVerifier;
            }
        }

        public List<CheckableViewModel<DiskTypeEnum>> BusTypes { get; private set; }

        public List<RAIDInfoViewModel> AvailableRaids { get; private set; }

        public RAIDInfoViewModel SelectedRaidInfo
        {
            get
            {
                return _selectedRaidInfo;
            }
            set
            {
                if (_selectedRaidInfo != value)
                {
                    _selectedRaidInfo = value;
                    // The details panel is shown exactly when a level is selected.
                    IsSelectedRaidInfoVisible = _selectedRaidInfo == null ? false : true;
                    OnPropertyChanged(nameof(SelectedRaidInfo));
                }
            }
        }

        private void OnControllerUpdate(object sender, EventArgs e)
        {
            _contextSwitcher.SetDefaultContext();
        }

        private void InitRaidLevels()
        {
            var raidSupport = _selectionModel.SupportedRaidLevels;

            // The card order decides which level counts as the first enabled one when a fallback
            // is needed: Raid0, then Raid1, Raid10 and Raid5.
            AvailableRaids = 
                new List<RAIDInfoViewModel>()
                {
                    new RAIDInfoViewModel(RaidLevelEnum.Raid0, _resourceFetcher),
                    new RAIDInfoViewModel(RaidLevelEnum.Raid1, _resourceFetcher),
                    new RAIDInfoViewModel(RaidLevelEnum.Raid10, _resourceFetcher),
                    new RAIDInfoViewModel(RaidLevelEnum.Raid5, _resourceFetcher)
                };

            // Support must be set before choosing the initial level, which takes enabled cards only.
            SetRaidSupport(raidSupport);
            SetInitialRaidLevel();
        }

        private void InitBusTypes()
        {
            var availableBuses = _selectionModel.AvailableBuses;

            BusTypes = new List<CheckableViewModel<DiskTypeEnum>>();
            foreach (var bus in availableBuses)
            {
                // A card is made for every bus the model lists, but only the buses it supports are
                // enabled.
                BusTypes.Add(new CheckableViewModel<DiskTypeEnum>(bus) { IsEnabled = _selectionModel.IsBusSupported(bus) });
            }
            SetInitialBusTypeValue(_selectionModel.BusType);
        }

        private void SetRaidSupport(IEnumerable<RaidLevelEnum> supportedRaids)
        {
            foreach (var raid in AvailableRaids)
            {
                // A level is enabled only if it is in the supported list and also allowed by
                // IsRaidEnable. Every card is set either way, so a level that lost support is
                // disabled again.
                if (supportedRaids.Contains(raid.RaidLevel) && _selectionModel.IsRaidEnable(raid.RaidLevel))
                {
                    raid.IsEnabled = true;
                }
                else
                {
                    raid.IsEnabled = false;
                }
            }
        }

        private void SetInitialRaidLevel()
        {
            // The model's current level is kept only if its card is enabled; otherwise nothing is
            // selected here and the details panel stays hidden.
            SelectedRaidInfo = AvailableRaids.Where(x => x.RaidLevel == _selectionModel.SelectedRaidLevel && x.IsEnabled).FirstOrDefault();
            if (SelectedRaidInfo != null)
            {
                SelectedRaidInfo.IsSelected = true;
            }
        }

        private void SetInitialBusTypeValue(DiskTypeEnum busType)
        {
            // Example: buses A and B are listed and the model holds A, but only B is supported, so
            // B is checked and the model is switched to B. If no bus is enabled, nothing is
            // checked and Next stays unavailable.
            var firstEnableBus = BusTypes.Where(x => x.IsEnabled).FirstOrDefault();
            var matchedEnabledBusType = BusTypes.Where(x => x.Content == busType && x.IsEnabled).FirstOrDefault();

            if (matchedEnabledBusType != null)
            {
                matchedEnabledBusType.IsChecked = true;
            }
            else if (firstEnableBus != null)
            {
                firstEnableBus.IsChecked = true;
                // The model and the level cards follow the bus checked instead.
                BusSelectedChange(firstEnableBus);
            }
        }

        private void BusSelectedChange(CheckableViewModel<DiskTypeEnum> busType)
        {
            // The bus is written before SupportedRaidLevels is read again, so support is
            // recomputed after the change.
            _selectionModel.BusType = busType.Content;
            SetRaidSupport(_selectionModel.SupportedRaidLevels);

            var firstEnabledRaid = AvailableRaids.Where(x => x.IsEnabled).FirstOrDefault();
            // Example: Raid5 is selected, the new bus disables it and Raid0 stays enabled, so
            // Raid5 is unmarked and Raid0 becomes selected. With no enabled level, the selection
            // becomes null.
            if (SelectedRaidInfo != null && !SelectedRaidInfo.IsEnabled)
            {
                SelectedRaidInfo.IsSelected = false;
                SelectedRaidInfo = firstEnabledRaid;
            }
            else if (SelectedRaidInfo == null)
            {
                SelectedRaidInfo = firstEnabledRaid;
            }
            if (SelectedRaidInfo != null)
            {
                SelectedRaidInfo.IsSelected = true;
            }
            // The model's level is cleared to null when no level is enabled.
            _selectionModel.SelectedRaidLevel = SelectedRaidInfo?.RaidLevel;
            // An empty property name tells bindings that all properties changed, which also
            // refreshes NextCommand.
            OnPropertyChanged(string.Empty);
        }

        private void RaidSelectedChanged(RAIDInfoViewModel raidInfo)
        {
            SelectedRaidInfo = raidInfo;
            _selectionModel.SelectedRaidLevel = SelectedRaidInfo.RaidLevel;
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Each of the three conditions must hold, so either an unchecked bus list or a missing
        /// level card blocks Next.
        /// </summary>
        private bool CanNext()
        {
            var busTypeSelected = BusTypes.Any(x => x.IsChecked == true);
            var raidTypeSelected = SelectedRaidInfo != null;
            return busTypeSelected && raidTypeSelected && NameVerifier.HasError == false;
        }

        private void Next()
        {
            // Relies on CanNext having ensured that a bus is checked.
            DiskTypeEnum selectedBus = BusTypes.Where(x => x.IsChecked == true).FirstOrDefault().Content;
            _selectionModel.BusType = selectedBus;
            // The disk management step receives this updated configuration.
            var config = _selectionModel.UpdateConfig();
            _contextSwitcher.SwitchContext(RAIDContextEnum.ManageAvailableDisks, config);
        }
    }
}
