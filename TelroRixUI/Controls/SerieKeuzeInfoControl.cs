/*
 * Shows a chosen template's preview and size beside a series picker and a profile-preference
 * panel, and reports whether the picked series can build that template. Call Laad first to fill
 * the series list and set a default radio button. The handler added in Load then runs on every
 * series selection. It clears the session's current Kozijn and calls Ververs, which validates and
 * reloads the profile panel, and it then raises SelectieVeranderd. GeefKeuzes gathers the size and
 * text fields, and the profile panel adds its own choices.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using TelroRix;
using TelroRixUI.Properties;

namespace TelroRixUI.Controls
{
    public partial class SerieKeuzeInfoControl : System.Windows.Forms.UserControl
    {
        public SerieKeuzeInfoControl()
        {
            InitializeComponent();
        }

        public delegate void SelectieVeranderdDelegate(
            object sender,
            DhKozijnSerieVeranderdEventArgs e);

        public delegate void GeldigheidVeranderdDelegate(
            object sender,
            DhKozijnSerieSjabloonKeuzeEventArgs e);

        public event SelectieVeranderdDelegate SelectieVeranderd;

        public event GeldigheidVeranderdDelegate GeldigheidVeranderd;

        [System.ComponentModel.Browsable(false)]
        public double Breedte
        {
            get
            {
                double breedte;
                // TryParse leaves breedte at 0 for empty or non-numeric text, so the getter
                // returns 0 instead of throwing; it parses with the current culture, like the
                // setter's ToString.
                double.TryParse(editBreedte.Text, out breedte);
                return breedte;
            }
            set
            {
                editBreedte.Text = value.ToString();
            }
        }

        [System.ComponentModel.Browsable(false)]
        public double Hoogte
        {
            get
            {
                double hoogte;
                double.TryParse(editHoogte.Text, out hoogte);
                return hoogte;
            }
            set
            {
                editHoogte.Text = value.ToString();
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsGeldig
        {
            // Starts true and changes only in ValideerSerie, so it reflects the last validation,
            // not the current fields.
            get { return mIsGeldig; }
        }

        [System.ComponentModel.Browsable(false)]
        public DhKozijnSerie Serie
        {
            get
            {
                return serieKeuzeFilterControl1.SelectedItem;
            }
            set
            {
                serieKeuzeFilterControl1.SelectedItem = value;
            }
        }

        public DhKozijnSjabloon Sjabloon
        {
            get { return mSjabloon; }
            set
            {
                // Assigning null stores null but leaves the previous preview image and the width
                // and height text unchanged.
                mSjabloon = value;
                if (mSjabloon != null)
                {
                    // The preview bytes are decoded through a MemoryStream; when there is none,
                    // the old image stays in the picture box.
                    var preview = mSjabloon.leesPreview();
                    if (preview != null)
                    {
                        var bitmap = new Bitmap(
                            new MemoryStream(preview));
                        pictSjabloon.Image = bitmap;
                    }
                    editBreedte.Text = Sjabloon.totaleBreedte.ToString();
                    editHoogte.Text = Sjabloon.totaleHoogte.ToString();
                }
            }
        }

        public DhKozijnSjabloonKeuze GeefKeuzes()
        {
            var keuzes = new DhKozijnSjabloonKeuze();
            double breedte;
            // Unlike the Breedte getter, unparsable text leaves keuzes.Breedte unassigned rather
            // than setting 0.
            if (double.TryParse(editBreedte.Text, out breedte))
            {
                keuzes.Breedte = breedte;
            }
            double hoogte;
            if (double.TryParse(editHoogte.Text, out hoogte))
            {
                keuzes.Hoogte = hoogte;
            }
            keuzes.MerkCode = editMerk.Text;
            keuzes.Naam = editNaam.Text;

            // The profile panel writes its selections into the same object before it is returned.
            serieProfielVoorkeurControl1.VulKeuzes(keuzes);

            return keuzes;
        }

        public void Laad()
        {
            serieKeuzeFilterControl1.Laad();
            // Default selection; the selection handler later overrides it from the chosen series.
            radBuitenkozijn.Checked = true;
        }

        public void ValideerSerie()
        {
            bool valide = true;

            // With no series selected the state counts as valid, so the warning panel is hidden.
            if (Serie != null)
            {
                valide = Serie.ValideerSjabloon(mSjabloon);
            }

            panValidatie.Visible = !valide;
            mIsGeldig = valide;
            // Shrinks the profile panel so the bottom-anchored warning panel fits below it; with a
            // client height of 379 and a 40-pixel panel, the height becomes 339.
            if (panValidatie.Visible)
            {
                serieProfielVoorkeurControl1.Height =
                    this.ClientSize.Height - panValidatie.Height;
            }
            else
            {
                serieProfielVoorkeurControl1.Height =
                    this.ClientSize.Height;
            }
            // Raise the event!
            if (GeldigheidVeranderd != null)
            {
                // Raised on every validation, even when validity did not change.
                GeldigheidVeranderd(
                    this,
                    new DhKozijnSerieSjabloonKeuzeEventArgs(IsGeldig));
            }
        }

        public void Ververs()
        {
            // Validation runs first so visibility and heights are settled before the profile panel
            // reloads for the new series and template.
            ValideerSerie();

            serieProfielVoorkeurControl1.Laad(
                serieKeuzeFilterControl1.SelectedItem,
                mSjabloon);
        }

        private void SerieKeuzeInfoControl_Load(
            object sender,
            EventArgs e)
        {
            serieKeuzeFilterControl1.SelectieVeranderd +=
                new SerieKeuzeFilterControl.SelectieVeranderdDelegate(
                    serieKeuzeFilterControl1_SelectieVeranderd);
        }
        
        private void serieKeuzeFilterControl1_SelectieVeranderd(
            object sender, 
            DhKozijnSerieVeranderdEventArgs e)
        {
            // Shows a wait cursor on the parent form while Ververs reloads.
            this.ParentForm.Cursor = Cursors.WaitCursor;
            //Eerst oude geselecteerde Kozijn verwijderen
            DhKozijnSessieFactory.Huidig().Kozijn = null;
            Ververs();
            this.ParentForm.Cursor = Cursors.Default;
            // Raise the event!
            if (SelectieVeranderd != null)
            {
                SelectieVeranderd(this, e);
            }

            // The radio buttons follow the series type only after subscribers have been notified.
            if (e.Serie != null)
            {
                radBinnenkozijn.Checked = !e.Serie.IsBuitenkozijnSerie;
                radBuitenkozijn.Checked = e.Serie.IsBuitenkozijnSerie;
            }
        }

        protected override void OnPaint(
            System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            using (Pen grijsPen = new Pen(
                Settings.Default.KleurVoorLicht, 2))
            {
                // Draws two full-height separators 4 pixels left of the filter and profile panels;
                // with the filter's Left at 152, the line sits at x 148.
                int top = 0;
                int bottom = top + this.Height;
                int left1 = this.serieKeuzeFilterControl1.Left - 4;
                int left2 = this.serieProfielVoorkeurControl1.Left - 4;
                e.Graphics.DrawLine(
                    grijsPen,
                    new Point(left1, top),
                    new Point(left1, bottom));
                e.Graphics.DrawLine(
                    grijsPen,
                    new Point(left2, top),
                    new Point(left2, bottom));
            }
        }

        private void SerieKeuzeInfoControl_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the warning panel as wide as the profile panel; the label is 16 pixels
            // narrower, and its x of 8 leaves an 8-pixel margin on each side.
            panValidatie.Size =
                new Size(serieProfielVoorkeurControl1.Width, panValidatie.Height);
            lblValidatie.Size =
                new Size(panValidatie.Width - 16, panValidatie.Height);
        }
    }
}
