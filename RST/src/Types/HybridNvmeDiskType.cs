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
        HDD = 0x100,
        NVMe = 0x200,
        Sata = 0x400,
        HybridAAlignedNVMeSSD = 0x800,
        HybridANonAlignedNVMeSSD = 0x1000,
        Cache = Member3DXP,
        Storage = MemberQLC,
        CachingDisk = Member3DXP,
        StorageDisk = MemberQLC,
        Data = MemberQLC,
        HybridNvmeDiskCache = Member3DXP,
        HybridNvmeDiskNone = None,
        Nvme = NVMe,
    }
}
