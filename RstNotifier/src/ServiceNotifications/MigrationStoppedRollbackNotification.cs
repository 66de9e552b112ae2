/*
 * Supplies the toast texts for a migration that stopped and rolled back; the provider registers it
 * under ID 7.
 */
using RstInterfaces.Utils;

namespace RstNotifier.ServiceNotifications
{
    class MigrationStoppedRollbackNotification : IServiceNotification
    {
        private IResourceFetcher _resourceFetcher;

        public MigrationStoppedRollbackNotification(IResourceFetcher resourceFetcher)
        {
            _resourceFetcher = resourceFetcher;
        }

        public (string header, string content) GetContent()
        {
            // Each call fetches the strings again, so they follow the current resource culture.
            var header = _resourceFetcher.Fetch(ResourceKeys.Critical);
            var content = _resourceFetcher.Fetch(ResourceKeys.MigrationStoppedRollback);
            return (header, content);
        }
    }
}
