/*
 * Lists data kept apart from session data: Optane optimization info, volatile volume state and
 * Optane migration progress.
 */
using RST.Types;
using System.Collections.Generic;

namespace RST.Data.VolatileData
{
    public interface IRstVolatileData
    {
        IEnumerable<IOptaneOptimizationInfo> OptaneOptimizationInfoList { get; }
        IEnumerable<IVolumeVolatile> VolumeVolatileList { get; }
        IEnumerable<IVolatileOptaneMigrationProgress> VolatileOptaneMigrationProgressList { get; }
    }
}
