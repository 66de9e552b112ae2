/*
 * Exposes the service's volatile data as model objects. Each property getter reads the current raw
 * list from the injected volatile data. It then resolves one model per entry from the Autofac
 * scope, passing the entry as a typed constructor parameter. Nothing is cached, so every read
 * builds new model instances from whatever the lists hold at that moment. Volume data gets extra
 * handling, so a failed read yields an empty sequence instead of an exception.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using NLog;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RST.Data.VolatileData;
using RST.Data;
using RST.Types;

namespace CyteVia.ActivityManagement
{
    public class VolatileModelsSet : IVolatileModelsSet
    {
        private ILifetimeScope _scope;
        private ILogger _logger;
        private IRstVolatileData _volatileData;
        public VolatileModelsSet(IRstVolatileData volatileData,ILifetimeScope scope)
        {
            _scope = scope;
            // The logger comes from the same scope that later builds the models, resolved once at
            // construction.
            _logger = scope.Resolve<ILogger>();
            _volatileData = volatileData;
        }

        public IEnumerable<IVolatileOptaneMigrationModel> VolatileOptaneMigrationModels
        {
            get
            {
                return ResolveVolatileOptaneMigrationModels(_volatileData);
            }
        }

        public IEnumerable<IVolumeVolatileModel> VolumeVolatileModels
        {
            get
            {
               return ResolveVolatileVolumeModels(_volatileData);
            }
        }

		public IEnumerable<IOptaneOptimizationInfoModel> VolatileOptaneOptimizationModels
		{
			get
			{
				return ResolveVolatileOptaneOptimizationModels(_volatileData);
			}
		}

		private IEnumerable<IOptaneOptimizationInfoModel> ResolveVolatileOptaneOptimizationModels(IRstVolatileData volatileData)
		{
			IList<IOptaneOptimizationInfoModel> list = new List<IOptaneOptimizationInfoModel>();
			foreach (IOptaneOptimizationInfo optaneOptimizationInfo in volatileData.OptaneOptimizationInfoList)
			{
				// TypedParameter matches a constructor parameter by its type, so the registered
				// model must accept an IOptaneOptimizationInfo for this to resolve.
				IOptaneOptimizationInfoModel instance = _scope.Resolve<IOptaneOptimizationInfoModel>(new TypedParameter(typeof(IOptaneOptimizationInfo), optaneOptimizationInfo));
				list.Add(instance);
			}
			return list;
		}

		private IEnumerable<IVolatileOptaneMigrationModel> ResolveVolatileOptaneMigrationModels(IRstVolatileData data)
        {
            IList<IVolatileOptaneMigrationModel> list = new List<IVolatileOptaneMigrationModel>();
            foreach (var journal in data.VolatileOptaneMigrationProgressList)
            {
                IVolatileOptaneMigrationModel instance = this._scope.Resolve<IVolatileOptaneMigrationModel>(new TypedParameter(typeof(IVolatileOptaneMigrationProgress), journal));
                list.Add(instance);
            }
            return list;
        }

        private IEnumerable<IVolumeVolatileModel>ResolveVolatileVolumeModels(IRstVolatileData data)
        {
            _scope.Resolve<IVolumeActions>();
            IList<IVolumeVolatileModel> list = new List<IVolumeVolatileModel>();
            // Starts empty so that a failed read below leaves nothing to iterate.
            IEnumerable<IVolumeVolatile> enumerable = new List<IVolumeVolatile>().AsEnumerable<IVolumeVolatile>();
            try
            {
                enumerable = data.VolumeVolatileList;
            }
            catch
            {
                // Any exception from reading the list is logged and swallowed, and the method then
                // returns an empty list.
                _logger.Warn("VolumeVolatileList wasn't recived from service");
            }
            foreach (IVolumeVolatile volume in enumerable)
            {
                IVolumeVolatileModel instance = _scope.Resolve<IVolumeVolatileModel>(new TypedParameter(typeof(IVolumeVolatile), volume));
                list.Add(instance);
            }
            return list;
        }
    }
}
