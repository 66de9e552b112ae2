/*
 * Decides whether one disk can be added to one array. The disk must not be a system disk, and must
 * pass the injected disk-for-RAID and disk-set compatibility verifiers against the array's current
 * disks. It must be on the array's controller, be at least as large as the array's minimum disk
 * size, and not be an SSD joining an array with accelerated volumes. The checks short-circuit in
 * that order, so the local checks run only after both injected verifiers succeed.
 */
using Autofac.Features.AttributeFilters;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using System.Collections.Generic;
using System.Linq;
using static RstUtils.Verifiers.VeriferExtension;
using RstUtils;
using RST.Types;

namespace CyteVia.Verifiers
{
    public class DiskAddToArrayVerifier : IVerifier<(IArrayModel, IDiskModel)>
    {

        IVerifier<IDiskModel> _diskForRaidVerifier;
        IVerifier<(IDiskModel, IEnumerable<IDiskModel>)> _diskCompatibilityWithDiskSetVerifier;

        public DiskAddToArrayVerifier([KeyFilter(VerifiersEnum.DiskForRaidVerifier)] IVerifier<IDiskModel> diskForRaidVerifier,
            [KeyFilter(VerifiersEnum.DiskCompatibilityWithDisksSetVerifier)] IVerifier<(IDiskModel, IEnumerable<IDiskModel>)> diskCompatibilityWithDiskSetVerifier)
        {
            _diskForRaidVerifier = diskForRaidVerifier;
            _diskCompatibilityWithDiskSetVerifier = diskCompatibilityWithDiskSetVerifier;
        }

        public bool HasError { get; private set; }

        public string ErrorMessage => string.Empty;

        public bool Validate((IArrayModel, IDiskModel) param, out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();
            HasError = false;
            if (!param.Item2.IsSystemDisk && _diskForRaidVerifier.Validate(param.Item2) &&
                _diskCompatibilityWithDiskSetVerifier.Validate((param.Item2, param.Item1.Disks)) &&
                CheckArrayCompatibility(param.Item1, param.Item2) && CheckVolumeAcceleration(param.Item1.Volumes, param.Item2))
            {

                return true;
            }
            HasError = true;
            // Every failing check yields the same single Undefined code, so callers cannot tell
            // which condition rejected the disk.
            errors = ErrorCode.Undefined.ForSingle();
            return false;
        }

        bool CheckVolumeAcceleration(IEnumerable<IVolumeModel> volumes, IDiskModel disk)
        {
            // A non-SSD disk, or an array with no volumes, always passes. For an SSD, every volume
            // must report IsAccelerated as false; true or null rejects the disk.
            foreach (var volume in volumes)
            {
                if (disk.IsSsd)
                {
                    if (volume.IsAccelerated.HasValue)
                    {
                        if (!volume.IsAccelerated.Value)
                        {
                            continue;
                        }
                    }
                    return false;
                }
            }
            return true;
        }

        bool CheckArrayCompatibility(IArrayModel array, IDiskModel disk)
        {
            // A size equal to MinDiskSize is enough.
            return disk.TotalSize >= array.MinDiskSize && disk.ControllerId == array.ControllerId;
        }
    }
}
