/*
 * Stores per-project settings as text parameters on the Revit Project Information element and
 * per-user settings as values under one HKEY_CURRENT_USER registry key. Every project setting has
 * an update method that funnels into updateProjectInstellingVariabele, and an Inq method that
 * looks up the same parameter name and falls back to a fixed default.
 * updateProjectInstellingVariabele first creates and binds the shared parameter when the project
 * lacks it, then writes the value in its own transaction. Registry settings follow a Get/Set
 * pattern over the private helpers at the end, with booleans kept as 1 or 0. The class also keeps
 * the view zoom around element display, builds layer names from materials, and copies annotation
 * families and types from a template document under the static load flags.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using ZenneZo;
using LorsaLin;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;



namespace LanlaVo.Navigator
{
    /// <summary>
    /// All members are static; the only shared state is the CatIds list and the public load flags,
    /// both used by ImportSjabloonElementen and kept between calls.
    /// </summary>
    public class SOLRADEXProjectUtils
    {
        #region Project

        // -------- SOLRADEX   Begin

        public static void updateProjectInstellingVariabele(Document doc, string Fieldname, string Value = "")
        {
            // Nothing happens without a document, for a family document, or when Value is null;
            // for a missing parameter the definition is created and bound first, then the value is
            // written in a separate transaction.
            if (doc == null || doc.ProjectInformation == null || doc.IsFamilyDocument || Value == null)
            {
                return;
            }

            ProjectInfo pi = doc.ProjectInformation;               
            Parameter param = null;
            // An empty Fieldname leaves param null, so both the creation block and the write block
            // are skipped and the call has no effect.
            if (!string.IsNullOrEmpty(Fieldname))
            {
                param = pi.LookupParameter(Fieldname);
            }

            TransactionStatus ts;
            Transaction trans = null;
            // Project parameter NIET aanwezig, maar moet wel bestaan!
            if (param == null && !string.IsNullOrEmpty(Fieldname))
            {
                // Creating and binding a parameter changes the document, so it needs its own
                // transaction; the definition group and the text-typed definition are obtained
                // through ZenneZo.ProjectUtils.
                trans = new Transaction(doc, "SOLRADEX: Wijzig ProjectInfo");
                try
                {
                    ts = trans.Start();
                    if (ts == TransactionStatus.Started)
                    {
                        try
                        {
                            DefinitionGroup defGroup = ZenneZo.ProjectUtils.GetOrCreateSharedParamsGroup(ZenneZo.ProjectUtils.GetSharedParamsFile(doc.Application), ZenneZo.ProjectUtils.SharedParamsFileGroup());
                            if (defGroup != null)
                            {
                                ForgeTypeId ptype = SpecTypeId.String.Text;
                                Definition sharedParameterDefinition = ZenneZo.ProjectUtils.GetOrCreateSharedParamsDefinition(defGroup, ptype, Fieldname, true);
                                if (sharedParameterDefinition != null)
                                {
                                    // Binding the definition as an instance parameter to the
                                    // Project Information category is what makes it appear on pi;
                                    // if Insert returns false for the category, no binding is
                                    // added and the second lookup below still finds nothing.
                                    CategorySet categories = doc.Application.Create.NewCategorySet();
                                    if (categories != null)
                                    {
                                        if (categories.Insert(doc.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation)))
                                        {
                                            Binding binding = doc.Application.Create.NewInstanceBinding(categories);
                                            if (binding != null)
                                            {
                                                doc.ParameterBindings.Insert(sharedParameterDefinition, binding);
                                            }
                                        }
                                    }
                                    // Looking the parameter up again after binding lets the write
                                    // step below use the newly created parameter within the same
                                    // call.
                                    if (!string.IsNullOrEmpty(Fieldname))
                                    {
                                        param = pi.LookupParameter(Fieldname);
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // After a creation error the rollback puts its own status into ts, so
                            // the Commit check below is skipped and no half-built binding is
                            // committed.
                            TaskDialog.Show("Exception", exc.ToString());
                            if (ts == TransactionStatus.Started)
                            {
                                ts = trans.RollBack();
                            }
                        }
                        if (ts == TransactionStatus.Started)
                        {
                            ts = trans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures from starting or committing this transaction are swallowed, so the
                    // method goes on to the write step with param as it was last found.
                    string message = ex.Message;
                }
            }

            // Writes only when the stored text differs, so re-applying the same setting adds no
            // undo step; when AsString returns null, even an empty Value differs and "" is
            // written.
            if (param != null && !Value.Equals(param.AsString()) && !string.IsNullOrEmpty(Fieldname))
            {
                // A document takes one open transaction at a time, so a creation transaction that
                // still reports started is committed before the write transaction begins.
                if (trans != null && trans.HasStarted())
                {
                    ts = trans.Commit();
                }
                // The transaction name carries the field name, so each setting shows as its own
                // undo step, for example "SOLRADEX: Zet SOLRADEX_InvalshoekSlot".
                trans = new Transaction(doc, "SOLRADEX: Zet " + Fieldname);
                // If Start does not succeed, Set runs outside a transaction and throws; the catch
                // then shows the error and skips the rollback because ts is not Started.
                ts = trans.Start();
                try
                {
                    param.Set(Value);
                    if (ts == TransactionStatus.Started)
                    {
                        ts = trans.Commit();
                    }
                }
                catch (Exception ex)
                {
                    TaskDialog.Show("Error", ex.ToString());
                    if (ts == TransactionStatus.Started)
                    {
                        var n = trans.RollBack();
                    }
                }
            }
        }

        // AutoCAD Export Setup
        public static void updateAutoCADExportSetup(Document doc, string AutoCADExportSetupName = "")
        {
            // An empty setup name is ignored rather than written, so this method cannot clear a
            // stored setup.
            if (string.IsNullOrEmpty(AutoCADExportSetupName))
            {
                return;
            }

            updateProjectInstellingVariabele(doc, SharedParamsFileAutoCADExportSetup(), AutoCADExportSetupName);
        }

        public static string InqAutoCADExportSetup(Document doc)
        {
            // Returns the stored setup name, or an empty string for a null document, a missing
            // parameter or any exception such as a null ProjectInformation.
            var voorvoegsel = string.Empty;
            try
            {
                if (doc != null)
                {
                    ProjectInfo pi = doc.ProjectInformation;
                    Parameter param = pi.LookupParameter(SharedParamsFileAutoCADExportSetup());
                    if (param != null)
                    {
                        // AsString's result is returned unchanged, with no case conversion, and
                        // can be null when the parameter holds no text.
                        voorvoegsel = param.AsString();
                    }
                    else
                    {
                        voorvoegsel = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return voorvoegsel;
        }

        // Projectfasen uitgebreid
        public static void updateProjectfasesUitgebreid(Document doc, string Uitgebreid = "")
        {
            // Values are stored upper-case to match InqProjectfasesUitgebreid, which compares with
            // "NEE"; the argument must not be null because ToUpper runs before
            // updateProjectInstellingVariabele's null check.
            Uitgebreid = Uitgebreid.ToUpper();
            updateProjectInstellingVariabele(doc, SharedParamsFileProjectfasesUitgebreid(), Uitgebreid);
        }

        public static void updateProjectfasesSelectie(Document doc, string SelectieFilter = "")
        {
            // Stored upper-case like the extended flag, and InqProjectfasesSelectie upper-cases on
            // read as well; a null SelectieFilter throws at ToUpper for the same reason.
            SelectieFilter = SelectieFilter.ToUpper();
            updateProjectInstellingVariabele(doc, SharedParamsFileProjectfasesSelectie(), SelectieFilter);
        }

        public static bool SOLRADEXStandaardFasesBeschikbaar(Document doc)
        {
            // Gives true when at least one of the three phases is found and its name from
            // ZenneZo.Phases.GetPhaseName matches the expected text ignoring case; a document with
            // none of them gives false. Each check only ever sets retval to true, so their order
            // does not matter.
            bool retval = false;
            if (doc != null && doc.IsValidObject)
            {
                // The lookups use exact phase names, and each null id is treated as an absent
                // phase.
                ElementId BestaandPhaseId = ZenneZo.Phases.GetPhaseId("Bestaand", doc);
                ElementId AangepastPhaseId = ZenneZo.Phases.GetPhaseId("Aangepast", doc);
                ElementId NieuwPhaseId = ZenneZo.Phases.GetPhaseId("Nieuw", doc);
                if (BestaandPhaseId != null || AangepastPhaseId != null || NieuwPhaseId != null)
                {
                    if (BestaandPhaseId != null)
                    {
                        if (ZenneZo.Phases.GetPhaseName(doc, BestaandPhaseId, true).Equals("BESTAAND", StringComparison.CurrentCultureIgnoreCase))
                        {
                            retval = true;
                        }
                    }
                    if (AangepastPhaseId != null)
                    {
                        if (ZenneZo.Phases.GetPhaseName(doc, AangepastPhaseId, true).Equals("AANGEPAST", StringComparison.CurrentCultureIgnoreCase))
                        {
                            retval = true;
                        }
                    }
                    if (NieuwPhaseId != null)
                    {
                        if (ZenneZo.Phases.GetPhaseName(doc, NieuwPhaseId, true).Equals("NIEUW", StringComparison.CurrentCultureIgnoreCase))
                        {
                            retval = true;
                        }
                    }
                }
            }
            return retval;
        }

        public static string InqProjectfasesUitgebreid(Document doc)
        {
            // A missing or invalid document gets the default "NEE" without any phase check.
            string retval = "NEE";
            if (doc == null || doc.IsValidObject == false)
            {
                return retval;
            }

            try
            {
                ProjectInfo pi = doc.ProjectInformation;
                Parameter param = null;
                if (pi != null  && pi.IsValidObject)
                {
                    try
                    {
                        // A lookup failure is swallowed here so the method continues with param
                        // null and the "NEE" default.
                        param = pi.LookupParameter(SharedParamsFileProjectfasesUitgebreid());
                    }
                    catch (Exception ex)
                    {
                        string message = ex.Message;
                    }
                }
                if (param != null)
                {
                    // If AsString returns null, ToUpper throws and the outer catch returns "NEE"
                    // as already set, without reaching the phase check below.
                    retval = param.AsString().ToUpper();
                }
                else
                {
                    retval = "NEE";
                }               
                // Indien Projectfasen Uitgebreid NEE is, dan is de uitgebreide filter toch aan als de gebruikelijke fases ontbreken
                if (retval == "NEE" && SOLRADEXProjectUtils.SOLRADEXStandaardFasesBeschikbaar(doc) == false)
                {
                    retval = "JA";
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }

            return retval;
        }

        public static string InqProjectfasesSelectie(Document doc)
        {
            // Returns the stored filter upper-cased, or an empty string for a null document, a
            // missing parameter or any exception, including ToUpper on a null AsString result.
            string retval = string.Empty;
            try
            {
                if (doc != null)
                {
                    ProjectInfo pi = doc.ProjectInformation;
                    Parameter param = null;
                    if (pi != null && pi.IsValidObject)
                    {
                        try
                        {
                            param = pi.LookupParameter(SharedParamsFileProjectfasesSelectie());
                        }
                        catch (Exception ex)
                        {
                            string message = ex.Message;
                        }
                    }
                    if (param != null)
                    {
                        retval = param.AsString().ToUpper();
                    }
                    else
                    {
                        retval = string.Empty;
                    }                    
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        // Bureaulocatie
        public static void updateBureauLocatie(string BureauLocatie)
        {
            // The path is stored only when it names an existing directory; an empty or
            // non-existent path leaves the current setting as it was, without any message.
            if (!string.IsNullOrEmpty(BureauLocatie))
            {
                if (System.IO.Directory.Exists(BureauLocatie))
                {
                    DhConfiguratie.ZetBuroPad(BureauLocatie, true);
                }
            }
        }

        public static string InqBureauLocatie()
        {
            return DhConfiguratie.GeefBuroPad();
        }

        // Hoofdletter gebruik
        public static void updateHoofdletterGebruikInDocument(Document doc, string HoofdLetterGebruik = "") // Y N leeg
        {
            // The parameter name comes from ZenneZo.ProjectUtils rather than from this class, and
            // InqHoofdLetterGebruik reads the same name, so both must keep using that one source.
            updateProjectInstellingVariabele(doc, ZenneZo.ProjectUtils.SharedParamsFileHoofdletterGebruik(), HoofdLetterGebruik);
        }

        public static string InqHoofdLetterGebruik(Document doc)
        {
            // Returns the stored text as written, without upper-casing, so callers must handle
            // case themselves; empty for a null document or a missing parameter.
            var Hoofdleter = string.Empty;
            try
            {
                if (doc != null)
                {
                    ProjectInfo pi = doc.ProjectInformation;
                    Parameter param = null;
                    if (pi != null && pi.IsValidObject)
                    {
                        param = pi.LookupParameter(ZenneZo.ProjectUtils.SharedParamsFileHoofdletterGebruik());
                    }
                    if (param != null)
                    {
                        Hoofdleter = param.AsString();
                    }
                    else
                    {
                        Hoofdleter = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }

            return Hoofdleter;
        }

        // Voorvoegsel details afdrukblad
        public static void updateVoorvoegselDetailsAfdrukblad(Document doc, string VoorvoegselDetailsAfdrukblad = "")
        {
            updateProjectInstellingVariabele(doc, SharedParamsFileVoorvoegselDetailsAfdrukblad(), VoorvoegselDetailsAfdrukblad);
        }

        public static string InqVoorvoegselDetailsAfdrukblad(Document doc)
        {
            // Falls back to "Det" for a null document, an invalid ProjectInformation, a missing
            // parameter or an exception; a parameter that exists with no text can return null
            // instead, since AsString's result is used as is.
            var voorvoegsel = "Det";
            try
            {
                if (doc != null)
                {
                    ProjectInfo pi = doc.ProjectInformation;
                    Parameter param = null;
                    // The IsValidObject check skips the lookup on a stale ProjectInfo, which
                    // leaves param null and yields the fallback.
                    if (pi != null && pi.IsValidObject)
                    {
                        param = pi.LookupParameter(SharedParamsFileVoorvoegselDetailsAfdrukblad());
                    }
                    if (param != null)
                    {
                        voorvoegsel = param.AsString();
                    }
                    else
                    {
                        voorvoegsel = "Det";
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return voorvoegsel;
        }

        // Voorvoegsel snede afdrukblad
        public static void updateVoorvoegselSnedenAfdrukblad(Document doc, string VoorvoegselSnedenAfdrukblad = "")
        {
            updateProjectInstellingVariabele(doc, SharedParamsFileVoorvoegselSnedenAfdrukblad(), VoorvoegselSnedenAfdrukblad);
        }

        public static string InqVoorvoegselSnedenAfdrukblad(Document doc)
        {
            // ProjectInformation is not checked here; a null value makes LookupParameter throw and
            // the catch returns the "Snede" fallback.
            var voorvoegsel = "Snede";
            try
            {
                if (doc != null)
                {
                    ProjectInfo pi = doc.ProjectInformation;
                    Parameter param = pi.LookupParameter(SharedParamsFileVoorvoegselSnedenAfdrukblad());
                    if (param != null)
                    {
                        voorvoegsel = param.AsString();
                    }
                    else
                    {                        
                        voorvoegsel = "Snede";
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return voorvoegsel;
        }

        // Voorvoegsel aanzicht afdrukblad
        public static void updateVoorvoegselAanzichtenAfdrukblad(Document doc, string VoorvoegselAanzichtenAfdrukblad = "")
        {
            updateProjectInstellingVariabele(doc, SharedParamsFileVoorvoegselAanzichtenAfdrukblad(), VoorvoegselAanzichtenAfdrukblad);
        }

        public static string InqVoorvoegselAanzichtenAfdrukblad(Document doc)
        {
            // There is no fallback text for this prefix: a missing parameter or a null document
            // gives an empty string.
            var voorvoegsel = string.Empty;
            try
            {
                if (doc != null)
                {
                    ProjectInfo pi = doc.ProjectInformation;
                    Parameter param = pi.LookupParameter(SharedParamsFileVoorvoegselAanzichtenAfdrukblad());
                    if (param != null)
                    {
                        voorvoegsel = param.AsString();
                    }
                    else
                    {
                        voorvoegsel = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return voorvoegsel;
        }

        // Voorvoegsel plattegrond afdrukblad
        public static void updateVoorvoegselPlattegrondenAfdrukblad(Document doc, string VoorvoegselPlattegrondenAfdrukblad = "")
        {
            updateProjectInstellingVariabele(doc, SharedParamsFileVoorvoegselPlattegrondenAfdrukblad(), VoorvoegselPlattegrondenAfdrukblad);
        }

        public static string InqVoorvoegselPlattegrondenAfdrukblad(Document doc)
        {
            var voorvoegsel = string.Empty;
            try
            {
                if (doc != null)
                {
                    ProjectInfo pi = doc.ProjectInformation;
                    Parameter param = null;
                    // Only a null ProjectInformation is checked here, not IsValidObject, before
                    // the lookup.
                    if (pi != null)
                    {
                        param = pi.LookupParameter(SharedParamsFileVoorvoegselPlattegrondenAfdrukblad());
                    }
                    if (param != null)
                    {
                        voorvoegsel = param.AsString();
                    }
                    else
                    {
                        voorvoegsel = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }

            return voorvoegsel;
        }

        // Invalshoek slot
        public static void updateInvalshoekSlot(Document doc, string InvalshoekSlot = "")
        {
            updateProjectInstellingVariabele(doc, SharedParamsFileInvalshoekSlot(), InvalshoekSlot);
        }

        public static string InqInvalshoekSlot(Document doc)
        {
            // Three results are possible: the stored value upper-cased, "NEE" when the parameter
            // is missing or has no value, and an empty string when ProjectInformation is null; a
            // null doc throws inside the try and returns "NEE".
            var Invalshoekslot = "NEE";
            try
            {
                ProjectInfo pi = doc.ProjectInformation;
                if (pi == null)
                {
                    return string.Empty;
                }
                Parameter param = pi.LookupParameter(SharedParamsFileInvalshoekSlot());
                // HasValue guards the ToUpper call against a parameter that exists but was never
                // set.
                if (param != null && param.HasValue)
                {
                    Invalshoekslot = param.AsString().ToUpper();
                }
                else
                {
                    Invalshoekslot = "NEE";
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return Invalshoekslot;
        }

        // Parameter namen
        public static string SharedParamsFileAutoCADExportSetup()
        {
            // Each update method and its Inq counterpart call the same name function, so changing
            // a returned string moves the setting to a new parameter and leaves values in existing
            // projects unread.
            return "SOLRADEX_AutoCADExportSetup";
        }

        public static string SharedParamsFileProjectfasesUitgebreid()
        {
            return "SOLRADEX_ToonProjectfasesUitgebreid";
        }

        public static string SharedParamsFileProjectfasesSelectie()
        {
            return "SOLRADEX_ToonProjectfasesFilter";
        }

        public static string SharedParamsFileVoorvoegselDetailsAfdrukblad()
        {
            return "BCB_VoorvoegselDetailsAfdrukblad";
        }

        public static string SharedParamsFileVoorvoegselSnedenAfdrukblad()
        {
            return "BCB_VoorvoegselSnedenAfdrukblad";
        }

        public static string SharedParamsFileVoorvoegselAanzichtenAfdrukblad()
        {
            return "BCB_VoorvoegselAanzichtenAfdrukblad";
        }

        public static string SharedParamsFileVoorvoegselPlattegrondenAfdrukblad()
        {
            return "BCB_VoorvoegselPlattegrondenAfdrukblad";
        }

        public static string SharedParamsFileInvalshoekSlot()
        {
            return "SOLRADEX_InvalshoekSlot";
        }

        public static void SetFocusToView(Document doc)
        {
            // The open UIView is matched to the active view by ViewId; when the active view is not
            // open in the UI, the method has no effect.
            UIDocument uidoc = new UIDocument(doc);
            View view2 = doc.ActiveView;
            UIView uiview = uidoc.GetOpenUIViews().FirstOrDefault(c => c.ViewId.Equals(view2.Id));
            if (uiview != null)
            {
                // deal with fact to stay in same zoom area instead of reset to entire drawing
                IList<XYZ> zoomCorners = uiview.GetZoomCorners();
                // GetZoomCorners returns two opposite corners of the visible rectangle, so indexes
                // 0 and 1 together describe the whole area that is zoomed back to.
                XYZ p1 = zoomCorners[0];
                XYZ p2 = zoomCorners[1];
                uiview.ZoomAndCenterRectangle(p1, p2);
            }
        }
        
    public static void ShowElements(UIDocument uidoc, Element element)
        {
            // The active view and its zoom rectangle are captured before ShowElements, because
            // ShowElements may switch to another view and change the zoom.
            View view2 = uidoc.Document.ActiveView;
            UIView uiview = uidoc.GetOpenUIViews().FirstOrDefault(c => c.ViewId.Equals(view2.Id));
            if (uiview != null)
            {
                // deal with fact to stay in same zoom area instead of reset to entire drawing
                IList<XYZ> zoomCorners = uiview.GetZoomCorners();
                XYZ p1 = zoomCorners[0];
                XYZ p2 = zoomCorners[1];
                uidoc.ShowElements(element);

                // If ShowElements moved to a different view, the original one is made active again
                // before its zoom is restored.
                if (uidoc.Document.ActiveView.Id != view2.Id)
                {
                    uidoc.ActiveView = view2;
                }

                // Coinciding corners describe no usable rectangle, so the view is zoomed by a
                // factor of 1.0 instead of to a zero-size area.
                if (!p1.IsAlmostEqualTo(p2))
                {
                    uiview.ZoomAndCenterRectangle(p1, p2);
                }
                else
                {
                    uiview.Zoom(1.0);
                }
            }
            else
            {
                // Without an open UIView for the active view there is no zoom to keep, so
                // ShowElements runs on its own.
                uidoc.ShowElements(element);
            }
        }


        public static void ShowElements(UIDocument uidoc, ICollection<ElementId> elementIds)
        {
            // Same capture, show, restore-view and restore-zoom sequence as the single-element
            // overload, applied to a set of element ids.
            View view2 = uidoc.Document.ActiveView;
            UIView uiview = uidoc.GetOpenUIViews().FirstOrDefault(c => c.ViewId.Equals(view2.Id));
            if (uiview != null)
            {
                // deal with fact to stay in same zoom area instead of reset to entire drawing
                IList<XYZ> zoomCorners = uiview.GetZoomCorners();
                XYZ p1 = zoomCorners[0];
                XYZ p2 = zoomCorners[1];
                uidoc.ShowElements(elementIds);

                if (uidoc.Document.ActiveView.Id != view2.Id)
                {
                    uidoc.ActiveView = view2;
                }

                if (!p1.IsAlmostEqualTo(p2))
                {
                    uiview.ZoomAndCenterRectangle(p1, p2);
                }
                else
                {
                    uiview.Zoom(1.0);
                }
            }
            else
            {
                uidoc.ShowElements(elementIds);
            }
        }

        public static bool ProjectEenheidInMillimeters(Document doc)
        {
            // Defaults to true, so a missing document, null units or an exception all report
            // millimetres; false only when the length unit's TypeId differs from the millimetre
            // one.
            bool retval = true;
            if (doc != null && doc.IsValidObject)
            {
                Units units = doc.GetUnits();
                try
                {
                    if (units != null)
                    {
                        ForgeTypeId lengthsformat = SpecTypeId.Length;
                        ForgeTypeId mm = UnitTypeId.Millimeters;
                        ForgeTypeId unit = units.GetFormatOptions(lengthsformat).GetUnitTypeId();
                        // Example: a project whose length format is set to metres has a different
                        // unit TypeId, so the result is false.
                        if (mm.TypeId != unit.TypeId)
                        {
                            retval = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                }
            }
            return retval;
        }

        public static string GenereerNLRSnaam(Document doc, Element elem, string nlrsNaam, double laagDikte, Material mat, bool eenheidmillimeters = true)
        {
            // matnaam keeps "onbekend" unless a material is given, so the fallback name below
            // carries that text when mat is null.
            string matnaam = "onbekend";
            string retval = string.Empty;
            
            RevitDBBImport.converteer.FamilyNameOpbouw fam = new RevitDBBImport.converteer.FamilyNameOpbouw();
            fam.FamilyName = nlrsNaam;
            if (mat != null)
            {
                matnaam = mat.Name;
                string[] stringSplitSep = { "_" };
                // A material name with at least three underscore-separated parts whose first part
                // starts with the NLRS constant (its underscores removed) contributes only its
                // third part; any other name is kept whole.
                var namen = mat.Name.Split(stringSplitSep, StringSplitOptions.None);
                var NLRS = RevitDBBImport.converteer.NLRS;
                NLRS = NLRS.Replace("_", "");
                if (namen[0].StartsWith(NLRS, StringComparison.InvariantCultureIgnoreCase) && namen.Length > 2)
                {
                    matnaam = namen[2];
                }
                string mmstring = string.Empty;
                if (eenheidmillimeters)
                {
                    mmstring = "mm";
                }
                // verwijder Bmp- uit materiaalnaam, als die aanwezig is: 'Buitenschil  Bmp-01 480'
                if (!string.IsNullOrEmpty(matnaam) && matnaam.Contains(" Bmp-"))
                {
                    // Traced on the example above: " Bmp-" is found at index 12, so Remove(12)
                    // keeps "Buitenschil " with one trailing space; a name that starts with "
                    // Bmp-" or has nothing after it is left as is.
                    var indx = matnaam.IndexOf(" Bmp-");
                    if (indx > 0)
                    {
                        if (indx + 5 < matnaam.Length)
                        {
                            matnaam = matnaam.Remove(indx);
                        }
                    }
                }

                // laagDikte.ToString() follows the current culture, so 12.5 may print as "12,5";
                // after FamilyName and Omschrijving are set, HerbouwFamilyName is called and the
                // resulting FamilyName becomes the result.
                fam.Omschrijving = matnaam + " " + laagDikte.ToString() + mmstring;
                fam.Analyseer = false;
                fam.HostedWijzeCode = string.Empty;
                fam.HerbouwFamilyName(false, true);
                retval = fam.FamilyName;
            }

            // Used when there is no material, or when the rebuilt name is empty. Example: nlrsNaam
            // "X", mat null, laagDikte 100 and millimetres give "Xonbekend 100mm_bcb", with
            // nothing between nlrsNaam and the material text.
            if (string.IsNullOrEmpty(retval))
            {
                string mmstring = "_bcb";
                if (eenheidmillimeters)
                {
                    mmstring = "mm_bcb";
                }
                retval = nlrsNaam + matnaam + " " + laagDikte.ToString() + mmstring;
            }

            return retval;
        }

        /// <summary>
        /// Category ids collected for one ImportSjabloonElementen call; the list is replaced at the
        /// start of each call and stays filled afterwards.
        /// </summary>
        static private List<int> CatIds = null;       
        private static void AddCatId(int Id)
        {
            // Does nothing until ImportSjabloonElementen has created the list.
            if (CatIds != null)
                CatIds.Add(Id);
        }

        /// <summary>
        /// These switches choose which categories and type classes ImportSjabloonElementen copies;
        /// all start true and keep their values between calls, so a caller that clears one affects
        /// later imports as well.
        /// </summary>
        public static bool loadviewtemplates = true;
        public static bool loadtags = true;
        public static bool loadlevels = true;
        public static bool loadgrids = true;
        public static bool loadmarks = true;
        public static bool loaddimensions = true;
        public static bool loadviewports = true;
        public static bool loadtitleblocks = true;
        public static bool loaddetaileditems = true;
        public static bool loadstairandrailings = true;

       

       
        public static void ImportSjabloonElementen(Document sourcedoc, Document targetdoc)
        {
            // Families of the listed categories, with their symbols, and selected system types are
            // copied from sourcedoc into targetdoc in a single transaction; only items whose name
            // is not already in targetdoc are collected, and the load flags decide which groups
            // take part.
            CatIds = new List<int>();
            bool kanimporteren = true;

            if (loadtags)
            {
                AddCatId(-2000150);    // 'Adding 'Assembly tags'
                AddCatId(-2005022);    // 'Assembly title tags'
                AddCatId(-2005027);    // 'Structural Framing Tags
                AddCatId(-2005029);    // 'Structural Foundation Tags
                AddCatId(-2005028);    // 'Structural Rebar Tags'
                AddCatId(-2006080);    // 'Structural Opening Tags
                AddCatId(-2000480);    // 'Column Tags'
                AddCatId(-2005000);    // 'Structural column tags'
                AddCatId(-2005020);    // 'Structural component independent tags'
                AddCatId(-2005011);    // 'Structural connection [Component] tags'
                AddCatId(-2000266);    // 'Detail item tags'
                AddCatId(-2005026);    // 'Structural Area Reinforcement Tags
                AddCatId(-2005002);    // 'Structural Area Reinforcement Symbol Tags
                AddCatId(-2000450);    // 'Grid tags'
                AddCatId(-2000460);    // 'Level tags'
                AddCatId(-2005013);    // 'Structural path reinforcement tags'
                AddCatId(-2005004);    // 'Structural Beam System Tags
                AddCatId(-2005006);    // 'Structural Fabric Reinforcement Sheet Tags
                AddCatId(-2005007);    // 'Structural foundation tags'
                AddCatId(-2005023);    // 'Structural Rebar Coupler Tags'
                AddCatId(-2005019);    // 'Structural Connection Symbol Tags'
                AddCatId(-2005018);    // 'Structural Connection Plane Tags'
                AddCatId(-2005015);    // 'Structural Framing System Tags'
                AddCatId(-2005010);    // 'Structural rebar tags'
                AddCatId(-2005021);    // 'Structural Span Direction Symbol Tags'
                AddCatId(-2005016);    // 'Structural Path Reinforcement Tags'
                AddCatId(-2005017);    // 'Structural Path Reinforcement Symbol Tags'
                AddCatId(-2005014);    // 'Structural Fabric Reinforcement Tags'
                AddCatId(-2005012);    // 'Structural path reinforcement symbol tags'
                AddCatId(-2005001);    // 'Structural connection [Symbol] tags'
                AddCatId(-2001267);    // Scope Box Tags
                AddCatId(-2000941);    // 'Area Tags'
                AddCatId(-2000942);    // 'Area Boundary Lines'
                AddCatId(-2000940);    // 'Areas (Area Schemes)'
            }

            if (loadlevels)
            {
                // 'Level'
                AddCatId(-2006020);
                AddCatId(-2000240); // 'Level heads'
            }

            if (loadgrids)
            {
                // 'Grid'
                AddCatId(-2006040);
                AddCatId(-2000220); // 'Grids'
            }

            // BuiltInCategory.OST_GenericAnnotation
            if (loadmarks)
            {
                // 'Generic annotation'
                AddCatId(-2006045);
                AddCatId(-2000400); // 'Generic annotations'
            }

            // BuiltInCategory.OST_Dimensions
            if (loaddimensions)
            {               
                AddCatId(-2000300);   // 'Dimension'
                AddCatId(-2000260);   // 'Callout boundary'
                AddCatId(-2000263);   // 'Spot dimension'
                AddCatId(-2000265);   // 'View'
            }

            // BuiltInCategory.OST_Viewport
            if (loadviewports)
            {               
                AddCatId(-2000515);   // 'Viewports'
            }

            // BuiltInCategory.OST_TitleBlocks
            if (loadtitleblocks)
            {               
                AddCatId(-2000280);   // 'Title blocks'
            }

            // BuiltInCategory.OST_DetailComponents
            if (loaddetaileditems)
            {               
                AddCatId(-2002000);   // 'Detail item'
                AddCatId(-2003321);   // 'Filled region'
            }

            // Both blocks under loadstairandrailings add to the same list, so together they
            // contribute fourteen category ids when the flag is set.
            if (loadstairandrailings)
            {
                AddCatId(-2000126);
                AddCatId(-2000919);
                AddCatId(-2000131);
                AddCatId(-2000936);
                AddCatId(-2000130);
                AddCatId(-2000932);
                AddCatId(-2000952);
            }

            if (loadstairandrailings)
            {
                AddCatId(-2000124);
                AddCatId(-2000120);
                AddCatId(-2000175);
                AddCatId(-2000948);
                AddCatId(-2003308);
                AddCatId(-2003307);
                AddCatId(-2000180);
            }

            // eids collects every element to copy so that CopyElements runs once; a family in the
            // list brings all of its symbol ids with it.
            ICollection<ElementId> eids = new Collection<ElementId>();
            foreach (int catid in CatIds)
            {
                try
                {
                    // alle families in catergory
                    var families = from f in new FilteredElementCollector(sourcedoc).OfClass(typeof(Family)).Cast<Family>() where ZenneZo.Utils.GetIdValue(f.FamilyCategory.Id) == catid select f;
                    // An exception while filtering, for instance if a family's FamilyCategory were
                    // null, is caught per category id, so only that category is skipped and the
                    // loop goes on with the next.
                    int Numberoffams = families.Count();
                    if (families != null && Numberoffams > 0)
                    {
                        if (kanimporteren)
                        {
                            foreach (Family fam in from fam in new FilteredElementCollector(sourcedoc).OfClass(typeof(Family)).Cast<Family>() where ZenneZo.Utils.GetIdValue(fam.FamilyCategory.Id) == catid select fam)
                            {
                                string familyname = fam.Name.ToString();
                                bool faminproject = false;
                                // The family name test against targetdoc is an exact,
                                // case-sensitive comparison, unlike the case-insensitive checks
                                // used for the types further down.
                                if ((from famin in new FilteredElementCollector(targetdoc).OfClass(typeof(Family)).Cast<Family>() where famin.Name.ToString() == familyname select famin).Count() > 0)
                                {
                                    faminproject = true;
                                }

                                if (!faminproject)
                                {
                                    if (fam != null && fam.IsValidObject && kanimporteren)
                                    {
                                        ElementId faamilyId = fam.Id;
                                        // The family id and its symbol ids are both added so the
                                        // copied family arrives with its types.
                                        eids.Add(faamilyId);
                                        foreach (ElementId ides in fam.GetFamilySymbolIds())
                                        {
                                            eids.Add(ides);
                                        }
                                    }
                                }
                            }                            
                        }
                    }
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                }
            }


            if (loaddimensions)
            {
                // niet leeg en niet bestaand
                if (kanimporteren)
                {
                    // Types with empty names are skipped, and DimensionBestaat compares names
                    // ignoring case; text types follow the same rule through TextBestaat.
                    foreach (DimensionType t in new FilteredElementCollector(sourcedoc).OfClass(typeof(DimensionType)).Cast<DimensionType>().Where(t => !string.IsNullOrEmpty(t.Name)))
                    {
                        if (!DimensionBestaat(targetdoc, t.Name))
                        {
                            eids.Add(t.Id);
                        }
                    }

                    foreach (TextElementType t in new FilteredElementCollector(sourcedoc).OfClass(typeof(TextElementType)).Cast<TextElementType>().Where(t => !string.IsNullOrEmpty(t.Name)))
                    {
                        if (!TextBestaat(targetdoc, t.Name))
                        {
                            eids.Add(t.Id);
                        }
                    }
                }
            }

            if (loadlevels)
            {
                if (kanimporteren)
                {
                    // Level and grid types use the same empty-name filter and case-insensitive
                    // name check as dimension types.
                    foreach (LevelType t in new FilteredElementCollector(sourcedoc).OfClass(typeof(LevelType)).Cast<LevelType>().Where(t => !string.IsNullOrEmpty(t.Name)))
                    {
                        if (!LevelBestaat(targetdoc, t.Name))
                        {
                            eids.Add(t.Id);
                        }
                    }
                }
            }

            if (loadgrids)
            {
                if (kanimporteren)
                {
                    foreach (GridType t in new FilteredElementCollector(sourcedoc).OfClass(typeof(GridType)).Cast<GridType>().Where(t => !string.IsNullOrEmpty(t.Name)))
                    {
                        if (!GridBestaat(targetdoc, t.Name))
                        {
                            eids.Add(t.Id);
                        }
                    }
                }
            }

            if (loadmarks)
            {
                if (kanimporteren)
                {
                    // Under loadmarks every view family type is collected too; the anonymous
                    // projection only casts each element, and names are checked with
                    // ViewTypeBestaat like the other types.
                    foreach (ViewFamilyType viewType in (from Element elem in new FilteredElementCollector(sourcedoc).OfClass(typeof(ViewFamilyType)) select new { elem, type = elem as ViewFamilyType }).Select(a => a.type))
                    {
                        if (!ViewTypeBestaat(targetdoc, viewType.Name))
                        {
                            eids.Add(viewType.Id);
                        }
                    }
                }
            }

            // With nothing collected, no transaction is opened and targetdoc is left unchanged.
            if (eids.Count() > 0 && kanimporteren)
            {
                CopyPasteOptions options = new CopyPasteOptions();                
                // The duplicate type names handler set on the options decides what CopyElements
                // does when a copied type shares a name with one in targetdoc.
                options.SetDuplicateTypeNamesHandler(new HideAndAcceptDuplicateTypeNamesHandler());
                using (Transaction t = new Transaction(targetdoc, "SOLRADEX: Import SOLRADEX Project-sjabloon"))
                {
                    t.Start();

                    // importeer de types
                    ElementTransformUtils.CopyElements(sourcedoc, eids, targetdoc, Transform.Identity, options);

                    // voor toestaan gelijke namen
                    FailureHandlingOptions failOpt = t.GetFailureHandlingOptions();
                    // The failures preprocessor is attached to the commit options, so failures
                    // raised by the paste are processed as Commit runs.
                    failOpt.SetFailuresPreprocessor(new HidePasteDuplicateTypesPreprocessor());
                    t.Commit(failOpt);
                }
            }
        }


        private static bool DimensionBestaat(Document doc, string name)
        {
            // Each of these name checks uses the current culture, ignores case, and counts every
            // match rather than stopping at the first.
            return new FilteredElementCollector(doc).OfClass(typeof(DimensionType)).Cast<DimensionType>().Where(t => t.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)).Count() > 0;            
        }

        private static bool TextBestaat(Document doc, string name)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(TextElementType)).Cast<TextElementType>().Where(t => t.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)).Count() > 0;
        }

        private static bool LevelBestaat(Document doc, string name)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(LevelType)).Cast<LevelType>().Where(t => t.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)).Count() > 0;
        }

        private static bool GridBestaat(Document doc, string name)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(GridType)).Cast<GridType>().Where(t => t.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)).Count() > 0;
        }

        private static bool ViewTypeBestaat(Document doc, string name)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>().Where(t => t.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)).Count() > 0;
        }


    #endregion Project
        
        #region System

        // Afdrukken via Exportsetup
        public static bool GetOpenLocatieNaAfdrukken(bool OpenLocatieNaAfdrukken)
        {
            // The argument only serves as the default when nothing is stored; the stored int reads
            // as true only when it equals 1, so any other number gives false.
            bool retval = OpenLocatieNaAfdrukken;
            try
            {
                var defaultwaarde = 0;
                if (retval)
                {
                    defaultwaarde = 1;
                }
                var toonfilter = SOLRADEXProjectUtils.GetSOLRADEXRegistryInt("SOLRADEXRevitOpenLocatieNaAfdrukken", defaultwaarde);

                retval = (toonfilter == 1);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

       
        public static bool SetOpenLocatieNaAfdrukken(bool OpenLocatieNaAfdrukken)
        {
            bool retval = OpenLocatieNaAfdrukken;
            try
            {
                var defaultwaarde = 0;
                if (OpenLocatieNaAfdrukken)
                {
                    defaultwaarde = 1;
                }
                // Returns whether the registry write succeeded, not the flag value that was
                // written.
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryInt("SOLRADEXRevitOpenLocatieNaAfdrukken", defaultwaarde);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static string GetSubMapPDFLocatie(string filelocation)
        {
            // Precedence: a non-empty registry value, then the argument, then the built-in
            // "Afdrukbladen\\" subfolder.
            var defaultwaarde = filelocation;
            if (string.IsNullOrEmpty(defaultwaarde))
            {
                defaultwaarde = "Afdrukbladen\\";
            }
            try
            {
               // The read uses an empty default, so a stored empty string and a missing value both
               // leave the fallback in place.
               var retPdfSub = SOLRADEXProjectUtils.GetSOLRADEXRegistryString("SOLRADEXRevitPrintSubmapLocatie", string.Empty);
                if (!string.IsNullOrEmpty(retPdfSub))
                {
                    defaultwaarde = retPdfSub;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return defaultwaarde;
        }

        public static string GetBestandsnaamConfiguratiePDF(string bestandsnaamconf)
        {
            var defaultwaarde = bestandsnaamconf;
            if (string.IsNullOrEmpty(defaultwaarde))
            {               
                // The %[...] tokens are returned as literal text in the pattern; nothing here
                // replaces them.
                defaultwaarde = "%[projectnumber]%[sheetnumber]%[revision]";
            }
            try
            {
                var sretPdfSub = SOLRADEXProjectUtils.GetSOLRADEXRegistryString("SOLRADEXRevitPrintBestandsnaamConfiguratie", string.Empty);
                if (!string.IsNullOrEmpty(sretPdfSub))
                {
                    defaultwaarde = sretPdfSub;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return defaultwaarde;
        }

        public static string GetBestandsnaamAfdrukTekenFilter(string tekenfilter)
        {
            // There is no built-in default here: without a stored value the argument comes back
            // unchanged and untrimmed.
            var defaultwaarde = tekenfilter;
            
            try
            {
                var retFilter = SOLRADEXProjectUtils.GetSOLRADEXRegistryString("SOLRADEXRevitPrintBestandsnaamTekenFilter", string.Empty);
                if (!string.IsNullOrEmpty(retFilter))
                {
                    retFilter = retFilter.Trim();
                    // verwijder alle spaties want voor um-bestandsnaamfilter moet er een komma tussen de bestanden zijn!
                    if (!string.IsNullOrEmpty(retFilter))
                    {
                        // Example: a stored " a, b ,c " becomes "a,b,c" after trimming and
                        // removing every space.
                        retFilter = retFilter.Replace(" ", "");
                    }
                    defaultwaarde = retFilter;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return defaultwaarde;
        }

        public static bool SetSubMapPDFLocatie(string filelocation)
        {
            bool retval = false;
            try
            {
                // filelocation is written as given; a null value makes the registry write throw,
                // which SetSOLRADEXRegistryString reports as false, while a stored empty string is
                // later read as absent.
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryString("SOLRADEXRevitPrintSubmapLocatie", filelocation);
               
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static bool SetBestandsnaamConfiguratiePDF(string bestandsnaamconf)
        {
            bool retval = false;
            try
            {
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryString("SOLRADEXRevitPrintBestandsnaamConfiguratie", bestandsnaamconf);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static bool SetBestandsnaamAfdrukTekenFilter(string tekenfilter)
        {
            bool retval = false;
            try
            {
                // The filter is stored as given; spaces are only removed when
                // GetBestandsnaamAfdrukTekenFilter reads it back.
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryString("SOLRADEXRevitPrintBestandsnaamTekenFilter", tekenfilter);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }
        #endregion System

        #region Export

        public static string GetSubMapDWGLocatie(string filelocation)
        {
            // Same precedence as GetSubMapPDFLocatie, with "AutoCAD\\" as the built-in subfolder
            // and its own registry value name.
            var defaultwaarde = filelocation;
            if (string.IsNullOrEmpty(defaultwaarde))
            {
                defaultwaarde = "AutoCAD\\";
            }
            try
            {
                var retPdfSub = SOLRADEXProjectUtils.GetSOLRADEXRegistryString("SOLRADEXRevitExportSubmapLocatie", string.Empty);
                if (!string.IsNullOrEmpty(retPdfSub))
                {
                    defaultwaarde = retPdfSub;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return defaultwaarde;
        }

        public static string GetBestandsnaamConfiguratieDWG(string bestandsnaamconf)
        {
            var defaultwaarde = bestandsnaamconf;
            if (string.IsNullOrEmpty(defaultwaarde))
            {
                // The datestamp token carries a yyyy-MM-dd format string that stays literal text
                // here like the other tokens.
                defaultwaarde = "%[projectnumber]_%[sheetnumber]%[revision]_%[datestamp:yyyy-MM-dd]";
            }
            try
            {
                var sretPdfSub = SOLRADEXProjectUtils.GetSOLRADEXRegistryString("SOLRADEXRevitExportBestandsnaamConfiguratie", string.Empty);
                if (!string.IsNullOrEmpty(sretPdfSub))
                {
                    defaultwaarde = sretPdfSub;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return defaultwaarde;
        }

        public static bool SetSubMapDWGLocatie(string filelocation)
        {
            bool retval = false;
            try
            {
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryString("SOLRADEXRevitExportSubmapLocatie", filelocation);

            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static bool SetBestandsnaamConfiguratieDWG(string bestandsnaamconf)
        {
            bool retval = false;
            try
            {
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryString("SOLRADEXRevitExportBestandsnaamConfiguratie", bestandsnaamconf);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        #endregion
        
        // AutodeskBim360 Cloud Station
        public static string GetAutodeskBim360CloudStation(string CloudStation)
        {
            // Precedence: a stored non-empty value, then the argument, then the built-in cloud
            // station text.
            var defaultwaarde = CloudStation;
            if (string.IsNullOrEmpty(defaultwaarde))
            {
                defaultwaarde = "Autodesk Docs://";
            }
            try
            {
                var retPdfSub = SOLRADEXProjectUtils.GetSOLRADEXRegistryString("AutodeskBim360CloudStation", string.Empty);
                if (!string.IsNullOrEmpty(retPdfSub))
                {
                    defaultwaarde = retPdfSub;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return defaultwaarde;
        }

        public static bool SetAutodeskBim360CloudStation(string CloudStation)
        {
            bool retval = false;
            // An empty argument is replaced by the same built-in text the getter uses, so this
            // method never stores an empty value.
            if (string.IsNullOrEmpty(CloudStation))
            {
                CloudStation = "Autodesk Docs://";
            }
            try
            {
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryString("AutodeskBim360CloudStation", CloudStation);               
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        // Toon view aanmakenzonderdialoog
        public static bool GetToonViewAanmakenDialoog(bool ViewAanmaken)
        {
            // Same 1/0 storage as GetOpenLocatieNaAfdrukken under its own value name; only a
            // stored 1 reads as true.
            bool retval = ViewAanmaken;
            try
            {
                var defaultwaarde = 0;
                if (retval)
                {
                    defaultwaarde = 1;
                }
                var viewaanmaken = SOLRADEXProjectUtils.GetSOLRADEXRegistryInt("SOLRADEXRevitToonViewAanmakenDialoog", defaultwaarde);

                retval = (viewaanmaken == 1);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        // Toon view aanmakenzonderdialoog
        public static bool SetToonViewAanmakenDialoog(bool ViewAanmaken)
        {
            bool retval = ViewAanmaken;
            try
            {
                var defaultwaarde = 0;
                if (ViewAanmaken)
                {
                    defaultwaarde = 1;
                }
                // Returns the success of the registry write, not the flag that was stored.
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryInt("SOLRADEXRevitToonViewAanmakenDialoog", defaultwaarde);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        // PDF configuratie-wachttijd
        public static int GetPrintAfhandelWachttijd(int Wachttijd)
        {
            // Reading also writes back: the stored value, or the argument when none is stored, is
            // raised to at least 60 and saved. Example: a stored 30 returns 60 and replaces 30
            // with 60; no stored value and an argument of 0 also give 60.
            int retval = Wachttijd;
            try
            {
                var defaultwaarde = Wachttijd;
                int wachttijd = SOLRADEXProjectUtils.GetSOLRADEXRegistryInt("SOLRADEXRevitPrintAfhandelWachttijd", defaultwaarde);
                if (wachttijd < 60)
                {
                    wachttijd = 60;
                }
                retval = wachttijd;
                // The write-back result is ignored, so a failed write still returns the raised
                // value.
                SOLRADEXProjectUtils.SetSOLRADEXRegistryInt("SOLRADEXRevitPrintAfhandelWachttijd", wachttijd);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        // Registry Pdf afhandelmarge 
        public static int GetPrintAfhandelMarge(int PDFAfhandelMarge)
        {
            // Same read, clamp and write-back pattern with a lower bound of 0; for example a
            // stored -5 returns 0 and stores 0.
            int retval = PDFAfhandelMarge;
            try
            {
                var defaultwaarde = PDFAfhandelMarge;
                int afhandelmarge = SOLRADEXProjectUtils.GetSOLRADEXRegistryInt("SOLRADEXRevitPrintAfhandelMarge", defaultwaarde);
                if (afhandelmarge < 0)
                {
                    afhandelmarge = 0;
                }
                retval = afhandelmarge;
                SOLRADEXProjectUtils.SetSOLRADEXRegistryInt("SOLRADEXRevitPrintAfhandelMarge", afhandelmarge);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        // Registry Pdf processnaam 
        public static string GetPrintProcessName(string ProcessName)
        {
            // A null argument becomes an empty string, so the write-back below always receives a
            // non-null value.
            if (string.IsNullOrEmpty(ProcessName))
            {
                ProcessName = string.Empty;
            }
            string retval = ProcessName;
            try
            {
                var defaultwaarde = ProcessName;
                string asdprocessnaam = SOLRADEXProjectUtils.GetSOLRADEXRegistryString("SOLRADEXRevitPrintProcessName", defaultwaarde);
                if (string.IsNullOrEmpty(asdprocessnaam))
                {
                    asdprocessnaam = string.Empty;
                }
                
                retval = asdprocessnaam;
                // When no value is stored yet, the read returns the argument and this write stores
                // it, so the first call seeds the registry.
                SOLRADEXProjectUtils.SetSOLRADEXRegistryString("SOLRADEXRevitPrintProcessName", asdprocessnaam);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        // SOLRADEX gebruikt SOLRADEX Basis grootformaat printen?
        public static bool GetPrintGebruikSOLRADEXBasisGrootFormaat(bool GebruikSOLRADEXBasisGrootFormaat)
        {
            // The stored int is written back unchanged, so a value such as 2 stays in the registry
            // while reading as false.
            bool retval = GebruikSOLRADEXBasisGrootFormaat;
            try
            {
                var defaultwaarde = 0;
                if (GebruikSOLRADEXBasisGrootFormaat)
                {
                    defaultwaarde = 1;
                }
                var gebruikasdbasis = SOLRADEXProjectUtils.GetSOLRADEXRegistryInt("SOLRADEXRevitPrintGebruikSOLRADEXBasisGrootFormaat", defaultwaarde);

                retval = (gebruikasdbasis == 1);
                SOLRADEXProjectUtils.SetSOLRADEXRegistryInt("SOLRADEXRevitPrintGebruikSOLRADEXBasisGrootFormaat", gebruikasdbasis);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        // As Indicated sheetparameter vervanging
        public static string GetAfdrukbladSchaalAsIndicated(string Vervangstring)
        {
            // Same null-to-empty, read and write-back pattern as GetPrintProcessName, under its
            // own value name.
            if (string.IsNullOrEmpty(Vervangstring))
            {
                Vervangstring = string.Empty;
            }
            string retval = Vervangstring;
            try
            {
                var defaultwaarde = Vervangstring;
                string asindicated = SOLRADEXProjectUtils.GetSOLRADEXRegistryString("SOLRADEXRevitSheetScaleAsIndicatedVervanging", defaultwaarde);
                if (string.IsNullOrEmpty(asindicated))
                {
                    asindicated = string.Empty;
                }

                retval = asindicated;
                SOLRADEXProjectUtils.SetSOLRADEXRegistryString("SOLRADEXRevitSheetScaleAsIndicatedVervanging", asindicated);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static bool SetAfdrukbladSchaalAsIndicated(string Vervangstring)
        {
            bool retval = false;           
            try
            {
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryString("SOLRADEXRevitSheetScaleAsIndicatedVervanging", Vervangstring);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static bool GetSynchroniseerSchaalNLRSParameter(bool Synchroniseer)
        {
            bool retval = Synchroniseer;
            try
            {
                var defaultwaarde = 0;
                if (retval)
                {
                    defaultwaarde = 1;
                }
                // This flag and the legends variant below use separate value names, are read
                // independently, and read as true only for a stored 1.
                var toonfilter = SOLRADEXProjectUtils.GetSOLRADEXRegistryInt("SOLRADEXRevitSynchroniseerSchaalNLRSParameter", defaultwaarde);

                retval = (toonfilter == 1);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static bool SetSynchroniseerSchaalNLRSParameter(bool Synchroniseer)
        {
            bool retval = Synchroniseer;
            try
            {
                var defaultwaarde = 0;
                if (Synchroniseer)
                {
                    defaultwaarde = 1;
                }
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryInt("SOLRADEXRevitSynchroniseerSchaalNLRSParameter", defaultwaarde);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static bool GetSynchroniseerSchaalNLRSParameterInclLegends(bool Synchroniseer)
        {
            bool retval = Synchroniseer;
            try
            {
                var defaultwaarde = 0;
                if (retval)
                {
                    defaultwaarde = 1;
                }
                var toonfilter = SOLRADEXProjectUtils.GetSOLRADEXRegistryInt("SOLRADEXRevitSynchroniseerSchaalNLRSParameterInclLegends", defaultwaarde);

                retval = (toonfilter == 1);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static bool SetSynchroniseerSchaalNLRSParameterInclLegends(bool Synchroniseer)
        {
            bool retval = Synchroniseer;
            try
            {
                var defaultwaarde = 0;
                if (Synchroniseer)
                {
                    defaultwaarde = 1;
                }
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryInt("SOLRADEXRevitSynchroniseerSchaalNLRSParameterInclLegends", defaultwaarde);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static int GetHeaderViewItemOpAfdrukblad(int HeaderViewItem)
        {
            int retval = HeaderViewItem;
            try
            {
                var defaultwaarde = 0;
                // The registry read uses 0 as its default, so with no stored value the result is 0
                // whatever argument is passed.
                retval = SOLRADEXProjectUtils.GetSOLRADEXRegistryInt("SOLRADEXRevitHeaderViewItemOpAfdrukblad", defaultwaarde);

            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static bool SetHeaderViewItemOpAfdrukblad(int HeaderViewItem)
        {
            bool retval = false;
            try
            {
                // Stores the int as given, with no range check.
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryInt("SOLRADEXRevitHeaderViewItemOpAfdrukblad", HeaderViewItem);

            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static bool GetGebruikAutodeskRfaBCBObjecten(bool GebruikAutodeskRfaBCB)
        {
            bool retval = GebruikAutodeskRfaBCB;
            try
            {
                var defaultwaarde = 0;
                if (retval)
                {
                    defaultwaarde = 1;
                }
                var gebruikAutodeskRfaBCB = SOLRADEXProjectUtils.GetSOLRADEXRegistryInt("SOLRADEXRevitGebruikAutodeskRfaBCBObjecten", defaultwaarde);

                // Only a stored 1 reads as true; the argument serves as the default when no value
                // is stored.
                retval = (gebruikAutodeskRfaBCB == 1);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        public static bool SetGebruikAutodeskRfaBCBObjecten(bool GebruikAutodeskRfaBCB)
        {
            bool retval = GebruikAutodeskRfaBCB;
            try
            {
                var defaultwaarde = 0;
                if (GebruikAutodeskRfaBCB)
                {
                    defaultwaarde = 1;
                }
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryInt("SOLRADEXRevitGebruikAutodeskRfaBCBObjecten", defaultwaarde);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        private static double GetSymboolSchaal(double Schaal)
        {
            // Example: a stored "abc" fails TryParse, which sets schaal to 0, and the non-positive
            // check turns it into 1.0; a missing or non-string value reads back empty and the
            // argument is used instead, also replaced by 1.0 when it is 0 or less.
            double retval = Schaal;
            double schaal = Schaal;
            try
            {
                string schaalstr = Schaal.ToString();
                string uistpdfschaal = SOLRADEXProjectUtils.GetSOLRADEXRegistryString("SOLRADEXRevitSymboolSchaal", schaalstr);
                // Parsing follows the current culture, as does SetSymboolSchaal's ToString, so a
                // value written under one decimal separator may not parse under another.
                Double.TryParse(uistpdfschaal, out schaal);
                if (string.IsNullOrEmpty(uistpdfschaal))
                {
                    schaal = retval;
                }
                if (schaal <= 0.0)
                {
                    schaal = 1.0;
                }

                return schaal;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                return retval;
            }
        }

        public static bool SetSymboolSchaal(double Schaal)
        {
            bool retval = false;
            try
            {
                // Stored as culture-formatted text rather than as a number, which GetSymboolSchaal
                // parses back.
                retval = SOLRADEXProjectUtils.SetSOLRADEXRegistryString("SOLRADEXRevitSymboolSchaal", Schaal.ToString());
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }

            return retval;
        }
        
        public static bool GetIkBenEenSOLRADEXOntwikkelaar()
        {
            bool retval = false;
            try
            {
                // Any non-empty stored string turns the flag on, whatever its content; a missing
                // value or a non-string value reads as false.
                string vlaggetje = SOLRADEXProjectUtils.GetSOLRADEXRegistryString("IkBenEenSOLRADEXOntwikkelaar", string.Empty);
                if (!string.IsNullOrEmpty(vlaggetje))
                {
                    retval = true;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;                
            }
            return retval;
        }

        #region Registry-Familie

        private static string GetSOLRADEXRegistryString(string valueName, string defaultValue = "")
        {
            // Every helper below uses the same fixed HKEY_CURRENT_USER path, so settings are per
            // Windows user and shared by all projects. Registry.GetValue returns null when the key
            // is missing and defaultValue when only the value is missing; a stored non-string
            // value such as a DWORD becomes null through the as-cast.
            string retval = defaultValue;
            try
            {
                object o = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\SelreTo\SOLRADEX", valueName, defaultValue);
                if (o != null)
                {
                    retval = o as string;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        private static bool SetSOLRADEXRegistryString(string valueName, string Value)
        {
            bool retval = false;
            try
            {
                // Registry.SetValue creates the key when it is absent; a null Value makes it
                // throw, which is reported as false.
                object o = Value;
                Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\SelreTo\SOLRADEX",  valueName, o);
                retval = true;
            }
            catch (Exception ex)
            {
                string message = ex.Message;  
                retval = false;
            }
            return retval;
        }

        private static int GetSOLRADEXRegistryInt(string valueName, int defaultValue)
        {
            // A stored string is converted by Convert.ToInt32, so "5" reads as 5, while text that
            // is not a number throws and the default is returned.
            int retval = defaultValue;
            try
            {
                object o = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\SelreTo\SOLRADEX", valueName, defaultValue);
                if (o != null)
                {
                    retval = Convert.ToInt32(o);                    
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        private static bool SetSOLRADEXRegistryInt(string valueName, int Value)
        {
            bool retval = false;
            try
            {
                object o = Value;
                // A boxed int is written as a DWORD value, which GetSOLRADEXRegistryInt reads back.
                Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\SelreTo\SOLRADEX", valueName, o);
                retval = true;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                retval = false;
            }
            return retval;
        }

        private static long GetSOLRADEXRegistryLong(string valueName, long defaultValue)
        {
            // Works like GetSOLRADEXRegistryInt for 64-bit values; a stored DWORD or numeric
            // string also converts, and a failed conversion returns the default.
            long retval = defaultValue;
            try
            {
                object o = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\SelreTo\SOLRADEX", valueName, defaultValue);
                if (o != null)
                {
                    retval = Convert.ToInt64(o); 
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return retval;
        }

        private static bool SetSOLRADEXRegistryLong(string valueName, long Value)
        {
            bool retval = false;
            try
            {
                // A boxed long is written as a QWORD value, which GetSOLRADEXRegistryLong converts
                // back with Convert.ToInt64.
                object o = Value;
                Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\SelreTo\SOLRADEX", valueName, o);
                retval = true;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                retval = false;
            }
            return retval;
        }
        #endregion Registry-Familie
    }
}
