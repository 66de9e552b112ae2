/*
 * Contract for turning exceptions and error codes into user-facing messages, which are raised
 * through an event carrying two strings.
 */
using System;
using System.Threading.Tasks;
using RST.Types;

namespace RstInterfaces.Exceptions
{
    public interface IExceptionHandler
    {
        event EventHandler<(string, string)> DisplayMessage;

        string GetErrorMessage(ErrorCode errorCode);

        Task Handle(Exception exception);

        Task SendNotificationsOffMessage();
    }
}
