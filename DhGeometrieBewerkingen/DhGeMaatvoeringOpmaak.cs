/*
 * Holds the layout settings for dimension lines: line spacing, a margin of one to four values, a
 * margin basis, an enlargement factor for total dimensions, and template dimension elements for
 * outer and inner dimensions. The ZetMaatlijnMarge overloads store margins through the
 * MaatlijnMarge setter, which keeps one to four values. GeefMaatlijnMarge expands those values to
 * the side asked for. The template setters replace null with a fresh default and otherwise store
 * an element built by KopieerAlsSjabloon.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using LorsaLin;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    [ComVisible(false)]
    public class DhGeMaatvoeringOpmaak
    {
        private double mMaatlijnSpatiering = cDefaultMaatlijnSpatiering;
        public double MaatlijnSpatiering
        {
            get { return mMaatlijnSpatiering; }
            set { mMaatlijnSpatiering = value; }
        }

        private double[] mMaatlijnMarge = new double[] { cDefaultMaatlijnMarge };
        public double[] MaatlijnMarge
        {
            get
            {
                // Returns a copy, so changing the returned array does not change the stored
                // margins.
                var Resultaat = new double[mMaatlijnMarge.Length];
                Array.Copy(mMaatlijnMarge, Resultaat, Resultaat.Length);
                return Resultaat;
            }
            set
            {
                // Null or empty input resets the margins to the single default of 1000.
                if ((value == null) || (value.Length == 0))
                {
                    mMaatlijnMarge = new double[] { cDefaultMaatlijnMarge };
                    return;
                }
                // Only the first four values are kept, so a five-value array keeps its first four.
                var Resultaat = new double[Math.Min(value.Length, 4)];
                Array.Copy(value, Resultaat, Resultaat.Length);
                mMaatlijnMarge = Resultaat;
            }
        }

        /// <summary>
        /// De waarden van MaatlijnMargeBasis: waar de marge van de uitwendige maatlijnen vanaf telt.
        /// </summary>
        public static class MaatlijnMargeBasisType
        {
            public const int AlsModel = 0;
            public const int AlsGebouw = 1;
            public const int AlsMaatdragers = 2;
        }

        private int mMaatlijnMargeBasis = 0;
        public int MaatlijnMargeBasis
        {
            get { return mMaatlijnMargeBasis; }
            set
            {
                // Only the three MaatlijnMargeBasisType constants, 0 to 2, are accepted.
                if ((value < 0) || (value > 2))
                    throw new DhException("Ongeldige waarde voor MaatlijnMargeBasis aangetroffen.");
                mMaatlijnMargeBasis = value;
            }
        }
        public double TotaalmaatVergroting
        {
            get { return mTotaalmaatVergroting; }
            // Values below 1 are raised to 1, so 0.5 is stored as 1.
            set { mTotaalmaatVergroting = Math.Max(1, value); }
        }

        private DhGeMaatElement mSjabloonUitwendigeMaten = MaakDefaultSjabloonUitwendigeMaten();
        public DhGeMaatElement SjabloonUitwendigeMaten
        {
            get { return mSjabloonUitwendigeMaten; }
            // A non-null value is not stored as given but is rebuilt by KopieerAlsSjabloon, which
            // forces 2D-only display and a new layer and scale set.
            set { mSjabloonUitwendigeMaten = (value == null) ? MaakDefaultSjabloonUitwendigeMaten() : KopieerAlsSjabloon(value); }
        }

        private DhGeMaatElement mSjabloonInwendigeMaten = MaakDefaultSjabloonInwendigeMaten();
        public DhGeMaatElement SjabloonInwendigeMaten
        {
            get { return mSjabloonInwendigeMaten; }
            set { mSjabloonInwendigeMaten = (value == null) ? MaakDefaultSjabloonInwendigeMaten() : KopieerAlsSjabloon(value); }
        }

        /// <summary>
        /// Starts at 1, the lowest value the TotaalmaatVergroting setter allows.
        /// </summary>
        private double mTotaalmaatVergroting = 1;

        private static readonly double cDefaultMaatlijnSpatiering = 300;
        private static readonly double cDefaultMaatlijnMarge = 1000;

        public DhGeMaatvoeringOpmaak()
        {
        }

        /// <summary>
        /// Each overload hands its values to the MaatlijnMarge setter, which stores them and
        /// GeefMaatlijnMarge later expands them.
        /// </summary>
        public void ZetMaatlijnMarge(double Alle)
        {
            MaatlijnMarge = new double[] { Alle };
        }

        public void ZetMaatlijnMarge(double BovenEnOnder, double RechtsEnLinks)
        {
            MaatlijnMarge = new double[] { BovenEnOnder, RechtsEnLinks };
        }

        public void ZetMaatlijnMarge(double Boven, double RechtsEnLinks, double Onder)
        {
            MaatlijnMarge = new double[] { Boven, RechtsEnLinks, Onder };
        }

        public void ZetMaatlijnMarge(double Boven, double Rechts, double Onder, double Links)
        {
            MaatlijnMarge = new double[] { Boven, Rechts, Onder, Links };
        }

        public double GeefMaatlijnMarge(DhGeMaatDragerBestemming Positie)
        {
            // Onbepaald names no side, so it has no slot in the margins.
            if (Positie == DhGeMaatDragerBestemming.Onbepaald)
                throw new DhException("Ongeldige positie aangeleverd.");

            double[] AlleMarges = null;

            // The setter keeps the length between 1 and 4, so every case that falls through to the
            // index has filled AlleMarges.
            switch (mMaatlijnMarge.Length)
            {
                case 1:
                    return mMaatlijnMarge[0];
                case 2:
                    // Two values repeat as top/bottom and right/left: {500, 800} becomes 500, 800,
                    // 500, 800.
                    AlleMarges = new double[] { mMaatlijnMarge[0], mMaatlijnMarge[1], mMaatlijnMarge[0], mMaatlijnMarge[1] };
                    break;
                case 3:
                    // With three values, left takes the right value: {500, 800, 600} becomes 500,
                    // 800, 600, 800.
                    AlleMarges = new double[] { mMaatlijnMarge[0], mMaatlijnMarge[1], mMaatlijnMarge[2], mMaatlijnMarge[1] };
                    break;
                case 4:
                    AlleMarges = mMaatlijnMarge;
                    break;
            }

            // The position's numeric value minus one picks the entry, so the positions must match
            // the order Boven, Rechts, Onder, Links used by ZetMaatlijnMarge.
            return AlleMarges[(int)Positie - 1];
        }

        /// <summary>
        /// Outer dimensions are required and 2D only. They use one 0.13 line style, no leader
        /// style, 1.8 mm Arial text at fixed height that is never drawn upside down, a slanted
        /// symbol, and left/top alignment.
        /// </summary>
        private static DhGeMaatElement MaakDefaultSjabloonUitwendigeMaten()
        {
            var Maat = new DhGeMaatElement();
            Maat.WeergaveStatus = WeergaveStatusType.Verplicht;
            Maat.AfbeeldenIn2D = true;
            Maat.AfbeeldenIn2D5 = false;
            Maat.AfbeeldenIn3D = false;
            var MLStijl = new DhGeSchaalLijnStijl(new DhGeSchaalSet(true));
            MLStijl.Dikte = 0.13;
            Maat.MaatlijnStijl.Add(MLStijl);
            Maat.AanhaalStijl.Clear();
            Maat.TekstStijl.FontNaam = "Arial";
            Maat.TekstStijl.HoogteInMm = 1.8;
            Maat.TekstStijl.HoogteAbsoluut = true;
            Maat.TekstStijl.OnderstebovenMag = false;
            Maat.SymboolType = MaatlijnSymboolType.Schuin;
            Maat.HorizontaleUitlijning = DhGeHorizontaleUitlijning.Links;
            Maat.VerticaleUitlijning = DhGeVerticaleUitlijning.Boven;
            return Maat;
        }

        /// <summary>
        /// Inner dimensions clear the dimension line and leader styles. They use 2.5 mm text
        /// aligned to the bottom and put the value between &lt; and &gt;.
        /// </summary>
        private static DhGeMaatElement MaakDefaultSjabloonInwendigeMaten()
        {
            var Maat = new DhGeMaatElement();
            Maat.WeergaveStatus = WeergaveStatusType.Verplicht;
            Maat.AfbeeldenIn2D = true;
            Maat.AfbeeldenIn2D5 = false;
            Maat.AfbeeldenIn3D = false;
            Maat.MaatlijnStijl.Clear();
            Maat.AanhaalStijl.Clear();
            Maat.TekstStijl.FontNaam = "Arial";
            Maat.TekstStijl.HoogteInMm = 2.5;
            Maat.TekstStijl.HoogteAbsoluut = true;
            Maat.TekstStijl.OnderstebovenMag = false;
            Maat.HorizontaleUitlijning = DhGeHorizontaleUitlijning.Links;
            Maat.VerticaleUitlijning = DhGeVerticaleUitlijning.Onder;
            Maat.Prefix = "<";
            Maat.Postfix = ">";
            return Maat;
        }

        /// <summary>
        /// Builds a new element from the input and its AfbeeldInfo. It then forces 2D-only display
        /// and gives the element a new layer and scale set, so both template setters store
        /// templates with these settings.
        /// </summary>
        private static DhGeMaatElement KopieerAlsSjabloon(DhGeMaatElement In)
        {
            var Resultaat = new DhGeMaatElement(In, In.AfbeeldInfo);
            Resultaat.AfbeeldenIn2D = true;
            Resultaat.AfbeeldenIn2D5 = false;
            Resultaat.AfbeeldenIn3D = false;
            Resultaat.Laag = new DhGeLaag();
            Resultaat.SchaalSet = new DhGeSchaalSet(true);
            return Resultaat;
        }
    }
}
