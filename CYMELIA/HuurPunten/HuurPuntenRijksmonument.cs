/*
 * Scores monument status: BerekenPunten gives 50 points when WoningIsRijksmonument is true, and
 * zero when it is false or unanswered (null). BerekenPunten does not read
 * WoningIsBeschermdGezicht. MaakSleutel writes one entry per answered nullable field, so an
 * unanswered question leaves no entry.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace CYMELIA.HuurPunten
{
    public class HuurPuntenRijksmonument : IHuurpunten
    {
        #region constants

        const string cVraagOmschrijving = "Is de woning (deel van) een rijksmonument?";
        #endregion

        #region properties
        public string Vraag { get { return cVraagOmschrijving; } }

        public bool? WoningIsRijksmonument { get; set; }
        public bool? WoningIsBeschermdGezicht { get; set; }

        public double TotaalAantalPunten { get; set; }
        #endregion

        public List<string> KeuzesVraag()
        {
            // Returns a new list on each call, with the fixed choices for the single yes/no
            // question.
            return new List<string>() { "Ja", "Nee" };
        }

        public void BerekenPunten(HuurPuntenModel model)
        {
            // Resetting first ensures that a false or null answer clears the 50 points from an
            // earlier call.
            TotaalAantalPunten = 0;

            if (WoningIsRijksmonument != null)
            {
                if (WoningIsRijksmonument.Value)
                {
                    TotaalAantalPunten = 50;
                }
            }
        }

        public List<string> MaakSleutel()
        {
            List<string> huurPuntenCachedData = new List<string>();

            // Null is skipped rather than written as false, so an unanswered question stays
            // distinct from a "no".
            if (this.WoningIsRijksmonument != null)
            {
                huurPuntenCachedData.Add(String.Format("Rijksmonument.WoningIsRijksmonument={0}",
                    WoningIsRijksmonument.Value));
            }

            if (this.WoningIsBeschermdGezicht != null)
            {
                huurPuntenCachedData.Add(String.Format("Rijksmonument.WoningIsBeschermdGezicht={0}",
                    WoningIsBeschermdGezicht.Value));
            }

            return huurPuntenCachedData;
        }
    }
}
