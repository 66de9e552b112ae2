/*
 * System-wide information: LPM status, VMD remap support, OEM reserved volume name, supported
 * action signatures, total memory, overall status and persistent events; it raises Updated.
 */
using System.Collections.Generic;
using RST.Types;

namespace RstInterfaces.Components
{
    public interface ISystemInfoModel : IUpdatable
    {
        bool LPMStatus { get; }
        bool VmdRemapSupport { get; }
        string OemReservedVolumeName { get; }
        List<string> SupportedActionsSignatures { get; }
        ulong TotalSystemMemory { get; }
        SystemStatusEnum SystemStatus { get; }
        IEnumerable<PersistentEventsEnum> PersistentEvents { get; }
    }
}
