/*
 * Determines lighting energy in two ways: for the whole building, spread over the months, and for
 * one zone. In Ezie mode the building total is summed from the lighting fixtures found in the
 * zones' indoor rooms. Otherwise it sums the per-zone method, which also stores a result entry for
 * each non-dwelling zone. Per zone, dwellings use a fixed rate per floor area, while other zones
 * add up contributions per usage function from system power, detection and daylight data. The
 * cooling calculation calls the per-zone method without storing results.
 */
using LorsaLin;
using Regelgeving.EzieData;
using Regelgeving.NEN7120Data;
using System;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Berekening.
    /// </summary>
    public partial class Berekening
    {
        #region Private Members

        /// <summary>
        /// Returns the annual lighting energy and fills a new twelve-slot array with each month's
        /// part. Each month receives W_L multiplied by its table hours divided by the annual hours,
        /// so a month with one twelfth of the hours gets one twelfth of W_L.
        /// </summary>
        private double BepaalEnergiegebruikVerlichting(out double[] E_L_mi, RegelgevingTrace Trace)
        {
            E_L_mi = new double[12];

            // bepaal verlichting over de gehele EPG
            double W_L = 0;
            foreach (Guid rekenzone in mRekenzones.Keys)
            {
                // In Ezie mode each fixture adds daily use × kW × 365 × 3.6. For example, 3 × 0.06
                // kW gives 236.52. This path never calls the zone method, so the building's
                // Forfaitair flag is left as it was.
                if (mEzie)
                {
                    DhBasisGuidLijst Ruimtes = GeefRekenzoneRuimtes(rekenzone, true);
                    for (int i = 0; i < Ruimtes.Count; i++)
                    {
                        Guid Ruimte = Ruimtes[i];
                        if (!RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, Ruimte))
                        {
                            DhBasisGuidLijst Onderdelen = Gebouwmodel.GeefRuimteOnderdelen(Ruimte);
                            for (int j = 0; j < Onderdelen.Count; j++)
                            {
                                Guid Armatuur = Onderdelen[j];
                                if (RegelgevingDataExtractor.IsVerlichting(Gebouwmodel, Armatuur))
                                {
                                    double dagelijks = 0;
                                    double vermogen = 0;

                                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Armatuur, "dagelijks gebruik", out dagelijks, null);
                                    RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, Armatuur, "vermogen", out vermogen, null);

                                    W_L += dagelijks * (vermogen / 1000) * 365 * 3.6;
                                }
                            }
                        }
                    }
                }
                else
                {
                    bool forfaitair = true;
                    bool dummy = false;
                    // Bewaren is true here, so every non-dwelling zone stores a result entry. Any
                    // zone that is not flat-rate clears the building's Forfaitair flag, which is
                    // never set back to true here.
                    W_L += BepaalEnergiegebruikVerlichting(rekenzone, out forfaitair,out dummy, true, Trace);
                    if (!forfaitair)
                    {
                        mResultaat.Verlichting.Forfaitair = false;
                    }
                }
            }

            for (int maand = 1; maand <= 12; maand++)
            {
                double q_temp = Tabel21_1.t(maand);
                E_L_mi[maand - 1] += W_L * (q_temp / Tabel21_1.t_an());
            }

            return W_L;
        }

        /// <summary>
        /// Returns the zone's lighting energy from W_L and W_p. It returns 0 with no result entry
        /// when there is no floor area. Forfaitair starts true and Afzuiging false, and either may
        /// be changed by the system lookup or by the loop below.
        /// </summary>
        private double BepaalEnergiegebruikVerlichting(Guid RekenzoneId, out bool Forfaitair, out bool Afzuiging, bool Bewaren, RegelgevingTrace Trace)
        {
            Forfaitair = true;
            Afzuiging = false;
            double W_L = 0;
            double W_p = 0;
            double A_g_k = mRekenzones[RekenzoneId].Gebruiksoppervlakte;
            if (A_g_k <= 0)
            {
                return 0;
            }

            if (mRekenzones[RekenzoneId].IsWoningbouw)
            {
                // Dwellings use a rate of 2.5 when a small other usage function is present and 5
                // otherwise.
                if (GeefGebruikteFuncties(RekenzoneId).Contains(GebruiksfunctieEnum.OverigeGebruiksfunctieKlein))
                {
                    W_L = Formules.W_L(A_g_k, 2.5, Trace);
                }
                else
                {
                    W_L = Formules.W_L(A_g_k, 5, Trace);
                }
                W_p = Formules.W_P(Trace);
            }
            else
            {
                // maak gebruik van systeem gegevens
                double P_n = 0;
                double P_n_spec= 0;
                RegelsysteemVerlichtingEnum SysteemUitvoering = RegelsysteemVerlichtingEnum.Leeg;
                double SysteemVermogen = 0;
                bool Aanwezigheidsdetectie = false;
                // If the system lookup fails, W_L stays 0, but W_p is still computed and the
                // result entry is still stored.
                if (BepaalSysteemVerlichting(RekenzoneId, out SysteemUitvoering, out SysteemVermogen, out Aanwezigheidsdetectie, out Afzuiging))
                { 
                    bool UseF_hulp = false;
                    double A_g_ver = mRekenzones[RekenzoneId].GebruiksoppervlakteFuncties;
                    double A_g_dagl = 0;
                    DhBasisGuidLijst fids = GeefRekenzoneGebruiksfuncties(RekenzoneId);
                    for (int i =0; i < fids.Count; i++)
                    {
                        GebruiksfunctieEnum gf = BepaalGebruiksfunctie(fids[i]);
                        if (gf == GebruiksfunctieEnum.Kantoorfunctie || gf == GebruiksfunctieEnum.Celfunctie || gf == GebruiksfunctieEnum.Gezondheidszorgfunctie)
                        {
                            A_g_dagl += BepaalGebruiksfunctieOppervlakte(fids[i]);
                        }
                    }
                    // Example: 85 m² of office, cell or health care function in 120 m² gives 0.71,
                    // which is not above 0.8, so the 0.8 factor stays off.
                    if (A_g_ver > 0)
                    {
                        UseF_hulp = A_g_dagl / A_g_ver > 0.8;
                    }
                    for (int i = 0; i < fids.Count; i++)
                    {
                        GebruiksfunctieEnum gf = BepaalGebruiksfunctie(fids[i]);
                        if (gf != 0 && gf != GebruiksfunctieEnum.Woonfunctie && !TeNegerenGebruiksfuncties().Contains(gf))
                        {
                            double P_n_i = 0;
                            double P_n_spec_i = 0;

                            double A_i = BepaalGebruiksfunctieOppervlakte(fids[i]);
                            double correctie_i = 1;
                            // A function covering 30 of 120 m² gets a correction of 0.25. This
                            // scales its hours and its share of P_n and P_n_spec.
                            if (A_g_ver > 0 && A_i < A_g_ver)
                            {
                                correctie_i = A_i / A_g_ver;
                            }

                            // totale vermogen
                            if (SysteemVermogen <= 0)
                            {
                                P_n_spec_i = Tabel16_2.P_n_spec(gf); 
                                P_n_i = Extensions.AfrondenVolgensBijlageJNaarBoven(Formules.P_n(P_n_spec_i, A_g_ver, Trace));
                            }
                            else
                            {
                                P_n_spec_i = SysteemVermogen / A_g_k;
                                P_n_i = Extensions.AfrondenVolgensBijlageJNaarBoven(SysteemVermogen);
                                Forfaitair = false;
                            }

                            double eta_W_V = 1;
                            double t_D_i = Tabel16_1.t_D(gf) * correctie_i;
                            double psi_Douc = 1;
                            if (Aanwezigheidsdetectie)
                            {
                                psi_Douc = 0.8;
                            }
                            double F_D_art = Tabel16_3.F_D_art_0(SysteemUitvoering);
                            if (!Forfaitair)
                            {
                                double F_D_daysl = Tabel16_4.F_D_dayl(SysteemUitvoering); 
                                double f_daysl = 0;
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RekenzoneId, "verhouding daglichtsector-gebruiksoppervlak", out f_daysl, null);
                                // A daylight ratio that is not in the range (0, 1] is replaced by
                                // the table value for the function.
                                if (f_daysl <= 0 || f_daysl > 1)
                                {
                                    f_daysl = Tabel16_5.f_dayl(gf);
                                }
                                double F_D_art_mi = Tabel16_4.F_D_art(SysteemUitvoering); 
                                F_D_art = Formules.F_D(F_D_daysl, f_daysl, F_D_art_mi, Trace);
                            }
                            double t_N_i = Tabel16_1.t_N(gf) * correctie_i;
                            double F_A_mi = 0.5;
                            // Office, cell and health care functions get the higher absence factor
                            // only when they make up more than 80% of the zone.
                            if ((gf == GebruiksfunctieEnum.Kantoorfunctie || gf == GebruiksfunctieEnum.Celfunctie ||
                                gf == GebruiksfunctieEnum.Gezondheidszorgfunctie) && UseF_hulp)
                            {
                                F_A_mi = 0.8;
                            }
                            P_n += correctie_i * P_n_i;
                            P_n_spec += correctie_i * P_n_spec_i;
                            W_L += Formules.W_L(P_n_i, eta_W_V, t_D_i, psi_Douc, F_D_art, t_N_i, F_A_mi, Trace);
                        }
                    }
                }

                // W_p depends only on floor area, not on the lighting system.
                W_p = Formules.W_P(3, A_g_k, Trace); 

                // output
                if (Bewaren)
                {
                    EPGResultaatVerlichtingSysteem systeem = new EPGResultaatVerlichtingSysteem();
                    systeem.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, RekenzoneId);
                    systeem.Regeling = SysteemUitvoering.ToStringNL().ToLower();
                    systeem.Detectie = Aanwezigheidsdetectie.ToStringNL().ToLower();
                    systeem.Afzuiging = Afzuiging.ToStringNL().ToLower();
                    systeem.Vermogen = SysteemVermogen;
                    systeem.Forfaitair = Forfaitair;
                    systeem.P_n_spec = P_n_spec;
                    systeem.P_n = P_n;
                    systeem.W_L = W_L;
                    systeem.W_P = W_p;

                    mResultaat.Verlichting.Systemen.Add(systeem);
                }
            }

            double E_L_n = Formules.E_L(W_L, W_p, Trace);

            return E_L_n;
        }

        #endregion Private Members
    }
}
