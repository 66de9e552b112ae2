/*
 * Provides one shared en-US culture for callers to reuse.
 */
using System.Globalization;

namespace Localization
{
    public class Cultures
    {
        /// <summary>
        /// GetCultureInfo returns a cached read-only instance, so callers cannot modify it.
        /// </summary>
        public static readonly CultureInfo EnglishUS = CultureInfo.GetCultureInfo("en-US");
    }
}
