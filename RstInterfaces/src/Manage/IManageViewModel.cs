/*
 * Manage page view model contract that switches among volume, disk and array contexts and exposes
 * the manage model.
 */
using RstInterfaces.Base;
using RstInterfaces.Components.Array;

namespace RstInterfaces.Manage
{
    public interface IManageViewModel :
        IPageViewModel,
        IContextSwitcher<VolumeContextEnum, Components.IVolumeModel>,
        IContextSwitcher<DiskContextEnum, Components.IDiskModel>,
        IArrayContextSwitcher
    {
        
        IManageModel ManageModel { get; }
    }
}
