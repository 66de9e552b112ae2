/*
 * Exposes the current storage components by querying the models service on every property access,
 * so no cached state needs refreshing. Free disks exclude any disk in an array or used by a hybrid
 * disk, and ports exclude populated ones. Optane controllers appear only with a known initial data
 * location and with neither of their disks used by a hybrid disk.
 */
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.HybridDisk;
using RstInterfaces.Components.Port;
using RstInterfaces.Manage;
using RstUtils;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Manage
{
    public class StorageModel : IStorageModel
    {
        const uint NoArrayIdAttached = 0;

        private readonly ICompModelsService _modelsService;

        private readonly IRefreshAction _refreshAction;

        public StorageModel(ICompModelsService modelsService, IRefreshAction refreshAction)
        {
            _refreshAction = refreshAction;
            _modelsService = modelsService;
        }

        public IEnumerable<IDiskModel> DiskModels =>
            _modelsService.DiskModelsFunc.Invoke().Where(x => x.ArrayId == NoArrayIdAttached && NotUsedByHybridModule(x));

        public IEnumerable<IThirdPartyDiskModel> ThirdPartyDiskModels =>
            _modelsService.ThirdPartyDiskModelsFunc.Invoke();

        public IEnumerable<IArrayModel> ArrayModels =>
            _modelsService.ArrayModelsFunc.Invoke();

        public IEnumerable<IPortModel> PortModels =>
            _modelsService.PortModelsFunc.Invoke().Where(x => !x.IsPopulated);

        public IEnumerable<IOptaneControllerModel> OptaneControllerModels =>
            _modelsService.OptaneControllerModelsFunc.Invoke().Where(x => x.InitialDataLocation != RST.Types.OptaneInitialDataLocationEnum.Unknown
                                                                          && NotUsedByHybridModule(x.FastDisk) && NotUsedByHybridModule(x.SlowDisk));

        public IEnumerable<IATAPIDeviceModel> ATAPIDeviceModels =>
            _modelsService.AtapiDevicesFunc.Invoke();

        public IEnumerable<IHybridDiskModel> HybridDiskModels =>
            _modelsService.HybridDiskModelsFunc.Invoke();

        /// <summary>
        /// async void, so callers cannot await the refresh or learn when it finishes.
        /// </summary>
        public async void Rescan()
        {
            await _refreshAction.TryRefreshData();
        }

        private bool NotUsedByHybridModule(IDiskModel disk)
        {
            // A null disk counts as unused, so an Optane controller with a missing fast or slow
            // disk is not excluded by this check.
            if (disk.IsNotNull())
            {
                // Needs IsPartOfHybrid to be exactly true and a hybrid disk model whose caching or
                // storage disk is this same object; ReferenceEquals compares identity, not value,
                // and HybridDiskModels is fetched again on every call.
                if( disk.IsPartOfHybrid == true &&
                    HybridDiskModels.ContainsAny(x => (ReferenceEquals(x.CachingDisk, disk) ||
                                                       ReferenceEquals(x.StorageDisk, disk)) ))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
