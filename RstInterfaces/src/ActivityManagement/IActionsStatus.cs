/*
 * Gives an action group a busy flag and a StatusChange event.
 */
using System;

namespace RstInterfaces.ActivityManagement
{
    public interface IActionsStatus
    {
        event EventHandler StatusChange;
        bool IsBusy { get; }
    }
}
