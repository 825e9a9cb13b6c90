/*
 * Scores a kitchen for rent points. The counter length in LengteAanrecht gives 0, 4 or 7 points.
 * Each selected extra feature adds a fixed value, or 0.25 per square metre for the two tiling
 * items, and the feature sum is capped at the counter points. BerekenPunten resets and refills the
 * totals and the per-feature lists on every call, using GeefKeukenPuntenInfo for each feature.
 * MaakSleutel writes the answers as "Keuken.name=value" lines, and VulVanuitCache reads such lines
 * back into the same properties so a cached set can be scored again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CYMELIA.HuurPunten
{
    public class HuurPuntenKeuken : IHuurpunten
    {
        private const string cVraagOmschrijving1 = "Wat is de lengte van het aanrecht? De breedte van de kookplaat rekent u niet mee in de lengte van het aanrecht.";
        private const string cVraagOmschrijving2 = "Zijn de volgende extra voorzieningen in de keuken aanwezig? Let op: u kunt maximaal 7 punten invullen voor de extra voorzieningen.";
        public string Vraag1 { get { return cVraagOmschrijving1; } }
        public string Vraag2 { get { return cVraagOmschrijving2; } }

        /// <summary>
        /// Null means the question is unanswered. BerekenPunten then gives 0 counter points and,
        /// through the cap, 0 feature points.
        /// </summary>
        public HuurPuntenKeukenLengteAanrechtEnum? LengteAanrecht { get; set; }

        /// <summary>
        /// Selected extras in answer order. The same feature may appear twice, and each entry is
        /// scored and written to the cache separately. BerekenPunten, MaakSleutel and
        /// VulVanuitCache iterate or clear this list without a null check, so it must be set first.
        /// </summary>
        public List<HuurPuntenKeukenVoorzieningenEnum> ExtraVoorzieningen { get; set; }
        /// <summary>
        /// Rebuilt by BerekenPunten with one entry per ExtraVoorzieningen item, in the same order.
        /// Each entry holds that item's points before the cap is applied.
        /// </summary>
        public List<double> ExtraVoorzieningenPunten { get; set; }
        /// <summary>
        /// Rebuilt by BerekenPunten alongside ExtraVoorzieningenPunten. Entry i describes
        /// ExtraVoorzieningen[i] with its checkbox name, label number, tile field number and
        /// points.
        /// </summary>
        public List<KeukenPuntenInfo> KeukenPuntenInfoVelden { get; set; }

        /// <summary>
        /// Square metres of extra wall tiling, read only when Extra_wandbetegeling_per_m2 is among
        /// the extras. Null leaves that feature's points as a new KeukenPuntenInfo holds them.
        /// </summary>
        public double? ExtraWandBetegelingPer2m2;
        /// <summary>
        /// Square metres of floor tiling, read only for Vloertegels_per_m2 with the same 0.25
        /// points per square metre.
        /// </summary>
        public double? VloertegelsPer2m2;

        /// <summary>
        /// Set only by BerekenPunten: counter points plus the capped feature points.
        /// </summary>
        public double TotaalAantalPunten { get; set; }
        /// <summary>
        /// Holds the feature sum after the cap, so once BerekenPunten has run it never exceeds
        /// TotaalAantalPuntenLengteAanrecht.
        /// </summary>
        public double TotaalAantalPuntenVoorzieningen { get; set; }
        public double TotaalAantalPuntenLengteAanrecht { get; set; }

        public List<string> KeuzesVraag1()
        {
            return HuurPuntenKeukenLengteAanrechtEnum.Een_meter_en_langer.EnumToStringList();
        }

        public List<string> KeuzesVraag2()
        {
            return HuurPuntenKeukenVoorzieningenEnum.Extra_dubbele_kast.EnumToStringList();
        }

        public void BerekenPunten(HuurPuntenModel model)
        {
            // Zeroing all three totals first lets BerekenPunten run again after the answers change
            // without adding to old totals.
            TotaalAantalPunten = 0;
            TotaalAantalPuntenLengteAanrecht = 0;
            TotaalAantalPuntenVoorzieningen = 0;
            

            // The switch has no default branch. A null length, or a value outside the three cases,
            // leaves the counter points at 0.
            if (LengteAanrecht.HasValue)
                switch (LengteAanrecht.Value)
                {
                    case HuurPuntenKeukenLengteAanrechtEnum.Kleiner_dan_1_meter:
                        TotaalAantalPuntenLengteAanrecht += 0;
                        break;
                    case HuurPuntenKeukenLengteAanrechtEnum.Een_tot_2_meter:
                        TotaalAantalPuntenLengteAanrecht += 4;
                        break;
                    // This case scores 7 points, the most the counter gives, so it is also the
                    // largest cap the features can reach.
                    case HuurPuntenKeukenLengteAanrechtEnum.Een_meter_en_langer:
                        TotaalAantalPuntenLengteAanrecht += 7;
                        break;
                }
            TotaalAantalPunten += TotaalAantalPuntenLengteAanrecht;

            KeukenPuntenInfoVelden = new List<KeukenPuntenInfo>(); //tbv opslaan punten in velden database
            ExtraVoorzieningenPunten = new List<double>(); //gewoon lijstje met aantal punten per exta voorziening
            // An empty list yields empty result lists and 0 feature points. A null list throws
            // here.
            foreach (var ExtraVoorziening in ExtraVoorzieningen)
            {
                KeukenPuntenInfo keukenPuntenInfo = GeefKeukenPuntenInfo(ExtraVoorziening);
                KeukenPuntenInfoVelden.Add(keukenPuntenInfo);

                ExtraVoorzieningenPunten.Add(keukenPuntenInfo.Punten);
                TotaalAantalPuntenVoorzieningen += keukenPuntenInfo.Punten;
            }

            //Neem MINST aantal punten X2 om te rekenen
            if (TotaalAantalPuntenVoorzieningen > TotaalAantalPuntenLengteAanrecht)
                TotaalAantalPuntenVoorzieningen = TotaalAantalPuntenLengteAanrecht;

            // The feature sum was capped at the counter points, so with no counter length the
            // features add nothing. Example: 1 to 2 metres gives 4; dishwasher 1.25, ceramic hob
            // 1.25 and 10 m2 floor tiles 2.5 sum to 5. That sum is capped to 4, giving a total of
            // 8.
            TotaalAantalPunten += TotaalAantalPuntenVoorzieningen;
        }

        /// <summary>
        /// Maps one feature to the checkbox name, label number and points that end up in
        /// KeukenPuntenInfoVelden. There is no default case, so an unlisted value returns the new
        /// KeukenPuntenInfo with nothing set.
        /// </summary>
        private KeukenPuntenInfo GeefKeukenPuntenInfo(HuurPuntenKeukenVoorzieningenEnum ExtraVoorziening)
        {
            KeukenPuntenInfo keukenPuntenInfo = new KeukenPuntenInfo();
            switch (ExtraVoorziening)
            {
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_kookplaat:
                    keukenPuntenInfo.InvuldLabelNaam = 3;
                    keukenPuntenInfo.CheckboxNaam = "_Inbouwkookplaat__gas_elektrisch_";
                    keukenPuntenInfo.Punten = 0.5;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_kookplaat_5of6_pits:
                    keukenPuntenInfo.InvuldLabelNaam = 4;
                    keukenPuntenInfo.CheckboxNaam = "_Inbouwkookplaat_5_of_6_pits";
                    keukenPuntenInfo.Punten = 0.75;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_kookplaat_keramisch:
                    keukenPuntenInfo.CheckboxNaam = "_Keramische_inbouwkookplaat";
                    keukenPuntenInfo.InvuldLabelNaam = 5;
                    keukenPuntenInfo.Punten = 1.25;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_oven_of_magnetron:
                    keukenPuntenInfo.CheckboxNaam = "_Inbouwoven__gas_elektrisch_";
                    keukenPuntenInfo.InvuldLabelNaam = 6;
                    keukenPuntenInfo.Punten = 0.75;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_combi_oven_magnetron:
                    keukenPuntenInfo.CheckboxNaam = "_inbouwmagnetron"; //is dus gelijk aan inbouw magnetron
                    keukenPuntenInfo.InvuldLabelNaam = 8; //ook deze
                    keukenPuntenInfo.Punten = 1.5;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_oven_met_kookplaat:
                    keukenPuntenInfo.CheckboxNaam = "_Inbouwoven_inclusief_kookplaat";
                    keukenPuntenInfo.InvuldLabelNaam = 7;
                    keukenPuntenInfo.Punten = 1.25;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_magnetron:
                    keukenPuntenInfo.CheckboxNaam = "_inbouwmagnetron";
                    keukenPuntenInfo.InvuldLabelNaam = 8;
                    keukenPuntenInfo.Punten = 0.75;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_afzuigkap:
                    keukenPuntenInfo.CheckboxNaam = "_inbouwafzuigkap";
                    keukenPuntenInfo.InvuldLabelNaam = 9;
                    keukenPuntenInfo.Punten = 0.5;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_luxe_afzuigkap_of_wasemkap:
                    keukenPuntenInfo.CheckboxNaam = "chk16";
                    keukenPuntenInfo.InvuldLabelNaam = 16;
                    keukenPuntenInfo.Punten = 0.75;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_koelkast:
                    keukenPuntenInfo.CheckboxNaam = "_inbouwkoelkast";
                    keukenPuntenInfo.InvuldLabelNaam = 10;
                    keukenPuntenInfo.Punten = 0.75;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_vrieskistkast:
                    keukenPuntenInfo.CheckboxNaam = "_Inbouwvrieskist_of_-kast";
                    keukenPuntenInfo.InvuldLabelNaam = 11;
                    keukenPuntenInfo.Punten = 0.5;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_koelvriescombinatie:
                    keukenPuntenInfo.CheckboxNaam = "_Inbouwkoel_vriescombinatie";
                    keukenPuntenInfo.InvuldLabelNaam = 12;
                    keukenPuntenInfo.Punten = 1.25;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Inbouw_vaatwasmachine:
                    keukenPuntenInfo.CheckboxNaam = "_Inbouwvaatwasmachine";
                    keukenPuntenInfo.InvuldLabelNaam = 13;
                    keukenPuntenInfo.Punten = 1.25;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.luxe_mengkraan:
                    keukenPuntenInfo.CheckboxNaam = "_luxe_mengkraan";
                    keukenPuntenInfo.InvuldLabelNaam = 14;
                    keukenPuntenInfo.Punten = 0.25;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Thermostatische_watermengkraan:
                    keukenPuntenInfo.CheckboxNaam = "_thermostatische_watermengkraan";
                    keukenPuntenInfo.InvuldLabelNaam = 15;
                    keukenPuntenInfo.Punten = 0.5;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Dubbele_spoelbak: //is niet afzonderlijk ingevuld dat is in case hierboven voor vaatwasmachine
                    keukenPuntenInfo.CheckboxNaam = "dubbele spoelbak"; //i.s.m. de kreten uit database
                    keukenPuntenInfo.InvuldLabelNaam = 0; //is geen tekst
                    keukenPuntenInfo.Punten = 0.25;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Extra_wandbetegeling_per_m2:
                    keukenPuntenInfo.CheckboxNaam = "ch17";
                    keukenPuntenInfo.InvuldLabelNaam = 17;
                    // With no wall area given, only the checkbox and label are set, and
                    // TegelVeldNaam and the points keep the new object's values. Example: 6 m2
                    // gives 6 × 0.25 = 1.5 points.
                    if (ExtraWandBetegelingPer2m2.HasValue)
                    {
                        keukenPuntenInfo.TegelVeldNaam =  17;

                        keukenPuntenInfo.Punten = ExtraWandBetegelingPer2m2.Value * 0.25; //elke m2 is 0,25punt
                    }
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Vloertegels_per_m2:
                    keukenPuntenInfo.CheckboxNaam = "ch18";
                    keukenPuntenInfo.InvuldLabelNaam = 18;
                    // Same rule as wall tiling. The area is not rounded, so 3.5 m2 gives 0.875
                    // points.
                    if (this.VloertegelsPer2m2.HasValue)
                    {
                        keukenPuntenInfo.TegelVeldNaam = 18;
                        keukenPuntenInfo.Punten = VloertegelsPer2m2.Value * 0.25; //elke m2 is 0,25punt
                    }
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Extra_enkele_kast:
                    keukenPuntenInfo.CheckboxNaam = "chk19"; 
                    keukenPuntenInfo.InvuldLabelNaam = 19;
                    keukenPuntenInfo.Punten = 0.25;
                    break;
                case HuurPuntenKeukenVoorzieningenEnum.Extra_dubbele_kast:
                    keukenPuntenInfo.CheckboxNaam = "chk20"; 
                    keukenPuntenInfo.InvuldLabelNaam = 20;
                    keukenPuntenInfo.Punten = 0.5;
                    break;
            }
            return keukenPuntenInfo;
        }
        /// <summary>
        /// Cache key lines for this part, in the form "Keuken.&lt;name&gt;=&lt;value&gt;". The
        /// counter length is written only when it has a value, and each feature gets its own line,
        /// so duplicates stay duplicates. The tile areas are written only when they have a value.
        /// </summary>
        public List<string> MaakSleutel()
        {
            List<string> retval = new List<string>();
            if (this.LengteAanrecht.HasValue)
            {
                // The enum name produced by the interpolation is the text that Enum.TryParse in
                // VulVanuitCache reads back.
                retval.Add($"Keuken.LengteAanrecht={LengteAanrecht.Value}");
            }
            foreach (var ev in ExtraVoorzieningen)
            {
                // One line per list entry, so the restored list keeps both order and duplicates.
                retval.Add($"Keuken.ExtraVoorziening={ev.ToString()}");
            }
            if (this.ExtraWandBetegelingPer2m2.HasValue)
                retval.Add($"Keuken.ExtraWandBetegelingPer2m2={ExtraWandBetegelingPer2m2.Value.ToString("R", CultureInfo.InvariantCulture)}");
            if (this.VloertegelsPer2m2.HasValue)
                retval.Add($"Keuken.VloertegelsPer2m2={VloertegelsPer2m2.Value.ToString("R", CultureInfo.InvariantCulture)}");
            return retval;
        }





        /// <summary>
        /// Restores answers from cache lines as MaakSleutel writes them. Prefixes are matched after
        /// lower-casing, and the value is the text after the first '='. A field with no matching
        /// line, or whose value does not parse, keeps what it held, so this adds to the current
        /// answers rather than resetting them.
        /// </summary>
        internal void VulVanuitCache(List<string> HuurPuntenCachedData)
        {
            // Only the first matching line counts for a single-valued field. Enum.TryParse without
            // ignoreCase needs the member name in its exact case, though a numeric string is also
            // accepted.
            var lijn = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("keuken.lengteaanrecht")).ToList();
            if (lijn.Count > 0)
            {
                HuurPuntenKeukenLengteAanrechtEnum veld;
                if (Enum.TryParse(lijn[0].Split('=')[1], out veld))
                    this.LengteAanrecht = veld;
            }

            lijn = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("keuken.extrawandbetegelingper2m2=")).ToList();
            if (lijn.Count > 0)
            {
                double waarde;
                // Parsed with the invariant culture, matching the "R" invariant format MaakSleutel
                // writes.
                if (double.TryParse(lijn[0].Split('=')[1], NumberStyles.Float, CultureInfo.InvariantCulture, out waarde))
                    this.ExtraWandBetegelingPer2m2 = waarde;
            }

            lijn = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("keuken.vloertegelsper2m2=")).ToList();
            if (lijn.Count > 0)
            {
                double waarde;
                if (double.TryParse(lijn[0].Split('=')[1], NumberStyles.Float, CultureInfo.InvariantCulture, out waarde))
                    this.VloertegelsPer2m2 = waarde;
            }

            // The feature list is cleared only when at least one feature line exists. Each line
            // then adds one entry, so a feature written twice comes back twice, and lines that
            // fail to parse are dropped.
            lijn = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("keuken.extravoorziening=")).ToList();
            if (lijn.Count > 0)
            {
                // Clear needs an existing list; VulVanuitCache does not create one.
                this.ExtraVoorzieningen.Clear();
                foreach (var verz in lijn)
                {
                    HuurPuntenKeukenVoorzieningenEnum veld;
                    if (Enum.TryParse(verz.Split('=')[1], out veld))
                    {
                        this.ExtraVoorzieningen.Add(veld);
                    }
                }
            }


        }
    }
}
