/*
 * Splits a sequence into lists, putting each item into the first existing group that holds any
 * item the pairwise predicate matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhGebouwModel.Grid
{
    public static class LinqExtensions
    {
        public static List<List<T>> GroupBy<T>(this IEnumerable<T> items, Func<T, T, bool> predicate)
        {
            var groupedItems = new List<List<T>>();

            foreach (var item in items)
            {
                // Calls predicate(new item, member); groups an item bridges are not merged, so
                // grouping depends on input order.
                var existingGroup = groupedItems.FirstOrDefault(group => group.Any(existing => predicate(item, existing)));

                if (existingGroup == null)
                {
                    // An item with no match starts a new group, and empty input yields an empty
                    // list.
                    groupedItems.Add(new List<T> { item });
                }
                else
                {
                    existingGroup.Add(item);
                }
            }

            return groupedItems;
        }
    }
}
