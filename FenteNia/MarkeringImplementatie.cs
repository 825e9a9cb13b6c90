/*
 * Finds placements with a given code, and optionally a given marking text, in a geometry. For each
 * match it returns a direction, a start point, further points, segment type names and a mirroring
 * flag, all in global coordinates. A DhGeGeometrie is searched in its 2.5D model, its 3D model and
 * each section, with each section using its own transformation to global coordinates. A bare
 * element collection is searched with the identity transformation, and any other object gives an
 * empty result. With nesting enabled, MarkeringLijstBepalen recurses into split copies of
 * placements that did not match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using LorsaLin;
using DhGeometrieBewerkingen;
using TorleVel;
using DhAlfaGeometrie;
using DhDocument;
using DhDaken;
using BelroRia;

namespace FenteNia
{
    /// <summary>
    /// Holds parallel lists: each matched placement adds exactly one entry to every list, so index
    /// i describes the same placement in all five.
    /// </summary>
    class MetenResultaat
    {
        public List<DhGePunt> Richtingen { get; set; }
        public List<DhGePunt> StartPunten { get; set; }
        public List<List<DhGePunt>> OverigePunten { get; set; }
        public List<List<string>> SegmentTypes { get; set; }
        public List<bool> Spiegelingen { get; set; }

        public MetenResultaat()
        {
            Richtingen = new List<DhGePunt>();
            StartPunten = new List<DhGePunt>();
            OverigePunten = new List<List<DhGePunt>>();
            SegmentTypes = new List<List<string>>();
            Spiegelingen = new List<bool>();
        }

        /// <summary>
        /// Appends all five lists together, so results merged from several searches keep their
        /// index alignment.
        /// </summary>
        public void Add(MetenResultaat resultaat)
        {
            Richtingen.AddRange(resultaat.Richtingen);
            StartPunten.AddRange(resultaat.StartPunten);
            OverigePunten.AddRange(resultaat.OverigePunten);
            SegmentTypes.AddRange(resultaat.SegmentTypes);
            Spiegelingen.AddRange(resultaat.Spiegelingen);
        }
    }

    class MarkeringImplementatie
    {
        public static MetenResultaat ZoekMarkeringen(string code, string markering, object geometrie, bool kijkOokInNesting)
        {
            var result = new MetenResultaat();
            if (geometrie is DhGeGeometrie)
            {
                var grch = geometrie as DhGeGeometrie;

                result.Add(MarkeringLijstBepalen(grch.Model2D5, code, markering, new DhGeTransformatie(), kijkOokInNesting));
                result.Add(MarkeringLijstBepalen(grch.Model3D, code, markering, new DhGeTransformatie(), kijkOokInNesting));
                // Iterates over a list copy of the sections; each section's points are mapped to
                // global coordinates with its own plane transformation.
                foreach (DhGe2DModel snede in grch.Snedes.ToList())
                {
                    result.Add(MarkeringLijstBepalen(snede, code, markering, snede.SnedeVlak.NaarGlobaal, kijkOokInNesting));
                }
            }
            else if (geometrie is DhGeElementen)
            {
                result = MarkeringLijstBepalen(geometrie as DhGeElementen, code, markering, new DhGeTransformatie(), kijkOokInNesting);
            }
            return result;
        }

        public static MetenResultaat MarkeringLijstBepalen(DhGeElementen elementen, string cadcode, string markering, DhGeTransformatie naarGlobaal, bool kijkOokInNesting)
        {
            var result = new MetenResultaat();
            //Gevonden modelplaatsingen verwerken;
            var gevondenPlaatsingen = elementen.GeefModelPlaatsingenMetCode(cadcode);
            result.Add(GevondenPlaatsingenAfhandelen(cadcode, markering, naarGlobaal, gevondenPlaatsingen));

            //Indien kijkOokInNesting, dan ook nested modelplaatsingen doorzoeken
            if (kijkOokInNesting)
            {
                // Only placements that did not match themselves are split and searched, and offset
                // placements are skipped entirely. The nested search keeps the same transformation
                // to global coordinates.
                foreach (var plaatsing in elementen.OfType<DhGeModelPlaatsing>().ToList())
                {
                    if (!gevondenPlaatsingen.Contains(plaatsing) && !(plaatsing is DhGe2DOffsetPlaatsing))
                    {
                        var plaatsingSplits = plaatsing.Splits();
                        // The split copy gets the parent of the current collection before it is
                        // searched.
                        plaatsingSplits.Parent = elementen.Parent;

                        result.Add(MarkeringLijstBepalen(plaatsingSplits, cadcode, markering, naarGlobaal, kijkOokInNesting));
                    }
                }
            }
            return result;
        }

        private static MetenResultaat GevondenPlaatsingenAfhandelen(string cadcode, string markering, DhGeTransformatie naarGlobaal, List<DhGeModelPlaatsing> gevondenPlaatsingen)
        {
            var result = new MetenResultaat();
            foreach (var plaatsing in gevondenPlaatsingen)
            {
                // A null or empty marking accepts every placement. Otherwise the first text value
                // must have the source "markering" and a target equal to the marking, both
                // compared case-insensitively. Placements of types not handled below add nothing.
                if (string.IsNullOrEmpty(markering) || (plaatsing.TekstWaardes.Count > 0 && plaatsing.TekstWaardes[0].Bron.ToLower() == "markering" && plaatsing.TekstWaardes[0].Doel.ToLower() == markering.ToLower()))
                {
                    if (plaatsing is DhGe2DVormvastePlaatsing || plaatsing is DhGe3DVormvastePlaatsing || plaatsing is DhGe2DSymboolPlaatsing)
                    {
                        // The direction runs from the transformed insertion point to the
                        // transformed point one placing direction further on.
                        var globaalPlaatsRichtingOpGrond = (plaatsing.GeefLokatieTransformatie() * plaatsing.PlaatsRichting);
                        var lokaalStartPunt = ((plaatsing as DhGe0DElement).Punt as DhGePunt).Copy() as DhGePunt;
                        naarGlobaal.Transformeer(lokaalStartPunt);
                        var lokaalPlaatsRichtingPunt = (plaatsing as DhGe0DElement).Punt + (DhGePunt)globaalPlaatsRichtingOpGrond;
                        naarGlobaal.Transformeer(lokaalPlaatsRichtingPunt);
                        var Richting = new DhGeRichting(lokaalStartPunt, lokaalPlaatsRichtingPunt);
                        result.Richtingen.Add((DhGePunt)Richting);

                        // The start point is raised by the reference height along the placement
                        // normal. These placement types leave the further-points and segment-type
                        // entries empty.
                        lokaalStartPunt += (DhGePunt)(plaatsing.HoogteInfo.ReferentieHoogte * plaatsing.Normaal);
                        result.StartPunten.Add(lokaalStartPunt);

                        result.OverigePunten.Add(new List<DhGePunt>());
                        result.SegmentTypes.Add(new List<string>());
                        result.Spiegelingen.Add((naarGlobaal * plaatsing.GeefLokatieTransformatie()).IsSpiegeling());
                    }
                    else if (plaatsing is DhGe2DObleroParametrischePlaatsing)
                    {
                        var parametrischePlaatsing = plaatsing as DhGe2DObleroParametrischePlaatsing;
                        var laagste = 0.0;
                        var hoogste = 0.0;
                        if (plaatsing.HoogteInfo != null)
                        {
                            // The second height value is treated as an extent above the lowest
                            // one. For example, lowest 2 and extent 3 give a top of 5. Without
                            // height info, both heights are 0.
                            plaatsing.HoogteInfo.GeefAfbeeldHoogte(out laagste, out hoogste);
                            hoogste = laagste + hoogste;
                        }
                        var laagsteOpGrond = parametrischePlaatsing.GlobaleTransformatie * new DhGeRichting(0, 0, laagste);
                        var hoogsteOpGrond = parametrischePlaatsing.GlobaleTransformatie * new DhGeRichting(0, 0, hoogste);

                        // The start point sits at the lowest height, while every control point is
                        // lifted to the top height.
                        var startPunt = parametrischePlaatsing.Punt + (DhGePunt)laagsteOpGrond;
                        result.StartPunten.Add(naarGlobaal * startPunt);

                        var overigePunten = new List<DhGePunt>();
                        for (int i = 0; i < parametrischePlaatsing.GlobaleControlePunten.Count; i++)
                        {
                            var punt = parametrischePlaatsing.GlobaleControlePunten[i] + (DhGePunt)hoogsteOpGrond;
                            overigePunten.Add(naarGlobaal * punt);
                        }
                        result.OverigePunten.Add(overigePunten);

                        var plaatsRichting = (parametrischePlaatsing.Transformatie * parametrischePlaatsing.PlaatsRichting).Genormaliseerd();
                        result.Richtingen.Add((DhGePunt)(naarGlobaal * plaatsRichting));
                        result.SegmentTypes.Add(new List<string>());
                        result.Spiegelingen.Add((naarGlobaal * plaatsing.GeefLokatieTransformatie()).IsSpiegeling());
                    }
                    else if (plaatsing is DhGe2DLijnvormigePlaatsing || plaatsing is DhGe2DVlakvormigePlaatsing)
                    {
                        // For line and area placements the direction is the transformed normal,
                        // and exactly one of the two inner branches adds the remaining entries.
                        result.Richtingen.Add((DhGePunt)(naarGlobaal * plaatsing.Normaal));
                        if (plaatsing is DhGe2DLijnvormigePlaatsing)
                        {
                            var lijnPlaatsing = (plaatsing as DhGe2DLijnvormigePlaatsing);
                            var globalePunten = (lijnPlaatsing.Polylijn.PolylijnPunten.Copy() as DhGePunten);
                            globalePunten.Transformeer(naarGlobaal);
                            // The first transformed polyline point is the start point, and the
                            // full point list is stored alongside it.
                            result.StartPunten.Add(globalePunten[0]);
                            result.OverigePunten.Add(globalePunten.ToList());
                            result.SegmentTypes.Add(GeefSegmentTypes(lijnPlaatsing.Polylijn));
                            result.Spiegelingen.Add((naarGlobaal * plaatsing.GeefLokatieTransformatie()).IsSpiegeling());

                        }
                        else if (plaatsing is DhGe2DVlakvormigePlaatsing)
                        {
                            var flach = (plaatsing as DhGe2DVlakvormigePlaatsing).GlobaalOppervlak;
                            var globalePunten = (flach.Buitenkant.PolylijnPunten.Copy() as DhGePunten);
                            var segmentTypes = GeefSegmentTypes(flach.Buitenkant);
                            // Hole points are appended after the outer boundary, and a "gat" entry
                            // separates each hole's segment types. For example, a 4-segment
                            // outline with one 4-segment hole gives 9 type entries.
                            for (int j = 0; j < flach.Gaten.Count; j++)
                            {
                                globalePunten.AddRange(flach.Gaten[j].PolylijnPunten.Copy() as DhGePunten);
                                segmentTypes.Add("gat");
                                segmentTypes.AddRange(GeefSegmentTypes(flach.Gaten[j]));
                            }
                            globalePunten.Transformeer(naarGlobaal);
                            result.StartPunten.Add(globalePunten[0]);
                            result.OverigePunten.Add(globalePunten.ToList());
                            result.SegmentTypes.Add(segmentTypes);
                            result.Spiegelingen.Add((naarGlobaal * plaatsing.GeefLokatieTransformatie()).IsSpiegeling());
                        }
                    }
                }
            }
            return result;
        }

        private static List<string> GeefSegmentTypes(DhGePolylijn Polylijn)
        {
            var segmentTypes = Polylijn.GeefSegmentTypes();
            var segmentTypesStr = new List<string>(segmentTypes.Count);
            for (int i = 0; i < segmentTypes.Count; i++)
            {
                var str = "";
                // Codes 1, 2 and 3 map to "lijn", "boog" and "ellipsboog"; any other code gives an
                // empty string, so the list still has one entry per segment.
                switch (segmentTypes[i])
                {
                    case 1: //Lijn
                        str = "lijn";
                        break;
                    case 2: //Boog
                        str = "boog";
                        break;
                    case 3: //Ellipsboog
                        str = "ellipsboog";
                        break;
                }
                segmentTypesStr.Add(str);
            }
            return segmentTypesStr;
        }
    }
}
