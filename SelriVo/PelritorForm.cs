/*
 * A Windows Forms dialog for a Revit add-in that gathers the settings for a batch run: an Excel
 * data file, a Revit template, a save folder, a product type, a country and the first Excel row to
 * read. Picking a product sets the product name and its base folder, then calls updateDialoog,
 * which uses the product and country indexes to fill in the file paths, the local brick label and
 * the start row, and copies the paths into the text boxes. The constructor sets these defaults and
 * fills a read-only grid that shows which Excel column feeds which piece of Revit data. Helper
 * methods turn column letters into numbers, write text values into Revit parameters by storage
 * type, turn format and hand-mould codes into labels, and release COM objects.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SelriVo
    {
    public partial class PelritorForm : Form
        {
        /// <summary>
        /// These initial paths are only starting values: the constructor's combo box selections run
        /// updateDialoog, which replaces bestand, template and saveLocatie before the text boxes
        /// are filled.
        /// </summary>
        public string bestand = @"C:\BCB\Pelritor - families aanmaken\BIM - data sheets pelritor.xlsx";
        public string template = @"C:\BCB\Pelritor.rvt";
        public string saveLocatie = @"C:\BCB\Pelritor\";
        public string product = string.Empty;
        public string productMap = "Pelritor";
        public string land = string.Empty;
        public string baksteen = "Metselbaksteen";
        /// <summary>
        /// The order of these names must match the cbLand.SelectedIndex cases in updateDialoog and
        /// handvorm, because those switch on the index, not on the text; index 0 is the only
        /// country that gets translated hand-mould names.
        /// </summary>
        private String[] landen = { "Nederlands", "Deens", "Noors", "Zweeds", "Fins", "Estland" };
        /// <summary>
        /// The order here must match the cbProduct.SelectedIndex cases in
        /// cbProduct_SelectedIndexChanged and updateDialoog: 0 is walls, 1 is floors, 2 is roofs.
        /// </summary>
        private String[] producten = { "Gevelstenen (= Wanden)", "Straatstenen (= Vloeren)", "Dakpannen (= Daken)" };

        // Revit stuff
        private Document mCurrentDocument;
        /// <summary>
        /// Taken from the constructor's argument; the document below is the one active at that
        /// moment, so the form expects a project to be open in Revit.
        /// </summary>
        private Autodesk.Revit.UI.UIApplication mUIApp;

        // Excel
        int startRegel = 3;

        // afbreken
        bool stoppen;

        /// <summary>
        /// Needs a UIApplication with an active UI document, because the constructor reads
        /// ActiveUIDocument.Document right away.
        /// </summary>
        public PelritorForm(Autodesk.Revit.UI.UIApplication uiapp)
            {
            InitializeComponent();
            mUIApp = uiapp;
            mCurrentDocument = uiapp.ActiveUIDocument.Document;

            // default gevel
            baksteen = "Metselbaksteen";
            startRegel = 3;
            // The box shows only the starting value; updateDialoog later changes startRegel (2 for
            // Swedish walls) but does not write it back to this box.
            startOpRegel.Text = startRegel.ToString();

            cbLand.Items.AddRange(landen);
            cbProduct.Items.AddRange(producten);

            // This fires first, while cbProduct is still at -1 and productMap is still "Pelritor".
            // The paths it builds are overwritten when cbProduct is set on the next line.
            cbLand.SelectedIndex = 0;
            // This raises cbProduct_SelectedIndexChanged, which sets productMap first and then
            // calls updateDialoog, so for walls and Dutch the paths end up built from the walls
            // folder.
            cbProduct.SelectedIndex = 0;

            // These plain assignments run after both selection events and set product, land and
            // baksteen again to the walls/Dutch values the events have just set.
            product = "Gevelstenen";
            land = "Nederland";
            baksteen = "Metselbaksteen";

            tbExcelData.Text = bestand;
            tbSaveLocatie.Text = saveLocatie;
            tbTemplate.Text = template;
            lbSaveInfo.Text = string.Empty;

            // View report
            dataGridView1.AutoGenerateColumns = false;

            // One row per Excel column letter with the Revit data it fills; rows with "-" are
            // separator headings, and the last row, keyed by a space, tells the user that an empty
            // cell means the value is not used.
            List<Info> info = new List<Info>
            {
                new Info( "A","Revit bestandsnaam"),
                new Info( "B","Model"),
                new Info( "C","Description"),
                new Info( "D","Name"),
                new Info( "E","Fabrikant"),
                new Info( "F","Keynote"),

                new Info( "-","-- Materialen --"),

                new Info( "G","Materiaal url"),
                new Info( "H","Materiaal fire rating"),
                new Info( "I","Materiaal Absorbtance"),
                new Info( "J","Materiaal type mark"),
                new Info( "K","Materiaal model"),
                new Info( "L","Materiaal description"),
                new Info( "M","Materiaal naam"),
                new Info( "N","Materiaal thermal\u00a0conductivity"),
                new Info( "O","Materiaal Density"),

                new Info( "-","-- Extra --"),

                new Info( "P","Url fabrikant"),
                new Info( "Q","Roughness"),
                new Info( "R","Keywords"),
                 new Info( "S","-"),


                new Info( "T","Breaking Load"),
                new Info( "U","Tolerance"),
                new Info( "V","Slip and Skid Resistance"),
                new Info( "W","Durability"),
                new Info( "X","Abrasion Resistance"),
                new Info( "Y","Frost Security"),
                new Info( "Z","Porosity"),

                new Info("AA","Dop"),

                new Info("AB","Dimensions"),
                new Info("AC","Length"),
                new Info("AD","Width"),
                new Info("AE","Height"),

                new Info("AF","IW class"),

                new Info(" ","Geen waarde is niet gebruiken"),


            };


            // Data
            dataGridView1.Columns[0].DataPropertyName = "kolom";
            // The designer set these to "Kolom" and "Omschrijving"; here they are set to exactly
            // the property names of Info, and with AutoGenerateColumns off only these two designer
            // columns are shown.
            dataGridView1.Columns[1].DataPropertyName = "omschrijving";
            // Wrapping the list in a BindingSource lets the grid bind to a plain List without the
            // list raising change events of its own.
            var bind = new BindingSource { DataSource = info };
            dataGridView1.DataSource = bind;
            }


        /// <summary>
        /// Replaces the Excel path only when the user confirms; on Cancel both the field and the
        /// text box keep their previous value.
        /// </summary>
        private void btBrowse_Click(object sender, EventArgs e)
            {
            using (var ofd = new OpenFileDialog())
                {
                ofd.DefaultExt = "xlsx";
                ofd.Filter = "Excel bestanden (*.xlsx)|*.xlsx|Alle bestanden (*.*)|*.*";
                ofd.Title = "Openen Excel";
                ofd.CheckFileExists = true;
                DialogResult result = ofd.ShowDialog();
                if (result == DialogResult.OK)
                    {
                    bestand = ofd.FileName;
                    tbExcelData.Text = bestand;
                    }
                }
            }

        /// <summary>
        /// Same pattern as the Excel browse, but for the template: template and its text box change
        /// only on OK.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
            {
            using (var ofd = new OpenFileDialog())
                {
                ofd.DefaultExt = "rvt";
                ofd.Filter = "Revit voorbeel project (*.rvt)|*.rvt|Alle bestanden (*.*)|*.*";
                ofd.Title = "Selecteer Revit template bestand";
                ofd.CheckFileExists = true;
                DialogResult result = ofd.ShowDialog();
                if (result == DialogResult.OK)
                    {
                    template = ofd.FileName;
                    tbTemplate.Text = template;
                    }
                }
            }

        /// <summary>
        /// Opens the folder picker at the current saveLocatie and stores the chosen folder only on
        /// OK; cancelling leaves the old folder in place.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
            {
            using (FolderBrowserDialog ofd = new FolderBrowserDialog())
                {
                ofd.SelectedPath = saveLocatie;
                ofd.ShowNewFolderButton = true;

                DialogResult resultaat = ofd.ShowDialog();
                if (resultaat == DialogResult.OK)
                    {
                    saveLocatie = ofd.SelectedPath;
                    tbSaveLocatie.Text = saveLocatie;
                    }
                }
            }



        /// <summary>
        /// For the first country (Dutch) a two-letter code becomes a full name, for example "SP"
        /// gives "Strengpers", and any code not in the list gives "Handvorm"; for every other
        /// country the code is returned as it was.
        /// </summary>
        private string handvorm(string code)
            {
            string _handvorm = "Handvorm";

            if (cbLand.SelectedIndex == 0) // nederlands
                {
                switch (code)
                    {
                    case "HS": _handvorm = "Handstrich"; break;
                    case "HV": _handvorm = "Handvorm"; break;
                    case "SP": _handvorm = "Strengpers"; break;
                    case "VB": _handvorm = "Vormbak"; break;
                    case "WS": _handvorm = "Wasserstrich"; break;
                    default: break;
                    }
                }
            else
                _handvorm = code; // alle landen anders

            return _handvorm;
            }

        /// <summary>
        /// Adds aadTxt to Source, putting koppelTeken between them only when both are non-empty:
        /// Source "Rood", koppelTeken " - ", aadTxt "HF" gives "Rood - HF"; an empty aadTxt leaves
        /// Source as it was, and a null aadTxt or Source throws on Length.
        /// </summary>
        private void addTekst(ref string Source, string koppelTeken, string aadTxt)
            {
            if (aadTxt.Length > 0)
                {
                if (Source.Length > 0)
                    {
                    Source = Source + koppelTeken;
                    }

                Source = Source + aadTxt;
                }
            }



        /// <summary>
        /// Every branch overwrites the starting "Handvorm", so the result always comes from code:
        /// the named format codes come back unchanged, and anything else has its spaces and "mm"
        /// removed, so "210 x 100 mm" gives "210x100".
        /// </summary>
        private string formaat(string code)
            {
            string _Format = "Handvorm";

            switch (code)
                {
                case "DF": _Format = code; break;
                case "EF": _Format = code; break;
                case "HF": _Format = code; break;
                case "NF": _Format = code; break;
                case "IJF": _Format = code; break;
                case "RF": _Format = code; break;
                case "RV": _Format = code; break;
                case "VF": _Format = code; break;
                case "WF": _Format = code; break;

                default:
                    _Format = code;
                    _Format = _Format.Replace(" ", "");
                    _Format = _Format.Replace("mm", "");
                    break;
                }

            return _Format;
            }

        /// <summary>
        /// Releases a COM object such as an Excel interop object; if the release throws, the error
        /// is shown in a Revit TaskDialog and not rethrown, and a full garbage collection runs in
        /// either case.
        /// </summary>
        private void releaseObject(object obj)
            {
            try
                {
                Marshal.ReleaseComObject(obj);
                obj = null;
                }
            catch (Exception ex)
                {
                obj = null;
                TaskDialog.Show("Fout", "Unable to release the Object " + ex.ToString());
                }
            finally
                {
                GC.Collect();
                }
            }

        /// <summary>
        /// Assumes an uppercase letter: 'A' (65) gives 1 and 'Z' gives 26, while a lowercase letter
        /// gives a number outside that range.
        /// </summary>
        int kolom(char c)
            {
            return c - 64;
            }

        /// <summary>
        /// Reads Excel-style column letters as a base-26 number with digits 1 to 26, going from the
        /// rightmost character: "AB" gives 2*1 + 1*26 = 28, "AF" gives 6 + 26 = 32, and an empty
        /// string gives 0.
        /// </summary>
        int kolom(string c)
            {
            int som = 0;
            char[] chars = c.ToCharArray();

            for (int n = 0; n < c.Length; n++)
                {
                int getal = c.Length - 1 - n; // omgekeerde index
                som = som + kolom(chars[getal]) * (int)Math.Pow(26, n);
                }

            return som;
            }





        /// <summary>
        /// Returns the first parameter on the element with this name, or null if there is none, so
        /// when names are duplicated the result depends on the order the API returns them in.
        /// </summary>
        private Parameter getParameter(Element elem, string paramString)
            {
            return elem.GetParameters(paramString).FirstOrDefault<Parameter>();
            }

        /// <summary>
        /// Returns false, without touching anything, when there is no parameter or the text is
        /// empty; otherwise the result is that of Parameter.Set.
        /// </summary>
        bool setParameter(Parameter par, string paramString)
            {

            if (par == null || paramString == "") return false;

            bool value = true;

            switch (par.StorageType)
                {
                case StorageType.Double:
                    NumberStyles styles = NumberStyles.Any;
                    IFormatProvider provider = CultureInfo.CreateSpecificCulture("en-US");
                    // Commas become dots and the text is parsed with en-US rules, so "1,25" gives
                    // 1.25; with NumberStyles.Any, "1,000" becomes "1.000" and gives 1.0, and text
                    // that cannot be parsed leaves d at 0, which is then written.
                    string invoerString = paramString.Replace(',', '.');
                    double d = 0;
                    double.TryParse(invoerString, styles, provider, out d);
                    value = par.Set(d);
                    break;

                case StorageType.Integer:

                    int i = 0;
                    // Parsed with the current culture; text that is not a whole number leaves i at
                    // 0, and that 0 is written to the parameter.
                    int.TryParse(paramString, out i);
                    value = par.Set(i);
                    break;

                case StorageType.String:
                    value = par.Set(paramString);
                    break;

                // ElementId and None parameters are left unchanged, yet value is still true, so
                // the caller is told they were set.
                case StorageType.ElementId:
                    break;

                case StorageType.None:
                    break;
                }

            return value;
            }


        /// <summary>
        /// Hands the parameter and the value to RevitVersieOndersteuning.ConvertToInternalUnits,
        /// which takes them in the reverse order of this method's arguments.
        /// </summary>
        double convertToUnits(double w, Parameter par)
            {
            return RevitVersieOndersteuning.ConvertToInternalUnits(par, w);
            }


        #region procedures - en forms
        /// <summary>
        /// Only raises the stoppen flag; because the designer gives this button
        /// DialogResult.Cancel, a click also closes the form when it was opened with ShowDialog.
        /// </summary>
        void btCancel_Click(object sender, EventArgs e)
            {
            stoppen = true;
            }

        void cbLand_SelectedIndexChanged(object sender, EventArgs e)
            {
            updateDialoog();
            }

        /// <summary>
        /// Uses the product index and then the country index to fill land, bestand, template,
        /// saveLocatie, baksteen and startRegel, building paths from productMap, so
        /// cbProduct_SelectedIndexChanged must set productMap before calling this.
        /// </summary>
        void updateDialoog()
            {
            switch (cbProduct.SelectedIndex)
                {
                // An unselected product (-1) is handled like walls, which is what happens during
                // the constructor's first cbLand selection.
                case -1:
                case 0: // Wanden
                    switch (cbLand.SelectedIndex)
                        {
                        case 0:
                            land = "Nederland";
                            bestand = productMap + @"\Nederlands\BIM - data sheets pelritor - 07-05-2015.xlsx";
                            template = productMap + @"\Nederlands\Pelritor-Template 3.0.rvt";
                            saveLocatie = productMap + @"\Nederlands\";
                            baksteen = "Metselbaksteen";
                            startRegel = 3;
                            break;

                        case 1:
                            land = "Deens";
                            bestand = productMap + @"\Deens\JTR_ptyp_OTF-DanishFacing_wbdk_da Musten_11-02-2016_godkendt - agency products.xlsx";
                            template = productMap + @"\Deens\WB-template 3.0-dk.rvt";
                            saveLocatie = productMap + @"\Deens\";
                            baksteen = "Murværk brick";
                            startRegel = 3;
                            break;

                        case 2:
                            land = "Noors";
                            bestand = productMap + @"\Noors\JTR_ptyp_TEF-TercaFacing_wbno_no_12-02-2016 - agency products.xlsx";
                            template = productMap + @"\Noors\WB-template 3.0-no.rvt";
                            saveLocatie = productMap + @"\Noors\";
                            baksteen = "Murverk brick";
                            startRegel = 3;
                            break;

                        case 3:
                            land = "Zweeds";
                            bestand = productMap + @"\Zweeds\JTR_ptyp_TEF-TercaFasade_wbse_se_12-02-2016- agency products.xlsx";
                            template = productMap + @"\Zweeds\WB-template 3.0-se.rvt";
                            saveLocatie = productMap + @"\Zweeds\";
                            baksteen = "Murverk brick";
                            startRegel = 2;
                            break;

                        case 4:
                            land = "Fins";
                            bestand = productMap + @"\Fins\FI_TEXTURE_GENERATOR_ptyp_TEF-FacingBrick_wbfi_fi - products in tool.xlsx";
                            template = productMap + @"\Fins\WB-template 3.0-fi.rvt";
                            saveLocatie = productMap + @"\Fins\";
                            baksteen = "Facing brick";
                            startRegel = 3;
                            break;

                        case 5:
                            land = "Estland";
                            bestand = productMap + @"\Estland\please fill out ptyp_TER_wbee_et_30052016_Jane_Doe_UPDATED - Agency.xlsx";
                            template = productMap + @"\Estland\WB-template 3.0-ee.rvt";
                            saveLocatie = productMap + @"\Estland\";
                            baksteen = "Tellis"; // Kiviladu (Estse)
                            startRegel = 3;
                            break;
                        }
                    break;

                // There is no case 4 here, so picking floors with the fifth country keeps whatever
                // values the last selection left, and the text boxes below show those old paths
                // again.
                case 1: // vloeren
                    switch (cbLand.SelectedIndex)
                        {
                        case 0:
                            land = "Nederland";
                            bestand = productMap + @"\Nederlands\BIM - data sheets pelritor - 07-05-2015.xlsx";
                            template = productMap + @"\Nederlands\Pelritor-Template 3.0.rte";
                            saveLocatie = productMap + @"\Nederlands\";
                            baksteen = "Straatsteen";
                            startRegel = 3;
                            break;

                        case 1:
                            land = "Deens";
                            bestand = productMap + @"\Deens\JTR_ptyp_TPV-TercaPavers_wbdk_da Belægnings-klinker_11-02-2016_godkendt - agency products.xlsx";
                            template = productMap + @"\Deens\WB-Template_v3_dk.rte";
                            saveLocatie = productMap + @"\Deens\";
                            baksteen = "Belægnings-klinker";
                            startRegel = 3;
                            break;

                        case 2:
                            land = "Noors";
                            bestand = productMap + @"\Noors\JTR_ptyp_TPV-TercaPavers_wbno_no_15-02-2016 - agency products.xlsx";
                            template = productMap + @"\Noors\WB-Template_v3_no.rte";
                            saveLocatie = productMap + @"\Noors\";
                            baksteen = "Pavers";
                            startRegel = 3;
                            break;

                        case 3:
                            land = "Zweeds";
                            bestand = productMap + @"\Zweeds\JTR_ptyp_TPV-TercaPavers_wbse_se_12-02-2016 - agency products.xlsx";
                            template = productMap + @"\Zweeds\WB-Template_v3_se.rte";
                            saveLocatie = productMap + @"\Zweeds\";
                            baksteen = "Pavers";
                            startRegel = 3;
                            break;

                        case 5:
                            land = "Estland";
                            bestand = productMap + @"\Estland\please fill out ptyp_TPV-Pavers_wbee_et._30052016_Jane_Doe - Agency.xlsx";
                            template = productMap + @"\Estland\WB-Template_v4_ee.rvt";
                            saveLocatie = productMap + @"\Estland\";
                            baksteen = "Pavers"; // Kiviklatid (Estse benaming)
                            startRegel = 3;
                            break;
                        }
                    break;

                // Roofs only have a case for the first country; any other country keeps the
                // previous values in the same way.
                case 2: // daken
                    switch (cbLand.SelectedIndex)
                        {
                        case 0:
                            land = "Nederland";
                            bestand = productMap + @"\Nederlands\BIM - data sheets pelritor - 07-05-2015.xlsx";
                            template = productMap + @"\Nederlands\Pelritor-Template 3.0.rte"; // gewoon straatsteen!
                            saveLocatie = productMap + @"\Nederlands\";
                            baksteen = "Straatsteen";
                            startRegel = 3;
                            break;
                        }

                    break;

                default:
                    TaskDialog.Show("info", "Wordt nog niet ondersteund");
                    break;
                }

            // Runs after every branch, including country/product pairs with no case, so the boxes
            // always show the current field values.
            tbExcelData.Text = bestand;
            tbSaveLocatie.Text = saveLocatie;
            tbTemplate.Text = template;
            }

        /// <summary>
        /// Sets product and its base folder first and then refreshes the paths, because
        /// updateDialoog reads productMap; this is also the order the constructor relies on when it
        /// sets cbProduct.SelectedIndex.
        /// </summary>
        void cbProduct_SelectedIndexChanged(object sender, EventArgs e)
            {
            switch (cbProduct.SelectedIndex)
                {
                case -1:
                case 0: // Wanden
                    product = "Gevelstenen";
                    productMap = @"C:\BCB\Pelritor";
                    updateDialoog();
                    break;

                case 1: // Vloeren
                    product = "Straatstenen";
                    productMap = @"C:\BCB\Pelritor straatstenen";
                    updateDialoog();
                    break;

                case 2: // Daken
                    product = "Dakpannen";
                    productMap = @"C:\BCB\Pelritor dakpannen";
                    updateDialoog();
                    break;

                default:
                    MessageBox.Show("Info", "Wordt nog niet ondersteund!");
                    break;
                }
            }

        void btHelp_Click(object sender, EventArgs e)
            {

            }
        #endregion

        /// <summary>
        /// A row type for the column-mapping grid; its lowercase property names are the
        /// DataPropertyName values the constructor gives the two grid columns.
        /// </summary>
        private class Info
            {
            public Info(string col, string tekst)
                {
                kolom = col;
                omschrijving = tekst;
                }

            public string kolom { get; set; }

            public string omschrijving { get; set; }
            }
        }
    }
