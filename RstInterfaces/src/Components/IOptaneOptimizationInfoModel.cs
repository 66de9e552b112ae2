namespace RstInterfaces.Components
{
    /// <summary>
    /// Optimization timing; each time is a 64-bit Windows file time value.
    /// </summary>
    public interface IOptaneOptimizationInfoModel
    {
        /// <summary>
        /// Windows file time when the last optimization started.
        /// Format QuadPart.
        /// </summary>
        long LastOptimizationStart { get; }
        /// <summary>
        /// Windows file time when the last optimization ended.
        /// Format QuadPart.
        /// </summary>
        long LastOptimizationEnd { get; }
        /// <summary>
        /// Windows file time when boot optimization started.
        /// Format QuadPart.
        /// </summary>
        long OptimizationStart { get; }
        /// <summary>
        /// Flag indicates if boot optimization was stopped and should restart for the next boot.
        /// </summary>
        bool IsMigrationInProgress { get; }
    }
}
