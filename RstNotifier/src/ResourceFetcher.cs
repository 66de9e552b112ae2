/*
 * Looks up localized strings for the notifier in the Localization resources, by key name, either
 * in the current culture through reflection or in US English through the resource manager.
 */
using Localization;
using RstInterfaces.Utils;
using System;

namespace RstNotifier
{
    public class ResourceFetcher : IResourceFetcher
    {
        public string Fetch(ResourceKeys key)
        {
            return Fetch(key.ToString());
        }
        public string Fetch(string key)
        {
            try
            {
                // Reflection reads the public static property named by the key. A missing property
                // makes GetValue fail on null, and a non-string value fails the cast; both cases
                // return an empty string.
                return (string)typeof(Localization.Languages.Resources)
                    .GetProperty(key.ToString(), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).GetValue(null);
            }
            catch
            {
                return string.Empty;
            }
        }

        public string GetEnumString(Enum value)
        {
            return string.Empty;
        }

        public (bool, string) TryGetEnumString(Enum value)
        {
            return (false, value.ToString());
        }

        public (object, bool) GetAppResourceObject(string key)
        {
            return (null, false);
        }

        public string FetchEnglish(string key)
        {
            // ResourceManager.GetString returns null, not an empty string, when the key is absent.
            return Localization.Languages.Resources.ResourceManager.GetString(key, Cultures.EnglishUS);
        }

        public string FetchEnglish(ResourceKeys key)
        {
            return FetchEnglish(key.ToString());
        }

        public string GetEnumStringEnglish(Enum value)
        {
            return value.ToString();
        }
    }
}
