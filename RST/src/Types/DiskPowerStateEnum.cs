/*
 * Power states are numbered 0 to 9 in declaration order. Unknown is 9 here, not 0, so a zero value
 * means PM2Standby.
 */
namespace RST.Types
{
    public enum DiskPowerStateEnum : ulong
    {
        PM2Standby = 0,
        PM2Standby_y,
        NVCachePowerModeSpindleDown,
        NVCachePowerModeSpindleUp,
        PM1Idle,
        PM1Idle_a_EPC,
        PM1Idle_b_EPC,
        PM1Idle_c_EPC,
        PM0Active,
        Unknown,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
