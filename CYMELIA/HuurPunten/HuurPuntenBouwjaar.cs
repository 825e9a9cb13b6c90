/*
 * Scores the construction-year feature of a rental valuation: BerekenPunten reads the year from
 * the model's Bouwjaar part and the dwelling type from its SoortWoning part, picks one of eight
 * year bands, and stores the points in TotaalAantalPunten together with the band number and label.
 * MaakSleutel then turns the chosen band number into a key string, so it reflects whatever the
 * last BerekenPunten call selected.
 */
using System;
using System.Collections.Generic;

namespace CYMELIA.HuurPunten
{
    /// <summary>
    /// Huurpunten kenmerk Bouwjaar
    /// </summary>
    public class HuurPuntenBouwjaar : IHuurpunten
    {
        private const string cVraagOmschrijving = "Wat is het bouwjaar van de woning?";

        public string Vraag { get { return cVraagOmschrijving; } }
                        
        /// <summary>
        /// Nullable; only its Year component is used for scoring, and BerekenPunten reads it
        /// through the model rather than from this instance.
        /// </summary>
        public DateTime? Bouwjaar { get; set; }

        public double TotaalAantalPunten { get; set; } 

        /// <summary>
        /// Band number from 1 (newest) to 8 (1976 or earlier); it stays 0 until BerekenPunten has
        /// seen a year.
        /// </summary>
        public int BouwjaarSelectie { get; set; }

        public string BouwjaarSelectieVeld { get; set; }

        /// <summary>
        /// BerekenPunten
        /// </summary>
        public void BerekenPunten(HuurPuntenModel model)
        {
            // Starts at 0, so a model without a year yields 0 points; in that case
            // BouwjaarSelectie and BouwjaarSelectieVeld keep their previous values.
            int lAantalPunten = 0;
            if (model.Bouwjaar.Bouwjaar.HasValue)
            {

                // Bands are tested from newest to oldest, and each later branch has an explicit
                // range, so every year falls into exactly one branch; years before 1977 drop
                // through to the final else.
                if (model.Bouwjaar.Bouwjaar.Value.Year >= 2002)
                {
                    BouwjaarSelectie = 1;
                    BouwjaarSelectieVeld = "2000_of_later";

                    lAantalPunten = 36;
                    // A dwelling type that is set and is not Eengezinswoning lowers the score,
                    // while an unset type keeps the higher value. Example: built in 1995 gives 22
                    // for a single-family home or an unknown type, and 11 for any other type.
                    if (model.SoortWoning.SoortWoningType != null && model.SoortWoning.SoortWoningType != HuurPuntenSoortWoningEnum.Eengezinswoning)
                    {
                        lAantalPunten = 32;
                    }
                }
                else if ((model.Bouwjaar.Bouwjaar.Value.Year >= 2000) && (model.Bouwjaar.Bouwjaar.Value.Year <= 2001))
                {
                    BouwjaarSelectie = 2;
                    BouwjaarSelectieVeld = "2001-2002";

                    lAantalPunten = 32;
                    if (model.SoortWoning.SoortWoningType != null && model.SoortWoning.SoortWoningType != HuurPuntenSoortWoningEnum.Eengezinswoning)
                    {
                        lAantalPunten = 28;
                    }
                }
                else if ((model.Bouwjaar.Bouwjaar.Value.Year >= 1998) && (model.Bouwjaar.Bouwjaar.Value.Year <= 1999))
                {
                    BouwjaarSelectie = 3;
                    BouwjaarSelectieVeld = "1998-1999";

                    lAantalPunten = 22;
                    if (model.SoortWoning.SoortWoningType != null && model.SoortWoning.SoortWoningType != HuurPuntenSoortWoningEnum.Eengezinswoning)
                    {
                        lAantalPunten = 15;
                    }
                }
                else if ((model.Bouwjaar.Bouwjaar.Value.Year >= 1992) && (model.Bouwjaar.Bouwjaar.Value.Year <= 1997))
                {
                    BouwjaarSelectie = 4;
                    BouwjaarSelectieVeld = "1992-1997";

                    lAantalPunten = 22;
                    if (model.SoortWoning.SoortWoningType != null && model.SoortWoning.SoortWoningType != HuurPuntenSoortWoningEnum.Eengezinswoning)
                    {
                        lAantalPunten = 11;
                    }
                }
                else if ((model.Bouwjaar.Bouwjaar.Value.Year >= 1984) && (model.Bouwjaar.Bouwjaar.Value.Year <= 1991))
                {
                    BouwjaarSelectie = 5;
                    BouwjaarSelectieVeld = "1984-1991";

                    lAantalPunten = 14;
                    if (model.SoortWoning.SoortWoningType != null && model.SoortWoning.SoortWoningType != HuurPuntenSoortWoningEnum.Eengezinswoning)
                    {
                        lAantalPunten = 11;
                    }
                }
                else if ((model.Bouwjaar.Bouwjaar.Value.Year >= 1979) && (model.Bouwjaar.Bouwjaar.Value.Year <= 1983))
                {
                    BouwjaarSelectie = 6;
                    BouwjaarSelectieVeld = "1979-1983";

                    lAantalPunten = 8;
                    if (model.SoortWoning.SoortWoningType != null && model.SoortWoning.SoortWoningType != HuurPuntenSoortWoningEnum.Eengezinswoning)
                    {
                        lAantalPunten = 5;
                    }
                }
                else if ((model.Bouwjaar.Bouwjaar.Value.Year >= 1977) && (model.Bouwjaar.Bouwjaar.Value.Year <= 1978))
                {
                    BouwjaarSelectie = 7;
                    BouwjaarSelectieVeld = "1977-1978";

                    lAantalPunten = 4;
                    if (model.SoortWoning.SoortWoningType != null && model.SoortWoning.SoortWoningType != HuurPuntenSoortWoningEnum.Eengezinswoning)
                    {
                        lAantalPunten = 1;
                    }
                }
                else
                {
                    // 1976 of eerder
                    lAantalPunten = 0;

                    // The oldest band gives 0 points whatever the dwelling type.
                    BouwjaarSelectie = 8;
                    BouwjaarSelectieVeld = "1976_of_eerder";
                }                
            }

            // Assigned once at the end, so the result always replaces any earlier total.
            TotaalAantalPunten = lAantalPunten;
        }

        public List<string> MaakSleutel()
        {
            var lSleutels = new List<string>();
            // The key holds only the band number, e.g. "Bouwjaar.BouwjaarSelectie=4" for
            // 1992-1997, and not the year or the dwelling type.
            lSleutels.Add(string.Format("Bouwjaar.BouwjaarSelectie={0}", BouwjaarSelectie));
            return lSleutels;
        }
    }
}
