/*
 * Runs the frame tools' requests: Execute takes one request id, from data.Request or else
 * ZenneZo.Utils.Request, and dispatches it. A series conversion scans the curtain walls of the
 * view's phase, has Materialiseer write XML per wall and groups walls with equal geometry into
 * static XMLenWalls records. Each later Execute converts one record, queues the next and raises
 * the event again, until a finishing request deletes the temporary XML files and closes the
 * progress dialog. Other members pick curtain walls and panels, find the host curtain wall of a
 * mullion, panel or grid line, and resize frames by moving grid lines and wall ends.
 */
#region Namespaces
using System;
using LanlaVo.Navigator.UI;
using LanlaVo.Navigator;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;
using ZenneZo;
using DhRevitCommonUI;
using Autodesk.Revit.DB;
using TelroRixUI;
using TelroRix;
using LorsaLin;
using System.Linq;
using DhDocument;
using System.Collections.Generic;
using RevitDBBImport;
#endregion

namespace LanlaVo.Kozijnen
{
    /// <summary>
    /// Needs data to be assigned before Revit first calls Execute, because Execute reads
    /// data.Request before anything else; most selection helpers below also need UiApplication,
    /// which only Execute sets.
    /// </summary>
    public class RequestHandler : IExternalEventHandler
    {

        /// <summary>
        /// Set at the start of every Execute that gets a valid application;
        /// selecteerEenCurtainWallVlak, checkForPreselection, plaatsVulling and the resize methods
        /// read the active document through it, so they need at least one Execute to have run
        /// first.
        /// </summary>
        public UIApplication UiApplication;
        /// <summary>
        /// Holds the request queue plus the user's choices the actions read: wall type wt, frame
        /// width, height and sill height, turn direction, door model and the suskast text.
        /// </summary>
        public UI.kozijnData data;
        #region Properties
        /// <summary>
        /// Backing field of ExEvent; Execute does not read it, since re-raising goes through
        /// ZenneZo.Utils.Request.
        /// </summary>
        private ExternalEvent m_ExEvent;
        /// <summary>
        /// Static, so every handler instance and every Execute call sees the same list; the state
        /// of a series lives here between events. ConverteerNaarBCBKozijnen replaces it with a new
        /// list on each scan, dropping the records of an earlier series.
        /// </summary>
        public static List<XMLenWalls> XMLWalls = new List<XMLenWalls>();

        /// <summary>
        /// One record per distinct frame geometry found by the scan: the generated XML, the walls
        /// that share it, the templates to use and whether the series has converted it yet.
        /// </summary>
        public class XMLenWalls
        {
            #region Declarations

            /// <summary>
            /// Set to the scan counter i when the record is created, so it matches the number in
            /// MerkCode: the record with MerkCode K2 has Id 2.
            /// </summary>
            private int m_Id;

            public int Id
            {
                get { return m_Id; }
                set { m_Id = value; }
            }
            /// <summary>
            /// False until the record is converted successfully; the series loops take the first
            /// record with this still false as the next one to queue.
            /// </summary>
            private bool m_Behandeld;

            public bool Behandeld
            {
                get { return m_Behandeld; }
                set { m_Behandeld = value; }
            }

            /// <summary>
            /// Filled from Materialiseer.merkcode during the scan, "K" plus the counter; the series
            /// case shows it in the progress text.
            /// </summary>
            private string m_MerkCode = string.Empty;
            public string MerkCode
            {
                get { return m_MerkCode; }
                set { m_MerkCode = value; }
            }
            /// <summary>
            /// Template name used for the conversion; when it is empty
            /// ConverteerNaarBCBKozijnVanReeks falls back to the same "Alleen opening" text.
            /// </summary>
            private string m_Sjabloon = "Alleen opening";
            public string Sjabloon
            {
                get { return m_Sjabloon; }
                set { m_Sjabloon = value; }
            }
            /// <summary>
            /// Only set when the wall does not sit in another element: Sjabloon then becomes "Vrij
            /// plaatsbaar" and this field holds the template chosen from Materialiseer.Function,
            /// passed on as GebruikSjabloonBU.
            /// </summary>
            private string m_Sjabloon2 = string.Empty;
            public string Sjabloon2
            {
                get { return m_Sjabloon2; }
                set { m_Sjabloon2 = value; }
            }

            /// <summary>
            /// Full text of the file at XMLPath, read once during the scan; when it is non-empty
            /// the conversion works from this string instead of the file.
            /// </summary>
            private string m_XML = string.Empty;
            public string XML
            {
                get { return m_XML; }
                set { m_XML = value; }
            }

            /// <summary>
            /// The &lt;Geometrie&gt; ... &lt;/Geometrie&gt; part of XML only; the scan compares it,
            /// ignoring case, against earlier records so that walls of equal shape end up in one
            /// record.
            /// </summary>
            private string m_XMLGeometrie = string.Empty;
            public string XMLGeometrie
            {
                get { return m_XMLGeometrie; }
                set { m_XMLGeometrie = value; }
            }

            /// <summary>
            /// Walls converted from this record. The first id is the wall the record was made for;
            /// ids of later walls with the same geometry are appended.
            /// ConverteerNaarBCBKozijnVanReeks skips ids whose element no longer exists.
            /// </summary>
            private List<ElementId> m_WallIds = new List<ElementId>();
            public List<ElementId> WallIds
            {
                get { return m_WallIds; }
                set { m_WallIds = value; }
            }

            /// <summary>
            /// Temporary file written by Materialiseer; it is listed in XMLBestanden and deleted by
            /// VerwijderAlleXMLBestanden when the series ends or a new scan starts.
            /// </summary>
            private string m_XMLPath = string.Empty;
            public string XMLPath
            {
                get { return m_XMLPath; }
                set { m_XMLPath = value; }
            }
            #endregion
        }
        /// <summary>
        /// Static list of temporary XML files behind the current records; only files that produced
        /// a new record are added, duplicate files are deleted during the scan itself.
        /// </summary>
        public static List<string> XMLBestanden = new List<string>();


        /// <summary>
        /// Record the series is working on. The finally block of Execute fills it from the object
        /// pulled off data.Request, and the next ConverteerNaarBCBKozijnUitReeks call converts it;
        /// while it is null that case does nothing and the chain of events stops.
        /// </summary>
        public XMLenWalls ReeksRequestResult
        {
            get { return m_ReeksRequestResult; }
            set { m_ReeksRequestResult = value; }
        }
        private XMLenWalls m_ReeksRequestResult = null;

        /// <summary>
        /// Revit calls this when the external event is raised. One request is handled per call; for
        /// the series requests the action queues the follow-up request in both queues and sets
        /// bRaisedByToken, and the finally block then pulls it and raises the event again, so a
        /// series runs as a scan call, one call per record and a finishing call.
        /// </summary>
        public void Execute(UIApplication uiapp)
        {
            // An invalid application returns before any request is taken, so a queued request
            // stays queued.
            if (uiapp == null || !uiapp.IsValidObject)
            {
                return;
            }

            UiApplication = uiapp;

            UIDocument uidoc = uiapp.ActiveUIDocument;

            // Set only by the series cases; it is the sole trigger for the pull-and-raise work in
            // the finally block.
            bool bRaisedByToken = false;

            ZenneZo.CommonRequestId request = ZenneZo.CommonRequestId.None;

            // The handler's own queue wins; the shared ZenneZo.Utils.Request queue is only read
            // when the first one yields None.
            request = data.Request.Take();
            if (request == ZenneZo.CommonRequestId.None)
            {
                request = ZenneZo.Utils.Request.Take();
            }

            // Carries the infill family name for the KozijnVul cases and receives the exception
            // message in the catch.
            string actionName = string.Empty;
            try
            {
                switch (request)
                {
                    case ZenneZo.CommonRequestId.MaakBCBKozijn:
                        {
                            // Single-frame conversion; it leaves bRaisedByToken false, so nothing
                            // is re-raised afterwards.
                            MaakBCBKozijn(uiapp);
                            break;
                        }
                    case ZenneZo.CommonRequestId.ConverteerNaarBCBKozijnen:
                        {
                            // Both queues are emptied before the scan so that an id left from an
                            // earlier run cannot be pulled by the finally block as if it belonged
                            // to this series.
                            data.Request.Clear();
                            ZenneZo.Utils.Request.Clear();

                            // A fresh list for each series run.
                            ZenneZo.Utils.VervangenElementen = new List<ZenneZo.Utils.VervangenElement>();

                            bool bRequestStarted = false;
                            // Only a successful scan starts the series; any other result falls
                            // through to the finishing request below.
                            if (ConverteerNaarBCBKozijnen(uiapp) == Result.Succeeded)
                            {
                                if (XMLWalls != null && XMLWalls.Count > 0)
                                {
                                    // Progress starts from zero for each series. After a fresh
                                    // scan no record is handled yet, so VoortgangTotaal becomes
                                    // the number of records, for example 3 for walls of three
                                    // distinct shapes.
                                    ReeksRequestResult = null;
                                    VoortgangTotaal = 0;
                                    VoortgangIndex = 0;
                                    foreach (var XMLWRec in XMLWalls)
                                    {
                                        if (!XMLWRec.Behandeld)
                                        {
                                            VoortgangTotaal += 1;

                                        }
                                    }
                                    // The dialog is created here if it does not exist yet; the
                                    // Voortgang getter would also create it on first read.
                                    if (VoortgangTotaal > 0 && Voortgang == null)
                                    {
                                        Voortgang = CreateVoortgangDialoog();
                                    }
                                    // Only the first unhandled record is pushed (break); each
                                    // later record is pushed by the UitReeks case after the
                                    // previous one is converted. The same entry goes into both
                                    // queues, because the finally block pulls from data.Request
                                    // while raising through ZenneZo.Utils.Request.
                                    foreach (var XMLWRec in XMLWalls)
                                    {
                                        if (!XMLWRec.Behandeld)
                                        {
                                            object obj = XMLWRec as object;
                                            if (obj != null)
                                            {
                                                data.Request.Push(ZenneZo.CommonRequestId.ConverteerNaarBCBKozijnUitReeks, obj);

                                                ZenneZo.Utils.Request.Push(ZenneZo.CommonRequestId.ConverteerNaarBCBKozijnUitReeks, obj);

                                                bRequestStarted = true;
                                                break; // volgende tijdens ProcessReeksStarted
                                            }
                                        }
                                    }

                                }
                            }
                            // Reached when the scan failed, found no records or left nothing
                            // unhandled; the finishing request is queued anyway so the temporary
                            // files and the dialog are still cleaned up.
                            if (!bRequestStarted)
                            {
                                data.Request.Push(ZenneZo.CommonRequestId.NaarBCBKozijnUitReeksAfronden, null);

                                ZenneZo.Utils.Request.Push(ZenneZo.CommonRequestId.NaarBCBKozijnUitReeksAfronden, null);

                            }
                            // Set in every outcome of this case, so the finally block always pulls
                            // and raises after a scan.
                            bRaisedByToken = true;

                        }
                        break;
                    case ZenneZo.CommonRequestId.ConverteerNaarBCBKozijnUitReeks:
                        {
                            // Works only when the previous finally block left a current record;
                            // with none, bRaisedByToken stays false and no further event is
                            // raised.
                            if (ReeksRequestResult != null)
                            {
                                bool bRequestStarted = false;


                                // When the current record is already handled, the next queued
                                // record is pulled directly, first from data.Request and then from
                                // ZenneZo.Utils.Request if the first gives no record with this
                                // request id.
                                if (ReeksRequestResult == null ||
                                    ReeksRequestResult.Behandeld)
                                {
                                    ZenneZo.CommonRequestId volgendeId;
                                    object volgendeRecord;

                                    data.Request.Pull(out volgendeId, out volgendeRecord);
                                    if (volgendeId != ZenneZo.CommonRequestId.ConverteerNaarBCBKozijnUitReeks ||
                                        volgendeRecord == null)
                                    {

                                        ZenneZo.Utils.Request.Pull(out volgendeId, out volgendeRecord);
                                    }

                                    if (volgendeId == ZenneZo.CommonRequestId.ConverteerNaarBCBKozijnUitReeks &&
                                        volgendeRecord != null)
                                    {
                                        ReeksRequestResult = volgendeRecord as XMLenWalls;
                                    }
                                }

                                // Stays true without a dialog; with one it takes the dialog's
                                // continue flag.
                                bool moetVerdergaan = true;
                                if (Voortgang != null)
                                {
                                    // Example: with VoortgangTotaal 3 and VoortgangIndex 0 the
                                    // text reads "Kozijn 1 van 3", the index then becomes 1, and
                                    // ZetVoortgang shows progress 1 of 3 for the first record.
                                    AantalTekst = "Kozijn " + (VoortgangIndex + 1).ToString() + " van " + VoortgangTotaal.ToString();
                                    ToelichtingTekst = "Aanmaken en plaatsen kozijn merk " + ReeksRequestResult.MerkCode;
                                    VoortgangIndex++;
                                    Voortgang.TopMost = true;
                                    Voortgang.Show();

                                    // Empty texts make ZetVoortgang fall back to AantalTekst and
                                    // ToelichtingTekst set just above; the returned value is false
                                    // once the user has asked the dialog to stop.
                                    moetVerdergaan = ZetVoortgang(Voortgang, VoortgangTotaal, VoortgangIndex, "", "");
                                }

                                // The && skips the conversion when the user stopped. A stop or a
                                // failed conversion leaves bRequestStarted false, so the finishing
                                // request is queued and the rest of the series is not attempted.
                                if (moetVerdergaan && ConverteerNaarBCBKozijnVanReeks(uiapp, ReeksRequestResult) == Result.Succeeded)
                                {
                                    ReeksRequestResult.Behandeld = true;

                                    // Redraws the view so the frame placed in this call is visible
                                    // before the next event runs.
                                    uidoc.RefreshActiveView();

                                    // Queues the first record still unhandled; the current one was
                                    // just marked, so the list is walked from the start each time
                                    // and handled records are passed over.
                                    foreach (var XMLWRec in XMLWalls)
                                    {
                                        if (!XMLWRec.Behandeld)
                                        {
                                            object obj = XMLWRec as object;
                                            if (obj != null)
                                            {
                                                data.Request.Push(ZenneZo.CommonRequestId.ConverteerNaarBCBKozijnUitReeks, obj);
                                                ZenneZo.Utils.Request.Push(ZenneZo.CommonRequestId.ConverteerNaarBCBKozijnUitReeks, obj);

                                                bRequestStarted = true;
                                                break; // volgende tijdens ProcessReeksStarted
                                            }
                                        }
                                    }

                                }
                                // No next record: queue the finishing request. Both branches set
                                // bRaisedByToken, so the finally block continues the chain either
                                // way.
                                if (!bRequestStarted)
                                {
                                    data.Request.Push(ZenneZo.CommonRequestId.NaarBCBKozijnUitReeksAfronden, null);

                                    ZenneZo.Utils.Request.Push(ZenneZo.CommonRequestId.NaarBCBKozijnUitReeksAfronden, null);

                                    bRaisedByToken = true;
                                }
                                else
                                {
                                    // The next record is queued; with the flag set the finally
                                    // block raises the event again.
                                    bRaisedByToken = true;
                                }
                            }
                        }
                        break;
                    case ZenneZo.CommonRequestId.NaarBCBKozijnUitReeksAfronden:
                        {
                            // Deletes the temporary XML files of this series and empties
                            // XMLBestanden; the XMLWalls records themselves stay until the next
                            // scan replaces them.
                            VerwijderAlleXMLBestanden();

                            // Queues are cleared so nothing from the series is pulled again after
                            // finishing.
                            data.Request.Clear();

                            ZenneZo.Utils.Request.Clear();

                            // The dialog is closed, disposed and the field set to null; a later
                            // series gets a new dialog through CreateVoortgangDialoog.
                            if (Voortgang != null)
                            {
                                Voortgang.Close();
                                Voortgang.Dispose();
                                Voortgang = null;
                            }

                            // One regenerate in its own transaction after all records, so the
                            // model is updated once at the end of the series rather than per
                            // record.
                            Transaction transaction = new Transaction(uidoc.Document, "SOLRADEX: Regenereren");

                            transaction.Start();

                            uidoc.Document.Regenerate();


                            transaction.Commit();


                            // Still set, so the finally block runs its pull and end-of-array check
                            // after the queues were cleared.
                            bRaisedByToken = true;
                        }
                        break;
                    case ZenneZo.CommonRequestId.KozijnSelectVulling:
                        {
                            SelecteerVulling();
                        }
                        break;
                    case ZenneZo.CommonRequestId.SelectKozijn:
                        {
                            SelecteerKozijn();
                        }
                        break;
                    case ZenneZo.CommonRequestId.ZoekKozijn:
                        {
                            ZoekKozijn();
                        }
                        break;
                    case ZenneZo.CommonRequestId.KozijnVulVast:
                        {
                            // A non-empty suskast text appends " Suskast" to the family name; the
                            // panel and rabat cases below follow the same rule.
                            string suskast = data.suskast;
                            actionName = "BCB_Glas";
                            if (!string.IsNullOrEmpty(suskast))
                            {
                                actionName += " Suskast";
                            }
                            plaatsVulling(actionName);
                        }
                        break;
                    case ZenneZo.CommonRequestId.KozijnVulPaneel:
                        {
                            actionName = "BCB_Paneel";
                            if (!string.IsNullOrEmpty(data.suskast))
                            {
                                actionName += " Suskast";
                            }
                            plaatsVulling(actionName);
                        }
                        break;
                    case ZenneZo.CommonRequestId.KozijnVulRabat:
                        {
                            actionName = "BCB_Rabatdeel Horizontaal";
                            if (!string.IsNullOrEmpty(data.suskast))
                            {
                                actionName += " Suskast";
                            }
                            plaatsVulling(actionName);
                        }
                        break;
                    case ZenneZo.CommonRequestId.KozijnVulRaam:
                        {
                            // The family name follows data.mDraaiRichting; an unlisted direction
                            // falls back to the same name as BiLinks.
                            switch (data.mDraaiRichting)
                            {
                                case kozijnDraaiID.BiLinks:
                                    actionName = "BCB_Raam Binnen Links";
                                    break;
                                case kozijnDraaiID.BiRechts:
                                    actionName = "BCB_Raam Binnen Rechts";
                                    break;
                                case kozijnDraaiID.BiKiepLinks:
                                    actionName = "BCB_Draaikiepraam Binnen Links";
                                    break;
                                case kozijnDraaiID.BiKiepRechts:
                                    actionName = "BCB_Draaikiepraam Binnen Rechts";
                                    break;
                                case kozijnDraaiID.BiVal:
                                    actionName = "BCB_Valraam Binnen";
                                    break;
                                case kozijnDraaiID.BiDubbel:
                                    actionName = "BCB_Stolpraam Binnen";
                                    break;
                                case kozijnDraaiID.BuLinks:
                                    actionName = "BCB_Raam Buiten Links";
                                    break;
                                case kozijnDraaiID.BuRechts:
                                    actionName = "BCB_Raam Buiten Rechts";
                                    break;
                                case kozijnDraaiID.BuUitzet:
                                    actionName = "BCB_Uitzetraam Buiten";
                                    break;
                                case kozijnDraaiID.BuDubbel:
                                    actionName = "BCB_Stolpraam Buiten";
                                    break;
                                default:
                                    actionName = "BCB_Raam Binnen Links";
                                    break;
                            }

                            plaatsVulling(actionName);
                        }
                        break;
                    case ZenneZo.CommonRequestId.KozijnVulDeur:
                        {
                            string str = String.Empty;
                            // Door model and turn direction are combined into one family name.
                            // Example: "Deur3" gives "Twee", and with BuRechts the name ends in
                            // "Deur Twee Buiten Rechts". An unknown model uses "Dicht".
                            switch (data.mDeurModel)
                            {
                                case "Deur1":
                                    str = "Dicht";
                                    break;
                                case "Deur2":
                                    str = "Groot";
                                    break;
                                case "Deur3":
                                    str = "Twee";
                                    break;
                                case "Deur4":
                                    str = "Rond";
                                    break;
                                case "Deur5":
                                    str = "Keuken";
                                    break;
                                default:
                                    str = "Dicht";
                                    break;
                            }
                            switch (data.mDraaiRichting)
                            {
                                case kozijnDraaiID.BiLinks:
                                    actionName = "BCB_Deur " + str + " Binnen Links";
                                    break;
                                case kozijnDraaiID.BiRechts:
                                    actionName = "BCB_Deur " + str + " Binnen Rechts";
                                    break;
                                case kozijnDraaiID.BiKiepLinks:
                                    actionName = "BCB_Deur " + str + " KiepLinks";
                                    break;
                                case kozijnDraaiID.BiKiepRechts:
                                    actionName = "BCB_Deur " + str + " KiepRechts";
                                    break;
                                case kozijnDraaiID.BuLinks:
                                    actionName = "BCB_Deur " + str + " Buiten Links";
                                    break;
                                case kozijnDraaiID.BuRechts:
                                    actionName = "BCB_Deur " + str + " Buiten Rechts";
                                    break;
                                case kozijnDraaiID.BiDubbel:
                                    // The two double directions use the double-door family name,
                                    // which has no left or right part.
                                    actionName = "BCB_Dubbeledeur " + str + " Binnen";
                                    break;
                                case kozijnDraaiID.BuDubbel:
                                    actionName = "BCB_Dubbeledeur " + str + " Buiten";
                                    break;
                            }
                            plaatsVulling(actionName);
                        }
                        break;
                    case ZenneZo.CommonRequestId.OverzichtBlad:
                        {
                            MaakKozijnenBlad(uiapp);
                        }
                        break;
                    case ZenneZo.CommonRequestId.AutofillUit:
                        {
                            // PostCommand only queues the Revit command; it runs after this
                            // handler has returned.
                            uiapp.PostCommand(RevitCommandId.LookupPostableCommandId(PostableCommand.ExportLayout));
                        }
                        break;
                    case ZenneZo.CommonRequestId.StijlDoorgaand:
                        {
                            System.Windows.MessageBox.Show("Request StijlDoorgaand");
                        }
                        break;
                    case ZenneZo.CommonRequestId.StijlSegment:
                        {
                            System.Windows.MessageBox.Show("Request StijlSegment");
                        }
                        break;
                    case ZenneZo.CommonRequestId.PlaatsKozijn:
                        {
                            // Places a new curtain wall from data at a picked point;
                            // plaatsCurtainWall does the work.
                            plaatsCurtainWall(uidoc, data);
                        }
                        break;
                    case ZenneZo.CommonRequestId.PlaatsSjabloon:
                        {
                            // Places a stored template chosen in a dialog; plaatsSjabloon does the
                            // work.
                            plaatsSjabloon(uidoc, data);

                        }
                        break;
                    case ZenneZo.CommonRequestId.StijlWissen:
                        {
                            System.Windows.MessageBox.Show("Request StijlWissen");
                        }
                        break;
                    case ZenneZo.CommonRequestId.KozijnStijl:
                        {
                            // These three cases change every wall in the current selection using
                            // the values in data; elements that are not walls are skipped.
                            wijzigWandStijl(uidoc, data);
                        }
                        break;
                    case ZenneZo.CommonRequestId.KozijnBreedte:
                        {
                            wijzigKozijnBreedte(uidoc, data);
                        }
                        break;
                    case ZenneZo.CommonRequestId.KozijnHoogte:
                        {
                            wijzigKozijnHoogte(uidoc, data);
                        }
                        break;
                    default:

                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception, a cancelled pick included, lands here; the message is only stored
                // in actionName, nothing is shown, and the finally block still runs.
                actionName = ex.Message;
            }
            finally
            {
                // Continues a series: stores the current record back into both queues with Update,
                // pulls the next entry from data.Request, and raises the event again when an id
                // came back.
                if (bRaisedByToken)
                {
                    // Update receives ReeksRequestResult as it is after this call, including its
                    // Behandeld flag.
                    data.Request.Update(ReeksRequestResult as object);
                    ZenneZo.Utils.Request.Update(ReeksRequestResult as object);

                    object obj = null;

                    data.Request.Pull(out request, out obj);
                    // Only an XMLenWalls object replaces the current record; a null or other
                    // object leaves the current record in place.
                    XMLenWalls x = obj as XMLenWalls;
                    if (x != null)
                    {
                        ReeksRequestResult = x;
                    }

                    ExternalEvent exEvent = null;
                    if (request != ZenneZo.CommonRequestId.None)
                    {
                        // Raises the event again so the queued request is handled in the next
                        // Execute call.
                        ZenneZo.Utils.Request.Raise();
                    }
                    else if (ZenneZo.Utils.Request.PullEndOfArrayRequest(out exEvent) != ZenneZo.CommonRequestId.None &&
                        exEvent != null)
                    {
                        // With nothing queued in data.Request, a request handed back by
                        // PullEndOfArrayRequest together with its own ExternalEvent is installed
                        // on the shared request, its entry pulled, and that event raised, so the
                        // other pending request runs next.
                        ZenneZo.Utils.Request.ExEvent = exEvent;
                        ZenneZo.Utils.Request.Pull(out request, out obj);
                        ZenneZo.Utils.Request.Raise();
                    }
                }
            }

            return;

        }

        /// <summary>
        /// Stored for callers; Execute neither reads nor raises it.
        /// </summary>
        public ExternalEvent ExEvent
        {
            get { return m_ExEvent; }
            set { m_ExEvent = value; }
        }

        /// <summary>
        /// Name Revit reports for this external event handler.
        /// </summary>
        public string GetName()
        {
            return "External Event Kozijnen";
        }

        #endregion // Properties

        /// <summary>
        /// plaatsSjabloon.
        /// Wordt aangeroepen door Datatransformatie iets anders dan Wizard.
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="data"></param>
        private void plaatsSjabloon(UIDocument uidoc, UI.kozijnData data)
        {
            // The user picks a template in the search dialog; any result other than OK ends the
            // method before anything is placed.
            FormZoekKozijnVormen kdialog = new FormZoekKozijnVormen();
            if (kdialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            DhKozijnSjabloon kozijnSjabloon = kdialog.Sjabloon;
            string sjabloonNaam = kozijnSjabloon.Naam;
            string sjabloonData = kozijnSjabloon.XmlData;

            string map = string.Empty;

            // The folder holding the template XML depends on which library the template came from;
            // the file name is the template name plus ".xml".
            switch (kozijnSjabloon.bibliotheek)
            {
                case DhKozijnSjabloon.BibliotheekOorsprong.kBCBBibliotheek:
                    DhKozijnConfiguratie config = null;
                    DhKozijnSessie sessie = null;
                    // Without an active session config stays null and the default subfolder below
                    // is used.
                    if (DhKozijnSessieFactory.isKozijnSessieActief)
                    {
                        sessie = DhKozijnSessieFactory.Huidig();
                        config = DhKozijnConfiguratie.ConfigBestand(sessie.ActieveFabrikant);
                    }
                    // The manufacturer's template folder is taken relative to the wizards path at
                    // the NivoType.DigiHuis level.
                    if (config != null && !string.IsNullOrEmpty(config.GeefSjabloonFolder()))
                    {
                        // xml sjablonen op work
                        map = System.IO.Path.Combine(LorsaLin.DhConfiguratie.GeefWizardsPad(LorsaLin.DhConfiguratie.NivoType.DigiHuis), config.GeefSjabloonFolder());
                        //naar folder fabrikant substructuur
                        string tempmap = System.IO.Path.Combine(map, sessie.ActieveSerie.Naam);
                        // A subfolder named after the active series wins, then one named after its
                        // id; if neither exists map stays the manufacturer's folder.
                        if (DhBestandsSysteem.DirectoryBestaat(tempmap))
                        {
                            map = tempmap;
                        }
                        else
                        {
                            //naar folder leverancier
                            tempmap = System.IO.Path.Combine(map, sessie.ActieveSerie.Id.ToString());
                            if (DhBestandsSysteem.DirectoryBestaat(tempmap))
                            {
                                map = tempmap;
                            }
                        }

                    }
                    // Fallback when there is no session, no config or no template folder
                    // configured.
                    if (string.IsNullOrEmpty(map))
                    {
                        map = System.IO.Path.Combine(LorsaLin.DhConfiguratie.GeefWizardsPad(LorsaLin.DhConfiguratie.NivoType.DigiHuis),
                            DhKozijnSjabloon.KozijnSjablonenSubFolder());
                    }
                    break;
                case DhKozijnSjabloon.BibliotheekOorsprong.kProjectBibliotheek:
                    // xml sjablonen op projectdir
                    map = System.IO.Path.Combine(LorsaLin.DhConfiguratie.GeefWizardsPad(LorsaLin.DhConfiguratie.NivoType.Project), DhKozijnSjabloon.KozijnSjablonenSubFolder());
                    break;
                // For kGeen map stays empty, and Path.Combine with an empty first part returns
                // just "<name>.xml", a path relative to the process's current directory.
                case DhKozijnSjabloon.BibliotheekOorsprong.kGeen:
                    // Weet niet door wie en waar het sjabloon lokaal op schijf is opgeslagen.
                    break;
                case DhKozijnSjabloon.BibliotheekOorsprong.kBuroBibliotheek:
                    //vanuit de DConfig locatie
                    map = DhKozijnSjabloon.DefaultSjabloonPad();
                    break;
                default:
                    break;
            }

            string filenaam = System.IO.Path.Combine(map, sjabloonNaam + ".xml");

            // Focus goes to the view first so the point pick below happens there.
            SOLRADEXProjectUtils.SetFocusToView(uidoc.Document);

            // Cancelling the pick throws; plaatsSjabloon has no catch, so the exception reaches
            // the catch in Execute.
            XYZ location = uidoc.Selection.PickPoint(ObjectSnapTypes.None, "Selecteer plaatsingspunt ontwerpkozijn:");
            // Z is forced to 0, so the frame is created at height zero whatever plane the point
            // was picked on.
            location = new XYZ(location.X, location.Y, 0);
            // OntwerpKozijn builds the frame from the XML file with data.wt at that location.
            OntwerpKozijn.maakKozijnVanXmlData(uidoc.Document, data.wt, location, filenaam, kozijnSjabloon);
        }

        /// <summary>
        /// Only walls in the current selection change; other elements are skipped. The height is
        /// written through the parameter found by its English name "Unconnected Height"; a wall
        /// without it or with it read-only is left as is. Each changed wall gets its own committed
        /// transaction.
        /// </summary>
        private void wijzigKozijnHoogte(UIDocument uidoc, UI.kozijnData data)
        {
            Selection Selectie = uidoc.Selection;
            Document Database = uidoc.Document;
            foreach (ElementId Id in Selectie.GetElementIds())
            {
                Wall Element = Database.GetElement(Id) as Wall;
                if (Element == null)
                {
                    continue;
                }
                Transaction Transactie = new Transaction(Database, "SOLRADEX: Wijzig hoogte");
                IList<Parameter> Parameters = Element.GetParameters("Unconnected Height");
                if (Parameters.Count > 0)
                {
                    // Verwijzing naar de waarde van de afmeting
                    Parameter HoogteParameter = Parameters[0];
                    if (!HoogteParameter.IsReadOnly)
                    {
                        Transactie.Start();
                        // The value from data goes through ZenneZo.Utils.MToF before being
                        // written.
                        HoogteParameter.Set(ZenneZo.Utils.MToF(data.kozijnHoogte));
                        Transactie.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Keeps each selected wall's start point and moves its end along the same direction.
        /// Example: a wall from (0,0,0) to (10,0,0) with a converted width of 4 ends at (4,0,0).
        /// One transaction per wall.
        /// </summary>
        private void wijzigKozijnBreedte(UIDocument uidoc, UI.kozijnData data)
        {
            Selection Selectie = uidoc.Selection;
            Document Database = uidoc.Document;
            foreach (ElementId Id in Selectie.GetElementIds())
            {
                Wall Element = Database.GetElement(Id) as Wall;
                if (Element == null)
                {
                    continue;
                }
                Transaction Transactie = new Transaction(Database, "SOLRADEX: Wijzig breedte");
                // The wall's location is read as a LocationCurve; its curve is replaced by a new
                // bound line.
                LocationCurve LijnLocatie = Element.Location as LocationCurve;
                XYZ Start = LijnLocatie.Curve.GetEndPoint(0);
                XYZ Eind = LijnLocatie.Curve.GetEndPoint(1);
                // Bereken vector tussen Start en Eind
                XYZ Vector = (Eind - Start).Normalize();
                Eind = Start + Vector * ZenneZo.Utils.MToF(data.kozijnBreedte);
                Curve Lijn = Line.CreateBound(Start, Eind);
                Transactie.Start();
                LijnLocatie.Curve = Lijn;
                Transactie.Commit();
            }
        }

        /// <summary>
        /// Gives every selected wall the wall type data.wt, each in its own transaction.
        /// </summary>
        private void wijzigWandStijl(UIDocument uidoc, UI.kozijnData data)
        {
            Selection Selectie = uidoc.Selection;
            Document Database = uidoc.Document;
            foreach (ElementId Id in Selectie.GetElementIds())
            {
                Wall Element = Database.GetElement(Id) as Wall;
                if (Element == null)
                {
                    continue;
                }
                using (Transaction tx = new Transaction(Database))
                {
                    tx.Start("SOLRADEX: Wijzig stijl");
                    Element.WallType = data.wt;
                    tx.Commit();
                }
            }
        }

        /// <summary>
        /// Creates a wall of type data.wt at a picked point. The line runs from the point in the -X
        /// direction over the converted width, and after creation the wall is moved back by that
        /// width. Example: point (10,0,0), width 3: the line runs 10 to 7 in X, the move is
        /// (3,0,0), and the wall ends up spanning X 13 to 10.
        /// </summary>
        private void plaatsCurtainWall(UIDocument uidoc, UI.kozijnData data)
        {
            
            try
            {
                Curve lijn = null;
                Document doc = uidoc.Document;
                View v = doc.ActiveView;

                // The old selection is cleared before picking.
                uidoc.SelectionElementsClear();      // haal oude selectie weg

                XYZ location = uidoc.Selection.PickPoint("Plaats ontwerpkozijn");
                XYZ p = new XYZ(-1, 0, 0);
                XYZ pp = location + p * ZenneZo.Utils.MToF(data.kozijnBreedte);
                lijn = Line.CreateBound(location, pp);

                using (Transaction trans = new Transaction(doc))
                {
                    trans.Start("SOLRADEX: Plaats kozijn");

                    FilteredElementCollector curveCollector = new FilteredElementCollector(doc);
                    FilteredElementCollector collectorWalls = curveCollector.OfClass(typeof(Level));
                    // Level order: the view's generating level, else a level whose name equals the
                    // view's sketch plane name, else the first level in the document.
                    Level level = v.GenLevel;
                    // Als niveau niet bestaat pak grondniveau
                    if (level == null)
                    {
                        string splaneNaam = v.SketchPlane.Name;
                        level = collectorWalls.FirstOrDefault<Element>(c => c.Name == splaneNaam) as Level;

                        if (level == null)
                        {
                            level = collectorWalls.FirstOrDefault() as Level;
                        }
                    }

                    // Height and sill height from data are converted with ZenneZo.Utils.MToF; the
                    // sill height is passed as the base offset argument of Wall.Create.
                    double hoogte = ZenneZo.Utils.MToF(data.kozijnHoogte);
                    double boverkant = ZenneZo.Utils.MToF(data.kozijnBorstweringsHoogte);

                    Wall wand = Wall.Create(doc, lijn, data.wt.Id, level.Id, hoogte, boverkant, false, false);

                    // Verplaats nieuwe wand om de juiste positie in te nemen.
                    XYZ DisplacementVector = new XYZ(location.X - pp.X, pp.Y - location.Y, 0);
                    // The move's X part equals the width and its Y part is zero, because pp
                    // differs from location only in X.
                    LocationCurve T = wand.Location as LocationCurve;
                    T.Move(DisplacementVector);

                    trans.Commit();
                }
            }
            catch (Exception exc)
            {
                // A cancelled pick or a failed create ends here; the message is discarded and
                // nothing is shown.
                exc.ToString();
            }
        }

        private void MaakKozijnenBlad(UIApplication uiapp)
        {
            System.Windows.MessageBox.Show("Request OverzichtBlad");
        }

        /// <summary>
        /// Delegates to OntwerpKozijn with the application stored by Execute.
        /// </summary>
        private void plaatsVulling(string familynaam)
        {
            OntwerpKozijn.plaatsVulling(UiApplication, familynaam);
        }

        private void ZoekKozijn()
        {
            System.Windows.MessageBox.Show("Request ZoekKozijn");
        }

        /// <summary>
        /// Number of records to convert in the current series, counted when the series starts.
        /// </summary>
        public int VoortgangTotaal { get { return m_VoortgangTotaal; } set { m_VoortgangTotaal = value; } }
        private int m_VoortgangTotaal = 0;

        /// <summary>
        /// Number of records shown so far; incremented before each progress update, so it is 1 for
        /// the first record.
        /// </summary>
        public int VoortgangIndex { get { return m_VoortgangIndex; } set { m_VoortgangIndex = value; } }
        private int m_VoortgangIndex = 0;

        /// <summary>
        /// Default texts that ZetVoortgang uses when called with empty strings.
        /// </summary>
        public string AantalTekst { get { return m_AantalTekst; } set { m_AantalTekst = value; } }
        private string m_AantalTekst = string.Empty;

        public string ToelichtingTekst { get { return m_ToelichtingTekst; } set { m_ToelichtingTekst = value; } }
        private string m_ToelichtingTekst = string.Empty;

        /// <summary>
        /// Reading this property creates the dialog when none exists, so every read returns a
        /// dialog; only the setter can make the field null.
        /// </summary>
        public frmVoortgangsDialoog Voortgang
        {
            get
            {
                if (m_Voortgang == null)
                {
                    m_Voortgang = CreateVoortgangDialoog();
                }
                return m_Voortgang;
            }
            set
            {
                m_Voortgang = value;
            }
        }
        private frmVoortgangsDialoog m_Voortgang = null;

        private frmVoortgangsDialoog CreateVoortgangDialoog()
        {
            frmVoortgangsDialoog dialog = new frmVoortgangsDialoog();

            return dialog;
        }

        /// <summary>
        /// Passes index 0, but ZetVoortgang replaces an index of 0 or less with m_VoortgangIndex,
        /// so the shown position is the stored index, not zero: after two records it still shows 2
        /// of Totaal. Returns true whatever the dialog says.
        /// </summary>
        public bool ResetVoortgang(frmVoortgangsDialoog voortgang, int Totaal)
        {
            bool doorgaan = true;
            ZetVoortgang(voortgang, Totaal, 0);

            return doorgaan;
        }

        /// <summary>
        /// Values of 0 or less and empty texts fall back to the stored fields. Example:
        /// ZetVoortgang(dlg, 0, 0) with m_VoortgangTotaal 5 and m_VoortgangIndex 2 shows 2 of 5.
        /// Returns the dialog's ProcessVoortzetten flag, or true when no dialog is passed.
        /// </summary>
        public bool ZetVoortgang(frmVoortgangsDialoog voortgang, int Totaal, int indx, string toelichting1 = "", string toelichting2 = "")
        {
            bool doorgaan = true;
            if (voortgang != null)
            {
                if (Totaal <= 0)
                {
                    Totaal = m_VoortgangTotaal;
                }
                if (indx <= 0)
                {
                    indx = m_VoortgangIndex;
                }
                if (string.IsNullOrEmpty(toelichting1))
                {
                    toelichting1 = m_AantalTekst;
                }
                if (string.IsNullOrEmpty(toelichting2))
                {
                    toelichting2 = m_ToelichtingTekst;
                }

                voortgang.SetToelichting2(toelichting2);
                voortgang.SetProgress(Totaal, indx);
                voortgang.SetToelichting1(toelichting1);
                doorgaan = voortgang.ProcessVoortzetten;
            }
            return doorgaan;
        }

        /// <summary>
        /// Converts one series record into a real frame. The first wall of the record that still
        /// exists is the source, and all existing walls of the record are selected first. Returns
        /// Failed on an invalid application or document or a record without a live wall, and marks
        /// the record handled on success.
        /// </summary>
        public Result ConverteerNaarBCBKozijnVanReeks(UIApplication uiApp, XMLenWalls XMLWallRec)
        {
            Result result = Result.Failed;

            if (uiApp == null || !uiApp.IsValidObject)
            {
                return result;
            }

            // A record with no wall ids returns Failed without touching the model.
            if (XMLWallRec.WallIds != null && XMLWallRec.WallIds.Count > 0)
            {
                UIDocument uidoc = uiApp.ActiveUIDocument;

                if (uidoc == null || !uidoc.IsValidObject)
                {
                    return result;
                }

                Document doc = uidoc.Document;

                if (doc == null || !doc.IsValidObject)
                {
                    return result;
                }

                Element wallElement = null;

                // A fresh list is filled with the ids that still resolve to live elements; deleted
                // walls are skipped.
                ZenneZo.Utils.ReserveSelectieVanElementen = new List<ElementId>();

                foreach (ElementId wallId in XMLWallRec.WallIds)
                {
                    Element wallElem = doc.GetElement(wallId);
                    if (wallElem != null && wallElem.IsValidObject)
                    {
                        ZenneZo.Utils.ReserveSelectieVanElementen.Add(wallId);

                        // Example: WallIds [10, 20] where element 10 was deleted gives source wall
                        // 20 and a selection of only 20.
                        if (wallElement == null)
                        {
                            wallElement = doc.GetElement(wallId);
                        }
                    }
                }
                if (wallElement == null || !wallElement.IsValidObject)
                {
                    return result;
                }

                string xmlPath = XMLWallRec.XMLPath;
                string xml = XMLWallRec.XML;

                // All live walls of the record are put into the Revit selection before
                // Materialiseer runs.
                uidoc.Selection.SetElementIds(ZenneZo.Utils.ReserveSelectieVanElementen);
                uidoc.RefreshActiveView();

                // The template choice is handed over through static fields of
                // ShowFamilyTemplateDialog, so it must be set before the Materialiseer call below.
                if (string.IsNullOrEmpty(XMLWallRec.Sjabloon))
                {
                    ShowFamilyTemplateDialog.GebruikSjabloon = "Alleen opening";
                }
                else
                {
                    ShowFamilyTemplateDialog.GebruikSjabloon = XMLWallRec.Sjabloon;
                    ShowFamilyTemplateDialog.GebruikSjabloonBU = XMLWallRec.Sjabloon2;
                }
                ShowFamilyTemplateDialog.MaterialByCategory = true;

                // The stored XML text is preferred; the file path is used only when no text was
                // read during the scan.
                if (string.IsNullOrEmpty(xml))
                {
                    result = Materialiseer.converteerKozijn(uiApp, wallElement as Wall, xmlPath);
                }
                else
                {
                    result = Materialiseer.converteerKozijnVanXML(uiApp, wallElement as Wall, xml);
                }

                if (result == Result.Succeeded)
                {
                    XMLWallRec.Behandeld = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes each listed file that still exists, skipping missing ones, then empties the
        /// list; an empty or null list is left alone. A failing delete throws before the list is
        /// cleared.
        /// </summary>
        public void VerwijderAlleXMLBestanden()
        {
            if (XMLBestanden != null && XMLBestanden.Count > 0)
            {
                foreach (string xmlPath in XMLBestanden)
                {
                    if (System.IO.File.Exists(xmlPath))
                    {
                        System.IO.File.Delete(xmlPath);
                    }
                }
                XMLBestanden.Clear();
            }
        }

        /// <summary>
        /// Scans the view's phase for curtain walls and builds XMLWalls: one record per distinct
        /// geometry, each with its own temporary XML file and mark code K1, K2 and so on. Returns
        /// Failed when the document or view gives no curtain walls; otherwise Succeeded, even if no
        /// record could be made.
        /// </summary>
        public Result ConverteerNaarBCBKozijnen(UIApplication uiApp)
        {
            Result result = Result.Failed;

            if (uiApp == null || !uiApp.IsValidObject)
            {
                return result;
            }

            UIDocument uidoc = uiApp.ActiveUIDocument;

            if (uidoc == null || !uidoc.IsValidObject)
            {
                return result;
            }

            Document doc = uidoc.Document;

            if (doc == null || !doc.IsValidObject)
            {
                return result;
            }

            Wall ontwerpKozijn = null;

            // The project library path is set before any conversion, as MaakBCBKozijn does too.
            ZenneZo.ProjectUtils.zetProjectbibPad(doc);

            // Filter voor filteren elementen op parameter waarde
            ParameterValueProvider Waardevoorziener = new ParameterValueProvider(
                new ElementId(BuiltInParameter.PHASE_CREATED));
            // Filter optie is volgens regel gelijk
            FilterNumericRuleEvaluator Waardevergelijker = new FilterNumericEquals();

            // The phase filter keeps elements whose created phase equals the active view's phase;
            // without a valid view or phase id it stays null and walls of all phases are taken.
            ElementParameterFilter fase = null;
            View v = doc.ActiveView;
            if (v != null && v.IsValidObject)
            {
                ElementId phaseId = ZenneZo.Utils.GetViewPhaseId(doc, v);
                if (phaseId != null)
                {
                    // Bouw filter
                    fase = new ElementParameterFilter(new FilterElementIdRule(Waardevoorziener, Waardevergelijker, phaseId));
                }
            }

            // Filter op wanden
            ElementCategoryFilter wallFilter = new ElementCategoryFilter(BuiltInCategory.OST_Walls);
            FilteredElementCollector fec = new FilteredElementCollector(doc);

            // Aangeroepen door DataTransformatie
            // Selecteer alleen die elementen uit de huidige fase
            List<Element> lijst = null;
            // Walls category combined with the phase filter when there is one.
            if (fase != null)
            {
                LogicalAndFilter combi = new LogicalAndFilter(wallFilter, fase);
                lijst = fec.WherePasses(combi).ToElements() as List<Element>;
            }
            else
            {
                lijst = fec.WherePasses(wallFilter).ToElements() as List<Element>;
            }
            // No walls at all returns Failed before any file work.
            if (lijst.Count <= 0)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            List<ElementId> WandIds = new List<ElementId>();
            // Elements of the Walls category that are not Wall objects are resolved through
            // testIfParentIsWall, which may show a dialog; only curtain-kind walls are kept, and
            // the element's own id is stored.
            foreach (Element elm in lijst)
            {
                Wall aWall = elm as Wall;
                if (aWall == null)
                {
                    aWall = testIfParentIsWall(elm, doc);
                }
                if (aWall != null)
                {
                    if (aWall.WallType.Kind == WallKind.Curtain)
                    {
                        WandIds.Add(elm.Id);
                        ontwerpKozijn = aWall;
                    }
                }
            }
            // No curtain wall returns Failed, leaving the previous series lists untouched.
            if (WandIds.Count <= 0)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
            // Old temporary files are deleted and both static lists replaced before any new file
            // is written.
            VerwijderAlleXMLBestanden();
            XMLWalls = new List<XMLenWalls>();
            XMLBestanden = new List<string>();

            //Reset kozijnnaam
            Materialiseer.merknaam = string.Empty;
            // The mark name is cleared and the series value fixed before the loop; the per-wall
            // fields are reset inside it.
            Materialiseer.merkcode = string.Empty;
            Materialiseer.serie = "h67x114";
            // Counts distinct records; it only advances when a new record is added.
            int i = 1;
            foreach (ElementId Id in WandIds)
            {
                // Set for every wall visited, so any curtain wall makes the scan succeed.
                result = Result.Succeeded;

                ontwerpKozijn = doc.GetElement(Id) as Wall;
                if (ontwerpKozijn != null)

                {
                    //Reset waarden zodat opgeteld kan worden

                    Materialiseer.omschrijving = string.Empty;
                    Materialiseer.merknaam = string.Empty;
                    // Each wall is converted with the next free code. Example: walls A, B, C where
                    // B has A's geometry: A gets K1; B is converted with K2, folded into A's
                    // record and its file deleted; C is then converted with K2 as well.
                    Materialiseer.merkcode = "K" + i.ToString();

                    List<ElementId> WallIds = new List<ElementId>();
                    WallIds.Add(Id);

                    // Materialiseer writes the XML file and returns its path; its Function value,
                    // read right after, picks the template below.
                    string path = Materialiseer.converteerKozijnNaarXML(uiApp, ontwerpKozijn, WallIds);
                    int materialiseer = Materialiseer.Function;
                    if (!string.IsNullOrEmpty(path))
                    {
                        if (System.IO.File.Exists(path))
                        {
                            XMLenWalls ReecsRec = null;

                            try
                            {
                                string xml = System.IO.File.ReadAllText(path);
                                string StartTag = "<Geometrie>";
                                string EndTag = "</Geometrie>";
                                if (!string.IsNullOrEmpty(xml))
                                {
                                    string xmlGeometrie = xml;
                                    // Cuts everything before <Geometrie> and after </Geometrie>.
                                    // Example: "<K><Geometrie>g</Geometrie><X/></K>" becomes
                                    // "<Geometrie>g</Geometrie>". A file without the start tag
                                    // makes IndexOf return -1, Remove throws, and the catch drops
                                    // the wall.
                                    xmlGeometrie = xmlGeometrie.Remove(0, xmlGeometrie.IndexOf(StartTag));
                                    xmlGeometrie = xmlGeometrie.Remove(xmlGeometrie.IndexOf(EndTag) + EndTag.Length);

                                    if (!string.IsNullOrEmpty(xmlGeometrie))
                                    {
                                        XMLenWalls XMLWallRec = null;
                                        // Compared with each earlier record ignoring case; the
                                        // first equal one wins.
                                        foreach (var XMLWRec in XMLWalls)
                                        {
                                            string xmlCompareGeo = XMLWRec.XMLGeometrie;
                                            if (xmlGeometrie.Equals(xmlCompareGeo, StringComparison.OrdinalIgnoreCase))
                                            {
                                                XMLWallRec = XMLWRec;
                                                break;
                                            }
                                        }

                                        // Same geometry as an earlier record: the wall joins that
                                        // record and the new file is deleted straight away, so the
                                        // record keeps the first wall's XML and mark code.
                                        if (XMLWallRec != null)
                                        {
                                            XMLWallRec.WallIds.Add(Id);

                                            if (System.IO.File.Exists(path))
                                            {
                                                System.IO.File.Delete(path);
                                            }
                                        }
                                        else
                                        {
                                            // New geometry: a record with the current mark code,
                                            // full XML, geometry part, file path and counter as
                                            // Id.
                                            ReecsRec = new XMLenWalls();

                                            ReecsRec.MerkCode = Materialiseer.merkcode;

                                            // Whether the wall sits in another element decides how
                                            // the template is stored.
                                            bool isInElement = (ZenneZo.Utils.ElementZitInWall(doc, Id) != null);
                                            string merkcode = string.Empty;

                                            // Function 0 selects "Binnenmuur standaard", any other
                                            // value "Alleen opening".
                                            if (materialiseer == 0)
                                            {
                                                merkcode = "Binnenmuur standaard";
                                            }
                                            else
                                            {
                                                merkcode = "Alleen opening";
                                            }
                                            // Inside an element the chosen template is used
                                            // directly; otherwise Sjabloon becomes "Vrij
                                            // plaatsbaar" and the chosen one goes into Sjabloon2.
                                            if (isInElement)
                                            {
                                                ReecsRec.Sjabloon = merkcode;
                                            }
                                            else
                                            {
                                                ReecsRec.Sjabloon = "Vrij plaatsbaar";
                                                ReecsRec.Sjabloon2 = merkcode;
                                            }
                                            ReecsRec.XML = xml;
                                            ReecsRec.XMLGeometrie = xmlGeometrie;
                                            ReecsRec.XMLPath = path;
                                            ReecsRec.Id = i;
                                            if (ReecsRec.WallIds == null)
                                            {
                                                ReecsRec.WallIds = new List<ElementId>();
                                            }
                                            ReecsRec.WallIds.Add(Id);

                                            XMLWalls.Add(ReecsRec);
                                        }
                                    }

                                }
                            }
                            catch (Exception exc)
                            {
                                // A read or parse error drops this wall: no record, its file is
                                // not registered and the counter does not advance.
                                exc.Message.ToString();
                                ReecsRec = null;
                            }
                            // Only a new record registers its file and moves the counter on; a
                            // wall folded into an existing record does neither.
                            if (ReecsRec != null)
                            {
                                XMLBestanden.Add(path);

                                i++;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Elements and references of the last pick made by SelecteerEenElement; MaakSelectie reads
        /// SelectedReverences after calling it instead of using its return value.
        /// </summary>
        private List<Element> SelectedElements;
        private IList<Reference> SelectedReverences;
        /// <summary>
        /// Lets the user pick one element, or several when meerdereElementen is true, through
        /// elementFilter, then makes the picked valid elements the Revit selection. A cancel or
        /// error returns Failed; an error other than a user abort is shown in a dialog first.
        /// </summary>
        private Result SelecteerEenElement(UIApplication uiApp, string statusPrompt, ISelectionFilter elementFilter, bool meerdereElementen = false)
        {
            Result result = Result.Failed;

            UIDocument uidoc = uiApp.ActiveUIDocument;
            Document doc = uidoc.Document;

            // Previous results are cleared before picking, so a failed pick leaves
            // SelectedElements empty and SelectedReverences null.
            if (SelectedElements == null)
            {
                SelectedElements = new List<Element>();
            }
            else
            {
                SelectedElements.Clear();
            }

            SelectedReverences = null;

            // Pick one element
            Selection selection = uidoc.Selection;
            // The loop body runs once: success sets Succeeded and ends it, an exception returns
            // from inside the catch.
            while (result != Result.Succeeded)
            {
                string message = string.Empty;
                try
                {
                    if (meerdereElementen)
                    {
                        SelectedReverences =
                                 selection.PickObjects(ObjectType.Element, elementFilter, statusPrompt);
                    }
                    else
                    {
                        SelectedReverences =
                            new List<Reference> { selection.PickObject(ObjectType.Element, elementFilter, statusPrompt) };
                    }

                }
                catch (Exception exc)
                {
                    message = exc.Message;      // Cancel

                    result = Result.Failed;     // Ga uiteindelijk uit het process

                    // Messages starting with "The user abort" are treated as a cancel and get no
                    // dialog.
                    if (!string.IsNullOrEmpty(message) && !message.StartsWith("The user abort"))       // Minimaliseer annuleren als geen foutmelding
                    {
                        TaskDialog dlg =
                      new TaskDialog("Selecteer een ontwerpkozijn")
                      {
                          MainInstruction = "Selectie niet gelukt.",
                          MainContent = message,
                          CommonButtons = TaskDialogCommonButtons.Cancel,
                          DefaultButton = TaskDialogResult.Cancel
                      };
                        dlg.Show();
                    }
                    return result;
                }
                // Add to the selected elements for later processing.
                SelectedElements.AddRange(SelectedReverences
                     .Select(reference => doc.GetElement(reference)));

                result = Result.Succeeded;
            }
            // Elements that are no longer valid are left out of the new selection.
            if (result == Result.Succeeded && SelectedElements.Count > 0)
            {
                List<ElementId> selSet = new List<ElementId>();
                foreach (Element elm in SelectedElements)
                {
                    if (elm.IsValidObject)
                    {
                        selSet.Add(elm.Id);
                    }
                }

                if (selSet.Count > 0)
                {
                    uidoc.SelectionElementsClear();

                    uidoc.Selection.SetElementIds(selSet);
                    ICollection<ElementId> ell = uidoc.Selection.GetElementIds();
                    uidoc.RefreshActiveView();
                }
            }

            return result;
        }



        /// <summary>
        /// Finds the curtain wall to convert: the current selection, or if that is empty one
        /// element picked through CurtainWallElementFilter. The first selected element that is a
        /// curtain wall, or belongs to one, becomes ontwerpkozijn; Failed when there is none.
        /// </summary>
        private Result MaakSelectie(UIApplication uiApp, out ICollection<ElementId> selectie, out Wall ontwerpkozijn)
        {
            UIDocument uidoc = uiApp.ActiveUIDocument;
            Document doc = uidoc.Document;
            Selection sel = uidoc.Selection;


            selectie = sel.GetElementIds();
            ontwerpkozijn = null;
            if (selectie.Count <= 0)
            {
                try
                {
                    // SelecteerEenElement catches its own pick errors, so after a cancel
                    // SelectedReverences is null and selectie stays empty.
                    SelecteerEenElement(uiApp, "Kies een ontwerpkozijn om een vormvast kozijn van te maken.", new CurtainWallElementFilter(), false);
                    if (SelectedReverences != null && SelectedReverences.Count > 0)
                    {

                        Element res = doc.GetElement(SelectedReverences.FirstOrDefault());
                        if (res != null)
                        {
                            // The picked element is added to the local id collection that the loop
                            // below reads.
                            selectie.Add(res.Id);
                        }
                    }
                }
                catch (Exception exc)
                {
                    exc.Message.ToString();
                    TaskDialog dlg =
                      new TaskDialog("Ontwerpkozijn")
                      {
                          MainInstruction = "Maak kozijn",
                          MainContent = ((selectie == null || selectie.Count <= 0) ? "Er is geen element geselecteerd." : "Er is geen element geselecteerd of het geselecteerde element was geen ontwerpkozijn."),
                          CommonButtons = TaskDialogCommonButtons.Cancel,
                          DefaultButton = TaskDialogResult.Cancel
                      };
                    dlg.Show();
                    return Result.Failed;
                }
            }

            // Each element is tried directly as a wall, then through testIfParentIsWall; a wall
            // that is not curtain-kind is rejected and the search goes on.
            foreach (ElementId Id in selectie)
            {
                Element E = doc.GetElement(Id);
                ontwerpkozijn = E as Wall;
                if (ontwerpkozijn == null)
                {
                    ontwerpkozijn = testIfParentIsWall(E, doc);
                }
                if (ontwerpkozijn != null && ontwerpkozijn.WallType.Kind != WallKind.Curtain)
                {
                    ontwerpkozijn = null;
                }
                if (ontwerpkozijn != null)
                {
                    break;
                }
            }
            if (ontwerpkozijn == null)
            {
                // Not a valid selection
                return Result.Failed;
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Converts one selected design frame into a real frame. Unlike a series, the mark name
        /// starts at "SOLRADEX-" and the generated XML file is deleted straight away.
        /// </summary>
        public Result MaakBCBKozijn(UIApplication uiApp)
        {
            // eerst ontwerpkozijn selecteren
            UIDocument uidoc = uiApp.ActiveUIDocument;
            Document doc = uidoc.Document;
            View view = uidoc.ActiveView;

            // Sets the project library path before selecting and converting.
            ZenneZo.ProjectUtils.zetProjectbibPad(doc);

            ICollection<ElementId> selectie;

            Wall ontwerpkozijn;

            // Maak selectie van elementen.
            if (MaakSelectie(uiApp, out selectie, out ontwerpkozijn) == Result.Failed)
            {
                return Result.Failed;
            }

            // The selection is copied into ZenneZo.Utils.ReserveSelectieVanElementen before
            // Materialiseer runs, the same list the series fills per record.
            ZenneZo.Utils.ReserveSelectieVanElementen = new List<ElementId>();

            List<ElementId> aSelection = new List<ElementId>();
            foreach (ElementId Id in selectie)
            {
                aSelection.Add(Id);
            }

            ZenneZo.Utils.ReserveSelectieVanElementen = aSelection;

            // Materialiseer's static fields are reset before the call, so values from an earlier
            // conversion or series do not carry over.
            Materialiseer.merknaam = "SOLRADEX-";
            Materialiseer.merkcode = string.Empty;
            Materialiseer.omschrijving = string.Empty;
            Materialiseer.serie = "h67x114";

            Result result = Materialiseer.converteerKozijn(uiApp, ontwerpkozijn, "");

            // Deletion does not depend on the result, and a missing file is skipped.
            if (!string.IsNullOrEmpty(Materialiseer.kozijnXMLPath))
            {
                if (System.IO.File.Exists(Materialiseer.kozijnXMLPath))
                {
                    System.IO.File.Delete(Materialiseer.kozijnXMLPath);
                }
            }

            return result;
        }

        /// <summary>
        /// Asks for a panel; the chosen name and extra parameters stay local and the result is not
        /// used.
        /// </summary>
        private void SelecteerVulling()
        {
            string vulling = string.Empty;
            PragmaXml extraParameters = null;

            selecteerEenCurtainWallVlak(ref vulling, ref extraParameters);
            
        }

        private void SelecteerKozijn()
        {
            System.Windows.MessageBox.Show("Request SelectKozijn");
        }

        #region Curtainwall vulling kiezen

        public Result selecteerEenCurtainWallVlak(ref string gekozenVlakVulling, ref PragmaXml extraParameters)
        {

            UIDocument uidoc = UiApplication.ActiveUIDocument;
            Document doc = uidoc.Document;
            // Local copy of the active wall, used only to decide whether the picked panel's wall
            // must be shown.
            Wall wallActiveLocal = KozijnenDockCommand.WandActief;
            View view = doc.ActiveView;
            SOLRADEXProjectUtils.SetFocusToView(doc);

            Selection sel = uidoc.Selection;

            //Zoek ontwerpkozijn.

            if (KozijnenDockCommand.vlakActief != null && KozijnenDockCommand.vlakActief.IsValidObject)
            {
                try
                {
                    // An already active panel is added to the selection before the pick; errors
                    // doing so are ignored.
                    Element rev = doc.GetElement(KozijnenDockCommand.vlakActief.Id);
                    uidoc.SelectionElementsAddId(rev.Id);
                }
                catch (Exception exc)
                {
                    exc.Message.ToString();
                }
            }
            else if (sel.GetElementIds().Count > 0)
            {
                // Without an active panel, a current selection is examined first by
                // checkForPreselection, which may set the active wall and panel.
                checkForPreselection(ref gekozenVlakVulling, ref extraParameters);
            }         

            // The pick always happens, even after a preselection; a cancel throws and ends in
            // Execute's catch.
            Reference r = uidoc.Selection.PickObject(ObjectType.Element, new SelectPanel(), "Selecteer een paneel of een kozijn");
            FamilyInstance fi = doc.GetElement(r) as FamilyInstance;

            if (fi != null)
            {
                Wall wall = fi.Host as Wall;
                if (wall != null)
                {
                    // Shows the host wall only when it differs from the active one;
                    // KozijnenDockCommand.WandActief itself is not changed here.
                    if (wall != wallActiveLocal)
                    {
                        wallActiveLocal = wall;
                        SOLRADEXProjectUtils.ShowElements(uidoc, wall);
                    }
                }
                else
                {
                    TaskDialog dlg =
                          new TaskDialog("Ontwerpkozijn")
                          {
                              MainInstruction = "Kies vlakvulling",
                              MainContent = "Er is geen geldige vlakvulling geselecteerd.",
                              CommonButtons = TaskDialogCommonButtons.Cancel,
                              DefaultButton = TaskDialogResult.Cancel
                          };
                    dlg.Show();

                    return Result.Failed;
                }

                KozijnenDockCommand.vlakActief = fi;
                gekozenVlakVulling = fi.Name;

                PragmaXml pxml = null;
                if (PragmaXml.getXData(fi, out pxml))
                {
                    extraParameters = pxml;
                }

                uidoc.Selection.GetElementIds();
                uidoc.SelectionElementsAdd(fi, true);

            }
            else
            {
                return Result.Failed;
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Finds the curtain wall whose faces are to be edited, from the selection or by a pick
        /// when nothing is selected, and stores it as KozijnenDockCommand.WandActief. Cancelled for
        /// an aborted pick, Failed with a dialog on other errors.
        /// </summary>
        public Result selecteerEenOntwerpkozijn(ref string gekozenVlakVulling, ref PragmaXml extraParameters)
        {
            UIDocument uidoc;
            Document doc;
            Selection sel;

            try
            {
                uidoc = UiApplication.ActiveUIDocument;
                doc = uidoc.Document;
                sel = uidoc.Selection;

                Wall vensterKozijn = null;

                while (vensterKozijn == null)
                {
                    Reference rev = null;

                    // Selecteer ontwerpkozijn
                    ICollection<ElementId> coll = sel.GetElementIds();
                    if (coll.Count == 0)
                    {
                        try
                        {
                            // After a successful pick the method returns Succeeded at once,
                            // whether or not the picked element is a wall; WandActief then holds
                            // the wall or null.
                            rev = sel.PickObject(ObjectType.Element, new SelectPanel(), "Kies een curtain wall waarvan de vlakken aangepast moeten worden");
                            Element el = doc.GetElement(rev);
                            if (el != null)
                            {
                                uidoc.SelectionElementsAdd(el, true);
                                vensterKozijn = doc.GetElement(el.Id) as Wall;
                                KozijnenDockCommand.WandActief = vensterKozijn;
                                return Result.Succeeded;
                            }
                        }
                        catch (Exception exc)
                        {
                            exc.Message.ToString();
                            return Result.Cancelled;
                        }
                    }
                    else
                    {
                        // The first Wall among the selected elements becomes active; the selection
                        // is then cleared, and the loop repeats with a pick while no wall was
                        // found.
                        foreach (ElementId e in coll)
                        {
                            Element E = doc.GetElement(e);
                            if (E is Wall)
                            {
                                vensterKozijn = E as Wall;
                                KozijnenDockCommand.WandActief = vensterKozijn;
                                break;
                            }

                        }

                        // Selecteer geen loze ruimte
                        uidoc.SelectionElementsClear();
                    }

                    checkForPreselection(ref gekozenVlakVulling, ref extraParameters);
                }
            }
            catch (Exception exc)
            {
                // Any error other than a cancelled pick is shown with its full text and returns
                // Failed.
                TaskDialog.Show("Fout", exc.ToString());
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Makes wand the active wall and, on its wall type, sets the parameters whose names
        /// contain "Curtain Panel" to an invalid id and those containing "Layout" or "Adjust for
        /// Mullion Size" to 0. The transaction commits only when at least one value changed,
        /// otherwise it is rolled back.
        /// </summary>
        public void activeerWand(Wall wand, UIDocument uidoc)
        {
            if (wand != null)
            {
                KozijnenDockCommand.WandActief = wand;
            }

            Transaction t = new Transaction(uidoc.Document, "SOLRADEX: Verwijder autofill");
            t.Start();
            bool Uitvoeren = false;
            try
            {
                // Parameters are matched by substring of their display name, so every parameter
                // whose name contains one of the texts is changed.
                foreach (Parameter param in wand.WallType.Parameters)
                {
                    if (param.Definition.Name.Contains("Curtain Panel"))
                    {
                        if (param.AsElementId() != null)
                        {
                            ElementId emid = new ElementId(-1);
                            param.Set(emid);
                            Uitvoeren = true;
                        }
                    }

                    if (param.Definition.Name.Contains("Layout"))
                    {
                        if (param.AsInteger() != 0)
                        {
                            param.Set(0);
                            Uitvoeren = true;
                        }
                    }

                    if (param.Definition.Name.Contains("Adjust for Mullion Size"))
                    {
                        if (param.AsInteger() != 0)
                        {
                            param.Set(0);
                            Uitvoeren = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Message.ToString();
            }
            if (Uitvoeren)
            {
                t.Commit();
            }
            else
            {
                t.RollBack();
            }
        }

        /// <summary>
        /// Looks through the current selection for a curtain wall, directly or through a mullion,
        /// panel or grid line. The first hit becomes WandActief and is shown and selected; when the
        /// hit was a family instance it also becomes vlakActief and the selection. Returns Failed
        /// only for an empty selection.
        /// </summary>
        public Result checkForPreselection(ref string gekozenVlakVulling, ref PragmaXml extraParameters)
        {
            UIDocument uidoc = UiApplication.ActiveUIDocument;
            Document doc = uidoc.Document;
            Wall wall = null;

            ICollection<ElementId> coll = uidoc.Selection.GetElementIds();

            // An empty selection returns before activeerWand runs.
            if (0 >= coll.Count)
            {
                return Result.Failed;
            }

            foreach (ElementId e in coll)
            {
                Element E = doc.GetElement(e);
                wall = E as Wall;

                if (wall == null)
                {
                    wall = testIfParentIsWall(E, doc);
                }

                if (wall != null)
                {
                    if (wall.WallType.Kind == WallKind.Curtain)
                    {
                        // Active wall, view and selection are set as soon as a curtain wall is
                        // found.
                        KozijnenDockCommand.WandActief = wall;
                        SOLRADEXProjectUtils.ShowElements(uidoc, wall);
                        uidoc.SelectionElementsClear();
                        uidoc.SelectionElementsAdd(wall, true);

                        // A selected element that is not a family instance, such as the wall
                        // itself, ends the search with the wall selected and no panel chosen.
                        FamilyInstance fi = E as FamilyInstance;
                        if (fi == null)
                        {
                            break;
                        }

                        gekozenVlakVulling = fi.Name;
                        KozijnenDockCommand.vlakActief = fi;

                        uidoc.SelectionElementsClear();
                        uidoc.SelectionElementsAdd(fi, true);

                        break;
                    }
                }
                // An element without a curtain wall resets wall to null and clears the selection
                // before the next one is tried.
                wall = null;

                // Selecteer geen loze ruimte
                uidoc.SelectionElementsClear();
            }
            // wall is null when nothing matched; activeerWand then leaves WandActief alone and
            // rolls its transaction back.
            activeerWand(wall, uidoc);
            return Result.Succeeded;
        }

        /// <summary>
        /// Returns the curtain wall an element belongs to, or null: a mullion's host, a family
        /// instance's host (through zoekOntwerpKozijn when the host is not a curtain wall) or the
        /// curtain wall whose grid holds a grid line. A result that is not curtain-kind becomes
        /// null at the end.
        /// </summary>
        public static Wall testIfParentIsWall(Element el, Document doc)
        {
            Wall hwall = null;
            Mullion mullion = el as Mullion;
            if (mullion != null)
            {
                hwall = mullion.Host as Wall;
            }
            else
            {
                FamilyInstance fi = el as FamilyInstance;
                if (fi != null)
                {
                    hwall = fi.Host as Wall;

                    if (hwall != null && hwall.WallType.Kind != WallKind.Curtain)
                    {
                        ElementSet elms = new ElementSet();
                        elms.Insert(fi);
                        // A family instance in an ordinary wall is looked up by its mark name;
                        // zoekOntwerpKozijn shows a dialog when it finds nothing.
                        hwall = zoekOntwerpKozijn(doc, elms);
                    }
                }
                else
                {
                    CurtainGridLine line = el as CurtainGridLine;
                    if (line != null)
                    {
                        //naar bovenliggende wall.
                        Transaction t = new Transaction(doc, "SOLRADEX: Maak xml");
                        // The transaction is rolled back after the search; the loop only reads the
                        // model.
                        t.Start();

                        Wall w = null;
                        FilteredElementCollector filteredElementCollector
                            = new FilteredElementCollector(doc);

                        filteredElementCollector.OfCategory(BuiltInCategory.OST_Walls);
                        // Each curtain wall in the document is checked until one has the line
                        // among its V grid lines (jj 0) or U grid lines (jj 1).
                        foreach (Element e in filteredElementCollector)
                        {
                            w = e as Wall;
                            if (w != null && w.WallType.Kind == WallKind.Curtain)
                            {
                                if (line != null)
                                {
                                    for (int jj = 0; hwall == null && jj < 2; jj++)
                                    {
                                        ICollection<ElementId> ICids;
                                        if (jj == 0)
                                        {
                                            ICids = w.CurtainGrid.GetVGridLineIds();
                                        }
                                        else
                                        {
                                            ICids = w.CurtainGrid.GetUGridLineIds();
                                        }
                                        if (ICids.Contains(line.Id))
                                        {
                                            hwall = w;
                                        }
                                    }
                                }
                                if (hwall != null)
                                {
                                    break;
                                }
                            }
                        }
                        t.RollBack();

                    }
                }
            }
            // Final check: any result that is not curtain-kind becomes null.
            if (hwall != null && hwall.WallType.Kind != WallKind.Curtain)
            {
                hwall = null;
            }

            return hwall;
        }

        public static Wall zoekOntwerpKozijn(Document doc, ElementSet Elementen)
        {
            string ID = string.Empty;

            // Zoek elementen die gebruikt zijn voor ontwerpkozijn
            foreach (Element e in Elementen)
            {
                // Only the first matching instance counts; once ID is set later elements are
                // ignored.
                if (ID.Length <= 0)
                {
                    FamilyInstance i = e as FamilyInstance;

                    if (i != null)
                    {
                        string merknaam = string.Empty;

                        merknaam = i.Name;

                        // The category is compared with the built-in Windows category id.
                        if (merknaam.Contains("_ALFA_") && i.Symbol.Family.FamilyCategory.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)))
                        {
                            // index > 0 excludes names that start with the marker. Example:
                            // "X_ALFA_1" has index 1 and the whole name "X_ALFA_1" becomes ID;
                            // "_ALFA_1" has index 0 and is skipped.
                            int index = merknaam.LastIndexOf("_ALFA_");
                            if (index > 0 && index < merknaam.Length)
                            {
                                ID = merknaam;
                            }
                        }
                    }
                }
            }

            // Geen ID gevonden
            if (ID.Length <= 0)
            {
                TaskDialog dlg =
                      new TaskDialog("Ontwerpkozijn")
                      {
                          MainInstruction = "Kies ontwerpkozijn",
                          MainContent = "Er is niets geselecteerd of het geselecteerde element was geen ontwerpkozijn.",
                          CommonButtons = TaskDialogCommonButtons.Cancel,
                          DefaultButton = TaskDialogResult.Cancel
                      };
                dlg.Show();
                return null;
            }

            Wall cw = null;
            FilteredElementCollector filteredElementCollector
               = new FilteredElementCollector(doc);

            filteredElementCollector.OfCategory(BuiltInCategory.OST_Walls);
            foreach (Element e in filteredElementCollector)
            {
                Wall w = e as Wall;
                if (w != null && w.WallType.Kind == WallKind.Curtain)
                {
                    PragmaXml pragmaXML = null;
                    PragmaXml pragmaXMLDns = null;

                    PragmaXml.getXData(w, out pragmaXML);

                    if (pragmaXML != null)
                    {
                        pragmaXMLDns = pragmaXML.element("Merknaam", true);
                    }

                    if (pragmaXMLDns != null)
                    {
                        if (pragmaXMLDns.value() == ID)
                        {
                            cw = w;
                        }
                    }
                    if (cw != null)
                    {
                        break;
                    }
                }
            }

            // Geen ontwerpkozijn met dit ID kunnen vinden
            if (cw == null)
            {
                TaskDialog dlg =
                      new TaskDialog("Ontwerpkozijn")
                      {
                          MainInstruction = "Kies ontwerpkozijn",
                          MainContent = "Het ontwerpkozijn waarvan dit kozijn is afgeleid kan niet worden gevonden in dit model.",
                          CommonButtons = TaskDialogCommonButtons.Cancel,
                          DefaultButton = TaskDialogResult.Cancel
                      };
                dlg.Show();
                return null;
            }
            return cw;
        }
        #endregion Selecteer kozijnvorm component

        #region plaatsOntwerpKozijn

        /// <summary>
        /// Offers the first WallType found in the document, whatever its kind, for interactive
        /// placement; Revit handles the placement after control returns. Family documents are
        /// refused with a message.
        /// </summary>
        public Result PlaatsOntwerpKozijn(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = UiApplication.ActiveUIDocument;
            Document doc = uidoc.Document;

            if (doc.IsFamilyDocument)
            {
                TaskDialog.Show("Fout", "Deze functie is niet beschikbaar in een family!");
                return Result.Failed;
            }

            FilteredElementCollector level = new FilteredElementCollector(doc);
            Level curlevel = level.OfClass(typeof(Level)).FirstElement() as Level;

            WallType wt = new FilteredElementCollector(doc).OfClass(typeof(WallType)).FirstOrDefault() as WallType;

            if (wt == null)
            {
                TaskDialog.Show("Fout", "Geen ontwerpkozijn gevonden!");
                return Result.Failed;
            }

            Transaction trans = new Transaction(doc, "SOLRADEX: Plaats ontwerpkozijn");
            trans.Start();
            uidoc.PostRequestForElementTypePlacement(wt);

            return Result.Succeeded;
        }

        /// <summary>
        /// Stores the transform, its inverse and a base point in static fields used by wcs2Ucs and
        /// ucs2Wcs; these must be set before adjustFullCurtainGridVertical or
        /// adjustFullCurtainGridHorizontal convert coordinates.
        /// </summary>
        public static void setUcsTransform(Transform mat, XYZ bpnt)
        {
            mMat = new Transform(mat);
            if (mat != null)
            {
                mIMat = new Transform(mat.Inverse);
            }
            mBPnt = bpnt;
        }

        /// <summary>
        /// Model to local: the point is converted with ZenneZo.Utils.FToM, the base point
        /// subtracted unless rela is true, then mMat applied. rela true is for displacements, which
        /// must not be shifted by the base point.
        /// </summary>
        public static XYZ wcs2Ucs(XYZ pnt, bool rela)
        {
            XYZ p = pnt;
            p = ZenneZo.Utils.FToM(p);

            if (!rela)
            {
                if (mBPnt != null)
                {
                    p -= mBPnt;
                }
            }
            if (mMat != null)
            {
                p = mMat.OfPoint(p);
            }
            return p;
        }

        /// <summary>
        /// Exact reverse order of wcs2Ucs: mIMat first, then the base point added unless rela, then
        /// ZenneZo.Utils.MToF. Example: with identity transforms and base (1,0,0), a local point
        /// (2,0,0) maps to MToF of (3,0,0).
        /// </summary>
        public static XYZ ucs2Wcs(XYZ pnt, bool rela)
        {
            XYZ p = pnt;
            if (mIMat != null)
            {
                p = mIMat.OfPoint(p);
            }

            if (!rela)
            {
                if (mBPnt != null)
                {
                    p += mBPnt;
                }
            }
            p = ZenneZo.Utils.MToF(p);
            return p;
        }

        /// <summary>
        /// Static, so all handlers share one UCS; null fields are simply skipped by the
        /// conversions.
        /// </summary>
        public static XYZ mBPnt = null;

        public static Transform mMat = null;
        public static Transform mIMat = null;

        /// <summary>
        /// Does nothing and returns Succeeded, as does voerMaarUit2.
        /// </summary>
        public Result voerMaarUit()
        {
            return Result.Succeeded;
        }
        public Result voerMaarUit2()
        {
            return Result.Succeeded;
        }

        public Result selecteerMaarEenVlak(ref string gekozenVlakVulling, ref PragmaXml extraParameters)
        {
            UIDocument uidoc;
            Document doc;

            try
            {
                uidoc = UiApplication.ActiveUIDocument;
                doc = uidoc.Document;

                Wall vensterKozijn = null;

                vensterKozijn = KozijnenDockCommand.WandActief;

                // The loop ends after one pass (break), taking the active wall, else a selected
                // element that is or belongs to a wall, else one picked element.
                while (vensterKozijn == null)
                {
                    Reference rev = null;

                    // Selecteer ontwerpkozijn
                    ICollection<ElementId> coll = uidoc.Selection.GetElementIds();
                    if (coll.Count == 0)
                    {
                        try
                        {
                            rev = uidoc.Selection.PickObject(ObjectType.Element, "Kies een curtain wall waarvan de vlakken aangepast moeten worden");
                            Element el = doc.GetElement(rev);
                            if (el != null)
                            {
                                coll.Add(el.Id);
                            }
                        }
                        catch (Exception exc)
                        {
                            exc.Message.ToString();
                            return Result.Failed;
                        }
                    }


                    foreach (ElementId e in coll)
                    {
                        Element E = doc.GetElement(e);
                        vensterKozijn = E as Wall;
                        if (vensterKozijn == null)
                        {
                            vensterKozijn = testIfParentIsWall(E, doc);
                        }
                        if (vensterKozijn != null)
                        {
                            break;
                        }
                    }
                    if (vensterKozijn != null)
                    {
                        KozijnenDockCommand.WandActief = vensterKozijn;
                    }
                    break; //altijd uitstappen de while cyclus                        
                }
                PragmaVlak vlak = new PragmaVlak();

                // Wall start point; basepnt is the same point scaled by ZenneZo.Utils.Feet so it
                // matches the scaled picked point below.
                XYZ kozijnlocation = (vensterKozijn.Location as LocationCurve).Curve.GetEndPoint(0);
                XYZ basepnt = kozijnlocation.Multiply(ZenneZo.Utils.Feet);

                Parameter parop = vensterKozijn.get_Parameter("Base Offset");
                double offset = 0d;
                if (parop != null)
                {
                    offset = parop.AsDouble() * ZenneZo.Utils.Feet;
                }

                XYZ offsetVector = new XYZ(0, 0, offset);

                // Transform from model directions to the wall plane, built from the wall
                // orientation; applied to the picked point after the base point is subtracted.
                Transform wallTransform = Materialiseer.GetTransformWorldToPlane(vensterKozijn.Orientation);

                Plane plane = Plane.CreateByNormalAndOrigin(vensterKozijn.Orientation, kozijnlocation);
                if (plane == null)
                {
                    TaskDialog.Show("Werkvlak", "Kan geen werkvlak aanmaken voor het aanwijzen van een paneel.");
                    return Result.Failed;
                }
                // The temporary sketch plane exists only inside this transaction, which is rolled
                // back on every path, so the model is left unchanged.
                Transaction t = new Transaction(doc, "SOLRADEX: Maak werkvlak");
                t.Start();

                SketchPlane skplane = SketchPlane.Create(uidoc.Document, plane);
                if (skplane == null)
                {
                    TaskDialog.Show("Werkvlak", "Kan geen werkvlak aanmaken voor het aanwijzen van een paneel.");
                    t.RollBack();
                    return Result.Failed;
                }
                else
                {
                    SketchPlane oldskplane = uidoc.Document.ActiveView.SketchPlane;
                    // The view's sketch plane is swapped so PickPoint returns a point on the
                    // wall's plane.
                    uidoc.Document.ActiveView.SketchPlane = skplane;

                    Autodesk.Revit.UI.Selection.ObjectSnapTypes snapmode;

                    snapmode = ObjectSnapTypes.None;

                    XYZ point; //absolute coordinaten
                    try
                    {
                        point = uidoc.Selection.PickPoint(snapmode, "Geef een punt in het te bewerken vlak.");
                    }
                    catch (Exception exc)
                    {
                        exc.Message.ToString();
                        TaskDialog.Show("Punt selecteren", "Geen punt geselecteerd.");
                        t.RollBack();
                        return Result.Failed;
                    }
                    // The old plane is put back only when the view had one.
                    if (oldskplane != null)
                    {
                        uidoc.Document.ActiveView.SketchPlane = oldskplane;
                    }

                    // Scaled, shifted to the wall start and rotated into the wall plane, in that
                    // order, matching how basepnt and wallTransform were built.
                    point = point.Multiply(ZenneZo.Utils.Feet);
                    point -= basepnt;
                    point = wallTransform.OfPoint(point);


                    t.RollBack();

                    // Fills vlak with the frame profiles of the wall in the same plane
                    // coordinates, so pointIsInFrame can test the converted point.
                    Materialiseer.getFrameProfielenVanWand(vensterKozijn, wallTransform, uidoc, vlak);

                    if (!vlak.pointIsInFrame(point))
                    {
                        TaskDialog.Show("Punt selecteren", "Het geselecteerde punt lag niet binnen het kozijn.");
                        return Result.Failed;
                    }
                    else
                    {
                        string selectedVlak = string.Empty;

                        // The panel found for the cell is selected alone; when none is found the
                        // code falls through to the message after the try.
                        FamilyInstance fi = Materialiseer.findPanelForCell(doc, vensterKozijn, basepnt, wallTransform, point, out selectedVlak);
                        if (fi != null)
                        {
                            gekozenVlakVulling = fi.Name;

                            PragmaXml pxml = null;
                            if (PragmaXml.getXData(fi, out pxml))
                            {
                                extraParameters = pxml;
                            }
                            // Selecteer geen loze ruimte
                            uidoc.SelectionElementsClear();
                            uidoc.SelectionElementsAdd(fi, true);
                            return Result.Succeeded;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                TaskDialog.Show("Fout", exc.ToString());
                return Result.Failed;
            }
            TaskDialog.Show("Punt selecteren", "Het geselecteerde punt lag niet binnen het kozijn.");
            return Result.Failed;
        }

        public void adjustDoorFrameSize()
        {
            UIDocument uidoc = UiApplication.ActiveUIDocument;
            Document doc = uidoc.Document;
            Options option = new Options();
            Parameter param = null;
            bool newKozijn = false;

            //find minimum values
            CurtainGridLine stijl_boven = null;
            CurtainGridLine stijl_lin = null;
            CurtainGridLine stijl_rechts = null;


            Wall wand = KozijnenDockCommand.WandActief;
            FamilyInstance ontwerpVlak = KozijnenDockCommand.vlakActief;

            // The first transaction only probes: it finds a "Glazed" panel type, measures the
            // panel and deletes the wall to learn which elements depend on it, then rolls
            // everything back.
            Transaction transAlt = new Transaction(doc);

            transAlt.Start("SOLRADEX: Verwijder, zoek sketch van een wand");

            FamilySymbol symbol = null;
            // Only a curtain panel type named exactly "Glazed" is taken; without one symbol stays
            // null.
            foreach (FamilySymbol fs in ZenneZo.Utils.GetElemOfCategory(doc, BuiltInCategory.OST_CurtainWallPanels))
            {
                if (fs.Name == "Glazed")
                {
                    symbol = fs;
                    break;
                }
            }
            BoundingBoxXYZ bboxPanel = ontwerpVlak.get_Geometry(option).GetBoundingBox();
            // doc.Delete returns the ids of every element removed with the wall, including its
            // profile sketch; after the rollback these ids point at the restored elements again.
            ICollection<ElementId> ids = doc.Delete(wand.Id);
            transAlt.RollBack();

            Sketch skt = null;

            foreach (ElementId id in ids)
            {
                skt = doc.GetElement(id) as Sketch;
                if (skt != null)
                {
                    break;
                }
            }

            // With the origin zeroed the panel transform only rotates, so it turns local offsets
            // into model-space displacements.
            Transform transform = ontwerpVlak.GetTransform();
            transform.Origin = XYZ.Zero;

            Curve Lijn = (wand.Location as LocationCurve).Curve;

            XYZ ll = Lijn.GetEndPoint(0);
            XYZ ur = Lijn.GetEndPoint(1);

            Element typeelement = wand.WallType;                                    
                      
            typeelement.get_Geometry(option);

            double actual_z = 0.0;
            // Base Offset gives the Z of the wall bottom; 0 when the parameter is missing.
            param = wand.get_Parameter("Base Offset");
            if (param != null)
            {
                actual_z = param.AsDouble();
            }

            XYZ origin = new XYZ(0, 0, actual_z);

            // Without a writable "Unconnected Height" the wall cannot grow, so a dialog is shown
            // and nothing changes.
            param = wand.get_Parameter("Unconnected Height");
            if (param == null || param.IsReadOnly)
            {
                TaskDialog dlg =
                    new TaskDialog("Ontwerpkozijn")
                    {
                        MainInstruction = "Plaats deur",
                        MainContent = "De afmeting van het kozijn kan niet worden aangepast omdat deze\naan de bovenkant begrensd wordt door de verdiepingshoogte.\nDe deur wordt daarom aangepast aan de afmeting van de opening.",
                        CommonButtons = TaskDialogCommonButtons.Cancel,
                        DefaultButton = TaskDialogResult.Cancel
                    };
                dlg.Show();


                return;
            }
            double height = param.AsDouble();

            XYZ center = (bboxPanel.Max + bboxPanel.Min) / 2;
            XYZ vDim = bboxPanel.Max - bboxPanel.Min;

            double hDim = vDim.Z;
            double lDim = vDim.X;

            List<CurtainGridLine> toprow = new List<CurtainGridLine>();

            // Grid lines starting above a level 0.2 below the panel top count as the top row, and
            // the nearest becomes stijl_boven. Example: panel top at Z 10 gives mp 9.8; lines at
            // 10.2 and 12 both join toprow, and 10.2 (0.4 away) wins over 12 (2.2 away).
            double mp = bboxPanel.Max.Z - 0.2;
            //
            // Bepaal de hoeveelheid die de hoogte vergroot/verkleind wordt bij gelijknamige start en eindpunten.
            double hdiffVal = -1;
            foreach (ElementId Id in wand.CurtainGrid.GetUGridLineIds())
            {
                CurtainGridLine stijl = doc.GetElement(Id) as CurtainGridLine;
                if (stijl != null)
                {
                    XYZ location = stijl.FullCurve.GetEndPoint(0);

                    // Location.Z is compared with mp, a Z value, so this distance is the height
                    // difference.
                    double locdiff = System.Math.Abs(mp - location.Z);

                    // -1 marks that no candidate has been taken yet.
                    if (mp < location.Z)
                    {
                        if ((-1 == hdiffVal) || locdiff < hdiffVal)
                        {
                            hdiffVal = locdiff;
                            stijl_boven = stijl;
                        }
                        toprow.Add(stijl);
                    }
                }
            }

            List<CurtainGridLine> leftrow = new List<CurtainGridLine>();
            List<CurtainGridLine> rightrow = new List<CurtainGridLine>();
            //
            double lp_left = bboxPanel.Min.X + 0.2;
            double lp_right = bboxPanel.Max.X - 0.2;
            double locdist = 0.0;
            double lldiffVal = -1;
            double llldiffVal = -1;
            //

            foreach (ElementId Id in wand.CurtainGrid.GetVGridLineIds())
            {
                CurtainGridLine stijl = doc.GetElement(Id) as CurtainGridLine;
                if (stijl != null)
                {
                    XYZ location = stijl.FullCurve.GetEndPoint(0);

                    locdist = System.Math.Abs(lp_left - location.X);

                    if (location.X < lp_left)
                    {
                        if ((-1 == lldiffVal) || locdist < lldiffVal)
                        {
                            lldiffVal = locdist;
                            stijl_lin = stijl;
                        }

                        leftrow.Add(stijl);
                    }


                    locdist = System.Math.Abs(lp_right - location.X);

                    if (location.X > center.X)
                    {
                        if ((-1 == llldiffVal) || locdist < llldiffVal)
                        {
                            stijl_rechts = stijl;
                            llldiffVal = locdist;
                        }

                        rightrow.Add(stijl);
                    }

                }
            }
            //Default waarden
            XYZ new_start = ll;
            XYZ new_end = ur;
            XYZ new_top = origin + new XYZ(0, 0, height);

            double delta_links = 0;
            double delta_rechts = 0;
            double delta_boven = 0;
            double delta_onder = 0;

            // Fixed margins are added to the dialog size: 100 on top with a top grid line, 122
            // without, and 45 per side with a side grid line, 67 without; the bottom adds 0.
            if (stijl_boven == null)
            {
                delta_boven = 122;
            }
            else
            {
                new_top = stijl_boven.FullCurve.GetEndPoint(0);
                delta_boven = 100;
            }
            if (stijl_lin == null)
            {
                delta_links = 67;
            }
            else
            {
                new_start = stijl_lin.FullCurve.GetEndPoint(0);
                delta_links = 45;
            }
            if (stijl_rechts == null)
            {
                delta_rechts = 67;
            }
            else
            {
                new_end = stijl_rechts.FullCurve.GetEndPoint(0);
                delta_rechts = 45;
            }

            // Current opening: height from the wall bottom to the top line, width between the
            // chosen side points in plan (Z dropped), defaulting to the wall ends.
            hDim = new_top.Z - origin.Z;
            new_start = new XYZ(new_start.X, new_start.Y, 0);
            new_end = new XYZ(new_end.X, new_end.Y, 0);
            lDim = new_start.DistanceTo(new_end);

            // Requested size in model units: dialog size plus margins, divided by
            // ZenneZo.Utils.Feet.
            double newheight = (PragmaRamenLijstDialoog.getYSize() + delta_onder + delta_boven) / ZenneZo.Utils.Feet;
            double newwidth = (PragmaRamenLijstDialoog.getXSize() + delta_links + delta_rechts) / ZenneZo.Utils.Feet;

            // Growth is split evenly over both sides. Example: new width 4 and current width 3
            // give new_lr 0.5 to the right and new_lb -0.5 to the left; the height changes by
            // newheight - hDim.
            double new_hmin = newheight - hDim;
            double new_lr = (newwidth - lDim) / 2;
            double new_lb = -new_lr;

            bool fixedh = PragmaRamenLijstDialoog.mFixedSize;     //hoogte hangt af van panelniveaus
            bool fixedw = PragmaRamenLijstDialoog.mFixedSize;     //breedte hangt af van panelniveaus

            // fixedh starts from mFixedSize but is turned off when there is no top line or the
            // wall height is below newheight plus the number of top-row lines.
            if (stijl_boven == null || height - (newheight + toprow.Count) < 0)
            {
                fixedh = false;
            }

            // horizontale verdeling.
            // controleer de breedte

            if (stijl_lin != null && stijl_rechts != null)
            {
                // With both side lines, fixedw is turned off when the wall length is below
                // newwidth plus the counts of left and right lines.
                if (Lijn.Length - (newwidth + leftrow.Count + rightrow.Count) < 0)
                {
                    fixedw = false;
                }

                // When only one side may stretch, the whole growth goes to that side. Example:
                // new_lr 0.5 and new_lb -0.5 with mRekLinks give new_lb -1 and new_lr 0.
                if (PragmaRamenLijstDialoog.mRekLinks != PragmaRamenLijstDialoog.mRekRechts)
                {
                    if (PragmaRamenLijstDialoog.mRekLinks)
                    {
                        if (Lijn.Length - (newwidth + leftrow.Count * 2) < 0)
                        {
                            fixedw = false;
                        }
                        new_lb -= new_lr;
                        new_lr = 0;
                    }
                    else
                    {
                        if (Lijn.Length - (newwidth + rightrow.Count * 2) < 0)
                        {
                            fixedw = false;
                        }
                        new_lr -= new_lb;
                        new_lb = 0;
                    }
                }
            }


            // dan wel de randsteunen. vervang door een deel dikke kozijnstijl.
            else if (stijl_lin == null && stijl_rechts == null)
            {
                // No side lines at all: width cannot be fixed, so the wall ends move instead.
                fixedw = false;
            }
            else if (stijl_lin == null)
            {
                // Only a right line: the whole width change goes to the right while the width
                // stays fixed.
                if (Lijn.Length - (newwidth + rightrow.Count) < 0)
                {
                    fixedw = false;
                }

                if (fixedw)
                {
                    new_lr -= new_lb;
                    new_lb = 0;
                }

            }
            else if (stijl_rechts == null)
            {
                // Only a left line: the whole width change goes to the left while the width stays
                // fixed.
                if (Lijn.Length - (newwidth + leftrow.Count) < 0)
                {
                    fixedw = false;
                }
                if (fixedw)
                {
                    new_lb -= new_lr;
                    new_lr = 0;
                }
            }

            // Offsets in panel coordinates: Z for the top, X for each side.
            XYZ uWintTop = new XYZ(0, 0, new_hmin);
            XYZ uWintLeft = new XYZ(new_lb, 0, 0);
            XYZ uWintRight = new XYZ(new_lr, 0, 0);

            XYZ winttop = transform.OfPoint(uWintTop);
            XYZ wintleft = transform.OfPoint(uWintLeft);
            XYZ wintright = transform.OfPoint(uWintRight);

            // Second transaction: builds the changed profile, then either rebuilds the wall or
            // moves grid lines, and finally adjusts height and ends.
            transAlt.Start("kozijnvorm wijzigen");

            List<Curve> points = new List<Curve>();
            if (skt != null)
            {
                try
                {
                    Curve curve = null;

                    XYZ start = null;
                    XYZ end = null;

                    // Only the first loop of the sketch profile is used; each line's end points
                    // are moved by TestModify when they lie at or beyond the relevant grid line,
                    // other curves are kept as they are.
                    CurveArray array = (skt.Profile[0]);
                    for (int c = 0; c < array.Size; c++)
                    {
                        curve = array[c];

                        start = curve.GetEndPoint(0);
                        end = curve.GetEndPoint(1);

                        if (curve is Line)
                        {
                            if (fixedh && stijl_boven != null)
                            {
                                double toph = stijl_boven.FullCurve.GetEndPoint(0).Z;

                                // With a fixed height only points near the chosen top line move;
                                // otherwise each top-row line is tested in turn.
                                TestModify(fixedh, ref start, start.Z, toph, winttop, ref newKozijn);
                                TestModify(fixedh, ref end, end.Z, toph, winttop, ref newKozijn);
 
                            }
                            else
                            {
                                foreach (CurtainGridLine stijl in toprow)
                                {
                                    double toph = stijl.FullCurve.GetEndPoint(0).Z;
                                    TestModify(fixedh, ref start, start.Z, toph, winttop, ref newKozijn);
                                    TestModify(fixedh, ref end, end.Z, toph, winttop, ref newKozijn);
                                }
                            }

                            if (fixedw && stijl_lin != null)
                            {
                                double left = stijl_lin.FullCurve.GetEndPoint(0).X;

                                TestModify(fixedw, ref start, start.X, left, wintleft, ref newKozijn);
                                TestModify(fixedw, ref end, end.X, left, wintleft, ref newKozijn);
                            }
                            else
                            {
                                foreach (CurtainGridLine stijl in leftrow)
                                {
                                    double left = stijl.FullCurve.GetEndPoint(0).X;
                                    TestModify(fixedh, ref start, start.X, left, wintleft, ref newKozijn);
                                    TestModify(fixedh, ref end, end.X, left, wintleft, ref newKozijn);
                                }
                            }

                            if (fixedw && stijl_rechts != null)
                            {
                                double right = stijl_rechts.FullCurve.GetEndPoint(0).X;

                                TestModify(fixedw, ref start, start.X, right, wintright, ref newKozijn);
                                TestModify(fixedw, ref end, end.X, right, wintright, ref newKozijn);

                            }
                            else
                            {
                                foreach (CurtainGridLine stijl in rightrow)
                                {
                                    double right = stijl.FullCurve.GetEndPoint(0).X;
                                    TestModify(fixedh, ref start, start.X, right, wintright, ref newKozijn);
                                    TestModify(fixedh, ref end, end.X, right, wintright, ref newKozijn);
                                }
                            }

                            // A line rebuilt from its possibly moved ends; newKozijn becomes true
                            // as soon as any end moved.
                            Curve c1 = Line.CreateBound(start, end);
                            points.Add(c1);
                        }
                        else
                        {
                            points.Add(curve);
                        }
                    }
                }
                catch (Exception exc)
                {
                    exc.ToString();
                }
            }

            try
            {
                // A. Aanpaswaarde 1 (breedte/hoogte) ong. gelijk => Maak nieuwe wand met kopie voegverdelingen
                //      toprow, leftrow, rightrow
                if (newKozijn)
                {
                    // A moved sketch point means a new wall is made from the changed profile; the
                    // active panel is cleared until the matching new panel is found below.
                    KozijnenDockCommand.vlakActief = null;
                    // The new wall keeps the old wall's type, level and orientation and is
                    // committed before copying data, so its grid and panels exist for the next
                    // step.
                    Wall wand2 = Autodesk.Revit.DB.Wall.Create(doc, points, wand.WallType.Id, wand.LevelId, false, wand.Orientation);
                    transAlt.Commit();

                    // Copy over wall parameters
                    transAlt.Start("copy data");
                    // Each old panel's type is remembered in lstOldPanels and the panel is
                    // switched to the "Glazed" type; the remembered type is given back to the
                    // matching new panel below.
                    List<KeyValuePair<FamilyInstance, FamilySymbol>> lstOldPanels = new List<KeyValuePair<FamilyInstance, FamilySymbol>>();

                    foreach (ElementId Id in wand.CurtainGrid.GetPanelIds())
                    {
                        FamilyInstance aPanel = doc.GetElement(Id) as FamilyInstance;
                        lstOldPanels.Add(new KeyValuePair<FamilyInstance, FamilySymbol>(aPanel, aPanel.Symbol));
                        aPanel.Symbol = symbol;
                    }

                    foreach (ElementId Id in wand.CurtainGrid.GetUGridLineIds())
                    {

                        CurtainGridLine cgl = doc.GetElement(Id) as CurtainGridLine;
                        // The start of the first segment is read before the line is moved, and the
                        // new wall's grid line is added at that point.
                        XYZ start_point = cgl.AllSegmentCurves[0].GetEndPoint(0);
                        if (fixedh && stijl_boven != null)
                        {
                            ElementTransformUtils.MoveElement(doc, cgl.Id, winttop);
                        }
                        else
                        {
                            foreach (CurtainGridLine stijl in toprow)
                            {
                                ElementTransformUtils.MoveElement(doc, cgl.Id, winttop);
                            }
                        }
                        CurtainGridLine new_line = wand2.CurtainGrid.AddGridLine(cgl.IsUGridLine, start_point, false);
                        try
                        {
                            // Segments skipped in the old line are removed from the copy; a
                            // failure shows a message and the next line continues.
                            foreach (Curve Lijn_segment in cgl.SkippedSegmentCurves)
                            {
                                new_line.RemoveSegment(Lijn_segment);
                            }
                        }
                        catch (Exception exc)
                        {
                            exc.ToString();
                            TaskDialog.Show("Fout", "Kopieren kalf segment is niet gelukt.");
                        }
                    }

                    foreach (ElementId Id in wand.CurtainGrid.GetVGridLineIds())
                    {

                        CurtainGridLine cgl = doc.GetElement(Id) as CurtainGridLine;
                        if (fixedw && stijl_lin != null)
                        {
                            ElementTransformUtils.MoveElement(doc, cgl.Id, wintleft);
                        }
                        else
                        {
                            foreach (CurtainGridLine stijl in leftrow)
                            {
                                ElementTransformUtils.MoveElement(doc, cgl.Id, wintleft);
                            }
                        }

                        if (fixedw && stijl_rechts != null)
                        {
                            ElementTransformUtils.MoveElement(doc, cgl.Id, wintright);
                        }
                        else
                        {
                            foreach (CurtainGridLine stijl in rightrow)
                            {
                                ElementTransformUtils.MoveElement(doc, cgl.Id, wintright);
                            }
                        }

                        XYZ start_point = cgl.AllSegmentCurves[0].GetEndPoint(0);
                        CurtainGridLine new_line = wand2.CurtainGrid.AddGridLine(cgl.IsUGridLine, start_point, false);
                        try
                        {
                            foreach (Curve Lijn_segment in cgl.SkippedSegmentCurves)
                            {
                                new_line.RemoveSegment(Lijn_segment);
                            }
                        }
                        catch (Exception exc)
                        {
                            exc.ToString();
                            TaskDialog.Show("Fout", "Kopieren stijl segment is niet gelukt.");
                        }
                    }

                    // Kozijn vlak
                    foreach (ElementId Id in wand2.CurtainGrid.GetPanelIds())
                    {
                        // A new panel takes the type of the old panel whose bounding box corners
                        // match within 0.01 on every axis; the first match wins.
                        FamilyInstance aPanel2 = doc.GetElement(Id) as FamilyInstance;
                        BoundingBoxXYZ bboxPanel2 = aPanel2.get_Geometry(option).GetBoundingBox();
                        Location loc = aPanel2.Location;

                        foreach (KeyValuePair<FamilyInstance, FamilySymbol> fip in lstOldPanels)
                        {
                            FamilyInstance fi = fip.Key;
                            BoundingBoxXYZ bbox = fi.get_Geometry(option).GetBoundingBox();
                            const double nearOverlapEntryThreshold = 0.01;
                            if (bbox.Min.IsAlmostEqualTo(bboxPanel2.Min, nearOverlapEntryThreshold)
                                && bbox.Max.IsAlmostEqualTo(bboxPanel2.Max, nearOverlapEntryThreshold))
                            {
                                // The new panel matching the old active panel becomes vlakActief.
                                if (fi.Id == ontwerpVlak.Id)
                                {
                                    KozijnenDockCommand.vlakActief = aPanel2;
                                }
                                aPanel2.Symbol = fip.Value;

                                PragmaXml pxml = null;
                                if (PragmaXml.getXData(fip.Key.Symbol, out pxml))
                                {
                                    PragmaXml.setXData(aPanel2.Symbol, pxml);
                                }
                                break;
                            }
                        }
                    }

                    // The old wall is deleted and the new one becomes the active wall and the
                    // target of the height and width changes below.
                    doc.Delete(wand.Id);
                    wand = wand2;
                    KozijnenDockCommand.WandActief = wand;
                }
                else
                {
                    // No sketch point moved: the grid lines are moved directly by the same
                    // offsets.
                    if (fixedh && stijl_boven != null)
                    {
                        ElementTransformUtils.MoveElement(doc, stijl_boven.Id, winttop);
                    }
                    else
                    {
                        foreach (CurtainGridLine stijl in toprow)
                        {
                            ElementTransformUtils.MoveElement(doc, stijl.Id, winttop);
                        }
                    }

                    if (fixedw && stijl_lin != null)
                    {
                        ElementTransformUtils.MoveElement(doc, stijl_lin.Id, wintleft);
                    }
                    else
                    {
                        foreach (CurtainGridLine stijl in leftrow)
                        {
                            ElementTransformUtils.MoveElement(doc, stijl.Id, wintleft);
                        }
                    }
                    if (fixedw && stijl_rechts != null)
                    {
                        ElementTransformUtils.MoveElement(doc, stijl_rechts.Id, wintright);
                    }
                    else
                    {
                        foreach (CurtainGridLine stijl in rightrow)
                        {
                            ElementTransformUtils.MoveElement(doc, stijl.Id, wintright);
                        }
                    }
                }

                // B. Aanpaswaarde 2 (breedte/hoogte) ong. gelijk
                // Hoogte
                if (!fixedh)
                {
                    // A size that is not fixed is taken up by the wall itself: the height grows by
                    // new_hmin.
                    param = wand.get_Parameter("Unconnected Height");
                    param.Set(height + new_hmin);
                }
                if (!fixedw)
                {
                    // The wall ends move by the side offsets: start by wintleft, end by wintright.
                    XYZ lp = ll + wintleft;
                    XYZ rp = ur + wintright;
                    (wand.Location as LocationCurve).Curve = Line.CreateBound(lp, rp);
                }
                transAlt.Commit();
            }
            catch (Exception exc)
            {
                exc.ToString();
                // Any failure in the second transaction shows a message, and Commit is not
                // reached.
                TaskDialog.Show("Fout", "Windstemming is niet gelukt.");
            }
        }

        /// <summary>
        /// Moves pnt by disp when ptPos lies at or beyond pos minus 0.1, and for a fixed size only
        /// within 0.1 of pos. Example: pos 10, ptPos 10.05 moves in both modes; ptPos 12 moves only
        /// when not fixed. A zero displacement returns false without touching the flag; otherwise
        /// the returned value is the accumulated newKozijn flag.
        /// </summary>
        private bool TestModify(bool fixedSize, ref XYZ pnt, double ptPos, double pos, XYZ disp, ref bool newKozijn)
        {
            if (disp.IsAlmostEqualTo(XYZ.Zero))
            {
                return false;
            }

            double delta = 0.1;
            if (ptPos >= pos - delta)
            {
                if (!fixedSize || ptPos <= pos + delta)
                {
                    pnt = pnt + disp;
                    newKozijn = true;
                }
            }
            return newKozijn;
        }

        public void adjustDoorFrameSize2()
        {
        }

        /// <summary>
        /// Box over the start points of the face's lines only; end points are not looked at.
        /// Example: starts (0,0,0), (2,1,0) and (1,3,0) give ll (0,0,0) and ur (2,3,0). Null or
        /// empty input sets both to the origin and returns false.
        /// </summary>
        public static bool getQuickBBoxOf(PragmaVlak vlak, out XYZ ll, out XYZ ur)
        {
            if (vlak == null || vlak.Count() <= 0)
            {
                ll = new XYZ(0, 0, 0);
                ur = new XYZ(0, 0, 0);

                return false;
            }

            double d = 0;
            double minx = d, miny = d, minz = d;
            double maxx = d, maxy = d, maxz = d;

            for (int c = 0; c < vlak.Count(); c++)
            {
                XYZ p = vlak.ElementAt(c).startPoint();
                if (0 == c)
                {
                    minx = maxx = p.X;
                    miny = maxy = p.Y;
                    minz = maxz = p.Z;
                }
                else
                {
                    if (p.X < minx)
                    {
                        minx = p.X;
                    }
                    if (p.X > maxx)
                    {
                        maxx = p.X;
                    }
                    if (p.Y < miny)
                    {
                        miny = p.Y;
                    }
                    if (p.Y > maxy)
                    {
                        maxy = p.Y;
                    }
                    if (p.Z < minz)
                    {
                        minz = p.Z;
                    }
                    if (p.Z > maxz)
                    {
                        maxz = p.Z;
                    }
                }
            }

            ll = new XYZ(minx, miny, minz);
            ur = new XYZ(maxx, maxy, maxz);

            return true;
        }


        /// <summary>
        /// Same computation for a plain list of lines.
        /// </summary>
        public static bool getQuickBBoxOf(List<PragmaLine> vlak, out XYZ ll, out XYZ ur)
        {
            if (vlak == null || vlak.Count() <= 0)
            {
                ll = new XYZ(0, 0, 0);
                ur = new XYZ(0, 0, 0);

                return false;
            }

            double d = 0;
            double minx = d, miny = d, minz = d;
            double maxx = d, maxy = d, maxz = d;

            for (int c = 0; c < vlak.Count(); c++)
            {
                XYZ p = vlak.ElementAt(c).startPoint();
                if (0 == c)
                {
                    minx = maxx = p.X;
                    miny = maxy = p.Y;
                    minz = maxz = p.Z;
                }
                else
                {
                    if (p.X < minx)
                    {
                        minx = p.X;
                    }
                    if (p.X > maxx)
                    {
                        maxx = p.X;
                    }
                    if (p.Y < miny)
                    {
                        miny = p.Y;
                    }
                    if (p.Y > maxy)
                    {
                        maxy = p.Y;
                    }
                    if (p.Z < minz)
                    {
                        minz = p.Z;
                    }
                    if (p.Z > maxz)
                    {
                        maxz = p.Z;
                    }
                }
            }

            ll = new XYZ(minx, miny, minz);
            ur = new XYZ(maxx, maxy, maxz);

            return true;
        }

        /// <summary>
        /// adjustCurtainWall
        /// functie verbreedt de ontwerpvlak aan de aangegeven kant met de gegeven marge.
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="side"></param>
        /// <param name="wand"></param>
        /// <param name="disp"></param>
        /// <param name="bpnt"></param>
        /// <param name="mid"></param>
        public void adjustCurtainWall(UIDocument uidoc, int side, ref Wall wand, XYZ disp, XYZ bpnt, XYZ mid)
        {
            // side is a bit set: 1 changes the height by disp.Z and returns; otherwise 2 moves the
            // wall start and 4 the wall end. Example: side 6 with disp (0.5,0,0) moves the start
            // +0.5 in X and, because bit 2 is also set, the end -0.5, shortening the wall by 1.
            XYZ start, end;

            Document doc = uidoc.Document;
            LocationCurve lijnLocatie = wand.Location as LocationCurve;

            Transform translate = Transform.CreateTranslation(disp);
            start = lijnLocatie.Curve.GetEndPoint(0);
            end = lijnLocatie.Curve.GetEndPoint(1);

            Transaction transAlt = new Transaction(uidoc.Document);

            transAlt.Start("SOLRADEX: Verwijder, zoek sketch van een wand");
            // Delete then roll back, as in adjustDoorFrameSize, to find the wall's sketch without
            // changing the model.
            ICollection<ElementId> ids = doc.Delete(wand.Id);
            transAlt.RollBack();

            //Eerst kijken naar de wand zelf of we de hoogte en de breedte moeten wijzigen
            Sketch skt = null;
            foreach (ElementId Id in ids)
            {
                skt = doc.GetElement(Id) as Sketch;
                if (skt != null)
                {
                    break;
                }
            }

            Parameter param = wand.get_Parameter("Unconnected Height");
            // New height is the current Unconnected Height plus disp.Z.
            double newheight = param.AsDouble() + disp.Z;

            // Height
            if (1 == (side & 1)) 
            {   // N = 00000 0001 => 1
                if (param == null)
                {
                    return;
                }
                // A read-only height gives the dialog and no change.
                if (param.IsReadOnly)
                {
                    TaskDialog dlg =
                      new TaskDialog("Ontwerpkozijn")
                      {
                          MainInstruction = "Plaats deur",
                          MainContent = "De afmeting van het kozijn kan niet worden aangepast omdat deze\naan de bovenkant begrensd wordt door de verdiepingshoogte.\nDe deur wordt daarom aangepast aan de afmeting van de opening.",
                          CommonButtons = TaskDialogCommonButtons.Cancel,
                          DefaultButton = TaskDialogResult.Cancel
                      };
                    dlg.Show();

                    return;
                }

                // Pas sketch aan 
                if (skt != null)
                {

                    LocationCurve location = lijnLocatie;
                    XYZ Sp = location.Curve.GetEndPoint(0);
                    XYZ Ep = location.Curve.GetEndPoint(1);

                    XYZ l = null;
                    XYZ z = null;

                    XYZ vk = new XYZ(0.5, 0, 0);

                    List<Curve> pts = new List<Curve>();

                    Curve curve = null;
                    try
                    {
                        CurveArray array = (skt.Profile[0]);
                        for (int c = 0; c < array.Size; c++)
                        {
                            curve = array[c];

                            l = curve.GetEndPoint(0);
                            z = curve.GetEndPoint(1);

                            if (curve is Line)
                            {
                                Curve c1 = Line.CreateBound(l, z);
                                pts.Add(c1);
                            }
                            else
                            {
                                pts.Add(curve);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        exc.ToString();
                    }
                }

                // Only the height parameter is written for bit 1; the location line is left as is.
                transAlt.Start("Aanpassen hoogte van de wand");
                // The actual height where wall contrainsts will appear
                param.Set(newheight);
                transAlt.Commit();
                return;
            }
            else if ((2 == (side & 2)) || (4 == (side & 4)))
            {
                // Pas sketch aan 
                if (skt != null)
                {

                    LocationCurve location = lijnLocatie;
                    XYZ Sp = location.Curve.GetEndPoint(0);
                    XYZ Ep = location.Curve.GetEndPoint(1);

                    XYZ l = null;
                    XYZ z = null;

                    XYZ vk = new XYZ(0.5, 0, 0);

                    List<Curve> pts = new List<Curve>();

                    Curve curve = null;
                    try
                    {
                        CurveArray array = (skt.Profile[0]);
                        for (int c = 0; c < array.Size; c++)
                        {
                            curve = array[c];

                            l = curve.GetEndPoint(0);
                            z = curve.GetEndPoint(1);

                            if ((System.Math.Abs(l.X - Sp.X) >= 0.01) && (System.Math.Abs(l.X - Ep.X) >= 0.01))
                            {
                                translate.OfPoint(l);
                            }
                            if ((System.Math.Abs(z.X - Sp.X) >= 0.01) && (System.Math.Abs(z.X - Ep.X) >= 0.01))
                            {
                                translate.OfPoint(z);
                            }

                            if (curve is Line)
                            {
                                Curve c1 = Line.CreateBound(l, z);
                                pts.Add(c1);
                            }
                            else
                            {
                                pts.Add(curve);
                            }
                        }

                    }
                    catch (Exception exc)
                    {
                        exc.ToString();
                    }
                }

                // Bit 2: the start point moves by disp.
                if (2 == (side & 2))
                {
                    start = translate.OfPoint(start);
                }
                // Bit 4: the end moves by disp, or by -disp when bit 2 is also set, so the two
                // ends move in opposite directions.
                if (4 == (side & 4))
                {
                    // End of the wall
                    if (2 == (side & 2))
                    {
                        // (is == Left)
                        disp *= -1;       // Omgekeerde richting  
                    }

                    translate = Transform.CreateTranslation(disp);

                    XYZ End = end + disp;

                    end = translate.OfPoint(end);
                }
            }

            // Writes the new location line in its own transaction.
            Transaction t = new Transaction(uidoc.Document);

            t.Start("SOLRADEX: Aanpassen begin en eindpunt van een wand");
            Line line = Line.CreateBound(start, end);
            lijnLocatie.Curve = line;
            t.Commit();
        }

        /// <summary>
        /// Variant of adjustCurtainWall with the same bit meanings. For bit 1 it looks for the
        /// wall's profile sketch and its highest horizontal line; when a sketch exists it returns
        /// after that search, so the height parameter is only changed for walls without one.
        /// </summary>
        public void adjustCurtainWall2(int side, Wall wand, XYZ disp, UIDocument uidoc)
        {
            XYZ start, end;
            LocationCurve lijnLocatie = null;
            Line Lijn = null;
            if (1 == (side & 1))
            {

                Transaction trans = new Transaction(uidoc.Document);
                trans.Start("SOLRADEX: Verwijder, zoek sketch van een wand");

                ICollection<ElementId> ids = uidoc.Document.Delete(wand.Id);
                trans.RollBack();

                Sketch skt = null;
                foreach (ElementId Id in ids)
                {
                    if (skt == null)
                    {
                        skt = uidoc.Document.GetElement(Id) as Sketch;
                    }
                }
                if (skt != null)
                {

                    Curve found_curve = null;
                    {
                        // Get the horizontal line with the biggest y-value as this line is the top.

                        double high_y = -1e+300;

                        found_curve = null;

                        try
                        {
                            foreach (Curve curve in skt.Profile[0])
                            {

                                start = curve.GetEndPoint(0);
                                end = curve.GetEndPoint(1);

                                // Horizontal means the ends differ in Z by at most 0.01; a later
                                // curve replaces the current pick when its start lies higher.
                                if (System.Math.Abs(start.Z - end.Z) <= 0.01)        //only take horizontal lines
                                {
                                    if (null == found_curve)
                                    {
                                        high_y = (end.Z + start.Z) * 0.5;
                                        found_curve = curve;
                                    }
                                    else if (start.Z > high_y)
                                    {
                                        high_y = (end.Z + start.Z) * 0.5;
                                        found_curve = curve;
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            exc.ToString();
                        }
                    }
                    if (null != found_curve)
                    {
                        // disp only has a z component in this case
                        Transform translatie = Transform.CreateTranslation(disp);
                        found_curve = found_curve.CreateTransformed(translatie);
                    }
                    return;
                }

                //Nu aanpassen wand
                Parameter param = wand.get_Parameter("Unconnected Height");
                if (param == null)
                {
                    return;
                }
                if (param.IsReadOnly)
                {
                    TaskDialog dlg =
                      new TaskDialog("Ontwerpkozijn")
                      {
                          MainInstruction = "Plaats deur",
                          MainContent = "De afmeting van het kozijn kan niet worden aangepast omdat deze\naan de bovenkant begrensd wordt door de verdiepingshoogte.\nDe deur wordt daarom aangepast aan de afmeting van de opening.",
                          CommonButtons = TaskDialogCommonButtons.Cancel,
                          DefaultButton = TaskDialogResult.Cancel
                      };
                    dlg.Show();

                    return;
                }

                // Height grows by disp.Z in its own transaction.
                double h = param.AsDouble() + disp.Z;

                // Control height
                Transaction t = new Transaction(uidoc.Document);
                t.Start("SOLRADEX: Aanpassen hoogte van de wand.");
                param.Set(h);
                t.Commit();
                return;
            }
            // if side = left or right
            lijnLocatie = wand.Location as LocationCurve;
            start = lijnLocatie.Curve.GetEndPoint(0);
            end = lijnLocatie.Curve.GetEndPoint(1);

            Transform translate = null;

            // The same end moves as in adjustCurtainWall: start by disp for bit 2, end by disp or
            // -disp for bit 4.
            if (2 == (side & 2))         // left side
            {
                translate = Transform.CreateTranslation(disp);

                start = translate.OfPoint(start);
            }
            if (4 == (side & 4))        // right side
            {
                if (2 == (side & 2))
                    // (is == Left)
                    disp *= -1;       // Omgekeerde richting  

                translate = Transform.CreateTranslation(disp);
                end = translate.OfPoint(end);
            }

            Transaction t2 = new Transaction(uidoc.Document);

            t2.Start("SOLRADEX: Aanpassen begin en eindpunt van een wand");
            Lijn = Line.CreateBound(start, end);
            lijnLocatie.Curve = Lijn;
            t2.Commit();
        }

        /// <summary>
        /// Moves the top of a face: the wall height changes through adjustCurtainWall side 1, and
        /// each horizontal grid line at or above the face top moves by the same displacement. When
        /// disp.Y is positive the wall height is changed before the lines move, otherwise after.
        /// </summary>
        public void adjustFullCurtainGridVertical(Document doc, ref Wall wand, XYZ disp, PragmaVlak vlak,
                    Transform mat, XYZ bpnt, UIDocument uidoc)
        {
            XYZ ll, ur;
            ur = null;
            bool changed = false;
            bool neg = false;

            if (!getQuickBBoxOf(vlak, out ll, out ur))
            {
                return;
            }

            // disp is local; ucs2Wcs with rela true turns it into a model displacement without the
            // base point.
            XYZ p = ucs2Wcs(disp, true);

            if (disp.Y > 0)
            {
                neg = true;
            }

            if (neg)
            {
                adjustCurtainWall(uidoc, 1, ref wand, p, bpnt, ur);
            }
            //  aanpassing van vlakvullingen en voegtussenkalven

            Transaction t = new Transaction(uidoc.Document, "SOLRADEX: Verplaats tussenkalven");
            t.Start();
            foreach (ElementId Id in wand.CurtainGrid.GetUGridLineIds())
            {
                CurtainGridLine Element = doc.GetElement(Id) as CurtainGridLine;
                Curve l = Element.FullCurve;

                if (l != null)
                {
                    XYZ a, b;

                    a = wcs2Ucs(l.GetEndPoint(0), false);
                    b = wcs2Ucs(l.GetEndPoint(1), false);

                    XYZ lp = b - a;
                    lp = lp.Normalize();

                    // Lines more vertical than horizontal in local coordinates are skipped.
                    if (System.Math.Abs(lp.X) < System.Math.Abs(lp.Y))
                    {
                        continue;
                    }

                    // Only lines whose local mid Y is at most 0.01 below ur.Y, or above it, move.
                    // Example: ur.Y 2.0: a line at 1.995 moves, a line at 1.5 stays.
                    if (((b.Y + a.Y) * 0.5) + 0.01 < ur.Y)
                    {
                        continue;
                    }
                    // Locked grid lines are unlocked first so they can be moved.
                    if (Element.Lock)
                    {
                        Element.Lock = false;
                    }
                    ElementTransformUtils.MoveElement(doc, Element.Id, p);
                    changed = true;
                }
            }

            // Commits only when a line moved; otherwise the transaction is rolled back.
            if (changed)
            {
                t.Commit();
            }
            else
            {
                t.RollBack();
            }
            if (!neg)
            {
                adjustCurtainWall(uidoc, 1, ref wand, p, bpnt, ur);
            }


        }
        /// <summary>
        /// Moves the sides of a face: vertical grid lines at or left of the face's left edge move
        /// by the displacement, those at or right of its right edge by the opposite displacement,
        /// and the wall ends follow through adjustCurtainWall side 6. When disp.X is negative the
        /// wall ends change before the lines, otherwise after.
        /// </summary>
        public void adjustFullCurtainGridHorizontal(Document doc, ref Wall wand, XYZ disp, PragmaVlak vlak,
                   Transform mat, XYZ bpnt, UIDocument uidoc)
        {
            XYZ ll, ur, p, pp;
            ur = null;
            bool changed = false;
            bool neg = false;
            bool posi = false;


            // wand ophogen / verlagen
            if (!getQuickBBoxOf(vlak, out ll, out ur))
            {
                return;
            }
            neg = posi = false;

            // p and pp are the model displacement and its opposite, matching side 6 in
            // adjustCurtainWall, where the start moves by p and the end by -p.
            p = ucs2Wcs(disp, true);    //ll.x negatief
            pp = ucs2Wcs(-disp, true);

            // wand ophogen / verlagen

            if (disp.X < 0)
            {
                neg = true;
            }
            if (neg)
            {
                adjustCurtainWall(uidoc, 6, ref wand, p, bpnt, ur);
            }

            // horizontale wand 
            Transaction t = new Transaction(uidoc.Document, "SOLRADEX: Verplaats tussenkalven");
            t.Start();
            foreach (ElementId Id in wand.CurtainGrid.GetVGridLineIds())
            {

                CurtainGridLine Element = doc.GetElement(Id) as CurtainGridLine;
                Curve l = Element.FullCurve;

                if (l != null)
                {
                    XYZ a, b;

                    a = wcs2Ucs(l.GetEndPoint(0), false);
                    b = wcs2Ucs(l.GetEndPoint(1), false);

                    XYZ lp = b - a;
                    lp = lp.Normalize();

                    // Lines more horizontal than vertical in local coordinates are skipped.
                    if (System.Math.Abs(lp.X) > System.Math.Abs(lp.Y))
                        continue;



                    // Left test with a 0.01 tolerance: a mid X below ll.X + 0.01 moves by p.
                    // Example: ll.X 0 moves a line at 0.005 but not one at 0.5.
                    if (((b.X + a.X) * 0.5) - 0.01 < ll.X)
                    {
                        if (Element.Lock)
                        {
                            Element.Lock = false;
                        }
                        ElementTransformUtils.MoveElement(doc, Element.Id, p);
                        changed = true;
                    }
                    // Right test: a mid X above ur.X - 0.01 moves by pp; a line meeting both tests
                    // is moved twice.
                    if (((b.X + a.X) * 0.5) + 0.01 > ur.X)
                    {
                        if (Element.Lock)
                        {
                            Element.Lock = false;
                        }
                        ElementTransformUtils.MoveElement(doc, Element.Id, pp);
                        changed = true;
                    }

                }
            }
            if (changed)
            {
                t.Commit();
            }
            else
            {
                t.RollBack();
            }
            if (!neg)
            {
                adjustCurtainWall(uidoc, 6, ref wand, p, bpnt, ur);
            }
        }
        #endregion

        #region Selectie Filters
        /// <summary>
        /// Lets only curtain-kind walls be picked; null and every other element are refused.
        /// </summary>
        public class CurtainWallElementFilter : ISelectionFilter
        {
            public bool AllowElement(Element elem)
            {
                if (elem == null)
                {
                    return false;
                }
                bool ok = (elem is Wall);
                if (ok && (elem as Wall).WallType.Kind != WallKind.Curtain)
                {
                    ok = false;
                }

                return ok;
            }
            /// <summary>
            /// AllowReference returns false, so only element picks pass this filter.
            /// </summary>
            public bool AllowReference(Reference reference, XYZ position)
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts panels, any family instance and anything in the curtain panels category;
        /// AllowReference accepts every reference.
        /// </summary>
        public class SelectPanel : ISelectionFilter
        {

            public bool AllowElement(Element elem)
            {

                if (elem is Panel)
                    return true;

                if (elem is FamilyInstance)
                    return true;

                // The category id value is compared with the numeric value of
                // OST_CurtainWallPanels.
                if (elem.Category != null && ZenneZo.Utils.GetIdValue(elem.Category.Id) == (int)BuiltInCategory.OST_CurtainWallPanels)
                    return true;

                return false;
            }

            public bool AllowReference(Reference refer, XYZ pos)
            {
                return true;
            }
        }

        #endregion
    }
}
