/*
 * Scores the bathroom and toilet section. Toilets earn 3 points each and washbasin-type items 1
 * each. The single main facility in Voorzieningen2 earns 4, 6 or 7 points times its count, and the
 * extras are summed and capped at that facility's points. BerekenPunten rebuilds
 * SanitairInfoVelden in order: toilets, basins, main facility, then one entry per extra from
 * GeefSanitairInfoVelden. MaakSleutel writes the answers as "Sanitair.name=value" lines, and
 * VulVanuitCache reads them back before a new BerekenPunten call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CYMELIA.HuurPunten
{
    public class HuurPuntenSanitair : IHuurpunten
    {
        private const string cVraagOmschrijving11 = "Welke sanitaire voorzieningen zijn er in de woning?";
        private const string cVraagOmschrijving12 = "Let op: van onderstaande drie mogelijkheden kunt u er maximaal één aankruisen.";
        private const string cVraagOmschrijving2 = "Zijn de volgende extra voorzieningen in de badkamer aanwezig?";
        
        public string Vraag11 { get { return cVraagOmschrijving11; } }
        public string Vraag12 { get { return cVraagOmschrijving12; } }
        public string Vraag2 { get { return cVraagOmschrijving2; } }

        /// <summary>
        /// Toilet and basin entries. A set count field overrides how often an entry appears here.
        /// BerekenPunten, MaakSleutel and VulVanuitCache use this list without a null check.
        /// </summary>
        public List<HuurPuntenSanitairVoorzieningen1Enum> Voorzieningen1 { get; set; }
        /// <summary>
        /// Used as the toilet count in place of the number of Toilet entries, but only when
        /// Voorzieningen1 contains Toilet at all.
        /// </summary>
        public int? AantalToiletten;
        /// <summary>
        /// Used as the basin count in place of the number of WastafelBidetLavetFontein entries,
        /// only when that entry is present.
        /// </summary>
        public int? AantalWastafelsBidettenLavettenFonteinen;
        /// <summary>
        /// Written by BerekenPunten only when the matching entry is present; otherwise it keeps its
        /// earlier value.
        /// </summary>
        public double? ToilettenPunten;
        public double? WastafelsPunten;

        /// <summary>
        /// At most one main facility. Null means none, which also makes the extras worth 0 through
        /// the cap.
        /// </summary>
        public HuurPuntenSanitairVoorzieningen2Enum? Voorzieningen2 { get; set; }
        /// <summary>
        /// When set, replaces the count of 1 that each known Voorzieningen2 case uses.
        /// </summary>
        public int? AantalVoorzieningen2;
        public double? Voorzieningen2Punten;

        /// <summary>
        /// Bathroom extras in answer order; duplicates are scored and cached once per entry.
        /// </summary>
        public List<HuurPuntenSanitairExtraVoorzieningen1Enum> ExtraVoorzieningen { get; set; }
        public List<double> ExtraVoorzieningenPunten { get; set; }

        /// <summary>
        /// Square metres of extra bathroom wall tiling, read only by the tiling extra at 0.25
        /// points per square metre.
        /// </summary>
        public double? ExtraWandBetegelingPer2m2;

        public double TotaalAantalPunten { get; set; }

        /// <summary>
        /// Rebuilt on each BerekenPunten call. Entries carry the checkbox name, label number, count
        /// and points used for the form fields.
        /// </summary>
        public List<SanitairInfoPunten> SanitairInfoVelden { get; set; }

        public List<string> KeuzesVraag11()
        {
            return HuurPuntenSanitairVoorzieningen1Enum.Toilet.EnumToStringList();
        }
        public List<string> KeuzesVraag12()
        {
            return HuurPuntenSanitairVoorzieningen2Enum.Aparte_douche_of_lavel_met_douche.EnumToStringList();
        }
        public List<string> KeuzesVraag2()
        {
            return HuurPuntenSanitairExtraVoorzieningen1Enum.Kastje_met_wastafel.EnumToStringList();
        }

        public void BerekenPunten(HuurPuntenModel model)
        {
            // Resetting first keeps repeated calls from accumulating.
            TotaalAantalPunten = 0;

            SanitairInfoVelden = new List<SanitairInfoPunten>();

            if (Voorzieningen1.Contains(HuurPuntenSanitairVoorzieningen1Enum.Toilet))
            {
                // Punten here is the per-toilet value; it is replaced by count × 3 below.
                var sanitairInfo = new SanitairInfoPunten() { CheckboxNaam = "_toilet", InvuldLabelNaam = 1, Punten = 3, TelbareVoorziening = true };
                SanitairInfoVelden.Add(sanitairInfo);
                //te vullen velden: SanitairCheckbox1 = Toilet
                int aantal = 0;
                // Example: Voorzieningen1 with Toilet once and AantalToiletten 2 gives aantal 2
                // and 6 points. Without the count field it gives 1 and 3 points.
                if (this.AantalToiletten.HasValue)
                    aantal = this.AantalToiletten.Value;
                else
                    aantal = Voorzieningen1.Count(x => x == HuurPuntenSanitairVoorzieningen1Enum.Toilet);
                sanitairInfo.Aantal = aantal;
                sanitairInfo.Punten = aantal*3;
                this.ToilettenPunten = sanitairInfo.Punten;
                TotaalAantalPunten += sanitairInfo.Punten;
            }
            if (Voorzieningen1.Contains(HuurPuntenSanitairVoorzieningen1Enum.WastafelBidetLavetFontein))
            {
                var sanitairInfo = new SanitairInfoPunten() { CheckboxNaam = "_wastafel", InvuldLabelNaam = 2, Punten = 1, TelbareVoorziening = true };
                SanitairInfoVelden.Add(sanitairInfo);
                int aantal = 0;
                // A count set to 0 gives 0 points even though the entry is present.
                if (this.AantalWastafelsBidettenLavettenFonteinen.HasValue)
                    aantal = this.AantalWastafelsBidettenLavettenFonteinen.Value;
                else
                    aantal = Voorzieningen1.Count(x => x == HuurPuntenSanitairVoorzieningen1Enum.WastafelBidetLavetFontein);
                sanitairInfo.Aantal = aantal;
                sanitairInfo.Punten = aantal;
                this.WastafelsPunten = sanitairInfo.Punten;
                TotaalAantalPunten += sanitairInfo.Punten;
            }

            // v2 holds the main facility's points for the cap on extras below. It stays 0 when
            // Voorzieningen2 is null.
            double v2 = 0;
            if (Voorzieningen2.HasValue)
            {
                var sanitairInfo = new SanitairInfoPunten();
                SanitairInfoVelden.Add(sanitairInfo);
                sanitairInfo.TelbareVoorziening = true;
                int aantal = 0;
                // There is no default case. A value outside these three leaves the checkbox name,
                // label and base points unset and the count at 0, unless AantalVoorzieningen2 is
                // set.
                switch (Voorzieningen2.Value)
                {
                    case HuurPuntenSanitairVoorzieningen2Enum.Aparte_douche_of_lavel_met_douche:
                        sanitairInfo.CheckboxNaam = "_aparte_douche";
                        sanitairInfo.InvuldLabelNaam = 3;
                        sanitairInfo.Punten = 4;
                        aantal = 1;
                        break;
                    case HuurPuntenSanitairVoorzieningen2Enum.Bad_met_of_zonder_douche:
                        sanitairInfo.CheckboxNaam = "_bad";
                        sanitairInfo.InvuldLabelNaam = 4;
                        sanitairInfo.Punten = 6;
                        aantal = 1;
                        break;
                    case HuurPuntenSanitairVoorzieningen2Enum.Bad_en_afzonderlijke_douche_in_1_vertrek:
                        sanitairInfo.CheckboxNaam = "_bad_en_afzonderlijke_douche";
                        sanitairInfo.InvuldLabelNaam = 5;
                        sanitairInfo.Punten = 7;
                        aantal = 1;
                        break;
                }
                // Example: Bad_met_of_zonder_douche with AantalVoorzieningen2 2 gives 2 × 6 = 12
                // points.
                if (this.AantalVoorzieningen2.HasValue)
                    aantal = this.AantalVoorzieningen2.Value;
                sanitairInfo.Aantal = aantal;
                sanitairInfo.Punten = aantal * sanitairInfo.Punten;
                v2 =  sanitairInfo.Punten;
                this.Voorzieningen2Punten = v2;
                TotaalAantalPunten += sanitairInfo.Punten;
            }

            double ev = 0;
            ExtraVoorzieningenPunten = new List<double>();
            // Each extra's points go into ev and are not added to TotaalAantalPunten inside this
            // loop. A null ExtraVoorzieningen throws here.
            foreach (var ExtraVoorz in ExtraVoorzieningen)
            {
                var sinfoV = GeefSanitairInfoVelden(ExtraVoorz);
                SanitairInfoVelden.Add(sinfoV);
                ExtraVoorzieningenPunten.Add(sinfoV.Punten);

                ev += sinfoV.Punten;
            }

            // Extras add at most the main facility's points. Example: a bath gives 6; bubble bath
            // 2 plus 20 m2 tiling 5 makes 7, so only 6 is added. With a shower at 4, a
            // thermostatic tap adds its full 0.5.
            if (ev > v2)//Neem maximaal best aantal punt
                TotaalAantalPunten += v2;
            else
                TotaalAantalPunten += ev;
        }

        /// <summary>
        /// Maps one bathroom extra to its form fields and points. There is no default case, so an
        /// unlisted value returns the new object unchanged.
        /// </summary>
        private SanitairInfoPunten GeefSanitairInfoVelden(HuurPuntenSanitairExtraVoorzieningen1Enum ExtraVoorziening)
        {
            var sip = new SanitairInfoPunten();

            switch (ExtraVoorziening)
            {
                case HuurPuntenSanitairExtraVoorzieningen1Enum.Extra_wandbetegeling_per_m2:
                    // With no area given, nothing is filled in, not even the checkbox name.
                    // Example: 8 m2 gives 2 points and TegelsM2 8.
                    if (this.ExtraWandBetegelingPer2m2.HasValue)
                    {
                        sip.Punten = ExtraWandBetegelingPer2m2.Value * 0.25;
                        sip.TegelsM2 = ExtraWandBetegelingPer2m2.Value;
                        sip.TegelVeldNaam = 11;
                        sip.InvuldLabelNaam = 11;
                        sip.CheckboxNaam = "chk11";
                    }
                    break;
                case HuurPuntenSanitairExtraVoorzieningen1Enum.Kastje_met_wastafel: //12_kastje_met_wastafel
                    sip.Punten = 0.25;
                    sip.CheckboxNaam = "_kastje_ingebouwd_wastafel";
                    sip.InvuldLabelNaam = 6;
                    break;
                case HuurPuntenSanitairExtraVoorzieningen1Enum.Toiletkast_met_verlichting:
                    sip.Punten = 0.25;
                    sip.CheckboxNaam = "_toiletkastje_ingebouwde_verlichting";
                    sip.InvuldLabelNaam = 7;
                    break;
                case HuurPuntenSanitairExtraVoorzieningen1Enum.Bubbelbad:
                    sip.Punten = 2;
                    sip.CheckboxNaam = "_bubbelbad";
                    sip.InvuldLabelNaam = 9;
                    break;
                case HuurPuntenSanitairExtraVoorzieningen1Enum.luxe_mengkraan:
                    sip.Punten = 0.25;
                    sip.CheckboxNaam = "chk12";
                    sip.InvuldLabelNaam = 12;
                    break;
                case HuurPuntenSanitairExtraVoorzieningen1Enum.Thermostatische_watermengkraan:
                    sip.Punten = 0.5;
                    sip.CheckboxNaam = "chk13";
                    sip.InvuldLabelNaam = 13;
                    break;
                case HuurPuntenSanitairExtraVoorzieningen1Enum.Schuif_en_vouwwand_met_aluminium_frame:
                    sip.Punten = 1;
                    sip.CheckboxNaam = "_schuif_vouwwand";
                    sip.InvuldLabelNaam = 10;
                    break;
                case HuurPuntenSanitairExtraVoorzieningen1Enum.Wandclosetzwevendtoilet_met_inbouwreservoir:
                    sip.Punten = 0.5;
                    sip.CheckboxNaam = "chk14";
                    sip.InvuldLabelNaam = 14;
                    break;
                case HuurPuntenSanitairExtraVoorzieningen1Enum.Designradiator_handdoekenradiator:
                    sip.Punten = 0.25;
                    sip.CheckboxNaam = "chk15";
                    sip.InvuldLabelNaam = 15;
                    break;
            }
            return sip;
        }

        /// <summary>
        /// Cache key lines for this part. The number of basins is not written, so it is not
        /// restored from the cache. The tile area is written only when it has a value.
        /// </summary>
        public List<string> MaakSleutel()
        {
            List<string> retval = new List<string>();

            foreach (var v1 in Voorzieningen1)
            {
                // Voorzieningen1 is written through StringValue, the other enums through their
                // names. VulVanuitCache reads all of them with Enum.TryParse and skips lines it
                // cannot parse.
                retval.Add($"Sanitair.Voorziening1={v1.StringValue()}");
            }

            if (this.AantalToiletten.HasValue)
            {
                retval.Add($"Sanitair.AantalToiletten={AantalToiletten.Value}");
            }

            if (this.Voorzieningen2.HasValue)
            {
                retval.Add($"Sanitair.Voorziening2={Voorzieningen2.Value}");
            }

            if (this.AantalVoorzieningen2.HasValue)
            {
                retval.Add($"Sanitair.AantalVoorzieningen2={AantalVoorzieningen2.Value}");
            }

            foreach (var e2 in ExtraVoorzieningen)
            {
                retval.Add($"Sanitair.ExtraVoorziening={e2.ToString()}");
            }

            if (this.ExtraWandBetegelingPer2m2.HasValue)
                retval.Add($"Sanitair.ExtraWandBetegelingPer2m2={ExtraWandBetegelingPer2m2.Value.ToString("R", CultureInfo.InvariantCulture)}");

            return retval;
        }

        /// <summary>
        /// Mirrors MaakSleutel. Lower-cased prefixes select the lines, and the value after the
        /// first '=' is parsed. A field with no valid line keeps its current value, and the two
        /// list fields are cleared only when at least one of their lines exists.
        /// </summary>
        internal void VulVanuitCache(List<string> HuurPuntenCachedData)
        {
            // Each matching line adds one entry, so two Toilet lines restore a toilet count of 2
            // when no AantalToiletten line is present.
            var lijn = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("sanitair.voorziening1=")).ToList();
            if (lijn.Count > 0)
            {
                this.Voorzieningen1.Clear();
                foreach (var verz in lijn)
                {
                    HuurPuntenSanitairVoorzieningen1Enum veld;
                    if (Enum.TryParse(verz.Split('=')[1], out veld))
                    {
                        this.Voorzieningen1.Add(veld);
                    }
                }
            }
            // Only the first line counts. Int32.TryParse uses the current culture, and a failed
            // parse leaves AantalToiletten as it was.
            lijn = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("sanitair.aantaltoiletten")).ToList();
            if (lijn.Count > 0)
            {
                int veld;
                if (Int32.TryParse(lijn[0].Split('=')[1], out veld))
                    this.AantalToiletten = veld;
            }

            // Enum.TryParse without ignoreCase needs the member name's exact case; a numeric
            // string is also accepted.
            lijn = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("sanitair.voorziening2=")).ToList();
            if (lijn.Count > 0)
            {
                HuurPuntenSanitairVoorzieningen2Enum veld;
                if (Enum.TryParse(lijn[0].Split('=')[1], out veld))
                    this.Voorzieningen2 = veld;
            }

            lijn = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("sanitair.aantalvoorzieningen2")).ToList();
            if (lijn.Count > 0)
            {
                int veld;
                if (Int32.TryParse(lijn[0].Split('=')[1], out veld))
                    this.AantalVoorzieningen2 = veld;
            }

            lijn = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("sanitair.extrawandbetegelingper2m2=")).ToList();
            if (lijn.Count > 0)
            {
                double waarde;
                if (double.TryParse(lijn[0].Split('=')[1], NumberStyles.Float, CultureInfo.InvariantCulture, out waarde))
                    this.ExtraWandBetegelingPer2m2 = waarde;
            }

            // The extras list is replaced only when extra lines exist, keeping duplicates and
            // dropping entries that do not parse.
            lijn = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("sanitair.extravoorziening=")).ToList();
            if (lijn.Count > 0)
            {
                this.ExtraVoorzieningen.Clear();
                foreach (var verz in lijn)
                {
                    HuurPuntenSanitairExtraVoorzieningen1Enum veld;
                    if (Enum.TryParse(verz.Split('=')[1], out veld))
                    {
                        this.ExtraVoorzieningen.Add(veld);
                    }
                }
            }
        }
    }
}
