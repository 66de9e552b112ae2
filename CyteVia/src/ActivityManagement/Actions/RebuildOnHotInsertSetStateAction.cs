/*
 * Passes a controller Id and a boolean to a compiled two-argument delegate through the invoker.
 * There is no event wait and no model is read again, so success is exactly what the invoker
 * reports.
 */
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RstUtils;

namespace CyteVia.ActivityManagement.Actions
{
    public class RebuildOnHotInsertSetStateAction : BaseAction<(IControllerModel controller, bool isChecked)>
    {
        private Func<uint, bool, uint> _action;

        public RebuildOnHotInsertSetStateAction(
            IActionInvoker invoker,
            Expression<Func<uint, bool, uint>> actionExpression) : base(invoker, actionExpression.Body)
        {
            _action = actionExpression.Compile();
        }

        /// <summary>
        /// A null controller short-circuits to false before the invoker is reached.
        /// </summary>
        protected override async Task<bool> InvokeAsyncCore((IControllerModel controller, bool isChecked) args)
            => args.controller.IsNotNull() && await _invoker.TryInvokeAction(() => _action.Invoke(args.controller.Id, args.isChecked));
    }
}
