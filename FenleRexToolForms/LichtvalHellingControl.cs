using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace FenleRexToolForms {
    /// <summary>
    /// Afbeeldingsobject waarmee de lichtbron voorgesteld kan worden.
    /// </summary>
    internal class LichtvalHellingControl : UserControl {

        private double mValue;
        private bool mSpiegelen;

        private PointF mCentrum;
        private RectangleF mBuitenOmtrek;
        private RectangleF mBinnenOmtrek;
        private float mStraal;
        private List<float> mHoeken;
        private List<int> mKleuren;

        private IContainer components;


        /// <summary>
        /// Geeft de initiële elementen van het LichtvalHellingControl object door.
        /// </summary>
        public LichtvalHellingControl() {
            InitializeComponent();

            // Painting to an off-screen buffer without a separate background erase keeps the
            // frequent repaints during a drag from flickering.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Ruimt de gebruikte bronnen op.
        /// </summary>
        /// <param name="disposing">True om ook de beheerde bronnen vrij te geven; anders false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Kan gebruikt worden om bij te bepalen wanneer de waarde van het controle-element veranderd is.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Bepaalt de waarde van het controle-element in graden; minimaal -90 en maximaal 90. Standaard 0.
        /// </summary>
        [Category("Extra"), DefaultValue(0d)]
        public double Value {
            get { return mValue; }
            set {
                // Out-of-range values are clamped rather than rejected. ValueChanged and a repaint
                // follow only when the clamped value differs.
                value = Math.Max(value, -90);
                value = Math.Min(value, 90);
                if(value != mValue) {
                    mValue = value;
                    OnValueChanged();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Bepaalt of het controle-element toont op een linker- of rechteroriëntatie. False laat zien op een linkeroriëntatie; true op een rechteroriëntatie. Standaard false.
        /// </summary>
        [Category("Extra"), DefaultValue(false)]
        public bool Spiegelen {
            get { return mSpiegelen; }
            set {
                if(value != mSpiegelen) {
                    mSpiegelen = value;
                    BepaalAfmetingen();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Onttrekt de initiële elementen van het controle-element.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.None;
        }

        /// <summary>
        /// Deze functie wordt aangeroepen na het wijzigingen aan de value is gemaakt.
        /// </summary>
        private void OnValueChanged() {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Neemt het laden van het controle-element (b.v. bij opstarten v/h programma) en bepaalt de gebruikte kleuren en afmetingen.
        /// </summary>
        /// <param name="e">Niet gebruikt.</param>
        protected override void OnLoad(EventArgs e) {
            // The angle and colour lists are built only here, and OnPaint indexes them, so
            // painting depends on this having run.
            base.OnLoad(e);
            BepaalAfmetingen();
            BepaalKleuren();
        }

        /// <summary>
        /// Herbepaalt de gebruikte afmetingen wanneer het controle-element op zijn andere afmeting wordt getoond.
        /// </summary>
        /// <param name="e">Niet gebruikt.</param>
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            BepaalAfmetingen();
        }

        /// <summary>
        /// Neemt het indrukken van de muis en ondergaat een controle om te bepalen of er op het controle-element gedrukt wordt. Indien dit het geval is, wordt de waarde gewijzigd.
        /// </summary>
        /// <param name="e">Bevat de arguments die normaal bij de OnMouseDown worden doorgegeven wanneer de muis wordt ingedrukt.</param>
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);

            if(e.Button != MouseButtons.Left) {
                return;
            }

            bool metCtrlToets = (ModifierKeys & Keys.Control) != 0;
            bool metShiftToets = (ModifierKeys & Keys.Shift) != 0;
            UpdateLichtvalHelling(e.Location, IsSlepend: false, MetCtrlToets: metCtrlToets, MetShiftToets: metShiftToets);
        }

        /// <summary>
        /// Wordt aangeroepen wanneer op het controle-element  wordt gesleept, waardoor de waarde wordt gewijzigt.
        /// </summary>
        /// <param name="e">Bevat de arguments die normaal bij de OnMouseMove worden doorgegeven, wanneer op het controle-element wordt gesleept.</param>
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            if(e.Button != MouseButtons.Left) {
                return;
            }

            bool metCtrlToets = (ModifierKeys & Keys.Control) != 0;
            bool metShiftToets = (ModifierKeys & Keys.Shift) != 0;

            UpdateLichtvalHelling(e.Location, IsSlepend: true, MetCtrlToets: metCtrlToets, MetShiftToets: metShiftToets);
        }

        /// <summary>
        /// Tekent de boog en de lichtbron op de huidige helling.
        /// </summary>
        /// <param name="e">Bevat het Graphics-object waarop getekend wordt.</param>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            var g = e.Graphics;
            SmoothingMode LaatsteGegladheid = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            using(var pen = new Pen(Color.Empty, 1)) {
                var VorigeUitsnede = g.Clip;

                // Hier wordt de halve boog getekend
                if(!Spiegelen) {
                    // Only the half of the ring on the active side of the centre stays visible.
                    g.SetClip(new RectangleF(0, 0, mCentrum.X, Height));
                } else {
                    g.SetClip(new RectangleF(mCentrum.X, 0, Width - mCentrum.X, Height));
                }
                int kleurwaarde;
                // The inner ring starts 180 degrees after the outer one, so its shading runs the
                // opposite way and the half arc looks like a groove.
                float buitenhoek = -22.5f;
                float tegenhoek = 157.5f;
                for(int i = 0; i < mHoeken.Count; i++) {
                    kleurwaarde = mKleuren[i];
                    pen.Color = Color.FromArgb(kleurwaarde, kleurwaarde, kleurwaarde);

                    var ToenemendeHoek = mHoeken[i];
                    g.DrawArc(pen, mBuitenOmtrek, buitenhoek, ToenemendeHoek);
                    g.DrawArc(pen, mBinnenOmtrek, tegenhoek, ToenemendeHoek);

                    buitenhoek += ToenemendeHoek;
                    tegenhoek += ToenemendeHoek;
                }
                // This restores the clip saved above, so the end caps and knob are drawn
                // unclipped.
                g.Clip = VorigeUitsnede;

                // Hier worden de uiteinden van de boog afgesloten
                kleurwaarde = Spiegelen ? mKleuren[mKleuren.Count / 2] : mKleuren[0];
                // Mirrored, the end caps take entry Count / 2, the darkest band at 147; otherwise
                // they take entry 0 at 255.
                pen.Color = Color.FromArgb(kleurwaarde, kleurwaarde, kleurwaarde);
                g.DrawLine(pen, new PointF(mCentrum.X, mCentrum.Y - mBinnenOmtrek.Height / 2), new PointF(mCentrum.X, mCentrum.Y - mBuitenOmtrek.Height / 2));
                g.DrawLine(pen, new PointF(mCentrum.X, mCentrum.Y + mBinnenOmtrek.Height / 2), new PointF(mCentrum.X, mCentrum.Y + mBuitenOmtrek.Height / 2));
            }

            // Hier wordt de hellingin graden + in radialen omgerekend
            double hoek = Spiegelen ? -Value : (Value - 180);
            hoek = hoek * Math.PI / 180;

            float straal = 10;
            var middelpunt = new PointF(
                mCentrum.X + (float)(mStraal * Math.Cos(hoek)), mCentrum.Y + (float)(mStraal * Math.Sin(hoek)));
            var binnenomtrek = new RectangleF(middelpunt.X - straal, middelpunt.Y - straal, straal * 2, straal * 2);

            g.FillEllipse(SystemBrushes.Control, binnenomtrek);

            using(var pen = new Pen(Color.Empty, 2)) {
                // This uses the same start as the inner ring, so the knob is shaded like the
                // groove it sits in.
                float verschuiving = 157.5f;
                for(int i = 0; i < mHoeken.Count; i++) {
                    int kleurwaarde = mKleuren[i];
                    pen.Color = Color.FromArgb(kleurwaarde, kleurwaarde, kleurwaarde);

                    var toenemendeHoek = mHoeken[i];
                    g.DrawArc(pen, binnenomtrek, verschuiving, toenemendeHoek);

                    verschuiving += toenemendeHoek;
                }
            }

            using(var pen = new Pen(Color.Goldenrod)) {
                // Shrinking by 6 leaves a 4 px circle; the twelve rays run from 4 to 7 px out, one
                // every 30 degrees.
                binnenomtrek.Inflate(-6, -6);
                g.DrawEllipse(pen, binnenomtrek);

                for(int i = 0; i < 12; i++) {
                    double radiaal = i * 2 * Math.PI / 12;
                    float cos = (float)Math.Cos(radiaal);
                    float sin = (float)Math.Sin(radiaal);

                    g.DrawLine(pen, new PointF(middelpunt.X + cos * 4, middelpunt.Y + sin * 4), new PointF(middelpunt.X + cos * 7, middelpunt.Y + sin * 7));
                }
            }

            using(var pen = new Pen(Color.Black, 2)) {
                PointF punt1 = Spiegelen ? mCentrum : new PointF(mCentrum.X - 0.67f * mStraal, mCentrum.Y);
                PointF punt2 = Spiegelen ? new PointF(mCentrum.X + 0.67f * mStraal, mCentrum.Y) : mCentrum;
                g.DrawLine(pen, punt1, punt2);

                pen.Width = 1;
                var VorigeUitsnede = g.Clip;
                // The 6 px high clip keeps the 45-degree ticks below the line and stops the last
                // one from running past punt2.
                g.SetClip(new RectangleF(punt1, new SizeF(punt2.X - punt1.X, 6)));
                while(punt1.X < punt2.X) {
                    g.DrawLine(pen, punt1.X, punt1.Y, punt1.X + 6, punt1.Y + 6);
                    punt1.X += 6;
                }
                g.Clip = VorigeUitsnede;
            }
            g.SmoothingMode = LaatsteGegladheid;
        }

        /// <summary>
        /// Benodigde afmetingen om het controle-object te tekenen.
        /// </summary>
        private void BepaalAfmetingen() {
            // For example, a 100 x 120 control gives straal 60, an outer radius of 50, an inner
            // radius of 46 and a knob path radius mStraal of 48, midway between the two rings.
            float straal = Math.Min(Width - 12, Height / 2f);
            mCentrum = new PointF(straal, straal);
            mBuitenOmtrek = new RectangleF(0, 0, straal * 2, straal * 2);
            mBuitenOmtrek.Inflate(-10, -10);
            mBinnenOmtrek = new RectangleF(mBuitenOmtrek.Location, mBuitenOmtrek.Size);
            mBinnenOmtrek.Inflate(-4, -4);
            mStraal = (mBuitenOmtrek.Width + mBinnenOmtrek.Width) / 4;

            // Mirrored, the centre moves left by straal - 10 (50 in the example). The right half
            // of the arc then covers the same span, 10 to 60, that the left half covers
            // unmirrored.
            if(Spiegelen) {
                float verplaatsing = straal - 10;
                mCentrum.X -= verplaatsing;
                mBuitenOmtrek.X -= verplaatsing;
                mBinnenOmtrek.X -= verplaatsing;
            }
        }

        /// <summary>
        /// De kleuren die gebruikt zijn om het object tot leven te brengen.
        /// </summary>
        private void BepaalKleuren() {
            // Both lists hold 18 entries that pair by index: a 120-degree band at 255, eight
            // 7.5-degree steps darkening by 12 (243 down to 159), a 120-degree band at 147, and
            // the same eight steps back up. The angles add up to 360.
            int aantal = 8;

            mHoeken = new List<float>();
            mHoeken.Add(120);

            var vervolg = new List<float>();
            float hoek = 60f / aantal;
            for(int i = 0; i < aantal; i++) {
                vervolg.Add(hoek);
            }
            mHoeken.AddRange(vervolg);
            mHoeken.Add(120);
            vervolg.Reverse();
            mHoeken.AddRange(vervolg);

            mKleuren = new List<int>();
            int waarde = 255;
            mKleuren.Add(waarde);

            var vervolgkleur = new List<int>();
            int tussenwaarde = 96 / aantal;

            waarde -= tussenwaarde;
            for(int i = 0; i < aantal; i++) {
                vervolgkleur.Add(waarde);
                waarde -= tussenwaarde;
            }

            mKleuren.AddRange(vervolgkleur);
            mKleuren.Add(waarde);
            vervolgkleur.Reverse();
            mKleuren.AddRange(vervolgkleur);
        }

        /// <summary>
        /// De veranderingen aan het controle-element.
        /// </summary>
        /// <param name="MuisPositie">De positie van de cursor.</param>
        /// <param name="IsSlepend">Muis wordt (niet) gesleept.</param>
        /// <param name="MetCtrlToets">Als de ctrl toets is ingeduwd.</param>
        /// <param name="MetShiftToets">Als de shift toets is ingeduwd.</param>
        private void UpdateLichtvalHelling(Point MuisPositie, bool IsSlepend, bool MetCtrlToets, bool MetShiftToets) {
            // x measures distance from the centre only toward the arc side. A pointer on the other
            // side gives x = 0, so Atan2 yields 90 or -90. Because x is never negative, the angle
            // always stays within -90 to 90.
            float x;
            if(Spiegelen) {
                x = Math.Abs(mCentrum.X - Math.Max(MuisPositie.X, mCentrum.X));
            } else {
                x = Math.Abs(Math.Min(MuisPositie.X, mCentrum.X) - mCentrum.X);
            }
            float y = mCentrum.Y - MuisPositie.Y;

            float VlakVerticaal = x * x + y * y;
            float VlakHorizontaal = mStraal * mStraal;
            // A press counts only on the ring, where the squared distance lies between 0.6 and 1.5
            // times mStraal squared. That is about 0.77 to 1.22 times the radius, so with mStraal
            // 48 roughly 37 to 59 px. A drag counts anywhere beyond about 0.35 times the radius
            // (17 px) and need not have started on the ring.
            if((IsSlepend && VlakVerticaal > 0.125f * VlakHorizontaal) || (VlakVerticaal > 0.6f * VlakHorizontaal && VlakVerticaal < 1.5f * VlakHorizontaal)) {
                double HoekInGraden = Math.Atan2(y, x) * 180 / Math.PI;
                // Ctrl and Shift together snap to 5 degrees, Shift alone to 10 and Ctrl alone to
                // 15. Halves round away from zero, so 37.5 becomes 40 and -22.5 becomes -25. The
                // snapped angle never leaves -90 to 90.
                if(MetCtrlToets && MetShiftToets) {
                    HoekInGraden = Math.Round(HoekInGraden / 5, MidpointRounding.AwayFromZero) * 5;
                } else if(MetShiftToets) {
                    HoekInGraden = Math.Round(HoekInGraden / 10, MidpointRounding.AwayFromZero) * 10;
                } else if(MetCtrlToets) {
                    HoekInGraden = Math.Round(HoekInGraden / 15, MidpointRounding.AwayFromZero) * 15;
                }
                Value = HoekInGraden;
                this.Refresh();
            }
        }
    }
}
