/*
 * Contract for sending error and info toasts with a title and content, plus a nullable enabled
 * check.
 */
namespace RstInterfaces.Utils
{
    public interface IToast
    {
        bool? IsEnabled();

        void SendError(string title, string content);

        void SendInfo(string title, string content);
    }
}
