using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace SelriVo
{
    /// <summary>
    /// Keuze voor FamilyGrid: de families van het document (en .rfa-bestanden die erbij geladen worden),
    /// het aantal kolommen en of de types geplaatst en/of van een tekst voorzien worden. Een geladen
    /// bestand wordt vanuit een kopie in de tijdelijke map geladen; die kopieën staan in tempFiles.
    /// </summary>
    public class GridDialoog : Form
    {
        public List<Family> rfaLijst;
        public bool mPlaats = true;
        public bool mTekst = true;
        public int nrKolommen = 1;
        public List<string> tempFiles = new List<string>();

        private readonly Document mDoc;
        private readonly CheckedListBox clbFamilies = new CheckedListBox { Name = "clbFamilies", Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "Name" };
        private readonly CheckBox cbPlaats = new CheckBox { Name = "cbPlaats", Text = "Plaatsen", Checked = true, Dock = DockStyle.Bottom };
        private readonly CheckBox cbTekst = new CheckBox { Name = "cbTekst", Text = "Tekst", Checked = true, Dock = DockStyle.Bottom };
        private readonly NumericUpDown nudKolommen = new NumericUpDown { Name = "nudKolommen", Minimum = 1, Maximum = 100, Value = 1, Dock = DockStyle.Bottom };
        private readonly Button btLaden = new Button { Name = "btLaden", Text = "Laden...", Dock = DockStyle.Bottom };
        private readonly Button btOk = new Button { Name = "btOk", Text = "OK", Dock = DockStyle.Bottom };

        public GridDialoog(Document doc, Autodesk.Revit.ApplicationServices.Application app)
        {
            mDoc = doc;
            Text = "Families in een grid";
            clbFamilies.Items.AddRange(new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().OrderBy(f => f.Name).ToArray());
            Controls.AddRange(new Control[] { clbFamilies, cbPlaats, cbTekst, nudKolommen, btLaden, btOk });
            btLaden.Click += btLaden_Click;
            btOk.Click += btOk_Click;
            AcceptButton = btOk;
        }

        private void btLaden_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog { Filter = "Revit families (*.rfa)|*.rfa", Multiselect = true })
            {
                if (ofd.ShowDialog() == DialogResult.OK) LaadFamilies(ofd.FileNames);
            }
        }

        /// <summary>
        /// Laadt de bestanden in het document en vinkt de geladen families aan.
        /// </summary>
        public void LaadFamilies(IEnumerable<string> bestanden)
        {
            using (Transaction t = new Transaction(mDoc, "Families laden"))
            {
                t.Start();
                foreach (string bestand in bestanden)
                {
                    string kopie = Path.Combine(Path.GetTempPath(), Path.GetFileName(bestand));
                    File.Copy(bestand, kopie, true);
                    tempFiles.Add(kopie);
                    if (mDoc.LoadFamily(kopie, out Family f)) clbFamilies.SetItemChecked(clbFamilies.Items.Add(f), true);
                }
                t.Commit();
            }
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            rfaLijst = clbFamilies.CheckedItems.Cast<Family>().ToList();
            mPlaats = cbPlaats.Checked;
            mTekst = cbTekst.Checked;
            nrKolommen = (int)nudKolommen.Value;
            DialogResult = DialogResult.OK;
        }
    }
}
