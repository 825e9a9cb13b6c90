/*
 * Computes the yearly and monthly energy that domestic hot water draws from one energy carrier for
 * one candidate solution of the branch-and-bound optimisation. BepaalEnergiegebruikWarmtapwater
 * reads the selected options from the solution and builds twelve monthly emission demands. It
 * turns them into distribution heat (Bereken_Q_dis, Bereken_Q_dis_an), subtracts the solar
 * contribution per month (BerekenGeleverdeEnergieTapwater), and divides the delivered heat by a
 * generator efficiency. The efficiency methods write the gross demand into the building model
 * before they read efficiency properties back, so each property is read after its input has been
 * set. Shared state is mOptieTypePakket, mKlimaatData, mVersie7120 and cTolerantie.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGebouwModel;
using DhOplosser;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;

namespace Regelgeving.EPGOptimalisatie
{
    /// <summary>
    ///   Optimalisatie voor Energie Prestatie;
    /// </summary>
    public partial class SelvaToOptimalisatie : DhBranchBound
    {
        /// <summary>
        /// Berekent de geleverde energie voor de opwekking van warm tapwater.
        /// </summary>
        /// <param name="Trace">
        ///   Onderzoeksmechanisme; lijst met berekeningsstappen. Als Trace niet null is,
        ///   vult de methode de lijst met hier de gebruikte berekeningsstappen en tussenresultaten.
        /// </param>
        /// <returns>De geleverde energie in MJ, em-ef</returns>
        private List<double> BerekenGeleverdeEnergieTapwater(DhRekenZoneOptieType RekenZoneOptieType, DhVerwarmingOpwekkerOptie VerwarmingOpwekker,
              DhZonneboilerOptie ZonneboilerOptie, DhTapwaterOpwekkerOptie TapwaterOpwekker, DhTapwaterDistributieOptie TapwaterDistributie, List<double> Q_em, RegelgevingTrace Trace)
        {
            var resultList = new List<double>();

            // Annual distribution heat, the sum of the twelve monthly values. It is computed
            // before the monthly loop because the solar tables and the collector's yearly demand
            // property need the whole year, not a single month.
            var Q_dis_an = Bereken_Q_dis_an(RekenZoneOptieType, VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, Q_em);
            
            double A_sol = 0;
            double g = 0;
            // Out-of-range enum value used as "no orientation". It is only replaced, and only
            // passed to Tabel21_2, when a solar boiler is present.
            OrientatieEnum α = (OrientatieEnum)(-1);
            bool zonnekeur = false;
            bool W_sol_sto_low_el = false;
            bool p_loop_separaat = false;

            double V_sol_sto = 0;
            double V_W_sto = 0;
            // Shading/sub fraction defaults to 1 so that, without a solar boiler, nothing reduces
            // the solar yield; it is only read inside the solar branches.
            double l_s = 1;
            bool PVT_systeem = false;
            bool onafgedekt = false;
            double E_sol_col_sys = 0;

            // All solar inputs are read once here, outside the month loop, because none of them
            // change per month; without a solar boiler they keep their zero/false defaults and the
            // monthly renewable heat stays 0.
            bool zonneboiler_aanwezig = ZonneboilerOptie.IsAanwezig;
            if (zonneboiler_aanwezig)
            {
                PVT_systeem = ZonneboilerOptie.IsPVTSysteem;
                onafgedekt = ZonneboilerOptie.IsPVTOnafgedekt;
                V_W_sto = TapwaterOpwekker.TotaalVolumeOpslagVat;

                A_sol = ZonneboilerOptie.CollectorOppervlakte;
                g = ZonneboilerOptie.Helling;
                α = ZonneboilerOptie.Orientatie;
                W_sol_sto_low_el = ZonneboilerOptie.Naverwarming;
                p_loop_separaat = ZonneboilerOptie.NaverwarmingGas;
                zonnekeur = ZonneboilerOptie.Zonnekeur;
                V_sol_sto = ZonneboilerOptie.Volume;
                // Sub fractie t.b.v. berekening Q_sol
                l_s = ZonneboilerOptie.F_sh_ob_an;

                // The yearly tap demand is written to the collector in GJ (MJ divided by 1000,
                // rounded to three decimals) before the saving properties are read, so any value
                // the model derives from it belongs to this solution's demand.
                ZonneboilerOptie.GebouwModel.WijzigInstantieEigenschapWaarde(ZonneboilerOptie.CollectorId, "jaarlijkse tapvraag", Extensions.Afronden(Q_dis_an / 1000, 3));

                // The "reken" (calculated) saving is preferred; only if it cannot be read is the
                // plain "jaarlijkse energiebesparing" property used. If neither is available,
                // E_sol_col_sys keeps whatever the out parameter returns, and the table route
                // below is only skipped when the value is positive.
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(ZonneboilerOptie.GebouwModel, ZonneboilerOptie.CollectorId, "jaarlijkse energiebesparing reken", out E_sol_col_sys))
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(ZonneboilerOptie.GebouwModel, ZonneboilerOptie.CollectorId, "jaarlijkse energiebesparing", out E_sol_col_sys);
                }
                // Converts GJ to MJ so it matches the other energies in this method, e.g. 1.8 GJ
                // becomes 1800 MJ.
                E_sol_col_sys *= 1000; //WP B2020. "Rekenwaarde..." staat in [GJ]

            }

            // One pass per calendar month, 1 to 12. Each pass adds exactly one value, so the
            // returned list always has twelve entries in month order.
            for (int Maand = 1; Maand <= 12; ++Maand)
            {
                // Monthly distribution heat with Trace passed on, so the traced steps for each
                // month appear here and not in the annual sum above.
                double Q_dis = Bereken_Q_dis(RekenZoneOptieType, VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, Maand, Q_em, Trace);
                
                double Q_W_ren = 0;
                if (zonneboiler_aanwezig)
                {
                    // Month duration and year duration come from Tabel21_1; the monthly solar
                    // yield is scaled by the ratio of irradiation and time between month and year.
                    double t_per = Tabel21_1.t(Maand);
                    double t_year = Tabel21_1.t_an();
                    double T_W_set = 60;
                    double T_ext = 20;

                    // tijdwaardes in [Ms]
                    double I_sol_mon = mKlimaatData.FactorZonnestraling[Maand] * Tabel21_2.l_sol(Maand, g, α);

                    double Q_sol = 0;
                    double Q_W_ls = 0;

                    // Only with electric post-heating in the solar storage is a storage loss
                    // computed; otherwise Q_W_ls stays 0 and no storage loss is subtracted from
                    // the renewable heat.
                    if (W_sol_sto_low_el) // sto is else HRnWaterBesparend
                    {
                        Q_W_ls = NEN7120.Formules.Q_bu_ls_sto(V_sol_sto, T_W_set, T_ext, t_per, p_loop_separaat, Trace);
                    }
                    // Collectors up to 10 m² use the reference-yield tables; larger areas take the
                    // collector-coefficient route in the else branch.
                    if (A_sol <= 10) // nen7120 tabel 19.10 of tabel 19.11 met max A_sol = 10
                    {
                        double E_sol_col_ref = 0;

                        // A positive saving from the building model takes precedence over the
                        // tables; a zero or negative value falls through to the table lookup with
                        // the annual demand.
                        if (E_sol_col_sys > 0)
                        {
                            E_sol_col_ref = E_sol_col_sys;
                        }
                        else // reken handmatige tapvraag 
                        {
                            // Zonnekeur selects table 19.11 instead of 19.10; mVersie7120 below 1
                            // selects the older table set, otherwise the _C4 variant is used. In
                            // all four cases the result is then rounded with
                            // AfrondenVolgensBijlageJNaarOnder.
                            if (!zonnekeur)
                            {
                                if (mVersie7120 < 1)
                                {
                                    E_sol_col_ref = Tabel19_10.Q_sol_45zuid_an(A_sol, Q_dis_an);
                                }
                                else
                                {
                                    E_sol_col_ref = Tabel19_10_C4.Q_sol_45zuid_an(A_sol, Q_dis_an);
                                }
                                E_sol_col_ref = E_sol_col_ref.AfrondenVolgensBijlageJNaarOnder();
                            }
                            else
                            {
                                if (mVersie7120 < 1)
                                {
                                    E_sol_col_ref = Tabel19_11.Q_sol_45zuid_an(A_sol, Q_dis_an);
                                }
                                else
                                {
                                    E_sol_col_ref = Tabel19_11_C4.Q_sol_45zuid_an(A_sol, Q_dis_an);
                                }
                                E_sol_col_ref = E_sol_col_ref.AfrondenVolgensBijlageJNaarOnder();
                            }
                        }
                        // The reference yield applies to a collector at 45° facing south; Q_sol
                        // scales it to this month with the actual irradiation I_sol_mon, the sub
                        // fraction l_s and the month's share of the year.
                        var Q_sol_45zuid_an = mKlimaatData.I_sol_45zuid_an;
                        Q_sol = NEN7120.Formules.Q_sol(E_sol_col_ref, l_s, I_sol_mon, t_per, Q_sol_45zuid_an, t_year, Trace);
                    }
                    else  // nen12975-2
                    {
                        double A_sol_nen12975 = V_sol_sto;
                        // All three collector coefficients must be positive; if any of them is
                        // zero or missing, Q_sol stays 0 for this month and only the storage loss,
                        // if any, enters the renewable heat.
                        if (ZonneboilerOptie.HoekAfhankelijkheidsCoefficient>0 && ZonneboilerOptie.WarmteVerliesCoefficient>0 && ZonneboilerOptie.VloeistofInhoud>0)
                        {
                            double l_s_sol = 1;
                            if (ZonneboilerOptie.VoorVerwarmingEnTapwater)
                            {
                                double Q_da_heat = Q_dis;
                                if (Q_da_heat>0 && Q_dis > 0)
                                {
                                    l_s_sol = Q_dis / (Q_da_heat + Q_dis);
                                }
                            }
                            double dltL_store = 0.05;
                            double dltL_store_in_build = 0.05;
                            double V_c = NEN7120.Formules.A_sto(A_sol_nen12975, Trace);
                            double f_low = 1;
                            // Night-current storage lowers the storage factor f_low from 1 to 0.7,
                            // which is passed into f_sto.
                            if (ZonneboilerOptie.IsNachtStroom)
                            {
                                f_low = 0.7; //20% (reduced to 15…10% in future version) effectively usable solar yield
                            }
                            double T_W_max = 40;

                            double T_atm = 10; //assumed yearly temperature atmosphere

                            double T_W_set_0 = NEN7120.Formules.T_0(T_W_max, T_atm, T_ext, Trace); //(X) Temperature atmosphere when heat demand for domestic not positive only for into da

                            double H_loop_p = NEN7120.Formules.H_loop_p(ZonneboilerOptie.IsGeisoleerd, A_sol, Trace);
                            double n0_col = TabelI_2.n_0(ZonneboilerOptie.IsVlakkePlaat, ZonneboilerOptie.HeeftAfdekking, ZonneboilerOptie.SpectraalSelectief, zonnekeur);
                            double H_sto = NEN7120.Formules.H_sto(dltL_store, V_c, dltL_store_in_build, Trace);

                            double H_loop = NEN7120.Formules.h_loop(ZonneboilerOptie.WarmteVerliesCoefficient, ZonneboilerOptie.WarmteVerliesCoefficientTemperatuurAfhankelijk, H_loop_p, A_sol, Trace);
                            double s_st = 0.85;//Default value in Dutch version
                            double D_T = NEN7120.Formules.D_T(T_W_set_0, T_ext, Trace);
                            double f_sto = NEN7120.Formules.f_sto(A_sol, A_sol_nen12975, f_low, ZonneboilerOptie.VloeistofInhoud, Trace);
                            double X = NEN7120.Formules.Y(l_s_sol, A_sol, ZonneboilerOptie.HoekAfhankelijkheidsCoefficient, n0_col, s_st, l_s, I_sol_mon, t_per, Q_dis, Trace);
                            double Y = NEN7120.Formules.X(l_s_sol, A_sol, H_loop, s_st, D_T, f_sto, t_per, Q_dis, Trace);

                            // Version choice: below 1 the storage-loss correction depends only on
                            // H_sto and the set temperature. From version 1 on it also uses the
                            // storage volume, the atmosphere temperature and the performance
                            // factor f_t derived from the first solar estimate Q1_sol.
                            if (mVersie7120 < 1)
                            {
                                double Q_ren_ls_sto_cor = NEN7120.Formules.Q_ren_ls_sto_corr(l_s_sol, H_sto, T_W_set, T_ext, t_per, Trace);
                                Q_sol = NEN7120.Formules.Q_sol(X, Y, Q_dis, Q_ren_ls_sto_cor, Trace);
                            }
                            else
                            {
                                double Q1_sol = NEN7120.Formules.Q1_sol(X, Y, Q_dis, Trace);

                                //Meededeling 29-4-2024
                                //Prestatiefactor f_t_m= Q_n_sol/Q_n_max
                                double f_t = 0;
                                // Guards the division: with no monthly distribution heat, f_t
                                // stays 0. Otherwise it is capped at 1, e.g. Q1_sol = 300 MJ and
                                // Q_dis = 250 MJ give 1.2, which becomes 1.
                                if (Q_dis>0)
                                {
                                    f_t = Math.Min(1, Q1_sol / Q_dis);
                                }

                                // This storage-loss correction depends on f_t, so Q1_sol must be
                                // computed first; Q_sol is then derived from Q1_sol and this
                                // correction.
                                double Q_ren_ls_sto_cor = NEN7120.Formules.Q_ren_ls_sto_corr(l_s_sol, H_sto, A_sol_nen12975, ZonneboilerOptie.VloeistofInhoud, T_atm, f_t, T_ext, t_per, Trace);
                                Q_sol = NEN7120.Formules.Q_sol(Q1_sol, Q_ren_ls_sto_cor, Trace);
                            }

                        }
                    }

                    // Q_W_ren bij WarmtePompBoiler kan een hoger rendement (bijvoorbeeld 1,1) gebruikt worden.
                    if (PVT_systeem)
                    {
                        // A PVT system uses an efficiency of 0.9 by default. Only a covered PVT
                        // collector with a known storage volume gets its value from table 19.12,
                        // based on collector area and volume.
                        double n_ren_bu_ls_sto = 0.9;
                        if (!onafgedekt && V_W_sto > 0)
                        {
                            n_ren_bu_ls_sto = Tabel19_12.f_PVT_th(A_sol, V_W_sto);
                        }
                        Q_W_ren = NEN7120.Formules.Q_ren(n_ren_bu_ls_sto, Q_sol, Q_W_ls, Trace);
                    }
                    else
                    {
                        // Without PVT, the renewable heat is computed from the solar yield and the
                        // storage loss without an extra efficiency factor.
                        Q_W_ren = NEN7120.Formules.Q_W_ren(Q_sol, Q_W_ls, Trace);
                    }
                }
                // Non-renewable delivered heat for the month, derived from the distribution heat
                // and the renewable part; without a solar boiler Q_W_ren is 0.
                double Q_dis_nren = NEN7120.Formules.Q_dis_nren(Q_dis, Q_W_ren, Trace);
                // Clamps tiny negative results caused by floating-point rounding, so no month can
                // return negative energy that would reduce the yearly sum.
                if (Q_dis_nren < 0.0)
                {
                    // In specifieke situaties kan door rekenonnauwkeurigheden een Q_dis_nren van -1e-13 MJ optreden
                    Q_dis_nren = 0.0;
                }

                resultList.Add(Q_dis_nren);
            }
            return resultList;
        }

        /// <summary>
        ///   Berekent warmteverlies van de distributieleidingen. Kan zowel de warmtevraag berekenen als de te leveren warmte.
        /// </summary>
        /// <param name="Maand">De beschouwde maand.</param>
        /// <param name="Trace">
        ///   Onderzoeksmechanisme; lijst met berekeningsstappen. Als Trace niet null is,
        ///   vult de methode de lijst met hier de gebruikte berekeningsstappen en tussenresultaten.
        /// </param>
        /// <returns>
        ///   Het warmteverlies van de distributieleidingen in MJ
        /// </returns>
        private double Bereken_Q_dis(DhRekenZoneOptieType RekenZoneOptieType, DhVerwarmingOpwekkerOptie VerwarmingOpwekker,
              DhTapwaterOpwekkerOptie TapwaterOpwekker, DhTapwaterDistributieOptie TapwaterDistributie, int Maand, List<double> Q_em, RegelgevingTrace Trace)
        {
            // Both efficiencies default to 1, so for a non-collective generator Q_dis is derived
            // from Q_em with no distribution or conversion loss beyond what n_W_dis adds with ζ =
            // 1.
            double n_W_dis_del = 1;
            double n_W_dis_sto = 1;
            string Type = string.Empty;
            // Only collective systems get distribution and conversion losses; the Type label that
            // comes back is not used here.
            if (TapwaterOpwekker.IsCollectief)
            {
                bool Woningbouw = RekenZoneOptieType.AlleZonesWoningBouw;
                // The collective efficiency takes the annual emission demand (the sum of all
                // twelve Q_em entries), not this month's, so every month gets the same efficiency.
                n_W_dis_del = BepaalDistributieRendementTapwaterCollectief(TapwaterDistributie, Woningbouw, Q_em.Sum(), out Type, Trace);
                n_W_dis_sto = BepaalConversieRendementTapwater(VerwarmingOpwekker, TapwaterDistributie, Trace);
            }
            double ζ = 1;
            double n_W_dis = NEN7120.Formules.n_W_dis(n_W_dis_del, n_W_dis_sto, ζ, Trace);
            // Q_em is indexed by Maand - 1, so the list must hold at least twelve entries in month
            // order; a shorter list throws for later months.
            return NEN7120.Formules.Q_dis(Q_em[Maand - 1], n_W_dis, Trace);
        }

        /// <summary>
        /// Bepaalt het conversierendement voor tapwater obv de verwarmingsopwekker en tapwaterdageiding.
        /// </summary>
        /// <param name="VerwarmingOpwekker"></param>
        /// <param name="TapwaterDistributie"></param>
        /// <param name="Trace"></param>
        /// <returns>Conversierendement (n_W_dis_sto) </returns>
        private double BepaalConversieRendementTapwater(DhVerwarmingOpwekkerOptie VerwarmingOpwekker, DhTapwaterDistributieOptie TapwaterDistributie, RegelgevingTrace Trace)
        {
            // Without a delivery set, the conversion efficiency is 1; with one, table 19.7 gives a
            // value that depends only on whether the heating generator is low-temperature.
            double ConversieRendement = 1;

            if (TapwaterDistributie.HeeftAfleverset)
            {
                ConversieRendement = Tabel19_7.n_dis_conv(VerwarmingOpwekker.IsLageTemperatuur);
            }

            return ConversieRendement;
        }

        /// <summary>
        ///   Berekent warmteverlies van de distributieleidingen. Kan zowel de warmtevraag berekenen als de te leveren warmte.
        /// </summary>
        /// <returns>
        ///   Het warmteverlies van de distributieleidingen in MJ
        /// </returns>
        private double Bereken_Q_dis_an(DhRekenZoneOptieType RekenZoneOptieType, DhVerwarmingOpwekkerOptie VerwarmingOpwekker,
              DhTapwaterOpwekkerOptie TapwaterOpwekker, DhTapwaterDistributieOptie TapwaterDistributie, List<double> Q_em)
        {
            double result = 0.0;
            for (int Maand = 1; Maand <= 12; ++Maand)
            {
                // Trace is null so that the twelve internal calls do not add steps to the trace;
                // the monthly traced values are produced later by BerekenGeleverdeEnergieTapwater.
                result += Bereken_Q_dis(RekenZoneOptieType, VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, Maand, Q_em, null);
            }
            return result;
        }

        /// <summary>
        /// PM aanvulling: bepaalt het opwekkingsrendement afhankelijk van de bruto behoefte t.b.v. het bepalen van de geleverde energie;
        /// </summary>
        /// <param name="BrutoBehoefte"></param>
        /// <returns>opwekkingsrendement</returns>
        private double BepaalOpwekkingsrendementTapwater(DhTapwaterOpwekkerOptie TapwaterOpwekker, double BrutoBehoefte)
        {
            double opwekkingsrendement = 0;

            // The gross demand is written to the generator, rounded to whole units, before the
            // efficiency is read, so the efficiency the model returns belongs to this demand.
            TapwaterOpwekker.GebouwModel.WijzigInstantieEigenschapWaarde(TapwaterOpwekker.OpwekkerId, "bruto tapbehoefte", BrutoBehoefte.Afronden(0));
            // The "reken" efficiency is read first; the plain property is the fallback. A result
            // of zero or below means no usable value and triggers the table calculation further
            // down.
            if (!RegelgevingDataExtractor.GeefRendement(TapwaterOpwekker.GebouwModel, TapwaterOpwekker.OpwekkerId, "opwekkingsrendement tapwater reken", out opwekkingsrendement))
            {
                RegelgevingDataExtractor.GeefRendement(TapwaterOpwekker.GebouwModel, TapwaterOpwekker.OpwekkerId, "opwekkingsrendement tapwater", out opwekkingsrendement);
            }

            // B2020 reset c_gen Carrier percentage als opwekkingsrendement afwijkt van bruto-opwekkingsrendementen in tabel 19.17 t/m 19.23.
            // C2018 Snelle test met controle op redelijkheid rendement (als er al een rendement is ingesteld en die is hoger dan de berekende waarde, dan gaat die voor)
            {
                int toestelnummer = TapwaterOpwekker.ToestelNummer;
                var CWKlasse = TapwaterOpwekker.CWKlasse;
                var EnergieDrager = TapwaterOpwekker.EnergieDrager;

                // No efficiency from the model: derive c_gen from the CW class and the demand,
                // then get the efficiency from table 19.16 for the device number.
                if (opwekkingsrendement <= 0)
                {
                    bool ElektroWarmtePompBoiler = TapwaterOpwekker.IsElektroBoiler || TapwaterOpwekker.IsWarmtePompBoiler || TapwaterOpwekker.IsWarmtePomp;

                    double c_gen = 0;
                    // Leeg means no CW class is set, which leads to interpolation between two
                    // classes chosen by the demand. NoneSpecified is treated as a class with c_gen
                    // = 1.
                    if (CWKlasse != CWklasseEnum.Leeg)
                    {
                        if (CWKlasse == CWklasseEnum.NoneSpecified)
                        {
                            c_gen = 1; //"Niet nader te definiëren toestel” verondersteld een klasse waarin 100 % condenserend rendement gerealiseerd wordt
                        }
                        else // 2018-02-12 Bemerking en afspraak:
                        // De huidige c_gen = 0 gaat uit van bruto verhoogd met 85 % (als CWklasse 100 % condenserend is). 2018-04-24b
                        {
                            // Heat pumps use table 19.18, where a negative c_gen is clamped to 0;
                            // other devices use table 19.17 without clamping.
                            if (TapwaterOpwekker.IsWarmtePomp)
                            {
                                c_gen = Tabel19_18.c_gen(CWKlasse, BrutoBehoefte);
                                if (c_gen < 0)
                                    c_gen = 0;
                            }
                            else
                            {
                                c_gen = Tabel19_17.c_gen(CWKlasse, BrutoBehoefte);
                            }
                        }
                    }
                    else
                    {
                        // interpolatie CW tabel 19.16
                        double c1_gen = 0;
                        double c2_gen = 0;
                        CWklasseEnum cwKlasse1 = (CWklasseEnum)(-1);
                        CWklasseEnum cwKlasse2 = (CWklasseEnum)(-1);
                        // Tabel19_14 returns the two CW classes around the gross demand. Their
                        // Q_dis_nren_an values act as the x-points of the interpolation below.
                        Tabel19_14.CWKlassen(BrutoBehoefte, out cwKlasse1, out cwKlasse2);

                        double q_dis_nren_an_1 = Tabel19_14.Q_dis_nren_an(cwKlasse1);
                        double q_dis_nren_an_2 = Tabel19_14.Q_dis_nren_an(cwKlasse2);

                        // PM Q_dis_nren_an mag 0 zijn als CW-klasse geel (≤0) is! (GEEN warmtepomp/elektrische boiler of 100 CW rendement)
                        if (cwKlasse1 == CWklasseEnum.NoneSpecified) //101 % klasse aanwezig
                            c_gen = 1;
                        else
                        {
                            // For heat pumps a negative c1_gen is replaced by 1 here, whereas
                            // c2_gen is used as returned. For other devices both values come from
                            // table 19.17 as they are.
                            if (TapwaterOpwekker.IsWarmtePomp)
                            {
                                c1_gen = Tabel19_18.c_gen(cwKlasse1, BrutoBehoefte);
                                c2_gen = Tabel19_18.c_gen(cwKlasse2, BrutoBehoefte);
                                if (c1_gen < 0)
                                    c1_gen = 1; // PM corr. 2021-11-26 was 0;
                            }
                            else
                            {
                                c1_gen = Tabel19_17.c_gen(cwKlasse1, BrutoBehoefte);
                                c2_gen = Tabel19_17.c_gen(cwKlasse2, BrutoBehoefte);
                            }

                            // Linear interpolation of c_gen on the gross demand, between the two
                            // classes' table demands. For example, a demand 40 % of the way from
                            // q_dis_nren_an_1 to q_dis_nren_an_2 gives c1_gen + 0.4 × (c2_gen −
                            // c1_gen).
                            c_gen = Formules.InterpoleerLineair(BrutoBehoefte, q_dis_nren_an_1, q_dis_nren_an_2, c1_gen, c2_gen);
                        }
                    }

                    double c_ctrl_gen = 0;
                    double f_c_man = 1; // r_c_seas corrected 06-12-2016
                    // c_ctrl_gen = 0 and f_c_man = 1 are passed as fixed inputs; the device number
                    // selects the row in table 19.16.
                    opwekkingsrendement = Tabel19_16.n_gen(c_gen, c_ctrl_gen, f_c_man, toestelnummer, true);
                }
                else
                {
                    // controle waarden
                    if (EnergieDrager == EnergiedragerEnum.Gas)
                    {
                        // A model-supplied efficiency is raised by cTolerantie and rounded with
                        // step 0.05 for gas; other carriers use step 0.025 (below). The tolerance
                        // is added first so that values just below a step boundary are not pushed
                        // one step lower by floating-point error.
                        opwekkingsrendement = (opwekkingsrendement + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie);
                    }
                    else
                    {
                        opwekkingsrendement = (opwekkingsrendement + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.025, cTolerantie);
                    }
                }
            }
            return opwekkingsrendement;
        }
        
        //additioneel
        private double BepaalOpwekkingsrendementTapwaterAdditioneel(DhTapwaterOpwekkerOptie TapwaterOpwekker, double BrutoBehoefte)
        {
            double opwekkingsrendement = 0;

            // Same procedure as BepaalOpwekkingsrendementTapwater, but for the additional
            // generator: its id, device number, CW class and carrier are used, and the gross
            // demand is written to that instance.
            TapwaterOpwekker.GebouwModel.WijzigInstantieEigenschapWaarde(TapwaterOpwekker.AdditioneleOpwekkerId, "bruto tapbehoefte", BrutoBehoefte.Afronden(0));
            if (!RegelgevingDataExtractor.GeefRendement(TapwaterOpwekker.GebouwModel, TapwaterOpwekker.AdditioneleOpwekkerId, "opwekkingsrendement tapwater reken", out opwekkingsrendement))
            {
                RegelgevingDataExtractor.GeefRendement(TapwaterOpwekker.GebouwModel, TapwaterOpwekker.AdditioneleOpwekkerId, "opwekkingsrendement tapwater", out opwekkingsrendement);
            }

            // B2020 reset c_gen Carrier percentage als opwekkingsrendement afwijkt van bruto-opwekkingsrendementen in tabel 19.17 t/m 19.23.
            // C2018 Snelle test met controle op redelijkheid rendement (als er al een rendement is ingesteld en die is hoger dan de berekende waarde, dan gaat die voor)
            {
                int toestelnummer = TapwaterOpwekker.ToestelNummerAdditioneel;
                var CWKlasse = TapwaterOpwekker.CWKlasseAdditioneel;
                var EnergieDrager = TapwaterOpwekker.EnergieDragerAdditioneel;

                // As for the main generator, a non-positive model efficiency leads to the table
                // route with the additional device's CW class and heat-pump flag.
                if (opwekkingsrendement <= 0)
                {
                    bool ElektroWarmtePompBoiler = TapwaterOpwekker.IsAdditioneelElektroBoiler || TapwaterOpwekker.IsAdditioneelWarmtePompBoiler || TapwaterOpwekker.IsAdditioneelWarmtePomp;

                    double c_gen = 0;
                    if (CWKlasse != CWklasseEnum.Leeg)
                    {
                        if (CWKlasse == CWklasseEnum.NoneSpecified)
                        {
                            c_gen = 1; //"Niet nader te definiëren toestel” verondersteld een klasse waarin 100 % condenserend rendement gerealiseerd wordt
                        }
                        else // 2018-02-12 Bemerking en afspraak:
                        // De huidige c_gen = 0 gaat uit van bruto verhoogd met 85 % (als CWklasse 100 % condenserend is). 2018-04-24b
                        {
                            if (TapwaterOpwekker.IsAdditioneelWarmtePomp)
                            {
                                c_gen = Tabel19_18.c_gen(CWKlasse, BrutoBehoefte);
                                if (c_gen < 0)
                                    c_gen = 0;
                            }
                            else
                            {
                                c_gen = Tabel19_17.c_gen(CWKlasse, BrutoBehoefte);
                            }
                        }
                    }
                    else
                    {
                        // interpolatie CW tabel 19.16
                        double c1_gen = 0;
                        double c2_gen = 0;
                        CWklasseEnum cwKlasse1 = (CWklasseEnum)(-1);
                        CWklasseEnum cwKlasse2 = (CWklasseEnum)(-1);
                        // The same bracketing of CW classes around the demand as for the main
                        // generator; the flow and the rules for negative c_gen values are
                        // identical.
                        Tabel19_14.CWKlassen(BrutoBehoefte, out cwKlasse1, out cwKlasse2);

                        double q_dis_nren_an_1 = Tabel19_14.Q_dis_nren_an(cwKlasse1);
                        double q_dis_nren_an_2 = Tabel19_14.Q_dis_nren_an(cwKlasse2);

                        // PM Q_dis_nren_an mag 0 zijn als CW-klasse geel (≤0) is! (GEEN warmtepomp/elektrische boiler of 100 CW rendement)
                        if (cwKlasse1 == CWklasseEnum.NoneSpecified) //101 % klasse aanwezig
                            c_gen = 1;
                        else
                        {
                            if (TapwaterOpwekker.IsAdditioneelWarmtePomp)
                            {
                                c1_gen = Tabel19_18.c_gen(cwKlasse1, BrutoBehoefte);
                                c2_gen = Tabel19_18.c_gen(cwKlasse2, BrutoBehoefte);
                                if (c1_gen < 0)
                                    c1_gen = 1; // PM corr. 2021-11-26 was 0;
                            }
                            else
                            {
                                c1_gen = Tabel19_17.c_gen(cwKlasse1, BrutoBehoefte);
                                c2_gen = Tabel19_17.c_gen(cwKlasse2, BrutoBehoefte);
                            }

                            c_gen = Formules.InterpoleerLineair(BrutoBehoefte, q_dis_nren_an_1, q_dis_nren_an_2, c1_gen, c2_gen);
                        }
                    }

                    double c_ctrl_gen = 0;
                    double f_c_man = 1; // r_c_seas corrected 06-12-2016
                    opwekkingsrendement = Tabel19_16.n_gen(c_gen, c_ctrl_gen, f_c_man, toestelnummer, true);
                }
                else
                {
                    // controle waarden
                    if (EnergieDrager == EnergiedragerEnum.Gas)
                    {
                        // Rounding of the model value: step 0.05 for gas, 0.025 for other
                        // carriers, after adding cTolerantie.
                        opwekkingsrendement = (opwekkingsrendement + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie);
                    }
                    else
                    {
                        opwekkingsrendement = (opwekkingsrendement + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.025, cTolerantie);
                    }
                }
            }
            return opwekkingsrendement;
        }

        //PM Dit wordt een vervangingsmethode voor de algemene berekening uit NEN7120;
        // met temperatuuraanpassing bij Q_dis_ls_off() -->
        // De temperatuur van leidingsecties die zich buiten het gebouw bevinden wordt 16 °C genomen.
        // De temperatuur van leidingsecties die zich buiten de primaire isolatie van het gebouw bevinden wordt 10 °C hoger genomen.
        // 2016-07-18 afgesproken: bij permanent open oplossing geen berekening met defautl correctiefactor Q' voor off&on_cycle_loss
        private double BepaalDistributieRendementTapwaterCollectief(DhTapwaterDistributieOptie TapwaterDistributie, bool Woningbouw, double Q_em_an, out string TypeStr, RegelgevingTrace Trace)
        {
            TypeStr = string.Empty;

            // Fallback delivery efficiency: 0.25 for non-residential buildings, 0.4 for
            // residential. It is kept when no pipe data and no insulation of at least 10 mm are
            // given.
            double n_W_dis_del = 0.25; // utiliteitsbouw
            if (Woningbouw)
            {
                n_W_dis_del = 0.4; // 'woningbouw'
            }

            // The detailed loss calculation needs pipe length, outer diameter and inner diameter
            // all positive; if any is missing or zero, the table values based on insulation
            // thickness are used instead.
            if ((TapwaterDistributie.LeidingLengte > 0) && (TapwaterDistributie.DiameterLeidingen > 0) && (TapwaterDistributie.BinnenDiameterLeidingen > 0))
            {
                // The diameter is stored in metres and converted to millimetres before mapping it
                // to the nominal-size enum that table 19.4 uses together with the insulation
                // class.
                LeidingDikteEnum Di_nom = (TapwaterDistributie.DiameterLeidingen * 1000).VanDoubleNaarLeidingDikte(); // in mm;
                LeidingIsolatieDikteEnum ISW = TapwaterDistributie.IsolatieDikteLeidingen.VanDoubleNaarLeidingIsolatieDikte(); // in mm;

                List<double> L_p_i = new List<double>();
                List<double> U_p_i = new List<double>();
                List<double> T_p_e_i = new List<double>();
                List<double> Q_aux_loss_nr_i = new List<double>();

                // The whole network is modelled as one pipe section, so each list gets a single
                // entry. It uses a delivery temperature of 70 °C and surroundings of 20 °C.
                double T_W_del = 70; // °C
                double y_loss = 0.8;
                double y_cont = 1;
                double t = 0;
                // Block heating only counts the summer period from Tabel21_1; otherwise the whole
                // year is used as the operating time for the pipe loss.
                if (TapwaterDistributie.IsBlokVerwarming)
                {
                    t = Tabel21_1.t_sum();
                }
                else
                {
                    t = Tabel21_1.t_an();
                }
                L_p_i.Add(TapwaterDistributie.LeidingLengte);
                U_p_i.Add(Tabel19_4.U(Di_nom, ISW));
                T_p_e_i.Add(20); // in andere gevallen 10 °C hoger dan de omgevingstemperatuur.;

                // With permanent operation, no cooling-down loss is calculated and 0 is added, so
                // the list stays the same length as the other section lists.
                if (TapwaterDistributie.PermanentBedrijf)
                {
                    // Betekent dat geen formule gebruikt wordt om het energieverlies door afkoeling
                    // te bepalen.
                    Q_aux_loss_nr_i.Add(0); // PM nutteloos om berekenen q_dis_ls_off want q'=0;
                }
                else
                {
                    // Cooling-down loss for copper pipes, from the heat capacity and density of
                    // the water and the pipe material and the volumes of water and wall derived
                    // from length and diameters.
                    double c_m_water = Tabel19_5.c_m_water(); // i.e. copper;
                    double p_m_water = Tabel19_5.p_m_water(); // 0 = default;
                    double V_W = NEN7120.Formules.V_W(TapwaterDistributie.LeidingLengte, TapwaterDistributie.BinnenDiameterLeidingen, Trace);
                    double c_m = Tabel19_5.c_m(LeindingMateriaalEnum.Koper);
                    double p_m = Tabel19_5.p_m(LeindingMateriaalEnum.Koper);
                    double V_m = NEN7120.Formules.V_m(TapwaterDistributie.LeidingLengte, TapwaterDistributie.DiameterLeidingen, TapwaterDistributie.BinnenDiameterLeidingen, Trace);
                    Q_aux_loss_nr_i.Add(NEN7120.Formules.Q_dis_ls_off(c_m_water, p_m_water, V_W, c_m, p_m, V_m, T_W_del, T_p_e_i, Trace));
                }

                // Annual heat loss of the pipe section from its length, U-value, temperature
                // difference, loss factors, operating time and cooling-down loss.
                double Q_dis_int_ext_ls_an = NEN7120.Formules.Q_dis_int_ext_ls_an(L_p_i, U_p_i, T_W_del, T_p_e_i, y_loss, y_cont, t, Q_aux_loss_nr_i, Trace);

                // Efficiency is useful heat over useful heat plus loss, e.g. Q_em_an = 8000 MJ and
                // a loss of 3000 MJ give 8000 / 11000 ≈ 0.727. This ratio is then passed to
                // AfrondenOpVeelVoudNaarOnder with step 0.05 and cTolerantie.
                n_W_dis_del = (Q_em_an / (Q_em_an + Q_dis_int_ext_ls_an))
                    .AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie);
            }
            else
            {
                // bij geen leidingen informatie rendementen volgens tabel ongeisoleerde leidingen (19.7) 'PM standaard in de software'.
                TypeStr = "ongeïsoleerde leidingen";
                // Thickness thresholds: 25 mm insulation gives 0.5, or 0.7 for residential; 15 mm
                // gives 0.4, or 0.6 for residential. Anything above 0 but below 10 mm keeps the
                // defaults and the "ongeïsoleerde leidingen" label, as does 0.
                if (TapwaterDistributie.IsolatieDikteLeidingen > 0)
                {
                    if (TapwaterDistributie.IsolatieDikteLeidingen >= 20)
                    {
                        n_W_dis_del = 0.5;
                        if (Woningbouw)
                        {
                            n_W_dis_del = 0.7;
                        }
                        TypeStr = "leidingen met min. 20mm isolatie";
                    }
                    else if (TapwaterDistributie.IsolatieDikteLeidingen >= 10)
                    {
                        n_W_dis_del = 0.4;
                        if (Woningbouw)
                        {
                            n_W_dis_del = 0.6;
                        }
                        TypeStr = "leidingen met min. 10mm isolatie";
                    }
                }
            }
            return n_W_dis_del;
        }

        /// <summary>
        ///   Bepaalt het energieverbruik voor warmtapwater.
        /// </summary>
        /// <param name="ci">
        ///   De energiedrager.
        /// </param>
        /// <returns>
        ///   Het energiegebruik in Joule per jaar.
        /// </returns>
        private double BepaalEnergiegebruikWarmtapwater(DhBranchBound Probleem, DhBranchBoundOplossing Oplossing, EnergiedragerEnum ci, out double E_W_npref,
                                         out EnergiedragerEnum ci_npref, out double[] E_W_mi, out double[] E_W_mi_npref, out double[] W_W_aux_mi, out double Hulpenergie, RegelgevingTrace Trace)
        {
            // B2020 hernoem
            E_W_npref = 0;
            // All out values are set first so that a call whose main carrier differs from ci
            // returns zeros: twelve-element zero arrays and a carrier of -1, which is outside the
            // enum range.
            ci_npref = (EnergiedragerEnum)(-1);
            E_W_mi = new double[12];
            E_W_mi_npref = new double[12];
            W_W_aux_mi = new double[12];
            Hulpenergie = 0;

            // GeefStartIndex gives the position of each option type in the solution vector;
            // Oplossing[index] then selects the chosen option within that type.
            int index1 = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.RekenZone);
            DhRekenZoneOptieType RekenZoneOptieType = Probleem.OptieTypes[index1] as DhRekenZoneOptieType;
            int index2 = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Gebouw);
            // The calculation zone is taken as the option type itself, not one of its options,
            // while all other inputs are the option that the solution picked.
            DhGebouwOptie Gebouw = Probleem.OptieTypes[index2].Opties[Oplossing[index2]] as DhGebouwOptie;
            int index3 = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingOpwekker);
            DhVerwarmingOpwekkerOptie VerwarmingOpwekker = Probleem.OptieTypes[index3].Opties[Oplossing[index3]] as DhVerwarmingOpwekkerOptie;
            int index4 = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.OpenVerbrandingstoestel);
            _ = Probleem.OptieTypes[index4].Opties[Oplossing[index4]];

            int index5 = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterOpwekker);
            DhTapwaterOpwekkerOptie TapwaterOpwekker = Probleem.OptieTypes[index5].Opties[Oplossing[index5]] as DhTapwaterOpwekkerOptie;
            int index6 = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterDistributie);
            DhTapwaterDistributieOptie TapwaterDistributie = Probleem.OptieTypes[index6].Opties[Oplossing[index6]] as DhTapwaterDistributieOptie;
            int index7 = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterAfgifte);
            DhTapwaterAfgifteOptie TapwaterAfgifte = Probleem.OptieTypes[index7].Opties[Oplossing[index7]] as DhTapwaterAfgifteOptie;
            int index8 = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.DoucheWarmteTerugwinning);
            DhDoucheWarmteTerugwinningOptie DoucheWarmteTerugwinning = Probleem.OptieTypes[index8].Opties[Oplossing[index8]] as DhDoucheWarmteTerugwinningOptie;
            int index9 = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Zonneboiler);
            DhZonneboilerOptie ZonneboilerOptie = Probleem.OptieTypes[index9].Opties[Oplossing[index9]] as DhZonneboilerOptie;

            double E_W_gr_an = 0.0d;
            // Energy is only calculated when the main hot water generator uses the requested
            // carrier. The additional generator's energy E_W_npref is also only filled in this
            // branch, so it comes back as 0 for any other ci.
            if (TapwaterOpwekker.EnergieDrager == ci)
            {
                bool collectief = TapwaterOpwekker.IsCollectief;

                List<double> Q_em = new List<double>();
                // Twelve monthly emission demands are built first because Bereken_Q_dis reads them
                // by month index and sums them for collective systems.
                for (int i = 1; i <= 12; ++i)
                {
                    Q_em.Add(Bereken_Q_em(RekenZoneOptieType, Gebouw, TapwaterAfgifte, DoucheWarmteTerugwinning, i, Trace));
                }

                // Absolute noodzaak dat voor berekenen Q_ref_dis_an eerst de maandelijkse warmtevraag wordt berekend!!
                double Q_ref_dis_an = Bereken_Q_dis_an(RekenZoneOptieType, VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, Q_em);

                // Geleverde warmte: B2020 nieuw
                List<double> Q_W_del_mi =
                    BerekenGeleverdeEnergieTapwater(RekenZoneOptieType, VerwarmingOpwekker, ZonneboilerOptie, TapwaterOpwekker, TapwaterDistributie, Q_em, Trace);
                // Yearly delivered heat, already net of solar heat, used for the energy split and
                // for the generator efficiency in most cases.
                double Q_W_del_mi_an = Q_W_del_mi.Sum();

                // Defaults give all delivered heat to the main generator (fraction 1) and none to
                // the additional generator; they only change when an additional device exists.
                double E_W_dir_gr_mi_fract = 1;
                double E_W_dir_gr_mi_fract_npref = 0;
                double n_W_gen = 0;
                double n_W_gen_npref = 0;
                if (TapwaterOpwekker.HeeftAdditioneelToestel)
                {
                    ci_npref = TapwaterOpwekker.EnergieDragerAdditioneel;
                    BepaalEnergieFractieTapwater(TapwaterOpwekker, TapwaterDistributie, Q_W_del_mi_an, out E_W_dir_gr_mi_fract, out E_W_dir_gr_mi_fract_npref, Trace);
                }

                //  wattage voor hulpenergie berekenen
                // Er wordt aangenomen, dat bij verwarming door hetzelfde toestel de pomp misbruikt kan worden
                // te weinig informatie over de mogelijkheid tot presenteren proven technologies (vermogensloos); EIGEN HULPENERGIE NIET ASSOCIEREN MET VERWARMING--> HORECA PROBLEEM warmtepomp.;
                List<double> W_W_aux_gen_mi = new List<double>();
                List<double> W_W_aux_ngen_mi = new List<double>();
                bool move_on = true;
                // If the generator also provides space heating and has its own auxiliary energy,
                // no generator or circulation auxiliary energy is calculated here.
                if (TapwaterOpwekker.IsOpwekkerVerwarming && TapwaterOpwekker.EigenHulpEnergie > 0) { move_on = false; }
                // Generator and circulation-pump auxiliary energy is only calculated for
                // collective systems.
                if (collectief && move_on) {
                    double HP_per_day = 0;
                    double HP_unproven_technology = 0;
                    double COP_regl = 0;
                    double COP_regl_RB = 0;

                    if (TapwaterOpwekker.IsZonderVerwarmen)
                    {
                        HP_per_day = 10;
                    }

                    // When auxiliary energy is not included in the efficiency, COP_regl is set to
                    // 1. Heat pumps instead get COP_regl 0 and COP_regl_RB 10, and sorption heat
                    // pumps also get HP_unproven_technology 10.
                    if (!TapwaterOpwekker.HulpEnergieInRendement)
                    {
                        COP_regl = 1;
                        if (TapwaterOpwekker.IsWarmtePomp)
                        {
                            COP_regl = 0;
                            COP_regl_RB = 10;
                            if (TapwaterOpwekker.IsSorptieWarmtePomp)
                            {
                                HP_unproven_technology = 10;
                            }
                        }
                    }

                    // Constanten
                    double D = 0;
                    double f_cs = 0;
                    double P = TapwaterDistributie.VermogenCirculatiePomp; // uit de verwarming
                    // Without a circulation pump power, D stays 0 and the non-generator auxiliary
                    // energy depends only on D, t_per and f_cs as passed.
                    if (P > 0)
                    {
                        double f_cs_P = 1;
                        D = NEN7120.Formules.W_aux_p(P, f_cs_P, Trace);
                    }

                    for (int i = 1; i <= 12; ++i)
                    {
                        double t_per = Tabel21_1.t(i);

                        // Generator auxiliary energy for month i uses that month's delivered heat
                        // and the main generator's share of it.
                        double dt = NEN7120.Formules.W_aux_gen(HP_per_day, t_per, COP_regl, COP_regl_RB, HP_unproven_technology, Q_W_del_mi[i - 1], E_W_dir_gr_mi_fract, Trace);
                        W_W_aux_gen_mi.Add(dt);

                        double dE_W_ngen = NEN7120.Formules.W_aux_ngen(D, t_per, f_cs, Trace);
                        W_W_aux_ngen_mi.Add(dE_W_ngen);
                        // Monthly auxiliary energy is accumulated into the out array; both parts
                        // are also summed into Hulpenergie right after the loop.
                        W_W_aux_mi[i - 1] += dt + dE_W_ngen;
                    }

                    Hulpenergie += W_W_aux_gen_mi.Sum() + W_W_aux_ngen_mi.Sum();
                }

                double E_W_aux_sol_an = 0;
                // The solar system's auxiliary energy is calculated whether or not the system is
                // collective, and it is added to Hulpenergie even when n_W_gen turns out to be 0.
                if (ZonneboilerOptie.IsAanwezig)
                {
                    bool VorstBeveiliging = ZonneboilerOptie.VorstBeveiliging;
                    double P_aux_sol_pump = ZonneboilerOptie.PompVermogen;
                    double P_aux_sol_VorstBeveiliging = ZonneboilerOptie.VermogenVorstBeveiliging;

                    // A negative pump power means "not given" and is replaced by a value derived
                    // from the collector area; zero means no pump energy.
                    if (P_aux_sol_pump < 0)
                        P_aux_sol_pump = NEN7120.Formules.P_pump(ZonneboilerOptie.CollectorOppervlakte, Trace);

                    double t_aux_sol_pump = 2;
                    double W_aux_sol_pump_an = 0;
                    if (P_aux_sol_pump > 0)
                    {
                        W_aux_sol_pump_an = NEN7120.Formules.W_aux_sol_pump_an(P_aux_sol_pump, t_aux_sol_pump, Trace);
                    }

                    double W_aux_sol_defrost_an = 0;
                    // Frost protection energy is only counted when protection is enabled and its
                    // power is positive.
                    if (VorstBeveiliging && P_aux_sol_VorstBeveiliging > 0)
                    {
                        double t_aux_sol_defrost = 455;
                        W_aux_sol_defrost_an = NEN7120.Formules.W_aux_sol_defrost_an(P_aux_sol_VorstBeveiliging, t_aux_sol_defrost, Trace);
                    }

                    E_W_aux_sol_an = NEN7120.Formules.W_aux_sol_an(W_aux_sol_pump_an, W_aux_sol_defrost_an, mVersie7120, Trace);
                }
                Hulpenergie += E_W_aux_sol_an;

                // In geval van opwekker verwarming (kachel) is niet voorzien in aanvullende warmtapwater opwekker (ligt in C2018 ook niet voor de hand - kachel kan warm water door laten lopen- )
                // uitzondering: voorgeprogrammeerde zonneboiler met warmtepomp backup
                // C2018 toevoegen hulpenergie rendementsberekening
                if (ZonneboilerOptie.IsAanwezig)
                {
                    // A solar boiler with post-heating uses either table 19.19 for gas
                    // post-heating or an efficiency of 1 for other post-heating, with no lookup in
                    // the building model.
                    if (ZonneboilerOptie.Naverwarming)
                    {
                        if (ZonneboilerOptie.NaverwarmingGas)
                        {
                            // B2020 rekenwaarde afhankelijk van E-, I+;
                            n_W_gen = Tabel19_19.n_gen(TapwaterOpwekker.TypeToestel, TapwaterOpwekker.BinnenEPCBegrenzing, true);
                        }
                        else
                        {
                            n_W_gen = 1;
                        }
                    }
                    else
                    {
                        // A solar boiler without post-heating uses the main generator efficiency,
                        // but with the distribution heat before solar reduction as gross demand.
                        n_W_gen = BepaalOpwekkingsrendementTapwater(TapwaterOpwekker, Q_ref_dis_an);
                    }
                }
                else if (collectief)
                {
                    // Collective systems without a solar boiler use their own efficiency method,
                    // based on the delivered heat and the distribution option.
                    n_W_gen = BepaalOpwekkingsrendementTapwaterCollectief(TapwaterOpwekker, TapwaterDistributie, Q_W_del_mi_an, Trace);
                }
                else
                {
                    // Individual systems without a solar boiler use the efficiency derived from
                    // the yearly delivered heat.
                    n_W_gen = BepaalOpwekkingsrendementTapwater(TapwaterOpwekker, Q_W_del_mi_an);
                }

                // direct tapwater opwekkingsrendement bepaald (n_W_gen_dir_gr_mi)
                if (E_W_dir_gr_mi_fract_npref > 0 && TapwaterOpwekker.HeeftAdditioneelToestel)
                {
                    // The additional generator efficiency is only determined when it actually
                    // receives part of the heat.
                    n_W_gen_npref = BepaalOpwekkingsrendementTapwaterAdditioneel(TapwaterOpwekker, Q_W_del_mi_an);
                }
                // A zero or negative efficiency skips the main generator energy entirely, so the
                // annual and monthly values stay 0 instead of dividing by it.
                if (n_W_gen > 0)
                {
                    E_W_gr_an += NEN7120.Formules.E(Q_W_del_mi_an, E_W_dir_gr_mi_fract, n_W_gen, Trace);
                    for (int i = 1; i <= 12; ++i)
                    {
                        E_W_mi[i - 1] += NEN7120.Formules.E(Q_W_del_mi[i - 1], E_W_dir_gr_mi_fract, n_W_gen, Trace);
                        // The yearly solar auxiliary energy is spread over the months in
                        // proportion to month duration t(i) / t_an, so the twelve shares add up to
                        // the yearly value.
                        W_W_aux_mi[i - 1] += E_W_aux_sol_an*(Tabel21_1.t(i) / Tabel21_1.t_an());
                    }
                }
                // The additional generator's energy is kept separately in E_W_npref and
                // E_W_mi_npref; its carrier was set to ci_npref earlier.
                if (n_W_gen_npref > 0)
                {
                    E_W_npref += NEN7120.Formules.E(Q_W_del_mi_an, E_W_dir_gr_mi_fract_npref, n_W_gen_npref, Trace);
                    for (int i = 1; i <= 12; ++i)
                    {
                        E_W_mi_npref[i - 1] += NEN7120.Formules.E(Q_W_del_mi[i - 1], E_W_dir_gr_mi_fract_npref, n_W_gen_npref, Trace);
                    }
                }

                // verwarmingsopwekkers (open verbrandingstoestellen) hebben geen rendement voor tapwater
                // uitgaande van 1 tapwateropwekker zullen deze alleen bij meerdere opwekkingen gebruikt worden.;
            }
            // Only the main generator's yearly energy for carrier ci is returned; auxiliary energy
            // and the additional generator's share come back through the out parameters.
            return E_W_gr_an;
        }
    }
}
