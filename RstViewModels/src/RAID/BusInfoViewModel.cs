/*
 * Pairs a disk bus type with a three-state selection flag and an enabled flag, both set to false
 * at construction.
 */
using RST.Types;
using RstUtils;

namespace RstViewModels.RAID
{
    public class BusInfoViewModel : NotifyPropertyChanged
    {
        public BusInfoViewModel(DiskTypeEnum busType)
        {
            BusType = busType;
            IsSelected = false;
            IsEnabled = false;
        }

        public DiskTypeEnum BusType
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so it can hold an undecided third state besides true and false.
        /// </summary>
        public bool? IsSelected
        {
            get;
            set;
        }

        public bool IsEnabled
        {
            get;
            set;
        }
    }
}
