using Autofac.Features.AttributeFilters;

using RstInterfaces.Components;
using RstInterfaces.RAID;
using RstInterfaces.Verifiers;

using System;
using System.Collections.Generic;
using System.Linq;
using RST.Types;

namespace CyteVia.RAID
{
    using RstUtils.Verifiers;

    /// <summary>
    /// Picks the controller used for RAID creation and reports whether any controller can create
    /// RAID.
    /// </summary>
    public class RAIDModel : IRAIDModel
    {
        private Func<IEnumerable<IControllerModel>> _controllerModelsFunc;
        private Func<IControllerModel, IRAIDDataModel> _raidDMCreationFunc;
        private IVerifier<(ControllerFeaturesEnum, uint)> _controllerFeatureVerifier;

        public RAIDModel([KeyFilter(VerifiersEnum.ControllerFeatureVerifier)] IVerifier<(ControllerFeaturesEnum, uint)> controllerFeatureVerifier,
                        Func<IEnumerable<IControllerModel>> controllerModelsFunc,
                        Func<IControllerModel, IRAIDDataModel> raidDMCreationFunc)
        {
            _controllerFeatureVerifier = controllerFeatureVerifier;
            _raidDMCreationFunc = raidDMCreationFunc;
            _controllerModelsFunc = controllerModelsFunc;
        }

        /// <summary>
        /// Retrieval a new created raid data module from the first controller which supports raid creation.
        /// </summary>
        /// <returns>the created raid data model</returns>
        public IRAIDDataModel GetRAIDDataModel()
        {
            // The controller list is fetched on every call. First throws InvalidOperationException
            // when no controller passes the Raid feature check, so IsRAIDSupported should be
            // checked first.
            IControllerModel model = _controllerModelsFunc.Invoke().First(x => _controllerFeatureVerifier.Validate((ControllerFeaturesEnum.Raid, x.Id)));
            return _raidDMCreationFunc.Invoke(model);
        }

        /// <summary>
        /// This method can check if the platform supports raid operation.
        /// </summary>
        /// <returns>Boolean value indicating if the platform supports raid operation</returns>
        public bool IsRAIDSupported()
        {
            // This uses the same predicate as GetRAIDDataModel, so true means that call finds a
            // controller if the list hasn't changed in between.
            return _controllerModelsFunc.Invoke().Any(x => _controllerFeatureVerifier.Validate((ControllerFeaturesEnum.Raid, x.Id)));
        }
    }
}
