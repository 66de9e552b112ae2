/*
 * Looks up localized text in the shared Resources resource manager, either in the culture given at
 * construction or in en-US. Enum values are mapped to resource keys through the
 * LocalizationAttribute on their declared member. Fetch and the enum methods return empty text
 * when a step throws, and TryGetEnumString turns that empty result into the enum's own name.
 */
using Localization;
using RstInterfaces.MailService;
using RstInterfaces.Utils;
using System;
using System.Globalization;
using RST.Types;
using Localization.Languages;

namespace SyvaRex
{
    public class MailServiceResourceFetcher : IMailServiceResourceFetcher
    {
        /// <summary>
        /// Set once by the constructor and used by every Fetch call; the English methods ignore it.
        /// </summary>
        private CultureInfo _cultureInfo;

        public MailServiceResourceFetcher(CultureInfo cultureInfo)
        {
            _cultureInfo = cultureInfo;
        }

        public string Fetch(ResourceKeys key)
        {
            // The enum member's name is used as the resource name, so it must match exactly.
            return Fetch(key.ToString());
        }
        public string Fetch(string key)
        {

            try
            {
                return Resources.ResourceManager.GetString(key, _cultureInfo);
            }
            catch
            {
                return string.Empty;
            }
        }

        public string FetchEnglish(ResourceKeys key)
        {
            return FetchEnglish(key.ToString());
        }
        public string FetchEnglish(string key)
        {
            // Unlike Fetch, this has no catch, so lookup exceptions reach the caller.
            return Resources.ResourceManager.GetString(key, CultureInfo.GetCultureInfo("en-US"));
        }



        public string GetEnumString(Enum value)
        {
            try
            {
                Type valueType = value.GetType();
                // A value with no declared member, such as a cast number, gives an empty array
                // here, and the index below throws into the catch.
                var enumMemberInfo = valueType.GetMember(value.ToString());
                // A member without the attribute also fails at attributes[0], so the method
                // returns empty text.
                var attributes = enumMemberInfo[0].GetCustomAttributes(typeof(LocalizationAttribute), false);
                var localizationAttribute = attributes[0] as LocalizationAttribute;
                return Fetch(localizationAttribute.Key);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }


        public string GetEnumStringEnglish(Enum value)
        {
            try
            {
                Type valueType = value.GetType();
                var enumMemberInfo = valueType.GetMember(value.ToString());
                var attributes = enumMemberInfo[0].GetCustomAttributes(typeof(LocalizationAttribute), false);
                var localizationAttribute = attributes[0] as LocalizationAttribute;
                // Any exception FetchEnglish throws is caught here.
                return FetchEnglish(localizationAttribute.Key);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }



        public (bool success, string value) TryGetEnumString(Enum value)
        {
            try
            {
                // GetEnumString gives empty text for a value without a localization.
                string localized = GetEnumString(value);
                // For example, a member with no attribute gives (false, its member name).
                return localized == string.Empty ? (false, value.ToString()) : (true, localized);
            }
            catch
            {
                return (false, value.ToString());
            }
        }

    }
}
