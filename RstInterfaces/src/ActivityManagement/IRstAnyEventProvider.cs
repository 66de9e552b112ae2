/*
 * Provides two events, RstAnyEvent and RstCustomEvent, each of which delivers a batch of RstEvents
 * values as an enumerable.
 */
using RST.Event;
using System;
using System.Collections.Generic;

namespace RstInterfaces.ActivityManagement
{
    public interface IRstAnyEventProvider
    {
        event EventHandler<IEnumerable<RstEvents>> RstAnyEvent;
        event EventHandler<IEnumerable<RstEvents>> RstCustomEvent;
    }
}
