/*
 * Computes the monthly cooling energy need per zone with the NEN 7120 monthly method, plus cooling
 * generator efficiency and power, total zone floor area and PV electricity production.
 * BerekenBenodigdeEnergieKoelingZone first derives July heat-transfer coefficients. Then, for each
 * month, it derives that month's coefficients and passes both sets to
 * BerekenBenodigdeEnergieKoeling, which weighs transmission and ventilation losses against
 * internal and solar gains. The mNEN1068_2012 flag chooses between two sets of transmission
 * formulas, and mKlimaatData supplies monthly outdoor temperature and solar factors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NEN8088;
using Regelgeving.NEN7120;
using LorsaLin;
using DhGeometrie;
using DhGebouwModel;
using DhOplosser;

using Regelgeving.EzieData;
using Regelgeving.NEN7120Data;

namespace Regelgeving.EPGOptimalisatie
{
  /// <summary>
  ///   Bereken en optimaliseer de EPG waarde van een gebouw, gebaseerd op de NEN7120
  /// </summary>
  public partial class SelvaToOptimalisatie : DhBranchBound
  {
    /// <summary>
    /// Returns one zone's yearly cooling need as the sum over months 1 to 12. Each month's value is
    /// added to Q_em, and its dehumidification share to Q_dhum_nd, at index Maand - 1, so both
    /// lists need at least 12 entries. Zones whose main usage function is on the ignored list
    /// return 0 and leave the lists unchanged.
    /// </summary>
    private double BerekenBenodigdeEnergieKoelingZone(DhRekenZoneOptieType RekenZoneType, 
      DhRekenZoneOptie RekenZoneOptie, DhRekenZoneVast RekenZone,      
      DhKoelingOpwekkerOptie KoelingOpwekker,
      DhKoelingDistributieOptie KoelingDistributie,
      DhVerwarmingOpwekkerOptie VerwarmingOpwekker,
      DhVerwarmingDistributieOptie VerwarmingDistributie,    
      DhVentilatieVoorzieningOptie VentilatieVoorziening,
      DhVentilatieDistributieOptie VentilatieDistributie,
      DhGebouwOptie GebouwOptie,
      DhTapwaterOpwekkerOptie TapwaterOpwekker,
      DhTapwaterDistributieOptie TapwaterDistributie,
      DhTapwaterAfgifteOptie TapwaterAfgifte,
      DhDoucheWarmteTerugwinningOptie DoucheWTWOptie,
      DhZonneboilerOptie ZonneboilerOptie,
      DhOpenVerbrandingstoestelOptie OpenVerbrandingsToestel,
      List<DhDakIsolatieOptie> DakOpties,
      List<DhGevelIsolatieOptie> GevelOpties,
      List<DhVloerIsolatieOptie> VloerOpties,
      List<DhKozijnDeurOptie> DeurOpties,
      List<DhKozijnGlasOptie> GlasOpties,
      List<DhKozijnPaneelOptie> PaneelOpties,
      List<DhKozijnProfielOptie> ProfielOpties,
      List<DhAfstandhoudertjeOptie> AfstandhouderOpties,
      List<DhZonweringOptie> ZonweringOpties,
      List<double> Q_em, List<double> Q_AHU, List<double> Q_dhum_nd, 
      RegelgevingTrace Trace)
		{
			double E_nd_Zone = 0;

			if (Berekening.TeNegerenGebruiksfuncties().Contains(RekenZone.HoofdGebruiksFunctie))
				return 0;

			bool EMisSystemIsLT = KoelingOpwekker.IsLageTemperatuur;
			TransportEnum TransportMedium_Ophaalsysteem = VerwarmingDistributie.TransportMedium;
			TransportEnum TransportMedium_Verteilsysteem = KoelingDistributie.TransportMedium;
      KoelsysteemEnum TypeEmissiesysteem = (KoelsysteemEnum)(-1); // functieoutput voor tabel 14.4, wordt niet gebruikt, dus -1
      int SysteemNummer = Tabel17_2.Systeemnummer(TransportMedium_Ophaalsysteem, TransportMedium_Verteilsysteem);
			double H_tr_adj = 0;
			double H_tr_adj_jul = 0;
      double H_ve_adj_jul = 0;
      double SetPointTemperatuurVerwarming = RekenZone.SetPointTemperatuurVerwarming;
			double SetPointTemperatuurKoeling = BepaalSetpointTemperatuurKoeling(KoelingOpwekker);
      double H_D = 0;
      double H_g_mi = 0;
      double H_T_mi_Zone = 0;
      double H_ve_adj = 0;
      double L_D = 0;
      double L_S = 0;
      double H_T_mi_zone = 0;
      double Theta_adj = 0;

      double V_dot_ve_x_ro_x_c_p = 0;
      double V_dot_ve_x_ro_x_c_p_jul = 0;

      // Month 7 is computed once before the loop; its transmission result (H_T_mi_zone) and
      // ventilation result serve as the July values in every month. In the 2012 branch Bepaal_H_D
      // also yields Theta_adj, which stays 0 in the other branch.
      if (mNEN1068_2012)
      {
        H_D = Bepaal_H_D(RekenZone, DakOpties, GevelOpties, DeurOpties, GlasOpties, PaneelOpties,
          ProfielOpties, AfstandhouderOpties, VloerOpties, false, out Theta_adj, Trace);
        H_g_mi = Bepaal_H_g_mi(RekenZone, VloerOpties, Theta_adj, 7, SetPointTemperatuurVerwarming, SetPointTemperatuurKoeling, Trace);
        H_tr_adj = Bepaal_HU(RekenZone, DakOpties, GevelOpties, VloerOpties, Theta_adj, 7, SetPointTemperatuurVerwarming, SetPointTemperatuurKoeling, true, out H_tr_adj_jul, out H_ve_adj_jul, Trace);
        H_ve_adj = 0;
        H_T_mi_zone = Regelgeving.NEN1068.Formules2012.H_T_mi(H_D, H_g_mi, H_tr_adj, H_ve_adj, Trace);
        V_dot_ve_x_ro_x_c_p_jul = BepaalWarmteoverdrachtVentilatie(RekenZoneType, RekenZoneOptie, RekenZone,
          VentilatieVoorziening, VentilatieDistributie, GebouwOptie,
          VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte,
          DoucheWTWOptie, ZonneboilerOptie, OpenVerbrandingsToestel,
          SysteemNummer, 7, true, H_tr_adj_jul, Trace);
      }
      else 
      {
        L_D = Bepaal_LD(RekenZone, DakOpties, GevelOpties, DeurOpties, GlasOpties, PaneelOpties,
          ProfielOpties, AfstandhouderOpties, false, Trace);
        L_S = Bepaal_LS(RekenZone, VloerOpties, 7, SetPointTemperatuurVerwarming, SetPointTemperatuurKoeling, Trace);
        H_tr_adj = Bepaal_HU(RekenZone, DakOpties, GevelOpties, VloerOpties, Theta_adj, 7,
          SetPointTemperatuurVerwarming, SetPointTemperatuurKoeling, true, out H_tr_adj_jul, out H_ve_adj_jul, Trace);
        H_T_mi_zone = Regelgeving.NEN1068.Formules.H_T(L_D, L_S, H_tr_adj, Trace);
        V_dot_ve_x_ro_x_c_p_jul =
          BepaalWarmteoverdrachtVentilatie(RekenZoneType, RekenZoneOptie, RekenZone,
          VentilatieVoorziening, VentilatieDistributie, GebouwOptie,
          VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte,
          DoucheWTWOptie, ZonneboilerOptie, OpenVerbrandingsToestel,
          SysteemNummer, 7, true, H_tr_adj_jul, Trace);
      }

      // H_D and L_D take no month and are reused, while the ground, adjacent-space and ventilation
      // terms are recomputed per month. H_T_mi_Zone holds the current month and H_T_mi_zone the
      // July value.
      for (int Maand = 1; Maand <= 12; ++Maand)
      {
        if (mNEN1068_2012)
        {
          H_g_mi = Bepaal_H_g_mi(RekenZone, VloerOpties, Theta_adj, Maand, SetPointTemperatuurVerwarming, SetPointTemperatuurKoeling, Trace);
          H_tr_adj = Bepaal_HU(RekenZone, DakOpties, GevelOpties, VloerOpties, Theta_adj, Maand, SetPointTemperatuurVerwarming, SetPointTemperatuurKoeling, true, out H_tr_adj_jul, out H_ve_adj_jul, Trace);
          H_ve_adj = 0;
          H_T_mi_Zone = Regelgeving.NEN1068.Formules2012.H_T_mi(H_D, H_g_mi, H_tr_adj, H_ve_adj, Trace);
          V_dot_ve_x_ro_x_c_p = BepaalWarmteoverdrachtVentilatie(RekenZoneType, RekenZoneOptie, RekenZone,
            VentilatieVoorziening, VentilatieDistributie, GebouwOptie,
            VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte,
            DoucheWTWOptie, ZonneboilerOptie, OpenVerbrandingsToestel,
            SysteemNummer, Maand, true, H_tr_adj_jul, Trace);
        }
        else
        {
          L_S = Bepaal_LS(RekenZone, VloerOpties, Maand, SetPointTemperatuurVerwarming, SetPointTemperatuurKoeling, Trace);
          H_tr_adj = Bepaal_HU(RekenZone, DakOpties, GevelOpties, VloerOpties, Theta_adj, Maand, 
            SetPointTemperatuurVerwarming, SetPointTemperatuurKoeling, true, out H_tr_adj_jul, out H_ve_adj_jul, Trace);
          H_T_mi_Zone = 
            Regelgeving.NEN1068.Formules.H_T(L_D, L_S, H_tr_adj, Trace);
          V_dot_ve_x_ro_x_c_p =
            BepaalWarmteoverdrachtVentilatie(RekenZoneType, RekenZoneOptie, RekenZone,
            VentilatieVoorziening, VentilatieDistributie, GebouwOptie,
            VerwarmingOpwekker, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte,
            DoucheWTWOptie, ZonneboilerOptie, OpenVerbrandingsToestel,
            SysteemNummer, Maand, true, H_tr_adj_jul, Trace);
        }
				
				// Arguments map by position: the monthly coefficients arrive as H_tr_adj and
				// H_ve_adj, the July ones as H_tr_adj_jul and H_ve_adj_jul, and the H_ve_adj_jul
				// output of Bepaal_HU fills the Q_sol_ss slot.
				double E_nd_C_Zone = BerekenBenodigdeEnergieKoeling(RekenZoneType, RekenZone, 
          VentilatieVoorziening, VentilatieDistributie,
          GlasOpties, ProfielOpties, AfstandhouderOpties, PaneelOpties,
          DeurOpties, ZonweringOpties, GevelOpties, DakOpties,
          SetPointTemperatuurKoeling, Maand, H_T_mi_Zone, H_T_mi_zone, V_dot_ve_x_ro_x_c_p, V_dot_ve_x_ro_x_c_p_jul, H_ve_adj_jul, Trace);

        E_nd_Zone += E_nd_C_Zone;
        Q_em[Maand - 1] += E_nd_C_Zone;

        double F_dhum_nd = 0;
				
        // F_dhum_nd stays 0 unless both transport media differ from -1 and the distribution medium
        // is not NaN. Otherwise the factor comes from table 17.2 for the two media and the
        // generator's low-temperature flag.
        if (TypeEmissiesysteem == KoelsysteemEnum.ZonNet)
          EMisSystemIsLT = false;
				else if ((int)TransportMedium_Ophaalsysteem != -1 && (int)TransportMedium_Verteilsysteem != -1 && TransportMedium_Verteilsysteem != TransportEnum.NaN)
				{
					F_dhum_nd = Tabel17_2.f_dhum(
						TransportMedium_Ophaalsysteem,
						TransportMedium_Verteilsysteem,
						EMisSystemIsLT);
				}

				Q_dhum_nd[Maand - 1] += Regelgeving.NEN7120.Formules.Q_dhum_nd(F_dhum_nd, E_nd_C_Zone, Trace);
			}
      // The method returns E_nd_Zone; Q_em is evaluated here with p_C fixed at 1.
      double p_C = 1;
      Regelgeving.NEN7120.Formules.Q_em(E_nd_Zone, p_C, Trace);

      return E_nd_Zone;
    }

    /// <summary>
    /// Returns one month's cooling need. It computes transmission and ventilation losses against
    /// the cooling setpoint, then internal and solar gains, then the utilisation from the zone's
    /// time constant, and combines them in Q_nd_C. A zone with zero or negative usable floor area
    /// yields 0.
    /// </summary>
    private double BerekenBenodigdeEnergieKoeling(
      DhRekenZoneOptieType RekenZoneType,
      DhRekenZoneVast RekenZone,
      DhVentilatieVoorzieningOptie VentilatieVoorziening,
      DhVentilatieDistributieOptie VentilatieDistributie,
      List<DhKozijnGlasOptie> GlasOpties,
      List<DhKozijnProfielOptie> ProfielOpties,
      List<DhAfstandhoudertjeOptie> AfstandhouderOpties,
      List<DhKozijnPaneelOptie> PaneelOpties,
      List<DhKozijnDeurOptie> DeurOpties,
      List<DhZonweringOptie> ZonweringOpties,
      List<DhGevelIsolatieOptie> GevelIsolaties,
      List<DhDakIsolatieOptie> DakIsolaties,
      double SetpointTemperatuur,
      int Maand,
      double H_tr_adj,
      double H_tr_adj_jul,
      double H_ve_adj,
      double H_ve_adj_jul,
      double Q_sol_ss,
      RegelgevingTrace Trace)
    {
      double GebruiksOppervlakte = RekenZone.GebruiksOppervlakte;
      if (GebruiksOppervlakte <= 0)
        return 0;

      GebruiksfunctieEnum HoofdGebruiksFunctie = RekenZone.HoofdGebruiksFunctie;

      // Bereken maandberekening
      double theta_i_C_set = SetpointTemperatuur;
      // Buitentemperatuur is indexed directly by the month number; t from table 21.1 is reused for
      // the losses, internal gains and solar gain.
      double theta_e = mKlimaatData.Buitentemperatuur[Maand];
      double t = Tabel21_1.t(Maand);
      double Q_tr_Maand = Regelgeving.NEN7120.Formules.Q_tr(H_tr_adj, theta_i_C_set, theta_e, t, Trace);
      double Q_ve_Maand = Regelgeving.NEN7120.Formules.Q_ve(H_ve_adj, theta_i_C_set, theta_e, t, Trace);

      bool Woningbouw = RekenZone.IsWoningbouw;
      // Bereken interne warmte wonen of nietwonen
      double F_int = 0;
      // Dwellings take internal heat straight from the zone, and the winter surcharge is added
      // only in months 1, 2 and 12.
      if (Woningbouw)
      {
        F_int = RekenZone.InterneWarmteWoning;
        if (Maand == 1 || Maand == 2 || Maand == 12)
          F_int += RekenZone.InterneWarmteWoningWinter;
      }
      else
      {
        // The four lists run in parallel, one entry per usage function, pairing table values with
        // that function's loss area.
        List<double> q_oc = new List<double>();
        List<double> T_usi = new List<double>();
        List<double> A_f_j = new List<double>();
        List<double> q_A = new List<double>();

        for (int gf = 0; gf < RekenZone.GebruiksFuncties.Count; gf++)
        {
          double GebruiksFunctie_VerliesOppervlakte = RekenZone.GebruiksFunctieVerliesOppervlaktes[gf];
          GebruiksfunctieEnum Gebruiksfunctie = RekenZone.GebruiksFuncties[gf];

          q_oc.Add(Tabel10_1.q_oc(Gebruiksfunctie));
          T_usi.Add(Tabel10_1.T_usi(Gebruiksfunctie));
          A_f_j.Add(GebruiksFunctie_VerliesOppervlakte);
          q_A.Add(Tabel10_2.q_A(Gebruiksfunctie));
        }

        // BouwelementType is set to 1, so F_occ_lux becomes 0.3 here.
        int BouwelementType = 1;
        bool Geintegreerd = false;
        double E_per_int = RekenZone.EnergieVerbruikVerlichting;
        double F_occ_lux = 1;
        if (BouwelementType != 0)
        {
          F_occ_lux = 0.3;
        }
        else if (Geintegreerd) 
        {
          F_occ_lux = 0.5;
        }
        // Without both a ventilation supply option and a distribution option, F_int stays 0 for a
        // non-dwelling zone.
        if (VentilatieVoorziening != null && VentilatieDistributie != null)
        {
          double q_v_inst_rekenwaarde = Tabel4.f_kan(VentilatieDistributie.LuchtdichtheidsKlasse);
          double q_v_spec = RekenZone.q_g_spec;
          double q_v_inst = Regelgeving.NEN8088.Formules.q_vInst_reken(q_v_inst_rekenwaarde, q_v_spec, GebruiksOppervlakte, Trace);
          double delta_q_v_comp_spec = 0;
          double ZoneTmin = RekenZone.f_T;

          double P_eff_for_tot = Bepaal_P_eff_for_tot(RekenZoneType, VentilatieVoorziening, q_v_inst_rekenwaarde, Trace);
          // Bepaal_Peff_zone also returns delta_q_v_comp_spec, which F_int_V uses together with
          // E_V_el.
          double P_eff_zone = Bepaal_Peff_zone(RekenZone, VentilatieVoorziening, VentilatieDistributie, q_v_inst, P_eff_for_tot, out delta_q_v_comp_spec, Trace);
          double E_V_el = Regelgeving.NEN8088.Formules.E_V_el(P_eff_zone, ZoneTmin, t, mVersie8088, Trace);

          double F_int_Oc = Regelgeving.NEN7120.Formules.F_int_Oc(q_oc, T_usi, A_f_j, Trace);
          double F_int_A = Regelgeving.NEN7120.Formules.F_int_A(q_A, A_f_j, Trace);
          double F_int_L = Regelgeving.NEN7120.Formules.F_int_L(F_occ_lux, E_per_int, Tabel21_1.t_an(), Trace);
          double F_int_V = Regelgeving.NEN7120.Formules.F_int_V(delta_q_v_comp_spec, E_V_el, t, Trace);
          double F_int_dis = Regelgeving.NEN7120.Formules.F_int_dis();

          F_int = Regelgeving.NEN7120.Formules.F_int(F_int_Oc, F_int_A, F_int_L, F_int_V, F_int_dis, Trace);

        }
      }

      double Q_int = Regelgeving.NEN7120.Formules.Q_int(F_int, t, Trace);

      double a_sol = RekenZone.CorrectieFactorZonwering;

      double A_sol_u_Maand = 0;

      // The summed solar heat flow over the zone's openings and envelope options is multiplied by
      // t to give the month's solar gain Q_sol.
      double Som_F_sol = Bereken_Som_F_sol(RekenZone, GlasOpties, ProfielOpties, AfstandhouderOpties, PaneelOpties, DeurOpties, ZonweringOpties, 
        GevelIsolaties, DakIsolaties, Maand, true, !Woningbouw, false, A_sol_u_Maand, Trace);
      double Q_sol = Som_F_sol * t;

      double Q_ht = Regelgeving.NEN7120.Formules.Q_ht(Q_tr_Maand, Q_ve_Maand, Trace);
      double Q_gn = Regelgeving.NEN7120.Formules.Q_gn(Q_int, Q_sol, Trace);

      // a_red combines a fixed 0.3 with the number of thermostat setback days returned for
      // cooling.
      double a_uur_dag_koeling = 0.3;
      double DagenThermostaatOmlaag = BepaalDagenThermostaatOmlaag(RekenZone, true);
      double a_red = Regelgeving.NEN7120.Formules.a_red(a_uur_dag_koeling, DagenThermostaatOmlaag, Trace);

      double C_m = Regelgeving.NEN7120.Formules.C_m(BepaalInterneWarmtecapaciteit(RekenZone), GebruiksOppervlakte, Trace);

      // tau uses the July coefficients rather than this month's, so the time constant is the same
      // for every month. gamma is the gain-to-loss ratio, and n_ls is the utilisation factor
      // derived from gamma and from a, which is built from 1.0, tau and 15.0.
      double tau = Regelgeving.NEN7120.Formules.tau(C_m, H_tr_adj_jul, H_ve_adj_jul, Trace);
      double gamma = Regelgeving.NEN7120.Formules.y(Q_gn, Q_ht, Trace);
      double a = Regelgeving.NEN7120.Formules.a(1.0, tau, 15.0, Trace);
      double n_ls = Regelgeving.NEN7120.Formules.n_ls(gamma, a, Trace);
      double Q_nd_C = Regelgeving.NEN7120.Formules.Q_nd_C(a_red, Q_gn, n_ls, Q_ht, Trace);

      return Q_nd_C;
    }

    /// <summary>
    /// Returns the generator's own efficiency when it is positive, with EigenWaarde true. Otherwise
    /// EigenWaarde is false and the value comes from table 17.6. For that lookup e_Chp_el is 1,
    /// except for condensing and gas absorption machines, whose value comes from table 14.17 using
    /// the nominal power divided by 1000.
    /// </summary>
    private double BepaalOpwekkingsrendementKoeling(DhKoelingOpwekkerOptie KoelingOpwekker, bool Woningbouw, out bool EigenWaarde)
    {
      EigenWaarde = true;
      double n_gen = KoelingOpwekker.OpwekkingsRendement;
			if (n_gen <= 0)
			{
				EigenWaarde = false;

				KoelsysteemEnum TypeToestel = KoelingOpwekker.TypeToestel;
				int TypeCompressieKoelMachine = KoelingOpwekker.TypeCompressieKoelMachine;

				double e_Chp_el = 1;
				double P_C = KoelingOpwekker.NominaalVermogen;
				if (TypeToestel == KoelsysteemEnum.CondenserendeKoelmachine)
				{
					e_Chp_el = Tabel14_17.e_chp_el_na2006(P_C / 1000, false);
				}
				else if (TypeToestel == KoelsysteemEnum.Gasabsorptiekoelmachine)
				{
					e_Chp_el = Tabel14_17.e_chp_th_na2006(P_C / 1000, false, false);
				}
				n_gen = Tabel17_6.n_gen(
						TypeToestel,
						e_Chp_el,
						TypeCompressieKoelMachine,
						Woningbouw);
      }
			return n_gen;
		}

    /// <summary>
    /// Returns the nominal power for adsorption, condensing, gas absorption and Turboprikker
    /// machines, and 0 for any type not listed. For ZonNet it returns a storage-based value
    /// computed from fixed inputs: 10 for the buffer, an empty collector list, and 1 for both tank
    /// and factor.
    /// </summary>
    private double BepaalThermischKoelVermogen(DhKoelingOpwekkerOptie KoelingOpwekker, double n_gen, RegelgevingTrace Trace)
    {
      double P_C = 0;
      double V_tank = 1;
      double p_om = 1;
      KoelsysteemEnum TypeToestel = KoelingOpwekker.TypeToestel;
      if (TypeToestel == KoelsysteemEnum.Adsorptiekoelmachine ||
        TypeToestel == KoelsysteemEnum.CondenserendeKoelmachine ||
        TypeToestel == KoelsysteemEnum.Gasabsorptiekoelmachine ||
        TypeToestel == KoelsysteemEnum.Turboprikker)
      {
        P_C = KoelingOpwekker.NominaalVermogen;
      }
      else if (TypeToestel == KoelsysteemEnum.ZonNet)
      {
        double Q_sto_bu = 10;
        List<double> Q_col = new List<double>();
        P_C = Regelgeving.NEN7120.Formules.P_gen_sto(Q_sto_bu, Q_col, V_tank, p_om, Trace);
      }

      return P_C;
    }

    /// <summary>
    /// Sums usable floor area over all zones; an empty list gives 0.
    /// </summary>
    private double BerekenOppervlakteRekenzones(List<DhRekenZoneVast> RekenZones)
    {
      double Oppervlakte = 0;
      foreach (DhRekenZoneVast RekenZone in RekenZones)
      {
        Oppervlakte += RekenZone.GebruiksOppervlakte;
      }
      return Oppervlakte;
    }

    /// <summary>
    /// Appends one yearly PV production value to E_pr_el and a factor 1 to f_us_el, so both lists
    /// grow together. This happens only when the chosen PV option has an orientation other than -1
    /// and a slope of at most 180; otherwise neither list changes.
    /// </summary>
    private void BepaalProductieElektriciteit(DhBranchBound Probleem, DhBranchBoundOplossing Oplossing, List<double> E_pr_el, List<double> f_us_el, RegelgevingTrace Trace)
    {
      int OptieTypeIndexPVPanelen = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.PVPanelen);
      // The chosen option is found from the start index of the PV option type and the option index
      // the solution holds at that position.
      DhPVPanelenOptie PVOptie = (Probleem.OptieTypes[OptieTypeIndexPVPanelen].Opties[Oplossing[OptieTypeIndexPVPanelen]] as DhPVPanelenOptie);

      if ((int)PVOptie.Orientatie != -1 && PVOptie.Helling <= 180)
      {
        double A_coll_od = PVOptie.Oppervlakte;
        double beta_coll = PVOptie.Helling;
        OrientatieEnum gamma_coll = PVOptie.Orientatie;
        BouwintegratieZonnestroompanelenEnum BouwIntegratieType = PVOptie.IntegratieType;
        double F_sh_ob_an = PVOptie.F_sh_ob_an;

        double eta_PV_ref = Tabel20_1.RF_pv(BouwIntegratieType);
        double S_PV_ref = PVOptie.WattPiekVermogenPerM2; // fabrieksspecificatie (moet een bepaalde bron zijn (STC of ...)
        ZonnestroompaneelCelTypeEnum CelType = PVOptie.CelType;
        // When the manufacturer's peak power per m2 is zero or negative, the table value for the
        // cell type is used instead.
        if (S_PV_ref <= 0)
          S_PV_ref = Tabel20_2.S(CelType);
        double c_s_PV = Tabel20_5.c_s_PV(F_sh_ob_an);

        List<double> l_sol = new List<double>();
        List<double> t = new List<double>();

        // The loop fills l_sol and t for the whole year. It also evaluates each month on its own
        // with one-element lists, but only the yearly figure computed after the loop is appended.
        for (int Maand = 1; Maand <= 12; ++Maand)
        {
          // Monthly irradiation is the table value for this slope and orientation, scaled by the
          // climate's solar factor for the month.
          double l_sol_Maand = mKlimaatData.FactorZonnestraling[Maand] * Tabel21_2.l_sol(Maand, beta_coll, gamma_coll);
          l_sol.Add(l_sol_Maand);
          t.Add(Tabel21_1.t(Maand));

          List<double> l_sol_Maand2 = new List<double>();
          List<double> t_Maand2 = new List<double>();

          l_sol_Maand2.Add(l_sol_Maand);
          t_Maand2.Add(Tabel21_1.t(Maand));
          double Q_PV_opv = Regelgeving.NEN7120.Formules.Q_PV_opv(F_sh_ob_an, A_coll_od, l_sol_Maand2, t_Maand2, Trace);
          Regelgeving.NEN7120.Formules.E_pr_el_PV(eta_PV_ref, S_PV_ref, c_s_PV, Q_PV_opv, Trace);
        }

        double Q_PV_opv2 = Regelgeving.NEN7120.Formules.Q_PV_opv(F_sh_ob_an, A_coll_od, l_sol, t, Trace);
        f_us_el.Add(1); // eigengebruik deel PV wordt dan onderdeel uitgesloten P_PV

        double E_pr_el_PV = Regelgeving.NEN7120.Formules.E_pr_el_PV(eta_PV_ref, S_PV_ref, c_s_PV, Q_PV_opv2, Trace);
        double V_PVT_vat = PVOptie.VolumeBuffervat;

        // Only a covered PVT system with a positive buffer volume has its yield scaled by the
        // table 20.3 factor for collector area and buffer volume.
        if (PVOptie.IsPVTSysteem && !PVOptie.IsPVTOnafgedekt && V_PVT_vat > 0)
				{
          double f_PVT_PV = Tabel20_3.f_PVT_PV(A_coll_od, V_PVT_vat);
          E_pr_el_PV *= f_PVT_PV;
        }
        E_pr_el.Add(E_pr_el_PV);
      }
    }
  }
}
