/*
 * An abstract exception base: subclasses supply an ErrorCode and a settable IsCritical flag, and
 * the constructor passes the message and inner exception on to Exception.
 */
using System;

namespace RstInterfaces.Exceptions
{
    public abstract class HsaExceptionBase : Exception
    {
        public HsaExceptionBase(string message, Exception innerException)
            : base(message, innerException) { }

        public abstract ErrorCode ErrorCode { get; }
        public abstract bool IsCritical { get; set; }
    }
}
