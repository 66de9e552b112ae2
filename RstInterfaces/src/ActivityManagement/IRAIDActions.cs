/*
 * Exposes volume creation as an action that takes an IRAIDDataModel, plus busy status.
 */
using RstInterfaces.RAID;

namespace RstInterfaces.ActivityManagement
{
    public interface IRAIDActions : IActionsStatus
    {
        IAction<IRAIDDataModel> CreateVolumeAction { get; }
    }
}
