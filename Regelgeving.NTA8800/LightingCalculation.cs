/*
 * Computes the yearly lighting energy of one calculation zone and spreads it evenly over twelve
 * monthly electricity values. Domestic zones get W_L from a zero F_L and the zone area, with no
 * parasitic energy. Other zones first form area-weighted averages of F_A_D, F_A_N and Pn_spec over
 * their usage functions. For each lighting zone they then derive F_o_D, F_o_N, F_c, nominal power,
 * W_L and W_P, and add these to the zone totals.
 */
using Regelgeving.NTA8800Data;
using System.Linq;

namespace Regelgeving.NTA8800
{
    public class LightingCalculation
    {
        public CalculationZone Zone { get; set; }
        public LightingCalculation()
        {
            this.Zone = new CalculationZone();
        }
        public LightingCalculation(CalculationZone _Zone)
        {
            this.Zone = _Zone;
        }

        public void CalculateLighting()
        {
            // The electricity array is created on first use only; the loop at the end overwrites
            // all twelve months, so repeated calls do not accumulate.
            if (!Zone.Lighting.E_ci.ContainsKey(EnergyCarrierEnum.electricity))
                Zone.Lighting.E_ci.Add(EnergyCarrierEnum.electricity, new double[12]);

            if (Zone.IsDomesticFunction)
            {
                // With F_L fixed at zero, W_L follows from the zone area alone and W_P is zero, so
                // W_t combines W_L with a zero parasitic part.
                double F_L = 0;
                Zone.Lighting.W_L = FormulasLighting.W_L(F_L, Zone.A_g);
                Zone.Lighting.W_P = 0;
                Zone.Lighting.W_t = FormulasLighting.W_t_j(Zone.Lighting.W_L, Zone.Lighting.W_P);
            }
            else
            {
                double F_A_D = 0;
                double F_A_N = 0;
                double Pn_spec = 0;

                foreach (UsageFunction usageFunction in Zone.UsageFunctions)
                {
                    double F_AD_z;
                    double F_AN_z;
                    double pn_spec_z;

                    //Recalculate the weighted average usage time 
                    double a_z = usageFunction.Area / Zone.A_g;
                    // a_z is the usage function's share of the zone area; e.g. 60 and 40 m² in a
                    // 100 m² zone with F_A_D 0.2 and 0.5 give F_A_D = 0.6·0.2 + 0.4·0.5 = 0.32.
                    F_AD_z = Table14_5.F_A_D(usageFunction.Function) * a_z;
                    F_AN_z = Table14_5.F_A_N(usageFunction.Function) * a_z;
                    F_A_D += F_AD_z;
                    F_A_N += F_AN_z;
                    pn_spec_z = Table14_3.Pn_spec(usageFunction.Function) * a_z;
                    Pn_spec += pn_spec_z;
                }

                // Totals are reset here because each lighting zone adds its W_L, W_P and W_t_j at
                // the end of the loop.
                Zone.Lighting.W_L = 0;
                Zone.Lighting.W_P = 0;
                Zone.Lighting.W_t = 0;
                foreach (LightingZone lightingZone in Zone.Lighting.LightingZones)
                {
                    // Central on/off sets both occupancy factors to 1 and leaves the lighting
                    // zone's F_A_D, F_A_N and F_oc as they were.
                    if (lightingZone.CentralOnOff)
                    {
                        lightingZone.F_o_D = 1;
                        lightingZone.F_o_N = 1;
                    }
                    else
                    {
                        lightingZone.F_A_D = F_A_D;
                        lightingZone.F_A_N = F_A_N;

                        lightingZone.F_oc = Table14_6.F_oc(lightingZone.DetectionSystem);
                        lightingZone.F_o_D = FormulasLighting.F_o_D(lightingZone.F_oc, lightingZone.F_A_D);
                        lightingZone.F_o_N = FormulasLighting.F_o_N(lightingZone.F_oc, lightingZone.F_A_N);
                    }

                    //F_c
                    lightingZone.MF = Table14_4.MF(lightingZone.LightingSystem);
                    // F_c is derived from a fixed first argument of 1 and the maintenance factor
                    // looked up for the lighting system.
                    lightingZone.F_c = FormulasLighting.F_C(1, lightingZone.MF);

                    //Zone for formulas
                    lightingZone.t_N = Zone.t_N;
                    // The zone's day and night hours are copied into the lighting zone before
                    // W_L_j uses them.
                    lightingZone.t_D = Zone.t_D;

                    // F_D stays 1 in the fallback branch and whenever the lighting zone's own F_D
                    // is zero or negative.
                    double F_D = 1;
                    double P_nom = 0;

                    //Fitting and lamps
                    double P_n_totaal = lightingZone.LightingFixtures.Sum(x => x.P_n);
                    bool HasFixturePower = P_n_totaal > 0;
                    // Used when neither fixtures nor P_n_spec give a power: the area-weighted
                    // Pn_spec is written into the lighting zone, so later runs take the other
                    // branch, and f_L becomes 0.3.
                    if (!HasFixturePower && lightingZone.P_n_spec <= 0)
                    {
                        //In case no P_n has been inserted at all, the F_L should be higher
                        lightingZone.P_n_spec = Pn_spec;
                        P_nom = FormulasLighting.P_n(lightingZone.P_n_spec, 1, lightingZone.A_g_vqj);
                        Zone.Lighting.f_L = 0.3;
                    }
                    else
                    {
                        // IsA holds when fixtures with FixtureExtraction carry at least 70% of the
                        // fixture power; e.g. 700 W of 1000 W gives 0.7 and f_L 0.5, while 600 W
                        // gives f_L 1.
                        double P_n_totaal_belicht = lightingZone.LightingFixtures.Where(x => x.FixtureExtraction).Sum(x => x.P_n);
                        bool IsA = false;
                        if (P_n_totaal > 0)
                        {
                            IsA = (P_n_totaal_belicht / P_n_totaal) >= 0.7;
                        }
                        else
                        {
                            // This branch has no fixture power, only P_n_spec; IsA then needs at
                            // least one fixture, and every fixture must have FixtureExtraction.
                            if (lightingZone.LightingFixtures.Count > 0)
                                IsA = lightingZone.LightingFixtures.All(f => f.FixtureExtraction);
                        }
                        // f_L is a single field on Zone.Lighting, so with several lighting zones
                        // the one processed last decides its value.
                        Zone.Lighting.f_L = IsA ? 0.5 : 1;
                        // Without fixture power, nominal power comes from P_n_spec, area and
                        // lighting technology; otherwise it is computed from the lighting zone's
                        // fixtures.
                        if (!HasFixturePower)
                        {
                            P_nom = FormulasLighting.P_n(lightingZone.P_n_spec, lightingZone.A_g_vqj, lightingZone.LightingTechnology, 1, 1);
                        }
                        else
                        {
                            P_nom = FormulasLighting.P_n(lightingZone, 1, 1);
                        }
                        if (lightingZone.F_D > 0)
                            F_D = lightingZone.F_D;
                    }

                    //W_L_j
                    lightingZone.W_L = FormulasLighting.W_L_j(P_nom, lightingZone.F_c, lightingZone.t_D, lightingZone.F_o_D, F_D, lightingZone.t_N, lightingZone.F_o_N);

                    //W_P_j
                    bool emergencyLightingExists = lightingZone.LightingFixtures.Sum(x => x.P_em) > 0 && lightingZone.LightingFixtures.Sum(x => x.P_pc) > 0;
                    // Both the summed P_em and the summed P_pc must be positive; if either sum is
                    // zero, W_P falls back to the area-based formula with the fixed inputs 1 and
                    // 1.5.
                    if (emergencyLightingExists)
                    {
                        lightingZone.P_em_rounded = FormulasLighting.P_em(lightingZone.LightingFixtures);
                        lightingZone.P_pc_rounded = FormulasLighting.P_pc(lightingZone.LightingFixtures);
                        lightingZone.W_P = FormulasLighting.WP(lightingZone.P_em_rounded, lightingZone.P_pc_rounded, Table17_1.t_an());
                    }
                    else
                    {
                        lightingZone.W_P = FormulasLighting.W_P(1,1.5,lightingZone.A_g_vqj);
                    }
                    lightingZone.W_t_j = FormulasLighting.W_t_j(lightingZone.W_L, lightingZone.W_P);

                    //W
                    Zone.Lighting.W_L += lightingZone.W_L;
                    Zone.Lighting.W_P += lightingZone.W_P;
                    Zone.Lighting.W_t += lightingZone.W_t_j;

                }
            }


            for (int i = 0; i < 12; i++)
            {
                // The yearly W_t is split evenly, e.g. 1200 gives 100 for each month.
                Zone.Lighting.E_ci[EnergyCarrierEnum.electricity][i] = Zone.Lighting.W_t / 12;
            }
        }


    }
}
