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
        CTRL_TYPE_RST_VMD = ControllerTypeVmd,
        CTRL_TYPE_RST_RAID = 0x100,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
