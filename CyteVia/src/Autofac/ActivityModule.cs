/*
 * Wires the storage-management layer into Autofac. The seven action-group registrations each
 * resolve a shared action invoker, the RST action surface, a refresh action and lazy model
 * factories. They then wrap individual RST calls as expression trees, pass them to per-operation
 * action objects, and bundle those into a group object. Because a registration lambda runs on
 * every resolution, nothing below executes until a group is requested. The module also registers
 * the event awaiter, event manager, pollers, startup checkers and the exception raiser that maps
 * RST and COM failures onto HsaException.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using CyteVia.ActivityManagement;
using CyteVia.ActivityManagement.Actions;
using CyteVia.ActivityManagement.Events;
using CyteVia.ActivityManagement.Polling;
using RST.Actions;
using RST.Types;
using System.Collections.Generic;
using System.Linq.Expressions;
using RstInterfaces.Exceptions;
using CyteVia.Exceptions;
using RstInterfaces.Verifiers;
using System;

namespace CyteVia.Autofac
{
    public class ActivityModule : Module
    {
        /// <summary>
        /// Autofac calls this once, when the module is added to a container builder. Each
        /// registration here only records how to build a service, so the order of the calls below
        /// does not affect resolution.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Registered as a single instance, so every action group and every action built below
            // shares the one invoker resolved as IActionInvoker.
            builder.RegisterType<ActionsInvoker>()
                .AsImplementedInterfaces()
                .SingleInstance();

            // No lifetime is given, so Autofac's default of one instance per dependency applies.
            // Each resolution of the array group builds fresh action objects around the shared
            // invoker.
            builder.Register(args =>
            {
                var actionInvoker = args.Resolve<IActionInvoker>();
                var rstActions = args.Resolve<IRstActions>();
                var eventAsyncAwaiter = args.Resolve<IEventAsyncAwaiter>();
                var refreshAction = args.Resolve<IRefreshAction>();
                // Autofac supplies Func<IEnumerable<T>> implicitly. Each call of the factory
                // resolves all registered models again, so an action sees the models current at
                // the time it runs rather than at construction.
                var controllerModelResolver = args.Resolve<System.Func<IEnumerable<IControllerModel>>>();
                var arrayModelResolver = args.Resolve<System.Func<IEnumerable<IArrayModel>>>();

                // Captured as an Expression rather than a delegate, so the action receives the
                // call as an inspectable tree. rstActions is closed over, while the array id and
                // disk list are supplied as parameters when the action runs.
                Expression<System.Func<uint, List<uint>, uint>> addDiskExpression = (id, disks) => rstActions.ArrayAddDisksToArray(id, disks);
                Expression<System.Func<string, ulong, uint, RaidLevelEnum, StripSizeEnum, uint>> addVolumeExpression = (name, size, arrayId, raidLevel, stripSize) => rstActions.VolumeCreateFromArray(name, size, arrayId, raidLevel, stripSize);
                // The same invoker goes into both sub-actions and the group itself. The awaiter
                // and array factory are shared by the add-disk and add-volume actions of one
                // resolution.
                return new ArrayActions(
                    new AddDiskToArrayAction(actionInvoker, eventAsyncAwaiter, arrayModelResolver, addDiskExpression, refreshAction),
                    new AddVolumeToArrayAction(actionInvoker, addVolumeExpression, eventAsyncAwaiter, arrayModelResolver, controllerModelResolver, refreshAction),
                    actionInvoker);
            })
                .AsImplementedInterfaces();

            builder.Register(args =>
            {
                var actionInvoker = args.Resolve<IActionInvoker>();
                var rstActions = args.Resolve<IRstActions>();
                var refreshAction = args.Resolve<IRefreshAction>();
                var controllerModelsResolver = args.Resolve<System.Func<IEnumerable<IControllerModel>>>();
                var thirdPartyControllerModelsResolver = args.Resolve<System.Func<IEnumerable<IThirdPartyControllerModel>>>();
                Expression<System.Func<uint>> vRemapAll = () => rstActions.VmdRemapControllerAll();
                Expression<System.Func<uint>> vRemapAllRevert = () => rstActions.VmdRemapControllerAllRevert();
                Expression<System.Func<uint>> initiateReboot = () => rstActions.InitiateReboot();
                Expression<System.Func<uint, bool, uint>> rebuildOnHotInsertSetState = (id, status) => rstActions.RebuildOnHotInsertSetState(id, status);
                // Autofac throws if no IVerifier is registered under ControllerCommandVerifier.
                // The one resolved instance is passed to both the remap and the revert action.
                var verifier = args.ResolveKeyed<IVerifier>(VerifiersEnum.ControllerCommandVerifier);

                // ControllerActions takes its actions positionally, so swapping the remap and
                // revert arguments, which have identical types, would still compile but exchange
                // their behaviour.
                return new ControllerActions(new VMDRemapAllAction(actionInvoker, vRemapAll, controllerModelsResolver,
                                                                                           thirdPartyControllerModelsResolver, refreshAction, verifier),
                                                       new VMDRevertRemapAllAction(actionInvoker, vRemapAllRevert, controllerModelsResolver,
                                                                                                  thirdPartyControllerModelsResolver, refreshAction, verifier),
                                                       new BaseAction(actionInvoker, initiateReboot),
                                                       new RebuildOnHotInsertSetStateAction(actionInvoker, rebuildOnHotInsertSetState),
                                                       actionInvoker);
            })
                .AsImplementedInterfaces();

            builder.Register(args =>
            {
                var actionInvoker = args.Resolve<IActionInvoker>();
                var rstActions = args.Resolve<IRstActions>();
                var refreshAction = args.Resolve<IRefreshAction>();
                // Each disk operation takes only the disk id and returns the uint result of the
                // matching RST call.
                Expression<System.Func<uint, uint>> markAsSpareExpression = id => rstActions.MarkAsSpare(id);
                Expression<System.Func<uint, uint>> markAsAvailableExpression = id => rstActions.MarkAsAvailable(id);
                Expression<System.Func<uint, uint>> clearMetadataExpression = id => rstActions.ClearMetadata(id);
                Expression<System.Func<uint, uint>> resetSmartEventExpression = id => rstActions.DiskResetSmartEvent(id);
                Expression<System.Func<uint, uint>> markDiskAsNormalExpression = id => rstActions.DiskMarkAsNormal(id);
                // The SafeDeviceRemovalAction below receives this DiskIntelHdSubClassCodeSwitch
                // call as its operation.
                Expression<System.Func<uint, uint>> safeDeviceRemovalExpression = id => rstActions.DiskIntelHdSubClassCodeSwitch(id);
                Expression<System.Func<uint>> initiateReboot = () => rstActions.InitiateReboot();

                // Each inline Resolve is a separate resolution. Under this module's
                // EventAsyncAwaiter registration, every disk action gets its own awaiter and its
                // own model factory instead of sharing one as the array group does.
                return new DiskActions(
                    new MarkDiskAsAvailableAction(actionInvoker, markAsAvailableExpression,
                                                  args.Resolve<System.Func<IEnumerable<IDiskModel>>>(),
                                                  args.Resolve<IEventAsyncAwaiter>(),
                                                  refreshAction),
                    new MarkDiskAsSpareAction(actionInvoker, markAsSpareExpression,
                                              args.Resolve<System.Func<IEnumerable<IDiskModel>>>(),
                                              args.Resolve<IEventAsyncAwaiter>(),
                                              refreshAction),
                    new ClearDiskMetadataAction(actionInvoker, clearMetadataExpression),
                    new ResetDiskSmartEventAction(actionInvoker, resetSmartEventExpression, args.Resolve<System.Func<IEnumerable<IDiskModel>>>(), args.Resolve<IEventAsyncAwaiter>(), refreshAction),
                    new MarkDiskAsNormalAction(actionInvoker, markDiskAsNormalExpression, args.Resolve<System.Func<IEnumerable<IDiskModel>>>(), args.Resolve<IEventAsyncAwaiter>(), refreshAction),
                    new SafeDeviceRemovalAction(actionInvoker, safeDeviceRemovalExpression, args.Resolve<System.Func<IEnumerable<IDiskModel>>>(), args.Resolve<IEventAsyncAwaiter>(), refreshAction),
                    new BaseAction(actionInvoker, initiateReboot), actionInvoker);
            })
                .AsImplementedInterfaces();

            // The Optane group pairs two plain BaseActions for disable, one without and one with
            // force, with disk-aware enable actions that await events and refresh afterwards.
            builder.Register(args =>
            {
                var actionInvoker = args.Resolve<IActionInvoker>();
                var rstActions = args.Resolve<IRstActions>();
                var refreshAction = args.Resolve<IRefreshAction>();
                var eventAsyncAwaiter = args.Resolve<IEventAsyncAwaiter>();
                var controllerModelsResolver = args.Resolve<System.Func<IEnumerable<IOptaneControllerModel>>>();
                var optaneDiskPairModelsResolver = args.Resolve<System.Func<IEnumerable<IOptaneDiskPairModel>>>();
                Expression<System.Func<uint>> disableOptaneExpression = () => rstActions.DisableOptane();
                // Both disable actions have the same BaseAction type, so only their position in
                // the OptaneActions constructor tells the forced variant from the normal one.
                Expression<System.Func<uint>> disableOptaneExpressionWithForce = () => rstActions.DisableOptaneWithForce();
                Expression<System.Func<uint, uint, uint>> enableOptaneExpression = (slowDisk, fastDisk) => rstActions.EnableOptane(slowDisk, fastDisk);
                // Unlike the plain enable, this variant also takes a NgsaFileCacheModeEnum and
                // looks up disk-pair models rather than controller models.
                Expression<System.Func<uint, uint, NgsaFileCacheModeEnum, uint>> enableOptaneWithModeExpression = (slowDisk, fastDisk, mode) => rstActions.EnableOptaneWithMode(slowDisk, fastDisk, mode);
                Expression<System.Func<uint>> initiateReboot = () => rstActions.InitiateReboot();

                return new OptaneActions(
                    new BaseAction(actionInvoker, disableOptaneExpression),
                    new BaseAction(actionInvoker, disableOptaneExpressionWithForce),
                    new EnableOptaneWithDisksAction(actionInvoker, enableOptaneExpression, eventAsyncAwaiter, refreshAction, controllerModelsResolver),
                    new EnableOptaneWithFileCacheMode(actionInvoker, enableOptaneWithModeExpression, eventAsyncAwaiter, optaneDiskPairModelsResolver, refreshAction),
                    new BaseAction(actionInvoker, initiateReboot), actionInvoker);
            })
                .AsImplementedInterfaces();

            // The system group holds the link-power-management switch and the persistent-event
            // reset. Only the reset is given the system-info factory and the refresh action.
            builder.Register(args =>
            {
                var actionInvoker = args.Resolve<IActionInvoker>();
                var rstActions = args.Resolve<IRstActions>();
                var systemInfoModelsResolver = args.Resolve<System.Func<IEnumerable<ISystemInfoModel>>>();
                var refreshAction = args.Resolve<IRefreshAction>();
                Expression<System.Func<bool, uint>> setLPMActionMode = status => rstActions.SetLpmStatus(status);
                Expression<System.Func<PersistentEventsEnum, uint>> resetPersistentEvents = e => rstActions.ResetPersistentEvents(e);

#pragma warning disable F104
                // The warning suppression covers only this return statement and is restored right
                // after it.
                return new SystemActions(new SetLPMAction(actionInvoker, setLPMActionMode),
                                                    new ResetPersistentEventAction(systemInfoModelsResolver,
                                                    actionInvoker, resetPersistentEvents, refreshAction), actionInvoker);
#pragma warning restore F104
            })
                .AsImplementedInterfaces();

            // The RAID group holds just volume creation from disks. It resolves no IRstActions of
            // its own.
            builder.Register(args =>
            {
                var invoker = args.Resolve<IActionInvoker>();
                var refreshAction = args.Resolve<IRefreshAction>();
                var eventAsyncAwaiter = args.Resolve<IEventAsyncAwaiter>();
                var volumeActionsModelsResolver = args.Resolve<System.Func<IEnumerable<IVolumeModel>>>();
                // The body reads invoker.Actions inside the expression, so the RST target is
                // whatever the invoker exposes when the expression is evaluated, not an instance
                // captured at registration.
                Expression<System.Func<string, ulong, List<uint>, uint, RaidLevelEnum, StripSizeEnum, uint>> volumeCreateFromDisks =
                    (name, size, disks, preserveDisk, raidLevel, stripSize) => invoker.Actions.VolumeCreateFromDisks(name, size, disks, preserveDisk, raidLevel, stripSize);

#pragma warning disable F104
                return new RAIDActions(new CreateVolumeAction(invoker, eventAsyncAwaiter, volumeCreateFromDisks, volumeActionsModelsResolver, refreshAction), invoker);
#pragma warning restore F104
            })
                .AsImplementedInterfaces();

            // Volume actions receive Func<IRefreshAction> instead of an IRefreshAction. Each
            // action therefore obtains a refresh action only when it calls the factory.
            builder.Register(args =>
            {
                var actionInvoker = args.Resolve<IActionInvoker>();
                var rstActions = args.Resolve<IRstActions>();
                var eventAsyncAwaiter = args.Resolve<IEventAsyncAwaiter>();
                var refresh = args.Resolve<System.Func<IRefreshAction>>();
                Expression<System.Func<uint, uint>> volumeDeleteExpression = id => rstActions.VolumeDelete(id);
                Expression<System.Func<uint, uint>> volumeInitializeExpression = id => rstActions.VolumeInitialize(id);
                Expression<System.Func<uint, bool, uint>> volumeVerifyExpression = (id, repair) => rstActions.VolumeVerify(id, repair);
                Expression<System.Func<uint, uint>> volumeCancelVerifyExpression = id => rstActions.VolumeCancelVerify(id);
                // Expansion always passes 0 as the second VolumeExpand argument, so callers supply
                // only the volume id.
                Expression<System.Func<uint, uint>> volumeExpandExpression = id => rstActions.VolumeExpand(id, 0);
                Expression<System.Func<uint, string, uint>> renameVolumeExpression = (id, name) => rstActions.VolumeRename(id, name);
                Expression<System.Func<uint, VolumeCachePolicyEnum, uint>> setCachePolicyExpression = (id, policy) => rstActions.VolumeSetCachePolicy(id, policy);
                Expression<System.Func<uint, uint>> markAsNormalExpression = id => rstActions.VolumeMarkAsNormal(id);
                // The fourth VolumeRaidLevelModify argument is fixed at 0. The caller provides the
                // volume id, strip size, target RAID level and disk list.
                Expression<System.Func<uint, StripSizeEnum, RaidLevelEnum, List<uint>, uint>> volumeChangeRaidLevelExpr = (id, stripSize, raidLevel, diskList) => rstActions.VolumeRaidLevelModify(id, stripSize, raidLevel, 0, diskList);
                Expression<System.Func<uint, uint, uint>> volumeRebuildExpr = (id, replacementDiskId)
                    => rstActions.VolumeRebuild(id, replacementDiskId);
                // The boolean state is passed through unchanged to
                // VolumeSetCacheBufferFlushSetting for the given volume id.
                Expression<System.Func<uint, bool, uint>> setFlushingExpression = (id, state) => rstActions.VolumeSetCacheBufferFlushSetting(id, state);
                var volumeModelsResolver = args.Resolve<System.Func<IEnumerable<IVolumeModel>>>();
                var arrayModelsResolver = args.Resolve<System.Func<IEnumerable<IArrayModel>>>();

                // VolumeActions takes the invoker as its first argument, while the other groups
                // take it last. Cancel-verify and mark-as-normal share the plain VolumeAction type
                // and are told apart only by position.
                return new VolumeActions(
                    actionInvoker,
                    new DeleteVolumeAction(actionInvoker, volumeDeleteExpression, eventAsyncAwaiter, volumeModelsResolver, refresh),
                    new InitializeVolumeAction(actionInvoker, volumeInitializeExpression, eventAsyncAwaiter, volumeModelsResolver, refresh),
                    new RenameVolumeAction(actionInvoker, renameVolumeExpression, eventAsyncAwaiter, volumeModelsResolver, refresh),
                    new SetVolumeCachePolicyAction(actionInvoker, setCachePolicyExpression, refresh, volumeModelsResolver),
                    new VerifyVolumeAction(actionInvoker, volumeVerifyExpression, eventAsyncAwaiter, volumeModelsResolver, refresh),
                    new IncreaseVolumeSizeAction(actionInvoker, volumeExpandExpression, eventAsyncAwaiter, volumeModelsResolver, refresh),
                    new SetVolumeWindowsFlushingAction(actionInvoker, setFlushingExpression, volumeModelsResolver, refresh),
                    new VolumeAction(actionInvoker, volumeCancelVerifyExpression, refresh),
                    new VolumeAction(actionInvoker, markAsNormalExpression, refresh),
                    new VolumeRaidLevelChangeAction(actionInvoker, volumeChangeRaidLevelExpr, eventAsyncAwaiter, arrayModelsResolver, refresh),
                    new RebuildVolumeAction(actionInvoker, volumeRebuildExpr, refresh));
            })
            .AsImplementedInterfaces();

            // No lifetime is set, so each IEventAsyncAwaiter resolution creates a new awaiter.
            // Awaiters resolved separately above therefore do not share waiting state.
            builder.RegisterType<EventAsyncAwaiter>()
               .AsImplementedInterfaces();

            // A single EventManager instance is shared by every consumer that resolves any of its
            // interfaces.
            builder.RegisterType<EventManager>()
                .AsImplementedInterfaces()
                .SingleInstance();

            // Registered both as itself and as its interfaces with the default lifetime, so each
            // resolution yields a new poller.
            builder.RegisterType<VolumePolling>().AsSelf().AsImplementedInterfaces();

            builder.RegisterType<OptanePolling>().AsSelf().AsImplementedInterfaces();

            // WithAttributeFiltering lets the StartupCheckers constructor honour Autofac attribute
            // filters such as keyed-service filters on its parameters.
            builder.RegisterType<StartupCheckers>()
                .AsImplementedInterfaces().WithAttributeFiltering();

            // Exposed only as IExceptionRaiser<HsaExceptionBase>, so consumers cannot resolve the
            // concrete ExceptionRaiser. The three factories convert the different failure sources
            // into HsaException.
            builder.Register(args =>
            {
                return new Exceptions.ExceptionRaiser(
                    (rstException, message, innerException, isCritical) =>
                    {
                        // Forwards the RST exception, message, inner exception and critical flag
                        // unchanged into a new HsaException.
                        return new HsaException(rstException, message, innerException, isCritical);
                    },
                    comException =>
                    {
                        // COM failures are wrapped through the single-argument HsaException
                        // constructor.
                        return new HsaException(comException);
                    },
                    rstDataException =>
                    {
                        // RST data failures are wrapped through their own single-argument
                        // HsaException constructor.
                        return new HsaException(rstDataException);
                    });
            }).As<IExceptionRaiser<HsaExceptionBase>>();
        }
    }
}
