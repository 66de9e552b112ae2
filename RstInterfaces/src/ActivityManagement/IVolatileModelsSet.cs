/*
 * Groups three read-only sequences of volatile models: Optane migration progress, volume progress
 * and Optane optimization info, each element type being the component interface named in the
 * property.
 */
using RstInterfaces.Components;
using System.Collections.Generic;

namespace RstInterfaces.ActivityManagement
{
    public interface IVolatileModelsSet
    {
        IEnumerable<IVolatileOptaneMigrationModel> VolatileOptaneMigrationModels { get; }
        IEnumerable<IVolumeVolatileModel> VolumeVolatileModels { get; }
        IEnumerable<IOptaneOptimizationInfoModel> VolatileOptaneOptimizationModels { get; }
    }
}
