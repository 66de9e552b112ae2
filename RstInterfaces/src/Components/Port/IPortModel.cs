/*
 * Port model contract covering identity, negotiated link speed, attached device type and id,
 * population state, and a four-part host/controller/port/LUN address.
 */
using RST.Types;

namespace RstInterfaces.Components.Port
{
	public interface IPortModel
	{
		uint Id { get; }

		PhySpeedEnum NegotiatedLinkSpeed { get; }

		bool IsExternal { get; }

		PhyDeviceTypeEnum DeviceType { get; }

		uint DeviceId { get; }

		bool IsPopulated { get; }

		int PhyAddressHost { get; }

		int PhyAddressController { get; }

		int PhyAddressPort { get; }

		int PhyAddressLun { get; }

		/// <summary>
		/// Nullable, so a port may carry no remap bus width or speed value.
		/// </summary>
		PcieBusWidthEnum? RemapPcieBusWidth { get; }

		PcieBusSpeedEnum? RemapPcieBusSpeed { get; }
	}
}
