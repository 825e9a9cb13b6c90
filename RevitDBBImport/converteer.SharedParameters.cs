/*
 * Maps incoming placement messages to the Revit category key and placement action used for import,
 * and stores the WUID, its online URL and model strings in Revit element types and family
 * documents. The WUID URL setters work through GeefWUIDUrlValue, which may shorten the URL through
 * ProjectUtils. The shared-parameter setters work through GetElementTypeSharedParameter, which can
 * bind a new type parameter to a category through BindSharedParam and GeefSharedParamDefinition.
 * The flags WUIDGezet, WUID_UrlGezet and SharedParameterToevoegenToegestaan are instance state
 * that gates these calls. The Koppel* wrappers take Merk, WUID and a model string derived by
 * GeefRevitSysteemModelStr from Bericht and pass them to overloads that take the converteer
 * instance itself.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Analysis;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DhBerichtenService;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitDBBCommon;
using FamilyBeheer;
using AlroVik;
using SharedParameters;
using System.Windows.Input;


#region DhRevitApplication
namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// Based upon the class name and the type name it determines the Revit category name and deternmines 
        /// therewith what to do with the data.
        /// </summary>
        /// <param name="RevitBericht">Instance of the DhBerichtPlaatsingNaarRevit class</param>
        /// <returns>Returns the Revit category name as a string</returns>
        public string BepaalRevitClasseEnPlaatsingsActie(DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht)
        {
            // Starts from the category named in the message; it is returned unchanged unless a
            // category test or the switch on PlaatsingsActie below replaces it.
            string revitCategory = RevitBericht.RevitCategory;
            //examine whether the corresponding Revit class is based upon the RevitCategory member
            if (revitCategory == "Walls")
            {
                // The five system-family categories all follow the same pattern: the key becomes
                // an RVT* name, the action is forced to eSystemFamily and both 2D conversion flags
                // are cleared, so these types are never placed as 2D output.
                revitCategory = "RVTWALL";
                RevitBericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eSystemFamily;
                RevitBericht.Conversie2DUitDhg = false;
                RevitBericht.Is2DConversieGewenst = false;
            }
            else if (revitCategory == "Roofs")
            {
                revitCategory = "RVTROOF";
                RevitBericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eSystemFamily;
                RevitBericht.Conversie2DUitDhg = false;
                RevitBericht.Is2DConversieGewenst = false;
            }
            else if (revitCategory == "Floors")
            {
                revitCategory = "RVTFLOOR";
                RevitBericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eSystemFamily;
                RevitBericht.Conversie2DUitDhg = false;
                RevitBericht.Is2DConversieGewenst = false;
            }
            else if (revitCategory == "Toposolid") // IFC 4.3 of later
            {
                // Toposolid gets the same floor key and actions as Floors, so terrain solids are
                // placed as floor system families.
                revitCategory = "RVTFLOOR";
                RevitBericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eSystemFamily;
                RevitBericht.Conversie2DUitDhg = false;
                RevitBericht.Is2DConversieGewenst = false;
            }
            else if (revitCategory == "Ceilings")
            {
                revitCategory = "RVTCEILING";
                RevitBericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eSystemFamily;
                RevitBericht.Conversie2DUitDhg = false;
                RevitBericht.Is2DConversieGewenst = false;
            }
            else if (RevitBericht.IFCKlasse == "IFCSPACE")
            {
                // Spaces and zones are chosen by IFC class rather than by Revit category, and only
                // Conversie2DUitDhg is cleared here; Is2DConversieGewenst keeps whatever the
                // message carried.
                revitCategory = "RVTSPACE";
                RevitBericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eSpatialSpace;
                RevitBericht.Conversie2DUitDhg = false;
            }
            else if (RevitBericht.IFCKlasse == "IFCZONE")
            {
                revitCategory = "RVTSZONE";
                RevitBericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eSpatialZone;
                RevitBericht.Conversie2DUitDhg = false;
            }

            // The switch runs after the category tests, so the action, whether set above or
            // already in the message, can override the key again; eSpatialSpace and eSpatialZone
            // reassign the key they already received.
            switch (RevitBericht.PlaatsingsActie)
            {
                case DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eDetailComponent:
                    revitCategory = "RVTDETAIL";
                    break;

                case DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eSpatialSpace:
                    revitCategory = "RVTSPACE";
                    break;

                case DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eSpatialZone:
                    revitCategory = "RVTSZONE";
                    break;

                // eSystemFamily keeps the current key, so a message that already carried this
                // action with a category outside the five above returns its raw RevitCategory.
                case DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eSystemFamily:
                    break;
                case DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eStructColumn:
                    revitCategory = "RVTCOLUMN";
                    break;

                case DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eStructPointLoad:
                    revitCategory = "RVTBEAM";
                    break;
                case DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlacementOptional:
                    // Omschrijving here is the member of this class, not the one on RevitBericht.
                    // When it contains "TT-plaat element", the optional placement is upgraded to a
                    // point-load placement with the beam key, and the new action is written back
                    // into the message.
                    if (Omschrijving.Contains("TT-plaat element"))
                    {
                        revitCategory = "RVTBEAM";
                        RevitBericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eStructPointLoad;
                    }

                    break;
                case DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eStructBeamSystem:
                    // Beam systems get a plain Revit category name instead of an RVT* key.
                    revitCategory = "Beam Systems";
                    break;

                default:
                    break;
            }

            return revitCategory;
        }

        #region Handling shorten url
        /// <summary>
        /// Builds the online URL for a WUID: empty input gives an empty string, otherwise the long
        /// BCBOnlineWUIDUrl form, replaced by the shortened form when the shortening service
        /// returns a different, non-empty value for that WUID.
        /// </summary>
        private string GeefWUIDUrlValue(string WUIDAlsString)
        {
            string WUIDurlValue = String.Empty;
            if (!string.IsNullOrEmpty(WUIDAlsString))
            {
                // The long form is set first, so it remains the result when shortening throws,
                // returns null or has no entry for this WUID.
                WUIDurlValue = BCBOnlineWUIDUrl + WUIDAlsString;
                // Sinds VI3 november 2021 kan een Shorted WUID URL worden gebruikt:
                try
                {
                    // Asks for one WUID at a time; the returned dictionary is keyed by the
                    // original WUID string.
                    Dictionary<string, string> lijstMetUrLs = ProjectUtils.ShortenWuids(new[] { WUIDAlsString });
                    if (lijstMetUrLs != null)
                    {
                        if (lijstMetUrLs.ContainsKey(WUIDAlsString))
                        {
                            string kortWUID = lijstMetUrLs[WUIDAlsString];
                            // A short value equal to the input is treated as "not shortened", so
                            // the long URL is kept; for example, for WUID "abc", a reply of "k9"
                            // gives BCBOnlineShortenedWUIDUrl + "k9", and a reply of "abc" keeps
                            // BCBOnlineWUIDUrl + "abc".
                            if (kortWUID != WUIDAlsString && (!string.IsNullOrEmpty(kortWUID)))
                            {
                                WUIDurlValue = BCBOnlineShortenedWUIDUrl + kortWUID;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure of the shortening service is swallowed, so the long URL is
                    // returned.
                    string meldingEx = ex.Message;
                }
            }
            return WUIDurlValue;
        }
        /// <summary>
        /// Add the WUID as URL for the online version of the WUID
        /// </summary>
        /// <param name="WUIDAlsString"></param>
        /// <param name="host"></param>
        private void ZetWUIDUrlinParameter(string WUIDAlsString, HostObjAttributes host)
        {
            // Variant for HostObjAttributes. Unlike the overloads below, it does not check or set
            // WUID_UrlGezet or IsReadOnly, so it writes every time it is called on a type that has
            // the model URL parameter.
            if (host != null)
            {
                global::Autodesk.Revit.DB.Parameter urlParam = host.get_Parameter(BuiltInParameter.ALL_MODEL_URL);
                if (urlParam != null)
                {
                    // With no WUID, the general BCBOnlineUrl is stored instead of an empty value.
                    string urlValue = BCBOnlineUrl;
                    if (!string.IsNullOrEmpty(WUIDAlsString))
                    {
                        urlValue = GeefWUIDUrlValue(WUIDAlsString);
                    }
                    urlParam.Set(urlValue);
                }
            }
        }

        /// <summary>
        /// Add the WUID as URL for the online version of the WUID
        /// </summary>
        /// <param name="WUIDAlsString"></param>
        /// <param name="elem"></param>
        public bool ZetWUIDUrlinParameter(string WUIDAlsString, Element elem, bool AlleenAlsLeeg = false)
        {
            // Once a URL has been confirmed on any element, every later call returns false without
            // touching the parameter; the caller must reset WUID_UrlGezet before handling the next
            // object.
            if (WUID_UrlGezet) return false;
            bool WUIDURLResult = false;

            global::Autodesk.Revit.DB.Parameter urlParam = elem.get_Parameter(BuiltInParameter.ALL_MODEL_URL);
            if ((urlParam != null) && !urlParam.IsReadOnly)
            {
                try
                {
                    string urlValue = BCBOnlineUrl;
                    if (AlleenAlsLeeg)
                    {
                        // When AlleenAlsLeeg is set and the parameter already holds a value,
                        // nothing is written; the result only reports whether that value equals
                        // the long, unshortened WUID URL for this WUID.
                        if (urlParam.HasValue)
                        {
                            string gevondenWRDuid = urlParam.AsString();
                            if (!string.IsNullOrEmpty(gevondenWRDuid))
                                return (gevondenWRDuid == BCBOnlineWUIDUrl + WUIDAlsString);
                        }
                    }
                    if (!string.IsNullOrEmpty(WUIDAlsString))
                    {
                        urlValue = GeefWUIDUrlValue(WUIDAlsString);
                    }
                    // Reads the value back after Set, and only an exact match marks the URL as
                    // placed; both the flag and the return value come from this comparison.
                    urlParam.Set(urlValue);
                    string waarde = urlParam.AsString();
                    WUID_UrlGezet = (waarde == urlValue);
                    WUIDURLResult = WUID_UrlGezet;
                }
                catch (Exception ex)
                {
                    // A failed Set or read is swallowed and leaves WUID_UrlGezet and the result
                    // false.
                    string mlgEx = ex.Message;
                }
            }
            return WUIDURLResult;
        }
        /// <summary>
        /// Add the WUID as URL for the online version of the WUID
        /// </summary>
        /// <param name="WUIDAlsString"></param>
        /// <param name="elemtype"></param>
        public bool ZetWUIDUrlinParameter(string WUIDAlsString, ElementType elemtype, bool AlleenAlsLeeg = false)
        {
            // Same flow as the Element overload, gated by the same shared WUID_UrlGezet flag.
            if (WUID_UrlGezet) return false;
            bool WUIDURLResult = false;

            global::Autodesk.Revit.DB.Parameter urlParam = elemtype.get_Parameter(BuiltInParameter.ALL_MODEL_URL);
            if ((urlParam != null) && !urlParam.IsReadOnly)
            {
                try
                {
                    if (AlleenAlsLeeg)
                    {
                        if (urlParam.HasValue)
                        {
                            string gevondenWRDuid = urlParam.AsString();
                            // Differs from the Element overload: an existing non-empty URL on the
                            // type always yields false, whatever WUID it contains.
                            if (!string.IsNullOrEmpty(gevondenWRDuid))
                                return false;
                        }
                    }
                    string urlValue = BCBOnlineUrl;
                    if (!string.IsNullOrEmpty(WUIDAlsString))
                    {
                        urlValue = GeefWUIDUrlValue(WUIDAlsString);
                    }
                    urlParam.Set(urlValue);
                    string waarde = urlParam.AsString();
                    WUID_UrlGezet = (waarde == urlValue);
                    WUIDURLResult = WUID_UrlGezet;
                }
                catch (Exception ex)
                {
                    string mlgEx = ex.Message;
                }
            }
            return WUIDURLResult;
        }

        /// <summary>
        /// The WUID has been placed in a shared parameter
        /// </summary>
        public bool WUIDGezet { get => m_WUIDGezet; set => m_WUIDGezet = value; }
        /// <summary>
        /// Set to true after a URL write is read back successfully; while true, the Element and
        /// ElementType URL setters do nothing.
        /// </summary>
        public bool WUID_UrlGezet { get => m_WUID_UrlGezet; set => m_WUID_UrlGezet = value; }
        #endregion

        #region Handling shared parameters
        /// <summary>
        /// Place the WUID in a shared parameter
        /// </summary>
        /// <param name="WUIDAlsString"></param>
        /// <param name="elemtype"></param>
        public bool ZetWUIDinParameter(string WUIDAlsString, ElementType elemtype, BuiltInCategory biCategory, Document projDoc)
        {
            // Converts the built-in category to a Category; with INVALID the category stays null,
            // so no new binding is made and only parameters already on the type can be found.
            Category category = null;
            if (biCategory != BuiltInCategory.INVALID)
            {
                category = projDoc.getCategory(biCategory);
            }
            return ZetWUIDinParameter(WUIDAlsString, elemtype, category, projDoc);
        }

        public bool ZetWUIDinParameter(string WUIDAlsString, ElementType elemtype, Category category, Document projDoc)
        {
            // Stays true after the first success, so later calls return false until WUIDGezet is
            // reset.
            if (WUIDGezet) return false;
            bool WUIDResult = false;
            var categorieNaam = elemtype?.Category?.Name;
            // Type categories in this list never get a newly created or bound shared parameter;
            // for them the WUID is only written into a parameter the type already has.
            string[] categoriesMetWandelendClasse = "Ceilings;Roofs;Fascias;Gutters;Roof Soffits;Floors;Slab Edges;Walls;Wall Sweeps".Split(';');
            if (elemtype != null)
            {
                if (categoriesMetWandelendClasse.Contains(categorieNaam))
                {
                    // This switch only ever disables adding; a type in another category keeps the
                    // current setting of SharedParameterToevoegenToegestaan.
                    SharedParameterToevoegenToegestaan= false;
                }
            }
            try
            {
                //try to set the WUID in one or more params using the shared parameter
                WUIDResult = ZetStringWaardeInParameter(ParameterNameBCBWUID, WUIDAlsString, elemtype, category, projDoc);
                // The early return still runs the finally block, so the permission flag is
                // restored on every path.
                if (WUIDResult)
                {
                    WUIDGezet = true;
                    return WUIDResult;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Reset to true rather than to the value on entry, so a false set by a caller
                // before this call is lost.
                SharedParameterToevoegenToegestaan = true; //Altijd op true terugzetten
            }
            return WUIDResult;
        }

        /// <summary>
        /// Looks up, or creates and binds when allowed, the named type parameter and writes the
        /// string into it. Success means the value read back equals the value written, so a
        /// parameter whose storage is not text reports false.
        /// </summary>
        public bool ZetStringWaardeInParameter(string naam, string waarde, ElementType elemtype, Category category, Document projDoc)
        {
            bool zetParameterResult = false;
            global::Autodesk.Revit.DB.Parameter param = this.GetElementTypeSharedParameter(naam, elemtype, category, projDoc);
            if (param != null)
            {
                if (!param.IsReadOnly)
                {
                    param.Set(waarde);
                    var getString = param.AsString();
                    zetParameterResult = (getString == waarde);
                }
            }
            return zetParameterResult;
        }

        /// <summary>
        /// Same lookup as ZetStringWaardeInParameter, but conversion and writing of the property
        /// value are left to ImportNaarDh.ZetParameterWaarde, whose result is returned.
        /// </summary>
        public bool ZetEigenschapWaardeInParameter(EigenschapDh eig, ElementType elemtype, Category category, Document projDoc)
        {
            bool zetParameterResult = false;
            global::Autodesk.Revit.DB.Parameter param = this.GetElementTypeSharedParameter(eig.ParameterNaam, elemtype, category, projDoc);
            if (param != null && !param.IsReadOnly)
            {
                zetParameterResult = ImportNaarDh.ZetParameterWaarde(projDoc, param, eig);
            }
            return zetParameterResult;
        }

        /// <summary>
        /// Can shared parameters be added
        /// </summary>
        public bool SharedParameterToevoegenToegestaan { get => m_SharedParameterToevoegenToegestaan; set => m_SharedParameterToevoegenToegestaan = value; }
        /// <summary>
        /// Finds a parameter on the element type by exact, case-sensitive definition name. When it
        /// is missing and adding is allowed, it ensures a shared definition in group "BCB" of the
        /// temporary shared parameter file, binds it as a type parameter to the category, and
        /// searches the type again. Writing bindings changes the document, so a Revit transaction
        /// must be open.
        /// </summary>
        public global::Autodesk.Revit.DB.Parameter GetElementTypeSharedParameter(string name, ElementType elemtype, Category category, Document projDoc)
        {
            global::Autodesk.Revit.DB.Parameter param = null;
            // Empty names and null or invalid documents yield null before any work; a null element
            // type also ends with null.
            if (string.IsNullOrEmpty(name) || (projDoc == null) || !projDoc.IsValidObject)
                return param;
            if (elemtype != null)
            {
                // The first parameter whose definition name matches is returned, even when several
                // share that name.
                foreach (global::Autodesk.Revit.DB.Parameter loParam in elemtype.Parameters)
                {
                    if (loParam.Definition.Name == name)
                    {
                        return loParam;
                    }
                }
                if ((param == null) && SharedParameterToevoegenToegestaan)
                {
                    #region Aanhaken type parameter = symbol parameter
                    var ap = projDoc.Application;
                    // Remembers the application's shared parameter file name, which is restored
                    // after the temporary file has been used.
                    string previousSharedParamFileDangle = ap.SharedParametersFilename;
                    string pathOfTemporaryParamFileDangle = "BCB";
                    ForgeTypeId tempParameterTypeDangle = new ForgeTypeId();
                    // Takes the data type from an existing parameter of the same name when one is
                    // found; otherwise the new definition is plain text.
                    var lastType = elemtype.LookupParameter(name);
                    if (lastType != null)
                    {
                        tempParameterTypeDangle = lastType.Definition.GetDataType();
                    }
                    else
                    {
                        tempParameterTypeDangle = SpecTypeId.String.Text;
                    }
                    // Gets or creates the definition before binding, so the fallback binding below
                    // has a definition to insert.
                    Definition parameterDefinitionDangle = GeefSharedParamDefinition(projDoc, name, pathOfTemporaryParamFileDangle, tempParameterTypeDangle, true);
                    if (category != null)
                    {
                        //maak aan indien dit nog niet eerder gebeurd is
                        BindSharedParamResult result = BindSharedParam(projDoc, category, name, pathOfTemporaryParamFileDangle, tempParameterTypeDangle, true);
                        //bind deze parameter aan dit type
                        if ((result != BindSharedParamResult.eAlreadyBound) && (result != BindSharedParamResult.eSuccessfullyBound))
                        {
                            // When BindSharedParam reports failure, a wrong data type or a wrong
                            // binding kind, a direct type binding to only this category is tried,
                            // and its result is not checked.
                            CategorySet catset = ap.Create.NewCategorySet();
                            if (catset.Insert(category))
                            {
                                TypeBinding binding = ap.Create.NewTypeBinding(catset);
                                projDoc.ParameterBindings.Insert(parameterDefinitionDangle, binding);
                            }
                        }
                    }
                    //zoek de aan het type gekoppelde parameter op
                    foreach (global::Autodesk.Revit.DB.Parameter loParam in elemtype.Parameters)
                    {
                        // After binding, the type exposes the new parameter, so this second search
                        // finds it; with a null category nothing was bound, and the result can
                        // stay null.
                        if (loParam.Definition.Name == name)
                        {
                            param = loParam;
                            break;
                        }
                    }
                    // Restores the file name remembered above, so the application points at the
                    // shared parameter file it used before this lookup.
                    projDoc.Application.SharedParametersFilename = previousSharedParamFileDangle;
                    #endregion;
                }
            }
            return param;
        }
        #endregion

        /// <summary>
        /// Returns the named definition from the given group of the temporary shared parameter
        /// file, creating the group and definition when absent. An existing definition is returned
        /// as is, even when its data type differs from paramType.
        /// </summary>
        private Definition GeefSharedParamDefinition(Document doc, string paramName, string grpName, ForgeTypeId paramType, bool visible)
        {
            // The file is obtained through SharedParametersBeheer in its Tijdelijk mode on each
            // call.
            DefinitionGroups defGrp = SharedParametersBeheer.GetSharedParamsDefFile(doc, SharedParametersBeheer.SharedParamFileType.Tijdelijk).Groups;
            // The group is matched by exact name; with no match a new group of that name is
            // created.
            DefinitionGroup grp = defGrp.FirstOrDefault(c => c.Name == grpName);
            if (grp == null)
                grp = defGrp.Create(grpName);
            Definition def = grp.Definitions[paramName];
            if (def == null)
            {
                var options = new ExternalDefinitionCreationOptions(paramName, paramType);
                options.Description = paramName;
                // New definitions use their own name as description and are not user-modifiable;
                // only visibility comes from the caller.
                options.UserModifiable = false;
                options.Visible = visible;
                def = grp.Definitions.Create(options);
            }
            return def;
        }

        #region Binding
        /// <summary>
        /// creates (when needed) and binds a shared parameter 
        /// </summary>
        /// <param name="doc">the current document</param>
        /// <param name="cat">the category to which the shared parameter should be bound</param>
        /// <param name="paramName">the name of the shared parameter</param>
        /// <param name="grpName">the name of the group in which the parameter is defined</param>
        /// <param name="paramType">the type of the parameter</param>
        /// <param name="visible">flag whether the parameter is visible</param>
        /// <returns>Result as enum value of type BindSharedParamResult</returns>
        public BindSharedParamResult BindSharedParam(Document doc, Category cat, string paramName, string grpName, ForgeTypeId paramType, bool visible, bool AlleVermeldingen = false, bool instanceBinding = false)
        {
            // Creates the definition when needed and binds it to the category, as an instance
            // binding when instanceBinding is set and as a type binding otherwise. It reports
            // eAlreadyBound when a same-named binding already covers the category with the
            // requested data type and kind, and otherwise extends or inserts the binding.
            bool vermeldingen = AlleVermeldingen;
            //#check if the document is valid
            if ((doc == null) || !doc.IsValidObject)
            {
                return BindSharedParamResult.eFailed;
            }
            try
            {
                bool shouldContinue;
                var app = doc.Application;
                CategorySet lCatSet = app.Create.NewCategorySet();
                // Walks every existing binding in the document to find one whose definition
                // carries the requested name.
                DefinitionBindingMapIterator bindingIterator = doc.ParameterBindings.ForwardIterator();
                shouldContinue = true;
                while (shouldContinue)
                {
                    if (!bindingIterator.MoveNext())
                    {
                        shouldContinue = false;
                        break;
                    }
                    Definition d = bindingIterator.Key;
                    ElementBinding binding = (ElementBinding)bindingIterator.Current;
                    // Names match without regard to case, using the current culture, so "BCB WUID"
                    // and "bcb wuid" are the same parameter here.
                    if (paramName.Equals(d.Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // When an existing binding already covers the category, the method returns
                        // at once and makes no changes: a differing data type or binding kind is
                        // reported, and a match means eAlreadyBound.
                        if (binding.Categories.Contains(cat))
                        {
                            // Binnen een externe tool (SharedParametersBeheer) kan op basis van onderstaande vergelijking een instance of type binding worden aangevraagd.
                            // In dat geval kunnen meerdere types aan parameters aanwezig zijn, die afhankelijk zijn van de gewenste configuratie.
                            if (paramType != d.GetDataType())
                                return BindSharedParamResult.eWrongParamType;
                            if (instanceBinding)
                            {
                                if (binding.GetType() != typeof(InstanceBinding))
                                    return BindSharedParamResult.eWrongBindingType;
                            }
                            else if (binding.GetType() != typeof(TypeBinding))
                                return BindSharedParamResult.eWrongBindingType;
                            return BindSharedParamResult.eAlreadyBound;
                        }
                        // binding already exists, add the new category
                        foreach (Category aCat in binding.Categories)
                        {
                            // Copies the categories of an existing same-named binding so the new
                            // binding keeps them; for example, a parameter bound to Walls and now
                            // requested for Floors ends up bound to both.
                            lCatSet.Insert(aCat);
                        }
                        // By default the search stops at the first same-named definition; with
                        // AlleVermeldingen it continues and merges the categories of every
                        // same-named binding.
                        shouldContinue = vermeldingen;
                        //we may like to create a list of result messages: the 'if' can then not be applied
                    }
                }
                // add the binding
                Definition def = GeefSharedParamDefinition(doc, paramName, grpName, paramType, visible);
                // The requested category is added last, so the set holds the earlier categories
                // plus this one.
                lCatSet.Insert(cat);
                InstanceBinding iBinding = null;
                TypeBinding tBinding = null;
                if (instanceBinding)
                {
                    iBinding = app.Create.NewInstanceBinding(lCatSet);
                }
                else
                {
                    tBinding = app.Create.NewTypeBinding(lCatSet);
                }
                // Insert returns false when the definition is already in the binding map; ReInsert
                // then replaces that binding with the extended category set. eFailed remains only
                // when both calls fail.
                if (instanceBinding)
                {
                    if (doc.ParameterBindings.Insert(def, iBinding))
                    {
                        return BindSharedParamResult.eSuccessfullyBound;
                    }
                    if (doc.ParameterBindings.ReInsert(def, iBinding))
                    {
                        return BindSharedParamResult.eSuccessfullyBound;
                    }
                    return BindSharedParamResult.eFailed;
                }
                else
                {
                    if (doc.ParameterBindings.Insert(def, tBinding))
                    {
                        return BindSharedParamResult.eSuccessfullyBound;
                    }
                    if (doc.ParameterBindings.ReInsert(def, tBinding))
                    {
                        return BindSharedParamResult.eSuccessfullyBound;
                    }
                    return BindSharedParamResult.eFailed;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the API, such as when no transaction is open, is turned into
                // eFailed.
                _ = ex.Message;
                return BindSharedParamResult.eFailed;
            }
        }
        #endregion

        #region Handling family parameters

        /// <summary>
        /// Place the WUID in the Family Type Parameter named by ParameterNameBCBWUID
        /// </summary>
        /// <param name="FamDoc"></param>
        /// <param name="famMgr"></param>
        /// <param name="WUIDAlsString"></param>
        public static void ZetWUIDinParameter(Document FamDoc, FamilyManager famMgr, string WUIDAlsString)
        {
            //Parameter Type
            FamilyParameter famParam = null;
            // Asks FamilyBeheer for a text family parameter named ParameterNameBCBWUID in the
            // family document, with no parameter group.
            famParam = FamilyBeheer.ParameterBeheer.GeefFamilyParameter(FamDoc, famMgr, ParameterNameBCBWUID, BuiltInParameterGroup.INVALID, ParameterType.Text, false);

            if (famParam != null)
            {
                if (!famParam.IsReadOnly)
                {
                    // progress is shared static state; the WUID step is reported only when a
                    // progress object is present, and this happens before the value is written.
                    if (progress != null)
                    {
                        progress.AanvullingVoortgang("WUID", true);
                    }
                    bool zetGelukt = false;
                    // A null manager is replaced by the document's own FamilyManager;
                    // GeefFamilyParameter above already received the original argument.
                    if (famMgr == null)
                    {
                        famMgr = FamDoc.FamilyManager;
                    }
                    string wuid = WUIDAlsString;
                    // Only text-stored parameters are written; for any other storage type the
                    // method leaves the parameter alone.
                    if (famParam.StorageType == StorageType.String)
                    {
                        string tekst = wuid;
                        try
                        {
                            famMgr.Set(famParam, tekst);
                            zetGelukt = true;
                        }
                        catch (Exception ex)
                        {
                            _ = ex.Message;
                        }
                        if (!zetGelukt)
                        {
                            // When a direct Set fails, the value is tried again as a formula using
                            // tekst.Quoted(); a failure there is swallowed too, so the method
                            // never reports whether the WUID was stored.
                            if (famParam.CanAssignFormula)
                            {
                                try
                                {
                                    famMgr.SetFormula(famParam, tekst.Quoted());
                                }
                                catch (Exception ex)
                                {
                                    _ = ex.Message;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Control and correct the omschrijving when the message is sent by a Revit Plug-In
        /// </summary>
        /// <param name="invoer"></param>
        /// <param name="omschrijving"></param>
        /// <returns></returns>
        public static string ControleerDeModelStrInDeOmschrijving(string invoer, string omschrijving)
        {
            // Returns the full description kept in the shared FamilyOmschrijvingMerkType when both
            // it and the given omschrijving end with the model string and omschrijving contains a
            // dash; in every other case the input is returned unchanged.
            string modelstr = invoer;
            // Iconcrete doet soms hele rare dingen
            if (!string.IsNullOrEmpty(omschrijving))
            {
                if (omschrijving.Contains("-"))
                {
                    if (omschrijving.EndsWith(modelstr))
                    {
                        // Example: invoer "X1", omschrijving "AB-X1" and a stored Omschrijving of
                        // "CD-X1" give "CD-X1"; with a stored "CD-Y2" the result stays "X1".
                        if (FamilyOmschrijvingMerkType != null)
                        {
                            if (FamilyOmschrijvingMerkType.Omschrijving.EndsWith(modelstr))
                            {
                                modelstr = FamilyOmschrijvingMerkType.Omschrijving;
                            }
                        }
                    }
                }
            }
            return modelstr;
        }
        public static string GeefRevitSysteemModelStr(DhBerichtPlaatsingNaarRevit Bericht)
        {
            // A null message yields an empty string. Otherwise the model string is derived and may
            // be written back into Bericht.RevitSysteemParamModelStr and into the shared
            // FamilyOmschrijvingMerkType.Type.
            string modelStr = string.Empty;
            if (Bericht != null)
            {
                modelStr = Bericht.RevitSysteemParamModelStr;
                if (FamilyOmschrijvingMerkType != null)
                {
                    // A non-empty type in the shared FamilyOmschrijvingMerkType takes priority
                    // over the model string carried by the message.
                    if (!string.IsNullOrEmpty(FamilyOmschrijvingMerkType.Type))
                    {
                        modelStr = FamilyOmschrijvingMerkType.Type;
                    }
                }
                // The reconstruction below runs only when the model string has no dash (IndexOf
                // -1) or starts with one (IndexOf 0); a dash at a later position sends it to the
                // lighter check in the else branch.
                if (modelStr.IndexOf("-") < 1)
                {
                    // het KeyNote bevat meer informatie dan wat wordt overgenomen
                    // als Plug-In gebruiken
                    if (!string.IsNullOrEmpty(Bericht.KeyNote))
                    {
                        if (!string.IsNullOrEmpty(Bericht.Omschrijving))
                        {
                            if (Bericht.Omschrijving.Contains("-"))
                            {
                                bool verder = true;
                                // leder IfcViewTool heeft (voor de iconcreten) zijn eigen wijze van werken
                                string invoer = ControleerDeModelStrInDeOmschrijving(modelStr, Bericht.Omschrijving);
                                // When the description check returns a different string, that
                                // string is taken as the model string and the prefix
                                // reconstruction below is skipped.
                                if (!string.IsNullOrEmpty(invoer))
                                {
                                    if (invoer != modelStr)
                                    {
                                        verder = false;
                                        modelStr = invoer;
                                        if (!string.IsNullOrEmpty(modelStr))
                                        {
                                            if (modelStr.Contains(Bericht.RevitSysteemParamModelStr))
                                            {
                                                // The derived value is written back only when it
                                                // extends the message's current model string, so a
                                                // string that does not contain the original value
                                                // never replaces it. FamilyOmschrijvingMerkType.Type
                                                // is also updated here without a null test.
                                                Bericht.RevitSysteemParamModelStr = modelStr;
                                                FamilyOmschrijvingMerkType.Type = modelStr;
                                            }
                                        }
                                    }
                                }
                                // If the description contains the Merk, it is taken to hold the
                                // model string already, and nothing is rebuilt.
                                if (verder)
                                {
                                    verder = !Bericht.Omschrijving.Contains(Bericht.Merk);
                                }
                                if (verder)
                                {
                                    // Rebuilds only when the description contains a KeyNote that
                                    // has a dash, or ends with the model string and is more than
                                    // two characters longer than it.
                                    if ((Bericht.Omschrijving.Contains(Bericht.KeyNote) && Bericht.KeyNote.Contains("-"))
                                        || (Bericht.Omschrijving.EndsWith(modelStr) && (Bericht.Omschrijving.Length > (modelStr.Length + 2))))
                                    {
                                        // ModelStr is meestal voorloop van het keynote
                                        //                                                  KeyNote     OmschrijvingIfc
                                        // Bezettingsstaat Catalogusobject V.05 (-10.7.16) CT.III-A5.8C Bezettingsstaat Catalogusobject V.05 (-10.7.16) CIII-A5.8C
                                        // Bezettingsstaat Catalogusobject V.05 (-8.1)     CT.III-A5.8C Bezettingsstaat Catalogusobject V.05 (-8.1)     CIII-A5.8C
                                        // 29 of 23 wordt meestal vervangen door ModelStr
                                        if (Bericht.Omschrijving.EndsWith(modelStr))
                                        {
                                            // Uses the first occurrence of the model string, and
                                            // the part of the description before it becomes the
                                            // candidate prefix.
                                            int indexModelStr = Bericht.Omschrijving.IndexOf(modelStr);
                                            int indexW = Bericht.Omschrijving.IndexOf("-");
                                            string voorWaarde = Bericht.Omschrijving.Remove(indexModelStr);
                                            // Example: description "AB-CD XY" with model "XY": the
                                            // prefix is "AB-CD ", the dash at index 2 lies before
                                            // its last character, so the text up to and including
                                            // the dash is dropped, leaving "CD ", and the result
                                            // is "CD XY".
                                            if ((indexW < (voorWaarde.Length-1)) && (indexW >= 0))
                                            {
                                                voorWaarde = voorWaarde.Remove(0, indexW + 1);
                                                voorWaarde = voorWaarde.TrimStart();
                                            }
                                            else
                                            {
                                                // A prefix of two characters or fewer is kept
                                                // whole. The length check above (Omschrijving longer
                                                // than modelStr + 2) only holds for the first
                                                // occurrence of modelStr, which is also the trailing
                                                // one when modelStr occurs once.
                                                if (voorWaarde.Length > 2)
                                                    voorWaarde = voorWaarde.Remove(0, voorWaarde.Length - 2);
                                            }
                                            // Example for the other branch: "PQRS-XY" with model
                                            // "XY" gives the prefix "PQRS-", whose dash is its
                                            // last character, so only the last two characters "S-"
                                            // are kept and the result is "S-XY".
                                            modelStr = voorWaarde + modelStr;
                                            modelStr = modelStr.TrimStart();
                                        }
                                        else
                                        {
                                            // The KeyNote without its first two characters; like
                                            // Remove(2) below, this assumes a KeyNote of at least
                                            // two characters.
                                            string keyNoteStart = Bericht.KeyNote.Remove(0,2);
                                            if (Bericht.KeyNote != modelStr)
                                            {
                                                // Example: KeyNote "AB-X1" with model "-X1" starts
                                                // with the shortened key, so "AB" is put in front,
                                                // giving "AB-X1"; with model "X1" the KeyNote only
                                                // contains it, so the whole KeyNote "AB-X1" is used.
                                                if (Bericht.KeyNote.Contains(modelStr) || modelStr.StartsWith(keyNoteStart))
                                                {
                                                    if (modelStr.StartsWith(keyNoteStart))
                                                    {
                                                        modelStr = Bericht.KeyNote.Remove(2) + modelStr;
                                                    }
                                                    else
                                                    {
                                                        modelStr = Bericht.KeyNote;
                                                    }
                                                }
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(modelStr))
                                        {
                                            // As above, the message is updated only when the new
                                            // string contains its current model string, so the
                                            // stored value is only ever extended.
                                            if (modelStr.Contains(Bericht.RevitSysteemParamModelStr))
                                            {
                                                Bericht.RevitSysteemParamModelStr = modelStr;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                else
                {
                    // leder IfcViewTool heeft (voor de iconcreten) zijn eigen wijze van werken
                    string invoer = ControleerDeModelStrInDeOmschrijving(modelStr, Bericht.Omschrijving);
                    // When the model string already has a dash after its first character, only the
                    // description check is applied, and its result is written back under the same
                    // containment rule.
                    if (!string.IsNullOrEmpty(invoer))
                    {
                        if (invoer != modelStr)
                        {
                            modelStr = invoer;
                            if (!string.IsNullOrEmpty(modelStr))
                            {
                                if (modelStr.Contains(Bericht.RevitSysteemParamModelStr))
                                {
                                    Bericht.RevitSysteemParamModelStr = modelStr;
                                }
                            }
                        }
                    }
                }
            }
            return modelStr;
        }

        /// <summary>
        /// Makes sure the shared BCBEigenschappen list has instance properties named "lengte" and
        /// "breedte", adding one with the given value for each that is missing; the result is true
        /// when at least one was added.
        /// </summary>
        public bool ControleerAanvullendeElectraParameters(double lengte, double breedte)
        {
            bool extraParametersToegevoegd = false;
            bool lengteAanwezig = false;
            bool breedteAanwezig = false;
            // Names are compared in lower case, so "Lengte" and "LENGTE" both count as present.
            foreach (EigenschapDh eigenschap in BCBEigenschappen.Eigenschappen)
            {
                if (eigenschap.NaamEx.ToLower() == "lengte")
                {
                    lengteAanwezig = true;
                }
                else if (eigenschap.NaamEx.ToLower() == "breedte")
                {
                    breedteAanwezig = true;
                }
                else if (breedteAanwezig & lengteAanwezig)
                {
                    // The early stop is only reached on a property after both names have been seen
                    // that matches neither name; otherwise the whole list is scanned.
                    break;
                }
            }
            if (!lengteAanwezig)
            {
                // The added properties carry the given values as-is; in both, the second
                // constructor argument is "Lengte".
                EigenschapDh eigKlasse = new EigenschapDh(("lengte"), ("Lengte"), lengte, (string.Empty), false, ParameterSoort.Exemplaar, true);
                BCBEigenschappen.Eigenschappen.Add(eigKlasse);
                extraParametersToegevoegd = true;
            }
            if (!breedteAanwezig)
            {
                EigenschapDh eigKlasse = new EigenschapDh(("breedte"), ("Lengte"), breedte, (string.Empty), false, ParameterSoort.Exemplaar, true);
                BCBEigenschappen.Eigenschappen.Add(eigKlasse);
                extraParametersToegevoegd = true;
            }
            return extraParametersToegevoegd;
        }
        //Synchroniseer de naam en het type:
        public bool KoppelFamilyParameters(Document famDocument, bool InclAanmakenEnFormules = true, bool Forced = false)
        {
            // Unless Forced, the work is done only when LinkFamilyParameters accepts the family's
            // path, and false is returned otherwise.
            bool familyParameterGelukt = false;
            string famDocPathName = famDocument.PathName;
            if (!Forced)
            {
                if (!LinkFamilyParameters(famDocPathName))
                {
                    return familyParameterGelukt;
                }
            }
            try
            {
                string merkStr = string.Empty;
                string modelStr = string.Empty;
                string WUIDAlsString = string.Empty;
                // Without a message, Merk, model string and WUID all stay empty and are passed on
                // that way.
                if (Bericht != null)
                {
                    merkStr = Bericht.Merk;
                    modelStr = GeefRevitSysteemModelStr(Bericht);
                    WUIDAlsString = Bericht.WUIDAlsString;
                }
                // Delegates to the overload that takes this instance, passing
                // FamilyParametersReadOnly and whether parameters and formulas may be created.
                familyParameterGelukt = KoppelFamilyParameters(WUIDAlsString, this, famDocument, FamilyParametersReadOnly, merkStr, modelStr, InclAanmakenEnFormules);
            }
            catch (Exception ex)
            {
                string oldEx = ex.Message;
            }
            finally
            {
                // The path is recorded in LijstFamParameters whether or not linking succeeded or
                // threw, so the record also covers failed attempts; unsaved families with an empty
                // path are not recorded.
                if (!string.IsNullOrEmpty(famDocPathName))
                {
                    LijstFamParameters.Add(famDocPathName);
                }
            }
            return familyParameterGelukt;
        }

        public void KoppelWallParameters(Document projDocument, WallType wt)
        {
            try
            {
                // The WUID member of this instance is the default and is replaced by the message's
                // WUID when a message exists; Merk and the model string come from the message
                // only. Exceptions from the overload are swallowed.
                string WUIDAlsString = Wuid;
                string modelStr = string.Empty;
                string merkStr = string.Empty;
                if (Bericht != null)
                {
                    merkStr = Bericht.Merk;
                    modelStr = GeefRevitSysteemModelStr(Bericht);
                    WUIDAlsString = Bericht.WUIDAlsString;
                }
                KoppelWallParameters(wt, WUIDAlsString, this, projDocument, merkStr, modelStr);
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }

        /// <summary>
        /// Same pattern as KoppelWallParameters: the instance WUID is the default, and the message
        /// supplies Merk, model string and WUID when present; errors are swallowed.
        /// </summary>
        public void KoppelFloorParameters(Document projDocument, FloorType ft)
        {
            try
            {
                string WUIDAlsString = Wuid;
                string modelStr = string.Empty;
                string merkStr = string.Empty;
                if (Bericht != null)
                {
                    merkStr = Bericht.Merk;
                    modelStr = GeefRevitSysteemModelStr(Bericht);
                    WUIDAlsString = Bericht.WUIDAlsString;
                }
                KoppelFloorParameters(ft, WUIDAlsString, this, projDocument, merkStr, modelStr);
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }
        /// <summary>
        /// Same pattern for ceiling types: message values when present, otherwise the instance WUID
        /// with empty Merk and model string.
        /// </summary>
        public void KoppelCeilingParameters(Document projDocument, CeilingType ct)
        {
            try
            {
                string WUIDAlsString = Wuid;
                string modelStr = string.Empty;
                string merkStr = string.Empty;
                if (Bericht != null)
                {
                    merkStr = Bericht.Merk;
                    modelStr = GeefRevitSysteemModelStr(Bericht);
                    WUIDAlsString = Bericht.WUIDAlsString;
                }
                KoppelCeilingParameters(ct, WUIDAlsString, this, projDocument, merkStr, modelStr);
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }
        /// <summary>
        /// Same pattern for roof types; GeefRevitSysteemModelStr may update the message and the
        /// shared FamilyOmschrijvingMerkType while deriving the model string.
        /// </summary>
        public void KoppelRoofParameters(Document projDocument, RoofType rt)
        {
            try
            {
                string WUIDAlsString = Wuid;
                string modelStr = string.Empty;
                string merkStr = string.Empty;
                if (Bericht != null)
                {
                    merkStr = Bericht.Merk;
                    modelStr = GeefRevitSysteemModelStr(Bericht);
                    WUIDAlsString = Bericht.WUIDAlsString;
                }
                KoppelRoofParameters(rt, WUIDAlsString, this, projDocument, merkStr, modelStr);
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }

        /// <summary>
        /// System-family variant that also passes FamilyParametersReadOnly; with a message, its
        /// WUID and Merk are used, and otherwise the instance WUID with empty Merk and model
        /// string.
        /// </summary>
        public void KoppelSystemFamParameters(Document projDocument, ElementType famtype)
        {
            try
            {
                if (Bericht != null)
                {
                    KoppelSystemFamParameters(famtype, Bericht.WUIDAlsString, this, projDocument, FamilyParametersReadOnly, Bericht.Merk, GeefRevitSysteemModelStr(Bericht));
                }
                else
                {
                    string merkStr = string.Empty;
                    string modelStr = string.Empty;
                    string WUIDAlsString = Wuid;
                    KoppelSystemFamParameters(famtype, WUIDAlsString, this, projDocument, FamilyParametersReadOnly, merkStr, modelStr);
                }
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }
        #endregion
    }
}
#endregion;
