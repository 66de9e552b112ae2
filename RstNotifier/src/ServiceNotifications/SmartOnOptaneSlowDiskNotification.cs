/*
 * Supplies the toast texts for a SMART condition on the Optane slow disk; the provider registers
 * it under ID 5.
 */
using RstInterfaces.Utils;

namespace RstNotifier.ServiceNotifications
{
    class SmartOnOptaneSlowDiskNotification : IServiceNotification
    {
        private IResourceFetcher _resourceFetcher;

        public SmartOnOptaneSlowDiskNotification(IResourceFetcher resourceFetcher)
        {
            _resourceFetcher = resourceFetcher;
        }

        public (string header, string content) GetContent()
        {
            // The shared Critical header goes with the case-specific body text.
            var header = _resourceFetcher.Fetch(ResourceKeys.Critical);
            var content = _resourceFetcher.Fetch(ResourceKeys.SMARTConditionOnOptaneSlowDiskOccured);
            return (header, content);
        }
    }
}
