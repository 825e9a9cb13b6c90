/*
 * Static formulas for a heat-distribution calculation. Each one returns a single double and, when
 * a trace is passed, appends a trace item. That item holds a section label, the formula written
 * out with the actual input values, and the result. The equivalent-efficiency helpers divide
 * delivered energy by input energy, where input is the losses plus delivered energy divided by a
 * generation efficiency, plus auxiliary energy. The distribution-loss helpers compute per-segment
 * pipe losses and sum them. No state is kept between calls; the only thing changed is the trace's
 * item list.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.NVN7125
{
  internal static class Formules
  {
    #region Hulpfuncties gebruikt tussen ruimteverwarming en tapwater

    internal static double n_HD_gen_equiv_tot_hist(double Q_HD_dis_tot_an, double Q_HD_dis_pc_ls_an, double Q_HD_dis_sc_ls_an, double n_HD_gen_tot, double Q_HD_aux_tot_prim, RegelgevingTrace trace)
    {
      if (n_HD_gen_tot == 0)
        throw new RegelgevingDelenDoorNulException("n_HD_gen_tot mag niet gelijk zijn aan 0.");

      // Example: Q_HD_dis_tot_an 1000, pc loss 100, sc loss 50, n_HD_gen_tot 0.9, aux 10 gives
      // (1000 - 150) / (1111.1 + 10) ≈ 0.758.
      double n_HD_gen_equiv_tot = ((Q_HD_dis_tot_an - Q_HD_dis_pc_ls_an - Q_HD_dis_sc_ls_an) / ((Q_HD_dis_tot_an / n_HD_gen_tot) + Q_HD_aux_tot_prim));

      if (trace != null)
        trace.Items.Add(new RegelgevingTraceItem("7125:7.1.2.1 n_HD_gen_equiv_tot", "(" + Q_HD_dis_tot_an.ToString() + " - " + Q_HD_dis_pc_ls_an.ToString() + " - " + Q_HD_dis_sc_ls_an.ToString() + ") / ((" + Q_HD_dis_tot_an.ToString() + " / " + n_HD_gen_tot.ToString() + ") + " + Q_HD_aux_tot_prim.ToString() + ")", n_HD_gen_equiv_tot.ToString()));

      return n_HD_gen_equiv_tot;
    }

    internal static double n_HD_gen_equiv_pc(double Q_HD_dis_tot_an, double Q_HD_dis_pc_ls_an, double n_HD_gen_tot, double Q_HD_aux_pc_prim, RegelgevingTrace trace)
    {
      if (n_HD_gen_tot == 0)
        throw new RegelgevingDelenDoorNulException("n_HD_gen_tot mag niet gelijk zijn aan 0.");

      // Same shape as n_HD_gen_equiv_tot_hist, but only the primary-circuit loss is subtracted and
      // only the primary auxiliary energy is added.
      double n_HD_gen_equiv_pc = ((Q_HD_dis_tot_an - Q_HD_dis_pc_ls_an) / ((Q_HD_dis_tot_an / n_HD_gen_tot) + Q_HD_aux_pc_prim));

      if (trace != null)
        trace.Items.Add(new RegelgevingTraceItem("7125:7.1.2.1 n_HD_gen_equiv_pc", "(" + Q_HD_dis_tot_an.ToString() + " - " + Q_HD_dis_pc_ls_an.ToString() + ") / ((" + Q_HD_dis_tot_an.ToString() + " / " + n_HD_gen_tot.ToString() + ") + " + Q_HD_aux_pc_prim.ToString() + ")", n_HD_gen_equiv_pc.ToString()));

      return n_HD_gen_equiv_pc;
    }

    internal static double n_HD_gen_equiv_tot_berekend(double Q_HD_nd_tot_an, double Q_HD_dis_pc_ls_an, double Q_HD_dis_sc_ls_an, double n_HD_gen_tot, double Q_HD_aux_tot_prim, RegelgevingTrace trace)
    {
      if (n_HD_gen_tot == 0)
        throw new RegelgevingDelenDoorNulException("n_HD_gen_tot mag niet gelijk zijn aan 0.");

      // Starts from the net demand and adds the losses on top instead of subtracting them.
      // Example: nd 850, pc 100, sc 50, n 0.9, aux 10 gives 850 / (1000 / 0.9 + 10) ≈ 0.758,
      // matching the hist example above.
      double n_HD_gen_equiv_tot = (Q_HD_nd_tot_an / (((Q_HD_nd_tot_an + Q_HD_dis_pc_ls_an + Q_HD_dis_sc_ls_an) / n_HD_gen_tot) + Q_HD_aux_tot_prim));

      if (trace != null)
        trace.Items.Add(new RegelgevingTraceItem("7125:7.1.2.1 n_HD_gen_equiv_tot", "(" + Q_HD_nd_tot_an.ToString() + " / (((" + Q_HD_nd_tot_an.ToString() + " + " + Q_HD_dis_pc_ls_an.ToString() + " + " + Q_HD_dis_sc_ls_an.ToString() + ") / " + n_HD_gen_tot.ToString() + ") + " + Q_HD_aux_tot_prim.ToString() + ")", n_HD_gen_equiv_tot.ToString()));

      return n_HD_gen_equiv_tot;
    }

    internal static double n_HD_gen_equiv_tot_hist_berekend(double Q_HD_nd_tot_an, double Q_HD_dis_sc_ls_an, double n_HD_gen_equiv_pc, double Q_HD_aux_sc_prim, RegelgevingTrace trace)
    {
      // The guard is on the equivalent efficiency here, because it replaces n_HD_gen_tot as the
      // divisor.
      if (n_HD_gen_equiv_pc == 0)
        throw new RegelgevingDelenDoorNulException("n_HD_gen_equiv_pc mag niet gelijk zijn aan 0.");

      // Primary losses are not added, so only the secondary loss and secondary auxiliary energy
      // appear next to the net demand.
      double n_HD_gen_equiv_tot = (Q_HD_nd_tot_an / (((Q_HD_nd_tot_an + Q_HD_dis_sc_ls_an) / n_HD_gen_equiv_pc) + Q_HD_aux_sc_prim));

      if (trace != null)
        trace.Items.Add(new RegelgevingTraceItem("7125:7.1.2.2 n_HD_gen_equiv_tot", Q_HD_nd_tot_an.ToString() + " / (((" + Q_HD_nd_tot_an.ToString() + " + " + Q_HD_dis_sc_ls_an.ToString() + ") / " + n_HD_gen_equiv_pc.ToString() + ") + " + Q_HD_aux_sc_prim.ToString() + ")", n_HD_gen_equiv_tot.ToString()));

      return n_HD_gen_equiv_tot;
    }

    #endregion Hulpfuncties gebruikt tussen ruimteverwarming en tapwater

    #region 7.2 Verliezen hoofddistributieleidingen

    internal static double Q_HD_dis_pc_an(List<double> Q_HD_dis_ls, RegelgevingTrace trace)
    {
      // An empty list returns 0 and traces an empty equation.
      double Q_HD_dis_pc_an = 0;

      string equation = String.Empty;
      foreach (double d in Q_HD_dis_ls)
      {
        Q_HD_dis_pc_an += d;
        // The separator is written only before the second and later terms, so the equation has no
        // leading " + ".
        if (equation != String.Empty)
          equation += " + ";
        equation += d.ToString();
      }

      if (trace != null)
        trace.Items.Add(new RegelgevingTraceItem("7125:7.2.2.1 Q_HD_dis_ls_an", equation, Q_HD_dis_pc_an.ToString()));

      return Q_HD_dis_pc_an;
    }

    internal static double Q_HD_dis_ls(double t, List<double> L, double T_HD_circ, List<double> T_ext_avg, List<double> R_HD_dis, RegelgevingTrace trace)
    {
      double Q_HD_dis_ls = 0;

      string equation = String.Empty;

      // All three lists are indexed together per segment, so they must have equal counts.
      if (L.Count != T_ext_avg.Count || L.Count != R_HD_dis.Count || T_ext_avg.Count != R_HD_dis.Count)
        throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);

      for (int i = 0; i < L.Count; i++)
      {
        // Example segment: L 10, T_HD_circ 60, T_ext_avg 20, R 2 gives 10 * 40 / 2 = 200; the
        // whole sum is multiplied by t afterwards.
        Q_HD_dis_ls += L[i] * (T_HD_circ - T_ext_avg[i]) / R_HD_dis[i];
        if (equation != String.Empty)
          equation += ") + (";
        equation += "(" + L[i].ToString() + " * (" + T_HD_circ.ToString() + " - " + T_ext_avg[i].ToString() + ")) / " + R_HD_dis[i].ToString();
      }

      Q_HD_dis_ls = t * Q_HD_dis_ls;
      equation = t.ToString() + " * (" + equation + ")";

      if (trace != null)
        trace.Items.Add(new RegelgevingTraceItem("7125:7.2.2.1 Q_HD_dis_ls", equation, Q_HD_dis_ls.ToString()));

      return Q_HD_dis_ls;
    }

    internal static double T_cs_avg(double T_e_avg, RegelgevingTrace trace)
    {
      // Linear in T_e_avg: T_e_avg 10 gives 11.2 + 0.8 = 12.0.
      double T_cs_avg = 11.2 + (0.08 * T_e_avg);

      if (trace != null)
        trace.Items.Add(new RegelgevingTraceItem("7125:7.2.2.1 T_cs_avg", "11.2 + 0.08 * " + T_e_avg.ToString(), T_cs_avg.ToString()));

      return T_cs_avg;
    }

    internal static double R_HD_dis(double f_x, double l_k, double D_u, double d_u, double h_a, RegelgevingTrace trace)
    {
      // l_k is passed through AfrondenOpVeelVoudNaarBoven with 0.005 before use, and the trace
      // shows this adjusted value rather than the input.
      l_k = l_k.AfrondenOpVeelVoudNaarBoven(0.005);

      // The sum of an insulation term ln(D_u / d_u) / (2π l_k) and a surface term 1 / (π h_a D_u),
      // scaled by f_x.
      double R_HD_dis = f_x * ((1 / (2 * Math.PI * l_k)) * Math.Log(D_u / d_u) + (1 / (Math.PI * h_a * D_u)));

      if (trace != null)
        trace.Items.Add(new RegelgevingTraceItem("7125:7.2.3 R_HD_dis", f_x.ToString() + " * ((1 / (2 * PI * " + l_k.ToString() + ")) * ln(" + D_u.ToString() + " / " + d_u.ToString() + ") + (1 / (PI * " + h_a.ToString() + " * " + D_u.ToString() + ")))", R_HD_dis.ToString()));

      return R_HD_dis;
    }

    #endregion
  }
}
