/*
 * Builds and queries a two-way index between item-set names and the object ids linked to them.
 * LeesProductKoppelingen lists the files of the product-page folder for a level, loads each .pp
 * file as a DhPPItemSet and records each of its object links through AddCache. AddCache updates
 * both dictionaries together, so they stay mirror images of each other. GeefObjectId and
 * GeefItemSets then look up either direction, and GeefProductItemSet separately loads one item set
 * by name from the fixed base location.
 */
using System;
using System.Collections.Generic;
using System.IO;


using LorsaLin;
using DhDocument;

namespace DhProductPagina
{
    public class DhPPHelpersCache
    {
        // itemset    object
        private Dictionary<string, List<Guid>> m_DictionaryItemSetNaarObject = new Dictionary<string, List<Guid>>();
        // object     itemset
        private Dictionary<Guid, List<string>> m_DictionaryObjectNaarItemSet = new Dictionary<Guid, List<string>>();

        internal DhPPHelpersCache() { }

        /// <summary>
        /// Appends to both lists without checking for duplicates, so adding the same pair twice
        /// makes it appear twice in each direction.
        /// </summary>
        internal void AddCache(string itemset, Guid deelobject)
        {
            List<Guid> list = null;
            if (m_DictionaryItemSetNaarObject.TryGetValue(itemset, out list))
            {
                list.Add(deelobject);
            }
            else
            {
                list = new List<Guid>();
                list.Add(deelobject);
                m_DictionaryItemSetNaarObject[itemset] = list;
            }

            List<string> list2 = null;
            if (m_DictionaryObjectNaarItemSet.TryGetValue(deelobject, out list2))
            {
                list2.Add(itemset);
            }
            else
            {
                list2 = new List<string>();
                list2.Add(itemset);
                m_DictionaryObjectNaarItemSet[deelobject] = list2;
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so later AddCache calls show up in it; an
        /// unknown name gets a new empty list.
        /// </summary>
        public IEnumerable<Guid> GeefObjectId(string itemset)
        {
            List<Guid> list = null;
            if (m_DictionaryItemSetNaarObject.TryGetValue(itemset, out list))
            {
                return list;
            }
            return new List<Guid>();
        }
        public IEnumerable<string> GeefItemSets(Guid objectid)
        {
            List<string> list2 = null;
            if (m_DictionaryObjectNaarItemSet.TryGetValue(objectid, out list2))
            {
                return list2;
            }
            return new List<string>();
        }
    }

    public class DhPPHelpers
    {
        public static DhPPItemSet GeefProductItemSet(string itemsetNaam)
        {
            DhPPItemSetDocument doc = new DhPPItemSetDocument();
            // For the name Zorg this gives Data\ProductPagina\Zorg.pp on Windows.
            var bestandsnaam = System.IO.Path.Combine(DhPPItemSet.GeefSolsarenProductPaginaBasisLokatie(), itemsetNaam) + ".pp";
            doc.ForceerBestandsNaam(bestandsnaam);
            doc.BestandsNaam = doc.BestandsNaam;
            DhPPItemSet itemSet = (DhPPItemSet)doc.Inhoud;
            // The name is set here from the argument because the set's XmlRead does not read back
            // the SetNaam attribute, and the item paths built from
            // GeefSolsarenProductPaginaLokatie depend on it.
            itemSet.ItemSetNaam = itemsetNaam;
            return itemSet;
        }


        //name en deelobject
        public static DhPPHelpersCache LeesProductKoppelingen(DhConfiguratie.NivoType niveau)
        {
            DhPPHelpersCache cache = new DhPPHelpersCache();
            var bestanden = DhBestandsSysteem.GeefBestandenLijst(DhConfiguratie.GeefProductPaginaPad(niveau));
            foreach (var bestand in bestanden)
            {
                // The suffix test is case-sensitive, so a file ending in .PP is skipped.
                if (bestand.EndsWith(".pp"))
                {
                    // The item-set name is the bare file name, so Zorg.pp is indexed as Zorg.
                    string element = Path.GetFileNameWithoutExtension(bestand);

                    DhPPItemSetDocument pp = new DhPPItemSetDocument();
                    pp.ForceerBestandsNaam(bestand);
                    pp.BestandsNaam = pp.BestandsNaam;
                    DhPPItemSet item = (DhPPItemSet)pp.Inhoud;
                    // A file whose content is null adds nothing to the index and the scan goes on
                    // with the next file.
                    if (item != null)
                    {
                        var koppelingen = item.GeefObjectKoppelingen();
                        foreach (var koppeling in koppelingen)
                        {
                            cache.AddCache(element, koppeling.ObjectId);
                        }
                    }
                }
            }

            return cache;
        }
    }
}
