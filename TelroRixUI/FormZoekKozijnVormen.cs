/*
 * Lists the .xml template files from three folders and, when the dialog closes with OK, reads the
 * chosen file into Sjabloon. The list box rows and mBestanden are filled together, so a row index
 * is also the index of its path and library. Closing with OK while no row is selected is
 * cancelled, which keeps the dialog open until a row is chosen.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using LorsaLin;
using TelroRix;

namespace TelroRixUI
{
    /// <summary>
    /// Dialoog om een kozijnvorm (sjabloon, .xml) te kiezen uit de sjablonenmap van DigiHuis (BCB-bibliotheek), van het
    /// project en van de standaardlocatie (buro); na OK is Sjabloon het gelezen sjabloon met zijn naam en bibliotheek.
    /// </summary>
    public class FormZoekKozijnVormen : Form
    {
        private readonly ListBox lbSjablonen = new ListBox { Dock = DockStyle.Fill };
        private readonly Button btn_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        /// <summary>
        /// Path and library of each row, kept in list box order.
        /// </summary>
        private readonly List<KeyValuePair<string, DhKozijnSjabloon.BibliotheekOorsprong>> mBestanden = new List<KeyValuePair<string, DhKozijnSjabloon.BibliotheekOorsprong>>();

        public FormZoekKozijnVormen()
        {
            this.Text = "Zoek kozijnvorm";
            this.Width = 400;
            this.Height = 450;
            this.AcceptButton = btn_ok;
            this.Controls.Add(lbSjablonen);
            this.Controls.Add(btn_ok);
            lbSjablonen.DoubleClick += (s, e) => { this.DialogResult = DialogResult.OK; };
            this.Load += (s, e) => Laad();
            // The assignment inside the condition stores the read template. A null result, meaning
            // no row is selected, cancels closing, so after OK Sjabloon is not null.
            this.FormClosing += (s, e) => { if (this.DialogResult == DialogResult.OK && (Sjabloon = LeesGekozen()) == null) e.Cancel = true; };
        }

        public DhKozijnSjabloon Sjabloon { get; private set; }

        private void Laad()
        {
            // Folders are read in the order DigiHuis, project, default location, and that order is
            // also the row order.
            Voegtoe(Path.Combine(DhConfiguratie.GeefWizardsPad(DhConfiguratie.NivoType.DigiHuis), DhKozijnSjabloon.KozijnSjablonenSubFolder()), DhKozijnSjabloon.BibliotheekOorsprong.kBCBBibliotheek);
            Voegtoe(Path.Combine(DhConfiguratie.GeefWizardsPad(DhConfiguratie.NivoType.Project), DhKozijnSjabloon.KozijnSjablonenSubFolder()), DhKozijnSjabloon.BibliotheekOorsprong.kProjectBibliotheek);
            Voegtoe(DhKozijnSjabloon.DefaultSjabloonPad(), DhKozijnSjabloon.BibliotheekOorsprong.kBuroBibliotheek);
        }

        private void Voegtoe(string map, DhKozijnSjabloon.BibliotheekOorsprong bibliotheek)
        {
            // A folder that does not exist adds no rows.
            if (!Directory.Exists(map)) return;
            foreach (string bestand in Directory.GetFiles(map, "*.xml"))
            {
                mBestanden.Add(new KeyValuePair<string, DhKozijnSjabloon.BibliotheekOorsprong>(bestand, bibliotheek));
                // The row text is the file name without extension, followed by the library enum
                // member name in parentheses.
                lbSjablonen.Items.Add(Path.GetFileNameWithoutExtension(bestand) + " (" + bibliotheek + ")");
            }
        }

        private DhKozijnSjabloon LeesGekozen()
        {
            if (lbSjablonen.SelectedIndex < 0) return null;
            var keuze = mBestanden[lbSjablonen.SelectedIndex];
            // A new template reads the chosen file and is then given the file name as its name and
            // the row's library.
            var sjabloon = new DhKozijnSjabloon(new XmlDocument(), false);
            sjabloon.leesBestand(keuze.Key);
            sjabloon.Naam = Path.GetFileNameWithoutExtension(keuze.Key);
            sjabloon.bibliotheek = keuze.Value;
            return sjabloon;
        }
    }
}
