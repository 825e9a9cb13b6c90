/*
 * Turns measurement values into display geometry and totals: it builds 2.5D models from stored
 * geometry or text, picks window parts out of embedded XML, and sums lengths, areas, volumes or
 * angles over groups of measurements. VerwerkGeometrie fills a measurement's Model2D5 from its
 * first section. If the measurement has no geometry, it parses GemetenWaardeAlsString through
 * InstantieXmlNaarGeometrie instead. The kozijn helpers parse window XML with KozijnOnderdelen,
 * then OppervlakteElementen turns the parts into 2D elements. TotaalWaarde and TotaalVanOptelItems
 * read those models. For area totals they resolve overlapping outlines through SplitsOp.
 * StuurOplichtBericht sends a highlight request for the measurements that carry PAIDs.
 */
using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using DhObject;
using IDhBerichtenService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace CYMELIA.Diversen
{
    /// <summary>
    /// Holds no state: every member is static and works only on the arguments passed in, so calls
    /// can be made in any order.
    /// </summary>
    public class MeetUtils
    {
        /// <summary>
        /// Mutates meetwaarde in place. When it already has geometry but an empty Model2D5, the
        /// model is rebuilt from the first section. When it has no geometry at all, it tries to
        /// build geometry from the measured text. Nothing is returned, and parsing failures in the
        /// second part are swallowed.
        /// </summary>
        public static void VerwerkGeometrie(DhMeetwaarde meetwaarde, DhInstantie instantie)
        {
            // A null style from the instance is replaced by a default definition, so
            // ZetStijlObjectIds below always gets a non-null style.
            DhGeAfbeeldstijlDefinitie afbeeldstijl = DataExtractor.BepaalAfbeeldstijlDefinitie(instantie);
            if (afbeeldstijl == null)
            {
                afbeeldstijl = new DhGeAfbeeldstijlDefinitie();
            }
            // Style ids are assigned for a 2D view direction, for each generated element alike.
            DhGeInvalshoek invalshoek = new DhGeInvalshoek();
            invalshoek.Dimensie = DimensieType.Dimensie2D;
            // Runs only when a rebuild is both needed and possible: geometry exists, nothing is in
            // Model2D5 yet, and at least one section exists to read from.
            if (meetwaarde.Inhoud != null &&
               meetwaarde.Inhoud.Container.Model2D5.Count == 0 &&
               meetwaarde.Inhoud.Container.Snedes.Count > 0)
            {
                // A fresh model replaces the empty one, so the foreach below adds to a new
                // container.
                meetwaarde.Inhoud.Container.Model2D5 = new DhGe3DModel();
                // Reference points are dropped. Every other element of section 0 is mapped lazily
                // by the Select below, so each mapping runs only when the foreach reaches that
                // element.
                foreach (DhGeElement element in meetwaarde.Inhoud.Container.Snedes[0].AsEnumerable().Where(p => !(p is DhGeReferentiePunt)).Select(p =>
                {
                    DhGeElement result = p;
                    if (p is DhGe2DVlakvormigePlaatsing)
                    {
                        DhGe2DVlakvormigePlaatsing plaatsing = p as DhGe2DVlakvormigePlaatsing;
                        // A surface placement becomes a solid only for OppervlakteMetHoogte with a
                        // positive element height. Otherwise it falls to the flat 2D element in
                        // the else branch.
                        if (meetwaarde.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetHoogte && p.HoogteInfo != null && p.HoogteInfo.ElementHoogte > 0)
                        {
                            DhGePunt start = plaatsing.Oppervlak.Buitenkant.GeefStartPunt();
                            // The extrusion path runs straight up from the outline's start point.
                            // For an ElementHoogte of 2.5, the path goes from start to
                            // start+(0,0,2.5). The height info is reset to base 0 with that
                            // height, and the instance's material is attached.
                            DhGe3DElement extrusie = new DhGe3DExtrusie(plaatsing.Oppervlak, start, new DhGeLijnSegment(start, start + (new DhGeRichting(0, 0, plaatsing.HoogteInfo.ElementHoogte))), new DhGeRichting(1, 0, 0))
                            {
                                HoogteInfo = new DhGeHoogteInfo(0, plaatsing.HoogteInfo.ElementHoogte),
                                MateriaalId = new DhGeObjectId(instantie.GeefGeoMateriaalId()),
                            };
                            DhGeTransformatie transformatie = new DhGeTransformatie();
                            // After extruding from the outline's own level, the solid is lifted by
                            // ReferentieHoogte. For example, a reference height of 3 moves it up
                            // by 3 along z.
                            transformatie.Verplaats(new DhGePunt(0, 0, p.HoogteInfo.ReferentieHoogte));
                            extrusie.Transformeer(transformatie);
                            return extrusie;
                        }
                        else
                        {
                            // The flat case keeps the original HoogteInfo unchanged, and no
                            // translation is applied.
                            DhGeElement newelement = new DhGe2DElement(plaatsing.Oppervlak) { HoogteInfo = p.HoogteInfo };
                            return newelement;
                        }
                    }
                    else if (p is DhGe2DLijnvormigePlaatsing)
                    {
                        DhGe2DLijnvormigePlaatsing plaatsing = p as DhGe2DLijnvormigePlaatsing;
                        if (plaatsing.HoogteInfo != null && plaatsing.HoogteInfo.ElementHoogte > 0)
                        {
                            // Line placements with a height start from zero height info. The
                            // element height is copied only for BoxLengteMetHoogte, so other
                            // measurement kinds get a line with height 0.
                            DhGeHoogteInfo hoogteInfo = new DhGeHoogteInfo(0, 0);
                            if (meetwaarde.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.BoxLengteMetHoogte)
                            {
                                hoogteInfo.ElementHoogte = plaatsing.HoogteInfo.ElementHoogte;
                            }
                            DhGeElement newelement = new DhGe1DElement(plaatsing.Polylijn) { HoogteInfo = hoogteInfo };
                            DhGeTransformatie transformatie = new DhGeTransformatie();
                            // The line is moved to the placement's reference height, which is read
                            // here because HoogteInfo was checked non-null above.
                            transformatie.Verplaats(new DhGePunt(0, 0, p.HoogteInfo.ReferentieHoogte));
                            newelement.Transformeer(transformatie);
                            return newelement;
                        }
                        else
                        {
                            DhGeElement newelement = new DhGe1DElement(plaatsing.Polylijn);
                            DhGeTransformatie transformatie = new DhGeTransformatie();
                            // Without usable height info the line stays at z 0. With HoogteInfo
                            // present but a zero height, it is still lifted by ReferentieHoogte.
                            transformatie.Verplaats(new DhGePunt(0, 0, p.HoogteInfo != null ? p.HoogteInfo.ReferentieHoogte : 0));
                            newelement.Transformeer(transformatie);
                            return newelement;
                        }
                    }
                    else if (p is DhGe2DObleroParametrischePlaatsing)
                    {
                        DhGe2DObleroParametrischePlaatsing plaatsing = p as DhGe2DObleroParametrischePlaatsing;
                        // A parametric placement with no global control points is passed through
                        // unchanged, as the existing note says.
                        if (plaatsing.GlobaleControlePunten.Count == 0)
                        {
                            return plaatsing; // Oblero elementen waarvan controle punten niet zijn gezet kunnen niet afgebeeld worden.
                        }
                        DhGePunt controlePunt = plaatsing.GlobaleControlePunten[0];
                        // The fourth column of the global transformation serves as the origin
                        // point. The measured line runs from it to the first control point.
                        DhGePunt transformatieOrigin = plaatsing.GlobaleTransformatie.GeefKolommen()[3];
                        if (plaatsing.HoogteInfo != null && plaatsing.HoogteInfo.ElementHoogte > 0)
                        {
                            DhGeHoogteInfo hoogteInfo = new DhGeHoogteInfo(0, 0);
                            if (meetwaarde.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.BoxLengteMetHoogte)
                            {
                                hoogteInfo.ElementHoogte = plaatsing.HoogteInfo.ElementHoogte;
                            }
                            // Height handling mirrors the line placement case: element height is
                            // copied only for BoxLengteMetHoogte, and the result is lifted by
                            // ReferentieHoogte.
                            DhGeElement newelement = new DhGe1DElement(new DhGePolylijn(new DhGePunt[] { transformatieOrigin, controlePunt })) { HoogteInfo = hoogteInfo };
                            DhGeTransformatie transformatie = new DhGeTransformatie();
                            transformatie.Verplaats(new DhGePunt(0, 0, p.HoogteInfo.ReferentieHoogte));
                            newelement.Transformeer(transformatie);
                            return newelement;
                        }
                        else
                        {
                            DhGeElement newelement = new DhGe1DElement(new DhGePolylijn(new DhGePunt[] { transformatieOrigin, controlePunt }));
                            DhGeTransformatie transformatie = new DhGeTransformatie();
                            transformatie.Verplaats(new DhGePunt(0, 0, p.HoogteInfo != null ? p.HoogteInfo.ReferentieHoogte : 0));
                            newelement.Transformeer(transformatie);
                            return newelement;
                        }
                    }

                    // Reached only for elements that none of the three placement branches handled.
                    DhGe2DModel snede = meetwaarde.Inhoud.Container.Snedes[0];

                    if (snede == null)
                    {
                        throw new NotImplementedException();
                    }
                    // Applies when every element of section 0 is a 1D element and the measurement
                    // asks for an area. A section with no elements also satisfies All, but the
                    // foreach would then not reach this code.
                    if (snede.All(elem => elem is DhGe1DElement))
                    {
                        if (meetwaarde.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetHoogte ||
                            meetwaarde.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetOmtrek)
                        {
                            // Select is lazy, so this Clear runs while the foreach is already
                            // adding elements. It removes whatever was added for earlier elements
                            // of the section.
                            meetwaarde.Inhoud.Container.Model2D5.Clear();  // Geen polylijnen: het zijn er te veel. Alleen de extrusie.
                            // With no height, the first polyline of the section is closed into a
                            // flat 2D surface. The first element is used for every element that
                            // reaches this point.
                            if (snede.First().HoogteInfo == null || snede.First().HoogteInfo.ElementHoogte == 0)
                            {
                                return new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon((snede.First() as DhGe1DElement).Polylijn)));
                            }

                            // Otherwise the same outline is extruded upward from its first point
                            // by the first element's ElementHoogte, with height info reset to base
                            // 0.
                            DhGePunt origin = (snede.First() as DhGe1DElement).Polylijn.PolylijnPunten[0];
                            return new DhGe3DExtrusie(new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon((snede.First() as DhGe1DElement).Polylijn)),
                                                      origin,
                                                      new DhGeLijnSegment(origin, origin + (new DhGeRichting(0, 0, snede.First().HoogteInfo.ElementHoogte))),
                                                      new DhGeRichting(1, 0, 0)) { HoogteInfo = new DhGeHoogteInfo(0, snede.First().HoogteInfo.ElementHoogte) };
                        }
                    }
                    // Elements of any other type, or sections that are not all 1D, pass through as
                    // they are.
                    return p;
                }))
                {
                    // Each produced element is marked for 2.5D display and given a scale set. It
                    // is added to the model before its style ids are set, and those ids are set
                    // with the container as context.
                    element.AfbeeldenIn2D5 = true;
                    element.SchaalSet = new DhGeSchaalSet(true);
                    meetwaarde.Inhoud.Container.Model2D5.Add(element);

                    element.ZetStijlObjectIds(afbeeldstijl, invalshoek, meetwaarde.Inhoud.Container);
                    // An element without a material, or with an empty Guid as its id, gets the
                    // shared ZonderMateriaalId so later code never sees a missing material.
                    if (element.MateriaalId == null || element.MateriaalId.Id == Guid.Empty)
                    {
                        element.MateriaalId = DhGeElement.ZonderMateriaalId;
                    }
                }
            }

            //Check of de meetwaarde een XML string bevat van een DhGeInhoud
            if (meetwaarde.Inhoud == null)
            {
                // Any exception from parsing is swallowed, which leaves Inhoud null and the
                // measured string untouched.
                try
                {
                    // A null string is passed as empty. Empty text matches no known prefix and
                    // fails in XDocument.Parse, which ends up in the catch.
                    DhGeInhoud gerekendeGeometrie = InstantieXmlNaarGeometrie(instantie, meetwaarde.GemetenWaardeAlsString ?? "");
                    if (gerekendeGeometrie != null)
                    {
                        // On success the geometry is taken over and the string is cleared, so the
                        // same text is not parsed a second time.
                        meetwaarde.Inhoud = gerekendeGeometrie;
                        meetwaarde.GemetenWaardeAlsString = "";
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Bepaal kozijngeometrie uit een Recourcecode met een 
        ///  Kozijnonderdeel namn="gat" Type="Raam"/> en dan vullen met alle Glasvelden.
        /// </summary>
        public static IEnumerable<DhGeOppervlak> KozijnGat(IEnumerable<OptelItem> optelItems)
        {
            // A null input gives an empty list rather than an exception.
            if (optelItems == null)
            {
                return new List<DhGeOppervlak>();
            }
            // Collects the parts whose lowercased Type is exactly "gat" from the XML of every
            // measurement in every item. It keeps parts that have geometry, either in Model2D5 or
            // in section 0. These are then turned into 2D elements.
            var opp = OppervlakteElementen(optelItems.SelectMany(waarde => waarde.Items).
                    SelectMany(meetwaarde => KozijnOnderdelen(meetwaarde.GemetenWaardeAlsString, (s => s == "gat")))
                    .Where(onderdeel => onderdeel.Item1 != null && (onderdeel.Item1.Container.Model2D5.Count > 0 || onderdeel.Item1.Container.Snedes[0].Count > 0)).ToList().Select(onderdeel => onderdeel.Item1).ToList());
            // OppervlakteElementen returns null if it hit an exception, and Any then throws on
            // that null.
            if (opp.Any())
            {
                return opp.Select(elem2D => elem2D.Oppervlak).ToList();
            }
            return new List<DhGeOppervlak>();
        }

        /// <summary>
        /// Bepaal Kozijnoppervlakte via gat in onderdelen format uit RC.
        /// </summary>
        public static double KozijnOppervlakte(IEnumerable<OptelItem> optelItems)
        {
            // Area is the sum of each hole's outer boundary area. Inner holes of a surface are not
            // subtracted here.
            return KozijnGat(optelItems).Select(opp => opp.Buitenkant.Oppervlakte()).Sum();
        }

        /// <summary>
        /// Bepaal Kozijnomtrek via gat in onderdelen format uit RC.
        /// </summary>
        public static double KozijnOmtrek(IEnumerable<OptelItem> optelItems)
        {
            // Perimeter is the sum of the outer boundary lengths of the holes, found the same way
            // as in KozijnOppervlakte.
            return KozijnGat(optelItems).Select(opp => opp.Buitenkant.Lengte()).Sum();
        }


        /// <summary>
        /// Bepaal Omtrek voor alle optelitems.
        /// </summary>
        public static double Omtrek(IEnumerable<OptelItem> optelItems)
        {
            // Counts only items with exactly one measurement that has geometry. It adds the outer
            // boundary length of each 2D element in that measurement's Model2D5, so 1D lines and
            // 3D solids contribute nothing.
            return optelItems.Where(item => item.Items.Count == 1 && item.Items.First().Inhoud != null).SelectMany(item => item.Items.First().Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe2DElement>()).Sum(vlak => vlak.Oppervlak.Buitenkant.Lengte());
        }

        /// <summary>
        /// Parses window XML. It returns one tuple per Kozijnonderdeel element whose lowercased
        /// Type text passes the filter. Each tuple holds the part's geometry and its numeric
        /// properties.
        /// </summary>
        public static IEnumerable<Tuple<DhGeInhoud, Dictionary<string, double>>> KozijnOnderdelen(string kozijnXml, Func<string, bool> onderdeelTypeFilter)
        {
            // A null or empty string gives an empty list without parsing.
            if (String.IsNullOrEmpty(kozijnXml))
            {
                return new List<Tuple<DhGeInhoud, Dictionary<string, double>>>();
            }
            try
            {
                // ToList forces every part to be built inside the try. An error in any single
                // part, such as a missing Type or Geometrie element, therefore empties the whole
                // result.
                return XDocument.Parse(kozijnXml).Descendants("Kozijnonderdeel").Where(node => onderdeelTypeFilter.Invoke(node.Element("Type").Value.ToLowerInvariant())).Select(onderdeel =>
                {
                    DhGeInhoud inhoud = new DhGeInhoud();
                    XmlDocument inhoudXml = new XmlDocument();
                    // The Geometrie element is copied into an XmlDocument because
                    // DhGeInhoud.XmlRead works on XmlNode. It reads the nested
                    // DhGeometrie.DhGeInhoud element.
                    using (var reader = onderdeel.Element("Geometrie").CreateReader())
                    {
                        inhoudXml.Load(reader);
                    }
                    inhoud.XmlRead(inhoudXml["Geometrie"]["DhGeometrie.DhGeInhoud"]);

                    // Every descendant whose full text parses as a double with the current culture
                    // becomes an entry, keyed by element name. Two numeric descendants with the
                    // same name make ToDictionary throw, which empties the whole result.
                    Dictionary<string, double> eigenschappen = onderdeel.Descendants().Where(node =>
                    {
                        double newDouble = 0.0;
                        return Double.TryParse(node.Value, out newDouble);
                    }).ToDictionary(eigenschap => eigenschap.Name.ToString(), eigenschap => Double.Parse(eigenschap.Value));

                    return Tuple.Create(inhoud, eigenschappen);
                }).ToList();
            }
            catch
            {
                // Any failure, including invalid XML or a filter that throws, is reported as an
                // empty list.
                return new List<Tuple<DhGeometrie.DhGeInhoud, Dictionary<string, double>>>();
            }
        }

        public static string KozijnMerk(string kozijnXml)
        {
            try
            {
                // Returns the text of the first Merk element anywhere in the document. Null input,
                // invalid XML or a missing Merk all give an empty string.
                return XDocument.Parse(kozijnXml).Descendants("Merk").First().Value;
            }
            catch
            {
                return "";
            }
        }

        public static string KozijnMerk(DhInstantie kozijnInstantie)
        {
            var merk = "";
            try
            {
                // Reads the "kozijnmerk" item. The brand is returned only when the item is a
                // string property with a value; otherwise the result is an empty string.
                // Exceptions from the lookup are swallowed.
                var eigenschap = kozijnInstantie.Items["kozijnmerk"] as DhItemEigenschap;
                if (eigenschap != null && eigenschap.WaardeType == eItemWaardeType.DhString && eigenschap.Waarde != null)
                {
                    merk = eigenschap.Waarde as String;
                }
            }
            catch { }

            return merk;
        }

        /// <summary>
        ///  Bepaal kozijngeometrie uit een Recourcecode met een 
        ///  Kozijnonderdeel namn="gat" Type="Raam"/> en dan vullen met alle
        ///  Glasvelden.
        /// </summary>
        public static DhGeOppervlakken KozijnGlasvlakken(DhInstantie kozijnInstantie, IEnumerable<OptelItem> optelItems)
        {
            // glas waardes soms ook benoemd als Beglazing
            DhGeOppervlakken resultaat = new DhGeOppervlakken();
            // Maps build item names to filters on the lowercased part Type. Several names share
            // the "glas" filter. Names not in this table produce no parts.
            Dictionary<string, Func<string, bool>> typeFilters = new Dictionary<string, Func<string, bool>>()
            {
                {"panelen", s => s.Contains("paneel")},
                {"ventilatierooster", s => s.Contains("ventilatie")},
                {"beglazing", s => s.Contains("glas")},
                {"glas", s => s.Contains("glas")},
                {"vullingen", s => s.Contains("glas")},
                {"deur", s => s.Contains("deur")},
                {"kozijnprofiel", s => s.Contains("profiel")},
                {"raam", s => s.Contains("raam") || s.Contains("ramen")},
            };

            // Walks every build item of the window instance. Only items whose value is a relation
            // to other objects are processed.
            var opbouwItems = kozijnInstantie.GeefOpbouwItems();
            for (var i = 0; i < opbouwItems.Count; i++)
            {
                var opbouwItem = kozijnInstantie.GeefOpbouwItems()[i];
                var relatie = opbouwItem.Waarde as DhRelatie;
                if (relatie != null)
                {
                    try
                    {
                        // Parts are gathered from every measurement's XML with the filter chosen
                        // by the item's exact name. Parts without geometry are dropped.
                        List<Tuple<DhGeInhoud, Dictionary<string, double>>> vrijstaandeonderdelen1DType = typeFilters.ContainsKey(opbouwItem.Naam)
                                                                                                              ? optelItems.SelectMany(waarde => waarde.Items).
                            SelectMany(meetwaarde => KozijnOnderdelen(meetwaarde.GemetenWaardeAlsString, typeFilters[opbouwItem.Naam]))
                            .ToList().Where(onderdeel => onderdeel.Item1 != null).ToList()
                                                                                                              : new List<Tuple<DhGeInhoud, Dictionary<string, double>>>();
                        // The matching parts become 2D elements. This list drives all of the
                        // branches below.
                        var elementen = OppervlakteElementen(vrijstaandeonderdelen1DType.Select(onderdeel => onderdeel.Item1).ToList());

                        // For "vullingen" every surface of the matching parts is added once. The
                        // relation loop is then skipped, so the related objects are not inspected.
                        if (opbouwItem.Naam.ToLower() == "vullingen") // alleen de glasoppervlakte is nodig
                        {
                            foreach (DhGeOppervlak opp in elementen.Select(elem2D => elem2D.Oppervlak))
                            {
                                resultaat.Add(opp);
                            }
                            continue;
                        }

                        // Walks each object in the relation. Each object is looked up in the
                        // instance's model by the id stored in the relation.
                        for (var j = 0; j < relatie.Count; j++)
                        {
                            var inbouwObject = kozijnInstantie.Model[relatie[j]];
                            if (elementen.Any())
                            {
                                // For glass items, surfaces are added once per related object. The
                                // default candidates are all surfaces of the matching parts.
                                if (opbouwItem.Naam.ToLower() == "glas" || opbouwItem.Naam.ToLower() == "beglazing")
                                {
                                    var kandidaatGlasVlakken = elementen.Select(elem2D => elem2D.Oppervlak);
                                    if (opbouwItem.Naam.ToLower() == "glas" || opbouwItem.Naam.ToLower() == "beglazing")
                                    {

                                        // When the related object's "Lokatie" property holds a 3D
                                        // element with outer surfaces, those surfaces replace the
                                        // XML candidates for this object.
                                        var locatieProp = inbouwObject.Items["Lokatie"] as DhItemEigenschap;
                                        if (locatieProp != null)
                                        {
                                            if (locatieProp.Waarde is DhGeElement)
                                            {
                                                var ge3D = locatieProp.Waarde as DhGe3DElement;
                                                if (ge3D != null)
                                                {
                                                    if (ge3D.Buitenkant.Oppervlakken.Count > 0)
                                                    {
                                                        kandidaatGlasVlakken = ge3D.Buitenkant.Oppervlakken;
                                                    }
                                                }
                                            }
                                        }

                                        foreach (DhGeOppervlak opp in kandidaatGlasVlakken)
                                        {
                                            resultaat.Add(opp);
                                        }
                                    }
                                }
                            }

#pragma warning disable S109 // Magic numbers should not be used
                            // Window and door handling runs only on the first related object, and
                            // only when matching parts were found, so their surfaces are added
                            // once per build item.
                            if (j == 0 && elementen.Any())
                            {
                                if (opbouwItem.Naam.ToLower() == "raam" || opbouwItem.Naam.ToLower() == "deur")
                                {
                                    // Built-in parts are gathered from every measurement, using
                                    // Types that contain "inbouwelement", whatever the build
                                    // item's name is.
                                    List<Tuple<DhGeInhoud, Dictionary<string, double>>> vrijstaandeonderdelenInbouw = optelItems.SelectMany(waarde => waarde.Items).
                                        SelectMany(meetwaarde => KozijnOnderdelen(meetwaarde.GemetenWaardeAlsString, s => s.Contains("inbouwelement")))
                                        .ToList().Where(onderdeel => onderdeel.Item1 != null).ToList();
                                    List<DhGe2DElement> glasVelden = null;
                                    if (opbouwItem.Naam.ToLower() == "deur")
                                    {
                                        // A door takes the first 2D element from each built-in
                                        // part. Without built-in parts it falls back to the door's
                                        // own surfaces.
                                        if (vrijstaandeonderdelenInbouw != null && vrijstaandeonderdelenInbouw.Count > 0)
                                        {
                                            glasVelden = vrijstaandeonderdelenInbouw.Select(inbouwdeel =>
                                            {
                                                DhGeElementen model = inbouwdeel.Item1.Container.Model2D5;
                                                // A model whose bounding box has zero length counts
                                                // as empty, so the display model of section 0 is
                                                // used instead. First throws if neither model holds
                                                // a 2D element, and the catch then drops this build
                                                // item.
                                                if (model.BoundingBox.Lengte == 0)
                                                {
                                                    model = inbouwdeel.Item1.Container.Snedes[0].GeefAfbeeldModel();
                                                }
                                                return model.AsEnumerable().OfType<DhGe2DElement>().First();
                                            }).ToList();
                                        }
                                        else
                                        {
                                            // No built-in parts means the door's own part surfaces
                                            // are used as the glass fields.
                                            glasVelden = elementen.ToList();
                                        }
                                        foreach (var glasVeld in glasVelden)
                                        {
                                            resultaat.Add(glasVeld.Oppervlak);
                                        }
                                    }
                                    else
                                    {
                                        if (vrijstaandeonderdelenInbouw != null && vrijstaandeonderdelenInbouw.Count > 0)
                                        {
                                            // A window takes every 2D element of every built-in
                                            // part. It keeps an element when BoxInRuim holds
                                            // between some window element's bounding box and that
                                            // element's box.
                                            glasVelden = vrijstaandeonderdelenInbouw.SelectMany(inbouwdeel =>
                                            {
                                                DhGeElementen model = inbouwdeel.Item1.Container.Model2D5;
                                                if (model.BoundingBox.Lengte == 0)
                                                {
                                                    model = inbouwdeel.Item1.Container.Snedes[0].GeefAfbeeldModel();
                                                }
                                                return model.AsEnumerable().OfType<DhGe2DElement>();
                                            }).Where(elem => elementen.Any(raam => raam.BoundingBox.BoxInRuim(elem.BoundingBox))).ToList();
                                        }
                                        else
                                        {
                                            glasVelden = elementen.ToList();
                                        }
                                        foreach (var glasVeld in glasVelden)
                                        {
                                            resultaat.Add(glasVeld.Oppervlak);
                                        }
                                    }
                                }
                            }
                        }



#pragma warning restore S109 // Magic numbers should not be used
                    }
                    catch { }
                }
            }

            // Exceptions inside a build item are swallowed per item, so the surfaces gathered from
            // earlier items are still returned.
            return resultaat;
        }

        /// <summary>
        /// Flattens a list of geometries into their 2D elements. On any exception it returns null
        /// instead of a list.
        /// </summary>
        public static IEnumerable<DhGe2DElement> OppervlakteElementen(List<DhGeInhoud> inhouden)
        {
            IEnumerable<DhGe2DElement> elem = null;
            try
            {
                // ToList inside the try makes every geometry be read here, so exceptions are
                // caught in this method and not later by the caller.
                elem = inhouden.SelectMany(inhoud =>
                {
                    // With an empty Model2D5 it falls back to section 0. It takes the section's
                    // own 2D elements plus the 2D elements inside its fixed-shape definitions, in
                    // that order.
                    if (inhoud.Container.Model2D5.Count == 0)
                    {
                        new DhGe3DModel();
                        List<DhGe2DVormvasteDefinitie> buitenmodel = inhoud.Container.Snedes[0].AsEnumerable().OfType<DhGe2DVormvasteDefinitie>().ToList();
                        return inhoud.Container.Snedes[0].AsEnumerable().OfType<DhGe2DElement>().Concat(buitenmodel.SelectMany(p => p.AsEnumerable().OfType<DhGe2DElement>())).ToList();
                    }
                    // A filled Model2D5 is used as is, and section 0 is ignored.
                    return inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe2DElement>();
                }).ToList();
            }

            catch (Exception wtf)
            {
                // The message is read but not used further, and elem stays null.
                var msg = wtf.Message;
            }

            // Null here means the conversion failed. An empty list means no 2D elements were
            // found.
            return elem;
        }

        /// <summary>
        /// Bepalen totaal voor alle optelitems.
        /// </summary>
        public static double TotaalWaarde(IEnumerable<OptelItem> optelItems, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde teMetenWaarde)

        {
            // Length of one measurement. It is the summed polyline length of the 1D elements in
            // Model2D5. If there is no geometry or the model is empty, it uses the numeric
            // measured value, but only when magAlleenWaarde is true; every call here passes true.
            Func<DhMeetwaarde, bool, double> lengte = delegate (DhMeetwaarde item, bool magAlleenWaarde)
            {
                if (item.Inhoud == null || item.Inhoud.Container.Model2D5.Count == 0)
                {
                    if (!magAlleenWaarde)
                    {
                        return 0d;
                    }
                    return item.GemetenWaardeAlsDouble;
                }

                // Only 1D elements count, so a model with just surfaces or solids gives 0, not the
                // measured value.
                return item.Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe1DElement>().Select(elem => elem.Polylijn.Lengte()).Sum();
            };
            // Area of one measurement. It adds the areas of the 2D surfaces to the areas enclosed
            // by closed 1D polylines. Without geometry it returns the numeric measured value.
            Func<DhMeetwaarde, double> oppervlakte = delegate (DhMeetwaarde item)
            {
                if (item.Inhoud == null)
                {
                    return item.GemetenWaardeAlsDouble;
                }
                var elementen = item.Inhoud.Container.Model2D5.AsEnumerable();
                double totaalOpp = elementen.OfType<DhGe2DElement>().Select(elem => elem.Oppervlak.Oppervlakte()).Sum();
                double vlakken = elementen.OfType<DhGe1DElement>().Select(elem => elem.Polylijn).Where(poly => poly.IsGesloten()).Select(poly => new DhGePolygoon(poly).Oppervlakte()).Sum();
                return totaalOpp + vlakken;
            };

            double totaal1 = 0;
            double totaal2 = 0;

            // For OppervlakteMetOmtrek, totaal1 uses items whose first measurement has geometry
            // and whose other measurements have none. It collects closed polylines, global 2D
            // outlines with their holes, extrusion bases, and the lowest face of other solids,
            // runs them through SplitsOp so overlaps are counted once, and sums the areas. totaal2
            // adds the product of the first two lengths for multi-measurement items, plus length
            // times the first element's height for single BoxLengteMetHoogte measurements.
            if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetOmtrek)
            {
                // eerste som: oppervlakte van de opgesplitste vlakken uit de geometrie
                totaal1 = SplitsOp((from item in optelItems
                                    where item.Items.First().Inhoud != null && item.Items.Skip(1).All(i => i.Inhoud == null || i.Inhoud.Container.Model2D5.Count == 0)
                                    let elements = item.Items.First().Inhoud.Container.Model2D5.AsEnumerable()
                                    let polylines = elements.OfType<DhGe1DElement>().Select(e => e.Polylijn).Where(poly => poly.PolylijnPunten.Last.Equals(poly.PolylijnPunten[0])).Select(poly => new DhGePolygoon(poly))
                                    let polygons = elements.OfType<DhGe2DElement>().SelectMany(e => new DhGePolygoon[] { e.Oppervlak.Buitenkant }.Concat(e.Oppervlak.Gaten.AsEnumerable()).Select(poly => e.Oppervlak.BasisVlak.TransformeerNaarGlobaal(poly)))
                                    let bases = elements.OfType<DhGe3DExtrusie>().Select(e => e.Buitenkant.Oppervlakken[0].BasisVlak.TransformeerNaarGlobaal(e.Basis.Buitenkant))
                                    let rdfBases = elements.OfType<DhGe3DElement>().Where(e => !(e is DhGe3DExtrusie)).Select(e =>
                                    {
                                        // Of a non-extruded solid, the face with the smallest ZMax
                                        // is taken as its footprint and transformed to global
                                        // coordinates.
                                        DhGeOppervlak laagsteVlak = e.Buitenkant.Oppervlakken.OrderBy(opp => opp.BoundingBox.ZMax).First();
                                        return laagsteVlak.BasisVlak.TransformeerNaarGlobaal(laagsteVlak.Buitenkant);
                                    })
                                    from elem in polygons.Concat(polylines).Concat(bases).Concat(rdfBases)
                                    select elem).ToList()).AsEnumerable().Select(opp => opp.Oppervlakte()).Sum();

                // tweede som: omtrek x waarde, en lengte x elementhoogte
                totaal2 = optelItems.Where(item => (item.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetOmtrek ||
                                                    item.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetHoogte) && item.Items.Count > 1)
                              .Select(item => lengte(item.Items[0], true) * lengte(item.Items[1], true)).Sum() +
                          optelItems.Where(item => item.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetOmtrek && item.Items.Count == 1 &&
                                                   item.Items[0].TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.BoxLengteMetHoogte &&
                                                   item.Items[0].Inhoud != null && item.Items[0].Inhoud.Container.Model2D5.Count > 0)
                              .Select(item => lengte(item.Items[0], true) * item.Items[0].Inhoud.Container.Model2D5[0].HoogteInfo.ElementHoogte).Sum();
            }
            else if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhKozijn)
            {
                // A window total is the summed hole area from KozijnOppervlakte. The fallback sum
                // below is added to it.
                totaal1 += KozijnOppervlakte(optelItems);
            }
            else if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetHoogte)
            {
                // Volume of each extrusion in the first measurement is base area times path
                // length. For example, a base of 4 and a path of 2.5 give 10.
                totaal1 = optelItems.Where(item => item.Items.Count >= 1 && item.Items.First().Inhoud != null && item.Items.First().Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe3DExtrusie>().Any()).Where(item => item.Items.First().Inhoud != null).SelectMany(item => item.Items.First().Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe3DExtrusie>()).Select(extrusie => extrusie.Basis.Oppervlakte() * extrusie.Pad.Lengte()).Sum();
                // Items without solids are multiplied out. Three measurements give
                // length×length×length, for example 2×3×4 = 24. Two measurements give area×length.
                totaal2 = optelItems.Where(item => item.Items.Count == 3).Select(item => lengte(item.Items[0], true) * lengte(item.Items[1], true) * lengte(item.Items[2], true)).Sum() +
                          optelItems.Where(item => item.Items.Count == 2).Select(item => oppervlakte(item.Items[0]) * lengte(item.Items[1], true)).Sum();
            }
            else if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhLengte ||
                    teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.LengteMetHoogte)
            {
                // For lengths, every measurement of every item with geometry adds the polyline
                // length of its 1D elements.
                totaal1 = optelItems.SelectMany(optelItem => optelItem.Items, (optelItem, item) => new { optelItem, item }).Where(a => a.item.Inhoud != null).SelectMany(a => a.item.Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe1DElement>(), (a, elem) => elem.Polylijn.Lengte()).Sum();
            }
            else if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.Aantal)
            {
                // Counts rely only on the fallback sum of item values below.
                totaal2 = 0;
            }
            else if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.HoekInhoud)
            {
                // The angle is taken from the first polyline found among all measurements' 1D
                // elements. Without one, totaal1 stays 0.
                DhGePolylijn thePad = optelItems.SelectMany(optelItem => optelItem.Items, (optelItem, item) => new { optelItem, item }).Where(a => (a.item.Inhoud != null)).SelectMany(a => a.item.Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe1DElement>()).Select(elem => elem.Polylijn).FirstOrDefault();
                if (thePad != null)
                {
                    if (thePad.Count == 1)
                    {
                        // A polyline with one part gives the counter-clockwise angle from the x
                        // axis to its start direction.
                        totaal1 = HoekCCW(new DhGeRichting(1, 0, 0), thePad.GeefStartRichting());
                    }
                    else
                    {
                        // With more parts, the end direction of the first part is reversed before
                        // the angle to the second part's start direction is taken, which measures
                        // the corner between the two parts.
                        totaal1 = HoekCCW(-thePad[0].GeefEindRichting(), thePad[1].GeefStartRichting());
                    }
                }
            }
            else if (optelItems.Any(item => item.Items.First().Inhoud != null))
            {
                // Any other measurement kind is rejected only when some item's first measurement
                // carries geometry. Without geometry it falls through to the fallback sum.
                throw new NotImplementedException();
            }
            // Fallback: an item adds its stored Waarde when it has exactly one measurement with no
            // usable geometry and an empty measured string.
            totaal2 += optelItems.Where(o =>
            {
                if (o.Items.Count == 1)
                {
                    if (o.Items.First().Inhoud == null || o.Items.First().Inhoud.Container.Model2D5.Count == 0)
                    {
                        // A non-empty string means the value is expected from parsed geometry, so
                        // the item's stored Waarde is skipped.
                        return String.IsNullOrEmpty(o.Items.First().GemetenWaardeAlsString);
                    }
                }

                return false;
            }).Select(o => o.Waarde).Sum();
            if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetOmtrek)
            {
                // Multi-measurement items without geometry in their first measurement also add
                // their stored Oppervlakte.
                totaal2 += optelItems.Where(o => o.Items.Count > 1 && o.Items.First().Inhoud == null).Select(o => o.Oppervlakte).Sum();
            }
            return totaal1 + totaal2;
        }

        public static double HoekCCW(DhGeRichting v1, DhGeRichting v2)
        {
            double dot = v1.x * v2.x + v1.y * v2.y; // dot product
            double det = v1.x * v2.y - v1.y * v2.x; // determinant
            // The result is in degrees, from atan2 of the 2D cross and dot products; z is ignored.
            // For v1=(1,0) and v2=(0,-1), dot is 0 and det is -1, so atan2 gives -90, which
            // becomes 270.
            double angle = (180 / Math.PI) * Math.Atan2(det, dot); // atan2(y, x) or atan2(sin, cos)
            // Negative angles are shifted into the range 0 up to, but not including, 360.
            if (angle < 0)
            {
                angle += 360;
            }

            return angle;
        }

        /// <summary>
        /// De rekenwaarde geometrie van een instantie zit als xml in de Rekenwaarde
        /// Deze functie converteerd die string naar een geometrie object.
        /// </summary>
        /// <param name="instantie"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static DhGeInhoud InstantieXmlNaarGeometrie(DhInstantie instantie, string xml)
        {
            // Chooses a reader by prefix. The serialized geometry prefixes are matched
            // case-insensitively, while "rdf.boolop:" is matched with the default comparison. A
            // null xml throws here.
            if (xml.StartsWith("<DhGeometrie.DhGeInhoud", StringComparison.InvariantCultureIgnoreCase))
            {
                DhGeInhoud geo = new DhGeInhoud();
                XmlDocument xmlGeometrie = new XmlDocument();
                xmlGeometrie.LoadXml(xml);

                // The whole text is a single serialized geometry, so its first node is read
                // straight into a DhGeInhoud.
                geo.XmlRead(xmlGeometrie.FirstChild);
                return geo;
            }
            else if (xml.StartsWith("<DhGeometrie.DhGe3DExtrusie", StringComparison.InvariantCultureIgnoreCase))
            {
                // A single serialized extrusion is wrapped into a new container as the only
                // element of its Model2D5.
                DhGe3DElement geo = new DhGe3DExtrusie();
                XmlDocument xmlGeometrie = new XmlDocument();
                xmlGeometrie.LoadXml(xml);

                geo.XmlRead(xmlGeometrie.FirstChild);
                DhGeInhoud inhoud = new DhGeInhoud();
                inhoud.Container = new DhGeGeometrie();
                inhoud.Container.Model2D5.Add(geo);
                return inhoud;
            }
            else if (xml.StartsWith("<DhGeometrie.DhGeOppervlak", StringComparison.InvariantCultureIgnoreCase))
            {
                // A single surface is wrapped as a 2D element in a new container.
                DhGeOppervlak geo = new DhGeOppervlak();
                XmlDocument xmlGeometrie = new XmlDocument();
                xmlGeometrie.LoadXml(xml);

                geo.XmlRead(xmlGeometrie.FirstChild);
                DhGeInhoud inhoud = new DhGeInhoud();
                inhoud.Container = new DhGeGeometrie();
                inhoud.Container.Model2D5.Add(new DhGe2DElement(geo));
                return inhoud;
            }
            else if (xml.StartsWith("<DhGeometrie.DhGeBasisVlakPlat", StringComparison.InvariantCultureIgnoreCase))
            {
                // A flat base plane is wrapped as a model placement with an empty code.
                DhGeBasisVlakPlat geo = new DhGeBasisVlakPlat();
                XmlDocument xmlGeometrie = new XmlDocument();
                xmlGeometrie.LoadXml(xml);

                geo.XmlRead(xmlGeometrie.FirstChild);
                DhGeInhoud inhoud = new DhGeInhoud();
                inhoud.Container = new DhGeGeometrie();
                inhoud.Container.Model2D5.Add(
                    new DhGeModelPlaatsing(geo)
                    {
                        Code = ""
                    });
                return inhoud;
            }
            else if (xml.StartsWith("rdf.boolop:"))
            {
                DhGeBooleanOperation geo = new DhGeBooleanOperation();
                // Substring(11) skips the 11 characters of "rdf.boolop:". The rest is Base64 for
                // binary data, which is read into a boolean operation and stored as a solid
                // element.
                BinaryReader binReader = new BinaryReader(new System.IO.MemoryStream(Convert.FromBase64String(xml.Substring(11))));

                geo.Read(binReader);
                DhGeInhoud inhoud = new DhGeInhoud();
                inhoud.Container = new DhGeGeometrie();
                inhoud.Container.Model2D5.Add(new DhGeMassiefElement()
                {
                    Vorm = geo
                });
                return inhoud;
            }

            //Parse XML
            XDocument geometrie = XDocument.Parse(xml);
            // Below, plain XML with a root of polylijn, polygoon or extrusie is handled. Style ids
            // are set as in VerwerkGeometrie.
            DhGeAfbeeldstijlDefinitie afbeeldstijl = DataExtractor.BepaalAfbeeldstijlDefinitie(instantie);
            if (afbeeldstijl == null)
            {
                afbeeldstijl = new DhGeAfbeeldstijlDefinitie();
            }
            DhGeInvalshoek invalshoek = new DhGeInvalshoek();
            invalshoek.Dimensie = DimensieType.Dimensie2D;
            // Each punt element gives a point from its first x, y and z descendants, parsed with
            // the current culture. The query is lazy and is parsed again on each enumeration.
            IEnumerable<DhGePunt> punten = geometrie.Descendants("punt").Select(p =>
                new DhGePunt(Double.Parse(p.Descendants("x").First().Value),
                             Double.Parse(p.Descendants("y").First().Value),
                             Double.Parse(p.Descendants("z").First().Value)));

            // geef de instantie terug met polylijnen en hoekpunten.
            DhGeGeometrie result = new DhGeGeometrie();

            // A polylijn root becomes one 1D element through the points in document order.
            if (geometrie.Root.Name == "polylijn")
            {
                DhGeElement element = new DhGe1DElement(Polylijn(punten))
                {
                    AfbeeldenIn2D5 = true,
                    MateriaalId = DhGeElement.ZonderMateriaalId,
                    SchaalSet = new DhGeSchaalSet(true)
                };
                result.Model2D5.Add(element);
                element.ZetStijlObjectIds(afbeeldstijl, invalshoek, result);
            }
            else if (geometrie.Root.Name == "polygoon")
            {
                // Two points are taken as opposite corners of a box. For (0,0) and (4,3), a is
                // (0,3) and b is (4,0), which gives the four corners (0,0), (0,3), (4,3), (4,0) at
                // the first point's z.
                if (punten.Count() == 2)
                {
                    DhGePunt a = new DhGePunt(punten.First().x, punten.Last().y, punten.First().z);
                    DhGePunt b = new DhGePunt(punten.Last().x, punten.First().y, punten.First().z);
                    punten = new List<DhGePunt> { punten.First(), a, punten.Last(), b };
                }
                // Fewer than three points produce no element, but a container that is empty but
                // not null is still returned.
                if (punten.Count() > 2)
                {
                    DhGeElement element = new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(), Polygoon(punten)))
                    {
                        AfbeeldenIn2D5 = true,
                        SchaalSet = new DhGeSchaalSet(true),
                        MateriaalId = DhGeElement.ZonderMateriaalId
                    };
                    result.Model2D5.Add(element);
                    element.ZetStijlObjectIds(afbeeldstijl, invalshoek, result);
                }
            }
            else if (geometrie.Root.Name == "extrusie")
            {
                // The height is read from the first hoogte element. A height of zero or less turns
                // the outline into a flat surface instead of a solid.
                double hoogte = double.Parse(geometrie.Descendants("hoogte").First().Value);
                if (hoogte > 0)
                {
                    // The outline is flattened to z 0 and extruded upward from the origin by the
                    // given height.
                    DhGe3DElement element = new DhGe3DExtrusie(new DhGeOppervlak(new DhGeBasisVlakPlat(), Polygoon(punten.Select(p => new DhGePunt(p.x, p.y, 0)))),
                                                               new DhGePunt(),
                                                               new DhGeLijnSegment(new DhGeRichting(0, 0, hoogte)),
                                                               new DhGeRichting(1, 0, 0))
                    {
                        AfbeeldenIn2D5 = true,
                        SchaalSet = new DhGeSchaalSet(true),
                        MateriaalId = DhGeElement.ZonderMateriaalId
                    };
                    result.Model2D5.Add(element);
                    element.ZetStijlObjectIds(afbeeldstijl, invalshoek, result);
                    // The solid is then lifted to the first point's z, which restores the level
                    // lost by flattening.
                    DhGeTransformatie transformatie = new DhGeTransformatie();
                    transformatie.Verplaats(new DhGePunt(0, 0, punten.First().z));
                    element.Transformeer(transformatie);
                }
                else
                {
                    DhGeElement element = new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(), Polygoon(punten)))
                    {
                        AfbeeldenIn2D5 = true,
                        SchaalSet = new DhGeSchaalSet(true),
                        MateriaalId = DhGeElement.ZonderMateriaalId
                    };
                    result.Model2D5.Add(element);
                    element.ZetStijlObjectIds(afbeeldstijl, invalshoek, result);
                }
            }
            else
            {
                // Any other root name gives null, which the caller takes as "no geometry".
                return null;
            }

            return new DhGeInhoud()
            {
                Container = result
            };
        }

        /// <summary>
        /// Bepalen totaal voor alle optelitems met schaalfactor.
        /// </summary>
        public static double TotaalVanOptelItems(IEnumerable<OptelItem> optelItems, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde teMetenWaarde, int schaalFactor)

        {
            // Unlike TotaalWaarde, any measurement with geometry uses its summed 1D lengths, even
            // when that sum is 0. Only measurements without geometry use the numeric measured
            // value.
            Func<DhMeetwaarde, double> lengte = (item) =>
            {
                if (item.Inhoud != null)
                {
                    return item.Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe1DElement>().Select(elem => elem.Polylijn.Lengte()).Sum();
                }

                return item.GemetenWaardeAlsDouble;
            };

            // Same area rule as in TotaalWaarde: 2D surface areas plus the areas enclosed by
            // closed polylines, or the numeric value when there is no geometry.
            Func<DhMeetwaarde, double> oppervlakte = delegate (DhMeetwaarde item)
            {
                if (item.Inhoud == null)
                {
                    return item.GemetenWaardeAlsDouble;
                }
                var elementen = item.Inhoud.Container.Model2D5.AsEnumerable();
                double totaalOpp = elementen.OfType<DhGe2DElement>().Select(elem => elem.Oppervlak.Oppervlakte()).Sum();
                double vlakken = elementen.OfType<DhGe1DElement>().Select(elem => elem.Polylijn).Where(poly => poly.IsGesloten()).Select(poly => new DhGePolygoon(poly).Oppervlakte()).Sum();
                return totaalOpp + vlakken;
            };

            double totaal1 = 0;
            double totaal2 = 0;

            // Only single-measurement items with geometry feed SplitsOp here. It uses the closed
            // polylines and the outer boundaries of 2D elements only, without holes, global
            // transformation or solids. Every item with more than one measurement then adds the
            // product of its first two lengths.
            if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetOmtrek)
            {
                // eerste som: oppervlakte van de opgesplitste vlakken uit de geometrie
                totaal1 = SplitsOp(from item in optelItems
                                   where item.Items.Count == 1
                                   where item.Items.First().Inhoud != null
                                   let elements = item.Items.First().Inhoud.Container.Model2D5.AsEnumerable()
                                   let polylines = elements.OfType<DhGe1DElement>().Select(e => e.Polylijn).Where(poly => poly.PolylijnPunten.Last.Equals(poly.PolylijnPunten[0])).Select(poly => new DhGePolygoon(poly))
                                   let polygons = elements.OfType<DhGe2DElement>().Select(e => e.Oppervlak.Buitenkant)
                                   from elem in polygons.Concat(polylines)
                                   select elem).AsEnumerable().Select(opp => opp.Oppervlakte()).Sum();

                // Tweede som is waarde1 * waarde2

                totaal2 = optelItems.Where(item => item.Items.Count > 1).Select(item => lengte(item.Items[0]) * lengte(item.Items[1])).Sum();
            }
            else if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetHoogte)
            {
                // Extrusion volumes, base area times path length, come only from items with a
                // single measurement.
                totaal1 = optelItems.Where(item => item.Items.Count == 1).Where(item => item.Items.First().Inhoud != null).SelectMany(item => item.Items.First().Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe3DExtrusie>()).Select(extrusie => extrusie.Basis.Oppervlakte() * extrusie.Pad.Lengte()).Sum();
                // Failures in the products below are swallowed, which leaves totaal2 at 0.
                try
                {
                    // omtrek / lengte
                    totaal2 = optelItems.Where(item => item.Items.Count == 3).Select(item => lengte(item.Items[0]) * lengte(item.Items[1]) * lengte(item.Items[2])).Sum() +
                              optelItems.Where(item => item.Items.Count == 2).Select(item => oppervlakte(item.Items[0]) * lengte(item.Items[1])).Sum() +
                              optelItems.Where(item => item.Items.Count == 1 && item.Items[0].Inhoud != null && item.Items[0].Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe3DElement>().Count() == 1 && !item.Items[0].Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe3DExtrusie>().Any()).Select(item => item.Waarde).Sum();

                }
                catch (Exception err)
                {
                    var msg = err.Message;
                }
            }
            else if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.Aantal)
            {
                // Counts rely only on the fallback sum below.
                totaal2 = 0;
            }
            else if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhLengte)
            {
                // Only items with one measurement that has geometry add their 1D polyline lengths.
                totaal1 = optelItems.Where(item => item.Items.Count == 1 && item.Items.First().Inhoud != null).SelectMany(item => item.Items.First().Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe1DElement>(), (item, lijn) => new { item, lijn }).Sum(a => a.lijn.Polylijn.Lengte());
            }
            else if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.HoekInhoud)
            {
                // Same angle rule as in TotaalWaarde: the first polyline found, measured from the
                // x axis or between its first two parts.
                DhGePolylijn thePad = optelItems.SelectMany(optelItem => optelItem.Items, (optelItem, item) => new { optelItem, item }).Where(a => (a.item.Inhoud != null)).SelectMany(a => a.item.Inhoud.Container.Model2D5.AsEnumerable().OfType<DhGe1DElement>()).Select(elem => elem.Polylijn).FirstOrDefault();
                if (thePad != null)
                {
                    if (thePad.Count == 1)
                    {
                        totaal1 = HoekCCW(new DhGeRichting(1, 0, 0), thePad.GeefStartRichting());
                    }
                    else
                    {
                        totaal1 = HoekCCW(-thePad[0].GeefEindRichting(), thePad[1].GeefStartRichting());
                    }
                }

            }
            else if (optelItems.Any(item => item.Items.First().Inhoud != null))
            {
                // DhKozijn and LengteMetHoogte have no branch here, so they reach this check. If
                // any item's first measurement carries geometry, they throw.
                throw new DhException("Fout: Niet ondersteunde meetactie");
            }

            // DhKozijn is excluded from the fallback sum, so for windows the total is 0 unless the
            // check above throws.
            if (teMetenWaarde != DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhKozijn)
            {
                totaal2 += optelItems.Where(o =>
                {
                    if (o.Items.Count == 1)
                    {
                        if (o.Items.First().Inhoud == null || o.Items.First().Inhoud.Container.Model2D5.Count == 0)
                        {
                            return String.IsNullOrEmpty(o.Items.First().GemetenWaardeAlsString);
                        }
                    }

                    return false;
                }).Select(o => o.Waarde).Sum();
            }
            // The total is divided by the scale factor in double arithmetic. A factor of 2, for
            // example, halves it, and a factor of 0 gives infinity or NaN.
            return (totaal1 + totaal2) / schaalFactor;
        }

        /// <summary>
        /// Copies the points in order into a new point list and builds an open polyline from them.
        /// </summary>
        private static DhGePolylijn Polylijn(IEnumerable<DhGePunt> vertices)
        {
            DhGePunten punten = new DhGePunten();

            foreach (DhGePunt vertex in vertices)
            {
                punten.Add(vertex);
            }
            return new DhGePolylijn(punten);
        }

        private static DhGePolygoon Polygoon(IEnumerable<DhGePunt> vertices)
        {
            DhGePunten punten = new DhGePunten();

            foreach (DhGePunt vertex in vertices)
            {
                punten.Add(vertex);
            }
            DhGePolygoon result = new DhGePolygoon(punten);
            // Sluit closes the outline, so the caller does not need to repeat the first point at
            // the end.
            result.Sluit();
            return result;
        }


        /// <summary>
        /// Turns possibly overlapping outlines into surfaces. It cuts them at mutual crossings,
        /// nests smaller pieces as holes of larger ones, and subtracts shared intersections so
        /// overlapping area is not counted twice. An empty input gives an empty result.
        /// </summary>
        public static DhGeOppervlakken SplitsOp(IEnumerable<DhGePolygoon> polygonen)
        {
            if (!polygonen.Any())
            {
                return new DhGeOppervlakken();
            }

            // Self-intersecting outlines are split first. The pieces are sorted by descending area
            // so containers come before what they contain.
            var polygoons = polygonen.SelectMany(poly => poly.SplitsZelfSnijdend() ).OrderByDescending(poly => poly.Oppervlakte()).ToList();

            // Every pair is cut against each other, including each polygon with itself.
            // SnijEnSplits changes the polygons in the list in place.
            foreach (DhGePolygoon polyA in polygoons)
            {
                foreach (DhGePolygoon polyB in polygoons)
                {
                    polyA.SnijEnSplits(polyB);
                }
            }

            DhGeOppervlakken result = new DhGeOppervlakken();

            foreach (DhGePolygoon poly in polygoons)
            {
                // A piece becomes a hole of the latest surface whose outer boundary contains it,
                // provided it is not inside one of that surface's existing holes.
                DhGeOppervlak bevattendeElement = result.LastOrDefault(opp => poly.LigtBinnen(opp.Buitenkant) && !opp.Gaten.Any(gat => poly.LigtBinnen(gat)));
                if (bevattendeElement != null)
                {
                    bevattendeElement.Gaten.Add(poly);
                }
                else
                {
                    // A piece with no container becomes a new surface on a plane with normal
                    // (0,0,1) through the origin.
                    result.Add(new DhGeOppervlak(new DhGeBasisVlakPlat(new DhGeRichting(0, 0, 1), new DhGePunt()), poly));
                }
            }

            // Each surface's base is aligned to the x axis at the origin, the same alignment later
            // applied to the intersections.
            foreach (DhGeOppervlak opp in result)
            {
                opp.TransformeerBasis(DhGeRichting.XAs(), new DhGePunt());
            }

            if (result.Count == 0)
            {
                return new DhGeOppervlakken();
            }

            // Each intersection from BepaalDoorsnede is subtracted in turn from every surface left
            // so far. If there are no intersections, the surfaces are returned unchanged.
            return DhGeOppervlak.BepaalDoorsnede(result).ToList().Aggregate((DhGeOppervlakken)result, (current, isect) =>
            {

                DhGeOppervlakken resultaat = new DhGeOppervlakken();
                isect.TransformeerBasis(DhGeRichting.XAs(), new DhGePunt());

                foreach (DhGeOppervlak item in current)
                {
                    foreach (DhGeOppervlak restvlak in item.GeefVerschil(isect))
                    {
                        resultaat.Add(restvlak);
                    }
                }

                return resultaat;
            });
        }

        /// <summary>
        /// Builds and sends one highlight request to the given receiver for the named file. It uses
        /// a new session id and one control measurement for each measurement that has PAIDs.
        /// </summary>
        public static void StuurOplichtBericht(ePostAdres ontvanger, string bestandsNaam, List<DhMeetwaarde> meetwaarden)
        {
            // The sender is fixed, and the action is always DhOplichten.
            DhBerichtControleOpdrachtNaarApplicatie controleResultaatVerzoek = new DhBerichtControleOpdrachtNaarApplicatie
            {
                Afzender = ePostAdres.MicroStation,
                Ontvanger = ontvanger,
                SessieID = Guid.NewGuid(),
                ControleActie = DhBerichtControleOpdrachtNaarApplicatie.eControleActie.DhOplichten,
                Bestandsnaam = bestandsNaam,
                Metingen = meetwaarden.Where(meetwaarde => meetwaarde.PAIDs.Any()).Select(meetwaarde =>
                {
                    // The measured property is left empty. Only the PAIDs of the measurement are
                    // added, in their stored order.
                    var controleMeting = new DhBerichtControleMeting { TeMetenEigenschap = "" };
                    foreach (string pAId in meetwaarde.PAIDs)
                    {
                        controleMeting.VoegPAIDToe(pAId);
                    }
                    return controleMeting;
                }).ToList<IDhBerichtControleMeting>()
            };
            // The message is built in full before Verstuur is called; measurements without PAIDs
            // have already been dropped.
            controleResultaatVerzoek.Verstuur();
        }
    }
}
