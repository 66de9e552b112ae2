/*
 * Decides whether a volume's size may be increased. Validate first fetches the volume's array and
 * that array's controller from the injected sources, then checks the volume's flags, state, RAID
 * level and the array's free space. Arrays larger than the two-terabyte limit add one more rule
 * for system volumes. HasError starts as true and the error list starts as the unknown-error code;
 * both are cleared only on the passing paths.
 */
using RST.Types;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Verifiers
{
    internal class IncreaseVolumeSizeVerifier : IVerifier<IVolumeModel>
    {
        private Func<IEnumerable<IArrayModel>> _arraysCreationFunc;
        private Func<IEnumerable<IControllerModel>> _controllerCreationFunc;

        public IncreaseVolumeSizeVerifier(Func<IEnumerable<IArrayModel>> arraysCreationFunc, Func<IEnumerable<IControllerModel>> controllersCreationFunc)
        {
            _arraysCreationFunc = arraysCreationFunc;
            _controllerCreationFunc = controllersCreationFunc;
        }

        #region Properties

        public bool HasError { get; private set; }
        public string ErrorMessage { get; private set; }

        #endregion

        #region Methods

        public bool Validate(IVolumeModel param, out IEnumerable<ErrorCode> errors)
        {
            errors =ErrorCode.DPR_UnknownError.ForSingle();
            bool result = false;
            HasError = true;

            // Both lookups run before any check, and use First. If no array matches the volume, or
            // no controller matches the array, InvalidOperationException is thrown instead of
            // false being returned.
            var associatedArray = GetArrayModel(param);
            var associatedControllerModel = GetControllerModel(associatedArray);

            // RECOVERY, SINGLE_DISK and ROOT volumes are never expandable here. Free space must be
            // strictly more than 32 × 1024 × 1024 = 33,554,432 units of FreeSize.
            if(param.IsExpandable && !param.IsActionPending && param.State == VolumeStateEnum.NORMAL && !param.IsOemReservedVolume &&
               param.RaidLevel != RaidLevelEnum.RECOVERY && param.RaidLevel != RaidLevelEnum.SINGLE_DISK && param.RaidLevel != RaidLevelEnum.ROOT &&
               associatedArray.FreeSize > 32UL * 1024 * 1024)
            {
                // The size tested is the array's total, not the volume's.
                if (associatedArray.TotalSize > Size.ControllerTwoTeraBytes)
                {
                    // This asks the controller model directly rather than a feature verifier: a
                    // non-system volume passes, and a system volume passes only if its controller
                    // supports this boot feature.
                    if (!param.IsSystemVolume || associatedControllerModel.IsFeatureSupported(ControllerFeaturesEnum.CAN_BOOT_RAID5_06_02_1020))
                    {
                        errors = Enumerable.Empty<ErrorCode>();
                        HasError = false;
                        result = true;
                    }
                }
                else
                {
                    errors = Enumerable.Empty<ErrorCode>();
                    HasError = false;
                    result = true;
                }
            }
            return result;
        }

        private IArrayModel GetArrayModel(IVolumeModel volume)
        {
           return _arraysCreationFunc().Where(x => x.Id == volume.ArrayId).First();
        }

        private IControllerModel GetControllerModel(IArrayModel array)
        {
            return _controllerCreationFunc().Where(x => x.Id == array.ControllerId).First();
        }

        #endregion
    }
}
