/*
 * Computes pieces of the energy-performance calculation used by this optimisation search class.
 * These include the rounded generator efficiency, the auxiliary energy of heating generators and
 * distribution pumps, the cooling setpoint, and the transmission, ground and ventilation
 * heat-transfer coefficients of a calculation zone. The auxiliary-energy methods return an annual
 * total and also add monthly shares into a caller-supplied 12-element array, so successive calls
 * for the main generator, the additional generator and the distribution accumulate in one array.
 * Transmission methods pair each surface's area with its U-value from the chosen insulation
 * options and hand the lists to NEN 1068 formula helpers. Results also depend on the shared flags
 * mUitgebreidRekenen, mBestaandeBouw, mEzie and mNEN1068_2012, and months run from 1 to 12.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Regelgeving;
using Regelgeving.EzieData;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;

using DhGebouwModel;
using DhGeometrie;
using DhOplosser;


namespace Regelgeving.EPGOptimalisatie
{
    public partial class SelvaToOptimalisatie : DhBranchBound
    {
        #region Private even niet relevante member methoden

        /// <summary>
        /// The demand and the demand per m² are written onto the generator instance in the building
        /// model before the efficiency is read back from that same instance. If Ag_zone is zero or
        /// negative, nothing is written and 0 is returned.
        /// </summary>
        private double BepaalOpwekkingsrendementVerwarmingHybride(DhVerwarmingOpwekkerOptie VerwarmingOpwekker, double Warmtebehoefte, double Ag_zone)
        {
            double eta_H_gen = 0.0;
            if (Ag_zone > 0)
            {
                // Example: a demand of 6000 over a zone area of 120 gives 50, which is stored
                // rounded to 2 decimals.
                double q_H_nd = Warmtebehoefte / Ag_zone;

                VerwarmingOpwekker.GebouwModel.WijzigInstantieEigenschapWaarde(VerwarmingOpwekker.OpwekkerId, "warmtebehoefte", Warmtebehoefte);
                VerwarmingOpwekker.GebouwModel.WijzigInstantieEigenschapWaarde(VerwarmingOpwekker.OpwekkerId, "warmtebehoefte per m²", Extensions.Afronden(q_H_nd, 2));
                EnergiedragerEnum vEnergieDrager = VerwarmingOpwekker.EnergieDrager;
                // The "reken" efficiency property is preferred. The plain efficiency property is
                // only tried when GeefRendement reports false for the first one, and then
                // eta_H_gen keeps whatever that second call assigned.
                if (!RegelgevingDataExtractor.GeefRendement(VerwarmingOpwekker.GebouwModel, VerwarmingOpwekker.OpwekkerId, "opwekkingsrendement verwarming reken", out eta_H_gen, null))
                {
                    RegelgevingDataExtractor.GeefRendement(VerwarmingOpwekker.GebouwModel, VerwarmingOpwekker.OpwekkerId, "opwekkingsrendement verwarming", out eta_H_gen, null);
                }

                // Heat pumps are rounded down to a multiple of 0.05 and other carriers to a
                // multiple of 0.025. For example, 3.87 becomes 3.85 for a heat pump, and 0.93
                // becomes 0.925 for a boiler. cTolerantie is added before rounding and also passed
                // to the rounding helper.
                if (vEnergieDrager == EnergiedragerEnum.Warmtepomp)
                {
                    eta_H_gen = (eta_H_gen + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie); // altijd afronden naar onderen.
                }
                else
                {
                    eta_H_gen = (eta_H_gen + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.025, cTolerantie); // altijd afronden naar onder.
                }
            }

            return eta_H_gen;
        }

        /// <summary>
        /// Picks one of three sources in order: zero when auxiliary energy is already in the
        /// efficiency, then the option's own declared value, then the NEN 7120 formulas. IsTotaal
        /// is true for a declared value and for the burner formula, and false for the monthly
        /// on-time path. E_H is only used by the burner formula. F_gen and Q_dis_nren, which needs
        /// at least 12 monthly entries, are only used by the on-time path.
        /// </summary>
        private double BepaalHulpenergieVerwarmingOpwekker(DhVerwarmingOpwekkerOptie VerwarmingOpwekker, bool VermogenForfaitair, double E_H, double F_gen, List<double> Q_dis_nren, out bool IsTotaal, double[] W_H_aux_mi, RegelgevingTrace Trace)
        {
            IsTotaal = false;
            double W_H_aux = 0;

            // Returns before W_H_aux_mi is touched, so this generator adds nothing to the monthly
            // array.
            if (VerwarmingOpwekker.HulpEnergieInRendement == true)
            {
                return 0;
            }

            // A positive declared value is returned as the annual total without being spread over
            // W_H_aux_mi.
            W_H_aux = VerwarmingOpwekker.EigenHulpEnergie;
            if (W_H_aux > 0)
            {
                IsTotaal = true;
            }

            if (W_H_aux <= 0)
            {
                var vEnergieDrager = VerwarmingOpwekker.EnergieDrager;
                // The burner path below needs all three factors and the nominal power to be
                // strictly positive. If any of them is zero or negative, the calculation falls
                // through to the on-time formula.
                double A_H_aux_gen = VerwarmingOpwekker.AFactor;
                double B_H_aux_gen = VerwarmingOpwekker.BFactor;
                double P_H_aux_gen = VerwarmingOpwekker.CFactor;
                var vVermogen = VerwarmingOpwekker.NominaalVermogen;

                //aux according to NEN 7120 formule 66 in case of a burner
                if (A_H_aux_gen > 0 && B_H_aux_gen > 0 && P_H_aux_gen > 0 && vVermogen > 0)
                {
                    // n_1 is passed to W_aux as a fixed 1, and f_P_del depends only on the energy
                    // carrier.
                    int n_1 = 1;
                    double f_P_del = Tabel5_4.f_P_del(vEnergieDrager);
                    W_H_aux = NEN7120.Formules.W_aux(A_H_aux_gen, B_H_aux_gen, P_H_aux_gen, vVermogen, n_1, E_H, f_P_del, Trace);

                    for (int m = 1; m <= 12; m++)
                    {
                        // The annual result is spread over the months in proportion to each
                        // month's time t(m) against the annual time t_an(). Example: if W_H_aux is
                        // 120 and a month's ratio is 0.085, that month gets 10.2 added.
                        double w_H_aux_m = W_H_aux * (Tabel21_1.t(m) / Tabel21_1.t_an());
                        W_H_aux_mi[m - 1] += w_H_aux_m;
                    }

                    IsTotaal = true;
                }

                // Aux according to NEN 7120 formule 72
                else
                {
                    // These are the default powers for the on-time formula. Heat pumps below
                    // switch off the "on" term, and only sorption heat pumps get a heat-recovery
                    // power of 10.
                    double P_aux_gen_nom = 10.0;
                    double P_aux_gen_on = 1.0;
                    double P_aux_gen_wtw = 0.0;

                    // Uses the option's nominal power. When that is zero or negative and flat-rate
                    // values are allowed, it is derived from the annual sum of Q_dis_nren instead.
                    double P_gen_n = GeefNominaalVermogen(VerwarmingOpwekker, VermogenForfaitair, Q_dis_nren.Sum(), Trace);

                    // The lower modulation limit is clamped to the range 0.4 to 1. For example,
                    // 0.2 becomes 0.4, 1.3 becomes 1 and 0.6 stays as it is. Heat pumps then
                    // override it to 1.
                    double vModulatie = VerwarmingOpwekker.OndergrensModulatie;
                    if (vModulatie < 0.4)
                    {
                        vModulatie = 0.4;
                    }
                    else if (vModulatie > 1)
                    {
                        vModulatie = 1;
                    }

                    if (VerwarmingOpwekker.IsWarmtePomp == true)
                    {
                        vModulatie = 1;
                        P_aux_gen_on = 0.0;
                        if (VerwarmingOpwekker.IsSorptieWarmtePomp == true)
                        {
                            P_aux_gen_wtw = 10.0;
                        }
                    }
                    
                    for (int m = 1; m <= 12; m++)
                    {
                        double t_m = Tabel21_1.t(m);
                        // The monthly on-time follows from that month's distribution demand,
                        // F_gen, the nominal power and the modulation limit. It is computed even
                        // when the generator is external delivery.
                        double t_on_m = NEN7120.Formules.t_on(Q_dis_nren[m - 1], F_gen, P_gen_n, vModulatie, t_m, Trace);

                        double w_H_aux_m = 0; 
                        // With external heat delivery the monthly auxiliary energy stays 0, so
                        // such a generator adds nothing to the total or to W_H_aux_mi.
                        if (VerwarmingOpwekker.IsExterneWarmtelevering == false)
                        {
                             w_H_aux_m = NEN7120.Formules.W_aux_gen(P_aux_gen_nom, t_m, P_aux_gen_on, P_aux_gen_wtw, P_gen_n, t_on_m, Trace);
                        }
                       
                        // The total is built month by month here, unlike the burner path, which
                        // computes the annual value first and spreads it afterwards.
                        W_H_aux += w_H_aux_m;
                        W_H_aux_mi[m - 1] += w_H_aux_m;
                    }
                }
            }

            return W_H_aux;
        }

        /// <summary>
        /// Same rules as BepaalHulpenergieVerwarmingOpwekker, applied to the additional generator's
        /// properties. The nominal power is the additional generator's own nominal power, with the
        /// same flat-rate rule as GeefNominaalVermogen.
        /// </summary>
        private double BepaalHulpenergieVerwarmingOpwekkerAdditioneel(DhVerwarmingOpwekkerOptie VerwarmingOpwekker, bool VermogenForfaitair, double E_H, double F_gen, List<double> Q_dis_nren, out bool IsTotaal, double[] W_H_aux_mi, RegelgevingTrace Trace)
        {
            IsTotaal = false;
            double W_H_aux = 0;

            // This mirrors the main-generator method, but every input is read from the
            // "Additioneel" properties of the same option object.
            if (VerwarmingOpwekker.AdditioneelHulpEnergieInRendement == true)
            {
                return 0;
            }

            W_H_aux = VerwarmingOpwekker.AdditioneelEigenHulpEnergie;
            if (W_H_aux > 0)
            {
                IsTotaal = true;
            }

            if (W_H_aux <= 0)
            {
                var vEnergieDrager = VerwarmingOpwekker.AdditioneelEnergieDrager;
                double A_H_aux_gen = VerwarmingOpwekker.AdditioneelAFactor;
                double B_H_aux_gen = VerwarmingOpwekker.AdditioneelBFactor;
                double P_H_aux_gen = VerwarmingOpwekker.AdditioneelCFactor;
                var vVermogen = VerwarmingOpwekker.AdditioneelNominaalVermogen;

                if (A_H_aux_gen > 0 && B_H_aux_gen > 0 && P_H_aux_gen > 0 && vVermogen > 0)
                {
                    int n_1 = 1;
                    double f_P_del = Tabel5_4.f_P_del(vEnergieDrager);
                    W_H_aux = NEN7120.Formules.W_aux(A_H_aux_gen, B_H_aux_gen, P_H_aux_gen, vVermogen, n_1, E_H, f_P_del, Trace);

                    for (int m = 1; m <= 12; m++)
                    {
                        double w_H_aux_m = W_H_aux * (Tabel21_1.t(m) / Tabel21_1.t_an());
                        W_H_aux_mi[m - 1] += w_H_aux_m;
                    }

                    IsTotaal = true;
                }
                else
                {
                    double P_aux_gen_nom = 10.0;
                    double P_aux_gen_on = 1.0;
                    double P_aux_gen_wtw = 0.0;

                    // The flat-rate fallback uses the full annual sum of Q_dis_nren, the same
                    // demand the main generator uses, not a share of it.
                    double P_gen_n = VerwarmingOpwekker.AdditioneelNominaalVermogen;
                    if (P_gen_n <= 0 & VermogenForfaitair)
                    {
                        P_gen_n = NEN7120.Formules.P_gen(new List<double>() { Q_dis_nren.Sum() }, Trace);
                    }

                    double vModulatie = VerwarmingOpwekker.AdditioneelOndergrensModulatie;
                    if (vModulatie < 0.4)
                    {
                        vModulatie = 0.4;
                    }
                    else if (vModulatie > 1)
                    {
                        vModulatie = 1;
                    }

                    if (VerwarmingOpwekker.AdditioneelIsWarmtePomp == true)
                    {
                        vModulatie = 1;
                        P_aux_gen_on = 0.0;
                        if (VerwarmingOpwekker.AdditioneelIsSorptieWarmtePomp == true)
                        {
                            P_aux_gen_wtw = 10.0;
                        }
                    }

                    for (int m = 1; m <= 12; m++)
                    {
                        double t_m = Tabel21_1.t(m);
                        double t_on_m = NEN7120.Formules.t_on(Q_dis_nren[m - 1], F_gen, P_gen_n, vModulatie, t_m, Trace);
                                                
                        double w_H_aux_m = 0;
                        // As for the main generator, external delivery keeps the monthly value at
                        // 0 while the on-time is still computed.
                        if (VerwarmingOpwekker.AdditioneelIsExterneWarmtelevering == false)
                        {
                            w_H_aux_m = NEN7120.Formules.W_aux_gen(P_aux_gen_nom, t_m, P_aux_gen_on, P_aux_gen_wtw, P_gen_n, t_on_m, Trace);
                        }
                        
                        W_H_aux += w_H_aux_m;
                        W_H_aux_mi[m - 1] += w_H_aux_m;
                    }
                }
            }

            return W_H_aux;
        }

        /// <summary>
        /// Distribution pump energy is computed per month from a main circulation pump and an
        /// optional additional pump. Each month's value is added both to the returned total and to
        /// W_H_aux_mi[m - 1]. Q_dis_nren is only read for controlled pumps in dwellings without
        /// floor or wall heating.
        /// </summary>
        private double BepaalHulpenergieVerwarmingDistributie(DhVerwarmingDistributieOptie VerwarmingDistributie, VerwarmingssysteemEnum Systeem, double P_em, bool Woningbouw, List<double> A_g_zone, List<double> Q_dis_nren, double[] W_H_aux_mi, RegelgevingTrace Trace)
        {
            double W_H_aux = 0;

            // The main pump power depends only on the zone areas, so it is computed once with a
            // lower bound of 70. Example: if the formula yields 40, then 70 is used.
            double P_H_aux_nom = Math.Max(70, NEN7120.Formules.P_aux_pu_hd(0.25, A_g_zone, Trace));
            bool vPompRegeling = VerwarmingDistributie.PompRegeling;

            for (int m = 1; m <= 12; m++)
            {
                double t_m = Tabel21_1.t(m);
                double t_H_aux_on = t_m;
                // Without pump control the main pump runs for the whole month time t_m.
                if (vPompRegeling == true)
                {
                    // rk2018.2 tijdelijke uitzondering
                    if (Woningbouw == true && Systeem != VerwarmingssysteemEnum.Vloerverwarming && Systeem != VerwarmingssysteemEnum.Wandverwarming)
                    {
                        t_H_aux_on = 0.0;
                        if (P_em > 0)
                        {
                            t_H_aux_on = NEN7120.Formules.t_aux_pu_hd(Q_dis_nren[m - 1], P_em, t_m, Trace);
                        }
                    }
                    else
                    {
                        // In all other controlled cases the pump counts as running half the month.
                        // Example: a t_m of 744 gives 372.
                        t_H_aux_on = t_m * .5; 
                    }
                }

                // P_H_aux_ad stays 0 when there is no additional pump. Otherwise its power is at
                // least 50, and it runs 30% of the month only if that pump has its own control,
                // for example 744 × 0.3 = 223.2.
                double P_H_aux_ad = 0;
                double t_H_aux_ad_on = t_m;
                if (VerwarmingDistributie.HeeftAanvullendePomp == true)
                {
                    P_H_aux_ad = Math.Max(50, NEN7120.Formules.P_aux_pu_ad(1.0, A_g_zone, Trace));
                    if (VerwarmingDistributie.PompRegelingAanvullendePomp == true)
                    {
                        t_H_aux_ad_on = t_m * 0.3;
                    }
                }

                double w_H_aux_m = NEN7120.Formules.W_aux_ngen(P_H_aux_nom, t_H_aux_on, P_H_aux_ad, t_H_aux_ad_on, Trace);

                W_H_aux += w_H_aux_m;
                W_H_aux_mi[m - 1] += w_H_aux_m;
            }

            return W_H_aux;
        }

        private double BepaalHulpenergieVerwarmingZon()
        {
            double W_H_aux = 0.0;

            return W_H_aux;
        }

        /// <summary>
        /// Returns the option's nominal power. Only when that is zero or negative and flat-rate
        /// values are allowed is it replaced by P_gen computed from the single demand Q_nd.
        /// Otherwise a non-positive value is returned unchanged.
        /// </summary>
        private double GeefNominaalVermogen(DhVerwarmingOpwekkerOptie VerwarmingOpwekker, bool MagForfaitair, double Q_nd, RegelgevingTrace Trace)
        {
            double P_gen_n = VerwarmingOpwekker.NominaalVermogen;
            if (P_gen_n <= 0 & MagForfaitair)
            {
                P_gen_n = NEN7120.Formules.P_gen(new List<double>() { Q_nd }, Trace);
            }

            return P_gen_n;
        }

        /// <summary>
        /// The cooling setpoint defaults to 24. Only in the mEzie mode is the option's own use
        /// temperature taken, and only when it is at least 22. Example: 23 gives 23, while 21 gives
        /// 24.
        /// </summary>
        private double BepaalSetpointTemperatuurKoeling(DhKoelingOpwekkerOptie KoelingOpwekker)
        {
            double T_int_set_C = 24;

            if (mEzie == true)
            {
                var vGebruikstemperatuur = KoelingOpwekker.GebruiksTemperatuur;
                if (vGebruikstemperatuur >= 22)
                {
                    T_int_set_C = vGebruikstemperatuur;
                }
            }

            return T_int_set_C;
        }

        /// <summary>
        /// Gathers area and U-value pairs for every window, panel, door, facade and roof surface of
        /// the zone, keeping the A and U lists index-aligned. In the extended calculation, surfaces
        /// bounded by a separating construction are skipped, and the zone's thermal-bridge lengths
        /// and psi-values are added to L_D. In the simple calculation, L_D comes from the areas and
        /// U-values alone.
        /// </summary>
        private double Bepaal_LD(DhRekenZoneVast RekenZoneVast, List<DhDakIsolatieOptie> DakOpties, List<DhGevelIsolatieOptie> GevelOpties, List<DhKozijnDeurOptie> DeurOpties, List<DhKozijnGlasOptie> GlasOpties, List<DhKozijnPaneelOptie> PaneelOpties, List<DhKozijnProfielOptie> ProfielOpties, List<DhAfstandhoudertjeOptie> AfstandhouderOpties, bool ScheidingSerre, RegelgevingTrace Trace)
        {
            double L_D = 0;

            #region Init

            List<double> A = new List<double>();
            List<double> U = new List<double>();

            foreach (var vKozijnGlasVlakVast in RekenZoneVast.KozijnVlakken)
            {
                if (mUitgebreidRekenen == true && vKozijnGlasVlakVast.Begrenzing == BegrenzingTypeEnum.Scheidingsconstructie)
                {
                    continue;
                }

                // The window U-value is combined from the glass option, the frame profile option
                // and the spacer psi-value by Bereken_Ukozijn.
                double U_glas = vKozijnGlasVlakVast.GeefUWaardeGlas(GlasOpties);
                double U_frame = vKozijnGlasVlakVast.GeefUWaardeFrame(ProfielOpties);
                double psi_spacer = vKozijnGlasVlakVast.GeefPsiWaardeGlas(AfstandhouderOpties);
                double U_k = Bereken_Ukozijn(U_glas, U_frame, psi_spacer);

                A.Add(vKozijnGlasVlakVast.Oppervlakte);
                U.Add(U_k);
            }

            foreach (var vKozijnPaneelVlakVast in RekenZoneVast.PaneelVlakken)
            {
                if (mUitgebreidRekenen == true && vKozijnPaneelVlakVast.Begrenzing == BegrenzingTypeEnum.Scheidingsconstructie)
                {
                    continue;
                }

                A.Add(vKozijnPaneelVlakVast.Oppervlakte);
                // Panels, facades and roofs pass mNEN1068_2012 so their U-value follows the
                // selected edition of the standard, while doors do not.
                U.Add(vKozijnPaneelVlakVast.GeefUWaarde(PaneelOpties, mNEN1068_2012));
            }

            foreach (var vKozijnDeurVlakVast in RekenZoneVast.DeurVlakken)
            {
                if (mUitgebreidRekenen == true && vKozijnDeurVlakVast.Begrenzing == BegrenzingTypeEnum.Scheidingsconstructie)
                {
                    continue;
                }

                A.Add(vKozijnDeurVlakVast.Oppervlakte);
                U.Add(vKozijnDeurVlakVast.GeefUWaarde(DeurOpties));
            }

            foreach (var vGevelVlakVast in RekenZoneVast.GevelVlakken)
            {
                if (mUitgebreidRekenen == true && vGevelVlakVast.Begrenzing == BegrenzingTypeEnum.Scheidingsconstructie)
                {
                    continue;
                }

                A.Add(vGevelVlakVast.Oppervlakte);
                U.Add(vGevelVlakVast.GeefUWaarde(GevelOpties, mNEN1068_2012));
            }

            foreach (var vDakVlakVast in RekenZoneVast.DakVlakken)
            {
                if (mUitgebreidRekenen == true && vDakVlakVast.Begrenzing == BegrenzingTypeEnum.Scheidingsconstructie)
                {
                    continue;
                }

                A.Add(vDakVlakVast.Oppervlakte);
                U.Add(vDakVlakVast.GeefUWaarde(DakOpties, mNEN1068_2012));
            }

            #endregion

            // Since the flag is a bool, exactly one of the two L_D overloads runs.
            if (mUitgebreidRekenen == true)
            {
                List<double> lengtes = RekenZoneVast.KoudeBrugLengtes;
                List<double> psiWaardes = RekenZoneVast.KoudeBrugPsiWaardes;
                L_D = NEN1068.Formules.L_D(A, U, lengtes, psiWaardes, Trace);
            }

            // Using niet uitgebreid rekenen geen koudebruggen toevoegen.
            if (mUitgebreidRekenen == false)
            {
                L_D = NEN1068.Formules.L_D(A, U, Trace);
            }

            return L_D;
        }

        /// <summary>
        /// Derives the factor a from the month and both setpoints, then delegates to the overload
        /// that takes a directly.
        /// </summary>
        private double Bepaal_LS(DhRekenZoneVast RekenZoneVast, List<DhVloerIsolatieOptie> VloerOpties, int Maand, double T_int_set_H, double T_int_set_C, RegelgevingTrace Trace)
        {
            double L_S = 0;

            double a = NEN7120.Formules.a(Maand, T_int_set_H, T_int_set_C, Trace);
            L_S = Bepaal_LS(RekenZoneVast, VloerOpties, a, Trace);

            return L_S;
        }

        /// <summary>
        /// Sums the ground heat transfer of every floor surface of the zone. The floor's U follows
        /// from its Rc, Rsi and Rse, and U_vlgr corrects that for the crawl-space height. b is the
        /// total perimeter length, used only in the simple calculation. The extended form passes
        /// each perimeter length with its ground and wall psi-values and the floor's own Epsilon.
        /// </summary>
        private double Bepaal_LS(DhRekenZoneVast RekenZoneVast, List<DhVloerIsolatieOptie> VloerOpties, double a, RegelgevingTrace Trace)
        {
            double L_S = 0;

            foreach (var vVloerVlakVast in RekenZoneVast.VloerVlakken)
            {
                double epsilon = 0;
                double U = NEN1068.Formules.U(vVloerVlakVast.GeefRCWaarde(VloerOpties), vVloerVlakVast.Rsi, vVloerVlakVast.Rse, null);
                double U_vlgr = NEN1068.Formules.U_vlgr_U(U, vVloerVlakVast.KruipruimteHoogte, vVloerVlakVast.Rse, null);
                double b = vVloerVlakVast.PerimeterLengtes.Sum();

                if (mUitgebreidRekenen == true)
                {
                    L_S += NEN1068.Formules.L_S(a, vVloerVlakVast.ARand, epsilon, vVloerVlakVast.AMidden, U_vlgr, vVloerVlakVast.PerimeterLengtes, vVloerVlakVast.PerimeterPsiWaardesGrond, vVloerVlakVast.PerimeterPsiWaardes, vVloerVlakVast.Epsilon, Trace);
                }
                else
                {
                    // In the simple calculation, floors on soil use the perimeter form with a
                    // fixed psi of -0.10. Floors to outside air are treated as direct transmission
                    // over their middle area with the plain U, not U_vlgr. All other boundaries
                    // use the basic L_S overload.
                    if (vVloerVlakVast.Begrenzing == BegrenzingTypeEnum.Bodem)
                    {
                        L_S += NEN1068.Formules.L_S(a, vVloerVlakVast.ARand, epsilon, vVloerVlakVast.AMidden, U_vlgr, b, -0.10, 0, 0, Trace);
                    }
                    else if (vVloerVlakVast.Begrenzing == BegrenzingTypeEnum.Buitenlucht)
                    {
                        List<double> A1 = new List<double>();
                        List<double> U1 = new List<double>();
                        A1.Add(vVloerVlakVast.AMidden);
                        U1.Add(U);
                        L_S += NEN1068.Formules.L_D(A1, U1, Trace);
                    }
                    else  // zoals voorheen
                    {
                        L_S += NEN1068.Formules.L_S(a, vVloerVlakVast.ARand, epsilon, vVloerVlakVast.AMidden, U_vlgr, b, Trace);
                    }
                }
            }

            return L_S;
        }

        /// <summary>
        /// The existing-building part computes a heat transfer to unheated space from the facades,
        /// roofs and floors of the zone. In the extended calculation, facades and roofs bounded by
        /// a separating construction are skipped, and so are floors bounded by an adjacent unheated
        /// space. Floors contribute their middle area.
        /// </summary>
        private double Bepaal_HU(DhRekenZoneVast RekenZone, List<DhDakIsolatieOptie> DakOpties, List<DhGevelIsolatieOptie> GevelOpties, List<DhVloerIsolatieOptie> VloerOpties, double D_U_for, int Maand, double T_int_set_H, double T_int_set_C, bool Koeling, out double H_U_Rad_12, out double Q_sol_ss, RegelgevingTrace Trace)
        {
            double H_U = 0;
            // Both out values are set to 0 here and nothing later in this method assigns them
            // again.
            H_U_Rad_12 = 0;
            Q_sol_ss = 0;

            bool zoneBevatRadiatorOpwekkers = false;
            if (mUitgebreidRekenen && zoneBevatRadiatorOpwekkers)
            {
                double vVurendParameter = 0;
                if (mNEN1068_2012 == true)
                {
                    H_U = Formules2012.H_U(vVurendParameter, H_U_Rad_12, Trace);
                }
                else
                {
                    H_U = NEN1068.Formules.H_U(vVurendParameter, H_U_Rad_12, Trace);
                }
            }

            if (mBestaandeBouw)
            {
                List<double> A = new List<double>();
                List<double> U = new List<double>();

                foreach (var vGevelVlakVast in RekenZone.GevelVlakken)
                {
                    if (mUitgebreidRekenen == true && vGevelVlakVast.Begrenzing == BegrenzingTypeEnum.Scheidingsconstructie)
                    {
                        continue;
                    }

                    A.Add(vGevelVlakVast.Oppervlakte);
                    U.Add(vGevelVlakVast.GeefUWaarde(GevelOpties, mNEN1068_2012));
                }

                foreach (var vDakVlakVast in RekenZone.DakVlakken)
                {
                    if (mUitgebreidRekenen == true && vDakVlakVast.Begrenzing == BegrenzingTypeEnum.Scheidingsconstructie)
                    {
                        continue;
                    }

                    A.Add(vDakVlakVast.Oppervlakte);
                    U.Add(vDakVlakVast.GeefUWaarde(DakOpties, mNEN1068_2012));
                }

                foreach (var vVloerVlakVast in RekenZone.VloerVlakken)
                {
                    if (mUitgebreidRekenen == true && vVloerVlakVast.Begrenzing == BegrenzingTypeEnum.AangrenzendeOnverwarmdeRuimte)
                    {
                        continue;
                    }

                    A.Add(vVloerVlakVast.AMidden);
                    U.Add(vVloerVlakVast.GeefUWaarde(VloerOpties, mNEN1068_2012, mVersie7120));
                }
                
                // Guards against a zone without such surfaces, where no division is attempted and
                // H_U stays at its previous value.
                if (A.Count > 0)
                {
                    double U_mn = 0;
                    for (int i = 0; i < A.Count; i++)
                    {
                        // U_mn is the area-weighted mean of the U-values, each rounded up to 2
                        // decimals. Example: 10 m² at 0.5 and 30 m² at 0.3 give (5 + 9) / 40 =
                        // 0.35, so f_bu_max = 1 / (1 + 0.35 / 5) ≈ 0.935.
                        U_mn += A[i] * ((U[i]).AfrondenNaarBovenMetTolerantie(2, cTolerantie));
                    }

                    U_mn = U_mn / A.Sum();

                    double h_tr_iu = 0.0;
                    double H_D_for = Formules2012.H_D_for(A, U, D_U_for, Trace);
                    double h_iu = Formules2012.H_iu(H_D_for, h_tr_iu, Trace);
                    double f_bu_max = 1.0 / (1.0 + U_mn / 5.0);
                    H_U += Formules2012.H_U(h_iu, f_bu_max, Trace);
                }
            }
            
            return H_U;
        }

        /// <summary>
        /// Builds the ventilation heat-transfer coefficient from four air flows, each with its own
        /// factor: the system flow with F_f, the purge flow, the open-combustion flow and
        /// infiltration. It returns 0 when the usable area is zero or negative, or when the main
        /// use function is unknown. Infiltration is computed first because it also sets vSpui,
        /// which Bereken_q_ve_sys needs.
        /// </summary>
        private double BepaalWarmteoverdrachtVentilatie(DhRekenZoneOptieType RekenZoneType, DhRekenZoneOptie RekenZoneOptie, DhRekenZoneVast RekenZoneVast, DhVentilatieVoorzieningOptie VentilatieVoorziening, DhVentilatieDistributieOptie VentilatieDistributie, DhGebouwOptie GebouwOptie, DhVerwarmingOpwekkerOptie VerwarmingOpwekker, DhTapwaterOpwekkerOptie TapwaterOpwekker, DhTapwaterDistributieOptie TapwaterDistributie, DhTapwaterAfgifteOptie TapwaterAfgifte, DhDoucheWarmteTerugwinningOptie DoucheWTWOptie, DhZonneboilerOptie ZonneboilerOptie, DhOpenVerbrandingstoestelOptie OpenVerbrandingsToestel, int SysteemNr, int Maand, bool Koeling, double b_ve, RegelgevingTrace Trace)
        {
            double A_g = RekenZoneVast.GebruiksOppervlakte;

            if (A_g <= 0)
            {
                return 0;
            }

            VentilatiesysteemEnum VentilatieSysteemType = VentilatieVoorziening.VoorzieningType;
            VentilatieregelsysteemEnum vRegelingAfvoer = VentilatieVoorziening.RegelingAfvoer;
            double vBypassAandeel = VentilatieVoorziening.BypassAandeel;
            double vWTWRendement = VentilatieVoorziening.WTWRendement;
            bool vIsVoorzieningIncSpuiInGebruik = VentilatieVoorziening.DissipatieInbegrepen;
            bool vZonering = VentilatieVoorziening.Zonering;
            BypassTypeEnum vBypassType = BypassTypeEnum.Onbekend;
            // The bypass type is only derived from the bypass share when there is heat recovery.
            // Otherwise it stays Onbekend for the purge-table lookup.
            if( vWTWRendement > 0)
            {
                vBypassType = vBypassAandeel.VanBypassaandeelNaarBypasstype();
            }
            bool vSpui = false;
          
            // hoeveelheid buitenluchtventilatie.
            double q_ve_inf = Bereken_q_ve_inf(RekenZoneOptie, RekenZoneVast, GebouwOptie, A_g, VentilatieSysteemType, out vSpui, Trace);
            double F_red_ve_inf = 1.0; // Reductiefactor ventilatie-infiltratieverlies vanwege schoorsteenwerking.

            // Hoofdventilatie voorzieningen
            GebruiksfunctieEnum vGebruiksFunctie = RekenZoneVast.HoofdGebruiksFunctie; // NB om RU te hebben moet deze juist zijn, ook GeefIsplitsingsToestel e.d. moet juist zijn.
            if (vGebruiksFunctie == GebruiksfunctieEnum.Onbekend)
            {
                return 0;
            }

            double vToegevoerdeVentilatie_1_maand_q_ve_sys = Bereken_q_ve_sys(RekenZoneType, RekenZoneVast, VentilatieVoorziening, VentilatieDistributie,
                GebouwOptie, VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie, A_g, Maand, Koeling, vSpui, Trace);

            double f_T_e_u = 1.0;

            double F_f;
            // The practical heat-recovery factor is 0.8 by default. For offices and schools only,
            // the option's own factor replaces it when it is positive.
            double practischeWTWafname = 0.8;
            if (vGebruiksFunctie == GebruiksfunctieEnum.Kantoor || vGebruiksFunctie == GebruiksfunctieEnum.Onderwijs)
            {
                if (VentilatieVoorziening.PraktijkRendementFactor > 0)
                {
                    practischeWTWafname = VentilatieVoorziening.PraktijkRendementFactor;
                }
            }

            double f_P = vWTWRendement;
            double T_inf = 0;
            double T_set = Tabel13_1.T_int_set(vGebruiksFunctie);
            double T_e = mKlimaatData.Buitentemperatuur[Maand];

            // In cooling, f_T_e_u drops by the month's bypass table value times the bypass share,
            // and the setpoint is forced to 24. Example: a share of 0.5 and a table value of 0.6
            // give 1 − 0.3 = 0.7. T_inf becomes 1.5 when there is a bypass or when dissipation is
            // not included.
            if (Koeling == true)
            {
                f_T_e_u = 1.0 - Tabel14.T_bypass(Maand) * vBypassAandeel;

                if (vBypassAandeel > 0 || vIsVoorzieningIncSpuiInGebruik == false )
                {
                    T_inf = 1.5;
                }

                T_set = 24;
            }
            else
            {
                // De functie gaat uit van het gemiddelde aandeel bypass openstaand over een heel jaar, dat resulteert in overschatting van het effect van het WTW en in een onderschatting van de infiltratie
                // Vandaar dat een extra verlaagde infiltratie is toegepast. Het reductiepercentage is opgesteld aan de hand van verschillende simulaties.
                if (vIsVoorzieningIncSpuiInGebruik == false)
                {
                    T_inf = 1.0;
                }
            }

            // ongeacht seizoen zal zowel in winter als zomer de infiltratie verlaagd worden om verwarmingsvraag niet te overschatten.
            F_f = NEN7120.Formules.b_ve_mech_HRU_corr(NEN8088.Formules.b_ve_mech_HRU(practischeWTWafname, f_P, f_T_e_u, Trace), T_inf, T_set, T_e, Trace);

            double q_ve_spui = 0;
            if (mEzie)
            {
                // Gemiddelde percentage open ramen in de korte chronologische perioden.
                double[] K_w_ChampTo = new double[] { 0.75, 0.75, 1.00, 1.00, 1.25, 1.50, 1.50, 1.50, 1.25, 1.00, 1.00, 0.75 };
                double vPercentageOpenRamen = RekenZoneVast.PercentageOpenRamen;
                double vDagelijkseSpuiVentilatie = RekenZoneVast.DagelijkseSpuiVentilatie;
                // Example: 50% open windows and 12 hours of daily purging give ((1 × 107 + 5) − 5)
                // × 12 / 24 + 5 = 58.5. In January this is multiplied by 0.75 to give 43.875.
                // Maand indexes the factor table as Maand − 1, so it must lie between 1 and 12.
                double vNisDebiet50 = (((((vPercentageOpenRamen / 50.0) * 107.0) + 5) - 5) * vDagelijkseSpuiVentilatie) / 24.0 + 5; // De aanname is classificatieklassen 50-70-100 , 107 = het gemiddelde tussenliggende punt
                double vChampFactor = K_w_ChampTo[Maand - 1];
                q_ve_spui = vNisDebiet50 * vChampFactor;
            }
            else
            {
                // Outside mEzie, the purge temperature term is only taken from the table in
                // cooling and is 0 in heating.
                double T_spuiC = 0;
                if (Koeling == true)
                {
                    T_spuiC = Tabel14.T_spuiC(Maand);
                }

                List<GebruiksfunctieEnum> vGebruiksFuncties = RekenZoneVast.GebruiksFuncties;
                // Healthcare is found anywhere in the zone's list of use functions and takes
                // precedence over the office and school branch. Purge flow is then only counted in
                // cooling with a known, non-natural system, summed per use function with its own
                // area and a fixed operating factor of 2. GebruiksFunctieOppervlaktes must be
                // index-aligned with GebruiksFuncties.
                if (vGebruiksFuncties.Contains(GebruiksfunctieEnum.Gezondheidszorg))
                {
                    if (Koeling == true && VentilatieSysteemType != VentilatiesysteemEnum.Natuurlijk && VentilatieSysteemType != VentilatiesysteemEnum.Onbekend)
                    {
                        for (int i = 0; i < vGebruiksFuncties.Count; i++)
                        {
                            GebruiksfunctieEnum vGebruiksFunctieModelkamer = vGebruiksFuncties[i];
                            double vOppervlakte = RekenZoneVast.GebruiksFunctieOppervlaktes[i];
                            double f_T = Tabel1.f_T(vGebruiksFunctieModelkamer);
                            double vSIA6_12Bedrijfstijdfactor = 2; // nacht 2h
                            double q_ve_spec_spui = NEN8088.Formules.q_ve_spec_spui_util(T_spuiC, vSIA6_12Bedrijfstijdfactor, Trace);
                            q_ve_spui += NEN8088.Formules.q_ve_spui(f_T, q_ve_spec_spui, vOppervlakte, Trace);
                        }
                    }
                }
                else if (vGebruiksFunctie == GebruiksfunctieEnum.Kantoor || vGebruiksFunctie == GebruiksfunctieEnum.Onderwijs)
                {
                    // Offices and schools compute one purge flow over the whole usable area, using
                    // a specific flow looked up from the system type, exhaust control, bypass type
                    // and zoning. Any other use function keeps a purge flow of 0.
                    double f_T = Tabel1.f_T(vGebruiksFunctie);
                    double q_ve_spec_spui = Tabel5.q_ve_spec_spui(VentilatieSysteemType, vRegelingAfvoer, vBypassType, vZonering);
                    double SIA6_12Bedrijfstijdfactor = NEN8088.Formules.q_ve_spec_spui(T_spuiC, q_ve_spec_spui, Trace);
                    q_ve_spui = NEN8088.Formules.q_ve_spui(f_T, SIA6_12Bedrijfstijdfactor, RekenZoneVast.GebruiksOppervlakte, Trace);
                }
            }

            double q_ve_verbr = 0;
            if (Koeling == true)
            {
                q_ve_verbr = OpenVerbrandingsToestel.q_ve_verbr_koeling;
            }
            else
            {
                q_ve_verbr = OpenVerbrandingsToestel.q_ve_verbr_verwarming;
            }

            // v and f_n are parallel lists in the order system, purge, combustion and
            // infiltration. The purge and combustion flows get factor 1, and infiltration gets
            // F_red_ve_inf, which is 1.0 here.
            List<double> v = new List<double>();
            List<double> f_n = new List<double>();
            v.Add(vToegevoerdeVentilatie_1_maand_q_ve_sys);
            f_n.Add(F_f);
            v.Add(q_ve_spui);
            f_n.Add(1.0);
            v.Add(q_ve_verbr);
            f_n.Add(1.0);
            v.Add(q_ve_inf);
            f_n.Add(F_red_ve_inf);

            return NEN7120.Formules.H_ve_adj(1.205, 1008.0, v, f_n, Trace);
        }
        #endregion

        #region Private member methoden

        /// <summary>
        /// Sums a monthly ground heat-transfer term over every floor surface of the zone. Each
        /// floor first gets its U, h_tr_is, U without psi and f_r from
        /// BepaalWarmteverliescoefficientenVloer. These feed F_mi, together with fixed temperatures
        /// and the month's average outdoor temperature, and F_mi then goes through H_g_mi.
        /// T_int_set_C is not used in this method.
        /// </summary>
        private double Bepaal_H_g_mi(DhRekenZoneVast RekenZone, List<DhVloerIsolatieOptie> VloerOpties, double D_U_for, int Maand, double T_int_set_H, double T_int_set_C, RegelgevingTrace Trace)
        {
            double h_g_m = 0;

            foreach (var vVloerVlakVast in RekenZone.VloerVlakken)
            {
                double U, h_tr_is, U_no_psi, f_r;
                BepaalWarmteverliescoefficientenVloer(vVloerVlakVast, VloerOpties, D_U_for, out U, out h_tr_is, out U_no_psi, out f_r, Trace);

                // The interior temperature and T_e_z both take the heating setpoint, so the
                // cooling setpoint has no effect on this result.
                double T_mi = T_int_set_H;
                double T_e_win = 10.4; // fictieve winterperiode
                double T_e_z = T_int_set_H;
                double T_e_aw = Tabel21_1.T_e_avg(Maand);
                double T_e_b = 2.0; // fictieve buitentemperatuur kruipruimte
                double T_iu = 7.4;  // Average ground temperature

                int isDagberekening = 1; // false

                double f_mi_mi_0 = 0.0;
                double f_grond = 1.0;
                // Floors above a crawl space get f_grond = 0 and all other floors get 1. This
                // switches F_mi between its crawl-space and ground forms.
                if (vVloerVlakVast.Begrenzing == BegrenzingTypeEnum.Kruipruimte)
                {
                    f_grond = 0.0;
                }

                double f_mi = Formules2012.F_mi(U, h_tr_is, U_no_psi, T_mi, T_e_win, T_e_b, T_iu, Maand, isDagberekening, f_mi_mi_0, f_grond, Trace);
                h_g_m += Formules2012.H_g_mi(f_mi, T_e_z, T_e_aw, Trace);
            }

            return h_g_m;
        }
        #endregion
    }
}
