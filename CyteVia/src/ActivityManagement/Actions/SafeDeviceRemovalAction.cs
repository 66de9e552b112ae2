/*
 * Runs a uint-to-uint action on a disk's Id through the invoker, refreshes data, then looks the
 * disk up again by Id. The call counts as successful only when the disk still exists and its
 * in-RAID flag is false. The constructor compiles the expression for running and passes only its
 * body to the base class.
 */
using Autofac;
using Autofac.Core;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstUtils;
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CyteVia.ActivityManagement.Actions {
  public class SafeDeviceRemovalAction : BaseAction<IDiskModel> {
    private Func<uint, uint> _action;
    private Func<System.Collections.Generic.IEnumerable<IDiskModel>> _diskModelsFunc;
    private IEventAsyncAwaiter _eventAwaiter;

    public SafeDeviceRemovalAction(IActionInvoker invoker, Expression<Func<uint, uint>> actionExpression, Func<System.Collections.Generic.IEnumerable<IDiskModel>> diskModelsFunc, IEventAsyncAwaiter eventAwaiter, IRefreshAction refreshAction)
      : base(invoker, actionExpression.Body, refreshAction, eventAwaiter) {
      _eventAwaiter = eventAwaiter;
      _diskModelsFunc = diskModelsFunc;
      _action = actionExpression.Compile();
      _eventAwaiter.ThrowOnNull(nameof(_eventAwaiter));
      _diskModelsFunc.ThrowOnNull(nameof(_diskModelsFunc));
      _action.ThrowOnNull(nameof(_action));
    }

    protected override async Task<bool> InvokeAsyncCore(IDiskModel args) {
      if (args.IsNotNull()) {
        // The action gets only the disk's Id. If the invoker reports failure, this skips the
        // refresh and returns false.
        if (await _invoker.TryInvokeAction(() => _action.Invoke(args.Id))) {
          await RefreshData();
          (var diskModel, bool diskModelExists) = _diskModelsFunc.Invoke().TrySingleOrDefault(x => x.Id == args.Id);
          // A missing disk or a null in-RAID flag yields false. A flag of false yields true.
          return (diskModelExists && diskModel.HDRaidSubClassCodeInRaid.HasValue) ? !diskModel.HDRaidSubClassCodeInRaid.Value : false;
        }
      }

      return false;
    }
  }
}
