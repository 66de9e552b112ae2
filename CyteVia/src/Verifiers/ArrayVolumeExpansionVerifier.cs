/*
 * Decides whether another volume can be created on an existing array. The array's controller must
 * be found, must have volume slots left, and must allow more volumes per array than the array
 * holds. The array must also have enough free space, and at least one RAID level the controller
 * supports must pass the injected RAID-to-array verifier. Any failed condition gives one Undefined
 * error code.
 */
using Autofac.Features.AttributeFilters;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using System;
using System.Collections.Generic;
using System.Linq;
using static RstUtils.Verifiers.VeriferExtension;
using RstUtils;
using RST.Types;

namespace CyteVia.Verifiers
{
    public class ArrayVolumeExpansionVerifier : IVerifier<IArrayModel>
    {

        private Func<IEnumerable<IControllerModel>> _controllerModelsFunc;
        private IVerifier<(IArrayModel, RaidLevelEnum)> _raidToArrayVerifier;

        public ArrayVolumeExpansionVerifier(Func<IEnumerable<IControllerModel>> controllerModelsFunc, [KeyFilter(VerifiersEnum.RaidToArrayCompatibility)] IVerifier<(IArrayModel, RaidLevelEnum)> raidToArrayVerifier)
        {
            _controllerModelsFunc = controllerModelsFunc;
            _raidToArrayVerifier = raidToArrayVerifier;
        }

        public bool HasError { get; private set; }

        public string ErrorMessage { get; private set; }

        public bool Validate(IArrayModel param, out IEnumerable<ErrorCode> errors)
        {
            var controller = GetController(param);
            // The && chain short-circuits, so the RAID level scan runs only after the cheaper
            // checks pass. FreeSize must be strictly greater than 2147483648; an equal value is
            // rejected.
            if (controller != null && controller.RemainingVolumeSlots > 0 && controller.VolumesPerArraySupported > param.NumberOfVolumes && param.FreeSize > 2147483648ul && CheckIfAnyVolumeToAdd(controller, param))
            {
                HasError = false;
                errors = Enumerable.Empty<ErrorCode>();
                return true;
            }
            HasError = true;
            errors = ErrorCode.Undefined.ForSingle();

            return false;
        }

        IControllerModel GetController(IArrayModel array)
        {
            try
            {
                // SingleOrDefault throws when two controllers share the Id. That exception, and
                // any thrown by the models function, is caught and returned as null, which makes
                // Validate fail instead of throwing.
                return _controllerModelsFunc().SingleOrDefault(x => x.Id == array.ControllerId);
            }
            catch
            {
                return null;
            }
        }

        bool CheckIfAnyVolumeToAdd(IControllerModel controller, IArrayModel array)
        {
            // Succeeds as soon as one supported RAID level is accepted for this array.
            return controller.GetControllerSupportedRaidLevels().Any(x => _raidToArrayVerifier.Validate((array, x)));
        }
    }
}
