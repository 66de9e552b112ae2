/*
 * Contract for a selectable hybrid disk entry. It exposes its member disks and Optane volumes as
 * view models and names the memory and storage disk view models separately. GetModel returns its
 * IHybridDiskModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RstInterfaces.Base;
using RstInterfaces.Components.Disk;
using RstInterfaces.Components.Optane;

namespace RstInterfaces.Components.HybridDisk
{
	public interface IHybridDiskViewModel : ISelectable, IDisposable, INotifyPropertyChanged
	{
		string AutomationId { get; }

		string DataTemplateResourcesName { get; }

		string Name { get; }

		object Icon { get; }

		/// <summary>
		/// Plain IEnumerable, so the type itself promises no notification when items change.
		/// </summary>
		IEnumerable<IDiskViewModel> Components { get; }

		IEnumerable<IOptaneVolumeViewModel> Volumes { get; }

		IDiskViewModel MemoryDiskViewModel { get; }

		IDiskViewModel StorageDiskViewModel { get; }

		string PropertiesTemplateResourcesName { get; }

		IHybridDiskModel GetModel();
	}
}
