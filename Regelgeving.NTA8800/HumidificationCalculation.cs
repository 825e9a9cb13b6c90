/*
 * Computes, for every calculation zone of one climate zone, monthly humidification energy and the
 * extra dehumidification credited to cooling. Humidification runs only for non-domestic zones when
 * a humidification type above NoHumidification is set. It derives monthly heat from the zone's
 * normative airflow q_V and its monthly Delta_x_t_mi_a_SUP. Electric humidifiers turn that heat
 * into electricity through an efficiency, and the results go either to heat totals (adiabatic) or
 * to energy totals plus a per-carrier array. Separately, unless cooling emission is
 * ActiveConvector, Radiant or Induction, a monthly factor chosen from the design supply and return
 * temperatures scales the cooling need Q_nd into Q_C_dhum_zi_mi.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    public class HumidificationCalculation
    {
        public ClimateZone Climate { get; set; }
        public HumidificationCalculation()
        {
            this.Climate = new ClimateZone();
        }
        public HumidificationCalculation(ClimateZone _Climate)
        {
            this.Climate = _Climate;
        }

        public void CalculateEnergyUseHumidification()
        {
            foreach (CalculationZone zone in Climate.CalculationZones)
            {
                // Only these three totals are reset, because they are built with += further down;
                // without the reset a second run would add onto the first.
                zone.Humidification.Q_H_hum = 0;
                zone.Humidification.E_H_hum = 0;
                zone.Humidification.Q_H_hum_rbl = 0;

                // Percentage of heat provided by humidifier / luchtbevochtigers

                if ((Climate.HumidificationInput.TypeOfHumidification > TypeOfHumidification.NoHumidification) && !zone.IsDomesticFunction)
                {
                    // Reached only for non-domestic zones with a humidification type set; domestic
                    // zones go straight to the dehumidification part below.
                    double eta_HU_rvd = FormulasHumidification.eta_HU_rvd(Climate.HumidificationInput.TypeOfLatentHeatRecovery);

                    //if humidifier efficiency is not entered
                    double eta_H_hum = Climate.HumidificationInput.eta_H_hum;
                    // A zero efficiency counts as not entered and is replaced by the table default
                    // for the generator type; any non-zero value is kept as entered.
                    if (eta_H_hum == 0)
                    {
                    eta_H_hum = FormulasHumidification.eta_H_hum(Climate.HumidificationInput.TypeOfGenerator);

                    }
                    //monthly calculation
                    for (int i = 0; i < 12; i++)
                    {
                        //Actual heat provided by the humidifier per month
                        double q_H_hum_zi_mi = FormulasHumidification.Q_H_hum_zi_mi(1, 2538.2, eta_HU_rvd, 1.205, zone.Ventilation.Heating.q_V[AirFlowType.q_normative][i], zone.Humidification.Delta_x_t_mi_a_SUP[i]);

                        // Stays zero for every type other than ElectricHumidification, so
                        // non-electric humidification writes zeros into the carrier array and,
                        // unless adiabatic, into E_H_hum_zi_mi.
                        double E_hum_zi_mi = 0;

                        //If type of humidifier is electric, calculate the electricity use per month
                        if (Climate.HumidificationInput.TypeOfHumidification == TypeOfHumidification.ElectricHumidification)
                        {
                            E_hum_zi_mi = FormulasHumidification.E_hum_zi_ci_mi(q_H_hum_zi_mi, eta_H_hum);
                        }
                        // The carrier follows the generator, not the humidification type: it is
                        // electricity unless the generator is GasFired, which files the monthly
                        // value under naturalGas.
                        EnergyCarrierEnum energyCarrier = EnergyCarrierEnum.electricity;
                        if (Climate.HumidificationInput.TypeOfGenerator == TypeOfGenerator.GasFired)
                        {
                            energyCarrier=EnergyCarrierEnum.naturalGas;
                        }

                        // The carrier array is created on first use and then set month by
                        // month, so a repeat run overwrites the earlier monthly values.
                        if (!zone.Humidification.E_ci.ContainsKey(energyCarrier))
                            zone.Humidification.E_ci.Add(energyCarrier, new double[12]);
                        zone.Humidification.E_ci[energyCarrier][i] = E_hum_zi_mi;

                        // Adiabatic humidification is booked as heat (Q_H_hum) and every other
                        // type as energy use (E_H_hum); each month adds to its total, so the total
                        // ends as the twelve-month sum.
                        if (Climate.HumidificationInput.TypeOfHumidification == TypeOfHumidification.AdiabaticHumidification)
                        {
                            zone.Humidification.Q_H_hum_zi_mi[i] = q_H_hum_zi_mi;
                            zone.Humidification.Q_H_hum += q_H_hum_zi_mi;
                        }
                        else
                        {
                            zone.Humidification.E_H_hum_zi_mi[i] = E_hum_zi_mi;
                            zone.Humidification.E_H_hum += E_hum_zi_mi;
                        }

                        //Electricity use for faster calculation in Regelbouwlast
                        if (Climate.A_g < 500 && Climate.HumidificationInput.TypeOfHumidification != TypeOfHumidification.AdiabaticHumidification)
                        {
                            // Filled only when the climate zone's A_g is below 500 and the type is
                            // not adiabatic; with A_g 600, for example, Q_H_hum_rbl stays at the
                            // zero set above.
                            zone.Humidification.Q_H_hum_rbl_zi_mi[i] = FormulasHumidification.QH_hum_rbl_zi_mi(eta_H_hum, q_H_hum_zi_mi);
                            zone.Humidification.Q_H_hum_rbl += zone.Humidification.Q_H_hum_rbl_zi_mi[i];
                        }
                    }
                }

                // Evaluated for every zone, domestic ones included, whatever the humidification
                // type; only ActiveConvector, Radiant and Induction emission skip the cooling
                // dehumidification.
                bool UsesCoolingEnergy = (Climate.CoolingInput.Emission.EmissionType != CoolingEmissionTypeEnum.ActiveConvector
                    && Climate.CoolingInput.Emission.EmissionType != CoolingEmissionTypeEnum.Radiant
                    && Climate.CoolingInput.Emission.EmissionType != CoolingEmissionTypeEnum.Induction);

                if (UsesCoolingEnergy)
                {
                    // Calculate extra dehumidification that is done by cooling
                    for (int i = 0; i < 12; i++)
                    {
                        // Determining the temperature level
                        TemperatureLevel temp_level = TemperatureLevel.Nothing;
                        // The bands are tested from coldest up and the first match wins: supply 6
                        // and return 12 give Level_7_13; supply 10 and return 18 fail the 13_17
                        // return limit and give Level_13_19; supply 18 matches nothing and keeps
                        // Nothing.
                        if ((Climate.CoolingInput.Emission.DesignSupplyTemperature < 7) && (Climate.CoolingInput.Emission.DesignReturnTemperature < 13))
                        {
                            temp_level = TemperatureLevel.Level_7_13;
                        }
                        else if ((Climate.CoolingInput.Emission.DesignSupplyTemperature < 13) && (Climate.CoolingInput.Emission.DesignReturnTemperature < 17))
                        {
                            temp_level = TemperatureLevel.Level_13_17;
                        }
                        else if ((Climate.CoolingInput.Emission.DesignSupplyTemperature < 13) && (Climate.CoolingInput.Emission.DesignReturnTemperature < 19))
                        {
                            temp_level = TemperatureLevel.Level_13_19;
                        }
                        else if ((Climate.CoolingInput.Emission.DesignSupplyTemperature < 17) && (Climate.CoolingInput.Emission.DesignReturnTemperature < 22))
                        {
                            temp_level = TemperatureLevel.Level_17_22;
                        }

                        // The factor depends on both the band and the month index i, and scales
                        // that month's cooling need Q_nd into the dehumidification share.
                        double f_dhu_C = Table12_2.f_dhu_C(temp_level, i);
                        zone.Humidification.Q_C_dhum_zi_mi[i] = FormulasHumidification.Q_c_dhum_zi_mi(zone.Cooling.Q_nd[i], f_dhu_C);
                    }
                }
            }
        }
    }
}
