/*
 * Contract for a check result shown with a failure message, a suggestion and an automation id.
 */
namespace RstInterfaces.Optane
{
    public interface ICheckViewModel
    {
        string FailedMessage { get; }

        string Suggestion { get; }

        string AutomationId { get; }
    }
}
