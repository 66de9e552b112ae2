namespace RST.Event
{
    /// <summary>
    /// Backed by uint; the numeric values identify the event source, so existing ones should not be
    /// renumbered.
    /// </summary>
    public enum RstEventType : uint
    {
        Unknown = 0,         /// Event type is unknown.
        ControllerEvent = 1, /// Controller sets specific bits in the event when those bits change.
        NvmeEvent = 2,       /// NVMe controlling Agent sets specific bits in the event when those bits change.
        CustomEvent = 3,     /// Custom Event
    }
}
