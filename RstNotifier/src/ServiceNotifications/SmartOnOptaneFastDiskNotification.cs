/*
 * Supplies the toast texts for a SMART condition on the Optane fast disk; the provider registers
 * it under ID 4.
 */
using RstInterfaces.Utils;

namespace RstNotifier.ServiceNotifications
{
    class SmartOnOptaneFastDiskNotification : IServiceNotification
    {
        private IResourceFetcher _resourceFetcher;

        public SmartOnOptaneFastDiskNotification(IResourceFetcher resourceFetcher)
        {
            _resourceFetcher = resourceFetcher;
        }

        public (string header, string content) GetContent()
        {
            // The shared Critical header goes with the case-specific body text.
            var header = _resourceFetcher.Fetch(ResourceKeys.Critical);
            var content = _resourceFetcher.Fetch(ResourceKeys.SMARTConditionOnOptaneFastDiskOccured);
            return (header, content);
        }
    }
}
