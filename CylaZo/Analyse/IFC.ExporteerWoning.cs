/*
 * Exports the loaded dwelling to an IFC document. It adds a site and a building, then walks each
 * storey node of a BIM bill of quantities in floor order and turns each displayed placement into
 * an IFC product. A product comes either from MaakIFCElement or from the placement's instance
 * data, and gets geometry, an NL-SfB reference layer, material layers, type relations and common
 * properties. Per storey, dictionaries collect wall polygons, frame boxes and global
 * transformations. After the elements, holes become IfcOpeningElements voided into their wall and
 * filled by overlapping frames, and space boundaries are added. The static segmentation precision
 * is changed for the export and restored afterwards, and the grid letter is threaded through every
 * storey and returned.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using Common.Logging;
using TelroRix;
using System.IO;
using LorsaLin;
using PelveNor;

namespace CylaZo.Analyse
{
    public partial class IFC
    {
        /// <summary>
        /// Returns the grid (stramien) letter that follows the last one used, so a caller can
        /// continue the lettering in another export. Without latLongCoordinaten the site gets
        /// zero-degree latitude and longitude. The transformation woningTransformatie is applied to
        /// every element, hole and frame before it is written.
        /// </summary>
        public char ExporteerWoning(DhIfcDocument doc, DhGeTransformatie woningTransformatie, string kavelNaam, string adres, string postcode, string stad, DhIfcLatLong latLongCoordinaten = null,
            string land = "Nederland", bool toonOorsprong = true, char stramienStart = 'A')
        {
            // Start time for the total duration that is printed after all storeys.
            var start = DateTime.Now;

            // Zorg dat de woning geheel is geinitieerd
            LaadWoningGeometrie();

            // Zorg dat we met geen enkel object rekening houden bij het genereren
            mIfcGeom = null;

            // The same text style value is passed to every ZetGeometrie call in this method,
            // including the calls for openings.
            var textStyle = 2;

            // The current precision is kept so it can be put back after the last storey.
            var oldPrecisie = DhGeRDFEngineConcept.SegmentatiePrecisie;
            DhGeRDFEngineConcept.SegmentatiePrecisie = 1; // Voorkomt 'dirty fix'-knikken in IFC's doordat lijnen in 'perspectiefvlak' gelegd worden.

            // A null argument is replaced by two zero angle measures, so VoegKavelToe always
            // receives a latitude and a longitude.
            var latLong = latLongCoordinaten ?? new DhIfcLatLong(new DhIfcCompoundPlaneAngleMeasure(0, 0, 0, 0), new DhIfcCompoundPlaneAngleMeasure(0, 0, 0, 0));
            // The site is created once and the building is attached to it. Every storey created
            // later hangs off gebouwIds.
            var kavel = doc.VoegKavelToe(kavelNaam, latLong.Latitude, latLong.Longitude, 0);
            // The address serves as the building name and as its single address line.
            var gebouwIds = doc.VoegGebouwToe(adres, new[] { adres }, postcode, stad, land, kavel);

            // This geometry gets the dwelling's display and model definitions merged into it and
            // is handed to MaakIFCElement for every element.
            var geom = new DhGeGeometrie();
            geom.AfbeeldDefinities.Merge(WoningGeometrie.AfbeeldDefinities);
            geom.ModelDefinities.Merge(WoningGeometrie.ModelDefinities);
            // The BIM bill of quantities is built from the IFC report of the current dwelling and
            // session. Its nodes drive the whole export.
            var uitTrekStaat = Uittrekstaat.MaakBIM(MaakIfcRapport(mWoning, mSessie, mSessieManager), mWoning, mSessie, mSessieManager);

            // Only nodes of type "Bouwlaag" are storeys. Ordering by their floor index makes
            // storeys and grid letters come out bottom-up, for example 0, 1, 2.
            var onderdelenOpBouwlagen = uitTrekStaat.Nodes.Where(node => node.Type == "Bouwlaag").OrderBy(node => node["Bouwlaag"]).ToList();

            // Collects the WUID strings of every element that carries an instance. Nodes without
            // an instance are dropped here.
            var instanties = onderdelenOpBouwlagen
                .SelectMany(NodesOpBouwlaag)
                .Select(node => node["InstantieWaarde"] as DhInstantie)
                .Where(instantie => instantie != null)
                .Select(instantie => instantie.WriteWuidString())
                .ToList();
            // Collects the placement WUIDs of the same elements and drops placements that have
            // none.
            var wuids = onderdelenOpBouwlagen
                .SelectMany(NodesOpBouwlaag)
                .Select(node => node["Plaatsing"] as DhGeModelPlaatsing)
                .Select(plaatsing => plaatsing.GeefWUID())
                .Where(wuid => wuid != null)
                .ToList();
            // Both WUID lists go into one shortening pass. The resulting mapping is passed to
            // every VoegDhInstantieToe and ZetDhInstantieEigenschappen call, so instances and
            // placements share one set of short identifiers.
            var wuidMapping = DhWuidShortener.ShortenWuids(instanties.Concat(wuids));

            // Starts at stramienStart. MaakIFCElement and VoegStramienenToe advance it by ref, so
            // each storey continues where the previous one stopped.
            char stramien = stramienStart;
            // Loop over de verdiepingen
            foreach (var verdieping in onderdelenOpBouwlagen)
            {
                // Start time of this storey, printed with the storey's element count when the
                // storey is done.
                var verdiepingStart = DateTime.Now;
                // The node stores its floor index boxed, and the cast needs a boxed int there.
                var bouwlaagNummer = (int)verdieping["Bouwlaag"];
                // Maps each door or window product to its global bounding box, local solids and
                // storey-relative transformation. Holes later look up frames here, and any entry
                // without a placement is placed relative to the storey at the end.
                var kozijnGedaanMap = new Dictionary<DhIfcProductIds, KozijnInfo>();
                // Floors without a matching definition get null here. They then get the name
                // "Bouwlaag n" and the default floor height.
                var gedefinieerdeBouwlaag = mWoning.Definitie.BouwlaagDefinities.Bouwlagen.FirstOrDefault(
                    laag => laag.Index == bouwlaagNummer);
                // Default top-of-floor height is the floor index times 2900. For example, floor 2
                // gives 5800 and floor 0 gives 0.
                double bovenkantVloer = bouwlaagNummer * 2900;
                // The default is overridden only when the definition has a non-empty
                // BovenkantVloer expression, which is evaluated against the current dwelling.
                if (!String.IsNullOrEmpty(gedefinieerdeBouwlaag?.BovenkantVloer))
                {
                    bovenkantVloer = gedefinieerdeBouwlaag.Eval(mWoning).BovenkantVloer;
                }

                // Wraps the storey creation. Each later GetValue call supplies the storey's Id and
                // PlacementId to products, geometry, openings and leftover frames.
                var verdiepingProp = new Deferred<DhIfcProductIds>(
                    () => doc.VoegBouwlaagToe(gedefinieerdeBouwlaag == null ? "Bouwlaag " + bouwlaagNummer : gedefinieerdeBouwlaag.Naam, bovenkantVloer, gebouwIds));

                // The same node selection is used for the WUID lists, the knot solver and the
                // element loop.
                List<BIMNode> elementen = NodesOpBouwlaag(verdieping);

                DhGeGeometrie transGeom;
                List<DhGeKnoopOplosser.ElementMetIndex> bewerkteElementen;
                // Produces transGeom, whose holes are processed after the element loop, and
                // bewerkteElementen, whose indices key plaatsingsIfcObjecten and the wall-per-hole
                // result.
                LosKnopenOp(elementen, out transGeom, out bewerkteElementen);

                // Keyed by an element index from bewerkteElementen. Each value holds the product
                // ids, the reference layer string and the face polygons. Holes use the ids and
                // layer, and space boundaries match against the polygons.
                var plaatsingsIfcObjecten = new Dictionary<int, Tuple<DhIfcProductIds, string, List<DhGePolygoon>>>();

                // Passed only to MaakIFCElement. Each entry pairs a product with a transformation
                // and polygons that become space boundaries after the holes are done.
                var muurVlakken = new Dictionary<DhIfcProductIds, Tuple<DhGeTransformatie, List<DhGePolygoon>>>();
                // Global transformation with height per product. It is used to express openings
                // relative to their wall and frames relative to their opening.
                var doorVlakken = new Dictionary<DhIfcProductIds, DhGeTransformatie>();

                // One mapper per storey turns an NL-SfB code, an IFC class name and a description
                // into the reference layer string.
                var nlSfBMapper = new NLSfBAssigner();
                var doneThisRun = new HashSet<string>();

                // Progress goes to the console: a dot per ten elements and the storey time at the
                // end.
                Console.Write($"Bezig met IFC-export van bouwlaag {bouwlaagNummer}: {elementen.Count} elementen");
                // Starts at -1 so that the first element counts as 0. The first dot is printed at
                // teller 10, which is the eleventh element.
                int teller = -1;
                foreach (var node in elementen)
                {
                    teller++;
                    if (teller % 10 == 0 && teller > 0)
                    {

                        Console.Write(".");
                    }

                    // Every node in elementen is expected to carry a DhGeModelPlaatsing under
                    // "Plaatsing". The skip test below dereferences it without a null check.
                    var plaatsing = node["Plaatsing"] as DhGeModelPlaatsing;
                    
                    // Sla elementen over die niet in 3D worden afgebeeld, tenzij ze op een EA-laag liggen
                    if ((!plaatsing.AfbeeldenIn3D || HeeftGeenHoogte(plaatsing) || (plaatsing.IsWuidPlaatsing() && plaatsing.Code[1] == 'z')) && !plaatsing.Laag.Naam.Contains("EA"))
                        continue;

                    // Remains null when no product is created, and then the common property set at
                    // the end of the loop is skipped.
                    DhIfcProductIds id = null;
                    var name = "";

                    // The node's layer is the element's NL-SfB code. It drives the reference
                    // layer, the proxy type choice and the covering type.
                    var allowedNLSfB = node["Laag"] as string;
                    // Codes starting with "49" are rewritten to start with "48". For example,
                    // "49.12" becomes "48.12". The regex is anchored at the start, so only the
                    // prefix changes.
                    if (allowedNLSfB.StartsWith("49"))
                        allowedNLSfB = Regex.Replace(allowedNLSfB, "^49", "48");

                    DhGeTransformatie offsetTransformatie, transformatieMetHoogte;
                    try
                    {
                        // Later steps of this element read mIfcGeom after this call. If
                        // initialisation throws, the element is logged and skipped before anything
                        // is written for it.
                        transformatieMetHoogte = InitieerIfcGeometrie(plaatsing);
                    }
                    catch (Exception ex)
                    {
                        teller++;
                        m_Logger.ErrorFormat("Fout bij initieren IFC van element", ex);
                        continue;
                    }
                    // The element's own transformation is combined with the dwelling
                    // transformation. This global form is what doorVlakken stores.
                    transformatieMetHoogte *= woningTransformatie;
                    // The same placement is then shifted down by the top of the floor, so products
                    // are placed relative to their storey. An element at global height 5800 on a
                    // floor whose top is 5800 ends up at local height 0.
                    offsetTransformatie = transformatieMetHoogte * new DhGeTransformatie(new DhGePunt(0, 0, -bovenkantVloer));

                    // Walls and slabs later test this definition for a linear or flat type to
                    // choose their material layers.
                    DhGeElementen definitie = plaatsing.ZoekModelDefinitie() as DhGeElementen;
                    // Picks the first info mapping whose source is "Omschrijving". Its Doel feeds
                    // the reference layer lookup and the instance NL-SfB code, and it stays null
                    // when the definition has no info.
                    var omschrijving = (definitie.Info == null)? null : definitie.Info.Cast<DhStringMapping>().FirstOrDefault(mapping => mapping.Bron == "Omschrijving");

                    var instantie = node["InstantieWaarde"] as DhInstantie;

                    // The two branches differ in where the IFC class comes from. Without an
                    // instance, MaakIFCElement decides the class and creates the product itself.
                    // With an instance, the class is read from its IfcClass item.
                    if (node["InstantieWaarde"] == null)
                    {
                        // Deze elementen bevatten geen instantie, dus gebruik de plaatsing-wuid en bepaal het IfcClass
                        name = MaakIFCElement(plaatsing, null, omschrijving, bouwlaagNummer, gedefinieerdeBouwlaag, offsetTransformatie, verdiepingProp, plaatsingsIfcObjecten, bewerkteElementen, kozijnGedaanMap, muurVlakken, doneThisRun, bovenkantVloer, woningTransformatie, stramienStart, ref stramien, toonOorsprong, doc, allowedNLSfB, nlSfBMapper, geom, elementen, out id);

                        if (name == null)
                        {
                            continue;
                        }
                        else if (id != null)
                        {
                            // Maak een kopie van het afbeeldmodel waarin ieder element onafhankelijk is
                            var copyWoning = DhGeometrieBewerkingen.DhGe3DModelBewerkingen.GeefAfbeeldModel(mIfcGeom.Model3D, true, true, true) as DhGe3DModel;
                            copyWoning.MaakElementenOnafhankelijk();

                            var nieuweGeometrie = new DhGeGeometrie();
                            // Materialises the copy for the element's building part. The merge
                            // below makes the resulting display definitions available in mIfcGeom.
                            mSessie.Materialisatie.MaterialiseerGeometrie(mWoning, copyWoning, nieuweGeometrie, (node.Properties["Gebouwdeel"] as BlokDefinitie.Gebouwdeel).Id, WoningGeometrie.AfbeeldDefinities, WoningGeometrie.ModelDefinities);
                            mIfcGeom.AfbeeldDefinities.Merge(nieuweGeometrie.AfbeeldDefinities);

                            // Doors & Windows get their reference information
                            if (name.Equals("IfcDoor", StringComparison.InvariantCultureIgnoreCase) || name.Equals("IfcWindow", StringComparison.InvariantCultureIgnoreCase) ||
                                name.Equals("IfcWall", StringComparison.InvariantCultureIgnoreCase) || name.Equals("IfcWallStandardCase", StringComparison.InvariantCultureIgnoreCase) ||
                                name.Equals("IfcCovering", StringComparison.InvariantCultureIgnoreCase) || name.Equals("IfcBeam", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Only these classes get a global transformation recorded.
                                // Openings and frames later look up their wall or frame in
                                // doorVlakken.
                                doorVlakken.Add(id, transformatieMetHoogte);
                            }

                            // If it is a space, we only want the areas to be visible in the IFC
                            if (name.Equals("IfcSpace", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Iterates over a list snapshot so that removing non-solid
                                // elements does not change the collection being enumerated.
                                foreach (var element in copyWoning.ToList())
                                {
                                    if (element as DhGeMassiefElement == null)
                                    {
                                        copyWoning.Remove(element);
                                    }
                                }
                            }

                            // Line shaped objects get an axis in the IFC file
                            DhGeLijnSegment axis = null;
                            // Only linear placements get an axis. For all other elements, null is
                            // passed as the axis to ZetGeometrie.
                            if (plaatsing as DhGe2DLijnvormigePlaatsing != null)
                            {
                                // Only the first segment of the global polyline is used. Its end
                                // points are brought back into the element's local frame with the
                                // inverse transformation.
                                var lineSegment = (plaatsing as DhGe2DLijnvormigePlaatsing).GlobalePolylijn.Segmenten.First();
                                axis = new DhGeLijnSegment(lineSegment.BeginPunt * transformatieMetHoogte.Inverteer(), lineSegment.EindPunt * transformatieMetHoogte.Inverteer());

                                // Takes the thick layers ordered by their start offset. The
                                // smallest VanOffset becomes the axis shift, and it is 0 when no
                                // layer has a thickness.
                                var col = (definitie as DhGe2DLijnvormigeDefinitie).OfType<DhGe2DOffsetPlaatsing>().Where(laag => laag.HeeftDikte()).OrderBy(laag => laag.VanOffset).ToList();
                                var offset = col.Any() ? col.First().VanOffset : 0;
                                // Points to one side of the axis. For an axis along +X, X × Z is
                                // −Y, and after negation the direction is +Y, so an offset of 100
                                // moves the axis 100 in +Y.
                                var dir = -axis.GeefStartRichting().UitProduct(DhGeRichting.ZAs()).Genormaliseerd();
                                axis = new DhGeLijnSegment(axis.BeginPunt + dir * offset, axis.EindPunt + dir * offset);

                                if (name.Equals("IfcWall", StringComparison.InvariantCultureIgnoreCase) || name.Equals("IfcWallStandardCase", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // Looks up this wall in the knot solver output by reference
                                    // equality. Its index is the key of the wall's entry in
                                    // plaatsingsIfcObjecten.
                                    var kozijn = bewerkteElementen.FirstOrDefault(kv => kv.Element == plaatsing);
                                    if (kozijn != null)
                                    {
                                        var kozijnHeightInfo = kozijn.Element.HoogteInfo;
                                        // Without height info the element height falls back to 0;
                                        // such a wall is then skipped by the next condition.
                                        var kozijnAxisPoint = new DhGePunt(0, 0, kozijnHeightInfo?.ElementHoogte ?? 0);

                                        // Only an existing entry is rewritten. It keeps its ids
                                        // and layer, and its polygons are replaced by one vertical
                                        // rectangle over the axis. For an axis from (0,0,0) to
                                        // (4000,0,0) with height 2600, the corners are at z 0 and
                                        // z 2600.
                                        if (plaatsingsIfcObjecten.ContainsKey(kozijn.Index) && kozijnHeightInfo != null)
                                        {
                                            plaatsingsIfcObjecten[kozijn.Index] = Tuple.Create(
                                                plaatsingsIfcObjecten[kozijn.Index].Item1,
                                                plaatsingsIfcObjecten[kozijn.Index].Item2,
                                                new List<DhGePolygoon>
                                                {new DhGePolygoon(new[] { axis.BeginPunt, axis.EindPunt, axis.EindPunt + kozijnAxisPoint, axis.BeginPunt + kozijnAxisPoint })});
                                        }
                                    }
                                }
                            }

                            // If the mapper finds no layer, the raw NL-SfB code is used as the
                            // reference string.
                            var referentieArray = nlSfBMapper.GeefLaag(allowedNLSfB, name, omschrijving == null ? "" : omschrijving.Doel) ?? allowedNLSfB;

                            // The IfcSpace flag and the final flag, which is false only for doors
                            // and windows, are both derived from the class name returned by
                            // MaakIFCElement.
                            doc.ZetGeometrie(id.Id, copyWoning, referentieArray, textStyle, verdiepingProp.GetValue().Id, axis, name.Equals("IfcSpace", StringComparison.InvariantCultureIgnoreCase), !name.Equals("IfcDoor", StringComparison.InvariantCultureIgnoreCase) && !name.Equals("IfcWindow", StringComparison.InvariantCultureIgnoreCase));
                        }
                    }
                    else
                    {
                        // Dit onderdeel bevat wel een instantie, gebruik de naam daarvan en probeer een IfcClass te vinden
                        // Default waarde is onze beste vangst voor nu
                        var prop = instantie.Items["IfcClass"];
                        // An instance without an IfcClass item keeps an empty name. No product is
                        // created for it, and the type-specific steps find no matching class.
                        if (prop != null)
                        {
                            name = (prop.Waarde as string);
                            if (string.IsNullOrEmpty(name))
                            {
                                // A stored value that is null or empty falls back to the item's
                                // default, and then to an empty string.
                                name = prop.DefaultWaarde as string ?? "";
                            }
                        }
                        var wuid = plaatsing.GeefWUID();
                        // The name comes from the WUID cache for this placement and instance. It
                        // is passed to MaakIFCElement only for proxies.
                        var productName = InstantieVanWuidCache.GeefNaam(plaatsing.GeefWUID(), instantie);

                        // Both spellings of the property are tried, lowercase first, and the first
                        // non-null value is used.
                        var merk = (InstantieVanWuidCache.GeefEigenschap("merk", wuid, instantie) ??
                                    InstantieVanWuidCache.GeefEigenschap("Merk", wuid, instantie)) as string;
                        var serie = (InstantieVanWuidCache.GeefEigenschap("serie", wuid, instantie) ??
                                     InstantieVanWuidCache.GeefEigenschap("Serie", wuid, instantie)) as string;
                        // The comparison ignores case and tolerates a null merk. For example, merk
                        // "abstract" with serie "S1" turns a product named "Kozijn" into "Kozijn
                        // S1".
                        if ("Abstract".Equals(merk, StringComparison.InvariantCultureIgnoreCase) && !String.IsNullOrEmpty(serie))
                        {
                            productName = $"{productName} {serie}";
                        }

                        // Passed to ZetDhInstantieEigenschappen for proxies and to
                        // VoegDhInstantieToe for the other classes. It stays null when no rule
                        // matches.
                        String predifinedType = null;
                        // If the ifcclass is a proxy, derive a more specific type from the NLSfB code
                        if (name.Equals("IfcBuildingElementProxy", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Constructions (21, 22, 28) become a standard case wall when they have a height
                            if (allowedNLSfB.StartsWith("21") || allowedNLSfB.StartsWith("22") || allowedNLSfB.StartsWith("28"))
                            {
                                // Check if this wall is standard case, if so, assign it with this predefinedType
                                if (plaatsing is DhGe2DLijnvormigePlaatsing &&
                                    plaatsing.HoogteInfo?.ElementHoogte > DhGePunt.PuntTolerantie)
                                {
                                    // Requires a linear placement whose height exceeds the point
                                    // tolerance. A missing height makes the comparison false.
                                    predifinedType = "IfcWallStandardCase";
                                }
                            }
                            else if (allowedNLSfB.StartsWith("23"))
                            {
                                // NL-SfB 23 maps to a slab.
                                predifinedType = "IfcSlab";
                            }
                            else if (allowedNLSfB.StartsWith("27"))
                            {
                                // NL-SfB 27 maps to a roof.
                                predifinedType = "IfcRoof";
                            }
                            else if (allowedNLSfB.StartsWith("43") || allowedNLSfB.StartsWith("45") || allowedNLSfB.StartsWith("49"))
                            {
                                // NL-SfB 43, 45 and 49 map to a covering.
                                predifinedType = "IfcCovering";
                            }
                        }
                        else if (name.Equals("IfcWindow", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Check whether we have a window or a door so we can create the right type.
                            var modelMetPlaatsing = new DhGe3DModel
                            {
                                Parent = plaatsing.Parent.Parent
                            };
                            // The copy is placed in a throwaway model whose parent is the
                            // placement's grandparent. Dependent solids can then be resolved
                            // without changing the real model.
                            modelMetPlaatsing.Add(plaatsing.Copy() as DhGeModelPlaatsing);
                            var modelMetAfbeeldModel = new DhGe3DModel {Parent = plaatsing.Parent.Parent};
                            var model = modelMetAfbeeldModel;
                            // Only solid elements are taken over into the second throwaway model.
                            // That model is then searched for frame info.
                            modelMetPlaatsing.PlaatsAfhankelijkeElementenPartieel(
                                model, (elem, plaats) => elem is DhGeMassiefElement);


                            // A door is detected when any solid's Kozijninfo contains "deur",
                            // compared in lowercase.
                            if (model.OfType<DhGeMassiefElement>().Any(
                                massief => massief.GeefInfo("Kozijninfo") != null &&
                                           massief.GeefInfo("Kozijninfo").ToLowerInvariant().Contains("deur")))
                            {
                                predifinedType = "IfcDoor";
                            }

                            // If the definition-name contains deur, it has to be a door
                            if ((instantie.Items["naam"]?.Waarde as string)?.ToLowerInvariant().Contains("deur") ?? false)
                            {
                                predifinedType = "IfcDoor";
                            }

                            // If not found yet, trawl the contents
                            DhRelatie vullingenRelatie = instantie.Items["vullingen"]?.Waarde as DhRelatie;
                            if (vullingenRelatie != null)
                            {
                                // Looks two levels deep: each filling listed in "vullingen" is
                                // looked up in the instance model, its own "vullingen" relation is
                                // read, and the names of those sub-fillings are checked for
                                // "deur". Only the sub-fillings' names are tested here.
                                if (Enumerable.Range(0, vullingenRelatie.Count).Select(i => instantie.Model[vullingenRelatie[i]]).ToList().Select(vulling => ((vulling)?.Items["vullingen"]?.Waarde) as DhRelatie).ToList().OfType<DhRelatie>().ToList().SelectMany(relatie => Enumerable.Range(0, relatie.Count).Select(i => instantie.Model[relatie[i]])).ToList().Any(subVulling => subVulling.Naam?.ToLowerInvariant().Contains("deur") ?? false))
                                {
                                    predifinedType = "IfcDoor";
                                }
                            }
                        }

                        // If the name has been found somewhere, create an element for it
                        if (!String.IsNullOrEmpty(name))
                        {
                            // Get the NLSfB code for this instantie
                            var allowedInstanceNLSfB = omschrijving?.Doel.Split(new[] { "//" }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault()?.Trim();

                            // Proxies are handled explicitly, other objects are exported as they are
                            if (name.Equals("IfcBuildingElementProxy", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Proxies first go through MaakIFCElement. When it returns an
                                // empty name, the instance is added directly and the class name
                                // comes back through the out parameter.
                                name = MaakIFCElement(plaatsing, productName, omschrijving, bouwlaagNummer, gedefinieerdeBouwlaag, offsetTransformatie, verdiepingProp, plaatsingsIfcObjecten, bewerkteElementen, kozijnGedaanMap, muurVlakken, doneThisRun, bovenkantVloer, woningTransformatie, stramienStart, ref stramien, toonOorsprong, doc, allowedNLSfB, nlSfBMapper, geom, elementen, out id);
                                if (string.IsNullOrEmpty(name))
                                {
                                    // This fallback passes no predefined type, but it does pass
                                    // the storey placement and the instance's NL-SfB code.
                                    id = doc.VoegDhInstantieToe(instantie, offsetTransformatie, verdiepingProp.GetValue().PlacementId, out name, plaatsing.GeefWUID(), wuidMapping, NLSfB: allowedInstanceNLSfB);
                                }
                                else
                                {
                                    // MaakIFCElement already created the product, so only the
                                    // instance properties and the derived predefined type are
                                    // attached to it.
                                    doc.ZetDhInstantieEigenschappen(instantie, plaatsing.GeefWUID(), id, wuidMapping, predifinedType);
                                }
                            }
                            else if (name.Equals("IfcDoor", StringComparison.InvariantCultureIgnoreCase) || name.Equals("IfcWindow", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Don't create a placement for the doors and windows, it will derive it's geometry from the IfcWall it inhabits
                                id = doc.VoegDhInstantieToe(instantie, offsetTransformatie, null, out name, plaatsing.GeefWUID(), wuidMapping, predifinedType, NLSfB: allowedInstanceNLSfB);
                            }
                            else
                            {
                                // All other classes are added relative to the storey placement,
                                // with the derived predefined type and the instance NL-SfB code.
                                id = doc.VoegDhInstantieToe(instantie, offsetTransformatie, verdiepingProp.GetValue().PlacementId, out name, plaatsing.GeefWUID(), wuidMapping, predifinedType, NLSfB: allowedInstanceNLSfB);
                            }

                            // First check if the plaatsing exists in the gat model (can be not true for unary-plaatsingen), then hoard it
                            if (mIfcGeom.ModelDefinities[plaatsing.Code] != null)
                            {
                                // The static flag is on only around this single call. The finally
                                // block switches it off again even when the call throws. The hole
                                // filter below reads each element's ModelPlaatsingStack.
                                DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;
                                DhGe3DModel plaatsingModel = null;
                                try
                                {
                                    plaatsingModel = DhGeometrieBewerkingen.DhGe3DModelBewerkingen.GeefAfbeeldModel(
                                        mIfcGeom.Model3D, true, true, true) as DhGe3DModel;
                                }
                                catch
                                {
                                    m_Logger.Error($"Kon plaatsing met code {plaatsing.Code}");
                                }
                                finally
                                {
                                    DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = false;
                                }
                                // When the display model could not be built, the element keeps its
                                // product but gets no geometry, material layers or property set.
                                if (plaatsingModel == null)
                                    continue;

                                // Remove the hole elements without material
                                var gatPijpElementen = plaatsingModel.Where(
                                    elem => elem.MateriaalId.Id == DhGeElement.ZonderMateriaalId.Id && elem.ModelPlaatsingStack != null && elem.ModelPlaatsingStack.Any(info => info.Code == DhGeCadCode.GatDefinitieCode || info.Code == "SMARK-T4"))
                                    .ToList();
                                // Removes by ObjectId. The list was built first, so removal does
                                // not disturb the Where query.
                                foreach (var gatPijpElement in gatPijpElementen)
                                {
                                    plaatsingModel.Remove(gatPijpElement.ObjectId);
                                }
                                // Makes each remaining element independent before materialisation,
                                // as in the branch without an instance.
                                plaatsingModel.MaakElementenOnafhankelijk();

                                // The "KomIkUitWuid" marker is copied onto every solid when the
                                // placement carries it or is itself a WUID placement.
                                if (plaatsing.GeefTekstWaarde("KomIkUitWuid") == "ja" || plaatsing.IsWuidPlaatsing())
                                {
                                    foreach (var elem in plaatsingModel.OfType<DhGeMassiefElement>())
                                    {
                                        elem.ZetInfo("KomIkUitWuid", "ja");
                                    }
                                }

                                var nieuweGeometrie = new DhGeGeometrie();
                                mSessie.Materialisatie.MaterialiseerGeometrie(mWoning, plaatsingModel, nieuweGeometrie, (node.Properties["Gebouwdeel"] as BlokDefinitie.Gebouwdeel).Id, WoningGeometrie.AfbeeldDefinities, WoningGeometrie.ModelDefinities);
                                mIfcGeom.AfbeeldDefinities.Merge(nieuweGeometrie.AfbeeldDefinities);

                                // Only linear definitions with corner solutions register their
                                // face polygons and global transformation here.
                                if (plaatsing is DhGe2DLijnvormigePlaatsing && (plaatsing.ZoekModelDefinitie() as DhGe2DLijnvormigeDefinitie).HeeftHoekoplossingen)
                                {
                                    var hoekVanPlaatsing = bewerkteElementen.FirstOrDefault(kv => kv.Element == plaatsing);
                                    if (hoekVanPlaatsing != null)
                                    {
                                        // Uses an empty description, unlike the final reference
                                        // layer lookup for this element, and falls back to the raw
                                        // code.
                                        var tempReferentieArray = nlSfBMapper.GeefLaag(allowedNLSfB, name, "") ?? allowedNLSfB;

                                        // Stays empty when mIfcGeom does not hold exactly one
                                        // element. The entry is still registered, but without
                                        // polygons it never matches a space boundary.
                                        var basisPolylijnen = new List<DhGePolygoon>();

                                        // As a hack, multiple geometries cannot be guaranteed. In the big majority there is only 1 geometry. We now asume that this geometry directly represents this element
                                        if (mIfcGeom.Model3D.Count == 1)
                                        {
                                            // Since this is a 2D object we ALWAYS use WoningTransformatie.Inverteer (it's 2D after all)
                                            var transformatie = offsetTransformatie * woningTransformatie.Inverteer();
                                            if (mIfcGeom.Model3D[0] is DhGe2DVlakvormigePlaatsing)
                                            {
                                                var platteVlakPlaatsing = mIfcGeom.Model3D[0] as DhGe2DVlakvormigePlaatsing;
                                                // Flat elements that have no height, or are thinner
                                                // than 100, contribute their outline.
                                                if (platteVlakPlaatsing.HoogteInfo == null || platteVlakPlaatsing.HoogteInfo.ElementHoogte < 100)
                                                {
                                                    var coordinaten = platteVlakPlaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(platteVlakPlaatsing.Oppervlak.Buitenkant);
                                                    coordinaten.Transformeer(platteVlakPlaatsing.NaarGlobaal * transformatie);
                                                    basisPolylijnen.Add(coordinaten);
                                                }
                                                else
                                                {
                                                    var transformedBasis = platteVlakPlaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(platteVlakPlaatsing.Oppervlak.Buitenkant);
                                                    var normaal = platteVlakPlaatsing.Oppervlak.BasisVlak.GeefNormaal(platteVlakPlaatsing.Punt);
                                                    // Taller flat elements contribute a rectangle over
                                                    // their longest outline segment, extruded along the
                                                    // plane normal by the element height. For a 3000 by
                                                    // 200 outline, this is the 3000 segment.
                                                    var hoekSegment = transformedBasis.Segmenten.OrderBy(seg => seg.Lengte()).Last();
                                                    var stanPolyLijn = new DhGePolygoon(new[]
                                                    {
                                                        hoekSegment.BeginPunt,
                                                        hoekSegment.EindPunt,
                                                        hoekSegment.EindPunt +
                                                        normaal * platteVlakPlaatsing.HoogteInfo.ElementHoogte,
                                                        hoekSegment.BeginPunt +
                                                        normaal * platteVlakPlaatsing.HoogteInfo.ElementHoogte
                                                    });
                                                    stanPolyLijn.Transformeer(platteVlakPlaatsing.NaarGlobaal * transformatie);
                                                    basisPolylijnen.Add(stanPolyLijn);
                                                }
                                            }
                                            else if (mIfcGeom.Model3D[0] is DhGe2DLijnvormigePlaatsing)
                                            {
                                                var lijnvormigPlaatsing = mIfcGeom.Model3D[0] as DhGe2DLijnvormigePlaatsing;
                                                var zRichting = DhGeRichting.ZAs();
                                                // A linear element contributes one vertical
                                                // rectangle per polyline segment, each as tall as
                                                // the element.
                                                foreach (var segment in (lijnvormigPlaatsing.GlobalePolylijn.Segmenten))
                                                {
                                                    // Initialize a simple, closed polygon in the segment direction
                                                    var polyLijn = new DhGePolygoon(new[]
                                                    {
                                                        segment.BeginPunt,
                                                        segment.EindPunt,
                                                        segment.EindPunt + zRichting * lijnvormigPlaatsing.HoogteInfo.ElementHoogte,
                                                        segment.BeginPunt + zRichting * lijnvormigPlaatsing.HoogteInfo.ElementHoogte
                                                    });
                                                    polyLijn.Transformeer(transformatie);
                                                    basisPolylijnen.Add(polyLijn);
                                                }
                                            }
                                        }

                                        // The first registration of an index wins, so an entry
                                        // made earlier for this wall is kept.
                                        if (!plaatsingsIfcObjecten.ContainsKey(hoekVanPlaatsing.Index))
                                        {
                                            plaatsingsIfcObjecten.Add(hoekVanPlaatsing.Index, Tuple.Create(id,
                                                tempReferentieArray, basisPolylijnen));
                                        }
                                        // Records the global transformation so that openings found
                                        // later in this wall can be expressed relative to it.
                                        doorVlakken.Add(id, transformatieMetHoogte);
                                    }
                                }

                                // Door and window properties are written only when the element
                                // reached this point with a display model.
                                if (name.Equals("IfcDoor", StringComparison.InvariantCultureIgnoreCase) || name.Equals("IfcWindow", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // Write the needed info for Doors and Windows, prevents false calculations in viewers to show it properly
                                    doc.ZetEigenschap(id.Id, "OverallHeight", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.IfcLengthMeasure, (instantie.Items["hoogte"]?.Waarde) ?? 0d));
                                    // A missing "breedte" or "hoogte" item is written as 0.
                                    doc.ZetEigenschap(id.Id, "OverallWidth", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.IfcLengthMeasure, (instantie.Items["breedte"]?.Waarde) ?? 0d));

                                    // The frame's bounding box is taken from a copy moved to
                                    // global coordinates, which is what holes are compared
                                    // against. The local solids are kept untransformed for the
                                    // overlap test.
                                    var kozijnGeom = plaatsingModel.Copy() as DhGe3DModel;
                                    kozijnGeom.Transformeer(transformatieMetHoogte);
                                    // Only the first record per product is kept in
                                    // kozijnGedaanMap.
                                    if (!kozijnGedaanMap.ContainsKey(id))
                                    {
                                        kozijnGedaanMap.Add(id, new KozijnInfo(kozijnGeom.BoundingBox, plaatsingModel.OfType<DhGeMassiefElement>().ToList(), offsetTransformatie));
                                    }
                                    // The frame's global transformation is what later places it
                                    // relative to its opening.
                                    doorVlakken.Add(id, transformatieMetHoogte);
                                }

                                // Gebruik de NL-SfB code van de instantie als die is ingevuld
                                var nlSfBItem = instantie.Items["NL-SfB tabel 1"];
                                string referentieArray;
                                // An instance code that is empty or "--" counts as absent. A
                                // filled code is passed to the mapper without a fallback to the
                                // raw code.
                                if (!string.IsNullOrEmpty(nlSfBItem?.Waarde as string) && nlSfBItem.Waarde as string != "--")
                                {
                                    referentieArray = nlSfBMapper.GeefLaag(nlSfBItem.Waarde as string, name, omschrijving == null ? "" : omschrijving.Doel);
                                }
                                else
                                {
                                    // Without an instance code, the element's layer code is used,
                                    // and it also serves as the fallback.
                                    referentieArray = nlSfBMapper.GeefLaag(allowedNLSfB, name, omschrijving == null ? "" : omschrijving.Doel) ?? allowedNLSfB;
                                }

                                // Unlike the branch without an instance, no axis is passed and the
                                // space flag is always false.
                                doc.ZetGeometrie(id.Id, plaatsingModel, referentieArray, textStyle, verdiepingProp.GetValue().Id, null, false, !name.Equals("IfcDoor", StringComparison.InvariantCultureIgnoreCase) && !name.Equals("IfcWindow", StringComparison.InvariantCultureIgnoreCase));
                            }
                            else
                            {
                                // Without a model definition for the code, the element keeps its
                                // product but the type-specific steps and the property set are
                                // skipped.
                                continue;
                            }
                        }
                    }

                    // Do specific work per type, so assign layers to types
                    if (name.Equals("IfcCovering", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The type is chosen by the element's layer code. For example, "43.2"
                        // gives FLOORING, and a code matching none of the prefixes stays
                        // NOTDEFINED.
                        string predefinedType = "NOTDEFINED";
                        if (allowedNLSfB.StartsWith("41") || allowedNLSfB.StartsWith("42"))
                        {
                            predefinedType = "CLADDING";
                        }
                        else if (allowedNLSfB.StartsWith("43"))
                        {
                            predefinedType = "FLOORING";
                        }
                        else if (allowedNLSfB.StartsWith("45"))
                        {
                            predefinedType = "CEILING";
                        }
                        else if (allowedNLSfB.StartsWith("47"))
                        {
                            predefinedType = "ROOFING";
                        }

                        doc.ZetEigenschap(id.Id, "PredefinedType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.IfcLabel, predefinedType));
                    }
                    else if (name.Equals("IfcRoof", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Roofs always get a NOTDEFINED shape type.
                        doc.ZetEigenschap(id.Id, "ShapeType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.IfcLabel, "NOTDEFINED"));
                    }
                    else if (name.Equals("IfcFooting", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Footings always get a NOTDEFINED predefined type.
                        doc.ZetEigenschap(id.Id, "PredefinedType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.IfcLabel, "NOTDEFINED"));
                    }
                    else if (name.Equals("IfcDoor", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Without a determined swing direction, the door gets no door style
                        // relation.
                        var richting = BepaalDraairichting(plaatsing);
                        if (richting != null)
                        {
                            // The style is created or reused through the document's cache manager,
                            // keyed by the operation type.
                            var style = DhIfcCommonInstances.DoorStyle(richting.IfcOperationType, doc.CacheManager);
                            doc.VoegDefinesByTypeRelatieToe("", style, id.Id);
                        }
                    } else if (name.Equals("IfcWallStandardCase", StringComparison.InvariantCultureIgnoreCase) ||
                               name.Equals("IfcWall", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // If we're dealing with a wall of some sort, grab the relevant materiallayers
                        if (definitie is DhGe2DLijnvormigeDefinitie lijnDefinitie)
                        {
                            // A wall with a linear definition gets one material layer per layer.
                            // The thickness is the absolute offset span, so VanOffset 100 and
                            // TotOffset -50 give 150. Nothing is written when there are no layers.
                            var col = GeefLagenLijnvormig(lijnDefinitie, null);
                            if (col.Any())
                            {
                                doc.ZetMateriaalLagen(id.Id, "Muur", 0,
                                    col.Select(laag =>
                                        new DhIfcMaterialLayer(AnalyseCommon.GeefCodeInfo(laag.Code),
                                            Math.Abs(laag.TotOffset - laag.VanOffset), GeefTekenstijl(plaatsing))));
                            }
                        }
                        else if (definitie is DhGe2DVlakvormigeDefinitie && plaatsing.HoogteInfo != null && Math.Abs(plaatsing.HoogteInfo.ElementHoogte) > DhGePunt.PuntTolerantie)
                        {
                            // A flat definition with a height above the point tolerance gets a
                            // single layer whose thickness is that height.
                            doc.ZetMateriaalLagen(id.Id, "Muur", 0,
                                new[]
                                {
                                    new DhIfcMaterialLayer(AnalyseCommon.GeefCodeInfo(plaatsing.Code),
                                        Math.Abs(plaatsing.HoogteInfo.ElementHoogte), GeefTekenstijl(plaatsing))
                                });
                        }
                       else if (definitie is DhGe2DVlakvormigeDefinitie vlakDefinitie)
                        {
                            // Reached only for flat definitions without a usable height. Each
                            // layer's own height becomes its thickness.
                            var col = GeefLagenVlakvormig(vlakDefinitie, null);
                            doc.ZetMateriaalLagen(id.Id, "Muur", 0,
                                col.Select(laag =>
                                    new DhIfcMaterialLayer(AnalyseCommon.GeefCodeInfo(laag.Code), Math.Abs(laag.HoogteInfo.ElementHoogte), GeefTekenstijl(plaatsing))));

                        }
                    } else if (name.Equals("IfcSlab", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // If we're dealing with a plaat of some sort, grab the relevant materiallayers
                       if (definitie is DhGe2DVlakvormigeDefinitie && plaatsing.HoogteInfo != null && Math.Abs(plaatsing.HoogteInfo.ElementHoogte) > DhGePunt.PuntTolerantie)
                        {
                            // Slabs follow the same two cases as flat walls, under the layer set
                            // name "Plaat".
                            doc.ZetMateriaalLagen(id.Id, "Plaat", 0,
                                new[]
                                {
                                    new DhIfcMaterialLayer(AnalyseCommon.GeefCodeInfo(plaatsing.Code),
                                        Math.Abs(plaatsing.HoogteInfo.ElementHoogte), GeefTekenstijl(plaatsing))
                                });
                        }
                       else if (definitie is DhGe2DVlakvormigeDefinitie vlakDefinitie)
                        {
                            var col = GeefLagenVlakvormig(vlakDefinitie, null);
                            doc.ZetMateriaalLagen(id.Id, "Plaat", 0,
                                col.Select(laag =>
                                    new DhIfcMaterialLayer(AnalyseCommon.GeefCodeInfo(laag.Code), Math.Abs(laag.HoogteInfo.ElementHoogte), GeefTekenstijl(plaatsing))));

                        }
                    }
                    else if (name.Equals("IfcBeam", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Beams get the single beam type from the cache manager.
                        var style = doc.CacheManager.BeamType();
                        doc.VoegDefinesByTypeRelatieToe("", style, id.Id);
                    }

                    // Without a new ID there is nothing to be described
                    if (id != null)
                    {
                        // If the ID references an IFC element, try to fill the referencestring and apply it
                        VulCommonPropertySet(doc, id.Id, instantie, allowedNLSfB, name);
                    }
                }

                // Runs once per storey, after its elements, and advances the grid letter by ref.
                VoegStramienenToe(elementen, bouwlaagNummer, verdiepingProp, woningTransformatie, stramienStart, ref stramien,
                    doc);

                // Finally remove all modified models and replace our pseudo-model with the unique 2D hole objects
                var uniekeGaten = transGeom.Model3D.OfType<DhGe2DObleroParametrischePlaatsing>().GroupBy(gat => gat.Punt.BoomViewerInfo + string.Join("",gat.ControlePunten.Select(controlePunt => controlePunt.BoomViewerInfo)))
                    .Select(group => group.First()).ToList();
                // The solver model is emptied and refilled with the unique holes only.
                transGeom.Model3D.Clear();
                transGeom.Model3D.AddRange(uniekeGaten);

                // Maak een viewer geometrie (in nieuwe BIM)
                var aangepasteBIM = new DhGe3DModel();
                // The parent link lets the solver resolve definitions from the dwelling geometry.
                aangepasteBIM.Parent = WoningGeometrie;

                // Vul de viewer geometrie met de gaten en bepaal bij welke muur ieder gat hoort
                var gatModel = aangepasteBIM;
                // Fills gatModel with holes and returns, per hole index, the index of its wall in
                // bewerkteElementen. That index is looked up in plaatsingsIfcObjecten.
                var muurPerGat = DhGeKnoopOplosser.BepaalSchilGatCombos(WoningGeometrie, gatModel, bewerkteElementen, transGeom.Model3D, true);

                // Sets their heights to 0.5m in either direction so they can be properly processed (-250....250)
                var gatItems = gatModel.Select((gat, index) => new DhGeKnoopOplosser.ElementMetIndex(gat, index)).ToList();
                // Tracks frame product ids already filling an opening on this storey, so a frame
                // gets at most one fill relation.
                var doneObjects = new HashSet<long>();
                foreach (var heiGat in gatItems)
                {
                    var gat = heiGat.Element as DhGe2DElement;
                    var gatGeom = new DhGeGeometrie();
                    // The thin solid keeps the hole's own height and is used only for its bounding
                    // box when searching for frames.
                    var basisPolylijn = gat.Oppervlak.Buitenkant.Copy() as DhGePolygoon;
                    basisPolylijn.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, heiGat.Element.HoogteInfo?.ReferentieHoogte ?? 0)));
                    var gatMassiefDun = new DhGeMassiefElement(new DhGeSchaalSet(true))
                    {
                        Vorm = new DhGeExtrudedPolygon(basisPolylijn, heiGat.Element.HoogteInfo?.ElementHoogte ?? 0, ((gat.Oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal))
                    };

                    var gatOrigineel = gat.Copy() as DhGe2DElement;
                    // Holes thinner than 10 are widened to 500 around their reference height. A
                    // height of 2 at reference 1000 becomes height 500 from 750, spanning 750 to
                    // 1250. A negative height is widened downward in the same way.
                    if (gatOrigineel.HoogteInfo != null && Math.Abs(gatOrigineel.HoogteInfo.ElementHoogte) < 10)
                    {
                        gatOrigineel.HoogteInfo.ReferentieHoogte += -Math.Sign(gatOrigineel.HoogteInfo.ElementHoogte) * 250;
                        gatOrigineel.HoogteInfo.ElementHoogte = Math.Sign(gatOrigineel.HoogteInfo.ElementHoogte) * 500;
                    }

                    // The widened solid is the geometry of the opening. It is moved by the
                    // dwelling transformation into the same global frame as the walls.
                    var gatInBasisPolylijn = gat.Oppervlak.Buitenkant.Copy() as DhGePolygoon;
                    var transformatieTeBasis = new DhGeTransformatie(new DhGePunt(0,0, gatOrigineel.HoogteInfo?.ReferentieHoogte ?? 0));
                    var gatMetHoogte = new DhGeMassiefElement(new DhGeSchaalSet(true))
                    {
                        Vorm = new DhGeExtrudedPolygon(gatInBasisPolylijn, gatOrigineel.HoogteInfo?.ElementHoogte ?? 0, transformatieTeBasis * ((gatOrigineel.Oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal))
                    };
                    gatMetHoogte.Transformeer(woningTransformatie);
                    gatGeom.Model3D.Add(gatMetHoogte);

                    // Frames are matched to the hole by comparing their global bounding box with
                    // the thin hole's box.
                    var kozijnenBijHetGat = kozijnGedaanMap.Where(kozijn => DhGeKnoopOplosser.HoortKozijnBijGat(kozijn.Value.GlobaleBoundingBox, gatMassiefDun.BoundingBox)).ToList();

                    // Find the wall this opening belongs to
                    var bijbehorendeMuur = muurPerGat[heiGat.Index];

                    // Without a matching wall, use the identity transformation
                    var transformatieToCorrectWallSource = plaatsingsIfcObjecten.ContainsKey(bijbehorendeMuur) ? doorVlakken[plaatsingsIfcObjecten[bijbehorendeMuur].Item1] : new DhGeTransformatie();

                    // The hole plane in global form is combined with the inverse of the wall's
                    // global transformation, giving the opening placement relative to the wall.
                    // Without a wall, the identity is used.
                    var transformatieToCorrectWall = (gat.Oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal * transformatieToCorrectWallSource.Inverteer();
                    // Holes without a registered wall get no opening, no void relation and no
                    // frame placement.
                    if (plaatsingsIfcObjecten.ContainsKey(bijbehorendeMuur))
                    {
                        // The opening is placed relative to the wall's own placement, not the
                        // storey.
                        var openingId = doc.VoegProductToe("IFCOPENINGELEMENT", "Gat", transformatieToCorrectWall, plaatsingsIfcObjecten[bijbehorendeMuur].Item1.PlacementId);

                        // Breng de gatgeometrie terug naar het lokale vlak van het gat
                        foreach (var element in gatGeom.Model3D)
                        {
                            element.Transformeer((gat.Oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal.Inverteer());
                        }
                        // The segment whose highest point is lowest is chosen from the hole
                        // outline and passed as the axis argument.
                        var gatSegment = basisPolylijn.Segmenten.OrderBy(segment => segment.BerekenBoundingBox().ZMax).First() as DhGeLijnSegment;
                        doc.ZetGeometrie(openingId.Id, gatGeom.Model3D, plaatsingsIfcObjecten[bijbehorendeMuur].Item2, textStyle, verdiepingProp.GetValue().Id, gatSegment, false, true);
                        // Vereis dat er een verbinding komt, is anders invalid IFC op IfcLevel 2 (en die willen we graag behalen)
                        doc.VoegVoidRelatieToe("Gat", openingId.Id, plaatsingsIfcObjecten[bijbehorendeMuur].Item1.Id);

                        foreach (var kozijn in kozijnenBijHetGat)
                        {
                            // A frame that already fills an opening is skipped for all further
                            // holes.
                            if (!doneObjects.Contains(kozijn.Key.Id))
                            {
                                DhGeBoundingBox kozijnGeheleGatgle = null;
                                foreach (
                                    var kozijnplaatsing in kozijn.Value.LokaleElementen)
                                {
                                    // The first solid's box becomes the union target, and each
                                    // further solid's box is merged into it.
                                    if (kozijnGeheleGatgle == null)
                                    {
                                        kozijnGeheleGatgle = kozijnplaatsing.BoundingBox;
                                    }
                                    else
                                    {
                                        kozijnGeheleGatgle.Verenig(kozijnplaatsing.BoundingBox);
                                    }
                                }

                                if (kozijnGeheleGatgle != null)
                                {
                                    // The wall is looked up by the solver index. A copy is taken
                                    // to its local frame so that its display bounding box can be
                                    // compared with the frame's local solids.
                                    var wandPlaatsing =
                                        bewerkteElementen.First(kv => kv.Index == bijbehorendeMuur)
                                            .Element as DhGeModelPlaatsing;
                                    var gatWallModelKopie = new DhGe3DModel();
                                    gatWallModelKopie.Parent = WoningGeometrie;
                                    gatWallModelKopie.Add(wandPlaatsing.Copy() as DhGeElement);
                                    gatWallModelKopie.Transformeer(wandPlaatsing.NaarLokaal);
                                    var wallModelBoundingBox = gatWallModelKopie.GeefAfbeeldModel().BoundingBox;

                                    // Calculates two box's overlap as a percentile
                                    if (((Math.Min(kozijnGeheleGatgle.ZMax, wallModelBoundingBox.ZMax) - Math.Max(kozijnGeheleGatgle.ZMin, wallModelBoundingBox.ZMin)) / kozijnGeheleGatgle.Diepte) * 100 > 50)
                                    {
                                        // Reached only when the Z overlap of the frame and wall
                                        // boxes, divided by the frame box's Diepte, exceeds 50
                                        // percent. For example, an overlap of 1200 with a Diepte
                                        // of 2000 gives 60.
                                        doc.VoegFillRelatieToe("Gat", kozijn.Key.Id, openingId.Id);
                                        doneObjects.Add(kozijn.Key.Id);
                                    }

                                    if (doorVlakken.ContainsKey(kozijn.Key))
                                    {
                                        // Place the kozijn relative to the opening
                                        var newMatrix = doorVlakken[kozijn.Key] *
                                                        transformatieToCorrectWallSource.Inverteer() *
                                                        transformatieToCorrectWall.Inverteer();
                                        doc.ZetLocalPlacement(kozijn.Key.Id, newMatrix, openingId.PlacementId);

                                        // The frame is placed relative to the opening whether or
                                        // not the fill test passed. Frames still without a
                                        // placement after all holes are placed relative to the
                                        // storey with their stored storey-relative transformation.
                                        kozijn.Value.HeeftPlacement = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Place all leftover kozijnen with their absolute locations
                foreach (var leftover in kozijnGedaanMap.Where(kv => !kv.Value.HeeftPlacement).ToList())
                {
                    // Populate the kozijn object to the default placement and only move the Wall Placements
                    doc.ZetLocalPlacement(leftover.Key.Id, leftover.Value.TransformatieTovBouwlaag, verdiepingProp.GetValue().PlacementId);
                }

                // Create spaces for the 2d objects
                foreach (var vlakTransformatie in  muurVlakken)
                {
                    // Each polygon of each entry is matched to a registered element face. Matches
                    // become space boundaries with that element, unmatched vertical faces get a
                    // virtual element, and unmatched horizontal faces get nothing.
                    foreach (var vlak in vlakTransformatie.Value.Item2)
                    {
                        // Find the basisVlak to base the calculations on
                        var vlakBasisVlak = vlak.GeefBasisVlak();
                        if (vlakBasisVlak != null)
                        {
                            // A face matches when it is parallel, its plane origin lies within 300
                            // of the polygon's plane, and the projected shapes intersect with more
                            // than point-tolerance area.
                            var overlappendePolylijnen = plaatsingsIfcObjecten.Where(
                                polygonen =>
                                    polygonen.Value.Item3.Any(polygoon =>
                                    {
                                        var polyVlakBasisVlak = polygoon.GeefBasisVlak();
                                        // Polygons without a base plane never match.
                                        if (polyVlakBasisVlak == null) return false;

                                        // Dot product is ~1 when the basisvlakken are lined in the same directions
                                        if (Math.Abs(polyVlakBasisVlak.Normaal.InProduct(vlakBasisVlak.Normaal)) <
                                            1 - DhGeRichting.HoekTolerantie) return false;

                                        // The distance between the two planes origins will be small because the two basisvlakken, given the condition of them being parallel, must be lined up.
                                        if (Math.Abs(
                                                vlakBasisVlak.Projecteer(polyVlakBasisVlak.Oorsprong)
                                                    .Afstand(polyVlakBasisVlak.Oorsprong)) > 300) return false;

                                        // The candidate polygon is projected onto the face's
                                        // plane, and both are expressed in that plane's local
                                        // coordinates before intersecting.
                                        var projectedPolygoon = new DhGePolygoon(vlakBasisVlak.Projecteer(polygoon.PolylijnPunten));
                                        var oppList = new DhGeOppervlakken();
                                        oppList.Add(new DhGeOppervlak(new DhGeBasisVlakPlat(), vlakBasisVlak.TransformeerNaarLokaal(projectedPolygoon)));
                                        oppList.Add(new DhGeOppervlak(new DhGeBasisVlakPlat(), vlakBasisVlak.TransformeerNaarLokaal(vlak)));

                                        // The global point tolerance is set to 1 only for this
                                        // intersection and put back right after. The area check
                                        // below therefore uses the restored tolerance.
                                        var olDp = DhGePunt.PuntTolerantie;
                                        DhGePunt.PuntTolerantie = 1;
                                        var result = DhGeOppervlak.BepaalDoorsnede(oppList);
                                        DhGePunt.PuntTolerantie = olDp;

                                        // But they may just overlay each other very slightly
                                        return result != null && result.Sum(v => v.Oppervlakte()) > DhGePunt.PuntTolerantie;
                                    }))
                                .ToList();

                            // Until now the MuurVlakken in IFC are represented by normalized plaatsingsstuff, rotate them according to their corner transformation
                            var polylijnHoek = vlak.Copy() as DhGePolygoon;
                            // Opposite normals also pass the parallel test, because the absolute
                            // dot product is used. For example, (1,0,0) and (-1,0,0) give 1.
                            var matrix = vlakTransformatie.Value.Item1;
                            // For a mirroring transformation, the polygon is moved back by the
                            // translation column of the matrix before it is lifted.
                            if (matrix.IsSpiegeling())
                            {
                                var matrixKolommen = matrix.GeefKolommen();
                                var translatie = matrixKolommen[3];
                                polylijnHoek.Transformeer(new DhGeTransformatie(-translatie));
                            }

                            // Lifts the polygon by the top of the floor, so it returns from storey
                            // height to global height.
                            polylijnHoek.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, bovenkantVloer)));

                            // Check if a 2dplaatsing exists that's parent plane is orientated like this one
                            if (overlappendePolylijnen.Any())
                            {
                                // Only the first matching element is linked, and the final flag is
                                // false.
                                doc.VoegSpaceBoundaryRelatieToe("SpaceBoundary", vlakTransformatie.Key.Id,
                                    overlappendePolylijnen.First().Value.Item1.Id, polylijnHoek, false);
                            }
                            else if (Math.Abs(vlakBasisVlak.Normaal.z) < DhGePunt.PuntTolerantie)
                            {
                                // Only faces with a near-horizontal normal, which are vertical
                                // faces, get a new virtual element to bound against.
                                doc.VoegSpaceBoundaryRelatieToe("SpaceBoundary", vlakTransformatie.Key.Id, doc.VoegProductToe("IFCVIRTUALELEMENT", "ruimtevlak").Id, polylijnHoek, true);
                            }
                        }
                    }
                }
                var verdiepingEnde = DateTime.Now;

                Console.WriteLine($" (Totale tijd: {(verdiepingEnde - verdiepingStart).TotalMilliseconds} ms)");
            }
            // Puts back the precision saved before the storey loop, so code run after the export
            // uses the caller's setting.
            DhGeRDFEngineConcept.SegmentatiePrecisie = oldPrecisie;

            var end = DateTime.Now;
            Console.WriteLine($"IFC-export voltooid in {(end - start).TotalMilliseconds} ms");

            // The letter after the last grid line placed on the top storey.
            return stramien;
        }
    }
}
