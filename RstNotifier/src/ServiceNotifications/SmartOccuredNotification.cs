/*
 * Supplies the toast texts for a SMART condition on a disk; the provider registers it under ID 1.
 */
using Localization.Languages;
using RstInterfaces.Utils;

namespace RstNotifier.ServiceNotifications
{
    class SmartOccuredNotification : IServiceNotification
    {
        private IResourceFetcher _resourceFetcher;

        public SmartOccuredNotification(IResourceFetcher resourceFetcher)
        {
            _resourceFetcher = resourceFetcher;
        }

        public (string header, string content) GetContent()
        {
            // The shared Critical header goes with the SMART body text from the fetcher.
            var header = _resourceFetcher.Fetch(ResourceKeys.Critical);
            var content = _resourceFetcher.Fetch(ResourceKeys.SMARTConditionOccured);
            return (header, content);
        }
    }
}
