/*
 * Scores facilities for disabled residents from their investment costs. The summed euro costs are
 * divided by a fixed cost per point, and MaakSleutel writes each facility as one cache line.
 */
using System;
using System.Collections.Generic;

namespace CYMELIA.HuurPunten
{
    public class HuurPuntenVoorzieningGehandicapten
    {
        public string OmschrijvingVoorziening { get; set; }
        public decimal KostenInEuros { get; set; }
    }

    public class HuurPuntenVoorzieningenGehandicapten : IHuurpunten
    {
        private const string cVraagOmschrijving = "Heeft de woning voorzieningen voor gehandicapten?";
        public string Vraag { get { return cVraagOmschrijving; } }

        public Nullable<bool> VoorzieningenAanwezig { get; set; }
        public List<HuurPuntenVoorzieningGehandicapten> Voorzieningen { get; set; }

        public double TotaalAantalPunten { get; set; }

        /// <summary>
        /// Euros per point. Example: 1000 euros of facilities gives 1000 / 226.89 = 4.407...,
        /// rounded to 4.41 points.
        /// </summary>
        private const Decimal cInvesteringskostenPerPunt = 226.89M;

        public List<string> KeuzesVraag()
        {
            return new List<string>() { "Nee", "Ja" };
        }

        public void BerekenPunten(HuurPuntenModel model)
        {
            TotaalAantalPunten = 0;

            Decimal InvesteringskostenTotaal = 0;

            // A null list throws here; an empty list gives 0 points. The division and two-decimal
            // rounding are done in decimal, with Math.Round's default to-even rule, before the
            // cast to double.
            foreach (var voorzieningGehandicapt in Voorzieningen)
            {
                InvesteringskostenTotaal += voorzieningGehandicapt.KostenInEuros;
            }

            //Round kost is cent afronden
            TotaalAantalPunten = (double)Math.Round(InvesteringskostenTotaal / cInvesteringskostenPerPunt, 2);
        }

        public List<string> MaakSleutel()
        {
            List<string> retval = new List<string>();
            foreach (var voorzieningGehandicapt in Voorzieningen)
            {
                // Description and cost are joined by a space, with the cost formatted in the
                // current culture.
                retval.Add($"VoorzieningenGehandicapten.Voorziening={voorzieningGehandicapt.OmschrijvingVoorziening} {voorzieningGehandicapt.KostenInEuros}");

            }
            return retval;
        }
    }
}
