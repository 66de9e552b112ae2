/*
 * Runs device actions one at a time and checks whether the connected system supports an action.
 * InvokeAction claims a busy flag under a lock and runs the action on the thread pool. It turns
 * the action's uint result, or a thrown RST data error, into an ErrorCode, and raises StatusChange
 * when the flag is set and again when it is cleared. TryInvokeAction makes the same call but hands
 * any exception to the exception handler and returns false. Support is judged from the
 * ActionSignatureAttribute on the called method and the first system model the supplied delegate
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RST.Actions;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstUtils;

namespace CyteVia.ActivityManagement.Actions
{
    public class ActionsInvoker : IActionInvoker, IActionsStatus
    {
        private bool _isBusy;
        /// <summary>
        /// Guards the check-and-set of _isBusy, so two concurrent InvokeAction calls cannot both
        /// start.
        /// </summary>
        private object _lockObj;
        /// <summary>
        /// Invoked on every support check, so the answer follows the system model at that moment;
        /// only its first item is used.
        /// </summary>
        private Func<IEnumerable<ISystemInfoModel>> _systemModelFunc;
        private IExceptionRaiser<HsaExceptionBase> _exceptionRaiser;
        private IExceptionHandler _exceptionHandler;

        public ActionsInvoker(IExceptionRaiser<HsaExceptionBase> exceptionRaiser, IExceptionHandler exceptionHandler, IRstActions actions, Func<IEnumerable<ISystemInfoModel>> systemModelFunc)
        {
            _lockObj = new object();
            _exceptionHandler = exceptionHandler;
            _systemModelFunc = systemModelFunc;
            _exceptionRaiser = exceptionRaiser;
            Actions = actions;
        }

        public IRstActions Actions { get; private set; }

        public event EventHandler StatusChange;

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            private set
            {
                _isBusy = value;
            }
        }

        public bool CheckActionSupport(System.Linq.Expressions.Expression<System.Action> action)
        {
            // The lambda's body must itself be a single method call; any other body is reported as
            // unsupported.
            if (!(action.Body is System.Linq.Expressions.MethodCallExpression exp))
            {
                return false;
            }

            var reflectedAttributeCollection = exp.Method.GetCustomAttributes(false);

            var systemInfoModel = GetSystemModelInfo();

            // Only the method's first custom attribute is examined. If it is not an
            // ActionSignatureAttribute, or there is no system model, the action counts as
            // unsupported.
            if (reflectedAttributeCollection.FirstOrDefault() is ActionSignatureAttribute actionSignature && systemInfoModel != null)
            {
                return systemInfoModel.SupportedActionsSignatures.ContainsUnique(x => actionSignature.CheckSignature(x));
            }
            else
            {
                return false;
            }
        }

        public bool CheckActionSupport(System.Linq.Expressions.Expression action)
        {
            // Unlike the overload above, this one expects the call expression itself, not a lambda
            // wrapping it.
            if (!(action is System.Linq.Expressions.MethodCallExpression exp))
            {
                return false;
            }

            var reflectedAttributeCollection = exp.Method.GetCustomAttributes(false);

            var systemInfoModel = GetSystemModelInfo();

            if (reflectedAttributeCollection.FirstOrDefault() is ActionSignatureAttribute actionSignature && systemInfoModel != null)
            {
                return systemInfoModel.SupportedActionsSignatures.ContainsUnique(x => actionSignature.CheckSignature(x));
            }
            else
            {
                return false;
            }
        }

        public async Task InvokeAction(Func<uint> action)
        {
            lock (_lockObj)
            {
                // This refusal happens before the try block, so the finally below does not run for
                // this call.
                if (_isBusy)
                {
                    var exception = _exceptionRaiser.ThrowException(ErrorCode.Unknown_Error);
                    throw exception;
                }
                _isBusy = true;
            }

            StatusChange?.Invoke(this, new EventArgs());

            uint result;
            try
            {
                result = await Task.Run(action);
            }
            catch (RST.Types.RstDataExceptionBase actionInvokeException)
            {
                // RST data errors keep their own code, mapped into ErrorCode. Every other
                // exception becomes Unknown_Error. In both cases the original exception is passed
                // along to the raiser.
                var errorCode = CastResultToErrorCode(actionInvokeException.ErrorCode);
                var invalidActionException = _exceptionRaiser.ThrowException(errorCode, "", actionInvokeException);
                throw invalidActionException;
            }
            catch (Exception e)
            {
                var exception = _exceptionRaiser.ThrowException(ErrorCode.Unknown_Error, "", e);
                throw exception;
            }
            finally
            {
                // Runs after either catch as well, so the flag is cleared and StatusChange is
                // raised even when the action throws.
                ChangeBusyState(false);
            }

            // Only a run that returned normally reaches this check, and a non-Success code is
            // thrown after the invoker is already free.
            var resultCode = CastResultToErrorCode(result);
            if (resultCode != ErrorCode.Success)
            {
                throw _exceptionRaiser.ThrowException(resultCode);
            }
        }

        public async Task<bool> TryInvokeAction(Func<uint> action)
        {
            try
            {
                await InvokeAction(action);
                return true;
            }
            catch (Exception e)
            {
                // InvokeAction frees the invoker itself; a call refused as busy leaves the running
                // action's busy state alone.
                await _exceptionHandler.Handle(e);
            }
            return false;
        }

        private ErrorCode CastResultToErrorCode(uint result)
        {
            try
            {
                // Enum.ToObject does not check that the value is a named member. An unlisted
                // number still yields an ErrorCode with that value, so it counts as a failure
                // unless it equals Success.
                return (ErrorCode)Enum.ToObject(typeof(ErrorCode), result);
            }
            catch
            {
                return ErrorCode.Unknown_Error;
            }
        }

        private void ChangeBusyState(bool isBusy)
        {
            IsBusy = isBusy;
            StatusChange?.Invoke(this, new EventArgs());
        }

        private ISystemInfoModel GetSystemModelInfo()
        {
            return _systemModelFunc.Invoke().FirstOrDefault();
        }
    }
}
