/*
 * Holds the lookup caches of the current model, keyed by underlying Dh objects or by Guid,
 * together with a location string. MaakNieuwModel replaces the static HuidigModel with a fresh
 * instance whose caches are all empty. Code such as BouwObject.MaakOfZoek reaches the caches
 * through HuidigModel, so MaakNieuwModel must run before any of it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using DhObject;

namespace JalviRix.BouwModel
{
    public class BouwModel
    {
        public Dictionary<Guid, ItemEigenschap> ItemEigenschapDictionary;

        public Dictionary<DhDeelObject, DeelObjectAlgemeen> DeelObjectAlgemeeenDictionary { get; private set; }
        public Dictionary<Guid, BouwObjectType> BouwObjectTypeDictionary { get; private set; }
        /// <summary>
        /// BouwObjectDictionary and the two group and kenmerk maps are concurrent, while the type
        /// and deel object maps are plain dictionaries.
        /// </summary>
        public ConcurrentDictionary<DhBouwObject, BouwObject> BouwObjectDictionary { get; private set; }
        public Dictionary<Guid, DeelObjectType> DeelObjectTypeDictionary { get; private set; }
        public ConcurrentDictionary<DhGroepsKenmerk, GroepsKenmerk> GroepskenmerkDictionary { get; private set; }
        /// <summary>
        /// Values are WeakReferences, so an entry does not keep its Kenmerk alive, although the
        /// DhKenmerk key stays referenced.
        /// </summary>
        public ConcurrentDictionary<DhKenmerk, WeakReference> KenmerkDictionary { get; private set; }

        public string Locatie { get; private set; }

        private BouwModel(string locatie)
        {
            Locatie = locatie;
            DeelObjectAlgemeeenDictionary = new Dictionary<DhDeelObject, DeelObjectAlgemeen>();
            BouwObjectTypeDictionary = new Dictionary<Guid, BouwObjectType>();
            BouwObjectDictionary = new ConcurrentDictionary<DhBouwObject, BouwObject>();
            DeelObjectTypeDictionary = new Dictionary<Guid, DeelObjectType>();
            GroepskenmerkDictionary = new ConcurrentDictionary<DhGroepsKenmerk, GroepsKenmerk>();
            ItemEigenschapDictionary = new Dictionary<Guid, ItemEigenschap>();
            KenmerkDictionary = new ConcurrentDictionary<DhKenmerk, WeakReference>();
        }

        public static void MaakNieuwModel(string locatie)
        {
            // Replaces the previous model wholesale; objects cached in the old dictionaries are no
            // longer found through HuidigModel.
            HuidigModel = new BouwModel(locatie);
        }

        public static BouwModel HuidigModel { get; private set; }
    }
}
