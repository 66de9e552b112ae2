/*
 * Turns migration progress read from injected model sources into a single 0–100 percentage and
 * reports it through ProgressEvent about once a second. Start waits for any earlier polling task
 * and then starts a new loop through the base class. On each tick DoPolling reads the first
 * migration model, raises the event and stops the loop once every phase is finished. While the
 * controller is in the Rebuild concatenation state, the reported value is mapped into one half of
 * the range by migration direction and held at its highest value since Start.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;
using RST.Types;
using RstUtils;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;

namespace CyteVia.ActivityManagement.Polling
{
	public class OptanePolling : PollingBase, IPolling
	{
		/// <summary>
		/// Both sources are invoked again on every tick, so each poll sees the data they return at
		/// that moment rather than a snapshot taken at construction.
		/// </summary>
		private Func<IEnumerable<IOptaneControllerModel>> _optaneControllerModelsFunc;
		private Func<IEnumerable<IVolatileOptaneMigrationModel>> _volatileOptaneMigrationModelsFunc;
        private Task _pollingTask;
        /// <summary>
        /// Highest rebuild value reported since the last Start; it keeps the reported number from
        /// moving backwards during a rebuild.
        /// </summary>
        private uint _maxRebuildProgressSoFar;
        private ILogger _logger;
        public bool IsRunning { get; private set; }

        public OptanePolling(Func<IEnumerable<IOptaneControllerModel>> optaneControllerModelsFunc,Func<IEnumerable<IVolatileOptaneMigrationModel>> volatileOptaneMigrationModelFunc,ILogger logger)
        {
            this._logger = logger;
            this._pollingTask = Task.CompletedTask;
            this._optaneControllerModelsFunc = optaneControllerModelsFunc;
            this._volatileOptaneMigrationModelsFunc = volatileOptaneMigrationModelFunc;
           
        }

        public event EventHandler<uint> ProgressEvent;

        public async void Start()
        {
            // Reset here so a new run is not held at the high mark left by the previous one.
            _maxRebuildProgressSoFar = 0;
            this.IsRunning = true;

            // Waiting for the previous loop keeps two loops from calling DoPolling on this
            // instance at the same time.
            await _pollingTask;
            // A Stop while waiting leaves polling stopped.
            if (this.IsRunning)
            {
                _pollingTask = StartPolling(TimeSpan.FromSeconds(1));
            }
        }

        protected override void DoPolling()
        {
            IVolatileOptaneMigrationModel model = _volatileOptaneMigrationModelsFunc.Invoke().FirstOrDefault();
            ExecutePolling(model);

            // A null model never counts as complete, so the loop keeps running and reporting 0
            // until a model appears or Stop is called.
            if (CheckPollingCompleted(model) == true)
            { 
                this.CancelPolling();
                IsRunning = false;
            }
        }
        
        private void ExecutePolling(IVolatileOptaneMigrationModel model)
        {
            this.ProgressEvent?.Invoke(null, GetCurrentProgress(model));
        }

        private bool CheckPollingCompleted(IVolatileOptaneMigrationModel model)
        {
            if (model.IsNull())
            {
                return false;
            }
            // A phase counts as done once its value falls outside 0–99, and all three phases must
            // be done.
            bool isBlockMigrationFinished = model.InitialBlockMigrationProgress < 0 || model.InitialBlockMigrationProgress >= 100;
            bool isMigrationFinished = model.InitialMigrationProgress < 0 || model.InitialMigrationProgress >= 100;
            bool isBootOptimizationFinished = model.InitialBootOptimizationProgress < 0 || model.InitialBootOptimizationProgress >= 100;

            return isBlockMigrationFinished && isBootOptimizationFinished && isMigrationFinished;
        }

        private uint GetCurrentProgress(IVolatileOptaneMigrationModel model)
        {
            if (model.IsNull())
            {
                return 0;
            }
            if (CheckPollingCompleted(model))
            {
                return 100;
            }
            // The slowest phase sets overall progress: block 80, boot 30 and migration 60 give 30.
            uint progress = new uint[] { model.InitialBlockMigrationProgress, model.InitialBootOptimizationProgress, model.InitialMigrationProgress }.Min();
            IOptaneControllerModel optaneController = _optaneControllerModelsFunc.Invoke().FirstOrDefault();
            if (optaneController.IsNotNull() && optaneController.OptaneVolumeConcatState == OptaneVolumeConcatStateEnum.Rebuild)
            {
                progress = GetRebuildProgress(model, progress, optaneController);
            }
            return progress;
        }

		private uint GetRebuildProgress(IVolatileOptaneMigrationModel model, uint progress, IOptaneControllerModel optaneController)
		{
			if (optaneController.MigrationType.IsNotNull() && optaneController.MigrationType == OptaneMigrationTypeEnum.MigrateToOptane)
			{
				// Migration to Optane fills the lower half of the range; progress 41 gives 41 / 2
				// = 20 by integer division.
				_maxRebuildProgressSoFar = Math.Max(_maxRebuildProgressSoFar, progress / 2);
			}
			if (optaneController.MigrationType.IsNotNull() && optaneController.MigrationType == OptaneMigrationTypeEnum.MigrateFromOptane)
			{
				// Migration from Optane fills the upper half of the range; progress 40 gives 40 /
				// 2 + 50 = 70.
				_maxRebuildProgressSoFar = Math.Max(_maxRebuildProgressSoFar, progress / 2 + 50);
			}
			// With neither migration type the stored high mark is returned unchanged, which is 0
			// right after Start.
			return _maxRebuildProgressSoFar;
		}

		public void Stop()
        {
            CancelPolling();
            IsRunning = false;
        }
    }
}
