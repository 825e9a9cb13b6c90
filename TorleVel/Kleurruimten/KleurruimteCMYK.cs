using System;
using System.Drawing;

namespace TorleVel.Kleurruimten
{
    /// <summary>
    /// Vertegenwoordigt een kleur in het CMYK kleurenmodel.
    /// </summary>
    public class KleurruimteCMYK : KleurruimteCMY
    {
        // constanten ------------------------------------------------
        // naam van dit kleurmodel
        protected const string cRuimtenaam = "CMYK";
        // instance variabelen ---------------------------------------
        // Kanaal
        private byte mKey;

        /// <summary>
        /// Key (Zwart/Donkerte) kleurkanaal.
        /// </summary>
        public byte Key
        {
            get { return mKey; }
            set { ZetKanaal(value, ref mKey); }
        }

        /// <summary>
        /// Naam van deze kleurruimte.
        /// </summary>
        public override string Naam
        {
            get
            {
                return string.Format("{0} ({1}, {2}, {3}, {4})", cRuimtenaam, Cyan.ToString("D3"), Magenta.ToString("D3"),
                    Yellow.ToString("D3"), Key.ToString("D3"));
            }
        }

        /// <summary>
        /// Constructor met vier kanaalwaarden (Cyan, Magenta, Yellow, Key).
        /// </summary>
        /// <param name="Cyan">Cyan kanaalwaarde als percentage.</param>
        /// <param name="Magenta">Magenta kanaalwaarde als percentage.</param>
        /// <param name="Yellow">Yellow kanaalwaarde als percentage.</param>
        /// <param name="Key">Key (Zwart/Donkerte) kanaalwaarde als percentage.</param>
        public KleurruimteCMYK(byte Cyan, byte Magenta, byte Yellow, byte Key)
            : base(Cyan, Magenta, Yellow)
        {
            // Runs after the base constructor, which has already computed Color from C, M and Y
            // through the overridden ZetKanaal while Key was still 0. This line recomputes it with
            // Key.
            this.Key = KleurruimteCMY.Clamp(Key);
        }

        /// <summary>
        /// Constructor met de te kopiëren kleur.
        /// </summary>
        /// <param name="Kleur">Te kopiëren kleur.</param>
        public KleurruimteCMYK(KleurruimteCMYK Kleur)
            : this(Kleur.Cyan, Kleur.Magenta, Kleur.Yellow, Kleur.Key)
        {
        }

        /// <summary>
        /// Constructor met kleurwaarde 0, 0, 0, 0 (wit).
        /// </summary>
        public KleurruimteCMYK()
            : this(0, 0, 0, 0)
        {
        }

        /// <summary>
        /// Geeft een kleur terug in de kleurruimte "Color" (RGB-model) volgens het Cyan-, Magenta-, Yellow- en
        /// Key-model.
        /// </summary>
        /// <param name="Cyan">Cyan waarde in procent (waarde tussen 0 en 100).</param>
        /// <param name="Magenta">Magenta waarde in procent (waarde tussen 0 en 100).</param>
        /// <param name="Yellow">Yellow waarde in procent (waarde tussen 0 en 100).</param>
        /// <param name="Key">Key waarde in procent (waarde tussen 0 en 100).</param>
        /// <returns>De kleur in de kleurruimte "Color" (RGB-model).</returns>
        public static Color NaarColor(byte Cyan, byte Magenta, byte Yellow, byte Key)
        {
            // The CMYK to RGB conversion goes through CMY. Key is merged into the three channels
            // first, and then the CMY complement is applied.
            NaarCMY(ref Cyan, ref Magenta, ref Yellow, Key);
            return KleurruimteCMY.NaarColor(Cyan, Magenta, Yellow);
        }

        /// <summary>
        /// Geeft een kleur terug in de kleurruimte "Color" (RGB-model) volgens het Cyan-, Magenta-, Yellow- en
        /// Key-model.
        /// </summary>
        /// <param name="Kleur">De te converteren kleur.</param>
        /// <returns>De kleur in de kleurruimte "Color" (RGB-model).</returns>
        public static Color NaarColor(KleurruimteCMYK Kleur)
        {
            return NaarColor(Kleur.Cyan, Kleur.Magenta, Kleur.Yellow, Kleur.Key);
        }

        /// <summary>
        /// Geeft de kleur terug in de kleurruimte "CMYK" (Cyan-, Magenta-, Yellow- en Key-model)
        /// volgens de RGB-modelwaarden.
        /// </summary>
        /// <param name="Red">Red kanaalwaarde (waarde tussen 0 en 255).</param>
        /// <param name="Green">Green kanaalwaarde (waarde tussen 0 en 255).</param>
        /// <param name="Blue">Blue kanaalwaarde (waarde tussen 0 en 255).</param>
        /// <returns>De kleur in de kleurruimte "CMYK" (Cyan-, Magenta-, Yellow- en Key-model).</returns>
        public static KleurruimteCMYK VanColor(byte Red, byte Green, byte Blue)
        {
            // RGB goes to CMY first, and then the shared grey part is pulled out into Key.
            var xColor = KleurruimteCMY.VanColor(Red, Green, Blue);
            var xCyan = xColor.Cyan;
            var xMagenta = xColor.Magenta;
            var xYellow = xColor.Yellow;
            byte xBlack;
            KleurruimteCMY.NaarCMYK(ref xCyan, ref xMagenta, ref xYellow, out xBlack);
            return new KleurruimteCMYK(xCyan, xMagenta, xYellow, xBlack);
        }

        /// <summary>
        /// Geeft de kleur terug in de kleurruimte "CMYK" (Cyan-, Magenta-, Yellow- en Key-model)
        /// volgens de RGB-modelwaarden.
        /// </summary>
        /// <param name="Kleur">De te converteren kleur.</param>
        /// <returns>De kleur in de kleurruimte "CMYK" (Cyan-, Magenta-, Yellow- en Key-model).</returns>
        public static KleurruimteCMYK VanColor(Color Kleur)
        {
            return VanColor(Kleur.R, Kleur.G, Kleur.B);
        }

        /// <summary>
        /// Zet de waarden voor Cyan-, Magenta- en Yellow-kleurkanaal om nl. naar het CMY-model.
        /// </summary>
        /// <param name="Cyan">Cyan waarde (waarde tussen 0 en 100).</param>
        /// <param name="Magenta">Magenta waarde (waarde tussen 0 en 100).</param>
        /// <param name="Yellow">Yellow waarde (waarde tussen 0 en 100).</param>
        /// <param name="Key">Key (Zwart/Donkerte) waarde in procent (waarde tussen 0 en 100).</param>
        public static void NaarCMY(ref byte Cyan, ref byte Magenta, ref byte Yellow, byte Key)
        {
            Cyan = KleurruimteCMY.Clamp(Cyan);
            Magenta = KleurruimteCMY.Clamp(Magenta);
            Yellow = KleurruimteCMY.Clamp(Yellow);
            // Folds Key into each channel: c' = c(100-K)/100 + K. For example, C=50 and K=20 give
            // 50*0.8 + 20 = 60. Min caps the result at 100, and the cast truncates.
            Cyan = (byte)Math.Min((double)Max, Cyan * (100 - Key) / 100d + Key);
            Magenta = (byte)Math.Min((double)Max, Magenta * (100 - Key) / 100d + Key);
            Yellow = (byte)Math.Min((double)Max, Yellow * (100 - Key) / 100d + Key);
        }

        /// <summary>
        /// Retourneert de kleur volgens de naamgeving.
        /// </summary>
        /// <param name="Naam">Kleurnaam.</param>
        /// <returns>De kleur indien de naam correct is, anders null.</returns>
        public static KleurruimteCMYK VanNaam(string Naam)
        {
            if (String.IsNullOrEmpty(Naam)) return null;
            var xString = Naam.Split(new[] { ' ', '(', ')', ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Expects exactly "CMYK" plus four numbers, for example "CMYK (010, 020, 030, 040)".
            if (xString.Length != 5) return null;
            if (xString[0] != cRuimtenaam) return null;
            var xWaarden = new byte[4];
            for (var i = 0; i < 4; i++)
            {
                // Parses straight into the array element. Any bad token makes the whole name
                // invalid, and null is returned.
                if (!byte.TryParse(xString[i + 1], out xWaarden[i])) return null;
            }
            return new KleurruimteCMYK(xWaarden[0], xWaarden[1], xWaarden[2], xWaarden[3]);
        }

        /// <summary>
        /// Zet een kanaal van de kleur op een gegeven waarde.
        /// </summary>
        /// <param name="Waarde">Nieuwe kanaalwaarde.</param>
        /// <param name="Kanaalwaarde">Referentie naar kanaalwaarde.</param>
        protected override void ZetKanaal(byte Waarde, ref byte Kanaalwaarde)
        {
            Kanaalwaarde = KleurruimteCMY.Clamp(Waarde);
            // Overrides the CMY version so the cached Color always includes Key. The base setters
            // for Cyan, Magenta and Yellow land here as well.
            Color = NaarColor(Cyan, Magenta, Yellow, Key);
        }

        /// <summary>
        /// Kopieert deze kleurruimte naar een nieuw object.
        /// </summary>
        /// <returns>De kopie van deze kleurruimte.</returns>
        public KleurruimteCMYK Copy()
        {
            return new KleurruimteCMYK(this);
        }
    }
}
