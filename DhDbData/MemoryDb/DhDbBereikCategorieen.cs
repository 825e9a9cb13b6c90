using System;
using System.Collections.Generic;
using LorsaLin;

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// The range of a property as it stands in its Bereik column: one DhBereik per category
    /// (absolute, structural, current), each of which may be absent.
    /// </summary>
    internal class DhDbBereik
    {
        /// <summary>
        /// Stands for a category whose XML could not be read as a range (bit 1 of mVlaggen).
        /// </summary>
        internal static readonly DhBereik INVALID_BEREIK = new DhBereik();

        internal DhBereik BereikAbsoluut;
        internal DhBereik BereikBouwkundig;
        internal DhBereik BereikCourant;
        internal byte mVlaggen;

        internal bool IsValide { get { return (mVlaggen & 1) == 0; } }

        internal DhBereik GeefKatBereik(eBereikKategorie Kat)
        {
            switch (Kat)
            {
                case eBereikKategorie.DhAbsoluut: return BereikAbsoluut;
                case eBereikKategorie.DhBouwkundig: return BereikBouwkundig;
                case eBereikKategorie.DhCourant: return BereikCourant;
                default: return null;
            }
        }

        internal bool HeeftKat(eBereikKategorie Kat)
        {
            DhBereik Bereik = GeefKatBereik(Kat);
            return Bereik != null && Bereik != INVALID_BEREIK;
        }

        internal int GeefAantalKatBereiken()
        {
            return (BereikAbsoluut != null ? 1 : 0) + (BereikBouwkundig != null ? 1 : 0) + (BereikCourant != null ? 1 : 0);
        }

        /// <summary>
        /// The letter of a category: a (absolute), b (structural) or c (current); '?' for others.
        /// </summary>
        internal static char GeefKatBereikLetter(eBereikKategorie Kat, bool Hoofdletter)
        {
            char Letter;
            switch (Kat)
            {
                case eBereikKategorie.DhAbsoluut: Letter = 'a'; break;
                case eBereikKategorie.DhBouwkundig: Letter = 'b'; break;
                case eBereikKategorie.DhCourant: Letter = 'c'; break;
                default: return '?';
            }
            return Hoofdletter ? char.ToUpperInvariant(Letter) : Letter;
        }

        internal static string BereikToString(DhBereik Bereik, string Naam)
        {
            if (Bereik == null) return string.Empty;
            if (Bereik == INVALID_BEREIK) return Naam + ":?";
            return Bereik.BereikToString(Naam);
        }

        internal void BereikToStringAlleCats(out string CourantStr, out string BouwkundigStr, out string AbsoluutStr)
        {
            CourantStr = BereikToString(BereikCourant, "c");
            BouwkundigStr = BereikToString(BereikBouwkundig, "b");
            AbsoluutStr = BereikToString(BereikAbsoluut, "a");
        }

        internal static string BereikRegelToString(DhBereikRegel Regel, string Naam)
        {
            return Regel == null ? string.Empty : Regel.RegelToString(Naam);
        }

        /// <summary>
        /// A copy of the rule in which the text values of a list are in lower case, so a search
        /// criterion can be matched without regard to case.
        /// </summary>
        internal static DhBereikRegel MaakBereikRegelLowercase(DhBereikRegel Regel)
        {
            if (!(Regel is DhBereikLijst Lijst)) return Regel;
            var Kopie = new DhBereikLijst(Lijst);
            for (int i = 0; i < Kopie.Waarden.Count; i++)
            {
                if (Kopie.Waarden[i] is string S) Kopie.Waarden[i] = S.ToLowerInvariant();
            }
            return Kopie;
        }

        /// <summary>
        /// Whether the criterion meets the range of the category; with MatchAlsSubString a text
        /// value matches when it contains a text of the criterion.
        /// </summary>
        internal bool MatchBereikCriteriumAanBereikMetKategorie(DhBereikRegel Criterium, bool MatchAlsSubString, eBereikKategorie Kat, out bool HeeftKat)
        {
            HeeftKat = this.HeeftKat(Kat);
            if (!HeeftKat) return false;
            DhBereik Bereik = GeefKatBereik(Kat);
            if (MatchAlsSubString && Criterium is DhBereikLijst CriteriumLijst)
            {
                List<string> Waarden = GeefStringWaarden(Bereik);
                foreach (object C in CriteriumLijst.Waarden)
                {
                    string Gezocht = Convert.ToString(C).ToLowerInvariant();
                    if (Waarden.Exists(W => W.ToLowerInvariant().Contains(Gezocht))) return true;
                }
                return false;
            }
            return Bereik.VoldoetRegelGedeeltelijk(Criterium);
        }

        /// <summary>
        /// The list values of the one category this range has, as text.
        /// </summary>
        internal List<string> GeefStringWaardenLijst(out eBereikKategorie Kat)
        {
            Kat = BereikAbsoluut != null ? eBereikKategorie.DhAbsoluut : BereikBouwkundig != null ? eBereikKategorie.DhBouwkundig : eBereikKategorie.DhCourant;
            return GeefStringWaarden(GeefKatBereik(Kat));
        }

        private static List<string> GeefStringWaarden(DhBereik Bereik)
        {
            var Waarden = new List<string>();
            if (Bereik == null) return Waarden;
            for (int i = 0; i < Bereik.Count; i++)
            {
                if (Bereik[i] is DhBereikLijst Lijst)
                {
                    foreach (object W in Lijst.Waarden) Waarden.Add(Convert.ToString(W));
                }
            }
            return Waarden;
        }
    }
}
