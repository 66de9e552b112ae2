/*
 * Exposes each element collection of the storage service as a property that, on every read, gets a
 * source through the delegate and has the factory build a new list of concrete classes returned
 * through their interfaces. Nothing is cached, so every read costs a service call and two reads of
 * one property can return different lists. A caller that needs one consistent view has to keep the
 * list it got.
 */
using Newtonsoft.Json.Linq;
using RST.Types;
using RstHsaMwRpcClientInterface;
using System;
using System.Collections.Generic;

namespace RST.Data.SessionData
{
    /// <summary>
    /// Reads every element collection from the service; each getter fetches a fresh list.
    /// </summary>
    public class RstData : IRstData
    {
        private readonly Func<IRstDataSource> _source;
        private readonly IDataListFactory<JObject> _factory;

        public RstData(Func<IRstDataSource> source, IDataListFactory<JObject> factory)
        {
            _source = source;
            _factory = factory;
        }

        public IEnumerable<IController> ControllerList => Fetch<IController, Controller>();
        public IEnumerable<IDisk> DiskList => Fetch<IDisk, Disk>();
        public IEnumerable<IHybridDiskSet> HybridDiskSetList => Fetch<IHybridDiskSet, HybridDiskSet>();
        public IEnumerable<IOptaneDiskPair> OptaneDiskPairList => Fetch<IOptaneDiskPair, OptaneDiskPair>();
        public IEnumerable<IOptaneInfo> OptaneInfoList => Fetch<IOptaneInfo, OptaneInfo>();
        public IEnumerable<IRaidType> RaidTypeList => Fetch<IRaidType, RaidType>();
        public IEnumerable<IVolume> VolumeList => Fetch<IVolume, Volume>();
        public IEnumerable<IRaidArray> RaidArrayList => Fetch<IRaidArray, RaidArray>();
        public IEnumerable<IPhysicalInterface> PhysicalInterfaceList => Fetch<IPhysicalInterface, PhysicalInterface>();
        public IEnumerable<ISystemInfo> SystemInfoList => Fetch<ISystemInfo, SystemInfo>();
        public IEnumerable<IThirdPartyController> ThirdPartyControllerList => Fetch<IThirdPartyController, ThirdPartyController>();
        public IEnumerable<IThirdPartyDisk> ThirdPartyDiskList => Fetch<IThirdPartyDisk, ThirdPartyDisk>();
        public IEnumerable<IThirdPartyPhysicalInterface> ThirdPartyPhysicalInterfaceList => Fetch<IThirdPartyPhysicalInterface, ThirdPartyPhysicalInterface>();

        /// <summary>
        /// The constraints tie the concrete class to the JObject data type, to the interface it is
        /// returned as and to a parameterless constructor. Adding a collection therefore needs only
        /// one more property line naming an interface and a class that meets all three.
        /// </summary>
        private List<TInterface> Fetch<TInterface, TClass>() where TClass : IRstDataType<JObject>, TInterface, new()
        {
            return _factory.FetchObjectList<TInterface, TClass>(_source());
        }

        /// <summary>
        /// Empty because the class holds nothing to release: the source comes from the delegate on
        /// each read and is not stored.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
