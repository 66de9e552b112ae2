/*
 * Decides whether a disk may be used to build a RAID array, and fills the error list when it may
 * not. Validate checks the disk's own array, state, usage and flags. It hands large disks to
 * CheckTwoTBDiskSupport, which asks the injected feature verifier what the disk's controller
 * supports. HasError is reset on every call and mirrors the returned result.
 */
using Autofac.Features.AttributeFilters;
using RST.Types;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Verifiers
{
    public class DiskForRaidVerifier : IVerifier<IDiskModel>
    {
        #region Variables

        /// <summary>
        /// Answers (feature, controller id) questions. Keyed injection selects the feature
        /// verifier, and it is consulted only for disks larger than the two-terabyte limit.
        /// </summary>
        private IVerifier<(ControllerFeaturesEnum, uint)> _featureVerifier;

        #endregion

        #region Constructors

        public DiskForRaidVerifier([KeyFilter(VerifiersEnum.FEATURE_VERIFIER)] IVerifier<(ControllerFeaturesEnum features, uint controllerId)> featureVerifier)
        {
            HasError = false;
            _featureVerifier = featureVerifier;
        }

        #endregion

        #region Properties

        public bool HasError { get; private set; }
        public string ErrorMessage { get; private set; }

        #endregion

        #region Methods

        public bool Validate(IDiskModel param, out IEnumerable<ErrorCode> errors) 
        {
            // Errors start empty and hold the unknown-error code when the check fails.
            errors = Enumerable.Empty<ErrorCode>();
            HasError = false;

            // Any one failing condition rejects the disk: it must not belong to an array (nonzero
            // ArrayId), must be NORMAL and in PASSTHROUGH use, must pass the size check, and
            // neither the hybrid nor the shadow-MBR flag may be true. Because || short-circuits,
            // the feature verifier is only called once the first three conditions pass.
            if (param.ArrayId != 0 ||
                param.State != DiskStateEnum.NORMAL ||
                param.Usage != DiskUsageEnum.PASSTHROUGH ||
                !CheckTwoTBDiskSupport(param) ||
                param.IsPartOfHybrid == true || param.IsShadowMbrEnabled == true)
            {
                errors = ErrorCode.DPR_UnknownError.ForSingle();
                HasError = true;
            }

            return !HasError;
        }

        private  bool CheckTwoTBDiskSupport(IDiskModel model)
        {
            // Disks at or below the two-terabyte size pass without any feature query.
            if (model.TotalSize > Size.ControllerTwoTeraBytes)
            {
                if (!_featureVerifier.Validate((ControllerFeaturesEnum.CAN_BOOT_TWO_TB_ARRAY, model.ControllerId)))
                {
                    return false;
                }
                // A large system disk needs a second feature on the same controller, on top of
                // two-terabyte boot support.
                if (model.IsSystemDisk && !_featureVerifier.Validate((ControllerFeaturesEnum.CAN_BOOT_RAID5_06_02_1020, model.ControllerId)))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
