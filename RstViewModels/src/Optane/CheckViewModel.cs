/*
 * Carries one check's failed message, suggestion and automation id; the constructor sets all three
 * once, and the private setters keep outside code from changing them.
 */
namespace RstViewModels.Optane
{
    using RstInterfaces.Optane;

    public class CheckViewModel : ICheckViewModel
    {
        public CheckViewModel(string failedMessage, string suggestion, string automationId)
        {
            FailedMessage = failedMessage;
            Suggestion = suggestion;
            AutomationId = automationId;
        }

        public string FailedMessage { get; private set; }

        public string Suggestion { get; private set; }

        public string AutomationId { get; private set; }
    }
}
