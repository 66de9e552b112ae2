namespace RST.Event
{
    /// <summary>
    /// The numeric values identify the event source, so existing ones should not be renumbered.
    /// Int-based, so Enum.IsDefined can test a raw event type.
    /// </summary>
    public enum RstEventType
    {
        Unknown = 0,         /// Event type is unknown.
        ControllerEvent = 1, /// Controller sets specific bits in the event when those bits change.
        NvmeEvent = 2,       /// NVMe controlling Agent sets specific bits in the event when those bits change.
        CustomEvent = 3,     /// Custom Event
        None = Unknown,
        Instance = ControllerEvent,
    }
}
