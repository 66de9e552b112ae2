using RST.Actions;
using RST.Errors;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace RstInterfaces.ActivityManagement
{
    /// <summary>
    /// Runs native storage calls that return a status code as a uint, and reports busy state to
    /// listeners.
    /// </summary>
    public interface IActionInvoker : IActionsStatus
    {
        IRstActions Actions { get; }

        Task InvokeAction(Func<uint> action);

        /// <summary>
        /// Try to invoke specified method. If RstErrorException is thrown, then returns false. Otherwise rethrows Exception.
        /// </summary>
        Task<bool> TryInvokeAction(Func<uint> action);
        /// <summary>
        /// Answers from the expression tree of the call, so the call itself is never run.
        /// </summary>
        bool CheckActionSupport(Expression<Action> action);
        bool CheckActionSupport(Expression action);
    }
}
