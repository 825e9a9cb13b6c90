/*
 * Runs the sheet, schedule and view commands of the request handler, and exports sheets and views
 * to PDF and DWG. The simple commands check ApplicationDoc and then forward to m_Sheets or
 * m_Schedules. The export fills AfdrukLijst with the active sheet or view when the list is empty.
 * It prints each item through m_Sheets over two rounds while a progress dialog reports progress
 * and can stop the run. It then checks the produced PDFs with ControleerPdfLayout and can rename,
 * combine and open the output. Shared state lives in SheetCommon statics (SourceSheet, SourceView,
 * wait times, default printer) and in m_Sheets counters, which the export resets at its start and
 * clears at its end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.Exceptions;

using TelroRix.Kozijn;
using ZenneZo;
using DhRevitCommonUI2023;
using Microsoft.Win32;
using System.Printing;
using LanlaVo.Navigator.UI;

namespace LanlaVo.Navigator
{
    public partial class RequestHandler : IExternalEventHandler
    {
        /*********************************
         * Afdrukblad commands
         *********************************/

        private void ToonAfdrukblad(string text)
        {
            // Picks the sheet to show. A valid ActieveAfdrukIndx takes the record directly;
            // otherwise ActieveAfdruk is looked up in m_Sheets.Sheets, first against the last
            // record and then by a scan from the start. The found index stays in a local copy. If
            // no record matches, SheetCommon.SourceSheet is left unchanged while vSheet is still
            // updated and shown.
            if (ApplicationDoc != null)
            {
                List<SheetCommon.SheetRecord> sheets = this.m_Sheets.Sheets;
                if (sheets != null)
                {
                    int ActieveAfdrukIndx = this.ActieveAfdrukIndx;
                    ViewSheet vSheet;

                    // Out of range covers -1, which the export sets before each print, as well as
                    // an index left over from a longer list.
                    if ((ActieveAfdrukIndx < 0) || (ActieveAfdrukIndx >= sheets.Count))
                    {
                        vSheet = this.ActieveAfdruk;
                        if (vSheet == null)
                        {
                            // With neither a valid index nor an ActieveAfdruk there is nothing to
                            // show.
                            return;
                        }

                        // Controleer op duplicate
                        if ((sheets.Count > 0) && (sheets[sheets.Count - 1].ViewSheet.Id == vSheet.Id))
                        {
                            // A sheet that matches the last record gets its index without a scan,
                            // e.g. 19 for a list of 20 records.
                            ActieveAfdrukIndx = sheets.Count - 1;
                            SheetCommon.SourceSheet = sheets[ActieveAfdrukIndx].ViewSheet;
                        }
                        else
                        {
                            // Linear scan by ElementId; the first match wins and ends the loop.
                            int indx = 0;
                            foreach (SheetCommon.SheetRecord record in sheets)
                            {
                                if (record.ViewSheet.Id == vSheet.Id)
                                {
                                    ActieveAfdrukIndx = indx;
                                    SheetCommon.SourceSheet = sheets[ActieveAfdrukIndx].ViewSheet;
                                    break;
                                }
                                indx++;
                            }
                        }
                    }
                    else
                    {
                        // A valid index takes the sheet from its record and makes it the source
                        // sheet for the property update below.
                        vSheet = m_Sheets.Sheets[ActieveAfdrukIndx].ViewSheet;
                        SheetCommon.SourceSheet = vSheet;
                    }
                    // Title blocks
                    FilteredElementCollector titleBlocks = this.m_Sheets.TitleBlocks(ApplicationDoc);

                    // The project number strings start empty and are filled through ref. The scale
                    // sync settings are passed as local copies. The last argument is true here,
                    // while the export passes false for the same call.
                    bool resetZichtbareElem = true;
                    string ProjectnummerHoofd = "";
                    string ProjectnummerSuf = "";
                    bool syncSchaalNLRSParameter = SynchroniseerSchaalNLRSParameter;
                    bool syncSchaalNLRSParameterInclLegends = SynchroniseerSchaalNLRSParameterInclLegends;
                    SheetCommon.AfdrukbladEigenschappenBijwerken(m_Sheets, vSheet, titleBlocks, ref ProjectnummerHoofd, ref ProjectnummerSuf, syncSchaalNLRSParameter, syncSchaalNLRSParameterInclLegends, ref resetZichtbareElem, true);

                    // The sheet is shown only after its title block properties were updated.
                    this.m_Sheets.ShowSheet(vSheet);
                }
            }
        }

        /// <summary>
        /// Refreshes the properties of all sheets in m_Sheets; it does nothing when no document is
        /// open or the sheet list is not loaded.
        /// </summary>
        private void UpdateAfdrukbladen(string text)
        {
            if (ApplicationDoc != null && m_Sheets.Sheets != null)
            {
                SheetCommon.UpdateAllAfdrukbladenEigenschappen(m_Sheets, 50);
            }
        }

        /*********************************
         * Tabel commands 
         *********************************/

        private void MaakNieuweTabel(string text)
        {
            if (ApplicationDoc != null)
            {
                this.m_Schedules.CreateNewSchedule();
            }
        }
        /// <summary>
        /// Duplicates the selected table entry. A record with a ViewSchedule is duplicated as a
        /// view, and any other record (legend or drafting view) is duplicated with its annotations.
        /// ActieveTabelIndx is used directly as an index, so it must lie within the schedule list
        /// when this runs.
        /// </summary>
        private void DupliceerTabel(string text)
        {
            if (ApplicationDoc != null)
            {
                List<SchedulesCommon.ScheduleRecord> schedules = m_Schedules.Schedules;
                if (schedules != null)
                {
                    int ActieveTabelIndx = this.ActieveTabelIndx;
                    if (schedules[ActieveTabelIndx].ViewSchedule != null)
                    {
                        DupliceerActieveView("Dupliceer tabel");
                    }
                    else
                    {
                        DupliceerMetAnnotatieActieveView("Dupliceer legend or drafting view");
                    }
                }
            }
        }

        private void MaakNieuweLegenda(string text)
        {
            if (ApplicationDoc != null)
            {
                this.m_Schedules.CreateNewLegend();
            }
        }

        private void MaakKeynoteLegenda(string text)
        {
            if (ApplicationDoc != null)
            {
                this.m_Schedules.CreateNewKeyNoteLegend();
            }
        }

        private void MaakNieuweMaterialTakeof(string text)
        {
            if (ApplicationDoc != null)
            {
                this.m_Schedules.CreateNewMaterialTakeof();
            }
        }

        private void MaakNieuweSheetlist(string text)
        {
            if (ApplicationDoc != null)
            {
                this.m_Schedules.CreateNewSheetlist();
            }
        }

        private void MaakNieuweNoteBlock(string text)
        {
            if (ApplicationDoc != null)
            {
                this.m_Schedules.CreateNewNoteBlock();
            }
        }

        private void MaakNieuweViewlist(string text)
        {
            if (ApplicationDoc != null)
            {
                this.m_Schedules.CreateNewViewlist();
            }
        }

        private void MaakNieuweDraftingView(string text)
        {
            if (ApplicationDoc != null)
            {
                this.m_Schedules.CreateNewDraftingView();
            }
        }

        /// <summary>
        /// Returns only ids, so callers fetch each element themselves with GetElement.
        /// </summary>
        private ICollection<ElementId> GetDraftingViews(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(ViewDrafting)).ToElementIds();
        }

        /// <summary>
        /// Returns the first drafting view whose getViewName equals naam exactly, or null when none
        /// matches. Each candidate costs a GetElement call, so a miss walks every drafting view.
        /// </summary>
        private ViewDrafting GetViewDraftingByName(string naam)
        {
            ViewDrafting v = null;

            foreach (var vtype in GetDraftingViews(ApplicationDoc))
            {
                // The ids come from a ViewDrafting filter, so the cast to View yields a view here.
                if ((ApplicationDoc.GetElement(vtype) as View).getViewName() == naam)
                {
                    v = ApplicationDoc.GetElement(vtype) as ViewDrafting;
                    break;
                }
            }            

            return v;
        }

        /// <summary>
        /// OfClass(View) passes derived view classes as well, such as sheets and schedules.
        /// </summary>
        private ICollection<ElementId> GetViews(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(View)).ToElementIds();
        }

        /// <summary>
        /// Linear search for the first view that matches both the requested ViewType and the exact
        /// name. A legend named X is therefore not returned when a rendering named X is asked for.
        /// The result is null when nothing matches.
        /// </summary>
        private View GetViewByName(string naam, ViewType vwtype)
        {
            View v = null;

            foreach (var vtype in GetViews(ApplicationDoc))
            {
                View vw = ApplicationDoc.GetElement(vtype) as View;
                if ( vw.ViewType == vwtype && vw.getViewName() == naam)
                {
                    v = ApplicationDoc.GetElement(vtype) as View;
                    break;
                }
            }

            return v;
        }

        /// <summary>
        /// Deletes the selected table entry by trying, in order, the record's schedule, legend,
        /// drafting view and rendering view. The first kind that resolves is deleted and the rest
        /// are not tried.
        /// </summary>
        private void VerwijderTabel(string text)
        {
            if (ApplicationDoc != null)
            {
                List<SchedulesCommon.ScheduleRecord> schedules = m_Schedules.Schedules;
                if (schedules != null)
                {
                    int ActieveTabelIndx = this.ActieveTabelIndx;
                    ViewSchedule vSchedule = schedules[ActieveTabelIndx].ViewSchedule;
                    if (vSchedule != null)
                    {
                        m_Schedules.DeleteSchedule(ApplicationDoc, vSchedule);
                    }
                    else
                    {
                        View vLegend = schedules[ActieveTabelIndx].ViewLegend;
                        if (vLegend == null)
                        {
                            // When the record holds no legend view, a legend named like
                            // ActieveTabel is looked up instead, so ActieveTabel has to carry the
                            // view name of the selected entry.
                            vLegend = GetViewByName(ActieveTabel, ViewType.Legend);
                        }
                        if (vLegend != null)
                        {
                            m_Schedules.DeleteLegend(ApplicationDoc, vLegend);
                        }
                        else
                        {
                            ViewDrafting vDrafting = schedules[ActieveTabelIndx].ViewDrafting;
                            if (vDrafting == null)
                            {
                                // The same name fallback for drafting views, using the
                                // drafting-only lookup.
                                vDrafting = GetViewDraftingByName(ActieveTabel);
                            }
                            if (vDrafting != null)
                            {
                                m_Schedules.DeleteDrafting(ApplicationDoc, vDrafting);
                            }
                            else
                            {
                                View vRendering = schedules[ActieveTabelIndx].ViewRendering;
                                if (vRendering == null)
                                {
                                    // This is the last fallback; if no rendering view matches
                                    // either, nothing is deleted and no message is shown.
                                    vRendering = GetViewByName(ActieveTabel, ViewType.Rendering);
                                }
                                if (vRendering != null)
                                    m_Schedules.DeleteRendering(ApplicationDoc, vRendering);
                            }
                        }
                    }
                }
            }
        }

        private void MaakNieuwAfdrukblad(string text)
        {
            if (ApplicationDoc != null)
            {
                m_Sheets.CreateNewSheet();
            }
        }

        /// <summary>
        /// Renames the selected sheet to NieuwAfdrukNr and NieuweAfdrukNaam through m_Sheets. A
        /// negative index returns before anything changes.
        /// </summary>
        private void WijzigAfdrukbladNaam(string text)
        {
            if (ApplicationDoc != null)
            {
                List<SheetCommon.SheetRecord> sheets = m_Sheets.Sheets;
                if (sheets != null)
                {
                    int ActieveAfdrukIndx = this.ActieveAfdrukIndx;
                    if (ActieveAfdrukIndx < 0)
                    {
                        return;
                    }
                    ViewSheet vSheet = sheets[ActieveAfdrukIndx].ViewSheet;
                    if (vSheet != null)
                    {
                        string oldName = vSheet.Name.ToString();
                        string newSheetNr = NieuwAfdrukNr;
                        string newSheetName = NieuweAfdrukNaam;
                        m_Sheets.RenameSheet(ApplicationDoc, vSheet, newSheetNr, newSheetName, false);
                    }
                }
            }
        }

        private void VerwijderAfdrukblad(string text)
        {
            if (ApplicationDoc != null)
            {
                List<SheetCommon.SheetRecord> sheets = this.m_Sheets.Sheets;
                if (sheets != null)
                {
                    int ActieveAfdrukIndx = this.ActieveAfdrukIndx;
                    // Guards both the lower and the upper bound.
                    if (ActieveAfdrukIndx >= 0 && ActieveAfdrukIndx < sheets.Count)
                    {
                        ViewSheet vSheet = sheets[ActieveAfdrukIndx].ViewSheet;
                        if (vSheet != null)
                        {
                            m_Sheets.DeleteSheet(ApplicationDoc, vSheet);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sends the texts and position to the progress dialog and returns ProcessVoortzetten,
        /// which callers store to decide whether to go on. Without a dialog it returns true, so
        /// callers continue. Toelichting2 is set before the progress value and Toelichting1 after
        /// it.
        /// </summary>
        public static bool ZetVoortgang(frmVoortgangsDialoog voortgang, int Totaal, int indx, string toelichting1="", string toelichting2="") 
        {
            bool bReturn = true;
            if (voortgang != null )
            {
                voortgang.SetToelichting2(toelichting2);
                voortgang.SetProgress(Totaal, indx);
                voortgang.SetToelichting1(toelichting1);
                bReturn = voortgang.ProcessVoortzetten;
                // Setting TopMost to true and then back to false raises the dialog above other
                // windows once without pinning it on top.
                voortgang.TopMost = true;
                voortgang.TopMost = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Builds the full DWG output path for one view. The DWG location and name settings are
        /// used, each falling back to its PDF counterpart when empty. The directory and file name
        /// are composed by BestandsnaamSamenstelling. For a view that is not a sheet, the ViewSheet
        /// member is null.
        /// </summary>
        private string GetDWGBestand(View bronview)
        {
            string DWGBestandLocatie = string.Empty;
            string DWGBestand = string.Empty;
            DWGBestandLocatie = LocatieAfdrukkenDWG;
            if (string.IsNullOrEmpty(DWGBestandLocatie))
            {
                // Use Location PDF as the output location for DWG
                DWGBestandLocatie = LocatieAfdrukkenPDF;
            }
            DWGBestand = BestandsnaamAfdrukkenDWG;
            if (string.IsNullOrEmpty(DWGBestand))
            {
                // Use Name PDF file as the output name for DWG
                DWGBestand = BestandsnaamAfdrukkenPDF;
            }

            BestandsnaamSamenstelling BestandslocatieConstructor = new BestandsnaamSamenstelling
            {
                doc = this.ApplicationDoc,
                View = bronview,
                ViewSheet = (bronview as ViewSheet),
                BestandslocatieConfiguratie = DWGBestandLocatie,
                BestandsnaamConfiguratie = DWGBestand
            };

            string fileextension = ".dwg";
            string projectloc = BestandslocatieConstructor.ProjectLocatie;
            string fileloc = BestandslocatieConstructor.Bestandslocatie;
            string filename = BestandslocatieConstructor.Bestandsnaam + fileextension;
            // Path.GetFullPath normalises the combined path and resolves a relative location
            // against the current directory.
            return Path.GetFullPath(Path.Combine(fileloc, filename));        }

        /// <summary>
        /// Exports views instead of sheets. With an empty print list it adds the active view and
        /// then runs the same export as for sheets. Because the list is no longer empty, the export
        /// does not also add the active sheet.
        /// </summary>
        private void ViewsExporteren(string text)
        {
            if (AfdrukLijst == null || AfdrukLijst.Count <= 0)
            {
                AfdrukLijst = new List<AfdrukLijstItem>();

                // Voeg actieve view toe
                if (ActieveView == null || !ActieveView.IsValidObject)
                {
                    this.ActieveView = m_appDoc.ActiveView;
                }
                if (ActieveView != null)
                {
                    // Neem de actieve view op als te bedrukken view
                    var nwItem = new AfdrukLijstItem()
                    {
                        Id = ActieveView.Id,
                        InTweedeRonde = false 
                    };
                    AfdrukLijst.Add(nwItem);
                }
            }
            AfdrukbladenExporteren(text);
        }
        
        /// <summary>
        /// Reads the print wait time with 1000 ms as the default and derives half and third values
        /// from it. The division is done on integers before rounding, so 1000 gives 500 and 333,
        /// and 1001 also gives 500 and 333.
        /// </summary>
        private void SetWaitTimes()
            {
            SheetCommon.DefaultWaitTime = 1000;
            int WaitTime = SOLRADEXProjectUtils.GetPrintAfhandelWachttijd(SheetCommon.DefaultWaitTime);
            SheetCommon.DefaultWaitTime = WaitTime;
            SheetCommon.DefaultHalfWaitTime = Convert.ToInt32(Math.Round((double)(WaitTime / 2)));
            SheetCommon.DefaultThirdWaitTime = Convert.ToInt32(Math.Round((double)(WaitTime / 3))) ;
            
            }

        /// <summary>
        /// Main export. Each AfdrukLijst item is a sheet or view id, and sheets with viewports are
        /// deferred to a second round. Every processed item advances GemaakteAfdrukken, which
        /// drives the progress dialog, the mid-run PDF checks and the renaming afterwards. PDF
        /// output goes through the printer made the Windows default here; the finally block
        /// restores the previous default. Combining is off while printing and is restored
        /// afterwards from the dialog checkbox, when the combined PDF is built from
        /// m_Sheets.PDFAfdrukken.
        /// </summary>
        private void AfdrukbladenExporteren(string text)
        {
            if (ApplicationDoc != null && m_Sheets != null)
            {
                frmVoortgangsDialoog pVoortgang = null;
                // m_Sheets gets this handler and fresh counters, and the settings set here apply
                // to every print of the run.
                this.m_Sheets.Handler = this;
                this.m_Sheets.TotaalAfdrukken = 0;
                this.m_Sheets.GemaakteAfdrukken = 0;
                this.m_Sheets.AfdrukFoutMelden = true;
                this.m_Sheets.VectorProcessing = this.GebruikVectorProcessing;
                // The DWG export setup is refreshed once before printing, so all items of the run
                // use the same setup name.
                if (this.AfdrukExportDWG)
                {
                    m_Sheets.ExportSetupName = this.ExportSetupName;
                    SOLRADEXProjectUtils.updateAutoCADExportSetup(this.ApplicationDoc, this.ExportSetupName);
                }
                int indxNaPrintHeroverTitlebar = 0;
                SetWaitTimes();
                // The default margin of 2 can be overridden by project settings. It sets how many
                // of the newest PDFs the mid-run layout check leaves alone.
                int MargePrintHeroverTitlebar = 2;
                MargePrintHeroverTitlebar = SOLRADEXProjectUtils.GetPrintAfhandelMarge(MargePrintHeroverTitlebar);
                SheetCommon.SOLRADEXBasisFormaatGebruiken = SOLRADEXProjectUtils.GetPrintGebruikSOLRADEXBasisGrootFormaat(SheetCommon.SOLRADEXBasisFormaatGebruiken);
                // Makes the ASDpdfprinter the Windows default printer for the run. The finally
                // block puts SheetCommon.StandaardWindowsPrinter back when the default differs
                // afterwards.
                SheetCommon.ZetASDPDFPrinterAlsStandaard(this.ApplicationDoc, this.m_Sheets.ASDpdfprinter.Name, true);
                SheetCommon.SetDoCompleteFirst(this.m_Sheets.ASDpdfprinter.Name, false);


                // Title blocks
                FilteredElementCollector titleBlocks = this.m_Sheets.TitleBlocks(ApplicationDoc);


                bool isAfgedrukt = true; 
                string WritingToFile = string.Empty;
                // Clears printer state and PDF bookkeeping from an earlier run, so PDFAfdrukken
                // only lists files made in this run.
                this.m_Sheets.ASDpdfprinter.Reset();
                this.m_Sheets.ViewPDF = false;
                this.m_Sheets.WritingToFile = string.Empty;
                if (m_Sheets.PDFAfdrukken != null)
                {
                    m_Sheets.PDFAfdrukken.Clear();
                }
                if (m_Sheets.CurrentPDFAfdruk != null)
                {
                    m_Sheets.CurrentPDFAfdruk.Filename = string.Empty;
                }
                
                // Saves the combine setting and switches combining off while printing. At the end
                // it is set again from the booklet checkbox, which starts from this saved value.
                bool AfgedrukteComibeerPDF = m_Sheets.CombineerPDFAfdrukken;
                m_Sheets.CombineerPDFAfdrukken = false;

                try
                {
                    // Voeg actieve afdruk toe als er geen afdrukken geselect zijn
                    if (AfdrukLijst == null || AfdrukLijst.Count <= 0)
                    {
                        AfdrukLijst = new List<AfdrukLijstItem>();

                        // Voeg actieve afdruk toe
                        if (ActieveAfdruk != null)
                        {
                            // Neem de actieve afdruk op als afdruk 
                            var nwItem = new AfdrukLijstItem()
                            {
                                Id = ActieveAfdruk.Id,
                                InTweedeRonde = false
                            };
                            AfdrukLijst.Add(nwItem);
                        }
                    }

                    if (AfdrukLijst != null)
                    {
                        this.m_Sheets.AfdrukProcesvoortzetten = true;

                        this.m_Sheets.TotaalAfdrukken = AfdrukLijst.Count;
                        // Each print counts four progress steps: with 3 items the total is 12 and
                        // the index moves through 0, 4, 8 and 12.
                        this.m_Sheets.VoortgangTotaal = (this.m_Sheets.TotaalAfdrukken) * 4;
                        this.m_Sheets.VoortgangIndex = (this.m_Sheets.GemaakteAfdrukken) * 4;
                        int AantalVerwerkt = this.m_Sheets.GemaakteAfdrukken + 1;
                        this.m_Sheets.AantalTekst = "Afdruk " + (AantalVerwerkt).ToString() + " van " + this.m_Sheets.TotaalAfdrukken.ToString();
                        this.m_Sheets.ToelichtingTekst = string.Empty;

                        // start voortgangsdialoog
                        pVoortgang = new frmVoortgangsDialoog();
                        // These options apply to PDF only. The booklet checkbox appears only with
                        // more than one print, and both checkboxes start from the saved settings.
                        if (this.AfdrukExportPDF)
                        {
                            if (this.m_Sheets.TotaalAfdrukken > 1)
                            {
                                pVoortgang.Check1Text = "Maak PDF boekje";
                                pVoortgang.Check1Visible = true;
                                pVoortgang.Check1 = AfgedrukteComibeerPDF;
                            }
                            else
                            {
                                pVoortgang.Check1Visible = false;
                            }
                            pVoortgang.Check2Text = "Open locatie PDF bestanden";
                            pVoortgang.Check2Visible = true;
                            pVoortgang.Check2 = OpenLocatieNaAfdrukken;
                        }
                        else
                        {
                            pVoortgang.Check1Visible = false;
                            pVoortgang.Check2Visible = false;
                        }

                        m_Sheets.Voortgang = pVoortgang;
                        pVoortgang.TopMost = false;
                        pVoortgang.Show();

                        // The first call shows "Afdruk 1 van N" before anything prints, and the
                        // user can stop the run from this point.
                        this.m_Sheets.AfdrukProcesvoortzetten =  ZetVoortgang(pVoortgang, this.m_Sheets.VoortgangTotaal, this.m_Sheets.VoortgangIndex, this.m_Sheets.AantalTekst, this.m_Sheets.ToelichtingTekst);
                        
                        if (this.m_Sheets.CombineerPDFAfdrukken)
                        {
                            this.m_Sheets.AantalAfdrukkenTeCombineren = AfdrukLijst.Count;
                        }
                        else
                        {
                            this.m_Sheets.AantalAfdrukkenTeCombineren = 0;
                        }

                        int indx = 0;

                        // Two rounds over the same list. Round 0 prints items that are not
                        // flagged, and flags each sheet with viewports instead of printing it.
                        // Round 1 prints only the flagged items. A sheet with 3 viewports is
                        // therefore printed after all sheets without viewports and all plain
                        // views.
                        for (int ronde = 0; ronde < 2; ronde++)
                        {
                            foreach (AfdrukLijstItem item in AfdrukLijst)
                            {
                                if (!item.InTweedeRonde || ronde != 0)
                                {
                                    // In round 1, unflagged items were already handled in round 0
                                    // and are skipped.
                                    if (!item.InTweedeRonde && ronde > 0)
                                    { continue; }

                                    bool isBladAfgedrukt = false;
                                    // ActieveAfdruk is overwritten for each item, so after the run
                                    // it holds the last item looked up, or null for a view.
                                    ActieveAfdruk = ApplicationDoc.GetElement(item.Id) as ViewSheet;
                                    if (ActieveAfdruk != null && ronde == 0 && ActieveAfdruk.GetAllViewports().Count > 0)
                                    { 
                                        // A deferred sheet gets no print, no progress step and no
                                        // increase of indx in this round.
                                        item.InTweedeRonde=true;
                                    }
                                    else
                                    {
                                        if (ActieveAfdruk == null)
                                        {
                                            // An item that is not a sheet is taken as a plain
                                            // view. SourceView keeps its value while sheets are
                                            // printed, but the code below prefers SourceSheet
                                            // whenever it is set.
                                            this.ActieveView = ApplicationDoc.GetElement(item.Id) as View;
                                            SheetCommon.SourceView = this.ActieveView;
                                        }
                                        SheetCommon.SourceSheet = ActieveAfdruk;

                                        // Om foute resultaten te voorkomen
                                        if ((SheetCommon.SourceSheet != null) || (SheetCommon.SourceView != null))
                                        { ActieveAfdrukIndx = -1; }

                                        // Progress before printing names the item about to be
                                        // made, e.g. "Afdruk 2 van 5" while GemaakteAfdrukken is
                                        // 1.
                                        this.m_Sheets.VoortgangIndex = (this.m_Sheets.GemaakteAfdrukken) * 4;
                                        AantalVerwerkt = this.m_Sheets.GemaakteAfdrukken + 1;
                                        this.m_Sheets.AantalTekst = "Afdruk " + (AantalVerwerkt).ToString() + " van " + this.m_Sheets.TotaalAfdrukken.ToString();

                                        this.m_Sheets.AfdrukProcesvoortzetten = ZetVoortgang(pVoortgang, this.m_Sheets.VoortgangTotaal, this.m_Sheets.VoortgangIndex, this.m_Sheets.AantalTekst, this.m_Sheets.ToelichtingTekst);

                                        string abspath = string.Empty;
                                        if ((SheetCommon.SourceSheet != null) || (SheetCommon.SourceView != null))
                                        {
                                            if (AfdrukExportPDF)
                                            {
                                                // Gathers the elements on the sheet and updates its
                                                // title block properties before printing. The last
                                                // argument is false here, unlike the true used when
                                                // a sheet is shown.
                                                this.m_Sheets.SetElementsOnSheet(SheetCommon.SourceSheet);
                                                bool resetZichtbareElem2 = true;
                                                string ProjectnummerHoofd2 = "";
                                                string ProjectnummerSuf2 = "";
                                                bool syncSchaalNLRSParameter = SynchroniseerSchaalNLRSParameter;
                                                bool syncSchaalNLRSParameterInclLegends = SynchroniseerSchaalNLRSParameterInclLegends;
                                                SheetCommon.AfdrukbladEigenschappenBijwerken(m_Sheets, SheetCommon.SourceSheet, titleBlocks, ref ProjectnummerHoofd2, ref ProjectnummerSuf2, syncSchaalNLRSParameter, syncSchaalNLRSParameterInclLegends, ref resetZichtbareElem2, false);

                                                // A sheet records its title as Bron. For a plain
                                                // view, the paper size settings for view prints are
                                                // copied to m_Sheets before printing.
                                                Element PrintView = SheetCommon.SourceSheet;
                                                if (PrintView != null)
                                                { AfdrukLijst[indx].Bron = SheetCommon.SourceSheet.Title; }
                                                if (PrintView == null)
                                                {
                                                    PrintView = SheetCommon.SourceView;
                                                    this.m_Sheets.AfdrukformaatVoorView = this.AfdrukFormaatVoorViewAfdruk;
                                                    this.m_Sheets.AfdrukformaatVoorViewBreedte = this.AfdrukFormaatVoorViewBreedte;
                                                    this.m_Sheets.AfdrukformaatVoorViewHoogte = this.AfdrukFormaatVoorViewHoogte;
                                                }
                                                // Returns the written PDF path, or empty on failure.
                                                // WritingToFile is passed by ref and is later the
                                                // base for renaming and combining.
                                                abspath = this.m_Sheets.PrintViewWithSize(ApplicationDoc, PrintView, ref WritingToFile, "" );
                                                AfdrukLijst[indx].PDFBestandsnaam = abspath;
                                                isBladAfgedrukt = !string.IsNullOrEmpty(abspath);
                                            }
                                        }
                                        // indx counts items processed over both rounds, and it
                                        // also addresses AfdrukLijst for Bron and PDFBestandsnaam
                                        // above.
                                        indx++;

                                        // Werk voortgangsdialoog bij
                                        m_Sheets.GemaakteAfdrukken = indx;
                                        this.m_Sheets.VoortgangIndex = (this.m_Sheets.GemaakteAfdrukken) * 4;
                                        this.m_Sheets.AantalTekst = "Afdruk " + this.m_Sheets.GemaakteAfdrukken.ToString() + " van " + this.m_Sheets.TotaalAfdrukken.ToString();
                                        this.m_Sheets.ToelichtingTekst = abspath;
                                        // ZetVoortgang is asked again only while the run
                                        // continues, so once stopped the flag stays false.
                                        if (this.m_Sheets.AfdrukProcesvoortzetten)
                                        {
                                            this.m_Sheets.AfdrukProcesvoortzetten = ZetVoortgang(pVoortgang, this.m_Sheets.VoortgangTotaal, this.m_Sheets.VoortgangIndex, this.m_Sheets.AantalTekst, this.m_Sheets.ToelichtingTekst);
                                        }

                                        // A stop leaves the item loop and marks the export as not
                                        // printed. That skips renaming, combining and opening, and
                                        // shows the error dialog when AfdrukFoutMelden is set.
                                        if (!this.m_Sheets.AfdrukProcesvoortzetten)
                                        {
                                            isAfgedrukt = false;
                                            break;
                                        }
                                        // Without PDF export the DWG step runs for each item. With
                                        // PDF export it runs only when the PDF path came back
                                        // non-empty.
                                        if (!AfdrukExportPDF)
                                        {
                                            isBladAfgedrukt = true;
                                        }
                                        if (isBladAfgedrukt && this.AfdrukExportDWG)
                                        {
                                            if ((SheetCommon.SourceSheet != null) || (SheetCommon.SourceView != null))
                                            {
                                                View PrintView = SheetCommon.SourceSheet;
                                                if (PrintView == null)
                                                {
                                                    PrintView = SheetCommon.SourceView;
                                                }

                                                string DWGBestand = GetDWGBestand(PrintView);

                                                // If GetDWGBestand produced no path, the PDF path of
                                                // this item is used instead.
                                                if (string.IsNullOrEmpty(DWGBestand))
                                                {
                                                    // Use Name PDF file as the output name for DWG
                                                    DWGBestand = abspath;
                                                }
                                                if (!string.IsNullOrEmpty(DWGBestand))
                                                {
                                                    // The target folder is created when missing, and the
                                                    // file name is passed without its extension.
                                                    string DWGLocatie = Path.GetDirectoryName(DWGBestand);
                                                    DWGLocatie = Path.GetFullPath(DWGLocatie);
                                                    if (!Directory.Exists(DWGLocatie))
                                                    {
                                                        Directory.CreateDirectory(DWGLocatie);
                                                    }

                                                    string filedwg = Path.GetFileNameWithoutExtension(DWGBestand);
                                                    // Each DWG is written in the R2013 format.
                                                    ACADVersion DWGVersion = ACADVersion.R2013;
                                                    if (m_Sheets.ExportSheetToAutoCAD(PrintView, DWGLocatie, filedwg, DWGVersion))
                                                    {
                                                        // WritingToFile takes the first DWG base path only
                                                        // when no PDF print filled it, so a DWG-only run
                                                        // still has a path for the steps after the loop.
                                                        if (string.IsNullOrEmpty(WritingToFile))
                                                        {
                                                            WritingToFile = (Path.Combine(DWGLocatie, filedwg));
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // A mid-run check runs once more prints exist than the
                                        // margin past the last checked point.
                                        // ControleerPdfLayout(Marge + 1) handles the older entries
                                        // and leaves the newest Marge + 1 untouched. With margin 2
                                        // and 5 entries, only the first two are checked.
                                        // indxNaPrintHeroverTitlebar then moves on by the number
                                        // finished, so the next check waits for further prints.
                                        if (AfdrukExportPDF && (this.m_Sheets.GemaakteAfdrukken > (indxNaPrintHeroverTitlebar) + MargePrintHeroverTitlebar))
                                        {
                                            int gewijzigd=0;
                                            gewijzigd = ControleerPdfLayout(MargePrintHeroverTitlebar+1);
                                            indxNaPrintHeroverTitlebar+= gewijzigd;
                                        }
                                        
                                    }
                                }
                            }
                            // After each round: wait DefaultWaitTime if anything was printed, then
                            // check all PDFs. If any is still not handled, wait five times as long
                            // and check once more; entries still unhandled after that are not
                            // retried in this round.
                            if (AfdrukExportPDF)
                            {
                                if (this.m_Sheets.GemaakteAfdrukken > 0)
                                {
                                    SheetCommon.wait(SheetCommon.DefaultWaitTime);
                                }
                                ControleerPdfLayout();
                                bool checkAfgerond = false;
                                if (this.m_Sheets.PDFAfdrukken != null && this.m_Sheets.PDFAfdrukken.Count > 0)
                                {
                                    foreach (var pdf in this.m_Sheets.PDFAfdrukken)
                                    {
                                        if (!pdf.Afgehandeld)
                                        {
                                            checkAfgerond = true;
                                        }
                                    }

                                    if (checkAfgerond)
                                    {
                                        SheetCommon.wait(5 * SheetCommon.DefaultWaitTime);
                                        ControleerPdfLayout();
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception marks the export as failed, which leads to the error dialog
                    // below; the message itself is not shown.
                    isAfgedrukt = false;
                    string Error = ex.Message;
                }
                finally
                {
                    // This runs even after an exception, so the Windows default printer changed at
                    // the start is restored. Vector processing is switched back on for the next
                    // run.
                    string CurrentWindowsPrinter = SheetCommon.GetDefaultWindowsPrinter();
                    if (!string.IsNullOrEmpty(SheetCommon.StandaardWindowsPrinter) && (SheetCommon.StandaardWindowsPrinter != CurrentWindowsPrinter))
                    {
                        SheetCommon.SetDefaultWindowsPrinter(SheetCommon.StandaardWindowsPrinter);
                    }
                    this.GebruikVectorProcessing = true;
                }
                // Checkbox values are read back only when visible, so a single PDF print leaves
                // the saved booklet setting unchanged.
                if (pVoortgang != null)
                {
                    if (pVoortgang.Check1Visible)
                    {
                        AfgedrukteComibeerPDF = pVoortgang.Check1;
                    }
                    if (pVoortgang.Check2Visible)
                    {
                        OpenLocatieNaAfdrukken = pVoortgang.Check2;
                    }
                    pVoortgang.Close();
                }
                // Timestamp for the fixed waits below, which sleep until 2 or 10 seconds have
                // passed since this moment.
                DateTime TestFileNieuwer = DateTime.Now;
                string AfdrukLoc = string.Empty;
                string WritePDFbestand = string.Empty; 
                
                if (isAfgedrukt && AfdrukLijst != null && AfdrukLijst.Count > 0)
                {
                    // In WritingToFile, "%04d" stands for the print number padded to four digits.
                    // After 3 prints, the file numbered 0003 is awaited first.
                    if (!m_Sheets.CombineerPDFAfdrukken && !string.IsNullOrEmpty(WritingToFile))
                    {
                        string renameStr = "%04d"; 
                        string filePath = WritingToFile;

                        string extTest = filePath;
                        extTest = extTest.Replace(renameStr, this.m_Sheets.GemaakteAfdrukken.ToString("D4"));
                        m_Sheets.WachtTotBestandGemaaktIs(extTest, 1);

                        // With renaming on, each file from 0001 up to the number of prints is
                        // awaited in list order.
                        if (m_Sheets.RenamePDFFiles)
                        {
                            var renameAfdruk = 1;
                            foreach (var teller in AfdrukLijst)
                            {
                                if (renameAfdruk <= m_Sheets.GemaakteAfdrukken)
                                {
                                    extTest = filePath;
                                    extTest = extTest.Replace(renameStr, renameAfdruk.ToString("D4"));
                                    m_Sheets.WachtTotBestandGemaaktIs(extTest, 1);
                                }
                                renameAfdruk++;
                            }
                        }
                        
                        // Sleeps in one-second steps until at least 2 seconds have passed since
                        // the timestamp; this blocks the calling thread.
                        while (TestFileNieuwer > DateTime.Now.AddSeconds(-2))
                        {
                            System.Threading.Thread.Sleep(1000);
                        }

                        if (m_Sheets.RenamePDFFiles)
                        {
                            RenamePDFFiles(filePath, m_Sheets.GemaakteAfdrukken);
                        }
                        // The folder to open comes from the first item's PDF path, or from
                        // WritingToFile when that path is empty.
                        AfdrukLoc = AfdrukLijst[0].PDFBestandsnaam;
                        if (string.IsNullOrEmpty(AfdrukLoc))
                        {
                            AfdrukLoc = filePath;
                        }
                        AfdrukLoc = System.IO.Path.GetDirectoryName(AfdrukLoc);
                        AfdrukLoc = Path.GetFullPath(AfdrukLoc);
                    }
                }

                // The combine choice from the dialog now applies and is stored back on m_Sheets.
                m_Sheets.CombineerPDFAfdrukken = AfgedrukteComibeerPDF;
                if (m_Sheets.CombineerPDFAfdrukken)
                {
                    if (isAfgedrukt && !string.IsNullOrEmpty(WritingToFile) && AfdrukLijst != null && AfdrukLijst.Count > 0)
                    {
                        string SamenPDFbestandsnaam = string.Empty;
                        System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
                        string path = AfdrukLijst[0].PDFBestandsnaam;
                        string Combinehoofdpath = Path.GetDirectoryName(path) ;
                        Combinehoofdpath = Path.GetFullPath(Combinehoofdpath);
                        // When the first PDF's folder contains SamengevoegdSubmap, that part is
                        // cut out to reach the parent folder, together with the character before
                        // it when its index is above 1. For "C:\Out\Los" with "Los" at index 7,
                        // characters 6 to 9 are removed, leaving "C:\Out".
                        if (!string.IsNullOrEmpty(m_Sheets.SamengevoegdSubmap))
                        {
                            if (Combinehoofdpath.IndexOf(m_Sheets.SamengevoegdSubmap) >= 0)
                            {
                                int indx = Combinehoofdpath.IndexOf(m_Sheets.SamengevoegdSubmap);
                                int SubLen = m_Sheets.SamengevoegdSubmap.Length;
                                if (indx > 1)
                                {
                                    indx--;
                                    SubLen++;
                                }
                                Combinehoofdpath = Combinehoofdpath.Remove(indx, SubLen);
                            }
                        }
                        // SamenCombinepath is that sub folder under the parent. It is the folder
                        // removed at the end when separate PDFs are not kept.
                        string SamenCombinepath = System.IO.Path.Combine(Combinehoofdpath, m_Sheets.SamengevoegdSubmap);

                        // The proposed name is the first PDF's name plus "_Samengevoegd.pdf", e.g.
                        // "Blad01.pdf" becomes "Blad01_Samengevoegd.pdf".
                        path = Path.GetFileNameWithoutExtension(path) + "_Samengevoegd.pdf";
                        path = System.IO.Path.Combine(Combinehoofdpath, path);
                        path = System.IO.Path.GetFullPath(path);

                        saveFileDialog1.FileName = System.IO.Path.GetFileName(path);
                        saveFileDialog1.DefaultExt = "pdf";
                        saveFileDialog1.ValidateNames = true;
                        saveFileDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(path);
                        saveFileDialog1.Filter = "Portable Document Format (.pdf)|*.pdf";

                        // Only after the user confirms does the code wait for the last file, wait
                        // until 10 seconds have passed since the timestamp, and apply the renaming
                        // with a count of 1. Cancelling leaves the combined name empty, so no
                        // combining takes place.
                        if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            m_Sheets.WachtTotBestandGemaaktIs(WritingToFile, 1);
                            while (TestFileNieuwer > DateTime.Now.AddSeconds(-10))
                            {
                                System.Threading.Thread.Sleep(1000);
                            }
                            SamenPDFbestandsnaam = saveFileDialog1.FileName;
                            if (m_Sheets.RenamePDFFiles)
                            {
                                RenamePDFFiles(WritingToFile, 1);
                            }
                        }


                        WritePDFbestand = SamenPDFbestandsnaam;
                        string CombineerPDFs= string.Empty;
                        foreach (var teller in m_Sheets.PDFAfdrukken)
                        {
                            CombineerPDFs += teller.Filename + ";";
                        }

                        // Each name is followed by ";", so the split yields a trailing empty
                        // entry. Two PDFs give three entries, and a single PDF gives two, which
                        // still passes the count check.
                        string[] files = CombineerPDFs.Split(';');
                        if (files != null && files.Count() > 1)
                        {
                            path = WritePDFbestand;
                            if (!string.IsNullOrEmpty(path))
                            {
                                // When combining succeeds and separate PDFs are not kept, each
                                // listed file that exists is deleted. The target itself is kept;
                                // the comparison ignores case.
                                if (m_Sheets.CombineMultiplePDFs(files, path))
                                {
                                    if (!m_Sheets.BehoudlossePDFs)
                                    {
                                        foreach (var teller in files)
                                        {
                                            if (!string.IsNullOrEmpty(teller) &&
                                                File.Exists(teller) && !teller.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                try
                                                {
                                                    File.Delete(teller);
                                                }
                                                catch (Exception ex) { string mess = ex.Message; }
                                            }
                                        }
                                    }
                                }
                                // WritePDFbestand keeps the chosen target even when combining
                                // returned false, so below it is opened only if the file exists.
                                WritePDFbestand = path;
                            }
                        }
                        if (!m_Sheets.BehoudlossePDFs)
                        {
                            // Directory.Delete without recursion throws if the folder is not
                            // empty; the folder is then kept.
                            if (Directory.Exists(SamenCombinepath))
                            {
                                try
                                {
                                    Directory.Delete(SamenCombinepath);
                                }
                                catch (Exception ex) { string mess = ex.Message; }
                            }
                        }
                    }
                }

                // After a successful run with opening enabled, an existing combined PDF is started
                // with Process.Start. Otherwise the print folder is opened in Explorer when it
                // exists.
                if (isAfgedrukt && OpenLocatieNaAfdrukken)
                {
                    if (!string.IsNullOrEmpty(WritePDFbestand) && File.Exists(WritePDFbestand))
                    {
                        Process.Start(WritePDFbestand);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(AfdrukLoc) && Directory.Exists(AfdrukLoc))
                        {
                            OpenLocatieMetVerkenner(AfdrukLoc);
                        }
                    }
                }
                // The lists are cleared, so the next export again falls back to the active sheet
                // or view unless a new selection is made.
                if (AfdrukLijst != null)
                {
                    AfdrukLijst.Clear();
                }
                if (m_Sheets != null && m_Sheets.PDFAfdrukken != null)
                {
                    m_Sheets.PDFAfdrukken.Clear();
                }
                // The dialog appears only after a stop or an exception, and only while
                // AfdrukFoutMelden is set; the flag is set to true at the start of each run.
                if (!isAfgedrukt && m_Sheets.AfdrukFoutMelden)
                {
                    TaskDialog afdrukFoutDialoog = new TaskDialog("Afdrukfout")
                    {
                        MainInstruction = "Fout bij het afdrukken van het afdrukblad.",
                        MainContent = "Het is niet gelukt het afdrukblad af te drukken.\nProbeer het opnieuw door het afdrukblad te sluiten en opnieuw te openen.",
                        CommonButtons = TaskDialogCommonButtons.Ok,
                        DefaultButton = TaskDialogResult.Ok
                    };
                    afdrukFoutDialoog.Show();
                }
            }
        }

        /// <summary>
        /// Marks entries of m_Sheets.PDFAfdrukken as handled and returns how many changed in this
        /// call. Entries with NativeRevitPdf set are marked directly. Others count as handled only
        /// when ControleerPDFGereedEnRotatie returns true for their recorded size, placement and
        /// orientation. Nothing is checked unless the ASDpdfprinter is active, and an exception
        /// ends the pass and returns the count so far.
        /// </summary>
        private int ControleerPdfLayout(int MargeTotEinde=0)
        {
            int AantalGewijzigd = 0;
            
            try
            {
                int tel = 0;
                if (m_Sheets.ASDPDFPrinterActief && m_Sheets.PDFAfdrukken != null)
                {
                    int aantalAfdrukken = m_Sheets.PDFAfdrukken.Count();
                    foreach (var pdf in m_Sheets.PDFAfdrukken)
                    {
                        // The limit is tested before and after each entry, so a MargeTotEinde of 5
                        // with 5 entries checks none, and 0 checks all.
                        if (MargeTotEinde > 0 && tel >= aantalAfdrukken - MargeTotEinde)
                        { break; }
                        if (!pdf.Afgehandeld)
                        {
                            bool resetPdf = pdf.NativeRevitPdf;
                            if (!resetPdf)
                            {
                                resetPdf = m_Sheets.ControleerPDFGereedEnRotatie(pdf.Filename, pdf.Landscape, pdf.PaperPlacementCentre, pdf.PaperPlacementLandscape, pdf.Width, pdf.Height, pdf.Left, pdf.Bottom, SheetCommon.Wachtfactor, true);
                            }
                            if (resetPdf)
                            {
                                pdf.Afgehandeld = resetPdf;
                                AantalGewijzigd++;
                            }
                        }
                        tel++;

                        if (MargeTotEinde > 0 && tel >= aantalAfdrukken - MargeTotEinde)
                        { break; }
                    }
                }
            }
            catch (Exception ex)
            {string st = ex.Message; }
            return AantalGewijzigd;
        }

        /// <summary>
        /// Finds the shell window whose HWND equals handle and returns its folder path. For no
        /// folder, or a virtual folder whose path starts with "::", it returns the window title
        /// instead. It returns null when no window matches, when the document is not a shell folder
        /// view, or when the title is empty.
        /// </summary>
        private static string GetActiveExplorerPath(IntPtr handle)
        {
            // The COM object created from this class id is cast to SHDocVw.ShellWindows and
            // enumerated as the open shell windows.
            var shellWindows =
                (SHDocVw.ShellWindows)
                    Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39")));

            foreach (SHDocVw.InternetExplorer window in shellWindows)
            {
                if (window.HWND == (int)handle)
                {
                    var doc = window.Document as Shell32.IShellFolderViewDual2;

                    if (doc == null) break;

                    var folder = doc.Folder.Items().Item();

                    if (folder == null || folder.Path.StartsWith("::"))
                    {
                        var sb = new StringBuilder(256);

                        // GetWindowText copies at most 256 characters including the terminator; a
                        // result of 0 or less ends the search with null.
                        if (GetWindowText(handle, sb, 256) <= 0) break;

                        return sb.ToString();
                    }

                    return folder.Path;
                }
            }

            return null;
        }
    }
}
