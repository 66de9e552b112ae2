/*
 * Decides whether an array can grow by one more disk. Validate finds the array's controller and
 * checks the disk count against the controller's per-array limit. It then requires every volume to
 * be expandable, and only after that asks the injected disk-to-array verifier whether any disk in
 * the disk list could join, so the full disk scan runs only when the cheaper checks pass. Each
 * failure returns a single Undefined error code and sets HasError, which is reset at the start of
 * every call.
 */
using Autofac.Features.AttributeFilters;
using System;
using System.Collections.Generic;
using System.Linq;
using RST.Types;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using static RstUtils.Verifiers.VeriferExtension;
using RstUtils;

namespace CyteVia.Verifiers
{
    public class ArrayDiskExpansionVerifier : IVerifier<IArrayModel>
    {

        private Func<IEnumerable<IControllerModel>> _controllersModelsFunc;
        private IVerifier<(IArrayModel, IDiskModel)> _diskAddToArrayVerifier;
        private Func<IEnumerable<IDiskModel>> _disksModelsFunc;

        public ArrayDiskExpansionVerifier(Func<IEnumerable<IControllerModel>> controllersModelsFunc, Func<IEnumerable<IDiskModel>> disksModelsFunc, [KeyFilter(VerifiersEnum.DiskAdditionToArray)] IVerifier<(IArrayModel, IDiskModel)> diskAddToArrayVerifier)
        {
            _controllersModelsFunc = controllersModelsFunc;
            _disksModelsFunc = disksModelsFunc;
            _diskAddToArrayVerifier = diskAddToArrayVerifier;
        }

        public bool HasError { get; private set; }

        public string ErrorMessage => string.Empty;

        public bool Validate(IArrayModel param, out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();
            HasError = false;
            var controllerModel = _controllersModelsFunc().FindUnique(x => x.Id == param.ControllerId);
            var count = param.Disks.Count();

            // The limit is strict. With DisksPerArraySupported at 4 and 4 disks already in the
            // array, 4 <= 4 fails, because one more disk would exceed the limit.
            if ((controllerModel.DisksPerArraySupported) <= count)
            {
                errors = ErrorCode.Undefined.ForSingle();
                HasError = true;
                return false;
            }

            // An array with no volumes passes this check.
            if (!CheckIfAllVolumesCanBeExpandedWithDisks(param.Volumes, controllerModel, count))
            {
                errors = ErrorCode.Undefined.ForSingle();
                HasError = true;
                return false;
            }

            if (!CheckIfAnyDiskToAdd(param))
            {
                HasError = true;
                errors = ErrorCode.Undefined.ForSingle();
                return false;
            }
            // HasError is always false on this path, so this returns true.
            return !HasError;
        }

        private bool CheckIfAllVolumesCanBeExpandedWithDisks(IEnumerable<IVolumeModel> volumes, IControllerModel controller, int diskCout)
        {
            foreach (var volume in volumes)
            {
                // A volume blocks expansion if it is not Normal, is OEM reserved, or is not RAID 1
                // or RAID 1 elastic. It also blocks expansion if its level's maximum disk count is
                // already reached: a maximum of 2 with 2 disks gives 2 <= 2 and fails.
                if (volume.State != VolumeStateEnum.Normal || volume.IsOemReservedVolume || !CheckIfRaidLevelCanBeExpandedWithDisk(volume.RaidLevel) || controller.GetMaximumDiskAmount(volume.RaidLevel) <= diskCout)
                {
                    return false;
                }
            }
            return true;
        }

        private bool CheckIfAnyDiskToAdd(IArrayModel array)
        {
            // Stops at the first disk the add verifier accepts; an empty disk list makes expansion
            // fail.
            return _disksModelsFunc().Any(x => _diskAddToArrayVerifier.Validate((array, x)));
        }

        bool CheckIfRaidLevelCanBeExpandedWithDisk(RaidLevelEnum raidLevel)
        {
            return raidLevel == RaidLevelEnum.Raid1 || raidLevel == RaidLevelEnum.Raid1Elastic;
        }
    }
}
