/*
 * Wraps a compiled uint-to-uint delegate as an action on a disk model; invoking it passes the
 * disk's Id through the invoker and returns the invoker's bool result.
 */
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstUtils;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CyteVia.ActivityManagement.Actions
{
    public class ClearDiskMetadataAction : BaseAction<IDiskModel>
    {
        Func<uint, uint> _action;

        public ClearDiskMetadataAction(IActionInvoker invoker, Expression<Func<uint, uint>> actionExpression)
            : base(invoker, actionExpression.Body)
        {
            // Compiled once here so each invocation reuses the same delegate.
            _action = actionExpression.Compile();
        }

        protected override async Task<bool> InvokeAsyncCore(IDiskModel args)
        {
            // The && chain short-circuits, so if either check fails the invoker is never called
            // and false is returned.
            return args.IsNotNull() && _action.IsNotNull() 
                && await _invoker.TryInvokeAction(() => _action(args.Id));
        }
    }
}
