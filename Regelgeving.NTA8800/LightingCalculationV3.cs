/*
 * Computes a zone's yearly lighting energy and spreads it over twelve monthly electricity values.
 * Domestic zones pass a specific power of zero and no parasitic energy. Non-domestic zones first
 * weight daylight factors, absence factors and specific power by each usage function's area share.
 * They then walk the lighting zones, computing operating energy W_L, parasitic energy W_P and
 * their total per lighting zone, and add these into the zone totals. The monthly array is filled
 * last from the zone's W_t, so Zone and its lighting zones must be filled in before
 * CalculateLighting runs.
 */
using Regelgeving.NTA8800Data;
using System.Linq;

namespace Regelgeving.NTA8800
{
    public class LightingCalculationV3
    {
        public LightingCalculationV3() : base()
        {
            this.Zone = new CalculationZone();
        }

        /// <summary>
        /// The calculation writes its results straight into the given zone object and its lighting
        /// zones.
        /// </summary>
        public LightingCalculationV3(CalculationZone _Zone) : base()
        {//15.2.1, 17.1
            this.Zone = _Zone;
        }

        public CalculationZone Zone { get; set; }

        public void CalculateLighting()
        {
            // The electricity entry must exist because the monthly loop at the end indexes it
            // directly; an existing array is kept and overwritten.
            if (!this.Zone.Lighting.E_ci.ContainsKey(EnergyCarrierEnum.Electricity))
            {
                this.Zone.Lighting.E_ci.Add(EnergyCarrierEnum.Electricity, new double[12]);
            }
            if (this.Zone.IsDomesticFunction)
            {
                double P_n_spec = 0;
                this.Zone.Lighting.W_L = FormulasLighting.W_L(P_n_spec, this.Zone.A_g);
                this.Zone.Lighting.W_P = 0;
                this.Zone.Lighting.W_t = FormulasLighting.W_t_j(this.Zone.Lighting.W_L, this.Zone.Lighting.W_P);
            }
            else
            {
                double F_A_D = 0;
                double F_A_N = 0;
                double P_n_spec = 0;
                foreach (UsageFunction func in this.Zone.UsageFunctions)
                {
                    // A function of 200 m² in a 1000 m² zone adds 0.2 times its table values to
                    // each weighted factor.
                    double A_fraction = func.Area / this.Zone.A_g;
                    F_A_D += Table14_5.F_A_D(func.Function) * A_fraction;
                    F_A_N += Table14_5.F_A_N(func.Function) * A_fraction;
                    P_n_spec += Table14_3.Pn_spec(func.Function) * A_fraction;
                }

                // The totals are accumulated with += in the loop, so without this reset a second
                // call would add onto the previous results.
                Zone.Lighting.W_L = 0;
                Zone.Lighting.W_P = 0;
                Zone.Lighting.W_t = 0;

                foreach (LightingZone lightingZone in this.Zone.Lighting.LightingZones)
                {
                    // With central on/off switching, both occupancy factors are fixed at 1, and
                    // the weighted F_A_D and F_A_N are not stored on this lighting zone.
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

                    lightingZone.MF = 1;

                    lightingZone.F_c = FormulasLighting.F_C(1, lightingZone.MF);

                    lightingZone.t_N = this.Zone.t_N;
                    lightingZone.t_D = this.Zone.t_D;

                    // F_D stays 1 unless the fixture branch finds a positive F_D on the lighting
                    // zone.
                    double F_D = 1.0;
                    double P_n = 0;

                    var sum_pn = lightingZone.LightingFixtures.Sum(x => x.P_n);
                    bool has_fixture = sum_pn > 0;
                    // This branch runs only when the fixtures carry no power and the lighting zone
                    // has no positive own P_n_spec. It then uses the area-weighted value. f_L
                    // belongs to the whole zone, so the last lighting zone processed decides its
                    // value.
                    if (!has_fixture && lightingZone.P_n_spec <= 0)
                    {
                        // 15.2.1.1b) geen armaturen, anders specifiek geïnstalleerd vermogen gebruiken
                        lightingZone.P_n_spec = P_n_spec;
                        P_n = FormulasLighting.P_n(lightingZone.P_n_spec, 1, lightingZone.A_g_vqj);

                        // 14.2.2
                        Zone.Lighting.f_L = 0.3;
                    }
                    else
                    {
                        // 14.2.2
                        double armatures = 0;
                        foreach (LightingFixture lf in lightingZone.LightingFixtures.Where(x => x.FixtureExtraction))
                        {
                            armatures += lf.P_n;
                        }

                        bool extractie = false;
                        // Extraction fixtures with 80 W out of 100 W give 0.8 ≥ 0.7, so f_L
                        // becomes 0.5. With zero fixture power, every fixture must have
                        // extraction. With no fixtures, it stays false and f_L is 1.
                        if (sum_pn > 0)
                            extractie = armatures / sum_pn >= 0.7;
                        else if (lightingZone.LightingFixtures.Count > 0)
                            extractie = lightingZone.LightingFixtures.All(f => f.FixtureExtraction);

                        Zone.Lighting.f_L = extractie ? 0.5 : 1;

                        // 15.2.1.1a)
                        if(!has_fixture)
                            P_n = FormulasLighting.P_n(lightingZone.P_n_spec, lightingZone.A_g_vqj, lightingZone.LightingTechnology, 1, 1);
                        else
                            P_n = FormulasLighting.P_n(lightingZone, 1, 1);

                        if (lightingZone.F_D > 0)
                            F_D = lightingZone.F_D;
                    }

                    //15.2.1.1 a)
                    lightingZone.W_L = FormulasLighting.W_L_j(P_n, lightingZone.F_c, lightingZone.t_D, lightingZone.F_o_D, F_D, lightingZone.t_N, lightingZone.F_o_N);

                    //15.2.2.1b) OF15.2.1.2b) OF 21.3
                    bool fixture_area = lightingZone.LightingFixtures.Sum(x => x.P_em) > 0 &&
                        lightingZone.LightingFixtures.Sum(x => x.P_pc) > 0;
                    // Rounded fixture values are used only when both emergency power and control
                    // power add up above zero. Otherwise an area-based default with 1.0 and 1.5
                    // applies.
                    if (fixture_area)
                    {
                        lightingZone.P_em_rounded = FormulasLighting.P_em(lightingZone.LightingFixtures);
                        lightingZone.P_pc_rounded = FormulasLighting.P_pc(lightingZone.LightingFixtures);

                        lightingZone.W_P = FormulasLighting.WP(lightingZone.P_em_rounded, 
                            lightingZone.P_pc_rounded, Table17_1.t_an());
                    }
                    else
                    {
                        //15.2.2.1 a)
                        lightingZone.W_P = FormulasLighting.W_P(1.0, 1.5, lightingZone.A_g_vqj);
                    }

                    lightingZone.W_t_j = FormulasLighting.W_t_j(lightingZone.W_L, lightingZone.W_P);

                    // The zone totals are reset before the loop and summed here over the
                    // lighting zones for non-domestic zones.
                    Zone.Lighting.W_L += lightingZone.W_L;
                    Zone.Lighting.W_P += lightingZone.W_P;
                    Zone.Lighting.W_t += lightingZone.W_t_j;
                }
            }

            for (int i = 0; i < 12; i++)
            {
                // Each month gets the share of W_t that its hours have in the annual hours; a
                // month of 744 out of 8760 hours gets 744/8760 of W_t.
                this.Zone.Lighting.E_ci[EnergyCarrierEnum.Electricity][i] = this.Zone.Lighting.W_t * Table17_1.t_mi(i) / Table17_1.t_an();
            }
        }
    }
}
