/*
 * Wraps a migration progress record and exposes its controller host and three initial progress
 * values as read-only pass-throughs. Each read reflects the wrapped object at that moment. Updated
 * is declared but never raised here.
 */
using RstInterfaces.Components;
using RST.Types;
using System;

namespace CyteVia.Components
{
    public class VolatileOptaneMigrationModel : IVolatileOptaneMigrationModel
    {
        private IVolatileOptaneMigrationProgress _volatileOptaneMigrationProgress;

        public VolatileOptaneMigrationModel(IVolatileOptaneMigrationProgress volatileOptaneMigrationProgress)
        {
            _volatileOptaneMigrationProgress = volatileOptaneMigrationProgress;
        }
        public event EventHandler Updated;

        public uint ControllerScsiHost => _volatileOptaneMigrationProgress.ControllerScsiHost;

        public uint InitialMigrationProgress => _volatileOptaneMigrationProgress.InitialMigrationProgress;

        public uint InitialBlockMigrationProgress => _volatileOptaneMigrationProgress.InitialBlockMigrationProgress;

        public uint InitialBootOptimizationProgress => _volatileOptaneMigrationProgress.InitialBootOptimizationProgress;
    }
}
