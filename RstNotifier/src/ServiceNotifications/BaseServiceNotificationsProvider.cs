/*
 * Maps a command line to a notification's texts. It parses the numeric ID after "notify" and looks
 * it up in a dictionary that subclasses fill; an unregistered ID falls back to a generic
 * unknown-notification message.
 */
using RstInterfaces.Utils;
using RstUtils;
using System.Collections.Generic;

namespace RstNotifier.ServiceNotifications
{
    class BaseServiceNotificationsProvider
    {
        #region Fields

        /// <summary>
        /// Stays null in this class, so a subclass constructor must fill it before GetContent runs,
        /// or ContainsKey throws.
        /// </summary>
        protected Dictionary<int, IServiceNotification> _notificationsDict;
        protected IResourceFetcher _resourceFetcher;

        #endregion Fields

        #region Constructor

        public BaseServiceNotificationsProvider(IResourceFetcher resourceFetcher)
        {
            _resourceFetcher = resourceFetcher;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Returns -1 when the first argument is not "notify", when the second is not an integer,
        /// or when either one is missing, because the index error is caught.
        /// </summary>
        protected int GetNotificationID(string[] args)
        {
            try
            {
                if (args[0] == "notify" && int.TryParse(args[1], out var id))
                {
                    return id;
                }

                return -1;
            }
            catch
            {
                return -1;
            }
        }

        public (string header, string content) GetContent(string[] args)
        {
            var id = GetNotificationID(args);

            // Both branches use the Critical header, so only the body tells a known notification
            // from an unknown one.
            if (_notificationsDict.ContainsKey(id))
            {
                return _notificationsDict[id].GetContent();
            }
            else
            {
                return (_resourceFetcher.Fetch(ResourceKeys.Critical), _resourceFetcher.Fetch(ResourceKeys.Notification_UnknownNotification));
            }
        }
        #endregion Methods
    }
}
