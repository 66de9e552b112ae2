/*
 * Supplies the toast texts for the NGSA rebuild separation case; the provider registers it under
 * ID 8.
 */
using RstInterfaces.Utils;

namespace RstNotifier.ServiceNotifications
{
    class NgsaRebuildSeparationNotification : IServiceNotification
    {
        private IResourceFetcher _resourceFetcher;

        public NgsaRebuildSeparationNotification(IResourceFetcher resourceFetcher)
        {
            _resourceFetcher = resourceFetcher;
        }

        public (string header, string content) GetContent()
        {
            // The shared Critical header goes with the case-specific body text.
            var header = _resourceFetcher.Fetch(ResourceKeys.Critical);
            var content = _resourceFetcher.Fetch(ResourceKeys.NgsaRebuildSeparation);
            return (header, content);
        }
    }
}
