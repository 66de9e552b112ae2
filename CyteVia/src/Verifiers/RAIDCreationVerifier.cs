using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using RstUtils;
using System.Collections.Generic;
using System.Linq;

namespace CyteVia.Verifiers
{
    /// <summary>
    /// Class which verifies that the user has room for
    /// another RAID volume
    /// </summary>
    /// <seealso cref="RstInterfaces.Verifiers.IVerifier{RstInterfaces.Components.IControllerModel}" />
    public class RAIDCreationVerifier : IVerifier<IControllerModel>
    {
        /// <summary>
        /// The array model function
        /// </summary>
        private System.Func<IEnumerable<IArrayModel>> _arrayModelsFunc;

        /// <summary>
        /// The optane controller function
        /// </summary>
        private System.Func<IEnumerable<IOptaneControllerModel>> _optaneControllerFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="RAIDCreationVerifier"/> class.
        /// </summary>
        /// <param name="arrayModelsFunc">The array models function.</param>
        /// <param name="optaneControllersFunc">The optane controllers function.</param>
        public RAIDCreationVerifier(System.Func<IEnumerable<IArrayModel>> arrayModelsFunc, 
            System.Func<IEnumerable<IOptaneControllerModel>> optaneControllersFunc)
        {
            // The sources are stored as functions and invoked on every Validate, so each check
            // counts the current arrays and Optane entries.
            _arrayModelsFunc = arrayModelsFunc;
            _optaneControllerFunc = optaneControllersFunc;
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
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Validates the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        public bool Validate(IControllerModel param, out IEnumerable<ErrorCode> errors)
        {
            //Find the arrays associated with the controller
            var arrayModels = _arrayModelsFunc.Invoke()
                .Where(x => x.ControllerId == param.Id);
            // Only Optane entries on this controller that are enabled are counted. Disabled
            // entries add nothing to the disk total.
            var optaneModels = _optaneControllerFunc.Invoke().Where(x => x.ControllerId == param.Id && x.OptaneStatus.IsOptaneEnabled);
            // Each enabled Optane entry is charged as two disks. For example, one enabled entry
            // adds 2.
            var numberOfUnsupportedVolumes = optaneModels.Count() * 2;
            
            //Count the number of physical disks used in those arrays
            var numberOfDisks = arrayModels.Select(x => x.Disks.Count()).Sum();

            // The total is the array disks plus the Optane charge. For example, arrays of 3 and 2
            // disks plus one enabled entry give 7.
            numberOfDisks += numberOfUnsupportedVolumes;

            //Check that the RemainingVolumeSlots are greater than 0
            //Check that the numberOfPhysicalDisks are less than the controllerModel
            //TotalDisksSupported 
            if (param.RemainingVolumeSlots > 0 && numberOfDisks < param.TotalDisksSupported)
            {
                // Both the state and the out value are set on this path, so a result left over
                // from an earlier failed call does not persist.
                HasError = false;
                errors = Enumerable.Empty<ErrorCode>();
                return true;
            }

            // The less-than test is strict, so a total equal to TotalDisksSupported also fails,
            // e.g. 8 of 8. Running out of volume slots fails on its own.
            HasError = true;
            // A failure always reports exactly one error code.
            errors = unchecked((ErrorCode)0xA0080000).ForSingle();
            return false;
        }
    }
}
