using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using System.Collections.Generic;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// Actions for volume related.
    /// </summary>
    public class VolumeActions : BaseActions, IVolumeActions
    {
        /// <summary>
        /// Constructor of <see cref="VolumeActions"/> class
        /// </summary>
        /// <param name="actionInvoker"></param>
        /// <param name="deleteVolumeAction"></param>
        /// <param name="initializeVolumeAction"></param>
        /// <param name="renameVolumeAction"></param>
        /// <param name="setVolumeCachePolicyAction"></param>
        /// <param name="verifyVolumeAction"></param>
        /// <param name="volumeExpandAction"></param>
        /// <param name="setVolumeWindowFlushingAction"></param>
        /// <param name="cancelVolumeAction"></param>
        /// <param name="markAsNormalVolumeAction"></param>
        /// <param name="volumeRaidChangeAction"></param>
        /// <param name="rebuildVolumeAction"></param>
        public VolumeActions(IActionInvoker actionInvoker,
                             IAction<IVolumeModel> deleteVolumeAction,
                             IAction<IVolumeModel> initializeVolumeAction,
                             IAction<(IVolumeModel volume, string name)> renameVolumeAction,
                             IAction<(IVolumeModel volume, VolumeCachePolicyEnum policy)> setVolumeCachePolicyAction,
                             IAction<IVolumeModel> verifyVolumeAction,
                             IAction<IVolumeModel> volumeExpandAction,
                             IAction<(IVolumeModel volume, bool isOn)> setVolumeWindowFlushingAction,
                             IAction<IVolumeModel> cancelVolumeAction,
                             IAction<IVolumeModel> markAsNormalVolumeAction,
                             IAction<(IVolumeModel volume, StripSizeEnum stripSize, RaidLevelEnum raidLevel, IEnumerable<IDiskModel> disksIds)> volumeRaidChangeAction,
                             IAction<(IVolumeModel volume, IDiskModel disk)> rebuildVolumeAction) : base(actionInvoker)
        {
            // Parameter order differs from property order, so the names, not the positions, decide
            // which action goes where.
            DeleteVolumeAction = deleteVolumeAction;
            InitializeVolumeAction = initializeVolumeAction;
            RenameVolumeAction = renameVolumeAction;
            SetVolumeCachePolicyAction = setVolumeCachePolicyAction;
            VerifyVolumeAction = verifyVolumeAction;
            VolumeExpandAction = volumeExpandAction;
            // SetVolumeCachePolicyAction is assigned a second time with the same value.
            SetVolumeCachePolicyAction = setVolumeCachePolicyAction;
            CancelVolumeAction = cancelVolumeAction;
            MarkAsNormalAction = markAsNormalVolumeAction;
            // The raid-change tuple passes disk models; VolumeRaidLevelChangeAction turns them
            // into Ids.
            VolumeRaidChangeAction = volumeRaidChangeAction;
            RebuildVolumeAction = rebuildVolumeAction;
            // Window flushing is assigned last, after the other actions.
            SetVolumeWindowFlushingAction = setVolumeWindowFlushingAction;
        }

        /// <summary>
        /// Delete volume action.
        /// </summary>
        public IAction<IVolumeModel> DeleteVolumeAction { get; }

        /// <summary>
        /// Initialize volume action.
        /// </summary>
        public IAction<IVolumeModel> InitializeVolumeAction { get; }

        /// <summary>
        /// Rename volume action.
        /// </summary>
        public IAction<(IVolumeModel volume, string newName)> RenameVolumeAction { get; }

        /// <summary>
        /// Set volume cache policy action.
        /// </summary>
        public IAction<(IVolumeModel volume, VolumeCachePolicyEnum cachePolicy)> SetVolumeCachePolicyAction { get; }

        /// <summary>
        /// Verify volume action.
        /// </summary>
        public IAction<IVolumeModel> VerifyVolumeAction { get; }

        /// <summary>
        /// The volume expand action.
        /// </summary>
        public IAction<IVolumeModel> VolumeExpandAction { get; }

        /// <summary>
        /// The volume window write flushing action.
        /// </summary>
        public IAction<(IVolumeModel volume, bool isEnabled)> SetVolumeWindowFlushingAction { get; }

        /// <summary>
        /// Mark as normal action
        /// </summary>
        public IAction<IVolumeModel> MarkAsNormalAction { get; }

        /// <summary>
        /// Cancel volume action
        /// </summary>
        public IAction<IVolumeModel> CancelVolumeAction { get; }

        /// <summary>
        /// Volume raid level change action
        /// </summary>
        public IAction<(IVolumeModel volume, StripSizeEnum newStripSize, RaidLevelEnum newRaidLevel, IEnumerable<IDiskModel> disksIts)> VolumeRaidChangeAction { get; }

        /// <summary>
        /// Volume Rebuild Action
        /// </summary>
        public IAction<(IVolumeModel volume, IDiskModel disk)> RebuildVolumeAction { get; }
    }
}
