/*
 * Computes monthly ventilation air flows, supply-air temperatures, the zone's internal reference
 * pressure and ventilation electricity use for one calculation zone, and writes all results into
 * Zone.Ventilation. CalculateEffectiveAirFlows drives the flow part. It derives system fractions,
 * recomputes the reference flows of both the heating and cooling sets and builds flow
 * coefficients. Then, for each of the twelve months, it sets supply and extract flows and supply
 * temperatures, solves the reference pressure iteratively and accumulates effective flows. The
 * system type is the first lowercase letter of the ventilation system code; 'e' combines a 'd'
 * part with another system, weighted by area fractions. CalculateEnergyUsageDefrosting,
 * CalculateEnergyUsagePreHeating and CalculateEnergyUseVentilation read values the flow
 * calculation leaves behind (effective heating flow, preheat temperature rise, f_BALDEC and
 * f_overig), so they belong after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.CommonData;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using System.Xml.Serialization;

namespace Regelgeving.NTA8800
{
	public class VentilationCalculationV3
	{
		/// <summary>
		/// Leaves Building and Climate null; both must be assigned before any public calculation
		/// method runs, because each of them dereferences Climate and several cast Building.
		/// </summary>
		public VentilationCalculationV3()
		{
			Zone = new NTA8800Data.CalculationZone();
		}

		/// <summary>
		/// Stores the three objects as given; every calculation method writes its results into the
		/// zone passed here, under Zone.Ventilation.
		/// </summary>
		public VentilationCalculationV3(NTA8800Data.NTA8800Building _Building, NTA8800Data.ClimateZone _Climate, NTA8800Data.CalculationZone _Zone)
		{
			Building = _Building;
			Climate  = _Climate;
			Zone     = _Zone;
		}

		public NTA8800Data.NTA8800Building Building { get; set; }
		public NTA8800Data.ClimateZone     Climate  { get; set; }
		public NTA8800Data.CalculationZone Zone     { get; set; }

		/// <summary>
		/// Fills Zone.Ventilation.E_V_eldf for all twelve months. It is zero for system types other
		/// than b, d and e; otherwise the defrost power comes from the month's defrost temperature
		/// difference and air flow and is turned into energy with Table17_1.t_mi. It reads
		/// Heating.q_V_eff_defrost and the effective heating flow, so it must run after
		/// CalculateEffectiveAirFlows.
		/// </summary>
		public void CalculateEnergyUsageDefrosting()
		{
			char ventSysOp = Climate.VentilationInput.VentilationSystem.ToLower().First();

			for (int mi = 0; mi < 12; mi++)
			{
				// Zeroed before the system test, so months that are skipped never keep a value
				// from an earlier run.
				Zone.Ventilation.E_V_eldf[mi] = 0d;

				if (ventSysOp != 'b' &&
				    ventSysOp != 'd' &&
				    ventSysOp != 'e') continue;

				double t_mi = Table17_1.t_mi(mi);
				double DT_defrost = Table11_16.DT_defrost(mi, Zone.IsDomesticFunction);

				// In this class q_V_eff_defrost is set only by the system 'e' branch of
				// CalculateEffectiveAirFlows, as the D share of the mechanical flow. For b and d,
				// or whenever it is zero or negative, the full effective heating flow is used
				// instead.
				double q_V_eff_defrost_zi_mi_ahu = Zone.Ventilation.Heating.q_V_eff_defrost[mi];
				if (q_V_eff_defrost_zi_mi_ahu <= 0d)
				{
					q_V_eff_defrost_zi_mi_ahu = Zone.Ventilation.Heating.q_V_eff[AirFlowType.q_V_eff_zi_mi_heat].q_V[mi];
				}
				double P_eldf_mi            = FormulasVentilation.P_eldf_mi(q_V_eff_defrost_zi_mi_ahu, DT_defrost);
				Zone.Ventilation.E_V_eldf[mi] = FormulasVentilation.E_V_eldf_zi_mi(P_eldf_mi, t_mi);
			}
		}

		/// <summary>
		/// Writes E_V_elvv only when preheating is enabled and the system is a or c; otherwise the
		/// array is left as it was. It uses the Delta_T_preh_roosters set by
		/// CalculateAirSupplyTemperature during the heating pass, so the flow calculation must run
		/// first.
		/// </summary>
		public void CalculateEnergyUsagePreHeating()
		{
			char ventSysOp = Climate.VentilationInput.VentilationSystem.ToLower().First();

			if (Climate.VentilationInput.PreHeating &&
			    (ventSysOp == 'a' || ventSysOp == 'c'))
			{
				for (int mi = 0; mi < 12; mi++)
				{
					double t_mi = Table17_1.t_mi(mi);

					double q_V_nat_elvv_zi_mi_nat =
						Zone.Ventilation.Heating.q_V_eff[AirFlowType.q_V_nat_elvv_zi_mi_nat].q_V[mi];
					// A PreHeatAirFlowPart outside the open range (0, 1) falls back to 1, so the
					// full natural supply flow enters q_V_nat_elvv_mi. For example, 0.4 is used as
					// is, while 0, 1 or 1.5 all give 1.
					double preHeatAirFlowPart = 1d;
					if (Climate.VentilationInput.PreHeatAirFlowPart > 0d && Climate.VentilationInput.PreHeatAirFlowPart < 1.0)
					{
						preHeatAirFlowPart = Climate.VentilationInput.PreHeatAirFlowPart;
					}

					double q_V_nat_elvv_zi_mi = FormulasVentilation.q_V_nat_elvv_mi(q_V_nat_elvv_zi_mi_nat, preHeatAirFlowPart);
					double del_Theta_preh     = Zone.Ventilation.Heating.Delta_T_preh_roosters[mi];
					double P_el_vv_zi_mi      = FormulasVentilation.P_elvv_mi(q_V_nat_elvv_zi_mi, del_Theta_preh);
					Zone.Ventilation.E_V_elvv[mi] = FormulasVentilation.E_V_elvv_zi_mi(P_el_vv_zi_mi, t_mi);
				}
			}
		}

		/// <summary>
		/// Runs the full flow calculation twice, first into the heating results and then into the
		/// cooling results. Because the per-set overload refreshes the reference flows of both sets
		/// on each call, that step runs twice. Beng1 selects the Beng1 specific flow and skips the
		/// heat-pump extra flows; CalculateODAreq set to false keeps the mechanical design flows
		/// already stored.
		/// </summary>
		public void CalculateEffectiveAirFlows(bool Beng1, bool CalculateODAreq)
		{
			//heating
			CalculateEffectiveAirFlows(Zone.Ventilation.Heating, false, Beng1, CalculateODAreq);
			//cooling
			CalculateEffectiveAirFlows(Zone.Ventilation.Cooling, true, Beng1, CalculateODAreq);
		}

		/// <summary>
		/// Cooling selects which room setpoint, bypass rules and fan heat
		/// CalculateAirSupplyTemperature applies; all flow arrays are read from and written to
		/// ZoneVentilation. Per call it splits the fractions, refreshes the reference flows and
		/// derives the coefficients for the chosen system. Then, per month, it clears the month,
		/// computes supply and extract flows and supply temperature, assigns per-type temperatures,
		/// solves the reference pressure and sums the effective heating flow.
		/// </summary>
		public void CalculateEffectiveAirFlows(NTA8800Data.ResultsVentilationAirFlows ZoneVentilation, bool Cooling, bool Beng1, bool CalculateODAreq = true)
		{
			char ventSysOp = Climate.VentilationInput.VentilationSystem.ToLower().First();
			DetermineSystemFractions(ventSysOp, out var f_BALDEC, out var f_overig);
			// Stored on VentilationInput so CalculateEnergyUseFans can later weight the fan power
			// of a system 'e'; for any other system they are 0 and 1.
			Climate.VentilationInput.f_BALDEC = f_BALDEC;
			Climate.VentilationInput.f_overig = f_overig;

			//BepalenReferentieluchtdebieten
			CalculateReferenceAirFlows(Beng1, CalculateODAreq);
			
			// Remains a blank for every system except 'e', where it holds the first letter of the
			// other system paired with D.
			char ventSysOpOverig = ' ';

			if (ventSysOp == 'e')
			{
				ventSysOpOverig = Climate.VentilationInput.SystemE_VentSysOther.ToLower().First();
				// For 'e', the natural-flow coefficients come from the other system, scaled by its
				// share f_overig; the D part contributes no natural coefficients.
				CalculateAirFlowCoefficients(ventSysOpOverig, f_overig, ZoneVentilation);
			}
			else
			{
				CalculateAirFlowCoefficients(ventSysOp, 1d, ZoneVentilation);
			}

			//per maand gebeuren
			for (int mi = 0; mi < 12; mi++)
			{
				//reset temperature supply value, temperature supply split in parts
				ZoneVentilation.T_SUP_dis_out[mi] = 0d;

				// T_SUP_dis_out was reset just above because CalculateAirSupplyTemperature adds to
				// it. For 'e', both systems add their temperature times their share. Example: the
				// other system at 10 °C with f_overig 0.4 and D at 18 °C with f_BALDEC 0.6 give 4
				// + 10.8 = 14.8 °C.
				if (ventSysOp == 'e')
				{
					// The supply and extract arrays are cleared once for the month, so the
					// effective supply and extract flows of the other system and of D add up. The
					// natural effective flows are cleared again before the D step.
					InitialiseEffectiveAirFlows_SUP_ETA_ODA(mi, ZoneVentilation);
					InitialiseEffectiveAirFlows(mi, ZoneVentilation);
					//bepalen effectieve luchtdebieten systeem A
					CalculateEffectiveAirFlows_SUP_ETA(ventSysOpOverig, f_overig, mi, ZoneVentilation);
					//air flows A
					double A_q_V_SUP = ZoneVentilation.q_V[AirFlowType.q_V_SUP_zi_mi_dis_in][mi];
					// The plain q_V supply and extract values of the other system are captured
					// here because the D step that follows overwrites the same q_V entries.
					double A_q_V_ETA = ZoneVentilation.q_V[AirFlowType.q_V_ETA_zi_mi_dis_out][mi];
					//CalculateAirSupplyTemperature bepalen luchttoevoertemperatuur voor systeem A en bijbehorende stromen
					double BTOT_totaal_A = CalculateAirSupplyTemperature(ventSysOpOverig, f_overig, mi, ZoneVentilation, Cooling);

					//bepalen effectieve luchtdebieten systeem D
					InitialiseEffectiveAirFlows(mi, ZoneVentilation);
					// D always uses its own letter and f_BALDEC, whichever other system it is
					// paired with.
					CalculateEffectiveAirFlows_SUP_ETA('d', f_BALDEC, mi, ZoneVentilation);
					//air flows D
					double D_q_V_SUP = ZoneVentilation.q_V[AirFlowType.q_V_SUP_zi_mi_dis_in][mi];
					double D_q_V_ETA = ZoneVentilation.q_V[AirFlowType.q_V_ETA_zi_mi_dis_out][mi];
					//CalculateAirSupplyTemperature bepalen luchttoevoertemperatuur voor systeem D en bijbehorende stromen
					double BTOT_totaal_D = CalculateAirSupplyTemperature('d', f_BALDEC, mi, ZoneVentilation, Cooling);

					//bepalen temperatuur luchttoevoer systemen per functie
					SetAirSupplyTemperature(mi, ZoneVentilation, BTOT_totaal_D, BTOT_totaal_A);

					//bepalen interne referentiedruk
					CalculateInternalReferencePressure(mi, ZoneVentilation, BTOT_totaal_D, D_q_V_SUP, D_q_V_ETA, BTOT_totaal_A, A_q_V_SUP, A_q_V_ETA);

					//bepalen q_v_eff_defrost_zi_mi_ahu voor toevoer behandelde lucht (ahu)
					ZoneVentilation.q_V_eff_defrost[mi] = ZoneVentilation.q_V[AirFlowType.q_V_mech_zi_mi][mi] * f_BALDEC;

					//bepalen effectieve luchtdebieten
					DetermineEffectiveAirFlows('d', f_BALDEC, mi, ZoneVentilation);
					// Both calls add to q_V_eff_zi_mi_heat, which was zeroed for this month at the
					// start. D adds its mechanical flow times f_BALDEC; the other system adds the
					// solved natural supply flow for a or c, or its mechanical flow times f_overig
					// for b or d. The defrost flow set just before is D's mechanical share.
					DetermineEffectiveAirFlows(ventSysOpOverig, f_overig, mi, ZoneVentilation);

				}
				else
				{
					// For a single system, one pass with share 1 leaves T_SUP_dis_out equal to
					// that system's supply temperature. Unlike 'e', this path also computes mass
					// flows for supply, extract and envelope paths. The final call receives
					// f_overig, which DetermineSystemFractions leaves at 1 for these systems.
					InitialiseEffectiveAirFlows_SUP_ETA_ODA(mi, ZoneVentilation);
					InitialiseEffectiveAirFlows(mi, ZoneVentilation);
					//bepalen effectieve luchtdebieten
					CalculateEffectiveAirFlows_SUP_ETA(ventSysOp, 1d, mi, ZoneVentilation);
					//bepalen luchttoevoertemperatuur
					CalculateAirSupplyTemperature(ventSysOp, 1d, mi, ZoneVentilation, Cooling);

					//bepalen luchttoevoertemperatuur voor systemen per functie
					SetAirSupplyTemperature(mi, ZoneVentilation, ZoneVentilation.T_SUP_dis_out[mi]);

					//bepalen effectieve massadebieten
					CalculateMassFlows_SUP_ETA_comb(mi, ZoneVentilation, ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_zi_mi_dis_in].q_V[mi], ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_zi_mi_dis_out].q_V[mi]);

					//bepalen interne referentiedruk
					CalculateInternalReferencePressure(mi, ZoneVentilation, ZoneVentilation.T_SUP_dis_out[mi], ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_zi_mi_dis_in].q_V[mi], ZoneVentilation. q_V_eff[AirFlowType.q_V_ETA_zi_mi_dis_out].q_V[mi]);

					//bepalen effectieve massadebieten
					CalculateEffectiveMassFlows(mi, ZoneVentilation, ZoneVentilation.T_SUP_dis_out[mi]);

					//bepalen effectieve luchtdebieten
					DetermineEffectiveAirFlows(ventSysOp, f_overig, mi, ZoneVentilation);
				}
			}
		}

		/// <summary>
		/// Defaults to everything in the other system (f_BALDEC 0, f_overig 1). Only system 'e'
		/// with a positive Climate.A_g splits the two, using the D area against the sum of the D
		/// and other areas entered for system E.
		/// </summary>
		private void DetermineSystemFractions(char VentSysOp, out double f_BALDEC, out double f_overig)
		{
			f_BALDEC = 0d;
			f_overig = 1d;

			if (VentSysOp == 'e' && Climate.A_g > 0d)
			{
				double q_V_eff_totaal         = Climate.VentilationInput.SystemE_AreaD + Climate.VentilationInput.SystemE_AreaOther;
				double q_V_SUP_eff_BALDEC_mi = Climate.VentilationInput.SystemE_AreaD;
				f_BALDEC = FormulasVentilation.f_BALDEC(q_V_eff_totaal, q_V_SUP_eff_BALDEC_mi);
				f_overig = FormulasVentilation.f_overig(q_V_eff_totaal, q_V_SUP_eff_BALDEC_mi);
			}
		}

		/// <summary>
		/// Adds this system's share to the effective heating flow. For a and c it adds the already
		/// solved natural supply flow without applying f, because that flow comes from coefficients
		/// already scaled by f_overig. For b and d it adds the mechanical reference flow times f;
		/// other letters add nothing here.
		/// </summary>
		private void DetermineEffectiveAirFlows(char VentSysOp, double f, int mi, NTA8800Data.ResultsVentilationAirFlows ZoneVentilation)
		{
			switch (VentSysOp)
			{
				case 'a':
				case 'c':
					ZoneVentilation.q_V_eff[AirFlowType.q_V_eff_zi_mi_heat].q_V[mi] += ZoneVentilation.q_V_eff[AirFlowType.q_V_nat_elvv_zi_mi_nat].q_V[mi];
					break;
				case 'b':
				case 'd':
					ZoneVentilation.q_V_eff[AirFlowType.q_V_eff_zi_mi_heat].q_V[mi] += ZoneVentilation.q_V[AirFlowType.q_V_mech_zi_mi][mi] * f;
					break;
			}

			// The night-ventilation setup flows are copied unchanged from the reference flows each
			// month, whatever the system or share.
			ZoneVentilation.q_V_eff[AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPt].q_V[mi] = ZoneVentilation.q_V[AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPt][mi];
			ZoneVentilation.q_V_eff[AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPl].q_V[mi] = ZoneVentilation.q_V[AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPl][mi];
		}

		/// <summary>
		/// Returns the supply temperature entering the zone for one system in one month and adds
		/// it, times f, into T_SUP_dis_out. For a and c it is the outdoor mean plus any preheat
		/// rise. For b and d it follows the air through heat recovery, recirculation, fan heat and
		/// ducts, then clamps it to the AHU setpoint when the AHU heats or cools. Other letters
		/// return 0 and add nothing.
		/// </summary>
		private double CalculateAirSupplyTemperature(char VentSysOp, double f, int mi, NTA8800Data.ResultsVentilationAirFlows ZoneVentilation, bool Cooling)
		{
			//berekenen BEPALENVERWARMINGWTW

			//thermische toestand
			double BTOT_totaal    = 0d;
			double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(mi);

			double DT_hr           = 0d;
			double Delta_Theta_RCA = 0d;
			double Delta_Theta_fan = 0d;

			switch (VentSysOp)
			{
				case 'a':
				case 'c':
					// Reset so that cooling passes and setups without preheating carry no rise;
					// CalculateEnergyUsagePreHeating reads this array later.
					ZoneVentilation.Delta_T_preh_roosters[mi] = 0d;
					if (!Cooling)
					{
						if (Climate.VentilationInput.PreHeating)
						{
							// When both a maximum power and a maximum temperature jump are given,
							// the rise is computed from the outdoor mean, the setpoint
							// min(threshold, maximum temperature) and both limits. Otherwise a
							// two-argument form using the room setpoint is used.
							if (Climate.VentilationInput.PreHeatMaximumPower > 0d && Climate.VentilationInput.PreHeatTemperatureJump > 0d)
							{
								double Theta_set_preh  = Math.Min(Climate.VentilationInput.PreHeatTresholdTemperature, Climate.VentilationInput.PreHeatMaximumTemperature);
								double P_el_preh_E_max = Climate.VentilationInput.PreHeatMaximumPower;
								double Delta_T_max     = Climate.VentilationInput.PreHeatTemperatureJump;
								ZoneVentilation.Delta_T_preh_roosters[mi] = FormulasVentilation.Delta_T_preh_roosters_zi_mi(Theta_e_avg_mi, Theta_set_preh, P_el_preh_E_max, Delta_T_max);
							}
							else
							{
								ZoneVentilation.Delta_T_preh_roosters[mi] = FormulasVentilation.Delta_T_preh_roosters_zi_mi(ZoneVentilation.Theta_int_set_stc, Theta_e_avg_mi);
							}
						}
					}

					BTOT_totaal = Theta_e_avg_mi + ZoneVentilation.Delta_T_preh_roosters[mi];
					break;
				case 'b':
				case 'd':
					double Delta_Theta_SUP_du_nc = 0d;
					// The defrost correction applies only to d systems in domestic zones with a
					// positive heat-recovery efficiency. It shifts the reference outdoor
					// temperature used for heat recovery and the recovered supply temperature.
					if (VentSysOp == 'd' && Zone.IsDomesticFunction && Climate.VentilationInput.EfficiencyHRU > 0d)
					{
						Delta_Theta_SUP_du_nc = Table11_16.DT_defrost(mi, Zone.IsDomesticFunction);
					}

					double Delta_Theta_SUP_extra = 0d;
					// Extract air is taken at the zone's heating or cooling setpoint, depending on
					// which pass this is.
					double Theta_SUP_rec_in_max  = Cooling ? Zone.Ventilation.Cooling.Theta_int_set_stc : Zone.Ventilation.Heating.Theta_int_set_stc;
					double Theta_SUP_rec_out     = Theta_SUP_rec_in_max;
					//bepaal bijbehorende temperatuursverandering in kanaal en HRU
					double AHU_Delta_T_SUP_du_nc = 0d;
					double AHU_Delta_T_con_du_nc = 0d;
					// Only a positive AHU duct length outside gives a duct temperature change. The
					// condensation term stays 0, so Delta_T_SUP_du_nc equals the supply duct
					// change.
					if (Climate.VentilationInput.AHUConduitLengthOutside > 0d)
					{
						AHU_Delta_T_SUP_du_nc = Table11_19.Delta_T_SUP_du_nc_in_zi_mi(mi, Climate.VentilationInput.AHUConduitLengthOutside, Climate.VentilationInput.AHUConduitInsulated);
					}

					double Delta_T_SUP_du_nc = AHU_Delta_T_SUP_du_nc + AHU_Delta_T_con_du_nc;
					double Theta_ETA_rec_out = FormulasVentilation.Theta_ETA_dis_out_zi_mi(Theta_SUP_rec_out, AHU_Delta_T_SUP_du_nc);

					// With the bypass fully engaged in cooling, ordinary heat recovery is skipped.
					// DT_hr then stays 0 unless cold recovery is on and the room setpoint lies
					// below the tabulated outdoor temperature for the month.
					if (Cooling && Climate.VentilationInput.VentilationSystemBypass >= 1d)
					{
						//bypass active, no heat recovery input
						if (Climate.VentilationInput.ColdRecovery)
						{
							double Theta_IDA                    = Theta_SUP_rec_in_max;
							double Theta_ODA_COLD_RECOVERY_BYPASS = Table17_1.Theta_ODA_preh_WTWC_mi(mi);
							if (Theta_IDA < Theta_ODA_COLD_RECOVERY_BYPASS)
							{
								double f_hru    = Climate.VentilationInput.EfficiencyHRU;
								double f_T_bypass = Table11_7.T_C_mi(mi);
								DT_hr = FormulasVentilation.DT_hr_zi_mi(Theta_IDA, Theta_ODA_COLD_RECOVERY_BYPASS, f_hru, f_T_bypass);
							}
						}
					}
					else
					{
						//f_rend_iso
						double f_rend_iso                    = 0d;
						// The insulation factor uses the detailed form only when both lambda and
						// thickness are positive. Otherwise it uses only the duct length and
						// whether any thickness was entered.
						if (Climate.VentilationInput.SupplyDuctInsulationLambda > 0d && Climate.VentilationInput.SupplyDuctInsulationThickness > 0d)
						{
							f_rend_iso = FormulasVentilation.f_rend_iso(Climate.VentilationInput.SupplyDuctLength, Climate.VentilationInput.SupplyDuctInsulationThickness,
							                                            Climate.VentilationInput.SupplyDuctInsulationLambda);
						}
						else
						{
							bool IsThermallyInsulated = Climate.VentilationInput.SupplyDuctInsulationThickness > 0d;
							f_rend_iso = FormulasVentilation.f_rend_iso(Climate.VentilationInput.SupplyDuctLength, IsThermallyInsulated);
						}
						//f_control
						double constant_volume_control       = 0.05d; //standard
						if (Climate.VentilationInput.VentilationSystem.ToLower() == "d.5b")
						{
							constant_volume_control = 0.02d;
						}
						else if (Climate.VentilationInput.SystemConstantVolumeControl)
						{
							constant_volume_control = 0d;
						}
						//f_rend_con
						double f_rend_con                    = 0d;
						// The condensation factor comes from Table11_17V3 only when the efficiency
						// is entered by the user; with a table efficiency it stays 0.
						if (!Climate.VentilationInput.EfficiencyHRUfromTable)
						{
							f_rend_con = Table11_17V3.f_rend_cond(Climate.VentilationInput.EfficiencyHRU,
							                                    Climate.VentilationInput.EfficiencyIncludesCondensation);
						}
						//f_eta_hr
						double f_prac_hr                     = FormulasVentilation.f_prac_hr(f_rend_iso, constant_volume_control,
						                                                             f_rend_con,
						                                                             Zone.IsDomesticFunction);
						//f_hru
						double f_hru                         = Climate.VentilationInput.EfficiencyHRU;

						// The bypass factor stays 1 in heating. In cooling it is 1 - f_T_bypass *
						// bypass; for example, a table value of 0.5 with bypass 0.6 gives 1 - 0.3
						// = 0.7.
						double f_T_by = 1d;
						if (Cooling)
						{
							double f_T_bypass = Table11_7.T_bypass_mi(mi);
							f_T_by = Cooling ?
								1 - f_T_bypass * Climate.VentilationInput.VentilationSystemBypass :
								1d;
						}

						// Both factors depend on AHU placement: Elsewhere gives 1.00 and 0,
						// InsideZone gives 1.02 and 0.02, and any other location gives 1.02 and 0.
						double f_add_dis = Climate.VentilationInput.AHULocation != LocationAHUType.Elsewhere ? 1.02 : 1.00;
						double f_add     = Climate.VentilationInput.AHULocation == LocationAHUType.InsideZone ? 0.02 : 0.00;

						double Theta_ref = Theta_e_avg_mi + Delta_Theta_SUP_du_nc;
						DT_hr = FormulasVentilation.DT_hr_zi_mi(f_prac_hr, f_hru, f_T_by, f_add_dis, f_add, Theta_ETA_rec_out, Theta_ref);
					}

					double Theta_SUP_rec_in = FormulasVentilation.Theta_SUP_hr_zi_mi(Theta_e_avg_mi, Delta_Theta_SUP_du_nc, Delta_Theta_SUP_extra, DT_hr);
					//DTRCT
					double recirculation_fraction = Climate.VentilationInput.PercentageRecirculation;
					// Recirculated extract air mixes in only with a positive recirculation
					// percentage. In heating, the recirculated flow is reduced by
					// f_terugregel_recirculatie from CalculateReferenceAirFlows_ODA_req; in
					// cooling it is used in full.
					if (recirculation_fraction > 0d)
					{
						double q_V_ETA_aanu     = ZoneVentilation.q_V[AirFlowType.q_V_ETA_aanu_zi_mi][mi];
						double f_terugregel_rec = Cooling ? 1.0d : Zone.Ventilation.f_terugregel_recirculatie;
						double q_V_RCA2     = FormulasVentilation.q_V_RCA_zi_mi(q_V_ETA_aanu, f_terugregel_rec);
						double q_V_SUP2_RC  = ZoneVentilation.q_V[AirFlowType.q_V_mech_zi_mi][mi];
						double q_V_SUP_RC   = FormulasVentilation.q_V_SUP_RCA_zi_mi(q_V_SUP2_RC, q_V_RCA2);
						Delta_Theta_RCA = FormulasVentilation.DT_RCA_zi_mi(q_V_RCA2, q_V_SUP_RC, Theta_ETA_rec_out, Theta_SUP_rec_in);
					}
					//DTFAN
					if (Cooling)
					{
						// In cooling, fan heat is 0 only when dissipation is already included in
						// the efficiency and there is no bypass; otherwise it is 0.7 for domestic
						// and 1.5 for non-domestic zones. In heating it is 0 or 1, depending on
						// the same efficiency flag.
						Delta_Theta_fan = Climate.VentilationInput.EfficiencyIncludesDissipation && Climate.VentilationInput.VentilationSystemBypass <= 0d
							? 0d
							: (Zone.IsDomesticFunction ? 0.7d : 1.5d);
					}
					else
					{
						Delta_Theta_fan = Climate.VentilationInput.EfficiencyIncludesDissipation ? 0 : 1d;
					}

					// All three deltas are still 0 when the outlet temperature is computed next;
					// the AHU blocks below assign DT_VKL and DT_WTW only after that point.
					double DT_kA  = 0d;
					double DT_WTW = 0d;
					double DT_VKL = 0d;
					//bepalen uitstroomtemperatuur tot en met kanaal
					Theta_SUP_rec_out = FormulasVentilation.T_SUP_dis_in_zi_mi(Theta_e_avg_mi, Delta_Theta_SUP_du_nc, Delta_Theta_SUP_extra, DT_hr, Delta_Theta_RCA, DT_VKL, DT_kA, DT_WTW, Delta_Theta_fan);

					// BTOT_totaal is the temperature at the zone end of the supply duct, derived
					// from the AHU outlet temperature and the duct change.
					BTOT_totaal = FormulasVentilation.T_SUP_dis_out_zi_mi(Theta_SUP_rec_out, Delta_T_SUP_du_nc);

					//eventueel afvoerbypass
					if (Climate.VentilationInput.AHULocation != LocationAHUType.Elsewhere)
					{
						// Only an AHU that is not Elsewhere and has air cooling or heating
						// overrides the result with the setpoint from Table11_15 for the zone's
						// first usage function. With both enabled the setpoint is forced; with
						// cooling only it can only lower the temperature, with heating only only
						// raise it. Example: setpoint 16 and computed 18 give 16 with cooling only
						// and 18 with heating only. The AHU outlet temperature is then recomputed
						// from the clamped value.
						if (Climate.VentilationInput.AHUAirCooling || Climate.VentilationInput.AHUAirHeating)
						{
							double Theta_set_aanu = Table11_15.Theta_SUP_dis_out_zi_mi(Zone.UsageFunctions[0].Function, mi);
							if (Climate.VentilationInput.AHUAirCooling && Climate.VentilationInput.AHUAirHeating)
							{
								BTOT_totaal = Theta_set_aanu;
							}
							else
							{
								if (Climate.VentilationInput.AHUAirCooling)
								{
									if (Theta_set_aanu < BTOT_totaal)
									{
										BTOT_totaal = Theta_set_aanu;
									}
								}
								else
								{
									if (Climate.VentilationInput.AHUAirHeating)
									{
										if (Theta_set_aanu > BTOT_totaal)
										{
											BTOT_totaal = Theta_set_aanu;
										}
									}
								}
							}

							Theta_SUP_rec_out = FormulasVentilation.T_SUP_dis_in_zi_mi(BTOT_totaal, Delta_T_SUP_du_nc);
						}
					}

					//koelbatterij minus warmteterugwinning-koelhoevenheid
					if (Cooling && Climate.VentilationInput.AHUAirCooling)
					{
						// The cooling-coil energy uses the AHU supply flow, the temperature after
						// recovery and recirculation, the air density at that temperature in
						// kelvin (+273) and Table17_1.t_mi. The device requirement is then derived
						// from that energy with the fixed factor 0.98.
						double q_V_AHU_in_req           = ZoneVentilation.q_V[AirFlowType.q_V_SUP_aanu_zi_mi][mi];
						double Theta_SUP_dis_out     = Theta_SUP_rec_out;
						double Theta_SUP_rec_out_aanu = FormulasVentilation.Theta_SUP_RCA_zi_mi(Theta_SUP_rec_in, Delta_Theta_RCA);
						//bereken aggregatiedichtheid: TTOTAG
						double aggregaatdichtheid    = FormulasVentilation.rho_T(273d + Theta_SUP_rec_out_aanu);
						ZoneVentilation.Q_AHU_in_air[mi] = FormulasVentilation.Q_C_AHU_in_air_zi_mi(q_V_AHU_in_req, Theta_SUP_dis_out, Theta_SUP_rec_out_aanu, aggregaatdichtheid, Table17_1.t_mi(mi));
						//physical requirement of device, thermak_efficiency (standaard unknown => 0.98)
						ZoneVentilation.Q_AHU_in_req[mi] = FormulasVentilation.Q_AHU_in_req_zi_mi(ZoneVentilation.Q_AHU_in_air[mi], 0.98);
						DT_VKL                        = FormulasVentilation.Delta_Theta_c_zi_mi(ZoneVentilation.Q_AHU_in_air[mi], q_V_AHU_in_req, aggregaatdichtheid,
						                                                                      Table17_1.t_mi(mi));
					}

					// verwarmingsbatterij plus verlies warmteterugwinning
					if (!Cooling && Climate.VentilationInput.AHUAirHeating)
					{
						// In the heating-coil counterpart, the inlet temperature also includes
						// DT_VKL and DT_kA, both of which are 0 in a heating pass because the
						// cooling block does not run.
						double q_V_AHU_in_req          = ZoneVentilation.q_V[AirFlowType.q_V_SUP_aanu_zi_mi][mi];
						double Theta_SUP_dis_out    = Theta_SUP_rec_out;
						double Theta_SUP_rec_out_aanu = FormulasVentilation.Theta_SUP_hu_zi_mi(Theta_SUP_rec_in, Delta_Theta_RCA, DT_VKL, DT_kA);
						//bereken aggregatiedichtheid
						double aggregaatdichtheid   = FormulasVentilation.rho_T(273d + Theta_SUP_rec_out_aanu);
						ZoneVentilation.Q_AHU_in_air[mi]            = FormulasVentilation.Q_H_AHU_in_air_zi_mi(q_V_AHU_in_req, Theta_SUP_dis_out, Theta_SUP_rec_out_aanu, aggregaatdichtheid, Table17_1.t_mi(mi));
						ZoneVentilation.Q_AHU_in_req[mi]            =FormulasVentilation.Q_AHU_in_req_zi_mi( ZoneVentilation.Q_AHU_in_air[mi], 0.98);
						DT_WTW                          = FormulasVentilation.Delta_Theta_rh_zi_mi(ZoneVentilation.Q_AHU_in_air[mi], q_V_AHU_in_req,
						                                                                           aggregaatdichtheid, Table17_1.t_mi(mi));
					}

					// These per-month deltas are stored only on the b and d path.
					ZoneVentilation.Delta_Theta_hr[mi]  = DT_hr;
					ZoneVentilation.Delta_Theta_rca[mi] = Delta_Theta_RCA;
					ZoneVentilation.Delta_Theta_fan[mi] = Delta_Theta_fan;
					break;
			}

			//zet systeembijdrage
			ZoneVentilation.T_SUP_dis_out[mi] += BTOT_totaal * f;

			// Returns the unweighted temperature; its weighted share is already in T_SUP_dis_out.
			// For system 'e' the caller passes the returned values on to SetAirSupplyTemperature
			// and the pressure solve.
			return BTOT_totaal;
		}

		/// <summary>
		/// Assigns a supply temperature to every AirFlowType for the month and derives its b_ve
		/// factor from the room setpoint, that temperature and the outdoor mean. The four debiet
		/// paths, and natural supply without preheating, get the outdoor mean. The night setup
		/// paths get the night outdoor temperature, the extract recovery paths the room setpoint,
		/// and all others the system supply temperature.
		/// </summary>
		private void SetAirSupplyTemperature(int mi, NTA8800Data.ResultsVentilationAirFlows ZoneVentilation, double Theta_SUP_dis_out, double Theta_SUP_dis_out_2 = -1d)
		{
			double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(mi);

			foreach (AirFlowType tb in (AirFlowType[]) Enum.GetValues(typeof(AirFlowType)))
			{
				if (tb == AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte ||
				    tb == AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak ||
				    tb == AirFlowType.q_V_debiet_zi_mi_O_staand_dikte ||
				    tb == AirFlowType.q_V_debiet_zi_mi_O_staand_oppervlak ||
				    (tb == AirFlowType.q_V_nat_elvv_zi_mi_nat && !Climate.VentilationInput.PreHeating))
				{
					ZoneVentilation.q_V_eff[tb].T_sup[mi] = Theta_e_avg_mi;
				}
				else if (tb == AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPt || tb == AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPl)
				{
					ZoneVentilation.q_V_eff[tb].T_sup[mi] = Table17_1.Theta_e_argII_mi(mi);
				}
				else if (tb == AirFlowType.q_V_ETA_rec_zi_mi || tb == AirFlowType.q_V_ETA_aanu_zi_mi)
				{
					ZoneVentilation.q_V_eff[tb].T_sup[mi] = ZoneVentilation.Theta_int_set_stc;
				}
				else if (Theta_SUP_dis_out_2 > 0d)
				{
					// A second temperature above 0 marks the two-system case of 'e': the supply
					// distribution path takes the first value (D), and every remaining type takes
					// the second (the other system). The default -1, or any second temperature at
					// or below 0, falls through to one temperature for all.
					if (tb == AirFlowType.q_V_SUP_zi_mi_dis_in)
						ZoneVentilation.q_V_eff[tb].T_sup[mi] = Theta_SUP_dis_out;
					else
						ZoneVentilation.q_V_eff[tb].T_sup[mi] = Theta_SUP_dis_out_2;
				}
				else
				{
					ZoneVentilation.q_V_eff[tb].T_sup[mi] = Theta_SUP_dis_out;
				}

				// b_ve is recomputed for every type each month, so it always matches the
				// temperature just assigned.
				ZoneVentilation.q_V_eff[tb].b_ve[mi] = FormulasEnergyNeeds.b_v_k_HC_mi(ZoneVentilation.Theta_int_set_stc, ZoneVentilation.q_V_eff[tb].T_sup[mi], Theta_e_avg_mi);
			}
		}

		/// <summary>
		/// Finds the zone's internal reference pressure for the month by driving the net mass flow
		/// through all envelope paths and mechanical flows to within epsilon of zero. It then
		/// distributes the resulting path flows into the effective inflow and outflow types. The
		/// facade is split into one or more height slices k, each solved separately; the optional
		/// second supply and extract arguments carry the other system of 'e'.
		/// </summary>
		private void CalculateInternalReferencePressure(int mi, NTA8800Data.ResultsVentilationAirFlows ZoneVentilation, double Theta_SUP, double q_V_SUP, double q_V_ETA, double Theta_SUP_2 = 0, double q_V_SUP_2 = 0, double q_V_ETA_2 = 0)
		{
			double epsilon = 0.9;
			// This coupling flow only scales the tolerance. Combustion exhaust is stored negative,
			// so subtracting it adds its size.
			double q_V_koppel = ZoneVentilation.q_V[AirFlowType.q_V_mech_zi_mi][mi] +
			                    ZoneVentilation.q_V[AirFlowType.q_V_comb_zi_mi_toev][mi] -
			                    ZoneVentilation.q_V[AirFlowType.q_V_comb_zi_mi_afv][mi] +
			                    ZoneVentilation.q_V[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi] +
			                    ZoneVentilation.q_V[AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPt][mi] +
			                    ZoneVentilation.q_V1_lea_ref;
			// The tolerance is 0.9 up to a coupling flow of 1000 and 0.9 per whole thousand above
			// that; for example, 2500 gives 2 * 0.9 = 1.8 and 1999 gives 0.9.
			if (q_V_koppel > 1000)
			{
				epsilon = Math.DivRem((int) q_V_koppel, 1000, out var _) * 0.9;
			}

			double[] P_z_ref_est;
			double[] A_w_perc;
			double[,] P_path_e_i_a;
			double[,] P_path_e_i_b;
			double[,] P_e_path_i_a;
			double[,] P_e_path_i_b;
			double[,] P_path_e_i;
			double[,] C_m1i;
			double[,] C_1i;
			double[,] C_2i;
			double[,] C_3i;
			double[,] C_4i;
			double[,] C_5i;

			// Height selects one of four layouts. Below 15, for buildings before 1992 without a
			// soil ground floor, there are four paths including a floor. Other buildings below 15
			// get three paths; 15 to under 50 get two slices, and 50 and up get three slices.
			double h = ((Building)Building).Height;
			if (h < 15 && ((Building)Building).ConstructionYear < 1992 && !Building.GroundFloorSoil)
			{
				// Low buildings use a single slice over the full height (A_w_perc 1), with path
				// columns windward, leeward, roof and floor.
				P_z_ref_est = new double[1];
				P_path_e_i_a = new double[1, 4];
				P_path_e_i_b = new double[1, 4];
				P_e_path_i_a = new double[1, 4];
				P_e_path_i_b = new double[1, 4];
				P_path_e_i = new double[1, 4];
				C_m1i = new double[1, 4];
				C_1i = new double[1, 4];
				C_2i = new double[1, 4];
				C_3i = new double[1, 4];
				C_4i = new double[1, 4];
				C_5i = new double[1, 4];
				A_w_perc = new double[1];
				A_w_perc[0] = 1;

				//vensters dicht
				P_path_e_i_a[0, 0] = 0.5 * h;
				// Set a (openings closed) uses mid-height for the facades and full height for the
				// roof. Set b (openings open) has no roof or floor opening, and a height of 0
				// there later leaves its external pressure at 0.
				P_path_e_i_a[0, 1] = 0.5 * h;
				P_path_e_i_a[0, 2] = h;
				P_path_e_i_a[0, 3] = 0; //vloer

				//windward, leeward, dak, vloer
				P_path_e_i_b[0, 0] = 0.5 * h;
				P_path_e_i_b[0, 1] = 0.5 * h;
				P_path_e_i_b[0, 2] = 0; // dak heeft geen effect
				P_path_e_i_b[0, 3] = 0; //vloer

				//vensters dicht
				C_m1i[0, 0] = 0.35 * ZoneVentilation.C_lea;
				// The leakage coefficient shares sum to 1: 0.35 + 0.35 + 0.15 + 0.15 here, and 0.4
				// + 0.4 + 0.2 in the three-path layout.
				C_m1i[0, 1] = 0.35 * ZoneVentilation.C_lea;
				C_m1i[0, 2] = 0.15 * ZoneVentilation.C_lea;
				C_m1i[0, 3] = 0.15 * ZoneVentilation.C_lea;

				C_1i[0, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi];
				// Opening coefficients are split half to each facade and never go to roof or
				// floor.
				C_1i[0, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi];
				C_1i[0, 2] = 0d;
				C_1i[0, 3] = 0d;

				C_2i[0, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi];
				C_2i[0, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi];
				C_2i[0, 2] = 0d;
				C_2i[0, 3] = 0d;

				C_3i[0, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
				C_3i[0, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
				C_3i[0, 2] = 0d;
				C_3i[0, 3] = 0d;

				C_4i[0, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi];
				C_4i[0, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi];
				C_4i[0, 2] = 0d;
				C_4i[0, 3] = 0d;

				C_5i[0, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi];
				C_5i[0, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi];
				C_5i[0, 2] = 0d;
				C_5i[0, 3] = 0d;
			}
			else if (h < 15)
			{
				// Same single slice as above, but without the floor path.
				P_z_ref_est = new double[1];
				P_path_e_i_a = new double[1, 3];
				P_path_e_i_b = new double[1, 3];
				P_e_path_i_a = new double[1, 3];
				P_e_path_i_b = new double[1, 3];
				P_path_e_i = new double[1, 3];
				C_m1i = new double[1, 3];
				C_1i = new double[1, 3];
				C_2i = new double[1, 3];
				C_3i = new double[1, 3];
				C_4i = new double[1, 3];
				C_5i = new double[1, 3];
				A_w_perc = new double[1];
				A_w_perc[0] = 1;

				//vensters dicht
				P_path_e_i_a[0, 0] = 0.5 * h;
				P_path_e_i_a[0, 1] = 0.5 * h;
				P_path_e_i_a[0, 2] = h;

				//windward, leeward, dak, vloer
				P_path_e_i_b[0, 0] = 0.5 * h;
				P_path_e_i_b[0, 1] = 0.5 * h;
				P_path_e_i_b[0, 2] = 0; // dak heeft geen effect

				//vensters dicht
				C_m1i[0, 0] = 0.4 * ZoneVentilation.C_lea;
				C_m1i[0, 1] = 0.4 * ZoneVentilation.C_lea;
				C_m1i[0, 2] = 0.2 * ZoneVentilation.C_lea;

				C_1i[0, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi];
				C_1i[0, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi];
				C_1i[0, 2] = 0d;

				C_2i[0, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi];
				C_2i[0, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi];
				C_2i[0, 2] = 0d;

				C_3i[0, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
				C_3i[0, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
				C_3i[0, 2] = 0d;

				C_4i[0, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi];
				C_4i[0, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi];
				C_4i[0, 2] = 0d;

				C_5i[0, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi];
				C_5i[0, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi];
				C_5i[0, 2] = 0d;
			}
			else if (h >= 50)
			{
				// Tall buildings use three slices of 15, 35 and h - 50, each weighted by its share
				// of the height. Example h = 80: A_w_perc is 0.1875, 0.4375 and 0.375, and the
				// slice mid-heights are 7.5, 32.5 and 65.
				P_z_ref_est = new double[3];
				P_path_e_i_a = new double[3, 2];
				P_path_e_i_b = new double[3, 2];
				P_e_path_i_a = new double[3, 2];
				P_e_path_i_b = new double[3, 2];
				P_path_e_i = new double[3, 2];
				C_m1i = new double[3, 2];
				C_1i = new double[3, 2];
				C_2i = new double[3, 2];
				C_3i = new double[3, 2];
				C_4i = new double[3, 2];
				C_5i = new double[3, 2];

				A_w_perc = new double[3];
				A_w_perc[0] = 15d / h;
				A_w_perc[1] = 35d / h;
				A_w_perc[2] = (h - 50d) / h;
				P_path_e_i_a[0, 0] = 7.5;
				P_path_e_i_a[0, 1] = 7.5;
				P_path_e_i_a[1, 0] = 32.5;
				P_path_e_i_a[1, 1] = 32.5;
				P_path_e_i_a[2, 0] = 50 + (h - 50) / 2;
				P_path_e_i_a[2, 1] = 50 + (h - 50) / 2;
				P_path_e_i_b[0, 0] = 7.5;
				P_path_e_i_b[0, 1] = 7.5;
				P_path_e_i_b[1, 0] = 32.5;
				P_path_e_i_b[1, 1] = 32.5;
				P_path_e_i_b[2, 0] = 50 + (h - 50) / 2;
				P_path_e_i_b[2, 1] = 50 + (h - 50) / 2;

				//vensters dicht
				C_m1i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_lea;
				// Each facade gets half of every coefficient, split over slices by height share.
				// The top slice takes the remainder, so the slices add up exactly to half.
				C_m1i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_lea;
				C_m1i[1, 0] = 0.5 * (35d / h) * ZoneVentilation.C_lea;
				C_m1i[1, 1] = 0.5 * (35d / h) * ZoneVentilation.C_lea;
				C_m1i[2, 0] = (0.5 * ZoneVentilation.C_lea) - C_m1i[0, 0] - C_m1i[1, 0];
				C_m1i[2, 1] = (0.5 * ZoneVentilation.C_lea) - C_m1i[0, 1] - C_m1i[1, 1];

				C_1i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi];
				C_1i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi];
				C_1i[1, 0] = 0.5 * (35d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi];
				C_1i[1, 1] = 0.5 * (35d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi];
				C_1i[2, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi] - C_1i[0, 0] - C_1i[1, 0];
				C_1i[2, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi] - C_1i[0, 1] - C_1i[1, 1];

				C_2i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi];
				C_2i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi];
				C_2i[1, 0] = 0.5 * (35d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi];
				C_2i[1, 1] = 0.5 * (35d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi];
				C_2i[2, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi] - C_2i[0, 0] - C_2i[1, 0];
				C_2i[2, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi] - C_2i[0, 1] - C_2i[1, 1];

				C_3i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
				C_3i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
				C_3i[1, 0] = 0.5 * (35d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
				C_3i[1, 1] = 0.5 * (35d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
				C_3i[2, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi] - C_3i[0, 0] - C_3i[1, 0];
				C_3i[2, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi] - C_3i[0, 1] - C_3i[1, 1];

				C_4i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi];
				C_4i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi];
				C_4i[1, 0] = 0.5 * (35d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi];
				C_4i[1, 1] = 0.5 * (35d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi];
				C_4i[2, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi] - C_4i[0, 0] - C_4i[1, 0];
				C_4i[2, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi] - C_4i[0, 1] - C_4i[1, 1];

				C_5i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi];
				C_5i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi];
				C_5i[1, 0] = 0.5 * (35d / h) * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi];
				C_5i[1, 1] = 0.5 * (35d / h) * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi];
				C_5i[2, 0] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi] - C_5i[0, 0] - C_5i[1, 0];
				C_5i[2, 1] = 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi] - C_5i[0, 1] - C_5i[1, 1];
			}
			else
			{
				// Mid-rise buildings use two slices of 15 and h - 15. Example h = 30: weights 0.5
				// and 0.5, mid-heights 7.5 and 22.5.
				P_z_ref_est = new double[2];
				P_path_e_i_a = new double[2, 2];
				P_path_e_i_b = new double[2, 2];
				P_e_path_i_a = new double[2, 2];
				P_e_path_i_b = new double[2, 2];
				P_path_e_i = new double[2, 2];
				C_m1i = new double[2, 2];
				C_1i = new double[2, 2];
				C_2i = new double[2, 2];
				C_3i = new double[2, 2];
				C_4i = new double[2, 2];
				C_5i = new double[2, 2];

				A_w_perc = new double[2];
				A_w_perc[0] = 15d / h;
				A_w_perc[1] = (h - 15d) / h;
				P_path_e_i_a[0, 0] = 7.5;
				P_path_e_i_a[0, 1] = 7.5;
				P_path_e_i_a[1, 0] = 15 + (h - 15) / 2;
				P_path_e_i_a[1, 1] = 15 + (h - 15) / 2;
				P_path_e_i_b[0, 0] = 7.5;
				P_path_e_i_b[0, 1] = 7.5;
				P_path_e_i_b[1, 0] = 15 + (h - 15) / 2;
				P_path_e_i_b[1, 1] = 15 + (h - 15) / 2;

				//vensters dicht
				C_m1i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_lea;
				C_m1i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_lea;
				C_m1i[1, 0] = (0.5 * ZoneVentilation.C_lea) - C_m1i[0, 0];
				C_m1i[1, 1] = (0.5 * ZoneVentilation.C_lea) - C_m1i[0, 1];

				C_1i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi];
				C_1i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi];
				C_1i[1, 0] = (0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi]) - C_1i[0, 0];
				C_1i[1, 1] = (0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi]) - C_1i[0, 1];

				C_2i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi];
				C_2i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi];
				C_2i[1, 0] = (0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi]) - C_2i[0, 0];
				C_2i[1, 1] = (0.5 * ZoneVentilation.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi]) - C_2i[0, 1];

				C_3i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
				C_3i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
				C_3i[1, 0] = (0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi]) - C_3i[0, 0];
				C_3i[1, 1] = (0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi]) - C_3i[0, 1];

				C_4i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi];
				C_4i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi];
				C_4i[1, 0] = (0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi]) - C_4i[0, 0];
				C_4i[1, 1] = (0.5 * ZoneVentilation.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi]) - C_4i[0, 1];

				C_5i[0, 0] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi];
				C_5i[0, 1] = 0.5 * (15d / h) * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi];
				C_5i[1, 0] = (0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi]) - C_5i[0, 0];
				C_5i[1, 1] = (0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi]) - C_5i[0, 1];
			}

			//berekenen P_path_e_i
			for (int k = 0; k < P_path_e_i.GetLength(0); k++)
			{
				// Pressure coefficients per path come from Table11_3 at the closed-set height; the
				// roof and floor columns are filled only when the layout has them.
				P_path_e_i[k, 0] = Table11_3.C_p_windward(P_path_e_i_a[k, 0]);
				P_path_e_i[k, 1] = Table11_3.C_p_leeward(P_path_e_i_a[k, 1]);
				if (P_path_e_i.GetLength(1) > 2)
				{
					P_path_e_i[k, 2] = Table11_3.C_p_roof(P_path_e_i_a[k, 2]);
				}

				if (P_path_e_i.GetLength(1) > 3)
				{
					P_path_e_i[k, 3] = Table11_3.C_p_floor(P_path_e_i_a[k, 3]);
				}
			}

			// Temperatures are converted to kelvin (+273) for the outdoor, indoor and both
			// supply-air densities. A Theta_SUP_2 of 0 still yields a density, but that density is
			// used only when Theta_SUP_2 is positive.
			double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(mi);
			double T_e_mi         = Theta_e_avg_mi + 273d;
			double T_int_mi       = ZoneVentilation.Theta_int_set_stc + 273d;
			double rho_e_mi       = FormulasVentilation.rho_T(T_e_mi);
			double rho_int_mi     = FormulasVentilation.rho_T(T_int_mi);
			double rho_sup_mi     = FormulasVentilation.rho_T(Theta_SUP + 273d);
			double rho_sup_mi_2   = FormulasVentilation.rho_T(Theta_SUP_2 + 273d);
			double v_site         = Table17_1.u_site_mi(mi);

			// Each slice is solved on its own. ZoneVentilation.P_z_ref[mi] is overwritten per
			// slice, so after the loop it holds the last, highest slice's value.
			for (int k = 0; k < P_z_ref_est.Count(); k++)
			{
				P_z_ref_est[k] = 0d;

				//bepaal de eerste schatting met alle openingen dicht
				double Min_P_e_path       = 1000d;
				double Max_P_e_path       = -1000d;
				for (int i = 0; i < P_path_e_i_a.GetLength(1); i++)
				{
					P_e_path_i_a[k, i] = FormulasVentilation.P_e_path_i_zi_mi(Theta_e_avg_mi, P_path_e_i[k, i], v_site, P_path_e_i_a[k, i]);
					Min_P_e_path = Math.Min(Min_P_e_path, P_e_path_i_a[k, i]);
					Max_P_e_path = Math.Max(Max_P_e_path, P_e_path_i_a[k, i]);
					//alle openingen open, alleen als er een vensteropening is.
					if (P_path_e_i_b[k, i] != 0)
					{
						P_e_path_i_b[k, i] = FormulasVentilation.P_e_path_i_zi_mi(Theta_e_avg_mi, P_path_e_i[k, i], v_site, P_path_e_i_b[k, i]);
						Min_P_e_path = Math.Min(Min_P_e_path, P_e_path_i_b[k, i]);
						Max_P_e_path = Math.Max(Max_P_e_path, P_e_path_i_b[k, i]);
					}
				}

				//interne druk is mengdruk
				double P_z_ref_i_0 = (Min_P_e_path + Max_P_e_path) / 2;

				// The first estimate is the midpoint of the lowest and highest external path
				// pressures, corrected to the first path's height with the indoor density.
				P_z_ref_est[k] = FormulasVentilation.P_z_ref_est(P_z_ref_i_0, rho_int_mi, P_path_e_i_a[k, 0]);

				// Herhaal tot aan de eisen wordt voldaan
				double P_diff_ref               = 2;
				double f_1                      = 0;
				double f_2                      = 0;
				double h_del_P_z_ref            = 0;
				double f_del_h_del_P_z_ref      = 0;
				double P_z_ref_i_count          = 0;
				int    iterations               = 0;
				int    P_z_ref_i_brenner_status = 1;
				bool   dp_ref                   = true;
				// Each pass recomputes the net mass flow for the current estimate. The loop ends
				// when its absolute value is within epsilon, or throws after 400 passes.
				while (dp_ref)
				{
					double q_m_totaal_ref = 0d;
					//element i van de uitwaartse luchtstromen te definieren met drukconsistentierelaties (vergelijking 2.10) en deze dan in te vullen in vergelijking 2.9a,
					for (int path = 0; path < P_path_e_i_a.GetLength(1); path++)
					{
						// Closed-set leakage path: a positive pressure difference means inflow at
						// outdoor density, otherwise outflow at indoor density, with exponent 0.67
						// for the leakage coefficient.
						double P_z_path_i                    = FormulasVentilation.P_z_path_i_zi_mi(P_z_ref_est[k], P_path_e_i_a[k, path], T_int_mi);
						double P_z_path_i_del                = FormulasVentilation.DP_path_i_zi_mi(P_e_path_i_a[k, path], P_z_path_i);
						//bepaal debiet per inlaat
						double C_ai_q_m_z_pi                 = 0;
						double rho_choice;
						if (P_z_path_i_del > 0)
						{
							rho_choice = rho_e_mi;

							C_ai_q_m_z_pi = FormulasVentilation.q_V(C_m1i[k, path], P_z_path_i_del, 0.67);
						}
						else
						{
							rho_choice = rho_int_mi;
							C_ai_q_m_z_pi = -FormulasVentilation.q_V(C_m1i[k, path], P_z_path_i_del, 0.67);
						}

						double q_m_z_pi = FormulasVentilation.q_m(rho_choice, C_ai_q_m_z_pi);

						//overige luchtstromen bepalen
						double P_z_path_i_2  = FormulasVentilation.P_z_path_i_zi_mi(P_z_ref_est[k], P_path_e_i_b[k, path], T_int_mi);
						double P_z_path_i_2d = FormulasVentilation.DP_path_i_zi_mi(P_e_path_i_b[k, path], P_z_path_i_2);
						double q_V_nat_elvv;
						double q_V_nat_vent;
						double q_V_comb_toev;
						double q_V_debiet_dikte;
						double q_V_debiet_oppervlak;
						// All five opening types of one path share its direction and density, with
						// exponent 0.5. Where set b has height 0, the external pressure is still
						// the 0 it got when the array was created.
						if (P_z_path_i_2d > 0)
						{
							rho_choice = rho_e_mi;
							q_V_nat_elvv = FormulasVentilation.q_V(C_1i[k, path], P_z_path_i_2d, 0.5);
							q_V_nat_vent = FormulasVentilation.q_V(C_2i[k, path], P_z_path_i_2d, 0.5);
							q_V_comb_toev = FormulasVentilation.q_V(C_5i[k, path], P_z_path_i_2d, 0.5);
							q_V_debiet_dikte = FormulasVentilation.q_V(C_3i[k, path], P_z_path_i_2d, 0.5);
							q_V_debiet_oppervlak = FormulasVentilation.q_V(C_4i[k, path], P_z_path_i_2d, 0.5);
						}
						else
						{
							rho_choice = rho_int_mi;
							q_V_nat_elvv = -FormulasVentilation.q_V(C_1i[k, path], P_z_path_i_2d, 0.5);
							q_V_nat_vent = -FormulasVentilation.q_V(C_2i[k, path], P_z_path_i_2d, 0.5);
							q_V_comb_toev = -FormulasVentilation.q_V(C_5i[k, path], P_z_path_i_2d, 0.5);
							q_V_debiet_dikte = -FormulasVentilation.q_V(C_3i[k, path], P_z_path_i_2d, 0.5);
							q_V_debiet_oppervlak = -FormulasVentilation.q_V(C_4i[k, path], P_z_path_i_2d, 0.5);
						}

						double q_m_z_pi_2 = FormulasVentilation.q_m(rho_choice, q_V_nat_elvv);
						double q_m_z_pi_3 = FormulasVentilation.q_m(rho_choice, q_V_nat_vent);
						double q_m_z_pi_4 = FormulasVentilation.q_m(rho_choice, q_V_comb_toev);
						double q_m_z_pi_5 = FormulasVentilation.q_m(rho_choice, q_V_debiet_dikte);
						double q_m_z_pi_6 = FormulasVentilation.q_m(rho_choice, q_V_debiet_oppervlak);

						q_m_totaal_ref = q_m_totaal_ref + q_m_z_pi + q_m_z_pi_2 + q_m_z_pi_3 + q_m_z_pi_4 + q_m_z_pi_5 +
						                 q_m_z_pi_6;
					}

					//alle mechanische toe-en afvoer, co-en combistook, de doorstroomopeningen
					List<AirFlowType> ls = new List<AirFlowType>
					                       {
						                       AirFlowType.q_V_SUP_zi_mi_dis_in,
						                       AirFlowType.q_V_ETA_zi_mi_dis_out,
						                       AirFlowType.q_V_comb_zi_mi_afv,
						                       AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPt,
						                       AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPl
					                       };
					// Mechanical, combustion exhaust and night setup flows are added weighted by
					// the slice's share A_w_perc[k]. In single-system mode the stored q_V entries
					// are read for supply and extract, not the q_V_SUP and q_V_ETA arguments.
					// Positive supply uses supply-air density, extract uses indoor density, other
					// positive flows outdoor density, and non-positive flows indoor density.
					foreach (AirFlowType airFlowType in ls)
					{
						// In two-system mode (Theta_SUP_2 above 0), both systems' supply flows are
						// added at their own supply densities, and both extract flows at indoor
						// density, whatever their sign.
						if (Theta_SUP_2 > 0)
						{
							if (airFlowType == AirFlowType.q_V_SUP_zi_mi_dis_in)
							{
								//Toevoerdebieten
								q_m_totaal_ref += FormulasVentilation.q_m(rho_sup_mi, q_V_SUP) * A_w_perc[k];
								q_m_totaal_ref += FormulasVentilation.q_m(rho_sup_mi_2, q_V_SUP_2) * A_w_perc[k];
							}
							else if (airFlowType == AirFlowType.q_V_ETA_zi_mi_dis_out)
							{
								//Afvoerdebieten
								q_m_totaal_ref += FormulasVentilation.q_m(rho_int_mi, q_V_ETA) * A_w_perc[k];
								q_m_totaal_ref += FormulasVentilation.q_m(rho_int_mi, q_V_ETA_2) * A_w_perc[k];
							}
							else
							{
								if (ZoneVentilation.q_V[airFlowType][mi] > 0)
								{
									q_m_totaal_ref += FormulasVentilation.q_m(rho_e_mi, ZoneVentilation.q_V[airFlowType][mi]) * A_w_perc[k];
								}
								else
								{
									q_m_totaal_ref += FormulasVentilation.q_m(rho_int_mi, ZoneVentilation.q_V[airFlowType][mi]) * A_w_perc[k];
								}
							}
						}
						else
						{
							if (ZoneVentilation.q_V[airFlowType][mi] > 0)
							{
								if (airFlowType == AirFlowType.q_V_SUP_zi_mi_dis_in)
								{
									//Toevoerdebieten
									q_m_totaal_ref += FormulasVentilation.q_m(rho_sup_mi, ZoneVentilation.q_V[airFlowType][mi]) * A_w_perc[k];
								}
								else if (airFlowType == AirFlowType.q_V_ETA_zi_mi_dis_out)
								{
									//Afvoerdebieten
									q_m_totaal_ref += FormulasVentilation.q_m(rho_int_mi, ZoneVentilation.q_V[airFlowType][mi]) * A_w_perc[k];
								}
								else
								{
									q_m_totaal_ref += FormulasVentilation.q_m(rho_e_mi, ZoneVentilation.q_V[airFlowType][mi]) * A_w_perc[k];
								}
							}
							else
							{
								q_m_totaal_ref += FormulasVentilation.q_m(rho_int_mi, ZoneVentilation.q_V[airFlowType][mi]) * A_w_perc[k];
							}
						}
					}

					// Status 1 accepts the start if it is balanced; otherwise it remembers that
					// point and its flow and steps up by 2.
					if (P_z_ref_i_brenner_status == 1)
					{
						P_z_ref_i_count = P_z_ref_est[k];
						f_2             = q_m_totaal_ref;
						if (Math.Abs(q_m_totaal_ref) <= epsilon)
						{
							dp_ref = false;
						}
						else
						{
							P_z_ref_i_brenner_status = 2;
							P_z_ref_est[k] = P_z_ref_i_count + P_diff_ref;
						}
					}
					else if (P_z_ref_i_brenner_status == 2)
					{
						// In status 2, a sign change against the remembered flow brackets the
						// root, so the search switches to bisection at the midpoint. Otherwise it
						// keeps the point with the smaller flow and steps 2 in the direction that
						// should reduce it. Example: start 0 with flow +5, then 2 with flow +3;
						// the flow fell as pressure rose, so the next estimate is 2 + 2 = 4.
						h_del_P_z_ref = P_z_ref_est[k];
						f_del_h_del_P_z_ref = q_m_totaal_ref;
						if (Math.Abs(q_m_totaal_ref) <= epsilon)
						{
							dp_ref = false;
						}
						else if (Math.Sign(f_2) != Math.Sign(f_del_h_del_P_z_ref))
						{
							P_z_ref_i_brenner_status = 3;
							P_z_ref_est[k] = (P_z_ref_i_count + h_del_P_z_ref) / 2;
						}
						else
						{
							double Sign_P_path = Math.Sign(h_del_P_z_ref - P_z_ref_i_count) * Math.Sign(f_del_h_del_P_z_ref - f_2);
							if (Math.Abs(f_2) > Math.Abs(f_del_h_del_P_z_ref))
							{
								P_z_ref_i_count = h_del_P_z_ref;
								f_2       = f_del_h_del_P_z_ref;
							}

							Sign_P_path = Math.Sign(f_2) * Sign_P_path;
							if (Sign_P_path == 0)
							{
								Sign_P_path = 1;
							}
							P_z_ref_est[k] = P_z_ref_i_count - (P_diff_ref * Sign_P_path);
						}
					}
					else
					{
						// In status 3, the new midpoint replaces whichever bracket end has a flow
						// of the same sign, halving the interval on each pass.
						f_1 = P_z_ref_est[k];
						f_del_h_del_P_z_ref = q_m_totaal_ref;
						if (Math.Abs(q_m_totaal_ref) <= epsilon)
						{
							dp_ref = false;
						}
						else
						{
							if (Math.Sign(f_del_h_del_P_z_ref) == Math.Sign(f_2))
							{
								P_z_ref_i_count = f_1;
								f_2       = f_del_h_del_P_z_ref;
							}
							else
							{
								h_del_P_z_ref          = f_1;
								f_del_h_del_P_z_ref = q_m_totaal_ref;
							}

							P_z_ref_est[k] = (P_z_ref_i_count + h_del_P_z_ref) / 2;
						}
					}

					// Caps the search when the balance never reaches epsilon; the exception
					// propagates to the caller of CalculateEffectiveAirFlows.
					iterations++;
					if (iterations > 400)
					{
						throw new Exception("Exceeded maximum number of iterations");
					}
				}

				// Overwritten for each slice, so the stored monthly value is the last slice's
				// pressure.
				ZoneVentilation.P_z_ref[mi] = P_z_ref_est[k];
			}

			// A second pass with the solved pressures adds each path's volume flow to the
			// effective arrays that InitialiseEffectiveAirFlows cleared for the month. Inflows
			// (positive difference) go to one set of types; outflows are negated to positive and
			// go to another. Unlike in the balance loop, these flows are not multiplied by density
			// or by A_w_perc.
			for (int k = 0; k < P_z_ref_est.Count(); k++)
			{
				for (int path = 0; path < P_path_e_i_a.GetLength(1); path++)
				{
					double P_z_path_i    = FormulasVentilation.P_z_path_i_zi_mi(P_z_ref_est[k], P_path_e_i_a[k, path], T_int_mi);
					double P_z_path_i_del = FormulasVentilation.DP_path_i_zi_mi(P_e_path_i_a[k, path], P_z_path_i);
					if (P_z_path_i_del > 0)
					{
						ZoneVentilation.q_V_eff[AirFlowType.q_V_debiet_zi_mi_O_staand_dikte].q_V[mi] += FormulasVentilation.q_V(C_m1i[k, path], P_z_path_i_del, 0.67);
					}
					else
					{
						ZoneVentilation.q_V_eff[AirFlowType.q_V_debiet_zi_mi_O_staand_oppervlak].q_V[mi] += -FormulasVentilation.q_V(C_m1i[k, path], P_z_path_i_del, 0.67);
					}

					//overige luchtstromen bepalen
					P_z_path_i    = FormulasVentilation.P_z_path_i_zi_mi(P_z_ref_est[k], P_path_e_i_b[k, path], T_int_mi);
					P_z_path_i_del = FormulasVentilation.DP_path_i_zi_mi(P_e_path_i_b[k, path], P_z_path_i);
					if (P_z_path_i_del > 0)
					{
						ZoneVentilation.q_V_eff[AirFlowType.q_V_nat_elvv_zi_mi_nat].q_V[mi] +=
							FormulasVentilation.q_V(C_1i[k, path], P_z_path_i_del, 0.5);
						ZoneVentilation.q_V_eff[AirFlowType.q_V_nat_elvv_zi_mi_nat].q_V[mi] +=
							FormulasVentilation.q_V(C_2i[k, path], P_z_path_i_del, 0.5);
						ZoneVentilation.q_V_eff[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte].q_V[mi] +=
							FormulasVentilation.q_V(C_3i[k, path], P_z_path_i_del, 0.5);
						ZoneVentilation.q_V_eff[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte].q_V[mi] +=
							FormulasVentilation.q_V(C_4i[k, path], P_z_path_i_del, 0.5);
						ZoneVentilation.q_V_eff[AirFlowType.q_V_comb_zi_mi_toev].q_V[mi] +=
							FormulasVentilation.q_V(C_5i[k, path], P_z_path_i_del, 0.5);
					}
					else
					{
						ZoneVentilation.q_V_eff[AirFlowType.q_V_nat_vent_zi_mi_stack].q_V[mi] +=
							-FormulasVentilation.q_V(C_1i[k, path], P_z_path_i_del, 0.5);
						ZoneVentilation.q_V_eff[AirFlowType.q_V_nat_vent_zi_mi_stack].q_V[mi] +=
							-FormulasVentilation.q_V(C_2i[k, path], P_z_path_i_del, 0.5);
						ZoneVentilation.q_V_eff[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak].q_V[mi] +=
							-FormulasVentilation.q_V(C_3i[k, path], P_z_path_i_del, 0.5);
						ZoneVentilation.q_V_eff[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak].q_V[mi] +=
							-FormulasVentilation.q_V(C_4i[k, path], P_z_path_i_del, 0.5);
					}
				}
			}
		}

		/// <summary>
		/// Converts solved effective volume flows to mass flows: natural supply at the supply-air
		/// density, inflow types at outdoor density and outflow types at indoor density. In this
		/// class only the single-system path calls it.
		/// </summary>
		private void CalculateEffectiveMassFlows(int mi, NTA8800Data.ResultsVentilationAirFlows ZoneVentilation, double Theta_SUP_dis_out)
		{
			double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(mi);
			double T_e_mi         = Theta_e_avg_mi + 273d;
			double T_int_mi       = ZoneVentilation.Theta_int_set_stc + 273d;
			double T_SUP_dis_out  = Theta_SUP_dis_out + 273d;
			double rho_e_mi       = FormulasVentilation.rho_T(T_e_mi);
			double rho_int_mi     = FormulasVentilation.rho_T(T_int_mi);
			double rho_SUP_dis_out = FormulasVentilation.rho_T(T_SUP_dis_out);

			ZoneVentilation.q_m_V[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi]  = 
				FormulasVentilation.q_m(rho_SUP_dis_out, ZoneVentilation.q_V_eff[AirFlowType.q_V_nat_elvv_zi_mi_nat].q_V[mi]);
			List<AirFlowType> ls = new List<AirFlowType>
			                       {
				                       AirFlowType.q_V_debiet_zi_mi_O_staand_dikte,
				                       AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte,
				                       AirFlowType.q_V_comb_zi_mi_toev
			                       };
			foreach (AirFlowType airFlowType in ls)
			{
				ZoneVentilation.q_m_V[airFlowType][mi] = FormulasVentilation.q_m(
					rho_e_mi, ZoneVentilation.q_V_eff[airFlowType].q_V[mi]);
			}

			List<AirFlowType> ls2 = new List<AirFlowType>
			                        {
				                        AirFlowType.q_V_nat_vent_zi_mi_stack,
				                        AirFlowType.q_V_debiet_zi_mi_O_staand_oppervlak,
				                        AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak
			                        };
			foreach (AirFlowType airFlowType in ls2)
			{
				ZoneVentilation.q_m_V[airFlowType][mi] = FormulasVentilation.q_m(
					rho_int_mi, ZoneVentilation.q_V_eff[airFlowType].q_V[mi]);
			}
		}

		/// <summary>
		/// Supply is converted at outdoor density, and extract and combustion exhaust at indoor
		/// density. The exhaust flow is read from the reference q_V, not from q_V_eff.
		/// </summary>
		private void CalculateMassFlows_SUP_ETA_comb(int mi, NTA8800Data.ResultsVentilationAirFlows ZoneVentilation, double q_V_SUP_eff, double q_V_ETA_eff)
		{
			double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(mi);
			double T_e_mi         = Theta_e_avg_mi + 273d;
			double T_int_mi       = ZoneVentilation.Theta_int_set_stc + 273d;
			double rho_e_mi       = FormulasVentilation.rho_T(T_e_mi);
			double rho_int_mi     = FormulasVentilation.rho_T(T_int_mi);
			ZoneVentilation.q_m_V[AirFlowType.q_V_SUP_zi_mi_dis_in][mi] =
				FormulasVentilation.q_m(rho_e_mi, q_V_SUP_eff);
			ZoneVentilation.q_m_V[AirFlowType.q_V_ETA_zi_mi_dis_out][mi] =
				FormulasVentilation.q_m(rho_int_mi, q_V_ETA_eff);
			ZoneVentilation.q_m_V[AirFlowType.q_V_comb_zi_mi_afv][mi] =
				FormulasVentilation.q_m(rho_int_mi, ZoneVentilation.q_V[AirFlowType.q_V_comb_zi_mi_afv][mi]);
		}

		/// <summary>
		/// Replaces the whole twelve-month arrays with new zero arrays, unlike the per-month
		/// variant below, which zeroes one index and also clears the effective heating flow.
		/// </summary>
		private void InitialiseEffectiveAirFlows_SUP_ETA(NTA8800Data.ResultsVentilationAirFlows ZoneVentilation)
		{
			ZoneVentilation.q_V[AirFlowType.q_V_SUP_aanu_zi_mi]       = new double[12];
			ZoneVentilation.q_V[AirFlowType.q_V_SUP_rec_zi_uit_vent]  = new double[12];
			ZoneVentilation.q_V[AirFlowType.q_V_ETA_rec_zi_mi]        = new double[12];
			ZoneVentilation.q_V[AirFlowType.q_V_ETA_aanu_zi_mi]       = new double[12];
			
			ZoneVentilation.q_V[AirFlowType.q_V_SUP_zi_mi_dis_in]                   = new double[12];
			ZoneVentilation.q_V[AirFlowType.q_V_ETA_zi_mi_dis_out]                 = new double[12];
			
			ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_zi_mi_dis_in].q_V           = new double[12];
			ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_zi_mi_dis_out].q_V         = new double[12];
		}

		/// <summary>
		/// Clearing q_V_eff_zi_mi_heat here is what allows DetermineEffectiveAirFlows to accumulate
		/// into it with +=.
		/// </summary>
		private void InitialiseEffectiveAirFlows_SUP_ETA_ODA(int mi, NTA8800Data.ResultsVentilationAirFlows ZoneVentilation)
		{
			ZoneVentilation.q_V[AirFlowType.q_V_SUP_aanu_zi_mi][mi]      = 0d;
			ZoneVentilation.q_V[AirFlowType.q_V_SUP_rec_zi_uit_vent][mi] = 0d;
			ZoneVentilation.q_V[AirFlowType.q_V_ETA_rec_zi_mi][mi]       = 0d;
			ZoneVentilation.q_V[AirFlowType.q_V_ETA_aanu_zi_mi][mi]      = 0d;
			
			ZoneVentilation.q_V[AirFlowType.q_V_SUP_zi_mi_dis_in][mi]                  = 0d;
			ZoneVentilation.q_V[AirFlowType.q_V_ETA_zi_mi_dis_out][mi]                = 0d;
			
			ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_zi_mi_dis_in].q_V[mi]          = 0d;
			ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_zi_mi_dis_out].q_V[mi]        = 0d;
			ZoneVentilation.q_V_eff[AirFlowType.q_V_eff_zi_mi_heat].q_V[mi]                = 0d;
		}

		/// <summary>
		/// Clears the effective path flows that the pressure solve adds to, so values never carry
		/// over from an earlier month or pass.
		/// </summary>
		private void InitialiseEffectiveAirFlows(int mi, NTA8800Data.ResultsVentilationAirFlows ZoneVentilation)
		{
			List<AirFlowType> ls = new List<AirFlowType>
			                       {
				                       AirFlowType.q_V_debiet_zi_mi_O_staand_dikte,
				                       AirFlowType.q_V_debiet_zi_mi_O_staand_oppervlak,
				                       AirFlowType.q_V_nat_elvv_zi_mi_nat,
				                       AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte,
				                       AirFlowType.q_V_comb_zi_mi_toev,
				                       AirFlowType.q_V_nat_vent_zi_mi_stack,
				                       AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak
			                       };
			foreach (AirFlowType airFlowType in ls)
			{
				ZoneVentilation.q_V_eff[airFlowType].q_V[mi] = 0d;
			}
		}

		/// <summary>
		/// Fills the supply and extract flow chain for one system share, storing extract flows as
		/// negative values. 'a' adds nothing, 'b' adds supply only, 'c' sets extract only, and 'd'
		/// sets both using the duct leakage factor and the AHU placement factor; any other letter
		/// returns without change. 'b' and every effective array use +=, so they rely on the month
		/// being cleared first, while 'c' and 'd' overwrite the q_V entries.
		/// </summary>
		private void CalculateEffectiveAirFlows_SUP_ETA(char VentSysOp, double f, int mi, NTA8800Data.ResultsVentilationAirFlows ZoneVentilation)
		{
			//bepaal lekdebiet leidingen van ebs naar AHU
			double f_lea_du  = Table11_9.f_lea_du(Climate.VentilationInput.DuctAirTightnessClass);
			// 1.02 whenever the AHU is not Elsewhere, the same rule as f_add_dis in
			// CalculateAirSupplyTemperature.
			double f_control = Climate.VentilationInput.AHULocation != LocationAHUType.Elsewhere ? 1.02 : 1.00;

			switch (VentSysOp)
			{
				default:
					return;
				case 'a':
					//geen extra overige debieten eronder
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_aanu_zi_mi][mi]      += 0d;
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_rec_zi_uit_vent][mi] += 0d;
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_rec_zi_mi][mi]       += 0d;
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_aanu_zi_mi][mi]      += 0d;
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_zi_mi_dis_in][mi]         += 0d;
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_zi_mi_dis_out][mi]       += 0d;
					ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_zi_mi_dis_in].q_V[mi]  += 0d;
					ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_zi_mi_dis_out].q_V[mi] += 0d;
					return;
				case 'b':
					//extra debiet
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_rec_zi_uit_vent][mi] +=
						FormulasVentilation.q_V_SUP_dis_out_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_mech_zi_mi][mi], f_lea_du, f_control);
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_aanu_zi_mi][mi] +=
						FormulasVentilation.q_V_SUP_dis_in_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_SUP_rec_zi_uit_vent][mi], f_lea_du);
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_rec_zi_mi][mi]  += 0d;
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_aanu_zi_mi][mi] += 0d;
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_zi_mi_dis_in][mi]         += ZoneVentilation.q_V[AirFlowType.q_V_mech_zi_mi][mi] * f;
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_zi_mi_dis_out][mi]       += 0d;
					ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_zi_mi_dis_in].q_V[mi]  += ZoneVentilation.q_V[AirFlowType.q_V_mech_zi_mi][mi] * f;
					ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_zi_mi_dis_out].q_V[mi] += 0d;
					return;
				case 'c':
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_aanu_zi_mi][mi]      = 0d;
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_rec_zi_uit_vent][mi] = 0d;
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_rec_zi_mi][mi] = ZoneVentilation.q_V[AirFlowType.q_V_mech_zi_mi][mi] * f;
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_aanu_zi_mi][mi] =
						FormulasVentilation.q_V_ETA_dis_out_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_ETA_rec_zi_mi][mi], f_lea_du);
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_zi_mi_dis_in][mi]         = 0d;
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_zi_mi_dis_out][mi]       = -ZoneVentilation.q_V[AirFlowType.q_V_mech_zi_mi][mi] * f;
					ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_zi_mi_dis_in].q_V[mi]  += 0d;
					ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_zi_mi_dis_out].q_V[mi] += -ZoneVentilation.q_V[AirFlowType.q_V_mech_zi_mi][mi] * f;
					return;
				case 'd':
					//extra debiet
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_rec_zi_uit_vent][mi] =
						FormulasVentilation.q_V_SUP_dis_out_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_mech_zi_mi][mi], f_lea_du, f_control);
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_aanu_zi_mi][mi] =
						FormulasVentilation.q_V_SUP_dis_in_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_SUP_rec_zi_uit_vent][mi], f_lea_du);
					// In 'd', the extract side is derived from the supply flow at the AHU times f
					// rather than directly from the mechanical flow. The zone supply is the
					// recovered supply flow times f.
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_rec_zi_mi][mi] =
						ZoneVentilation.q_V[AirFlowType.q_V_SUP_aanu_zi_mi][mi] * f;
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_aanu_zi_mi][mi] =
						FormulasVentilation.q_V_ETA_dis_out_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_ETA_rec_zi_mi][mi], f_lea_du);
					ZoneVentilation.q_V[AirFlowType.q_V_SUP_zi_mi_dis_in][mi]           =
						ZoneVentilation.q_V[AirFlowType.q_V_SUP_rec_zi_uit_vent][mi] * f;
					ZoneVentilation.q_V[AirFlowType.q_V_ETA_zi_mi_dis_out][mi]         =
						-ZoneVentilation.q_V[AirFlowType.q_V_ETA_rec_zi_mi][mi];
					ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_zi_mi_dis_in].q_V[mi]    +=
						ZoneVentilation.q_V[AirFlowType.q_V_SUP_rec_zi_uit_vent][mi] * f;
					ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_zi_mi_dis_out].q_V[mi]   +=
						-ZoneVentilation.q_V[AirFlowType.q_V_ETA_rec_zi_mi][mi];
					return;
			}
		}

		/// <summary>
		/// Turns reference flows into monthly flow coefficients for the pressure solve, with
		/// exponent 0.5 for openings and 0.67 for leakage. The natural coefficients depend on the
		/// system: a sets both, b only stack, c only natural supply, and d and e none, each scaled
		/// by f_overig. Other letters leave the natural coefficients unchanged.
		/// </summary>
		private void CalculateAirFlowCoefficients(char VentSysOp, double f_overig, NTA8800Data.ResultsVentilationAirFlows VentilationZone)
		{
			//bepaal luchtstromingscoefficient
			for (int mi = 0; mi < 12; mi++)
			{
				//debiet in en uit lokalen, Pa/kg/s
				switch (VentSysOp)
				{
					case 'a':
						VentilationZone.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi] =
							FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_mech_zi_mi][mi], 0.5, f_overig);
						VentilationZone.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi] =
							FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_mech_zi_mi][mi], 0.5, f_overig);
						break;
					case 'b':
						VentilationZone.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi] = 0;
						VentilationZone.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi] =
							FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_mech_zi_mi][mi], 0.5, f_overig);
						break;
					case 'c':
						VentilationZone.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi] =
							FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_mech_zi_mi][mi], 0.5, f_overig);
						VentilationZone.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi] = 0;
						break;
					case 'd':
						VentilationZone.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi] = 0;
						VentilationZone.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi] = 0;
						break;
					case 'e':
						VentilationZone.C_req[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi] = 0;
						VentilationZone.C_req[AirFlowType.q_V_nat_vent_zi_mi_stack][mi] = 0;
						break;
				}

				VentilationZone.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi] =
					FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi], 0.5, 1d);
				// Abs is needed because this reference flow is stored as the negative of its
				// paired flow in CalculateReferenceAirFlows_argI.
				VentilationZone.C_req[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi] =
					Math.Abs(FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi], 0.5, 1d));
				VentilationZone.C_req[AirFlowType.q_V_comb_zi_mi_toev][mi] =
					FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_comb_zi_mi_toev][mi], 0.5, 1d);
			}

			// The leakage coefficient does not depend on the month, so it is computed once after
			// the loop from q_V1_lea_ref.
			VentilationZone.C_lea = FormulasVentilation.C_req(VentilationZone.q_V1_lea_ref, 0.67, 1d);
		}

		/// <summary>
		/// Refreshes the reference flows of both the heating and cooling sets on Zone.Ventilation,
		/// whichever set the caller of the per-set overload passed. The design-flow step can be
		/// skipped to keep the mechanical flows already stored.
		/// </summary>
		private void CalculateReferenceAirFlows(bool Beng1, bool CalculateODAreq = true)
		{
			if (CalculateODAreq)
			{
				CalculateReferenceAirFlows_ODA_req(Beng1);
			}

			CalculateReferenceAirFlows_vent();

			CalculateReferenceAirFlows_argI();

			CalculateReferenceAirFlows_argII();

			CalculateReferenceAirFlows_comb();

			CalculateReferenceAirFlows_lea_ref();
		}

		/// <summary>
		/// Derives the monthly mechanical design flow for heating and cooling. The required flow
		/// from usage and floor area is combined with the installed capacity, reduced for
		/// recirculation and flow regulation, and corrected by the system hygiene factor. The
		/// result is scaled by control and system factors, and with heat-pump boilers it may be
		/// replaced by a flow that covers the heat-pump demand.
		/// </summary>
		private void CalculateReferenceAirFlows_ODA_req(bool Beng1)
		{
			//rendementsfactor systeemtype
			double f_ctrl = Table11_5.f_ctrl(Climate.VentilationInput, Zone.IsDomesticFunction);
			double f_ctrl_T_bypass = Table11_6.f_ctrl();
			double f_sys = Table11_5.f_sys(Climate.VentilationInput.VentilationSystem);
			double f_sys_T_bypass = Table11_6.f_sys(Climate.VentilationInput.VentilationSystem, Zone.IsDomesticFunction);
			//leidingen
			double f_lea_du = Table11_9.f_lea_du(Climate.VentilationInput.DuctAirTightnessClass);
			double f_control = Climate.VentilationInput.AHULocation != LocationAHUType.Elsewhere ? 1.02 : 1.00;

			// Beng1 selects the Beng1 specific flow; it also disables the heat-pump extra flows
			// further down.
			double q_usi_spec = Beng1 ? Zone.Ventilation.q_usi_spec_Beng1 : Zone.Ventilation.q_usi_spec;
			double A_g        = Zone.A_g;
			//eisdebiet, bepaal minimale ventilatiedebiet dat vereist is voor de gebruiksfunctie
			double q_V_ODA_req_des_eis = FormulasVentilation.q_V_ODA_req_des_reken_zi_mi(f_lea_du, f_control, Zone.Ventilation.f_T, q_usi_spec, A_g);

			//bepaal reductie door terugregeling recirculatie
			double q_V_ODA_req_des_reken = 0d;
			double q_V_ODA_req_des_inst = 0d;
			// Installed capacity counts only when positive. Otherwise both installed flows stay 0,
			// and only the requirement enters the combination.
			if (Climate.VentilationInput.InstalledVentilationCapacity > 0d)
			{
				Zone.Ventilation.f_terugregel_recirculatie = 1d;
				// Any positive recirculation percentage below 20 is raised to 20 before computing
				// the reduction factor; for example, 10 is treated as 20.
				if (Climate.VentilationInput.PercentageRecirculation > 0d)
				{
					//reductie alleen voor 20-100% recirculatie aandeel
					double recirculation_fraction = Math.Max(Climate.VentilationInput.PercentageRecirculation, 20.0);
					Zone.Ventilation.f_terugregel_recirculatie = FormulasVentilation.f_terugregel_recirculatie(recirculation_fraction);
				}
				double flow_controller_fraction = 1d;
				// Flow regulation below 100 is capped at 80, so 90 becomes 80 and 50 stays 50; 100
				// or more keeps the factor at 1.
				if (Climate.VentilationInput.PercentageFlowRegulation<100d)
				{
					double debietregeling = Math.Min(Climate.VentilationInput.PercentageFlowRegulation, 80.0);
					flow_controller_fraction = FormulasVentilation.f_terugregel_debietregeling(debietregeling);
				}
				double f_terugregel_totaal = FormulasVentilation.f_terugregel(Zone.Ventilation.f_terugregel_recirculatie, flow_controller_fraction);
				q_V_ODA_req_des_reken = FormulasVentilation.q_V_ODA_req_des_inst_zi_mi(Zone.Ventilation.f_T, f_terugregel_totaal, Climate.VentilationInput.InstalledVentilationCapacity);

				//standaard waarden q_V_ODA_req_max wordt gevonden
				q_V_ODA_req_des_inst = FormulasVentilation.q_V_ODA_req_des_inst_zi_mi(Zone.Ventilation.f_T, 1.0, Climate.VentilationInput.InstalledVentilationCapacity);
			}

			// The heating design flow combines the reduced installed flow with the requirement.
			// The cooling design flow computed just below uses the installed flow without
			// reduction, and both are multiplied by the same hygiene factor.
			Zone.Ventilation.q_V_ODA_req_des_H = FormulasVentilation.q_V_ODA_req_des_zi_mi(q_V_ODA_req_des_reken, q_V_ODA_req_des_eis);
			//correctie eis systeemhygiene
			Zone.Ventilation.f_qV_ODA_req = DetermineCorrectionSystemVentilation(Climate.VentilationInput.VentilationSystem);
			Zone.Ventilation.q_V_ODA_req_des_H *= Zone.Ventilation.f_qV_ODA_req;

			//q_V_eis_C en q_V_inst_C
			double q_V_ODA_req_des_inst_koud = FormulasVentilation.q_V_ODA_req_des_zi_mi(q_V_ODA_req_des_inst, q_V_ODA_req_des_eis);
			//correctie eis systeemhygiene
			q_V_ODA_req_des_inst_koud *= Zone.Ventilation.f_qV_ODA_req;


			for (int mi = 0; mi < 12; mi++)
			{
				double f_hp_H_on_mi                          = 0d;
				double f_heat_pump_on_mi                     = 0d;
				//boiler, warmtepomp voor ventilatielucht
				bool warmtepomp_voldoet_aan_vereisten_mi = Climate.VentilationInput.HeatPumpBoilerHotWater &&
				                                          (!Climate.VentilationInput.HeatPumpBoilerHeating || mi > 2 && mi < 9);
				// The condition reads HotWater && (!Heating || (mi > 2 && mi < 9)) because &&
				// binds tighter than ||. A hot-water-only heat pump qualifies every month, while
				// one that also heats qualifies only in month indices 3 to 8; otherwise a heating
				// heat pump uses its given time fraction.
				if (warmtepomp_voldoet_aan_vereisten_mi)
				{
					double q_W_gen_gen_out_zi_mi  = Climate.VentilationInput.Q_W_gen_gi_out[mi];
					double q_W_gen_ge_P_out_max_mi = Climate.VentilationInput.Q_W_gen_ge_Pout_max[mi];
					f_heat_pump_on_mi = FormulasHotWater.f_W_t_hp_on_mi(q_W_gen_gen_out_zi_mi, q_W_gen_ge_P_out_max_mi);
				}
				else if (Climate.VentilationInput.HeatPumpBoilerHeating && Climate.VentilationInput.HeatPumpBoilerHeatingTimeFraction[mi] > 0d)
				{
					f_hp_H_on_mi = Climate.VentilationInput.HeatPumpBoilerHeatingTimeFraction[mi];
				}

				// Heating always uses a control contribution of 0; cooling uses the Table11_7
				// value only when maximum venting capacity is selected.
				double T_ctrl_contr_mi = 0d; // heating
				Zone.Ventilation.Heating.f_ctrl[mi] = FormulasVentilation.f_ctrl_zi_mi(f_ctrl, f_ctrl_T_bypass, T_ctrl_contr_mi);
				double f_sys_mi = FormulasVentilation.f_sys_zi_mi(f_sys, f_sys_T_bypass, T_ctrl_contr_mi);
				Zone.Ventilation.Heating.q_V[AirFlowType.q_V_mech_zi_mi][mi] =
					FormulasVentilation.q_V_ODA_req_zi_mi(Zone.Ventilation.Heating.f_ctrl[mi], f_sys_mi, Zone.Ventilation.q_V_ODA_req_des_H);

				// The heat-pump heating flow is set only outside Beng1 and only when the heat-pump
				// boiler also heats.
				bool bepaal_af_infra_mi = !Beng1 && Climate.VentilationInput.HeatPumpBoilerHeating;
				if (bepaal_af_infra_mi)
				{
					double q_ve_mech_spec = Climate.VentilationInput.q_v_hp_H;
					Zone.Ventilation.q_V_hp_H[mi] =
						FormulasVentilation.q_V_hp_H_zi_mi(q_ve_mech_spec, Climate.A_g, ((Building)Building).A_g, Zone.Ventilation.Heating.q_V[AirFlowType.q_V_mech_zi_mi][mi]);
				}

				bool bepaal_af_warm_mi = !Beng1;
				if (bepaal_af_warm_mi)
				{
					// A positive q_v_hp_W takes precedence. Otherwise the hot-water heat-pump flow
					// comes from the two floor areas and the mechanical flow alone.
					if (warmtepomp_voldoet_aan_vereisten_mi || Climate.VentilationInput.q_v_hp_W > 0d)
					{
						if (Climate.VentilationInput.q_v_hp_W > 0d)
						{
							double q_ve_mech_spec = Climate.VentilationInput.q_v_hp_W;
							Zone.Ventilation.q_V_hp_W[mi] =
								FormulasHotWater.q_ve_hp_W_zi_mi(q_ve_mech_spec, Climate.A_g, ((Building)Building).A_g, Zone.Ventilation.Heating.q_V[AirFlowType.q_V_mech_zi_mi][mi]);
						}
						else
						{
							Zone.Ventilation.q_V_hp_W[mi] =
								FormulasHotWater.q_ve_hp_W_zi_mi(Climate.A_g, ((Building)Building).A_g, Zone.Ventilation.Heating.q_V[AirFlowType.q_V_mech_zi_mi][mi]);
						}
					}
				}

				//aangepaste debiet voor warmte
				if (Climate.VentilationInput.HeatPumpBoilerHotWater || Climate.VentilationInput.HeatPumpBoilerHeating)
				{
					double q_V_ODA_req_des_H_mi =
						FormulasVentilation.q_V_ODA_req_zi_mi(Zone.Ventilation.Heating.f_ctrl[mi], f_sys_mi, f_hp_H_on_mi, f_heat_pump_on_mi,
						                                      Zone.Ventilation.q_V_ODA_req_des_H, Zone.Ventilation.q_V_hp_H[mi], Zone.Ventilation.q_V_hp_W[mi]);
					// The heat-pump-driven flow replaces the mechanical flow only when the
					// heat-pump flows together exceed it; otherwise the ordinary flow stays.
					if (Zone.Ventilation.q_V_hp_H[mi] + Zone.Ventilation.q_V_hp_W[mi] > Zone.Ventilation.Heating.q_V[AirFlowType.q_V_mech_zi_mi][mi])
					{
						//bypass nemen
						Zone.Ventilation.Heating.q_V[AirFlowType.q_V_mech_zi_mi][mi] = q_V_ODA_req_des_H_mi;
					}
				}

				double T_ctrl_contr_2_mi;

				if (Climate.VentilationInput.MaximumUtilizationVentingCapacity)
					T_ctrl_contr_2_mi = Table11_7.T_sys_C_mi(mi);
				else
					T_ctrl_contr_2_mi = T_ctrl_contr_mi;
				Zone.Ventilation.Cooling.f_ctrl[mi] = FormulasVentilation.f_ctrl_zi_mi(f_ctrl, f_ctrl_T_bypass, T_ctrl_contr_2_mi);
				double f_sys_2_mi                                           = FormulasVentilation.f_sys_zi_mi(f_sys, f_sys_T_bypass, T_ctrl_contr_2_mi);
				Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_mech_zi_mi][mi] =
					FormulasVentilation.q_V_ODA_req_zi_mi(Zone.Ventilation.Cooling.f_ctrl[mi], f_sys_2_mi, q_V_ODA_req_des_inst_koud);
				// Cooling gets the same replacement only when a heat-pump flow is set for this
				// month, and again only if those flows exceed the cooling mechanical flow.
				if (Zone.Ventilation.q_V_hp_H[mi] > 0d || Zone.Ventilation.q_V_hp_W[mi] > 0d)
				{
					double q_V_eis_C_mi =
						FormulasVentilation.q_V_ODA_req_zi_mi(Zone.Ventilation.Cooling.f_ctrl[mi], f_sys_2_mi, f_hp_H_on_mi, f_heat_pump_on_mi,
						                                      q_V_ODA_req_des_inst_koud, Zone.Ventilation.q_V_hp_H[mi], Zone.Ventilation.q_V_hp_W[mi]);
					if (Zone.Ventilation.q_V_hp_H[mi] + Zone.Ventilation.q_V_hp_W[mi] > Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_mech_zi_mi][mi])
					{
						//bypass nemen
						Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_mech_zi_mi][mi] = q_V_eis_C_mi;
					}
				}
			}
		}

		/// <summary>
		/// A positive Constants.f_qV_ODA_req_des_calc overrides the letter table. Otherwise a gives
		/// 0.25, b 0.5, c 0.75, and every other letter, including d and e, gives 1.
		/// </summary>
		private double DetermineCorrectionSystemVentilation(string ventilationSystem)
		{
			double f_qV_ODA_req = Constants.f_qV_ODA_req_des_calc;
			if (f_qV_ODA_req <= 0d)
			{
				switch (ventilationSystem.ToLower().First())
				{
					case 'a':
						f_qV_ODA_req = 0.25d;
						break;
					case 'b':
						f_qV_ODA_req = 0.5d;
						break;
					case 'c':
						f_qV_ODA_req = 0.75d;
						break;
					default:
						f_qV_ODA_req = 1d;
						break;
				}
			}

			return f_qV_ODA_req;
		}

		/// <summary>
		/// Clears the natural and stack reference flows of both sets for all twelve months. The
		/// natural coefficients in CalculateAirFlowCoefficients are derived from the mechanical
		/// flow instead.
		/// </summary>
		private void CalculateReferenceAirFlows_vent()
		{
			for (int mi = 0; mi < 12; mi++)
			{
				Zone.Ventilation.Heating.q_V[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi] = 0d;
				Zone.Ventilation.Heating.q_V[AirFlowType.q_V_nat_vent_zi_mi_stack][mi] = 0d;
				//verwarming en koeling
				Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_nat_elvv_zi_mi_nat][mi] = 0d;
				Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_nat_vent_zi_mi_stack][mi] = 0d;
			}
		}

		/// <summary>
		/// Writes paired in and out flows per month, where the second type is always the negative
		/// of the first, scaled by Constants.f_qV_argI_in_calc. Heating always uses DT_col 0.01;
		/// cooling switches to Table11_7's monthly value in domestic zones and keeps 0.01
		/// otherwise.
		/// </summary>
		private void CalculateReferenceAirFlows_argI()
		{
			for (int mi = 0; mi < 12; mi++)
			{
				// Reset to 0.01 at the start of every month, so the domestic table value from the
				// previous month never reaches the heating flow.
				double DT_col    = 0.01d;
				double q_V_argI_in_mi = FormulasVentilation.q_V_argI_in_zi_mi(DT_col, Zone.Ventilation.q_ve_spec_spui, Zone.A_g);
				Zone.Ventilation.Heating.q_V[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi] = q_V_argI_in_mi * Constants.f_qV_argI_in_calc;
				Zone.Ventilation.Heating.q_V[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi] =
					-Zone.Ventilation.Heating.q_V[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
				//voor wonen andere waarde
				if (Zone.IsDomesticFunction)
				{
					DT_col = Table11_7.T_argI_C_mi(mi);
				}

				q_V_argI_in_mi = FormulasVentilation.q_V_argI_in_zi_mi(DT_col, Zone.Ventilation.q_ve_spec_spui, Zone.A_g);
				Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi] = q_V_argI_in_mi * Constants.f_qV_argI_in_calc;
				Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_debiet_zi_mi_C_liggend_oppervlak][mi] =
					-Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_debiet_zi_mi_C_liggend_dikte][mi];
			}
		}

		/// <summary>
		/// Builds summer night ventilation flows from windows that have it enabled. It collects
		/// their total open area, open area per orientation, the highest opening top f_z, the
		/// lowest opening bottom h and a user factor f_geb. Per month, cooling gets a positive
		/// setup-in and a negative setup-out flow, using the cross-ventilation form when the
		/// openings face suitable directions; heating setup flows are zeroed.
		/// </summary>
		private void CalculateReferenceAirFlows_argII()
		{
			double T_set_int_sys = Zone.Ventilation.Cooling.Theta_int_set_stc + 273d;
			double A_w_ori       = 0d;
			double f_z           = 0d;
			// h starts at the building height and is lowered to the lowest qualifying opening,
			// while f_z starts at 0 and rises to the highest. Both matter only when at least one
			// window qualifies.
			double h             = ((Building)Building).Height;
			double T_hg          = T_set_int_sys;
			double rho_i_mi      = FormulasVentilation.rho_T(T_set_int_sys);
			double f_geb         = 0d;
			bool   Werkzaam      = false;
			Dictionary<int, double> A_w_dh           = new Dictionary<int, double>();
			foreach (var window in Zone.Windows)
			{
				if (window.SummerNightVentilation != SummerNightVentilationType.Niet)
				{
					Werkzaam = true;
					//bepalen maximale verse-lucht-opening in m
					f_z = Math.Max(f_z, FormulasVentilation.h_w_st_max(window.h_w_path, window.h_w_fa));
					h   = Math.Min(h, FormulasVentilation.h_w_st_min(window.h_w_path, window.h_w_fa));
					//bepalen openingsgraad
					double R_w_arg_k      = FormulasVentilation.R_w_arg_k(window.OpeningAngle);
					//bepalen openingsgrootte per venster
					double aw_act         = FormulasVentilation.A_w_k(R_w_arg_k, window.A_w_max);
					A_w_ori += aw_act;
					//bepalen openingsoriëntatiepercentage per venster
					int    ori     = DetermineOrientationNumber(((EnvelopePart) window).Orientation);
					if (A_w_dh.ContainsKey(ori))
					{
						A_w_dh[ori] += aw_act;
					}
					else
					{
						A_w_dh.Add(ori, aw_act);
					}

					// f_geb is overwritten for each qualifying window, so the last one in
					// Zone.Windows decides it: Handbediening 0.5, Automatisch 0.9 and
					// AutomatischGekoeld 1.
					switch (window.SummerNightVentilation)
					{
						case SummerNightVentilationType.Handbediening:
							//Efactor=0.50 gebruikersreductie = 0.5
							f_geb = 0.5;
							break;
						case SummerNightVentilationType.Automatisch:
							//Efactor=0.90
							f_geb = 0.9;
							break;
						case SummerNightVentilationType.AutomatischGekoeld:
							//Efactor=1
							f_geb = 1d;
							break;
					}
				}
			}

			// Cross ventilation needs openings in three or more orientations, or in two that are
			// more than 90° and less than 270° apart. For example, 0° and 180° qualify, 45° and
			// 135° (exactly 90°) do not, and 0° and 315° (adjacent) do not.
			bool xv = false;
			if (A_w_dh.Keys.Count > 2)
			{
				xv = true;
			}
			else if (A_w_dh.Keys.Count > 1)
			{
				int Ori_1 = A_w_dh.Keys.Min();
				int Ori_2 = A_w_dh.Keys.Max();
				if (Ori_2 - Ori_1 > 90 && Ori_2 - Ori_1 < 270)
				{
					xv = true;
				}
			}

			// The height difference between the highest and lowest opening is passed both as the
			// height for the pressure coefficients and as the stack height.
			double delta_P = f_z - h;
			for (int mi = 0; mi < 12; mi++)
			{
				Zone.Ventilation.Heating.q_V[AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPt][mi] = 0d;
				Zone.Ventilation.Heating.q_V[AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPl][mi] = 0d;
				// Cooling setup flows are written only when some window qualifies. The outflow
				// uses indoor density, and in the cross branch it uses the outdoor mean
				// temperature instead of the night temperature.
				if (Werkzaam)
				{
					//natuurlijke doorluchting
					double T_site                 = Table17_1.Theta_e_argII_mi(mi) + 273d;
					double rho_koel_nacht_mi = FormulasVentilation.rho_T(T_site);
					double u_10_loc              = Table17_1.u_site_mi(mi);
					double DTNigKoMi             = Table11_7.T_argII_mi(mi);
					if (xv)
					{
						double A_w_min = CalculateAreaCrossVentilation(A_w_dh, A_w_ori);
						double DP_pt_pl = Table11_3.C_p_windward(delta_P) - Table11_3.C_p_leeward(delta_P);
						double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(mi) + 273d;
						Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPt][mi] =
							FormulasVentilation.q_V_argII_in_zi_mi(rho_koel_nacht_mi, A_w_ori, u_10_loc, A_w_min, DP_pt_pl, delta_P, T_hg, T_site, DTNigKoMi, f_geb);
						Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPl][mi] = -FormulasVentilation.q_V_argII_in_zi_mi(rho_i_mi, A_w_ori, u_10_loc, A_w_min,
							DP_pt_pl, delta_P, T_hg, Theta_e_avg_mi, DTNigKoMi, f_geb);
					}
					else
					{
						Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPt][mi] =
							FormulasVentilation.q_V_argII_in_zi_mi(rho_koel_nacht_mi, A_w_ori, u_10_loc, delta_P, T_hg, T_site, DTNigKoMi, f_geb);
						Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_nat_elvv_zi_mi_nat_setupPl][mi] =
							-FormulasVentilation.q_V_argII_in_zi_mi(rho_i_mi, A_w_ori, u_10_loc, delta_P, T_hg, T_site, DTNigKoMi, f_geb);
					}
				}
			}
		}

		/// <summary>
		///    Calculate the cross ventilation area A_w,cross for summer night ventilation with
		///    openings in more than one orientation.
		///    1. Make segments, each segment is 90°
		///    2. Put windows in segments
		///    3. Determine the cross ventilation area per segmentation (two segmentations, shifted 45°)
		///    4. Take the smallest
		/// </summary>
		private double CalculateAreaCrossVentilation(Dictionary<int, double> A_w_ori, double A_w_tot)
		{
			// Two segmentations (i = 1, 2) each build four 90-degree groups keyed 90 to 360, the
			// second shifted by 45 degrees. For i = 1 the ranges are [-45,45), [45,135), [135,225)
			// and [225,315); for i = 2 they are [0,90) through [270,360). The ori - 360 test wraps
			// around, so 315 lands in the first i = 1 group as -45.
			double[] A_w_cross = new double[2];
			//step 1
			for (int i = 1; i <= 2; i++)
			{
				Dictionary<int, double> A_w_ori_groups = new Dictionary<int, double>();
				for (int j = 1; j <= 4; j++)
				{
					int o = j * 90;
					A_w_ori_groups.Add(o, 0d);
					double max  = ((i - 1) * 45) + (((j - 1) * 90) + 45);
					double min  = max - 90;
					//step 2
					foreach (int ori in A_w_ori.Keys)
					{
						if ((min <= ori && ori < max) || (min <= ori - 360 && ori - 360 < max))
						{
							A_w_ori_groups[o] += A_w_ori[ori];
						}
					}
				}

				A_w_cross[i - 1] = FormulasVentilation.A_w_cross_i(A_w_ori_groups, A_w_tot);
			}

			// The smaller of the two results is returned, so the less favourable segmentation
			// decides.
			return A_w_cross.Min();
		}

		/// <summary>
		/// Maps compass points to degrees clockwise from north in steps of 45; any other value
		/// gives -1.
		/// </summary>
		private int DetermineOrientationNumber(OrientatieEnum orientation)
		{
			switch (orientation)
			{
				default:
					return -1;
				case OrientatieEnum.Noord:
					return 0;
				case OrientatieEnum.Noordoost:
					return 45;
				case OrientatieEnum.Oost:
					return 90;
				case OrientatieEnum.Zuidoost:
					return 135;
				case OrientatieEnum.Zuid:
					return 180;
				case OrientatieEnum.Zuidwest:
					return 225;
				case OrientatieEnum.West:
					return 270;
				case OrientatieEnum.Noordwest:
					return 315;
			}
		}

		/// <summary>
		/// Rebuilds the combustion supply and exhaust arrays from zero on each call and adds one
		/// flow per open device for every month. Atmospheric and LTVoorzetting devices add to
		/// supply; all other types add a negative value to exhaust. Heating and cooling differ only
		/// in the f_T_verbr flag, and the power used is at least the type's tabulated minimum.
		/// </summary>
		private void CalculateReferenceAirFlows_comb()
		{
			Zone.Ventilation.Heating.q_V[AirFlowType.q_V_comb_zi_mi_toev] = new double[12];
			Zone.Ventilation.Heating.q_V[AirFlowType.q_V_comb_zi_mi_afv]  = new double[12];
			//verwarming en koeling
			Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_comb_zi_mi_toev] = new double[12];
			Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_comb_zi_mi_afv]  = new double[12];
			foreach (CombustionDevice ventillationInputCombustionDevice in Climate.VentilationInput.OpenCombustionDevices)
			{
				double backdraft_pressure    = Table11_12.f_T_verbr(ventillationInputCombustionDevice.DeviceType, false);
				double backdraft_pressure_dt = Table11_12.f_T_verbr(ventillationInputCombustionDevice.DeviceType, true);

				double red_f_ventend              = 1d;
				double f_ff                       = Table11_12.f_ff(ventillationInputCombustionDevice.DeviceType);
				double P_h_fi_inv                 = Math.Max(ventillationInputCombustionDevice.NominalPower, Table11_12.P_h_fi_min(ventillationInputCombustionDevice.DeviceType));
				double q_V_comb_zi_mi              = FormulasVentilation.q_V_comb_i(backdraft_pressure, red_f_ventend, f_ff, P_h_fi_inv);
				double q_V_comb_zi_mi_aanu_cooling = FormulasVentilation.q_V_comb_i(backdraft_pressure_dt, red_f_ventend, f_ff, P_h_fi_inv);
				for (int mi = 0; mi < 12; mi++)
				{
					//toevoer
					if (ventillationInputCombustionDevice.DeviceType == CombustionDeviceType.Atmosferisch ||
					    ventillationInputCombustionDevice.DeviceType == CombustionDeviceType.LTVoorzetting)
					{
						Zone.Ventilation.Heating.q_V[AirFlowType.q_V_comb_zi_mi_toev][mi] += q_V_comb_zi_mi;
						Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_comb_zi_mi_toev][mi] += q_V_comb_zi_mi_aanu_cooling;
					}
					else
					{
						//afvoer
						Zone.Ventilation.Heating.q_V[AirFlowType.q_V_comb_zi_mi_afv][mi] += -q_V_comb_zi_mi;
						Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_comb_zi_mi_afv][mi] += -q_V_comb_zi_mi_aanu_cooling;
					}
				}
			}
		}

		/// <summary>
		/// Uses the zone's q_v10 when positive. Otherwise it estimates q_v10 from building layer,
		/// roof, position, floor type and the later of renovation and construction year, then
		/// stores it on the zone so later calls reuse it. Heating and cooling get the same leakage
		/// flow, both scaled by Constants.f_qV1_lea_ref_calc.
		/// </summary>
		private void CalculateReferenceAirFlows_lea_ref()
		{
			//lekdebiet referentiedruk
			//infiltratie independent and equal for both heating and cooling
			double q_v10;
			if (Zone.q_v10 > 0d)
			{
				q_v10 = Zone.q_v10;
			}
			else
			{
				//type hoek-, tussen-, eindwoning of gestapelde bijzondere woning
				bool   bijz               = Building.BuildingLayer == BuildingLayerEnum.StackedBuilding;
				//is het daglicht?
				bool   daglicht           = Building.RoofType == RoofTypeEnum.Daylight;
				var pos                = Building.BuildingPosition;
				var flo                = Building.FloorType;
				double q_v10_type           = Table11_14.f_type(bijz, daglicht, pos, flo);
				//bouwperiode
				bool   isPlatDak            = Building.RoofType == RoofTypeEnum.Flat;
				double q_v10_year           = Table11_13.f_y(((Building)Building).RenovationYear > ((Building)Building).ConstructionYear ? ((Building)Building).RenovationYear : ((Building)Building).ConstructionYear);
				double q_v10_spec          = Table11_14.q_v10_spec_reken(bijz, isPlatDak);
				q_v10 = FormulasVentilation.q_v10_lea_ref(q_v10_type, q_v10_year, q_v10_spec);
				Zone.q_v10 = q_v10;
			}

			double n_lea = Table11_2.n_lea();
			Zone.Ventilation.Heating.q_V1_lea_ref = FormulasVentilation.q_V1_lea_ref(q_v10, n_lea, Zone.A_g);
			Zone.Ventilation.Heating.q_V1_lea_ref *= Constants.f_qV1_lea_ref_calc;
			Zone.Ventilation.Cooling.q_V1_lea_ref = FormulasVentilation.q_V1_lea_ref(q_v10, n_lea, Zone.A_g);
			Zone.Ventilation.Cooling.q_V1_lea_ref *= Constants.f_qV1_lea_ref_calc;
		}

		/// <summary>
		/// Electricity per month in E_ci is the sum of fan, defrost and preheat energy. Fan energy
		/// is recomputed here, while defrost and preheat energy must already have been filled by
		/// their own methods.
		/// </summary>
		public void CalculateEnergyUseVentilation()
		{
			//electricity
			CalculateEnergyUseFans();
			//electricity hot air heating system, frost protection and SRV
			if (!Zone.Ventilation.E_ci.ContainsKey(EnergyCarrierEnum.Electricity))
			{
				// The array is created only once; after that, existing values are overwritten
				// month by month.
				Zone.Ventilation.E_ci.Add(EnergyCarrierEnum.Electricity, new double[12]);
			}
			for (int mi = 0; mi < 12; mi++)
			{
				Zone.Ventilation.E_ci[EnergyCarrierEnum.Electricity][mi]
					= Zone.Ventilation.E_V_el[mi] + Zone.Ventilation.E_V_eldf[mi] + Zone.Ventilation.E_V_elvv[mi];
			}
		}

		/// <summary>
		/// Follows one of two routes. With a given fan power, energy follows from that power,
		/// corrected by motor efficiency when voltage and current are known, and a regulation
		/// fraction. Without it, a default power is derived from production year, system type and
		/// the larger of the heating and cooling mechanical flows.
		/// </summary>
		private void CalculateEnergyUseFans()
		{
			if (Climate.VentilationInput.FanPower > 0d)
			{
				//calculate power use based on Pnom
				double[] se_r = new double[12];
				double P_nom = Climate.VentilationInput.FanPower;
				if (Climate.VentilationInput.FanVoltage > 0d &&
				    Climate.VentilationInput.FanAmperage > 0d)
				{
					//all values given
					if (Climate.VentilationInput.FanPowerFactor > 0d || Climate.VentilationInput.DCFans)
					{
						double P_nom_ind = Climate.VentilationInput.FanPower;
						double U         = Climate.VentilationInput.FanVoltage;
						double I         = Climate.VentilationInput.FanAmperage;
						double cosF      = 1d;
						// DC fans keep cosF at 1. AC fans use the power factor, multiplied by
						// sqrt(3) for three-phase supply; for example, 0.8 becomes about 1.386.
						if (!Climate.VentilationInput.DCFans)
						{
							cosF = Climate.VentilationInput.FanPowerFactor;
							//if driefasig rekening houden met sqrt3
							if (!Climate.VentilationInput.SinglePhaseFans)
							{
								cosF *= Math.Sqrt(3d);
							}
						}

						// The computed efficiency is capped at 1 and then compared with the
						// Table11_20 value for the production year; the larger of the two converts
						// the nominal power.
						double etaElM1 = Math.Min(1, FormulasVentilation.eta_elm(P_nom_ind, U, I, cosF));
						double etaElM2 = Table11_20.eta_elm(Climate.VentilationInput.ProductionYear, P_nom_ind);
						double etaElM  = Math.Max(etaElM1, etaElM2);
						P_nom = FormulasVentilation.P_nom_el(P_nom_ind, etaElM);
					}
				}

				// Domestic zones use fixed regulation weights, so every month gets the same
				// effective power. Non-domestic zones use f_T times the Table11_22 fan-control
				// factor, which is also constant over the year.
				if (Zone.IsDomesticFunction)
				{
					List<double> alpha_mech = new List<double>
					                          {
						                          1,
						                          0.6,
						                          0.4
					                          };
					List<double> alpha_tijd = new List<double>
					                          {
						                          0.1,
						                          0.6,
						                          0.3
					                          };

					for (int mi = 0; mi < 12; mi++)
					{
						double gem_vent_reg_frac = FormulasVentilationV2.f_regfan_mi(alpha_mech, alpha_tijd);
						se_r[mi] = FormulasVentilation.P_eff_mi(P_nom, gem_vent_reg_frac, Climate.VentilationInput.f_gebouw);
					}
				}
				else
				{
					double gem_vent_reg_frac = Zone.Ventilation.f_T * Table11_22.f_regfan_aan(Climate.VentilationInput.FanControl, Climate.VentilationInput.PercentageFlowRegulation);
					double se_mi             = FormulasVentilation.P_eff_mi(P_nom, gem_vent_reg_frac, Climate.VentilationInput.f_gebouw);
					se_r = new [] {se_mi, se_mi, se_mi, se_mi, se_mi, se_mi, se_mi, se_mi, se_mi, se_mi, se_mi, se_mi};
				}

				for (int mi = 0; mi < 12; mi++)
				{
					double t_mi = Table17_1.t_mi(mi);
					// Months with zero or negative effective power leave E_V_el unchanged.
					if (se_r[mi] > 0)
					{
						Zone.Ventilation.E_V_el[mi] = FormulasVentilation.E_V_el_zi_mi(se_r[mi], t_mi);
					}
				}
			}
			else
			{
				//bepaal elektriciteitsverbruik
				double prod_year = 0d;
				//er is geen fanpower
				double vent_sys_type   = 1d;
				double vent_sys_type_D = 2d;
				char   VentSysOp     = Climate.VentilationInput.VentilationSystem.ToLower().First();
				// System a gets no production-year factor (prod_year stays 0); every other letter
				// looks it up from Table11_23 with the DC flag.
				if (VentSysOp != 'a')
				{
					prod_year = Table11_23.f_SFP(Climate.VentilationInput.ProductionYear, Climate.VentilationInput.DCFans);
				}

				switch (VentSysOp)
				{
					case 'a':
						//uitsluitend natuurlijk = systeem A
						vent_sys_type = 0d;
						break;
					case 'b':
					case 'c':
						//toevoer of afvoer = mech one fan
						vent_sys_type = 1d;
						break;
					case 'd':
						//twin fan mech system
						vent_sys_type = 2d;
						break;
					// For e, only an 'a' partner lowers the type to 0; any other partner keeps the
					// default 1, while the D part always uses type 2.
					case 'e':
						char VentSysOpOverig = Climate.VentilationInput.SystemE_VentSysOther.ToLower().First();
						if (VentSysOpOverig == 'a')
						{
							//natuurlijk
							vent_sys_type = 0d;
						}

						break;

				}

				for (int mi = 0; mi < 12; mi++)
				{
					double t_mi = Table17_1.t_mi(mi);
					double max_q_V_eff_zi_mi_res;
					// The larger of the heating and cooling mechanical flows sizes the default fan
					// power.
					max_q_V_eff_zi_mi_res = Math.Max(Zone.Ventilation.Heating.q_V[AirFlowType.q_V_mech_zi_mi][mi], Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_mech_zi_mi][mi]);
					double P_el_for_zi_mi;
					// System e weights the D and other default powers by the f_BALDEC and f_overig
					// that CalculateEffectiveAirFlows stored on VentilationInput, so that method
					// must run for this zone first.
					if (VentSysOp == 'e')
					{
						double P_eff_type_D = FormulasVentilationV2.P_eff_for_zi_mi(prod_year, vent_sys_type_D, max_q_V_eff_zi_mi_res, Climate.VentilationInput.f_BALDEC);
						double P_eff_type_other = FormulasVentilationV2.P_eff_for_zi_mi(prod_year, vent_sys_type, max_q_V_eff_zi_mi_res, Climate.VentilationInput.f_overig);
						P_el_for_zi_mi = FormulasVentilationV2.P_eff_for_zi_mi(P_eff_type_D, P_eff_type_other);
					}
					else
					{
						P_el_for_zi_mi = FormulasVentilation.P_eff_forf_zi_mi(prod_year, vent_sys_type, max_q_V_eff_zi_mi_res);
					}

					Zone.Ventilation.E_V_el[mi] = FormulasVentilation.E_V_el_zi_mi(P_el_for_zi_mi, t_mi);
				}
			}
		}
	}
}
