using RstInterfaces.Components;
using RstInterfaces.Components.HybridDisk;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using RstUtils;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Verifiers
{
    /// <summary>
    /// Class to encapsulate logic in attempting to re-enable Optane
    /// </summary>
    /// <seealso cref="RstInterfaces.Verifiers.IVerifier{RstInterfaces.Components.IOptaneControllerModel}" />
    public class OptaneReEnableVerifier : IVerifier<IOptaneControllerModel>
    {
        /// <summary>
        /// The hybrid disks function
        /// </summary>
        private readonly System.Func<IEnumerable<IHybridDiskModel>> _hybridDisksFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="OptaneReEnableVerifier"/> class.
        /// </summary>
        /// <param name="hybridDisksFunc">The hybrid disks function.</param>
        public OptaneReEnableVerifier(System.Func<IEnumerable<IHybridDiskModel>> hybridDisksFunc)
        {
            _hybridDisksFunc = hybridDisksFunc;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has error.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has error; otherwise, <c>false</c>.
        /// </value>
        public bool HasError { get; }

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
        public bool Validate(IOptaneControllerModel param, out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();
            if (param.IsNotNull())
            {
                // Only a pair whose status is Corrupt is a candidate. The tuple carries the pair
                // in Item1 and a success flag in Item2, and the flag gates any use of the pair.
                var pairExists = param.DiskPairsModel.TrySingleOrDefault(x => x.OptaneDiskPairStatus == RST.Types.OptaneDiskPairStatusEnum.Corrupt);
                var pair = pairExists.Item1;
                var canRecover = pairExists.Item2;
                // The hybrid disk list is fetched on each call rather than at construction, so it
                // reflects the state at the time of validation.
                var hybridDisks = _hybridDisksFunc.Invoke();

                // We can attempt to re-enable Optane if the pair was corrupt and a matching hybrid disk exists
                if(canRecover && hybridDisks.IsNotNull() && hybridDisks.TrySingleOrDefault(x => x.StorageDisk == pair.SlowDisk && x.CachingDisk == pair.FastDisk).Item2)
                {
                    // Even with a matching hybrid disk, re-enabling is allowed only when a file
                    // cache size is set. A size of zero returns false.
                    return param.FileCacheSize != 0UL;
                }
            }

            // A null controller, no corrupt pair, a null disk list or no matching disk all end
            // here. The errors list stays empty in every case.
            return false;
        }
    }
}
