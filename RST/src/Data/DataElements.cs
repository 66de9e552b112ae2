/*
 * Data records for the storage service's elements: controllers, disks, arrays, volumes, Optane
 * state, system information and third-party devices. Each sealed class only carries properties for
 * its element interface and has no logic of its own. Nullable properties can hold null, while
 * non-nullable ones fall back to their type's default. Set-valued properties are HashSets, so each
 * value appears at most once and order is not kept.
 */
using System;
using System.Collections.Generic;
using RST.Types;

namespace RST.Data
{
    // One record class per element interface, filled from the service's JSON record by JsonDataObject.Parse.

    public sealed class Controller : JsonDataObject, IController
    {
        /// <summary>
        /// The actions and verifiers match a controller's Id against the ControllerId held by
        /// arrays.
        /// </summary>
        public UInt32 Id { get; set; }
        public String Name { get; set; }
        public UInt32 ControllerScsiHost { get; set; }
        public UInt32 TotalDisksSupported { get; set; }
        public UInt32 TotalVolumesSupported { get; set; }
        public UInt32 DisksPerArraySupported { get; set; }
        /// <summary>
        /// A property of the same name on controller models caps volumes per array: the
        /// compatibility verifier rejects an array that already holds that many.
        /// </summary>
        public UInt32 VolumesPerArraySupported { get; set; }
        public ControllerTypeEnum ControllerType { get; set; }
        /// <summary>
        /// HashSets: a repeated value in the source collapses to one entry.
        /// </summary>
        public HashSet<StripSizeEnum> SupportedStripSize { get; set; }
        public HashSet<RaidLevelEnum> SupportedRaidLevel { get; set; }
        public HashSet<ControllerFeaturesEnum> SupportedFeatures { get; set; }
        /// <summary>
        /// The driver version is stored as four separate integers rather than one string.
        /// </summary>
        public int MajorDriverVersion { get; set; }
        public int MinorDriverVersion { get; set; }
        public int HotFixDriverVersion { get; set; }
        public int BuildDriverVersion { get; set; }
        public UInt32 RemainingVolumeSlots { get; set; }
        public UInt32 OptaneNeededVolumeSlots { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays distinct from false.
        /// </summary>
        public bool? RohiEnabled { get; set; }
        public HashSet<ControllerFlagsEnum> ControllerFlags { get; set; }
        /// <summary>
        /// Verifiers compare the model's scheduled flag with true, so null is treated like false.
        /// </summary>
        public bool? VmdRemapScheduled { get; set; }
        public UInt16? VendorId { get; set; }
        public UInt16? DeviceId { get; set; }
    }

    /// <summary>
    /// A disk record; the add-disk and create-volume actions send disk Ids as uint lists.
    /// </summary>
    public sealed class Disk : JsonDataObject, IDisk
    {
        public UInt32 Id { get; set; }
        public DiskTypeEnum Type { get; set; }
        public DeviceTypeEnum DeviceType { get; set; }
        public DiskStateEnum State { get; set; }
        public DiskUsageEnum Usage { get; set; }
        /// <summary>
        /// ArrayId and ControllerId are non-nullable here, so they always hold a number.
        /// </summary>
        public UInt32 ArrayId { get; set; }
        public UInt32 ControllerId { get; set; }
        public UInt64 TotalSize { get; set; }
        public bool IsSystemDisk { get; set; }
        public bool IsSsd { get; set; }
        public bool IsSshd { get; set; }
        public Int32 DiskAddressHost { get; set; }
        public Int32 DiskAddressController { get; set; }
        public Int32 DiskAddressPort { get; set; }
        public Int32 DiskAddressLun { get; set; }
        public String Model { get; set; }
        public String FirmwareVersion { get; set; }
        public String SerialNumber { get; set; }
        public UInt32 CurrentSpeed { get; set; }
        /// <summary>
        /// BlockSize, TotalBlocks and FreeBlocks are kept as separate UInt64 values; nothing here
        /// derives a byte size from them.
        /// </summary>
        public UInt64 BlockSize { get; set; }
        public UInt64 TotalBlocks { get; set; }
        public UInt64 FreeBlocks { get; set; }
        /// <summary>
        /// Physical and logical sector sizes are separate, because a disk can report different
        /// values, for example 4096 and 512.
        /// </summary>
        public UInt32 PhysicalSectorSize { get; set; }
        public UInt32 LogicalSectorSize { get; set; }
        public bool HasPartition { get; set; }
        public bool Smart { get; set; }
        public UInt32 NcqDepth { get; set; }
        public WriteCachePolicyEnum WriteCachePolicy { get; set; }
        public LockSecuritySettingsEnum LockSecuritySettings { get; set; }
        /// <summary>
        /// From here on most properties are nullable, so null must be handled apart from false or
        /// 0.
        /// </summary>
        public bool? IsOptaneModule { get; set; }
        public bool? DoesFirmwareNeedUpdate { get; set; }
        public bool? WindowsFlushingEnabled { get; set; }
        public bool? WindowsWriteCachePolicySetting { get; set; }
        /// <summary>
        /// WindowsFlushingEnabled_real is a separate value beside WindowsFlushingEnabled; nothing
        /// here ties the two together.
        /// </summary>
        public bool? WindowsFlushingEnabled_real { get; set; }
        public bool? IsCpuAttachedStorage { get; set; }
        public bool? IsPrebootVisible { get; set; }
        public bool? IsHmbSupported { get; set; }
        public bool? IsHmbEnabled { get; set; }
        public UInt64? HmbMemorySizeInMegaBytes { get; set; }
        public bool? HasNcqSupport { get; set; }
        public PartitionTypeEnum? PartitionType { get; set; }
        public int? NumberOfPartitions { get; set; }
        public bool? IsRrtMaster { get; set; }
        public UInt32? WindowsDeviceNumber { get; set; }
        public UInt32? WindowsDeviceType { get; set; }
        public String VendorInformation { get; set; }
        public String Description { get; set; }
        public bool? IsZpodd { get; set; }
        public DiskPowerStateEnum? PowerState { get; set; }
        /// <summary>
        /// The property has the same name as its type, which C# allows; where a use is ambiguous
        /// inside this class, the compiler resolves it.
        /// </summary>
        public HybridNvmeDiskType? HybridNvmeDiskType { get; set; }
        public String ControllerSerialNumber { get; set; }
        public bool? IsShadowMbrEnabled { get; set; }
        public UInt16? NvmeControllerVendorId { get; set; }
        public UInt16? NvmeControllerDeviceId { get; set; }
        public bool? IsPasswordProtected { get; set; }
        /// <summary>
        /// A nullable counter next to a nullable flag for the same sub-class code.
        /// </summary>
        public UInt32? HDRaidSubClassCodeSwitchCounter { get; set; }
        public bool? HDRaidSubClassCodeInRaid { get; set; }
    }

    public sealed class HybridDiskSet : JsonDataObject, IHybridDiskSet
    {
        /// <summary>
        /// DiskIdsCount is stored separately, and nothing here keeps it equal to DiskIds.Count.
        /// </summary>
        public UInt32 Id { get; set; }
        public List<UInt32> DiskIds { get; set; }
        public UInt32 DiskIdsCount { get; set; }
    }

    public sealed class OptaneDiskPair : JsonDataObject, IOptaneDiskPair
    {
        /// <summary>
        /// The slow and fast disk handles of the pair, each a plain UInt32.
        /// </summary>
        public UInt32 SlowDiskHandle { get; set; }
        public UInt32 FastDiskHandle { get; set; }
        public OptaneDiskPairStatusEnum OptaneDiskPairStatus { get; set; }
        public NgsaFileCacheModeEnum? FileCacheModeCurrent { get; set; }
        public NgsaFileCacheModeEnum? FileCacheModeRecommended { get; set; }
        /// <summary>
        /// The supported cache modes form a set, while the current and recommended modes are single
        /// nullable values.
        /// </summary>
        public HashSet<NgsaFileCacheModeEnum> FileCacheModeSupported { get; set; }
        public HashSet<OptaneDiskPairActionRequiredEnum> ActionsRequired { get; set; }
    }

    public sealed class OptaneInfo : JsonDataObject, IOptaneInfo
    {
        /// <summary>
        /// Spelled ControllerID, unlike the ControllerId of other records, so any code that matches
        /// by name must use this spelling.
        /// </summary>
        public uint ControllerID { get; set; }
        public UInt32 InitialBlockMigrationProgress { get; set; }
        public UInt32 InitialBootOptimizationProgress { get; set; }
        public UInt32 BlockCacheSynchProgress { get; set; }
        public OptaneInitialDataLocationEnum InitialDataLocation { get; set; }
        public OptaneVolumeConcatStateEnum VolumeConcatState { get; set; }
        public OptaneOperationStatusEnum OperationStatus { get; set; }
        public OptanePinningStatusEnum PinningStatus { get; set; }
        /// <summary>
        /// IsSupported sits beside the CPU, PCH, OS and Feature flags; nothing here computes it
        /// from them.
        /// </summary>
        public bool IsSupported { get; set; }
        public bool IsSupported_CPU { get; set; }
        public bool IsSupported_PCH { get; set; }
        public bool IsSupported_OS { get; set; }
        public bool IsSupported_Feature { get; set; }
        public bool IsRestartRequired { get; set; }
        /// <summary>
        /// Nullable handles, so the absence of a fast or accelerated disk can be represented.
        /// </summary>
        public UInt32? FastDiskHandle { get; set; }
        public UInt32? AcceleratedDiskHandle { get; set; }
        public bool? IsSystemVolume { get; set; }
        public UInt32? PhysicalSectorSize { get; set; }
        public UInt32? LogicalSectorSize { get; set; }
        public FileCacheStateEnum? FileCacheState { get; set; }
        public OptaneMigrationTypeEnum? MigrationType { get; set; }
        public UInt64? FileCacheSize { get; set; }
    }

    public sealed class RaidType : JsonDataObject, IRaidType
    {
        /// <summary>
        /// One record per RAID level.
        /// </summary>
        public RaidLevelEnum RaidLevel { get; set; }
        public UInt32 MinDisks { get; set; }
        /// <summary>
        /// MinDisks is always present, but MaxDisks may be null, so an upper bound is optional
        /// here.
        /// </summary>
        public UInt32? MaxDisks { get; set; }
        public RaidSizeAlgorithmEnum SizeAlgorithm { get; set; }
        public bool IsRedundant { get; set; }
        public HashSet<StripSizeEnum> SupportedStripSize { get; set; }
        /// <summary>
        /// Sets of target levels; the migration verifier asks the controller model for its
        /// supported migrations from a given level.
        /// </summary>
        public HashSet<RaidLevelEnum> SupportedMigrations { get; set; }
        public HashSet<RaidLevelEnum> MigrAddDiskRequired { get; set; }
        /// <summary>
        /// Lists, unlike the other sets, so they keep their order and may repeat a strip size.
        /// </summary>
        public List<StripSizeEnum> DefaultStripSizeMix { get; set; }
        public List<StripSizeEnum> DefaultStripSizeSSD { get; set; }
    }

    public sealed class Volume : JsonDataObject, IVolume
    {
        public uint Id { get; set; }
        /// <summary>
        /// Verifiers look a volume's array up by matching ArrayId against array Ids.
        /// </summary>
        public uint ArrayId { get; set; }
        /// <summary>
        /// The create actions confirm success by finding a volume with this Name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The rebuild verifier accepts only volumes whose State is Degraded.
        /// </summary>
        public VolumeStateEnum State { get; set; }
        public UInt64 TotalSize { get; set; }
        public RaidLevelEnum RaidLevel { get; set; }
        public bool IsSystemVolume { get; set; }
        public VolumeCachePolicyEnum CachePolicy { get; set; }
        public StripSizeEnum StripSize { get; set; }
        public bool IsInitialized { get; set; }
        public UInt32? PhysicalSectorSize { get; set; }
        public UInt32? LogicalSectorSize { get; set; }
        public UInt32? BadBlocks { get; set; }
        /// <summary>
        /// ControllerId is nullable on volumes, unlike on disks and arrays.
        /// </summary>
        public UInt32? ControllerId { get; set; }
        public UInt32? ScsiTarget { get; set; }
        public UInt32? NoOfDisks { get; set; }
        public bool? IsExpandable { get; set; }
        public UInt32? VerifyErrors { get; set; }
        public UInt32? VerifyBadBlocks { get; set; }
        public bool? IsAccelerated { get; set; }
        public bool? IsRaidLevelSupported { get; set; }
        public UInt32? DeviceNumber { get; set; }
        public UInt32? DeviceType { get; set; }
        public bool? IncursSeekPenalty { get; set; }
        public bool? WindowsFlushingEnabled { get; set; }
        public bool? WindowsWriteCachePolicy { get; set; }
        public bool? HasPartition { get; set; }
        public string CnGMasterDiskSerial { get; set; }
        public CnGSubStateEnum? CnGSubState { get; set; }
        public IrrtSyncSettingEnum? IrrtSyncSetting { get; set; }
    }

    /// <summary>
    /// An array record; its ControllerId ties it to a Controller by Id.
    /// </summary>
    public sealed class RaidArray : JsonDataObject, IRaidArray
    {
        public string Name { get; set; }
        public UInt32 Id { get; set; }
        public UInt32 ControllerId { get; set; }
        public ArrayStateEnum State { get; set; }
        public UInt64 TotalSize { get; set; }
        /// <summary>
        /// The compatibility verifier refuses to add a volume when an array model's FreeSize is 0.
        /// </summary>
        public UInt64 FreeSize { get; set; }
        public WriteCachePolicyEnum IsWriteCacheEnabled { get; set; }
        public UInt64 MinDiskSize { get; set; }
        /// <summary>
        /// Nullable counts stored on their own; nothing here derives them from other data.
        /// </summary>
        public UInt32? NumberOfDisks { get; set; }
        public UInt32? NumberOfVolumes { get; set; }
    }

    public sealed class PhysicalInterface : JsonDataObject, IPhysicalInterface
    {
        public UInt32 Id { get; set; }
        public PhySpeedEnum NegotiatedLinkSpeed { get; set; }
        public bool IsExternal { get; set; }
        public PhyDeviceTypeEnum DeviceType { get; set; }
        public UInt32 DeviceId { get; set; }
        public bool IsPopulated { get; set; }
        public int PhyAddressHost { get; set; }
        public int PhyAddressController { get; set; }
        public int PhyAddressPort { get; set; }
        public int PhyAddressLun { get; set; }
        /// <summary>
        /// The PCIe width and speed after a remap are nullable and can be absent.
        /// </summary>
        public PcieBusWidthEnum? RemapPcieBusWidth { get; set; }
        public PcieBusSpeedEnum? RemapPcieBusSpeed { get; set; }
    }

    public sealed class SystemInfo : JsonDataObject, ISystemInfo
    {
        public bool LPMStatus { get; set; }
        public HashSet<SystemFeaturesEnum> SupportedFeatures { get; set; }
        public string OemReservedVolumeName { get; set; }
        /// <summary>
        /// Supported actions are plain strings, unlike the enum sets used elsewhere.
        /// </summary>
        public List<string> SupportedActions { get; set; }
        public SystemStatusEnum SystemStatus { get; set; }
        public HashSet<SystemFeaturesEnum> ObsoleteFeatures { get; set; }
        /// <summary>
        /// The same PersistentEventsEnum type is the argument of the ResetPersistentEvents action.
        /// </summary>
        public HashSet<PersistentEventsEnum> PersistentEvents { get; set; }
    }

    /// <summary>
    /// Shares Controller's identity, driver and flag properties, but has no capacity counts or
    /// strip size and RAID level sets.
    /// </summary>
    public sealed class ThirdPartyController : JsonDataObject, IThirdPartyController
    {
        public UInt32 Id { get; set; }
        public string Name { get; set; }
        public UInt32 ControllerScsiHost { get; set; }
        public ControllerTypeEnum ControllerType { get; set; }
        public HashSet<ControllerFeaturesEnum> SupportedFeatures { get; set; }
        public int MajorDriverVersion { get; set; }
        public int MinorDriverVersion { get; set; }
        public int HotFixDriverVersion { get; set; }
        public int BuildDriverVersion { get; set; }
        public bool? RohiEnabled { get; set; }
        public HashSet<ControllerFlagsEnum> ControllerFlags { get; set; }
        /// <summary>
        /// The scheduled-remap check also looks at third-party controller models, so a true here
        /// can satisfy it.
        /// </summary>
        public bool? VmdRemapScheduled { get; set; }
        public UInt16? VendorId { get; set; }
        public UInt16? DeviceId { get; set; }
    }

    /// <summary>
    /// Carries a subset of Disk's properties, with no ArrayId and no block counts.
    /// </summary>
    public sealed class ThirdPartyDisk : JsonDataObject, IThirdPartyDisk
    {
        public UInt32 Id { get; set; }
        public int DiskAddressHost { get; set; }
        public int DiskAddressController { get; set; }
        public int DiskAddressPort { get; set; }
        public int DiskAddressLun { get; set; }
        public DeviceTypeEnum DeviceType { get; set; }
        public string SerialNumber { get; set; }
        public DiskTypeEnum Type { get; set; }
        public DiskStateEnum State { get; set; }
        public DiskUsageEnum Usage { get; set; }
        public UInt32 ControllerId { get; set; }
        public UInt64 TotalSize { get; set; }
        public bool IsSystemDisk { get; set; }
        public bool IsSsd { get; set; }
        public bool IsSshd { get; set; }
        public string Model { get; set; }
        public string FirmwareVersion { get; set; }
        public UInt32 CurrentSpeed { get; set; }
        public UInt32 PhysicalSectorSize { get; set; }
        public UInt32 LogicalSectorSize { get; set; }
        public String ControllerSerialNumber { get; set; }
        public UInt16? NvmeControllerVendorId { get; set; }
        public UInt16? NvmeControllerDeviceId { get; set; }
        public bool? IsPasswordProtected { get; set; }
    }

    /// <summary>
    /// Has the same properties as PhysicalInterface but is a separate type.
    /// </summary>
    public sealed class ThirdPartyPhysicalInterface : JsonDataObject, IThirdPartyPhysicalInterface
    {
        public UInt32 Id { get; set; }
        public PhySpeedEnum NegotiatedLinkSpeed { get; set; }
        public bool IsExternal { get; set; }
        public PhyDeviceTypeEnum DeviceType { get; set; }
        public UInt32 DeviceId { get; set; }
        public bool IsPopulated { get; set; }
        public int PhyAddressHost { get; set; }
        public int PhyAddressController { get; set; }
        public int PhyAddressPort { get; set; }
        public int PhyAddressLun { get; set; }
        public PcieBusWidthEnum? RemapPcieBusWidth { get; set; }
        public PcieBusSpeedEnum? RemapPcieBusSpeed { get; set; }
    }

    public sealed class OptaneOptimizationInfo : JsonDataObject, IOptaneOptimizationInfo
    {
        /// <summary>
        /// Three signed 64-bit values for optimization start and end; no unit is stated here.
        /// </summary>
        public Int64 LastOptimizationStart { get; set; }
        public Int64 LastOptimizationEnd { get; set; }
        public Int64 OptimizationStart { get; set; }
        public bool IsMigrationInProgress { get; set; }
    }

    /// <summary>
    /// Repeats the first thirteen properties of Volume and adds MigrationProgress.
    /// </summary>
    public sealed class VolumeVolatile : JsonDataObject, IVolumeVolatile
    {
        public uint Id { get; set; }
        public uint ArrayId { get; set; }
        public string Name { get; set; }
        public VolumeStateEnum State { get; set; }
        public UInt64 TotalSize { get; set; }
        public RaidLevelEnum RaidLevel { get; set; }
        public bool IsSystemVolume { get; set; }
        public VolumeCachePolicyEnum CachePolicy { get; set; }
        public StripSizeEnum StripSize { get; set; }
        public bool IsInitialized { get; set; }
        public UInt32? PhysicalSectorSize { get; set; }
        public UInt32? LogicalSectorSize { get; set; }
        public UInt32? BadBlocks { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays distinct from a progress of 0.
        /// </summary>
        public UInt32? MigrationProgress { get; set; }
        public UInt32? VerifyErrors { get; set; }
        public UInt32? VerifyBadBlocks { get; set; }
    }

    public sealed class VolatileOptaneMigrationProgress : JsonDataObject, IVolatileOptaneMigrationProgress
    {
        /// <summary>
        /// Keyed by ControllerScsiHost, which Controller also carries, rather than by a controller
        /// Id.
        /// </summary>
        public UInt32 ControllerScsiHost { get; set; }
        public UInt32 InitialMigrationProgress { get; set; }
        public UInt32 InitialBlockMigrationProgress { get; set; }
        public UInt32 InitialBootOptimizationProgress { get; set; }
        public UInt32 BlockCacheSynchProgress { get; set; }
    }
}
