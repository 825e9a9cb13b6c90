/*
 * Creates a new empty ConcurrentDictionary, typed as IDictionary, mapping ItemEigenschap to Item.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace JalviRix.BouwModel
{
    public class CollectionFactory
    {
        public static IDictionary<ItemEigenschap, Item> ItemEigenschapItemDictionary()
        {
            return new ConcurrentDictionary<ItemEigenschap, Item>();
        }
    }
}
