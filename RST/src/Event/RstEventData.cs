using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RST.Event
{
    /// <summary>
    /// Decodes the event vectors of one event type: a member is present when its attribute names
    /// this type and its mask bit is set in any vector.
    /// </summary>
    public class RstEventData : IRstEventData
    {
        private static readonly List<(RstEvents Event, TypeOfEventAttribute Attribute)> _table =
            typeof(RstEvents).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(x => ((RstEvents)x.GetValue(null), x.GetCustomAttribute<TypeOfEventAttribute>()))
                .Where(x => x.Item2 != null).ToList();

        public RstEventData(IEnumerable<ulong> vectors, RstEventType type)
        {
            var vector = vectors.Aggregate(0UL, (all, x) => all | x);
            EventType = type;
            CurrentEvents = _table.Where(x => x.Attribute.EventType == type && (vector & x.Attribute.EventMask) != 0)
                .Select(x => x.Event).ToList();
        }

        public bool IsAnyEvent => CurrentEvents.Any();
        public IEnumerable<RstEvents> CurrentEvents { get; }
        public RstEventType EventType { get; }
    }
}
