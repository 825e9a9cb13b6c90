/*
 * Lists, renames, deletes and duplicates Revit sheets, moves viewports between sheets, writes
 * paper size and scale text into sheet parameters, and prints or exports sheets to PDF and DWG.
 * Static fields such as doc, SourceSheet, ElementsOnSheet and ElementIdsOnSheet are shared by all
 * instances and reassigned by many methods, so a call often depends on what an earlier call left
 * there. PrintViewWithSize selects the driver, builds the output path and tries Revit's own PDF
 * export; if that fails it submits a print and polls the file, the print queue and the converter
 * process. Duplicating is split in two: DuplicateSheetViews queues view requests, and
 * DuplicateSheet later builds the sheet from their results.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using ZenneZo;
using System.Windows;
using LanlaVo.Config;
using LanlaVo.Navigator.UI;
using System.Diagnostics.Eventing.Reader;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Drawing;
using System.Threading.Tasks;
using System.Printing;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;
using View = Autodesk.Revit.DB.View;
using PaperSize = Autodesk.Revit.DB.PaperSize;
using PrintRange = Autodesk.Revit.DB.PrintRange;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using Microsoft.Win32;
using System.Windows.Automation;
using Autodesk.Revit.DB.ExtensibleStorage;
using TelroRix;
using System.Reflection.Emit;
// Navigator
namespace LanlaVo.Navigator
{
    /// <summary>
    /// Holds the add-in's sheet work: listing, renaming, duplicating and deleting sheets, moving
    /// viewports, syncing paper size and scale parameters, and printing or exporting sheets to PDF
    /// and DWG. Much of the state is static, so every instance shares the current document, the
    /// sheet being processed and the elements found on it.
    /// </summary>
    public class SheetCommon
    {
        #region // Navigator - Sheets
        
        #region // Application
        /// <summary>
        /// UI application shared by every instance through the UiApplication property.
        /// GetAlleViewportScales, GetAllPlacedViews, ShowSheet, DeleteSheet and DuplicateSheetViews
        /// read ActiveUIDocument from it directly, so it has to be set before any of them runs.
        /// Setting it on one SheetCommon object changes it for all others, because the field is
        /// static.
        /// </summary>
        static UIApplication m_uiApp;
        /// <summary>
        /// Shared by all static helpers and reassigned by many methods (GetAlleViewportScales,
        /// GetAllPlacedViews, PrintViewWithSize, DuplicateSheet and others), so it holds whatever
        /// document was set last.
        /// </summary>
        static Document doc;
        
        /// <summary>
        /// Filled by SetElementsOnSheet for one sheet and read by later steps, such as duplicating
        /// or sizing. DuplicateSheet sets it to null when done, so callers must set it again before
        /// reuse.
        /// </summary>
        public static FilteredElementCollector ElementsOnSheet { get; set; }
        /// <summary>
        /// Snapshot of the ids from ElementsOnSheet, taken by SetElementsOnSheet.
        /// GetTitleBlocksOnSheet, GetSheetSize and AfdrukbladEigenschappenBijwerken loop over this
        /// list rather than over the collector. When SetElementsOnSheet gets a null sheet, or
        /// DuplicateSheet sets the collector to null, this list keeps the ids of the previous sheet
        /// until the next successful collection.
        /// </summary>
        public static ICollection<ElementId> ElementIdsOnSheet { get; set; }
        /// <summary>
        /// Request handler shared by all instances. It supplies the PDF folder and naming settings,
        /// the scale sync flags used by UpdateAllAfdrukbladenEigenschappen, and the raster quality
        /// used by ExportSheetToPDF. ExportSheetToPDF reads RasterProcessingKwaliteit from it with
        /// no null check, so a print needs the handler set first. DuplicateSheetViews clears its
        /// ReeksPlaceHolderView when the user cancels.
        /// </summary>
        private static RequestHandler m_Handler;

        /// <summary>
        /// When this is set, MoveViewOnSheet only looks at viewports on this sheet while it picks
        /// the centre point, rotation and viewport type. When it is null, every viewport in the
        /// document is looked at, so the fallback viewport type can come from a viewport on any
        /// sheet.
        /// </summary>
        public static ViewSheet OriginalSheet = null;
        /// <summary>
        /// PrintViewWithSize only tests this for null. A non-null value, together with no collected
        /// sheet elements, selects centred, portrait, 100% placement and lowers the wait factor to
        /// 5. Nothing in this class assigns it, so the caller decides when that branch applies.
        /// </summary>
        public static View SourceView = null;
        /// <summary>
        /// The sheet that the static helpers work on. AfdrukbladEigenschappenBijwerken reads and
        /// writes its NLRS_C_ parameters. GetTitleBlocksOnSheet collects its elements when the id
        /// list is empty. DuplicateSheet copies its other elements, parameters and name onto the
        /// new sheet. Callers have to assign it before each of these calls;
        /// UpdateAllAfdrukbladenEigenschappen does this once per record.
        /// </summary>
        public static ViewSheet SourceSheet = null;
        /// <summary>
        /// Result of the last sheet duplication. DuplicateSheetViews sets it to null, because the
        /// sheet is only built later, and DuplicateSheet and DuplicateSheet_Old set it to the sheet
        /// they made. AfhandelingDuplicateViews places views on it, so it must hold a sheet by the
        /// time that handler runs.
        /// </summary>
        public static ViewSheet DuplicatedSheet = null;
                
        /// <summary>
        /// Sheet list built by ReadSheets, and null until ReadSheets has run.
        /// UpdateAllAfdrukbladenEigenschappen checks it for null and stops. GetSheetVanView reads
        /// Count on it directly, so ReadSheets has to run before that method is used.
        /// </summary>
        public List<SheetRecord> Sheets;
        
        private string m_ActieveAfdruk;
        public string ActieveAfdruk
        {
            get { return m_ActieveAfdruk; }
            set { m_ActieveAfdruk = value; }
        }

        private string m_ActieveAfdrukNr;
        public string ActieveAfdrukNr
        {
            get { return m_ActieveAfdrukNr; }
            set { m_ActieveAfdrukNr = value; }
        }
        
        /// <summary>
        /// Instance property over the static m_uiApp. An assignment through any SheetCommon object
        /// is seen by every other object and by the static helpers.
        /// </summary>
        public UIApplication UiApplication
        {
            get { return m_uiApp; }
            set { m_uiApp = value; }
        }
        /// <summary>
        /// Instance property over the static m_Handler, so the handler is shared in the same way as
        /// the UI application.
        /// </summary>
        public RequestHandler Handler
        {
            get { return m_Handler; }
            set { m_Handler = value; }
        }
        #endregion

        #region // Titleblock
        /// <summary>
        /// Returns title block types, not the placed instances. Other methods decide that an
        /// element on a sheet is a title block by comparing the element's type id with one of these
        /// symbol ids. A new collector is built on every call, so each caller gets its own.
        /// </summary>
        public FilteredElementCollector TitleBlocks(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfCategory(BuiltInCategory.OST_TitleBlocks);
            collector.WhereElementIsElementType();
            return collector;
        }
        #endregion

        #region // Sheets
        
        /// <summary>
        /// Uses the same filter as GetAllSheets but returns ids only. It includes template sheets,
        /// which ReadSheets leaves out, so its count can be higher than the length of Sheets.
        /// </summary>
        public static ICollection<ElementId> GetSheets(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(ViewSheet)).ToElementIds();
        }
        public ICollection<Element> GetSheetsAsElements(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(ViewSheet)).ToElements();
        }
        /// <summary>
        /// Reads the paper size name from the type of the title block on SourceSheet and, when
        /// SchaalSynchroniseren is on, the sheet scale, then writes both into the sheet's NLRS_C_
        /// parameters. It works on the static SourceSheet, not on vwSheet; vwSheet is only used to
        /// collect viewport scales. When verwerkzonderTransaction is true the caller must already
        /// have a transaction open. If setting fails there, the flag is set to false through the
        /// ref and the write is tried again in its own transaction.
        /// </summary>
        public static bool AfdrukbladEigenschappenBijwerken(SheetCommon afdrukbladen, ViewSheet vwSheet, FilteredElementCollector alltitleblocks, ref string papierformaat, ref string tekeningschaal, bool SchaalSynchroniseren, bool SchaalSynchroniserenInclLegends, ref bool verwerkzonderTransaction, bool DoSetElementsOnSheet = true)
        {
            // Holds the result of the parameter checks first and the result of the writes later.
            // The early returns below hand back its current value. At the end it is replaced by
            // the inverse of opgetreden_fout, so any value set in between only matters for the
            // early returns.
            bool gelukt = false;
            bool opgetreden_fout = false;

            if (SourceSheet == null)
                return gelukt;

            // Both parameters are looked up by name on SourceSheet. A sheet without the format
            // parameter returns false here, before any element is collected. A sheet without the
            // scale parameter only passes when scale syncing is off.
            Parameter pFormaat = SourceSheet.LookupParameter("NLRS_C_tekening_formaat");
            Parameter pSchaal = SourceSheet.LookupParameter("NLRS_C_tekening_schaal");
                                            
            if (pFormaat != null)
            {
                // Continue only when the format parameter exists and, when scale syncing is asked
                // for, the scale parameter exists as well.
                if (pSchaal != null || !SchaalSynchroniseren)
                    gelukt = true;
            }

            if (!gelukt)
                return gelukt;

            // At this point gelukt is already true, so a null SheetCommon or title block collector
            // returns true even though nothing is read or written.
            if (afdrukbladen == null || alltitleblocks == null)
                return gelukt;

            // When DoSetElementsOnSheet is false, the collector and id list left by an earlier
            // call are reused. They must belong to SourceSheet, or the title block of another
            // sheet gives the paper size.
            if(DoSetElementsOnSheet)
                afdrukbladen.SetElementsOnSheet(SourceSheet);
            
            // A sheet with no collected elements skips both the lookup and the write. The method
            // then returns true, because opgetreden_fout is still false.
            if (ElementsOnSheet != null && ElementsOnSheet.IsValidObject && ElementIdsOnSheet != null && ElementIdsOnSheet.Count > 0)
            {
                foreach (var ElementId in ElementIdsOnSheet)
                {
                    // Ids are resolved through the shared static doc, not through
                    // SourceSheet.Document, so doc has to be the document of SourceSheet for these
                    // lookups to find anything.
                    Element TitleblockElement = doc.GetElement(ElementId);
                    if (TitleblockElement != null && TitleblockElement.IsValidObject)
                    {
                        try
                        {
                            // Only elements whose type is one of the title block types count; the
                            // first match on the sheet gives the values.
                            foreach (FamilySymbol sym in alltitleblocks)
                            {
                                // Both ids go through Utils.GetIdValue before they are compared. A
                                // match means this element is a placed instance of that title
                                // block type; any other element leaves the inner loop without a
                                // match.
                                if (Utils.GetIdValue(TitleblockElement.GetTypeId()) == Utils.GetIdValue(sym.Id))
                                {
                                    // The paper name is read from the type, not from the instance,
                                    // so every sheet that uses this title block type gets the same
                                    // paper text.
                                    Parameter pParameter = Utils.BCBLookupParameter(sym, "papierformaat");
                                    
                                    // A missing or read-only type parameter ends the search for
                                    // this element and leaves papierformaat as it was. When it
                                    // came in empty, the outer loop goes on to the next element,
                                    // and if no element gives a name, nothing is written at all.
                                    if (pParameter == null || pParameter.IsReadOnly)
                                        break;

                                    if (pParameter.HasValue)
                                        papierformaat = pParameter.AsString();

                                    if (!SchaalSynchroniseren)
                                        break;

                                    // The scale is read as text from the title block instance with
                                    // AsString, so the value written later is the displayed scale
                                    // string, not a number.
                                    Parameter pScaleParameter = TitleblockElement.get_Parameter(BuiltInParameter.SHEET_SCALE);

                                    if (pScaleParameter == null || !pScaleParameter.HasValue)
                                        break;

                                    tekeningschaal = pScaleParameter.AsString();
                                    
                                    // Only the text "As Indicated" needs the viewport scales; any
                                    // other scale text is written as it is.
                                    if (!tekeningschaal.Equals("As Indicated", StringComparison.CurrentCultureIgnoreCase))
                                        break;

                                    string teksten = " | ";
                                    
                                    // The string passed in is a default separator. The project
                                    // setting may replace it or return empty.
                                    teksten = SOLRADEXProjectUtils.GetAfdrukbladSchaalAsIndicated(teksten);

                                    // The trimmed copy is only used for the length test below. The
                                    // separator that is actually used is the untrimmed setting, so
                                    // a default of " | " keeps its spaces around the bar.
                                    string checkedscale = string.Empty;
                                    if (!string.IsNullOrEmpty(teksten))
                                        checkedscale = teksten.Trim();

                                    // A setting that is a single character after trimming is taken
                                    // as a separator, so the scales are joined. With separator "|"
                                    // and viewport scales 100 and 50 the result is "1:100 | 1:50",
                                    // the largest number first. A longer setting is used as the
                                    // scale text itself.
                                    if (vwSheet != null && vwSheet.IsValidObject && checkedscale.Length == 1)
                                    {
                                        string scheidingsteken = teksten;
                                        teksten = string.Empty;

                                        // Scales come back as distinct number strings from largest
                                        // to smallest. The vwSheet argument decides which sheet's
                                        // viewports are measured, and it can differ from
                                        // SourceSheet.
                                        List<string> schalen = GetAlleViewportScales(vwSheet, SchaalSynchroniserenInclLegends);
                                        // With no placed views with a positive scale, for example
                                        // a sheet that holds only 3D views or only legends while
                                        // legends are excluded, the list is empty. The fixed
                                        // fallback text is then passed through the same casing
                                        // helper as the setting.
                                        if (schalen != null && schalen.Count > 0)
                                        {
                                            // The first scale is written without a separator. With
                                            // one view at 1:20 the result is just "1:20"; with
                                            // scales 200, 100 and 50 and separator " | " it
                                            // becomes "1:200 | 1:100 | 1:50".
                                            foreach (string getal in schalen)
                                            {
                                                if (string.IsNullOrEmpty(teksten))
                                                {
                                                    teksten = "1:" + getal;
                                                }
                                                else
                                                {
                                                    teksten = teksten + scheidingsteken + "1:" + getal;
                                                }
                                            }

                                            // This break leaves the title block loop. The outer
                                            // element loop then also stops, because papierformaat
                                            // was found a few steps earlier for this same element.
                                            tekeningschaal = teksten;
                                            break;
                                        }

                                        // Als aangegeven
                                        tekeningschaal = Utils.ConvertToHoofdLetterGebruik(doc, "Als aangegeven");
                                        break;
                                    }

                                    // Reached when the setting is empty, longer than one
                                    // character, or vwSheet is not valid. The setting text itself
                                    // then becomes the scale, for example a full sentence
                                    // configured in the project.
                                    tekeningschaal = Utils.ConvertToHoofdLetterGebruik(doc, teksten);

                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string ex_message = ex.Message;
                            gelukt = false;
                        }
                    }

                    // Stop after the first element that gave a paper size, so a second title block
                    // does not overwrite it.
                    if (!string.IsNullOrEmpty(papierformaat))
                        break;
                }

                if (!string.IsNullOrEmpty(papierformaat))
                {
                    // In-place write for callers that already hold an open transaction, such as
                    // UpdateAllAfdrukbladenEigenschappen. The scale is only written when syncing
                    // is on and the parameter is writable; the paper size alone already counts as
                    // success.
                    if (verwerkzonderTransaction)
                    {
                        try
                        {
                            pFormaat.Set(papierformaat);
                            if (SchaalSynchroniseren && pSchaal != null && !pSchaal.IsReadOnly)
                            {
                                pSchaal.Set(tekeningschaal);
                            }

                            gelukt = true;
                        }
                        catch (Exception exc)
                        {
                            string exc_message = exc.Message;
                            opgetreden_fout = true;
                            // Was in een transaction gestart.
                            verwerkzonderTransaction = false;
                        }
                        
                    }
                    // Also runs after a failed in-place write, because the catch above sets
                    // verwerkzonderTransaction to false.
                    if (!verwerkzonderTransaction)
                    {
                        // The earlier failure is cleared so that only the result of the
                        // transaction attempt counts.
                        opgetreden_fout = false;
                        try
                        {
                            Transaction trans = new Transaction(doc);
                            var Nr = SourceSheet.SheetNumber;
                            // The transaction name carries the sheet number, for example
                            // "SOLRADEX: Afdrukblad A101 bijwerken", and that text is what appears
                            // in Revit's undo list. When a caller still has its own transaction
                            // open, Start fails here and the catch sets opgetreden_fout, so the
                            // method returns false.
                            trans.Start("SOLRADEX: Afdrukblad " + Nr + " bijwerken");
                            pFormaat.Set(papierformaat);
                            if (SchaalSynchroniseren && pSchaal != null && !pSchaal.IsReadOnly)
                            {
                                pSchaal.Set(tekeningschaal);
                            }

                            gelukt = true;
                            trans.Commit();
                        }
                        catch (Exception exc)
                        {
                            string exc_message = exc.Message;
                            opgetreden_fout = true;
                        }
                    }
                }
            }

            // Success means only that no write failed. A sheet with no title block match still
            // counts as true if it passed the first checks.
            gelukt = !opgetreden_fout;
            
            return gelukt;
        }

        /// <summary>
        /// Updates the paper size and scale of every listed sheet inside one transaction. The inner
        /// call first writes without a transaction of its own, and stops at the first failure. With
        /// max &gt; 0, because the check comes before the increment, up to max + 1 sheets are
        /// handled; 50 gives 51.
        /// </summary>
        public static void UpdateAllAfdrukbladenEigenschappen(SheetCommon afdrukbladen, int max = 50)
        {
            // Relies on the static doc having been set by an earlier call; with no document,
            // nothing happens.
            if (doc == null || !doc.IsValidObject || afdrukbladen == null || afdrukbladen.Sheets == null || afdrukbladen.Sheets.Count <= 0)
                return;

            // The title block types are collected once and then passed to every sheet update, so
            // the collector is not rebuilt for each sheet.
            FilteredElementCollector alltitleblocks = afdrukbladen.TitleBlocks(doc);
            bool opgetreden_fout = false;
            // Starts true because this method holds its own open transaction. It is passed by ref
            // and shared by all records, so once an in-place write fails and the callee sets it to
            // false, the following sheets would try their own transaction as well.
            bool verwerkzondertransaction = true;
            int indx = 0;

            try
            {
                Transaction trans = new Transaction(doc);
                trans.Start("SOLRADEX: Afdrukbladen bijwerken");
                foreach (SheetRecord record in afdrukbladen.Sheets)
                {
                    // A max of 0 or below removes the limit. A failure on the previous record also
                    // stops the loop here, before the next sheet is touched.
                    if ((max > 0 && indx > max) || opgetreden_fout)
                        break;
                    
                    indx++;

                    if (record.ViewSheet == null || !record.ViewSheet.IsValidObject)
                        continue;

                    Parameter pFormaat = record.ViewSheet.LookupParameter("NLRS_C_tekening_formaat");

                    // A sheet without a writable format parameter stops the loop at the next
                    // record, not just this one.
                    if (pFormaat == null || pFormaat.IsReadOnly)
                    {
                        opgetreden_fout = true;
                        continue;
                    }

                    string papierformaat = string.Empty;
                    string tekeningschaal = string.Empty;
                    // AfdrukbladEigenschappenBijwerken reads the static SourceSheet, so it must be
                    // set to this record before the call.
                    SourceSheet = record.ViewSheet;

                    // Defaults used when no handler is set: the scale is synced and legends are
                    // left out of the viewport scales.
                    bool SchaalSynchroniseren = true;
                    bool SchaalSynchroniserenInclLegends = false;

                    if (m_Handler != null)
                    {
                        SchaalSynchroniseren = m_Handler.SynchroniseerSchaalNLRSParameter;
                        SchaalSynchroniserenInclLegends = m_Handler.SynchroniseerSchaalNLRSParameterInclLegends;
                    }

                    // DoSetElementsOnSheet keeps its default of true, so the elements of each
                    // sheet are collected again into the shared static fields, which overwrites
                    // whatever an earlier caller left there.
                    if (!AfdrukbladEigenschappenBijwerken(afdrukbladen, SourceSheet, alltitleblocks, ref papierformaat, ref tekeningschaal, SchaalSynchroniseren, SchaalSynchroniserenInclLegends, ref verwerkzondertransaction))
                    {
                        opgetreden_fout = true;
                    }
                }

                // Commit runs even after a failure, so sheets already updated are kept.
                trans.Commit();
            }
            catch (Exception exc)
            {
                string exc_message = exc.Message;
            }
        }

        /// <summary>
        /// Makes one sheet per line of a comma-separated file, where the first field is the sheet
        /// number and the second is the name. All sheets use the first title block type in the
        /// document. Lines with fewer than two non-empty fields are skipped. A duplicate sheet
        /// number throws from Revit and leaves the transaction open.
        /// </summary>
        public void CreateSheetsFromExcel(Document doc, string name)
        {
            #region // Open File Dialog
            // A Windows Forms dialog is shown on Revit's thread. The filter offers CSV, TXT and
            // all files, but every choice is read the same way, as comma-separated text.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Kies bestand";
            openFileDialog.Filter = "Komma gescheiden bestanden (*.csv)|*.csv|Tekst bestanden (*.txt)|*.txt|Alle bestanden (*.*)|*.*";
            openFileDialog.RestoreDirectory = true;

            // Cancel or closing the dialog leaves the method with nothing changed and no
            // transaction started.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            #endregion
            {
                //Get the path of specified file
                fileName = openFileDialog.FileName;

                //Read the contents of the file into a stream
                var reader = new StreamReader(fileName);

                // Takes the first title block type found. Which one that is depends on collector
                // order.
                var titleblockid = TitleBlocks(doc).FirstElementId();

                string line = null;

                // One transaction covers every row of the file, so Commit keeps all sheets made
                // from it together, and a single undo removes them all.
                Transaction trans = new Transaction(doc, "SOLRADEX: Maak afdrukbladen");
                trans.Start();

                // Each line is split on commas only, with no handling of quotes. For example
                // "A101,Begane grond, west" gives number "A101" and name "Begane grond"; the text
                // after the second comma is dropped.
                while ((line = reader.ReadLine()) != null)
                {
                    char[] delimiterChars = { ',' };
                    string[] tabeldata = line.Split(delimiterChars);

                    // Fields after the second are ignored, and spaces are not trimmed, so " A101"
                    // becomes a sheet number with a leading space. A blank line gives a single
                    // empty field and is skipped.
                    if (tabeldata.Length > 1 && tabeldata[0] != null && tabeldata[0].Length > 0 && tabeldata[1] != null && tabeldata[1].Length > 0)
                    {
                        // titleblockid is the same for every row. When the document has no title
                        // block types, FirstElementId gives an invalid id and the sheets are made
                        // without a title block.
                        ViewSheet vwSheet = ViewSheet.Create(doc, titleblockid);
                        vwSheet.SheetNumber = tabeldata[0];
                        vwSheet.Name = tabeldata[1];
                    }
                }

                trans.Commit();
            }
        }
        /// <summary>
        /// Returns the collector itself rather than a list, so each caller can filter it further or
        /// enumerate it. It includes template sheets, which ReadSheets and DeleteSheet skip
        /// explicitly.
        /// </summary>
        public static FilteredElementCollector GetAllSheets(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(ViewSheet));
        }

        /// <summary>
        /// Returns the distinct scales of the views placed on a sheet, as strings, from the largest
        /// number to the smallest. For example 50, 100, 100 gives "100", "50". 3D views are always
        /// left out, and legends are left out unless InclLegends is true. Returns null if the sheet
        /// or the active document is not valid.
        /// </summary>
        public static List<string> GetAlleViewportScales(ViewSheet sheet, bool InclLegends)
        {
            if (sheet == null || !sheet.IsValidObject)
                return null;
            
            // Needs m_uiApp to be set; the active document replaces the shared static doc.
            doc = m_uiApp.ActiveUIDocument.Document;
            if (doc == null || !doc.IsValidObject)
                return null;

            List<int> schalen = new List<int>();
            List<string> schalenLijst = new List<string>();

            // False leaves out the extra schedule lookup, so the set holds the placed views and
            // the views of the sheet's viewports. Those are the views whose scales are collected
            // below.
            ISet<ElementId> scheduleids = GetAllPlacedViews(sheet, false);

            if (scheduleids != null && scheduleids.Count > 0)
            {
                foreach (ElementId viewid in scheduleids)
                {
                    try
                    {
                        View vw = doc.GetElement(viewid) as View;
                        if (vw != null)
                        {
                            if (vw.ViewType == ViewType.ThreeD)
                                continue;

                            if (!InclLegends && vw.ViewType == ViewType.Legend)
                                continue;

                            // Views with a scale of zero or less fail the test below and add
                            // nothing. For example, a sheet with one view at 1:50 and one at 0
                            // gives only "50".
                            int? scale = vw.Scale;
                            
                            if(scale > 0)
                            {
                                // Duplicates are dropped here, so two views at 1:100 and one at
                                // 1:50 give the list 100, 50 before sorting.
                                if (schalen.Count == 0 || !schalen.Contains((int) scale))
                                    schalen.Add((int) scale);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        string exc_message = exc.Message;
                    }
                }

                // Sorting then reversing puts the coarsest scale first, which gives the order of
                // the joined scale text.
                schalen.Sort();
                schalen.Reverse();

                foreach (int getal in schalen)
                {
                    string schaal = getal.ToString();
                    
                    if (schalenLijst.Count == 0 || !schalenLijst.Contains(schaal))
                        schalenLijst.Add(schaal);
                }
            }

            return schalenLijst;
        }
        /// <summary>
        /// Collects the ids of the views on a sheet, with the ids of viewport views added. When
        /// inclScheduleSheetInst is true, the schedules placed on the sheet are added as well,
        /// except revision schedules. The set is the one returned by sheet.GetAllPlacedViews and is
        /// added to directly. Returns null for an invalid sheet.
        /// </summary>
        public static ISet<ElementId> GetAllPlacedViews(ViewSheet sheet, bool inclScheduleSheetInst)
        {
            if (sheet == null || !sheet.IsValidObject)
                return null;

            ISet<ElementId> scheduleids = sheet.GetAllPlacedViews();
            // Overwrites the shared static doc with the active document. The sheet should belong
            // to that document, or the GetElement calls below return null for its ids.
            doc = m_uiApp.ActiveUIDocument.Document;
            if (doc != null && doc.IsValidObject)
            {
                if(inclScheduleSheetInst)
                { // Views en Schedules
                    // Collector scoped to the sheet view, so it returns the elements that belong
                    // to the sheet, from which the schedule instances are taken.
                    FilteredElementCollector col = new FilteredElementCollector(doc, sheet.Id);

                    int telling = 0;
                    try
                    {
                        // A failure while counting leaves telling at zero, which skips the whole
                        // schedule lookup and returns only views and viewport views.
                        telling = col.Count();
                    }
                    catch (Exception exc)
                    {
                        string exc_message = exc.Message;
                    }

                    if (telling > 0)
                    {
                        // OfClass narrows this same collector object to schedule instances. The
                        // result is cast once more so that the loop gets typed objects.
                        var scheduleinstances = col.OfClass(typeof(ScheduleSheetInstance)).ToElements().OfType<ScheduleSheetInstance>();
                        
                        foreach (ScheduleSheetInstance ssi in scheduleinstances)
                        {
                            try
                            {
                                Element ScheduleElement = null;
                                ElementId id = ssi.ScheduleId;
                                if(id != null)
                                {
                                    ScheduleElement = doc.GetElement(id);
                                }

                                // Revision schedules in the title block are left out by name, so
                                // only schedules placed by the user are added.
                                if (ScheduleElement != null && !ScheduleElement.Name.Contains("<Revision Schedule>") && ScheduleElement is ViewSchedule && !scheduleids.Contains(id))
                                    scheduleids.Add(id);

                            }
                            catch (Exception exc)
                            {
                                string exc_message = exc.Message;
                            }
                        }
                    }
                }

                if (doc != null && doc.IsValidObject)
                {
                    try
                    {
                        // Every view shown by a viewport on this sheet is added when it still
                        // resolves in the document. Ids already in the set are not added twice, so
                        // a view found both ways appears once.
                        ICollection<ElementId> viewports = sheet.GetAllViewports();
                        foreach (ElementId id in viewports)
                        {
                            Viewport vp = doc.GetElement(id) as Viewport;
                            // The SheetId check keeps only viewports that really sit on this
                            // sheet.
                            if (vp != null && vp.IsValidObject && vp.SheetId == sheet.Id)
                            {
                                try
                                {
                                    ElementId viewid = vp.ViewId;

                                    if (doc.GetElement(viewid) != null && !scheduleids.Contains(viewid))
                                    {
                                        scheduleids.Add(viewid);
                                    }
                                }
                                catch(Exception exc)
                                {
                                    string exc_message = exc.Message;
                                }
                            }
                        }
                    }
                    catch(Exception exc)
                    {
                        string exc_message = exc.Message;
                    }
                }
            }

            return scheduleids;
        }

        public static void GetSheetOrganisation(Document doc)
        {
            if (doc != null)
            {
                BrowserOrganization browser = BrowserOrganization.GetCurrentBrowserOrganizationForSheets(doc);
                FilteredElementCollector sheetCollector = GetAllSheets(doc);
                if (sheetCollector != null)
                {
                    foreach (ViewSheet sheet in sheetCollector)
                    {
                        IList<FolderItemInfo> folderItems = browser.GetFolderItems(sheet.Id);
                        foreach (FolderItemInfo folderItem in folderItems)
                        {
                            string folderItemName = folderItem.Name;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the folder items of the current sheet browser organisation for this sheet, or
        /// null when the document or the sheet is null. The sort order and the sort parameter are
        /// read but not returned.
        /// </summary>
        public static IList<FolderItemInfo> GetSheetOrganisationFolderItems(Document doc, ViewSheet sheet)
        {
            IList<FolderItemInfo> folderItems = null;
            if (doc != null && sheet != null)
            {
                BrowserOrganization browser = BrowserOrganization.GetCurrentBrowserOrganizationForSheets(doc);
                int order = (int)browser.SortingOrder;
                ElementId itemid = browser.SortingParameterId;
                folderItems = browser.GetFolderItems(sheet.Id);
                
            }

            return folderItems;
        }

        /// <summary>
        /// Returns the name of the browser folder item at position ItemId, counting from zero. If
        /// ItemId is past the end, the last name is returned; if there are no folder items, the
        /// result is empty.
        /// </summary>
        public static string GetSheetOrganisationFolderItem(Document doc, ViewSheet sheet, int ItemId = 0)
        {
            string naam = string.Empty;
            int indx = 0;
            if (doc != null && sheet != null)
            {
                BrowserOrganization browser = BrowserOrganization.GetCurrentBrowserOrganizationForSheets(doc);

                IList<FolderItemInfo> folderItems = browser.GetFolderItems(sheet.Id);
                indx = 0;
                // Counts items until the counter passes ItemId. With ItemId 1 and folders "F1" and
                // "F2", the loop stops after "F2" and returns it; with ItemId 5 and the same two
                // folders, it returns "F2" as well.
                foreach (FolderItemInfo folderItem in folderItems)
                {
                    naam = folderItem.Name;
                    indx++;
                    if (indx > ItemId)
                        break;
                }
            }

            return naam;
        }


        /// <summary>
        /// Rebuilds Sheets with every non-template drawing sheet, sorted by sheet number as text
        /// with an ordinal string order. For example "A10" comes before "A2".
        /// </summary>
        public void ReadSheets(Document doc)
        {
            Sheets = new List<SheetRecord>();
            
            int sheetNr = 0;
            FilteredElementCollector sheetCollector = null;

            sheetCollector = GetAllSheets(doc);

            if (sheetCollector != null)
            {
                #region Listing sheets
                foreach (ViewSheet sht in sheetCollector)
                {
                    // Template sheets are skipped, so Sheets can be shorter than the collector.
                    if (sht.IsTemplate)
                        continue;

                    // The view type is compared through its enum name "DrawingSheet"; a sheet with
                    // any other view type is left out of the list.
                    if (sht.ViewType.ToString() == "DrawingSheet")
                    {
                        ViewSheet drawingSheet = sht as ViewSheet;
                        if (drawingSheet != null)
                        {
                            SheetRecord rec = new SheetRecord()
                            {
                                SheetNumber = drawingSheet.SheetNumber,
                                SheetName = drawingSheet.Name,
                                SheetTitle = drawingSheet.Title,
                                ViewSheet = drawingSheet
                            };
                            
                            Sheets.Add(rec);
                            sheetNr++;
                        }
                    }
                }

                Sheets = Sheets.OrderBy(x => x.SheetNumber).ToList();

                #endregion
            }
        }
        #endregion

        #region // Navigate
        /// <summary>
        /// Makes the sheet the active view, unless it already is. Returns Failed only for a null
        /// sheet; a null active view leaves the view as it is but still returns Succeeded.
        /// </summary>
        public Result ShowSheet(ViewSheet vwsheet)
        {
            // UiApplication has to be set; the active UI document is read before the sheet is
            // checked for null.
            UIDocument uiDoc = UiApplication.ActiveUIDocument;
            if (vwsheet != null)
            {
                if (uiDoc.ActiveView != null && uiDoc.ActiveView.Id != vwsheet.Id)
                {
                    // Setting ActiveView opens the sheet in Revit. This cannot happen while a
                    // transaction is open, which is why DuplicateSheet calls ShowSheet only after
                    // its transaction has been committed.
                    uiDoc.ActiveView = vwsheet as View;
                }

                return Result.Succeeded;
            }

            return Result.Failed;
        }
        /// <summary>
        /// Removes the first viewport in the document that shows this view, in its own transaction.
        /// A view can sit on one sheet only, so one match is enough.
        /// </summary>
        public static void RemoveViewFromSheet(Document doc, View view)
        {
            if(doc != null && view != null)
            {
                View vw = view as View;
                if(vw != null)
                {
                    XYZ origin = XYZ.Zero;

                    FilteredElementCollector collector = new FilteredElementCollector(doc);
                    // Scans every viewport in the document, not only those of one sheet, and stops
                    // at the first viewport that shows the view.
                    foreach (Viewport viewport in collector.OfClass(typeof(Viewport)))
                    {
                        if(viewport.ViewId == vw.Id)
                        {
                            try
                            {
                                using (Transaction trans = new Transaction(doc, "SOLRADEX: Verwijder view van afdruk"))
                                {
                                    trans.Start();
                                    // Deleting the viewport takes the view off its sheet; the view
                                    // itself stays in the document and can be placed again.
                                    doc.Delete(viewport.Id);
                                    trans.Commit();
                                }
                            }
                            catch (Exception exc)
                            {
                                string exc_message = exc.Message;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves a view to another sheet and keeps its centre point, rotation and viewport type.
        /// When Replace is given, that view is placed at the old position instead. When
        /// OriginalSheet is set, only viewports on that sheet are looked at. The viewport type
        /// falls back from the first viewport found, to the one named "Titel op afdrukblad", to the
        /// one that shows the view. Views that cannot be placed as viewports are placed as
        /// schedules at the origin instead. Returns the new viewport, or null.
        /// </summary>
        public static Viewport MoveViewOnSheet(Document doc, View view, ViewSheet vwsheet, bool DeleteOriginal = true, View Replace = null)
        {
            Viewport OutputViewport = null;
            if (doc != null && view != null && vwsheet != null)
            {
                View vw = view as View;
                View originalview = Replace as View;
                ViewSheet sheet = vwsheet;

                if (vw != null && sheet != null)
                {
                    // Stays at the origin when no viewport for the view is found. A view that was
                    // not on a sheet, or not on OriginalSheet when that is set, is therefore
                    // placed at the sheet origin with no rotation.
                    XYZ origin = XYZ.Zero;
                    ViewportRotation rotation = ViewportRotation.None;
                    ElementId originaltitleblockid = null;
                    FilteredElementCollector collector = new FilteredElementCollector(doc);

                    foreach (Viewport viewport in collector.OfClass(typeof(Viewport)))
                    {
                        // With OriginalSheet null, every viewport in the document passes, so the
                        // fallback viewport type can come from a viewport on any sheet.
                        if (OriginalSheet == null || OriginalSheet.GetAllViewports().Contains(viewport.Id))
                        {
                            // Later assignments win: the view's own viewport overrides the one
                            // named "Titel op afdrukblad", which overrides the first viewport
                            // seen. Because the loop breaks at the view's own viewport, a named
                            // viewport later in the order is never looked at.
                            if (originaltitleblockid == null)
                            {
                                originaltitleblockid = viewport.GetTypeId();
                            }

                            if (viewport.Name == "Titel op afdrukblad")
                            {
                                originaltitleblockid = viewport.GetTypeId();
                            }

                            if (viewport.ViewId == vw.Id)
                            {
                                originaltitleblockid = viewport.GetTypeId();
                                rotation = viewport.Rotation;

                                // The rotation is cleared before taking the box centre, and the
                                // saved rotation is put back on the new viewport.
                                if (rotation != ViewportRotation.None)
                                {
                                    // Straightening runs in its own committed transaction. When
                                    // the original viewport is kept and placing fails, that
                                    // viewport stays straightened.
                                    try
                                    {
                                        using (Transaction trans = new Transaction(doc, "SOLRADEX: Zet view recht"))
                                        {
                                            trans.Start();
                                            viewport.Rotation = ViewportRotation.None;
                                            trans.Commit();
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        string exc_message = exc.Message;
                                    }
                                }

                                try
                                {
                                    // The box centre is read after straightening, so it refers to
                                    // the unrotated box, and the saved rotation is applied again
                                    // to the new viewport.
                                    origin = viewport.GetBoxCenter();

                                    if (DeleteOriginal)
                                    {
                                        // The old viewport has to be deleted first; Revit does not
                                        // allow the same view on two sheets.
                                        DeleteViewportFromSheet(viewport);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    string exc_message = exc.Message;
                                }

                                break;
                            }
                        }
                    }

                    // The transaction is only started inside the branches, so disposing it
                    // unstarted does nothing.
                    using (Transaction trans = new Transaction(doc, "SOLRADEX: Plaats view op afdruk"))
                    {
                        // With Replace, the position, rotation and type are taken from view's old
                        // viewport, but Replace is the view that gets placed; view itself is not
                        // placed again.
                        if (originalview != null)
                            vw = originalview;

                        if (sheet != null && vw != null)
                        {
                            // When Revit refuses the view as a viewport, only a schedule is
                            // placed, as a schedule instance. Any other view is left off the sheet
                            // and the method returns null.
                            if (Viewport.CanAddViewToSheet(doc, sheet.Id, vw.Id))
                            {
                                try
                                {
                                    trans.Start();

                                    Viewport viewport = Viewport.Create(doc, sheet.Id, vw.Id, origin);

                                    if (rotation != ViewportRotation.None)
                                    {
                                        viewport.Rotation = rotation;
                                    }
                                    if(originaltitleblockid != null)
                                    {
                                        // The remembered type is applied, so the new viewport
                                        // looks the same as the old one or as the fallback
                                        // viewport.
                                        viewport.ChangeTypeId(originaltitleblockid);
                                    }

                                    trans.Commit();
                                    // OutputViewport is set only after Commit. If Create,
                                    // ChangeTypeId or Commit throws, the catch leaves it null.
                                    OutputViewport = viewport;
                                }
                                catch (Exception exc)
                                {
                                    string exc_message = exc.Message;
                                }
                            }
                            else
                            {
                                try
                                {
                                    if (vw.ViewType == ViewType.Schedule)
                                    {
                                        trans.Start();
                                        // Schedules are placed with their insertion point at the
                                        // sheet origin, not at an old centre, and the new instance
                                        // is not returned to the caller.
                                        ScheduleSheetInstance ssi = ScheduleSheetInstance.Create(doc, sheet.Id, vw.Id, XYZ.Zero);
                                        trans.Commit();
                                    }
                                }
                                catch(Exception exc)
                                {
                                    string exc_message = exc.Message;
                                }
                            }
                        }
                    }
                }
            }

            return OutputViewport;
        }

        /// <summary>
        /// Deletes a viewport from the shared static doc in its own transaction. Returns true when
        /// Revit reports at least one element deleted.
        /// </summary>
        public static bool DeleteViewportFromSheet(Viewport vp)
        {
            bool gelukt = false;

            // Works on the static doc, not on the viewport's own document. MoveViewOnSheet
            // receives a document argument but this call still uses the shared field, so doc has
            // to point at the same document.
            if (vp != null && doc != null)
            {
                using (Transaction trans = new Transaction(doc, "SOLRADEX: Verwijder view van afdruk"))
                {
                    trans.Start();
                    ICollection<ElementId> deletedelements = doc.Delete(vp.Id);
                    trans.Commit();

                    if (deletedelements != null && deletedelements.Count > 0)
                    {
                        gelukt = true;
                    }
                }
            }

            return gelukt;
        }
        
        /// <summary>
        /// Posts Revit's own New Sheet command. It runs after the current API call returns, not
        /// during it.
        /// </summary>
        public void CreateNewSheet()
        {
            RevitCommandId commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.NewSheet);

            if (UiApplication != null)
                UiApplication.PostCommand(commandId);
        }

        /// <summary>
        /// Changes the number and name of a sheet. With ToonDialoog the user can edit both first; a
        /// field left empty keeps the value passed in. Empty values are never written, and nothing
        /// is written when both already match.
        /// </summary>
        public void RenameSheet(Document doc, ViewSheet vwsheet, string newnr, string newname, bool ToonDialoog = false)
        {
            if(doc != null && ToonDialoog)
            {
                // The passed-in values are shown both as the previous values and as the starting
                // new values in the form.
                string param_newnr = newnr;
                string param_newname = newname;
                string oldname = param_newname;
                string oldnr = param_newnr;
                
                RenameSheetForm rForm = new RenameSheetForm
                {
                    PreviousNr = oldnr,
                    NewNr = param_newnr,
                    PreviousName = oldname,
                    NewName = param_newname
                };

                // The return value of ShowDialog is not read. The result depends only on what
                // NewNr and NewName hold after the form closes, and empty values fall back to the
                // arguments.
                rForm.ShowDialog();

                param_newnr = rForm.NewNr;
                param_newname = rForm.NewName;
            
                if (!string.IsNullOrEmpty(param_newnr))
                    newnr = param_newnr;

                if (!string.IsNullOrEmpty(param_newname))
                    newname = param_newname;
            }
            
            if(doc != null)
            {
                if (!string.IsNullOrEmpty(newnr) || !string.IsNullOrEmpty(newname))
                {
                    // Only one of the two has to differ. With number "A101" unchanged and a new
                    // name, the condition is true and both setters run, the number with its
                    // current value.
                    if (!vwsheet.Name.ToString().Equals(newname) || !vwsheet.SheetNumber.ToString().Equals(newnr))
                    {
                        using (Transaction trans = new Transaction(doc, "SOLRADEX: Wijzig naam afdrukblad"))
                        {
                            trans.Start();
                            if (!string.IsNullOrEmpty(newnr))
                            {
                                // A number already used by another sheet makes Revit throw here.
                                // Nothing in this method catches that, so the using block disposes
                                // the transaction uncommitted and the name is not changed either.
                                vwsheet.SheetNumber = newnr;
                            }
                            if (!string.IsNullOrEmpty(newname))
                            {
                                vwsheet.Name = newname;
                            }
                            trans.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws when Revit deletes nothing, so callers see the failure.
        /// </summary>
        private void DeleteElement(Document doc, ElementId elementid)
        {
            if (doc != null)
            {
                Transaction trans = new Transaction(doc);
                trans.Start("SOLRADEX: Verwijder element");
                // Delete returns the ids of every element removed, including dependent ones, so
                // for a sheet the list also holds its viewports. Only an empty list counts as
                // failure.
                ICollection<ElementId> verwijder = doc.Delete(elementid);
                trans.Commit();

                if (verwijder.Count == 0)
                {
                    throw new Exception("SOLRADEX: Verwijderen element mislukt.");
                }
            }
        }

        /// <summary>
        /// Before deleting the active sheet, another sheet, or otherwise a 3D view, is made active.
        /// Revit does not allow deleting the active view.
        /// </summary>
        public void DeleteSheet(Document doc, ViewSheet vwsheet)
        {
            if (doc != null && vwsheet != null)
            {
                ElementId vwsheetid = vwsheet.Id;

                // A switch is only needed when this sheet is the active view; any other sheet is
                // deleted straight away.
                if (UiApplication.ActiveUIDocument.ActiveView.Id == vwsheetid)
                {
                    #region // Get Sheets
                    FilteredElementCollector sheetCollector = null;

                    sheetCollector = GetAllSheets(doc);

                    if (sheetCollector != null)
                    {
                        #region // Show Sheet
                        // The count includes template sheets and the sheet itself. If every other
                        // sheet is a template, sht stays null and ShowSheet returns Failed without
                        // switching, so the delete below still runs against the active view.
                        if (sheetCollector.Count() > 1)
                        {
                            ViewSheet sht = null;
                            foreach (ViewSheet s in sheetCollector)
                            {
                                if (s.IsTemplate)
                                    continue;

                                if (s.Id != vwsheetid)
                                {
                                    sht = s;
                                    break;
                                }
                            }
                            ShowSheet(sht);
                        }
                        #endregion
                        else // show other view
                        {
                            ViewCommon vwc = new ViewCommon();
                            vwc.GetView3D(doc, true);
                        }
                    }
                    #endregion
                }

                // DeleteElement throws when nothing is deleted, and that exception reaches the
                // caller of DeleteSheet.
                DeleteElement(doc, vwsheetid);
            }
        }
        
        /// <summary>
        /// Returns the first title block type found on the sheet and, through id, the id of that
        /// title block instance.
        /// </summary>
        public FamilySymbol GetTitleBlockOnSheet(Document doc, FilteredElementCollector ElementsOnSheet, ref ElementId id)
        {
            ElementId titleblockonsheet = null;
            FamilySymbol famSymbol = null;

            if (doc != null)
            {
                FilteredElementCollector alltitleblocks = TitleBlocks(doc);
                bool gevonden = false;

                // ElementsOnSheet here is the parameter, which hides the static property of the
                // same name. It must not be null, since it is enumerated directly.
                foreach (Element e in ElementsOnSheet)
                {
                    foreach (FamilySymbol sym in alltitleblocks)
                    {
                        if (Utils.GetIdValue(e.GetTypeId()) == Utils.GetIdValue(sym.Id))
                        {
                            titleblockonsheet = e.Id;
                            // id is only written when a title block is found, so callers pass a
                            // starting value they can test afterwards, as DuplicateSheet_Old does
                            // with null.
                            id = titleblockonsheet;
                            famSymbol = sym;
                            gevonden = true;
                            break;
                        }
                    }

                    if (gevonden)
                        break;
                }
            }

            return famSymbol;
        }

        /// <summary>
        /// Returns one entry for every title block instance on the sheet, so the same type can be
        /// listed twice. When the element ids are empty, the elements of the static SourceSheet are
        /// collected first. The ElementsOnSheet parameter is only checked against null; the static
        /// ElementIdsOnSheet is what the method loops over.
        /// </summary>
        public List<FamilySymbol> GetTitleBlocksOnSheet(Document doc, FilteredElementCollector ElementsOnSheet)
        {
            List<FamilySymbol> OutputList = new List<FamilySymbol>();

            if (doc != null)
            {
                FilteredElementCollector alltitleblocks = TitleBlocks(doc);

                if(ElementIdsOnSheet == null || ElementIdsOnSheet.Count <= 0)
                {
                    // This refreshes only the static fields. The ElementsOnSheet argument tested
                    // on the next line is still the caller's collector, and the loop below uses
                    // the refreshed static id list.
                    SetElementsOnSheet(SourceSheet);
                }

                if (ElementsOnSheet != null && ElementsOnSheet.IsValidObject && ElementIdsOnSheet != null)
                {
                    try
                    {
                        foreach (ElementId id in ElementIdsOnSheet)
                        {

                            Element e = doc.GetElement(id);
                            if (e != null)
                            {
                                foreach (FamilySymbol sym in alltitleblocks)
                                {
                                    // There is no break after a match, but title block types have
                                    // distinct ids, so each element still adds at most one entry.
                                    if (Utils.GetIdValue(e.GetTypeId()) == Utils.GetIdValue(sym.Id))
                                    {
                                        OutputList.Add(sym);
                                    }
                                }
                            }
                        }
                    }
                    catch(Exception exc)
                    {
                        string exc_message = exc.Message;
                    }
                }
            }

            return OutputList;
        }
        /// <summary>
        /// Set by SetLandScapeOrientation during GetPapierMaat and GetSheetSize, so it reflects the
        /// last box that was measured.
        /// </summary>
        public bool LandscapeOrientation { get { return m_LandscapeOrientation; } }

        bool m_LandscapeOrientation = true;
        /// <summary>
        /// A sheet counts as landscape when it is not taller than it is wide, so a square is
        /// landscape.
        /// </summary>
        private bool SetLandScapeOrientation(double breedte, double hoogte)
        {
            // Width 0.841 and height 0.594 keep true; 0.594 by 0.841 gives false. Abs compares
            // sizes, so a box whose difference came out negative is still judged by its size.
            m_LandscapeOrientation = true;
            if(Math.Abs(hoogte) > Math.Abs(breedte))
                m_LandscapeOrientation = false;
            
            return m_LandscapeOrientation;
        }

        /// <summary>
        /// Measures an element on the sheet in metres and sets the landscape flag. If the title
        /// block type has papier_breedte and papier_hoogte above 10, in metres after conversion,
        /// and the measured width is within 1/12 of the type's width, the box is snapped to the
        /// type's paper size. For example, a measured width of 0.84 gives a tolerance of 0.07. The
        /// sizes are also copied to CurrentPDFAfdruk. The box is null only for an invalid view.
        /// </summary>
        private BoundingBoxXYZ GetPapierMaat(View viewafdruk, Element elem, out double papierbreedte, out double papierhoogte)
        {
            papierbreedte = 0;
            papierhoogte = 0;

            BoundingBoxXYZ outputbb = null;
            
            if (viewafdruk == null || !viewafdruk.IsValidObject)
                return outputbb;

            m_LandscapeOrientation = true;
            outputbb = elem.get_BoundingBox(viewafdruk);

            double x_max = outputbb.Max.X;
            double x_min = outputbb.Min.X;
            // Width and height start in feet, Revit's internal unit, and are converted with
            // Utils.FToM before the comparison with the type's paper parameters, which are
            // converted the same way.
            double breedte = x_max - x_min;

            double y_max = outputbb.Max.Y;
            double y_min = outputbb.Min.Y;
            double hoogte = y_max - y_min;

            breedte = Utils.FToM(breedte);
            hoogte = Utils.FToM(hoogte);

            SetLandScapeOrientation(breedte, hoogte);

            FamilyInstance fi = elem as FamilyInstance;
            if(fi != null)
            {
                FamilySymbol fs = fi.Symbol;
                if(fs != null)
                {
                    // Looked up by name on the type. A missing parameter leaves the value at 0,
                    // which fails the test below, so snapping is skipped and CurrentPDFAfdruk gets
                    // 0.
                    Parameter pb = fs.get_Parameter("papier_breedte");
                    if(pb != null)
                    {
                        papierbreedte = pb.AsDouble();
                        papierbreedte = Utils.FToM(papierbreedte);
                    }

                    Parameter ph = fs.get_Parameter("papier_hoogte");
                    if (ph != null)
                    {
                        papierhoogte = ph.AsDouble();
                        papierhoogte = Utils.FToM(papierhoogte);
                    }
                }
            }

            // For portrait sheets the type's width and height are swapped, so they compare with
            // the measured box in the same direction.
            if (papierbreedte > 10 && papierhoogte > 10)
            {
                if (!LandscapeOrientation)
                {
                    var papier_breedte_temp = papierbreedte;
                    papierbreedte = papierhoogte;
                    papierhoogte = papier_breedte_temp;
                }

                // Example in the converted units: a measured 900 against a type width of 841 gives
                // a tolerance of 75 and a difference of 59, so the box snaps to the type's width
                // and height.
                double maxtolerance = breedte / 12.0;

                if(Math.Abs(breedte - papierbreedte) < maxtolerance)
                {
                    //Convert Meter To Ft
                    breedte = Utils.MToF(papierbreedte);
                    hoogte = Utils.MToF(papierhoogte);

                    // The box is kept in feet; only Max moves, so the lower left corner stays put.
                    outputbb.Max = new XYZ(outputbb.Min.X + breedte, outputbb.Min.Y + hoogte, 0);
                }
            }

            // These overwrite CurrentPDFAfdruk with the type's values even when no snapping
            // happened, swapped for portrait, and with 0 when the type lacks the parameters.
            // GetSheetSize later overwrites Width and Height again with the measured values.
            CurrentPDFAfdruk.Width = papierbreedte;
            CurrentPDFAfdruk.Height = papierhoogte;
            CurrentPDFAfdruk.Landscape = LandscapeOrientation;

            return outputbb;
        }

        /// <summary>
        /// Finds the print area of a sheet in the given view. With exactly one title block type,
        /// its instance gives the area and the margins. Otherwise the box of the matching elements
        /// is used, or joined when there are several types. Width and height are in metres; Links
        /// and Onder stay in feet. The result also goes into CurrentPDFAfdruk. Size is always left
        /// empty here.
        /// </summary>
        public SheetRecord GetSheetSize(Document doc, View viewafdruk)
        {
            SheetRecord record = new SheetRecord();
            // Set only when the single title block instance is found. It decides whether margins
            // are written into the record; when it stays false they keep 0.
            bool showcropzone = false;
            // A default of 100 feet is larger than any sheet position; the minimum over the title
            // blocks replaces it below.
            double margeleft = 100;
            double margetop = 100;
            double margeright = 100;
            // Starts at 0 rather than 100. It is replaced by the instance's bottom in the same
            // step that sets showcropzone, so the start value is never used for the margin.
            double margebottom = 0;
            XYZ margepoint = new XYZ(0, 0, 0);

            if (viewafdruk != null)
            {
                try
                {
                    // Information through boundingbox
                    FamilySymbol firstfamilysymbol = null;
                    ElementId firstfamilyElementid = null;
                    // Works on the static ElementsOnSheet and ElementIdsOnSheet, so
                    // SetElementsOnSheet must have run for the sheet being printed. viewafdruk is
                    // only used to measure boxes.
                    List<FamilySymbol> titleblocks = GetTitleBlocksOnSheet(doc, SheetCommon.ElementsOnSheet);
                    BoundingBoxXYZ firstfamilybb = null;
                    double papierbreedte = 0;
                    double papierhoogte = 0;

                    // 1 Titelblok op afdruk
                    if (titleblocks != null && titleblocks.Count == 1)
                    {
                        firstfamilysymbol = titleblocks.First();
                        // This is the type's id, so the GetElement check below tests that the type
                        // still exists, not that an instance does.
                        firstfamilyElementid = firstfamilysymbol.Id;

                        if (doc != null && firstfamilyElementid != null && doc.GetElement(firstfamilyElementid) != null)
                        {
                            foreach (ElementId id in ElementIdsOnSheet)
                            {
                                Element e = doc.GetElement(id);
                                if (e != null)
                                {
                                    FamilyInstance familyinstance = e as FamilyInstance;
                                    BoundingBoxXYZ bb = e.get_BoundingBox(viewafdruk);
                                    // The instance is matched on type name and family name rather
                                    // than on id, so another family type with both names equal
                                    // would match too.
                                    if (familyinstance != null && familyinstance.Name == firstfamilysymbol.Name && familyinstance.Symbol != null && familyinstance.Symbol.FamilyName == firstfamilysymbol.FamilyName)
                                    {
                                        // GetPapierMaat also sets LandscapeOrientation and the
                                        // sizes in CurrentPDFAfdruk from this instance. Its raw
                                        // box is only used if that call returns null.
                                        firstfamilybb = GetPapierMaat(viewafdruk, e, out papierbreedte, out papierhoogte);
                                        if(firstfamilybb == null)
                                            firstfamilybb = bb;
                                        margeleft = firstfamilybb.Min.X;
                                        margebottom = firstfamilybb.Min.Y;
                                        showcropzone = true;
                                    }
                                    // The category is compared with an English display name.
                                    // Category names follow the language of Revit's user
                                    // interface, so with another language this branch does not
                                    // run.
                                    if (e.Category.Name == "Title Blocks")
                                    {
                                        // margetop collects the smallest X and margeright the
                                        // smallest Y of all title blocks seen. Together with
                                        // margeleft and margebottom they give the margin written
                                        // below.
                                        if (margetop > bb.Min.X)
                                            margetop = bb.Min.X;
                                        if (margeright > bb.Min.Y)
                                            margeright = bb.Min.Y;

                                        margepoint = new XYZ(margetop, margeright, 0);
                                    }
                                }
                            }
                        }
                    }

                    try
                    {
                        if (firstfamilybb == null)
                        {
                            firstfamilybb = null;
                            if (ElementIdsOnSheet != null)
                            {
                                foreach (ElementId id in ElementIdsOnSheet)
                                {
                                    Element e = doc.GetElement(id);
                                    // An element that is null passes this check, so the null case
                                    // depends on the catch around it.
                                    if (e == null || e.Category.Name != "Guide Grid")
                                    {
                                        bool gebruik_element = true;
                                        // With title blocks found, only elements that are one of
                                        // those types or an instance of one are measured. With
                                        // none found, every element except guide grids is used.
                                        if (titleblocks != null && titleblocks.Count > 0)
                                        {
                                            gebruik_element = false;
                                            foreach (FamilySymbol sym in titleblocks)
                                            {
                                                if (sym.Id == e.Id)
                                                {
                                                    gebruik_element = true;
                                                    break;
                                                }

                                                FamilyInstance familyinstance = e as FamilyInstance;

                                                if (familyinstance != null && familyinstance.Name == sym.Name && familyinstance.Symbol != null && familyinstance.Symbol.FamilyName == sym.FamilyName)
                                                {
                                                    gebruik_element = true;
                                                    break;
                                                }
                                            }

                                        }

                                        if (gebruik_element)
                                        {
                                            // The first usable element gives the starting box,
                                            // snapped to the type's paper size by GetPapierMaat
                                            // when that applies.
                                            if (firstfamilybb == null)
                                            {
                                                firstfamilybb = GetPapierMaat(viewafdruk, e, out papierbreedte, out papierhoogte);
                                                if(firstfamilybb == null)
                                                    firstfamilybb = e.get_BoundingBox(viewafdruk);
                                            }
                                            // Crop gebruiken als extra elementen gevonden worden
                                            else if (titleblocks.Count > 1)
                                            {
                                                // With more than one title block type on the sheet,
                                                // the box grows to the union. Boxes from x 0 to 2
                                                // and from x 1 to 3 give 0 to 3, and Y is handled
                                                // the same way.
                                                BoundingBoxXYZ tempbb = e.get_BoundingBox(viewafdruk);
                                                double vmin_x = Math.Min(tempbb.Min.X, firstfamilybb.Min.X);
                                                double vmin_y = Math.Min(tempbb.Min.Y, firstfamilybb.Min.Y);
                                                XYZ min_xy = new XYZ(vmin_x, vmin_y, 0);
                                                firstfamilybb.Min = min_xy;

                                                double vmax_x = Math.Max(tempbb.Max.X, firstfamilybb.Max.X);
                                                double vmax_y = Math.Max(tempbb.Max.Y, firstfamilybb.Max.Y);
                                                XYZ max_xy = new XYZ(vmax_x, vmax_y, 0);
                                                firstfamilybb.Max = max_xy;
                                            }
                                            else // alleen titelbah, centreer crop middels grootste breedte/hoogte
                                            {
                                                // With a single type, a later element replaces the
                                                // box when the current box fits inside it or has a
                                                // smaller area, so the larger of the two wins.
                                                BoundingBoxXYZ bbf = e.get_BoundingBox(viewafdruk);
                                                if (bbf != null)
                                                {
                                                    double crop_breedte_bb = firstfamilybb.Max.X - firstfamilybb.Min.X;
                                                    double bb_breedte_bbf = bbf.Max.X - bbf.Min.X;
                                                    double crop_hoogte_bb = firstfamilybb.Max.Y - firstfamilybb.Min.Y;
                                                    double bb_hoogte_bbf = bbf.Max.Y - bbf.Min.Y;

                                                    // Example: a current box of 2 by 1 and a new box of
                                                    // 3 by 1; the current box fits inside, so the 3 by 1
                                                    // box is kept.
                                                    if ((crop_breedte_bb <= bb_breedte_bbf && crop_hoogte_bb <= bb_hoogte_bbf) || (crop_breedte_bb * crop_hoogte_bb < bb_breedte_bbf * bb_hoogte_bbf))
                                                    {
                                                        firstfamilybb = bbf;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        string exc_message = exc.Message;
                    }

                    // The last fallback is the box of the type itself in this view. It may be
                    // null, and then the record keeps its default values.
                    if(firstfamilybb == null && firstfamilysymbol != null)
                    {
                        firstfamilybb = firstfamilysymbol.get_BoundingBox(viewafdruk);
                    }

                    if(firstfamilybb != null)
                    {
                        // Informatie afdruk document
                        double breedte = firstfamilybb.Max.X - firstfamilybb.Min.X;
                        double hoogte = firstfamilybb.Max.Y - firstfamilybb.Min.Y;

                        //Convert Feet To Meter
                        breedte = Utils.FToM(breedte);
                        hoogte = Utils.FToM(hoogte);

                        record.Breedte = breedte;
                        record.Hoogte = hoogte;
                        record.Links = firstfamilybb.Min.X;
                        record.Onder = firstfamilybb.Min.Y;

                        if (showcropzone)
                        {
                            // The margin is the instance corner minus the smallest title block
                            // corner. With one title block on the sheet both come from the same
                            // element, so both margins are 0, because GetPapierMaat only moves
                            // Max.
                            margepoint = new XYZ(margeleft - margetop, margebottom - margeright, 0);
                            record.MargeLinks = margepoint.X;
                            record.MargeOnder = margepoint.Y;
                        }

                        CurrentPDFAfdruk.Width = breedte;
                        CurrentPDFAfdruk.Height = hoogte;
                        // The margins stay in feet in the record and are converted only here,
                        // while Width and Height were already converted above.
                        CurrentPDFAfdruk.Left = Utils.FToM(record.MargeLinks);
                        CurrentPDFAfdruk.Bottom = Utils.FToM(record.MargeOnder);

                        SetLandScapeOrientation(breedte, hoogte);
                        CurrentPDFAfdruk.Landscape = LandscapeOrientation;                        
                    
                        record.Size = string.Empty;
                    }
                }
                catch (Exception exc)
                {
                    string exc_message = exc.Message;
                }
            }

            return record;
        }

        /// <summary>
        /// Looks up a Revit paper size by name. When the basis format is turned on and the printer
        /// has it, that size wins. Otherwise the name is tried as given and with an "ISO " prefix,
        /// for example "A1" or "ISO A1". Returns null when neither is found.
        /// </summary>
        private PaperSize GetPaperSize(PrintManager printmanager, string papername)
        {
            PaperSize foundpapersize = null;

            // Check SOLRADEX Basis formaat
            if (SOLRADEXBasisFormaatGebruiken)
            {
                if (printmanager.PaperSizes != null)
                {
                    // PaperSizes lists the sizes of the print driver currently selected in the
                    // document, so the driver has to be chosen before this lookup.
                    foreach (PaperSize paper in printmanager.PaperSizes)
                    {
                        if (paper.Name == SOLRADEXBasisFormaatNaam)
                        {
                            foundpapersize = paper;
                            break;
                        }
                    }
                }
            }

            // Originele gevonden size
            if (foundpapersize == null)
            {
                foreach (PaperSize paper in printmanager.PaperSizes)
                {
                    // An exact, case-sensitive match, so "a1" does not find "A1". The first paper
                    // in the driver's order that matches either form wins.
                    if (paper.Name == papername || paper.Name == "ISO " + papername)
                    {
                        foundpapersize = paper;
                        break;
                    }
                }
            }

            return foundpapersize;
        }

        /// <summary>
        /// Picks the smallest paper of the printer that fits a sheet of h by b (cast to whole
        /// numbers by the caller), trying the paper both ways round. The paper size in hundredths
        /// of an inch is turned into whole units with 1 added as slack. For example, a Width of
        /// 3311 gives 3311 / 0.03937 / 100 + 1, about 842.0. The smaller paper area decides the
        /// orientation. Returns null when no paper fits or the printer name is empty.
        /// </summary>
        private System.Drawing.Printing.PaperSize GetPaperSize(string printer, int h, int b, ref string papername, ref bool zetlandschap)
        {
            bool zetlandscap = zetlandschap;
            System.Drawing.Printing.PaperSize PSize = null;
            if (!string.IsNullOrEmpty(printer))
            {
                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                try
                {
                    System.Drawing.Printing.PaperSize pdsafhpas1 = null;
                    System.Drawing.Printing.PaperSize pdsafhpas = null;

                    // Paper sizes come from the Windows driver settings of this printer, read
                    // through System.Drawing, not from Revit.
                    pd.PrinterSettings.PrinterName = printer;

                    // The arguments are crossed here. The caller passes Hoogte as h and Breedte as
                    // b, so afw_h holds the sheet width and afw_w the sheet height.
                    double afw_h = b;
                    double afw_w = h;

                    // Start values far above any real difference or area, so the first paper that
                    // fits beats them in both tests.
                    double f1 = 50000;
                    double f2 = 50000;
                    double f3 = 50000;
                    double f4 = 50000;

                    double papierafw_1 = 90000000;

                    double papierafw_2 = 90000000;

                    foreach (System.Drawing.Printing.PaperSize ps in pd.PrinterSettings.PaperSizes)
                    {

                        double papierbreedte = ps.Width / 0.03937007874015748 / 100 + 1;
                        double papierhoogte = ps.Height / 0.03937007874015748 / 100 + 1;
                        double papiersize = papierhoogte * papierbreedte;

                        #region // Hoogte is breedte
                        // First test: paper height against the sheet width and paper width against
                        // the sheet height. A sheet of 841 by 594 and a paper of 595 by 842, after
                        // the slack, give differences of 1 and 1, so the paper fits.
                        double minHeight = papierhoogte - afw_h;
                        double minWidth = papierbreedte - afw_w;

                        if ((minHeight < f2) && (minWidth < f3) && (minHeight >= 0) && (minWidth >= 0) && (papiersize <= papierafw_2))
                        {
                            pdsafhpas1 = ps;
                            f2 = minHeight;
                            f3 = minHeight;
                            papierafw_2 = papiersize;

                            zetlandscap = true;
                        }
                        #endregion

                        #region // Breedte is breedte
                        // Second test: the paper the other way round, its width against the sheet
                        // width and its height against the sheet height. Each test keeps its own
                        // best paper and area.
                        minHeight = papierbreedte - afw_h;
                        minWidth = papierhoogte - afw_w;

                        if ((minHeight < f1) && (minWidth < f4) && (minHeight >= 0) && (minWidth >= 0) && (papiersize <= papierafw_1))
                        {
                            pdsafhpas = ps;
                            f1 = minHeight;                                                       
                            f4 = minWidth;
                            papierafw_1 = papiersize;

                            zetlandscap = false;
                        }
                        #endregion
                    }

                    // The orientation comes only from which fit had the smaller area; a tie goes
                    // to landscape. The flags set inside the loop are overwritten here.
                    zetlandscap = (papierafw_2 <= papierafw_1);

                    if (zetlandscap)
                    {
                        PSize = pdsafhpas1;
                    }
                    else
                    {
                        PSize = pdsafhpas;
                    }
                }
                catch (Exception exc)
                {
                    string exc_message = exc.Message;
                }
            }

            if (PSize != null)
            {
                // papername gets the Windows paper name. PrintViewWithSize stores it in the
                // record's Size and then looks up the Revit paper of that name.
                papername = PSize.PaperName;
                // Make the longer edge horizontal.
                if (PSize.Height < PSize.Width && !zetlandscap)
                    zetlandscap = !zetlandscap;
                
                zetlandschap = zetlandscap;
            }

            return PSize;
        }

        /// <summary>
        /// Tries to open the file for exclusive use up to about 1000 times, with a 300 ms busy wait
        /// between tries, which is roughly five minutes. Returns true as soon as the file can be
        /// opened.
        /// </summary>
        public bool WaitForFile(string fullPath)
        {
            var numTries = 0;
            while (true)
            {
                ++numTries;
                // FileShare.None makes the open fail while any other process still has the file
                // open, such as a PDF driver still writing it. Reading one byte confirms that the
                // file can be read.
                try
                {
                    // Attempt to open the file exclusively.
                    using (FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None, 100))
                    {
                        fs.ReadByte();

                        // If we got this far the file is ready
                        break;
                    }
                }
                catch (Exception)
                {
                    if (numTries > 1000)
                    {
                        // The file is still locked so return
                        return false;
                    }

                    // Wait for the lock to be released
                    wait(DefaultThirdWaitTime);
                }
            }

            return true;
        }

        /// <summary>
        /// Milliseconds for the busy wait helper: the full time for process polling, half for file
        /// and queue polling, and a third for WaitForFile retries. They are public statics, so a
        /// change affects every instance.
        /// </summary>
        public static int DefaultWaitTime = 1000;
        public static int DefaultHalfWaitTime = 500;
        public static int DefaultThirdWaitTime = 300;

        /// <summary>
        /// Only for the "Adobe PDF" driver. Sets the Distiller registry values so the next print
        /// from Revit goes to destFileName in dirName. The Revit.exe path is the key name, with a
        /// fallback to the install location given by the project.
        /// </summary>
        private bool SetAdobePDFSettings(Document document, string driver, string destFileName, string dirName)
        {
            bool gelukt = false;
            
            try
            {
                if(driver != "Adobe PDF")
                {
                    return gelukt;
                }
                
                string versie = string.Empty;
                
                // Opened writable for the current user. When the key does not exist, localKey2 is
                // null and the ?. calls skip both writes, but the method still returns true.
                RegistryKey localKey2 = Registry.CurrentUser.OpenSubKey("Software\\Adobe\\Acrobat Distiller\\PrinterJobControl", true);
                
                // Overwrites the shared static doc with the document passed in.
                doc = document;
                
                if (doc != null)
                {
                    versie = doc.Application.VersionNumber;
                    var versienaam = doc.Application.VersionName;
                    string exepah = string.Empty;
                    
                    if (!string.IsNullOrEmpty(versie))
                    {
                        exepah = "C:\\Program Files\\Autodesk\\Revit " + versie + "\\Revit.exe";

                        if (!Directory.Exists(exepah) || !File.Exists(exepah + "ACADInterop\\acdb.pat"))
                        {
                            exepah = ProjectUtils.GetRevitInstallLocation("", versie) + @"\Revit.exe";
                        }

                        localKey2?.SetValue(exepah, destFileName);
                    }

                    localKey2?.SetValue(@"LastPdfPortFolder - Revit.exe", dirName);

                    gelukt = true;
                }
            }
            catch (Exception exc)
            {
                string exc_message = exc.Message;
            }

            return gelukt;
        }

        /// <summary>
        /// Points a third-party PDF driver at the output folder through its registry value, or
        /// through its own API for ASDPDFPrinter. The folder is first resolved and created through
        /// BestandsnaamSamenstelling. Drivers not listed here are left alone.
        /// </summary>
        private void SetPDFFileLocation(Document document, string driver, string filelocation)
        {
            if(document != null)
                doc = document;

            string SubPath = string.Empty;
            string MainPath = string.Empty;
            string Key = string.Empty;

            filelocation = new BestandsnaamSamenstelling { doc = document, BestandslocatieConfiguratie = filelocation, MapAanmakenIndienNodig = true }.Bestandslocatie;
            
            // The driver name is matched with Contains, so any printer whose name includes the
            // text qualifies, and the first matching branch wins. An empty Key afterwards means
            // the driver is not handled.
            if (driver.Contains(ASDPDFPrinterName))
            {
                ASDPDFPrinter asdprinter = new ASDPDFPrinter { HideSaveDialog = true };
                asdprinter.SetOutputFile(filelocation);
                return;
            }
            else if (driver.Contains("PDFill"))
            {
                SubPath = "Software\\PlotSoft\\Writer\\Settings";
                MainPath = "HKEY_CURRENT_USER\\" + SubPath;
                Key = "LastSavePath";
            }
            else if (driver.Contains("CutePDF"))
            {
                SubPath = "Software\\Acro Software Inc\\CPW";
                MainPath = "HKEY_CURRENT_USER\\" + SubPath;
                Key = "Filename";
            }
            else if (driver.Contains("Adobe"))
            {
                // The folder is passed both as the file name and as the folder. When that call
                // returns true, the generic registry write below is skipped.
                if (SetAdobePDFSettings(document, driver, filelocation, filelocation))
                {
                    return;
                }
                
                SubPath = "Software\\Adobe\\Acrobat Distiller\\PrinterJobControl";
                MainPath = "HKEY_CURRENT_USER\\" + SubPath;
                Key = "LastPdfPortFolder - Revit.exe";
            }
            
            if(!string.IsNullOrEmpty(Key) && !string.IsNullOrEmpty(SubPath))
            {
                try
                {
                    string currentfolder = string.Empty;
                    // Registry.GetValue returns null when the key is missing and the default ""
                    // when only the value is missing. Both count as empty and lead to a write.
                    currentfolder = Registry.GetValue(MainPath, Key, "") as string;

                    // The value is written only when it differs, ignoring case, or is missing.
                    if(!string.IsNullOrEmpty(currentfolder))
                    {
                        if(!currentfolder.Equals(filelocation, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Path.GetFullPath turns a relative location into an absolute one
                            // before it is stored.
                            Registry.SetValue(MainPath, Key, Path.GetFullPath(filelocation));
                        }
                    }
                    else // create
                    {
                        Registry.SetValue(MainPath, Key, Path.GetFullPath(filelocation));
                    }
                }
                catch (Exception exc)
                {
                    string exc_message = exc.Message;
                }
                
            }
        }
        
        public static List<string> ListAllPrinters()
        {
            List<string> installedPrinters = new List<string>();
            foreach (var printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                installedPrinters.Add(printer.ToString());
            }

            return installedPrinters;
        }

        /// <summary>
        /// Changes the Windows default printer for the user, outside Revit.
        /// ZetASDPDFPrinterAlsStandaard stores the old name in StandaardWindowsPrinter before
        /// calling this.
        /// </summary>
        public static void SetDefaultWindowsPrinter(string printername)
        {
            myPrinters.SetDefaultPrinter(printername);
        }
        public static void SetDoCompleteFirst(string printername, bool value)
        {
            myPrinters.DoCompleteFirst(printername, value);
        }
        public static void SetQueud(string printername, bool value)
        {
            myPrinters.Queued(printername, value);
        }
        public static void SetDirect(string printername, bool value)
        {
            myPrinters.Direct(printername, value);
        }
        /// <summary>
        /// A new PrinterSettings starts on the Windows default printer, so its PrinterName is the
        /// current default.
        /// </summary>
        public static string GetDefaultWindowsPrinter()
        {
            PrinterSettings settings = new PrinterSettings();
            return settings.PrinterName;
        }
        /// <summary>
        /// Helpers that change a printer's Windows settings, not Revit's print settings, through a
        /// native call and WMI.
        /// </summary>
        public static class myPrinters
        {
            /// <summary>
            /// Native call that sets the default printer by name. SetLastError is true, so a false
            /// result leaves the Win32 error code available through Marshal.GetLastWin32Error.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("winspool.drv", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
            public static extern bool SetDefaultPrinter(string Name);

            /// <summary>
            /// Switches one boolean property of a WMI Win32_Printer object. The name is escaped for
            /// the WQL string and compared exactly again on each result, because the query can
            /// match more loosely.
            /// </summary>
            public static void Switch(string PrinterName, bool Value, string PropertyName)
            {
                // Backslashes and quotes are escaped for the WQL string. For example "Team's PDF"
                // becomes "Team\'s PDF" in the query, while the comparison below uses the name as
                // given.
                string safePrinterName = PrinterName == null ? string.Empty : PrinterName.Replace("\\", "\\\\").Replace("'", "\\'");
                string queryString = "SELECT * FROM Win32_Printer WHERE Name='" + safePrinterName + "'";
                System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(queryString);

                if (searcher == null)
                {
                    return;
                }

                // Loop through the results and do what we want.
                foreach (System.Management.ManagementObject result in searcher.Get())
                {
                    if (result.GetPropertyValue("Name").ToString() == PrinterName)
                    {
                        try
                        {
                            // The current value is parsed from text and written only when it
                            // differs, so Put runs only for a real change. When Put or the parse
                            // fails, the catch leaves the setting as it was.
                            if (Boolean.Parse(result[PropertyName].ToString()) != Value)
                            {
                                result[PropertyName] = Value;
                                result.Put();
                            }
                        }
                        catch(Exception exc)
                        {
                            string exc_message = exc.Message;
                        }
                    }
                }
            }

            
            public static void DoCompleteFirst(string PrinterName, bool Value)
            {
                Switch(PrinterName, Value, "DoCompleteFirst");
            }
            public static void Direct(string PrinterName, bool Value)
            {
                Switch(PrinterName, Value, "Direct");
            }
            public static void Queued(string PrinterName, bool Value)
            {
                Switch(PrinterName, Value, "Queued");
            }
            public static void Default(string PrinterName, bool Value)
            {
                Switch(PrinterName, Value, "Default");
            }
        }

        public static void SetSOLRADEXBasisGrootFormaat(Document ApplicationDoc)
        {
        }

        /// <summary>
        /// Tells whether the print driver selected in the document offers the paper named by
        /// SOLRADEXBasisFormaatNaam.
        /// </summary>
        private static bool ZoekSOLRADEXBasisFormaat(Document ApplicationDoc)
        {
            bool gevonden = false;
            if (ApplicationDoc != null)
            {
                PrintManager printmanager = ApplicationDoc.PrintManager;
                if (printmanager != null)
                {
                    if (printmanager.PaperSizes != null)
                    {
                        foreach (PaperSize paper in printmanager.PaperSizes)
                        {
                            if (paper.Name == SOLRADEXBasisFormaatNaam)
                            {
                                gevonden = true;
                                break;
                            }
                        }
                        
                    }
                }
            }

            return gevonden;
        }

        private static bool ZoekSOLRADEXBasisFormaatViaNavInstellingen(Document ApplicationDoc, out LanlaVo.Navigator.UI.NavInstellingen instellingen)
        {
            bool gevonden = false;
            instellingen = new LanlaVo.Navigator.UI.NavInstellingen();

            return gevonden;
        }

        /// <summary>
        /// Static and true by default, so GetPaperSize prefers the basis paper for every instance
        /// as soon as the selected driver offers it, and PrintViewWithSize then prints portrait.
        /// </summary>
        static bool m_SOLRADEXBasisFormaatGebruiken = true;
        /// <summary>
        /// Subfolder under the output folder for the temporary merged file when
        /// CombineerPDFAfdrukken is on. An empty value puts that file in the output folder itself.
        /// </summary>
        string m_SamengevoegdSubmap = "SOLRADEX_PDFSamenvoegen";
        public string SamengevoegdSubmap { get { return m_SamengevoegdSubmap; } set { m_SamengevoegdSubmap = value; } }
        /// <summary>
        /// Path of the last PDF this object sent to the driver. PrintViewWithSize waits on it
        /// before the next print, and only takes the per-file branch while it is empty.
        /// </summary>
        private string m_WritingToFile = string.Empty;
        public string WritingToFile { get { return m_WritingToFile; } set { m_WritingToFile = value; } }
        public const string SOLRADEXOutputCode = "%04d";
        public const string SOLRADEXBasisFormaatNaam = "SOLRADEXBasisGrootFormaat";
        public const int SOLRADEXBasisFormaatBreedte = 1800;
        public const int SOLRADEXBasisFormaatHoogte = 1800;

        public const string ASDPDFPrinterName = "ASDPDFPrinter";
        /// <summary>
        /// Handed to the driver's CombinePDFs when PrintViewWithSize starts a merge.
        /// </summary>
        public int AantalAfdrukkenTeCombineren { get; set; }
        
        /// <summary>
        /// When true, a successful print through ASDPDFPrinter sets the driver's own ViewPDF flag.
        /// </summary>
        bool m_ViewPDF;
        public bool ViewPDF { get { return m_ViewPDF; } set {m_ViewPDF = value; } }
        
        bool m_CombineerPDFAfdrukken;
        public bool CombineerPDFAfdrukken { get { return m_CombineerPDFAfdrukken; } set { m_CombineerPDFAfdrukken = value; } }
        
        bool m_BehoudlossePDFs;
        public bool BehoudlossePDFs { get { return m_BehoudlossePDFs; } set { m_BehoudlossePDFs = value; } }
        
        /// <summary>
        /// Rebuilt by GeefPapierFormaten. The list is replaced before the printer check, so when
        /// the printer is not ASDPDFPrinter it is empty after the call.
        /// </summary>
        public static List<PapierFormaat> ListPapierformaten { get { return m_ListPapierformaten; } private set { m_ListPapierformaten = value; } }
        private static List<PapierFormaat> m_ListPapierformaten = new List<PapierFormaat>();
        
        public static bool SOLRADEXBasisFormaatGebruiken { get { return m_SOLRADEXBasisFormaatGebruiken; } set { m_SOLRADEXBasisFormaatGebruiken = value; } }
        
        /// <summary>
        /// Windows default printer found by ZetASDPDFPrinterAlsStandaard before it switched, kept
        /// so it can be restored. Empty when the PDF printer is not installed.
        /// </summary>
        static string m_StandaardWindowsPrinter = string.Empty;
        public static string StandaardWindowsPrinter { get { return m_StandaardWindowsPrinter; } private set {m_StandaardWindowsPrinter = value; } }

        private static string m_CurrentPrinterName = string.Empty;
        public static string CurrentPrinterName { get { return m_CurrentPrinterName; } private set { m_CurrentPrinterName = value; } }
        
        static System.Drawing.Printing.PaperSize defaultpapersize = null;

        private static PrintSetup printsetup;
        private static IPrintSetting currentprintsetting;
        private static PrintParameters printparams;
        private static PaperSize papersize;
        private static PaperSize orgpapersize;
        private static Autodesk.Revit.DB.PaperSource papersource;
        private static System.Drawing.Printing.PrintDocument printDoc;
                
        /// <summary>
        /// Path chosen in CreateSheetsFromExcel; it stays on the object after that method ends.
        /// </summary>
        private string fileName;
        bool m_RenamePDFFiles;
        public bool RenamePDFFiles { get { return m_RenamePDFFiles; } set { m_RenamePDFFiles = value; } }
        
        /// <summary>
        /// The getter creates a new driver object when the field was set to null, so reads through
        /// ASDpdfprinter get an object in its place.
        /// </summary>
        private ASDPDFPrinter m_ASDpdfprinter = new ASDPDFPrinter();
        public ASDPDFPrinter ASDpdfprinter { get { if (m_ASDpdfprinter == null) { m_ASDpdfprinter = new ASDPDFPrinter(); } return m_ASDpdfprinter; } set { m_ASDpdfprinter = value; } }
        bool m_ASDPDFPrinterActief = false;
        public bool ASDPDFPrinterActief { get { return m_ASDPDFPrinterActief; } set { m_ASDPDFPrinterActief = value; } }

        /// <summary>
        /// Cleared by ZetVoortgang when the user stops. PrintViewWithSize returns at once while it
        /// is false, so it has to be set back to true before a new run.
        /// </summary>
        bool m_AfdrukProcesvoortzetten = true;
        public bool AfdrukProcesvoortzetten { get { return m_AfdrukProcesvoortzetten; } set { m_AfdrukProcesvoortzetten = value; } }

        /// <summary>
        /// Paper name and size recorded for prints of views that are not sheets; after a successful
        /// print PrintViewWithSize copies the width and height into the print record.
        /// </summary>
        string m_AfdrukformaatVoorView = "A1";
        public string AfdrukformaatVoorView { get { return m_AfdrukformaatVoorView; } set { m_AfdrukformaatVoorView = value; } }

        float m_AfdrukformaatVoorViewBreedte = 851;
        public float AfdrukformaatVoorViewBreedte { get { return m_AfdrukformaatVoorViewBreedte; } set { m_AfdrukformaatVoorViewBreedte = value; } }
        float m_AfdrukformaatVoorViewHoogte = 594;
        public float AfdrukformaatVoorViewHoogte { get { return m_AfdrukformaatVoorViewHoogte; } set { m_AfdrukformaatVoorViewHoogte = value; } }

        /// <summary>
        /// Chooses vector or raster hidden line processing for driver prints, and sets
        /// AlwaysUseRaster for Revit's own PDF export.
        /// </summary>
        bool m_VectorProcessing = true;
        public bool VectorProcessing { get { return m_VectorProcessing; } set { m_VectorProcessing = value; } }

        string m_ExportSetupName = string.Empty;
        /// <summary>
        /// Setting the name also looks up the matching predefined DWG export setup for the shared
        /// doc; an empty name clears the options. An unknown name keeps the options that were set
        /// before.
        /// </summary>
        public string ExportSetupName { get { return m_ExportSetupName; } set { m_ExportSetupName = value;
                // An empty name clears the options, so ExportSheetToAutoCAD falls back to its
                // built-in default setup.
                if (string.IsNullOrEmpty(m_ExportSetupName))
                {
                    ExportToAutoCADOptions = null;
                    return;
                }
                
                int selIndx = 0;
                List<string> setupnamen;
                // The setups are read from the shared static doc, so that field has to point at a
                // document before the name is set.
                List<DWGExportOptions> setups = AutoCADExportSetups(doc, out setupnamen);
                foreach(var setup in setupnamen)
                {
                    if (setup == m_ExportSetupName)
                    {
                        // Names and options share positions, so the index of the matching name
                        // picks the options; the third name gives the options at index 2.
                        ExportToAutoCADOptions = setups.ElementAt(selIndx);
                        break;
                    }

                    selIndx++;
                }
            } }
        /// <summary>
        /// Wait factor passed to the PDF ready checks. ControleerPrinterWachtrij resets it to 6, or
        /// to a quarter of the queue wait count when that is above 15, and a view print sets it to
        /// 5.
        /// </summary>
        public static int Wachtfactor { get { return m_Wachtfactor; } }
        private static int m_Wachtfactor = 6;
        
        /// <summary>
        /// Cleared in ZendAfdruk, then filled with the output path, and replaced by the first job
        /// name in the print queue when the queue is read.
        /// </summary>
        string m_PrintJobName = string.Empty;
        public string PrintJobName
        {
            get { return m_PrintJobName; }
        }

        /// <summary>
        /// Progress dialog. PrintViewWithSize reads its ProcessVoortzetten directly, so it has to
        /// be set before printing.
        /// </summary>
        LanlaVo.Navigator.UI.frmVoortgangsDialoog m_Voortgang;
        public LanlaVo.Navigator.UI.frmVoortgangsDialoog Voortgang { get { return m_Voortgang; } set { m_Voortgang = value; } }
        int m_VoortgangTotaal;
        public int VoortgangTotaal { get { return m_VoortgangTotaal; } set { m_VoortgangTotaal = value; } }
        int m_VoortgangIndex;
        public int VoortgangIndex { get { return m_VoortgangIndex; } set { m_VoortgangIndex = value; } }
        
        /// <summary>
        /// Used with GemaakteAfdrukken to decide whether the abort question makes sense; both
        /// values are set by the caller.
        /// </summary>
        int m_TotaalAfdrukken;
        public int TotaalAfdrukken { get { return m_TotaalAfdrukken; } set { m_TotaalAfdrukken = value; } }

        int m_GemaakteAfdrukken;
        public int GemaakteAfdrukken { get { return m_GemaakteAfdrukken; } set { m_GemaakteAfdrukken = value; } }
        string m_AantalTekst = string.Empty;
        public string AantalTekst { get { return m_AantalTekst; } set { m_AantalTekst = value; } }
        
        /// <summary>
        /// Turned off when the user chooses to stop the run in ToonDialoogAfdrukkenAfbreken.
        /// </summary>
        bool m_AfdrukFoutMelden = true;
        public bool AfdrukFoutMelden { get { return m_AfdrukFoutMelden; } set { m_AfdrukFoutMelden = value; } }

        string m_ToelichtingTekst = string.Empty;
        public string ToelichtingTekst  { get { return m_ToelichtingTekst; } set { m_ToelichtingTekst = value; } }

        /// <summary>
        /// Updates the progress dialog. Values of zero or less, and empty texts, fall back to the
        /// stored totals and texts. Returns false when the user has asked to stop, and copies that
        /// into AfdrukProcesvoortzetten.
        /// </summary>
        private bool ZetVoortgang(LanlaVo.Navigator.UI.frmVoortgangsDialoog voortgang, int Totaal, int indx, string toelichting1 = "", string toelichting2 = "")
        {
            bool AfdrukProcesVoortzetten = true;

            if (voortgang != null)
            {
                if (Totaal <= 0)
                    Totaal = VoortgangTotaal;

                if (indx <= 0)
                    indx = VoortgangIndex;

                if (string.IsNullOrEmpty(toelichting1))
                    toelichting1 = AantalTekst;

                if (string.IsNullOrEmpty(toelichting2))
                    toelichting2 = ToelichtingTekst;

                voortgang.SetToelichting2(toelichting2);
                voortgang.SetProgress(Totaal, indx);
                voortgang.SetToelichting1(toelichting1);
                
                AfdrukProcesVoortzetten = voortgang.ProcessVoortzetten;
            }

            AfdrukProcesvoortzetten = AfdrukProcesVoortzetten;
            return AfdrukProcesVoortzetten;
        }

        /// <summary>
        /// Switches the document's print driver to ASDPDFPrinter and puts the earlier print setting
        /// back if it was a named one. The printername argument is not used; the constant name is
        /// always selected.
        /// </summary>
        public static PrintManager SelectASDPDFPrinter(Document doc, string printername = ASDPDFPrinterName)
        {
            if (doc == null)
                return null;

            PrintManager printmanager = doc.PrintManager;
            IPrintSetting printsetting = printmanager.PrintSetup.CurrentPrintSetting;
            DocumentExtensions.FindPrintSetting(doc, "");
            Transaction printsettingtrans = new Transaction(doc, "SOLRADEX: Zoek printer");
            try
            {
                // PrintViewWithSize selects a driver inside a transaction; no transaction is
                // started here, so this call depends on the caller holding one. A failure leaves
                // the driver as it was.
                printmanager.SelectNewPrintDriver(ASDPDFPrinterName);
            }
            catch (Exception exc)
            {
                string exc_message = exc.Message;
            }

            // Compared by reference with the InSession object. When the setting read before the
            // switch was a named one, it is made current again.
            if (printsetting != printmanager.PrintSetup.InSession)
            {
                printmanager.PrintSetup.CurrentPrintSetting = printsetting;
            }

            return printmanager;
        }

        // Printer setup
        public static void GeefPapierFormaten(Document ApplicationDoc)
        {
            // Determine Printer setup
            if(ApplicationDoc == null || !ApplicationDoc.IsValidObject)
            {
                // Falls back to the shared static doc when the argument is null or not valid.
                ApplicationDoc = doc;
            }

            if(ApplicationDoc != null && ApplicationDoc.IsValidObject)
            {
                ListPapierformaten = new List<PapierFormaat>();
                PrintManager printmanager = ApplicationDoc.PrintManager;
                
                CurrentPrinterName = printmanager.PrinterName;
                if (CurrentPrinterName != ASDPDFPrinterName)
                    return;

                printDoc = new System.Drawing.Printing.PrintDocument();
                printDoc.PrinterSettings.PrinterName = CurrentPrinterName;
                foreach (System.Drawing.Printing.PaperSize ps in printDoc.PrinterSettings.PaperSizes)
                {
                    // Width is in hundredths of an inch. Dividing by 0.0393700787 and by 100 gives
                    // millimetres, so a Width of 827 gives about 210.1.
                    double papierbreedte = ps.Width / 0.03937007874015748 / 100;
                    double papierhoogte = ps.Height / 0.03937007874015748 / 100;
                    string papiernaam = ps.PaperName;
                    if (orgpapersize != null && papiernaam == orgpapersize.Name)
                    {
                        defaultpapersize = ps;
                    }

                    PapierFormaat pf = new PapierFormaat();
                    pf.Breedte = Convert.ToSingle(papierbreedte);
                    pf.Hoogte = Convert.ToSingle(papierhoogte);
                    pf.Naam = papiernaam;

                    ListPapierformaten.Add(pf);
                }
            }
        }

        /// <summary>
        /// Makes the named printer the Windows default when it is installed. The previous default
        /// is kept in StandaardWindowsPrinter so it can be put back later.
        /// </summary>
        public static void ZetASDPDFPrinterAlsStandaard(Document ApplicationDoc, string Printernaam = ASDPDFPrinterName, bool ZetSOLRADEXBasisGrootFormaat = false)
        {
            if(ApplicationDoc == null || !ApplicationDoc.IsValidObject)
            {
                ApplicationDoc = doc;
            }
            
            if(ApplicationDoc == null)
            {
                return;
            }
            // Cleared first, so after a call where the printer is not installed there is nothing
            // to restore.
            StandaardWindowsPrinter = string.Empty;

            // Determine Printer setup
            List<string> printers = ListAllPrinters();

            if (printers != null && printers.Count > 0 && printers.Contains(Printernaam))
            {
                StandaardWindowsPrinter = GetDefaultWindowsPrinter();

                if (StandaardWindowsPrinter != Printernaam)
                {
                    SetDefaultWindowsPrinter(Printernaam);
                }


                if (ZetSOLRADEXBasisGrootFormaat)
                {
                    SetSOLRADEXBasisGrootFormaat(ApplicationDoc);
                }
            }
        }

        // Revit PDF vectors
        public class PDFAfdruk
        {
            /// <summary>
            /// Record of one print for later cropping, rotating or merging. Sizes and offsets come
            /// from GetPapierMaat and GetSheetSize, the placement flags from the print parameters
            /// used, and the file and job names from the print steps.
            /// </summary>
            double m_Width;
            double m_Height;
            double m_Left;
            double m_Bottom;

            bool m_PaperPlacementCentre;
            bool m_PaperPlacementLandscape;
            bool m_Afgehandeld;
            /// <summary>
            /// True when Revit's own exporter made the file rather than the print driver.
            /// </summary>
            bool m_NativeRevitPdf;
            
            public bool Afgehandeld { get { return m_Afgehandeld; } set { m_Afgehandeld = value; } }
            public bool NativeRevitPdf { get { return m_NativeRevitPdf; } set { m_NativeRevitPdf = value; } }
            public bool PaperPlacementCentre { get { return m_PaperPlacementCentre; } set { m_PaperPlacementCentre = value; } }
            public bool PaperPlacementLandscape { get { return m_PaperPlacementLandscape; } set { m_PaperPlacementLandscape = value; } }

            string m_Filename = string.Empty;
            public string Filename { get { return m_Filename; } set { m_Filename = value; } }

            string m_PrintJobName = string.Empty;
            public string PrintJobName { get { return m_PrintJobName; } set { m_PrintJobName = value; } }

            bool m_Landscape = true;    
            public bool Landscape { get { return m_Landscape; } set { m_Landscape = value; } }

            public double Width { get { return m_Width; } set { m_Width = value; } }
            public double Height { get { return m_Height; } set { m_Height = value; } }

            public double Left { get { return m_Left; } set { m_Left = value; } }
            public double Bottom { get { return m_Bottom; } set { m_Bottom = value; } }

        }

        /// <summary>
        /// Working record for the sheet being printed. GetPapierMaat, GetSheetSize,
        /// ControleerPrinterWachtrij and PrintViewWithSize fill it step by step, and values from an
        /// earlier print stay until they are overwritten.
        /// </summary>
        PDFAfdruk m_CurrentPDFAfdruk = new PDFAfdruk();
        public PDFAfdruk CurrentPDFAfdruk { get { return m_CurrentPDFAfdruk; } set { m_CurrentPDFAfdruk = value; } }
        /// <summary>
        /// One copy per successful print, in print order; the later PDF steps read from this list.
        /// </summary>
        List<PDFAfdruk> m_PDFAfdrukken = new List<PDFAfdruk>();
        public List<PDFAfdruk> PDFAfdrukken { get { return m_PDFAfdrukken; } set { m_PDFAfdrukken = value; } }

        // Papier
        public class PapierFormaat 
        {
            /// <summary>
            /// Breedte and Hoogte hold millimetres as computed in GeefPapierFormaten, without the
            /// slack used in GetPaperSize.
            /// </summary>
            public string Naam { get; set; }
            public float Breedte { get; set; }
            public float Hoogte { get; set; }
        }

        // Afdrukblad
        public class SheetRecord
        {
            /// <summary>
            /// Row of the sheet list from ReadSheets. GetSheetSize returns the same type to carry
            /// measured size and margins; only those fields are filled there.
            /// </summary>
            private string nr = string.Empty;
            private string name = string.Empty;
            private string title = string.Empty;
            private string size = string.Empty;
            private double breedte;
            private double hoogte;
            private double links;
            private double onder;
            private double margelinks;
            private double margeonder;
            private ViewSheet vwsheet;

            public string SheetNumber { get { return nr; } set { nr = value; } }
            public string SheetName { get { return name; } set { name = value; } }
            public string SheetTitle { get { return title; } set { title = value; } }
            /// <summary>
            /// Number and name joined by a space, for example "A101" and "Plattegrond" give "A101
            /// Plattegrond".
            /// </summary>
            public string SheetCaption { get { return nr + " " + name; } }
            public ViewSheet ViewSheet { get { return vwsheet; } set { vwsheet = value; } }
            public string Size { get { return size; } set { size = value; } }
            public double Breedte { get { return breedte; } set { breedte = value; } }
            public double Hoogte { get { return hoogte; } set { hoogte = value; } }
            public double Links { get { return links; } set { links = value; } }
            public double Onder { get { return onder; } set { onder = value; } }
            public double MargeLinks { get { return margelinks; } set { margelinks = value; } }
            public double MargeOnder { get { return margeonder; } set { margeonder = value; } }
        }

        /// <summary>
        /// Asks whether to stop the whole print run. The progress dialog is lowered first so the
        /// question is not hidden behind it. Yes stops later sheets and turns off further error
        /// messages.
        /// </summary>
        private TaskDialogResult ToonDialoogAfdrukkenAfbreken()
        {
            bool orgTopMost = true;
            if (Voortgang != null)
            {
                orgTopMost = Voortgang.TopMost;
                Voortgang.TopMost = false;
            }

            // No is the default button, so pressing Enter keeps printing.
            TaskDialogResult tResult = new TaskDialog("Afdrukblad afdrukken")
            {
                MainInstruction = "Afdrukken afbreken?",
                MainContent = "Afdrukken is afgebroken of niet gelukt." +
                             "\n" + "Gehele afdrukproces afbreken?",
                CommonButtons = TaskDialogCommonButtons.No | TaskDialogCommonButtons.Yes,
                DefaultButton = TaskDialogResult.No
            }.Show();

            if (tResult == TaskDialogResult.Yes)
            {
                // Voortgang is used here without the null check that comes before and after.
                Voortgang.ProcessVoortzetten = false;
                AfdrukFoutMelden = false;
            }

            if (Voortgang != null)
            {
                Voortgang.TopMost = orgTopMost;
            }

            return tResult;
        }

        /// <summary>
        /// Prints one sheet or view to PDF. It chooses the printer (ASDPDFPrinter first), builds
        /// the output path from the configuration, and tries Revit's own PDF export first. If that
        /// fails, it sets paper, orientation and margins, saves a temporary print setup, submits
        /// the print and waits for the file. A successful print is added to PDFAfdrukken for later
        /// cropping, rotating or merging. Returns the output file path, or empty on failure or when
        /// printing has been cancelled.
        /// </summary>
        public string PrintViewWithSize(Document document, Element bronview, ref string SOLRADEXOutput, string strPrinterName = "")
        {
            // A stopped run makes every later call return at once with an empty path, until
            // AfdrukProcesvoortzetten is set back to true.
            if (!AfdrukProcesvoortzetten)
                return string.Empty;

            if (document == null || !document.IsValidObject)
                return string.Empty;

            // A sheet is both a ViewSheet and a View, so for a sheet both locals are set. The
            // later branches test ListSheet first, so a sheet is handled as a sheet.
            ViewSheet ListSheet = bronview as ViewSheet;
            View ListView = bronview as View;

            string vOutputFile = string.Empty;
            
            // Reset at the start so that the decision depends only on the driver selected below.
            ASDPDFPrinterActief = false;
            // Samenvoegen
            bool TypeSamenvoegen = false;

            PrintManager printmanager = null;
            string filename = string.Empty;

            if(document != null)
            {
                if ((ListSheet != null || ListView != null) && !document.IsFamilyDocument)
                {                    
                    // The shared doc is set so that ExportSheetToPDF and SetAdobePDFSettings work
                    // on this document.
                    doc = document;
                    string PaperSettingsText = string.Empty;

                    try
                    {
                        // Controle
                        // We moeten wel eerst in een transactie verkeren om printer te kunnen zetten.
                        bool ProcesGestart = false;
                        PrintSetup printsetup = null;
                        // Selecting a print driver changes the document, so it needs a
                        // transaction. It is rolled back when no printer was changed.
                        using (Transaction trans = new Transaction(document))
                        {
                            trans.Start("SOLRADEX: Kies printer");

                            printmanager = document.PrintManager;
                            // Work from the in-session setting so that changes do not overwrite a
                            // saved print setup.
                            printmanager.PrintSetup.CurrentPrintSetting = (IPrintSetting)printmanager.PrintSetup.InSession;
                            printsetup = printmanager.PrintSetup;
                                                        
                            if (!string.IsNullOrEmpty(strPrinterName))
                            {
                                try
                                {
                                    // A requested printer is tried first, but the next step
                                    // switches to ASDPDFPrinter whenever the selected driver has
                                    // another name. strPrinterName therefore only remains when
                                    // ASDPDFPrinter cannot be selected.
                                    printmanager.SelectNewPrintDriver(strPrinterName);
                                    strPrinterName = printmanager.PrinterName;
                                    ProcesGestart = true;
                                }
                                catch (Exception exc)
                                {
                                    string exc_message = exc.Message;
                                }
                            }
                            // Read back from Revit, so the name is the driver that is actually
                            // selected, whichever call succeeded.
                            strPrinterName = printmanager.PrinterName;

                            if (strPrinterName != ASDpdfprinter.Name)
                            {
                                try
                                {
                                    printmanager.SelectNewPrintDriver(ASDpdfprinter.Name);
                                    strPrinterName = printmanager.PrinterName;
                                    ProcesGestart = true;
                                }
                                catch (Exception exc)
                                {
                                    string exc_message = exc.Message;
                                }
                            }

                            if(trans != null && trans.HasStarted())
                            {
                                if (ProcesGestart)
                                {
                                    trans.Commit();
                                }
                                else
                                {
                                    trans.RollBack();
                                }
                            }
                        }

                        ASDPDFPrinterActief = strPrinterName == ASDpdfprinter.Name;
                        // A merge counts as running when the driver already has a positive
                        // CombinePDFs from an earlier sheet; the driver block below is then
                        // skipped for this sheet.
                        TypeSamenvoegen = ASDPDFPrinterActief && ASDpdfprinter.CombinePDFs > 0;
                        
                        // Prints only the view passed to SubmitPrint, not a selection or a saved
                        // view set.
                        printmanager.PrintRange = PrintRange.Current;
                        // The driver's current file name is kept as a fallback folder and supplies
                        // the extension of the new file.
                        filename = printmanager.PrintToFileName;
                        
                        try
                        {
                            // The document path is read and then replaced by the project folder
                            // from ProjectUtils. Only when that is empty does the old print file
                            // name stand in.
                            string dirName = document.PathName;
                            
                            // standaard Projectmap locatie
                            dirName = ProjectUtils.GeefProjectPad(document);

                            if (string.IsNullOrEmpty(dirName))
                            {
                                dirName = filename;
                            }

                            if (!string.IsNullOrEmpty(dirName))
                            {
                                // docname is replaced by the naming rule below; only the extension
                                // of the old print file name is kept, so a name ending in ".pdf"
                                // gives ".pdf".
                                string docname = Path.GetFileNameWithoutExtension(filename);
                                string extension = Path.GetExtension(filename);
                                string ExportSetupnaam = string.Empty;

                                string configlocatie = string.Empty;
                                string configbestandsnaam = string.Empty;
                                string configbestandsnaamfilter = string.Empty;

                                if (Handler != null)
                                {
                                    configlocatie = Handler.LocatieAfdrukkenPDF;
                                    configbestandsnaam = Handler.BestandsnaamAfdrukkenPDF;
                                    configbestandsnaamfilter = Handler.BestandsnaamAfdrukTekenFilter;
                                }

                                // Folder and name come from the handler's configuration. Without a
                                // handler the configuration strings are empty and
                                // BestandsnaamSamenstelling decides the result.
                                BestandsnaamSamenstelling data = new BestandsnaamSamenstelling
                                {
                                    doc = document,
                                    View = ListView,
                                    ViewSheet = ListSheet,
                                    BestandslocatieConfiguratie = configlocatie,
                                    BestandsnaamConfiguratie = configbestandsnaam,
                                    BestandsnaamTekenFilter = configbestandsnaamfilter
                                };

                                string ProjectLocatie = data.ProjectLocatie;

                                dirName = data.Bestandslocatie;
                                docname = data.Bestandsnaam;
                                ExportSetupnaam = docname + extension;

                                filename = docname + extension;
                                // Folder "P:\Project\PDF", name "A101" and extension ".pdf" give
                                // "P:\Project\PDF\A101.pdf", which becomes both the print file and
                                // the returned path.
                                filename = Path.Combine(dirName, filename);
                                filename = Path.GetFullPath(filename);

                                printmanager.PrintToFileName = filename;
                                printmanager.PrintToFile = true;

                                vOutputFile = filename;

                                if (printsetup == null)
                                    return string.Empty;
                                
                                // Set on the in-session setting made current above; it reaches the
                                // print through Apply further down.
                                if (VectorProcessing)
                                {
                                    printsetup.CurrentPrintSetting.PrintParameters.HiddenLineViews = HiddenLineViewsType.VectorProcessing;
                                }
                                else
                                {
                                    // Raster
                                    printsetup.CurrentPrintSetting.PrintParameters.HiddenLineViews = HiddenLineViewsType.RasterProcessing;
                                }

                                if (ASDPDFPrinterActief && !TypeSamenvoegen)
                                {
                                    ASDpdfprinter.CreateDirectory = true;
                                    ASDpdfprinter.HideSaveDialog = true;
                                    ASDpdfprinter.Scale = AutoManual.Auto;
                                    
                                    // When merging, every sheet goes to a temporary combined file
                                    // in the merge subfolder; the final name ends in
                                    // "_Samengevoegd".
                                    if (CombineerPDFAfdrukken && !TypeSamenvoegen)
                                    {
                                        ExportSetupnaam = docname + "_Samengevoegd" + extension;
                                        if (!string.IsNullOrEmpty(SamengevoegdSubmap))
                                            dirName = Path.Combine(dirName, SamengevoegdSubmap);

                                        filename = Path.Combine(dirName, ExportSetupnaam);
                                        filename = Path.GetFullPath(filename);
                                        // A merged file left from an earlier run is deleted first.
                                        // If that fails the user is told, but the run goes on
                                        // whichever button is chosen.
                                        if (!DeleteAfdrukFile(filename))
                                        {
                                            ToonDialoogBestandBezet(filename);
                                        }
                                        
                                        printmanager.PrintToFileName = filename;
                                        ASDpdfprinter.WaitForFile = false;
                                        ASDpdfprinter.StartAt = 1;
                                        // The driver writes the merged result to
                                        // ASDtemp_Samengevoegd.pdf in that folder, and
                                        // SOLRADEXOutput passes this path back to the caller
                                        // through ref.
                                        SOLRADEXOutput = Path.Combine(dirName, @"ASDtemp_Samengevoegd" + @".pdf");
                                        SOLRADEXOutput = Path.GetFullPath(SOLRADEXOutput);
                                        ASDpdfprinter.OutputFile = SOLRADEXOutput;
                                        ASDpdfprinter.UseJobTitle = UseJobTitle.PrintRange;
                                        ASDpdfprinter.CombinePDFs = AantalAfdrukkenTeCombineren;
                                        ASDpdfprinter.HideSaveDialog = true;
                                        RenamePDFFiles = true;
                                    }
                                    else if (!CombineerPDFAfdrukken && !TypeSamenvoegen && string.IsNullOrEmpty(ASDpdfprinter.OutputFile) && string.IsNullOrEmpty(WritingToFile))
                                    {                                        
                                        // Per-file output, only taken when the driver has no
                                        // output file and nothing is being written yet; the caller
                                        // then gets the file path back.
                                        SOLRADEXOutput = filename;
                                        ASDpdfprinter.WaitForFile = false;
                                        ASDpdfprinter.OutputFile = string.Empty;
                                        ASDpdfprinter.UseJobTitle = UseJobTitle.PrintRange;
                                        RenamePDFFiles = false;
                                    }
                                }

                                // Other drivers are pointed at the resolved folder, not at the
                                // file name.
                                if (!ASDPDFPrinterActief)
                                {
                                    // std Windows printer met eigen PDF driver.
                                    SetPDFFileLocation(document, strPrinterName, dirName);
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            string exc_message = exc.Message;
                        }
                        if (printsetup == null)
                            return string.Empty;
                        

                        // Makes the folder of SOLRADEXOutput before export. SOLRADEXOutput is the
                        // caller's value unless a branch above changed it, so the native export
                        // writes where that path points.
                        string maakdir = MaakDirectory(SOLRADEXOutput);
                        string directory = Path.GetDirectoryName(SOLRADEXOutput);
                        string file = Path.GetFileName(SOLRADEXOutput);

                        bool NativeRevitExport = false;
                         
                        // Revit's own PDF export is tried first; the print driver route below runs
                        // only when that export fails.
                        NativeRevitExport = ExportSheetToPDF(ListView, directory, file);
                        if(NativeRevitExport)
                        {
                            // The recorded path is SOLRADEXOutput, the same folder and file name
                            // handed to the exporter.
                            CurrentPDFAfdruk.Filename = SOLRADEXOutput;
                            CurrentPDFAfdruk.NativeRevitPdf = true;
                        }

                        bool gelukt = NativeRevitExport;
                        
                        if (!NativeRevitExport)
                        {

                            var oldscale = printsetup.CurrentPrintSetting;
                            var paper = printsetup.CurrentPrintSetting.PrintParameters.PaperSize;
                            var source = printsetup.CurrentPrintSetting.PrintParameters.PaperSource;
                            var inst = printsetup.CurrentPrintSetting.PrintParameters.PageOrientation;

                            // Papier
                            if (ElementsOnSheet != null && ElementsOnSheet.Count() > 0)
                            {

                                // Paper is only fitted when sheet elements were collected
                                // beforehand by SetElementsOnSheet; otherwise only the view branch
                                // below can apply.
                                SheetRecord sr = null;
                                if (ListSheet != null)
                                {
                                    sr = GetSheetSize(document, ListSheet);
                                }
                                else if (ListView != null)
                                {
                                    sr = GetSheetSize(document, ListView);
                                }

                                if (sr != null)
                                {
                                    bool zetlandschap = true;
                                    string papiernaam = string.Empty;
                                    // Hoogte and Breedte are rounded by Convert.ToInt32, which
                                    // rounds a .5 to the nearest even number, so 840.5 gives 840.
                                    System.Drawing.Printing.PaperSize pladin = GetPaperSize(ASDpdfprinter.Name, Convert.ToInt32(sr.Hoogte), Convert.ToInt32(sr.Breedte), ref papiernaam, ref zetlandschap);
                                    if (pladin != null)
                                    {
                                        // Change Name 
                                        if (!string.IsNullOrEmpty(papiernaam))
                                            sr.Size = papiernaam;
                                    }

                                    // With no Windows paper found, Size keeps the empty text from
                                    // GetSheetSize, and the paper, orientation and placement
                                    // settings below are all skipped.
                                    string size = sr.Size;
                                    if (!string.IsNullOrEmpty(size))
                                    {
                                        try
                                        {
                                            // standaardpapierformaten
                                            if (pladin == null && size.IndexOf("S") > 0 && size.Length > 2)
                                            {
                                                // Keeps the first two characters and chooses
                                                // portrait, so a size "A1S" with no Windows match
                                                // becomes "A1".
                                                size = size.Remove(2);
                                                zetlandschap = false;
                                            }

                                            // Revit's paper is looked up by the Windows paper
                                            // name, so both lists have to use the same names. Any
                                            // exception from the lookup or the assignment is
                                            // caught below, and orientation and placement are
                                            // still set.
                                            PaperSize papersize = GetPaperSize(printmanager, size);
                                            printsetup.CurrentPrintSetting.PrintParameters.PaperSize = papersize;
                                            if (SOLRADEXBasisFormaatGebruiken)
                                            {
                                                // The basis paper is used portrait, whatever the
                                                // shape of the sheet.
                                                if (papersize.Name == SOLRADEXBasisFormaatNaam)
                                                {
                                                    zetlandschap = false;
                                                }
                                            }
                                                
                                        }
                                        catch (Exception exc)
                                        {
                                            string exc_message = exc.Message;
                                        }

                                        // Paper Orientation
                                        if (zetlandschap)
                                        {
                                            printsetup.CurrentPrintSetting.PrintParameters.PageOrientation = PageOrientationType.Landscape;
                                            CurrentPDFAfdruk.PaperPlacementLandscape = true;
                                        }
                                        else
                                        {
                                            printsetup.CurrentPrintSetting.PrintParameters.PageOrientation = PageOrientationType.Portrait;
                                            CurrentPDFAfdruk.PaperPlacementLandscape = false;
                                        }

                                        // Placement vanaf de hoek                                    
                                        printsetup.CurrentPrintSetting.PrintParameters.PaperPlacement = PaperPlacementType.Margins;
                                        // MarginType is only set under Margins placement, which
                                        // the line above has just chosen, so NoMargin is always
                                        // applied here.
                                        if (printsetup.CurrentPrintSetting.PrintParameters.PaperPlacement == PaperPlacementType.Margins)
                                            printsetup.CurrentPrintSetting.PrintParameters.MarginType = MarginType.NoMargin;


                                        // Zoom type
                                        printsetup.CurrentPrintSetting.PrintParameters.ZoomType = ZoomType.Zoom;
                                        // Zoom 100 keeps the sheet at its own size on the paper
                                        // instead of fitting it to the page.
                                        printsetup.CurrentPrintSetting.PrintParameters.Zoom = 100;

                                        PaperSettingsText = size;
                                    }
                                }
                            }
                            else if (SourceView != null)
                            {
                                // A view without sheet elements is centred, portrait and at 100%,
                                // and the wait factor is lowered to 5 for its ready checks.
                                printsetup.CurrentPrintSetting.PrintParameters.PaperPlacement = PaperPlacementType.Center;
                                printsetup.CurrentPrintSetting.PrintParameters.PageOrientation = PageOrientationType.Portrait;
                                CurrentPDFAfdruk.PaperPlacementLandscape = false;
                                printsetup.CurrentPrintSetting.PrintParameters.ZoomType = ZoomType.Zoom;
                                printsetup.CurrentPrintSetting.PrintParameters.Zoom = 100;
                                m_Wachtfactor = 5;
                            }

                            // Apply is done in its own transaction, before the setup is saved.
                            using (Transaction trans = new Transaction(document))
                            {
                                trans.Start("SOLRADEX: Kies printer");

                                // Apply writes the changed in-session parameters into the print
                                // setup, so the saved setup below holds them.
                                if(printmanager != null)
                                    printmanager.Apply();

                                if(trans != null && trans.HasStarted())
                                {
                                    trans.Commit();                                    
                                }
                            }

                            using (Transaction trans = new Transaction(document))
                            {
                                trans.Start("SOLRADEX: Bewaar printerinstellingen " + PaperSettingsText);                                

                                // The print settings are saved under the paper name, or under a
                                // new Guid if that name cannot be used. The saved setup is deleted
                                // again after printing. If that delete fails, the whole
                                // transaction is rolled back so no setup stays behind.
                                bool printersettingverwijderen = PrinterInstellingenOpslaan(printmanager, PaperSettingsText);
                                if (!printersettingverwijderen)
                                {
                                    PaperSettingsText = Guid.NewGuid().ToString();
                                    
                                    printersettingverwijderen = PrinterInstellingenOpslaan(printmanager, PaperSettingsText);
                                    if (!printersettingverwijderen)
                                    {
                                        printersettingverwijderen = false;
                                    }
                                }

                                var insession = printmanager.PrintSetup.InSession;
                                var current = printmanager.PrintSetup.CurrentPrintSetting;

                                string outputfile = filename;
                                string waitcheckfile = ASDpdfprinter.WritingToFile;

                                if(ASDPDFPrinterActief)
                                { 
                                    // Waits for the previous sheet's PDF before this print starts,
                                    // so jobs do not overlap in the driver.
                                    ControleerPDFGereed(WritingToFile, TypeSamenvoegen, Wachtfactor);
                                }
                                
                                gelukt = false;

                                if (AfdrukProcesvoortzetten)
                                {
                                    // Without merging, the recorded and returned file is the
                                    // configured output path.
                                    if(!CombineerPDFAfdrukken)
                                    {
                                        SOLRADEXOutput = filename;
                                        CurrentPDFAfdruk.Filename = SOLRADEXOutput;
                                        ASDpdfprinter.UseJobTitle = UseJobTitle.PrintRange;
                                    }
                                    RenamePDFFiles = false;
                                    
                                    ToelichtingTekst = outputfile;
                                    // The index moves twice per sheet here, and ZendAfdruk moves
                                    // it twice more after a submit, so a sheet that prints
                                    // advances the bar by four steps.
                                    VoortgangIndex++;
                                    ZetVoortgang(Voortgang, VoortgangTotaal, VoortgangIndex);

                                    // Makes ZendAfdruk remove an old file of the same name before
                                    // printing, and ask Retry or Cancel while it is locked.
                                    bool deletefilefirst = true;

                                    if (ListSheet != null)
                                    {
                                        gelukt = ZendAfdruk(printmanager, outputfile, ListSheet, deletefilefirst);
                                    }
                                    else if (ListView != null)
                                    {
                                        gelukt = ZendAfdruk(printmanager, outputfile, ListView, deletefilefirst);
                                    }

                                    // The abort question is asked only when more sheets would
                                    // still follow this one.
                                    if (!gelukt && TotaalAfdrukken > 1 && GemaakteAfdrukken < (TotaalAfdrukken - 1))
                                        ToonDialoogAfdrukkenAfbreken();

                                    if (Voortgang.ProcessVoortzetten)
                                    {
                                        if (gelukt && ASDPDFPrinterActief)
                                        {
                                            // After a successful driver print, the method waits
                                            // for this sheet's file before going on.
                                            ControleerPDFGereed(outputfile, TypeSamenvoegen, Wachtfactor);
                                        }

                                        VoortgangIndex++;
                                        ZetVoortgang(Voortgang, VoortgangTotaal, VoortgangIndex);

                                        if (gelukt && ASDPDFPrinterActief)
                                        {
                                            if (CurrentPDFAfdruk.Filename != outputfile)
                                                CurrentPDFAfdruk.Filename = outputfile;


                                            // The placement flags are read back from the
                                            // document's print setup, as applied for this print.
                                            CurrentPDFAfdruk.PaperPlacementCentre = document.PrintManager.PrintSetup.CurrentPrintSetting.PrintParameters.PaperPlacement == PaperPlacementType.Center;
                                            CurrentPDFAfdruk.PaperPlacementLandscape = document.PrintManager.PrintSetup.CurrentPrintSetting.PrintParameters.PageOrientation == PageOrientationType.Landscape;

                                            
                                        }

                                        if (gelukt && ASDPDFPrinterActief && !string.IsNullOrEmpty(outputfile) && !CombineerPDFAfdrukken)
                                        {
                                            // Kept so that the next call waits for this file
                                            // before it submits.
                                            WritingToFile = outputfile;
                                        }
                                    }
                                }
                                
                                if (Voortgang.ProcessVoortzetten)
                                {
                                    if (!gelukt)
                                    {
                                        vOutputFile = string.Empty;
                                    }
                                    
                                    if (gelukt && ViewPDF && ASDPDFPrinterActief)
                                    {
                                        ASDpdfprinter.ViewPDF = true;
                                    }
                                }

                                if (printersettingverwijderen && PrinterInstellingenVerwijderen(printmanager))
                                {
                                    printersettingverwijderen = false;
                                }

                                if (trans != null && trans.HasStarted())
                                {
                                    if (!printersettingverwijderen)
                                    {
                                        trans.Commit();
                                    }
                                    else
                                    {
                                        trans.RollBack();
                                    }
                                }
                            }
                        }

                        if (Voortgang.ProcessVoortzetten)
                        {
                            if (gelukt)
                            {
                                // Views have no title block, so the configured paper size for
                                // views is recorded instead.
                                if (!(bronview is ViewSheet))
                                {
                                    double breedte = AfdrukformaatVoorViewBreedte;
                                    double hoogte = AfdrukformaatVoorViewHoogte;

                                    CurrentPDFAfdruk.Width = breedte;
                                    CurrentPDFAfdruk.Height = hoogte;
                                }

                                // A copy is stored because CurrentPDFAfdruk is reused for the next
                                // sheet.
                                PDFAfdruk nieuweafdruk = new PDFAfdruk();
                                nieuweafdruk.Filename = CurrentPDFAfdruk.Filename;
                                nieuweafdruk.Landscape = CurrentPDFAfdruk.Landscape;
                                nieuweafdruk.PaperPlacementCentre = CurrentPDFAfdruk.PaperPlacementCentre;
                                nieuweafdruk.PaperPlacementLandscape = CurrentPDFAfdruk.PaperPlacementLandscape;
                                nieuweafdruk.Width = CurrentPDFAfdruk.Width;
                                nieuweafdruk.Height = CurrentPDFAfdruk.Height;
                                nieuweafdruk.Left = CurrentPDFAfdruk.Left;
                                nieuweafdruk.Bottom = CurrentPDFAfdruk.Bottom;
                                nieuweafdruk.PrintJobName = CurrentPDFAfdruk.PrintJobName;
                                nieuweafdruk.NativeRevitPdf = CurrentPDFAfdruk.NativeRevitPdf;

                                PDFAfdrukken.Add(nieuweafdruk);
                            }
                        }                        
                    }
                    catch (Exception exc)
                    {
                        string exc_message = exc.Message;
                    }
                }
            }

            return vOutputFile;
        }

        /// <summary>
        /// SaveAs stores the current settings as a named setup. When it throws, false is returned
        /// so the caller can try again with another name.
        /// </summary>
        private bool PrinterInstellingenOpslaan(PrintManager printmanager, string printsetupname)
        {
            bool gelukt = false; 
            
            if (printmanager == null)
                return gelukt;

            try
            {
                printmanager.PrintSetup.SaveAs(printsetupname);
                gelukt = true;
            }
            catch(Exception exc)
            {
                string exc_message = exc.Message;
                gelukt = false;
            }
            
            return gelukt;
        }
        /// <summary>
        /// Deletes the current named setup, which is the one just saved by
        /// PrinterInstellingenOpslaan.
        /// </summary>
        private bool PrinterInstellingenVerwijderen(PrintManager printmanager)
        {
            bool gelukt = false;

            if (printmanager == null)
                return gelukt;

            try
            {
                printmanager.PrintSetup.Delete();
                gelukt = true;
            }
            catch (Exception exc)
            {
                string exc_message = exc.Message;
            }

            return gelukt;
        }
        /// <summary>
        /// Turns every page whose orientation does not match Landscape by 90 degrees: plus 90 on
        /// landscape paper, minus 90 otherwise. A page counts as landscape when its crop box is
        /// wider than it is tall and it is not rotated, or taller and rotated by 90 or 270. The
        /// result goes to a "-temp" file that then replaces the input. Returns true only when a
        /// page was turned.
        /// </summary>
        public bool RotatePDFPage(bool Landscape, bool PaperLandscape, string inputFile, string outputFile = "")
        {
            bool gelukt = false;
            try
            {
                if (string.IsNullOrEmpty(inputFile))
                    return gelukt;

                if (!File.Exists(inputFile))
                    return gelukt;

                if (string.IsNullOrEmpty(outputFile) || outputFile.Equals(inputFile, StringComparison.CurrentCultureIgnoreCase))
                {
                    string directory = Path.GetDirectoryName(inputFile);
                    outputFile = Path.GetFileNameWithoutExtension(inputFile);
                    outputFile = outputFile + "-temp" + Path.GetExtension(inputFile);
                    outputFile = Path.Combine(directory, outputFile);
                }

                PdfReader reader = new PdfReader(inputFile);
                int n = reader.NumberOfPages;

                // Pages count from 1 in iTextSharp, so the loop runs from 1 to n inclusive.
                for (int i = 1; i <= n; i++)
                {
                    bool Rotate = true;
                    int pageRotation = reader.GetPageRotation(i);
                    
                    iTextSharp.text.Rectangle cropBox = reader.GetCropBox(i);
                    // A page of 842 by 595 with rotation 0 counts as landscape. With Landscape
                    // false on landscape paper it gets plus 90, giving rotation 90.
                    if (cropBox.Height > cropBox.Width)
                    {
                        Rotate = (pageRotation == 90 || pageRotation == 270);
                    }
                    else
                    {
                        Rotate = (pageRotation == 0 || pageRotation == 180);
                    }

                    if (Landscape != Rotate)
                    {
                        PdfDictionary page = reader.GetPageN(i);

                        if (PaperLandscape)
                        {
                            // The new value is not wrapped, so 270 plus 90 is written as 360 and 0
                            // minus 90 as -90.
                            page.Put(PdfName.Rotate, new PdfNumber(pageRotation + 90));
                        }
                        else
                        {
                            page.Put(PdfName.Rotate, new PdfNumber(pageRotation - 90));
                        }

                        gelukt = true;
                    }
                }

                // The reader has to be closed before the input file can be deleted and replaced.
                if (gelukt)
                {
                    // The stamper writes the reader's changed page dictionaries to outputFile, and
                    // closing it finishes the file.
                    PdfStamper stamper = new PdfStamper(reader, new FileStream(outputFile, FileMode.Create));
                    stamper.Close();
                }

                reader.Close();

                if (gelukt)
                {
                    if (File.Exists(outputFile))
                    {
                        // The original is deleted so that the temp file can take its name.
                        File.Delete(inputFile);
                        File.Move(outputFile, inputFile);
                    }
                }
            }
            catch (Exception exc)
            {
                string exc_message = exc.Message;
            }

            return gelukt;
        }

        /// <summary>
        /// Sets the crop box of every page, in points, and replaces the input through a "-temp"
        /// file. On landscape paper the rectangle is turned a quarter, measured from the right edge
        /// of the page. With Centre, the crop is moved to the middle of the existing page. A
        /// failure in iTextSharp is not caught here.
        /// </summary>
        public bool CropPDFPage(string inputFile, string outputFile, bool Centre, bool PaperLandscape, float left, float bottom, float right, float top)
        {
            bool gelukt = false;

            if (string.IsNullOrEmpty(inputFile))
                return gelukt;

            if (!File.Exists(inputFile))
                return gelukt;

            if (string.IsNullOrEmpty(outputFile) || outputFile.Equals(inputFile, StringComparison.CurrentCultureIgnoreCase))
            {
                string folder = Path.GetDirectoryName(inputFile);
                outputFile = Path.GetFileNameWithoutExtension(inputFile);
                outputFile = outputFile + "-temp" + Path.GetExtension(inputFile);
                outputFile = Path.Combine(folder, outputFile);
            }

            PdfReader reader = new PdfReader(inputFile);
            int n = reader.NumberOfPages;

            for (int i = 1; i <= n; i++)
            {
                // left, bottom, right and top are absolute page coordinates in points, not a width
                // and height.
                PdfRectangle rectangle = new PdfRectangle(left, bottom, right, top);
                iTextSharp.text.Rectangle cropBox = reader.GetCropBox(i);
                PdfRectangle bestaand = new PdfRectangle(cropBox.Left, cropBox.Bottom, cropBox.Width, cropBox.Height);

                if (PaperLandscape)
                {
                    float langelokaal = left;
                    float smallelokaal = bottom;
                    float hltop = top;
                    float hlright = right;


                    // On landscape paper the rectangle is turned. With a crop box 2384 wide at
                    // bottom 0, and left 0, bottom 0, right 2384, top 1684, it becomes 700, 0,
                    // 2384, 2384.
                    float l = cropBox.Width - hltop;
                    float b = cropBox.Bottom + langelokaal;

                    float r = cropBox.Width - smallelokaal;
                    float t = cropBox.Bottom + hlright;

                    rectangle = new PdfRectangle(l, b, r, t);
                }

                // Start in midden paginaformaat.
                if (Centre)
                {
                    // Centring moves the rectangle by half the spare width and height. A page 2384
                    // wide and a rectangle 2000 wide give an offset of 192. Right and top are the
                    // values passed in, not the turned ones.
                    float width_van_feit = (bestaand.Width - rectangle.Width) / 2f;
                    float height_van_feit = (bestaand.Height - rectangle.Height) / 2f;
                    left = width_van_feit;
                    bottom = height_van_feit;
                    right = right + left;
                    top = top + bottom;

                    rectangle = new PdfRectangle(left, bottom, right, top);
                }

                // The crop box is put on the page dictionary, and the stamper then writes it out.
                reader.GetPageN(i).Put(PdfName.Cropbox, rectangle);
                // The stamper and reader are closed inside the loop, so only the first page is
                // handled before the reader is closed.
                PdfStamper stamper = new PdfStamper(reader, new FileStream(outputFile, FileMode.Create, FileAccess.Write));
                stamper.Close();
                reader.Close();

                gelukt = true;
            }
            if (gelukt)
            {
                if (!string.IsNullOrEmpty(outputFile) && File.Exists(outputFile))
                {
                    File.Delete(inputFile);
                    File.Move(outputFile, inputFile);
                }
            }

            return gelukt;
        }

        /// <summary>
        /// Appends all pages of the existing files to outFile in the given order, and copies their
        /// form fields. Missing or empty names are skipped. Returns true only when at least one
        /// page was copied.
        /// </summary>
        public bool CombineMultiplePDFs(string[] fileNames, string outFile)
        {
            bool gelukt = false;
            
            // step 1: creation of a document-object
            iTextSharp.text.Document document = new iTextSharp.text.Document();

            // outFile is created or emptied before any input is read, so an input with the same
            // name as outFile would already be empty.
            using (FileStream newFileStream = new FileStream(outFile, FileMode.Create))
            {
                // step 2: we create a writer that listens to the document
                PdfCopy writer = new PdfCopy(document, newFileStream);
                if (writer == null)
                {
                    return gelukt;
                }

                // step 3: we open the document
                document.Open();

                foreach (string fileName in fileNames)
                {
                    // we create a reader for a certain document
                    if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                    {
                        PdfReader reader = new PdfReader(fileName);
                        // Named destinations are resolved in the reader so that links still point
                        // at the right pages after they are copied.
                        reader.ConsolidateNamedDestinations();

                        // step 4: we add content
                        for (int i = 1; i <= reader.NumberOfPages; i++)
                        {
                            PdfImportedPage page = writer.GetImportedPage(reader, i);
                            writer.AddPage(page);
                            gelukt = true;
                        }

                        PrAcroForm form = reader.AcroForm;
                        if (form != null)
                        {
                            // Form fields are copied for each input that has them.
                            writer.CopyAcroForm(reader);
                        }

                        reader.Close();
                    }
                }

                // step 5: we close the document
                writer.Close();
                document.Close();

                return gelukt;
            }
        }

        /// <summary>
        /// Waits for a PDF that is not part of a merge, then crops it to the sheet area given in
        /// millimetres and turns it if needed. For example, width 841 and left 0 gives a right edge
        /// of about 2384 pt. Returns true when either the crop or the rotation changed the file.
        /// </summary>
        public bool ControleerPDFGereedEnRotatie(string PDFBestand, bool Landscape, bool Centre, bool PaperLandscape, double width, double height, double left, double bottom, int wachtfactor, bool controleUitsnede = true)
        {
            bool gelukt = false;
            bool PDFAfdrukgelukt = false;
            if (!CombineerPDFAfdrukken && !string.IsNullOrEmpty(PDFBestand))
            {
                gelukt = WachtTotBestandGemaaktIs(PDFBestand, wachtfactor);

                try
                {
                    // A single & evaluates both sides; with booleans the result is the same as &&.
                    if (gelukt & controleUitsnede)
                    {
                        double ProdWidth = width;
                        double Pleft = left;
                        double ProdHeight = height;
                        double Pbottom = bottom;

                        // MillimetersToPoints multiplies by 72/25.4, so 594 mm gives about 1684
                        // pt.
                        float pdfright = iTextSharp.text.Utilities.MillimetersToPoints((float)(ProdWidth + Pleft));
                        float pdftop = iTextSharp.text.Utilities.MillimetersToPoints((float)(ProdHeight + Pbottom));

                        float pdfleft = iTextSharp.text.Utilities.MillimetersToPoints((float)Pleft);
                        float pdfbottom = iTextSharp.text.Utilities.MillimetersToPoints((float)Pbottom);

                        // An empty output name makes CropPDFPage write a -temp file and move it
                        // over the input.
                        if (CropPDFPage(PDFBestand, "", Centre, PaperLandscape, pdfleft, pdfbottom, pdfright, pdftop))
                        {
                            PDFAfdrukgelukt = true;
                        }
                    }

                    // Rotation reads the file that was just cropped, since the crop replaced it.
                    if (gelukt && RotatePDFPage(Landscape, PaperLandscape, PDFBestand, ""))
                    {
                        PDFAfdrukgelukt = true;
                    }
                }
                catch (Exception exc)
                {
                    string exc_message = exc.Message;
                }
            }

            return PDFAfdrukgelukt;
        }

        /// <summary>
        /// Waits for the single PDF, or, when merging, only for the merge file that the printer is
        /// writing.
        /// </summary>
        private bool ControleerPDFGereed(string PDFBestand, bool ASDPDFSamenvoegenLoopt, int factor)
        {
            bool gelukt = false;

            // When merging but no merge is running, false is returned without waiting.
            if (!CombineerPDFAfdrukken && !string.IsNullOrEmpty(PDFBestand))
            {
                gelukt = WachtTotBestandGemaaktIs(PDFBestand, factor);
            }
            else if(CombineerPDFAfdrukken)
            {
                // Eerst combineren SOLRADEX PDF
                if (ASDPDFSamenvoegenLoopt)
                {
                    gelukt = WachtTotBestandGemaaktIs(ASDpdfprinter.WritingToFile, factor);
                }
            }

            return gelukt;
        }

        /// <summary>
        /// Waits for the file through the PDF printer, and then up to eight more rounds while it is
        /// missing. Returns whether the file exists in the end. An empty name returns true.
        /// </summary>
        public bool WachtTotBestandGemaaktIs(string bestandsnaam, int factor)
        {
            if (!string.IsNullOrEmpty(bestandsnaam))
            {
                bool gemaakt = false;
                if(ASDpdfprinter != null)
                {
                    // The driver's own wait; factor is passed on unchanged.
                    gemaakt = ASDpdfprinter.WaitUntilReady(bestandsnaam, factor);
                }
                else
                {
                    int indx = 0;
                    gemaakt = File.Exists(bestandsnaam);
                    // gemaakt is not checked again inside this loop, so it always waits for the
                    // full factor times 500 ms.
                    while (!gemaakt && indx < factor)
                    {
                        wait(DefaultHalfWaitTime);
                        indx++;
                    }
                }

                gemaakt = File.Exists(bestandsnaam);

                if (!gemaakt)
                {
                    // Up to eight more waits, each checking the file first, so a file that appears
                    // ends them early.
                    for (int i = 0; ((!File.Exists(bestandsnaam)) && i < 8); i++)
                    {
                        gemaakt = ASDpdfprinter.WaitUntilReady(bestandsnaam, factor);
                    }
                }

                return File.Exists(bestandsnaam);
            }
            return true;
        }

        /// <summary>
        /// Creates the folder of the file if it is not there yet. Returns that folder, or empty
        /// when it does not exist afterwards.
        /// </summary>
        public static string MaakDirectory(string filename)
        {
            string gemaaktedir = string.Empty;
            string dirName = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(filename))
                {
                    dirName = Path.GetDirectoryName(filename);
                    if (!string.IsNullOrEmpty(dirName))
                    {
                        try
                        {
                            if (!Directory.Exists(dirName))
                            {
                                // CreateDirectory also makes missing parent folders.
                                Directory.CreateDirectory(dirName);
                            }
                        }
                        catch (Exception exceptie)
                        {
                            string exc_message = exceptie.Message;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                string exc_message = exc.Message;
            }
            // Checked again after the attempts, so a folder that already existed is returned as
            // well.
            if (!string.IsNullOrEmpty(dirName) && Directory.Exists(dirName))
            {
                gemaaktedir = dirName;
            }
            return gemaaktedir;
        }

        /// <summary>
        /// Submits one view to the printer. It first makes sure the target file is gone, asking
        /// Retry or Cancel while the file stays locked. It then waits for the print queue and the
        /// Ghostscript process. The time the submit took scales those waits.
        /// </summary>
        private bool ZendAfdruk(PrintManager printmanager, string printtofilename, View view, bool deletefile = false)
        {
            if (view == null || !view.IsValidObject)
            {
                return false;
            }

            try
            {
                TaskDialogResult showagain = TaskDialogResult.Retry;

                // An empty target name skips the file check and prints at once.
                if (string.IsNullOrEmpty(printtofilename))
                {
                    showagain = TaskDialogResult.Ok;
                }

                // Verwijder de file
                while (showagain == TaskDialogResult.Retry)
                {
                    // Verwijder de file
                    if (deletefile && File.Exists(printtofilename))
                    {
                        DeleteAfdrukFile(printtofilename);
                    }
                    
                    bool gelukt = !File.Exists(printtofilename);
                    if (!gelukt)
                    {
                        // Retry repeats the delete attempt. Cancel ends the loop, and the method
                        // returns false without printing.
                        showagain = ToonDialoogBestandBezet(printtofilename);
                    }
                    
                    if (gelukt)
                    {
                        showagain = TaskDialogResult.Ok;
                    }
                }
                
                if (showagain != TaskDialogResult.Ok)
                    return false;

                // Cleared so that the queue check can fill it for this job.
                m_PrintJobName = string.Empty;

                MaakDirectory(printtofilename);

                // The stopwatch times SubmitPrint; it is only stopped and read when the submit
                // succeeds.
                var watch = new System.Diagnostics.Stopwatch();
                watch.Start();
                
                bool orgreactor = ProjectUtils.OnDocumentChangedReactorActief;
                // The document change reactor is turned off during SubmitPrint so that changes
                // made by the print do not trigger it; its previous state is put back afterwards.
                ProjectUtils.OnDocumentChangedReactorActief = false;

                if(ASDpdfprinter != null)
                {
                    // The driver object is pointed at this file before the submit.
                    ASDpdfprinter.OutputFile = printtofilename;
                }
                // Sends the view with the settings applied earlier; false means Revit did not
                // submit the job.
                bool printgelukt = printmanager.SubmitPrint(view);
                ProjectUtils.OnDocumentChangedReactorActief = orgreactor;

                if (printgelukt)
                {
                    watch.Stop();
                    System.TimeSpan printduration = watch.Elapsed;
                    // Whole seconds of the submit time, for example 1 minute 12 seconds gives 72.
                    int seconden = printduration.Minutes;
                    seconden = printduration.Seconds + (seconden * 60);

                                        
                    // Still empty here, because the queue has not been read yet, so it starts as
                    // the output path. ControleerPrinterWachtrij may then replace it with the
                    // queue job name.
                    if (string.IsNullOrEmpty(PrintJobName))
                    {
                        m_PrintJobName = printtofilename;
                        WritingToFile = PrintJobName;
                    }
                    
                    string printerName = printmanager.PrinterName;
                    VoortgangIndex++;
                    ZetVoortgang(Voortgang, VoortgangTotaal, VoortgangIndex);

                    try
                    {
                        ControleerPrinterWachtrij(printerName, seconden); 
                    }
                    catch (Exception exc)
                    {
                        string exc_message = exc.Message;
                    }

                    VoortgangIndex++;
                    ZetVoortgang(Voortgang, VoortgangTotaal, VoortgangIndex);

                    try
                    {
                        // gswin32c.exe
                        string processname = "gswin32c";

                        // The process name comes from the project setting, with the default passed
                        // in. An empty setting skips the process wait.
                        processname = SOLRADEXProjectUtils.GetPrintProcessName(processname);

                        if (!string.IsNullOrEmpty(processname))
                            ControleerGhostScriptProcess(seconden, processname);
                    }
                    catch (Exception exc)
                    {
                        string exc_message = exc.Message;
                    }
                }

                return printgelukt;
            }
            catch (Exception exc)
            {
                string exc_message = exc.Message;
            }

            return false;
        }

        /// <summary>
        /// Waits for the converter process to appear, checking once a second for up to seconds + 5
        /// tries, then waits until it has exited. Returns the run time of the process in
        /// milliseconds, or 0.
        /// </summary>
        double ControleerGhostScriptProcess(int seconds, string processname = "gswin32c")
        {
            myProcessIsKlaar = false;

            // With seconds 0 the limit is 5, and since indx runs from 0 to 5 inclusive, up to six
            // one-second waits happen. Seconds of -5 or less give a limit of 2.
            int maxseconds = seconds + 5;
            if (maxseconds <= 0)
                maxseconds = 2;

            double aantal_ms = 0;

            if(string.IsNullOrEmpty(processname))
            {
                // Without a name, the limit is returned instead of a run time.
                return maxseconds;
            }

            // wait for process to be created.
            int indx = 0;
            Process[] processes = Process.GetProcessesByName(processname);
            while ((processes == null || processes.Length == 0) && indx <= maxseconds)
            {
                wait(DefaultWaitTime);
                indx++;
                processes = Process.GetProcessesByName(processname);
            }


            if (processes != null && processes.Length > 0)
            {
                try
                {

                    // Only the first process with that name is watched; with several running it
                    // may belong to another job.
                    Process process = processes[0];

                    // The exit event is given five times the submit time, for example 10 s gives
                    // 50 s.
                    MaxSecondenWachten = seconds * 5;

                    // Starts the exit watch without waiting for it; the loop below polls HasExited
                    // itself.
                    ControleerProcessGereed(process);
                    
                    bool process_heeft_afgesloten = myProcessIsKlaar;

                    var watch = new System.Diagnostics.Stopwatch();
                    watch.Start();
                    // Waits here for the process to exit.
                    var procstartinfo = process.ProcessName;
                    process_heeft_afgesloten = process.HasExited;
                    while (!process_heeft_afgesloten && process != null)
                    {
                        wait(DefaultHalfWaitTime);
                        process_heeft_afgesloten = process.HasExited;
                        if (process_heeft_afgesloten && eventHandled != null && process != null)
                        {
                            // After the exit, the loop also needs the exit event's task to be
                            // finished; until then it keeps polling.
                            process_heeft_afgesloten = (eventHandled.Task.IsCompleted || eventHandled.Task.IsCanceled);
                            // Run time from the process's own start and exit times, rounded to
                            // whole milliseconds.
                            aantal_ms = Math.Round((process.ExitTime - process.StartTime).TotalMilliseconds);
                        }
                        watch.Stop();
                        System.TimeSpan printduration = watch.Elapsed;
                        int eindmin = printduration.Minutes;
                        int eindsec = printduration.Seconds;
                        watch.Start();
                    }
                }
                catch (Exception exc)
                {
                    string exc_message = exc.Message;
                }
            }

            return aantal_ms;
        }

        /// <summary>
        /// Shared between the exit watcher and its callers: the flag and the task are set by the
        /// Exited handler, and MaxSecondenWachten caps the watcher's delay, 30 s until the first
        /// process check sets it.
        /// </summary>
        private static bool myProcessIsKlaar = false;
        private static TaskCompletionSource<bool> eventHandled = new TaskCompletionSource<bool>();
        private static int MaxSecondenWachten = 30;

        /// <summary>
        /// A busy wait. It blocks the calling thread, which is Revit's UI thread, and uses the CPU
        /// the whole time.
        /// </summary>
        public static void wait(int millisecondsToWait)
        {
            var sw = Stopwatch.StartNew();
            do { } while (sw.ElapsedMilliseconds < millisecondsToWait);
        }

        /// <summary>
        /// async void runs without being awaited. The caller only sees the exit through
        /// myProcessIsKlaar and eventHandled. The using block disposes the Process after the wait,
        /// while the caller may still read HasExited.
        /// </summary>
        private static async void ControleerProcessGereed(Process myProcess)
        {
            if(myProcess == null)
            {
                return;
            }

            // A new task for each watch, so an exit seen for an earlier process does not count.
            eventHandled = new TaskCompletionSource<bool>();
            
            // gswin32c.exe
            using (myProcess)
            {
                try
                {
                    myProcess.EnableRaisingEvents = true;
                    myProcess.Exited += myProcess_Exited;
                    
                }
                catch(Exception exc)
                {
                    string exc_message = exc.Message;
                    return;
                }

                // Seconds to milliseconds, so 50 s gives 50000.
                int maxteller = MaxSecondenWachten * 1000;

                await Task.WhenAny(eventHandled.Task, Task.Delay(maxteller));
            }
        }

        private static void myProcess_Exited(object sender, System.EventArgs e)
        {
            // Runs when the process ends; TrySetResult ignores a second call for the same task.
            eventHandled.TrySetResult(true);
            myProcessIsKlaar = true;
        }

        /// <summary>
        /// Waits while the first job in the queue is printing and retained, in 500 ms steps, for at
        /// most six times the submit seconds and never less than 40 steps. The time waited sets the
        /// next Wachtfactor. It also takes the queue job name as the PDF file name.
        /// </summary>
        private void ControleerPrinterWachtrij(string printerName, int seconds)
        {
            if (string.IsNullOrEmpty(printerName))
                return;


            // 10 s gives 60 steps of 500 ms; 3 s gives 18, raised to 40.
            int maxsecs = seconds * 6;
            if (maxsecs < 40)
                maxsecs = 40;

            int secondenTeller = 0;

            PrintJobStatus printerStatus = PrintJobStatus.None;
            PrintJobInfoCollection wachtrij = GeefWachtrij(printerName);

            if (wachtrij != null)
            {
                printerStatus = GeefPrintJobStatus(wachtrij);

                // An empty queue is checked again after 500 ms. If it is still empty, the counter
                // is set to the limit, which skips the loop and gives a factor from the limit.
                if (printerStatus == PrintJobStatus.None)
                {
                    wait(DefaultHalfWaitTime);

                    printerStatus = GeefPrintJobStatus(wachtrij);

                    if (printerStatus == PrintJobStatus.None)
                    {
                        secondenTeller = maxsecs;
                    }
                }

                // The comparison is with the combined flag value, so only a job with exactly these
                // two flags keeps the loop going.
                while (printerStatus == (PrintJobStatus.Printing | PrintJobStatus.Retained) && secondenTeller < maxsecs)
                {
                    // Wacht tot de printer niet meer actief is
                    secondenTeller++;
                    wait(DefaultHalfWaitTime);
                    wachtrij = GeefWachtrij(printerName);
                    printerStatus = GeefPrintJobStatus(wachtrij);
                }
            }

            m_Wachtfactor = 6;
            
            if (secondenTeller > 15)
            {
                // A counter of 40 gives 10; 15 or less keeps 6.
                m_Wachtfactor = Convert.ToInt32(secondenTeller / 4);
            }

            if(ASDpdfprinter != null && CurrentPDFAfdruk != null)
            {
                // The job name read from the queue becomes the expected file name for the later
                // PDF steps.
                CurrentPDFAfdruk.PrintJobName = PrintJobName;

                // Fix POSTSCRPIT TEXT BUG die wachtrij naamgeving niet goed doet.
                if (!string.IsNullOrEmpty(PrintJobName) && CurrentPDFAfdruk.Filename != PrintJobName)
                {
                    // Check Job title in of uit de wachtrijnaam
                    CurrentPDFAfdruk.Filename = PrintJobName;
                }

                // A different file from an earlier job is waited for, with a doubled factor,
                // before the output is pointed at this job.
                if (!string.IsNullOrEmpty(ASDpdfprinter.OutputFile) && ASDpdfprinter.OutputFile != CurrentPDFAfdruk.Filename)
                {
                    int wachtfactor = Wachtfactor * 2;

                    ControleerPDFGereed(ASDpdfprinter.OutputFile, false, wachtfactor);
                }

                // The driver's output file is set to this job's file after any earlier file has
                // been waited for.
                ASDpdfprinter.OutputFile = CurrentPDFAfdruk.Filename;
            }
        }

        private PrintJobInfoCollection GeefWachtrij(string printerName)
        {
            // Reads the local print server. An unknown printer name makes this throw; ZendAfdruk
            // catches it around the call.
            PrintServer ps = new LocalPrintServer();

            PrintQueue myqueue = ps.GetPrintQueue(printerName);
            var queueStatus = myqueue.QueueStatus;
            PrintJobInfoCollection wachtrij = myqueue.GetPrintJobInfoCollection();

            return wachtrij;
        }

        private PrintJobStatus GeefPrintJobStatus(PrintJobInfoCollection wachtrij)
        {
            PrintJobStatus printerstatus = PrintJobStatus.None;

            if (wachtrij == null)
                return printerstatus;

            // Only the first job in the queue is looked at, and its name is stored as PrintJobName
            // as a side effect.
            PrintSystemJobInfo printerJobInfo = wachtrij.FirstOrDefault();
            if (printerJobInfo != null)
            { 
                var jobname = printerJobInfo.Name;
                printerstatus = printerJobInfo.JobStatus;

                if (!string.IsNullOrEmpty(jobname))
                {
                    m_PrintJobName = jobname;
                }
            }
            else
            {
                printerstatus = PrintJobStatus.None;
            }

            return printerstatus;
        }

        /// <summary>
        /// Exports one view to PDF with Revit's own exporter, centred at 100%. Raster quality comes
        /// from the handler setting, 0 to 3. The exported file name is predicted from the naming
        /// rule, joining the parts with "-", and then renamed to name.pdf in the folder. Returns
        /// true only when the final file exists.
        /// </summary>
        public bool ExportSheetToPDF(View bronview, string folder, string name)
        {
            // Uses the shared doc, which PrintViewWithSize sets before this call.
            Document document = doc;
            if (document != null && document.IsValidObject && !document.IsFamilyDocument && bronview != null)
            {
                List<ElementId> sheetids = new List<ElementId>();
                sheetids.Add(bronview.Id);

                // name is given as FileName, but the code below still predicts the exported name
                // from the naming rule and then renames that file to name.
                PDFExportOptions ops = new PDFExportOptions
                {
                    FileName = name,
                    Combine = CombineerPDFAfdrukken,
                    AlwaysUseRaster = !VectorProcessing,
                    ZoomType = ZoomType.Zoom,
                    ZoomPercentage = 100,
                    PaperPlacement = PaperPlacementType.Center,
                    PaperFormat = ExportPaperFormat.Default,
                    RasterQuality = RasterQualityType.High
                };

                // m_Handler has to be set here; a null handler throws.
                if(m_Handler.RasterProcessingKwaliteit == 0)
                {
                    // Quality 2 keeps High, and any value outside 0 to 3 keeps the High already
                    // set in the options.
                    ops.RasterQuality = RasterQualityType.Low;
                }
                else if (m_Handler.RasterProcessingKwaliteit == 1)
                {
                    ops.RasterQuality = RasterQualityType.Medium;
                }
                else if (m_Handler.RasterProcessingKwaliteit == 2)
                {
                    ops.RasterQuality = RasterQualityType.High;
                }
                else if (m_Handler.RasterProcessingKwaliteit == 3)
                {
                    ops.RasterQuality = RasterQualityType.Presentation;
                }

                string exportfilename = string.Empty;


                // Nummbering ?
                IList<TableCellCombinedParameterData> namingrule = ops.GetNamingRule();
                if (namingrule != null && namingrule.Count > 0)
                {
                    List<string> onderdelen = new List<string>();
                    foreach (TableCellCombinedParameterData onderdeel in namingrule)
                    {
                        // SampleValue is used as a parameter name to look up on the view. Parts
                        // giving "A101" and "Plattegrond" become "A101-Plattegrond".
                        string Samenstelling = onderdeel.SampleValue;
                        Parameter param = bronview.LookupParameter(Samenstelling);
                        if (param != null && param.HasValue)
                        {
                            string fileNamePart = param.AsValueString();
                            if (!string.IsNullOrEmpty(fileNamePart))
                            {
                                onderdelen.Add(fileNamePart);
                            }
                        }
                        else if (Samenstelling == "View Name")
                        {
                            // A "View Name" part with no matching parameter falls back to the
                            // view's name.
                            string fileNamePart = bronview.getViewName();
                            onderdelen.Add(fileNamePart);
                        }
                    }
                    
                    foreach (string OnderdeelNaam in onderdelen)
                    {
                        if (string.IsNullOrEmpty(exportfilename))
                        {
                            exportfilename = OnderdeelNaam;
                        }
                        else
                        {
                            exportfilename = exportfilename + "-" + OnderdeelNaam;
                        }
                    }
                }

                exportfilename = Utils.VerwijderVerbodenKaraktersExtended(exportfilename, '-');
                
                // Returns Revit's result; the file check below then confirms that the predicted
                // name exists.
                bool IsExported = document.Export(folder, sheetids, ops);
                
                // With an empty predicted name, the Export result is returned as it is.
                if(IsExported && !string.IsNullOrEmpty(exportfilename))
                {
                    if(!exportfilename.EndsWith(".pdf", StringComparison.CurrentCultureIgnoreCase))
                    {
                        exportfilename = exportfilename + ".pdf";
                    }

                    string orginelebestandsnaam = System.IO.Path.Combine(folder, exportfilename);

                    // When the predicted name is not found, IsExported becomes false and
                    // PrintViewWithSize falls back to the print driver.
                    IsExported = System.IO.File.Exists(orginelebestandsnaam);

                    // Eventuele verandering file extention

                    if(IsExported && !string.IsNullOrEmpty(name))
                    {
                        if (!name.EndsWith(".pdf", StringComparison.CurrentCultureIgnoreCase))
                        {
                            name = name + ".pdf";
                        }

                        string source = orginelebestandsnaam;
                        string destin = System.IO.Path.Combine(folder, name);

                        try
                        {
                            // Copy with overwrite and then delete, because File.Move fails when
                            // the target exists.
                            if (System.IO.File.Exists(destin))
                            {
                                System.IO.File.Copy(source, destin, true);
                                System.IO.File.Delete(source);
                            }
                            else
                            {
                                System.IO.File.Move(source, destin);
                            }
                        }
                        catch(Exception exc)
                        {
                            string exc_message = exc.Message;
                        }

                        IsExported = System.IO.File.Exists(destin);
                    }
                }

                return IsExported;
            }
            return false;

        }

        /// <summary>
        /// Lists Revit's predefined DWG export setups, paired by index with their names. When there
        /// are none, setupnames stays null.
        /// </summary>
        public static List<DWGExportOptions> AutoCADExportSetups(Document doc, out List<string> setupnames)
        {
            setupnames = null;
            if (doc == null)
                return null;

            List<DWGExportOptions> exportsetups = new List<DWGExportOptions>();

            // Get a List of all predefined setup names
            IList<string> predefinedSetups = BaseExportOptions.GetPredefinedSetupNames(doc);

            if(predefinedSetups.Count > 0)
            {
                setupnames = new List<string>();
            }

            foreach (string predefinedSetup in predefinedSetups)
            {
                // Each setup is loaded by name; index i in both lists belongs together.
                exportsetups.Add(DWGExportOptions.GetPredefinedOptions(doc, predefinedSetup));
                setupnames.Add(predefinedSetup);
            }

            return exportsetups;
        }

        public DWGExportOptions ExportToAutoCADOptions { get { return m_ExportToAutoCADOptions; } set { m_ExportToAutoCADOptions = value; } }
        DWGExportOptions m_ExportToAutoCADOptions;
        
        /// <summary>
        /// Exports one view to DWG in the folder. It uses the chosen setup, or a default one that
        /// takes its hatch and line files from the Revit install folder. Views are always merged
        /// into one file.
        /// </summary>
        public bool ExportSheetToAutoCAD(View bronview, string folder, string name, ACADVersion version = ACADVersion.R2013)
        {
            Document document = doc;
            if (document != null && document.IsValidObject && !document.IsFamilyDocument && bronview != null)
            {
                List<ElementId> sheetids = new List<ElementId>();
                sheetids.Add(bronview.Id);

                // Options
                DWGExportOptions ops = ExportToAutoCADOptions;
                if (ops == null)
                {
                    string verionNumber = document.Application.VersionNumber;
                    string aHatchFileLocation = "C:\\Program Files\\Autodesk\\Revit " + verionNumber + "\\";
                    // The hatch and linetype files are taken from the ACADInterop folder under the
                    // chosen location.
                    if (!Directory.Exists(aHatchFileLocation) || !File.Exists(aHatchFileLocation + @"ACADInterop\acdb.pat"))
                    {
                        aHatchFileLocation = ProjectUtils.GetRevitInstallLocation("", verionNumber);

                    }

                    ops = new DWGExportOptions
                    {
                        Colors = ExportColorMode.TrueColorPerView,
                        ExportOfSolids = SolidGeometry.Polymesh,
                        FileVersion = version,
                        HatchPatternsFileName = aHatchFileLocation + @"ACADInterop\acdb.pat",
                        HideScopeBox = true,
                        HideUnreferenceViewTags = true,
                        HideReferencePlane = true,
                        LayerMapping = "AIA",
                        LineScaling = LineScaling.PaperSpace,
                        LinetypesFileName = aHatchFileLocation + @"ACADInterop\acdb.lin",
                        MergedViews = true,
                        PropOverrides = PropOverrideMode.ByEntity,
                        TextTreatment = TextTreatment.Exact
                    };
                }

                // MergedViews is also forced on for a chosen setup, which changes that shared
                // options object.
                ops.MergedViews = true;

                // name is the DWG file name without folder; Export returns Revit's success flag.
                return document.Export(folder, name, sheetids, ops);
            }

            return false;

        }

        /// <summary>
        /// Asks Retry or Cancel when the target PDF cannot be replaced. The progress dialog is
        /// lowered first so the question shows.
        /// </summary>
        private TaskDialogResult ToonDialoogBestandBezet(string filenaam)
        {
            bool orgTopMost = true;
            if (Voortgang != null)
            {
                orgTopMost = Voortgang.TopMost;
                Voortgang.TopMost = false;
            }

            // Cancel is the default button, so Enter stops the retry loop in ZendAfdruk.
            TaskDialogResult tResult = new TaskDialog("Afdrukblad afdrukken")
            {
                MainInstruction = "Afdrukbestand kan niet gemaakt worden.",
                MainContent = "Het afdrukblad kan niet worden afgedrukt naar de PDF." +
                              "\n" + "Het PDF bestand is mogelijk in gebruik of beveiligd.",
                CommonButtons = TaskDialogCommonButtons.Cancel | TaskDialogCommonButtons.Retry,
                DefaultButton = TaskDialogResult.Cancel
            }.Show();

            if (Voortgang != null)
            {
                Voortgang.TopMost = orgTopMost;
            }

            return tResult;
        }

        /// <summary>
        /// Returns true when the file is gone afterwards, including when it did not exist.
        /// </summary>
        private bool DeleteAfdrukFile(string filepath)
        {
            bool verwijderd = false;
            
            try
            {
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }

                verwijderd = !File.Exists(filepath);
            }
            catch (Exception exc)
            {
                string exc_message = exc.Message;
            }

            return verwijderd;
        }
        #endregion

        #region // Duplicate Sheet
        /// <summary>
        /// Collects all elements owned by the sheet into the shared collector and id list. A null
        /// sheet clears the collector but keeps the old id list.
        /// </summary>
        public void SetElementsOnSheet(ViewSheet BronSheet)
        {
            ElementsOnSheet = null;

            if(BronSheet != null)
            {
                // The collector is built from the sheet's own document, not from the static doc.
                ElementsOnSheet = new FilteredElementCollector(BronSheet.Document, BronSheet.Id);
            }

            if(ElementsOnSheet != null)
            {
                // ToElementIds runs the collector once; the id list is a snapshot, while later
                // callers enumerate the collector again.
                ElementIdsOnSheet = ElementsOnSheet.ToElementIds();
            }
        }

        /// <summary>
        /// Returns the viewport among the collected sheet elements that shows the given view, or
        /// null. It depends on SetElementsOnSheet having run.
        /// </summary>
        public Viewport GetViewportIdFromView(ElementId BronViewId)
        {
            Viewport curViewport = null;
            
            if (ElementsOnSheet != null)
            {
                foreach (Element e in ElementsOnSheet)
                {
                    // The type is matched by its class name text, so only exact Viewport objects
                    // pass.
                    if (e.GetType().Name == "Viewport")
                    {
                        Viewport viewport = e as Viewport;
                        if (viewport != null)
                        {
                            if (BronViewId == viewport.ViewId)
                            {
                                curViewport = viewport;
                                break;
                            }
                        }
                    }
                }
            }

            return curViewport;
        }

        /// <summary>
        /// Finds the sheet of a view through its sheet number parameter. Needs Sheets to be filled
        /// by ReadSheets.
        /// </summary>
        public ViewSheet GetSheetVanView(View bronview)
        {
            ViewSheet sheet = null;
            // VIEWPORT_SHEET_NUMBER holds the number of the sheet the view sits on; a view that is
            // not on a sheet has no value and gives null.
            if (bronview.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER).HasValue)
            {
                string ShNr = bronview.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER).AsString();
                if (Sheets.Count > 0)
                {
                    foreach (SheetRecord rec in Sheets)
                    {
                        if (rec.SheetNumber == ShNr)
                        {
                            sheet = rec.ViewSheet;
                            break;
                        }
                    }
                }
            }
            return sheet;
        }

        public TaskDialogResult ToonDialoogAfdrukbladDupliceren(int AantalAfdrukbladen)
        {
            string TaakNaam = "Afdrukblad dupliceren";
            string HoofdBericht = "wordt het afdrukblad";
            string HoofdBerichtDupliceren = "duplicaat";
            string HoofdbBerichtToelichting = "Er wordt gevraagd om een nieuwe naam op te geven.";

            // With more than one sheet the texts switch to plural and the count goes into the
            // title, so 3 gives "3 afdrukbladen dupliceren".
            if(AantalAfdrukbladen > 1)
            {
                TaakNaam = AantalAfdrukbladen.ToString() +  " afdrukbladen dupliceren";
                HoofdBericht = "worden de afdrukbladen";
                HoofdBerichtDupliceren = AantalAfdrukbladen.ToString() + " nieuwe duplicaten";
                HoofdbBerichtToelichting = "Er wordt per afdrukblad gevraagd om een nieuwe naam op te geven.";
            }

            TaskDialog dlg = new TaskDialog(TaakNaam);
            dlg.MainInstruction = "Voorbehandeling views dupliceren.";

            dlg.MainContent = "Alle views worden vooraf gedupliceerd." +
                                "\nVervolgens " + HoofdBericht + " samengesteld als " + HoofdBerichtDupliceren + ".\n\n" + HoofdbBerichtToelichting;
            dlg.CommonButtons = TaskDialogCommonButtons.Cancel | TaskDialogCommonButtons.Ok;
            dlg.DefaultButton = TaskDialogResult.Ok;

            return dlg.Show();
        }

        /// <summary>
        /// Queues a duplicate request for every non-legend view on the active sheet, and then a
        /// final step that builds the new sheet. DuplicateMode 0 is a plain copy, 1 is with
        /// detailing and 2 is a dependent view. Works only when the sheet is the active view.
        /// Always returns null; the new sheet is made later by DuplicateSheet.
        /// </summary>
        public ViewSheet DuplicateSheetViews(Document document, ViewSheet BronSheet, Request Request, int DuplicateMode = 1)
        {
            doc = document;

            if (doc != null && BronSheet != null)
            {
                DuplicateViewUtils.LastDuplicatedView = null;
                // DuplicateSheet later copies the elements and parameters of this sheet.
                SourceSheet = BronSheet;

                ElementId sheetid = BronSheet.Id;
                // When the sheet is not the active view nothing is queued, and the method still
                // sets DuplicatedSheet to null.
                if (UiApplication.ActiveUIDocument.ActiveView.Id == sheetid)
                {
                    // The collected elements stay in the static fields until DuplicateSheet reads
                    // them and clears them.
                    SetElementsOnSheet(BronSheet);

                    FilteredElementCollector sheetCollector = null;

                    sheetCollector = SheetCommon.GetAllSheets(doc);

                    if (sheetCollector != null && sheetCollector.Count() > 0)
                    {
                        List<ElementId> viewids = new List<ElementId>();
                        foreach (Element e in ElementsOnSheet)
                        {
                            if (e.GetType().Name == "Viewport")
                            {
                                Viewport viewport = e as Viewport;
                                if (viewport != null)
                                {
                                    ElementId viewid = viewport.ViewId;
                                    View origview = doc.GetElement(viewid) as View;
                                    // Legends are not duplicated; DuplicateSheet places the
                                    // original view of any viewport whose request has no result.
                                    if (origview != null && origview.ViewType != ViewType.Legend)
                                    {
                                        viewids.Add(viewid);
                                    }
                                }
                            }
                        }

                        TaskDialogResult d = TaskDialogResult.Ok;
                        if (viewids.Count > 0)
                        {
                            int indexOriginalViews = 1;
                            // The dialog is always shown with the text for a single sheet.
                            d = ToonDialoogAfdrukbladDupliceren(indexOriginalViews);
                            if (d == TaskDialogResult.Ok)
                            {
                                foreach (ElementId origview in viewids)
                                {
                                    if (DuplicateMode == 0) // Duplicate
                                    {
                                        // Each request carries the original view id, which
                                        // DuplicateSheet later uses to ask for the id of the
                                        // duplicate.
                                        Request.Push(RequestId.DupliceerViewReeks, origview);
                                    }
                                    else if (DuplicateMode == 1) // with detailing
                                    {
                                        Request.Push(RequestId.DupliceerViewMetAnnotatieReeks, origview);
                                    }
                                    else if(DuplicateMode == 2) // als afhankelijk van view
                                    {
                                        Request.Push(RequestId.DupliceerViewAlsAfhankelijkReeks, origview);
                                    }
                                }
                            }
                            else
                            {
                                // Cancel drops every queued request, including ones queued before
                                // this call.
                                Request.Clear();
                                if (m_Handler != null)
                                    m_Handler.ReeksPlaceHolderView = null;
                            }
                        }

                        if(d == TaskDialogResult.Ok)
                        {
                            // Pushed after the view requests and needs no element id. It is also
                            // pushed when the sheet has only legends, since d then stays Ok.
                            ElementId helperElementId = null;
                            Request.Push(RequestId.DupliceerAfdrukbladAfhandeling, helperElementId);
                        }
                    }
                }
            }

            DuplicatedSheet = null;

            return DuplicatedSheet;
        }
        
        /// <summary>
        /// Builds the new sheet from the requests queued by DuplicateSheetViews. It creates an
        /// empty sheet and makes it active. It places the duplicated views, or the originals when
        /// there is no duplicate, with the same centre, rotation and type. It copies the schedules
        /// and other sheet elements such as the title block, copies the writable parameters, and
        /// then asks for a new name.
        /// </summary>
        public ViewSheet DuplicateSheet(Document document, Request Request)
        {
            ViewSheet OutputSheet = null;
            doc = document;

            // ElementsOnSheet must still hold the source sheet's elements from
            // DuplicateSheetViews; without them no sheet is made.
            if (doc != null && ElementsOnSheet != null)
            {
                using (Transaction trans = new Transaction(doc, "SOLRADEX: Nieuw afdrukblad"))
                {
                    trans.Start();
                    // The invalid id -1 creates a sheet with no title block; the title block is
                    // copied below with the other elements.
                    ElementId titelblock = new ElementId(-1);

                    OutputSheet = ViewSheet.Create(doc, titelblock);
                    trans.Commit();
                }
                
                if(OutputSheet != null)
                {
                    // If making the new sheet active fails, the empty sheet stays in the document
                    // and nothing else is copied.
                    Result uiresult = Result.Failed;
                    try
                    {
                        // uses UI objects
                        uiresult = ShowSheet(OutputSheet);
                    }
                    catch(Exception exc)
                    {
                        string exc_message = exc.Message;
                    }

                    if(uiresult == Result.Succeeded)
                    {
                        if (ElementsOnSheet != null && ElementsOnSheet.Count() > 0)
                        {
                            #region // Get Sheets
                            FilteredElementCollector sheetCollector = null;

                            sheetCollector = SheetCommon.GetAllSheets(doc);

                            if (sheetCollector != null && sheetCollector.Count() > 0)
                            {
                                foreach (Element e in ElementsOnSheet)
                                {
                                    if (e.GetType().Name == "Viewport")
                                    {
                                        Viewport viewport = e as Viewport;
                                        if (viewport != null)
                                        {
                                            ElementId viewid = viewport.ViewId;
                                            View origview = doc.GetElement(viewid) as View;
                                            View newview = null;
                                            if (origview != null)
                                            {
                                                try
                                                {
                                                    // A null result id means no duplicate was made for
                                                    // this view, for example for a legend, and the
                                                    // original is placed again.
                                                    ElementId id = Request.GetResultId(viewid);
                                                    if (id == null)
                                                    {
                                                        newview = origview;
                                                    }
                                                    else
                                                    {
                                                        newview = doc.GetElement(id) as View;
                                                    }
                                                }
                                                catch (Exception exc)
                                                {
                                                    string exc_message = exc.Message;
                                                }
                                                
                                                if (newview != null)
                                                {
                                                    XYZ origin = viewport.GetBoxCenter();

                                                    ElementId viewPortTypeId = viewport.GetTypeId();
                                                    ViewportRotation vRotation = viewport.Rotation;

                                                    string Naam = newview.getViewName();
                                                    try
                                                    {
                                                        using (Transaction trans = new Transaction(doc, "SOLRADEX: " + Naam + " op afdrukblad"))
                                                        {
                                                            trans.Start();
                                                            // Each view is placed in its own transaction, so one
                                                            // failure does not undo the others.
                                                            Viewport placedview = Viewport.Create(doc, OutputSheet.Id, newview.Id, origin);
                                                            if (vRotation != ViewportRotation.None)
                                                            {
                                                                placedview.Rotation = vRotation;
                                                            }
                                                            if (viewPortTypeId != null)
                                                            {
                                                                placedview.ChangeTypeId(viewPortTypeId);
                                                            }
                                                            trans.Commit();
                                                        }
                                                    }
                                                    catch(Exception exc)
                                                    {
                                                        string exc_message = exc.Message;
                                                    }

                                                }
                                            }
                                        }
                                    }
                                    else if (e.GetType().Name == "ScheduleSheetInstance")
                                    {
                                        ScheduleSheetInstance schedule = e as ScheduleSheetInstance;

                                        // Revision schedules belong to the title block and come
                                        // along with it.
                                        if (schedule.IsTitleblockRevisionSchedule)
                                            continue;

                                        ViewportRotation vRotation = schedule.Rotation;
                                        // Schedules keep their insertion point and rotation. The
                                        // copy shows the same schedule view, not a duplicate of
                                        // it.
                                        XYZ origin = schedule.Point;

                                        ElementId schdl = schedule.ScheduleId;
                                        
                                        try
                                        {
                                            using (Transaction trans = new Transaction(doc, "SOLRADEX: Tabel op afdrukblad"))
                                            {
                                                trans.Start();
                                                ScheduleSheetInstance SchedOnSheet =
                                                ScheduleSheetInstance.Create(doc, OutputSheet.Id, schdl, origin);
                                                if (vRotation != ViewportRotation.None)
                                                {
                                                    SchedOnSheet.Rotation = vRotation;
                                                }
                                                trans.Commit();
                                            }
                                        }
                                        catch(Exception exc)
                                        {
                                            string exc_message = exc.Message;
                                        }
                                    }
                                    else if (SourceSheet != null)  // Overige elementen, zoals titel op afdrukblad
                                    {
                                        // Family instance element
                                        try
                                        {
                                            ElementId eid = e.Id;
                                            // The filter on the element's own id picks just this
                                            // element from the source sheet, so CopyElements gets
                                            // a one-item list.
                                            ElementParameterFilter elpf = new ElementParameterFilter
                                                (new FilterElementIdRule(
                                                    new ParameterValueProvider(new ElementId(BuiltInParameter.ID_PARAM)),
                                                    new FilterNumericEquals(),
                                                    eid));

                                            var duplicateelement = new FilteredElementCollector(doc, SourceSheet.Id).WherePasses(elpf).ToElementIds();
                                            if (OutputSheet != null && duplicateelement.Count > 0)
                                            {
                                                View ns = OutputSheet;
                                                using (Transaction transactionparm = new Transaction(ns.Document, "SOLRADEX: Dupliceer element"))
                                                {
                                                    transactionparm.Start();

                                                    CopyPasteOptions copypasteoptions = new CopyPasteOptions();
                                                    copypasteoptions.SetDuplicateTypeNamesHandler(new HideAndAcceptDuplicateTypeNamesHandler());
                                                    // Copied from view to view with an identity
                                                    // transform, so the element keeps its position on
                                                    // the new sheet.
                                                    List<ElementId> resultelementenid = ElementTransformUtils.CopyElements(SourceSheet, duplicateelement, ns, Transform.Identity, copypasteoptions).ToList();

                                                    FailureHandlingOptions failOption = transactionparm.GetFailureHandlingOptions();
                                                    failOption.SetFailuresPreprocessor(new HidePasteDuplicateTypesPreprocessor());
                                                    transactionparm.Commit(failOption);
                                                }
                                            }
                                        }
                                        catch(Exception exc)
                                        {
                                            string exc_message = exc.Message;
                                        }
                                    }
                                }
                                #endregion
                            }
                        }

                        if (uiresult == Result.Succeeded)
                        {
                            // Kopie parameters nieuw exemplaar
                            try
                            {
                                using (Transaction trans = new Transaction(doc))
                                {
                                    trans.Start("SOLRADEX: Zet parameters");
                                    // Every writable parameter with a value is copied by storage
                                    // type; parameters the new sheet does not have by that name
                                    // are skipped.
                                    foreach (Parameter param in SourceSheet.Parameters)
                                    {
                                        if (param != null && param.HasValue && !param.IsReadOnly)
                                        {
                                            string orgtitel = param.Definition.Name;
                                            // The sheet number has to stay unique, so it is set
                                            // through RenameSheet afterwards.
                                            if (orgtitel != "Sheet Number") // Deze wordt apart behandeld
                                            {
                                                Parameter newparam = OutputSheet.LookupParameter(orgtitel);
                                                if (newparam != null)
                                                {
                                                    if (newparam.StorageType == StorageType.String)
                                                    {
                                                        string waarde = param.AsString();
                                                        newparam.Set(waarde);
                                                    }
                                                    else if (newparam.StorageType == StorageType.ElementId)
                                                    {
                                                        newparam.Set(param.AsElementId());
                                                    }
                                                    else if (newparam.StorageType == StorageType.Integer)
                                                    {
                                                        newparam.Set(param.AsInteger());
                                                    }
                                                    else if (newparam.StorageType == StorageType.Double)
                                                    {
                                                        newparam.Set(param.AsDouble());
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    trans.Commit();
                                }
                            }
                            catch(Exception exc)
                            {
                                string exc_message = exc.Message;
                            }

                            // The number Revit gave the new sheet.
                            string numbervalue = OutputSheet.SheetNumber;
                            string namevalue = SourceSheet.Name;

                            // The new number and the source name are offered as defaults in the
                            // rename dialog.
                            RenameSheet(doc, OutputSheet, numbervalue, namevalue, true);
                        }
                    }
                }
            }
            ElementsOnSheet = null;
            DuplicatedSheet = OutputSheet;

            return OutputSheet;
        }

        /// <summary>
        /// Duplicates the views on the active sheet one by one, with the ViewCommon helpers, and
        /// copies crop, detail level, scale, template and phase filter. Each is placed on a new
        /// sheet with the same title block type. Throws when the sheet has no title block.
        /// </summary>
        public ViewSheet DuplicateSheet_Old(Document document, ViewSheet vwsheet)
        {
            ViewSheet OutputSheet = null;
            doc = document;

            if (doc != null && vwsheet != null)
            {                
                ElementId sheetid = vwsheet.Id;
                if (UiApplication.ActiveUIDocument.ActiveView.Id == sheetid)
                { 
                    ElementId NewTitleBlockId = null;

                    // Sets the static collector directly and leaves ElementIdsOnSheet as it was.
                    ElementsOnSheet = new FilteredElementCollector(vwsheet.Document, vwsheet.Id);

                    FamilySymbol duplicatefamsym = GetTitleBlockOnSheet(doc, ElementsOnSheet, ref NewTitleBlockId);

                    using (Transaction trans = new Transaction(doc, "SOLRADEX: Nieuw afdrukblad"))
                    {
                        trans.Start();
                        OutputSheet = ViewSheet.Create(doc, duplicatefamsym.Id);
                        trans.Commit();
                    }
                    

                    FilteredElementCollector sheetCollector = null;

                    sheetCollector = SheetCommon.GetAllSheets(doc);

                    if (sheetCollector != null && sheetCollector.Count() > 0)
                    {
                        ISet<ElementId> scheduleids = SheetCommon.GetAllPlacedViews(vwsheet, false);

                        // Viewid's ophalen
                        List<View> vws = new List<View>();
                        List<ElementId> viewids = new List<ElementId>();
                        foreach (Element e in ElementsOnSheet)
                        {
                            if (e.GetType().Name == "Viewport")
                            {
                                Viewport viewport = e as Viewport;
                                if (viewport != null)
                                {
                                    ElementId viewid = viewport.ViewId;
                                    View origview = doc.GetElement(viewid) as View;
                                    if (origview != null)
                                    {
                                        viewids.Add(viewid);
                                    }
                                }
                            }
                        }

                        ViewCommon vwc = new ViewCommon();

                        foreach (Element e in ElementsOnSheet)
                        {
                            if (e.GetType().Name == "Viewport")
                            {
                                Viewport viewport = e as Viewport;
                                if (viewport != null)
                                {
                                    ElementId viewid = viewport.ViewId;
                                    View origview = doc.GetElement(viewid) as View;
                                    View newview = null;
                                    if (origview != null)
                                    {
                                        // Dupliceer view parameters
                                        ViewDetailLevel dl = ViewDetailLevel.Medium;
                                        // hideatscales keeps CropBoxActive and showhiddenlines
                                        // keeps CropBoxVisible; both are written back to the new
                                        // view.
                                        bool hideatscales = true;
                                        bool showhiddenlines = false;
                                        int detailLevelTransitionValue = 1;
                                        ElementId viewTemplate = null;
                                        ElementId phasefilter = null;
                                        int Schaal = 0;
    

                                        // view filter
                                        List<ElementId> filterlijst = new List<ElementId>();
                                        filterlijst.Add(viewid);
                                        ViewType viewtype = origview.ViewType;

                                        try
                                        {
                                            dl = origview.DetailLevel;
                                            Schaal = origview.Scale;
                                            hideatscales = origview.CropBoxActive;
                                            showhiddenlines = origview.CropBoxVisible;

                                            Parameter pDetailLevelTransitionParameter = origview.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL_TRANSITION_VALUE);
                                            if (pDetailLevelTransitionParameter != null)
                                                detailLevelTransitionValue = pDetailLevelTransitionParameter.AsInteger();

                                            // ViewTemplate
                                            pDetailLevelTransitionParameter =
                                                origview.get_Parameter(BuiltInParameter.VIEW_TEMPLATE);
                                            if (pDetailLevelTransitionParameter != null)
                                                viewTemplate = pDetailLevelTransitionParameter.AsElementId();

                                            // Phasing
                                            Parameter phasenew = origview.LookupParameter("Phase Filter");
                                            if (phasenew != null)
                                            {
                                                phasefilter = phasenew.AsElementId();
                                            }
                                        }
                                        catch (Exception exc)
                                        {
                                            string exc_message = exc.Message;
                                        }

                                        bool oudOpen = true;
                                        bool oudClose = false;

                                        // Elevations, sections and plans go through ViewCommon
                                        // helpers; other types except 3D and legends go through
                                        // the drafting duplicate tool. 3D views and legends get no
                                        // new view and are not placed.
                                        try
                                        {
                                            if (viewtype == ViewType.Elevation)
                                            {
                                                ElementId phaseid = ViewCommon.GetViewPhaseId(doc, origview);
                                                string bewaardesectienaam = null;
                                                string nieuwesectienaam = null;
                                                bool bewaardsectienaambijwerken = false;

                                                newview = vwc.GetOrCreateElevation(doc, viewid, phaseid, bewaardesectienaam, oudClose, nieuwesectienaam, bewaardsectienaambijwerken, oudOpen);

                                            }
                                            else if (viewtype == ViewType.Section)
                                            {
                                                ElementId phaseid = ViewCommon.GetViewPhaseId(doc, origview);
                                                string bewaardesectienaam = null;
                                                string nieuwesectienaam = null;
                                                bool bewaardsectienaambijwerken = false;

                                                newview = vwc.GetOrCreateSection(doc, viewid, phaseid, bewaardesectienaam, oudClose, nieuwesectienaam, bewaardsectienaambijwerken, oudOpen);
                                            }
                                            else if (viewtype == ViewType.FloorPlan || viewtype == ViewType.CeilingPlan || viewtype == ViewType.AreaPlan)
                                            {
                                                ViewPlan vp = origview as ViewPlan;
                                                if (vp != null)
                                                {
                                                    ElementId phaseid = ViewCommon.GetViewPhaseId(doc, origview);
                                                    string bewaardeplanview = null;
                                                    bool bewaardeplanviewsectienaambijwerken = false;
                                                    newview = vwc.GetOrCreatePlanView(doc, vp.Id, phaseid, bewaardeplanview, oudClose, bewaardeplanviewsectienaambijwerken, oudOpen);
                                                }
                                            }
                                            else if (viewtype != ViewType.ThreeD && viewtype != ViewType.Legend)
                                            {
                                                // Anders met duplicate tool
                                                newview = DuplicateViewUtils.DuplicateDraftingViews(doc, filterlijst, doc, false);
                                            }
                                        }
                                        catch(Exception exc)
                                        {
                                            string exc_message = exc.Message;
                                            newview = null;
                                        }

                                        if (newview != null)
                                        {
                                            // Correctie maken
                                            try
                                            {                                                
                                                // Crop, transition value, template and phase filter
                                                // are applied in one transaction; if one setter
                                                // throws, none of them stay.
                                                using (Transaction trans = new Transaction(doc))
                                                {
                                                    trans.Start("SOLRADEX: Zet view parameters");
                                                    newview.CropBoxActive = hideatscales;
                                                    
                                                    Parameter newparam = null;
                                                    newparam = newview.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL_TRANSITION_VALUE);
                                                    if (newparam != null)
                                                    {
                                                        newparam.Set(detailLevelTransitionValue);
                                                    }

                                                    if (viewTemplate != null)
                                                    {
                                                        // Replace View Template
                                                        newparam = newview.get_Parameter(BuiltInParameter.VIEW_TEMPLATE);
                                                        if (newparam != null)
                                                        {
                                                            newparam.Set(viewTemplate);
                                                        }
                                                    }
                                                    if (phasefilter != null)
                                                    {
                                                        newparam = newview.LookupParameter("Phase Filter");
                                                        if (newparam != null)
                                                        {
                                                            newparam.Set(phasefilter);
                                                        }
                                                    }

                                                    newview.CropBoxVisible = showhiddenlines;
                                                    trans.Commit();
                                                }
                                            }
                                            catch(Exception exc)
                                            {
                                                string exc_message = exc.Message;
                                            }

                                            // Scale and detail level are only changed when they
                                            // differ, in a second transaction after the template
                                            // was applied.
                                            try
                                            {
                                                if (newview.DetailLevel != dl || newview.Scale != Schaal)
                                                {
                                                    // Zoomniveau
                                                    using (Transaction trans = new Transaction(doc))
                                                    {
                                                        trans.Start("SOLRADEX: Zet schaal");                                                        
                                                        if (newview.Scale != Schaal)
                                                        {
                                                            newview.Scale = Schaal;
                                                        }
                                                        if (newview.DetailLevel != dl)
                                                        {
                                                            newview.DetailLevel = dl;
                                                        }
                                                        trans.Commit();
                                                    }
                                                }
                                            }
                                            catch(Exception exc)
                                            {
                                                string exc_message = exc.Message;
                                            }
                                            
                                            vws.Add(newview);

                                            XYZ origin = viewport.GetBoxCenter();

                                            ElementId viewPortTypeId = viewport.GetTypeId();
                                            ViewportRotation vRotation = viewport.Rotation;

                                            try
                                            {
                                                using (Transaction trans = new Transaction(doc, "SOLRADEX: Plaats view op afdrukblad"))
                                                {
                                                    trans.Start();
                                                    // Placed at the old centre with the old rotation and
                                                    // viewport type, as in DuplicateSheet.
                                                    Viewport placedview = Viewport.Create(doc, OutputSheet.Id, newview.Id, origin);
                                                    if (vRotation != ViewportRotation.None)
                                                    {
                                                        placedview.Rotation = vRotation;
                                                    }
                                                    if (viewPortTypeId != null)
                                                    {
                                                        placedview.ChangeTypeId(viewPortTypeId);
                                                    }
                                                    trans.Commit();
                                                }
                                            }
                                            catch(Exception exc)
                                            {
                                                string exc_message = exc.Message;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        
                                                
                    }
                    
                }
            }

            DuplicatedSheet = OutputSheet;

            return OutputSheet;
        }

        /// <summary>
        /// Places the duplicated views on DuplicatedSheet at the old viewport centres. Views are
        /// matched by order in ResultDuplicatedViews. Clears the duplicate state when done.
        /// </summary>
        public static void AfhandelingDuplicateViews(object sender, EventArgs eventArgs)
        {
            if(DuplicateViewUtils.ResultDuplicatedViews != null && DuplicateViewUtils.ResultDuplicatedViews.Count > 0)
            {
                List<View> vws = new List<View>();
                int indx = -1;
                // Relies on the static ElementsOnSheet and doc from the duplicate run; the index
                // counts only viewports whose view still exists.
                foreach (Element e in ElementsOnSheet)
                {
                    if (e.GetType().Name == "Viewport")
                    {
                        Viewport viewport = e as Viewport;
                        if (viewport != null)
                        {
                            ElementId viewid = viewport.ViewId;
                            View origview = doc.GetElement(viewid) as View;
                            View newview = null;
                            if (origview != null)
                            {
                                indx++;
                                if (DuplicateViewUtils.ResultDuplicatedViews.Count > indx)
                                {
                                    ElementId nieuweid = DuplicateViewUtils.ResultDuplicatedViews[indx];
                                    // The original view id is used here, not nieuweid.
                                    newview = doc.GetElement(viewid) as View;
                                }
                                else
                                {
                                    newview = null;
                                }

                                if (newview != null)
                                {
                                    vws.Add(newview);

                                    XYZ origin = viewport.GetBoxCenter();

                                    using (Transaction trans = new Transaction(doc, "SOLRADEX: Plaats view op afdruk"))
                                    {
                                        trans.Start();
                                        // DuplicatedSheet must be set. Each view is placed at its
                                        // old centre, without rotation or viewport type.
                                        Viewport placedview = Viewport.Create(doc, DuplicatedSheet.Id, newview.Id, origin);
                                        trans.Commit();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reset in every case, also when there were no results.
            DuplicateViewUtils.DuplicatingViews = null;
            DuplicateViewUtils.IndxDuplicatingViews = -1;
        }
        
        #endregion
        #endregion
    }
}
