/*
 * Builds 2D drawing geometry for a whole block. For each unit it asks the session of that unit's
 * dwelling instance for geometry, placed with the unit's transformation, and merges the results
 * into one BlokGeometrieDelen. BlokInstantie supplies the units and the stramien, and Sessies maps
 * dwelling instance ids to sessions. Units are processed as named tasks in one TaakRunner and
 * merged in unit order, and the 2D lists are sorted only once every unit is in. Drawing names are
 * gathered the same way, deduplicated across units and optionally filtered by type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DhGeometrie;
using DhStramien;
using CylaZo.BlokDefinitie;
using CylaZo.Geometrie;
using CylaZo.Performance;

// ReSharper disable once CheckNamespace
namespace CylaZo.Sessie
{

    // deze klasse doet niets op het eerste gezicht, maar draagt bij aan de overzichtelijkheid van de code
    public class BlokSessie
    {
        /// <summary>
        /// De blok instantie waarop we deze sessie hebben gemaakt
        /// </summary>
        public BlokInstantie BlokInstantie { get; }

        /// <summary>
        /// Keyed by the Id of each unit's WoningInstantie; every unit needs an entry, since lookups
        /// use the indexer and a missing id throws KeyNotFoundException.
        /// </summary>
        public Dictionary<int, Sessie> Sessies { get; }

        public BlokSessie(BlokInstantie blokInstantie, Dictionary<int, Sessie> sessies)
        {
            BlokInstantie = blokInstantie;
            Sessies = sessies;
        }

        /// <summary>
        /// Returns a fresh BlokGeometrieDelen where each model is tagged with the session it came
        /// from; units whose session yields no geometry are left out.
        /// </summary>
        public BlokGeometrieDelen GeefBlokGeometrie2D(string tekeningNaam,
            string invalshoek,
            List<DhStramienCelGroep> celgroepen = null,
            GeometrieType geometrieType = GeometrieType.Normaal, Sessie.WoningGeometrieOpties woningGeometrieOpties = 0)
        {
            BlokGeometrieDelen blokGeometrieDelen = new BlokGeometrieDelen();

            using (TaakRunner taakRunner = new TaakRunner("GeefBlokGeometrie2D"))
            {
                Func<Unit, SessieGeometrieDelen> selector =
                    unit => GeefSessieGeometrieDelen(taakRunner, unit, invalshoek, geometrieType, tekeningNaam,
                        woningGeometrieOpties);

                // ToList runs every unit through the selector, and so through its registered task,
                // before any merging starts; merging then follows the order of
                // BlokInstantie.Units.
                foreach (SessieGeometrieDelen sessieGeometrieDelen in BlokInstantie.Units.Select(selector).ToList())
                {
                    if (sessieGeometrieDelen != null)
                    {
                        MergeGeometrieDelen(blokGeometrieDelen, sessieGeometrieDelen.GeometrieDelen, sessieGeometrieDelen.Sessie);
                    }
                }

                // Sorting waits until all units are merged, so each drawing's list is ordered
                // across units: views first, then by the gebouwdeel name's position in that
                // session's display order. A name missing from that order gets index -1 and sorts
                // first, and ties keep unit order because OrderBy is stable.
                blokGeometrieDelen.SorteerSessieDeelmodellen2D(invalshoek);

                return blokGeometrieDelen;
            }
        }

        private SessieGeometrieDelen GeefSessieGeometrieDelen(TaakRunner taakRunner, Unit unit, string invalshoek ,GeometrieType geometrieType, string tekeningNaam,
            Sessie.WoningGeometrieOpties woningGeometrieOpties)
        {
            using (taakRunner.RegistreerTaak(unit.CelGroepNaam))
            {
                Sessie sessie = Sessies[unit.WoningInstantie.Id];
                // Moves the dwelling's geometry to the unit's place in the block, derived from the
                // block definition's stramien.
                DhGeTransformatie transformatie = unit.GeefTransformatie(BlokInstantie.Definitie.Stramien);

                GeometrieDelen geometrieDelen = sessie.BepaalWoningGeometrie2D(invalshoek, geometrieType, tekeningNaam,
                    woningGeometrieOpties, null, transformatie);

                if (geometrieDelen == null)
                {
                    /*
                     * Bij 3D komt dit altijd voor omdat wij hier geen geometrie voor ophalen. Deze wordt op
                     * een andere manier bekend gemaakt aan de session-transformen.
                     */
                    Debug.WriteLine("BepaalWoningGeometrie heeft geometriedelen op null staan. Dit is niet te verwachten in " +
                                    "BlokSessie (niet 3D). Check callstack.");
                    // Null tells the caller to skip this unit instead of merging it.
                    return null;
                }

                return new SessieGeometrieDelen(geometrieDelen, sessie);
            }
        }

        /// <summary>
        /// Definitions go into the block's shared sets, 3D models are appended, and 2D models join
        /// the list for their drawing name; a list seen for the first time is stored as is, so
        /// later units append to that same list.
        /// </summary>
        private static void MergeGeometrieDelen(BlokGeometrieDelen blokGeometrieDelen, GeometrieDelen geometrieDelen,
            Sessie sessie)
        {
            blokGeometrieDelen.AfbeeldDefinities.Merge(geometrieDelen.AfbeeldDefinities);
            blokGeometrieDelen.ModelDefinities.Merge(geometrieDelen.ModelDefinities);

            blokGeometrieDelen.SessieDeelmodellen3D.AddRange(geometrieDelen.Deelmodellen3D
                .Select(deelmodel => new SessieDeelmodel3D(sessie, deelmodel)));

            foreach (KeyValuePair<string, List<Deelmodel2D>> kv in geometrieDelen.Deelmodellen2D)
            {
                List<SessieDeelmodel2D> deelmodellen2D =
                    kv.Value.Select(deelmodel => new SessieDeelmodel2D(sessie, deelmodel)).ToList();

                if (blokGeometrieDelen.SessieDeelmodellen2D.ContainsKey(kv.Key))
                {
                    blokGeometrieDelen.SessieDeelmodellen2D[kv.Key].AddRange(deelmodellen2D);
                }
                else
                {
                    blokGeometrieDelen.SessieDeelmodellen2D.Add(kv.Key, deelmodellen2D);
                }
            }
        }

        public BlokGeometrieDelen GeefBlokGeometrie2D(Bouwlaag bouwlaag, string invalshoek, List<DhStramienCelGroep> celgroepen = null,
                                                      GeometrieType geometrieType = GeometrieType.Normaal,
                                                      Sessie.WoningGeometrieOpties woningGeometrieOpties = 0)
        {
            // The building layer's name serves as the drawing name.
            return GeefBlokGeometrie2D(bouwlaag.Naam, invalshoek, celgroepen, geometrieType, woningGeometrieOpties);
        }

        public List<string> GeefTekeningNamen(string invalshoek, List<DhStramienCelGroep> celgroepen = null)
        {
            // The set drops names that several units share; the order of the returned list is not
            // defined.
            HashSet<string> namen = new HashSet<string>();

            foreach (Unit unit in BlokInstantie.Units)
            {
                foreach (string naam in Sessies[unit.WoningInstantie.Id].GeefTekeningNamen(unit.WoningInstantie, invalshoek, false, unit.GeefTransformatie(BlokInstantie.Definitie.Stramien)))
                {
                    namen.Add(naam);
                }
            }

            return namen.ToList();
        }

        public List<string> GeefTekeningNamen(string invalshoek, string tekeningType, List<DhStramienCelGroep> celgroepen = null)
        {
            // For "plattegrond" a name must start with "plattegrond " including the space,
            // case-sensitively; any other type matches case-insensitively anywhere in the name.
            List<string> namen = GeefTekeningNamen(invalshoek, celgroepen)
                .Where(naam => tekeningType == "plattegrond" ? naam.StartsWith("plattegrond ") : 
                naam.ToLowerInvariant().Contains(tekeningType.ToLowerInvariant())).ToList();

            // Plattegronden moeten statisch op volgorde van verdiepingsbeschrijving gesorteerd worden
            if (tekeningType == "plattegrond")
            {
                // Skips the 12-character prefix "plattegrond ", parses the rest and sorts on its
                // negation, so higher numbers come first: "plattegrond 2", "plattegrond 0" and
                // "plattegrond -1" give -2, 0 and 1. The rest must be an integer or int.Parse
                // throws.
                return namen.OrderBy(naam => - int.Parse(naam.Substring(12))).ToList();
            }

            return namen;
        }

        /// <summary>
        /// Pairs a unit's geometry with its producing session so merging can tag each model with
        /// its source.
        /// </summary>
        private class SessieGeometrieDelen
        {
            public GeometrieDelen GeometrieDelen { get; }
            public Sessie Sessie { get; }

            public SessieGeometrieDelen(GeometrieDelen geometrieDelen, Sessie sessie)
            {
                GeometrieDelen = geometrieDelen;
                Sessie = sessie;
            }
        }
    }
}
