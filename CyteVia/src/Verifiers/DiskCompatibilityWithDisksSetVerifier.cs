/*
 * Decides whether a disk fits with a set of disks, such as the disks already in an array. The
 * disk's preboot visibility must be known. System and RapidStart/RapidRestore disks, and all other
 * disks, then face opposite size rules against such disks already in the set. Finally every set
 * member is compared with the disk, and port location is compared only when the disk's controller
 * supports PortLocationForHddOneTouch. An empty set passes every stage once the disk's preboot
 * visibility is known, and HasError is always false, so only the return value and errors report
 * the outcome.
 */
using Autofac.Features.AttributeFilters;
using RST.Types;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using static RstUtils.Verifiers.VeriferExtension;

namespace CyteVia.Verifiers
{
    public class DiskCompatibilityWithDisksSetVerifier : IVerifier<(IDiskModel, IEnumerable<IDiskModel>)>
    {
        Func<IEnumerable<IControllerModel>> _controllersModelsFunc;
        IVerifier<(ControllerFeaturesEnum, uint)> _controllerFeatureVerifier;

        public DiskCompatibilityWithDisksSetVerifier(Func<IEnumerable<IControllerModel>> controllersModelsFunc, [KeyFilter(VerifiersEnum.ControllerFeatureVerifier)] IVerifier<(ControllerFeaturesEnum, uint)> controllerFeatureVerifier)
        {
            _controllersModelsFunc = controllersModelsFunc;
            _controllerFeatureVerifier = controllerFeatureVerifier;
        }

        public bool HasError => false;

        public string ErrorMessage => string.Empty;

        public bool Validate((IDiskModel, IEnumerable<IDiskModel>) param, out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();

            // A null IsPrebootVisible rejects the disk before any other check, and leaves errors
            // empty.
            if (param.Item1.IsPrebootVisible == null)
            {
                return false;
            }

            // A system or RapidStart/RapidRestore disk takes the first branch; any other disk
            // takes the second.
            if (param.Item1.IsSystemDisk || param.Item1.Usage == DiskUsageEnum.RapidStartRapidRestore)
            {
                if (!CanAddSystemOrEnchancedDisk(param.Item1, param.Item2))
                {
                    errors = ErrorCode.Undefined.ForSingle();
                    return false;
                }
            }
            else
            {
                if (!CanAddIfThereIsSystemOrEnchancedDisk(param.Item1, param.Item2))
                {
                    errors = ErrorCode.Undefined.ForSingle();
                    return false;
                }
            }

            // Computed once rather than for each set member, because it depends only on the
            // checked disk.
            var isCheckForPortLocationNeeded = IsDiskLocationNeedToBeChecked(param.Item1);
            if (!param.Item2.All(x => CheckNextDiskCompatibility(x, param.Item1, isCheckForPortLocationNeeded)))
            {
                errors = ErrorCode.Undefined.ForSingle();
                return false;
            }

            return true;
        }

        bool CanAddSystemOrEnchancedDisk(IDiskModel diskModel, IEnumerable<IDiskModel> disksSet)
        {
            // A system or RapidStart/RapidRestore disk may join only a set with no such disk and
            // no disk smaller than itself. For example, adding a 500-unit system disk to a set
            // holding a 400-unit disk fails.
            return !disksSet.ContainsAny(x => x.Usage == DiskUsageEnum.RapidStartRapidRestore || x.IsSystemDisk || x.TotalSize < diskModel.TotalSize);
        }

        bool CanAddIfThereIsSystemOrEnchancedDisk(IDiskModel diskModel, IEnumerable<IDiskModel> disksSet)
        {
            // An ordinary disk is rejected when the set holds a system or RapidStart/RapidRestore
            // disk larger than it. A 400-unit disk fails against a 500-unit system disk, while a
            // disk of 500 or more passes.
            return !disksSet.ContainsAny(x => (x.Usage == DiskUsageEnum.RapidStartRapidRestore || x.IsSystemDisk) && x.TotalSize > diskModel.TotalSize);
        }

        bool IsDiskLocationNeedToBeChecked(IDiskModel checkedDisk)
        {
            // Throws if several controllers share the Id. A disk on no native controller needs no
            // port location check.
            var controller = _controllersModelsFunc().SingleOrDefault(x => x.Id == checkedDisk.ControllerId);

            return controller != null && _controllerFeatureVerifier.Validate((ControllerFeaturesEnum.PortLocationForHddOneTouch, controller.Id));
        }

        bool CheckNextDiskCompatibility(IDiskModel diskModel, IDiskModel checkedDisk, bool isCheckForPortLocationNeeded)
        {
            // A member with unknown preboot visibility rejects the whole set, whatever its state.
            if (diskModel.IsPrebootVisible == null)
            {
                return false;
            }

            if (isCheckForPortLocationNeeded)
            {
                // Nullable.Equals treats two nulls as equal and a null against a value as
                // different.
                if (!Nullable.Equals(diskModel.IsExternal, checkedDisk.IsExternal))
                {
                    return false;
                }
            }

            // Members in state New skip this check and the preboot visibility match below, and
            // face only the null and location checks.
            if (diskModel.State != DiskStateEnum.New)
            {
                if (diskModel.Type != checkedDisk.Type)
                {
                    return false;
                }
            }

            if (diskModel.State != DiskStateEnum.New)
            {
                if (!Nullable.Equals(checkedDisk.IsPrebootVisible, diskModel.IsPrebootVisible))
                {
                    return false;
                }
            }

            return true;
        }

    }
}
