using RST.Event;
using RstInterfaces.ActivityManagement;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// An action with an argument. Support is read from the driver call in the action body; the
    /// call itself runs in InvokeAsyncCore.
    /// </summary>
    public abstract class BaseAction<T> : IAction<T>
    {
        protected readonly IActionInvoker _invoker;
        private readonly Expression _actionBody;
        private readonly IRefreshAction _refreshAction;
        private readonly IEventAsyncAwaiter _eventAwaiter;

        protected BaseAction(IActionInvoker invoker, Expression actionBody, IRefreshAction refreshAction = null, IEventAsyncAwaiter eventAwaiter = null)
        {
            _invoker = invoker ?? throw new ArgumentNullException(nameof(invoker));
            _actionBody = actionBody;
            _refreshAction = refreshAction;
            _eventAwaiter = eventAwaiter;
        }

        public virtual bool IsSupported => _invoker.CheckActionSupport(_actionBody);

        public Task<bool> InvokeAsync(T args) => InvokeAsyncCore(args);

        protected abstract Task<bool> InvokeAsyncCore(T args);

        /// <summary>
        /// Refreshes the models through the given refresh action, else the one of the constructor;
        /// true when there is none to run.
        /// </summary>
        protected async Task<bool> RefreshData(IRefreshAction refreshAction = null)
        {
            var refresh = refreshAction ?? _refreshAction;
            return refresh == null || await refresh.TryRefreshData();
        }

        /// <summary>
        /// Waits for the event, after which the models are already refreshed; without an awaiter,
        /// or when the event does not come, the models are refreshed here.
        /// </summary>
        protected async Task AwaitOnEvent(RstEvents rstEvent, IRefreshAction refreshAction = null)
        {
            if (_eventAwaiter == null || !await _eventAwaiter.WaitOnEvent(rstEvent))
            {
                await RefreshData(refreshAction);
            }
        }
    }

    /// <summary>
    /// An action without an argument that runs its driver call.
    /// </summary>
    public class BaseAction : IAction
    {
        protected readonly IActionInvoker _invoker;
        private readonly Expression<Func<uint>> _actionExpression;
        private readonly Func<uint> _action;

        public BaseAction(IActionInvoker invoker, Expression<Func<uint>> actionExpression)
        {
            _invoker = invoker ?? throw new ArgumentNullException(nameof(invoker));
            _actionExpression = actionExpression;
            _action = actionExpression.Compile();
        }

        public virtual bool IsSupported => _invoker.CheckActionSupport(_actionExpression.Body);

        public Task<bool> InvokeAsync() => InvokeAsyncCore();

        protected virtual Task<bool> InvokeAsyncCore() => _invoker.TryInvokeAction(_action);
    }

    /// <summary>
    /// A group of actions that share one invoker; it is busy while the invoker is.
    /// </summary>
    public abstract class BaseActions : IActionsStatus
    {
        protected IActionInvoker _actionInvoker;

        protected BaseActions(IActionInvoker actionInvoker)
        {
            _actionInvoker = actionInvoker ?? throw new ArgumentNullException(nameof(actionInvoker));
            _actionInvoker.StatusChange += (sender, args) => StatusChange?.Invoke(this, args);
        }

        public event EventHandler StatusChange;

        public bool IsBusy => _actionInvoker.IsBusy;
    }
}
