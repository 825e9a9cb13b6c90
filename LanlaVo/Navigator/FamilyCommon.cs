/*
 * Browses, places, edits and batch-renames Revit families and system types, and converts their
 * names and assembly codes to the NLRS naming structure. The conversion runs in two phases. First,
 * the Convert...NLRS methods parse each element's name into the shared converteer.FamilynameOpbouw
 * object, rebuild it, and store proposals in AangepasteNamen and AangepasteNlSfB. Then
 * ChangeElementNlSfBCodes and ChangeElementNames apply those proposals inside a transaction group
 * and record what really changed in the m_Rslt dictionaries, which feed a log file and a summary
 * dialog. A progress dialog's stop answer, held in ConversieProcesvoortzetten, is checked before
 * each step. Other members fill FamilyRecord and GroupRecord lists for display and set arrowheads
 * on dimension, tag and text types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Drawing;

using Autodesk.Revit.DB;
using Image = System.Drawing.Image;
using Size = System.Drawing.Size;
using Rectangle = System.Drawing.Rectangle;
using System.Runtime.InteropServices;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Mechanical;
using Document = Autodesk.Revit.DB.Document;
using Category = Autodesk.Revit.DB.Category;
using Dimension = Autodesk.Revit.DB.Dimension;
using Autodesk.Revit.DB.Architecture;
using ZenneZo;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Family;
using RevitDBBImport;
using Autodesk.Revit.DB.Plumbing;
using AlroVik;

namespace LanlaVo.Navigator
{
    /// <summary>
    /// One instance carries the state of one conversion run: the proposal and result tables, the
    /// progress counters and the document kind. Element analysis goes through the shared
    /// converteer.FamilynameOpbouw object, so each element must be initialised, analysed and
    /// recorded before the next one starts.
    /// </summary>
    public class FamilyCommon
    {
        /// <summary>
        /// Setting UiApplication also fills m_uidoc and m_Doc from the active document, so members
        /// that use UiDocument or Document expect that property to be set first.
        /// </summary>
        private UIApplication m_uiApp = null; //current Revit application
        private UIDocument m_uidoc = null; //current document layer of the screen
        private Autodesk.Revit.DB.Document m_Doc = null; //current document
        /// <summary>
        /// Rebuilt from scratch by every ReadFamilies call and sorted by FamilyName. It mixes
        /// loadable families, which have Family set, and system types, which have Element set.
        /// </summary>
        public List<FamilyRecord> Families; //table of all families
        /// <summary>
        /// Rebuilt by ReadGroups. Model groups carry ModelGroup true and detail groups false.
        /// </summary>
        public List<GroupRecord> Groups;
        private string m_Family; //name of the family choosen
        /// <summary>
        /// Proposal table from the analysis phase, mapping an element's current name to its
        /// proposed NLRS name. It is keyed by name, so elements of different classes that share a
        /// name also share one entry.
        /// </summary>
        private Dictionary<string, string> m_AangepasteNamen = null;
        /// <summary>
        /// Proposal table mapping an element's current name to the assembly code to write. Only the
        /// first proposal per name is kept.
        /// </summary>
        private Dictionary<string, string> m_AangepasteNlSfB = null;

        public UIApplication UiApplication
        {
            get
            {
                return m_uiApp;
            }
            // When given a non-null application, the setter needs an open active document, because
            // it reads ActiveUIDocument.Document straight away.
            set
            {
                m_uiApp = value;
                if (m_uiApp != null)
                {
                    UiDocument = UiApplication.ActiveUIDocument;
                    Document = UiDocument.Document;
                }
            }
        }

        public UIDocument UiDocument
        {
            get
            {
                return m_uidoc;
            }
            set
            {
                m_uidoc = value;
            }
        }
        public Autodesk.Revit.DB.Document Document
        {
            get
            {
                return m_Doc;
            }
            set
            {
                m_Doc = value;
            }
        }
        public string ActieveFamily
        {
            get
            {
                return m_Family;
            }
            set
            {
                m_Family = value;
            }
        }

        #region grayscale graphic conversion
        /// <summary>
        /// Convert color to gray scale
        /// </summary>
        /// <param name="Img">original image</param>
        /// <returns>gray image</returns>
        static Image GrayScale(Image Img)
        {
            MemoryStream ms = new MemoryStream();
            using (Bitmap bmp = new Bitmap(Img))
            {
                int c;
                for (int i = 0; i < bmp.Height; i++)
                {
                    for (int j = 0; j < bmp.Width; j++)
                    {
                        System.Drawing.Color pixel = bmp.GetPixel(j, i);
                        c = (pixel.R + pixel.G + pixel.B) / 3;
                        bmp.SetPixel(j, i, System.Drawing.Color.FromArgb(c, c, c));
                    }
                }
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            return Image.FromStream(ms);
        }

        /// <summary>
        /// Turns a System.Drawing bitmap into a WPF BitmapImage by encoding it as BMP in memory and
        /// decoding that stream again. A null bitmap yields null. FamilyRecord.FamilyImage uses
        /// this for its preview.
        /// </summary>
        static BitmapImage BitmapToImageSource(Bitmap bitmap)
        {
            BitmapImage bitmapImage = null;

            if (bitmap != null)
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                    // Save leaves the stream positioned at its end, so rewinding lets the decoder
                    // read the encoded image from the first byte.
                    memory.Position = 0;
                    bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = memory;
                    // OnLoad makes EndInit read the whole stream at once. The image therefore
                    // stays usable after the using block disposes the memory stream; without it,
                    // the image would depend on a closed stream.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                }
            }

            return bitmapImage;
        }

        #endregion

        /// <summary>
        /// Only Family elements (loadable families) are returned. System types such as wall types
        /// are not Family objects and need GetElementsOfType.
        /// </summary>
        public static ICollection<ElementId> GetFamilies(Autodesk.Revit.DB.Document doc)
        {
            return new FilteredElementCollector(doc)
                .OfClass(typeof(Family))
                .ToElementIds();
        }

        public ICollection<Element> GetFamiliesAsElements(Autodesk.Revit.DB.Document doc)
        {
            return new FilteredElementCollector(doc)
                .OfClass(typeof(Family))
                .ToElements();
        }

        /// <summary>
        /// Returns the collector before it is enumerated, so callers can add more filters first.
        /// </summary>
        public static FilteredElementCollector FamiliesCollector(Autodesk.Revit.DB.Document doc)
        {
            return new FilteredElementCollector(doc)
                .OfClass(typeof(Family));
        }

        /// <summary>
        /// Concatenates loadable families, then wall, floor, roof and ceiling types, into one list.
        /// ReadFamilies and the name lookup in GetBitmapImage both depend on this mix. Beam system,
        /// gutter, fascia, stair and railing types are not included.
        /// </summary>
        public static List<Element> AllFamiliesCollector(Autodesk.Revit.DB.Document doc)
        {
            FilteredElementCollector dfamilies = FamiliesCollector(doc);

            FilteredElementCollector dWalltypes = GetElementsOfType(doc, typeof(WallType));
            FilteredElementCollector dFloortypes = GetElementsOfType(doc, typeof(FloorType));
            FilteredElementCollector dRooftypes = GetElementsOfType(doc, typeof(RoofType));
            FilteredElementCollector dCeilingtypes = GetElementsOfType(doc, typeof(CeilingType));
            
            List<Element> all = new List<Autodesk.Revit.DB.Element>();
            all.AddRange(dfamilies);
            all.AddRange(dWalltypes);
            all.AddRange(dFloortypes);
            all.AddRange(dRooftypes);
            all.AddRange(dCeilingtypes);

            return all;
        }

        /// <summary>
        /// Thin wrapper over OfClass; the Type must be an element class that Revit can filter on.
        /// </summary>
        public static FilteredElementCollector GetElementsOfType(Autodesk.Revit.DB.Document doc, Type type)
        {
            return new FilteredElementCollector(doc).OfClass(type);
        }

        /// <summary>
        /// The getter creates an empty dictionary on demand, so reading it never returns null, even
        /// after the setter has assigned null.
        /// </summary>
        public Dictionary<string, string> AangepasteNamen
        {
            get
            {
                if (m_AangepasteNamen == null)
                {
                    m_AangepasteNamen = new Dictionary<string, string>();
                }
                return m_AangepasteNamen;
            }
            set
            {
                m_AangepasteNamen = value;
            }
        }
        /// <summary>
        /// Same lazy creation as AangepasteNamen, so the apply phase can test Count without a null
        /// check.
        /// </summary>
        public Dictionary<string, string> AangepasteNlSfB
        {
            get
            {
                if (m_AangepasteNlSfB == null)
                {
                    m_AangepasteNlSfB = new Dictionary<string, string>();
                }

                return m_AangepasteNlSfB;
            }
            set
            {
                m_AangepasteNlSfB = value;
            }
        }

        /// <summary>
        /// Result tables filled only during the apply phase, each mapping an original name to what
        /// it became. They drive the log sections and the final count. This one holds applied
        /// assembly codes.
        /// </summary>
        private Dictionary<string, string> m_RsltAangepasteNlSfB = new Dictionary<string, string>();
        private Dictionary<string, string> m_RsltAangepasteNamen = new Dictionary<string, string>();
        /// <summary>
        /// Renames where the old and new names differ only in letter case. They get their own log
        /// section and are counted in the summary.
        /// </summary>
        private Dictionary<string, string> m_RsltHoofdlettergebruik = new Dictionary<string, string>();
        /// <summary>
        /// Renames that were skipped because another element in the same collection already carries
        /// the new name, compared ignoring case. They are logged but not counted.
        /// </summary>
        private Dictionary<string, string> m_RsltDuplicaatNamen = new Dictionary<string, string>();
        /// <summary>
        /// Progress dialog for one conversion run. It is created in StartVoortgangsDialoog and
        /// disposed in SluitVoortgangsDialoog.
        /// </summary>
        private LanlaVo.Navigator.UI.frmVoortgangsDialoog voortgang = null;
        /// <summary>
        /// Total and current step shown in the dialog. ConvertAllFamiliesNLRS resets both between
        /// the analysis phase and the apply phase.
        /// </summary>
        private int VoortgangTotaal = 0;
        private int VoortgangIndex = 0;
        /// <summary>
        /// Result of the last RequestHandler.ZetVoortgang call. Once it is false, the remaining
        /// analysis steps, both apply loops, the log and the summary are skipped, and the project
        /// transaction is rolled back.
        /// </summary>
        private bool ConversieProcesvoortzetten = true;
        private string AantalTekst = string.Empty;
        private string ToelichtingTekst = string.Empty;
        /// <summary>
        /// Set at the start of ConvertAllFamiliesNLRS. In a family document, transactions are
        /// opened per element and names matching FamilyUitzonderingen are left alone.
        /// </summary>
        private bool m_IsFamilyDoc = false;// Document is Family document or Project document
        #region VoortgangsDialoog

        /// <summary>
        /// Must run before any VerhoogVoortgangsDialoog call, because that method passes voortgang
        /// to RequestHandler.ZetVoortgang.
        /// </summary>
        private void StartVoortgangsDialoog()
        {
            voortgang = new LanlaVo.Navigator.UI.frmVoortgangsDialoog();
            voortgang.Check1Visible = false;
            voortgang.Check2Visible = false;
            voortgang.TopMost = false;

            // Shown without blocking, so the conversion keeps running while the dialog is visible.
            voortgang.Show();
            // The maximum passed is VoortgangTotaal - 1. This first answer already decides whether
            // any conversion step runs.
            ConversieProcesvoortzetten = RequestHandler.ZetVoortgang(voortgang, VoortgangTotaal - 1, VoortgangIndex, AantalTekst, ToelichtingTekst);
        }

        /// <summary>
        /// Advances the index by one when count is zero or negative, and by count otherwise; the
        /// total grows when the index passes it. Example: with total 11 and index 11, one more call
        /// gives index 12, total 13 and the text "Stap 12 van 13".
        /// </summary>
        private void VerhoogVoortgangsDialoog(string Stap = "", int count = 0)
        {
            if (count <= 0)
            {
                VoortgangIndex++;
            }
            else
            {
                VoortgangIndex += count;
            }
            if (string.IsNullOrEmpty(Stap))
            {
                Stap = "Stap";
            }
            // Keeps the total one above the index, so the maximum handed on (total - 1) never
            // falls below the current value.
            if (VoortgangTotaal < VoortgangIndex)
            {
                VoortgangTotaal = VoortgangIndex + 1;
            }
            // An empty Stap becomes "Stap". The text has the form "<Stap> <index> van <total>",
            // and the explanation text from ToelichtingTekst is passed alongside it.
            AantalTekst = Stap + " " + VoortgangIndex.ToString() + " van " + VoortgangTotaal.ToString();
            ConversieProcesvoortzetten = RequestHandler.ZetVoortgang(voortgang, VoortgangTotaal - 1, VoortgangIndex, AantalTekst, ToelichtingTekst);
        }

        /// <summary>
        /// Only valid after StartVoortgangsDialoog, since voortgang is null before then.
        /// </summary>
        private void SluitVoortgangsDialoog()
        {
            voortgang.Close();
            voortgang.Dispose();
        }
        #endregion VoortgangsDialoog

        private bool IsFamilyDoc
        {
            get { return m_IsFamilyDoc; }
        }
        private List<string> m_FamilyUitzonderingen = new List<string>();
        /// <summary>
        /// Name prefixes that are skipped only in family documents. The list is refilled whenever
        /// it is null or empty.
        /// </summary>
        private List<string> FamilyUitzonderingen
        {
            get
            {
                if (m_FamilyUitzonderingen == null || m_FamilyUitzonderingen.Count <= 0)
                {
                    m_FamilyUitzonderingen = new List<string>();
                    m_FamilyUitzonderingen.Add("Section Head");
                    m_FamilyUitzonderingen.Add("Level Head");
                    m_FamilyUitzonderingen.Add("Section Tail");
                    m_FamilyUitzonderingen.Add("3Dvorm");
                    m_FamilyUitzonderingen.Add("aanZicht");
                    m_FamilyUitzonderingen.Add("horDrsn");
                    m_FamilyUitzonderingen.Add("verDrsn");
                    m_FamilyUitzonderingen.Add("Gat-Binnen");
                    m_FamilyUitzonderingen.Add("Gat-Spouw");
                    m_FamilyUitzonderingen.Add("Gat-Buiten");
                    m_FamilyUitzonderingen.Add("Generic - 300mm");
                    m_FamilyUitzonderingen.Add("Generic - 150mm");
                }
                return m_FamilyUitzonderingen;
            }
        }
        /// <summary>
        /// Matches when the name starts with any listed prefix, ignoring case under the current
        /// culture; null or empty names never match. Example: "section head - filled" matches
        /// "Section Head".
        /// </summary>
        private bool IsFamilyUitzondering(string naam)
        {
            bool retval = false;
            if (!string.IsNullOrEmpty(naam))
            {
                foreach (string uitzondering in FamilyUitzonderingen)
                {
                    if (!string.IsNullOrEmpty(uitzondering))
                    {
                        if (naam.StartsWith(uitzondering, StringComparison.CurrentCultureIgnoreCase))
                        {
                            retval = true;
                            break;
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Entry point of the NLRS conversion for one document. Phase one analyses eleven element
        /// classes and a list of categories and fills the proposal tables. Phase two writes codes
        /// and then names, commits or rolls back, closes the dialog and, unless the run was
        /// stopped, writes the log and shows a summary.
        /// </summary>
        public void ConvertAllFamiliesNLRS(Autodesk.Revit.DB.Document doc)
        {
            // A null argument falls back to the Document property, which is set either through
            // UiApplication or directly.
            if (doc == null)
            {
                doc = Document;
            }

            if (doc == null || doc.IsValidObject == false)
            { return; }

            // Stored before analysis, because the converters and the apply methods branch on
            // IsFamilyDoc.
            m_IsFamilyDoc = doc.IsFamilyDocument;
            // All proposal and result tables are replaced, so nothing from an earlier run on this
            // instance is applied or logged again.
            AangepasteNamen = new Dictionary<string, string>();
            AangepasteNlSfB = new Dictionary<string, string>();
            m_RsltAangepasteNlSfB = new Dictionary<string, string>();
            m_RsltAangepasteNamen = new Dictionary<string, string>();
            m_RsltHoofdlettergebruik = new Dictionary<string, string>();
            m_RsltDuplicaatNamen = new Dictionary<string, string>();
            // The shared name builder is created on first use and switched to the NLRS structure,
            // with the version the code selects, before any name is parsed.
            if (converteer.FamilynameOpbouw == null)
            {
                converteer.FamilynameOpbouw = new converteer.FamilyNameOpbouw();
            }
            converteer.FamilynameOpbouw.Structuur = converteer.StructuurStandaard.NLRS;
            converteer.FamilynameOpbouw.NlrsVersie = Utils.NLRSVersie.NLRS2023;
            int count = 0;
            ToelichtingTekst = string.Empty;

            // Eleven analysis steps follow, one per element class, before the category sweep; each
            // step advances the dialog by one.
            VoortgangTotaal = 11;
            VoortgangIndex = 0;
            StartVoortgangsDialoog();
            // Moves the dialog to step one before the first collector runs.
            VerhoogVoortgangsDialoog("", 0);
            
            ICollection<Element> elements = null;

            // Each block collects one element class, lets its converter add proposals, and adds
            // the number of elements that received one. A stop answer from the dialog skips every
            // later block.
            if (ConversieProcesvoortzetten)
            {
                //loop alle families
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                elements = collector.OfClass(typeof(Family)).ToElements();
                count = count + ConvertFamiliesNLRS(elements);
                VerhoogVoortgangsDialoog("", 0);
            }

            if (ConversieProcesvoortzetten)
            {
                //loop alle walltypes
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                elements = collector.OfClass(typeof(WallType)).ToElements();
                count = count + ConvertWallsNLRS(elements);
                VerhoogVoortgangsDialoog("", 0);
            }

            if (ConversieProcesvoortzetten)
            {
                //loop alle floortypes
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                elements = collector.OfClass(typeof(FloorType)).ToElements();
                count = count + ConvertFloorsNLRS(elements);
                VerhoogVoortgangsDialoog("", 0);
            }

            if (ConversieProcesvoortzetten)
            {
                //loop alle BeamSystems
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                elements = collector.OfClass(typeof(BeamSystemType)).ToElements();
                count = count + ConvertBeamSystemsNLRS(elements);
                VerhoogVoortgangsDialoog("", 0);
            }

            if (ConversieProcesvoortzetten)
            {
                //loop alle RoofTypes
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                elements = collector.OfClass(typeof(RoofType)).ToElements();
                count = count + ConvertRoofsNLRS(elements);
                VerhoogVoortgangsDialoog("", 0);
            }

            if (ConversieProcesvoortzetten)
            {
                //loop alle CeilingTypes
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                elements = collector.OfClass(typeof(CeilingType)).ToElements();
                count = count + ConvertCeilingsNLRS(elements);
                VerhoogVoortgangsDialoog("", 0);
            }

            if (ConversieProcesvoortzetten)
            {
                //loop alle WallSweeps
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                // This block collects sweep instances rather than sweep types, unlike the other
                // class blocks.
                elements = collector.OfClass(typeof(WallSweep)).ToElements();
                count = count + ConvertWallsweepNLRS(elements);
                VerhoogVoortgangsDialoog("", 0);
            }

            if (ConversieProcesvoortzetten)
            {
                //loop alle Guttertypes
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                elements = collector.OfClass(typeof(GutterType)).ToElements();
                count = count + ConvertGuttersNLRS(elements);
                VerhoogVoortgangsDialoog("", 0);
            }

            if (ConversieProcesvoortzetten)
            {
                //loop alle Fasciatypes
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                elements = collector.OfClass(typeof(FasciaType)).ToElements();
                count = count + ConvertFasciaNLRS(elements);
                VerhoogVoortgangsDialoog("", 0);
            }

            if (ConversieProcesvoortzetten)
            {
                //loop alle StairTypes
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                elements = collector.OfClass(typeof(StairsType)).ToElements();
                count = count + ConvertStairsNLRS(elements);
                VerhoogVoortgangsDialoog("", 0);
            }

            if (ConversieProcesvoortzetten)
            {
                //loop alle Railingtypes
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                elements = collector.OfClass(typeof(RailingType)).ToElements();
                count = count + ConvertRailingNLRS(elements);
                VerhoogVoortgangsDialoog("", 0);
            }

            // alle categorieen aflopen
            List<BuiltInCategory> lCats = CategoryList();

            // Categories are swept after the class-based steps, so the filter value 2 can skip
            // elements whose names already received a code proposal there.
            if (ConversieProcesvoortzetten)
            {
                foreach (BuiltInCategory bic in lCats)
                {
                    FilteredElementCollector collector = new FilteredElementCollector(doc);
                    elements = collector.OfCategory(bic).ToElements();
                    // Only code proposals are recorded in this sweep, not name proposals.
                    count = count + ConvertCommonElementNLRS(elements, 2);
                }
            }
            // After analysis the dialog restarts with a total equal to the number of proposals.
            // The apply loops advance it once per handled element.
            VerhoogVoortgangsDialoog("", 0);
            VoortgangTotaal = AangepasteNlSfB.Count + AangepasteNamen.Count;
            VoortgangIndex = 0;
            VerhoogVoortgangsDialoog("", 0);

            //Wijzigen
            count = 0;
            // count now measures applied changes only. The transaction group wraps all changes, so
            // they are assimilated into one undo step or, on an exception, rolled back together.
            TransactionGroup tg = new TransactionGroup(doc); 
            try
            {
                tg.Start("SOLRADEX: NLRS conversie doorvoeren");
                // In a project, one transaction covers every code change and rename. In a family
                // document, ChangeElementNlSfBCodes and ChangeElementNames open and commit a
                // transaction per element instead.
                if (!IsFamilyDoc)
                {
                    DBBTransaction.Create(doc, "SOLRADEX: NL-SfB codes aanpassen");
                    DBBTransaction.Start();
                }
                try
                {
                    if (ConversieProcesvoortzetten)
                    {
                        // Codes are written before names because both apply loops find elements by
                        // their current name, which is what the proposal keys hold; renaming first
                        // would leave the code proposals without a match.
                        count = count + ChangeElementNlSfBCodes(doc, typeof(Family), BuiltInCategory.INVALID);
                        // Type classes are only processed in projects. Family documents get the
                        // Family pass and the category pass.
                        if (!IsFamilyDoc)
                        {
                            count = count + ChangeElementNlSfBCodes(doc, typeof(WallType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNlSfBCodes(doc, typeof(FloorType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNlSfBCodes(doc, typeof(BeamSystemType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNlSfBCodes(doc, typeof(RoofType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNlSfBCodes(doc, typeof(CeilingType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNlSfBCodes(doc, typeof(GutterType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNlSfBCodes(doc, typeof(FasciaType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNlSfBCodes(doc, typeof(StairsType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNlSfBCodes(doc, typeof(RailingType), BuiltInCategory.INVALID);
                        }
                    }
                    if (ConversieProcesvoortzetten)
                    {
                        foreach (BuiltInCategory bic in lCats)
                        {
                            // Category pass: no class filter, one collector per listed category.
                            count = count + ChangeElementNlSfBCodes(doc, null, bic);
                        }
                    }
                }
                catch (System.Exception exc)
                {
                    // An exception here ends the code pass early, but the rename pass below still
                    // runs.
                    string test = exc.Message;
                }
                try
                {
                    if (ConversieProcesvoortzetten)
                    {
                        // Rename pass. Stairs and railing types are not in this list, although
                        // their codes are written above.
                        count = count + ChangeElementNames(doc, typeof(Family), BuiltInCategory.INVALID);
                        if (!IsFamilyDoc)
                        {
                            count = count + ChangeElementNames(doc, typeof(WallType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNames(doc, typeof(FloorType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNames(doc, typeof(BeamSystemType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNames(doc, typeof(RoofType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNames(doc, typeof(CeilingType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNames(doc, typeof(GutterType), BuiltInCategory.INVALID);
                            count = count + ChangeElementNames(doc, typeof(FasciaType), BuiltInCategory.INVALID);
                        }
                    }
                }
                catch (System.Exception exc)
                {
                    string test = exc.Message;
                }

                // The project transaction is committed when the run was not stopped, and rolled
                // back otherwise.
                if (DBBTransaction.HasStarted())
                {
                    if (ConversieProcesvoortzetten)
                    {
                        string typename = "project";
                        if (doc.IsFamilyDocument)
                        {
                            typename = "family";
                        }
                        // Sets the dialog to its end position and disables cancelling before the
                        // commit.
                        VoortgangTotaal = VoortgangIndex;
                        string AantalTekst = "Controle family, element " + VoortgangIndex.ToString() + " van " + VoortgangTotaal.ToString();
                        ToelichtingTekst = "Aanpassingen in " + typename + " doorvoeren...";
                        ConversieProcesvoortzetten = RequestHandler.ZetVoortgang(voortgang, VoortgangTotaal, VoortgangIndex, AantalTekst, ToelichtingTekst);
                        voortgang.CancelEnabled = false;
                        DBBTransaction.Commit();
                    }
                    else
                    {
                        DBBTransaction.RollBack();
                    }
                }
                // The group is assimilated after the inner transaction has been closed, whichever
                // way it closed.
                if (tg != null && tg.HasStarted())
                {
                    tg.Assimilate();
                }
                // The dialog is closed before the log is written and the summary shown.
                SluitVoortgangsDialoog();

                if (ConversieProcesvoortzetten)
                {
                    //Conversielog wegschrijven naar de projectlocatie
                    string logfilename = "NLRS_Conversie_Log.txt";
                    // The log goes next to the project file. Without a path a fixed temp folder is
                    // used; if that folder does not exist, no full log name is formed and nothing
                    // is written.
                    string logfilelocatie = GetFileLocation(doc);
                    string cprojektNr = string.Empty;
                    string cprojektNm = string.Empty;
                    if (doc.ProjectInformation != null)
                    {
                        cprojektNr = doc.ProjectInformation.Number;
                        cprojektNm = doc.ProjectInformation.Name;
                        // The placeholder text of an unset project number is treated as empty.
                        if (cprojektNr == "<projectnummer>") { cprojektNr = string.Empty; }
                        if (!string.IsNullOrEmpty(cprojektNr))
                        {
                            // The number prefixes the log file name after characters that are not
                            // allowed in a file name have been replaced by '_'.
                            cprojektNr = Utils.VerwijderVerbodenKaraktersExtended(cprojektNr, '_');
                            logfilename = cprojektNr + "_" + logfilename;
                        }
                    }
                    if (string.IsNullOrEmpty(logfilelocatie))
                    {
                        logfilelocatie = @"C:\temp\";
                    }
                    string fulllogname = string.Empty;
                    if (!string.IsNullOrEmpty(logfilelocatie) && System.IO.Directory.Exists(logfilelocatie))
                    {
                        fulllogname = System.IO.Path.Combine(logfilelocatie, logfilename);
                    }

                    // A log is written only when something was applied or a rename was skipped as
                    // a duplicate.
                    if (count > 0 || m_RsltDuplicaatNamen.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(logfilelocatie) && System.IO.Directory.Exists(logfilelocatie) && !string.IsNullOrEmpty(fulllogname))
                        {
                            // The first write creates or empties the file. The header and section
                            // lines that follow are written only when that first write succeeds.
                            if (WriteConvertLog(fulllogname, GeefTitelRegelMetStreep("SOLRADEX SellaVel Voor Revit"), true))
                            {
                                WriteConvertLog(fulllogname, GeefTitelRegelMetStreep("www.contentportaal.example"));

                                string RevitNavigatorVersie = "2024.2.0.2";
                                WriteConvertLog(fulllogname, GeefTitelRegelMetStreep("NLRS conversie versie " + RevitNavigatorVersie));
                                string nlrsvers = Utils.NLRSVersienummer();
                                WriteConvertLog(fulllogname, GeefTitelRegelMetStreep("NLRS versie " + nlrsvers));
                                if (!string.IsNullOrEmpty(cprojektNr) || !string.IsNullOrEmpty(cprojektNm))
                                {
                                    WriteConvertLog(fulllogname, " ");
                                    WriteConvertLog(fulllogname, "Project: " + cprojektNr + " - " + cprojektNm);
                                    WriteConvertLog(fulllogname, " ");
                                }
                                // Each section lists one "old --> new" line per entry of its
                                // result table, framed by dash lines from GeefTitelRegelMetStreep.
                                if (m_RsltAangepasteNlSfB.Count > 0)
                                {

                                    WriteConvertLog(fulllogname, " ");
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep(""));
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep("NL-SfB codes verwerkt"));
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep(""));

                                    foreach (string origNlSfB in m_RsltAangepasteNlSfB.Keys)
                                    {
                                        string nwNlSfB;
                                        m_RsltAangepasteNlSfB.TryGetValue(origNlSfB, out nwNlSfB);
                                        string tlgParameterRegel = string.Format("{0} --> {1}", origNlSfB, nwNlSfB);
                                        WriteConvertLog(fulllogname, tlgParameterRegel);
                                    }
                                }
                                if (m_RsltAangepasteNamen.Count > 0)
                                {
                                    WriteConvertLog(fulllogname, " ");
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep(""));
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep("Familynamen aangepast"));
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep(""));

                                    foreach (string origfamilyname in m_RsltAangepasteNamen.Keys)
                                    {
                                        string nwfamilyname;
                                        m_RsltAangepasteNamen.TryGetValue(origfamilyname, out nwfamilyname);
                                        string tlgParameterRegel = string.Format("{0} --> {1}", origfamilyname, nwfamilyname);
                                        WriteConvertLog(fulllogname, tlgParameterRegel);
                                    }
                                }
                                if (m_RsltHoofdlettergebruik.Count > 0)
                                {
                                    WriteConvertLog(fulllogname, " ");
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep(""));
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep("Familynamen hoofdlettergebruik aangepast"));
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep(""));

                                    foreach (string origfamilyname in m_RsltHoofdlettergebruik.Keys)
                                    {
                                        string nwfamilyname;
                                        m_RsltHoofdlettergebruik.TryGetValue(origfamilyname, out nwfamilyname);
                                        string tlgParameterRegel = string.Format("{0} --> {1}", origfamilyname, nwfamilyname);
                                        WriteConvertLog(fulllogname, tlgParameterRegel);
                                    }
                                }
                                if (m_RsltDuplicaatNamen.Count > 0)
                                {
                                    WriteConvertLog(fulllogname, " ");
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep(""));
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep("Familynamen niet aangepast door duplicaat"));
                                    WriteConvertLog(fulllogname, GeefTitelRegelMetStreep(""));

                                    foreach (string origfamilyname in m_RsltDuplicaatNamen.Keys)
                                    {
                                        string nwfamilyname;
                                        m_RsltDuplicaatNamen.TryGetValue(origfamilyname, out nwfamilyname);
                                        string tlgParameterRegel = string.Format("{0} --> {1}", origfamilyname, nwfamilyname);
                                        WriteConvertLog(fulllogname, tlgParameterRegel);
                                    }
                                }
                            }
                        }
                    }


                    // The summary counts applied codes, renames and case-only renames; duplicates
                    // are left out. Example: 3 + 2 + 1 gives "Totaal 6 aanpassingen gedaan ...",
                    // exactly 1 uses the singular text, and 0 uses the "geen" sentence.
                    count = m_RsltAangepasteNlSfB.Count + m_RsltAangepasteNamen.Count + m_RsltHoofdlettergebruik.Count;
                    string melding = " aanpassingen gedaan voor conversie naar NLRS structuur";
                    if (count == 1)
                    {
                        melding = " aanpassing gedaan voor conversie naar NLRS structuur";
                    }
                    if (count <= 0)
                    {
                        melding = "Er zijn geen aanpassing gedaan voor conversie naar NLRS structuur";
                    }
                    if (count > 0)
                    {
                        melding = "Totaal " + count.ToString() + melding;
                    }
                    // The link to the log is only added when the file really exists and at least
                    // one change was counted.
                    if (count > 0 && !string.IsNullOrEmpty(fulllogname) && File.Exists(fulllogname))
                    {
                        string hyperlinktext = ZenneZo.Utils.GetHyperlinkText(fulllogname, fulllogname);
                        melding = melding + "\n";
                        melding = melding + "\n" + "Aanvullende informatie in bestand:";
                        melding = melding + "\n" + hyperlinktext;
                    }

                    TaskDialog msgBox = new TaskDialog("Conversie naar NLRS");
                    msgBox.MainInstruction = "Conversie gereed";
                    msgBox.MainContent = melding;
                    msgBox.CommonButtons = TaskDialogCommonButtons.Ok;
                    msgBox.DefaultButton = TaskDialogResult.Ok;
                    msgBox.Show();
                }
            }
            catch (System.Exception exc)
            {
                // Any exception in the apply phase rolls back the open transaction and the group,
                // closes the dialog if it is still open, and reports the exception message.
                string Test = exc.Message;
                if (DBBTransaction.HasStarted())
                {
                    DBBTransaction.RollBack();
                }
                if (tg != null && tg.HasStarted())
                {
                    tg.RollBack();
                }
                if (voortgang != null && !voortgang.IsDisposed)
                {
                    SluitVoortgangsDialoog();
                }
                TaskDialog.Show("Conversie naar NLRS", "De conversie naar NLRS is niet gelukt.\n" + Test);
            }
        }
        /// <summary>
        /// Centres a title inside the dash line. The title is padded with one space on each side
        /// and placed at half the line length minus half its padded length, with dashes filling
        /// both sides, so the result keeps the dash line's length. An empty title returns the plain
        /// dash line; a title at least as long as the line is returned unpadded.
        /// </summary>
        private string GeefTitelRegelMetStreep(string titel)
        {
            string streepJes = "-------------------------------------------------";
            string result = string.Empty;
            if (!string.IsNullOrEmpty(titel))
            {
                if (titel.Length < streepJes.Length)
                {
                    titel = " " + titel + " ";
                    // Integer division happens before the cast, so odd lengths round down.
                    // Example: a padded title of 13 characters counts as 6.
                    int lengtestreep = (Convert.ToInt32((double)(streepJes.Length / 2)));
                    int lengtetitel = (Convert.ToInt32((double)(titel.Length / 2)));
                    int locatietitel = lengtestreep - lengtetitel;
                    result = streepJes.Remove(locatietitel) + titel + streepJes.Remove(0, locatietitel + titel.Length);
                }
                else
                {
                    result = titel;
                }
            }
            else
            {
                result = streepJes;
            }
            return result;
        }
        /// <summary>
        /// Returns the folder of the project path with a trailing backslash. An invalid document or
        /// an empty path gives an empty string.
        /// </summary>
        private string GetFileLocation(Autodesk.Revit.DB.Document doc)
        {
            if (doc == null || doc.IsValidObject == false)
            { return string.Empty; }

            string projectPath = ProjectUtils.GeefProjectPad(doc);
            string locatie = string.Empty;
            if (!string.IsNullOrEmpty(projectPath))
            {
                locatie = System.IO.Path.GetDirectoryName(projectPath) + "\\";
            }
            return locatie;
        }
        /// <summary>
        /// Appends one line by reading every existing line, adding the new one and writing all of
        /// them back. With NewAanmaken, or when the file is missing, it first writes an empty file.
        /// Returns false for an empty file name or text, and on any IO exception.
        /// </summary>
        public bool WriteConvertLog(string logfilename, string onderdeel, bool NewAanmaken = false)
        {
            bool succes = false;
            if (string.IsNullOrEmpty(logfilename) || string.IsNullOrEmpty(onderdeel)) { return succes; }

            try
            {
                if (!File.Exists(logfilename))
                {
                    NewAanmaken = true;
                }
                if (NewAanmaken)
                {
                    System.IO.File.WriteAllText(logfilename, string.Empty);
                }
                // Success means the file exists after the optional create step; the line is
                // appended only then.
                succes = File.Exists(logfilename);
                if (succes)
                {
                    string[] readText = System.IO.File.ReadAllLines(logfilename);
                    if (readText != null && !string.IsNullOrEmpty(onderdeel))
                    {
                        Array.Resize(ref readText, readText.Length + 1);
                        readText[readText.Length - 1] = onderdeel;
                        System.IO.File.WriteAllLines(logfilename, readText);
                    }
                }
            }
            catch
            {
                succes = false;
            }

            return succes;
        }

        /// <summary>
        /// Categories visited by the category sweep in both phases. Some entries are given as raw
        /// category values.
        /// </summary>
        private List<BuiltInCategory> CategoryList()
        {
            List<BuiltInCategory> lcats = new List<BuiltInCategory>()
            {
                BuiltInCategory.OST_Furniture
                , (BuiltInCategory)(-2001100)
                , BuiltInCategory.OST_Ramps
                , (BuiltInCategory)(-2003303)
                , BuiltInCategory.OST_Stairs
                , (BuiltInCategory)(-2000920)
                , (BuiltInCategory)(-2000123)
                , (BuiltInCategory)(-2000952)
                , (BuiltInCategory)(-2000919)
                , BuiltInCategory.OST_StructuralFoundation
            };
            return lcats;
        }
        /// <summary>
        /// Normalises known fragments in a name before it is parsed. A "_PR_WPB_" or "_TAG_SDS_"
        /// part right after the two-character code (index 7, as in "NLRS_31_PR_WPB_...") is
        /// rewritten. Then only the first matching group of replacements applies; each turns
        /// underscores between listed parameter names into spaces, so they stay one description
        /// part.
        /// </summary>
        private void VerwerkUitzonderingen(ref string naam, string famcategory)
        {
            if (!string.IsNullOrEmpty(naam))
            {
                if (naam.IndexOf("_PR_WPB_") == 7)
                {
                    naam = naam.Replace("_PR_WPB_", "_PR_");
                }
                else if (naam.IndexOf("_TAG_SDS_") == 7)
                {
                    naam = naam.Replace("_TAG_SDS_", "_TAG-SPDS_");
                }

                if (naam.Contains("_TypeMark"))
                {
                    // Longer fragments are replaced before their shorter prefixes. In the reverse
                    // order, "_TypeMark_Description" would consume the start of
                    // "_TypeMark_Description_TypeComment" and leave "_TypeComment" split off by an
                    // underscore.
                    naam = naam.Replace("_TypeMark_Description_TypeComment", "_TypeMark Description TypeComment");
                    naam = naam.Replace("_TypeMark_Description", "_TypeMark Description");
                    naam = naam.Replace("_TypeMark_Mark_GrossFloorArea_GrossSurfaceArea_GrossVolume", "_TypeMark Mark GrossFloorArea GrossSurfaceArea GrossVolume");
                    naam = naam.Replace("_TypeMark_TypeComment", "_TypeMark TypeComment");
                    return;
                }

                else if (naam.Contains("_TypeComments"))
                {
                    naam = naam.Replace("_Description_TypeComments_overspanningsrichting", "_Description TypeComments overspanningsrichting");
                    naam = naam.Replace("_Description_TypeComments", "_Description TypeComments");
                    return;
                }

                else if (naam.Contains("_Number"))
                {
                    naam = naam.Replace("_Number_Name_Area_Volume", "_Number Name Area Volume");
                    naam = naam.Replace("_Number_Name", "_Number Name");
                    return;
                }
                else if (naam.Contains("_Nummer"))
                {
                    // The same longest-first order applies here: "_Nummer_Naam_Opp_Volume" must go
                    // before "_Nummer_Naam_Opp".
                    naam = naam.Replace("_Nummer_Naam_Opp_Volume", "_Nummer Naam Opp Volume");
                    naam = naam.Replace("_Nummer_Naam_Opp", "_Nummer Naam Opp");
                    naam = naam.Replace("_Number_Name", "_Number Name");
                    return;
                }
                else if (naam.ToLower().EndsWith("_gen_bcb") && naam.StartsWith("NLRS_"))
                {
                    // Handles only window and door names that end in the gen suffix and start with
                    // upper-case "NLRS_". The 3D tail is searched in three spellings and joined
                    // with a hyphen instead of its first underscore, but only when it starts past
                    // index 11. Example: a tail found at index 15 is rewritten; one at index 9 is
                    // not.
                    if (famcategory == "Windows" || famcategory == "Doors")
                    {
                        string verander = "_3D_gen_BCB";
                        int venstertag = naam.IndexOf(verander);
                        if (venstertag < 0)
                        {
                            verander = "_3D_gen_bcb";
                            venstertag = naam.IndexOf(verander);
                        }
                        if (venstertag < 0)
                        {
                            verander = "_3d_gen_bcb";
                            venstertag = naam.IndexOf(verander);
                        }
                        if (venstertag > 11)
                        {
                            naam = naam.Replace(verander, "-3D_gen_bcb");
                        }
                    }
                }
                else
                {
                    // Names that match none of the groups above get these general replacements,
                    // each applied only where its fragment occurs.
                    naam = naam.Replace("_FloorArea_FloorVolume_ExteriorSurfaceArea", "_FloorArea FloorVolume ExteriorSurfaceArea");
                    naam = naam.Replace("_MassType_Mark_Usage", "_MassType Mark Usage");
                    naam = naam.Replace("_BeamType_Spacing", "_BeamType Spacing");
                    naam = naam.Replace("_Quantity_Comments_BarDiameter", "_Quantity Comments BarDiameter");
                    naam = naam.Replace("_Name_Description_Manufacturer", "_Name Description Manufacturer");
                    naam = naam.Replace("_Description_Comments", "_Description Comments");
                    naam = naam.Replace("_Number Name_Area_Perimeter", "_Number Name Area Perimeter");
                    naam = naam.Replace("_Name_Area", "_Name Area");
                    naam = naam.Replace("_ActualNumberOfRisers_MaxRiserHeight_MinThreadDepth", "_ActualNumberOfRisers MaxRiserHeight MinThreadDepth");
                    naam = naam.Replace("_TypeName_leader", "_TypeName leader");
                }
            }
        }
        /// <summary>
        /// Analyses loadable families and returns how many received a name or code proposal. A
        /// non-empty filterFamilyName limits the run to families whose names contain it as a
        /// substring.
        /// </summary>
        public int ConvertFamiliesNLRS(ICollection<Element> collection, string filterFamilyName = "")
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }

            int count = 0;

            Family family = null;
            foreach (Element element in collection)
            {
                family = element as Family;
                if (family == null || family.IsValidObject == false)
                { continue; }

                string name = family.Name;
                if (string.IsNullOrEmpty(name))
                { continue; }
                if (!string.IsNullOrEmpty(filterFamilyName) && name.Contains(filterFamilyName) == false)
                { continue; }

                try
                {
                    // NLRS detection here ignores case, whereas the gen-suffix rule in
                    // VerwerkUitzonderingen still requires upper-case "NLRS_".
                    bool isNLRSfam = name.ToUpper().StartsWith("NLRS_");
                    string famcat = family.FamilyCategory.Name;
                    // Opening families use their parent category's name for the category mapping.
                    if (famcat.Equals("IfcOpeningElements")) famcat = family.FamilyCategory.Parent.Name;

                    // Excepted names are skipped only inside family documents.
                    if (IsFamilyDoc)
                    {
                        if (IsFamilyUitzondering(name))
                        {
                            continue;
                        }
                    }
                    string hostcat = string.Empty;
                    if (isNLRSfam)
                    {
                        VerwerkUitzonderingen(ref name, famcat);
                        // For tag families, the host category comes from the category mapping,
                        // with a "TAG-" or "TAG_" prefix removed. Without a mapping, it is cut
                        // from the name between the tag marker and the next underscore. Example:
                        // "NLRS_00_TAG-MC_label_gen" yields "MC".
                        if (name.ToUpper().Contains("_TAG-") || name.ToUpper().Contains("_TAG_"))
                        {
                            hostcat = CategorieMappingProvider.GeefTagHostingNLRS(famcat);
                            if (!string.IsNullOrEmpty(hostcat))
                            {
                                if (hostcat.StartsWith("TAG-") || hostcat.StartsWith("TAG_"))
                                {
                                    hostcat = hostcat.Remove(0, 4);
                                }
                            }
                            if (string.IsNullOrEmpty(hostcat))
                            {
                                int tagpos = name.ToUpper().IndexOf("_TAG-");
                                if (tagpos < 0) { tagpos = name.ToUpper().IndexOf("_TAG_"); }
                                if (tagpos >= 0)
                                {
                                    hostcat = name.Remove(0, tagpos + 5);
                                }
                                hostcat = hostcat.Remove(hostcat.IndexOf("_"));
                            }

                        }
                    }

                    //Naam verwerken in object
                    InitFamilyNaamOpbouw(name);
                    //op basis van tag de 'host' op CAT zetten
                    bool hostplacementgewijzigd = false;
                    // The normalised name has just been parsed into the shared builder, and every
                    // later step for this family adjusts that builder. Only names parsed as tags
                    // take the host code: "MC" selects the multi-category placement and anything
                    // else the category-tag placement. The flag stops the record's placement from
                    // overriding this later.
                    if (!string.IsNullOrEmpty(hostcat) && converteer.FamilynameOpbouw.CategoryCode == "_TAG")
                    {
                        //Van tag = TAG-MC naar MC
                        converteer.FamilynameOpbouw.HostedWijzeCode = hostcat;
                        converteer.FamilynameOpbouw.HostedWijze = (hostcat == "MC") ? DhRvTemplateFunctionData.HostedPlaatsingsWijze.MulticategorieTag : DhRvTemplateFunctionData.HostedPlaatsingsWijze.CategorieTag;

                        // The hyphenated tag marker is normalised in the local name.
                        if (isNLRSfam && name.ToUpper().Contains("_TAG-"))
                        {
                            name = name.Replace("_TAG-", "_TAG_");
                        }
                        hostplacementgewijzigd = true;
                    }
                    string OrgAssemblyCode = string.Empty;
                    string AssemblyCode = string.Empty;
                    string Manufacturer = string.Empty;
                    string OrgManufacturer = string.Empty;
                    bool NaamGewijzigd = false;

                    try
                    {
                        // Assigning Family runs the FamilyRecord setter, which derives placement
                        // from hosting parameters and name markers. That setter reads the shared
                        // builder's category, which has just been set for this family.
                        FamilyRecord fr = new FamilyRecord();
                        fr.Family = family;
                        string caption = string.Empty;
                        // Returns true only when the manufacturer was read from a family type;
                        // that alone marks the name as changed.
                        NaamGewijzigd = FabrikantVerwerken(family, out Manufacturer, out OrgManufacturer);
                        if (string.IsNullOrEmpty(Manufacturer))
                        {
                            //Dubbele _ erin -> voorlaatste deel is fabrikantnaam
                            if (isNLRSfam)
                            {
                                // Example: "NLRS_31_DR_Deur_Fab_xyz" splits into six parts and the
                                // third is not "TAG", so caption becomes "Fab".
                                string[] nlrsOpbouw = name.Split('_');
                                if (nlrsOpbouw != null && nlrsOpbouw.Count() >= 6)
                                {
                                    if (nlrsOpbouw[2] != "TAG")
                                    {
                                        caption = nlrsOpbouw[nlrsOpbouw.Count() - 2];
                                    }
                                }
                            }
                        }

                        if (string.IsNullOrEmpty(Manufacturer))
                        {
                            // Profile families without a manufacturer keep it empty; every other
                            // family falls back to "gen".
                            if (famcat != "Profiles")
                            {
                                Manufacturer = "gen";
                            }
                        }

                        if (!string.IsNullOrEmpty(Manufacturer))
                        {
                            // A separate builder, holding the record's copy of the original name,
                            // checks whether the name already contains a shortened form of the
                            // manufacturer. If it does, that shorter form replaces the full
                            // manufacturer.
                            converteer.FamilyNameOpbouw fnopbouw = new converteer.FamilyNameOpbouw();
                            fnopbouw.FamilyName = fr.Familynameopbouw.FamilyName;
                            string mfr = Manufacturer;
                            if (FabrikantNaamIsVerkortOpgenomen(ref mfr, fnopbouw))
                            {
                                Manufacturer = mfr;
                            }
                        }

                        string categorie;
                        // When the mapping fails, the code (empty or "FOUT") is still handed back,
                        // and the checks below compare against it.
                        if (CategorieVerwerken(famcat, out categorie))
                        {
                            NaamGewijzigd = true;
                        }
                        // Profile codes and the "GA" and "TB" codes override the placement derived
                        // from hosting.
                        if (categorie == "PR")
                        {
                            fr.PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Profiel;
                        }
                        if (categorie == "GA" || categorie == "TB")
                        {
                            fr.PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.PlatteWandPlaatsing;
                        }
                        string catcode2 = categorie;
                        if (!string.IsNullOrEmpty(catcode2))
                        {
                            // For tag category codes, a name holding the underscore form (for
                            // example "TAG_MC") is reparsed with the hyphen form. Manufacturer and
                            // category code are then restored on the fresh parse.
                            if (catcode2.StartsWith("TAG-"))
                            {
                                string nltaghostplacement = catcode2.Replace("-", "_");
                                if (name.Contains(nltaghostplacement))
                                {
                                    string newname = name.Replace(nltaghostplacement, categorie);
                                    InitFamilyNaamOpbouw(newname);
                                    converteer.FamilynameOpbouw.Fabrikant = Manufacturer;
                                    converteer.FamilynameOpbouw.CategoryCode = catcode2;
                                }
                            }
                        }
                        // "01" is passed as the default, so NlSfbVerwerken falls back to the
                        // category's code rather than a fixed one.
                        if (NlSfbVerwerken(family, categorie, out AssemblyCode, out OrgAssemblyCode, "01"))
                        {
                            NaamGewijzigd = true;
                        }


                        if (!hostplacementgewijzigd)
                        {
                            // A placement from the record that differs from the parsed one marks
                            // the name as changed.
                            if (fr != null && converteer.FamilynameOpbouw.HostedWijze != fr.PlaatsingsWijze)
                            {
                                converteer.FamilynameOpbouw.HostedWijze = fr.PlaatsingsWijze;
                                NaamGewijzigd = true;
                            }
                        }

                        if (NaamGewijzigd)
                        {
                            // The name is rebuilt only when category, manufacturer, code or
                            // placement changed.
                            HerbouwFamilyNaamOpbouw(name, caption, Manufacturer, categorie, AssemblyCode);
                        }
                    }

                    catch (System.Exception exc)
                    {
                        // An exception while building still lets the audit below record whatever
                        // the builder holds at that point.
                        string test = exc.Message;
                    }

                    //Audit Logging
                    int fcount = 0;
                    int countnlsfb = 0;
                    // Proposals are keyed by the family's current name. A name proposal is made
                    // only when the rebuilt name differs from that name.
                    NLRSNaamConversieAfhandeling(family.Name, ref fcount);
                    // A code proposal is made only when the derived code differs from the one
                    // read.
                    if (AssemblyCode != OrgAssemblyCode)
                    {
                        NLRSNlSfBConversieAfhandeling(family.Name, AssemblyCode, ref countnlsfb);
                    }

                    // A family counts once, even when it received both proposals.
                    if (fcount > 0 || countnlsfb > 0)
                    {
                        count++;
                    }
                }
                catch (System.Exception exc)
                {
                    string test = exc.Message;
                }

            }
            return count;
        }
        /// <summary>
        /// Vraagt alleen het geconverteerde nieuwe NLRS familynaam op, aan de hand van ingevoerde familynaam
        /// </summary>
        /// <param name="doc">project document</param>
        /// <param name="naam">ingevoerde familynaam</param>
        /// <returns>geconverteerde naam, leeg als het niet mogelijk is</returns>
        public static string GeefVoorstelFamilyNaam(Autodesk.Revit.DB.Document doc, string naam)
        { 
            // Uses a throwaway instance without a progress dialog. A result is returned only when
            // exactly one analysed family received a proposal, exactly one name proposal exists,
            // and its key equals naam exactly. Example: a short naam contained in several family
            // names usually yields more than one proposal, and then an empty string.
            string retval = string.Empty;
            if(doc != null && doc.IsValidObject)
            {
                FamilyCommon fc = new FamilyCommon();
                FilteredElementCollector dfamilies = new FilteredElementCollector(doc);
                var families = dfamilies.OfClass(typeof(Family)).ToElements();
                // Document must be set, because the analysis reads family types through it.
                fc.Document = doc;
                string nwnaam;
                if(fc.ConvertFamiliesNLRS(families, naam) == 1)
                {
                    if(fc.AangepasteNamen != null)
                    {
                        if(fc.AangepasteNamen.Count == 1)
                        {
                            if(fc.AangepasteNamen.TryGetValue(naam, out nwnaam))
                            {
                                retval = nwnaam;
                            }
                        }
                    }
                }
            }
            return retval;
        }
        /// <summary>
        /// When the name carries a manufacturer (the caption) that differs from the parameter
        /// manufacturer and from the description, the name is built twice: first with the caption,
        /// then with the parameter manufacturer. Otherwise it is built once, with the parameter
        /// manufacturer.
        /// </summary>
        private void HerbouwFamilyNaamOpbouw(string name, string FabrikantInNaam, string Fabrikant, string CategoryCode, string AssemblyCode)
        {
            bool fabrikantinnaam = false;
            if (!string.IsNullOrEmpty(FabrikantInNaam))
            {
                fabrikantinnaam = !Fabrikant.Equals(FabrikantInNaam, StringComparison.CurrentCultureIgnoreCase);
                if (fabrikantinnaam)
                {
                    //indien de fabrikantinnaam ook in de omschrijving voorkomt niet apart verwerken
                    fabrikantinnaam = !converteer.FamilynameOpbouw.Omschrijving.Equals(FabrikantInNaam, StringComparison.InvariantCultureIgnoreCase);
                }
            }
            if (fabrikantinnaam)
            {
                //eerst fabrikantnaam verwerken, zodat de omschrijving daarna wordt geplaatst
                NLRSNaamverwerken(name, CategoryCode, AssemblyCode, FabrikantInNaam);
            }
            else
            {
                NLRSNaamverwerken(name, CategoryCode, AssemblyCode, Fabrikant);
            }
            if (fabrikantinnaam)
            {
                NLRSNaamverwerken(name, CategoryCode, AssemblyCode, Fabrikant);
            }
        }
        /// <summary>
        /// Clears the shared builder and assigns the name with Analyseer switched on around the
        /// assignment and off again afterwards. NLRSNaamverwerken uses the same toggle to read a
        /// freshly derived distributor.
        /// </summary>
        private void InitFamilyNaamOpbouw(string naam)
        {
            converteer.FamilynameOpbouw.Clear();
            converteer.FamilynameOpbouw.Analyseer = true;
            converteer.FamilynameOpbouw.FamilyName = naam;
            converteer.FamilynameOpbouw.Analyseer = false;
        }
        /// <summary>
        /// Maps the category name to its NLRS abbreviation. An empty result or "FOUT" leaves the
        /// builder untouched and returns false, but the out value is handed back either way.
        /// </summary>
        private bool CategorieVerwerken(string famCat, out string CategoryCode)
        {
            bool categorieverwerkt = false;
            CategoryCode = CategorieMappingProvider.GeefCategorieNLRSAfkorting(famCat);

            if (!string.IsNullOrEmpty(CategoryCode) && CategoryCode != "FOUT")
            {
                converteer.FamilynameOpbouw.FamilyCategory = CategoryCode;
                categorieverwerkt = true;
            }

            return categorieverwerkt;
        }

        /// <summary>
        /// Reads the manufacturer from the element, and for a family without one, from its first
        /// type; returns true only in that type case. A value with a leading quote loses all its
        /// quotes, and a value containing a specific standards-library marker becomes "gen".
        /// </summary>
        private bool FabrikantVerwerken(Element element, out string Manufacturer, out string OrgManufacturer)
        {
            bool fabrikantverwerkt = false;
            Family family = element as Family;
            OrgManufacturer = string.Empty;
            Autodesk.Revit.DB.Parameter par = element.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
            if (par != null && par.HasValue)
            {
                OrgManufacturer = par.AsString();
            }
            if (string.IsNullOrEmpty(OrgManufacturer) && family != null)
            {
                ElementId familyId = element.GetTypeId();
                // When the element's type id value is negative, the family's first symbol id is
                // used instead.
                if (familyId == null || ZenneZo.Utils.GetIdValue(familyId) < 0)
                {
                    familyId = family.GetFamilySymbolIds().FirstOrDefault();
                }
                if (familyId != null)
                {
                    int familyIdInt = ZenneZo.Utils.GetIdValue(familyId);
                    if (familyIdInt > 0)
                    {
                        // get family type
                        ElementType fType = Document.GetElement(familyId) as ElementType;

                        //controle op parameter
                        if (fType != null && fType.IsValidObject)
                        {
                            par = fType.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                            if (par != null && par.HasValue)
                            {
                                OrgManufacturer = par.AsString();
                                if (OrgManufacturer.StartsWith("\""))
                                {
                                    OrgManufacturer = OrgManufacturer.Replace("\"", "");
                                }
                                fabrikantverwerkt = true;
                            }
                        }
                    }
                }
            }

            if (OrgManufacturer.ToLower().Contains("revit standards foundation"))
            {
                Manufacturer = "gen";
            }
            else
            {
                Manufacturer = OrgManufacturer;
            }
            return fabrikantverwerkt;
        }
        /// <summary>
        /// Checks whether the manufacturer appears in the name in shortened form. When the builder
        /// reports the default "_gen", each underscore part of the description is tried as a prefix
        /// of the manufacturer. Example: manufacturer "Fabrikant Holding" with description
        /// "Deur_Fabrikant" becomes "Fabrikant", and the method returns true.
        /// </summary>
        private bool FabrikantNaamIsVerkortOpgenomen(ref string Fabrikant, converteer.FamilyNameOpbouw fnopbouw)
        {
            bool fabrikantisverkort = false;
            if (!string.IsNullOrEmpty(Fabrikant))
            {
                fnopbouw.Analyseer = true;
                fnopbouw.HerbouwFamilyName(false, true);
                //fabrikant is vaak gen tijdens analyse
                string nergens = fnopbouw.Fabrikant;
                string helenaam = fnopbouw.Omschrijving;
                if (nergens == "_gen" && !string.IsNullOrEmpty(helenaam) && helenaam.Contains("_"))
                {
                    string[] onderdelen = helenaam.Split('_');
                    if (onderdelen.Count() > 1)
                    {
                        foreach (string onderdeel in onderdelen)
                        {
                            // Empty parts are skipped, because every string starts with an empty
                            // string and would match.
                            if (string.IsNullOrEmpty(onderdeel)) { continue; }
                            if (Fabrikant.StartsWith(onderdeel, StringComparison.CurrentCultureIgnoreCase))
                            {
                                nergens = onderdeel;
                                break;
                            }
                        }
                    }
                }

                // A found part, or a non-default builder manufacturer, replaces the given
                // manufacturer only when it is a prefix of it.
                if (!string.IsNullOrEmpty(nergens))
                {
                    if (Fabrikant.StartsWith(nergens, StringComparison.CurrentCultureIgnoreCase))
                    {
                        Fabrikant = nergens;
                        fabrikantisverkort = true;
                    }
                }
            }

            return fabrikantisverkort;
        }
        /// <summary>
        /// Derives the assembly code for an element and sets the two-character NL-SfB code on the
        /// shared builder; returns whether either changed. AssemblyCode receives the code to write
        /// and OrgAssemblyCode the code read ("diverse" when family types disagree). Callers
        /// compare the two to decide on a proposal.
        /// </summary>
        private bool NlSfbVerwerken(Element element, string CategoryCode, out string AssemblyCode, out string OrgAssemblyCode, string defaultNlSfb)
        {
            bool succes = false;
            Family family = element as Family;
            AssemblyCode = string.Empty;
            OrgAssemblyCode = string.Empty;

            if (element == null) { return succes; }

            string nlSfbFamily = string.Empty;

            if (family != null && family.FamilyCategory != null)
            {
                // Annotation, view title, profile and tag families get no code: both outputs stay
                // empty and the result is false.
                if (family.FamilyCategory.Name == "Annotations" || family.FamilyCategory.Name == "View Titles" || family.FamilyCategory.Name == "Profiles" || family.FamilyCategory.Name.Contains("Tags"))
                {
                    AssemblyCode = OrgAssemblyCode;
                    return succes;
                }
            }

            FamilyInstance instance = null;
            FamilySymbol symbol = null;
            //Type aflezen
            Parameter par = element.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
            if (par != null && par.HasValue)
            {
                OrgAssemblyCode = par.AsString();
            }
            // For a family instance without its own code, the family is resolved through its
            // symbol, so the type scan below can run.
            if (string.IsNullOrEmpty(OrgAssemblyCode) && family == null)
            {
                instance = element as FamilyInstance;
                if (instance != null && instance.IsValidObject)
                {
                    symbol = instance.Symbol;
                    if (symbol != null && symbol.IsValidObject)
                    {
                        family = symbol.Family;
                    }
                }
            }

            bool RareCodesVerwerkt = false;
            List<string> RealCodes = new List<string>();
            ElementType fType = null;
            if (string.IsNullOrEmpty(OrgAssemblyCode) && family != null)
            {
                ElementId familyId = element.GetTypeId();
                // When no type id is available, every symbol of the family is scanned. The longest
                // code is kept, RareCodesVerwerkt turns true when a symbol differs from the code
                // held so far, and the scan stops once codes differ and the current code has five
                // or more characters. Example: "31" then "31.12" keeps 31.12 and stops; the family
                // is later reported as "diverse".
                if (familyId == null || ZenneZo.Utils.GetIdValue(familyId) < 0)
                {
                    familyId = family.GetFamilySymbolIds().FirstOrDefault();
                    foreach (ElementId fTypeId in family.GetFamilySymbolIds())
                    {
                        if (fTypeId != null)
                        {
                            int fTypeInt = ZenneZo.Utils.GetIdValue(fTypeId);
                            if (fTypeInt > 0)
                            {
                                // get family type
                                fType = Document.GetElement(fTypeId) as ElementType;

                                //controle op parameter 
                                if (fType != null && fType.IsValidObject)
                                {
                                    par = fType.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
                                    if (par != null && par.HasValue)//codes ophalen uit type
                                    {
                                        string code = par.AsString();
                                        RealCodes.Add(code);
                                        if (string.IsNullOrEmpty(OrgAssemblyCode))
                                        {
                                            OrgAssemblyCode = code;
                                        }
                                        else
                                        {
                                            RareCodesVerwerkt = (OrgAssemblyCode != code);
                                        }

                                        if (!string.IsNullOrEmpty(code))
                                        {
                                            if (code.Length > OrgAssemblyCode.Length)
                                            {
                                                OrgAssemblyCode = code;
                                            }
                                        }
                                        if (RareCodesVerwerkt)
                                        {
                                            if (!string.IsNullOrEmpty(OrgAssemblyCode))
                                            {
                                                if (code.Length >= 5)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Fallback when the scan found nothing: the code of the first type.
                if (string.IsNullOrEmpty(OrgAssemblyCode) && (familyId != null && ZenneZo.Utils.GetIdValue(familyId) > 0))
                {
                    // get family type
                    fType = Document.GetElement(familyId) as ElementType;
                    //controle op parameter
                    if (fType != null && fType.IsValidObject)
                    {
                        par = fType.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
                        if (par != null && par.HasValue)
                        {
                            OrgAssemblyCode = par.AsString();
                        }
                    }
                }
            }
            AssemblyCode = OrgAssemblyCode;

            if (string.IsNullOrEmpty(AssemblyCode) && family != null)
            {
                // Doors and windows without a code get "3" plus "2" when FUNCTION_PARAM is 0, and
                // "3" plus "1" otherwise. The parameter is looked up on the family, then its type,
                // then the symbol, and finally through an "IsExternal" parameter. Example:
                // FUNCTION_PARAM 1 gives "31".
                if (family.FamilyCategory.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)) || family.FamilyCategory.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)))
                {
                    string NlSfbRampjampHack = "3";
                    par = family.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                    if (par == null && fType != null)
                    {
                        par = fType.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                    }
                    if (par == null && symbol != null)
                    {
                        par = symbol.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                    }
                    if (par != null)
                    {
                        if (par.AsInteger() == 0)
                        {
                            AssemblyCode = NlSfbRampjampHack + 2.ToString();
                        }
                        else
                        {
                            AssemblyCode = NlSfbRampjampHack + 1.ToString();
                        }
                    }
                    else
                    {
                        par = family.LookupParameter("IsExternal");
                        if (par != null)
                        {
                            if (par.AsInteger() == 0)
                            {
                                AssemblyCode = NlSfbRampjampHack + 2.ToString();
                            }
                            else
                            {
                                AssemblyCode = NlSfbRampjampHack + 1.ToString();
                            }
                        }
                    }
                }
            }
            string nlSfbTekst = string.Empty;
            if (string.IsNullOrEmpty(AssemblyCode))
            {
                // Last source: a code taken from the element by the builder helper, accepted only
                // when it is longer than one character.
                string nlSfbTemp = converteer.FamilyNameOpbouw.NLSfBFromElement(element);
                if (!string.IsNullOrEmpty(nlSfbTemp) && nlSfbTemp.Length > 1)
                {
                    AssemblyCode = nlSfbTemp;
                    nlSfbFamily = AssemblyCode;
                    nlSfbTekst = nlSfbFamily;
                }
            }

            // The mapping normalises the code (default "00.10"), and its first two characters form
            // nlSfbFamily. Example: "31.12" gives nlSfbFamily "31".
            AssemblyCode = AssemblyCodeMapping.GeefAssemblyCode(AssemblyCode, false, "00.10");
            nlSfbFamily = AssemblyCode;
            if (!string.IsNullOrEmpty(nlSfbFamily))
            {
                if (nlSfbFamily.Length > 2)
                {
                    nlSfbFamily = nlSfbFamily.Remove((2), AssemblyCode.Length - 2);
                }
            }
            if (string.IsNullOrEmpty(nlSfbTekst))
            {
                nlSfbTekst = converteer.FamilynameOpbouw.NlSfbCode;
            }
            if (string.IsNullOrEmpty(nlSfbTekst))
            {
                nlSfbTekst = nlSfbFamily;
            }
            // nlSfbTekst is the code found through the element, else the builder's current code,
            // else nlSfbFamily, with underscores removed.
            nlSfbTekst = nlSfbTekst.Replace("_", "").Trim();

            int testmy_code = 0;
            // A non-numeric text code is replaced by nlSfbFamily; a numeric one is replaced only
            // when nlSfbFamily parses too. Example: "31" with nlSfbFamily "31" sets "31" and
            // leaves testmy_code at 31, which skips the fallback below.
            if (!string.IsNullOrEmpty(nlSfbFamily) && nlSfbFamily.Length <= 2)
            {
                if (!int.TryParse(nlSfbTekst, out testmy_code))
                {
                    converteer.FamilynameOpbouw.NlSfbCode = nlSfbFamily;
                    succes = true;
                }
                else if (int.TryParse(nlSfbFamily, out testmy_code))
                {
                    converteer.FamilynameOpbouw.NlSfbCode = nlSfbFamily;
                    succes = true;
                }
            }

            // Fallback when no non-zero number was parsed. A text code between 0 and 99 is kept;
            // otherwise the default (or, for "00" and "01", the category's code) is mapped, cut to
            // two characters and set. Example: "00" parses to 0, lies in range, and stays.
            if (testmy_code == 0)
            {
                bool Succeeded = false;
                if (int.TryParse(nlSfbTekst, out testmy_code))
                {
                    if (testmy_code >= 0 && testmy_code < 100)
                    {
                        Succeeded = true;
                    }
                }
                if (!Succeeded)
                {
                    //NlSfb setten
                    if (defaultNlSfb != "00" && defaultNlSfb != "01")
                    {
                        nlSfbTekst = defaultNlSfb;
                    }
                    else
                    {
                        //Doorvallen naar categorie
                        nlSfbTekst = converteer.FamilynameOpbouw.GetNlSfbFromCatCode(CategoryCode);
                    }
                    AssemblyCode = AssemblyCodeMapping.GeefAssemblyCode(nlSfbTekst, false, "00.10");
                    nlSfbFamily = AssemblyCode;
                    if (!string.IsNullOrEmpty(nlSfbFamily))
                    {
                        if (nlSfbFamily.Length > 2)
                        {
                            nlSfbFamily = nlSfbFamily.Remove((2), AssemblyCode.Length - 2);
                            nlSfbTekst = nlSfbFamily;
                        }
                    }
                    if (nlSfbTekst != converteer.FamilynameOpbouw.NlSfbCode)
                    {
                        converteer.FamilynameOpbouw.NlSfbCode = nlSfbTekst;
                        succes = true;
                    }
                    testmy_code = 0;
                    // A result that is still non-numeric falls back to the default itself, and a
                    // result of "01" is replaced by any non-empty default.
                    if (!int.TryParse(nlSfbTekst, out testmy_code))
                    {
                        converteer.FamilynameOpbouw.NlSfbCode = defaultNlSfb;
                        succes = true;
                    }
                    if (converteer.FamilynameOpbouw.NlSfbCode == "01" && !string.IsNullOrEmpty(defaultNlSfb))
                    {
                        converteer.FamilynameOpbouw.NlSfbCode = defaultNlSfb;
                    }
                }
            }
            //standaard op basis van categorie met een code van 5
            if (string.IsNullOrEmpty(AssemblyCode) || AssemblyCode.Length < 5)
            {
                // Codes shorter than five characters are rebuilt from the builder's two-character
                // code through the mapping. If nothing else succeeded, that change alone counts as
                // success.
                string AssemblyCodeTemp = AssemblyCode;
                AssemblyCode = converteer.FamilynameOpbouw.NlSfbCode;
                AssemblyCode = AssemblyCodeMapping.GeefAssemblyCode(AssemblyCode, false, "00.10");
                //succes van aanpassing opvragen
                if (!succes)
                {
                    succes = (AssemblyCodeTemp != AssemblyCode);
                }
            }
            // A five-character original whose first two characters match the new code is kept.
            // Example: original "31.12" against new "31.10" stays "31.12".
            if (OrgAssemblyCode != AssemblyCode && OrgAssemblyCode.Length == 5)
            {
                string controleAssemblyCode = AssemblyCode;
                if (AssemblyCode.Length > 2)
                {
                    controleAssemblyCode = controleAssemblyCode.Remove(2);
                }
                if (OrgAssemblyCode.StartsWith(controleAssemblyCode))
                {
                    AssemblyCode = OrgAssemblyCode;//blijft ongewijzigd
                }
            }

            // Disagreeing type codes turn the original into "diverse", so the caller always sees a
            // difference and proposes the derived code.
            if (RareCodesVerwerkt)
            {
                OrgAssemblyCode = Def_Diverse;
            }
            return succes;
        }

        /// <summary>
        /// Marker written into OrgAssemblyCode when a family's types carry different codes.
        /// </summary>
        private const string Def_Diverse = "diverse";
        /// <summary>
        /// Applies category, manufacturer and NL-SfB code to the shared builder, cleans up the
        /// description and distributor, rebuilds the name, and returns whether it now differs from
        /// naam.
        /// </summary>
        private bool NLRSNaamverwerken(string naam, string CategoryCode, string NlSfBCode, string Fabrikant)
        {
            //variabelen controleren
            StringComparison stringvergelijker = StringComparison.CurrentCultureIgnoreCase;
            string Omschrijving = converteer.FamilynameOpbouw.Omschrijving;
            string Distributor = converteer.FamilynameOpbouw.ContentDistributor;
            // The distributor is read once as stored and once with Analyseer on. When the two
            // differ and the stored one is the first listed suffix, the freshly derived one is
            // used. The other branches swap the distributor to match a known suffix that the name
            // itself ends with.
            converteer.FamilynameOpbouw.Analyseer = true;
            string dubbeltjuh = converteer.FamilynameOpbouw.ContentDistributor;
            converteer.FamilynameOpbouw.Analyseer = false;
            if (dubbeltjuh != Distributor && Distributor.Equals("_bcb", stringvergelijker))
            {
                converteer.FamilynameOpbouw.ContentDistributor = dubbeltjuh;
            }
            else if (converteer.FamilynameOpbouw.FamilyName.EndsWith("_bcb", stringvergelijker) && Distributor.Equals("_solradex", stringvergelijker))
            {
                Distributor = "_bcb";
                converteer.FamilynameOpbouw.ContentDistributor = Distributor;
            }
            else if (converteer.FamilynameOpbouw.FamilyName.EndsWith("_solradex", stringvergelijker) && Distributor.Equals("_bcb", stringvergelijker))
            {
                Distributor = "_solradex";
                converteer.FamilynameOpbouw.ContentDistributor = Distributor;
            }
            else if (converteer.FamilynameOpbouw.FamilyName.EndsWith("_rsf", stringvergelijker) && Distributor.Equals("_bcb", stringvergelijker))
            {
                Distributor = "_rsf";
                converteer.FamilynameOpbouw.ContentDistributor = Distributor;
            }
            // A distributor already at the end of the description is removed, so it is not written
            // twice. Example: description "Deur_abc" with distributor "_abc" becomes "Deur".
            if (!string.IsNullOrEmpty(Omschrijving) && !string.IsNullOrEmpty(Distributor) && Omschrijving.EndsWith(Distributor, stringvergelijker))
            {
                Omschrijving = Omschrijving.Remove(Omschrijving.Length - Distributor.Length);
            }

            // Flat placement without a host code drops a leading "UN_" marker. Flat and
            // work-plane-flat placement also drop a leading "WPB ".
            if (string.IsNullOrEmpty(converteer.FamilynameOpbouw.HostedWijzeCode))
            {
                if (converteer.FamilynameOpbouw.HostedWijze != DhRvTemplateFunctionData.HostedPlaatsingsWijze.Profiel)
                {
                    if (converteer.FamilynameOpbouw.HostedWijze == DhRvTemplateFunctionData.HostedPlaatsingsWijze.PlatteWandPlaatsing)
                    {
                        if (Omschrijving.StartsWith("UN_"))
                        {
                            Omschrijving = Omschrijving.Replace("UN_", "");
                        }
                    }
                }
            }
            if (converteer.FamilynameOpbouw.HostedWijze == DhRvTemplateFunctionData.HostedPlaatsingsWijze.PlatteWandPlaatsing || converteer.FamilynameOpbouw.HostedWijze == DhRvTemplateFunctionData.HostedPlaatsingsWijze.GebaseerdPlatteWand)
            {
                if (Omschrijving.StartsWith("WPB "))
                {
                    Omschrijving = Omschrijving.Replace("WPB ", "");
                }
            }
            // A description that starts with the name's own code plus an underscore loses that
            // prefix.
            string fNlSfb = converteer.FamilyNameOpbouw.NLSfBFromElement(naam);
            if (!string.IsNullOrEmpty(fNlSfb))
            {
                string check = fNlSfb.ToString() + "_";
                if (Omschrijving.StartsWith(check))
                {
                    Omschrijving = Omschrijving.Replace(check, "").Replace("_", " ").Trim();
                }
            }
            // Underscores separate name parts, so inside the description they become spaces.
            // Example: "Deur_Fab" becomes "Deur Fab".
            converteer.FamilynameOpbouw.Omschrijving = Omschrijving.Replace("_", " ").Trim();
            //verwerken naam
            converteer.FamilynameOpbouw.CategoryCode = CategoryCode;
            if (!string.IsNullOrEmpty(Fabrikant))
            {
                converteer.FamilynameOpbouw.Fabrikant = Fabrikant;
            }
            // The code is cut to two characters and ends in an underscore. Example: "31.12"
            // becomes "31_", and "31_" stays as it is.
            if (!string.IsNullOrEmpty(NlSfBCode))
            {
                int lengte = 2;
                if (NlSfBCode.EndsWith("_"))
                {
                    lengte++;
                }
                if (NlSfBCode.Length > lengte)
                {
                    NlSfBCode = NlSfBCode.Remove(2);
                }
                if (!NlSfBCode.EndsWith("_"))
                {
                    NlSfBCode += "_";
                }
                converteer.FamilynameOpbouw.NlSfbCode = NlSfBCode;
            }
            converteer.FamilynameOpbouw.HerbouwFamilyName(false, true);

            return (converteer.FamilynameOpbouw.FamilyName != naam);
        }
        /// <summary>
        /// Cleans the rebuilt name and proposes it when it differs from the element's name. A
        /// doubled category code collapses (for example "_DR_DR" to "_DR"), a doubled host code
        /// likewise, and a host code followed by a space gets an underscore instead. The first
        /// proposal per name is kept, and count rises only when one is added.
        /// </summary>
        private void NLRSNaamConversieAfhandeling(string elementnaam, ref int count)
        {
            //familyname opbouwen
            string familyname = converteer.FamilynameOpbouw.FamilyName;
            string categorycode = converteer.FamilynameOpbouw.CategoryCode;
            //nogmaals checken
            familyname = familyname.Replace(categorycode + categorycode, categorycode);
            string hostedwijzecode = converteer.FamilynameOpbouw.HostedWijzeCode;
            if (!string.IsNullOrEmpty(hostedwijzecode) && !string.IsNullOrEmpty(familyname))
            {
                familyname = familyname.Replace(hostedwijzecode + hostedwijzecode, hostedwijzecode);
                if (familyname.Contains(hostedwijzecode + " "))
                {
                    familyname = familyname.Replace(hostedwijzecode + " ", hostedwijzecode + "_");
                }
            }
            if (familyname != elementnaam)
            {
                //als de naam anders is, toevoegen aan lijst
                if (!AangepasteNamen.ContainsKey(elementnaam))
                {
                    AangepasteNamen.Add(elementnaam, familyname);
                    count++;
                }
            }
        }
        /// <summary>
        /// The first code proposal per name wins; later ones for the same name are ignored and not
        /// counted.
        /// </summary>
        private void NLRSNlSfBConversieAfhandeling(string elementnaam, string NlSfB, ref int count)
        {
            if (!AangepasteNlSfB.ContainsKey(elementnaam))
            {
                AangepasteNlSfB.Add(elementnaam, NlSfB);
                count++;
            }
        }
        /// <summary>
        /// Analyses one system type or other element. Keuze 0 records both name and code proposals,
        /// 1 only the name, 2 only the code. count is incremented once when anything was recorded,
        /// and is also returned.
        /// </summary>
        private int ConvertCommonElementNLRS(Autodesk.Revit.DB.Element element, string DefaultNlSfb, ref int count, int Keuze = 0)
        {
            if (element == null || element.IsValidObject == false)
            { return count; }

            string name = element.Name;
            if (!string.IsNullOrEmpty(name))
            {
                try
                {
                    // This prefix check is case-sensitive, unlike the one in ConvertFamiliesNLRS.
                    bool isNLRSfam = name.StartsWith("NLRS_");

                    string famcat = element.Category.Name;
                    InitFamilyNaamOpbouw(name);

                    string Manufacturer = string.Empty;
                    string OrgManufacturer = string.Empty;
                    string OrgAssemblyCode = string.Empty;
                    string AssemblyCode = string.Empty;
                    bool NaamGewijzigd = false;
                    try
                    {
                        string categorie;
                        NaamGewijzigd = CategorieVerwerken(famcat, out categorie);

                        string caption = string.Empty;
                        NaamGewijzigd = FabrikantVerwerken(element, out Manufacturer, out OrgManufacturer);

                        if (string.IsNullOrEmpty(Manufacturer))
                        {
                            //Dubbele _ erin -> voorlaatste deel is fabrikantnaam
                            if (isNLRSfam)
                            {
                                string[] nlrsOpbouw = name.Split('_');
                                if (nlrsOpbouw != null && nlrsOpbouw.Count() >= 6)
                                {
                                    // Unlike families, no "TAG" check is made before the caption
                                    // is taken.
                                    caption = nlrsOpbouw[nlrsOpbouw.Count() - 2];
                                }
                            }
                        }
                        // Every non-family element falls back to "gen" when no manufacturer is
                        // found; DefaultNlSfb is the code used when no valid code can be derived.
                        if (string.IsNullOrEmpty(Manufacturer))
                        {
                            Manufacturer = "gen";
                        }
                        //nlsfbcode
                        if (NlSfbVerwerken(element, categorie, out AssemblyCode, out OrgAssemblyCode, DefaultNlSfb))
                        {
                            NaamGewijzigd = true;
                        }
                        //familynaam veranderen indien dat het geval is
                        if (NaamGewijzigd)
                        {
                            HerbouwFamilyNaamOpbouw(name, caption, Manufacturer, categorie, AssemblyCode);
                        }
                    }
                    catch (System.Exception exc)
                    {
                        string test = exc.Message;
                    }

                    //Audit Logging
                    int fcount = 0;
                    int countnlsfb = 0;
                    if (Keuze == 0 || Keuze == 1)//Familynaam
                    {
                        NLRSNaamConversieAfhandeling(element.Name, ref fcount);
                    }
                    if (Keuze == 0 || Keuze == 2)//NlSfbCode
                    {
                        if (AssemblyCode != OrgAssemblyCode)
                        {
                            NLRSNlSfBConversieAfhandeling(element.Name, AssemblyCode, ref countnlsfb);
                        }
                    }
                    if (fcount > 0 || countnlsfb > 0)
                    {
                        count++;
                    }
                }
                catch (System.Exception exc)
                {
                    string test = exc.Message;
                }
            }
            return count;
        }

        private int ConvertWindowsNLRS(ICollection<Element> collection)
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            foreach (Element element in collection)
            {
                Family family;
                family = element as Family;
                if (family == null || family.IsValidObject == false)
                { continue; }

                if (!family.FamilyCategory.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)))
                { continue; }

                //NlSfB Code kozijnen
                string OrgAssemblyCode = "30";
                Autodesk.Revit.DB.Parameter par = family.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                if (par != null)
                {
                    if (par.AsInteger() == 0)
                    {
                        OrgAssemblyCode = "31";
                    }
                    else
                    {
                        OrgAssemblyCode = "32";
                    }
                }

                ConvertCommonElementNLRS(family, OrgAssemblyCode, ref count);
            }

            return count;
        }

        /// <summary>
        /// Walls start from the default "20". A first NlSfbVerwerken run checks whether the type
        /// has a code of its own. With none, or only the default (raw or mapped), FUNCTION_PARAM
        /// chooses "22" for value 0 and "21" otherwise. The full analysis then repeats with that
        /// default and reinitialises the shared builder.
        /// </summary>
        private int ConvertWallsNLRS(ICollection<Element> collection)
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            WallType elementtype = null;
            foreach (Element element in collection)
            {
                elementtype = element as WallType;
                if (elementtype == null || elementtype.IsValidObject == false)
                { continue; }

                if (IsFamilyDoc)
                {
                    string eName = element.Name;
                    if (IsFamilyUitzondering(eName)) { continue; }
                }

                //NlSfB Code
                string OrgAssemblyCode = "20";
                string AssemblyCode;
                string nlSfbFound;
                NlSfbVerwerken(elementtype, "WA", out AssemblyCode, out nlSfbFound, OrgAssemblyCode);
                if (string.IsNullOrEmpty(AssemblyCode) || AssemblyCode == OrgAssemblyCode || AssemblyCode == AssemblyCodeMapping.GeefAssemblyCode(OrgAssemblyCode, false, "00.10"))
                {
                    Autodesk.Revit.DB.Parameter par = elementtype.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                    if (par != null)
                    {
                        if (par.AsInteger() == 0)
                        {
                            OrgAssemblyCode = "22";
                        }
                        else
                        {
                            OrgAssemblyCode = "21";
                        }
                    }
                }
                ConvertCommonElementNLRS(elementtype, OrgAssemblyCode, ref count, 0);
            }

            return count;
        }

        /// <summary>
        /// Floor types use "23" as the default and skip excepted names in family documents.
        /// </summary>
        private int ConvertFloorsNLRS(ICollection<Element> collection)
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            FloorType elementtype = null;
            foreach (Element element in collection)
            {
                elementtype = element as FloorType;
                if (elementtype == null || elementtype.IsValidObject == false)
                { continue; }

                if (IsFamilyDoc)
                {
                    string eName = element.Name;
                    if (IsFamilyUitzondering(eName)) { continue; }
                }

                string OrgAssemblyCode = "23";

                ConvertCommonElementNLRS(elementtype, OrgAssemblyCode, ref count, 0);
            }

            return count;
        }

        /// <summary>
        /// Beam system types use "28" and have no exception check.
        /// </summary>
        private int ConvertBeamSystemsNLRS(ICollection<Element> collection)
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            BeamSystemType elementtype = null;
            foreach (Element element in collection)
            {
                elementtype = element as BeamSystemType;
                if (elementtype == null || elementtype.IsValidObject == false)
                { continue; }

                string OrgAssemblyCode = "28";

                ConvertCommonElementNLRS(elementtype, OrgAssemblyCode, ref count, 0);
            }

            return count;
        }

        /// <summary>
        /// Roof types use "27" and skip excepted names in family documents.
        /// </summary>
        private int ConvertRoofsNLRS(ICollection<Element> collection)
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            RoofType elementtype = null;
            foreach (Element element in collection)
            {
                elementtype = element as RoofType;
                if (elementtype == null || elementtype.IsValidObject == false)
                { continue; }

                if (IsFamilyDoc)
                {
                    string eName = element.Name;
                    if (IsFamilyUitzondering(eName)) { continue; }
                }

                string OrgAssemblyCode = "27";

                ConvertCommonElementNLRS(elementtype, OrgAssemblyCode, ref count, 0);
            }

            return count;
        }

        /// <summary>
        /// Ceiling types use "45" and skip excepted names in family documents.
        /// </summary>
        private int ConvertCeilingsNLRS(ICollection<Element> collection)
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            CeilingType elementtype = null;
            foreach (Element element in collection)
            {
                elementtype = element as CeilingType;
                if (elementtype == null || elementtype.IsValidObject == false)
                { continue; }

                if (IsFamilyDoc)
                {
                    string eName = element.Name;
                    if (IsFamilyUitzondering(eName)) { continue; }
                }

                string OrgAssemblyCode = "45";

                ConvertCommonElementNLRS(elementtype, OrgAssemblyCode, ref count, 0);
            }

            return count;
        }

        /// <summary>
        /// Wall sweeps set wall placement on the shared builder before each analysis and use "41".
        /// </summary>
        private int ConvertWallsweepNLRS(ICollection<Element> collection)
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            WallSweep elementtype = null;
            foreach (Element element in collection)
            {
                elementtype = element as WallSweep;
                if (elementtype == null || elementtype.IsValidObject == false)
                { continue; }

                converteer.FamilynameOpbouw.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Wand;

                string OrgAssemblyCode = "41";

                ConvertCommonElementNLRS(elementtype, OrgAssemblyCode, ref count, 0);
            }

            return count;
        }
        /// <summary>
        /// Gutter types set roof placement on the shared builder and use "52".
        /// </summary>
        private int ConvertGuttersNLRS(ICollection<Element> collection)
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            GutterType elementtype = null;
            foreach (Element element in collection)
            {
                elementtype = element as GutterType;
                if (elementtype == null || elementtype.IsValidObject == false)
                { continue; }

                converteer.FamilynameOpbouw.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Dakvlak;

                string OrgAssemblyCode = "52";

                ConvertCommonElementNLRS(elementtype, OrgAssemblyCode, ref count, 0);
            }

            return count;
        }
        /// <summary>
        /// Fascia types set roof placement on the shared builder and use "47".
        /// </summary>
        private int ConvertFasciaNLRS(ICollection<Element> collection)
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            FasciaType elementtype = null;
            foreach (Element element in collection)
            {
                elementtype = element as FasciaType;
                if (elementtype == null || elementtype.IsValidObject == false)
                { continue; }

                converteer.FamilynameOpbouw.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Dakvlak;

                string OrgAssemblyCode = "47";

                ConvertCommonElementNLRS(elementtype, OrgAssemblyCode, ref count, 0);
            }

            return count;
        }
        /// <summary>
        /// Stair types set flat placement on the shared builder and use "24".
        /// </summary>
        private int ConvertStairsNLRS(ICollection<Element> collection)
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            StairsType elementtype = null;
            foreach (Element element in collection)
            {
                elementtype = element as StairsType;
                if (elementtype == null || elementtype.IsValidObject == false)
                { continue; }

                converteer.FamilynameOpbouw.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.PlatteWandPlaatsing;

                string OrgAssemblyCode = "24";

                ConvertCommonElementNLRS(elementtype, OrgAssemblyCode, ref count, 0);
            }

            return count;
        }
        /// <summary>
        /// Railing types set railing placement on the shared builder and use "34".
        /// </summary>
        private int ConvertRailingNLRS(ICollection<Element> collection)
        {

            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            RailingType elementtype = null;
            foreach (Element element in collection)
            {
                elementtype = element as RailingType;
                if (elementtype == null || elementtype.IsValidObject == false)
                { continue; }

                converteer.FamilynameOpbouw.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Railing;

                string OrgAssemblyCode = "34";

                ConvertCommonElementNLRS(elementtype, OrgAssemblyCode, ref count, 0);
            }

            return count;
        }

        /// <summary>
        /// Category sweep. Each valid element that is neither excepted nor already proposed gets
        /// the default "00", so its code comes from its category, and only a code proposal.
        /// filteraan 1 or 2 skips names already in the matching table. An exception skips just that
        /// element.
        /// </summary>
        private int ConvertCommonElementNLRS(ICollection<Element> collection, int filteraan)
        {
            if (collection == null || collection.Count <= 0)
            { return 0; }
            int count = 0;

            foreach (Element element in collection)
            {
                try
                {
                    if (!element.IsValidObject)
                    { continue; }

                    string eName = element.Name;
                    if (IsFamilyDoc && IsFamilyUitzondering(eName))
                    {
                        continue;
                    }
                    if (filteraan == 1 && AangepasteNamen.ContainsKey(eName)) //Naamaanpassing
                    {
                        continue;
                    }
                    if (filteraan == 2 && AangepasteNlSfB.ContainsKey(eName)) //NlSfB code aanpassing
                    {
                        continue;
                    }

                    //NlSfB Code
                    string OrgAssemblyCode = "00";

                    ConvertCommonElementNLRS(element, OrgAssemblyCode, ref count, 2);
                }
                catch (System.Exception exc)
                {
                    string test = exc.Message;
                }
            }

            return count;
        }

        #region FamilyNaamoverzicht en editor
        /// <summary>
        /// Alle elementen met een bepaald type wijzigen naar een nieuwe naam.
        /// </summary>
        /// <param name="doc">Document dat opgevraagd en gebruikt wordt</param>
        /// <param name="type">Welk type moet de filter zijn?</param>
        /// <param name="category">welke category allemaal aanpassen?</param>
        /// <returns>het aantal aanpassingen dat is uitgevoerd</returns>
        public int ChangeElementNames(Autodesk.Revit.DB.Document doc, Type type, BuiltInCategory category = BuiltInCategory.INVALID)
        {
            // Applies name proposals to the elements of one class or, when type is null, one
            // category, and returns how many were renamed. Does nothing once the run was stopped
            // or when there are no proposals.
            if (!ConversieProcesvoortzetten) return 0;
            int count = 0;

            if (doc == null)
            {
                doc = Document;
            }

            if (doc == null || doc.IsValidObject == false)
            {
                return count;
            }

            if (AangepasteNamen == null || AangepasteNamen.Count <= 0)
            {
                return count;
            }

            Element element = null;
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            ICollection<Element> collection = null;
            if (type != null)
            {
                collection = collector.OfClass(type).ToElements();
            }
            else if (category != BuiltInCategory.INVALID)
            {
                collection = collector.OfCategory(category).ToElements();
            }

            // With neither a class nor a category, nothing is collected and 0 is returned.
            if (collection == null || collection.Count <= 0)
            { return count; }

            foreach (Element elem in collection)
            {
                // A stop answer from the dialog ends the loop part-way through the collection.
                if (!ConversieProcesvoortzetten) break;
                element = elem;
                if (element == null || element.IsValidObject == false)
                { continue; }

                string name = element.Name;
                if (string.IsNullOrEmpty(name))
                { continue; }

                //AangepasteNamen(databronnaam, nieuwenaam)
                try
                {
                    if (AangepasteNamen.ContainsKey(name))
                    {
                        string nieuwenaam = name;//voor de zekerheid
                        if (AangepasteNamen.TryGetValue(name, out nieuwenaam))
                        {
                            bool OverschrijvenGelukt = false;
                            // Case-only changes are applied even when the new name exists, since
                            // it equals the element's own name when case is ignored. Example:
                            // "Nlrs_31_dr_deur" to "NLRS_31_DR_Deur".
                            bool IsHooflettergebruik = (name.ToLower() == nieuwenaam.ToLower());
                            // Duplicates are checked only within the same collection, meaning the
                            // same class or category.
                            bool IsDuplicaat = ElementNaamBestaat(collection, nieuwenaam);
                            if (!IsHooflettergebruik && IsDuplicaat)
                            {
                                m_RsltDuplicaatNamen.Add(name, nieuwenaam);
                            }
                            else
                            {
                                // Family documents get one transaction per element, committed
                                // right after the rename.
                                if (IsFamilyDoc && !DBBTransaction.HasStarted())
                                {
                                    DBBTransaction.Create(doc, "SOLRADEX: Familynamen aanpassen");
                                    DBBTransaction.Start();
                                }

                                // Each known type class is renamed through its own reference; any
                                // other element through Element.Name.
                                WallType el1wt = element as WallType;
                                RoofType el1rt = element as RoofType;
                                FloorType el1ft = element as FloorType;
                                CeilingType el1ct = element as CeilingType;
                                WallSweep el1ws = element as WallSweep;
                                GutterType el1gt = element as GutterType;
                                FasciaType el1fa = element as FasciaType;

                                //only change if Element is a ...Type.

                                if (el1wt != null)
                                {
                                    el1wt.Name = nieuwenaam;
                                    OverschrijvenGelukt = true;
                                }
                                else if (el1ft != null)
                                {
                                    el1ft.Name = nieuwenaam;
                                    OverschrijvenGelukt = true;
                                }
                                else if (el1rt != null)
                                {
                                    el1rt.Name = nieuwenaam;
                                    OverschrijvenGelukt = true;
                                }
                                else if (el1ct != null)
                                {
                                    el1ct.Name = nieuwenaam;
                                    OverschrijvenGelukt = true;
                                }
                                else if (el1ws != null)
                                {
                                    el1ws.Name = nieuwenaam;
                                    OverschrijvenGelukt = true;
                                }
                                else if (el1gt != null)
                                {
                                    el1gt.Name = nieuwenaam;
                                    OverschrijvenGelukt = true;
                                }
                                else if (el1fa != null)
                                {
                                    el1fa.Name = nieuwenaam;
                                    OverschrijvenGelukt = true;
                                }
                                else
                                {
                                    element.Name = nieuwenaam;
                                    OverschrijvenGelukt = true;
                                }

                                if (IsFamilyDoc)
                                {
                                    if (DBBTransaction.HasStarted())
                                    {
                                        DBBTransaction.Commit();
                                        // Errors reported after the commit mark the rename as
                                        // failed, so it is neither counted nor logged.
                                        if (DBBTransaction.HasErrors())
                                        {
                                            OverschrijvenGelukt = false;
                                        }
                                    }
                                }


                                // Successful renames go to the case-only table or the normal
                                // result table.
                                if (OverschrijvenGelukt)
                                {
                                    count++;
                                    if (IsHooflettergebruik)
                                    {
                                        m_RsltHoofdlettergebruik.Add(name, nieuwenaam);
                                    }
                                    else
                                    {
                                        m_RsltAangepasteNamen.Add(name, nieuwenaam);
                                    }
                                }
                            }
                            // The dialog advances for every handled proposal, including skipped
                            // duplicates.
                            VerhoogVoortgangsDialoog("Controle familynaam, element", 0);
                        }
                    }

                }
                catch (System.Exception exc)
                {
                    string test = exc.Message;
                }
            }
            return count;
        }
        /// <summary>
        /// Compares names ignoring case under the current culture. An empty collection or an empty
        /// name returns false.
        /// </summary>
        private bool ElementNaamBestaat(ICollection<Element> collection, string naam)
        {
            bool retval = false;
            if (collection == null || collection.Count <= 0)
            { return retval; }

            if (string.IsNullOrEmpty(naam))
            { return retval; }

            foreach (Element elem in collection)
            {
                if (elem != null)
                {
                    if (elem.Name.Equals(naam, StringComparison.CurrentCultureIgnoreCase))
                    {
                        retval = true;
                        break;
                    }
                }
            }
            return retval;
        }
        /// <summary>
        /// Alle elementen met een bepaald type wijzigen naar een nieuw NlSfbCode
        /// </summary>
        /// <param name="doc">Document dat opgevraagd en gebruikt wordt</param>
        /// <param name="type">Welk type moet de filter zijn?</param>
        /// <param name="category">welke category allemaal aanpassen?</param>
        /// <returns>het aantal aanpassingen dat is uitgevoerd</returns>
        public int ChangeElementNlSfBCodes(Autodesk.Revit.DB.Document doc, Type type, BuiltInCategory category = BuiltInCategory.INVALID)
        {
            // Same flow as ChangeElementNames, but writes the proposed assembly code through
            // ZetAssemblyCode with default "00.10". Stair and railing types are cast here as well,
            // and no duplicate check is made.
            if (!ConversieProcesvoortzetten) return 0;
            int count = 0;

            if (doc == null)
            {
                doc = Document;
            }

            if (doc == null || doc.IsValidObject == false)
            {
                return count;
            }

            if (AangepasteNlSfB == null || AangepasteNlSfB.Count <= 0)
            {
                return count;
            }

            Element element = null;
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            ICollection<Element> collection = null;
            if (type != null)
            {
                collection = collector.OfClass(type).ToElements();
            }
            else if (category != BuiltInCategory.INVALID)
            {
                collection = collector.OfCategory(category).ToElements();
            }

            if (collection == null || collection.Count <= 0)
            { return count; }

            foreach (Element elem in collection)
            {
                if (!ConversieProcesvoortzetten) break;
                element = elem;
                if (element == null || element.IsValidObject == false)
                { continue; }

                string name = element.Name;
                if (string.IsNullOrEmpty(name))
                { continue; }

                try
                {
                    if (AangepasteNlSfB.ContainsKey(name))
                    {
                        string nieuwenaam = name;//voor de zekerheid
                        if (AangepasteNlSfB.TryGetValue(name, out nieuwenaam))
                        {
                            // Family documents get one transaction per element, opened here and
                            // committed after the write.
                            if (IsFamilyDoc && !DBBTransaction.HasStarted())
                            {
                                DBBTransaction.Create(doc, "SOLRADEX: NL-SfB codes aanpassen");
                                DBBTransaction.Start();
                            }

                            bool OverschrijvenGelukt = false;


                            WallType el1wt = element as WallType;
                            RoofType el1rt = element as RoofType;
                            FloorType el1ft = element as FloorType;
                            CeilingType el1ct = element as CeilingType;
                            WallSweep el1ws = element as WallSweep;
                            GutterType el1gt = element as GutterType;
                            FasciaType el1fa = element as FasciaType;
                            RailingType el1ra = element as RailingType;
                            StairsType el1st = element as StairsType;

                            //only change if Element is a ...Type.

                            if (el1wt != null)
                            {
                                OverschrijvenGelukt = DhBerichtOnderschepper.ZetAssemblyCode(doc, el1wt, nieuwenaam, false, "00.10");
                            }
                            else if (el1ft != null)
                            {
                                OverschrijvenGelukt = DhBerichtOnderschepper.ZetAssemblyCode(doc, el1ft, nieuwenaam, false, "00.10");
                            }
                            else if (el1rt != null)
                            {
                                OverschrijvenGelukt = DhBerichtOnderschepper.ZetAssemblyCode(doc, el1rt, nieuwenaam, false, "00.10");
                            }
                            else if (el1ct != null)
                            {
                                OverschrijvenGelukt = DhBerichtOnderschepper.ZetAssemblyCode(doc, el1ct, nieuwenaam, false, "00.10");
                            }
                            else if (el1ws != null)
                            {
                                OverschrijvenGelukt = DhBerichtOnderschepper.ZetAssemblyCode(doc, el1ws, nieuwenaam, false, "00.10");
                            }
                            else if (el1gt != null)
                            {
                                OverschrijvenGelukt = DhBerichtOnderschepper.ZetAssemblyCode(doc, el1gt, nieuwenaam, false, "00.10");
                            }
                            else if (el1fa != null)
                            {
                                OverschrijvenGelukt = DhBerichtOnderschepper.ZetAssemblyCode(doc, el1fa, nieuwenaam, false, "00.10");
                            }
                            else if (el1ra != null)
                            {
                                OverschrijvenGelukt = DhBerichtOnderschepper.ZetAssemblyCode(doc, el1ra, nieuwenaam, false, "00.10");
                            }
                            else if (el1st != null)
                            {
                                OverschrijvenGelukt = DhBerichtOnderschepper.ZetAssemblyCode(doc, el1st, nieuwenaam, false, "00.10");
                            }
                            else
                            {
                                OverschrijvenGelukt = DhBerichtOnderschepper.ZetAssemblyCode(doc, element, nieuwenaam, false, "00.10");
                            }

                            if (IsFamilyDoc)
                            {
                                if (DBBTransaction.HasStarted())
                                {
                                    DBBTransaction.Commit();
                                    if (DBBTransaction.HasErrors())
                                    {
                                        OverschrijvenGelukt = false;
                                    }
                                }
                            }


                            // Only successful writes are recorded and counted.
                            if (OverschrijvenGelukt)
                            {
                                count++;
                                m_RsltAangepasteNlSfB.Add(name, nieuwenaam);
                            }
                            VerhoogVoortgangsDialoog("Controle NL-SfB code, element", 0);
                        }
                    }
                }
                catch (System.Exception exc)
                {
                    string test = exc.Message;
                }
            }
            return count;
        }

        /// <summary>
        /// Maps a category name, or a system type's class name, to a tab label by testing the rules
        /// in order; the first match wins. Example: "Structural Framing Tags" contains "Tags" and
        /// becomes "2D" before the "Structural" rule is reached; "Duct Fittings" becomes "Instal.".
        /// </summary>
        public static string GetTabHeader(string Category)
        {
            // With this local flag false, "Profiles" falls through to "Comp.".
            bool BuildingOrConstruction = false;

            string retval;
            if (Category == "Section Marks" || Category == "Elevation Marks" || Category == "Grid Heads" ||
                Category == "Generic Annotations" || Category == "View Titles" || Category == "Callout Heads" ||
                Category == "Title Blocks" || Category == "Multi-Category Heads" || Category == "Detail Items" ||
                Category == "Entourage")
            {
                retval = "2D";
            }
            else if (BuildingOrConstruction && (Category == "Profiles"))
            {
                retval = "2D";
            }
            else if (Category.IndexOf("Marks") >= 0 ||
                Category.IndexOf("Symbol") >= 0 ||
                Category.IndexOf("Heads") >= 0 ||
                Category.IndexOf("Tags") >= 0)
            {
                retval = "2D";
            }
            else if (Category == "Windows" || Category =="Doors")
            {
                retval = "Kozijn";
            }
            else if (Category == "WallType" || Category == "Walls")
            {
                retval = "Wand";
            }
            else if (Category == "Curtain Wall Mullions" || Category == "Curtain Panels")
            {
                retval = "Wand";
            }
            else if (Category == "FloorType" || Category == "Floors")
            {
                retval = "Vloer";
            }
            else if (Category == "RoofType" || Category == "Roofs")
            {
                retval = "Dak";
            }
            else if (Category == "ColumnType" || Category == "Columns" || Category == "Rebar Shape" || Category.IndexOf("Structural") >= 0)
            {
                retval = "Constr.";
            }
            else if (Category == "Furniture" || Category.IndexOf("Furniture") >= 0 || Category.IndexOf("Casework") >= 0)
            {
                retval = "Int.";
            }
            else if (Category.IndexOf("Ceiling") >= 0 || Category.IndexOf("Covering") >= 0) //Ceilings covering: afwerking
            {
                retval = "Afw.";
            }
            else if (Category == "Sprinklers" || Category.IndexOf("Fixtures") >= 0 || Category.IndexOf("Devices") >= 0 || Category.IndexOf("Fittings") >= 0
                || Category.IndexOf("Accessories") >= 0 || Category.IndexOf("Duct") >= 0 || Category.IndexOf("Terminal") >= 0 || Category.IndexOf("Equipment") >= 0)
            {
                retval = "Instal.";
            }
            else if (Category == "Parking" || Category == "Planting" || Category == "Site" || Category == "Topography" || Category == "Toposolid" || Category == "ToposolidType")
            {
                retval = "Omg.";
            }
            else if (Category == "Generic Models" || (!BuildingOrConstruction && (Category == "Profiles")))
            {
                retval = "Comp.";
            }
            else
            {
                retval = "Overig";
            }
            return retval;
        }
        /// <summary>
        /// An empty filter or category lets every item through; otherwise the tab label must equal
        /// the filter, ignoring case.
        /// </summary>
        private static bool FamCatFilterOk(string Filter, string Category)
        {
            bool retval = true;

            if (!string.IsNullOrEmpty(Filter) && !string.IsNullOrEmpty(Category))
            {
                StringComparison stringvergelijker = StringComparison.CurrentCultureIgnoreCase;
                retval = Filter.Equals(GetTabHeader(Category), stringvergelijker);
            }

            return retval;
        }

        /// <summary>
        /// Fills Families from AllFamiliesCollector. Loadable families use their family category
        /// and get name and placement through the Family setter. System types use their class name
        /// (for example "WallType") as category and keep their own name. Both must pass
        /// FamCatFilterOk, and the list is sorted by name.
        /// </summary>
        public void ReadFamilies(Autodesk.Revit.DB.Document doc, string CategoryFilter)
        {
            Families = new List<FamilyRecord>();

            List<Element> allcollectors = AllFamiliesCollector(doc);
            if (allcollectors != null)
            {
                foreach (Element elemcoll in allcollectors)
                {
                    Family family = null;
                    // Exact type comparison, so only Family objects take the first branch.
                    if (elemcoll.GetType() == typeof(Family))
                    {
                        family = elemcoll as Family;
                    }

                    if (family != null)
                    {
                        if (FamCatFilterOk(CategoryFilter, family.FamilyCategory.Name))
                        {
                            FamilyRecord fr = new FamilyRecord();
                            fr.FamilyNumber = family.Id;
                            fr.FamilyCategory = family.FamilyCategory.Name;
                            fr.Family = family;
                            fr.Element = null;
                            fr.FamilyDoc = doc;
                            Families.Add(fr);
                        }
                    }
                    else
                    {
                        if (FamCatFilterOk(CategoryFilter, elemcoll.GetType().Name))
                        {
                            FamilyRecord fr = new FamilyRecord();
                            fr.FamilyNumber = elemcoll.Id;
                            fr.FamilyName = elemcoll.Name;
                            fr.FamilyCategory = elemcoll.GetType().Name;
                            fr.Family = null;
                            fr.Element = elemcoll;
                            fr.FamilyDoc = doc;
                            Families.Add(fr);
                        }
                    }
                }
                Families = Families.OrderBy(x => x.FamilyName).ToList();
            }
        }

        /// <summary>
        /// Fills Groups with model groups and then detail groups, each tuple supplying the id
        /// (Item2) and the name (Item4). Grouping by name only places same-name groups next to each
        /// other; the final sort orders them all by name.
        /// </summary>
        public void ReadGroups(Autodesk.Revit.DB.Document doc)
        {
            Groups = new List<GroupRecord>();

            List<System.Tuple<GroupType, ElementId, string, string>> groupsIds = null;
            List<System.Tuple<GroupType, ElementId, string, string>> detailIds = null;
            groupsIds = ZenneZo.DhRevitGroups.GetModelGroupSet(doc);
            detailIds = ZenneZo.DhRevitGroups.GetDetailGroupSet(doc);

            var groupby = groupsIds.GroupBy(g => g.Item4).Select(grp => grp.ToList()).ToList();
            if (groupsIds != null)
            {
                foreach (List<System.Tuple<GroupType, ElementId, string, string>> group in groupby)
                {
                    foreach (Tuple<GroupType, ElementId, string, string> tp in group)
                    {
                        GroupRecord gr = new GroupRecord();
                        gr.GroupId = tp.Item2;
                        gr.GroupName = tp.Item4;
                        gr.ModelGroup = true;
                        Groups.Add(gr);
                    }
                }
            }
            groupby = detailIds.GroupBy(g => g.Item4).Select(grp => grp.ToList()).ToList();
            if (detailIds != null)
            {
                foreach (List<System.Tuple<GroupType, ElementId, string, string>> group in groupby)
                {
                    foreach (Tuple<GroupType, ElementId, string, string> tp in group)
                    {
                        GroupRecord gr = new GroupRecord();
                        gr.GroupId = tp.Item2;
                        gr.GroupName = tp.Item4;
                        gr.ModelGroup = false;
                        Groups.Add(gr);
                    }
                }
            }
            if (Groups != null)
            {
                if (groupsIds != null || detailIds != null)
                {
                    Groups = Groups.OrderBy(x => x.GroupName).ToList();
                }
            }
        }

        /// <summary>
        /// Loads one symbol from a family file, activates it, commits, and then asks Revit to start
        /// placing it. A failed load rolls back and returns Failed.
        /// </summary>
        public Autodesk.Revit.UI.Result PlaatsFamily(string bestandsnaam, string name)
        {
            Transaction trans = new Transaction(Document, "SOLRADEX: Plaats Family-symbool");
            trans.Start();
            FamilySymbol loadedsym = null;
            if (Document.LoadFamilySymbol(bestandsnaam, name, out loadedsym))
            {
                if (loadedsym != null)
                {
                    if (loadedsym.IsActive != true)
                    {
                        loadedsym.Activate();
                    }
                    // Committed before the placement request is posted, so the symbol is loaded
                    // and active when the request is handled.
                    trans.Commit();

                    //Place the family.

                    UiDocument.PostRequestForElementTypePlacement(loadedsym);
                    return Autodesk.Revit.UI.Result.Succeeded;
                }
                else
                {
                    //Family load unsuccessful.
                    trans.RollBack();
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            else
            {
                //Family load unsuccessful.
                trans.RollBack();
                return Autodesk.Revit.UI.Result.Failed;
            }
        }

        /// <summary>
        /// Folder of the saved project file. Family documents, unsaved projects and invalid
        /// documents give an empty string.
        /// </summary>
        private static string GetProjectPath(Autodesk.Revit.DB.Document doc)
        {
            string projectPath2 = string.Empty;
            if (doc != null && doc.IsFamilyDocument == false && doc.IsValidObject == true)
            {
                string projectPath = doc.PathName;
                if (!string.IsNullOrEmpty(projectPath))
                {
                    projectPath2 = System.IO.Path.GetDirectoryName(projectPath);
                }
            }
            return projectPath2;
        }

        /// <summary>
        /// Places the first group type named exactly groepnaam at the model origin, in its own
        /// transaction.
        /// </summary>
        public void PlaatsGroup(string groepnaam)
        {
            using (Transaction t = new Transaction(Document))
            {
                GroupType elementType = new FilteredElementCollector(Document)
                                            .OfClass(typeof(GroupType))
                                            .OfType<GroupType>()
                                            .Where(g => g.Name == groepnaam)
                                            .FirstOrDefault();
                t.Start("SOLRADEX: Plaats groep");
                XYZ normalPoint = new XYZ(0,0,0);
                Document.Create.PlaceGroup(normalPoint, elementType);
                t.Commit();
            }
        }

        public Autodesk.Revit.UI.Result WijzigGroup(Group group, string name = "")
        {
            return Autodesk.Revit.UI.Result.Failed;
        }

        /// <summary>
        /// Opens a loadable family for editing and saves it as "&lt;family name&gt;.rfa" under
        /// ProjectData\Families in the project folder, or under the fixed temp folder when there is
        /// none, overwriting any existing file. It then opens the saved copy as the active
        /// document. System families get an explanatory dialog instead.
        /// </summary>
        public Autodesk.Revit.UI.Result WijzigFamily(Autodesk.Revit.DB.Element element)
        {
            Family family = element as Family;
            if (family != null)
            {
                string familyName = family.Name;

                Autodesk.Revit.DB.Document familyDoc = Document.EditFamily(family);
                if (familyDoc != null)
                {
                    string directory = "C:/Temp/";

                    string projectPath = string.Empty;
                    try
                    {
                        projectPath = GetProjectPath(Document);
                    }
                    catch (System.Exception exc)
                    {
                        string test = exc.Message;
                    }
                    if (string.IsNullOrEmpty(projectPath))
                    {
                        projectPath = directory;
                    }
                    // The target folder is created when missing; nothing is saved when the base
                    // folder does not exist.
                    if (!string.IsNullOrEmpty(projectPath) && Directory.Exists(projectPath))
                    {
                        projectPath += @"\ProjectData\Families\";
                        if (!Directory.Exists(projectPath))
                        {
                            Directory.CreateDirectory(projectPath);
                        }
                        if (Directory.Exists(projectPath))
                        {
                            // directory now holds the full path; only its file name is reused with
                            // projectPath.
                            directory = projectPath + familyName + ".rfa";
                            string bestandsnaam = System.IO.Path.GetFileName(directory);
                            string pathname = projectPath + bestandsnaam;
                            try
                            {
                                SaveAsOptions saveopt = new SaveAsOptions();
                                saveopt.OverwriteExistingFile = true;
                                // A failed save is ignored, and opening the file below is still
                                // attempted.
                                familyDoc.SaveAs(pathname, saveopt);
                            }
                            catch (System.Exception)
                            {
                            }

                            try
                            {
                                m_uiApp.OpenAndActivateDocument(pathname);
                            }
                            catch (System.Exception exc)
                            {
                                string test = exc.Message;
                            }
                            return Autodesk.Revit.UI.Result.Succeeded;
                            
                        }
                    }
                }
            }
            else if (element != null && element.IsValidObject && ZenneZo.Utils.ElementIsSystemFamily(element))
            {
                string infotekst = "Een System Family kan worden aangepast via het Revit commando 'Edit Type' bij de Properties dialoog.";
                TaskDialog taskdialog = new TaskDialog("Family bewerken");
                taskdialog.MainInstruction = "System Family aanpassen via Edit Type";
                taskdialog.MainContent = infotekst;
                taskdialog.CommonButtons = TaskDialogCommonButtons.Ok;
                taskdialog.DefaultButton = TaskDialogResult.Ok;
                taskdialog.Show();
            }

            return Autodesk.Revit.UI.Result.Failed;
        }

        /// <summary>
        /// Starts placement of a family type or a system type. For a family, the symbol named name
        /// is chosen, or the first one when name is empty. When no symbol matches, the last symbol
        /// visited is used.
        /// </summary>
        public Autodesk.Revit.UI.Result PlaatsFamily(Autodesk.Revit.DB.Element element, string name = "")
        {
            Family family = element as Family;
            if (family != null)
            {
                FamilySymbol gesymbol = null;
                foreach (ElementId elid in family.GetFamilySymbolIds())
                {
                    ElementType famsym = Document.GetElement(elid) as ElementType;
                    if (famsym != null)
                    {
                        gesymbol = famsym as FamilySymbol;
                        if (string.IsNullOrEmpty(name))
                        {
                            break;
                        }
                        else
                        {
                            if (name.Equals(gesymbol.Name))
                            {
                                break;
                            }
                        }
                    }
                }
                if (gesymbol != null)
                {
                    // Activation runs in its own committed transaction, before the placement
                    // request is posted.
                    DBBTransaction.Create(Document, "SOLRADEX: Activeer Family-symbool");
                    DBBTransaction.Start();
                    if (gesymbol.IsActive != true)
                    {
                        gesymbol.Activate();
                    }
                    DBBTransaction.Commit();

                    bool succes = true;
                    //Place the family.
                    try
                    {
                        UiDocument.PostRequestForElementTypePlacement(gesymbol);

                    }
                    catch (System.Exception exc)
                    {
                        string test = exc.Message;
                        succes = false;
                    }
                    if (!succes)
                    {
                        string uitleg = "Dit element kan niet geplaatst worden.";
                        // Profile families get a specific explanation in the message.
                        if (gesymbol != null && gesymbol.Category.Name.ToString() == "Profiles")
                        {
                            uitleg = "Een Profile Family is een Family die een 2D veelhoek bevat en kan alleen toegepast worden als een profieldefinitie (snede) voor allerlei lijnvormige families. Een Profile Family kan niet los geplaatst worden in een Revit model.";
                        }
                        TaskDialog msgBox = new TaskDialog("Family plaatsen");
                        msgBox.MainInstruction = "Plaats Family in het model";
                        msgBox.MainContent = uitleg;
                        msgBox.CommonButtons = TaskDialogCommonButtons.Ok;
                        msgBox.DefaultButton = TaskDialogResult.Ok;
                        msgBox.Show();
                    }

                    if (succes)
                    {
                        return Autodesk.Revit.UI.Result.Succeeded;
                    }
                    else
                    {
                        return Autodesk.Revit.UI.Result.Failed;
                    }
                }
            }
            else if (element.Category != null)
            {
                // System types are recognised by a substring of their class name, then confirmed
                // by the matching cast.
                string ingevoerdetypeofklasse = element.GetType().Name;
                if (!string.IsNullOrEmpty(ingevoerdetypeofklasse))
                {
                    if (ingevoerdetypeofklasse.Contains("Wall"))
                    {
                        WallType el1wt = element as WallType;
                        if (el1wt != null)
                        {
                            UiDocument.PostRequestForElementTypePlacement(el1wt);
                            return Autodesk.Revit.UI.Result.Succeeded;
                        }
                    }
                    else if (ingevoerdetypeofklasse.Contains("Floor"))
                    {
                        FloorType el1ft = element as FloorType;
                        if (el1ft != null)
                        {
                            UiDocument.PostRequestForElementTypePlacement(el1ft);
                            return Autodesk.Revit.UI.Result.Succeeded;
                        }
                    }
                    else if (ingevoerdetypeofklasse.Contains("Roof"))
                    {
                        RoofType el1rt = element as RoofType;
                        if (el1rt != null)
                        {
                            UiDocument.PostRequestForElementTypePlacement(el1rt);
                            return Autodesk.Revit.UI.Result.Succeeded;
                        }
                    }
                    else if (ingevoerdetypeofklasse.Contains("Ceiling"))
                    {
                        CeilingType el1ct = element as CeilingType;
                        if (el1ct != null)
                        {
                            UiDocument.PostRequestForElementTypePlacement(el1ct);
                            return Autodesk.Revit.UI.Result.Succeeded;
                        }
                    }
                }
            }
            else
            {
                // Elements without a category post a fixed command id to the application.
                const int rvtPostableCommand_Idling = 42058;
                RevitCommandId toebehren = RevitCommandId.LookupPostableCommandId((PostableCommand)rvtPostableCommand_Idling);
                UiApplication.PostCommand(toebehren);
                return Autodesk.Revit.UI.Result.Succeeded;
            }

            return Autodesk.Revit.UI.Result.Failed;
        }
        /// <summary>
        /// Wijzigt de naam van een family met de opgegeven nieuwe naam.
        /// </summary>
        /// <param name="doc">Document dat gebruikt wordt voor het overschrijven, het huidige project of een family doc</param>
        /// <param name="element">de family of het type element waarvan de naam overschreven moet worden</param>
        /// <param name="newname">de nieuwe naam van het element</param>

        public Autodesk.Revit.UI.Result RenameFamily(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Element element, string newname)
        {
            // Points Document at doc and delegates the rename, with its transaction name, to
            // Utils.RenameFamily.
            bool OverschrijvenGelukt = false;
            if (element != null && element.IsValidObject)
            {
                Document = doc;
                OverschrijvenGelukt = Utils.RenameFamily(Document, element, newname, "SOLRADEX: Familynaam wijzigen");
            }
            if (OverschrijvenGelukt)
            {
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
        }

        /// <summary>
        /// Verwijdert de family uit het document, het huidige project of een open family doc
        /// </summary>
        /// <param name="doc">Het document van het element</param>
        /// <param name="elem">het te verwijderen element</param>
        /// <returns></returns>

        public Autodesk.Revit.UI.Result VerwijderFamily(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Element elem)
        {
            // Points Document at doc and delegates deletion to ZenneZo.Utils.DeleteFamily, with
            // the element name in the transaction name. A failure shows a dialog naming the
            // element.
            bool verwijderGelukt = false;
            if (elem != null && elem.IsValidObject)
            {
                Document = doc;
                if (elem != null && elem.IsValidObject)
                {
                    string naamElem = elem.Name;
                    string DBBTransactienaam = "SOLRADEX: Family verwijderen";
                    if (!string.IsNullOrEmpty(naamElem))
                    {
                        DBBTransactienaam = "SOLRADEX: Verwijder " + naamElem;
                    }
                    verwijderGelukt = ZenneZo.Utils.DeleteFamily(Document, elem, DBBTransactienaam);
                    if (!verwijderGelukt)
                    {
                        string infotekst = "De Family kan niet verwijderd worden.";
                        if (elem != null && !string.IsNullOrEmpty(elem.Name))
                        {
                            infotekst = "De Family:\n" + elem.Name + "\nkan niet verwijderd worden.\n";
                        }
                        TaskDialog taskdialog = new TaskDialog("Family verwijderen");
                        taskdialog.MainInstruction = "Family verwijderen niet gelukt";
                        taskdialog.MainContent = infotekst;
                        taskdialog.CommonButtons = TaskDialogCommonButtons.Ok;
                        taskdialog.DefaultButton = TaskDialogResult.Ok;
                        taskdialog.Show();
                    }
                }
            }
            if (verwijderGelukt)
            {
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
        }

        /// <summary>
        /// Get arrowhead
        /// </summary>
        /// <param name="doc">document</param>
        /// <param name="ArrowHeadName">naam</param>

        private ElementId GetArrowHead(Autodesk.Revit.DB.Document doc, string ArrowHeadName)
        {
            // Finds the arrowhead type among element types whose family name equals "Arrowhead",
            // taking the first by default. "None" (also used for an empty name) yields
            // InvalidElementId. Otherwise the first type whose name starts with ArrowHeadName,
            // ignoring case, replaces the default.
            if (doc == null || doc.IsValidObject == false)
            {
                return null;
            }

            if (string.IsNullOrEmpty(ArrowHeadName))
            {
                // niet gevonden dan none
                ArrowHeadName = "None";
            }

            ParameterValueProvider pvp = new ParameterValueProvider(new ElementId(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM));
            FilterStringRuleEvaluator evaluator = new FilterStringEquals();
            ElementParameterFilter filter1 = new ElementParameterFilter(new FilterStringRule(pvp, evaluator, "Arrowhead"));
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(ElementType)).WherePasses(filter1);
            ElementId foundArrow = collector.ToElementIds().ElementAt(0);

            if (ArrowHeadName == "None")
            {
                foundArrow = ElementId.InvalidElementId;
            }
            else
            {
                foreach (Element pPunten in collector)
                {
                    if (pPunten.Name.StartsWith(ArrowHeadName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        foundArrow = pPunten.Id;
                        break;
                    }

                }
            }

            return foundArrow;
        }
        
        /// <summary>
        /// Change Tick Marks bij alle geselecteerde maatlijnen
        /// </summary>
        /// <param name="doc">document waarbinnen deze wijzigingen gedaan gaan worden, nu alleen het projectdocument</param>
        /// <param name="TickMarkName">de naam passend bij het aangebrachte punttype: None, standaard, grote punt</param>
        /// <param name="styletype">Er kan een keuze worden gemaakt of deze aanpassing miv. diameter/lineair/angular wordt toegepast</param>
        /// <returns></returns>

        public Autodesk.Revit.UI.Result ChangeDimensionTickMarks(Autodesk.Revit.DB.Document doc, string TickMarkName, DimensionStyleType styletype = DimensionStyleType.Linear)
        {
            // Sets the tick mark on dimension types: those of the selected dimensions, or of every
            // dimension when nothing is selected. Each type is handled once, and only when it has
            // the requested style type. One transaction is committed when at least one tick mark
            // changed, and rolled back otherwise.
            Autodesk.Revit.UI.Result retval = Autodesk.Revit.UI.Result.Failed;
            if (doc == null || doc.IsValidObject == false)
            {
                return retval;
            }

            if (string.IsNullOrEmpty(TickMarkName))
            {
                TickMarkName = "None";
            }

            // Get Element ID
            ElementId foundArrow = GetArrowHead(doc, TickMarkName);

            List<Element> AllDimTypes;
            ICollection<ElementId> selected = UiApplication.ActiveUIDocument.Selection.GetElementIds();
            if (selected == null || selected.Count == 0)
            {
                var Alldims = GetElementsOfType(doc, typeof(Dimension));
                AllDimTypes = new List<Element>();
                foreach (Element pDim1 in Alldims)
                {
                    Dimension pDim = (Dimension)pDim1;
                    if (pDim != null)
                    {
                        Element pDimType = pDim.DimensionType;
                        if (AllDimTypes.Count == 0 || AllDimTypes.Contains(pDimType) == false)
                        {
                            AllDimTypes.Add(pDimType);
                        }
                    }
                }
            }
            else
            {
                AllDimTypes = new List<Element>();
                foreach (ElementId sel in selected)
                {
                    Element oModel = doc.GetElement(sel);
                    if (oModel != null)
                    {
                        Dimension pDim = oModel as Dimension;
                        if (pDim != null)
                        {
                            Element pDimType = pDim.DimensionType;
                            if (AllDimTypes.Count == 0 || AllDimTypes.Contains(pDimType) == false)
                            {
                                AllDimTypes.Add(pDimType);
                            }
                        }
                    }
                }
            }

            if (AllDimTypes == null || AllDimTypes.Count == 0)
            { return retval; }
                using (Transaction load = new Transaction(doc, "SOLRADEX: Wijzig markeringen maatlijntypes"))
                {

                int count = 0;

                load.Start();

                foreach (Element elem in AllDimTypes)
                {
                    if (elem != null && elem.IsValidObject)
                    {
                        DimensionType dt = elem as DimensionType;
                        if (dt != null && dt.IsValidObject)
                        {
                            if (dt != null)
                            {
                                //filter for selected DimensionStyleType
                                if (dt.StyleType == styletype)
                                {
                                    try
                                    {
                                        Parameter par = dt.get_Parameter(BuiltInParameter.DIM_TICK_MARK);
                                        if (par != null && par.IsReadOnly)
                                        {
                                            continue;
                                        }

                                        string fdt = par.AsValueString();
                                        if (string.IsNullOrEmpty(fdt))
                                        {
                                            continue;
                                        }

                                        // A "None" display against a real arrowhead is blanked, so
                                        // the type counts as different.
                                        if (fdt == "None" && foundArrow != ElementId.InvalidElementId)
                                        {
                                            fdt = string.Empty;
                                        }
                                        // Types whose current tick mark name already starts with
                                        // the wanted name are left alone. Example: wanted
                                        // "Diagonal" with current "Diagonal 3mm" is skipped.
                                        if (string.IsNullOrEmpty(fdt) || fdt.StartsWith(TickMarkName, StringComparison.CurrentCultureIgnoreCase) == false)
                                        {
                                            ElementId currentArrow = par.AsElementId();
                                            Element curarrow = doc.GetElement(currentArrow);
                                            if (currentArrow != foundArrow && TickMarkName != fdt)
                                            {
                                                // waarde is anders dan die gezet moet worden 
                                                par.Set(foundArrow);
                                                count++;
                                            }
                                        }

                                        // Ordinate settings get the same arrowhead as their origin
                                        // mark. These changes do not add to count, which alone
                                        // decides between commit and rollback.
                                        if (dt.CanHaveOrdinateDimensionSetting() == true)
                                        {
                                            OrdinateDimensionSetting ods = dt.GetOrdinateDimensionSetting();
                                            if (ods != null)
                                            {
                                                ods.OriginTickMarkId = foundArrow;
                                                dt.SetOrdinateDimensionSetting(ods);
                                            }
                                        }
                                    }
                                    catch (System.Exception exc)
                                    {
                                        string test = exc.Message;
                                    }
                                }
                            }
                        }
                    }
                }
                if (load != null)
                {
                    if (load.HasStarted())
                    {
                        if (count > 0)
                        {
                            load.Commit();
                            retval = Autodesk.Revit.UI.Result.Succeeded;
                        }
                        else
                        {
                            load.RollBack();
                        }
                    };
                }
            }
            return retval;
        }
        /// <summary>
        /// Change Arrowheads bij alle geselecteerde independent tags
        /// </summary>
        /// <param name="ArrowHeadName">naam</param>
        /// <returns></returns>
        public Autodesk.Revit.UI.Result ChangeTagLeaderArrowHeads(Autodesk.Revit.DB.Document doc, string ArrowHeadName)
        {
            // Sets the leader arrowhead on every type in the family of each tag: the selected
            // tags, or all independent tags when nothing is selected. Selected elements that are
            // not tags are skipped by the cast. The transaction commits only when something
            // changed.
            Autodesk.Revit.UI.Result retval = Autodesk.Revit.UI.Result.Failed;
            if (doc == null || doc.IsValidObject == false)
            {
                return retval;
            }

            if (string.IsNullOrEmpty(ArrowHeadName))
            {
                ArrowHeadName = "None";
            }
            // Get Element ID
            ElementId foundArrow = GetArrowHead(doc, ArrowHeadName);

            using (Transaction load = new Transaction(doc, "SOLRADEX: Wijzig aanwijspijlen labeltypes"))
            {

                int count = 0;

                // The transaction starts before the tags are gathered; the rollback below closes
                // it when nothing changed.
                load.Start();
                //lege selectie == alle beschikbare

                List<Element> AllTags;
                ICollection<ElementId> selected = UiApplication.ActiveUIDocument.Selection.GetElementIds();
                if (selected == null || selected.Count == 0)
                {
                    AllTags = GetElementsOfType(doc, typeof(IndependentTag)).ToList();
                }
                else
                {
                    AllTags = new List<Element>();
                    foreach (ElementId sel in selected)
                    {
                        Element oModel = doc.GetElement(sel);
                        AllTags.Add(oModel);
                    }
                }

                foreach (Element elem in AllTags)
                {
                    if (elem != null && elem.IsValidObject)
                    {

                        IndependentTag tag = elem as IndependentTag;
                        if (tag != null && tag.IsValidObject)
                        {
                            // The tag's own type leads to its family, and every type of that
                            // family is updated, not only the one in use.
                            FamilySymbol elementType = doc.GetElement(tag.GetTypeId()) as FamilySymbol;
                            ISet<ElementId> Ids = elementType.Family.GetFamilySymbolIds();

                            if (Ids != null && Ids.Count > 0)
                            {
                                foreach (ElementId Id in Ids)
                                {
                                    try
                                    {
                                        elementType = doc.GetElement(Id) as FamilySymbol;
                                        if (elementType == null || elementType.IsValidObject == false)
                                        {
                                            continue;
                                        }

                                        Parameter par = elementType.get_Parameter(BuiltInParameter.LEADER_ARROWHEAD);
                                        if (par != null && par.IsReadOnly)
                                        {
                                            continue;
                                        }

                                        // Only types whose parameter has a value are compared and
                                        // changed.
                                        if (par != null && par.HasValue == true)
                                        {
                                            string fdt = par.AsValueString();
                                            if (fdt == "None" && foundArrow != ElementId.InvalidElementId)
                                            {
                                                fdt = string.Empty;
                                            }
                                            if (string.IsNullOrEmpty(fdt) || fdt.StartsWith(ArrowHeadName, StringComparison.CurrentCultureIgnoreCase) == false)
                                            {
                                                par.Set(foundArrow);
                                                count++;
                                            }
                                        }
                                    }
                                    catch (System.Exception exc)
                                    {
                                        string test = exc.Message;
                                    }
                                }
                            }
                        }
                    }
                }

                if (load != null)
                {
                    if (load.HasStarted())
                    {
                        if (count > 0)
                        {
                            load.Commit();
                            retval = Autodesk.Revit.UI.Result.Succeeded;
                        }
                        else
                        {
                            load.RollBack();
                        }
                    };
                }
            }
            return retval;
        }
        /// <summary>
        /// Change Arrowheads bij alle geselecteerde text notes
        /// </summary>
        /// <param name="ArrowHeadName">naam</param>
        /// <returns></returns>

        public Autodesk.Revit.UI.Result ChangeTextLeaderArrowHeads(Autodesk.Revit.DB.Document doc, string ArrowHeadName)
        {
            // Same pattern for text note types: those of the selected text notes, or of all text
            // notes when nothing is selected, each type once.
            Autodesk.Revit.UI.Result retval = Autodesk.Revit.UI.Result.Failed;
            if (doc == null || doc.IsValidObject == false)
            {
                return retval;
            }

            if (string.IsNullOrEmpty(ArrowHeadName))
            {
                ArrowHeadName = "None";
            }
            // Get Element ID
            ElementId foundArrow = GetArrowHead(doc, ArrowHeadName);

            List<Element> AllTexts;
            ICollection<ElementId> selected = UiApplication.ActiveUIDocument.Selection.GetElementIds();
            if (selected == null || selected.Count == 0)
            {
                var Alldims = GetElementsOfType(doc, typeof(TextNote));
                AllTexts = new List<Element>();
                foreach (Element pText1 in Alldims)
                {
                    TextNote pText = (TextNote)pText1;
                    if (pText != null)
                    {
                        Element pDimType = pText.TextNoteType;
                        if (AllTexts.Count == 0 || AllTexts.Contains(pDimType) == false)
                        {
                            AllTexts.Add(pDimType);
                        }
                    }
                }
            }
            else
            {
                AllTexts = new List<Element>();
                foreach (ElementId sel in selected)
                {
                    Element oModel = doc.GetElement(sel);
                    if (oModel != null)
                    {
                        TextNote pText = oModel as TextNote;
                        if (pText != null)
                        {
                            Element pDimType = pText.TextNoteType;
                            if (AllTexts.Count == 0 || AllTexts.Contains(pDimType) == false)
                            {
                                AllTexts.Add(pDimType);
                            }
                        }
                    }
                }
            }

            if (AllTexts == null || AllTexts.Count == 0)
            { return retval; }

                using (Transaction load = new Transaction(doc, "SOLRADEX: Wijzig aanwijspijlen teksttypes"))
                {

                int count = 0;

                load.Start();

                foreach (Element elem in AllTexts)
                {
                    if (elem != null && elem.IsValidObject)
                    {
                        TextNoteType tnt = elem as TextNoteType;
                        if (tnt != null && tnt.IsValidObject)
                        {
                            if (tnt != null)
                            {
                                try
                                {
                                    Parameter par = tnt.get_Parameter(BuiltInParameter.LEADER_ARROWHEAD);
                                    if (par != null && par.IsReadOnly)
                                    {
                                        continue;
                                    }

                                    string fdt = par.AsValueString();
                                    if (fdt == "None" && foundArrow != ElementId.InvalidElementId)
                                    {
                                        fdt = string.Empty;
                                    }
                                    if (string.IsNullOrEmpty(fdt) || fdt.StartsWith(ArrowHeadName, StringComparison.CurrentCultureIgnoreCase) == false)
                                    {
                                        ElementId currentArrow = par.AsElementId();
                                        Element curarrow = doc.GetElement(currentArrow);
                                        if (currentArrow != foundArrow && ArrowHeadName != fdt)
                                        {
                                            par.Set(foundArrow);
                                            count++;
                                        }
                                    }

                                }
                                catch (System.Exception exc)
                                {
                                    string test = exc.Message;
                                }
                            }
                        }
                    }
                }

                if (load != null)
                {
                    if (load.HasStarted())
                    {
                        if (count > 0)
                        {
                            load.Commit();
                            retval = Autodesk.Revit.UI.Result.Succeeded;
                        }
                        else
                        {
                            load.RollBack();
                        }
                    };
                }
            }
            return retval;
        }

        /// <summary>
        /// Geeft de voorbeeldafbeelding van een family of type.
        /// </summary>
        /// <param name="doc">Het document.</param>
        /// <param name="name">Naam van het element.</param>
        /// <param name="elem">Het element, of null om op naam te zoeken.</param>
        /// <returns></returns>
        public static System.Drawing.Bitmap GetBitmapImage(Autodesk.Revit.DB.Document doc, 
            string name, Autodesk.Revit.DB.Element elem)
        {
            // Returns a 200 by 200 preview of an element's type. Without elem, the element is
            // looked up by exact name among families and wall, floor, roof and ceiling types. For
            // a family, an instance whose type or symbol name is contained in name (ignoring case)
            // supplies the type; wall, floor, ceiling and roof types give their own preview.
            // Returns null when nothing fits.
            System.Drawing.Bitmap retval = null;
            System.Drawing.Size atuview = new System.Drawing.Size(200, 200);

            if (doc == null)
            {
                return retval;
            }

            Element anyelement = null;
            if (elem != null)
            {
                anyelement = elem;
            }
            else
            {
                List<Element> ListRevFamilies = AllFamiliesCollector(doc);
                foreach (Element elemfam in ListRevFamilies)
                {
                    if (elemfam.Name == name)
                    {
                        anyelement = elemfam;
                        break;
                    }
                }
            }
            if (anyelement == null)
            {
                return retval;
            }
            FamilyInstance instance = null;
            Family family = null;
            if (anyelement.GetType() == typeof(Family))
            {
                family = anyelement as Family;
            }

            if (instance != null)
            {
                ElementId familyTypeId = instance.GetTypeId();
                if (familyTypeId == null)
                {
                    return retval;
                }
                ElementType anytype = doc.GetElement(familyTypeId) as ElementType;
                if (anytype != null)
                {
                    retval = anytype.GetPreviewImage(atuview);
                    return retval;
                }
            }
            else if (family != null)
            {
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                collector.OfClass(typeof(FamilyInstance));
                foreach (FamilyInstance pPunten in collector)
                {
                    if (name.IndexOf(pPunten.Name, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
                        name.IndexOf(pPunten.Symbol.Name, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        anyelement = pPunten;
                        break;
                    }
                }
                // If no instance matched, anyelement is still the family, and the lookup below
                // goes through that family's type id.
                ElementId familyTypeId = anyelement.GetTypeId();
                if (familyTypeId == null)
                {
                    return retval;
                }
                ElementType anytype = doc.GetElement(familyTypeId) as ElementType;
                if (anytype != null)
                {
                    retval = anytype.GetPreviewImage(atuview);
                    return retval;
                }
            }
            else if (anyelement.Category != null)
            {
                ElementId typeId;
                ElementType anytype = null;
                string ingevoerdetypeofklasse = anyelement.GetType().Name;
                if (!string.IsNullOrEmpty(ingevoerdetypeofklasse))
                {
                    if (ingevoerdetypeofklasse.Contains("Wall"))
                    {
                        WallType walltype = anyelement as WallType;
                        if (walltype != null)
                        {
                            retval = walltype.GetPreviewImage(atuview);
                            return retval;
                        }
                    }
                    else if (ingevoerdetypeofklasse.Contains("Floor"))
                    {
                        FloorType floortype = anyelement as FloorType;
                        if (floortype != null)
                        {
                            retval = floortype.GetPreviewImage(atuview);
                            return retval;
                        }
                    }
                    else if (ingevoerdetypeofklasse.Contains("Ceiling"))
                    {
                        CeilingType floortype = anyelement as CeilingType;
                        if (floortype != null)
                        {
                            retval = floortype.GetPreviewImage(atuview);
                            return retval;
                        }
                    }
                    else if (ingevoerdetypeofklasse.Contains("Roof"))
                    {
                        RoofType rooftype = anyelement as RoofType;
                        if (rooftype != null)
                        {
                            retval = rooftype.GetPreviewImage(atuview);
                            return retval;
                        }
                    }
                }
                else
                {
                    //direct maatlijn/tag/tekst
                    typeId = anyelement.GetTypeId();
                    if (typeId == null || ZenneZo.Utils.GetIdValue(typeId) < 0)
                    { return retval; }
                    anytype = doc.GetElement(typeId) as ElementType;
                }
                if (anytype != null)
                {
                    retval = anytype.GetPreviewImage(atuview);
                    return retval;
                }
            }
            else
            {
                return retval;
            }

            return retval;
        }
        #endregion

        #region FamilyCommon

        /// <summary>
        /// Display record for one model or detail group: id, name, and whether it is a model group.
        /// </summary>
        public class GroupRecord
        {
            
            #region grouprecord
            private ElementId nr;
            private string name;

            public ElementId GroupId
            {
                get
                {
                    return nr;
                }
                set
                {
                    nr = value;
                }
            }

            private bool m_ModelGroup = true;
            public bool ModelGroup
            {
                get
                {
                    return m_ModelGroup;
                }
                set
                {
                    m_ModelGroup = value;
                }
            }

            public string GroupName
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }
            #endregion grouprecord
        }
        /// <summary>
        /// Display record for one family or system type in the browser. The Family setter derives
        /// placement, the work-plane flag, manufacturer and name.
        /// </summary>
        public class FamilyRecord
        {

            #region Familyrecord

            private ElementId nr;
            private string name;
            private string category;
            private bool m_WorkPlaneBased;
            private string fabrikant;
            private FamilyInstance familyinstance;
            private Autodesk.Revit.DB.Family family;
            private Autodesk.Revit.DB.Element element;
            private bool m_ShortName = true;

            public ElementId FamilyNumber
            {
                get
                {
                    return nr;
                }
                set
                {
                    nr = value;
                }
            }

            public string FamilyCategory
            {
                get
                {
                    return category;
                }
                set
                {
                    category = value;
                }
            }

            public bool WorkPlaneBased
            {
                get
                {
                    return m_WorkPlaneBased;
                }
            }

            public string Fabrikant
            {
                get
                {
                    return fabrikant;
                }
                set
                {
                    fabrikant = value;
                }
            }

            public string TabHeader
            {
                get
                {
                    // Computed on each read from the stored category.
                    return FamilyCommon.GetTabHeader(category);
                }
            }

            public string FamilyName
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                    // Every name assignment is also fed to the record's own builder, which is
                    // separate from the shared one.
                    familynameopbouw.FamilyName = name;
                }
            }

            public string FamilyCaption
            {
                get
                {
                    return name.Trim();
                }
            }

            private converteer.FamilyNameOpbouw familynameopbouw = new converteer.FamilyNameOpbouw();

            public converteer.FamilyNameOpbouw Familynameopbouw
            {
                get
                {
                    return familynameopbouw;
                }
            }

            public FamilyInstance FamilyInstance
            {
                get
                {
                    return familyinstance;
                }
                set
                {
                    familyinstance = value;
                }
            }

            public Family Family
            {
                get
                {
                    return family;
                }
                // Hosting comes from FAMILY_HOSTING_BEHAVIOR, and a "_FB_" marker turns an
                // unhosted result into face-based. Unhosted families then use the work-plane
                // parameter or a "_WPB_" marker to choose between flat and work-plane-flat
                // placement.
                set
                {
                    family = value;
                    if (family != null)
                    {
                        string famname = family.Name;
                        Autodesk.Revit.DB.FamilyHostingBehavior hosting = Autodesk.Revit.DB.FamilyHostingBehavior.None;
                        Parameter parhosting = Family.get_Parameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR);
                        if (parhosting != null)
                        {
                            hosting = (FamilyHostingBehavior)parhosting.AsInteger();
                        }
                        if (hosting == FamilyHostingBehavior.None)
                        {
                            if (famname.Contains("_UN_"))//unhosted
                            {
                                hosting = Autodesk.Revit.DB.FamilyHostingBehavior.None;
                            }
                            if (famname.Contains("_FB_"))//facebased
                            {
                                hosting = Autodesk.Revit.DB.FamilyHostingBehavior.Face;
                            }
                        }
                        if (hosting == FamilyHostingBehavior.None)
                        {
                            PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.PlatteWandPlaatsing;                            
                        }
                        else if (hosting == FamilyHostingBehavior.Wall)
                        {
                            PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Wand;
                        }
                        else if (hosting == FamilyHostingBehavior.Ceiling)
                        {
                            PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Plafond;
                        }
                        else if (hosting == FamilyHostingBehavior.Floor)
                        {
                            PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Vloer;
                        }
                        else if (hosting == FamilyHostingBehavior.Roof)
                        {
                            PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Dakvlak;
                        }
                        else if (hosting == FamilyHostingBehavior.Face)
                        {
                            PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.FaceBasedFamilietype;
                        }
                        if (hosting == FamilyHostingBehavior.None)
                        {
                            Parameter par2 = Family.get_Parameter(BuiltInParameter.FAMILY_WORK_PLANE_BASED);
                            int parwpb = 0;
                            if (par2 != null)
                            {
                                parwpb = par2.AsInteger();
                            }
                            if (parwpb == 0)
                            {
                                if (famname.Contains("_UN_"))//unhosted
                                {
                                    parwpb = 0;
                                }
                                if (famname.Contains("_WPB_"))//workplanebased
                                {
                                    parwpb = 1;
                                }
                            }

                            if (parwpb == 0)
                            {
                                PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.PlatteWandPlaatsing;
                                m_WorkPlaneBased = false;
                            }
                            else if (parwpb == 1)
                            {
                                PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.GebaseerdPlatteWand;
                                m_WorkPlaneBased = true;
                            }
                        }
                        // Unhosted NLRS tag families get a tag placement only while the shared
                        // builder's category code is "_TAG", so the result depends on the name
                        // most recently parsed there.
                        string naamcontrol = famname.ToUpper();
                        if (naamcontrol.StartsWith("NLRS") && hosting == FamilyHostingBehavior.None)
                        {
                            if (naamcontrol.Contains("_TAG-") || naamcontrol.Contains("_TAG_"))
                            {
                                string nltag = famname;
                                string famcat = family.FamilyCategory.Name;
                                string hostcat = string.Empty;
                                hostcat = CategorieMappingProvider.GeefTagHostingNLRS(famcat);
                                if (!string.IsNullOrEmpty(hostcat))
                                {
                                    if (hostcat.StartsWith("TAG_") || hostcat.StartsWith("TAG-"))
                                    {
                                        hostcat = hostcat.Remove(0, 4);
                                    }
                                }
                                if (string.IsNullOrEmpty(hostcat))
                                {
                                    hostcat = nltag.Remove(0, (nltag.ToUpper().IndexOf("_TAG-") + 5));
                                    hostcat = hostcat.Remove(hostcat.IndexOf("_"));
                                }
                                if (!string.IsNullOrEmpty(hostcat))
                                {
                                    if (converteer.FamilynameOpbouw.CategoryCode == "_TAG")
                                    {
                                        if (hostcat == "MC")
                                        {
                                            PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.MulticategorieTag;
                                        }
                                        else
                                        {
                                            PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.CategorieTag;
                                        }
                                    }
                                }
                            }
                        }
                        // Manufacturer and name are set last; setting FamilyName also updates the
                        // record's builder.
                        Parameter par3 = Family.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                        if (par3 != null)
                        {
                            Fabrikant = par3.AsString();
                        }

                        FamilyName = family.Name;
                    }
                }
            }

            public Autodesk.Revit.DB.Element Element
            {
                get
                {
                    return element;
                }
                set
                {
                    element = value;
                }
            }

            public bool ShortName
            {
                get
                {
                    return m_ShortName;
                }
                set
                {
                    m_ShortName = value;
                }
            }

            /// <summary>
            /// Default placement, used until the Family setter chooses one.
            /// </summary>
            private DhRvTemplateFunctionData.HostedPlaatsingsWijze m_PlaatsingsWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.PlatteWandPlaatsing;
            public DhRvTemplateFunctionData.HostedPlaatsingsWijze PlaatsingsWijze
            {
                get
                {
                    return m_PlaatsingsWijze;
                }
                set
                {
                    m_PlaatsingsWijze = value;
                    // Mirrored into the record's builder on every assignment.
                    familynameopbouw.HostedWijze = m_PlaatsingsWijze;
                }
            }

            public bool IsNLRS
            {
                get
                {
                    // Case-sensitive substring test anywhere in the name; FamilyName must not be
                    // null.
                    return (this.FamilyName.IndexOf("NLRS_") > -1);
                }
            }

            public bool IsNLRSen
            {
                get
                {
                    return (this.FamilyName.IndexOf("NLRSen_") > -1);
                }
            }
            public string SfbCode
            {
                get
                {
                    if (IsNLRS)
                    {
                        return familynameopbouw.NlSfbCode;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }

            public string FamilyCaptionTrim
            {
                get
                {
                    string retval = FamilyCaption;
                    bool NLRS = IsNLRS;
                    bool NLRSen = IsNLRSen;
                    // With ShortName on, NLRS names show only the parsed description.
                    if (ShortName && (NLRSen | NLRS))
                    {
                        retval = Familynameopbouw.Omschrijving;
                    }
                    return retval;
                }
            }
            private Autodesk.Revit.DB.Document m_doc;

            public Autodesk.Revit.DB.Document FamilyDoc
            {
                get
                {
                    return m_doc;
                }
                set
                {
                    m_doc = value;
                }
            }
            /// <summary>
            /// Built on each read. Records with a "2D" tab or without a document get no image.
            /// </summary>
            public BitmapImage FamilyImage
            {
                get
                {

                    if (FamilyDoc != null)
                    {
                        if (TabHeader != "2D")
                        {
                            Bitmap fetched_image = null;
                            if (Family != null)
                            {
                                fetched_image = FamilyCommon.GetBitmapImage(FamilyDoc, FamilyCaption, Family);
                            }
                            else if (Element != null)
                            {
                                fetched_image = FamilyCommon.GetBitmapImage(FamilyDoc, FamilyCaption, Element);
                            }
                            return BitmapToImageSource(fetched_image);
                        }
                    }
                    return null;
                }
            }

            /// <summary>
            /// Uses the type mark of a symbol or instance, else the trimmed caption. A value
            /// starting with "Merk " has "Merk" and "merk" removed, and numbers below 100 are
            /// padded to three digits. Example: "Merk 7" gives "007", "Merk 42" gives "042", and
            /// "Merk 123" stays "123".
            /// </summary>
            public string ElementTypeMark
            {
                get
                {
                    Element elementtype = Family;
                    string retval = string.Empty;
                    if (elementtype == null || elementtype.IsValidObject == false)
                    { return retval; }

                    FamilySymbol symbol = null;
                    FamilyInstance instance = elementtype as FamilyInstance;
                    if (instance != null && instance.IsValidObject)
                    {
                        symbol = instance.Symbol;
                    }
                    if (symbol == null)
                    {
                        symbol = elementtype as FamilySymbol;
                    }

                    string eigenschap = string.Empty;
                    if (symbol != null && symbol.IsValidObject)
                    {
                        Autodesk.Revit.DB.Parameter par = symbol.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
                        if (par != null && par.HasValue)
                        {
                            eigenschap = par.AsString();
                        }
                    }
                    else
                    {
                        eigenschap = FamilyCaptionTrim;
                    }

                    if (!string.IsNullOrEmpty(eigenschap))
                    {
                        if (eigenschap.StartsWith("Merk ", StringComparison.CurrentCultureIgnoreCase))
                        {
                            eigenschap = eigenschap.Replace("Merk", "");
                            eigenschap = eigenschap.Replace("merk", "");
                            eigenschap = eigenschap.Trim();
                            int intGetal;
                            if (Int32.TryParse(eigenschap, out intGetal))
                            {
                                if (intGetal < 10)
                                {
                                    eigenschap = "00" + eigenschap;
                                }
                                else if (intGetal < 100)
                                {
                                    eigenschap = "0" + eigenschap;
                                }
                            }
                            retval = eigenschap;
                            return retval;
                        }
                        retval = eigenschap;
                    }

                    return retval;
                }
            }//ElementTypeMark

            #endregion Familyrecord                
        }
        #endregion FamilyCommon
    }
}
