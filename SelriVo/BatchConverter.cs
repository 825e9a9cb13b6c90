/*
 * Runs batch jobs from inside Revit over folders of Revit family files and geometry files, started
 * as an external command that shows a shared dialog and hands it this object. Each public batch
 * method lists the files in one folder and opens or creates a Revit document for each file. It
 * then changes or builds that document, saves the result, and reports back through three events: a
 * 0–100 progress value per file, a log line, and a closing summary. Convert runs the private
 * helpers as a chain: a 3D extrusion becomes an extruded polygon or a tree of boolean
 * subtractions, which is then built as Revit extrusions and a combination in the family held by
 * mNewFamilyDoc and mFamilyCreate. Lengths from the geometry are divided by 304.8 before they
 * reach Revit. Two append-only text files under c:\temp record notes and errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using AlroVik;
using RevitDBBImport;
using RevitDBBImport.WandenVloeren;
using RevitDBBImport.DakSpat;
using ZenneZo;
using DhRevitDBBCommon;
using DhGeometrie;
using System.Windows.Forms;
using DhGeometrieBewerkingen;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using DhRevitCommonUI;

namespace SelriVo
{
    /// <summary>
    /// Revit commando, kan o.a. revit families converteren van Dhg naar Rfa.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class BatchConverter : IExternalCommand
    {
        #region VoortgangUpdateEvent
        /// <summary>
        /// VoortgangUpdateEventArgs wordt gebruikt als er een voortgang is.
        /// </summary>
        public class VoortgangUpdateEventArgs : EventArgs
        {
            /// <summary>
            /// Progress as a percentage; the batch loops compute it as (file index + 1) / file
            /// count * 100, rounded by Convert.ToInt32, so for three files the values are 33, 67
            /// and 100.
            /// </summary>
            protected int mHuidigeVoortgang;          

            /// <summary>
            /// Private, so progress arguments can only be created with a value.
            /// </summary>
            private VoortgangUpdateEventArgs()
            {
                //doe niets
            }

            /// <summary>
            /// Maakt het event
            /// </summary>
            /// <param name="nieuweVoortgang">Moet tussen 0 en 100 zitten.</param>
            public VoortgangUpdateEventArgs(int nieuweVoortgang)
            {
                mHuidigeVoortgang = nieuweVoortgang;
            }

            /// <summary>
            /// Huidige voortgang 0-100.
            /// </summary>
            public int HuidigeVoortgang
            {
                get { return mHuidigeVoortgang; }
            }
        }
        public delegate void VoortgangUpdateEventHandler(object sender, VoortgangUpdateEventArgs e);

        public event VoortgangUpdateEventHandler VoortgangUpdate;

        /// <summary>
        /// Raises VoortgangUpdate only when a handler is attached; the batch methods call it once
        /// per input file, some before and some after the file is processed.
        /// </summary>
        public virtual void OnVoortgangUpdate(VoortgangUpdateEventArgs e)
        {
            if (VoortgangUpdate != null)
            {
                VoortgangUpdate(this, e);
            }

        }
        #endregion //EVENT voortgang 

        #region ConversieKlaarEvent
        /// <summary>
        /// ConversieKlaarEventArgs wordt gebruikt als er een melding is.
        /// </summary>
        public class ConversieKlaarEventArgs : EventArgs
        {
            protected string mMelding;

            private ConversieKlaarEventArgs()
            {
                //doe niets
            }

            public ConversieKlaarEventArgs(string Melding)
            {
                mMelding = Melding;
            }

            public string Melding
            {
                get { return mMelding; }
            }
        }

        public delegate void ConversieKlaarEventHandler(object sender, ConversieKlaarEventArgs e);

        public event ConversieKlaarEventHandler ConversieKlaar;

        /// <summary>
        /// Appends an end marker with the summary text to c:\temp\BatchConvertFouteGeometrie.csv
        /// before notifying subscribers; the batch methods call it when they finish, and also when
        /// they stop early, for example on a missing input folder.
        /// </summary>
        public virtual void OnConversieKlaar(ConversieKlaarEventArgs e)
        {
            LogText("\n=== Einde conversie: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " === Aantal geconverteerd: " + e.Melding + " ===");
            if (ConversieKlaar != null)
            {
                ConversieKlaar(this, e);
            }
        }
        #endregion //EVENT conversie klaar

        #region NieuwLogItemEvent
        /// <summary>
        /// NieuwLogItemEventArgs wordt gebruikt als er een nieuw log item is.
        /// </summary>
        public class NieuwLogItemEventArgs : EventArgs
        {
            private string mText;

            public NieuwLogItemEventArgs(string text)
            {
                mText = text;
            }

            public string Text
            {
                get { return mText; }
            }
        }

        public delegate void NieuwLogItemEventHandler(object sender, NieuwLogItemEventArgs e);

        public event NieuwLogItemEventHandler NieuwLogItem;
                
        /// <summary>
        /// Every log item is also written as its own line to c:\temp\BatchConvertLog.csv through
        /// LogFout, whether or not anyone listens.
        /// </summary>
        public void OnNieuwLogItem(NieuwLogItemEventArgs e)
        {
            LogFout(e.Text);

            if (NieuwLogItem != null)
            {
                NieuwLogItem(this, e);
            }
        }
        #endregion //EVENT conversie klaar

        /// <summary>
        /// Static, so one dialog instance is shared by every run of the command; Execute reattaches
        /// it to the current converter each time.
        /// </summary>
        private static BatchConverterForm form = new BatchConverterForm();
        /// <summary>
        /// Millimetres per foot: geometry and catalog lengths are divided by it because Revit
        /// stores lengths in feet, e.g. 914.4 / 304.8 = 3.0.
        /// </summary>
        private const double FEETFACTOR = 304.8;
        /// <summary>
        /// Family document being built by Convert or AlleenFine; CreateExtrusion and
        /// CreateGeomCombination add elements to whatever document this holds, so it must be set
        /// before they run.
        /// </summary>
        private Document mNewFamilyDoc;
        private Document mCurrentDocument;        
        /// <summary>
        /// Creation factory of mNewFamilyDoc, refreshed together with it; CreateExtrusion creates
        /// its extrusions through it.
        /// </summary>
        private Autodesk.Revit.Creation.FamilyItemFactory mFamilyCreate;
        private FamilyManager mFamilyManager;
        /// <summary>
        /// Needed by every batch method to open and create documents; set by the two-argument
        /// constructor or by Execute.
        /// </summary>
        private Autodesk.Revit.ApplicationServices.Application mApplication;
        private List<Autodesk.Revit.DB.Document> tempElements = new List<Document>();

        /// <summary>
        /// Lets code that already has a Revit application and project document use the batch
        /// methods without going through Execute and the dialog.
        /// </summary>
        public BatchConverter(Autodesk.Revit.ApplicationServices.Application application, Autodesk.Revit.DB.Document projDoc)
        {
            mApplication = application;
            mCurrentDocument = projDoc;
        }

        /// <summary>
        /// Leaves the application and document unset; Revit creates commands through a
        /// parameterless constructor, and Execute then fills them in.
        /// </summary>
        public BatchConverter()
        {
            //doe niets.
        }


        #region Eigenschappen
        //opdeling geometrie, conversie naar rfa

        /// <summary>
        /// Schrijft de tekst in c:\temp\BatchConvertFouteGeometrie.csv
        /// </summary>
        /// <param name="text">De te schrijven text.</param>
        private void LogText(string text)
        {
            // Appends text without a line break, so successive calls made while one input is
            // converted (the file path, then notes such as ';Family opgeslagen') form one
            // semicolon-separated row. A write failure shows a message box and is not rethrown, so
            // the batch goes on.
            try
            {
                Directory.CreateDirectory(@"c:\temp");
                using (StreamWriter w = new StreamWriter(@"c:\temp\BatchConvertFouteGeometrie.csv", true))
                {
                    w.Write(text);
                    w.Flush();
                    w.Close();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Geen schrijfrechten in de map c:\\temp\\");
            }
        }

        private void LogFout(string text)
        {
            // Same handling as LogText, but writes to BatchConvertLog.csv and ends each entry with
            // a line break, so every call is one row.
            try
            {
                Directory.CreateDirectory(@"c:\temp");
                using (StreamWriter w = new StreamWriter(@"c:\temp\BatchConvertLog.csv", true))
                {
                    w.WriteLine(text);
                    w.Flush();
                    w.Close();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Geen schrijfrechten in de map c:\\temp\\");
            }
        }


        /// <summary>
        /// Start de eigenlijke conversie.
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Takes the application and active document from Revit on every run, replacing
            // anything set by a constructor.
            mApplication = commandData.Application.Application;
            mCurrentDocument = commandData.Application.ActiveUIDocument.Document;

            // The dialog calls back into this converter; ShowDialog blocks until it is closed and
            // is only called when the form is not already visible. The command reports success
            // whatever the dialog did.
            form.Converter = this;
            if (!form.Visible)
                form.ShowDialog();

            return Result.Succeeded;
        }

        #endregion //Eigenschappen

        #region Methoden

        /// <summary>
        /// Kijkt naar elementen die converteringsfouten geven.
        /// </summary>
        /// <param name="FamiliesPad"></param>
        /// <param name="materiaal"></param>
        /// <param name="profilefamily"></param>
        /// <param name="groups"></param>
        public void CheckFamilies(string FamiliesPad, bool materiaal, bool profilefamily, bool groups)
        {
            // Searches FamiliesPad and all its subfolders, unlike the other batch methods, which
            // read only the top folder. Each family is opened, its GenericForm elements are
            // checked, and it is closed without saving, so the files are not changed.
            DirectoryInfo dir = new DirectoryInfo(FamiliesPad);
            FileInfo[] inputfiles = dir.GetFiles("*.rfa", SearchOption.AllDirectories);
            // Counts flagged elements, not files: a family with three flagged forms adds three.
            int fouten = 0;

            for (int f = 0; f < inputfiles.Length; f++)
            {
                // On every 50th file (indexes 49, 99, ...) Revit is asked to release API objects
                // that are no longer referenced.
                if (f % 50 == 49 && mApplication != null)
                    mApplication.PurgeReleasedAPIObjects();

                string inputFile = inputfiles[f].FullName;

                Document doc = mApplication.OpenDocumentFile(inputFile);

                FilteredElementCollector col = new FilteredElementCollector(doc);

                // The checks run in order, and each one that flags an element continues to the
                // next element, so an element is logged and counted at most once.
                foreach (GenericForm itx in col.OfClass(typeof(GenericForm)).ToElements())
                {
                    // A solid form counts as lacking a material when it has no material parameter,
                    // when the parameter holds id -1, or when the material cannot be found or its
                    // name contains 'Default'.
                    if (materiaal && itx.IsSolid)
                    {
                        Parameter param = itx.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
                        if (param == null)
                        {
                            LogFout(inputFile + " - Geen materiaal - Id:" + Utils.GetIdValue(itx.Id).ToString());
                            fouten++;
                            continue;
                        }
                        else
                        {
                            ElementId materiaalId = param.AsElementId();
                            if (Utils.GetIdValue(materiaalId) == -1)
                            {
                                LogFout(inputFile + " - Geen materiaal - Id:" + Utils.GetIdValue(itx.Id).ToString());
                                fouten++;
                                continue;
                            }

                            //het is wel een materiaal, maar niet de default.lege?
                            Transaction trans = new Transaction(doc, "materiaal ophalen");
                            trans.Start();
                            Material mat = doc.GetElement(materiaalId) as Material;
                            trans.RollBack();
                            if (mat == null || mat.Name.Contains("Default"))
                            {
                                LogFout(inputFile + " - Geen materiaal - Id:" + Utils.GetIdValue(itx.Id).ToString());
                                fouten++;
                                continue;
                            }
                        }
                    }

                    // A sweep that uses a profile family is flagged when profilefamily is set.
                    if (profilefamily && itx is Sweep && (itx as Sweep).ProfileSymbol != null)
                    {
                        LogFout(inputFile + " - Profilefamily - Id:" + Utils.GetIdValue(itx.Id).ToString());
                        fouten++;
                        continue;
                    }
                    
                    // With groups set, every form not already flagged by the earlier checks is
                    // logged and counted under 'Group'.
                    if (groups)
                    {
                        LogFout(inputFile + " - Group - Id:" + Utils.GetIdValue(itx.Id).ToString());
                        fouten++;
                        continue;
                    }
                }

                doc.Close(false);

                // Progress is computed after the family is closed: for 200 files, file index 49
                // reports 25.
                double i = System.Convert.ToDouble(f + 1) / System.Convert.ToDouble(inputfiles.Length) * 100;
                OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(i)));
            }

            OnConversieKlaar(new ConversieKlaarEventArgs(("Klaar! Er zijn " + fouten.ToString() + " fouten in " + inputfiles.Length.ToString() + " families gevonden.")));
        }

        /// <summary>
        /// Converteert de rfa's via een dhg opnieuw naar rfa's.
        /// </summary>
        /// <param name="FamiliesPath">De map met de rfa's.</param>
        /// <param name="OutputPath">Het pad waar de rfa's worden opgeslagen.</param>
        public void AlleenFine(string FamiliesPath, string OutputPath)
        {
            // Reads only the top folder; an output file that already exists is skipped, so a rerun
            // continues with the files not yet written.
            if (!Directory.Exists(OutputPath)) Directory.CreateDirectory(OutputPath);

            DirectoryInfo dir = new DirectoryInfo(FamiliesPath);
            FileInfo[] inputfiles = dir.GetFiles("*.rfa");

            int geconverteerd = 0;

            for (int f = 0; f < inputfiles.Length; f++)
            {
                if (f % 50 == 49 && mApplication != null)
                    mApplication.PurgeReleasedAPIObjects();

                // Progress is reported before the skip check, so skipped files still move the bar.
                double i = System.Convert.ToDouble(f + 1) / System.Convert.ToDouble(inputfiles.Length) * 100;
                OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(i)));

                string fileOut = Path.Combine(OutputPath, inputfiles[f].Name);

                if (File.Exists(fileOut)) continue;

                string inputFile = inputfiles[f].FullName;

                Document doc = mApplication.OpenDocumentFile(inputFile);
                // The family is exported to the in-memory geometry model and then imported again
                // into a new generic-model family; str receives text from the export and is not
                // read afterwards.
                DhRvRevitToSolidDhg exp = new DhRvRevitToSolidDhg();
                DhGeGeometrie testDhg = new DhGeGeometrie();
                string str = "";
                exp.ExportToGeometrie(doc, testDhg, ref str);

                // maak een nieuwe familie document
                ImporteerDhg3Data Imported = new ImporteerDhg3Data();
                Imported.CurrentApplication = mApplication;
                // A missing template ends the whole run with an exception rather than skipping the
                // file.
                mNewFamilyDoc = mApplication.NewFamilyDocument(mApplication.FamilyTemplatePath + @"\Metric Generic Model.rft");
                if (mNewFamilyDoc == null) throw new Exception("Kan familie template niet openen.");
                mFamilyCreate = mNewFamilyDoc.FamilyCreate;
                mFamilyManager = mNewFamilyDoc.FamilyManager;
                // firstMat is passed by reference for the importer to fill and is not read
                // afterwards.
                Material firstMat = null; Imported.ImportFromGeometrie(testDhg, mNewFamilyDoc, ref firstMat, DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.ConversieElement);

                SaveAsOptions opt = new SaveAsOptions();
                opt.OverwriteExistingFile = true;
                // Only the new family is saved, under the input's file name in OutputPath; both
                // documents are then closed without saving, leaving the input file as it was.
                mNewFamilyDoc.SaveAs(fileOut, opt);
                mNewFamilyDoc.Close(false);
                doc.Close(false);
                geconverteerd++;
            }
            
            OnConversieKlaar(new ConversieKlaarEventArgs(("Klaar! Er zijn " + geconverteerd.ToString() + " families geconverteerd.")));
        }

        /// <summary>
        /// Zet van alle rfa's in de meegegven map de Visibility op de opgegeven waarden.
        /// </summary>
        /// <param name="FamiliesPath"></param>
        /// <param name="OutputPath"></param>
        /// <param name="C"></param>
        /// <param name="M"></param>
        /// <param name="F"></param>
        /// <param name="TB"></param>
        /// <param name="FB"></param>
        /// <param name="LR"></param>
        /// <param name="Cut"></param>
        public void ZetVisibility(string FamiliesPath, string OutputPath, bool C, bool M, bool F, bool TB, bool FB, bool LR, bool Cut)
        {
            // Applies one visibility setting to every GenericForm in each family of the top folder
            // and writes the result to OutputPath under the same name; existing outputs are
            // skipped and the inputs are not changed.
            if (!Directory.Exists(OutputPath)) Directory.CreateDirectory(OutputPath);

            DirectoryInfo dir = new DirectoryInfo(FamiliesPath);
            FileInfo[] inputfiles = dir.GetFiles("*.rfa");

            int geconverteerd = 0;

            for (int f = 0; f < inputfiles.Length; f++)
            {
                if (f % 50 == 49)
                    mApplication.PurgeReleasedAPIObjects();

                double i = System.Convert.ToDouble(f + 1) / System.Convert.ToDouble(inputfiles.Length) * 100;
                OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(i)));

                string fileOut = Path.Combine(OutputPath, inputfiles[f].Name);                

                if (File.Exists(fileOut)) continue;

                string inputFile = inputfiles[f].FullName;

                Document doc = mApplication.OpenDocumentFile(inputFile);

                Autodesk.Revit.DB.Transaction trans = new Transaction(doc, "zet visibility");
                trans.Start();

                FilteredElementCollector col = new FilteredElementCollector(doc);
                IList<Element> elements = col.OfClass(typeof(GenericForm)).ToElements();

                FamilyElementVisibility vis = new FamilyElementVisibility(FamilyElementVisibilityType.Model);
                vis.IsShownInFine = F;
                vis.IsShownInMedium = M;
                vis.IsShownInCoarse = C;
                vis.IsShownInFrontBack = FB;
                vis.IsShownInTopBottom = TB;
                vis.IsShownInLeftRight = LR;
                vis.IsShownInPlanRCPCut = Cut;

                // The cast holds because the collector above was filtered to GenericForm.
                foreach (Element el in elements)
                {
                    (el as GenericForm).SetVisibility(vis);
                }

                // The change is committed before SaveAs, because Revit does not save a document
                // while a transaction is open.
                trans.Commit();

                SaveAsOptions opt = new SaveAsOptions();
                opt.OverwriteExistingFile = true;
                doc.SaveAs(fileOut, opt);
                doc.Close(false);
                geconverteerd++;
            }
            
            OnConversieKlaar(new ConversieKlaarEventArgs("Klaar! Er zijn " + geconverteerd.ToString() + " families verwerkt."));
        }

        /// <summary>
        /// Zet een double parameter van het type 'BCB_Segmentatie' in het rfa bestand.
        /// </summary>
        public void ZetSegPrecParam(string inputpad, double precisie)
        {
            // Edits every family in the top folder in place: the parameter is set, the file is
            // saved over itself and then moved into the Gedaan subfolder, so processed files drop
            // out of the input list on the next run.
            if (!Directory.Exists(inputpad))
            {
                OnConversieKlaar(new ConversieKlaarEventArgs("Het pad met bronbestanden bestaat niet."));
                return;
            }

            if (!Directory.Exists(Path.Combine(inputpad, "Gedaan"))) Directory.CreateDirectory(Path.Combine(inputpad, "Gedaan"));

            DirectoryInfo dir = new DirectoryInfo(inputpad);
            FileInfo[] inputfiles = dir.GetFiles("*.rfa");

            for (int f = 0; f < inputfiles.Length; f++)
            {
                double i = System.Convert.ToDouble(f + 1) / System.Convert.ToDouble(inputfiles.Length) * 100;
                OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(i)));

                string inputFile = inputfiles[f].FullName;

                Document doc = mApplication.OpenDocumentFile(inputFile);
                Transaction trans = new Transaction(doc, "BCB: segmentatie parameter");
                trans.Start();

                // Reuses an existing BCB_Segmentatie parameter; otherwise adds it as a type
                // parameter (last argument false) of spec Number, with an empty group id.
                FamilyParameter param = Utils.BCBGetParameter(doc.FamilyManager, "BCB_Segmentatie");
                if (param == null)
                    param = doc.FamilyManager.AddParameter("BCB_Segmentatie", new ForgeTypeId(), SpecTypeId.Number, false); 

                // FamilyManager.Set writes to the current type, so a family without types first
                // gets one named 'Basis'.
                if (doc.FamilyManager.CurrentType == null)
                    doc.FamilyManager.NewType("Basis");
                doc.FamilyManager.Set(param, precisie);

                trans.Commit();
                doc.Close(true);
                // File.Move does not overwrite, so a same-named file already in Gedaan makes this
                // throw and ends the run; MaakTypeRfa deletes such a file first.
                File.Move(inputFile, Path.Combine(inputpad, "Gedaan", inputfiles[f].Name));
            }

            // The reported count is the number of files found, since every file that goes through
            // the loop is saved and moved.
            OnConversieKlaar(new ConversieKlaarEventArgs("Aantal bestanden verwerkt: " + inputfiles.Length.ToString()));
            
        }

        /// <summary>
        /// Verwijdert een (double var int..) parameter van het type 'BCB_Segmentatie' in het rfa bestand.
        /// </summary>
        public void VerwijderSegPrecParam(string inputpad)
        {
            // Same in-place flow as ZetSegPrecParam: every family is saved and moved to Gedaan
            // whether or not it had the parameter; aantalGevonden counts only those where it was
            // removed.
            if (!Directory.Exists(inputpad))
            {
                OnConversieKlaar(new ConversieKlaarEventArgs("Het pad met bronbestanden bestaat niet."));
                return;
            }

            if (!Directory.Exists(Path.Combine(inputpad, "Gedaan"))) Directory.CreateDirectory(Path.Combine(inputpad, "Gedaan"));

            DirectoryInfo dir = new DirectoryInfo(inputpad);
            FileInfo[] inputfiles = dir.GetFiles("*.rfa");
            int aantalGevonden = 0;

            for (int f = 0; f < inputfiles.Length; f++)
            {
                double i = System.Convert.ToDouble(f + 1) / System.Convert.ToDouble(inputfiles.Length) * 100;
                OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(i)));

                string inputFile = inputfiles[f].FullName;

                Document doc = mApplication.OpenDocumentFile(inputFile);
                Transaction trans = new Transaction(doc, "segmentatie parameter");
                trans.Start();

                FamilyParameter param = Utils.BCBGetParameter(doc.FamilyManager, "BCB_Segmentatie");
                if (param != null)
                {
                    doc.FamilyManager.RemoveParameter(param);
                    aantalGevonden++;
                }
                                
                trans.Commit();
                doc.Close(true);
                File.Move(inputFile, Path.Combine(inputpad, "Gedaan", inputfiles[f].Name));
            }

            OnConversieKlaar(new ConversieKlaarEventArgs("In " + aantalGevonden.ToString() + " van de " + inputfiles.Length.ToString() + " families is de segmentatie parameter gevonden en verwijderd."));

        }

        /// <summary>
        /// Slaat elk type van de rfa's in de inputpad op als een aparte rfa.
        /// </summary>
        /// <param name="inputpad">De map met rfa's</param>
        /// <param name="outputpad">De map waar rfa's moeten worden opgeslagen.</param>
        public void MaakTypeRfa(string inputpad, string outputpad)
        {
            // Splits each family in the top folder into one family file per type, named after the
            // type. When a type catalog exists (a .txt file with the same base name next to the
            // .rfa), the types come from it; otherwise they come from the types stored in the
            // family. Every processed input, and its catalog, is then moved into the Gedaan
            // subfolder.
            if (!Directory.Exists(inputpad))
            {
                OnConversieKlaar(new ConversieKlaarEventArgs("Het pad met bronbestanden bestaat niet."));
                return;
            }

            if (!Directory.Exists(outputpad)) Directory.CreateDirectory(outputpad);
            if (!Directory.Exists(Path.Combine(inputpad, "Gedaan"))) Directory.CreateDirectory(Path.Combine(inputpad, "Gedaan"));

            DirectoryInfo dir = new DirectoryInfo(inputpad);
            FileInfo[] inputfiles = dir.GetFiles("*.rfa");
            int geconverteerd = 0;
            // Counts saved per-type files; the final message reports geconverteerd instead, the
            // number of input families.
            int opgeslagen = 0;

            for (int f = 0; f < inputfiles.Length; f++)
            {
                double i = System.Convert.ToDouble(f + 1) / System.Convert.ToDouble(inputfiles.Length) * 100;
                OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(i)));

                string inputFile = inputfiles[f].FullName;
                OnNieuwLogItem(new NieuwLogItemEventArgs("Bezig met " + inputfiles[f].Name));

                // Swaps the three-letter extension: 'Kast.rfa' becomes 'Kast.txt'.
                string inputFileTxt = inputFile.Substring(0, inputFile.Length - 3) + "txt";

                if (File.Exists(inputFileTxt))
                {
                    TypeCatalogParser TCP = null;
                    try
                    {
                        TCP = new TypeCatalogParser(inputFileTxt);
                    }
                    catch (Exception te)
                    {
                        OnNieuwLogItem(new NieuwLogItemEventArgs("'Fout bij het lezen van de type catalog " + inputFileTxt + ":\r\n" + te.Message));
                        // An unreadable catalog skips the family entirely: it is not split, not
                        // moved to Gedaan and not counted.
                        continue;
                    }
                    foreach (string type in TCP.Types)
                    {
                        // The source is reopened for every type, so each output starts from the
                        // unmodified family.
                        Document doc = mApplication.OpenDocumentFile(inputFile);
                        Transaction trans = new Transaction(doc, "Zet parameters");
                        trans.Start();
                        foreach (TypeParameter param in TCP.GeefTypeParameterWaarden(type))
                        {
                            FamilyParameter fp = doc.FamilyManager.get_Parameter(param.Naam);
                            // Parameters driven by a formula are left to the formula. Doubles are
                            // parsed with en-US rules (dot as decimal separator) and divided by
                            // FEETFACTOR, e.g. '600' becomes about 1.969 ft; integers use the
                            // current culture; ElementId values are left unchanged; anything else
                            // is set as text.
                            if (!fp.IsDeterminedByFormula)
                            {
                                if (fp.StorageType == StorageType.Double)
                                {
                                    doc.FamilyManager.Set(fp, System.Double.Parse(param.Waarde, new System.Globalization.CultureInfo("en-US")) / FEETFACTOR);
                                }
                                else if (fp.StorageType == StorageType.Integer)
                                {
                                    doc.FamilyManager.Set(fp, int.Parse(param.Waarde));
                                }
                                else if (fp.StorageType == StorageType.ElementId)
                                {

                                }
                                else
                                {
                                    doc.FamilyManager.Set(fp, param.Waarde);
                                }
                            }
                        }

                        trans.Commit();
                        // The slash replacement runs on the whole path, so a type named '600/900'
                        // is written as '600_900.rfa', and any '/' in outputpad is replaced as
                        // well.
                        string fileOut = Path.Combine(outputpad, type + ".rfa");

                        fileOut = fileOut.Replace('/', '_');
                        SaveAsOptions opt = new SaveAsOptions();
                        opt.OverwriteExistingFile = true;
                        // gesloten is true only when SaveAs did not throw; a failed save is logged
                        // and the loop moves on to the next type.
                        bool gesloten = true;
                        try { doc.SaveAs(fileOut, opt); }
                        catch { gesloten = false; }
                        if (gesloten)
                        {
                            opgeslagen = opgeslagen + 1;
                            OnNieuwLogItem(new NieuwLogItemEventArgs(fileOut + " is opgeslagen."));
                        }
                        else
                        {
                            OnNieuwLogItem(new NieuwLogItemEventArgs("Fout bij opslaan van: " + fileOut));
                        }
                        // Closed without saving: after SaveAs the document refers to the new file,
                        // so the source family stays as it was.
                        doc.Close(false);
                    }
                }
                else
                {
                    // Type names are collected first and the document closed, because each later
                    // pass deletes types and needs a fresh copy of the family.
                    Document doc = mApplication.OpenDocumentFile(inputFile);
                    FamilyManager FM = doc.FamilyManager;
                    List<string> names = new List<string>();

                    foreach (FamilyType fam in FM.Types)
                    {
                        names.Add(fam.Name);
                    }

                    doc.Close(false);

                    foreach (string name in names)
                    {
                        doc = mApplication.OpenDocumentFile(inputFile);
                        FM = doc.FamilyManager;
                        Transaction trans = new Transaction(doc, "Sla type op");

                        List<FamilyType> fams = new List<FamilyType>();
                        FamilyType selType = null;

                        foreach (FamilyType type in FM.Types)
                        {
                            if (type.Name != name)
                            {
                                fams.Add(type);
                            }
                            else
                            {
                                selType = type;
                            }
                        }

                        trans.Start();

                        // Each unwanted type is made current and then deleted, since
                        // DeleteCurrentType only removes the current one.
                        foreach (FamilyType type in fams)
                        {
                            FM.CurrentType = type;
                            FM.DeleteCurrentType();
                        }

                        // A failure to make the kept type current is ignored; the file is saved
                        // with whatever type remains current.
                        try
                        {
                            FM.CurrentType = selType;
                        }
                        catch
                        {

                        }

                        trans.Commit();

                        string fileOut = Path.Combine(outputpad, name + ".rfa");
                        fileOut = fileOut.Replace('/', '_');
                        SaveAsOptions opt = new SaveAsOptions();
                        opt.OverwriteExistingFile = true;

                        bool gesloten = true;
                        try { doc.SaveAs(fileOut, opt); }
                        catch { gesloten = false; }
                        if (gesloten)
                        {
                            opgeslagen = opgeslagen + 1;
                            OnNieuwLogItem(new NieuwLogItemEventArgs(fileOut + " is opgeslagen."));
                        }
                        else
                        {
                            OnNieuwLogItem(new NieuwLogItemEventArgs("Fout bij opslaan van: " + fileOut));
                        }

                        doc.Close(false);
                    }

                }

                // Existing copies in Gedaan are deleted first because File.Move does not
                // overwrite.
                if (File.Exists(Path.Combine(inputpad, "Gedaan", inputfiles[f].Name)))
                {
                    File.Delete(Path.Combine(inputpad, "Gedaan", inputfiles[f].Name));
                }

                File.Move(inputFile, Path.Combine(inputpad, "Gedaan", inputfiles[f].Name));

                if (File.Exists(inputFileTxt))
                {
                    // The catalog follows the family into Gedaan under its matching name.
                    if (File.Exists(Path.Combine(inputpad, "Gedaan", inputfiles[f].Name.Substring(0, inputfiles[f].Name.Length - 3) + "txt")))
                    {
                        File.Delete(Path.Combine(inputpad, "Gedaan", inputfiles[f].Name.Substring(0, inputfiles[f].Name.Length - 3) + "txt"));
                    }
                    File.Move(inputFileTxt, Path.Combine(inputpad, "Gedaan", inputfiles[f].Name.Substring(0, inputfiles[f].Name.Length - 3) + "txt"));
                }
                // Counts input families, including those where some per-type saves failed.
                geconverteerd += 1;
            }

            OnConversieKlaar(new ConversieKlaarEventArgs("Aantal bestanden verwerkt: " + geconverteerd.ToString()));
        }

        /// <summary>
        /// Converteert de DHG-files in het meegegeven dhgPad naar RFA-files in het meegegeven rfaPad.
        /// </summary>
        /// <param name="dhgPad"></param>
        /// <param name="rfaPad"></param>
        public void ConvertDhgNaarRfa(string dhgPad, string rfaPad)
        {
            // Builds a family for each .dhg file in dhgPad, choosing the Revit template and family
            // parameters from a code found in the geometry. Converted inputs are moved into
            // dhgPad\Gedaan, while skipped or failed ones stay in place. Existing outputs are
            // overwritten.
            if (!Directory.Exists(dhgPad))
            {
                OnConversieKlaar(new ConversieKlaarEventArgs("Het Dhgpad bestaat niet."));
                return;
            }
            if (!Directory.Exists(rfaPad))
            {
                Directory.CreateDirectory(rfaPad);
            }
            if (!Directory.Exists(Path.Combine(dhgPad, "Gedaan")))
            {
                Directory.CreateDirectory(Path.Combine(dhgPad, "Gedaan"));
            }

            DirectoryInfo dir = new DirectoryInfo(dhgPad);
            FileInfo[] inputfiles = dir.GetFiles("*.dhg");
            int converted = 0;

            for (int i = 0; i < inputfiles.Length; i++)
            {
                // The purge runs on every 100th file here (indexes 99, 199, ...).
                if (i % 100 == 99 && mApplication != null)
                    mApplication.PurgeReleasedAPIObjects();

                double p = System.Convert.ToDouble(i + 1) / System.Convert.ToDouble(inputfiles.Length) * 100;

                OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(p)));
                String inputFile = inputfiles[i].FullName;
                // Drops the four-character '.dhg' extension: 'Kast.dhg' becomes rfaPad\Kast.rfa.
                String outputFile = Path.Combine(rfaPad, inputfiles[i].Name.Substring(0, inputfiles[i].Name.Length - 4)) + ".rfa";

                OnNieuwLogItem(new NieuwLogItemEventArgs("Bezig met " + inputfiles[i].Name));
                DhGeGeometrie geometrie = new DhGeGeometrie();
                geometrie.Read(inputFile);
                string WUID = string.Empty;

                // Files without 3D elements are skipped before any Revit document is created; this
                // continue also bypasses the counter at the end of the loop.
                if (geometrie.Model3D.Count == 0)
                {
                    OnNieuwLogItem(new NieuwLogItemEventArgs("Geen 3D model aanwezig, dhg overgeslagen!"));
                    continue;
                }

                // The code is the CadCode info of the first section that is not the 'verzamelblad'
                // sheet and has a non-blank CadCode, minus its first two characters ('XY1234'
                // gives '1234'). Without such a section, the first DhGe3DVormvastePlaatsing in the
                // 3D model supplies it from its Code in the same way. With no sections at all,
                // WUID stays empty.
                if (geometrie.Snedes != null && geometrie.Snedes.Count() > 0)
                {
                    var snede = geometrie.Snedes.Where(snede => snede.SnedeNaam != "verzamelblad" && !string.IsNullOrWhiteSpace(snede.GeefInfo("CadCode"))).FirstOrDefault();
                    if (snede != null)
                        WUID = snede.GeefInfo("CadCode").Substring(2);
                    else
                    {
                        var model = geometrie.Model3D.Where(ele => ele is DhGe3DVormvastePlaatsing).FirstOrDefault();
                        if (model is DhGe3DVormvastePlaatsing)
                            WUID = (model as DhGe3DVormvastePlaatsing).Code.Substring(2);
                    }
                }

                if (!string.IsNullOrWhiteSpace(WUID))
                {
                    string Nlsfb = string.Empty;
                    string Revittemplate = string.Empty;
                    // Looks up an Nlsfb value and a Revit template name for this code through the
                    // two ref arguments.
                    WCGebouwImport.LeesParameters(WUID, ref Nlsfb, ref Revittemplate);

                    // The Nlsfb name comes from the first property on converteer.BCBEigenschappen
                    // whose name contains 'sfb' in any letter case, and falls back to '00'.
                    var eigenschap = converteer.BCBEigenschappen.Eigenschappen.Where(eig => eig.Naam.ToLower().Contains("sfb")).FirstOrDefault();
                    string naamNlsfb = "00";

                    if (eigenschap != null)
                        naamNlsfb = eigenschap.Waarde.ToString();

                    // Resolves the template file name from the looked-up template and the Nlsfb
                    // name; names containing 'deur' or 'kozijn' are then replaced by two fixed
                    // templates.
                    DhBCBclassNaarRevit NlsfbToRevit = new DhBCBclassNaarRevit(Revittemplate, naamNlsfb);
                    string templateNaam = NlsfbToRevit.revitTemplateNaam;

                    if (templateNaam.ToLower().Contains("deur"))
                        templateNaam = "BCB Algemeen Model.rft";
                    else if(templateNaam.ToLower().Contains("kozijn"))
                        templateNaam = "BCB Algemeen Kozijn.rft";

                    // The template is loaded from the application's family template folder; if it
                    // cannot be opened, the file is skipped and left in dhgPad.
                    var revitDoc = mApplication.NewFamilyDocument(mApplication.FamilyTemplatePath + @"\" + templateNaam);
                    if (revitDoc == null)
                    {
                        OnNieuwLogItem(new NieuwLogItemEventArgs("Template " + templateNaam + " kon niet worden geopend, Dhg overgeslagen!"));
                        continue;
                    }

                    Autodesk.Revit.DB.Transaction trans = new Transaction(revitDoc, "Koppel parameters");
                    TransactionStatus ts = trans.Start();
                    FamilyType famType = revitDoc.FamilyManager.CurrentType;
                    string FamTypeName = inputfiles[i].Name.Substring(0, inputfiles[i].Name.Length - 4);

                    // The family gets one type named after the input file, either by renaming the
                    // template's current type or by creating a type when there is none.
                    if (famType != null)
                        revitDoc.FamilyManager.RenameCurrentType(FamTypeName);
                    else
                        revitDoc.FamilyManager.NewType(FamTypeName);

                    converteer conv = new converteer(mCurrentDocument, "");
                    // If linking the parameters throws, the transaction is rolled back and
                    // disposed; ts then no longer reads Started, so finally commits only on
                    // success. The conversion goes on in both cases.
                    try
                    {
                        bool update = true;
                        converteer.KoppelFamilyParameters(WUID, conv, revitDoc, true, "", "", update);
                    }
                    catch
                    {
                        if (ts == TransactionStatus.Started)
                            ts = trans.RollBack();

                        trans.Dispose();
                    }
                    finally
                    {
                        if (ts == TransactionStatus.Started)
                            ts = trans.Commit();
                    }

                    ImporteerDhg3Data IDD = new ImporteerDhg3Data();

                    IDD.CurrentApplication = mApplication;
                    IDD.CoarseSchaal = 6;
                    IDD.MediumSchaal = 4;
                    IDD.FineSchaal = 2;
                    int test = 0;
                    // Only the part of the Nlsfb name before the first dot is used as a number:
                    // '21.22' gives 21 and '00' gives 0; text that does not parse also gives 0.
                    int.TryParse(naamNlsfb.Split('.')[0], out test);
                    IDD.Nlsfb = test;

                    // Each DhGe3DVormvastePlaatsing is replaced by the parts from Splits().
                    // Walking backwards means the parts appended at the end are never revisited,
                    // and removing index d does not shift the lower indexes still to be checked.
                    for (int d = geometrie.Model3D.Count - 1; d >= 0; d--)
                    {
                        var plaatsing = geometrie.Model3D[d] as DhGe3DVormvastePlaatsing;
                        if (plaatsing != null)
                        {
                            geometrie.Model3D.AddRange(plaatsing.Splits());
                            geometrie.Model3D.RemoveAt(d);
                        }
                    }

                    Material mat = null;

                    // On success the family is saved and the .dhg moved into Gedaan, replacing an
                    // older copy there.
                    if (IDD.ImportFromGeometrie(geometrie, revitDoc, ref mat, DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.ConversieElement))
                    {
                        SaveAsOptions opt = new SaveAsOptions();
                        opt.OverwriteExistingFile = true;
                        revitDoc.SaveAs(outputFile, opt);
                        revitDoc.Close(false);

                        if (File.Exists(Path.Combine(dhgPad, "Gedaan\\") + inputfiles[i].Name))
                            File.Delete(Path.Combine(dhgPad, "Gedaan\\") + inputfiles[i].Name);

                        File.Move(inputFile, Path.Combine(dhgPad, "Gedaan\\") + inputfiles[i].Name);
                    }
                    else
                    {
                        OnNieuwLogItem(new NieuwLogItemEventArgs("Er is een fout opgetreden bij het converteren van de geometrie!"));
                        revitDoc.Close(false);
                        converted--;
                    }
                }
                else
                {
                    OnNieuwLogItem(new NieuwLogItemEventArgs("Geen WUID gevonden, Dhg overgeslagen!"));
                    converted--;
                }

                // Reached on success and in both failure branches above, which decrement first, so
                // only successful conversions add one in net; files skipped with continue never
                // reach it.
                converted++;
            }

            OnConversieKlaar(new ConversieKlaarEventArgs(("Klaar! Er zijn " + converted.ToString() + " dhg's geconverteerd.")));        
        }

        public void Convert(string dhgPath, string familiesPath)
        {
            // Builds each family directly from the 2.5D model, through the private extrusion
            // helpers, in a Metric Generic Model family. Files whose .rfa already exists in
            // familiesPath are skipped, and inputs are neither moved nor deleted. Per-file notes
            // go to the geometry log as one row, and errors go to BatchConvertLog.csv.
            if (!Directory.Exists(dhgPath))
            {
                OnConversieKlaar(new ConversieKlaarEventArgs("Het pad bestaat niet."));
                return;
            }

            try
            {
                LogText("\n=== Start conversie: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " ===");
            }
            catch (Exception ex)
            {
                OnConversieKlaar(new ConversieKlaarEventArgs("Fout tijdens het schrijven in het log bestand.\n\n" + ex.Message));
                return;
            }

            DirectoryInfo dir = new DirectoryInfo(dhgPath);
            FileInfo[] inputfiles = dir.GetFiles("*.dhg");
            int conversieGeslaagd = 0;

            for (int f = 0; f < inputfiles.Length; f++)
            {
                if (f % 100 == 99)
                    mApplication.PurgeReleasedAPIObjects();

                double i = System.Convert.ToDouble(f + 1) / System.Convert.ToDouble(inputfiles.Length) * 100;
                OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(i)));

                string inputFile = inputfiles[f].FullName;
                string fileOut = Path.Combine(familiesPath, inputfiles[f].Name.Substring(0, inputfiles[f].Name.Length - 4)) + ".rfa";

                // of bestaat familie al?
                if (File.Exists(fileOut)) continue;

                // maak een nieuwe familie document
                mNewFamilyDoc = mApplication.NewFamilyDocument(mApplication.FamilyTemplatePath + @"\Metric Generic Model.rft");
                // CreateExtrusion and CreateGeomCombination use these fields, so they must point
                // at the new family before any geometry is added.
                mFamilyCreate = mNewFamilyDoc.FamilyCreate;
                mFamilyManager = mNewFamilyDoc.FamilyManager;

                LogText("\n" + inputFile);
                DhGeGeometrie doc = new DhGeGeometrie();
                doc.Read(inputFile);
                DhGe3DModel mod = null;

                // controleer elementen
                for (int j = doc.Model2D5.Count - 1; j >= 0; j--)
                {
                    var plaatsing = doc.Model2D5[j] as DhGeModelPlaatsing;
                    if (plaatsing != null && plaatsing.Code.StartsWith("0"))
                    {
                        //sws
                        if (plaatsing.Code.EndsWith("0") || plaatsing.Code.EndsWith("3"))
                            doc.Model2D5.RemoveAt(j);
                    }
                }

                try
                {
                    // Turns the remaining 2.5D elements into a 3D model; if that throws, the error
                    // is logged and the file skipped.
                    mod = DhGe3DModelBewerkingen.GeefAfbeeldModel(doc.Model2D5, true, true, false) as DhGe3DModel;
                }
                catch
                {
                    LogFout(inputFile + ";Fout: Kan geen afbeeldmodel geven.");
                    continue;
                }
                
                if (Has2d(mod)) LogText(";Heeft 2D elementen.");

                // voeg de hele model toe
                Transaction trans = new Transaction(mNewFamilyDoc, "Maak family");
                // Attaches the warning preprocessor, so failures raised while building are handled
                // as that class decides instead of halting the commit.
                FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(new warning());
                trans.SetFailureHandlingOptions(failOpt);
                if (trans.Start() == TransactionStatus.Started)
                {
                    for (int j = 0; j < mod.Count; ++j)
                    {
                        DhGe3DExtrusie gExtrusie = mod[j] as DhGe3DExtrusie;

                        if (gExtrusie != null)
                        {
                            // Detail levels come from SchaalSet: coarse if any entry from index 6
                            // to the end is set, medium if index 4 is set (end is exclusive), and
                            // fine if any of indexes 0 to 2 is set. An extrusion with none of
                            // these set is not drawn.
                            bool hasCoarse = schaalNivo(gExtrusie, 6, gExtrusie.SchaalSet.Count);
                            bool hasMedium = schaalNivo(gExtrusie, 4, 5);
                            bool hasFine = schaalNivo(gExtrusie, 0, 3);

                            if (!(hasCoarse || hasMedium || hasFine)) continue;

                            FamilyElementVisibility vis = new FamilyElementVisibility(FamilyElementVisibilityType.Model);
                            vis.IsShownInFine = hasFine;
                            vis.IsShownInMedium = hasMedium;
                            vis.IsShownInCoarse = hasCoarse;

                            // Only straight extrusions come back non-null. With holes, the result
                            // is a subtraction tree, built as one solid combined with void
                            // extrusions; without holes it is a single solid extrusion.
                            DhGeRDFEngineConcept gTemp = Convert3dExtrusie(gExtrusie);

                            if (gTemp != null)
                            {
                                if (gTemp is DhGeBooleanOperation)
                                {
                                    CreateGeomCombination(gTemp as DhGeBooleanOperation, new CombinableElementArray(), new DhGeTransformatie(), vis);
                                }
                                else if (gTemp is DhGeExtrudedPolygon)
                                {
                                    CreateExtrusion((gTemp as DhGeExtrudedPolygon), true, vis);
                                }
                            }
                        }
                    }
                }
                else
                {
                    LogFout(inputFile + ";Fout: Transactie kon niet gestart worden.");
                    mNewFamilyDoc.Close(false);
                    continue;
                }
                
                try
                {
                    // A commit that does not end in Committed, or that throws, is logged and the
                    // file is skipped without saving.
                    if (trans.Commit() != TransactionStatus.Committed)
                    {
                        mNewFamilyDoc.Close(false);
                        trans.RollBack();
                        LogFout(inputFile + ";Fout: Transactie kon niet gecommit worden");
                        continue;
                    }
                }
                catch
                {
                    LogFout(inputFile + ";Fout: Transactie kon niet gecommit worden");
                    continue;
                }
                
                SaveAsOptions opt = new SaveAsOptions();
                opt.OverwriteExistingFile = true;
                mNewFamilyDoc.SaveAs(fileOut, opt);
                mNewFamilyDoc.Close(false);

                LogText(";Family opgeslagen");
                conversieGeslaagd++;
            }

            OnConversieKlaar(new ConversieKlaarEventArgs(("Klaar! Er zijn " + conversieGeslaagd.ToString() + " dhg's geconverteerd.")));
        }

        public bool schaalNivo(DhGeElement elem, int start, int end)
        {
            // ORs the SchaalSet entries from start up to but not including end. SchaalSet[start]
            // is always read, so start must be a valid index even when end is not above start + 1.
            // Example: start 4 and end 5 check only index 4.
            bool rtn = elem.SchaalSet[start];

            for (int i = start + 1; i < end; i++)
            {
                rtn = rtn || elem.SchaalSet[i];
            }

            return rtn;
        }

        private bool Has2d(DhGe3DModel model)
        {
            // Returns true as soon as one element is none of the four listed kinds; used only to
            // add a note to the log row.
            for (int i = 0; i < model.Count; i++)
            {
                if (!(model[i] is DhGe3DExtrusie) && !(model[i] is DhGe0DElement) &&
                    !(model[i] is DhGe1DElement) && !(model[i] is DhGeMaatElement))
                {
                    return true;
                }
            }
            return false;
        }

        private DhGeRDFEngineConcept Convert3dExtrusie(DhGe3DExtrusie extrusie)
        {
            // Handles only extrusions whose path has exactly two points; any other path returns
            // null and the caller draws nothing. The depth is the distance between those points,
            // the profile is the first face's outer polygon, and the placement is the NaarGlobaal
            // transformation of that face's flat base plane.
            DhGeRDFEngineConcept rtn = null;

            if (extrusie.Pad.PolylijnPunten.Count == 2)
            {
                DhGeRichting richting = new DhGeRichting(extrusie.Pad.PolylijnPunten[0], extrusie.Pad.PolylijnPunten[1]);
                double diepte = richting.Lengte();
                DhGeTransformatie trans = (extrusie.Buitenkant.Oppervlakken[0].BasisVlak as DhGeBasisVlakPlat).NaarGlobaal;
                // t2 mirrors the X axis.
                DhGeTransformatie t2 = new DhGeTransformatie(new DhGePunt(-1, 0, 0), new DhGePunt(0, 1, 0), new DhGePunt(0, 0, 1), new DhGePunt(0, 0, 0));

                // For a mirrored placement, the profile and its holes are mirrored in X with t2.
                // The placement is then rebuilt as t2's inverse times the placement's first three
                // columns and moved to the original origin held in the fourth column.
                if (trans.IsSpiegeling())
                {
                    DhGePunten trans2 = trans.GeefKolommen();
                    DhGeTransformatie trans3 = new DhGeTransformatie(trans2[0], trans2[1], trans2[2], new DhGePunt(0, 0, 0));
                    extrusie.Buitenkant.Oppervlakken[0].Buitenkant.Transformeer(t2);
                    extrusie.Buitenkant.Oppervlakken[0].Gaten.Transformeer(t2);
                    trans = t2.Inverteer() * trans3;
                    trans.Verplaats(trans2[3]);
                }

                DhGeRDFEngineConcept ex2 = new DhGeExtrudedPolygon(extrusie.Buitenkant.Oppervlakken[0].Buitenkant, diepte);

                rtn = ex2;
                // Holes become subtractions: the first hole, if its polygon has more than three
                // points, is subtracted here, and VoegGatenToe adds the rest from index 1 on. Each
                // hole is extruded over the full depth. The remaining holes are only added when
                // the first one qualifies.
                if (extrusie.Buitenkant.Oppervlakken[0].Gaten.Count > 0)
                {
                    DhGePolygoon gat = extrusie.Buitenkant.Oppervlakken[0].Gaten[0];
                    if (gat.PolylijnPunten.Count > 3)
                    {
                        DhGeExtrudedPolygon gatPolygoon = new DhGeExtrudedPolygon(gat, richting.Lengte());
                        ex2 = new DhGeBooleanOperation(ex2, gatPolygoon, DhGeBooleanOperationType.Subtraction);
                        rtn = VoegGatenToe(ex2 as DhGeBooleanOperation, 1, extrusie);
                    }
                }
                // The placement is set on the root only; CreateGeomCombination passes it down to
                // the leaves.
                rtn.Transformatie = trans;
            }

            return rtn;
        }

        private DhGeBooleanOperation VoegGatenToe(DhGeBooleanOperation BoomTop, int GatIndex, DhGe3DExtrusie OrigineleExtrusie)
        {
            // Wraps the tree in one more subtraction per qualifying hole, recursing until GatIndex
            // reaches the hole count. With holes A, B and C the result is ((profile − A) − B) − C:
            // the right side of each node is a single hole and the left side holds the rest. Holes
            // with three or fewer polyline points are passed over.
            DhGePolygonen gaten = OrigineleExtrusie.Buitenkant.Oppervlakken[0].Gaten;
            if (GatIndex == gaten.Count)
            {
                return BoomTop;
            }

            DhGeRichting richting = new DhGeRichting(OrigineleExtrusie.Pad.PolylijnPunten[0], OrigineleExtrusie.Pad.PolylijnPunten[1]);
            DhGePolygoon gat = gaten[GatIndex];
            if (gat.PolylijnPunten.Count > 3)
            {
                DhGeExtrudedPolygon gatPolygoon = new DhGeExtrudedPolygon(gat, richting.Lengte());
                BoomTop = new DhGeBooleanOperation(BoomTop, gatPolygoon, DhGeBooleanOperationType.Subtraction);
            }

            // The prefix increment passes the next index; the recursion ends when it equals the
            // hole count.
            return VoegGatenToe(BoomTop, ++GatIndex, OrigineleExtrusie);
        }

        private GeomCombination CreateGeomCombination(DhGeBooleanOperation boolOp, CombinableElementArray elementArray, DhGeTransformatie transformatie, FamilyElementVisibility visibility)
        {
            // Walks the left-leaning tree from the top, multiplying in each node's transformation
            // and assigning the product to the extrusions it creates. At an inner node only the
            // right child is created, as a void for a subtraction or a solid for a union, before
            // recursing into the left child. At the deepest node both children are created, with
            // the left one solid. Elements collect in elementArray and are combined once, at the
            // deepest call, whose result every outer call returns.
            transformatie *= boolOp.Transformatie;

            switch (boolOp.Type)
            {
                case DhGeBooleanOperationType.Subtraction:
                    //als de eerste operator een boomoperator is, dan de volgende in de array zetten
                    if (boolOp.EersteElement is DhGeBooleanOperation)
                    {
                        boolOp.TweedeElement.Transformatie = transformatie;
                        CombinableElement ce = CreateExtrusion(boolOp.TweedeElement as DhGeExtrudedPolygon, false, visibility);
                        if (ce != null) elementArray.Append(ce);
                        return this.CreateGeomCombination(boolOp.EersteElement as DhGeBooleanOperation, elementArray, transformatie, visibility);
                    }
                    //anders de blaadjes wel aan elkaar koppelen
                    else
                    {
                        boolOp.EersteElement.Transformatie = transformatie;
                        boolOp.TweedeElement.Transformatie = transformatie;

                        CombinableElement ce = CreateExtrusion(boolOp.EersteElement as DhGeExtrudedPolygon, true, visibility);

                        // If the left extrusion cannot be built, the right one is not created
                        // either.
                        if (ce != null)
                        {
                            elementArray.Append(ce);

                            ce = CreateExtrusion(boolOp.TweedeElement as DhGeExtrudedPolygon, false, visibility);
                            if (ce != null) elementArray.Append(ce);
                        }
                    }
                    break;
                case DhGeBooleanOperationType.Union:
                    //als de eerste operator een boomoperator is, dan de volgende in de array zetten
                    if (boolOp.EersteElement is DhGeBooleanOperation)
                    {
                        boolOp.TweedeElement.Transformatie = transformatie;

                        CombinableElement ce = CreateExtrusion(boolOp.TweedeElement as DhGeExtrudedPolygon, true, visibility);
                        if (ce != null) elementArray.Append(ce);
                        return this.CreateGeomCombination(boolOp.EersteElement as DhGeBooleanOperation, elementArray, transformatie, visibility);
                    }
                    //anders de blaadjes wel aan elkaar koppelen
                    else
                    {
                        boolOp.EersteElement.Transformatie = transformatie;
                        boolOp.TweedeElement.Transformatie = transformatie;

                        CombinableElement ce = CreateExtrusion(boolOp.EersteElement as DhGeExtrudedPolygon, true, visibility);

                        if (ce != null){

                            elementArray.Append(ce);

                            ce = CreateExtrusion(boolOp.TweedeElement as DhGeExtrudedPolygon, true, visibility);
                            if (ce != null) elementArray.Append(ce);
                        }
                    }
                    break;
            }

            // A combination needs more than one element and at least one solid. Otherwise nothing
            // is combined and null is returned, leaving any created extrusions standalone in the
            // family.
            if (elementArray.Size > 1)
            {
                bool sel = false;
                foreach (GenericForm el in elementArray)
                {
                    if (el.IsSolid) { sel = true; break; }
                }
                return sel ? mNewFamilyDoc.CombineElements(elementArray) : null;
            }
            else
            {
                return null;
            }
        }

        private Extrusion CreateExtrusion(DhGeExtrudedPolygon exPol, bool isSolid, FamilyElementVisibility visibility)
        {
            // Closes the profile and moves its points by the extrusion's transformation in place,
            // so the polygon object itself is changed; the sketch plane is built from the same
            // transformation.
            DhGePolygoon poly = exPol.Profiel;
            poly.Sluit();
            DhGeTransformatie trans = exPol.Transformatie;
            poly.Transformeer(trans);
            CurveArrArray curveArray = mApplication.Create.NewCurveArrArray();
            // A null curve array means a segment could not be converted; the extrusion is logged
            // and skipped.
            CurveArray crvArray = MaakCurveArray(poly);

            if (crvArray == null)
            {
                LogText(";Foute polygoon van extrusie.");
                return null;
            }
            curveArray.Append(crvArray);

            Plane plane = MaakPlane(trans);

            // Depths below 1.6 are logged as under 1.6 mm and skipped. The depth is passed to
            // Revit in feet, e.g. 30.48 becomes 0.1.
            if (exPol.ExtrusionLength < 1.6)
            {
                LogText(";Extrusie met hoogte < 1,6mm.");
                return null;
            }

            try
            {
                // Any exception while creating the plane, the extrusion or its visibility is
                // logged and turns into null, so one bad extrusion does not end the file.
                SketchPlane skp = mNewFamilyDoc.createSketchPlane(plane);
                Extrusion extr = mFamilyCreate.NewExtrusion(isSolid, curveArray, skp, exPol.ExtrusionLength / FEETFACTOR);
                extr.SetVisibility(visibility);
                return extr;
            }

            catch
            {
                LogText(";Extrusie kon niet omgezet worden.");
                return null;
            }
        }

        private Plane MaakPlane(DhGeTransformatie trans)
        {
            // The first two columns of the transformation are used unchanged as the plane's X and
            // Y directions; only the origin in the fourth column is converted to feet.
            DhGePunten punten = trans.GeefKolommen();
            XYZ basisX = new XYZ(punten[0].x/1, punten[0].y/1, punten[0].z/1);
            XYZ basisY = new XYZ(punten[1].x/1, punten[1].y/1, punten[1].z/1);
            XYZ origin = new XYZ(punten[3].x / FEETFACTOR, punten[3].y / FEETFACTOR, punten[3].z / FEETFACTOR);

            return ZenneZo.RevitVersieOndersteuning.CreateNewPlane(origin, basisX, basisY);
        }

        private CurveArray MaakCurveArray(DhGePolygoon polygoon)
        {
            CurveArray curveArray = new CurveArray();
            // One failed segment makes the whole array null, so the caller never gets a partial
            // outline.
            for (int i = 0; i < polygoon.Count; i++)
            {
                Curve crv = MaakCurve(polygoon[i]);
                if (crv != null) curveArray.Append(crv); else return null;
            }
            return curveArray;
        }

        private Curve MaakCurve(DhGeSegment segment)
        {
            // Segments shorter than 0.8 are rejected, which in turn rejects their polygon. Lines
            // and arcs are converted point by point to feet; segment types other than line, arc
            // and ellipse give null.
            if (segment.Lengte() < 0.8)
            {
                return null;
            }

            Curve curve = null;

            if (segment is DhGeLijnSegment)
            {
                DhGeLijnSegment lijnSegment = segment as DhGeLijnSegment;
                XYZ beginPt = new XYZ(lijnSegment.BeginPunt.x / FEETFACTOR, lijnSegment.BeginPunt.y / FEETFACTOR, lijnSegment.BeginPunt.z / FEETFACTOR);
                XYZ eindPt = new XYZ(lijnSegment.EindPunt.x / FEETFACTOR, lijnSegment.EindPunt.y / FEETFACTOR, lijnSegment.EindPunt.z / FEETFACTOR);
                curve = Line.CreateBound(beginPt, eindPt);
            }
            else if (segment is DhGeBoogSegment)
            {
                DhGeBoogSegment boogSegment = segment as DhGeBoogSegment;
                XYZ beginPt = NaarXYZ(boogSegment.BeginPunt);
                XYZ eindPt = NaarXYZ(boogSegment.EindPunt);
                XYZ tussenPt = NaarXYZ(boogSegment.TussenPunt);
                curve = Arc.Create(beginPt, eindPt, tussenPt);
            }
            else if (segment is DhGeEllipsSegment)
            {
                DhGeEllipsSegment ellipsSegment = segment as DhGeEllipsSegment;
                XYZ midpoint = NaarXYZ(ellipsSegment.MiddelPunt);
                double minRadius = ellipsSegment.MinRadius / FEETFACTOR;
                double maxRadius = ellipsSegment.MaxRadius / FEETFACTOR;
                // The ellipse axes are the first two columns of the inverse of its base plane's
                // NaarLokaal transformation. beginparameter and endparameter then carry the max
                // and min radius, which are passed as the radii along those two axes.
                DhGePunt at = ellipsSegment.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[0];
                XYZ normal1 = new XYZ(at.x, at.y, at.z);
                DhGePunt at2 = ellipsSegment.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[1];
                XYZ normal2 = new XYZ(at2.x, at2.y, at2.z);
                double beginparameter = 0;
                double endparameter = 0;
                beginparameter = maxRadius;
                endparameter = minRadius;
                double startHoek = HoekNaarParameter(ellipsSegment.BeginHoek, maxRadius, minRadius);
                double endHoek = HoekNaarParameter(ellipsSegment.EindHoek, maxRadius, minRadius);

                // Both angles are moved into 0 to 2π, then the start is moved back one full turn
                // when it lies past the end, so the range runs upward: start 5.5 and end 0.5 give
                // a start of 5.5 − 2π ≈ −0.78.
                if (startHoek < 0) startHoek = Math.PI * 2 + startHoek;
                if (endHoek < 0) endHoek = Math.PI * 2 + endHoek;

                if (startHoek > endHoek) startHoek -= (Math.PI * 2);

                curve = Ellipse.CreateCurve(midpoint, beginparameter, endparameter, normal1, normal2, startHoek, endHoek);
            }

            return curve;
        }

        private XYZ NaarXYZ(DhGePunt punt)
        {
            // Converts a millimetre point to feet by dividing every coordinate by 304.8.
            return new XYZ(punt.x, punt.y, punt.z) / FEETFACTOR;
        }

        private double HoekNaarParameter(double Hoek, double MaxRadius, double MinRadius)
        {
            // Turns an angle around the ellipse centre into the ellipse parameter of the same
            // point: atan2 of MaxRadius·|tan| and MinRadius, with signs taken from the angle's
            // quadrant. For π/4 with radii 2 and 1, this gives atan2(2, 1) ≈ 1.107. For 3π/4 the
            // cosine side is negative, giving atan2(2, −1) ≈ 2.034. The angle is first reduced
            // modulo 2π, and results fall between −π and π.
            double primaryM = 1;
            double secundaryM = 1;
            Hoek = Hoek % (Math.PI * 2);
            double tempH = Hoek;

            if (tempH < 0) tempH += (Math.PI * 2);

            if ((tempH > Math.PI / 2) && (tempH <= (3 * Math.PI) / 2)) secundaryM = -1;
            if ((tempH > Math.PI) && (tempH <= (2 * Math.PI))) primaryM = -1;

            double tempTan = Math.Tan(Hoek);
            double tempAtan2 = Math.Atan2((primaryM * MaxRadius * Math.Abs(tempTan)), (secundaryM * MinRadius));

            return tempAtan2;
        }

        public class warning : IFailuresPreprocessor
        {
            public FailureProcessingResult PreprocessFailures(FailuresAccessor a)
            {
                // Warnings are deleted and every other failure is resolved; if any was resolved,
                // ProceedWithCommit asks Revit to run the commit again, otherwise Continue lets
                // the commit go on.
                IList<FailureMessageAccessor> fails = a.GetFailureMessages();
                bool hasErrors = false;

                foreach (FailureMessageAccessor f in fails)
                {
                    if (f.GetSeverity() == FailureSeverity.Warning)
                        a.DeleteWarning(f);
                    else
                    {
                        a.ResolveFailure(f);
                        hasErrors = true;
                    }
                }

                return hasErrors ? FailureProcessingResult.ProceedWithCommit : FailureProcessingResult.Continue;
            }
        }

        #endregion //Methoden
    }
}
