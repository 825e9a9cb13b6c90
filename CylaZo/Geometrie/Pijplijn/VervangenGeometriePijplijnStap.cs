/*
 * Pipeline step that turns a post-processed building geometry into a list of meshes with
 * replacements applied, and caches the result per request. GeefGeometrie hands the inherited
 * CacheGeometrie two delegates. One fetches the post-processed geometry from the previous step,
 * and the other computes the meshes from such a geometry. The request's Invalshoek string picks
 * the result. "3D Perimeters" bypasses the replacer and uses the perimeter step. An
 * energetic-selection view runs the replacer and then rebuilds each flat placement as a slab and
 * each line placement as square beams, each piece as its own keyed mesh. Every other view returns
 * the replacer's output as it is.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Logging;
using LorsaLin;
using DhGeometrie;
using CylaZo.BlokDefinitie;
using CylaZo.Geometrie.Vervangers;
using CylaZo.Performance;
using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
    public class VervangenGeometriePijplijnStap : GeometriePijplijnStap<DhGeGeometrie, List<Mesh>>
    {
        private static readonly ILog m_Logger = LogManager.GetLogger<VervangenGeometriePijplijnStap>();

        private readonly NabewerkteGeometriePijplijnStap mNabewerkteGeometriePijplijnStap;
        private readonly PerimeterGeometriePijplijnStap mPerimeterGeometriePijplijnStap;

        public VervangenGeometriePijplijnStap(SessieManager sessieManager,
                                              NabewerkteGeometriePijplijnStap nabewerkteGeometriePijplijnStap,
                                              PerimeterGeometriePijplijnStap perimeterGeometriePijplijnStap)
        {
            SessieManager = sessieManager;

            mNabewerkteGeometriePijplijnStap = nabewerkteGeometriePijplijnStap;
            mPerimeterGeometriePijplijnStap = perimeterGeometriePijplijnStap;
            // The cache manager is typed by mesh list and string key and is labelled for the
            // Vervangen operation type.
            CacheMananager = GeometrieCacheManager<List<Mesh>, string>.MaakCacheManager("Vervangen geometrie", BlokOperatieType.Vervangen);
        }

        public List<Mesh> GeefGeometrie(VervangenGeometrieVerzoek verzoek)
        {
            return CacheGeometrie(verzoek, () => mNabewerkteGeometriePijplijnStap.GeefGeometrie(verzoek.MaakNabewerkingsGeometrieVerzoek()),
                                  nabewerkteGeometrie => BerekenVervangenGeometrie(verzoek, nabewerkteGeometrie));
        }

        /// <summary>
        /// A null post-processed geometry gives an empty list, not null. The perimeter test comes
        /// before the replacer runs, so the perimeter view never passes through the Vervanger.
        /// </summary>
        private List<Mesh> BerekenVervangenGeometrie(VervangenGeometrieVerzoek verzoek, DhGeGeometrie nabewerkteGeometrie)
        {
            if (nabewerkteGeometrie == null)
            {
                return new List<Mesh>();
            }

            if (verzoek.Invalshoek == "3D Perimeters")
            {
                return GeefPerimeterGeometrie(verzoek);
            }

            string key = verzoek.Key(SessieManager);
            // The replacer receives one mesh that wraps the post-processed geometry under this
            // request's key.
            var vervangenGeometrie = verzoek.Vervanger.Vervang(new Mesh(key, nabewerkteGeometrie, true, false));
            // Only the first resulting mesh is re-keyed with the request key. Any further meshes
            // keep the keys the replacer gave them, and an empty result is returned unchanged.
            if (vervangenGeometrie.Any())
            {
                vervangenGeometrie.First().Key = key;
            }

            // This is a prefix match, so any view name beginning with "3D Energetische Selectie ("
            // takes this branch, whatever follows the parenthesis.
            if (verzoek.Invalshoek.StartsWith("3D Energetische Selectie ("))
            {
                return GeefEnergetischeSelectieGeometrie(verzoek, vervangenGeometrie);
            }

            return vervangenGeometrie;
        }

        /// <summary>
        /// Builds three solid display styles: white for walls, cornflower blue for frames and gray
        /// for knots. Each replaced mesh's geometry is split into keyed pieces, and duplicate keys
        /// are collapsed.
        /// </summary>
        private List<Mesh> GeefEnergetischeSelectieGeometrie(VervangenGeometrieVerzoek verzoek, List<Mesh> vervangenGeometrie)
        {
            var basisMateriaalWand = Materialisatie.MaakMassieveAfbeeldstijl(
                Color.White, "Energie - wand");
            var basisMateriaalKozijn = Materialisatie.MaakMassieveAfbeeldstijl(
                Color.CornflowerBlue, "Energie - kozijn");
            var basisMateriaalKnoop = Materialisatie.MaakMassieveAfbeeldstijl(
                Color.Gray, "Energie - knoop");

            var gekozenGeometrieStukken = vervangenGeometrie.SelectMany(mesh =>
                BepaalEnergetischeGeometrie(verzoek.Gebouwdeel, verzoek.Relatie,
                                            basisMateriaalWand, basisMateriaalKozijn,
                                            basisMateriaalKnoop, mesh.Geometrie).ToList()).ToList();

            // For each key, only the first piece in mesh order is kept. Later pieces with the same
            // name and bounding-box text are dropped.
            var deDuplicaatGeometrieStukken = gekozenGeometrieStukken.GroupBy(kv => kv.Key)
                .Select(group => group.First()).ToList();

            if (deDuplicaatGeometrieStukken.Count() < gekozenGeometrieStukken.Count)
            {
                // The warning lists the keys of the pieces that were not kept, one per line.
                m_Logger.Warn("Dubbele elementen gedetecteerd bij energetische selectie:\r\n" +
                              string.Join("\r\n", gekozenGeometrieStukken.Except(deDuplicaatGeometrieStukken)
                                                                         .Select(kv => kv.Key)));
            }

            string key = verzoek.Key(SessieManager);

            // Each piece becomes its own mesh keyed as the request key, an underscore and the
            // piece key. Example: request key "K" and piece "A1 (box)" give "K_A1 (box)".
            return deDuplicaatGeometrieStukken.Select(kv => new Mesh(key + "_" + kv.Key, kv.Value, true, true)).ToList();
        }

        private List<Mesh> GeefPerimeterGeometrie(VervangenGeometrieVerzoek verzoek)
        {
            var nabewerkingsGeometrieVerzoek = verzoek.MaakNabewerkingsGeometrieVerzoek();
            // The perimeter step's geometry is copied, and the mesh holds the copy rather than the
            // instance that step returned. The mesh key is the post-processing request's key,
            // without the replacer suffix.
            var geometrie = mPerimeterGeometriePijplijnStap.GeefGeometrie(nabewerkingsGeometrieVerzoek).Copy() as DhGeGeometrie;
            return new List<Mesh> { new Mesh(nabewerkingsGeometrieVerzoek.Key(SessieManager), geometrie, true, false) };
        }

        /// <summary>
        /// Places the dependent elements of geom into a fresh model, admitting only those the
        /// filter accepts. It then turns each flat placement into an extruded slab and each line
        /// placement into square beams. Every piece is keyed by its name plus bounding-box text.
        /// </summary>
        private IEnumerable<KeyValuePair<string, DhGeGeometrie>> BepaalEnergetischeGeometrie(
            Gebouwdeel gebouwdeel, string relatie, DhGeAfbeeldstijlDefinitie afbeeldstijlWand,
            DhGeAfbeeldstijlDefinitie afbeeldstijlKozijn, DhGeAfbeeldstijlDefinitie afbeeldstijlKnoop, DhGeGeometrie geom)
        {
            var model3D = new DhGe3DModel { Parent = geom };
            // This sets a static flag, and nothing in this method resets it afterwards.
            DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;

            geom.Model3D.PlaatsAfhankelijkeElementenPartieel(model3D, (elem, plaatsing) =>
            {
                // Parameter stretch points are always admitted. Any other element that is not a
                // model placement is rejected.
                if (elem is DhGeParameterRekPunt)
                {
                    return true;
                }

                if (!(elem is DhGeModelPlaatsing))
                {
                    return false;
                }

                DhGeModelPlaatsing elementPlaatsing = elem as DhGeModelPlaatsing;

                // The name is the target of the first text mapping whose source starts with "$" or
                // equals "Markering". It stays empty when there are no mappings or none match. The
                // two loops below repeat this same lookup.
                string naam = "";
                if (elementPlaatsing.TekstWaardes != null)
                {
                    DhStringMapping mapping = elementPlaatsing.TekstWaardes.Cast<DhStringMapping>()
                        .FirstOrDefault(map => map.Bron.StartsWith("$") || map.Bron == "Markering");
                    if (mapping != null)
                    {
                        naam = mapping.Doel;
                    }
                }

                // A placement passes only if its code is SMARK-T3 or SMARK-T4 and its layer name
                // starts with "NLSfb YH". It is still rejected when its name contains "overstek".
                if (elementPlaatsing.Code == "SMARK-T3" || elementPlaatsing.Code == "SMARK-T4")
                {
                    if (elem.Laag.Naam.StartsWith("NLSfb YH"))
                    {
                        return !naam.Contains("overstek");
                    }
                }

                return false;
            });

            var geometrieStukken = new List<KeyValuePair<string, DhGeGeometrie>>();

            foreach (var plaatsing in model3D.OfType<DhGe2DVlakvormigePlaatsing>())
            {
                string naam = "";
                if (plaatsing.TekstWaardes != null)
                {
                    DhStringMapping mapping = plaatsing.TekstWaardes.Cast<DhStringMapping>()
                                                       .FirstOrDefault(map => map.Bron.StartsWith("$") || map.Bron == "Markering");
                    if (mapping != null)
                    {
                        naam = mapping.Doel;
                    }
                }

                // A placement counts as a frame if its name consists only of capital letters,
                // digits and hyphens (for example "K-12"). An empty name does not match that
                // pattern. It also counts as a frame if its own model definition, or any
                // definition on its placement stack, has a text starting with "Merk".
                bool isKozijn = Regex.IsMatch(naam, "^[A-Z\\-\\d]+$") || IsKozijn(plaatsing.ZoekModelDefinitie()) ||
                                              (plaatsing.ModelPlaatsingStack != null && plaatsing.ModelPlaatsingStack.Any(
                                                  info => IsKozijn(geom.ModelDefinities[info.Code])));

                // Frames get thickness 200 and walls get thickness 100.
                double knoopDikte = isKozijn ? 200 : 100;
                var vlakMetDikte = Analyse.Snuffelaar.MaakVlakVanT4(plaatsing, isKozijn, new Analyse.Snuffelaar.Koppeling(plaatsing.Code, gebouwdeel, relatie, null, false, "", new List<DhGeModelPlaatsing>()));

                var vlakNormaal = vlakMetDikte.Vlak.PolylijnPunten.BerekenNormaal().Genormaliseerd();
                // The plane's origin lies half the thickness behind the first polyline point along
                // the normal. With a wall's 100, it sits 50 back, so a full-thickness extrusion
                // along the normal straddles the face.
                DhGeBasisVlakPlat basisVlak = new DhGeBasisVlakPlat(
                    vlakNormaal, vlakMetDikte.Vlak.PolylijnPunten.First() - (vlakNormaal.Genormaliseerd() * (knoopDikte / 2)));
                var lokaalVlak = basisVlak.TransformeerNaarLokaal(vlakMetDikte.Vlak);

                DhGeAfbeeldstijlDefinitie afbeeldstijl = isKozijn ? afbeeldstijlKozijn : afbeeldstijlWand;
                var element = new DhGeMassiefElement
                {
                    SchaalSet = new DhGeSchaalSet(true),
                    Vorm = new DhGeExtrudedPolygon(lokaalVlak, knoopDikte, basisVlak.NaarGlobaal),
                    StijlDefObjectId = afbeeldstijl.ObjectId,
                };
                var geometriStuk = new DhGeGeometrie();
                geometriStuk.AfbeeldDefinities.Add(afbeeldstijl);
                geometriStuk.Model3D.Add(element);
                // The bounding-box text tells apart pieces that share a name. Pieces whose name
                // and box both match collide and are later deduplicated.
                geometrieStukken.Add(new KeyValuePair<string, DhGeGeometrie>(
                    naam + " (" + element.BoundingBox.BoomViewerInfo + ")", geometriStuk));
            }

            foreach (var plaatsing in model3D.OfType<DhGe2DLijnvormigePlaatsing>())
            {
                string naam = "";
                if (plaatsing.TekstWaardes != null)
                {
                    DhStringMapping mapping = plaatsing.TekstWaardes.Cast<DhStringMapping>()
                                                       .FirstOrDefault(map => map.Bron.StartsWith("$") || map.Bron == "Markering");
                    if (mapping != null)
                    {
                        naam = mapping.Doel;
                    }
                }
                // Every segment of a line placement becomes a beam 250 wide, all in one geometry
                // with the knot style. The key uses the combined bounding box.
                double knoopDikte = 250;

                var geometriStuk = new DhGeGeometrie();
                geometriStuk.AfbeeldDefinities.Add(afbeeldstijlKnoop);
                foreach (var segment in plaatsing.Polylijn.Segmenten)
                {
                    geometriStuk.Model3D.Add(MaakBalkVanLijnSegment(afbeeldstijlKnoop, segment, knoopDikte));
                }
                var geometrieStukKv = new KeyValuePair<string, DhGeGeometrie>(naam + " (" + geometriStuk.Model3D.BoundingBox.BoomViewerInfo + ")", geometriStuk);
                geometrieStukken.Add(geometrieStukKv);
            }

            return geometrieStukken;
        }

        /// <summary>
        /// The cross-section is a square centred on the segment's start point, in a plane whose
        /// normal is the start direction. It is extruded by the segment length. Example: a
        /// thickness of 250 gives corners at ±125.
        /// </summary>
        private static DhGeMassiefElement MaakBalkVanLijnSegment(DhGeAfbeeldstijlDefinitie afbeeldstijlKnoop, 
            DhGeSegment segment, double knoopDikte)
        {
            DhGeBasisVlakPlat vlak = new DhGeBasisVlakPlat(segment.GeefStartRichting().Genormaliseerd(), segment.BeginPunt);
            DhGePolygoon vorm = new DhGePolygoon(new[]
                                                 {
                                                     new DhGePunt(-knoopDikte / 2, -knoopDikte / 2, 0),
                                                     new DhGePunt(-knoopDikte / 2, knoopDikte / 2, 0),
                                                     new DhGePunt(knoopDikte / 2, knoopDikte / 2, 0),
                                                     new DhGePunt(knoopDikte / 2, -knoopDikte / 2, 0)
                                                 });

            var element = new DhGeMassiefElement
                          {
                              SchaalSet = new DhGeSchaalSet(true),
                              Vorm = new DhGeExtrudedPolygon(vorm, segment.Lengte(), vlak.NaarGlobaal),
                              StijlDefObjectId = afbeeldstijlKnoop.ObjectId,
                          };
            return element;
        }

        /// <summary>
        /// A definition counts as a frame when any of its text elements has non-null text starting
        /// with "Merk".
        /// </summary>
        private static bool IsKozijn(IDhGeModelDefinitie definitie)
        {
            return definitie.Elementen.OfType<DhGeTekstElement>().Any(tekst => tekst.Tekst != null && tekst.Tekst.StartsWith("Merk"));
        }
    }
}
