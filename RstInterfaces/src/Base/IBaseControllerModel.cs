/*
 * Controller data shared by controller models: identity, SCSI host, controller type, a driver
 * version split into four ints, nullable flags and IDs, a flag list, and a feature check. Raises
 * Updated through IUpdatable.
 */
using System.Collections.Generic;
using RstInterfaces.Components;
using RST.Types;

namespace RstInterfaces.Base
{
    public interface IBaseControllerModel : IUpdatable
    {
        uint Id { get; }
        string Name { get; }
        uint ControllerScsiHost { get; }
        ControllerTypeEnum ControllerType { get; }
        /// <summary>
        /// The four parts are major, minor, hotfix and build, each read on its own rather than as
        /// one version string.
        /// </summary>
        int MajorDriverVersion { get; }
        int MinorDriverVersion { get; }
        int HotFixDriverVersion { get; }
        int BuildDriverVersion { get; }
        /// <summary>
        /// Nullable, so a third state besides true and false can be reported.
        /// </summary>
        bool? ROHIEnabled { get; }
        bool? IsVMDRemapScheduled { get; }
        IEnumerable<ControllerFlagsEnum> Flags { get; }

        /// <summary>
        /// Allows to determine if feature is supported based on feature flags and product generation
        /// </summary>
        bool IsFeatureSupported(ControllerFeaturesEnum feature);

        ushort? VendorId { get; }
        ushort? DeviceId { get; }
    }
}
