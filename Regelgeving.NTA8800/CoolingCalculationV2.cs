/*
 * Computes the monthly cooling figures of one climate zone: emission losses, distribution losses
 * and their recoverable part, how generator demand is split over the generators with the energy
 * they use, and auxiliary electricity. The public Calculate methods return nothing; they read
 * arrays on each zone's Cooling results and on the shared CoolingInput, and write their results
 * back into those same objects. Data passes between methods only through Building and ClimateZone,
 * so the order of calls matters. CalculateRecoverableLosses uses Delta_Theta_int_inc set by
 * CalculateEnergyLossEmission. CalculateEnergyUseCooling reads Q_em_ls, Q_dis_ls and
 * Q_dis_aux_rvd, and CalculateAuxilaryEnergyUse reads Theta_stook_koel and generator Q_gen_out.
 * Every monthly array is indexed 0 to 11.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using DhOplosser;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Holds no state besides Building and ClimateZone, so two instances built on the same objects
    /// read and overwrite the same result arrays.
    /// </summary>
    public class CoolingCalculationV2
    {
        /// <summary>
        /// Starts with a new building and climate zone; inputs must be filled into them before a
        /// calculation runs, because the calculation methods read CoolingInput and CalculationZones
        /// from ClimateZone.
        /// </summary>
        public CoolingCalculationV2()
        {
            this.Building = new NTA8800Building();
            this.ClimateZone = new ClimateZone();
        }
        /// <summary>
        /// Uses the given building with a new, empty climate zone, so the cooling input and zones
        /// still have to be set on ClimateZone afterwards.
        /// </summary>
        public CoolingCalculationV2(NTA8800Building _Building)
        {
            this.Building = _Building;
            this.ClimateZone = new ClimateZone();
        }
        /// <summary>
        /// Uses both objects as given; the calculations write their results straight into them, not
        /// into copies.
        /// </summary>
        public CoolingCalculationV2(NTA8800Building _Building, ClimateZone _Zone)
        {
            this.Building = _Building;
            this.ClimateZone = _Zone;
        }

        /// <summary>
        /// Building supplies the hot water heat pump results, the ExistingBuilding flag, and the
        /// floors and area used as the last fallback for L_max.
        /// </summary>
        public NTA8800Building Building { get; set; }
        /// <summary>
        /// ClimateZone supplies the cooling, heating and hot water inputs, plus the calculation
        /// zones whose Cooling arrays the methods read and write.
        /// </summary>
        public ClimateZone ClimateZone { get; set; }

        /// <summary>
        /// Sets each zone's temperature increment Delta_Theta_int_inc and, per month, the emission
        /// loss Q_em_ls, the emission input Q_em_in and the distribution input Q_dis_in; when
        /// CoolingSystemPresent is false nothing is written.
        /// </summary>
        public void CalculateEnergyLossEmission()
        {
            if (!this.ClimateZone.CoolingInput.CoolingSystemPresent)
            {
                //Take no action when there is no cooling system
                return;
            }

            // 10.2.2.2;5 pren12831;6 Tabel 10.2
            double Delta_Theta_str;
            double Delta_Theta_ctr;
            double Delta_Theta_emb;
            double Delta_Theta_a;
            double Delta_Theta_im_emt;
            double Delta_Theta_hydr;
            double Delta_Theta_roomaut;
            // Exactly eight stored DeltaThetas switch from table lookups to the stored values; any
            // other count, including zero, uses Tables 10.2 to 10.5. On the stored path Theta_EMT
            // feeds the str increment, and Theta_RH and Theta_RG are added together into the
            // single im_emt increment.
            if (this.ClimateZone.CoolingInput.Emission.DeltaThetas.Count == 8)
            {
                //Temperatuuroverschrijding (u;emt;zi;mi)
                Delta_Theta_str = this.ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Theta_EMT];
                Delta_Theta_ctr = this.ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Theta_CTR];
                Delta_Theta_emb = this.ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Theta_EMB];
                Delta_Theta_a = this.ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Theta_AH];
                Delta_Theta_im_emt = this.ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Theta_RH] + this.ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Theta_RG];
                Delta_Theta_hydr = this.ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Theta_HYD];
                Delta_Theta_roomaut = this.ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Theta_RA];
            }
            else
            {
                //Temperatuuroverschrijding (u;str)
                Delta_Theta_str = Table10_2.Delta_Theta_str(this.ClimateZone.CoolingInput.Emission.EmissionType);
                //Temperatuuroverschrijding (u;ctr)
                Delta_Theta_ctr = Table10_2.Delta_Theta_ctr(this.ClimateZone.CoolingInput.ValidCertificateControl, this.ClimateZone.CoolingInput.TemperatureControl);
                //Temperatuuroverschrijding (u;emb)
                Delta_Theta_emb = Table10_2.Delta_Theta_emb(this.ClimateZone.CoolingInput.Emission.EmissionType);
                //Temperatuuroverschrijding (u;a)
                Delta_Theta_a = 0;
                //Temperatuuroverschrijding (u;im;emt)
                Delta_Theta_im_emt = Table10_3.Delta_Theta_im_emt();
                //Temperatuuroverschrijding (u;hydr)
                Delta_Theta_hydr = Table10_4.Delta_Theta_hydr(this.ClimateZone.CoolingInput.HydraulicTuning);
                //Temperatuuroverschrijding (u;roomaut)
                Delta_Theta_roomaut = Table10_5.Delta_Theta_roomaut(this.ClimateZone.CoolingInput.TemperatureControl);
            }

            // The seven increments are computed once, before this loop, so every zone gets the
            // same Delta_Theta_int_inc; only the set-points, the domestic flag and the monthly
            // demand differ per zone.
            foreach (CalculationZone zone in this.ClimateZone.CalculationZones)
            {
                // 10.2.2.2;4 ISO 52016-1
                //Temperatuurcorrectie (zi;inc)
                zone.Cooling.Delta_Theta_int_inc = FormulasCooling.Delta_Theta_int_inc_zi(Delta_Theta_str,
                                                                                            Delta_Theta_ctr,
                                                                                            Delta_Theta_emb,
                                                                                            Delta_Theta_a,
                                                                                            Delta_Theta_im_emt,
                                                                                            Delta_Theta_hydr,
                                                                                            Delta_Theta_roomaut);
                //10.2.4.3;3 Inschatting verlies (u;ls) NOTE For the boundary temperature, Θsup,e;avg;mi should be calculated using 17.3 for a domestic function and combined with 17.4 or 17.5
                double Delta_theta_e_comb = zone.IsDomesticFunction ? 8 : 12;
                //Emissieverliezen (C;em;ls;zi;mi)
                for (int m = 0; m < 12; m++)
                {
                    // The monthly mean outdoor temperature from Table 17.1 is combined with 8 for
                    // domestic zones and 12 for the others to give the boundary temperature.
                    // Q_dis_in adds whatever Q_dis_ls holds when this runs; that array is written
                    // by CalculateRecoverableLosses.
                    double Q_nd = zone.Cooling.Q_nd[m];
                    //Binnentemperatuur inclusief correctie (C;int;inc;zi)
                    double Theta_C_int_inc_zi = FormulasCooling.Theta_C_int_inc_zi(zone.Cooling.Theta_int_set[m], zone.Cooling.Delta_Theta_int_inc);
                    //Grenstemperatuur (e;comb;zi;mi)
                    double Theta_e_comb_zi_mi = FormulasCooling.Theta_e_comb_zi_mi(Table17_1.Theta_e_avg_mi(m), Delta_theta_e_comb);
                    //Emissieverliezen (C;em;ls;zi;mi)
                    zone.Cooling.Q_em_ls[m] = FormulasCooling.Q_C_em_ls_zi_mi(Q_nd,
                                                                              zone.Cooling.Delta_Theta_int_inc,
                                                                              Theta_C_int_inc_zi,
                                                                              Theta_e_comb_zi_mi);
                    //Water en energiegegevens - Emissieverliezen en aanbod (C;em;in;zi;mi)
                    zone.Cooling.Q_em_in[m] = Q_nd + zone.Cooling.Q_em_ls[m];

                    //Water en energiegegevens - Distributieverliezen en aanbod (C;dis;in;zi;mi)
                    zone.Cooling.Q_dis_in[m] = zone.Cooling.Q_em_in[m] + zone.Cooling.Q_dis_ls[m];
                }
            }
        }


        /// <summary>
        /// Splits each zone's monthly generator demand over the generators. It accumulates per
        /// generator the delivered cooling Q_gen_out and the energy input E_gen_in, and per zone
        /// the energy per carrier in E_ci. Nothing runs when CoolingSystemPresent is false.
        /// </summary>
        public void CalculateEnergyUseCooling()
        {
            if (!this.ClimateZone.CoolingInput.CoolingSystemPresent)
            {
                //Take no action when there is no cooling system
                return;
            }

            // 10.2.8.2 | 10.2.8.3
            //Rekenvolgorde generatoren op basis van prioriteit en rendement
            List<CoolingGenerator> GenByEfficiency = this.ClimateZone.CoolingInput.Generators.OrderByDescending(x => x.Eta_gen).ToList();
            List<CoolingGeneratorTypeEnum> PriorityOrder = new List<CoolingGeneratorTypeEnum>() { CoolingGeneratorTypeEnum.FreeCooling,
                                                                                                  CoolingGeneratorTypeEnum.Adsorption,
                                                                                                  CoolingGeneratorTypeEnum.CHP,
                                                                                                  CoolingGeneratorTypeEnum.Absorption,
                                                                                                  CoolingGeneratorTypeEnum.ChillerElectric,
                                                                                                  CoolingGeneratorTypeEnum.DirectCooler};
            // OrderByDescending is stable, so generators with equal Eta_gen keep their input order
            // within a type. Only types in PriorityOrder are copied, and a generator of any other
            // type gets no fraction, output or energy here. Generators with Eta_gen at or below
            // zero sort last within their type, even though their efficiency is filled in below.
            List<CoolingGenerator> GenByPriority = new List<CoolingGenerator>();
            foreach (var PriorityType in PriorityOrder)
            {
                GenByPriority.AddRange(GenByEfficiency.Where(x => x.GeneratorType == PriorityType));
            }
            //Totaal nominaal vermogen (C;gen;supply;rated)
            double RatedLoadTotal = GenByPriority.Sum(x => x.NominalLoad);

            // Holds per month the f_para of the generator visited just before; it starts at zero,
            // so the first generator always takes its own f_para.
            double[] Preferent_part = new double[12];
            //Berekening geprefereerde verwarmingssysteem per juiste maand.
            foreach (var gen in GenByPriority)
            {
                // A missing efficiency is looked up and flagged as table-based. That flag later
                // picks factor 1 instead of 0.9 in the energy formula, and feeds the pump and
                // control checks of the auxiliary methods. The domestic argument is true only when
                // every zone is domestic, and also when there are no zones.
                if (gen.Eta_gen <= 0)
                {
                    gen.Eta_gen = DetermineGeneratorEfficiency(this.ClimateZone.CoolingInput, gen, this.ClimateZone.CalculationZones.All(c => c.IsDomesticFunction));
                    gen.Eta_gen_FromTable = true;
                }
                //Aandeel opwekker in de werkelijk geleverde warmte (bij ladingaandeel;zi;mi)
                gen.Beta_gen = 1;
                // Beta_gen is the generator's share of the summed nominal load; for example, 20 kW
                // and 30 kW give 0.4 and 0.6. With a total of zero or less, every generator keeps
                // 1.
                if(RatedLoadTotal > 0)
                {
                    gen.Beta_gen = gen.NominalLoad / RatedLoadTotal;
                }
                
                for (int m = 0; m < 12; m++)
                {
                    // A user F_gen in the range (0, 1] overrides the Table 10.16 fraction, which
                    // depends on Beta_gen and the month.
                    double f_para;
                    //Geprefereerde benutting op maand basis van opwekker;1 (f;gen;pref;zi;i;mi)
                    if(gen.F_gen > 0 && gen.F_gen <= 1)
                    {
                        f_para = gen.F_gen;
                    }
                    else
                    {
                        f_para = Table10_16.f_C_gen_i_mi(gen.Beta_gen, m);
                    }
                    
                    // When the generator visited before has a positive fraction for the month,
                    // this one gets the remainder, 1 minus that fraction, if its own f_para is
                    // larger than the remainder or is zero or less. Example: a first generator
                    // with 0.7 gets 0.7; a second with 0.5 sees 1 - 0.7 = 0.3 < 0.5 and gets 0.3.
                    if(Preferent_part[m] > 0 && (1-Preferent_part[m] < f_para || f_para <= 0))
                    {
                        gen.F_gen_pref[m] = 1- Preferent_part[m];
                    }
                    else
                    {
                        gen.F_gen_pref[m] = f_para;
                    }
                    // Stores this generator's own f_para, not a running total, as the reference
                    // value for the next generator in the same month.
                    Preferent_part[m] = f_para;
                    // Clears the monthly totals because the zone loop below adds to them with +=;
                    // without this reset, a repeated call would add onto the previous results.
                    gen.Q_gen_out[m] = 0;
                    gen.E_gen_in[m] = 0;
                }
            }

            //10.2.2.4;8 Watergegevens en energiegegevens - Benodigde warmte van de opwekker
            foreach (CalculationZone zone in this.ClimateZone.CalculationZones)
            {
                // For each zone and month, the demand, emission and distribution losses, air
                // handling demand, auxiliary rejected heat, humidification and heat pump term are
                // combined into one demand Q_C_gen_in, and each generator takes its F_gen_pref
                // share of it.
                for (int m = 0; m < 12; m++)
                {
                    //Totaal warmtebehoefte (C;nd)
                    double Q_C_nd_zi_mi = zone.Cooling.Q_nd[m];
                    //Emissieverliezen (C;em;ls;zi;mi)
                    double Q_C_em_ls_zi_mi = zone.Cooling.Q_em_ls[m];
                    //Distributieverliezen (C;dis;ls;zi;mi)
                    double Q_C_dis_ls_zi_mi = zone.Cooling.Q_dis_ls[m];
                    //Benodigde warmte bij ventilatielucht (C;ve;mod;zi;mi)
                    double Q_C_AHU_in_req_zi_mi = zone.Ventilation.Cooling.Q_AHU_in_req[m];
                    //Energieverlies aan de dissipatiezijde (C;dis;aux;rvd;zi;mi)
                    double Q_C_dis_aux_rvd_zi_mi = zone.Cooling.Q_dis_aux_rvd[m];
                    //Benodigde warmte bij luchtbevochtiging (C;dhum;zi;mi)
                    double Q_C_dhum_zi_mi = zone.Humidification.Q_C_dhum_zi_mi[m];
                    //Warmteproductie vanuit warmtepompen (C;HP;zi;mi)
                    double Q_C_HP_si_mi = FormulasCooling.Q_C_HP_si_mi(this.Building.HotWater.Q_W_HP[m], this.Building.HotWater.Q_W_HP_ls[m]);
                    // The heat pump term comes from the building's hot water results scaled with
                    // f_gebouw, so every zone in a month uses the same value.
                    double Q_C_HP_zi_mi = FormulasCooling.Q_C_HP_zi_mi(Q_C_HP_si_mi, this.ClimateZone.CoolingInput.f_gebouw);

                    //Totale koudevraag bij een temperatuuroverschrijding (C;gen;in;zi;mi)
                    double Q_C_gen_in_zi_mi = FormulasCooling.Q_C_gen_in_zi_mi(Q_C_nd_zi_mi,
                                                                               Q_C_em_ls_zi_mi,
                                                                               Q_C_AHU_in_req_zi_mi,
                                                                               Q_C_dis_ls_zi_mi,
                                                                               Q_C_dis_aux_rvd_zi_mi,
                                                                               Q_C_dhum_zi_mi,
                                                                               Q_C_HP_zi_mi);


                    //Benodigde warmte vanuit de opwekker verdeeld over de generatoren
                    foreach (CoolingGenerator grc in GenByPriority)
                    {
                        //Energiedrager
                        EnergyCarrierEnum EnergyCarrier = grc.EnergyCarrier;
                        // A carrier's twelve-month array is created the first time a generator
                        // with that carrier is met in the zone. Existing entries are never cleared
                        // here, so values are added onto whatever the array already holds.
                        if (!zone.Cooling.E_ci.ContainsKey(EnergyCarrier))
                        {
                            zone.Cooling.E_ci.Add(EnergyCarrier, new double[12]);
                        }

                        //Geprefereerde benutting op maand basis van opwekking
                        double f_gen_pref_i_mi = grc.F_gen_pref[m];
                        //Geleverde warmte door warmtegenerator;zi;i;mi (C;gen;out;si;pref;zi;i;mi)
                        double Q_C_gen_out_zi_mi = FormulasCooling.Q_C_gen_si_pref_zi_mi(f_gen_pref_i_mi, Q_C_gen_in_zi_mi);
                        // Q_gen_out sums this generator's share over all zones for the month; it
                        // was reset to zero earlier in this method.
                        grc.Q_gen_out[m] += Q_C_gen_out_zi_mi;
                        //Rendement warmte - Warmte opwekking en aanbod en Warmte opwekking en aanbod voor zones door warmtegenerator uit tabel 10.29;Opwekker;ci;in;si;zi;i;mi) (Eta;gen;si)
                        double Eta_gen_si = grc.Eta_gen;
                        // Factor 1 goes with a table efficiency and 0.9 with an efficiency given
                        // in the input.
                        double f_para_opwekker = 1;
                        if (!grc.Eta_gen_FromTable)
                        {
                            f_para_opwekker = 0.9;
                        }
                        //Totaal benodigde energie voor warmtelevering warmtegenerator (C;gen;ci;in;si;gi;mi) (E;C;gen;ci;in;si;gi;mi)
                        double E_C_gen_ci_in_si_gi_mi = FormulasCooling.E_C_gen_ci_in_si_gi_mi(Q_C_gen_out_zi_mi, Eta_gen_si, f_para_opwekker);
                        //Benodigde hulpenergie (el) voor warmtelevering door de warmtegenerator (C;gen;aux;si;gi;mi)
                        double E_C_gen_in_zi_mi = FormulasCooling.E_C_el_zi_mi(E_C_gen_ci_in_si_gi_mi);
                        // Free cooling energy counts toward the generator's E_gen_in but is left
                        // out of the zone's per-carrier total E_ci; every other type also adds to
                        // E_ci under its own energy carrier.
                        grc.E_gen_in[m] += E_C_gen_in_zi_mi;


                        //Primaire energievraag geen 'vervuilende' energiedrager
                        if (grc.GeneratorType != CoolingGeneratorTypeEnum.FreeCooling)
                        {
                            zone.Cooling.E_ci[EnergyCarrier][m] += E_C_gen_in_zi_mi;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets per zone the cooling limit temperature, the water temperatures and the monthly
        /// operating times, then runs the distribution auxiliary calculation, then computes the
        /// monthly distribution losses, their recoverable part and the total recoverable loss
        /// Q_ls_rbl. Nothing runs when CoolingSystemPresent is false.
        /// </summary>
        public void CalculateRecoverableLosses()
        {
            if (!this.ClimateZone.CoolingInput.CoolingSystemPresent)
            {
                //Take no action when there is no cooling system
                return;
            }

            //Terugwinbaar aandeel en warmteverliesfactor van het distributiesysteem
            double f_C_rbl = 1;
            // Without a Distribution, the recoverable fraction stays 1 and Psi stays 0.
            // Uninsulated piping in an uninsulated envelope halves the recoverable fraction to
            // 0.5, and Psi comes from DetermineDistributionPsi using the climate zone's A_g.
            double Psi_si = 0;
            if (this.ClimateZone.CoolingInput.Distribution != null)
            {
                if (this.ClimateZone.CoolingInput.Distribution.UninsulatedPipingInUninsulatedEnvelope)
                {
                    f_C_rbl = 0.5;
                }
                Psi_si = DetermineDistributionPsi(this.ClimateZone.CoolingInput.Distribution, this.ClimateZone.A_g);
            }

            //10.2.1.2;4 Indeling rekenzones (Zone in een ventilatiezone voor koeling)
            foreach (CalculationZone zone in ClimateZone.CalculationZones)
            {
                //Vanuit de Emissiesectie Theta_C_koel_zi == Theta_outside_min
                double Theta_C_koel_zi = Calculate_Theta_C_koel(zone);
                // Stored so that CalculateAuxilaryEnergyUseEmission can derive its operating times
                // from the same limit temperature.
                zone.Cooling.Theta_stook_koel = Theta_C_koel_zi;

                for (int m = 0; m < 12; m++)
                {
                    // Supply and return temperatures are the design values minus the zone's
                    // increment from CalculateEnergyLossEmission, and are equal in all twelve
                    // months; for example, 16 with an increment of 1.2 gives 14.8.
                    zone.Cooling.Theta_in[m] = this.ClimateZone.CoolingInput.Emission.DesignSupplyTemperature - zone.Cooling.Delta_Theta_int_inc;
                    zone.Cooling.Theta_out[m] = this.ClimateZone.CoolingInput.Emission.DesignReturnTemperature - zone.Cooling.Delta_Theta_int_inc;

                    // The monthly operating time comes from Table 10.6 using the limit
                    // temperature, which Calculate_Theta_C_koel keeps between 14 and 24.
                    zone.Cooling.t_op_si[m] = Table10_6.t_C_zi_mi(Theta_C_koel_zi, m);
                }
            }

            //10.2.3.6;4 Hulpenergie (dis;aux)
            this.CalculateAuxilaryEnergyUseDistribution();

            //verdeling hier en niet bij 10.2.4.3;7 methode tussen rekenzones zie 10.2.4.3;3
            double Sum_A_g_zi = ClimateZone.CalculationZones.Sum(x => x.A_g);

            //10.2.4.3 Verlies en hulpenergie van het distributiesysteem Qls;zi;mi;C;dis
            foreach (var zone in ClimateZone.CalculationZones)
            {
                // The auxiliary distribution call just before this loop must follow the loop
                // above, because it reads Theta_in, Theta_out and t_op_si. It must also precede
                // this loop, because Q_ls_rbl reads the Q_dis_aux_rbl it writes. The limit
                // diameter of 19 is passed to the non-recoverable loss formula.
                double L_zi, L_j, Psi_zi, Psi_j;
                // Gets the zone's share of the piping length and the length in uncooled spaces,
                // all zero without a Distribution. The losses below use Psi_si from above, which
                // DetermineDistributionPsi computes from the same arguments as Psi_zi.
                CalculatePipingLengths(zone, Sum_A_g_zi, out L_zi, out L_j, out Psi_zi, out Psi_j);

                //10.2.4.3-Tabel Tabel 10.9a Inschatting Grensdiameter ΦD;g,ins [mm]
                double Limit_Diameter_Insulation = 19;

                //10.1.3;4 Temperatuur van de ruimten figuur 10.1 - Temperatuurverdelingen in de berekeningsprocedure
                for (int m = 0; m < 12; m++)
                {
                    // Both losses are cleared every month and computed only when the demand
                    // excluding recoverable losses is positive, so other months report zero
                    // distribution loss.
                    zone.Cooling.Q_dis_ls_rbl[m] = 0;
                    zone.Cooling.Q_dis_ls[m] = 0;
                    if(zone.Cooling.Q_nd_excl_ls_rbl[m] > 0)
                    {
                        //Gemiddel Watertemperatuur (C;zi;mi)
                        double Theta_C_wat_zi_mi = FormulasCooling.Theta_C_mean_zi_mi(zone.Cooling.Theta_in[m], zone.Cooling.Theta_out[m]);

                        //Interal gecalculate temperatuur
                        double Theta_C_internal_in = zone.Cooling.Theta_int_calc[m];

                        //10.2.4.3;3 Inschatting verlies (u;ls)
                        //Recoverable (C;dis;ls;rbl;zi;mi)
                        zone.Cooling.Q_dis_ls_rbl[m] = FormulasCooling.Q_C_dis_rbl_zi_mi(f_C_rbl,
                                                                                         Psi_si,
                                                                                         Theta_C_wat_zi_mi,
                                                                                         Theta_C_internal_in,
                                                                                         L_zi,
                                                                                         zone.Cooling.t_op_si[m],
                                                                                         this.ClimateZone.CoolingInput.f_gebouw);

                        //10.2.4.3;3 Inschatting verlies (u;ls)
                        //Niet - Recoverable (C;dist;ls;zi;mi)
                        zone.Cooling.Q_dis_ls[m] = FormulasCooling.Q_C_dis_ls_zi_mi(Psi_si,
                                                                                    Theta_C_wat_zi_mi,
                                                                                    Theta_C_internal_in,
                                                                                    L_zi,
                                                                                    zone.Cooling.t_op_si[m],
                                                                                    Psi_j,
                                                                                    Limit_Diameter_Insulation,
                                                                                    L_j,
                                                                                    zone.A_g,
                                                                                    Sum_A_g_zi,
                                                                                    this.ClimateZone.CoolingInput.f_gebouw);
                    }
                    
                    //10.2.5 Recoverable losses en buffering
                    double Q_C_aux_dis_gen_si = 0; //zi,mi
                    // The generator and emission auxiliary terms enter as zero, so Q_ls_rbl
                    // combines only the recoverable distribution loss and the recoverable
                    // auxiliary heat of the month.
                    double Q_C_dis_ls_rbl_si = zone.Cooling.Q_dis_ls_rbl[m];
                    double Q_C_dis_aux_rbl_si = zone.Cooling.Q_dis_aux_rbl[m];
                    double Q_C_em_aux_rbl_si = 0; //zi,mi
                    //Recoverable loss (C;ls;rbl;zi;mi)
                    zone.Cooling.Q_ls_rbl[m] = FormulasCooling.Q_C_ls_rbl_zi_mi(Q_C_aux_dis_gen_si,
                                                                                Q_C_dis_ls_rbl_si,
                                                                                Q_C_dis_aux_rbl_si,
                                                                                Q_C_em_aux_rbl_si);
                }
            }
        }

        /// <summary>
        /// Produces per zone the effective piping length L_zi, the length in uncooled spaces L_j
        /// and their loss factors, from the shared Distribution input and the zone's area against
        /// Sum_A_g_zi.
        /// </summary>
        private void CalculatePipingLengths(CalculationZone Zone, double Sum_A_g_zi, out double L_zi, out double L_j, out double Psi_zi, out double Psi_j)
        {
            // All four outputs are set to zero first, so without a Distribution the caller
            // receives zero lengths and factors.
            L_zi = 0;
            L_j = 0;
            Psi_zi = 0;
            Psi_j = 0;
            //10.2.4.3;4 Verlies en hulpenergie van het distributiesysteem (C;dis)
            if (this.ClimateZone.CoolingInput.Distribution != null)
            {
                // A given total length is used only for non-domestic zones. Domestic zones with an
                // individual installation derive it from the summed zone area. All other cases use
                // the cooling system's A_g_si when positive, through FormulasHeating.L_si, and
                // otherwise the climate zone's A_g.
                double L_tot = 0;

                //Psi|Overdracht|totale leiding|lengte
                Psi_zi = DetermineDistributionPsi(this.ClimateZone.CoolingInput.Distribution, this.ClimateZone.A_g);

                //Leidinglengte op het distributienet L;tot [m]
                if (!Zone.IsDomesticFunction && this.ClimateZone.CoolingInput.Distribution.PipingLengthTotal > 0)
                {
                    L_tot = this.ClimateZone.CoolingInput.Distribution.PipingLengthTotal;
                }
                else if (Zone.IsDomesticFunction && this.ClimateZone.CoolingInput.IndividualInstallation)
                {
                    L_tot = FormulasCooling.L_si(Sum_A_g_zi);
                }
                else
                {
                    if (this.ClimateZone.CoolingInput.A_g_si > 0)
                    {
                        L_tot = FormulasHeating.L_si(this.ClimateZone.CoolingInput.A_g_si);
                    }
                    else
                    {
                        L_tot = FormulasCooling.L_si(this.ClimateZone.A_g);
                    }
                }

                //10.2.4.3-Formule
                //Totale leidinglengte van het distributiesysteem in onverwarmde ruimten (C;dis;j;ref) [m]
                double L_ref = 0;
                // Piping in uncooled spaces uses the given length, or else 15 % of the total; for
                // example, 200 m gives 30 m. Its loss factor equals Psi_zi, and L_j combines that
                // length with the valve equivalent length from L_C_equi_si.
                if (this.ClimateZone.CoolingInput.Distribution.PipingInUncooledSpaces)
                {
                    //10.2.4.3 Tabel 10.9a
                    Psi_j = Psi_zi;
                    if (ClimateZone.CoolingInput.Distribution.PipingLengthUncooledSpaces > 0)
                    {
                        //waarde uit project database
                        L_ref = ClimateZone.CoolingInput.Distribution.PipingLengthUncooledSpaces;   
                    }
                    else
                    {
                        L_ref = 0.15 * L_tot;
                    }
                    double L_C_equi_j = FormulasCooling.L_C_equi_si(ClimateZone.CoolingInput.Distribution.InsulatedValves, Psi_zi, L_ref);
                    L_j = FormulasCooling.L_C_j(L_ref, L_C_equi_j);
                }

                //Effectieve totale leidinglengte van het simple distributiesysteem [m]
                double L_tot_eff = L_tot - L_ref;

                // The uncooled part is taken off before the zone share is formed; for example, 200
                // m minus 30 m leaves 170 m. L_C_zi then splits this, with its valve equivalent
                // length, using the zone's A_g against Sum_A_g_zi.
                double L_C_equi_si = FormulasCooling.L_C_equi_si(this.ClimateZone.CoolingInput.Distribution.InsulatedValves, Psi_zi, L_tot_eff);

                //10.2.4.3-Formule
                L_zi = FormulasCooling.L_C_zi(L_tot_eff, L_C_equi_si, Zone.A_g, Sum_A_g_zi);
            }
        }

        /// <summary>
        /// A positive SpecificHeatLossPiping is returned as given. Otherwise, a positive insulation
        /// lambda leads to a formula on the outer and inner pipe diameters. Without a positive
        /// insulation lambda, Table10_9 gives the value from the insulation flag, the insulation
        /// year and the area Ag_si.
        /// </summary>
        private static double DetermineDistributionPsi(CoolingDistribution Distribution, double Ag_si)
        {
            double Psi = Distribution.SpecificHeatLossPiping;
            if (Psi <= 0)
            {  
                if(Distribution.PipingInsulationLambda > 0)
                {
                    double lambda = Distribution.PipingInsulationLambda;
                    double Φo_d = Distribution.PipingOuterDiameter;
                    double Φi_d = Distribution.PipingInnerDiameter;
                    // Piping counts as embedded only when both the depth and the construction
                    // lambda are positive; then Psi_em applies. Otherwise the plain Psi formula is
                    // used with 8 as its last argument.
                    if(Distribution.PipingDepthInConstruction > 0 && Distribution.PipingConstructionLambda > 0)
                    {
                        double lambda_p = Distribution.PipingConstructionLambda;
                        double ksi = Distribution.PipingDepthInConstruction;
                        //10.2.4.3;2 Warmteverliesfactor (Psi;zi)
                        Psi = FormulasCooling.Psi_em(lambda, Φo_d, Φi_d, lambda_p, ksi);
                    }
                    else
                    {
                        //10.2.4.3;2 Warmteverliesfactor (Psi;zi)
                        Psi = FormulasCooling.Psi(lambda, Φo_d, Φi_d, 8);
                    }
                }
                else
                {
                    Psi = Table10_9.Psi(Distribution.InsulatedPiping, Distribution.InsulationYear, Ag_si);
                }
            }
            return Psi;
        }

        /// <summary>
        /// Fills each zone's monthly total W_aux from the generation, distribution and emission
        /// auxiliary energies. Emission and generation parts are computed here; the distribution
        /// part is what CalculateRecoverableLosses left in W_dis_aux. Unlike the other public
        /// calculation methods, this one does not check CoolingSystemPresent.
        /// </summary>
        public void CalculateAuxilaryEnergyUse()
        {

            //10.2.6 Hulpenergiegebruik
            CalculateAuxilaryEnergyUseEmission();
            CalculateAuxilaryEnergyUseGeneration();
            //verdeling over rekenzones W;C;aux;sys;zi;mi
            foreach (var zone in this.ClimateZone.CalculationZones)
            {
                for (int m = 0; m < 12; m++)
                {
                    //Totaal hulpenergiegebruik koelsysteem (C;aux;zi;mi)
                    zone.Cooling.W_aux[m] = FormulasCooling.W_C_aux_zi_mi(zone.Cooling.W_gen_aux[m],
                                                                          zone.Cooling.W_dis_aux[m],
                                                                          zone.Cooling.W_em_aux[m]);
                }
            }
        }

        /// <summary>
        /// Spreads the emission system's fan electricity over the zones by floor area, only when
        /// TotalPowerFans is positive; otherwise W_em_aux keeps whatever it already held.
        /// </summary>
        private void CalculateAuxilaryEnergyUseEmission()
        {
            if (this.ClimateZone.CoolingInput.Emission.TotalPowerFans > 0)
            {
                double Total_A_G_EMSys_used = this.ClimateZone.CalculationZones.Sum(z => z.A_g);
                //10.2.6;3 Hulpenergie (em)
                double P_w_em_fan_si = this.ClimateZone.CoolingInput.Emission.TotalPowerFans;
                double f_para = 1;
                foreach (var zone in this.ClimateZone.CalculationZones)
                {
                    double T_C_koel_zi = zone.Cooling.Theta_stook_koel;
                    for (int m = 0; m < 12; m++)
                    {
                        // Uses the Theta_stook_koel that CalculateRecoverableLosses stored, with
                        // f_para fixed at 1. Each zone gets its area share; for example, a 50 m²
                        // zone out of 200 m² takes 0.25 of the fan energy.
                        double t_C_koel_zi_mi = Table10_6.t_C_zi_mi(T_C_koel_zi, m);
                        //Elektriciteitsbehoefte emissiesysteem ventilator (C;em;aux;fan;zi;mi)
                        double W_C_em_aux_fan_zi_mi = FormulasCooling.W_em_fan_zi_mi(P_w_em_fan_si, f_para, t_C_koel_zi_mi);
                        //Hulpenergie emissie (em)
                        zone.Cooling.W_em_aux[m] = W_C_em_aux_fan_zi_mi * (zone.A_g / Total_A_G_EMSys_used);
                    }
                }
            }
        }
        /// <summary>
        /// Computes generator auxiliary electricity per month for heat rejection, heat spreading,
        /// control and free cooling, then shares it over the zones by area. It relies on the
        /// Q_gen_out that CalculateEnergyUseCooling accumulated.
        /// </summary>
        private void CalculateAuxilaryEnergyUseGeneration()
        {
            //10.2.6;5 Hulpenergie opwekker
            double[] Q_C_gen = new double[12];
            double free_cooling_eta_max = 0;
            bool Eta_gen_FromTable = false;
            foreach (CoolingGenerator CoolingGenerator in ClimateZone.CoolingInput.Generators)
            {
                // Only free cooling generators add to Q_C_gen and to free_cooling_eta_max, which
                // starts at 0 and ends at their highest Eta_gen.
                if(CoolingGenerator.GeneratorType == CoolingGeneratorTypeEnum.FreeCooling)
                {
                    free_cooling_eta_max = Math.Max(free_cooling_eta_max, CoolingGenerator.Eta_gen);
                    for(int m = 0; m < 12; m++)
                    {
                        Q_C_gen[m] += CoolingGenerator.Q_gen_out[m];
                    }
                }
                else
                {
                    // Each other generator overwrites the flag with the negation of its own
                    // Eta_gen_FromTable, so the last non-free-cooling generator in Generators
                    // order decides it; with none, it stays false.
                    Eta_gen_FromTable = !CoolingGenerator.Eta_gen_FromTable;
                }
            }
            double Total_Q_C_gen = Q_C_gen.Sum();

            // Yearly output and energy input are summed together over heating generators and hot
            // water generation systems marked AlsoFreeCooling, and enter the free cooling term as
            // totals, not per month.
            double Total_Q_W_gen = 0;
            double Total_E_W_gen = 0;
            foreach(HeatingGenerator HeatingGenerator in this.ClimateZone.HeatingInput.Generators)
            {
                if (HeatingGenerator.AlsoFreeCooling)
                {
                    Total_Q_W_gen += HeatingGenerator.Q_gen_out.Sum();
                    Total_E_W_gen += HeatingGenerator.E_gen_in.Sum();
                }
            }

            foreach(HotWaterGeneration HotWaterGeneration in this.ClimateZone.HotWaterInput.SelectMany(h=> h.GenerationSystems))
            {
                if (HotWaterGeneration.AlsoFreeCooling)
                {
                    Total_Q_W_gen += HotWaterGeneration.Q_W_gen_out.Sum();
                    Total_E_W_gen += HotWaterGeneration.E_W_gen_in.Sum();
                }
            }

            double[] f_C_gen_mi = new double[12];
            for (int m = 0; m < 12; m++)
            {
                // Month indexes 3 through 8 get 1 and all others 0, so f_C_gen_mi.Sum() passed
                // below is 6.
                f_C_gen_mi[m] = m <= 2 || m >= 9 ? 0 : 1;
            }

            double Q_C_dis_hr_el_in_si = 0;
            double p_dis_hr_el_in = 0;
            // The heat rejection parameters come from Tables 10.31 and 10.33 only with a
            // Distribution whose condenser type is not None; otherwise both stay 0 and so do the
            // terms built from them.
            if(ClimateZone.CoolingInput.Distribution != null && ClimateZone.CoolingInput.Distribution.CondensorType != CondensorSystemType.None)
            {
                p_dis_hr_el_in = Table10_31.p_hr_el_si(ClimateZone.CoolingInput.Distribution.CondensorType,
                                                       ClimateZone.CoolingInput.Distribution.SilencerPresent);
                Q_C_dis_hr_el_in_si = Table10_33.p_dis_el_si(ClimateZone.CoolingInput.Distribution.CondensorType);

            }

            // The monthly generator auxiliary total does not depend on the zone; it is computed
            // again for each zone and scaled by the zone's share of the summed zone area.
            double Total_A_G_ClimateZone = this.ClimateZone.CalculationZones.Sum(z => z.A_g);
            foreach (var zone in this.ClimateZone.CalculationZones)
            {
                for (int m = 0; m < 12; m++)
                {
                    //Elektrieke hulpenergie voor koudelevering van koude/warmteopwekker met rekenmethode (C;gen;aux;si;mi)
                    //10.2.6;6 Hulpenergie opwekker -> Hulpenergie door waterpompen of het klepsysteem van een gecombineerde warmte-/koudeopwekker (C;gen;aux;si;mi)

                    //Elektrieke hulpenergie voor heat rejection (C;hr;el;in;si)
                    double E_hr_el_in_si = FormulasCooling.W_hr_el_in_si_zi_mi(Q_C_gen[m], p_dis_hr_el_in);
                    //Elektrieke hulpenergie voor warmteverspreiding (C;dis;hr;el;in;si)
                    double Q_dis_hr_el_in_si = FormulasCooling.W_dis_hr_el_in_si_mi(Q_C_gen[m], Q_C_dis_hr_el_in_si);

                    //Elektrieke hulpenergie (ctrl) (W;C;gen;aux;ctrl;el;in;si)
                    double W_C_gen_aux_ctrl_el_in_si_mi = 0;
                    // The control electricity, computed from the month length t_mi, is added only
                    // when the flag set above is true.
                    if (Eta_gen_FromTable) //Eta_chiller_si_mi
                    {
                        W_C_gen_aux_ctrl_el_in_si_mi = FormulasCooling.W_ctrl_el_in_si_mi(Table17_1.t_mi(m));
                    }
                    
                    //Elektrieke hulpenergie voor voorkoeling door rekenmethode
                    double W_C_fc_gen_aux_el_in_si_mi = FormulasCooling.W_fc_el_in_si_mi(Total_Q_C_gen,
                                                                                         Total_Q_W_gen,
                                                                                         Total_E_W_gen,
                                                                                         Q_C_gen[m],
                                                                                         free_cooling_eta_max,
                                                                                         f_C_gen_mi.Sum(),
                                                                                         f_C_gen_mi[m]);


                    //Elektrieke hulpenergie koudeopwekker bij rekenmethode (W;C;gen;aux;si;mi)
                    double W_C_gen_aux_el_in_si_j_mi = FormulasCooling.W_aux_gen_el_in_si_j_mi(E_hr_el_in_si,
                                                                                               Q_dis_hr_el_in_si,
                                                                                               W_C_gen_aux_ctrl_el_in_si_mi,
                                                                                               W_C_fc_gen_aux_el_in_si_mi);


                    //Hulpenergie
                    zone.Cooling.W_gen_aux[m] = W_C_gen_aux_el_in_si_j_mi * (zone.A_g / Total_A_G_ClimateZone);
                }
            }
        }
        /// <summary>
        /// Computes per zone the monthly pump electricity W_dis_aux, and from it the recoverable
        /// heat Q_dis_aux_rbl and the non-recoverable heat Q_dis_aux_rvd. Each zone gets one
        /// hydraulic design point, taken at its month with the largest Q_nd_Theta.
        /// </summary>
        private void CalculateAuxilaryEnergyUseDistribution()
        {
            //Oppervlaktevraag
            double UIG = Building.ExistingBuilding ? ClimateZone.CalculationZones.Sum(x => x.A_g) : this.ClimateZone.A_g;

            // UIG is the sum of zone areas for an existing building and the climate zone's A_g
            // otherwise; it is passed with the zone area A_system into W_C_aux_dis_zi_mi.
            bool IndividualInstallation = this.ClimateZone.CoolingInput.IndividualInstallation;
            // The flag is false without a Distribution. With one, a set AuxilaryEnergyPumpIncluded
            // decides through its negation. When that is null, the flag is true if any generator
            // has a non-table efficiency; an empty generator list makes TrueForAll true and the
            // flag false.
            bool DistributionHydraulicsExcludePump = this.ClimateZone.CoolingInput.Distribution != null &&
                                                     (!this.ClimateZone.CoolingInput.Distribution.AuxilaryEnergyPumpIncluded ?? !this.ClimateZone.CoolingInput.Generators.TrueForAll(x => x.Eta_gen_FromTable));
            //10.2.3 10.2.3.2 Hydraulische afregeling (f;HB)
            double f_HB_si = Table10_11.f_HB_si(this.ClimateZone.CoolingInput.HydraulicTuning != HydraulicTuningEnum.RBG);

            foreach (var Zone in ClimateZone.CalculationZones)
            {
                // Fresh arrays are assigned to every zone on each call, so zones are zero in all
                // three arrays unless the flag is set and the month has demand.
                Zone.Cooling.W_dis_aux = new double[12];
                Zone.Cooling.Q_dis_aux_rbl = new double[12];
                Zone.Cooling.Q_dis_aux_rvd = new double[12];

                // L_max is written onto the shared Distribution object and gets the same value for
                // every zone. It is the given maximum length if positive, else a formula on the
                // climate zone's floors and A_g_si when both are positive, else the same formula
                // on the building's floors and A_g.
                if (DistributionHydraulicsExcludePump)
                {
                    //10.2.3 Maximum leidinglengte van het distributiesysteem om energievraag hulpsystemen te bepalen (L;max) [m]
                    if (this.ClimateZone.CoolingInput.Distribution.PipingLengthMaximum > 0)
                    {
                        this.ClimateZone.CoolingInput.Distribution.L_max = this.ClimateZone.CoolingInput.Distribution.PipingLengthMaximum;
                    }
                    else if(this.ClimateZone.NumberOfFloors > 0 && this.ClimateZone.CoolingInput.A_g_si > 0)
                    {
                        this.ClimateZone.CoolingInput.Distribution.L_max = FormulasCooling.L_max_si(this.ClimateZone.NumberOfFloors,
                                                                                                    this.ClimateZone.CoolingInput.A_g_si);
                    }
                    else
                    {
                        this.ClimateZone.CoolingInput.Distribution.L_max = FormulasCooling.L_max_si(((Regelgeving.CommonData.Building)this.Building).NumberOfFloors, 
                                                                                                    ((Regelgeving.CommonData.Building)this.Building).A_g);
                    }

                    //Oppervlakte c.q. bruto vloeroppervlakte, waarvoor een systeem is ontwerpt (A)
                    double A_system = Zone.A_g;

                    //10.2.3;3 Drukval bij het nominale debiet (Delta;p;C;dis;si)
                    //Aanvullende weerstand in het systeem (Delta;p;C;add)
                    double Delta_p_C_add = DetermineDistributionAdditionalResistance();
                    // The pressure drop combines L_max with the additional resistance summed by
                    // DetermineDistributionAdditionalResistance.
                    double Delta_p_C_dis_si = FormulasCooling.Delta_p_C_dis_si(ClimateZone.CoolingInput.Distribution.L_max,
                                                                               Delta_p_C_add);


                    //10.2.3-Tabel 10.10 Correctiefactor pompoptimalisatie (f;C;red;pmpop;zi)
                    double Q_C_nd_si_max = Zone.Cooling.Q_nd_Theta.Max();
                    // FindIndex returns the first month holding the maximum, so a tie picks the
                    // earlier month. That month's operating time and water temperatures form the
                    // design flow; Theta_in is passed as Theta_C_out and Theta_out as Theta_C_in.
                    int Index_Max = Zone.Cooling.Q_nd_Theta.ToList().FindIndex(x=> x == Q_C_nd_si_max);
                    double t_op_C_sit_wo_mean_mo = Zone.Cooling.t_op_si[Index_Max];
                    // The pump optimisation factor uses its domestic, individual-installation
                    // variant only when both conditions hold for the zone.
                    double f_C_red_pmpop_si = Table10_10.f_C_red_pmpop_zi(Zone.IsDomesticFunction && IndividualInstallation);
                    //10.2.3;3 Correctiefactor (f;C;corr;si)
                    double f_C_corr_si = FormulasCooling.f_C_corr_si(f_HB_si, f_C_red_pmpop_si);

                    //Temperatuur debiet (Theta;C;sup;rated)
                    double Theta_C_out = Zone.Cooling.Theta_in[Index_Max];
                    //Temperatuur debiet (Theta;C;ret;rated)
                    double Theta_C_in = Zone.Cooling.Theta_out[Index_Max];
                    //10.2.3;1 Nominaal debiet (V;C;dis;si)
                    double V_C_dis_si = FormulasCooling.V_C_dis_si(Q_C_nd_si_max,
                                                                   t_op_C_sit_wo_mean_mo,
                                                                   Theta_C_in,
                                                                   Theta_C_out,
                                                                   this.ClimateZone.CoolingInput.f_gebouw);
                    //10.2.3;2 Hydraulische energiebehoefte (P;C;hydr;dis;si)
                    double P_C_hydr_dis_si = FormulasCooling.P_C_hydr_dis_si(Delta_p_C_dis_si, V_C_dis_si);

                    //10.2.3;4 Energie-efficiency index (epsilon;C;dis;si)
                    double P_C_e_dis_si = 0;
                    // A given pump power is used together with the hydraulic power. Without one, a
                    // hydraulic power of 2.5 or more uses the one-argument form, and a lower one
                    // uses the reference pump power from P_C_ref_si.
                    if (ClimateZone.CoolingInput.Distribution.PumpPower > 0)
                    {
                        P_C_e_dis_si = FormulasCooling.f_C_e_si(ClimateZone.CoolingInput.Distribution.PumpPower, P_C_hydr_dis_si);
                    }
                    else if (P_C_hydr_dis_si >= 2.5)
                    {
                        P_C_e_dis_si = FormulasCooling.f_C_e_si(P_C_hydr_dis_si);
                    }
                    else
                    {
                        //Referentie circulatiepomp (P;C;ref)
                        double P_C_ref = FormulasCooling.P_C_ref_si(P_C_hydr_dis_si);
                        P_C_e_dis_si = FormulasCooling.f_C_e_si(P_C_ref, P_C_hydr_dis_si);
                    }

                    // A given EEI is kept unless it is zero or less or an additional pump is
                    // present. In those cases 0.23 is used, or 0.25 when the hydraulic power is at
                    // least 2.5.
                    double epsilon_C_dis_EEI_nom = ClimateZone.CoolingInput.Distribution.PumpEEI;
                    if (epsilon_C_dis_EEI_nom <= 0 || ClimateZone.CoolingInput.Distribution.AdditionalPumpPresent)
                    {
                        epsilon_C_dis_EEI_nom = 0.23;
                        if (P_C_hydr_dis_si >= 2.5)
                        {
                            epsilon_C_dis_EEI_nom = 0.25;
                        }
                    }

                    //Energie-efficiency index (epsilon;C;dis;si)
                    double epsilon_C_dis_si = FormulasCooling.epsilon_C_dis_si(P_C_e_dis_si, epsilon_C_dis_EEI_nom);



                    //10.2.6;7 Hulpenergie (dis)
                    for (int m = 0; m < 12; m++)
                    {
                        // Only months with positive demand excluding recoverable losses get pump
                        // electricity; both heat terms then come from W_dis_aux with the fraction
                        // 0.1, each through its own formula.
                        if (Zone.Cooling.Q_nd_excl_ls_rbl[m] > 0)
                        {
                            //Elektrieke hulpenergie (C;dis;hydr;zi;mi)
                            double W_C_dis_hydr_dis_si_mi = FormulasCooling.W_C_dis_hydr_dis_si_mi(P_C_hydr_dis_si, Zone.Cooling.t_op_si[m], f_C_corr_si);
                            //Elektriciteitsgebruik distributiesysteem (C;dis;aux;zi;mi)
                            Zone.Cooling.W_dis_aux[m] = FormulasCooling.W_C_aux_dis_zi_mi(W_C_dis_hydr_dis_si_mi,
                                                                                         epsilon_C_dis_si, 
                                                                                         A_system,
                                                                                         UIG,
                                                                                         this.ClimateZone.CoolingInput.f_gebouw);

                            //Warmteproductie wegens hulpenergie
                            double f_C_energy_aux_dis_heat_recovery = 0.1;
                            //Warmteverlies dissipatiezijde (C;dis;aux;rbl;zi;mi)
                            Zone.Cooling.Q_dis_aux_rbl[m] = FormulasCooling.Q_C_dis_aux_rbl_zi_mi(f_C_energy_aux_dis_heat_recovery, Zone.Cooling.W_dis_aux[m]);
                            //Warmte verlies niet-recoverable gain (C;dis;aux;rvd;zi;mi)
                            Zone.Cooling.Q_dis_aux_rvd[m] = FormulasCooling.Q_C_dis_rvd_zi_mi(f_C_energy_aux_dis_heat_recovery, Zone.Cooling.W_dis_aux[m]);
                        }
                    }
                }
            }
            
        }
        /// <summary>
        /// Adds 2 for fan coil units and active chilled beams or 4.5 for other emission types, then
        /// a term from the design return and supply temperatures, then 10 when a heat flow meter is
        /// present. Example: a fan coil with a meter gives 12 plus the temperature term.
        /// </summary>
        private double DetermineDistributionAdditionalResistance()
        {
            double Delta_p_C_add = 0;

            if(ClimateZone.CoolingInput.Emission.EmissionType == CoolingEmissionTypeEnum.FanCoilUnit ||
                ClimateZone.CoolingInput.Emission.EmissionType == CoolingEmissionTypeEnum.ActiveChilledBeam)
            {
                Delta_p_C_add += 2;
            }
            else
            {
                Delta_p_C_add += 4.5;
            }
            Delta_p_C_add += FormulasCooling.Delta_p(ClimateZone.CoolingInput.Emission.DesignReturnTemperature, ClimateZone.CoolingInput.Emission.DesignSupplyTemperature);
            Delta_p_C_add += ClimateZone.CoolingInput.HeatFlowMeterPresent ? 10 : 0;

            return Delta_p_C_add;
        }

        /// <summary>
        /// Months whose Q_nd_Theta is at least 10 % of the yearly maximum are paired with their
        /// mean outdoor temperature and passed to a least-squares solver. The solver's SnijpuntX is
        /// rounded and clamped to 14..24.
        /// </summary>
        private double Calculate_Theta_C_koel(CalculationZone Zone)
        {
            //Berekening van de Theta_C_koel_zi grens tussen de koelingsgrensen 14, 16, 18, 20, 22en 24.
            //Moet 1x bepaald worden per rekenzone.
            double[] Q_C_nd = Zone.Cooling.Q_nd_Theta;
            // A maximum of zero or less gives a limit that is not positive, so no months are
            // collected and 14 is returned. Example: a maximum of 1000 gives a limit of 100, so
            // only months at 100 or more are fitted.
            double Limiet_nul_vraag = 0.1 * Q_C_nd.Max();
            List<double> OnderZone = new List<double>();
            List<double> Grenzen = new List<double>();
            if (Limiet_nul_vraag > 0)
            {
                for (int i = 0; i < 12; i++)
                {
                    if (Q_C_nd[i] >= Limiet_nul_vraag)
                    {
                        OnderZone.Add(Q_C_nd[i]);
                        Grenzen.Add(Table17_1.Theta_e_avg_mi(i));
                    }
                }
            }
            // A fit needs at least two points; with one or none the result is 14.
            if (OnderZone.Count > 1 && Grenzen.Count > 1)
            {
                // The temperatures are passed to the solver as x and the demands as y, in month
                // order.
                DhVector x = new DhVector(Grenzen.Count);
                DhVector y = new DhVector(OnderZone.Count);
                for (int i = 0; i < Grenzen.Count; i++)
                {
                    x[i] = Grenzen[i]; y[i] = OnderZone[i];
                }
                DhKleinsteKwadratenOplosser Opl = new DhKleinsteKwadratenOplosser(x, y);
                if (Opl.LosOp())
                {
                    // Math.Round rounds halves to the even number by default, so 16.5 becomes 16
                    // and 17.5 becomes 18; a result of 30 is clamped to 24 and 10 to 14.
                    double T = Math.Round(Opl.SnijpuntX);
                    return Math.Max(14, Math.Min(24, T));
                }
                else
                {
                    // A failed solve throws instead of falling back to 14, which stops the caller,
                    // CalculateRecoverableLosses.
                    throw new RegelgevingException("Theta;koelgrens kan niet berekend worden");
                }
            }
            else
            {
                return 14;
            }
        }
        //Zie 10.2.2.2 formule 12
        public void Calculate_Q_Theta_in_air(CalculationZone Zone)
        {
            // Passes the zone's cooling results and the cooling part of its ventilation results to
            // the private overload.
            Calculate_Q_Theta_in_air(Zone.Cooling, Zone.Ventilation.Cooling);
        }
        /// <summary>
        /// For each month, reads the required distribution air flow, the supply temperature, and
        /// Delta_Theta_hr, Delta_Theta_rca and Delta_Theta_fan from the ventilation results. It
        /// adds the monthly mean outdoor temperature and month length from Table 17.1, and stores
        /// the result in Q_Theta_in_air.
        /// </summary>
        private void Calculate_Q_Theta_in_air(ResultsHeatingCooling ZoneHeatingCooling, ResultsVentilationAirFlows ZoneVentilation)
        {
            for (int i = 0; i < 12; i++)
            {
                double q_V;
                double T_SUP_dis_out;
                double Delta_Theta_hr;
                double Delta_Theta_rca;
                double Delta_Theta_fan;
                double Theta_e_avg_mi;
                double t_Mi;

                // q_V is indexed first by air flow type and then by month.
                q_V = ZoneVentilation.q_V[AirFlowType.q_V_dis_req][i];
                T_SUP_dis_out = ZoneVentilation.T_SUP_dis_out[i];
                Delta_Theta_hr = ZoneVentilation.Delta_Theta_hr[i];
                Delta_Theta_rca = ZoneVentilation.Delta_Theta_rca[i];
                Delta_Theta_fan = ZoneVentilation.Delta_Theta_fan[i];
                Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(i);
                t_Mi = Table17_1.t_mi(i);

                ZoneHeatingCooling.Q_Theta_in_air[i] = FormulasCooling.Q_C_Thetakoelgrens_in_air_zi_mi(q_V,
                                                                                                       T_SUP_dis_out,
                                                                                                       Delta_Theta_hr,
                                                                                                       Delta_Theta_rca,
                                                                                                       Delta_Theta_fan,
                                                                                                       Theta_e_avg_mi,
                                                                                                       t_Mi);
            }
        }

        /// <summary>
        /// A stored positive Eta_gen is returned unchanged, and free cooling returns the
        /// Table10_34V2 value directly. Every other type goes through Table10_29 with a
        /// type-dependent epsilon: the electric table value for an electric chiller on electricity,
        /// the thermal one for CHP, 1 for absorption on district heat, and 0 for any other
        /// combination.
        /// </summary>
        private double DetermineGeneratorEfficiency(CoolingSystem CoolingSystemInput, CoolingGenerator Generator, bool DomesticUse)
        {   
            if (Generator.Eta_gen > 0)
            {
                return Generator.Eta_gen;
            }

            double epsilon_gen_Z = 0;
            if(Generator.GeneratorType == CoolingGeneratorTypeEnum.FreeCooling)
            {
                return Table10_34V2.EER_fc(Generator.SystemTypeFreeCooling, Generator.InstallationYear, DomesticUse);
            }

            if(Generator.GeneratorType == CoolingGeneratorTypeEnum.ChillerElectric && Generator.EnergyCarrier == EnergyCarrierEnum.Electricity)
            {
                // Installation years from 2006 on select the newer table values.
                epsilon_gen_Z = Table9_31.epsilon_chp_el(Generator.NominalLoad, false, Generator.InstallationYear >= 2006);
            }
            else if(Generator.GeneratorType == CoolingGeneratorTypeEnum.CHP)
            {
                // The thermal value also depends on the emission system's IsHeatingLT flag,
                // besides the nominal load and whether the installation year is 2006 or later.
                epsilon_gen_Z = Table9_31.epsilon_chp_th(Generator.NominalLoad,
                                                         false,
                                                         Generator.InstallationYear >= 2006,
                                                         CoolingSystemInput.Emission.IsHeatingLT);
            }
            else if(Generator.GeneratorType == CoolingGeneratorTypeEnum.Absorption && Generator.EnergyCarrier == EnergyCarrierEnum.DistrictHeat)
            {
                epsilon_gen_Z = 1;
            }
            //Rendement warmte Warmte-opwekking en -aanbod (opwekker; gi; mi)
            return Table10_29.eta_si_gi_mi(Generator.GeneratorType, Generator.EnergyCarrier, epsilon_gen_Z);
        }

    }
}
