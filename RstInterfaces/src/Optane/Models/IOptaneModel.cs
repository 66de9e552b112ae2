/*
 * Contract for Optane state and actions: status and progress, disk pairs, the controller, slow and
 * fast disks, the hybrid disk and system info. It raises separate events when the status changes
 * and when the disks change.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RST.Types;
using RstInterfaces.Components;
using RstInterfaces.Components.HybridDisk;
using static RstInterfaces.Components.OptaneStatusEnum;

namespace RstInterfaces.Optane.Models
{
    public interface IOptaneModel
    {
        event EventHandler<IOptaneStatusChangedEventArgs> StatusChanged;
        event EventHandler DisksChanged;

        OptaneStatusEnum Status { get; set; }

        uint Progress { get; set; }
        
        IOptaneStatus OptaneStatus { get; }

        IEnumerable<IOptaneDiskPairModel> OptaneDiskPairsModel { get; }

        IOptaneControllerModel OptaneControllerModel { get; }

        IDiskModel SlowDisk { get; }

        IDiskModel FastDisk { get; }
        
        IHybridDiskModel HybridDiskModel { get; }

        ISystemInfoModel SystemInfoModel { get; }

        bool IsOptaneEnabled { get; }

        bool IsHybrid { get; }

        IOptaneDiskPairModel SelectedDiskPair { get; }

        /// <summary>
        /// EnableOptane takes no arguments, so the fast disk and data drive ids reach the model
        /// only through this call.
        /// </summary>
        void PrepareEnabling(uint fastDiskId, uint dataDriveId);

        Task EnableOptane();

        /// <summary>
        /// switchToNvme is optional, so a plain DisableOptane() call passes false.
        /// </summary>
        void DisableOptane(bool switchToNvme = false);

        void Reboot();

        Task RefreshModel();

        bool CanChangeMode();

        void SetEnableMode(NgsaFileCacheModeEnum mode);
    }
}
