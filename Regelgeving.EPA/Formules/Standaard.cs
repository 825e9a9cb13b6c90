/*
 * Stateless formulas for an energy index, each computed only from its arguments, so callers chain
 * them. Resistances give U values, U values and areas give H, and H with temperatures gives
 * transmission and ventilation losses. Gains are weighted by Nb, which comes from their ratio to
 * the losses, and the resulting Qstook passes through Nsys and Nopw_verw into Qrv. Tap water parts
 * sum into TAPww_hoofd and Qtap, while auxiliary and lighting terms are multiplied by Hel / Nel.
 * Bereken_Qtot subtracts the PV and CHP yields before Bereken_EI divides by an allowance.
 * Functions that take warmtelevering split a demand over gas, electricity and heat by code 0, 1 or
 * 2 and throw DhException for any other code, and the only outside values come from Constanten.
 */
using System;

namespace Regelgeving.EPA.Formules
{
    public static class Standaard
    {
        /// <summary>
        /// Divides Qtot by an allowance built from Ag and Averlies and returns that allowance
        /// through Qtoelaatbaar. For example, Ag 100 and Averlies 200 give 15500 + 21200 + 9560 =
        /// 46260, so a Qtot of 46260 yields 1.0. If either area is zero or negative, it throws
        /// DhException instead.
        /// </summary>
        public static double Bereken_EI(double Qtot, double Ag, double Averlies, out double Qtoelaatbaar)
        {
            if (Ag > 0 && Averlies > 0)
            {
                Qtoelaatbaar = 155 * Ag + 106 * Averlies + 9560;

                return Qtot / Qtoelaatbaar;

            }

            throw new LorsaLin.DhException("Oppervlakte mag niet 0 zijn.");
        }

        public static double Bereken_Averlies(double Dk, double Ak)
        {
            return Dk * Ak;
        }

        /// <summary>
        /// Adds the four demand terms and subtracts Qpv and Qwkk, so generation lowers the total
        /// and a large yield can make it negative.
        /// </summary>
        public static double Bereken_Qtot(double Qrv, double Qtap, double Qhulp, double Qverl,
                                        double Qpv, double Qwkk)
        {
            return Qrv + Qtap + Qhulp + Qverl - Qpv - Qwkk;
        }

        public static double Bereken_Qtot_gas_MJ(double Qtot_gas, double Hgas)
        {
            return Qtot_gas * Hgas;
        }

        public static double Bereken_Qtot_warmte_MJ(double Qtot_warmte, double Hwarmte)
        {
            return Qtot_warmte * Hwarmte;
        }

        /// <summary>
        /// Multiplies by Hel / Nel, whereas the gas and heat versions multiply by a single factor.
        /// </summary>
        public static double Bereken_Qtot_el_MJ(double Qtot_el, double Hel, double Nel)
        {
            return Qtot_el * (Hel / Nel);
        }

        /// <summary>
        /// Subtracts the solar yield Qze_rv from the gross heating demand before dividing by
        /// Nopw_verw, then adds Qwaakvlam without dividing it.
        /// </summary>
        public static double Bereken_Qrv(double Qbeh_verw_bruto, double Qze_rv, double Nopw_verw,
                                        double Qwaakvlam)
        {
            return ((Qbeh_verw_bruto - Qze_rv) / Nopw_verw) + Qwaakvlam;
        }

        public static double Bereken_Qbeh_verw_bruto(double Qstook, double Nsys)
        {
            return Qstook / Nsys;
        }

        /// <summary>
        /// Deducts only the usable share Nb of the gains plus the sunspace contribution;
        /// Bereken_Qstook_geenserre is the same formula without Qserre.
        /// </summary>
        public static double Bereken_Qstook(double Qverlies, double Nb, double Qwinst, double Qserre)
        {
            return Qverlies - Nb * Qwinst - Qserre;
        }

        public static double Bereken_Qverlies(double Qtransmissie, double Qventilatie)
        {
            return Qtransmissie + Qventilatie;
        }

        public static double Bereken_Qwinst(double Qzon, double Qintern)
        {
            return Qzon + Qintern;
        }

        public static double Bereken_Qtransmissie(double Htransmissie, double Ti, double Te, double Tstook)
        {
            return Htransmissie * (Ti - Te) * Tstook;
        }

        public static double Bereken_Htransmissie(double Htr_constr_niet_glas, double Htr_constr_glas_verw, double Htr_constr_glas_onverw)
        {
            return Htr_constr_niet_glas + Htr_constr_glas_verw + Htr_constr_glas_onverw;
        }

        public static double Bereken_Htr_constr(double a, double A, double U, double b)
        {
            return a * A * U * b;
        }

        /// <summary>
        /// Both b factors are fixed at 1.0, so passing either to Bereken_Htr_constr leaves a * A *
        /// U unchanged.
        /// </summary>
        public static double Bereken_bverwarmd()
        {
            return 1.0;
        }

        public static double Bereken_bonverwarmd()
        {
            return 1.0;
        }

        public static double Bereken_f(double c, double Ti, double Te)
        {
            return 0.5 * c / (Ti - Te);
        }

        /// <summary>
        /// Returns 1 when both areas are zero and the normalised difference otherwise. For example,
        /// Ar 30 and Am 10 give 20 / 40 = 0.5, and Am alone gives -1.
        /// </summary>
        public static double Bereken_OV(double Ar, double Am)
        {
            if (Ar == 0 && Am == 0)
            {
                return 1;
            }

            return (Ar - Am) / (Ar + Am);
        }

        public static double Bereken_Uwaarde(double Rl)
        {
            return 1 / Rl;
        }

        /// <summary>
        /// Gives the series sum of the resistances. For example, Ri 0.13, Rc 2.5 and Re 0.04 give
        /// 2.67, for which Bereken_Uwaarde returns about 0.375.
        /// </summary>
        public static double Bereken_Rl(double Ri, double Rc, double Re)
        {
            return Ri + Rc + Re;
        }

        /// <summary>
        /// Computes the same product as Bereken_Qtransmissie, with the extra factor Nv.
        /// </summary>
        public static double Bereken_Qventilatie(double Nv, double Hventilatie, double Ti, double Te, double Tstook)
        {
            return Nv * Hventilatie * (Ti - Te) * Tstook;
        }

        /// <summary>
        /// Reduces qv_i by the recovered part Nwtw_corr * qv_i_k, then scales by pl and cl and
        /// divides by 1000; cl is an int and is widened to double in the product.
        /// </summary>
        public static double Bereken_Hventilatie(double pl, int cl, double qv_i,
                                double Nwtw_corr, double qv_i_k)
        {
            return pl * cl * (qv_i - Nwtw_corr * qv_i_k) / 1000;
        }


        public static double Bereken_qv_i(double Ag, double qv_10_kar, double qv_WPb_over,
                                   double f1, double f2)
        {
            return f1 * Ag + f2 * qv_10_kar + qv_WPb_over;
        }

        /// <summary>
        /// Always throws, because the message says qv;10;kar equals qv;10, so callers pass the
        /// result of Bereken_qv_10 to Bereken_qv_i instead.
        /// </summary>
        public static double Bereken_qv_10_kar()
        {
            throw new LorsaLin.DhException("qv;10;kar is gelijk aan qv;10. Gebruik andere functie.");
        }

        /// <summary>
        /// Raises qv_i to at least f3 * Ag. For example, with f3 0.2 and Ag 100, 15 becomes 20
        /// while 25 stays 25.
        /// </summary>
        public static double Bereken_qv_i_minimaal(double qv_i, double Ag, double f3)
        {
            if (qv_i < f3 * Ag) return f3 * Ag;
            return qv_i;
        }

        public static double Bereken_qv_i_k(double Ag, double f4)
        {
            return f4 * Ag;
        }

        /// <summary>
        /// 10^0.625 is about 4.217, so a ci * lkar_i of 2 gives about 8.43; the one-argument
        /// overload takes that product already multiplied and returns the same result.
        /// </summary>
        public static double Bereken_qv_10_gem(double ci, double lkar_i)
        {
            return Math.Pow(10, 0.625) * ci * lkar_i;
        }

        public static double Bereken_qv_10_gem(double ci_x_lkar_i)
        {
            return Math.Pow(10, 0.625) * ci_x_lkar_i;
        }

        /// <summary>
        /// Scales the average by the floor area ratio; for example, Ag 120, Ag_gem 100 and
        /// qv_10_gem 50 give 60.
        /// </summary>
        public static double Bereken_qv_10(double Ag, double Ag_gem, double qv_10_gem)
        {
            return Ag / Ag_gem * qv_10_gem;
        }

        /// <summary>
        /// Returns zero without a boiler. Otherwise it gives 18.8 up to Ag 70, a falling line up to
        /// Ag 100 and 0.08 * Ag beyond that. The pieces meet at both breakpoints (44 - 25.2 = 18.8
        /// and 44 - 36 = 8 = 0.08 * 100), and Ag 85 gives 13.4.
        /// </summary>
        public static double Bereken_qv_WPb_over(bool BoilerAanwezig, double Ag)
        {
            if (BoilerAanwezig)
            {
                if (Ag <= 70) return 18.8;
                if (Ag <= 100) return 44 - 0.36 * Ag;
                return 0.08 * Ag;
            }
            return 0;
        }

        /// <summary>
        /// Subtracts 0.07 only when Nwtw exceeds 0.07, so 0.9 gives 0.83 while 0.07 or less is
        /// returned as it is.
        /// </summary>
        public static double Bereken_Nwtw_corr(double Nwtw)
        {
            double n = 0;
            if (Nwtw > 0.07)
            {
                n = 0.07;
            }

            return Nwtw - n;
        }

        public static double Bereken_Qintern(double Tstook, double Ag)
        {
            return 6 * Tstook * Ag;
        }

        public static double Bereken_Qzon(double Aj, double ZTAj, double zj_x_rsj,
                                   double qzon_z_v)
        {
            return Aj * ZTAj * zj_x_rsj * qzon_z_v;
        }

        /// <summary>
        /// The ratio of gains to losses computed here is the y that Bereken_Nb takes.
        /// </summary>
        public static double Bereken_y(double Qwinst, double Qverlies)
        {
            return Qwinst / Qverlies;
        }

        /// <summary>
        /// The exponent a is fixed at 5.1. At y = 1 the general formula becomes 0 / 0, so the limit
        /// a / (1 + a), about 0.836, is returned instead. For example, y 0.5 gives 0.971 / 0.985,
        /// about 0.985.
        /// </summary>
        public static double Bereken_Nb(double y)
        {
            double a = 5.1;
            if (y == 1) return a / (1 + a);
            return (1 - Math.Pow(y, a)) / (1 - Math.Pow(y, (a + 1)));
        }

        public static double Bereken_Qserre(double Qserre1, double Qserre2)
        {
            return Qserre1 + Qserre2;
        }

        public static double Bereken_Qserre_basis(double qmax_serre, double z, double rs)
        {
            return qmax_serre * z * rs;
        }

        public static double Bereken_Qserre_max(double Fserre, double Qstook_geenserre)
        {
            return Fserre * Qstook_geenserre;
        }

        /// <summary>
        /// Computes Bereken_Qstook without the sunspace term, and Bereken_Qserre_max scales its
        /// result by Fserre.
        /// </summary>
        public static double Bereken_Qstook_geenserre(double Qverlies, double Nb, double Qwinst)
        {
            return Qverlies - Nb * Qwinst;
        }

        /// <summary>
        /// Accepts only 0 or 1 for B and OR and throws DhException otherwise. The divisor applies
        /// rb when B is 0, rw = 0.03 because w is 0, and ror when OR is 1. For example, Nsys_max 1,
        /// rb 0.05, B 0, ror 0.1 and OR 1 give 1 / (1.05 * 1.03 * 1.1), about 0.841.
        /// </summary>
        public static double Bereken_Nsys(double Nsys_max, double rb, int B, double ror, int OR)
        {
            double rw = 0.03;
            double w = 0;
            if (B >= 0 && B <= 1 && OR >= 0 && OR <= 1)
            {
                if (B == 1 && w == 1 && OR == 0) return Nsys_max;
                return Nsys_max / ((1 + rb * (1 - B)) * (1 + rw * (1 - w)) * (1 + ror * OR));
            }
            throw new LorsaLin.DhException("Ongeldige parameter waarden voor berekening systeemrendement [V.58].");
        }

        public static double Bereken_ror(double r_t, double r_iso, double r_coll)
        {
            return r_t * r_iso * r_coll;
        }

        /// <summary>
        /// Takes the weighted harmonic mean of the two efficiencies, with d_verw as the preferred
        /// share. For example, d_verw 0.6, n_pref 1.0 and n_npref 0.8 give 1 / (0.6 + 0.5), about
        /// 0.909.
        /// </summary>
        public static double Bereken_Nopw_verw(double d_verw, double n_pref, double n_npref)
        {
            return 1 / (d_verw / n_pref + (1 - d_verw) / n_npref);
        }

        public static double Bereken_Beta(double Ppref, int W, double Qbeh_verw_bruto)
        {
            return (Ppref * 4000) / (W * Qbeh_verw_bruto);
        }

        /// <summary>
        /// Uses the same ratio as Bereken_Beta, with the factor 1000 / 0.5 = 2000 in place of 4000
        /// / W.
        /// </summary>
        public static double Bereken_Bind(double Ppref, double Qbeh_verw_bruto)
        {
            return (Ppref * 1000) / (0.5 * Qbeh_verw_bruto);
        }

        /// <summary>
        /// Returns the preferred share of the total power, so Ppref 3 and Pnpref 1 give 0.75; a
        /// zero sum throws instead of being divided by.
        /// </summary>
        public static double Bereken_Bcoll(double Ppref, double Pnpref)
        {
            double aa = Ppref + Pnpref;
            if (aa != 0)
            {
                return Ppref / aa;
            }

            throw new LorsaLin.DhException("Kan niet door 0 delen [V.65].");
        }

        public static double Bereken_Qze_rv(double Qze_vr_m2, double Acol)
        {
            return Qze_vr_m2 * Acol;
        }

        /// <summary>
        /// The code routes Qrv to one carrier: 0 to gas divided by Hgas, 1 to electricity in
        /// Bereken_Qrv_el and 2 to heat in Bereken_Qrv_warmte. Each of these returns 0 for the
        /// other two codes.
        /// </summary>
        public static double Bereken_Qrv_gas(int warmtelevering, double Qrv, double Hgas)
        {
            switch (warmtelevering)
            {
                case 0:
                    return Qrv / Hgas;
                case 1:
                    return 0;
                case 2:
                    return 0;
                default:
                    throw new LorsaLin.DhException("Ongeldige warmtelevering opgegeven.");
            }
        }

        /// <summary>
        /// Unlike Bereken_Qtap_warmte, takes its divisor from Constanten.Hwarmte rather than from a
        /// parameter.
        /// </summary>
        public static double Bereken_Qrv_warmte(int warmtelevering, double Qrv)
        {
            switch (warmtelevering)
            {
                case 0:
                    return 0;
                case 1:
                    return 0;
                case 2:
                    return Qrv / Constanten.Hwarmte;
                default:
                    throw new LorsaLin.DhException("Ongeldige warmtelevering opgegeven.");
            }
        }

        public static double Bereken_Qrv_el(int warmtelevering, double Qrv, double Nel, double Hel)
        {
            switch (warmtelevering)
            {
                case 0:
                    return 0;
                case 1:
                    return Qrv * (Nel / Hel);
                case 2:
                    return 0;
                default:
                    throw new LorsaLin.DhException("Ongeldige warmtelevering opgegeven.");
            }
        }

        public static double Bereken_Qtap(double Qtap_hoofd, double Qtap_kb)
        {
            return Qtap_hoofd + Qtap_kb;
        }

        /// <summary>
        /// Returns 0 when Nspec is 0, before it would divide by it. Otherwise the tap demand per
        /// unit is reduced by r_tap, increased by the standing losses and scaled by n and CHRww.
        /// Circulation is added, and both the solar yield Qze_tap divided by e = 0.73 and
        /// Qze_tap_coll are subtracted, so the result can fall below zero.
        /// </summary>
        public static double Bereken_Qtap_hoofd(int n, double CHRww, double Cconv,
                                         double TAPww_hoofd, double Nspec, double r_tap,
                                         double Qcirculatie, double Qstilstandsv, double Qze_tap,
                                         double Qze_tap_coll)
        {
            double e = 0.73;
            if (Nspec == 0) return 0;
            return n * CHRww * ((Cconv * TAPww_hoofd / Nspec) * r_tap + Qstilstandsv) + Qcirculatie - Qze_tap / e - Qze_tap_coll;
        }

        /// <summary>
        /// LLtap 0 gives 1 and LLtap 1 gives 1 - r_ll_tap.
        /// </summary>
        public static double Bereken_r_tap(double r_ll_tap, int LLtap)
        {
            return 1 - (r_ll_tap * LLtap);
        }

        /// <summary>
        /// Normalises to an area of 100 and keeps 1 - 0.44 = 0.56 of the result; for example, Qcirc
        /// 10 at Ag 200 gives 10 * 2 * 0.56 = 11.2.
        /// </summary>
        public static double Bereken_Qcirculatie(double Qcirc, double Ag)
        {
            double a = 100;
            double f = 0.44;
            return Qcirc * (Ag / a) * (1 - f);
        }

        public static double Bereken_Qtap_kb(int n, double q_kb, int Fkb)
        {
            return n * q_kb * Fkb;
        }

        public static double Bereken_TAPww_hoofd(double TAPk_hoofd, double TAPw_hoofd, double TAPp_hoofd,
                                        double TAPd_hoofd, double TAPb_hoofd)
        {
            return TAPk_hoofd + TAPw_hoofd + TAPp_hoofd + TAPd_hoofd + TAPb_hoofd;
        }

        /// <summary>
        /// Fkb 1 makes the result zero; with Fkb 0 it is Ck less 4 per VAAT, scaled by GGF.
        /// </summary>
        public static double Bereken_TAPk_hoofd(double Ck, int VAAT, int Fkb, double GGF)
        {
            return ((Ck - 4 * VAAT) * (1 - Fkb)) * GGF;
        }

        public static double Bereken_TAPw_hoofd(double Cw, double GGF)
        {
            return (Cw) * GGF;
        }

        public static double Bereken_TAPp_hoofd(double Cp, double P)
        {
            return Cp * P;
        }

        /// <summary>
        /// Defaults DW to 0.31, the same value Bereken_DW returns when nthermisch is not positive.
        /// </summary>
        public static double Bereken_TAPd_hoofd(double Cd, double Fsk, double D, double P, int Fd, int Fdw)
        {
            double rDW = 0.31;
            return Bereken_TAPd_hoofd(Cd, Fsk, D, P, Fd, Fdw, rDW);
        }

        /// <summary>
        /// Fdw 1 removes the share DW, so with the default 0.31 it keeps 0.69 of the product.
        /// </summary>
        public static double Bereken_TAPd_hoofd(double Cd, double Fsk, double D, double P, int Fd,
                                        int Fdw, double DW)
        {
            return Cd * Fsk * D * P * Fd * (1 - DW * Fdw);
        }

        public static double Bereken_DW(double nthermisch, double Caansluit)
        {
            if (nthermisch > 0)
            {
                return 0.9 * Caansluit * nthermisch;
            }

            return 0.31;
        }

        public static double Bereken_TAPb_hoofd(double Cb, double BAD, double P, int Fb)
        {
            return Cb * BAD * P * Fb;
        }

        public static double Bereken_Qze_tap(double Fzk, double Qze_tap_DST, double Vze_tap,
                                      double Nze_tap, double Nze_tap_DST, double z_ze_x_r_ze,
                                      double z_ze_DST_x_r_ze_DST)
        {
            // Adding 0.01 to both z * r products keeps the ratio finite when the reference product
            // is 0, and when both are 0 the ratio is 1.
            double x = Fzk * Qze_tap_DST * Vze_tap * (Nze_tap / Nze_tap_DST) * ((z_ze_x_r_ze + 0.01) / (z_ze_DST_x_r_ze_DST + 0.01));

            return x;
        }

        /// <summary>
        /// The int divisor divides a double numerator, so the division is not truncated.
        /// </summary>
        public static double Bereken_Vze_tap(int n, double Cconv, double TAPww_hoofd, int Qze_tap_opv_DST)
        {
            return n * (Cconv * TAPww_hoofd) / Qze_tap_opv_DST;
        }

        public static double Bereken_Aze_tap_aanbevolen(int n, double TAPww_hoofd)
        {
            return n * TAPww_hoofd / 60;
        }

        public static double Bereken_Qze_tap_coll(int Qze_tap_col_m2, double Aze_coll, double z_ze_x_r_ze)
        {
            return Qze_tap_col_m2 * Aze_coll * z_ze_x_r_ze;
        }

        public static double Bereken_Qtap_gas(int warmtelevering, double Qtap_hoofd, double Hgas)
        {
            switch (warmtelevering)
            {
                case 0:
                    return Qtap_hoofd / Hgas;
                case 1:
                    return 0;
                case 2:
                    return 0;
                default:
                    throw new LorsaLin.DhException("Ongeldige warmtelevering voor berekening Qtap;gas");
            }
        }

        public static double Bereken_Qtap_warmte(int warmtelevering, double Qtap_hoofd, double Hwarmte)
        {
            switch (warmtelevering)
            {
                case 0:
                    return 0;
                case 1:
                    return 0;
                case 2:
                    return Qtap_hoofd / Hwarmte;
                default:
                    throw new LorsaLin.DhException("Ongeldige warmtelevering voor berekening Qtap;warmte");
            }
        }

        public static double Bereken_Qtap_el(int warmtelevering, double Qtap_hoofd, double Qtap_kb,
                                      double Nel, double Hel)
        {
            switch (warmtelevering)
            {
                case 0:
                    // Every valid code charges Qtap_kb to electricity, divided by Hel / Nel, but
                    // only code 1 also adds Qtap_hoofd.
                    return Qtap_kb / (Hel / Nel);
                case 1:
                    return (Qtap_hoofd + Qtap_kb) / (Hel / Nel);
                case 2:
                    return (Qtap_kb) / (Hel / Nel);
                default:
                    throw new LorsaLin.DhException("Ongeldige warmtelevering voor berekening Qtap;gas");
            }
        }

        public static double Bereken_Qhulp_ind(double Qpomp_cv, double Qel_cv, double Qvent_cv,
                                        double Qvent)
        {
            return Qpomp_cv + Qel_cv + Qvent_cv + Qvent;
        }

        /// <summary>
        /// Multiplies by Hel / Nel like the other auxiliary terms; Bereken_Qhulp_el and
        /// Bereken_Qverl_el divide by the same factor to convert back.
        /// </summary>
        public static double Bereken_Qpomp_cv(double Ppomp_cv, double t_pomp_cv, double Nel,
                                       double Hel)
        {
            return Ppomp_cv * t_pomp_cv * (Hel / Nel);
        }

        public static double Bereken_Qvent_cv(double qvent_cv, double Ag, double Nel, double Hel)
        {
            return qvent_cv * Ag * (Hel / Nel);
        }

        public static double Bereken_Qel_cv(double qel_cv, double Ag, double Nel, double Hel)
        {
            return qel_cv * Ag * (Hel / Nel);
        }

        public static double Bereken_Qvent(double qvent, double Ag, double Nel, double Hel)
        {
            return qvent * Ag * (Hel / Nel);
        }

        public static double Bereken_Qpomp_zb(double qpomp_zb, double Nel, double Hel)
        {
            return qpomp_zb * (Hel / Nel);
        }

        public static double Bereken_Qhulp_coll(double Qhulp_el_coll, double Qpomp_cv_coll, double Qpomp_zb_coll,
                                         double Qvent)
        {
            return Qhulp_el_coll + Qpomp_cv_coll + Qpomp_zb_coll + Qvent;
        }

        public static double Bereken_Qhulp_el_coll_0(double Ag)
        {
            return 5 * Ag;
        }

        /// <summary>
        /// When Ppomp_cv_coll is zero or negative, 0.1 * W is used and the result is not divided by
        /// W; for example, W 20 uses 2. Otherwise the given power is divided by W, which must be
        /// non-zero.
        /// </summary>
        public static double Bereken_Qpomp_cv_coll(double Ppomp_cv_coll, double tpomp_cv_coll,
                                            double f_regeling, double f_reserve, double Nel, double Hel, int W)
        {
            if (Ppomp_cv_coll <= 0)
            {
                Ppomp_cv_coll = 0.1 * W;
                return Ppomp_cv_coll * tpomp_cv_coll * f_regeling * f_reserve * (Hel / Nel);
            }
            if (W == 0) throw new LorsaLin.DhException("Kan niet door 0 delen [V.106].");
            return Ppomp_cv_coll * tpomp_cv_coll * f_regeling * f_reserve * (Hel / Nel / W);
        }

        /// <summary>
        /// Computes the same product as the first branch of the overload above, with
        /// Constanten.Ppomp_cv_coll as the power and without W.
        /// </summary>
        public static double Bereken_Qpomp_cv_coll(double tpomp_cv_coll, double f_regeling,
                                            double f_reserve, double Nel, double Hel)
        {
            return Constanten.Ppomp_cv_coll * tpomp_cv_coll * f_regeling * f_reserve * (Hel / Nel);
        }

        public static double Bereken_Qpomp_zb_coll(double Aze_coll, double qpomp_zb_coll)
        {
            return Aze_coll * qpomp_zb_coll;
        }

        public static double Bereken_Qhulp_derden(double Qhulp_el_derden, double Qvent)
        {
            return Qhulp_el_derden + Qvent;
        }

        public static double Bereken_Qhulp_el_derden(double Ag)
        {
            return 14 * Ag;
        }

        public static double Bereken_Qhulp_el(double Qhulp, double Nel, double Hel)
        {
            return Qhulp / (Hel / Nel);
        }

        public static double Bereken_Qverl(double qverlichting, double Ag, double Nel, double Hel)
        {
            return qverlichting * Ag * (Hel / Nel);
        }

        public static double Bereken_Qverl_el(double Qverl, double Nel, double Hel)
        {
            return Qverl / (Hel / Nel);
        }

        public static double Bereken_QPV(double RF_PV, double S_PV, double z_ze_PV_x_r_ze_PV,
                                  double A_PV, double qzon_z_v_jaar, double Nel)
        {
            return RF_PV * S_PV * z_ze_PV_x_r_ze_PV * A_PV * qzon_z_v_jaar / (1000 * Nel);
                //qzon_z_v_jaar is kWh/(m².jaar) ipv MJ/(m².jaar), dus delen door 1000
        }

        public static double Bereken_QPV_el(double Q_PV, double Nel, double Hel)
        {
            return Q_PV / (Hel / Nel);
        }

        /// <summary>
        /// Takes 10 % of the share dverw of the gross heating demand and divides it by Nel_marg;
        /// Bereken_Qwkk_el then multiplies by Nel_m_arg and divides by Hel.
        /// </summary>
        public static double Bereken_Qwkk(double dverw, double Nel_marg, double Qbeh_verw_bruto)
        {
            return (0.10 * dverw * Qbeh_verw_bruto) / Nel_marg;
        }

        public static double Bereken_Qwkk_el(double Qwkk, double Nel_m_arg, double Hel)
        {
            return Qwkk * Nel_m_arg / Hel;
        }

        public static double Bereken_E_CO2_gas(double f_CO2_gas, double Qtot_gas)
        {
            return f_CO2_gas * Qtot_gas;
        }

        public static double Bereken_E_CO2_warmte(double f_CO2_warmte, double Qtot_warmte)
        {
            return f_CO2_warmte * Qtot_warmte;
        }

        public static double Bereken_E_CO2_el(double f_CO2_el, double Qtot_el)
        {
            return f_CO2_el * Qtot_el;
        }

        public static double Bereken_E_CO2_tot(double E_CO2_gas, double E_CO2_warmte, double E_CO2_el)
        {
            return E_CO2_gas + E_CO2_warmte + E_CO2_el;
        }

        /// <summary>
        /// Returns a positive value when the new total emission is lower than the old one.
        /// </summary>
        public static double Bereken_B_CO2_tot(double E_CO2_tot_oud, double E_CO2_tot_nieuw)
        {
            return E_CO2_tot_oud - E_CO2_tot_nieuw;
        }

        public static double Bereken_C_kv(double n_tap_forf_NEN7120, double C_W_gen, double n_tap_kv)
        {
            return n_tap_forf_NEN7120 * C_W_gen / n_tap_kv;
        }

        /// <summary>
        /// For example, Ag 100 gives 5329 + 4160 = 9489.
        /// </summary>
        public static double Bereken_Q_tap_bruto_NEN7120(double Ag)
        {
            return 5329 + 41.6 * Ag;
        }
    }
}
