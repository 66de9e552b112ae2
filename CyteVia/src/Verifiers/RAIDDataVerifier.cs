using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.RAID;
using RstInterfaces.Verifiers;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Verifiers
{
    /// <summary>
    /// This verifier contains the logic to verify data being submitted to the data values contained in an IRAIDDataModel
    /// </summary>
    /// <seealso cref="RstInterfaces.Verifiers.IVerifier{RstInterfaces.RAID.IRAIDDataModel}" />
    public class RAIDDataVerifier : IVerifier<IRAIDDataModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RAIDDataVerifier"/> class.
        /// </summary>
        public RAIDDataVerifier()
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance has error.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has error; otherwise, <c>false</c>.
        /// </value>
        public bool HasError { get; private set; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage => string.Empty;

        /// <summary>
        /// Validates the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        public bool Validate(IRAIDDataModel param, out IEnumerable<ErrorCode> errors)
        {
            // The verifier starts in the error state, and only the fully populated path clears it.
            HasError = true;
            errors = Enumerable.Empty<ErrorCode>();

            if (param != null)
            {
                if(param.VolumeSize.HasValue)
                {
                    if(param.MaxVolumeSize.HasValue && param.VolumeName != null)
                    {
                        // An empty disk selection fails the same way as a null one.
                        if (param.StripSize.HasValue && param.SelectedDisks != null && param.SelectedDisks.Count() > 0)
                        {
                            if(param.RaidLevel.HasValue)
                            {
                                // Only the presence of each value is checked here. No range or
                                // relation between the values is tested.
                                HasError = false;
                                return true;
                            }
                        }
                    }
                }
            }

            // The errors list stays empty on failure, so callers must rely on the return value or
            // HasError.
            HasError = true;
            return false;
        }
    }
}
