/*
 * Supplies defaults, choices and checks for adding a new volume to one existing array, then runs
 * the add action. The offered RAID levels are those the array's controller reports, filtered by
 * the RAID-to-array verifier. The default name is the first generated name that the name verifier
 * accepts. CanVolumeBeAdded combines every verifier with the action's support flag, while
 * AddVolumeToArray only rejects missing input before invoking the action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RstInterfaces.Components;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Manage;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using RST.Types;
using Autofac.Features.AttributeFilters;

namespace CyteVia.Manage
{
    public class AddVolumeToArrayModel : IAddVolumeToArrayModel
    {
        private readonly IArrayModel _arrayModel;
        private readonly IArrayActions _arrayActions;
        private readonly IVerifier<(IArrayModel, RaidLevelEnum)> _raidToArrayVerifier;
        private readonly IVerifier<IArrayModel> _arrayVolumeExpansionVerifier;
        private readonly IVerifier<string> _nameVerifier;
        private readonly Func<IEnumerable<IControllerModel>> _controllerModelsFunc;

        /// <summary>
        /// KeyFilter selects the keyed Autofac registration for each verifier parameter.
        /// </summary>
        public AddVolumeToArrayModel(IArrayModel arrayModel,
                                     IArrayActions arrayActions,
                                     [KeyFilter(VerifiersEnum.ArrayVolumeExpansion)] IVerifier<IArrayModel> arrayVolumeExpansionVerifier,
                                     [KeyFilter(VerifiersEnum.RaidToArray)] IVerifier<(IArrayModel, RaidLevelEnum)> raidToArrayVerifier,
                                     [KeyFilter(VerifiersEnum.Name)] IVerifier<string> nameVerifier,
                                     Func<IEnumerable<IControllerModel>> controllerModelsFunc)
        {
            // All dependencies are checked up front, so later members use the fields without null
            // checks.
            arrayModel.ThrowOnNull(nameof(arrayModel));
            arrayActions.ThrowOnNull(nameof(arrayActions));
            arrayVolumeExpansionVerifier.ThrowOnNull(nameof(arrayVolumeExpansionVerifier));
            raidToArrayVerifier.ThrowOnNull(nameof(raidToArrayVerifier));
            nameVerifier.ThrowOnNull(nameof(nameVerifier));
            controllerModelsFunc.ThrowOnNull(nameof(controllerModelsFunc));

            _arrayModel = arrayModel;
            _arrayActions = arrayActions;
            _arrayVolumeExpansionVerifier = arrayVolumeExpansionVerifier;
            _raidToArrayVerifier = raidToArrayVerifier;
            _nameVerifier = nameVerifier;
            _controllerModelsFunc = controllerModelsFunc;
        }

        public string ArrayName => _arrayModel.Name;

        public string GetVolumeDefaultName()
        {
            string name = string.Empty;

            uint volumeCounter = 0;

            do
            {
                // D4 pads to at least four digits: if volume_0000 and volume_0001 are rejected,
                // the result is volume_0002, and counts past 9999 give longer names.
                name = $"volume_{volumeCounter++:D4}";
            }
            while (!_nameVerifier.Validate(name));

            return name;
        }

        public (bool IsValid, string ErrorMessage) CheckVolumeName(string name)
        {
            var isvalid = _nameVerifier.Validate(name);
            // ErrorMessage is read after Validate, and a null value is returned as an empty
            // string.
            var message = string.IsNullOrEmpty(_nameVerifier.ErrorMessage) ? String.Empty : _nameVerifier.ErrorMessage;

            return (isvalid, message);
        }

        public IEnumerable<RaidLevelEnum> GetSupportedRaidLevels()
        {
            var raidsForController = GetRaidLevelsForArrayController();
            return GetRaidLevelsForArray(raidsForController);
        }

        public async Task<bool> AddVolumeToArray(RaidLevelEnum? raidLevel, string name)
        {
            // Returns false without calling the action when the level or the name is missing; the
            // verifiers are not consulted here.
            return raidLevel.HasValue && name.IsNotNull() &&
                   await _arrayActions.AddVolumeToArrayAction.InvokeAsync((_arrayModel, raidLevel.Value, name));
        }

        public bool CanVolumeBeAdded(RaidLevelEnum? raidLevel, string name)
        {
            // The null checks run first, and && stops at the first failing check, so later
            // verifiers are not called.
            return raidLevel.HasValue && name.IsNotNull() &&
                    _arrayActions.AddVolumeToArrayAction.IsSupported &&
                   _arrayVolumeExpansionVerifier.Validate(_arrayModel) &&
                   _raidToArrayVerifier.Validate((_arrayModel, raidLevel.Value)) &&
                   _nameVerifier.Validate(name);
        }

        private IEnumerable<RaidLevelEnum> GetRaidLevelsForArray(IEnumerable<RaidLevelEnum> controllerSupportedRaids)
        {
            // Where is deferred, so the verifier runs each time the result is enumerated, not when
            // this method returns.
            return controllerSupportedRaids.Where(x => _raidToArrayVerifier.Validate((_arrayModel, x)));
        }

        private IEnumerable<RaidLevelEnum> GetRaidLevelsForArrayController()
        {
            var controllerModels = _controllerModelsFunc.Invoke();
            // The controller is found by matching its Id to the array's ControllerId; a null list,
            // no match or a null level list each give an empty sequence.
            var controller = controllerModels?.Where(x => x.Id == _arrayModel.ControllerId).FirstOrDefault();

            if (controller.IsNotNull())
            {
                return controller.GetControllerSupportedRaidLevels() ?? Enumerable.Empty<RaidLevelEnum>();
            }

            return Enumerable.Empty<RaidLevelEnum>();
        }
    }
}
