/*
 * Decides whether a disk can serve as the rebuild target for a volume. Validate looks up the
 * volume's array through the injected array source on every call, then checks the disk's own
 * properties and controller features. It finishes with IsDiskCompatibleWithArray, which compares
 * the candidate with each disk already in that array. The error list starts as the unknown-error
 * code and is emptied only on success.
 */
using Autofac.Features.AttributeFilters;
using RST.Types;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Verifiers
{
    public class DiskForVolumeRebuildVerifier : IVerifier<(IDiskModel Disk, IVolumeModel Volume)>
    {
        private IVerifier<(ControllerFeaturesEnum features, uint controllerId)> _featureVerifier;
        /// <summary>
        /// Called on each Validate, so every check sees the array list as it is at that moment.
        /// </summary>
        private Func<IEnumerable<IArrayModel>> _arrayModelsFunc;

        public DiskForVolumeRebuildVerifier([KeyFilter(VerifiersEnum.FEATURE_VERIFIER)] IVerifier<(ControllerFeaturesEnum features, uint controllerId)> featureVerifier, Func<IEnumerable<IArrayModel>> arrayModelsFunc)
        {
            HasError = false;
            _featureVerifier = featureVerifier;
            _arrayModelsFunc = arrayModelsFunc;
        }

        #region Properties

        public bool HasError { get; private set; }
        public string ErrorMessage { get; private set; }

        #endregion

        #region Methods

        public bool Validate((IDiskModel Disk, IVolumeModel Volume) param, out IEnumerable<ErrorCode> errors)
        {
            errors = ErrorCode.DPR_UnknownError.ForSingle();
            HasError = false;
            var disk = param.Disk;
            var volume = param.Volume;
            // Yields null when no array has the volume's ArrayId. The later IsNotNull test turns
            // that case into a plain rejection.
            var array = _arrayModelsFunc().FirstOrDefault(a => a.Id == volume.ArrayId);

            // The conditions are ordered so that array.IsNotNull() runs before
            // IsDiskCompatibleWithArray, which reads array.Disks. A disk that is VROC, smaller
            // than the two-gigabyte floor, not NORMAL PASSTHROUGH, hybrid, on a controller without
            // two-terabyte boot support, or a system disk fails before the array is touched.
            if (disk.DeviceType != DeviceTypeEnum.VROC &&
                disk.TotalSize >= Size.ControllerTwoGigaBytes &&
                disk.State == DiskStateEnum.NORMAL &&
                disk.Usage == DiskUsageEnum.PASSTHROUGH &&
                disk.IsPartOfHybrid == false &&
                _featureVerifier.Validate((ControllerFeaturesEnum.CAN_BOOT_TWO_TB_ARRAY, disk.ControllerId)) &&
                !disk.IsSystemDisk &&
                array.IsNotNull() &&
                IsDiskCompatibleWithArray(disk, array, volume.RaidLevel))
            {
                errors = Enumerable.Empty<ErrorCode>();
                return true;
            }

            HasError = true;
            return false;
        }

        private bool IsDiskCompatibleWithArray(IDiskModel disk, IArrayModel parentArray, RaidLevelEnum raidLevel)
        {
            // Port location matters when the controller supports port-attached disks, or when the
            // volume is ROOT level.
            bool multiPort = _featureVerifier.Validate((ControllerFeaturesEnum.PORT_ATTACHED_SUPPORTED, disk.ControllerId)) || raidLevel == RaidLevelEnum.ROOT;

            foreach (var item in parentArray.Disks)
            {
                // The candidate must be at least as large as any member that is a system disk or
                // already marked for rebuild. For example, a 480-unit candidate against a 500-unit
                // member returns false.
                if (item.IsSystemDisk || item.Usage == DiskUsageEnum.FOR_VOLUME_REBUILD)
                {
                    if (disk.TotalSize < item.TotalSize)
                    {
                        return false;
                    }
                }
                // When both disks have a port model and port location matters, internal and
                // external disks may not be mixed.
                if (item.PortModelId.IsNotNull() && disk.PortModelId.IsNotNull() && multiPort)
                {
                    if (item.IsExternal != disk.IsExternal)
                    {
                        return false;
                    }
                }
                // Spare members are skipped. Every other member must match the candidate's disk
                // type and preboot visibility. An array with no disks lets any candidate pass.
                if (item.State != DiskStateEnum.SPARE && (disk.Type != item.Type || disk.IsPrebootVisible != item.IsPrebootVisible))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
