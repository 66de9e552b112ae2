/*
 * Snapshot of Optane optimization timing and migration state. The constructor hands the source
 * object, this instance and the logger to MapProperties. The [Map] properties have private
 * setters, so nothing outside this class changes them.
 */
namespace CyteVia.Components
{
    using NLog;
    using RST.Types;
    using RstInterfaces.Components;
    using RstUtils;

    public class OptaneOptimizationInfoModel : IOptaneOptimizationInfoModel
    {
        #region Ctor

        public OptaneOptimizationInfoModel(IOptaneOptimizationInfo optaneOptimizationInfo, ILogger logger)
        {
            optaneOptimizationInfo.MapProperties<IOptaneOptimizationInfo, IOptaneOptimizationInfoModel>(this, logger);
        }

        #endregion

        #region Properties

        [Map]
        public long LastOptimizationStart { get; private set; }

        [Map]
        public long LastOptimizationEnd { get; private set; }

        [Map]
        public long OptimizationStart { get; private set; }

        [Map]
        public bool IsMigrationInProgress { get; private set; }

        #endregion
    }
}
