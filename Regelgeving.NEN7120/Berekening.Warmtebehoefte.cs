/*
 * Computes the monthly net heating energy demand of one calculation zone, and a practical
 * efficiency factor for a ventilation unit with heat recovery. BepaalWarmtebehoefte first checks
 * the zone, then builds transmission and ventilation heat transfer coefficients for the requested
 * month and for month 2 (winter), using either the 2012 or the older NEN1068 formulas. It then
 * applies a curtain/shutter reduction, night and weekend setback factors and a heated-space
 * spreading factor, and weighs the losses against internal and solar gains through a utilisation
 * factor. Errors go to mOpmerkingen, zone data comes from mRekenzones, and results are added into
 * mResultaat per month. Maand is 1-based, and the stored arrays are indexed with Maand - 1.
 */
using LorsaLin;
using DhGebouwModel;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        /// <summary>
        /// BepaalPraktijkrendementFactor
        /// Rd: Rendement van de ventilatie-unit, inclusief de warmteterugwinning.
        /// [-]
        /// </summary>
        /// <param name="SysteemId">Het id van het ventilatiesysteem.</param>
        private double BepaalPraktijkrendementFactor(Guid SysteemId, GebruiksfunctieEnum Gebruiksfunctie, RegelgevingTrace Trace)
        {
            // The default 0.8 is kept for existing buildings, for functions other than single- and
            // multi-family dwellings, and when the system does not have exactly one heat recovery
            // unit.
            double Result = 0.8;
            // Only new buildings (mBestaandeBouw false) go on to look up a unit-specific value.
            if (!mBestaandeBouw)
            {
                if (Gebruiksfunctie == GebruiksfunctieEnum.Eengezinswoning || Gebruiksfunctie == GebruiksfunctieEnum.Meergezinswoning)
                {
                    DhBasisGuidLijst lLijst = new DhBasisGuidLijst();
                    // The central heat recovery relation takes precedence, and the decentral one
                    // is checked only when it is absent. If neither exists, lLijst stays empty and
                    // the default stays in place.
                    if (HeeftRelatie(SysteemId, cRelatieWTWCentraal))
                    {
                        lLijst = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWCentraal);
                    }
                    else if (HeeftRelatie(SysteemId, cRelatieWTWDecentraal))
                    {
                        lLijst = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWDecentraal);
                    }
                    // Exactly one unit is required; zero or several units leave Result at 0.8.
                    if (lLijst.Count == 1)
                    {
                        // A positive stored value is returned as it is. A value of zero or less
                        // falls through to a fallback that depends on mVersie8088.
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lLijst[0], "praktijkrendementfactor", out Result, null);
                        if (Result <= 0)
                        {
                            // Below version 1 the fallback is the fixed 0.8. Otherwise the factor
                            // is computed from duct loss, the temperature difference for the unit
                            // type and the condensation loss.
                            if (mVersie8088 < 1)
                            {
                                Result = 0.8;
                            }
                            else
                            {
                                // L_leiding stays 0 when no single duct can be resolved, so no
                                // duct loss then enters f_rend.
                                double L_leiding = 0;
                                Guid lLeidingId = System.Guid.Empty;
                                Guid lCastId;
                                DhBasisGuidLijst lSysteemIdsVentilatie;
                                // The duct is looked up under the resolved lCastId, not under
                                // SysteemId; an empty lCastId means no duct.
                                RegelgevingDataExtractor.BepaalSysteemIdsVentilatie(Gebouwmodel, SysteemId, out lCastId, out lSysteemIdsVentilatie);
                                if (lCastId != System.Guid.Empty)
                                {
                                    if (HeeftRelatie(lCastId, cRelatieLeiding))
                                    {
                                        DhBasisGuidLijst lLeidingIds = Gebouwmodel.GeefOnderdeelSubOnderdelen(lCastId, cRelatieLeiding);
                                        // Only a single linked duct is used; several ducts leave
                                        // lLeidingId empty.
                                        if (lLeidingIds.Count == 1)
                                        {
                                            lLeidingId = lLeidingIds[0];
                                        }
                                    }
                                }
                                if (lLeidingId != System.Guid.Empty)
                                {
                                    double d_isolatiedikte = 0;
                                    double lambda_isolatiedikte = 0;
                                    double SectionLength = 0;
                                    // Insulation thickness is read as a distance in metres.
                                    RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, lLeidingId, "isolatiedikte", out d_isolatiedikte, null);
                                    if (HeeftRelatie(lLeidingId, cRelatieIsolatie))
                                    {
                                        DhBasisGuidLijst lMaterialen = Gebouwmodel.GeefOnderdeelMaterialen(lLeidingId, cRelatieIsolatie);
                                        if (lMaterialen.Count == 1)
                                        {
                                            // Thermal conductivity is taken only when exactly one
                                            // insulation material is linked to the duct.
                                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lMaterialen[0], "warmtegeleidingscoëfficiënt calc", out lambda_isolatiedikte, null);
                                        }
                                    }
                                    RegelgevingDataExtractor.GeefLengteInMeter(Gebouwmodel, lLeidingId, out SectionLength, null);
                                    // A missing or non-positive duct length is an error: a
                                    // validation item is added and 0 is returned as the factor,
                                    // not 0.8.
                                    if (SectionLength <= 0)
                                    {
                                        mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "De lengte van het toevoerkanaal naar het WTW-toestel is niet bekend", GeefEpgNaam(true), "Warmteoverdracht ventilatie", SysteemId, " ", " "));
                                        return 0;
                                    }
                                    // With neither thickness nor conductivity known, duct loss is
                                    // 0.04 per metre. For example, a 10 m duct gives 0.4.
                                    if (d_isolatiedikte <= 0 && lambda_isolatiedikte <= 0)
                                    {
                                        L_leiding = 0.04 * SectionLength;
                                    }
                                    else
                                    {
                                        // Without a conductivity, duct loss is 0.02 per metre (10
                                        // m gives 0.2). With a positive conductivity, f_rend_iso
                                        // is used even when the thickness is 0.
                                        if (lambda_isolatiedikte <= 0)
                                        {
                                            L_leiding = 0.02 * SectionLength;
                                        }
                                        else
                                        {
                                            L_leiding = NEN8088.Formules.f_rend_iso(d_isolatiedikte, lambda_isolatiedikte, SectionLength, Trace);
                                        }
                                    }
                                }
                                // f_RI
                                string SoortIi;
                                // The "uitvoering" text of the unit selects the temperature
                                // difference below.
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lLijst[0], "uitvoering", out SoortIi, null);
                                // Any other text keeps 0.05. "decentraal" is tested first, so a
                                // text containing both keywords gets 0.02. Contains is
                                // case-sensitive.
                                double DeltaTheta_ii = 0.05;
                                if (SoortIi.Contains("decentraal"))
                                {
                                    DeltaTheta_ii = 0.02; // K
                                }
                                else if (SoortIi.Contains("constant-volume"))
                                {
                                    DeltaTheta_ii = 0.00;
                                }

                                double Rendement;
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lLijst[0], "rendement", out Rendement, null);

                                // The condensation loss of the unit is derived from its stated
                                // efficiency.
                                double L_ttoestel_condensatie = NEN8088.Formules.f_rend_cond(Rendement, Trace);

                                // Duct loss, temperature difference and condensation loss are
                                // combined into the final factor.
                                Result = NEN8088.Formules.f_rend(L_leiding, DeltaTheta_ii, L_ttoestel_condensatie, Trace);
                                
                            }
                        }
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// BepaalWarmtebehoefte
        /// Q_H_nd: De netto-energiebehoefte voor verwarming.
        /// [MJ]
        /// </summary>
        /// <param name="SysteemId">Het id van het verwarmingssysteem.</param>
        /// <param name="SysteemNr">Het nummer van het verwarmingssysteem.</param>
        /// <param name="RekenzoneId">Het id van de rekenzone.</param>
        /// <param name="Maand">De maand.</param>
        /// <param name="ResultaatBewaren">Geef aan of het tussenresultaat wordt bewaard.</param>
        private double BepaalWarmtebehoefte(Guid SysteemId, int SysteemNr, Guid RekenzoneId, int Maand, bool ResultaatBewaren, RegelgevingTrace Trace)
        {
            // Each check below adds an error item to mOpmerkingen and returns 0 without storing
            // anything.
            double Result = 0;

            // data ophalen
            if (!mRekenzones.ContainsKey(RekenzoneId))
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Fout bij ophalen rekenzone data", GeefEpgNaam(true), "Energiegebruik verwarming", RekenzoneId, " ", " "));
                return 0;
            }
            // The zone record is shared state; its Constructies, Daglichtopeningen and Vloeren
            // feed the coefficient calculations.
            EPGRekenzone lRekenzone = mRekenzones[RekenzoneId];
            Guid lWoonfunctieId = lRekenzone.WoonfunctieId;
            // A zone with zero or negative floor area is rejected before any calculation.
            if (lRekenzone.Gebruiksoppervlakte <= 0)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Rekenzone heeft geen gebruiksoppervlakte", GeefEpgNaam(true), "Energiegebruik verwarming", RekenzoneId, " ", " "));
                return 0;
            }
            // gebruiksfunctie
            GebruiksfunctieEnum lGebruiksfunctie = lRekenzone.Gebruiksfunctie;
            if (lGebruiksfunctie == GebruiksfunctieEnum.Onbepaald)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Rekenzone heeft geen geldige gebruiksfunctie", GeefEpgNaam(true), "Energiegebruik verwarming", RekenzoneId, " ", " "));
                return 0;
            }
            // Two setpoints are obtained, normal and setback (last argument true), and both are
            // passed to the ground and unheated-space coefficients.
            double theta_i_set = BepaalSetpointTemperatuur(RekenzoneId, SysteemId, Maand, false);
            double theta_i_set_setback = BepaalSetpointTemperatuur(RekenzoneId, SysteemId, Maand, true);

            // klimaatdata ophalen
            double theta_e = mKlimaatData.Buitentemperatuur[Maand];
            double n_H_gn = 0;
            // U_max is the month-dependent factor from Tabel21_1 that the monthly heat quantities
            // below are scaled by.
            double U_max = Tabel21_1.t(Maand);

            // Despite its name, Q_H_tr holds the winter (month 2) transmission coefficient, not an
            // energy. It drives the zero check, tau and tau_intern.
            double Q_H_tr = 0;
            double H_H_tr = 0;
            // H_H_ve_adj_W is the winter ventilation coefficient; H_H_ve_adj is the one for the
            // requested month.
            double H_H_ve_adj_W = 0;
            double H_H_ve_adj = 0;

            // Stap 1: Bepaal de warmteoverdrachtscoefficient
            switch (mNEN1068_2012)
            {
                // The 2012 method sums direct (H_D), ground (H_g_mi), unheated-space (H_U_mi) and
                // adjacent (H_A) coefficients.
                case true:
                    {
                        double H_U_mi_I = 0;
                        double H_U_mi_II = 0;

                        // H_D does not depend on the month, so it is computed once and reused for
                        // the winter coefficient.
                        double H_D_sum = Bepaal_H_D(RekenzoneId, lRekenzone.Constructies, lRekenzone.Daglichtopeningen, lRekenzone.Vloeren, System.Guid.Empty, Trace);

                        // 1a: die voor de maand
                        double H_g_mi = Bepaal_H_g_mi(RekenzoneId, Maand, theta_i_set, theta_i_set_setback, Trace);
                        // U wordt bepaald voor worst-case, dus voor winter
                        double H_U_mi = Bepaal_HU(RekenzoneId, Maand, theta_i_set, theta_i_set_setback, false, out H_U_mi_I, out H_U_mi_II, Trace);
                        // H_A is fixed at 0 here, so adjacent-building transfer adds nothing.
                        double H_A = 0.0;
                        // H_H_tr is the transmission coefficient for the requested month and feeds
                        // the monthly transmission loss.
                        H_H_tr = Formules2012.H_T_mi(H_D_sum, H_g_mi, H_U_mi, H_A, Trace);
                        // ventilatieverlies
                        H_H_ve_adj = BepaalWarmteoverdrachtVentilatie(RekenzoneId, SysteemNr, Maand, theta_i_set, false, H_U_mi_I, Trace);

                        // A separate out variable keeps the monthly H_U_mi_II intact. H_U_mi_I is
                        // overwritten by the winter call, and that winter value is what the winter
                        // ventilation call receives.
                        double OutH_U_mi_II = 0.0;
                        // 1b: voor winter
                        double H_g_mi_W = Bepaal_H_g_mi(RekenzoneId, 2, theta_i_set, theta_i_set_setback, Trace);
                        // Month 2 is used as the fixed winter month for the worst-case
                        // coefficients.
                        double H_U_mi_W = Bepaal_HU(RekenzoneId, 2, theta_i_set, theta_i_set_setback, false, out H_U_mi_I, out OutH_U_mi_II, Trace);

                        // The winter transmission coefficient is stored in Q_H_tr for the time
                        // constant below.
                        Q_H_tr = Formules2012.H_T_mi(H_D_sum, H_g_mi_W, H_U_mi_W, H_A, Trace);
                        // ventilatieverlies
                        H_H_ve_adj_W = BepaalWarmteoverdrachtVentilatie(RekenzoneId, SysteemNr, 2, theta_i_set, false, H_U_mi_I, Trace);

                        // uitschrijven
                        if (ResultaatBewaren)
                        {
                            // Only the 2012 branch stores these intermediates, at index Maand - 1,
                            // and only when ResultaatBewaren is set.
                            mRekenzones[RekenzoneId].H_D = H_D_sum;
                            mRekenzones[RekenzoneId].H_g[Maand - 1] = H_g_mi;
                            mRekenzones[RekenzoneId].H_U[Maand - 1] = H_U_mi;
                            mRekenzones[RekenzoneId].H_A = H_A;
                        }
                    }
                    break;
                // The older NEN1068 method combines direct (H_L), ground (H_g) and unheated-space
                // (H_U) coefficients through H_T.
                default:
                    {
                        double OutH_U_mi_I = 0;
                        double OutH_U_mi_II = 0;

                        // 1a: die voor de maand
                        double H_L_used = Bepaal_LD(RekenzoneId, lRekenzone.Constructies, lRekenzone.Daglichtopeningen, Trace);
                        // With mEzieMix the ground coefficient uses the 2012 routine on the zone.
                        // Otherwise Bepaal_LS is used on the floors only.
                        double H_g_used = 0;
                        if (mEzieMix)
                        {
                            H_g_used = Bepaal_H_g_mi(RekenzoneId, Maand, theta_i_set, theta_i_set_setback, Trace);
                        }
                        else
                        {
                            H_g_used = Bepaal_LS(lRekenzone.Vloeren, Maand, theta_i_set, theta_i_set_setback, Trace);
                        }
                        // U wordt bepaald voor worst-case, dus voor winter
                        double H_U_used = Bepaal_HU(RekenzoneId, Maand, theta_i_set, theta_i_set_setback, false, out OutH_U_mi_I, out OutH_U_mi_II, Trace);
                        // This branch stores no intermediates in mRekenzones, unlike the 2012
                        // branch.
                        H_H_tr = NEN1068.Formules.H_T(H_L_used, H_g_used, H_U_used, Trace);
                        // ventilatieverlies
                        H_H_ve_adj = BepaalWarmteoverdrachtVentilatie(RekenzoneId, SysteemNr, Maand, theta_i_set, false, OutH_U_mi_I, Trace);

                        // 1b: voor winter
                        double H_g_used_W = 0;
                        if (mEzieMix)
                        {
                            H_g_used_W = Bepaal_H_g_mi(RekenzoneId, 2, theta_i_set, theta_i_set_setback, Trace);
                        }
                        else
                        {
                            H_g_used_W = Bepaal_LS(lRekenzone.Vloeren, 2, theta_i_set, theta_i_set_setback, Trace);
                        }
                        double H_U_used_W = Bepaal_HU(RekenzoneId, 2, theta_i_set, theta_i_set_setback, false, out OutH_U_mi_I, out OutH_U_mi_II, Trace);

                        // H_L_used is month-independent and reused; only the ground and
                        // unheated-space parts are recomputed for month 2.
                        Q_H_tr = NEN1068.Formules.H_T(H_L_used, H_g_used_W, H_U_used_W, Trace);
                        // ventilatieverlies
                        H_H_ve_adj_W = BepaalWarmteoverdrachtVentilatie(RekenzoneId, SysteemNr, 2, theta_i_set, false, OutH_U_mi_I, Trace);
                    }
                    break;
            }

            // berekeningsresultaat is 0 bij nul warmte overdrachtscoefficient.
            if (System.Math.Abs(Q_H_tr + H_H_ve_adj_W) <= cTolerantie) return 0;

            // Stap 2: Bepaling reductiefactor gordijnen/luiken
            double H_D_without_gordijnen = 0;
            // The curtain reduction applies only in mEzie mode. Otherwise H_D_without_gordijnen
            // stays 0, and the stored H_H_tr result is then 0.
            if (mEzie)
            {
                // Berekening reductiefactor gordijnen en luiken
                double f_red_gordijnen = 1;
                // When mEzieInput is present, its own overload supplies the factor. Otherwise
                // window shares and the open percentage are derived from the model.
                if (mEzieInput != null)
                {
                    f_red_gordijnen = BepaalReductiefactorGordijnen();
                }
                else
                {
                    // Percentage gordijnen en luiken.
                    double A_W_3_0_1 = 0;
                    double A_W_3_2_7 = 0;
                    double A_W_3_8_ = 0;
                    double A_W_Totaal = 0;
                    // Windows are grouped by U value: below 2.8, 2.8 to 4.7, and above 4.7. For
                    // example, a 2 m² window with U 3.0 adds 2 to A_W_3_2_7.
                    foreach (EPGDaglichtopening d in lRekenzone.Daglichtopeningen)
                    {
                        A_W_Totaal += d.A_w;
                        if (d.U < 2.8)
                        {
                            A_W_3_8_ += d.A_w;
                        }
                        else if (d.U <= 4.7)
                        {
                            A_W_3_2_7 += d.A_w;
                        }
                        else
                        {
                            A_W_3_0_1 += d.A_w;
                        }
                    }
                    // Shares are percentages of total window area. With no daylight openings the
                    // total is 0 and each percentage is NaN.
                    double Perc_3_0_1 = 100 * (A_W_3_0_1 / A_W_Totaal);
                    double Perc_3_2_7 = 100 * (A_W_3_2_7 / A_W_Totaal);
                    double Perc_3_8_ = 100 * (A_W_3_8_ / A_W_Totaal);

                    double p_gordijn_sluiting = 0;
                    // The open percentage for curtains and shutters is read from the dwelling
                    // function, not from the zone.
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lWoonfunctieId, "percentage gordijnen/luiken open", out p_gordijn_sluiting, null);

                    f_red_gordijnen = BepaalReductiefactorGordijnen(p_gordijn_sluiting, Perc_3_0_1, Perc_3_2_7, Perc_3_8_);
                }
                // The unreduced monthly coefficient is kept for reporting. Both the monthly and
                // the winter transmission coefficients are scaled, while ventilation is not.
                H_D_without_gordijnen = H_H_tr;
                Q_H_tr = Q_H_tr * f_red_gordijnen;
                H_H_tr = H_H_tr * f_red_gordijnen;
            }
            // Berekening reductiefactor gordijnen en luiken -- EIND

            // Stap 6: Verwarmingsvraag – berekeningsmethode a en c
            // De tijdsduur waarbij de buitentemperatuur boven de drempelwaarde ligt en tijdens
            // schakelduur van de verwarming is er geen verwarmingsvraag en dus geen
            // verliesopwekkingswarmte.
            // Bepaling nachtverlaging
            List<GebruiksfunctieEnum> lGebruiksfuncties = GeefGebruikteFuncties(RekenzoneId);

            // The time constant uses the zone's heat capacity and the winter transmission and
            // ventilation coefficients.
            double C_m = mRekenzones[RekenzoneId].C_m;
            double tau = Formules.tau(C_m, Q_H_tr, H_H_ve_adj_W, Trace);
            // Setback hours per night and setback days are looked up for the zone's usage
            // function.
            double t_H_setb_n = BepaalUrenThermostaatOmlaag(RekenzoneId, SysteemId, lGebruiksfunctie, false);
            double t_H_setb_e = BepaalDagenThermostaatOmlaag(RekenzoneId, lGebruiksfunctie, false);
            // A factor of 1 means no reduction from night or weekend setback.
            double a_H_red_night = 1;
            double a_H_red_wknd = 1;

            if (mEzie)
            {
                // In mEzie mode the reductions are linear. For example, 8 setback hours give 1 -
                // 0.0784 = 0.9216, and 2 days give 1 - 0.0148 = 0.9852.
                a_H_red_night = 1 - 0.0098 * t_H_setb_n;
                a_H_red_wknd = 1 - 0.0074 * t_H_setb_e;
            }
            else if (lGebruiksfuncties.Contains(GebruiksfunctieEnum.Eengezinswoning)
                || lGebruiksfuncties.Contains(GebruiksfunctieEnum.Meergezinswoning)
                || lGebruiksfuncties.Contains(GebruiksfunctieEnum.Bijeenkomstfunctie)
                || lGebruiksfuncties.Contains(GebruiksfunctieEnum.Logiesfunctie))
            {
                // For dwellings, assembly and lodging functions, the full time constant is used. A
                // zero tau leaves both factors at 1.
                if (tau != 0)
                {
                    a_H_red_night = Formules.a_red_night(t_H_setb_n, tau, 1, 0.5, 0.075, Trace);
                    a_H_red_wknd = Formules.a_red_wknd(t_H_setb_e, tau, 1, 0.5, 0.075, Trace);
                }
            }
            else
            {
                // Other functions use an internal time constant from heat capacity and
                // transmission only, again guarded against zero.
                double tau_intern = Formules.tau_intern(C_m, Q_H_tr, Trace);
                if (tau_intern != 0)
                {
                    a_H_red_night = Formules.a_red_night(t_H_setb_n, tau_intern, 1, 0.5, 0.075, Trace);
                    a_H_red_wknd = Formules.a_red_wknd(t_H_setb_e, tau_intern, 1, 0.5, 0.075, Trace);
                }
            }

            // horizontaal spreiden verwarmde ruimte
            double f_int_set_adj = 1;
            // The spreading factor applies only to residential zones; others keep 1.
            if (lRekenzone.IsWoningbouw)
            {
                double f_mat_verw = BepaalFractieMatigVerwarmd(RekenzoneId);
                if (mEzie)
                {
                    // In mEzie mode, for example, a moderately heated fraction of 0.5 gives 1 -
                    // 0.315 = 0.685.
                    f_int_set_adj = 1 - 0.63 * f_mat_verw;
                }
                else
                {

                    // Bepalen van H_e_spec
                    // voor alle verwarmde ruimten
                    double H_T_W = 0;
                    // The specific loss sums winter coefficients over all zones in mRekenzones,
                    // using this zone's setpoints and SysteemNr for each.
                    double H_H_ve_W = 0;
                    // 1b: voor winter

                    if (mNEN1068_2012)
                    {
                        double sum_H_D_W = 0.0;
                        double sum_H_g_mi_L_W = 0.0;
                        double sum_H_U_mi = 0.0;
                        double H_A_mi = 0.0;

                        // Ho_mi_I from each zone's unheated-space call is passed straight into
                        // that zone's ventilation call, so the order inside the loop matters.
                        foreach (Guid rId in mRekenzones.Keys)
                        {
                            EPGRekenzone r_data = mRekenzones[rId];

                            double Ho_mi_I = 0;
                            double Ho_mi_II = 0;

                            sum_H_D_W += Bepaal_H_D(rId, r_data.Constructies, r_data.Daglichtopeningen, r_data.Vloeren, System.Guid.Empty, Trace);
                            sum_H_g_mi_L_W += Bepaal_H_g_mi(rId, 2, theta_i_set, theta_i_set_setback, Trace);
                            sum_H_U_mi += Bepaal_HU(rId, 2, theta_i_set, theta_i_set_setback, false, out Ho_mi_I, out Ho_mi_II, Trace);
                            H_H_ve_W += BepaalWarmteoverdrachtVentilatie(rId, SysteemNr, 2, theta_i_set, false, Ho_mi_I, Trace);
                        }
                        H_T_W = Formules2012.H_T_mi(sum_H_D_W, sum_H_g_mi_L_W, sum_H_U_mi, H_A_mi, Trace);
                    }
                    else
                    {
                        // 1b: voor winter
                        double sum_H_L_used_W = 0.0;
                        double sum_H_g_used_W = 0.0;
                        double sum_H_U_used_W = 0.0;
                        foreach (Guid rId in mRekenzones.Keys)
                        {
                            EPGRekenzone r_data = mRekenzones[rId];
                            double Ho_mi_I = 0;
                            double Ho_mi_II = 0;

                            sum_H_L_used_W += Bepaal_LD(rId, r_data.Constructies, r_data.Daglichtopeningen, Trace);
                            if (mEzieMix)
                            {
                                sum_H_g_used_W += Bepaal_H_g_mi(rId, 2, theta_i_set, theta_i_set_setback, Trace);
                            }
                            else
                            {
                                sum_H_g_used_W += Bepaal_LS(r_data.Vloeren, 2, theta_i_set, theta_i_set_setback, Trace);
                            }
                            sum_H_U_used_W += Bepaal_HU(rId, 2, theta_i_set, theta_i_set_setback, false, out Ho_mi_I, out Ho_mi_II, Trace);
                            H_H_ve_W += BepaalWarmteoverdrachtVentilatie(rId, SysteemNr, 2, theta_i_set, false, Ho_mi_I, Trace);
                        }
                        H_T_W = NEN1068.Formules.H_T(sum_H_L_used_W, sum_H_g_used_W, sum_H_U_used_W, Trace);
                    }

                    // 0.8 is the base factor that f_int_set_adj adjusts by the moderately heated
                    // fraction and the ratio of specific loss to its limit.
                    double f_int_set = 0.8;
                    // The specific loss is taken per total usable floor area of dwellings plus
                    // non-residential use.
                    double H_spec = Formules.H_e_spec(H_T_W, H_H_ve_W, mAgWoon + mAgUtiliteit, Trace);
                    double H_e_spec_lim = BepaalInterneWarmteovergangscoefficient(lWoonfunctieId);
                    f_int_set_adj = Formules.f_int_set_adj(f_int_set, f_mat_verw, H_spec, H_e_spec_lim, Trace);
                }
            }

            // Transmission loss uses the curtain-reduced monthly coefficient, both setback factors
            // and the spreading factor.
            double Q_ht = Formules.Q_tr(H_H_tr, f_int_set_adj, a_H_red_night, a_H_red_wknd, theta_i_set, theta_e, U_max, Trace);
            double additioneelwarmteverlies = 0;
            // In mEzie mode with input, loss to neighbours is added as area × U × setpoint
            // difference × U_max. For example, 20 m², U 0.5 and 2 K give 20 × U_max. It is also
            // included in the stored Q_H_tr.
            if (mEzie && mEzieInput != null)
            {
                double GS_as_Buren = mEzieInput.Gebouw.ScheidingsoppervlakBuren;
                double U_Buren = mEzieInput.Gebouw.UwaardeBuren;
                double Delta_Theta = mEzieInput.Installaties.Verwarming.Thermostaatinstelling - mEzieInput.Installaties.Verwarming.ThermostaatinstellingBuren;
                additioneelwarmteverlies = GS_as_Buren * U_Buren * Delta_Theta * U_max;
                Q_ht += additioneelwarmteverlies;
            }

            // Ventilation loss gets setback factors only for dwelling, assembly and lodging
            // functions; the other overload ignores them.
            double Q_hve = 0;
            if (lGebruiksfuncties.Contains(GebruiksfunctieEnum.Eengezinswoning)
                || lGebruiksfuncties.Contains(GebruiksfunctieEnum.Meergezinswoning)
                || lGebruiksfuncties.Contains(GebruiksfunctieEnum.Bijeenkomstfunctie)
                || lGebruiksfuncties.Contains(GebruiksfunctieEnum.Logiesfunctie))
            {
                Q_hve = Formules.Q_ve(H_H_ve_adj, f_int_set_adj, a_H_red_night, a_H_red_wknd, theta_i_set, theta_e, U_max, Trace);
            }
            else
            {
                Q_hve = Formules.Q_ve(H_H_ve_adj, f_int_set_adj, theta_i_set, theta_e, U_max, Trace);
            }

            // Stap 7: Bepaling van de interne warmtewinsten
            double F_int = 0;
            // Residential zones take the zone's internal heat, plus a winter addition in months 1,
            // 2 and 12. Non-residential zones without a ventilation system keep F_int at 0.
            if (lRekenzone.IsWoningbouw)
            {
                F_int = lRekenzone.InterneWarmteWoning;
                // In de winter wordt ook de interne warmte van de droger meegenomen.
                if (Maand == 1 || Maand == 2 || Maand == 12)
                {
                    F_int += lRekenzone.InterneWarmteWoningWinter;
                }
            }
            else
            {
                // ventilatieenergie
                if (lRekenzone.VentilatiesysteemId != Guid.Empty)
                {
                    VentilatiesysteemEnum lVentilatieSysteem = lRekenzone.Ventilatiesysteem;

                    // E_V must already hold this zone's monthly ventilation energy, indexed Maand
                    // - 1.
                    double E_ve_req = mRekenzones[RekenzoneId].E_V[Maand - 1];
                    double f_V = Bepaal_f_V(RekenzoneId, SysteemId, lVentilatieSysteem);

                    List<double> Oc_i = new List<double>();
                    List<double> T_usi = new List<double>();
                    List<double> A_sys_i = new List<double>();
                    List<double> A_i = new List<double>();

                    DhBasisGuidLijst GebruiksClasses = GeefRekenzoneGebruiksfuncties(RekenzoneId);
                    // The four lists stay parallel: index i in each refers to the same usage
                    // function of the zone.
                    for (int i = 0; i < GebruiksClasses.Count; i++)
                    {
                        double gebruiksklassenOppervlakte = BepaalGebruiksfunctieOppervlakte(GebruiksClasses[i]);

                        GebruiksfunctieEnum gebruiksklasse = BepaalGebruiksfunctie(GebruiksClasses[i]);
                        Oc_i.Add(Tabel10_1.q_oc(gebruiksklasse));
                        T_usi.Add(Tabel10_1.T_usi(gebruiksklasse));
                        A_sys_i.Add(gebruiksklassenOppervlakte);
                        A_i.Add(Tabel10_2.q_A(gebruiksklasse));
                    }
                    bool Var_1_of_2;
                    bool Var_3;
                    double E_verl_i = BepaalEnergiegebruikVerlichting(RekenzoneId, out Var_1_of_2, out Var_3, false, Trace);
                    // Lighting gain fraction defaults to 1; Var_1_of_2 gives 0.3 and takes
                    // precedence over Var_3, which gives 0.5.
                    double f_ls = 1;
                    if (Var_1_of_2)
                    {
                        f_ls = 0.3;
                    }
                    else if (Var_3)
                    {
                        f_ls = 0.5;
                    }
                    double F_occ = Formules.F_int_Oc(Oc_i, T_usi, A_sys_i, Trace);
                    double F_app = Formules.F_int_A(A_i, A_sys_i, Trace);
                    // Lighting gain is based on the annual lighting energy together with the
                    // annual hours from Tabel21_1.
                    double F_light = Formules.F_int_L(f_ls, E_verl_i, Tabel21_1.t_an(), Trace);
                    double F_vent = Formules.F_int_V(f_V, E_ve_req, U_max, Trace);
                    // Zie 4.3.7, 
                    double F_dis = Formules.F_int_dis();

                    // Occupancy, appliance, lighting, ventilation and distribution gains are
                    // combined into one internal heat flow.
                    F_int = Formules.F_int(F_occ, F_app, F_light, F_vent, F_dis, Trace);
                }
            }
            // Intern warmte in MJ/MI
            double Q_int = Formules.Q_int(F_int, U_max, Trace);

            // Stap 8: Interne warmtewinsten en zoninstraling
            double F_sol_L = Bereken_Som_F_sol(lRekenzone.Daglichtopeningen, lRekenzone.Constructies, Maand, false, !lRekenzone.IsWoningbouw, false, lRekenzone.Serre.FractieTransparant, lRekenzone.CorrectiefactorZonwering, true, Trace) * U_max;

            // Stap 10: Verwarmingsenergiebehoefte
            double Q_h = Formules.Q_ht(Q_ht, Q_hve, Trace);
            // Intern warmte in MJ/MI
            double Q_gn = Formules.Q_gn(Q_int, F_sol_L, Trace);
            // The gain/loss ratio is computed only when the combined loss is positive; otherwise y
            // stays 0.
            double y = 0;
            if (Q_h > 0)
            {
                y = Formules.y(Q_gn, Q_h, Trace);
            }

            // In mEzie mode a non-positive ratio gives utilisation 1. Otherwise a nonzero tau
            // gives a = a(1, tau, 15). With tau 0 and no mEzie match, utilisation stays 0.
            if (mEzie && y <= 0)
            {
                n_H_gn = 1;
            }
            else if (tau != 0)
            {
                double a = Formules.a(1, tau, 15, Trace);
                n_H_gn = Formules.n_gn(y, a, Trace);
            }

            // The net demand follows from losses, gains and the utilisation factor.
            Result = Formules.Q_nd_H(Q_h, n_H_gn, Q_gn, Trace);

            if (ResultaatBewaren)
            {
                // Maand becomes 0-based here. Monthly values are added with +=, so repeated calls
                // for several systems or zones accumulate. The two reduction factors are
                // overwritten, so the last call wins.
                Maand = Maand - 1;
                mResultaat.Verwarming.Q_H_nd[Maand] += Result;
                mResultaat.Verwarming.Q_H_tr[Maand] += Q_ht;
                mResultaat.Verwarming.Q_H_ve[Maand] += Q_hve;
                mResultaat.Verwarming.Q_H_int[Maand] += Q_int;
                mResultaat.Verwarming.Q_H_sol[Maand] += F_sol_L;
                mResultaat.Verwarming.n_H_gn[Maand] += n_H_gn;
                mResultaat.Verwarming.H_H_tr[Maand] += H_D_without_gordijnen;
                mResultaat.Verwarming.H_H_tr_adj[Maand] += H_H_tr;
                mResultaat.Verwarming.H_H_ve_adj[Maand] += H_H_ve_adj;
                mResultaat.Verwarming.a_H_red_night = a_H_red_night;
                mResultaat.Verwarming.a_H_red_wknd = a_H_red_wknd;
            }
            return Result;
        }
    }
}
