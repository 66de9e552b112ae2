namespace RST.Types
{
    /// <summary>
    /// Unlike the other enums, None = 0 and Unknown = 1 are separate values.
    /// </summary>
    public enum HybridNvmeDiskType : long
    {
        None = 0,
        Unknown = 1, // Device Information not available.
        Member3DXP = 2,   // Disk is a 3dXpoint Disk
        MemberQLC = 3,    // Disk is a QLC Disk
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = long.MaxValue,
    }
}
