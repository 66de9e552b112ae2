/*
 * Supplies the toast texts for the NGSA rebuild concatenation case; the provider registers it
 * under ID 9.
 */
using RstInterfaces.Utils;

namespace RstNotifier.ServiceNotifications
{
    class NgsaRebuildConcatenationNotification : IServiceNotification
    {
        private IResourceFetcher _resourceFetcher;

        public NgsaRebuildConcatenationNotification(IResourceFetcher resourceFetcher)
        {
            _resourceFetcher = resourceFetcher;
        }

        public (string header, string content) GetContent()
        {
            // The shared Critical header goes with the case-specific body text.
            var header = _resourceFetcher.Fetch(ResourceKeys.Critical);
            var content = _resourceFetcher.Fetch(ResourceKeys.NgsaRebuildConcatenation);
            return (header, content);
        }
    }
}
