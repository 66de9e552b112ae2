/*
 * Selectable volume entry that combines properties and actions panels with an InProgress flag,
 * reports property changes and is disposable.
 */
using System;
using System.ComponentModel;
using RstInterfaces.Base;

namespace RstInterfaces.Components.Volume
{
	public interface IVolumeViewModel : ISelectable, INotifyPropertyChanged, IDisposable
	{
		IVolumePropertiesViewModel Properties { get; }

		IVolumeActionsViewModel Actions { get; }

		bool InProgress { get; }
	}
}
