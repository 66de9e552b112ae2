/*
 * Keeps snapshots of storage components: disks in no array, all arrays, unpopulated ports, Optane
 * controllers and ATAPI devices. The lists are fetched from the supplied functions in the
 * constructor and again whenever the refresh action raises DataRefreshed. After each refresh,
 * Reload tells listeners to read the properties again. Rescan only asks the refresh action to
 * refresh, and the lists change once DataRefreshed arrives.
 */
using RstInterfaces;
using RstInterfaces.Base;
using RstInterfaces.Components;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.Port;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Manage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Manage
{
    public class ManageModel : IManageModel, IRefreshable
    {
        /// <summary>
        /// A disk whose ArrayId equals this value is treated as belonging to no array.
        /// </summary>
        const UInt32 NoArrayIdAttached = 0;

        private IEnumerable<IDiskModel> _diskModels;

        private IEnumerable<IArrayModel> _arrayModels;

        private IEnumerable<IPortModel> _portModels;

        private IEnumerable<IOptaneControllerModel> _optaneControllerModels;

        private IEnumerable<IATAPIDeviceModel> _atapiDeviceModels;

        private Func<IEnumerable<IDiskModel>> _diskModelsFunc;

        private Func<IEnumerable<IArrayModel>> _arrayModelsFunc;

        private Func<IEnumerable<IPortModel>> _portModelsFunc;

        private Func<IEnumerable<IOptaneControllerModel>> _optaneControllerModelsFunc;

        private Func<IEnumerable<IATAPIDeviceModel>> _atapiDeviceModelsFunc;

        private IRefreshAction _refreshAction;

        public ManageModel(  Func<IEnumerable<IDiskModel>> diskModelsFunc,
                             Func<IEnumerable<IArrayModel>> arrayModelsFunc,
                             Func<IEnumerable<IPortModel>> emptyPortModelsFunc,
                             IRefreshAction refreshAction,
                             Func<IEnumerable<IOptaneControllerModel>> optaneControllerModelsFunc,
                             Func<IEnumerable<IATAPIDeviceModel>> atapiDeviceModelsFunc)
        {
            _refreshAction = refreshAction;
            _diskModelsFunc = diskModelsFunc;
            _arrayModelsFunc = arrayModelsFunc;
            _portModelsFunc = emptyPortModelsFunc;
            _optaneControllerModelsFunc = optaneControllerModelsFunc;
            _atapiDeviceModelsFunc = atapiDeviceModelsFunc;
            
            // Each function is invoked once here; the Where filters are deferred, so they run over
            // the sequence captured now each time a property is enumerated.
            _diskModels = _diskModelsFunc.Invoke().Where(x => x.ArrayId == NoArrayIdAttached);
            _arrayModels = _arrayModelsFunc.Invoke();
            _portModels = _portModelsFunc.Invoke().Where(x => !x.IsPopulated);
            _optaneControllerModels = _optaneControllerModelsFunc.Invoke();
            _atapiDeviceModels = _atapiDeviceModelsFunc.Invoke();

            // Subscribing last means a refresh cannot reach this instance before every field is
            // set.
            _refreshAction.DataRefreshed += RefreshData;
        }

        public event EventHandler Reload;

        public IEnumerable<IDiskModel> DiskModels => _diskModels;
        public IEnumerable<IArrayModel> ArrayModels => _arrayModels;
        public IEnumerable<IPortModel> PortModels => _portModels;
        public IEnumerable<IOptaneControllerModel> OptaneControllerModels => _optaneControllerModels;
        public IEnumerable<IATAPIDeviceModel> ATAPIDeviceModels => _atapiDeviceModels;

        /// <summary>
        /// The fields are replaced before Reload is raised, so Reload handlers see the new lists.
        /// </summary>
        public void RefreshData(object sender, EventArgs args)
        {
            _diskModels = _diskModelsFunc.Invoke().Where(x => x.ArrayId == NoArrayIdAttached);
            _arrayModels = _arrayModelsFunc.Invoke();
            _portModels = _portModelsFunc.Invoke().Where(x => !x.IsPopulated);
            _optaneControllerModels = _optaneControllerModelsFunc.Invoke();
            _atapiDeviceModels = _atapiDeviceModelsFunc.Invoke();

            Reload?.Invoke(this, new EventArgs());
        }

        public void Rescan()
        {
            // New lists arrive only through RefreshData, once the refresh action raises
            // DataRefreshed.
            _refreshAction.TryRefreshData();
        }
    }
}
