/*
 * Collects Revit walls, floors, roofs, kitchen units and other fixtures that have no wuid yet. For
 * each one it registers an entry in the shared list BCBConversieModule.ObjElems, and that entry
 * carries the search terms used to look up schedules for the BCB conversion. Each public method
 * gathers the elements of its categories and skips any element whose name ObjectGeregistreerd
 * reports as known. It builds a semicolon-separated term string from type names, parameters and
 * fixed keyword lists, then passes it to VoegObjectToe together with all elements that share the
 * name. VoegObjectToe splits the terms, reads function, structural, NlSfb and bounding box data
 * from those elements, and adds the entry. Because every method reads and extends the same list,
 * whatever an earlier call registers is seen by the checks of later calls.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;
using RevitWoonConnect.ConvertBELNELOR;
using RevitRalviTia.ConvertBCB;

namespace RevitWoonConnect.ConvertBCB
{
    /// <summary>
    /// A verzameling met objecten, elk met een naam waaraan termen worden toegevoegd die in de schedules voor de
    /// BCB conversie als zoekwaarde worden gebruikt.
    /// </summary>
    class Verzamelaar
    {
        /// <summary>
        /// plaatst onbekende objecten direct in de ruimten waarin ze staan.
        /// </summary>
        /// <param name="Zoektermen"></param>
        /// <returns></returns>
        private string PlaatsDirect(string Zoektermen)
        {
            // The marker is only appended to a non-empty string, and null or empty input comes
            // back unchanged. Vloeren and Daken always pass a string that starts with fixed terms,
            // so there the marker is always added: "dak;schil;dikte=0.25" becomes
            // "dak;schil;dikte=0.25;*plaats direct*".
            if (!string.IsNullOrEmpty(Zoektermen))
            {
                return Zoektermen + ";*plaats direct*";
            }
            return Zoektermen;
        }

        /// <summary>
        /// Voegt een geverifieerde wand toe aan de verzamelaar ObjElems als ObjectEnElements
        /// </summary>
        /// <param name="doc">het actieve document</param>
        public void Wanden(Document doc)
        {
            ElementCategoryFilter wandFilter = new ElementCategoryFilter(BuiltInCategory.OST_Walls);
            // A category filter alone also returns element types. The as Wall cast below drops
            // those, so only placed walls go on.
            List<Element> wandelementen = new FilteredElementCollector(doc).WherePasses(wandFilter).ToElements() as List<Element>;
            if (wandelementen.Count > 0)
            {
                foreach (Element elem in wandelementen)
                {
                    Wall wall = elem as Wall;
                    if (wall != null)
                    {
                        WallType wallType = wall.WallType;
                        // Only basic walls are collected; curtain and stacked walls are passed
                        // over without being registered.
                        if (wallType.Kind == WallKind.Basic)
                        {
                            string naam = wall.Name;
                            // A wall is only processed when its name is not yet in ObjElems and
                            // ConversieUtils.GeefWuid returns null or empty for it.
                            if (!ObjectGeregistreerd(naam) && string.IsNullOrEmpty(ConversieUtils.GeefWuid(wall)))
                            {
                                string ZoekTermen = string.Empty; // eventueel extra gegevens als lijstwaarden (opslag in verzamelaar)

                                // als eerste de afmetingen (in lijst van verzamelaar opgeslagen)
                                Parameter param = wallType.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM);
                                // The width is read from the wall type, so every wall of that type
                                // gets the same value. AsDouble gives it in Revit internal units,
                                // Utils.FToM converts it, and ToString then formats it with the
                                // current culture's decimal separator.
                                if (param != null && param.HasValue)
                                {
                                    double dikte = param.AsDouble();
                                    dikte = Utils.FToM(dikte);
                                    ZoekTermen = dikte.ToString();
                                }
                                // If the type has no width, the term stays empty. The ';' later
                                // appended to ZoekInhoud then produces an empty term, which
                                // VoegObjectToe skips.
                                if (!string.IsNullOrEmpty(ZoekTermen))
                                {
                                    ZoekTermen = "dikte=" + ZoekTermen.ToString();
                                }

                                string familyname = wallType.Name;
                                // Every wall whose type name equals this wall's type name becomes
                                // a target element of the entry, the current wall included. This
                                // query scans the whole document once for each unregistered wall.
                                IQueryable<Element> GewenstObject = (from x in new FilteredElementCollector(doc)
                                                                    .OfCategory(BuiltInCategory.OST_Walls)
                                                                    .OfClass(typeof(Wall))
                                                                    where ((Wall)x).WallType.Name.Equals(familyname)
                                                                    select x).AsQueryable();
                                List<Element> GesorteerdObject = new List<Element>();
                                foreach (Element Item in GewenstObject) GesorteerdObject.Add(Item);
                                string ZoekInhoud = "wand;monoliet";
                                familyname = familyname.ToLower();
                                // The default terms are replaced outright, not extended, when the
                                // lowercased type name contains "spouwmuur".
                                if (familyname.Contains("spouwmuur")) ZoekInhoud = "spouwmuur;variabel";
                                // Each material word is tested on its own as a substring, so a
                                // type named "gasbeton 200" adds both ";gasbeton" and ";beton".
                                string[] Zoektermen = "kalkzandsteen;baksteen;gasbeton;cellenbeton;beton;metselwerk".Split(';');
                                foreach (string Zoekterm in Zoektermen)
                                {
                                    if (!string.IsNullOrEmpty(Zoekterm) && familyname.Contains(Zoekterm))
                                    {
                                        ZoekInhoud += ";" + Zoekterm;
                                    }
                                }
                                // voeg parameter dikte sowieso toe, want dit is een wand!
                                ZoekInhoud = ZoekInhoud + ";" + ZoekTermen;
                                // Unlike floors, roofs and other objects, walls are registered
                                // without the "*plaats direct*" marker. For example, type
                                // "Spouwmuur kalkzandsteen" with a converted width of 0.3 yields
                                // "spouwmuur;variabel;kalkzandsteen;dikte=0.3".
                                VoegObjectToe(doc, naam, ZoekInhoud, GesorteerdObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers floors the way Wanden registers walls. The differences are the floor type's
        /// thickness, the fixed terms "vloer;schil", a different material list, a normalised level
        /// name and the "*plaats direct*" marker.
        /// </summary>
        public void Vloeren(Document doc)
        {
            ElementCategoryFilter vloerFilter = new ElementCategoryFilter(BuiltInCategory.OST_Floors);
            // As with walls, the category collector also returns floor types; the as Floor cast
            // keeps only placed floors.
            List<Element> vloerelementen = new FilteredElementCollector(doc).WherePasses(vloerFilter).ToElements() as List<Element>;
            if (vloerelementen.Count > 0)
            {
                foreach (Element elem in vloerelementen)
                {
                    Floor vloer = elem as Floor;
                    if (vloer != null)
                    {
                        FloorType vloerType = vloer.FloorType;
                        {
                            string naam = vloer.Name; // hier wordt geverifieerd dat het wuid-nummer niet gekend is!
                            if (!ObjectGeregistreerd(naam) && string.IsNullOrEmpty(ConversieUtils.GeefWuid(vloer)))
                            {
                                string ZoekTermen = string.Empty; // is eventueel extra gegevens als lijstwaarden (opslag in verzamelaar)

                                // als eerste de afmetingen (in lijst van verzamelaar opgeslagen)
                                Parameter param = vloerType.get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM);
                                if (param != null && param.HasValue)
                                {
                                    double dikte = param.AsDouble();
                                    dikte = Utils.FToM(dikte);
                                    ZoekTermen = dikte.ToString();
                                }
                                if (!string.IsNullOrEmpty(ZoekTermen))
                                {
                                    ZoekTermen = "dikte=" + ZoekTermen.ToString();
                                }

                                // Toevoegen informatie van het level of level Given by Start of End (om vloer onderdeel met bijpassend level te koppelen)
                                string LevelSituering = string.Empty;
                                // The level name is matched case-sensitively and tested in order
                                // "begane", "kelder", "verdiep". So "01 verdieping" becomes
                                // "verdieping", while a name matching none of them, such as "Level
                                // 1", is passed on unchanged as a term.
                                Level lvl = doc.GetElement(vloer.LevelId) as Level;
                                if (lvl != null)
                                {
                                    LevelSituering = lvl.Name;
                                    if (!string.IsNullOrEmpty(LevelSituering))
                                    {
                                        if (LevelSituering.Contains("begane"))
                                        {
                                            LevelSituering = "begane grond";
                                        }
                                        else if (LevelSituering.Contains("kelder"))
                                        {
                                            LevelSituering = "kelder";
                                        }
                                        else if (LevelSituering.Contains("verdiep"))
                                        {
                                            LevelSituering = "verdieping";
                                        }
                                    }
                                    else
                                    {
                                        LevelSituering = string.Empty;
                                    }
                                }

                                string familyname = vloerType.Name;
                                // Every floor whose type name equals this floor's type name
                                // becomes a target element, the current floor included.
                                IQueryable<Element> GewenstObject = (from x in new FilteredElementCollector(doc)
                                                                    .OfCategory(BuiltInCategory.OST_Floors)
                                                                    .OfClass(typeof(Floor))
                                                                    where ((Floor)x).FloorType.Name.Equals(familyname)
                                                                    select x).AsQueryable();
                                List<Element> GesorteerdObject = new List<Element>();
                                foreach (Element Item in GewenstObject) GesorteerdObject.Add(Item);
                                string ZoekInhoud = "vloer;schil";
                                familyname = familyname.ToLower();
                                // The words are tested independently: "gewapend beton 200" adds
                                // ";beton", ";gewapend beton" and also nothing for "steen", since
                                // that substring is absent.
                                string[] Zoektermen = "gasbeton;cellenbeton;beton;gewapend beton;steen;hout".Split(';');
                                foreach (string Zoekterm in Zoektermen)
                                {
                                    if (!string.IsNullOrEmpty(Zoekterm) && familyname.Contains(Zoekterm))
                                    {
                                        ZoekInhoud += ";" + Zoekterm;
                                    }
                                }
                                // A missing level, or a level with an empty name, adds no term
                                // here.
                                if (!string.IsNullOrEmpty(LevelSituering))
                                {
                                    ZoekInhoud = ZoekInhoud + ";" + LevelSituering;
                                }
                                // Example: a "beton" floor type on level "begane grond" with
                                // thickness 0.2 gives "vloer;schil;beton;begane grond;dikte=0.2".
                                // After PlaatsDirect it ends in ";*plaats direct*".
                                ZoekInhoud = ZoekInhoud + ";" + ZoekTermen;
                                ZoekInhoud = PlaatsDirect(ZoekInhoud);
                                VoegObjectToe(doc, naam, ZoekInhoud, GesorteerdObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers roofs like Vloeren does for floors, but without any level term. It uses the
        /// roof type's thickness and the fixed terms "dak;schil".
        /// </summary>
        public void Daken(Document doc)
        {
            ElementCategoryFilter dakFilter = new ElementCategoryFilter(BuiltInCategory.OST_Roofs);
            List<Element> dakelementen = new FilteredElementCollector(doc).WherePasses(dakFilter).ToElements() as List<Element>;
            if (dakelementen.Count > 0)
            {
                foreach (Element elem in dakelementen)
                {
                    // Elements of the roof category that are not RoofBase instances, including
                    // roof types, are skipped by this cast.
                    RoofBase dak = elem as RoofBase;
                    if (dak != null)
                    {
                        RoofType dakType = dak.RoofType;
                        {
                            string naam = dak.Name;
                            if (!ObjectGeregistreerd(naam) && string.IsNullOrEmpty(ConversieUtils.GeefWuid(dak)))
                            {
                                string ZoekTermen = string.Empty; // eventueel extra gegevens als lijstwaarden (opslag in verzamelaar)

                                // als eerste de afmetingen (in lijst van verzamelaar opgeslagen)
                                Parameter param = dakType.get_Parameter(BuiltInParameter.ROOF_ATTR_THICKNESS_PARAM);
                                if (param != null && param.HasValue)
                                {
                                    double dikte = param.AsDouble();
                                    dikte = Utils.FToM(dikte);
                                    ZoekTermen = dikte.ToString();
                                }
                                if (!string.IsNullOrEmpty(ZoekTermen))
                                {
                                    ZoekTermen = "dikte=" + ZoekTermen.ToString();
                                }

                                string familyname = dakType.Name;
                                // Every roof whose type name equals this roof's type name becomes
                                // a target element, the current roof included.
                                IQueryable<Element> GewenstObject = (from x in new FilteredElementCollector(doc)
                                                                    .OfCategory(BuiltInCategory.OST_Roofs)
                                                                    .OfClass(typeof(RoofBase))
                                                                    where ((RoofBase)x).RoofType.Name.Equals(familyname)
                                                                    select x).AsQueryable();
                                List<Element> GesorteerdObject = new List<Element>();
                                foreach (Element Item in GewenstObject) GesorteerdObject.Add(Item);
                                string ZoekInhoud = "dak;schil";
                                familyname = familyname.ToLower();
                                string[] Zoektermen = "gasbeton;cellenbeton;beton;gewapend beton;steen;hout".Split(';');
                                foreach (string Zoekterm in Zoektermen)
                                {
                                    if (!string.IsNullOrEmpty(Zoekterm) && familyname.Contains(Zoekterm))
                                    {
                                        ZoekInhoud += ";" + Zoekterm;
                                    }
                                }
                                ZoekInhoud = ZoekInhoud + ";" + ZoekTermen;
                                ZoekInhoud = PlaatsDirect(ZoekInhoud);
                                VoegObjectToe(doc, naam, ZoekInhoud, GesorteerdObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers furniture, casework and generic model instances whose type comments contain a
        /// kitchen word. When the type comments are empty, the instance name is tested instead. The
        /// words found and a kitchen shape term become the search terms.
        /// </summary>
        public void Keukens(Document doc)
        {
            ElementCategoryFilter furnCatFilter = new ElementCategoryFilter(BuiltInCategory.OST_Furniture);
            ElementCategoryFilter caseCatFilter = new ElementCategoryFilter(BuiltInCategory.OST_Casework);
            ElementCategoryFilter genCatFilter = new ElementCategoryFilter(BuiltInCategory.OST_GenericModel);
            LogicalOrFilter logOr1 = new LogicalOrFilter(furnCatFilter, caseCatFilter);
            LogicalOrFilter logOr2 = new LogicalOrFilter(genCatFilter, logOr1);
            List<Element> elemMechAppliances = new FilteredElementCollector(doc).WherePasses(logOr2).ToElements() as List<Element>;

            if (elemMechAppliances.Count > 0)
            {
                // Each key is matched as a substring of the tested text, and the value is the term
                // that gets added.
                Dictionary<string, string> AanvullendeTermenInstellingen = new Dictionary<string, string>();
                AanvullendeTermenInstellingen.Add("hoek", "keukenblok hoekvorm");
                AanvullendeTermenInstellingen.Add("recht", "keukenblok recht");
                AanvullendeTermenInstellingen.Add("eiland", "kookeiland");

                foreach (Element elem in elemMechAppliances)
                {
                    FamilyInstance fi = elem as FamilyInstance;
                    if (fi != null)
                    {
                        string naam = fi.Name;
                        if (!ObjectGeregistreerd(naam) && string.IsNullOrEmpty(ConversieUtils.GeefWuid(fi)))
                        {
                            string ZoekTermen = string.Empty;
                            FamilySymbol fs = fi.Symbol;
                            if (fs != null && fs.IsValidObject)
                            {
                                // The type comments of the family symbol are the first text to
                                // test for kitchen words.
                                Parameter param = fs.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
                                if (param != null && param.HasValue)
                                {
                                    ZoekTermen = param.AsString();
                                }
                            }
                            if (string.IsNullOrEmpty(ZoekTermen))
                            {
                                // Falls back to the instance name when the symbol is missing,
                                // invalid or has no comments.
                                ZoekTermen = fi.Name;
                            }
                            string ZoekInhoud = "keuken;kitchen;keukenblok";
                            // FilterOk replaces ZoekInhoud with only the words it found, each
                            // followed by ';'. Example: "keukenblok recht 300" yields
                            // "keuken;keukenblok;" and true, while text with no kitchen word skips
                            // the element.
                            if (FilterOk(ZoekTermen, ref ZoekInhoud))
                            {
                                string AanvullendeTermen = this.AanvullendeTermen(ZoekTermen, AanvullendeTermenInstellingen);
                                if (!string.IsNullOrEmpty(AanvullendeTermen))
                                {
                                    // No separator is needed because FilterOk's result already
                                    // ends with ';'. Continuing the example, "recht" adds
                                    // "keukenblok recht", giving "keuken;keukenblok;keukenblok
                                    // recht".
                                    ZoekInhoud += AanvullendeTermen;
                                }
                                string familyname = fi.Name;
                                // Targets are all family instances in the document with the same
                                // name, in any category, not only the three collected ones.
                                IQueryable<Element> GewenstObject = (from x in new FilteredElementCollector(doc)
                                                                    .OfClass(typeof(FamilyInstance))
                                                                    where ((FamilyInstance)x).Name.Equals(familyname)
                                                                    select x).AsQueryable();
                                List<Element> GesorteerdObject = new List<Element>();
                                foreach (Element Item in GewenstObject) GesorteerdObject.Add(Item);
                                VoegObjectToe(doc, naam, ZoekInhoud, GesorteerdObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers furniture, plumbing, mechanical and generic model instances whose name
        /// contains a sanitary, kitchen appliance or heating word. Their terms get an optional
        /// mounting term, a replacement that adds a placement word, the type's width and the
        /// "*plaats direct*" marker.
        /// </summary>
        public void OverigeObjecten(Document doc)
        {
            ElementCategoryFilter furnCatFilter = new ElementCategoryFilter(BuiltInCategory.OST_Furniture);
            ElementCategoryFilter plmCatFilter = new ElementCategoryFilter(BuiltInCategory.OST_PlumbingFixtures);
            ElementCategoryFilter mecCatFilter = new ElementCategoryFilter(BuiltInCategory.OST_MechanicalEquipment);
            ElementCategoryFilter genCatFilter = new ElementCategoryFilter(BuiltInCategory.OST_GenericModel);
            LogicalOrFilter logOr1 = new LogicalOrFilter(new LogicalOrFilter(furnCatFilter, plmCatFilter), mecCatFilter);
            LogicalOrFilter logOr2 = new LogicalOrFilter(genCatFilter, logOr1);
            List<Element> elemMechAppliances = new FilteredElementCollector(doc).WherePasses(logOr2).ToElements() as List<Element>;

            if (elemMechAppliances.Count > 0)
            {
                // Keys found in the name add the same word as an extra term.
                Dictionary<string, string> AanvullendeTermenInstellingen = new Dictionary<string, string>();
                AanvullendeTermenInstellingen.Add("hangend", "hangend");
                AanvullendeTermenInstellingen.Add("staand", "staand");
                AanvullendeTermenInstellingen.Add("plateau", "plateau");
                AanvullendeTermenInstellingen.Add("diepspoel", "diepspoel");
                // A found word is expanded to the word plus a placement term. Both spellings of
                // the washing machine map to "wasmachine".
                Dictionary<string, string> Vervangingsinstellingen = new Dictionary<string, string>();
                Vervangingsinstellingen.Add("koelkast", "koelkast;vrijstaand");
                Vervangingsinstellingen.Add("wasmaschine", "wasmachine;vrijstaand");
                Vervangingsinstellingen.Add("wasmachine", "wasmachine;vrijstaand");
                Vervangingsinstellingen.Add("fontein", "fonteinbak;enkel");
                Vervangingsinstellingen.Add("wasbak", "wasbak;enkel");
                Vervangingsinstellingen.Add("wastafel", "wastafel;enkel");

                foreach (Element elem in elemMechAppliances)
                {
                    FamilyInstance fi = elem as FamilyInstance;
                    if (fi != null)
                    {
                        string naam = fi.Name;
                        if (!ObjectGeregistreerd(naam) && string.IsNullOrEmpty(ConversieUtils.GeefWuid(fi)))
                        {
                            string ZoekTermen = string.Empty;
                            if (string.IsNullOrEmpty(ZoekTermen))
                            {
                                ZoekTermen = fi.Name;
                            }
                            // FilterOk reduces this list to the words contained in the name.
                            // Example: "cvketel 24kw" matches "cvketel", "cv" and "ketel", giving
                            // "cvketel;cv;ketel;".
                            string ZoekInhoud = "toilet;fontein;bad;douche;wasbak;wastafel;spoelbak;gootsteen;urinoir;kooktoestel;koelkast;wasmachine;wasmaschine;cvketel;cv;ketel";
                            if (FilterOk(ZoekTermen, ref ZoekInhoud))
                            {
                                string breedte = string.Empty;
                                FamilySymbol fs = fi.Symbol;
                                if (fs != null && fs.IsValidObject)
                                {
                                    // The width is looked up on the family symbol through
                                    // Utils.BCBLookupParameter and converted with Utils.FToM, as
                                    // for wall thickness.
                                    Parameter param = Utils.BCBLookupParameter(fs, "breedte");
                                    if (param != null && param.HasValue)
                                    {
                                        double dikte = param.AsDouble();
                                        dikte = Utils.FToM(dikte);
                                        breedte = dikte.ToString();
                                    }
                                    if (!string.IsNullOrEmpty(breedte))
                                    {
                                        breedte = "breedte=" + breedte.ToString();
                                    }
                                }
                                string AanvullendeTermen = this.AanvullendeTermen(ZoekTermen, AanvullendeTermenInstellingen);
                                if (!string.IsNullOrEmpty(AanvullendeTermen))
                                {
                                    ZoekInhoud += AanvullendeTermen;
                                }
                                // Example: for a name containing "koelkast", "koelkast;" becomes
                                // "koelkast;vrijstaand;".
                                ZoekInhoud = VervangendeTermen(ZoekInhoud, Vervangingsinstellingen);
                                string familyname = fi.Name;
                                IQueryable<Element> GewenstObject = (from x in new FilteredElementCollector(doc)
                                                                    .OfClass(typeof(FamilyInstance))
                                                                    where ((FamilyInstance)x).Name.Equals(familyname)
                                                                    select x).AsQueryable();
                                List<Element> GesorteerdObject = new List<Element>();
                                foreach (Element Item in GewenstObject) GesorteerdObject.Add(Item);
                                if (!string.IsNullOrEmpty(breedte)) ZoekInhoud = ZoekInhoud + ";" + breedte;
                                // Appending to a string that already ends in ';' leaves a double
                                // separator: "toilet;" plus ";breedte=0.5" becomes
                                // "toilet;;breedte=0.5". This replace turns that into
                                // "toilet;breedte=0.5".
                                ZoekInhoud = ZoekInhoud.Replace(";;", ";");
                                ZoekInhoud = PlaatsDirect(ZoekInhoud);
                                VoegObjectToe(doc, naam, ZoekInhoud, GesorteerdObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins with ';' the values whose key occurs in waarde, in the order the keys are
        /// enumerated. It returns an empty string when nothing matches or the dictionary is null or
        /// empty. Example: "wc hangend plateau" with the OverigeObjecten settings gives
        /// "hangend;plateau".
        /// </summary>
        private string AanvullendeTermen(string waarde,  Dictionary<string, string> lijst)
        {
            string Waarde = string.Empty;
            if (lijst != null && lijst.Count > 0)
            {
                foreach (string key in lijst.Keys)
                {
                    string AanvullendeTermen;
                    if (waarde.Contains(key) && lijst.TryGetValue(key, out AanvullendeTermen))
                    {
                        if (!string.IsNullOrEmpty(Waarde))
                        {
                            Waarde += ";" + AanvullendeTermen;
                        }
                        else
                        {
                            Waarde = AanvullendeTermen;
                        }
                    }
                }
            }
            return Waarde;
        }
        /// <summary>
        /// For each key found in waarde, replaces it with its value, unless that value already
        /// occurs in waarde. The check keeps "koelkast;vrijstaand" from being expanded again into
        /// "koelkast;vrijstaand;vrijstaand".
        /// </summary>
        private string VervangendeTermen(string waarde, Dictionary<string, string> vervang)
        {
            string Waarde = waarde;
            if (vervang != null && vervang.Count > 0)
            {
                foreach (string key in vervang.Keys)
                {
                    string ZoekTerm;
                    if (waarde.Contains(key) && vervang.TryGetValue(key, out ZoekTerm))
                    {
                        if (!waarde.Contains(ZoekTerm))
                        {
                            Waarde = waarde.Replace(key, ZoekTerm);
                        }
                    }
                }
            }
            return Waarde;
        }

        /// <summary>
        /// Controleert of de waarde een of meerdere elementen uit de zoektermen bevat en plaatst telkens de gevonden
        /// zoekterm in het out-veld.
        /// </summary>
        /// <param name="waarde">te controleren veld/tekst</param>
        /// <param name="zoektermen">zoektermen om op te controleren</param>
        /// <returns>false als geen van de zoektermen in de waarde voorkomt, true indien minstens een zoekterm in de waarde voorkomt</returns>
        private bool FilterOk(string waarde, ref string zoektermen)
        {
            // Only the term list is lowercased, not waarde, so "Toilet" in a name does not match
            // "toilet". The ref parameter is overwritten in every case, becoming empty when
            // nothing matches.
            bool filterOk = false;
            string gevonden = string.Empty;
            zoektermen = zoektermen.ToLower();
            string[] terms = zoektermen.Split(';');
            if (terms.Count() > 0)
            {
                foreach (string x in terms)
                {
                    string y = x.Trim(); // trim enkel de zoekterm en niet kleinletters, omdat dit een parameter is, waar kleine letters hoofdlettergevoelig kunnen zijn
                    // Because this is a substring test, short terms such as "cv" or "bad" also
                    // match inside longer words.
                    if (waarde.Contains(y))
                    {
                        filterOk = true;
                        gevonden = gevonden + y + ";";
                    }
                }
            }
            zoektermen = gevonden; // out-parameter
            return filterOk;
        }

        /// <summary>
        /// Verifieert of het object met de gegeven naam reeds geregistreerd werd in de verzamelaar.
        /// </summary>
        /// <param name="naam">te checken naam</param>
        /// <returns>true wanneer het object reeds geregistreerd werd; anders: false</returns>
        private bool ObjectGeregistreerd(string naam)
        {
            // A probe item with only Naam set is looked up in the shared ObjElems list.
            ZenneZo.Utils.ObjectEnElements Item = new ZenneZo.Utils.ObjectEnElements { Naam = naam };
            return BCBConversieModule.ObjElems.Contains(Item);
        }

        /// <summary>
        /// Converteert de gegevens tot een ObjectEnElements object en voegt het toe aan de verzamelaar ObjElems
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="naam"></param>
        /// <param name="zoektermen"></param>
        /// <param name="DoelElements"></param>
        private void VoegObjectToe(Document doc, string naam, string zoektermen, List<Element> DoelElements)
        {
            // Empty pieces, from a trailing ';' or ';;', are not added as terms.
            string[] termen = zoektermen.Split(';');
            ZenneZo.Utils.ObjectEnElements Item = new ZenneZo.Utils.ObjectEnElements { Elements = DoelElements, Naam = naam };
            foreach (string Zoekterm in termen)
            {
                if (!string.IsNullOrEmpty(Zoekterm))
                {
                    Item.ZoekTermen.Add(Zoekterm);
                }
            }
            // Set once an element supplies a function, structural or box value, which ends the
            // scan of target elements.
            bool Controle = false;
            foreach (Element elem in DoelElements)
            {
                if (elem.IsValidObject)
                {
                    FamilyInstance fi = elem as FamilyInstance;
                    FamilySymbol fs = null;
                    if (fi != null)
                    {
                        fs = fi.Symbol;
                    }
                    FloorType floorType = null;
                    if (elem is Floor)
                    {
                        floorType = (elem as Floor).FloorType;
                    }
                    WallType wallType = null;
                    if (elem is Wall)
                    {
                        wallType = (elem as Wall).WallType;
                    }
                    RoofType roofType = null;
                    if (elem is RoofBase)
                    {
                        roofType = (elem as RoofBase).RoofType;
                    }

                    Parameter param = null;

                    // IsExternal
                    if (fs != null && fs.IsValidObject)
                    {
                        param = fs.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                    }
                    else if (floorType != null)
                    {
                        param = floorType.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                    }
                    else if (wallType != null)
                    {
                        param = wallType.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                    }
                    else if (roofType != null)
                    {
                        param = roofType.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                    }
                    // The function parameter is read from the family symbol if there is one,
                    // otherwise from the floor, wall or roof type. Any nonzero integer counts as
                    // external, and finding the parameter also sets ZetSpecifiekeParams.
                    if (param != null && param.HasValue)
                    {
                        Item.IsExternal = (param.AsInteger() != 0);
                        Controle = true;
                        Item.ZetSpecifiekeParams = true;
                    }

                    // IsLoadBearing
                    param = elem.LookupParameter("Structural");
                    // "Structural" is looked up by parameter name on the element itself, and any
                    // nonzero value marks the entry as load-bearing.
                    if (param != null && param.HasValue)
                    {
                        Item.IsLoadBearing = (param.AsInteger() != 0);
                        Controle = true;
                    }

                    // NlSfb
                    if (fs != null && fs.IsValidObject)
                    {
                        param = fs.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
                    }
                    else
                    {
                        param = elem.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
                    }
                    // The assembly code is stored as NlSfb. It does not set Controle, so a later
                    // element can overwrite it while the scan continues.
                    if (param != null && param.HasValue)
                    {
                        Item.NlSfb = param.AsString();
                    }

                    // Box
                    if (fs != null)
                    {
                        // A bounding box is only taken for family instances, from their symbol in
                        // the active view.
                        Autodesk.Revit.DB.View docView = doc.ActiveView;
                        if (docView != null && docView.IsValidObject)
                        {
                            BoundingBoxXYZ box = fs.get_BoundingBox(docView);
                            Item.Box = box;
                            Controle = true;
                        }
                    }
                    // The data therefore comes from the first element that supplied a function,
                    // structural or box value. With two walls of one type, the first wall's
                    // function decides IsExternal, and the second is not read.
                    if (Controle) break;
                }
            }
            // The entry is only added when ObjElems does not already contain it.
            if (!BCBConversieModule.ObjElems.Contains(Item))
            {
                BCBConversieModule.ObjElems.Add(Item);
            }
        }
    }
}
