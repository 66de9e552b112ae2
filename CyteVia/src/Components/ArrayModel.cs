/*
 * Holds the state of one RAID array together with the disk and volume models that belong to it.
 * Scalar fields are copied from a raw array record through AutoMap. Each Update replaces those
 * fields and both collections before it raises Updated, so listeners read the new values. Dispose
 * passes disposal on to the volumes first and then the disks, only once.
 */
using System;
using System.Collections.Generic;
using Autofac.Features.AttributeFilters;
using NLog;
using RST.Types;
using RstInterfaces.Components;
using RstInterfaces.Verifiers;
using RstUtils;

namespace CyteVia.Components
{
    public class ArrayModel : IArrayModel
    {
        private ILogger _logger;
        private IVerifier<IArrayModel> _arrayDisksExpansionVerifier;
        private IVerifier<IArrayModel> _arrayVolumeExpansionVerifier;

        /// <summary>
        /// Maps only the scalar fields. Disks, Volumes and both verifiers stay null, and Updated is
        /// not raised.
        /// </summary>
        public ArrayModel(IRaidArray data, ILogger logger)
        {
            _logger = logger;
            AutoMap.MapProperties(data, this, logger);
        }

        public ArrayModel(IRaidArray data,
            IEnumerable<IDiskModel> diskModels, 
            IEnumerable<IVolumeModel> volumeModels,
            ILogger logger,
            [KeyFilter(VerifiersEnum.ArrayDiskExpansion)]IVerifier<IArrayModel> arrayDisksExpansionVerifier,
            [KeyFilter(VerifiersEnum.ArrayVolumeExpansion)]IVerifier<IArrayModel> arrayVolumeExpansionVerifier)
        {
            IsDisposed = false;
            _logger = logger;
            _arrayDisksExpansionVerifier = arrayDisksExpansionVerifier;
            _arrayVolumeExpansionVerifier = arrayVolumeExpansionVerifier;
            // Updated fires inside this call, but no handler can be attached yet, so here it only
            // fills the state.
            Update(data, diskModels, volumeModels);
        }

        private void OnUpdated()
        {
            Updated?.Invoke(this, new EventArgs());
        }

        public event EventHandler Updated;

        [MapAttribute]
        public string Name { get; private set; }

        [MapAttribute]
        public uint Id { get; private set; }

        [MapAttribute]
        public ArrayStateEnum State { get; private set; }

        [MapAttribute]
        public ulong TotalSize { get; private set; }

        [MapAttribute]
        public ulong FreeSize { get; private set; }

        [MapAttribute]
        public WriteCachePolicyEnum IsWriteCacheEnabled { get; private set; }

        [MapAttribute]
        public ulong MinDiskSize { get; private set; }

        [MapAttribute]
        public uint? NumberOfDisks { get; private set; }

        [MapAttribute]
        public uint? NumberOfVolumes { get; private set; }

        [MapAttribute]
        public uint ControllerId { get; private set; }

        public IEnumerable<IDiskModel> Disks { get; set; }

        public IEnumerable<IVolumeModel> Volumes { get; set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// The sequences are stored by reference, so later changes to the passed collections show
        /// through Disks and Volumes.
        /// </summary>
        public void Update(IRaidArray data, IEnumerable<IDiskModel> diskModels, IEnumerable<IVolumeModel> volumeModels)
        {
            AutoMap.MapProperties(data, this, _logger);
            Disks = diskModels;
            Volumes = volumeModels;
            OnUpdated();
        }

        public void Dispose()
        {
            // This guard makes a second Dispose a no-op, so the volumes and disks are not disposed
            // twice.
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            Volumes.DisposeItems();
            Disks.DisposeItems();
        }
    }
}
