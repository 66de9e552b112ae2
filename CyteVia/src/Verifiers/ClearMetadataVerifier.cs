/*
 * Decides whether metadata can be cleared from a disk. A disk gets a closer look if it belongs to
 * a hybrid, or if its controller, checked through the injected feature verifier, lacks the
 * one-touch feature tied to its type. It is then accepted only if it is missing, has unknown usage
 * in a recognized state, or has data or failed usage while belonging to no array. Every rejection
 * sets the error flag and one Undefined code.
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
    public class ClearMetadataVerifier : IVerifier<IDiskModel>
    {
        bool _hasError;

        string _errorMessage = string.Empty;

        IVerifier<(ControllerFeaturesEnum, uint)> _featuresVerifier;

        public ClearMetadataVerifier([KeyFilter(VerifiersEnum.ControllerFeatureVerifier)] IVerifier<(ControllerFeaturesEnum, uint)> featuresVerifier)
        {
            _featuresVerifier = featuresVerifier;
        }

        public bool HasError => _hasError;

        public string ErrorMessage => _errorMessage;

        public bool Validate(IDiskModel disk, out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();
            _hasError = false;
            // The disk type selects the feature queried: an SSD checks HddOneTouch and an HDD
            // checks SsdOneTouch. A disk of any other type reaches the inner branch only when
            // IsPartOfHybrid is true.
            if (disk.IsPartOfHybrid == true || (disk.Type == DiskTypeEnum.Ssd && !_featuresVerifier.Validate((ControllerFeaturesEnum.HddOneTouch, disk.ControllerId))) || (disk.Type == DiskTypeEnum.Hdd && !_featuresVerifier.Validate((ControllerFeaturesEnum.SsdOneTouch, disk.ControllerId))))
            {
                // For example, a hybrid member in state Missing is accepted whatever its usage.
                bool isApplicable = disk.State == DiskStateEnum.Missing || IsUnknownUsage(disk) || IsMissingFromArray(disk);
                if (!isApplicable)
                {
                    errors = ErrorCode.Undefined.ForSingle();
                    _hasError = true;
                }
                return isApplicable;
            }
            errors = ErrorCode.Undefined.ForSingle();
            _hasError = true;
            return false;
        }

        bool IsMissingFromArray(IDiskModel disk)
        {
            // Matches ArrayId 0 with Data usage, or with Failed usage in any state except
            // Unrecognize.
            return disk.ArrayId == 0 && (disk.Usage == DiskUsageEnum.Data || (disk.Usage == DiskUsageEnum.Failed && disk.State != DiskStateEnum.Unrecognize));
        }

        bool IsUnknownUsage(IDiskModel disk)
        {
            // Unknown usage counts only when the disk is not Unrecognize, Incompatible or
            // NotSupported.
            return disk.State != DiskStateEnum.Unrecognize && disk.State != DiskStateEnum.Incompatible && disk.State != DiskStateEnum.NotSupported && disk.Usage == DiskUsageEnum.Unknown;
        }
    }
}
