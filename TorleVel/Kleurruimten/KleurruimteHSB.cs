using System;
using System.Drawing;

namespace TorleVel.Kleurruimten
{
    /// <summary>
    /// Vertegenwoordigt een kleur in het HSB kleurenmodel.
    /// </summary>
    public class KleurruimteHSB : Kleurruimte
    {
        // constanten ------------------------------------------------
        // waardebereik Saturation en Brightness
        private const byte cMinSB = 0;
        private const byte cMaxSB = 100;
        // waardebereik Hue
        private const short cMinH = 0;
        private const short cMaxH = 360;
        // naam van dit kleurmodel
        protected const string cRuimtenaam = "HSB";
        // instance variabelen ---------------------------------------
        // kanalen
        private short mHue;
        private byte mSaturation;
        private byte mBrightness;

        /// <summary>
        /// Laagste waarde voor de Saturation- en Brightness kanaalwaarden.
        /// </summary>
        public static byte MinSB
        {
            get { return cMinSB; }
        }

        /// <summary>
        /// Hoogste waarde voor de Saturation- en Brightness kanaalwaarden.
        /// </summary>
        public static byte MaxSB
        {
            get { return cMaxSB; }
        }

        /// <summary>
        /// Laagste waarde voor de Hue kanaalwaarde.
        /// </summary>
        public static short MinH
        {
            get { return cMinH; }
        }

        /// <summary>
        /// Hoogste waarde voor de Hue kanaalwaarde.
        /// </summary>
        public static short MaxH
        {
            get { return cMaxH; }
        }

        /// <summary>
        /// Hue (kleurtint).
        /// </summary>
        public short Hue
        {
            get { return mHue; }
            set { Zetkanaal(value, ref mHue); }
        }

        /// <summary>
        /// Saturation (verzadiging).
        /// </summary>
        public byte Saturation
        {
            get { return mSaturation; }
            set { ZetKanaal(value, ref mSaturation); }
        }

        /// <summary>
        /// Brightness (helderheid).
        /// </summary>
        public byte Brightness
        {
            get { return mBrightness; }
            set { ZetKanaal(value, ref mBrightness); }
        }

        /// <summary>
        /// Naam van deze kleurruimte.
        /// </summary>
        public override string Naam
        {
            get
            {
                // Produces the persistent text form, for example "HSB (120, 050, 075)". VanNaam
                // parses this, and Equals compares on it.
                return string.Format("{0} ({1}, {2}, {3})", cRuimtenaam, mHue.ToString("D3"), mSaturation.ToString("D3"),
                    mBrightness.ToString("D3"));
            }
        }

        /// <summary>
        /// Constructor met drie kanaalwaarden (Hue, Saturation, Brightness).
        /// </summary>
        /// <param name="Hue">Kleurtint (waarde tussen 0 en 360).</param>
        /// <param name="Saturation">Verzadiging (waarde tussen 0 en 100).</param>
        /// <param name="Brightness">Helderheid (waarde tussen 0 en 100).</param>
        public KleurruimteHSB(short Hue, byte Saturation, byte Brightness)
        {
            this.Hue = Clamp(Hue);
            this.Saturation = Clamp(Saturation);
            this.Brightness = Clamp(Brightness);
        }

        /// <summary>
        /// Constructor met de te kopiëren kleur.
        /// </summary>
        /// <param name="Kleur">Te kopiëren kleur.</param>
        public KleurruimteHSB(KleurruimteHSB Kleur)
            : this(Kleur.Hue, Kleur.Saturation, Kleur.Brightness)
        {
        }

        /// <summary>
        /// Constructor met kleurwaarde 0, 0, 0 (zwart).
        /// </summary>
        public KleurruimteHSB()
            : this(0, 0, 0)
        {
        }

        /// <summary>
        /// Geeft een kleur terug in de kleurruimte "Color" (RGB-model) volgens het Hue-, Saturation- en Brightness-model.
        /// </summary>
        /// <param name="Hue">Hue (kleurtint) kanaalwaarde in graden (waarde tussen 0 en 360).</param>
        /// <param name="Saturation">Saturation (verzadiging) kanaalwaarde in procenten (waarde tussen 0 en 100).</param>
        /// <param name="Brightness">Brightness (helderheid) waarde in procenten (waarde tussen 0 en 100).</param>
        /// <returns>De kleur in de kleurruimte "Color" (RGB-model).</returns>
        public static Color NaarColor(short Hue, byte Saturation, byte Brightness)
        {
            Hue = Clamp(Hue);
            Saturation = Clamp(Saturation);
            Brightness = Clamp(Brightness);
            // Hue 360 wraps to 0.0, so 0 and 360 give the same colour; dividing by 360.0 keeps the
            // arithmetic in double.
            var hue = Hue/360.0%1.0;
            var saturation = Saturation/100.0;
            var brightness = Brightness/100.0;
            var red = 0.0;
            var green = 0.0;
            var blue = 0.0;
            // Below this saturation the colour counts as grey. This also keeps the sector maths
            // from running on a zero-width chroma.
            var tolerance = 0.000001;
            if (saturation < tolerance)
            {
                red = brightness;
                green = brightness;
                blue = brightness;
            }
            else
            {
                // Splits the hue circle into six 60-degree sectors. For example, Hue 90 gives 1.5,
                // so region 1 with remainder 0.5.
                hue *= 6.0;
                var region = (int) (Math.Floor(hue));
                var remainder = hue - region;
                // p, q and t are the low, falling and rising channel levels inside a sector. For
                // example, B=1, S=1 and remainder 0.5 give p=0, q=0.5 and t=0.5.
                var p = brightness*(1.0 - saturation);
                var q = brightness*(1.0 - (saturation*remainder));
                var t = brightness*(1.0 - (saturation*(1.0 - remainder)));
                // In each sector one channel stays at full brightness, one stays at p, and the
                // third moves between them as the remainder grows.
                if (region == 0)
                {
                    red = brightness;
                    green = t;
                    blue = p;
                }
                else if (region == 1)
                {
                    red = q;
                    green = brightness;
                    blue = p;
                }
                else if (region == 2)
                {
                    red = p;
                    green = brightness;
                    blue = t;
                }
                else if (region == 3)
                {
                    red = p;
                    green = q;
                    blue = brightness;
                }
                else if (region == 4)
                {
                    red = t;
                    green = p;
                    blue = brightness;
                }
                else
                {
                    red = brightness;
                    green = p;
                    blue = q;
                }
            }
            // The cast truncates rather than rounds. For example, 0.5 * 255 = 127.5 becomes 127.
            return Color.FromArgb((int) (KleurruimteRGB.Max*red), (int) (KleurruimteRGB.Max*green),
                (int) (KleurruimteRGB.Max*blue));
        }

        /// <summary>
        /// Geeft een kleur terug in de kleurruimte "Color" (RGB-model) volgens het Hue-, Saturation- en Brightness-model.
        /// </summary>
        /// <param name="Kleur">De te converteren kleur.</param>
        /// <returns>De kleur in de kleurruimte "Color" (RGB-model).</returns>
        public static Color NaarColor(KleurruimteHSB Kleur)
        {
            return NaarColor(Kleur.Hue, Kleur.Saturation, Kleur.Brightness);
        }

        /// <summary>
        /// Geeft de kleur terug in de kleurruimte "HSB" (Hue-, Saturation- en Brightness-model) volgens de RGB-modelwaarden.
        /// </summary>
        /// <param name="Red">Red kanaalwaarde (waarde tussen 0 en 255).</param>
        /// <param name="Green">Green kanaalwaarde (waarde tussen 0 en 255).</param>
        /// <param name="Blue">Blue kanaalwaarde (waarde tussen 0 en 255).</param>
        /// <returns>De kleur in de kleurruimte "HSB" (Hue-, Saturation- en Brightness-model).</returns>
        public static KleurruimteHSB VanColor(byte Red, byte Green, byte Blue)
        {
            // Scales each channel to 0..1 so chroma and max can be compared with the small epsilon
            // below.
            var red = Red/(double) (KleurruimteRGB.Max);
            var green = Green/(double) (KleurruimteRGB.Max);
            var blue = Blue/(double) KleurruimteRGB.Max;
            var max = Math.Max(red, Math.Max(green, blue));
            var min = Math.Min(red, Math.Min(green, blue));
            double chroma = max - min;
            // The local named hue holds max, the 0..1 brightness. It is passed as the third
            // constructor argument.
            var hue = max;
            // Stays 0 for greys, where chroma is at or below epsilon and no hue can be derived.
            double saturation = 0;
            // The local named brightness holds the hue as a fraction of a full turn. It is passed
            // as the first constructor argument.
            double brightness = 0;
            var epsilon = 0.000001;
            if (chroma > epsilon)
            {
                saturation = chroma/max;
                // The exact equality compares against the same double just picked by Math.Max, so
                // one branch always matches. Ties go to red first, then green.
                if (red == max)
                {
                    brightness = (green - blue)/chroma;
                }
                else if (green == max)
                {
                    brightness = 2 + (blue - red)/chroma;
                }
                else
                {
                    brightness = 4 + (red - green)/chroma;
                }
                // Turns the 0..6 sector position into 0..1. A negative value from the red branch,
                // for example magenta, wraps by adding 1.
                brightness = brightness / 6;
                if (brightness < 0)
                {
                    brightness += 1;
                }
                else if (brightness > 1)
                {
                    brightness -= 1;
                }
            }
            // The casts truncate. For example, a fraction of 0.9999 gives hue 359, and saturation
            // 0.666 gives 66.
            return new KleurruimteHSB((short)(brightness*360), (byte)(saturation*100), (byte)(hue * 100));
        }

        /// <summary>
        /// Geeft de kleur terug in de kleurruimte "HSB" (Hue-, Saturation- en Brightness-model) volgens de RGB-modelwaarden.
        /// </summary>
        /// <param name="Kleur">De te converteren kleur.</param>
        /// <returns>De kleur in de kleurruimte "HSB" (Hue-, Saturation- en Brightness-model).</returns>
        public static KleurruimteHSB VanColor(Color Kleur)
        {
            return VanColor(Kleur.R, Kleur.G, Kleur.B);
        }

        /// <summary>
        /// Geeft de kleur terug volgens de naam.
        /// </summary>
        /// <param name="Naam">De naam van de kleur.</param>
        /// <returns>De kleur indien het opgegeven naam correct is anders geeft null terug.</returns>
        public static KleurruimteHSB VanNaam(string Naam)
        {
            if (string.IsNullOrEmpty(Naam)) return null;
            // Accepts the form written by Naam, for example "HSB (120, 050, 075)". Spaces,
            // brackets and commas all count as separators, so the spacing may vary.
            var xString = Naam.Split(new[] { ' ', '(', ')', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (xString.Length != 4) return null;
            if (xString[0] != cRuimtenaam) return null;
            short hue;
            // Out-of-range numbers that still parse, such as hue 500, are clamped by the
            // constructor rather than rejected.
            if (!short.TryParse(xString[1], out hue)) return null;
            byte saturation;
            if (!byte.TryParse(xString[2], out saturation)) return null;
            byte brightness;
            if (!byte.TryParse(xString[3], out brightness)) return null;
            return new KleurruimteHSB(hue, saturation, brightness);
        }

        /// <summary>
        /// Zet de byte waarde tussen MinSB en MaxSB als MinSB > byte waarde > MaxSB.
        /// </summary>
        /// <param name="Waarde">Te controleren byte waarde.</param>
        /// <returns>Gecontroleerde byte waarde.</returns>
        protected static byte Clamp(byte Waarde)
        {
            // A byte is never below 0, so only the upper bound of 100 has any effect here.
            Waarde = Math.Max(Waarde, cMinSB);
            Waarde = Math.Min(Waarde, cMaxSB);
            return Waarde;
        }

        /// <summary>
        /// Zet de short waarde tussen MinH en MaxH als MinH > Short waarde > MaxH.
        /// </summary>
        /// <param name="Waarde">Te controleren short waarde.</param>
        /// <returns>Gecontroleerde short waarde.</returns>
        protected static short Clamp(short Waarde)
        {
            // Negative hues are raised to 0, not wrapped, so -30 becomes 0 and not 330.
            Waarde = Math.Max(Waarde, cMinH);
            Waarde = Math.Min(Waarde, cMaxH);
            return Waarde;
        }

        /// <summary>
        /// Zet alle kanalen van de kleur op een gegeven waarde.
        /// </summary>
        /// <param name="Waarde">Nieuwe kanaalwaarde.</param>
        /// <param name="Kanaalwaarde">Referentie naar kanaalwaarde.</param>
        private void ZetKanaal(byte Waarde, ref byte Kanaalwaarde)
        {
            // Every channel change recomputes the cached Color. Inside the constructor, the
            // channels not yet set are still 0 during this call.
            Kanaalwaarde = Clamp(Waarde);
            Color = NaarColor(mHue, mSaturation, mBrightness);
        }

        /// <summary>
        /// Zet de kanalen van de kleur op een gegeven waarde.
        /// </summary>
        /// <param name="Waarde">Nieuwe kanaalwaarde.</param>
        /// <param name="Kanaalwaarde">Referentie naar kanaalwaarde.</param>
        private void Zetkanaal(short Waarde, ref short Kanaalwaarde)
        {
            Kanaalwaarde = Clamp(Waarde);
            Color = NaarColor(mHue, mSaturation, mBrightness);
        }

        /// <summary>
        /// Kopieert deze kleurruimte naar een nieuw object.
        /// </summary>
        /// <returns>De kopie van deze kleurruimte.</returns>
        public KleurruimteHSB Copy()
        {
            return new KleurruimteHSB(this);
        }
    }
}
