using System;
using System.Collections.Generic;
using System.Linq;

namespace DhGebouwModel.Grid
{
    /// <summary>
    /// Provided LINQ extensions
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Does a groupby to a list, where the predicate is matched against the first item in the group
        /// </summary>
        /// <typeparam name="T">Type of item list</typeparam>
        /// <param name="items">List to collapse to groups</param>
        /// <param name="predicate">First item is the test item, second item is the existing item to compare against</param>
        /// <returns>List of grouped lists</returns>
        public static List<List<T>> GroupByCompare<T>(this IEnumerable<T> items, Func<T, T, bool> predicate)
        {
            // Each item joins the first group whose first item matches, so grouping depends on
            // input order and on the predicate as written, not on symmetry or transitivity.
            var ret = new List<List<T>>();
            foreach (var item in items)
            {                
                // Only a group's first item is compared; later members never decide whether a new
                // item joins.
                var matchingGroup = ret.FirstOrDefault(group => predicate.Invoke(item, group.First()));
                if (matchingGroup == null)
                {
                    // An item matching no group starts its own group; empty input gives an empty
                    // list.
                    ret.Add(new List<T> {item});                
                }
                else 
                {
                    matchingGroup.Add(item);
                }
            }
            return ret;
        }

        /// <summary>
        /// Does a groupby to a list, where the predicate is matched against at least one item in the group
        /// </summary>
        /// <typeparam name="T">Type of item list</typeparam>
        /// <param name="items">List to collapse to groups</param>
        /// <param name="predicate">First item is the test item, second item is the existing item to compare against</param>
        /// <returns>List of grouped lists</returns>
        public static List<List<T>> GroupByCompareAll<T>(this IEnumerable<T> items, Func<T, T, bool> predicate)
        {
            // An item joins the first group where any member matches, so chains like A~B and B~C
            // end up together when the items arrive in that order.
            var ret = new List<List<T>>();
            foreach (var item in items)
            {                
                // Groups are not merged afterwards: an item matching two existing groups joins
                // only the first, and each item is compared against every member so far.
                var matchingGroup = ret.FirstOrDefault(group => group.Any(existing => predicate.Invoke(item, existing)));
                if (matchingGroup == null)
                {
                    ret.Add(new List<T> {item});                
                }
                else 
                {
                    matchingGroup.Add(item);
                }
            }
            return ret;
        }
    }
}
