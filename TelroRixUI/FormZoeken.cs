using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CYMELIA;
using DhObject;

namespace TelroRixUI
{
    /// <summary>
    /// Zoekt in de catalogus het inbouwelement van een vulling: de bouwdelen die de zoekwaarden
    /// overlaten worden getoond, van de gekozen wordt een instantie gemaakt (Resultaat).
    /// </summary>
    public class FormZoeken : Form
    {
        private readonly ListBox lst_resultaten = new ListBox { Dock = DockStyle.Fill };
        private readonly Button btn_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        private List<EBOVerzInfo.EBOInfo> mEBOs = new List<EBOVerzInfo.EBOInfo>();

        public FormZoeken()
        {
            this.Width = 400;
            this.Height = 350;
            this.AcceptButton = btn_ok;
            this.Controls.Add(lst_resultaten);
            this.Controls.Add(btn_ok);
            lst_resultaten.DoubleClick += (s, e) => { this.DialogResult = DialogResult.OK; };
        }

        /// <summary>
        /// De instantie van het gekozen bouwdeel, of null.
        /// </summary>
        public DhInstantie Resultaat { get; private set; }

        /// <summary>
        /// Zoekt op de soort van de vulling: glas, anders paneel (met die melding), als de catalogus
        /// die soort kent.
        /// </summary>
        public void VerwerkSelectieVoorZoeken(ref List<ISel> Zoekwaarden, ref string Melding, bool Glas)
        {
            string Soort = Glas ? "Glas" : "Paneel";
            if (!Glas)
                Melding = "Selecteer paneel";
            ZoekController Zoeker = new ZoekController();
            var Term = Zoeker.GeefTermen(Soort, Zoeker.GeefActieveDOs(Zoeker.BOTLijst.Select(B => B.ID).ToList()), null, null, false)
                .OfType<TermenTabel.DOTermenListItem>().FirstOrDefault(T => string.Equals(T.Term, Soort, StringComparison.OrdinalIgnoreCase));
            Zoeker.SluitSessie();
            if (Term != null)
                Zoekwaarden.Add(new DOSel(Term.DOs, Term.Term, false));
        }

        /// <summary>
        /// Toont de bouwdelen die de zoekwaarden overlaten; true als er een gekozen is en daarvan een
        /// instantie is gemaakt.
        /// </summary>
        public bool Zoek(string Melding, List<ISel> Zoekwaarden, Guid KnijpFilterPlusId, List<DOSel> PreSelectieDOs)
        {
            this.Text = Melding;
            ZoekController Zoeker = new ZoekController();
            foreach (DOSel Sel in Zoekwaarden.OfType<DOSel>())
                Zoeker.SelecteerDO(Sel);
            mEBOs = Zoeker.GeefActieveEBOs(Zoeker.BOTLijst.Select(B => B.ID).ToList()).SelectMany(V => V.EBOs).ToList();
            Zoeker.SluitSessie();
            lst_resultaten.Items.Clear();
            lst_resultaten.Items.AddRange(mEBOs.Select(E => (object)E.ToString()).ToArray());
            Resultaat = null;
            if (this.ShowDialog(this.Owner) != DialogResult.OK || lst_resultaten.SelectedIndex < 0)
                return false;
            Resultaat = InstantieManager.MaakInstantie(Zoektocht.Model, mEBOs[lst_resultaten.SelectedIndex], KnijpFilterPlusId, PreSelectieDOs);
            return Resultaat != null;
        }
    }
}
