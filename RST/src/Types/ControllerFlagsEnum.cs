/*
 * Controller flag bits, with RAID as 0x8 and AHCI as 0x4; AHCI_Mode_Enabled is an alias of the
 * AHCI bit.
 */
namespace RST.Types
{
    public enum ControllerFlagsEnum : ulong
    {
        ControlerInRaid = 0x00000008,
        ControlerInAhci = 0x00000004,
        Unknown = 0,
        [Localization("UNSUPPORTED_VALUE")] UnsupportedValue = ulong.MaxValue,
        AHCI_Mode_Enabled = ControlerInAhci,
    }
}
