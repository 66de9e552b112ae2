/*
 * Supplies the toast texts for a bad block found during migration; the provider registers it under
 * ID 6.
 */
using RstInterfaces.Utils;

namespace RstNotifier.ServiceNotifications
{
    class BadBlockDuringMigrationNotification : IServiceNotification
    {
        private IResourceFetcher _resourceFetcher;

        public BadBlockDuringMigrationNotification(IResourceFetcher resourceFetcher)
        {
            _resourceFetcher = resourceFetcher;
        }

        /// <summary>
        /// The header is the shared Critical text, and with ResourceFetcher a missing key gives an
        /// empty string.
        /// </summary>
        public (string header, string content) GetContent()
        {
            var header = _resourceFetcher.Fetch(ResourceKeys.Critical);
            var content = _resourceFetcher.Fetch(ResourceKeys.BadBlockOccuredDuringMigration);
            return (header, content);
        }
    }
}
