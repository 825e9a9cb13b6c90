/*
 * Wraps a DhDbObjectType as the class of a deelobject and caches it in the current model's
 * DeelObjectTypeDictionary, keyed by KlasseId. Maak builds the type, asks DeelObjectDiensten for
 * its item container, links the BouwObjectType and then registers it. Geef reads that cache back
 * and returns null for an unknown KlasseId. Item properties are resolved by name through the item
 * container, and the root deelobject is supplied afterwards through ZetDeelObjectRoot.
 */
using JalviRix.ObjectenLaag;
using DorviNo;
using DhObject;
using System;


namespace JalviRix.BouwModel
{
    public class DeelObjectType : AlgemeenObjectType
    {

        DeelObjectAlgemeen m_DeelObjectRoot;

        /// <summary>
        /// Maakt een DeelObjectType voor het opgegeven objecttype en plaatst deze in de dictionary van het huidige model.
        /// </summary>
        /// <param name="objType"></param>
        /// <returns></returns>
        private static DeelObjectType PlaatsObjType(DhDbObjectType objType)
        {
            DeelObjectType ot = new DeelObjectType() { DhObjectType = objType };
            // The indexer overwrites, so a later registration for the same KlasseId replaces the
            // earlier type.
            BouwModel.HuidigModel.DeelObjectTypeDictionary[objType.KlasseId] = ot;
            return ot;
        }

        public bool IsKenmerk
        {
            get
            {
                return DhObjectType.DbDeelobjectType == DhDbDeelobjectType.Kenmerk;
            }
        }
        public bool IsGroepsKenmerk
        {
            get
            {
                return DhObjectType.DbDeelobjectType == DhDbDeelobjectType.GroepsKenmerk;
            }
        }

        public BouwObjectType BouwObjectType
        {
            get; private set;
        }

        /// <summary>
        /// Vullen / Object Menu gebruiken
        /// </summary>
        public DeelObject ItemContainer
        {
            get; private set;
        }

        public static DeelObjectType Geef(Guid KlasseId)
        {
            DeelObjectType ot = null;
            BouwModel.HuidigModel.DeelObjectTypeDictionary.TryGetValue(KlasseId, out ot);
            return ot;
        }

        public static DeelObjectType Maak(BouwObjectType bot, DhDbObjectType objType)
        {
            DeelObjectType ot = new DeelObjectType() { DhObjectType = objType };
            // The new type is not registered yet when its item container is requested, so a Geef
            // on this KlasseId at that moment still finds no entry or the previous one.
            DeelObject ic = DeelObjectDiensten.GeefItemContainer(ot, false);
            ot.BouwObjectType = bot;
            ot.ItemContainer = ic;
            // Registration comes last, so only a fully linked type becomes visible through Geef.
            BouwModel.HuidigModel.DeelObjectTypeDictionary[objType.KlasseId] = ot;
            return ot;
        }

        public DeelObjectAlgemeen DeelObjectRoot
        {
            get
            {
                return m_DeelObjectRoot;
            }
        }

        public void ZetDeelObjectRoot(DeelObjectAlgemeen DeelObjectAlgemeen)
        {
            m_DeelObjectRoot = DeelObjectAlgemeen;
        }

        internal ItemEigenschap GeefItemEigenschapViaNaam(string p)
        {
            // Needs ItemContainer to be set, which only Maak does; the as-cast yields null when
            // the found item is not an ItemEigenschap.
            return ItemContainer.GeefItemViaNaam(p) as ItemEigenschap;
        }
    }
}
