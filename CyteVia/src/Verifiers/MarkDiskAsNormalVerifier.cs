/*
 * Decides whether an at-risk disk can be marked normal. A disk in any usage other than CREATED
 * passes on state alone. A CREATED disk also needs its array to hold at least one volume that is
 * neither failed nor offline. The array is looked up through the injected source on each call.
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
    public class MarkDiskAsNormalVerifier : IVerifier<IDiskModel>
    {
        private Func<IEnumerable<IArrayModel>> _arrayModelsFunc;

        public MarkDiskAsNormalVerifier(Func<IEnumerable<IArrayModel>> arrayModelsFunc)
        {
            HasError = false;
            _arrayModelsFunc = arrayModelsFunc;
        }

        #region Properties
        public bool HasError { get; private set; }
        public string ErrorMessage { get; private set; }

        #endregion

        #region Methods

        public bool Validate(IDiskModel param, out IEnumerable<ErrorCode> errors)
        {
            errors = ErrorCode.DPR_UnknownError.ForSingle();
            // HasError is cleared here and not set again in this method. Only the return value and
            // errors show the outcome.
            HasError = false;

            // check if object is initialized and state is right
            if(param.IsNotNull() && param.State == DiskStateEnum.AT_RISK)
            {
                if(param.Usage == DiskUsageEnum.CREATED)
                {
                    // TrySingleOrDefault returns the match together with a flag telling whether
                    // one was selected.
                    var (ArrayModel, IsSelected) = _arrayModelsFunc().TrySingleOrDefault(a => a.Id == param.ArrayId);

                    // check if array model has been found
                    if (IsSelected)
                    {
                        // check if there is any volume that is neither failed nor offline
                        bool hasVolume = ArrayModel.Volumes.Any(vol =>
                        vol.State != VolumeStateEnum.FAILED &&
                        vol.State != VolumeStateEnum.OFFLINE);
                        errors = hasVolume ? Enumerable.Empty<ErrorCode>() : errors;
                        return hasVolume;
                    }
                    return false;
                }
                // AT_RISK disks whose usage is not CREATED pass without any array lookup.
                errors = Enumerable.Empty<ErrorCode>();
                return true;
            }
            return false;
        }
        #endregion
    }
}
