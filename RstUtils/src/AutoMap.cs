using NLog;
using System;
using System.Linq;
using System.Reflection;

namespace RstUtils
{
    /// <summary>
    /// Marks a model property that AutoMap fills from the same-named property of its data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MapAttribute : Attribute
    {
    }

    public static class AutoMap
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Copies each [Map] property of the target's runtime type, base classes included, from the
        /// source's same-named property; a property the source lacks keeps its value.
        /// </summary>
        public static void MapProperties<TSource, TTarget>(this TSource source, TTarget target, ILogger logger)
        {
            if (source == null || target == null)
            {
                logger?.Warn($"Mapping skipped: {(source == null ? "source" : "target")} is null.");
                return;
            }
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var property in type.GetProperties(Members | BindingFlags.DeclaredOnly).Where(x => x.IsDefined(typeof(MapAttribute), true)))
                {
                    var sourceProperty = source.GetType().GetProperty(property.Name, Members);
                    if (sourceProperty == null)
                    {
                        continue;
                    }
                    try
                    {
                        property.SetValue(target, sourceProperty.GetValue(source));
                    }
                    catch (Exception e)
                    {
                        logger?.Error(e, $"Mapping of {property.Name} failed.");
                    }
                }
            }
        }
    }
}
