/*
 * Pairs an enum member with its event source and the bit that marks it in that source's vector;
 * both properties can be set after construction.
 */
using System;

namespace RST.Event
{
    public class TypeOfEventAttribute : Attribute
    {
        public TypeOfEventAttribute(RstEventType eventType, UInt64 eventMask)
        {
            EventType = eventType;
            EventMask = eventMask;
        }

        public RstEventType EventType {get; set;}
        public UInt64 EventMask {get; set;}
    }
}
