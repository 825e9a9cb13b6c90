/*
 * Runs the navigator's Revit work on the API thread. Each time ExEvent is raised, Execute takes
 * the pending RequestId from m_request and dispatches it to the matching view, sheet, schedule,
 * family or group operation. Its finally block then updates the request, closes any views opened
 * during a sheet series, handles a pulled follow-up request or re-raises the event for it, and
 * wakes the dock page with flags saying what to refresh. UiApplication must be assigned before the
 * helper objects are used, because its setter hands the application to them and sets
 * ApplicationDoc. The print, location and NLRS scale settings are loaded together by
 * LeesSOLRADEXRegistry the first time any lazy getter is read, and each setter writes its value
 * straight back through SOLRADEXProjectUtils.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;

namespace LanlaVo.Navigator
{
    public partial class RequestHandler : IExternalEventHandler
    {
        /// <summary>
        /// Assign this only through UiApplication. Writing the field directly would skip passing
        /// the application to the helper objects and the document refresh.
        /// </summary>
        private UIApplication m_uiApp;
        /// <summary>
        /// Execute raises this event again when Pull leaves a follow-up request. While it is null,
        /// such a follow-up is never started.
        /// </summary>
        private ExternalEvent m_ExEvent;
        private Document m_appDoc;
        /// <summary>
        /// Handed to the dock page when Execute wakes it and then reset to false, so one cancel
        /// applies to a single wake-up.
        /// </summary>
        private bool m_CancelAction;
        /// <summary>
        /// Guard for the lazy getters. It stays false until a getter has run LeesSOLRADEXRegistry;
        /// after that the cached fields are returned without reading the store again.
        /// </summary>
        private bool RegistryInstellingenGelezen;
        /// <summary>
        /// Loaded by LeesSOLRADEXRegistry and persisted by the HeaderViewItemsOpAfdrukblad setter.
        /// </summary>
        private int m_HeaderViewItemsOpAfdrukblad;
        private bool m_ConvertNLRS;
        private Autodesk.Revit.DB.View GekozenBasisView;
        private int ActieKnop_ToonViewDialog;
        private int m_ActieveTabelIndx;
        private ViewSheet m_ActieveAfdruk;
        private List<AfdrukLijstItem> m_AfdrukLijst;
        private bool m_AfdrukExportDWG;
        private int m_ActieveAfdrukIndx;
        private bool m_DupliceerViewVoorAfdruk;
        private bool m_FromOneSheetToAnotherSheet;
        private ViewSheet m_OrgineleAfdrukblad;
        private int m_ActieveGroupIndx;
        private int m_ActieveFamilyIndx;
        private ViewCommon.ViewTypes m_ActiefPlanType;
        private Autodesk.Revit.DB.View m_ActieveView;
        private Autodesk.Revit.DB.View m_ReplaceNewView;
        private ViewSheet m_AfdrukbladVanActieveView;
        /// <summary>
        /// While this is set, the finally block of Execute tries to show this view and close the
        /// views opened since the series started. Both follow-up handlers clear it.
        /// </summary>
        private Autodesk.Revit.DB.View m_ReeksPlaceHolderView;
        /// <summary>
        /// Snapshot of the views that were open when the series started. In the clean-up, views
        /// whose ViewId appears here are kept open. The comparison is by ViewId, not by object
        /// reference.
        /// </summary>
        private IList<UIView> OpenViewsAtReeksStart;
        private ElementId m_ActieveFase;
        private ElementId m_DialogFase;
        private bool m_PerspectiefMode;
        private bool m_ThreeDLockedMode;
        private bool m_WerkbladMode;
        private List<string> m_BCBZoekTermen;
        private bool m_ImportSOLRADEXSjabloon;
        private bool m_ProjectInstellingHoofdlettergebruikVerwerken;
        private bool m_HoofdlettergebruikViewsBijwerken;
        private bool m_HoofdlettergebruikLevelsBijwerken;
        private bool m_HoofdlettergebruikSheetsBijwerken;
        private bool m_HoofdlettergebruikRuimtesBijwerken;
        private bool m_HoofdlettergebruikTextNotesBijwerken;
        private bool OnderdrukToonDialoogAfdrukbladDupliceren;
        private int AantalAfdrukbladenDupliceren;

        /// <summary>
        /// Win32 imports. GetWindowText copies at most count characters of the window title into
        /// text and returns the number copied, which is zero for an empty title or on failure.
        /// </summary>
        [DllImport("USER32.DLL", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", EntryPoint = "GetWindowText")]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        /// <summary>
        /// Revit calls this on its API thread each time ExEvent is raised. A CleanUp request
        /// returns before the try block, so none of the finally work runs: no update, no pull and
        /// no dock page wake-up. A None request returns inside the try block, so the finally block
        /// still runs.
        /// </summary>
        public void Execute(UIApplication uiapp)
        {
            // Refresh flags set by the cases and passed to dockPage.WakeUp. Any request whose case
            // leaves them all false wakes the page without asking for a refresh.
            bool bVernieuwViews = false;
            bool bVernieuwProjectInfo = false;
            bool bVernieuwFamilies = false;
            // Set by the sheet-series cases. It makes the finally block skip the request update,
            // the view clean-up, the pull and the re-raise, but the dock page is still woken.
            bool bWerkblad = false;

            // Receives any follow-up request from Pull. The dock page is woken only while this
            // stays None.
            RequestId rqRequest = RequestId.None;
            
            // Read before dispatch, so m_request.Update gets the last duplicated view even for
            // requests that create none.
            Autodesk.Revit.DB.View ditActieveView = DuplicateViewUtils.LastDuplicatedView;

            // The id taken here selects the case below. CleanUp leaves before UiApplication is
            // even assigned.
            RequestId reqID = m_request.Take();
            if (reqID == RequestId.CleanUp) return;

            try
            {
                // Assigning the property rather than the field gives every helper the current
                // application and sets ApplicationDoc to the active document before any case runs.
                // The very first assignment also loads the stored settings.
                UiApplication = uiapp;
                // ReadBouwlagen is excluded here because its own case reads the levels
                // unconditionally, so they would otherwise be read twice.
                if (reqID != RequestId.ReadBouwlagen)
                {
                    // Lees de bouwlagen alleen in als ze nog ontbreken
                    if (ViewLijst != null && ViewLijst.Levels == null)
                    {
                        ViewLijst.ReadLevels(ApplicationDoc);
                    }
                }

                // Each case passes a caption string to its operation and sets only the refresh
                // flags that the dock page needs afterwards.
                switch (reqID)
                {
                    // Leaves from inside the try block, so the finally block still runs with all
                    // flags false.
                    case RequestId.None:
                        return;
                    case RequestId.SetSectionBouwlaag3D:
                        ZetBouwlaagSectionbox3DView(uiapp, null);
                        break;
                    case RequestId.ReadBouwlagen:
                        ViewLijst.ReadLevels(ApplicationDoc);
                        break;
                    #region Actief werkvlak
                    case RequestId.ActiefWerkvlak:   //Actief werkvlak
                        ActiefWerkvlak(uiapp, "Actief werkvlak");
                        break;
                    case RequestId.ToonWorkPlane:   // Zichtbaar makem van WorkPlan
                        ToonWorkPlane("Toon WorkPlane");
                        break;
                    case RequestId.VerbergWorkPlane:
                        VerbergWorkPlane("Verberg WorkPlane");
                        break;
                    #endregion

                    #region Views
                    #region Toon view
                    // In perspective mode the plan is shown in 3D and bVernieuwViews stays false.
                    // Only the 2D route reports whether the views list needs a refresh.
                    case RequestId.ToonPlattegrond:      //Actieve view de plattegrond
                        if (!PerspectiefMode)
                            bVernieuwViews = ToonViewPlattegrond2D("Toon plattegrond 2D");
                        else
                            ToonViewPlattegrond3D("Toon plattegrond 3D");
                        break;
                    case RequestId.ToonPlattegrondPerspectief://Actieve view de plattegrond perspectief
                        ToonViewPlattegrond3D("Toon plattegrond 3D");
                        break;
                    case RequestId.ToonDoorsnede:      //Actieve view de doorsnede
                        bVernieuwViews = ToonViewDoorsnede("Toon doorsnede");
                        break;
                    case RequestId.ToonDetail:      //Actieve view het detail
                        ToonViewDetail("Toon detail");
                        break;
                    case RequestId.Toon3DMetKijkdoosOpSelectie: //Actieve view 3D met kijkdoos op geselecteerd element
                        Toon3DViewMetKijkdoosOpGeselecteerdElement();
                        break;
                    case RequestId.DupliceerView:  //Dupliceer de actieve view
                        DupliceerActieveView("Dupliceer view");
                        break;
                    case RequestId.DupliceerViewMetAnnotatie:  //Dupliceer de actieve view met Annotatie
                        DupliceerMetAnnotatieActieveView("Dupliceer view met annotatie");
                        break;
                    case RequestId.DupliceerViewAsDependet:  //Dupliceer de actieve view as dependet
                        DupliceerAsDependetActieveView("Dupliceer view as dependet");
                        break;
                    #endregion
                    #region Toon view afdrukbladreeks
                    // The series cases set bWerkblad, so the finally block does not update the
                    // request, pull a follow-up or re-raise the event for them.
                    case RequestId.ToonAfdrukbladReeks:      //Aanmaken nieuwe view tbv een afdrukbladreeks
                        ToonAfdrukblad("Toon afdrukblad");
                        bWerkblad = true;
                        break;
                    case RequestId.DupliceerViewReeks:  //Dupliceer de actieve view
                        DupliceerActieveView("Dupliceer view");
                        ditActieveView = DuplicateViewUtils.LastDuplicatedView;
                        bWerkblad = true;
                        break;
                    case RequestId.DupliceerViewMetAnnotatieReeks:  //Dupliceer de actieve view met Annotatie
                        DupliceerMetAnnotatieActieveView("Dupliceer view met annotatie");
                        ditActieveView = DuplicateViewUtils.LastDuplicatedView;
                        bWerkblad = true;
                        break;
                    case RequestId.DupliceerViewAlsAfhankelijkReeks:  //Dupliceer de actieve view als dependent
                        DupliceerAsDependetActieveView("Dupliceer view as dependet");
                        ditActieveView = DuplicateViewUtils.LastDuplicatedView;
                        bWerkblad = true;
                        break;
                    #endregion
                    case RequestId.ToonAanzicht:      //Actieve view het gevelaanzicht
                        bVernieuwViews = ToonViewAanzicht("Toon gevelaanzicht");
                        break;
                    case RequestId.Toon3DView:      //Actieve view Maak de default 3D-view
                        ToonView3D("Toon 3D");
                        break;
                    case RequestId.ToonView:    //Random view aktivieren
                        ToonView("Toon willekeurige view");
                        break;
                    case RequestId.VerwijderViewVanAfdruk: //Random view verwijderen
                        VerwijderViewVanAfdruk("Verwijder een view van het afdrukblad");
                        break;
                    case RequestId.ViewNaarVoorgrond: // View naar de voorgrond
                        ViewNaarVoorgrond("Zet view naar de voorgrond op het afdrukblad");
                        break;
                    case RequestId.CreateBouwlaag:       //Maak een nieuwe bouwlaag
                        MaakNieuweBouwlaag("Maak een nieuwe bouwlaag");
                        break;
                    case RequestId.CreateBouwlaagOnder:       //Maak een nieuwe bouwlaag onderop
                        MaakNieuweBouwlaagOnder("Maak een nieuwe bouwlaag onderop");
                        break;
                    case RequestId.WijzigBouwlaagNaam:       //Wijzig naam bouwlaag
                        WijzigBouwlaagNaam("Wijzig naam bouwlaag");
                        break;
                    case RequestId.VerwijderBouwlaag: // Verwijder bouwlaag
                        VerwijderBouwlaag("Verwijder actieve bouwlaag");
                        break;
                    // Asks for a views refresh whatever VerwijderView does.
                    case RequestId.VerwijderView: // Verwijder view
                        VerwijderView("Verwijder actieve view");
                        bVernieuwViews = true;
                        break;
                    #region Nieuwe view
                    case RequestId.NieuwStandaard3D:    //Nieuwe 3D-view
                        NieuwStandaard3D();
                        break;
                    case RequestId.NieuwCameraStandpunt:    //Nieuwe camera-standpunt
                        NieuwCameraStandpunt();
                        break;
                    case RequestId.NieuwePlattegrond:    //Nieuwe plattegrond
                        NieuwePlattegrond();
                        break;
                    case RequestId.NieuwAreaPlan:    //Nieuwe area-plan
                        NieuwAreaPlan();
                        break;
                    case RequestId.NieuwPlafondPlan:    //Nieuwe plafond-plan
                        NieuwPlafondPlan();
                        break;
                    case RequestId.NieuwConstructiefPlan:    //Nieuwe constructief-plan
                        NieuwConstructiefPlan();
                        break;
                    case RequestId.PlaatsNieuwElevationView:    //Nieuwe gevel
                        PlaatsNieuwElevationView();
                        break;
                    case RequestId.PlaatsNieuwSectionView:    //Nieuwe doorsnede
                        PlaatsNieuwSectionView();
                        break;
                    case RequestId.PlaatsNieuwDetailView:    //Nieuwe detail
                        PlaatsNieuwCallOutView();
                        break;
                    #endregion
                    case RequestId.WijzigViewNaam:    //Wijzig naam view
                        WijzigViewNaam();
                        bVernieuwViews = true;
                        break;
                    #endregion

                    #region Projectinformatie
                    case RequestId.DialogProjectInformation:    //Aanpassen ProjectInformatie
                        ToonDialogProjectInformation();
                        bVernieuwProjectInfo = true;
                        break;
                    case RequestId.DialogBrowserOrganisationSheets:    //Aanpassen BrowserOrganisatie Sheets
                        ToonDialogBrowserOrganisationSheets();
                        break;
                    case RequestId.DialogPhases:    //Aanpassen Aktieve Phase
                        ToonDialogPhases();
                        break;
                    case RequestId.ToonTabel:    //Toon overige tabel
                        ToonTabel("Toon tabel");
                        break;
                    case RequestId.ToonDraftingView:    //Toon 2D tekening
                        ToonDraftingView("Toon 2D tekening");
                        break;
                    case RequestId.NieuweTabel:    //Nieuwe tabel
                        MaakNieuweTabel("Nieuwe tabel");
                        bVernieuwViews = true;
                        break;
                    case RequestId.VerwijderTabel:    //Verwijder tabel
                        VerwijderTabel("Verwijder tabel");
                        bVernieuwViews = true;
                        break;
                    // The flag is set before the call, so the views list is refreshed even if
                    // DupliceerTabel throws: the finally block still wakes the dock page with it.
                    case RequestId.DupliceerTabel:    //Dupliceer tabel
                        bVernieuwViews = true;
                        DupliceerTabel("Dupliceer tabel");
                        break;
                    case RequestId.NieuweLegenda:
                        MaakNieuweLegenda("Nieuwe legenda");
                        bVernieuwViews = true;
                        break;
                    case RequestId.NieuweKeyNoteLegenda:
                        MaakKeynoteLegenda("Nieuwe keynote legenda");
                        bVernieuwViews = true;
                        break;
                    case RequestId.NieuweMaterialTakeof:
                        MaakNieuweMaterialTakeof("Nieuwe material takeof");
                        bVernieuwViews = true;
                        break;
                    case RequestId.NieuweNoteBlocklist:
                        MaakNieuweNoteBlock("Nieuwe noteblock");
                        bVernieuwViews = true;
                        break;
                    case RequestId.NieuweViewlist:
                        MaakNieuweViewlist("Nieuwe viewlist");
                        bVernieuwViews = true;
                        break;
                    case RequestId.NieuweSheetlist:
                        MaakNieuweSheetlist("Nieuwe sheetlist");
                        bVernieuwViews = true;
                        break;
                    case RequestId.NieuweDraftingView:    //Nieuwe 2D tekening
                        MaakNieuweDraftingView("Nieuwe 2D tekening");
                        bVernieuwViews = true;
                        break;
                    #endregion

                    #region Afdrukbladen
                    case RequestId.NieuwAfdrukblad:
                        MaakNieuwAfdrukblad("Nieuw afdrukblad");
                        break;
                    case RequestId.ToonAfdrukblad:
                        ToonAfdrukblad("Toon afdrukblad");
                        break;
                    case RequestId.WijzigAfdrukbladNaam:
                        WijzigAfdrukbladNaam("Wijzig naam afdrukblad");
                        break;
                    case RequestId.VerwijderAfdrukblad:       //Verwijder afdrukblad
                        VerwijderAfdrukblad("Verwijder afdrukblad");
                        bVernieuwViews = true;
                        break;
                    case RequestId.UpdateAfdrukbladen:
                        UpdateAfdrukbladen("Afdrukbladen bijwerken");
                        break;
                    // CombineerPDFAfdrukken is kept on m_Sheets between requests, so each print
                    // case sets it before exporting. true merges the selected sheets; the two
                    // other print cases set it back to false so an earlier merge does not carry
                    // over.
                    case RequestId.PrintSamengevoegdAfdrukblad:              //Druk geselecteerde afdrukbladen af
                        m_Sheets.CombineerPDFAfdrukken = true;
                        AfdrukbladenExporteren("Print samengevoegd afdrukblad");
                        bVernieuwViews = true;
                        break;
                    case RequestId.PrintActiefAfdrukblad:              //Druk geselecteerde afdrukbladen af
                        m_Sheets.CombineerPDFAfdrukken = false;
                        AfdrukbladenExporteren("Druk afdrukblad af");
                        bVernieuwViews = true;
                        break;
                    case RequestId.PrintActieveView:              //Druk actieve view af
                        m_Sheets.CombineerPDFAfdrukken = false;
                        ViewsExporteren("Druk view af");
                        bVernieuwViews = true;
                        break;
                    // The first argument selects the duplication variant the case names describe:
                    // 0 plain, 1 with annotation, 2 as dependent.
                    case RequestId.DupliceerAfdrukblad:              //Dupliceer afdrukbladen
                        DupliceerAfdrukbladen(0, "Dupliceer afdrukblad");
                        bVernieuwViews = true;
                        break;
                    case RequestId.DupliceerAfdrukbladMetAnnotatie:              //Dupliceer afdrukbladen
                        DupliceerAfdrukbladen(1, "Dupliceer afdrukblad met annotatie");
                        bVernieuwViews = true;
                        break;
                    case RequestId.DupliceerAfdrukbladAlsAfhankelijk:              //Dupliceer afdrukbladen
                        DupliceerAfdrukbladen(2, "Dupliceer afdrukblad als afhankelijk");
                        bVernieuwViews = true;
                        break;
                    case RequestId.KopieerEnPlaatsViewOpAfdrukEnActiveerAfdruk: // Dupliceer en plaats Views op afdrukblad
                        KopieerEnPlaatsViewOpAfdrukEnActiveerAfdruk("Kopieer en plaats view op afdrukblad");
                        bVernieuwViews = true;
                        break;
                    case RequestId.KopieerEnPlaatsViewOpAfdruk: // Dupliceer en plaats Views op afdrukblad
                        KopieerEnPlaatsViewOpAfdruk("Kopieer en plaats view op afdrukblad");
                        bVernieuwViews = true;
                        break;
                    case RequestId.PlaatsViewOpAfdruk: // Plaats Views op afdrukblad
                        PlaatsViewOpAfdruk("Plaats view op afdrukblad");
                        bVernieuwViews = true;
                        break;
                    case RequestId.VervangViewVanAfdruk: // Vervang een View op afdrukblad
                        VervangViewOpAfdrukblad("Vervang view op afdrukblad");
                        bVernieuwViews = true;
                        break;
                    case RequestId.PlaatsViewOpAfdrukEnActiveerAfdruk: // Plaats Views op afdrukblad en activeer het afdrukblad
                        PlaatsViewOpAfdrukEnActiveerAfdruk("Plaats view op afdrukblad en activeer het afdrukblad");
                        bVernieuwViews = true;
                        break;
                    #endregion

                    #region Families
                    // Renaming or deleting a family sets bVernieuwFamilies so the dock page
                    // reloads its family list. Editing or placing a family does not.
                    case RequestId.WijzigFamilyNaam: //Wijzig naam van een family
                        WijzigFamilyNaam("Wijzig naam Family");
                        bVernieuwFamilies = true;
                        break;
                    case RequestId.WijzigFamily:    //Wijzig Family
                        WijzigFamily("Wijzig Family");
                        break;
                    case RequestId.VerwijderFamily:       //Verwijder Family
                        VerwijderFamily("Verwijder Family");
                        bVernieuwFamilies = true;
                        break;
                    case RequestId.PlaatsFamily:            //Plaatsen Family
                        PlaatsFamily("Plaats Family");
                        break;
                    case RequestId.WijzigLabelKopjes: //Wijzig labelkopjes
                        WijzigLabelKopjes("Wijzig label kopjes");
                        break;
                    case RequestId.WijzigMaatlijnKopjes: //Wijzig maatlijnkopjes
                        WijzigMaatlijnKopjes("Wijzig maatlijn kopjes");
                        break;
                    #endregion

                    #region Groups
                    case RequestId.WijzigGroup: //Wijzig group
                        WijzigGroup("Wijzig groep");
                        break;
                    case RequestId.PlaatsGroup:            //Plaatsen groep
                        PlaatsGroup("Plaats groep");
                        break;
                    #endregion

                    #region Diversen
                    // Does no work of its own. It only makes the dock page reload the project
                    // information.
                    case RequestId.ProjectInfoVerversen: // Refresh projectGegevens
                       bVernieuwProjectInfo = true;
                        break;
                    case RequestId.ZoekOpInBCB: // VerstuurZoekopdracht naar de BCB
                        VerstuurZoekopdrachtNaarBCB();
                        break;
                    // The argument false saves the settings without conversion, and true, in the
                    // NLRS case, saves them with NLRS conversion. Both refresh the views and the
                    // project information.
                    case RequestId.VastleggenProjectInstellingen: // Vastleggen projectinstellingen
                       VastleggenProjectInstellingen(false);
                        bVernieuwViews = true;
                        bVernieuwProjectInfo = true;
                        break;
                    case RequestId.NLRSConversie: // Vastleggen projectinstellingen met NLRS-conversie
                        VastleggenProjectInstellingen(true);
                        bVernieuwViews = true;
                        bVernieuwProjectInfo = true;
                        break;
                    case RequestId.UpgradeProjectFamilies: // Upgrade ProjectFamilies
                        UpgradeParametersProjectFamilies();
                        break;
                    // Refreshes both lists and reads the last duplicate again, so Update receives
                    // the current one.
                    case RequestId.Ververslijsten:
                        bVernieuwViews = true;
                        bVernieuwProjectInfo = true;
                        ditActieveView = DuplicateViewUtils.LastDuplicatedView;
                        break;
                    #endregion
                }
            }
            finally
            {
                // Runs for every non-series request: it updates the request with the current
                // document and the last duplicate before the clean-up and the follow-up checks.
                if (!bWerkblad)
                {
                    m_request.Update(ApplicationCommand.thisApp.uiDoc, ditActieveView);
                    // The clean-up runs only when a placeholder exists, the active view is not
                    // already the placeholder, and ShowView switches to it successfully. Because
                    // of that switch, the placeholder rather than a series view is active while
                    // the loop closes views. OpenViewsAtReeksStart is read without a null check
                    // here.
                    if (ReeksPlaceHolderView != null && ViewLijst != null
                        && ApplicationCommand.m_uiApp.ActiveUIDocument.ActiveView.Id != ReeksPlaceHolderView.Id
                        && ViewLijst.ShowView(ReeksPlaceHolderView, false) == Result.Succeeded)
                    {
                        // Sluit de views die tijdens de reeks zijn geopend
                        foreach (UIView openView in ApplicationCommand.m_uiApp.ActiveUIDocument.GetOpenUIViews())
                        {
                            // Linear search by ViewId. For example, with 3 views open at the start
                            // of the series and 5 open now, the 2 views without a matching id are
                            // closed.
                            bool bWasOpen = false;
                            foreach (UIView startView in OpenViewsAtReeksStart)
                            {
                                if (startView.ViewId == openView.ViewId)
                                {
                                    bWasOpen = true;
                                    break;
                                }
                            }
                            if (!bWasOpen)
                            {
                                openView.Close();
                            }
                        }
                    }
                    // Pull fills rqRequest and pdiSourceId. pdiSourceId is used only by the
                    // view-on-sheet follow-up, where it identifies the source sheet.
                    ElementId pdiSourceId = null;
                    m_request.Pull(ref rqRequest, ref pdiSourceId, ApplicationCommand.thisApp.uiDoc);
                    // This follow-up is handled within the same call instead of by another raise.
                    // Setting rqRequest back to None prevents the re-raise below and lets the dock
                    // page wake.
                    if (rqRequest == RequestId.DupliceerAfdrukbladAfhandeling)
                    {
                        DupliceerAfdrukbladAfhandeling("Dupliceer afdrukblad");
                        bVernieuwViews = true;
                        rqRequest = RequestId.None;
                        ReeksPlaceHolderView = null;
                    }
                    else if (rqRequest == RequestId.DupliceerViewOpAfdrukbladAfhandeling)
                    {
                        // Order matters here: ActieveView must hold the fresh duplicate, and
                        // SourceSheet the pulled sheet, before
                        // DupliceerViewOpAfdrukbladAfhandeling runs. DupliceerViewVoorAfdruk is
                        // cleared afterwards.
                        ActieveView = DuplicateViewUtils.LastDuplicatedView;
                        ActieveViewVoorAfdruk = ActieveView.getViewName();
                        SheetCommon.SourceSheet = ApplicationCommand.thisApp.uiDoc.Document.GetElement(pdiSourceId) as ViewSheet;
                        DupliceerViewOpAfdrukbladAfhandeling("Dupliceer view op afdrukblad");
                        bVernieuwViews = true;
                        rqRequest = RequestId.None;
                        ReeksPlaceHolderView = null;
                        DupliceerViewVoorAfdruk = false;
                    }

                    // Any other follow-up is deferred to a new Execute call by raising the event.
                    // The dock page is not woken in that case, so the refresh flags gathered in
                    // this call are lost.
                    if (rqRequest != RequestId.None && ExEvent != null)
                    {
                        ExEvent.Raise();
                    }
                }
                // Wakes the page only when no follow-up is pending. For series requests rqRequest
                // is still None, so those requests wake it too.
                if (ApplicationCommand.thisApp.dockPage != null && rqRequest == RequestId.None)
                {
                    ApplicationCommand.thisApp.dockPage.CancelAction = CancelAction;
                    ApplicationCommand.thisApp.dockPage.WakeUp(bVernieuwViews, bVernieuwProjectInfo, bVernieuwFamilies);
                    CancelAction = false;
                }
            }
        }

        /// <summary>
        /// Setting this enables the view clean-up in Execute. Both follow-up handlers set it back
        /// to null.
        /// </summary>
        public Autodesk.Revit.DB.View ReeksPlaceHolderView
        {
            get { return m_ReeksPlaceHolderView; }
            set { m_ReeksPlaceHolderView = value; }
        }

        /// <summary>
        /// The shared request object that Execute consumes with Take, updates with Update and reads
        /// with Pull.
        /// </summary>
        public Request Request
        {
            get { return m_request; }
        }

        /// <summary>
        /// Name that Revit uses for this handler, as required by IExternalEventHandler.
        /// </summary>
        public string GetName()
        {
            return "External Event Navigator";
        }

        /// <summary>
        /// Execute raises this event to run a pulled follow-up request in a later call.
        /// </summary>
        public ExternalEvent ExEvent
        {
            get { return m_ExEvent; }
            set { m_ExEvent = value; }
        }

        /// <summary>
        /// Every assignment passes the application to the views, schedules, sheets, families and
        /// kijkdoos helpers, links m_Sheets.Handler back to this instance, and links
        /// m_Kijkdoos.Views to m_Views.
        /// </summary>
        public UIApplication UiApplication
        {
            get { return m_uiApp; }
            set
            {
                // Checked before the assignment, so the settings are loaded only when m_uiApp was
                // still null. Setting null and then a value again loads them once more.
                bool bEersteKeer = m_uiApp == null;
                m_uiApp = value;
                m_Views.UiApplication = m_uiApp;
                m_Schedules.UiApplication = m_uiApp;
                m_Sheets.UiApplication = m_uiApp;
                m_Sheets.Handler = this;
                m_Families.UiApplication = m_uiApp;
                m_Kijkdoos.UiApplication = m_uiApp;
                m_Kijkdoos.Views = m_Views;
                ApplicationCommand.thisApp.UiApplication = m_uiApp;
                // When the value is null, the helpers receive null, but uiDoc and ApplicationDoc
                // keep their previous values.
                if (m_uiApp != null)
                {
                    ApplicationCommand.thisApp.uiDoc = m_uiApp.ActiveUIDocument;
                    ApplicationDoc = m_uiApp.ActiveUIDocument.Document;
                }
                // The result is not stored in RegistryInstellingenGelezen, so the first lazy
                // getter read after this point still runs its own full load.
                if (bEersteKeer)
                {
                    LeesSOLRADEXRegistry();
                }
            }
        }

        public Document ApplicationDoc
        {
            get { return m_appDoc; }
            set { m_appDoc = value; }
        }

        /// <summary>
        /// Loads all stored settings in one pass. Each Get call receives the current field value,
        /// and its result replaces that field. The method always returns true; the lazy getters
        /// store that result so the load runs only once.
        /// </summary>
        private bool LeesSOLRADEXRegistry()
        {
            m_VraagVoorNieuwAanmaak = SOLRADEXProjectUtils.GetToonViewAanmakenDialoog(m_VraagVoorNieuwAanmaak);
            m_SynchroniseerSchaalNLRSParameter = SOLRADEXProjectUtils.GetSynchroniseerSchaalNLRSParameter(m_SynchroniseerSchaalNLRSParameter);
            m_SynchroniseerSchaalNLRSParameterInclLegends = SOLRADEXProjectUtils.GetSynchroniseerSchaalNLRSParameterInclLegends(m_SynchroniseerSchaalNLRSParameterInclLegends);
            m_HeaderViewItemsOpAfdrukblad = SOLRADEXProjectUtils.GetHeaderViewItemOpAfdrukblad(m_HeaderViewItemsOpAfdrukblad);
            m_GebruikAutodeskRfaBCBObjecten = SOLRADEXProjectUtils.GetGebruikAutodeskRfaBCBObjecten(m_GebruikAutodeskRfaBCBObjecten);
            // Passes the loaded flag on to the converter, so imports follow it without reading the
            // property.
            RevitDBBImport.converteer.AutodeskRfaToestaan = m_GebruikAutodeskRfaBCBObjecten;
            m_LocatieAfdrukkenPDF = SOLRADEXProjectUtils.GetSubMapPDFLocatie(m_LocatieAfdrukkenPDF);
            m_BestandsnaamAfdrukkenPDF = SOLRADEXProjectUtils.GetBestandsnaamConfiguratiePDF(m_BestandsnaamAfdrukkenPDF);
            m_BestandsnaamAfdrukTekenFilter = SOLRADEXProjectUtils.GetBestandsnaamAfdrukTekenFilter(m_BestandsnaamAfdrukTekenFilter);
            m_LocatieAfdrukkenDWG = SOLRADEXProjectUtils.GetSubMapDWGLocatie(m_LocatieAfdrukkenDWG);
            m_BestandsnaamAfdrukkenDWG = SOLRADEXProjectUtils.GetBestandsnaamConfiguratieDWG(m_BestandsnaamAfdrukkenDWG);
            m_StationAutodeskDocsBim360 = SOLRADEXProjectUtils.GetAutodeskBim360CloudStation(m_StationAutodeskDocsBim360);
            return true;
        }

        /// <summary>
        /// Shared pattern for the persisted settings below: the first getter read of any of them
        /// loads them all, and a setter updates the field and persists it at once. Setters do not
        /// set the guard, so if a setter runs first, the next getter still reruns the full load and
        /// replaces the field with what the Get call returns.
        /// </summary>
        public bool VraagVoorNieuwAanmaak
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_VraagVoorNieuwAanmaak;
            }
            set
            {
                m_VraagVoorNieuwAanmaak = value;
                SOLRADEXProjectUtils.SetToonViewAanmakenDialoog(m_VraagVoorNieuwAanmaak);
            }
        }

        public bool SynchroniseerSchaalNLRSParameter
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_SynchroniseerSchaalNLRSParameter;
            }
            set
            {
                m_SynchroniseerSchaalNLRSParameter = value;
                SOLRADEXProjectUtils.SetSynchroniseerSchaalNLRSParameter(m_SynchroniseerSchaalNLRSParameter);
            }
        }

        public bool SynchroniseerSchaalNLRSParameterInclLegends
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_SynchroniseerSchaalNLRSParameterInclLegends;
            }
            set
            {
                m_SynchroniseerSchaalNLRSParameterInclLegends = value;
                SOLRADEXProjectUtils.SetSynchroniseerSchaalNLRSParameterInclLegends(m_SynchroniseerSchaalNLRSParameterInclLegends);
            }
        }

        public int HeaderViewItemsOpAfdrukblad
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_HeaderViewItemsOpAfdrukblad;
            }
            set
            {
                m_HeaderViewItemsOpAfdrukblad = value;
                SOLRADEXProjectUtils.SetHeaderViewItemOpAfdrukblad(m_HeaderViewItemsOpAfdrukblad);
            }
        }

        public bool GebruikAutodeskRfaBCBObjecten
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_GebruikAutodeskRfaBCBObjecten;
            }
            set
            {
                // Besides persisting the value, the setter passes it to the converter, as
                // LeesSOLRADEXRegistry does when loading.
                m_GebruikAutodeskRfaBCBObjecten = value;
                SOLRADEXProjectUtils.SetGebruikAutodeskRfaBCBObjecten(m_GebruikAutodeskRfaBCBObjecten);
                RevitDBBImport.converteer.AutodeskRfaToestaan = m_GebruikAutodeskRfaBCBObjecten;
            }
        }

        /// <summary>
        /// LeesSOLRADEXRegistry does not read this value. The getter returns whatever the field holds
        /// until the setter has been used.
        /// </summary>
        public double SymboolSchaalFactor
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_SymboolSchaalFactor;
            }
            set
            {
                // The setter persists the value and passes it to the converter, so the store, the
                // converter and the field all hold the same factor.
                m_SymboolSchaalFactor = value;
                SOLRADEXProjectUtils.SetSymboolSchaal(m_SymboolSchaalFactor);
                RevitDBBImport.converteer.SymboolSchaalFactor = m_SymboolSchaalFactor;
            }
        }

        public bool OpenLocatieNaAfdrukken
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                // Unlike the other getters, this one reads the stored value again on every access,
                // so a change made elsewhere in the store is returned the next time it is read.
                m_OpenLocatieNaAfdrukken = SOLRADEXProjectUtils.GetOpenLocatieNaAfdrukken(m_OpenLocatieNaAfdrukken);
                return m_OpenLocatieNaAfdrukken;
            }
            set
            {
                m_OpenLocatieNaAfdrukken = value;
                SOLRADEXProjectUtils.SetOpenLocatieNaAfdrukken(m_OpenLocatieNaAfdrukken);
            }
        }

        /// <summary>
        /// These print format and processing properties are plain in-memory values. This class
        /// neither loads nor persists them.
        /// </summary>
        public string AfdrukFormaatVoorViewAfdruk
        {
            get { return m_AfdrukFormaatVoorViewAfdruk; }
            set { m_AfdrukFormaatVoorViewAfdruk = value; }
        }

        public float AfdrukFormaatVoorViewBreedte
        {
            get { return m_AfdrukFormaatVoorViewBreedte; }
            set { m_AfdrukFormaatVoorViewBreedte = value; }
        }

        public float AfdrukFormaatVoorViewHoogte
        {
            get { return m_AfdrukFormaatVoorViewHoogte; }
            set { m_AfdrukFormaatVoorViewHoogte = value; }
        }

        public bool GebruikVectorProcessing
        {
            get { return m_GebruikVectorProcessing; }
            set { m_GebruikVectorProcessing = value; }
        }

        public int RasterProcessingKwaliteit
        {
            get { return m_RasterProcessingKwaliteit; }
            set { m_RasterProcessingKwaliteit = value; }
        }

        public string ExportSetupName
        {
            get { return m_ExportSetupName; }
            set { m_ExportSetupName = value; }
        }

        /// <summary>
        /// The PDF and DWG location and file name settings follow the same pattern: loaded together
        /// on the first read, persisted on each set.
        /// </summary>
        public string LocatieAfdrukkenPDF
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_LocatieAfdrukkenPDF;
            }
            set
            {
                m_LocatieAfdrukkenPDF = value;
                SOLRADEXProjectUtils.SetSubMapPDFLocatie(m_LocatieAfdrukkenPDF);
            }
        }

        public string BestandsnaamAfdrukkenPDF
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_BestandsnaamAfdrukkenPDF;
            }
            set
            {
                m_BestandsnaamAfdrukkenPDF = value;
                SOLRADEXProjectUtils.SetBestandsnaamConfiguratiePDF(m_BestandsnaamAfdrukkenPDF);
            }
        }

        public string BestandsnaamAfdrukTekenFilter
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_BestandsnaamAfdrukTekenFilter;
            }
            set
            {
                m_BestandsnaamAfdrukTekenFilter = value;
                SOLRADEXProjectUtils.SetBestandsnaamAfdrukTekenFilter(m_BestandsnaamAfdrukTekenFilter);
            }
        }

        public string LocatieAfdrukkenDWG
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_LocatieAfdrukkenDWG;
            }
            set
            {
                m_LocatieAfdrukkenDWG = value;
                SOLRADEXProjectUtils.SetSubMapDWGLocatie(m_LocatieAfdrukkenDWG);
            }
        }

        public string BestandsnaamAfdrukkenDWG
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_BestandsnaamAfdrukkenDWG;
            }
            set
            {
                m_BestandsnaamAfdrukkenDWG = value;
                SOLRADEXProjectUtils.SetBestandsnaamConfiguratieDWG(m_BestandsnaamAfdrukkenDWG);
            }
        }

        public string StationAutodeskDocsBim360
        {
            get
            {
                if (!RegistryInstellingenGelezen)
                    RegistryInstellingenGelezen = LeesSOLRADEXRegistry();
                return m_StationAutodeskDocsBim360;
            }
            set
            {
                m_StationAutodeskDocsBim360 = value;
                SOLRADEXProjectUtils.SetAutodeskBim360CloudStation(m_StationAutodeskDocsBim360);
            }
        }

        public bool ConvertNLRS
        {
            get { return m_ConvertNLRS; }
            set { m_ConvertNLRS = value; }
        }

        /// <summary>
        /// Execute reads this value and resets it when it wakes the dock page.
        /// </summary>
        public bool CancelAction
        {
            get { return m_CancelAction; }
            set { m_CancelAction = value; }
        }

        /// <summary>
        /// Replacing the helper does not give it the application. That happens only when
        /// UiApplication is assigned again.
        /// </summary>
        public ViewCommon ViewLijst
        {
            get { return m_Views; }
            set { m_Views = value; }
        }

        public SheetCommon SheetLijst
        {
            get { return m_Sheets; }
            set
            {
                // Links the new sheet helper back to this handler. A null value throws a
                // NullReferenceException on the next line.
                m_Sheets = value;
                m_Sheets.Handler = this;
            }
        }

        public FamilyCommon FamiliesLijst
        {
            get { return m_Families; }
            set { m_Families = value; }
        }

        public SchedulesCommon ScheduleLijst
        {
            get { return m_Schedules; }
            set { m_Schedules = value; }
        }

        /// <summary>
        /// Before counting, this writes the document, phase, werkblad mode and level index into
        /// ViewLijst, and those values stay set after the call. Returns 0 when ViewLijst or
        /// ApplicationDoc is null.
        /// </summary>
        public int ViewCount
        {
            get
            {
                int aantal = 0;
                if (ViewLijst != null && ApplicationDoc != null)
                {
                    ViewLijst.doc = ApplicationDoc;
                    ViewLijst.ActievePhase = ActieveFase;
                    ViewLijst.Werkblad = WerkbladMode;
                    ViewLijst.BouwlaagIndex = ActieveBouwlaagIndx;
                    // Elevation, Section, Detail and ThreeD each have their own count. Any other
                    // view type falls through to NumPlans.
                    if (ActieveViewType == ViewCommon.ViewTypes.Elevation)
                        aantal = ViewLijst.NumElevations;
                    else if (ActieveViewType == ViewCommon.ViewTypes.Section)
                        aantal = ViewLijst.NumSections;
                    else if (ActieveViewType == ViewCommon.ViewTypes.Detail)
                        aantal = ViewLijst.NumDetails;
                    else if (ActieveViewType == ViewCommon.ViewTypes.ThreeD)
                        aantal = ViewLijst.NumThreeDs;
                    else
                        aantal = ViewLijst.NumPlans;
                }
                return aantal;
            }
        }

        /// <summary>
        /// Selects which count ViewCount returns.
        /// </summary>
        public ViewCommon.ViewTypes ActieveViewType
        {
            get { return m_ActieveViewType; }
            set { m_ActieveViewType = value; }
        }
    }
}
