/*
 * Contract for fetching strings by resource key, string key or enum value, and for fetching app
 * resource objects.
 */
using System;
using RST.Types;

namespace RstInterfaces.Utils
{
    public interface IResourceFetcher
    {
        string Fetch(ResourceKeys key);

        string Fetch(string key);

        string GetEnumString(Enum value);

        (bool Success, string Value) TryGetEnumString(Enum value);
        (object, bool) GetAppResourceObject(string key);
    }
}
