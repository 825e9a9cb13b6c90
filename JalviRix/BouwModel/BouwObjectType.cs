/*
 * Builds and queries the registry of object types kept in
 * BouwModel.HuidigModel.BouwObjectTypeDictionary, keyed by class id. Maak creates a type from a
 * database object type, registers it, then builds its part types from AldeRenDictionary and
 * records which part types hold characteristics and group characteristics. Static lookups find a
 * type by id, name or class enum, and GeefAllemaal returns all types in a fixed display order.
 * Instance lookups look for a property in each part type in turn, in the order the part types were
 * added.
 */
using System.Collections.Generic;
using DorviNo;
using DhObject;
using System;
using System.Linq;

namespace JalviRix.BouwModel
{
    public class BouwObjectType : AlgemeenObjectType
    {
        public static BouwObjectType GeefViaNaam(string s)
        {
            // Exact, case-sensitive match on display name; null when none matches.
            return BouwModel.HuidigModel.BouwObjectTypeDictionary.Values.FirstOrDefault(i => i.Naam == s);
        }

        public static List<BouwObjectType> GeefAllemaal()
        {
            // ToList copies the values into a new list, so sorting it leaves the dictionary
            // untouched. For example, "Perceel" has key 6 and "Gebouw" has key 8, so Perceel comes
            // first. List.Sort is not stable, so types with equal keys, such as two unlisted names
            // at -1, may come out in any order.
            var lijst = BouwModel.HuidigModel.BouwObjectTypeDictionary.Values.ToList();
#pragma warning disable HAA0603 // Delegate allocation from a method group
            lijst.Sort((a, b) => a.BOTVolgorde().CompareTo(b.BOTVolgorde()));
#pragma warning restore HAA0603 // Delegate allocation from a method group
            return lijst;
        }

        /// <summary>
        /// Sort key is the position in BOTVolgordeStrings; names not in that list get -1 and sort
        /// first.
        /// </summary>
        public int BOTVolgorde()
        {
            // IndexOf compares whole names case-sensitively, so a name that differs only in case
            // also gets -1.
            return BOTVolgordeLijst.IndexOf(Naam);
        }

        public IList<DeelObjectType> DeelObjectTypen
        {
            // Returns the backing list itself rather than a copy; Maak adds part types through
            // this property.
            get { return m_DeelObjectTypen; }
        }

        readonly List<DeelObjectType> m_DeelObjectTypen = new List<DeelObjectType>();

        public DeelObjectType KenmerkType { get; private set; }
        public DeelObjectType GroepsKenmerkType { get; private set; }


        public static BouwObjectType Geef(Guid KlasseId)
        {
            BouwObjectType result = null;
            // TryGetValue leaves result null when the id is not registered, so callers receive
            // null rather than an exception.
            BouwModel.HuidigModel.BouwObjectTypeDictionary.TryGetValue(KlasseId, out result);
            return result;
        }

        /// <summary>
        /// Registers the type before creating its part types, so they can find it by class id.
        /// </summary>
        public static BouwObjectType Maak(DhDbObjectType objType)
        {
            var bouwObjectType = new BouwObjectType { DhObjectType = objType };
            BouwModel.HuidigModel.BouwObjectTypeDictionary[objType.KlasseId] = bouwObjectType;
            // The order of these entries sets the order of DeelObjectTypen, which the property
            // lookups below search in.
            var dots = AldeRenDictionary.GeefDOTsVanBOT(objType.KlasseIndex);
            foreach (var ibTeller in dots)
            {
                var objType2 = AldeRenDictionary.ObjectType(ibTeller);
                var deelObjectType = DeelObjectType.Maak(bouwObjectType, objType2);
                bouwObjectType.DeelObjectTypen.Add(deelObjectType);
                // If several part types share a kind, the last one wins as characteristic or
                // group-characteristic type.
                if (objType2.DbDeelobjectType == DhDbDeelobjectType.Eigenschap_Kenmerk)
                {
                    bouwObjectType.KenmerkType = deelObjectType;
                }
                else if (objType2.DbDeelobjectType == DhDbDeelobjectType.Queries)
                {
                    bouwObjectType.GroepsKenmerkType = deelObjectType;
                }
            }
            return bouwObjectType;
        }

        private static string[] BOTVolgordeStrings = {"Persoon",
			"Bedrijf/Instantie",
			"Aktiviteit",
			"Materieel",
			"Sfeer/Fenomeen",
			"Perceelgroep",
			"Perceel",
			"Complex",
			"Gebouw",
			"Ruimtegroep",
			"Ruimte",
			"Constructie",
			"Gat",
			"Knooplijn",
			"Bouwdeelgroep",
			"Bouwdeel",
			"Onderdeel",
			"Materiaal",
			"Afwerksysteem",
			"Afwerking"};

        /// <summary>
        /// Built once from BOTVolgordeStrings so that BOTVolgorde can use IndexOf.
        /// </summary>
        private static List<string> BOTVolgordeLijst = new List<string>(BOTVolgordeStrings);

        internal ItemEigenschap GeefItemEigenschapViaNaam(string p)
        {
            foreach (var deelObjectTypeTeller in DeelObjectTypen)
            {
                // The search ends at the first part type that returns any item.
                var item = deelObjectTypeTeller.GeefItemEigenschapViaNaam(p);
                if (item!= null)
                {
                    // The item is cast with as, so an item of another type gives null and no later
                    // part type is tried.
                    return item as ItemEigenschap;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first match in dictionary order, checking each object type before its part
        /// types.
        /// </summary>
        internal static AlgemeenObjectType ZoekTypeViaKlasse(DhDbKlasseEnum dhDbKlasseEnum)
        {
            foreach (var bouwObjectType in BouwModel.HuidigModel.BouwObjectTypeDictionary.Values)
            {
                if (bouwObjectType.DhObjectType.KlasseEnum == dhDbKlasseEnum)
                {
                    return bouwObjectType;
                }
                foreach (var deelObjectType in bouwObjectType.DeelObjectTypen)
                {
                    if (deelObjectType.DhObjectType.KlasseEnum == dhDbKlasseEnum)
                    {
                        return deelObjectType;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Geef een eigenschap met een unieke Guid.
        /// Speciaal voor gebruik bij het laden van tabbladen.
        /// </summary>
        internal ItemEigenschap GeefItemEigenschapViaGuid(Guid guid)
        {
            foreach (var deelObjectTypeTeller in DeelObjectTypen)
            {
                // Unlike the name lookup, this asks each part type's ItemContainer directly.
                var item = deelObjectTypeTeller.ItemContainer.GeefItemViaGuid(guid);
                if (item != null)
                {
                    return item as ItemEigenschap;
                }
            }
            return null;
        }
    }
}
