using JalviRix.ObjectenLaag;
using DhObject;
using System;
using System.Linq;

namespace JalviRix.BouwModel
{
    /// <summary>
    /// Item eigenschap is informatie over het item.
    /// </summary>
    public class ItemEigenschap : Item
    {
        ItemEigenschap() : base() { }
        /// <summary>
        /// Dit is het DeelObjectType van de eigenschap.
        /// </summary>
        public ItemEigenschap(DeelObjectType dot):base() { DeelObjectType = dot; }
        /// <summary>
        /// Throws on a null name.
        /// </summary>
        public static bool IsVulReceptEigenschap(string itemNaam)
        {
            return itemNaam.Contains("__BerekenEnZetEigenschapWaarden");
        }

        public DeelObjectType DeelObjectType { get; private set; }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an unregistered guid.
        /// </summary>
        public static ItemEigenschap GeefEigenschapItem(Item item)
        {
            return BouwModel.HuidigModel.ItemEigenschapDictionary[item.ItemEigenschapGuid];
        }

        /// <summary>
        /// Voor Access Token in begrotingsregel houden we niet alle items bij. Dan moet je terug kunnen zoeken.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static ItemEigenschap GeefEigenschapItem(Guid guid)
        {
            return BouwModel.HuidigModel.ItemEigenschapDictionary[guid];
        }


        public static ItemEigenschap MaakItemEigenschap(DhItem dhItem, AlgemeenObject context, DeelObjectType dot)
        {
            // Registered under the guid taken from the item's reference. A later property with the
            // same id replaces this one.
            ItemEigenschap itemEigenschap = new ItemEigenschap(null) { DhItem = dhItem };
            BouwModel.HuidigModel.ItemEigenschapDictionary[itemEigenschap.ItemEigenschapGuid] = itemEigenschap;
            itemEigenschap.Eigenaar = context;
            itemEigenschap.DeelObjectType = dot;
            return itemEigenschap;
        }


    }
}
