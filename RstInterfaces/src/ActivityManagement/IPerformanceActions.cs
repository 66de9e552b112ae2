/*
 * Declares a contract exposing a single boolean-valued action, SetLPMAction.
 */
namespace RstInterfaces.ActivityManagement
{
    public interface IPerformanceActions
    {
        IAction<bool> SetLPMAction { get; }
    }
}
