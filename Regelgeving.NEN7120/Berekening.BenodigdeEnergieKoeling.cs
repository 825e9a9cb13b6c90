/*
 * Computes a zone's monthly cooling need and splits it between air-handling cooling and
 * dehumidification. It also determines the efficiency of the cooling generator.
 * BerekenBenodigdeEnergieKoelingZone first finds the zone's transport and cooling system and
 * derives July heat transfer coefficients. It then works month by month: it derives that month's
 * coefficients, gets the net need from BerekenBenodigdeEnergieKoeling, and passes it to the
 * air-handling or dehumidification step. Totals are added into caller-owned twelve-slot lists and
 * into the shared mResultaat.Koeling arrays, so several zones can add into the same output.
 * BepaalOpwekkingsrendementKoeling uses an entered efficiency when one is positive, and otherwise
 * a table value chosen by generator kind and the option number from BepaalOptieKoeling. Input
 * problems are added to mOpmerkingen rather than thrown.
 */
using LorsaLin;
using Regelgeving.EzieData;
using Regelgeving.NEN7120Data;
using System;
using System.Collections.Generic;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Berekening.
    /// </summary>
    public partial class Berekening
    {
        #region Private Members

        /// <summary>
        /// Returns the zone's annual cooling need and adds each month's part into Q_em, Q_AHU or
        /// Q_dhum_nd at index maand - 1, so all three lists need at least twelve slots. Values are
        /// added, not assigned, so the caller must clear the lists before the first zone. An
        /// unknown zone or an ignored usage function returns 0 and leaves every output untouched.
        /// </summary>
        private double BerekenBenodigdeEnergieKoelingZone(
            Guid RekenzoneId, Guid SysteemId, List<double> Q_em, List<double> Q_AHU, List<double> Q_dhum_nd,
            EPGResultaatKoelSysteem SysteemResult, RegelgevingTrace Trace)
        {
            double Q_nd = 0;

            // An unknown zone id records an error and returns 0 before any list or SysteemResult
            // is changed.
            if (!mRekenzones.ContainsKey(RekenzoneId))
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Fout bij ophalen rekenzone data", GeefEpgNaam(true), "Energiegebruik koeling",
                    RekenzoneId, " ", " "));
                return Q_nd;
            }

            EPGRekenzone Rekenzone = mRekenzones[RekenzoneId];
            // Ignored usage functions are skipped silently, with no message and no output.
            if (TeNegerenGebruiksfuncties().Contains(Rekenzone.Gebruiksfunctie))
            {
                return Q_nd; // zone niet berekenen
            }

            bool indirect = false;
            bool dthu = false;
            TransportEnum TransportSoort = TransportEnum.Leeg;
            TransportEnum TransportFractie = TransportEnum.Leeg;
            KoelsysteemEnum koelmethode = KoelsysteemEnum.Leeg;
            // Without a system the transport kinds and koelmethode stay Leeg. nr_transport is then
            // still taken from Tabel17_2 for that Leeg pair.
            if (SysteemId != Guid.Empty)
            {
                BepaalTransportSysteem(SysteemId, out TransportSoort, out TransportFractie, out indirect, out dthu);
                Guid KoelsysteemId = Guid.Empty;
                Guid VentilatiesysteemId = Guid.Empty;
                Guid DistributiesysteemId = Guid.Empty;
                Guid WTWSysteemId = Guid.Empty;
                if (BepaalSysteemIdsKoeling(SysteemId, out KoelsysteemId, out VentilatiesysteemId, out DistributiesysteemId, out WTWSysteemId))
                {
                    BepaalSysteemKoeling(KoelsysteemId, out koelmethode);         
                }
            }
            // nr_transport decides further down whether a month goes through the air-handling
            // branch (4 or 8 when ventilation is active, 2 or 6 when it is not).
            int nr_transport = Tabel17_2.Systeemnummer(TransportSoort, TransportFractie);

            // berekeningsconstanten opvragen
            double Q_em_n = 0, dE_n_C;
            // Month 7 gives the July reference values. They travel as H_tr_adj_jul and
            // H_ve_adj_jul into BerekenBenodigdeEnergieKoeling, where they set the time constant
            // for every month.
            double theta_set_n_C = BepaalSetpointTemperatuur(RekenzoneId, SysteemId, 7, false);
            double theta_set_n_C_Jul = BepaalSetpointTemperatuur(RekenzoneId, SysteemId, 7, true);
            // C is only set in the older-standard branch and H only in the 2012 branch. Each is
            // reused by the matching branch inside the monthly loop, so both branches must test
            // the same flag.
            double C = 0, H = 0, H_g_mi_Jul, H_T_mi_Jul = 0, H_ve_mi_Jul;
            double b_C_ve = 0, Q_gn = 0;

            // H_g_mi
            if (mNEN1068_2012)
            {
                // The Q_gn taken here is overwritten by Bepaal_HU in every month, so only the
                // monthly value reaches the demand calculation.
                H = Bepaal_H_D(RekenzoneId, Rekenzone.Constructies, Rekenzone.Daglichtopeningen, Rekenzone.Vloeren, Guid.Empty, Trace);
                H_g_mi_Jul = Bepaal_H_g_mi(RekenzoneId, 7, theta_set_n_C, theta_set_n_C_Jul, Trace);
                double H_ve_adj_Jul = Bepaal_HU(RekenzoneId, 7, theta_set_n_C, theta_set_n_C_Jul, true, out b_C_ve, out Q_gn, Trace);
                double H_tr_adj_Jul = 0;
                H_T_mi_Jul = NEN1068.Formules2012.H_T_mi(H, H_g_mi_Jul, H_ve_adj_Jul, H_tr_adj_Jul, Trace);
                H_ve_mi_Jul = BepaalWarmteoverdrachtVentilatie(RekenzoneId, nr_transport, 7, theta_set_n_C_Jul, true, b_C_ve, Trace);
            }
            else
            {
                C = Bepaal_LD(RekenzoneId, Rekenzone.Constructies, Rekenzone.Daglichtopeningen, Trace);

                H_g_mi_Jul = 0; 
                // With mEzieMix the ground coefficient uses the same Bepaal_H_g_mi as the 2012
                // branch instead of Bepaal_LS.
                if (mEzieMix)
                {
                    H_g_mi_Jul = Bepaal_H_g_mi(RekenzoneId, 7, theta_set_n_C, theta_set_n_C_Jul, Trace);
                }
                else
                {
                    H_g_mi_Jul = Bepaal_LS(Rekenzone.Vloeren, 7, theta_set_n_C, theta_set_n_C_Jul, Trace);
                }

                double H_ve_adj_Jul = Bepaal_HU(RekenzoneId, 7, theta_set_n_C, theta_set_n_C_Jul, true, out b_C_ve, out _, Trace);
                H_T_mi_Jul = NEN1068.Formules.H_T(C, H_g_mi_Jul, H_ve_adj_Jul, Trace);
                H_ve_mi_Jul = BepaalWarmteoverdrachtVentilatie(RekenzoneId, nr_transport, 7, theta_set_n_C_Jul, true, b_C_ve, Trace);
            }

            // per maand de koude behoefte bepalen
            for (int maand = 1; maand <= 12; maand++)
            {
                // The setpoint returned for the true flag is the one passed as the month's
                // setpoint to BerekenBenodigdeEnergieKoeling and to the ventilation transfer. The
                // one returned for the false flag only feeds the coefficient helpers and the AHU
                // supply mix.
                double theta_set_n_C_mi = BepaalSetpointTemperatuur(RekenzoneId, SysteemId, maand, false);
                double theta_set_n_C_Jul_mi = BepaalSetpointTemperatuur(RekenzoneId, SysteemId, maand, true);

                double H_g_mi;
                double H_T_mi;
                double H_ve_mi;
                if (mNEN1068_2012)
                {
                    H_g_mi = Bepaal_H_g_mi(RekenzoneId, maand, theta_set_n_C_mi, theta_set_n_C_Jul_mi, Trace);
                    // b_C_ve is written here and read on the ventilation transfer line just after,
                    // so these two calls must stay in this order.
                    double H_ve_adj = Bepaal_HU(RekenzoneId, maand, theta_set_n_C_mi, theta_set_n_C_Jul_mi, true, out b_C_ve, out Q_gn, Trace);
                    double H_tr_adj = 0;
                    H_T_mi = NEN1068.Formules2012.H_T_mi(H, H_g_mi, H_ve_adj, H_tr_adj, Trace);
                    H_ve_mi = BepaalWarmteoverdrachtVentilatie(RekenzoneId, nr_transport, maand, theta_set_n_C_Jul_mi, true, b_C_ve, Trace);
                }
                else
                {
                    H_g_mi = 0;
                    if (mEzieMix)
                    { 
                        H_g_mi = Bepaal_H_g_mi(RekenzoneId, maand, theta_set_n_C_mi, theta_set_n_C_Jul_mi, Trace);
                    }
                    else
                    {
                        H_g_mi = Bepaal_LS(Rekenzone.Vloeren, maand, theta_set_n_C_mi, theta_set_n_C_Jul_mi, Trace);
                    }
                    // Q_gn is refreshed each month here as well, because the July call in this
                    // branch discarded it.
                    double H_ve_adj = Bepaal_HU(RekenzoneId, maand, theta_set_n_C_mi, theta_set_n_C_Jul_mi, true, out b_C_ve, out Q_gn, Trace);
                    H_T_mi = NEN1068.Formules.H_T(C, H_g_mi, H_ve_adj, Trace);
                    H_ve_mi = BepaalWarmteoverdrachtVentilatie(RekenzoneId, nr_transport, maand, theta_set_n_C_Jul_mi, true, b_C_ve, Trace);
                }

                // Ezie
                double H_T_mi_Jul_maand = H_T_mi_Jul;
                // With Ezie cooling input, the unscaled monthly coefficient goes into H_C_tr
                // first. The result therefore shows the full value while the demand uses the
                // reduced one.
                if (mEzie && mEzieInput != null && mEzieInput.Installaties.Koeling != null)
                {
                    mResultaat.Koeling.H_C_tr[maand - 1] += H_T_mi;

                    // Scales by the cooled share, for example PercentageOngekoeld 20 gives a
                    // factor (100 - 20) / 100 = 0.8. The July value is scaled through a copy per
                    // month, so it is reduced only once.
                    H_T_mi_Jul_maand *= (100 - mEzieInput.Installaties.Koeling.PercentageOngekoeld) / 100;
                    H_T_mi *= (100 - mEzieInput.Installaties.Koeling.PercentageOngekoeld) / 100;
                }

                // Q naar Q_em opbouwen
                dE_n_C = BerekenBenodigdeEnergieKoeling(RekenzoneId, theta_set_n_C_Jul_mi, maand, H_T_mi, H_T_mi_Jul_maand, H_ve_mi, H_ve_mi_Jul, Q_gn, Trace);

                // The same monthly need also serves below as the basis for the air-handling check
                // and for dehumidification.
                Q_em_n += dE_n_C;
                Q_em[maand - 1] += dE_n_C;

                // koudebehoefte luchtbehandeling
                bool luchtbehandeling = true;
                // The air-handling branch needs three things: resolved air-handling ids, a cooling
                // generator, and a matching transport number. If any is missing, the month's need
                // goes to dehumidification.
                if (BepaalSysteemIdsLuchtbehandeling(RekenzoneId, out Guid VerwarmingId, out Guid KoelingId, out Guid DistributieId, out Guid WTWId))
                {
                    Guid sysid = Rekenzone.VentilatiesysteemId;
                    string VentUitvoering = string.Empty;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, sysid, "uitvoering", out VentUitvoering, null);
                    // Only the exact lowercase "actief" counts as active ventilation. Any other
                    // value, including a missing one, is treated as not active.
                    bool actief = VentUitvoering == "actief";
                    if (KoelingId != Guid.Empty)
                    {
                        // For example, active ventilation with nr_transport 4 enters the branch,
                        // while active ventilation with nr_transport 2 skips it.
                        if ((actief && (nr_transport == 4 || nr_transport == 8)) || (!actief && (nr_transport == 2 || nr_transport == 6)))
                        {
                            double buitentemperatuur = mKlimaatData.Buitentemperatuur[maand];
                            double omgz = Tabel21_1.t(maand);
                            Guid verwId = GeefVerwarmingsysteemBijKoeling(SysteemId, RekenzoneId);
                            NEN8088.VentilatiesysteemEnum Ventilatiesysteem = BepaalSysteemVentilatie(SysteemId);
                            double warmteterugwinrendement = 0;
                            double f_nom_wtw = 0;
                            bool WTWAlsBronVentilatie = true;
                            BepaalEigenschappenWTW(SysteemId, out warmteterugwinrendement, out f_nom_wtw, out WTWAlsBronVentilatie);
                            double f_recirc = 0;     // recirculatiecapaciteit mechanische ventilatie
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, sysid, "recirculatie", out f_recirc, null);

                            bool perf_inf = false;
                            Bereken_q_ve_inf(RekenzoneId, Ventilatiesysteem, out perf_inf, Trace);
                            double q_ve_sys = Bereken_q_ve_sys(RekenzoneId, maand, true, perf_inf, sysid, Trace);
                            double n_ve_return = mRekenzones[RekenzoneId].VentilatieRendementfactor;
                            double T_supply = f_nom_wtw;
                            double T_return = 1;
                            double delta_theta_fan_supply = 1;
                            double delta_theta_fan_return = 0;
                            bool WTWAanwezig = WTWId != Guid.Empty;

                            // A heat recovery unit that serves as the ventilation source removes
                            // the supply fan temperature rise. Otherwise the rise is 1.
                            if (WTWAanwezig && WTWAlsBronVentilatie)
                            {
                                delta_theta_fan_supply = 0;
                            }

                            // Example: a bypass value of 0.5 with a recovery efficiency of 0.8
                            // gives 1 - 0.4 = 0.6.
                            double theta_bypass_temp = (1 - NEN8088.Tabel14.T_bypass(maand) * warmteterugwinrendement);
                            // The return fan rise is 1.5 unless heat recovery is present and
                            // serves as the ventilation source, in which case it stays 0.
                            if (!WTWAanwezig || !WTWAlsBronVentilatie)
                            {
                                delta_theta_fan_return = 1.5;
                            }

                            double b_ve_mech_WTW_supply = NEN8088.Formules.b_ve_mech_HRU(n_ve_return, T_supply, T_return, Trace);
                            double b_ve_mech_WTW_return = NEN8088.Formules.b_ve_mech_HRU(n_ve_return, T_supply, theta_bypass_temp, Trace);
                            double q_ve_mech_supply = 0;
                            double q_ve_mech_return = 0;
                            double T_H = theta_set_n_C_mi;
                            double T_H_Jul = theta_set_n_C_Jul_mi;
                            // Only a positive recirculation property counts as mechanical
                            // ventilation here.
                            bool MechanischeVentilatie = f_recirc > 0;

                            // Heat recovery without recirculation derives both mix fractions from
                            // the recovery factors. Recirculation without heat recovery sets only
                            // the supply fraction. Both or neither leave both fractions at 0.
                            if (WTWAanwezig && !MechanischeVentilatie)
                            {
                                q_ve_mech_supply = 1 - b_ve_mech_WTW_supply;
                                q_ve_mech_return = 1 - b_ve_mech_WTW_return;
                            }
                            else if (!WTWAanwezig && MechanischeVentilatie)
                            {
                                q_ve_mech_supply = f_recirc;
                            }

                            double _Tijd = 1;
                            double q_heat_AHU = BepaalWarmtebehoefte(verwId, nr_transport, RekenzoneId, maand, false, Trace);

                            double q_ve_AHU_nd = NEN8088.Formules.q_ve_AHU(f_recirc, _Tijd, q_ve_sys, Trace);
                            double T_supply_setpoint = Formules.T_AHU_mix(q_ve_mech_supply, T_H, buitentemperatuur, Trace);
                            double T_AHU_sup_set = Tabel14_8.T_AHU_sup_set(maand);
                            double T_AHU_nd = T_supply_setpoint + delta_theta_fan_supply;
                            // The supply temperature is raised to at least the table setpoint. For
                            // example, a mix of 14 plus a fan rise of 1 gives 15, which becomes 16
                            // if the setpoint is 16.
                            if (T_AHU_nd < T_AHU_sup_set)
                            {
                                T_AHU_nd = T_AHU_sup_set;
                            }
                            double Q_AHU_nd = Formules.Q_AHU_nd(1.205, 1008, q_ve_AHU_nd, T_AHU_nd, delta_theta_fan_supply, T_supply_setpoint, omgz, Trace);

                            // The zone's monthly net cooling need is compared in f_nd with the
                            // air-handling sensible load and the heating demand.
                            double Q_ahu_nd_2 = dE_n_C;

                            double q_ve_AHU_oa = NEN8088.Formules.q_ve_AHU(f_recirc, _Tijd, q_ve_sys, Trace);
                            double T_AHU_mix = Formules.T_AHU_mix(q_ve_mech_return, T_H_Jul, buitentemperatuur, Trace);
                            double T_AHU_set = 0;
                            double T_AHU_sup_set_cool = Tabel17_4.T_AHU_sup_set(maand);
                            double T_AHU_max = T_AHU_mix + delta_theta_fan_return;

                            // Only an active system can cool to the table setpoint, and only when
                            // that lies below the reachable maximum. For example, a mix of 20 plus
                            // a return rise of 1.5 gives 21.5, so the setpoint 16 is used when
                            // active and 21.5 when not.
                            if (actief && T_AHU_sup_set_cool < T_AHU_max)
                            {
                                T_AHU_set = T_AHU_sup_set_cool;
                            }
                            else
                            {
                                T_AHU_set = T_AHU_max;
                            }

                            double Q_sens_AHU = Formules.Q_sens_AHU_nd(1.205, 1008, q_ve_AHU_oa, T_AHU_mix, T_AHU_set, delta_theta_fan_return, omgz, Trace);
                            double f_nd = Formules.f_nd(Q_ahu_nd_2, Q_sens_AHU, q_heat_AHU, Q_AHU_nd, Trace);                            
                            double f_od = 1;

                            // output
                            double Q_C_AHU = Formules.Q_C_AHU(f_nd, Q_sens_AHU, f_od, Trace);
                            // A positive air-handling load is stored and takes the place of the
                            // dehumidification step for this month. A zero or negative load falls
                            // through to it, because luchtbehandeling starts true in every month.
                            if (Q_C_AHU > 0)
                            {
                                luchtbehandeling = false;
                                Q_AHU[maand - 1] += Q_C_AHU;
                            }
                        }
                    }
                }

                if (luchtbehandeling)
                {
                    double f_dhum;
                    // A cool deck sets dthu to false for this month and every later one. This also
                    // decides the HT flag stored with the emission result.
                    if (koelmethode == KoelsysteemEnum.PrimairCoolDeck)
                    {
                        dthu = false;
                        f_dhum = 0;
                    }
                    else if (TransportSoort == TransportEnum.Leeg ||
                        TransportFractie == TransportEnum.Leeg ||
                        TransportFractie == TransportEnum.geen)
                    {
                        // Missing transport data, or a fraction of "geen", gives no
                        // dehumidification share, so the month adds 0 to Q_dhum_nd.
                        f_dhum = 0;
                    }
                    else
                    {
                        f_dhum = Tabel17_2.f_dhum(TransportSoort, TransportFractie, dthu);
                    }
                    double Q_dhum_n = Formules.Q_dhum_nd(f_dhum, dE_n_C, Trace);
                    Q_dhum_nd[maand - 1] += Q_dhum_n;
                }
            }

            // Q_nd_rv
            double Q_nd_rv = 1;
            Formules.Q_em(Q_em_n, Q_nd_rv, Trace);
            // Only a zone with a system adds an emission entry to SysteemResult. Its efficiency is
            // the fixed Q_nd_rv and its HT flag is the inverse of dthu.
            if (SysteemId != Guid.Empty)
            {
                Guid DistrId = Guid.Empty;
                Guid ViewtId = Guid.Empty;
                Guid WTWId = Guid.Empty;
                Guid AfgifteId = Guid.Empty;
                if (BepaalSysteemIdsKoeling(SysteemId, out DistrId, out ViewtId, out WTWId, out AfgifteId))
                {
                    EPGResultaatKoelingAfgifte afgifteResult = new EPGResultaatKoelingAfgifte();
                    afgifteResult.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, AfgifteId);
                    afgifteResult.Afgifterendement = Q_nd_rv;
                    afgifteResult.HT = !dthu;
                    SysteemResult.Afgiftesystemen.Add(afgifteResult);
                }
            }
            // These fields are assigned, not added. When several zones share one SysteemResult,
            // the last call decides KoudeBehoefte.
            mResultaat.Koeling.n_C_em = Q_nd_rv;
            SysteemResult.KoudeBehoefte = Q_em_n;

            return Q_em_n;
        }

        /// <summary>
        /// Returns false for existing buildings and for zones without a ventilation system. It
        /// returns true only when exactly one distribution part is found and at least one generator
        /// id is set. Heat recovery is optional and never affects the result. The out ids start
        /// empty so that a false return leaves them Guid.Empty.
        /// </summary>
        private bool BepaalSysteemIdsLuchtbehandeling(Guid RekenzoneId, out Guid VerwarmingId, out Guid KoelingId, out Guid DistributieId, out Guid WTWId)
        {
            VerwarmingId = Guid.Empty;
            KoelingId = Guid.Empty;
            DistributieId = Guid.Empty;
            WTWId = Guid.Empty;
            Guid LBId = mRekenzones[RekenzoneId].VentilatiesysteemId;
            if (mBestaandeBouw || LBId == Guid.Empty)
            {
                return false;
            }

            // determine luchtbehandeling type (verwarming, koeling of verwarmin + koeling)
            Guid LBTypeId = Gebouwmodel.GeefInstantieDeelObjectId(LBId, DorviNo.DhDbKlasseEnum.DhInstGebouwLuchtBehandelingKlasse);
            // A combined heating-and-cooling type sets both flags and uses the separate heating
            // and cooling lookups. A single-purpose type uses GeefOpwekker.
            bool Verwarming = LBTypeId == cDOIdLBKVerwarming || LBTypeId == cDOIdLBKVerwarmingEnKoeling;
            bool Koeling = LBTypeId == cDOIdLBKKoeling || LBTypeId == cDOIdLBKVerwarmingEnKoeling;

            // opwekker
            if (Verwarming && Koeling)
            {
                VerwarmingId = GeefOpwekkerVerwarming(LBId, true);
                KoelingId = GeefOpwekkerKoeling(LBId, true);
            }
            else if (Verwarming)
            {
                VerwarmingId = GeefOpwekker(LBId, true);
            }
            else if (Koeling)
            {
                KoelingId = GeefOpwekker(LBId, true);
            }

            // distributiesysteem
            if (HeeftRelatie(LBId, cRelatieDistributieVentilatie))
            {
                DhBasisGuidLijst verwdistlijst = Gebouwmodel.GeefBouwdeelOnderdelen(LBId, cRelatieDistributieVentilatie);
                // No distribution part, or more than one, leaves DistributieId empty and makes the
                // method return false.
                if (verwdistlijst.Count == 1)
                {
                    DistributieId = verwdistlijst[0];
                }
            }

            // WTW
            if (HeeftRelatie(LBId, cRelatieWTWCentraal))
            {
                DhBasisGuidLijst verwdistlijst = Gebouwmodel.GeefBouwdeelOnderdelen(LBId, cRelatieWTWCentraal);
                // Heat recovery is taken only when exactly one part is linked.
                if (verwdistlijst.Count == 1)
                {
                    WTWId = verwdistlijst[0];
                }
            }

            return DistributieId != Guid.Empty && (VerwarmingId != Guid.Empty || KoelingId != Guid.Empty);
        }

        /// <summary>
        /// Returns one zone's net cooling need for month Maand (1 to 12) and adds its parts to the
        /// month slot Maand - 1 of mResultaat.Koeling. A zone without floor area returns 0 with
        /// nothing recorded. A zone whose usage function is Leeg returns 0 after logging an error.
        /// </summary>
        private double BerekenBenodigdeEnergieKoeling(
            Guid RekenzoneId, double SetpointTemperatuur, int Maand, double H_tr_adj, double H_tr_adj_jul, double H_ve_adj, double H_ve_adj_jul, double Q_sol_ss,
            RegelgevingTrace Trace)
        {
            double E_n_C = 0;
            if (mRekenzones[RekenzoneId].Gebruiksoppervlakte <= 0)
            {
                return E_n_C;
            }
            
            List<EPGDaglichtopening> daglichtopeningen = mRekenzones[RekenzoneId].Daglichtopeningen;
            List<EPGConstructie> constructies = mRekenzones[RekenzoneId].Constructies;
            GebruiksfunctieEnum GebruiksFunctie = mRekenzones[RekenzoneId].Gebruiksfunctie;

            double theta_set_C = SetpointTemperatuur;
            double theta_e = mKlimaatData.Buitentemperatuur[Maand];
            double t_C = Tabel21_1.t(Maand);

            double Q_C_tr = Formules.Q_tr(H_tr_adj, theta_set_C, theta_e, t_C, Trace);
            double Q_tr_opslag = 0;
            // Ezie adds heat flow to the neighbours. For example, 40 m² × U 2 × a setpoint
            // difference of 4 gives 320, which is then multiplied by t_C. The added amount is
            // included in the Q_C_tr that is stored.
            if (mEzie && mEzieInput != null && mEzieInput.Installaties.Koeling != null)
            {
                double scheiding = mEzieInput.Gebouw.ScheidingsoppervlakBuren;
                double uwaarde = mEzieInput.Gebouw.UwaardeBuren;
                double thermostaat = mEzieInput.Installaties.Koeling.Thermostaatinstelling - mEzieInput.Installaties.Koeling.ThermostaatinstellingBuren;
                Q_tr_opslag = scheiding * uwaarde * thermostaat * t_C;
                Q_C_tr += Q_tr_opslag;
            }

            double Q_C_ve = Formules.Q_ve(H_ve_adj, theta_set_C, theta_e, t_C, Trace);

            // Q_C_int
            double Q_int_wp = 0;
            bool IsWoningbouw = mRekenzones[RekenzoneId].IsWoningbouw;
            // Dwellings use a fixed internal heat gain, plus the winter supplement in January,
            // February and December.
            if (IsWoningbouw)
            {
                Q_int_wp = mRekenzones[RekenzoneId].InterneWarmteWoning;
                if (Maand == 1 || Maand == 2 || Maand == 12)
                {
                    Q_int_wp += mRekenzones[RekenzoneId].InterneWarmteWoningWinter;
                }
            }
            else
            {
                // utiliteitsbouw: warmteafgifte per gebruiksfunctie
                List<double> q_d_oc_wp = new List<double>();
                List<double> T_usi_wp = new List<double>();
                List<double> A_g_k_wp = new List<double>();
                List<double> q_A_wp = new List<double>();
                // The four lists run in parallel, one entry per usage function at the same index,
                // and together they feed the occupancy and appliance factors.
                DhBasisGuidLijst rfids = GeefRekenzoneGebruiksfuncties(RekenzoneId);
                for (int i = 0; i < rfids.Count; i++)
                {
                    double gfopp = BepaalGebruiksfunctieOppervlakte(rfids[i]);
                    GebruiksfunctieEnum gf = BepaalGebruiksfunctie(rfids[i]);
                    q_d_oc_wp.Add(Tabel10_1.q_oc(gf));
                    T_usi_wp.Add(Tabel10_1.T_usi(gf));
                    A_g_k_wp.Add(gfopp);
                    q_A_wp.Add(Tabel10_2.q_A(gf));
                }

                // interne warmtewinst nd lighting
                bool ResetF_L_Hulp;
                bool F_sec;
                // The per-zone lighting call is made with Bewaren false, so no lighting result
                // entry is added from here.
                double W_L_n = BepaalEnergiegebruikVerlichting(RekenzoneId, out ResetF_L_Hulp, out F_sec, false, Trace);
                double F_int_off_VE = 1;

                // The off factor is 0.3 when lighting is flat-rate (no system power), 0.5 when
                // system power is known and extraction is present, and 1 otherwise.
                if (ResetF_L_Hulp)
                {
                    F_int_off_VE = 0.3;
                }
                else if (F_sec)
                {
                    F_int_off_VE = 0.5;
                }

                // warmteafgifte ventilatie
                Guid VentilatiesysteemId = mRekenzones[RekenzoneId].VentilatiesysteemId;
                // For non-dwelling zones without a ventilation system the internal gains stay 0.
                if (VentilatiesysteemId != Guid.Empty)
                {
                    NEN8088.VentilatiesysteemEnum[] VentilatiesysteemSoort = new NEN8088.VentilatiesysteemEnum[] { mRekenzones[RekenzoneId].Ventilatiesysteem };
                    double eta_W_L_ve_mech = Bepaal_f_V(RekenzoneId, VentilatiesysteemId, VentilatiesysteemSoort[0]);
                    double E_V = mRekenzones[RekenzoneId].E_V[Maand - 1];

                    double F_int_oc = Formules.F_int_Oc(q_d_oc_wp, T_usi_wp, A_g_k_wp, Trace);
                    double F_int_A = Formules.F_int_A(q_A_wp, A_g_k_wp, Trace);
                    double F_int_Li = Formules.F_int_L(F_int_off_VE, W_L_n, Tabel21_1.t_an(), Trace);
                    double F_int_Ve = Formules.F_int_V(eta_W_L_ve_mech, E_V, t_C, Trace);
                    double F_int_dis = Formules.F_int_dis();
                    Q_int_wp = Formules.F_int(F_int_oc, F_int_A, F_int_Li, F_int_Ve, F_int_dis, Trace);
                }

            }
            double Q_int = Formules.Q_int(Q_int_wp, t_C, Trace);

            // Q_sol
            double Korrectiefaktor_zonwering = mRekenzones[RekenzoneId].CorrectiefactorZonwering;
            bool woning = mRekenzones[RekenzoneId].IsWoningbouw;
            double serre = mRekenzones[RekenzoneId].Serre.FractieTransparant;
            // The summed solar factors are multiplied by the month's t_C to give a monthly amount.
            double Q_C_sol = Bereken_Som_F_sol(daglichtopeningen, constructies, Maand, true, !woning, false, serre, Korrectiefaktor_zonwering, true, Trace) * t_C;

            double Q_gn = Formules.Q_gn(Q_int, Q_C_sol, Trace);
            double Q_ht = Formules.Q_ht(Q_C_tr, Q_C_ve, Trace);

            double t_red_ontwerp = BepaalDagenThermostaatOmlaag(RekenzoneId, GebruiksFunctie, true);
            // This check comes after the gains are computed, but it returns before anything is
            // added to mResultaat.
            if (GebruiksFunctie == GebruiksfunctieEnum.Leeg)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Rekenzone heeft geen geldige gebruiksfunctie",
                    GeefEpgNaam(true), "Energiegebruik koeling", RekenzoneId, " ", " "));
                return E_n_C;
            }
            // The chain runs in this order: a reduction factor from the thermostat setback days, a
            // time constant from zone mass and the July coefficients, the gain-loss ratio, a
            // utilisation factor from that ratio and a, and finally the net cooling need.
            double ar = Formules.a_red(0.3, t_red_ontwerp, Trace); 
            double tau = Formules.tau(mRekenzones[RekenzoneId].C_m, H_tr_adj_jul, H_ve_adj_jul, Trace);
            double y = Formules.y(Q_gn, Q_ht, Trace);
            double a = Formules.a(1, tau, 15, Trace);
            double n_ls = Formules.n_ls(y, a, Trace);
            double Q_nd_C = Formules.Q_nd_C(ar, Q_gn, n_ls, Q_ht, Trace);

            // Q_nd_C -> E_n_C, opbouwen resultaat per maand
            int Maand_ind = Maand - 1;
            // The month values are added across zones. a_C_red is overwritten, so it holds the
            // last zone's value.
            mResultaat.Koeling.Q_C_nd[Maand_ind] += Q_nd_C;
            mResultaat.Koeling.Q_C_tr[Maand_ind] += Q_C_tr;
            mResultaat.Koeling.Q_C_ve[Maand_ind] += Q_C_ve;
            mResultaat.Koeling.Q_C_sol[Maand_ind] += Q_C_sol;
            mResultaat.Koeling.n_C_ls[Maand_ind] += n_ls;
            mResultaat.Koeling.H_C_tr_adj[Maand_ind] += H_tr_adj;
            mResultaat.Koeling.H_C_ve_adj[Maand_ind] += H_ve_adj;
            mResultaat.Koeling.a_C_red = ar;

            return Q_nd_C;
        }

        /// <summary>
        /// A positive entered efficiency is returned unchanged. It comes with a warning,
        /// certificates are collected, and EigenWaarde stays true. Otherwise the value comes from
        /// Tabel17_6. For existing buildings with a generator kind other than soil cooling,
        /// compression or cool deck, an error is logged and the non-positive entered value is
        /// returned.
        /// </summary>
        private double BepaalOpwekkingsrendementKoeling(Guid OpwekkerId, bool Woningbouw, EPGResultaatKoelingOpwekker OpwekkerResult, out bool EigenWaarde)
        {
            EigenWaarde = true;
            double result = 0;
            RegelgevingDataExtractor.GeefRendement(Gebouwmodel, OpwekkerId, "opwekkingsrendement koeling", out result, null);
            if (result <= 0)
            {
                EigenWaarde = false;

                KoelsysteemEnum koudeopwekkersoort = KoelsysteemEnum.Leeg;
                BepaalSysteemKoeling(OpwekkerId, out koudeopwekkersoort);
                int opsysid = 0;
                // Existing buildings always use option 0.
                if (!mBestaandeBouw)
                {
                    opsysid = BepaalOptieKoeling(OpwekkerId);
                }
                double eta_gen_spec_cool = 1;
                // Only compression and direct cooling read conversion numbers, using the first and
                // second value respectively. Every other kind passes 1 to the table.
                if (koudeopwekkersoort == KoelsysteemEnum.Compressiekoelmachine || koudeopwekkersoort == KoelsysteemEnum.DirecteKoeleffect)
                {
                    double eta_gen_spec_cool_1, eta_gen_spec_cool_2;
                    BepaalOmzettingsgetallenKoeling(OpwekkerId, OpwekkerResult, out eta_gen_spec_cool_1, out eta_gen_spec_cool_2);
                    if (koudeopwekkersoort == KoelsysteemEnum.Compressiekoelmachine)
                    {
                        eta_gen_spec_cool = eta_gen_spec_cool_1;
                    }
                    else if (koudeopwekkersoort == KoelsysteemEnum.DirecteKoeleffect)
                    {
                        eta_gen_spec_cool = eta_gen_spec_cool_2;
                    }
                }

                if (mBestaandeBouw && koudeopwekkersoort != KoelsysteemEnum.Bodemkoeling &&
                    koudeopwekkersoort != KoelsysteemEnum.Compressiekoelmachine && koudeopwekkersoort != KoelsysteemEnum.PrimairCoolDeck)
                {
                    string bericht = "Bij bestaande bouw is alleen compressiekoelmachine of bodemkoeling mogelijk als koudeopwekker";
                    RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, bericht, GeefEpgNaam(true)
                        , "Opwekkingsrendement koeling", OpwekkerId, " ", result.ToString(3));
                    mOpmerkingen.Items.Add(item);
                }
                else
                {
                    result = Tabel17_6.n_gen(koudeopwekkersoort, eta_gen_spec_cool, opsysid, Woningbouw);
                }

            }
            else
            {
                string bericht = "Voor onderbouwing van het opwekkingsrendement koeling is een gelijkwaardigheidsverklaring nodig";
                RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, bericht, GeefEpgNaam(true),
                    "Opwekkingsrendement koeling", OpwekkerId, " ", result.ToString(3));
                mOpmerkingen.Items.Add(item);

                VerzamelCertificaten(OpwekkerId);
            }

            return result;
        }

        /// <summary>
        /// Maps the generator's type text to an option number from 0 to 5, ignoring case, and
        /// returns 0 for unrecognised text. For example, "Lage temperatuur koudebron" with level
        /// "HT" gives 5.
        /// </summary>
        private int BepaalOptieKoeling(Guid OpwekkerId)
        {
            int opsysid = 0;
            string type = string.Empty;
            string temperatuurniveau = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "type", out type, null);
            // When the temperature level can be read, the type sets the base (0, 2 or 4) and "ht"
            // adds 1. Otherwise the combined type text alone gives the number.
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "temperatuurniveau", out temperatuurniveau, null))
            {
                if (type.ToLower() == "geen verdere specificaties")
                {
                    opsysid = 0;
                    if (temperatuurniveau.ToLower() == "ht")
                    {
                        opsysid = 1;
                    }
                }
                else if (type.ToLower() == "verdampingscondensor of natte koeltoren")
                {
                    opsysid = 2;
                    if (temperatuurniveau.ToLower() == "ht")
                    {
                        opsysid = 3;
                    }
                }
                else if (type.ToLower() == "lage temperatuur koudebron")
                {
                    opsysid = 4;
                    if (temperatuurniveau.ToLower() == "ht")
                    {
                        opsysid = 5;
                    }
                }
            }
            else
            {
                if (type.ToLower() == "geen verdere specificaties")
                {
                    opsysid = 0;
                }
                else if (type.ToLower() == "ht-afgiftesysteem")
                {
                    opsysid = 1;
                }
                else if (type.ToLower() == "verdampingscondensor of natte koeltoren")
                {
                    opsysid = 2;
                }
                else if (type.ToLower() == "ht-afgiftesysteem en verdampingscondensor of natte koeltoren")
                {
                    opsysid = 3;
                }
                else if (type.ToLower() == "lage temperatuur koudebron")
                {
                    opsysid = 4;
                }
                else if (type.ToLower() == "ht-afgiftesysteem en lage temperatuur koudebron")
                {
                    opsysid = 5;
                }
            }
            return opsysid;
        }
    }

    #endregion Private Members
}
