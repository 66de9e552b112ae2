/*
 * Read-only view model contract for an ATAPI device, exposing its port location, identity and
 * transfer rate as display strings.
 */
using RstInterfaces.Base;

namespace RstInterfaces.Components.AtapiDevice
{
	public interface IATAPIDeviceViewModel : IStorageItemViewModel<IATAPIDeviceModel>
	{
		string PortAddress { get; }
		string PortLocation { get; }
		string ModelName { get; }
		string Firmware { get; }
		string SerialNumber { get; }
		string TransferRate { get; }
	}
}
