/*
 * Decides whether a degraded RAID1 volume can be marked normal. It finds the volume's array and
 * requires every disk in that array to be in NORMAL state. The error list starts empty and is set
 * to the unknown-error code on each failing path.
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
    public class MarkVolumeAsNormalVerifier : IVerifier<IVolumeModel>
    {
        #region Variables

        private bool _hasError;
        private string _errorMessage;
        private Func<IEnumerable<IArrayModel>> _arrayCreationFunc;

        #endregion

        #region Constructors

        public MarkVolumeAsNormalVerifier(Func<IEnumerable<IArrayModel>> arrayCreationFunc)
        {
            _arrayCreationFunc = arrayCreationFunc;
        }

        #endregion

        #region Properties
        public bool HasError { get { return _hasError; } }
        public string ErrorMessage { get { return _errorMessage; } }

        #endregion

        #region Methods

        public bool Validate(IVolumeModel param, out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();
            var arrayModel = GetArrayModel(param);

            // check if array was found, raid level is right and supported, state is degraded and volume is not OEM reserved
            if (arrayModel.IsNotNull() && param.RaidLevel == RaidLevelEnum.RAID1 && param.IsRaidLevelSupported && param.State == VolumeStateEnum.DEGRADED && !param.IsOemReservedVolume)
            {
                // An array with no disks passes. The first disk that is not NORMAL rejects the
                // volume.
                foreach(var item in arrayModel.Disks)
                {
                    if(item.State != DiskStateEnum.NORMAL)
                    {
                        errors = ErrorCode.DPR_UnknownError.ForSingle();
                        return false;
                    }
                }
                return true;

            }
            errors = ErrorCode.DPR_UnknownError.ForSingle();
            return false;
        }

        private IArrayModel GetArrayModel(IVolumeModel volume)
        {
            // Item2 is the found flag. When it is false, null is returned and the IsNotNull test
            // in Validate rejects the volume.
            var result = _arrayCreationFunc().TrySingleOrDefault(x => x.Id == volume.ArrayId);
            if(result.Item2)
            {
                return result.Item1;
            }
            return null;
        }

        #endregion
    }
}
