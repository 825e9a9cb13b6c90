/*
 * Collects the placements (DhGeModelPlaatsing) of every active gebouwdeel of a woning, with their
 * geometry taken either from the BPT pipeline step or from the notitie pipeline step. Geef first
 * builds a GebouwdeelInformatie per relation, asks the chosen geometry function for a Mesh, and
 * walks every mesh transformation combined with the gebouwdeel transformation. For each
 * combination it takes the placements of Model3D and, when one exists, the placements of the best
 * matching snede of that geometry. ZoekBesteMatch, ZelfdeKijkRichting and GeefGlobaleSnedeNaam
 * pick that snede by viewing direction, and FlipY mirrors its placements when the found and
 * requested sides are opposite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using CylaZo.Analyse;
using CylaZo.BlokDefinitie;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;

namespace CylaZo.Geometrie.Pijplijn
{
    public class PlaatsingsInformatie
    {
        /// <summary>
        /// Maps both view names and "snede naar ..." names onto one direction word, so a view and a
        /// section compare equal when they look the same way; for example "linkeraanzicht" and
        /// "snede naar rechts" both become "rechts".
        /// </summary>
        private static readonly Dictionary<string, string> SnedeRichtingen = new Dictionary<string, string>
        {
            { "linkeraanzicht", "rechts" },
            { "rechteraanzicht", "links" },
            { "bovenaanzicht", "onder" }, 
            { "vooraanzicht", "achter" },
            { "achteraanzicht", "voor" },
            { "snede naar links", "links" },
            { "snede naar rechts", "rechts" },
            { "snede naar achter", "achter" },
            { "snede naar voor", "voor" },
            { "snede naar onder", "onder" }
        };

        public static List<PlaatsingsInfo> GeefUitBPT(WoningInstantie.WoningInstantie woning, Sessie.Sessie sessie, Sessie.SessieManager sessieManager, string inclusiefSnede = null)
        {
            return Geef(new SessieInformatie(woning, sessie, sessieManager), GeefBPTGeometrie, inclusiefSnede);
        }

        public static List<PlaatsingsInfo> GeefUitNotities(WoningInstantie.WoningInstantie woning, Sessie.Sessie sessie, Sessie.SessieManager sessieManager, string inclusiefSnede = null)
        {
            return Geef(new SessieInformatie(woning, sessie, sessieManager), GeefNotitieGeometrie, inclusiefSnede);
        }

        /// <summary>
        /// Each mesh transformation is combined as meshTransformatie * gebouwdeel transformation,
        /// and that product is used both for matching the snede and for placing elements.
        /// Gebouwdelen whose geometry function returns null are dropped. The result concatenates,
        /// per combination, the Model3D placements and then the matched snede's placements.
        /// </summary>
        private static List<PlaatsingsInfo> Geef(SessieInformatie sessieInformatie, Func<SessieInformatie, GebouwdeelInformatie, Mesh> geometrieFunc, string inclusiefSnede = null)
        {
            var typologieOffset = sessieInformatie.WoningInstantie.BepaalTypologieOffset();
            var relaties = sessieInformatie.WoningInstantie.VulRelatiesIn();
            return GeefGebouwdeelInformatie(sessieInformatie.WoningInstantie, sessieInformatie.Sessie, relaties, typologieOffset)
                .Select(gebouwdeelInfo => new { gebouwdeelInfo, geometrie = geometrieFunc(sessieInformatie, gebouwdeelInfo)})
                .Where(a => a.geometrie != null)
                .SelectMany(a => a.geometrie.Transformaties, (a, meshTransformatie) => new { gebouwdeelMesh = a, meshTransformatie })
                .Select(a => new { koppelInvoerInfo = a, koppelModel = ZoekBesteMatch(a.gebouwdeelMesh.geometrie.Geometrie, a.meshTransformatie * a.gebouwdeelMesh.gebouwdeelInfo.Transformatie, inclusiefSnede) })
                .Select(a => new { koppelInvoerInfo = a, plaatsingen2D = a.koppelInvoerInfo.gebouwdeelMesh.geometrie.Geometrie.Model3D.OfType<DhGeModelPlaatsing>().Select(plaatsing => GeefPlaatsingsInfo(plaatsing, a.koppelInvoerInfo.meshTransformatie * a.koppelInvoerInfo.gebouwdeelMesh.gebouwdeelInfo.Transformatie, a.koppelInvoerInfo.gebouwdeelMesh.gebouwdeelInfo, a.koppelInvoerInfo.gebouwdeelMesh.geometrie)) })
                .Select(a => new { koppelInvoerInfo = a, plaatsingen3D = a.koppelInvoerInfo.koppelModel?.OfType<DhGeModelPlaatsing>().Select(plaatsing =>
                {
                    // A snede plane whose normal points along +z (within the point tolerance)
                    // takes the combined transformation directly. Any other plane gets the
                    // combined transformation, mirrored by FlipY where needed, wrapped between the
                    // plane's NaarGlobaal and NaarLokaal transforms.
                    var elementTransformatie = a.koppelInvoerInfo.koppelModel.SnedeVlak.Normaal.z > 1 - DhGePunt.PuntTolerantie
                        ? a.koppelInvoerInfo.koppelInvoerInfo.meshTransformatie * a.koppelInvoerInfo.koppelInvoerInfo.gebouwdeelMesh.gebouwdeelInfo.Transformatie
                        : a.koppelInvoerInfo.koppelModel.SnedeVlak.NaarGlobaal 
                            * FlipY(a.koppelInvoerInfo.koppelInvoerInfo.meshTransformatie * a.koppelInvoerInfo.koppelInvoerInfo.gebouwdeelMesh.gebouwdeelInfo.Transformatie, inclusiefSnede, a.koppelInvoerInfo.koppelModel?.SnedeNaam) 
                            * a.koppelInvoerInfo.koppelModel.SnedeVlak.NaarLokaal;
                    return GeefPlaatsingsInfo(plaatsing, elementTransformatie, a.koppelInvoerInfo.koppelInvoerInfo.gebouwdeelMesh.gebouwdeelInfo, a.koppelInvoerInfo.koppelInvoerInfo.gebouwdeelMesh.geometrie, inclusiefSnede);
                }).ToList() ?? new List<PlaatsingsInfo>() })
                .SelectMany(a => a.koppelInvoerInfo.plaatsingen2D.Concat(a.plaatsingen3D), (a, plaatsingsInfo) => plaatsingsInfo)
                .ToList();
        }

        /// <summary>
        /// Builds the BPT request from the gebouwdeel, its relation, the session's 3D viewing
        /// angles and the parametrisation choices, and lets the session's pipeline produce the
        /// mesh.
        /// </summary>
        private static Mesh GeefBPTGeometrie(SessieInformatie sessieInformatie, GebouwdeelInformatie gebouwdeelInfo)
        {
            var verzoek = new BPTGeometrieVerzoek(sessieInformatie.WoningInstantie, gebouwdeelInfo.Gebouwdeel,
                gebouwdeelInfo.Relaties.Relatie, sessieInformatie.Sessie.Invalshoeken3D, sessieInformatie.ParametrisatieKeuzes);
            return sessieInformatie.SessieManager.GeometriePijplijn.BepaalBPTGeometrie(verzoek);
        }

        /// <summary>
        /// Uses the notitie step's fixed viewing angle and the session's replacer to request
        /// notitie geometry for one gebouwdeel.
        /// </summary>
        private static Mesh GeefNotitieGeometrie(SessieInformatie sessieInformatie, GebouwdeelInformatie gebouwdeelInfo)
        {
            var verzoek = new VervangenGeometrieVerzoek(sessieInformatie.WoningInstantie, NotitieGeometriePijplijnStap.Invalshoek, gebouwdeelInfo.Gebouwdeel,
                gebouwdeelInfo.Relaties.Relatie, sessieInformatie.ParametrisatieKeuzes, sessieInformatie.Sessie.Vervanger, true);
            return sessieInformatie.SessieManager.GeometriePijplijn.BepaalNotitieGeometrie(verzoek);
        }

        /// <summary>
        /// The model definition is looked up with the code of the untransformed placement. The copy
        /// is what gets stored, so the mesh's own placement is never transformed in place.
        /// </summary>
        private static PlaatsingsInfo GeefPlaatsingsInfo(DhGeModelPlaatsing plaatsing, DhGeTransformatie elementTransformatie, GebouwdeelInformatie gebouwdeelInfo, Mesh mesh, string inclusiefSnede = null)
        {
            var getransformeerdePlaatsing = TransformeerElement(plaatsing, elementTransformatie) as DhGeModelPlaatsing;
            return new PlaatsingsInfo(gebouwdeelInfo.Gebouwdeel, gebouwdeelInfo.Relaties, getransformeerdePlaatsing, 
                mesh.Geometrie.ModelDefinities[plaatsing.Code], gebouwdeelInfo.SpiegelX, inclusiefSnede);
        }

        /// <summary>
        /// Each relation key is matched against the Id of the woning's active gebouwdelen,
        /// preferring one whose active option has the Geometrie function. Only gebouwdelen whose
        /// active option is Geometrie are kept. Each kept gebouwdeel gets its mirror flag and its
        /// session transformation with the typologie offset applied.
        /// </summary>
        private static List<GebouwdeelInformatie> GeefGebouwdeelInformatie(WoningInstantie.WoningInstantie woning, Sessie.Sessie sessie, Dictionary<int, Relaties> relaties, DhGePunt typologieOffset)
        {
            return relaties.Select(kv => new
                {
                    kv,
                    gebouwdeel = woning.ActieveGebouwdelen.FirstOrDefault(gebouwdeel => gebouwdeel.Id == kv.Key && woning.GeefActieveOptie(gebouwdeel).Functie.Naam == FunctieStatus.Geometrie) ??
                                 woning.ActieveGebouwdelen.FirstOrDefault(gebouwdeel => gebouwdeel.Id == kv.Key)
                })
                .Where(a => a.gebouwdeel != null)
                .Where(a => woning.GeefActieveOptie(a.gebouwdeel).Functie.Naam == FunctieStatus.Geometrie)
                .Select(a => new {a, spiegelX = woning.SpiegelX(a.gebouwdeel)})
                .Select(a => new { a, transformatie = sessie.GebouwdeelTransformatie(a.a.gebouwdeel, typologieOffset, false) })
                .Select(a => new GebouwdeelInformatie(a.a.a.kv.Value, a.a.a.gebouwdeel, a.a.spiegelX, a.transformatie))
                .ToList();
        }

        /// <summary>
        /// Keeps the snedes whose transformed name looks the same way as inclusiefSnede; names are
        /// compared by plain equality, so a null inclusiefSnede only matches a null global name.
        /// </summary>
        private static DhGe2DModel ZoekBesteMatch(DhGeGeometrie koppelGeometrie, DhGeTransformatie transformatie, string inclusiefSnede)
        {
            var matches = koppelGeometrie.Snedes.Where(snede => ZelfdeKijkRichting(GeefGlobaleSnedeNaam(snede, transformatie), inclusiefSnede))
                .ToList();
            // With several matches, the kind of the request decides: an "...aanzicht" request
            // takes the first "...aanzicht" snede and a "snede ..." request the first "snede ..."
            // one. Either can yield null when no match of that kind exists.
            if (matches.Skip(1).Any())
            {
                if (inclusiefSnede != null && inclusiefSnede.EndsWith("aanzicht"))
                {
                    return matches.FirstOrDefault(snede => snede.SnedeNaam.EndsWith("aanzicht"));
                }

                if (inclusiefSnede != null && inclusiefSnede.StartsWith("snede"))
                {
                    return matches.FirstOrDefault(snede => snede.SnedeNaam.StartsWith("snede"));
                }

                return matches.FirstOrDefault();
            }

            return matches.FirstOrDefault();
        }

        /// <summary>
        /// A name found in SnedeRichtingen is replaced by its direction, while an unknown name such
        /// as "plattegrond 1" is compared literally; "rechteraanzicht" and "snede naar links" are
        /// equal, "linkeraanzicht" and "rechteraanzicht" are not.
        /// </summary>
        private static bool ZelfdeKijkRichting(string snedeNaam1, string snedeNaam2)
        {
            var richting1 = snedeNaam1;
            var richting2 = snedeNaam2;
            if (snedeNaam1 != null && SnedeRichtingen.ContainsKey(snedeNaam1))
            {
                richting1 = SnedeRichtingen[snedeNaam1];
            }
            if (snedeNaam2 != null && SnedeRichtingen.ContainsKey(snedeNaam2))
            {
                richting2 = SnedeRichtingen[snedeNaam2];
            }

            return richting1 == richting2;
        }

        /// <summary>
        /// Works on a copy, so the element owned by the mesh keeps its coordinates. The copy is
        /// given the original's Parent before it is transformed.
        /// </summary>
        private static DhGeElement TransformeerElement(DhGeElement element, DhGeTransformatie transformatie)
        {
            var getransformeerdeElement = element.Copy() as DhGeElement;
            getransformeerdeElement.Parent = element.Parent;
            getransformeerdeElement.Transformeer(transformatie);
            return getransformeerdeElement;
        }

        /// <summary>
        /// Derives a side from each name: a "linker..." or "...rechts" name gives "rechts", and a
        /// "rechter..." or "...links" name gives "links". The found name is the snede's stored
        /// name, while matching used its transformed name, so the two can point opposite ways. For
        /// example, a request "linkeraanzicht" ("rechts") against a found "snede naar links"
        /// ("links") returns a copy mirrored in the Y axis. Any other pair returns the input
        /// unchanged.
        /// </summary>
        private static DhGeTransformatie FlipY(DhGeTransformatie transformatie, string gevraagdeSnede, string gevondenSnede)
        {
            string gevraagdeKijkrichting = null;
            string gevondenKijkrichting = null;
            if (!string.IsNullOrEmpty(gevraagdeSnede) || !string.IsNullOrEmpty(gevondenSnede))
            {
                if (gevraagdeSnede.StartsWith("linker") || gevraagdeSnede.EndsWith("rechts"))
                {
                    gevraagdeKijkrichting = "rechts";
                }
                if (gevraagdeSnede.StartsWith("rechter") || gevraagdeSnede.EndsWith("links"))
                {
                    gevraagdeKijkrichting = "links";
                }
                if (gevondenSnede.StartsWith("linker") || gevondenSnede.EndsWith("rechts"))
                {
                    gevondenKijkrichting = "rechts";
                }
                if (gevondenSnede.StartsWith("rechter") || gevondenSnede.EndsWith("links"))
                {
                    gevondenKijkrichting = "links";
                }
            }
            if (gevraagdeKijkrichting == "links" && gevondenKijkrichting == "rechts" || gevraagdeKijkrichting == "rechts" && gevondenKijkrichting == "links")
            {
                var getransformeerdeTransformatie = transformatie.Copy() as DhGeTransformatie;
                getransformeerdeTransformatie.Spiegel(DhGeRichting.YAs());
                return getransformeerdeTransformatie;
            }
            else
            {
                return transformatie;
            }
        }

        /// <summary>
        /// Turns a snede's stored name into the name it has after the gebouwdeel transformation, by
        /// transforming its base plane and converting that plane back to a name.
        /// </summary>
        private static string GeefGlobaleSnedeNaam(DhGe2DModel snede, DhGeTransformatie gebouwdeelTransformatie)
        {
            var snedeBasisVlak = DhGe2DModel.SnedeNaarBasisVlak(DhGe2DModel.StringNaarSnede(snede.SnedeNaam));
            // "snede naar onder" and numbered "plattegrond..." names are returned unchanged,
            // without any transformation.
            if (snede.SnedeNaam == "snede naar onder" || snede.SnedeNaam.StartsWith("plattegrond") && snede.SnedeNaam != "plattegrond")
            {
                return snede.SnedeNaam;
            }

            if (snedeBasisVlak != null)
            {
                var snedeString = DhGe2DModel.SnedeNaarString(DhGe2DModel.BasisVlakNaarSnede(snedeBasisVlak));
                var snedeStringSuffix = "";
                // Any text after the canonical prefix is kept as a suffix; for example, a name
                // "linkeraanzicht A" gives " A", which is appended to whatever name the
                // transformed plane gets.
                if (snede.SnedeNaam != snedeString && snede.SnedeNaam.StartsWith(snedeString))
                {
                    snedeStringSuffix = snede.SnedeNaam.Replace(snedeString, "");
                }
                double x = 0, y = 0;
                // The same gebouwdeel transformation is used for every snede, so Transformeer only
                // ever receives a copy of it. The x and y outputs are not used afterwards.
                var getransformeerdeTransformatie = gebouwdeelTransformatie.Copy() as DhGeTransformatie;
                snedeBasisVlak.Transformeer(getransformeerdeTransformatie, ref x, ref y);
                return DhGe2DModel.SnedeNaarString(DhGe2DModel.BasisVlakNaarSnede(snedeBasisVlak)) + snedeStringSuffix;
            }

            // Names without a known base plane are returned unchanged.
            return snede.SnedeNaam;
        }
    }
}
