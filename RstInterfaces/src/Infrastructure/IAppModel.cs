/*
 * Contract for application-wide data: activation arguments as a string pair, a local settings
 * dictionary, the storage path and version, and a lookup of style dictionary URIs.
 */
using System;
using System.Collections.Generic;
using RstInterfaces.Base;

namespace RstInterfaces.Infrastructure
{
    public interface IAppModel
    {
        (string, string) ActivationArgs { get; }

        IDictionary<string, object> LocalSettings { get; }

        string StoragePath { get; }

        string Version { get; }

        Uri GetStyleDictionaryUri(StyleEnum styleEnum);
    }
}
