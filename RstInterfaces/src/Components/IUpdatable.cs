/*
 * Exposes an Updated event with plain EventArgs for change notification.
 */
using System;

namespace RstInterfaces.Components
{
    public interface IUpdatable
    {
        event EventHandler Updated;
    }

    
}
