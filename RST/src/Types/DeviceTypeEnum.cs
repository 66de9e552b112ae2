/*
 * Device kinds counting from 0, with VROC at 0x100; HardDrive and OpticalDrive are aliases of Disk
 * and NonDiskStorage.
 */
namespace RST.Types
{
    public enum DeviceTypeEnum : ulong
    {
        Unknown = 0,
        Disk,
        NonDiskStorage,
        NonStorage,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
        [Localization("VROC")] VROC = 0x100,
        HardDrive = Disk,
        OpticalDrive = NonDiskStorage,
    }
}
