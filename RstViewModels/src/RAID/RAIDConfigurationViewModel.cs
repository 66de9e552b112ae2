using RST.Types;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.RAID;
using RstUtils;
using RstViewModels.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace RstViewModels.RAID
{
    /// <summary>
    /// Second step of the volume wizard: disks, size, strip size, cache and parity of the new
    /// volume. Next takes the configuration to the confirmation, Back returns to the type selection.
    /// </summary>
    public class RAIDConfigurationViewModel : NotifyPropertyChanged, IRAIDContext
    {
        private const string _dataTemplateResourceName = "RAIDConfigurationTemplate";

        private readonly IContextSwitcher<RAIDContextEnum, IRAIDDataModel> _contextSwitcher;
        private readonly IRAIDConfigurationModel _model;

        public RAIDConfigurationViewModel(IContextSwitcher<RAIDContextEnum, IRAIDDataModel> switcher, IRAIDDataModel config,
            Func<IRAIDDataModel, IRAIDConfigurationModel> modelCreationFunc)
        {
            switcher.ThrowOnNull(nameof(switcher));
            modelCreationFunc.ThrowOnNull(nameof(modelCreationFunc));
            _contextSwitcher = switcher;
            _model = modelCreationFunc(config);
        }

        public RAIDContextEnum Context => RAIDContextEnum.Configuration;

        public string DataTemplateResourceName => _dataTemplateResourceName;

        public IRAIDConfigurationModel Model => _model;

        public IEnumerable<IDiskModel> AvailableDisks => _model.AvailableDisks;

        /// <summary>A new list on each read, so the view shows each change of the selection.</summary>
        public IEnumerable<IDiskModel> SelectedDisks => _model.SelectedDisks.ToList();

        /// <summary>
        /// One choice list: null keeps no data, then each disk whose data can be kept; the checked
        /// one is the model's preserved disk.
        /// </summary>
        public IEnumerable<CheckableViewModel<IDiskModel>> PreservationChoices =>
            new IDiskModel[] { null }.Concat(_model.PreservableDisks ?? Enumerable.Empty<IDiskModel>())
                .Select(x => new CheckableViewModel<IDiskModel>(x) { IsChecked = x == _model.PreservedDisk }).ToList();

        public IEnumerable<StripSizeEnum> AvailableStripSizes => _model.AvailableStripSizes;

        public string VolumeName => _model.VolumeName;

        public ulong MinVolumeSize => _model.MinVolumeSize;

        public ulong MaxVolumeSize => _model.MaxVolumeSize;

        public ulong VolumeSize
        {
            get => _model.VolumeSize;
            set => Change(() => _model.SetVolumeSize(value));
        }

        public StripSizeEnum SelectedStripSize
        {
            get => _model.SelectedStripSize;
            set => Change(() => _model.SetStripSize(value));
        }

        public bool IsWriteBackCacheChecked
        {
            get => _model.IsWriteBackCacheChecked;
            set => Change(() => _model.SetWriteBackCache(value));
        }

        public bool IsInitializationParityChecked
        {
            get => _model.IsInitializationParityChecked;
            set => Change(() => _model.SetVolumeInitialization(value));
        }

        /// <summary>The parameter is the disk to select, or to deselect when it is selected.</summary>
        public ICommand SelectDiskCommand => new RelayCommand(x => SelectDisk(x as IDiskModel), x => x is IDiskModel disk && _model.CanBeSelected(disk));

        /// <summary>The parameter is the disk whose data is kept, or null for none.</summary>
        public ICommand PreserveDiskCommand => new RelayCommand(x => Change(() => _model.SetPreservedDisk(x as IDiskModel)),
            x => x == null || (x is IDiskModel disk && _model.CanBePreserved(disk)));

        public ICommand NextCommand => new RelayCommand(() => _contextSwitcher.SwitchContext(RAIDContextEnum.Confirmation, _model.GetConfig()), _model.CanGetConfig);

        public ICommand BackCommand => new RelayCommand(() => _contextSwitcher.SwitchContext(RAIDContextEnum.Selection, _model.ResetConfig()));

        private void SelectDisk(IDiskModel disk)
        {
            if (_model.SelectedDisks.ContainsAny(x => x.Id == disk.Id))
            {
                Change(() => _model.DeselectDisk(disk));
            }
            else
            {
                Change(() => _model.SelectDisk(disk));
            }
        }

        private void Change(Action change)
        {
            change();
            OnPropertyChanged(string.Empty);
        }
    }
}
