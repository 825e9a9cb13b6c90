using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;

using CylaZo.Geometrie;
using CylaZo.Performance;

namespace CylaZo.Sessie
{
    /// <summary>
    /// Modellen van meerdere Units in een Blok
    /// 
    /// Idee achter twee dictionaries is dat het op een afbeeldstijl gefilterd kan worden, door bij het samenvoegen de
    /// afbeeldingen/modellen toe te voegen die overeenkomende afbeeldstijlen hebben
    /// </summary>
    public class BlokGeometrieDelen
    {
        /// <summary>
        /// De momenteel gedefinieerde afbeeldstijlen
        /// </summary>
        public DhGeDefinities AfbeeldDefinities { get; }

        /// <summary>
        /// Het topmodel voor alle afbeeldingen
        /// </summary>
        public DhGeModelDefinities ModelDefinities { get; }
        /// <summary>
        /// 2D deelmodellen
        /// </summary>
        public Dictionary<string, List<SessieDeelmodel2D>> SessieDeelmodellen2D { get; private set; }

        /// <summary>
        /// 3D deelmodellen
        /// </summary>
        public List<SessieDeelmodel3D> SessieDeelmodellen3D { get; }

        public BlokGeometrieDelen(List<SessieDeelmodel3D> sessieDeelmodellen3D = null,
            Dictionary<string, List<SessieDeelmodel2D>> sessieDeelmodellen2D = null,
            DhGeDefinities afbeeldDefinities = null, DhGeModelDefinities modelDefinities = null)
        {
            SessieDeelmodellen2D = sessieDeelmodellen2D ?? new Dictionary<string, List<SessieDeelmodel2D>>();
            SessieDeelmodellen3D = sessieDeelmodellen3D ?? new List<SessieDeelmodel3D>();

            AfbeeldDefinities = afbeeldDefinities ?? new DhGeDefinities();
            ModelDefinities = modelDefinities ?? new DhGeModelDefinities();
        }

        /// <summary>
        /// Rebuilds the dictionary, so a caller holding the old reference keeps the unsorted lists;
        /// the keys stay the same.
        /// </summary>
        public void SorteerSessieDeelmodellen2D(string invalshoek)
        {
            SessieDeelmodellen2D = SessieDeelmodellen2D.ToDictionary(kv => kv.Key,
                kv => Sorteer(kv.Value, kv.Key, invalshoek));
        }

        /// <summary>
        /// Orders views before other parts (false sorts before true), then by the position of the
        /// building part in the session's drawing order for this drawing and angle.
        /// </summary>
        private List<SessieDeelmodel2D> Sorteer(List<SessieDeelmodel2D> sessieDeelmodellen2D, string tekeningNaam, string invalshoek)
        {
            return sessieDeelmodellen2D
                .OrderBy(sessieDeelmodel2D =>
                {
                    List<string> namen = sessieDeelmodel2D.Sessie.GeefAfbeeldVolgorde(tekeningNaam, invalshoek)
                        .Select(info => info.Gebouwdeel.Naam).ToList();
                    // A part whose name is not in the order list gets index -1 and so lands before
                    // every listed part of the same kind.
                    return Tuple.Create(!sessieDeelmodel2D.Deelmodel2D.IsAanzicht, 
                        namen.IndexOf(sessieDeelmodel2D.Deelmodel2D.GebouwdeelNaam));
                })
                .ToList();
        }
    }
}
