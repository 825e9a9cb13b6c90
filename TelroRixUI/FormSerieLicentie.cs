/*
 * Lists each series of the current session with whether the session's licence list covers it, and
 * lets the user import a series configuration file. After a successful import, the licence list is
 * read again and assigned to the session before the list box is rebuilt, so the shown status comes
 * from the list the session now holds.
 */
using System;
using System.Windows.Forms;
using TelroRix;

namespace TelroRixUI
{
    /// <summary>
    /// Toont per serie of er een licentie voor is en leest een serie configuratie bestand (.sle) in.
    /// </summary>
    public class FormSerieLicentie : Form
    {
        private readonly ListBox mSeries = new ListBox { Dock = DockStyle.Fill };
        private readonly Button btn_importeren = new Button { Dock = DockStyle.Bottom, Text = "Importeren..." };

        public FormSerieLicentie()
        {
            this.Text = "Serie configuratie bestand";
            this.Width = 400;
            this.Height = 300;
            this.Controls.Add(mSeries);
            this.Controls.Add(btn_importeren);
            btn_importeren.Click += (s, e) =>
            {
                // The file filter is built from the licence export extension, so only files with
                // that extension are offered.
                var open = new OpenFileDialog { Filter = "Serie configuratie (*" + DhKozijnSerieLicentie.ExportExtensie + ")|*" + DhKozijnSerieLicentie.ExportExtensie };
                if (open.ShowDialog(this) == DialogResult.OK)
                    Importeren(open.FileName);
            };
            ToonSeries();
        }

        /// <summary>
        /// Leest het bestand in de licentielijst; de sessie krijgt de nieuwe lijst.
        /// </summary>
        private bool Importeren(string bestand)
        {
            DhKozijnSerieLicentie licentie = DhKozijnSerieLicentie.Lees();
            // On failure, the warning adds the exception text on a new line when Import supplied
            // one, and the session keeps the list it had.
            if (!licentie.Import(bestand, out Exception fout))
            {
                DhKozijnWzKern.ToonMelding("Het bestand is niet ingelezen." + (fout == null ? "" : Environment.NewLine + fout.Message), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // A freshly read list is assigned to the session before ToonSeries runs, because
            // ToonSeries reads the session's list and not the local one.
            DhKozijnSessieFactory.Huidig().SerieLicentie = DhKozijnSerieLicentie.Lees();
            ToonSeries();
            return true;
        }

        private void ToonSeries()
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            // Cleared first so that a call after an import rebuilds the rows instead of appending
            // a second set.
            mSeries.Items.Clear();
            foreach (DhKozijnSerie serie in sessie.KozijnSeries)
                mSeries.Items.Add(serie.Naam + ": " + (sessie.SerieLicentie.HeeftLicentie(serie) ? "licentie" : "geen licentie"));
        }
    }
}
