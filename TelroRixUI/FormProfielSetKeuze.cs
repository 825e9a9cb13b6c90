/*
 * A dialog for choosing one profile set from a list shown by name, with the selected set's section
 * drawn beside it. Profielen and the preselection must be set before the form loads, because
 * OnLoad fills the list and selects the preset. Each change of selection redraws the section,
 * turned for KwartSlagDraaien or flipped for Spiegelen.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelroRix;

namespace TelroRixUI
{
    /// <summary>
    /// Dialoog om een van de profielvarianten van een groep te kiezen; de snede van de gekozen wordt
    /// getoond, gedraaid of gespiegeld zoals in ProfielGroepInfoControl.
    /// </summary>
    public class FormProfielSetKeuze : Form
    {
        private readonly ListBox lst_profielen = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Naam" };
        private readonly PictureBox pictSnede = new PictureBox { Dock = DockStyle.Right, Width = 140, SizeMode = PictureBoxSizeMode.CenterImage };
        private readonly Button btn_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };

        public FormProfielSetKeuze()
        {
            this.Text = "Kies profiel";
            this.Width = 400;
            this.Height = 300;
            this.AcceptButton = btn_ok;
            this.Controls.Add(lst_profielen);
            this.Controls.Add(pictSnede);
            this.Controls.Add(btn_ok);
            lst_profielen.SelectedIndexChanged += (s, e) => ToonSnede();
            // A double-click closes the modal dialog with OK, the same as the OK button.
            lst_profielen.DoubleClick += (s, e) => { this.DialogResult = DialogResult.OK; };
        }

        public bool KwartSlagDraaien { get; set; }

        public bool Spiegelen { get; set; }

        public List<DhKozijnProfielSet> Profielen { get; set; }

        /// <summary>
        /// Reading returns the item selected in the list, while writing only stores the preset for
        /// OnLoad. A value written and then read before loading therefore comes back as null.
        /// </summary>
        public DhKozijnProfielSet Selectie
        {
            get { return lst_profielen.SelectedItem as DhKozijnProfielSet; }
            set { mSelectie = value; }
        }

        private DhKozijnProfielSet mSelectie;

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            if (Profielen != null)
                lst_profielen.Items.AddRange(Profielen.ToArray());
            // The preset is selected only when it is one of the listed items; otherwise the list
            // starts with nothing selected.
            if (mSelectie != null && lst_profielen.Items.Contains(mSelectie))
                lst_profielen.SelectedItem = mSelectie;
        }

        private void ToonSnede()
        {
            if (Selectie == null)
                return;
            // The section is copied into a new bitmap so that RotateFlip does not change the
            // profile set's own image.
            Image img = new Bitmap(Selectie.Snede);
            // When both options are set, KwartSlagDraaien wins and Spiegelen is ignored.
            if (KwartSlagDraaien)
                img.RotateFlip(RotateFlipType.Rotate270FlipX);
            else if (Spiegelen)
                img.RotateFlip(RotateFlipType.Rotate90FlipNone);
            pictSnede.Image = img;
        }
    }
}
