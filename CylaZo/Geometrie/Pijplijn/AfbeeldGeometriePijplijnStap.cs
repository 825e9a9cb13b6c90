/*
 * Turns a geometry request into the list of meshes to display or export. GeefGeometrie passes two
 * delegates to the inherited CacheGeometrie. The first fetches input meshes from one of five
 * sub-steps, chosen by the request's GeometrieType. The second converts those meshes into display
 * geometry: it strips helper elements, builds section drawings, recolours them per layer of the
 * chosen angle of view, simplifies the result and removes invisible elements. Opgelost, Invalshoek
 * and Vervangen requests skip the conversion and get the input unchanged. A static flag on
 * DhGeModelPlaatsingInfo is switched on and off around the GeefAfbeeldModel calls.
 */
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using CylaZo.BlokDefinitie;
using CylaZo.Sessie;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Logging;

namespace CylaZo.Geometrie.Pijplijn
{
    /// <summary>
    /// Both input and output are lists of meshes; SessieManager and CacheMananager are not declared
    /// here, so they come from the base class.
    /// </summary>
    public class AfbeeldGeometriePijplijnStap : GeometriePijplijnStap<List<Mesh>, List<Mesh>>
    {
        /// <summary>
        /// Exactly one of these five sub-steps supplies the input for a request, picked in
        /// GeefAfTebeeldenGeometrie by GeometrieType.
        /// </summary>
        private readonly InvalshoekGeometriePijplijnStap mInvalshoekGeometriePijplijnStap;
        private readonly VervangenGeometriePijplijnStap mVervangenGeometriePijplijnStap;
        private readonly OpgelosteGeometriePijplijnStap mOpgelosteGeometriePijplijnStap;
        private readonly UittrekstaatGeometriePijplijnStap mUittrekstaatGeometriePijplijnStap;
        private readonly GesplitsteGeometriePijplijnStap mGesplitsteGeometriePijplijnStap;

        private static readonly ILog m_Logger = LogManager.GetLogger<AfbeeldGeometriePijplijnStap>();

        public AfbeeldGeometriePijplijnStap(SessieManager sessieManager,
                                            InvalshoekGeometriePijplijnStap invalshoekGeometriePijplijnStap,
                                            VervangenGeometriePijplijnStap vervangenGeometriePijplijnStap,
                                            OpgelosteGeometriePijplijnStap opgelosteGeometriePijplijnStap,
                                            UittrekstaatGeometriePijplijnStap uittrekstaatGeometriePijplijnStap,
                                            GesplitsteGeometriePijplijnStap gesplitsteGeometriePijplijnStap)
        {
            SessieManager = sessieManager;
            mInvalshoekGeometriePijplijnStap = invalshoekGeometriePijplijnStap;
            mVervangenGeometriePijplijnStap = vervangenGeometriePijplijnStap;
            mOpgelosteGeometriePijplijnStap = opgelosteGeometriePijplijnStap;
            mUittrekstaatGeometriePijplijnStap = uittrekstaatGeometriePijplijnStap;
            mGesplitsteGeometriePijplijnStap = gesplitsteGeometriePijplijnStap;
            // Each instance gets its own cache manager, labelled with a fixed name and the
            // Afbeelden operation type.
            CacheMananager = GeometrieCacheManager<List<Mesh>, string>.MaakCacheManager("Afbeeld geometrie",
                                                                                CylaZo.Performance.BlokOperatieType.Afbeelden);
        }

        public List<Mesh> GeefGeometrie(AfbeeldGeometrieVerzoek verzoek)
        {
            // The first delegate produces the input geometry and the second turns that input into
            // the final result, so the conversion always works on what the matching sub-step
            // returned.
            return CacheGeometrie(verzoek,
            () =>
            {
                return GeefAfTebeeldenGeometrie(verzoek);
            },
            (afTeBeeldenGeometrie) =>
            {
                return BerekenAfbeeldGeometrie(verzoek, afTeBeeldenGeometrie);
            });
        }

        private List<Mesh> GeefAfTebeeldenGeometrie(AfbeeldGeometrieVerzoek verzoek)
        {
            // Export and Vervangen both read from the vervangen step; they only part ways later,
            // in BerekenAfbeeldGeometrie and MaakAfbeeldGeometrie.
            if ((verzoek.GeometrieType == GeometrieType.Export) || (verzoek.GeometrieType == GeometrieType.Vervangen))
            {
                return mVervangenGeometriePijplijnStap.GeefGeometrie(verzoek.MaakVervangenGeometrieVerzoek());
            }
            else if (verzoek.GeometrieType == GeometrieType.Invalshoek)
            {
                var invalshoekGeometrieVerzoek = verzoek.MaakInvalshoekGeometrieVerzoek();
                // The angle-of-view step returns a single geometry, so it is wrapped in one Mesh
                // keyed by that request's own Key.
                var invalshoekMesh = new Mesh(key: invalshoekGeometrieVerzoek.Key(this.SessieManager), geometrie: mInvalshoekGeometriePijplijnStap.GeefGeometrie(invalshoekGeometrieVerzoek));
                return new[] { invalshoekMesh }.ToList();
            }
            else if (verzoek.GeometrieType == GeometrieType.Uittrekstaat)
            {
                var herkleurdGeometrieVerzoek = verzoek.MaakHerkleurdGeometrieVerzoek();
                var uittrekstaatMesh = new Mesh(key: herkleurdGeometrieVerzoek.Key(this.SessieManager),
                                                geometrie: mUittrekstaatGeometriePijplijnStap.GeefGeometrie(herkleurdGeometrieVerzoek));
                // For Uittrekstaat, every Model3D element's KoppelId is copied into its ObjectId
                // after the mesh is built.
                return new[] { uittrekstaatMesh }.ToList().MapGeometry(KopieerKoppelIdNaarObjectId);
            }
            else if (verzoek.GeometrieType == GeometrieType.GesplitstVoorSelectie)
            {
                // GesplitstVoorSelectie also builds a vervangen request but sends it to the split
                // step instead.
                return mGesplitsteGeometriePijplijnStap.GeefGeometrie(verzoek: verzoek.MaakVervangenGeometrieVerzoek());
            }
            else
            {
                // Any type not matched above, Opgelost included, falls through to the
                // resolved-geometry step.
                return mOpgelosteGeometriePijplijnStap.GeefGeometrie(verzoek: verzoek.MaakVervangenGeometrieVerzoek());
            }
        }

        /// <summary>
        /// The elements are changed in place and the same geometry object is returned, so this can
        /// be passed straight to MapGeometry.
        /// </summary>
        private static DhGeGeometrie KopieerKoppelIdNaarObjectId(DhGeGeometrie geom)
        {
            foreach (var element in geom.Model3D)
            {
                element.ObjectId = element.KoppelId;
            }
            return geom;
        }

        private List<Mesh> BerekenAfbeeldGeometrie(AfbeeldGeometrieVerzoek verzoek, List<Mesh> afTebeeldenGeometrie)
        {
            // These three types need no display conversion: the input is returned as is, with null
            // becoming an empty list. Export, Uittrekstaat, GesplitstVoorSelectie and any other
            // type go on to the conversion below.
            if ((verzoek.GeometrieType == GeometrieType.Opgelost) ||
                (verzoek.GeometrieType == GeometrieType.Invalshoek) ||
                (verzoek.GeometrieType == GeometrieType.Vervangen))
            {
                return afTebeeldenGeometrie ?? new List<Mesh>();
            }
            else if (afTebeeldenGeometrie == null)
            {
                return new List<Mesh>();
            }
            else
            {
                List<Mesh> afbeeldGeometrie = null;
                try
                {
                    // Mirroring must be handled before conversion, because the %M texts are
                    // rewritten on copies of the input geometries.
                    if (verzoek.Transformatie.IsSpiegeling())
                    {
                        // Procentmentor in spiegeling omzetten naar normaal
                        afTebeeldenGeometrie = SpiegelProcentMTeksten(afTebeeldenGeometrie);
                    }
                    // Each mesh's geometry is converted separately; meshes that map to null are
                    // dropped from the result.
                    afbeeldGeometrie = afTebeeldenGeometrie.MapGeometry((geom) => MaakAfbeeldGeometrie(geom: geom, verzoek: verzoek)).Where((mesh) => mesh != null).ToList();
                }
                catch (Exception ex)
                {
                    // Any failure is logged with the relation name, and the whole result for this
                    // request becomes an empty list, so one bad mesh discards all others too.
                    m_Logger.Error($"Probleem bij het maken van de afbeeldgeometrie van {verzoek.Relatie}.dhg: {ex.Message}");
                    afbeeldGeometrie = new List<Mesh>();
                }
                return afbeeldGeometrie;
            }
        }

        /// <summary>
        /// Works on a Copy() of each geometry, not on the one passed in. It visits text elements in
        /// model definitions, Model2D5, Model3D and every section.
        /// </summary>
        private static List<Mesh> SpiegelProcentMTeksten(List<Mesh> afTebeeldenGeometrie)
        {
            return afTebeeldenGeometrie.MapGeometry((geom) =>
            {
                var nieuweGeom = (geom.Copy() as DhGeGeometrie);
                foreach (var definitie in nieuweGeom.ModelDefinities)
                {
                    foreach (var tekst in definitie.Elementen.OfType<DhGeTekstElement>())
                    {
                        SpiegelProcentMTekst(tekst);
                    }
                }
                foreach (var tekst in nieuweGeom.Model2D5.Concat(nieuweGeom.Model3D).Concat(nieuweGeom.Snedes.SelectMany((snede) => snede)).OfType<DhGeTekstElement>())
                {
                    SpiegelProcentMTekst(tekst);
                }
                return nieuweGeom;
            });
        }

        private static void SpiegelProcentMTekst(DhGeTekstElement tekst)
        {
            // Swaps the first two quoted parts after %M, e.g. %M:"a":"b" becomes %M:"b":"a".
            tekst.Tekst = Regex.Replace(tekst.Tekst, "(%M)(:\"[^\"]+\")(:\"[^\"]+\")", "$1$3$2");
            // A %M with one quoted part followed by a non-colon gets an empty part put in front,
            // e.g. %M:"a"x becomes %M:"":"a"x. A text already swapped by the line above, like
            // %M:"b":"a", has a colon after its first part and is left alone.
            tekst.Tekst = Regex.Replace(tekst.Tekst, "(%M)(:\"[^\"]+\")([^:])", "$1:\"\"$2$3");
        }

        /// <summary>
        /// Builds a fresh geometry that shares the input's display definitions, model definitions
        /// and parameters. Its 3D model and sections are then built from the input in one of three
        /// ways: Export, the 3D Perimeters angle of view, or the normal path.
        /// </summary>
        private DhGeGeometrie MaakAfbeeldGeometrie(DhGeGeometrie geom, AfbeeldGeometrieVerzoek verzoek)
        {
            var afbeeldGeometrie = new DhGeGeometrie();
            afbeeldGeometrie.AfbeeldDefinities.AddRange(geom.AfbeeldDefinities);
            afbeeldGeometrie.ModelDefinities.AddRange(geom.ModelDefinities);
            afbeeldGeometrie.Parameters.AddRange(geom.Parameters);
            List<Tuple<string, DhGeGeometrie>> tekeningen;

            // Export keeps a copy of the 3D model as is and uses the unconverted input as its only
            // drawing. MaakAfbeeldSnedes then copies its sections without conversion.
            if (verzoek.GeometrieType == GeometrieType.Export)
            {
                afbeeldGeometrie.Model3D.AddRange(geom.Model3D.Copy() as DhGe3DModel);
                tekeningen = new[] { Tuple.Create("Volgorde aangepast", geom) }.ToList();
            }
            else
            {
                // The flag is set before GeefAfbeeldModel runs; the normal branch switches it off
                // again afterwards.
                DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;
                // Verwijder de aanklikpunten
                geom = geom.Copy() as DhGeGeometrie;
                foreach (var signatuurpunt in geom.Model3D.OfType<DhGeAanklikPunt>().ToList())
                {
                    geom.Model3D.Remove(signatuurpunt);
                }

                // The match is an exact, case-sensitive comparison with the angle-of-view name.
                bool isPerimetersInvalshoek = verzoek.Invalshoek == "3D Perimeters";

                // Solid geometry is converted to 2.5D, elements are not grouped, and 2D elements
                // are kept.
                afbeeldGeometrie.Model3D = DhGe3DModelBewerkingen.GeefAfbeeldModel(geom.Model3D, SolidGeometrieIn2D5: true, ElementenGroeperen: false, Behoud2DElementen: true) as DhGe3DModel;
                if (isPerimetersInvalshoek)
                {
                    // For perimeters only extrusions are kept, and the method returns at once. CAD
                    // codes, sections, simplification and visibility filtering are all skipped.
                    BehoudAlleenExtrusies(perimeterModel: afbeeldGeometrie.Model3D);
                    return afbeeldGeometrie;
                }
                else
                {
                    DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = false;
                    // Uittrekstaat geometry skips MaakElementenOnafhankelijk; every other type
                    // gets independent elements here.
                    if (verzoek.GeometrieType != GeometrieType.Uittrekstaat) 
                    {
                        afbeeldGeometrie.Model3D.MaakElementenOnafhankelijk();
                    }
                    // Each removal helper first takes a list snapshot of the matches and then
                    // removes them by ObjectId, so Model3D is not changed while it is being
                    // enumerated.
                    VerwijderPlatteElementenBehalveBloemenEnPlanten(afbeeldGeometrie: afbeeldGeometrie);
                    VerwijderExtrusiesZonderHoogte(afbeeldGeometrie: afbeeldGeometrie);
                    VerwijderControlePunten(afbeeldGeometrie: afbeeldGeometrie);
                    GeometrieLabelaar.NeemLabelsOver(oorspronkelijkeGeometrie: geom, afbeeldGeometrie: afbeeldGeometrie);
                    // Drawings are made from the cleaned copy; only the one named "Volgorde
                    // aangepast" is used for sections.
                    tekeningen = MaakTekeningen(geom: geom, tekeningNaam: verzoek.TekeningNaam, relatieVoorFoutmelding: verzoek.Relatie);
                }
            }

            // Records the CAD codes of the input's placements as a parameter, even though the
            // converted model may no longer contain those placements.
            HoudGebruikteCadCodesBij(geom, afbeeldGeometrie);

            MaakAfbeeldSnedes(verzoek.GeometrieType, verzoek.WoningInstantie.Definitie.StandaardLettertype, tekeningen, afbeeldGeometrie, verzoek.Invalshoek);

            // The simplifier returns a new geometry, and the visibility filter below runs on that
            // result.
            afbeeldGeometrie = SessieManager.Versimpelaar.VersimpelGeometrie(afbeeldGeometrie, verzoek.Invalshoek, true);

            // Verborgen elementen mogen niet getekend worden
            foreach (var sneedOfModel in afbeeldGeometrie.Snedes.Cast<DhGeElementen>().Append(afbeeldGeometrie.Model3D))
            {
                // A snapshot is iterated because elements are removed from the same collection;
                // each element's visibility is judged against the section or model that holds it.
                foreach (var element in sneedOfModel.ToList())
                {
                    if (!element.IsZichtbaar(sneedOfModel, false))
                    {
                        sneedOfModel.Remove(element);
                    }
                }
            }
            return afbeeldGeometrie;
        }

        /// <summary>
        /// Keeps only DhGe3DExtrusie elements and removes everything else from the perimeter model
        /// in place.
        /// </summary>
        private static void BehoudAlleenExtrusies(DhGe3DModel perimeterModel)
        {
            foreach (var element in perimeterModel.ToList())
            {
                if (!(element is DhGe3DExtrusie))
                {
                    perimeterModel.Remove(element);
                }
            }
        }

        private static void VerwijderPlatteElementenBehalveBloemenEnPlanten(DhGeGeometrie afbeeldGeometrie)
        {
            // Verwijder alle niet-massieve elementen behalve een paar specifieke objecten
            var teVerwijderenPlatteElementen = afbeeldGeometrie.Model3D.Where(elem => !(elem is DhGeMassiefElement) &&
                                                                                      !elem.Laag.Naam.Contains("82.StandaardSpecifiek") &&
                                                                                      !elem.Laag.Naam.Contains("90.StandaardSpecifiek")).ToList();
            foreach (var element in teVerwijderenPlatteElementen)
            {
                afbeeldGeometrie.Model3D.Remove(element.ObjectId);
            }
        }

        private static void VerwijderExtrusiesZonderHoogte(DhGeGeometrie afbeeldGeometrie)
        {
            // Verwijder extrusies zonder hoogte uit de afbeeldgeometrie
            var extrusiesZonderHoogte = afbeeldGeometrie.Model3D.OfType<DhGeMassiefElement>().Where((elem) => elem.Vorm is DhGePrimitivesCollection &&
                                                                                                              (elem.Vorm as DhGePrimitivesCollection).Count == 1 &&
                                                                                                              (elem.Vorm as DhGePrimitivesCollection)[0] is DhGeExtrudedPolygon &&
                                                                                                              ((elem.Vorm as DhGePrimitivesCollection)[0] as DhGeExtrudedPolygon).ExtrusionLength < DhGePunt.PuntTolerantie).ToList();
            foreach (var element in extrusiesZonderHoogte)
            {
                afbeeldGeometrie.Model3D.Remove(element.ObjectId);
            }
        }

        private static void VerwijderControlePunten(DhGeGeometrie afbeeldGeometrie)
        {
            // Verwijder 3D Ctrlpunten
            var ctrlpunten = afbeeldGeometrie.Model3D.OfType<DhGeControlePunt>().ToList();
            foreach (var ctrlpunt in ctrlpunten)
            {
                afbeeldGeometrie.Model3D.Remove(ctrlpunt.ObjectId);
            }
        }

        private static List<Tuple<string, DhGeGeometrie>> MaakTekeningen(DhGeGeometrie geom, string tekeningNaam, string relatieVoorFoutmelding)
        {
            try
            {
                if (tekeningNaam == null)
                {
                    // Without a drawing name, every drawing is generated, the reordered copy included. Only the
                    // "Volgorde aangepast" drawing is used afterwards.
                    return TekeningGenerator.MaakAlleTekeningen(geom, Array.Empty<TekeningGegevens>(), inclusiefSnedes: true);
                }
                else
                {
                    // With a name, only that drawing is made; if it is not "Volgorde aangepast",
                    // MaakAfbeeldSnedes finds nothing to add.
                    return TekeningGenerator.MaakTekening(geom, tekeningNaam, Array.Empty<TekeningGegevens>());
                }
            }
            catch (DhException ex)
            {
                // Drawing errors are rethrown as a new DhException whose message is prefixed with
                // the relation name and .dhg.
                throw new DhException($"{relatieVoorFoutmelding}.dhg : {ex.Message}");
            }
        }

        private static void HoudGebruikteCadCodesBij(DhGeGeometrie geom, DhGeGeometrie afbeeldGeometrie)
        {
            // Placements in model definitions come first, then those in Model3D; duplicates are
            // dropped keeping first order, so codes A, B, A give "A;B". With no placements the
            // value is an empty string.
            var cadCodes = geom.ModelDefinities.SelectMany((definitie) => definitie.Elementen.OfType<DhGeModelPlaatsing>())
                               .Concat(geom.Model3D.OfType<DhGeModelPlaatsing>()).ToList().Select((plaatsing) => plaatsing.Code).Distinct().ToList();
            afbeeldGeometrie.Parameters.Add(new DhGeParameter("Gebruikte CADcodes", eItemWaardeType.DhString, string.Join(";", cadCodes)));
        }

        private void MaakAfbeeldSnedes(GeometrieType geometrieType, string standaardLettertype, List<Tuple<string, DhGeGeometrie>> tekeningen, DhGeGeometrie afbeeldGeometrie, string invalshoekNaam)
        {
            // We maken alleen de hoofdtekening
            var hoofdTekening = tekeningen.FirstOrDefault((kv) => kv.Item1 == "Volgorde aangepast");
            // If no drawing has the name "Volgorde aangepast", no sections are added at all.
            if (hoofdTekening != null)
            {
                foreach (var snede in hoofdTekening.Item2.Snedes)
                {
                    if (geometrieType == GeometrieType.Export)
                    {
                        afbeeldGeometrie.Snedes.Add(snede.Copy() as DhGe2DModel);
                    }
                    else
                    {
                        // Non-export sections are converted one by one and get the default font
                        // and the layer colours of the current angle of view.
                        var afbeeldSnede = MaakAfbeeldSnede(standaardLettertype, snede, afbeeldGeometrie, invalshoekNaam);
                        afbeeldGeometrie.Snedes.Add(afbeeldSnede);
                    }
                }
            }
        }

        private DhGe2DModel MaakAfbeeldSnede(string standaardLettertype, DhGe2DModel snede, DhGeGeometrie afbeeldGeometrie, string invalshoekNaam)
        {
            // As in MaakAfbeeldGeometrie, the static flag is on only around GeefAfbeeldModel.
            DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;
            var afbeeldSnede = snede.GeefAfbeeldModel() as DhGe2DModel;
            DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = false;
            afbeeldSnede.MaakElementenOnafhankelijk();
            // The section name and plane are copied onto the converted model by hand.
            afbeeldSnede.SnedeNaam = snede.SnedeNaam;
            afbeeldSnede.SnedeVlak = snede.SnedeVlak;

            // A null default font leaves all font names as they are.
            if (standaardLettertype != null)
            {
                GebruikStandaardLettertype(standaardLettertype, afbeeldSnede);
            }

            VerwijderReferentiepuntenEnTekenhulpen(afbeeldSnede);

            // Recolouring comes last, so it sees only the elements that remain after reference
            // points and drawing aids are removed.
            PasInvalshoekKleurenToe(afbeeldSnede, afbeeldGeometrie, invalshoekNaam);
            return afbeeldSnede;
        }

        private void PasInvalshoekKleurenToe(DhGe2DModel afbeeldSnede, DhGeGeometrie afbeeldGeometrie, string invalshoekNaam)
        {
            // The angle of view is found by exact name in the simplifier's list, and all of its
            // layers are walked in order.
            List<InvalshoekLaag> alleLagen = SessieManager.Versimpelaar.Invalshoeken.FirstOrDefault((i) => i.Naam.Equals(invalshoekNaam)).Definitie.Lagen;

            foreach (InvalshoekLaag laag in alleLagen)
            {
                // Each layer's number is turned into the layer name that element layers are
                // matched against.
                string naam = InvalshoekParser.DhGeometrieLaagNaam(laag.Nummer);

                if (laag.LijnKleur.HasValue)
                {
                    // Lines and faces are recoloured through copied style objects, one after the
                    // other. A 2D element on a layer with both colours first moves to a copy with
                    // the line colour, then to a copy of that copy with the face colour added, so
                    // both changes stay.
                    HerkleurLijnen(naam, afbeeldSnede, afbeeldGeometrie, laag.LijnKleur.Value);
                }

                if (laag.VlakKleur.HasValue)
                {
                    HerkleurVlakken(naam, afbeeldSnede, afbeeldGeometrie, laag.VlakKleur.Value);
                }

                if (laag.TekstKleur.HasValue)
                {
                    HerkleurTeksten(naam, afbeeldSnede, afbeeldGeometrie, laag.TekstKleur.Value);
                }
            }
        }

        private void HerkleurLijnen(string laagNaam, DhGe2DModel afbeeldSnede, DhGeGeometrie afbeeldGeometrie, Color kleur)
        {
            var mapping = new Dictionary<Guid, Guid>();
            foreach (var element in afbeeldSnede)
            {
                if ((element is DhGe0DElement) || (element is DhGe1DElement) || (element is DhGe2DElement))
                {
                    // Matches the layer itself and its dot-separated sublayers: for name A, layers
                    // A and A.B match but AB does not.
                    if (element.Laag.Naam == laagNaam || element.Laag.Naam.StartsWith(laagNaam + "."))
                    {
                        // Line colour is set on the style's line styles and also on the line
                        // styles inside hatched face styles.
                        HerkleurElement(element, afbeeldGeometrie, mapping, (tekenStijl) =>
                        {
                            foreach (var lijnStijl in tekenStijl.LijnStijl)
                            {
                                lijnStijl.Kleur = kleur;
                            }
                            foreach (var lijnStijlVanVlakArcering in tekenStijl.VlakStijl.OfType<DhGeVlakArcering>().SelectMany(arcering => arcering.LijnStijl))
                            {
                                lijnStijlVanVlakArcering.Kleur = kleur;                                
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The original style stays unchanged for elements outside the layer; matching elements are
        /// pointed at a recoloured copy. The mapping is kept per call of HerkleurLijnen or
        /// HerkleurVlakken, so every element sharing a style on that layer gets the same single
        /// copy.
        /// </summary>
        private static void HerkleurElement(DhGeElement element, DhGeGeometrie afbeeldGeometrie, Dictionary<Guid, Guid> mapping, Action<DhGeTekenStijl> herkleurTekenStijl)
        {
            var nieuwObjectId = element.StijlObjectId;
            if (mapping.ContainsKey(element.StijlObjectId))
            {
                // In een snede komen meerdere element hetzelfde stijlobject
                nieuwObjectId = mapping[element.StijlObjectId];
            }
            else
            {
                // The style is looked up in the output's display definitions, which were filled
                // from the input in MaakAfbeeldGeometrie. It is copied and given a new ObjectId,
                // so it can be added next to the original.
                var nieuweTekenStijl = (afbeeldGeometrie.AfbeeldDefinities[element.StijlObjectId] as DhGeTekenStijl).Copy() as DhGeTekenStijl;
                nieuweTekenStijl.ObjectId = Guid.NewGuid();
                herkleurTekenStijl(nieuweTekenStijl);
                afbeeldGeometrie.AfbeeldDefinities.Add(nieuweTekenStijl);
                mapping.Add(element.StijlObjectId, nieuweTekenStijl.ObjectId);
                nieuwObjectId = nieuweTekenStijl.ObjectId;
            }
            element.StijlObjectId = nieuwObjectId;
        }

        private void HerkleurVlakken(string laagNaam, DhGe2DModel afbeeldSnede, DhGeGeometrie afbeeldGeometrie, Color kleur)
        {
            var mapping = new Dictionary<Guid, Guid>();
            foreach (var element in afbeeldSnede)
            {
                // Only 2D elements have faces; only their solid face styles are recoloured, and
                // hatching is left to HerkleurLijnen.
                if (element is DhGe2DElement)
                {
                    if (element.Laag.Naam == laagNaam || element.Laag.Naam.StartsWith(laagNaam + "."))
                    {
                        HerkleurElement(element, afbeeldGeometrie, mapping, (tekenStijl) =>
                        {
                            foreach (DhGeVlakMassief vlakMassief in tekenStijl.VlakStijl.OfType<DhGeVlakMassief>())
                            {
                                vlakMassief.Kleur = kleur;
                            }
                        });
                    }
                }
            }
        }

        private void HerkleurTeksten(string laagNaam, DhGe2DModel afbeeldSnede, DhGeGeometrie afbeeldGeometrie, Color kleur)
        {
            foreach (var tekst in afbeeldSnede.OfType<DhGeTekstElement>())
            {
                if (tekst.Laag.Naam == laagNaam || tekst.Laag.Naam.StartsWith(laagNaam + "."))
                {
                    // Unlike lines and faces, text colour is set directly on the element's own
                    // TekstStijl, with no copied style object or mapping.
                    tekst.TekstStijl.Kleur = kleur;
                }
            }
        }

        /// <summary>
        /// Only fonts named exactly "standaard" are replaced, both in text elements and in
        /// dimension elements.
        /// </summary>
        private static void GebruikStandaardLettertype(string standaardLettertype, DhGe2DModel afbeeldSnede)
        {
            foreach (var tekst in afbeeldSnede.OfType<DhGeTekstElement>())
            {
                if (tekst.TekstStijl.FontNaam == "standaard")
                {
                    tekst.TekstStijl.FontNaam = standaardLettertype;
                }
            }
            foreach (var maat in afbeeldSnede.OfType<DhGeMaatElement>())
            {
                if (maat.TekstStijl.FontNaam == "standaard")
                {
                    maat.TekstStijl.FontNaam = standaardLettertype;
                }
            }
        }

        private static void VerwijderReferentiepuntenEnTekenhulpen(DhGe2DModel afbeeldSnede)
        {
            // Verwijder referentiepunten
            foreach (var element in afbeeldSnede.ToList())
            {
                // Elements shown as a drawing aid and reference points are removed by ObjectId
                // while a snapshot is iterated.
                if (element.WeergaveStatus == WeergaveStatusType.Tekenhulp || element is DhGeReferentiePunt)
                {
                    afbeeldSnede.Remove(element.ObjectId);
                }
            }
        }
    }
}
