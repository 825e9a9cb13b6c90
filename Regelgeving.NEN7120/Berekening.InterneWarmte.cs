/*
 * Estimates a zone's average internal heat gain in watts from occupants, hot water, lighting,
 * appliances and a flat allowance for other equipment, and separately totals yearly water,
 * electricity and cooking energy from the Ezie input. BepaalInterneWarmte reads the building model
 * through RegelgevingDataExtractor. It adds most gains to its return value and puts electric
 * radiator gains into a winter out parameter. When an EBuddyRekenzone is given, it also appends
 * one EBuddyVerbruiker row per heat source, holding formatted inputs and the result.
 * BepaalApparaatType, BepaalVerbruikType and BepaalOverigGebruik classify appliances and rooms so
 * that table values can be chosen. BepaalSpecifiekVerbruikEzie works only on mEzieInput, not on
 * the building model.
 */
using System;
using LorsaLin;
using DhObject;
using AlbeNia;
using DhGebouwModel;
using Regelgeving;
using Regelgeving.CommonData;
using Regelgeving.NEN7120Data;
using Regelgeving.Rapportage;
using Regelgeving.ISSO51;
using Regelgeving.NEN8088;
using Regelgeving.EzieData;


namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        /// <summary>
        /// Returns the summer gain as a 24-hour average power in watts and writes the winter-only
        /// gain to InterneWarmteWinter. EBuddyZone may be null: then no report rows are made, but
        /// the totals are unchanged. Order matters: AantalPersonen is summed in the first loop and
        /// later used by the wet-cleaning and hand-dishwashing terms, so those must stay after it.
        /// </summary>
        private double BepaalInterneWarmte(Guid RekenzoneId, EBuddyRekenzone EBuddyZone, out double InterneWarmteWinter)
        {
            double InterneWarmteZomer = 0;
            // Only the oil radiator term in the yearly-appliance branch feeds the winter value;
            // every other source adds to the summer total.
            InterneWarmteWinter = 0;

            // Inschatting voor Personen
            double AantalPersonen = 0;
            foreach (Guid PersoonId in GeefAllePersonen(RekenzoneId))
            {
                double AantalUrenThuisPerDag = 0;
                double AantalPersoon = 0;
                double Vermogen = 0;
                double Verbruik = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PersoonId, "gemiddeld aantal uren thuis per dag", out AantalUrenThuisPerDag);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PersoonId, "aantal", out AantalPersoon);
                // Entries with a zero or negative count add nothing to AantalPersonen, give no
                // heat and produce no report row.
                if (AantalPersoon > 0)
                {
                    AantalPersonen += AantalPersoon;
                    // Watts per person by age group, checked in this order. A person matching none
                    // of the groups keeps Vermogen 0, so they still count in AantalPersonen but
                    // add no heat.
                    if (RegelgevingDataExtractor.IsSenior(Gebouwmodel, PersoonId) == true)
                    {
                        Vermogen = 70;
                    }
                    else if (RegelgevingDataExtractor.IsVolwassene(Gebouwmodel, PersoonId) == true)
                    {
                        Vermogen = 70;
                    }
                    else if (RegelgevingDataExtractor.IsJongere(Gebouwmodel, PersoonId) == true)
                    {
                        Vermogen = 60;
                    }
                    else if (RegelgevingDataExtractor.IsKind(Gebouwmodel, PersoonId) == true)
                    {
                        Vermogen = 40;
                    }

                    // Spreads the hours at home over a full day. Example: 2 adults home 12 h/day
                    // give 2 × 12 × 70 / 24 = 70 W.
                    Verbruik = (AantalPersoon * AantalUrenThuisPerDag * Vermogen) / 24;
                    InterneWarmteZomer += Verbruik;
                    if (EBuddyZone != null)
                    {
                        var EBuddyWarmte = new EBuddyVerbruiker();
                        EBuddyWarmte.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, PersoonId);
                        EBuddyWarmte.Omschrijving = string.Format("{0:f2}x {1}", AantalPersoon, EBuddyWarmte.Naam);
                        EBuddyWarmte.Gebruik1 = String.Format("{0:f2} uur/dag", AantalUrenThuisPerDag);
                        EBuddyWarmte.Vermogen = String.Format("{0:f0} W", Vermogen);
                        EBuddyWarmte.Percentage = "100 %";
                        EBuddyWarmte.Verbruik = String.Format("{0:f2} W", Verbruik);
                        EBuddyZone.WarmteProducenten.Add(EBuddyWarmte);
                    }
                }
            }

            // Energy per litre of hot water, reported as j/l. The shower, bath and wet-cleaning
            // terms use this value before it is changed to 84000 for hand dishwashing.
            double Volume = 63000;
            double GebruikBad = 0;
            double GebruikDouche = 0;
            double DouchekopType = 0;
            double BadGebruik = 0;
            // The shower and bath terms are only computed when BepaalGebruikBadEnDouche returns
            // true; otherwise both are skipped even if usage values were set.
            if (BepaalGebruikBadEnDouche(RekenzoneId, out GebruikBad, out GebruikDouche, out BadGebruik, out DouchekopType))
            {
                // douche
                if (GebruikDouche > 0)
                {
                    // Per the report labels, l/min × min/week ÷ 7 gives litres per day.
                    double AantalLiterGefit = DouchekopType * GebruikDouche / 7;
                    // J/l × l/day ÷ 1e6 gives MJ/day, ÷ 3.6 gives kWh/day, × 1000 ÷ 24 gives
                    // average W, and 10 % of that counts as heat. Example: 8 l/min for 70 min/week
                    // gives 80 l/day, 5.04 MJ, 1.4 kWh, 58.33 W, then 5.83 W.
                    double Temp = (Volume * AantalLiterGefit / 1000000) / 3.6 * 1000 / 24 * 0.1;
                    InterneWarmteZomer += Temp;
                    if (EBuddyZone != null)
                    {
                        var EBuddyWarmte = new EBuddyVerbruiker();
                        EBuddyWarmte.Naam = "Douchegebruik";
                        EBuddyWarmte.Omschrijving = "douchen";
                        EBuddyWarmte.Gebruik1 = String.Format("{0:f1} l/min", DouchekopType);
                        EBuddyWarmte.Gebruik2 = String.Format("{0:f2} min/week", GebruikDouche);
                        EBuddyWarmte.Vermogen = String.Format("{0:f0} j/l", Volume);
                        EBuddyWarmte.Percentage = "10 %";
                        EBuddyWarmte.Verbruik = String.Format("{0:f2} W", Temp);
                        EBuddyZone.WarmteProducenten.Add(EBuddyWarmte);
                    }
                }
                // bad
                if (GebruikBad > 0)
                {
                    // Litres per bath × baths per week ÷ 7 gives litres per day. The same unit
                    // chain as the shower follows, but with 20 % counted as heat.
                    double AantalLiterGefit = BadGebruik * GebruikBad / 7;
                    double Temp = (Volume * AantalLiterGefit / 1000000) / 3.6 * 1000 / 24 * 0.2;
                    InterneWarmteZomer += Temp;
                    if (EBuddyZone != null)
                    {
                        var EBuddyWarmte = new EBuddyVerbruiker();
                        EBuddyWarmte.Naam = "Gebruik bad";
                        EBuddyWarmte.Omschrijving = "gebruik bad";
                        EBuddyWarmte.Gebruik1 = String.Format("{0:f1} l/keer", BadGebruik);
                        EBuddyWarmte.Gebruik2 = String.Format("{0:f2} keer/week", GebruikBad);
                        EBuddyWarmte.Vermogen = String.Format("{0:f0} j/l", Volume);
                        EBuddyWarmte.Percentage = "20 %";
                        EBuddyWarmte.Verbruik = String.Format("{0:f2} W", Temp);
                        EBuddyZone.WarmteProducenten.Add(EBuddyWarmte);
                    }
                }
            }

            double AantalKeerAfwassen = 0;
            double AantalKeerNatReinigen = 0;
            DhBasisGuidLijst GebruiksFuncties = GeefRekenzoneGebruiksfuncties(RekenzoneId);
            // Hand-dishwashing and wet-cleaning counts are summed over every living function of
            // the zone; other functions are ignored.
            for (int i = 0; i < GebruiksFuncties.Count; i++)
            {
                if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, GebruiksFuncties[i]) == true)
                {
                    double HandAfwas = 0;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, GebruiksFuncties[i], "handafwas", out HandAfwas);
                    double NatReinigen = 0;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, GebruiksFuncties[i], "wekelijks nat reinigen", out NatReinigen);
                    AantalKeerAfwassen += HandAfwas;
                    AantalKeerNatReinigen += NatReinigen;
                }
            }
            if (AantalKeerNatReinigen > 0)
            {
                // 5.3 litres per occurrence × occurrences × persons. With AantalPersonen 0, the
                // row is still reported but contributes 0 W.
                double ssLiterGefit = AantalKeerNatReinigen * AantalPersonen * 5.3;
                double Temp = (Volume * ssLiterGefit / 1000000) / 3.6 * 1000 / 24 * 0.5;
                InterneWarmteZomer += Temp;
                if (EBuddyZone != null)
                {
                    var EBuddyWarmte = new EBuddyVerbruiker();
                    EBuddyWarmte.Naam = "Nat reinigen";
                    EBuddyWarmte.Omschrijving = "nat reinigen";
                    EBuddyWarmte.Gebruik1 = String.Format("{0:f2} keer/week", AantalKeerNatReinigen);
                    EBuddyWarmte.Vermogen = String.Format("{0:f0} j/l", Volume);
                    EBuddyWarmte.Percentage = "50 %";
                    EBuddyWarmte.Verbruik = String.Format("{0:f2} W", Temp);
                    EBuddyZone.WarmteProducenten.Add(EBuddyWarmte);
                }
            }
            // Requiring AantalPersonen > 0 keeps the divisor below from becoming zero.
            if (AantalKeerAfwassen > 0 && AantalPersonen > 0)
            {
                // Set only after the shower, bath and wet-cleaning terms, so it affects hand
                // dishwashing alone.
                Volume = 84000;
                // The person count cancels out, leaving AantalKeerAfwassen × 3.8 / 2.73 ≈ 1.392
                // litres per unit. Example: 5 gives 6.96 l, 0.585 MJ, 6.77 W, and 0.68 W at 10 %.
                double AantalLiterGefit = (AantalKeerAfwassen / ((2.73 * AantalPersonen * 3.1) / 3.8)) * 3.1 * AantalPersonen;
                double Temp = (Volume * AantalLiterGefit / 1000000) / 3.6 * 1000 / 24 * 0.1;
                InterneWarmteZomer += Temp;
                if (EBuddyZone != null)
                {
                    var EBuddyWarmte = new EBuddyVerbruiker();
                    EBuddyWarmte.Naam = "Handafwas";
                    EBuddyWarmte.Omschrijving = "handafwas";
                    EBuddyWarmte.Gebruik1 = String.Format("{0:f2} l/dag", AantalLiterGefit);
                    EBuddyWarmte.Gebruik2 = String.Format("{0:f2} keer/week", AantalKeerAfwassen);
                    EBuddyWarmte.Vermogen = String.Format("{0:f0} j/l", Volume);
                    EBuddyWarmte.Percentage = "10 %";
                    EBuddyWarmte.Verbruik = String.Format("{0:f2} W", Temp);
                    EBuddyZone.WarmteProducenten.Add(EBuddyWarmte);
                }
            }


            // Lampen verblijfsruimtes
            DhBasisGuidLijst Verblijfsruimtes = GeefLampenVerblijfsruimtes(RekenzoneId);
            // Lamps in living rooms count in full.
            for (int i = 0; i < Verblijfsruimtes.Count; i++)
            {
                double AantalUren = 0;
                double Vermogen = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Verblijfsruimtes[i], "dagelijks gebruik", out AantalUren);
                // Reads the lamp's "vermogen" property converted to watts.
                RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, Verblijfsruimtes[i], "vermogen", out Vermogen);
                // Example: 4 h/day at 60 W gives 4 × 60 / 24 = 10 W.
                double VerbruikLampen = AantalUren * Vermogen / 24;
                InterneWarmteZomer += VerbruikLampen;
                if (EBuddyZone != null)
                {
                    var EBuddyWarmte = new EBuddyVerbruiker();
                    EBuddyWarmte.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, Verblijfsruimtes[i]);
                    EBuddyWarmte.Omschrijving = String.Format("{0} (vr)", EBuddyWarmte.Naam);
                    EBuddyWarmte.Gebruik1 = String.Format("{0:f2} uur/dag", AantalUren);
                    EBuddyWarmte.Vermogen = String.Format("{0:f0} W", Vermogen);
                    EBuddyWarmte.Percentage = "100 %";
                    EBuddyWarmte.Verbruik = String.Format("{0:f2} W", VerbruikLampen);
                    EBuddyZone.WarmteProducenten.Add(EBuddyWarmte);
                }
            }
            // Lampen overige ruimtes
            Verblijfsruimtes = GeefLampenOverigeRuimtes(RekenzoneId);
            for (int i = 0; i < Verblijfsruimtes.Count; i++)
            {
                double AantalUren = 0;
                double Vermogen = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Verblijfsruimtes[i], "dagelijks gebruik", out AantalUren);
                RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, Verblijfsruimtes[i], "vermogen", out Vermogen);
                // Only half of these lamps' energy counts as heat. Example: 4 h/day at 60 W gives
                // 5 W.
                double VerbruikLampen = AantalUren * Vermogen * 0.5 / 24;
                InterneWarmteZomer += VerbruikLampen;
                if (EBuddyZone != null)
                {
                    var EBuddyWarmte = new EBuddyVerbruiker();
                    EBuddyWarmte.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, Verblijfsruimtes[i]);
                    EBuddyWarmte.Omschrijving = String.Format("{0} (or)", EBuddyWarmte.Naam);
                    EBuddyWarmte.Gebruik1 = String.Format("{0:f2} uur/dag", AantalUren);
                    EBuddyWarmte.Vermogen = String.Format("{0:f0} W", Vermogen);
                    EBuddyWarmte.Percentage = "50 %";
                    EBuddyWarmte.Verbruik = String.Format("{0:f2} W", VerbruikLampen);
                    EBuddyZone.WarmteProducenten.Add(EBuddyWarmte);
                }
            }


            // Apparaten
            DhBasisGuidLijst Apparaten = GeefAlleApparaten(RekenzoneId);
            // Each appliance takes exactly one path: cooking appliances get fixed powers here, and
            // all others get table values in the else branch.
            for (int i = 0; i < Apparaten.Count; i++)
            {
                if (RegelgevingDataExtractor.IsKookApparaat(Gebouwmodel, Apparaten[i]))
                {
                    string ApparaatNaam = "gaskookplaat";
                    double Gebruik = 0;
                    double Frequentie = 0;
                    // These defaults describe a gas hob. The checks below override them, so a
                    // cooking appliance that matches none of those checks is treated as a gas hob.
                    // Both ovens use a larger percentage.
                    double Vermogen = 1800;
                    double Percentage = 8.712328767123287;
                    if (RegelgevingDataExtractor.IsElektrischeKookplaat(Gebouwmodel, Apparaten[i]) == true)
                    {
                        ApparaatNaam = "elektrische kookplaat";
                        Vermogen = 1500;
                    }
                    else if (RegelgevingDataExtractor.IsInductieKookplaat(Gebouwmodel, Apparaten[i]) == true)
                    {
                        ApparaatNaam = "inductiekookplaat";
                        Vermogen = 1200;
                    }
                    else if (RegelgevingDataExtractor.IsGasoven(Gebouwmodel, Apparaten[i]) == true)
                    {
                        ApparaatNaam = "gasoven";
                        Vermogen = 2000;
                        Percentage = 17.424657534246574;
                    }
                    else if (RegelgevingDataExtractor.IsElektrischeOven(Gebouwmodel, Apparaten[i]) == true)
                    {
                        ApparaatNaam = "elektrische oven";
                        Vermogen = 1800;
                        Percentage = 17.424657534246574;
                    }
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Apparaten[i], "dagelijks gebruik", out Gebruik);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Apparaten[i], "wekelijks gebruik", out Frequentie);
                    // Uses per week × hours per use × W × percentage, spread over 7 days and 24
                    // hours. Example: an electric hob used 7 times a week for 1 h gives 7 × 1 ×
                    // 1500 × 0.0871 / 7 / 24 ≈ 5.45 W.
                    double VerbruikApp = Frequentie * Gebruik * Vermogen * Percentage / 100 / 7 / 24;
                    InterneWarmteZomer += VerbruikApp;
                    if (EBuddyZone != null)
                    {
                        var EBuddyWarmte = new EBuddyVerbruiker();
                        EBuddyWarmte.Naam = ApparaatNaam;
                        EBuddyWarmte.Omschrijving = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, Apparaten[i]);
                        EBuddyWarmte.Gebruik1 = String.Format("{0:f2} uur/dag", Gebruik);
                        EBuddyWarmte.Gebruik2 = String.Format("{0:f2} keer/week", Frequentie);
                        EBuddyWarmte.Vermogen = String.Format("{0:f0} W", Vermogen);
                        EBuddyWarmte.Percentage = String.Format("{0:f1} %", Percentage);
                        EBuddyWarmte.Verbruik = String.Format("{0:f2} W", VerbruikApp);
                        EBuddyZone.WarmteProducenten.Add(EBuddyWarmte);
                    }
                }
                else
                {
                    // ApparaatNaam becomes the usage text in Gebruik1. It stays "continu" for the
                    // fixed-type and continuous branches, and for an appliance that matches no
                    // branch; such an appliance reports 0 W.
                    string ApparaatNaam = "continu";
                    double Gebruik = 0;
                    double Vermogen = 0;
                    double Percentage = 100; // percentage
                    double VerbruikApp = 0;
                    EzieApparaatType AppType = BepaalApparaatType(Apparaten[i]);
                    EzieApparaatVerbruikType AppVerbruikType = BepaalVerbruikType(Apparaten[i]);
                    // Power comes from TabelVerbruik: by consumption class when BepaalVerbruikType
                    // found one, otherwise by the raw "uitvoering" text if that property can be
                    // read. If neither applies, Vermogen stays 0.
                    if (AppVerbruikType != EzieApparaatVerbruikType.None)
                    {
                        Vermogen = TabelVerbruik.ApparaatVerbruik(AppType, AppVerbruikType);
                    }
                    else
                    {
                        string strEigenschapwaarde;
                        if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Apparaten[i], "uitvoering", out strEigenschapwaarde))
                        {
                            Vermogen = TabelVerbruik.ApparaatVerbruik(AppType, strEigenschapwaarde);
                        }
                    }
                    // The table percentage replaces the initial 100 before any branch uses it.
                    Percentage = TabelVerbruik.ApparaatPercentage(AppType);
                    // These five types always use the continuous yearly formula, whatever usage
                    // frequency the model gives them.
                    if (AppType == EzieApparaatType.Zonnebank || AppType == EzieApparaatType.Sauna ||
                        AppType == EzieApparaatType.Aquarium || AppType == EzieApparaatType.Zwembad ||
                        AppType == EzieApparaatType.Waterbed)
                    {
                        // Vermogen × 1000 ÷ 8760 hours per year treats the table value as kWh per
                        // year. Example: 438 at 100 % gives 50 W.
                        VerbruikApp = Vermogen * 1000 * (Percentage / 100) / 8760;
                        InterneWarmteZomer += VerbruikApp;
                    }
                    else if (RegelgevingDataExtractor.IsContinuApparaat(Gebouwmodel, Apparaten[i]))
                    {
                        VerbruikApp = Vermogen * 1000 * (Percentage / 100) / 8760;
                        InterneWarmteZomer += VerbruikApp;
                    }
                    else if (RegelgevingDataExtractor.IsDagelijksApparaat(Gebouwmodel, Apparaten[i]))
                    {
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Apparaten[i], "dagelijks gebruik", out Gebruik);
                        // Hours per day × W × share ÷ 24. Example: 3 h at 100 W and 100 % gives
                        // 12.5 W.
                        VerbruikApp = Gebruik * Vermogen * (Percentage / 100) / 24;
                        InterneWarmteZomer += VerbruikApp;
                        ApparaatNaam = String.Format("{0:f2} uur/dag", Gebruik);
                    }
                    else if (RegelgevingDataExtractor.IsWekelijksApparaat(Gebouwmodel, Apparaten[i]))
                    {
                        // The factor stays 1 unless the appliance is a washing appliance marked
                        // "energiebewust". Then it is 0.75, or 0.65 when the appliance is also a
                        // dryer.
                        double WasFactor = 1;
                        if (RegelgevingDataExtractor.IsWasApparaat(Gebouwmodel, Apparaten[i]))
                        {
                            bool Energiebewust = false;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Apparaten[i], "energiebewust", out Energiebewust);
                            if (Energiebewust == true)
                            {
                                WasFactor = 0.75;
                                if (RegelgevingDataExtractor.IsWasdroger(Gebouwmodel, Apparaten[i]))
                                {
                                    WasFactor = 0.65;
                                }
                            }
                        }
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Apparaten[i], "wekelijks gebruik", out Gebruik);
                        // Uses per week × value per use × factor × share, spread over the 168
                        // hours of a week. Example: 3 × 1000 × 1 × 100 % / 168 ≈ 17.86 W.
                        VerbruikApp = Gebruik * Vermogen * WasFactor * (Percentage / 100) / 168;
                        InterneWarmteZomer += VerbruikApp;
                        ApparaatNaam = String.Format("{0:f2} keer/week", Gebruik);
                    }
                    else if (RegelgevingDataExtractor.IsJaarlijksApparaat(Gebouwmodel, Apparaten[i]))
                    {
                        // Yearly appliances overwrite the table power with the model's own
                        // "vermogen" property in watts.
                        RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, Apparaten[i], "vermogen", out Vermogen);
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Apparaten[i], "jaarlijks gebruik", out Gebruik);
                        if (AppType == EzieApparaatType.ElektrischeRadiatorOlieradiator)
                        {
                            // Radiator hours are spread over 2160 hours (90 × 24) and count only
                            // as winter gain. Example: 216 h at 2000 W and 100 % gives 200 W.
                            VerbruikApp = Gebruik * Vermogen * (Percentage / 100) / 2160;
                            InterneWarmteWinter += VerbruikApp;
                        }
                        else
                        {
                            // Other yearly appliances spread their hours over the 8760 hours of a
                            // year. Example: 876 h at 100 W gives 10 W.
                            VerbruikApp = Gebruik * Vermogen * (Percentage / 100) / 8760;
                            InterneWarmteZomer += VerbruikApp;
                        }
                        ApparaatNaam = String.Format("{0:f2} uur/jaar", Gebruik);
                    }
                    if (EBuddyZone != null)
                    {
                        var EBuddyWarmte = new EBuddyVerbruiker();
                        EBuddyWarmte.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, Apparaten[i]);
                        EBuddyWarmte.Omschrijving = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, Apparaten[i]);
                        EBuddyWarmte.Gebruik1 = ApparaatNaam;
                        EBuddyWarmte.Vermogen = String.Format("{0:f0} W", Vermogen);
                        // Rounded to whole percent here, whereas the cooking rows show one
                        // decimal.
                        EBuddyWarmte.Percentage = String.Format("{0:f0} %", Percentage);
                        EBuddyWarmte.Verbruik = String.Format("{0:f2} W", VerbruikApp);
                        EBuddyZone.WarmteProducenten.Add(EBuddyWarmte);
                    }
                }
            }

            // overig gebruik in verblijfsruimtes: tot 500 kWh per jaar
            double OverigGebruikKeuken = 0;
            double OverigGebruik = 0;
            // Both out values are in kWh per year.
            BepaalOverigGebruik(RekenzoneId, out OverigGebruikKeuken, out OverigGebruik);
            // kWh/year ÷ 365 × 80 % × 1000 ÷ 24 gives W. Example: the default 250 gives ≈ 22.83 W,
            // and 100 gives ≈ 9.13 W.
            double VerbruikOverigeKeuken = OverigGebruikKeuken / 365 * 0.8 * 1000 / 24;
            InterneWarmteZomer += VerbruikOverigeKeuken;
            double VerbruikOverig = OverigGebruik / 365 * 0.8 * 1000 / 24;
            InterneWarmteZomer += VerbruikOverig;
            // Both rows are added whenever a report zone is given, even when only the defaults
            // apply.
            if (EBuddyZone != null)
            {
                var EBuddyWarmte = new EBuddyVerbruiker();
                EBuddyWarmte.Naam = "overige keukenapparatuur";
                EBuddyWarmte.Omschrijving = "overige keukenapparatuur";
                EBuddyWarmte.Vermogen = String.Format("{0:f2} kWh/jaar", OverigGebruikKeuken);
                EBuddyWarmte.Percentage = "80 %";
                EBuddyWarmte.Verbruik = String.Format("{0:f2} W", VerbruikOverigeKeuken);
                EBuddyZone.WarmteProducenten.Add(EBuddyWarmte);
                EBuddyWarmte = new EBuddyVerbruiker();
                EBuddyWarmte.Naam = "overige apparatuur";
                EBuddyWarmte.Omschrijving = "overige apparatuur";
                EBuddyWarmte.Vermogen = String.Format("{0:f2} kWh/jaar", OverigGebruik);
                EBuddyWarmte.Percentage = "80 %";
                EBuddyWarmte.Verbruik = String.Format("{0:f2} W", VerbruikOverig);
                EBuddyZone.WarmteProducenten.Add(EBuddyWarmte);
            }

            return InterneWarmteZomer;
        }


        /// <summary>
        /// Starts at the lowest levels, 250 kWh for kitchen rooms and 100 kWh for other living
        /// rooms, which rooms can only raise. "intensief" sets the top level, and "gemiddeld"
        /// raises to the middle level only when still below it. The result is therefore the highest
        /// level found in any room, regardless of room order. Matching ignores case.
        /// </summary>
        private void BepaalOverigGebruik(Guid RekenzoneId, out double OverigGebruikKeuken, out double OverigGebruik)
        {
            OverigGebruikKeuken = 250;
            OverigGebruik = 100;
            var RuimteIds = GeefRekenzoneRuimtes(RekenzoneId, true);
            foreach (System.Guid RuimteId in RuimteIds)
            {
                // Rooms with cooking are tested first, so such a room only affects the kitchen
                // value, never the other one.
                if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(Gebouwmodel, RuimteId))
                {
                    string GebruikElektrischeApparaten = String.Empty;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimteId, "gebruik elektrische apparaten", out GebruikElektrischeApparaten);
                    if (GebruikElektrischeApparaten.ToLower() == "intensief")
                    {
                        OverigGebruikKeuken = 750;
                    }
                    else if (GebruikElektrischeApparaten.ToLower() == "gemiddeld" && OverigGebruikKeuken < 500)
                    {
                        OverigGebruikKeuken = 500;
                    }
                }
                else if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, RuimteId))
                {
                    string GebruikElektrischeApparaten = String.Empty;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimteId, "gebruik elektrische apparaten", out GebruikElektrischeApparaten);
                    if (GebruikElektrischeApparaten.ToLower() == "intensief")
                    {
                        OverigGebruik = 500;
                    }
                    else if (GebruikElektrischeApparaten.ToLower() == "gemiddeld" && OverigGebruik < 250)
                    {
                        OverigGebruik = 250;
                    }
                }
            }
        }

        /// <summary>
        /// Maps an appliance to one of three consumption classes. Laptop and desktop checks on the
        /// model come first, then keywords in "uitvoering"; the first match wins. None is returned
        /// when nothing matches, which makes the caller look up power by the raw text instead.
        /// </summary>
        private EzieApparaatVerbruikType BepaalVerbruikType(Guid ApparaatId)
        {
            EzieApparaatVerbruikType AppVerbruikType = EzieApparaatVerbruikType.None;
            if (RegelgevingDataExtractor.IsLaptop(Gebouwmodel, ApparaatId))
            {
                AppVerbruikType = EzieApparaatVerbruikType.GeavanceerdeLaptop;
            }
            else if (RegelgevingDataExtractor.IsDesktopModern(Gebouwmodel, ApparaatId))
            {
                AppVerbruikType = EzieApparaatVerbruikType.GeavanceerdeDesktop;
            }
            else if (RegelgevingDataExtractor.IsDesktopOud(Gebouwmodel, ApparaatId))
            {
                AppVerbruikType = EzieApparaatVerbruikType.OudeDesktop;
            }
            else
            {
                string strEigenschapwaarde = String.Empty;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ApparaatId, "uitvoering", out strEigenschapwaarde);
                // "extra zuinig" must be tested before "zuinig": the shorter word is contained in
                // it and would otherwise catch both.
                if (strEigenschapwaarde.ToLower().Contains("extra zuinig"))
                {
                    AppVerbruikType = EzieApparaatVerbruikType.GeavanceerdeLaptop;
                }
                else if (strEigenschapwaarde.ToLower().Contains("zuinig"))
                {
                    AppVerbruikType = EzieApparaatVerbruikType.GeavanceerdeDesktop;
                }
                else if (strEigenschapwaarde.ToLower().Contains("traditioneel"))
                {
                    AppVerbruikType = EzieApparaatVerbruikType.OudeDesktop;
                }
                else if (strEigenschapwaarde.ToLower().Contains("led"))
                {
                    AppVerbruikType = EzieApparaatVerbruikType.GeavanceerdeLaptop;
                }
                else if (strEigenschapwaarde.ToLower().Contains("lcd"))
                {
                    AppVerbruikType = EzieApparaatVerbruikType.GeavanceerdeDesktop;
                }
                else if (strEigenschapwaarde.ToLower().Contains("plasma"))
                {
                    // "plasma" and "onbekend" explicitly give None, the same as no match, so the
                    // caller falls back to the text lookup.
                    AppVerbruikType = EzieApparaatVerbruikType.None;
                }
                else if (strEigenschapwaarde.ToLower().Contains("hardside"))
                {
                    AppVerbruikType = EzieApparaatVerbruikType.OudeDesktop;
                }
                else if (strEigenschapwaarde.ToLower().Contains("softside"))
                {
                    AppVerbruikType = EzieApparaatVerbruikType.GeavanceerdeDesktop;
                }
                else if (strEigenschapwaarde.ToLower().Contains("lichtgewicht"))
                {
                    AppVerbruikType = EzieApparaatVerbruikType.GeavanceerdeLaptop;
                }
                else if (strEigenschapwaarde.ToLower().Contains("onbekend"))
                {
                    AppVerbruikType = EzieApparaatVerbruikType.None;
                }
            }
            return AppVerbruikType;
        }

        /// <summary>
        /// Derives the type from keywords in the appliance name, the first out value of
        /// GeefOnderdeelDeelObjecten, ignoring case; the other out values are not used. The checks
        /// are independent ifs, so the last matching keyword wins: a name containing both
        /// "wasdroger" and "wasmachine" becomes Wasmachine. No match returns None.
        /// </summary>
        private EzieApparaatType BepaalApparaatType(Guid ApparaatId)
        {
            EzieApparaatType AppType = EzieApparaatType.None;
            string AppNaam = String.Empty;
            string AppCategorie = string.Empty;
            String strSubSoort;
            String strUitvoering;
            String strMerk;
            Gebouwmodel.GeefOnderdeelDeelObjecten(ApparaatId, out AppNaam, out AppCategorie, out strSubSoort, out strUitvoering, out strMerk);
            if (AppNaam.ToLower().Contains("compressiekoelmachine"))
            {
                AppType = EzieApparaatType.Airco;
            }
            if (AppNaam.ToLower().Contains("aquarium"))
            {
                AppType = EzieApparaatType.Aquarium;
            }
            if (AppNaam.ToLower().Contains("computer"))
            {
                AppType = EzieApparaatType.Computer;
            }
            if (AppNaam.ToLower().Contains("elektrische radiator"))
            {
                AppType = EzieApparaatType.ElektrischeRadiatorOlieradiator;
            }
            if (AppNaam.ToLower().Contains("koelkast"))
            {
                AppType = EzieApparaatType.GrootKoelvriesapparaat;
            }
            if (AppNaam.ToLower().Contains("sauna"))
            {
                AppType = EzieApparaatType.Sauna;
            }
            if (AppNaam.ToLower().Contains("televisie"))
            {
                AppType = EzieApparaatType.Televisie;
            }
            if (AppNaam.ToLower().Contains("vaatwasser"))
            {
                AppType = EzieApparaatType.Vaatwasmachine;
            }
            if (AppNaam.ToLower().Contains("wasdroger"))
            {
                AppType = EzieApparaatType.Wasdroger;
            }
            if (AppNaam.ToLower().Contains("wasmachine"))
            {
                AppType = EzieApparaatType.Wasmachine;
            }
            if (AppNaam.ToLower().Contains("waterbed"))
            {
                AppType = EzieApparaatType.Waterbed;
            }
            if (AppNaam.ToLower().Contains("zonnebank"))
            {
                AppType = EzieApparaatType.Zonnebank;
            }
            if (AppNaam.ToLower().Contains("zwembad"))
            {
                AppType = EzieApparaatType.Zwembad;
            }
            return AppType;
        }


        /// <summary>
        /// Works only from mEzieInput, and each out value starts at 0. Water is built up in litres
        /// per day and converted once at the end. Electricity terms are added directly as yearly
        /// kWh, and cooking gas is added unchanged.
        /// </summary>
        private void BepaalSpecifiekVerbruikEzie(out double Water, out double Elektra, out double KookGas, out double KookElektra)
        {
            Water = 0;
            Elektra = 0;
            KookGas = 0;
            KookElektra = 0;
            foreach (EzieInvoerPersoon Persoon in mEzieInput.Gebruik.Personen)
            {
                // Each person's cold-water use is added as a daily amount, with no scaling.
                Water += Persoon.GebruikKoudWater;
            }
            foreach (EzieInvoerKookApparaat KookApparaat in mEzieInput.Gebruik.KookApparaten)
            {
                Water += KookApparaat.VerbruikKoudWater;
                // A cooking appliance without positive gas use is treated as electric. Uses per
                // week × hours × W ÷ 1000 × 52 weeks gives kWh per year; for example, 7 × 1 × 1500
                // / 1000 × 52 = 546.
                if (KookApparaat.VerbruikAardgas <= 0)
                {
                    double VerbruikElektriciteit = KookApparaat.GebruikKeerPerWeek * KookApparaat.GebruikUurPerKeer * KookApparaat.VerbruikElektriciteit / 1000 * 52;
                    KookElektra += VerbruikElektriciteit;
                }
                else
                {
                    KookGas += KookApparaat.VerbruikAardgas;
                }
            }
            // douche
            if (mEzieInput.Gebruik.GebruikDouche > 0)
            {
                // Default shower-head flow, used when TypeDouchekop is neither ZPM8 nor ZPM6.
                double Douchekop = 14.4; // l/min
                if (mEzieInput.Gebruik.TypeDouchekop == EzieDouchekopType.ZPM8)
                {
                    Douchekop = 8.0;// l/min
                }
                else if (mEzieInput.Gebruik.TypeDouchekop == EzieDouchekopType.ZPM6)
                {
                    Douchekop = 7.4;// l/min
                }
                // Multiplies GebruikDouche by 60 and divides by 7 to get litres per day. Example:
                // 14.4 × 1 × 60 / 7 ≈ 123.4.
                Water += Douchekop * mEzieInput.Gebruik.GebruikDouche * 60 / 7;
            }
            // bad
            if (mEzieInput.Gebruik.GebruikBad > 0)
            {
                // Example: 2 baths a week give 2 × 120 / 7 ≈ 34.3 litres per day.
                Water += mEzieInput.Gebruik.GebruikBad * 120 / 7; // 120 liter per bad
            }
            // toiletgebruik
            double ToiletFactor = 1.30;
            if (mEzieInput.Gebruik.TypeSpoelbegrenzer == EzieSpoelbegrenzerType.Dubbeleknop45)
            {
                ToiletFactor = 1.00;
            }
            else if (mEzieInput.Gebruik.TypeSpoelbegrenzer == EzieSpoelbegrenzerType.Dubbeleknop38)
            {
                ToiletFactor = 0.85;
            }
            // Persons × factor × 33.7 litres per day. Example: 2 persons with the default factor
            // give 87.62.
            Water += mEzieInput.Gebruik.Personen.Count * ToiletFactor * 33.7;
            // nat reinigen
            if (mEzieInput.Gebruik.AantalKeerNatReinigen > 0)
            {
                // With no persons in the list, this term adds 0.
                Water += mEzieInput.Gebruik.AantalKeerNatReinigen * mEzieInput.Gebruik.Personen.Count * 5.3; // 5.3 liter per beurt
            }
            // Handafwas
            if (mEzieInput.Gebruik.AantalKeerHandafwas > 0)
            {
                // The person count cancels, leaving AantalKeerHandafwas × 3.8 / 2.73, as in the
                // heat calculation.
                Water += mEzieInput.Gebruik.AantalKeerHandafwas / (2.73 * mEzieInput.Gebruik.Personen.Count * 3.1 / 3.8) * 3.1 * mEzieInput.Gebruik.Personen.Count;// (2.73*Personen*3.1)/3.8 hoeveelheid keer gewas met vaatwasser 

            }
            // Handwas
            if (mEzieInput.Gebruik.AantalKeerHandwas > 0)
            {
                // The person count cancels, leaving AantalKeerHandwas × 1.7 / 0.28 ≈ 6.07 litres
                // per unit.
                Water += mEzieInput.Gebruik.AantalKeerHandwas / (0.04 * mEzieInput.Gebruik.Personen.Count * 7 * 1.1 / 1.7) * 1.1 * mEzieInput.Gebruik.Personen.Count; // (0.04*Personen*7*1.1)/1.7 hoeveelheid keer gewas met wasmachine 
            }
            // Frequency and GebruikType together decide the scaling. Combinations not listed
            // below, such as a yearly appliance with LabelWaarde, add nothing.
            foreach (EzieInvoerApparaat Apparaat in mEzieInput.Gebruik.Apparaten)
            {
                if (Apparaat.GebruikFrequentie == EzieGebruikFrequentie.Dagelijks)
                {
                    // Dividing by 365 cancels the final × 365, so the yearly water figure passes
                    // through unchanged. Electricity is added as is.
                    Water += Apparaat.VerbruikKoudWater / 365; // per dag omdat per jaar omgerekend verderop wordt
                    Elektra += Apparaat.VerbruikElektriciteit;
                }
                else if (Apparaat.GebruikFrequentie == EzieGebruikFrequentie.Wekelijks)
                {
                    if (Apparaat.GebruikType == EzieGebruikType.SpecifiekeUitvoering)
                    {
                        // Weekly appliances add count × water per day without further division,
                        // and count × W ÷ 1000 × 365 as electricity.
                        Water += Apparaat.GebruikAantal * Apparaat.VerbruikKoudWater;
                        Elektra += Apparaat.GebruikAantal * Apparaat.VerbruikElektriciteit / 1000.0 * 365; // 1000 wat per kWh
                    }
                    else if (Apparaat.GebruikType == EzieGebruikType.LabelWaarde)
                    {
                        Water += Apparaat.GebruikAantal * Apparaat.VerbruikKoudWater;
                        Elektra += Apparaat.GebruikAantal * Apparaat.VerbruikElektriciteit / 1000.0 * 365; // 1000 wat per kWh
                    }
                }
                else if (Apparaat.GebruikFrequentie == EzieGebruikFrequentie.Jaarlijks)
                {
                    if (Apparaat.GebruikType == EzieGebruikType.SpecifiekeUitvoering)
                    {
                        // Only SpecifiekeUitvoering is handled for yearly appliances: water ÷ 7,
                        // electricity × 52.
                        Water += Apparaat.GebruikAantal * Apparaat.VerbruikKoudWater / 7.0;
                        Elektra += Apparaat.GebruikAantal * Apparaat.VerbruikElektriciteit / 1000.0 * 52; // 1000 wat per kWh
                    }
                }
                else if (Apparaat.GebruikFrequentie == EzieGebruikFrequentie.Continu)
                {
                    // Both GebruikType values use the same formulas for continuous appliances:
                    // water ÷ 365 so the final × 365 cancels it, and electricity times count as
                    // is.
                    if (Apparaat.GebruikType == EzieGebruikType.SpecifiekeUitvoering)
                    {
                        Water += Apparaat.GebruikAantal * Apparaat.VerbruikKoudWater / 365;
                        Elektra += Apparaat.GebruikAantal * Apparaat.VerbruikElektriciteit;
                    }
                    if (Apparaat.GebruikType == EzieGebruikType.LabelWaarde)
                    {
                        Water += Apparaat.GebruikAantal * Apparaat.VerbruikKoudWater / 365;
                        Elektra += Apparaat.GebruikAantal * Apparaat.VerbruikElektriciteit;
                    }
                }
            }
            if (mEzieInput.Installaties.Koeling.AantalAircos > 0)
            {
                int Aantal = mEzieInput.Installaties.Koeling.AantalAircos;
                double Vermogen = mEzieInput.Installaties.Koeling.GemiddeldVermogenAircos;
                double Gebruik = mEzieInput.Installaties.Koeling.GebruikAircos;
                double Factor = 9.5;
                // Count × average power × usage × 9.5 ÷ 1000. Example: 1 × 2000 × 10 × 9.5 / 1000
                // = 190.
                Elektra += Aantal * Vermogen * Gebruik * Factor / 1000; // 1000 wat per kWh
            }
            // Litres per day × 365 ÷ 1000 litres per cubic metre gives cubic metres per year.
            // Example: 300 l/day gives 109.5.
            Water = Water * 365 / 1000; // liter per jaar bepalen
        }
    }
}
