/*
 * Reads a named CIM property as T, returning default(T), or an empty string for string, when the
 * property is missing or null.
 */
using System.Linq;
using Microsoft.Management.Infrastructure.Generic;
using Microsoft.Management.Infrastructure;

namespace RstMailServiceUtils.Cim
{
	public static class CimExtensions
	{
		public static T GetPropertyValueAs<T>(this CimKeyedCollection<CimProperty> cimInstanceProperties, string name)
		{
			T result = default(T);
			if (typeof(T) == typeof(string))
			{
				result = (T)System.Convert.ChangeType(string.Empty, typeof(T));
			}
			if (!cimInstanceProperties.Any(p => p.Name == name))
			{
				return result;
			}
			var value = cimInstanceProperties[name].Value;
			if (value == null)
			{
				return result;
			}
			else
			{
				// A direct cast, so a boxed value whose runtime type differs from T throws.
				return (T)value;
			}
		}
	}
}
