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
    }
}
