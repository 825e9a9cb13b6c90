using System.Collections.Generic;
using System.Linq;

namespace CYMELIA.HuurPunten
{
    public static class ContainsExtension
    {
        /// <summary>
        /// Ankijken of list ten minste 1 het zoek criteria bevat
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public static bool ContainsAny<T>(this IEnumerable<T> list, params T[] items)
        {
            // No items gives false. Each item triggers its own Contains pass over list.
            return items.Any(item => list.Contains(item));
        }

        /// <summary>
        /// Ankijken of list alle items uit het zoek crietrium bevat
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public static bool ContainsAll<T>(this IEnumerable<T> list, params T[] items)
        {
            // No items gives true, because All on an empty sequence is true. Each item is again a
            // separate pass over list.
            return items.All(item => list.Contains(item));
        }
    }
}
