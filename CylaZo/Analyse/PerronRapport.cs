/*
 * Holds a report as a mutable list of items, each pairing placement info with an optional
 * instance, and copies the given sequence into a new list.
 */
using DhGebouwModel;
using DhObject;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization.Json;

namespace CylaZo.Analyse {
    public class UittrekstaatRapport {
        public List<UittrekstaatItem> Items { get; set; }


        public UittrekstaatRapport(IEnumerable<UittrekstaatItem> items) {
            // A null sequence gives an empty list, so Items starts non-null.
            Items = items == null ? [] : [.. items];
        }

    }

    [DebuggerDisplay("{Info.Relaties.Relatie}: {Info.Plaatsing.Code}")]
    public class UittrekstaatItem {
        public PlaatsingsInfo Info { get; set; }
        public DhInstantie Instantie { get; set; }

        /// <summary>
        /// instantie defaults to null, so an item may carry only placement info.
        /// </summary>
        public UittrekstaatItem(PlaatsingsInfo info, DhInstantie instantie = null) {
            Info = info;
            Instantie = instantie;
        }
    }

}
