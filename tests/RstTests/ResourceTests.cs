/*
 * Checks that every localization key the code can ask for resolves to non-empty text. The keys
 * come from enum member names, from Localization attribute keys on enums in two assemblies, and
 * from three literal pinning keys.
 */
using MisaVio.Wpf.Utils;
using RST.Event;
using RST.Types;
using RstInterfaces.Exceptions;
using RstInterfaces.Utils;
using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace RstTests
{
    public class ResourceTests
    {
        [Fact]
        public void EveryKeyTheCodeAsksForHasAText()
        {
            var fetcher = new ResourceFetcher();
            // Enum members without a LocalizationAttribute give a null key and are filtered out,
            // so only attributed members add keys.
            var localizedEnums = new[] { typeof(RstEvents).Assembly, typeof(ResourceKeys).Assembly }
                .SelectMany(x => x.GetTypes()).Where(x => x.IsEnum)
                .SelectMany(x => x.GetFields(BindingFlags.Public | BindingFlags.Static))
                .Select(x => x.GetCustomAttribute<LocalizationAttribute>()?.Key).Where(x => x != null);
            // ErrorCode.Unknown differs from the key UNKNOWN only in case, which a resource file cannot
            // hold twice; its message falls back to the generic error text.
            var keys = Enum.GetNames(typeof(ResourceKeys))
                .Concat(Enum.GetNames(typeof(ErrorCode)).Where(x => x != nameof(ErrorCode.Unknown)))
                .Concat(Enum.GetNames(typeof(RstEvents)))
                .Concat(localizedEnums)
                .Concat(new[] { "PINNING_STATS_AUTO_MANAGED", "PINNING_STATS_USER_MANAGED", "PINNING_STATS_UNALLOCATED" });

            // Distinct lists a key named by two sources only once. On failure, the message shows
            // each key that fetched null or empty text.
            Assert.Empty(keys.Distinct().Where(x => string.IsNullOrEmpty(fetcher.Fetch(x))));
        }
    }
}
