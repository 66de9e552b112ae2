/*
 * Stores two boolean settings, license acceptance and the info window switch, in a string-keyed
 * dictionary supplied by the caller. The check methods write a default back when a key is missing:
 * false for the license, true for the info window. Reads unbox the stored object and turn any
 * failure into an exception from the raiser.
 */
using RstInterfaces.Application;
using RstInterfaces.Exceptions;
using RstUtils;
using System;
using System.Collections.Generic;

namespace CyteVia.Application
{
    public class ApplicationSettings : IApplicationSettings
    {
        /// <summary>
        /// Keys in the caller's dictionary; their values are stored as boxed bools.
        /// </summary>
        private const string _licenseKey = "licenseAgreement";
        private const string _infoWindowEnabledKey = "infoWindowEnable";
        private const int _unexpectedSettingTypeErrorCode = unchecked((int)0xA0080000);

        private readonly IDictionary<string, object> _settingsDict;
        private readonly IExceptionRaiser<HsaExceptionBase> _exceptionRasier;

        public ApplicationSettings(IDictionary<string, object> settingsDict, IExceptionRaiser<HsaExceptionBase> exceptionRasier)
        {
            settingsDict.ThrowOnNull(nameof(settingsDict));
            exceptionRasier.ThrowOnNull(nameof(exceptionRasier));

            _settingsDict = settingsDict;
            _exceptionRasier = exceptionRasier;
        }

        public void AcceptLicense()
        {
            SetSetting(_licenseKey, true);
        }

        public bool CheckIsInfoWindowEnabled()
        {
            // A missing key is written back as true, so the info window counts as enabled until
            // DisableInfoWindow runs.
            if(!CheckIfSettingExist(_infoWindowEnabledKey))
            {
                SetSetting(_infoWindowEnabledKey, true);
            }

            return GetSetting<bool>(_infoWindowEnabledKey);
        }

        public bool CheckIsLicenseAccepted()
        {
            // A missing key is stored as false first, so the license counts as not accepted until
            // AcceptLicense runs.
            if (!CheckIfSettingExist(_licenseKey))
            {
                SetSetting(_licenseKey, false);
            }

            return GetSetting<bool>(_licenseKey);
        }

        public void DisableInfoWindow()
        {
            SetSetting(_infoWindowEnabledKey, false);
        }

        public void EnableInfoWindow()
        {
            SetSetting(_infoWindowEnabledKey, true);
        }

        /// <summary>
        /// Unboxes the stored object. A value of another type throws InvalidCastException, a stored
        /// null throws NullReferenceException and a missing key throws KeyNotFoundException, and
        /// each is passed to the raiser with the same error code.
        /// </summary>
        private T GetSetting<T>(string key)
        {
            try
            {
                return (T)_settingsDict[key];
            }
            catch (InvalidCastException e)
            {
                throw _exceptionRasier.ThrowException((ErrorCode)_unexpectedSettingTypeErrorCode, "Unexpected setting type for license agreement", e);
            }
            catch (Exception e)
            {
                throw _exceptionRasier.ThrowException((ErrorCode)_unexpectedSettingTypeErrorCode, e.Message, e);
            }
        }

        private void SetSetting<T>(string key, T value)
        {
            // The indexer adds a missing key or overwrites an existing one, so setting the same
            // key twice never throws.
            _settingsDict[key] = value;
        }

        private void AddSetting<T>(string key, T value)
        {
            _settingsDict.Add(key, value);
        }

        private bool CheckIfSettingExist(string key)
        {
            return _settingsDict.ContainsKey(key);
        }
    }
}
