/*
 * Edits one colour in a form built in code: name, alias and gamma in fields, and the RGBA in a
 * painted swatch that a separate RGB or RGBA dialog changes. The colour passed in is not modified.
 * OK validates the fields, builds a new DhKleur into GewijzigdeKleur and only then closes with
 * DialogResult.OK. IsRGBAVerplicht and HoudRGBAOpaak are read on each click, so they must be set
 * before the dialog is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorleVel.Controls;
using NivoType = LorsaLin.DhConfiguratie.NivoType;

namespace TorleVel
{
    /// <summary>
    /// Dialoog voor naam, alias, gamma en RGBA van een nieuwe of bestaande kleur. Na OK staat de
    /// geldige kleur in GewijzigdeKleur.
    /// </summary>
    public class KleurWijzigenDialoog : Form
    {
        private readonly TextBox tbNaam = new TextBox();
        private readonly TextBox tbAlias = new TextBox();
        private readonly ComboBox cbGamma = new ComboBox();
        private readonly DoubleBufferedPanel pnKleur = new DoubleBufferedPanel();
        private Color? mRGBA;

        public KleurWijzigenDialoog(DhKleurverwijzing Verwijzing)
            : this(Verwijzing.BiebNiveau, Verwijzing.Kleur)
        {
        }

        public KleurWijzigenDialoog(NivoType Niveau, DhKleur Kleur)
        {
            // Starts as the given colour, so after Cancel it still holds the original.
            GewijzigdeKleur = Kleur;
            mRGBA = Kleur.RGBA;
            RGBADialoog.ZetDialoogStijl(this);
            ClientSize = new Size(300, 190);
            string[] Labels = { "Niveau:", "Naam:", "Alias:", "Gamma:", "Kleur:" };
            // Labels sit 28 pixels apart from y 15 (15, 43, 71, 99, 127), next to the field rows.
            for (int i = 0; i < Labels.Length; i++)
                Controls.Add(new Label { Text = Labels[i], AutoSize = true, Location = new Point(12, 15 + 28 * i) });
            Controls.Add(new Label { Text = Niveau.ToString(), AutoSize = true, Location = new Point(70, 15) });
            tbNaam.SetBounds(70, 40, 218, 20);
            tbNaam.Text = Kleur.Naam;
            tbAlias.SetBounds(70, 68, 218, 20);
            tbAlias.Text = Kleur.Alias;
            cbGamma.SetBounds(70, 96, 218, 20);
            // Offers the gammas compiled for this level; free text can still be typed and is
            // checked at OK.
            cbGamma.Items.AddRange(DhKleurenManager.Compile(Niveau, DhKleurenManager.BenamingVeld.Gamma).ToArray());
            cbGamma.Text = Kleur.Gamma;
            pnKleur.SetBounds(70, 124, 60, 24);
            // Paints the current, not yet confirmed mRGBA through a temporary DhKleur.
            pnKleur.Paint += (sender, e) => DhKleurenManager.TekenKleurvlak(e.Graphics, pnKleur.ClientRectangle, ForeColor, new DhKleur("-", "-", mRGBA));
            Controls.AddRange(new Control[] { tbNaam, tbAlias, cbGamma, pnKleur });
            RGBADialoog.MaakKnop(this, "Wijzigen...", DialogResult.None, 140, 124).Click += btnKleur_Click;
            // DialogResult.None keeps the form open until btnOK_Click has validated and set the
            // result.
            Button btnOK = RGBADialoog.MaakKnop(this, "OK", DialogResult.None, 102, 158);
            btnOK.Click += btnOK_Click;
            AcceptButton = btnOK;
            CancelButton = RGBADialoog.MaakKnop(this, "Annuleren", DialogResult.Cancel, 198, 158);
        }

        public bool IsRGBAVerplicht { get; set; } = true;

        public bool HoudRGBAOpaak { get; set; } = true;

        public DhKleur GewijzigdeKleur { get; private set; }

        private void btnKleur_Click(object sender, EventArgs e)
        {
            using (RGBADialoog Dialoog = HoudRGBAOpaak ? DhKleurenManager.RGBDialoog : DhKleurenManager.RGBADialoog)
            {
                Dialoog.NullToestaan = !IsRGBAVerplicht;
                Dialoog.Kleur = mRGBA;
                if (Dialoog.ShowDialog(this) == DialogResult.OK)
                {
                    // Forces alpha to 255 when opaque: a pick of (128, 10, 20, 30) becomes (255,
                    // 10, 20, 30), and null stays null.
                    mRGBA = (HoudRGBAOpaak && Dialoog.Kleur != null) ? Color.FromArgb(255, Dialoog.Kleur.Value) : Dialoog.Kleur;
                    pnKleur.Invalidate();
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string Melding;
            // The checks stop at the first failure, so Melding holds that failure's message.
            if (DhKleurenManager.IsNaamGeldig(tbNaam.Text, out Melding) && DhKleurenManager.IsAliasGeldig(tbAlias.Text, out Melding)
                && DhKleurenManager.IsGammaGeldig(cbGamma.Text, out Melding))
            {
                // When RGBA isn't required, a null colour is accepted.
                if (!IsRGBAVerplicht || mRGBA != null)
                {
                    GewijzigdeKleur = new DhKleur(tbNaam.Text, tbAlias.Text, cbGamma.Text, mRGBA);
                    DialogResult = DialogResult.OK;
                    return;
                }
                // Reached only when all three checks passed but no RGBA was chosen.
                Melding = "De kleur heeft nog geen RGBA-waarde. Kies een kleur met 'Wijzigen...'.";
            }
            MessageBox.Show(this, Melding, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
