/*
 * Per-volume progress keyed by volume and array ids; Progress is nullable.
 */
namespace RstInterfaces.Components
{
    public interface IVolumeVolatileModel
    {
        uint Id { get; }
        uint? Progress { get; }
        uint ArrayId { get; }
    }
}
