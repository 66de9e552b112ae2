/*
 * Known 16-bit platform and device identifiers, and the bounds of one device ID range.
 */
namespace RstInterfaces.Utils
{
    public enum PlatformsId : ushort
    {
        TGL = 0x9A0B,
        ADL = 0x467F,
    }

    public enum DevicesId : ushort
    {
        H10 = 0x0975,
        H20 = 0x09AD,
        MMG_MIN = 0x09C0,
        MMG_MAX = 0x09FF,
    }
}
