/*
 * Names the events that arrive as bits of an event vector, and ties each name to its source and
 * bit through TypeOfEventAttribute. The enum's own numeric values only identify members; the bit
 * lives in the attribute. Several members share a mask, so decoding a vector by mask can give
 * several names for one bit.
 */
namespace RST.Event
{
    /// <summary>
    /// Values are implicit after DeviceHotPlug = 0, so inserting a member in the first block
    /// renumbers every later one up to SecondInstance (27). The aliases are unaffected because they
    /// restart at 100.
    /// </summary>
    public enum RstEvents 
    {
        /// <summary>
        /// In the first block the mask equals 1 shifted left by the member's value: DeviceHotPlug
        /// is 0 with 0x01, VolumeAdded is 2 with 0x04, and BadBlockMigration is 26 with 0x4000000.
        /// </summary>
        [TypeOfEvent(RstEventType.ControllerEvent, 0x01)] DeviceHotPlug = 0,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x02)] DeviceHotUnplug,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x04)] VolumeAdded,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x08)] VolumeRemoved,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x10)] VolumeSerialNoChanged,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x20)] VolumeStatusChange,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x40)] IrrtStateChange,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x80)] VolumeAreaStateChange,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x100)] VolumeMapStateChange,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x200)] VolumeRaidLevelChanged,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x400)] DiskArrayOrdinalChanged,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x800)] DiskStateChange,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x1000)] DiskSmart,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x2000)] SrtVolumeOrdinalChanged,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x4000)] SrtHealth,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x8000)] SrtMode,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x10000)] SrtSsdCacheVolumeOrdinalChanged,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x20000)] ResumeFromS3S4,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x40000)] AdvancedTransformProvisioned,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x80000)] AdvancedTransformUnprovisioned,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x100000)] NgsaEnabled,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x200000)] NgsaDisabled,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x400000)] NgsaRebuilding,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x800000)] NgsaRebuildDone,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x1000000)] MigrationStoppedPerformRollback,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x2000000)] SmartTimerEvent,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x4000000)] BadBlockMigration,
        /// <summary>
        /// Custom events have their own bit space, so 0x1 here does not clash with DeviceHotPlug's
        /// 0x01.
        /// </summary>
        [TypeOfEvent(RstEventType.CustomEvent, 0x1)] SecondInstance,

        /// <summary>
        /// The desktop app's names: each shares the bit of the event it stands for, so a vector
        /// decodes to both names.
        /// </summary>
        [TypeOfEvent(RstEventType.ControllerEvent, 0x08)] VolumeDeleted = 100,
        /// <summary>
        /// VolumeStateChanged, UpdateVolume, VolumeUpdated and DegradedMode all share 0x20 with
        /// VolumeStatusChange, so a vector with 0x20 set maps to five names. They are separate
        /// values (101 to 104), so none of them compares equal to VolumeStatusChange.
        /// </summary>
        [TypeOfEvent(RstEventType.ControllerEvent, 0x20)] VolumeStateChanged,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x20)] UpdateVolume,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x20)] VolumeUpdated,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x20)] DegradedMode,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x80)] VolumeChgMigration,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x800)] UpdateDisk,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x1000)] SmartData,
        /// <summary>
        /// The Optane names reuse existing bits: OptaneModeChanged with NgsaEnabled, OptaneRemoved
        /// with NgsaDisabled, OptaneActionFinished with NgsaRebuildDone, OptaneCanceled with
        /// MigrationStoppedPerformRollback, OptaneSmartData with SmartTimerEvent, and OptaneFailed
        /// with BadBlockMigration.
        /// </summary>
        [TypeOfEvent(RstEventType.ControllerEvent, 0x100000)] OptaneModeChanged,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x200000)] OptaneRemoved,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x800000)] OptaneActionFinished,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x1000000)] OptaneCanceled,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x2000000)] OptaneSmartData,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x4000000)] OptaneFailed,
        /// <summary>
        /// RecoveryVolumeCreated (0x8000000) and RecoveryVolumeTakeOver (0x10000000) use bits that
        /// no member of the first block carries.
        /// </summary>
        [TypeOfEvent(RstEventType.ControllerEvent, 0x8000000)] RecoveryVolumeCreated,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x10000000)] RecoveryVolumeTakeOver,
    }
}
