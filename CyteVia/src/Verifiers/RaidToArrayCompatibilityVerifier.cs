/*
 * Verifiers that each answer one yes-or-no question about the storage state before an operation is
 * allowed. They check whether a RAID level fits an array, whether a volume can migrate to a level,
 * whether a degraded volume can be rebuilt, and whether VMD remapping is possible or scheduled.
 * Each Validate reads fresh model lists through the injected functions, stores the outcome in
 * HasError and returns its negation. On failure, errors holds the single ErrorCode.Undefined,
 * which does not say which check failed. ErrorMessage is never assigned in these classes, so it
 * stays null.
 */
using RST.Types;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Verifiers
{
    /// <summary>
    /// Checks that a volume of the RAID level fits in the array: the array's controller supports
    /// the level, the array's disk count suits it, and the array has free space and a free volume
    /// slot.
    /// </summary>
    public class RaidToArrayCompatibilityVerifier : IVerifier<(IArrayModel, RaidLevelEnum)>
    {
        private readonly Func<IEnumerable<IControllerModel>> _controllerModelsFunc;

        public RaidToArrayCompatibilityVerifier(Func<IEnumerable<IControllerModel>> controllerModelsFunc)
        {
            _controllerModelsFunc = controllerModelsFunc;
        }

        public bool HasError { get; private set; }

        public string ErrorMessage { get; private set; }

        /// <summary>
        /// The checks short-circuit in order, so once the controller is not found, no controller
        /// method is called.
        /// </summary>
        public bool Validate((IArrayModel, RaidLevelEnum) param, out IEnumerable<ErrorCode> errors)
        {
            var (array, raidLevel) = param;
            errors = Enumerable.Empty<ErrorCode>();
            // A null array compares against null, which no controller Id equals, so found is
            // false. Because of this, later reads of array run only when array is non-null.
            var (controller, found) = _controllerModelsFunc().TrySingleOrDefault(x => x.Id == array?.ControllerId);
            // A null array or a null disk list counts as 0 disks.
            var disks = array?.Disks?.Count() ?? 0;
            // Example: the controller supports the level with minimum 2 and maximum 4, the array
            // has 3 disks, free space and 1 volume, and VolumesPerArraySupported is 2. That
            // passes; with 2 volumes the last check fails.
            HasError = !found ||
                !controller.GetControllerSupportedRaidLevels().Contains(raidLevel) ||
                disks < controller.GetMinimumDiskAmount(raidLevel) ||
                disks > controller.GetMaximumDiskAmount(raidLevel) ||
                array.FreeSize == 0 ||
                (array.Volumes?.Count() ?? 0) >= controller.VolumesPerArraySupported;
            if (HasError)
            {
                errors = ErrorCode.Undefined.ForSingle();
            }
            return !HasError;
        }
    }

    /// <summary>
    /// Checks that the volume's controller can migrate the volume's RAID level to the given one.
    /// </summary>
    public class RaidLevelMigrationVerifier : IVerifier<(IVolumeModel, RaidLevelEnum)>
    {
        private readonly Func<IEnumerable<IArrayModel>> _arrayModelsFunc;
        private readonly Func<IEnumerable<IControllerModel>> _controllerModelsFunc;

        public RaidLevelMigrationVerifier(Func<IEnumerable<IArrayModel>> arrayModelsFunc, Func<IEnumerable<IControllerModel>> controllerModelsFunc)
        {
            _arrayModelsFunc = arrayModelsFunc;
            _controllerModelsFunc = controllerModelsFunc;
        }

        public bool HasError { get; private set; }

        public string ErrorMessage { get; private set; }

        public bool Validate((IVolumeModel, RaidLevelEnum) param, out IEnumerable<ErrorCode> errors)
        {
            var (volume, raidLevel) = param;
            errors = Enumerable.Empty<ErrorCode>();
            var (array, arrayFound) = _arrayModelsFunc().TrySingleOrDefault(x => x.Id == volume?.ArrayId);
            // The arrayFound test keeps an unknown array from matching any controller. When volume
            // is null no array matches, so volume.RaidLevel is never read.
            var (controller, found) = _controllerModelsFunc().TrySingleOrDefault(x => arrayFound && x.Id == array.ControllerId);
            // The target level must be among the migrations the controller supports from the
            // volume's current level.
            HasError = !found || !controller.GetSupportedMigrations(volume.RaidLevel).Contains(raidLevel);
            if (HasError)
            {
                errors = ErrorCode.Undefined.ForSingle();
            }
            return !HasError;
        }
    }

    /// <summary>
    /// Checks that a degraded volume has a disk it can be rebuilt onto.
    /// </summary>
    public class VolumeRebuildVerifier : IVerifier<IVolumeModel>
    {
        private readonly Func<IEnumerable<IDiskModel>> _diskModelsFunc;
        private readonly IVerifier<(IDiskModel, IVolumeModel)> _diskForRebuildVerifier;

        /// <summary>
        /// Autofac's KeyFilter injects the verifier registered under the DiskForVolumeRebuild key.
        /// </summary>
        public VolumeRebuildVerifier(Func<IEnumerable<IDiskModel>> diskModelsFunc,
            [global::Autofac.Features.AttributeFilters.KeyFilter(VerifiersEnum.DiskForVolumeRebuild)] IVerifier<(IDiskModel, IVolumeModel)> diskForRebuildVerifier)
        {
            _diskModelsFunc = diskModelsFunc;
            _diskForRebuildVerifier = diskForRebuildVerifier;
        }

        public bool HasError { get; private set; }

        public string ErrorMessage { get; private set; }

        public bool Validate(IVolumeModel param, out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();
            // A null or non-Degraded volume fails before any disk is examined. Otherwise Any stops
            // at the first disk the inner verifier accepts, and the inner verifier's errors are
            // discarded.
            HasError = param.IsNull() || param.State != VolumeStateEnum.Degraded ||
                !_diskModelsFunc().Any(x => _diskForRebuildVerifier.Validate((x, param), out _));
            if (HasError)
            {
                errors = ErrorCode.Undefined.ForSingle();
            }
            return !HasError;
        }
    }

    /// <summary>
    /// Checks that a controller can have its disks remapped from VMD.
    /// </summary>
    public class VMDRemappingVerifier : IVerifier
    {
        private readonly Func<IEnumerable<IControllerModel>> _controllerModelsFunc;

        public VMDRemappingVerifier(Func<IEnumerable<IControllerModel>> controllerModelsFunc)
        {
            _controllerModelsFunc = controllerModelsFunc;
        }

        public bool HasError { get; private set; }

        public string ErrorMessage { get; private set; }

        public bool Validate(out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();
            // Passes when at least one controller supports VmdRemapCapable; an empty controller
            // list fails.
            HasError = !_controllerModelsFunc().Any(x => x.IsFeatureSupported(ControllerFeaturesEnum.VmdRemapCapable));
            if (HasError)
            {
                errors = ErrorCode.Undefined.ForSingle();
            }
            return !HasError;
        }
    }

    /// <summary>
    /// Checks that a VMD remap is scheduled on a controller, ours or a third party's.
    /// </summary>
    public class VMDScheduledVerifier : IVerifier
    {
        private readonly Func<IEnumerable<IControllerModel>> _controllerModelsFunc;
        private readonly Func<IEnumerable<IThirdPartyControllerModel>> _thirdPartyControllerModelsFunc;

        public VMDScheduledVerifier(Func<IEnumerable<IControllerModel>> controllerModelsFunc, Func<IEnumerable<IThirdPartyControllerModel>> thirdPartyControllerModelsFunc)
        {
            _controllerModelsFunc = controllerModelsFunc;
            _thirdPartyControllerModelsFunc = thirdPartyControllerModelsFunc;
        }

        public bool HasError { get; private set; }

        public string ErrorMessage { get; private set; }

        public bool Validate(out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();
            // Passes when any controller of either kind reports true; null and false both count as
            // not scheduled, so the check fails only when neither list has a true.
            HasError = !_controllerModelsFunc().Any(x => x.IsVMDRemapScheduled == true) &&
                !_thirdPartyControllerModelsFunc().Any(x => x.IsVMDRemapScheduled == true);
            if (HasError)
            {
                errors = ErrorCode.Undefined.ForSingle();
            }
            return !HasError;
        }
    }
}
