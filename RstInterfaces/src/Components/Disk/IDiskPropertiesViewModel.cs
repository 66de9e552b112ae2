/*
 * Disk properties contract. Most members are preformatted display strings. Three booleans,
 * IsNVMeProperty, IsSmartOccured and IsSystemDiskVisible, act as switches. Change notification
 * lets bound views refresh when values change.
 */
using System.ComponentModel;

namespace RstInterfaces.Components.Disk
{
	public interface IDiskPropertiesViewModel : INotifyPropertyChanged
	{
		string DataCache { get; }

		string DiskAddressString { get; }

		string EventViewerQueryPath { get; }

		string Firmware { get; }

		string Header { get; }

		/// <summary>
		/// Typed as string rather than bool, so it carries display text, unlike the Is* booleans
		/// beside it.
		/// </summary>
		string IsHmbSupported { get; }

		bool IsNVMeProperty { get; }

		bool IsSmartOccured { get; }

		bool IsSystemDiskVisible { get; }

		string LogicalSectorSize { get; }

		string ModelName { get; }

		string NativeCommandQueuing { get; }

		string PasswordProtection { get; }

		string PcieBusSpeed { get; }

		string PcieBusWidth { get; }

		string PhysicalSectorSize { get; }

		string PortLocation { get; }

		/// <summary>
		/// The resource is named by a plain string, so a name that matches no resource is not
		/// caught at compile time.
		/// </summary>
		string PropertiesTemplateResourcesName { get; }

		string SerialNumber { get; }

		string Size { get; }

		string Status { get; }

		string SystemYesNo { get; }

		string TransferRate { get; }

		string Type { get; }

		string BusType { get; }

		string Usage { get; }

		string ControllerType { get; }
	}
}
