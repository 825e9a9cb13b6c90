/*
 * Runs the building-level energy calculation and collects its totals. CalculateBuildingEnergy
 * applies the defaults and any CO2 or MWA input, then calls CalculateClimateZones, which drives
 * the heating, cooling, hot-water, ventilation, lighting and production calculators through a
 * fixed order of passes over every climate zone and calculation zone. CalculateTotals then derives
 * per-area indicators and the renewable share. Most results are summed into fields of the building
 * and its zones with +=, so each step expects those fields to start from their initial values and
 * should run once per calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DhGebouwModel;
using Regelgeving.NEN7120;
using Regelgeving.NTA8800Data;
using Regelgeving.Rapportage;

namespace Regelgeving.NTA8800
{
	public static class CalculationTotalV3
	{
		#region Global steps

		/// <summary>
		/// Entry point for a full calculation. The CO2 and MWA parameters are optional. Without MWA
		/// parameters, the MWA flags passed on to CalculateClimateZones stay false and no device
		/// electricity is added.
		/// </summary>
		public static void CalculateBuildingEnergy(NTA8800Building Building, DhInstantiesModel BuildingModel = null, MWAData ParametersMWA = null,
			CO2Factors CO2Emission = null)
		{
			// Total usage area, the sum of A_g over all calculation zones in all climate zones.
			// CalculateTotals later divides by it for every per-m² indicator.
			Building.Results.A_g_tot = Building.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_g));

			// Runs before the optional CO2 and MWA inputs below are applied.
			CalculationTotal.SetDefaultsNTA8800();

			if (CO2Emission != null)
			{
				CalculationTotal.SetSpecificInputCO2(Building, CO2Emission);
			}

			var calculate_MWA_NTA8800 = false;
			var mwa_use_adjusted_internal_temperature_floor = false;

			if (ParametersMWA != null)
			{
				CalculationTotal.SetSpecificInputMWA(Building, ParametersMWA);

				calculate_MWA_NTA8800 = true;
				mwa_use_adjusted_internal_temperature_floor = ParametersMWA.UseAdjustedInternalTemperatureFloor;
			}

			// The MWA flag becomes UseMWA, and the adjusted floor-temperature flag becomes
			// Use_T_i_fl, in every heat-transfer calculation.
			CalculateClimateZones(Building, BuildingModel, calculate_MWA_NTA8800, mwa_use_adjusted_internal_temperature_floor);

			CalculateTotals(Building);

			if (ParametersMWA != null)
			{
				// Added only after CalculateTotals has run.
				Building.Results.ElectricityTotal += ParametersMWA.ElectricityUseDevices;
			}
		}

		/// <summary>
		/// Turns the zone results into building indicators. Expects Results.A_g_tot and
		/// Results.E_PTot to have been filled already. Calling it more than once is not idempotent,
		/// because CalculateRenewableEnergy adds its parts to the Results fields again.
		/// </summary>
		public static void CalculateTotals(NTA8800Building Building)
		{
			// Each of these sums the monthly values over every calculation zone of every climate
			// zone. The C1 values are the needs stored during the Beng1 pass in
			// CalculateClimateZones.
			var Q_nd_ventsys_C1_H_tot = Building.ClimateZones.Sum(y => y.CalculationZones.Select(z => z.Heating.Q_nd_ventsys_C1.Sum()).Sum());
			var Q_nd_ventsys_C1_C_tot = Building.ClimateZones.Sum(y => y.CalculationZones.Select(z => z.Cooling.Q_nd_ventsys_C1.Sum()).Sum());
			var Q_gen_aux_H_tot = Building.ClimateZones.Sum(y => y.CalculationZones.Select(z => z.Heating.Q_nd_net.Sum()).Sum());

			var E_P_Tot = Building.Results.E_PTot.Sum();
			// Also writes the renewable parts per function into Building.Results as a side effect.
			var E_PRen_Tot = CalculateRenewableEnergy(Building);

			Building.Results.Q_HC_nd_ventsysC1 = FormulasTotal.Q_HC_nd_ventsys_C1(Q_nd_ventsys_C1_H_tot, Q_nd_ventsys_C1_C_tot);
			Building.Results.E_H_nd = FormulasTotal.E_H_nd(Q_gen_aux_H_tot, Building.Results.A_g_tot);
			Building.Results.Ewe_HC_nd_ventsysC1 = FormulasTotal.Ewe_HC_nd_ventsysC1(Building.Results.Q_HC_nd_ventsysC1, Building.Results.A_g_tot);
			Building.Results.Ewe_PTot = FormulasTotal.Ewe_PTot(E_P_Tot, Building.Results.A_g_tot);
			Building.Results.RER_PrenTot = FormulasTotal.RER_PrenTot(E_PRen_Tot, E_P_Tot);
			Building.Results.Ewe_PrenTot = FormulasTotal.Ewe_PRenTot(E_PRen_Tot, Building.Results.A_g_tot);

			// Collects the usage function of every usage function entry in the building. The label
			// is set only when exactly one distinct function occurs. With mixed functions, or with
			// no entries at all, EnergyLabel is left as it was, and main_functions[0] is never
			// reached on an empty list.
			var main_functions = Building.ClimateZones.SelectMany(c => c.CalculationZones.SelectMany(z => z.UsageFunctions.Select(f => f.Function))).ToList();
			if (main_functions.Distinct().Count() == 1)
			{
				Building.Results.EnergyLabel = CalculationTotal.DetermineEnergyLabel(main_functions[0], Building.Results.Ewe_PTot);
			}
		}

		/// <summary>
		/// Sums renewable primary energy per climate zone. For each group it builds a list of
		/// output amounts and a matching list of f_Pren factors whose entries pair up by index,
		/// then hands them to the FormulasTotal formulas. A carrier group with no generators still
		/// adds one pair, with an amount of 0. The zone totals are added to Results.E_Pren_H,
		/// E_Pren_C, E_Pren_W and E_Pren_el, and the grand total is returned.
		/// </summary>
		public static double CalculateRenewableEnergy(NTA8800Building Building)
		{
			var E_Pren_Tot = 0.0;
			// Guards the hot-water values that belong to the whole building, so that they are
			// counted in one climate zone only.
			var building_hot_water_added = false;

			foreach (var z in Building.ClimateZones)
			{
				#region No renewable production

				// One-element list: the Q_hp_in of all calculation zones in this climate zone,
				// passed to the heating formula together with the constant 1.
				var r_heat_Q_del = new List<double> { z.CalculationZones.Sum(x => x.Heating.Q_hp_in.Sum()) };

				#endregion

				#region Heatpumps air and water heating

				var r_heat_Q_gen_out_heat_pumps = new List<double>();
				var f_Pren_dhA_heat_pumps = new List<double>();

				// Each carrier filter here sums the yearly output of the matching generators and
				// pairs it with that carrier's factor from Table5_4.
				var hps_heat_air_and_water = z.HeatingInput.Generators.Where(y => y.EnergyCarrier == EnergyCarrierEnum.DistrictHeating);
				var r_heat_Q_gen_out_heat_air_and_water = hps_heat_air_and_water.Sum(g => g.Q_gen_out.Sum());
				r_heat_Q_gen_out_heat_pumps.Add(r_heat_Q_gen_out_heat_air_and_water);
				f_Pren_dhA_heat_pumps.Add(Table5_4.f_Pren(EnergyCarrierEnum.DistrictHeating));

				#endregion

				#region Heatpumps heating only

				var hps_heat_only = z.HeatingInput.Generators.Where(y => y.EnergyCarrier == EnergyCarrierEnum.Gas);
				var r_heat_Q_gen_out_heat_only = hps_heat_only.Sum(g => g.Q_gen_out.Sum());
				r_heat_Q_gen_out_heat_pumps.Add(r_heat_Q_gen_out_heat_only);
				f_Pren_dhA_heat_pumps.Add(Table5_4.f_Pren(EnergyCarrierEnum.Gas));

				var hps_total_w_hr = z.HeatingInput.Generators.Where(y => y.EnergyCarrier == EnergyCarrierEnum.Liquid);
				var r_heat_Q_gen_out_total_w_hr = hps_total_w_hr.Sum(g => g.Q_gen_out.Sum());
				r_heat_Q_gen_out_heat_pumps.Add(r_heat_Q_gen_out_total_w_hr);
				f_Pren_dhA_heat_pumps.Add(Table5_4.f_Pren(EnergyCarrierEnum.Liquid));

				#endregion

				#region Heatpumps heating and warmtekrachtkoppeling

				var r_heat_Q_gen_out_heat_pumps_heat = new List<double>();
				var f_Pren_dhA_heat_pumps_heat = new List<double>();

				// Ambient-heat generators are added one by one, each with its own f_Pren_dhA, so
				// they are not grouped under a single table factor.
				foreach (var generator in z.HeatingInput.Generators.Where(g =>
					g.EnergyCarrier == EnergyCarrierEnum.AmbientHeat))
				{
					var gen_out = generator.Q_gen_out.Sum();
					r_heat_Q_gen_out_heat_pumps_heat.Add(gen_out);
					f_Pren_dhA_heat_pumps_heat.Add(generator.f_Pren_dhA);
				}

				// Ground-source heat pumps contribute their source input Q_HD_hp_in_bron, not
				// Q_gen_out, each paired with the generator's own factor.
				foreach (var generator in z.HeatingInput.Generators.Where(g => g.GeneratorType == HeatingGeneratorTypeEnum.HeatPump
					&& (g.HeatPumpSourceTemperature == HeatPumpSourceTemperatureEnum.GroundColdWarm ||
					g.HeatPumpSourceTemperature == HeatPumpSourceTemperatureEnum.GroundedHeatExchanger)))
				{
					var hp_q_hp_in_bron = generator.Q_HD_hp_in_bron.Sum();
					r_heat_Q_gen_out_heat_pumps_heat.Add(hp_q_hp_in_bron);
					f_Pren_dhA_heat_pumps_heat.Add(generator.f_Pren_dhA);
				}

				var hps_total_wkk = z.HeatingInput.Generators.Where(y => y.EnergyCarrier == EnergyCarrierEnum.Steam);
				var r_heat_Q_gen_out_total_wkk = hps_total_wkk.Sum(g => g.Q_gen_out.Sum());
				r_heat_Q_gen_out_heat_pumps_heat.Add(r_heat_Q_gen_out_total_wkk);
				f_Pren_dhA_heat_pumps_heat.Add(Table5_4.f_Pren(EnergyCarrierEnum.Steam));

				var r_heat_Q_gen_out_solar = new List<double> { z.HeatingInput.SolarWaterHeaters.Sum(s => s.Q_H_ren.Sum()) };

				#endregion

				#region Heatpumps heating, heat exchanger

				var r_cool_Q_gen_out_no_ren = new List<double>();
				// Hybride cooling generators add only their output. This list has no factor list
				// and goes in with the constant 1.
				foreach (var generator in z.CoolingInput.Generators.Where(g => g.GeneratorType == CoolingGeneratorTypeEnum.Hybride))
				{
					var gen_out = generator.Q_gen_out.Sum();
					r_cool_Q_gen_out_no_ren.Add(gen_out);
				}

				var r_cool_Q_gen_out_no_ren_direct_cool = new List<double>();
				var f_Pren_cool_no_ren_direct_cool = new List<double>();
				foreach (var generator in z.CoolingInput.Generators.Where(g => g.EnergyCarrier == EnergyCarrierEnum.DistrictCooling))
				{
					// A district-cooling generator with an f_Pren_dc of zero or less is left out
					// of both lists, so the two lists keep the same length.
					if (generator.f_Pren_dc > 0)
					{
						var gen_out = generator.Q_gen_out.Sum();
						r_cool_Q_gen_out_no_ren_direct_cool.Add(gen_out);
						f_Pren_cool_no_ren_direct_cool.Add(generator.f_Pren_dc);
					}
				}

				var r_cool_Q_gen_out_no_ren_cool_pumps_abs = new List<double>();
				var f_Pren_cool_no_ren_cool_pumps_abs = new List<double>();
				foreach (var generator in z.CoolingInput.Generators.Where(g =>
					g.GeneratorType == CoolingGeneratorTypeEnum.AirHeatExchanger ||
					g.GeneratorType == CoolingGeneratorTypeEnum.SeasonalCooler))
				{
					// As above, an air heat exchanger or seasonal cooler is only counted when its
					// f_Pren_abs is positive.
					if (generator.f_Pren_abs > 0)
					{
						var gen_out = generator.Q_gen_out.Sum();
						r_cool_Q_gen_out_no_ren_cool_pumps_abs.Add(gen_out);
						f_Pren_cool_no_ren_cool_pumps_abs.Add(generator.f_Pren_abs);
					}
				}

				#endregion

				#region Hot water heat pumps heating

				// Q_W_hp_in and Q_W_ren_prac are read from the whole building, so they go in
				// with the first climate zone only.
				var r_hot_water_Q_gen_out_no_ren = new List<double> { building_hot_water_added ? 0.0 : Building.HotWater.Q_W_hp_in.Sum() };

				#endregion

				#region Hot water no renewable

				var r_hot_water_Q_gen_out_no_ren_no_hr = new List<double>();
				var f_Pren_dhA_no_ren_no_hr = new List<double>();

				// Hot-water systems are selected by Fuel across every hot-water input of the
				// climate zone, and one summed amount is added per fuel.
				var water_no_ren_heat_air_and_water = z.HotWaterInput.Sum(x => x.GenerationSystems.Where(y => y.Fuel == EnergyCarrierEnum.DistrictHeating).Sum(g => g.Q_W_gen_out.Sum()));
				r_hot_water_Q_gen_out_no_ren_no_hr.Add(water_no_ren_heat_air_and_water);
				f_Pren_dhA_no_ren_no_hr.Add(Table5_4.f_Pren(EnergyCarrierEnum.DistrictHeating));

				var water_no_ren_heat_only = z.HotWaterInput.Sum(x => x.GenerationSystems.Where(y => y.Fuel == EnergyCarrierEnum.Gas).Sum(g => g.Q_W_gen_out.Sum()));
				r_hot_water_Q_gen_out_no_ren_no_hr.Add(water_no_ren_heat_only);
				f_Pren_dhA_no_ren_no_hr.Add(Table5_4.f_Pren(EnergyCarrierEnum.Gas));

				var water_no_ren_total_w_hr = z.HotWaterInput.Sum(x => x.GenerationSystems.Where(y => y.Fuel == EnergyCarrierEnum.Liquid).Sum(g => g.Q_W_gen_out.Sum()));
				r_hot_water_Q_gen_out_no_ren_no_hr.Add(water_no_ren_total_w_hr);
				f_Pren_dhA_no_ren_no_hr.Add(Table5_4.f_Pren(EnergyCarrierEnum.Liquid));

				#endregion

				#region Hot water no renewable heatpumps

				var r_hot_water_Q_gen_out_no_ren_no_hr_hp = new List<double>();
				var f_Pren_dhA_no_ren_no_hr_hp = new List<double>();

				// Ambient-heat hot-water systems are added one per system, each with its own
				// f_Pren_dw.
				var water_no_ren_hp_q_hp_in_bron = z.HotWaterInput.SelectMany(
					x => x.GenerationSystems.Where(g => g.Fuel == EnergyCarrierEnum.AmbientHeat));
				foreach (var generator in water_no_ren_hp_q_hp_in_bron)
				{
					var gen_out = generator.Q_W_gen_out.Sum();
					r_hot_water_Q_gen_out_no_ren_no_hr_hp.Add(gen_out);
					f_Pren_dhA_no_ren_no_hr_hp.Add(generator.f_Pren_dw);
				}

				var water_no_ren_total_wkk = z.HotWaterInput.Sum(x => x.GenerationSystems.Where(g => g.Fuel == EnergyCarrierEnum.Steam).Sum(g => g.Q_W_gen_out.Sum()));
				r_hot_water_Q_gen_out_no_ren_no_hr_hp.Add(water_no_ren_total_wkk);
				f_Pren_dhA_no_ren_no_hr_hp.Add(Table5_4.f_Pren(EnergyCarrierEnum.Steam));

				// For example, with three climate zones the first one gets the building's
				// Q_W_ren_prac and Q_W_hp_in, and the other two get 0.0. The flag is set only
				// after both values have been read.
				var r_hot_water_Q_gen_out_solar = new List<double> { building_hot_water_added ? 0.0 : Building.HotWater.Q_W_ren_prac.Sum() };
				building_hot_water_added = true;

				#endregion

				var total_heat = FormulasTotal.E_Pren_H_mi_si(r_heat_Q_del, 1,
					r_heat_Q_gen_out_heat_pumps, f_Pren_dhA_heat_pumps,
					r_heat_Q_gen_out_heat_pumps_heat, f_Pren_dhA_heat_pumps_heat,
					r_heat_Q_gen_out_solar);

				var total_cool = FormulasTotal.E_Pren_C_mi_si(r_cool_Q_gen_out_no_ren, 1,
					r_cool_Q_gen_out_no_ren_direct_cool, f_Pren_cool_no_ren_direct_cool,
					r_cool_Q_gen_out_no_ren_cool_pumps_abs, f_Pren_cool_no_ren_cool_pumps_abs);

				var total_w = FormulasTotal.E_Pren_W_mi_si(r_hot_water_Q_gen_out_no_ren, 1,
					r_hot_water_Q_gen_out_no_ren_no_hr,
					f_Pren_dhA_no_ren_no_hr, r_hot_water_Q_gen_out_no_ren_no_hr_hp,
					f_Pren_dhA_no_ren_no_hr_hp, r_hot_water_Q_gen_out_solar);

				var f_Pren_electricity = Table5_4.f_Pren(EnergyCarrierEnum.Electricity);

				// PV and PVT output of this climate zone are both multiplied by the same
				// electricity factor.
				var E_Pren_PV_el = z.Production.Sum(y => y.E_el_PV_out.Sum()) * f_Pren_electricity;
				E_Pren_PV_el += z.Production.Sum(y => y.E_el_PVT_out.Sum()) * f_Pren_electricity;

				// Adds this zone's heating, cooling, hot-water and PV parts to the building total.
				E_Pren_Tot += FormulasTotal.E_PrenTot(total_heat, total_cool, total_w, E_Pren_PV_el);

				Building.Results.E_Pren_H += total_heat;
				Building.Results.E_Pren_C += total_cool;
				Building.Results.E_Pren_W += total_w;
				Building.Results.E_Pren_el += E_Pren_PV_el;
			}

			Building.Results.E_Pren_Tot = E_Pren_Tot;
			return E_Pren_Tot;
		}

		/// <summary>
		/// Mixes the table values of each usage function into its calculation zone, weighted by
		/// area. For example, functions of 60 m² and 40 m² give y values of 0.6 and 0.4, so q_Oc =
		/// 0.6·q_Oc(first) + 0.4·q_Oc(second). Every field is accumulated with +=, so it must start
		/// at zero, and a second call would double the values. If a zone's usage functions have a
		/// total area of 0, the division gives NaN or infinity instead of an exception.
		/// </summary>
		public static void CalculateAreaWeightedFactors(NTA8800Building Building)
		{
			foreach (var c in Building.ClimateZones)
			{
				// Area of the whole climate zone, used only for the hot-water weighting below.
				var A_c_Tot = c.CalculationZones.Sum(k => k.UsageFunctions.Sum(u => u.Area));
				foreach (var z in c.CalculationZones)
				{
					var A_Tot = z.UsageFunctions.Sum(x => x.Area);
					foreach (var f in z.UsageFunctions)
					{
						var y = f.Area / A_Tot;

						z.q_Oc += Table7_2.q_Oc[f.Function] * y;
						z.f_T += Table7_2.f_T_usi[f.Function] * y;
						z.q_A += Table7_3.q_A[f.Function] * y;
						z.q_L += Table5_0.q_L_usi(f.Function) * y;

						z.t_N += Table14_1.t_N[f.Function] * y;
						z.t_D += Table14_1.t_D[f.Function] * y;

						z.Ventilation.Heating.Theta_int_set_stc += Table7_11.Theta_int_set_H_stc_zi[f.Function] * y;
						z.Heating.Theta_int_set_low_day += Table7_12.Theta_int_set_H_low_day[f.Function] * y;
						z.Heating.Theta_int_set_low_wknd += Table7_12.Theta_int_set_H_low_wknd[f.Function] * y;
						z.Heating.t_red_day += Table7_13.t_H_red_day[f.Function] * y;
						z.Heating.t_red_wknd += Table7_13.t_H_red_wknd[f.Function] * y;
						z.Cooling.t_red_wknd += Table7_13.t_C_red_wknd[f.Function] * y;

						z.Ventilation.f_T += Table11_8V3.f_tau(f.Function) * y;
						z.Ventilation.q_usi_spec += Table11_8V3.q_usi_spec(f.Function) * y;
						z.Ventilation.q_ve_spec_spui += Table11_10.q_ve_spec_spui(f.Function) * y;
						// One value per month, weighted in the same way.
						for (int i = 0; i < 12; i++)
						{
							z.Humidification.Delta_x_t_mi_a_SUP[i] += Table12_1.x_t_mi_a_SUP_zi_mi(f.Function, i) * y;
						}
						// The hot-water C_W_nd_sh adds up over every calculation zone in the
						// climate zone, weighted by area over the whole climate zone.
						c.HotWater.C_W_nd_sh += Table13_7.C_W_nd_sh(f.Function) * f.Area / A_c_Tot;
					}

					// Keeps the area-weighted value before the domestic minimum below raises it,
					// so that the Beng1 pass uses the unadjusted rate.
					z.Ventilation.q_usi_spec_Beng1 = z.Ventilation.q_usi_spec;

					if (z.IsDomesticFunction && A_Tot > 0)
					{
						// A zone with N_woon_zi of 0 or less is treated as one unit.
						double AantalRuimten = (z.N_woon_zi > 0 ? z.N_woon_zi : 1.0);

						// The minimum is 35 divided by the area per unit. For example, 70 m² over
						// 2 units gives 35 / 35 = 1.0, and the same 70 m² with no unit count gives
						// 35 / 70 = 0.5. The larger of this and the weighted rate is kept.
						double minimum_ventilation_rate_per_m2 = 35.0 / (A_Tot / AantalRuimten);
						z.Ventilation.q_usi_spec = Math.Max(z.Ventilation.q_usi_spec, minimum_ventilation_rate_per_m2);
					}

					// The cooling setpoint comes from one table value and is not area-weighted.
					z.Ventilation.Cooling.Theta_int_set_stc = Table7_11.Theta_int_set_C_stc_zi;
				}
			}
		}

		/// <summary>
		/// Adds the monthly use per energy carrier into Results.E_EPus. This covers each function's
		/// E_ci, the auxiliary electricity, the PV auxiliary use, and the building hot water, which
		/// is added once after the zone loop. The Electricity array is created on first use.
		/// </summary>
		public static void CalculateEnergyUsePerCarrier(NTA8800Building Building)
		{
			var hp_q_hp_in_bron = new double[12];
			foreach (var z in Building.ClimateZones)
			{
				foreach (var x in z.CalculationZones)
				{
					CalculationTotal.AddEnergyUseEnergyFunctionToTotal(Building, x.Heating.E_ci);
					CalculationTotal.AddEnergyUseEnergyFunctionToTotal(Building, x.Humidification.E_ci);
					CalculationTotal.AddEnergyUseEnergyFunctionToTotal(Building, x.Ventilation.E_ci);
					CalculationTotal.AddEnergyUseEnergyFunctionToTotal(Building, x.Lighting.E_ci);
					CalculationTotal.AddEnergyUseEnergyFunctionToTotal(Building, x.Cooling.E_ci);

					if (!Building.Results.E_EPus.ContainsKey(EnergyCarrierEnum.Electricity))
					{
						Building.Results.E_EPus.Add(EnergyCarrierEnum.Electricity, new double[12]);
					}

					for (int i = 0; i < 12; i++)
					{
						Building.Results.E_EPus[EnergyCarrierEnum.Electricity][i] += x.Heating.W_aux[i];
						Building.Results.E_EPus[EnergyCarrierEnum.Electricity][i] += x.Humidification.W_aux[i];
						Building.Results.E_EPus[EnergyCarrierEnum.Electricity][i] += x.Cooling.W_aux[i];

						// The Combined carrier array is created only in a month where W_gen_aux_fi
						// is positive, and only that month's value is added.
						if (x.Heating.W_gen_aux_fi[i] > 0)
						{
							if (!Building.Results.E_EPus.ContainsKey(EnergyCarrierEnum.Combined))
							{
								Building.Results.E_EPus.Add(EnergyCarrierEnum.Combined, new double[12]);
							}
							Building.Results.E_EPus[EnergyCarrierEnum.Combined][i] += x.Heating.W_gen_aux_fi[i];
						}
					}
				}

				for (int i = 0; i < 12; i++)
				{
					Building.Results.E_EPus[EnergyCarrierEnum.Electricity][i] += z.Production.Sum(x => x.W_PV_aux[i]);
				}

				// Takes every heating generator whose source temperature is anything other than
				// Outdoor, and sums its monthly Q_HD_hp_in_bron over all climate zones.
				foreach (var generator in z.HeatingInput.Generators.Where(g => g.HeatPumpSourceTemperature != HeatPumpSourceTemperatureEnum.Outdoor))
				{
					for (int i = 0; i < 12; i++)
					{
						hp_q_hp_in_bron[i] += generator.Q_HD_hp_in_bron[i];
					}
				}
			}

			CalculationTotal.AddEnergyUseEnergyFunctionToTotal(Building, Building.HotWater.E_ci);
			for (int i = 0; i < 12; i++)
			{
				Building.Results.E_EPus[EnergyCarrierEnum.Electricity][i] += Building.HotWater.W_aux[i];
			}

			// Ambient heat is booked as a carrier only when there is source input and the
			// building's f_P_del_dhA and K_CO2_dhA are both positive.
			if (hp_q_hp_in_bron.Sum() > 0 && Building.f_P_del_dhA > 0 && Building.K_CO2_dhA > 0)
			{
				var ambient_heat = new Dictionary<EnergyCarrierEnum, double[]>();
				ambient_heat.Add(EnergyCarrierEnum.AmbientHeat, hp_q_hp_in_bron);
				CalculationTotal.AddEnergyUseEnergyFunctionToTotal(Building, ambient_heat);
			}
		}
		#endregion

		#region Calculation steps


		/// <summary>
		/// Fixed order: effective air flows first, then defrosting and preheating, then the
		/// ventilation heat transfer and setpoints that depend on them. The Beng1 flag selects
		/// which ventilation case the flows are computed for.
		/// </summary>
		public static void CalculateEnergyNeedsHeatingAndCoolingStep1(VentilationCalculationV3 VC, EnergyNeedsCalculation ENC, bool Beng1, bool CalculateODAreq, bool UseMWA)
		{
			VC.CalculateEffectiveAirFlows(Beng1, CalculateODAreq);
			VC.CalculateEnergyUsageDefrosting();
			VC.CalculateEnergyUsagePreHeating();
			ENC.CalculateHeatTransferVentilation();
			ENC.CalculateSetpointTemperatures(UseMWA);
		}

		/// <summary>
		/// Runs after step 1. The total heat transfer and heat loss feed the Q_Theta_in_air values,
		/// and those feed the gamma, eta and theta needs.
		/// </summary>
		public static void CalculateEnergyNeedsHeatingAndCoolingStep2(CalculationZone Zone, HeatTransferCalculationV3 HTC, EnergyNeedsCalculation ENC, HeatingCalculationV3 HC, CoolingCalculationV2 CC)
		{
			HTC.CalculateTotalHeatTransfer();
			ENC.CalculateHeatLoss();
			HC.Calculate_Q_Theta_in_air(Zone);
			CC.Calculate_Q_Theta_in_air(Zone);
			ENC.CalculateGammaEtaTheta();
			ENC.CalculateEnergyNeedsTheta();
			ENC.CalculateGammaEta();
		}

		/// <summary>
		/// Heating and cooling needs come before the cooling emission losses.
		/// </summary>
		public static void CalculateEnergyNeedsHeatingAndCoolingStep3(EnergyNeedsCalculation ENC, CoolingCalculationV2 CC)
		{
			ENC.CalculateEnergyNeedsHeating();
			ENC.CalculateEnergyNeedsCooling();
			CC.CalculateEnergyLossEmission();
		}

		/// <summary>
		/// Drives the whole building calculation in ordered passes. The HC, CC and HD calculators
		/// are created once for the building, so ClimateZone is set on them before every per-zone
		/// call. Later passes read what earlier passes stored, for example the operating time
		/// before the auxiliary distribution, and the recoverable losses before needs are
		/// recomputed with them.
		/// </summary>
		public static void CalculateClimateZones(NTA8800Building Building, DhInstantiesModel BuildingModel, bool UseMWA, bool Use_T_i_fl)
		{
			// One reference C.1 ventilation input is shared by all climate zones. Its heat-pump
			// boiler settings are overwritten for each zone. The two Q_W values are copied only
			// when HeatPumpBoilerHotWater is set, so otherwise they keep what an earlier zone
			// wrote.
			var VI_Beng1 = new Ventilation();
			VI_Beng1.VentilationSystem = "C.1";
			VI_Beng1.MaximumUtilizationVentingCapacity = false;
			VI_Beng1.DuctAirTightnessClass = AirTightnessClass.Class3;

			CalculateAreaWeightedFactors(Building);
			CalculationTotal.CalculateLossArea(Building);

			var HC = new HeatingCalculationV3(Building);
			var CC = new CoolingCalculationV2(Building);

			var HD = new HotWaterCalculation(Building);
			HD.CalculateSystemFraction();
			HD.CalculateHotWaterRequirement();
			HD.CalculateStep1();
			HD.CalculateHeatGeneration(true);

			foreach (var z in Building.ClimateZones)
			{
				VI_Beng1.HeatPumpBoilerHeating = z.VentilationInput.HeatPumpBoilerHeating;
				VI_Beng1.HeatPumpBoilerHotWater = z.VentilationInput.HeatPumpBoilerHotWater;
				z.VentilationInput.HeatPumpBoilerHeatingTimeFraction.CopyTo(VI_Beng1.HeatPumpBoilerHeatingTimeFraction, 0);
				z.VentilationInput.HeatPumpBoilerHotWaterTimeFraction.CopyTo(VI_Beng1.HeatPumpBoilerHotWaterTimeFraction, 0);
				if (VI_Beng1.HeatPumpBoilerHotWater)
				{
					VI_Beng1.Q_W_gen_gi_out = z.VentilationInput.Q_W_gen_gi_out;
					VI_Beng1.Q_W_gen_ge_Pout_max = z.VentilationInput.Q_W_gen_ge_Pout_max;
				}

				HC.ClimateZone = z;
				CC.ClimateZone = z;

				foreach (var b in z.CalculationZones)
				{
					var HTC = new HeatTransferCalculationV3(b, UseMWA, Use_T_i_fl);
					var VC = new VentilationCalculationV3(Building, z, b);
					var ENC = new EnergyNeedsCalculation(Building, b);
					var LC = new LightingCalculationV3(b);
					HTC.CalculateHeatTransferCoefficients();
					ENC.CalculateSolarHeatGain();
					ENC.CalculateInternalHeat(true);
					ENC.CalculateHeatGain();
					HTC.CalculateHeatTransferExclGroundFloor(b.HasThermalBridges, Building.ExistingBuilding);
					HTC.CalculateHeatTransferGroundFloor(b.HasThermalBridges);
					LC.CalculateLighting();
					// Calculate energy need with a Beng1 ventilation system
					var temp_VI = z.VentilationInput;
					z.VentilationInput = VI_Beng1;
					CalculateEnergyNeedsHeatingAndCoolingStep1(VC, ENC, Beng1: true, CalculateODAreq: true, UseMWA: UseMWA);
					CalculateEnergyNeedsHeatingAndCoolingStep2(b, HTC, ENC, HC, CC);
					CalculateEnergyNeedsHeatingAndCoolingStep3(ENC, CC);
					b.Heating.Q_nd_excl_ls_rbl.CopyTo(b.Heating.Q_nd_ventsys_C1, 0);
					b.Cooling.Q_nd_excl_ls_rbl.CopyTo(b.Cooling.Q_nd_ventsys_C1, 0);
					z.VentilationInput = temp_VI;

					// Calculate energy need for ventilation fans and preheating
					CalculateEnergyNeedsHeatingAndCoolingStep1(VC, ENC, Beng1: false, CalculateODAreq: true, UseMWA: UseMWA);
				}
			}

			// Hot-water step 1 runs again here, now after the ventilation results of the first
			// pass exist.
			HD.CalculateStep1();

			// Determine operting time for heating day and night
			foreach (var z in Building.ClimateZones)
			{
				HC.ClimateZone = z;
				foreach (var b in z.CalculationZones)
				{
					var HTC = new HeatTransferCalculationV3(b, UseMWA, Use_T_i_fl);
					var ENC = new EnergyNeedsCalculation(Building, b);

					// This pass leaves out the known installation devices from the internal heat.
					// It redoes step 2 so that HC can determine each climate zone's operating
					// time.
					ENC.CalculateInternalHeat(CalculateKnownInstallationDevices: false);
					ENC.CalculateHeatGain();
					CalculateEnergyNeedsHeatingAndCoolingStep2(b, HTC, ENC, HC, CC);
				}

				HC.CalculateOperatingTime();
			}


			// The two sums returned here are passed to the auxiliary-energy distribution of every
			// climate zone below.
			CalculationTotal.HandleClimateZonesWithSameHeating(Building, out double sum_Q_H_op, out double sum_n_H_op);


			foreach (var z in Building.ClimateZones)
			{
				HC.ClimateZone = z;
				CC.ClimateZone = z;
				HC.CalculateAuxilaryEnergyUseDistribution(sum_Q_H_op, sum_n_H_op);
				HC.CalculateRecoverableLosses();
				CC.CalculateRecoverableLosses();
				foreach (var b in z.CalculationZones)
				{
					var ENC = new EnergyNeedsCalculation(Building, b);
					// Uses the recoverable losses just computed for the zone, and then recomputes
					// the heating and cooling needs from them.
					ENC.CalculateGammaEta_incl_rbl();
					CalculateEnergyNeedsHeatingAndCoolingStep3(ENC, CC);
				}
			}

			// The flag returned here decides whether the hot-water certificate values are read
			// again after heat generation below.
			CalculationTotal.GetCertificateValuesHotWater(BuildingModel, Building, out bool use_energy_index_hot_water);
			HD.CalculateBoosterHeatPump();

			foreach (var z in Building.ClimateZones)
			{
				HC.ClimateZone = z;
				var HM = new HumidificationCalculation(z);
				HM.CalculateEnergyUseHumidification();
				HC.CalculateNodeInput();
				// The maximum installed heating power read here is passed on to
				// GetCertificateValuesHeating after the heating demand has been recalculated.
				CalculationTotal.GetCertificateValuesHeatingPower(BuildingModel, z, out double P_H_gen_ins_max);
				HC.RecalculateHeatingDemand(UseMWA, Use_T_i_fl);
				CalculationTotal.GetCertificateValuesHeating(BuildingModel, z, P_H_gen_ins_max);
			}

			foreach (var z in Building.ClimateZones)
			{
				HC.ClimateZone = z;
				CC.ClimateZone = z;
				HC.CalculateEnergyUseHeating();
				HC.CalculateAuxilaryEnergyUse();
				HD.CalculateSolarWaterHeater(z);
				CC.CalculateEnergyUseCooling();
				foreach (var b in z.CalculationZones)
				{
					var VC = new VentilationCalculationV3(Building, z, b);
					VC.CalculateEnergyUseVentilation();
				}
			}
			// Heat generation runs with true, then again with false after the optional second
			// certificate read.
			HD.CalculateHeatGeneration(true);

			if (use_energy_index_hot_water)
			{
				CalculationTotal.GetCertificateValuesHotWater(BuildingModel, Building, out use_energy_index_hot_water);
			}

			HD.CalculateHeatGeneration(false);

			foreach (var z in Building.ClimateZones)
			{
				CC.ClimateZone = z;
				CC.CalculateAuxilaryEnergyUse();
				var PC_E = new ProductionCalculation(z);
				PC_E.Production();
			}

			HD.CalculateAuxilaryEnergyUse();

			// Final order: total auxiliary energy, then use per carrier, which needs the auxiliary
			// values, then total use, exceedance, requirements and the standard result.
			CalculationTotal.CalculateTotalAuxilaryEnergy(Building);
			CalculateEnergyUsePerCarrier(Building);
			CalculationTotal.CalculateTotalEnergyUse(Building);
			CalculationTotal.CalculateTemperatureExceedance(Building);
			CalculationTotal.DetermineRequirements(Building);
			CalculationTotal.CalculateStandard(Building);
		}
		#endregion
	}
}
