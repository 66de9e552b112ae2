/*
 * Registers the nine known notification types under fixed IDs 1 to 9, and all of them share one
 * resource fetcher.
 */
using RstInterfaces.Utils;
using RstUtils;
using System.Collections.Generic;

namespace RstNotifier.ServiceNotifications
{
    class ServiceNotificationsProvider : BaseServiceNotificationsProvider
    {
        public ServiceNotificationsProvider(IResourceFetcher resourceFetcher) : base(resourceFetcher)
        {
            // The ID is the number passed after "notify" on the command line. For example, "notify
            // 4" picks the Optane fast disk SMART text, while "notify 0" or "notify 10" falls back
            // to the unknown-notification text. Dictionary.Add throws on a repeated key, so each
            // ID must appear only once.
            _notificationsDict = new Dictionary<int, IServiceNotification>();
            _notificationsDict.Add(1, new SmartOccuredNotification(resourceFetcher));
            _notificationsDict.Add(2, new VolumeStatusChangedToFailedNotification(resourceFetcher));
            _notificationsDict.Add(3, new VolumeStatusChangedToDegradedNotification(resourceFetcher));
            _notificationsDict.Add(4, new SmartOnOptaneFastDiskNotification(resourceFetcher));
            _notificationsDict.Add(5, new SmartOnOptaneSlowDiskNotification(resourceFetcher));
            _notificationsDict.Add(6, new BadBlockDuringMigrationNotification(resourceFetcher));
            _notificationsDict.Add(7, new MigrationStoppedRollbackNotification(resourceFetcher));
            _notificationsDict.Add(8, new NgsaRebuildSeparationNotification(resourceFetcher));
            _notificationsDict.Add(9, new NgsaRebuildConcatenationNotification(resourceFetcher));
        }
    }
}
