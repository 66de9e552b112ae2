/*
 * Concrete HsaExceptionBase holding an ErrorCode and a criticality flag, with constructors that
 * all chain into the first one. COM exceptions are mapped by HResult, and a fixed prefix is
 * removed from their message. RstDataExceptionBase errors are mapped by their unsigned code and
 * kept as the inner exception. Every converting constructor produces a non-critical exception.
 */
using RstInterfaces.Exceptions;
using System;
using System.Runtime.InteropServices;

namespace CyteVia.Exceptions
{

    public sealed class HsaException : HsaExceptionBase
    {
        public HsaException(ErrorCode errorCode = ErrorCode.Unknown, string message = "", Exception innerException = null, bool isCritical = false)
             : base(message, innerException)
        {
            ErrorCode = errorCode;
            IsCritical = isCritical;
        }

        public HsaException(ErrorCode errorCode, Exception exception)
            : this(errorCode, exception.Message, exception, false)
        {
            ErrorCode = errorCode;
        }

        public HsaException(COMException comException)
            : this(CastToErrorCode(comException.HResult), ProcessComExceptionMessage(comException.Message), comException, false)
        {
        }

        public HsaException(RST.Types.RstDataExceptionBase rstDataException)
            :this(CastToErrorCode(rstDataException.ErrorCode), rstDataException)
        {
        }

        public override ErrorCode ErrorCode { get; }

        /// <summary>
        /// Settable, so an exception can be marked critical after construction.
        /// </summary>
        public override bool IsCritical { get; set; }

        private static string ProcessComExceptionMessage(string message)
        {
            string newMessage = message;

            if (message.StartsWith("The text associated with this error code could not be found.\r\n\r\n"))
            {
                newMessage = message.Remove(0, "The text associated with this error code could not be found.\r\n\r\n".Length);
            }

            return newMessage;
        }

        private static ErrorCode CastToErrorCode<T>(T number)
        {
            try
            {
                // The number is boxed and converted; undefined values stay as numeric codes, and
                // only a conversion that throws gives Unknown.
                return (ErrorCode)Enum.ToObject(typeof(ErrorCode), number);
            }
            catch
            {
                return ErrorCode.Unknown;
            }
        }
    }
}
