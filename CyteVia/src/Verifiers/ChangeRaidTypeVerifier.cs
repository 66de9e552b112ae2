/*
 * Decides whether a volume can migrate to some other RAID level. Validate presets a failure
 * result, then finds the volume's array and that array's controller and asks the controller which
 * migrations its current level supports. It succeeds on the first target the injected migration
 * verifier accepts. The volume must be Normal, not OEM reserved, on a supported level and have no
 * pending action.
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
    class ChangeRaidTypeVerifier : IVerifier<IVolumeModel>
    {
        private Func<IEnumerable<IArrayModel>> _arraysCreationFunc;
        private Func<IEnumerable<IControllerModel>> _controllerCreationFunc;
        private IVerifier<(IVolumeModel, RaidLevelEnum)> _raidLevelMigrationVerifier;

        public ChangeRaidTypeVerifier(Func<IEnumerable<IArrayModel>> arraysCreationFunc, Func<IEnumerable<IControllerModel>> controllersCreationFunc, [KeyFilter(VerifiersEnum.RaidLevelMigration)] IVerifier<(IVolumeModel, RaidLevelEnum)> raidLevelMigrationVerifier)
        {
            _arraysCreationFunc = arraysCreationFunc;
            _controllerCreationFunc = controllersCreationFunc;
            _raidLevelMigrationVerifier = raidLevelMigrationVerifier;
        }

        public bool HasError { get; private set; }

        public string ErrorMessage { get; private set; }

        public bool Validate(IVolumeModel param, out IEnumerable<ErrorCode> errors)
        {
            // Failure is the default, and only the success branch clears errors and HasError, so
            // every other exit reports one Undefined code.
            errors = ErrorCode.Undefined.ForSingle();
            HasError = true;

            var array = GetArrayModel(param);
            // Both lookups run before the state check, so a missing array or controller throws
            // even for a volume the state check would reject.
            var supportedMigrations = GetControllerModel(array).GetSupportedMigrations(param.RaidLevel);
            if (param.State == VolumeStateEnum.Normal && !param.IsOemReservedVolume && param.IsRaidLevelSupported && !param.IsActionPending)
            {
                foreach (var raidLevel in supportedMigrations)
                {
                    if (_raidLevelMigrationVerifier.Validate((param, raidLevel)))
                    {
                        errors = Enumerable.Empty<ErrorCode>();
                        HasError = false;
                        return true;
                    }
                }
            }
            return false;
        }

        IArrayModel GetArrayModel(IVolumeModel volume)
        {
            // First throws InvalidOperationException when no array has the volume's ArrayId; when
            // several match, the first one is used.
            return _arraysCreationFunc().Where(x => x.Id == volume.ArrayId).First();
        }

        IControllerModel GetControllerModel(IArrayModel array)
        {
            // Same lookup rule as GetArrayModel: no match throws, and duplicates resolve to the
            // first.
            return _controllerCreationFunc().Where(x => x.Id == array.ControllerId).First();
        }
    }
}
