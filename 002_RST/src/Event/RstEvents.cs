namespace RST.Event
{
    /// <summary>
    /// Each member's attribute gives the bit that identifies it inside the mask for its event type.
    /// </summary>
    public enum RstEvents 
    {
        /// <summary>
        /// Controller events use consecutive single bits from 0x01 up to 0x4000000; a new
        /// controller event should take the next free bit.
        /// </summary>
        [TypeOfEvent(RstEventType.ControllerEvent, 0x01)] HotPlugDevice = 0,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x02)] HotUnplugDevice,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x04)] VolumeAdded,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x08)] VolumeRemoved,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x10)] RismVtgSerialNo,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x20)] RismVtgVolumeStatus,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x40)] RismVtgCngState,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x80)] RismVtgMigrationState,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x100)] RismVtgMapState,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x200)] RismVtgRaidLevel,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x400)] RismDtgArrayOrdinal,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x800)] RismDtgDiskState,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x1000)] RismDtgSmartEvent,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x2000)] RismNvcAcceleratedOrdinal,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x4000)] RismNvcCacheHealth,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x8000)] RismNvcCacheMode,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x10000)] RismNvcCacheOrdinal,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x20000)] Resume,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x40000)] CharloProvision,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x80000)] CharloUnprovision,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x100000)] OptaneConcatenate,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x200000)] OptaneSeparate,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x400000)] OptaneRebuildConcatenate,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x800000)] OptaneRebuildSeparate,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x1000000)] OptaneRollback,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x2000000)] OptaneSmartEvent,
        [TypeOfEvent(RstEventType.ControllerEvent, 0x4000000)] OptaneBadBlock,
        /// <summary>
        /// Custom events have their own bit space, so 0x1 here does not clash with HotPlugDevice's
        /// 0x01.
        /// </summary>
        [TypeOfEvent(RstEventType.CustomEvent, 0x1)] HsaAppDuplicateStart,
    }
}
