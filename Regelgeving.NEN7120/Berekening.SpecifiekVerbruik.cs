/*
 * Works out a calculation zone's yearly user-related consumption and reads several installation
 * properties from the building model (Gebouwmodel, mGebouwmodel) and from mEzieInput.
 * BepaalSpecifiekVerbruik adds up water as litres per day and electricity as kWh per year. Its
 * sources are fixed per-person allowances, every appliance in the zone, outdoor lamps, bath and
 * shower, toilets, washing by hand and machine, and the "overig" kitchen and rest use. Water
 * becomes m³ per year only at the very end. Along the way it adds validation items to Opmerkingen
 * and, when a report zone is passed, EBuddyVerbruiker lines. The remaining methods work out the
 * zone's internal heat capacity D_m, whether pipes and ducts are insulated, the distribution
 * option codes OptieRef/OptieCor, the circulation pump, and the generator, distribution and
 * emission ids of heating and cooling systems.
 */
using System;
using System.Linq;
using LorsaLin;
using DhGebouwModel;
using DhObject;
using Regelgeving.EzieData;
using Regelgeving.ISSO51;
using Regelgeving.NEN7120Data;
using Regelgeving.Rapportage;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        #region interface

        /// <summary>
        /// Water is kept in litres per day until the conversion near the end, while Elektra and
        /// KookElektra are kWh per year and KookGas is m³ per year. EBuddyZone may be null, in
        /// which case no report lines or totals are written. Opmerkingen gets one item per
        /// appliance plus two zone items, all with result Fout and category "specifiek".
        /// </summary>
        private void BepaalSpecifiekVerbruik(Guid RekenzoneId, EBuddyRekenzone EBuddyZone, out double Water, out double Elektra, out double KookGas, out double KookElektra, out RegelgevingValidatie Opmerkingen)
        {
            // Every out value starts at zero because all sections below only add to it with +=.
            Water = 0;
            Elektra = 0;
            KookGas = 0;
            KookElektra = 0;
            Opmerkingen = new RegelgevingValidatie();

            // AantalPersonen scales the drinking water, food, cold water, toilet and nat reinigen
            // terms, so a zone with zero persons gets none of them; the hand washing terms are
            // guarded separately further down.
            double AantalPersonen = BepaalAantalPersonen(RekenzoneId);

            //Water.
            double DrinkwaterKoud = AantalPersonen * 5;
            double DrinkwaterDrink = AantalPersonen * 1.8;
            double Voedsel = AantalPersonen * 1.4;
            // Together the three allowances give 8.2 l per person per day; for 2.5 persons that is
            // 20.5 l/day, which the final conversion turns into about 7.48 m³/year.
            Water += DrinkwaterKoud;
            Water += DrinkwaterDrink;
            Water += Voedsel;

            // The report lines convert each allowance on their own (l/day × 365 / 1000 = m³/year)
            // and do not read the running Water total. For example, 1.8 l × 3 persons = 5.4 l/day
            // gives "2.0 m³/jaar" with one decimal.
            if (EBuddyZone != null)
            {
                EBuddyVerbruiker Verbruiker = new EBuddyVerbruiker();
                Verbruiker.Omschrijving = "drinkwater";
                Verbruiker.Gebruik1 = string.Format("{0:f2} l/dag/persoon", 1.8);
                Verbruiker.Gebruik2 = string.Format("{0:f2} personen", AantalPersonen);
                Verbruiker.Verbruik = string.Format("{0:f1} m³/jaar", DrinkwaterDrink * 365 / 1000);
                EBuddyZone.WaterVerbruikers.Add(Verbruiker);

                Verbruiker = new EBuddyVerbruiker();
                Verbruiker.Omschrijving = "voedselbereiding";
                Verbruiker.Gebruik1 = string.Format("{0:f2} l/dag/persoon", 1.4);
                Verbruiker.Gebruik2 = string.Format("{0:f2} personen", AantalPersonen);
                Verbruiker.Verbruik = string.Format("{0:f1} m³/jaar", Voedsel * 365 / 1000);
                EBuddyZone.WaterVerbruikers.Add(Verbruiker);

                Verbruiker = new EBuddyVerbruiker();
                Verbruiker.Omschrijving = "overig koud water";
                Verbruiker.Gebruik1 = string.Format("{0:f2} l/dag/persoon", 5d);
                Verbruiker.Gebruik2 = string.Format("{0:f2} personen", AantalPersonen);
                Verbruiker.Verbruik = string.Format("{0:f1} m³/jaar", DrinkwaterKoud * 365 / 1000);
                EBuddyZone.WaterVerbruikers.Add(Verbruiker);
            }

            // Kooktoestellen
            DhBasisGuidLijst AlleApparaten = GeefAlleApparaten(RekenzoneId);
            // Each appliance takes exactly one of two branches: cooking appliances feed
            // KookElektra/KookGas only, and all others feed Water/Elektra.
            for (int i = 0; i < AlleApparaten.Count; i++)
            {
                if (RegelgevingDataExtractor.IsKookApparaat(Gebouwmodel, AlleApparaten[i]))
                {
                    double Uren = 0;
                    double Frequentie = 0;
                    double Vermogen = 0;
                    // Usage hours per day, uses per week and power in watts are read into locals
                    // that start at zero for every appliance.
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, AlleApparaten[i], "dagelijks gebruik", out Uren);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, AlleApparaten[i], "wekelijks gebruik", out Frequentie);
                    RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, AlleApparaten[i], "vermogen", out Vermogen);

                    // Electric cooking types that have no positive power get a default wattage
                    // (1500 W electric hob, 1200 W induction, 1800 W electric oven). Gas types are
                    // forced to 0 W so they end up in the gas branch. A cooking appliance that
                    // matches none of these types keeps the power it read.
                    if (RegelgevingDataExtractor.IsElektrischeKookplaat(Gebouwmodel, AlleApparaten[i]))
                    {
                        if (Vermogen <= 0)
                        {
                            Vermogen = 1500;
                        }
                    }
                    else if (RegelgevingDataExtractor.IsInductieKookplaat(Gebouwmodel, AlleApparaten[i]))
                    {
                        if (Vermogen <= 0)
                        {
                            Vermogen = 1200;
                        }
                    }
                    else if (RegelgevingDataExtractor.IsElektrischeOven(Gebouwmodel, AlleApparaten[i]))
                    {
                        if (Vermogen <= 0)
                        {
                            Vermogen = 1800;
                        }
                    }
                    else if (RegelgevingDataExtractor.IsGasoven(Gebouwmodel, AlleApparaten[i]))
                    {
                        Vermogen = 0;
                    }
                    else if (RegelgevingDataExtractor.IsGasKookplaat(Gebouwmodel, AlleApparaten[i]))
                    {
                        Vermogen = 0;
                    }

                    double KookelektraJaar = 0;
                    double KookGasJaar = 0;
                    // The sign of Vermogen alone picks the energy carrier, so an unrecognised
                    // cooking appliance with no power counts as gas. For example, a 1500 W hob
                    // used 1 h/day and 5 times/week gives 5 × 1 × 1500 / 1000 × 52 = 390 kWh/year.
                    if (Vermogen > 0)
                    {
                        KookelektraJaar = Frequentie * Uren * Vermogen / 1000 * 52;
                        KookElektra += KookelektraJaar;
                    }
                    else
                    {
                        // Gas use depends only on the weekly frequency, with no hours or power: 7
                        // times/week gives 7 × 52 / 6 ≈ 60.67 m³/year.
                        KookGasJaar = Frequentie * 52 / 6;
                        KookGas += KookGasJaar;
                    }
                    // The item records the power used and both yearly results; one of the two
                    // results is always 0.
                    Opmerkingen.Items.Add(new RegelgevingValidatieItem(
                          ValidatieResultaatEnum.Fout,
                          "Kookapparaat",
                          Vermogen.ToString(2),
                          "specifiek",
                          AlleApparaten[i],
                          KookelektraJaar.ToString(2),
                          KookGasJaar.ToString(2)));

                    // Gas and electric cooking lines both go into ElektraVerbruikers. Only the
                    // unit in Verbruik (kWh or m³) tells them apart, and the Vermogen text is
                    // filled only for electric appliances.
                    if (EBuddyZone != null)
                    {
                        EBuddyVerbruiker Verbruiker = new EBuddyVerbruiker();
                        Verbruiker.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, AlleApparaten[i]);
                        Verbruiker.Omschrijving = Verbruiker.Naam;
                        Verbruiker.Gebruik1 = string.Format("{0:f2} uur/dag", Uren);
                        Verbruiker.Gebruik2 = string.Format("{0:f2} keer/week", Frequentie);
                        if (Vermogen > 0)
                        {
                            Verbruiker.Vermogen = string.Format("{0:f0} W", Vermogen);
                            Verbruiker.Verbruik = string.Format("{0:f0} kWh/jaar", KookelektraJaar);
                        }
                        else
                        {
                            Verbruiker.Verbruik = string.Format("{0:f0} m³/jaar", KookGasJaar);
                        }
                        EBuddyZone.ElektraVerbruikers.Add(Verbruiker);
                    }
                }
                else
                {
                    // All locals are declared inside the loop, so no values carry over from the
                    // previous appliance.
                    string Gebruik = string.Empty;
                    string GebruikStr = string.Empty;
                    double Uren = 0;
                    double Frequentie = 0;
                    double VermogenApparaat = 0;
                    double GemiddeldLitersVerbruik = 0;
                    double ApparaatElektra = 0;
                    double ApparaatWater = 0;
                    EzieApparaatType ApparaatType = BepaalApparaatType(AlleApparaten[i]);
                    EzieApparaatVerbruikType VerbruikType = BepaalVerbruikType(AlleApparaten[i]);
                    // The TabelVerbruik lookup by type and usage type is used whenever the usage
                    // type is known. Douche, Wastafel, KeukenAfwasmachine and AfwasTafel always
                    // use it, even when the usage type is Onbekend. In every other case the
                    // "uitvoering" text is the key, and if that property is absent both table
                    // values stay 0.
                    if (VerbruikType != EzieApparaatVerbruikType.Onbekend ||
                        ApparaatType == EzieApparaatType.Douche || ApparaatType == EzieApparaatType.Wastafel || ApparaatType == EzieApparaatType.KeukenAfwasmachine || ApparaatType == EzieApparaatType.AfwasTafel)
                    {
                        VermogenApparaat = TabelVerbruik.ApparaatVerbruik(ApparaatType, VerbruikType);
                        GemiddeldLitersVerbruik = TabelVerbruik.ApparaatWater(ApparaatType, VerbruikType);
                    }
                    else
                    {
                        string Uitvoering;
                        if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, AlleApparaten[i], "uitvoering", out Uitvoering))
                        {
                            VermogenApparaat = TabelVerbruik.ApparaatVerbruik(ApparaatType, Uitvoering);
                            GemiddeldLitersVerbruik = TabelVerbruik.ApparaatWater(ApparaatType, Uitvoering);
                        }
                    }

                    // For these fixture types the table values are added without any scaling by
                    // hours or frequency, so they go straight into the litres-per-day and
                    // kWh-per-year totals. Bad is handled here too, but it gets table values only
                    // through a known usage type or its "uitvoering".
                    if (ApparaatType == EzieApparaatType.Bad || ApparaatType == EzieApparaatType.Douche || ApparaatType == EzieApparaatType.Wastafel || ApparaatType == EzieApparaatType.KeukenAfwasmachine || ApparaatType == EzieApparaatType.AfwasTafel)
                    {
                        ApparaatWater += GemiddeldLitersVerbruik;
                        ApparaatElektra += VermogenApparaat;
                    }
                    else if (RegelgevingDataExtractor.IsContinuApparaat(Gebouwmodel, AlleApparaten[i]))
                    {
                        Gebruik = "continu";
                        ApparaatWater += GemiddeldLitersVerbruik;
                        ApparaatElektra += VermogenApparaat;
                    }
                    else if (RegelgevingDataExtractor.IsAirco(Gebouwmodel, AlleApparaten[i]))
                    {
                        RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, AlleApparaten[i], "vermogen", out VermogenApparaat);
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, AlleApparaten[i], "dagelijks gebruik", out Uren);
                        ApparaatElektra += VermogenApparaat * Uren * 9.5 / 1000;

                        Gebruik = string.Format("{0:f2} uur/dag", Uren);
                        GebruikStr = string.Format("9,5 dag/jaar");
                    }
                    else if (RegelgevingDataExtractor.IsDagelijksApparaat(Gebouwmodel, AlleApparaten[i]))
                    {
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, AlleApparaten[i], "dagelijks gebruik", out Uren);
                        ApparaatWater += Uren * GemiddeldLitersVerbruik;
                        ApparaatElektra += Uren * VermogenApparaat / 1000 * 365;

                        Gebruik = string.Format("{0:f2} uur/dag", Uren);
                    }
                    else if (RegelgevingDataExtractor.IsWekelijksApparaat(Gebouwmodel, AlleApparaten[i]))
                    {
                        double EnergieBewustFactor = 1.0;
                        if (RegelgevingDataExtractor.IsWasApparaat(Gebouwmodel, AlleApparaten[i]))
                        {
                            bool EnergieBewust = false;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, AlleApparaten[i], "energiebewust", out EnergieBewust);
                            if (EnergieBewust)
                            {
                                EnergieBewustFactor = 0.75;
                                if (RegelgevingDataExtractor.IsWasdroger(Gebouwmodel, AlleApparaten[i]))
                                {
                                    EnergieBewustFactor = 0.65;
                                }
                            }
                        }

                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, AlleApparaten[i], "wekelijks gebruik", out Frequentie);
                        ApparaatWater += Frequentie * GemiddeldLitersVerbruik / 7;
                        ApparaatElektra += Frequentie * VermogenApparaat * EnergieBewustFactor / 1000 * 52;

                        Gebruik = string.Format("{0:f2} keer/week", Frequentie);
                    }
                    else if (RegelgevingDataExtractor.IsJaarlijksApparaat(Gebouwmodel, AlleApparaten[i]))
                    {
                        RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, AlleApparaten[i], "vermogen", out VermogenApparaat);
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, AlleApparaten[i], "jaarlijks gebruik", out Uren);
                        ApparaatWater += Uren * GemiddeldLitersVerbruik / 365;
                        ApparaatElektra += Uren * VermogenApparaat / 1000;

                        Gebruik = string.Format("{0:f2} uur/jaar", Uren);
                    }

                    // An appliance that matches none of the categories above adds nothing here,
                    // although its table power still appears in the item and in the report.
                    Water += ApparaatWater;
                    Elektra += ApparaatElektra;

                    Opmerkingen.Items.Add(new RegelgevingValidatieItem(
                      ValidatieResultaatEnum.Fout,
                      ApparaatType.ToString(),
                      VermogenApparaat.ToString(2),
                      "specifiek",
                      AlleApparaten[i],
                      ApparaatElektra.ToString(2),
                      ApparaatWater.ToString(2)));

                    // The report line shows only power and electricity; any water the appliance
                    // uses appears only in the Water total and in the Opmerkingen item.
                    if (EBuddyZone != null)
                    {
                        EBuddyVerbruiker Verbruiker = new EBuddyVerbruiker();
                        Verbruiker.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, AlleApparaten[i]);
                        Verbruiker.Omschrijving = Verbruiker.Naam;
                        Verbruiker.Gebruik1 = Gebruik;
                        Verbruiker.Gebruik2 = GebruikStr;
                        Verbruiker.Vermogen = string.Format("{0:f0} W", VermogenApparaat);
                        Verbruiker.Verbruik = string.Format("{0:f1} kWh/jaar", ApparaatElektra);
                        EBuddyZone.ElektraVerbruikers.Add(Verbruiker);
                    }
                }
            }

            // Outdoor lamps add hours per day × W / 1000 × 365 kWh/year to Elektra; for example,
            // 40 W for 10 h/day gives 146 kWh/year. They add no Opmerkingen item.
            foreach (Guid GuidItem in GeefLampenBuitenruimtes(RekenzoneId))
            {
                double Uren = 0;
                double Vermogen = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, GuidItem, "dagelijks gebruik", out Uren);
                RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, GuidItem, "vermogen", out Vermogen);
                double Verbruik = Uren * Vermogen / 1000 * 365;
                Elektra += Verbruik;

                if (EBuddyZone != null)
                {
                    EBuddyVerbruiker Verbruiker = new EBuddyVerbruiker();
                    Verbruiker.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, GuidItem);
                    Verbruiker.Omschrijving = string.Format("{0} (buiten)", Verbruiker.Naam);
                    Verbruiker.Gebruik1 = string.Format("{0:f2} uur/dg", Uren);
                    Verbruiker.Vermogen = string.Format("{0:f0} W", Vermogen);
                    Verbruiker.Verbruik = string.Format("{0:f1} kWh/jaar", Verbruik);
                    EBuddyZone.ElektraVerbruikers.Add(Verbruiker);
                }
            }

            double GebruikBadFrequentie = 0;
            double GebruikDoucheDuur = 0;
            double GebruikBadGemiddeldVerbruik = 0;
            double GebruikDoucheDebiet = 0;
            // Bath and shower are counted only when BepaalGebruikBadEnDouche returns true. Both
            // are converted from weekly to daily litres: a bath is uses/week × litres/use / 7, and
            // a shower is minutes/week × l/min / 7. For example, 70 min × 8 l/min / 7 = 80 l/day.
            if (BepaalGebruikBadEnDouche(RekenzoneId, out GebruikBadFrequentie, out GebruikDoucheDuur, out GebruikBadGemiddeldVerbruik, out GebruikDoucheDebiet))
            {
                double Gebruik = GebruikBadFrequentie * GebruikBadGemiddeldVerbruik / 7;
                double GebruikDouche = GebruikDoucheDuur * GebruikDoucheDebiet / 7;
                Water += Gebruik;
                Water += GebruikDouche;

                if (EBuddyZone != null)
                {
                    EBuddyVerbruiker Verbruiker = new EBuddyVerbruiker();
                    Verbruiker.Naam = "gebruik bad";
                    Verbruiker.Omschrijving = "gebruik bad";
                    Verbruiker.Gebruik1 = string.Format("{0:f2} l/keer", GebruikBadGemiddeldVerbruik);
                    Verbruiker.Gebruik2 = string.Format("{0:f2} keer/week", GebruikBadFrequentie);
                    // The Vermogen field of these report lines holds the daily litres, not a
                    // power.
                    Verbruiker.Vermogen = string.Format("{0:f2} l/dag", Gebruik);
                    Verbruiker.Verbruik = string.Format("{0:f1} m³/jaar", Gebruik * 365 / 1000);
                    EBuddyZone.WaterVerbruikers.Add(Verbruiker);

                    Verbruiker = new EBuddyVerbruiker();
                    Verbruiker.Naam = "gebruik douche";
                    Verbruiker.Omschrijving = "gebruik douche";
                    Verbruiker.Gebruik1 = string.Format("{0:f2} l/min", GebruikDoucheDebiet);
                    Verbruiker.Gebruik2 = string.Format("{0:f2} min/week", GebruikDoucheDuur);
                    Verbruiker.Vermogen = string.Format("{0:f2} l/dag", GebruikDouche);
                    Verbruiker.Verbruik = string.Format("{0:f1} m³/jaar", GebruikDouche * 365 / 1000);
                    EBuddyZone.WaterVerbruikers.Add(Verbruiker);
                }
            }

            // The share of flush limiters sets the toilet multiplier: above 0.8 it is 0.85, above
            // 0.3 it is 1, and otherwise 1.3. Exactly 0.8 gives 1 and exactly 0.3 gives 1.3. With
            // 2 persons and a share of 0.5, toilets use 2 × 1 × 33.7 = 67.4 l/day.
            double AandeelSpoelbegrenzers = BepaalAandeelSpoelbegrenzers();
            double WCteller = 1.3;
            if (AandeelSpoelbegrenzers > 0.8)
            {
                WCteller = 0.85;
            }
            else if (AandeelSpoelbegrenzers > 0.3)
            {
                WCteller = 1;
            }
            double WC = AantalPersonen * WCteller * 33.7;
            Water += WC;

            if (EBuddyZone != null)
            {
                EBuddyVerbruiker Verbruiker = new EBuddyVerbruiker();
                Verbruiker.Naam = "toilet";
                Verbruiker.Omschrijving = "toilet";
                Verbruiker.Gebruik1 = string.Format("{0:f2} l/dag/persoon", WCteller * 33.7);
                Verbruiker.Gebruik2 = string.Format("{0:f2} personen", AantalPersonen);
                Verbruiker.Verbruik = string.Format("{0:f1} m³/jaar", WC * 365 / 1000);
                EBuddyZone.WaterVerbruikers.Add(Verbruiker);
            }

            double VaatwasserFrequentie = 0;
            double HandafwasFrequentie = 0;
            double HandwasFrequentie = 0;
            DhBasisGuidLijst Gebruiksfuncties = GeefRekenzoneGebruiksfuncties(RekenzoneId);
            // Only woonfunctie usage functions supply the three frequencies. Every matching
            // function overwrites all three, so the last one in the list decides them, and without
            // any woonfunctie they stay 0.
            for (int i = 0; i < Gebruiksfuncties.Count; i++)
            {
                if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, Gebruiksfuncties[i]))
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Gebruiksfuncties[i], "handafwas", out HandafwasFrequentie);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Gebruiksfuncties[i], "handwas", out HandwasFrequentie);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Gebruiksfuncties[i], "wekelijks nat reinigen", out VaatwasserFrequentie);
                }
            }

            // Machine cleaning uses 5.3 l per use per person; for example, 3 uses × 2 persons
            // gives 31.8 l/day.
            double NatReinigenWater = VaatwasserFrequentie * AantalPersonen * 5.3;
            double Handafwas = 0.0;
            double Handwas = 0.0;
            // This guard prevents a division by zero. The person count cancels out of both
            // formulas: Handafwas comes to frequency × 3.8 / 2.73 ≈ 1.392 × frequency, and Handwas
            // comes to frequency × 1.7 / 0.28 ≈ 6.071 × frequency.
            if (AantalPersonen > 0.0)
            {
                Handafwas = HandafwasFrequentie / (2.73 * AantalPersonen * 3.1 / 3.8) * 3.1 * AantalPersonen;
                Handwas = HandwasFrequentie / (0.04 * AantalPersonen * 7 * 1.1 / 1.7) * 1.1 * AantalPersonen;
            }
            Water += NatReinigenWater;
            Water += Handafwas;
            Water += Handwas;
            if (EBuddyZone != null)
            {
                EBuddyVerbruiker Verbruiker = new EBuddyVerbruiker();
                Verbruiker.Naam = "nat reinigen";
                Verbruiker.Omschrijving = "nat reinigen";
                Verbruiker.Gebruik1 = string.Format("{0:f2} l/keer/persoon", 5.3);
                Verbruiker.Gebruik2 = string.Format("{0:f2} keer/week", VaatwasserFrequentie);
                Verbruiker.Verbruik = string.Format("{0:f1} m³/jaar", NatReinigenWater * 365 / 1000);
                EBuddyZone.WaterVerbruikers.Add(Verbruiker);

                Verbruiker = new EBuddyVerbruiker();
                Verbruiker.Naam = "handafwas";
                Verbruiker.Omschrijving = "handafwas";
                Verbruiker.Gebruik1 = string.Format("{0:f2} l/keer/persoon", 3.1);
                Verbruiker.Gebruik2 = string.Format("{0:f2} keer/week", HandafwasFrequentie);
                Verbruiker.Verbruik = string.Format("{0:f1} m³/jaar", Handafwas * 365 / 1000);
                EBuddyZone.WaterVerbruikers.Add(Verbruiker);

                Verbruiker = new EBuddyVerbruiker();
                Verbruiker.Naam = "handwas";
                Verbruiker.Omschrijving = "handwas";
                Verbruiker.Gebruik1 = string.Format("{0:f2} l/keer/persoon", 1.1);
                Verbruiker.Gebruik2 = string.Format("{0:f2} keer/week", HandwasFrequentie);
                Verbruiker.Verbruik = string.Format("{0:f1} m³/jaar", Handwas * 365 / 1000);
                EBuddyZone.WaterVerbruikers.Add(Verbruiker);
            }

            // Overige elektriciteit
            double OverigColdkitchen = 0;
            double OverigRest = 0;
            // Both "overig" amounts are added directly to Elektra as kWh per year, which matches
            // how the report lines label them.
            BepaalOverigGebruik(RekenzoneId, out OverigColdkitchen, out OverigRest);
            Elektra += (OverigColdkitchen + OverigRest);

            // These two items are keyed by the zone id rather than an appliance id and have no
            // water value.
            Opmerkingen.Items.Add(new RegelgevingValidatieItem(
                          ValidatieResultaatEnum.Fout,
                          "Overig keuken",
                          " ",
                          "specifiek",
                          RekenzoneId,
                          OverigColdkitchen.ToString(2),
                          " "));
            Opmerkingen.Items.Add(new RegelgevingValidatieItem(
                          ValidatieResultaatEnum.Fout,
                          "Overig",
                          " ",
                          "specifiek",
                          RekenzoneId,
                          OverigRest.ToString(2),
                          " "));

            if (EBuddyZone != null)
            {
                EBuddyVerbruiker Verbruiker = new EBuddyVerbruiker();
                Verbruiker.Naam = "overig keuken";
                Verbruiker.Omschrijving = "overig keuken";
                Verbruiker.Verbruik = string.Format("{0:f0} kWh/jaar", OverigColdkitchen);
                EBuddyZone.ElektraVerbruikers.Add(Verbruiker);

                Verbruiker = new EBuddyVerbruiker();
                Verbruiker.Naam = "overig";
                Verbruiker.Omschrijving = "overig";
                Verbruiker.Verbruik = string.Format("{0:f0} kWh/jaar", OverigRest);
                EBuddyZone.ElektraVerbruikers.Add(Verbruiker);
            }

            // This is the single conversion from litres per day to m³ per year, so every amount
            // added to Water must come before it and be in l/day.
            Water = Water * 365 / 1000;

            // The report zone receives the final totals, with water already in m³/year.
            if (EBuddyZone != null)
            {
                EBuddyZone.VerbruikWater = Water;
                EBuddyZone.VerbruikElektra = Elektra;
                EBuddyZone.VerbruikGasKook = KookGas;
                EBuddyZone.VerbruikElektraKook = KookElektra;
            }
        }

        /// <summary>
        /// D_m is reset first, so on a false return it stays 0. Residential zones read "bouwtype W"
        /// and fall back to "bouwtype", while non-residential zones read only "bouwtype U". For
        /// non-residential zones whose text cannot be parsed, the method still returns true but
        /// leaves D_m at 0 and the mass and ceiling fields untouched.
        /// </summary>
        private bool BepaalInterneWarmtecapaciteit(Guid RekenzoneId, ref EPGRekenzone Rekenzone)
        {
            Rekenzone.D_m = 0;
            string Waarde = string.Empty;
            string BouwtypeEigenschap = "bouwtype W";
            if (!Rekenzone.IsWoningbouw)
            {
                BouwtypeEigenschap = "bouwtype U";
            }
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RekenzoneId, BouwtypeEigenschap, out Waarde))
            {
                if (Rekenzone.IsWoningbouw)
                {
                    BouwtypeEigenschap = "bouwtype";
                    if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RekenzoneId, BouwtypeEigenschap, out Waarde))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            if (Rekenzone.IsWoningbouw)
            {
                // For residential zones the text is mapped to a construction type, and D_m comes
                // from Tabel12_1 for that type.
                Rekenzone.Bouwtype = VanStringNaarBouwtype(Waarde);
                Rekenzone.D_m = Tabel12_1.D_m(Rekenzone.Bouwtype);
            }
            else
            {
                double MassaVloer = 0;
                bool GeslotenPlafond = true;
                bool BetonkernActivering = false;
                if (VanStringNaarBouwtypeEigenschappen(Waarde, out MassaVloer, out GeslotenPlafond, out BetonkernActivering))
                {
                    // Concrete core activation takes precedence, so the floor mass and closed
                    // ceiling values do not affect D_m in that case, although they are still
                    // stored on the zone.
                    if (BetonkernActivering)
                    {
                        Rekenzone.D_m = Tabel12_2.D_m_betonkernactivering();
                    }
                    else
                    {
                        Rekenzone.D_m = Tabel12_2.D_m(MassaVloer, GeslotenPlafond);
                    }
                    Rekenzone.BetonkernActivering = BetonkernActivering;
                    Rekenzone.MassaVloer = MassaVloer;
                    Rekenzone.GeslotenPlafond = GeslotenPlafond;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only when both pipes and ducts count as insulated. A non-empty soort gives
        /// true only for "geïsoleerde leidingen en kanalen" (any case) and otherwise false,
        /// whatever Ongeisoleerder holds. With an empty soort, ducts count as insulated only for
        /// the exact text "geïsoleerde luchtkanalen", so that text is the only way to get true on
        /// this path. When both are empty the result is false.
        /// </summary>
        private bool HeeftGeisoleerdeLeidingen(Guid DistributieId)
        {
            string soort = "";
            string sub1Def = "";
            string sub2Def = "";
            string Uitvoering = "";
            string Ongeisoleerder = "";
            mGebouwmodel.GeefOnderdeelDeelObjecten(DistributieId, out sub1Def, out sub2Def, out soort, out Uitvoering, out Ongeisoleerder);
            bool GeisoleerdeLederingen = false;
            bool GeisoleerdeLuchtkanalen = false;

            if (soort != "")
            {
                if (soort.ToLower() == "geïsoleerde leidingen en kanalen")
                {
                    GeisoleerdeLederingen = true;
                    GeisoleerdeLuchtkanalen = true;
                }
            }
            else if (Ongeisoleerder != "")
            {
                GeisoleerdeLederingen = !Ongeisoleerder.ToLower().Contains("ongeïsoleerde leidingen");
                GeisoleerdeLuchtkanalen = (Ongeisoleerder.ToLower() == "geïsoleerde luchtkanalen");
            }

            return GeisoleerdeLederingen && GeisoleerdeLuchtkanalen;
        }

        /// <summary>
        /// Returns the bool value of the "regeling warmteafgifte" property of the emission part.
        /// </summary>
        private bool HeeftIndividueleRegeling(Guid AfgifteId)
        {
            bool IndividueleRegeling = false;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, AfgifteId, "regeling warmteafgifte", out IndividueleRegeling);
            return IndividueleRegeling;
        }

        /// <summary>
        /// A value of -1 means no option was determined, for example when soort matches no case. A
        /// first pass sets OptieRef (and OptieCor for pipe systems and "lokaal") from soort. A
        /// second pass on the insulation text can then override OptieCor. For example, soort
        /// "lokaal" with "leidingen in verwarmde ruimte" ends with OptieRef 0 and OptieCor 2.
        /// </summary>
        private void BepaalOptiesDistributieVerwarming(Guid DistributieId, out int OptieRef, out int OptieCor, out string Naam, out string Uitvoering)
        {
            OptieRef = -1;
            OptieCor = -1;
            string soort = "";
            string sub1Def = "";
            string sub2Def = "";
            string ondeisoleerd = "";
            string sub4Def = "";
            mGebouwmodel.GeefOnderdeelDeelObjecten(DistributieId, out sub1Def, out sub2Def, out soort, out sub4Def, out ondeisoleerd);
           
            // leidingen
            if (soort.ToLower().Contains("pijpssysteem"))
            {
                // The exact matches must come before the "Contains" check below: "geïsoleerde
                // leiding geheel in verwarmde ruimte" also contains "geheel in verwarmde ruimte"
                // and would otherwise get OptieCor 1 instead of 2.
                if (ondeisoleerd.ToLower() == "geïsoleerde leiding geheel in geconditioneerde ruimte" ||
                    ondeisoleerd.ToLower() == "geïsoleerde leiding geheel in verwarmde ruimte")
                {
                    OptieRef = 1;
                    OptieCor = 2;
                }
                else if (ondeisoleerd.ToLower() == "geïsoleerde leiding gedeeltelijk in ongeconditioneerde ruimte" ||
                    ondeisoleerd.ToLower() == "geïsoleerde leiding gedeeltelijk in onverwarmde ruimte")
                {
                    OptieRef = 1;
                    OptieCor = 0;
                }
                else if (ondeisoleerd.ToLower().Contains("geheel in geconditioneerde ruimte") || ondeisoleerd.ToLower().Contains("geheel in verwarmde ruimte"))
                {
                    OptieRef = 1;
                    OptieCor = 1;
                }
                else
                {
                    OptieRef = 2;
                    OptieCor = 1;
                }
            }
            else if (soort.ToLower() == "lokaal")
            {
                OptieRef = 0;
                OptieCor = 0;
            }
            else if (soort.ToLower() == "leidingen langs gevels")
            {
                OptieRef = 0;
            }
            else if (soort.ToLower() == "ongeïsoleerde verdeler/verzamelaar")
            {
                OptieRef = 2;
            }
            else if (soort.ToLower() == "verdeler/verzamelaar")
            {
                OptieRef = 1;
            }
            else if (soort.ToLower() == "centrale inblaas")
            {
                OptieRef = 0;
            }
            else if (soort.ToLower() == "gevel inblaas")
            {
                if (ondeisoleerd.ToLower() == "geïsoleerde luchtkanalen")
                {
                    OptieRef = 1;
                }
                else
                {
                    OptieRef = 2;
                }
            }

            // circulatieleidingen
            if (ondeisoleerd.ToLower() == "leidingen in geconditioneerde ruimte" || ondeisoleerd.ToLower() == "leidingen in verwarmde ruimte")
            {
                OptieCor = 2;
            }
            else if (ondeisoleerd.ToLower().Contains("ongeïsoleerde leidingen"))
            {
                OptieCor = 1;
            }
            else if (ondeisoleerd.ToLower().Contains("geïsoleerde leidingen") ||
                ondeisoleerd.ToLower().Contains("luchtkanalen"))
            {
                OptieCor = 0;
            }

            Naam = soort;
            Uitvoering = ondeisoleerd;
        }

        /// <summary>
        /// Unlike the model-based variant, the option values here come only from mEzieInput flags,
        /// checked in priority order. OptieRef is always 0 to 2 and OptieCor always 0 or 1, never
        /// -1. The model is read only to return Naam and Uitvoering.
        /// </summary>
        private void BepaalOptiesDistributieVerwarmingEzie(Guid DistributieId, out int OptieRef, out int OptieCor, out string Naam, out string Uitvoering)
        {
            OptieRef = -1;
            OptieCor = -1;
            string soort = "";
            string sub1Def = "";
            string sub2Def = "";
            string ondeisoleerd = "";
            string sub4Def = "";
            mGebouwmodel.GeefOnderdeelDeelObjecten(DistributieId, out sub1Def, out sub2Def, out soort, out sub4Def, out ondeisoleerd);

            // leidingen
            if (mEzieInput.Installaties.Verwarming.OngeisoleerdeVerdelerVerzamelaar)
            {
                OptieRef = 2;
            }
            else if (mEzieInput.Installaties.Verwarming.InblGevelGeisoleerdeKanalen)
            {
                OptieRef = 1;
            }
            else if (mEzieInput.Installaties.Verwarming.InblGevelOngeisoleerdeKanalen)
            {
                OptieRef = 2;
            }
            else
            {
                OptieRef = 0;
            }

            // circulatieleidingen
            if (mEzieInput.Installaties.Verwarming.OngeisoleerdeLeidingenKruipruimte || mEzieInput.Installaties.Verwarming.OngeisoleerdeLeidingenBinnenOnverwRuimte)
            {
                OptieCor = 1;
            }
            else
            {
                OptieCor = 0;
            }

            Naam = soort;
            Uitvoering = ondeisoleerd;
        }

        /// <summary>
        /// Takes the first part found through the circulation pump relation, or Guid.Empty when
        /// there is none.
        /// </summary>
        private Guid BepaalCirculatiePompTapwater(Guid DistributieId)
        {
            Guid PompId = Guid.Empty;
            DhBasisGuidLijst Sub = Gebouwmodel.GeefOnderdeelSubOnderdelen(DistributieId, cRelatieCirculatiepomp);
            if (Sub.Count > 0)
            {
                PompId = Sub[0];
            }
            return PompId;
        }

        /// <summary>
        /// For a hybrid system, both generators come from the heating-specific lookup. For an
        /// alternative hybrid system, only the non-preferent one does. For any other system, a
        /// booster heat pump found as non-preferent generator is dropped. Returns true only when
        /// the preferent generator, distribution and emission are all found; the non-preferent id
        /// may be empty.
        /// </summary>
        private bool BepaalSysteemIdsVerwarming(Guid SysteemId, out Guid PreferentId, out Guid NietPreferentId, out Guid DistributieId, out Guid AfgifteId)
        {
            if (IsHybrideSysteem(SysteemId))
            {
                PreferentId = GeefOpwekkerVerwarming(SysteemId, true);
                NietPreferentId = GeefOpwekkerVerwarming(SysteemId, false);
            }
            else if (IsAlternatiefHybrideSysteem(SysteemId))
            {
                PreferentId = GeefOpwekker(SysteemId, true);
                NietPreferentId = GeefOpwekkerVerwarming(SysteemId, false);
            }
            else
            {
                PreferentId = GeefOpwekker(SysteemId, true);
                NietPreferentId = GeefOpwekker(SysteemId, false);
                if (NietPreferentId != Guid.Empty && RegelgevingDataExtractor.IsBoosterwarmtepomp(Gebouwmodel, NietPreferentId))
                {
                    NietPreferentId = Guid.Empty;
                }
            }

            // A heating climate system uses the generic relations, while a combined climate system
            // needs the heating-specific distribution and emission relations.
            if (RegelgevingDataExtractor.IsKlimaatsysteemVerwarming(Gebouwmodel, SysteemId))
            {
                DistributieId = GeefSysteemOnderdeel(SysteemId, cRelatieDistributie);
                AfgifteId = GeefSysteemOnderdeel(SysteemId, cRelatieAfgifte);
            }
            else if (RegelgevingDataExtractor.IsKlimaatsysteem(Gebouwmodel, SysteemId))
            {
                DistributieId = GeefSysteemOnderdeel(SysteemId, cRelatieDistributieVerwarming);
                AfgifteId = GeefSysteemOnderdeel(SysteemId, cRelatieAfgifteVerwarming);
            }
            else
            {
                DistributieId = GeefSysteemOnderdeel(SysteemId, cRelatieDistributie);
                AfgifteId = GeefSysteemOnderdeel(SysteemId, cRelatieAfgifte);
            }

            return (PreferentId != Guid.Empty && DistributieId != Guid.Empty && AfgifteId != Guid.Empty);
        }

        /// <summary>
        /// For a hybrid system there is never a non-preferent cooling generator. Otherwise the
        /// method falls back to the generic generator when no cooling generator exists. A booster
        /// heat pump found as non-preferent becomes the preferent generator, unlike in the heating
        /// variant, where it is dropped.
        /// </summary>
        private bool BepaalSysteemIdsKoeling(Guid SysteemId, out Guid PreferentId, out Guid NietPreferentId, out Guid DistributieId, out Guid AfgifteId)
        {
            PreferentId = GeefOpwekkerKoeling(SysteemId, true);

            if (IsHybrideSysteem(SysteemId))
            {
                NietPreferentId = Guid.Empty;
            }
            else
            {
                if (PreferentId == Guid.Empty)
                {
                    PreferentId = GeefOpwekker(SysteemId, true);
                }
                NietPreferentId = GeefOpwekker(SysteemId, false);
                if (NietPreferentId != Guid.Empty && RegelgevingDataExtractor.IsBoosterwarmtepomp(Gebouwmodel, NietPreferentId))
                {
                    PreferentId = NietPreferentId;
                    NietPreferentId = Guid.Empty;
                }
            }

            // Same relation choice as for heating, but a combined climate system uses the
            // cooling-specific relations.
            if (RegelgevingDataExtractor.IsKlimaatsysteemKoeling(Gebouwmodel, SysteemId))
            {
                DistributieId = GeefSysteemOnderdeel(SysteemId, cRelatieDistributie);
                AfgifteId = GeefSysteemOnderdeel(SysteemId, cRelatieAfgifte);
            }
            else if (RegelgevingDataExtractor.IsKlimaatsysteem(Gebouwmodel, SysteemId))
            {
                DistributieId = GeefSysteemOnderdeel(SysteemId, cRelatieDistributieKoeling);
                AfgifteId = GeefSysteemOnderdeel(SysteemId, cRelatieAfgifteKoeling);
            }
            else
            {
                DistributieId = GeefSysteemOnderdeel(SysteemId, cRelatieDistributie);
                AfgifteId = GeefSysteemOnderdeel(SysteemId, cRelatieAfgifte);
            }

            return (PreferentId != Guid.Empty && DistributieId != Guid.Empty && AfgifteId != Guid.Empty);
        }
        #endregion interface
    }
}
