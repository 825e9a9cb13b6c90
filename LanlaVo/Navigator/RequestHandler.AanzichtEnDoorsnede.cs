/*
 * Finds, creates or lets the user choose elevation and section views in the active Revit document,
 * and can open a 3D view boxed around the current selection. The elevation and section entry
 * methods follow the same path. They derive a search name from the stored active view name and
 * look for a matching 2D view in the active phase. When none fits, they either offer to copy a
 * base view into the active phase or open a chooser dialog, then show the result. The creation
 * helpers build a new name from a configured prefix, copy the base view through ViewLijst and
 * apply templates, falling back to a search for an existing view when the copy yields nothing.
 * State passes through instance members: the chooser helper writes the chosen base view and action
 * button into fields the callers read right after it returns, and the callers update the active
 * view name, phase and worksheet mode used by later calls.
 */
namespace LanlaVo.Navigator
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using ZenneZo;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using View = Autodesk.Revit.DB.View;

    /// <summary>
    /// The event handle.
    /// </summary>
    public partial class RequestHandler : IExternalEventHandler
    {
        #region Dialogen
        /// <summary>
        /// Dialoog geen Doorsnede
        /// </summary>
        /// <param name="ZoekViewNaam">De ZoekViewNaam.</param>
        /// <param name="ZoekFaseId">De ZoekFaseId.</param>
        /// <param name="ZoekFase">De zoekfase.</param>
        /// <param name="AlleenBericht">Boolean voor alleen melding.</param>
        /// <param name="IsFamilydoc">Of het familiedoc betreft.</param>
        /// <param name="viewTypes"> De view types.</param>
        /// <param name="ViewTypeNaam">De ViewTypeNaam.</param>
        /// <returns>het Resultaat van de dialoog</returns>
        private TaskDialogResult DialoogGeenDoorsnede(string ZoekViewNaam, ElementId ZoekFaseId, string ZoekFase, bool AlleenBericht, bool IsFamilydoc, List<string> viewTypes, string ViewTypeNaam = "snede")
        {
            // ReturnValue starts as Yes and becomes Cancel whenever dlgResult is still Cancel.
            // That happens when the chooser ends with Cancel and also when it never ran. When the
            // chooser did not run, the message dialog's result replaces it.
            TaskDialogResult ReturnValue = TaskDialogResult.Yes;
            // Starts as Cancel, so when AlleenBericht is true, UiApplication is null or the setup
            // throws, the return is first set to Cancel and then overwritten by the plain message
            // below.
            DialogResult dlgResult = DialogResult.Cancel;
            bool err = false;
            // Records that the chooser was actually shown; only then is the fallback message
            // skipped.
            bool viewDialogDone = false;
            if (!AlleenBericht)
            {
                //// Vraag voor retry.
                // Als default normaal huidige view cancelen.
                ActieKnop_ToonViewDialog = 0;
                GekozenBasisViewName = string.Empty;
                GekozenBasisView = null;
                LanlaVo.Navigator.UI.NewViewFromView dlg = new LanlaVo.Navigator.UI.NewViewFromView();

                if (this.UiApplication != null)
                {
                    // Any exception while filling the chooser is swallowed and only sets err. That
                    // routes the call to the plain message instead of a half-filled dialog.
                    try
                    {
                        dlg.UiApplication = this.UiApplication;
                        dlg.ZoekFaseId = ZoekFaseId;
                        dlg.ZoekFase = ZoekFase;
                        // Both tree views are filled before the search name and view type name are
                        // set on the dialog.
                        dlg.FillTreeviewFaseKeuzeViews(null, null);
                        dlg.FillTreeviewAlleViews(null, viewTypes);
                        dlg.ZoekViewName = ZoekViewNaam;
                        dlg.NaamViewType = ViewTypeNaam;
                        // The marker-placement button is enabled only when the active view is a
                        // floor, area, ceiling or engineering plan, a section or an elevation; for
                        // any other active view type it stays disabled.
                        dlg.btnPlaatsMarkeringEnabled = this.UiApplication.ActiveUIDocument.ActiveView.ViewType is ViewType.FloorPlan or ViewType.AreaPlan or ViewType.CeilingPlan or ViewType.EngineeringPlan or ViewType.Section or ViewType.Elevation;
                    }
                    catch (Exception)
                    {
                        err = true;
                    }

                    if (!err)
                    {
                        // OK copies the chosen action button, view name and view; the view object
                        // is taken only when a non-empty name came back. Ignore starts placing a
                        // new section view instead. Any other result leaves the shared fields at
                        // their reset values, and every outcome suppresses the message below.
                        dlgResult = dlg.ShowDialog();
                        if (dlgResult == DialogResult.OK)
                        {
                            ActieKnop_ToonViewDialog = dlg.ActieKnop;
                            GekozenBasisViewName = dlg.ViewName;
                            if (!string.IsNullOrEmpty(GekozenBasisViewName))
                            {
                                GekozenBasisView = dlg.GekozenView;
                            }
                        }
                        else if (dlgResult == DialogResult.Ignore)
                        {
                            this.PlaatsNieuwSectionView();
                        }

                        viewDialogDone = true;
                    }
                }
            }

            // A cancelled or never-shown chooser makes the method report Cancel. OK, Ignore or any
            // other chooser result keeps Yes.
            if (dlgResult == DialogResult.Cancel)
            {
                ReturnValue = TaskDialogResult.Cancel;
            }

            if (!viewDialogDone)
            {
                // Reached when AlleenBericht is true, no UiApplication is set or the chooser
                // failed to load. The text differs for family documents and projects, and the
                // result of this OK-only dialog becomes the return value.
                TaskDialog geenDoorsnede = new TaskDialog("Toon doorsnede");
                geenDoorsnede.MainInstruction = "Geen doorsnede aanwezig.";
                if (IsFamilydoc)
                {
                    geenDoorsnede.MainContent = "In deze family zijn geen doorsneden gevonden.\n\nEen nieuwe snede maken kan via het context-menu van SOLRADEX Navigator.";
                }
                else
                {
                    geenDoorsnede.MainContent = "In dit project zijn geen doorsneden gevonden voor deze fase.\nKies van een fase een doorsnede en kies dan voor de gewenste fase om een overeenkomstige doorsnede te maken.\n\nEen nieuwe snede maken kan via het context-menu van SOLRADEX Navigator.";
                }

                geenDoorsnede.CommonButtons = TaskDialogCommonButtons.Ok;
                geenDoorsnede.DefaultButton = TaskDialogResult.Ok;

                ReturnValue = geenDoorsnede.Show();
            }

            return ReturnValue;
        }

        /// <summary>
        /// Dialoog geen detail
        /// </summary>
        /// <param name="ZoekViewNaam">De ZoekViewNaam.</param>
        /// <param name="ZoekFase">De ZoekFase.</param>
        /// <param name="AlleenBericht">Bool alleen meldingsbericht.</param>
        /// <param name="IsFamilydoc">Bool familiedocument.</param>
        /// <param name="viewTypes">Beschikbare viewtypes.</param>
        /// <param name="ViewTypeNaam">De ViewTypeNaam.</param>
        /// <returns>het Resultaat van de dialoog</returns>
        private TaskDialogResult DialoogGeenDetail(string ZoekViewNaam, string ZoekFase, bool AlleenBericht, bool IsFamilydoc, List<string> viewTypes, string ViewTypeNaam = "detail")
        {
            // Returns Cancel without showing anything for a family document; otherwise it returns
            // what the OK-only message returns. The name, phase and view type arguments are not
            // read here.
            TaskDialogResult ReturnValue = TaskDialogResult.Cancel;
            TaskDialog geenDoorsnede = new TaskDialog("Toon detail");
            geenDoorsnede.MainInstruction = "Geen details aanwezig.";
            if (!IsFamilydoc)
            {
                geenDoorsnede.MainContent = "In dit project zijn geen details gevonden in deze projectfase.\n\nEen nieuw detail maken kan door met de rechter-muisknop\nte klikken op de knop Detail van SOLRADEX Navigator.";
                geenDoorsnede.CommonButtons = TaskDialogCommonButtons.Ok;
                geenDoorsnede.DefaultButton = TaskDialogResult.Ok;
                ReturnValue = geenDoorsnede.Show();
            }

            return ReturnValue;
        }
        #endregion //// Dialogen

        #region View's
        /// <summary>
        /// Maak plattegrond aan
        /// </summary>
        /// <param name="basisView">De basisView.</param>
        /// <param name="Naam">De naam.</param>
        /// <param name="ViewTypeNaam">De ViewTypeNaam.</param>
        /// <returns>de View</returns>
        private View MaakPlattegrondAan(View basisView, string Naam, string ViewTypeNaam)
        {
            // aO stays null unless a view is created or found. The phase suffix " - phase" is
            // added only when the name does not already contain the active phase name, compared
            // case-insensitively. Naam "Noord" with phase "Nieuw" gets " - Nieuw"; "Noord Nieuw"
            // gets no suffix, and neither does an empty or null name.
            View aO = null;
            string suffixFase = string.Empty;
            if (!string.IsNullOrEmpty(Naam) && Naam.IndexOf(this.ActieveFaseNaam, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                suffixFase = " - " + this.ActieveFaseNaam;
            }

            string voorvoegNieuwAanzicht = string.Empty;
            // The prefix comes from the project's plan print-sheet setting and is then passed
            // through the document's capitalisation rule.
            voorvoegNieuwAanzicht = SOLRADEXProjectUtils.InqVoorvoegselPlattegrondenAfdrukblad(this.ApplicationDoc);
            voorvoegNieuwAanzicht = Utils.ConvertToHoofdLetterGebruik(this.ApplicationDoc, voorvoegNieuwAanzicht);
            string nNaam = voorvoegNieuwAanzicht + " " + Naam + suffixFase;
            // TrimStart removes the separator space when the prefix is empty. Prefix P gives "P
            // Noord - Nieuw"; no prefix gives "Noord - Nieuw".
            nNaam = nNaam.TrimStart();
            // The worksheet name is the bare name, without prefix or phase suffix, and it is also
            // the name the fallback search below uses.
            string naamWerkblad = Naam;

            //// Naam: wel de extension erachter, zodat er onderscheid in aarde.
            // Viewnaam: zonder extenion.
            View nieuwAanzicht = this.ViewLijst.CreateViewFrom(this.ApplicationDoc, basisView.Id, this.ActieveFase, nNaam, this.WerkbladMode, naamWerkblad);
            // Only a view that was actually created is activated and has its templates checked. A
            // null result leaves aO null and triggers the search below.
            if (nieuwAanzicht != null)
            {
                aO = this.ActiveerEnControleerViewTemplate(nieuwAanzicht, this.ActieveFaseNaam);
            }

            //// Eventuele aanmaak is lastig: neem dan bestaande nieuwAanzicht
            if (aO == null)
            {
                string viewNaamKort = naamWerkblad;
                bool multipleFase = false;
                // The fallback looks for an existing 2D view of the requested type by the bare
                // name, in the active phase and worksheet mode. multipleFase is required by the
                // call, but its value is not read afterwards.
                aO = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaamKort, this.ActieveFase, ViewTypeNaam, null, this.WerkbladMode);
            }

            return aO;
        }

        /// <summary>
        /// Maak aanzicht aan...
        /// </summary>
        /// <param name="basisView">De basisView.</param>
        /// <param name="Naam">De naam.</param>
        /// <param name="ViewTypeNaam">De ViewTypeNaam.</param>
        /// <returns>de View</returns>
        private View MaakAanzichtAan(View basisView, string Naam, string ViewTypeNaam)
        {
            // Same steps and naming rule as the plan variant, so "Noord" in phase "Nieuw" again
            // yields "P Noord - Nieuw"; only the prefix source differs.
            View aO = null;
            string suffixFase = string.Empty;
            if (!string.IsNullOrEmpty(Naam) && Naam.IndexOf(this.ActieveFaseNaam, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                suffixFase = " - " + this.ActieveFaseNaam;
            }

            string voorvoegNieuwAanzicht = string.Empty;
            // The prefix is read from the elevation print-sheet setting rather than the plan one.
            voorvoegNieuwAanzicht = SOLRADEXProjectUtils.InqVoorvoegselAanzichtenAfdrukblad(this.ApplicationDoc);
            voorvoegNieuwAanzicht = Utils.ConvertToHoofdLetterGebruik(this.ApplicationDoc, voorvoegNieuwAanzicht);
            string nNaam = voorvoegNieuwAanzicht + " " + Naam + suffixFase;
            nNaam = nNaam.TrimStart();
            string naamWerkblad = Naam;

            //// Naam: wel de extension erachter, zodat er onderscheid in aarde.
            // Viewnaam: zonder extenion.
            View nieuwAanzicht = this.ViewLijst.CreateViewFrom(this.ApplicationDoc, basisView.Id, this.ActieveFase, nNaam, this.WerkbladMode, naamWerkblad);
            if (nieuwAanzicht != null)
            {
                aO = this.ActiveerEnControleerViewTemplate(nieuwAanzicht, this.ActieveFaseNaam);
            }

            //// Eventuele aanmaak is lastig: neem dan bestaande nieuwAanzicht
            if (aO == null)
            {
                string viewNaamKort = naamWerkblad;
                bool multipleFase = false;
                // Same fallback as for plans: an existing view found by the bare name in the
                // active phase replaces a failed copy.
                aO = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaamKort, this.ActieveFase, ViewTypeNaam, null, this.WerkbladMode);
            }

            return aO;
        }

        /// <summary>
        /// Toon view aanzicht
        /// </summary>
        /// <param name="text">De te tonen view.</param>
        /// <returns>true of false</returns>
        private bool ToonViewAanzicht(string text)
        {
            // Returns true only when the user picks an existing view through the chooser and it is
            // shown. A view found by search or created from a base view is shown but leaves the
            // result false. The text argument is not read.
            bool teTonenViewIsActief = false;
            // Without a document or view list nothing happens and false is returned.
            if (this.ApplicationDoc != null && this.ViewLijst != null)
            {
                if (this.UiApplication != null)
                {
                    this.ViewLijst.UiApplication = this.UiApplication;
                }

                // ViewLijst is pointed at the current document and UI application before any
                // lookup, because every search and creation below goes through it.
                this.ViewLijst.doc = this.ApplicationDoc;

                #region View bepalen
                string viewNaam = this.ActieveAanzicht;
                // The placeholder "< LEEG >" stored as the active elevation name is treated as no
                // name at all.
                if (viewNaam == "< LEEG >")
                {
                    viewNaam = string.Empty;
                }

                // The active view type is set to elevation first. The type string read next serves
                // as the search type, as the value compared with the active view's type, and as
                // the only entry in viewTypes offered by the chooser.
                this.ActieveViewType = ViewCommon.ViewTypes.Elevation;
                string zoekViewType = this.ActieveViewTypeString;
                string zoekViewNaam = viewNaam;
                bool isFamilydoc = this.ApplicationDoc.IsFamilyDocument;
                List<string> viewTypes = new List<string>();
                viewTypes.Add(zoekViewType);

                // Zoek de huidige view.
                // Indien view type gelijk, kopieer en pas viewnaam aan.
                bool vraagNieuweView = this.ApplicationDoc.ActiveView.ViewType.ToString() == this.ActieveViewTypeString;

                // vraagNieuweView is true only when the enum name of the active view's type equals
                // that search type string.
                BoundingBoxXYZ bbox = null;
                View view = null;
                bool multipleFase = false;
                // When the active view already has the search type and a name is known, the lookup
                // in the active phase is first narrowed by the active view's bounding box. It is
                // then repeated without the box if that found nothing.
                if (vraagNieuweView)
                {
                    if (!string.IsNullOrEmpty(viewNaam))
                    {
                        bbox = this.ApplicationDoc.ActiveView.get_BoundingBox(null);
                        view = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaam, this.ActieveFase, zoekViewType, bbox, this.WerkbladMode);
                    }

                    if (view == null)
                    {
                        view = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaam, this.ActieveFase, zoekViewType, null, this.WerkbladMode);
                    }
                }

                TaskDialogResult result = TaskDialogResult.Yes;
                View basisView = null;
                string zoekFase = string.Empty;
                bool doneMetDialoog = false;
                // This branch runs only when the active view has the search type and either no
                // view was found or the found one was not flagged by the lookup's multipleFase
                // output. In every other case the else branch only searches further.
                if ((!multipleFase || view == null) && vraagNieuweView)
                {
                    // blijDoorgaan starts true for projects and false for family documents, so a
                    // family document never creates a view in this branch.
                    bool blijDoorgaan = !this.ApplicationDoc.IsFamilyDocument;
                    zoekFase = viewNaam;
                    string suffixFase = string.Empty;
                    if (!string.IsNullOrEmpty(zoekFase) && zoekFase.IndexOf(this.ActieveFaseNaam, StringComparison.CurrentCultureIgnoreCase) < 0)
                    {
                        suffixFase = " - " + this.ActieveFaseNaam;
                    }

                    // In worksheet mode the search name gets the "WV_" prefix unless it already
                    // contains it anywhere, so "Noord" becomes "WV_Noord".
                    if (this.WerkbladMode && zoekFase.IndexOf("WV_") < 0) 
                    { 
                        zoekFase = "WV_" + zoekFase;
                    }

                    if (this.VraagVoorNieuwAanmaak && !this.ApplicationDoc.IsFamilyDocument)
                    {
                        // Als er een view is...
                        multipleFase = false;
                        // The base view is searched across all phases (phase null) with the
                        // worksheet flag inverted, so in worksheet mode a normal view serves as
                        // base and the other way round. Resetting multipleFase first keeps the
                        // earlier lookup's value out.
                        basisView = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaam, null, zoekViewType, null, !this.WerkbladMode);
                        if (basisView == null)
                        {
                            // With no named match, the active view becomes the base if its type
                            // equals the search type.
                            if (this.ApplicationDoc.ActiveView.ViewType.ToString() == zoekViewType)
                            {
                                basisView = this.ApplicationDoc.ActiveView;
                            }
                        }

                        if (basisView != null)
                        {
                            // With a base view, its name becomes the new search name and the
                            // suffix and prefix handling is redone. blijDoorgaan is cleared until
                            // the user confirms.
                            viewNaam = basisView.getViewName();
                            blijDoorgaan = false;
                            zoekFase = viewNaam;
                            if (!string.IsNullOrEmpty(zoekFase) && zoekFase.IndexOf(this.ActieveFaseNaam, StringComparison.CurrentCultureIgnoreCase) < 0)
                            {
                                suffixFase = " - " + this.ActieveFaseNaam;
                            }

                            if (this.WerkbladMode && zoekFase.IndexOf("WV_") < 0) 
                            { 
                                zoekFase = "WV_" + zoekFase;
                            }
                            else if (!this.WerkbladMode && zoekFase.Contains("WV_"))
                            {
                                // Outside worksheet mode the first "WV_" occurrence is cut out, so
                                // "WV_Noord" becomes "Noord".
                                zoekFase = zoekFase.Remove(zoekFase.IndexOf("WV_"), 3);
                            }

                            TaskDialog nieuweSectionView = new TaskDialog("Nieuw aanzicht");
                            nieuweSectionView.MainInstruction = "View: " + zoekFase + suffixFase;
                            nieuweSectionView.MainContent = "Dit aanzicht bestaat nog niet.\nNu aanmaken en openen?";
                            nieuweSectionView.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
                            nieuweSectionView.DefaultButton = TaskDialogResult.No;
                            // No is the default button. Yes lets the copy below run; any other
                            // answer sets CancelAction and nothing is created.
                            result = nieuweSectionView.Show();
                            if (result == TaskDialogResult.Yes)
                            {
                                blijDoorgaan = true;
                            }
                            else
                            {
                                this.CancelAction = true;
                            }
                        }
                        else
                        {
                            // Geen basisview gevonden.
                            ElementId ZoekFaseId = Phases.GetPhaseId(this.ActieveFaseNaam, this.ApplicationDoc);
                            // With no base view the elevation chooser opens at once, and
                            // doneMetDialoog keeps the loop below from opening it again. basisView
                            // stays null here, so nothing is created in the next step.
                            result = this.DialoogGeenAanzicht(zoekFase, ZoekFaseId, this.ActieveFaseNaam, false, isFamilydoc, viewTypes, "aanzicht");
                            doneMetDialoog = true;
                        }
                    }

                    if (blijDoorgaan)
                    {
                        if (basisView != null)
                        {
                            // The new view is named from zoekFase, which may carry the worksheet
                            // prefix, and its fallback type name is the search type string.
                            view = this.MaakAanzichtAan(basisView, zoekFase, zoekViewType);
                        }
                    }
                }
                else
                {
                    if (view == null)
                    {
                        // Outside the create branch, a missing view is looked up by the original
                        // name in the active phase. If it is still missing and the name was not
                        // empty, it is tried once more with an empty name.
                        viewNaam = zoekViewNaam;
                        multipleFase = false;
                        view = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaam, this.ActieveFase, zoekViewType, null, this.WerkbladMode);
                        if (view == null && !string.IsNullOrEmpty(viewNaam))
                        {
                            viewNaam = string.Empty;
                            view = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaam, this.ActieveFase, zoekViewType, null, this.WerkbladMode);
                        }
                    }
                }
                #endregion

                #region Vraag om view indien geen basisview is gevonden
                // The loop makes at most two passes. The first shows a found view or opens the
                // chooser once; the second either shows a view created from the chooser's base
                // view or ends because doneMetDialoog is set.
                bool wachtOpInput = true;
                while (wachtOpInput)
                {
                    if (view != null)
                    {
                        // Showing a view stores its name as the active elevation both in ViewLijst
                        // and here, so the next call starts from this view; the worksheet mode
                        // then follows the shown view.
                        this.ViewLijst.ActieveAanzicht = view.getViewName();
                        this.ActieveAanzicht = this.ViewLijst.ActieveAanzicht;
                        this.ViewLijst.ShowView(view, this.ThreeDLockedMode);

                        // Werkblad kan niet overschakelen van Plattegrond naar Aanzicht of doorsnede.
                        this.WerkbladMode = ViewCommon.IsWorkView(view);

                        wachtOpInput = false;
                    }
                    else
                    {
                        // Geen 2D view met viewnaam gevonden...Maak er eentje.
                        if (!doneMetDialoog)
                        {
                            ElementId ZoekFaseId = Phases.GetPhaseId(this.ActieveFaseNaam, this.ApplicationDoc);
                            // The family-document flag is passed as AlleenBericht as well. A
                            // family document therefore gets only the message, while a project
                            // gets the chooser.
                            result = this.DialoogGeenAanzicht(zoekFase, ZoekFaseId, this.ActieveFaseNaam, isFamilydoc, isFamilydoc, viewTypes, "aanzicht");
                            doneMetDialoog = true;
                            // The chooser's selection comes back only through the shared
                            // GekozenBasisViewName and GekozenBasisView fields.
                            if (!string.IsNullOrEmpty(GekozenBasisViewName))
                            {
                                basisView = GekozenBasisView;
                            }

                            // Cancel marks the action as cancelled. When no base view was chosen,
                            // the else branch below also sets CancelAction, even after a
                            // non-Cancel result.
                            if (result == TaskDialogResult.Cancel) 
                            {
                                this.CancelAction = true;
                            }

                            if (basisView != null && result != TaskDialogResult.Cancel)
                            {
                                viewNaam = basisView.getViewName();
                                // The chosen view's phase name becomes the current phase name
                                // before the search name is rebuilt from that view's name.
                                ElementId viewId = ViewCommon.GetViewPhaseId(this.ApplicationDoc, basisView);
                                string faseName_basis = Phases.GetPhaseName(this.ApplicationDoc, viewId, false);
                                this.HuidigeFaseNaam = faseName_basis;
                                zoekFase = viewNaam;

                                if (this.WerkbladMode && zoekFase.IndexOf("WV_") < 0) 
                                { 
                                    zoekFase = "WV_" + zoekFase;
                                }

                                //// Kies het juiste keuze-icoon.
                                if (this.ActieKnop_ToonViewDialog == 0)
                                {
                                    // Action button 0 opens the chosen view itself and adopts its
                                    // phase as the active phase when it has one; this is the only
                                    // path that makes the method return true.
                                    view = basisView;
                                    this.ViewLijst.ActieveAanzicht = view.getViewName();
                                    this.ActieveAanzicht = this.ViewLijst.ActieveAanzicht;
                                    this.ViewLijst.ShowView(view, this.ThreeDLockedMode);
                                    ElementId viewFaseId = ViewCommon.GetViewPhaseId(this.ApplicationDoc, view);
                                    if (viewFaseId != null)
                                    {
                                        this.ActieveFase = viewFaseId;
                                    }

                                    // Werkblad kan niet overschakelen van Plattegrond naar Aanzicht of doorsnede.
                                    this.WerkbladMode = ViewCommon.IsWorkView(view);

                                    teTonenViewIsActief = true;
                                    wachtOpInput = false;
                                }
                                else if (this.ActieKnop_ToonViewDialog == 1 && basisView.ViewType == ViewType.Elevation)
                                {
                                    // Action button 1 copies the chosen view into the active
                                    // phase, but only when it is an elevation. Any other button or
                                    // view type leaves view null, so the next pass ends the loop
                                    // without showing anything.
                                    view = this.MaakAanzichtAan(basisView, zoekFase, zoekViewType);
                                }
                            }
                            else
                            {
                                this.CancelAction = true;
                            }
                        }
                        else
                        {
                            wachtOpInput = false;
                        }
                    }
                }
                #endregion
            }

            return teTonenViewIsActief;
        }

        /// <summary>
        /// Activeert een view en controleert de viewtemplate.
        /// </summary>
        /// <param name="View">De view als in paramter.</param>
        /// <param name="ActieveFaseNaam">de actieve faseNaam.</param>
        /// <returns> de view.</returns>
        private View ActiveerEnControleerViewTemplate(View View, string ActieveFaseNaam)
        {
            // The view is activated before templates are applied. A phase name containing
            // "Aangepast" (case-sensitive) gets the first template, and worksheet mode gets the
            // second; when both hold, the worksheet template is applied last.
            this.ViewLijst.ActiveerView(View);
            if (ActieveFaseNaam.Contains("Aangepast"))
            {
                LanlaVo.Invalshoek.ViewManipulaties.ApplyViewTemplateToView(this.ApplicationDoc, View, "#CS Fltr Sloop", true);
            }

            if (this.WerkbladMode)
            {
                LanlaVo.Invalshoek.ViewManipulaties.ApplyViewTemplateToView(this.ApplicationDoc, View, "#CZ Werkblad", true);
            }

            return View;
        }

        /// <summary>
        /// Maak snede aan...
        /// </summary>
        /// <param name="basisView">De basisView.</param>
        /// <param name="Naam">De naam.</param>
        /// <param name="ViewNaamKort">De korte viewnaam voor het werkblad.</param>
        /// <param name="viewTypes">De viewtypes die zoekbaar zijn.</param>
        /// <returns>de View</returns>
        private View MaakSnedeAan(View basisView, string Naam, string ViewNaamKort, List<string> viewTypes)
        {
            View aO = null;

            //// Nieuw aanzicht
            string voorvoegNieuwAanzicht = "Snede";
            // The configured section prefix replaces the initial literal and then goes through the
            // capitalisation rule.
            voorvoegNieuwAanzicht = SOLRADEXProjectUtils.InqVoorvoegselSnedenAfdrukblad(this.ApplicationDoc);
            voorvoegNieuwAanzicht = Utils.ConvertToHoofdLetterGebruik(this.ApplicationDoc, voorvoegNieuwAanzicht);
            // The view name repeats the short name around a dash and always ends with the phase.
            // Short name "B", phase "Nieuw" and prefix P give "P B-B - Nieuw".
            string nNaam = voorvoegNieuwAanzicht + " " + ViewNaamKort + "-" + ViewNaamKort + " - " + this.ActieveFaseNaam;
            nNaam = nNaam.TrimStart();

            // The worksheet name is Naam plus a phase extension. When the standard phase yields
            // none, an extension is looked up for the user-defined phase by its id.
            string faseExtension = Phases.SectionPhaseExtension(this.ActieveFaseNaam);
            if (string.IsNullOrEmpty(faseExtension))
            {
                faseExtension = Phases.SectionUserPhaseExtension(Phases.GetPhaseId(this.ActieveFaseNaam, this.ApplicationDoc), this.ApplicationDoc);
            }

            string naamWerkblad = Naam + faseExtension;
            View nieuweSnede = this.ViewLijst.CreateViewFrom(this.ApplicationDoc, basisView.Id, this.ActieveFase, nNaam, this.WerkbladMode, naamWerkblad);
            if (nieuweSnede != null)
            {
                aO = this.ActiveerEnControleerViewTemplate(nieuweSnede, this.ActieveFaseNaam);
            }

            //// Eventuele aanmaak is lastig: neem dan bestaande nieuweSnede
            if (aO == null)
            {
                string viewNaamKort = naamWerkblad;
                bool multipleFase = false;
                // The fallback search passes the list of view types and the extra true argument,
                // matching the section lookups elsewhere in this file.
                aO = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaamKort, this.ActieveFase, viewTypes, null, this.WerkbladMode, true);
            }

            return aO;
        }

        /// <summary>
        /// Toon view doorsnede
        /// </summary>
        /// <param name="text">De te tonen view.</param>
        /// <returns>true of false</returns>
        private bool ToonViewDoorsnede(string text)
        {
            // Same result rule as the elevation variant: true only when an existing view chosen in
            // the chooser is opened.
            bool teTonenViewIsActief = false;
            if (this.ApplicationDoc != null && this.ViewLijst != null)
            {
                if (this.UiApplication != null)
                {
                    this.ViewLijst.UiApplication = this.UiApplication;
                }

                // The chooser fields are cleared here too, because DialoogGeenDoorsnede resets
                // them only when it actually opens the chooser.
                this.GekozenBasisViewName = string.Empty;
                this.GekozenBasisView = null;
                this.ViewLijst.doc = this.ApplicationDoc;

                List<string> viewTypes = new List<string>();
                #region View bepalen op basis van meegegeven naam
                string viewNaam = this.ActieveDoorsnede;

                string zoekViewType = string.Empty;
                // Section is set as active type first, so the type string read next matches it for
                // both the search and the comparison with the active view.
                this.ActieveViewType = ViewCommon.ViewTypes.Section;
                zoekViewType = this.ActieveViewTypeString;
                viewTypes.Add(zoekViewType);

                bool isFamilydoc = this.ApplicationDoc.IsFamilyDocument;

                bool viewFaseContainsWV = false;
                string viewWerkBladExt = string.Empty;

                // The stored section name is reduced to a short name through ViewLijst. The ref
                // arguments report whether the phase part carries the worksheet marker and which
                // worksheet extension belongs to it.
                string zoekViewNaamCheck = this.ViewLijst.GetDrsnViewNaamKort(viewNaam, this.HuidigeFaseNaam, this.ActieveFaseNaam, ref viewFaseContainsWV, ref viewWerkBladExt);

                // Zoek de huidige view.
                // Indien view type gelijk, ga voor een kopie met een andere viewnaam:)
                bool vraagNieuweView = this.ApplicationDoc.ActiveView.ViewType.ToString() == this.ActieveViewTypeString;

                string zoekFase = zoekViewNaamCheck;
                string zoekViewNaamCheckFull = zoekFase;

                // The full name (short name plus extension) is built only when the name is not
                // empty and the marker was reported. Only the fallback search in the else branch
                // uses it.
                if (!string.IsNullOrEmpty(zoekViewNaamCheckFull) && viewFaseContainsWV)
                {
                    zoekViewNaamCheckFull = zoekViewNaamCheckFull + viewWerkBladExt;
                }

                View view = null;
                BoundingBoxXYZ bbox = null;
                bool multipleFase = false;
                if (vraagNieuweView)
                {
                    // As for elevations, the box-limited lookup runs first and only when a section
                    // name is stored. Both lookups use the short name, not the stored name.
                    if (!string.IsNullOrEmpty(viewNaam))
                    {
                        bbox = this.ApplicationDoc.ActiveView.get_BoundingBox(null);
                        view = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, zoekViewNaamCheck, this.ActieveFase, viewTypes, bbox, this.WerkbladMode, true);
                    }

                    if (view == null)
                    {
                        view = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, zoekViewNaamCheck, this.ActieveFase, viewTypes, null, this.WerkbladMode, true);
                    }
                }

                TaskDialogResult result = TaskDialogResult.Yes;
                bool doneMetDialoog = false;
                View basisView = null;
                // Entered under the same condition as for elevations: matching active view type,
                // and no view found or none flagged by multipleFase.
                if ((!multipleFase || view == null) && vraagNieuweView)
                {
                    //// Vraag om retry met nieuwe view...
                    zoekFase = zoekViewNaamCheck;
                    bool blijDoorgaan = !this.ApplicationDoc.IsFamilyDocument;
                    // Worksheet mode adds "WV_" when it is missing; otherwise its first occurrence
                    // is removed, so "WV_B" becomes "B".
                    if (this.WerkbladMode && zoekFase.IndexOf("WV_") < 0) 
                    { 
                        zoekFase = "WV_" + zoekFase;
                    }
                    else if (!this.WerkbladMode && zoekFase.Contains("WV_"))
                    {
                        zoekFase = zoekFase.Remove(zoekFase.IndexOf("WV_"), 3);
                    }

                    if (this.VraagVoorNieuwAanmaak && !this.ApplicationDoc.IsFamilyDocument)
                    {
                        // Als er een view is...
                        multipleFase = false;
                        // The base view is searched by the stored name, not the short one, across
                        // all phases and with the worksheet flag inverted.
                        basisView = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaam, null, viewTypes, null, !this.WerkbladMode, true);
                        if (basisView == null)
                        {
                            if (this.ApplicationDoc.ActiveView.ViewType.ToString() == zoekViewType)
                            {
                                basisView = this.ApplicationDoc.ActiveView;
                            }
                        }

                        if (basisView != null)
                        {
                            viewNaam = basisView.getViewName();
                            // When no short name could be derived earlier, it is derived now from
                            // the base view's name.
                            if (string.IsNullOrEmpty(zoekViewNaamCheck))
                            {
                                zoekViewNaamCheck = this.ViewLijst.GetDrsnViewNaamKort(viewNaam, this.HuidigeFaseNaam, this.ActieveFaseNaam, ref viewFaseContainsWV, ref viewWerkBladExt);
                            }

                            blijDoorgaan = false;
                            zoekFase = zoekViewNaamCheck;
                            // snedeNaam keeps the short name without the "WV_" prefix for the
                            // dialog text, while zoekFase carries the prefix into view creation.
                            string snedeNaam = zoekFase;
                            if (this.WerkbladMode && zoekFase.IndexOf("WV_") < 0) 
                            { 
                                zoekFase = "WV_" + zoekFase;
                            }

                            TaskDialog nieuweSectionView = new TaskDialog("Nieuwe doorsnede");
                            // The instruction shows the section in the same "short-short - phase"
                            // form MaakSnedeAan builds, labelled as worksheet or view according to
                            // the mode.
                            if (this.WerkbladMode)
                            {
                                nieuweSectionView.MainInstruction = "Werkblad: Snede " + snedeNaam + "-" + snedeNaam + " - " + this.ActieveFaseNaam;
                            }
                            else
                            {
                                nieuweSectionView.MainInstruction = "View: Snede " + snedeNaam + "-" + snedeNaam + " - " + this.ActieveFaseNaam;
                            }

                            nieuweSectionView.MainContent = "Deze doorsnede bestaat nog niet.\nNu aanmaken en openen?";
                            nieuweSectionView.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
                            nieuweSectionView.DefaultButton = TaskDialogResult.No;
                            result = nieuweSectionView.Show();
                            if (result == TaskDialogResult.Yes)
                            {
                                blijDoorgaan = true;
                            }
                            else
                            {
                                this.CancelAction = true;
                            }
                        }
                        else
                        {
                            // Geen basisview gevonden.
                            ElementId ZoekFaseId = Phases.GetPhaseId(this.ActieveFaseNaam, this.ApplicationDoc);
                            // With no base view the chooser opens immediately. blijDoorgaan is
                            // still true here, so a view picked in the chooser is used directly as
                            // base for a new section in the next step, whatever action button was
                            // pressed.
                            result = this.DialoogGeenDoorsnede(zoekFase, ZoekFaseId, this.ActieveFaseNaam, false, isFamilydoc, viewTypes);
                            doneMetDialoog = true;
                            if (!string.IsNullOrEmpty(GekozenBasisViewName))
                            {
                                basisView = GekozenBasisView;
                            }
                        }
                    }

                    if (blijDoorgaan)
                    {
                        if (basisView != null)
                        {
                            // The copy receives the prefixed search name as worksheet name and the
                            // short name for the visible view name.
                            view = this.MaakSnedeAan(basisView, zoekFase, zoekViewNaamCheck, viewTypes);
                        }
                    }
                }
                else
                {
                    if (view == null)
                    {
                        // The fallback search first uses the full name including the worksheet
                        // extension, then an empty name if that fails and the name was not empty.
                        viewNaam = zoekViewNaamCheckFull;
                        multipleFase = false;
                        view = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaam, this.ActieveFase, viewTypes, null, this.WerkbladMode, true);
                        if (view == null && !string.IsNullOrEmpty(viewNaam))
                        {
                            viewNaam = string.Empty;
                            view = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaam, this.ActieveFase, viewTypes, null, this.WerkbladMode, true);
                        }
                    }
                }
                #endregion

                #region Vraag om view indien geen basisview is gevonden
                bool wachtOpInput = true;
                while (wachtOpInput)
                {
                    if (view != null)
                    {
                        this.ViewLijst.ActieveDoorsnede = view.getViewName();
                        this.ActieveDoorsnede = this.ViewLijst.ActieveDoorsnede;
                        this.ViewLijst.ShowView(view, this.ThreeDLockedMode);
                        // In 3D locked mode the active phase is also set on the active graphical
                        // view after showing the section.
                        if (this.ThreeDLockedMode)
                        {
                            View viewACT = this.UiApplication.ActiveUIDocument.ActiveGraphicalView;
                            ViewCommon.SetFaseOpView(this.ApplicationDoc, viewACT, this.ActieveFase, this.ActieveFaseNaam);
                        }

                        //// Werkblad kan niet overschakelen van doorsnede naar plattegrond.
                        this.WerkbladMode = ViewCommon.IsWorkView(view);
                        wachtOpInput = false;
                    }
                    else
                    {
                        // Geen doorsnede gevonden met viewnaam...Maak er eentje.
                        if (!doneMetDialoog)
                        {
                            ElementId ZoekFaseId = Phases.GetPhaseId(this.ActieveFaseNaam, this.ApplicationDoc);
                            // As in the elevation loop, the family-document flag doubles as
                            // AlleenBericht, so family documents get only the message.
                            result = this.DialoogGeenDoorsnede(zoekFase, ZoekFaseId, this.ActieveFaseNaam, isFamilydoc, isFamilydoc, viewTypes);
                            doneMetDialoog = true;
                            if (!string.IsNullOrEmpty(GekozenBasisViewName))
                            {
                                basisView = GekozenBasisView;
                            }

                            if (result == TaskDialogResult.Cancel)
                            {
                                this.CancelAction = true;
                            }

                            if (basisView != null && result != TaskDialogResult.Cancel)
                            {
                                viewNaam = basisView.getViewName();
                                ElementId viewId = ViewCommon.GetViewPhaseId(this.ApplicationDoc, basisView);
                                string faseName_basis = Phases.GetPhaseName(this.ApplicationDoc, viewId, false);
                                this.HuidigeFaseNaam = faseName_basis;
                                // The short name is derived again from the chosen view, with that
                                // view's phase as the current phase, so a new section is named
                                // after the chosen view.
                                zoekViewNaamCheck = this.ViewLijst.GetDrsnViewNaamKort(viewNaam, this.HuidigeFaseNaam, this.ActieveFaseNaam, ref viewFaseContainsWV, ref viewWerkBladExt);
                                zoekFase = zoekViewNaamCheck;
                                if (this.WerkbladMode && zoekFase.IndexOf("WV_") < 0) 
                                { 
                                    zoekFase = "WV_" + zoekFase;
                                }

                                //// Kies het juiste keuze-icoon.
                                if (this.ActieKnop_ToonViewDialog == 0)
                                {
                                    // Button 0 opens the chosen view. Here the active phase is
                                    // adopted before ShowView, so the 3D phase update below
                                    // already uses the chosen view's phase.
                                    view = basisView;
                                    this.ViewLijst.ActieveDoorsnede = view.getViewName();
                                    this.ActieveDoorsnede = this.ViewLijst.ActieveDoorsnede;
                                    // Ook ActieveFase moet worden meegenomen. Zo komen Sloop tekeningen, Nieuw bouw tekeningen etc. wat dichter bij de feiten.
                                    ElementId viewFaseId = ViewCommon.GetViewPhaseId(this.ApplicationDoc, view);
                                    if (viewFaseId != null)
                                    {
                                        this.ActieveFase = viewFaseId;
                                    }

                                    this.ViewLijst.ShowView(view, this.ThreeDLockedMode);
                                    if (this.ThreeDLockedMode)
                                    {
                                        View viewACT = this.UiApplication.ActiveUIDocument.ActiveGraphicalView;
                                        ViewCommon.SetFaseOpView(this.ApplicationDoc, viewACT, this.ActieveFase, this.ActieveFaseNaam);
                                    }

                                    //// Werkblad kan niet overschakelen van doorsnede naar plattegrond.
                                    this.WerkbladMode = ViewCommon.IsWorkView(view);
                                    teTonenViewIsActief = true;
                                    wachtOpInput = false;
                                }
                                else if (this.ActieKnop_ToonViewDialog == 1)
                                {
                                    // Action button 1 copies an elevation with MaakAanzichtAan or
                                    // a section with MaakSnedeAan. Other view types leave view
                                    // null and the loop ends on the next pass.
                                    if (basisView.ViewType == ViewType.Elevation)
                                    {
                                        view = this.MaakAanzichtAan(basisView, zoekFase, zoekViewType);
                                    }

                                    if (basisView.ViewType == ViewType.Section)
                                    {
                                        view = this.MaakSnedeAan(basisView, zoekFase, zoekViewNaamCheck, viewTypes);
                                    }
                                }
                            }
                            else
                            {
                                this.CancelAction = true;
                            }
                        }
                        else
                        {
                            wachtOpInput = false;
                        }
                    }
                }
                #endregion
            }

            return teTonenViewIsActief;
        }

        /// <summary>
        /// Maak een 3d-view aan, met een sectionbox opgelegd en het element geheel omvattend.
        /// </summary>
        /// <returns>Of het gelukt is te activeren.</returns>
        private bool Toon3DViewMetKijkdoosOpGeselecteerdElement()
        {
            // Returns true only when the view list reports success for the section box. Without a
            // UI document, a valid document or a selection object nothing is shown and false is
            // returned.
            bool teTonenViewIsActief = false;
            Element firstSelectedElement = null;
            Selection selectionMemory = null;
            Document applicationDocument = null;
            if (this.UiApplication != null)
            {
                UIDocument ui_doc = this.UiApplication.ActiveUIDocument;
                if (ui_doc != null)
                {
                    applicationDocument = ui_doc.Document;
                    selectionMemory = ui_doc.Selection;
                }
            }

            if (applicationDocument != null && applicationDocument.IsValidObject && selectionMemory != null)
            {
                ICollection<ElementId> ids = selectionMemory.GetElementIds();
                // An empty selection skips the 3D view entirely.
                if (ids != null && ids.Count > 0)
                {
                    // The multi-select flag counts the selected ids, not the ids that resolve to
                    // valid elements.
                    bool isMultiSelect = ids.Count > 1;
                    // The first id that resolves to a valid element is used. If none does, the
                    // variable keeps the lookup result of the last id, and that result is still
                    // passed on.
                    foreach (ElementId selectedId in ids)
                    {
                        firstSelectedElement = applicationDocument.GetElement(selectedId);
                        if (firstSelectedElement != null && firstSelectedElement.IsValidObject)
                        {
                            break;
                        }
                    }

                    Result geluktIets = this.ViewLijst.Show3DSectionBoxOnElement(firstSelectedElement, isMultiSelect);
                    if (geluktIets == Result.Succeeded)
                    {
                        teTonenViewIsActief = true;
                    }
                }
            }

            return teTonenViewIsActief;
        }

        /// <summary>
        /// Maak detail aan
        /// </summary>
        /// <param name="basisView">De basisView.</param>
        /// <param name="Naam">De naam.</param>
        /// <param name="ViewTypeNaam">De ViewTypeNaam.</param>
        /// <returns>de View</returns>
        private View MaakDetailAan(View basisView, string Naam, string ViewTypeNaam)
        {
            // Unlike the plan and elevation variants, no phase suffix is added. The name is the
            // configured detail prefix plus the bare name, trimmed at the start, so prefix P and
            // "D1" give "P D1".
            View aO = null;
            string voorvoegNieuwAanzicht = "Detail";
            voorvoegNieuwAanzicht = SOLRADEXProjectUtils.InqVoorvoegselDetailsAfdrukblad(this.ApplicationDoc);
            voorvoegNieuwAanzicht = Utils.ConvertToHoofdLetterGebruik(this.ApplicationDoc, voorvoegNieuwAanzicht);
            string nNaam = voorvoegNieuwAanzicht + " " + Naam;
            nNaam = nNaam.TrimStart();
            string naamWerkblad = Naam;

            //// Naam: wel de extension erachter, zodat er onderscheid in aarde.
            // Viewnaam: zonder extenion.
            View nieuwAanzicht = this.ViewLijst.CreateViewFrom(this.ApplicationDoc, basisView.Id, this.ActieveFase, nNaam, this.WerkbladMode, naamWerkblad);
            if (nieuwAanzicht != null)
            {
                aO = this.ActiveerEnControleerViewTemplate(nieuwAanzicht, this.ActieveFaseNaam);
            }

            //// Eventuele aanmaak is lastig: neem dan bestaande nieuwAanzicht
            if (aO == null)
            {
                string viewNaamKort = naamWerkblad;
                bool multipleFase = false;
                // When the copy fails, an existing view is searched by the bare name in the active
                // phase and worksheet mode.
                aO = this.ViewLijst.GetView2D(ref multipleFase, this.ApplicationDoc, viewNaamKort, this.ActieveFase, ViewTypeNaam, null, this.WerkbladMode);
            }

            return aO;
        }
        #endregion
    }
}
