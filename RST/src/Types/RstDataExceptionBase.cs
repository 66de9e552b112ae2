/*
 * An exception that also exposes error data through IRstDataError: an unsigned code and a message.
 */
using System;

namespace RST.Types
{
    public class RstDataExceptionBase : Exception, IRstDataError
    {
        public UInt32 ErrorCode { get; protected set; }
        public String ErrorMessage { get; protected set; }

        /// <summary>
        /// Leaves ErrorMessage null and ErrorCode at 0.
        /// </summary>
        public RstDataExceptionBase() : base() { }
        public RstDataExceptionBase(String message) : base(message) { ErrorMessage = message; }
        /// <summary>
        /// Copies the inner exception's message, and its HResult cast to UInt32; in the default
        /// unchecked context, -2147467259 becomes 2147500037.
        /// </summary>
        public RstDataExceptionBase(Exception innerException) : base(innerException.Message, innerException) { ErrorMessage = innerException.Message; ErrorCode = (UInt32)innerException.HResult; }
    }
}
