/*
 * Holds one entry as seven text values with no parsing, so turning Vermogen, Percentage or
 * Verbruik into numbers is left to whichever code reads them.
 */
namespace Regelgeving.NEN7120
{
    public class EBuddyVerbruiker
    {
        private string mNaam;
        private string mOmschrijving;
        private string mGebruik1;
        private string mGebruik2;
        private string mVermogen;
        private string mPercentage;
        private string mVerbruik;

        /// <summary>
        /// Each field starts as string.Empty rather than null, so a new entry reads as empty text
        /// until set. The setters still accept null.
        /// </summary>
        internal EBuddyVerbruiker()
        {
            mNaam = string.Empty;
            mOmschrijving = string.Empty;
            mGebruik1 = string.Empty;
            mGebruik2 = string.Empty;
            mVermogen = string.Empty;
            mPercentage = string.Empty;
            mVerbruik = string.Empty;
        }

        internal string Naam { get => mNaam; set => mNaam = value; }
        internal string Omschrijving { get => mOmschrijving; set => mOmschrijving = value; }
        internal string Gebruik1 { get => mGebruik1; set => mGebruik1 = value; }
        internal string Gebruik2 { get => mGebruik2; set => mGebruik2 = value; }
        internal string Vermogen { get => mVermogen; set => mVermogen = value; }
        internal string Percentage { get => mPercentage; set => mPercentage = value; }
        internal string Verbruik { get => mVerbruik; set => mVerbruik = value; }
    }
}
