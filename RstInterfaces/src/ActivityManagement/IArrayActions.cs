/*
 * Array actions whose argument is a tuple of the target array plus either the disks to add or the
 * RAID level and name of a new volume.
 */
using RstInterfaces.Components;
using System.Collections.Generic;
using RST.Types;

namespace RstInterfaces.ActivityManagement
{
    public interface IArrayActions : IActionsStatus
    {
        IAction<(IArrayModel arrayModel, IEnumerable<IDiskModel> disks)> AddDiskToArrayAction { get; }
        IAction<(IArrayModel arrayModel, RaidLevelEnum raidLevel, string volumeName)> AddVolumeToArrayAction { get; }
    }
}
