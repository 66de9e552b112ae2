/*
 * Names a disk's bus type with the small values 0 to 3 and its media kind with the separate values
 * 0x100 and 0x200; each later member is an alias with the same localization key as the member it
 * repeats.
 */
namespace RST.Types
{
    /// <summary>
    /// SAS has no localization key, unlike the other members.
    /// </summary>
    public enum DiskTypeEnum : ulong
    {
        [Localization("UNKNOWN")] Unknown = 0,
        [Localization("SATA")] SATA,
        [Localization("PCIE")] PCIe,
        SAS,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
        [Localization("HDD")] HDD = 0x100,
        [Localization("SSD")] SSD = 0x200,
        [Localization("PCIE")] DiskTypeNVMe = PCIe,
        [Localization("SATA")] DiskTypeSATA = SATA,
        [Localization("HDD")] Hdd = HDD,
        [Localization("SSD")] Ssd = SSD,
        [Localization("PCIE")] NVMe = PCIe,
        [Localization("PCIE")] Pcie = PCIe,
        [Localization("SATA")] Sata = SATA,
    }
}
