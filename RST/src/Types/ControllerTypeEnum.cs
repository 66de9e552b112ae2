/*
 * Controller kinds as ulong values: small numbers for the bus kind and single high bits for the
 * families, plus aliases that share values with named members.
 */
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
        [Localization("RAID_FAMILY")] RaidFamily = 0x100,
        [Localization("VROC")] Vroc = 0x200,
        [Localization("HYBRID_SOFTWARE")] HybridSoftware = 0x400,
        [Localization("IRRT_HYBRID")] IrrtHybrid = 0x800,
        /// <summary>
        /// Aliases share a value with another member, so turning a number back into a name can give
        /// either name.
        /// </summary>
        SATA = ControllerTypeAHCI,
        CTRL_TYPE_RST_VMD = ControllerTypeVmd,
        [Localization("RAID_FAMILY")] CTRL_TYPE_RST_RAID = RaidFamily,
        /// <summary>
        /// All bits set, so it lies outside every real value.
        /// </summary>
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
