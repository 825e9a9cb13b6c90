/*
 * Filters a copied geometry down to the elements a bill-of-quantities view needs, then copies the
 * holes of each shell onto every sub-shell its placement splits into. BewerkGeometrie runs the
 * steps in order: SplitsGroepen fills a first model, DupliceerGaten reads that model and fills a
 * second one, and the second model replaces the copy's Model3D. Both filtering passes pass a
 * keep/drop predicate to PlaatsAfhankelijkeElementenPartieel. During hole matching the shared
 * static DhGeRichting.HoekTolerantie is lowered and then put back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DhGeometrie;
using DhGeometrieBewerkingen;

namespace CylaZo.Geometrie
{
    public class UittrekstaatGeometrieBewerker
    {
		static NLog.Logger m_Logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Stricter angle tolerance, assigned to the global DhGeRichting.HoekTolerantie only while
		/// hole points are matched against shell lines, then replaced by the saved value.
		/// </summary>
		private static double hoekTolerantieOverride = 0.0001;

		/// <summary>
		/// Works on a copy of the input geometry, so the input's own model is never replaced; only
		/// the static placement-tracking flag is touched, and it is switched off again before
		/// returning.
		/// </summary>
		public static DhGeGeometrie BewerkGeometrie(DhGeGeometrie invoerGeometrie)
        {
            DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;
            var uitvoerGeometrie = invoerGeometrie.Copy() as DhGeGeometrie;

            var uitvoerModel = new DhGe3DModel(DhGe3DModelType.ModelType3D) { Parent = uitvoerGeometrie.Model3D.Parent };
            var invoerModel = uitvoerGeometrie.Model3D;
            // Must run before DupliceerGaten, because that step reads uitvoerModel as its input.
            SplitsGroepen(invoerModel, uitvoerModel);

            var dupliceerUitvoerModel = new DhGe3DModel(DhGe3DModelType.ModelType3D) { Parent = uitvoerGeometrie.Model3D.Parent };
            var dupliceerInvoerModel = uitvoerModel;
            // Can add new hole definitions to the copy's ModelDefinities, besides filling
            // dupliceerUitvoerModel.
            DupliceerGaten(dupliceerInvoerModel, dupliceerUitvoerModel, uitvoerGeometrie.ModelDefinities);

            ZorgDatAlleElementenLosTeSelecterenZijn(dupliceerUitvoerModel);

            uitvoerGeometrie.Model3D = dupliceerUitvoerModel;
            DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = false;
            return uitvoerGeometrie;
        }

		/// <summary>
		/// Zorgt er voor dat alle elementen los te selecteren zijn in de 3d viewer
		/// </summary>
        private static void ZorgDatAlleElementenLosTeSelecterenZijn(DhGe3DModel relevant)
        {
            foreach (var element in relevant)
            {
                // Copying the element's own ObjectId gives each element a distinct link id.
                element.KoppelId = element.ObjectId;
            }
        }

		/// <summary>
		/// Splitst de groepen van de meegegeven IFC los in aparte modelplaatsingen per NLSfb-code.
		/// </summary>
        private static void SplitsGroepen(DhGe3DModel invoer, DhGe3DModel uitvoer)
        {
            invoer.PlaatsAfhankelijkeElementenPartieel(uitvoer, (elem, geplaatst) =>
                {
					// Runs first, so invisible elements are dropped whatever their type or layer.
					if (!elem.AfbeeldenIn3D)
					{
                        return false; //Alle elementen die niet te zien zijn, zijn overbodig
					}

                    if (elem is DhGeParameterRekPunt)
                    {
                        return true; //Modelpunten zijn wel relevant
                    }

                    if (!(elem is DhGeModelPlaatsing))
                    {
                        return false;
                    }

                    var plaatsing = elem as DhGeModelPlaatsing;

                    // Captures the layer name text after "NLSfb " up to the first dot; for a layer
                    // named "NLSfb 21.1" the captured code is "21".
                    var match = Regex.Match(plaatsing.Laag.Naam, "NLSfb ([^\\.]+)");

                    if (!match.Success)
                    {
                        return false;
					}
					
                    // Codes other than "01" and "6" are kept or dropped by their display form;
                    // "01" and "6" fall through to the hole and linear-definition checks.
                    if (match.Groups[1].Value != "01" && match.Groups[1].Value != "6")
                    {
                        // The pattern is not anchored, so any layer name containing "NLSfb "
                        // followed by capital letters is kept without building a display model.
                        if (Regex.IsMatch(elem.Laag.Naam, "NLSfb [A-Z]+"))
                        {
                            return true;
                        }

                        // Builds a one-element model around a copy, so the display conversion
                        // never touches the element being filtered.
                        var subModel = new DhGe3DModel { Parent = invoer.Parent };
                        subModel.Add(elem.Copy() as DhGeElement);

                        try
                        {
                            subModel = DhGeometrieBewerkingen.DhGe3DModelBewerkingen.GeefAfbeeldModel(subModel, true, true, false) as DhGe3DModel;
                        }
                        catch (Exception e)
                        {
                            m_Logger.Error(e);
                            // A failed display conversion is logged and the element is dropped,
                            // not rethrown.
                            return false;
                        }

                        // Kept only if some solid's shape is a collection of exactly one primitive
                        // that is not an extrusion of length zero.
                        return subModel != null && subModel.OfType<DhGeMassiefElement>().Any(massief =>
                        {
                            var geometrie = massief.Vorm as DhGePrimitivesCollection;
                            return geometrie?.Count == 1 && !(geometrie.First() is DhGeExtrudedPolygon extrudedPolygon && extrudedPolygon.ExtrusionLength == 0);
                        });
                    }
                    
                    if (DhGeometrieBewerkingen.DhGeKnoopOplosser.IsGat(plaatsing))
                    {
                        return true;
                    }

                    //Deze zijn niet relevant, maar worden meegenomen om wandlijnen te hebben
                    if (plaatsing.ZoekModelDefinitie() is DhGe2DLijnvormigeDefinitie)
                    {
                        return true;
                    }

                    return false;
                });
        }

        /// <summary>
		/// Dupliceert de gaten voor alle schillen heen waar ze voorkomen
		/// </summary>
        private static void DupliceerGaten(DhGe3DModel invoer, DhGe3DModel uitvoer, DhGeModelDefinities modelDefinities)
        {
            // Holes with insertion points are converted; when the conversion returns null the
            // original hole is used. The z coordinate always comes from the original hole's point,
            // even when the converted placement is stored.
            var geconverteerdeGaten = invoer.OfType<DhGe2DObleroParametrischePlaatsing>().Where(gat => DhGeometrieBewerkingen.DhGeKnoopOplosser.IsGat(gat))
                .Select(gat =>
                    {
                        var isGat = gat;
                        var converted = DhGeometrieBewerkingen.DhGeKnoopOplosser.IsGatMetInvoegpunten(gat) ? DhGeometrieBewerkingen.DhGeKnoopOplosser.ConverteerGatMetInvoegpunten(gat) : gat;
                        return new
                        {
                            isGat = isGat,
                            geconverteerd = converted == null ? gat : converted
                        };
                    })
                .Select(a => new GeconverteerdGat(
                   a.isGat.Punt.z,
                   a.geconverteerd)).ToList();

            var geconverteerdeGatenDefinities = new DhGe3DModel(DhGe3DModelType.ModelType3D) { Parent = modelDefinities.Parent };
            // Derives extra hole placements from the hole definitions in the model; these keep
            // their own z coordinate.
            DhGeometrieBewerkingen.DhGeKnoopOplosser.ConverteerDhGatDefinities(invoer, geconverteerdeGatenDefinities);

            geconverteerdeGaten.AddRange(geconverteerdeGatenDefinities.OfType<DhGe2DObleroParametrischePlaatsing>().Select(gat => new GeconverteerdGat(
                gat.Punt.z,
                gat)));

            // Every hole code used must exist in modelDefinities; a missing one gets a minimal
            // parametric definition with one control point, corner solutions on and shortening
            // off.
            foreach (var definitiecode in geconverteerdeGaten.Select(gat => (gat.Gat).Code).Distinct())
            {
                if (modelDefinities[definitiecode] == null)
                {
                    var definitie = new DhGe2DObleroParametrischeDefinitie(definitiecode);
                    definitie.Add(new DhGeControlePunt(new DhGePunt(1000, 0, 0), new DhGeSchaalSet(true)));
                    definitie.HeeftHoekoplossingen = true;
                    definitie.Inkortbaar = false;
                    modelDefinities.Add(definitie);
                }
            }

            DupliceerGatenVoorAlleLagenVanSchillen(invoer, uitvoer, geconverteerdeGaten);
        }
        
        private static void DupliceerGatenVoorAlleLagenVanSchillen(DhGe3DModel invoer, DhGe3DModel uitvoer, List<GeconverteerdGat> geconverteerdeGaten)
        {
            // Second pass over the filtered model. Shell placements add their duplicated holes
            // straight to uitvoer as a side effect of the predicate, even when the shell itself is
            // then dropped for code "01".
            invoer.PlaatsAfhankelijkeElementenPartieel(uitvoer, (elem, geplaatst) =>
            {
                if (elem is DhGeParameterRekPunt)
                {
                    return true; //Modelpunten zijn wel relevant
                }

                if (!(elem is DhGeModelPlaatsing))
                {
                    return false;
                }

                var plaatsing = elem as DhGeModelPlaatsing;

                var match = Regex.Match(plaatsing.Laag.Naam, "NLSfb ([^\\.]+)");

                if (!match.Success)
                {
                    return false;
                }

                if (DhGeometrieBewerkingen.DhGeKnoopOplosser.IsSchil(plaatsing))
                {
                    DupliceerGatenVoorSubschillen(uitvoer, geconverteerdeGaten, plaatsing);
                }

                if (match.Groups[1].Value != "01")
                {
                    return true;
                }

                return false;
            });
        }

        private static void DupliceerGatenVoorSubschillen(DhGe3DModel uitvoer, List<GeconverteerdGat> geconverteerdeGaten, DhGeModelPlaatsing plaatsing)
        {
            // Shells are used as linear placements; the cast result's global polyline is the line
            // holes are matched against.
            var lijnvormig = plaatsing as DhGe2DLijnvormigePlaatsing;
            
            var schilpolylijn = lijnvormig.GlobalePolylijn;

            var hoekTolerantieBackup = DhGeRichting.HoekTolerantie;
            DhGeRichting.HoekTolerantie = hoekTolerantieOverride;
            // Matching uses the stricter tolerance; the saved value is assigned back right after.
            var bijbehorendeGaten = GeefBijbehorendeGaten(geconverteerdeGaten, schilpolylijn);

            DhGeRichting.HoekTolerantie = hoekTolerantieBackup;

            var uitvoerPlaatsing = plaatsing.Copy() as DhGeModelPlaatsing;
            uitvoerPlaatsing.Parent = plaatsing.Parent;

            if (uitvoerPlaatsing.HoogteInfo != null)
            {
                // The reference height is zeroed only on the copy that is split, not on the
                // original shell.
                uitvoerPlaatsing.HoogteInfo.ReferentieHoogte = 0;
            }

            // The split result provides the sub-shells whose polylines are compared with the
            // original shell line.
            var gesplitst = uitvoerPlaatsing.Splits();

            foreach (var bijbehorendGat in bijbehorendeGaten)
            {
                DupliceerGatVoorSubschillen(uitvoer, gesplitst, schilpolylijn, bijbehorendGat, plaatsing);
            }

        }

        private static void DupliceerGatVoorSubschillen(DhGe3DModel uitvoer, DhGeElementen gesplitst, DhGePolylijn schilLijn, GeconverteerdGat bijbehorendGat, DhGeModelPlaatsing plaatsing)
        {
            // Each hole yields one shifted copy per sub-shell whose polyline differs from the
            // shell line, plus one unshifted copy added after the loop.
            if (gesplitst.OfType<DhGe2DLijnvormigePlaatsing>().Any())
            {
                foreach (var subSchil in gesplitst.OfType<DhGe2DLijnvormigePlaatsing>())
                {
                    if (subSchil.GlobalePolylijn.Equals(schilLijn))
                    {
                        continue;
                    }
                        
                    uitvoer.Add(KopieerGat(bijbehorendGat, schilLijn, subSchil, plaatsing));
                }
            }

            uitvoer.Add(bijbehorendGat.Gat.Copy() as DhGe2DObleroParametrischePlaatsing);
        }

        private static DhGe2DObleroParametrischePlaatsing KopieerGat(GeconverteerdGat bijbehorendGat, DhGePolylijn schilLijn, DhGe2DLijnvormigePlaatsing subSchil, DhGeModelPlaatsing plaatsing)
        {
            var gat = bijbehorendGat.Gat.Copy() as DhGe2DObleroParametrischePlaatsing;

            // The hole's direction runs from its insertion point to its first global control
            // point; both ends are projected at the stored z coordinate.
            var richting = new DhGePolylijn(new [] {bijbehorendGat.Gat.Punt, bijbehorendGat.Gat.GlobaleControlePunten[0]});

            var hoekTolerantieBackup = DhGeRichting.HoekTolerantie;

            DhGeRichting.HoekTolerantie = hoekTolerantieOverride;

            // PuntOp gives a segment index on the shell line; the larger of the two indices picks
            // the segment, which is then looked up by that same index in the sub-shell's polyline.
            var segmentIndex =
                Math.Max(
                    schilLijn.PuntOp(new DhGePunt(richting.GeefStartPunt().x, richting.GeefStartPunt().y, bijbehorendGat.ZCoordinaat)),
                    schilLijn.PuntOp(new DhGePunt(richting.GeefEindPunt().x, richting.GeefEindPunt().y, bijbehorendGat.ZCoordinaat))
                );

            DhGeRichting.HoekTolerantie = hoekTolerantieBackup;

            var segment = subSchil.GlobalePolylijn[segmentIndex];

            // The offset between sub-shell and shell insertion points is reduced by its part along
            // the segment, so the hole moves only across it. For offset (3,4,0) and start
            // direction (1,0,0): inproduct 0.6, length 5, along-part (3,0,0), applied shift
            // (0,4,0).
            var gsubp = subSchil.Punt - plaatsing.Punt;
            // A zero offset leaves the copy where the original hole is.
            if (!gsubp.Equals(new DhGePunt()))
            {
                var inproduct = segment.GeefStartRichting().Genormaliseerd()
                    .InProduct(new DhGeRichting(gsubp).Genormaliseerd());
                
                var goeieVerschoven =
                    new DhGeRichting(gsubp).Lengte() * inproduct * segment.GeefStartRichting();
                
                var korrekt = gsubp - goeieVerschoven;

                gat.Transformeer(new DhGeTransformatie(korrekt));
            }

            return gat;
        }

        private static List<GeconverteerdGat> GeefBijbehorendeGaten(List<GeconverteerdGat> geconverteerdeGaten, DhGePolylijn schilLijn)
        {
            // A hole belongs to the shell only when both ends of its direction line, taken at the
            // hole's z coordinate, give a PuntOp result of zero or more.
            var bijbehorendeGaten = geconverteerdeGaten.Where(gat =>
            {
                var plaatsing = gat.Gat;

                var richting = new DhGePolylijn(new[] { plaatsing.Punt, plaatsing.GlobaleControlePunten[0] });

                var beginBinnen = schilLijn.PuntOp(new DhGePunt(richting.GeefStartPunt().x, richting.GeefStartPunt().y, gat.ZCoordinaat)) >= 0;
                var eindBinnen = schilLijn.PuntOp(new DhGePunt(richting.GeefEindPunt().x, richting.GeefEindPunt().y, gat.ZCoordinaat)) >= 0;

                return beginBinnen && eindBinnen;

            }
            ).ToList();
            return bijbehorendeGaten;
        }

		/// <summary>
		/// Pairs a hole placement with the z coordinate used when matching it to shell lines; for
		/// converted holes that z comes from the hole before conversion.
		/// </summary>
		private class GeconverteerdGat
		{
			public double ZCoordinaat { get; }
			public DhGe2DObleroParametrischePlaatsing Gat { get; }

			public GeconverteerdGat(double zCoordinaat, DhGe2DObleroParametrischePlaatsing gat)
			{
                ZCoordinaat = zCoordinaat;
                Gat = gat;
			}
		}
	}
}
