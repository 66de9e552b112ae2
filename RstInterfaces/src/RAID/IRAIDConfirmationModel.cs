/*
 * Disposable contract for the final RAID step. Creating a volume, initializing parity and setting
 * write-back cache each return success together with the volume, and a refresh event is available
 * to listeners.
 */
using System;
using System.Threading.Tasks;
using RstInterfaces.Components;

namespace RstInterfaces.RAID
{
    public interface IRAIDConfirmationModel : IDisposable
    {
        event EventHandler RefreshRaised;

        Task<(bool IsSucceed, IVolumeModel Volume)> CreateVolume();

        Task<(bool IsSucceed, IVolumeModel Volume)> InitializeParity();

        Task<(bool IsSucceed, IVolumeModel Volume)> SetWriteBackCache();

        bool CanCreateVolume();
    }
}
