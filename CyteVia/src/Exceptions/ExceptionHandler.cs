/*
 * Turns exceptions into a log entry and a user notification. Handle reduces the exception to its
 * innermost cause for the log text, then picks a path by the outer exception's type.
 * HsaExceptionBase errors raise DisplayMessage when critical and send a toast otherwise.
 * RstDataExceptionBase errors are converted to an ErrorCode and toasted, and any other exception
 * is toasted as ErrorCode.Unknown. User text comes from the resource fetcher, keyed by the error
 * code's name, with the generic error text as a fallback.
 */
using NLog;
using RstInterfaces.Exceptions;
using RstInterfaces.Utils;
using RstUtils;
using System;
using System.Text;
using System.Threading.Tasks;

namespace CyteVia.Exceptions
{
    public class ExceptionHandler : IExceptionHandler
    {
        private ILogger _logger;

        private IResourceFetcher _resourceFetcher;

        /// <summary>
        /// May be null; then IsToastCapable is false and every toast is skipped, while logging
        /// still happens.
        /// </summary>
        private IToast _toast;

        /// <summary>
        /// Resource key for the product name that opens critical messages; ChangeProductName
        /// replaces it.
        /// </summary>
        private ResourceKeys _productNameKey = ResourceKeys.ProductName_ExceptionMsg;

        public ExceptionHandler(ILogger logger, IToast toast, IResourceFetcher resourceFetcher)
        {
            _logger = logger;
            _resourceFetcher = resourceFetcher;
            _toast = toast;
        }

        /// <summary>
        /// Raised with a (caption, message) pair for critical HsaExceptionBase errors; with no
        /// subscriber, such an error is only logged.
        /// </summary>
        public event EventHandler<(string, string)> DisplayMessage;

        public bool IsToastCapable => _toast.IsNotNull();

        private string NotificationsInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine(_resourceFetcher.Fetch(ResourceKeys.Notification));
                sb.AppendLine(_resourceFetcher.Fetch(ResourceKeys.MicrosoftWindowsNotificationNetwork));

                return sb.ToString();
            }
        }

        public async Task Handle(Exception exception)
        {
            // GetBaseException follows InnerException to the innermost cause, so the log describes
            // that cause while the switch below still tests the outer exception's type.
            var innerException = exception.GetBaseException();

            // HResult is printed in hex, so an HResult of -2147467259 logs as 0x80004005;
            // TargetSite may be null, which leaves the source blank.
            var logMessage = string.Format("Exception Source: {0}, HRESULT: 0x{1:X}, msg: {2}",
                  innerException.TargetSite?.DeclaringType?.FullName,
                  innerException.HResult,
                  ProcessComExceptionMessage(innerException.Message));
            
            switch (exception)
            {
                case HsaExceptionBase hsaExceptionBase:
                    {
                        await Handle(logMessage, hsaExceptionBase);
                        break;
                    }

                // This exception carries a raw unsigned code, which is logged as is and then
                // mapped to ErrorCode for the toast text.
                case RST.Types.RstDataExceptionBase rstDataExceptionBase:
                    {
                        Handle(logMessage, rstDataExceptionBase);
                        break;
                    }

                default:
                    {
                        const ErrorCode code = ErrorCode.Unknown;

                        SendToastMessage(code);
                        
                        _logger.Error($"{logMessage}, ErorCode: 0x{code:X}");
                        break;
                    }
            };
        }

        public string GetErrorMessage(ErrorCode errorCode)
        {
            // Interpolating the enum gives its member name, such as "Unknown" for
            // ErrorCode.Unknown, and that name is the resource key; a value with no named member
            // gives its digits.
            string key = $"{ errorCode}";

            var message = _resourceFetcher.Fetch(key);

            // A null or empty lookup falls back to the generic ErrorTxt resource text.
            if (!string.IsNullOrEmpty(message))
            {
                return message;
            }

            return _resourceFetcher.Fetch(ResourceKeys.ErrorTxt);
        }

        public async Task SendNotificationsOffMessage()
        {
        }

        public void ChangeProductName(ResourceKeys productNameKey)
        {
            _productNameKey = productNameKey;
        }

        private string GetWindowWarningMessage(ErrorCode errorCode)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(_resourceFetcher.Fetch(ResourceKeys.ErrorTxt));
            sb.AppendLine();
            sb.AppendLine(GetErrorMessage(errorCode));
            // The cast to uint passes the raw number to the ErrorCodeString format rather than the
            // member name.
            sb.AppendLine(string.Format(_resourceFetcher.Fetch(ResourceKeys.ErrorCodeString), (uint)errorCode));

            return sb.ToString();
        }

        private void SendToastMessage(HsaExceptionBase exception)
        {
            var errorCode = exception.ErrorCode;

            SendToastMessage(errorCode);
        }

        private void SendToastMessage(ErrorCode errorCode)
        {
            if (IsToastCapable)
            {
                // The toast title is the generic error text; the body is the specific message plus
                // the code line.
                _toast.SendError(_resourceFetcher.Fetch(ResourceKeys.ErrorTxt), GetToastErrorMessage(errorCode));
            }
        }

        private async Task SendWindowMessage(HsaExceptionBase exception)
        {
            var errorCode = exception.ErrorCode;
            string message = GetWindowFatalErrorMessage(errorCode);

            DisplayMessage?.Invoke(this, (caption: _resourceFetcher.Fetch(ResourceKeys.ErrorWindowHeaderText), message: message));
        }

        private string GetToastErrorMessage(ErrorCode errorCode)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(GetErrorMessage(errorCode));
            sb.AppendLine(string.Format(_resourceFetcher.Fetch(ResourceKeys.ErrorCodeString), (uint)errorCode));

            return sb.ToString();
        }

        private string GetWindowFatalErrorMessage(ErrorCode errorCode)
        {
            StringBuilder sb = new StringBuilder();

            // The first line joins the product name and the lowercased window header with a
            // closing period, so "Tool" and "Fatal Error" give "Tool fatal error.".
            sb.AppendLine($"{_resourceFetcher.Fetch(_productNameKey)} {_resourceFetcher.Fetch(ResourceKeys.ErrorWindowHeaderText).ToLower()}.");

            sb.AppendLine(GetErrorMessage(errorCode));
            sb.AppendLine();
            sb.AppendLine(string.Format(_resourceFetcher.Fetch(ResourceKeys.ErrorCodeString), (uint)errorCode));
            sb.AppendLine(string.Format(_resourceFetcher.Fetch(ResourceKeys.ClosingMsg), _resourceFetcher.Fetch(ResourceKeys.BlockedByUnsupportedDevice_ExceptionMsg)));

            return sb.ToString();
        }

        private string ProcessComExceptionMessage(string message)
        {
            string newMessage = message;

            // Strips one leading copy of the fixed sentence and its two CRLFs, so that prefix
            // followed by "Access is denied." leaves "Access is denied."; other messages come back
            // unchanged.
            if (message.StartsWith("The text associated with this error code could not be found.\r\n\r\n"))
            {
                newMessage = message.Remove(0, "The text associated with this error code could not be found.\r\n\r\n".Length);
            }

            return newMessage;
        }

        private void Handle(string logMessage, RST.Types.RstDataExceptionBase dataExceptionBase)
        {
            _logger.Error($"{logMessage}, ErorCode: 0x{dataExceptionBase.ErrorCode:X}");

            SendToastMessage(CastResultToErrorCode(dataExceptionBase.ErrorCode));
        }

        private async Task Handle(string logMessage, HsaExceptionBase hsaExceptionBase)
        {
            _logger.Error($"{logMessage}, ErorCode: 0x{hsaExceptionBase.ErrorCode:X}");

            // Critical errors go only to the window event, and the rest go only to a toast.
            if (hsaExceptionBase.IsCritical)
            {
                await SendWindowMessage(hsaExceptionBase);
            }
            else
            {
                SendToastMessage(hsaExceptionBase);
            }
        }

        private ErrorCode CastResultToErrorCode(uint result)
        {
            try
            {
                // Enum.ToObject does not check that the value names a member, so undefined codes
                // pass through as numeric ErrorCode values; only a conversion that throws falls
                // back to Unknown.
                return (ErrorCode)Enum.ToObject(typeof(ErrorCode), result);
            }
            catch
            {
                return ErrorCode.Unknown;
            }
        }
    }

    public static class ExceptionHandlerExtension
    {
        public static void ChangeProductName(this IExceptionHandler source, ResourceKeys productNameKey)
        {
            // Acts only when the instance is this concrete class; any other IExceptionHandler is
            // left unchanged.
            if (source is ExceptionHandler handler)
            {
                handler.ChangeProductName(productNameKey);
            }
        }
    }
}
