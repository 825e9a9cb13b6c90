using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhObject;

namespace CylaZo.Geometrie
{
    /// <summary>
    /// Geeft de matrix weer die per rij de waarden van de eigenschappen van een instantie bevat.
    /// </summary>
    public class VervangMatrix 
    {
        /// <summary>
        /// De items met per item de voorkomende waarden over alle instanties
        /// </summary>
        public List<VervangItem> Items { get; }

        /// <summary>
        /// De waarden van de deelobject-items van de eerste instantie
        /// </summary>
        public List<string> DeelObjecten { get; }

        /// <summary>
        /// De alternatieven met per instantie de waarden van de items
        /// </summary>
        private List<VervangAlternatief> Matrix { get; }

        /// <summary>
        /// Maakt de vervang matrix aan uit een verzameling instanties en de namen van de items.
        /// </summary>
        public VervangMatrix(IEnumerable<DhInstantie> instanties, IEnumerable<string> items)
        {
            // Throws when instanties is empty. Subobject values are taken only from the first
            // instance.
            DeelObjecten = GeefDeelObjecten(instanties.First());
            // The options per item are the distinct values over all instances, and null can be one
            // of them.
            Items = items.Select(item => new VervangItem(item, instanties.Select(instantie => GeefWaarde(item, instantie)?.ToString()).Distinct().ToList())).ToList();

            // Throws on duplicate item names, because ToDictionary requires unique keys.
            Matrix = instanties.Select(instantie => new VervangAlternatief(items.ToDictionary(item => item, item => GeefWaarde(item, instantie)?.ToString()), instantie)).ToList();
        }

        public static List<string> GeefDeelObjecten(DhInstantie instantie)
        {
            return instantie.GeefDeelObjectItems().Cast<DhItem>().Select(item => GeefWaarde(item, instantie)?.ToString()).ToList();
        }

        /// <summary>
        /// Geeft de eerste instantie die aan de keuzes voldoet
        /// </summary>
        public DhInstantie GeefInstantie(Dictionary<string, string> keuzes)
        {
            return GeefInstanties(keuzes).FirstOrDefault();
        }

        public IEnumerable<DhInstantie> GeefInstanties(Dictionary<string, string> keuzes)
        {
            return Filter(keuzes).Select(alternatief => alternatief.Instantie);
        }

        /// <summary>
        /// Geeft voor de items die nog niet gekozen zijn de mogelijke waarden bij de gemaakte keuzes
        /// </summary>
        public List<VervangItem> GeefItemMogelijkheden(Dictionary<string, string> keuzes)
        {
            // Options for items not yet chosen are taken only from alternatives that satisfy all
            // current choices. Values are not deduplicated, so a value appears once per matching
            // alternative.
            var itemMogelijkheden = Filter(keuzes).SelectMany(alternatief => alternatief.Keuzes, (alternatief, keuze) => new {alternatief, keuze}).GroupBy(a => a.keuze.Key, a => a.keuze.Value);

            return itemMogelijkheden.Where(g => !keuzes.ContainsKey(g.Key)).Select(g => new VervangItem(g.Key, g)).ToList();
        }

        private IEnumerable<VervangAlternatief> Filter(Dictionary<string, string> keuzes)
        {
            // An empty choice set matches every alternative. Comparison is ordinal and
            // case-sensitive.
            return Matrix.Where(alternatief => keuzes.All(keuze => alternatief.Keuzes.ContainsKey(keuze.Key) && alternatief.Keuzes[keuze.Key] == keuze.Value));
        }

        private static object GeefWaarde(string itemNaam, DhInstantie instantie)
        {
            var item = instantie.Items[itemNaam];
            if (item == null)
                throw new DhException("Item " + itemNaam + " bestaat niet in instantie " + instantie.Naam);

            return GeefWaarde(item, instantie);
        }

        private static object GeefWaarde(DhItem item, DhInstantie instantie)
        {
            // A relation must point to exactly one object, whose name becomes the value. Zero or
            // several objects throw.
            if (item.Waarde is DhRelatie)
            {
                var r = item.Waarde as DhRelatie;
                var lijst = Enumerable.Range(0, r.Count)
                    .Select(i => instantie.Model[r[i]])
                    .ToList();
                if (lijst.Count == 1)
                {
                    return lijst.First().Naam;
                }
                throw new DhException("Eigenschappen met meerdere waardes worden nog niet ondersteund");
            }
            // A null value falls back to the item's default value.
            if ((item.Waarde == null))
            {
                return item.DefaultWaarde;
            }
            return item.Waarde;
        }
    }

    public class VervangItem
    {
        public string Key { get; }
        public List<string> Keuzes { get; }

        public VervangItem(string key, IEnumerable<string> keuzes)
        {
            Key = key;
            Keuzes = keuzes.ToList();
        }
    }

    class VervangAlternatief
    {
        public Dictionary<string, string> Keuzes { get; }
        public DhInstantie Instantie { get; }

        public VervangAlternatief(Dictionary<string, string> keuzes, DhInstantie instantie)
        {
            Keuzes = keuzes;
            Instantie = instantie;
        }
    }
}
