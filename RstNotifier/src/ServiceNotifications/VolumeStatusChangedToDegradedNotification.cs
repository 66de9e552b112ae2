/*
 * Supplies the toast texts for a volume whose status changed to degraded; the provider registers
 * it under ID 3.
 */
using RstInterfaces.Utils;

namespace RstNotifier.ServiceNotifications
{
    class VolumeStatusChangedToDegradedNotification : IServiceNotification
    {
        private IResourceFetcher _resourceFetcher;

        public VolumeStatusChangedToDegradedNotification(IResourceFetcher resourceFetcher)
        {
            _resourceFetcher = resourceFetcher;
        }

        public (string header, string content) GetContent()
        {
            // The shared Critical header goes with the degraded-volume body text.
            var header = _resourceFetcher.Fetch(ResourceKeys.Critical);
            var content = _resourceFetcher.Fetch(ResourceKeys.VolumeStatusChangedToDegraded);
            return (header, content);
        }
    }
}
