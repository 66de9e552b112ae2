/*
 * Contract for a selectable Optane array entry with settable name and size strings and observable
 * collections of its volumes and disks.
 */
using System;
using System.Collections.ObjectModel;
using RstInterfaces.Base;
using RstInterfaces.Components.Disk;

namespace RstInterfaces.Components.Optane
{
	public interface IOptaneArrayViewModel : ISelectable, IDisposable
	{
		string PropertiesTemplateResourcesName { get; }

		string DataTemplateResourcesName { get; }

		string Name { get; set; }

		string TotalSize { get; set; }

		string AvailableSpace { get; set; }

		string DataDiskCache { get; set; }

		/// <summary>
		/// ObservableCollection reports item additions and removals, and the setter allows the
		/// whole collection to be replaced.
		/// </summary>
		ObservableCollection<IOptaneVolumeViewModel> Volumes { get; set; }

		ObservableCollection<IDiskViewModel> Disks { get; set; }
	}
}
