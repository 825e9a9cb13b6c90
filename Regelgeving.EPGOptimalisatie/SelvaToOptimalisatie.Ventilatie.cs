/*
 * Computes the monthly and annual fan electricity for ventilation in a calculation zone, the
 * lighting energy, and the tap-water heat demand. That demand can raise the ventilation airflow
 * when the tap water is heated by a heat-pump boiler. BepaalEnergiegebruikVentilatie splits a zone
 * by its usage functions and picks a calculation path from mVersie8088 and the function. Every fan
 * path gets its monthly airflow from Bereken_q_ve_sys, which may in turn run the hot-water chain
 * Bereken_Q_em → BepaalGeleverdeEnergieWarmtapwater. The partial class shares state across these
 * methods: mVersie8088 selects formulas, mP_eff_for_tot caches a zone-type total, mEzie switches
 * the hot-water demand source, and mOptieTypePakket locates the zone option type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.EPGOptimalisatie.Berekening;
using Regelgeving.NEN1068.Bouwbesluit;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120.Data.Versies8088;
using Regelgeving.NEN8088;
using Regelgeving.EPGOptimalisatie.DasV2024;
using DhOplosser;
using Regelgeving.EPGOptimalisatie.ExcelRekenstap;

namespace Regelgeving.EPGOptimalisatie
{
    public partial class SelvaToOptimalisatie : DhOplosser.DhBranchBound
    {
        /// <param name="E_V_mi"> energiegebruik in functie van de maand </param>
        private double BepaalEnergiegebruikVentilatie(DhRekenZoneOptieType RekenZoneType, DhRekenZoneOptie RekenZoneOptie, DhRekenZoneVast RekenZone,
            DhVentilatieVoorzieningOptie VoorzieningOptie, DhVentilatieDistributieOptie DistributieOptie, DhGebouwOptie GebouwOptie,
            DhVerwarmingOpwekkerOptie VerwarmingOpwekkerOptie, DhOpenVerbrandingstoestelOptie OpenVerbrandingstoestelOptie,
            DhTapwaterOpwekkerOptie TapwaterOpwekkerOptie, DhTapwaterDistributieOptie TapwaterDistributie,
            DhTapwaterAfgifteOptie TapwaterAfgifte, DhDoucheWarmteTerugwinningOptie DoucheWTWOptie,
            DhZonneboilerOptie ZonneboilerOptie, out double[] E_V_mi, RegelgevingTrace Trace)
        {
            // Weights each usage function's annual and monthly fan energy by its share of the
            // zone's usable area and adds them up, so the results are an area-weighted mix; a zone
            // with zero or negative area returns 0 with twelve zero months.
            E_V_mi = new double[12];
            double E_V = 0;

            // f_kan and the installed airflow q_vInst are computed once per zone and handed to the
            // W and U paths; the version-1 path works out its airflows itself and does not use
            // q_vInst.
            var f_kan = NEN8088.Tabel4.f_kan(DistributieOptie.LuchtdichtheidsKlasse);
            var q_g = RekenZone.q_g_spec;
            var A_g_zone = RekenZone.GebruiksOppervlakte;
            
            if (A_g_zone > 0)
            {
                var q_vInst = NEN8088.Formules.q_vInst_reken(f_kan, q_g, A_g_zone, Trace);
                for (int i = 0; i < RekenZone.GebruiksFuncties.Count; i++)
                {
                    GebruiksfunctieEnum Functie = RekenZone.GebruiksFuncties[i];

                    double E_V_i = 0;
                    double[] E_V_mi_i = new double[12];
                    // With mVersie8088 equal to 1, every function not on the ignore list goes
                    // through BepaalEnergiegebruikVentilatorZone; any other version splits by
                    // function type.
                    if (mVersie8088 == 1)
                    {
                        // An ignored function keeps E_V_i at 0 and an all-zero month array, but
                        // its area is still part of A_g_zone, so it lowers the zone total through
                        // its weight.
                        if(!NEN7120.Berekening.TeNegerenGebruiksfuncties().Contains(Functie))
                            E_V_i = BepaalEnergiegebruikVentilatorZone(RekenZoneType,
                            RekenZoneOptie, RekenZone,
                            VoorzieningOptie, DistributieOptie, GebouwOptie,
                            VerwarmingOpwekkerOptie,
                            TapwaterOpwekkerOptie, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie,
                            Functie, out E_V_mi_i, Trace);
                    }
                    else
                    {
                        // Woonfunctie and TweeOnderwijsfunctie take the monthly-airflow W path and
                        // are not checked against the ignore list first.
                        if (Functie == GebruiksfunctieEnum.Woonfunctie || Functie == GebruiksfunctieEnum.TweeOnderwijsfunctie)
                        {
                            E_V_i = BepaalEnergiegebruikVentilatorZoneW(RekenZoneType,
                            RekenZoneOptie, RekenZone,
                            VoorzieningOptie, DistributieOptie, GebouwOptie,
                            VerwarmingOpwekkerOptie, OpenVerbrandingstoestelOptie,
                            TapwaterOpwekkerOptie, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie,
                            Functie, q_vInst, out E_V_mi_i, Trace);
                        }
                        else if(!NEN7120.Berekening.TeNegerenGebruiksfuncties().Contains(Functie))
                        {
                            // The zone-type total of fan power comes from a cache, so only the
                            // first non-residential function triggers the loop over all zones.
                            var P_eff_for_tot = Bepaal_P_eff_for_tot(RekenZoneType, VoorzieningOptie, f_kan, Trace);
                            E_V_i = BepaalEnergiegebruikVentilatorZoneU(RekenZone, VoorzieningOptie, DistributieOptie, Functie, q_vInst, P_eff_for_tot, out E_V_mi_i, Trace);
                        }
                    }
                    // Example: a 200 m² zone with functions of 150 m² and 50 m² yielding 1000 and
                    // 400 adds 0.75·1000 + 0.25·400 = 850; each month is weighted the same way.
                    var A_gk = RekenZone.GebruiksFunctieOppervlaktes[i];
                    E_V += (A_gk / A_g_zone) * E_V_i;
                    for (int m = 0; m < 12; m++)
                        E_V_mi[m] += (A_gk / A_g_zone) * E_V_mi_i[m];
                }
            }

            return E_V;
        }

        private double BepaalEnergiegebruikVentilatorZone(DhRekenZoneOptieType RekenZoneType,            
            DhRekenZoneOptie RekenZoneOptie, DhRekenZoneVast RekenZone,
            DhVentilatieVoorzieningOptie VoorzieningOptie, DhVentilatieDistributieOptie DistributieOptie, DhGebouwOptie GebouwOptie,
            DhVerwarmingOpwekkerOptie VerwarmingOpwekkerOptie, DhTapwaterOpwekkerOptie TapwaterOpwekkerOptie,
            DhTapwaterDistributieOptie TapwaterDistributie, DhTapwaterAfgifteOptie TapwaterAfgifte, DhDoucheWarmteTerugwinningOptie DoucheWTWOptie,
            DhZonneboilerOptie ZonneboilerOptie, GebruiksfunctieEnum Functie, out double[] E_V_mi, RegelgevingTrace Trace)
        {
            // Version-1 fan energy for one function: monthly power from a specific fan power and
            // the system airflow, optionally scaled to the measured fan power, then turned into
            // energy using each month's length.
            E_V_mi = new double[12];
            double E_V = 0;

            
            var A_g_zone = RekenZone.GebruiksOppervlakte;
            if (A_g_zone <= 0)
                return 0;

            var Systeem = VoorzieningOptie.VoorzieningType;
            // For Systeem_v no fan power is counted here, so E_V and every month stay 0.
            if (Systeem != VentilatiesysteemEnum.Systeem_v)
            {
                double[] P_eff_zone_m = new double[12];
                double f_T = NEN8088.Tabel1.f_T(Functie);
                var InstJaar = VoorzieningOptie.InstallatieJaar;
                var Getijden = VoorzieningOptie.IsGelijkstroom;
                // The specific fan power type depends on the installation year and on whether the
                // fan is a gelijkstroom (DC) type.
                var SFP_type = NEN8088.Tabel16.f_SFP(InstJaar, Getijden);

                var ExtraCirculatieRuimten = VoorzieningOptie.ExtraCirculatieRuimten;
                // The WTW factor stays 3 when extra circulation spaces are present; otherwise it
                // is set by system type, and any system type not listed in the switch also keeps
                // 3.
                var WTW = 3.0;
                if (!ExtraCirculatieRuimten)
                {
                    switch (Systeem)
                    {
                        case VentilatiesysteemEnum.Systeem_v:
                            WTW = 0;
                            break;
                        case VentilatiesysteemEnum.Systeem_vt:
                        case VentilatiesysteemEnum.Systeem_t:
                            WTW = 1;
                            break;
                        case VentilatiesysteemEnum.Systeem_c:
                            WTW = 1.5;
                            break;
                        case VentilatiesysteemEnum.Systeem_vc:
                            WTW = 2;
                            break;
                    }
                }
                var Meerlaags = false;
                // Only the Meerlaags output is used here. It has to be computed before the monthly
                // loop because Bereken_q_ve_sys needs it.
                Bereken_q_ve_inf(RekenZoneOptie, RekenZone, GebouwOptie, A_g_zone, Systeem, out Meerlaags, Trace);
                double[] P_eff_for_m = new double[12];
                for (int i = 0; i < 12; i++)
                {
                    // Months are passed as 1 to 12 and cooling is off, so the monthly airflow has
                    // no cooling-season contribution.
                    var q_ve_sys = Bereken_q_ve_sys(RekenZoneType, 
                        RekenZone, VoorzieningOptie,
                        DistributieOptie, GebouwOptie, VerwarmingOpwekkerOptie,
                        TapwaterOpwekkerOptie, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie,
                        A_g_zone, i + 1, false, Meerlaags, Trace);
                    P_eff_for_m[i] = NEN8088.Formules.P_eff_for(SFP_type, WTW, q_ve_sys, 1, Trace);
                }

                // With known nominal powers, the measured working power is shared among the zones.
                // This zone's power for the month goes into P_eff_zone together with factor, the
                // same power formula summed over every zone of the zone type.
                if (VoorzieningOptie.VermogensBekend)
                {
                    var f_regV = VoorzieningOptie.FactorsRegelingVentilator;
                    var P_eff_W = NEN8088.Formules.P_eff_werk(VoorzieningOptie.NominaleVermogens, f_regV, mVersie8088, Trace);
                    for (int i = 0; i < 12; i++)
                    {
                        var factor = 0.0;
                        foreach (DhRekenZoneVast Zone in RekenZoneType.RekenZones)
                        {
                            // Each zone uses its own area, but the Meerlaags value comes from the
                            // current zone for all of them.
                            var q_ve_sys_zone = Bereken_q_ve_sys(RekenZoneType, Zone, VoorzieningOptie,
                                DistributieOptie, GebouwOptie, VerwarmingOpwekkerOptie,
                                TapwaterOpwekkerOptie, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie,
                                Zone.GebruiksOppervlakte, i + 1, false, Meerlaags, Trace);
                            factor += NEN8088.Formules.P_eff_for(SFP_type, WTW, q_ve_sys_zone, 1, Trace);
                        }
                        P_eff_zone_m[i] = NEN8088.Formules.P_eff_zone(P_eff_W, P_eff_for_m[i], factor, Trace);
                    }
                }
                else
                {
                    // Without known powers the computed monthly powers are used directly; both
                    // names now refer to the same array.
                    P_eff_zone_m = P_eff_for_m;
                }

                // Tabel21_1.t gives the month length used to turn a monthly power into energy. The
                // result goes to the annual total and to that month's slot.
                for (int i = 0; i < 12; i++)
                {
                    var maand = NEN7120.Tabel21_1.t(i + 1);
                    double E_Vi = NEN8088.Formules.E_V_el(P_eff_zone_m[i], f_T, maand, mVersie8088, Trace);
                    E_V += E_Vi;
                    E_V_mi[i] += E_Vi;
                }
            }

            return E_V;
        }

        private double Bepaal_P_eff_for_tot(DhRekenZoneOptieType RekenZoneType, DhVentilatieVoorzieningOptie VoorzieningOptie,
            double f_kan, RegelgevingTrace Trace)
        {
            // The value -1 marks the cache as empty. Once it is filled, later calls return the
            // stored sum whatever zone type, option or f_kan they pass.
            if (mP_eff_for_tot == -1)
            {
                mP_eff_for_tot = 0;
                for (int i = 0; i < RekenZoneType.RekenZones.Count; i++)
                {
                    DhRekenZoneVast RekenZone = RekenZoneType.RekenZones[i];
                    double q_g = RekenZone.q_g_spec;
                    double A_g_zone = RekenZone.GebruiksOppervlakte;
                    // Each zone's installed airflow comes from its own specific airflow and area,
                    // with the same f_kan for every zone.
                    double q_vInst = NEN8088.Formules.q_vInst_reken(f_kan, q_g, A_g_zone, Trace);
                    var IsLBK = VoorzieningOptie.IsLuchtBehandelingsKastVoorKoeling;
                    // The SEFP type depends only on the system type and the air-handling flag, so
                    // it is the same for every zone in the loop.
                    double SEFP_type = NEN8088.Formules.f_SEFP(VoorzieningOptie.VoorzieningType, false, IsLBK, Trace);
                    mP_eff_for_tot += NEN8088.Formules.P_eff_for(SEFP_type, q_vInst, Trace);
                }
            }
            return mP_eff_for_tot;
        }
        
        private double BepaalEnergiegebruikVerlichting(DhBranchBound Probleem, DhBranchBoundOplossing Oplossing, out double[] E_L_mi, RegelgevingTrace Trace)
        {
            // Sums the stored lighting consumption of every zone in the zone option type and
            // spreads it over the months in proportion to month length.
            E_L_mi = new double[12];

            var E_L = 0.0;

            // The zone option type is found through the start index of the RekenZone kind in the
            // option-type package. The cast requires that the slot holds a DhRekenZoneOptieType.
            var startvera = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.RekenZone);
            var rekenzonetype = (DhRekenZoneOptieType)Probleem.OptieTypes[startvera];
            foreach(var zone in rekenzonetype.RekenZones)
            {
                E_L += zone.EnergieVerbruikVerlichting;
            }
            
            // Example: a month whose t is one twelfth of t_an gets one twelfth of E_L. The monthly
            // values add up to E_L only if the twelve t values add up to t_an.
            for (int i = 0; i < 12; i++)
            {
                E_L_mi[i] += E_L * (NEN7120.Tabel21_1.t(i + 1)/NEN7120.Tabel21_1.t_an());
            }
            return E_L;
        }

        private double BepaalEnergiegebruikVentilatorZoneW(DhRekenZoneOptieType RekenZoneType, DhRekenZoneOptie RekenZoneOptie, DhRekenZoneVast RekenZone,
            DhVentilatieVoorzieningOptie VoorzieningOptie, DhVentilatieDistributieOptie DistributieOptie, DhGebouwOptie GebouwOptie, DhVerwarmingOpwekkerOptie VerwarmingOpwekkerOptie,
            DhOpenVerbrandingstoestelOptie OpenVerbrandingstoestelOptie,
            DhTapwaterOpwekkerOptie TapwaterOpwekkerOptie, DhTapwaterDistributieOptie TapwaterDistributie,
            DhTapwaterAfgifteOptie TapwaterAfgifte, DhDoucheWarmteTerugwinningOptie DoucheWTWOptie, DhZonneboilerOptie ZonneboilerOptie,
            GebruiksfunctieEnum Functie, double q_vInst, out double[] E_V_mi, RegelgevingTrace Trace)
        {
            // Fan energy for residential and education functions. It builds a twelve-month
            // mechanical airflow profile, finds its peak, derives a fan power from the
            // control-position tables, and scales the power per month by airflow relative to the
            // peak.
            E_V_mi = new double[12];
            double E_V = 0;

            double A_g_zone = RekenZone.GebruiksOppervlakte;
            if (A_g_zone <= 0)
                return 0;

            VentilatiesysteemEnum Systeem = VoorzieningOptie.VoorzieningType;
            if (Systeem != VentilatiesysteemEnum.Systeem_v)
            {
                double f_T = NEN8088.Tabel1.f_T(Functie);
                double q_ve_sys_max = 0;
                List<double> q_ve_sys_m = new List<double>();
                bool Meerlaags = false;
                
                // Only the Meerlaags output of the infiltration step is used, and it is needed
                // before the monthly airflow calls.
                Bereken_q_ve_inf(RekenZoneOptie, RekenZone, GebouwOptie, A_g_zone, Systeem, out Meerlaags, Trace);
                var q_ve_verbr_verwarming = OpenVerbrandingstoestelOptie.q_ve_verbr_verwarming;

                for (int maand = 1; maand <= 12; maand++)
                {
                    // Extra infiltration airflow and its factor are reset to 0 and 1 for every
                    // month, so no extra airflow is added.
                    double q_ve_inf_sys_add = 0;
                    double f_add_r = 1;
                    double q_ve_sys = Bereken_q_ve_sys(RekenZoneType, RekenZone,
                        VoorzieningOptie, DistributieOptie, GebouwOptie,
                        VerwarmingOpwekkerOptie,
                        TapwaterOpwekkerOptie, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie,
                        A_g_zone, maand, false, Meerlaags, Trace);
                    double q_ve_mech_sup_m = 0;
                    // Supply airflow counts only for systems vc and t. Exhaust airflow (below)
                    // counts only for vc and vt. Recirculation is computed for every system.
                    if (Systeem == VentilatiesysteemEnum.Systeem_vc || Systeem == VentilatiesysteemEnum.Systeem_t)
                    {
                        q_ve_mech_sup_m = NEN8088.Formules.q_ve_mech(q_ve_inf_sys_add, f_add_r, q_ve_sys, q_ve_verbr_verwarming, Trace);
                    }
                    double q_ve_mech_eta_m = 0;
                    if (Systeem == VentilatiesysteemEnum.Systeem_vc || Systeem == VentilatiesysteemEnum.Systeem_vt)
                    {
                        q_ve_mech_eta_m = NEN8088.Formules.q_ve_mech(q_ve_inf_sys_add, f_add_r, q_ve_sys, q_ve_verbr_verwarming, Trace);
                    }
                    double q_ve_mech_sys_recirc_m = NEN8088.Formules.q_ve_mech_recirc(q_ve_inf_sys_add, f_add_r, q_ve_sys, q_ve_verbr_verwarming, Trace);
                    // Each month's combined mechanical airflow is stored at index maand - 1, and
                    // q_ve_sys_max keeps the largest monthly value.
                    q_ve_sys_m.Add(NEN8088.Formules.q_ve_mech(q_ve_mech_sup_m, q_ve_mech_eta_m, q_ve_mech_sys_recirc_m, Trace));
                    q_ve_sys_max = Math.Max(q_ve_sys_m[maand - 1], q_ve_sys_max);
                }

                bool IsUtiliteit = !RekenZone.IsWoningbouw;
                List<double> f_regV_m = new List<double>();
                List<double> P_eff_nom_V = new List<double>();
                double FactorRegelSysteem = 0;
                // The control factor comes from the residential or the non-residential setting,
                // depending on the zone.
                if (RekenZone.IsWoningbouw)
                {
                    FactorRegelSysteem = VoorzieningOptie.FactorRegelSysteemWoningbouw;
                }
                else
                {
                    FactorRegelSysteem = VoorzieningOptie.FactorRegelSysteemUtiliteit;
                }
                var f_reg = NEN8088.Tabel3.f_reg(Systeem, IsUtiliteit);
                // The first argument is 0, the same value Bereken_q_ve_sys passes for its cooling
                // sum when cooling is off.
                var f_reg_sys = NEN8088.Formules.f_reg(0, FactorRegelSysteem, f_reg, Trace);

                List<double> q_v_r = new List<double>();
                List<double> f_T_Reg_r = new List<double>();
                // One airflow and one time fraction per control position, with the airflows
                // derived from the installed airflow q_vInst.
                for (int i = 1; i <= NEN8088.TabelC2.AantalRegelstanden(); i++)
                {
                    q_v_r.Add(NEN8088.TabelC2.q_v_r(i, q_vInst));
                    f_T_Reg_r.Add(NEN8088.TabelC2.f_T_Reg_r(i));
                }
                
                // When q_vInst is zero or negative, both the power list and the factor list stay
                // empty.
                if (q_vInst > 0)
                {

                    var P_eff = NEN8088.Formules.f_P_eff(f_reg_sys, q_v_r, f_T_Reg_r, q_vInst, Trace);
                    // With known nominal powers, each power gets an identical control factor, the
                    // effective fraction P_eff, so the two lists have equal length.
                    if (VoorzieningOptie.VermogensBekend)
                    {
                        P_eff_nom_V = VoorzieningOptie.NominaleVermogens;
                        for (int j = 0; j < P_eff_nom_V.Count; j++)
                        {
                            f_regV_m.Add(P_eff);
                        }
                    }
                    else
                    {
                        P_eff_nom_V = new List<double>();
                        f_regV_m = new List<double>();
                        var P_nom_el_V = 0.0;
                        var IsGelijkstroom = VoorzieningOptie.IsGelijkstroom;
                        var SFP_type = NEN8088.Tabel16.f_SFP(VoorzieningOptie.InstallatieJaar, IsGelijkstroom);
                        // Without known powers, one nominal electric power is estimated from the
                        // specific fan power and the peak monthly airflow.
                        P_nom_el_V = NEN8088.Formules.P_nom_el(SFP_type, q_ve_sys_max, f_T, Trace);
                        P_eff_nom_V.Add(P_nom_el_V);
                        f_regV_m.Add(P_eff);
                    }
                }

                // With no mechanical airflow in any month, nothing is added and the method returns
                // 0.
                if (q_ve_sys_max > 0)
                {
                    for (int i = 1; i <= 12; i++)
                    {
                        // Each month's power comes from that month's airflow relative to the peak
                        // together with the nominal powers and their control factors.
                        var P_eff_m = NEN8088.Formules.P_eff(q_ve_sys_m[i - 1], q_ve_sys_max, f_regV_m, P_eff_nom_V, Trace);
                        var maand = NEN7120.Tabel21_1.t(i);
                        double E_Vi = NEN8088.Formules.E_V_el(P_eff_m, f_T, maand, mVersie8088, Trace);
                        E_V += E_Vi;
                        E_V_mi[i - 1] += E_Vi;
                    }
                }
            }

            return E_V;
        }

        private double Bereken_q_ve_inf(DhRekenZoneOptie RekenZoneOptie, DhRekenZoneVast RekenZone, DhGebouwOptie GebouwOptie, double A_g_zone, VentilatiesysteemEnum Systeem,
            out bool Meerlaags, RegelgevingTrace Trace)
        {
            // Works out the infiltration airflow for the whole building and gives the zone its
            // share by area. The Meerlaags output reports whether the building has more than one
            // storey.
            double q_ve_inf = 0;

            var Uitvoering = GebouwOptie.GebouwType;
            var Dak = GebouwOptie.DakType;
            var Verdieping = GebouwOptie.VerdiepingType;
            var Gevel = GebouwOptie.GevelType;
            double L = GebouwOptie.Lengte;
            double B = GebouwOptie.Breedte;
            double H = GebouwOptie.Hoogte;
            var Bouwjaar = GebouwOptie.Bouwjaar;
            // A renovation year later than the construction year replaces it in the year-dependent
            // airtightness table.
            if(GebouwOptie.Renovatiejaar > Bouwjaar) 
                Bouwjaar = GebouwOptie.Renovatiejaar;

            // In a multi-storey building, a zone with floor surfaces is treated as an intermediate
            // storey and one without as the top storey.
            Meerlaags = Verdieping != VerdiepingEnum.Een_Laag;
            if (Meerlaags)
            {
                if (RekenZone.VloerVlakken.Count > 0)
                    Verdieping = VerdiepingEnum.Verdieping;
                else
                    Verdieping = VerdiepingEnum.Eindverdieping;
            }

            // With no dwelling type or no storey type, infiltration stays 0.
            if (Uitvoering != WoningtypeEnum.Geen && Verdieping != VerdiepingEnum.Geen)
            {

                double q_v10_spec;

                // The boolean result is not used here; only q_v10_spec is needed.
                Bepaal_q_v10_spec(RekenZoneOptie, Uitvoering, Dak, Verdieping, Bouwjaar, out q_v10_spec, Trace);

                var f_wind = NEN8088.Formules.f_wind(L, B, H, Trace);
                double f_type2 = NEN8088.Tabel9.f_type2(Verdieping, Dak, Gevel, mVersie8088);
                double f_inf_sys = NEN8088.Tabel10.f_inf(Systeem, mVersie8088);

                var A_g_woon = GebouwOptie.GebruiksOppervlakteWoningbouw;
                var A_g_util = GebouwOptie.GebruiksOppervlakteUtiliteit;
                var A_g_tot = (A_g_woon + A_g_util);

                // Example: building infiltration of 100 with a 50 m² zone in 200 m² total gives
                // 25. A zero total area leaves the result at 0.
                if (A_g_tot > 0)
                {
                    q_ve_inf = NEN8088.Formules.q_ve_inf(f_wind, f_type2, f_inf_sys, q_v10_spec, A_g_tot, mVersie8088, Trace);
                    q_ve_inf = q_ve_inf * (A_g_zone / A_g_tot);
                }
            }

            return q_ve_inf;
        }

        private bool Bepaal_q_v10_spec(DhRekenZoneOptie RekenZoneOptie, WoningtypeEnum Uitvoering, DaktypeEnum Dak, VerdiepingEnum Verdieping,
            int Bouwjaar, out double q_v10_spec, RegelgevingTrace Trace)
        {
            // A positive airtightness value entered in the zone option is used as given and the
            // method returns true. Otherwise the value is derived from dwelling type, roof, storey
            // and year tables, and the method returns false.
            q_v10_spec = RekenZoneOptie.SpecifiekeLuchtdoorlatendheid;

            if (q_v10_spec <= 0)
            {
                var f_type = NEN8088.Tabel12.f_type(Uitvoering, Dak, Verdieping);
                var f_jaar = NEN8088.Tabel11.f_jaar(Bouwjaar);
                var q_v10_spec_reken = NEN8088.Tabel12.q_v10_spec_reken(Verdieping, Dak);
                q_v10_spec = NEN8088.Formules.q_v10_spec(f_type, f_jaar, q_v10_spec_reken, Trace);
            }
            else
                return true;
            return false;
        }
        
        private double Bereken_q_ve_sys(DhRekenZoneOptieType RekenZoneType, DhRekenZoneVast RekenZone,
            DhVentilatieVoorzieningOptie VoorzieningOptie, DhVentilatieDistributieOptie DistributieOptie, DhGebouwOptie GebouwOptie,
            DhVerwarmingOpwekkerOptie VerwarmingOpwekkerOptie,
            DhTapwaterOpwekkerOptie TapwaterOpwekkerOptie, DhTapwaterDistributieOptie TapwaterDistributie,
            DhTapwaterAfgifteOptie TapwaterAfgifte, DhDoucheWarmteTerugwinningOptie DoucheWTWOptie, DhZonneboilerOptie ZonneboilerOptie,
            double A_g_zone, int Maand, bool Koeling, bool Meerlaags, RegelgevingTrace Trace)
        {
            // System airflow for one zone and month. It is built from airtightness, control and
            // system factors, the set-point factor and the specific airflow, and may be raised
            // when a heat-pump boiler needs air.
            double q_ve_sys = 0;

            var Systeem = VoorzieningOptie.VoorzieningType;
            var Utiliteit = !RekenZone.IsWoningbouw;
            var Luchtdichtheidsklasse = DistributieOptie.LuchtdichtheidsKlasse;
            var q_g = RekenZone.q_g_spec;
            double T_CinSum = 0;
            // When Koeling is false the cooling sum stays 0, which affects both the control factor
            // and the system factor below.
            if (Koeling)
                T_CinSum = NEN8088.Tabel14.T_sysC(Maand);
            
            double FactorRegelSysteem = 0;
            if (Utiliteit)
            {
                FactorRegelSysteem = VoorzieningOptie.FactorRegelSysteemUtiliteit;
            }
            else
            {
                FactorRegelSysteem = VoorzieningOptie.FactorRegelSysteemWoningbouw;
            }
            double CfReg = NEN8088.Tabel3.f_reg(Systeem, Utiliteit);
            var f_sys_C_max = NEN8088.Tabel2.f_sys(Systeem);
            var f_regC = NEN8088.Tabel3.f_sys(Systeem, Utiliteit);

            double f_kan = NEN8088.Tabel4.f_kan(Luchtdichtheidsklasse);
            var f_reg = NEN8088.Formules.f_reg(T_CinSum, FactorRegelSysteem, CfReg, Trace);
            var f_sysC = NEN8088.Formules.f_sys(T_CinSum, f_sys_C_max, f_regC, Trace);
            var f_T_set = RekenZone.f_T;
            double q_ve_sys_reken = 0;
            // Non-residential zones use the area-based formula. A residential zone in a woongebouw
            // uses the variant with the number of dwelling units; other residential zones pass the
            // building's residential area instead.
            if (Utiliteit)
            {
                q_ve_sys_reken = NEN8088.Formules.q_ve_sys_reken(f_kan, f_reg, f_sysC, f_T_set, q_g, A_g_zone, Trace);
            }
            else if (GebouwOptie.IsWoonGebouw)
            {
                var x  = RekenZone.AantalWoonEenheden;
                q_ve_sys_reken = NEN8088.Formules.q_ve_sys_reken_woongebouw(f_kan, f_reg, f_sysC, f_T_set, q_g, A_g_zone, x, Trace);
            }
            else
                q_ve_sys_reken = NEN8088.Formules.q_ve_sys_reken(f_kan, f_reg, f_sysC, f_T_set, q_g, A_g_zone, GebouwOptie.GebruiksOppervlakteWoningbouw, Trace);

            var q_ve_mech = 0.0;
            // Mechanical airflow is fixed at 0 before deriving the system airflow.
            q_ve_sys = NEN8088.Formules.q_ve_sys(q_ve_sys_reken, q_ve_mech, Trace);

            if (TapwaterOpwekkerOptie.IsWarmtePompBoiler)
            {
                var q_ve_hp_min = NEN7120.Formules.q_ve_hp(A_g_zone, Trace);

                // Only when the heat pump's minimum airflow exceeds the computed system airflow is
                // the hot-water chain run to find the monthly heat-pump running time.
                if (q_ve_hp_min > q_ve_sys)
                {
                    double F_dis_an, F_em_an, F_gen_an;

                    // The out arguments line up by position: F_dis_an receives the annual summed
                    // delivered energy, F_em_an receives the generation efficiency, and F_gen_an
                    // receives the heat-pump energy fraction.
                    var Energiebehoefte = BepaalGeleverdeEnergieWarmtapwater(RekenZoneType, GebouwOptie,
                        VerwarmingOpwekkerOptie, TapwaterOpwekkerOptie, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie,
                        ZonneboilerOptie, out F_dis_an, out F_em_an, out F_gen_an, Trace);
                    double t_m = NEN7120.Tabel21_1.t(Maand);
                    var P_hp_max = NEN7120.Formules.P_hp_max(1.205, 1008, q_ve_hp_min, 20, 3, Trace);
                    double t_hp_on = 0;

                    // If the fraction, the month length or the efficiency is not positive, the
                    // running time stays 0.
                    if (F_gen_an > 0 && t_m > 0 && F_em_an > 0)
                    {
                        t_hp_on = NEN7120.Formules.f_T_hp_on(Energiebehoefte[Maand - 1], F_gen_an, t_m, P_hp_max, F_em_an, Trace);
                    }

                    double q_ve_sys_max = q_ve_sys;
                    // The result combines the running time, the original airflow and the heat
                    // pump's minimum airflow.
                    q_ve_sys = NEN8088.Formules.q_ve_sys_over(t_hp_on, q_ve_sys_max, q_ve_hp_min, Trace);
                }
            }
            return q_ve_sys;
        }

        private double BepaalEnergiegebruikVentilatorZoneU(DhRekenZoneVast RekenZone,
            DhVentilatieVoorzieningOptie VoorzieningOptie, DhVentilatieDistributieOptie DistributieOptie, GebruiksfunctieEnum Functie, double q_vInst, double P_eff_for_tot, out double[] E_V_mi, RegelgevingTrace Trace)
        {
            // Fan energy for non-residential functions: one constant zone power is applied to
            // every month, so monthly values differ only through month length.
            E_V_mi = new double[12];
            double E_V = 0;

            double f_V = 0;
            var f_T = NEN8088.Tabel1.f_T(Functie);
            // The f_V output is not used further here.
            var P_eff_zone = Bepaal_Peff_zone(RekenZone, VoorzieningOptie, DistributieOptie, q_vInst, P_eff_for_tot, out f_V, Trace);

            for (int i = 1; i <= 12; i++)
            {
                var t_m = NEN7120.Tabel21_1.t(i);
                var E_Vi = NEN8088.Formules.E_V_el(P_eff_zone, f_T, t_m, mVersie8088, Trace);
                E_V += E_Vi;
                E_V_mi[i - 1] += E_Vi;
            }

            return E_V;
        }

        private double Bepaal_Peff_zone(DhRekenZoneVast RekenZone, DhVentilatieVoorzieningOptie VoorzieningOptie, DhVentilatieDistributieOptie DistributieOptie,
            double q_vInst, double P_eff_for_tot, out double f_V, RegelgevingTrace Trace)
        {
            // Fan power for a non-residential zone. It returns the estimated power, or the
            // measured working power shared in proportion to this zone's share of the zone-type
            // total, and also returns a factor f_V.
            f_V = 0;
            var P_eff_zone = 0.0;
            var f_recircWTW = VoorzieningOptie.FactorRecirculatie;

            var A_g_zone = RekenZone.GebruiksOppervlakte;
            var Systeem = VoorzieningOptie.VoorzieningType;
            // A zone without area or without a ventilation system gets power 0 and f_V 0.
            if (A_g_zone <= 0 || Systeem == VentilatiesysteemEnum.Geen)
                return 0;

            if (Systeem != VentilatiesysteemEnum.Systeem_v)
            {
                var IsLBK_BinK = VoorzieningOptie.IsLuchtBehandelingsKastVoorKoeling;
                var P_eff_for = NEN8088.Formules.P_eff_for(NEN8088.Formules.f_SEFP(Systeem, false, IsLBK_BinK, Trace), q_vInst, Trace);
                if (VoorzieningOptie.VermogensBekend)
                {
                    List<double> f_regV = VoorzieningOptie.FactorsRegelingVentilator;
                    var P_eff_W_zone = NEN8088.Formules.P_eff_werk(VoorzieningOptie.NominaleVermogens, f_regV, mVersie8088, Trace);
                    // The measured working power is rounded by AfrondenVolgensBijlageJNaarBoven
                    // before it is split by the ratio of this zone's estimate to the zone-type
                    // total.
                    P_eff_zone = NEN8088.Formules.P_eff_zone(NEN7120.Extensions.AfrondenVolgensBijlageJNaarBoven(P_eff_W_zone), P_eff_for, P_eff_for_tot, Trace);
                }
                else
                {
                    P_eff_zone = P_eff_for;
                }
            }
            
            // f_V is 0.5 for a t system without an air-handling unit, or 0.3 when powers are not
            // known. A vc system with heat recovery and no air-handling unit gets 0.6, or 0.8 when
            // the recirculation factor is positive. All other cases keep 0.
            if (Systeem == VentilatiesysteemEnum.Systeem_t)
            {
                if (!VoorzieningOptie.IsLuchtBehandelingsKast)
                {
                    f_V = 0.5;
                    if (!VoorzieningOptie.VermogensBekend)
                    {
                        f_V = 0.3;
                    }
                }
            }
            else if(Systeem == VentilatiesysteemEnum.Systeem_vc)
            {
                if(VoorzieningOptie.HeeftWarmteTerugwinning && !VoorzieningOptie.IsLuchtBehandelingsKast)
                {
                    f_V = 0.6;
                    if (f_recircWTW > 0)
                    {
                        f_V = 0.8;
                    }
                }
            }
            return P_eff_zone;
        }

        private List<double> BepaalGeleverdeEnergieWarmtapwater(DhRekenZoneOptieType RekenZoneType, DhGebouwOptie GebouwOptie,
            DhVerwarmingOpwekkerOptie VerwarmingOpwekker, DhTapwaterOpwekkerOptie TapwaterOpwekker, DhTapwaterDistributieOptie TapwaterDistributie,
            DhTapwaterAfgifteOptie TapwaterAfgifteOptie, DhDoucheWarmteTerugwinningOptie DoucheWTWOptie, DhZonneboilerOptie ZonneboilerOptie,
            out double Q_dis_nren_an, out double n_gen, out double F_gen, RegelgevingTrace Trace)
        {
            // Builds the twelve monthly tap-water demands, turns them into delivered energy, and
            // returns that list. The annual sum, the generation efficiency and the heat-pump
            // fraction go out as by-products.
            var EnergieBehoefte = new List<double>();
            Q_dis_nren_an = 0;

            var Q_em_m = new List<double>();
            for (int i = 1; i <= 12; i++)
            {
                Q_em_m.Add(Bereken_Q_em(RekenZoneType, GebouwOptie, TapwaterAfgifteOptie, DoucheWTWOptie, i, Trace));
            }

            EnergieBehoefte = BerekenGeleverdeEnergieTapwater(RekenZoneType, VerwarmingOpwekker, ZonneboilerOptie,
                TapwaterOpwekker, TapwaterDistributie,
                Q_em_m, Trace);
            Q_dis_nren_an = EnergieBehoefte.Sum();

            double F_hp_used = 1;
            double Fz = 0;
            // The heat-pump fraction comes from the annual delivered energy; the solar part Fz is
            // not used.
            BepaalEnergieFractieTapwater(TapwaterOpwekker, TapwaterDistributie, Q_dis_nren_an, out F_hp_used, out Fz, Trace);
            F_gen = F_hp_used;

            // The generation efficiency is based on the same annual total.
            n_gen = BepaalOpwekkingsrendementTapwater(TapwaterOpwekker, Q_dis_nren_an);

            return EnergieBehoefte;
        }

        private double Bereken_Q_em(DhRekenZoneOptieType RekenZoneType, DhGebouwOptie GebouwOptie, DhTapwaterAfgifteOptie TapwaterAfgifte, DhDoucheWarmteTerugwinningOptie DoucheWTWOptie, int Maand, RegelgevingTrace Trace)
        {
            // Monthly tap-water heat demand at the tap for every zone of the zone type, including
            // pipe efficiency, distribution fractions and any shower heat-recovery credit.
            var t_m = NEN7120.Tabel21_1.t(Maand);
            var t_an = NEN7120.Tabel21_1.t_an();
            double Q_b_f_tot = 0;
            double Q_b_wo_tot = 0;
            double C_Rmax = NEN7120.Tabel19_8.C_nd_sh_max;
            var n_dist_f_l = new List<double>();
            var Q_nd_i = new List<double>();
            var n_em_Wo = new List<double>();

            // Each zone adds one entry to each of the three lists, so their positions match zone
            // order.
            foreach (DhRekenZoneVast RekenZone in RekenZoneType.RekenZones)
            {
                bool Woningbouw = RekenZone.IsWoningbouw;
                var n_dis_W_l = 1.0;

                double Q_nd = 0;
                if (Woningbouw)
                {
                    var A = RekenZone.GebruiksOppervlakte;

                    if (A > 0)
                    {
                        // With mEzie set, residential demand comes from the zone's hot-water use,
                        // scaled by its share of the building's residential area and by month
                        // length relative to the year.
                        if (mEzie)
                        {
                            var q_tap_wo_d = RekenZone.GebruikWarmWater;
                            Q_nd = ((4.18 * 1000000 * q_tap_wo_d) * 50 / 1000000.0) * (A / GebouwOptie.GebruiksOppervlakteWoningbouw) * (t_m / t_an);
                        }
                        else
                        {
                            // Otherwise a fixed specific demand per m² with factor 1 is scaled by
                            // area and month fraction.
                            var Q_nd_spec = 3081;
                            var f_wo = 1;
                            Q_nd = NEN7120.Formules.Q_nd(Q_nd_spec, f_wo, A, t_m, t_an, Trace);
                        }
                    }
                }
                else
                {
                    var GFs = new List<double>();
                    var Opps = new List<double>();

                    // For non-residential zones, each function not on the ignore list adds its
                    // specific demand and area. C_Rmax is lowered to the smallest shower
                    // coefficient among those functions.
                    for (int i = 0; i < RekenZone.GebruiksFuncties.Count; i++)
                    {
                        GebruiksfunctieEnum Functie = RekenZone.GebruiksFuncties[i];
                        if (!NEN7120.Berekening.TeNegerenGebruiksfuncties().Contains(Functie))
                        {
                            var A = RekenZone.GebruiksFunctieOppervlaktes[i];

                            GFs.Add(NEN7120.Tabel19_1.Q_nd_spec(Functie));
                            Opps.Add(A);

                            if (C_Rmax > NEN7120.Tabel19_8.C_nd_sh(Functie)) C_Rmax = NEN7120.Tabel19_8.C_nd_sh(Functie);
                        }
                    }
                    Q_nd = NEN7120.Formules.Q_nd(GFs, Opps, t_m, t_an, Trace);
                }
                if (Woningbouw)
                {
                    // Zone average pipe lengths take priority. A non-positive value falls back to
                    // the tap-water outlet option.
                    var len_K = RekenZone.GemiddeldeLeidinglengteBadkamer;
                    var len_B = RekenZone.GemiddeldeLeidinglengteKeuken;
                    if (len_K <= 0)
                    {
                        len_K = TapwaterAfgifte.LeidingLengteBadkamer;
                    }
                    if (len_B <= 0)
                    {
                        len_B = TapwaterAfgifte.LeidingLengteKeuken;
                    }
                    var n_em_Wo_k = 0.0;
                    var n_em_Wo_B = 0.0;
                    var d = TapwaterAfgifte.DiameterLeiding;
                    // When neither length is positive, fixed efficiencies are used, with a higher
                    // kitchen value for the two smallest diameter classes. Otherwise the table
                    // lookups are used.
                    if (len_B <= 0 && len_K <= 0)
                    {
                        n_em_Wo_k = 0.86;
                        n_em_Wo_B = 0.36;
                        if (d == NEN7120Data.LeidingDiameterEnum.d1_tot_22 || d == NEN7120Data.LeidingDiameterEnum.d22_tot_28)
                        {
                            n_em_Wo_B = 0.48;
                        }
                    }
                    else
                    {
                        n_em_Wo_k = NEN7120.Tabel19_2.n_em_b(len_K);
                        n_em_Wo_B = NEN7120.Tabel19_2.n_em_k(len_B, d);
                    }

                    // Lengths above 0.001 count as present. With only the bathroom length the
                    // distribution fraction becomes 0.8; with only the kitchen length it becomes
                    // 0.2; with both or neither it stays 1.
                    var f_BK1 = len_K > 0.001;
                    var f_BK2 = len_B > 0.001;
                    var IsBK1_max = 0.8;
                    var IsBK2_max = 0.2;
                    if (f_BK1 && !f_BK2)
                    {
                        n_dis_W_l = IsBK1_max;
                    }
                    else if (!f_BK1 && f_BK2)
                    {
                        n_dis_W_l = IsBK2_max;
                    }

                    var n_em_WoW = NEN7120.Formules.n_em(IsBK1_max, n_em_Wo_k, IsBK2_max, n_em_Wo_B, f_BK1, f_BK2, Trace);

                    n_em_Wo.Add(n_em_WoW);
                }
                else
                {
                    //Utili
                    double n_em_U = NEN7120.Tabel19_3.n_em(TapwaterAfgifte.LeidingLengteUtiliteit);
                    n_em_Wo.Add(n_em_U);
                }
                n_dist_f_l.Add(n_dis_W_l);
                Q_nd_i.Add(Q_nd);
                if (Woningbouw)
                {
                    // A residential zone sets C_Rmax to the Woonfunctie coefficient, overriding
                    // lower values from earlier zones. The final value therefore depends on zone
                    // order.
                    C_Rmax = NEN7120.Tabel19_8.C_nd_sh(GebruiksfunctieEnum.Woonfunctie);
                    Q_b_wo_tot += Q_nd; // over meerdere woonfuncties
                }
                else
                {
                    Q_b_f_tot += Q_nd;
                }
            }

            double Q_rcdWo = 0;
            double Q_rcdF = 0;
            //warmteterug wijze dan beschijbaar
            if (DoucheWTWOptie.AansluitWijze != DrainWaterHeatRecoveryWijzeType.Geen)
            {
                // Recovered shower heat is computed separately for the residential and the
                // non-residential demand totals, with the same efficiency, C_Rmax and connection
                // coefficient.
                var eta_DWHR = DoucheWTWOptie.Rendement;
                var C_rcd_sh_rcd_conf = NEN7120.Tabel19_9.C_sh_rcd_conf(DoucheWTWOptie.AansluitWijze);
                Q_rcdWo = NEN7120.Formules.Q_rcd(C_Rmax, Q_b_wo_tot, eta_DWHR, 0.9, C_rcd_sh_rcd_conf, Trace);
                Q_rcdF = NEN7120.Formules.Q_rcd(C_Rmax, Q_b_f_tot, eta_DWHR, 0.9, C_rcd_sh_rcd_conf, Trace);
            }

            // Combines the per-zone demands, distribution fractions and efficiencies with both
            // recovery amounts into the month's emission demand.
            return NEN7120.Formules.Q_em(n_dist_f_l, Q_nd_i, n_em_Wo, Q_rcdWo, Q_rcdF, Trace);
        }
    }

}
