/*
 * Computes monthly heating-system results for one climate zone. The results are operating times
 * and supply and return temperatures, piping and pump losses, node input per calculation zone, how
 * generators share the demand and what energy each carrier takes in, and auxiliary energy for
 * emission, distribution and generation. The methods pass results to each other through
 * twelve-element monthly arrays on the shared ClimateZone, its CalculationZones, HeatingInput and
 * generators, not through return values, so call order matters. Operating time fills t_op and
 * Theta_in/out for the distribution and loss steps. Node input feeds the generator split, whose
 * outputs feed generation auxiliary energy. RecalculateHeatingDemand reruns the needs chain three
 * times per zone to update outdoor-air flows from heat-pump running-time fractions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NTA8800Data;
using DhOplosser;
using Regelgeving.NEN7120;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Implements calculations relating to heating systems according to ISSO57.
    /// </summary>
    public class HeatingCalculationV3
    {
        #region Initialization & Properties

        /// <summary>
        /// Leaves Building null. Node input, the solar heating step and demand recalculation read
        /// Building directly and throw until the property is set. So do some circuit-length
        /// fallbacks in distribution auxiliary energy.
        /// </summary>
        public HeatingCalculationV3()
        {
            ClimateZone = new ClimateZone();
        }

        public HeatingCalculationV3(NTA8800Building _Building)
        {
            Building = _Building;
            ClimateZone = new ClimateZone();
        }

        /// <summary>
        /// Uses the given objects as they are and copies nothing, so every result this class writes
        /// lands in the caller's building and climate-zone graph.
        /// </summary>
        public HeatingCalculationV3(NTA8800Building _Building, ClimateZone _ClimateZone)
        {
            Building = _Building;
            ClimateZone = _ClimateZone;
        }

        /// <summary>
        /// The relevant building to which the calculation belongs.
        /// </summary>
        public NTA8800Building Building { get; set; }

        /// <summary>
        /// The relevant climate zone of the building to which the calculation belongs.
        /// </summary>
        public ClimateZone ClimateZone { get; set; }

        #endregion Initialization & Properties

        #region Auxilary energy use

        /// <summary>
        /// Calculates auxilary energy use of the heating system using procedure 'W;H;aux;zi;mi'.
        /// </summary>
        public void CalculateAuxilaryEnergyUse()
        {
            // bereken hulpenergie voor ieder rekenzone
            double SumAg = ClimateZone.CalculationZones.Sum(z => z.A_g);
            // Each zone gets emission, storage and generation parts rebuilt here, but W_dis_aux is
            // only read. CalculateAuxilaryEnergyUseDistribution must have filled it for every zone
            // first, or the old arrays, or a null reference, are used.
            foreach (CalculationZone zone in ClimateZone.CalculationZones)
            {
                // Shares fan power by floor area, so a zone of 50 m² in a climate zone of 200 m²
                // takes a quarter of the total fan power.
                CalculateAuxilaryEnergyUseEmission(zone, SumAg);
                CalculateAuxilaryEnergyUseStorage(zone);
                // Recomputes every generator's monthly auxiliary arrays for each zone in turn and
                // scales only the zone's share. With several zones the generator arrays end up
                // holding the result of the last pass.
                CalculateAuxilaryEnergyUseGeneration(zone, SumAg);

                // bereken totale hulpenergie
                for (int month = 0; month < 12; month++)
                {
                    // Adds the four monthly parts into the zone total; the storage part is always
                    // a fresh zero array, so it adds nothing.
                    zone.Heating.W_aux[month] = FormulasHeating.W_H_aux(zone.Heating.W_em_aux[month],
                        zone.Heating.W_dis_aux[month], zone.Heating.W_sto_aux[month], zone.Heating.W_gen_aux[month]);
                }
            }
        }

        private void CalculateAuxilaryEnergyUseGeneration(CalculationZone Zone, double SumAg)
        {
            // Floor-area share of this zone; it stays 1 when the zone holds all of the area.
            // Example: SumAg 200 and zone A_g 50 give f_rd = 50 / 200 = 0.25. A zone equal to or
            // larger than SumAg keeps 1, so no share above 1 is applied.
            double f_rd = 1;
            if (SumAg > Zone.A_g)
                f_rd = Zone.A_g / SumAg;  // reductiefactor indien deze wordt toegepast

            // initialiseren resultaatvelden
            Zone.Heating.W_gen_aux = new double[12];
            // Fresh arrays make the += below start at zero on every call, so repeated runs do not
            // pile up totals.
            Zone.Heating.W_gen_aux_fi = new double[12];

            // Generators are handled in list order, but each adds into the zone totals on its own,
            // so the order does not change the sums.
            foreach (HeatingGenerator generator in ClimateZone.HeatingInput.Generators)
            {
                // uitzonderingen verwarmingssystemen
                if (generator.AnnualAuxilaryEnergy > 0)
                {
                    // A declared annual figure wins over every formula and is spread evenly over
                    // the months. Example: 2 devices at 120 per year give 2 * 120 / 12 = 20 each
                    // month.
                    double W_gen_aux = generator.NumberOfDevices * generator.AnnualAuxilaryEnergy / 12;
                    generator.W_gen_aux = new double[] { W_gen_aux, W_gen_aux, W_gen_aux, W_gen_aux, W_gen_aux, W_gen_aux, W_gen_aux, W_gen_aux, W_gen_aux, W_gen_aux, W_gen_aux, W_gen_aux };
                }
                else
                {
                    // Only individual installations go through the device-constant formula. This
                    // covers gas boilers, electric heat pumps, and cogeneration units with an
                    // electric power of 20 or less.
                    if (ClimateZone.HeatingInput.IndividualInstallation && (
                        generator.GeneratorType == HeatingGeneratorTypeEnum.Boiler && generator.EnergyCarrier == EnergyCarrierEnum.Gas ||
                        generator.GeneratorType == HeatingGeneratorTypeEnum.HeatPump && generator.EnergyCarrier == EnergyCarrierEnum.Electricity ||
                        (generator.GeneratorType == HeatingGeneratorTypeEnum.CogenerationSystem && generator.ElectricPower <= 20)))
                    {
                        // This route writes W_gen_aux only for generators with a power plug;
                        // others keep whatever their arrays held before.
                        CalculateAuxilaryEnergyUseBoilersHeatpumps(generator);
                    }
                    else if (generator.EnergyCarrier != EnergyCarrierEnum.HeatPDD &&
                        generator.EnergyCarrier != EnergyCarrierEnum.CooledWater &&
                        (!generator.AdditionalDevice || !generator.AuxilaryEnergyIncluded.GetValueOrDefault()))
                    {
                        // District heat and cooled-water carriers are skipped here, and so are
                        // additional devices whose auxiliary energy is marked as included. Their
                        // W_gen_aux arrays are left as they were.
                        CalculateAuxilaryEnergyUseOtherDevices(generator);
                    }
                }

                // Rekenen t.b.v. warmtekrachtkoppelingen
                CalculateAuxilaryEnergyUsePilotFlames(generator);

                // The pilot-flame result is computed after the other auxiliary energy, so both
                // arrays are final when they are added to the zone.
                for (int month = 0; month < 12; month++)
                {
                    // Both parts are reduced by the zone's floor-area share; the pilot-flame part
                    // is also scaled by f_gebouw.
                    Zone.Heating.W_gen_aux[month] += generator.W_gen_aux[month] * f_rd;
                    // Example: 30 per month of pilot-flame energy with f_gebouw 0.5 and f_rd 0.25
                    // adds 30 * 0.5 * 0.25 = 3.75 to the zone.
                    Zone.Heating.W_gen_aux_fi[month] += generator.W_gen_aux_fi[month] * ClimateZone.HeatingInput.f_gebouw * f_rd;
                }
            }
        }

        private void CalculateAuxilaryEnergyUsePilotFlames(HeatingGenerator Generator)
        {
            // With no pilot flames W_gen_aux_fi is not touched, so any earlier values in it are
            // kept and still added to the zone.
            if (Generator.NumberOfPilotFlames > 0)
            {
                for (int month = 0; month < 12; month++)
                {
                    // Spreads a fixed yearly figure per flame by the month's share of the year's
                    // hours. Example: 2 flames in a month whose t_mi / t_an is 0.085 give 2 * 695
                    // * 0.085 = 118.15.
                    Generator.W_gen_aux_fi[month] = Generator.NumberOfPilotFlames * 695 * (Table17_1.t_mi(month) / Table17_1.t_an());
                }
            }
        }

        private void CalculateAuxilaryEnergyUseBoilersHeatpumps(HeatingGenerator Generator)
        {
            // Devices without a power plug get no formula result; their W_gen_aux keeps its
            // earlier content.
            if (Generator.WithPowerPlug)
            {
                double a = Generator.DeviceConstantA;
                double b = Generator.DeviceConstantB;
                double c = Generator.DeviceConstantC;
                double P_gen_nom = Generator.NominalLoad;

                // If any one of the four device constants is missing or not positive, all four are
                // replaced by defaults. Mixing given and default constants is never allowed.
                if (a <= 0 || b <= 0 || c <= 0 || P_gen_nom <= 0)
                {
                    // Example: a gas boiler installed in 2010 gets a = 87.6, b = 0.132, c = 0.4
                    // and a 24 kW nominal load. An electric heat pump gets a = 43.8, b = 0.132, c
                    // = 0.7 and 3 kW.
                    a = Generator.EnergyCarrier == EnergyCarrierEnum.Gas && Generator.InstallationYear < 2015 ? 87.6 : 43.8;
                    b = 0.132;
                    c = Generator.EnergyCarrier == EnergyCarrierEnum.Gas ? 0.4 : 0.7;
                    P_gen_nom = Generator.EnergyCarrier == EnergyCarrierEnum.Gas ? 24 : 3;
                }

                // The values actually used are stored in the _calc fields, so a report can show
                // when defaults replaced the input.
                Generator.DeviceConstantA_calc = a;
                Generator.DeviceConstantB_calc = b;
                Generator.DeviceConstantC_calc = c;
                Generator.NominalLoad_calc = P_gen_nom;

                if (P_gen_nom <= 0)
                    P_gen_nom = 24;
                // Writes the chosen load back into the generator input when none was given, so
                // later steps that read NominalLoad see a positive value.
                if (Generator.NominalLoad <= 0)
                    Generator.NominalLoad = P_gen_nom;

                for (int month = 0; month < 12; month++)
                {
                    double aantal_apps = 1;
                    // A device count of zero or less is treated as one device, which avoids
                    // dividing by zero.
                    if (Generator.NumberOfDevices > 0)
                        aantal_apps = Generator.NumberOfDevices;
                    // The formula is per device, so the monthly input energy is split over the
                    // devices and the result multiplied back. Example: 3 devices with 900 input
                    // each take 300 through the formula.
                    double E_gen_i = Generator.E_gen_in[month] / aantal_apps;

                    // Formule 9.75 t/m 9.78
                    Generator.W_gen_aux[month] = FormulasHeating.W_H_gen_gi_aux_mi(a, b, c, E_gen_i, P_gen_nom) * aantal_apps;
                }
            }
        }

        private void CalculateAuxilaryEnergyUseOtherDevices(HeatingGenerator Generator)
        {
            // Three fixed contributions: 10 for a device with a power plug, a burner part by
            // carrier, and 10 for thermal solar air heating.
            double W_H_aux_gen_540_on_0 = 0;
            if (Generator.WithPowerPlug)
                W_H_aux_gen_540_on_0 = 10;
            double W_H_aux_gen_540_on_1 = 0;
            // Gas and oil always get 1. Biomass, coal and peat get 10 only when the device is not
            // manually operated. Every other carrier gets 0.
            if (Generator.EnergyCarrier == EnergyCarrierEnum.Gas || Generator.EnergyCarrier == EnergyCarrierEnum.Oil)
            {
                W_H_aux_gen_540_on_1 = 1;
            }
            else if (!Generator.ManuallyOperated)
            {
                if (Generator.EnergyCarrier == EnergyCarrierEnum.Biomass || Generator.EnergyCarrier == EnergyCarrierEnum.Coal || Generator.EnergyCarrier == EnergyCarrierEnum.Peat)
                {
                    W_H_aux_gen_540_on_1 = 10;
                }
            }
            double W_H_gen_old_aux_540_on = 0;
            if (Generator.GeneratorType == HeatingGeneratorTypeEnum.ThermalSolarAirHeating)
                W_H_gen_old_aux_540_on = 10;

            double P_gen_nom = Generator.NominalLoad;
            for (int month = 0; month < 12; month++)
            {
                double t_mi = Table17_1.t_mi(month);
                // Q_gen_out holds the building-scaled output, so dividing by f_gebouw restores the
                // output of the whole system. Example: an output of 400 with f_gebouw 0.5 gives
                // 800. An f_gebouw of zero makes this infinite.
                double Q_H_gen_out_mi = Generator.Q_gen_out[month] * (1.0 / ClimateZone.HeatingInput.f_gebouw);
                double F_gen_pref_mi = Generator.F_gen_pref[month];
                // The minimum modulation is floored at 0.4. An input of 0.3 is therefore used as
                // 0.4, while 0.6 stays 0.6.
                double F_gen_MinMod = Math.Max(0.4, Generator.MinimalModulation);

                // Formule 9.81
                double t_on_gi_mi = FormulasHeating.t_on_gi_mi(Q_H_gen_out_mi, P_gen_nom, F_gen_MinMod, t_mi);

                // Formule 9.80
                Generator.W_gen_aux[month] = FormulasHeating.W_H_aux_gen_mi(Generator.NumberOfDevices, W_H_aux_gen_540_on_0, t_mi,
                    W_H_aux_gen_540_on_1, W_H_gen_old_aux_540_on, P_gen_nom, t_on_gi_mi, ClimateZone.HeatingInput.f_gebouw);

                // With more than one system each system is assumed equal, so the single-system
                // result is scaled up. Example: 3 systems turn 50 into 150.
                if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                {
                    Generator.W_gen_aux[month] *= ClimateZone.HeatingInput.NumberOfSystems;
                }


                // bron invullen ten behoeve van elektriciteitsgebruik warmtepomp
                if (Generator.HeatPumpSourceTemperature == HeatPumpSourceTemperatureEnum.Static ||
                    Generator.HeatPumpSourceTemperature == HeatPumpSourceTemperatureEnum.HeatDemand ||
                    Generator.HeatPumpSourceTemperature == HeatPumpSourceTemperatureEnum.CollectorHeatDemand)
                {
                    double E_gen_corr_Q_H_gen_bron = Generator.Q_gen_out[month] - Generator.E_gen_in[month];

                    if (Generator.HeatPumpSourceTemperature == HeatPumpSourceTemperatureEnum.Static)
                    {
                        // Only ground sources with a static source temperature get the extra
                        // source auxiliary energy. Air and water sources with a static temperature
                        // add nothing here.
                        if (Generator.HeatPumpSource == HeatPumpSourceEnum.Ground) // Ground only
                        {
                            // The value passed on is 16 when the source permit predates 2013 and
                            // 23 otherwise.
                            double HPSource = 16;
                            if (!Generator.HeatPumpSourcePermitPre2013) // Use VBI permit after 2013
                                HPSource = 23.0;

                            double Q_gen_aux_bron = FormulasHeatingV3.Q_gen_aux_bron(E_gen_corr_Q_H_gen_bron, HPSource);

                            // Adds to the formula result above, so the source part is counted on
                            // top of the device part for the same month.
                            Generator.W_gen_aux[month] += Q_gen_aux_bron;
                        }
                    }
                    else
                    {
                        // Voor de wp met groengasbrander wordt  E;gen;corr;Q;H;gen en Q;H;hp;bron;in;mi per maand berekend
                        Generator.Q_HD_hp_in_bron[month] = E_gen_corr_Q_H_gen_bron;
                    }
                }
            }
        }

        private void CalculateAuxilaryEnergyUseStorage(CalculationZone Zone)
        {
            // initialiseren resultaatvelden
            Zone.Heating.W_sto_aux = new double[12];
        }

        public void CalculateAuxilaryEnergyUseDistribution(double SumAg = 0, double DeltaThetaMin = 99)
        {
            // Passing zero or a negative value means the total floor area of all calculation zones
            // is used as the denominator.
            if (SumAg <= 0)
            {
                //zonder zoneberekening alle Ag's bij elkaar optellen
                SumAg = ClimateZone.CalculationZones.Sum(x => x.A_g);
            }

            double Q_H_max_kW = 0;
            double t_op_max = 0;
            int max_month = 0;
            // bepaal H;max     
            bool detT = (DeltaThetaMin >= 98);
            foreach (CalculationZone zone in ClimateZone.CalculationZones)
            {
                double Q_H_nd_max_zi = zone.Heating.Q_nd_Theta.Max();
                // FindIndex returns the first month with the peak value, so when two months tie
                // the earlier one sets both t_op_max and the temperatures read below.
                int maand_max_zi = zone.Heating.Q_nd_Theta.ToList().FindIndex(x => x == Q_H_nd_max_zi);
                // Keeps the largest peak over all zones together with its month's operating time.
                // If every zone's peak is zero or less, Q_H_max_kW, max_month and t_op_max all
                // stay 0.
                if (Q_H_nd_max_zi > Q_H_max_kW)
                {
                    Q_H_max_kW = Q_H_nd_max_zi;
                    max_month = maand_max_zi;
                    t_op_max = ClimateZone.HeatingInput.t_op[max_month];
                }

                if (detT)
                {
                    double Theta_H_supply = zone.Heating.Theta_in[maand_max_zi];
                    double Theta_H_return = zone.Heating.Theta_out[maand_max_zi];
                    // Example: supply 55 and return 45 in the peak month give a spread of 10. With
                    // a starting value of 99, the smallest spread of all zones is what remains.
                    DeltaThetaMin = Math.Min(DeltaThetaMin, Theta_H_supply - Theta_H_return);
                }
            }

            //Correctie voor aantal systemen
            if (ClimateZone.HeatingInput.NumberOfSystems > 1)
            {
                // The peak load is for one of several equal systems. Example: 90 with 3 systems
                // gives 30 per system. The result is scaled back up per zone further down.
                Q_H_max_kW = Q_H_max_kW / ClimateZone.HeatingInput.NumberOfSystems;
            }

            // True only when every zone has a domestic function; an empty zone list also gives
            // true.
            bool domestic = ClimateZone.CalculationZones.All(z => z.IsDomesticFunction);
            // No distribution means no pump energy is calculated here. A set
            // AuxilaryEnergyPumpIncluded decides by its negation. Otherwise the result is true as
            // soon as one generator's efficiency did not come from the tables.
            // CalculateEnergyUseHeating sets Eta_gen_FromTable, so the outcome depends on whether
            // that method ran first.
            bool auxInDistribution = ClimateZone.HeatingInput.Distribution == null ? false :
                (ClimateZone.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded.HasValue ?
                    !ClimateZone.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded.Value :
                    !ClimateZone.HeatingInput.Generators.TrueForAll(x => x.Eta_gen_FromTable));

            // Berekening buiten vaste tabellen om
            if (auxInDistribution)
            {
                // init cirucit length 
                if (ClimateZone.HeatingInput.L_max <= 0)
                {
                    // The circuit length is set only once. A positive L_max is kept on later
                    // calls, so reruns of this method reuse the first length found.
                    if (!domestic && ClimateZone.HeatingInput.Distribution.PipingLengthMaximum > 0)
                    {
                        ClimateZone.HeatingInput.L_max = ClimateZone.HeatingInput.Distribution.PipingLengthMaximum;
                    }
                    else if (domestic && ClimateZone.HeatingInput.IndividualInstallation)
                    {
                        // Individual domestic installations derive the length from the building's
                        // floor count and the total zone area.
                        ClimateZone.HeatingInput.L_max = FormulasHeating.L_max_si(Building.NumberOfFloors, SumAg);
                    }
                    else if (ClimateZone.NumberOfFloors > 0 && ClimateZone.HeatingInput.A_g_si > 0)
                    {
                        ClimateZone.HeatingInput.L_max = FormulasHeating.L_max_si(ClimateZone.NumberOfFloors, ClimateZone.HeatingInput.A_g_si);
                    }
                    else
                    {
                        ClimateZone.HeatingInput.L_max = FormulasHeating.L_max_si(Building.NumberOfFloors, Building.A_g);
                    }
                }

                // determine external pressure loss
                double Delta_p_H_dis_add = DetermineDistributionAdditionalResistance();

                // Formule 9.27
                double Delta_p_H_dis = FormulasHeating.Delta_p_H_dis_si(ClimateZone.HeatingInput.L_max, Delta_p_H_dis_add);

                // f_H_corr respresenteert de mogelijkheid om met regeling de benodigde energie voor verwarming te verlagen. Hiernaast kan het hulpenergiegebruik worden verlaagd door overdimensionering met f <= 1.15
                double f;
                // Systems without hydraulic tuning, or with only pressure control, get a 1.15
                // oversizing factor; all other tuning options use 1.00.
                if (ClimateZone.HeatingInput.HydraulicTuning == HydraulicTuningHeatingEnum.None ||
                    ClimateZone.HeatingInput.HydraulicTuning == HydraulicTuningHeatingEnum.PressureControlled)
                    f = 1.15; // Formule 9.53-54
                else
                    f = 1.00;

                // f_H_corr = f
                double f_H_corr = FormulasHeating.f_H_corr_si(f); // f_H_corr = f

                // Formule 9.50
                double V_dot_H_sys = FormulasHeating.V_H_dis_si(Q_H_max_kW, t_op_max, DeltaThetaMin,
                    ClimateZone.HeatingInput.f_gebouw);

                // Formule 9.52
                double P_H_hydr_dis_test = FormulasHeating.P_H_hydr_dis_si(Delta_p_H_dis, V_dot_H_sys);

                // Formule 9.46
                double f_H_e = 0;
                // A given total pump power takes precedence. Without it, a hydraulic power of 2.5
                // or more uses the one-argument formula, and smaller powers first derive a
                // reference power.
                if (ClimateZone.HeatingInput.Distribution.PumpsTotalPower > 0)
                {
                    f_H_e = FormulasHeating.f_H_e_si(ClimateZone.HeatingInput.Distribution.PumpsTotalPower, P_H_hydr_dis_test);
                }
                else if (P_H_hydr_dis_test >= 2.5)
                {
                    f_H_e = FormulasHeating.f_H_e_si(P_H_hydr_dis_test);
                }
                else
                {
                    double P_H_ref = FormulasHeating.P_H_ref_si(P_H_hydr_dis_test);
                    f_H_e = FormulasHeating.f_H_e_si(P_H_ref, P_H_hydr_dis_test);
                }

                // Formule 9.48
                double epsilon_H_dis = ClimateZone.HeatingInput.Distribution.PumpsAverageEEI; // EII ~ 0.23
                // A missing pump EEI falls back to 0.23, or to 0.25 when the hydraulic power is
                // 2.5 or more.
                if (epsilon_H_dis <= 0)
                {
                    epsilon_H_dis = 0.23;
                    if (P_H_hydr_dis_test >= 2.5)
                        epsilon_H_dis = 0.25;
                }

                // bereken hulpenergie voor ieder rekenzone
                foreach (CalculationZone zone in ClimateZone.CalculationZones)
                {
                    // initialiseren resultaatvelden
                    zone.Heating.W_dis_aux = new double[12];

                    double A_g_zi = zone.A_g;

                    // Formule 9.49
                    double f_H_th = FormulasHeating.epsilon_H_dis_si(f_H_e, epsilon_H_dis);

                    // Each month scales the design hydraulic power by that month's operating time.
                    // The zone's share of the floor area and f_gebouw are then applied.
                    for (int month = 0; month < 12; month++)
                    {
                        // Formule 9.45
                        double P_H_hydr_dis = FormulasHeating.W_H_dis_hydr_si_mi(P_H_hydr_dis_test, ClimateZone.HeatingInput.t_op[month], f_H_corr);

                        // Formule 9.42
                        zone.Heating.W_dis_aux[month] = FormulasHeating.W_H_aux_dis_si(P_H_hydr_dis, f_H_th, A_g_zi, SumAg, ClimateZone.HeatingInput.f_gebouw);

                        // Terugwinbaar dankzij warmteontwikkeling in de pomp
                        double f_rbl = 0.25;  // Fractie warmte van de pomp dat teruggewonnen kan worden
                        // The recoverable and unrecoverable pump-heat parts are taken from the
                        // per-system value, before the multiplication below.
                        zone.Heating.Q_dis_aux_rbl[month] = FormulasHeating.Q_H_dis_aux_rbl_zi_mi(f_rbl, zone.Heating.W_dis_aux[month]);
                        zone.Heating.Q_dis_aux_rvd[month] = FormulasHeating.Q_H_dis_aux_rvd_zi_mi(f_rbl, zone.Heating.W_dis_aux[month]);

                        // Bij collectieve systemen (ook nieuwbouw zonder ketelhuis) wordt hulpenergie nog in verdeelsysteem geteld. Verdeelsysteem is hierbij gedefineerd als alles tussen opwekker tot radiator/convector.
                        if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                        {
                            // The multiplication happens after the recoverable parts are stored,
                            // so Q_dis_aux_rbl and Q_dis_aux_rvd stay per system while W_dis_aux
                            // covers all systems.
                            zone.Heating.W_dis_aux[month] *= ClimateZone.HeatingInput.NumberOfSystems;
                        }
                    }
                }
            }
        }

        private double DetermineDistributionAdditionalResistance()
        {
            double Delta_p_z = 0;
            // Returns zero when there is no distribution, or when every emitter is a floor
            // radiator in the floor. Because All is true on an empty list, an empty emitter list
            // returns zero as well.
            if (ClimateZone.HeatingInput.Distribution == null || ClimateZone.HeatingInput.Emission.Emitters.All(e => e.EmitterType == EmitterTypeEnum.FloorRadiatorPartInFloor))
            {
                return Delta_p_z;
            }

            double Delta_Delta_p_z_emt = 0;
            List<EmitterTypeEnum> highDropoff = new List<EmitterTypeEnum>() { EmitterTypeEnum.SurfaceHeatingCoolingCeilingRoof,
                                EmitterTypeEnum.SurfaceHeatingCoolingFloor, EmitterTypeEnum.SurfaceHeatingCoolingWall };
            // Emitter types in neither list add nothing, so they cannot raise the maximum above
            // zero.
            List<EmitterTypeEnum> normalDropoff = new List<EmitterTypeEnum>() { EmitterTypeEnum.RadiatorFanConvector,
                    EmitterTypeEnum.RadiatorPanel};
            foreach (HeatingEmitter emitter in ClimateZone.HeatingInput.Emission.Emitters)
            {
                double Delta_Delta_p_z_zi = 0;
                if (highDropoff.Contains(emitter.EmitterType))
                {
                    // voor Betontabs  Delta_T = 10 graden bij 30/26, voor vloer 7.5
                    Delta_Delta_p_z_zi = 4.5;
                }
                else if (normalDropoff.Contains(emitter.EmitterType))
                {
                    // voor dubbele radiator met V-groeven is Delta_T 10 graden bij 70/50
                    Delta_Delta_p_z_zi = 2;
                }
                // Only the emitter with the largest value counts. Example: a floor surface system
                // (4.5) next to panel radiators (2) gives 4.5, not 6.5.
                Delta_Delta_p_z_emt = Math.Max(Delta_Delta_p_z_emt, Delta_Delta_p_z_zi);
            }

            // Hierboven is bepaald voor welk emissiesysteem Delta_Delta_p_z_emt het grootst is. Dit wordt bij Delta_p_z opgeteld.
            double Delta_T_z_zi = ClimateZone.HeatingInput.Emission.DesignSupplyTemperature - ClimateZone.HeatingInput.Emission.DesignReturnTemperature;
            // The main-circuit spread is 20 unless a generator changes it. Any district-heat or
            // cooled-water carrier sets it to the emission design spread. Failing that, any heat
            // pump or thermal solar air heating sets it to 10.
            double Delta_T_z_top = 20; // default is p= 0.7 o.b.v. design 75/55 (in p= 0.9 was at 70/50)
            if (ClimateZone.HeatingInput.Generators.Count(g => g.EnergyCarrier == EnergyCarrierEnum.HeatPDD || g.EnergyCarrier == EnergyCarrierEnum.CooledWater) > 0)
            {
                Delta_T_z_top = Delta_T_z_zi;
            }
            else if (ClimateZone.HeatingInput.Generators.Count(g => g.GeneratorType == HeatingGeneratorTypeEnum.HeatPump || g.GeneratorType == HeatingGeneratorTypeEnum.ThermalSolarAirHeating) > 0)
            {
                Delta_T_z_top = 10;
            }

            double Delta_p_z_Delta_T = 0;
            // Three cases by spread. Example: design 40/35 gives a spread of 5; with a heat pump
            // (top 10) both are at most 10 and the first formula applies. The same spread with a
            // boiler (top 20) takes the second formula. A 70/50 design (spread 20) takes the last.
            if(Delta_T_z_top <= 10 && Delta_T_z_zi <= 10)
            {
                Delta_p_z_Delta_T = FormulasHeatingV2.Delta_p(Delta_T_z_zi); // toepassing van Tabel 9.30
            }  
            else if (Delta_T_z_top > 10 && Delta_T_z_zi <= 10)
            {
                // Voor gebouw met hoge dT in hoofdkring (bv +-20 graden Delta_T bij stadsverwarming) d=angen slechts enkele gebouwen uit de wijk. Dan geldt niet Tabel 9.30, maar toepassing van Formule 9.20. Bij Formule 9.20 is L = +-80m:
                Delta_p_z_Delta_T = FormulasHeatingV2.Delta_p(Delta_T_z_zi, Delta_T_z_top); // toepassing van Formule 9.20
            }
            else
            {
                // toepassing van Formule 9.21
                Delta_p_z_Delta_T = FormulasHeating.Delta_p(Delta_T_z_zi);
            }

            // Each heat-flow meter adds 10. Example: 2 meters add 20.
            double Delta_Delta_p_z_ha = ClimateZone.HeatingInput.Distribution.HeatFlowMeters * 10;

            // Example: emitter value 2, spread value 7 and one meter give 2 + 7 + 10 = 19.
            return Delta_Delta_p_z_emt + Delta_p_z_Delta_T + Delta_Delta_p_z_ha;
        }

        private void CalculateAuxilaryEnergyUseEmission(CalculationZone Zone, double SumAg)
        {
            // initialiseren resultaatvelden
            Zone.Heating.W_em_aux = new double[12];

            // Formule 9.24 'P;H;fan;zi'
            double P_fan_em_zi = ClimateZone.HeatingInput.Emission.Emitters.Sum(e => e.FanPower) * Zone.A_g / SumAg;

            for (int month = 0; month < 12; month++)
            {
                // t_op must already hold the months' operating times, which CalculateOperatingTime
                // writes; otherwise the fan energy is computed on stale or zero hours.
                double t_op = ClimateZone.HeatingInput.t_op[month];
                Zone.Heating.W_em_aux[month] = FormulasHeating.W_fan_em_zi_mi(P_fan_em_zi, t_op);
            }
        }

        #endregion Auxilary energy use

        #region Node input

        /// <summary>
        /// Calculates the node input balance for all relevant calculation zones in the climate zone.
        /// </summary>
        public void CalculateNodeInput()
        {
            // Each zone's node input is computed on its own, but the solar step inside adds to
            // climate-zone totals on every call.
            foreach (CalculationZone zone in ClimateZone.CalculationZones)
            {
                CalculateNodeInput(zone);
            }
        }


        /// <summary>
        /// The heat-pump check reads only climate-zone data, so it gives the same answer for every
        /// zone. When it passes, each zone in turn goes through the full three-pass recalculation.
        /// Each pass changes shared ventilation inputs that later zones then read.
        /// </summary>
        public void RecalculateHeatingDemand(bool UseMWA, bool Use_T_i_fl)
        {
            // Recalculate sum of nodeoutputs
            foreach (var zone in ClimateZone.CalculationZones)
            {
                if (ClimateZone.HeatingInput.P_hp_pr_Theta.Sum() > 0)
                {
                    // Recalculate filling of node inputs with heat pump
                    RecalculateHeatingDemand(ClimateZone, zone, UseMWA, Use_T_i_fl);
                }
            }
        }

        #endregion Node input

        #region Energy use

        public void CalculateEnergyUseHeating()
        {
            // Sorting by efficiency first means that, within each priority type below, the most
            // efficient generator comes first, because Where keeps the order of its source.
            List<HeatingGenerator> SystemGenerators = ClimateZone.HeatingInput.Generators.OrderByDescending(x => x.Eta_gen).ToList();

            List<HeatingGeneratorTypeEnum> PriorityTypes = new List<HeatingGeneratorTypeEnum>() {
                HeatingGeneratorTypeEnum.HeatPump,
                HeatingGeneratorTypeEnum.ThermalSolarAirHeating,
                HeatingGeneratorTypeEnum.CogenerationSystem,
                HeatingGeneratorTypeEnum.Boiler,
                HeatingGeneratorTypeEnum.ElectricHeater,
                HeatingGeneratorTypeEnum.DistrictHeatingExchanger,
                HeatingGeneratorTypeEnum.DistrictCoolingExchanger,
                HeatingGeneratorTypeEnum.PhotovoltaicThermalPanel,  // Niet goed gedefinieerd in NTA 8800, ik neem aan dit prio 5
                HeatingGeneratorTypeEnum.IRHeater,                 // Overige opwekkers
            };

            // Generators whose type is not in the priority list are never added, so they take no
            // share of demand and get no energy input.
            List<HeatingGenerator> PrioritisedGenerators = new List<HeatingGenerator>();
            foreach (HeatingGeneratorTypeEnum PriorityType in PriorityTypes)
            {
                // geef alle warmtepompen prio 1, etc..
                PrioritisedGenerators.AddRange(SystemGenerators.Where(x => x.GeneratorType == PriorityType));
            }

            //Totale nodevraag van alle rekenzones bepalen
            double Phi_H_sys_tot = FormulasHeating.Phi_H_tot(ClimateZone.CalculationZones.Sum(x => x.Heating.Q_nod_input.Sum()));

            //Totale opgegeven vermogen van het geheel van de warmteopwekkers
            double P_gen_htot = 0;
            // When a renovation generator was added, the required power counts as fully covered.
            // The shortfall below is then zero and no extra generator is created.
            if (ClimateZone.HeatingInput.RenovationGeneratorAdded)
            {
                P_gen_htot = Phi_H_sys_tot;
            }
            else
            {
                // If not all generators listed, make up extra generator
                // Opgegeven vermogen van de warmteopwekkers van het systeem
                P_gen_htot = PrioritisedGenerators.Sum(y => y.NominalLoad); // kW
            }

            // Calculate the total power
            double P_gen_ht = Phi_H_sys_tot - P_gen_htot;
            // An extra generator is added only when some nominal load was given and the total
            // falls short. It copies the last, lowest-priority generator and takes the shortfall
            // as its load. Example: 30 required against 20 declared adds a generator of 10. Last()
            // is safe here because a positive total needs at least one generator.
            if (P_gen_htot > 0 && P_gen_ht > 0)
            {
                // add extra generter
                HeatingGenerator generator = new HeatingGenerator(PrioritisedGenerators.Last());
                generator.Description = "Extra fictional generator";
                generator.NominalLoad = P_gen_ht;
                PrioritisedGenerators.Add(generator);
            }

            double[] F_sys_sum_max_mi = new double[12];

            // The shares are set in priority order, so each generator's preferred fraction is
            // compared with the sum left by earlier ones.
            foreach (HeatingGenerator generator in PrioritisedGenerators)
            {
                // standaardwaarden
                if (generator.Eta_gen <= 0)
                {
                    // One domestic zone is enough for the domestic efficiency tables to apply.
                    bool domestic = ClimateZone.CalculationZones.Any(z => z.IsDomesticFunction);

                    generator.Eta_gen = DetermineGeneratorEfficiency(ClimateZone.HeatingInput, generator, domestic);
                    // The flag tells CalculateAuxilaryEnergyUseDistribution that a table value was
                    // used, which switches on its own pump calculation.
                    generator.Eta_gen_FromTable = true;
                }

                //Aandeel van deze opwekker in de totaal vereiste rendementstoeslag
                generator.Beta_gen = 1;

                // Opgegeven vermogen
                if (P_gen_htot > 0)
                {
                    //Aandeel van dit toestel in het totale hier jaargemiddeld in rekening gebrachte opgegeven ketelvermogen
                    if (ClimateZone.HeatingInput.RenovationGeneratorAdded)
                    {
                        // Example without renovation: loads 10 and 20 with a total of 30 give
                        // shares of 0.333 and 0.667. With renovation the load is first multiplied
                        // by f_gebouw, and the total is the required power.
                        generator.Beta_gen = (generator.NominalLoad * ClimateZone.HeatingInput.f_gebouw) / P_gen_htot;
                    }
                    else
                    {
                        generator.Beta_gen = (generator.NominalLoad) / P_gen_htot;
                    }
                }

                // Starten berekening 
                for (int month = 0; month < 12; month++)
                {
                    double F_sys_pref_mi;
                    // Voor ieder toestel wordt berekend welk deel van het totale op enig moment gevraagd warmtevermogen wordt geleverd. Formule 9.57
                    if (generator.F_gen > 0 && generator.F_gen <= 1)
                    {
                        F_sys_pref_mi = generator.F_gen;
                    }
                    else
                    {
                        F_sys_pref_mi = Table9_23.f_H_gen_i_mi(generator.Beta_gen, month);
                    }

                    // Het per toestel gebruikte aandeel van het totale vermogen worden eerst in volgorde bovenaan gebruikte capaciteit berekend.  Daarna worden deze op gelijke wijze toegenomen voor de teruggeschakelde volgende toestellen. Formule 9.59-60
                    if (F_sys_sum_max_mi[month] <= 0 || 1 - F_sys_sum_max_mi[month] >= F_sys_pref_mi && F_sys_pref_mi > 0)
                    {
                        generator.F_gen_pref[month] = F_sys_pref_mi;
                    }
                    else
                    {
                        generator.F_gen_pref[month] = 1 - F_sys_sum_max_mi[month];
                    }
                    F_sys_sum_max_mi[month] = F_sys_pref_mi;
                }
            }

            double A_g_tot = ClimateZone.CalculationZones.Sum(x => x.A_g);

            for (int month = 0; month < 12; month++)
            {
                // Running sum of what the generators before this one already supply this month.
                double Q_H_hp_mi_in = 0;

                // Warmteafgifte
                double Q_H_nd_mi_sum = ClimateZone.CalculationZones.Sum(x => x.Heating.Q_nod_input[month]);  //Formule 9.55
                foreach (HeatingGenerator generator in PrioritisedGenerators)
                {
                    EnergyCarrierEnum enCar = generator.EnergyCarrier;

                    // Uitreden van de opwekkers volgens de volgorde bovenaan en het gebruik van de maximale capaciteiten in berekening nemend mits de prioriteit dit zondert. Dit wordt toegepast tot er niet meer gecompenseerd kan worden. Formule 9.56
                    double Q_H_mi_in_corr = Q_H_nd_mi_sum - Q_H_hp_mi_in;
                    // Each generator supplies its preferred share of the month's demand, but never
                    // more than is still left. Example: demand 1000 with a heat pump at 0.6 gives
                    // 600; a boiler at 1.0 then gets min(400, 1000) = 400.
                    double Q_H_gen_pref_mi = generator.F_gen_pref[month] * Q_H_nd_mi_sum;
                    generator.Q_gen_out[month] = Math.Min(Q_H_mi_in_corr, Q_H_gen_pref_mi);
                    Q_H_hp_mi_in += generator.Q_gen_out[month];

                    double f_prac = 1;
                    // Generators flagged for it have their efficiency reduced by a practical
                    // factor of 0.95.
                    if (generator.Use_f_prac)
                    {
                        f_prac = 0.95;
                    }

                    // Hulpenergie piloot-vlam is hier ver of onverwarmd ruimte bijgeteld maakt niet uit

                    generator.E_gen_in[month] = FormulasHeating.E_H_gen_gi_cr_j_mi_in(generator.Q_gen_out[month], generator.Eta_gen, f_prac);

                    foreach (CalculationZone zone in ClimateZone.CalculationZones)
                    {
                        // Zone share of the floor area. With several systems it is multiplied up,
                        // so the per-system values reach each zone as totals for all systems.
                        double f_gr_zi = zone.A_g / A_g_tot;

                        if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                        {
                            f_gr_zi *= ClimateZone.HeatingInput.NumberOfSystems;
                        }

                        // bij warmtepompen worden de verliezen binnen de omhulling apart opgeteld bij de interne warmtewinsten (ISSO57)
                        if (generator.GeneratorType == HeatingGeneratorTypeEnum.HeatPump || generator.GeneratorType == HeatingGeneratorTypeEnum.ThermalSolarAirHeating)
                        {
                            // A declared annual renewable amount is spread by the month's share of
                            // the year's hours and replaces the formula for this generator.
                            if (generator.AnnualRenewableEnergy > 0)
                            {
                                // generator met jaargemiddeld bekendgemaakte verbruik, ISSO57 2008 - 10.3.3 % op dagbasis t_mi/t_an  eenvoudig berekenen
                                zone.Heating.Q_hp_in[month] += generator.AnnualRenewableEnergy * (Table17_1.t_mi(month) / Table17_1.t_an()) * f_gr_zi;
                            }
                            else if (generator.HeatPumpSource == HeatPumpSourceEnum.Air || generator.HeatPumpSource == HeatPumpSourceEnum.CombinedGroundAir ||
                                  generator.HeatPumpSource == HeatPumpSourceEnum.Ground ||
                                  generator.HeatPumpSource == HeatPumpSourceEnum.Water)
                            {
                                // gefactoriseerde formule, let op dubbele factoren met elkaar verrekend
                                if (generator.HeatPumpSourceTemperature != HeatPumpSourceTemperatureEnum.HeatDemand
                                    && generator.HeatPumpSourceTemperature != HeatPumpSourceTemperatureEnum.CollectorHeatDemand)
                                {
                                    double F_gen_in = 1;
                                    double gen_eta = generator.Eta_gen * f_prac;
                                    zone.Heating.Q_hp_in[month] += FormulasTotal.Q_H_hp_mi_in(generator.Q_gen_out[month], gen_eta, F_gen_in) * f_gr_zi;
                                }
                            }
                        }

                        // bijhouden input energie
                        if (!zone.Heating.E_ci.ContainsKey(enCar))
                        {
                            zone.Heating.E_ci.Add(enCar, new double[12]);
                        }
                        zone.Heating.E_ci[enCar][month] += generator.E_gen_in[month] * f_gr_zi;
                    }
                }
            }
        }

        #endregion Energy use

        #region Private methods

        private void CalculateNodeInput(CalculationZone Zone)
        {
            //Voorbereidingen
            double DeltaTheta = Zone.Heating.Delta_Theta_int_inc;

            for (int month = 0; month < 12; month++)
            {
                double Q_H_nd = Zone.Heating.Q_nd[month];

                //Correctie voor aantal systemen
                if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                {
                    // Node input is computed for one system; the later steps multiply results back
                    // by the number of systems where they need totals.
                    Q_H_nd = Q_H_nd / ClimateZone.HeatingInput.NumberOfSystems;
                }

                // Warmtevraag
                double Theta_int_inc = FormulasHeating.Theta_H_int_inc_zi(Zone.Heating.Theta_int_set[month], DeltaTheta); // Formule 9.6
                // Monthly mean outdoor temperature from the climate table.
                double Theta_e = Table17_1.Theta_e_avg_mi(month); // Formule 9.7 'Theta;e;avg;mi'

                // Formule 9.4 'Q;H;em;ls;zi;mi'
                Zone.Heating.Q_em_ls[month] = FormulasHeating.Q_H_em_ls_zi_mi(Q_H_nd, DeltaTheta, Theta_int_inc, Theta_e);

                // Formule 9.1 'Q;H;em;in;zi'
                Zone.Heating.Q_em_in[month] = FormulasHeating.Q_H_em_in_zi_si_mi(Q_H_nd, Zone.Heating.Q_em_ls[month]);

                // distributie naar een meteorbesturing
                double Q_H_em_in = Zone.Heating.Q_em_in[month];
                // Q_dis_ls must be filled by CalculateRecoverableLosses before this runs, and
                // Q_dis_aux_rvd by the distribution auxiliary step.
                double Q_H_dis_ls = Zone.Heating.Q_dis_ls[month];
                Zone.Heating.Q_dis_in[month] = FormulasHeating.Q_H_dis_in_zi_si_mi(Q_H_em_in, Q_H_dis_ls, Zone.Heating.Q_dis_aux_rvd[month]);
            }

            for (int month = 0; month < 12; month++)
            {
                double Q_H_nve_in_mi = Zone.Ventilation.Heating.Q_AHU_in_req[month];
                double Q_H_hum_zi_mi = Zone.Humidification.Q_H_hum_zi_mi[month];
                // Reads the building's hot-water generator input, so the hot-water calculation
                // must already have filled it for all months.
                double Q_H_gen_in_prac_BWP = Building.HotWater.E_W_gen_in_prac_BWP[month];
                double Q_H_bu_in_zi_mi = 0; // Pilotvlam in theorie afgeschaft.

                // formule 9.2 'Q;H;nod;out;zi'
                Zone.Heating.Q_nod_out[month] = FormulasHeating.Q_H_nod_out(Zone.Heating.Q_dis_in[month], Q_H_nve_in_mi, Q_H_hum_zi_mi, Q_H_gen_in_prac_BWP,
                    Q_H_bu_in_zi_mi);

                // Node losses are fixed at zero here, before the solar step reads them.
                Zone.Heating.Q_nod_ls[month] = 0;
            }

            // 9.2.5.14 toepassing van collectoren
            CalculateSolarEnergyHeating();

            for (int month = 0; month < 12; month++)
            {
                Zone.Heating.Q_nod_gns[month] = FormulasHeatingV2.Q_ren_sol_prac_si_mi(Zone.Heating.Q_nod_out[month],
                    Zone.Heating.Q_nod_ls[month], ClimateZone.HeatingInput.Q_H_ren[month]);

                // Node input equals output plus node losses minus solar gains, as the helper
                // combines these three monthly values.
                Zone.Heating.Q_nod_input[month] = FormulasHeating.Q_H_nod_in(Zone.Heating.Q_nod_out[month],
                    Zone.Heating.Q_nod_ls[month], Zone.Heating.Q_nod_gns[month]);
            }
        }

        private void CalculateSolarEnergyHeating()
        {
            foreach (SolarWaterHeater sys in ClimateZone.HeatingInput.SolarWaterHeaters)
            {
                // Only systems that serve space heating give solar heat here; other solar water
                // heaters are skipped.
                if (sys.TypeOfSolarWaterHeaterSystem == TypeOfSolarWaterHeaterSystem.SWHSystem4_SpaceHeating)
                {
                    #region incidentie-hoek IAM

                    double[] IAM_Pol = new double[12];

                    // Without a valid inclination and orientation all monthly irradiation values
                    // stay zero, so the system yields no useful collector gain.
                    if (sys.Inclination <= 180 && sys.Orientation != OrientationEnum.None)
                    {
                        for (int month = 0; month < 12; month++)
                        {
                            IAM_Pol[month] = Table17_2.Isol_mi(month, sys.Inclination, sys.Orientation);
                        }
                    }

                    #endregion "incidentie-hoek IAM"
                    #region deelvariabelen H_sol

                    double f_gebouw = ClimateZone.HeatingInput.f_gebouw;
                    double f_PE_col = 1;
                    double a_1 = Table13_14.a1(sys.TypeOfCollector);
                    double a_2 = Table13_14.a2(sys.TypeOfCollector);
                    double H_sol_loop_p = FormulasHotWater.H_loop_p(5, 0.5, sys.SurfaceOfTheCollector, f_PE_col);
                    double eta_o = Table13_14.eta_o(sys.TypeOfCollector);
                    double H_sol_s_sto_hx = FormulasHotWater.H_s_sto_hx(100, sys.SurfaceOfTheCollector, f_PE_col);
                    double f_eta_loss_before_water = 0.9; // Table 13.10
                    double f_aux = FormulasHotWater.f_aux(1.0, sys.V_sto_bu, sys.V_sto_tot);

                    // A given storage loss is rounded up by AfrondenVolgensBijlageJNaarBoven.
                    // Without one, the loss is derived from the energy label and the total volume.
                    double H_sol_sto_ls_tot = sys.H_sto_ls_tot;
                    if (H_sol_sto_ls_tot <= 0)
                    {
                        double S_ls = FormulasHotWater.S_sto_ls_conn(0, Table13_9.S_sto_ls(sys.EnergyLabel, sys.V_sto_tot));
                        H_sol_sto_ls_tot = FormulasHotWater.H_sto_ls_tot(S_ls);
                    }
                    else
                    {
                        H_sol_sto_ls_tot = H_sol_sto_ls_tot.AfrondenVolgensBijlageJNaarBoven();
                    }
                    double khem50 = Table13_14.khem50(sys.TypeOfCollector);

                    double A_col_N_Vsto = 0;
                    // A storage volume of zero or less leaves the area-to-volume ratio at zero
                    // instead of dividing by zero.
                    if (sys.V_sto_tot > 0)
                    {
                        A_col_N_Vsto = sys.SurfaceOfTheCollector / sys.V_sto_tot;
                    }

                    // needed for PVT calc
                    ClimateZone.ProductionInput.Acol_N_Vsto = A_col_N_Vsto;
                    double f_PVT_th = Table13_16.f_PVT_th(A_col_N_Vsto, sys.PvtSystem);

                    // variant 1
                    double P_sol_pmp = FormulasHotWater.P_sol_pmp(Table13_11.P_sol_pmp_std(), Table13_11.P_sol_pmp_area(), sys.SurfaceOfTheCollector, f_PE_col);
                    double t_off_pmp = 2000;
                    #endregion "deelvariabelen H_sol"
                    #region calculaties per maand

                    for (int month = 0; month < 12; month++)
                    {
                        // The heat to deliver this month is this climate zone's node output plus
                        // the node losses of every zone in the building.
                        double Q_H_nd_ls_zi_mi = ClimateZone.CalculationZones.Sum(x => x.Heating.Q_nod_out[month])
                            + Building.ClimateZones.SelectMany(x => x.CalculationZones).Sum(y => y.Heating.Q_nod_ls[month]);

                        // Months with no demand are skipped, so sys.Q_H_ren keeps its earlier
                        // value for those months and nothing is added to the totals.
                        if (Q_H_nd_ls_zi_mi > 0)
                        {
                            // variant uit file VerwarmingWarmtevraagV2019109.xls
                            double F_sh_ob_mi = Table17_3.F_sh_ob_mi(month, "P", sys.Obstruction, sys.Orientation, sys.Inclination, 0);

                            double Q_W_dis_pv1 = ClimateZone.HotWaterInput.Sum(h => h.Q_W_dis[month]);
                            double f_H_use = 1;
                            if (sys.TypeOfSolarWaterHeaterSystem == TypeOfSolarWaterHeaterSystem.SWHSystem4_SpaceHeating)
                            {
                                // Splits the collector between space heating and hot water by the
                                // two demands. This sets the area, storage loss and volume used
                                // for heating below.
                                f_H_use = FormulasHotWater.f_H_use_mi(Q_H_nd_ls_zi_mi, Q_W_dis_pv1);
                            }

                            double A_H_sol = FormulasHotWater.A_H_sol_mi(f_H_use, sys.SurfaceOfTheCollector, f_PE_col);
                            double Q_H_sol_loop_hdr = FormulasHotWater.H_H_loop(a_1, a_2, H_sol_loop_p, A_H_sol);
                            double Theta_e_avg = Table17_1.Theta_e_avg_mi(month);
                            double P_H_ref = ClimateZone.HeatingInput.Emission.DesignReturnTemperature;
                            double theta_H_ref = FormulasHotWater.theta_H_ref(P_H_ref);
                            // Uses the first calculation zone's setpoint and the first hot-water
                            // input. These lists must not be empty, or indexing throws.
                            double Theta_H_set_zi = ClimateZone.CalculationZones[0].Heating.Theta_int_set[month];
                            double H_sol_sto_ls = FormulasHotWater.H_H_sto_ls(f_H_use, H_sol_sto_ls_tot);
                            double V_sto_tot = FormulasHotWater.V_W_sto_tot(f_H_use, sys.V_sto_tot);
                            double V_sto_sol = FormulasHotWater.V_H_sto_sol(V_sto_tot, f_aux, sys.TypeOfSolarWaterHeater);
                            double f_H_sto = FormulasHotWater.f_H_sto_mi(A_H_sol, V_sto_sol);
                            double Q_W_bu_sto_ls = ClimateZone.HotWaterInput[0].Q_W_bu_sto_ls[month];
                            double Q_H_sol_ls_us = FormulasHotWater.Q_H_sol_ls_us_mi(Q_H_nd_ls_zi_mi, f_gebouw, Q_W_bu_sto_ls);

                            double X_H_sol = FormulasHotWater.X_H_mi(A_H_sol, Q_H_sol_loop_hdr, f_eta_loss_before_water, theta_H_ref,
                                Theta_e_avg, f_H_sto, Table17_1.t_mi(month), Q_H_sol_ls_us);

                            double Y_H_sol = FormulasHotWater.Y_H_mi(A_H_sol, khem50, eta_o, f_eta_loss_before_water, IAM_Pol[month], F_sh_ob_mi,
                                Table17_1.t_mi(month), Q_H_sol_ls_us);

                            double Q_H_ren = 0;
                            double Q_sol_tmp = FormulasHotWater.Q_H_sol_tmp_mi(1.08, X_H_sol, Y_H_sol, Table13_15.waterStorage('a'),
                                Table13_15.waterStorage('b'), Table13_15.waterStorage('c'), Table13_15.waterStorage('d'), Table13_15.waterStorage('e'),
                                Table13_15.waterStorage('f'), Q_H_sol_ls_us);

                            double Q_sol_sto_ls = 0;
                            // When the temporary yield is zero or less, the renewable heat stays
                            // zero and no storage loss is computed.
                            if (Q_sol_tmp > 0)
                            {
                                double f_sol_tmp = FormulasHotWater.f_H_tmp_mi(Q_sol_tmp, Q_H_sol_ls_us);
                                Q_sol_sto_ls = FormulasHotWater.Q_H_sol_sto_ls_mi(H_sol_sto_ls, V_sto_sol, V_sto_tot, Theta_H_set_zi, P_H_ref,
                                    f_sol_tmp, Theta_H_set_zi, Table17_1.t_mi(month));
                                double Q_H_sol_out_mi = FormulasHotWater.Q_H_sol_out_mi(Q_sol_tmp, Q_sol_sto_ls);
                                Q_H_ren = FormulasHotWater.Q_H_ren_si_mi(Q_H_sol_out_mi);
                            }

                            // The yield is scaled by f_gebouw, a 0.95 factor and the PVT thermal
                            // factor, then stored per system and added to the climate-zone total.
                            sys.Q_H_ren[month] = FormulasHotWater.Q_H_ren_prac_si_soli_mi(f_gebouw, 0.95, Q_H_ren, f_PVT_th);

                            ClimateZone.HeatingInput.Q_H_ren[month] += sys.Q_H_ren[month];

                            double P_H_sol_pmp = FormulasHotWater.P_H_sol_pmp(f_H_use, P_sol_pmp);
                            double t_H_aux = FormulasHotWater.t_H_aux_mi(IAM_Pol, IAM_Pol[month], t_off_pmp);
                            double W_H_aux_sol_th_zi = 0;

                            double W_H_aux_sol = FormulasHotWater.W_H_aux_sol_mi(P_H_sol_pmp, t_H_aux);
                            double W_W_aux_sol_tot_si = FormulasHotWater.W_W_aux_soli_tot_si_mi(f_gebouw, W_H_aux_sol_th_zi, W_H_aux_sol);

                            // The solar pump energy is added to the building's hot-water auxiliary
                            // array, not to heating, and builds up on each call.
                            Building.HotWater.W_aux_sol[month] += W_W_aux_sol_tot_si;
                        }
                    }
                    #endregion "calculaties per maand"
                }
            }
        }

        private double DetermineGeneratorEfficiency(HeatingSystem System, HeatingGenerator Generator, bool DomesticFunction)
        {
            // A known efficiency is returned as is; defaults are only looked up when none was
            // given.
            if (Generator.Eta_gen > 0)
                return Generator.Eta_gen;

            // warmtepompboilers en elektrische boilers hoeven we verder niet te beschouwen 
            if (Generator.EnergyCarrier == EnergyCarrierEnum.HeatPDD ||
                Generator.EnergyCarrier == EnergyCarrierEnum.CooledWater)
                return 1;

            switch (Generator.GeneratorType)
            {
                case HeatingGeneratorTypeEnum.DistrictHeatingExchanger:
                case HeatingGeneratorTypeEnum.DistrictCoolingExchanger:
                case HeatingGeneratorTypeEnum.ElectricHeater:
                case HeatingGeneratorTypeEnum.Boiler:
                case HeatingGeneratorTypeEnum.CogenerationSystem:
                    // Rendementsbepaling warmteopwekker

                    bool temp_per_ontwerp_45C = Table9_26.IsLT(System.Emission.DesignSupplyTemperature, System.Emission.DesignReturnTemperature);
                    // Gas and oil cogeneration use a table keyed by electric power, improved
                    // design, installation from 2006 on, and low-temperature design. Gas and oil
                    // boilers and others use the boiler table.
                    if (Generator.EnergyCarrier == EnergyCarrierEnum.Gas || Generator.EnergyCarrier == EnergyCarrierEnum.Oil)
                    {
                        bool Z_ketel = Generator.AdditionalDevice;
                        if (Generator.GeneratorType == HeatingGeneratorTypeEnum.CogenerationSystem)
                        {
                            double P_nom = Generator.ElectricPower;
                            bool postBuildYear2006 = Generator.InstallationYear >= 2006;
                            return Table9_31.epsilon_chp_th(P_nom, Generator.ImprovedDesign, postBuildYear2006, temp_per_ontwerp_45C);
                        }
                        else
                            return Table9_25.eta_H_gen(Generator.GeneratorType, Generator.BoilerType, System.IndividualInstallation, Generator.InsideThermalEnvelope,
                                temp_per_ontwerp_45C, Z_ketel);
                    }
                    else if (Generator.EnergyCarrier == EnergyCarrierEnum.Coal || Generator.EnergyCarrier == EnergyCarrierEnum.Peat)
                        return Table9_30.eta_H_gen(Generator.HeaterType, Generator.InsideThermalEnvelope);
                    else if (Generator.EnergyCarrier == EnergyCarrierEnum.Electricity)
                        return Table9_27V3.COP_gi_mi(Generator, System.Emission.DesignSupplyTemperature, 1, false);
                    else
                        return 0.1;

                case HeatingGeneratorTypeEnum.PhotovoltaicThermalPanel:
                case HeatingGeneratorTypeEnum.HeatPump:
                case HeatingGeneratorTypeEnum.ThermalSolarAirHeating:
                    if (DomesticFunction && System.IndividualInstallation)
                    {
                        // All is true on an empty list, so a system without emitters is treated as
                        // floor heating here.
                        bool floorHeating = System.Emission.Emitters.All(e => e.EmitterType == EmitterTypeEnum.FloorRadiatorPartInFloor);
                        return Table9_27V3.COP_gi_mi(Generator, System.Emission.DesignSupplyTemperature, 1, floorHeating);
                    }
                    else
                    {
                        return Table9_29V3.COP_gi_mi(Generator, System.Emission.DesignSupplyTemperature);
                    }
                default:
                    // Types outside both groups get 0. CalculateEnergyUseHeating then stores that
                    // 0 as a table value.
                    return 0;
            }
        }

        #endregion Private methods

        #region Recoverable losses

        public void CalculateRecoverableLosses()
        {
            double Sum_A_g_zi = ClimateZone.CalculationZones.Sum(x => x.A_g);
            foreach (CalculationZone zone in ClimateZone.CalculationZones)
            {
                double L_zi, L_j, Psi_zi, Psi_j;
                // The piping lengths and heat-loss coefficients are computed once per zone and
                // used for all months.
                CalculatePipingLengths(zone, Sum_A_g_zi, out L_zi, out L_j, out Psi_zi, out Psi_j);

                // in NTA wordt overal 1 bij 'f_gebouw' gebruikt en dit wordt in de beregeningen later gecalculeerd
                double f_gebouw = 1;
                double theta_H_supply_ctr = 13;  //	Gemiddelde temperatuur controle+leidinginfulsolatie;
                double[] Theta_H_sys_av_zi_mi = new double[12];
                double[] Theta_int_calc = new double[12];

                // Per maand bepaling circulatieverliezen
                for (int month = 0; month < 12; month++)
                {
                    List<double> Q_H_dis_ls = new List<double>();
                    List<double> Q_H_dis_ls_rbl_list = new List<double>();
                    List<double> Q_H_dis_ls_nrbl_list = new List<double>();
                    List<double> Q_H_dis_ls_rvd_list = new List<double>();
                    List<double> Q_H_dis_aux_rbl_list = new List<double>();
                    List<double> Q_H_dis_aux_rvd_list = new List<double>();

                    // The mean system temperature comes from the month's supply and return
                    // temperatures, which CalculateOperatingTime writes.
                    Theta_H_sys_av_zi_mi[month] = FormulasHeating.Theta_H_mean_zi_mi(zone.Heating.Theta_in[month], zone.Heating.Theta_out[month]);
                    Theta_int_calc[month] = zone.Heating.Theta_int_calc[month];
                    // The recoverable loss is reset every month, but the total distribution loss
                    // is only overwritten in months with a positive demand. In other months
                    // Q_dis_ls keeps its earlier value.
                    zone.Heating.Q_dis_ls_rbl[month] = 0;
                    if (zone.Heating.Q_nd_excl_ls_rbl[month] > 0)
                    {
                        zone.Heating.Q_dis_ls_rbl[month] = FormulasHeating.Q_H_dis_rbl_zi_mi(f_gebouw, Psi_zi, Theta_H_sys_av_zi_mi[month], Theta_int_calc[month], L_zi,
                            ClimateZone.HeatingInput.t_op[month], ClimateZone.HeatingInput.f_gebouw);

                        zone.Heating.Q_dis_ls[month] = FormulasHeating.Q_H_dis_ls_zi_mi(Psi_zi, Theta_H_sys_av_zi_mi[month], Theta_int_calc[month], L_zi,
                            ClimateZone.HeatingInput.t_op[month], Psi_j, theta_H_supply_ctr, L_j, zone.A_g, Sum_A_g_zi, ClimateZone.HeatingInput.f_gebouw);
                    }
                    // Only the recoverable pipe-loss list and the pump-heat list get an entry; the
                    // other four lists are passed on empty.
                    Q_H_dis_ls_rbl_list.Add(zone.Heating.Q_dis_ls_rbl[month]);
                    Q_H_dis_aux_rbl_list.Add(zone.Heating.Q_dis_aux_rbl[month]);

                    // nog verder onderverdelen
                    zone.Heating.Q_ls_rbl[month] = FormulasHeating.Q_H_ls_rbl_zi_mi(Q_H_dis_ls, Q_H_dis_ls_rbl_list,
                        Q_H_dis_ls_nrbl_list, Q_H_dis_ls_rvd_list, Q_H_dis_aux_rbl_list, Q_H_dis_aux_rvd_list);

                    // Correctie voor aantal systemen
                    if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                    {
                        // Scales the per-system recoverable losses to all systems, like the pump
                        // energy in the distribution step.
                        zone.Heating.Q_ls_rbl[month] = zone.Heating.Q_ls_rbl[month] * ClimateZone.HeatingInput.NumberOfSystems;
                    }
                }
            }
        }

        #endregion Recoverable losses

        #region Operating time

        /// <summary>
        /// Calculates the operating time of the heating system in hours h per day depending on
        /// whether energy demand occurs.
        /// </summary>
        public void CalculateOperatingTime()
        {
            double Delta_Theta_int_inc;

            // When the temperature increase comes from a certificate, these stay zero and the
            // zones store zeros for the individual parts.
            double DeltaThetaStr = 0;
            double DeltaThetaCtr = 0;
            double DeltaThetaEmb = 0;
            double DeltaThetaRad = 0;
            double DeltaThetaIm = 0;
            double DeltaThetaHydr = 0;
            double DeltaThetaRoomAut = 0;

            // bepaa deltatheta
            if (ClimateZone.HeatingInput.DeltaThetasCertificate)
            {
                Delta_Theta_int_inc = ClimateZone.HeatingInput.DeltaThetaIntInc; // Via invoerscherm is deze al bepaald
            }
            else
            {
                // Delta T's bepalen
                Determine_Delta_Thetas(ClimateZone.HeatingInput, out DeltaThetaStr, out DeltaThetaCtr, out DeltaThetaEmb, out DeltaThetaRad, out DeltaThetaIm,
                    out DeltaThetaHydr, out DeltaThetaRoomAut);

                // Formule 9.10 'Delta;Theta;int;inc;zi'
                Delta_Theta_int_inc = FormulasHeating.Delta_Theta_int_inc_zi(DeltaThetaStr, DeltaThetaCtr, DeltaThetaEmb, DeltaThetaRad, DeltaThetaIm, DeltaThetaHydr,
                        DeltaThetaRoomAut);
            }

            // bereken operatie tijd
            foreach (CalculationZone zone in ClimateZone.CalculationZones)
            {
                // Formule 9.20 'Theta;H;stook;koel'
                double Theta_H_stook = Calculate_Theta_H_stook(zone);
                zone.Heating.Theta_stook_koel = Theta_H_stook;

                zone.Heating.Delta_Theta_int_inc = Delta_Theta_int_inc;
                zone.Heating.DeltaThetas = new Dictionary<DeltaThetaEnum, double>() {
                    {DeltaThetaEnum.Hydr, DeltaThetaHydr },
                    {DeltaThetaEnum.Str, DeltaThetaStr },
                    {DeltaThetaEnum.Ctr, DeltaThetaCtr },
                    {DeltaThetaEnum.Rad, DeltaThetaRad },
                    {DeltaThetaEnum.Emb, DeltaThetaEmb },
                    {DeltaThetaEnum.ImEmt, DeltaThetaIm },
                    {DeltaThetaEnum.Im, 0 },
                    {DeltaThetaEnum.Roomaut, DeltaThetaRoomAut }
                };

                // Needs the zone's Delta_Theta_int_inc, which is set just above; the order of
                // these assignments matters.
                CalculateOperatingTime(zone, ClimateZone.HeatingInput, Theta_H_stook);
            }
        }

        private void CalculateOperatingTime(CalculationZone Zone, HeatingSystem System, double Theta_H_stook)
        {
            // Initialiseren resultaatvelden
            double Theta_design_supply = System.Emission.DesignSupplyTemperature;
            // The design outdoor temperature is fixed at -10 and the design spread comes from
            // supply minus return. Example: 70/55 gives a spread of 15.
            double theta_e_des = -10;
            double Delta_T_z_des = Theta_design_supply - System.Emission.DesignReturnTemperature;  // Ontwerp design 70/55 zie bovenstaande

            // weekenddag reductiefactor
            double f_H_red = FormulasHeating.f_H_red_zi(Zone.Heating.f_red_day, Zone.Heating.f_red_wknd);

            // Aggregatieonzekerheid
            double f_agg = 0.1; // personal dwellings
            // Aggregation factor of 0.1 only for domestic zones with an individual installation;
            // every other zone uses 1.
            if (!Zone.IsDomesticFunction || !System.IndividualInstallation)    // othe buildings
                f_agg = 1;

            for (int month = 0; month < 12; month++)
            {
                double Theta_e = Table17_1.Theta_e_avg_mi(month); // Formule 3.7 'Theta;e;avg;mi'
                double Theta_int_set = Zone.Heating.Theta_int_set[month];

                // Formule 9.12-14 'Theta;H;in/out/inc;zi;mi'
                Zone.Heating.Theta_in[month] = FormulasHeating.Theta_H_in_zi_mi(Theta_int_set, Theta_design_supply, theta_e_des, Theta_H_stook, Theta_e,
                        Zone.Heating.Delta_Theta_int_inc);
                Zone.Heating.Theta_out[month] = FormulasHeating.Theta_H_out_zi_mi(Theta_int_set, Theta_design_supply, Delta_T_z_des, theta_e_des,
                        Theta_H_stook, Theta_e, Zone.Heating.Delta_Theta_int_inc, Zone.Heating.Theta_in[month]);

                // Heating hours come from a table by the heating limit temperature and the month.
                double t_H_on = Table9_15.t_H_zi_mi(Theta_H_stook, month);
                Zone.Heating.t_op_si[month] = FormulasHeating.t_H_op_zi_mi(t_H_on, f_H_red, f_agg);
                
                // init operatiertijd alleen ivm secundaire verwarming
                System.t_op[month] = Math.Max(System.t_op[month], Zone.Heating.t_op_si[month]);
            }
        }

        #endregion Operating time

        #region Piping lengths

        private void CalculatePipingLengths(CalculationZone Zone, double Sum_A_g_zi, out double L_zi, out double L_j, out double Psi_zi, out double Psi_j)
        {
            // Initialization
            L_zi = 0;
            L_j = 0;
            Psi_zi = 0;
            Psi_j = 0;

            if (ClimateZone.HeatingInput.Distribution != null)
            {
                double L_si = 0;
                // Psi is based on the floor area of the whole climate zone, not on the zone passed
                // in.
                Psi_zi = DetermineDistributionPsi(ClimateZone.HeatingInput.Distribution, ClimateZone.A_g);

                // Formule 9.34
                //L_si toekennen dmv wel/geen rekenzone
                if (!Zone.IsDomesticFunction && ClimateZone.HeatingInput.Distribution.PipingLengthTotal > 0)
                {
                    L_si = ClimateZone.HeatingInput.Distribution.PipingLengthTotal;
                }
                else if (Zone.IsDomesticFunction && ClimateZone.HeatingInput.IndividualInstallation)
                {
                    L_si = FormulasHeating.L_si(Sum_A_g_zi);
                }
                else if (ClimateZone.HeatingInput.A_g_si > 0)
                {
                    L_si = FormulasHeating.L_si(ClimateZone.HeatingInput.A_g_si);
                }
                else
                {
                    L_si = FormulasHeating.L_si(ClimateZone.A_g);
                }

                // formule 9.32
                double total_pipes_in_heated_space = 0;
                // Piping in unheated spaces uses the same Psi. Its length is the given value, or
                // 15% of the total length. Example: 100 m in total gives 15 m here and 85 m in the
                // heated part.
                if (ClimateZone.HeatingInput.Distribution.PipingInUnheatedSpaces)
                {
                    Psi_j = Psi_zi;
                    if (ClimateZone.HeatingInput.Distribution.PipingLengthUnheatedSpaces > 0)
                    {
                        total_pipes_in_heated_space = ClimateZone.HeatingInput.Distribution.PipingLengthUnheatedSpaces;
                    }
                    else
                    {
                        total_pipes_in_heated_space = 0.15 * L_si;
                    }

                    double L_equi_j = FormulasHeating.L_equi_si(ClimateZone.HeatingInput.Distribution.InsulatedValves, Psi_zi, total_pipes_in_heated_space);
                    L_j = FormulasHeating.L_j(total_pipes_in_heated_space, L_equi_j);
                }

                // formule 9.33
                double total_pipes = L_si - total_pipes_in_heated_space;
                double L_equi_zi = FormulasHeating.L_equi_si(ClimateZone.HeatingInput.Distribution.InsulatedValves, Psi_zi, total_pipes);
                L_zi = FormulasHeating.L_zi(total_pipes, L_equi_zi, Zone.A_g, Sum_A_g_zi);
            }
        }

        private static double DetermineDistributionPsi(HeatingDistribution Distribution, double Ag_si)
        {
            double Psi = Distribution.SpecificHeatLossPiping;
            // A given specific heat loss is used as is. Otherwise it is computed from insulation
            // data, or looked up by insulation and year when no insulation lambda is known.
            if (Psi <= 0)
            {
                if (Distribution.PipingInsulationLambda > 0)
                {
                    double PipeLambda = Distribution.PipingInsulationLambda;
                    double D1 = Distribution.PipingOuterDiameter;
                    double D2 = Distribution.PipingInnerDiameter;
                    // Pipes embedded in a construction need both a depth and a construction
                    // lambda; if either is missing, the free-pipe formula with 8 is used.
                    if (Distribution.PipingDepthInConstruction > 0 && Distribution.PipingConstructionLambda > 0)
                    {
                        double lambda_meandert = Distribution.PipingConstructionLambda;
                        double depth = Distribution.PipingDepthInConstruction;
                        Psi = FormulasHeating.Psi_em(PipeLambda, D1, D2, lambda_meandert, depth);
                    }
                    else
                    {
                        Psi = FormulasHeating.Psi(PipeLambda, D1, D2, 8);
                    }
                }
                else
                {
                    // Delta_T_en_u = 8 en theta_avg = 70.
                    Psi = Table9_16.Psi(Distribution.InsulatedPiping, Distribution.InsulationYear, Ag_si);
                }
            }
            return Psi;
        }
        #endregion Piping lengths

        #region Q * Theta

        public void Calculate_Q_Theta_in_air(CalculationZone Zone)
        {
            Calculate_Q_Theta_in_air(Zone.Heating, Zone.Ventilation.Heating);
        }

        private void Calculate_Q_Theta_in_air(ResultsHeatingCooling ZoneHeatingCooling, ResultsVentilationAirFlows ZoneVentilation)
        {
            for (int month = 0; month < 12; month++)
            {
                //correctie voor aantal systemen
                double q_V_SUP = ZoneVentilation.q_V[AirFlowType.SUP_ODA][month];
                // The supply airflow is shared over equal systems, like the heating demand.
                // Example: 300 with 3 systems gives 100.
                if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                {
                    q_V_SUP = q_V_SUP / ClimateZone.HeatingInput.NumberOfSystems;
                }

                double Theta_supply_zi_mi = ZoneVentilation.T_SUP_dis_out[month];
                double dTheta_hr_zi_mi = ZoneVentilation.Delta_Theta_hr[month];
                double dTheta_rca_zi_mi = ZoneVentilation.Delta_Theta_rca[month];
                double dTheta_fan_zi_mi = ZoneVentilation.Delta_Theta_fan[month];
                double theta_e_avg = Table17_1.Theta_e_avg_mi(month);
                double t_mi = Table17_1.t_mi(month);
                ZoneHeatingCooling.Q_Theta_in_air[month] = FormulasHeating.Q_H_Theta_H_stook_in_air_zi_mi(q_V_SUP, Theta_supply_zi_mi, dTheta_hr_zi_mi, dTheta_rca_zi_mi, dTheta_fan_zi_mi, theta_e_avg, t_mi);
            }
        }
        #endregion Q * Theta

        #region ISSO-specific procedure

        /// <summary>
        /// Calculate the average heating supply temperature of the heating system.
        /// </summary>
        /// <param name="Zone">A climate zone.</param>
        /// <returns>The average supply temperature of the hydraulic system.</returns>
        private double Calculate_Theta_H_stook(CalculationZone Zone)
        {
            // In Q-Rad versie 6 is dit 10% gebaseerd op QH_nd_Theta.
            double[] Q_H_nd = Zone.Heating.Q_nd_Theta;

            // Months below 10% of the peak demand are left out of the fit. Example: a peak of 5000
            // keeps months of 500 or more.
            double Q_H_nd_max = 0.10 * Q_H_nd.Max();

            List<double> Q_H_nd_filt = new List<double>();
            List<double> Theta_e = new List<double>();
            // A peak of zero or less keeps both lists empty and leads to the default of 16.
            if (Q_H_nd_max > 0)
            {
                for (int month = 0; month < 12; month++)
                {
                    if (Q_H_nd[month] >= Q_H_nd_max)
                    {
                        // Correctie voor aantal systemen
                        if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                        {
                            Q_H_nd_filt.Add(Q_H_nd[month] / ClimateZone.HeatingInput.NumberOfSystems);
                        }
                        else
                        {
                            Q_H_nd_filt.Add(Q_H_nd[month]);
                        }
                        Theta_e.Add(Table17_1.Theta_e_avg_mi(month));
                    }
                }
            }

            // At least two months are needed for the least-squares fit; with fewer the method
            // returns 16.
            if (Q_H_nd_filt.Count > 1 && Theta_e.Count > 1)
            {
                DhVector Theta_e_vec = new DhVector(Theta_e.Count);
                DhVector Q_H_nd_filt_vec = new DhVector(Q_H_nd_filt.Count);
                for (int i = 0; i < Theta_e.Count; i++)
                {
                    Theta_e_vec[i] = Theta_e[i];
                    Q_H_nd_filt_vec[i] = Q_H_nd_filt[i];
                }
                // The outdoor temperatures go in as the first vector and the filtered demands as
                // the second.
                DhKleinsteKwadratenOplosser solver = new DhKleinsteKwadratenOplosser(Theta_e_vec, Q_H_nd_filt_vec);
                if (solver.LosOp())
                {
                    // The fitted value is rounded and clamped between 8 and 16. Example: 14.6
                    // becomes 15, 18.2 becomes 16 and 5.0 becomes 8.
                    double ThetaHstook = Math.Round(solver.SnijpuntX);
                    return Math.Max(8, Math.Min(16, ThetaHstook));
                }
                else
                {
                    // A failed fit stops the whole calculation with an exception instead of
                    // falling back to 16.
                    throw new RegelgevingException("Theta;H;stook kan niet berekend worden");
                }
            }
            return 16;
        }

        /// <summary>
        /// !DIVERGENCE! Method differs from ISSO compared to ISSO57:2017.
        /// Calculate to supply temperatures in the heating system based on the ISSO 57 norm 
        /// from 2018, which are used as input in later calculations. The emission temperatures 
        /// depend on the emitter types installed in the heating system.<br />
        /// This overload is added for temperature control by means of a diagram (zone mapping with 
        /// distinct Theta_H_sup_min and Theta_H_ret_min per zone would be better, but also needs to be implemented in the 
        /// frame).
        /// </summary>
        /// <param name="HeatingSystemInput"></param>
        private void Determine_Delta_Thetas(HeatingSystem HeatingSystemInput, out double DeltaThetaStr,
            out double DeltaThetaCtr, out double DeltaThetaEmb, out double DeltaThetaRad, out double DeltaThetaIm,
            out double DeltaThetaHydr, out double DeltaThetaRoomaut)
        {
            // initialiseren resultaatvelden
            DeltaThetaStr = 0;
            DeltaThetaCtr = 0;
            DeltaThetaEmb = 0;
            DeltaThetaRad = 0;
            DeltaThetaIm = 0;
            DeltaThetaHydr = 0;
            DeltaThetaRoomaut = 0;

            // ISSO 57 wordt gevold
            if (HeatingSystemInput.Emission.DeltaThetas.Count == 8)
            {
                DeltaThetaStr = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Str];
                DeltaThetaCtr = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Ctr];
                DeltaThetaEmb = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Emb];
                DeltaThetaRad = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Rad];
                DeltaThetaIm = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.ImEmt] +
                    HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Im];
                    DeltaThetaHydr = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Hydr];
                DeltaThetaRoomaut = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Roomaut];
            }
            else
            {
                // ISSO57:3.2 Hydraulisch inregelen en verdeelsysteem
                if (HeatingSystemInput.Distribution != null &&
                    HeatingSystemInput.Distribution.DistributionMedium == DistributionMediumEnum.Water)
                {
                    // The hydraulic part is looked up only for water distribution; other media
                    // leave it at 0.
                    DeltaThetaHydr = Table9_2.Delta_Theta_hydr(HeatingSystemInput.HydraulicTuning);
                }

                // calculate for the system type (different calculations for FanConvector and panel radiator, 
                // using the most negative DeltaTheta
                double A = double.MaxValue;
                double C = double.MaxValue;

                // Mean design emitter temperature above 20. Example: 70/50 gives 60 - 20 = 40.
                double Theta_H_set_av_emt = (HeatingSystemInput.Emission.DesignSupplyTemperature + HeatingSystemInput.Emission.DesignReturnTemperature) / 2 - 20;


                if (HeatingSystemInput.Emission.Emitters.Count > 0)
                {
                    List<EmitterTypeEnum> radiatorSystem = new List<EmitterTypeEnum>() { EmitterTypeEnum.RadiatorPanel, EmitterTypeEnum.RadiatorFanConvector };
                    List<EmitterTypeEnum> heatingCoolingSystem = new List<EmitterTypeEnum>() { EmitterTypeEnum.SurfaceHeatingCoolingFloor,
                                EmitterTypeEnum.SurfaceHeatingCoolingWall, EmitterTypeEnum.SurfaceHeatingCoolingCeilingRoof };

                    // Each emitter overwrites the stratification, control, embedding and
                    // room-automation values, so the last emitter of a given kind decides them.
                    // Only DeltaThetaIm is combined over all emitters.
                    foreach (HeatingEmitter emitter in HeatingSystemInput.Emission.Emitters)
                    {
                        bool lowTemperatureFireplace = (emitter.EmitterType == EmitterTypeEnum.SurfaceHeatingCoolingFloor ||
                            emitter.EmitterType == EmitterTypeEnum.SurfaceHeatingCoolingCeilingRoof);
                        if (radiatorSystem.Contains(emitter.EmitterType))
                        {
                            // Stralings verwarmingslichamen
                            DeltaThetaStr = Table9_3.Delta_Theta_str(emitter.FanDriven, HeatingSystemInput.MechanicalVentilationPresent, HeatingSystemInput.OnePipeSystem,
                                Theta_H_set_av_emt, emitter.EmitterPosition);
                            DeltaThetaCtr = Table9_3.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);

                            // Intermitterend
                            A = Table9_3.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation);  //Intermitterend emissie
                            C = Table9_3.Delta_Theta_im_ctr();    // Intermitterend regelaar

                            DeltaThetaRoomaut = Table9_3.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl,
                                HeatingSystemInput.ValidCertificateControl);   //Delta_Theta_rf
                        }
                        else if (heatingCoolingSystem.Contains(emitter.EmitterType))
                        {
                            // ISSO Publicatie 27 " 2.2.4 Onderwarmen/ondergekoelde panelen en temperatuurbuffering

                            // ISSO 57:3.3 Radiatorsystemen
                            if (HeatingSystemInput.Emission.RoomHeight > 4)
                            {
                                bool fanDriven = emitter.FanDriven;
                                bool validCertificateControl = HeatingSystemInput.ValidCertificateControl;
                                double roomHeight = HeatingSystemInput.Emission.RoomHeight;
                                DeltaThetaStr = Table9_8.Delta_Theta_str(emitter.EmitterType, fanDriven, lowTemperatureFireplace, validCertificateControl, roomHeight);
                                DeltaThetaCtr = Table9_10.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                                DeltaThetaEmb = Table9_10.Delta_Theta_emb(emitter.SurfaceHeatingType, emitter.SurfaceInsulationType);
                            }
                            else
                            {
                                // Komt t.b.v. naregeling na  a tot en met e (2) intermitterend 
                                DeltaThetaStr = Table9_4.Delta_Theta_str(emitter.SurfaceHeatingType, emitter.CombinedWithMechanicalVentilation); //DeltaThetaStr voor een aantal cases
                                DeltaThetaCtr = Table9_4.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                                DeltaThetaEmb = Table9_4.Delta_Theta_emb(emitter.SurfaceHeatingType, emitter.SurfaceInsulationType, emitter.CombinedWithMechanicalVentilation, lowTemperatureFireplace);
                            }

                            A = Table9_4.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation);    // Intermitterend emissie
                            C = Table9_4.Delta_Theta_im_ctr();       // Intermitterend regelaar

                            DeltaThetaRoomaut = Table9_4.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl, HeatingSystemInput.ValidCertificateControl);         //Delta_Theta_rf
                        }
                        else if (emitter.EmitterType == EmitterTypeEnum.FloorRadiatorPartInFloor)
                        {
                            // ISSO57:3.5 vloerverwarmingssystemen
                            bool allDistributionWater = HeatingSystemInput.Generators.All(g => g.EnergyCarrier == EnergyCarrierEnum.Electricity);
                            if (allDistributionWater && HeatingSystemInput.Distribution != null)
                            {
                                bool groutedFloor = HeatingSystemInput.Distribution.DistributionMedium == DistributionMediumEnum.Floor;
                                DeltaThetaCtr = Table9_6.Delta_Theta_ctr(HeatingSystemInput.TemperatureControl, groutedFloor, HeatingSystemInput.ValidCertificateControl);
                                A = Table9_6.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation); //Intermitterend emissie:
                                C = Table9_6.Delta_Theta_im_ctr();    // Intermitterend regelaar
                            }
                            else
                            {
                                DeltaThetaCtr = Table9_3.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                                DeltaThetaRoomaut = Table9_3.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl, HeatingSystemInput.ValidCertificateControl);
                            }
                        }

                        // Keeps the smallest intermittent sum, starting from 0, so only a sum
                        // below zero changes the result.
                        DeltaThetaIm = Math.Min(DeltaThetaIm, A + C);
                    } // end-loop emitters
                }
                else
                {
                    // here is system not defined, we then asumme panel heaters
                    DeltaThetaStr = Table9_3.Delta_Theta_str(false, HeatingSystemInput.MechanicalVentilationPresent, false, Theta_H_set_av_emt, RadiatorPositionEnum.None);
                    DeltaThetaCtr = Table9_3.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);

                    // Intermitterend
                    A = Table9_3.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation);
                    C = Table9_3.Delta_Theta_im_ctr();

                    DeltaThetaRoomaut = Table9_3.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl, HeatingSystemInput.ValidCertificateControl);
                    DeltaThetaIm = A + C;
                }
            }
        }
        #endregion ISSO-specific procedure

        #region Energy demands

        /// <summary>
        /// Runs the needs chain three times for one zone. The first pass uses a heat-pump on-time
        /// of zero, the second the fraction fitted from temperature bins, and the third one
        /// corrected by the node-input ratio. Each pass rewrites the zone's outdoor-air flows and
        /// reruns ventilation, needs, operating time, distribution, losses and node input.
        /// </summary>
        private double RecalculateHeatingDemand(ClimateZone Climate, CalculationZone Zone, bool UseMWA, bool Use_T_i_fl)
        {
            // basic settings & classes   
            double Q_H_sys_sum = Zone.Heating.Q_nod_input.Sum();

            double z1 = 1;
            double z2 = 1;

            bool from_rule = true;
            bool incl_recovered = false;

            // The helper calculations work on the same Building, ClimateZone and Zone objects, so
            // everything they write replaces this zone's shared results. This includes the second
            // HeatingCalculationV3.
            VentilationCalculationV3 clsVen = new VentilationCalculationV3(Building, ClimateZone, Zone);
            EnergyNeedsCalculation clsNeedsCalc = new EnergyNeedsCalculation(Building, Zone);
            HeatTransferCalculationV3 clsHeat = new HeatTransferCalculationV3(Zone, UseMWA, Use_T_i_fl);
            HeatingCalculationV3 clsHeating = new HeatingCalculationV3(Building, Climate);
            CoolingCalculationV2 clsCooling = new CoolingCalculationV2(Building, Climate);

            // All zeros: the first pass sets the outdoor-air flow as if the heat pump ran for no
            // time in heating.
            double[] Theta_sup_0 = new double[12];

            // this section corrects q_V_ODA_req for the qV_SUP increase due to tempering the water in the HR_Installation for
            // every time value, 12 in total
            // determine extra q_V_ODA_req 
            for (int month = 0; month < 12; month++)
            {
                double P_Use_dhw_BWP_Pout_correction_mi = Climate.VentilationInput.Q_W_gen_gi_out[month];
                double P_Use_dhw_BWP_Pout_max_mi = Climate.VentilationInput.Q_W_gen_ge_Pout_max[month];
                double f_t_hp_on_mi = FormulasHotWater.f_W_t_hp_on_mi(P_Use_dhw_BWP_Pout_correction_mi, P_Use_dhw_BWP_Pout_max_mi);

                // The hot-water running fraction comes from the ratio of hot-water output to
                // maximum output for the month.
                double q_V_ODA_req_zi_mi = FormulasVentilation.q_V_ODA_req_zi_mi(z1, z2, Theta_sup_0[month], f_t_hp_on_mi,
                    Zone.Ventilation.q_V_ODA_req_des_H, Zone.Ventilation.q_V_hp_H[month], Zone.Ventilation.q_V_hp_W[month]);
                Zone.Ventilation.Heating.q_V[AirFlowType.ODA][month] = q_V_ODA_req_zi_mi;
            }

            // recalculate heating needs, power consumption of ventilation and auxilary energy for heatpump
            CalculationTotalV3.CalculateEnergyNeedsHeatingAndCoolingStep1(clsVen, clsNeedsCalc, false, false, UseMWA);
            CalculationTotalV3.CalculateEnergyNeedsHeatingAndCoolingStep2(Zone, clsHeat, clsNeedsCalc, this, clsCooling);

            // Calculate heating and cooling parameters, including recoverable losses
            clsHeating.CalculateOperatingTime();
            clsHeating.CalculateAuxilaryEnergyUseDistribution(0, 99);
            clsHeating.CalculateRecoverableLosses();
            clsCooling.CalculateRecoverableLosses();
            clsNeedsCalc.CalculateGammaEta_incl_rbl();           // prepare for node input

            // Calculation with recovered recoverable losses, required for NodeInput (Q_"H;nd;gn" = Q_"H;nd" - Q_"H;ls;rbl")
            CalculationTotalV3.CalculateEnergyNeedsHeatingAndCoolingStep3(clsNeedsCalc, clsCooling);

            // get heating requirements into proper variable
            double[] Q_H_nd = new double[12];
            // Copies the demand and node input of each pass, because the next pass overwrites the
            // zone arrays in place.
            Zone.Heating.Q_nd.CopyTo(Q_H_nd, 0);

            // Calculate the input energy for the heating system
            CalculateNodeInput(Zone);

            // Get node input energy into proper variable
            double[] Q_H_nod_in = new double[12];
            Zone.Heating.Q_nod_input.CopyTo(Q_H_nod_in, 0);

            // Now use heat pump additional heat
            double[] f_t_hp_on = new double[12];
            // for all months (12 in total)
            double node_input_sum = Zone.Heating.Q_nod_input.Sum() * 3.6;  // data is in [MJ], is converted to [kWh]

            for (int month1 = 0; month1 < 12; month1++)
            {
                // Loops over 27 outdoor-temperature bins. Each bin's load fraction times the
                // yearly node input gives a power, which is compared with the heat pump's power in
                // that bin. The result is weighted by the month's share of hours in the bin.
                for (int t1 = 0; t1 < 27; t1++)
                {
                    // val1 = x, count = 27, step per 4 float values with f = 1 in between
                    double val1 = TableQ_6.f_Q_H_Theta_i(t1, from_rule, incl_recovered);
                    double P_Q_H_Theta_i = FormulasVentilation.P_H_Theta_i(node_input_sum, val1);

                    double sum_f_hp = 1;
                    double f_H_t_hp_on_Ti = FormulasVentilation.f_H_t_hp_on_Ti(sum_f_hp, P_Q_H_Theta_i, Climate.HeatingInput.P_hp_pr_Theta[t1]);

                    double f_t_Theta_i_mi = TableQ_17.f_t_Theta_i_mi(month1, t1);

                    // takt time from heatpump
                    f_t_hp_on[month1] += f_H_t_hp_on_Ti * f_t_Theta_i_mi;
                }

                double P_Use_dhw_BWP_Pout_correction_mi = Climate.VentilationInput.Q_W_gen_gi_out[month1];
                double P_Use_dhw_BWP_Pout_max_mi = Climate.VentilationInput.Q_W_gen_ge_Pout_max[month1];
                double f_t_hp_on_mi = FormulasHotWater.f_W_t_hp_on_mi(P_Use_dhw_BWP_Pout_correction_mi, P_Use_dhw_BWP_Pout_max_mi);

                // Heating and hot-water fractions together may not exceed 1. Example: 0.7 for
                // heating and 0.5 for hot water cut hot water to 0.3.
                if (f_t_hp_on[month1] + f_t_hp_on_mi > 1)
                {
                    f_t_hp_on_mi = 1 - f_t_hp_on[month1];
                }

                double q_V_ODA_req_zi_mi = FormulasVentilation.q_V_ODA_req_zi_mi(z1, z2, f_t_hp_on[month1], f_t_hp_on_mi,
                    Zone.Ventilation.q_V_ODA_req_des_H, Zone.Ventilation.q_V_hp_H[month1], Zone.Ventilation.q_V_hp_W[month1]);

                Zone.Ventilation.Heating.q_V[AirFlowType.ODA][month1] = q_V_ODA_req_zi_mi;
            }

            // recalculate heating needs, power consumption of ventilation and auxilary energy for heatpump
            clsVen.Zone = Zone;
            clsNeedsCalc.Zone = Zone;
            clsHeat.Zone = Zone;
            CalculationTotalV3.CalculateEnergyNeedsHeatingAndCoolingStep1(clsVen, clsNeedsCalc, false, false, UseMWA);
            CalculationTotalV3.CalculateEnergyNeedsHeatingAndCoolingStep2(Zone, clsHeat, clsNeedsCalc, this, clsCooling);

            // Calculate heating and cooling parameters, including recoverable losses
            clsHeating.CalculateOperatingTime();
            clsHeating.CalculateAuxilaryEnergyUseDistribution(0, 99);
            clsHeating.CalculateRecoverableLosses();
            clsCooling.CalculateRecoverableLosses();
            clsNeedsCalc.CalculateGammaEta_incl_rbl();           // prepare for node input

            // Calculation with recovered recoverable losses, required for NodeInput (Q_"H;nd;gn" = Q_"H;nd" - Q_"H;ls;rbl")
            CalculationTotalV3.CalculateEnergyNeedsHeatingAndCoolingStep3(clsNeedsCalc, clsCooling);

            // get heating requirements into proper variable
            double[] Q_H_nd_1 = new double[12];
            Zone.Heating.Q_nd.CopyTo(Q_H_nd_1, 0);

            // Calculate the input energy for the heating system
            CalculateNodeInput(Zone);

            // Get node input energy into proper variable
            double[] Q_H_nod_in_1 = new double[12];
            Zone.Heating.Q_nod_input.CopyTo(Q_H_nod_in_1, 0);

            // Aux energy of heatpumps
            for (int i = 0; i < 12; i++)
            {
                // Corrects the second-pass on-time with the ratio of this pass's node input to the
                // first pass's.
                double f_fH_mi = FormulasVentilation.f_fH_mi(f_t_hp_on[i], Q_H_nod_in_1[i]);
                double f_t_on_hp = FormulasVentilation.f_H_t_hp_on_mi_3(f_t_hp_on[i], Q_H_nod_in_1[i], Q_H_nod_in[i], f_fH_mi);

                double P_Use_dhw_BWP_Pout_correction_mi = Climate.VentilationInput.Q_W_gen_gi_out[i];
                double P_Use_dhw_BWP_Pout_max_mi = Climate.VentilationInput.Q_W_gen_ge_Pout_max[i];
                double f_t_hp_on_mi = FormulasHotWater.f_W_t_hp_on_mi(P_Use_dhw_BWP_Pout_correction_mi, P_Use_dhw_BWP_Pout_max_mi);

                // When the two fractions add up to more than 1, the reciprocal is stored as a
                // correction and hot water gets what heating leaves. Example: 0.8 + 0.4 = 1.2
                // gives a correction of 0.833 and 0.2 for hot water. Months not over 1 keep
                // whatever correction they held.
                if (f_t_on_hp + f_t_hp_on_mi > 1)
                {
                    //this corrects Q_W_gen_ge_Pout and q_V_ODA_req total to 100% for the calculation precedure
                    Climate.VentilationInput.CorrectionTimeFractionHotWater[i] = 1 / (f_t_on_hp + f_t_hp_on_mi); //this is returned to make P_aux_hp for heat pumps correct
                    f_t_hp_on_mi = 1 - f_t_on_hp;
                }

                // The maximum hot-water output is scaled down in place. Another call, for a second
                // zone or a rerun, starts from the already reduced value.
                Climate.VentilationInput.Q_W_gen_ge_Pout_max[i] = Climate.VentilationInput.Q_W_gen_ge_Pout_max[i] * (1 - f_t_on_hp);

                double q_V_ODA_req_zi_mi = FormulasVentilation.q_V_ODA_req_zi_mi(z1, z2, f_t_on_hp, f_t_hp_on_mi,
                    Zone.Ventilation.q_V_ODA_req_des_H, Zone.Ventilation.q_V_hp_H[i], Zone.Ventilation.q_V_hp_W[i]);

                Zone.Ventilation.Heating.q_V[AirFlowType.ODA][i] = q_V_ODA_req_zi_mi;
                // Cooling gets the same outdoor-air flow as heating.
                Zone.Ventilation.Cooling.q_V[AirFlowType.ODA][i] = q_V_ODA_req_zi_mi;   //This is done in QRad
            }

            // averaging the correction-factor for q_V_ODA_req_zi_mi
            double value = Climate.VentilationInput.CorrectionTimeFractionHotWater.Sum() / 12;
            // Every month gets the yearly average of the correction. Example: eleven months at 1
            // and one at 0.833 give about 0.986 for all twelve.
            Climate.VentilationInput.CorrectionTimeFractionHotWater = new double[12] { value, value, value, value, value, value, value, value, value, value, value, value };

            // recalculate heating needs, power consumption of ventilation and auxilary energy for heatpump
            clsVen.Zone = Zone;
            clsNeedsCalc.Zone = Zone;
            clsHeat.Zone = Zone;
            CalculationTotalV3.CalculateEnergyNeedsHeatingAndCoolingStep1(clsVen, clsNeedsCalc, false, false, UseMWA);
            CalculationTotalV3.CalculateEnergyNeedsHeatingAndCoolingStep2(Zone, clsHeat, clsNeedsCalc, this, clsCooling);

            // Calculate heating and cooling parameters, including recoverable losses
            clsHeating.CalculateOperatingTime();
            clsHeating.CalculateAuxilaryEnergyUseDistribution(0, 99);
            clsHeating.CalculateRecoverableLosses();
            clsCooling.CalculateRecoverableLosses();
            clsNeedsCalc.CalculateGammaEta_incl_rbl();           // prepare for node input

            // Calculation with recovered recoverable losses, required for NodeInput (Q_"H;nd;gn" = Q_"H;nd" - Q_"H;ls;rbl")
            CalculationTotalV3.CalculateEnergyNeedsHeatingAndCoolingStep3(clsNeedsCalc, clsCooling);

            // get heating requirements into proper variable
            double[] Q_H_nd_2 = new double[12];
            Zone.Heating.Q_nd.CopyTo(Q_H_nd_2, 0);

            // Calculate the input energy for the heating system
            CalculateNodeInput(Zone);

            // Get node input energy into proper variable
            double[] Q_H_nod_in_2 = new double[12];
            Zone.Heating.Q_nod_input.CopyTo(Q_H_nod_in_2, 0);

            // The final pass leaves the zone's demand, node input and airflows in place; callers
            // read them from the zone.
            return Q_H_nd_2.Sum(); // This does nothing, but parent function expects a single value, even if unused.
        }

        #endregion Energy demands
    }
}
