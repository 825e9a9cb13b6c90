/*
 * Maps string keys and a numeric index to bitmaps embedded in the assembly's resources, for use as
 * images in a report. Each lookup is a fixed table. Two methods switch on an exact, case-sensitive
 * string and return null when no case matches. The third walks descending thresholds on a double.
 * The methods share no state.
 */
using System.Drawing;


namespace Regelgeving.Rapportage
{
    public class RapportResources
    {
        #region Features

        /// <summary>
        /// Only the four listed keys yield an image; any other string, including null or a key with
        /// surrounding spaces, returns null, so callers must handle a missing image.
        /// </summary>
        internal static Bitmap GeefHandtekeningAfbeelding(string Nummer)
        {
            switch (Nummer)
            {
                case "8078": return Regelgeving.Rapportage.Properties.Resources._8078;
                case "45863": return Regelgeving.Rapportage.Properties.Resources._45863;
                case "56277": return Regelgeving.Rapportage.Properties.Resources._56277;
                case "56278": return Regelgeving.Rapportage.Properties.Resources._56278;

            }

            return null;
        }

        /// <summary>
        /// Keys are compared exactly and case-sensitively, so "4A" or " 4a" returns null; each
        /// letter-suffixed key has its own image, and an unknown or null type returns null.
        /// </summary>
        public static Bitmap GeefWoningAfbeelding(string WoningType)
        {
            switch (WoningType)
            {
                case "1": return Properties.Resources._1_Vrijstaand;
                case "2": return Properties.Resources._2_TweeOnderEenKap;
                case "3": return Properties.Resources._3_RijWoning;
                case "4a": return Properties.Resources._4a_Galerijwoning;
                case "4b": return Properties.Resources._4b_Galerijwoning;
                case "4c": return Properties.Resources._4c_Galerijwoning;
                case "4d": return Properties.Resources._4d_Galerijwoning;
                case "4e": return Properties.Resources._4e_Galerijwoning;
                case "4f": return Properties.Resources._4f_Galerijwoning;
                case "5a": return Properties.Resources._5a_Portiekwoning;
                case "5b": return Properties.Resources._5b_Portiekwoning;
                case "5c": return Properties.Resources._5c_Portiekwoning;
                case "5d": return Properties.Resources._5d_Portiekwoning;
                case "5e": return Properties.Resources._5e_Portiekwoning;
                case "5f": return Properties.Resources._5f_Portiekwoning;
                case "6a": return Properties.Resources._6a_Maisonette;
                case "6b": return Properties.Resources._6b_Maisonette;
                case "6c": return Properties.Resources._6c_Maisonette;
                case "6d": return Properties.Resources._6d_Maisonette;
                case "6e": return Properties.Resources._6e_Maisonette;
                case "6f": return Properties.Resources._6f_Maisonette;
                case "7a": return Properties.Resources._7a__Overig_Flatwoning;
                case "7b": return Properties.Resources._7b__Overig_Flatwoning;
                case "7c": return Properties.Resources._7c__Overig_Flatwoning;
                case "7d": return Properties.Resources._7d__Overig_Flatwoning;
                case "7e": return Properties.Resources._7e__Overig_Flatwoning;
                case "7f": return Properties.Resources._7f__Overig_Flatwoning;
                case "7g": return Properties.Resources._7g__Overig_Flatwoning;
                case "7h": return Properties.Resources._7h__Overig_Flatwoning;
                case "7i": return Properties.Resources._7i_FlatwoningTotaal;
                case "8": return Properties.Resources._8_RijWoning;
                    
            }

            return null;
        }

        public static Bitmap GeefLabelAfbeeldingEPA(double index)
        {

            // Thresholds are checked from high to low and the first match wins. For example, 2.5
            // fails 2.9 but passes 2.41 and returns the second image, and exactly 2.41 does the
            // same. Any index below 1.06, including negatives and NaN (every comparison with NaN
            // is false), ends with the seventh image.
            if (index >= 2.9) return Properties.Resources._1huispionFinal;
            else if (index >= 2.41) return Properties.Resources._2huispionFinal;
            else if (index >= 2.01) return Properties.Resources._3huispionFinal;
            else if (index >= 1.61) return Properties.Resources._4huispionFinal;
            else if (index >= 1.31) return Properties.Resources._5huispionFinal;
            else if (index >= 1.06) return Properties.Resources._6huispionFinal;
            else if (index >= 0.71) return Properties.Resources._7huispionFinal;
            return Properties.Resources._7huispionFinal;

        }
  
        #endregion
    }
}
