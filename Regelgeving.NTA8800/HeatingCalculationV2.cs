/*
 * Computes monthly heating results for one climate zone: supply and return temperatures, operating
 * hours, distribution pipe losses, auxiliary electricity for emitters, pumps and generators, the
 * heat asked of the generation node, and how that heat is split over generators and energy
 * carriers. Methods pass results to each other through the 12-month arrays on each
 * CalculationZone.Heating and through the shared ClimateZone.HeatingInput, so each builds on the
 * one before. CalculateOperatingTime fills temperatures and t_op, which the distribution auxiliary
 * and recoverable-loss methods read. CalculateNodeInput reads those losses,
 * CalculateEnergyUseHeating splits the node input over generators, and CalculateAuxilaryEnergyUse
 * reads the generator results. RecalculateHeatingDemand reruns this chain together with
 * ventilation and cooling for heat-pump systems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.Common;
using Regelgeving.NTA8800Data;
using DhOplosser;
using Regelgeving.CommonData;
using Regelgeving.NEN7120;

namespace Regelgeving.NTA8800;

/// <summary>
/// Class for the calculation of the total sum of the energy usage for heating.
/// </summary>
public class HeatingCalculationV2
{
    /// <summary>
    /// Constructor for the total energy calculation for heating protocol 2024.
    /// </summary>
    public HeatingCalculationV2()
    {
        // Building is left unset by this constructor; assign it before calling CalculateNodeInput,
        // the solar part of the node calculation or the L_max fallbacks, because they read it.
        ClimateZone = new ClimateZone();
    }

    /// <summary>
    /// Constructor for the total energy calculation for heating protocol 2024 with given building.
    /// </summary>
    /// <param name="_Building">The building object that has to be used for the calculation.</param>
    public HeatingCalculationV2(NTA8800Building _Building)
    {
        Building = _Building;
        // An empty ClimateZone is created, so results go into it until a caller replaces it
        // through the ClimateZone property.
        ClimateZone = new ClimateZone();
    }

    /// <summary>
    /// Constructor for the total energy calculation for heating protocol 2024 with given building and climate zone.
    /// </summary>
    /// <param name="_Building">The building object that has to be used for the calculation.</param>
    /// <param name="_ClimateZone">The climate zone that has to be calculated for the energy use of heating.</param>
    public HeatingCalculationV2(NTA8800Building _Building, ClimateZone _ClimateZone)
    {
        Building = _Building;
        // Results are written into the arrays of this climate zone's calculation zones and its
        // HeatingInput, not returned, because every public calculation method is void.
        ClimateZone = _ClimateZone;
    }

    /// <summary>
    /// Read for the floor count and floor area fallbacks, the hot-water generator input added at
    /// the node, the solar auxiliary energy total, and the node losses of every climate zone of the
    /// building.
    /// </summary>
    public NTA8800Building Building { get; set; }
    /// <summary>
    /// Source of the calculation zones looped over by every public method, and of HeatingInput,
    /// whose generators, distribution, emission and monthly t_op are shared by all those zones.
    /// </summary>
    public ClimateZone ClimateZone { get; set; }

    /// <summary>
    /// Sums the emission, distribution, storage and generation auxiliary energy into W_aux for each
    /// zone and month. W_dis_aux is read here, not computed, so it must come from an earlier
    /// CalculateAuxilaryEnergyUseDistribution call. The generation part reads E_gen_in and
    /// Q_gen_out, which CalculateEnergyUseHeating fills.
    /// </summary>
    public void CalculateAuxilaryEnergyUse()
    {
        // Total floor area of all zones. Generator and fan energy are given for the whole climate
        // zone, and each zone takes its A_g share of this sum.
        var _SumAg = ClimateZone.CalculationZones.Sum(z => z.A_g);

        foreach (var _Zone in ClimateZone.CalculationZones)
        {
            CalculateAuxilaryEnergyUseEmission(_Zone, _SumAg);
            CalculateAuxilaryEnergyUseStorage(_Zone);
            // The generation step walks all generators again for each zone. It recomputes the
            // generators' own arrays on each pass and then adds this zone's area share to the zone
            // totals.
            CalculateAuxilaryEnergyUseGeneration(_Zone, _SumAg);

            for (var _Index = 0; _Index < 12; _Index++)
            {
                // Storage is zero, so W_aux combines the emission, distribution and generation
                // parts for the month.
                _Zone.Heating.W_aux[_Index] = FormulasHeating.W_H_aux(_Zone.Heating.W_em_aux[_Index], _Zone.Heating.W_dis_aux[_Index], _Zone.Heating.W_sto_aux[_Index], _Zone.Heating.W_gen_aux[_Index]);
            }
        }
    }

    /// <summary>
    /// Adds each generator's monthly auxiliary energy to the zone, scaled by the zone's share of
    /// the total floor area, and adds its pilot-flame energy scaled further by f_gebouw. Example:
    /// zones of 60 and 40 m² give SumAg 100 and ratios 0.6 and 0.4. A single zone has SumAg equal
    /// to its A_g, so the comparison fails and the ratio stays 1.0 without dividing.
    /// </summary>
    private void CalculateAuxilaryEnergyUseGeneration(CalculationZone Zone, double SumAg)
    {
        var _Ratio = 1.0;
        if (SumAg > Zone.A_g)
        {
            _Ratio = Zone.A_g / SumAg;
        }

        // Fresh zeroed arrays are needed because the loop below adds generator contributions with
        // +=; without them a repeated call would add onto earlier totals.
        Zone.Heating.W_gen_aux = new double[12];
        Zone.Heating.W_gen_aux_fi = new double[12];

        foreach (var _Generator in ClimateZone.HeatingInput.Generators)
        {
            // A given annual figure bypasses the formulas and is spread evenly over the months: 2
            // devices of 120 per year give 240, so 20 in each month.
            if (_Generator.AnnualAuxilaryEnergy > 0.0)
            {
                // als er een gebruikersprofiel ingevuld wordt dan zal dat worden aangehouden.
                var _AuxEnergyMonth = _Generator.NumberOfDevices * _Generator.AnnualAuxilaryEnergy / 12.0;
                _Generator.W_gen_aux = new double[] { _AuxEnergyMonth, _AuxEnergyMonth, _AuxEnergyMonth, _AuxEnergyMonth, _AuxEnergyMonth, _AuxEnergyMonth, _AuxEnergyMonth, _AuxEnergyMonth, _AuxEnergyMonth, _AuxEnergyMonth, _AuxEnergyMonth, _AuxEnergyMonth };
            }
            else
            {
                var _BoilerOrHeatPump = false;
                // The device-constant formula applies only for an individual installation and one
                // of three cases. Because && binds tighter than ||, the last case is any CHP with
                // ElectricPower of 20 or less, whatever its energy carrier.
                if (ClimateZone.HeatingInput.IndividualInstallation)
                {
                    if ((_Generator.GeneratorType == HeatingGeneratorTypeEnum.InRoom && _Generator.EnergyCarrier == EnergyCarrierEnum.Gas) ||
                        (_Generator.GeneratorType == HeatingGeneratorTypeEnum.HeatPump && _Generator.EnergyCarrier == EnergyCarrierEnum.Electricity) ||
                        _Generator.GeneratorType == HeatingGeneratorTypeEnum.Chp && _Generator.ElectricPower <= 20)
                    {
                        CalculateAuxilaryEnergyUseBoilersHeatpumps(_Generator);
                        _BoilerOrHeatPump = true;
                    }
                }

                // Remaining generators use the generic formula unless they are solar, are an
                // additional device, or have AuxilaryEnergyIncluded set to true; a null flag
                // counts as not included. A generator matching none of these branches gets no new
                // W_gen_aux here and keeps what that array held before.
                if (!_BoilerOrHeatPump && _Generator.EnergyCarrier != EnergyCarrierEnum.Solar && _Generator.EnergyCarrier != EnergyCarrierEnum.SolarHeat &&
                    !_Generator.AdditionalDevice)
                {
                    if (!_Generator.AuxilaryEnergyIncluded.HasValue || !_Generator.AuxilaryEnergyIncluded.Value)
                    {
                        CalculateAuxilaryEnergyUseOtherDevices(_Generator);
                    }
                }
            }

            // Called for every generator, including those with a given annual figure. It writes
            // W_gen_aux_fi only when pilot flames are present.
            CalculateAuxilaryEnergyUsePilotFlames(_Generator);

            // Calculate weighted generator auxilary values by the floor surface ratio. Multiple climate zones will than be calculated. 
            for (var _Index = 0; _Index < 12; _Index++)
            {
                // Example: a generator using 20 in a month with ratio 0.6 adds 12 to this zone's
                // month.
                Zone.Heating.W_gen_aux[_Index] += _Generator.W_gen_aux[_Index] * _Ratio;
                // Pilot-flame energy is scaled by f_gebouw and by the zone's area ratio.
                Zone.Heating.W_gen_aux_fi[_Index] += _Generator.W_gen_aux_fi[_Index] * ClimateZone.HeatingInput.f_gebouw * _Ratio;

            }
        }
    }

    /// <summary>
    /// Spreads a fixed yearly amount of 695 per pilot flame over the months by each month's share
    /// of the annual hours. Example: 2 flames in a month holding one twelfth of the annual hours
    /// give 2 × 695 / 12 ≈ 115.8. With no pilot flames the array is left as it was.
    /// </summary>
    private void CalculateAuxilaryEnergyUsePilotFlames(HeatingGenerator Generator)
    {
        if (Generator.NumberOfPilotFlames > 0)
        {
            for (var _Index = 0; _Index < 12; _Index++)
            {
                Generator.W_gen_aux_fi[_Index] = Generator.NumberOfPilotFlames * 695D * (Table17_1.t_mi(_Index) / Table17_1.t_an());
            }
        }
    }

    /// <summary>
    /// Device-constant method for individual gas in-room devices, electric heat pumps and small
    /// CHP. It runs only when WithPowerPlug is set; otherwise the generator's W_gen_aux is not
    /// written.
    /// </summary>
    private void CalculateAuxilaryEnergyUseBoilersHeatpumps(HeatingGenerator Generator)
    {
        if (Generator.WithPowerPlug)
        {
            var _DeviceConstantA = Generator.DeviceConstantA;
            var _DeviceConstantB = Generator.DeviceConstantB;
            var _DeviceConstantC = Generator.DeviceConstantC;
            var _NominalLoad = Generator.NominalLoad;

            // Default values
            if (_DeviceConstantA <= 0.0 || _DeviceConstantB <= 0.0 || _DeviceConstantC <= 0.0 || _NominalLoad <= 0.0)
            {
                // If any one of the four inputs is zero or negative, all four are replaced, so a
                // partly filled set is discarded. Example: a gas device installed in 2010 gets A
                // 87.6, B 0.132, C 0.4 and nominal load 24; an electric one gets A 43.8, B 0.132,
                // C 0.7 and load 3.
                _DeviceConstantA = Generator.EnergyCarrier == EnergyCarrierEnum.Gas && Generator.InstallationYear < 2015 ? 87.6 : 43.8;
                _DeviceConstantB = 0.132;
                _DeviceConstantC = Generator.EnergyCarrier == EnergyCarrierEnum.Gas ? 0.4 : 0.7;
                _NominalLoad = Generator.EnergyCarrier == EnergyCarrierEnum.Gas ? 24.0 : 3.0;
            }

            // The values actually used are stored on the generator in the *_calc properties, kept
            // apart from the inputs.
            Generator.DeviceConstantA_calc = _DeviceConstantA;
            Generator.DeviceConstantB_calc = _DeviceConstantB;
            Generator.DeviceConstantC_calc = _DeviceConstantC;
            Generator.NominalLoad_calc = _NominalLoad;

            if (_NominalLoad <= 0.0)
            {
                _NominalLoad = 24.0;
            }
            // Writes the effective nominal load back to the generator when none was given, so
            // later readers of NominalLoad see it.
            if (Generator.NominalLoad <= 0.0)
            {
                Generator.NominalLoad = _NominalLoad;
            }

            // Calculation factors
            for (var _Index = 0; _Index < 12; _Index++)
            {
                // A device count of zero or below is treated as one device.
                var _Devices = 1.0;
                if (Generator.NumberOfDevices > 0)
                {
                    _Devices = Generator.NumberOfDevices;
                }

                // Input energy is divided evenly over the devices, the formula is applied to one
                // device, and the result is multiplied back. Example: E_gen_in 1200 with 3 devices
                // gives 400 per device, and the single-device result is multiplied by 3.
                var _LoadPerDevice = Generator.E_gen_in[_Index] / _Devices;
                Generator.W_gen_aux[_Index] = FormulasHeating.W_H_gen_gi_aux_mi(_DeviceConstantA, _DeviceConstantB, _DeviceConstantC, _LoadPerDevice, _NominalLoad) * _Devices;
            }
        }
    }

    /// <summary>
    /// Generic method for devices that do not use the device-constant formula. Three indicator
    /// values feed W_H_aux_gen_mi. The power-plug term is 10 when a plug is present. The carrier
    /// term is 1 for gas and liquid gas, or 10 for light oil, black oil and biomass, or coal when
    /// not manually operated. The type term is 10 for a solar boiler. Every other case gives 0.
    /// </summary>
    private void CalculateAuxilaryEnergyUseOtherDevices(HeatingGenerator Generator)
    {
        var _WithPowerPlug = 0.0;
        if (Generator.WithPowerPlug)
        {
            _WithPowerPlug = 10.0;
        }

        var _EnergyCarrier = 0.0;
        if (Generator.EnergyCarrier == EnergyCarrierEnum.Gas || Generator.EnergyCarrier == EnergyCarrierEnum.LiquidGas)
        {
            _EnergyCarrier = 1.0;
        }
        else
        {
            // Manually operated oil, biomass and coal devices keep the carrier term 0, as do
            // electric ones.
            if (!Generator.ManuallyOperated)
            {
                if (Generator.EnergyCarrier == EnergyCarrierEnum.OilLight || Generator.EnergyCarrier == EnergyCarrierEnum.OilBlackAndBiomass ||
                    Generator.EnergyCarrier == EnergyCarrierEnum.Coal)
                {
                    _EnergyCarrier = 10.0;
                }
            }
        }

        var _GeneratorType = 0.0;
        if (Generator.GeneratorType == HeatingGeneratorTypeEnum.SolarBoiler)
        {
            _GeneratorType = 10;
        }

        var _NominalLoad = Generator.NominalLoad;
        for (var _Index = 0; _Index < 12; _Index++)
        {
            var _tMi = Table17_1.t_mi(_Index);
            // Generator output is divided by f_gebouw before the on-time is computed; with
            // f_gebouw 2, an output of 1000 is treated as 500.
            var _Load = Generator.Q_gen_out[_Index] * (1.0 / ClimateZone.HeatingInput.f_gebouw); // Multiple buildings corrected
            var _Ratio = Generator.F_gen_pref[_Index];
            // Modulation is floored at 0.4: an input of 0.3 becomes 0.4, while 0.6 stays 0.6.
            var _MinimalModulation = Math.Max(0.4, Generator.MinimalModulation);
            // Operating time in the month follows from load, nominal load, modulation and the
            // month's hours. It then feeds the auxiliary formula together with f_gebouw.
            var _tOn = FormulasHeating.t_on_gi_mi(_Load, _NominalLoad, _MinimalModulation, _tMi);
            Generator.W_gen_aux[_Index] = FormulasHeating.W_H_aux_gen_mi(Generator.NumberOfDevices, _WithPowerPlug, _tMi, _EnergyCarrier, _GeneratorType, _NominalLoad, _tOn, ClimateZone.HeatingInput.f_gebouw);

            // With several identical systems the per-system result is scaled up by their count;
            // for example, 3 systems triple each month.
            if (ClimateZone.HeatingInput.NumberOfSystems > 1)
            {
                Generator.W_gen_aux[_Index] *= ClimateZone.HeatingInput.NumberOfSystems;
            }
        }
    }

    /// <summary>
    /// Storage auxiliary energy is zero for every month. The fresh array gives the W_aux sum
    /// defined values to read.
    /// </summary>
    private void CalculateAuxilaryEnergyUseStorage(CalculationZone Zone)
    {
        Zone.Heating.W_sto_aux = new double[12];
    }

    /// <summary>
    /// Computes pump energy for hydronic distribution, shared over zones by floor area. A SumAg of
    /// zero or less is taken from the zones. A DeltaThetaMin of 98 or more, including the default
    /// 99, means it is derived from the zones' temperatures; a smaller value is used as given.
    /// Reads Theta_in, Theta_out and t_op, so CalculateOperatingTime must run first.
    /// </summary>
    public void CalculateAuxilaryEnergyUseDistribution(double SumAg = 0.0, double DeltaThetaMin = 99.0)
    {
        if (SumAg <= 0.0)
        {
            SumAg = ClimateZone.CalculationZones.Sum(x => x.A_g);
        }

        var _QHn = 0.0;
        var _ToP = 0.0;
        var _Index = 0;
        var _CalculatedDeltaThetaMin = DeltaThetaMin >= 98.0;

        foreach (var _Zone in ClimateZone.CalculationZones)
        {
            // Finds the peak of the zone's Q_nd_Theta and the first month holding it; FindIndex
            // returns the earliest match on ties.
            var _QHnMaxZi = _Zone.Heating.Q_nd_Theta.Max();
            var _QHnMaxIndex = _Zone.Heating.Q_nd_Theta.ToList().FindIndex(x => x == _QHnMaxZi);
            // The strict comparison keeps the earliest zone on ties. If no zone has a positive
            // peak, _QHn, _Index and _ToP stay 0.
            if (_QHnMaxZi > _QHn)
            {
                _QHn = _QHnMaxZi;
                _Index = _QHnMaxIndex;
                _ToP = ClimateZone.HeatingInput.t_op[_Index];
            }

            // Takes the minimum over zones of supply minus return temperature at each zone's own
            // peak month. The starting 99 is replaced by the first zone; differences of 15 and 12
            // give 12.
            if (_CalculatedDeltaThetaMin)
            {
                var _ThetaIn = _Zone.Heating.Theta_in[_QHnMaxIndex];
                var _ThetaOut = _Zone.Heating.Theta_out[_QHnMaxIndex];
                DeltaThetaMin = Math.Min(DeltaThetaMin, _ThetaIn - _ThetaOut);
            }
        }

        // Peak demand is shared by identical systems: 3 systems turn 9000 into 3000 per system.
        if (ClimateZone.HeatingInput.NumberOfSystems > 1)
        {
            _QHn /= ClimateZone.HeatingInput.NumberOfSystems;
        }

        var _AllZonesDomesticFunction = ClimateZone.CalculationZones.All(z => z.IsDomesticFunction);
        // True when a distribution exists and pump energy is explicitly marked as not included.
        // With the flag unset, it is true when at least one generator efficiency was not taken
        // from a table; CalculateEnergyUseHeating sets Eta_gen_FromTable. When false, the method
        // ends without writing any zone arrays.
        var _NoAuxilaryEnergyIncluded = ClimateZone.HeatingInput.Distribution != null &&
                                        (ClimateZone.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded.HasValue
                                            ? !ClimateZone.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded.Value
                                            : !ClimateZone.HeatingInput.Generators.TrueForAll(x => x.Eta_gen_FromTable));

        if (_NoAuxilaryEnergyIncluded)
        {
            // L_max is computed only when not already positive. It is stored on HeatingInput, so
            // later calls reuse the first result. Sources are tried in order: a given maximum
            // length when not all zones are domestic; the building floor count with SumAg for an
            // all-domestic individual installation; the climate zone's floor count with A_g_si;
            // and finally the building's floor count and A_g.
            if (ClimateZone.HeatingInput.L_max <= 0.0)
            {
                if (!_AllZonesDomesticFunction && ClimateZone.HeatingInput.Distribution.PipingLengthMaximum > 0.0)
                {
                    ClimateZone.HeatingInput.L_max = ClimateZone.HeatingInput.Distribution.PipingLengthMaximum;
                }
                else if (_AllZonesDomesticFunction && ClimateZone.HeatingInput.IndividualInstallation)
                {
                    // Building is cast to Regelgeving.CommonData.Building to reach NumberOfFloors
                    // and A_g.
                    ClimateZone.HeatingInput.L_max = FormulasHeating.L_max_si(((Regelgeving.CommonData.Building)Building).NumberOfFloors, SumAg);
                }
                else if (ClimateZone.NumberOfFloors > 0 && ClimateZone.HeatingInput.A_g_si > 0.0)
                {
                    ClimateZone.HeatingInput.L_max = FormulasHeating.L_max_si(ClimateZone.NumberOfFloors, ClimateZone.HeatingInput.A_g_si);
                }
                else
                {
                    ClimateZone.HeatingInput.L_max = FormulasHeating.L_max_si(((Regelgeving.CommonData.Building)Building).NumberOfFloors, ((Regelgeving.CommonData.Building)Building).A_g);
                }
            }

            //stap 2 DELTA_p_H_dis
            var _Delta_pAdd = DetermineDistributionAdditionalResistance();
            // Design pressure loss from the maximum pipe length plus the extra resistance of
            // emitters, the heat source term and heat flow meters.
            var _Deltap_H_dis = FormulasHeating.Delta_p_H_dis_si(ClimateZone.HeatingInput.L_max, _Delta_pAdd);

            //Stap2 f_H_corr
            var _H = 1.15;
            if (ClimateZone.HeatingInput.HydraulicTuning != HydraulicTuningHeatingEnum.No && ClimateZone.HeatingInput.HydraulicTuning != HydraulicTuningHeatingEnum.Unknown)
            {
                _H = 1.0;
            }

            var _f_H_corr = FormulasHeating.f_H_corr_si(_H);

            // V_H_dis;hyd
            var _V_H_hyd_dis = FormulasHeating.V_H_dis_si(_QHn, _ToP, DeltaThetaMin, ClimateZone.HeatingInput.f_gebouw);
            var _P_H_hydr_dis = FormulasHeating.P_H_hydr_dis_si(_Deltap_H_dis, _V_H_hyd_dis);
            // P_H_e_dis
            var _P_H_e_dis = 0.0;
            // Electric pump power is taken from the given total pump power when present. Otherwise
            // it is derived directly from a hydraulic power of 2.5 or more, or through a reference
            // power when the hydraulic power is smaller.
            if (ClimateZone.HeatingInput.Distribution.PumpsTotalPower > 0.0)
            {
                _P_H_e_dis = FormulasHeating.f_H_e_si(ClimateZone.HeatingInput.Distribution.PumpsTotalPower, _P_H_hydr_dis);
            }
            else if (_P_H_hydr_dis >= 2.5)
            {
                _P_H_e_dis = FormulasHeating.f_H_e_si(_P_H_hydr_dis);
            }
            else
            {
                var _P_H_ref_dis = FormulasHeating.P_H_ref_si(_P_H_hydr_dis);
                _P_H_e_dis = FormulasHeating.f_H_e_si(_P_H_ref_dis, _P_H_hydr_dis);
            }

            // epsilon;H;dis
            var _Epsilon_H_dis = ClimateZone.HeatingInput.Distribution.PumpsAverageEEI;
            // Without a given average EEI, the default is 0.23, or 0.25 when the hydraulic power
            // reaches 2.5.
            if (_Epsilon_H_dis <= 0.0)
            {
                _Epsilon_H_dis = 0.23;
                if (_P_H_hydr_dis >= 2.5)
                {
                    _Epsilon_H_dis = 0.25;
                }
            }

            //stap 4 W_H_aux;dis
            foreach (var _Zone in ClimateZone.CalculationZones)
            {
                // Q_dis_aux_rbl and Q_dis_aux_rvd are written by index and not reallocated, so
                // those zone arrays must already exist.
                _Zone.Heating.W_dis_aux = new double[12];
                var _WaAH = _Zone.A_g;
                var _f_H_e_dis = FormulasHeating.epsilon_H_dis_si(_P_H_e_dis, _Epsilon_H_dis);
                for (var _J = 0; _J < 12; _J++)
                {
                    var _W_H_dis_hyd = FormulasHeating.W_H_dis_hydr_si_mi(_P_H_hydr_dis, ClimateZone.HeatingInput.t_op[_J], _f_H_corr);
                    // Monthly pump energy follows from hydraulic power, the month's operating
                    // hours and f_H_corr. It is shared by the zone's A_g over SumAg and by
                    // f_gebouw.
                    _Zone.Heating.W_dis_aux[_J] = FormulasHeating.W_H_aux_dis_si(_W_H_dis_hyd, _f_H_e_dis, _WaAH, SumAg, ClimateZone.HeatingInput.f_gebouw);

                    // A fixed fraction of 0.25 splits the pump energy into its two heat parts.
                    // These are taken before the multi-system scaling below, so they stay per
                    // system while W_dis_aux is multiplied.
                    const double _f_H_rbl_dis_zi_mi = 0.25;
                    _Zone.Heating.Q_dis_aux_rbl[_J] = FormulasHeating.Q_H_dis_aux_rbl_zi_mi(_f_H_rbl_dis_zi_mi, _Zone.Heating.W_dis_aux[_J]);
                    _Zone.Heating.Q_dis_aux_rvd[_J] = FormulasHeating.Q_H_dis_aux_rvd_zi_mi(_f_H_rbl_dis_zi_mi, _Zone.Heating.W_dis_aux[_J]);

                    if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                    {
                        _Zone.Heating.W_dis_aux[_J] *= ClimateZone.HeatingInput.NumberOfSystems;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Extra pressure loss is the largest emitter term, plus a term from the design temperature
    /// difference and the heat source, plus 10 per heat flow meter. Returns 0 without a
    /// distribution, or when every emitter is of type Other; an empty emitter list also counts,
    /// because All is true for an empty sequence.
    /// </summary>
    private double DetermineDistributionAdditionalResistance()
    {
        if (ClimateZone.HeatingInput.Distribution is null || ClimateZone.HeatingInput.Emission.Emitters.All(e => e.EmitterType == EmitterTypeEnum.Other))
        {
            return 0.0;
        }

        var _Deltap_H_em_hs_ct = 0.0;
        var _EmittersUfh = new List<EmitterTypeEnum> { EmitterTypeEnum.ConcreteCore, EmitterTypeEnum.ClayPlaster, EmitterTypeEnum.DryFill };
        var _EmittersRt = new List<EmitterTypeEnum> { EmitterTypeEnum.ConvectorOrMetalPanel, EmitterTypeEnum.Radiator };

        foreach (var _Emitter in ClimateZone.HeatingInput.Emission.Emitters)
        {
            var _Delta_pDelta = 0.0;
            if (_EmittersUfh.Contains(_Emitter.EmitterType))
            {
                _Delta_pDelta = 4.5;
            }
            else if (_EmittersRt.Contains(_Emitter.EmitterType))
            {
                _Delta_pDelta = 2.0;
            }
            // The largest emitter term counts, not the sum: a radiator (2.0) together with
            // concrete core heating (4.5) gives 4.5. Emitter types outside both lists add 0.
            _Deltap_H_em_hs_ct = Math.Max(_Deltap_H_em_hs_ct, _Delta_pDelta); // maatgevend
        }

        // Design difference between supply and return temperature; for example, 45 and 38 give 7.
        var _DeltaTheta_ds = ClimateZone.HeatingInput.Emission.DesignSupplyTemperature - ClimateZone.HeatingInput.Emission.DesignReturnTemperature;
        var _Theta_W_s = 20.0;
        // The source temperature term defaults to 20. A solar generator sets it to the design
        // difference itself; this check comes before heat pumps and solar boilers, which set 10.
        if (ClimateZone.HeatingInput.Generators.Count(g => g.EnergyCarrier == EnergyCarrierEnum.Solar || g.EnergyCarrier == EnergyCarrierEnum.SolarHeat) > 0)
        {
            _Theta_W_s = _DeltaTheta_ds;
        }
        else if (ClimateZone.HeatingInput.Generators.Count(g => g.GeneratorType == HeatingGeneratorTypeEnum.HeatPump || g.GeneratorType == HeatingGeneratorTypeEnum.SolarBoiler) > 0)
        {
            _Theta_W_s = 10.0;
        }

        var _Deltap_H_dis_hs_nt_une = 0.0;
        // Formula choice. A heat pump at 45/38 has difference 7 and source term 10, so it uses the
        // one-argument V2 formula. A difference of 7 with source term 20 uses the two-argument V2
        // formula. A 70/50 boiler with difference 20 uses the FormulasHeating version.
        if (_Theta_W_s <= 10 && _DeltaTheta_ds <= 10)
        {
            _Deltap_H_dis_hs_nt_une = FormulasHeatingV2.Delta_p(_DeltaTheta_ds);
        }
        else if (_Theta_W_s > 10 && _DeltaTheta_ds <= 10)
        {
            _Deltap_H_dis_hs_nt_une = FormulasHeatingV2.Delta_p(_DeltaTheta_ds, _Theta_W_s);
        }
        else
        {
            _Deltap_H_dis_hs_nt_une = FormulasHeating.Delta_p(_DeltaTheta_ds);
        }

        // Control resistance is 10 per heat flow meter, so 2 meters add 20.
        var _Delta_p_H_ctrl = ClimateZone.HeatingInput.Distribution.HeatFlowMeters * 10.0;

        return _Deltap_H_em_hs_ct + _Deltap_H_dis_hs_nt_une + _Delta_p_H_ctrl;
    }

    /// <summary>
    /// Fan energy of all emitters is shared by this zone's floor area and turned into monthly
    /// energy with the operating hours t_op. Example: fans of 30 and 20, with the zone holding 40
    /// of 100 m², give 20 for this zone.
    /// </summary>
    private void CalculateAuxilaryEnergyUseEmission(CalculationZone Zone, double SumAg)
    {
        Zone.Heating.W_em_aux = new double[12];

        var _W_Fan_Em = ClimateZone.HeatingInput.Emission.Emitters.Sum(e => e.FanPower) * Zone.A_g / SumAg;

        for (var _Index = 0; _Index < 12; _Index++)
        {
            Zone.Heating.W_em_aux[_Index] = FormulasHeating.W_fan_em_zi_mi(_W_Fan_Em, ClimateZone.HeatingInput.t_op[_Index]);
        }
    }

    /// <summary>
    /// Fills the node arrays of each zone in turn; the private overload holds the steps.
    /// </summary>
    public void CalculateNodeInput()
    {
        foreach (var _Zone in ClimateZone.CalculationZones)
        {
            CalculateNodeInput(_Zone);
        }
    }

    /// <summary>
    /// The zone recalculation runs only when the heat-pump power curve P_hp_pr_Theta has a positive
    /// sum. The check does not depend on the zone, and the annual demand returned for each zone is
    /// discarded here.
    /// </summary>
    public void RecalculateHeatingDemand(bool UseMWA, bool Use_T_i_fl)
    {
        foreach (var _Zone in ClimateZone.CalculationZones)
        {
            if (ClimateZone.HeatingInput.P_hp_pr_Theta.Sum() > 0.0)
            {
                RecalculateHeatingDemand(ClimateZone, _Zone, UseMWA, Use_T_i_fl);
            }
        }
    }

    /// <summary>
    /// Splits the total node input of all zones over the generators month by month and derives each
    /// generator's input energy from its efficiency. It adds per-zone energy by carrier into E_ci
    /// and heat-pump input into Q_hp_in. Needs Q_nod_input from CalculateNodeInput. Zone totals are
    /// added with += and are not reset by this method.
    /// </summary>
    public void CalculateEnergyUseHeating()
    {
        // Generators are sorted by efficiency first, then regrouped by type priority.
        // OrderByDescending is stable and Where keeps order, so within a type the most efficient
        // comes first. Generators whose type is not in the priority list take no part in the
        // split. Missing efficiencies are filled in after this sort, so they sort as 0.
        var _Generators = ClimateZone.HeatingInput.Generators.OrderByDescending(x => x.Eta_gen).ToList();
        var _GeneratorTypePriority = new List<HeatingGeneratorTypeEnum>
            { HeatingGeneratorTypeEnum.HeatPump, HeatingGeneratorTypeEnum.SolarBoiler, HeatingGeneratorTypeEnum.Chp, HeatingGeneratorTypeEnum.InRoom, HeatingGeneratorTypeEnum.Oven, HeatingGeneratorTypeEnum.Boiler, HeatingGeneratorTypeEnum.ConvectorHeater, HeatingGeneratorTypeEnum.HrStove, HeatingGeneratorTypeEnum.Hre };
        var _GeneratorsSorted = new List<HeatingGenerator>();
        foreach (var PriorityType in _GeneratorTypePriority)
        {
            _GeneratorsSorted.AddRange(_Generators.Where(x => x.GeneratorType == PriorityType));
        }

        var _PDesign = 0.0;
        // Design power for a renovation with an added generator comes from Phi_H_tot of the yearly
        // node input of all zones. Otherwise it is the sum of the nominal loads.
        if (ClimateZone.HeatingInput.RenovationGeneratorAdded)
        {
            var _Qin = ClimateZone.CalculationZones.Sum(x => x.Heating.Q_nod_input.Sum());
            _PDesign = FormulasHeating.Phi_H_tot(_Qin);
        }
        else
        {
            _PDesign = _GeneratorsSorted.Sum(y => y.NominalLoad);
        }

        var _BetaPrev = new double[12];
        foreach (var _Generator in _GeneratorsSorted)
        {
            // A missing efficiency is looked up from tables, with domestic treatment when any zone
            // is domestic. It is flagged with Eta_gen_FromTable, which the distribution pump
            // calculation reads.
            if (_Generator.Eta_gen <= 0.0)
            {
                var _DomesticFunction = ClimateZone.CalculationZones.Any(z => z.IsDomesticFunction);
                _Generator.Eta_gen = DetermineGeneratorEfficiency(ClimateZone.HeatingInput, _Generator, _DomesticFunction);
                _Generator.Eta_gen_FromTable = true;
            }

            _Generator.Beta_gen = 1.0;
            if (_PDesign > 0.0)
            {
                // Share of the design power: loads of 30 and 10 with design power 40 give 0.75 and
                // 0.25.
                _Generator.Beta_gen = _Generator.NominalLoad / _PDesign;
            }

            for (var _Index = 0; _Index < 12; _Index++)
            {
                double _F_gen_i_mi;
                // A given F_gen between 0 and 1 is used for every month; otherwise the monthly
                // table value for this generator's share is used.
                if (_Generator.F_gen > 0.0 && _Generator.F_gen <= 1.0)
                {
                    _F_gen_i_mi = _Generator.F_gen;
                }
                else
                {
                    _F_gen_i_mi = Table9_23.f_H_gen_i_mi(_Generator.Beta_gen, _Index);
                }

                // Because && binds tighter than ||, the first generator takes its fraction. A
                // later generator takes its fraction when it fits in one minus the previous
                // generator's fraction, and otherwise takes that remainder. _BetaPrev holds only
                // the previous generator's fraction, not a running total. Example: 0.7 first; then
                // 0.5 gets 0.3; then a third with 0.2 is compared against 1 − 0.5 and keeps 0.2.
                if (_BetaPrev[_Index] <= 0.0 || 1.0 - _BetaPrev[_Index] >= _F_gen_i_mi && _F_gen_i_mi > 0.0)
                {
                    _Generator.F_gen_pref[_Index] = _F_gen_i_mi;
                }
                else
                {
                    _Generator.F_gen_pref[_Index] = 1.0 - _BetaPrev[_Index];
                }
                _BetaPrev[_Index] = _F_gen_i_mi;
            }
        }

        var _AgSum = ClimateZone.CalculationZones.Sum(x => x.A_g);

        for (var _Index = 0; _Index < 12; _Index++)
        {
            var _Qp = 0.0;
            // Heat asked of the generators this month, found by summing node input over the zones.
            var _Qg_out = ClimateZone.CalculationZones.Sum(x => x.Heating.Q_nod_input[_Index]);
            foreach (var _Generator in _GeneratorsSorted)
            {
                var _Ec = _Generator.EnergyCarrier;
                // Each generator delivers the smaller of what is still unassigned and its
                // preferred share. Example: 1000 with preferences 0.7 and 0.3 gives 700, then
                // min(300, 300) = 300. If the preferences sum to less than one, the rest stays
                // unassigned.
                var _QPrev = _Qg_out - _Qp;
                var _QPref = _Generator.F_gen_pref[_Index] * _Qg_out;
                _Generator.Q_gen_out[_Index] = Math.Min(_QPrev, _QPref);
                _Qp += _Generator.Q_gen_out[_Index];

                // Generators with Use_f_prac pass 0.95 instead of 1.0 into the input-energy
                // formula and into the heat-pump efficiency below.
                var _Load = 1.0;
                if (_Generator.Use_f_prac)
                {
                    _Load = 0.95;
                }
                _Generator.E_gen_in[_Index] = FormulasHeating.E_H_gen_gi_cr_j_mi_in(_Generator.Q_gen_out[_Index], _Generator.Eta_gen, _Load);

                foreach (var _Zone in ClimateZone.CalculationZones)
                {
                    // The zone's share of climate-zone totals by floor area, multiplied by the
                    // number of systems because generator figures are per system.
                    var _AgRatio = _Zone.A_g / _AgSum;
                    if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                    {
                        _AgRatio *= ClimateZone.HeatingInput.NumberOfSystems;
                    }

                    if (_Generator.GeneratorType == HeatingGeneratorTypeEnum.HeatPump || _Generator.GeneratorType == HeatingGeneratorTypeEnum.SolarBoiler)
                    {
                        if (_Generator.AnnualRenewableEnergy > 0)
                        {
                            // A given yearly renewable amount is spread over the months by their
                            // share of annual hours, t_mi / t_an, and shared by the zone's floor area.
                            _Zone.Heating.Q_hp_in[_Index] += _Generator.AnnualRenewableEnergy * (Table17_1.t_mi(_Index) / Table17_1.t_an()) * _AgRatio;
                        }
                        else if (_Generator.HeatPumpSource == HeatPumpSourceEnum.Air ||
                                 _Generator.HeatPumpSource == HeatPumpSourceEnum.AirParMeasurement ||
                                 _Generator.HeatPumpSource == HeatPumpSourceEnum.Exhaust ||
                                 _Generator.HeatPumpSource == HeatPumpSourceEnum.ExhaustPar)
                        {
                            // Air and exhaust-air heat pumps without a given renewable amount get
                            // their input from output and efficiency times load, with system
                            // factor 1. Other sources add nothing to Q_hp_in.
                            var _Fsys = 1.0;
                            var _Eff = _Generator.Eta_gen * _Load;
                            _Zone.Heating.Q_hp_in[_Index] += FormulasTotal.Q_H_hp_mi_in(_Generator.Q_gen_out[_Index], _Eff, _Fsys) * _AgRatio;
                        }
                    }

                    // Per-carrier arrays are created on first use, and several generators of one
                    // carrier add into the same array.
                    if (!_Zone.Heating.E_ci.ContainsKey(_Ec))
                    {
                        _Zone.Heating.E_ci.Add(_Ec, new double[12]);
                    }

                    _Zone.Heating.E_ci[_Ec][_Index] += _Generator.E_gen_in[_Index] * _AgRatio;
                }
            }
        }
    }

    /// <summary>
    /// For one zone and each month, the chain runs as follows. Demand is divided per system, then
    /// emission loss and emission input are found. Distribution input comes from emission input,
    /// pipe losses and recovered pump heat. Node output adds ventilation, humidification and hot
    /// water, and node input follows after solar gains. Reads Q_dis_ls and Q_dis_aux_rvd from the
    /// loss and pump methods.
    /// </summary>
    private void CalculateNodeInput(CalculationZone Zone)
    {
        var _Delta_Theta_Int_Inc = Zone.Heating.Delta_Theta_int_inc;
        for (var _Index = 0; _Index < 12; _Index++)
        {
            var _QHnd = Zone.Heating.Q_nd[_Index];
            // Demand is divided by the number of identical systems; for example, 3 systems turn
            // 900 into 300.
            if (ClimateZone.HeatingInput.NumberOfSystems > 1)
            {
                _QHnd /= ClimateZone.HeatingInput.NumberOfSystems;
            }

            // Emission loss uses the set point raised by Delta_Theta_int_inc, which
            // CalculateOperatingTime stores, and the month's mean outdoor temperature.
            var _Theta_H_int_inc = FormulasHeating.Theta_H_int_inc_zi(Zone.Heating.Theta_int_set[_Index], _Delta_Theta_Int_Inc);
            var _Theta_H_avg = Table17_1.Theta_e_avg_mi(_Index);
            Zone.Heating.Q_em_ls[_Index] = FormulasHeating.Q_H_em_ls_zi_mi(_QHnd, _Delta_Theta_Int_Inc, _Theta_H_int_inc, _Theta_H_avg);

            Zone.Heating.Q_em_in[_Index] = FormulasHeating.Q_H_em_in_zi_si_mi(_QHnd, Zone.Heating.Q_em_ls[_Index]);

            var _Q_hem_in = Zone.Heating.Q_em_in[_Index];
            var _Q_hdis_ls = Zone.Heating.Q_dis_ls[_Index];
            Zone.Heating.Q_dis_in[_Index] = FormulasHeating.Q_H_dis_in_zi_si_mi(_Q_hem_in, _Q_hdis_ls, Zone.Heating.Q_dis_aux_rvd[_Index]);
        }

        for (var _Index = 0; _Index < 12; _Index++)
        {
            var _QHnAh = Zone.Ventilation.Heating.Q_AHU_in_req[_Index];
            var _Q_hhum = Zone.Humidification.Q_H_hum_zi_mi[_Index];
            // The building's hot-water generator input is added at the node, so hot-water results
            // must be present first.
            var _Q_W_gen_ls_sto = Building.HotWater.E_W_gen_in_prac_BWP[_Index];

            var _Q_H_nd_hum_ctr = 0.0; // niet voor deze norm
            Zone.Heating.Q_nod_out[_Index] = FormulasHeating.Q_H_nod_out(Zone.Heating.Q_dis_in[_Index], _QHnAh, _Q_hhum, _Q_W_gen_ls_sto, _Q_H_nd_hum_ctr);
            // Node losses are set to zero here; the solar step and the final node input read these
            // zeros.
            Zone.Heating.Q_nod_ls[_Index] = 0.0;
        }

        // Solar heat for the whole climate zone is computed after this zone's node output. It
        // reads Q_nod_out of all zones as they stand at that moment, and it may add to
        // HeatingInput.Q_H_ren and Building.HotWater.W_aux_sol on each call.
        CalculateSolarEnergyHeating();

        for (var _Index = 0; _Index < 12; _Index++)
        {
            // Usable solar gains at the node follow from node output, node losses and the climate
            // zone's renewable heat Q_H_ren. Node input is then formed from the same three
            // quantities.
            Zone.Heating.Q_nod_gns[_Index] = FormulasHeatingV2.Q_ren_sol_prac_si_mi(Zone.Heating.Q_nod_out[_Index], Zone.Heating.Q_nod_ls[_Index], ClimateZone.HeatingInput.Q_H_ren[_Index]);
            Zone.Heating.Q_nod_input[_Index] = FormulasHeating.Q_H_nod_in(Zone.Heating.Q_nod_out[_Index], Zone.Heating.Q_nod_ls[_Index], Zone.Heating.Q_nod_gns[_Index]);
        }
    }

    /// <summary>
    /// Solar heat for space heating from solar water heaters of type VW; other types are skipped.
    /// For each month it derives collector loop, storage and usage factors and forms X and Y from
    /// them. The result is renewable heat for the system and the climate zone, plus pump auxiliary
    /// energy for the building. Months without initial heat demand are skipped and keep earlier
    /// values.
    /// </summary>
    private void CalculateSolarEnergyHeating()
    {
        var _SolarSystems = ClimateZone.HeatingInput.SolarWaterHeaters;
        foreach (var _SolarSystem in _SolarSystems)
        {
            if (_SolarSystem.TypeOfSolarWaterHeaterSystem == TypeOfSolarWaterHeaterSystem.VW)
            {
                var _Isol_Mi = new double[12];
                // Irradiation stays 0 for every month unless the inclination is at most 180 and
                // the orientation is known.
                if (_SolarSystem.Inclination <= 180 && _SolarSystem.Orientation != OrientationEnum.Unknown)
                {

                    for (var _Index = 0; _Index < 12; _Index++)
                    {
                        _Isol_Mi[_Index] = Table17_2.Isol_mi(_Index, _SolarSystem.Inclination, _SolarSystem.Orientation);
                    }
                }

                var _F_gebouw = ClimateZone.HeatingInput.f_gebouw;
                var _f_sol = 1.0;
                var _a1 = Table13_14.a1(_SolarSystem.TypeOfCollector);
                var _a2 = Table13_14.a2(_SolarSystem.TypeOfCollector);
                var _H_loop_p = FormulasHotWater.H_loop_p(5.0, 0.5, _SolarSystem.SurfaceOfTheCollector, _f_sol);
                var _Eta_o = Table13_14.eta_o(_SolarSystem.TypeOfCollector);
                var _A_col_4 = 100.0; // m²
                var _H_s_sto_hx = FormulasHotWater.H_s_sto_hx(_A_col_4, _SolarSystem.SurfaceOfTheCollector, _f_sol);
                var _H_sto_hx = 0.9;
                var _f_aux = FormulasHotWater.f_aux(1, _SolarSystem.V_sto_bu, _SolarSystem.V_sto_tot);

                // A given storage loss is passed through AfrondenVolgensBijlageJNaarBoven.
                // Otherwise it is derived from the energy label and total storage volume through
                // Table13_9.
                var _H_sto_ls_tot = _SolarSystem.H_sto_ls_tot;
                if (_H_sto_ls_tot <= 0.0)
                {
                    var _S_sto_ls_conn = FormulasHotWater.S_sto_ls_conn(0.0, Table13_9.S_sto_ls(_SolarSystem.EnergyLabel, _SolarSystem.V_sto_tot));
                    _H_sto_ls_tot = FormulasHotWater.H_sto_ls_tot(_S_sto_ls_conn);
                }
                else
                {
                    _H_sto_ls_tot = _H_sto_ls_tot.AfrondenVolgensBijlageJNaarBoven();
                }

                var _Khem50_ave = Table13_14.khem50(_SolarSystem.TypeOfCollector);

                // Collector area per storage volume, 0 when there is no volume. It is stored on
                // ProductionInput and used for the PVT factor.
                var _Acol_N_Vsto = 0.0;
                if (_SolarSystem.V_sto_tot > 0.0)
                {
                    _Acol_N_Vsto = _SolarSystem.SurfaceOfTheCollector / _SolarSystem.V_sto_tot;
                }
                ClimateZone.ProductionInput.Acol_N_Vsto = _Acol_N_Vsto;
                var _f_PVT_th = Table13_16.f_PVT_th(_Acol_N_Vsto, _SolarSystem.PvtSystem);

                var _P_sol_pmp = FormulasHotWater.P_sol_pmp(Table13_11.P_sol_pmp_std(), Table13_11.P_sol_pmp_area(), _SolarSystem.SurfaceOfTheCollector, _f_sol);
                var _t_H_sol_aux = 2000.0;
                for (var _Index = 0; _Index < 12; _Index++)
                {
                    // Initial demand is the node output of this climate zone's zones plus the node
                    // losses of all zones in all climate zones of the building.
                    var _Q_H_nd_init = ClimateZone.CalculationZones.Sum(x => x.Heating.Q_nod_out[_Index]) +
                                       Building.ClimateZones.SelectMany(x => x.CalculationZones).Sum(y => y.Heating.Q_nod_ls[_Index]);

                    if (_Q_H_nd_init > 0.0)
                    {
                        var _F_sh_ob_mi = Table17_3.F_sh_ob_mi(_Index, "P", _SolarSystem.Obstruction, _SolarSystem.Orientation, _SolarSystem.Inclination, 0);
                        var _Q_W_dis_mi = ClimateZone.HotWaterInput.Sum(h => h.Q_W_dis[_Index]);
                        var _f_H_use_mi = 1.0;
                        if (_SolarSystem.TypeOfSolarWaterHeaterSystem == TypeOfSolarWaterHeaterSystem.VW)
                        {
                            _f_H_use_mi = FormulasHotWater.f_H_use_mi(_Q_H_nd_init, _Q_W_dis_mi);
                        }

                        var _A_H_sol_mi = FormulasHotWater.A_H_sol_mi(_f_H_use_mi, _SolarSystem.SurfaceOfTheCollector, _f_sol);
                        var _H_H_loop = FormulasHotWater.H_H_loop(_a1, _a2, _H_loop_p, _A_H_sol_mi);
                        var _Tres_e_avg_mi = Table17_1.Theta_e_avg_mi(_Index);
                        var _Theta_ds = ClimateZone.HeatingInput.Emission.DesignReturnTemperature;
                        var _Theta_H_ref = FormulasHotWater.theta_H_ref(_Theta_ds);
                        // The first zone's set point and the first hot-water input's storage
                        // losses stand for the climate zone, so both lists need at least one
                        // entry.
                        var _Theta_H_int_set = ClimateZone.CalculationZones[0].Heating.Theta_int_set[_Index];
                        var _H_H_sto_ls = FormulasHotWater.H_H_sto_ls(_f_H_use_mi, _H_sto_ls_tot);
                        var _V_W_sto_tot = FormulasHotWater.V_W_sto_tot(_f_H_use_mi, _SolarSystem.V_sto_tot);
                        var _V_H_sto_sol = FormulasHotWater.V_H_sto_sol(_V_W_sto_tot, _f_aux, _SolarSystem.TypeOfSolarWaterHeater);
                        var _f_H_sto_mi = FormulasHotWater.f_H_sto_mi(_A_H_sol_mi, _V_H_sto_sol);
                        var _Q_H_sol_ls_sto = ClimateZone.HotWaterInput[0].Q_W_bu_sto_ls[_Index];
                        var _Q_H_sol_ls_us = FormulasHotWater.Q_H_sol_ls_us_mi(_Q_H_nd_init, _F_gebouw, _Q_H_sol_ls_sto);
                        var _X_H_mi = FormulasHotWater.X_H_mi(_A_H_sol_mi, _H_H_loop, _H_sto_hx, _Theta_H_ref, _Tres_e_avg_mi, _f_H_sto_mi, Table17_1.t_mi(_Index), _Q_H_sol_ls_us);
                        var _Y_H_mi = FormulasHotWater.Y_H_mi(_A_H_sol_mi, _Khem50_ave, _Eta_o, _H_sto_hx, _Isol_Mi[_Index], _F_sh_ob_mi, Table17_1.t_mi(_Index), _Q_H_sol_ls_us);
                        // A fixed factor of 1.08 and storage coefficients a to f from Table13_15
                        // combine X and Y into a first solar yield.
                        var _Q_H_sol_tmp_mi = FormulasHotWater.Q_H_sol_tmp_mi(1.08, _X_H_mi, _Y_H_mi, Table13_15.waterStorage('a'), Table13_15.waterStorage('b'),
                            Table13_15.waterStorage('c'), Table13_15.waterStorage('d'), Table13_15.waterStorage('e'), Table13_15.waterStorage('f'), _Q_H_sol_ls_us);

                        var _Q_H_sol_out_mi = 0.0;
                        var _Q_H_sol_sto_ls_mi = 0.0;
                        // Only a positive first yield gives output; otherwise output and storage
                        // loss stay 0 for the month.
                        if (_Q_H_sol_tmp_mi > 0.0)
                        {
                            var _f_H_tmp_mi = FormulasHotWater.f_H_tmp_mi(_Q_H_sol_tmp_mi, _Q_H_sol_ls_us);
                            _Q_H_sol_sto_ls_mi = FormulasHotWater.Q_H_sol_sto_ls_mi(_H_H_sto_ls, _V_H_sto_sol, _V_W_sto_tot, _Theta_H_int_set, _Theta_ds, _f_H_tmp_mi, _Theta_H_int_set, Table17_1.t_mi(_Index));
                            _Q_H_sol_out_mi = FormulasHotWater.Q_H_ren_si_mi(FormulasHotWater.Q_H_sol_out_mi(_Q_H_sol_tmp_mi, _Q_H_sol_sto_ls_mi));
                        }

                        // The practical yield applies f_gebouw, 0.95 and the PVT factor, and is
                        // then added to the climate zone total.
                        _SolarSystem.Q_H_ren[_Index] = FormulasHotWater.Q_H_ren_prac_si_soli_mi(_F_gebouw, 0.95, _Q_H_sol_out_mi, _f_PVT_th);
                        ClimateZone.HeatingInput.Q_H_ren[_Index] += _SolarSystem.Q_H_ren[_Index];

                        var _P_H_sol_pmp = FormulasHotWater.P_H_sol_pmp(_f_H_use_mi, _P_sol_pmp);
                        // Auxiliary hours use the whole monthly irradiation array, this month's
                        // value and the constant 2000.
                        var _t_H_aux_mi = FormulasHotWater.t_H_aux_mi(_Isol_Mi, _Isol_Mi[_Index], _t_H_sol_aux);
                        var _Q_H_aux_sol_ls = 0.0;
                        var _W_H_aux_sol_mi = FormulasHotWater.W_H_aux_sol_mi(_P_H_sol_pmp, _t_H_aux_mi);
                        var _W_W_aux_soli_tot_si_mi = FormulasHotWater.W_W_aux_soli_tot_si_mi(_F_gebouw, _Q_H_aux_sol_ls, _W_H_aux_sol_mi);
                        // Added with +=, so the building total grows with every call.
                        Building.HotWater.W_aux_sol[_Index] += _W_W_aux_soli_tot_si_mi;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a given positive efficiency as is, 1.0 for solar carriers, and otherwise a table
    /// value chosen by generator type and carrier. Boiler-like types use gas, solid-fuel and
    /// electric tables, with a fixed 0.10 for other carriers. Heat-pump-like types use Table9_27
    /// for domestic use and Table9_29V2 otherwise; other types get 0.0.
    /// </summary>
    private double DetermineGeneratorEfficiency(HeatingSystem System, HeatingGenerator Generator, bool DomesticFunction)
    {
        if (Generator.Eta_gen > 0.0)
        {
            return Generator.Eta_gen; // Handling of the given input.
        }

        if (Generator.EnergyCarrier == EnergyCarrierEnum.Solar || Generator.EnergyCarrier == EnergyCarrierEnum.SolarHeat)
        {
            return 1.0;
        }

        switch (Generator.GeneratorType)
        {
            case HeatingGeneratorTypeEnum.Boiler:
            case HeatingGeneratorTypeEnum.ConvectorHeater:
            case HeatingGeneratorTypeEnum.Oven:
            case HeatingGeneratorTypeEnum.InRoom:
            case HeatingGeneratorTypeEnum.Chp:
                // Whether the design supply and return temperatures count as low-temperature; the
                // gas and CHP tables use this.
                var _DesignTemperaturesLt = Table9_26.IsLT(System.Emission.DesignSupplyTemperature, System.Emission.DesignReturnTemperature);
                if (Generator.EnergyCarrier == EnergyCarrierEnum.LiquidGas || Generator.EnergyCarrier == EnergyCarrierEnum.Gas)
                {
                    var _BoilerAdditionalDevice = Generator.AdditionalDevice;
                    if (Generator.GeneratorType == HeatingGeneratorTypeEnum.Chp)
                    {
                        var _ElectricalPower = Generator.ElectricPower;
                        // CHP installed in 2006 or later counts as meeting the design criteria.
                        var _DesignCriteria = Generator.InstallationYear >= 2006;
                        return Table9_31.epsilon_chp_th(_ElectricalPower, Generator.ImprovedDesign, _DesignCriteria, _DesignTemperaturesLt);
                    }

                    return Table9_25.eta_H_gen(Generator.GeneratorType, Generator.BoilerType, System.IndividualInstallation,
                        Generator.InsideThermalEnvelope, _DesignTemperaturesLt, _BoilerAdditionalDevice);
                }

                if (Generator.EnergyCarrier == EnergyCarrierEnum.OilBlackAndBiomass || Generator.EnergyCarrier == EnergyCarrierEnum.Coal)
                {
                    return Table9_30.eta_H_gen(Generator.HeaterType, Generator.InsideThermalEnvelope);
                }

                if (Generator.EnergyCarrier == EnergyCarrierEnum.Electricity)
                {
                    return Table9_27.COP_gi_mi(Generator.GeneratorType, Generator.HeatPumpSource, Generator.EnergyCarrier,
                        System.Emission.DesignSupplyTemperature, 1.0, Generator.ImprovedDesign);
                }
                // A boiler-like type with a carrier not handled above, such as light oil, gets
                // 0.10.
                return 0.10;

            case HeatingGeneratorTypeEnum.HeatPump:
            case HeatingGeneratorTypeEnum.HrStove:
            case HeatingGeneratorTypeEnum.SolarBoiler:
                if (DomesticFunction)
                {
                    return Table9_27.COP_gi_mi(Generator.GeneratorType, Generator.HeatPumpSource, Generator.EnergyCarrier,
                        System.Emission.DesignSupplyTemperature, 1.0, Generator.ImprovedDesign);
                }

                return Table9_29V2.COP_gi_mi(Generator.GeneratorType, Generator.HeatPumpSource, Generator.EnergyCarrier, System.Emission.DesignSupplyTemperature);

            default:
                // Types not listed, such as Hre, give 0.0.
                return 0.0;
        }
    }

    /// <summary>
    /// Computes pipe heat losses per zone and month and their recoverable part, then Q_ls_rbl from
    /// those and the pump heat. Months with Q_nd_excl_ls_rbl of zero or less get Q_dis_ls_rbl 0 and
    /// leave Q_dis_ls unchanged. Reads Theta_in, Theta_out and t_op from CalculateOperatingTime,
    /// and Q_dis_aux_rbl from CalculateAuxilaryEnergyUseDistribution.
    /// </summary>
    public void CalculateRecoverableLosses()
    {
        var _Aav = ClimateZone.CalculationZones.Sum(x => x.A_g);
        foreach (var _Zone in ClimateZone.CalculationZones)
        {
            // Gets the lengths and loss coefficients for the heated and unheated routes, with the
            // zone taking its area share of the heated length.
            CalculatePipingLengths(_Zone, _Aav, out var _L_zic_gi, out var _L_j_gi,
                out var _Psi_zic_gi, out var _Psi_gi);

            const double _F_emb_ch = 1.0;

            const double _theta_o_add = 13;

            var _theta_H_inc_mean_zi_mi = new double[12];
            var _Theta_H_int_c = new double[12];

            for (var _Index = 0; _Index < 12; _Index++)
            {
                var _Dp_H = new List<double>();
                var _Fhp_i_step1 = new List<double>();
                var _Fhp_i_step2 = new List<double>();
                var _Fhp_i_step3 = new List<double>();
                var _Fhp_i_step4 = new List<double>();
                var _W_H_aux_i_rbl = new List<double>();

                // Mean water temperature of the month, from supply and return.
                _theta_H_inc_mean_zi_mi[_Index] =
                    FormulasHeating.Theta_H_mean_zi_mi(_Zone.Heating.Theta_in[_Index], _Zone.Heating.Theta_out[_Index]);
                _Theta_H_int_c[_Index] = _Zone.Heating.Theta_int_calc[_Index];

                _Zone.Heating.Q_dis_ls_rbl[_Index] = 0.0;

                if (_Zone.Heating.Q_nd_excl_ls_rbl[_Index] > 0.0)
                {
                    _Zone.Heating.Q_dis_ls_rbl[_Index] =
                        FormulasHeating.Q_H_dis_rbl_zi_mi(_F_emb_ch, _Psi_zic_gi, _theta_H_inc_mean_zi_mi[_Index],
                            _Theta_H_int_c[_Index], _L_zic_gi, ClimateZone.HeatingInput.t_op[_Index], ClimateZone.HeatingInput.f_gebouw);

                    _Zone.Heating.Q_dis_ls[_Index] =
                        FormulasHeating.Q_H_dis_ls_zi_mi(_Psi_zic_gi, _theta_H_inc_mean_zi_mi[_Index],
                            _Theta_H_int_c[_Index], _L_zic_gi, ClimateZone.HeatingInput.t_op[_Index], _Psi_gi, _theta_o_add, _L_j_gi,
                            _Zone.A_g, _Aav, ClimateZone.HeatingInput.f_gebouw);
                }

                // Q_H_ls_rbl_zi_mi receives one-element lists holding this zone's recoverable pipe
                // loss and pump heat; the step lists are passed empty.
                _Dp_H.Add(_Zone.Heating.Q_dis_ls_rbl[_Index]);
                _W_H_aux_i_rbl.Add(_Zone.Heating.Q_dis_aux_rbl[_Index]);

                _Zone.Heating.Q_ls_rbl[_Index] = FormulasHeating.Q_H_ls_rbl_zi_mi(_Fhp_i_step1, _Dp_H,
                    _Fhp_i_step2, _Fhp_i_step3, _W_H_aux_i_rbl, _Fhp_i_step4);

                // Multiplied by the number of identical systems after the per-system formula.
                if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                {
                    _Zone.Heating.Q_ls_rbl[_Index] *= ClimateZone.HeatingInput.NumberOfSystems;
                }
            }
        }
    }

    /// <summary>
    /// Sets, for every zone, the temperature increments, the heating-season limit temperature,
    /// supply and return temperatures, and operating hours. With DeltaThetasCertificate the given
    /// DeltaThetaIntInc is used and the seven parts stay 0; otherwise the parts come from tables
    /// and are combined. t_op on HeatingInput is raised to the largest zone value with Math.Max and
    /// is not reset here.
    /// </summary>
    public void CalculateOperatingTime()
    {
        double _Delta_Theta_int_inc;

        var _Delta_Theta_hc_itt = 0.0;
        var _Delta_Theta_ctrl_itt = 0.0;
        var _Delta_Theta_emb_ht_itt = 0.0;
        var _Delta_Theta_rdt_ln_itt = 0.0;
        var _Delta_Theta_ims_itt = 0.0;
        var _Delta_Theta_dis_nt_itt = 0.0;
        var _Delta_Theta_ra_itt = 0.0;
        if (ClimateZone.HeatingInput.DeltaThetasCertificate)
        {
            _Delta_Theta_int_inc = ClimateZone.HeatingInput.DeltaThetaIntInc;
        }
        else
        {
            // Out arguments bind by position, not by name: the first receives DeltaThetaStr and
            // the sixth receives DeltaThetaHydr. The dictionary below maps each value back to the
            // key it was read from, so reordering either list breaks that round trip.
            Determine_Delta_Thetas(ClimateZone.HeatingInput, out _Delta_Theta_hc_itt, out _Delta_Theta_ctrl_itt,
                out _Delta_Theta_emb_ht_itt, out _Delta_Theta_rdt_ln_itt, out _Delta_Theta_ims_itt, out _Delta_Theta_dis_nt_itt, out _Delta_Theta_ra_itt);

            _Delta_Theta_int_inc = FormulasHeating.Delta_Theta_int_inc_zi(_Delta_Theta_hc_itt, _Delta_Theta_ctrl_itt,
                _Delta_Theta_emb_ht_itt, _Delta_Theta_rdt_ln_itt, _Delta_Theta_ims_itt, _Delta_Theta_dis_nt_itt, _Delta_Theta_ra_itt);
        }

        foreach (var _Zone in ClimateZone.CalculationZones)
        {
            // Heating-season limit temperature from a fit of this zone's demand against outdoor
            // temperature, clamped to the range 8 to 16.
            var _Theta_H_stook = Calculate_Theta_H_stook(_Zone);
            _Zone.Heating.Theta_stook_koel = _Theta_H_stook;
            _Zone.Heating.Delta_Theta_int_inc = _Delta_Theta_int_inc;
            // Eight entries. Intermittency holds the combined intermittency including the solar
            // part, so Intermittency_Solar is stored as 0.
            _Zone.Heating.DeltaThetas = new Dictionary<DeltaThetaEnum, double>
            {
                { DeltaThetaEnum.Dhw, _Delta_Theta_dis_nt_itt },
                { DeltaThetaEnum.Hydraulic, _Delta_Theta_hc_itt },
                { DeltaThetaEnum.Control, _Delta_Theta_ctrl_itt },
                { DeltaThetaEnum.Other, _Delta_Theta_rdt_ln_itt },
                { DeltaThetaEnum.Emitter, _Delta_Theta_emb_ht_itt },
                { DeltaThetaEnum.Intermittency, _Delta_Theta_ims_itt },
                { DeltaThetaEnum.Intermittency_Solar, 0.0 },
                { DeltaThetaEnum.Rooms, _Delta_Theta_ra_itt }
            };

            CalculateOperatingTime(_Zone, ClimateZone.HeatingInput, _Theta_H_stook);
        }
    }

    /// <summary>
    /// Computes supply and return temperatures per month and the operating hours for one zone, with
    /// a design outdoor temperature of -10. Theta_in is computed first because Theta_out reads it.
    /// </summary>
    private void CalculateOperatingTime(CalculationZone Zone, HeatingSystem System, double Theta_H_stook)
    {
        var _Theta_ds = System.Emission.DesignSupplyTemperature;
        var _Theta_e_des_H = -10.0;
        var _Delta_Theta_w_d_H = _Theta_ds - System.Emission.DesignReturnTemperature;
        var _f_H_red = FormulasHeating.f_H_red_zi(Zone.Heating.f_red_day, Zone.Heating.f_red_wknd);
        // The reduction factor is 0.1 only for a domestic zone with an individual installation;
        // otherwise it is 1.0.
        var _Red_factor = 0.1;

        if (!Zone.IsDomesticFunction || !System.IndividualInstallation)
        {
            _Red_factor = 1.0;
        }

        for (var _Index = 0; _Index < 12; _Index++)
        {
            var _Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(_Index);
            var _Theta_int_set = Zone.Heating.Theta_int_set[_Index];

            Zone.Heating.Theta_in[_Index] = FormulasHeating.Theta_H_in_zi_mi(_Theta_int_set, _Theta_ds,
                _Theta_e_des_H, Theta_H_stook, _Theta_e_avg_mi, Zone.Heating.Delta_Theta_int_inc);

            Zone.Heating.Theta_out[_Index] = FormulasHeating.Theta_H_out_zi_mi(_Theta_int_set, _Theta_ds,
                _Delta_Theta_w_d_H, _Theta_e_des_H, Theta_H_stook, _Theta_e_avg_mi, Zone.Heating.Delta_Theta_int_inc, Zone.Heating.Theta_in[_Index]);

            var _t_H_zi_mi = Table9_15.t_H_zi_mi(Theta_H_stook, _Index);
            Zone.Heating.t_op_si[_Index] = FormulasHeating.t_H_op_zi_mi(_t_H_zi_mi, _f_H_red, _Red_factor);
            // System hours are the maximum over zones, so the zone with the longest heating time
            // sets t_op.
            System.t_op[_Index] = Math.Max(System.t_op[_Index], Zone.Heating.t_op_si[_Index]);
        }
    }

    /// <summary>
    /// Gives zero lengths and coefficients without a distribution. The total length comes from a
    /// given length for a non-domestic zone, from a formula on the zones' total area for a domestic
    /// zone with an individual installation, or otherwise from formulas on A_g_si or on the climate
    /// zone's A_g. Unheated pipes use the same Psi and either a given length or 15% of the total:
    /// 80 m gives 12 m unheated and 68 m heated, of which the zone takes its A_g share.
    /// </summary>
    private void CalculatePipingLengths(CalculationZone Zone, double Sum_A_g_zi, out double L_zi, out double L_j, out double Psi_zi, out double Psi_j)
    {
        L_zi = 0.0;
        L_j = 0.0;
        Psi_zi = 0.0;
        Psi_j = 0.0;
        if (ClimateZone.HeatingInput.Distribution != null)
        {
            var _L_si = 0.0;

            Psi_zi = DetermineDistributionPsi(ClimateZone.HeatingInput.Distribution, ClimateZone.A_g);

            if (!Zone.IsDomesticFunction && ClimateZone.HeatingInput.Distribution.PipingLengthTotal > 0)
            {
                _L_si = ClimateZone.HeatingInput.Distribution.PipingLengthTotal;
            }
            else if (Zone.IsDomesticFunction && ClimateZone.HeatingInput.IndividualInstallation)
            {
                _L_si = FormulasHeating.L_si(Sum_A_g_zi);
            }
            else if (ClimateZone.HeatingInput.A_g_si > 0)
            {
                _L_si = FormulasHeating.L_si(ClimateZone.HeatingInput.A_g_si);
            }
            else
            {
                _L_si = FormulasHeating.L_si(ClimateZone.A_g);
            }

            var _L_j = 0.0;
            if (ClimateZone.HeatingInput.Distribution.PipingInUnheatedSpaces)
            {
                Psi_j = Psi_zi;
                if (ClimateZone.HeatingInput.Distribution.PipingLengthUnheatedSpaces > 0)
                {
                    _L_j = ClimateZone.HeatingInput.Distribution.PipingLengthUnheatedSpaces;
                }
                else
                {
                    _L_j = 0.15 * _L_si;
                }

                // Valves add an equivalent length based on InsulatedValves and Psi, both for the
                // unheated part and for the heated part below.
                var _L_equi_j = FormulasHeating.L_equi_si(ClimateZone.HeatingInput.Distribution.InsulatedValves, Psi_zi, _L_j);
                L_j = FormulasHeating.L_j(_L_j, _L_equi_j);
            }

            var _L_inc_j = _L_si - _L_j;
            var _L_equi_inc_j = FormulasHeating.L_equi_si(ClimateZone.HeatingInput.Distribution.InsulatedValves, Psi_zi, _L_inc_j);
            L_zi = FormulasHeating.L_zi(_L_inc_j, _L_equi_inc_j, Zone.A_g, Sum_A_g_zi);
        }
    }

    /// <summary>
    /// Linear heat loss coefficient. A given positive value is used first. Otherwise it comes from
    /// the insulation lambda and pipe diameters: the embedding formula when depth and construction
    /// lambda are both positive, or a constant 8.0 otherwise. Without a lambda, Table9_16 gives it
    /// by insulation, insulation year and floor area.
    /// </summary>
    private static double DetermineDistributionPsi(HeatingDistribution Distribution, double Ag_si)
    {
        var _Psi_si = Distribution.SpecificHeatLossPiping;
        if (_Psi_si <= 0.0)
        {
            if (Distribution.PipingInsulationLambda > 0.0)
            {
                var _Lambda_zic_gi = Distribution.PipingInsulationLambda;
                var _Diameter_o = Distribution.PipingOuterDiameter;
                var _Diameter_i = Distribution.PipingInnerDiameter;
                if (Distribution.PipingDepthInConstruction > 0 && Distribution.PipingConstructionLambda > 0)
                {
                    var _Lambda_emb = Distribution.PipingConstructionLambda;
                    var _Depth = Distribution.PipingDepthInConstruction;
                    _Psi_si = FormulasHeating.Psi_em(_Lambda_zic_gi, _Diameter_o, _Diameter_i, _Lambda_emb, _Depth);
                }
                else
                {
                    _Psi_si = FormulasHeating.Psi(_Lambda_zic_gi, _Diameter_o, _Diameter_i, 8.0);
                }
            }
            else
            {
                _Psi_si = Table9_16.Psi(Distribution.InsulatedPiping, Distribution.InsulationYear, Ag_si);
            }
        }

        return _Psi_si;
    }

    /// <summary>
    /// Public entry for one zone; writes Q_Theta_in_air on the zone's heating results.
    /// </summary>
    public void Calculate_Q_Theta_in_air(CalculationZone Zone)
    {
        Calculate_Q_Theta_in_air(Zone.Heating, Zone.Ventilation.Heating);
    }

    private void Calculate_Q_Theta_in_air(ResultsHeatingCooling ZoneHeatingCooling, ResultsVentilationAirFlows ZoneVentilation)
    {
        for (var _Index = 0; _Index < 12; _Index++)
        {
            // Permanent mechanical supply airflow of the month, divided by the number of identical
            // systems.
            var _q_V_mech_sup_perm_gi =
                ZoneVentilation.q_V[AirFlowType.Mechanical_Supply_permanent][_Index];
            if (ClimateZone.HeatingInput.NumberOfSystems > 1)
            {
                _q_V_mech_sup_perm_gi /= ClimateZone.HeatingInput.NumberOfSystems;
            }

            var _Theta_V_SUP_dis_out = ZoneVentilation.T_SUP_dis_out[_Index];
            var _Delta_Theta_hr = ZoneVentilation.Delta_Theta_hr[_Index];
            var _Delta_Theta_rca = ZoneVentilation.Delta_Theta_rca[_Index];
            var _Delta_Theta_fan = ZoneVentilation.Delta_Theta_fan[_Index];
            var _Theta_e_avg_miv = Table17_1.Theta_e_avg_mi(_Index);
            var _t_mi = Table17_1.t_mi(_Index);
            // Heat supplied to the air, from supply temperature, the temperature rises from heat
            // recovery, recirculation and fans, the mean outdoor temperature and the month's
            // hours.
            ZoneHeatingCooling.Q_Theta_in_air[_Index] = FormulasHeating.Q_H_Theta_H_stook_in_air_zi_mi(_q_V_mech_sup_perm_gi, _Theta_V_SUP_dis_out,
                _Delta_Theta_hr, _Delta_Theta_rca, _Delta_Theta_fan, _Theta_e_avg_miv, _t_mi);
        }
    }

    /// <summary>
    /// Fits a straight line through pairs of mean outdoor temperature and demand, for months whose
    /// demand is at least a tenth of the peak, and takes the solver's SnijpuntX. Example: a peak of
    /// 1000 gives a threshold of 100, so a month of 50 drops out. Fewer than two such months return
    /// 16, and a solver failure throws RegelgevingException.
    /// </summary>
    private double Calculate_Theta_H_stook(CalculationZone Zone)
    {
        var QndTmi = Zone.Heating.Q_nd_Theta;

        var _theta_H_begin = 16.0;
        var _theta_H_end = 8.0;

        var _Q_H_nd_min = 0.1 * QndTmi.Max();
        var _QndTminList = new List<double>();
        var _Theta_e_avg_mis = new List<double>();
        if (_Q_H_nd_min > 0.0)
        {
            for (var _Index = 0; _Index < 12; _Index++)
            {
                if (QndTmi[_Index] >= _Q_H_nd_min)
                {
                    if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                    {
                        // Demand is divided by the number of identical systems only after the
                        // threshold test, which uses the undivided value.
                        _QndTminList.Add(QndTmi[_Index] / ClimateZone.HeatingInput.NumberOfSystems);
                    }
                    else
                    {
                        _QndTminList.Add(QndTmi[_Index]);
                    }

                    _Theta_e_avg_mis.Add(Table17_1.Theta_e_avg_mi(_Index));
                }
            }
        }

        if (_QndTminList.Count > 1 && _Theta_e_avg_mis.Count > 1)
        {
            var _MeasuredValuesX = new DhVector(_Theta_e_avg_mis.Count);
            var _MeasuredValuesY = new DhVector(_QndTminList.Count);
            for (var _Index = 0; _Index < _Theta_e_avg_mis.Count; _Index++)
            {
                _MeasuredValuesX[_Index] = _Theta_e_avg_mis[_Index];
                _MeasuredValuesY[_Index] = _QndTminList[_Index];
            }

            var _Oplosser = new DhKleinsteKwadratenOplosser(_MeasuredValuesX, _MeasuredValuesY);
            if (_Oplosser.LosOp())
            {
                // After intersect the values should be cut-off in the given range.
                var _Stook = Math.Round(_Oplosser.SnijpuntX);
                // Math.Round rounds halves to even: 12.5 gives 12. A value of 17.4 gives 17, which
                // is clamped to 16, and 6.2 gives 6, which is raised to 8.
                var _ThetaHStook = Math.Max(_theta_H_end, Math.Min(_theta_H_begin, _Stook));
                return _ThetaHStook;
            }
            else
            {
                throw new RegelgevingException("Theta;H;stook kan niet berekend worden");
            }
        }

        return 16.0;
    }

    /// <summary>
    /// Fills seven temperature increments. A complete set of eight entries in Emission.DeltaThetas
    /// is used directly, with both intermittency parts added. Otherwise the hydraulic part comes
    /// from Table9_2 for water distribution and the others from emitter tables. Each emitter
    /// overwrites the previous one's values, so the last matching emitter in the list decides them.
    /// </summary>
    private void Determine_Delta_Thetas(HeatingSystem HeatingSystemInput, out double DeltaThetaStr, out double DeltaThetaCtr, out double DeltaThetaEmb, out double DeltaThetaRad, out double DeltaThetaIm,
        out double DeltaThetaHydr, out double DeltaThetaRoomaut)
    {
        DeltaThetaStr = 0.0;
        DeltaThetaCtr = 0.0;
        DeltaThetaEmb = 0.0;
        DeltaThetaRad = 0.0;
        DeltaThetaIm = 0.0;
        DeltaThetaHydr = 0.0;
        DeltaThetaRoomaut = 0.0;

        if (HeatingSystemInput.Emission.DeltaThetas.Count == 8)
        {
            DeltaThetaStr = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Hydraulic];
            DeltaThetaCtr = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Control];
            DeltaThetaEmb = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Emitter];
            DeltaThetaRad = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Other];
            DeltaThetaIm = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Intermittency] + HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Intermittency_Solar];
            DeltaThetaHydr = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Dhw];
            DeltaThetaRoomaut = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Rooms];
            return;
        }

        // The hydraulic part stays 0 without a distribution or with a medium other than water.
        if (HeatingSystemInput.Distribution != null)
        {
            if (HeatingSystemInput.Distribution.DistributionMedium == DistributionMediumEnum.Water)
            {
                DeltaThetaHydr = Table9_2.Delta_Theta_hydr(HeatingSystemInput.HydraulicTuning);
            }
        }

        var _Theta_im_add_emt = double.MaxValue;
        var _Theta_im_add_ctr = double.MaxValue;
        // Mean design water temperature above 20; for example, 70/50 gives 40.
        var _Theta_H_ds = (HeatingSystemInput.Emission.DesignSupplyTemperature +
                             HeatingSystemInput.Emission.DesignReturnTemperature) / 2.0 - 20.0;

        if (HeatingSystemInput.Emission.Emitters.Count > 0)
        {
            var _RadiatorEmitters = new List<EmitterTypeEnum>
                { EmitterTypeEnum.Radiator, EmitterTypeEnum.ConvectorOrMetalPanel };
            var _SurfaceEmitters = new List<EmitterTypeEnum>
                { EmitterTypeEnum.ConcreteCore, EmitterTypeEnum.ClayPlaster, EmitterTypeEnum.DryFill };

            foreach (var _Emitter in HeatingSystemInput.Emission.Emitters)
            {
                // Concrete core and dry fill count as a short mixing loop for the surface-heating
                // tables.
                var _ShortMixingLoop = _Emitter.EmitterType == EmitterTypeEnum.ConcreteCore ||
                                       _Emitter.EmitterType == EmitterTypeEnum.DryFill;

                // Radiators and convectors take all their parts from Table9_3.
                if (_RadiatorEmitters.Contains(_Emitter.EmitterType))
                {
                    DeltaThetaStr = Table9_3.Delta_Theta_str(_Emitter.FanDriven, HeatingSystemInput.MechanicalVentilationPresent,
                        HeatingSystemInput.OnePipeSystem, _Theta_H_ds, _Emitter.EmitterPosition);
                    DeltaThetaCtr = Table9_3.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                    _Theta_im_add_emt = Table9_3.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation);
                    _Theta_im_add_ctr = Table9_3.Delta_Theta_im_ctr();
                    DeltaThetaRoomaut = Table9_3.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl, HeatingSystemInput.ValidCertificateControl);
                }
                else if (_SurfaceEmitters.Contains(_Emitter.EmitterType))
                {
                    // Surface heating in rooms higher than 4 uses Table9_8 and Table9_10; lower
                    // rooms use Table9_4.
                    if (HeatingSystemInput.Emission.RoomHeight > 4)
                    {
                        var _FanDriven = _Emitter.FanDriven;
                        var _ValidCertificateControl = HeatingSystemInput.ValidCertificateControl;
                        var _RoomHeight = HeatingSystemInput.Emission.RoomHeight;
                        DeltaThetaStr = Table9_8.Delta_Theta_str(_Emitter.EmitterType, _FanDriven,
                            _ShortMixingLoop, _ValidCertificateControl, _RoomHeight);
                        DeltaThetaCtr = Table9_10.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                        DeltaThetaEmb = Table9_10.Delta_Theta_emb(_Emitter.SurfaceHeatingType, _Emitter.SurfaceInsulationType);
                    }
                    else
                    {
                        DeltaThetaStr = Table9_4.Delta_Theta_str(_Emitter.SurfaceHeatingType, _Emitter.CombinedWithMechanicalVentilation);
                        DeltaThetaCtr = Table9_4.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                        DeltaThetaEmb = Table9_4.Delta_Theta_emb(_Emitter.SurfaceHeatingType, _Emitter.SurfaceInsulationType,
                            _Emitter.CombinedWithMechanicalVentilation, _ShortMixingLoop);
                    }
                    _Theta_im_add_emt = Table9_4.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation);
                    _Theta_im_add_ctr = Table9_4.Delta_Theta_im_ctr();
                    DeltaThetaRoomaut = Table9_4.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl, HeatingSystemInput.ValidCertificateControl);
                }
                else if (_Emitter.EmitterType == EmitterTypeEnum.Other)
                {
                    // Type Other depends on whether all generators are electric; an empty
                    // generator list counts as all electric.
                    var _WithElectricGenerators = HeatingSystemInput.Generators.All(g => g.EnergyCarrier == EnergyCarrierEnum.Electricity);
                    if (_WithElectricGenerators)
                    {
                        // Air distribution counts as pipes in heated space for Table9_6.
                        var _PipesInHeatedSpace = HeatingSystemInput.Distribution.DistributionMedium == DistributionMediumEnum.Air;
                        DeltaThetaCtr = Table9_6.Delta_Theta_ctr(HeatingSystemInput.TemperatureControl, _PipesInHeatedSpace, HeatingSystemInput.ValidCertificateControl);
                        _Theta_im_add_emt = Table9_6.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation);
                        _Theta_im_add_ctr = Table9_6.Delta_Theta_im_ctr();
                    }
                    else
                    {
                        DeltaThetaCtr = Table9_3.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                        DeltaThetaRoomaut = Table9_3.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl, HeatingSystemInput.ValidCertificateControl);
                    }
                }

                // Intermittency is combined over emitters with Math.Min of the running value and
                // this emitter's two parts added.
                DeltaThetaIm = Math.Min(DeltaThetaIm, _Theta_im_add_emt + _Theta_im_add_ctr);
            }
        }
        else
        {
            // With no emitters, the system is treated as a radiator on an outside wall that is not
            // fan driven and not a one-pipe system.
            DeltaThetaStr = Table9_3.Delta_Theta_str(false, HeatingSystemInput.MechanicalVentilationPresent, false, _Theta_H_ds, RadiatorPositionEnum.OutsideWall);
            DeltaThetaCtr = Table9_3.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
            _Theta_im_add_emt = Table9_3.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation);
            _Theta_im_add_ctr = Table9_3.Delta_Theta_im_ctr();
            DeltaThetaRoomaut = Table9_3.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl, HeatingSystemInput.ValidCertificateControl);
            DeltaThetaIm = _Theta_im_add_emt + _Theta_im_add_ctr;
        }
    }

    /// <summary>
    /// Recalculate the heating values if there are heat pumps for heating present.
    /// </summary>
    private double RecalculateHeatingDemand(ClimateZone Climate, CalculationZone Zone, bool UseMWA, bool Use_T_i_fl)
    {
        var _Eu_sum = Zone.Heating.Q_nod_input.Sum();

        // Airflow factors and flags held fixed for this recalculation: factor 1.0 for heating and
        // hot-water supply, zone heat-pump heating on, and design power not forced.
        var _q_V_mech_sup_H_gi_out = 1.0;
        var _q_V_mech_sup_W_gi_out = 1.0;
        var _CalcZonePumpHeatHeating = true;
        var _PDesignForced = false;

        // Helper calculations over the same building and zone. _HeatingCalculation is a separate
        // instance over Climate, while the step-2 calls below receive this instance.
        var _VentilationCalculation = new VentilationCalculationV2(Building, ClimateZone, Zone);
        var _RunEnergyNeedsCalculation = new EnergyNeedsCalculation(Building, Zone);
        var _RunHeatTransferCalculation = new HeatTransferCalculation(Zone, UseMWA, Use_T_i_fl);
        var _HeatingCalculation = new HeatingCalculationV2(Building, Climate);
        var _CoolingCalculation = new CoolingCalculationV2(Building, Climate);


        // All zeros, so the first airflow pass uses a heating on-time fraction of 0 for every
        // month.
        var _Theta_H_int_cont_m_np1_cor_a_z = new double[12];

        // Ventilation
        // stap 25 omdat de ventcalcv2 dezelfde gebruikt moeten we eerst een waarde deze te berekenen met factor 1 wat het eerste aan de lucht wordt afgestaan.
        for (var _M = 0; _M < 12; _M++)
        {
            var _Qw_gen_gi_out_m = Climate.VentilationInput.Q_W_gen_gi_out[_M];
            var _Qw_gen_gen_pout_max_m = Climate.VentilationInput.Q_W_gen_ge_Pout_max[_M];
            // Hot-water on-time fraction from the monthly output and the maximum output for hot
            // water.
            var _t_hp_on_m = FormulasHotWater.f_W_t_hp_on_mi(_Qw_gen_gi_out_m, _Qw_gen_gen_pout_max_m);
            var _q_V_ODA_req_rec_gi_mi = FormulasVentilation.q_V_ODA_req_zi_mi(_q_V_mech_sup_H_gi_out, _q_V_mech_sup_W_gi_out, _Theta_H_int_cont_m_np1_cor_a_z[_M], _t_hp_on_m, Zone.Ventilation.q_V_ODA_req_des_H, Zone.Ventilation.q_V_hp_H[_M],
                Zone.Ventilation.q_V_hp_W[_M]);
            Zone.Ventilation.Heating.q_V[AirFlowType.ODA_Required][_M] = _q_V_ODA_req_rec_gi_mi;
        }

        // First pass, covering energy needs, operating time, pump energy, losses and gains
        // utilisation. The order matters because each step reads arrays written by the step
        // before.
        CalculationTotalV2.CalculateEnergyNeedsHeatingAndCoolingStep1(_VentilationCalculation, _RunEnergyNeedsCalculation, _PDesignForced, false, UseMWA);
        CalculationTotalV2.CalculateEnergyNeedsHeatingAndCoolingStep2(Zone, _RunHeatTransferCalculation, _RunEnergyNeedsCalculation, this, _CoolingCalculation);

        _HeatingCalculation.CalculateOperatingTime();
        _HeatingCalculation.CalculateAuxilaryEnergyUseDistribution();
        _HeatingCalculation.CalculateRecoverableLosses();
        _CoolingCalculation.CalculateRecoverableLosses();
        _RunEnergyNeedsCalculation.CalculateGammaEta_incl_rbl();
        CalculationTotalV2.CalculateEnergyNeedsHeatingAndCoolingStep3(_RunEnergyNeedsCalculation, _CoolingCalculation);
        const double _theta_range = 27;

        var _nd_x2_iteration = new double[12];
        // Snapshot of demand after the first pass.
        Zone.Heating.Q_nd.CopyTo(_nd_x2_iteration, 0);

        CalculateNodeInput(Zone);

        var _Q_nod_input = new double[12];
        // Node input after the first pass, kept as the reference for step 28.
        Zone.Heating.Q_nod_input.CopyTo(_Q_nod_input, 0);

        #region Stap 26

        var _f_H_t_on_res_m_i = new double[12];
        // Annual node input, scaled by 3.6, feeds the power of each bin.
        var _Qtot_x2 = Zone.Heating.Q_nod_input.Sum() * 3.6;

        for (var _M = 0; _M < 12; _M++)
        {
            // Loops over 27 outdoor-temperature bins. For each bin, its demand fraction gives a
            // power, which is compared with the heat-pump power P_hp_pr_Theta of that bin. The
            // resulting on-fraction is weighted by the bin's hours in the month and summed.
            for (var _Theta_i = 0; _Theta_i < _theta_range; _Theta_i++)
            {
                var _Q_H_Theta_mi_x = TableQ_6.f_Q_H_Theta_i(_Theta_i, _CalcZonePumpHeatHeating, _PDesignForced);
                var _P_H_Theta_i_x = FormulasVentilation.P_H_Theta_i(_Qtot_x2, _Q_H_Theta_mi_x);
                var _f_H_t_on_Theta_i_x = 1.0;
                var _f_H_t_on_Theta_y = FormulasVentilation.f_H_t_hp_on_Ti(_f_H_t_on_Theta_i_x, _P_H_Theta_i_x, Climate.HeatingInput.P_hp_pr_Theta[_Theta_i]);
                var _t_Theta_i_m = TableQ_17.f_t_Theta_i_mi(_M, _Theta_i);
                _f_H_t_on_res_m_i[_M] += _f_H_t_on_Theta_y * _t_Theta_i_m;
            }

            var _Qw_gen_gi_out_m = Climate.VentilationInput.Q_W_gen_gi_out[_M];
            var _Qw_gen_gen_pout_max_m = Climate.VentilationInput.Q_W_gen_ge_Pout_max[_M];
            var _f_H_t_on_water_m = FormulasHotWater.f_W_t_hp_on_mi(_Qw_gen_gi_out_m, _Qw_gen_gen_pout_max_m);
            // Heating and hot water share the heat pump's time: 0.8 for heating with 0.3 for hot
            // water cuts hot water to 0.2.
            if (_f_H_t_on_res_m_i[_M] + _f_H_t_on_water_m > 1.0)
            {
                _f_H_t_on_water_m = 1.0 - _f_H_t_on_res_m_i[_M];
            }
            Zone.Ventilation.Heating.q_V[AirFlowType.ODA_Required][_M] = FormulasVentilation.q_V_ODA_req_zi_mi(_q_V_mech_sup_H_gi_out, _q_V_mech_sup_W_gi_out, _f_H_t_on_res_m_i[_M],
                _f_H_t_on_water_m, Zone.Ventilation.q_V_ODA_req_des_H, Zone.Ventilation.q_V_hp_H[_M], Zone.Ventilation.q_V_hp_W[_M]);
        }

        // Reattached to the same zone before the next pass.
        _VentilationCalculation.Zone = Zone;
        _RunEnergyNeedsCalculation.Zone = Zone;
        _RunHeatTransferCalculation.Zone = Zone;

        #endregion

        // Second pass, using airflows from the step-26 on-fractions.
        CalculationTotalV2.CalculateEnergyNeedsHeatingAndCoolingStep1(_VentilationCalculation, _RunEnergyNeedsCalculation, _PDesignForced, false, UseMWA);
        CalculationTotalV2.CalculateEnergyNeedsHeatingAndCoolingStep2(Zone, _RunHeatTransferCalculation, _RunEnergyNeedsCalculation, this, _CoolingCalculation);

        _HeatingCalculation.CalculateOperatingTime();
        _HeatingCalculation.CalculateAuxilaryEnergyUseDistribution();
        _HeatingCalculation.CalculateRecoverableLosses();
        _CoolingCalculation.CalculateRecoverableLosses();
        _RunEnergyNeedsCalculation.CalculateGammaEta_incl_rbl();
        CalculationTotalV2.CalculateEnergyNeedsHeatingAndCoolingStep3(_RunEnergyNeedsCalculation, _CoolingCalculation);

        #region Stap 27

        var _nd_x3_iteration = new double[12];
        Zone.Heating.Q_nd.CopyTo(_nd_x3_iteration, 0);

        CalculateNodeInput(Zone);

        var _Q_nod_input_x3_iteration = new double[12];
        Zone.Heating.Q_nod_input.CopyTo(_Q_nod_input_x3_iteration, 0);

        #region Stap 28

        for (var _M = 0; _M < 12; _M++)
        {
            // Step 28 corrects the on-fraction by comparing node input of the second pass with the
            // first-pass reference.
            var _f_H_t_on_extra = FormulasVentilation.f_fH_mi(_f_H_t_on_res_m_i[_M], _Q_nod_input_x3_iteration[_M]);
            var _f_H_t_on_Tm = FormulasVentilation.f_H_t_hp_on_mi_3(_f_H_t_on_res_m_i[_M], _Q_nod_input_x3_iteration[_M], _Q_nod_input[_M], _f_H_t_on_extra);
            var _Qw_gen_gi_out_m = Climate.VentilationInput.Q_W_gen_gi_out[_M];
            var _Qw_gen_gen_pout_max_m = Climate.VentilationInput.Q_W_gen_ge_Pout_max[_M];
            var _f_H_t_on_water_m = FormulasHotWater.f_W_t_hp_on_mi(_Qw_gen_gi_out_m, _Qw_gen_gen_pout_max_m);
            // When heating and hot water together exceed the available time, a correction of
            // 1/(sum) is stored for the month; for example, 0.9 and 0.3 give 1/1.2 ≈ 0.833 and hot
            // water drops to 0.1. Months within the limit keep whatever
            // CorrectionTimeFractionHotWater already held.
            if (_f_H_t_on_Tm + _f_H_t_on_water_m > 1.0)
            {
                Climate.VentilationInput.CorrectionTimeFractionHotWater[_M] = 1.0 / (_f_H_t_on_Tm + _f_H_t_on_water_m);
                _f_H_t_on_water_m = 1.0 - _f_H_t_on_Tm;
            }
            // Climate input is changed in place: the maximum hot-water output shrinks by the
            // heating on-fraction, so 0.4 leaves 60%, and repeated calls shrink it again.
            Climate.VentilationInput.Q_W_gen_ge_Pout_max[_M] *= (1.0 - _f_H_t_on_Tm);
            var _q_V_ODA_req_extra_rec_gi_mi = FormulasVentilation.q_V_ODA_req_zi_mi(_q_V_mech_sup_H_gi_out, _q_V_mech_sup_W_gi_out,
                _f_H_t_on_Tm, _f_H_t_on_water_m, Zone.Ventilation.q_V_ODA_req_des_H, Zone.Ventilation.q_V_hp_H[_M], Zone.Ventilation.q_V_hp_W[_M]);
            Zone.Ventilation.Heating.q_V[AirFlowType.ODA_Required][_M] = _q_V_ODA_req_extra_rec_gi_mi;
            // The same outdoor airflow is set for cooling.
            Zone.Ventilation.Cooling.q_V[AirFlowType.ODA_Required][_M] = _q_V_ODA_req_extra_rec_gi_mi;
        }

        // The twelve monthly corrections are averaged, and the mean is applied to every month.
        var _f_H_t_on = Climate.VentilationInput.CorrectionTimeFractionHotWater.Sum() / 12.0;
        Climate.VentilationInput.CorrectionTimeFractionHotWater = new double[] { _f_H_t_on, _f_H_t_on, _f_H_t_on, _f_H_t_on, _f_H_t_on, _f_H_t_on, _f_H_t_on, _f_H_t_on, _f_H_t_on, _f_H_t_on, _f_H_t_on, _f_H_t_on };

        _VentilationCalculation.Zone = Zone;
        _RunEnergyNeedsCalculation.Zone = Zone;
        _RunHeatTransferCalculation.Zone = Zone;

        #endregion

        // Third pass, using the corrected airflows.
        CalculationTotalV2.CalculateEnergyNeedsHeatingAndCoolingStep1(_VentilationCalculation, _RunEnergyNeedsCalculation, _PDesignForced, false, UseMWA);
        CalculationTotalV2.CalculateEnergyNeedsHeatingAndCoolingStep2(Zone, _RunHeatTransferCalculation, _RunEnergyNeedsCalculation, this, _CoolingCalculation);

        _HeatingCalculation.CalculateOperatingTime();
        _HeatingCalculation.CalculateAuxilaryEnergyUseDistribution();
        _HeatingCalculation.CalculateRecoverableLosses();
        _CoolingCalculation.CalculateRecoverableLosses();
        _RunEnergyNeedsCalculation.CalculateGammaEta_incl_rbl();
        CalculationTotalV2.CalculateEnergyNeedsHeatingAndCoolingStep3(_RunEnergyNeedsCalculation, _CoolingCalculation);

        var _nd_x4_iteration = new double[12];
        Zone.Heating.Q_nd.CopyTo(_nd_x4_iteration, 0);

        // Final node input for the zone after the last pass.
        CalculateNodeInput(Zone);

        var _Q_nod_input_x4_iteration = new double[12];
        Zone.Heating.Q_nod_input.CopyTo(_Q_nod_input_x4_iteration, 0);

        #endregion

        // Annual demand after the third pass.
        return Zone.Heating.Q_nd.Sum();
    }
}
