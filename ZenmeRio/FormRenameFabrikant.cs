/*
 * A small form that takes a folder, an old and a new manufacturer name and passes them to Hernoem.
 * Hernoem opens each .rfa file in that folder through the Revit application and sets the
 * manufacturer of each family type whose value equals the old name. It saves the files that
 * changed and closes every file it opened. Application must be set before Hernoem runs. The number
 * of saved families is shown in the label.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace ZenmeRio
{
    /// <summary>
    /// Hernoemt de fabrikant (Manufacturer) in alle families van een map: elk type waarvan de fabrikant
    /// gelijk is aan de oude naam krijgt de nieuwe; alleen gewijzigde families worden opgeslagen.
    /// </summary>
    public class FormRenameFabrikant : Form
    {
        public Autodesk.Revit.ApplicationServices.Application Application { get; set; }

        private readonly TextBox tbMap = new TextBox { Name = "tbMap", Dock = DockStyle.Top };
        private readonly TextBox tbOud = new TextBox { Name = "tbOud", Dock = DockStyle.Top };
        private readonly TextBox tbNieuw = new TextBox { Name = "tbNieuw", Dock = DockStyle.Top };
        private readonly Label lbInfo = new Label { Name = "lbInfo", Dock = DockStyle.Fill };
        private readonly Button btOk = new Button { Name = "btOk", Text = "Hernoemen", Dock = DockStyle.Bottom };

        public FormRenameFabrikant()
        {
            Text = "Fabrikant hernoemen";
            // Docking is applied from the last control in the collection to the first: btOk takes
            // the bottom, tbMap becomes topmost above tbOud and tbNieuw, and lbInfo fills what
            // remains.
            Controls.AddRange(new Control[] { lbInfo, tbNieuw, tbOud, tbMap, btOk });
            btOk.Click += btOk_Click;
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // Names are trimmed before the check and before use, so whitespace-only input is
            // rejected and "  X  " matches types whose value is exactly "X".
            if (!Directory.Exists(tbMap.Text) || tbOud.Text.Trim().Length == 0 || tbNieuw.Text.Trim().Length == 0)
            {
                lbInfo.Text = "Geef een bestaande map, de oude en de nieuwe fabrikant op.";
                return;
            }
            int aantal = Hernoem(tbMap.Text, tbOud.Text.Trim(), tbNieuw.Text.Trim());
            lbInfo.Text = aantal + " families aangepast.";
        }

        /// <summary>
        /// Geeft het aantal aangepaste families.
        /// </summary>
        public int Hernoem(string map, string oud, string nieuw)
        {
            int aantal = 0;
            // Only the top level of the folder is searched; subfolders are skipped.
            foreach (string bestand in Directory.GetFiles(map, "*.rfa"))
            {
                Document doc = Application.OpenDocumentFile(bestand);
                FamilyManager fm = doc.FamilyManager;
                FamilyParameter fabrikant = fm.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                bool gewijzigd = false;
                // A family without the manufacturer parameter is opened and closed again without a
                // transaction or a save.
                if (fabrikant != null)
                {
                    using (Transaction t = new Transaction(doc, "Fabrikant hernoemen"))
                    {
                        t.Start();
                        foreach (FamilyType type in fm.Types)
                        {
                            // The comparison is exact and case-sensitive. A type must be made
                            // current before Set, because FamilyManager writes values to the
                            // current type.
                            if (type.AsString(fabrikant) != oud) continue;
                            fm.CurrentType = type;
                            fm.Set(fabrikant, nieuw);
                            gewijzigd = true;
                        }
                        // The transaction is committed even when no type matched; only gewijzigd
                        // decides whether the file is saved.
                        t.Commit();
                    }
                }
                if (gewijzigd)
                {
                    doc.Save();
                    aantal++;
                }
                // Close(false) discards nothing that matters here: changed files were already
                // saved above, and unchanged ones stay on disk as they were.
                doc.Close(false);
            }
            // This counts saved family files, not changed types.
            return aantal;
        }
    }
}
