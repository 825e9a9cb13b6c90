/*
 * Adds care-home points as 35 percent of SubTotaal when IsZorgwoning is true, and 0 when it is
 * false or null, rounded to a whole number.
 */
using System;
using System.Collections.Generic;

namespace CYMELIA.HuurPunten
{
    public class HuurPuntenZorgwoning : IHuurpunten
    {
        private const string cVraagOmschrijving = "Is de woning een zorgwoning?";
        public string Vraag { get { return cVraagOmschrijving; } }

        public Nullable<bool> IsZorgwoning { get; set; }
        /// <summary>
        /// Must be set by the caller before BerekenPunten; it is only read here.
        /// </summary>
        public double SubTotaal { get; set; }
        public double AantalPunten { get; set; }

        public double TotaalAantalPunten { get; set; }

        public List<string> KeuzesVraag()
        {
            return new List<string>() { "Ja","Nee" };
        }

        public void BerekenPunten(HuurPuntenModel model)
        {
            if (IsZorgwoning.HasValue)
            {
                if (IsZorgwoning.Value)
                {
                    AantalPunten = SubTotaal * 0.35;
                }
                else
                {
                    AantalPunten = 0;
                }
            }
            else
            {
                AantalPunten = 0;
            }
            this.TotaalAantalPunten = this.AantalPunten;
            // Adding 0.01 before Math.Round's to-even rounding makes an exact half round up: 4.5
            // becomes 4.51 and gives 5, not 4. Example: SubTotaal 10 gives 3.5, then 3.51, then 4.
            TotaalAantalPunten = Math.Round(this.TotaalAantalPunten + 0.01);
        }

        public List<string> MaakSleutel()
        {
            List<string> retval = new List<string>();
            if (this.IsZorgwoning.HasValue)
            {
                retval.Add($"Zorgwoning.IsZorgwoning={IsZorgwoning.Value}");
            }

            return retval;
        }
    }
}
