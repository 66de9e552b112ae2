/*
 * Groups a caching disk and a storage disk with the Optane controller that accelerates them,
 * identified by the hybrid set's Id.
 */
namespace CyteVia.Components
{
    using RST.Types;
    using RstInterfaces.Components;
    using RstInterfaces.Components.HybridDisk;
    using RstUtils;

    public class HybridDiskModel : IHybridDiskModel
    {
        #region Fields

        private readonly IHybridDiskSet _hybridDataModel;
        private readonly IOptaneControllerModel _optaneControllerModel;

        #endregion

        #region .ctor

        /// <summary>
        /// The tuple order fixes the roles: Item1 becomes the caching disk and Item2 the storage
        /// disk. Only hybridDisk is checked for null.
        /// </summary>
        public HybridDiskModel((IDiskModel, IDiskModel) hybridPair, IOptaneControllerModel optaneControllerModel, IHybridDiskSet hybridDisk)
        {
            hybridDisk.ThrowOnNull(nameof(hybridDisk));
            _hybridDataModel = hybridDisk;
            this._optaneControllerModel = optaneControllerModel;            
            this.CachingDisk = hybridPair.Item1;
            this.StorageDisk = hybridPair.Item2;
            this.OptaneController = _optaneControllerModel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read live from the hybrid set on each access.
        /// </summary>
        public uint Id => _hybridDataModel.Id;

        public IDiskModel CachingDisk { get; private set; }

        public IDiskModel StorageDisk { get; private set; }

        public IOptaneControllerModel OptaneController { get; private set; }

        /// <summary>
        /// Falls back to false when no controller model was supplied.
        /// </summary>
        public bool IsOptaneEnabled => _optaneControllerModel?.IsOptaneEnabled ?? false;

        #endregion
    }
}
