/*
 * Works out, month by month over twelve months, a zone's heat losses, heat gains, gain/loss
 * ratios, utilisation factors and energy needs for heating and cooling, and writes the results
 * into the zone's Heating and Cooling result objects. Each step reads arrays that earlier steps
 * filled: ventilation transfer, set points, internal heat, solar gain, total gains, losses, ratio
 * and utilisation, and finally the needs. Most public methods run one private helper for Heating
 * and then the same helper for Cooling. The steps that add into arrays with += expect those arrays
 * to start at zero.
 */
using System.Linq;
using Regelgeving;
using Regelgeving.Common;
using Regelgeving.CommonData;
using Regelgeving.NEN1068;
using Regelgeving.NTA8800Data;
using System.Collections.Generic;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Holds the building and zone being calculated. Every calculation here reads its inputs from
    /// Zone and writes its monthly results back into Zone, so the public methods must be called in
    /// dependency order.
    /// </summary>
    public class EnergyNeedsCalculation
    {

        private NTA8800Building mBuilding;
        /// <summary>
        /// The zone whose Heating, Cooling, Ventilation, Transmission and envelope data all of the
        /// public methods read and overwrite.
        /// </summary>
        private CalculationZone mZone;

        /// <summary>
        /// Starts with a new, empty building and zone, so Zone is never null before a caller
        /// assigns its own.
        /// </summary>
        public EnergyNeedsCalculation()
        {
            mBuilding = new NTA8800Building();
            mZone = new CalculationZone();
        }

        /// <summary>
        /// Keeps the given building and zone, so results are written into the zone object the
        /// caller passed in.
        /// </summary>
        public EnergyNeedsCalculation(NTA8800Building _Building, CalculationZone _Zone)
        {
            mBuilding = _Building;
            mZone = _Zone;
        }

        public NTA8800Building Building
        {
            get { return mBuilding; }
            set { mBuilding = value; }
        }

        public CalculationZone Zone
        {
            get { return mZone; }
            set { mZone = value; }
        }

        /// <summary>
        /// Fills Q_ve and Q_ht for heating and then cooling. H_ve, Theta_int_calc and Q_tr must
        /// already hold monthly values; CalculateHeatTransferVentilation fills H_ve.
        /// </summary>
        public void CalculateHeatLoss()
        {
            CalculateHeatLoss(Zone.Heating);
            CalculateHeatLoss(Zone.Cooling);
        }
        /// <summary>
        /// Month index i runs 0 to 11 and selects the month length and mean outdoor temperature
        /// from Table17_1.
        /// </summary>
        private void CalculateHeatLoss(NTA8800Data.ResultsHeatingCooling ZoneHeatingCooling)
        {
            for (int i = 0; i < 12; i++)
            {
                double t_mi = Table17_1.t_mi(i);
                double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(i);

                // Ventilation loss for the month comes from H_ve, the gap between the internal
                // calculation temperature and the monthly mean outdoor temperature, and the month
                // length.
                ZoneHeatingCooling.Q_ve[i] = FormulasEnergyNeeds.Q_HC_ve_zi_mi(ZoneHeatingCooling.H_ve[i], ZoneHeatingCooling.Theta_int_calc[i], Theta_e_avg_mi, t_mi);

                // Total loss combines the transmission loss already in Q_tr with the ventilation
                // loss that was just computed, so Q_ve has to be set before this line.
                ZoneHeatingCooling.Q_ht[i] = FormulasEnergyNeeds.Q_ht_zi_mi(ZoneHeatingCooling.Q_tr[i], ZoneHeatingCooling.Q_ve[i]);
            }
        }

        /// <summary>
        /// Needs Q_gn from CalculateHeatGain and Q_ht from CalculateHeatLoss. Fills gamma, eta and
        /// the need without recovered losses, first for heating and then for cooling.
        /// </summary>
        public void CalculateGammaEta()
        {
            CalculateGammaEta(Zone.Heating, false);
            CalculateGammaEta(Zone.Cooling, true);
        }
        /// <summary>
        /// The Cooling flag chooses the cooling utilisation formula for losses and the cooling need
        /// test; otherwise the heating formula for gains is used.
        /// </summary>
        private void CalculateGammaEta(NTA8800Data.ResultsHeatingCooling ZoneHeatingCooling, bool Cooling)
        {
            for (int i = 0; i < 12; i++)
            {
                // gamma is the monthly ratio of gains Q_gn to losses Q_ht, and it is the input for
                // both the utilisation factor and the need tests below.
                ZoneHeatingCooling.gamma[i] = FormulasEnergyNeeds.y_HC_zi_mi(ZoneHeatingCooling.Q_gn[i], ZoneHeatingCooling.Q_ht[i]);

                // The time constant is taken from the zone's effective internal heat capacity,
                // transmission coefficient, adjusted ground coefficient and the month's
                // ventilation coefficient, so it differs by month only through H_ve.
                double t_HC_zi_mi = FormulasEnergyNeeds.t_HC_zi_mi(Zone.C_m_int_eff, Zone.Transmission.H_tr, ZoneHeatingCooling.H_gr_an_adj, ZoneHeatingCooling.H_ve[i]);
                // The same constants 1 and 15 appear in every gamma/eta pass of this class, so
                // eta, eta_incl_rbl and eta_Theta all rest on the same a value.
                double a_HC_zi_mi = FormulasEnergyNeeds.a_HC_zi_mi(1, t_HC_zi_mi, 15);

                // Reset to zero so a month that fails the tests below ends with zero and not a
                // value left over from an earlier run.
                ZoneHeatingCooling.Q_nd_excl_ls_rbl[i] = 0;
                if (Cooling)
                {
                    ZoneHeatingCooling.eta[i] = FormulasEnergyNeeds.n_C_ht_zi_mi(ZoneHeatingCooling.gamma[i], a_HC_zi_mi);

                    // Cooling is computed only when 1/gamma ≤ 2, that is gamma ≥ 0.5 for positive
                    // gamma. Example: gamma 0.8 gives 1.25 and a need is computed; gamma 0.4 gives
                    // 2.5 and the month stays 0. With double arithmetic a gamma of exactly 0 gives
                    // positive infinity, so that month stays 0.
                    if ((1 / ZoneHeatingCooling.gamma[i]) <= 2)
                    {
                        // The three trailing zeros leave out the recovered losses and the eta
                        // correction, which makes this the need without recovered losses.
                        ZoneHeatingCooling.Q_nd_excl_ls_rbl[i] = FormulasEnergyNeeds.Q_C_nd_zi_mi(ZoneHeatingCooling.a_red[i], ZoneHeatingCooling.Q_gn[i], ZoneHeatingCooling.eta[i], ZoneHeatingCooling.Q_ht[i], 0, 0, 0);
                    }
                }
                else
                {
                    // The heating utilisation also receives Q_gn, unlike the cooling formula,
                    // which takes only gamma and a.
                    ZoneHeatingCooling.eta[i] = FormulasEnergyNeeds.n_H_gn_zi_mi(ZoneHeatingCooling.gamma[i], a_HC_zi_mi, ZoneHeatingCooling.Q_gn[i]);

                    // A month with gamma ≤ 0 and positive gains is skipped and stays 0. With gamma
                    // ≤ 0 and Q_gn ≤ 0 the month still goes on to the gamma ≤ 2 test.
                    if ((ZoneHeatingCooling.gamma[i] <= 0 && ZoneHeatingCooling.Q_gn[i] > 0) == false)
                    {
                        // Heating need is computed only when gains are at most twice the losses.
                        // Example: gamma 1.5 is computed; gamma 2.5 stays 0.
                        if (ZoneHeatingCooling.gamma[i] <= 2)
                        {
                            ZoneHeatingCooling.Q_nd_excl_ls_rbl[i] = FormulasEnergyNeeds.Q_H_nd_zi_mi(ZoneHeatingCooling.Q_ht[i], ZoneHeatingCooling.eta[i], ZoneHeatingCooling.Q_gn[i], 0, 0, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repeats the gamma/eta step with recovered losses added to the gains. Needs eta from
        /// CalculateGammaEta and Q_ls_rbl on both Heating and Cooling, and fills Delta_eta, which
        /// the need methods then use.
        /// </summary>
        public void CalculateGammaEta_incl_rbl()
        {
            CalculateGammaEta_incl_rbl(Zone.Heating, false);
            CalculateGammaEta_incl_rbl(Zone.Cooling, true);
        }
        private void CalculateGammaEta_incl_rbl(NTA8800Data.ResultsHeatingCooling ZoneHeatingCooling, bool Cooling)
        {
            for (int i = 0; i < 12; i++)
            {
                // Each side's gains are combined with the recovered losses of both the heating and
                // the cooling results, so both Q_ls_rbl arrays must be filled before either pass
                // runs.
                ZoneHeatingCooling.Q_gn_incl_rbl[i] = FormulasEnergyNeeds.Q_gn_incl_rbl_zi_mi(ZoneHeatingCooling.Q_gn[i], Zone.Heating.Q_ls_rbl[i], Zone.Cooling.Q_ls_rbl[i]);
                ZoneHeatingCooling.gamma_incl_rbl[i] = FormulasEnergyNeeds.y_HC_zi_mi(ZoneHeatingCooling.Q_gn_incl_rbl[i], ZoneHeatingCooling.Q_ht[i]);

                double t_HC_zi_mi = FormulasEnergyNeeds.t_HC_zi_mi(Zone.C_m_int_eff, Zone.Transmission.H_tr, ZoneHeatingCooling.H_gr_an_adj, ZoneHeatingCooling.H_ve[i]);
                double a_HC_zi_mi = FormulasEnergyNeeds.a_HC_zi_mi(1, t_HC_zi_mi, 15);

                if (Cooling)
                {
                    ZoneHeatingCooling.eta_incl_rbl[i] = FormulasEnergyNeeds.n_C_ht_zi_mi(ZoneHeatingCooling.gamma_incl_rbl[i], a_HC_zi_mi);
                }
                else
                {
                    ZoneHeatingCooling.eta_incl_rbl[i] = FormulasEnergyNeeds.n_H_gn_zi_mi(ZoneHeatingCooling.gamma_incl_rbl[i], a_HC_zi_mi, ZoneHeatingCooling.Q_gn[i]);
                }
                // Delta_eta compares the utilisation with recovered losses to the one without,
                // which is why CalculateGammaEta must run first for the same month.
                ZoneHeatingCooling.Delta_eta[i] = FormulasEnergyNeeds.Delta_eta_zi_mi(ZoneHeatingCooling.eta_incl_rbl[i], ZoneHeatingCooling.eta[i]);
            }
        }

        /// <summary>
        /// Works out the temperature-corrected ratio and utilisation. Needs Q_ve and Q_tr from
        /// CalculateHeatLoss and Q_Theta_in_air, and fills the _Theta arrays that
        /// CalculateEnergyNeedsTheta reads.
        /// </summary>
        public void CalculateGammaEtaTheta()
        {
            CalculateGammaEtaTheta(Zone.Heating, false);
            CalculateGammaEtaTheta(Zone.Cooling, true);
        }
        private void CalculateGammaEtaTheta(NTA8800Data.ResultsHeatingCooling ZoneHeatingCooling, bool Cooling)
        {
            for (int i = 0; i < 12; i++)
            {
                // The corrected ventilation loss is the plain ventilation loss plus the extra air
                // term Q_Theta_in_air, added directly and not through a formula.
                ZoneHeatingCooling.Q_ve_Theta[i] = ZoneHeatingCooling.Q_ve[i] + ZoneHeatingCooling.Q_Theta_in_air[i];
                ZoneHeatingCooling.Q_ht_Theta[i] = FormulasEnergyNeeds.Q_ht_zi_mi(ZoneHeatingCooling.Q_tr[i], ZoneHeatingCooling.Q_ve_Theta[i]);
                // The gains stay the plain Q_gn; only the loss side changes in this pass.
                ZoneHeatingCooling.gamma_Theta[i] = FormulasEnergyNeeds.y_HC_zi_mi(ZoneHeatingCooling.Q_gn[i], ZoneHeatingCooling.Q_ht_Theta[i]);

                double t_HC_zi_mi = FormulasEnergyNeeds.t_HC_zi_mi(Zone.C_m_int_eff, Zone.Transmission.H_tr, ZoneHeatingCooling.H_gr_an_adj, ZoneHeatingCooling.H_ve[i]);
                double a_HC_zi_mi = FormulasEnergyNeeds.a_HC_zi_mi(1, t_HC_zi_mi, 15);

                if (Cooling)
                {
                    ZoneHeatingCooling.eta_Theta[i] = FormulasEnergyNeeds.n_C_ht_zi_mi(ZoneHeatingCooling.gamma_Theta[i], a_HC_zi_mi);
                }
                else
                {
                    ZoneHeatingCooling.eta_Theta[i] = FormulasEnergyNeeds.n_H_gn_zi_mi(ZoneHeatingCooling.gamma_Theta[i], a_HC_zi_mi, ZoneHeatingCooling.Q_gn[i]);
                }
            }
        }

        /// <summary>
        /// Needs gamma, eta, Q_ht, Q_gn and Delta_eta from the earlier passes. For every month it
        /// writes both the full heating need and the net need without recovered losses.
        /// </summary>
        public void CalculateEnergyNeedsHeating()
        {
            for (int i = 0; i < 12; i++)
            {
                // Same guard as in CalculateGammaEta: a month with gamma ≤ 0 and positive gains
                // gets no need.
                if ((Zone.Heating.gamma[i] <= 0 && Zone.Heating.Q_gn[i] > 0) == false)
                {
                    if (Zone.Heating.gamma[i] <= 2)
                    {
                        // The full need includes Delta_eta and the recovered losses from both the
                        // heating and the cooling results.
                        Zone.Heating.Q_nd[i] = FormulasEnergyNeeds.Q_H_nd_zi_mi(Zone.Heating.Q_ht[i], Zone.Heating.eta[i], Zone.Heating.Q_gn[i], Zone.Heating.Delta_eta[i],
                                                                                Zone.Heating.Q_ls_rbl[i], Zone.Cooling.Q_ls_rbl[i]);
                        // The net need passes zeros for the eta correction and the recovered
                        // losses, so for the same month it matches Q_nd_excl_ls_rbl from
                        // CalculateGammaEta.
                        Zone.Heating.Q_nd_net[i] = FormulasEnergyNeeds.Q_H_nd_zi_mi(Zone.Heating.Q_ht[i], Zone.Heating.eta[i], Zone.Heating.Q_gn[i],
                                                                                    0, 0, 0);
                        // Skips the zeroing below, which is reached only by months that fail
                        // either test.
                        continue;
                    }
                }
                // Months that fail either test are set to 0 for both the full and the net need.
                Zone.Heating.Q_nd[i] = 0;
                Zone.Heating.Q_nd_net[i] = 0;
            }
        }
        /// <summary>
        /// Needs a_red, Q_gn, eta, Q_ht and Delta_eta for cooling and Q_ls_rbl on both sides.
        /// Writes the full cooling need and the net need for each month.
        /// </summary>
        public void CalculateEnergyNeedsCooling()
        {
            for (int i = 0; i < 12; i++)
            {
                // Uses the same 1/gamma ≤ 2 test as CalculateGammaEta, with no extra guard on
                // gamma ≤ 0. A negative gamma gives a negative reciprocal, so such a month still
                // passes and is computed.
                if ((1 / Zone.Cooling.gamma[i]) <= 2)
                {
                    Zone.Cooling.Q_nd[i] = FormulasEnergyNeeds.Q_C_nd_zi_mi(Zone.Cooling.a_red[i], Zone.Cooling.Q_gn[i], Zone.Cooling.eta[i], Zone.Cooling.Q_ht[i], Zone.Heating.Q_ls_rbl[i], Zone.Cooling.Q_ls_rbl[i], Zone.Cooling.Delta_eta[i]);
                    // The net cooling need drops the recovered losses and the eta correction by
                    // passing zeros.
                    Zone.Cooling.Q_nd_net[i] = FormulasEnergyNeeds.Q_C_nd_zi_mi(Zone.Cooling.a_red[i], Zone.Cooling.Q_gn[i], Zone.Cooling.eta[i], Zone.Cooling.Q_ht[i], 0, 0, 0);
                }
                else
                {
                    Zone.Cooling.Q_nd[i] = 0;
                    Zone.Cooling.Q_nd_net[i] = 0;
                }
            }
        }

        /// <summary>
        /// Needs the _Theta arrays from CalculateGammaEtaTheta and, for heating, the monthly
        /// ventilator electricity values from Zone.Ventilation.
        /// </summary>
        public void CalculateEnergyNeedsTheta()
        {
            CalculateEnergyNeedsThetaHeating(Zone.Heating);
            CalculateEnergyNeedsThetaCooling(Zone.Cooling);
        }
        /// <summary>
        /// Only heating has a net need here. It is then passed through FormulasHeating with the two
        /// ventilation electricity values before it is stored.
        /// </summary>
        private void CalculateEnergyNeedsThetaHeating(NTA8800Data.ResultsHeatingCooling ZoneHeatingCooling)
        {
            for (int i = 0; i < 12; i++)
            {
                if ((ZoneHeatingCooling.gamma_Theta[i] <= 0 && ZoneHeatingCooling.Q_gn[i] > 0) == false)
                {
                    if (ZoneHeatingCooling.gamma_Theta[i] <= 2)
                    {
                        double E_V_eldf = Zone.Ventilation.E_V_eldf[i];
                        double E_V_elvv = Zone.Ventilation.E_V_elvv[i];
                        // The need is formed from the temperature-corrected loss and utilisation,
                        // with zeros for recovered losses and the eta correction.
                        double Q_H_nd = FormulasEnergyNeeds.Q_H_nd_zi_mi(ZoneHeatingCooling.Q_ht_Theta[i], ZoneHeatingCooling.eta_Theta[i], ZoneHeatingCooling.Q_gn[i],
                                                                         0, 0, 0);
                        // Q_nd_Theta holds the adjusted value, not Q_H_nd itself.
                        ZoneHeatingCooling.Q_nd_Theta[i] = FormulasHeating.Q_H_nd_Theta_H_stook_zi_mi(Q_H_nd, E_V_eldf, E_V_elvv);
                        continue;
                    }
                }
                ZoneHeatingCooling.Q_nd_Theta[i] = 0;
            }
        }
        /// <summary>
        /// Cooling uses the heating-style guard on gamma_Theta ≤ 0 with positive gains, and then
        /// the cooling test 1/gamma_Theta ≤ 2.
        /// </summary>
        private void CalculateEnergyNeedsThetaCooling(NTA8800Data.ResultsHeatingCooling ZoneHeatingCooling)
        {
            for (int i = 0; i < 12; i++)
            {
                if ((ZoneHeatingCooling.gamma_Theta[i] <= 0 && ZoneHeatingCooling.Q_gn[i] > 0) == false)
                {
                    // Example: gamma_Theta 0.6 gives 1.67 and a need is computed; gamma_Theta 0.3
                    // gives 3.33 and the month stays 0.
                    if ((1 / ZoneHeatingCooling.gamma_Theta[i]) <= 2)
                    {
                        ZoneHeatingCooling.Q_nd_Theta[i] = FormulasEnergyNeeds.Q_C_nd_zi_mi(ZoneHeatingCooling.a_red[i], ZoneHeatingCooling.Q_gn[i], ZoneHeatingCooling.eta_Theta[i],
                                                                                            ZoneHeatingCooling.Q_ht_Theta[i], 0, 0, 0);
                        continue;
                    }
                }
                ZoneHeatingCooling.Q_nd_Theta[i] = 0;
            }
        }


        /// <summary>
        /// Needs Q_sol_wi and Q_sol_op from CalculateSolarHeatGain and Q_int_dir from
        /// CalculateInternalHeat. Fills Q_sol and Q_gn, then lets the conservatory pass override
        /// them when the zone has unheated adjacent conservatories.
        /// </summary>
        public void CalculateHeatGain()
        {
            // H_U is cleared because the conservatory pass adds to it with +=. Without this,
            // calling the method again would count each conservatory twice.
            Zone.Transmission.H_U = 0d;
            for (int i = 0; i < 12; i++)
            {
                Zone.Heating.Q_sol[i] = FormulasEnergyNeeds.Q_HC_sol_dir_zi_mi(Zone.Heating.Q_sol_wi[i], Zone.Heating.Q_sol_op[i]);
                Zone.Cooling.Q_sol[i] = FormulasEnergyNeeds.Q_HC_sol_dir_zi_mi(Zone.Cooling.Q_sol_wi[i], Zone.Cooling.Q_sol_op[i]);
                Zone.Heating.Q_gn[i] = FormulasEnergyNeeds.Q_gn_zi_mi(Zone.Q_int_dir[i], Zone.Heating.Q_sol[i]);
                Zone.Cooling.Q_gn[i] = FormulasEnergyNeeds.Q_gn_zi_mi(Zone.Q_int_dir[i], Zone.Cooling.Q_sol[i]);
                // Q_sol_ztu is cleared for the same reason: each conservatory adds its share to
                // it.
                Zone.Heating.Q_sol_ztu[i] = 0d;
                Zone.Cooling.Q_sol_ztu[i] = 0d;
            }

            // With no conservatories, Q_sol and Q_gn stay as the direct values set in the loop
            // above.
            if (Zone.UnheatedAdjacentConservatories.Count > 0)
            {
                // Heating runs first, and only that pass adds to H_U, so each conservatory enters
                // H_U once.
                CalculateHeatGainConservatories(Zone.Heating, false);
                CalculateHeatGainConservatories(Zone.Cooling, true);
            }
        }

        /// <summary>
        /// ' SubCategorie: Interne Warmtebronnen: ' SubCategorieID: 5020
        /// </summary>
        public void CalculateInternalHeat(bool ForBeng1)
        {
            // SubCategorie: Interne Warmtebronnen ' SubCategorieID: 5020
            if (Zone.IsDomesticFunction)
            {
                // Rekenmethode stat. (Maandgemiddelde) ' Category: Rekenmethode ' CategoryButtonHint: Selecteer de rekenmethode ' DataStorage: NTA8800Data.Building.System ' DataStorageItem: 

                // User defined ' Category: N_P woon zi ' CategoryButtonHint: Geef het aantal personen in zone zi (om bij woonfunctie horende interne warmteproductie te bepalen) ' DataStorage: NTA8800Data.BUILD ' DataStorageItem: N_P_woon_zi
                double N_woon_zi = Zone.N_woon_zi;

                // A person count of zero or less counts as not entered, and the count is then
                // derived from floor area A_g and N_woon_zi.
                double N_P_woon_zi = Zone.N_P_woon_zi;
                if (N_P_woon_zi <= 0) // User not defined
                {
                    // Category: N_P woon zi ' CategoryButtonHint: Geef het aantal personen in zone zi (om bij woonfunctie horende interne warmteproductie te bepalen) ' DataStorage: NTA8800Data.Zone ' DataStorageItem: N_P_woon_zi
                    N_P_woon_zi = FormulasEnergyNeeds.N_P_woon_zi(Zone.A_g, N_woon_zi); // ' 835.5 Beng formules NTA8800
                }

                // Category: q_HC-int;p;dir;spec,calc ' CategoryButtonHint: Specifieke interne warmteproductie ' DataStorage: NTA8800Data.Constants ' DataStorageItem: q_HC_int_dir_spec_calc
                double q_HC_int_dir_spec_calc = Constants.q_HC_int_dir_spec_calc;

                for (int mi = 0; mi < 12; mi++)
                {
                    // The test reads the zone's entered person count, not the local value that may
                    // have been derived above. So when the count was derived, the constant
                    // q_HC_int_dir_spec_calc stays in use. The single & evaluates both sides.
                    if (Zone.N_P_woon_zi > 0 & Constants.q_HC_int_dir_spec_calc <= 0)
                    {
                        // SubCategorie: Formules: ' SubCategorieID: 5021
                        q_HC_int_dir_spec_calc = FormulasMWA.q_HC_int_p_tot_mi(80, Zone.f_T, Zone.E_us_el_int[mi], N_P_woon_zi, Table17_1.t_mi(mi));
                    }
                    // Monthly internal heat comes from the specific heat production, the dwelling
                    // count, the person count and the month length.
                    Zone.Q_int_dir[mi] = FormulasEnergyNeeds.Q_HC_int_dir_zi_mi(q_HC_int_dir_spec_calc, N_woon_zi, N_P_woon_zi, Table17_1.t_mi(mi));
                }
            }
            else
            {
                double f_L = Zone.Lighting.f_L;
                double W_t = Zone.Lighting.W_t;

                // For non-domestic zones, occupancy and appliance heat are taken per floor area
                // (occupancy also uses f_T) and kept the same for all months.
                double F_int_oc_zi_mi = FormulasEnergyNeeds.F_int_oc_zi(Zone.q_Oc, Zone.f_T, Zone.A_g);
                double F_int_A_zi_mi = FormulasEnergyNeeds.F_int_A_zi(Zone.q_A, Zone.A_g);

                double F_int_L_zi_mi;
                // In BENG1 mode lighting heat comes from q_L per floor area. Otherwise it comes
                // from f_L, W_t and the annual hours Table17_1.t_an().
                if (ForBeng1)
                {
                    F_int_L_zi_mi = FormulasEnergyNeeds.F_int_L_zi(Zone.q_L, Zone.A_g);

                }
                else
                {
                    F_int_L_zi_mi = FormulasEnergyNeeds.F_int_L_zi(f_L, W_t, Table17_1.t_an());
                }

                // Both PC contributions stay 0 for every month.
                double F_int_PC_zi_mi_rekenperiode = 0;
                double F_int_PC_zi_mi = 0;

                for (int mi = 0; mi < 12; mi++)
                {
                    // Category: Q-W;ls;rbl;zi,mi ' CategoryButtonHint: het deel van de afgestane hoeveelheid warmte door kunstmatige verlichting die als interne warmteproductie ten goede komt aan het ruimteverwarmingssysteem, uitgedrukt in J ' DataStorage: NTA8800Data.Lighting.Lighting ' DataStorageItem: Q_LA_ls_rbl(mi)
                    double Q_W_ls_rbl_zi_mi = 0;

                    // The monthly lighting heat that benefits heating is used only outside BENG1
                    // mode. In BENG1 mode it stays 0, so F_int_W_zi_mi is based on zero.
                    if (!ForBeng1)
                    {
                        Q_W_ls_rbl_zi_mi = Zone.Q_W_ls_rbl[mi];
                    }

                    // User defined ' Category: F_int;W;zi,mi ' CategoryButtonHint: ' DataStorage: NTA8800Data.NTA8800Building.RESULTS ' DataStorageItem: F_int_W_zi
                    double F_int_W_zi_mi = FormulasEnergyNeeds.F_int_W_zi_mi(Q_W_ls_rbl_zi_mi, Table17_1.t_mi(mi));

                    // User defined ' Category: Q_int;dir;zi,mi ' CategoryButtonHint: ' DataStorage: NTA8800Data.NTA8800Building.RESULTS ' DataStorageItem: Q_HC_int_dir_zi
                    Zone.Q_int_dir[mi] = FormulasEnergyNeeds.Q_HC_int_dir_zi_mi(F_int_oc_zi_mi, F_int_A_zi_mi, F_int_L_zi_mi, F_int_W_zi_mi, F_int_PC_zi_mi_rekenperiode, F_int_PC_zi_mi, Table17_1.t_mi(mi));
                }
            }
        }

        /// <summary>
        /// Builds sun gain via each unheated conservatory, adds it to Q_sol_ztu and rewrites Q_sol
        /// and Q_gn for every month on each conservatory pass.
        /// </summary>
        private void CalculateHeatGainConservatories(NTA8800Data.ResultsHeatingCooling ZoneHeatingCooling, bool Cooling)
        {
            // Each conservatory makes one full twelve-month pass. Q_sol_ztu builds up across
            // passes, while Q_sol and Q_gn are recomputed from the running total, so after the
            // last pass they include every conservatory.
            foreach (UnheatedAdjacentRoom UnheatedAdjacentZone in Zone.UnheatedAdjacentConservatories)
            {
                List<EnvelopePart> Surfaces = new List<EnvelopePart>();
                List<NTA8800Window> Windows = new List<NTA8800Window>();

                List<EnvelopePart> SurfacesZone = new List<EnvelopePart>();
                List<NTA8800Window> WindowsZone = new List<NTA8800Window>();

                // Filter all surfaces (within the unheated zone)
                Surfaces.AddRange(UnheatedAdjacentZone.Facades.Where(f => f.AdjacentTo == BegrenzingTypeEnum.Aangrenzend));
                // Surfaces, the list used for the irradiation sums below, holds facades marked
                // Aangrenzend plus every floor.
                Surfaces.AddRange(UnheatedAdjacentZone.Floors);
                // Include openings
                Windows.AddRange(UnheatedAdjacentZone.Windows.Where(w => w.AdjacentTo == BegrenzingTypeEnum.Aangrenzend));

                // Filter all surfaces (towards the parent zone)
                SurfacesZone.AddRange(UnheatedAdjacentZone.Facades.Where(f => f.AdjacentTo == BegrenzingTypeEnum.Buitenlucht));
                // SurfacesZone holds facades marked Buitenlucht plus every roof. Together with
                // WindowsZone it feeds the glass factors and H_D_l_zi_uz.
                SurfacesZone.AddRange(UnheatedAdjacentZone.Roofs);
                // Include openings
                WindowsZone.AddRange(UnheatedAdjacentZone.Windows.Where(w => w.AdjacentTo == BegrenzingTypeEnum.Buitenlucht));

                // Bepalen b_glass ' 835.5 Beng formules NTA8800 Uit de handberekening
                double D20_bGlass = 0d;
                // Total glazed area of the Buitenlucht windows. When it is zero, D20_bGlass stays
                // 0 and D20_Ffr keeps its 0.25 start value.
                double A_envelope_part_zi_with_g_sum = WindowsZone.Sum(t => t.A);
                if (A_envelope_part_zi_with_g_sum > 0)
                {
                    // Area-weighted g_gl. Example: 2 m² at 0.6 and 3 m² at 0.5 give (1.2 + 1.5) /
                    // 5 = 0.54.
                    D20_bGlass = WindowsZone.Sum(t => t.A * t.g_gl) / A_envelope_part_zi_with_g_sum;
                }

                // Bepalen F_fr_glas_with_fr ' 835.5 Beng formules NTA8800
                // Bepalen F_fr ' 835.5 Beng formules NTA8800 Uit de handberekening
                double D20_Ffr = 0.25d;
                double A_envelope_part_zi_with_g_x_Fr = WindowsZone.Sum(t => t.A * t.F_fr_wi);
                // Area-weighted F_fr_wi over the same windows. Example: 5 m² at 0.2 gives 1 / 5 =
                // 0.2.
                if (A_envelope_part_zi_with_g_x_Fr > 0 & A_envelope_part_zi_with_g_sum > 0)
                {
                    D20_Ffr = A_envelope_part_zi_with_g_x_Fr / A_envelope_part_zi_with_g_sum;
                }

                double A_envelope_part_zi = SurfacesZone.Sum(o => o.A);
                // This blend runs only when opaque area and windows with a positive frame term are
                // both present. Otherwise the window-only value or the 0.25 default remains.
                if (A_envelope_part_zi > 0 && A_envelope_part_zi_with_g_x_Fr > 0 && A_envelope_part_zi_with_g_sum > 0)
                {
                    // Opaque area counts with a factor of 1. Example: 10 m² opaque and 5 m² glass
                    // at F_fr 0.2 give (10 + 1) / (10 + 5) ≈ 0.733.
                    D20_Ffr = (A_envelope_part_zi + A_envelope_part_zi_with_g_x_Fr) / (A_envelope_part_zi + A_envelope_part_zi_with_g_sum);
                }

                // The weighted g_gl is passed through g_gl_wi with 0.9, the same call used for
                // windows that lack angle-specific g values.
                D20_bGlass = FormulasEnergyNeeds.g_gl_wi(0.9, D20_bGlass);

                // Categorie: F_sol;ue;Ztu,HC,mi ' CategoryButtonHint: zonnewarmtetoevoerfactor van de omgevende ruimte voor de verwarmings- of koelperiode, in Wmin/Wh ' DataStorage: NTA8800Data.HeatingCooling ' DataStorageItem: F_sol_ue_ztu_HC_mi(0)
                double F_sol_ue_ztu_HC_mi0 = FormulasEnergyNeeds.F_sol_ue_ztu_HC_mi(D20_bGlass, D20_Ffr);

                List<EnvelopePart> TempListEnvelopePart = new List<EnvelopePart>();
                TempListEnvelopePart.AddRange(SurfacesZone);
                // Windows are added to an EnvelopePart list, so NTA8800Window is an EnvelopePart
                // here. Its A, U and thermal bridges count in the heat loss like any opaque part.
                TempListEnvelopePart.AddRange(WindowsZone);

                // Warmteoverdrachtscoëfficiënt tussen zone en ruimte bij concentratie (l', Lz-u)
                double H_D_l_zi_uz = CalculateHeatLoss(TempListEnvelopePart, false);

                List<EnvelopePart> TempListEnvelopePart2 = new List<EnvelopePart>();
                TempListEnvelopePart2.AddRange(UnheatedAdjacentZone.Facades.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Aangrenzend));
                TempListEnvelopePart2.AddRange(Windows);
                // This coefficient uses Aangrenzend facades and windows only; floors are left out,
                // unlike in Surfaces.
                double H_D_l_zi_ue = CalculateHeatLoss(TempListEnvelopePart2, false);

                // Categorie: b_(U)_Lz,mi ' CategoryButtonHint: Berekeningswaarde van de temperatuurreductiefactor van de omgevende ruimte ' DataStorage: NTA8800Data.HeatingCooling ' DataStorageItem: f_temp_corr_uz_zi
                double f_temp_corr_uz_zi = FormulasHeatTransfer.b_U(H_D_l_zi_uz, H_D_l_zi_ue);

                for (int mi = 0; mi < 12; mi++)
                {
                    // ' SubCategorie: Temperatuurcorrectiefactor b_(u;zi;mi) ' SubCategorieID: 5086
                    double Table17_1_t_mi = Table17_1.t_mi(mi);
                    double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(mi);
                    double Theta_int_set_calc_zi = Zone.Ventilation.Heating.Theta_int_set_stc;

                    #region "NTA8800 11.3.4.2 Bepaling van de zonnewarmtewinst vanuit de aangrenzende onverwarmde ruimte naar de zone"
                    List<double> LijstInput_zonnewarmte_aangr_mi_b_ue = new List<double>();
                    List<double> LijstInput_zonnewarmte_aangr_mi_f_ue = new List<double>();
                    List<double> LijstInput_zonnewarmte_aangr_mi_A_e = new List<double>();
                    List<double> LijstInput_zonnewarmte_aangr_mi_Isol = new List<double>();
                    List<double> LijstInput_zonnewarmte_aangr_mi_Sollicht_uz_mi = new List<double>();

                    double sol = 0d;
                    for (int zi = 0; zi < Surfaces.Count; zi++)
                    {
                        LijstInput_zonnewarmte_aangr_mi_b_ue.Add(1);
                        LijstInput_zonnewarmte_aangr_mi_f_ue.Add(0.6);
                        LijstInput_zonnewarmte_aangr_mi_A_e.Add(Surfaces[zi].A);

                        // An inclination of 180 is looked up in Table17_2 as 0. Other inclinations
                        // are used as they are.
                        int Helling = Surfaces[zi].Inclination;
                        if (Helling == 180)
                        {
                            Helling = 0;
                        }

                        double Isol = Table17_2.Isol_mi(mi, Helling, Surfaces[zi].Orientation);
                        LijstInput_zonnewarmte_aangr_mi_Isol.Add(Isol);

                        // sol starts at 0 and the test is strictly greater, so a surface sets the
                        // orientation only if its irradiation is positive and beats every earlier
                        // one. On a tie the first surface wins.
                        if (Isol > sol)
                        {
                            sol = Isol;
                            // The value is overwritten every month and on every conservatory pass,
                            // so the orientation found last is the one that remains.
                            ZoneHeatingCooling.Q_sol_ztu_or = Surfaces[zi].Orientation;
                        }
                    }

                    // Equation 11.16
                    double Q_HC_sol_ztu_mi = FormulasEnergyNeeds.Q_HC_sol_ztu_mi(F_sol_ue_ztu_HC_mi0, LijstInput_zonnewarmte_aangr_mi_b_ue, LijstInput_zonnewarmte_aangr_mi_f_ue, LijstInput_zonnewarmte_aangr_mi_A_e, LijstInput_zonnewarmte_aangr_mi_Isol, Table17_1_t_mi);

                    LijstInput_zonnewarmte_aangr_mi_Sollicht_uz_mi.Add(Q_HC_sol_ztu_mi);
                    #endregion

                    // ' SubCategorie: Berekening overmatverwarming ' SubCategorieID: 5094
                    // Category: f_gn,max,H,u,b,x,ignor,zi,mi(0) ' CategoryButtonHint: verhouding tussen aanwezige gebruiksinterne warmteproductie en maximale hoeveelheid gebruiksinterne warmteproductie die niet ten goede komt van de verwarming, rekening gehoudend met de voorgeschreven maximaal toelaatbare overmatverwarming ' DataStorage: NTA8800Data.HeatingCooling ' DataStorageItem: f_gn_max_H_u_b_pred_ignor_zi_mi(0)
                    List<double> LijstInput_f_gn_max_H_u_b_x_zi_mi_b_ztu = new List<double>();
                    List<double> LijstInput_f_gn_max_H_u_b_x_zi_mi_f_ztu = new List<double>();
                    List<double> LijstInput_f_gn_max_H_u_b_x_zi_mi_f_gn_max = new List<double>();

                    int tempCounter = 0;
                    // The loop body runs exactly once, so each of the two lists ends with a single
                    // entry.
                    while (tempCounter < 1)
                    {
                        LijstInput_f_gn_max_H_u_b_x_zi_mi_b_ztu.Add(f_temp_corr_uz_zi);
                        LijstInput_f_gn_max_H_u_b_x_zi_mi_f_ztu.Add(1);
                        tempCounter += 1;
                    }

                    // The month's maximum gain factor depends on b_U, the conservatory's loss
                    // coefficient, the heating set point, the monthly outdoor mean, the month
                    // length and the solar gain just computed. The heating set point is used for
                    // the cooling pass too.
                    double f_gn_max_H_u_b_x_zi_mi = FormulasEnergyNeeds.f_gn_max_H_u_mi(f_temp_corr_uz_zi, H_D_l_zi_ue, Theta_int_set_calc_zi, Theta_e_avg_mi, Table17_1_t_mi, Q_HC_sol_ztu_mi);
                    LijstInput_f_gn_max_H_u_b_x_zi_mi_f_gn_max.Add(f_gn_max_H_u_b_x_zi_mi);

                    #region "Zonnewarmtewinst"
                    // The direct solar terms are read from the result object that matches the
                    // Cooling flag. When called from CalculateHeatGain, this is the same object as
                    // ZoneHeatingCooling.
                    double Q_sol_wi_mi = Cooling ? Zone.Cooling.Q_sol_wi[mi] : Zone.Heating.Q_sol_wi[mi];
                    double Q_sol_op_mi = Cooling ? Zone.Cooling.Q_sol_op[mi] : Zone.Heating.Q_sol_op[mi];

                    double Q_HC_sol_dir_zi_mi = FormulasEnergyNeeds.Q_HC_sol_dir_zi_mi(Q_sol_wi_mi, Q_sol_op_mi);

                    // Adds this conservatory's share to the monthly total that CalculateHeatGain
                    // cleared.
                    ZoneHeatingCooling.Q_sol_ztu[mi] += FormulasEnergyNeeds.Q_HC_sol_ztu_zi_mi(LijstInput_f_gn_max_H_u_b_x_zi_mi_b_ztu, LijstInput_f_gn_max_H_u_b_x_zi_mi_f_ztu, LijstInput_f_gn_max_H_u_b_x_zi_mi_f_gn_max, LijstInput_zonnewarmte_aangr_mi_Sollicht_uz_mi);

                    // Q_sol is replaced with the direct gain plus the total conservatory gain so
                    // far, rather than being added to.
                    ZoneHeatingCooling.Q_sol[mi] = FormulasEnergyNeeds.Q_HC_sol_zi_mi(Q_HC_sol_dir_zi_mi, ZoneHeatingCooling.Q_sol_ztu[mi]);
                    #endregion

                    // Gains are rebuilt from Q_int_dir, so CalculateInternalHeat must have run
                    // before this pass.
                    ZoneHeatingCooling.Q_gn[mi] = FormulasEnergyNeeds.Q_gn_zi_mi(Zone.Q_int_dir[mi], ZoneHeatingCooling.Q_sol[mi]);
                }

                // Only the heating pass adds this conservatory's H_U contribution, so the same
                // conservatory is not counted twice.
                if (Cooling == false)
                {
                    Zone.Transmission.H_U += Formules2012.H_U(H_D_l_zi_ue, f_temp_corr_uz_zi, null);
                }
            }
        }

        /// <summary>
        /// Collects each part's area and the U value after Afronden2, and flattens every part's
        /// linear thermal bridges into one length list and one Psi list. H_D is then formed from
        /// these lists. Both calls in this class pass false, so the result is H_D alone.
        /// </summary>
        private double CalculateHeatLoss(List<EnvelopePart> EnvelopeParts, bool IncludeVentilation)
        {
            List<double> LijstInput_V_An_zi_x_b_Ajkl_An = new List<double>();
            List<double> LijstInput_A_An_zi_x_b_A_kl_An_mi_1_A_kl_An_mi = new List<double>();
            List<double> LijstInput_l_kl_An_zi_mi_x_b_W_An_zi_kl_mi = new List<double>();
            List<double> LijstInput_pk_kl_An_zi_mi_x_b_W_An_zi_kl_mi = new List<double>();
            List<double> LijstInput_ek_kl_An_zi_mi_x_b_W_An_zi_kl_mi = new List<double>();

            foreach (var EnvelopePart in EnvelopeParts)
            {
                LijstInput_V_An_zi_x_b_Ajkl_An.Add(EnvelopePart.A);
                // The U list has one entry per part, in the same order as the area list.
                LijstInput_A_An_zi_x_b_A_kl_An_mi_1_A_kl_An_mi.Add(EnvelopePart.U.Afronden2());
                // Length and Psi are added in the same order for each part, so the two lists stay
                // paired index by index.
                LijstInput_l_kl_An_zi_mi_x_b_W_An_zi_kl_mi.AddRange(EnvelopePart.LineairThermalBridges.Select(b => b.Length));
                LijstInput_pk_kl_An_zi_mi_x_b_W_An_zi_kl_mi.AddRange(EnvelopePart.LineairThermalBridges.Select(b => b.Psi));
            }

            // Warmteverlies van de zone (kant ventilatielucht niet inbegrepen)
            double D_HL_Ue = FormulasHeatTransfer.H_D(LijstInput_V_An_zi_x_b_Ajkl_An, LijstInput_A_An_zi_x_b_A_kl_An_mi_1_A_kl_An_mi, LijstInput_l_kl_An_zi_mi_x_b_W_An_zi_kl_mi, LijstInput_pk_kl_An_zi_mi_x_b_W_An_zi_kl_mi, LijstInput_ek_kl_An_zi_mi_x_b_W_An_zi_kl_mi);

            // VentilatieCorrectie
            double H_V_ue = 0d;
            // When requested, the ventilation term from Formules2012 is based on H_D and added to
            // the returned coefficient.
            if (IncludeVentilation)
            {
                H_V_ue = Formules2012.H_V_ue(D_HL_Ue, null);
            }

            // Berekening H_D_l en H_V_ue
            return D_HL_Ue + H_V_ue;
        }

        /// <summary>
        /// Adds solar gain from every Buitenlucht window and opaque part (facade, roof, door,
        /// panel) into Q_sol_wi, Q_sol_op and the per-orientation Q_sol_or. Because it adds with
        /// +=, those arrays must start at zero, and calling the method twice doubles them.
        /// </summary>
        public void CalculateSolarHeatGain()
        {
            List<EnvelopePart> TempListEnvelopePart = new List<EnvelopePart>();
            TempListEnvelopePart.AddRange(Zone.Facades.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenlucht));
            TempListEnvelopePart.AddRange(Zone.Roofs.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenlucht));
            TempListEnvelopePart.AddRange(Zone.Doors.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenlucht));
            TempListEnvelopePart.AddRange(Zone.Panels.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenlucht));

            // Windows marked with any other AdjacentTo value add nothing here.
            foreach (NTA8800Window Window in Zone.Windows.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenlucht))
            {
                CalculateSolarGainTransparant(Window, Zone.IsDomesticFunction);
                for (int i = 0; i < 12; i++)
                {
                    // Each window's monthly gain is added to the zone total and also to its
                    // orientation's row in Q_sol_or.
                    Zone.Heating.Q_sol_wi[i] += Window.Q_H_sol[i]; // SubCategorie: Zonnewarmtewinst WONING: 3053; UTILITY: 3132;
                    Zone.Cooling.Q_sol_wi[i] += Window.Q_C_sol[i]; // SubCategorie: Zonnewarmtewinst WONING: 3127: UTILITY: 3070
                    Zone.Heating.Q_sol_or[Window.Orientation][i] += Window.Q_H_sol[i];
                    Zone.Cooling.Q_sol_or[Window.Orientation][i] += Window.Q_C_sol[i];
                }
            }
            // Opaque parts are handled after every window, and the sum is kept in separate arrays
            // from the window sum.
            foreach (EnvelopePart Opaque in TempListEnvelopePart)
            {
                CalculateSolarGainOpaque(Opaque);
                for (int i = 0; i < 12; i++)
                {
                    Zone.Heating.Q_sol_op[i] += Opaque.Q_H_sol[i]; // SubCategorie: Zonnewarmtewinst WONING: 3056; UTILITY: 3135;
                    Zone.Cooling.Q_sol_op[i] += Opaque.Q_C_sol[i]; // SubCategorie: Zonnewarmtewinst WONING: 3130; UTILITY: 3073;
                    Zone.Heating.Q_sol_or[Opaque.Orientation][i] += Opaque.Q_H_sol[i];
                    Zone.Cooling.Q_sol_or[Opaque.Orientation][i] += Opaque.Q_C_sol[i];
                }
            }
            // Q_sol is the plain sum of window and opaque gain. CalculateHeatGain later recomputes
            // it through Q_HC_sol_dir_zi_mi.
            for (int i = 0; i < 12; i++)
            {
                Zone.Heating.Q_sol[i] = Zone.Heating.Q_sol_wi[i] + Zone.Heating.Q_sol_op[i];
                Zone.Cooling.Q_sol[i] = Zone.Cooling.Q_sol_wi[i] + Zone.Cooling.Q_sol_op[i];
            }
        }

        /// <summary>
        ///' SubCategorie: Zonnewarmtewinst berekening
        ///' SubCategorieID: 3051
        /// </summary>
        public static void CalculateSolarGainOpaque(EnvelopePart Opaque)
        {
            // A part is skipped only when it is both oriented Horizontaal_b and inclined 15 or
            // more. Its Q_H_sol and Q_C_sol then keep whatever they held before. The single |
            // evaluates both sides.
            if ((Opaque.Inclination < 15 | Opaque.Orientation != CompassDirection.Horizontaal_b))
            {
                double f_sh_with_preset_mi = 1d; // Hoewel hier een matrix gebruikt wordt, is de waarde altijd 1. Dus matrix is al overbodig.
                // The sky view factor is worked out once per part, from its inclination and
                // whether it borders outside air.
                double F_sky = Determine_F_sky(Opaque.Inclination, Opaque.AdjacentTo);
                for (int i = 0; i < 12; i++)
                {
                    double t_mi = Table17_1.t_mi(i);

                    // =VERT.ZOEKEN(VERSCHIJNSEL;tabel_17_2;VERWIJZING;ONWAAR) ' 835.5 Beng formules NTA8800
                    double Isol_i = Table17_2.Isol_mi(i, Opaque.Inclination, Opaque.Orientation);

                    // The U value after Afronden2 is used both for the sky loss and for the solar
                    // gain.
                    double U = Opaque.U.Afronden2();
                    double Q_sky = FormulasEnergyNeeds.Q_sky_mi(F_sky, Opaque.Rse, U, Opaque.A, 4.14d, 11d, t_mi);

                    // Zonwarmtewinst is dezelfde voor de verwarmings als koelfactoren.
                    Opaque.Q_H_sol[i] = FormulasEnergyNeeds.Q_HC_sol_op_mi(Constants.alfa_sol_calc, Opaque.Rse, U, Opaque.A, f_sh_with_preset_mi, Isol_i, t_mi, Q_sky);
                    // Heating and cooling get the same opaque gain, since no shading factor
                    // separates them.
                    Opaque.Q_C_sol[i] = FormulasEnergyNeeds.Q_HC_sol_op_mi(Constants.alfa_sol_calc, Opaque.Rse, U, Opaque.A, f_sh_with_preset_mi, Isol_i, t_mi, Q_sky);
                }
            }
        }

        /// <summary>
        ///' SubCategorie: Zonnewarmtewinst berekening
        ///' SubCategorieID: 3050
        /// </summary>
        public static void CalculateSolarGainTransparant(NTA8800Window Window, bool IsDomestic)
        {
            // Uses the same skip rule as the opaque parts: only Horizontaal_b at an inclination of
            // 15 or more is left out, and its stored gains are not changed.
            if ((Window.Inclination < 15 | Window.Orientation != CompassDirection.Horizontaal_b))
            {
                // Closest to spreadsheet
                double g_gl_wi_calc = FormulasEnergyNeeds.g_gl_wi_dif(Window.g_gl_alt, Window.g_gl_dif);
                // Unless both angle-specific g values are positive, g falls back to g_gl_wi with
                // 0.9 applied to the plain g_gl.
                if (!(Window.g_gl_alt > 0 & Window.g_gl_dif > 0))
                {
                    g_gl_wi_calc = FormulasEnergyNeeds.g_gl_wi(0.9d, Window.g_gl);
                }

                double g_gl_sh_wi = 0d;
                // Without sun blinds g_gl_sh_wi stays 0, and g_gl_wi_mi equals g_gl_wi_calc in
                // every month.
                if (Window.SunBlinds != SunBlindsType.ZonderZonwering)
                {
                    double F_c;
                    // Open roller shutters and screen cloths take F_c from Table7_6 by
                    // orientation. Every other blind type takes it from Table7_5 by blind type and
                    // colour.
                    if (Window.SunBlinds is SunBlindsType.ZonweringOpenwerkendeRolluiken | Window.SunBlinds is SunBlindsType.ZonweringScreenDoekenDitKwartaal)
                    {
                        F_c = Table7_6.F_c(Window.SunBlinds, Window.Orientation);
                    }
                    else
                    {
                        F_c = Table7_5.F_c(Window.SunBlinds, Window.SunBlindsColor);
                    }

                    // Category: g_gl;sh;wi ' CategoryButtonHint: ' DataStorage: NTA8800Data.NTA8800Window ' DataStorageItem: g_gl_sh_wi
                    g_gl_sh_wi = FormulasEnergyNeeds.g_gl_sh_wi(F_c, g_gl_wi_calc); // 835.5 Beng formules NTA8800
                }

                double A = Window.A;
                double F_sky = Determine_F_sky(Window.Inclination, Window.AdjacentTo);
                for (int mi = 0; mi < 12; mi++)
                {
                    double g_gl_wi_mi = g_gl_wi_calc;
                    if (Window.SunBlinds != SunBlindsType.ZonderZonwering)
                    {
                        double f_sh_with;
                        // Domestic zones and automatic control take f_sh_with from Table7_7,
                        // manual inside control from Table7_9, and any other control from
                        // Table7_8. All of these are looked up by month, inclination and
                        // orientation.
                        if (IsDomestic | Window.SunBlindsControl is SunBlindsControlType.Automatisch)
                        {
                            f_sh_with = Table7_7.f_sh_with(mi, Window.Inclination, Window.Orientation);
                        }
                        else if (Window.SunBlindsControl is SunBlindsControlType.HandmatigBinnenZonering)
                        {
                            f_sh_with = Table7_9.f_sh_with(mi, Window.Inclination, Window.Orientation);
                        }
                        else
                        {
                            f_sh_with = Table7_8.f_sh_with(mi, Window.Inclination, Window.Orientation);
                        }

                        // The monthly g blends the unshaded and shaded values using the share
                        // f_sh_with.
                        g_gl_wi_mi = FormulasEnergyNeeds.g_gl_wi_mi(f_sh_with, g_gl_wi_calc, g_gl_sh_wi);
                    }

                    // 835.5 Beng formules NTA8800
                    double t_mi = Table17_1.t_mi(mi);

                    // Category: f_sh;ob;H;mi ' CategoryButtonHint: utvul- en kozijnreductiefactor ter plaatse van de zon in de verwarmingsperiode ' DataStorage: NTA8800Data.NTA8800Window, NTA8800Data.Windows ' DataStorageItem: f_H_sh_obst(mi)
                    double f_sh_ob_mi_Heating = DetermineShadingFactor(Window, mi, false);

                    // Category: Voorbeeld1 ' CategoryButtonHint: f_sh_ob_mi(1,Koelen) ' DataStorage: NTA8800Data.NTA8800Window, NTA8800Data.Windows ' DataStorageItem: f_sh_ob_mi(1,Koelen)
                    double f_sh_ob_mi_Cooling = DetermineShadingFactor(Window, mi, true);

                    // Category: Irrad;sol;Oi,mi ' CategoryButtonHint: instraling door zonnestraling op verticale oppervlak in orientatie O gedurende de verwarmingsperiode, in W/m2 ' DataStorage: NTA8800Data.ZoneFacade, NTA8800Data.Zone ' DataStorageItem: Isol_i(mi)
                    double Isol_i = Table17_2.Isol_mi(mi, Window.Inclination, Window.Orientation);

                    // Category: Q;sky ' CategoryButtonHint: gemiddelde warmteproductie van het constructieoppervlak ten gevolge van straling naar de hemel, in W ' DataStorage: NTA8800Data.NTA8800Window, NTA8800Data.Openings, NTA8800Data.Openings ' DataStorageItem: Q_sky_window_mi
                    double Q_sky_window_mi = FormulasEnergyNeeds.Q_sky_mi(F_sky, Window.Rse, Window.U, Window.A, 4.14d, 11d, t_mi);

                    // Zonwarmtewinst is dezelfde voor de verwarmings als koelfactoren.
                    Window.Q_H_sol[mi] = FormulasEnergyNeeds.Q_HC_sol_wi_mi(g_gl_wi_mi, A, Window.F_fr_wi, f_sh_ob_mi_Heating, Isol_i, t_mi, Q_sky_window_mi);

                    // Category: Q;sol;wi;C,mi ' CategoryButtonHint: warmteoverdracht als gevolg van zonnestraling door een opaak oppervlak tijdens de koelperiode, in Wh/Wmin ' DataStorage: NTA8800Data.NTA8800Window, NTA8800Data.Openings ' DataStorageItem: Q_C_sol_wi_mi
                    Window.Q_C_sol[mi] = FormulasEnergyNeeds.Q_HC_sol_wi_mi(g_gl_wi_mi, A, Window.F_fr_wi, f_sh_ob_mi_Cooling, Isol_i, t_mi, Q_sky_window_mi);

                    // Only the heating shading factor is stored on the window.
                    Window.f_H_sh_obst[mi] = f_sh_ob_mi_Heating;
                }
            }
        }

        /// <summary>
        /// Picks the obstruction type for heating or cooling and looks the factor up in Table17_3,
        /// passing the mode as "C" or "H". The last argument depends on the type: 0 for Open and
        /// User, h_b for KZ1, h_o for KZ2, and b_b for any other type.
        /// </summary>
        private static double DetermineShadingFactor(NTA8800Window Window, int mi, bool Cooling)
        {
            double f_sh_ob_mi;
            string ModusHeatCool = Cooling ? "C" : "H"; // Heating or Cooling

            // A window can have different obstruction types for heating and cooling, so the two
            // factors can differ.
            TypeOfObstruction HeightWidthType = Cooling ? Window.ObstructionTypeCooling : Window.ObstructionTypeHeating;

            // Category: k_divider;ob ' CategoryButtonHint: verhouding van de noordpuntbreedte en de breedte van het raam of dakvenster ' DataStorage: NTA8800Data.NTA8800Window ' DataStorageItem: b_b
            if (HeightWidthType is TypeOfObstruction.Open)
            {
                // An open obstruction needs no dimension, so 0 is passed.
                f_sh_ob_mi = Table17_3.F_sh_ob_mi(mi, ModusHeatCool, TypeOfObstruction.Open, Window.Orientation, Window.Inclination, 0);
            }
            // Category: F_sh;b;ob ' CategoryButtonHint: utvulreductiefactor (alleen relevant voor de verwarmingsperiode) ' DataStorage: NTA8800Data.NTA8800Window ' DataStorageItem: h_b
            else if (HeightWidthType is TypeOfObstruction.KZ1)
            {
                f_sh_ob_mi = Table17_3.F_sh_ob_mi(mi, ModusHeatCool, TypeOfObstruction.KZ1, Window.Orientation, Window.Inclination, Window.h_b);
            }
            // Category: k_divider;b ' CategoryButtonHint: verhouding van de ondoorzichtige borstning en de breedte van het raam of dakvenster ' DataStorage: NTA8800Data.NTA8800Window ' DataStorageItem: h_o
            else if (HeightWidthType is TypeOfObstruction.KZ2)
            {
                f_sh_ob_mi = Table17_3.F_sh_ob_mi(mi, ModusHeatCool, TypeOfObstruction.KZ2, Window.Orientation, Window.Inclination, Window.h_o);
            }
            // Category: F_sh;k;ob ' CategoryButtonHint: kozijnreductiefactor ' DataStorage: NTA8800Data.NTA8800Window ' DataStorageItem: b_k
            else if (HeightWidthType is TypeOfObstruction.User)
            {
                f_sh_ob_mi = Table17_3.F_sh_ob_mi(mi, ModusHeatCool, TypeOfObstruction.User, Window.Orientation, Window.Inclination, 0);
            }
            // Category: F_sh;Toen ' CategoryButtonHint: tabel reductiefactoren voor schaduweffecten door nabije gebouwen, uitsteeksels of dergelijke op of nabij de buitenzijde van de zone ' DataStorage: NTA8800Data.NTA8800Window ' DataStorageItem: F_sh_obst
            else
            {
                // Any type not handled above passes its own type through with b_b.
                f_sh_ob_mi = Table17_3.F_sh_ob_mi(mi, ModusHeatCool, HeightWidthType, Window.Orientation, Window.Inclination, Window.b_b);
            }

            return f_sh_ob_mi;
        }


        /// <summary>
        ///' SubCategorie: F;sky
        ///' SubCategorieID: 3052
        /// </summary>
        private static double Determine_F_sky(int Inclination, BegrenzingTypeEnum AdjacentTo)
        {
            // Category: F_sky ' CategoryButtonHint: view factor tussen het oppervlak en de hemel ' DataStorage: NTA8800Data.NTA8800Window, NTA8800Data.Openings, NTA8800Data.Openings ' DataStorageItem: F_sky_window
            double F_sky = 0;

            // ' 835.5 Beng formules NTA8800
            if (AdjacentTo == BegrenzingTypeEnum.Buitenlucht) // Bij grenst aan type buitenlucht wordt F_sky bepaald
            {
                // Only outside-air parts get a sky factor. Example: inclination 0 gives 1, 45
                // gives 0.75, 90 gives 0.5; above 90, or for any other AdjacentTo value, it stays
                // 0.
                if (Inclination <= 5)
                {
                    // Category: ## ' CategoryButtonHint: Bij hoek minder dan 5 wordt F_sky = 1 ' DataStorage: NTA8800Data.NTA8800Window, NTA8800Data.Openings ' DataStorageItem: F_sky_window
                    F_sky = 1;
                }
                else if (Inclination <= 75)
                {
                    // Category: ## ' CategoryButtonHint: Bij hoek minder dan 75 wordt F_sky = 0.75 ' DataStorage: NTA8800Data.NTA8800Window, NTA8800Data.Openings ' DataStorageItem: F_sky_window
                    F_sky = 0.75;
                }
                else if (Inclination <= 90)
                {
                    // Category: ## ' CategoryButtonHint: Bij hoek minder dan 90 wordt F_sky = 0.5 ' DataStorage: NTA8800Data.NTA8800Window, NTA8800Data.Openings ' DataStorageItem: F_sky_window
                    F_sky = 0.5;
                }
            }

            return F_sky;
        }

        /// <summary>
        /// Sets Theta_int_set for every month, first for heating and then for cooling, each from
        /// its own ventilation set point.
        /// </summary>
        public void CalculateSetpointTemperatures(bool UseMWA)
        {
            CalculateSetpointTemperatures(Zone.Heating, Zone.Ventilation.Heating, false, UseMWA);
            CalculateSetpointTemperatures(Zone.Cooling, Zone.Ventilation.Cooling, true, UseMWA);
        }
        private void CalculateSetpointTemperatures(NTA8800Data.ResultsHeatingCooling ZoneHeatingCooling, NTA8800Data.ResultsVentilationAirFlows ZoneVentilation, bool Cooling, bool UseMWA)
        {
            for (int i = 0; i < 12; i++)
            {
                double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(i);

                // Every month starts from the standard set point, and cooling always keeps it.
                ZoneHeatingCooling.Theta_int_set[i] = ZoneVentilation.Theta_int_set_stc;

                // Heating is adjusted only for domestic zones or when UseMWA is set. The single |
                // and & evaluate every operand.
                if ((Zone.IsDomesticFunction | UseMWA) & Cooling == false)
                {
                    // Category: H;e;spec;zi,mi ' CategoryButtonHint: Warmteoverdrachtscoëfficiënt voor transmissie met de buitenlucht per m2 vloeroppervlak bij normbuitentemperatuur in de verwarmingsperiode ' DataStorage: NTA8800Data.HeatingCooling ' DataStorageItem: H_H_e_spec
                    double H_H_e_spec_zi = FormulasEnergyNeeds.H_H_e_spec_zi_mi(Zone.Transmission.H_tr, ZoneHeatingCooling.H_gr_an_adj, ZoneHeatingCooling.H_ve[i], Zone.A_g);

                    double f_mod_T = Constants.f_mod_t_calc;
                    double f_mod_sp = Constants.f_mod_sp_calc;
                    // Zones that are part of a residential building use the residential modulation
                    // constant instead of the default one.
                    if (Zone.PartOfResidentialBuilding)
                    {
                        f_mod_sp = Constants.f_mod_sp_residential_calc;
                    }
                    double H_H_int_spec = Constants.H_H_int_spec_calc;
                    double DTheta_int_set_H_zi_mi = FormulasEnergyNeeds.DTheta_int_set_H_zi_mi(f_mod_T, f_mod_sp, H_H_e_spec_zi, ZoneVentilation.Theta_int_set_stc, Theta_e_avg_mi, H_H_int_spec);

                    // The adjusted set point is the standard set point changed by the month's
                    // DTheta.
                    ZoneHeatingCooling.Theta_int_set[i] = FormulasEnergyNeeds.Theta_int_set_H_zi_mi(ZoneVentilation.Theta_int_set_stc, DTheta_int_set_H_zi_mi);
                }
            }
        }

        /// <summary>
        /// Fills H_ve for every month on the heating and cooling results. CalculateHeatLoss and the
        /// gamma/eta passes then read it.
        /// </summary>
        public void CalculateHeatTransferVentilation()
        {
            CalculateHeatTransferVentilation(Zone.Heating, Zone.Ventilation.Heating);
            CalculateHeatTransferVentilation(Zone.Cooling, Zone.Ventilation.Cooling);
        }
        private void CalculateHeatTransferVentilation(NTA8800Data.ResultsHeatingCooling ZoneHeatingCooling, NTA8800Data.ResultsVentilationAirFlows ZoneVentilation)
        {
            for (int i = 0; i < 12; i++)
            {
                List<double> LijstInput_q_v = new List<double>();
                List<double> LijstInput_b_ve = new List<double>();
                List<double> LijstInput_e_mi = new List<double>();
                // The six flow types are read from q_V_eff for every month, so each must have an
                // entry there.
                List<AirFlowType> LijstVentilationFlows = new List<AirFlowType>() { AirFlowType.nat_mwa,
                                                                                    AirFlowType.nat_totaal,
                                                                                    AirFlowType.nat_mvhr,
                                                                                    AirFlowType.qvent,
                                                                                    AirFlowType.mech_mwa,
                                                                                    AirFlowType.mech_mvhr };

                foreach (var flowType in LijstVentilationFlows)
                {
                    LijstInput_q_v.Add(ZoneVentilation.q_V_eff[flowType].q_V[i]);
                    LijstInput_b_ve.Add(ZoneVentilation.q_V_eff[flowType].b_ve[i]);
                    // Every flow gets a weight of 1.
                    LijstInput_e_mi.Add(1);
                }
                // The month's ventilation coefficient combines all six flows with their b_ve
                // factors.
                ZoneHeatingCooling.H_ve[i] = FormulasEnergyNeeds.H_HC_ve_zi_mi(LijstInput_q_v, LijstInput_b_ve, LijstInput_e_mi);
            }
        }
    }
}
