/*
 * Holds the fixed display data for one RAID level card: localized short and long text plus three
 * ratings on a 0 to 100 scale for performance, protection and capacity. The constructor fills
 * these once from the level, and they cannot change afterward. The selected and enabled flags are
 * left for the owning screen to toggle, and each raises a change only on a real change.
 */
using RST.Types;
using RstInterfaces.RAID;
using RstInterfaces.Utils;
using RstUtils;

namespace RstViewModels.RAID
{
    public class RAIDInfoViewModel : NotifyPropertyChanged
    {
        private readonly IResourceFetcher _resourceFetcher;
        private bool _isSelected;
        private bool _isEnabled;

        public RAIDInfoViewModel(RaidLevelEnum raidLevel, IResourceFetcher resourceFetcher)
        {
            RaidLevel = raidLevel;
            // The fetcher must be assigned before BuildRaidDescription runs, since that method
            // reads every text through it.
            _resourceFetcher = resourceFetcher;
            BuildRaidDescription(raidLevel);

            // Both flags already default to false, so these assignments raise no change
            // notification.
            IsSelected = false;
            IsEnabled = false;
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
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

        public string ShortDescription { get; private set; }

        public string LongDescription { get; private set; }

        public RaidLevelEnum RaidLevel { get; private set; }

        public int PerformanceCount { get; private set; }
        
        public int ProtectionCount { get; private set; }

        public int CapacityCount { get; private set; }

        /// <summary>
        /// Maps the level to resource texts and ratings in one switch; each case sets all five
        /// values, so nothing is left over from another level.
        /// </summary>
        private void BuildRaidDescription(RaidLevelEnum raidLevel)
        {
            switch (raidLevel)
            {
                case RaidLevelEnum.Raid0:
                    ShortDescription = _resourceFetcher.Fetch(ResourceKeys.RAID0ShortDescription);
                    LongDescription = _resourceFetcher.Fetch(ResourceKeys.RAID0LongDescription);
                    // For example, Raid0 scores 100 for performance, 0 for protection and 100 for
                    // capacity, while Raid1 scores 25, 100 and 50.
                    PerformanceCount = 100;
                    ProtectionCount = 0;
                    CapacityCount = 100;
                    break;
                case RaidLevelEnum.Raid1:
                    ShortDescription = _resourceFetcher.Fetch(ResourceKeys.RAID1ShortDescription);
                    LongDescription = _resourceFetcher.Fetch(ResourceKeys.RAID1LongDescription);
                    PerformanceCount = 25;
                    ProtectionCount = 100;
                    CapacityCount = 50;
                    break;
                case RaidLevelEnum.Raid10:
                    ShortDescription = _resourceFetcher.Fetch(ResourceKeys.RAID10ShortDescription);
                    LongDescription = _resourceFetcher.Fetch(ResourceKeys.RAID10LongDescription);
                    PerformanceCount = 75;
                    ProtectionCount = 100;
                    // These are ratings, not computed figures; none of these values is derived
                    // from disk count or size.
                    CapacityCount = 50;
                    break;
                case RaidLevelEnum.Raid5:
                    ShortDescription = _resourceFetcher.Fetch(ResourceKeys.RAID5ShortDescription);
                    LongDescription = _resourceFetcher.Fetch(ResourceKeys.RAID5LongDescription);
                    PerformanceCount = 100;
                    ProtectionCount = 100;
                    // Raid5 gets the highest capacity rating of the redundant levels here: 66,
                    // against 50 for Raid1 and Raid10.
                    CapacityCount = 66;
                    break;
                // Any other level gets the failure text for both descriptions and zero for every
                // rating, so a card can still be built for it.
                default :
                    ShortDescription = _resourceFetcher.Fetch(ResourceKeys.DetailFailed);
                    LongDescription = _resourceFetcher.Fetch(ResourceKeys.DetailFailed);
                    PerformanceCount = 0;
                    ProtectionCount = 0;
                    CapacityCount = 0;
                    break;
            }
        }
    }
}
