namespace RST.Types
{
    /// <summary>
    /// Zero is None rather than Unknown; the two names mean the same kind of thing in these enums.
    /// </summary>
    public enum ConnectionTypeEnum : ulong
    {
        None = 0,     /// Connection is unknown.
        Unsupported,  /// Connection is unsupported (possibly another vendor's connection)
        SATA,         /// SATA connection
        PCIE,         /// PCIe connection
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
