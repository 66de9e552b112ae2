/*
 * Requests a RAID level change for a volume through the invoker's VolumeRaidLevelModify action,
 * passing the volume Id, new strip size, RAID level, size and the Ids of the chosen disks.
 */
using RST.Actions.Actions.Args;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstUtils;
using System.Linq;
using System.Threading.Tasks;

namespace CyteVia.ActivityManagement.Actions
{
    public class VolumeRaidLevelChange : BaseAction<(IVolumeModel volume, RST.Types.StripSizeEnum newStripSize, RST.Types.RaidLevelEnum newRaidLevel, ulong newSizeLu, System.Collections.Generic.IEnumerable<IDiskModel> disks)>
    {
        public VolumeRaidLevelChange(IActionInvoker invoker)
            : base(invoker, null)
        {
        }

        /// <summary>
        /// The support check receives a call built entirely from default arguments rather than a
        /// real volume.
        /// </summary>
        public override bool IsSupported => _invoker.CheckActionSupport(() => _invoker.Actions.VolumeRaidLevelModify(default, default, default, default, default));

        protected override async Task<bool> InvokeAsyncCore((IVolumeModel volume, RST.Types.StripSizeEnum newStripSize, RST.Types.RaidLevelEnum newRaidLevel, ulong newSizeLu, System.Collections.Generic.IEnumerable<IDiskModel> disks) args)
        {
            if (args.volume.IsNotNull() && args.disks.IsNotNull())
            {
                // ToList enumerates the disk sequence once, here, so the invoked lambda receives a
                // fixed list of Ids.
                var disksIds = args.disks.Select(x => x.Id).ToList();
                return await _invoker.TryInvokeAction(() => _invoker.Actions.VolumeRaidLevelModify(args.volume.Id, args.newStripSize, args.newRaidLevel, args.newSizeLu, disksIds));
            }
            // A volume or disk sequence that fails the check yields false without calling the
            // invoker.
            return false;
        }
    }
}
