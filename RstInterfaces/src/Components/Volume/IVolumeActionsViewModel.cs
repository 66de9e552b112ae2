/*
 * Volume actions contract: three commands, an overall enabled flag and per-action visibility
 * flags. It does not extend INotifyPropertyChanged, so its interface promises no change
 * notifications for these flags.
 */
using System.Windows.Input;

namespace RstInterfaces.Components.Volume
{
	public interface IVolumeActionsViewModel
	{
		ICommand CancelCommand { get; }

		ICommand SwitchToViewCommand { get; }

		ICommand MarkAsNormalCommand { get; }

		bool IsActionsEnabled { get; }

		bool IsCancelVisible { get; }

		bool IsChangeRaidTypeVisible { get; }

		bool IsDeleteVolumeVisible { get; }

		bool IsIncreaseVolumeSizeVisible { get; }

		bool IsInitializeVolumeVisible { get; }

		bool IsMarkAsNormalVisible { get; }

		bool IsModifyCacheModeVisible { get; }

		bool IsRenameVolumeVisible { get; }

		bool IsVerifyVolumeVisible { get; }
	}
}
