/*
 * A disposable array model holding state, total and free size, minimum disk size, nullable counts,
 * and its disks and volumes, and raising Updated through IUpdatable.
 */
using System.Collections.Generic;
using RST.Types;

namespace RstInterfaces.Components
{
    public interface IArrayModel : IUpdatable, System.IDisposable
    {
        string Name { get; }
        uint Id { get; }
        ArrayStateEnum State { get; }
        ulong TotalSize { get; }
        ulong FreeSize { get; }
        /// <summary>
        /// Despite the Is prefix, its type is WriteCachePolicyEnum, not bool.
        /// </summary>
        WriteCachePolicyEnum IsWriteCacheEnabled { get; }
        ulong MinDiskSize { get; }
        uint? NumberOfDisks { get; }
        uint? NumberOfVolumes { get; }
        uint ControllerId { get; }
        IEnumerable<IDiskModel> Disks { get; set; }
        IEnumerable<IVolumeModel> Volumes { get; set; }
        bool IsDisposed { get; }

        /// <summary>
        /// Takes raw IRaidArray data along with disk and volume models that are already built, so
        /// those models must exist before the array can be refreshed.
        /// </summary>
        void Update(IRaidArray data, IEnumerable<IDiskModel> diskModels, IEnumerable<IVolumeModel> volumeModels);
    }
}
