using System;
using RstHsaMwRpcClientInterface;

namespace RST.Types
{
    /// <summary>
    /// Contravariant in T, so a parser for a base data type can be used where one for a derived
    /// type is expected.
    /// </summary>
    public interface IRstDataType<in T>
    {
        void Parse(T data);
    }

    /// <summary>
    /// Each state is its own bit and values run past 32 bits, hence the UInt64 base; an array may
    /// report several states ORed together.
    /// </summary>
    public enum ArrayStateEnum : UInt64
    {
        /**
         * Constant, representing state not known.
         */
        ArrayStateUnknown = 0x0,

        /**
         * Array is in a normal state.
         */
        ArrayStateNormal = 0x1,

        /**
         * All volumes are Uninitialized.
         */
        ArrayStateUninitialized = 0x2,

        /**
         * One or more disks acting as a volume are missing.
         */
        ArrayStateDegraded = 0x4,

        /**
         * Array is rebuilding onto one or more disks.
         */
        ArrayStateRebuilding = 0x8,

        /**
         * Array is verifying.
         */
        ArrayStateVerifying = 0x10,

        /**
         * Array is verifying with parity error fix.
         */
        ArrayStateVerifyingAndFix = 0x20,

        /**
         * Array has failed.
         */
        ArrayStateFailed = 0x40,

        /**
         * Array is initializing.
         */
        ArrayStateInitializing = 0x80,

        /**
         * Array is migrating from RAID 0 to RAID 5.
         */
        ArrayStateMigrating = 0x100,

        /**
         * Array is doing general RAID migration - not R0->R5.
         */
        ArrayStateGeneralMigration = 0x200,

        /**
         * Array is locked and data cannot be read.
        */
        ArrayStateLocked = 0x400,

        /**
         * Array cannot report table state using RAID extent map.
         */
        ArrayStateUnknownMapState = 0x800,

        /**
         * Recovery volume is present, array in a normal state.
         */
        ArrayStateManualNormal = 0x1000,

        /**
         * Volume does not contain a recovery volume and is in normal state.
         */
        ArrayStateManualRecoveryNotPresent = 0x2000,

        /**
         *  Volume device is marked as failed with failure bits set.
         */
        ArrayStateManualRecoveryFailed = 0x4000,

        /**
         * Master volume is syncing to recovery volume.
         */
        ArrayStateManualSyncing = 0x8000,

        /**
         * Volume has recovery volume but there are no backup operations available.
         */
        ArrayStateManualNoBackup = 0x10000,

        /**
         * Recovery volume created but removed in normal state without data to backup.
         */
        ArrayStateManualRecoveryNotPresentNoBackup = 0x20000,

        /**
         *  Recovery volume is mounted to OS.
         */
        ArrayStateManualRecoveryMounted = 0x40000,

        /**
         * Recovery volume has been mounted to OS while recovery operation being performed.
         */
        ArrayStateManualRecoveryInUse = 0x80000,

        /**
         *  Both Master volume and Recovery volume are failed.
         */
        ArrayStateManualRecoveryInUseMasterNotPresent = 0x100000,

        /**
         * Master volume is fail and corresponding recovery is mounted to OS.
         */
        ArrayStateManualRecoveryInUseMasterFailed = 0x200000,

        /**
         * Recovery volume has been mounted and Master volume doesn't exist and no backup operation is being performed.
         */
        ArrayStateManualRecoveryInUseNoBackup = 0x400000,

        /**
         *  Master and recovery volume are not present.
         */
        ArrayStateManualRecoveryInUseMasterNotPresentNoBackup = 0x800000,

        /**
         * Master volume is mounted to the operating system - read only
         */
        ArrayStateManualRecoveryInUseMasterMounted = 0x1000000,

        /**
         * Master volume(s) syncing to recovery volume - recovery volume becomes master.
         */
        ArrayStateManualReverseSyncing = 0x2000000,

        /**
         * Recovery services are in performance power saving mode. Syncing is suspended and will continue in ReverseSyncing when out of this mode.
         */
        ArrayStateDCPowerSave = 0x4000000,
        /**
         * Recovery volume is present, array in a normal state.
         */
        ArrayStateRecoveryNotPresent = 0x8000000,

        /**
         * Volume device is marked as failed with failure bits set.
         */
        ArrayStateRecoveryFailed = 0x10000000,

        /**
         * Recovery volume has been mounted to OS while recovery operation being performed.
         */
        ArrayStateRecoveryInUse = 0x20000000,

        /**
         * Master volume is syncing to recovery volume.
         */
        ArrayStateSyncing = 0x40000000,

        /**
         * Recovery services were in performance power saving mode. Syncing was paused and will continue in Syncing state when out of this mode.
         */
        ArrayStateSyncPausedDCPowerSave = 0x80000000,

                
        /**
         * Volume does not contain a recovery volume and is in normal state.
         */
        ArrayStateRecoveryNotPresentNoBackup = 0x100000000,

        /**
         * Master volume is not available and recovery volume has been mounted to the operating system.
         */
        ArrayStateRecoveryInUseMasterNotPresent = 0x200000000,

        /**
         * Recovery volume has been mounted to OS while recovery operation being performed, but master volume is failed.
         */
        ArrayStateRecoveryInUseMasterFailed = 0x400000000,

        /**
         * Master volume(s) syncing to recovery volume - recovery volume becomes master.
         */
        ArrayStateReverseSyncing = 0x800000000,

        /**
         * Recovery services are in performance power saving mode. Syncing is suspended and will continue in ReverseSyncing when out of this mode.
         */
        ArrayStateRecoveryInUseDCPowerSave = 0x1000000000,

        /**
         * Recovery volume has been mounted and Master volume doesn't exist and no backup operation is being performed.
         */
        ArrayStateRecoveryInUseMasterNotPresentNoBackup = 0x2000000000,
        /// <summary>
        /// Sentinel for codes this enum does not know; it has all bits set, so it must not be
        /// tested as a flag.
        /// </summary>
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// Flag bits that may be combined; CnG_Invalid is zero and so cannot be tested with HasFlag.
    /// </summary>
    public enum CnGSubStateEnum : UInt64
    {
        CnG_Invalid = 0,
        CnG_Normal = 1,
        CnG_Degraded = 2,
        CnG_Suspended = 4,
        CnG_FailedRequest = 8,
        CnG_FailedMaster = 16,
        CnG_FailedRamDisk = 32,
        CnG_FailedSsd = 64,
        CnG_PowerSaving = 128,
        CnG_Syncing = 256,
        CnG_SyncingAfterIn = 512,
        CnG_SyncingAfterOut = 1024,
        CnG_SsdDegraded = 2048,
        CnG_VolatileDegraded = 4096,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// One bit per feature; controllers report a set of these rather than a single value.
    /// </summary>
    public enum ControllerFeaturesEnum : UInt64
    {
        /**
         * Constant, representing controller supports Recovery.
         */
        RSTRecovery = 0x1,

        /**
         * Constant, representing controller supports Block-Level Caching.
         */
        RSTBlockCache = 0x2,

        /**
         * Constant, representing controller supports Atmptp.
         */
        RSTAtmptp = 0x4,

        /**
         * Constant, representing controller supports igdBypass.
         */
        RSTiGDBypass = 0x8,

        /**
         * Constant, representing controller supports Beep.
         */
        Beep = 0x10,

        /**
         * Constant, representing controller supports Start Degraded.
         */
        StartDegraded = 0x20,

        /**
         * Constant, representing controller supports Cluster RAID 5.
         */
        ClusterRAID5 = 0x40,

        /**
         * Constant, representing controller supports Subset RAID 0.
         */
        SubsetRAID0 = 0x80,

        /**
         * Constant, representing controller supports VROC.
         */
        VROC = 0x100,

        /**
         * Constant, representing controller supports NGSA.
         */
        NextGenStorage = 0x200,

        /**
         * Constant, representing controller supports Start Charging.
         */
        StartCharging = 0x400,

        /**
         * Constant, representing controller supports VMware.
         */
        VMware = 0x800,

        /**
         * Constant, representing controller supports Tape Backup.
         */
        TapeBackup = 0x1000,

        /**
         * Constant, representing controller supports VMD.
         */
        VMD = 0x2000,

        /**
         * Constant, representing controller supports Speed Up Rebuild.
         */
        SpeedUpRebuild = 0x4000,

        /**
         * Constant, representing controller supports NVMeReadyToRemove.
         */
        NVMeReadyToRemove = 0x8000,

        /**
         * Constant, representing controller supports SPDK for VMD drivers.
         */
        SPDK = 0x10000,

        /**
         * Constant, representing controller supports NVMe over PCIe with VMD.
         */
        NVMePCIe = 0x20000,

        /**
         * Constant, representing controller supports NVMe over Tunneled Physical Function (G3 RAID controllers).
         */
        NVMePf = 0x40000,

        /**
         * Constant, representing controller supports Live Patry Degraded.
         */
        LivePartyDegraded = 0x80000,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// Unknown sits at bit 31, well away from the defined types, so new types can take the bits in
    /// between.
    /// </summary>
    public enum ControllerTypeEnum : UInt64
    {
        /**
         * Constant, representing AHCI controller type.
         */
        AHCI = 0x1,

        /**
         * Constant, representing ESB controller type.
         */
        ESB = 0x2,

        /**
         * Constant, representing RAID controller type.
         */
        RAID = 0x4,

        /**
         * Constant, representing SCU controller type.
         */
        SCU = 0x8,

        /**
         * Constant, representing Virtffio controller type.
         */
        Virtffio = 0x10,

        /**
         * Constant, representing VRAID controller type.
         */
        VRAID = 0x20,

        /**
         * Constant, representing NVMe controller type.
         */
        NVMe = 0x40,

        /**
         * Constant, representing fake SATA VMD 2-1-4 Controller Type.
         */
        fakeSataVMD214 = 0x80,

        /**
         * Constant, representing Unknown controller type.
         */
        Unknown = 0x80000000,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// No value uses bit 0.
    /// </summary>
    public enum ControllerFlagsEnum : UInt64
    {
        /**
         * Constant, representing the virtual management controller type.
         */
        VirtualMgmtController = 0x2,

        /**
         * Constant, representing the SATA VMD 2-1-4.
         */
        SataVMD214 = 0x4,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// fakeSataVMD214 fills the low 32 bits, overlapping every other value here, so it must be
    /// compared for equality rather than tested as a flag.
    /// </summary>
    public enum DeviceTypeEnum : UInt64
    {
        /**
         * Constant, representing device type not known.
         */
        DeviceTypeUnknown = 0x0,

        /**
         * Constant, representing SATA device.
         */
        SATA = 0x1,

        /**
         * Constant, representing NVME device.
         */
        NVMe = 0x2,

        /**
         * Constant, representing MRAID devive general.
         */
        MRAID = 0x4,

        /**
         * Constant, representing Virtffio device type.
         */
        Virtffio = 0x8,

        /**
         * Constant, representing VROC device.
         */
        VROC = 0x10,

        /**
         * Constant, representing VRAID device.
         */
        VRAID = 0x20,

        /**
         * Constant, representing RAID controller type.
         */
        RAID = 0x40,

        /**
         *  Constant, representing VROC Pass-thru driver
         */
        NVMeVroc = 0x80,

        /**
         * Constant, representing no assigned driver
         */
        NvmeNoDriver = 0x100,

        /**
         * Constant, representing pre-Gates device.
         */
        NVMeNoVmd = 0x200,

        /**
         * Constant, representing VMD AHCI controller type.
         */
        VmdAhci = 0x400,

        /**
         * Constant, representing fake SATA VMD 2-1-4 Controller Type.
         */
        fakeSataVMD214 = 0xFFFFFFFF,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// Single-bit states; DiskStateUnknown is zero and matches any HasFlag test.
    /// </summary>
    public enum DiskStateEnum : UInt64
    {
        /**
         * Constant, representing state not known.
         */
        DiskStateUnknown = 0x0,

        /**
         * Constant, representing available state.
         */
        DiskStateAvailable = 0x1,

        /**
         *  Constant, representing volume member state.
         */
        DiskStateVolumeMember = 0x2,

        /**
         *  Constant, representing dedicated spare state.
         */
        DiskStateDedicatedSpare = 0x4,

        /**
         * Constant, representing global spare state.
         */
        DiskStateGlobalSpare = 0x8,

        /**
         * Constant, representing foreign state.
         */
        DiskStateForeign = 0x10,

        /**
         * Constant, representing member of a failed array state.
         */
        DiskStateFailedArrayMember = 0x20,

        /**
         * Constant, representing member of a locked array state.
         */
        DiskStateLockedArrayMember = 0x40,

        /**
         * Constant, representing member of an offline array state.
         */
        DiskStateOfflineArrayMember = 0x80,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// UserFailed is bit 31 and may be set on top of the transport type bits.
    /// </summary>
    public enum DiskTypeEnum : UInt64
    {
        /**
         * Constant, representing SATA disk type.
         */
        SATA = 0x1,

        /**
         * Constant, representing ATAPI disk type.
         */
        ATAPI = 0x2,

        /**
         * Constant, representing SAS disk type.
         */
        SAS = 0x4,

        /**
         * Constant representing disk is marked failed by user space app.
         */
        UserFailed = 0x80000000,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// Bit values for how a disk is used; zero means unknown, not unused.
    /// </summary>
    public enum DiskUsageEnum : UInt64
    {
        /**
         * Constant, representing unknown disk usage.
         */
        DiskUsageUnknown = 0x0,

        /**
         * Constant, representing volume member usage.
         */
        DiskUsageVolumeData = 0x1,

        /**
         * Constant, representing free disk space usage.
         */
        DiskUsageFree = 0x2,

        /**
         * Constant, representing failed disk usage.
         */
        DiskUsageFailed = 0x4,

        /**
         * Constant, representing dedicated spare disk usage.
         */
        DiskUsageDedicatedSpare = 0x8,

        /**
         *  Constant, representing global spare disk usage.
         */
        DiskUsageGlobalSpare = 0x10,

        /**
         * Constant, representing disk with legacy metadata usage.
         */
        DiskUsageRaidData = 0x20,

        /**
         * Constant, representing disk with foreign metadata usage.
         */
        DiskUsageForeign = 0x40,

        /**
         * Constant, representing disk with offline metadata usage.
         */
        DiskUsageOfflineData = 0x80,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// Bit 2 is skipped; RoleNone is a high bit rather than zero, so no role is still a set bit.
    /// </summary>
    public enum IrrtRoleEnum : UInt64
    {
        RightMaster = 1 << 0,
        SoftwareRecovery = 1 << 1,
        HardwareBackup = 1 << 3,
        /**
         * Out of association.
        */
        RoleNone = 1 << 14,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// Invalid is a set bit, not zero, unlike most enums in this file.
    /// </summary>
    public enum IrrtStateEnum : UInt64
    {
        Invalid = 1 << 0,
        /**
         * Normal state in single operation.
         */
        Normal = 1 << 1,
        /**
         * Association operation.
         */
        Migrating = 1 << 2,
        /**
         * Rebuild has not been done yet.
         */
        Degraded = 1 << 3,
        SyncingAfterIn = 1 << 4,
        /**
         * Out of association and background sync operation.
        */
        SyncingAfterOut = 1 << 5,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// ErrorCode is the value to act on; ErrorMessage is for display.
    /// </summary>
    public interface IRstDataError
    {
        /**
         * Error code indicating the failure reason.
        */
        UInt32 ErrorCode { get; }

        /**
         * Descriptive message of the error.
         */
        string ErrorMessage { get; }
    }
}
