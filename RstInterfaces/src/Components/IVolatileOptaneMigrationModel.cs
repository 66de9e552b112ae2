/*
 * Progress figures for initial Optane migration, block migration and boot optimization, keyed by
 * controller SCSI host.
 */
namespace RstInterfaces.Components
{
    public interface IVolatileOptaneMigrationModel : IUpdatable
    {
        uint ControllerScsiHost { get; }
        uint InitialMigrationProgress { get; }
        uint InitialBlockMigrationProgress { get; }
        uint InitialBootOptimizationProgress { get; }
    }
}
