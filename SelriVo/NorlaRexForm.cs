/*
 * A Revit dialog that collects an Excel workbook path, a template project path, an output folder
 * and a product choice (roof or wall), keeping each path in a public field mirrored in its text
 * box. The browse handlers update the field and the text box together, and Cancel only raises the
 * stoppen flag. Two helpers rebuild the layered compound structure of a roof type or a wall type
 * from a semicolon-separated list of thicknesses, mapping positions one to four to fixed material
 * names and layer functions. releaseObject, kolom and getParameter are small helpers for COM
 * cleanup, spreadsheet column letters and parameter lookup by name.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.IO;
using System.Runtime.InteropServices;

namespace SelriVo
{
    public partial class NorlaRexForm : Form
    {
        /// <summary>
        /// Captured once in the constructor from the active UI document, so it does not follow
        /// later changes of the active document.
        /// </summary>
        private Document mCurrentDocument;
        private Autodesk.Revit.UI.UIApplication mUIApp;
        /// <summary>
        /// The directory part of this path is the starting folder of the Excel browse dialog.
        /// </summary>
        public string bestand = @"C:\BELNELOR\NorlaRex\norlarex hellende dakplaten objecten met eigenschappen.xlsx"; // standaard input file
        public string template = @"C:\BELNELOR\NorlaRex\NorlaRex-SlimFix-XT-Prefab.rvt";
        public string saveLocatie = @"C:\BELNELOR\NorlaRex\";
        /// <summary>
        /// Set by btCancel_Click; nothing in this class clears it again.
        /// </summary>
        bool stoppen = false;

        public NorlaRexForm(Autodesk.Revit.UI.UIApplication uiapp)
        {
            mUIApp = uiapp;
            mCurrentDocument = uiapp.ActiveUIDocument.Document;
         
            // Must run before the text boxes and combo box are touched, because the controls are
            // created inside InitializeComponent.
            InitializeComponent();
            this.tbExcelData.Text = bestand;
            tbSaveLocatie.Text = saveLocatie;
            tbTemplate.Text = template;
            lbSaveInfo.Text = String.Empty;
            // Raises SelectedIndexChanged once; index 0 falls in the silent branch, so no message
            // appears on open.
            this.cbProduct.SelectedIndex = 0;
        }

        /// <summary>
        /// On OK, the chosen workbook replaces both the field and the text box; Cancel leaves both
        /// unchanged.
        /// </summary>
        private void btBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.DefaultExt = "xlsx";
                dlg.Filter = "Excel bestanden (*.xlsx)|*.xlsx|Alle bestanden (*.*)|*.*";
                dlg.Title = "Openen Excel";
                dlg.InitialDirectory = Path.GetDirectoryName(bestand);
                dlg.CheckFileExists = true;
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    bestand = dlg.FileName;
                    this.tbExcelData.Text = bestand;
                }
            }
        }

        /// <summary>
        /// Wired to the template Browse button; it starts in the save folder, not the template's
        /// own folder.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.DefaultExt = "rvt";
                dlg.Filter = "Revit voorbeel project (*.rvt)|*.rvt|Alle bestanden (*.*)|*.*";
                dlg.Title = "Selecteer Revit template bestand";
                // With the default "C:\BELNELOR\NorlaRex\" the trailing backslash makes
                // GetDirectoryName return "C:\BELNELOR\NorlaRex" itself.
                dlg.InitialDirectory = Path.GetDirectoryName(saveLocatie);
                dlg.CheckFileExists = true;
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    template = dlg.FileName;
                    this.tbTemplate.Text = template;
                }
            }
        }

        /// <summary>
        /// Wired to the save-location Browse button; the chosen folder path has no trailing
        /// backslash.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.ShowNewFolderButton = true;
                // After one pick, e.g. "C:\a\b", GetDirectoryName yields "C:\a", so the next
                // dialog opens one level up from the saved folder.
                dlg.SelectedPath = Path.GetDirectoryName(saveLocatie);
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    saveLocatie = dlg.SelectedPath;
                    tbSaveLocatie.Text = saveLocatie;
                }
            }
        }

        /// <summary>
        /// Releases one runtime-callable-wrapper reference, shows the exception text if the release
        /// throws, and forces a garbage collection in both cases.
        /// </summary>
        private void releaseObject(object obj)
        {
            try
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception ex)
            {
                obj = null;
                TaskDialog.Show("Fout","Unable to release the Object " + ex.ToString());
            }
            finally
            {
                GC.Collect();
            }
        }


        /// <summary>
        /// Turns an uppercase letter into a 1-based column number by subtracting 64: 'A' (65) gives
        /// 1, 'C' gives 3; lowercase letters give 33 and up.
        /// </summary>
        private int kolom(char c)
        {
            return (c - 64);
        }

        /// <summary>
        /// Returns the first parameter with this name, or null when the element has none.
        /// </summary>
        private Autodesk.Revit.DB.Parameter getParameter(Autodesk.Revit.DB.Element elem, string paramString)
        {
            return (from Parameter p in elem.GetParameters(paramString) select p).FirstOrDefault();
        }

        /// <summary>
        /// Replaces the roof type's layers with one layer per ';'-separated thickness, e.g.
        /// "0,022;0,018" gives 0.022 and 0.018 after the comma becomes a dot, each passed through
        /// ZenneZo.Utils.MToF. Position 1 is 27_Tengels (Finish2), 2 is Spaanplaat (Structure), 3
        /// is EPS (Finish2) and 4 is Spaanplaat (Finish1). Returns without changes if the type has
        /// no compound structure.
        /// </summary>
        private void maakDakOpbouw(Autodesk.Revit.DB.Document ProjectDocument,Autodesk.Revit.DB.RoofType dt, string DakOpbouw)
        {
            string[] DakLagen = DakOpbouw.Split(';');
            double lagedikte = 0;
            Autodesk.Revit.DB.CompoundStructureLayer layer = null;

            Autodesk.Revit.DB.CompoundStructure opbouw = dt.GetCompoundStructure();
            if (opbouw == null)
                return;
            // This list comes from a second GetCompoundStructure call; it is cleared and refilled,
            // then applied to opbouw from the first call.
            IList<CompoundStructureLayer> layers = dt.GetCompoundStructure().GetLayers();
            int i = 0;
            MaterialFunctionAssignment mfa = MaterialFunctionAssignment.Structure;
            layers.Clear();
            foreach (string layerOmschrijving in DakLagen)
            {
                Autodesk.Revit.DB.Material m = null;
                i++;
                switch (i)
                {
                    case 1:
                        lagedikte = ZenneZo.Utils.doubleParse(DakLagen[0].Replace(',', '.'));
                        m = ZenneZo.Utils.GeefMateriaalMetNaam(ProjectDocument, "27_Tengels");
                        mfa = Autodesk.Revit.DB.MaterialFunctionAssignment.Finish2;
                        break;
                    case 2:
                        lagedikte = ZenneZo.Utils.doubleParse(DakLagen[1].Replace(',', '.'));
                        m = ZenneZo.Utils.GeefMateriaalMetNaam(ProjectDocument, "27_NorlaRex-Spaanplaat");
                        mfa = MaterialFunctionAssignment.Structure;
                        break;
                    case 3:
                        lagedikte = ZenneZo.Utils.doubleParse(DakLagen[2].Replace(',', '.'));
                        m = ZenneZo.Utils.GeefMateriaalMetNaam(ProjectDocument, "27_NorlaRex-EPS");
                        mfa = Autodesk.Revit.DB.MaterialFunctionAssignment.Finish2;
                        break;
                    case 4:
                        lagedikte = ZenneZo.Utils.doubleParse(DakLagen[3].Replace(',', '.'));
                        m = ZenneZo.Utils.GeefMateriaalMetNaam(ProjectDocument, "27_NorlaRex-Spaanplaat");
                        mfa = Autodesk.Revit.DB.MaterialFunctionAssignment.Finish1;
                        break;
                }
                if (m != null)
                {
                    try
                    {
                        layer = new CompoundStructureLayer(ZenneZo.Utils.MToF(lagedikte), mfa, m.Id);
                    }
                    catch (Exception ex)
                    {
                        TaskDialog.Show("Pragma Error", ex.ToString());
                    }
                }
                // Added even when no material was found or the position is past four; then the
                // previous layer object is appended again, or null if none was built yet.
                layers.Add(layer);
            }
            // Any failure while applying the layers is shown in a dialog, and SetCompoundStructure
            // is then skipped, so the type keeps its old structure.
            try
            {
                opbouw.SetLayers(layers);
                int i2 = 0;
                // One exterior shell layer when there is more than one layer, none for a single
                // layer; interior shell layers are always zero.
                if (layers.Count > 1)
                    i2 = 1;
                int i1 = 0;
                opbouw.SetNumberOfShellLayers(ShellLayerType.Exterior, i2);
                opbouw.SetNumberOfShellLayers(ShellLayerType.Interior, i1);
                opbouw.OpeningWrapping = OpeningWrappingCondition.Always;
                // Changes to opbouw take effect only once they are written back here; Revit
                // requires the caller to have an open transaction.
                dt.SetCompoundStructure(opbouw);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Fout", ex.ToString());
            }
        }

        /// <summary>
        /// Same as maakDakOpbouw, with the same positions, materials and functions, but applied to
        /// a wall type.
        /// </summary>
        private void maakWandOpbouw(Autodesk.Revit.DB.Document ProjectDocument, Autodesk.Revit.DB.WallType dt, string WandOpbouw)
        {
            string[] WandLagen = WandOpbouw.Split(';');
            double dikte = 0;
            Autodesk.Revit.DB.CompoundStructureLayer layer = null;

            Autodesk.Revit.DB.CompoundStructure opbouw = dt.GetCompoundStructure();
            if (opbouw == null)
                return;
            IList<CompoundStructureLayer> layers = dt.GetCompoundStructure().GetLayers();
            int i = 0;
            MaterialFunctionAssignment mfa = MaterialFunctionAssignment.Structure;
            layers.Clear();
            foreach (string layerOmschrijving in WandLagen)
            {
                Autodesk.Revit.DB.Material m = null;
                i++;
                switch (i)
                {
                    case 1:
                        dikte = ZenneZo.Utils.doubleParse(WandLagen[0].Replace(',', '.'));
                        m = ZenneZo.Utils.GeefMateriaalMetNaam(ProjectDocument, "27_Tengels");
                        mfa = Autodesk.Revit.DB.MaterialFunctionAssignment.Finish2;
                        break;
                    case 2:
                        dikte = ZenneZo.Utils.doubleParse(WandLagen[1].Replace(',', '.'));
                        m = ZenneZo.Utils.GeefMateriaalMetNaam(ProjectDocument, "27_NorlaRex-Spaanplaat");
                        mfa = MaterialFunctionAssignment.Structure;
                        break;
                    case 3:
                        dikte = ZenneZo.Utils.doubleParse(WandLagen[2].Replace(',', '.'));
                        m = ZenneZo.Utils.GeefMateriaalMetNaam(ProjectDocument, "27_NorlaRex-EPS");
                        mfa = Autodesk.Revit.DB.MaterialFunctionAssignment.Finish2;
                        break;
                    case 4:
                        dikte = ZenneZo.Utils.doubleParse(WandLagen[3].Replace(',', '.'));
                        m = ZenneZo.Utils.GeefMateriaalMetNaam(ProjectDocument, "27_NorlaRex-Spaanplaat");
                        mfa = Autodesk.Revit.DB.MaterialFunctionAssignment.Finish1;
                        break;
                }
                if (m != null)
                {
                    try
                    {
                        layer = new CompoundStructureLayer(ZenneZo.Utils.MToF(dikte), mfa, m.Id);
                    }
                    catch (Exception ex)
                    {
                        TaskDialog.Show("Pragma Error", ex.ToString());
                    }
                }
                // Same rule as the roof helper: a missing material or a position past four repeats
                // the previous layer, or appends null if none exists yet.
                layers.Add(layer);
            }
            try
            {
                opbouw.SetLayers(layers);
                int i2 = 0;
                if (layers.Count > 1)
                    i2 = 1;
                int i1 = 0;
                opbouw.SetNumberOfShellLayers(ShellLayerType.Exterior, i2);
                opbouw.SetNumberOfShellLayers(ShellLayerType.Interior, i1);
                opbouw.OpeningWrapping = OpeningWrappingCondition.Always;
                dt.SetCompoundStructure(opbouw);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Fout", ex.ToString());
            }
        }

        /// <summary>
        /// The button also has DialogResult.Cancel in the designer, so in a modal form the click
        /// closes the dialog as well as setting the flag.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            stoppen = true;
        }

        private void cbProduct_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 (nothing selected), 0 (Dakstijlen) and 1 (Wandisolatie) pass silently; any other
            // index shows the not-supported message.
            switch (this.cbProduct.SelectedIndex)
            {
                case -1:
                case 0:
                case 1:
                    break;

                default:
                    MessageBox.Show("Info", "Wordt nog niet ondersteund!");
                    break;
            }

        }
    }
}
