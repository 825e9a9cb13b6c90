/*
 * Computes the building-physics inputs of a monthly energy calculation for one zone. These are the
 * ground heat-loss coefficients of a floor (including the crawl-space case), the summed solar
 * gains over window, facade, roof, door and panel surfaces, a window U value with a default spacer
 * psi, a curtain reduction factor, the internal heat capacity, and the thermostat setback hours
 * and days. Most methods choose between values entered on the zone and table defaults, depending
 * on the instance flag mEzie. The solar and floor paths also branch on mVersie7120, mNEN1068_2012
 * and mUitgebreidRekenen. Solar gains read the instance's mKlimaatData per month, and the results
 * are written to the passed RegelgevingTrace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Regelgeving.NEN7120Data;
using Regelgeving.NEN7120;
using Regelgeving.NEN8088;
using Regelgeving.NEN1068;
using DhOplosser;
using DhGeometrie;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DBBCommon;


namespace Regelgeving.EPGOptimalisatie
{
    public partial class SelvaToOptimalisatie : DhOplosser.DhBranchBound
    {
        /// <summary>
        /// Produces four outputs. U_fl is the combined floor U value, H_g is the steady ground
        /// heat-loss coefficient, and H_pi and H_pe are the inner and outer periodic coefficients.
        /// The floor's width B_f comes from its area and perimeter sum. Equivalent thicknesses come
        /// from the Rc of the chosen floor options, with the fixed value RBw = 2 passed to every
        /// formula. A crawl space adds an extra layer of wall, floor and ventilation terms. H_g,
        /// H_pi and H_pe are only set when the floor does not border outside air.
        /// </summary>
        private void BepaalWarmteverliescoefficientenVloer(DhVloerVlakVast VloerVlak, List<DhVloerIsolatieOptie> VloerOpties, double D_U_for,
                                                            out double H_g, out double H_pi, out double H_pe,
                                                            out double U_fl,
                                                            RegelgevingTrace Trace)
        {

            // Every output is zeroed first, so the early return and the Buitenlucht case both
            // leave callers with zeros rather than unassigned values.
            H_g = 0;
            H_pi = 0;
            H_pe = 0;
            U_fl = 0;

            List<double> reken_perim_lengtes = VloerVlak.PerimeterLengtes;
            List<double> reken_perim_psi_w = VloerVlak.PerimeterPsiWaardes;

            // A floor without any perimeter length returns all zeros, so B_f, which is computed
            // from the perimeter sum, is never evaluated for it.
            if (reken_perim_lengtes.Sum() <= 0)
            {
                return;
            }

            double B_f = Formules2012.B_f(VloerVlak.AMidden, reken_perim_lengtes.Sum(), Trace);

            //2012: als laagste punt onder het maaiveld ligt, is dit te gebruiken voor het bepalen van de invloed van de aangrenzende terreinen.
            double B_f_for = 0;
            // B_f_for is the depth below ground level as a positive number. For example,
            // HoogteTovMaaiveld = -1.5 gives 1.5, while a floor at or above ground keeps 0.
            if (VloerVlak.HoogteTovMaaiveld < 0) { B_f_for = -VloerVlak.HoogteTovMaaiveld; }
            //end 2012

            double U_f = VloerVlak.GeefUWaarde(VloerOpties, this.mNEN1068_2012, this.mVersie7120);

            //2012: bepaal de relevante RC-waarde
            double RC_vloer = VloerVlak.GeefRCWaarde(VloerOpties);

            //end 2012

            //2012: bepaal de equivalente dikte van het draagconstructiedeel
            double d_bw = VloerVlak.d_bw;
            double RBw = 2;
            // d_f_eq depends on the Rc of the selected floor options, so it changes per option
            // combination. Later it feeds U_for and, outside the crawl-space case, H_pi and H_pe.
            double d_f_eq = Formules2012.d_f_eq(d_bw, RBw, VloerVlak.Rsi, RC_vloer, VloerVlak.Rse, Trace);


            // Rf is only accumulated in the crawl-space branch. There it holds d_bw plus the crawl
            // floor's equivalent thickness and is used for U_for_kr, U_kw_gr and H_pe.
            double Rf = 0;
            //2012: bepaal de equivalente dikte voor wanden tegen de grond
            d_bw = VloerVlak.d_bw;
            // d_bw_eq starts as the floor's stored value and is recomputed for a crawl space. The
            // below-ground H_pi and H_pe formulas use it.
            double d_bw_eq = VloerVlak.d_bw_eq;
            // U_for is the ground-floor U value without crawl-space effects. Outside the
            // crawl-space branch it becomes U_fl directly.
            double U_for = Formules2012.U_f(RBw, B_f, d_f_eq, B_f_for, Trace);

            //end 2012

            //2012: Aangepast voor kruipruimte
            double U_f_add = 0;
            double U_x_add = 0;
            // In the crawl-space branch, B_f_for is replaced by the crawl-space floor depth, so
            // the above-ground shortcut for B_f_for no longer applies there.
            if (VloerVlak.Begrenzing == BegrenzingTypeEnum.KruipruimteAanwezig)
            {
                //2012
                B_f_for = VloerVlak.Kruipruimte_z_Vloer;
                // Rsi-waarde mag zonder meer aangenomen worden
                double RSi_w_kr_intern = 0.13;
                // The crawl-space walls use fixed surface resistances of 0.13 inside and 0.04
                // outside, both for the wall-to-ground thickness and for the air-exposed wall U
                // value.
                double RSe_w_kr_extern = 0.04;
                //hieronder bepaal ik de d_bw_eq van de wand zonder de kruipruimtevloer eraan mee te tellen
                d_bw_eq = Formules2012.d_bw_eq(RBw, RSi_w_kr_intern, VloerVlak.KruipruimteWandGrondRc, RSe_w_kr_extern, null);

                // bepaal de equivalente dikte van de constructie van de kruipruimtevloer
                double d_vl_eq = Formules2012.d_bw_eq(RBw, VloerVlak.KruipruimteVloerRsi, VloerVlak.KruipruimteVloerRc, VloerVlak.KruipruimteVloerRse, null);
                double U_kr_vl = SelvaToAlgemeen.BepaalUWaardeConstructie(VloerVlak.KruipruimteVloerRc,
                                                                        VloerVlak.KruipruimteVloerRsi,
                                                                        VloerVlak.KruipruimteVloerRse,
                                                                        this.mNEN1068_2012);
                // When the crawl floor's equivalent thickness comes out non-positive, it is
                // recomputed with Rc 0, so only the surface resistances count toward Rf.
                if (d_vl_eq <= 0)
                {
                    d_vl_eq = Formules2012.d_bw_eq(RBw, VloerVlak.KruipruimteVloerRsi, 0, VloerVlak.KruipruimteVloerRse, null);
                }

                //tel d_bw en d_vl_eq bij elkaar op
                Rf += (d_bw + d_vl_eq);
                //end 2012

                //kelderwand constructiedeel
                double U_kw = 0; //kelderwand met lucht buiten de kruipruimte
                // U_kw stays 0 when there is no air-exposed crawl-space wall area, and that 0 is
                // what U_x_T receives.
                if (VloerVlak.KruipruimteWandLuchtA > 0)
                {
                    U_kw = SelvaToAlgemeen.BepaalUWaardeConstructie(VloerVlak.KruipruimteWandLuchtRc,
                                                                  RSi_w_kr_intern,
                                                                  RSe_w_kr_extern,
                                                                  this.mNEN1068_2012);

                }

                //kelderwand tegen grond
                if (VloerVlak.KruipruimteWandGrondA > 0)
                {
                    SelvaToAlgemeen.BepaalUWaardeConstructie(VloerVlak.KruipruimteWandGrondRc,
                                                                  RSi_w_kr_intern,
                                                                  RSe_w_kr_extern,
                                                                  this.mNEN1068_2012);

                }

                //end 2012

                double U_for_kr = Formules2012.U_f(RBw, B_f, Rf, B_f_for, Trace);

                double A_kr_vl = VloerVlak.KruipruimteVloerA;
                // U_kw_gr is the U value of the crawl wall against the ground. It uses the crawl
                // floor depth, the wall's own equivalent thickness and the summed Rf.
                double U_kw_gr = Formules2012.U_bw(RBw, VloerVlak.Kruipruimte_z_Vloer, d_bw_eq, Rf, Trace);
                double A_kw_gr = VloerVlak.KruipruimteWandGrondA;

                // Area-weights the crawl floor and its ground-contact walls into one crawl-space U
                // value.
                double U_fl_kr = Formules2012.U_g(U_for_kr, A_kw_gr, U_kw_gr, A_kr_vl, Trace);

                // The transmission term through air-exposed crawl walls is spread over the floor's
                // perimeter sum and width B_f.
                double U_x_kr = Formules2012.U_x_T(VloerVlak.KruipruimteWandLuchtA, reken_perim_lengtes.Sum(), U_kw, B_f, Trace);

                // door ventilatie
                U_x_add = Formules2012.U_x_V(VloerVlak.Epsilon, 5, 0.05, B_f, Trace);
                // U_f_add combines the wall transmission term with the ventilation term from the
                // crawl space's Epsilon. It is reused by H_pi and H_pe below.
                U_f_add = Formules2012.U_x(U_x_kr, U_x_add, Trace);
                // U_for is replaced by the floor's own U value from the chosen options before
                // combining. H_pi and H_pe in the crawl-space case also read this replaced value.
                U_for = U_f;
                U_fl = Formules2012.U_fl(U_for, U_fl_kr, U_f_add, Trace);

            }
            else
            {
                // Without a crawl space, the floor's U value is the ground formula result from
                // above.
                U_fl = U_for;
            }

            //end 2012

            if (VloerVlak.Begrenzing != BegrenzingTypeEnum.Buitenlucht)
            {

                // mUitgebreidRekenen selects the detailed H_g, which takes each perimeter segment
                // with its own psi value. Otherwise a summary H_g_for is used, with the perimeter
                // total and D_U_for.
                if (this.mUitgebreidRekenen)
                {
                    // Below ground, the wall-to-ground area and U value are passed as well, so
                    // basement walls add to H_g.
                    if (VloerVlak.HoogteTovMaaiveld < 0) // beneden maaiveld
                    {
                        H_g = Formules2012.H_g(VloerVlak.AMidden, U_fl, reken_perim_lengtes, reken_perim_psi_w,
                                                 VloerVlak.WandGrondA,
                                                 VloerVlak.WandGrondU,
                                                 Trace);
                    }
                    else
                    {
                        H_g = Formules2012.H_g(VloerVlak.AMidden, U_fl, reken_perim_lengtes, reken_perim_psi_w, Trace);
                    }

                }
                else
                {
                    if (VloerVlak.HoogteTovMaaiveld < 0) // beneden maaiveld
                    {
                        H_g = Formules2012.H_g_for(VloerVlak.AMidden, U_fl, reken_perim_lengtes.Sum(),
                                                       VloerVlak.WandGrondA,
                                                       VloerVlak.WandGrondU,
                                                       D_U_for,
                                                       Trace);
                    }
                    else
                    {
                        H_g = Formules2012.H_g_for(VloerVlak.AMidden, U_fl, reken_perim_lengtes.Sum(), Trace);
                    }
                }

                // Bi_p is a fixed 3.0 for every periodic coefficient below.
                double Bi_p = 3.0;
                // There are three periodic variants. Crawl space uses U_for, U_f_add and Rf. Below
                // ground uses wall area and d_bw_eq. Otherwise only the floor's d_f_eq is used.
                if (VloerVlak.Begrenzing == BegrenzingTypeEnum.KruipruimteAanwezig)
                {
                    H_pi = Formules2012.H_pi(VloerVlak.AMidden, U_for, RBw, Bi_p, U_f_add, Trace);
                    H_pe = Formules2012.H_pe(U_for, reken_perim_lengtes.Sum(), RBw, Bi_p, Rf, U_f_add, VloerVlak.AMidden, Trace);
                }
                else
                {
                    if (VloerVlak.HoogteTovMaaiveld < 0) // beneden maaiveld
                    {
                        double A_gr = VloerVlak.WandGrondA;
                        H_pi = Formules2012.H_pi(VloerVlak.AMidden, RBw, d_f_eq, Bi_p, A_gr, d_bw_eq, Trace);
                        H_pe = Formules2012.H_pe(reken_perim_lengtes.Sum(), RBw, B_f_for, Bi_p, d_bw_eq, d_f_eq, Trace);
                    }
                    else
                    {
                        H_pi = Formules2012.H_pi(VloerVlak.AMidden, RBw, d_f_eq, Bi_p, Trace);
                        H_pe = Formules2012.H_pe(reken_perim_lengtes.Sum(), RBw, d_f_eq, Bi_p, Trace);
                    }
                }
            }
        }


        /// <summary>
        /// Computes the reduction factor as 1 minus PercOpen/100 times a glass-share-weighted mix
        /// of 0.15, 0.10 and 0.05. For example, PercOpen 100 with 50 single and 50 double gives a
        /// weight of 0.125 and a result of 0.875. PercOpen 50 with only single glass gives 0.925.
        /// </summary>
        private double BepaalReductiefactorGordijnen(double PercOpen, double PercBlankEnkelGlas, double PercBlankDubbelGlas, double PercWarmteRefGlas)
        {
            //reductie-factor gordijnen F_sol,shut
            double F_sol_sh = 1;
            // When all glass shares are zero, the weighted mean is skipped (its denominator would
            // be zero) and the factor stays 1.
            if (PercBlankEnkelGlas + PercBlankDubbelGlas + PercWarmteRefGlas > 0)
            {
                F_sol_sh = 1 - PercOpen * ((PercBlankEnkelGlas * 0.15 + PercBlankDubbelGlas * 0.10 + PercWarmteRefGlas * 0.05) / (PercBlankEnkelGlas + PercBlankDubbelGlas + PercWarmteRefGlas)) / 100;
            }

            return F_sol_sh;
        }

        /// <summary>
        /// Residential zones take the table value for their building type. Other zones parse the
        /// building-type string into floor area, a heavy flag and a concrete-core-activation flag
        /// (BTA). When that parse returns false, the result stays 0.
        /// </summary>
        private double BepaalInterneWarmtecapaciteit(DhRekenZoneVast RekenZone)
        {
            double q_iint = 0;
            Boolean woningbouw = RekenZone.IsWoningbouw;
            string bouwtype = RekenZone.BouwType;
            if (woningbouw)
            {
                q_iint = Tabel12_1.D_m(Berekening.VanStringNaarBouwtype(bouwtype));
            }
            else
            {
                double vloeroppervlak = 0;
                Boolean zwaar = true;
                Boolean BTA = false;
                bool isBouwtypeUtility = Berekening.VanStringNaarBouwtypeEigenschappen(bouwtype, out vloeroppervlak, out zwaar, out BTA);

                if (isBouwtypeUtility)
                {
                    // Concrete core activation takes precedence over the floor-area and
                    // heavy-construction lookup.
                    if (BTA == true)
                    {
                        q_iint = Tabel12_2.D_m_betonkernactivering();
                    }
                    else
                    {
                        q_iint = Tabel12_2.D_m(vloeroppervlak, zwaar);
                    }
                }
            }

            return q_iint;
        }


        /// <summary>
        /// Returns daily hours at the lowered temperature. With mEzie, cooling uses the cooling
        /// generator's daily use (0 when no generator is given) and heating uses the zone's night
        /// setback. Without mEzie, the table is read by main use function for both cases.
        /// </summary>
        private double BepaalUrenThermostaatOmlaag(DhRekenZoneVast RekenZone, DhVerwarmingOpwekkerOptie VerwarmingOpwekker, DhKoelingOpwekkerOptie KoelingOpwekker, bool Koeling)
        {
            double t_hr_daymax_low_h = 0;                                 //Dagelijkse gebruiksduur van de laagste temperatuurwaarde voor het woonvertrek [h]
            if (this.mEzie)
            {
                if (Koeling)
                {
                    if (KoelingOpwekker != null)
                    {
                        t_hr_daymax_low_h = KoelingOpwekker.DagelijksGebruik;
                    }
                }
                else
                {
                    t_hr_daymax_low_h = RekenZone.NachtVerlagingThermostaat;    //Dagelijkse gebruiksduur van de laagste temperatuurwaarde voor het woonvertrek [h]
                }
            }
            else
            {
                t_hr_daymax_low_h = Tabel13_2.t_hr_low(RekenZone.HoofdGebruiksFunctie);
            }

            return t_hr_daymax_low_h;
        }


        /// <summary>
        /// Zone-entered setback days are only used with mEzie in heating. Cooling, and every case
        /// without mEzie, reads the table by main use function.
        /// </summary>
        private double BepaalDagenThermostaatOmlaag(DhRekenZoneVast RekenZone, bool Koeling)
        {
            double t_day_low = 0;
            if (this.mEzie && !Koeling)
            {
                t_day_low = RekenZone.ThermostaatVerlaging;
            }
            else
            {
                t_day_low = Tabel13_2.t_day_low(RekenZone.HoofdGebruiksFunctie);
            }
            return t_day_low;
        }


        /// <summary>
        /// With mEzie the zone's own fraction is used; otherwise the fixed 0.50 applies.
        /// </summary>
        private double BepaalFractieMatigVerwarmd(DhRekenZoneVast RekenZone)
        {
            double F_m = 0;
            if (this.mEzie)
            {
                F_m = RekenZone.FractieMatigVerwarmd;
            }
            else
            {
                F_m = 0.50;
            }

            return F_m;
        }


        /// <summary>
        /// With mEzie, the open-interior-doors correction scales 8.0 on top of 2.0. For example, a
        /// correction of 0.5 gives 6.0. Without mEzie the value is always 2.0.
        /// </summary>
        private double BepaalInterneWarmteovergangscoefficient(DhRekenZoneVast RekenZone)
        {
            double h_r_i = 0;
            if (this.mEzie)
            {
                h_r_i = 2.0 + RekenZone.CorrectieFactorBinnendeurenOpen * 8.0;
            }
            else
            {
                h_r_i = 2.0;
            }

            return h_r_i;
        }


        /// <summary>
        /// Sums the monthly solar gain factor over all window frames, then adds the opaque facades,
        /// roofs, doors and panels through Bepaal_F_sol_ntrans. Month is the index into the climate
        /// factors and tables. Koeling switches the shading factors and allows sunshades to count.
        /// </summary>
        private double Bereken_Som_F_sol(DhRekenZoneVast RekenZone,
                                         List<DhKozijnGlasOptie> GlasOpties, List<DhKozijnProfielOptie> ProfielOpties, List<DhAfstandhoudertjeOptie> AfstandhouderOpties,
                                         List<DhKozijnPaneelOptie> PaneelOpties, List<DhKozijnDeurOptie> DeurOpties, List<DhZonweringOptie> ZonweringOpties,
                                         List<DhGevelIsolatieOptie> GevelOpties, List<DhDakIsolatieOptie> DakOpties, int Maand, bool Koeling,
                                         bool Utiliteit, bool Serre, double AandeelTransparant, RegelgevingTrace Trace)
        {
            // With mEzie in cooling, the method calls itself with Koeling false, so cooling gains
            // equal heating gains. The second call cannot recurse again.
            if (this.mEzie & Koeling)
            {
                return Bereken_Som_F_sol(RekenZone, GlasOpties, ProfielOpties, AfstandhouderOpties, PaneelOpties, DeurOpties, ZonweringOpties, GevelOpties, DakOpties, Maand, false, Utiliteit, Serre, AandeelTransparant, Trace);
            }

            double som_F_sol = 0;

            double l_sol_koos_d_w = Tabel21_1.t(Maand);
            foreach (DhKozijnGlasVlakVast kozijnvlak in RekenZone.KozijnVlakken)
            {
                // A frame is skipped only when its slope lies strictly between 0 and 180 with an
                // unoriented-slope orientation, or when the slope exceeds 180. Slopes of 0 or less
                // and exactly 180 are always counted.
                if (((kozijnvlak.Helling > 0) && (kozijnvlak.Helling < 180) && (kozijnvlak.Orientatie != OrientatieEnum.OngeorienteerdeHelling)) ||
                    ((kozijnvlak.Helling <= 0) || (kozijnvlak.Helling == 180)))
                {
                    BeschaduwingSituatieEnum situ = kozijnvlak.SituatieBeschaduwing;
                    if (Koeling && (!(kozijnvlak.BeschaduwingVoorKoeling)))
                    {
                        if (situ == BeschaduwingSituatieEnum.ObstakelsOverigeSchilZomer ||
                            situ == BeschaduwingSituatieEnum.OverhangEnOverigeOnderdelenJuli ||
                            situ == BeschaduwingSituatieEnum.OverhangEnOverigeOnderdelenZomer)
                        {
                            situ = BeschaduwingSituatieEnum.GeenBeschaduwing;
                        }
                    }
                    // The heating shading factor is used by default, and the cooling one replaces
                    // it when Koeling is set.
                    double lu_g_si_c = kozijnvlak.BeschaduwingsfactorWarmte;
                    if (Koeling) lu_g_si_c = kozijnvlak.BeschaduwingsfactorKoude;
                    double f_sh_gl = 1;
                    bool zonering = kozijnvlak.IsZonweringAanwezig(ZonweringOpties);
                    bool zoneringautomatisch = kozijnvlak.IsZonweringAutomatisch(ZonweringOpties);
                    double z_t_g_j = kozijnvlak.GeefZtaWaardeGlas(GlasOpties);

                    // f_sh_gl remains 1 unless cooling with a sunshade present. From version 1 of
                    // mVersie7120, virtual-boundary frames keep 1 even then.
                    if (Koeling)
                    {
                        if (zonering)
                        {
                            if (this.mVersie7120 < 1 || kozijnvlak.Begrenzing != BegrenzingTypeEnum.Virtueel)
                            {
                                f_sh_gl = Formules.F_sh_gl(Tabel11_3.f_sh_with(kozijnvlak.Helling, kozijnvlak.Orientatie, Utiliteit, zoneringautomatisch), z_t_g_j, Tabel11_4.g_gl_sh(z_t_g_j), Trace);
                            }
                        }
                    }

                    // f_fg is the frame share of the opening. For example, an area of 2.0 with 1.5
                    // of glass gives 0.25.
                    double f_fg = (kozijnvlak.Oppervlakte - kozijnvlak.A_gl) / kozijnvlak.Oppervlakte; //frame fraction = fraction of kozijn vlak - glas vlak
                    if (this.mEzie)
                    {
                        if (f_fg <= 0)
                        {
                            // With mEzie, a frame share of zero or less (glass at least as large
                            // as the opening) is replaced by 0.25.
                            f_fg = 0.25; //EZIE specific!
                        }
                    }

                    double A_sol_temp_vs_trans = 0;
                    // Before version 1, serres and virtual boundaries pass one minus the rounded
                    // transparent share where the other cases pass the frame fraction.
                    if (this.mVersie7120 < 1)
                    {
                        if (Serre || kozijnvlak.Begrenzing == BegrenzingTypeEnum.Virtueel)
                        {
                            //serre
                            double d_c = Extensions.AfrondenOpVeelVoudNaarOnder(AandeelTransparant + cTolerantie, 0.2, (double)cTolerantie);
                            double transp = 1 - d_c;
                            A_sol_temp_vs_trans = Formules.A_sol_trans(f_sh_gl, z_t_g_j, transp, kozijnvlak.Oppervlakte, Trace);
                        }
                        else
                        {
                            A_sol_temp_vs_trans = Formules.A_sol_trans(f_sh_gl, z_t_g_j, f_fg, kozijnvlak.Oppervlakte, Trace); //Bereken A_sol voor kozijnvlak
                        }
                    }
                    else
                    {
                        A_sol_temp_vs_trans = Formules.A_sol_trans(f_sh_gl, z_t_g_j, f_fg, kozijnvlak.Oppervlakte, Trace); //Bereken A_sol voor kozijnvlak
                    }



                    double U_glas = kozijnvlak.GeefUWaardeGlas(GlasOpties);
                    double U_frame = kozijnvlak.GeefUWaardeFrame(ProfielOpties);
                    double psi_glas = kozijnvlak.GeefPsiWaardeGlas(AfstandhouderOpties);
                    double U_kozijn = Bereken_Ukozijn(U_glas, U_frame, psi_glas);
                    // Irradiance is the climate file's monthly factor times the table value for
                    // that month, slope and orientation.
                    double I_sol_j = mKlimaatData.FactorZonnestraling[Maand] * Tabel21_2.l_sol(Maand, kozijnvlak.Helling, kozijnvlak.Orientatie);
                    double h_r_j = Formules.h_r(0.9, Trace);
                    // Windows use a fixed 0.04 where opaque surfaces pass their own Rse. The fixed
                    // 11 is the same in both.
                    double F_r = Formules.F_r(0.04, U_kozijn, kozijnvlak.Oppervlakte, h_r_j, 11, Trace);

                    // With mEzie and a non-zero glass g value, any A_sol from above is
                    // overwritten. tempo1 uses the zone's sunshade correction as shading factor.
                    // tempo2 blends shaded and unshaded g over the glass area only. April and
                    // October take two thirds tempo2, May and September one third, June to August
                    // all tempo2, and other months all tempo1.
                    if (this.mEzie && z_t_g_j > 0)
                    {
                        double tempo1 = Formules.A_sol_trans(RekenZone.CorrectieFactorZonwering, z_t_g_j, f_fg, kozijnvlak.Oppervlakte, Trace);
                        double tempo2 = (RekenZone.CorrectieFactorZonwering * Tabel11_4.g_gl_sh(z_t_g_j) + (1 - RekenZone.CorrectieFactorZonwering) * z_t_g_j) * ((1 - f_fg) * kozijnvlak.Oppervlakte);
                        if (Maand == 4 || Maand == 10)
                        {
                            A_sol_temp_vs_trans = (2.0 * tempo2 + tempo1) / 3.0;
                        }
                        else if (Maand == 5 || Maand == 9)
                        {
                            A_sol_temp_vs_trans = (tempo2 + 2.0 * tempo1) / 3.0;
                        }
                        else if (Maand > 5 && Maand < 9)
                        {
                            A_sol_temp_vs_trans = tempo2;
                        }
                        else
                        {
                            A_sol_temp_vs_trans = tempo1;
                        }
                    }

                    // Sky radiation is left at zero for serres and for virtual boundaries.
                    double F_r_te = 0;
                    if (!Serre)
                    {
                        if (kozijnvlak.Begrenzing != BegrenzingTypeEnum.Virtueel)
                        {
                            F_r_te = Formules.F_r(kozijnvlak.Helling, Trace);
                        }
                    }

                    double F_sol_j = 0;
                    // From version 1, virtual-boundary frames use F_sol_k with the rounded
                    // transparency and without shading or radiation terms.
                    if (this.mVersie7120 >= 1 && kozijnvlak.Begrenzing == BegrenzingTypeEnum.Virtueel)
                    {
                        double tempo1 = kozijnvlak.FractieTransparant;
                        // Rounds the transparent fraction down to a multiple of 0.2 after adding
                        // the tolerance. For example, 0.7 becomes floor(3.5)/5 = 0.6.
                        tempo1 = Math.Floor(5 * (tempo1 + cTolerantie)) / 5;   //2012, naar onder afgerond op een 1/5 getal
                        F_sol_j = Formules.F_sol_k(tempo1, A_sol_temp_vs_trans, I_sol_j, Trace);
                    }
                    else
                    {
                        //alle andere situaties
                        F_sol_j = Formules.F_sol(lu_g_si_c, A_sol_temp_vs_trans, I_sol_j, F_r_te, F_r, Trace);
                    }

                    som_F_sol += F_sol_j;
                }
            }

            foreach (DhGevelVlakVast gevelvlak in RekenZone.GevelVlakken)
            {
                // For facades, roofs and panels, the value from GeefRCWaarde is turned into a U
                // value by BerekenUWaarde under the instance's NEN 1068 setting. Doors take their
                // U value straight from the door options.
                double U_gevel = gevelvlak.GeefRCWaarde(GevelOpties);
                double U = gevelvlak.BerekenUWaarde(U_gevel, this.mNEN1068_2012);
                som_F_sol += Bepaal_F_sol_ntrans(gevelvlak, U, Maand, Koeling, Serre, Trace);
            }

            foreach (DhDakVlakVast dakvlak in RekenZone.DakVlakken)
            {
                double U_dak = dakvlak.GeefRCWaarde(DakOpties);
                double U = dakvlak.BerekenUWaarde(U_dak, this.mNEN1068_2012);
                som_F_sol += Bepaal_F_sol_ntrans(dakvlak, U, Maand, Koeling, Serre, Trace);
            }

            foreach (DhKozijnDeurVlakVast deurvlak in RekenZone.DeurVlakken)
            {
                double U = deurvlak.GeefUWaarde(DeurOpties);
                som_F_sol += Bepaal_F_sol_ntrans(deurvlak, U, Maand, Koeling, Serre, Trace);
            }

            foreach (DhKozijnPaneelVlakVast paneelvlak in RekenZone.PaneelVlakken)
            {
                double U_paneel = paneelvlak.GeefRCWaarde(PaneelOpties);
                double U = paneelvlak.BerekenUWaarde(U_paneel, this.mNEN1068_2012);
                som_F_sol += Bepaal_F_sol_ntrans(paneelvlak, U, Maand, Koeling, Serre, Trace);
            }

            return som_F_sol;
        }


        /// <summary>
        /// Returns the solar gain of one opaque surface for the month. Any surface not bordering
        /// outside air contributes 0. The slope and orientation filter matches the window loop.
        /// </summary>
        private double Bepaal_F_sol_ntrans(DhConstructieVast ConstructieVlak, double UWaarde, int Maand, Boolean Koeling, bool Serre, RegelgevingTrace Trace)
        {
            double som_F_sol = 0;
            if (ConstructieVlak.Begrenzing == BegrenzingTypeEnum.Buitenlucht)
            {
                if (((ConstructieVlak.Helling > 0) && (ConstructieVlak.Helling < 180) && (ConstructieVlak.Orientatie != OrientatieEnum.OngeorienteerdeHelling)) ||
                    ((ConstructieVlak.Helling <= 0) || (ConstructieVlak.Helling == 180)))
                {
                    BeschaduwingSituatieEnum situ = ConstructieVlak.SituatieBeschaduwing;
                    if (Koeling && (!(ConstructieVlak.BeschaduwingVoorKoeling)))
                    {
                        if (situ == BeschaduwingSituatieEnum.ObstakelsOverigeSchilZomer ||
                            situ == BeschaduwingSituatieEnum.OverhangEnOverigeOnderdelenJuli ||
                            situ == BeschaduwingSituatieEnum.OverhangEnOverigeOnderdelenZomer)
                        {
                            situ = BeschaduwingSituatieEnum.GeenBeschaduwing;
                        }
                    }
                    double lu_g_si_c = ConstructieVlak.BeschaduwingsfactorWarmte;
                    if (Koeling) lu_g_si_c = ConstructieVlak.BeschaduwingsfactorKoude;

                    double A_sol_dicht = 0;
                    // The first argument to A_sol_dicht is 0.5 only for heating from version 1 of
                    // mVersie7120. Cooling and earlier versions use 0.8.
                    if (!Koeling && this.mVersie7120 >= 1)
                    {
                        A_sol_dicht = Formules.A_sol_dicht(0.5, ConstructieVlak.Rse, UWaarde, ConstructieVlak.Oppervlakte, Trace);
                    }
                    else
                    {
                        A_sol_dicht = Formules.A_sol_dicht(0.8, ConstructieVlak.Rse, UWaarde, ConstructieVlak.Oppervlakte, Trace);    //Bereken A_sol voor gevelvlak [m2]
                    }
                    
                    double I_sol_j = mKlimaatData.FactorZonnestraling[Maand] * Tabel21_2.l_sol(Maand, ConstructieVlak.Helling, ConstructieVlak.Orientatie);
                    double h_r_j = Formules.h_r(0.9, Trace);

                    double F_r = Formules.F_r(ConstructieVlak.Rse, UWaarde, ConstructieVlak.Oppervlakte, h_r_j, 11, Trace);

                    double F_r_te = 0;
                    if (!Serre && ConstructieVlak.Begrenzing != BegrenzingTypeEnum.Virtueel)
                    {
                        F_r_te = Formules.F_r(ConstructieVlak.Helling, Trace);
                    }

                    som_F_sol = Formules.F_sol(lu_g_si_c, A_sol_dicht, I_sol_j, F_r_te, F_r, Trace);
                }
            }
            return som_F_sol;
        }
        
        /// <summary>
        /// Computes the window U value as the larger of two area-weighted mixes (0.7/0.3 and
        /// 0.8/0.2 glass/frame) plus 2.5 times psi. u1 wins whenever the frame U exceeds the glass
        /// U. For example, glass 1.2, frame 2.0 and psi 0.06 give u1 1.59 and u2 1.51, so 1.59.
        /// </summary>
        private double Bereken_Ukozijn(double UGlas, double UFrame, double PsiGlas)
        {
            // A psi of zero or less is replaced by a default chosen from the frame and glass U
            // bands. With a frame above 3.8 and glass above 2.7, psi stays 0.
            if (PsiGlas <= 0)
            {
                PsiGlas = 0;
                if (UFrame <= 2.4)
                {
                    if (UGlas <= 2.7) { PsiGlas = 0.06; }
                    else { PsiGlas = 0.04; }
                }
                else if (UFrame > 2.4 && UFrame <= 3.8)
                {
                    if (UGlas <= 2.7) { PsiGlas = 0.08; }
                    else { PsiGlas = 0.06; }
                }
                else
                {
                    if (UGlas <= 2.7) { PsiGlas = 0.02; }
                }
            }

            double u1 = 0.7 * UGlas + 0.3 * UFrame + 2.5 * PsiGlas;
            double u2 = 0.8 * UGlas + 0.2 * UFrame + 2.5 * PsiGlas;
            double U_kozijn = Math.Max(u1, u2);

            // Rounds half up to two decimals for positive values, so 1.594 becomes 1.59 and 1.595
            // becomes 1.60.
            U_kozijn = Math.Floor(100 * U_kozijn + 0.5) / 100;

            return U_kozijn;
        }


        /// <summary>
        /// Returns 0 and sets the auxiliary energy to 0 for every energy carrier.
        /// </summary>
        private double BepaalEnergiegebruikOntvochtiging(EnergiedragerEnum ci, out double Hulpenergie, RegelgevingTrace Trace)
        {
            Hulpenergie = 0;
            double EEnergieNaarOntvochtiger = 0;
            return EEnergieNaarOntvochtiger;
        }
    }
}
