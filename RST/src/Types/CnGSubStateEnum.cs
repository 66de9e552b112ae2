/*
 * IRRT sub-states counting from Normal = 0, with UnsupportedValue set to ulong.MaxValue.
 */
namespace RST.Types
{
    public enum CnGSubStateEnum : ulong
    {
        Normal = 0,
        Syncing,
        PartnerMounted,
        InvalidPartner,
        FastSyncing,
        FastSyncLost,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
    }
}
