/*
 * Describes one storage controller: identity, capacity limits, supported strip sizes, RAID levels
 * and features, driver version parts, remaining and Optane-needed volume slots, flags and optional
 * IDs.
 */
using System;
using System.Collections.Generic;

namespace RST.Types
{
    public interface IController
    {
        UInt32 Id { get; }
        String Name { get; }
        UInt32 ControllerScsiHost { get; }
        UInt32 TotalDisksSupported { get; }
        UInt32 TotalVolumesSupported { get; }
        UInt32 DisksPerArraySupported { get; }
        UInt32 VolumesPerArraySupported { get; }
        ControllerTypeEnum ControllerType { get; }
        /// <summary>
        /// Supported options come as HashSets, so a check such as
        /// SupportedRaidLevel.Contains(level) needs no scan.
        /// </summary>
        HashSet<StripSizeEnum> SupportedStripSize {  get; }
        HashSet<RaidLevelEnum> SupportedRaidLevel { get; }
        HashSet<ControllerFeaturesEnum> SupportedFeatures { get; }
        int MajorDriverVersion { get; }
        int MinorDriverVersion { get; }
        int HotFixDriverVersion { get; }
        int BuildDriverVersion { get; }
        UInt32 RemainingVolumeSlots { get; }
        UInt32 OptaneNeededVolumeSlots { get; }
        /// <summary>
        /// Nullable members can be empty; compare with == true or test HasValue before reading
        /// Value.
        /// </summary>
        bool? RohiEnabled { get; }
        HashSet<ControllerFlagsEnum> ControllerFlags { get; }
        bool? VmdRemapScheduled { get; }
        UInt16? VendorId { get; }
        UInt16? DeviceId { get; }
    }
}
