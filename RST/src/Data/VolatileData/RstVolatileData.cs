/*
 * Exposes the three collections that change during running operations, such as migration progress.
 * Each property read gets a source through the delegate and asks the factory for a new list, so
 * repeated reads show the current state.
 */
using Newtonsoft.Json.Linq;
using RST.Types;
using RstHsaMwRpcClientInterface;
using System;
using System.Collections.Generic;

namespace RST.Data.VolatileData
{
    /// <summary>
    /// Reads the collections that change while operations run; each getter fetches a fresh list.
    /// </summary>
    public class RstVolatileData : IRstVolatileData
    {
        private readonly Func<IRstDataSource> _source;
        private readonly IDataListFactory<JObject> _factory;

        public RstVolatileData(Func<IRstDataSource> source, IDataListFactory<JObject> factory)
        {
            _source = source;
            _factory = factory;
        }

        /// <summary>
        /// Reading any of these properties twice makes two service calls and may give two different
        /// lists.
        /// </summary>
        public IEnumerable<IOptaneOptimizationInfo> OptaneOptimizationInfoList => _factory.FetchObjectList<IOptaneOptimizationInfo, OptaneOptimizationInfo>(_source());
        public IEnumerable<IVolumeVolatile> VolumeVolatileList => _factory.FetchObjectList<IVolumeVolatile, VolumeVolatile>(_source());
        public IEnumerable<IVolatileOptaneMigrationProgress> VolatileOptaneMigrationProgressList => _factory.FetchObjectList<IVolatileOptaneMigrationProgress, VolatileOptaneMigrationProgress>(_source());
    }
}
