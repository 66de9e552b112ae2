namespace RST.Types
{
    /// <summary>
    /// Unknown also covers the case where no device is attached.
    /// </summary>
    public enum ConnectionIfcEnum : ulong
    {
        Unknown = 0,  /// No devices or unsupported devices attached.
        Unsupported,  /// Unsupported
        AHCI,         /// AHCI connection
        NVME,         /// NVME connection
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
