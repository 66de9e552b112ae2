/*
 * Array states on a ulong base. Normal through Replacing count up from 1, and UnsupportedValue
 * takes ulong.MaxValue.
 */
namespace RST.Types
{
    public enum ArrayStateEnum : ulong
    {
        Unknown = 0,
        Normal,
        Migrating,
        Rebuilding,
        Expanding,
        Contracting,
        Initializing,
        Replacing,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
