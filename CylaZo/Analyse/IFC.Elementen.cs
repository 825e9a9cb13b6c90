/*
 * Turns one model placement into an IFC product and reports which IFC type it chose, while filling
 * lookup tables that other IFC steps read. The type comes from an explicit "//Ifc…" part of the
 * description when there is one, otherwise from the NLSfB layer prefix together with the
 * placement's shape class and height. Along the way, wall-like products are registered in muren
 * under the index found in muurPlaatsingen. Door and window frames go into kozijnen with their
 * solid geometry, and spaces go into ruimtes with extruded facets. muren, kozijnen, ruimtes,
 * gebruikteRuimteNamen and reusableGeom are shared with the caller and changed by every call.
 * NodesOpBouwlaag collects the graph nodes linked to a building layer.
 */
using LorsaLin;
using DhGeometrie;
using CylaZo;
using CylaZo.BlokDefinitie;
using PelveNor;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DhGeometrieBewerkingen;

namespace CylaZo.Analyse
{
    public partial class IFC
    {
        /// <summary>
        /// Returns the source nodes of the layer's incoming edges of type "OpBouwlaag", in edge
        /// order; any other edge type is ignored.
        /// </summary>
        private static List<BIMNode> NodesOpBouwlaag(BIMNode bouwlaag) =>
            bouwlaag
                .IncomingEdges
                .Where(edge => edge.Type == "OpBouwlaag")
                .Select(edge => edge.From)
                .ToList();

        /// <summary>
        /// Creates one IFC product for a placement, choosing the IFC type from an explicit
        /// "//Ifc..." marker in the description or else from the NLSfB layer prefix. Returns the
        /// IFC type name, an empty string when no branch matched and no element was made, or null
        /// for "SOLRADEX--GAT" placements. elementIds stays null whenever no product was added, so
        /// callers must check it before use.
        /// </summary>
        private string MaakIFCElement(DhGeometrie.DhGeModelPlaatsing plaatsing, string naam, DhStringMapping omschrijving, int bouwlaagNummer, Bouwlaag gedefinieerdeBouwlaag, DhGeometrie.DhGeTransformatie transformatieTovBouwlaag, Deferred<DhIfcProductIds> bouwlaagIds, Dictionary<int, Tuple<DhIfcProductIds, string, List<DhGeometrie.DhGePolygoon>>> muren, List<DhGeometrieBewerkingen.DhGeKnoopOplosser.ElementMetIndex> muurPlaatsingen, Dictionary<DhIfcProductIds, KozijnInfo> kozijnen, Dictionary<DhIfcProductIds, Tuple<DhGeometrie.DhGeTransformatie, List<DhGeometrie.DhGePolygoon>>> ruimtes, HashSet<string> gebruikteRuimteNamen, double bovenkantVloer, DhGeometrie.DhGeTransformatie woningTransformatie, char stramienStart, ref char laatsteStramien, bool toonOorsprong, DhIfcDocument doc, string nlsfbLaag, NLSfBAssigner nlsfbAssigner, DhGeometrie.DhGeGeometrie reusableGeom, List<BIMNode> nodesOpBouwlaag, out DhIfcProductIds elementIds)
        {
            // Starting values for the case where no branch below matches: the method then returns
            // "" and leaves elementIds null.
            var ifcType = "";
            elementIds = null;

            // The first "//"-separated part of the description becomes the IFC info text. For
            // "Buitenwand//IfcWall" that is "Buitenwand". If the description is empty or holds
            // only separators, the info text is null.
            var ifcInfo = omschrijving?.Doel.Split(new[] { "//" }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault()?.Trim();
            // Without an explicit name, the first description part becomes the product name and
            // the info text is cleared, so the same text is not written twice.
            if (naam == null)
            {
                naam = ifcInfo;
                ifcInfo = null;
            }

            // The marker test is case-insensitive. The matching segment is used as the IFC type
            // exactly as written, without trimming. For "Buitenwand//IfcBeam" that gives
            // "IfcBeam".
            if (omschrijving != null && omschrijving.Doel.ToUpperInvariant().Contains("//IFC"))
            {
                // First cannot come up empty here: the Contains check guarantees some segment
                // after a "//" starts with IFC in upper case.
                ifcType = omschrijving.Doel.Split(new[] { "//" }, StringSplitOptions.RemoveEmptyEntries).First(info => info.ToUpperInvariant().StartsWith("IFC"));
                // An "IfcWall" marker in any casing is written as IFCWALLSTANDARDCASE, but the
                // method still returns the segment as written, for example "IfcWall".
                if (ifcType.Equals("IfcWall", StringComparison.InvariantCultureIgnoreCase))
                {
                    elementIds = doc.VoegProductToe("IFCWALLSTANDARDCASE", naam, transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                    // Only placements listed in muurPlaatsingen are registered as walls, matched
                    // with ==. The wall's index becomes the key in muren, so seeing the same index
                    // twice makes Dictionary.Add throw.
                    var muur = muurPlaatsingen.FirstOrDefault(kv => kv.Element == plaatsing);
                    if (muur != null)
                    {
                        // The assigner's layer wins; when it returns null, the placement's own
                        // NLSfB layer is stored. The polygon list in the tuple starts empty.
                        var laag = nlsfbAssigner.GeefLaag(nlsfbLaag, ifcType, omschrijving.Doel) ?? nlsfbLaag;
                        muren.Add(muur.Index, Tuple.Create(elementIds, laag, new List<DhGePolygoon>()));
                    }
                }
                else
                {
                    // Every other marked type is passed on unchanged. Whether the document accepts
                    // that name is up to VoegProductToe.
                    elementIds = doc.VoegProductToe(ifcType, naam, transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
            }
            else
            {
                // These placements produce no product and return null instead of "", so callers
                // can tell them apart from an unmatched layer.
                if (plaatsing.Code == "SOLRADEX--GAT")
                    return null;

                // The prefixes carry a trailing space, so "13 vloeren" matches but "131" does not.
                // Only line, area and Wuid placements become slabs; any other shape on these
                // layers returns "" with no product.
                if (nlsfbLaag.StartsWith("13 ") || nlsfbLaag.StartsWith("23 ") || nlsfbLaag.StartsWith("43 "))
                {
                    // Vloer
                    if (plaatsing is DhGeometrie.DhGe2DLijnvormigePlaatsing || plaatsing is DhGeometrie.DhGe2DVlakvormigePlaatsing || plaatsing.IsWuidPlaatsing())
                    {
                        ifcType = "IfcSlab";
                        // In every branch the caller's name wins, and the literal is only a
                        // fallback name for the product.
                        elementIds = doc.VoegProductToe(ifcType, naam ?? "Vloer", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                    }
                }
                else if (nlsfbLaag.StartsWith("16 "))
                {
                    // Fundering
                    ifcType = "IfcFooting";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Fundering", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
                else if (nlsfbLaag.StartsWith("21 ") || nlsfbLaag.StartsWith("22 "))
                {
                    // Wand
                    if (plaatsing.HoogteInfo == null || plaatsing.HoogteInfo.ElementHoogte < DhGeometrie.DhGePunt.PuntTolerantie)
                    {
                        ifcType = "IfcBuildingElementProxy";
                    }
                    else
                    {
                        ifcType = "IfcWallStandardCase";
                    }
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Wand", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);

                    // Both the proxy and the wall are registered in muren when the placement is a
                    // known wall placement, and they take the same layer fallback as the marker
                    // branch.
                    var muur = muurPlaatsingen.FirstOrDefault(kv => kv.Element == plaatsing);
                    if (muur != null)
                    {
                        // A missing description is passed to the assigner as "" so it never
                        // receives null.
                        var laag = nlsfbAssigner.GeefLaag(nlsfbLaag, ifcType, omschrijving == null ? "" : omschrijving.Doel) ?? nlsfbLaag;
                        muren.Add(muur.Index, Tuple.Create(elementIds, laag, new List<DhGePolygoon>()));
                    }
                }
                else if (nlsfbLaag.StartsWith("24 "))
                {
                    // Shape-fixed 2D or 3D placements on stair layers become stairs and area
                    // placements become slabs. Line placements fall through and return "" with no
                    // product.
                    if (plaatsing is DhGeometrie.DhGe2DVormvastePlaatsing || plaatsing is DhGeometrie.DhGe3DVormvastePlaatsing)
                    {
                        ifcType = "IfcStair";
                        elementIds = doc.VoegProductToe(ifcType, naam ?? "Trap", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                    }
                    else if (plaatsing is DhGeometrie.DhGe2DVlakvormigePlaatsing)
                    {
                        ifcType = "IfcSlab";
                        elementIds = doc.VoegProductToe(ifcType, naam ?? "Vloer", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                    }
                }
                else if (nlsfbLaag.StartsWith("27 "))
                {
                    // Dak
                    ifcType = "IfcRoof";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Dak", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
                else if (nlsfbLaag.StartsWith("28 "))
                {
                    // Shape-fixed placements with a variable element height count as columns. The
                    // "Trap" fallback name is what this branch writes.
                    if (plaatsing is DhGeometrie.DhGe2DVormvastePlaatsing && plaatsing.HoogteInfo != null && plaatsing.HoogteInfo.ElementHoogteVariabel)
                    {
                        ifcType = "IfcColumn";
                        elementIds = doc.VoegProductToe(ifcType, naam ?? "Trap", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                    }
                    else if (plaatsing is DhGeometrie.DhGe2DLijnvormigePlaatsing)
                    {
                        // Line placements are split by height: 2600 is over 500 and gives a wall,
                        // while 300, or no height info at all, gives a beam. Either result is
                        // registered in muren when listed.
                        if (plaatsing.HoogteInfo != null && plaatsing.HoogteInfo.ElementHoogte > 500)
                        {
                            ifcType = "IfcWallStandardCase";
                            elementIds = doc.VoegProductToe(ifcType, naam ?? "Wand", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                        }
                        else
                        {
                            ifcType = "IfcBeam";
                            elementIds = doc.VoegProductToe(ifcType, naam ?? "Balk", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                        }

                        var muur = muurPlaatsingen.FirstOrDefault(kv => kv.Element == plaatsing);
                        if (muur != null)
                        {
                            var laag = nlsfbAssigner.GeefLaag(nlsfbLaag, ifcType, omschrijving == null ? "" : omschrijving.Doel) ?? nlsfbLaag;
                            muren.Add(muur.Index, Tuple.Create(elementIds, laag, new List<DhGePolygoon>()));
                        }
                    }
                    else if (plaatsing is DhGeometrie.DhGe2DVlakvormigePlaatsing && plaatsing.HoogteInfo != null && plaatsing.HoogteInfo.ElementHoogte < 500)
                    {
                        ifcType = "IfcWallStandardCase";
                        elementIds = doc.VoegProductToe(ifcType, naam ?? "Wand", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);

                        var muur = muurPlaatsingen.FirstOrDefault(kv => kv.Element == plaatsing);
                        if (muur != null)
                        {
                            var laag = nlsfbAssigner.GeefLaag(nlsfbLaag, ifcType, omschrijving == null ? "" : omschrijving.Doel) ?? nlsfbLaag;
                            muren.Add(muur.Index, Tuple.Create(elementIds, laag, new List<DhGePolygoon>()));
                        }
                    }
                    else
                    {
                        ifcType = "IfcMember";
                        elementIds = doc.VoegProductToe(ifcType, naam ?? ("Onbekend element: " + plaatsing.Code), transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                    }
                }
                else if (nlsfbLaag.StartsWith("30 ") || nlsfbLaag.StartsWith("31 ") || nlsfbLaag.StartsWith("32 "))
                {
                    // The door or window test reads the placement's nested text elements.
                    // "deuren|" is matched in any casing, while "Ramen|" must match in exactly
                    // that casing.
                    var tekstElementen = GeefAlleGenesteTekstElementen(plaatsing).ToList();
                    var bevatKozijn = true;
                    if (tekstElementen.Any(tekstElement => tekstElement.Tekst.ToLowerInvariant().Contains("deuren|")))
                    {
                        // Deur
                        ifcType = "IfcDoor";
                        // Doors and windows are added through the overload without a transform or
                        // the building-layer placement id, unlike the other products.
                        elementIds = doc.VoegProductToe(ifcType, naam ?? "Deur", ifcInfo);
                    }
                    else if (tekstElementen.Any(tekstElement => tekstElement.Tekst.Contains("Ramen|")))
                    {
                        // Raam
                        ifcType = "IfcWindow";
                        elementIds = doc.VoegProductToe(ifcType, naam ?? "Raam", ifcInfo);
                    }
                    else
                    {
                        // Without a marker text, an 8-character code ending in G0 or H0 still
                        // counts as a window, for example "ABCDEFG0". Any other code becomes a
                        // member and gets no frame entry.
                        if (plaatsing.Code.Length == 8 && (plaatsing.Code.EndsWith("G0") || plaatsing.Code.EndsWith("H0")))
                        {
                            ifcType = "IfcWindow";
                            elementIds = doc.VoegProductToe(ifcType, naam ?? "Raam", ifcInfo);
                        }
                        else
                        {
                            ifcType = "IfcMember";
                            elementIds = doc.VoegProductToe(ifcType, naam ?? ("Onbekend element: " + plaatsing.Code), transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                            bevatKozijn = false;
                        }
                    }

                    // Doors and windows, whether found by text or by code, get frame info. Members
                    // on these layers do not.
                    if (bevatKozijn)
                    {
                        // The shared model is cleared first so it holds only a copy of this
                        // placement. After the call it still holds that copy.
                        reusableGeom.Model3D.Clear();
                        reusableGeom.Model3D.Add((DhGeometrie.DhGe0DElement)(plaatsing.Copy() as DhGeometrie.DhGeModelPlaatsing));
                        // The display model is built from the single copied placement, and its
                        // elements are made independent before the solid elements are collected.
                        var g = DhGeometrieBewerkingen.DhGe3DModelBewerkingen.GeefAfbeeldModel(reusableGeom.Model3D, true, true, true) as DhGe3DModel;
                        g.MaakElementenOnafhankelijk();
                        // The frame is keyed by its product ids and stores the bounding box, the
                        // solid elements and the placement's transform relative to the building
                        // layer. A repeated key makes Add throw.
                        kozijnen.Add(elementIds, new KozijnInfo(reusableGeom.Model3D.BoundingBox, g.OfType<DhGeMassiefElement>().ToList(), transformatieTovBouwlaag));
                    }
                }
                else if (nlsfbLaag.StartsWith("34 "))
                {
                    ifcType = "IfcRailing";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Railing", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
                else if (nlsfbLaag.StartsWith("37 "))
                {
                    ifcType = "IfcWindow";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Raam", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
                else if (nlsfbLaag.StartsWith("41 "))
                {
                    ifcType = "IfcCovering";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Buitenwandafwerking", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
                else if (nlsfbLaag.StartsWith("42 "))
                {
                    ifcType = "IfcCovering";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Binnenwandafwerking", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);

                    var muur = muurPlaatsingen.FirstOrDefault(kv => kv.Element == plaatsing);
                    if (muur != null)
                    {
                        var laag = nlsfbAssigner.GeefLaag(nlsfbLaag, ifcType, omschrijving == null ? "" : omschrijving.Doel) ?? nlsfbLaag;
                        muren.Add(muur.Index, Tuple.Create(elementIds, laag, new List<DhGePolygoon>()));
                    }
                }
                else if (nlsfbLaag.StartsWith("45 "))
                {
                    ifcType = "IfcCovering";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Plafondafwerking", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
                else if (nlsfbLaag.StartsWith("47 "))
                {
                    ifcType = "IfcCovering";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Dakafwerking", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
                else if (nlsfbLaag.StartsWith("49 "))
                {
                    ifcType = "IfcBeam";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Afwerking overig", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
                else if (nlsfbLaag.StartsWith("51 ") || nlsfbLaag.StartsWith("56 ") || nlsfbLaag.StartsWith("61 "))
                {
                    ifcType = "IfcDistributionFlowElement";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Distributie-element", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
                else if (nlsfbLaag.StartsWith("52 "))
                {
                    ifcType = "IfcFlowTerminal";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Hemelwaterafvoer", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
                else if (nlsfbLaag.StartsWith("73 "))
                {
                    ifcType = "IfcFurnishingElement";
                    elementIds = doc.VoegProductToe(ifcType, naam ?? "Vaste keukenvoorziening", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                }
                else if (nlsfbLaag.StartsWith("CA") || nlsfbLaag.StartsWith("DC"))
                {
                    // Spaces ignore naam and ifcInfo for the product name. The name comes from the
                    // first text value whose source starts with "$" or equals "Markering", and
                    // "Ruimte" is the fallback.
                    ifcType = "IfcSpace";
                    var naamRuimte = "Ruimte";
                    if (plaatsing.TekstWaardes != null)
                    {
                        var naamMapping = plaatsing.TekstWaardes.Cast<DhStringMapping>().FirstOrDefault(mapping => mapping.Bron.StartsWith("$") || mapping.Bron == "Markering");
                        if (naamMapping != null)
                        {
                            naamRuimte = naamMapping.Doel;
                            // A value of a single space counts as no name and falls back to
                            // "Ruimte".
                            if (naamRuimte == " ") // DH3-4604
                                naamRuimte = "Ruimte";
                        }
                    }
                    // Names are made unique across every call that shares gebruikteRuimteNamen. If
                    // "Keuken" is taken, "Keuken 2" is tried next, then "Keuken 3", and the first
                    // free one is reserved.
                    var index = 2;
                    var controleNaam = naamRuimte;
                    while (gebruikteRuimteNamen.Contains(controleNaam))
                    {
                        controleNaam = naamRuimte + " " + index.ToString();
                        index++;
                    }
                    naamRuimte = controleNaam;
                    gebruikteRuimteNamen.Add(naamRuimte);
                    elementIds = doc.VoegProductToe(ifcType, naamRuimte, transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo);
                    if (plaatsing is DhGeometrie.DhGe2DVlakvormigePlaatsing)
                    {
                        // Candidate finish texts are nodes on the same building layer whose
                        // placement sits on layer "NLSfb 40.TekstSpecifiek" and whose insertion
                        // point, converted to global coordinates, lies inside this space.
                        var ondergrond = nodesOpBouwlaag.Where(n => (n["Plaatsing"] as DhGeometrie.DhGeModelPlaatsing).Laag.Naam == "NLSfb 40.TekstSpecifiek" && LigtInRuimte(plaatsing as DhGeometrie.DhGe2DVlakvormigePlaatsing, (n["Plaatsing"] as DhGeometrie.DhGeModelPlaatsing).Punt * (n["Plaatsing"] as DhGeometrie.DhGeModelPlaatsing).NaarGlobaal)).ToList();
                        var oppv = (plaatsing as DhGeometrie.DhGe2DVlakvormigePlaatsing).Oppervlak;
                        // The outline goes to global coordinates and is then shifted down by
                        // bovenkantVloer, so it starts at the floor's top level.
                        oppv.Transformeer(plaatsing.NaarGlobaal * new DhGeometrie.DhGeTransformatie(new DhGePunt(0, 0, -bovenkantVloer)));
                        // The first point of the outer polyline is the base of the extrusion. The
                        // cast requires the outer boundary to be a polyline.
                        var laagPunt = ((DhGePolylijn)oppv.Buitenkant).PolylijnPunten.First();
                        // The outline is extruded straight up by the element height, or by 1000
                        // when there is no height info.
                        var ruimte3D = new DhGeometrie.DhGe3DExtrusie(oppv, laagPunt, new DhGeLijnSegment(laagPunt, laagPunt + new DhGePunt(0, 0, plaatsing.HoogteInfo == null ? 1000 : plaatsing.HoogteInfo.ElementHoogte)), DhGeRichting.XAs());
                        // Each outer face of the extrusion is stored as a polygon in global
                        // coordinates, and the space's global transform is kept beside these
                        // facets in ruimtes.
                        var facetten = ruimte3D.Buitenkant.Oppervlakken.Select(opp => opp.BasisVlak.TransformeerNaarGlobaal(opp.Buitenkant)).ToList();
                        ruimtes.Add(elementIds, Tuple.Create(plaatsing.NaarGlobaal, facetten));
                        //Parameters op IFC ruimte zetten
                        if (ondergrond.Count == 1)
                        {
                            // Parameters are written only when exactly one finish text lies inside
                            // the space. With none, or with several, the space gets no Pset_Data.
                            // Only "$" values that are not empty and not a single space are used.
                            var parameterTexten = (ondergrond.First()["Plaatsing"] as DhGeometrie.DhGeModelPlaatsing)
                            .TekstWaardes.Cast<LorsaLin.DhStringMapping>()
                            .Where(mapping => mapping.Bron.StartsWith("$") && !string.IsNullOrEmpty(mapping.Doel) && mapping.Doel != " ")
                            .Select(mapping => mapping.Doel)
                            .ToList();
                            doc.ZetProperties(elementIds.Id, "Pset_Data", parameterTexten
                                .Select(tekst =>
                                {
                                    // Text up to the first colon becomes the key and the rest,
                                    // minus leading spaces, the value. "Vloer: tegels" gives
                                    // "Afwerking vloer" = "tegels". Text with no colon, or one
                                    // starting with a colon, yields null, which OfType drops.
                                    var match = Regex.Match(tekst, @"^([^:]+):\s*(.*)");
                                    if (match.Success)
                                    {
                                        return new DhIfcProperty("Afwerking " + match.Groups[1].Value.ToLowerInvariant(),
                                            match.Groups[2].Value);
                                    }
                                    return null;
                                })
                                .OfType<DhIfcProperty>());
                        }
                    }
                }
                else if (nlsfbLaag.StartsWith("ZC") && toonOorsprong)
                {
                    // Oorsprong
                    ifcType = "IfcBuildingElementProxy";
                    // The origin marker is made only when toonOorsprong is set and always has a
                    // fixed name with no info text. With the flag off, ZC layers return "".
                    elementIds = doc.VoegProductToe(ifcType, "Oorsprong IFC-model", transformatieTovBouwlaag, bouwlaagIds.GetValue().PlacementId, ifcInfo: null);
                }
            }

            // The value is the chosen type name, or "" when no branch created a product.
            // elementIds is non-null only when a product was added.
            return ifcType;
        }
    }
}
