/*
 * Turns the system status of the model found in the given sequence into an icon resource and a
 * message for a status display. The status is read once in the constructor and never refreshed, so
 * showing a changed status needs a new instance. When no model is found, the status stays
 * UNDEFINED. That shows the OK icon but a message with the details text appended, because only OK
 * skips the suffix.
 */
using System.Collections.Generic;
using RST.Types;
using RstInterfaces.Components;
using RstInterfaces.Utils;
using RstUtils;

namespace RstViewModels.Components
{
    public class StorageStatusViewModel : IStorageStatusViewModel
    {
        private IResourceFetcher _resourceFetcher;
        /// <summary>
        /// UNDEFINED stands for "no model found". For the icon, the getters treat it like any
        /// status that is neither ALERT nor OTHER.
        /// </summary>
        private SystemStatusEnum _status = SystemStatusEnum.UNDEFINED;

        /// <summary>
        /// Constructs instance of the class.
        /// </summary>
        /// <param name="systemInfoModel"></param>
        public StorageStatusViewModel(IEnumerable<ISystemInfoModel> systemInfoModel, IResourceFetcher resourceFetcher)
        {
            _resourceFetcher = resourceFetcher;
            (ISystemInfoModel model, bool found) = systemInfoModel.TrySingleOrDefault();

            // The model's status is taken only when the lookup reports found; otherwise UNDEFINED
            // remains.
            if(found)
            {
                _status = model.SystemStatus;
            }
        }

        /// <summary>
        /// Implements Interfce IStorageStatusViewModel.StatusIcon interface
        /// </summary>
        public object StatusIcon
        {
            get
            {
                object icon;
                bool foundResource;

                // ALERT and OTHER get their own icons; OK, UNDEFINED and any other value fall
                // through to the OK icon.
                switch (_status)
                {
                    case SystemStatusEnum.ALERT:
                        (icon, foundResource) = _resourceFetcher.GetAppResourceObject("AlertIcon");
                        break;
                    case SystemStatusEnum.OTHER:
                        (icon, foundResource) = _resourceFetcher.GetAppResourceObject("ErrorIcon");
                        break;
                    default:
                        (icon, foundResource) = _resourceFetcher.GetAppResourceObject("OkIcon");
                        break;
                }

                // A missing resource yields an empty string rather than null, so the binding then
                // receives text instead of an icon object.
                if (!foundResource)
                    return "";
                return icon;
            }
        }


        /// <summary>
        /// Implements Interfce IStorageStatusViewModel.StatusMessage interface
        /// </summary>
        public string StatusMessage
        {
            get
            {
                string message = string.Empty;

                try
                {
                    // If this lookup throws, the catch leaves message as the empty string.
                    message = _resourceFetcher.GetEnumString(_status);
                }
                catch
                {
                    // if there are no values for _model.SystemStatus, empty string will be assigned
                }

                // for 'ALERT' and 'OTHER' values of the 'SystemStatus', format of the message is different
                if (_status != SystemStatusEnum.OK)
                    message += $" {_resourceFetcher.Fetch(ResourceKeys.Details)}";

                // UNDEFINED also gets the details suffix. When the enum lookup failed, the message
                // is just a leading space followed by the details text.
                return message;
            }
        }
    }
}
