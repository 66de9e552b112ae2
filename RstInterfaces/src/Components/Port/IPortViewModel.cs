/*
 * Port view model that adds location, number and a read-only name to its storage item base.
 */
using RstInterfaces.Base;

namespace RstInterfaces.Components.Port
{
	public interface IPortViewModel : IStorageItemViewModel<IPortModel>
	{
		string PortLocation { get; set; }

		string PortNumber { get; set; }

		string Name { get; }
	}
}
