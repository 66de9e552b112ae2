/*
 * Supplies the toast texts for a volume whose status changed to failed; the provider registers it
 * under ID 2.
 */
using RstInterfaces.Utils;

namespace RstNotifier.ServiceNotifications
{
    class VolumeStatusChangedToFailedNotification : IServiceNotification
    {
        private IResourceFetcher _resourceFetcher;

        public VolumeStatusChangedToFailedNotification(IResourceFetcher resourceFetcher)
        {
            _resourceFetcher = resourceFetcher;
        }

        public (string header, string content) GetContent()
        {
            // The shared Critical header goes with the failed-volume body text.
            var header = _resourceFetcher.Fetch(ResourceKeys.Critical);
            var content = _resourceFetcher.Fetch(ResourceKeys.VolumeStatusChangedToFailed);
            return (header, content);
        }
    }
}
