/*
 * LINQ helpers for finding a single match, testing emptiness, wrapping one value as a sequence,
 * disposing items and stepping through a list by item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RstUtils
{
    public static class EnumerableExtension
    {
        /// <summary>(item, true) only when exactly one item matches; else (default, false).</summary>
        public static (T, bool) TrySingleOrDefault<T>(this IEnumerable<T> items, Func<T, bool> predicate = null)
        {
            // Take(2) stops at a second match, which is enough to tell one match from several
            // without reading the rest. A null list counts as empty and a null predicate matches
            // every item.
            var matches = (items ?? Enumerable.Empty<T>()).Where(predicate ?? (_ => true)).Take(2).ToList();
            return matches.Count == 1 ? (matches[0], true) : (default(T), false);
        }

        public static bool ContainsAny<T>(this IEnumerable<T> items, Func<T, bool> predicate) => items.Any(predicate);

        /// <summary>
        /// Uses the same two-match cut-off, but a null list throws here.
        /// </summary>
        public static bool ContainsUnique<T>(this IEnumerable<T> items, Func<T, bool> predicate) => items.Where(predicate).Take(2).Count() == 1;

        /// <summary>
        /// Throws when no item or more than one item matches.
        /// </summary>
        public static T FindUnique<T>(this IEnumerable<T> items, Func<T, bool> predicate) => items.Single(predicate);

        public static bool IsEmpty<T>(this IEnumerable<T> items) => !items.Any();

        public static IEnumerable<T> ForSingle<T>(this T item)
        {
            yield return item;
        }

        /// <summary>Disposes the disposable items; a null list or item is skipped.</summary>
        public static void DisposeItems<T>(this IEnumerable<T> items)
        {
            foreach (var item in (items ?? Enumerable.Empty<T>()).OfType<IDisposable>())
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Positions come from IndexOf, so with duplicates the first equal item is the one used. An
        /// item that is not in the list has neither neighbour.
        /// </summary>
        public static bool HasNextElement<T>(this IList<T> items, T item) => items.IndexOf(item) >= 0 && items.IndexOf(item) < items.Count - 1;

        public static bool HasPreviousElement<T>(this IList<T> items, T item) => items.IndexOf(item) > 0;

        /// <summary>
        /// Check HasNextElement or HasPreviousElement first: an item not found gives index -1, so
        /// NextElement returns the first item and PreviousElement throws.
        /// </summary>
        public static T NextElement<T>(this IList<T> items, T item) => items[items.IndexOf(item) + 1];

        public static T PreviousElement<T>(this IList<T> items, T item) => items[items.IndexOf(item) - 1];
    }
}
