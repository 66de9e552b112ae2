/*
 * Creates a volume from the disks chosen in a RAID data model. It fills in the strip size and the
 * source disk when the model leaves them unset. After the VolumeAdded event, it confirms the
 * result by looking for a volume with the given name.
 */
using RST.Event;
using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstInterfaces.RAID;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// Creates a volume from the disks of the wizard's data; it succeeds when a volume of that name
    /// then exists.
    /// </summary>
    public class CreateVolumeAction : BaseAction<IRAIDDataModel>
    {
        /// <summary>Source disk id that tells the driver no disk's data is kept.</summary>
        private const uint NoSourceDisk = uint.MaxValue;
        /// <summary>
        /// Takes name, size, disk ids, source disk, RAID level and strip size, in that order, and
        /// returns the service's uint result.
        /// </summary>
        private readonly Func<string, ulong, List<uint>, uint, RaidLevelEnum, StripSizeEnum, uint> _action;
        private readonly Func<IEnumerable<IVolumeModel>> _volumeModelsFunc;

        public CreateVolumeAction(IActionInvoker invoker, IEventAsyncAwaiter eventAwaiter,
            Expression<Func<string, ulong, List<uint>, uint, RaidLevelEnum, StripSizeEnum, uint>> actionExpression,
            Func<IEnumerable<IVolumeModel>> volumeModelsFunc, IRefreshAction refreshAction)
            : base(invoker, actionExpression.Body, refreshAction, eventAwaiter)
        {
            _volumeModelsFunc = volumeModelsFunc;
            _action = actionExpression.Compile();
        }

        protected override async Task<bool> InvokeAsyncCore(IRAIDDataModel args)
        {
            // RaidLevel must have a value because .Value is read below; a missing level, disk list
            // or name fails without calling the service.
            if (args.IsNull() || !args.RaidLevel.HasValue || args.SelectedDisks.IsNull() || args.VolumeName.IsNull())
            {
                return false;
            }
            var disks = args.SelectedDisks.Select(x => x.Id).ToList();
            // An explicit StripSize wins; otherwise the controller's default is used, which reads
            // ControllerModel.
            var stripSize = args.StripSize ?? args.ControllerModel.GetDefaultStripSize(args.RaidLevel.Value, args.SelectedDisks);
            // With no preservation disk, NoSourceDisk (uint.MaxValue) is sent in place of a disk
            // id.
            var sourceDisk = args.PreservationDisk?.Id ?? NoSourceDisk;
            var eventTask = AwaitOnEvent(RstEvents.VolumeAdded);
            // A null VolumeSize is sent as 0.
            if (await _invoker.TryInvokeAction(() => _action(args.VolumeName, args.VolumeSize ?? 0, disks, sourceDisk, args.RaidLevel.Value, stripSize)))
            {
                await eventTask;
                // The name is searched among all volumes, not only those on the chosen disks.
                return _volumeModelsFunc().ContainsAny(x => x.Name == args.VolumeName);
            }
            return false;
        }
    }
}
