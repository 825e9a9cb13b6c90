/*
 * Works out a zone's ventilation heat-transfer coefficient for one month, for either heating or
 * cooling. BepaalWarmteoverdrachtVentilatie builds four airflows: the system flow
 * (Bereken_q_ve_sys), purge flow, open-combustion flow (BepaalVentilatieOpenVerbranding) and
 * infiltration (Bereken_q_ve_inf). It pairs each flow with a temperature factor and combines them
 * in H_ve_adj. Along the way it reads zone data from mRekenzones and properties from Gebouwmodel,
 * writes error and warning items to mOpmerkingen, and stores the flows in mResultaat. Infiltration
 * must run before the system flow, because it supplies the multi-storey flag that the system flow
 * needs. BepaalWarmteoverdrachtVentilatieEzie is a separate, simplified path that takes all of its
 * input from mEzieInput.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGebouwModel;
using DhObject;
using Regelgeving.NEN8088;
using Regelgeving.NEN7120Data;
using AlbeNia;
using Regelgeving.EzieData;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        /// <summary>
        /// Warmteoverdrachtscoëfficïent ventilatie. Hierin zit ook het spuivuddel bij koeling. Reductie wegens serre meegenomen.
        /// </summary>
        /// <param name="RekenzoneId">Id van de rekenzone</param>
        /// <param name="Maand">Maandnummer</param>
        /// <param name="Setpointtemperatuur">De setpointtemperatuur van de zone in graden Celcius</param>
        /// <param name="Koeling">True als het gaat om koelvraag, false als het om verwarmingsvraag gaat.</param>
        /// <param name="b_ve">Reduktiefactor indien sprake van serre, 1 indien er geen serre is</param>
        /// <returns>Warmteverlies door ventilatie in Watt/K</returns>
        private double BepaalWarmteoverdrachtVentilatie( Guid RekenzoneId, int SysteemNr, int Maand, double Setpointtemperatuur, bool Koeling, double b_ve, RegelgevingTrace Trace )
        {
            // The zone's usable floor area gates the whole calculation: zero or negative area adds
            // an error and returns 0 before any system lookup, so nothing is stored in mResultaat
            // for this call; otherwise the same area is used later as the dwelling purge area.
            double oppervlakte = mRekenzones[RekenzoneId].Gebruiksoppervlakte;
            if ( oppervlakte <= 0 )
            {
                mOpmerkingen.Items.Add( new RegelgevingValidatieItem( ValidatieResultaatEnum.Fout, "Rekenzone heeft geen gebruiksoppervlakte", GeefEpgNaam( true ), "Warmteverlies door ventilatie", RekenzoneId, " ", " " ) );
                return 0.0;
            }

            //Ventilatiesysteem;
            Guid ventilatiesysteemId = mRekenzones[RekenzoneId].VentilatiesysteemId;
            VentilatiesysteemEnum ventilatiesysteem;
            VentilatieregelsysteemEnum ventilatieregelsysteem;
            VentilatieregelsysteemEnum systeemTijdsregelaar;
            double specifiekDebietPerVloeroppervlak;
            // The bypass values are filled by BepaalEigenschappenWTW, which runs before the system
            // check, so they are set even when the zone later returns 0 because the system cannot
            // be resolved.
            double h_bypass = 0.0;
            double b_bypass = 0.0;
            bool heeftSummerBypass = false;
            bool CVeersteTrap = false;

            // Bepalingen ivm wtw  
            BepaalEigenschappenWTW( ventilatiesysteemId, out h_bypass, out b_bypass, out heeftSummerBypass );

            // Alle eigenschappen van het ventilatiesysteem ophalen
            if ( ventilatiesysteemId == Guid.Empty ||
                !BepaalSysteemVentilatie( ventilatiesysteemId, out ventilatiesysteem, out ventilatieregelsysteem, out systeemTijdsregelaar, out specifiekDebietPerVloeroppervlak, out CVeersteTrap ) )
            {
                // The missing-system error is added only in the heating pass for month 1, so a
                // twelve-month run for heating and cooling logs it once, while every call still
                // returns 0.
                if ( Maand == 1 && !Koeling )
                {
                    // alleen eenmalige melding niet elke maand
                    mOpmerkingen.Items.Add( new RegelgevingValidatieItem( ValidatieResultaatEnum.Fout, "Ventilatiesysteem kan niet bepaald worden", GeefEpgNaam( true ), "Warmteverlies door ventilatie", RekenzoneId, " ", " " ) );
                }
                return 0.0;
            }

            // Het bypasstype bepalen
            BypassTypeEnum bypasstype = BypassTypeEnum.Onbekend;
            // With no bypass share (b_bypass 0 or less) the type stays Onbekend; otherwise it is
            // derived from h_bypass, and it later selects the Table 5 base purge flow for
            // dwellings.
            if ( b_bypass > 0.0 )
            {
                bypasstype = NEN8088.Enumeratie.VanBypassaandeelNaarBypasstype( h_bypass );
            }

            bool meerlaags;
            // Infiltration is computed first because it also yields meerlaags, which
            // Bereken_q_ve_sys needs to pick the specific flow per usage function.
            double q_ve_inf = Bereken_q_ve_inf( RekenzoneId, ventilatiesysteem, out meerlaags, Trace );

            double invloedGebouwintegratieSerre = 1.0;

            // The sunspace factor changes only when both the infiltration share and b_ve are
            // positive; it moves from 1 toward b_ve by that share. Example: share 0.4 and b_ve 0.5
            // give 1 + 0.4 × (0.5 − 1) = 0.8. It weights only the infiltration flow in the final
            // sum.
            if ( (mRekenzones[RekenzoneId].Serre.AandeelInfiltratie > 0.0) && (b_ve > 0.0) )
            {
                invloedGebouwintegratieSerre = 1.0 + (mRekenzones[RekenzoneId].Serre.AandeelInfiltratie * (b_ve - 1));
            }

            // Haal gebruiksfunctie op
            GebruiksfunctieEnum gebruiksfunctie = mRekenzones[RekenzoneId].Gebruiksfunctie;
            // This check comes after infiltration, so when the zone has no usage function the
            // computed q_ve_inf is discarded and 0 is returned with an error.
            if ( gebruiksfunctie == GebruiksfunctieEnum.Geen )
            {
                mOpmerkingen.Items.Add( new RegelgevingValidatieItem( ValidatieResultaatEnum.Fout, "Rekenzone heeft geen geldige gebruiksfunctie", GeefEpgNaam( true ), "Warmteverlies door ventilatie", RekenzoneId, " ", " " ) );
                return 0.0;
            }

            // Bereken q_ve_sys
            double q_ve_sys = Bereken_q_ve_sys( RekenzoneId, Maand, Koeling, meerlaags, ventilatiesysteemId, Trace );

            //MVHR
            double b_ve_mech = 1.0;

            // validatiemelding doorvoeren indien praktijkrendementfactor < 0.8
            double praktijkrendementfactorPVV = mRekenzones[RekenzoneId].VentilatieRendementfactor;
            // The low-efficiency warning is only raised in the month-1 heating pass, so it appears
            // once per run, and it is tied to the ventilation system id rather than the zone.
            if ( !Koeling && (Maand == 1) && (praktijkrendementfactorPVV < 0.8) )
            {
                mOpmerkingen.Items.Add( new RegelgevingValidatieItem( ValidatieResultaatEnum.Waarschuwing, "De praktijkrendementfactor van de balansventilatiebox is lager dan de forfaitaire waarde", GeefEpgNaam( true ), "Warmteverlies door ventilatie", ventilatiesysteemId, " ", " " ) );
            }

            // Defaults for the base heat-recovery factor: the air-heater share equals the bypass
            // share, the purge factor is 1, there is no supply surcharge, and the zone setpoint
            // and monthly outside temperature are the reference temperatures.
            double f_luchtverwarmer = b_bypass;
            double f_spui = 1.0;
            double f_inf = 0.0;
            double T_toevoerlucht_setpoint = Setpointtemperatuur;
            double T_externstoker = mKlimaatData.Buitentemperatuur[Maand];

            // In cooling the purge factor drops by the monthly bypass fraction times the bypass
            // share, e.g. T_bypass 0.5 and h_bypass 0.4 give f_spui = 1 − 0.2 = 0.8; the 1.5
            // surcharge applies when there is a bypass share or no summer bypass.
            if ( Koeling )
            {
                f_spui = 1.0 - (NEN8088.Tabel14.T_bypass( Maand ) * h_bypass);
                if ( h_bypass > 0.0 || !heeftSummerBypass )
                {
                    f_inf = 1.5;
                }
            }
            else
            {
                // In heating only the surcharge changes: 1.0 when there is no summer bypass,
                // otherwise 0.
                if ( !heeftSummerBypass )
                {
                    f_inf = 1.0;
                }
            }

            // Tabel 17.7 Correctieve toeslag toevoerlucht basiswaarde
            b_ve_mech = Formules.b_ve_mech_HRU_corr( NEN8088.Formules.b_ve_mech_HRU( praktijkrendementfactorPVV, f_luchtverwarmer, f_spui, Trace ), f_inf, T_toevoerlucht_setpoint, T_externstoker, Trace );

            // These ids stay empty unless BepaalSysteemIdsLuchtbehandeling succeeds; if it fails,
            // both overrides below are skipped and the corrected value from Table 17.7 is kept.
            Guid ventilatieventielenId = Guid.Empty;
            Guid ventilatieventielenVentilatorAfvoerId = Guid.Empty;
            Guid ventilatieventielenVentilatorToevoerId = Guid.Empty;
            Guid ventilatieventielenKoelingId = Guid.Empty;

            // Object ids van object bepalen
            if ( BepaalSysteemIdsLuchtbehandeling( RekenzoneId, out ventilatieventielenId, out ventilatieventielenVentilatorAfvoerId, out ventilatieventielenVentilatorToevoerId, out ventilatieventielenKoelingId ) )
            {
                string systeemvariant = string.Empty;
                double recirculatie = 0;

                // A recirculation value above 0 counts as recirculation present, and the variant
                // counts as active only on an exact, case-sensitive match with "actief".
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde( Gebouwmodel, ventilatiesysteemId, "recirculatie", out recirculatie );
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde( Gebouwmodel, ventilatiesysteemId, "uitvoering", out systeemvariant );
                bool isActief = systeemvariant == "actief";
                // A cooling element is taken as present whenever its id was found.
                bool kG_aanwezig = ventilatieventielenKoelingId != Guid.Empty;
                bool recirculatie_aanwezig = recirculatie > 0;

                // 15/04/2016 Bijgewerkt: conform Table 17.7
                // Voor Koeling
                bool mechanischeKoeling = isActief ? (SysteemNr == 4 || SysteemNr == 8) : (SysteemNr == 2 || SysteemNr == 6);
                // The cooling override replaces b_ve_mech only when there is an exhaust fan and
                // mechanical cooling; otherwise the value computed before stays.
                if ( Koeling && ventilatieventielenVentilatorAfvoerId != Guid.Empty && mechanischeKoeling )
                {
                    // Er is sprake van mechanische koeling
                    double T_toevoerlucht_setpoint_koeling = BepaalSetpointTemperatuur( RekenzoneId, ventilatiesysteemId, Maand, true );
                    double f_spui_koeling = 1.0 - (NEN8088.Tabel14.T_bypass( Maand ) * h_bypass);
                    double f_inf_koeling = 0.0;
                    // Unlike the base case, the surcharge here depends on the cooling element: it
                    // is 1.5 when there is no cooling element or no summer bypass, else 0.
                    if ( !kG_aanwezig || !heeftSummerBypass )
                    {
                        f_inf_koeling = 1.5;
                    }
                    double basis_b_ve_mech = NEN8088.Formules.b_ve_mech_HRU( praktijkrendementfactorPVV, f_luchtverwarmer, f_spui_koeling, Trace );

                    double f_luchtverwarmer_koeling = 0.0;
                    double T_toevoerlucht_setpoint_koeling_mix = T_toevoerlucht_setpoint_koeling;
                    // With a cooling element and no recirculation, the air-heater share is the
                    // complement of the basic heat-recovery factor, e.g. a basis of 0.7 gives 0.3;
                    // every other combination leaves it 0.
                    if ( kG_aanwezig && !recirculatie_aanwezig )
                    {
                        f_luchtverwarmer_koeling = 1.0 - basis_b_ve_mech;
                    }
                    double T_AHU_mix_koeling = Formules.T_AHU_mix( f_luchtverwarmer_koeling, T_toevoerlucht_setpoint_koeling_mix, T_externstoker, Trace );

                    double T_ahu_sup_kg = 0.0;
                    double T_AHU_sup_set_koeling = Tabel17_4.T_AHU_sup_set( Maand );
                    double T_ahu_sup_mix_koeling = T_AHU_mix_koeling + f_inf_koeling;
                    // For an active system the supply temperature is the lower of the monthly
                    // Table 17.4 set value and the mixed temperature plus surcharge; a non-active
                    // system always takes the mixed value.
                    if ( isActief && T_AHU_sup_set_koeling < T_ahu_sup_mix_koeling )
                    {
                        T_ahu_sup_kg = T_AHU_sup_set_koeling;
                    }
                    else
                    {
                        T_ahu_sup_kg = T_ahu_sup_mix_koeling;
                    }

                    // The override is the temperature-lift ratio against the zone setpoint passed
                    // in, not the cooling setpoint used for mixing. Example: setpoint 24, supply
                    // 18, outside 16 gives (24 − 18) / (24 − 16) = 0.75.
                    b_ve_mech = (T_toevoerlucht_setpoint - T_ahu_sup_kg) / (T_toevoerlucht_setpoint - T_externstoker);
                }

                // Voor Verwarming
                if ( !Koeling && ventilatieventielenId != Guid.Empty && SysteemNr >= 1 && SysteemNr <= 4 )
                {
                    // Er is sprake van mechanische verwarming
                    double T_toevoerlucht_setpoint_verwarming = BepaalSetpointTemperatuur( RekenzoneId, ventilatiesysteemId, Maand, false );
                    // The heating override needs the valve id and SysteemNr 1 to 4; its purge
                    // factor is fixed at 1, and the surcharge is 1.0 without a cooling element or
                    // without a summer bypass.
                    double f_spui_verwarming = 1.0;
                    double f_inf_verwarming = 0.0;
                    if ( !kG_aanwezig || !heeftSummerBypass )
                    {
                        f_inf_verwarming = 1.0;
                    }
                    double basis_b_ve_mech = NEN8088.Formules.b_ve_mech_HRU( praktijkrendementfactorPVV, f_luchtverwarmer, f_spui_verwarming, Trace );

                    double f_luchtverwarmer_verwarming = 0.0;
                    double T_toevoerlucht_setpoint_verwarming_mix = T_toevoerlucht_setpoint_verwarming;
                    // Air-heater share for heating: the complement of the basic factor with a
                    // cooling element and no recirculation, the recirculation value itself with
                    // recirculation and no cooling element, and 0 in the two other combinations.
                    if ( kG_aanwezig && !recirculatie_aanwezig )
                    {
                        f_luchtverwarmer_verwarming = 1.0 - basis_b_ve_mech;
                    }
                    else if ( !kG_aanwezig && recirculatie_aanwezig )
                    {
                        f_luchtverwarmer_verwarming = recirculatie;
                    }

                    double T_AHU_mix_verwarming = Formules.T_AHU_mix( f_luchtverwarmer_verwarming, T_toevoerlucht_setpoint_verwarming_mix, T_externstoker, Trace );
                    double T_AHU_sup_set_verwarming = Tabel14_8.T_AHU_sup_set( Maand );
                    double T_ahu_sup_mix_verwarming = T_AHU_mix_verwarming + f_inf_verwarming;
                    // The heating supply temperature is raised to the monthly Table 14.8 set value
                    // when the mix comes out lower, so the higher of the two is used.
                    if ( T_ahu_sup_mix_verwarming < T_AHU_sup_set_verwarming )
                    {
                        T_ahu_sup_mix_verwarming = T_AHU_sup_set_verwarming;
                    }

                    // Same ratio as in cooling. Example: setpoint 20, supply 14, outside 5 gives
                    // (20 − 14) / (20 − 5) = 0.4.
                    b_ve_mech = (T_toevoerlucht_setpoint - T_ahu_sup_mix_verwarming) / (T_toevoerlucht_setpoint - T_externstoker);
                }
            }

            double q_ve_spui = 0.0;

            // In Ezie mode the purge flow ignores the system type and comes from the zone's share
            // of open windows and daily hours, scaled by a fixed factor per month.
            if ( mEzie )
            {
                // Ezie spuivoud
                double[] f_t = new double[] {
                    0.75, 0.75, 1.0, 1.0, 1.25, 1.5, 1.5, 1.5, 1.25, 1.0, 1.0, 0.75
                };

                double aantalOpen = 0.0;
                double aantalUren = 0.0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde( Gebouwmodel, RekenzoneId, "percentage open ramen", out aantalOpen );
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde( Gebouwmodel, RekenzoneId, "dagelijkse spuiventilatie", out aantalUren );

                // The +5 and −5 cancel, so the flow is open/50 × 107 × hours/24 plus 5; e.g. 50 %
                // open for 12 hours gives 107 × 0.5 + 5 = 58.5.
                double q_ve_spec_spui_nat = (aantalOpen / 50.0 * 107.0 + 5.0 - 5.0) * aantalUren / 24.0 + 5.0;
                // Maand must be 1 to 12 to index the table; month 7 reads index 6, factor 1.5,
                // turning the example into 87.75.
                double F_T = f_t[Maand - 1];

                q_ve_spui = q_ve_spec_spui_nat * F_T;
            }
            else
            {
                // Purge capacity counts only in cooling and only when the system's
                // maximum-purge-capacity flag is set; in heating it stays 0.
                double spuiCapaciteit = 0.0;
                if ( Koeling )
                {
                    bool spuicap;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde( Gebouwmodel, ventilatiesysteemId, "max. spuicap. koudebehoefte", out spuicap );
                    if ( spuicap )
                    {
                        spuiCapaciteit = Regelgeving.NEN8088.Tabel14.T_spuiC( Maand );
                    }
                }

                // If any zone function is Utiliteit_Logies_Bijeenkomst, purge is only computed in
                // cooling and for a known system other than B_C_uitdampend, so in heating it stays
                // 0 for such zones.
                if ( GeefGebruikteFuncties( RekenzoneId ).Contains( GebruiksfunctieEnum.Utiliteit_Logies_Bijeenkomst ) )
                {
                    if ( Koeling && ventilatiesysteem != VentilatiesysteemEnum.B_C_uitdampend && ventilatiesysteem != VentilatiesysteemEnum.Onbekend )
                    {
                        DhBasisGuidLijst functies = GeefRekenzoneGebruiksfuncties( RekenzoneId );
                        for ( int x = 0; x < functies.Count; x++ )
                        {
                            GebruiksfunctieEnum functie = BepaalGebruiksfunctie( functies[x] );
                            double oppFunctie = BepaalGebruiksfunctieOppervlakte( functies[x] );


                            double F_T = NEN8088.Tabel1.f_T( functie );
                            // The specific purge flow is the same for every function, built from
                            // the capacity with a fixed 2.0; only F_T and the function area differ
                            // per step of the sum.
                            double q_ve_spec = NEN8088.Formules.q_ve_spec_spui_util( spuiCapaciteit, 2.0, Trace );
                            q_ve_spui += NEN8088.Formules.q_ve_spui( F_T, q_ve_spec, oppFunctie, Trace );
                        }
                    }
                }
                else if ( gebruiksfunctie == GebruiksfunctieEnum.Woongebouw || gebruiksfunctie == GebruiksfunctieEnum.Woonfunctie )
                {
                    // Dwellings use the zone's single usage function and the whole zone area, with
                    // the base purge flow from Table 5 chosen by system, time control, bypass type
                    // and CV first stage; any other usage function leaves purge at 0.
                    double F_T = NEN8088.Tabel1.f_T( gebruiksfunctie );
                    double q_ve_spec = NEN8088.Tabel5.q_ve_spec_spui( ventilatiesysteem, systeemTijdsregelaar, bypasstype, CVeersteTrap );
                    double q_ve_spec_spui = NEN8088.Formules.q_ve_spec_spui( spuiCapaciteit, q_ve_spec, Trace );

                    q_ve_spui = NEN8088.Formules.q_ve_spui( F_T, q_ve_spec_spui, oppervlakte, Trace );
                }
            }

            //'--- Ventilatie localised spui Verbranding
            double q_ve_verbr = BepaalVentilatieOpenVerbranding( RekenzoneId, ventilatiesysteemId, ventilatiesysteem, Koeling );

            //'--- opslaan in resultaat
            if ( Koeling )
            {
                // Cooling flows are kept per month at index Maand − 1, while heating flows are
                // stored only from the month-1 call, so the heating fields hold January's values.
                mResultaat.Koeling.q_C_ve_sys[Maand - 1] = q_ve_sys;
                mResultaat.Koeling.q_C_ve_spui[Maand - 1] = q_ve_spui;
                mResultaat.Koeling.q_C_ve_verbr[Maand - 1] = q_ve_verbr;
                mResultaat.Koeling.q_C_ve_inf[Maand - 1] = q_ve_inf;
            }
            else if ( Maand == 1 )
            {
                mResultaat.Verwarming.q_H_ve_sys = q_ve_sys;
                mResultaat.Verwarming.q_H_ve_spui = q_ve_spui;
                mResultaat.Verwarming.q_H_ve_verbr = q_ve_verbr;
                mResultaat.Verwarming.q_H_ve_inf = q_ve_inf;
            }

            // Flows and factors are paired by position: the system flow with b_ve_mech, purge and
            // combustion with 1, infiltration with the sunspace factor; any change to one list
            // needs the same change in the other.
            List<double> q_ves = new List<double>();
            List<double> b_ves = new List<double>();
            q_ves.Add( q_ve_sys );
            b_ves.Add( b_ve_mech );
            q_ves.Add( q_ve_spui );
            b_ves.Add( 1.0 );
            q_ves.Add( q_ve_verbr );
            b_ves.Add( 1.0 );
            q_ves.Add( q_ve_inf );
            b_ves.Add( invloedGebouwintegratieSerre );

            // H_ve_adj receives the two fixed constants and the paired lists and gives the return
            // value in W/K.
            return Formules.H_ve_adj( 1.205, 1008, q_ves, b_ves, Trace );
        }

        /// <summary>
        /// Simplified Ezie path: all inputs come from mEzieInput for the whole building, and the
        /// result is the unweighted sum of infiltration, purge and system flows times one fixed
        /// constant, with no temperature factors, no stored results and no validation messages.
        /// </summary>
        private double BepaalWarmteoverdrachtVentilatieEzie( Guid RekenzoneId, int Maand, bool Koeling, RegelgevingTrace Trace )
        {
            // Voor ezie is de berekening ietsje anders dan bij EPG, vandaar de aparte methode.
            double[] f_t = new double[] {
				0.75, 0.75, 1.0, 1.0, 1.25, 1.5, 1.5, 1.5, 1.25, 1.0, 1.0, 0.75
			};

            // The reference leakage flow is the total building area times the specific q_v10
            // input.
            double q_v_10_spec = mEzieInput.Gebouw.AgTotaal * mEzieInput.Installaties.Ventilatie.qv10Spec;
            // Exposure factor: 0.3 by default, 0.25 when sheltered, 0.2 when detached.
            double c_vent = 0.3;
            if ( mEzieInput.Gebouw.Ligging == EzieLigging.Beschut )
            {
                c_vent = 0.25;
            }
            else if ( mEzieInput.Gebouw.Ligging == EzieLigging.Vrijstaand )
            {
                c_vent = 0.2;
            }
            // Airtightness factor: 0.3 by default, 0.2 for tight, 0.1 for airtight.
            double f_luchtdicht = 0.3;
            if ( mEzieInput.Gebouw.Luchtlekheid == EzieLuchtlekheid.Dicht )
            {
                f_luchtdicht = 0.2;
            }
            else if ( mEzieInput.Gebouw.Luchtlekheid == EzieLuchtlekheid.Luchtdicht )
            {
                f_luchtdicht = 0.1;
            }

            // Each storey adds 0.002 to the infiltration fraction; with default exposure and
            // airtightness and 2 storeys the fraction is 0.02 + 0.315 + 0.004 = 0.339 of
            // q_v_10_spec.
            double AantalBouwlagen = mEzieInput.Gebouw.AantalBouwlagen;

            // Basisformule voor zowel koeling als verwarming
            double q_v_inf_Basis = (0.02 + (c_vent * f_luchtdicht * 3.5) + (AantalBouwlagen * 0.002)) * q_v_10_spec;
            // f_1 is 1.0 for variants A to D, 0.5 for E to G, q_v_10_spec / 500 for H to Q, and
            // 0.8 for any other variant.
            double f_1 = 0.8;
            if ( mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.A ||
                 mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.B ||
                 mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.C ||
                 mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.D )
            {
                f_1 = 1.0;
            }
            else if ( mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.E ||
                      mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.F ||
                      mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.G )
            {
                f_1 = 0.5;
            }
            else if ( mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.H ||
                         mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.I ||
                         mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.J ||
                         mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.K ||
                         mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.L ||
                         mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.M ||
                         mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.N ||
                         mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.O ||
                         mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.P ||
                         mEzieInput.Installaties.Ventilatie.Systeemvariant == EzieVentilatieSysteem.Q )
            {
                // For H to Q the factor grows with the reference flow itself; q_v_10_spec of 250
                // gives 0.5, so above 500 it exceeds 1.
                f_1 = q_v_10_spec / 500.0;
            }

            double q_v_inf = q_v_inf_Basis * f_1;

            // q_v_spui
            double F_T = f_t[Maand - 1];
            double percentageOpen = mEzieInput.Installaties.Ventilatie.PercentageRamenOpen;
            double uren = mEzieInput.Installaties.Ventilatie.UrenRamenOpen;
            // Same purge formula as the Ezie branch of the zone method: the ±5 terms cancel,
            // leaving open/50 × 107 × hours/24 + 5.
            double q_v_spec_spui_nat = (percentageOpen / 50.0 * 107.0 + 5.0 - 5.0) * uren / 24.0 + 5.0;

            double q_v_spui = q_v_spec_spui_nat * F_T * 1.0;

            // q_sys
            double WTW = mEzieInput.Installaties.Ventilatie.WTWRendement;
            double f_mech = Bepaal_f_mech_Ezie();
            double MaxVentCapaciteit = mEzieInput.Installaties.Ventilatie.MaxVentCapaciteit;



            // The system flow is the mechanical factor times the maximum capacity, reduced by the
            // heat-recovery share; e.g. f_mech 1, capacity 300 and WTW 0.8 give 60.
            double q_v_sys = f_mech * MaxVentCapaciteit * (1.0 - WTW);


            // The three flows are summed with equal weight and converted by one fixed constant.
            double H_ve = (q_v_inf + q_v_spui + q_v_sys) * 1.2146400000000002;
            return H_ve;
        }

        /// <summary>
        /// Bereken de warmteoverdrachtscoëfficïent van het ventilatietoestel op een open verbranding
        /// </summary>
        /// <param name="RekenzoneId">Het Id van de rekenzone</param>
        /// <param name="Koeling">True als het gaat om koelvraag, false als het om verwarmingsvraag gaat.</param>
        /// <param name="SysteemId">Het guid van het ventilatiesysteem</param>
        /// <param name="Systeem">Enumeratie van het ventilatiesysteem</param>
        /// <returns>Warmteoverdrachtscoëfficïent ventilatie op een open verbranding</returns>
        private double BepaalVentilatieOpenVerbranding(Guid RekenzoneId, Guid SysteemId, VentilatiesysteemEnum Systeem, bool Koeling )
        {
            // Fully natural systems, with or without infiltration, return 0 straight away, so no
            // channels are read for them.
            if ( Systeem == VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer || Systeem == VentilatiesysteemEnum.Natuurlijk_gecombineerd_met_infiltratie )
                return 0.0;

            // The combustion purge factor is fixed at 1 for every appliance.
            double f_spui_verbr = 1.0;

            List<double> q_ve_spec_openverbrs = new List<double>();
            List<double> perc_vent_openverbrs = new List<double>();
            List<double> aantallen = new List<double>();

            Guid natuurlijkId;
            DhBasisGuidLijst openVerbrand;

            RegelgevingDataExtractor.BepaalSysteemIdsVentilatie( Gebouwmodel, SysteemId, out natuurlijkId, out openVerbrand );
            // Each open-combustion channel from the system is classified by its flue text.
            for ( int i = 0; i < openVerbrand.Count; i++ )
            {
                double q_ve_spec_openverbr = 0.0;
                double perc_vent_openverbr = 0.0;
                double aantal = 0.0;

                BrandstofEnum brandstof = BrandstofEnum.Onbekend;
                VerbrandingstoestelEnum verbrandingstoestel = BepaalVerbrandingstoestel( Gebouwmodel, openVerbrand[i], out brandstof );

                // A channel counts only if its appliance type is known and Table 8 returns values
                // for that type, fuel and heating or cooling case; the three lists are filled
                // together, so one index always describes one appliance.
                if ( verbrandingstoestel != VerbrandingstoestelEnum.Onbekend && NEN8088.Tabel8.RekenwaardesVerbrandingstoestel( verbrandingstoestel, brandstof, Koeling, out q_ve_spec_openverbr, out perc_vent_openverbr, out aantal ) )
                {
                    perc_vent_openverbrs.Add( perc_vent_openverbr );
                    aantallen.Add( aantal );
                    q_ve_spec_openverbrs.Add( q_ve_spec_openverbr );
                }
            }

            // No trace is passed to this formula.
            return NEN8088.Formules.q_ve_verbr( f_spui_verbr, perc_vent_openverbrs, aantallen, q_ve_spec_openverbrs, null );
        }

        /// <summary>
        /// Bepaal het type verbrandingstoestel
        /// </summary>
        /// <param name="gebouwmodel">Gebouwmodel</param>
        /// <param name="KanaalId">Id van het kanaal</param>
        /// <param name="Brandstof">Type brandstof</param>
        /// <returns>Type verbrandingstoestel</returns>
        public static VerbrandingstoestelEnum BepaalVerbrandingstoestel( DhGebouwModel.DhGebouwModel gebouwmodel, Guid KanaalId, out BrandstofEnum Brandstof )
        {
            // Type verbrandingstoestel vastleggen
            VerbrandingstoestelEnum verbrandingstoestel = VerbrandingstoestelEnum.Onbekend;
            // Maps a channel's flue text to an appliance type and fuel; both stay Onbekend when
            // the text matches none of the cases.
            Brandstof = BrandstofEnum.Onbekend;

            string rookgaskanaal = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde( gebouwmodel, KanaalId, "rookgaskanaal", out rookgaskanaal );

            // Named appliances need an exact match after lower-casing, and each of them implies
            // natural gas.
            if ( rookgaskanaal.ToLower() == "afvoerloze geiser" )
            {
                verbrandingstoestel = VerbrandingstoestelEnum.Afvoerloze_geiser;
                Brandstof = BrandstofEnum.Aardgas;
            }
            else if ( rookgaskanaal.ToLower() == "afvoerloos sfeertoestel" )
            {
                verbrandingstoestel = VerbrandingstoestelEnum.Afvoerloos_sfeertoestel;
                Brandstof = BrandstofEnum.Aardgas;
            }
            else if ( rookgaskanaal.ToLower() == "badgeiser" )
            {
                verbrandingstoestel = VerbrandingstoestelEnum.Badgeiser;
                Brandstof = BrandstofEnum.Aardgas;
            }
            else if ( rookgaskanaal.ToLower() == "gasboiler" )
            {
                verbrandingstoestel = VerbrandingstoestelEnum.Gasboiler;
                Brandstof = BrandstofEnum.Aardgas;
            }
            else if ( rookgaskanaal.ToLower() == "cv ketel" )
            {
                verbrandingstoestel = VerbrandingstoestelEnum.CV_ketel;
                Brandstof = BrandstofEnum.Aardgas;
            }
            else if ( rookgaskanaal.ToLower() == "open haard" )
            {
                verbrandingstoestel = VerbrandingstoestelEnum.OpenHaard;
                Brandstof = BrandstofEnum.Aardgas;
            }
            else if ( rookgaskanaal.ToLower() == "sfeerhaard natuurlijk type 1" )
            {
                verbrandingstoestel = VerbrandingstoestelEnum.Sfeerhaard_natuurlijk_type_1;
                Brandstof = BrandstofEnum.Aardgas;
            }
            else if ( rookgaskanaal.ToLower() == "sfeerhaard natuurlijk type 2" )
            {
                verbrandingstoestel = VerbrandingstoestelEnum.Sfeerhaard_natuurlijk_type_2;
                Brandstof = BrandstofEnum.Aardgas;
            }
            else if ( rookgaskanaal.ToLower() == "sfeerhaard mechanisch type 2" )
            {
                verbrandingstoestel = VerbrandingstoestelEnum.Sfeerhaard_mechanisch_type_2;
                Brandstof = BrandstofEnum.Aardgas;
            }
            else if ( rookgaskanaal.ToLower().Contains( "kachel" ) )
            {
                // Any text containing kachel is a stove; its fuel is found by substring in the
                // order gas, olie, kolen, with wood as the fallback, so "gaskachel" gives gas and
                // "kachel" alone gives wood.
                verbrandingstoestel = VerbrandingstoestelEnum.Kachel;

                if ( rookgaskanaal.ToLower().Contains( "gas" ) )
                {
                    Brandstof = BrandstofEnum.Aardgas;
                }
                else if ( rookgaskanaal.ToLower().Contains( "olie" ) )
                {
                    Brandstof = BrandstofEnum.Olie;
                }
                else if ( rookgaskanaal.ToLower().Contains( "kolen" ) )
                {
                    Brandstof = BrandstofEnum.Kolen;
                }
                else
                {
                    Brandstof = BrandstofEnum.Hout;
                }
            }

            return verbrandingstoestel;
        }

        /// <summary>
        /// min.gemiddelde debiet algemene ruimten 
        /// </summary>
        /// <param name="RekenzoneId">Id van de rekenzone</param>
        /// <param name="Maand">maandnummer</param>
        /// <param name="Koeling">Berekening op koellast</param>
        /// <param name="SysteemId">Id van het ventilatiesysteem</param>
        /// <returns>Minimaal gemiddeld debiet in ruimten in m3/h</returns>
        /// <remarks>Gebouwmodel class moet gecreeerd zijn en ingevuld</remarks>
        private double Bereken_q_ve_sys( Guid RekenzoneId, int Maand, bool Koeling, bool Meerlaags, Guid SysteemId, RegelgevingTrace Trace )
        {
            // gebruiksoppervlakte functies in rekenzone in m2
            double oppFuncties = mRekenzones[RekenzoneId].GebruiksoppervlakteFuncties;

            // vragen van eigenschap ventilatiesysteem en controleren hoort wat-ie hoort.
            VentilatiesysteemEnum systeem = BepaalSysteemVentilatie( SysteemId );
            // An unknown system type returns 0 before any table factor or zone value is read.
            if ( systeem == VentilatiesysteemEnum.Onbekend )
                return 0;

            // Tabel varieert voor utiliteit of woning, dus welk deel van functies is hier van belang.
            bool utiliteit = !mRekenzones[RekenzoneId].IsWoningbouw;

            // Q_ve_gen bepalen vanwege f_kan
            LuchtdichtheidsklasseEnum luchtdichtheidssysteem = BepaalLuchtdichtheidsklasse( SysteemId );

            // Bepaal specifieke G
            double gvent = Bepaal_q_g_spec_zone( RekenzoneId, Meerlaags, Trace );

            // Wordt q_ve ook voor koelvraag gebruikt? Zo ja, bepaal f_T_a_C
            double f_T_a_C = 0.0;
            // In cooling with the system's maximum-ventilation-capacity flag set, the monthly
            // Table 14 fraction is used; otherwise f_T_a_C stays 0 and both corrections below get
            // 0.
            if ( Koeling )
            {
                bool maxC;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde( Gebouwmodel, SysteemId, "max. ventilatiecap. koudebehoefte", out maxC );
                if ( maxC )
                {
                    f_T_a_C = NEN8088.Tabel14.T_sysC( Maand );
                }
            }

            // 'Regel- en systeemrendementsfactoren bepalen
            double systeemvariantRegelsysteemRendementfactor = mRekenzones[RekenzoneId].Ventilatiesysteem_f_reg;

            // zie tabel 3 f_reg
            double f_reg = NEN8088.Tabel3.f_reg( systeem, utiliteit );
            // f_sys comes from Table 2 and f_sys_Systeem from Table 3; Formules.f_sys combines
            // both with f_T_a_C.
            double f_sys = NEN8088.Tabel2.f_sys( systeem );

            // zie tabel 3 f_sys
            double f_sys_Systeem = NEN8088.Tabel3.f_sys( systeem, utiliteit );

            // f_kan, zie tabel 4
            double f_kan = NEN8088.Tabel4.f_kan( luchtdichtheidssysteem );

            // correctie voor regelsysteem, incl systeemrendement
            double f_reg_corr = NEN8088.Formules.f_reg( f_T_a_C, systeemvariantRegelsysteemRendementfactor, f_reg, Trace );

            // correctie voor systeem
            double f_sys_corr = NEN8088.Formules.f_sys( f_T_a_C, f_sys, f_sys_Systeem, Trace );

            // bepaal de gemiddelde f_T_zone over de zone
            double f_T_zone = Bepaal_f_T_zone( RekenzoneId, Trace );

            double q_ve_sys = 0;
            // Three variants: utility uses the function area only, a residential building adds the
            // number of dwelling units, and a single dwelling adds the residential area mAgWoon.
            if ( utiliteit )
            {
                // utiliteitsbouw
                q_ve_sys = NEN8088.Formules.q_ve_sys_reken( f_kan, f_reg_corr, f_sys_corr, f_T_zone, gvent, oppFuncties, Trace );
            }
            else if ( mIsWoongebouw )
            {
                // woongebouwen
                double aantalWooneenheden = mRekenzones[RekenzoneId].AantalWooneenheden;
                q_ve_sys = NEN8088.Formules.q_ve_sys_reken_woongebouw( f_kan, f_reg_corr, f_sys_corr, f_T_zone, gvent, oppFuncties, aantalWooneenheden, Trace );
            }
            else
            {
                // woningbouw
                q_ve_sys = NEN8088.Formules.q_ve_sys_reken( f_kan, f_reg_corr, f_sys_corr, f_T_zone, gvent, oppFuncties, mAgWoon, Trace );
            }

            double s = 0;
            // The converted flow is the return value unless the heat-pump water heater case below
            // replaces it.
            double q_ve_sys_kWh = NEN8088.Formules.q_ve_sys( q_ve_sys, s, Trace );

            //ventilatiewarmte ten behoeve van de opwarming van het leidingwater.
            Guid tapwaterId = WarmtepompboilerAanwezig( RekenzoneId );
            // Only when a heat-pump water heater serves the zone and its required flow q_ve_hp
            // exceeds the ventilation flow is the flow recomputed through q_ve_sys_over.
            if ( tapwaterId != Guid.Empty )
            {
                double q_ve_hp = NEN7120.Formules.q_ve_hp( oppFuncties, Trace );
                if ( q_ve_hp > q_ve_sys_kWh )
                {
                    EPGResultaatTapwaterSysteem ts = new EPGResultaatTapwaterSysteem();
                    double Jaartotaal = 0.0;
                    double eta_tap_hp_annual_avg = 0.0;
                    double aandeelAsloosWarmteTapWater = 1.0;
                    List<double> Q_del = BepaalGeleverdeEnergieWarmtapwater( tapwaterId, out Jaartotaal, out eta_tap_hp_annual_avg, out aandeelAsloosWarmteTapWater, Trace );

                    double t_tap_hp = Tabel21_1.t( Maand );
                    double P_hp_max = NEN7120.Formules.P_hp_max( 1.205, 1008.0, q_ve_hp, 20.0, 3.0, Trace );

                    double f_T_hp_on = 0.0;
                    // The on-time fraction stays 0 unless the heat share, monthly hours and annual
                    // average efficiency are all positive, so f_T_hp_on never receives a zero
                    // among them; Q_del is read at Maand − 1.
                    if ( aandeelAsloosWarmteTapWater > 0.0 && t_tap_hp > 0.0 && eta_tap_hp_annual_avg > 0.0 )
                    {
                        f_T_hp_on = Formules.f_T_hp_on( Q_del[Maand - 1], aandeelAsloosWarmteTapWater, t_tap_hp, P_hp_max, eta_tap_hp_annual_avg, Trace );
                    }

                    double q_ve_comp = q_ve_sys_kWh;
                    q_ve_sys_kWh = NEN8088.Formules.q_ve_sys_over( f_T_hp_on, q_ve_comp, q_ve_hp, Trace );
                }
            }

            return q_ve_sys_kWh;
        }

        /// <summary>
        /// Q_ve,g per zone gewogen gemiddeld
        /// </summary>
        /// <param name="RekenzoneId">Id van de rekenzone</param>
        /// <param name="Meerlaags">Is rekenzone meerlaags</param>
        /// <returns>Specifiek debiet</returns>
        private double Bepaal_q_g_spec_zone( Guid RekenzoneId, bool Meerlaags, RegelgevingTrace Trace )
        {
            // Area-weighted specific flow over the zone's functions, skipping those in
            // TeNegerenGebruiksfuncties; the area and flow lists stay aligned per included
            // function.
            double gvent = 0;
            List<double> oppervlaktes = new List<double>();
            List<double> q_g_specs = new List<double>();
            DhBasisGuidLijst functies = GeefRekenzoneGebruiksfuncties( RekenzoneId );
            for ( int i = 0; i < functies.Count; i++ )
            {
                GebruiksfunctieEnum functie = BepaalGebruiksfunctie( functies[i] );
                if ( !TeNegerenGebruiksfuncties().Contains( functie ) )
                {
                    double opp = BepaalGebruiksfunctieOppervlakte( functies[i] );
                    oppervlaktes.Add( opp );

                    double q_g_spec = NEN8088.Tabel1.q_g_spec( functie, Meerlaags );
                    q_g_specs.Add( q_g_spec );
                }
            }

            double oppervlak = oppervlaktes.Sum();
            // With no included area, which covers a zone without functions, the result is 0 and
            // the formula is not called.
            if ( oppervlak > 0 )
            {
                gvent = NEN8088.Formules.q_vg_spec_zone( oppervlaktes, q_g_specs, oppervlak, Trace );
            }

            return gvent;
        }

        private double Bepaal_f_T_zone( Guid RekenzoneId, RegelgevingTrace Trace )
        {
            // Unlike Bepaal_q_g_spec_zone, each weight divides by the zone's full function area,
            // so skipped functions lower the sum instead of leaving the denominator. Example: 60
            // m² with f_T 1.0 included and 40 m² skipped in a 100 m² zone gives 0.6.
            double f_T = 0;
            double oppervlak = mRekenzones[RekenzoneId].GebruiksoppervlakteFuncties;
            // A zone with no function area returns 0 without reading its functions.
            if ( oppervlak > 0 )
            {
                DhBasisGuidLijst functies = GeefRekenzoneGebruiksfuncties( RekenzoneId );
                for ( int i = 0; i < functies.Count; i++ )
                {
                    GebruiksfunctieEnum functie = BepaalGebruiksfunctie( functies[i] );
                    if ( !TeNegerenGebruiksfuncties().Contains( functie ) )
                    {
                        double opp = BepaalGebruiksfunctieOppervlakte( functies[i] );
                        double f_T_gebruik = NEN8088.Tabel1.f_T( functie );
                        f_T += f_T_gebruik * (opp / oppervlak);
                    }
                }
            }

            return f_T;
        }

        /// <summary>
        /// Fully natural systems are Klasse1; in existing buildings mechanical supply is Klasse4
        /// and every other system Klasse3; new buildings read the class text from the natural
        /// ventilation element and stay Onbekend when it is missing.
        /// </summary>
        private LuchtdichtheidsklasseEnum BepaalLuchtdichtheidsklasse( Guid SysteemId )
        {
            // Helaas, doordat luchtdicht geen eigenschap is van VENTILATIE onderdeel, zul je via een stapje omweg
            LuchtdichtheidsklasseEnum luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.Onbekend;

            VentilatiesysteemEnum systeem = BepaalSysteemVentilatie( SysteemId );
            if ( systeem == VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer )
            {
                luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.Klasse1;
            }
            else if ( mBestaandeBouw )
            {
                if ( systeem == VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer || systeem == VentilatiesysteemEnum.Mechanische_toevoer )
                {
                    luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.Klasse4;
                }
                else
                {
                    luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.Klasse3;
                }
            }
            else
            {
                Guid natuurlijk;
                DhBasisGuidLijst openKanaal;
                // The class is read only when the id lookup succeeds and yields a non-empty
                // natural element id.
                if ( RegelgevingDataExtractor.BepaalSysteemIdsVentilatie( Gebouwmodel, SysteemId, out natuurlijk, out openKanaal ) && natuurlijk != Guid.Empty )
                {
                    string luchtdicht = string.Empty;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde( Gebouwmodel, natuurlijk, "luchtdichtheidsklasse", out luchtdicht );
                    luchtdichtheidsklasse = VanStringNaarLuchtdichtheidsklasse( luchtdicht );
                }
            }

            return luchtdichtheidsklasse;
        }

        /// <summary>
        /// Estimates the zone's infiltration flow from building data, scaled to the zone's share of
        /// the building area, and reports whether the zone is multi-storey, which the caller passes
        /// on to the system-flow calculation.
        /// </summary>
        private double Bereken_q_ve_inf( Guid RekenzoneId, VentilatiesysteemEnum Systeem, out bool Meerlaags, RegelgevingTrace Trace = null )
        {
            double q_ve_inf = 0.0;

            WoningtypeEnum woningType = WoningtypeEnum.Geen;
            DaktypeEnum dakType = DaktypeEnum.Geen;
            VerdiepingEnum verdiepingType = VerdiepingEnum.Geen;
            GeveltypeEnum geveltype = GeveltypeEnum.Geen;

            double _confidenceOppervlaktesRekenzone = 0.0;
            double _confidenceAan_tal = 0.0;
            double _confidenceVormfactorGeschil = 0.0;
            int installatieJaar = cInstallatieJaar;

            VerzamelGebouwGegevensRekenzone( RekenzoneId, out woningType, out verdiepingType, out geveltype, out dakType, out _confidenceOppervlaktesRekenzone, out _confidenceAan_tal, out _confidenceVormfactorGeschil, out installatieJaar );

            // Every storey type except Enkellaags, including Geen, counts as multi-storey, even
            // when infiltration is not computed.
            Meerlaags = (verdiepingType != VerdiepingEnum.Enkellaags);

            // Multi-storey zones get a new storey type: Tussen when the zone has floors, else
            // Begane_grond, so it can no longer be Geen afterwards.
            if ( Meerlaags )
            {
                if ( mRekenzones[RekenzoneId].Vloeren.Count > 0 )
                {
                    verdiepingType = VerdiepingEnum.Tussen;
                }
                else
                {
                    verdiepingType = VerdiepingEnum.Begane_grond;
                }
            }

            // An unknown system or no dwelling type leaves the infiltration flow at 0.
            if ( (Systeem != VentilatiesysteemEnum.Onbekend) && (woningType != WoningtypeEnum.Geen) && (verdiepingType != VerdiepingEnum.Geen) )
            {
                double q_v10_spec = 0;
                Bepaal_q_v10_spec( RekenzoneId, woningType, dakType, verdiepingType, installatieJaar, out q_v10_spec, Trace );

                double f_wind = NEN8088.Formules.f_wind( _confidenceOppervlaktesRekenzone, _confidenceAan_tal, _confidenceVormfactorGeschil, Trace );
                double f_type_2 = NEN8088.Tabel9.f_type2( verdiepingType, dakType, geveltype, mVersie8088 );
                double f_inf = NEN8088.Tabel10.f_inf( Systeem, mVersie8088 );

                double BruikbaarOppervlakte = mAgWoon + mAgUtiliteit;
                // The flow is first computed over the residential plus utility area, then reduced
                // to this zone's share; e.g. 50 m² in a 200 m² building keeps a quarter. With no
                // building area the result stays 0.
                if ( BruikbaarOppervlakte > 0 )
                {
                    q_ve_inf = NEN8088.Formules.q_ve_inf( f_wind, f_type_2, f_inf, q_v10_spec, BruikbaarOppervlakte, mVersie8088, Trace );

                    //afspraak: toevoegen onderscheid op basis van gebruiksfuncties
                    q_ve_inf *= (mRekenzones[RekenzoneId].GebruiksoppervlakteFuncties / BruikbaarOppervlakte);
                }
            }

            return q_ve_inf;
        }
    }
}
