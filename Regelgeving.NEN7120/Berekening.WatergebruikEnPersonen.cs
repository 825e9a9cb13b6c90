/*
 * Gathers the inputs for heat and hot-water figures along two paths. The model path walks the
 * spaces that GeefRekenzoneRuimtes returns for a zone and the parts in each space from
 * Gebouwmodel. RegelgevingDataExtractor classifies each part as bath, shower, toilet combination,
 * appliance or lighting and reads its properties, giving id lists, counts or a share. The Ezie
 * path reads only the manual input in mEzieInput.Gebruik and turns it into a daily hot-water
 * figure and an hourly internal-heat figure with a separate winter part. Both paths read the
 * shared Gebouwmodel, mRekenzones and mEzieInput state of the partial class, so these must be
 * filled before any of these private methods runs.
 */
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using Regelgeving.Common;
using Regelgeving.EzieData;
using Regelgeving.NEN7120Data;
using System;
using System.Collections.Generic;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        #region Private waterberekeningen
        /// <summary>
        /// Scans every space of the zone for bath and shower parts and fills in weekly use and a
        /// per-use figure for each. Baths are read from their "kuip" materials and showers from
        /// their "douchekop" sub-parts. Every match overwrites the outputs, so with several baths
        /// or shower heads the last one visited decides the values. A part is tested as bath first,
        /// so a part that is both counts only as bath. Returns true once any kuip material or
        /// shower head was found; otherwise all four outputs stay 0.
        /// </summary>
        private bool BepaalGebruikBadEnDouche(Guid RekenzoneId, out double GebruikBad, out double GebruikDouche, out double WatergebruikBad, out double WatergebruikDouche)
        {
            GebruikBad = 0;
            GebruikDouche = 0;
            WatergebruikBad = 0;
            WatergebruikDouche = 0;
            bool resultaat = false;

            DhBasisGuidLijst Ruimtes = GeefRekenzoneRuimtes(RekenzoneId, true);
            for (int i = 0; i < Ruimtes.Count; i++)
            {
                DhBasisGuidLijst RuimteOnderdelen = Gebouwmodel.GeefRuimteOnderdelen(Ruimtes[i]);
                for (int l = 0; l < RuimteOnderdelen.Count; l++)
                {
                    if (RegelgevingDataExtractor.IsBad(Gebouwmodel, RuimteOnderdelen[l]))
                    {
                        DhBasisGuidLijst Materialen = Gebouwmodel.GeefOnderdeelMaterialen(RuimteOnderdelen[l], "kuip");
                        for (int k = 0; k < Materialen.Count; k++)
                        {
                            resultaat = true;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Materialen[k], "wekelijks gebruik", out GebruikBad);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Materialen[k], "vloeistof inhoud", out WatergebruikBad);
                            // A contents value of zero or below falls back to 120; e.g. a reading
                            // of 0 gives 120, a reading of 150 stays 150.
                            if (WatergebruikBad <= 0)
                            {
                                WatergebruikBad = 120.0;
                            }
                        }
                    }
                    else if (RegelgevingDataExtractor.IsDouche(Gebouwmodel, RuimteOnderdelen[l]))
                    {
                        DhBasisGuidLijst Deelapparaten = Gebouwmodel.GeefOnderdeelSubOnderdelen(RuimteOnderdelen[l], "douchekop");
                        for (int k = 0; k < Deelapparaten.Count; k++)
                        {
                            resultaat = true;
                            double Gebruik = 0;
                            double Tijdsduur = 0;
                            string Soort = string.Empty;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Deelapparaten[k], "wekelijks gebruik", out Gebruik);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Deelapparaten[k], "gemiddelde gebruiksduur", out Tijdsduur);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Deelapparaten[k], "uitvoering", out Soort);

                            // Shower use is weekly use times average duration; e.g. 7 uses of
                            // duration 8 give 56.
                            GebruikDouche = Gebruik * Tijdsduur;
                            // The per-use figure starts at 8.0 and changes to 7.4 or 14.4 only
                            // when "uitvoering" lowercases to exactly "waterbesparend" or "luxe";
                            // any other text keeps 8.0.
                            WatergebruikDouche = 8.0;
                            if (Soort.ToLower() == "waterbesparend")
                            {
                                WatergebruikDouche = 7.4;
                            }
                            else if (Soort.ToLower() == "luxe")
                            {
                                WatergebruikDouche = 14.4;
                            }
                        }
                    }
                }
            }

            return resultaat;
        }

        private double BepaalAandeelSpoelbegrenzers()
        {
            double resultaat = 0;

            int aantal = 0;
            int aantalMetBegrenzer = 0;

            // Loops over every zone in mRekenzones rather than one zone, so the share covers all
            // zones together. A toilet combination counts as limited only when its
            // "spoelbegrenzer" value reads true.
            foreach (Guid id in mRekenzones.Keys)
            {
                DhBasisGuidLijst Ruimtes = GeefRekenzoneRuimtes(id, true);
                for (int i = 0; i < Ruimtes.Count; i++)
                {
                    DhBasisGuidLijst RuimteOnderdelen = Gebouwmodel.GeefRuimteOnderdelen(Ruimtes[i]);
                    for (int k = 0; k < RuimteOnderdelen.Count; k++)
                    {
                        if (RegelgevingDataExtractor.IsToiletcombinatie(Gebouwmodel, RuimteOnderdelen[k]))
                        {
                            bool spoelbegrenzer = false;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimteOnderdelen[k], "spoelbegrenzer", out spoelbegrenzer);
                            aantal++;
                            if (spoelbegrenzer == true)
                            {
                                aantalMetBegrenzer++;
                            }
                        }
                    }
                }
            }
            // Both counts must be positive; without a limiter the share stays 0.
            if (aantal > 0 && aantalMetBegrenzer > 0)
            {
                // The value is the limited count divided by the total count, so 4 toilets with 1
                // limited give 0.25. Zero toilets or no limiter at all give 0.
                resultaat = (double)aantalMetBegrenzer / aantal;
            }
            return resultaat;
        }

        #endregion

        #region Hulpfunctionaliteit warmteverlies

        /// <summary>
        /// Collects the ids of all parts classed as appliance across the zone's spaces, in space
        /// order. A zone with no spaces or no appliances gives an empty list.
        /// </summary>
        private DhBasisGuidLijst GeefAlleApparaten(Guid RekenzoneId)
        {
            DhBasisGuidLijst Apparaten = new DhBasisGuidLijst();
            DhBasisGuidLijst Ruimtes = GeefRekenzoneRuimtes(RekenzoneId, true);
            for (int i = 0; i < Ruimtes.Count; i++)
            {
                DhBasisGuidLijst RuimteOnderdelen = Gebouwmodel.GeefRuimteOnderdelen(Ruimtes[i]);
                for (int k = 0; k < RuimteOnderdelen.Count; k++)
                {
                    if (RegelgevingDataExtractor.IsApparaat(Gebouwmodel, RuimteOnderdelen[k]))
                    {
                        Apparaten.Add(RuimteOnderdelen[k]);
                    }
                }
            }

            return Apparaten;
        }

        /// <summary>
        /// Keeps lighting parts only from spaces classed as verblijfsruimte; parts in other spaces
        /// are skipped whole.
        /// </summary>
        private DhBasisGuidLijst GeefLampenVerblijfsruimtes(Guid RekenzoneId)
        {
            DhBasisGuidLijst Apparaten = new DhBasisGuidLijst();
            DhBasisGuidLijst Ruimtes = GeefRekenzoneRuimtes(RekenzoneId, true);
            for (int i = 0; i < Ruimtes.Count; i++)
            {
                if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, Ruimtes[i]))
                {
                    DhBasisGuidLijst RuimteOnderdelen = Gebouwmodel.GeefRuimteOnderdelen(Ruimtes[i]);
                    for (int k = 0; k < RuimteOnderdelen.Count; k++)
                    {
                        if (RegelgevingDataExtractor.IsVerlichting(Gebouwmodel, RuimteOnderdelen[k]))
                        {
                            Apparaten.Add(RuimteOnderdelen[k]);
                        }
                    }
                }
            }

            return Apparaten;
        }

        /// <summary>
        /// Keeps lighting from spaces that are neither outdoor nor verblijfsruimte, the remainder
        /// left by the two neighbouring collectors' space filters.
        /// </summary>
        private DhBasisGuidLijst GeefLampenOverigeRuimtes(Guid RekenzoneId)
        {
            DhBasisGuidLijst Apparaten = new DhBasisGuidLijst();
            DhBasisGuidLijst Ruimtes = GeefRekenzoneRuimtes(RekenzoneId, true);
            for (int i = 0; i < Ruimtes.Count; i++)
            {
                if (!RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, Ruimtes[i]))
                {
                    if (!RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, Ruimtes[i]))
                    {
                        DhBasisGuidLijst RuimteOnderdelen = Gebouwmodel.GeefRuimteOnderdelen(Ruimtes[i]);
                        for (int k = 0; k < RuimteOnderdelen.Count; k++)
                        {
                            if (RegelgevingDataExtractor.IsVerlichting(Gebouwmodel, RuimteOnderdelen[k]))
                            {
                                Apparaten.Add(RuimteOnderdelen[k]);
                            }
                        }
                    }
                }
            }

            return Apparaten;
        }

        private DhBasisGuidLijst GeefLampenBuitenruimtes(Guid RekenzoneId)
        {
            DhBasisGuidLijst Apparaten = new DhBasisGuidLijst();
            // Unlike the other collectors this passes false to GeefRekenzoneRuimtes, so the space
            // set it starts from can differ; only spaces classed as outdoor are then kept.
            DhBasisGuidLijst Ruimtes = GeefRekenzoneRuimtes(RekenzoneId, false);
            for (int i = 0; i < Ruimtes.Count; i++)
            {
                if (RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, Ruimtes[i]))
                {
                    DhBasisGuidLijst RuimteOnderdelen = Gebouwmodel.GeefRuimteOnderdelen(Ruimtes[i]);
                    for (int k = 0; k < RuimteOnderdelen.Count; k++)
                    {
                        if (RegelgevingDataExtractor.IsVerlichting(Gebouwmodel, RuimteOnderdelen[k]))
                        {
                            Apparaten.Add(RuimteOnderdelen[k]);
                        }
                    }
                }
            }

            return Apparaten;
        }

        #endregion

        #region Hulpfunctionaliteit interne warmte
        /// <summary>
        /// Goes from each usage function of the zone to its activities and appends every activity's
        /// persons in that order, so the list follows usage function, then activity.
        /// </summary>
        private DhBasisGuidLijst GeefAllePersonen(Guid RekenzoneId)
        {
            DhBasisGuidLijst Personen = new DhBasisGuidLijst();
            DhBasisGuidLijst Gebruiksfuncties = GeefRekenzoneGebruiksfuncties(RekenzoneId);
            for (int i = 0; i < Gebruiksfuncties.Count; i++)
            {
                DhBasisGuidLijst GebruiksfunctieDeelactiviteiten = Gebouwmodel.GeefRuimtegroepAktiviteiten(Gebruiksfuncties[i]);

                for (int k = 0; k < GebruiksfunctieDeelactiviteiten.Count; k++)
                {
                    Personen.AddRange(Gebouwmodel.GeefAktiviteitPersonen(GebruiksfunctieDeelactiviteiten[k]));
                }
            }
            return Personen;
        }
        /// <summary>
        /// Adds up the person count over all persons found by GeefAllePersonen.
        /// </summary>
        private double BepaalAantalPersonen(Guid RekenzoneId)
        {
            double Aantal = 0;

            DhBasisGuidLijst Personen = GeefAllePersonen(RekenzoneId);
            foreach (Guid Id in Personen)
            {
                double PersoonAantal = 0;
                // When "aantal" can be read its value is added, otherwise the person counts as
                // one; e.g. one person with aantal 3 and one without give 4, and a readable 0 adds
                // nothing.
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Id, "aantal", out PersoonAantal))
                {
                    Aantal = Aantal + PersoonAantal;
                }
                else
                {
                    Aantal++;
                }
            }
            return Aantal;
        }
        #endregion

        #region Ezie functies voor Bepalen interne warmte

        /// <summary>
        /// Builds daily hot-water demand from manual Ezie input. It first sums per-person, cooking
        /// and appliance hot-water use as entered, then adds shower, bath, wet-cleaning,
        /// hand-dishwashing and hand-washing terms, each scaled by factor 0.6.
        /// </summary>
        private double Bepaal_D_ww_an_Ezie()
        {
            double Result = 0;

            // Handmatige invoer
            foreach (EzieInvoerPersoon persoon in mEzieInput.Gebruik.Personen)
            {
                Result += persoon.GebruikWarmWater;
            }
            foreach (EzieInvoerKookApparaat kook in mEzieInput.Gebruik.KookApparaten)
            {
                Result += kook.VerbruikWarmWater;
            }
            foreach (EzieInvoerApparaat apparaat in mEzieInput.Gebruik.Apparaten)
            {
                // Appliance use counts in full for DagelijksTotWekelijks, is divided by 52 for
                // WekelijksTotMaandelijks and by 365 for every other frequency, Dagelijks
                // included; e.g. 104 under WekelijksTotMaandelijks adds 2.
                if (apparaat.GebruikFrequentie == EzieGebruikFrequentie.DagelijksTotWekelijks)
                {
                    Result += apparaat.VerbruikWarmWater;
                }
                else if (apparaat.GebruikFrequentie == EzieGebruikFrequentie.WekelijksTotMaandelijks)
                {
                    Result += apparaat.VerbruikWarmWater / 52.0;
                }
                else
                {
                    Result += apparaat.VerbruikWarmWater / 365.0;
                }
            }

            // NEN 7120 paragraaf 10.5.2.3
            double GebruikDouche = 0;
            // A shower head type outside these three cases leaves GebruikDouche at 0, which
            // removes the shower term below.
            switch (mEzieInput.Gebruik.TypeDouchekop)
            {
                case EzieDouchekopType.Luxe:
                    GebruikDouche = 14.4;
                    break;
                case EzieDouchekopType.Standaard:
                    GebruikDouche = 8.0;
                    break;
                case EzieDouchekopType.Waterbesparend:
                    GebruikDouche = 7.4;
                    break;
            }

            // NEN 7120 paragraaf 5.2.2 : 60% van het energieverbruik.
            double factor = 0.6;
            // Example: 7 showers a week with a Standaard head add 7 / 7 * 60 * (8.0 * 0.6) = 288.
            Result += mEzieInput.Gebruik.GebruikDouche / 7.0 * 60.0 * (GebruikDouche * factor);

            // NEN 7120 paragraaf 10.5.2.3
            Result += mEzieInput.Gebruik.GebruikBad / 7.0 * (120.0 * factor);

            // NEN 7120 paragraaf 10.5.2.4
            Result += mEzieInput.Gebruik.Personen.Count * 5.3 * factor * 0.5;

            // Both terms in this block divide by the person count, so they are added only when
            // there is at least one person. The count then cancels: the first term equals
            // AantalKeerHandafwas * 3.8 / 2.73 * 0.6 and the second AantalKeerHandwas * 1.7 /
            // (0.04 * 7) * 0.6, whatever the number of persons.
            if (mEzieInput.Gebruik.Personen.Count > 0)
            {
            // NEN 7120 paragraaf 10.5.2.5
            Result += (mEzieInput.Gebruik.AantalKeerHandafwas / (2.73 * mEzieInput.Gebruik.Personen.Count * 3.1 / 3.8)) * 3.1 * mEzieInput.Gebruik.Personen.Count * factor;


            // NEN 7120 paragraaf 10.5.2.6
            Result += (mEzieInput.Gebruik.AantalKeerHandwas / (0.04 * mEzieInput.Gebruik.Personen.Count * 7.0 * 1.1 / 1.7)) * 1.1 * mEzieInput.Gebruik.Personen.Count * factor;
            }


            // Result is nog in liters pppw. Omrekenen naar MJ pppd
            return (Result * Tabel21_1.t_an() * 1000.0 / 86400.0);
        }


        /// <summary>
        /// Returns an hourly average of internal heat from manual Ezie input, summing person
        /// presence, tap-water terms, lighting, cooking and appliances. Small fridge and freezer
        /// winter use goes to InterneWarmteWinter instead, which starts at 0 and is only ever added
        /// to.
        /// </summary>
        private double BepaalInterneWarmteEzie(out double InterneWarmteWinter)
        {
            InterneWarmteWinter = 0;

            double Result = 0;

            foreach (EzieInvoerPersoon persoon in mEzieInput.Gebruik.Personen)
            {
                // Each person adds presence times InterneWarmte spread over 24; e.g. presence 12
                // with InterneWarmte 100 adds 50.
                Result += persoon.Aanwezigheid * persoon.InterneWarmte / 24.0;
            }

            // The shower, bath and wet-cleaning terms use 63000; the hand-dishwashing block sets
            // it to 84000. That block must stay last among the water terms, or any later term
            // would pick up the changed value.
            double soortelijkeVerdampingswarmte = 63000;

            // Tapwater
            // Gebruik douche
            if (mEzieInput.Gebruik.GebruikDouche > 0)
            {
                // Any head type other than Standaard or Waterbesparend uses 14.4 here, whereas
                // Bepaal_D_ww_an_Ezie gives 0 for a type outside its three cases.
                double inhoudDoucheKop = 14.4;
                if (mEzieInput.Gebruik.TypeDouchekop == EzieDouchekopType.Standaard)
                {
                    inhoudDoucheKop = 8.0;
                }
                else if (mEzieInput.Gebruik.TypeDouchekop == EzieDouchekopType.Waterbesparend)
                {
                    inhoudDoucheKop = 7.4;
                }

                // Each water term follows one pattern: water amount times
                // soortelijkeVerdampingswarmte, divided by 1000000 and 3.6, then times 1000 / 24
                // and a term-specific fraction.
                double watergebruik = inhoudDoucheKop * mEzieInput.Gebruik.GebruikDouche * 60.0 / 7.0;
                // Example: 7 Standaard showers give 8 * 7 * 60 / 7 = 480, then 63000 * 480 /
                // 1000000 / 3.6 = 8.4, which adds 8.4 * 1000 / 24 * 0.1 = 35.
                double energiegebruik = soortelijkeVerdampingswarmte * watergebruik / 1000000 / 3.6;

                Result += energiegebruik * 1000.0 / 24.0 * 0.1;
            }
            // Gebruik bad
            if (mEzieInput.Gebruik.GebruikBad > 0)
            {
                // Bath water is weekly baths times 120 spread over 7, and it feeds the result with
                // fraction 0.2.
                double watergebruik = mEzieInput.Gebruik.GebruikBad * 120.0 / 7.0;
                double energiegebruik = soortelijkeVerdampingswarmte * watergebruik / 1000000 / 3.6;

                Result += energiegebruik * 1000.0 / 24.0 * 0.2;
            }
            // AantalKeerNatReinigenPerWeek
            if (mEzieInput.Gebruik.AantalKeerNatReinigen > 0)
            {
                // Wet cleaning scales with the person count, so with no persons the amount is 0;
                // it feeds the result with fraction 0.5.
                double watergebruik = mEzieInput.Gebruik.AantalKeerNatReinigen * mEzieInput.Gebruik.Personen.Count * 5.3;
                double energiegebruik = soortelijkeVerdampingswarmte * watergebruik / 1000000 / 3.6;

                Result += energiegebruik * 1000.0 / 24.0 * 0.5;
            }
            // AantalKeerHandafwasPerWeek
            if (mEzieInput.Gebruik.AantalKeerHandafwas > 0)
            {
                soortelijkeVerdampingswarmte = 84000;
                // The person count cancels, leaving AantalKeerHandafwas * 3.8 / 2.73, which is
                // then heated with 84000 and fraction 0.1.
                double watergebruik = (mEzieInput.Gebruik.AantalKeerHandafwas / (2.73 * mEzieInput.Gebruik.Personen.Count * 3.1 / 3.8)) * 3.1 * mEzieInput.Gebruik.Personen.Count;
                double energiegebruik = soortelijkeVerdampingswarmte * watergebruik / 1000000 / 3.6;

                Result += energiegebruik * 1000.0 / 24.0 * 0.1;
            }

            // verlichting
            foreach (EzieInvoerVerlichting lamp in mEzieInput.Gebruik.Verlichting)
            {
                // Each lamp line adds count times use times power times the heat percentage over
                // 100, averaged over 24; e.g. 2 lamps, use 4, power 10 and 100 percent add 80 /
                // 24.
                Result += (lamp.Aantal) * (lamp.Gebruik) * (lamp.Vermogen) * (lamp.PercentageInterneWarmte) / 100 / 24.0;
            }
            // KookApparaten
            foreach (EzieInvoerKookApparaat kook in mEzieInput.Gebruik.KookApparaten)
            {
                // Cooking heat is weekly uses times hours per use times electricity times the heat
                // share, spread over 7 and then 24.
                Result += (kook.GebruikKeerPerWeek * kook.GebruikUurPerKeer * kook.VerbruikElektriciteit * kook.PercentageInterneWarmte / 100) / 7.0 / 24.0;
            }
            // Apparaten
            foreach (EzieInvoerApparaat apparaat in mEzieInput.Gebruik.Apparaten)
            {
                // The appliance contribution depends on frequency and usage type. A combination
                // with no branch, such as WekelijksTotMaandelijks with WinterGebruik, adds
                // nothing. Dagelijks scales the entered electricity by 1000 / 365 and averages
                // over 24.
                if (apparaat.GebruikFrequentie == EzieGebruikFrequentie.Dagelijks)
                {
                    Result += apparaat.VerbruikElektriciteit / 365 * 1000.0 / 24.0 * apparaat.PercentageInterneWarmte /100;
                }
                else if (apparaat.GebruikFrequentie == EzieGebruikFrequentie.DagelijksTotWekelijks)
                {
                    if (apparaat.GebruikType == EzieGebruikType.AantalKeerPerWeek)
                    {
                        // Both usage types under DagelijksTotWekelijks use this same formula:
                        // number times electricity times heat percentage, over 24 and 100.
                        Result += apparaat.GebruikAantal * apparaat.VerbruikElektriciteit * apparaat.PercentageInterneWarmte / 24.0 / 100;
                    }
                    else if (apparaat.GebruikType == EzieGebruikType.WinterGebruik)
                    {
                        Result += apparaat.GebruikAantal * apparaat.VerbruikElektriciteit * apparaat.PercentageInterneWarmte / 24.0 / 100;
                    }
                }
                else if (apparaat.GebruikFrequentie == EzieGebruikFrequentie.WekelijksTotMaandelijks)
                {
                    if (apparaat.GebruikType == EzieGebruikType.AantalKeerPerWeek)
                    {
                        // Under WekelijksTotMaandelijks only AantalKeerPerWeek counts, spread over
                        // 168.
                        Result += apparaat.GebruikAantal * apparaat.VerbruikElektriciteit * apparaat.PercentageInterneWarmte / 168.0 / 100;
                    }
                }
                else if (apparaat.GebruikFrequentie == EzieGebruikFrequentie.MaandelijksTotJaarlijks)
                {
                    if (apparaat.GebruikType == EzieGebruikType.AantalKeerPerWeek)
                    {
                        // Under MaandelijksTotJaarlijks electricity is scaled by 1000 and spread
                        // over 8760.
                        Result += apparaat.GebruikAantal * apparaat.VerbruikElektriciteit * 1000.0 * apparaat.PercentageInterneWarmte / 8760.0 / 100;
                    }
                    if (apparaat.GebruikType == EzieGebruikType.WinterGebruik)
                    {
                        // Only VriezerKoelkastSmall with WinterGebruik goes to the winter output,
                        // divided by 2160 instead of 8760. For example, number 1, electricity 100
                        // and 100 percent add about 46.3 there.
                        if (apparaat.ApparaatType == EzieApparaatType.VriezerKoelkastSmall)
                        {
                            InterneWarmteWinter += apparaat.GebruikAantal * apparaat.VerbruikElektriciteit * 1000.0 * apparaat.PercentageInterneWarmte / 2160.0 / 100;
                        }
                        else
                        {
                            Result += apparaat.GebruikAantal * apparaat.VerbruikElektriciteit * 1000.0 * apparaat.PercentageInterneWarmte / 8760.0 / 100;
                        }
                    }
                }
            }
            return Result;
        }
        #endregion
    }
}
