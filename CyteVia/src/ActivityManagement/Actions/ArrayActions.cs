/*
 * Adds disks to an existing array, or creates a volume in an array's free space, and then checks
 * that the change took effect. Each action compiles the service call from the expression it is
 * given. It starts waiting for a storage event before it invokes the call through the shared
 * invoker. When the call succeeds, it waits for that event, reads the arrays again and confirms
 * the change. ArrayActions holds the two injected actions so callers can reach them through
 * IArrayActions.
 */
using RST.Event;
using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// Exposes the two injected actions unchanged; only the invoker goes to the base class.
    /// </summary>
    public class ArrayActions : BaseActions, IArrayActions
    {
        public ArrayActions(IAction<(IArrayModel arrayModel, IEnumerable<IDiskModel> disks)> addDiskToArrayAction,
                            IAction<(IArrayModel arrayModel, RaidLevelEnum raidLevel, string volumeName)> addVolumeToArrayAction,
                            IActionInvoker actionInvoker) : base(actionInvoker)
        {
            AddDiskToArrayAction = addDiskToArrayAction;
            AddVolumeToArrayAction = addVolumeToArrayAction;
        }

        public IAction<(IArrayModel arrayModel, IEnumerable<IDiskModel> disks)> AddDiskToArrayAction { get; }

        public IAction<(IArrayModel arrayModel, RaidLevelEnum raidLevel, string volumeName)> AddVolumeToArrayAction { get; }
    }

    /// <summary>
    /// Adds disks to an array; it succeeds when the array then holds every added disk.
    /// </summary>
    public class AddDiskToArrayAction : BaseAction<(IArrayModel arrayModel, IEnumerable<IDiskModel> disks)>
    {
        /// <summary>
        /// Compiled once in the constructor; it takes the array id and the disk ids and returns the
        /// service's uint result.
        /// </summary>
        private readonly Func<uint, List<uint>, uint> _action;
        /// <summary>
        /// Called after the event, so the check reads the arrays as they are then, not the model
        /// passed in.
        /// </summary>
        private readonly Func<IEnumerable<IArrayModel>> _arrayModelsFunc;

        public AddDiskToArrayAction(IActionInvoker invoker, IEventAsyncAwaiter eventAwaiter, Func<IEnumerable<IArrayModel>> arrayModelsFunc,
            Expression<Func<uint, List<uint>, uint>> actionExpression, IRefreshAction refreshAction)
            : base(invoker, actionExpression.Body, refreshAction, eventAwaiter)
        {
            _arrayModelsFunc = arrayModelsFunc;
            // The expression's Body goes to the base class, and the compiled delegate is what
            // actually runs; both come from the same expression.
            _action = actionExpression.Compile();
        }

        protected override async Task<bool> InvokeAsyncCore((IArrayModel arrayModel, IEnumerable<IDiskModel> disks) args)
        {
            // A null array, a null disk list or an empty disk list fails without calling the
            // service.
            if (args.arrayModel.IsNull() || args.disks.IsNull() || args.disks.IsEmpty())
            {
                return false;
            }
            // The ids are taken once, so the list that is sent is the same list checked
            // afterwards.
            var diskIds = args.disks.Select(x => x.Id).ToList();
            // The wait starts before the call so that an UpdateDisk event raised while the call
            // runs is not missed.
            var eventTask = AwaitOnEvent(RstEvents.UpdateDisk);
            if (await _invoker.TryInvokeAction(() => _action(args.arrayModel.Id, diskIds)))
            {
                await eventTask;
                var (array, found) = _arrayModelsFunc().TrySingleOrDefault(x => x.Id == args.arrayModel.Id);
                // Every id that was sent must now be in the array. For example, ids [3, 5] against
                // array disks {1, 3, 5} succeed, while array disks {1, 3} fail.
                return found && diskIds.All(id => array.Disks.ContainsAny(x => x.Id == id));
            }
            // A failed invocation returns false without awaiting the event task.
            return false;
        }
    }

    /// <summary>
    /// Creates a volume in the free space of an array, with the controller's default strip size;
    /// it succeeds when the array then holds a volume of that name.
    /// </summary>
    public class AddVolumeToArrayAction : BaseAction<(IArrayModel arrayModel, RaidLevelEnum raidLevel, string volumeName)>
    {
        private readonly Func<string, ulong, uint, RaidLevelEnum, StripSizeEnum, uint> _action;
        private readonly Func<IEnumerable<IArrayModel>> _arrayModelsFunc;
        private readonly Func<IEnumerable<IControllerModel>> _controllerModelsFunc;

        public AddVolumeToArrayAction(IActionInvoker invoker, Expression<Func<string, ulong, uint, RaidLevelEnum, StripSizeEnum, uint>> actionExpression,
            IEventAsyncAwaiter eventAwaiter, Func<IEnumerable<IArrayModel>> arrayModelsFunc, Func<IEnumerable<IControllerModel>> controllerModelsFunc,
            IRefreshAction refreshAction)
            : base(invoker, actionExpression.Body, refreshAction, eventAwaiter)
        {
            _arrayModelsFunc = arrayModelsFunc;
            _controllerModelsFunc = controllerModelsFunc;
            _action = actionExpression.Compile();
        }

        protected override async Task<bool> InvokeAsyncCore((IArrayModel arrayModel, RaidLevelEnum raidLevel, string volumeName) args)
        {
            // For a null array the ?. yields null, and no controller Id equals null, so the lookup
            // finds nothing and the action fails.
            var (controller, found) = _controllerModelsFunc().TrySingleOrDefault(x => x.Id == args.arrayModel?.ControllerId);
            if (!found || args.volumeName.IsNull())
            {
                return false;
            }
            // The strip size is always the controller's default for the level and the array's
            // disks; the caller has no way to choose one.
            var stripSize = controller.GetDefaultStripSize(args.raidLevel, args.arrayModel.Disks);
            // As in the disk action, the wait begins before the call so the VolumeAdded event
            // cannot arrive unobserved.
            var eventTask = AwaitOnEvent(RstEvents.VolumeAdded);
            // Size 0 takes all the free space of the array.
            if (await _invoker.TryInvokeAction(() => _action(args.volumeName, 0, args.arrayModel.Id, args.raidLevel, stripSize)))
            {
                await eventTask;
                var (array, arrayFound) = _arrayModelsFunc().TrySingleOrDefault(x => x.Id == args.arrayModel.Id);
                // Success is judged only by the volume name appearing in the array as read after
                // the event.
                return arrayFound && array.Volumes.ContainsAny(x => x.Name == args.volumeName);
            }
            return false;
        }
    }
}
