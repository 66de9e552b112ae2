/*
 * Volume properties contract of read-only display strings, with change notification and disposal.
 * IsInitialized and CompletionPercent are also text, not bool or number.
 */
using System;
using System.ComponentModel;

namespace RstInterfaces.Components.Volume
{
	public interface IVolumePropertiesViewModel : INotifyPropertyChanged, IDisposable
	{
		string Name { get; }

		string Status { get; }

		string SystemVolume { get; }

		string Type { get; }

		string Size { get; }

		string BlocksWithMediaErrors { get; }

		string PhysicalSectorSize { get; }

		string LogicalSectorSize { get; }

		string DataStripSize { get; }

		string IsInitialized { get; }

		string CompletionPercent { get; }
	}
}
