/*
 * Builds a fixed-size colour dialog whose state is one colour, mKleur, shown through a control per
 * channel, a preview panel and an eyedropper button. Each channel is registered with a reader and
 * a writer function. Every change from a channel, the eyedropper or the Kleur setter goes through
 * ZetKleur, which stores the colour, pushes the read values into the other channels and repaints
 * the preview. Kleur returns null only when NullToestaan is on and "Geen kleur" is ticked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TorleVel.Controls;

namespace TorleVel
{
    /// <summary>
    /// Dialoog voor het kiezen van een RGB- of RGBA-kleur, per kanaal of met de pipet, en desgewenst
    /// "geen kleur".
    /// </summary>
    public class RGBADialoog : Form
    {
        /// <summary>
        /// mKanalen and mLezers are parallel lists: index i in both belongs to the same channel,
        /// because VoegKanaalToe always adds to both together.
        /// </summary>
        private readonly List<KleurKanaal> mKanalen = new List<KleurKanaal>();
        private readonly List<Func<Color, int>> mLezers = new List<Func<Color, int>>();
        private readonly DoubleBufferedPanel pnVoorbeeld = new DoubleBufferedPanel();
        private readonly PipetKnop pkPipet = new PipetKnop();
        private readonly CheckBox cbGeenKleur = new CheckBox();
        /// <summary>
        /// White until a caller sets Kleur; the channels added in the constructor take their start
        /// values from it.
        /// </summary>
        private Color mKleur = Color.White;
        private bool mNullToestaan = false;

        public RGBADialoog(bool AlleenRGB)
        {
            Text = AlleenRGB ? "RGB-kleur" : "RGBA-kleur";
            ZetDialoogStijl(this);
            // Each writer keeps the other components. For example, with mKleur = (A 255, R 10, G
            // 20, B 30), setting R to 200 gives (255, 200, 20, 30). Without the A channel, alpha
            // keeps whatever value the set colour had.
            VoegKanaalToe("R", 255, Color.Red, Kleur => Kleur.R, (Kleur, W) => Color.FromArgb(Kleur.A, W, Kleur.G, Kleur.B));
            VoegKanaalToe("G", 255, Color.Lime, Kleur => Kleur.G, (Kleur, W) => Color.FromArgb(Kleur.A, Kleur.R, W, Kleur.B));
            VoegKanaalToe("B", 255, Color.Blue, Kleur => Kleur.B, (Kleur, W) => Color.FromArgb(Kleur.A, Kleur.R, Kleur.G, W));
            if (!AlleenRGB)
                VoegKanaalToe("A", 255, Color.Gray, Kleur => Kleur.A, (Kleur, W) => Color.FromArgb(W, Kleur));

            pnVoorbeeld.SetBounds(160, 12, 100, 60);
            // The preview draws what Kleur returns, so when null is allowed and the box is ticked,
            // it is given null instead of a colour.
            pnVoorbeeld.Paint += (sender, e) => DhKleurenManager.TekenKleurvlak(e.Graphics, pnVoorbeeld.ClientRectangle, ForeColor,
                Kleur == null ? null : new DhKleur("-", "-", Kleur));
            pkPipet.SetBounds(160, 80, 32, 32);
            // The eyedropper supplies only RGB: the current alpha of mKleur is kept. No source
            // channel is passed, so every channel is refreshed.
            pkPipet.KleurVeranderd += (sender, NieuweKleur) => ZetKleur(Color.FromArgb(mKleur.A, NieuweKleur.Color), null);
            cbGeenKleur.SetBounds(200, 86, 90, 20);
            cbGeenKleur.Text = "Geen kleur";
            cbGeenKleur.Visible = false;
            // Ticking the box changes only what Kleur returns and what the preview shows, not
            // mKleur, so unticking it brings the last colour back.
            cbGeenKleur.CheckedChanged += (sender, e) => pnVoorbeeld.Invalidate();
            Controls.AddRange(new Control[] { pnVoorbeeld, pkPipet, cbGeenKleur });
            // Setting AcceptButton and CancelButton lets Enter and Escape close the dialog with OK
            // or Cancel.
            AcceptButton = MaakKnop(this, "OK", DialogResult.OK, 185, 120);
            CancelButton = MaakKnop(this, "Annuleren", DialogResult.Cancel, 185, 150);
        }

        public bool NullToestaan
        {
            get { return mNullToestaan; }
            // Kleur's getter also checks mNullToestaan, so a ticked but hidden box still yields a
            // colour.
            set { mNullToestaan = value; cbGeenKleur.Visible = value; }
        }

        public Color? Kleur
        {
            get { return (mNullToestaan && cbGeenKleur.Checked) ? (Color?)null : mKleur; }
            set
            {
                // For a non-null value, ZetKleur runs after this line and unticks the box again.
                // For null, mKleur keeps its previous value.
                cbGeenKleur.Checked = value == null;
                if (value != null) ZetKleur(value.Value, null);
            }
        }

        /// <summary>
        /// Voegt een kanaal toe: Lees haalt de kanaalwaarde uit een kleur, Schrijf geeft de kleur met een nieuwe kanaalwaarde.
        /// </summary>
        protected void VoegKanaalToe(string Naam, int Max, Color KanaalKleur, Func<Color, int> Lees, Func<Color, int, Color> Schrijf)
        {
            // Channels are stacked 32 pixels apart from y = 12 in the order they are added; the
            // fourth (A) lands at y = 108. The client height follows the last channel but never
            // drops below 185, e.g. a tenth channel at y = 300 gives 340.
            int Y = 12 + 32 * mKanalen.Count;
            KleurKanaal Kanaal = new KleurKanaal();
            Kanaal.SetBounds(40, Y, 100, 26);
            Kanaal.MaxWaarde = Max;
            Kanaal.KanaalKleur = KanaalKleur;
            Kanaal.Waarde = Lees(mKleur);
            // The handler captures Kanaal so that ZetKleur can skip the control whose change is in
            // progress instead of writing its value back into it.
            Kanaal.WaardeVeranderd += (sender, Waarde) => ZetKleur(Schrijf(mKleur, Waarde), Kanaal);
            Controls.Add(new Label { Text = Naam, AutoSize = true, Location = new Point(12, Y + 3) });
            Controls.Add(Kanaal);
            mKanalen.Add(Kanaal);
            mLezers.Add(Lees);
            ClientSize = new Size(300, Math.Max(185, Y + 40));
        }

        /// <summary>
        /// Every channel other than Bron is refreshed from the new colour through its reader. When
        /// Bron is null (eyedropper or Kleur setter), all channels are refreshed.
        /// </summary>
        private void ZetKleur(Color NieuweKleur, KleurKanaal Bron)
        {
            mKleur = NieuweKleur;
            for (int i = 0; i < mKanalen.Count; i++)
                if (mKanalen[i] != Bron) mKanalen[i].Waarde = mLezers[i](mKleur);
            // Any chosen colour means "a colour", so "Geen kleur" is cleared on every change.
            cbGeenKleur.Checked = false;
            pnVoorbeeld.Invalidate();
        }

        internal static void ZetDialoogStijl(Form Dialoog)
        {
            // Scaling is switched off so that the fixed pixel positions used in the layout stay
            // exactly as given.
            Dialoog.AutoScaleMode = AutoScaleMode.None;
            Dialoog.FormBorderStyle = FormBorderStyle.FixedDialog;
            Dialoog.MaximizeBox = false;
            Dialoog.MinimizeBox = false;
            Dialoog.ShowInTaskbar = false;
            Dialoog.StartPosition = FormStartPosition.CenterParent;
        }

        internal static Button MaakKnop(Form Dialoog, string Tekst, DialogResult Resultaat, int X, int Y)
        {
            Button Knop = new Button { Text = Tekst, DialogResult = Resultaat };
            Knop.SetBounds(X, Y, 90, 23);
            Dialoog.Controls.Add(Knop);
            return Knop;
        }
    }
}
