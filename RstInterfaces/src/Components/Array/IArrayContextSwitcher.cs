using RstInterfaces.Base;

namespace RstInterfaces.Components.Array
{
    /// <summary>
    /// Switches the Manage page to the screens of an array, its volumes and its disks.
    /// </summary>
    public interface IArrayContextSwitcher : IContextSwitcher<ArrayContextEnum, IArrayModel>,
        IContextSwitcher<VolumeContextEnum, IVolumeModel>, IContextSwitcher<DiskContextEnum, IDiskModel>
    {
    }
}
