/*
 * Validate runs the pinning manager's status check and stores the outcome in fields that HasError
 * and ErrorMessage report until the next call; the error code of a failure becomes both the stored
 * message and the returned errors.
 */
namespace CyteVia.Verifiers
{
    using System.Collections.Generic;
    using System.Linq;
    using RstInterfaces.ActivityManagement;
    using RstInterfaces.Exceptions;
    using RstInterfaces.Verifiers;
    using RstUtils;

    /// <summary>
    /// A pinning-status check that throws an HsaExceptionBase marks pinning as unavailable; any
    /// other exception type propagates to the caller.
    /// </summary>
    public class PinningAvaliableVerifier : IVerifier
    {
        private bool _hasError;
        private string _errorMessage;
        private IPinningActions _pinningManager;
        private IExceptionHandler _exceptionHandler;

        public PinningAvaliableVerifier(IPinningActions pinningManager, IExceptionHandler exceptionHandler)
        {
            _exceptionHandler = exceptionHandler;
            _pinningManager = pinningManager;
        }

        /// <summary>
        /// Reads false before Validate has first run, because the field starts at its default.
        /// </summary>
        public bool HasError => _hasError;

        public string ErrorMessage => _errorMessage;

        public bool Validate(out IEnumerable<ErrorCode> errors)
        {
            // Set before the check, so the success path returns an empty sequence rather than
            // null.
            errors = Enumerable.Empty<ErrorCode>();

            try
            {
                _pinningManager.CheckPinningStatus();
                _hasError = false;
                _errorMessage = null;
                return true;
            }
            catch (HsaExceptionBase e)
            {
                // A later successful Validate clears the error state.
                _hasError = true;
                _errorMessage = _exceptionHandler.GetErrorMessage(e.ErrorCode);
                errors = e.ErrorCode.ForSingle();
                return false;
            }
        }
    }
}
