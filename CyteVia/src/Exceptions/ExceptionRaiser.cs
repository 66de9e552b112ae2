/*
 * Builds HsaExceptionBase instances through three factories supplied at construction, one for each
 * input shape: explicit fields, a COMException, or an RstDataExceptionBase. The ThrowException
 * methods only return the built exception, and throwing it is left to the caller.
 */
using RstInterfaces.Exceptions;
using System;
using System.Runtime.InteropServices;

namespace CyteVia.Exceptions
{
    public class ExceptionRaiser : IExceptionRaiser<HsaExceptionBase>
    {
        private Func<ErrorCode, string, Exception, bool, HsaExceptionBase> _exceptionFuncAllParams;

        private Func<COMException, HsaExceptionBase> _exceptionFuncForCom;

        private Func<RST.Types.RstDataExceptionBase, HsaExceptionBase> _exceptionFuncForRstDataExc;

        public ExceptionRaiser(Func<ErrorCode, string, Exception, bool, HsaExceptionBase> exceptionFuncAllParams,
                               Func<COMException, HsaExceptionBase> exceptionFuncForCom,
                               Func<RST.Types.RstDataExceptionBase, HsaExceptionBase> exceptionFuncForRstDataExc)

        {
            // The delegates are stored as given and invoked on every call.
            _exceptionFuncAllParams = exceptionFuncAllParams;
            _exceptionFuncForCom = exceptionFuncForCom;
            _exceptionFuncForRstDataExc = exceptionFuncForRstDataExc;
        }

        /// <summary>
        /// The defaults give a non-critical Unknown exception with an empty message and no inner
        /// exception.
        /// </summary>
        public HsaExceptionBase ThrowException(ErrorCode errorCode = ErrorCode.Unknown, string message = "", Exception innerException = null, bool isCritical = false)
        {
            return _exceptionFuncAllParams.Invoke(errorCode, message, innerException, isCritical);
        }

        public HsaExceptionBase ThrowException(COMException comException)
        {
            return _exceptionFuncForCom.Invoke(comException);
        }

        public HsaExceptionBase ThrowException(RST.Types.RstDataExceptionBase rstDataException)
        {
            return _exceptionFuncForRstDataExc.Invoke(rstDataException);
        }
    }
}
