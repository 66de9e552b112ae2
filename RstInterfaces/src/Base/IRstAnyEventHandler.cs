/*
 * Its signature matches EventHandler<IEnumerable<RstEvents>>, so it fits RstAnyEvent and
 * RstCustomEvent.
 */
using RST.Event;
using System.Collections.Generic;

namespace RstInterfaces.Base
{
    public interface IRstAnyEventHandler
    {
        void RstAnyEventHandler(object sender, IEnumerable<RstEvents> events);
    }
}
