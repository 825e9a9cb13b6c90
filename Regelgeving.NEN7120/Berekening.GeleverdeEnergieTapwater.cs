/*
 * Works out, month by month, how much energy a hot-water system needs and how much of it must come
 * from non-renewable sources. It also holds a helper that picks or derives a zone's specific air
 * permeability. Bereken_Q_em turns each zone's demand into emission energy, and Bereken_Q_dis
 * applies a distribution efficiency to it. BerekenGeleverdeEnergieTapwater then takes off solar
 * and PVT gains and clamps the remainder at zero. Through shared fields of the partial class, the
 * tapwater methods set TapwatersysteemIndex on zones in mRekenzones, add totals with += into
 * result arrays, and append warnings and errors to mOpmerkingen.
 */
using LorsaLin;
using DhGebouwModel;
using Regelgeving.ISSO51;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using Regelgeving.NEN8088.AI;
using Regelgeving.NEN8088Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        /// <summary>
        /// Returns true when the zone's stored positive value is used as is. Returns false when
        /// q_v10_spec is computed from table factors instead.
        /// </summary>
        private bool Bepaal_q_v10_spec(Guid RekenzoneId, Regelgeving.NEN8088.WoningtypeEnum Uitvoering, Regelgeving.NEN8088.DaktypeEnum Dak, Regelgeving.NEN8088.VerdiepingEnum Verdieping, int Bouwjaar, out double q_v10_spec, RegelgevingTrace Trace = null)
        {
            // The reset makes a missing property count as not given, since only a value above zero
            // is accepted by the check below.
            q_v10_spec = 0;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RekenzoneId, "specifieke luchtdoorlatendheid", out q_v10_spec, null);
            // For existing buildings (mBestaandeBouw) the stored value is ignored and the table
            // route is always taken, even when the value is positive.
            if (q_v10_spec <= 0 || mBestaandeBouw)
            {
                // Local copies of the arguments, which may be overridden below from the zone's
                // subtype text. Ground-bound dwellings and zones not found in mRekenzones keep the
                // caller's values.
                Regelgeving.NEN8088.WoningtypeEnum woningtype = Uitvoering;
                Regelgeving.NEN8088.VerdiepingEnum verdieping = Verdieping;
                if (Verdieping != Regelgeving.NEN8088.VerdiepingEnum.Grondgebonden && mRekenzones.ContainsKey(RekenzoneId))
                {
                    EPGRekenzone rekenzone = mRekenzones[RekenzoneId];
                    // Lowercasing makes the keyword checks case-insensitive: "Hoek Dak" becomes
                    // "hoek dak", giving Hoekwoning and Bovenste. A subtype with neither "tussen"
                    // nor "hoek" keeps the passed woningtype.
                    string subType = rekenzone.WoningSubType.ToLower();
                    if (subType.Contains("tussen"))
                        woningtype = Regelgeving.NEN8088.WoningtypeEnum.Tussenwoning;
                    else if (subType.Contains("hoek"))
                        woningtype = Regelgeving.NEN8088.WoningtypeEnum.Hoekwoning;

                    // When both "dak" and "vloer" appear, the result is Grondgebonden; only "dak"
                    // gives Bovenste, only "vloer" gives Onderste, and neither gives Tussen. The
                    // combined test must come first, or the "dak" branch would catch it.
                    if (subType.Contains("dak") && subType.Contains("vloer"))
                        verdieping = Regelgeving.NEN8088.VerdiepingEnum.Grondgebonden;
                    else if (subType.Contains("dak"))
                        verdieping = Regelgeving.NEN8088.VerdiepingEnum.Bovenste;
                    else if (subType.Contains("vloer"))
                        verdieping = Regelgeving.NEN8088.VerdiepingEnum.Onderste;
                    else
                        verdieping = Regelgeving.NEN8088.VerdiepingEnum.Tussen;
                }

                // Only the type factor uses the derived woningtype and verdieping. The
                // q_v10_spec_reken lookup two lines down takes the Verdieping argument as passed.
                double f_type = Regelgeving.NEN8088.Tabel12.f_type(woningtype, Dak, verdieping);
                double f_jaar = Regelgeving.NEN8088.Tabel11.f_jaar(Bouwjaar);
                double q_v10_spec_reken = Regelgeving.NEN8088.Tabel12.q_v10_spec_reken(Verdieping, Dak);
                // Only this final formula receives Trace; the three table lookups above are not
                // traced.
                q_v10_spec = Regelgeving.NEN8088.Formules.q_v10_spec(f_type, f_jaar, q_v10_spec_reken, Trace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the monthly loop for one hot-water system. Each month's distribution energy from
        /// Bereken_Q_dis, minus any renewable energy from a linked solar water heater or PVT
        /// system, gives Q_dis_nren. Each month's renewable, solar and non-renewable values are
        /// added into mResultaat.Tapwater. The returned list holds twelve entries, and its sum is
        /// stored on ResultaatSysteem.
        /// </summary>
        private List<double> BerekenGeleverdeEnergieTapwater(Guid SysteemId, List<double> Q_em, EPGResultaatTapwaterSysteem ResultaatSysteem, RegelgevingTrace Trace)
        {
            List<double> Q_dis_nren_lijst = new List<double>();
            double collectorOppervlakte = 0;
            double hellingshoek = 0;
            OrientatieEnum orientatie = OrientatieEnum.Onbekend;
            bool heeftOpslagverlies = false;
            bool opslagverliesKenmerk = false;
            bool isCollectorOnafgedekt = false;
            double opslagvatVolume = 0;
            double vloeistofInhoud = 0;
            double Q_sol_an_opgegeven = 0;
            double zonneboilerKenmerk = 0;
            double correctiefactor = 1;
            // isPVT, isPaneelOnafgedekt and vloeistofInhoud are set only by the PVT lookup below.
            // They stay false or zero for a plain solar collector, or when the model lacks the
            // linked parts.
            bool isPVT = false;
            bool isPaneelOnafgedekt = false;

            bool voorVerwarmingEnTapwater = RegelgevingDataExtractor.HeeftZonneEnergieSysteemVoorVerwarmenEnTapwater(Gebouwmodel, SysteemId);
            bool voorTapwater = RegelgevingDataExtractor.HeeftZonneEnergieSysteemVoorTapwater(Gebouwmodel, SysteemId);
            bool zonneEnergieBepaald = BepaalSysteemZonneEnergie(SysteemId, out Q_sol_an_opgegeven, out zonneboilerKenmerk, out correctiefactor, out collectorOppervlakte, out hellingshoek, out orientatie, out heeftOpslagverlies, out opslagverliesKenmerk, out opslagvatVolume, out isCollectorOnafgedekt, null);
            // Solar gains count only when the system is marked as solar for hot water (alone or
            // with heating) and BepaalSysteemZonneEnergie succeeded. Otherwise Q_ren and Q_sol
            // stay 0 in every month.
            bool heeftZonneEnergie = (voorVerwarmingEnTapwater || voorTapwater) && zonneEnergieBepaald;

            if (heeftZonneEnergie)
            {
                ModelOpbouw modelOpbouw = new ModelOpbouw(Gebouwmodel);
                if (RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, SysteemId, cRelatieZonneEnergieSysteem))
                {
                    DhBasisGuidLijst zonneEnergieSystemen = ((DhInstantiesModel)Gebouwmodel).GeefBouwdeelOnderdelen(SysteemId, cRelatieZonneEnergieSysteem);
                    if (zonneEnergieSystemen.Count > 0)
                    {
                        // Only the first linked solar system is inspected, and within it only the
                        // first panel; further entries are not read.
                        if (RegelgevingDataExtractor.IsPVTsysteem(Gebouwmodel, zonneEnergieSystemen[0]))
                            isPVT = true;

                        if (isPVT)
                        {
                            if (HeeftRelatie(zonneEnergieSystemen[0], cRelatiePaneel))
                            {
                                DhBasisGuidLijst panelen = ((DhInstantiesModel)Gebouwmodel).GeefOnderdeelSubOnderdelen(zonneEnergieSystemen[0], cRelatiePaneel);
                                // An uncovered panel makes the PVT thermal factor below keep its
                                // default of 0.9.
                                if (panelen.Count > 0)
                                    isPaneelOnafgedekt = !modelOpbouw.IsCollectorAfgedekt(panelen[0]);
                            }
                            if (HeeftRelatie(SysteemId, cRelatieOpslagvat))
                            {
                                DhBasisGuidLijst opslagvaten = ((DhInstantiesModel)Gebouwmodel).GeefBouwdeelOnderdelen(SysteemId, cRelatieOpslagvat);
                                // Reads the fluid content of the first storage vessel only. When
                                // there is no vessel it stays 0, which also keeps the PVT factor
                                // at its default.
                                if (opslagvaten.Count > 0)
                                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, opslagvaten[0], "vloeistof inhoud", out vloeistofInhoud, null);
                            }
                        }
                    }
                }
            }

            // The system counts as residential only if every zone it serves is residential; a
            // single non-residential zone sets woningbouw to false. This flag changes the
            // collective distribution efficiency (0.25 instead of 0.4 as a base). Each served zone
            // also records this system's position in mSystemen.
            bool woningbouw = true;
            DhBasisGuidLijst rekenzones = GeefSysteemRekenzones(SysteemId);
            for (int i = 0; i < rekenzones.Count; i++)
            {
                mRekenzones[rekenzones[i]].TapwatersysteemIndex = mSystemen.IndexOf(SysteemId);
                if (!mRekenzones[rekenzones[i]].IsWoningbouw)
                    woningbouw = false;
            }

            for (int maand = 1; maand <= 12; maand++)
            {
                // Besides returning the month's value, this call adds it into
                // mResultaat.Tapwater.Q_W_dis_sys1 and, in month 1, adds a distribution record to
                // ResultaatSysteem.
                double Q_dis = Bereken_Q_dis(SysteemId, maand, Q_em, woningbouw, mResultaat.Tapwater, ResultaatSysteem, Trace);
                double Q_ren = 0;
                double Q_sol = 0;
                if (heeftZonneEnergie)
                {
                    double t = Tabel21_1.t(maand);
                    double t_an = Tabel21_1.t_an();
                    // Fixed set-point and ambient temperatures for storage losses. I_sol scales
                    // the month's climate factor by the table irradiation for the collector tilt
                    // and orientation.
                    double T_set = 60;
                    double T_amb = 20;
                    double I_sol = mKlimaatData.FactorZonnestraling[maand] * Tabel21_2.l_sol(maand, hellingshoek, orientatie);
                    double Q_bu_ls_sto = 0;
                    // Storage loss is charged only when the system reports one. It is then passed,
                    // alongside Q_sol, to the renewable formulas.
                    if (heeftOpslagverlies)
                        Q_bu_ls_sto = Formules.Q_bu_ls_sto(opslagvatVolume, T_set, T_amb, t, opslagverliesKenmerk, Trace);

                    // The simplified route is used when the system serves hot water only and
                    // collectorOppervlakte is at most 10. For example, 10 takes this route, while
                    // 10.5, or any system that also heats, takes the detailed route in the else
                    // branch, which its error message calls method b.
                    if (!voorVerwarmingEnTapwater && collectorOppervlakte <= 10)
                    {
                        double Q_sol_45zuid_an = 0;
                        // A user-entered annual yield takes precedence over the tables. Otherwise
                        // the table depends on whether the collector is uncovered and on
                        // mVersie7120: values below 1 select the older tables, anything else the
                        // C4 tables.
                        if (Q_sol_an_opgegeven > 0)
                        {
                            Q_sol_45zuid_an = Q_sol_an_opgegeven;
                        }
                        else if (isCollectorOnafgedekt)
                        {
                            if (mVersie7120 < 1)
                                Q_sol_45zuid_an = Tabel19_11.Q_sol_45zuid_an(collectorOppervlakte, zonneboilerKenmerk);
                            else
                                Q_sol_45zuid_an = Tabel19_11_C4.Q_sol_45zuid_an(collectorOppervlakte, zonneboilerKenmerk);
                        }
                        else
                        {
                            if (mVersie7120 < 1)
                                Q_sol_45zuid_an = Tabel19_10.Q_sol_45zuid_an(collectorOppervlakte, zonneboilerKenmerk);
                            else
                                Q_sol_45zuid_an = Tabel19_10_C4.Q_sol_45zuid_an(collectorOppervlakte, zonneboilerKenmerk);
                            // The downward rounding is applied only to the covered-collector table
                            // value, not to an entered yield or the uncovered-collector table.
                            Q_sol_45zuid_an = Extensions.AfrondenVolgensBijlageJNaarOnder(Q_sol_45zuid_an);
                        }
                        double I_sol_45zuid_an = mKlimaatData.I_sol_45zuid_an;
                        // The annual reference yield is turned into this month's Q_sol using the
                        // month's irradiation and hours, the annual reference irradiation and
                        // hours, and correctiefactor.
                        Q_sol = Formules.Q_sol(Q_sol_45zuid_an, correctiefactor, I_sol, t, I_sol_45zuid_an, t_an, Trace);
                    }
                    else
                    {
                        bool n0Kenmerk1 = true;
                        bool n0Kenmerk2 = true;
                        bool n0Kenmerk3 = false;
                        bool opslagCorrectie = false;
                        bool loopKenmerk = false;
                        double a1 = 0;
                        double a2 = 0;
                        double IAM = 0;
                        double V_naverwarming = 0;
                        double V_sto = opslagvatVolume;
                        // When the extra collector data cannot be found, Q_sol stays 0 for every
                        // month. The error is logged only once, in month 1.
                        if (BepaalSysteemExtraZonneEnergie(SysteemId, out n0Kenmerk1, out n0Kenmerk2, out n0Kenmerk3, out opslagCorrectie, out loopKenmerk, out a1, out a2, out IAM, out V_naverwarming, null))
                        {
                            double fractieTapwater = 1;
                            // For systems that also heat, only the tapwater share is credited. For
                            // example, Q_verwarming 300 and Q_dis 100 give fractieTapwater = 100 /
                            // 400 = 0.25. If either value is zero, the share stays 1. The heating
                            // energy is recomputed each month without a result object or trace.
                            if (voorVerwarmingEnTapwater)
                            {
                                double Q_verwarming = BerekenGeleverdeEnergieVerwarming(SysteemId, maand, woningbouw, null, null);
                                if (Q_verwarming > 0 && Q_dis > 0)
                                    fractieTapwater = Q_dis / (Q_verwarming + Q_dis);
                            }
                            // Fixed storage loss coefficients, with A_sto derived from V_sto.
                            // opslagCorrectie lowers f_corr from 1 to 0.7 before it enters f_sto.
                            double U_sto_1 = 0.05;
                            double U_sto_2 = 0.05;
                            double A_sto = Formules.A_sto(V_sto, Trace);
                            double f_corr = 1;
                            if (opslagCorrectie)
                                f_corr = 0.7;
                            double T_ref = 40;
                            double T_koud = 10;
                            double T_0 = Formules.T_0(T_ref, T_koud, T_amb, Trace);
                            double H_loop_p = Formules.H_loop_p(loopKenmerk, collectorOppervlakte, Trace);
                            double n_0 = TabelI_2.n_0(n0Kenmerk1, n0Kenmerk2, n0Kenmerk3, isCollectorOnafgedekt);
                            double H_sto = Formules.H_sto(U_sto_1, A_sto, U_sto_2, Trace);
                            double h_loop = Formules.h_loop(a1, a2, H_loop_p, collectorOppervlakte, Trace);
                            // A fixed value passed to both Y and X.
                            double n_loop = 0.85;
                            double D_T = Formules.D_T(T_0, T_amb, Trace);
                            double f_sto = 0;
                            // f_sto needs storage volume left over after subtracting
                            // V_naverwarming. When V_naverwarming equals or exceeds V_sto, f_sto
                            // stays 0 and an error is added for every month this branch is
                            // reached.
                            if (V_sto - V_naverwarming > 0)
                                f_sto = Formules.f_sto(collectorOppervlakte, V_sto, f_corr, V_naverwarming, Trace);
                            else
                                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Het opslagvatvolume voor naverwarming is even groot of groter dan het totale buffervatvolume", GeefEpgNaam(true), "Bijdrage zonne-energie", SysteemId, " ", " "));

                            // Y and X both take the tapwater share, collector area, month hours
                            // and Q_dis. Y also takes IAM, n_0, correctiefactor and I_sol; X takes
                            // h_loop, D_T and f_sto.
                            double Y = Formules.Y(fractieTapwater, collectorOppervlakte, IAM, n_0, n_loop, correctiefactor, I_sol, t, Q_dis, Trace);
                            double X = Formules.X(fractieTapwater, collectorOppervlakte, h_loop, n_loop, D_T, f_sto, t, Q_dis, Trace);
                            // When mVersie7120 is below 1, the older storage correction is used,
                            // which depends on H_sto, T_set and T_amb. Otherwise Q1_sol and a
                            // coverage ratio are computed first and fed into the newer correction,
                            // which also takes the storage volumes and T_koud.
                            if (mVersie7120 < 1)
                            {
                                double Q_ren_ls_sto_corr = Formules.Q_ren_ls_sto_corr(fractieTapwater, H_sto, T_set, T_amb, t, Trace);
                                Q_sol = Formules.Q_sol(Y, X, Q_dis, Q_ren_ls_sto_corr, Trace);
                            }
                            else
                            {
                                double Q1_sol = Formules.Q1_sol(Y, X, Q_dis, Trace);
                                double dekkingsgraad = 0;
                                // Coverage is capped at 1 and stays 0 when Q_dis is 0, which
                                // avoids a division by zero. For example, Q1_sol 120 with Q_dis
                                // 100 gives 1, and Q1_sol 60 gives 0.6.
                                if (Q_dis > 0)
                                    dekkingsgraad = Math.Min(1, Q1_sol / Q_dis);
                                double Q_ren_ls_sto_corr = Formules.Q_ren_ls_sto_corr(fractieTapwater, H_sto, V_sto, V_naverwarming, T_koud, dekkingsgraad, T_amb, t, Trace);
                                Q_sol = Formules.Q_sol(Q1_sol, Q_ren_ls_sto_corr, Trace);
                            }
                        }
                        else if (maand == 1)
                        {
                            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Niet genoeg gegevens beschikbaar om de bijdrage van thermische zonne-energie volgens methode b te bepalen", GeefEpgNaam(true), "Bijdrage zonne-energie", SysteemId, " ", " "));
                        }
                    }

                    if (isPVT)
                    {
                        // PVT systems use a thermal factor of 0.9 unless the building is new, the
                        // panel is covered and a fluid content above zero is known. Only then does
                        // Tabel19_12 supply the factor from the collector area and fluid content.
                        double f_PVT_th = 0.9;
                        if (!mBestaandeBouw && !isPaneelOnafgedekt && vloeistofInhoud > 0)
                            f_PVT_th = Tabel19_12.f_PVT_th(collectorOppervlakte, vloeistofInhoud);
                        Q_ren = Formules.Q_ren(f_PVT_th, Q_sol, Q_bu_ls_sto, Trace);
                    }
                    else
                    {
                        // Plain solar collectors use Q_W_ren with the same Q_sol and storage loss,
                        // without a PVT factor.
                        Q_ren = Formules.Q_W_ren(Q_sol, Q_bu_ls_sto, Trace);
                    }
                }

                double Q_dis_nren = Formules.Q_dis_nren(Q_dis, Q_ren, Trace);
                // When the renewable part exceeds the distribution energy and the formula returns
                // a negative value, the month's non-renewable energy is clamped to 0.
                if (Q_dis_nren < 0)
                    Q_dis_nren = 0;
                Q_dis_nren_lijst.Add(Q_dis_nren);
                // Values are added, not assigned, at index maand - 1. mResultaat.Tapwater
                // therefore accumulates over every system computed into it, and its arrays must
                // hold twelve entries.
                mResultaat.Tapwater.Q_W_ren[maand - 1] += Q_ren;
                mResultaat.Tapwater.Q_W_sol[maand - 1] += Q_sol;
                mResultaat.Tapwater.Q_W_dis_nren_sys1[maand - 1] += Q_dis_nren;
            }
            // The system's annual non-renewable energy is the sum of its twelve monthly values.
            ResultaatSysteem.Q_W_dis_nren = Q_dis_nren_lijst.Sum();
            return Q_dis_nren_lijst;
        }

        /// <summary>
        /// Computes a system's annual distribution energy on its own. It rebuilds Q_em and sums
        /// Q_dis over twelve months using fresh result objects, so mResultaat is not touched. It
        /// still sets TapwatersysteemIndex on the zones, and Bereken_Q_em can still add month-1
        /// remarks to mOpmerkingen.
        /// </summary>
        private double Bereken_Q_dis_an(Guid SysteemId)
        {
            double Q_dis_an = 0;
            // Uses the same residential rule as the monthly loop: any non-residential zone makes
            // woningbouw false.
            bool woningbouw = true;
            DhBasisGuidLijst rekenzones = GeefSysteemRekenzones(SysteemId);
            for (int i = 0; i < rekenzones.Count; i++)
            {
                mRekenzones[rekenzones[i]].TapwatersysteemIndex = mSystemen.IndexOf(SysteemId);
                if (!mRekenzones[rekenzones[i]].IsWoningbouw)
                    woningbouw = false;
            }

            EPGResultaatTapwater resultaatTapwater = new EPGResultaatTapwater();
            EPGResultaatTapwaterSysteem resultaatSysteem = new EPGResultaatTapwaterSysteem();
            List<double> Q_em = Bereken_Q_em(SysteemId, resultaatTapwater, resultaatSysteem, null);
            for (int maand = 1; maand <= 12; maand++)
                Q_dis_an += Bereken_Q_dis(SysteemId, maand, Q_em, woningbouw, resultaatTapwater, resultaatSysteem, null);
            return Q_dis_an;
        }

        /// <summary>
        /// Finds the system's distribution efficiency and applies it to that month's Q_em entry.
        /// Maand runs from 1 to 12 and indexes Q_em at Maand - 1.
        /// </summary>
        private double Bereken_Q_dis(Guid SysteemId, int Maand, List<double> Q_em, bool Woningbouw, EPGResultaatTapwater ResultaatTapwater, EPGResultaatTapwaterSysteem ResultaatSysteem, RegelgevingTrace Trace)
        {
            Guid opwekkingId = Guid.Empty;
            Guid opslagId = Guid.Empty;
            Guid distributieId = Guid.Empty;
            Guid afgifteId = Guid.Empty;
            // Only distributieId is used below; the other ids are filled in by the shared helper.
            BepaalSysteemIdsTapwater(SysteemId, out opwekkingId, out opslagId, out distributieId, out afgifteId);

            double n_int_ext = 1;
            double n_conv = 1;
            string type = string.Empty;
            // With mEzie set and mEzieInput present, the stored intern-plus-extern efficiency is
            // used and n_conv stays 1. Collective systems derive both values from the model, using
            // the annual Q_em sum. Any other system keeps both at 1. type is filled only on the
            // collective route.
            if (mEzie && mEzieInput != null)
            {
                n_int_ext = mEzieInput.Installaties.Tapwater.InternPlusExternDistributierendement;
            }
            else if (IsSysteemCollectief(SysteemId))
            {
                n_int_ext = BepaalDistributieRendementTapwaterCollectief(distributieId, Woningbouw, Q_em.Sum(), out type, Trace);
                n_conv = BepaalConversieRendementTapwater(SysteemId, distributieId, Trace);
            }
            // n_afstand is fixed at 1; it enters n_W_dis and is reported.
            double n_afstand = 1;
            double n_W_dis = Formules.n_W_dis(n_int_ext, n_conv, n_afstand, Trace);

            // The distribution record is added only in month 1, so one pass over months 1 to 12
            // adds a single record per system.
            if (ResultaatSysteem != null && Maand == 1)
            {
                EPGResultaatTapwaterDistributie distributie = new EPGResultaatTapwaterDistributie();
                distributie.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, distributieId);
                distributie.Type = type;
                distributie.Rendement = n_W_dis;
                distributie.RendementIntExt = n_int_ext;
                distributie.RendementConversie = n_conv;
                distributie.RendementAfstand = n_afstand;
                ResultaatSysteem.Distributiesystemen.Add(distributie);
            }

            double Q_dis = Formules.Q_dis(Q_em[Maand - 1], n_W_dis, Trace);
            // Both result objects must be present for the month to be recorded. n_W_dis is
            // overwritten on each call, so it keeps the last value computed.
            if (ResultaatSysteem != null && ResultaatTapwater != null)
            {
                ResultaatTapwater.n_W_dis = n_W_dis;
                ResultaatTapwater.Q_W_dis_sys1[Maand - 1] += Q_dis;
            }
            return Q_dis;
        }

        /// <summary>
        /// The conversion efficiency differs from 1 only when HeeftAfleverset holds for the
        /// distribution part and the system's heating generator is found. The generator's
        /// temperature level, classed by IsLT, then selects the value from Tabel19_7.
        /// </summary>
        private double BepaalConversieRendementTapwater(Guid SysteemId, Guid DistributieId, RegelgevingTrace Trace)
        {
            double n_conv = 1;
            if (RegelgevingDataExtractor.HeeftAfleverset(Gebouwmodel, DistributieId))
            {
                Guid opwekkingId = Guid.Empty;
                Guid opslagId = Guid.Empty;
                Guid verwarmingDistributieId = Guid.Empty;
                Guid afgifteId = Guid.Empty;
                // The heating ids of the same system are looked up because the temperature level
                // is read from the heating generator.
                BepaalSysteemIdsVerwarming(SysteemId, out opwekkingId, out opslagId, out verwarmingDistributieId, out afgifteId);
                if (opwekkingId != Guid.Empty)
                {
                    string temperatuurniveau = "";
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, opwekkingId, "temperatuurniveau", out temperatuurniveau, null);
                    n_conv = Tabel19_7.n_dis_conv(IsLT(temperatuurniveau));
                }
            }
            return n_conv;
        }

        /// <summary>
        /// Builds twelve monthly emission energies for a system. Each month, every served zone
        /// contributes a demand, an emission efficiency and a fraction. Shower heat recovery is
        /// computed separately for residential and non-residential demand, and everything is
        /// combined in Formules.Q_em. Totals are added into ResultaatTapwater and month-1 records
        /// into ResultaatSysteem; either may be null.
        /// </summary>
        private List<double> Bereken_Q_em(Guid SysteemId, EPGResultaatTapwater ResultaatTapwater, EPGResultaatTapwaterSysteem ResultaatSysteem, RegelgevingTrace Trace)
        {
            Guid opwekkingId = Guid.Empty;
            Guid opslagId = Guid.Empty;
            Guid distributieId = Guid.Empty;
            Guid afgifteId = Guid.Empty;
            BepaalSysteemIdsTapwater(SysteemId, out opwekkingId, out opslagId, out distributieId, out afgifteId);

            List<double> Q_em_lijst = new List<double>();
            for (int maand = 1; maand <= 12; maand++)
            {
                double t = Tabel21_1.t(maand);
                double t_an = Tabel21_1.t_an();
                double Q_nd_woning = 0;
                double Q_nd_utiliteit = 0;
                // C_nd_sh starts at the table maximum and is shared by all zones of the month.
                // Non-residential zones lower it to their smallest function value, while each
                // residential zone resets it to the Woonfunctie value. With mixed zones, the final
                // value depends on zone order.
                double C_nd_sh = Tabel19_8.C_nd_sh_max;
                List<double> fracties = new List<double>();
                List<double> Q_nd_lijst = new List<double>();
                List<double> n_em_lijst = new List<double>();

                foreach (Guid rekenzoneId in GeefSysteemRekenzones(SysteemId))
                {
                    EPGRekenzone rekenzone = mRekenzones[rekenzoneId];
                    rekenzone.TapwatersysteemIndex = mSystemen.IndexOf(SysteemId);
                    // ResultaatSysteem.Index ends with the index set for the last zone, which is
                    // this system's position each time.
                    if (ResultaatSysteem != null)
                        ResultaatSysteem.Index = rekenzone.TapwatersysteemIndex;

                    bool isWoning = rekenzone.IsWoningbouw;
                    double fractie = 1;
                    double Q_nd = 0;
                    if (isWoning)
                    {
                        double A_g = rekenzone.Gebruiksoppervlakte;
                        if (A_g > 0)
                        {
                            // With mEzie set, Q_nd = 4.18e6 × use × 50 / 1e6 × (A_g / mAgWoon) × t
                            // / t_an, so a zone with half of mAgWoon gets half the monthly share.
                            // Otherwise a fixed 3081 per dwelling is used, with the dwelling count
                            // taken as AantalWooneenheden in a residential building and as A_g /
                            // mAgWoon otherwise. Zones with zero floor area keep Q_nd at 0.
                            if (mEzie)
                            {
                                double gebruikWarmWater = rekenzone.GebruikWarmWater;
                                Q_nd = 4.18e6 * gebruikWarmWater * 50 / 1e6 * (A_g / mAgWoon) * t / t_an;
                            }
                            else
                            {
                                double Q_nd_spec = 3081;
                                double aantalWoningen = 1;
                                if (mIsWoongebouw)
                                    aantalWoningen = rekenzone.AantalWooneenheden;
                                else
                                    aantalWoningen = A_g / mAgWoon;
                                Q_nd = Formules.Q_nd(Q_nd_spec, aantalWoningen, A_g, t, t_an, Trace);
                            }
                        }
                    }
                    else
                    {
                        List<double> Q_nd_spec_lijst = new List<double>();
                        List<double> oppervlakten = new List<double>();
                        DhBasisGuidLijst gebruiksfuncties = GeefRekenzoneGebruiksfuncties(rekenzoneId);
                        for (int i = 0; i < gebruiksfuncties.Count; i++)
                        {
                            GebruiksfunctieEnum gebruiksfunctie = BepaalGebruiksfunctie(gebruiksfuncties[i]);
                            // Functions listed by TeNegerenGebruiksfuncties add neither demand nor
                            // area and do not lower C_nd_sh. A zone whose functions are all
                            // ignored passes empty lists to Formules.Q_nd.
                            if (!TeNegerenGebruiksfuncties().Contains(gebruiksfunctie))
                            {
                                double oppervlakte = BepaalGebruiksfunctieOppervlakte(gebruiksfuncties[i]);
                                Q_nd_spec_lijst.Add(Tabel19_1.Q_nd_spec(gebruiksfunctie));
                                oppervlakten.Add(oppervlakte);
                                if (C_nd_sh > Tabel19_8.C_nd_sh(gebruiksfunctie))
                                    C_nd_sh = Tabel19_8.C_nd_sh(gebruiksfunctie);
                            }
                        }
                        Q_nd = Formules.Q_nd(Q_nd_spec_lijst, oppervlakten, t, t_an, Trace);
                    }

                    if (isWoning)
                    {
                        double n_em = 0;
                        double lengteBadkamer = rekenzone.LeidinglengteBadkamer;
                        double lengteKeuken = rekenzone.LeidinglengteKeuken;
                        // Lengths stored on the zone take precedence. A value of zero or less
                        // falls back to the lengths on the model's emission part.
                        if (lengteBadkamer <= 0)
                            RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, afgifteId, "leidinglengte badruimte", out lengteBadkamer, null);
                        if (lengteKeuken <= 0)
                            RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, afgifteId, "leidinglengte aanrecht", out lengteKeuken, null);

                        if (maand == 1)
                        {
                            // Warns once, in month 1, for a bathroom or kitchen length above 0.001
                            // and below 1. Since && binds tighter than ||, each side is its own
                            // range test.
                            if (lengteBadkamer > 0.001 && lengteBadkamer < 1 || lengteKeuken > 0.001 && lengteKeuken < 1)
                                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, "De opgegeven leidinglengte is kleiner dan 1m; controleer of de lengte in mm ingevoerd is.", GeefEpgNaam(true), "Energiegebruik tapwater", afgifteId, " ", " "));
                        }

                        double n_em_b = 0;
                        double n_em_k = 0;
                        string diameterTekst = "";
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, afgifteId, "diameter leiding aanrecht", out diameterTekst, null);
                        LeidingDiameterEnum diameter = LeidingDiameterEnum.Groot;
                        // Existing buildings always use LeidingDiameterEnum.Groot; only new
                        // buildings read the kitchen pipe diameter text.
                        if (!mBestaandeBouw)
                            diameter = Regelgeving.NEN7120Data.Enumeratie.VanStringNaarLeidingdiameter(diameterTekst);

                        // With no lengths at all, the defaults 0.86 (bathroom) and 0.36 (kitchen)
                        // apply, with 0.48 for the kitchen when the diameter is Klein or Middel.
                        if (lengteKeuken <= 0 && lengteBadkamer <= 0)
                        {
                            n_em_b = 0.86;
                            n_em_k = 0.36;
                            if (diameter == LeidingDiameterEnum.Klein || diameter == LeidingDiameterEnum.Middel)
                                n_em_k = 0.48;
                        }
                        else if (mBestaandeBouw)
                        {
                            // Existing buildings band the lengths: below 2 uses the table at 1,
                            // below 6 the table at 5, and 6 or more keeps the default. For
                            // example, a bathroom length of 3.5 gives Tabel19_2.n_em_b(5), while 7
                            // keeps 0.86. A missing length counts as 0 and falls in the first
                            // band.
                            n_em_b = 0.86;
                            n_em_k = 0.36;
                            if (lengteBadkamer < 2)
                                n_em_b = Tabel19_2.n_em_b(1);
                            else if (lengteBadkamer < 6)
                                n_em_b = Tabel19_2.n_em_b(5);

                            if (lengteKeuken < 2)
                                n_em_k = Tabel19_2.n_em_k(1, diameter);
                            else if (lengteKeuken < 6)
                                n_em_k = Tabel19_2.n_em_k(5, diameter);
                        }
                        else
                        {
                            // New buildings pass the actual lengths to the tables.
                            n_em_b = Tabel19_2.n_em_b(lengteBadkamer);
                            n_em_k = Tabel19_2.n_em_k(lengteKeuken, diameter);
                        }

                        // A length above 0.001 counts as present. fractie becomes 0.8 with only a
                        // bathroom and 0.2 with only a kitchen; it stays 1 when both or neither
                        // exist.
                        bool heeftBadkamer = lengteBadkamer > 0.001;
                        bool heeftKeuken = lengteKeuken > 0.001;
                        double fractieBadkamer = 0.8;
                        double fractieKeuken = 0.2;
                        if (heeftBadkamer && !heeftKeuken)
                            fractie = fractieBadkamer;
                        else if (heeftKeuken && !heeftBadkamer)
                            fractie = fractieKeuken;

                        // The bathroom and kitchen efficiencies are combined with the fixed 0.8
                        // and 0.2 split and the presence flags.
                        n_em = Formules.n_em(fractieBadkamer, n_em_b, fractieKeuken, n_em_k, heeftBadkamer, heeftKeuken, Trace);

                        if (maand == 1 && ResultaatSysteem != null)
                        {
                            EPGResultaatTapwaterAfgifte afgifte = new EPGResultaatTapwaterAfgifte();
                            afgifte.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, afgifteId);
                            afgifte.Woning = isWoning;
                            afgifte.Rendement = n_em;
                            afgifte.RendementAanrecht = n_em_k;
                            afgifte.RendementBadkamer = n_em_b;
                            afgifte.LeidingLengteAanrecht = lengteKeuken;
                            afgifte.LeidingLengteBadkamer = lengteBadkamer;
                            afgifte.DiameterAanrecht = diameter;
                            ResultaatSysteem.Afgiftesystemen.Add(afgifte);
                        }
                        n_em_lijst.Add(n_em);
                        // n_W_em_sys1 is overwritten for each zone and month, so it ends with the
                        // last zone's value for month 12.
                        if (ResultaatTapwater != null)
                            ResultaatTapwater.n_W_em_sys1 = n_em;
                    }
                    else
                    {
                        double leidinglengte = 0;
                        // Non-residential zones read a single pipe length. When it is absent it
                        // stays 0, which also triggers the month-1 warning because 0 is below 1.
                        RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, afgifteId, "leidinglengte", out leidinglengte, null);
                        if (maand == 1 && leidinglengte < 1)
                            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, "De opgegeven leidinglengte is kleiner dan 1m; controleer of de lengte in mm ingevoerd is.", GeefEpgNaam(true), "Energiegebruik tapwater", afgifteId, " ", " "));

                        double n_em = Tabel19_3.n_em(leidinglengte);
                        n_em_lijst.Add(n_em);
                        if (ResultaatTapwater != null)
                            ResultaatTapwater.n_W_em_sys1 = n_em;

                        if (maand == 1 && ResultaatSysteem != null)
                        {
                            EPGResultaatTapwaterAfgifte afgifte = new EPGResultaatTapwaterAfgifte();
                            afgifte.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, afgifteId);
                            afgifte.Woning = isWoning;
                            afgifte.Rendement = n_em;
                            // For non-residential zones, the single pipe length is stored in the
                            // LeidingLengteAanrecht field.
                            afgifte.LeidingLengteAanrecht = leidinglengte;
                            ResultaatSysteem.Afgiftesystemen.Add(afgifte);
                        }
                    }

                    fracties.Add(fractie);
                    Q_nd_lijst.Add(Q_nd);
                    // Residential and non-residential demand are summed separately so that shower
                    // heat recovery can be computed for each.
                    if (isWoning)
                    {
                        C_nd_sh = Tabel19_8.C_nd_sh(GebruiksfunctieEnum.Woonfunctie);
                        Q_nd_woning += Q_nd;
                    }
                    else
                    {
                        Q_nd_utiliteit += Q_nd;
                    }
                    if (ResultaatTapwater != null)
                        ResultaatTapwater.Q_W_nd_sys1[maand - 1] += Q_nd;
                }

                double Q_rcd_woning = 0;
                double Q_rcd_utiliteit = 0;
                DWTWAansluitEnum aansluitwijze = DWTWAansluitEnum.Onbekend;
                double rendementDoucheWtw = 0;
                Guid doucheWtwId = Guid.Empty;
                // Shower heat recovery applies only when BepaalSysteemDoucheWTW finds a unit for
                // the system; otherwise both recovery values stay 0.
                if (BepaalSysteemDoucheWTW(SysteemId, out doucheWtwId, out aansluitwijze, out rendementDoucheWtw))
                {
                    double C_sh_rcd_conf = 0;
                    // Existing buildings use a fixed configuration factor; new buildings take it
                    // from the connection method.
                    if (mBestaandeBouw)
                        C_sh_rcd_conf = Tabel19_9.C_sh_rcd_conf_nv();
                    else
                        C_sh_rcd_conf = Tabel19_9.C_sh_rcd_conf(aansluitwijze);

                    // Both calls share C_nd_sh, the unit's efficiency and the fixed 0.9; they
                    // differ only in the demand total passed in.
                    Q_rcd_woning = Formules.Q_rcd(C_nd_sh, Q_nd_woning, rendementDoucheWtw, 0.9, C_sh_rcd_conf, Trace);
                    Q_rcd_utiliteit = Formules.Q_rcd(C_nd_sh, Q_nd_utiliteit, rendementDoucheWtw, 0.9, C_sh_rcd_conf, Trace);

                    if (maand == 1 && ResultaatSysteem != null)
                    {
                        bool gelijkwaardigheidsverklaring = false;
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, doucheWtwId, "gelijkwaardigheidsverklaring", out gelijkwaardigheidsverklaring, null);
                        // Certificates are collected in month 1 only, and only when a result
                        // object is passed and the unit has an equivalence declaration.
                        if (gelijkwaardigheidsverklaring)
                            VerzamelCertificaten(doucheWtwId);

                        EPGResultaatTapwaterDoucheWTW doucheWtw = new EPGResultaatTapwaterDoucheWTW();
                        doucheWtw.Naam = ((DhInstantiesModel)Gebouwmodel).GeefInstantieNaam(doucheWtwId);
                        doucheWtw.Aansluitwijze = Extensions.ToStringNL(aansluitwijze);
                        doucheWtw.Rendement = rendementDoucheWtw;
                        ResultaatSysteem.DoucheWTWs.Add(doucheWtw);
                    }
                }

                // fracties, Q_nd_lijst and n_em_lijst are filled in step, one entry per zone, so
                // index i refers to the same zone in each list.
                double Q_em = Formules.Q_em(fracties, Q_nd_lijst, n_em_lijst, Q_rcd_woning, Q_rcd_utiliteit, Trace);
                if (ResultaatTapwater != null)
                {
                    ResultaatTapwater.Q_W_em_sys1[maand - 1] += Q_em;
                    ResultaatTapwater.Q_W_rcd_d[maand - 1] += Q_rcd_woning;
                    ResultaatTapwater.Q_W_rcd_u[maand - 1] += Q_rcd_utiliteit;
                }
                // Q_em_lijst ends with twelve entries, month 1 at index 0, which is how
                // Bereken_Q_dis indexes it.
                Q_em_lijst.Add(Q_em);
            }
            return Q_em_lijst;
        }

        /// <summary>
        /// Returns the collective distribution efficiency and a type label. Without circulation
        /// pipes the result is 1 with an empty label. With them, new buildings whose first pipe has
        /// a length, outer diameter and inner diameter use a heat-loss calculation; otherwise the
        /// insulation thickness decides. Only the first pipe and its first tube are read.
        /// </summary>
        private double BepaalDistributieRendementTapwaterCollectief(Guid DistributieId, bool Woningbouw, double Q_em_an, out string TypeStr, RegelgevingTrace Trace)
        {
            TypeStr = string.Empty;
            double rendement = 1;
            if (RegelgevingDataExtractor.HeeftCirculatieleidingen(Gebouwmodel, DistributieId))
            {
                // Base values when circulation is present: 0.25, or 0.4 when residential. They
                // remain when no pipe is found or the insulation is under 10.
                rendement = 0.25;
                if (Woningbouw)
                    rendement = 0.4;

                DhBasisGuidLijst leidingen = ((DhInstantiesModel)Gebouwmodel).GeefOnderdeelSubOnderdelen(DistributieId, cRelatieLeiding);
                if (leidingen.Count >= 1)
                {
                    double lengte = 0;
                    double diameter = 0;
                    double binnendiameter = 0;
                    double isolatiedikte = 0;
                    RegelgevingDataExtractor.GeefLengteInMeter(Gebouwmodel, leidingen[0], out lengte, null);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, leidingen[0], "isolatiedikte", out isolatiedikte, null);
                    if (RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, leidingen[0], cRelatieBuis))
                    {
                        DhBasisGuidLijst buizen = ((DhInstantiesModel)Gebouwmodel).GeefOnderdeelMaterialen(leidingen[0], cRelatieBuis);
                        if (buizen.Count >= 1)
                        {
                            RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, buizen[0], "diameter", out diameter, null);
                            RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, buizen[0], "binnendiameter", out binnendiameter, null);
                        }
                    }

                    // The detailed route is used only for new buildings with all three dimensions
                    // above zero; existing buildings always use the insulation bands.
                    if (!mBestaandeBouw && lengte > 0 && diameter > 0 && binnendiameter > 0)
                    {
                        bool permanentBedrijf = true;
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, DistributieId, "permanent bedrijf", out permanentBedrijf, null);
                        // The diameter is read in metres and multiplied by 1000 before classing,
                        // so 0.022 becomes 22.
                        LeidingDikteEnum leidingDikte = Regelgeving.NEN7120Data.Enumeratie.VanDoubleNaarLeidingDikte(diameter * 1000);
                        LeidingIsolatieDikteEnum isolatieDikteKlasse = Regelgeving.NEN7120Data.Enumeratie.VanDoubleNaarLeidingIsolatieDikte(isolatiedikte);
                        // Each list holds a single segment, matching the one pipe read above.
                        List<double> lengtes = new List<double>();
                        List<double> U_waarden = new List<double>();
                        List<double> omgevingstemperaturen = new List<double>();
                        List<double> Q_dis_ls_off_lijst = new List<double>();
                        double T_W_dis = 70;
                        double reductiefactor = 0.8;
                        double correctiefactor = 1;
                        double t_bedrijf = 0;
                        ModelOpbouw modelOpbouw = new ModelOpbouw(Gebouwmodel);
                        // Operating hours are Tabel21_1.t_sum for block heating and t_an
                        // otherwise.
                        if (modelOpbouw.IsDistributiesysteemBlokverwarming(DistributieId))
                            t_bedrijf = Tabel21_1.t_sum();
                        else
                            t_bedrijf = Tabel21_1.t_an();

                        lengtes.Add(lengte);
                        U_waarden.Add(Tabel19_4.U(leidingDikte, isolatieDikteKlasse));
                        omgevingstemperaturen.Add(20);
                        // Pipes in permanent operation get no off-period loss. Otherwise the loss
                        // is computed from the water and copper volumes, their table properties,
                        // T_W_dis and the ambient temperatures.
                        if (permanentBedrijf)
                        {
                            Q_dis_ls_off_lijst.Add(0);
                        }
                        else
                        {
                            double c_m_water = Tabel19_5.c_m_water();
                            double p_m_water = Tabel19_5.p_m_water();
                            double V_W = Formules.V_W(lengte, binnendiameter, Trace);
                            double c_m = Tabel19_5.c_m(LeindingMateriaalEnum.Koper);
                            double p_m = Tabel19_5.p_m(LeindingMateriaalEnum.Koper);
                            double V_m = Formules.V_m(lengte, diameter, binnendiameter, Trace);
                            Q_dis_ls_off_lijst.Add(Formules.Q_dis_ls_off(c_m_water, p_m_water, V_W, c_m, p_m, V_m, T_W_dis, omgevingstemperaturen, Trace));
                        }

                        double Q_dis_int_ext_ls_an = Formules.Q_dis_int_ext_ls_an(lengtes, U_waarden, T_W_dis, omgevingstemperaturen, reductiefactor, correctiefactor, t_bedrijf, Q_dis_ls_off_lijst, Trace);
                        // The efficiency is annual emission divided by emission plus annual
                        // distribution loss, rounded down to a multiple of 0.05 using cTolerantie.
                        // For example, Q_em_an 3000 with a loss of 1000 gives 0.75, while a loss
                        // of 1100 gives 0.7317, which rounds to 0.70. TypeStr stays empty on this
                        // route.
                        rendement = Regelgeving.Extensions.AfrondenOpVeelVoudNaarOnder(Q_em_an / (Q_em_an + Q_dis_int_ext_ls_an), 0.05, cTolerantie);
                    }
                    else
                    {
                        // Insulation of 20 or more gives 0.5 (0.7 residential), and 10 up to 20
                        // gives 0.4 (0.6 residential). Anything thinner keeps the base values with
                        // the uninsulated label.
                        TypeStr = "ongeïsoleerde leidingen";
                        if (isolatiedikte > 0)
                        {
                            if (isolatiedikte >= 20)
                            {
                                rendement = 0.5;
                                if (Woningbouw)
                                    rendement = 0.7;
                                TypeStr = "leidingen met min. 20mm isolatie";
                            }
                            else if (isolatiedikte >= 10)
                            {
                                rendement = 0.4;
                                if (Woningbouw)
                                    rendement = 0.6;
                                TypeStr = "leidingen met min. 10mm isolatie";
                            }
                        }
                    }
                }
            }
            return rendement;
        }
    }
}
