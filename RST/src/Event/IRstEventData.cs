/*
 * Describes one event notification: whether any event is set, which ones, and their source type.
 */
using System.Collections.Generic;

namespace RST.Event
{
    public interface IRstEventData
    {
        bool IsAnyEvent { get; }
        IEnumerable<RstEvents> CurrentEvents { get; }
        RstEventType EventType { get; }
    }
}
