/*
 * Contract for a selectable, disposable Optane volume entry whose sector sizes, status, type and
 * capacity are settable display strings, with two template resource names.
 */
using System;
using RstInterfaces.Base;

namespace RstInterfaces.Components.Optane
{
	public interface IOptaneVolumeViewModel : ISelectable, IDisposable
	{
		string DataTemplateResourcesName { get; }

		string LogicalSectorSize { get; set; }

		string PhysicalSectorSize { get; set; }

		string PropertiesTemplateResourcesName { get; }

		string Status { get; set; }

		string SystemVolume { get; set; }

		string Type { get; set; }

		string UsableDriveCapacity { get; set; }
	}
}
