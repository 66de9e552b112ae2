/*
 * Null checks for any value, including one that throws with the argument's name, and an integer
 * range test inclusive at both ends.
 */
using System;

namespace RstUtils
{
    public static class ObjectExtension
    {
        public static void ThrowOnNull<T>(this T value, string name = null)
        {
            // For a non-nullable value type this check never succeeds.
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static bool IsNull<T>(this T value) => value == null;

        public static bool IsNotNull<T>(this T value) => value != null;

        /// <summary>Inclusive at both ends.</summary>
        public static bool InRange(this int value, int min, int max) => value >= min && value <= max;
    }
}
