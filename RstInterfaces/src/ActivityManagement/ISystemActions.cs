/*
 * System actions: setting LPM from a bool and resetting one persistent event.
 */
using RST.Types;

namespace RstInterfaces.ActivityManagement
{
    public interface ISystemActions
    {
        IAction<bool> SetLPMAction { get; }
        IAction<PersistentEventsEnum> ResetPersistentEventAction { get; }
    }
}
