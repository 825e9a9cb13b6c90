/*
 * Computes a zone's yearly lighting energy and spreads it over 12 monthly electricity values.
 * Domestic zones get lighting energy from a zero E_L and no parasitic energy. Other zones first
 * build area-weighted presence fractions and a specific power from their usage functions. Each
 * lighting zone then derives its own occupancy, constant-illuminance, power and parasitic terms,
 * and these are summed into Zone.Lighting before the monthly split.
 */
using Regelgeving.NTA8800Data;
using System.Linq;

namespace Regelgeving.NTA8800
{
    public class LightingCalculationV2
    {
        /// <summary>
        /// Holds the inputs and also receives every result, on the zone itself and on each lighting
        /// zone.
        /// </summary>
        public CalculationZone Zone { get; set; }

        public LightingCalculationV2()
        {
            Zone = new CalculationZone();
        }

        public LightingCalculationV2(CalculationZone _Zone)
        {
            Zone = _Zone;
        }

        public void CalculateLighting()
        {
            // The monthly loop at the end indexes this array directly, so it must exist; an
            // existing array is reused and all 12 entries are overwritten.
            if (!Zone.Lighting.E_ci.ContainsKey(EnergyCarrierEnum.electricity))
            {
                Zone.Lighting.E_ci.Add(EnergyCarrierEnum.electricity, new double[12]);
            }
            if (Zone.IsDomesticFunction)
            {
                var E_L = 0d;
                Zone.Lighting.W_L = FormulasLighting.W_L(E_L, Zone.A_g);
                Zone.Lighting.W_P = 0;
                Zone.Lighting.W_t = FormulasLighting.W_t_j(Zone.Lighting.W_L, Zone.Lighting.W_P);
            }
            else
            {
                double FractionOfTheFunctionalAreaIsPresentDuringDayHours = 0;
                double FractionOfTheFunctionalAreaIsPresentDuringNightHours = 0;
                double P_n_spec = 0;
                // Weights are area shares, e.g. a 60 m² function in a zone with A_g 100
                // contributes 0.6 of its table values; they sum to 1 only if the function areas
                // add up to A_g.
                foreach (var f in Zone.UsageFunctions)
                {
                    var A_frac = f.Area / Zone.A_g;
                    FractionOfTheFunctionalAreaIsPresentDuringDayHours += Table14_5.F_A_D(f.Function) * A_frac;
                    FractionOfTheFunctionalAreaIsPresentDuringNightHours += Table14_5.F_A_N(f.Function) * A_frac;
                    P_n_spec += Table14_3.Pn_spec(f.Function) * A_frac;

                }
                Zone.Lighting.W_L = 0;
                Zone.Lighting.W_P = 0;
                Zone.Lighting.W_t = 0;
                foreach (var zone in Zone.Lighting.LightingZones)
                {
                    // With central on/off switching both occupancy factors are fixed at 1, and the
                    // presence fractions and detection system are not used.
                    if (zone.CentralOnOff)
                    {
                        zone.F_o_D = 1;
                        zone.F_o_N = 1;
                    }
                    else
                    {
                        zone.F_A_D = FractionOfTheFunctionalAreaIsPresentDuringDayHours;
                        zone.F_A_N = FractionOfTheFunctionalAreaIsPresentDuringNightHours;
                        zone.F_oc = Table14_6.F_oc(zone.DetectionSystem);
                        zone.F_o_D = FormulasLighting.F_o_D(zone.F_oc, zone.F_A_D);
                        zone.F_o_N = FormulasLighting.F_o_N(zone.F_oc, zone.F_A_N);
                    }
                    zone.MF = Table14_4.MF(zone.LightingSystem);
                    zone.F_c = FormulasLighting.F_C(1, zone.MF);
                    zone.t_N = Zone.t_N;
                    zone.t_D = Zone.t_D;

                    // Stays 1 on the fallback path below; it is replaced only when fixture or
                    // zone-specific data exist and F_D is positive.
                    var ff = 1d;
                    double P_n = 0;
                    var any = zone.LightingFixtures.Sum(x => x.P_n);
                    // With no fixture power and no specific power on the lighting zone, the
                    // area-weighted P_n_spec from the usage functions is stored on it and f_L
                    // becomes 0.3.
                    if (any <= 0 && zone.P_n_spec <= 0)
                    {
                        zone.P_n_spec = P_n_spec;
                        P_n = FormulasLighting.P_n(zone.P_n_spec, 1, zone.A_g_vqj);
                        Zone.Lighting.f_L = 0.3;
                    }
                    else
                    {
                        var sumExtracted = zone.LightingFixtures.Where(x => x.FixtureExtraction).Sum(x => x.P_n);
                        var fractionIsLessThanPoint7 = false;
                        // With fixture power, f_L is 0.5 when extracted fixtures carry at least
                        // 70% of it, e.g. 700 W of 1000 W; without fixture power, every fixture
                        // must be extracted.
                        if (any > 0)
                        {
                            fractionIsLessThanPoint7 = (sumExtracted / any >= 0.7);
                        }
                        else if (zone.LightingFixtures.Count > 0)
                        {
                            fractionIsLessThanPoint7 = zone.LightingFixtures.All(f => f.FixtureExtraction);
                        }
                        // f_L sits on Zone.Lighting, so the last lighting zone processed sets its
                        // final value.
                        Zone.Lighting.f_L = (fractionIsLessThanPoint7) ? 0.5 : 1;
                        // Without fixture power the zone's own P_n_spec and lighting technology
                        // are used; otherwise P_n is computed from the fixtures.
                        if (any <= 0)
                        {
                            P_n = FormulasLighting.P_n(zone.P_n_spec, zone.A_g_vqj, zone.LightingTechnology, 1, 1);
                        }
                        else
                        {
                            P_n = FormulasLighting.P_n(zone, 1, 1);
                        }

                        if (zone.F_D > 0)
                        {
                            ff = zone.F_D;
                        }
                    }

                    zone.W_L = FormulasLighting.W_L_j(P_n, zone.F_c, zone.t_D, zone.F_o_D, ff, zone.t_N, zone.F_o_N);
                    // Both emergency and standby fixture power must be positive; otherwise a
                    // default based on the area is used.
                    var hasSpecifiedLightingMaintenencePlan = zone.LightingFixtures.Sum(x => x.P_em) > 0 && zone.LightingFixtures.Sum(x => x.P_pc) > 0;
                    if (hasSpecifiedLightingMaintenencePlan)
                    {
                        zone.P_em_rounded = FormulasLighting.P_em(zone.LightingFixtures);
                        zone.P_pc_rounded = FormulasLighting.P_pc(zone.LightingFixtures);
                        zone.W_P = FormulasLighting.WP(zone.P_em_rounded, zone.P_pc_rounded, Table17_1.t_an());
                    }
                    else
                    {
                        zone.W_P = FormulasLighting.W_P(1, 1.5, zone.A_g_vqj);
                    }

                    zone.W_t_j = FormulasLighting.W_t_j(zone.W_L, zone.W_P);

                    // The totals are reset before the loop and summed here over the lighting zones.
                    Zone.Lighting.W_L += zone.W_L;
                    Zone.Lighting.W_P += zone.W_P;
                    Zone.Lighting.W_t += zone.W_t_j;
                }
            }
            // Each month gets W_t scaled by its share of the year's hours, e.g. W_t 1200 with t_mi
            // one twelfth of t_an gives 100.
            for (int i = 0; i < 12; i++)
            {
                Zone.Lighting.E_ci[EnergyCarrierEnum.electricity][i] = Zone.Lighting.W_t * Table17_1.t_mi(i) / Table17_1.t_an();
            }
        }

    }
}
