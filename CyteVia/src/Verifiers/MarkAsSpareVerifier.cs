/*
 * Decides whether a disk may be made a spare. Validate works through controller feature queries,
 * then limits drawn from all controllers, all disks and all ports, each supplied again on every
 * call. The helper methods each count or aggregate over one of those sources. Any check that fails
 * leaves HasError true and the unknown-error code in place.
 */
using Autofac.Features.AttributeFilters;
using RST.Types;
using RstInterfaces.Components;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using RstInterfaces.Components.Port;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Verifiers
{
    public class MarkAsSpareVerifier : IVerifier<IDiskModel>
    {
        private bool _hasError;
        private string _errorMessage;
        private IVerifier<(ControllerFeaturesEnum features, uint controllerId)> _featuresVerifier;
        private Func<IEnumerable<IPortModel>> _portsCreationFunc;
        private Func<IEnumerable<IDiskModel>> _disksCreationFunc;
        private Func<IEnumerable<IControllerModel>> _controllersCreationFunc;

        public MarkAsSpareVerifier(Func<IEnumerable<IPortModel>> portsCreationFunc, Func<IEnumerable<IDiskModel>> disksCreationFunc, Func<IEnumerable<IControllerModel>> controllersCreationFunc, [KeyFilter(VerifiersEnum.FEATURE_VERIFIER)] IVerifier<(ControllerFeaturesEnum features, uint controllerId)> featuresVerifier)
        {
            _portsCreationFunc = portsCreationFunc;
            _disksCreationFunc = disksCreationFunc;
            _controllersCreationFunc = controllersCreationFunc;
            _featuresVerifier = featuresVerifier;
        }
        #region Properties
        public bool HasError { get { return _hasError; } }
        public string ErrorMessage { get { return _errorMessage; } }

        #endregion

        #region Methods

        public bool Validate(IDiskModel param, out IEnumerable<ErrorCode> errors)
        {
            errors = ErrorCode.DPR_UnknownError.ForSingle();
            _hasError = true;

            // Disks over the two-terabyte limit need two-terabyte boot support, whatever their
            // other properties.
            if (param.TotalSize > Size.ControllerTwoTeraBytes && !_featuresVerifier.Validate((ControllerFeaturesEnum.CAN_BOOT_TWO_TB_ARRAY, param.ControllerId)))
            {
                return false;
            }
            // System disks can never become spares.
            if (!param.IsSystemDisk)
            {
                // Within each pair, the && binds before ||, so the rest runs only when the
                // controller supports spares for the disk's own type.
                if (param.Type == DiskTypeEnum.HDD && _featuresVerifier.Validate((ControllerFeaturesEnum.CAN_CREATE_SPARE_ON_HDD, param.ControllerId)) ||
                    param.Type == DiskTypeEnum.SSD && _featuresVerifier.Validate((ControllerFeaturesEnum.CAN_CREATE_SPARE_ON_SSD, param.ControllerId)))
                {
                    // The controller must lack the first feature and have the second; the names
                    // are used exactly as the enum defines them.
                    if (!_featuresVerifier.Validate((ControllerFeaturesEnum.CANT_CREATE_TO_SPARE_MING, param.ControllerId)) &&
                        _featuresVerifier.Validate((ControllerFeaturesEnum.LAKEMORE_SAS, param.ControllerId)))
                    {
                        // At least one controller must support more than two disks, and fewer than
                        // two spares may exist across all disks, so a third spare is refused. The
                        // disk itself must be NORMAL, PASSTHROUGH, not hybrid, have shadow MBR not
                        // set to true, and leave enough ports.
                        if (GetMaxRaidDisksOnControllers() > 2 &&
                            GetNumberOfSpareDisks() < 2 &&
                            param.State == DiskStateEnum.NORMAL &&
                            param.Usage == DiskUsageEnum.PASSTHROUGH &&
                            param.IsPartOfHybrid == false &&
                            CheckIfEnoughPortsForSpare(param) &&
                            param.IsShadowMbrEnabled != true)
                        {
                            errors = Enumerable.Empty<ErrorCode>();
                            _hasError = false;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private uint GetMaxRaidDisksOnControllers()
        {
            var controllers = _controllersCreationFunc();
            // Max over an empty controller list throws InvalidOperationException, because
            // TotalDisksSupported is a value type.
            return controllers.Max(x => x.TotalDisksSupported);
        }

        private int GetNumberOfSpareDisks()
        {
            var disks = _disksCreationFunc();
            return disks.Count(x => x.Usage == DiskUsageEnum.SPARE);
        }

        private bool CheckIfEnoughPortsForSpare(IDiskModel disk)
        {
            // Only POT-type ports other than the disk's own count.
            IEnumerable<IPortModel> ports = _portsCreationFunc().Where(x => x.Id != disk.PortModelId && x.DeviceType == PhyDeviceTypeEnum.POT);
            if (_featuresVerifier.Validate((ControllerFeaturesEnum.PORT_ATTACHED_SUPPORTED, disk.ControllerId)))
            {
                // With port-attached support, the ports must also be on the same internal or
                // external side as the disk. For example, three ports with only one on the disk's
                // side give false.
                return ports.Where(x => x.IsExternal == disk.IsExternal).Count() >= 2;
            }
            return ports.Count() >= 2;
        }
        #endregion
    }
}
