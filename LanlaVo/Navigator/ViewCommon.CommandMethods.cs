/*
 * Handles the end of Revit elevation and section placement by finding views that are not yet in
 * `currentViews`, then fixing up each one. It corrects the view's family type to match the
 * `Werkblad` mode, clears its template, and sets phase, sheet-title and browser parameters in one
 * transaction before renaming the view. The elevation handler names the view from its existing
 * name, while the section handler names it from the next free letter code plus an optional phase
 * abbreviation. The string helpers parse the "(b)", "(a)" and "(n)" phase suffixes and trailing
 * digit indexes out of view names. `ChangeViewType` opens its own transaction, so the handlers
 * call it before opening the parameter transaction. `RenameView` runs only after that transaction
 * has been committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

using ZenneZo;
using ZenneZo.UI;

namespace LanlaVo.Navigator
{
    public partial class ViewCommon
    {
        #region ElevationCommand methods
        /// <summary>
        /// Runs after the elevation command ends. A view counts as new when `ViewInColl` does not
        /// find it in `currentViews`, the view list held on the class.
        /// </summary>
        private void OnElevationCommandEnded(object sender, EventArgs eventArgs)
        {
            if (doc != null)
            {
                // The collector uses no phase filter argument, and `OfClass(View)` limits it to
                // views. The result is kept in `newElevations` for use elsewhere in the class.
                FilteredElementCollector coll = ViewsCollectorInPhase(doc, null).OfClass(typeof(View));

                newElevations = coll.ToList();
                // A count difference of zero or less means nothing was added, so the per-view work
                // is skipped entirely. The loop below still checks every view individually, so
                // deletions happening at the same time do not matter once the count has risen.
                int nviews = newElevations.Count() - currentViews.Count();

                if (nviews > 0)
                {
                    // The elevation updater is disabled before views are edited, so the parameter
                    // and type changes below do not trigger it.
                    UpdaterRegistry.DisableUpdater(upElevationId);
                    foreach (View view in newElevations)
                    {
                        if (!view.IsTemplate)
                        {
                            ViewType viewtype = view.ViewType;
                            if (!ViewInColl(view, currentViews))
                            {
                                View newview = view;
                                bool WbMode = Werkblad;
                                ElementId viewtypeId = view.GetTypeId();
                                ViewFamilyType viewtypeType = doc.GetElement(viewtypeId) as ViewFamilyType;
                                bool ViewTypeOk = ViewTypeIsVoorWerkblad(viewtypeType);
                                // The current type is kept only when the view is an elevation and
                                // its type's werkblad status equals the mode. For example, with
                                // `WbMode` true, a type named "Aanzicht werkblad" is kept, but
                                // "Aanzicht" is replaced. In every other case, an elevation type
                                // matching the mode is looked up and applied.
                                if (!(viewtype == ViewType.Elevation && ((ViewTypeOk && WbMode) || (!ViewTypeOk && !WbMode))))
                                {
                                    ElementId newtypeId = GetElevationViewTypeId(WbMode);
                                    // A null id means the document has no elevation family type,
                                    // so no change is attempted. A failed change only shows a
                                    // warning, and processing of the view continues.
                                    if (newtypeId != null)
                                        if (Result.Failed == ChangeViewType(newview, newtypeId))
                                            ChangeViewTypeFout(newview.ViewType.ToString(), "Aanzicht");
                                }

                                // `nameIsChanged` and `nbn` are passed by ref to
                                // `SetParameterBrowserLevel1`, which decides whether the view must
                                // be renamed and to what.
                                bool nameIsChanged = false;
                                string nameFaseExt = null;
                                ElementId ViewPhaseId = null;
                                string nbn = String.Empty;
                                int nvn = 0;

                                ZetViewZonderSjabloon(newview);

                                nbn = ZenneZo.ExtensionMethods.getViewName(newview);
                                nvn = ZenneZo.Phases.GetPhasesCount(doc);
                                // The view's phase id comes from `GetViewPhaseId`. When it is
                                // null, neither the phase parameter nor the phase part of the
                                // title is set.
                                ViewPhaseId = GetViewPhaseId(doc, null);
                                if (ViewPhaseId != null)
                                {
                                    nameFaseExt = ZenneZo.Phases.GetPhaseName(doc, ViewPhaseId, false);
                                    if (ZenneZo.Phases.GetPhasesCount(doc) > 1 &&
                                        ZenneZo.Phases.PhaseBeschikbaar("Bestaand", doc) &&
                                        ZenneZo.Phases.PhaseBeschikbaar("Nieuw", doc))
                                        GetFaseAfk(doc, nameFaseExt);
                                }

                                // All parameter writes share one transaction, which is opened only
                                // after `ChangeViewType` has committed its own.
                                using (Transaction t = new Transaction(doc))
                                {
                                    if (newview != null)
                                    {
                                        t.Start("SOLRADEX: Zet view parameters");
                                        if (ViewPhaseId != null)
                                            newview.get_Parameter(BuiltInParameter.VIEW_PHASE).Set(ViewPhaseId);

                                        string BladTitel = nbn;
                                        // The phase name is appended only when the document has
                                        // more than one phase. For example, "Noord" with phase
                                        // "Nieuw" becomes "Noord - Nieuw" before the case
                                        // conversion.
                                        if (!String.IsNullOrEmpty(nameFaseExt) && nvn > 1)
                                            BladTitel += " - " + nameFaseExt;
                                        BladTitel = ZenneZo.Utils.ConvertToHoofdLetterGebruik(doc, BladTitel);
                                        int parcount = 0;
                                        try
                                        {
                                            // Each parameter is offered to all five setters.
                                            // Scanning stops once five successful sets have been
                                            // counted in total, which means one per setter when
                                            // each setter matches its own parameter.
                                            foreach (Parameter p in newview.Parameters)
                                            {
                                                if (SetParameterTitleOnSheet(p, BladTitel, Werkblad))
                                                    parcount++;
                                                if (SetParameterCodeLacs(p, newview))
                                                    parcount++;

                                                if (SetParameterBrowserLevel1(p, Werkblad, ref nbn, ref nameIsChanged))
                                                    parcount++;
                                                if (SetParameterBrowserLevel2(p, newview))
                                                    parcount++;
                                                if (SetParameterBrowserLevel3(p, newview))
                                                    parcount++;
                                                if (parcount >= 5)
                                                    break;
                                            }
                                        }
                                        catch (Exception e) { System.String tmp = e.Message; }
                                        // Commit runs even when the parameter loop threw, so any
                                        // sets made before the exception are kept.
                                        t.Commit();

                                        // Renaming happens after the commit, and `RenameView`
                                        // receives `newview` by ref.
                                        if (nameIsChanged)
                                            RenameView(doc, ref newview, nbn);
                                    }
                                }
                            }
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Returns the view name with a trailing phase abbreviation removed. It reports through the
        /// ref arguments whether one was found and the abbreviation for the active phase. Family
        /// documents and names shorter than four characters are returned unchanged, with
        /// `ViewNaamHeeftFaseAfkorting` false and `FaseAfk` untouched.
        /// </summary>
        public string GetDrsnViewNaamKort(string ViewNaam,
                                           string HuidigeFaseNaam, string ActieveFaseNaam,
                                           ref bool ViewNaamHeeftFaseAfkorting, ref string FaseAfk)
        {
            string ret = String.Empty;
            if (doc != null)
            {
                bool fam = doc.IsFamilyDocument;
                ret = ViewNaam;

                string faseAfk = String.Empty;
                ViewNaamHeeftFaseAfkorting = false;
                if (!fam && ret.Length >= 4)
                {
                    if (!String.IsNullOrEmpty(HuidigeFaseNaam))
                        faseAfk = GetFaseAfk(doc, HuidigeFaseNaam);
                    // From here on, `HuidigeFaseNaam` holds the active phase name, which is used
                    // at the end to fill `FaseAfk`.
                    HuidigeFaseNaam = ActieveFaseNaam;
                    if (!String.IsNullOrEmpty(faseAfk))
                    {
                        int exti = ret.IndexOf(faseAfk);
                        // An abbreviation is only stripped when it is not at the start and begins
                        // within the last three characters. For example, in "A12xx" with
                        // abbreviation "xx", the index is 3, which is at least 5 - 3, so the
                        // result is "A12".
                        if (exti >= 1 && exti >= (ret.Length - 3))
                        {
                            ViewNaamHeeftFaseAfkorting = true;
                            ret = ret.Remove(exti);
                        }
                    }
                    else
                    {
                        // With no abbreviation for the current phase, the fixed suffixes "(b)",
                        // "(a)" and "(n)" are searched instead. For example, "A12(n)" has "(n)" at
                        // index 3, which is at least 6 - 3, so it becomes "A12".
                        int BToekomst = ret.IndexOf(FaseNameExt("Bestaand"));
                        int AToekomst = ret.IndexOf(FaseNameExt("Aangepast"));
                        int NToekomst = ret.IndexOf(FaseNameExt("Nieuw"));
                        if ((BToekomst >= 1 && BToekomst >= (ret.Length - 3)) ||
                            (AToekomst >= 1 && AToekomst >= (ret.Length - 3)) ||
                            (NToekomst >= 1 && NToekomst >= (ret.Length - 3)))
                        {
                            // Indices of suffixes that are not found are -1. Taking the maximum
                            // therefore selects the index of the suffix that passed the test.
                            int exti = Math.Max(BToekomst, AToekomst);
                            exti = Math.Max(exti, NToekomst);
                            ViewNaamHeeftFaseAfkorting = true;
                            ret = ret.Remove(exti);
                        }
                    }
                    if (!String.IsNullOrEmpty(HuidigeFaseNaam))
                    {
                        faseAfk = GetFaseAfk(doc, HuidigeFaseNaam);
                        FaseAfk = faseAfk;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps a phase element id to its suffix by comparing it with the ids of the phases named
        /// "Nieuw", "Aangepast" and "Bestaand", in that order. Any other id gives an empty string.
        /// </summary>
        public static string FaseNameExt(Document doc, ElementId Id)
        {
            string ret = String.Empty;

            ElementId eleid = ZenneZo.Phases.GetPhaseId("Nieuw", doc);
            if (Id == eleid)
                ret = FaseNameExt("Nieuw");
            else
            {
                eleid = ZenneZo.Phases.GetPhaseId("Aangepast", doc);
                if (Id == eleid)
                    ret = FaseNameExt("Aangepast");
                else
                {
                    eleid = ZenneZo.Phases.GetPhaseId("Bestaand", doc);
                    if (Id == eleid)
                        ret = FaseNameExt("Bestaand");
                }
            }

            return ret;
        }
        /// <summary>
        /// Returns "(n)", "(a)" or "(b)" for the three known phase names, matched exactly and
        /// case-sensitively. Any other name gives an empty string.
        /// </summary>
        public static string FaseNameExt(string Naam)
        {
            string ret = String.Empty;
            if (Naam == "Nieuw")
                ret = "(n)";
            else if (Naam == "Aangepast")
                ret = "(a)";
            else if (Naam == "Bestaand")
                ret = "(b)";
            return ret;
        }

        /// <summary>
        /// Tries "(b)", then "(a)", then "(n)", and strips the first one that starts after position
        /// 0 and within the last three characters. For example, "12(b)" has "(b)" at index 2, which
        /// is greater than 5 - 4, so it returns "12" and sets `PhaseExt` to "(b)". When nothing
        /// matches, the name is returned unchanged and `PhaseExt` is left as passed in.
        /// </summary>
        public static string StripPhaseFromName(string viewname, ref string PhaseExt)
        {
            string ret = viewname;

            string PHasext = FaseNameExt("Bestaand");
            int exti = viewname.IndexOf(PHasext);
            if (exti > 0 && (exti > viewname.Length - 4))
            {
                ret = viewname.Remove(exti);
                PhaseExt = PHasext;
            }
            else
            {
                PHasext = FaseNameExt("Aangepast");
                exti = viewname.IndexOf(PHasext);
                if (exti > 0 && (exti > viewname.Length - 4))
                {
                    ret = viewname.Remove(exti);
                    PhaseExt = PHasext;
                }
                else
                {
                    PHasext = FaseNameExt("Nieuw");
                    exti = viewname.IndexOf(PHasext);
                    if (exti > 0 && (exti > viewname.Length - 4))
                    {
                        ret = viewname.Remove(exti);
                        PhaseExt = PHasext;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns true only when every character is one of the ASCII digits 0 to 9. A null or
        /// empty name returns false.
        /// </summary>
        public static bool ViewNameIsNumeric(string viewname)
        {
            if (String.IsNullOrEmpty(viewname))
                return false;

            string numbers = "0123456789";
            int nlen = viewname.Length;
            bool ret = true;
            for (int i = 0; i < nlen; i++)
            {
                if (numbers.IndexOf(viewname[i]) < 0)
                {
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        //Eventuele index achter afkorting weghalen
        public static string StripIndexFromName(string viewname, ref string Indx, ref string PhaseExt)
        {
            // Phase suffixes are removed first, so trailing digits before a suffix can be found.
            // For example, "A12(n)" becomes "A12" with `PhaseExt` set to "(n)".
            string ret = StripPhaseFromName(viewname, ref PhaseExt);

            // A name made only of digits is returned as it is, with `Indx` left untouched.
            // Otherwise `Indx` is reset and collects trailing digits from right to left. For
            // example, "A12" yields "A" with `Indx` set to "12".
            if (!ViewNameIsNumeric(ret))
            {
                Indx = String.Empty;
                string numbers = "0123456789";
                int vnamelen = ret.Length;
                string strIndexChar = ret;
                if (vnamelen > 1)
                    strIndexChar = ret.Remove(0, vnamelen - 1);
                try
                {
                    // `strIndexChar` always holds the last character of the current `ret`. The
                    // loop stops at the first non-digit or when `ret` has become empty.
                    while (vnamelen >= 1 && numbers.IndexOf(strIndexChar) >= 0)
                    {
                        Indx = strIndexChar + Indx;
                        ret = ret.Remove(vnamelen - 1);
                        vnamelen = ret.Length;
                        if ((vnamelen - 1) >= 0)
                        {
                            strIndexChar = ret.Remove(0, vnamelen - 1);
                        }
                    }
                }
                catch (Exception e) { System.String tmp = e.Message; }
            }

            return ret;
        }

        /// <summary>
        /// Finds the first letter A to Z that is not yet the leading character of a section view in
        /// the same mode. For example, existing sections "A", "b1" and "D" leave "C". The method
        /// returns "A" when `coll` is null or every letter is taken.
        /// </summary>
        private string SnedeOpvolgendeHoogsteCode(List<Element> coll, bool Werkblad)
        {
            string ret = "A";
            if (coll != null)
            {
                string str = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                foreach (View view in coll)
                {
                    if (!view.IsTemplate)
                        if ((view.ViewType == ViewType.Section) && (IsWorkView(view) == Werkblad))
                        {
                            string viewname = ZenneZo.ExtensionMethods.getViewName(view);
                            if (Werkblad)
                            {
                                // In `Werkblad` mode, a leading "WV_" or "WV " is removed before
                                // the first letter is read, so "WV_B" reserves "B".
                                if (viewname.IndexOf("WV_") == 0 ||
                                    viewname.IndexOf("WV ") == 0)
                                {
                                    if (viewname.Length > 3)
                                        viewname = viewname.Remove(0, 3);
                                }
                            }

                            viewname = viewname.ToUpper();
                            viewname = viewname.Trim();

                            // Only the first character of the upper-cased, trimmed name counts.
                            // That character is then struck from the remaining alphabet.
                            if (viewname.Length > 1)
                                viewname = viewname.Remove(1);
                            int exti = str.IndexOf(viewname);
                            if (exti >= 0)
                                str = str.Remove(exti, 1);
                        }
                }
                str = str.Trim();
                if (str.Length > 1)
                    ret = str.Remove(1);
                else if (str.Length == 1)
                    ret = str;
            }
            return ret;
        }

        /// <summary>
        /// Changes the view's family type inside its own transaction. It returns Succeeded only if
        /// both the change and the commit succeed. Null arguments return Failed without starting a
        /// transaction, and an exception rolls the transaction back. Because of its own
        /// transaction, it cannot be called while another transaction on `doc` is open.
        /// </summary>
        private Result ChangeViewType(View view, ElementId viewtypeId)
        {
            Result ret = Result.Failed;
            if (view != null && viewtypeId != null)
            {
                using (Transaction trans = new Transaction(doc, "SOLRADEX: Wijzig viewtype"))
                {
                    bool ok = true;
                    trans.Start();

                    try
                    {
                        view.ChangeTypeId(viewtypeId);
                        trans.Commit();
                    }
                    catch (Exception e) { System.String tmp = e.Message; ok = false; }
                    if (!ok)
                        trans.RollBack();
                    else
                        ret = Result.Succeeded;
                }
            }

            return ret;
        }

        /// <summary>
        /// Shows a modal warning with only an OK button. The warning names the view type actually
        /// applied and the view kind that was expected. The callers ignore the returned button
        /// result.
        /// </summary>
        private TaskDialogResult ChangeViewTypeFout(string toegepastviewtype, string gewenstviewtype)
        {
            TaskDialog fout = new TaskDialog("Viewtype");
            fout.MainInstruction = "Let op! Geplaatste viewtype is " + toegepastviewtype + ".";
            fout.MainContent =
                "Het toegepaste viewtype '" + toegepastviewtype + "' komt niet overeen\n" +
                "met de view '" + gewenstviewtype + "'.\n" +
                "\n" +
                "Het is binnen Revit helaas niet mogelijk om dit type achteraf\n" +
                "aan te passen. Voor de juiste plaatsing wordt het aangeraden\n" +
                "de plaatsing ongedaan te maken en opnieuw te doen met de\n" +
                "juiste keuze van viewtype via het Revit Properties Panel";
            fout.CommonButtons = TaskDialogCommonButtons.Ok;
            fout.DefaultButton = TaskDialogResult.Ok;
            return fout.Show();
        }
        #endregion

        #region SectionCommand methods
        /// <summary>
        /// Section counterpart of the elevation handler. It differs in three ways: the name comes
        /// from the next free letter code, a phase abbreviation is added only when there are enough
        /// phases, and the sheet title is built from a configured prefix.
        /// </summary>
        private void OnSectionCommandEnded(object sender, EventArgs eventArgs)
        {
            if (doc != null)
            {
                FilteredElementCollector coll = ViewsCollectorInPhase(doc, null).OfClass(typeof(View));

                newSections = coll.ToList();
                int nviews = newSections.Count() - currentViews.Count();

                if (nviews > 0)
                {
                    // The section updater is disabled before views are edited, so the changes
                    // below do not trigger it.
                    UpdaterRegistry.DisableUpdater(upSectionId);
                    foreach (View view in newSections)
                    {
                        if (!view.IsTemplate)
                        {
                            ViewType viewtype = view.ViewType;
                            if (!ViewInColl(view, currentViews))
                            {
                                View newview = view;
                                bool WbMode = Werkblad;

                                ElementId viewtypeId = view.GetTypeId();
                                ViewFamilyType viewtypeType = doc.GetElement(viewtypeId) as ViewFamilyType;

                                bool ViewTypeOk = ViewTypeIsVoorWerkblad(viewtypeType);
                                // Same keep-or-replace rule as for elevations: the type is kept
                                // only when the view is a section whose type's werkblad status
                                // equals the mode.
                                if (!(viewtype == ViewType.Section && ((ViewTypeOk && WbMode) || (!ViewTypeOk && !WbMode))))
                                {
                                    ElementId newtypeId = GetSectionViewTypeId(WbMode);
                                    if (newtypeId != null)
                                        if (Result.Failed == ChangeViewType(newview, newtypeId))
                                            ChangeViewTypeFout(newview.ViewType.ToString(), "Doorsnede");
                                }

                                bool nameIsChanged = true;

                                string faseAfk = null;
                                string nameFaseExt = null;
                                ElementId ViewPhaseId = null;

                                // The letter code is computed from `currentViews`, which excludes
                                // the new view, so the new view never reserves its own letter.
                                string opvolgendeCode = SnedeOpvolgendeHoogsteCode(currentViews, WbMode);

                                string benaming = opvolgendeCode;
                                int nvn;

                                ZetViewZonderSjabloon(newview);

                                nvn = ZenneZo.Phases.GetPhasesCount(doc);
                                ViewPhaseId = GetViewPhaseId(doc, null);
                                if (ViewPhaseId != null)
                                {
                                    nameFaseExt = ZenneZo.Phases.GetPhaseName(doc, ViewPhaseId, false);

                                    // `beNvs` starts at one and counts one more phase for each of
                                    // "SOLRADEX Sjabloon", "Renvooi" and "Renvooi Slopen" that
                                    // exists. The abbreviation is added only when the phase count
                                    // is higher. For example, four phases including "Renvooi" give
                                    // 4 > 2, so the abbreviation is added.
                                    int beNvs = 1;
                                    if (nvn > beNvs)
                                    {
                                        if (ZenneZo.Phases.PhaseBeschikbaar("SOLRADEX Sjabloon", doc))
                                            beNvs++;
                                        if (ZenneZo.Phases.PhaseBeschikbaar("Renvooi", doc))
                                            beNvs++;
                                        if (ZenneZo.Phases.PhaseBeschikbaar("Renvooi Slopen", doc))
                                            beNvs++;

                                        if (nvn > beNvs)
                                        {
                                            faseAfk = GetFaseAfk(doc, nameFaseExt);
                                            bool heeftFaseAfk = false;
                                            // The code is one letter, which is shorter than four
                                            // characters, so `GetDrsnViewNaamKort` returns it
                                            // unchanged and leaves `faseAfk` as set just above.
                                            // With abbreviation "N", for example, the name becomes
                                            // "C" + "N".
                                            string nbn = GetDrsnViewNaamKort(benaming,
                                                                             String.Empty, nameFaseExt,
                                                                             ref heeftFaseAfk, ref faseAfk);
                                            if (!String.IsNullOrEmpty(faseAfk))
                                            {
                                                benaming = nbn + faseAfk;
                                                nameIsChanged = true;
                                            }
                                        }
                                    }
                                }

                                ZetViewZonderSjabloon(newview);
                                using (Transaction t = new Transaction(doc))
                                {
                                    if (newview != null)
                                    {
                                        t.Start("SOLRADEX: Zet view parameters");
                                        if (ViewPhaseId != null)
                                            newview.get_Parameter(BuiltInParameter.VIEW_PHASE).Set(ViewPhaseId);

                                        // "Snede" is kept only if reading the prefix throws. An
                                        // empty prefix leaves a leading space, which `TrimStart`
                                        // removes.
                                        string BladTitel = "Snede";
                                        try
                                        {
                                            BladTitel = SOLRADEXProjectUtils.InqVoorvoegselSnedenAfdrukblad(doc);
                                            BladTitel = ZenneZo.Utils.ConvertToHoofdLetterGebruik(doc, BladTitel);
                                        }
                                        catch (Exception e) { System.String tmp = e.Message; }
                                        // For example, prefix "Doorsnede", code "C" and phase
                                        // "Nieuw" with three phases give "Doorsnede C-C - Nieuw".
                                        // Here the phase suffix depends only on more than one
                                        // phase existing, not on `beNvs`.
                                        BladTitel += " " + opvolgendeCode + "-" + opvolgendeCode;
                                        BladTitel = BladTitel.TrimStart();
                                        if (!String.IsNullOrEmpty(nameFaseExt) && nvn > 1)
                                            BladTitel += " - " + nameFaseExt;

                                        int parcount = 0;
                                        try
                                        {
                                            foreach (Parameter p in newview.Parameters)
                                            {
                                                if (SetParameterTitleOnSheet(p, BladTitel, Werkblad))
                                                    parcount++;
                                                if (SetParameterCodeLacs(p, newview))
                                                    parcount++;

                                                if (SetParameterBrowserLevel1(p, Werkblad, ref benaming, ref nameIsChanged))
                                                    parcount++;
                                                if (SetParameterBrowserLevel2(p, newview))
                                                    parcount++;
                                                if (SetParameterBrowserLevel3(p, newview))
                                                    parcount++;
                                                if (parcount >= 5)
                                                    break;
                                            }
                                        }
                                        catch (Exception e) { System.String tmp = e.Message; }
                                        // A failed commit is swallowed, and the rename below is
                                        // still attempted.
                                        try
                                        {
                                            t.Commit();
                                        }
                                        catch (Exception e) { System.String tmp = e.Message; }

                                        if (nameIsChanged)
                                            RenameView(doc, ref newview, benaming);
                                    }
                                }
                            }
                        }
                    };
                }
            }
        }
        #endregion

        #region DetailCommand methods
        /// <summary>
        /// Builds the candidates "01" up to the number of views plus one, padded to two digits. It
        /// marks the names taken by detail views and returns the first free candidate. There is one
        /// more candidate than there are views, so one always stays free. For example, details
        /// named "01", "02" and "04" among five views leave "03". A null list returns "01".
        /// </summary>
        private string DetailOpvolgendeHoogsteCode(List<Element> coll)
        {
            string ret = "01";
            if (coll != null)
            {
                int nviews = coll.Count() + 1;
                List<DetailNummerRecord> detRecords = new List<DetailNummerRecord>();
                for (int i = 0; i < nviews; i++)
                {
                    int ind = i;
                    ++ind;
                    string indStr = ind.ToString();
                    if (indStr.Length < 2)
                        indStr = "0" + indStr;
                    // `Nummer` holds the zero-based position, and `Naam` is the padded one-based
                    // number. Numbers above 99 get no extra padding.
                    DetailNummerRecord rec = new DetailNummerRecord { Nummer = i, Naam = indStr, Beschikbaar = true };
                    detRecords.Add(rec);
                }
                foreach (View view in coll)
                {
                    if (!view.IsTemplate)
                        if (view.ViewType == ViewType.Detail || IsDetailView(doc, view))
                        {
                            string viewname = ZenneZo.ExtensionMethods.getViewName(view);
                            viewname = viewname.Trim();
                            foreach (DetailNummerRecord rec in detRecords)
                            {
                                // Matching is an exact string comparison on the trimmed view name,
                                // so "1" or "01a" does not reserve "01".
                                if (rec.Naam == viewname)
                                {
                                    rec.Beschikbaar = false;
                                    break;
                                }
                            }
                        }
                }

                foreach (DetailNummerRecord rec in detRecords)
                {
                    if (rec.Beschikbaar)
                    {
                        ret = rec.Naam;
                        break;
                    }
                }
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// A type counts as werkblad when its name contains "werkblad" or "workview". The check is
        /// case-sensitive, so "Werkblad" does not match. A null type ends in the catch and returns
        /// false.
        /// </summary>
        private bool ViewTypeIsVoorWerkblad(ViewFamilyType viewfamilytype)
        {
            bool ret = false;
            try
            {
                ret = viewfamilytype.Name.Contains("werkblad") || viewfamilytype.Name.Contains("workview");
            }
            catch (Exception e) { System.String tmp = e.Message; }
            return ret;
        }

        /// <summary>
        /// Returns the first elevation family type whose werkblad status equals `WerkbladMode`. It
        /// falls back to the first elevation type found, or returns null when none exist. The query
        /// is deferred, so `FirstOrDefault`, `Count` and the loop each run a new collector.
        /// </summary>
        private ElementId GetElevationViewTypeId(bool WerkbladMode = false)
        {
            ElementId ret = null;
            if (doc != null)
            {
                var viewFamilyTypeCollector = from elem in new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType))
                                              let type = elem as ViewFamilyType
                                              where type.ViewFamily == ViewFamily.Elevation
                                              select type;
                ViewFamilyType reqType = viewFamilyTypeCollector.FirstOrDefault<ViewFamilyType>();
                if (reqType != null)
                {
                    ret = reqType.Id;
                    if (viewFamilyTypeCollector.Count<ViewFamilyType>() > 1)
                    {
                        foreach (ViewFamilyType AZN in viewFamilyTypeCollector)
                        {
                            bool ViewTypeVoorWzMode = ViewTypeIsVoorWerkblad(AZN);
                            if (WerkbladMode == ViewTypeVoorWzMode)
                            {
                                ret = AZN.Id;
                                break;
                            }
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Same selection as `GetElevationViewTypeId`, applied to section family types: it matches
        /// by mode, falls back to the first, and returns null when there are none.
        /// </summary>
        private ElementId GetSectionViewTypeId(bool WerkbladMode = false)
        {
            ElementId ret = null;
            if (doc != null)
            {
                var viewFamilyTypeCollector = from elem in new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType))
                                              let type = elem as ViewFamilyType
                                              where type.ViewFamily == ViewFamily.Section
                                              select type;
                ViewFamilyType reqType = viewFamilyTypeCollector.FirstOrDefault<ViewFamilyType>();
                if (reqType != null)
                {
                    ret = reqType.Id;
                    if (viewFamilyTypeCollector.Count<ViewFamilyType>() > 1)
                    {
                        foreach (ViewFamilyType AZN in viewFamilyTypeCollector)
                        {
                            bool ViewTypeVoorWzMode = ViewTypeIsVoorWerkblad(AZN);
                            if (WerkbladMode == ViewTypeVoorWzMode)
                            {
                                ret = AZN.Id;
                                break;
                            }
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the first detail family type without checking any mode, or null when the
        /// document has none.
        /// </summary>
        private ElementId GetDetailViewTypeId()
        {
            ElementId ret = null;
            if (doc != null)
            {
                var viewFamilyTypeCollector = from elem in new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType))
                                              let type = elem as ViewFamilyType
                                              where type.ViewFamily == ViewFamily.Detail
                                              select type;
                ViewFamilyType reqType = viewFamilyTypeCollector.FirstOrDefault<ViewFamilyType>();
                if (reqType != null)
                    ret = reqType.Id;
            }
            return ret;
        }
    }
}
