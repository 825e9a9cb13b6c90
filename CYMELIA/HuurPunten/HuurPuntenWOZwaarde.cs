/*
 * Computes WOZ-value points: BerekenPunten raises the value to the 47960 minimum and scores value
 * / 9474. It adds value-per-square-metre / 147 and rounds the sum to a whole number. The surface
 * comes from the model's Vertrekken and OverigeRuimtes sums, so those must be filled before
 * scoring. MaakSleutel writes a single "WOZ_waarde.WOZwaardeWoning=value" entry, which
 * VulVanuitCache reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace CYMELIA.HuurPunten
{

    public class HuurPuntenWOZwaarde : IHuurpunten
    {
        #region constants

        const double cWOZwaardeMinimum = 47960;
        const double cWOZWaardePerPunt = 9474;
        const double cWOZWaardePerOppPerPunt = 147;
        const double cWOZWaardePerOppPerPuntCorop = 62;

        const string cVraagOmschrijving1 = "Wat is de WOZ-waarde van de woning?";
        const string cVraagOmschrijving2 = "Oppervlakte van de woning";
        const string cVraagOmschrijving21 = "Wat is de totale oppervlakte van de vertrekken in de woning (totaal van vraag 2):";
        const string cVraagOmschrijving22 = "Wat is de totale oppervlakte van de overige ruimtes in de woning (totaal van vraag 3):";
        const string cVraagOmschrijving3 = "Verhouding oppervlakte en WOZ-waarde";
        const string cVraagOmschrijving31 = "Vul nogmaals de WOZ-waarde van de woning in.";
        const string cVraagOmschrijving32 = "Totale oppervlakte van de woning (resultaat vraag 13.2).";

        #endregion

        #region properties
        public string Vraag1 { get { return cVraagOmschrijving1; } }
        public string Vraag2 { get { return cVraagOmschrijving2; } }
        public string Vraag21 { get { return cVraagOmschrijving21; } }
        public string Vraag22 { get { return cVraagOmschrijving22; } }
        public string Vraag3 { get { return cVraagOmschrijving3; } }
        public string Vraag31 { get { return cVraagOmschrijving31; } }
        public string Vraag32 { get { return cVraagOmschrijving32; } }

        public double? WOZwaardeWoning { get; set; }
        public double AantalPuntenWOZwaarde { get; set; }


        public double TotaleOppervlakteVertrekken { get; set; }
        public double TotaleOppervlakteOverigeRuimtes { get; set; }
        public double TotaleOppervlakteWoning { get; set; }
        public double WOZwaardeGedeeldDoorOppervlakte { get; set; }
        public double AantalPuntenVerhouding { get; set; }

        public double TotaalAantalPunten { get; set; }
        #endregion

        public HuurPuntenWOZwaarde()
        {
            // Starting at the minimum means a new instance scores as the floor value unless
            // another value is set; null can still be assigned through the setter.
            this.WOZwaardeWoning = cWOZwaardeMinimum;
        }

        public void BerekenPunten(HuurPuntenModel model)
        { 
            TotaalAantalPunten = 0;

            // A null value leaves every derived field at its previous value and only
            // TotaalAantalPunten reset.
            if (WOZwaardeWoning != null)
            {
                // Clamps the stored value itself, so a WOZ of 30000 becomes 47960 and later keys
                // carry 47960.
                if (WOZwaardeWoning < cWOZwaardeMinimum)
                {
                    WOZwaardeWoning = cWOZwaardeMinimum;
                }

                AantalPuntenWOZwaarde = (double)(WOZwaardeWoning / cWOZWaardePerPunt);

                TotaleOppervlakteVertrekken = model.Vertrekken.SomOppervlakten;
                TotaleOppervlakteOverigeRuimtes = model.OverigeRuimtes.SomOppervlakten;
                // Total surface is rounded to whole square metres before it is used as the
                // divisor.
                TotaleOppervlakteWoning = Math.Round(TotaleOppervlakteVertrekken + TotaleOppervlakteOverigeRuimtes,0);

                // Uses the rounded surface but keeps the quotient unrounded; a surface of 0 gives
                // a double division by zero, which yields infinity rather than throwing.
                double WOZ = (double)WOZwaardeWoning / TotaleOppervlakteWoning;
                WOZwaardeGedeeldDoorOppervlakte = Math.Round(WOZ,2);
                // Example: 200000 over 80 m² is 2500 per m², so 2500 / 147 ≈ 17.01 points. 200000
                // / 9474 ≈ 21.11 points, and the sum of 38.12 rounds to 38.
                AantalPuntenVerhouding = WOZ / cWOZWaardePerOppPerPunt;
                // Math.Round without a mode uses banker's rounding, so an exact .5 goes to the
                // nearest even number.
                TotaalAantalPunten = Math.Round(AantalPuntenWOZwaarde + AantalPuntenVerhouding);
            }
        }

        public List<string> MaakSleutel()
        {
            List<string> huurPuntenCachedData = new List<string>();

            if (this.WOZwaardeWoning != null)
            {
                // The value is formatted with the current culture, matching the culture-dependent
                // parse in VulVanuitCache.
                huurPuntenCachedData.Add(String.Format("WOZ_waarde.WOZwaardeWoning={0}",
                    WOZwaardeWoning));
            }

            return huurPuntenCachedData;
        }

        internal void VulVanuitCache(List<string> HuurPuntenCachedData)
        {
            // The prefix is matched case-insensitively via ToLower, and only the first matching
            // entry is used.
            List<string> huurpuntenWoz = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("woz_waarde.wozwaardewoning")).ToList();
            if (huurpuntenWoz.Count > 0)
            {
                // Takes the text after the first '='; if it does not parse as a double,
                // WOZwaardeWoning keeps its current value.
                string woz = huurpuntenWoz[0].Split('=')[1];
                double result;
                if (double.TryParse(woz, out result))
                {
                    WOZwaardeWoning = result;
                }

            }
        }
    }
}
