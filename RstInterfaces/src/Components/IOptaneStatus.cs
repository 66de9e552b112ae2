/*
 * An Optane status snapshot for one controller: enabled, hang, restart and error flags, one
 * support flag per requirement, slot and VMD remap needs, and pinning, operation and concatenation
 * states.
 */
using RST.Types;

namespace RstInterfaces.Components
{
    public interface IOptaneStatus
    {
        uint ControllerId { get; }
        bool IsOptaneEnabled { get; }
        bool MigrationHanged { get; }
        bool IsRestartRequired { get; }
        bool EventErrorHappened { get; }
        bool IsSupported_Optane { get; }
        bool IsSupported_CPU { get; }
        bool IsSupported_PCH { get; }
        bool IsSupported_OS { get; }
        bool IsSupported_PreOs { get; }
        bool HasSupported_DiskPairs { get; }
        bool HasEnoughVolumeSlots { get; }
        bool RequiresVMDRemap { get; }
        OptanePinningStatusEnum PinningStatus { get; }
        OptaneOperationStatusEnum CurrentOperationStatus { get; }
        OptaneVolumeConcatStateEnum ConcatenationState { get; }
        /// <summary>
        /// Three methods derive summary results: a text description and two OptaneStatusEnum
        /// values, one general and one for the enabled case.
        /// </summary>
        string GetOptaneStatusInfo();
        OptaneStatusEnum GetOptaneStatusEnum();
        OptaneStatusEnum GetCorrectEnabledStatus();
    }
}
