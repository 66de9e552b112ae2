/*
 * Contract that describes a concatenated Optane disk pair, its hybrid disk model, whether it is
 * hybrid, and total system memory.
 */
using RstInterfaces.Components;
using RstInterfaces.Components.HybridDisk;

namespace RstInterfaces.Optane
{
    public interface IOptaneConcatenatedModel
    {
        IOptaneDiskPairModel ConcatenatedDiskPair { get; }
        IHybridDiskModel HybridDiskModel { get; }
        bool IsHybrid { get; }
        ulong TotalSystemMemory { get; }
    }
}
