/*
 * Holds one e_nEPus_el value per GebruiksfunctieEnum member; the static constructor fills it once
 * and e_nEPus_el reads it. Both the writes and the read place each member by its Index() result,
 * so they stay aligned as long as Index() gives a member the same position each time.
 */
using System;
using Regelgeving;

namespace Regelgeving.NEN7120
{
    public static class Tabel5_3
    {
        private static double[] mtabel;
        static Tabel5_3()
        {
            // The array length is the member count, and any position not set below reads 0.0.
            // Integer literals such as 1 are widened to double by Array.SetValue.
            mtabel = new double[Enum.GetValues(typeof(GebruiksfunctieEnum)).Length];

            mtabel.SetValue(3.2, GebruiksfunctieEnum.Industriefunctie.Index());
            mtabel.SetValue(3.2, GebruiksfunctieEnum.Kantoorfunctie.Index());
            mtabel.SetValue(1, GebruiksfunctieEnum.Logiesfunctie.Index());
            mtabel.SetValue(1, GebruiksfunctieEnum.Bijeenkomstfunctie.Index());
            mtabel.SetValue(2, GebruiksfunctieEnum.Onderwijsfunctie.Index());
            mtabel.SetValue(3, GebruiksfunctieEnum.Sportfunctie.Index());
            mtabel.SetValue(4, GebruiksfunctieEnum.Gezondheidszorgfunctie.Index());
            mtabel.SetValue(4, GebruiksfunctieEnum.WinkelOfHorecafunctie.Index());
            mtabel.SetValue(4, GebruiksfunctieEnum.Celfunctie.Index());
            mtabel.SetValue(1.6, GebruiksfunctieEnum.BijeenkomstOnderwijsGezondheidszorg.Index());
            mtabel.SetValue(2, GebruiksfunctieEnum.BijeenkomstOnderwijsGezondheidszorgSport.Index());
            mtabel.SetValue(1, GebruiksfunctieEnum.Overige.Index());
            mtabel.SetValue(1, GebruiksfunctieEnum.Landbouw2.Index());
            mtabel.SetValue(1, GebruiksfunctieEnum.Landbouw1.Index());
            mtabel.SetValue(3, GebruiksfunctieEnum.VanGroteOpenmbareGebouwen.Index());
          }
        /// <summary>
        /// Example: Kantoorfunctie reads 3.2 and Onderwijsfunctie reads 2. An Index() result
        /// outside 0 to count minus 1 makes GetValue throw IndexOutOfRangeException.
        /// </summary>
        public static double e_nEPus_el(GebruiksfunctieEnum usi)
        {
            return (double)System.Convert.ToDouble(mtabel.GetValue(usi.Index()));
        }
    }
}
