/*
 * File cache states; zero means NoOptane, and UnsupportedValue takes ulong.MaxValue.
 */
namespace RST.Types
{
    public enum FileCacheStateEnum : ulong
    {
        NoOptane = 0,
        Operational,
        ZeroFileCache,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
