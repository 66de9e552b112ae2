/*
 * Declares read-only views of storage entities: volumes, arrays, RAID level capabilities, physical
 * links, controllers, disks, system-wide info and cache or acceleration status. Every member is a
 * getter, so consumers can read these objects but cannot change them through these types. Entities
 * point to each other through numeric ids, handles and serial strings, never through object
 * references. Nullable members let an implementation leave a value unset, so callers must check
 * HasValue before use.
 */
using System;
using System.Collections.Generic;
namespace RST.Types
{
    /// <summary>
    /// Holds every member of IVolume except the controller, device, partition and flag details, and
    /// adds MigrationProgress, which IVolume lacks.
    /// </summary>
    public interface IVolumeVolatile
    {
        uint Id { get; }
        uint ArrayId { get; }
        string Name { get; }
        VolumeStateEnum State { get; }
        UInt64 TotalSize { get; }
        RaidLevelEnum RaidLevel { get; }
        bool IsSystemVolume { get; }
        VolumeCachePolicyEnum CachePolicy { get; }
        StripSizeEnum StripSize { get; }
        bool IsInitialized { get; }
        /// <summary>
        /// These sector sizes are nullable here and in IVolume, unlike the UInt32 sizes on
        /// IThirdPartyDisk, so code moving values between them must handle null.
        /// </summary>
        UInt32? PhysicalSectorSize { get; }
        UInt32? LogicalSectorSize { get; }
        UInt32? BadBlocks { get; }
        UInt32? MigrationProgress { get; }
        UInt32? VerifyErrors { get; }
        UInt32? VerifyBadBlocks { get; }
    }

    /// <summary>
    /// The fuller volume view; most members after BadBlocks are nullable, so each can be unset on
    /// its own.
    /// </summary>
    public interface IVolume
    {
        uint Id { get; }
        uint ArrayId { get; }
        string Name { get; }
        VolumeStateEnum State { get; }
        UInt64 TotalSize { get; }
        RaidLevelEnum RaidLevel { get; }
        bool IsSystemVolume { get; }
        VolumeCachePolicyEnum CachePolicy { get; }
        StripSizeEnum StripSize { get; }
        bool IsInitialized { get; }
        UInt32? PhysicalSectorSize { get; }
        UInt32? LogicalSectorSize { get; }
        UInt32? BadBlocks { get; }
        UInt32? ControllerId { get; }
        UInt32? ScsiTarget { get; }
        UInt32? NoOfDisks { get; }
        bool? IsExpandable { get; }
        UInt32? VerifyErrors { get; }
        UInt32? VerifyBadBlocks { get; }
        bool? IsAccelerated { get; }
        bool? IsRaidLevelSupported { get; }
        UInt32? DeviceNumber { get; }
        UInt32? DeviceType { get; }
        bool? IncursSeekPenalty { get; }
        bool? WindowsFlushingEnabled { get; }
        bool? WindowsWriteCachePolicy { get; }
        bool? HasPartition { get; }
        string CnGMasterDiskSerial { get; }
        CnGSubStateEnum? CnGSubState { get; }
        IrrtSyncSettingEnum? IrrtSyncSetting { get; }
    }

    /// <summary>
    /// Describes one array with its total, free and minimum disk sizes as UInt64 values.
    /// </summary>
    public interface IRaidArray
    {
        string Name { get; }
        UInt32 Id { get; }
        UInt32 ControllerId { get; }
        ArrayStateEnum State { get; }
        UInt64 TotalSize { get; }
        UInt64 FreeSize { get; }
        /// <summary>
        /// Despite its name, this yields a WriteCachePolicyEnum value and not a bool, so test it
        /// against enum members.
        /// </summary>
        WriteCachePolicyEnum IsWriteCacheEnabled { get; }
        UInt64 MinDiskSize { get; }
        UInt32? NumberOfDisks { get; }
        UInt32? NumberOfVolumes { get; }
    }

    /// <summary>
    /// Describes one RAID level's limits. MinDisks is always set, while MaxDisks is nullable, so a
    /// level may leave its upper bound open.
    /// </summary>
    public interface IRaidType
    {
        RaidLevelEnum RaidLevel { get; }
        UInt32 MinDisks { get; }
        UInt32? MaxDisks { get; }
        RaidSizeAlgorithmEnum SizeAlgorithm { get; }
        bool IsRedundant { get; }
        HashSet<StripSizeEnum> SupportedStripSize { get; }
        /// <summary>
        /// Both migration members are sets of target levels, so a check is a HashSet membership
        /// lookup.
        /// </summary>
        HashSet<RaidLevelEnum> SupportedMigrations { get; }
        HashSet<RaidLevelEnum> MigrAddDiskRequired { get; }
        /// <summary>
        /// The default strip sizes are Lists and not HashSets, so they keep their order and may
        /// hold repeats.
        /// </summary>
        List<StripSizeEnum> DefaultStripSizeMix { get; }
        List<StripSizeEnum> DefaultStripSizeSSD { get; }
    }

    /// <summary>
    /// The link address is split into four ints (host, controller, port, lun). The remap width and
    /// speed use the enums from RstDataInt_Controller.cs and may be null.
    /// </summary>
    public interface IPhysicalInterface
    {
        UInt32 Id { get; }
        PhySpeedEnum NegotiatedLinkSpeed { get; }
        bool IsExternal { get; }
        PhyDeviceTypeEnum DeviceType { get; }
        UInt32 DeviceId { get; }
        bool IsPopulated { get; }
        int PhyAddressHost { get; }
        int PhyAddressController { get; }
        int PhyAddressPort { get; }
        int PhyAddressLun { get; }
        PcieBusWidthEnum? RemapPcieBusWidth { get; }
        PcieBusSpeedEnum? RemapPcieBusSpeed { get; }
    }

    /// <summary>
    /// Declares exactly the same members as IPhysicalInterface but does not derive from it. An
    /// object of one type cannot be passed where the other is expected without conversion.
    /// </summary>
    public interface IThirdPartyPhysicalInterface
    {
        UInt32 Id { get; }
        PhySpeedEnum NegotiatedLinkSpeed { get; }
        bool IsExternal { get; }
        PhyDeviceTypeEnum DeviceType { get; }
        UInt32 DeviceId { get; }
        bool IsPopulated { get; }
        int PhyAddressHost { get; }
        int PhyAddressController { get; }
        int PhyAddressPort { get; }
        int PhyAddressLun { get; }
        PcieBusWidthEnum? RemapPcieBusWidth { get; }
        PcieBusSpeedEnum? RemapPcieBusSpeed { get; }
    }

    public interface IThirdPartyController
    {
        UInt32 Id { get; }
        string Name { get; }
        UInt32 ControllerScsiHost { get; }
        ControllerTypeEnum ControllerType { get; }
        HashSet<ControllerFeaturesEnum> SupportedFeatures { get; }
        /// <summary>
        /// The driver version is four separate ints, so order two versions by comparing Major,
        /// Minor, HotFix and Build in turn. For example, 1.10 is newer than 1.2 because 10 &gt; 2.
        /// </summary>
        int MajorDriverVersion { get; }
        int MinorDriverVersion { get; }
        int HotFixDriverVersion { get; }
        int BuildDriverVersion { get; }
        bool? RohiEnabled { get; }
        HashSet<ControllerFlagsEnum> ControllerFlags { get; }
        bool? VmdRemapScheduled { get; }
        UInt16? VendorId { get; }
        UInt16? DeviceId { get; }
    }

    /// <summary>
    /// IsSsd and IsSshd are separate flags next to Type, so the interface does not tie them to each
    /// other.
    /// </summary>
    public interface IThirdPartyDisk
    {
        UInt32 Id { get; }
        int DiskAddressHost { get; }
        int DiskAddressController { get; }
        int DiskAddressPort { get; }
        int DiskAddressLun { get; }
        DeviceTypeEnum DeviceType { get; }
        string SerialNumber { get; }
        DiskTypeEnum Type { get; }
        DiskStateEnum State { get; }
        DiskUsageEnum Usage { get; }
        UInt32 ControllerId { get; }
        UInt64 TotalSize { get; }
        bool IsSystemDisk { get; }
        bool IsSsd { get; }
        bool IsSshd { get; }
        string Model { get; }
        string FirmwareVersion { get; }
        UInt32 CurrentSpeed { get; }
        UInt32 PhysicalSectorSize { get; }
        UInt32 LogicalSectorSize { get; }
        String ControllerSerialNumber { get; }
        UInt16? NvmeControllerVendorId { get; }
        UInt16? NvmeControllerDeviceId { get; }
        bool? IsPasswordProtected { get; }
    }

    /// <summary>
    /// SupportedFeatures and ObsoleteFeatures share one element type, and nothing here stops a
    /// feature from being in both sets.
    /// </summary>
    public interface ISystemInfo
    {
        bool LPMStatus { get; }
        HashSet<SystemFeaturesEnum> SupportedFeatures { get; }
        string OemReservedVolumeName { get; }
        List<string> SupportedActions { get; }
        SystemStatusEnum SystemStatus { get; }
        HashSet<SystemFeaturesEnum> ObsoleteFeatures { get; }
        HashSet<PersistentEventsEnum> PersistentEvents { get; }
    }

    /// <summary>
    /// IsSupported is declared on its own, beside the four IsSupported_ flags, and this interface
    /// does not derive it from them.
    /// </summary>
    public interface IOptaneInfo
    {
        uint ControllerID { get; }
        UInt32 InitialBlockMigrationProgress { get; }
        UInt32 InitialBootOptimizationProgress { get; }
        UInt32 BlockCacheSynchProgress { get; }
        OptaneInitialDataLocationEnum InitialDataLocation { get; }
        OptaneVolumeConcatStateEnum VolumeConcatState { get; }
        OptaneOperationStatusEnum OperationStatus { get; }
        OptanePinningStatusEnum PinningStatus { get; }
        bool IsSupported { get; }
        bool IsSupported_CPU { get; }
        bool IsSupported_PCH { get; }
        bool IsSupported_OS { get; }
        bool IsSupported_Feature { get; }
        bool IsRestartRequired { get; }

        /// <summary>
        /// From here on every member is nullable, unlike the members above.
        /// </summary>
        UInt32? FastDiskHandle { get; }
        UInt32? AcceleratedDiskHandle { get; }
        bool? IsSystemVolume { get; }
        UInt32? PhysicalSectorSize { get; }
        UInt32? LogicalSectorSize { get; }
        FileCacheStateEnum? FileCacheState { get; }
        OptaneMigrationTypeEnum? MigrationType { get; }
        UInt64? FileCacheSize { get; }
    }
    /// <summary>
    /// These timestamps are plain Int64 values whose type carries no unit, so callers must use the
    /// implementation's unit.
    /// </summary>
    public interface IOptaneOptimizationInfo
    {
        Int64 LastOptimizationStart { get; }
        Int64 LastOptimizationEnd { get; }
        Int64 OptimizationStart { get; }
        bool IsMigrationInProgress { get; }
    }
    /// <summary>
    /// Keyed by ControllerScsiHost, the same member IThirdPartyController exposes, rather than by a
    /// controller Id.
    /// </summary>
    public interface IVolatileOptaneMigrationProgress
    {
        UInt32 ControllerScsiHost { get; }
        UInt32 InitialMigrationProgress { get; }
        UInt32 InitialBlockMigrationProgress { get; }
        UInt32 InitialBootOptimizationProgress { get; }
        UInt32 BlockCacheSynchProgress { get; }
    }
}
