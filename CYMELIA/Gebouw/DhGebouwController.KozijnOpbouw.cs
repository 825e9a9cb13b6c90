/*
 * Writes measurement results onto a measured instance and onto the instances linked from its
 * build-up items, and reports whether any output value was written. The first measured value's
 * WUID is registered with GebouwModel, and when that returns an instance the SOLRADEX frame
 * profile is processed, which decides whether measured area, perimeter and daylight values are
 * written or left as read. For each build-up item whose name has a type filter, matching parts are
 * pulled from every measured value, turned into surface elements, and written as the location,
 * area, perimeter, daylight area and edge lengths of each related instance. Afterwards the
 * measured instance gets its opening location, measured or catalogue columns, perimeter and
 * parapet height, and its first parent construction receives the angle and the area.
 */
using CYMELIA.Diversen;
using LorsaLin;
using DhBerichtenService;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYMELIA.Gebouw
{
    public partial class DhGebouwController
    {
        /// <summary>
        /// Work is done only when teMetenWaarde is GeselecteerdeInstantieEnSubInstanties; any other
        /// value returns false and changes nothing. schaalFactor divides areas only, never
        /// perimeters or lengths, so an area of 2,500,000 with schaalFactor 1,000,000 becomes 2.5
        /// before GeefAfgerondeWaarde is applied with 2.
        /// </summary>
        public bool UpdateSOLRADEXKozijnEnOpbouwItems(DhInstantie teMetenInstantie, int schaalFactor, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde teMetenWaarde, List<OptelItem> gemetenWaarden)
        {
            // Set to true by the branches that write property values; branches that only change a
            // location leave it as it is.
            var uitvoergegevensGewijzigd = false;
            if (teMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.GeselecteerdeInstantieEnSubInstanties)
            {
                DhInstantie instantieGevonden = null;
                // Taken only from the first item of the first measurement; it is used again for
                // the parent angle and for the brand lookup in the catalogue branch.
                DhMeetwaarde meetwaarde = null;
                if (gemetenWaarden != null && gemetenWaarden.Count > 0)
                {
                    if (gemetenWaarden[0].Items.Count > 0)
                    {
                        meetwaarde = gemetenWaarden[0].Items[0];
                    }

                    // With an empty WUID no lookup is done, instantieGevonden stays null, and
                    // later steps take the measured path instead of the catalogue path.
                    if (meetwaarde != null && gemetenWaarden[0].Items[0].WUID != "")
                    {
                        // The out parameter decides the rest of the flow: non-null enables profile
                        // processing, kozijnprofiel perimeter copying and the catalogue column
                        // branch.
                        GebouwModel.VoegWuidStringToe(meetwaarde.WUID, out instantieGevonden);
                    }
                }

                // Stays null unless the profile is processed, and in that state it is still passed
                // to LaagsteZTAwaarde below.
                List<DhGebouwModelKozijnVerzamelData> boundaries = null;
                var solradexKozijnGelezen = false;
                // When a catalogue frame was read, solradexKozijnGelezen is true and the measured area,
                // perimeter and daylight area are not written to the parts, so the catalogue
                // values are kept. Locations and edge lengths are still written.
                if (instantieGevonden != null)
                    solradexKozijnGelezen = VerwerkProfielOpbouwSOLRADEXKozijn(teMetenInstantie, instantieGevonden, out boundaries);

                // Keys are matched exactly against the build-up item name, while each predicate
                // tests a part description for a substring. "glas" and "beglazing" share the same
                // test, and items whose name is not a key get no parts at all.
                Dictionary<string, Func<string, bool>> typeFilters = new Dictionary<string, Func<string, bool>>
                {
                    { "panelen", s => s.Contains("paneel") || s.Contains("panelen") },
                    { "ventilatierooster", s => s.Contains("ventilatie") },
                    { "beglazing", s => s.Contains("glas") },
                    { "glas", s => s.Contains("glas") },
                    { "deur", s => s.Contains("deur") },
                    { "kozijnprofiel", s => s.Contains("profiel") },
                    { "raam", s => s.Contains("raam") || s.Contains("ramen") }
                };

                var opbouwItems = teMetenInstantie.GeefOpbouwItems();
                // The count is read once, before the loop; each pass fetches the item list again
                // by index.
                for (var opbouwItemIndex = 0; opbouwItemIndex < opbouwItems.Count; opbouwItemIndex++)
                {
                    var opbouwItem = teMetenInstantie.GeefOpbouwItems()[opbouwItemIndex] as DhItemOpbouw;
                    var relatie = opbouwItem.Relatie;
                    if (relatie != null)
                    {
                        // Each tuple holds the part geometry in Item1 and its key/value properties
                        // in Item2; parts without geometry are dropped. The list is built from all
                        // measured values together and does not depend on the related instance.
                        var meetonderdelen = typeFilters.ContainsKey(opbouwItem.Naam) && gemetenWaarden != null ? gemetenWaarden.SelectMany(waarde => waarde.Items)
                            .SelectMany(meetwaarde => MeetUtils.KozijnOnderdelen(meetwaarde.GemetenWaardeAlsString, typeFilters[opbouwItem.Naam]))
                            .Where(onderdeel => onderdeel.Item1 != null).ToList() : [];

                        // Every related instance of the item receives the same geometry and the
                        // same derived values, because the part list is computed once per item.
                        for (var idx = 0; idx < relatie.Count; idx++)
                        {
                            var instantie = teMetenInstantie.Model[relatie[idx]];
                            IEnumerable<DhGe2DElement> elementen = null;
                            // If the parts cannot be turned into elements, elementen stays null,
                            // so this instance gets an empty location and every property write
                            // below is skipped.
                            try
                            {
                                elementen = MeetUtils.OppervlakteElementen(meetonderdelen.Select(onderdeel => onderdeel.Item1).ToList()).ToList();                                    
                            }
                            catch (Exception ex)
                            {
                                var excString = ex.Message;
                            }
                            double breedte = 0;
                            double hoogte = 0;
                            if (elementen != null && elementen.Any())
                            {
                                // Total outer area of all elements, unscaled; for example
                                // 1,500,000 plus 1,000,000 gives 2,500,000.
                                var oppervlak = elementen.Select(elem2D => elem2D.Oppervlak.Buitenkant.Oppervlakte()).ToList().Sum();

                                //Dit doen voor alle elementen!
                                var elem3D = new DhGe3DElement();
                                // Each element's surface becomes an outer face of one 3D element,
                                // so the instance location covers all matching parts at once.
                                foreach (var element in elementen)
                                    elem3D.Buitenkant.Add(element.Oppervlak);

                                try
                                {
                                    GebouwModel.WijzigInstantieLokatie(instantie.ObjectId, elem3D);

                                    // breedte holds the rounded scaled area despite its name;
                                    // hoogte starts with the same value and is replaced only for
                                    // glazing items.
                                    breedte = GeefAfgerondeWaarde(oppervlak / schaalFactor, 2);
                                    hoogte = breedte;
                                    if (opbouwItem.Naam.ToLower() == "glas" || opbouwItem.Naam.ToLower() == "beglazing")
                                    {
                                        // Fixed-glass parts are selected by a case-insensitive
                                        // "vast glas" match over all measured values,
                                        // independently of the item's own filtered parts.
                                        var inbouwdelen = gemetenWaarden.SelectMany(waarde => waarde.Items)
                                            .SelectMany(meetwaarde => MeetUtils.KozijnOnderdelen(meetwaarde.GemetenWaardeAlsString, s => s.ToLower().Contains("vast glas")))
                                            .Where(onderdeel => onderdeel.Item1 != null).ToList();

                                        // Collects the geometry of the fixed parts; it replaces
                                        // the location written a few lines above for the same
                                        // instance.
                                        var gehoogdeelGeometrie = new DhGe3DElement();

                                        double oppervlakte = 0.0;
                                        foreach (var inbouwdeel in inbouwdelen)
                                        {
                                            var list = new List<DhGeInhoud>();
                                            list.Add(inbouwdeel.Item1);
                                            var glasElementen = MeetUtils.OppervlakteElementen(list);
                                            var boundary = 1.0;
                                            // The initial 1.0 is overwritten straight away by the
                                            // lowest ZTA value found in the profile boundaries.
                                            boundary = DhGebouwModelKozijnVerzamelData.LaagsteZTAwaarde(boundaries);
                                            // Check op Vast glas of dat het element een afwijkende ZTA waarde heeft

                                            if (inbouwdeel.Item2.Where(s => s.Key.ToLower() == "zta-waarde").Count() == 0 && boundary == 1)
                                            {
                                                // Without a "zta-waarde" property and with a lowest
                                                // boundary value of exactly 1, a built-in element
                                                // lying inside the glass is used instead. Its
                                                // geometry comes from Model2D5, or from the first
                                                // section's image model when Model2D5's bounding box
                                                // has length 0, and it is kept only if a glass
                                                // element's box contains it.
                                                var elementenDieIn = gemetenWaarden.SelectMany(waarde => waarde.Items)
                                                    .SelectMany(meetwaarde => MeetUtils.KozijnOnderdelen(meetwaarde.GemetenWaardeAlsString, s => s.ToLower().Contains("inbouwelement")))
                                                    .Where(onderdeel => onderdeel.Item1 != null).ToList()
                                                    .SelectMany(inbouwdeel => (inbouwdeel.Item1.Container.Model2D5.BoundingBox.Lengte == 0 ? inbouwdeel.Item1.Container.Snedes[0].GeefAfbeeldModel() : inbouwdeel.Item1.Container.Model2D5).OfType<DhGe2DElement>().AsEnumerable())
                                                    .Where(elem => glasElementen.Any(glas => glas.BoundingBox.BoxInRuim(elem.BoundingBox)))
                                                    .ToList();
                                                // Only a single match counts; zero or several
                                                // enclosed built-in elements add nothing for this
                                                // glass part.
                                                if (elementenDieIn.Count == 1)
                                                {
                                                    gehoogdeelGeometrie.Buitenkant.Add(elementenDieIn[0].Oppervlak);
                                                    oppervlakte += elementenDieIn[0].Oppervlak.Buitenkant.Oppervlakte();
                                                }
                                            }
                                            else
                                            {
                                                // Same geometry choice as above, but on the glass
                                                // part itself, and only its first 2D element is
                                                // used.
                                                var vastGlasObject = inbouwdeel.Item1.Container.Model2D5.BoundingBox.Lengte == 0 ? inbouwdeel.Item1.Container.Snedes[0].GeefAfbeeldModel() : inbouwdeel.Item1.Container.Model2D5;
                                                var vast = vastGlasObject.OfType<DhGe2DElement>().AsEnumerable().ToList();
                                                if (vast.Count > 0)
                                                {
                                                    gehoogdeelGeometrie.Buitenkant.Add(vast[0].Oppervlak);
                                                    oppervlakte += vast[0].Oppervlak.Buitenkant.Oppervlakte();
                                                }
                                            }
                                        }
                                        // We hebben nu de omtrek van de vaste delen, dit moet worden afgetrokken van het daglicht oppervlak, vandaar dat we ze toevoegen
                                        GebouwModel.WijzigInstantieLokatie(instantie.ObjectId, gehoogdeelGeometrie);
                                        // hoogte becomes the scaled fixed area, which is written
                                        // as the daylight area for glazing; fixed parts of 400,000
                                        // and 600,000 with schaalFactor 1,000,000 give 1.0.
                                        hoogte = GeefAfgerondeWaarde(oppervlakte / schaalFactor, 2);

                                    }
                                }
                                catch
                                {
                                    // Lokatie kan niet worden toegewezen
                                }

                            }
                            else
                            {
                                // Without elements the location is reset to a 0D element, and the
                                // property values of the instance are left untouched.
                                GebouwModel.WijzigInstantieLokatie(instantie.ObjectId, new DhGe0DElement());
                            }

                            // One try covers every write for this instance, so the first failure
                            // skips all later writes, including the KopieerEigenschap calls.
                            try
                            {
                                if (elementen != null && elementen.Any())
                                {
                                    uitvoergegevensGewijzigd = true;

                                    if (!solradexKozijnGelezen)
                                    {
                                        // The area is taken from breedte, which is the total
                                        // element area divided by schaalFactor.
                                        GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "oppervlakte", breedte);
                                    }

                                    if (!solradexKozijnGelezen)
                                    {
                                        // The perimeter is the sum of outer boundary lengths and
                                        // is not divided by schaalFactor.
                                        var omtrek = elementen.Select(elem2D => elem2D.Oppervlak.Buitenkant.Lengte()).Sum();
                                        GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "omtrek", GeefAfgerondeWaarde(omtrek, 2));
                                    }
                                    // Runs whether or not catalogue values were kept, as soon as
                                    // measured elements exist.
                                    opbouwItem.VerwijderDefaults();

                                }

                                if (elementen != null && elementen.Any())
                                {
                                    if (opbouwItem.Naam.ToLower() == "glas" || opbouwItem.Naam.ToLower() == "beglazing")
                                    {
                                        if (!solradexKozijnGelezen)
                                        {
                                            GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "daglichtoppervlakte", hoogte);
                                        }

                                        // Runs even when catalogue values are kept, with omtrek as
                                        // source and "beglazingsrand" and "lengte" as targets.
                                        KopieerEigenschap(instantie, "omtrek", "beglazingsrand", "lengte");

                                    }
                                }


                                // Panels use the same source property, with "naad" as target.
                                if (elementen != null && elementen.Any() && opbouwItem.Naam.ToLower() == "panelen")
                                {
                                    KopieerEigenschap(instantie, "omtrek", "naad", "lengte");
                                }

                                //Qua uitvoer hebben raam en deur veel raakvlakken.
                                if (elementen != null && elementen.Any() && (opbouwItem.Naam.ToLower() == "raam" || opbouwItem.Naam.ToLower() == "deur"))
                                {
                                    // Built-in elements from all measurements are kept only when
                                    // their box lies inside one of this item's element boxes;
                                    // their surfaces drive the daylight area and edge length.
                                    var inbouwdelen = gemetenWaarden.SelectMany(waarde => waarde.Items)
                                        .SelectMany(meetwaarde => MeetUtils.KozijnOnderdelen(meetwaarde.GemetenWaardeAlsString, s => s.ToLower().Contains("inbouwelement")))
                                        .Where(onderdeel => onderdeel.Item1 != null).ToList()
                                        .SelectMany(inbouwdeel => (inbouwdeel.Item1.Container.Model2D5.BoundingBox.Lengte == 0 ? inbouwdeel.Item1.Container.Snedes[0].GeefAfbeeldModel() : inbouwdeel.Item1.Container.Model2D5).OfType<DhGe2DElement>().AsEnumerable())
                                        .Where(elem => elementen.Any(raam => raam.BoundingBox.BoxInRuim(elem.BoundingBox)))
                                        .Select(elem => elem.Oppervlak)
                                        .ToList();

                                    if (inbouwdelen.Any())
                                    {
                                        if (!solradexKozijnGelezen)
                                        {
                                            // The daylight area is the scaled sum of the enclosed
                                            // built-in surfaces, for example 900,000 plus 600,000
                                            // over 1,000,000 gives 1.5.
                                            GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "daglichtoppervlakte", GeefAfgerondeWaarde(inbouwdelen.Sum(opp => opp.Oppervlakte()) / schaalFactor, 2));
                                        }
                                        if (opbouwItem.Naam.ToLower() == "raam")
                                        {
                                            // Only for raam; the edge length is the unscaled sum
                                            // of the enclosed surfaces' outer lengths.
                                            UpdateSubOpbouwItem(instantie, "beglazingsrand", "lengte", GeefAfgerondeWaarde(inbouwdelen.Sum(opp => opp.Buitenkant.Lengte()), 2));
                                        }
                                    }
                                    // Runs for raam and deur even when no enclosed built-in
                                    // element was found.
                                    KopieerEigenschap(instantie, "omtrek", "kier", "lengte");
                                }

                                // This sets the flag even when there are no elements, unlike the
                                // other item types.
                                if (opbouwItem.Naam.ToLower() == "ventilatierooster")
                                {
                                    uitvoergegevensGewijzigd = true;
                                    if (elementen != null && elementen.Any() && !solradexKozijnGelezen)
                                    {
                                        // Length is the sum over elements of each box's largest
                                        // dimension; boxes of 1200×100×0 and 800×120×0 give 2000,
                                        // unscaled.
                                        GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "lengte", elementen.Sum(elem => new[] { elem.BoundingBox.Lengte, elem.BoundingBox.Hoogte, elem.BoundingBox.Diepte }.Max()));
                                    }
                                    KopieerEigenschap(instantie, "omtrek", "naad", "lengte");
                                }

                                if (opbouwItem.Naam.ToLower() == "kozijnprofiel" && instantieGevonden != null)
                                {
                                    // The profile's perimeter comes from the found catalogue
                                    // instance, not from the measurements, and is written even
                                    // when catalogue values are kept.
                                    var omtrekKozijn = instantieGevonden.Items["omtrek"] as DhItemEigenschap;
                                    if (omtrekKozijn != null)
                                    {
                                        GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "omtrek", omtrekKozijn.Waarde);
                                        uitvoergegevensGewijzigd = true;
                                    }
                                }
                            }
                            catch
                            {
                                //Waarde was modelafhankelijk niet toe te wijzen
                            }
                        }
                    }
                }

                // Without measurements the instance's measurement data, location, area and
                // daylight area are all cleared, and the flag is set.
                if (gemetenWaarden == null || gemetenWaarden.Count == 0)
                {
                    try
                    {
                        GebouwModel.WijzigInstantieLokatieMeetData(teMetenInstantie.ObjectId, string.Empty);
                        GebouwModel.WijzigInstantieLokatie(teMetenInstantie.ObjectId, new DhGe0DElement());
                        GebouwModel.WijzigInstantieEigenschapWaarde(teMetenInstantie.ObjectId, "oppervlakte", null);
                        GebouwModel.WijzigInstantieEigenschapWaarde(teMetenInstantie.ObjectId, "daglichtoppervlakte", null);
                        uitvoergegevensGewijzigd = true;
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        // The opening surfaces are combined into one 3D element, and this location
                        // is written only when at least one surface exists.
                        var teWijzigenLokatie = MeetUtils.KozijnGat(gemetenWaarden);
                        if (teWijzigenLokatie.Any())
                        {
                            var teWijzigenLokatieKozijn = new DhGe3DElement();
                            foreach (var teWijzigenLokatieItem in teWijzigenLokatie)
                            {
                                teWijzigenLokatieKozijn.Buitenkant.Add(teWijzigenLokatieItem);
                            }
                            GebouwModel.WijzigInstantieLokatie(teMetenInstantie.ObjectId, teWijzigenLokatieKozijn);
                        }                        

                        if (instantieGevonden == null)
                        {


                            // Measured branch: the area is computed from all measurements, while
                            // the name is the first non-empty brand among the items of the first
                            // measurement only.
                            var kozijnOppervlakte = MeetUtils.KozijnOppervlakte(gemetenWaarden) / schaalFactor;
                            kozijnOppervlakte = GeefAfgerondeWaarde(kozijnOppervlakte, 2);
                            var naam = gemetenWaarden.First().Items.Select(meetwaarde => MeetUtils.KozijnMerk(meetwaarde.GemetenWaardeAlsString))
                                .Where(merk => !string.IsNullOrEmpty(merk))
                                .FirstOrDefault();

                            // Zero or negative areas are not written, so an earlier value stays in
                            // place.
                            if (kozijnOppervlakte > 0.0)
                            {
                                GebouwModel.WijzigInstantieEigenschapWaarde(teMetenInstantie.ObjectId, "oppervlakte", kozijnOppervlakte);
                            }
                            if (!string.IsNullOrEmpty(naam))
                            {
                                GebouwModel.WijzigInstantieEigenschapWaarde(teMetenInstantie.ObjectId, "naam", naam);
                            }
                        }
                        else
                        {

                            // Maps catalogue column keys to target property names; kozijnmerk is
                            // written as naam.
                            var kolomMapping = new Dictionary<string, string>();
                            kolomMapping.Add("kozijnmerk", "naam");
                            kolomMapping.Add("serie", "serie");

                            foreach (var mapping in kolomMapping)
                            {
                                try
                                {
                                    var kolomKozijn = instantieGevonden.Items[mapping.Key];
                                    if (kolomKozijn != null && kolomKozijn.Waarde != null)
                                    {
                                        var waarde = kolomKozijn.Waarde.ToString();
                                        if (!string.IsNullOrEmpty(waarde))
                                        {
                                            string cadCode = "merk CADCode";
                                            // A kozijnmerk holding exactly this placeholder text
                                            // is replaced by the brand read from the first
                                            // measured value.
                                            if (waarde.Equals(cadCode) && kolomKozijn.Naam.Equals("kozijnmerk"))
                                            {
                                                waarde = MeetUtils.KozijnMerk(meetwaarde.GemetenWaardeAlsString);
                                            }
                                            GebouwModel.WijzigInstantieEigenschapWaarde(teMetenInstantie.ObjectId, mapping.Value, waarde);
                                        }
                                    }
                                }
                                catch
                                {

                                }
                            }

                            // Numeric columns are written only when their text parses as a double;
                            // each column has its own try, so one failure does not stop the
                            // others.
                            var doubleKolomMapping = new List<string>();
                            doubleKolomMapping.Add("u-waarde");
                            doubleKolomMapping.Add("hoogte");
                            doubleKolomMapping.Add("breedte");
                            doubleKolomMapping.Add("omtrek");
                            doubleKolomMapping.Add("oppervlakte");

                            foreach (var mapping in doubleKolomMapping)
                            {
                                try
                                {
                                    var kolomKozijn = instantieGevonden.Items[mapping];
                                    if (kolomKozijn != null && kolomKozijn.Waarde != null)
                                    {
                                        var waarde = kolomKozijn.Waarde.ToString();
                                        var dblWaarde = 0.0;
                                        if (Double.TryParse(waarde, out dblWaarde))
                                        {
                                            GebouwModel.WijzigInstantieEigenschapWaarde(teMetenInstantie.ObjectId, mapping, dblWaarde);
                                        }
                                    }
                                }
                                catch
                                {

                                }
                            }

                        }




                        // Always written from the measurements, so it overwrites any catalogue
                        // omtrek copied just above.
                        GebouwModel.WijzigInstantieEigenschapWaarde(teMetenInstantie.ObjectId, "omtrek", GeefAfgerondeWaarde(MeetUtils.KozijnOmtrek(gemetenWaarden), 2));


                        if (teWijzigenLokatie.Any())
                        {
                            // The parapet height is updated only when an opening location was
                            // found.
                            UpdateBorstweringshoogte(teMetenInstantie.ObjectId, teWijzigenLokatie);
                        }

                        KopieerEigenschap(teMetenInstantie, "omtrek", "naad", "lengte");
                        uitvoergegevensGewijzigd = true;


                        {//We moeten de berekende waarden omhoog sturen, ook de eigenschap oppervlakte
                            // Only the first entry of the parent list receives the angle and area.
                            var parents = GebouwModelDataExtractor.GeefAlleConstructiesNaarBoven(GebouwModel, teMetenInstantie.ObjectId);
                            if (parents.Count > 0)
                            {
                                double hoek = 0;
                                if (meetwaarde != null && meetwaarde.Inhoud != null && meetwaarde.Inhoud.Container != null)
                                {
                                    var geometrie = meetwaarde.Inhoud.Container;
                                    // The angle comes from the container geometry of the first
                                    // measured value and is skipped when that value or its
                                    // container is missing.
                                    hoek = GeefAfgerondeWaarde(BepaalHoek(geometrie), 2);
                                    GebouwModel.WijzigInstantieEigenschapWaarde(parents[0], "hoek lokaal", hoek);
                                }

                                // Reads back whatever area is stored now, whether it was measured,
                                // copied from the catalogue, or left from before.
                                var tebeschermenOppervlakte = GebouwModel.GeefInstantieEigenschapWaarde<double?>(teMetenInstantie.ObjectId, "oppervlakte");

                                if (tebeschermenOppervlakte.HasValue)
                                {
                                    GebouwModel.WijzigInstantieEigenschapWaarde(parents[0], "bouwbesluit oppervlakte", tebeschermenOppervlakte.Value);
                                }
                            }

                        }



                    }
                    catch { }
                }
            }
            // True when any property write ran; location-only changes alone leave it false.
            return uitvoergegevensGewijzigd;
        }
    }
}
