/*
 * Looks up text by resource key or by string key, in the current language or in English, and turns
 * enum values into text.
 */
using RstInterfaces.Utils;
using System;

namespace RstInterfaces.MailService
{
    public interface IMailServiceResourceFetcher
    {
        string Fetch(ResourceKeys key);
        string Fetch(string key);

        string FetchEnglish(ResourceKeys key);
        string FetchEnglish(string key);

        string GetEnumString(Enum value);

        (bool success, string value) TryGetEnumString(Enum value);

        string GetEnumStringEnglish(Enum value);
    }
}
