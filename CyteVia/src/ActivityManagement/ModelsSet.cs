/*
 * Turns one IRstData snapshot of storage hardware into linked model objects: ports, disks, optical
 * devices, volumes, arrays, controllers, Optane pairs, Optane statuses, Optane controllers and
 * hybrid disks. Each model is resolved from an Autofac lifetime scope with TypedParameter
 * arguments. The constructor runs the resolve steps in a fixed order because later steps search
 * the lists built by earlier ones: disks look up ports, arrays and controllers filter disk and
 * volume models, statuses read pair and controller models, and hybrid disks read disk and Optane
 * controller models. Third-party and hybrid steps are wrapped so that an exception leaves an empty
 * or partial list instead of failing construction. The lists are exposed as IEnumerable
 * properties, and Dispose disposes the items of five of them.
 */
using Autofac;
using RST.Data.SessionData;
using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.HybridDisk;
using RstInterfaces.Components.Port;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.ActivityManagement
{
    /// <summary>
    /// Holds the model lists for one data snapshot; each list is created during construction, so
    /// every property returns a non-null sequence once the constructor has returned.
    /// </summary>
    public class ModelsSet : IModelsSet, IDisposable
    {
        #region Fields

        /// <summary>
        /// Scope every model is resolved from; each model receives its data through TypedParameter
        /// arguments, which Autofac matches to constructor parameters by type.
        /// </summary>
        private ILifetimeScope _scope;

        /// <summary>
        /// Holds native hard-drive models only; optical drives from the same disk list go to
        /// _atapiDeviceModels instead.
        /// </summary>
        private List<IDiskModel> _diskModels;
        private List<IThirdPartyDiskModel> _thirdPartyDiskModels;
        private List<IVolumeModel> _volumeModels;
        private List<IArrayModel> _arrayModels;
        private List<IControllerModel> _controllerModels;
        private List<IThirdPartyControllerModel> _thirdPartyControllerModels;
        private List<IOptaneDiskPairModel> _optaneDiskPairModels;
        private List<IOptaneStatus> _optaneStatusModels;
        private List<IOptaneControllerModel> _optaneControllerModels;
        private List<IPortModel> _portModels;
        private List<ISystemInfoModel> _systemInfoModels;
        /// <summary>
        /// Shared by native and third-party disk resolution: whichever runs first creates it and
        /// both append to it.
        /// </summary>
        private List<IATAPIDeviceModel> _atapiDeviceModels;
        private List<IHybridDiskModel> _hybridDiskModels;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The call order is required. System info must exist before volumes, ports before disks
        /// look them up by DeviceId, and disk and volume models before arrays, controllers and
        /// Optane pairs. Pairs and controller models must exist before statuses, and statuses
        /// before Optane controllers. Moving a call earlier would hand it a null or incomplete
        /// list.
        /// </summary>
        public ModelsSet(IRstData data, ILifetimeScope scope)
        {
            _scope = scope;
            ResolveSystemInfo(data);
            ResolvePortModels(data);

            // Third-party ports are appended to the same _portModels list, so both native and
            // third-party disks can find their port by DeviceId.
            TryResolveThirdPartyPortModels(data);
            ResolveDiskModels(data);
            TryResolveThirdPartyDiskModels(data);

            ResolveVolumeModels(data);
            ResolveArrayModels(data);
            ResolveControllerModels(data);
            TryResolveThirdPartyControllerModels(data);
            ResolveOptaneDiskPairModels(data);
            ResolveOptaneStatuses(data);
            ResolveOptaneControllers(data);
            TryResolveHybridDiskModels(data);
        }

        #endregion Constructors

        #region Properties

        public IEnumerable<IArrayModel> ArrayModels
        {
            get { return _arrayModels; }
        }

        public IEnumerable<IControllerModel> ControllerModels
        {
            get { return _controllerModels; }
        }

        public IEnumerable<IThirdPartyControllerModel> ThirdPartyControllerModels
        {
            get { return _thirdPartyControllerModels; }
        }

        public IEnumerable<IDiskModel> DiskModels
        {
            get { return _diskModels; }
        }

        public IEnumerable<IThirdPartyDiskModel> ThirdPartyDiskModels
        {
            get { return _thirdPartyDiskModels; }
        }

        public IEnumerable<IOptaneControllerModel> OptaneControllerModels
        {
            get { return _optaneControllerModels; }
        }

        public IEnumerable<IOptaneDiskPairModel> OptaneDiskPairModels
        {
            get { return _optaneDiskPairModels; }
        }

        public IEnumerable<IOptaneStatus> OptaneStatusModels
        {
            get { return _optaneStatusModels; }
        }

        public IEnumerable<IVolumeModel> VolumeModels
        {
            get { return _volumeModels; }
        }

        public IEnumerable<IPortModel> PortModels
        {
            get { return _portModels; }
        }

        public IEnumerable<ISystemInfoModel> SystemInfoModels
        {
            get { return _systemInfoModels; }
        }

        public IEnumerable<IATAPIDeviceModel> ATAPIDeviceModels => _atapiDeviceModels;

        public IEnumerable<IHybridDiskModel> HybridDiskModels => _hybridDiskModels;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Disposes the items of the disk, volume, array, controller and Optane pair lists; the
        /// other lists are not touched here.
        /// </summary>
        public void Dispose()
        {
            _diskModels.DisposeItems();
            _volumeModels.DisposeItems();
            _arrayModels.DisposeItems();
            _controllerModels.DisposeItems();
            _optaneDiskPairModels.DisposeItems();
        }

        private void ResolveDiskModels(IRstData data)
        {
            _diskModels = new List<IDiskModel>();
            // Creates the optical list only when it is missing, so items already added are kept;
            // in the constructor this method runs first and creates it.
            if (_atapiDeviceModels.IsNull())
            {
                _atapiDeviceModels = new List<IATAPIDeviceModel>();
            }

            foreach (var disk in data.DiskList)
            {
                // Null when no port has this disk's Id as its DeviceId; the null is still passed
                // on to the model.
                var portModel = _portModels.Where(x => x.DeviceId == disk.Id).FirstOrDefault();
                // Takes the controller type of the first controller in the raw data whose Id
                // equals the disk's ControllerId.
                var controllerType = data.ControllerList.FirstOrDefault(c => c.Id == disk.ControllerId).ControllerType;

                // Device types other than HardDrive and OpticalDrive match no case and produce no
                // model at all.
                switch (disk.DeviceType)
                {
                    case DeviceTypeEnum.HardDrive:
                        var hardDiskModel = _scope.Resolve<IDiskModel>(new TypedParameter(typeof(IDisk), disk),
                                                                  new TypedParameter(typeof(IPortModel), portModel),
                                                                   new TypedParameter(typeof(ControllerTypeEnum), controllerType));
                        _diskModels.Add(hardDiskModel);
                        break;

                    case DeviceTypeEnum.OpticalDrive:
                        var atapiDeviceModel = _scope.Resolve<IATAPIDeviceModel>(new TypedParameter(typeof(IDisk), disk),
                                                                  new TypedParameter(typeof(IPortModel), portModel),
                                                                   new TypedParameter(typeof(ControllerTypeEnum), controllerType));
                        _atapiDeviceModels.Add(atapiDeviceModel);
                        break;
                }
            }
        }

        /// <summary>
        /// Splits third-party disks the same way as ResolveDiskModels. It runs inside
        /// TryResolveThirdPartyDiskModels, so an exception resets _thirdPartyDiskModels to empty,
        /// but optical models already appended to the shared _atapiDeviceModels stay there.
        /// </summary>
        private void ResolveThirdPartyDiskModels(IRstData data)
        {
            if (_atapiDeviceModels.IsNull())
            {
                _atapiDeviceModels = new List<IATAPIDeviceModel>();
            }
            _thirdPartyDiskModels = new List<IThirdPartyDiskModel>();

            foreach (var disk in data.ThirdPartyDiskList)
            {
                var portModel = _portModels.Where(x => x.DeviceId == disk.Id).FirstOrDefault();
                var controllerType = data.ThirdPartyControllerList.FirstOrDefault(c => c.Id == disk.ControllerId).ControllerType;

                switch (disk.DeviceType)
                {
                    case DeviceTypeEnum.HardDrive:
                        var hardDisk = _scope.Resolve<IThirdPartyDiskModel>(new TypedParameter(typeof(IThirdPartyDisk), disk),
                                                                 new TypedParameter(typeof(IPortModel), portModel),
                                                                  new TypedParameter(typeof(ControllerTypeEnum), controllerType));
                        _thirdPartyDiskModels.Add(hardDisk);
                        break;

                    case DeviceTypeEnum.OpticalDrive:
                        var atapiDeviceModel = _scope.Resolve<IATAPIDeviceModel>(new TypedParameter(typeof(IThirdPartyDisk), disk),
                                                                  new TypedParameter(typeof(IPortModel), portModel),
                                                                  new TypedParameter(typeof(ControllerTypeEnum), controllerType));
                        _atapiDeviceModels.Add(atapiDeviceModel);
                        break;
                }
            }
        }

        private void ResolveVolumeModels(IRstData data)
        {
            // A single IVolumeActions instance is resolved here and handed to every volume model
            // built by this call.
            var volumeActions = _scope.Resolve<IVolumeActions>();
            _volumeModels = new List<IVolumeModel>();
            // First system info model, or null when SystemInfoList was empty; every volume
            // receives the same one.
            var systemInfo = _systemInfoModels.FirstOrDefault();

            foreach (var volume in data.VolumeList)
            {
                // Don't import Recovery for now
                if (volume.RaidLevel != RaidLevelEnum.Recovery)
                {
                    var volumeModel = _scope.Resolve<IVolumeModel>(new TypedParameter(typeof(IVolumeActions), volumeActions),
                                                                   new TypedParameter(typeof(IVolume), volume),
                                                                   new TypedParameter(typeof(ISystemInfoModel), systemInfo));
                    _volumeModels.Add(volumeModel);
                }
            }
        }

        /// <summary>
        /// An array model is built only when at least one volume model carries the array's Id. For
        /// example, an array whose member disks carry its Id but no volume does is left out. The
        /// disk models matching the array are held in volumes and passed as
        /// IEnumerable&lt;IDiskModel&gt;; the volume models are held in disks and passed as
        /// IEnumerable&lt;IVolumeModel&gt;.
        /// </summary>
        private void ResolveArrayModels(IRstData data)
        {
            _arrayModels = new List<IArrayModel>();
            foreach (var array in data.RaidArrayList)
            {
                // Both Where results are deferred LINQ queries over the field lists, not copies;
                // Count() enumerates the volume query once, and the model receives the queries
                // themselves.
                var volumes = _diskModels.Where(x => x.ArrayId == array.Id);
                var disks = _volumeModels.Where(x => x.ArrayId == array.Id);
                if (disks.Count() > 0)
                {
                    var arrayModel = _scope.Resolve<IArrayModel>(new TypedParameter(typeof(IRaidArray), array),
                                                                 new TypedParameter(typeof(IEnumerable<IDiskModel>), volumes),
                                                                 new TypedParameter(typeof(IEnumerable<IVolumeModel>), disks));
                    _arrayModels.Add(arrayModel);
                }
            }
        }

        /// <summary>
        /// Controllers with no disk model are skipped. A controller that has only optical drives
        /// therefore gets no model, because optical drives never enter _diskModels.
        /// </summary>
        private void ResolveControllerModels(IRstData data)
        {
            _controllerModels = new List<IControllerModel>();
            foreach (var controller in data.ControllerList)
            {
                var disks = _diskModels.Where(x => x.ControllerId == controller.Id);
                if (disks.Any())
                {
                    var controllerModel = _scope.Resolve<IControllerModel>(new TypedParameter(typeof(IController), controller),
                                                                           new TypedParameter(typeof(IEnumerable<IRaidType>), data.RaidTypeList),
                                                                           new TypedParameter(typeof(IEnumerable<IDiskModel>), disks));
                    _controllerModels.Add(controllerModel);
                }
            }
        }

        /// <summary>
        /// Reads _thirdPartyDiskModels, so if third-party disk resolution failed and left that list
        /// empty, no third-party controller model is built.
        /// </summary>
        private void ResolveThirdPartyControllerModels(IRstData data)
        {
            _thirdPartyControllerModels = new List<IThirdPartyControllerModel>();
            foreach (var controller in data.ThirdPartyControllerList)
            {
                var disks = _thirdPartyDiskModels.Where(x => x.ControllerId == controller.Id);
                if (disks.Any())
                {
                    var controllerModel = _scope.Resolve<IThirdPartyControllerModel>(new TypedParameter(typeof(IThirdPartyController), controller),
                                                                                     new TypedParameter(typeof(IEnumerable<IRaidType>), data.RaidTypeList),
                                                                                     new TypedParameter(typeof(IEnumerable<IThirdPartyDiskModel>), disks));
                    _thirdPartyControllerModels.Add(controllerModel);
                }
            }
        }

        /// <summary>
        /// A pair model is built only when both handles match disk models, the two Ids differ and
        /// the fast disk reports IsOptaneModule as true; a null or false flag skips the pair. For
        /// example, SlowDiskHandle 3 with FastDiskHandle 3 names one disk and is rejected.
        /// </summary>
        private void ResolveOptaneDiskPairModels(IRstData data)
        {
            _optaneDiskPairModels = new List<IOptaneDiskPairModel>();

            foreach (var diskPair in data.OptaneDiskPairList)
            {
                var slowDiskModel = _diskModels.FirstOrDefault(d => d.Id == diskPair.SlowDiskHandle);
                var fastDiskModel = _diskModels.FirstOrDefault(d => d.Id == diskPair.FastDiskHandle);

                if (slowDiskModel is not null && fastDiskModel is not null && slowDiskModel.Id != fastDiskModel.Id)
                {
                    if (fastDiskModel is IDiskModel model)
                    {
                        if (model.IsOptaneModule.HasValue)
                        {
                            if (model.IsOptaneModule.Value)
                            {
                                var optaneDiskPairModel = _scope.Resolve<IOptaneDiskPairModel>(new TypedParameter(typeof(IOptaneDiskPair),
                                                                                                                  diskPair),
                                                                                               new TypedParameter(typeof(IDiskModel),
                                                                                                                  slowDiskModel),
                                                                                               new TypedParameter(typeof(IDiskModel),
                                                                                                                  fastDiskModel));
                                // The Resolve result is checked against null before it is added,
                                // so this step adds no null entries.
                                if (optaneDiskPairModel is not null)
                                {
                                    _optaneDiskPairModels.Add(optaneDiskPairModel);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one status per OptaneInfoList entry from a three-flag tuple ordered as: a valid
        /// pair exists on this controller, the recovered transition is required, accelerate-mode
        /// validation is required.
        /// </summary>
        private void ResolveOptaneStatuses(IRstData data)
        {
            _optaneStatusModels = new List<IOptaneStatus>();

            foreach (var optaneInfo in data.OptaneInfoList)
            {
                // A pair counts only if it is valid and both its fast and slow disks sit on the
                // info's controller.
                var hasOptaneDiskPair = _optaneDiskPairModels.Any(dp => dp.IsValid
                                      && dp.FastDisk.ControllerId == optaneInfo.ControllerID
                                      && dp.SlowDisk.ControllerId == optaneInfo.ControllerID);

                // Reads the raw pair data rather than the pair models and is not filtered by
                // controller, so every status built in one call gets the same value. It is true
                // when any pair has Unknown status and lists AccelerateMode among its required
                // actions.
                var isAccelerateModeValidationRequired = data.OptaneDiskPairList.Any(dp => dp.OptaneDiskPairStatus == OptaneDiskPairStatusEnum.Unknown
                                                       && dp.ActionsRequired.Contains(OptaneDiskPairActionRequiredEnum.AccelerateMode));

                var controller = _controllerModels.FirstOrDefault(c => c.Id == optaneInfo.ControllerID);

                // If no controller model has this Id, both operands are null and the lifted
                // comparison yields false. For example, 1 needed slot with 2 remaining gives true,
                // and 2 needed with 1 remaining gives false.
                var isRecoveredTransitionRequired = controller?.OptaneNeededVolumeSlots <= controller?.RemainingVolumeSlots;

                var status = (hasOptaneDiskPair, isRecoveredTransitionRequired, isAccelerateModeValidationRequired);
                var statusModel = _scope.Resolve<IOptaneStatus>(new TypedParameter(typeof(IOptaneInfo), optaneInfo),
                                                                new TypedParameter(typeof((bool, bool, bool)), status));
                _optaneStatusModels.Add(statusModel);
            }
        }

        /// <summary>
        /// The Join keeps only info entries whose ControllerID matches a controller model that
        /// supports IsOptaneAccelerationAvailable; the other entries get no Optane controller
        /// model.
        /// </summary>
        private void ResolveOptaneControllers(IRstData data)
        {
            _optaneControllerModels = new List<IOptaneControllerModel>();
            var controllerModelsWithOptaneFeature = _controllerModels.Where(c => c.IsFeatureSupported(ControllerFeaturesEnum.IsOptaneAccelerationAvailable));

            var correctControllerAndOptaneInfoPairs = data.OptaneInfoList
                .Join(controllerModelsWithOptaneFeature,
                      info => info.ControllerID,
                      controller => controller.Id,
                      (info, controller) => info);

            foreach (var optaneInfo in correctControllerAndOptaneInfoPairs)
            {
                // The storage disks are the disk models on this controller whose Id equals either
                // the accelerated disk handle or the fast disk handle.
                var storageDisks = _diskModels.Where(d => d.ControllerId == optaneInfo.ControllerID
                                                           && (d.Id == optaneInfo.AcceleratedDiskHandle || d.Id == optaneInfo.FastDiskHandle));
                // The model is skipped when no status has this ControllerId; if several do, the
                // first one is used.
                var status = _optaneStatusModels.FirstOrDefault(s => s.ControllerId == optaneInfo.ControllerID);
                var controllerModel = _controllerModels.FirstOrDefault(x => x.Id == optaneInfo.ControllerID);

                if (status is not null)
                {
                    var optaneControllerModel = _scope.Resolve<IOptaneControllerModel>(new TypedParameter(typeof(IOptaneInfo), optaneInfo),
                                                                                       new TypedParameter(typeof(IControllerModel), controllerModel),
                                                                                       new TypedParameter(typeof(IEnumerable<IOptaneDiskPairModel>), _optaneDiskPairModels),
                                                                                       new TypedParameter(typeof(IEnumerable<IDiskModel>), storageDisks),
                                                                                       new TypedParameter(typeof(IOptaneStatus), status));
                    _optaneControllerModels.Add(optaneControllerModel);
                }
            }
        }

        /// <summary>
        /// Runs before the third-party variant, which appends to the list created here.
        /// </summary>
        private void ResolvePortModels(IRstData data)
        {
            if (_portModels.IsNull())
            {
                _portModels = new List<IPortModel>();
            }

            foreach (var physicalInterface in data.PhysicalInterfaceList)
            {
                var portModel = _scope.Resolve<IPortModel>(new TypedParameter(typeof(IPhysicalInterface), physicalInterface));
                _portModels.Add(portModel);
            }
        }

        private void ResolveThirdPartyPortModels(IRstData data)
        {
            // Ports are gathered in a local list and added with a single AddRange. If any Resolve
            // throws, none of the third-party ports reach _portModels, and the native ports stay
            // intact.
            var list = new List<IPortModel>();

            if (_portModels.IsNull())
            {
                _portModels = new List<IPortModel>();
            }

            foreach (var physicalInterface in data.ThirdPartyPhysicalInterfaceList)
            {
                var portModel = _scope.Resolve<IPortModel>(new TypedParameter(typeof(IThirdPartyPhysicalInterface), physicalInterface));
                list.Add(portModel);
            }
            _portModels.AddRange(list);
        }

        private void ResolveSystemInfo(IRstData data)
        {
            _systemInfoModels = new List<ISystemInfoModel>();
            foreach (var systemModel in data.SystemInfoList)
            {
                var systemInfoModel = _scope.Resolve<ISystemInfoModel>(new TypedParameter(typeof(ISystemInfo), systemModel));
                _systemInfoModels.Add(systemInfoModel);
            }
        }

        /// <summary>
        /// For each hybrid set, picks the first Cache-type disk model and the first Storage-type
        /// disk model whose Id appears in the set's DiskIds. A model is built when at least one of
        /// the two is found, and a missing one is passed as null inside the tuple. It reads
        /// DiskModels and OptaneControllerModels, so it must run after both have been resolved.
        /// </summary>
        private void ResolveHybridDiskModels(IEnumerable<IHybridDiskSet> hybridDisksSet)
        {
            _hybridDiskModels = new List<IHybridDiskModel>();
            foreach (var hybridDiskDataModel in hybridDisksSet)
            {
                var cacheDiskModel = DiskModels.FirstOrDefault(x => x.HybridNvmeDiskType == HybridNvmeDiskType.Cache
                                                                    && hybridDiskDataModel.DiskIds.ContainsAny(y => y == x.Id));

                var storageDiskModel = DiskModels.FirstOrDefault(x => x.HybridNvmeDiskType == HybridNvmeDiskType.Storage
                                                                      && hybridDiskDataModel.DiskIds.ContainsAny(y => y == x.Id));

                if (cacheDiskModel.IsNotNull() || storageDiskModel.IsNotNull())
                {
                    // Looks for the Optane controller model whose fast and slow disks match the
                    // found pair; when a disk is missing, the null-conditional makes its compared
                    // Id null. Only Item1 of the returned tuple is used.
                    var optaneDiskPairModel = OptaneControllerModels.TrySingleOrDefault(x => x.FastDisk.Id == cacheDiskModel?.Id
                                                                                     && x.SlowDisk.Id == storageDiskModel?.Id).Item1;

                    var hybridDiskModel = _scope.Resolve<IHybridDiskModel>(new TypedParameter(typeof((IDiskModel, IDiskModel)),
                                                                                              (cacheDiskModel, storageDiskModel)),
                                                                           new TypedParameter(typeof(IHybridDiskSet), hybridDiskDataModel),
                                                                           new TypedParameter(typeof(IOptaneControllerModel), optaneDiskPairModel));

                    _hybridDiskModels.Add(hybridDiskModel);
                }
            }
        }

        /// <summary>
        /// Any exception replaces the hybrid list with a new empty one, which also drops items
        /// added before the failure.
        /// </summary>
        private void TryResolveHybridDiskModels(IRstData rstData)
        {
            try
            {
                ResolveHybridDiskModels(rstData.HybridDiskSetList);
            }
            catch
            {
                _hybridDiskModels = new List<IHybridDiskModel>();
            }
        }

        /// <summary>
        /// On any exception, third-party controllers fall back to an empty list so that
        /// construction can continue.
        /// </summary>
        private void TryResolveThirdPartyControllerModels(IRstData data)
        {
            try
            {
                ResolveThirdPartyControllerModels(data);
            }
            catch
            {
                _thirdPartyControllerModels = new List<IThirdPartyControllerModel>();
            }
        }

        private void TryResolveThirdPartyDiskModels(IRstData data)
        {
            try
            {
                ResolveThirdPartyDiskModels(data);
            }
            catch
            {
                _thirdPartyDiskModels = new List<IThirdPartyDiskModel>();
            }
        }

        /// <summary>
        /// Exceptions are swallowed without touching _portModels; because
        /// ResolveThirdPartyPortModels adds only in its last step, the native ports are kept.
        /// </summary>
        private void TryResolveThirdPartyPortModels(IRstData data)
        {
            try
            {
                ResolveThirdPartyPortModels(data);
            }
            catch
            {
            }
        }

        #endregion Methods
    }
}
