/*
 * Looks up localized strings by reflecting over the public static properties of Resources. It maps
 * enum members to strings through their LocalizationAttribute keys and reads application resources
 * through a delegate the host replaces.
 */
using System;
using System.Reflection;
using System.Windows;
using Localization.Languages;
using RST.Types;
using RstInterfaces.Utils;

namespace MisaVio.Wpf.Utils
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
                // A missing key leaves property null, and a non-string value fails the cast;
                // either exception is caught and an empty string is returned.
                var property = typeof(Resources).GetProperty(key.ToString(), BindingFlags.Static | BindingFlags.Public);
                return (string)property.GetValue(null);
            }
            catch
            {
                return string.Empty;
            }
        }

        public string GetEnumString(Enum value)
        {
            try
            {
                // This fails when the member has no LocalizationAttribute, and every failure,
                // whatever its type, is rethrown as ArgumentNullException. A key that is found but
                // has no resource still yields an empty string from Fetch.
                var attr = value.GetType().GetMember(value.ToString())[0].GetCustomAttributes(typeof(LocalizationAttribute), false)[0] as LocalizationAttribute;
                return Fetch(attr.Key);
            }
            catch (Exception)
            {
                throw new ArgumentNullException();
            }
        }

        public (bool Success, string Value) TryGetEnumString(Enum value)
        {
            try
            {
                var result = GetEnumString(value);
                return (success: true, value: result);
            }
            catch
            {
                return (success: false, value: value.ToString());
            }
        }

        /// <summary>
        /// Finds an application resource by key; the WPF application sets it to its TryFindResource
        /// at start, so that this class touches no WPF type.
        /// </summary>
        public static Func<string, object> FindAppResource { get; set; } = key => null;

        public (object, bool) GetAppResourceObject(string key)
        {
            var resource = FindAppResource(key);
            var found = resource != null;
            return (obj: resource, found: found);
        }
    }
}
