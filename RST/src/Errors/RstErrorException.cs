using RST.Types;
using System;

namespace RST.Errors
{
    /// <summary>
    /// Error reported by the storage service: its code and message.
    /// </summary>
    public class RstErrorException : RstDataExceptionBase
    {
        public RstErrorException(Exception innerException) : base(innerException) { }

        public RstErrorException(uint errorCode, string message) : base(message) { ErrorCode = errorCode; }
    }
}
