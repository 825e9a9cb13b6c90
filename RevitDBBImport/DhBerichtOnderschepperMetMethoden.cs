/*
 * Copies window and door type values from one family type to another and swaps the family type of
 * selected instances, as static helpers on the message-intercepting dialog. PlaatsOfVervang drives
 * the flow: for each selected element it gathers instance and type values, then calls
 * VervangInstantieFamilySymbool. That method checks category and hosting, swaps the symbol,
 * recentres the instance and writes the gathered values back, each step in its own DBBTransaction.
 * When nothing is selected it posts a placement request for the new type instead. Shared state is
 * the static KozijnTypeParameters cache, the converteer.KozijnTypeParametersVerwerkt flag,
 * Utils.Request and the static DBBTransaction, which is always used in Create, Start, then Commit
 * or RollBack order. Separate methods add and remove DocumentChanged handlers and keep a count per
 * handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using ZenneZo;
using RVT = Autodesk.Revit.DB;
using System.Windows.Interop;
using static RevitDBBImport.DhBerichtOnderschepper;
using Line = Autodesk.Revit.DB.Line;
using Point = System.Drawing.Point;
using Autodesk.Revit.DB.Visual;


namespace RevitDBBImport
{
    /// <summary>
    /// Deze partial bevat de properties, statische methoden en methoden van het Dh-BerichtOnderschepper-dialoogvenster.
    /// </summary>
    public partial class DhBerichtOnderschepper : System.Windows.Forms.Form
    {
        /// <summary>
        /// Cache of the last type values read by GeefKozijnTypeParameters; only this class can
        /// replace it. PlaatsOfVervang reuses it while it holds entries and clears it once
        /// converteer.KozijnTypeParametersVerwerkt is true.
        /// </summary>
        public static Dictionary<string, object> KozijnTypeParameters { get => m_KozijnTypeParameters; private set => m_KozijnTypeParameters = value; }

        #region Statische methoden

        /// <summary>
        /// Reads a fixed set of type parameters from the symbol of the FamilyInstance with SourceId
        /// into a name-to-value dictionary. It returns null only when doc is null or invalid, and
        /// then leaves the cache alone. If SourceId is not a valid FamilyInstance or its symbol is
        /// invalid, an empty dictionary is returned. That empty dictionary still replaces
        /// KozijnTypeParameters, as does every other dictionary this method returns.
        /// </summary>
        public static Dictionary<string, object> GeefKozijnTypeParameters(Document doc, ElementId SourceId)
        {
            if (doc == null || doc.IsValidObject == false)
                return null;

            Dictionary<string, object> typeParms = new Dictionary<string, object>();

            FamilyInstance source = doc.GetElement(SourceId) as FamilyInstance;
            if (source != null && source.IsValidObject)
            {
                // Names to look for, separated by semicolons. The trailing semicolon yields an
                // empty last entry, which is skipped below.
                string Lookfortypeparms = "LateiType;RaamDorpelType;RollaagType;VensterbankType;KantplankType;SparingBiRe;SparingBiLi;SparingBiOn;SparingBiBo;SparingBuRe;SparingBuLi;SparingBuOn;SparingBuBo;PositieBuitenLatei;PositieRaamdorpelTotKozijn;PositieVensterbankOnderkantKozijn;PositieRaamdorpelOnderKozijn;PositieSpouwlatOnder;PositieVensterbankTotKozijn;DikteHoekstijl;DikteHoekwand;HoekOffsetRollaag;HoekOffsetBuitenLatei;HoekOffsetRaamdorpel;HoekOffsetVensterbank;HoekaansluitingLinks;HoekaansluitingRechts;KozijnMaat;OpleglengteBuitenLatei;OffsetOpeningBi;OffsetOpeningBu;";
                string[] zoekParameters = Lookfortypeparms.Split(';');
                if (zoekParameters.Count() < 1) return null;
                bool change = false;
                foreach (string param in zoekParameters)
                {
                    if (string.IsNullOrEmpty(param) == false)
                    {
                        // Each name is passed through Utils.ParameterNaamMetUnderscores. Any
                        // result that differs from the original is appended to the list, so both
                        // spellings are matched against the symbol's parameters.
                        string parameternaamMetSpaties = ZenneZo.Utils.ParameterNaamMetUnderscores(param.Trim());
                        if (parameternaamMetSpaties.Equals(param) == false)
                        {
                            Lookfortypeparms = Lookfortypeparms + ";" + parameternaamMetSpaties;
                            change = true;
                        }
                    }
                }
                // The array is split again only when names were appended, so the extra spellings
                // take part in the lookup.
                if (change == true)
                {
                    zoekParameters = Lookfortypeparms.Split(';');
                }
                List<string> ParameterNamen = new List<string>();
                FamilySymbol fs = source.Symbol;


                if (fs != null && fs.IsValidObject == true)
                {
                    // Walks every parameter of the type and keeps those whose exact name is in the
                    // search list. If two parameters share a name, that name is collected twice.
                    foreach (RVT.Parameter param in fs.Parameters)
                    {
                        string paramname = param.Definition.Name;
                        if (zoekParameters.Contains(paramname))
                        {
                            ParameterNamen.Add(param.Definition.Name);
                        }
                    }
                    foreach (string OudeParameterNaam in ParameterNamen)
                    {
                        object OudeWaarde = null;
                        // The value is read by name through get_Parameter. The ContainsKey check
                        // below keeps only one entry per name, which covers names collected twice.
                        RVT.Parameter parameter = fs.get_Parameter(OudeParameterNaam);
                        if (parameter != null)
                        {
                            // The value is boxed according to its StorageType: double, string, int
                            // or ElementId. For any other storage type the value stays null but
                            // the key is still added. ZetTypeParameters later skips such null
                            // values.
                            if (parameter.StorageType == RVT.StorageType.Double)
                            {
                                OudeWaarde = parameter.AsDouble();
                            }
                            else if (parameter.StorageType == RVT.StorageType.String)
                            {
                                OudeWaarde = parameter.AsString();
                            }
                            else if (parameter.StorageType == RVT.StorageType.Integer)
                            {
                                OudeWaarde = parameter.AsInteger();
                            }
                            else if (parameter.StorageType == RVT.StorageType.ElementId)
                            {
                                OudeWaarde = parameter.AsElementId();
                            }
                            if (typeParms.ContainsKey(OudeParameterNaam) == false)
                            {
                                typeParms.Add(OudeParameterNaam, OudeWaarde);
                            }
                        }
                    }
                }
            }
            KozijnTypeParameters = typeParms;
            return typeParms;
        }

        /// <summary>
        /// Checks the UIDocument and its Document for null or invalid state, then hands over to the
        /// Document overload. It returns false without touching anything if either check fails.
        /// </summary>
        public static bool ZetTypeParameters(UIDocument uidoc, ElementId SourceId, Dictionary<string, object> typeParm)
        {
            if (uidoc == null || uidoc.IsValidObject == false) return false;
            RVT.Document doc = uidoc.Document;
            if (doc == null || doc.IsValidObject == false) return false;
            return ZetTypeParameters(doc, SourceId, typeParm);
        }


        /// <summary>
        /// Writes the dictionary values onto a family type. SourceId may be the type itself or an
        /// instance, in which case the instance's current symbol is used. Keys whose parameter is
        /// missing or read-only, and null values, are skipped. The result is true once any Set call
        /// has been made, whatever Set itself returned. No transaction is opened here;
        /// VervangInstantieFamilySymbool opens one around the call.
        /// </summary>
        public static bool ZetTypeParameters(RVT.Document doc, ElementId SourceId, Dictionary<string, object> typeParm)
        {
            if (doc == null || doc.IsValidObject == false)
                return false;
            bool toelichting = false;
            FamilySymbol fs = doc.GetElement(SourceId) as FamilySymbol;
            FamilyInstance source = doc.GetElement(SourceId) as FamilyInstance;
            if (source != null && source.IsValidObject && fs == null)
            {
                fs = source.Symbol;
            }
            if (fs != null && fs.IsValidObject && typeParm != null && typeParm.Count > 0)
            {
                foreach (string typeParamKey in typeParm.Keys)
                {
                    object nieuweWaarde = null;

                    RVT.Parameter parameter = null;
                    parameter = fs.get_Parameter(typeParamKey);
                    if (parameter != null && parameter.IsReadOnly == false)
                    {
                        if (nieuweWaarde == null)
                            typeParm.TryGetValue(typeParamKey, out nieuweWaarde);

                        if (nieuweWaarde != null)
                        {
                            if (parameter.StorageType == RVT.StorageType.Double)
                            {
                                // Values convert through IConvertible, so an int 3 becomes 3.0 and
                                // a string is parsed with the current culture because the provider
                                // is null. A value that is not IConvertible, such as an ElementId,
                                // is written as 0.0.
                                double parsedValue = (nieuweWaarde is IConvertible) ? ((IConvertible)nieuweWaarde).ToDouble(null) : 0.0;
                                parameter.Set(parsedValue);
                            }
                            else if (parameter.StorageType == RVT.StorageType.Integer)
                            {
                                // IConvertible.ToInt32 on a double rounds to the nearest even
                                // number: 2.5 gives 2 and 3.5 gives 4. A value that is not
                                // IConvertible is written as 0.
                                int parsedValue = (nieuweWaarde is IConvertible) ? ((IConvertible)nieuweWaarde).ToInt32(null) : 0;
                                parameter.Set(parsedValue);
                            }
                            else if (parameter.StorageType == RVT.StorageType.String)
                            {
                                parameter.Set(nieuweWaarde.ToString());
                            }
                            else if (parameter.StorageType == RVT.StorageType.ElementId)
                            {
                                // The as-cast gives null for any value that is not an ElementId.
                                parameter.Set(nieuweWaarde as RVT.ElementId);
                            }
                            toelichting = true;
                        }
                    }
                }

            }

            return toelichting;
        }

        /// <summary>
        /// Purges a family type inside its own transaction. An empty description is replaced by a
        /// default text. The transaction is committed only when Utils.Purge reports success,
        /// otherwise it is rolled back. Purge's result is returned; false is returned without a
        /// transaction when uidoc or fs is null or invalid.
        /// </summary>
        public static bool VerwijderFamilySymbol(UIDocument uidoc, FamilySymbol fs, string toelichting)
        {
            if (uidoc == null || uidoc.IsValidObject == false) return false;
            if (fs == null || fs.IsValidObject == false) return false;
            Document doc = uidoc.Document;
            if (string.IsNullOrEmpty(toelichting))
            {
                toelichting = "BCB: Verwijder element";
            }
            DBBTransaction.Create(doc, toelichting);
            DBBTransaction.Start();
            bool ok = Utils.Purge(doc, fs);
            if (ok)
            {
                DBBTransaction.Commit();
                return ok;
            }
            DBBTransaction.RollBack();
            return ok;
        }
        #endregion

        #region Methoden

        /// <summary>
        /// Voegt de event listener toe voor het wijzigen van elementen buiten de elementengroep
        /// Vrij Tekenen.
        /// </summary>
        /// <param name="UIApp">Het UIApplication object.</param>
        public void AddOnDocChangedVrijTekenen(Autodesk.Revit.UI.UIApplication UIApp)
        {
            if (UIApp == null || UIApp.IsValidObject == false)
                return;
            // The handler is attached to the application-level DocumentChanged event reached
            // through the active UI document. The counter records how many times it has been
            // added; adding twice makes the handler run twice per change.
            UIApp.ActiveUIDocument.Application.Application.DocumentChanged += OnDocumentChangedVrijTekenen;
            m_OnDocChangedVrijTekCounter++;

        }

        /// <summary>
        /// Verwijder de event listener voor het wijzigen van elementen buiten de elementengroep
        /// Vrij Tekenen.
        /// </summary>
        /// <param name="UIApp">Het UIApplication object.</param>

        public void RemoveOnDocChangedVrijTekenen(Autodesk.Revit.UI.UIApplication UIApp)
        {
            if (UIApp == null || UIApp.IsValidObject == false)
                return;
            // Removing a handler that is not attached is a no-op for C# events. The counter is
            // therefore clamped at zero instead of going negative.
            UIApp.ActiveUIDocument.Application.Application.DocumentChanged -= OnDocumentChangedVrijTekenen;
            m_OnDocChangedVrijTekCounter--;
            if (m_OnDocChangedVrijTekCounter < 0)
                m_OnDocChangedVrijTekCounter = 0;

        }

        /// <summary>
        /// Voegt de on document changed event afhandelaar toe voor FamilyInstances.
        /// </summary>
        public void AddOnDocChangeFamInstance(Autodesk.Revit.UI.UIApplication UIApp)
        {
            if (UIApp == null || UIApp.IsValidObject == false)
                return;
            // The counter tracks how many times this handler has been attached, as with the other
            // handler pairs.
            UIApp.ActiveUIDocument.Application.Application.DocumentChanged += OnDocumentChangedFamilyInstance;
            m_OnDocChangedFamInstCounter++;

        }

        /// <summary>
        /// Verwijdert de on document changed event afhandelaar voor FamilyInstances.
        /// </summary>

        public void RemoveOnDocChangeFamInstance(Autodesk.Revit.UI.UIApplication UIApp)
        {
            if (UIApp == null || UIApp.IsValidObject == false)
                return;
            // Detaches one subscription and keeps the counter at zero or above.
            UIApp.ActiveUIDocument.Application.Application.DocumentChanged -= OnDocumentChangedFamilyInstance;
            m_OnDocChangedFamInstCounter--;
            if (m_OnDocChangedFamInstCounter < 0)
                m_OnDocChangedFamInstCounter = 0;
        }

        /// <summary>
        /// Voegt de on document changed event afhandelaar toe.
        /// </summary>

        public void AddOnDocChanged(Autodesk.Revit.UI.UIApplication UIApp)
        {
            if (UIApp == null || UIApp.IsValidObject == false)
                return;
            // The same add-and-count pattern, for the general OnDocumentChanged handler.
            UIApp.ActiveUIDocument.Application.Application.DocumentChanged += OnDocumentChanged;
            m_OnDocChangedCounter++;
        }

        /// <summary>
        /// Verwijdert de on document changed event afhandelaar.
        /// </summary>

        public void RemoveOnDocChanged(Autodesk.Revit.UI.UIApplication UIApp)
        {
            if (UIApp == null || UIApp.IsValidObject == false)
                return;
            // Decrements the general handler's counter, clamped at zero like the others.
            UIApp.ActiveUIDocument.Application.Application.DocumentChanged -= OnDocumentChanged;
            m_OnDocChangedCounter--;
            if (m_OnDocChangedCounter < 0)
            {
                m_OnDocChangedCounter = 0;
            }
        }

        /// <summary>
        /// Replaces the family type of each selected element with fs, or posts a placement request
        /// for fs when nothing is selected. The returned bool is always true; elements whose
        /// replacement failed come back in FailedSelectedElems. When HeadlessVerzoek is true the
        /// placement request is never posted.
        /// </summary>
        public static bool PlaatsOfVervang(DhBerichtOnderschepper Berichtonderschepper, UIApplication UIApp, UIDocument uidoc, FamilySymbol fs, out List<ElementId> FailedSelectedElems, bool HeadlessVerzoek= false)
        {
            bool result = true;
            FailedSelectedElems = new List<ElementId>();
            using (new PerfTimer("DhBerichtOnderschepper.PlaatsOfVervang"))
            {
                // Declared outside the loop, so the error dialog appears at most once per call,
                // even over several passes.
                bool toonfout = false;
                int Loopnr = 0;
                bool RestartNodig = true;
                // The first pass reads the selection. A further pass happens only when the error
                // dialog leaves RestartNodig true through its ref argument. That pass skips the
                // selection and goes straight to the placement request. Example: two windows
                // selected, the second fails, the user asks for a restart; pass 2 posts a
                // placement request for fs.
                while (RestartNodig)
                {
                    Loopnr++;
                    RestartNodig = false;
                    List<ElementId> SelElemIds = new List<ElementId>();
                    if (Loopnr <= 1)
                        SelElemIds = uidoc.Selection.GetElementIds().ToList();
                    // On an empty selection or any later pass, continue re-tests the loop
                    // condition. RestartNodig was reset to false, so the loop ends and the Commit
                    // at the end of the pass is skipped.
                    if (Loopnr > 1 || SelElemIds.Count == 0)
                    {
                        try
                        {
                            if (HeadlessVerzoek == false)
                                uidoc.PostRequestForElementTypePlacement(fs);
                            continue;
                        }
                        catch (Exception ex)
                        {
                            // Any exception from posting the request is swallowed, and the loop
                            // ends the same way.
                            string fit = ex.Message;
                            continue;
                        }
                    }
                    try
                    {
                        foreach (ElementId elemId in SelElemIds)
                        {
                            ElementId opbouwwijze = ElementId.InvalidElementId;
                            try
                            {
                                // The new type's category id stays InvalidElementId if any part of
                                // the chain is missing or throws.
                                if (fs != null && fs.Family != null && fs.Family.FamilyCategory != null && fs.IsValidObject)
                                {
                                    opbouwwijze = fs.Family.FamilyCategory.Id;
                                }
                            }
                            catch (Exception ex) { }

                            Document doc = uidoc.Document;
                            // The category is compared by its built-in Windows and Doors ids.
                            bool isKozijnType = (opbouwwijze.Equals(new ElementId(BuiltInCategory.OST_Windows)) || opbouwwijze.Equals(new ElementId(BuiltInCategory.OST_Doors)));
                            Dictionary<string, object> instParm;
                            Dictionary<string, object> typeParm;
                            // For windows and doors, the instance values and the type values are
                            // both read from the selected element. A non-empty cache from an
                            // earlier element is reused instead of reading the type again.
                            if (isKozijnType)
                            {
                                instParm = DhBerichtOnderschepper.GeefKozijnInstanceParameters(uidoc, elemId);
                                if (DhBerichtOnderschepper.KozijnTypeParameters == null || DhBerichtOnderschepper.KozijnTypeParameters.Count == 0)
                                {
                                    typeParm = DhBerichtOnderschepper.GeefKozijnTypeParameters(uidoc, elemId);
                                }
                                else
                                {
                                    typeParm = DhBerichtOnderschepper.KozijnTypeParameters;
                                }
                            }
                            else
                            {
                                // Other categories carry only instance values; null type values
                                // make VervangInstantieFamilySymbool skip its type-parameter step.
                                instParm = DhBerichtOnderschepper.GeefInstanceParameters(uidoc, elemId);
                                typeParm = null;
                            }
                            RVT.Element elem = doc.GetElement(elemId);
                            // fi is null when the element is not a FamilyInstance, for example a
                            // wall. The swap then returns false and the category fallback below is
                            // tried.
                            RVT.FamilyInstance fi = elem as RVT.FamilyInstance;
                            bool gelukt = VervangInstantieFamilySymbool(uidoc, fi, fs, instParm, typeParm);
                            // converteer.KozijnTypeParametersVerwerkt is set when the type values
                            // are committed. Once it is true, the cache is emptied so the next
                            // window or door reads its own type values.
                            if (isKozijnType)
                            {
                                if (converteer.KozijnTypeParametersVerwerkt)
                                {
                                    DhBerichtOnderschepper.KozijnTypeParameters.Clear();
                                }
                            }
                            if (gelukt == false)
                            {
                                if (elem != null && elem.IsValidObject && elem.Category != null)
                                {
                                    string elemCat = elem.Category.Name;
                                    bool result1 = false;
                                    string toelichting2 = string.Empty;

                                    // Categories are matched on their Name text, so only these
                                    // exact English names reach the fallbacks. Any other category
                                    // leaves result1 false.
                                    if (elemCat == "Walls" && isKozijnType)
                                    {
                                        // A wall is tried as a curtain wall to be replaced by the
                                        // window or door. If that fails and OverCurtainWall is
                                        // false, an explanatory message is prepared for the error
                                        // dialog.
                                        result1 = DhBerichtOnderschepper.VervangCurtainWallVoorWindowDoor(uidoc, elem, fs, out bool OverCurtainWall);
                                        if (result1 == false && OverCurtainWall == false)
                                        {
                                            toelichting2 = "Een Curtain Wall die vrij geplaatst staat kan niet\nvervangen worden door een vormvast kozijn die in een\nwand geplaatst moet worden.\n\nKies 'Opnieuw' om het kozijn te plaatsen\nzonder te vervangen.";
                                        }
                                    }
                                    else if (elemCat == "Generic Models" || elemCat == "Furniture" || elemCat == "Furniture Systems" || elemCat == "Casework" ||
                                        elemCat == "Mechanical Equipment" || elemCat == "Food Service Equipment" ||
                                        elemCat == "Hardscape" || elemCat == "Specialty Equipment" || elemCat == "Medical Equipment" ||
                                        elemCat == "Planting" || elemCat == "Plumbing Fixtures")
                                    {
                                        result1 = DhBerichtOnderschepper.VervangElementAndereOpzet(uidoc, elem, fs);
                                    }
                                    // Every failed element is added to FailedSelectedElems, but
                                    // the dialog, which can request a restart, is shown only for
                                    // the first failure.
                                    if (result1 == false && toonfout == false)
                                    {
                                        DhBerichtOnderschepper.ToonPlaatsVervangFoutDialoog(uidoc, "", "", toelichting2, "", ref RestartNodig);
                                        toonfout = true;
                                    }
                                    if (result1 == false)
                                    {
                                        FailedSelectedElems.Add(elemId);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception stops processing of the remaining selected elements in this
                        // pass. Its message goes to the error dialog unless that dialog was
                        // already shown.
                        if (toonfout == false)
                        {
                            DhBerichtOnderschepper.ToonPlaatsVervangFoutDialoog(uidoc, ex.Message, "", "", "", ref RestartNodig);
                            toonfout = true;
                        }
                    }
                    // Reached once for each pass that processed a selection.
                    DBBTransaction.Commit();
                }
            }
            return result;
        }



        /// <summary>
        /// Swaps the symbol of fiDoel to fsBron and returns whether the swap itself succeeded.
        /// Failures in the later instance or type value steps only roll back those steps. It
        /// refuses when the categories differ by name, or when the instance has a host that does
        /// not fit converteer.FamilynameOpbouw.HostedWijze.
        /// </summary>
        private static bool VervangInstantieFamilySymbool(UIDocument uidoc, FamilyInstance fiDoel, FamilySymbol fsBron, Dictionary<string, object> instParm, Dictionary<string, object> typeParm)
        {
            bool gelukt = false;
            if (uidoc == null || fiDoel == null || fiDoel.IsValidObject == false)
                return gelukt;
            if (fsBron == null || fsBron.IsValidObject == false)
                return gelukt;
            Document doc = uidoc.Document;
            string naamDoel = fiDoel.Name;

            #region Check categorie

            if (fiDoel.Category.Name.ToString() != fsBron.Category.Name.ToString())
                return gelukt;

            #endregion

            #region Check hosting

            // Hosting rules: placement modes Van_de_Wand and Van_de_Wand_en_Dak always refuse a
            // hosted instance. A wall host requires OP_de_Wand and a roof host requires
            // OP_het_Dak. Any other host type passes.
            Autodesk.Revit.DB.Element Host = fiDoel.Host;
            if (Host != null)
            {
                DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze HostedPlts = converteer.FamilynameOpbouw.HostedWijze;
                if (HostedPlts == DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.Van_de_Wand ||
                    HostedPlts == DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.Van_de_Wand_en_Dak)
                {
                    return gelukt;
                }
                else if (Host is RVT.Wall)
                {
                    if (HostedPlts != DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.OP_de_Wand)
                    {
                        return gelukt;
                    }
                }
                else if (Host is RoofBase)
                {
                    if (HostedPlts != DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.OP_het_Dak)
                    {
                        return gelukt;
                    }
                }
            }

            #endregion

            #region Vervangfunctie

            using (new PerfTimer("DhBerichtOnderschepper.VervangInstantieFamilySymbool"))
            {
                DBBTransaction.Create(doc, "BCB: Vervang " + naamDoel);
                bool tr = DBBTransaction.Start();
                try
                {
                    // The bounding box in the active view is captured before the swap, and only
                    // for elements that yield a WUID. The instance can then be moved back to the
                    // old centre after the symbol changes.
                    string oudeWuid = GeefWuid(fiDoel);
                    RVT.BoundingBoxXYZ OldBB = null;
                    RVT.View view = null;
                    if (string.IsNullOrEmpty(oudeWuid) == false)
                    {
                        view = doc.ActiveView;
                        if (view != null && view.IsValidObject)
                            OldBB = fiDoel.get_BoundingBox(view);
                    }
                    // Assigning Symbol performs the swap. If it or the recentring throws, gelukt
                    // may stay false and the transaction is rolled back in finally.
                    fiDoel.Symbol = fsBron;
                    gelukt = true;


                    if (string.IsNullOrEmpty(oudeWuid) == false && view != null && OldBB != null)
                    {
                        ZetMiddelPuntGelijk(doc, fiDoel, view, OldBB);
                        ZetSpecifiekeParameters(fiDoel);
                    }
                }
                catch (Exception ex)
                {
                    string fout = ex.Message;
                }
                finally
                {
                    // tr is false when Start failed; then neither Commit nor RollBack is called.
                    if (tr)
                    {
                        if (gelukt == true)
                            DBBTransaction.Commit();
                        else
                            DBBTransaction.RollBack();
                        tr = false;
                    }
                }

                // tr is always false here, so the instance values and the type values each get
                // their own transaction. A failure in one does not undo the swap or the other
                // step.
                if (gelukt == true && instParm != null && instParm.Count > 0)
                {
                    if (tr == false)
                    {
                        DBBTransaction.Create(doc, "BCB: Zet instantie-parameters " + naamDoel);
                        tr = DBBTransaction.Start();
                    }

                    // The instance values are written by id. If writing fails, only this
                    // transaction is rolled back.
                    bool gelukt1 = DhBerichtOnderschepper.ZetInstanceParameters(uidoc, fiDoel.Id, instParm);
                    if (tr)
                    {
                        if (gelukt == true && gelukt1 == true)
                            DBBTransaction.Commit();
                        else
                            DBBTransaction.RollBack();
                        tr = false;
                    }

                }
                if (gelukt == true && typeParm != null && typeParm.Count > 0)
                {
                    if (tr == false)
                    {
                        DBBTransaction.Create(doc, "BCB: Zet type-parameters " + naamDoel);
                        tr = DBBTransaction.Start();
                    }
                    // The instance id is passed, so ZetTypeParameters resolves it to the
                    // instance's current symbol, which is now fsBron. The old type's values are
                    // written onto the new type, which affects every instance of that type.
                    bool gelukt1 = DhBerichtOnderschepper.ZetTypeParameters(uidoc, fiDoel.Id, typeParm);
                    if (tr)
                    {
                        if (gelukt == true && gelukt1 == true)
                        {
                            DBBTransaction.Commit();
                            // Set only when the type values were committed; PlaatsOfVervang then
                            // clears the cache.
                            converteer.KozijnTypeParametersVerwerkt = true;
                        }
                        else
                            DBBTransaction.RollBack();
                        tr = false;
                    }
                }
            }

            #endregion

            return gelukt;
        }

        /// <summary>
        /// Runs the Element overload only when the current request result is an ObjectEnElements
        /// with ZetSpecifiekeParams set. The cast to Element is needed because overload resolution
        /// would otherwise call this FamilyInstance overload again.
        /// </summary>
        private static void ZetSpecifiekeParameters(FamilyInstance fi)
        {
            if (fi == null || fi.IsValidObject == false) return;
            if (Utils.Request != null)
            {
                if (Utils.Request.LastReeksRequestResult is Utils.ObjectEnElements objEnElem && objEnElem.ZetSpecifiekeParams)
                {
                    ZetSpecifiekeParameters((Element)fi);
                }
            }

        }

        /// <summary>
        /// Applies request-driven values to one element. It sets the Function parameter on the
        /// element's type, replaces the first two characters of the Uniformat code with the NL-SfB
        /// prefix, and sets the Structural flag. Nothing happens unless the current request result
        /// is an ObjectEnElements with ZetSpecifiekeParams set.
        /// </summary>
        private static void ZetSpecifiekeParameters(Element elem)
        {

            if (elem == null || elem.IsValidObject == false) return;
            if (Utils.Request != null)
            {
                using (new PerfTimer("DhBerichtOnderschepper.ZetSpecifiekeParameters"))
                {
                    if (Utils.Request.LastReeksRequestResult is Utils.ObjectEnElements objEnElem && objEnElem.ZetSpecifiekeParams)
                    {
                        RVT.Parameter param = null;

                        // Parameter IsLoadbearing
                        RVT.FamilyInstance fi = elem as RVT.FamilyInstance;
                        RVT.FamilySymbol fs = null;
                        if (fi != null && fi.IsValidObject)
                        {
                            fs = fi.Symbol;
                        }

                        RVT.FloorType flooryType = null;
                        if (elem is RVT.Floor)
                        {
                            flooryType = (elem as RVT.Floor).FloorType;
                        }


                        RVT.WallType walltype = null;
                        if (elem is RVT.Wall)
                        {
                            walltype = (elem as RVT.Wall).WallType;
                        }
                        RVT.RoofType roofType = null;
                        if (elem is RVT.RoofBase)
                        {
                            var roofbase = elem as RVT.RoofBase;
                            roofType = roofbase.RoofType;
                        }


                        // Only one type is updated, checked in this order: family symbol, floor
                        // type, wall type, roof type.
                        if (fs != null && fs.IsValidObject)        // Deur, Raam, Waterplank etc.
                        {
                            SetTypeFunction(fs, objEnElem.IsExternal);
                        }
                        else if (flooryType != null)
                        {
                            SetTypeFunction(flooryType, objEnElem.IsExternal);
                        }
                        else if (walltype != null)
                        {
                            SetTypeFunction(walltype, objEnElem.IsExternal);
                        }
                        else if (roofType != null)
                        {
                            SetTypeFunction(roofType, objEnElem.IsExternal);
                        }

                        // Example: NlSfb "32.31" and an old code "21.22" give "32" plus ".22", so
                        // "32.22". A null old code, or one shorter than two characters, leaves
                        // just "32".
                        if (string.IsNullOrEmpty(objEnElem.NlSfb) == false && objEnElem.NlSfb.Length >= 2)
                        {
                            param = elem.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
                            if (param != null && param.IsReadOnly == false)
                            {
                                string OudeWaarde = param.AsString();
                                string NlSfb = objEnElem.NlSfb;
                                if (NlSfb.Length >= 2)
                                    NlSfb = NlSfb.Remove(2);
                                string rest = (OudeWaarde != null && OudeWaarde.Length >= 2) ? OudeWaarde.Remove(0, 2) : string.Empty;
                                OudeWaarde = NlSfb + rest;
                                param.Set(OudeWaarde);
                            }
                        }

                        // Looked up by name, so the first parameter called "Structural" on the
                        // element is used. It is set to 1 for load-bearing and 0 otherwise.
                        param = elem.LookupParameter("Structural");
                        if (param != null && param.IsReadOnly == false)
                        {
                            if (objEnElem.IsLoadBearing == true)
                                param.Set(1);
                            else
                                param.Set(0);

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns the current request result as ObjectEnElements only when its ZetSpecifiekeParams
        /// is true. It returns null when there is no request, the result is another type, or the
        /// flag is false.
        /// </summary>
        private static Utils.ObjectEnElements GeefObjectEnElementsVoorSpecifiekeParams()
        {
            Utils.ObjectEnElements objEnElem = null;
            if (Utils.Request != null)
            {
                objEnElem = Utils.Request.LastReeksRequestResult as Utils.ObjectEnElements;
                if (objEnElem != null && objEnElem.ZetSpecifiekeParams == false)
                    objEnElem = null;
            }
            return objEnElem;
        }




        /// <summary>
        /// Sets FUNCTION_PARAM on a family symbol, floor type, wall type or roof type. The value is
        /// 1 when IsExternal is true and 0 otherwise. Any other element, or a missing or read-only
        /// parameter, is left unchanged.
        /// </summary>
        private static void SetTypeFunction(Element elem, bool IsExternal)
        {
            FamilySymbol fs = elem as FamilySymbol;
            FloorType flooryType = elem as FloorType;
            WallType walltype = elem as WallType;
            var roofType = elem as RoofType;
            RVT.Parameter param = null;

            if (fs != null && fs.IsValidObject)
            {
                param = fs.get_Parameter(RVT.BuiltInParameter.FUNCTION_PARAM);
            }
            else if (flooryType != null)
            {
                param = flooryType.get_Parameter(RVT.BuiltInParameter.FUNCTION_PARAM);
            }
            else if (walltype != null)
            {
                param = walltype.get_Parameter(RVT.BuiltInParameter.FUNCTION_PARAM);
            }
            else if (roofType != null)
            {
                param = roofType.get_Parameter(RVT.BuiltInParameter.FUNCTION_PARAM);
            }
            if (param != null && param.IsReadOnly == false)
            {
                if (IsExternal == true)
                {
                    param.Set(1);
                }
                else
                {
                    param.Set(0);
                }
            }

        }

        /// <summary>
        /// Moves fiDoel so its bounding-box centre in the view returns to the centre of DoelBox,
        /// the box taken before the swap. The Z component aligns the box bottoms instead of the
        /// centres. Example: old box (0,0,0)-(4,0.5,7) and new box (1,0,0)-(5,0.5,7) give a centre
        /// difference of (-1,0,…) and a bottom difference of 0, so the move is (-1,0,0).
        /// </summary>
        private static void ZetMiddelPuntGelijk(Document doc, FamilyInstance fiDoel, View view, RVT.BoundingBoxXYZ DoelBox)
        {
            if (DoelBox == null)
                return;
            RVT.BoundingBoxXYZ CurrentBox = null;
            if (view != null && view.IsValidObject)
                CurrentBox = fiDoel.get_BoundingBox(view);
            if (CurrentBox != null)
            {
                RVT.XYZ CurrentPosP = GeefMiddelpunt(DoelBox);
                RVT.XYZ NewPosP = GeefMiddelpunt(CurrentBox);
                if (CurrentPosP != null && NewPosP != null && CurrentPosP != NewPosP)
                {
                    RVT.XYZ DiffVectors = CurrentPosP - NewPosP;
                    double FloorZ = DoelBox.Min.Z - CurrentBox.Min.Z;
                    DiffVectors = new XYZ(DiffVectors.X, DiffVectors.Y, FloorZ);
                    // The move runs only when X or Y differs by more than 0.01 internal units. A
                    // difference in Z alone never triggers a move.
                    if (Math.Abs(DiffVectors.X) > 0.01 || Math.Abs(DiffVectors.Y) > 0.01)
                    {
                        ElementTransformUtils.MoveElement(doc, fiDoel.Id, DiffVectors);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the average of Min and Max, or null for a null box.
        /// </summary>
        private static RVT.XYZ GeefMiddelpunt(RVT.BoundingBoxXYZ Box)
        {
            RVT.XYZ middelpunt = null;
            if (Box != null)
            {
                middelpunt = (Box.Min + Box.Max) / 2;
            }
            return middelpunt;
        }
        /// <summary>
        /// Finds the WUID of an element from its type. Walls and floors are mapped to their type. A
        /// family instance is mapped to its BeamSystem host, if it has one, otherwise to its
        /// symbol. The "BCB WUID" and "BCB Wuid" parameters are tried first, then the model URL.
        /// The result is empty, or null when the found parameter holds null, if nothing matches;
        /// callers test it with IsNullOrEmpty.
        /// </summary>
        private static string GeefWuid(Element elem)
        {
            string wuid = string.Empty;
            if (elem is Wall)
            {
                elem = (elem as Wall).WallType;
            }
            else if (elem is Floor)
            {
                elem = (elem as Floor).FloorType;
            }
            if (elem is WallType)
            {
                elem = elem as WallType;
            }
            else if (elem is FloorType)
            {
                elem = elem as FloorType;
            }
            else if (elem is FamilyInstance fi)
            {
                if (fi.Host is BeamSystem)
                {
                    elem = fi.Host;
                }
                else if (string.IsNullOrEmpty(wuid))
                {
                    elem = fi.Symbol;
                }
            }
            if (string.IsNullOrEmpty(wuid) && string.IsNullOrEmpty(wuid))
            {
                RVT.Parameter wuidParam = Utils.BCBLookupParameter(elem, "BCB WUID");
                if (wuidParam == null)
                {
                    wuidParam = Utils.BCBLookupParameter(elem, "BCB Wuid");
                }
                if (wuidParam != null)
                {
                    wuid = wuidParam.AsString();
                }
                if (wuidParam == null || string.IsNullOrEmpty(wuid))
                {
                    // Fallback: a model URL that starts with BcbOnlineWuidUrl has that prefix
                    // removed, so the prefix followed by "abc" yields "abc". URLs without the
                    // prefix are ignored.
                    wuidParam = elem.get_Parameter(RVT.BuiltInParameter.ALL_MODEL_URL);
                    if (wuidParam != null)
                    {
                        string con = wuidParam.AsString();
                        if (string.IsNullOrEmpty(con) == false && con.StartsWith(BcbOnlineWuidUrl))
                        {
                            wuid = con.Remove(0, BcbOnlineWuidUrl.Length);
                        }
                    }
                }
            }
            return wuid;
        }

        #endregion
    }
}
