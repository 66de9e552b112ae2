using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstInterfaces.Performance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyteVia.Performance
{
    /// <summary>
    /// Reports and toggles LPM using the first system info model, cached and replaced after each
    /// change.
    /// </summary>
    public class PerformanceModel : IPerformanceModel
    {
        private ISystemActions _performanceActions;
        private IRefreshAction _refreshAction;
        private ISystemInfoModel _systemInfoModel;
        private Func<IEnumerable<ISystemInfoModel>> _systemInfoModelsFunc;

        public PerformanceModel(ISystemActions performanceActions, IRefreshAction refreshAction, Func<IEnumerable<ISystemInfoModel>> systemInfoModelsFunc)
        {
            _performanceActions = performanceActions;
            _refreshAction = refreshAction;
            _systemInfoModelsFunc = systemInfoModelsFunc;
            // With no system info model this is null, and IsLPMOn then throws.
            _systemInfoModel = _systemInfoModelsFunc.Invoke().FirstOrDefault();
        }

        public bool IsLPMOn => _systemInfoModel.LPMStatus;

        /// <summary>
        /// This function sets LPM to the passed state, refreshes the data and gets the new SystemInfoModel.
        /// </summary>
        /// <param name="status">the new status for LPM</param>
        /// <returns>the result of the operation</returns>
        public async Task<bool> SetLPMStatus(bool status)
        {
            var result = await _performanceActions.SetLPMAction.InvokeAsync(status);
            // Runs even when the set action failed. The refresh must finish before the model is
            // read again, so the new instance reflects the change.
            await _refreshAction.TryRefreshData();
            _systemInfoModel = _systemInfoModelsFunc.Invoke().FirstOrDefault();

            return result;
        }
    }
}
