/*
 * Methods of a partial calculation class that turn building-model data into the monthly inputs for
 * heat transmission. These inputs include ventilation volume flows, boundary reduction factors,
 * room and setpoint temperatures, and thermostat setback hours and days. They also include
 * transmission coefficients for constructions, floors, sunspaces and adjacent unheated rooms, a
 * curtain reduction factor and a hot-water demand. Values come from property lookups in
 * Gebouwmodel, from zones cached in mRekenzones (which must hold every zone id passed in) and from
 * monthly arrays in mKlimaatData. Instance flags mUitgebreid, mNEN1068_2012, mBestaandeBouw, mEzie
 * and mVersie7120 choose between formula routes. Bepaal_HU builds on Bepaal_H_D, Bepaal_LD and
 * Bepaal_LS, and every formula call receives the same Trace.
 */
#region using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhDomeinAlgemeen;
using DhGebouwModel;
using DhGebouwModel.DhFunctiesModel;
using DhGebouwModel.Grid;
using DhInstallatiesModel;
using DhInstallatiesModel.DhInstantiesModel;
using DhObject;
using DhPlanModel;
using AlbeNia;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.EzieData;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;
using Regelgeving.Ventilatie;
using Rg.Algemeen.Berekeningen;
using WoningwetType = DBB.WoningwetType;

#endregion

namespace Regelgeving.NEN7120
{
    /// <summary>
    ///     Definieert methodes voor het berekenen van formules die in de norm NEN 7120 zijn beschreven
    /// </summary>
    public partial class Berekening
    {
        #region Opdelen in HandMatig

		/// <summary>
		/// Returns a ventilation volume flow for one room and reports through VanBuiten whether
		/// that flow counts as coming from outside; the route depends on whether the room has a
		/// "Hoogte" property.
		/// </summary>
		private double BepaalLuchtVolumestroomVentilatie(Guid RuimteId, double RuimteAg, GebruiksfunctieEnum Gebruiksfunctie, out bool VanBuiten)
		{
			double V_ve_ruimte = 0;
			double qv_inf_21 = 0.5;
            double ruimteHoogte = 0;

            // A room with a height gets an infiltration flow of 0.5 times floor area times height
            // divided by 3600; for example Ag 20 and height 2.6 give 0.5 × 20 × 2.6 / 3600 ≈
            // 0.0072.
            bool heeftHoogte = (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RuimteId, "Hoogte", out ruimteHoogte, null));
            if (heeftHoogte)
            {
                VanBuiten = true;
                V_ve_ruimte = qv_inf_21 * RuimteAg * ruimteHoogte / 3600;
            }
            else
            {
                VanBuiten = false;
				// Without a height, the required capacity from the ventilation calculation is
				// used, with this building model and building id copied into a fresh
				// Ventilatie.Berekening.
				Ventilatie.Berekening berekening = new Ventilatie.Berekening()
                {
					Gebouwmodel = this.Gebouwmodel,
					GebouwId = this.GebouwId
				};

				double Qv_minimaal;
                double V_mech = berekening.BepaalVereisteVentilatiecapaciteit(RuimteId, Gebruiksfunctie, out Qv_minimaal);
                // The result is the larger of 0.9 × Ag and the mechanical capacity; for Ag 20 that
                // is 18, unless V_mech is for example 21, in which case 21 is returned.
                V_ve_ruimte = RuimteAg * 0.9;
                if (V_ve_ruimte < V_mech)
                {
                    V_ve_ruimte = V_mech;
                }
                // In this branch VanBuiten is true only when the ventilation calculation reports a
                // positive minimum flow.
                if (Qv_minimaal > 0)
                {
                    VanBuiten = true;
                }
            }

            return V_ve_ruimte;
        }

        /// <summary>
        /// Reduction factor f for a boundary type, built from inside, outside and adjacent
        /// temperatures plus above/below corrections. It returns 0 when Ti equals Te (no division)
        /// and for any boundary type not listed below.
        /// </summary>
        private static double Bepaal_f(double Ti, double Te, double Ta, double DTboven, double DTonder, BegrenzingTypeEnum Begrenzing, bool IsVloer = false, bool IsDak = false)
        {
            double retValue = 0;

            if (Ti - Te != 0)
            {
                if (Begrenzing == BegrenzingTypeEnum.UnheatedSpace)
                {
                    // Unheated space uses only the lower correction; for example Ti 20, Te 5, Ta
                    // 10 and DTonder 1 give (20 + 1 − 10) / 15 ≈ 0.73.
                    retValue = (Ti + DTonder - Ta) / (Ti - Te);
                }
                else if (Begrenzing == BegrenzingTypeEnum.Kruipruimte)
                {
                    retValue = (Ti + DTboven - (Ta + DTonder)) / (Ti - Te);
                }
                else if (Begrenzing == BegrenzingTypeEnum.BuitenLucht || Begrenzing == BegrenzingTypeEnum.PolderDike)
                {
                    // Outdoor air and polder dike default to 1; only floors and roofs get a
                    // correction, and when both flags are set the roof correction DTboven wins.
                    retValue = 1;
                    if (IsVloer | IsDak)
                    {
                        retValue = (Ti + ((IsDak) ? DTboven : DTonder) - Te) / (Ti - Te);
                    }
                }
                else if (Begrenzing == BegrenzingTypeEnum.AttachedNeighbourBuilding)
                {
                    retValue = (Ti + DTboven - (Ta + DTonder)) / (Ti - Te);
                }
                else if (Begrenzing == BegrenzingTypeEnum.AttachedNeighbourAppartment)
                {
                    // For an attached neighbouring apartment the factor is Te / (Ti − Te),
                    // independent of Ta.
                    retValue = Te / (Ti - Te);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Bepaal de ruimtetemperatuur
        /// </summary>
        private double BepaalRuimteTemperatuur(Guid ruimteId)
        {
            // The out argument of the lookup overwrites this value. When the lookup fails, one of
            // the branches below sets the result instead.
            double retValue = 20;
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, ruimteId, "ruimtetemperatuur", out retValue))
            {
                // Rooms recognised as neighbours ("buren") get 10 before any name matching is
                // tried.
                if (RegelgevingDataExtractor.IsBuren(this.Gebouwmodel, ruimteId))
                {
                    retValue = 10;
                }
                else
                {
                    // The instance name is lowercased, so matching is case-insensitive. The order
                    // of the tests decides ties: a name containing both "bad" and "slaap" gets 22.
                    string instantieNaam = CYMELIA.GebouwModelDataExtractor.GeefInstantieNaam(this.Gebouwmodel, ruimteId).ToLower();
                    if (instantieNaam.Contains("bad"))
                    {
                        retValue = 22;
                    }
                    else if (instantieNaam.Contains("woon") || instantieNaam.Contains("keuken") || instantieNaam.Contains("kook") || instantieNaam.Contains("kantoor") || instantieNaam.Contains("studeer"))
                    {
                        retValue = 20;
                    }
                    else if (instantieNaam.Contains("slaap") || instantieNaam.Contains("slpk"))
                    {
                        retValue = 18;
                    }
                    else if (instantieNaam.Contains("buren"))
                    {
                        retValue = 10;
                    }
                    else
                    {
                        // A name matching none of the keywords yields -273.
                        retValue = -273;
                    }
                }
            }


            return retValue;
        }

        /// <summary>
        /// Returns the heat transfer coefficient through adjacent spaces: a sunspace part when one
        /// is present, plus an attached-apartment part for existing buildings or an AOR part
        /// otherwise. Both out values start at 0, so callers get 0 for them when there is no
        /// sunspace.
        /// </summary>
        private double Bepaal_HU(Guid RekenzoneId, int Maand, double T_int_set_H, double T_int_set_C, bool Koeling, out double b_tr_postSerreDak, out double Q_sol_ss, RegelgevingTrace Trace)
        {
            double H_ig = 0;
            b_tr_postSerreDak = 0;
            Q_sol_ss = 0;

            EPGRekenzone Zone = mRekenzones[RekenzoneId];

            // A sunspace is only taken into account when it has both its own daylight openings and
            // openings in the separation with the zone, and only in the extended (mUitgebreid)
            // route.
            bool hasSerre = (Zone.Serre.Daglichtopeningen.Count > 0) && (Zone.Serre.ScheidingDaglichtopeningen.Count > 0);

            if (this.mUitgebreid && hasSerre) 
            { 
                double H_iu = 0; ;
                double H_ue = 0; ;

                if (this.mNEN1068_2012)
                {
                    // The separation uses the zone id and the sunspace envelope uses Guid.Empty.
                    // Both pass the sunspace room id, which Bepaal_H_D forwards to
                    // VerzamelGegevensKoudebruggen.
                    double H_D_serre_scheiding = Bepaal_H_D(RekenzoneId, Zone.Serre.ScheidingConstructies, Zone.Serre.ScheidingDaglichtopeningen, Zone.Serre.Vloeren, Zone.Serre.RuimteId, Trace);
                    double H_D_serre = Bepaal_H_D(Guid.Empty, Zone.Serre.Constructies, Zone.Serre.Daglichtopeningen, Zone.Serre.Vloeren, Zone.Serre.RuimteId, Trace);
                    // A_g is fixed at 0 for the H_iu formula here.
                    double A_g = 0;

                    double H_V_ue = Formules2012.H_V_ue(H_D_serre, Trace);
                    double b_U = Formules2012.b_U(H_D_serre, H_D_serre_scheiding, Trace);
                    H_iu = Formules2012.H_iu(H_D_serre_scheiding, A_g, Trace);
                    H_ue = Formules2012.H_ue(H_D_serre, H_V_ue, Trace);
                }
                else
                {
                    // Without mNEN1068_2012 the older route works with L_D and L_S transmission
                    // coefficients instead of H_D.
                    double L_D_serre_scheiding = 0;
                    double L_S_serre_scheiding = 0;
                    double L_S_sere = 0;


                    L_D_serre_scheiding = Bepaal_LD(RekenzoneId, Zone.Serre.ScheidingConstructies, Zone.Serre.ScheidingDaglichtopeningen, true, Trace);

                    //Er kan maar 1 scheidingsperimeter zijn
                    if (Zone.Serre.ScheidingPerimeters.Count > 0)
                    {
                        // Only the first separation perimeter's length and Psi_e are used; all
                        // other L_S inputs are passed as 0.
                        L_S_serre_scheiding = NEN1068.Formules.L_S(0, 0, 0, 0, 0, Zone.Serre.ScheidingPerimeters[0].Lengte, 0, Zone.Serre.ScheidingPerimeters[0].Psi_e, 0, Trace);
                    }

                    double L_D_serre = Bepaal_LD(Zone.Serre.RuimteId, Zone.Serre.Constructies, Zone.Serre.Daglichtopeningen, false, Trace);

                    double a = Formules.a(Maand, Trace);
                    // The sunspace floors use a factor a that depends on the month only, not on
                    // the setpoints.
                    L_S_sere = Bepaal_LS(Zone.Serre.Vloeren, a, Trace);

                    H_iu = NEN1068.Formules.H_iu(L_D_serre_scheiding, L_S_serre_scheiding, Trace);
                    H_ue = NEN1068.Formules.H_ue(L_D_serre, L_S_sere, Trace);
                }

                // l_H_m is the month length from Tabel21_1; it is reused for the solar gain and
                // the b_tr formulas below.
                double l_H_m = Tabel21_1.t(Maand);

                double BuitenTemp = mKlimaatData.Buitentemperatuur[Maand];

                // mVersie7120 below 1 selects the 2004 solar gain route for the sunspace;
                // otherwise gains are summed per separation construction and sunspace floor.
                if (this.mVersie7120 < 1)
                {
                    // NEN 7120 2004, formule 21.9.14
                    double F_sh_ob = Bepaal_F_sh_ob(BeschaduwingSituatieEnum.NietMogelijk, Zone.Serre.GemiddeldeHellingshoek, Zone.Serre.GemiddeldeOrientatie, 0, Koeling);

                    // NEN 7120 2004, formule 21.9.17
                    double f_sw = 0.25;
                    // A_tr sums the separation openings and separation constructions. Multiplied
                    // by f_sw 0.25 this gives the solar-absorbing area, so 8 m² of openings and 12
                    // m² of wall give A_sol_ss = 5.
                    double A_tr = 0;
                    foreach (EPGDaglichtopening dag in Zone.Serre.ScheidingDaglichtopeningen)
                    {
                        A_tr += dag.A_w;
                    }
                    foreach (EPGConstructie trans in Zone.Serre.ScheidingConstructies)
                    {
                        A_tr += trans.A;
                    }
                    double A_sol_ss = Formules.A_sol_ss(f_sw, A_tr, Trace);

                    // NEN 7120 2004, formule 21.9.16
                    double l_sol = mKlimaatData.FactorZonnestraling[Maand] * Tabel21_2.l_sol(Maand, Zone.Serre.GemiddeldeHellingshoek, Zone.Serre.GemiddeldeOrientatie);
                    double F_sol_ss_in = Formules.F_sol_ss_in(F_sh_ob, A_sol_ss, l_sol, Trace);

                    #region NEN 7120 2004, formule 21.9.15

                    // This list stays empty, so only the separation daylight openings contribute
                    // to Som_F_sol.
                    List<EPGConstructie> Constructies = new List<EPGConstructie>();

                    DhBasisGuidLijst rekenZoneIds = new DhBasisGuidLijst(1);
                    rekenZoneIds.Add(RekenzoneId);
                    // isWoonfunctie is true exactly when IsWoningbouw returns false for this
                    // single zone.
                    bool isWoonfunctie = !IsWoningbouw(rekenZoneIds);

                    double Som_F_sol = Bereken_Som_F_sol(Zone.Serre.ScheidingDaglichtopeningen, Constructies, Maand, Koeling, isWoonfunctie, true, Zone.Serre.FractieTransparant, Zone.CorrectiefactorZonwering, false, Trace);
                    double F_sol_ss = Formules.F_sol_ss(F_sol_ss_in, Som_F_sol, Trace);

                    Q_sol_ss = Formules.Q_sol_ss(F_sol_ss, l_H_m, Trace);
                    #endregion
                }
                else
                {
                    double Som_F_sol = 0;
                    foreach (EPGConstructie trans in Zone.Serre.ScheidingConstructies)
                    {
                        double FractieTransparant = trans.FractieTransparant;
                        // The transparent fraction is rounded down to a multiple of 0.2 after
                        // adding cTolerantie. With a small tolerance 0.59 becomes 0.4, while a
                        // value just under 0.6 within the tolerance becomes 0.6.
                        FractieTransparant = Math.Floor((FractieTransparant + cTolerantie) * 5) / 5;

                        double A_k = trans.A;
                        double l_sol_k = mKlimaatData.FactorZonnestraling[Maand] * Tabel21_2.l_sol(Maand, trans.Helling, trans.Orientatie);

                        Som_F_sol += Formules.F_sol_k(FractieTransparant, A_k, l_sol_k, Trace);
                    }

                    foreach (EPGVloer vloer in Zone.Serre.Vloeren)
                    {
                        double FractieTransparant = vloer.FractieTransparant;
                        FractieTransparant = Math.Floor((FractieTransparant + cTolerantie) * 5) / 5;

                        double A_k = vloer.Amidden + vloer.Arand;
                        // Floors are looked up with tilt 0 and orientation None in the l_sol
                        // table.
                        double l_sol_k = mKlimaatData.FactorZonnestraling[Maand] * Tabel21_2.l_sol(Maand, 0, OrientatieEnum.None);

                        Som_F_sol += Formules.F_sol_k(FractieTransparant, A_k, l_sol_k, Trace);
                    }

                    Q_sol_ss = Formules.Q_sol_ss(Som_F_sol, l_H_m, Trace);
                }

                // For cooling the plain b_tr_ss overload is used whenever H_ue + H_iu is non-zero.
                // Otherwise, including cooling with a zero sum, the heating route with gain
                // utilisation runs.
                if (Koeling && (Math.Abs(H_ue + H_iu) > 0))
                {
                    b_tr_postSerreDak = Formules.b_tr_ss(H_ue, H_iu, Trace);
                }
                else
                {
                    // n_ve_ss comes from Formules.a with fixed arguments 1, 8 and 15.
                    double n_ve_ss = Formules.a(1d, 8d, 15d, Trace);

                    // T_int_set wordt Tint voor deze serre plus het gebouw; NEN 1068, formule 8.FM.482
                    double y_ss = 0;
                    // y_ss is only computed for a positive H_ue, and n_gn_ss only for a positive
                    // y_ss; both stay 0 otherwise, which keeps the formulas from dividing by zero.
                    if (H_ue > 0)
                    {
                        y_ss = Formules.y_ss(Q_sol_ss, H_ue, T_int_set_H, BuitenTemp, l_H_m, Trace);
                    }
                    double n_gn_ss = 0;
                    if (y_ss > 0)
                    {
                        n_gn_ss = Formules.n_gn_ss(n_ve_ss, y_ss, Trace);
                    }

                    b_tr_postSerreDak = 0;
                    // When H_ue + H_iu is not positive, b_tr stays 0, which gives a zero H_U for
                    // the sunspace below.
                    if (H_ue + H_iu > 0)
                    {
                        b_tr_postSerreDak = Formules.b_tr_ss(H_ue, H_iu, n_gn_ss, Q_sol_ss, T_int_set_H, BuitenTemp, l_H_m, Trace);
                    }
                }

                // Bereken H_U voor de serre (muur)
                if (this.mNEN1068_2012)
                {
                    // H_ig for the sunspace combines the separation coefficient H_iu with the
                    // reduction factor found above, using the formula set that matches
                    // mNEN1068_2012.
                    H_ig = Formules2012.H_U(H_iu, b_tr_postSerreDak, Trace);
                }
                else
                {
                    H_ig = NEN1068.Formules.H_U(H_iu, b_tr_postSerreDak, Trace);
                }
            }

            // Bestaande bouw
            // Tussenwoningen, eindwoningen en hoekwoningen:
            // extra warmteverlies door de grenzende ruimten naast wel-geïsoleerde woningen in rij.
            if (this.mBestaandeBouw)
            {
                // Got naar tabel 10.6 en vond:
                // G, K: de andere appartement wordt beschouwd als een bergruimte e.d. niet zijnde een verblijfsruimte.
                // L: de andere woning wordt beschouwd als een bergruimte e.d. niet zijnde een verblijfsruimte
                // H: de grenzende ruimte wordt beschouwd als een bergruimte e.d. niet zijnde een verblijfsruimte, waarbij de constructies daarvan slecht zijn geïsoleerd. Bij tussenwoningen worden dan de kamerafmetingen als bij alleenstaande woningen opgevat. Bij eindwoningen en hoekwoningen wordt dan uitgegaan van de kamerafmetingen als bij tussenwoningen.
                // Dit heeft dus alleen met binnentemperatuur iets te maken, maaar dat is nu al in de B^tr factor verwerkt.
                // We nemen daarom aan dat het om extra warmteverlies gaat.
                List<double> Aoppervlakten = new List<double>();
                List<double> Ucoefs = new List<double>();
                // Constructions add A and U, floors add Amidden and Umidden. The two lists stay
                // index-aligned so that SomAU can pair them.
                foreach (EPGConstructie Constructie in Zone.Constructies)
                {
                    if (Constructie.Begrenzing == BegrenzingTypeEnum.AttachedNeighbourAppartment)
                    {
                        Aoppervlakten.Add(Constructie.A);
                        Ucoefs.Add(Constructie.U);
                    }
                }
                foreach (EPGVloer Vloer in Zone.Vloeren)
                {
                    if (Vloer.Begrenzing == BegrenzingTypeEnum.AttachedNeighbourAppartment)
                    {
                        Aoppervlakten.Add(Vloer.Amidden);
                        Ucoefs.Add(Vloer.Umidden);
                    }
                }
                // NEN 7120 2012, tabel 10.2
                if (Aoppervlakten.Count > 0)
                {
                    double SomAU = 0f;
                    for (int i = 0; i < Aoppervlakten.Count; ++i)
                    {
                        // Each U is rounded up to two decimals with tolerance before weighting.
                        // U_obj is the area-weighted mean: areas 10 and 5 with U 0.4 and 1.0 give
                        // SomAU 9 and U_obj 0.6.
                        SomAU += Aoppervlakten[i] * Ucoefs[i].AfrondenNaarBovenMetTolerantie(2, cTolerantie);
                    }
                    double U_obj = 0f;
                    if (Aoppervlakten.Sum() > 0)
                    {
                        U_obj = SomAU / Aoppervlakten.Sum();
                    }
                    double A_g = 0f;
                    // H_D_for receives the unrounded U values and the zone's D_U_for, while b_tr
                    // uses the rounded mean.
                    double H_D_for = Formules2012.H_D_for(Aoppervlakten, Ucoefs, Zone.D_U_for, Trace);
                    double H_iu = Formules2012.H_iu(H_D_for, A_g, Trace);
                    // For U_obj 0.6 this gives b_tr = 1 / (1 + 0.12) ≈ 0.893.
                    double b_tr = 1f / (1 + (U_obj / 5));
                    // Added to any sunspace contribution rather than replacing it.
                    H_ig += Formules2012.H_U(H_iu, b_tr, Trace);
                }
            }
            else if (this.mNEN1068_2012 && this.mUitgebreid && Zone.AOR != null)
            {
                // The AOR route only applies to new construction under mNEN1068_2012 in the
                // extended route. Empty floor lists mean that only constructions and openings
                // count.
                double H_D_aor = Bepaal_H_D(RekenzoneId, Zone.AOR.ScheidingConstructies, Zone.AOR.ScheidingDaglichtopeningen, new List<EPGVloer>(), Zone.AOR.RuimteId, Trace);
                double H_D_indicatief = Bepaal_H_D(Guid.Empty, Zone.AOR.Constructies, Zone.AOR.Daglichtopeningen, new List<EPGVloer>(), Zone.AOR.RuimteId, Trace);
                double A_g = 0;
                // b_tr here is the b_U ratio of the AOR's own envelope coefficient to its
                // separation coefficient.
                double b_tr = Formules2012.b_U(H_D_indicatief, H_D_aor, Trace);
                double H_iu = Formules2012.H_iu(H_D_aor, A_g, Trace);
                H_ig += Formules2012.H_U(H_iu, b_tr, Trace);
            }

            return H_ig;
        }

        /// <summary>
        /// Sums the solar gain F_sol_k over the given daylight openings for one month. Each opening
        /// uses its own transparent fraction, rounded down to a multiple of 0.2 as elsewhere, and
        /// its own tilt and orientation.
        /// </summary>
        private double Bereken_Som_F_sol_serre(List<EPGDaglichtopening> Daglichtopeningen, double FractieTransparant, int Maand, RegelgevingTrace Trace)
        {
            double retValue = 0;
            foreach (EPGDaglichtopening dag in Daglichtopeningen)
            {
                double FractieTransparantDag = dag.FractieTransparant;
                FractieTransparantDag = Math.Floor((FractieTransparantDag + cTolerantie) * 5) / 5;

                double A_k = dag.A_w;
                double l_sol_k = mKlimaatData.FactorZonnestraling[Maand] * Tabel21_2.l_sol(Maand, dag.Helling, dag.Orientatie);

                retValue += Formules.F_sol_k(FractieTransparantDag, A_k, l_sol_k, Trace);
            }
            return retValue;
        }

        /// <summary>
        /// NEN 7120 formule 21.8
        /// </summary>
        private double Bepaal_LS(List<EPGVloer> Vloeren, int Maand, double T_int_set_H, double T_int_set_C, RegelgevingTrace Trace)
        {
            // Derives the ground factor a from the month and both setpoints, then delegates to the
            // overload that takes a directly.
            double a = Formules.a(Maand, T_int_set_H, T_int_set_C, Trace);
            return Bepaal_LS(Vloeren, a, Trace);
        }

        /// <summary>
        /// Sums the transmission coefficients of all floors. The branch order matters: the extended
        /// route comes first and overrides the boundary type, and Water and BuitenLucht are only
        /// special-cased outside it.
        /// </summary>
        private double Bepaal_LS(List<EPGVloer> Vloeren, double a, RegelgevingTrace Trace)
        {
            double L_S = 0;
            foreach (EPGVloer vl in Vloeren)
            {
                double Lengte = 0;
                // The lists and the total length are rebuilt for each floor, so perimeters never
                // leak between floors.
                List<double> Lengten = new List<double>();
                List<double> Psis = new List<double>();
                List<double> Psis_e = new List<double>();
                foreach (EPGPerimeter perim in vl.Perimeters)
                {
                    Lengten.Add(perim.Lengte);
                    Psis.Add(perim.Psi_gr);
                    Psis_e.Add(perim.Psi_e);
                    Lengte += perim.Lengte;
                }

                if (this.mUitgebreid)
                {
                    // The extended route passes each perimeter with its own ground and edge psi
                    // values and the floor's Epsilon.
                    L_S = L_S + NEN1068.Formules.L_S(a, vl.Arand, vl.Urand, vl.Amidden, vl.Uvl_gr, Lengten, Psis, Psis_e, vl.Epsilon, Trace);
                }
                else if (vl.Begrenzing == BegrenzingTypeEnum.Water) // Water is Onderwater
                {
                    // De rand van 10 cm breedte wordt 'normaal' berekend.
                    L_S = L_S + NEN1068.Formules.L_S(a, vl.Arand, vl.Urand, vl.Amidden, vl.Uvl_gr, Lengte, -0.1, 0, 0, Trace);
                }
                else if (vl.Begrenzing == BegrenzingTypeEnum.BuitenLucht)
                {
                    // A floor above outdoor air counts as a direct loss over its middle area only;
                    // Arand and Urand are not used in this branch.
                    List<double> oppervlakten = new List<double>();
                    List<double> respweerstanden = new List<double>();
                    oppervlakten.Add(vl.Amidden);
                    respweerstanden.Add(vl.Umidden);
                    L_S = L_S + NEN1068.Formules.L_D(oppervlakten, respweerstanden, Trace);
                }
                else
                {
                    // The default ground-floor case uses the summed perimeter length without
                    // per-perimeter psi values.
                    L_S = L_S + NEN1068.Formules.L_S(a, vl.Arand, vl.Urand, vl.Amidden, vl.Uvl_gr, Lengte, Trace);
                }
            }
            return L_S;
        }


        /// <summary>
        /// Sums the monthly ground heat transfer term over all zone floors that are not bounded by
        /// outdoor air or a polder dike.
        /// </summary>
        private double Bepaal_H_g_mi(Guid RekenzoneId, int Maand, double T_int_set_H, double T_int_set_C, RegelgevingTrace Trace)
        {
            EPGRekenzone Zone = mRekenzones[RekenzoneId];
            double H_g_mi = 0;
            foreach (EPGVloer vloer in Zone.Vloeren)
            {
                if (vloer.Begrenzing != BegrenzingTypeEnum.BuitenLucht && vloer.Begrenzing != BegrenzingTypeEnum.PolderDike)
                {
                    double H_g = vloer.H_g;
                    double Amin = 2.0f;
                    // The result of this call is not stored, so it does not affect H_g_mi.
                    Formules2012.d_f_eq(vloer.d_bw, Amin, vloer.Rsi, vloer.Rc, vloer.Rse, Trace);
                    // The heating setpoint serves both as T_int for F_mi and as T_i for H_g_mi.
                    // The remaining values passed to F_mi are fixed constants.
                    double T_int = T_int_set_H;
                    double eps = 10.4;
                    double H_pi = vloer.H_pi;
                    double H_pe = vloer.H_pe;
                    double T_i = T_int_set_H;
                    double T_e = Tabel21_1.T_e_avg(Maand);
                    double I = 2;
                    double T_e_yr = 7.4;
                    int n = 1;
                    double mu = 0;
                    double b = 1;
                    // b switches from 1 to 0 for floors on outside ground; every other qualifying
                    // boundary type keeps b = 1.
                    if (vloer.Begrenzing == BegrenzingTypeEnum.BuitenGrond)
                    {
                        b = 0;
                    }

                    double TD_g_mi = 0;
                    TD_g_mi = Formules2012.F_mi(H_g, H_pi, H_pe, T_int, eps, I, T_e_yr, Maand, n, mu, b, Trace);

                    // T_e is the average outside temperature for the month from Tabel21_1.
                    H_g_mi = H_g_mi + Formules2012.H_g_mi(TD_g_mi, T_i, T_e, Trace);
                }
            }
            return H_g_mi;
        }

        private double Bepaal_LD(Guid RekenzoneId, List<EPGConstructie> Constructies, List<EPGDaglichtopening> Daglichtopeningen, RegelgevingTrace Trace)
        {
            // Convenience overload that passes false for ScheidingSerre.
            return Bepaal_LD(RekenzoneId, Constructies, Daglichtopeningen, false, Trace);
        }

        /// <summary>
        /// Computes the direct transmission coefficient from the areas and U values of openings and
        /// constructions. In the extended route thermal bridges for the zone are added; otherwise a
        /// plain area × U sum is used.
        /// </summary>
        private double Bepaal_LD(Guid RekenzoneId, List<EPGConstructie> Constructies, List<EPGDaglichtopening> Daglichtopeningen, bool ScheidingSerre, RegelgevingTrace Trace)
        {
            double L_D = 0;

            List<double> oppervlakten = new List<double>();
            List<double> respweerstanden = new List<double>();

            foreach (EPGDaglichtopening dag in Daglichtopeningen)
            {
                // Separations with a neighbouring building are excluded only in the extended
                // route.
                if (!(this.mUitgebreid && dag.Begrenzing == BegrenzingTypeEnum.IsNeighbourBuildingSeparation))
                {
                    oppervlakten.Add(dag.A_w);
                    respweerstanden.Add(dag.U);
                }
            }

            foreach (EPGConstructie trans in Constructies)
            {
                if (!(this.mUitgebreid && trans.Begrenzing == BegrenzingTypeEnum.IsNeighbourBuildingSeparation))
                {
                    oppervlakten.Add(trans.A);
                    respweerstanden.Add(trans.U);
                }
            }
            if (this.mUitgebreid)
            {
                List<double> lengtes = new List<double>();
                List<double> Psis = new List<double>();
                // Guid.Empty is passed as the second id to VerzamelGegevensKoudebruggen, unlike
                // Bepaal_H_D, which passes its AOId.
                VerzamelGegevensKoudebruggen(RekenzoneId, Guid.Empty, out lengtes, out Psis); // bij lengte 0 wordt er niets opgeteld, vanwege formule NEN 7120/2004/A2 onderdeel 21.9 punt 6 
                L_D = NEN1068.Formules.L_D(oppervlakten, respweerstanden, lengtes, Psis, Trace);
            }
            // Exactly one of the two branches runs, since they test opposite values of
            // mUitgebreid.
            if (!(this.mUitgebreid))
            {
                // NEN 7120 2004, formules 21.7.5
                L_D = NEN1068.Formules.L_D(oppervlakten, respweerstanden, Trace);
            }

            return L_D;
        }

        /// <summary>
        /// Counterpart of Bepaal_LD for the 2012 H_D formulas. It filters openings, constructions
        /// and floors by boundary type, then uses either the thermal-bridge formula or H_D_for with
        /// the zone's D_U_for.
        /// </summary>
        private double Bepaal_H_D(Guid RekenzoneId, List<EPGConstructie> Constructies, List<EPGDaglichtopening> Daglichtopeningen, List<EPGVloer> Vloeren, Guid AOId, RegelgevingTrace Trace)
        {
            double H_D = 0;

            List<double> oppervlakten = new List<double>();
            List<double> respweerstanden = new List<double>();

            // Alle daglichtopeningen opslaan
            foreach (EPGDaglichtopening dag in Daglichtopeningen)
            {
                if (!(this.mUitgebreid && dag.Begrenzing == BegrenzingTypeEnum.IsNeighbourBuildingSeparation))
                {
                    // For existing buildings, attached-apartment elements are left out here
                    // because Bepaal_HU handles them separately through H_D_for and b_tr.
                    if (!(this.mBestaandeBouw && dag.Begrenzing == BegrenzingTypeEnum.AttachedNeighbourAppartment))
                    {
                        oppervlakten.Add(dag.A_w);
                        respweerstanden.Add(dag.U);
                    }
                }
            }

            // Alle constructies opslaan
            foreach (EPGConstructie trans in Constructies)
            {
                if (!(this.mUitgebreid && trans.Begrenzing == BegrenzingTypeEnum.IsNeighbourBuildingSeparation))
                {
                    if (!(this.mBestaandeBouw && trans.Begrenzing == BegrenzingTypeEnum.AttachedNeighbourAppartment))
                    {
                        // Under mNEN1068_2012, constructions bounded by an unheated space are
                        // excluded; before 2012 they are included.
                        if ((!(this.mNEN1068_2012)) || (this.mNEN1068_2012 && trans.Begrenzing != BegrenzingTypeEnum.UnheatedSpace))
                        {
                            oppervlakten.Add(trans.A);
                            respweerstanden.Add(trans.U);
                        }
                    }
                }
            }

            if (this.mNEN1068_2012)
            {
                // Alle vloeren met begrenzing buitenlucht opslaan
                foreach (EPGVloer vloer in Vloeren)
                {
                    if (!(this.mUitgebreid && vloer.Begrenzing == BegrenzingTypeEnum.IsNeighbourBuildingSeparation))
                    {
                        if (!(this.mBestaandeBouw && vloer.Begrenzing == BegrenzingTypeEnum.AttachedNeighbourAppartment))
                        {
                            // Floors only count under mNEN1068_2012 and only when bounded by
                            // outdoor air or a polder dike, using their middle area and U.
                            if ((vloer.Begrenzing == BegrenzingTypeEnum.BuitenLucht) || (vloer.Begrenzing == BegrenzingTypeEnum.PolderDike))
                            {
                                oppervlakten.Add(vloer.Amidden);
                                respweerstanden.Add(vloer.Umidden);
                            }
                        }
                    }
                }
            }

            if (this.mUitgebreid)
            {
                List<double> lengtes = new List<double>();
                List<double> Psis = new List<double>();
                VerzamelGegevensKoudebruggen(RekenzoneId, AOId, out lengtes, out Psis);
                // groupIds stays empty when passed to H_D.
                List<double> groupIds = new List<double>();
                // NEN 7120/nen1068/2012 vergelijking 10.2
                H_D = Formules2012.H_D(oppervlakten, respweerstanden, lengtes, Psis, groupIds, Trace);
            }

            // With mUitgebreid off and Guid.Empty as zone id neither branch runs, and the result
            // is 0.
            if (!this.mUitgebreid && RekenzoneId != Guid.Empty)
            {
                EPGRekenzone zone = this.mRekenzones[RekenzoneId];
                // NEN 7120/nen1068/2012 vergelijking 10.2
                H_D = Formules2012.H_D_for(oppervlakten, respweerstanden, zone.D_U_for, Trace);
            }

            return H_D;
        }

        /// <summary>
        /// Reads the curtain and glazing percentages from mEzieInput when present. Without it all
        /// percentages stay 0, so the overload returns 1.
        /// </summary>
        private double BepaalReductiefactorGordijnen()
        {
            double PercOpen = 0;
            double PercBlankEnkelGlas = 0;
            double PercBlankDubbelGlas = 0;
            double PercWarmteRefGlas = 0;
            if(mEzieInput != null)
            {
                PercOpen = mEzieInput.Gebruik.PercentageGordijnenOpen;
				PercBlankEnkelGlas = mEzieInput.Gebouw.PercentageBlankEnkelGlas;
				PercBlankDubbelGlas = mEzieInput.Gebouw.PercentageBlankDubbelGlas;
				PercWarmteRefGlas = mEzieInput.Gebouw.PercentageReflecterendGlas;
			}

			return BepaalReductiefactorGordijnen(PercOpen, PercBlankEnkelGlas, PercBlankDubbelGlas, PercWarmteRefGlas);
        }

		/// <summary>
		/// Returns 1 minus the open-curtain percentage times a glazing-weighted reduction. The
		/// weights are 0.15 for plain single glazing, 0.1 for plain double glazing and 0.05 for
		/// reflective glass.
		/// </summary>
		private double BepaalReductiefactorGordijnen(double PercOpen, double PercBlankEnkelGlas, double PercBlankDubbelGlas, double PercWarmteRefGlas)
		{
			double FactorGordijnen = 1;
			// The sum check avoids dividing by zero when no glazing percentages are given; the
			// factor then stays 1.
			if ((PercBlankEnkelGlas + PercBlankDubbelGlas + PercWarmteRefGlas) > 0)
            {
                // Example: 50 % open with only single glazing gives 1 − 50 × 0.15 / 100 = 0.925;
                // half single and half double glazing makes the weighted term 0.125.
                FactorGordijnen = 1 - PercOpen * ((PercBlankEnkelGlas * 0.15d
                    + PercBlankDubbelGlas * 0.1
                    + PercWarmteRefGlas * 0.05d)
                    / (PercBlankEnkelGlas + PercBlankDubbelGlas + PercWarmteRefGlas))
                    / 100;
            }
			return FactorGordijnen;
		}

		/// <summary>
		/// Returns the heating or cooling setpoint for a zone and month. Only the mEzie route reads
		/// climate, system or input data; otherwise cooling is fixed at 24 and heating is an
		/// area-weighted table value.
		/// </summary>
		private double BepaalSetpointTemperatuur(Guid RekenzoneId, Guid VerwarmingssysteemId, int Maand, bool Koeling)
        {
            double Setpoint = 0;
            if (Koeling)
            {
                Setpoint = 24;

                // Alleen aan te passen voor Ezie
                if (this.mEzie)
                {
                    // A positive monthly indoor temperature in the climate data takes precedence
                    // over every other source.
                    if (this.mKlimaatData.Binnentemperatuur[Maand] > 0)
                    {
                        Setpoint = this.mKlimaatData.Binnentemperatuur[Maand];
                    }
                    else if (VerwarmingssysteemId != System.Guid.Empty)
                    {
                        Guid koelsysteemId = GeefKoelsysteemBijVerwarming(VerwarmingssysteemId, RekenzoneId);
                        if (koelsysteemId != System.Guid.Empty)
                        {
                            Guid knoopId = System.Guid.Empty;
                            Guid elektriciteitsdeelsysteemId = System.Guid.Empty;
                            Guid leidingdeelsysteemId = System.Guid.Empty;
                            Guid leveringssysteemId = System.Guid.Empty;
                            if (BepaalSysteemIdsKoeling(koelsysteemId, out knoopId, out elektriciteitsdeelsysteemId, out leidingdeelsysteemId, out leveringssysteemId))
                            {
                                double koeling = 0;
                                // A node temperature below 22 keeps 24. The thermostat input is
                                // only consulted when the node has no "gebruikstemperatuur"
                                // property at all, not when that value is below 22.
                                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, knoopId, "gebruikstemperatuur", out koeling))
                                {
                                    if (koeling >= 22)
                                    {
                                        Setpoint = koeling;
                                    }
                                }
                                else if (this.mEzieInput != null)
                                {
                                    if (this.mEzieInput.Installaties.Koeling.Thermostaatinstelling >= 22)
                                    {
                                        Setpoint = this.mEzieInput.Installaties.Koeling.Thermostaatinstelling;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Alleen aan te passen voor Ezie
                if (this.mEzie)
                {
                    if (this.mKlimaatData.Binnentemperatuur[Maand] > 0)
                    {
                        Setpoint = this.mKlimaatData.Binnentemperatuur[Maand];
                    }
                    else
                    {
                        // The out argument sets Setpoint directly, so a failed lookup leaves
                        // whatever value the lookup assigns.
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RekenzoneId, "thermostaat instelling", out Setpoint);
                    }
                }
                else
                {
                    double sum;
                    // Without a positive total area the loop is skipped and the heating setpoint
                    // stays 0.
                    double totalOppervlak = this.mRekenzones[RekenzoneId].GebruiksoppervlakteFuncties;
                    if (totalOppervlak > 0)
                    {
                        DhBasisGuidLijst zoneFuncties = GeefRekenzoneGebruiksfuncties(RekenzoneId);
                        for (int i = 0; i < zoneFuncties.Count; i++)
                        {
                            GebruiksfunctieEnum fun = BepaalGebruiksfunctie(zoneFuncties[i]);
                            if (!TeNegerenGebruiksfuncties().Contains(fun))
                            {
                                double ruimte_Ag = BepaalGebruiksfunctieOppervlakte(zoneFuncties[i]);
                                sum = Tabel13_1.T_int_set(fun);
                                // Each function contributes its table setpoint weighted by its
                                // share of GebruiksoppervlakteFuncties. For example 60 m² at 20
                                // and 40 m² at 18 out of 100 m² give 12 + 7.2 = 19.2.
                                Setpoint = Setpoint + (sum * (ruimte_Ag / totalOppervlak));
                            }
                        }
                    }
                }
            }
            return Setpoint;
        }

        /// <summary>
        /// Returns the daily hours of thermostat setback. mEzie reads them from the cooling node or
        /// the zone; otherwise they come from Tabel13_2 for the function.
        /// </summary>
        private double BepaalUrenThermostaatOmlaag(Guid RekenzoneId, Guid VerwarmingssysteemId, GebruiksfunctieEnum Functie, bool Koeling)
        {
            double UrenOmlaag = 0;
            if (this.mEzie)
            {
                if (Koeling)
                {
                    Guid koelsysteemId = GeefKoelsysteemBijVerwarming(VerwarmingssysteemId, RekenzoneId);
                    Guid knoopId = System.Guid.Empty;
                    Guid elektriciteitsdeelsysteemId = System.Guid.Empty;
                    Guid leidingdeelsysteemId = System.Guid.Empty;
                    Guid leveringssysteemId = System.Guid.Empty;
                    // If the cooling system ids cannot be found, the hours stay 0.
                    if (BepaalSysteemIdsKoeling(koelsysteemId, out knoopId, out elektriciteitsdeelsysteemId, out leidingdeelsysteemId, out leveringssysteemId))
                    {
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, knoopId, "dagelijks gebruik", out UrenOmlaag);
                    }
                }
                else
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RekenzoneId, "nachtverlaging thermostaat", out UrenOmlaag);
                }
            }
            else
            {
                UrenOmlaag = Tabel13_2.t_hr_low(Functie);
            }
            return UrenOmlaag;
        }

        /// <summary>
        /// Returns the setback days per week. Only mEzie heating reads the zone property; cooling
        /// under mEzie still uses the table.
        /// </summary>
        private double BepaalDagenThermostaatOmlaag(Guid RekenzoneId, GebruiksfunctieEnum Functie, bool Koeling)
        {
            double DagenOmlaag = 0;
            if (this.mEzie && !Koeling)
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RekenzoneId, "thermostaatverlaging", out DagenOmlaag);
                // The property is divided by 52 to give a weekly value, so 104 becomes 2.
                DagenOmlaag = DagenOmlaag / 52;
            }
            else
            {
                DagenOmlaag = Tabel13_2.t_day_low(Functie);
            }
            return DagenOmlaag;
        }

        /// <summary>
        /// Returns the fraction of floor area that is only moderately heated: a percentage property
        /// divided by 100 under mEzie, otherwise a fixed 0.5.
        /// </summary>
        private double BepaalFractieMatigVerwarmd(Guid RekenzoneId)
        {
            double Fractie = 0;
            if (this.mEzie)
            {
                double Percentage = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RekenzoneId, "percentage onverwarmd vloeroppervlakte", out Percentage);
                Fractie = Percentage / 100;
            }
            else
            {
                Fractie = 0.5;
            }
            return Fractie;
        }

        private double BepaalInterneWarmteovergangscoefficient(Guid FunctieId)
        {
            double Coefficient = 0;
            if (this.mEzie)
            {
                double Percentage = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, FunctieId, "percentage binnendeuren open", out Percentage);
                // The open-door percentage maps linearly onto the range 2 to 10; 50 % gives 2 +
                // 0.5 × 8 = 6.
                Coefficient = 2 + (Percentage/100) * 8;
            }
            else
            {
                Coefficient = 2;
            }
            return Coefficient;
        }

        /// <summary>
        /// Estimates a hot water demand for the zone by summing per-person terms, bath and toilet
        /// use, and hand dishwashing and hand laundry, then scaling the total.
        /// </summary>
        private double Bepaal_D_ww_an(Guid RekenzoneId, EBuddyRekenzone EBuddyZone)
        {
            double v_D_ww_an = 0;
            double aantalPersonen = BepaalAantalPersonen(RekenzoneId);
            // The three per-person terms add up to 3.1 per person.
            v_D_ww_an += aantalPersonen * 1.5;
            v_D_ww_an += aantalPersonen * 0.7;
            v_D_ww_an += aantalPersonen * 0.9;

            double rendement = 0.6;
            double opp_ruimte_bad = 0, D_ww_bad, opp_ruimte_toilet = 0, D_ww_toilet,
                D_ww_toilet_dag, D_ww_bad_dag;
            // Bath and toilet use only count when BepaalGebruikBadEnDouche succeeds. Their weekly
            // values are divided by 7, multiplied by the 0.6 efficiency and multiplied by the room
            // area.
            if (BepaalGebruikBadEnDouche(RekenzoneId, out opp_ruimte_toilet, out opp_ruimte_bad, out D_ww_toilet,
                out D_ww_bad))
            {
                D_ww_toilet_dag = (D_ww_toilet / 7) * rendement;
                D_ww_bad_dag = (D_ww_bad / 7) * rendement;
                v_D_ww_an += opp_ruimte_bad * D_ww_bad_dag;
                v_D_ww_an += opp_ruimte_toilet * D_ww_toilet_dag;
            }
            double HandAfwas = 0, HandWas = 0;

            // 4.1 warme tapwater & douche
            DhBasisGuidLijst functies = GeefRekenzoneGebruiksfuncties(RekenzoneId);
            for (int i = 0; i < functies.Count; ++i)
            {
                // Each matching residential function overwrites HandAfwas and HandWas, so only the
                // last one found is used.
                if (RegelgevingDataExtractor.IsWoonfunctie(this.Gebouwmodel, functies[i]))
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, functies[i], "handafwas", out HandAfwas);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, functies[i], "handwas", out HandWas);
                }
            }
            // Adds 5.3 × 0.6 × 0.5 = 1.59 per person.
            v_D_ww_an += (aantalPersonen * 5.3 * rendement * 0.5);

            // 4.2 keukengebruik

            // 4.3 wasmachine
            if (aantalPersonen > 0)
            {
                v_D_ww_an += (HandAfwas / (2.73 * aantalPersonen * (3.1 / 3.8))) * 3.1 * aantalPersonen * rendement;
                v_D_ww_an += (HandWas / (0.04 * aantalPersonen * 7 * (1.1 / 1.7))) * 1.1 * aantalPersonen * rendement;
            }
            // Example: 2 persons without bath or hand-wash data give 6.2 + 3.18 = 9.38, which is
            // then multiplied by Tabel21_1.t_an() × 1000 / 86400.
            return v_D_ww_an * Tabel21_1.t_an() * 1000 / 86400;
        }
        #endregion
    }
}
