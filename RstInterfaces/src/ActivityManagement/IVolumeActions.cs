/*
 * Per-volume actions, each taking the target IVolumeModel either alone or in a tuple with the
 * extra input it needs, such as a new name, cache policy, flushing flag or a disk to rebuild onto.
 * All of them share IActionsStatus busy state.
 */
using RstInterfaces.Components;
using RST.Types;
using System.Collections.Generic;

namespace RstInterfaces.ActivityManagement
{
    public interface IVolumeActions : IActionsStatus
    {
        IAction<IVolumeModel> DeleteVolumeAction { get; }
        IAction<IVolumeModel> InitializeVolumeAction { get; }
        IAction<(IVolumeModel volume, string newName)> RenameVolumeAction { get; }
        IAction<(IVolumeModel volume, VolumeCachePolicyEnum cachePolicy)> SetVolumeCachePolicyAction { get; }
        IAction<IVolumeModel> VerifyVolumeAction { get; }
        IAction<IVolumeModel> VolumeExpandAction { get; }
        IAction<(IVolumeModel volume, bool isEnabled)> SetVolumeWindowFlushingAction { get; }
        IAction<IVolumeModel> CancelVolumeAction { get; }
        IAction<IVolumeModel> MarkAsNormalAction { get; }
        /// <summary>
        /// The tuple carries the new strip size, the RAID level and the disks involved, but not the
        /// size in bytes that IVolumeModel.ChangeRaidType also takes.
        /// </summary>
        IAction<(IVolumeModel volume, StripSizeEnum newStripSize, RaidLevelEnum newRaidLevel, IEnumerable<IDiskModel>
            disksIts)> VolumeRaidChangeAction
        {
            get;
        }

        IAction<(IVolumeModel volume, IDiskModel disk)> RebuildVolumeAction { get; }
    }
}
