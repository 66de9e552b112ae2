/*
 * Contract for building exceptions of type T from an error code, a COM exception or a data
 * exception. Because T is covariant, a raiser of a derived exception type can be used where a
 * raiser of Exception is expected.
 */
using System;
using System.Runtime.InteropServices;
using RST.Types;

namespace RstInterfaces.Exceptions
{
    public interface IExceptionRaiser<out T> where T : Exception
    {
        /// <summary>
        /// With every argument left out, the call passes ERROR_UI_Unknown, an empty message, no
        /// inner exception and isCritical false.
        /// </summary>
        T ThrowException(
            ErrorCode errorCode = ErrorCode.ERROR_UI_Unknown,
            string message = "",
            Exception innerException = null,
            bool isCritical = false);

        T ThrowException(COMException comException);
        T ThrowException(RstDataExceptionBase rstDataException);
    }
}
