/*
 * Contract for the RAID volume configuration step. It exposes candidate and selected disks, strip
 * sizes, volume size limits and feature flags. Callers can select or deselect disks and set the
 * preserved disk, strip size, size, write-back cache and parity initialization. GetConfig and
 * ResetConfig each return an IRAIDDataModel, and CanGetConfig is a separate check.
 */
using System.Collections.Generic;
using RST.Types;
using RstInterfaces.Components;

namespace RstInterfaces.RAID
{
    public interface IRAIDConfigurationModel
    {
        IEnumerable<IDiskModel> AvailableDisks { get; }

        IEnumerable<StripSizeEnum> AvailableStripSizes { get; }

        bool IsDataPreservationEnabled { get; }

        /// <summary>
        /// Parity initialization and write-back cache each have three flags (enable, checked and
        /// supported) and a setter that takes a nullable bool.
        /// </summary>
        bool IsInitializationParityEnable { get; }

        bool IsInitializationParityChecked { get; }

        bool IsInitializationParitySupported { get; }

        bool IsNotEnoughDisks { get; }

        bool IsStripSizeEnabled { get; }

        bool IsStripSizeSupported { get; }

        bool IsSystemDiskSelected { get; }

        bool IsMaxDisksNumberSelected { get; }

        bool IsVolumeSizeChangeEnable { get; }

        bool IsWriteBackCacheEnable { get; }

        bool IsWriteBackCacheChecked { get; }

        bool IsWriteBackCacheSupported { get; }

        /// <summary>
        /// MinVolumeSize and MaxVolumeSize are read-only bounds kept beside VolumeSize, and
        /// SetVolumeSize is the only size setter.
        /// </summary>
        ulong MaxVolumeSize { get; }

        ulong MinVolumeSize { get; }

        IEnumerable<IDiskModel> PreservableDisks { get; }

        IDiskModel PreservedDisk { get; }

        IEnumerable<IDiskModel> SelectedDisks { get; }

        RaidLevelEnum SelectedRaidLevel { get; }

        StripSizeEnum SelectedStripSize { get; }

        string VolumeName { get; }

        ulong VolumeSize { get; }

        /// <summary>
        /// CanBePreserved and CanBeSelected test one disk, paired with SetPreservedDisk and
        /// SelectDisk.
        /// </summary>
        bool CanBePreserved(IDiskModel diskModel);

        bool CanBeSelected(IDiskModel diskModel);

        bool CanGetConfig();

        void DeselectDisk(IDiskModel diskModel);

        IRAIDDataModel GetConfig();

        IRAIDDataModel ResetConfig();

        void SelectDisk(IDiskModel diskModel);

        void SetPreservedDisk(IDiskModel diskModel);

        void SetStripSize(StripSizeEnum stripSize);

        void SetVolumeSize(ulong size);

        void SetWriteBackCache(bool? state);

        void SetVolumeInitialization(bool? state);
    }
}
