/*
 * Contract for the disk actions panel: the Is*Visible flags decide which actions are shown, the
 * commands carry them out, and property change notifications let bound views refresh those flags.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace RstInterfaces.Components.Disk
{
	public interface IDiskActionsViewModel : INotifyPropertyChanged, IDisposable
	{
		bool IsActionsEnabled { get; }

		bool IsMarkAsSpareVisible { get; }

		bool IsMarkAsAvailableVisible { get; }

		bool IsClearMetadataVisible { get; }

		bool IsSupressSmartVisible { get; }

		bool IsMarkDiskAsNormalVisible { get; }

		ICommand SwitchToViewCommand { get; }

		ICommand MarkAsAvailableCommand { get; }

		ICommand SuppressSmartCommand { get; }

		ICommand MarkDiskAsNormalCommand { get; }
	}
}
