/*
 * Runs two batch jobs inside a Revit session, chosen by the selected tab: merging existing DHG
 * geometry files with Revit families into an output folder, and exporting a folder of families
 * straight to DHG files. btnConvert_Click checks the fields of the active tab, locks the inputs
 * through enableKnoppen, then calls Voeg3DModellenSamen or BatchRfaNaarDhg on the UI thread. Both
 * jobs report progress and completion through the VoortgangUpdate and ConversieKlaar events, whose
 * handlers move the progress bar, unlock the inputs and show a summary dialog. The merge job can
 * first refresh families and build new family files from catalog text files. For each DHG it then
 * rebuilds or fills the 3D model and moves scale levels between the 3D and 2.5D models, writing a
 * semicolon-separated text log and an SQLite record when logging is on. The Application property
 * must be set before any conversion, because every document open and purge goes through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using LorsaLin;
using ZenneZo;
using DhRevitDBBCommon;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhRevitCommonUI;
using System.Globalization;
using DhAppDhInfoLos;

namespace ZenmeRio
{
    public partial class BatchConverterForm : Form
    {
        /// <summary>
        /// Column separator of the text log. LogKopRegel writes twelve header columns with it, and
        /// each processed DHG appends its values in the same way.
        /// </summary>
        private static string kLogFileSeparator = ";";
        /// <summary>
        /// Joins several material codes inside the single materials column, so the ';' column
        /// layout stays intact.
        /// </summary>
        private static string kLogMaterialenSeparator = "|";
        /// <summary>
        /// Joins several messages inside the last log column; VoegToeAanLogMeldingen uses it
        /// between entries.
        /// </summary>
        private static string kLogMeldingenSeparator = "|";

        /// <summary>
        /// Busy flag. enableKnoppen sets it to the inverse of its argument, so it is true while the
        /// inputs are locked. The close button and FormClosing read it.
        /// </summary>
        private bool mConverting = false;
        /// <summary>
        /// Together with weGaanConverteren, records on which tab the user last picked a folder. The
        /// browse handlers set them, and the two TextChanged handlers near the end read them to
        /// clear the other tab's fields.
        /// </summary>
        private bool weGaanSamenvoegen = false;
        private bool weGaanConverteren = false;

        /// <summary>
        /// Raised with a whole percentage after each file handled; btnConvert_Click attaches
        /// mConverter_VoortgangUpdate the first time it runs.
        /// </summary>
        public event VoortgangUpdateEventHandler VoortgangUpdate;
        /// <summary>
        /// Does nothing when no handler is attached. It is virtual, so a derived form can intercept
        /// progress before it is raised.
        /// </summary>
        public virtual void OnVoortgangUpdate(VoortgangUpdateEventArgs e)
        {
            if (VoortgangUpdate != null)
                VoortgangUpdate(this, e);
        }

        public delegate void VoortgangUpdateEventHandler(object sender, VoortgangUpdateEventArgs e);

        /// <summary>
        /// Raised once at the end of each batch with the number of files written. The validation
        /// exits in btnConvert_Click and the failed family refresh also raise it, with 0.
        /// </summary>
        public event ConversieKlaarEventHandler ConversieKlaar;
        public virtual void OnConversieKlaar(ConversieKlaarEventArgs e)
        {
            if (ConversieKlaar != null)
                ConversieKlaar(this, e);
        }
        public delegate void ConversieKlaarEventHandler(object sender, ConversieKlaarEventArgs e);

        /// <summary>
        /// Revit session used to open family documents and release API objects; it stays null until
        /// the host assigns it.
        /// </summary>
        private Autodesk.Revit.ApplicationServices.Application mApplication;
        public Autodesk.Revit.ApplicationServices.Application Application
        {
            get
            {
                return mApplication;
            }
            set
            {
                mApplication = value;
            }
        }
        /// <summary>
        /// Created in code rather than with the layout; it puts an error icon next to path boxes
        /// that fail validation and is cleared at the start of each run.
        /// </summary>
        private ErrorProvider errorProvider1 = new ErrorProvider();


        /// <summary>
        /// Builds the layout, then overrides some checkbox states and fills default folders for the
        /// merge tab. The export tab's paths start empty.
        /// </summary>
        public BatchConverterForm()
        {
            InitializeComponent();
            cbSchrijfLog.Checked = false;
            cbCheckSubcategory.Checked = false;

            // The environment variable DH_SLUISMUIS_MAP, when set, replaces the default input
            // folder; otherwise a fixed network folder is used.
            txtPath.Text = Environment.GetEnvironmentVariable("DH_SLUISMUIS_MAP") ?? "N:\\Afdeling\\CAD\\SluisMuis";
            txtFamiliesPath.Text = @"\\fileserver.example\Gedeeld\Projecten\Revit 3D\CAD\KoppelSokkelCAD";
            txtOutputPath.Text = @"N:\Afdeling\CAD\Voorportaal";
            txtLogPath.Text = @"N:\Afdeling\CAD\ConversieLog";

            cbForceer2D5naar3D.Checked = true;

            // Prepares the native libraries that the geometry classes rely on, once per form
            // instance and before any conversion can start.
            DhConfiguratie.InitieerUnmanagedDlls();
        }

        /// <summary>
        /// Sets Cancel to false only when the user closes the form while no batch is running. In
        /// every other case the flag is left as it arrived.
        /// </summary>
        private void BatchConverterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if ((e.CloseReason == CloseReason.UserClosing) && (!mConverting))
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Hides the form instead of closing it, so the same instance keeps its settings and can be
        /// shown again; clicks are ignored while converting. The form's CancelButton also routes
        /// Escape here.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (!mConverting)
                Hide();
        }

        /// <summary>
        /// Each browse handler shares folderBrowserDialog1, so it resets the description and opens
        /// at the folder now in its text box. Only on OK does it store the chosen folder and update
        /// the tab flags.
        /// </summary>
        private void btnBrowseInput_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.Description = "Map met DHG en RFA bestanden (Input)";
            folderBrowserDialog1.SelectedPath = txtPath.Text;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // A folder picked on the merge tab marks that tab as the one in use.
                weGaanSamenvoegen = true;
                weGaanConverteren = false;
                txtPath.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void btnBrowseRevitFam_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.Description = "Map met Revit RFA bestanden (Input)";
            folderBrowserDialog1.SelectedPath = txtFamiliesPath.Text;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                weGaanSamenvoegen = true;
                weGaanConverteren = false;
                txtFamiliesPath.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void btnBrowseOutput_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.Description = "Output Path";
            folderBrowserDialog1.SelectedPath = txtOutputPath.Text;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                weGaanSamenvoegen = true;
                weGaanConverteren = false;
                txtOutputPath.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void btnBrowseRevitFam2_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.Description = "Map met Revit RFA bestanden (Input)";
            folderBrowserDialog1.SelectedPath = txtFamiliesPath2.Text;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // A folder picked on the export tab marks that tab as the one in use, the reverse
                // of the merge handlers.
                weGaanSamenvoegen = false;
                weGaanConverteren = true;
                txtFamiliesPath2.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void btnBrowseSave2_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.Description = "Map voor opslaan DHG bestanden (Save)";
            folderBrowserDialog1.SelectedPath = txtOutputPath2.Text;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                weGaanSamenvoegen = false;
                weGaanConverteren = true;
                txtOutputPath2.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void btnBrowseLog_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.Description = "Locatie LOG bestanden (Save)";
            folderBrowserDialog1.SelectedPath = txtLogPath.Text;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // The log folder belongs to the merge tab, so it sets the same flags as the other
                // merge-tab browse handlers.
                weGaanSamenvoegen = true;
                weGaanConverteren = false;
                txtLogPath.Text = folderBrowserDialog1.SelectedPath;
            }
        }


        /// <summary>
        /// Entry point of both batches. It validates the fields of the selected tab and then runs
        /// the matching job to completion before returning.
        /// </summary>
        private void btnConvert_Click(object sender, EventArgs e)
        {
            rfaNaam.Text = "Start Conversie...";
            errorProvider1.Clear();
            // Locks the inputs and sets mConverting before any check. Every early exit must unlock
            // them again, either directly or by raising ConversieKlaar, whose handler calls
            // enableKnoppen(true).
            enableKnoppen(false);
            // An event is null only while nothing is attached, so each handler is added once
            // however often the button is clicked.
            if (VoortgangUpdate == null)
                VoortgangUpdate += new VoortgangUpdateEventHandler(mConverter_VoortgangUpdate);
            if (ConversieKlaar == null)
                ConversieKlaar += new ConversieKlaarEventHandler(mConverter_ConversieKlaar);
            if (tabPageConvert.SelectedTab == tabPageSamenvoegen)
            {
                // The input, families and output folders must all be non-blank. The log folder is
                // required only when logging is checked.
                if ((!string.IsNullOrWhiteSpace(txtPath.Text)) &&
                    (!string.IsNullOrWhiteSpace(txtFamiliesPath.Text)) &&
                    (!string.IsNullOrWhiteSpace(txtOutputPath.Text)))
                {
                    // Aborting through ConversieKlaar(0) unlocks the inputs via its handler and
                    // shows the summary dialog with zero files.
                    if (cbSchrijfLog.Checked && string.IsNullOrWhiteSpace(txtLogPath.Text))
                    {
                        mConverting = false;
                        OnConversieKlaar(new ConversieKlaarEventArgs(0));
                        return;
                    }
                    if (cb3DNaar2D5.Checked)
                    {
                        if (string.IsNullOrWhiteSpace(txtSegmentationParts.Text))
                        {
                            mConverting = false;
                            OnConversieKlaar(new ConversieKlaarEventArgs(0));
                            return;
                        }
                        // The mask "90" allows an optional digit followed by a required one, so
                        // the value is 0 to 99 (default 12). It goes into a static setting and
                        // stays in force for every later conversion in the process.
                        DhGeRDFEngineConcept.SegmentatieDelen = Convert.ToInt32(txtSegmentationParts.Text);
                    }

                    // Both folder checks run before returning, so each missing folder gets its own
                    // icon. The output folder is not checked because Voeg3DModellenSamen creates
                    // it.
                    string txtFout = null;

                    if (!Directory.Exists(txtPath.Text))
                    {
                        txtFout = "Map niet gevonden";
                        errorProvider1.SetError(this.txtPath, txtFout);
                    }
                    if (!Directory.Exists(txtFamiliesPath.Text))
                    {
                        txtFout = "Map niet gevonden";
                        errorProvider1.SetError(this.txtFamiliesPath, txtFout);
                    }
                    if (txtFout != null)
                    {
                        enableKnoppen(true);
                        return;
                    }
                    errorProvider1.Clear();

                    // Runs on the UI thread and returns only after the whole batch has been
                    // processed.
                    this.Voeg3DModellenSamen(txtPath.Text, txtFamiliesPath.Text, txtOutputPath.Text, txtLogPath.Text);
                }
                else
                {
                    MessageBox.Show("Een of meerdere velden niet ingevuld", "Info");
                    enableKnoppen(true);
                }
            }
            else if (tabPageConvert.SelectedTab == tabPageRfa2Dhg)
            {
                // On the export tab the families folder must exist, but the output folder only has
                // to be named because BatchRfaNaarDhg creates it. If both checks fail, both boxes
                // get an icon.
                string txtFout = null;

                if (!Directory.Exists(txtFamiliesPath2.Text))
                {
                    txtFout = "Map niet gevonden";
                    errorProvider1.SetError(this.txtFamiliesPath2, txtFout);
                }
                if (string.IsNullOrWhiteSpace(txtOutputPath2.Text))
                {
                    txtFout = "Map locatie niet aangegeven";
                    errorProvider1.SetError(this.txtOutputPath2, txtFout);
                }
                if (txtFout != null)
                {
                    enableKnoppen(true);
                    return;
                }
                errorProvider1.Clear();
                this.BatchRfaNaarDhg(txtFamiliesPath2.Text, txtOutputPath2.Text, cbSchrijfRdf.Checked);

            }
            // Clears the busy flag after either job returns. The inputs themselves are unlocked by
            // the ConversieKlaar handler.
            mConverting = false;
        }

        /// <summary>
        /// Copies each .rfa found anywhere under FamiliesPath into the flat DhgPath folder, but
        /// only when a .dhg with the same base name already exists there. The copy is made when the
        /// target is missing or older. For example, Pomp.rfa from a subfolder is copied over
        /// DhgPath\Pomp.rfa only when Pomp.dhg exists and the source was written later. The first
        /// exception stops the loop and returns false with its message; files copied before it stay
        /// in place.
        /// </summary>
        private bool HaalNieuweFamiliesOp(string DhgPath, string FamiliesPath, out string foutmelding)
        {
            rfaNaam.Text = "Haal nieuwe Revit families op...";
            bool voltooid = true;
            foutmelding = string.Empty;
            try
            {
                DirectoryInfo Dirs = new DirectoryInfo(FamiliesPath);
                // The enumeration is lazy, so an access error in a deep subfolder surfaces during
                // the loop and is caught below. When two subfolders hold the same name, the second
                // is copied only if it is newer than the first copy.
                IEnumerable<FileInfo> alleFamilies = Dirs.EnumerateFiles("*.rfa", SearchOption.AllDirectories);
                foreach (FileInfo familieInfo in alleFamilies)
                {
                    string DestFamilyFile = Path.Combine(DhgPath, familieInfo.Name);
                    string DestDhgFile = Path.Combine(DhgPath, Path.ChangeExtension(familieInfo.Name, "dhg"));
                    if (File.Exists(DestDhgFile))
                    {
                        if (!File.Exists(DestFamilyFile))
                        {
                            File.Copy(familieInfo.FullName, DestFamilyFile);
                        }
                        else
                        {
                            FileInfo DestFam = new FileInfo(DestFamilyFile);
                            if (DestFam.LastWriteTime < familieInfo.LastWriteTime)
                                File.Copy(familieInfo.FullName, DestFamilyFile, true);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                foutmelding = e.Message;
                voltooid = false;
            }
            return voltooid;
        }

        /// <summary>
        /// Merges DHG files with families in four stages: optional family refresh, creation of
        /// family files from catalog text files, selection of DHG files by date, then a per-file
        /// pass. That pass rebuilds the 3D model, moves scale levels between the 3D and 2.5D
        /// models, logs the result and writes the file to OutputPath. Each file is handled inside
        /// its own try, so one failure does not stop the batch.
        /// </summary>
        private void Voeg3DModellenSamen(string DhgPath, string FamiliesPath, string OutputPath, string LogPath)
        {
            // The output folder is not validated beforehand, so it is created here when missing.
            if (!Directory.Exists(OutputPath))
                Directory.CreateDirectory(OutputPath);

            //********* sluismuis databaselog

            StreamWriter logFile = null;
            // Both stay null when logging is off. Every log write checks for null, so the rest of
            // the method runs the same way either way.
            SluisMuisRec LogSluisMuisRec = null;
            DhLogSQLite SluismuisDbLog = null;

            if (cbSchrijfLog.Checked)
            {
                // When opening a log fails, the error is shown and the batch goes on. Any writer
                // created before the failure stays in use.
                try
                {
                    if (!Directory.Exists(LogPath))
                        Directory.CreateDirectory(LogPath);
                    // Opens in append mode, so successive runs add to one SluisMuis.txt. AutoFlush
                    // pushes every write to disk, so lines written before a crash are kept.
                    logFile = new StreamWriter(Path.Combine(LogPath, "SluisMuis.txt"), true);
                    logFile.AutoFlush = true;
                    SluismuisDbLog = new DhLogSQLite(LogPath);
                    LogSluisMuisRec = new SluisMuisRec();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), "Error");
                }
            }

            // Writes the header only when the file is new or empty.
            LogKopRegel(logFile);
            string foutmelding = string.Empty;

            // The refresh runs before the catalogs are read, so families just copied take part in
            // the next steps. A failed refresh aborts the whole batch with ConversieKlaar(0).
            if ((cbNieuweFamilies.Checked) && (!HaalNieuweFamiliesOp(DhgPath, FamiliesPath, out foutmelding)))
            {
                TaskDialog warningTaskDialog = new TaskDialog("Foutje");
                warningTaskDialog.MainInstruction = "Het kopieren van families is mislukt!";
                warningTaskDialog.MainContent = foutmelding;
                warningTaskDialog.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
                warningTaskDialog.Show();
                OnConversieKlaar(new ConversieKlaarEventArgs(0));
                return;
            }
            // Catalog selection: a .txt file counts only when an .rfa with the same base name sits
            // next to it, since that family is the template for the catalog's types.
            rfaNaam.Text = "Verzamel alle catalog bestanden (*.txt)...";
            DirectoryInfo HoofddirInfo = new DirectoryInfo(DhgPath);
            FileInfo[] txtFiles = HoofddirInfo.GetFiles("*.txt");
            // Lijst met te maken families
            List<FileInfo> ToListedRFA = new List<FileInfo>();
            // The families folder is searched only when DhgPath holds no .txt files at all, not
            // when DhgPath has text files that lack a matching family.
            if (txtFiles.Count() != 0)
            {
                foreach (FileInfo fInfo in txtFiles)
                {
                    FileInfo dhgInfo = new FileInfo(Path.Combine(DhgPath, string.Concat(Path.GetFileNameWithoutExtension(fInfo.Name), ".rfa")));
                    if (dhgInfo.Exists)
                        ToListedRFA.Add(fInfo);
                }
            }
            else
            {
                DirectoryInfo FamiliesInfo = new DirectoryInfo(FamiliesPath);
                FileInfo[] alleTxtFiles = FamiliesInfo.GetFiles("*.txt");
                foreach (FileInfo fInfo in alleTxtFiles)
                {
                    FileInfo dhgInfo = new FileInfo(Path.Combine(FamiliesPath, string.Concat(Path.GetFileNameWithoutExtension(fInfo.Name), ".rfa")));
                    if (dhgInfo.Exists)
                        ToListedRFA.Add(fInfo);
                }
            }

            // A .dhg is selected when it, or the same-named .rfa in DhgPath, was written after the
            // date picker value, time of day included. For example, with the picker on 1 March,
            // A.dhg from 10 February with A.rfa from 5 March is selected.
            FileInfo[] dhgFiles = HoofddirInfo.GetFiles("*.dhg");
            List<FileInfo> ToConvertDHG = new List<FileInfo>();
            rfaNaam.Text = "Verzamel alle DHG bestanden...";
            foreach (FileInfo dhgInfo in dhgFiles)
            {
                FileInfo famDhgInfo = new FileInfo(Path.Combine(DhgPath, string.Concat(Path.GetFileNameWithoutExtension(dhgInfo.Name), ".rfa")));
                if ((dhgInfo.LastWriteTime > dtpVanafDatum.Value) || ((famDhgInfo.Exists && (famDhgInfo.LastWriteTime > dtpVanafDatum.Value))))
                {
                    // A three-letter pattern such as "*.dhg" can also return longer extensions
                    // that start with those letters. The exact, case-sensitive comparison keeps
                    // only names ending in ".dhg".
                    if (dhgInfo.Extension == ".dhg")
                    {
                        rfaNaam.Text = "Start Conversie..";
                        ToConvertDHG.Add(dhgInfo);
                    }
                }

            }
            if (ToListedRFA.Count > 0)
                rfaNaam.Text = "Catalog bestanden uitwerken...";
            // Each catalog is read as a header line followed by type lines. The header's ';'
            // columns from index 1 on describe parameters as '#'-separated parts: part 0 is the
            // name, part 2 the type and part 4 the unit. In each type line, column 0 is the type
            // name and the remaining columns hold values matching the header by index.
            for (int i = 0; i < ToListedRFA.Count; i++)
            {
                string HoofdTxtName = ToListedRFA[i].FullName;
                // The template is the .rfa next to the catalog. For each type line it is opened
                // again, given a type and parameter values, and saved under the type's name in
                // DhgPath.
                FileInfo dhgInfo = new FileInfo(Path.Combine(Path.GetDirectoryName(HoofdTxtName), string.Concat(Path.GetFileNameWithoutExtension(HoofdTxtName), ".rfa")));

                Transaction trans = null;
                string famType = null;
                try
                {
                    using (StreamReader HoofdTxtFile = new StreamReader(HoofdTxtName))
                    {
                        string txtRegel;
                        int itemNo = 1;
                        // Holds the parameter descriptions, read once per catalog and reused for
                        // every type line below.
                        string[] paramInfo = HoofdTxtFile.ReadLine().Split(';');

                        while ((txtRegel = HoofdTxtFile.ReadLine()) != null)
                        {
                            string[] txtItems = txtRegel.Split(';');

                            famType = txtItems[0];
                            // Keeps only the base name, so a path part and anything after the last
                            // dot are dropped; "Pomp.100" becomes "Pomp".
                            string baseName = Path.GetFileNameWithoutExtension(famType);
                            string famTxtName = Path.Combine(DhgPath, baseName);
                            FileInfo dhgFamilieInfo = new FileInfo(string.Concat(famTxtName, ".dhg"));
                            // A family is built only when a .dhg of that name exists and the .rfa
                            // does not exist yet. Running again therefore skips types that were
                            // already created.
                            if (!dhgFamilieInfo.Exists)
                            {
                                rfaNaam.Text = string.Concat(famTxtName, " bestand niet gevonden (;)");
                            }
                            else
                            {
                                FileInfo newRFAfile = new FileInfo(string.Concat(famTxtName, ".rfa"));
                                if (!newRFAfile.Exists)
                                {
                                    rfaNaam.Text = newRFAfile.FullName;
                                    rfaNaam.Text = "Aanmaken: " + dhgInfo.FullName;
                                    // Opening the template again for each line gives every new
                                    // type a fresh document, untouched by the previous line.
                                    Document famDoc = mApplication.OpenDocumentFile(dhgInfo.FullName);
                                    FamilyManager famMan = famDoc.FamilyManager;

                                    trans = new Transaction(famDoc, famType);
                                    trans.Start();
                                    // After these branches the current type is named after column
                                    // 0. With no current type a new one is made; otherwise an
                                    // existing type with that name is selected, and failing that
                                    // the current type is renamed.
                                    if (famMan.CurrentType == null)
                                        famMan.NewType(famType);
                                    else
                                    {
                                        if (!famMan.CurrentType.Name.Equals(famType))
                                        {
                                            foreach (FamilyType teController in famMan.Types)
                                            {
                                                if (teController.Name.Equals(famType))
                                                    famMan.CurrentType = teController;
                                            }
                                        }
                                        if (!famMan.CurrentType.Name.Equals(famType))
                                            famMan.RenameCurrentType(famType);
                                    }
                                    // Families and materials of the template are collected once
                                    // per document for the name lookups of ElementId parameters.
                                    var Families = new FilteredElementCollector(famDoc)
                                        .OfClass(typeof(Family))
                                        .Cast<Family>()
                                        .ToList();
                                    var Materials = new FilteredElementCollector(famDoc)
                                        .OfClass(typeof(Material))
                                        .Cast<Material>()
                                        .ToList();

                                    // These lookups sit outside the per-parameter try. A header
                                    // entry with fewer than five '#' parts, or a line with fewer
                                    // columns than the header, throws to the outer catch, which
                                    // ends this catalog.
                                    for (int txtIndex = 1; txtIndex < paramInfo.Length; txtIndex++)
                                    {
                                        string[] paramNaamInfo = paramInfo[txtIndex].Split('#');
                                        string paramNaam = paramNaamInfo[0];
                                        string paramTyp = paramNaamInfo[2];
                                        string paramUnit = paramNaamInfo[4];
                                        string val = txtItems[txtIndex];

                                        try
                                        {
                                            // Header names that the family does not define give
                                            // null and are skipped.
                                            FamilyParameter fPar = famMan.get_Parameter(paramNaam);
                                            if (fPar != null)
                                            {
                                                string name = fPar.Definition.Name;
                                                ForgeTypeId groupID = fPar.Definition.GetDataType();
                                                ForgeTypeId paramTypeID = fPar.Definition.GetDataType();
                                                bool isInstance = fPar.IsInstance;
                                                switch (fPar.StorageType)
                                                {
                                                    // Inside the switch, continue moves on to the next
                                                    // header column and leaves the parameter untouched.
                                                    case StorageType.None:
                                                        continue;
                                                    case StorageType.Double:
                                                        // A comma is turned into a dot, and a new
                                                        // NumberFormatInfo parses with '.', so "1,5" and
                                                        // "1.5" both give 1.5 whatever the machine's
                                                        // culture. An unparsable value leaves 0.
                                                        val = val.Replace(',', '.');
                                                        NumberFormatInfo setProvider = new NumberFormatInfo();
                                                        setProvider.CurrencyDecimalSeparator = ".";
                                                        double doubleVal;
                                                        double.TryParse(val, NumberStyles.Any, setProvider, out doubleVal);

                                                        // Volume, wattage, airflow and temperature are
                                                        // passed as text with a unit suffix to
                                                        // SetValueString, so Revit converts from that unit.
                                                        // These branches use the original text rather than
                                                        // the parsed number.
                                                        if (Utils.ParDefIsVolume(fPar))
                                                            famMan.SetValueString(fPar, val + " L");
                                                        else if (Utils.ParDefIsLength(fPar))
                                                        {
                                                            // Length values are divided by Utils.Feet and stored
                                                            // with Set as a raw number.
                                                            doubleVal = doubleVal / Utils.Feet;
                                                            famMan.Set(fPar, doubleVal);
                                                        }
                                                        else if (Utils.ParDefIsWattage(fPar))
                                                            famMan.SetValueString(fPar, val + " W");
                                                        else if (Utils.ParDefIsHVACAirflow(fPar))
                                                            famMan.SetValueString(fPar, val + " m³/s");
                                                        else if (Utils.ParDefIsHVACTemperature(fPar))
                                                            famMan.SetValueString(fPar, val + " C");
                                                        else
                                                        {
                                                            // Other numbers are divided by Utils.Feet only when
                                                            // the header unit is "Millimeters", in any letter
                                                            // case; otherwise they are stored as parsed.
                                                            if (paramUnit.Equals("Millimeters", StringComparison.InvariantCultureIgnoreCase))
                                                                doubleVal /= Utils.Feet;
                                                            famMan.Set(fPar, doubleVal);
                                                        }
                                                        break;
                                                    case StorageType.ElementId:
                                                        // For material parameters, "<By Category>" sets
                                                        // InvalidElementId and any other value is matched by
                                                        // exact material name. A name not found leaves the
                                                        // parameter unchanged.
                                                        if (Utils.DefinitionGroupIsMaterials(fPar.Definition))
                                                        {
                                                            if (val == "<By Category>")
                                                                famMan.Set(fPar, ElementId.InvalidElementId);
                                                            else
                                                            {
                                                                Material val1 = Materials.FirstOrDefault(c => c.Name == val);
                                                                if (val1 != null)
                                                                    famMan.Set(fPar, val1.Id);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Other element references use "Family : Type". For
                                                            // "Klep : DN50", the family "Klep" is matched
                                                            // ignoring case and the type "DN50" exactly. Without
                                                            // a colon, the whole value is used as both names.
                                                            string sFam = val;
                                                            string sFamType = val;
                                                            string[] famParts = val.Split(':');
                                                            if (famParts.Length > 1)
                                                            {
                                                                sFam = famParts[0].Trim(); // Family
                                                                sFamType = famParts[1].Trim(); // FamilyType
                                                            }

                                                            Family val1 = Families.FirstOrDefault(c => c.Name.Equals(sFam, StringComparison.InvariantCultureIgnoreCase));
                                                            if (val1 != null)
                                                            {
                                                                FamilySymbol val2 = null;
                                                                foreach (ElementId id in val1.GetFamilySymbolIds())
                                                                {
                                                                    FamilySymbol symb = famDoc.GetElement(id) as FamilySymbol;
                                                                    if (symb.Name == sFamType)
                                                                    {
                                                                        val2 = symb;
                                                                        break;
                                                                    }
                                                                }
                                                                if (val2 != null)
                                                                    famMan.Set(fPar, val2.Id);
                                                            }
                                                        }
                                                        break;
                                                    // A value that is not an integer is stored as 0.
                                                    case StorageType.Integer:
                                                        int intVal;
                                                        Int32.TryParse(val, out intVal);
                                                        famMan.Set(fPar, intVal);
                                                        break;
                                                    case StorageType.String:
                                                        famMan.Set(fPar, val);
                                                        break;
                                                    default:
                                                        famMan.SetValueString(fPar, val);
                                                        break;
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // A failure on one parameter is swallowed, so the
                                            // remaining columns of the line are still applied.
                                            e.ToString();
                                        }
                                    } // regel doorlopen
                                    // The transaction is committed before SaveAs so the new type
                                    // and values are in the saved file. The document is then
                                    // closed without saving again.
                                    trans.Commit();
                                    famDoc.SaveAs(newRFAfile.FullName, new SaveAsOptions() { Compact = true, OverwriteExistingFile = true });
                                    famDoc.Close(false);
                                    ++itemNo;
                                }
                            } // Niet bestaand }
                        } // hele bestand doorlopen
                        rfaNaam.Text = string.Empty;

                        HoofdTxtFile.Close();
                    }
                }
                catch (Exception e)
                {
                    if ((trans != null) && (trans.GetStatus() == TransactionStatus.Started))
                        trans.RollBack();
                    e.ToString();
                }
            }

            Boolean Heeft3DFineAbstractie = false;
            Boolean Heeft3DMediumAbstractie = false;
            Boolean Heeft3DCoarseAbstractie = false;
            Boolean Heeft2D5FineAbstractie = false;
            Boolean Heeft2D5MediumAbstractie = false;
            Boolean Heeft2D5CoarseAbstractie = false;
            Boolean Heeft3DAllAbstracties = false;
            // Filled from the family's BCB_3D2D5_Mapping info and read in the 3D-to-2.5D stage. It
            // is reset for every DHG.
            string attribuutMapping = string.Empty;
            int aatalConverties = 0;

            // Main per-DHG pass. A file that reaches the end of the try, or fails inside it, gets
            // one log line and one database record; the continue statements skip both.
            for (int dhgIndex = 0; dhgIndex < ToConvertDHG.Count; dhgIndex++)
            {
                // A new record is made for every file even without logging, so the null checks
                // below always fill it. It is written only when SluismuisDbLog exists.
                LogSluisMuisRec = new SluisMuisRec();
                attribuutMapping = string.Empty;
                string LogMeldingen = string.Empty;
                try
                {
                    // On indices 99, 199, 299 and so on, Revit is asked to release API objects to
                    // keep memory in bounds.
                    if ((dhgIndex % 100) == 99)
                        mApplication.PurgeReleasedAPIObjects();
                    string txtName = ToConvertDHG[dhgIndex].FullName;
                    string DestDhgName = Path.Combine(OutputPath, Path.GetFileName(txtName));
                    rfaNaam.Text = "Samenvoegen DHG: " + DestDhgName;
                    // With overwrite off, an existing output file is skipped completely: no copy,
                    // no log line.
                    if ((!cbOverschrijven.Checked) && (File.Exists(DestDhgName)))
                        continue; // Niet overschrijven maar overslaan
                    // The source is first copied to the output folder, and the final Write
                    // replaces it. When a later step throws, this unmodified copy is what remains.
                    File.Copy(txtName, DestDhgName, true);

                    // Log columns one to four: run time, user, DHG name and the DHG's own write
                    // time.
                    if (logFile != null)
                    {
                        SchrijfNaarLog(logFile, string.Concat(DateTime.Now.ToShortDateString(), " ", DateTime.Now.ToShortTimeString(), kLogFileSeparator), false);
                        SchrijfNaarLog(logFile, string.Concat(Environment.UserName, kLogFileSeparator), false);
                        SchrijfNaarLog(logFile, string.Concat(ToConvertDHG[dhgIndex].Name, kLogFileSeparator), false);
                        SchrijfNaarLog(logFile, string.Concat(ToConvertDHG[dhgIndex].LastWriteTime.ToShortDateString(), " ", ToConvertDHG[dhgIndex].LastWriteTime.ToShortTimeString(), kLogFileSeparator), false);
                    }
                    if (LogSluisMuisRec != null)
                    {
                        LogSluisMuisRec.DhgNaam = ToConvertDHG[dhgIndex].Name;
                        LogSluisMuisRec.DhgDatumTijd = ToConvertDHG[dhgIndex].LastWriteTime;
                    }
                    DhGeGeometrie OrgDhgGeo = new DhGeGeometrie();
                    OrgDhgGeo.Read(txtName);
                    // The 2.5D check's result is read only for the rotation near the end; the 3D
                    // flags are refreshed later with Controleer_Model3D_Status.
                    Boolean AllAbstractiesIn2D5 = Controleer_Model2D5_Status(OrgDhgGeo, out Heeft2D5FineAbstractie, out Heeft2D5MediumAbstractie, out Heeft2D5CoarseAbstractie);
                    Boolean is2DMultiple = DhGeometrieBewerkingen.Dh2D5Naar3DConverter.Heeft2PSnede(OrgDhgGeo);
                    // The last four characters (".dhg") are replaced by ".rfa". The family is
                    // looked for in FamiliesPath first and then in DhgPath.
                    string FamFileName = ToConvertDHG[dhgIndex].Name.Substring(0, ToConvertDHG[dhgIndex].Name.Length - 4) + ".rfa";
                    string RfaName = Path.Combine(FamiliesPath, FamFileName);
                    if (!File.Exists(RfaName))
                        RfaName = Path.Combine(DhgPath, FamFileName);

                    bool Is3DSamenvoegen = false;
                    DhGe3DModel AbstractieModel = new DhGe3DModel();
                    // Collects 2.5D linear placements with variable height whose scale set
                    // includes a coarse scale but no medium or fine scale. They are added to the
                    // 3D model later, exactly once.
                    for (int i = 0; i < OrgDhgGeo.Model2D5.Count; i++)
                    {
                        DhGe2DLijnvormigePlaatsing PlEle = OrgDhgGeo.Model2D5[i] as DhGe2DLijnvormigePlaatsing;
                        if (PlEle != null)
                        {
                            if ((PlEle.HoogteInfo.ElementHoogteVariabel) &&
                                (ElementInAbstractie(PlEle, Dh3DNaar2D5Converter.CoarseSchalen)) &&
                                (!ElementInAbstractie(PlEle, Dh3DNaar2D5Converter.MediumSchalen)) &&
                                (!ElementInAbstractie(PlEle, Dh3DNaar2D5Converter.FineSchalen)))
                                AbstractieModel.Add(PlEle);
                        }
                    }

                    if (File.Exists(RfaName))
                    {
                        rfaNaam.Text = FamFileName;
                        // The 3D model is rebuilt from the family only when no element, including
                        // those inside referenced model definitions, carries repetition info.
                        // Otherwise the 3D model becomes the 2.5D elements.
                        if (Model3DMagOverschrijven(OrgDhgGeo, OrgDhgGeo.Model2D5))
                        {
                            // Cleared first so that the family export below replaces, rather than
                            // adds to, the existing 3D geometry.
                            OrgDhgGeo.Model3D.Clear();
                            Document SolidFamily = null;
                            try
                            {
                                if (logFile != null)
                                {
                                    SchrijfNaarLog(logFile, string.Concat(FamFileName, kLogFileSeparator), false);
                                    SchrijfNaarLog(logFile, string.Concat(File.GetLastWriteTime(RfaName).ToShortDateString(), " ", File.GetLastWriteTime(RfaName).ToShortTimeString(), kLogFileSeparator), false);
                                }
                                if (LogSluisMuisRec != null)
                                {
                                    LogSluisMuisRec.RfaNaam = FamFileName;
                                    LogSluisMuisRec.RfaDatumTijd = File.GetLastWriteTime(RfaName);
                                }

                                SolidFamily = Application.OpenDocumentFile(RfaName);
                                // Column seven holds the text of the family's "Tekenaar"
                                // parameter. When it is missing an empty column is written, so the
                                // column count stays fixed.
                                FamilyParameter allTekenaar = SolidFamily.FamilyManager.get_Parameter("Tekenaar");
                                if (allTekenaar != null)
                                {
                                    SchrijfNaarLog(logFile, string.Concat(allTekenaar.ToString(), kLogFileSeparator), false);
                                    if (LogSluisMuisRec != null)
                                        LogSluisMuisRec.Tekenaar = allTekenaar.ToString();
                                }
                                else
                                    SchrijfNaarLog(logFile, string.Concat(kLogFileSeparator), false);

                                DhRvRevitToSolidDhg Solidconverter = new DhRvRevitToSolidDhg();
                                Solidconverter.checkSubCat = cbCheckSubcategory.Checked;
                                string WarningString = string.Empty;
                                // A failed export only logs its warning, if any, and the file is
                                // still processed with whatever geometry the export left.
                                if (!Solidconverter.ExportToGeometrie(SolidFamily, OrgDhgGeo, out WarningString))
                                {
                                    if (!string.IsNullOrWhiteSpace(WarningString))
                                        VoegToeAanLogMeldingen(ref LogMeldingen, LogSluisMuisRec, "Rfa naar model3D: " + WarningString);
                                }
                                // When the 2.5D model holds only helper points, symbols and marker
                                // placements, the scale lists for building 2.5D are set here from
                                // the family's mapping or the combo box.
                                if (IsModel2D5Leeg(OrgDhgGeo.Model2D5))
                                {
                                    // Wordt gevuld tijdens revit-rfa-conversie
                                    attribuutMapping = OrgDhgGeo.Model3D.GeefInfo("BCB_3D2D5_Mapping");
                                    // Without a mapping, all three target lists are emptied and
                                    // one is filled by the combo box: C (0) gives coarse 6 to 14,
                                    // F (2) gives fine 0 to 2, and M or no choice gives medium 3
                                    // to 5. The lists are static and keep these values for later
                                    // files until set again here.
                                    if (string.IsNullOrWhiteSpace(attribuutMapping))
                                    {
                                        Dh3DNaar2D5Converter.FineSchalenNaar2D5 = new int[0];
                                        Dh3DNaar2D5Converter.MediumSchalenNaar2D5 = new int[0];
                                        Dh3DNaar2D5Converter.CoarseSchalenNaar2D5 = new int[0];
                                        switch (cbConversie.SelectedIndex)
                                        {
                                            case 0:
                                                Dh3DNaar2D5Converter.CoarseSchalenNaar2D5 = new int[] { 6, 7, 8, 9, 10, 11, 12, 13, 14 };
                                                break;
                                            case 2:
                                                Dh3DNaar2D5Converter.FineSchalenNaar2D5 = new int[] { 0, 1, 2 };
                                                break;
                                            default:
                                                Dh3DNaar2D5Converter.MediumSchalenNaar2D5 = new int[] { 3, 4, 5 };
                                                break;
                                        }
                                    }
                                    else if (attribuutMapping != "leeg")
                                    {
                                        // NU PER KARAKTER
                                        List<int> attribuutC = new List<int>();
                                        List<int> attribuutM = new List<int>();
                                        List<int> attribuutF = new List<int>();
                                        for (int k = 0; k < attribuutMapping.Length; k++)
                                            if (attribuutMapping[k] == 'C')
                                                attribuutC.Add(k);
                                            else if (attribuutMapping[k] == 'M')
                                                attribuutM.Add(k);
                                            else if (attribuutMapping[k] == 'F')
                                                attribuutF.Add(k);
                                        Dh3DNaar2D5Converter.CoarseSchalenNaar2D5 = attribuutC.ToArray();
                                        Dh3DNaar2D5Converter.MediumSchalenNaar2D5 = attribuutM.ToArray();
                                        Dh3DNaar2D5Converter.FineSchalenNaar2D5 = attribuutF.ToArray();
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                VoegToeAanLogMeldingen(ref LogMeldingen, LogSluisMuisRec, "Rfa naar model3D: " + e.Message);
                            }
                            finally
                            {
                                // The family is always closed without saving, even when the export
                                // threw.
                                if (SolidFamily != null)
                                    SolidFamily.Close(false);
                            }
                        }
                        else
                        {
                            OrgDhgGeo.Model3D.Clear();
                            OrgDhgGeo.Model3D.AddRange(OrgDhgGeo.Model2D5);
                        }
                        // The 2P section handling is applied only on this path, where a family was
                        // found.
                        if (is2DMultiple)
                        {
                            Dh3DInDhg.Zet2PAbstracties(OrgDhgGeo);
                        }
                    }
                    else
                    {
                        // Without a family, a file whose two models are both empty is skipped: no
                        // rewrite and no log line, so only the unmodified copy remains in the
                        // output folder.
                        if ((OrgDhgGeo.Model2D5.Count == 0) && (OrgDhgGeo.Model3D.Count == 0))
                        {
                            rfaNaam.Text = txtName + " bevat geen bruikbare gegevens model2d5 en model3d zijn leeg";
                            continue;
                        }
                    }

                    // Detects from the final 3D model which levels are present and writes one TRUE
                    // or FALSE log column per level. The record is marked only for levels that are
                    // present.
                    Heeft3DAllAbstracties = Controleer_Model3D_Status(OrgDhgGeo, out Heeft3DFineAbstractie, out Heeft3DMediumAbstractie, out Heeft3DCoarseAbstractie);
                    if (Heeft3DFineAbstractie)
                    {
                        if (logFile != null)
                        {
                            SchrijfNaarLog(logFile, "TRUE" + kLogFileSeparator, false);
                        }
                        if (LogSluisMuisRec != null)
                        {
                            LogSluisMuisRec.Fine = true;
                        }
                    }
                    else
                    {
                        if (logFile != null)
                        {
                            SchrijfNaarLog(logFile, "FALSE" + kLogFileSeparator, false);
                        }
                    }
                    if (Heeft3DMediumAbstractie)
                    {
                        if (logFile != null)
                        {
                            SchrijfNaarLog(logFile, "TRUE" + kLogFileSeparator, false);
                        }
                        if (LogSluisMuisRec != null)
                        {
                            LogSluisMuisRec.Medium = true;
                        }
                    }
                    else
                    {
                        if (logFile != null)
                        {
                            SchrijfNaarLog(logFile, "FALSE" + kLogFileSeparator, false);
                        }
                    }
                    if (Heeft3DCoarseAbstractie)
                    {
                        if (logFile != null)
                        {
                            SchrijfNaarLog(logFile, "TRUE" + kLogFileSeparator, false);
                        }
                        if (LogSluisMuisRec != null)
                        {
                            LogSluisMuisRec.Coarse = true;
                        }
                    }
                    else
                    {
                        if (logFile != null)
                        {
                            SchrijfNaarLog(logFile, "FALSE" + kLogFileSeparator, false);
                        }
                    }

                    // Adds the materials column and the record's material codes.
                    LogMaterialen(logFile, LogSluisMuisRec, OrgDhgGeo.Model3D);

                    // Fine3DSchalen gathers the scales of levels missing from 3D, which are to be
                    // generated; Swap3DSchalen gathers those of levels already present.
                    List<int> Fine3DSchalen = new List<int>();
                    List<int> Swap3DSchalen = new List<int>();
                    int[] FineSchalen = new int[0]; int[] SwapSchalen = new int[0];

                    #region 3D NAAR 2D5

                    // 3D to 2.5D runs only when the checkbox is on and the 3D model has elements.
                    if ((cb3DNaar2D5.Checked) && (OrgDhgGeo.Model3D.Count > 0))
                    {
                        if (!Heeft3DFineAbstractie)
                            Fine3DSchalen.AddRange(Dh3DNaar2D5Converter.FineSchalen);
                        else
                            Swap3DSchalen.AddRange(Dh3DNaar2D5Converter.FineSchalen);

                        if (!Heeft3DMediumAbstractie)
                            Fine3DSchalen.AddRange(Dh3DNaar2D5Converter.MediumSchalen);
                        else
                            Swap3DSchalen.AddRange(Dh3DNaar2D5Converter.MediumSchalen);

                        if (!Heeft3DCoarseAbstractie)
                            Fine3DSchalen.AddRange(Dh3DNaar2D5Converter.CoarseSchalen);
                        else
                            Swap3DSchalen.AddRange(Dh3DNaar2D5Converter.CoarseSchalen);

                        // When 2.5D has nothing but helper elements, every scale is converted.
                        // Without a mapping, the swap list is the complement of the level chosen
                        // earlier: C swaps 0 to 5, F swaps 3 to 14, and M swaps 0 to 2 plus 6 to
                        // 14. With a mapping, the swap list stays empty.
                        if (IsModel2D5Leeg(OrgDhgGeo.Model2D5))
                        {
                            Dh3DNaar2D5Converter DhGe3DConverter = new Dh3DNaar2D5Converter();
                            try
                            {
                                if (string.IsNullOrWhiteSpace(attribuutMapping))
                                {
                                    switch (cbConversie.SelectedIndex)
                                    {
                                        case 0:
                                            SwapSchalen = new int[] { 0, 1, 2, 3, 4, 5 };
                                            break;
                                        case 2:
                                            SwapSchalen = new int[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
                                            break;
                                        default:
                                            SwapSchalen = new int[] { 0, 1, 2, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
                                            break;
                                    }
                                }
                                string res = DhGe3DConverter.Model3DNaar2D5(OrgDhgGeo, Dh3DInDhg.AlleSchalen, SwapSchalen);
                                VoegToeAanLogMeldingen(ref LogMeldingen, LogSluisMuisRec, res);
                                // Removes the direction info that the conversion leaves in the
                                // 2.5D model's info, when present.
                                if (!string.IsNullOrEmpty(OrgDhgGeo.Model2D5.GeefInfo("XRichting")))
                                {
                                    OrgDhgGeo.Model2D5.Info.RemoveAt("XRichting");
                                }
                                if (!string.IsNullOrEmpty(OrgDhgGeo.Model2D5.GeefInfo("YRichting")))
                                {
                                    OrgDhgGeo.Model2D5.Info.RemoveAt("YRichting");
                                }
                            }
                            catch (Exception e)
                            {
                                VoegToeAanLogMeldingen(ref LogMeldingen, LogSluisMuisRec, "model3D naar model2d5: " + e.Message);
                            }
                        }
                        else
                        {
                            // When 2.5D already has content, only the missing levels are generated
                            // and the present ones are passed as swap scales.
                            FineSchalen = Fine3DSchalen.ToArray();
                            SwapSchalen = Swap3DSchalen.ToArray();
                            Dh3DNaar2D5Converter DhGe3DConverter = new Dh3DNaar2D5Converter();
                            try
                            {
                                string res = DhGe3DConverter.Model3DNaar2D5(OrgDhgGeo, FineSchalen, SwapSchalen);
                                VoegToeAanLogMeldingen(ref LogMeldingen, LogSluisMuisRec, res);
                            }
                            catch (Exception e)
                            {
                                VoegToeAanLogMeldingen(ref LogMeldingen, LogSluisMuisRec, "model3D naar model2d5: " + e.Message);
                            }
                        }
                    }
                    #endregion 3D naar 2D5

                    int[] FineSchalen2D5 = new int[0]; int[] SwapSchalen2D5 = new int[0];

                    #region 2.5d debords
                    // 2.5D to 3D runs only when 2.5D has elements and 3D lacks at least one level;
                    // the fine list is rebuilt from the current flags.
                    if ((OrgDhgGeo.Model2D5.Count > 0) && (!Heeft3DAllAbstracties))
                    {
                        Fine3DSchalen = new List<int>();
                        if (!Heeft3DFineAbstractie)
                            Fine3DSchalen.AddRange(Dh3DNaar2D5Converter.FineSchalen);
                        else
                            Swap3DSchalen.AddRange(Dh3DNaar2D5Converter.FineSchalen);

                        if (!Heeft3DMediumAbstractie)
                            Fine3DSchalen.AddRange(Dh3DNaar2D5Converter.MediumSchalen);
                        else
                            Swap3DSchalen.AddRange(Dh3DNaar2D5Converter.MediumSchalen);

                        if (!Heeft3DCoarseAbstractie)
                            Fine3DSchalen.AddRange(Dh3DNaar2D5Converter.CoarseSchalen);
                        else
                            Swap3DSchalen.AddRange(Dh3DNaar2D5Converter.CoarseSchalen);

                        FineSchalen2D5 = Fine3DSchalen.ToArray();
                        SwapSchalen2D5 = Swap3DSchalen.ToArray();
                        // With an empty 3D model, all scales are converted. When the coarse-only
                        // placements exist, medium and fine scales are converted instead, with
                        // coarse as the swap list.
                        if (OrgDhgGeo.Model3D.Count == 0)
                        {
                            try
                            {
                                Dh2D5Naar3DConverter Ge2D53DConverter = new Dh2D5Naar3DConverter();
                                if (AbstractieModel.Count == 0)
                                {
                                    Ge2D53DConverter.Model2D5Naar3D(OrgDhgGeo, Dh3DInDhg.AlleSchalen, SwapSchalen2D5);
                                }
                                else
                                {
                                    // Joins the medium scales followed by the fine scales into one
                                    // array, in that order.
                                    int[] MedFineSchalen = new int[Dh3DNaar2D5Converter.MediumSchalen.Length + Dh3DNaar2D5Converter.FineSchalen.Length];
                                    Array.Copy(Dh3DNaar2D5Converter.MediumSchalen, MedFineSchalen, Dh3DNaar2D5Converter.MediumSchalen.Length);
                                    Array.Copy(Dh3DNaar2D5Converter.FineSchalen, 0, MedFineSchalen, Dh3DNaar2D5Converter.MediumSchalen.Length, Dh3DNaar2D5Converter.FineSchalen.Length);
                                    SwapSchalen2D5 = Dh3DNaar2D5Converter.CoarseSchalen;

                                    rfaNaam.Text = "Kopieer model2D5 -> model3D: " + DestDhgName;
                                    Ge2D53DConverter.Model2D5Naar3D(OrgDhgGeo, MedFineSchalen, SwapSchalen2D5);
                                }

                            }
                            catch (Exception e)
                            {
                                VoegToeAanLogMeldingen(ref LogMeldingen, LogSluisMuisRec, "model2D5 naar model3D: " + e.Message);
                            }
                        }
                        else
                        {
                            // When 3D already has content, the coarse-only placements are added
                            // here and the flag stops them being added again below. Only missing
                            // levels are then generated.
                            OrgDhgGeo.Model3D.AddRange(AbstractieModel);
                            Is3DSamenvoegen = true;

                            if ((!Heeft3DFineAbstractie) || (!Heeft3DMediumAbstractie) || (!Heeft3DCoarseAbstractie))
                            {
                                Dh2D5Naar3DConverter Ge2D53DConverter = new Dh2D5Naar3DConverter();
                                try
                                {
                                    Ge2D53DConverter.Model2D5Naar3D(OrgDhgGeo, FineSchalen2D5, SwapSchalen2D5);
                                }
                                catch (Exception e)
                                {
                                    VoegToeAanLogMeldingen(ref LogMeldingen, LogSluisMuisRec, "model2D5 naar model3D: " + e.Message);
                                }
                            }
                        }
                    }
                    #endregion 2.5d debords

                    // On every other path the coarse-only placements are added to 3D here.
                    if (!Is3DSamenvoegen)
                        OrgDhgGeo.Model3D.AddRange(AbstractieModel);

                    // Copies the 2.5D parameter points into 3D only when both models have elements
                    // and 3D has none of its own.
                    if ((OrgDhgGeo.Model2D5.Count > 0) && (OrgDhgGeo.Model3D.Count > 0) && (OrgDhgGeo.Model3D.GeefParameterPunten().Length == 0))
                    {
                        DhGeParameterPunt[] ParPunten = OrgDhgGeo.Model2D5.GeefParameterPunten();
                        for (int ppIndex = 0; ppIndex < ParPunten.Length; ppIndex++)
                            OrgDhgGeo.Model3D.Add(ParPunten[ppIndex]);
                    }
                    // SMARK and DhGatDefinitie placements from 2.5D are always carried into 3D as
                    // well.
                    OrgDhgGeo.Model3D.AddRange(OrgDhgGeo.Model2D5.Where(ele => ele is DhGeModelPlaatsing && (ele as DhGeModelPlaatsing).Code.Contains("SMARK")));
                    OrgDhgGeo.Model3D.AddRange(OrgDhgGeo.Model2D5.Where(ele => ele is DhGeModelPlaatsing && (ele as DhGeModelPlaatsing).Code.Contains("DhGatDefinitie")));

                    // When the checkbox is on, the transform is applied to 3D. It is applied to
                    // 2.5D too unless 2.5D already held all three levels.
                    if (checkBox90.Checked)
                    {
                        DhGeTransformatie aTransForm = new DhGeTransformatie(new DhGePunt(1, 0, 0), new DhGePunt(0, 0, 1), new DhGePunt(0, -1, 0), new DhGePunt());
                        if (!AllAbstractiesIn2D5)
                            OrgDhgGeo.Model2D5.Transformeer(aTransForm);
                        OrgDhgGeo.Model3D.Transformeer(aTransForm);
                    }

                    Dh3DInDhg.ControleerSchaalWeergaves(OrgDhgGeo.Model2D5);
                    Dh3DInDhg.ControleerSchaalWeergaves(OrgDhgGeo.Model3D);
                    aatalConverties++;
                    // Progress counts by position in the list. For the third of eight files, 3 / 8
                    // * 100 = 37.5, which Convert.ToInt32 rounds to 38. Files skipped with
                    // continue raise no update.
                    double convprc = Convert.ToDouble(dhgIndex + 1) / Convert.ToDouble(ToConvertDHG.Count) * 100;
                    OnVoortgangUpdate(new VoortgangUpdateEventArgs(Convert.ToInt32(convprc)));
                    string DestXmlName = Path.GetFileNameWithoutExtension(DestDhgName);
                    // Writes under the same name as the copy made at the start, replacing it with
                    // the merged geometry.
                    OrgDhgGeo.Write(Path.Combine(OutputPath, DestXmlName) + ".dhg");
                    // A same-named .xml next to the source is moved to the output folder: copied
                    // with overwrite, then deleted from DhgPath.
                    string sourceXML = Path.Combine(DhgPath, DestXmlName) + ".xml";
                    if (File.Exists(sourceXML))
                    {
                        File.Copy(sourceXML, Path.Combine(OutputPath, DestXmlName) + ".xml", true);
                        File.Delete(sourceXML);
                    }
                }
                catch (Exception e)
                {
                    VoegToeAanLogMeldingen(ref LogMeldingen, LogSluisMuisRec, e.Message);
                }
                // Ends the log line with the joined messages and a newline.
                SchrijfNaarLog(logFile, LogMeldingen, true);
                if (SluismuisDbLog != null)
                {
                    try
                    {
                        SluismuisDbLog.DhLogSchrijfSluisMuisRec(LogSluisMuisRec);
                    }
                    catch (Exception e)
                    {
                        // A database write failure shows a message box for this file and does not
                        // stop the batch.
                        MessageBox.Show("Fout bij loggen naar sluismuis database, misschien raar karakter in fileNaam: " + LogSluisMuisRec.ToString() + " " + e.Message);
                    }
                }

            } // Alle files rfa doorlopen
            if (cbSchrijfLog.Checked && (logFile != null))
                logFile.Close();
            // Reports the number of files that reached the write step.
            OnConversieKlaar(new ConversieKlaarEventArgs(aatalConverties));
        }

        /// <summary>
        /// Exports each .rfa directly in FamiliesPath (not subfolders) to a DHG in OutputPath,
        /// skipping families whose DHG already exists. When requested, it also saves the first
        /// solid element's RDF geometry in an RDF subfolder. Its log is always written, regardless
        /// of the log checkbox, and records only exceptions.
        /// </summary>
        private void BatchRfaNaarDhg(string FamiliesPath, string OutputPath, bool SchrijfRdf)
        {
            if (!Directory.Exists(OutputPath))
                Directory.CreateDirectory(OutputPath);

            // Opens in append mode, so errors from successive runs gather in one
            // BatchConvertLog.txt.
            StreamWriter logFile = new StreamWriter(Path.Combine(OutputPath, "BatchConvertLog.txt"), true);
            logFile.AutoFlush = true;
            DirectoryInfo FamiliesInfo = new DirectoryInfo(FamiliesPath);
            FileInfo[] alleFamilies = FamiliesInfo.GetFiles("*.rfa");
            string RDFPath = Path.Combine(OutputPath, "RDF");
            int aantalConverties = 0;
            for (int famIndex = 0; famIndex < alleFamilies.Length; famIndex++)
            {
                // On indices 49, 99, 149 and so on, Revit is asked to release API objects.
                if ((famIndex % 50) == 49)
                    mApplication.PurgeReleasedAPIObjects();
                // Progress is raised before the family is handled, so the bar reaches 100 when the
                // last family starts.
                double convprc = Convert.ToDouble(famIndex + 1) / Convert.ToDouble(alleFamilies.Length) * 100;
                OnVoortgangUpdate(new VoortgangUpdateEventArgs(Convert.ToInt32(convprc)));
                // The output name is the family name with its last four characters replaced by
                // ".dhg".
                string dhg3dName = Path.Combine(OutputPath, alleFamilies[famIndex].Name.Substring(0, alleFamilies[famIndex].Name.Length - 4)) + ".dhg";

                // Existing outputs are skipped, so a run that stopped part-way can be repeated and
                // continues with the remaining families.
                if (!File.Exists(dhg3dName))
                {
                    string famTxtName = alleFamilies[famIndex].FullName;
                    Document SolidFamily = null;
                    try
                    {
                    SolidFamily = mApplication.OpenDocumentFile(famTxtName);
                    bool txtOk = File.Exists(string.Concat(Path.GetFileNameWithoutExtension(famTxtName), ".txt"));
                    FileInfo dhg2dFamilieInfo = new FileInfo(string.Concat(famTxtName, ".rfa"));

                    rfaNaam.Text = dhg2dFamilieInfo.FullName;
                    DhGeGeometrie NewDhGeo = new DhGeGeometrie();
                    string DhgWarningMessage = string.Empty;
                    DhRvRevitToSolidDhg Solidconverter = new DhRvRevitToSolidDhg();
                    Solidconverter.checkSubCat = cbCheckSubcategory.Checked;
                    // When the export returns false without throwing, nothing is written and
                    // nothing is logged for this family.
                    if (Solidconverter.ExportToGeometrie(SolidFamily, NewDhGeo, out DhgWarningMessage))
                    {
                        NewDhGeo.Write(dhg3dName);
                        aantalConverties++;
                        // Forces a garbage collection after each written file.
                        GC.Collect();
                        bool RDFWritten = false;
                        // The RDF file is saved once per family, from the first solid element. The
                        // vertex data of every solid element is requested, and its shape is
                        // disposed afterwards.
                        for (int i = 0; i < NewDhGeo.Model3D.Count; i++)
                        {
                            DhGeMassiefElement MasConvElement = NewDhGeo.Model3D[i] as DhGeMassiefElement;
                            if (MasConvElement != null)
                            {
                                if ((SchrijfRdf) && (!RDFWritten))
                                {
                                    if (!Directory.Exists(RDFPath))
                                        Directory.CreateDirectory(RDFPath);
                                    string rdfName = Path.Combine(RDFPath, alleFamilies[famIndex].Name.Substring(0, alleFamilies[famIndex].Name.Length - 4)) + ".rdf";
                                    MasConvElement.SaveRDFEngineGeometry(rdfName);
                                    RDFWritten = true;
                                }
                                float[] Vertices;
                                int[] Indices;
                                MasConvElement.GeefVertices(out Vertices, out Indices);
                                MasConvElement.Vorm.Dispose();
                            }
                        }
                    }
                    }
                    catch (Exception e)
                    {
                        // Exceptions are logged as "family path;message" on their own line.
                        logFile.WriteLine(string.Concat(famTxtName, kLogFileSeparator, e.Message));
                    }
                    finally
                    {
                        // Each opened family is closed without saving, whether the export
                        // succeeded or failed.
                        if (SolidFamily != null)
                            SolidFamily.Close(false);
                    }
                }
            }
            logFile.Close();
            // Reports the number of DHG files written.
            OnConversieKlaar(new ConversieKlaarEventArgs(aantalConverties));
        }

        /// <summary>
        /// Tests the 3D model for elements in the fine, medium and coarse scale groups and returns
        /// true only when all three are present. For example, fine and coarse present but medium
        /// missing gives false.
        /// </summary>
        private bool Controleer_Model3D_Status(DhGeGeometrie geometrie, out Boolean Heeft3DFineAbstractie, out Boolean Heeft3DMediumAbstractie, out Boolean Heeft3DCoarseAbstractie)
        {
            bool allAbstracties = true;
            Heeft3DFineAbstractie = Dh3DInDhg.HeeftAbstractie(geometrie.Model3D, Dh3DNaar2D5Converter.FineSchalen);
            Heeft3DMediumAbstractie = Dh3DInDhg.HeeftAbstractie(geometrie.Model3D, Dh3DNaar2D5Converter.MediumSchalen);
            Heeft3DCoarseAbstractie = Dh3DInDhg.HeeftAbstractie(geometrie.Model3D, Dh3DNaar2D5Converter.CoarseSchalen);
            allAbstracties = Heeft3DFineAbstractie && Heeft3DMediumAbstractie && Heeft3DCoarseAbstractie;
            return allAbstracties;
        }

        /// <summary>
        /// Same test as the 3D one, run on the 2.5D model.
        /// </summary>
        private bool Controleer_Model2D5_Status(DhGeGeometrie geometrie, out Boolean Heeft2D5FineAbstractie, out Boolean Heeft2D5MediumAbstractie, out Boolean Heeft2D5CoarseAbstractie)
        {
            bool allAbstracties = true;
            Heeft2D5FineAbstractie = Dh3DInDhg.HeeftAbstractie(geometrie.Model2D5, Dh3DNaar2D5Converter.FineSchalen);
            Heeft2D5MediumAbstractie = Dh3DInDhg.HeeftAbstractie(geometrie.Model2D5, Dh3DNaar2D5Converter.MediumSchalen);
            Heeft2D5CoarseAbstractie = Dh3DInDhg.HeeftAbstractie(geometrie.Model2D5, Dh3DNaar2D5Converter.CoarseSchalen);
            allAbstracties = Heeft2D5FineAbstractie && Heeft2D5MediumAbstractie && Heeft2D5CoarseAbstractie;
            return allAbstracties;
        }

        /// <summary>
        /// True when every element is one of the listed helper kinds or a placement whose code
        /// contains DhGatDefinitie or SMARK; an empty model also gives true. A model with only
        /// parameter points and an SMARK placement counts as empty.
        /// </summary>
        private bool IsModel2D5Leeg(DhGe3DModel Model)
        {
            return (Model.Where(ele => !(ele is DhGeParameterPunt)
                                        && !(ele is DhGeReferentiePunt)
                                        && !(ele is DhGeAanklikPunt)
                                        && !(ele is DhGeControlePunt)
                                        && !(ele is DhGe2DSymboolPlaatsing)
                                        && !(ele is DhGeInvoegPunt)
                                        && !(ele is DhGeModelPlaatsing && (ele as DhGeModelPlaatsing).Code.Contains("DhGatDefinitie"))
                                        && !(ele is DhGeModelPlaatsing && (ele as DhGeModelPlaatsing).Code.Contains("SMARK"))).Count() == 0);
        }

        /// <summary>
        /// Locks or unlocks the merge tab's inputs and the Convert button, updates the busy flag to
        /// match, and resets the progress bar in both cases.
        /// </summary>
        private void enableKnoppen(bool waarde)
        {
            mConverting = !waarde;
            cbConversie.Enabled = waarde;
            btnConvert.Enabled = waarde;
            txtPath.Enabled = waarde;
            txtFamiliesPath.Enabled = waarde;
            txtOutputPath.Enabled = waarde;
            txtSegmentationParts.Enabled = waarde;
            txtLogPath.Enabled = waarde;
            voortgangBalk.Value = 0;
        }

        /// <summary>
        /// Invoke runs the unlock on the progress bar's UI thread. Since the batch itself runs on
        /// that thread, this executes at once. The summary is shown with Revit's TaskDialog.
        /// </summary>
        private void mConverter_ConversieKlaar(object sender, ConversieKlaarEventArgs e)
        {
            MethodInvoker action1 = delegate
            {
                enableKnoppen(true);
            };
            voortgangBalk.Invoke(action1);
            TaskDialog taskDialog = new TaskDialog("Melding")
            {
                MainContent = "Converten voltooid! Er zijn " + e.AantalBestanden.ToString() + " dhg's omgezet."
            };
            taskDialog.Show();
        }

        /// <summary>
        /// Sets the bar through Invoke, then calls Show so a form hidden with the close button
        /// becomes visible again during a run.
        /// </summary>
        private void mConverter_VoortgangUpdate(object sender, VoortgangUpdateEventArgs e)
        {
            MethodInvoker action1 = delegate
            {
                voortgangBalk.Value = e.HuidigeVoortgang;
            };
            voortgangBalk.Invoke(action1);
            Show();
        }

        /// <summary>
        /// After a merge-tab folder pick, a change of the input path clears both export-tab paths.
        /// </summary>
        private void txtPath_TextChanged(object sender, EventArgs e)
        {
            if (weGaanSamenvoegen)
            {
                txtFamiliesPath2.Text = string.Empty;
                txtOutputPath2.Text = string.Empty;
            }
        }

        /// <summary>
        /// After an export-tab folder pick, a change here clears all four merge-tab paths.
        /// </summary>
        private void txtFamiliesPath2_TextChanged(object sender, EventArgs e)
        {
            if (weGaanConverteren)
            {
                txtLogPath.Text = string.Empty;
                txtPath.Text = string.Empty;
                txtFamiliesPath.Text = string.Empty;
                txtOutputPath.Text = string.Empty;
            }
        }

        /// <summary>
        /// A zero-length stream means a new or emptied file, so the twelve column names are written
        /// once, followed by a newline.
        /// </summary>
        private void LogKopRegel(StreamWriter logFile)
        {
            if ((logFile != null) && (logFile.BaseStream.Length <= 0))
            {
                logFile.Write("DatumTijd" + kLogFileSeparator);
                logFile.Write("Gebruiker" + kLogFileSeparator);
                logFile.Write("DhgNaam" + kLogFileSeparator);
                logFile.Write("DhgDatumTijd" + kLogFileSeparator);
                logFile.Write("RfaNaam" + kLogFileSeparator);
                logFile.Write("RfaDatumTijd" + kLogFileSeparator);
                logFile.Write("Tekenaar" + kLogFileSeparator);
                logFile.Write("Coarse" + kLogFileSeparator);
                logFile.Write("Medium" + kLogFileSeparator);
                logFile.Write("Fine" + kLogFileSeparator);
                logFile.Write("Materialen" + kLogFileSeparator);
                logFile.Write("Meldingen" + kLogFileSeparator);
                logFile.WriteLine("");
            }
        }

        /// <summary>
        /// Writes only when the writer exists and the log checkbox is checked at the moment of
        /// writing; writeLine ends the current log row.
        /// </summary>
        private void SchrijfNaarLog(StreamWriter logFile, string text, bool writeLine)
        {
            if ((logFile != null) && (cbSchrijfLog.Checked))
            {
                if (writeLine)
                    logFile.WriteLine(text);
                else
                    logFile.Write(text);
            }
        }

        /// <summary>
        /// Walks the elements and, through each placement's code, the elements of referenced model
        /// definitions, returning false at the first element with repetition info. Placements whose
        /// code gives no definition are passed over.
        /// </summary>
        private bool Model3DMagOverschrijven(DhGeGeometrie geometrie, DhGeElementen Elementen)
        {
            bool magOverschrijven = true;
            foreach (DhGeElement element in Elementen)
            {
                if (element.HeeftRepetitieInfo)
                    return false;
                // Modellen kunnen ook repetitieDefinities hebben die ook kunnen grenzen
                if (element is DhGeModelPlaatsing)
                {
                    IDhGeModelDefinitie ModelDef = geometrie.ModelDefinities[(element as DhGeModelPlaatsing).Code];
                    if ((ModelDef != null) && (!Model3DMagOverschrijven(geometrie, ModelDef.Elementen)))
                        return false;
                }
            }
            return magOverschrijven;
        }

        /// <summary>
        /// Appends text, with '|' in front of every entry but the first: "" plus "a" gives "a",
        /// then adding "b" gives "a|b". The text also goes to the record when there is one.
        /// </summary>
        private void VoegToeAanLogMeldingen(ref string meldingen, SluisMuisRec LogSluisMuisRec, string text)
        {
            meldingen = meldingen + ((meldingen.Equals(string.Empty)) ? "" : kLogMeldingenSeparator) + text;
            if (LogSluisMuisRec != null)
                LogSluisMuisRec.VoegMeldingToe(text);
        }

        /// <summary>
        /// Enables the segment count box only while the 3D-to-2.5D option is checked.
        /// </summary>
        private void cb3DNaar2D5_CheckedChanged(object sender, EventArgs e)
        {
            txtSegmentationParts.Enabled = cb3DNaar2D5.Checked;
        }

        /// <summary>
        /// Enables the log folder box and its browse button only while logging is checked.
        /// </summary>
        private void cbSchrijfLog_CheckedChanged(object sender, EventArgs e)
        {
            txtLogPath.Enabled = cbSchrijfLog.Checked;
            btnBrowseLog.Enabled = cbSchrijfLog.Checked;
        }

        /// <summary>
        /// Builds the sorted, distinct CAD codes of the solid elements' materials, joined by '|',
        /// for example "ST", "AL", "ST" becomes "AL|ST". An empty material id gives "--", and a
        /// material the database does not know is left out. Each code is also added to the record.
        /// </summary>
        private void LogMaterialen(StreamWriter logFile, SluisMuisRec LogSluisMuisRec, DhGeElementen Model)
        {
            List<string> listaMatKodes = new List<string>();
            Guid matGuid = Guid.Empty;
            DhGrondstoffenDbInfo dbInfo = new DhGrondstoffenDbInfo();
            for (int i = 0; i < Model.Count; i++)
            {
                DhGeMassiefElement mElement = Model[i] as DhGeMassiefElement;
                if (mElement != null)
                {
                    matGuid = mElement.MateriaalId.Id;
                    string matkode = string.Empty;
                    if (matGuid == Guid.Empty)
                        matkode = "--";
                    else
                    {
                        // The id is passed in the "B" format, with braces around the hyphenated
                        // digits.
                        DhGrondstofInfo matInfo = dbInfo.GeefGrondstoffenInfo(matGuid.ToString("B"));
                        if (matInfo == null)
                            continue;
                        else
                        {
                            matkode = matInfo.CadCode;
                        }
                    }
                    if (!listaMatKodes.Contains(matkode))
                        listaMatKodes.Add(matkode);
                }
            }
            listaMatKodes.Sort();
            string matString = string.Empty;
            foreach (string matkode in listaMatKodes)
            {
                if (matString.Length > 0)
                    matString = matString + kLogMaterialenSeparator;
                matString = matString + matkode;
                if (LogSluisMuisRec != null)
                    LogSluisMuisRec.VoegMateriaalToe(matkode);
            }
            SchrijfNaarLog(logFile, matString + kLogFileSeparator, false);
        }

        /// <summary>
        /// Selects the middle entry, M, as the default level once the form is first shown.
        /// </summary>
        private void BatchConverterForm_Shown(object sender, EventArgs e)
        {
            cbConversie.SelectedIndex = 1;
        }

        /// <summary>
        /// Shows the help text of the selected tab: index 0 is the merge tab, any other index the
        /// export tab.
        /// </summary>
        private void btHelp_Click(object sender, EventArgs e)
        {

            if (tabPageConvert.SelectedIndex == 0)
            {
                MessageBox.Show("Converteer een Revit RFA bestand naar DHG" +
                    "\n" + "En voeg deze samen met een bestaand DHG bestand");
                return;
            }
            else
            {
                MessageBox.Show("Converteer een Revit RFA bestand naar DHG.");
                return;
            }
        }

        private void txtPath_TextChanged_1(object sender, EventArgs e)
        {

        }

        private void label4_Click(object sender, EventArgs e)
        {

        }

        private void txtOutputPath_TextChanged(object sender, EventArgs e)
        {

        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// True when the element's scale set is on for any listed index; an empty list gives false.
        /// </summary>
        private static Boolean ElementInAbstractie(DhGeElement Element, int[] Schalen)
        {
            for (int i = 0; i < Schalen.Length; i++)
                if (Element.SchaalSet[Schalen[i]])
                    return true;
            return false;
        }
    }

}
