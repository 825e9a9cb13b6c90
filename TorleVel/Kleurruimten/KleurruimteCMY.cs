using System;
using System.Drawing;

namespace TorleVel.Kleurruimten
{
    /// <summary>
    /// Vertegenwoordigt de kleur van de waarnemen in het Cyan-, Magenta-, Yellow-kleurenmodel.
    /// </summary>
    public class KleurruimteCMY : Kleurruimte
    {
        // constanten ------------------------------------------------
        protected const byte cMin = 0;
        protected const byte cMax = 100;
        // naam van dit kleurmodel
        protected const string cRuimtenaam = "CMY";
        // instance variabelen ---------------------------------------
        // kanalen
        private byte mCyan;
        private byte mMagenta;
        private byte mYellow;

        /// <summary>
        /// Laagste kanaalwaarde.
        /// </summary>
        public static byte Min
        {
            get { return cMin; }
        }

        /// <summary>
        /// Hoogste kanaalwaarde.
        /// </summary>
        public static byte Max
        {
            get { return cMax; }
        }

        /// <summary>
        /// Cyan kleurkanaal.
        /// </summary>
        public byte Cyan
        {
            get { return mCyan; }
            set { ZetKanaal(value, ref mCyan); }
        }

        /// <summary>
        /// Magenta kleurkanaal.
        /// </summary>
        public byte Magenta
        {
            get { return mMagenta; }
            set { ZetKanaal(value, ref mMagenta); }
        }

        /// <summary>
        /// Geel kleurkanaal.
        /// </summary>
        public byte Yellow
        {
            get { return mYellow; }
            set { ZetKanaal(value, ref mYellow); }
        }

        /// <summary>
        /// Naam van deze kleurruimte.
        /// </summary>
        public override string Naam
        {
            get
            {
                // The D3 padding keeps the saved text at a fixed width, for example "CMY (005,
                // 100, 000)". VanNaam reads this form back.
                return string.Format("{0} ({1}, {2}, {3})", cRuimtenaam, mCyan.ToString("D3"), mMagenta.ToString("D3"),
                    mYellow.ToString("D3"));
            }
        }

        /// <summary>
        /// Constructor met drie kanaalwaarden (Cyan, Magenta, Yellow).
        /// </summary>
        /// <param name="Cyan">Cyan waarde tussen 0 en 100.</param>
        /// <param name="Magenta">Magenta waarde tussen 0 en 100.</param>
        /// <param name="Yellow">Yellow waarde tussen 0 en 100.</param>
        public KleurruimteCMY(byte Cyan, byte Magenta, byte Yellow)
        {
            this.Cyan = Clamp(Cyan);
            this.Magenta = Clamp(Magenta);
            this.Yellow = Clamp(Yellow);
        }

        /// <summary>
        /// Constructor met de te kopiëren kleur.
        /// </summary>
        /// <param name="Kleur">Te kopiëren kleur.</param>
        public KleurruimteCMY(KleurruimteCMY Kleur)
            : this(Kleur.Cyan, Kleur.Magenta, Kleur.Yellow)
        {
        }

        /// <summary>
        /// Constructor met kleurwaarde 0, 0, 0 (wit).
        /// </summary>
        public KleurruimteCMY()
            : this(0, 0, 0)
        {
        }

        /// <summary>
        /// Geeft de kleur terug in de kleurruimte "Color" volgens de kleurwaarden voor het
        /// Cyan-, Magenta- en Yellow-kleurenmodel.
        /// </summary>
        /// <param name="Cyan">Cyan waarde in percentage (waarde tussen 0 en 100).</param>
        /// <param name="Magenta">Magenta waarde in percentage (waarde tussen 0 en 100).</param>
        /// <param name="Yellow">Yellow waarde in percentage (waarde tussen 0 en 100).</param>
        /// <returns>Kleur in de kleurruimte "Color".</returns>
        public static Color NaarColor(byte Cyan, byte Magenta, byte Yellow)
        {
            Cyan = Clamp(Cyan);
            // Channels are clamped before conversion, so the byte arithmetic in Complement never
            // sees values above 100.
            Magenta = Clamp(Magenta);
            Yellow = Clamp(Yellow);
            // Inverts and rescales each channel with rounding. For example, Cyan 40 gives
            // round(255*60/100) = 153.
            return Color.FromArgb(Complement(Cyan, cMax, KleurruimteRGB.Max),
                Complement(Magenta, cMax, KleurruimteRGB.Max),
                Complement(Yellow, cMax, KleurruimteRGB.Max));
        }

        /// <summary>
        /// Geeft de kleur terug in de kleurruimte "Color" volgens de kleurwaarden voor het
        /// Cyan-, Magenta- en Yellow-kleurenmodel.
        /// </summary>
        /// <param name="Kleur">De te converteren kleur.</param>
        /// <returns>Kleur in de kleurruimte "Color".</returns>
        public static Color NaarColor(KleurruimteCMY Kleur)
        {
            return NaarColor(Kleur.Cyan, Kleur.Magenta, Kleur.Yellow);
        }

        /// <summary>
        /// Retourneert de kleur terug in de kleurruimte "CMY" volgens de waarden in de RGB kleurruimte (Color).
        /// </summary>
        /// <param name="Red">Waarde van de Red kanaalwaarde (0-255).</param>
        /// <param name="Green">Waarde van de Green kanaalwaarde (0-255).</param>
        /// <param name="Blue">Waarde van de Blue kanaalwaarde (0-255).</param>
        /// <returns>De kleur in de kleurruimte "CMY".</returns>
        public static KleurruimteCMY VanColor(byte Red, byte Green, byte Blue)
        {
            // The RGB to CMY step uses the same complement in the other direction. For example,
            // Red 153 gives round(100*102/255) = 40.
            var xCyan = Complement(Red, KleurruimteRGB.Max, cMax);
            var xMagenta = Complement(Green, KleurruimteRGB.Max, cMax);
            var xYellow = Complement(Blue, KleurruimteRGB.Max, cMax);
            return new KleurruimteCMY(xCyan, xMagenta, xYellow);
        }

        /// <summary>
        /// Retourneert de kleur terug in de kleurruimte "CMY" volgens de waarden in de RGB kleurruimte (Color).
        /// </summary>
        /// <param name="Kleur">De te converteren kleur.</param>
        /// <returns>De kleur in de kleurruimte "CMY".</returns>
        public static KleurruimteCMY VanColor(Color Kleur)
        {
            return VanColor(Kleur.R, Kleur.G, Kleur.B);
        }

        /// <summary>
        /// Zet de waarden voor Cyan-, Magenta- en Yellow-kleurkanaal om nl. naar het CMYK-model.
        /// </summary>
        /// <param name="Cyan">Cyan waarde (0-100).</param>
        /// <param name="Magenta">Magenta waarde (0-100).</param>
        /// <param name="Yellow">Yellow waarde (0-100).</param>
        /// <param name="Key">Gegenereerde Key (Zwart/Donkerte) waarde in procent (0-100).</param>
        public static void NaarCMYK(ref byte Cyan, ref byte Magenta, ref byte Yellow, out byte Key)
        {
            Key = 0;
            Cyan = Clamp(Cyan);
            Magenta = Clamp(Magenta);
            Yellow = Clamp(Yellow);
            // Key is the smallest of the three channels, the grey part shared by all of them.
            Key = Math.Min(Cyan, Math.Min(Magenta, Yellow));
            // When Key is 100 the divisor would be 0, so pure black takes the else branch and C, M
            // and Y become 0.
            if (Key < cMax)
            {
                // Rescales what is left after removing Key to 0..100. For example, C=60, M=40,
                // Y=20 give K=20 and C=100*40/80 = 50. Integer division truncates.
                Cyan = (byte)((cMax * (Cyan - Key))/(cMax - Key));
                Magenta = (byte)((cMax * (Magenta - Key))/(cMax - Key));
                Yellow = (byte)((cMax * (Yellow - Key))/(cMax - Key));
            }
            else
            {
                Cyan = 0;
                Magenta = 0;
                Yellow = 0;
            }
        }

        /// <summary>
        /// Retourneert de kleur volgens de naamgeving.
        /// </summary>
        /// <param name="Naam">Kleurnaam.</param>
        /// <returns>De kleur indien de naam correct is, anders null.</returns>
        public static KleurruimteCMY VanNaam(string Naam)
        {
            if (String.IsNullOrEmpty(Naam)) return null;
            var xString = Naam.Split(new[] { ' ', '(', ')', ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Expects the form written by Naam, for example "CMY (010, 020, 030)". It needs
            // exactly four tokens, the first being the model name.
            if (xString.Length != 4) return null;
            if (xString[0] != cRuimtenaam) return null;
            var xWaarden = new byte[3];
            for (var i = 0; i < 3; i++)
            {
                if (!byte.TryParse(xString[i + 1], out xWaarden[i])) return null;
            }
            return new KleurruimteCMY(xWaarden[0], xWaarden[1], xWaarden[2]);
        }

        /// <summary>
        /// Zet de ModelWaarde, die tussen nul en ModelMaxWaarde ligt, om naar het bereik van
        /// AnderModelMaxWaarde als complement en rondt het resultaat af.
        /// </summary>
        /// <param name="ModelWaarde">De om te rekenen waarde.</param>
        /// <param name="ModelMaxWaarde">De maximale waarde van ModelWaarde.</param>
        /// <param name="AnderModelMaxWaarde">Beoogde maximale waarde voor intern te veranderen ModelWaarde.</param>
        /// <returns>ModelWaarde van een ander kleurmodel.</returns>
        private static byte Complement(byte ModelWaarde, byte ModelMaxWaarde, byte AnderModelMaxWaarde)
        {
            // The multiplication happens in int, so the result cannot overflow a byte before the
            // division. Math.Round uses banker's rounding on exact .5 values.
            return (byte)Math.Round((double)(AnderModelMaxWaarde * (ModelMaxWaarde - ModelWaarde)) / ModelMaxWaarde);
        }

        /// <summary>
        /// Zet de byte waarde tussen Min en Max als Min > byte waarde > Max.
        /// </summary>
        /// <param name="Waarde">Te controleren byte waarde.</param>
        /// <returns>Gecontroleerde byte waarde.</returns>
        protected static byte Clamp(byte Waarde)
        {
            // Byte values are never negative, so this bound changes nothing. The upper bound of
            // 100 does the work.
            Waarde = Math.Max(Waarde, cMin);
            Waarde = Math.Min(Waarde, cMax);
            return Waarde;
        }

        /// <summary>
        /// Zet alle kanalen van de kleur op een gegeven waarde.
        /// </summary>
        /// <param name="Waarde">Nieuwe kanaalwaarde.</param>
        /// <param name="Kanaalwaarde">Referentie naar kanaalwaarde.</param>
        protected virtual void ZetKanaal(byte Waarde, ref byte Kanaalwaarde)
        {
            // Virtual so that subclasses can add channels to the Color calculation. Because it is
            // called from the base constructor, an override runs before the subclass constructor
            // body.
            Kanaalwaarde = Clamp(Waarde);
            Color = NaarColor(mCyan, mMagenta, mYellow);
        }

        /// <summary>
        /// Kopieert deze kleurruimte naar een nieuw object.
        /// </summary>
        /// <returns>De kopie van deze kleurruimte.</returns>
        public KleurruimteCMY Copy()
        {
            return new KleurruimteCMY(this);
        }
    }
}
