/*
 * Answers whether the controller with a given Id supports a given feature. The Id is looked up
 * first among native controllers and, if none matches, among third-party controllers. An Id found
 * in neither list counts as unsupported. HasError and errors are recomputed on each call, so they
 * reflect only the latest query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using static RstUtils.Verifiers.VeriferExtension;
using RstUtils;
using RST.Types;

namespace CyteVia.Verifiers
{
    public class ControllerFeatureVerifier : IVerifier<(ControllerFeaturesEnum, uint)>
    {
        bool _hasError;

        string _errorMessage;

        Func<IEnumerable<IControllerModel>> _controllerModelsFunc;
        Func<IEnumerable<IThirdPartyControllerModel>> _thirdPartyControllerModelsFunc;

        public ControllerFeatureVerifier(Func<IEnumerable<IControllerModel>> controllerModelsFunc, Func<IEnumerable<IThirdPartyControllerModel>> thirdPartyControllerModelsFunc)
        {
            ObjectExtension.ThrowOnNull(controllerModelsFunc, nameof(controllerModelsFunc));
            ObjectExtension.ThrowOnNull(thirdPartyControllerModelsFunc, nameof(thirdPartyControllerModelsFunc));
            _controllerModelsFunc = controllerModelsFunc;
            _thirdPartyControllerModelsFunc = thirdPartyControllerModelsFunc;
        }

        public bool HasError => _hasError;

        public string ErrorMessage => _errorMessage;

        public bool Validate((ControllerFeaturesEnum, uint) param, out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();
            // The cast gives both operands of ?? a common type. If Id 3 is absent from the native
            // list, the third-party list is searched next; duplicate Ids resolve to the first
            // match.
            var controller = (IBaseControllerModel)_controllerModelsFunc?.Invoke().FirstOrDefault(x => x.Id == param.Item2) ?? _thirdPartyControllerModelsFunc?.Invoke().FirstOrDefault(x => x.Id == param.Item2);

            // A missing controller and an unsupported feature produce the same error result.
            _hasError = controller == null || !controller.IsFeatureSupported(param.Item1);
            if (_hasError)
            {
                errors = ErrorCode.Undefined.ForSingle();
            }

            return !_hasError;
        }
    }
}
