/*
 * Names controller capabilities as 64-bit flags, one bit per member, so a controller's feature
 * word can hold several at once and each is tested with a bitwise AND; for example 0x2003 holds
 * ArrayAddDisk, ArrayCreate and RaidSupport.
 */
namespace RST.Types
{
    /// <summary>
    /// Single-bit flags; values go past 32 bits, for example RaidSataDisabled at 0x100000000, so
    /// storage must be 64-bit.
    /// </summary>
    public enum ControllerFeaturesEnum : ulong
    {
        ArrayAddDisk = 0x00000001,
        ArrayCreate = 0x00000002,
        AssignStoragePool = 0x00000004,
        DedicatedSpare = 0x00000008,
        DiskMarkNormal = 0x00000010,
        DiskMarkSpare = 0x00000020,
        DiskUnlock = 0x00000040,
        GlobalSpare = 0x00000080,
        EmptyArraySupport = 0x00000100,
        LimitEsataPortSpanning = 0x00000200,
        NvsramSupport = 0x00000400,
        PortMultipler = 0x00000800,
        PassthroughCommands = 0x00001000,
        RaidSupport = 0x00002000,
        ReadPatrol = 0x00004000,
        SataCaching = 0x00008000,
        TwoTbDiskSupport = 0x00010000,
        TwoTbVolumeSupport = 0x00020000,
        VolumeCancelVerify = 0x00040000,
        VolumeCreateFromExisting = 0x00080000,
        VolumeDelete = 0x00100000,
        RaidLevelModify = 0x00200000,
        VolumeRename = 0x00400000,
        VolumeSetCachePolicy = 0x00800000,
        XorSupport = 0x01000000,
        RohiSupport = 0x02000000,
        SupportsNvc = 0x04000000,
        SupportsNgsa = 0x08000000,
        /// <summary>
        /// Labelled as an intelligent, redundant RAID 10.
        /// </summary>
        IRRT = 0x10000000, /// Intelligent RAID 10 (I/O Redundant RAID 10)
        HDRaidSubClassCodeSwitch = 0x20000000, /// RAID & AHCI/non-RAID Raid SubClass Code Switch
        VmdRemapCapable = 0x40000000,
        RaidPcieDisabled = 0x80000000,
        RaidSataDisabled = 0x100000000,
        /// <summary>
        /// All 64 bits are set, so a bitwise AND with any feature is nonzero when the mask equals
        /// this value; test for equality with it before testing single bits.
        /// </summary>
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
        CANT_CREATE_TO_SPARE_MING = 0x200000000,
        CAN_BOOT_RAID5_06_02_1020 = 0x400000000,
        CAN_BOOT_TWO_TB_ARRAY = 0x800000000,
        CAN_CREATE_SPARE_ON_HDD = 0x1000000000,
        CAN_CREATE_SPARE_ON_SSD = 0x2000000000,
        HddOneTouch = 0x4000000000,
        SsdOneTouch = 0x8000000000,
        IsOptaneAccelerationAvailable = 0x10000000000,
        LAKEMORE_SAS = 0x20000000000,
        NVMeRAIDSupport = 0x40000000000,
        SATARAIDSupport = 0x80000000000,
        PORT_ATTACHED_SUPPORTED = 0x100000000000,
        /// <summary>
        /// This is bit 45, the highest one used; a new feature would take the next free bit,
        /// 0x400000000000.
        /// </summary>
        PortLocationForHddOneTouch = 0x200000000000,
        /// <summary>
        /// These three share the values of RaidSupport, RohiSupport and HDRaidSubClassCodeSwitch,
        /// so turning such a value back into a name may give either spelling.
        /// </summary>
        Raid = RaidSupport,
        SetRebuildOnHot = RohiSupport,
        HsciSafeDeviceRemoval = HDRaidSubClassCodeSwitch,
    }
}
