
/*
 * Hybrid disk model that pairs a caching disk with a storage disk and adds Optane state.
 */
namespace RstInterfaces.Components.HybridDisk
{
	public interface IHybridDiskModel
	{
		uint Id { get; }

		IDiskModel CachingDisk { get; }

		IDiskModel StorageDisk { get; }

		bool IsOptaneEnabled { get; }

		IOptaneControllerModel OptaneController { get; }
	}
}
