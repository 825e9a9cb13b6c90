/*
 * Computes the monthly heat need of one calculation zone for a candidate set of building and
 * installation options, and supplies the transmission and generation-efficiency helpers that
 * calculation and its callers use. BepaalWarmtebehoefte first builds transmission and ventilation
 * coefficients for the requested month and for February. It then derives a time constant, night
 * and weekend reduction factors, a set-point adjustment, internal and solar gains and a
 * gain-utilisation factor, and combines them into the heat need. Bepaal_H_D gathers area and
 * U-value lists from the zone's envelope surfaces. The flags mNEN1068_2012, mEzie,
 * mUitgebreidRekenen, mBestaandeBouw and mVersie7120 decide which branches run.
 */
using Regelgeving.EzieData;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using System;
using System.Collections.Generic;

namespace Regelgeving.EPGOptimalisatie
{
    public partial class SelvaToOptimalisatie : DhOplosser.DhBranchBound
    {
        #region EP berekening

        /// <summary>
        /// Returns the heat need of RekenZone for month Maand. It returns 0 for serre zones and for
        /// zones whose February loss coefficients add up to about zero. The February pair
        /// (H_T_mi_2, Q_ve_mi_2) drives the skip check and the time constant, so tau is the same
        /// whichever month is asked. The Maand pair (H_T_mi, Q_ve_mi) drives the transmission and
        /// ventilation losses of that month.
        /// </summary>
        private double BepaalWarmtebehoefte(DhRekenZoneOptieType RekenZoneType, DhRekenZoneOptie RekenZoneOptie, DhRekenZoneVast RekenZone,
            DhVerwarmingOpwekkerOptie VerwarmingOpwekker, DhKoelingOpwekkerOptie KoelingOpwekker, DhVentilatieVoorzieningOptie VentilatieVoorziening,
            DhVentilatieDistributieOptie VentilatieDistributie, DhGebouwOptie GebouwOptie, DhTapwaterOpwekkerOptie TapwaterOpwekker,
            DhTapwaterDistributieOptie TapwaterDistributie, DhTapwaterAfgifteOptie TapwaterAfgifte, DhDoucheWarmteTerugwinningOptie DoucheWTWOptie,
            DhZonneboilerOptie ZonneboilerOptie, DhOpenVerbrandingstoestelOptie OpenVerbrandingsToestel, List<DhDakIsolatieOptie> DakIsolaties, List<DhGevelIsolatieOptie> GevelIsolaties, List<DhKozijnDeurOptie> DeurOpties,
            List<DhKozijnGlasOptie> GlasOpties, List<DhKozijnPaneelOptie> PaneelOpties, List<DhKozijnProfielOptie> ProfielOpties, List<DhVloerIsolatieOptie> VloerOpties, List<DhZonweringOptie> ZonweringOpties, List<DhAfstandhoudertjeOptie> AfstandhouderOpties, int SysteemNr, int Maand, RegelgevingTrace Trace)
        {
            int aantalWoonEenheden = RekenZone.AantalWoonEenheden;
            bool isWoningBouw = RekenZone.IsWoningbouw;
            double gebruiksoppervlak = RekenZone.GebruiksOppervlakte;

            // Serre zones leave before any coefficient is computed, so none of the option lists
            // are read for them.
            if (RekenZone.HoofdGebruiksFunctie == GebruiksfunctieEnum.Serre)
            {
                //Geen berekening voor serre, geen warmtebehoefte en koeling
                return 0;
            }

            double setPointTemperatuurVerwarming = RekenZone.SetPointTemperatuurVerwarming;
            // The cooling set point depends only on the cooling generator option; it is passed
            // into the ground and unheated-space coefficient calls below.
            double setPointTemperatuurKoeling = BepaalSetpointTemperatuurKoeling(KoelingOpwekker);

            // Maand indexes both the climate table and Tabel21_1.t directly, so it must be a valid
            // index for both. The same number is compared with 1, 2 and 12 further down to add
            // winter internal gains.
            double buitenTemperatuur = mKlimaatData.Buitentemperatuur[Maand];
            double tJ = Tabel21_1.t(Maand);
            // Variables ending in _2 hold the same quantities, evaluated for February instead of
            // Maand.
            double H_T_mi = 0;
            double H_T_mi_2 = 0;
            double Q_ve_mi = 0;
            double Q_ve_mi_2 = 0;
            // The 2012 method splits transmission into direct, ground, unheated and adjacent
            // parts; the other branch uses the LD, LS, LU split. Both branches compute the Maand
            // values first and then repeat the month-dependent parts for February.
            if (this.mNEN1068_2012)
            {
                double RD = 0, SD_for = 0;
                // The direct part does not depend on the month, so one value serves both months.
                // Its out value SD_for is handed to the ground and unheated-space calls.
                double H_D = Bepaal_H_D(RekenZone, DakIsolaties, GevelIsolaties, DeurOpties, GlasOpties, PaneelOpties, ProfielOpties, AfstandhouderOpties, VloerOpties, false, out SD_for, Trace);
                double H_g_mi = Bepaal_H_g_mi(RekenZone, VloerOpties, SD_for, Maand, setPointTemperatuurVerwarming, setPointTemperatuurKoeling, Trace);
                // RD comes out of this call and goes into the ventilation call on the line after
                // next, so the unheated-space call must come first.
                double H_U_mi = Bepaal_HU(RekenZone, DakIsolaties, GevelIsolaties, VloerOpties, SD_for, Maand, setPointTemperatuurVerwarming, setPointTemperatuurKoeling, false, out RD, out _, Trace);
                // The adjacent-building part is fixed at zero in this calculation.
                double H_A_mi = 0;
                H_T_mi = NEN1068.Formules2012.H_T_mi(H_D, H_g_mi, H_U_mi, H_A_mi, Trace);
                // The ventilation coefficient for Maand uses the RD just produced for that month.
                Q_ve_mi = this.BepaalWarmteoverdrachtVentilatie(RekenZoneType, RekenZoneOptie, RekenZone, VentilatieVoorziening, VentilatieDistributie, GebouwOptie, VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie, OpenVerbrandingsToestel, SysteemNr, Maand, false, RD, Trace);
                double H_g_mi_2 = Bepaal_H_g_mi(RekenZone, VloerOpties, SD_for, (int)Regelgeving.NEN7120.MaandEnum.Februari, setPointTemperatuurVerwarming, setPointTemperatuurKoeling, Trace);
                // This call overwrites RD with the February value before the February ventilation
                // call below reads it.
                double H_U_mi_2 = Bepaal_HU(RekenZone, DakIsolaties, GevelIsolaties, VloerOpties, SD_for, (int)Regelgeving.NEN7120.MaandEnum.Februari, setPointTemperatuurVerwarming, setPointTemperatuurKoeling, false, out RD, out _, Trace);
                H_T_mi_2 = NEN1068.Formules2012.H_T_mi(H_D, H_g_mi_2, H_U_mi_2, H_A_mi, Trace);
                Q_ve_mi_2 = this.BepaalWarmteoverdrachtVentilatie(RekenZoneType, RekenZoneOptie, RekenZone, VentilatieVoorziening, VentilatieDistributie, GebouwOptie, VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie, OpenVerbrandingsToestel, SysteemNr, (int)Regelgeving.NEN7120.MaandEnum.Februari, false, RD, Trace);
            }
            else
            {
                double RD = 0, LS = 0;
                // The older method's direct part takes no floor options; floors reach it only
                // through LS and LU.
                double LD = Bepaal_LD(RekenZone, DakIsolaties, GevelIsolaties, DeurOpties, GlasOpties, PaneelOpties, ProfielOpties, AfstandhouderOpties, false, Trace);
                LS = Bepaal_LS(RekenZone, VloerOpties, Maand, setPointTemperatuurVerwarming, setPointTemperatuurKoeling, Trace);
                // Passes 0 where the 2012 branch passes SD_for.
                double LU = Bepaal_HU(RekenZone, DakIsolaties, GevelIsolaties, VloerOpties, 0, Maand, setPointTemperatuurVerwarming, setPointTemperatuurKoeling, false, out RD, out _, Trace);
                H_T_mi = Regelgeving.NEN1068.Formules.H_T(LD, LS, LU, Trace);
                Q_ve_mi = this.BepaalWarmteoverdrachtVentilatie(RekenZoneType, RekenZoneOptie, RekenZone, VentilatieVoorziening, VentilatieDistributie, GebouwOptie, VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie, OpenVerbrandingsToestel, SysteemNr, Maand, false, RD, Trace);
                // LS is reused for February. Its Maand value has already been folded into H_T_mi
                // on the line above, so losing it here is harmless.
                LS = Bepaal_LS(RekenZone, VloerOpties, (int)Regelgeving.NEN7120.MaandEnum.Februari, setPointTemperatuurVerwarming, setPointTemperatuurKoeling, Trace);
                double LU_2 = Bepaal_HU(RekenZone, DakIsolaties, GevelIsolaties, VloerOpties, 0, (int)Regelgeving.NEN7120.MaandEnum.Februari, setPointTemperatuurVerwarming, setPointTemperatuurKoeling, false, out RD, out _, Trace);
                H_T_mi_2 = Regelgeving.NEN1068.Formules.H_T(LD, LS, LU_2, Trace);
                Q_ve_mi_2 = this.BepaalWarmteoverdrachtVentilatie(RekenZoneType, RekenZoneOptie, RekenZone, VentilatieVoorziening, VentilatieDistributie, GebouwOptie, VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie, OpenVerbrandingsToestel, SysteemNr, (int)Regelgeving.NEN7120.MaandEnum.Februari, false, RD, Trace);
            }
            // When the February transmission plus ventilation coefficient is within cTolerantie of
            // zero, the zone yields no heat need. For example, H_T_mi_2 = 0 and Q_ve_mi_2 = 0
            // returns 0 before any gain is computed.
            if (Math.Abs(H_T_mi_2 + Q_ve_mi_2) <= cTolerantie)
            {
                return 0;
            }
            // In Ezie mode, window areas are binned by U value into three classes. The shares of
            // those classes give a curtain reduction factor that scales both transmission
            // coefficients.
            if (this.mEzie)
            {
                double ZonwerendheidGordijn = 1;
                double opp_max = 0;
                double opp_raambank = 0;
                double opp_glas = 0;
                double opp_totaal = 0;
                foreach (DhKozijnGlasVlakVast kozijnVlak in RekenZone.KozijnVlakken)
                {
                    opp_totaal += kozijnVlak.Oppervlakte;
                    // U below 2.8 counts as opp_raambank, 2.8 up to and including 4.7 as opp_glas,
                    // and above 4.7 as opp_max. For example, U 1.2, 3.0 and 5.1 on 2, 3 and 5 m²
                    // give shares of 20, 30 and 50 percent.
                    if (kozijnVlak.U < 2.8)
                    {
                        opp_raambank += kozijnVlak.Oppervlakte;
                    }
                    else if (kozijnVlak.U <= 4.7)
                    {
                        opp_glas += kozijnVlak.Oppervlakte;
                    }
                    else
                    {
                        opp_max += kozijnVlak.Oppervlakte;
                    }
                }
                double solarTransmissieGordijn = opp_max / opp_totaal * 100;
                double solarTransmissieMetScherm = opp_glas / opp_totaal * 100;
                double solarTransmissieRaambank = opp_raambank / opp_totaal * 100;
                double percentageGordijnenOpen = RekenZone.PercentageGordijnenOpen;
                // Without any window area the factor stays at 1 and both coefficients keep their
                // values.
                if (opp_totaal > 0)
                    ZonwerendheidGordijn = this.BepaalReductiefactorGordijnen(percentageGordijnenOpen, solarTransmissieGordijn, solarTransmissieMetScherm, solarTransmissieRaambank);
                // Only transmission is scaled; the ventilation coefficients keep their computed
                // values.
                H_T_mi = H_T_mi * ZonwerendheidGordijn;
                H_T_mi_2 = H_T_mi_2 * ZonwerendheidGordijn;
            }
            // The heat capacity per unit of use area comes from the zone's internal heat capacity
            // and gebruiksoppervlak.
            double C_m = NEN7120.Formules.C_m(BepaalInterneWarmtecapaciteit(RekenZone), gebruiksoppervlak, Trace);
            // The time constant uses the February coefficients, so every month of the zone shares
            // it.
            double tau = Regelgeving.NEN7120.Formules.tau(C_m, H_T_mi_2, Q_ve_mi_2, Trace);
            //EZIE
            double hoursThermostatenOmlaag = this.BepaalUrenThermostaatOmlaag(RekenZone, VerwarmingOpwekker, KoelingOpwekker, false);
            // Hours and days with lowered thermostats feed the night and weekend reduction factors
            // below.
            double daysThermostatenOmlaag = this.BepaalDagenThermostaatOmlaag(RekenZone, false);
            // Both factors mean no reduction at 1 and keep that value when no branch below changes
            // them.
            double f_red_night = 1, f_red_wknd = 1;
            if (this.mEzie)
            {
                // The Ezie reductions are linear. For example, 8 hours gives 1 - 0.0784 = 0.9216,
                // and 2 days gives 1 - 0.0148 = 0.9852.
                f_red_night = 1 - 0.0098 * hoursThermostatenOmlaag;
                f_red_wknd = 1 - 0.0074 * daysThermostatenOmlaag;
            }
            else if (RekenZone.GebruiksFuncties.Contains(GebruiksfunctieEnum.Logies) || RekenZone.GebruiksFuncties.Contains(GebruiksfunctieEnum.Woonfunctie) || RekenZone.GebruiksFuncties.Contains(GebruiksfunctieEnum.Gezondheidszorgfunctie) || RekenZone.GebruiksFuncties.Contains(GebruiksfunctieEnum.Onderwijsfunctie))
            {
                // Lodging, residential, health-care and education zones use the full time constant
                // tau. A zero tau leaves both factors at 1.
                if (tau != 0)
                {
                    f_red_night = NEN7120.Formules.a_red_night(hoursThermostatenOmlaag, tau, 1, 0.5, 0.075, Trace);
                    f_red_wknd = NEN7120.Formules.a_red_wknd(daysThermostatenOmlaag, tau, 1, 0.5, 0.075, Trace);
                }
            }
            else
            {
                // Other zones use an internal time constant built from C_m and the February
                // transmission coefficient only. A zero value again leaves both factors at 1.
                double tau_intern = Regelgeving.NEN7120.Formules.tau_intern(C_m, H_T_mi_2, Trace);
                if (tau_intern != 0)
                {
                    f_red_night = NEN7120.Formules.a_red_night(hoursThermostatenOmlaag, tau_intern, 1, 0.5, 0.075, Trace);
                    f_red_wknd = NEN7120.Formules.a_red_wknd(daysThermostatenOmlaag, tau_intern, 1, 0.5, 0.075, Trace);
                }
            }

            // The set-point adjustment stays at 1 for non-residential zones.
            double f_int_set_adj = 1;
            if (isWoningBouw)
            {
                double f_MV = BepaalFractieMatigVerwarmd(RekenZone);
                if (this.mEzie)
                {
                    // In Ezie mode the adjustment is linear in the moderately heated fraction. For
                    // example, f_MV = 0.5 gives 1 - 0.315 = 0.685.
                    f_int_set_adj = 1 - 0.63 * f_MV;
                }
                else
                {
                    // Outside Ezie, the adjustment needs coefficients for the whole zone type.
                    // Transmission and ventilation are therefore summed over every zone in
                    // RekenZoneType for February, not just this zone.
                    double H_T_w = 0;
                    double Q_ve_w = 0;
                    #region H_T_w en Q_ve_w
                    if (this.mNEN1068_2012)
                    {
                        //voor de warmwaterfunctie wordt jaargemiddelde waarde gebruikt
                        double H_D_ruimte = 0;
                        double H_g_mi_ruimte = 0;
                        double H_U_mi_ruimte = 0;
                        double H_A_mi_ruimte = 0;
                        // Each zone's SD_for from Bepaal_H_D goes into its own ground calculation
                        // within the same iteration.
                        foreach (DhRekenZoneVast RekenZone_i in RekenZoneType.RekenZones)
                        {
                            double RD = 0, SD_for = 0;
                            H_D_ruimte += this.Bepaal_H_D(RekenZone_i, DakIsolaties, GevelIsolaties, DeurOpties, GlasOpties, PaneelOpties, ProfielOpties, AfstandhouderOpties, VloerOpties, false, out SD_for, Trace) * 1;
                            H_g_mi_ruimte += this.Bepaal_H_g_mi(RekenZone_i, VloerOpties, SD_for, (int)Regelgeving.NEN7120.MaandEnum.Februari, setPointTemperatuurVerwarming, setPointTemperatuurKoeling, Trace);
                            // RD is still 0 here, because this loop never passes RD to an out
                            // parameter.
                            Q_ve_w += this.BepaalWarmteoverdrachtVentilatie(RekenZoneType, RekenZoneOptie, RekenZone_i, VentilatieVoorziening, VentilatieDistributie, GebouwOptie, VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie, OpenVerbrandingsToestel, SysteemNr, (int)Regelgeving.NEN7120.MaandEnum.Februari,
                                                                  false, RD, Trace);
                        }
                        // The summed parts are combined with the same 2012 formula used for the
                        // single zone.
                        H_T_w = NEN1068.Formules2012.H_T_mi(H_D_ruimte, H_g_mi_ruimte, H_U_mi_ruimte, H_A_mi_ruimte, Trace);
                    }
                    else
                    {
                        //voor de warmwaterfunctie wordt jaargemiddelde waarde gebruikt
                        double LD = 0;
                        double LS = 0;
                        double LU = 0;
                        foreach (DhRekenZoneVast RekenZone_i in RekenZoneType.RekenZones)
                        {
                            double RD = 0, SD_for = 0;
                            LD += this.Bepaal_LD(RekenZone_i, DakIsolaties, GevelIsolaties, DeurOpties, GlasOpties, PaneelOpties, ProfielOpties, AfstandhouderOpties, false, Trace);
                            LS += this.Bepaal_LS(RekenZone_i, VloerOpties, (int)Regelgeving.NEN7120.MaandEnum.Februari, setPointTemperatuurVerwarming, setPointTemperatuurKoeling, Trace);
                            // RD from this call is passed to the ventilation call for the same
                            // zone on the next line.
                            LU += this.Bepaal_HU(RekenZone_i, DakIsolaties, GevelIsolaties, VloerOpties, 0, (int)Regelgeving.NEN7120.MaandEnum.Februari, setPointTemperatuurVerwarming, setPointTemperatuurKoeling, false, out RD, out SD_for, Trace);
                            Q_ve_w += this.BepaalWarmteoverdrachtVentilatie(RekenZoneType, RekenZoneOptie, RekenZone_i, VentilatieVoorziening, VentilatieDistributie, GebouwOptie, VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie, OpenVerbrandingsToestel, SysteemNr, (int)Regelgeving.NEN7120.MaandEnum.Februari,
                                                                            false, RD, Trace);
                        }
                        H_T_w = Regelgeving.NEN1068.Formules.H_T(LD, LS, LU, Trace);
                    }
                    #endregion
                    // The specific loss is related to the whole building's use area, residential
                    // plus utility, taken from GebouwOptie.
                    double gebruiksoppervlakGebouw = GebouwOptie.GebruiksOppervlakteWoningbouw + GebouwOptie.GebruiksOppervlakteUtiliteit;
                    double Q_ve_spec = NEN7120.Formules.H_e_spec(H_T_w, Q_ve_w, gebruiksoppervlakGebouw, Trace);
                    double eta_int_adj_w = 0.8;
                    double H_int_w = this.BepaalInterneWarmteovergangscoefficient(RekenZone);
                    // Combines the fixed 0.8, f_MV, the specific loss and the zone's internal heat
                    // transfer coefficient into the adjustment used for both losses below.
                    f_int_set_adj = NEN7120.Formules.f_int_set_adj(eta_int_adj_w, f_MV, Q_ve_spec, H_int_w, Trace);

                }
            }

            // The monthly transmission loss uses the Maand coefficient, the adjustment, both
            // reduction factors, the heating set point, the outdoor temperature of that month and
            // the month length tJ.
            double Q_tr_mi = NEN7120.Formules.Q_tr(H_T_mi, f_int_set_adj, f_red_night, f_red_wknd, setPointTemperatuurVerwarming, buitenTemperatuur, tJ, Trace);
            double Q_ve_mi_mi = 0;
            // Only the four listed use functions apply night and weekend reductions to
            // ventilation; the overload without them serves all other zones.
            if (RekenZone.GebruiksFuncties.Contains(GebruiksfunctieEnum.Logies) || RekenZone.GebruiksFuncties.Contains(GebruiksfunctieEnum.Woonfunctie) || RekenZone.GebruiksFuncties.Contains(GebruiksfunctieEnum.Gezondheidszorgfunctie) || RekenZone.GebruiksFuncties.Contains(GebruiksfunctieEnum.Onderwijsfunctie))
            {
                Q_ve_mi_mi = NEN7120.Formules.Q_ve(Q_ve_mi, f_int_set_adj, f_red_night, f_red_wknd, setPointTemperatuurVerwarming, buitenTemperatuur, tJ, Trace);
            }
            else
            {
                Q_ve_mi_mi = NEN7120.Formules.Q_ve(Q_ve_mi, f_int_set_adj, setPointTemperatuurVerwarming, buitenTemperatuur, tJ, Trace);
            }

            double w_int = 0;
            if (isWoningBouw)
            {
                // Residential internal gains are a fixed zone value, plus a winter supplement in
                // months 1, 2 and 12.
                w_int = RekenZone.InterneWarmteWoning * 1;
                if (Maand == 1 || Maand == 2 || Maand == 12) w_int += RekenZone.InterneWarmteWoningWinter;
            }
            else
            {
                // Non-residential gains are assembled from occupancy, appliances, lighting, fans
                // and distribution. Without a ventilation option, w_int stays 0.
                if (VentilatieVoorziening != null)
                {
                    //Basis voor de beoordeling van het energieverbruik is onderstaande watage per maand
                    double P_fan = 0;
                    // VentilatieDistributie is dereferenced here, so it must be set whenever
                    // VentilatieVoorziening is. Its airtightness class sets k_exp, which scales
                    // the design air flow and the total fan power.
                    double k_exp = Regelgeving.NEN8088.Tabel4.f_kan(VentilatieDistributie.LuchtdichtheidsKlasse);
                    double q_g_spec = RekenZone.q_g_spec;
                    // The design air flow follows from k_exp, the zone's specific flow and its use
                    // area. It bounds the zone's share of fan power in the next calls.
                    double vDesPsu_us = NEN8088.Formules.q_vInst_reken(k_exp, RekenZone.q_g_spec, gebruiksoppervlak, Trace);
                    double P_fan_zone = 0;
                    double P_eff_for_tot;
                    double P_eff_zone;
                    P_eff_for_tot = this.Bepaal_P_eff_for_tot(RekenZoneType, VentilatieVoorziening, k_exp, Trace);
                    // Besides the effective zone power, this call returns P_fan_zone through an
                    // out parameter. P_fan_zone is used later in the fan part of internal gains.
                    P_eff_zone = this.Bepaal_Peff_zone(RekenZone, VentilatieVoorziening, VentilatieDistributie, vDesPsu_us, P_eff_for_tot, out P_fan_zone, Trace);
                    double f_T = RekenZone.f_T;
                    // P_fan holds the fan electricity of this month, using the zone's f_T, the
                    // month length and mVersie8088.
                    P_fan += NEN8088.Formules.E_V_el(P_eff_zone, f_T, tJ, this.mVersie8088, Trace);

                    List<double> gebruiksfunctieWarmteState = new List<double>();
                    List<double> gebruiksfunctieTWarmteState = new List<double>();
                    List<double> gebruiksfunctieoppervlakte = new List<double>();
                    List<double> gebruiksfunctieAanwezigheidEnverlichting = new List<double>();
                    // Four parallel lists are filled in the order of the use functions.
                    // GebruiksFunctieOppervlaktes must therefore have at least as many entries as
                    // GebruiksFuncties, in the same order.
                    for (int i = 0; i < RekenZone.GebruiksFuncties.Count; i++)
                    {
                        double gfOppervlakte = RekenZone.GebruiksFunctieOppervlaktes[i];
                        GebruiksfunctieEnum gfEnum = RekenZone.GebruiksFuncties[i];
                        gebruiksfunctieWarmteState.Add(NEN7120.Tabel10_1.q_oc(gfEnum));
                        gebruiksfunctieTWarmteState.Add(NEN7120.Tabel10_1.T_usi(gfEnum));
                        gebruiksfunctieoppervlakte.Add(gfOppervlakte);
                        gebruiksfunctieAanwezigheidEnverlichting.Add(NEN7120.Tabel10_2.q_A(gfEnum));
                    }

                    int aanwezigheidsscore = 1;
                    bool isTFA = false;
                    double E_L_index = RekenZone.EnergieVerbruikVerlichting;
                    double fAanwezigheid = 1;
                    if (aanwezigheidsscore != 0) { fAanwezigheid = 0.3; }
                    else { if (isTFA == true) { fAanwezigheid = 0.5; } }
                    // Occupancy gains weight each function's table heat and temperature by its
                    // area. Appliance gains on the next line weight q_A by area in the same way.
                    double F_int_Oc = NEN7120.Formules.F_int_Oc(gebruiksfunctieWarmteState, gebruiksfunctieTWarmteState, gebruiksfunctieoppervlakte, Trace);
                    double F_int_A = NEN7120.Formules.F_int_A(gebruiksfunctieAanwezigheidEnverlichting, gebruiksfunctieoppervlakte, Trace);
                    // Lighting gains use the presence factor, the zone's lighting energy index and
                    // the annual hours from Tabel21_1.t_an.
                    double F_int_L = NEN7120.Formules.F_int_L(fAanwezigheid, E_L_index, Tabel21_1.t_an(), Trace);
                    // The fan part relates the zone's fan power and the monthly fan electricity to
                    // the month length tJ.
                    double F_int_V = NEN7120.Formules.F_int_V(P_fan_zone, P_fan, tJ, Trace);
                    double F_int_dis = NEN7120.Formules.F_int_dis();
                    // The five parts are combined into the zone's internal heat flow w_int.
                    w_int = NEN7120.Formules.F_int(F_int_Oc, F_int_A, F_int_L, F_int_V, F_int_dis, Trace);

                }
            }
            // Turns w_int into the monthly internal gain using tJ; this holds for both the
            // residential and non-residential values.
            double Q_int_mi = NEN7120.Formules.Q_int(w_int, tJ, Trace);
            List<double> gebruiksWaarde = new List<double>();

            double g_gl_n_def = 0;
            // Solar gain is the summed solar flow for Maand multiplied by tJ. The !isWoningBouw
            // argument is true for utility zones.
            double Q_sol_mi = this.Bereken_Som_F_sol(RekenZone, GlasOpties, ProfielOpties, AfstandhouderOpties, PaneelOpties, DeurOpties, ZonweringOpties, GevelIsolaties, DakIsolaties, Maand, false, !isWoningBouw, false, g_gl_n_def, Trace) * tJ;
            // Total loss combines transmission and ventilation; total gain on the next line
            // combines internal and solar gain.
            double Q_l_mi = NEN7120.Formules.Q_ht(Q_tr_mi, Q_ve_mi_mi, Trace);
            double Q_g_mi = NEN7120.Formules.Q_gn(Q_int_mi, Q_sol_mi, Trace);
            double y_mi = 0;
            // The gain-to-loss ratio is formed only for positive losses, so y_mi stays 0 when
            // losses are zero or negative.
            if (Q_l_mi > 0)
            {
                y_mi = NEN7120.Formules.y(Q_g_mi, Q_l_mi, Trace);
            }
            double n_gn_mi = 0;
            // In Ezie mode a non-positive ratio gives full utilisation 1. Otherwise utilisation
            // follows from tau through parameter a, and it stays 0 when tau is zero.
            if (this.mEzie && y_mi <= 0)
            {
                n_gn_mi = 1;
            }
            else if (tau != 0)
            {
                double a = NEN7120.Formules.a(1, tau, 15, Trace);
                n_gn_mi = NEN7120.Formules.n_gn(y_mi, a, Trace);
            }

            // Combines loss, utilisation factor and gain into the returned monthly heat need.
            return NEN7120.Formules.Q_nd_H(Q_l_mi, n_gn_mi, Q_g_mi, Trace);
        }
        /// <summary>
        /// Methoden voor ZoneScheidingsconstructie en ZoneVloer. Uiteindelijk een H_D_for vanuit Nen1068, version 2012.
        /// H_D_for hierin uitgesplitst naar losse methoden
        /// </summary>
        /// <returns>HD_for</returns>
        private double Bepaal_H_D(DhRekenZoneVast RekenZone, List<DhDakIsolatieOptie> DakOpties, List<DhGevelIsolatieOptie> GevelOpties, List<DhKozijnDeurOptie> DeurOpties, List<DhKozijnGlasOptie> GlasOpties, List<DhKozijnPaneelOptie> PaneelOpties, List<DhKozijnProfielOptie> ProfielOpties, List<DhAfstandhoudertjeOptie> AfstandhouderOpties, List<DhVloerIsolatieOptie> VloerOpties, bool ScheidingSerre, out double D_U_for, RegelgevingTrace Trace)
        {
            // D_U_for is assigned a real value only in the non-extended path; in the extended path
            // it stays 0, and callers pass it on as SD_for.
            D_U_for = 0; //uitvoerparameters
            double HD_for = 0;
            // AKol and UKol collect area and U pairs for the transmission sum. ASomU and USomU
            // collect a second set that only the non-extended D_U_for calculation reads.
            List<double> AKol = new List<double>();
            List<double> UKol = new List<double>();
            List<double> ASomU = new List<double>();
            List<double> USomU = new List<double>();
            #region KozijnVlakken
            foreach (DhKozijnGlasVlakVast vlak in RekenZone.KozijnVlakken)
            {
                // Each surface is skipped when extended calculation is on and it borders a serre,
                // or when existing-building mode is on and it borders a basement. The same two
                // filters repeat for every surface type.
                if (!this.mUitgebreidRekenen || vlak.Begrenzing != BegrenzingTypeEnum.Serre)
                {
                    if (!this.mBestaandeBouw || vlak.Begrenzing != BegrenzingTypeEnum.Kelder)
                    {
                        double GK_U = vlak.GeefUWaardeGlas(GlasOpties);
                        double RU_RF = vlak.GeefUWaardeFrame(ProfielOpties);
                        double GK_RL = vlak.GeefPsiWaardeGlas(AfstandhouderOpties);
                        // The U value computed from the chosen glass, frame and spacer is what gets added.
                        double GK_Ukozijn = Bereken_Ukozijn(GK_U, RU_RF, GK_RL);
                        // Window surfaces go only into AKol and UKol, never into the D_U_for
                        // lists.
                        AKol.Add(vlak.Oppervlakte);
                        UKol.Add(GK_Ukozijn);
                    }
                }
            }
            #endregion
            #region PaneelVlakken
            // Panels, doors, facades and roofs enter both list pairs, with the same area in each.
            foreach (DhKozijnPaneelVlakVast vlak in RekenZone.PaneelVlakken)
            {
                if (!this.mUitgebreidRekenen || vlak.Begrenzing != BegrenzingTypeEnum.Serre)
                {
                    if (!this.mBestaandeBouw || vlak.Begrenzing != BegrenzingTypeEnum.Kelder)
                    {
                        double PN_UPG = vlak.GeefUWaarde(PaneelOpties, this.mNEN1068_2012);
                        AKol.Add(vlak.Oppervlakte);
                        UKol.Add(PN_UPG);
                        ASomU.Add(vlak.Oppervlakte);
                        // With mVersie7120 of 1 or higher, the U value for the D_U_for list goes
                        // through AfrondenNaarBovenMetTolerantie with two digits and cTolerantie.
                        // UKol still keeps the unrounded value.
                        if (this.mVersie7120 < 1)
                        {
                            USomU.Add(PN_UPG);
                        }
                        else
                        {
                            USomU.Add(Extensions.AfrondenNaarBovenMetTolerantie(PN_UPG, 2, cTolerantie));
                        }
                    }
                }
            }
            #endregion
            #region DeurVlakken
            foreach (DhKozijnDeurVlakVast vlak in RekenZone.DeurVlakken)
            {
                if (!this.mUitgebreidRekenen || vlak.Begrenzing != BegrenzingTypeEnum.Serre)
                {
                    if (!this.mBestaandeBouw || vlak.Begrenzing != BegrenzingTypeEnum.Kelder)
                    {
                        double DR_UPG = vlak.GeefUWaarde(DeurOpties);
                        AKol.Add(vlak.Oppervlakte);
                        UKol.Add(DR_UPG);
                        ASomU.Add(vlak.Oppervlakte);
                        if (this.mVersie7120 < 1)
                        {
                            USomU.Add(DR_UPG);
                        }
                        else
                        {
                            USomU.Add(Extensions.AfrondenNaarBovenMetTolerantie(DR_UPG, 2, cTolerantie));
                        }
                    }
                }
            }
            #endregion
            #region GevelVlakken
            foreach (DhGevelVlakVast vlak in RekenZone.GevelVlakken)
            {
                if (!this.mUitgebreidRekenen || vlak.Begrenzing != BegrenzingTypeEnum.Serre)
                {
                    if (!this.mBestaandeBouw || vlak.Begrenzing != BegrenzingTypeEnum.Kelder)
                    {
                        double GL_U = vlak.GeefUWaarde(GevelOpties, mNEN1068_2012);
                        // Partition constructions between zones are left out of the transmission
                        // lists but still count toward D_U_for.
                        if (vlak.Begrenzing != BegrenzingTypeEnum.ScheidingsConstructie)
                        {
                            AKol.Add(vlak.Oppervlakte);
                            UKol.Add(GL_U);
                        }
                        ASomU.Add(vlak.Oppervlakte);
                        if (this.mVersie7120 < 1)
                        {
                            USomU.Add(GL_U);
                        }
                        else
                        {
                            USomU.Add(Extensions.AfrondenNaarBovenMetTolerantie(GL_U, 2, cTolerantie));
                        }
                    }
                }
            }
            #endregion
            #region DakVlakken
            foreach (DhDakVlakVast vlak in RekenZone.DakVlakken)
            {
                if (!this.mUitgebreidRekenen || vlak.Begrenzing != BegrenzingTypeEnum.Serre)
                {
                    if (!this.mBestaandeBouw || vlak.Begrenzing != BegrenzingTypeEnum.Kelder)
                    {
                        double DK_U = vlak.GeefUWaarde(DakOpties, mNEN1068_2012);
                        AKol.Add(vlak.Oppervlakte);
                        UKol.Add(DK_U);
                        ASomU.Add(vlak.Oppervlakte);
                        if (this.mVersie7120 < 1)
                        {
                            USomU.Add(DK_U);
                        }
                        else
                        {
                            USomU.Add(Extensions.AfrondenNaarBovenMetTolerantie(DK_U, 2, cTolerantie));
                        }
                    }
                }
            }
            #endregion
            #region VloerVlakken
            // Floors are handled only under the 2012 method; in the other path they add nothing to
            // this coefficient.
            if (this.mNEN1068_2012)
            {
                foreach (DhVloerVlakVast vlak in RekenZone.VloerVlakken)
                {
                    // The floor U value is read before the boundary filters because the D_U_for
                    // part below uses it for every floor, whatever its boundary.
                    double VL_U = vlak.GeefUWaarde(VloerOpties, this.mNEN1068_2012, mVersie7120);
                    if (!this.mUitgebreidRekenen || vlak.Begrenzing != BegrenzingTypeEnum.Serre)
                    {
                        if (!this.mBestaandeBouw || vlak.Begrenzing != BegrenzingTypeEnum.Kelder)
                        {
                            // Only floors over a crawl space or the ground enter the transmission
                            // lists, with AMidden as their area.
                            if (vlak.Begrenzing == BegrenzingTypeEnum.KruipRuimte || vlak.Begrenzing == BegrenzingTypeEnum.Grond)
                            {
                                AKol.Add(vlak.AMidden);
                                UKol.Add(VL_U);
                            }
                        }
                    }
                    // Without extended calculation, a positive wall-to-ground pair takes priority.
                    // A basement floor counts only when that pair is absent, for example
                    // WandGrondA 0 with AMidden 20 and U 0.3 adds 20 and 0.3.
                    if (!this.mUitgebreidRekenen)
                    {
                        if (vlak.WandGrondA > 0 && vlak.WandGrondU > 0)
                        {
                            //Waarden afwijkend van cbs.
                            ASomU.Add(vlak.WandGrondA);
                            if (this.mVersie7120 < 1)
                            {
                                USomU.Add(vlak.WandGrondU);
                            }
                            else
                            {
                                USomU.Add(Extensions.AfrondenNaarBovenMetTolerantie(vlak.WandGrondU, 2, cTolerantie));
                            }
                        }
                        else if (vlak.Begrenzing == BegrenzingTypeEnum.Kelder)
                        {
                            if (vlak.AMidden > 0 && VL_U > 0)
                            {
                                //Waarden zoals cbs gebruikt
                                ASomU.Add(vlak.AMidden);
                                // This floor U is added without the version-dependent rounding
                                // used for the other surfaces.
                                USomU.Add(VL_U);
                            }
                        }
                    }
                }
            }
            #endregion
            // The extended path adds the zone's thermal bridge lengths and psi values, with
            // SomAjLj starting empty.
            if (this.mUitgebreidRekenen)
            {
                List<double> Lkol = RekenZone.KoudeBrugLengtes;
                List<double> lPsiKol = RekenZone.KoudeBrugPsiWaardes;
                List<double> SomAjLj = new List<double>();
                HD_for = Formules2012.H_D(AKol, UKol, Lkol, lPsiKol, SomAjLj, Trace);
            }
            if (!this.mUitgebreidRekenen)
            {
                //berekening conform CBS
                D_U_for = Formules2012.D_U_for(ASomU, USomU, null);
                // The non-extended path first derives D_U_for from the second list pair and then
                // combines it with AKol and UKol.
                HD_for = Formules2012.H_D_for(AKol, UKol, D_U_for, Trace);
            }
            return HD_for;
        }

        /// <summary>
        /// Returns the collective tap-water generation efficiency. The rounded gross demand is
        /// written into the building model before the efficiency is read from it, so the value
        /// returned can depend on that demand.
        /// </summary>
        private double BepaalOpwekkingsrendementTapwaterCollectief(DhTapwaterOpwekkerOptie TapwaterOpwekker, DhTapwaterDistributieOptie TapwaterDistributie, double BrutoBehoefte, RegelgevingTrace Trace)
        {
            int toestelNr = TapwaterOpwekker.ToestelNummer;
            double cwKlasse = TapwaterOpwekker.CWKlasse;
            double n_gen_W = 0;
            TapwaterOpwekker.GebouwModel.WijzigInstantieEigenschapWaarde(TapwaterOpwekker.OpwekkerId, "bruto tapbehoefte", Extensions.Afronden(BrutoBehoefte, 0));
            // The "reken" efficiency property is tried first, and the plain property serves as a
            // fallback when that lookup fails.
            if (!RegelgevingDataExtractor.GeefRendement(TapwaterOpwekker.GebouwModel, TapwaterOpwekker.OpwekkerId, "opwekkingsrendement tapwater reken", out n_gen_W, null))
            {
                RegelgevingDataExtractor.GeefRendement(TapwaterOpwekker.GebouwModel, TapwaterOpwekker.OpwekkerId, "opwekkingsrendement tapwater", out n_gen_W, null);
            }
            // A non-positive efficiency falls back to the table value times the storage factor,
            // rounded down to a multiple of 0.025. For example, 0.9 × 0.8 = 0.72 becomes 0.7.
            if (n_gen_W <= 0)
            {
                VerwarmingstoestelEnum typeToestel = TapwaterOpwekker.TypeToestel;
                bool isBinnenEPCBegrenzing = TapwaterOpwekker.BinnenEPCBegrenzing;
                double n_gen = Tabel19_19.n_gen(typeToestel, isBinnenEPCBegrenzing, true);

                double n_gen_sto = 0.5;
                double leidingIsolatiedikte = 0;
                this.BepaalRendementVerliesTapwater(TapwaterOpwekker, TapwaterDistributie, out n_gen_sto, out leidingIsolatiedikte);
                n_gen_W = Extensions.AfrondenOpVeelVoudNaarOnder(n_gen_sto * n_gen, 0.025, cTolerantie);
            }
            return n_gen_W;
        }

        /// <summary>
        /// Sets the storage factor from the vessel insulation thickness and passes out the pipe
        /// insulation thickness unchanged.
        /// </summary>
        private void BepaalRendementVerliesTapwater(DhTapwaterOpwekkerOptie TapwaterOpwekker, DhTapwaterDistributieOptie TapwaterDistributie, out double n_gen_sto, out double LeidingIsolatiedikte)
        {
            n_gen_sto = 0.5;
            LeidingIsolatiedikte = TapwaterDistributie.IsolatieDikteLeidingen;
            double opslagdikte = TapwaterOpwekker.IsolatieDikteOpslagVat;
            // A thickness of 20 or more gives 0.9, from 10 to below 20 gives 0.8, and below 10
            // keeps 0.5. For example, 15 gives 0.8.
            if (opslagdikte >= 20)
            {
                n_gen_sto = 0.9;
                return;
            }
            if (opslagdikte >= 10)
            {
                n_gen_sto = 0.8;
            }
        }

        /// <summary>
        /// Returns the space-heating generation efficiency. External heat delivery defaults to 1
        /// when no value is given. Otherwise a positive stored value is rounded down to a grid, and
        /// a non-positive one is taken from tables by system, device type and heat pump source.
        /// </summary>
        private double BepaalOpwekkingsrendementVerwarming(DhVerwarmingOpwekkerOptie VerwarmingOpwekker, bool IsAdditioneelToestel, VerwarmingssysteemEnum Systeem, bool Woningbouw)
        {
            double opwekkingsRendement = VerwarmingOpwekker.OpwekkingsRendement;
            bool isBinnenEPCBegrenzing = VerwarmingOpwekker.BinnenEPCBegrenzing; // TOESTEL_EPC_BEGRENZING
            VerwarmingstoestelEnum toestelType = VerwarmingOpwekker.VerwarmingsToestel;    // TOESTEL_TYPE
            EnergiedragerEnum toestelEnergieDrager = VerwarmingOpwekker.EnergieDrager;

            if (VerwarmingOpwekker.IsExterneWarmtelevering)
            {
                if (opwekkingsRendement <= 0)
                {
                    opwekkingsRendement = 1;
                }
            }
            else
            {
                if (opwekkingsRendement <= 0)
                {
                    // With no heating system and no stored value, the non-positive stored value is
                    // returned unchanged.
                    if (Systeem != VerwarmingssysteemEnum.GeenVerwarming)
                    {
                        // A system without a device type gets 1 for electric heating, 0.65 for
                        // block heating via tap water, or 1 for electric hot water. Other
                        // combinations keep the stored value.
                        if (toestelType == VerwarmingstoestelEnum.GeenVerwarming)
                        {
                            if (Systeem == VerwarmingssysteemEnum.Elektrisch && toestelEnergieDrager == EnergiedragerEnum.Elektriciteit)
                            {
                                opwekkingsRendement = 1;
                            }
                            else if (Systeem == VerwarmingssysteemEnum.Warmwater)
                            {
                                if (toestelEnergieDrager == EnergiedragerEnum.BlokverwarmingTapwater)
                                {
                                    opwekkingsRendement = 0.65;
                                }
                                else if (toestelEnergieDrager == EnergiedragerEnum.Elektriciteit)
                                {
                                    opwekkingsRendement = 1;
                                }
                            }
                        }
                        else if (VerwarmingOpwekker.IsWarmtePomp)
                        {
                            if (Woningbouw)
                            {
                                // Residential heat pumps get a table value only for the three
                                // air-type sources; other sources keep the stored value before the
                                // clamp below.
                                if (VerwarmingOpwekker.WarmteBron == WarmtepompTypeEnum.Buitenlucht || VerwarmingOpwekker.WarmteBron == WarmtepompTypeEnum.PVTLucht || VerwarmingOpwekker.WarmteBron == WarmtepompTypeEnum.AbsorptieLucht)
                                {
                                    double Q_H_lvl_opPix = 1.0; // Opgepiekste vermogens (delen van) lucht-lucht warmtepompen kunnen in de rekenmethode worden verdisconteerd.
                                    opwekkingsRendement = Tabel14_13.n_gen(Systeem, toestelType, VerwarmingOpwekker.WarmteBron, VerwarmingOpwekker.HeeftWarmtePompKeurCertificaat, VerwarmingOpwekker.AanvoerTemperatuur, Q_H_lvl_opPix);

                                }
                            }
                            else
                            {
                                if (VerwarmingOpwekker.WarmteBron != WarmtepompTypeEnum.GeenWarmtepomp)
                                {
                                    // Non-residential heat pumps with any source use a table keyed
                                    // on electric drive, source and supply temperature.
                                    opwekkingsRendement = Tabel14_16.n_gen(VerwarmingOpwekker.IsWarmtePompElektrisch, VerwarmingOpwekker.WarmteBron, VerwarmingOpwekker.AanvoerTemperatuur);
                                }
                            }
                            // Negative values are clamped to 0 for heat pumps only.
                            if (opwekkingsRendement < 0)
                            {
                                opwekkingsRendement = 0;
                            }
                        }
                        else
                        {
                            // IsWarmtePomp is already false on this path, so the flag turns false
                            // only for an additional device on a generator marked as an HR
                            // electric boiler.
                            bool useStandaardWaardeHR = true;
                            if (IsAdditioneelToestel)
                            {
                                if (VerwarmingOpwekker.IsWarmtePomp || VerwarmingOpwekker.IsHRElektraKetel)
                                {
                                    useStandaardWaardeHR = false;
                                }
                            }

                            // Additional devices read the Additioneel properties; an HR electric
                            // additional device takes its stored efficiency directly.
                            if (IsAdditioneelToestel)
                            {
                                if (VerwarmingOpwekker.AdditioneelIsHRElektraKetel)
                                {
                                    opwekkingsRendement = VerwarmingOpwekker.AdditioneelOpwekkingsRendement;
                                }
                                else
                                {
                                    opwekkingsRendement = Tabel14_11.n_gen(Systeem, VerwarmingOpwekker.AdditioneelToestelType,
                                        useStandaardWaardeHR, VerwarmingOpwekker.AdditioneelBinnenEPCBegrenzing,
                                        VerwarmingOpwekker.AdditioneelAfvoerVerbrandingsGassen, VerwarmingOpwekker.AdditioneelIsLageTemperatuur);
                                }
                            }
                            else
                            {
                                if (VerwarmingOpwekker.IsHRElektraKetel)
                                {
                                    opwekkingsRendement = VerwarmingOpwekker.OpwekkingsRendement;
                                }
                                else
                                {
                                    opwekkingsRendement = Tabel14_11.n_gen(Systeem, toestelType, useStandaardWaardeHR, isBinnenEPCBegrenzing,
                                           VerwarmingOpwekker.AfvoerVerbrandingsGassen, VerwarmingOpwekker.IsLageTemperatuur);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A positive stored value has cTolerantie added and is rounded down to
                    // multiples of 0.05 for electricity and 0.025 otherwise. For example, 3.87 on
                    // electricity becomes 3.85, and 0.974 on gas becomes 0.95.
                    if (toestelEnergieDrager == EnergiedragerEnum.Elektriciteit)
                    {
                        opwekkingsRendement = Extensions.AfrondenOpVeelVoudNaarOnder(opwekkingsRendement + cTolerantie, 0.05, cTolerantie);
                    }
                    else
                    {
                        opwekkingsRendement = Extensions.AfrondenOpVeelVoudNaarOnder(opwekkingsRendement + cTolerantie, 0.025, cTolerantie);
                    }
                }
            }
            return opwekkingsRendement;
        }
        #endregion
    }
}
