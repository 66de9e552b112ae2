/*
 * A selectable, disposable view of one array: template resource names, an actions view model,
 * observable volume and disk collections, and strings for name, volume name, size, free space and
 * data disk cache. Sizes are exposed as display strings, not numbers.
 */
using System;
using System.Collections.ObjectModel;
using RstInterfaces.Base;
using RstInterfaces.Components.Disk;
using RstInterfaces.Components.Volume;

namespace RstInterfaces.Components.Array
{
    public interface IArrayViewModel : ISelectable, IDisposable
    {
        string PropertiesTemplateResourcesName { get; }
        string DataTemplateResourcesName { get; }
        IArrayActionsViewModel Actions { get; }
        ObservableCollection<IVolumeViewModel> Volumes { get; }
        ObservableCollection<IDiskViewModel> Disks { get; }
        string Name { get; }
        string VolumeName { get; }
        string Size { get; }
        string AvailableSpace { get; }
        string DataDiskCache { get; }
    }
}
