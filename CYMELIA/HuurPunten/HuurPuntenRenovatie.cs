/*
 * Scores renovation points: BerekenPunten first resets TotaalAantalPunten to zero, then awards
 * investment divided by 1000 times 0.2, rounded to two decimals. It awards them only when
 * Renovatie is set, TotaleInvestering exceeds 10000 and RenovatieJaar lies one to five years
 * before the current calendar year. The model argument is not read. MaakSleutel returns one entry
 * with year and investment when Renovatie is set, and an empty list otherwise.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace CYMELIA.HuurPunten
{
    public class HuurPuntenRenovatie : IHuurpunten
    {
        #region constants

        const string cVraagOmschrijving1 = "Is de woning in de afgelopen 6 jaar gerenoveerd?";
        const string cVraagOmschrijving2 = "In welk jaar is de woning gerenoveerd?";
        const string cVraagOmschrijving3 = "Wat was de totale investering van de renovatie?";
        #endregion

        #region properties
        public string Vraag1 { get { return cVraagOmschrijving1; } }
        public string Vraag2 { get { return cVraagOmschrijving2; } }
        public string Vraag3 { get { return cVraagOmschrijving3; } }

        public bool Renovatie { get; set; }
        public int RenovatieJaar { get; set; }
        public double TotaleInvestering { get; set; }
        public double TotaalAantalPunten { get; set; }
        #endregion

        public void BerekenPunten(HuurPuntenModel model)
        {
            TotaalAantalPunten = 0;
            // An investment of exactly 10000 fails the strict comparison and scores zero.
            if (Renovatie && TotaleInvestering > 10000)
            {
                // The renovation year must be strictly earlier than the current year and at most
                // five years back. Three years back with 25000 invested gives 25000 / 1000 * 0.2 =
                // 5 points.
                if (DateTime.Now.Year - RenovatieJaar > 0)
                {
                    if (DateTime.Now.Year - RenovatieJaar < 6)
                    {
                        TotaalAantalPunten = (double)Math.Round((this.TotaleInvestering / 1000) * .2, 2);
                    }
                }
            }
        }

        public List<string> MaakSleutel()
        {
            List<string> huurPuntenCachedData = new List<string>();

            if (this.Renovatie == true)
            {
                huurPuntenCachedData.Add(String.Format("Renovatie.Renovatie={0} {1}",
                    this.RenovatieJaar, this.TotaleInvestering
                    ));
            }

            return huurPuntenCachedData;
        }
    }
}
