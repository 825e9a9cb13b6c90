/*
 * Holds the request handler's shared state and carries out its view-related requests. The state
 * covers helper objects for section boxes, views, sheets, families and schedules, print and export
 * settings, and the names of the active view, sheet, family and phase. ToonViewDetail, ToonView3D
 * and ToonView look up or create a view through ViewLijst and then show it. The phase is applied
 * afterwards where needed. Other methods remove a view from its sheet, duplicate the active view,
 * fit a 3D section box to the active storey, insert new views and post Revit dialog commands. Most
 * methods read and write the same properties, such as ApplicationDoc, ViewLijst, ActieveView and
 * ThreeDLockedMode, so their effects depend on what earlier requests left there.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SolbeDex;
using ZenneZo;
using DhRevitDBBCommon;
using RevitDBBImport;

namespace LanlaVo.Navigator
{
    public partial class RequestHandler : IExternalEventHandler
    {
        /// <summary>
        /// One helper of each kind per handler instance, reused by every request, so any state
        /// these helpers keep carries over between calls.
        /// </summary>
        KijkdoosCommon m_Kijkdoos = new KijkdoosCommon();
        ViewCommon m_Views = new ViewCommon();
        SheetCommon m_Sheets = new SheetCommon();
        FamilyCommon m_Families = new FamilyCommon();
        SchedulesCommon m_Schedules = new SchedulesCommon();

        /// <summary>
        /// These three switches start enabled.
        /// </summary>
        bool m_VraagVoorNieuwAanmaak = true;
        bool m_SynchroniseerSchaalNLRSParameter = true;
        bool m_SynchroniseerSchaalNLRSParameterInclLegends = true;

        bool m_GebruikAutodeskRfaBCBObjecten = true;
        /// <summary>
        /// The float literal 4f is widened into a double field.
        /// </summary>
        double m_SymboolSchaalFactor = 4f;

        bool m_OpenLocatieNaAfdrukken = true;
        string m_AfdrukFormaatVoorViewAfdruk = string.Empty;


        /// <summary>
        /// Default width 841 and height 594 for printing a view; width exceeds height, so the
        /// default is landscape.
        /// </summary>
        float m_AfdrukFormaatVoorViewBreedte = 841f;
        float m_AfdrukFormaatVoorViewHoogte = 594f;
        bool m_GebruikVectorProcessing = true;
        int m_RasterProcessingKwaliteit = 2;

        string m_ExportSetupName = string.Empty;
        string m_LocatieAfdrukkenPDF = string.Empty;

        string m_StationAutodeskDocsBim360 = string.Empty;

        string m_BestandsnaamAfdrukkenPDF = string.Empty;
        string m_BestandsnaamAfdrukTekenFilter = string.Empty;
        string m_actieveprojectpad = string.Empty;

        string m_LocatieAfdrukkenDWG = string.Empty;
        string m_BestandsnaamAfdrukkenDWG = string.Empty;
        string GekozenBasisViewName = string.Empty;
        string m_ActieveTabel = string.Empty;
        string m_ActieveTabelNr = string.Empty;
        bool m_AfdrukExportPDF = true;
        string m_ActieveAfdrukNaam = string.Empty;
        string m_NieuwAfdrukNr = string.Empty;
        string m_NieuweAfdrukNaam = string.Empty;
        string m_ActieveAfdrukNr = string.Empty;

        string m_ActieveViewVoorAfdruk = string.Empty;
        string m_ActieveViewTitleVoorAfdruk = string.Empty;
        string m_ActieveViewTypeVoorAfdruk = string.Empty;

        string m_ActieveGroup = string.Empty;
        string m_ActieveFamily = string.Empty;
        string m_FamiliesZoekFilter = string.Empty;
        string m_NieuweFamilyNaam = string.Empty;
        string m_NieuweOmschrijving = string.Empty;
        string m_OudeFamilyNaam = string.Empty;
        string m_ActieveFamilySymbol = string.Empty;

        /// <summary>
        /// Starts at -1, which is not a valid zero-based list index.
        /// </summary>
        int m_ActieveBouwlaagIndx = (-1);
        string m_NieuweBouwlaagNaam = string.Empty;

        string m_Actieve3D = string.Empty;
        string m_ActievePlattegrond = string.Empty;
        string m_ActieveAanzicht = string.Empty;
        string m_ActieveDoorsnede = string.Empty;
        string m_ActieveDetail = string.Empty;

        string m_CurrentFaseNaam = string.Empty;

        string m_NieuweNLSfBCode = string.Empty;
        string m_BCBZoekTerm = string.Empty;



        string m_ActiefHoofdlettergebruik = string.Empty;


        string m_ResultWijzigLabelKopjes = string.Empty;
        string m_ResultWijzigMaatlijnKopjes = string.Empty;
        string m_ResultWijzigTekstKopjes = string.Empty;

        string m_ProjectfasesUitgebreid = string.Empty;
        string m_ProjectfasesSelectie = string.Empty;
        string m_ActiefVoorvoegselDetailsAfdrukblad = string.Empty;
        string m_ActiefVoorvoegselSnedenAfdrukblad = string.Empty;
        string m_ActiefVoorvoegselAanzichtenAfdrukblad = string.Empty;
        string m_ActiefVoorvoegselPlattegrondenAfdrukblad = string.Empty;

        string m_StandaardLetterTypeTekst = string.Empty;
        string m_StandaardLetterTypeMaat = string.Empty;
        string m_StandaardLetterTypeLabel = string.Empty;
        string m_StandaardLetterTypeGrid = string.Empty;
        string m_StandaardLetterTypeViewTitel = string.Empty;
        string m_StandaardLetterTypeOnderhoek = string.Empty;

        string m_ImportVanSjabloon = string.Empty;
        string m_BureauLocatie = string.Empty;

        /// <summary>
        /// Static, so the "NLRS_" prefix is shared by all handler instances.
        /// </summary>
        static string m_NLRS = "NLRS_";

        /// <summary>
        /// Created once with the handler; readonly keeps the reference fixed, though the object
        /// itself can still change.
        /// </summary>
        readonly Request m_request = new Request();

        string m_AfdrukbladSchaalAsIndicated = " | ";

        ViewCommon.ViewTypes m_ActieveViewType = ViewCommon.ViewTypes.FloorPlan;

        /// <summary>
        /// NaN marks an unset bound; ZetBouwlaagSectionbox3DView checks for NaN and then leaves the
        /// section box height untouched.
        /// </summary>
        double m_KijkdoosBovenkant = double.NaN;
        double m_KijkdoosOnderkant = double.NaN;


        //View

        void ToonViewDetail(string text)
        {
            // Runs only for project documents; in a family document nothing happens.
            if (ApplicationDoc != null && !ApplicationDoc.IsFamilyDocument)
            {
                if (ViewLijst != null)
                {
                    // The document must be assigned to ViewLijst before any GetView2D lookup
                    // below.
                    ViewLijst.doc = ApplicationDoc;
                    List<string> lvTypes = new List<string>();
                    string detailnaam = ActieveDetail;
                    string vtStr = string.Empty;
                    // Switching the active type to Detail makes ActieveViewTypeString the detail
                    // type name, which becomes the only entry in the type filter.
                    ActieveViewType = ViewCommon.ViewTypes.Detail;
                    vtStr = ActieveViewTypeString;
                    lvTypes.Add(vtStr);
                    bool isInView = false;
                    // isInView is true only when the active view is already a detail view, which
                    // enables the bounding-box-limited search below.
                    isInView = ApplicationDoc.ActiveView.ViewType.ToString() == ActieveViewTypeString;
                    // Always false here, because the outer check already excludes family
                    // documents.
                    bool isDetail = ApplicationDoc.IsFamilyDocument;

                    TaskDialogResult tdialRes = TaskDialogResult.Yes;
                    bool Alpha = false;
                    Autodesk.Revit.DB.View gekozenBasisVw = null;

                    View vw = null;
                    BoundingBoxXYZ bbx = null;
                    bool isSheetView = false;
                    bool buitenKijkdoos = true;
                    // When a detail is already open, the named detail is first searched within the
                    // active view's bounding box, and then without that limit.
                    if (isInView)
                    {
                        if (!string.IsNullOrEmpty(detailnaam))
                        {
                            bbx = ApplicationDoc.ActiveView.get_BoundingBox(null);
                            vw = ViewLijst.GetView2D(ref isSheetView, ApplicationDoc, detailnaam, ActieveFase, lvTypes, bbx, WerkbladMode, false, buitenKijkdoos);
                        }
                        if (vw == null)
                        {
                            vw = ViewLijst.GetView2D(ref isSheetView, ApplicationDoc, detailnaam, ActieveFase, lvTypes, null, WerkbladMode, false, buitenKijkdoos);
                        }
                    }
                    bool wbl = false;
                    // Fallback search with werkblad mode off. If the name still finds nothing, the
                    // name is cleared and any detail of the phase is accepted.
                    if (vw == null)
                    {
                        isSheetView = false;
                        vw = ViewLijst.GetView2D(ref isSheetView, ApplicationDoc, detailnaam, ActieveFase, lvTypes, null, wbl, false, buitenKijkdoos);

                        if (vw == null)
                        {
                            if (!string.IsNullOrEmpty(detailnaam))
                            {
                                detailnaam = string.Empty;

                                vw = ViewLijst.GetView2D(ref isSheetView, ApplicationDoc, detailnaam, ActieveFase, lvTypes, null, wbl, false, buitenKijkdoos);
                            }
                        }
                    }

                    // At most two passes. A found view is shown and the loop ends. If none is
                    // found, the first pass offers a dialog and may create a detail from a chosen
                    // base view. On the second pass, with Alpha set, the loop ends if still
                    // nothing was found.
                    bool bContinue = true;
                    while (bContinue)
                    {
                        if (vw != null)
                        {
                            ViewLijst.ActieveDetail = vw.getViewName();
                            ActieveDetail = ViewLijst.ActieveDetail;

                            Result res = ViewLijst.ShowView(vw, ThreeDLockedMode);

                            // With the 3D lock on, the active phase is written onto whatever
                            // graphical view became active, but only after a successful show.
                            if (ThreeDLockedMode)
                            {
                                if (res == Result.Succeeded)
                                {
                                    View actView = UiApplication.ActiveUIDocument.ActiveGraphicalView;
                                    ViewCommon.SetFaseOpView(ApplicationDoc, actView, ActieveFase, ActieveFaseNaam);
                                }
                            }

                            bContinue = false;
                        }
                        else if (!Alpha)
                        {

                            string vwNaamDetail = detailnaam;

                            tdialRes = DialoogGeenDetail(vwNaamDetail, ActieveFaseNaam, isInView, isDetail, lvTypes, "detail");
                            Alpha = true;
                            // The base view is taken only when GekozenBasisViewName is non-empty
                            // after the dialog.
                            if (!string.IsNullOrEmpty(GekozenBasisViewName))
                            {
                                gekozenBasisVw = GekozenBasisView;
                            }

                            if (gekozenBasisVw != null && tdialRes != TaskDialogResult.Cancel)
                            {
                                // detailnaam now holds the base view name; vwNaamDetail keeps the
                                // requested name for the new detail.
                                detailnaam = gekozenBasisVw.getViewName();
                                vw = MaakDetailAan(gekozenBasisVw, vwNaamDetail, vtStr);

                            }
                            else
                            {
                                // With no base view, or on Cancel, vw stays null, so the next pass
                                // hits the Alpha branch and stops.
                                CancelAction = true;
                            }
                        }
                        else
                        {
                            bContinue = false;
                        }
                    }
                    // wbl is never set to true, so finding a view always switches werkblad mode
                    // off.
                    if (vw != null)
                    {
                        WerkbladMode = wbl;
                    }

                }
            }

        }

        /// <summary>
        /// Shows the 3D view named by Actieve3D; the name "{3D}" is passed to GetView3D as a flag.
        /// In locked mode the section box of the chosen view is set with false before showing it,
        /// and afterwards the active phase is applied to the view that became active.
        /// </summary>
        void ToonView3D(string text)
        {
            if (ApplicationDoc != null && ViewLijst != null)
            {
                if (UiApplication != null)
                {
                    ViewLijst.UiApplication = UiApplication;
                }

                ViewLijst.doc = ApplicationDoc;
                ActieveViewType = ViewCommon.ViewTypes.ThreeD;

                string view3dNaam = Actieve3D;
                bool is3d = view3dNaam == "{3D}";

                View3D active3dVW = ViewLijst.GetView3D(ApplicationDoc, view3dNaam, is3d, ActieveFase, true);

                if (ThreeDLockedMode)
                {
                    KijkdoosCommon kd = new KijkdoosCommon();
                    kd.SetSectionBoxView3D(ApplicationDoc, active3dVW, false);

                }
                // Actieve3D is read back from ViewLijst after the lookup, so it names the view
                // GetView3D actually picked.
                Actieve3D = ViewLijst.Actieve3D;
                ViewLijst.Show3DView(active3dVW);
                View actView = UiApplication.ActiveUIDocument.ActiveGraphicalView;
                ViewCommon.SetFaseOpView(ApplicationDoc, actView, ActieveFase, ActieveFaseNaam);

            }
        }

        /// <summary>
        /// Shows ActieveView, sending 3D views to Show3DView and every other type to ShowView
        /// together with the 3D lock flag.
        /// </summary>
        void ToonView(string text)
        {
            if (ApplicationDoc != null)
            {
                if (ActieveView != null)
                {
                    if (ViewLijst != null)
                    {
                        if (UiApplication != null)
                        {
                            ViewLijst.UiApplication = UiApplication;
                        }
                        if (ActieveView.ViewType == ViewType.ThreeD)
                        {
                            View3D active3D = ActieveView as View3D;
                            ViewLijst.Show3DView(active3D);
                        }
                        else
                        {
                            View actView = ActieveView;
                            ViewLijst.ShowView(actView, ThreeDLockedMode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the view targeted by the print actions. ActieveView is used as is when it is
        /// set and a view name is stored. Otherwise the views are scanned for one with the stored
        /// name and a non-empty matching title, and also the stored type unless that type is empty.
        /// If nothing fits, null is returned.
        /// </summary>
        View GeefActieveViewVanAfdruk()
        {
            bool bActieveViewVanAfdruk = false;
            View vw = ActieveView;
            string titel = ActieveViewTitleVoorAfdruk;
            string viewnaam = ActieveViewVoorAfdruk;
            string viewtype = ActieveViewTypeVoorAfdruk;

            if (vw != null && !string.IsNullOrEmpty(viewnaam))
            {
                bActieveViewVanAfdruk = true;
            }
            if (!bActieveViewVanAfdruk)
            {
                FilteredElementCollector docViews = ViewCommon.ViewsCollectorInPhase(ApplicationDoc, null);
                if (docViews != null)
                {
                    foreach (Element vwEl in docViews)
                    {
                        vw = vwEl as View;
                        if (vw != null)
                        {
                            // An empty stored title never matches, so in that case the scan always
                            // ends with no view.
                            if (vw.Name == viewnaam && vw.Title == titel && !string.IsNullOrEmpty(titel))
                            {
                                if (string.IsNullOrEmpty(viewtype) || viewtype == ViewCommon.GetViewTypeNameInterface(vw))
                                {
                                    bActieveViewVanAfdruk = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The scan loop overwrites vw with each element, so without a match vw would hold the
            // last view; clearing it here prevents returning that unrelated view.
            if (!bActieveViewVanAfdruk)
            {
                vw = null;
            }
            return vw;
        }

        /// <summary>
        /// Removes the resolved print view from its sheet, but only when the sheet helper holds at
        /// least one sheet record.
        /// </summary>
        void VerwijderViewVanAfdruk(string text)
        {
            if (ApplicationDoc != null)
            {
                if (m_Sheets != null)
                {
                    List<SheetCommon.SheetRecord> lsAfdrbladen = m_Sheets.Sheets;
                    if (lsAfdrbladen != null)
                    {
                        if (lsAfdrbladen.Count > 0)
                        {
                            View vwActief = GeefActieveViewVanAfdruk();
                            if (vwActief != null)
                            {
                                SheetCommon.RemoveViewFromSheet(ApplicationDoc, vwActief);
                                // The stored view and its print name, title and type are cleared,
                                // so later print actions cannot target the removed view.
                                ActieveView = null;
                                ActieveViewTitleVoorAfdruk = string.Empty;
                                ActieveViewVoorAfdruk = string.Empty;
                                ActieveViewTypeVoorAfdruk = string.Empty;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to PlaatsViewOpAfdruk with the same text, and only when a view is active.
        /// </summary>
        void ViewNaarVoorgrond(string text)
        {
            if (ApplicationDoc != null)
            {
                if (ActieveView != null)
                {
                    PlaatsViewOpAfdruk(text);
                }
            }
        }

        /// <summary>
        /// The three duplicate requests differ only in the option passed. Each one hands the
        /// current UI application to DuplicateViewUtils before duplicating the active view of
        /// ApplicationDoc.
        /// </summary>
        private void DupliceerActieveView(string text)
        {
            if (UiApplication != null)
            {
                DuplicateViewUtils.UiApplication = UiApplication;
            }
            DuplicateViewUtils.DuplicateActiveView(ApplicationDoc, DuplicateViewUtils.DuplicateViewOption.Duplicate);
        }
        private void DupliceerMetAnnotatieActieveView(string text)
        {
            if (UiApplication != null)
            {
                DuplicateViewUtils.UiApplication = UiApplication;
            }
            DuplicateViewUtils.DuplicateActiveView(ApplicationDoc, DuplicateViewUtils.DuplicateViewOption.DuplicateWithDetailing);
        }

        private void DupliceerAsDependetActieveView(string text)
        {
            if (UiApplication != null)
            {
                DuplicateViewUtils.UiApplication = UiApplication;
            }
            DuplicateViewUtils.DuplicateActiveView(ApplicationDoc, DuplicateViewUtils.DuplicateViewOption.DuplicateAsDependent);
        }

        //Tools
        void ActiefWerkvlak(UIApplication uiapp, string text)
        {
            // The new box is replaced at once by the box from GeefKijkdoos, which receives a null
            // view.
            BoundingBoxXYZ kijkdoos = new BoundingBoxXYZ();
            kijkdoos = m_Kijkdoos.GeefKijkdoos(ApplicationDoc, null);
            // The work plane point takes the box's lower-left X and Y and the bottom height of the
            // active storey as Z.
            double lowerleftx = kijkdoos.Min.X;
            double lowerlefty = kijkdoos.Min.Y;
            double lowerleftz = ViewLijst.BouwlaagOnderkant(ActieveBouwlaag);
            XYZ werkvlak = new XYZ(lowerleftx, lowerlefty, lowerleftz);
            m_Kijkdoos.ZetWerkvlak(ApplicationDoc, werkvlak);
        }

        /// <summary>
        /// If a section box is active it is first set with false, then set with true. An inactive
        /// box gets only the second call.
        /// </summary>
        void VergrootKijkdoosMaximaal(View3D v3D)
        {
            if (v3D != null)
            {
                if (v3D.IsSectionBoxActive)
                {
                    m_Kijkdoos.SetSectionBoxView3D(ApplicationDoc, v3D, false);
                }
                m_Kijkdoos.SetSectionBoxView3D(ApplicationDoc, v3D, true);
            }
        }

        /// <summary>
        /// Fits the 3D view's section box to the stored bounds KijkdoosOnderkant and
        /// KijkdoosBovenkant, which ends in a call to ZetKijkdoos. If the work plane is visible, it
        /// is then moved to the storey bottom. If the view is locked, the user is asked first, and
        /// declining leaves the box unchanged. Returns null without a UI document or section box
        /// helper. Otherwise it returns the box; after a decline that is still the fresh empty box.
        /// </summary>
        BoundingBoxXYZ ZetBouwlaagSectionbox3DView(UIApplication uiapp, View3D vw3D)
        {
            UIDocument uidoc = uiapp.ActiveUIDocument;
            BoundingBoxXYZ sectionbox = new BoundingBoxXYZ();
            double bottomZ = 0.0;
            // epsilon lowers the bottom and minEps lowers the top; both are in Revit internal
            // units.
            double epsilon = 1.0;
            double minEps = 1.5;

            bool showWarning = true;
            Result retVal = Result.Succeeded;
            if (uidoc != null)
            {
                if (m_Kijkdoos != null)
                {
                    View3D v3d = vw3D;
                    if (v3d == null)
                    {
                        // Without a given view, the active 3D view is used.
                        v3d = ViewLijst.GetViewActive3D(ApplicationDoc);
                    }

                    bool standard3D = true;
                    // showWarning is always true, so this block always runs. A freely adjustable
                    // view keeps the default Yes and is maximized straight away, while a locked
                    // view asks first.
                    if (showWarning)
                    {
                        TaskDialogResult tdiagres = TaskDialogResult.Yes;

                        standard3D = !m_Kijkdoos.View3DVrijAanpasbaar(v3d);

                        if (standard3D)
                        {
                            tdiagres = m_Kijkdoos.ToonDialoog3DIsVergrendeld();
                            // Reset after the dialog, so standard3D reaches ZetKijkdoos as false
                            // on every path.
                            standard3D = false;
                        }
                        if (tdiagres == TaskDialogResult.Yes)
                        {
                            VergrootKijkdoosMaximaal(v3d);
                        }
                        else
                        {
                            retVal = Result.Cancelled;
                        }
                    }
                    if (retVal == Result.Succeeded)
                    {
                        sectionbox = m_Kijkdoos.GeefKijkdoos(ApplicationDoc, v3d);
                        double lowerleftx = sectionbox.Min.X;
                        double upperrightx = sectionbox.Max.X;
                        double lowerlefty = sectionbox.Min.Y;
                        double upperrighty = sectionbox.Max.Y;
                        double lowerleftz = sectionbox.Min.Z;
                        double upperrightz = sectionbox.Max.Z;
                        lowerleftz = KijkdoosOnderkant;
                        if (!double.IsNaN(lowerleftz))
                        {
                            // Values within 0.01 of zero are snapped to exactly 0.
                            if (Math.Abs(lowerleftz) < 0.01)
                            {
                                lowerleftz = 0.00;
                            }
                            upperrightz = KijkdoosBovenkant;
                            if (!double.IsNaN(upperrightz))
                            {
                                if (Math.Abs(upperrightz) < 0.01)
                                {
                                    upperrightz = 0.00;
                                }
                                // Example: bottom 10 and top 20 give a bottom of 10 - 1 = 9.
                                // Because 20 - 9 = 11 exceeds 1.5, the top becomes 18.5. With a
                                // bottom of 9.5 and a top of 10, the bottom becomes 8.5; the gap
                                // is exactly 1.5, so the top stays at 10.
                                lowerleftz = lowerleftz - epsilon;
                                if (upperrightz - lowerleftz > minEps)
                                {
                                    upperrightz = upperrightz - minEps;
                                }
                                XYZ lowerleft = new XYZ(lowerleftx, lowerlefty, lowerleftz);
                                XYZ upperright = new XYZ(upperrightx, upperrighty, upperrightz);
                                sectionbox.Min = lowerleft;
                                sectionbox.Max = upperright;
                                retVal = m_Kijkdoos.ZetKijkdoos(ApplicationDoc, sectionbox, v3d, standard3D);
                                if (retVal == Result.Succeeded)
                                {
                                    if (m_Kijkdoos.WerkvlakZichtbaar)
                                    {
                                        bottomZ = ViewLijst.BouwlaagOnderkant(ActieveBouwlaag);
                                        // When the storey bottom lies above the new box top, the
                                        // unadjusted KijkdoosOnderkant is used instead, so the
                                        // work plane stays inside the box.
                                        if (bottomZ > upperrightz)
                                        {
                                            bottomZ = KijkdoosOnderkant;
                                        }
                                        if (!double.IsNaN(bottomZ))
                                        {
                                            XYZ werkvlak = new XYZ(lowerleftx, lowerlefty, bottomZ);
                                            m_Kijkdoos.ZetWerkvlak(ApplicationDoc, werkvlak);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return sectionbox;
                }
            }

            return null;
        }

        //views
        void NieuwStandaard3D()
        {
            // The integer selects the variant of the new view, as named by each calling method;
            // these calls pass the document and no further checks are made here.
            ViewLijst.InsertThreeD(ApplicationDoc, 0);
        }

        void NieuwCameraStandpunt()
        {
            ViewLijst.InsertThreeD(ApplicationDoc, 1);
        }
        void NieuwePlattegrond()
        {
            ViewLijst.InsertPlan(ApplicationDoc, 0);
        }
        void NieuwAreaPlan()
        {
            ViewLijst.InsertPlan(ApplicationDoc, 1);
        }
        void NieuwPlafondPlan()
        {
            ViewLijst.InsertPlan(ApplicationDoc, 2);
        }
        void NieuwConstructiefPlan()
        {
            ViewLijst.InsertPlan(ApplicationDoc, 3);
        }
        void PlaatsNieuwElevationView()
        {
            ViewLijst.InsertElevation(ApplicationDoc);
        }
        void PlaatsNieuwSectionView()
        {
            ViewLijst.InsertSection(ApplicationDoc);
        }
        void PlaatsNieuwCallOutView()
        {
            ViewLijst.InsertCallOut(ApplicationDoc);
        }



        //project
        void WijzigViewNaam()
        {
            if (ApplicationDoc != null)
            {

            }
        }






        /// <summary>
        /// One entry in a print list. It holds a public element Id with no initializer, plus a
        /// name, a source, a PDF file name and a flag for a second round. Strings default to empty
        /// and the flag defaults to false.
        /// </summary>
        public class AfdrukLijstItem
        {
            public ElementId Id;
            string m_Naam = string.Empty;
            string m_Bron = string.Empty;
            bool m_InTweedeRonde = false;
            string m_PDFBestandsnaam = string.Empty;

            public bool InTweedeRonde
            {
                get { return m_InTweedeRonde; }
                set { m_InTweedeRonde = value; }
            }
            public string PDFBestandsnaam
            {
                get { return m_PDFBestandsnaam; }
                set { m_PDFBestandsnaam = value; }
            }
            public string Bron
            {
                get { return m_Bron; }
                set { m_Bron = value; }
            }
            public string Naam
            {
                get { return m_Naam; }
                set { m_Naam = value; }
            }
        }


        //project info

        void ToonDialogProjectInformation()
        {
            // PostCommand only queues the built-in Revit command; it runs after the current API
            // call returns, so no result is available here.
            RevitCommandId id = RevitCommandId.LookupPostableCommandId(PostableCommand.ProjectInformation);
            UiApplication.PostCommand(id);
        }
        /// <summary>
        /// Opens Revit's browser organization dialog for sheets in the same queued way.
        /// </summary>
        void ToonDialogBrowserOrganisationSheets()
        {
            RevitCommandId id = RevitCommandId.LookupPostableCommandId(PostableCommand.BrowserOrganizationSheets);
            UiApplication.PostCommand(id);
        }
        /// <summary>
        /// Queues Revit's project phases dialog; any phase changes happen after this handler
        /// returns.
        /// </summary>
        void ToonDialogPhases()
        {
            RevitCommandId id = RevitCommandId.LookupPostableCommandId(PostableCommand.ProjectPhases);
            UiApplication.PostCommand(id);
        }

    }
}
