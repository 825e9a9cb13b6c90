using System.Linq;
using System.Windows.Forms;
using DhGebouwModel;
using DhObject;

namespace CYMELIA.Opbouw
{
    /// <summary>
    /// Chooses the instance of one build-up branch: the products the build-up search (ZoekController on the branch's
    /// build-up object and item) leaves. OK makes an instance of the chosen one in the instance model (Opbouwinstantie);
    /// "Wissen", offered when IsWisbaar, clears it.
    /// </summary>
    public class OpbouwForm : Form
    {
        private readonly ZoekController mZoeker;
        private readonly DhInstantiesModel mModel;
        private readonly ListBox mKeuzes = new ListBox { Dock = DockStyle.Fill };
        private readonly Button mWissen = new Button { Text = "Wissen", Dock = DockStyle.Bottom, Visible = false };
        private readonly EBOVerzInfo.EBOInfo[] mEBOs;

        public DhInstantie Opbouwinstantie { get; set; }
        public bool IsWisbaar { get { return mWissen.Visible; } set { mWissen.Visible = value; } }

        public OpbouwForm(ZoekController Zoeker, ResultaatController Resultaat, DhInstantiesModel Model, eItemClassificatieType Classificatie)
        {
            mZoeker = Zoeker;
            mModel = Model;
            Text = "Opbouw";
            mEBOs = Zoeker.GeefActieveEBOs(Zoeker.BOTLijst.Select(B => B.ID).ToList()).SelectMany(V => V.EBOs).ToArray();
            mKeuzes.Items.AddRange(mEBOs.Select(E => (object)string.Join(" ", E.GeefDOs().Select(D => D.SysNaam))).ToArray());
            var Ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            Ok.Click += (s, e) =>
            {
                if (mKeuzes.SelectedIndex < 0) return;
                Opbouwinstantie = InstantieManager.MaakInstantie(Zoektocht.Model, mEBOs[mKeuzes.SelectedIndex], mModel);
                DialogResult = DialogResult.OK;
            };
            mWissen.Click += (s, e) => { Opbouwinstantie = null; DialogResult = DialogResult.OK; };
            Controls.AddRange(new Control[] { mKeuzes, mWissen, Ok, new Button { Text = "Annuleren", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel } });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) mZoeker.SluitSessie();
            base.Dispose(disposing);
        }
    }
}
