/*
 * Scores heating for a rental valuation: BerekenPunten counts heated rooms and heated other spaces
 * in the model, weighs them by the heating type in SoortVerwarming, caps the other-space share,
 * adds a small amount for a video door phone and rounds to a whole number. SoortVerwarming must be
 * set beforehand, either directly or by VulVanuitCache from cached key strings. MaakSleutel writes
 * that choice out under the prefix VulVanuitCache searches for.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYMELIA.HuurPunten
{
    /// <summary>
    /// Huurpunten kenmerk Verwarming en koken
    /// </summary>
    public class HuurPuntenVerwarming : IHuurpunten
    {
        private const string cVraagOmschrijving1 = "Hoe wordt de woning verwarmd?";
        public string Vraag1 { get { return cVraagOmschrijving1; } }

        private const string cVraagOmschrijving2 = "Verwarmde ruimtes: centrale verwarming";
        private const string cVraagOmschrijving21 = "Hoeveel vertrekken zijn er verwarmd door centrale verwarming?";
        private const string cVraagOmschrijving22 = @"Hoeveel verwarmde overige ruimtes zijn er? Overige ruimtes zijn: kelder, bijkeuken, wasruimte, bergruimte/schuur, ingebouwde kasten groter dan 2 m², garage of zolder";
        public string Vraag2 { get { return cVraagOmschrijving2; } }
        public string Vraag21 { get { return cVraagOmschrijving21; } }
        public string Vraag22 { get { return @"Hoeveel verwarmde overige ruimtes zijn er? Overige ruimtes zijn: kelder, bijkeuken, wasruimte, bergruimte/schuur, ingebouwde kasten groter dan 2 m², garage of zolder"; } }

        private const string cVraagOmschrijving3 = "Verwarmde ruimtes: stadsverwarming of blokverwarming";
        private const string cVraagOmschrijving31 = "Hoeveel vertrekken zijn er verwarmd door stadsverwarming of blokverwarming?";
        private const string cVraagOmschrijving32 = @"Hoeveel verwarmde overige ruimtes zijn er? Overige ruimtes zijn: kelder, bijkeuken, wasruimte, bergruimte/schuur, ingebouwde kasten groter dan 2 m², garage of zolder";
        public string Vraag3 { get { return cVraagOmschrijving3; } }
        public string Vraag31 { get { return cVraagOmschrijving31; } }
        public string Vraag32 { get { return @"Hoeveel verwarmde overige ruimtes zijn er? Overige ruimtes zijn: kelder, bijkeuken, wasruimte, bergruimte/schuur, ingebouwde kasten groter dan 2 m², garage of zolder"; } }

        
        
        /// <summary>
        /// Drives the weighting in BerekenPunten; null gives zero room and space points and leaves
        /// the total at 0 apart from the door phone.
        /// </summary>
        public HuurPuntenSoortVerwarmingEnum? SoortVerwarming { get; set; }
        public int? AantalVertrekkenVerwarmd { get; set; }
        public int? AantalOverigeRuimtesVerwarmd { get; set; }
        /// <summary>
        /// Set from outside, unlike the two counts above, which BerekenPunten overwrites from the
        /// model; it feeds the same capped other-space total.
        /// </summary>
        public int? AantalVerwarmdeOverigeRuimtes { get; set; }

        public double AantalPuntenVertrekkenVerwarmd { get; set; }
        public double AantalPuntenOverigeRuimtesVerwarmd { get; set; }
        public double AantalPuntenVerwarmdeOverigeRuimtes { get; set; }

        public bool? HuistelefoonMetVideo { get; set; }
        public double HuistelefoonMetVideoPunten { get; set; }

        public double TotaalAantalPunten { get; set; }

        public List<string> KeuzesVraag1()
        {
            return HuurPuntenSoortVerwarmingEnum.Kachels.EnumToStringList();
        }

        public void BerekenPunten(HuurPuntenModel model)
        {
            // Both totals are reset first so that repeated calls do not accumulate.
            TotaalAantalPunten = 0;
            HuistelefoonMetVideoPunten = 0;

            // Rooms whose Verwarmd is null count as unheated.
            this.AantalVertrekkenVerwarmd = model.Vertrekken.Vertrekken.Where(x => x.Verwarmd.HasValue && x.Verwarmd.Value == true).Count();
            this.AantalOverigeRuimtesVerwarmd = model.OverigeRuimtes.OverigeRuimtes.Where(x => x.Verwarmd.HasValue && x.Verwarmd.Value == true).Count();
            // A heated room whose name contains both "woonkamer" and "keuken" is counted a second
            // time, and Naam must be non-null on every heated room because ToLower is called on
            // it. Example: three heated rooms, one named "Woonkamer met keuken", give 3 + 1 = 4.
            var combinedWoonkamerKeuken = model.Vertrekken.Vertrekken.Where(x => x.Verwarmd.HasValue && x.Verwarmd.Value == true && x.Naam.ToLower().Contains("woonkamer") && x.Naam.ToLower().Contains("keuken")).Count();
            
            AantalVertrekkenVerwarmd = AantalVertrekkenVerwarmd + combinedWoonkamerKeuken;

            // Berekening alleen gaan we er van uit Centrale verwarming of stadsverwarming
            if (SoortVerwarming.HasValue && (SoortVerwarming == HuurPuntenSoortVerwarmingEnum.CentraleVerwarming || SoortVerwarming == HuurPuntenSoortVerwarmingEnum.CentraleVerwarmingCollectief)) 
            {
                // Central heating weights 2 per room and 1 per other space; .Value cannot fail
                // here because both counts were just assigned from Count.
                AantalPuntenVertrekkenVerwarmd = AantalVertrekkenVerwarmd.Value * 2;
                AantalPuntenOverigeRuimtesVerwarmd = AantalOverigeRuimtesVerwarmd.Value * 1;
                if (AantalVerwarmdeOverigeRuimtes != null)
                {
                    AantalPuntenVerwarmdeOverigeRuimtes = AantalVerwarmdeOverigeRuimtes.Value * 1;
                }
            }
            else if (SoortVerwarming.HasValue && SoortVerwarming == HuurPuntenSoortVerwarmingEnum.CollectieveVerwarming) // stadsverwarming or blokverwarming
            {
                // Collective heating weights 1.5 per room and 0.75 per other space, so four rooms
                // give 6 points.
                AantalPuntenVertrekkenVerwarmd = AantalVertrekkenVerwarmd.Value * 1.5;
                AantalPuntenOverigeRuimtesVerwarmd = AantalOverigeRuimtesVerwarmd.Value * 0.75;
                if (AantalVerwarmdeOverigeRuimtes != null)
                {
                    AantalPuntenVerwarmdeOverigeRuimtes = AantalVerwarmdeOverigeRuimtes.Value * 0.75;
                }
            }
            else
            {
                // Any other type, such as Kachels, gives zero component points.
                AantalPuntenVertrekkenVerwarmd = 0;
                AantalPuntenOverigeRuimtesVerwarmd = 0;
                AantalPuntenVerwarmdeOverigeRuimtes = 0;
            }

            if (SoortVerwarming.HasValue)
            {
                // Other spaces together contribute at most 4 points. Example with central heating:
                // 4 rooms give 8, 2 counted spaces give 2 and 3 entered spaces give 3, so the
                // total is 8 + min(4, 5) = 12.
                double lTotalOverigeRuimtes = Math.Min(4, this.AantalPuntenOverigeRuimtesVerwarmd + this.AantalPuntenVerwarmdeOverigeRuimtes);

                TotaalAantalPunten = AantalPuntenVertrekkenVerwarmd + lTotalOverigeRuimtes;
            }

            // Adds 0.25 only when the value is explicitly true. The final rounding adds 0.01
            // before Math.Round, whose default rounds halves to even, so 12.5 becomes 13 rather
            // than 12, and 0.25 on its own becomes Math.Round(0.26) = 0.
            if (HuistelefoonMetVideo.HasValue)
            {
                if (HuistelefoonMetVideo.Value)
                {
                    HuistelefoonMetVideoPunten = 0.25;
                    TotaalAantalPunten = TotaalAantalPunten + HuistelefoonMetVideoPunten;
                }
            }

            // Afronden
            TotaalAantalPunten = Math.Round(TotaalAantalPunten + 0.01); 
        }

        public List<string> MaakSleutel()
        {
            var lSleutels = new List<string>();
            // Nothing is added when no type is chosen, which gives an empty list.
            if (SoortVerwarming.HasValue) lSleutels.Add(string.Format("Verwarming.SoortVerwarming={0}", SoortVerwarming.StringValue()));            
            return lSleutels;
        }
        
        /// <summary>
        /// Takes the first entry whose lowercased text starts with "verwarming.soortverwarming",
        /// the prefix MaakSleutel writes, and reads the text after the first '='; an entry without
        /// '=' throws IndexOutOfRangeException. When no entry or no keyword matches,
        /// SoortVerwarming is left unchanged.
        /// </summary>
        internal void VulVanuitCache(List<string> HuurPuntenCachedData)
        {

            // 'Verwarming.soortverwarming.Verwarming.soortverwarming "Kachels"
            var lResult = from q in HuurPuntenCachedData where q.ToLower().StartsWith("verwarming.soortverwarming") select q;
            if (lResult.ToList<string>().Count > 0)
            {
                var lSoortVerwarmingString = lResult.ToList<string>()[0];
                var lSoortVerwarming = lSoortVerwarmingString.Split(new char[] { '=' })[1];
                if (lSoortVerwarming.ToLower().Contains("kachels"))
                {
                    SoortVerwarming = HuurPuntenSoortVerwarmingEnum.Kachels;
                    return;
                }
                else if (lSoortVerwarming.ToLower().Contains("central") && lSoortVerwarming.ToLower().Contains("collect"))
                {
                    SoortVerwarming = HuurPuntenSoortVerwarmingEnum.CentraleVerwarmingCollectief;
                    return;
                }
                else if (lSoortVerwarming.ToLower().Contains("central"))
                {
                    SoortVerwarming = HuurPuntenSoortVerwarmingEnum.CentraleVerwarming;
                    return;
                }         
                else if (lSoortVerwarming.ToLower().Contains("stad")) // stadsverwarming of blokverwarming
                {
                    SoortVerwarming = HuurPuntenSoortVerwarmingEnum.CollectieveVerwarming;
                    return;
                }    
            }
        }        
    }
}
