/*
 * Carries an IRstEventData to event handlers in a public, writable field.
 */
using System;

namespace RST.Event
{
    public class RstEventArgs : EventArgs
    {
        public IRstEventData rstEvent;

        public RstEventArgs(IRstEventData eventData)
        {
            rstEvent = eventData;
        }
    }
}
