/*
 * Allows a disk to be returned to general use only when it is currently a spare; every other usage
 * fails with the unknown-error code.
 */
using RST.Types;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using RstUtils;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Verifiers
{
    public class MarkAsAvailableVerifier : IVerifier<IDiskModel>
    {
        #region Properties
        public bool HasError { get; private set; }
        public string ErrorMessage { get; private set; }

        #endregion

        #region Methods

        public bool Validate(IDiskModel param, out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();
            // SPARE is the only usage value that passes, and no other property is checked.
            if (param.Usage == DiskUsageEnum.SPARE)
            {
                HasError = false;
                return !HasError;
            }

            errors = ErrorCode.DPR_UnknownError.ForSingle();
            HasError = true;
            return !HasError;
        }

        #endregion
    }
}
