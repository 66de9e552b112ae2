namespace RST.Types
{
    /// <summary>
    /// Explicit values start at 0; insert new types only before UnsupportedValue.
    /// </summary>
    public enum ControllerTypeEnum : ulong
    {
        ControllerTypeUnknown = 0,
        ControllerTypeAHCI = 1,
        ControllerTypeNVMe = 2,
        ControllerTypeVmd = 3,
        RaidFamily = 0x100,
        Vroc = 0x200,
        HybridSoftware = 0x400,
        IrrtHybrid = 0x800,
        SATA = ControllerTypeAHCI,
        CTRL_TYPE_RST_VMD = ControllerTypeVmd,
        CTRL_TYPE_RST_RAID = RaidFamily,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
