/*
 * A volume model holding state, RAID and cache settings, and running its own operations. Most
 * operations pair a synchronous Can check with an asynchronous Task<bool> call; Cancel is void,
 * and SetWindowsFlushingStatus has no Can check. Update refreshes it from raw IVolume data,
 * polling is started and stopped explicitly, and IsPollingRunning reports its state.
 */
using System.Collections.Generic;
using RST.Types;

namespace RstInterfaces.Components
{
    public interface IVolumeModel : IUpdatable, System.IDisposable
    {
        string Name { get; }
        ulong TotalSize { get; }
        uint Id { get; }
        uint ArrayId { get; }
        VolumeStateEnum State { get; }
        RaidLevelEnum RaidLevel { get; }
        VolumeCachePolicyEnum CachePolicy { get; }
        bool IsSystemVolume { get; }
        bool? WindowsFlushingEnabled { get; }
        uint? PhysicalSectorSize { get; }
        uint? LogicalSectorSize { get; }
        /// <summary>
        /// Nullable, so a missing bad block count stays distinct from zero.
        /// </summary>
        uint? BadBlocks { get; }
        StripSizeEnum StripSize { get; }
        bool IsInitialized { get; }
        bool IsOemReservedVolume { get; }
        bool IsActionPending { get; }
        bool? IsAccelerated { get; }
        /// <summary>
        /// An unsigned progress figure; it is a plain uint, not nullable like
        /// IVolumeVolatileModel.Progress.
        /// </summary>
        uint OperationProgress { get; }
        bool IsExpandable { get; }
        bool IsDisposed { get; }
        uint? DeviceNumber { get; }
        bool HasPartition { get; }
        bool IsRaidLevelSupported { get; }
        bool IsPollingRunning { get; }
        /// <summary>
        /// Takes only raw IVolume data, with no disk or array models, unlike IArrayModel.Update.
        /// </summary>
        void Update(IVolume data);
        /// <summary>
        /// Polling is controlled explicitly by these two calls, and IsPollingRunning gives its
        /// current state.
        /// </summary>
        void StartPolling();
        void StopPolling();
        /// <summary>
        /// Each Can method is a synchronous bool check that sits beside its operation, for example
        /// CanRename for Rename and CanDelete for Delete.
        /// </summary>
        bool CanRename();
        bool CanRepair();
        System.Threading.Tasks.Task<bool> Rename(string newName);
        bool CanDelete();
        System.Threading.Tasks.Task<bool> Delete();
        bool CanInitialize();
        System.Threading.Tasks.Task<bool> Initialize();
        System.Threading.Tasks.Task<bool> Verify();
        /// <summary>
        /// Returns void, so unlike the other operations there is no result to await.
        /// </summary>
        void Cancel();
        bool CanCancel();
        bool CanVerify();
        bool CanIncreaseSize();
        System.Threading.Tasks.Task<bool> IncreaseVolumeSize();
        bool CanMarkAsNormal();
        System.Threading.Tasks.Task<bool> MarkAsNormal();
        bool CanSetCachePolicy();
        System.Threading.Tasks.Task<bool> SetWindowsFlushingStatus(bool status);
        System.Threading.Tasks.Task<bool> SetCachePolicy(VolumeCachePolicyEnum policy);
        bool CanChangeRaidType();
        /// <summary>
        /// Takes the new size in bytes explicitly, along with strip size, level and the disks to
        /// use.
        /// </summary>
        System.Threading.Tasks.Task<bool> ChangeRaidType(StripSizeEnum newStripSize, RaidLevelEnum newRaidLevel, ulong newSizeInBytes, IEnumerable<IDiskModel> disksIds);
    }
}
