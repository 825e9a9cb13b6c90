/*
 * Works out, for one heating system and one month, how much energy its distribution has to
 * deliver, and also supplies shading factors and a monthly solar-thermal heating contribution.
 * Each zone served by the system gets a heat demand. That demand is divided by an emission
 * efficiency taken from tables or from the model, and any positive air-handling-unit heat need for
 * the zone is added next to it. Both are then scaled by a distribution efficiency built from
 * internal, external and distance parts, and the zone results are summed. Shared members carry
 * state between calls: mBestaandeBouw, mRekenzones, mKlimaatData, mOpmerkingen for validation
 * items and mResultaat for reported efficiencies. Report entries are appended only when month 1 is
 * computed with a non-null result object.
 */
using System.Diagnostics;
using Regelgeving;
using Regelgeving.CommonData;
using Regelgeving.EzieData;
using Regelgeving.ISSO51.Tabel;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using Regelgeving.NEN8088.Tabel;
using Regelgeving.Rapportage;
using Regelgeving.Ventilatie;
using Regelgeving.Ventilatie.Tabel;
using System;
using LorsaLin;
using DhGebouwModel;
using System.Collections.Generic;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        /// <summary>
        /// Chooses one Tabel21_x lookup from the shading situation. Koude selects the second table
        /// of each pair (Tabel21_5, 21_9, 21_11, 21_14) instead of its counterpart (21_4/21_7,
        /// 21_8, 21_10, 21_13). When the enum value matches no case, res keeps its starting value
        /// of 1.
        /// </summary>
        private double Bepaal_F_sh_ob(BeschaduwingSituatieEnum SituatieBeschaduwing, double Helling, OrientatieEnum Orientatie, double RelatieveWaarde, bool Koude)
        {
            double res = 1;
            OrientatieEnum Orientatie2 = Orientatie;

            // Below 15 degrees of slope, every lookup in this method receives AlleOrientaties
            // instead of the caller's orientation. For example, Helling 10 gives the same factor
            // for any Orientatie. The Orientatie parameter itself is left unchanged.
            if (Helling < 15)
            {
                Orientatie2 = OrientatieEnum.AlleOrientaties; // zie 21.3
            }

            // With mBestaandeBouw the five obstacle and overhang situations share one lookup by
            // slope and orientation, and RelatieveWaarde is never read in this branch.
            if (mBestaandeBouw)
            {
                switch (SituatieBeschaduwing)
                {
                    case BeschaduwingSituatieEnum.GeenObstakels:
                    case BeschaduwingSituatieEnum.GeenObstakelsMetOverstek:
                    case BeschaduwingSituatieEnum.ObstakelsZonderOverstek:
                    case BeschaduwingSituatieEnum.ObstakelsMetOverstek:
                    case BeschaduwingSituatieEnum.ObstakelsMetOverstekExtraBreed:
                        {
                            if (Koude)
                            {
                                // Tabel21_5.F_sh_ob takes no arguments, so in the cold case the
                                // factor does not depend on slope, orientation or relative value.
                                res = Tabel21_5.F_sh_ob();
                            }
                            else
                            {
                                res = Tabel21_4.F_sh_ob(Helling, Orientatie2);
                            }
                            break;
                        }
                    case BeschaduwingSituatieEnum.ObstakelsMetGlas:
                    case BeschaduwingSituatieEnum.LamellenMetGlas:
                        {
                            if (Koude)
                            {
                                // The fixed 0.9 takes the place of RelatieveWaarde here, so
                                // ObstakelsMetGlas and LamellenMetGlas give the same factor for a
                                // given orientation.
                                res = Tabel21_9.F_sh_ob(0.9, Orientatie2);
                            }
                            else
                            {
                                res = Tabel21_8.F_sh_ob(0.9, Orientatie2);
                            }
                            break;
                        }
                    case BeschaduwingSituatieEnum.Lamellen:
                        {
                            if (Koude)
                            {
                                res = Tabel21_5.F_sh_ob();
                            }
                            else
                            {
                                res = Tabel21_8.F_sh_ob(Helling, Orientatie2);
                            }
                            break;
                        }
                }
            }
            else
            {
                // Here each situation has its own lookup. The two booleans passed to Tabel21_10
                // and Tabel21_11 differ per case: (true, false) for ObstakelsZonderOverstek,
                // (false, true) for GeenObstakelsMetOverstek and (true, true) for
                // ObstakelsMetOverstekExtraBreed.
                switch (SituatieBeschaduwing)
                {
                    case BeschaduwingSituatieEnum.GeenObstakels:
                        {
                            if (Koude)
                            {
                                res = Tabel21_5.F_sh_ob();
                            }
                            else
                            {
                                res = Tabel21_4.F_sh_ob(Helling, Orientatie2);
                            }
                            break;
                        }
                    case BeschaduwingSituatieEnum.ObstakelsMetOverstek:
                        {
                            if (Koude)
                            {
                                res = Tabel21_5.F_sh_ob();
                            }
                            else
                            {
                                // The warm overhang case reads RelatieveWaarde, but its cold case
                                // falls back to the argument-free Tabel21_5, like GeenObstakels.
                                res = Tabel21_7.F_sh_ob(RelatieveWaarde, Orientatie2);
                            }

                            break;
                        }
                    case BeschaduwingSituatieEnum.ObstakelsMetGlas:
                        {
                            if (Koude)
                            {
                                res = Tabel21_9.F_sh_ob(RelatieveWaarde, Orientatie2);
                            }
                            else
                            {
                                res = Tabel21_8.F_sh_ob(RelatieveWaarde, Orientatie2);
                            }

                            break;
                        }
                    case BeschaduwingSituatieEnum.ObstakelsZonderOverstek:
                        {
                            if (Koude)
                            {
                                res = Tabel21_11.F_sh_ob(RelatieveWaarde, true, false, Orientatie2);
                            }
                            else
                            {
                                res = Tabel21_10.F_sh_ob(RelatieveWaarde, true, false, Orientatie2);
                            }

                            break;
                        }
                    case BeschaduwingSituatieEnum.GeenObstakelsMetOverstek:
                        {
                            if (Koude)
                            {
                                res = Tabel21_11.F_sh_ob(RelatieveWaarde, false, true, Orientatie2);
                            }
                            else
                            {
                                res = Tabel21_10.F_sh_ob(RelatieveWaarde, false, true, Orientatie2);
                            }

                            break;
                        }
                    case BeschaduwingSituatieEnum.ObstakelsMetOverstekExtraBreed:
                        {
                            if (Koude)
                            {
                                res = Tabel21_11.F_sh_ob(RelatieveWaarde, true, true, Orientatie2);
                            }
                            else
                            {
                                res = Tabel21_10.F_sh_ob(RelatieveWaarde, true, true, Orientatie2);
                            }

                            break;
                        }
                    case BeschaduwingSituatieEnum.LamellenMetGlas:
                        {
                            if (Koude)
                            {
                                // Both louvre-with-glass lookups are keyed by slope rather than by
                                // RelatieveWaarde.
                                res = Tabel21_14.F_sh_ob(Helling, Orientatie2);
                            }
                            else
                            {
                                res = Tabel21_13.F_sh_ob(Helling, Orientatie2);
                            }

                            break;
                        }
                    case BeschaduwingSituatieEnum.Lamellen:
                        {
                            if (Koude)
                            {
                                // Louvres without glass use the argument-free cold table, so only
                                // the warm side depends on slope and orientation.
                                res = Tabel21_5.F_sh_ob();
                            }
                            else
                            {
                                res = Tabel21_13.F_sh_ob(Helling, Orientatie2);
                            }

                            break;
                        }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the factor through the F_sh_ob_an path. It has no Koude split and passes
        /// Orientatie through unchanged, without the slope-below-15 substitution that
        /// Bepaal_F_sh_ob applies. With mBestaandeBouw the result is always Tabel21_6 whatever the
        /// situation. Unmatched situations give 1.
        /// </summary>
        private double Bepaal_F_sh_ob_zon(BeschaduwingSituatieEnum SituatieBeschaduwing, double Helling, OrientatieEnum Orientatie, double RelatieveWaarde)
        {
            double res = 1;

            if (mBestaandeBouw)
            {
                res = Tabel21_6.F_sh_ob_an();
            }
            else
            {
                switch (SituatieBeschaduwing)
                {
                    case BeschaduwingSituatieEnum.GeenObstakels:
                        {
                            res = Tabel21_6.F_sh_ob_an();
                            break;
                        }
                    // These four situations share Tabel21_15 by slope and orientation, so
                    // RelatieveWaarde has no effect on them.
                    case BeschaduwingSituatieEnum.ObstakelsMetOverstek:
                    case BeschaduwingSituatieEnum.ObstakelsMetGlas:
                    case BeschaduwingSituatieEnum.Lamellen:
                    case BeschaduwingSituatieEnum.LamellenMetGlas:
                        {
                            res = Tabel21_15.F_sh_ob(Helling, Orientatie);
                            break;
                        }
                    // Same boolean pairs as in the Tabel21_10 and Tabel21_11 calls above: first
                    // flag true for ObstakelsZonderOverstek, second flag true for
                    // GeenObstakelsMetOverstek, both true for the extra-wide overhang.
                    case BeschaduwingSituatieEnum.ObstakelsZonderOverstek:
                        {
                            res = Tabel21_12.F_sh_ob(RelatieveWaarde, true, false, Orientatie);
                            break;
                        }
                    case BeschaduwingSituatieEnum.GeenObstakelsMetOverstek:
                        {
                            res = Tabel21_12.F_sh_ob(RelatieveWaarde, false, true, Orientatie);
                            break;
                        }
                    case BeschaduwingSituatieEnum.ObstakelsMetOverstekExtraBreed:
                        {
                            res = Tabel21_12.F_sh_ob(RelatieveWaarde, true, true, Orientatie);
                            break;
                        }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the summed distribution energy Qdist of all zones of SysteemId for month Maand.
        /// It returns 0 early when the sub-system ids cannot be resolved, when the system type is
        /// unknown, when no emission types exist, or when residential distribution codes are
        /// negative. A non-null ResultaatSysteem has two roles: it marks every zone as lowest
        /// adjacent zone, and in month 1 it collects emission and distribution report entries. The
        /// method also writes mOpmerkingen and mResultaat.Verwarming.
        /// </summary>
        private double BerekenGeleverdeEnergieVerwarming(Guid SysteemId, int Maand, bool Woningbouw, EPGResultaatVerwarmingSysteem ResultaatSysteem, RegelgevingTrace Trace)
        {
            double Qdist = 0;

            Guid GenerateHeatingSysId;
            Guid VerwarmingOpslagId;
            Guid VerwarmingtransportsysteemId;
            Guid VerwarmingafgiftesysteemId;
            // Generation, storage, transport and emission ids all come from this one lookup;
            // without them nothing else can be resolved.
            if (!this.BepaalSysteemIdsVerwarming(SysteemId, out GenerateHeatingSysId, out VerwarmingOpslagId, out VerwarmingtransportsysteemId, out VerwarmingafgiftesysteemId))
            {
                return 0;
            }

            bool IndividueelBemeterd = false;
            VerwarmingssysteemEnum Verwarmingssysteemtype = VerwarmingssysteemEnum.Onbekend;
            List<WarmteAfgifteEnum> lst_AfgifteTypes = new List<WarmteAfgifteEnum>();
            double OntwerpverliesLaagstBelendeZone = 0;
            this.BepaalSysteemVerwarming(SysteemId, VerwarmingtransportsysteemId, out Verwarmingssysteemtype);
            this.BepaalAfgifteVerwarming(SysteemId, VerwarmingafgiftesysteemId, out lst_AfgifteTypes, out OntwerpverliesLaagstBelendeZone, out IndividueelBemeterd);

            // Either gap ends the calculation before any zone is visited, so no report entries or
            // validation items are produced for this system.
            if (Verwarmingssysteemtype == VerwarmingssysteemEnum.Onbekend || lst_AfgifteTypes.Count <= 0)
            {
                return 0;
            }

            TransportEnum LeidingDistributie = TransportEnum.Onbekend;
            TransportEnum TransportVerdelingsleiding = TransportEnum.Onbekend;
            bool IndividueelAfgesloten = false;
            bool TransportUitvoering = false;
            this.BepaalTransportSysteem(SysteemId, out LeidingDistributie, out TransportVerdelingsleiding, out IndividueelAfgesloten, out TransportUitvoering);
            // The system number derived from the two transport values feeds the heat-demand calls,
            // and it restricts the air-handling-unit branch below to numbers 1 through 4.
            int Systeem = Tabel14_5.Systeemnummer(LeidingDistributie, TransportVerdelingsleiding);

            ModelOpbouw opbouw = new ModelOpbouw(this.mGebouwmodel);
            // The default of 55 drops to 45 when the generator is a heat pump or its
            // "temperatuurniveau" is exactly "LT". isWP covers both cases and is passed to
            // Tabel14_2 and Tabel14_3 and reported as IsLT.
            double LT_Temperatuur = 55;

            bool isWP = false;
            if (opbouw.IsWarmtepomp(GenerateHeatingSysId))
            {
                isWP = true;
            }
            else
            {
                string Temperatuurniveau = "";
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, GenerateHeatingSysId, "temperatuurniveau", out Temperatuurniveau, null);
                isWP = Temperatuurniveau == "LT";
            }

            if (isWP)
            {
                LT_Temperatuur = 45;
            }

            string DistributieOpties = string.Empty;
            string DistributieUitvoering = string.Empty;
            int distributieOpties = 0;
            int distributieUitvoering = 0;

            // Both variants fill the same four outputs. The integer codes drive the residential
            // distribution tables, DistributieOpties becomes the report name, and
            // DistributieUitvoering is compared with "actief" in the cooling-bypass step.
            if (this.mEzie && this.mEzieInput != null)
            {
                this.BepaalOptiesDistributieVerwarmingEzie(VerwarmingtransportsysteemId, out distributieOpties, out distributieUitvoering, out DistributieOpties, out DistributieUitvoering);
            }
            else
            {
                this.BepaalOptiesDistributieVerwarming(VerwarmingtransportsysteemId, out distributieOpties, out distributieUitvoering, out DistributieOpties, out DistributieUitvoering);
            }

            bool verwarming_IndividueleRegeling = this.HeeftIndividueleRegeling(VerwarmingafgiftesysteemId);
            DhBasisGuidLijst Zones = this.GeefSysteemRekenzones(SysteemId);

            // Each zone gets its own heat demand, emission efficiency, optional air-handling-unit
            // loss and distribution efficiency, and the resulting distribution energy is added to
            // Qdist.
            for (int j = 0; j < Zones.Count; j++)
            {
                EPGRekenzone Zone = this.mRekenzones[Zones[j]];
                // This flag has the same value for every zone, because it only reflects whether a
                // result object was passed in.
                bool LaagstBelendeZone = ResultaatSysteem != null;

                double WarmtebehoefteZone = 0;
                // Per-room demand is used for Ezie with mNEN1068_2012 outside mEzieMix, or
                // whenever mEpgMix is set; every other case uses the zone-level demand, which also
                // writes to Trace.
                if ((this.mEzie && this.mNEN1068_2012 && !this.mEzieMix) || this.mEpgMix)
                {
                    WarmtebehoefteZone = this.BepaalWarmtebehoeftePerRuimte(SysteemId, Systeem, Zones[j], Maand, LaagstBelendeZone);
                }
                else
                {
                    WarmtebehoefteZone = this.BepaalWarmtebehoefte(SysteemId, Systeem, Zones[j], Maand, LaagstBelendeZone, Trace);
                }

                double RendementAfgiftesysteem = 0;
                string AfgiftesysteemType = string.Empty;
                bool Eigenwaarde = true;
                List<double> AfgifteRendementen = new List<double>();

                // A positive OntwerpverliesLaagstBelendeZone is taken as the emission efficiency
                // as-is, and Eigenwaarde stays true. Otherwise the efficiency comes from the
                // tables and Eigenwaarde becomes false.
                RendementAfgiftesysteem = OntwerpverliesLaagstBelendeZone;
                if (RendementAfgiftesysteem <= 0)
                {
                    // For TotaalElectrisch no table lookup happens. The efficiency keeps its
                    // non-positive value, so BenodigdeEnergie below stays 0 for the zone.
                    if (Verwarmingssysteemtype != VerwarmingssysteemEnum.Onbekend && Verwarmingssysteemtype != VerwarmingssysteemEnum.TotaalElectrisch && lst_AfgifteTypes.Count > 0)
                    {
                        for (int i = 0; i < lst_AfgifteTypes.Count; i++)
                        {
                            if (this.mBestaandeBouw)
                            {
                                // With mBestaandeBouw the room height of the zone is not passed to
                                // the lookup; the new-build lookup does use Zone.Ruimtehoogte.
                                AfgifteRendementen.Add(Tabel14_1.n_em_bb(Verwarmingssysteemtype, lst_AfgifteTypes[i], IndividueelBemeterd, LT_Temperatuur, Zone.IsWoningbouw));
                            }
                            else
                            {
                                AfgifteRendementen.Add(Tabel14_1.n_em(Verwarmingssysteemtype, lst_AfgifteTypes[i], IndividueelBemeterd, LT_Temperatuur, Zone.Ruimtehoogte, Zone.IsWoningbouw));
                            }

                            // The per-type efficiencies are summed here and averaged after the
                            // loop, so each emission type weighs equally.
                            RendementAfgiftesysteem += AfgifteRendementen[i];

                            if (AfgiftesysteemType != string.Empty)
                            {
                                AfgiftesysteemType += "\n\n";
                            }

                            AfgiftesysteemType += lst_AfgifteTypes[i].ToShortStringNL();
                        }

                        // The 0.8 factor is applied to the sum before averaging, which scales the
                        // average by the same 0.8. For example, 0.95 and 0.90 sum to 1.85, which
                        // becomes 1.48 and then 0.74 after dividing by two.
                        if (Woningbouw && !verwarming_IndividueleRegeling)
                        {
                            RendementAfgiftesysteem = RendementAfgiftesysteem * 0.8; // tabel 14.9
                        }

                        // The average is rounded down to a multiple of 0.01, with cTolerantie
                        // absorbing floating-point noise. For example, 0.95 and 0.92 average
                        // 0.935, which becomes 0.93.
                        RendementAfgiftesysteem = (RendementAfgiftesysteem / lst_AfgifteTypes.Count).AfrondenOpVeelVoudNaarOnder(0.01, cTolerantie);
                    }

                    Eigenwaarde = false;
                }

                // Report entries are built only in month 1, one per zone. Each entry is given the
                // same lst_AfgifteTypes list object.
                if (Maand == 1 && ResultaatSysteem != null)
                {
                    EPGResultaatVerwarmingAfgifte Afgiftesysteem = new EPGResultaatVerwarmingAfgifte();
                    Afgiftesysteem.Naam = RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, VerwarmingafgiftesysteemId);
                    Afgiftesysteem.Type = AfgiftesysteemType;
                    Afgiftesysteem.Ruimtehoogte = Zone.Ruimtehoogte;
                    Afgiftesysteem.Afgifterendement = RendementAfgiftesysteem;
                    Afgiftesysteem.EigenWaarde = Eigenwaarde;
                    Afgiftesysteem.IndividueelBemeterd = IndividueelBemeterd;
                    Afgiftesysteem.IndividueleRegeling = verwarming_IndividueleRegeling;
                    Afgiftesysteem.IsLT = isWP;
                    Afgiftesysteem.AfgifteTypes = lst_AfgifteTypes;
                    Afgiftesysteem.AfgifteRendementen = AfgifteRendementen;

                    ResultaatSysteem.Afgiftesystemen.Add(Afgiftesysteem);

                    // An own value triggers a month-1 note that an equivalence statement is
                    // needed, and the certificates of the emission system are collected.
                    if (Eigenwaarde)
                    {
                        string l_oms = "Voor onderbouwing van het afgifterendement verwarming is een gelijkwaardigheidsverklaring nodig";
                        RegelgevingValidatieItem Validatie = new RegelgevingValidatieItem(ValidatieResultaatEnum.GeenDatumCheck, l_oms, GeefEpgNaam(true), "Afgifterendement verwarming", VerwarmingafgiftesysteemId, " ", RendementAfgiftesysteem.ToString(3));
                        this.mOpmerkingen.Items.Add(Validatie);

                        this.VerzamelCertificaten(VerwarmingafgiftesysteemId);
                    }
                }

                // Both lists hold this zone's monthly values for Formules.Q_dis. AHU_verlies stays
                // empty unless the air-handling unit yields a positive heat need.
                List<double> Q_em = new List<double>();
                List<double> AHU_verlies = new List<double>();

                double BenodigdeEnergie = 0;
                // Only a positive efficiency produces an emission demand; otherwise 0 is added to
                // Q_em.
                if (RendementAfgiftesysteem > 0)
                {
                    BenodigdeEnergie = Formules.Q_em(WarmtebehoefteZone, RendementAfgiftesysteem, Trace);
                }

                Q_em.Add(BenodigdeEnergie);

                // 7.6 luchtbehandeltingssysteem
                Guid ventilatioSysteemId;
                Guid luchtbehandelingsysteemId;
                Guid verwarmingsSysteemId;
                Guid verwarmingsSysteemZoneId;
                // The air-handling-unit heat need is added only when the lookup succeeds, a
                // ventilation system is present and the transport system number is 1 to 4.
                if (BepaalSysteemIdsLuchtbehandeling(Zones[j], out ventilatioSysteemId, out luchtbehandelingsysteemId, out verwarmingsSysteemId, out verwarmingsSysteemZoneId))
                {
                    if (ventilatioSysteemId != Guid.Empty && Systeem >= 1 && Systeem <= 4)
                    {
                        // 7.6.1 temperaturen
                        double T = Tabel21_1.t(Maand);
                        double Te = mKlimaatData.Buitentemperatuur[Maand];

                        double Ti_set_H = BepaalSetpointTemperatuur(Zones[j], SysteemId, Maand, false);
                        double Ti_set_C = BepaalSetpointTemperatuur(Zones[j], SysteemId, Maand, true);
                        int Gebruiksfunctie = mRekenzones[Zones[j]].Gebruiksfunctie;

                        // 7.6.2 luchtdebiet
                        Guid luchtdebietsysteem = mRekenzones[Zones[j]].VentilatiesysteemId;

                        Regelgeving.NEN8088.VentilatiesysteemEnum Systeemtype = BepaalSysteemVentilatie(luchtdebietsysteem);

                        double eta = 0;
                        double q_ve_eis_sys = 0;
                        bool UitvoeringSysteem = true;
                        BepaalEigenschappenWTW(luchtdebietsysteem, out eta, out q_ve_eis_sys, out UitvoeringSysteem);

                        double RecirculatieAHU = 0;
                        string l_cUitvoeringVerwarming = string.Empty;
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, luchtdebietsysteem, "recirculatie", out RecirculatieAHU, null);
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "uitvoering", out l_cUitvoeringVerwarming, null);
                        bool nowTUitvoering = DistributieUitvoering == "actief";
                        bool eta_H_gen_inf = false;
                        // Called for its eta_H_gen_inf output, which then steers the minimum
                        // system airflow computed on the next line.
                        Bereken_q_ve_inf(Zones[j], Systeemtype, out eta_H_gen_inf, Trace);

                        double q_ve_min = Bereken_q_ve_sys(Zones[j], Maand, true, eta_H_gen_inf, luchtdebietsysteem, Trace);

                        // 14.6.2 bepaal energiebehoefte
                        double eta_HRV = this.mRekenzones[Zones[j]].VentilatieRendementfactor;
                        double eta_ODA = q_ve_eis_sys;
                        double sored_H = 1;
                        double sored_C = 1;
                        double T_bypass = 0;
                        // This condition and the one at the T_bypass assignment are exact
                        // opposites. So either sored_C is 0 and T_bypass is 0, or sored_C is 1 and
                        // T_bypass is 1.5.
                        if (verwarmingsSysteemZoneId != Guid.Empty && UitvoeringSysteem)
                        {
                            sored_C = 0;
                        }

                        // The monthly table value is weighted by the heat-recovery efficiency. For
                        // example, a table value of 0.5 with eta 0.8 gives 1 - 0.4 = 0.6. This
                        // factor is used only in the cooling-side heat-recovery factor.
                        double bypass_factor = 1 - Regelgeving.NEN8088.Tabel14.T_bypass(Maand) * eta;
                        if (verwarmingsSysteemZoneId == Guid.Empty || !UitvoeringSysteem)
                        {
                            T_bypass = 1.5;
                        }

                        double sused_H = Regelgeving.NEN8088.Formules.b_ve_mech_HRU(eta_HRV, eta_ODA, sored_H, Trace);
                        double sused_C = Regelgeving.NEN8088.Formules.b_ve_mech_HRU(eta_HRV, eta_ODA, bypass_factor, Trace);

                        // Bypass gebruiken factor actief=1 rendement in formule
                        double bypassactief_H = 0;
                        double bypassactief_C = 0;
                        double T_sup_set_H = Ti_set_H;
                        double T_sup_set_C = Ti_set_C;

                        bool systeemToestromingVentilatiesysteem = verwarmingsSysteemZoneId != Guid.Empty;
                        bool systeemToestromingRecirculatie = RecirculatieAHU > 0;

                        // With supply through the ventilation system and no recirculation, both
                        // active fractions come from the recovery factors. With recirculation
                        // only, the heating fraction is the recirculation value and the cooling
                        // fraction stays 0. Any other combination, including both, leaves both
                        // fractions at 0.
                        if (systeemToestromingVentilatiesysteem && !systeemToestromingRecirculatie)
                        {
                            bypassactief_H = 1 - sused_H;
                            bypassactief_C = 1 - sused_C;
                        }
                        else if (!systeemToestromingVentilatiesysteem && systeemToestromingRecirculatie)
                        {
                            bypassactief_H = RecirculatieAHU;
                        }

                        double f_ve_sys = 1;
                        // The zone heat demand, not an airflow, is what f_nd receives as its first
                        // argument.
                        double q_ve_eis_sys_verwarming = WarmtebehoefteZone;
                        double qve_sys = Regelgeving.NEN8088.Formules.q_ve_AHU(RecirculatieAHU, f_ve_sys, q_ve_min, Trace);
                        double theta_ve_AHU_mix = Formules.T_AHU_mix(bypassactief_H, T_sup_set_H, Te, Trace);
                        double theta_ve_AHU_SO = Tabel14_8.T_AHU_sup_set(Maand);
                        // The mixed temperature plus sored_C is raised to the monthly table
                        // setpoint when it is lower.
                        double T_SO_H = theta_ve_AHU_mix + sored_C;
                        if (T_SO_H < theta_ve_AHU_SO)
                        {
                            T_SO_H = theta_ve_AHU_SO;
                        }

                        double Q_AHU_nd = Formules.Q_AHU_nd(1.205, 1008, qve_sys, T_SO_H, sored_C, theta_ve_AHU_mix, T, Trace);

                        // koeling met WTW
                        List<double> Q_nd_H = new List<double>();
                        List<double> Q_nd_C = new List<double>();
                        List<double> Q_n_C = new List<double>();
                        // Twelve zero entries are needed so the cooling calculation can fill the
                        // lists by month index; only the entry at Maand - 1 is read here.
                        for (int i = 0; i < 12; i++)
                        {
                            Q_nd_H.Add(0);
                            Q_nd_C.Add(0);
                            Q_n_C.Add(0);
                        }

                        // Koelsysteem receives that calculation's output but is not read
                        // afterwards; only Q_nd_H is used.
                        Guid KoelsysteemId = GeefKoelsysteemBijVerwarming(SysteemId, Zones[j]);
                        EPGResultaatKoelSysteem Koelsysteem = new EPGResultaatKoelSysteem();
                        BerekenBenodigdeEnergieKoelingZone(Zones[j], KoelsysteemId, Q_nd_H, Q_nd_C, Q_n_C, Koelsysteem, Trace);

                        double Q_nd_H_LT = Q_nd_H[Maand - 1];

                        double qve_sys_koeling = Regelgeving.NEN8088.Formules.q_ve_AHU(RecirculatieAHU, f_ve_sys, q_ve_min, Trace);
                        double theta_ve_AHU_mix_koeling = Formules.T_AHU_mix(bypassactief_C, T_sup_set_C, Te, Trace);
                        double theta_ve_AHU_SO_koeling = 0;
                        double SOK = Tabel17_4.T_AHU_sup_set(Maand);
                        double T_SO_C = theta_ve_AHU_mix_koeling + T_bypass;
                        // For an "actief" distribution the cooling supply temperature is the lower
                        // of the table value and the mixed value plus T_bypass. For example, SOK
                        // 16 and T_SO_C 18 give 16. Otherwise the mixed value plus T_bypass is
                        // used as-is.
                        if (nowTUitvoering)
                        {
                            // 7.6.3.3.3 bypassklepconfiguratie sorteren voor koeling
                            if (SOK < T_SO_C)
                            {
                                theta_ve_AHU_SO_koeling = SOK;
                            }
                            else
                            {
                                theta_ve_AHU_SO_koeling = T_SO_C;
                            }
                        }
                        else
                        {
                            theta_ve_AHU_SO_koeling = T_SO_C;
                        }

                        double Q_AHU_sens_n_d = Formules.Q_sens_AHU_nd(1.205, 1008, qve_sys_koeling, theta_ve_AHU_mix_koeling, theta_ve_AHU_SO_koeling, T_bypass, T, Trace);
                        double f_nd = Formules.f_nd(q_ve_eis_sys_verwarming, Q_AHU_nd, Q_nd_H_LT, Q_AHU_sens_n_d, Trace);
                        double fIndirect = 1;
                        double Q_H_AHU = Formules.Q_H_AHU(f_nd, Q_AHU_nd, fIndirect, Trace);

                        // Zero or negative results are dropped, so AHU_verlies then stays empty
                        // for this zone.
                        if (Q_H_AHU > 0)
                        {
                            AHU_verlies.Add(Q_H_AHU);
                        }
                    }
                }

                double RendementDistributiesysteemIntern = 0;
                // For residential use the internal efficiency comes from a reference table, a
                // correction table and, for new builds with a buffer vessel, a storage correction
                // of 0.03.
                if (Woningbouw)
                {
                    // Negative codes mark an invalid distribution. A month-1 error is logged and
                    // the whole method returns 0, which discards Qdist gathered from earlier zones
                    // too.
                    if (distributieOpties < 0 || distributieUitvoering < 0)
                    {
                        if (Maand == 1)
                        {
                            this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Ongeldig distributiesysteem voor verwarming", GeefEpgNaam(true), "Energiegebruik verwarming", SysteemId, " ", " "));
                        }

                        return 0;
                    }

                    double referentiesysteem_opties;
                    referentiesysteem_opties = Tabel14_2.n_dis_int_ref(Verwarmingssysteemtype, distributieOpties, isWP);

                    double correctie_opties;
                    correctie_opties = Tabel14_3.n_dis_int_cor(Verwarmingssysteemtype, distributieUitvoering, isWP);

                    double opslagvat_correctie;
                    opslagvat_correctie = 0;
                    if (!mBestaandeBouw && this.HeeftBuffervat(SysteemId))
                    {
                        opslagvat_correctie = 0.03;
                    }

                    RendementDistributiesysteemIntern = Formules.n_dis_int(referentiesysteem_opties, correctie_opties, opslagvat_correctie, Trace);
                }
                else
                {
                    // The non-residential efficiency depends on both transport values, individual
                    // control and pipe insulation. When either transport value is Onbekend, the
                    // internal efficiency stays 0.
                    bool GeisoleerdeLeiding = this.HeeftGeisoleerdeLeidingen(VerwarmingtransportsysteemId);
                    if (LeidingDistributie != TransportEnum.Onbekend && TransportVerdelingsleiding != TransportEnum.Onbekend)
                    {
                        RendementDistributiesysteemIntern = Formules.n_dis_int(Tabel14_5.a_H_dis(LeidingDistributie, TransportVerdelingsleiding, verwarming_IndividueleRegeling, GeisoleerdeLeiding), Trace);
                    }
                }

                // Stays 1 unless "warmtelevering op afstand" is set on the system, in which case
                // the external efficiency is computed from this zone's Q_em and AHU_verlies.
                double distributieopgeslotenVerwarming = 1; // geen warmtelevering op afstand,

                if (this.HeeftDistributieOpPerceel(SysteemId))
                {
                    distributieopgeslotenVerwarming = this.BepaalDistributieRendementExtern(SysteemId, VerwarmingtransportsysteemId, RendementDistributiesysteemIntern, Q_em, AHU_verlies, Trace);
                }

                double Afstand = 1; // bij warmtelevering op afstand

                double RendementDistributiesysteem = Formules.n_dis(RendementDistributiesysteemIntern, distributieopgeslotenVerwarming, Afstand, Trace);

                // One distribution report entry per zone is added in month 1, alongside the
                // emission entry.
                if (Maand == 1 && ResultaatSysteem != null)
                {
                    EPGResultaatVerwarmingDistributie Distributiesysteem = new EPGResultaatVerwarmingDistributie();

                    Distributiesysteem.Naam = DistributieOpties;
                    Distributiesysteem.Rendement = RendementDistributiesysteem;
                    Distributiesysteem.RendementIntern = RendementDistributiesysteemIntern;
                    Distributiesysteem.RendementExtern = distributieopgeslotenVerwarming;
                    Distributiesysteem.RendementAfstand = Afstand;
                    Distributiesysteem.Uitvoering = DistributieUitvoering;

                    ResultaatSysteem.Distributiesystemen.Add(Distributiesysteem);
                }

                // Qdist is summed over all zones that have a positive distribution efficiency.
                if (RendementDistributiesysteem > 0)
                {
                    Qdist += Formules.Q_dis(Q_em, AHU_verlies, RendementDistributiesysteem, Trace);
                }

                // These fields are overwritten for each zone, so after the loop they hold the
                // values of the last zone visited.
                this.mResultaat.Verwarming.n_H_em = RendementAfgiftesysteem;
                this.mResultaat.Verwarming.n_H_dis = RendementDistributiesysteem;
            }

            return Qdist;
        }

        /// <summary>
        /// Starts from 0.75. A positive "extern distributierendement" property replaces it and
        /// counts as an own value. For new builds without an own value and with a positive internal
        /// efficiency, it is instead computed from the pipe parts as the ratio between the annual
        /// demand and the monthly pipe losses. When no parts are found, the 0.75 or own value is
        /// returned.
        /// </summary>
        private double BepaalDistributieRendementExtern(Guid SysteemId, Guid DistributieId, double n_dis_int, List<double> Q_em, List<double> Q_AHU, RegelgevingTrace Trace)
        {
            // bepalen rendement
            double eta_ls;
            eta_ls = 0.75;
            bool eigen_waarde = false;
            double distributie_rendement;
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, SysteemId, "extern distributierendement", out distributie_rendement, null) && distributie_rendement > 0)
            {
                eta_ls = distributie_rendement;
                eigen_waarde = true;
            }

            if (!this.mBestaandeBouw && !eigen_waarde && n_dis_int > 0)
            {
                // Annual distribution demand from the zone's emission and air-handling-unit values
                // at the internal efficiency; it forms the first operand of the efficiency ratio
                // below.
                double l_dis = Formules.Q_dis_an(Q_em, Q_AHU, n_dis_int, Trace);

                List<double> l = new List<double>();
                List<double> R_H_dis = new List<double>();

                DhBasisGuidLijst delen = GeefLeidingDelen(DistributieId);

                if (delen.Count > 0)
                {
                    foreach (Guid deelId in delen)
                    {
                        double Lengte;
                        RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, DistributieId, "lengte", out Lengte, null);
                        l.Add(Lengte);
                        // Every part receives the same resistance, because all arguments to
                        // R_H_dis are fixed numbers.
                        R_H_dis.Add(Formules.R_H_dis(1, 0.001, 0.001, 1.75, 0.5, 0.8, Trace));
                    }

                    List<double> l_dis_l = new List<double>();
                    // Monthly pipe losses come from the month length, the circulation temperature
                    // from Tabel14_6 and the mean outdoor temperature, applied over the collected
                    // lengths and resistances.
                    for (int i = 1; i <= 12; i++)
                    {
                        double t = Tabel21_1.t(i);
                        double T_circ = Tabel14_6.T_circ(i);
                        double T_e_avg = Tabel21_1.T_e_avg(i);
                        double dis_ls = Formules.Q_dis_ls(t, T_circ, T_e_avg, l, R_H_dis, Trace);
                        l_dis_l.Add(dis_ls);
                    }

                    eta_ls = Formules.n_dis_ext(l_dis, l_dis_l, Trace);
                }
            }

            return eta_ls;
        }

        private DhBasisGuidLijst GeefLeidingDelen(Guid DistributieId)
        {
            DhBasisGuidLijst res = new DhBasisGuidLijst();
            return res;
        }

        /// <summary>
        /// Returns the boolean property "warmtelevering op afstand" when it can be read, and false
        /// otherwise.
        /// </summary>
        private bool HeeftDistributieOpPerceel(Guid SysteemId)
        {
            bool usev;
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, SysteemId, "warmtelevering op afstand", out usev, null))
            {
                return usev;
            }

            return false;
        }

        /// <summary>
        /// Returns one heating contribution per month, twelve values in all, when both system reads
        /// succeed. The list is empty when the base solar system cannot be read, and also when the
        /// extra data are missing, in which case an error item is logged. Q_H_dis and Q_W_dis are
        /// indexed 0 to 11, so each needs at least twelve entries.
        /// </summary>
        private List<double> BepaalBijdrageZonneEnergie(Guid SysteemId, List<double> Q_H_dis, List<double> Q_W_dis, RegelgevingTrace Trace)
        {
            List<double> res = new List<double>();

            double Vol = 0;
            double azimuth = 0;
            // Cast from -1 as a placeholder outside the named orientations until
            // BepaalSysteemZonneEnergie supplies the real value.
            OrientatieEnum orientation = (OrientatieEnum)(-1);
            bool extraZonS = false;
            bool isBuis = false;
            bool opslag = false;
            double Vs = 0;
            double Vs_relevant = 0;
            double A1 = 0;
            double A2 = 0;
            double nu_2a = 1;
            bool zonCV = false;
            bool zonZon = false;

            if (BepaalSysteemZonneEnergie(SysteemId, out A1, out A2, out nu_2a, out Vol, out azimuth, out orientation, out extraZonS, out isBuis, out Vs, out opslag, null))
            {
                DhBasisGuidLijst PVTTemp = new DhBasisGuidLijst();
                ModelOpbouw l_mo = new ModelOpbouw(this.Gebouwmodel);

                // gecombineerde zonne-energiesysteem
                if (RegelgevingDataExtractor.HeeftRelatie(this.Gebouwmodel, SysteemId, cRelatieZonneEnergieSysteem))
                {
                    PVTTemp = this.Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieZonneEnergieSysteem);
                    if (PVTTemp.Count > 0)
                    {
                        if (RegelgevingDataExtractor.IsPVTsysteem(this.Gebouwmodel, PVTTemp[0]))
                        {
                            zonCV = true;
                        }

                        if (zonCV && PVTTemp.Count > 0)
                        {
                            if (this.HeeftRelatie(PVTTemp[0], cRelatiePaneel))
                            {
                                DhBasisGuidLijst Cols = this.Gebouwmodel.GeefOnderdeelSubOnderdelen(PVTTemp[0], cRelatiePaneel);
                                if (Cols.Count > 0)
                                {
                                    zonZon = !l_mo.IsCollectorAfgedekt(Cols[0]);
                                }
                            }

                            if (this.HeeftRelatie(SysteemId, cRelatieOpslagvat))
                            {
                                DhBasisGuidLijst opslagvaten = this.Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieOpslagvat);
                                if (opslagvaten.Count > 0)
                                {
                                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, opslagvaten[0], "vloeistof inhoud", out Vs_relevant, null);
                                }
                            }
                        }
                    }
                }

                Tabel21_1.t_an();
                double T_WPWZ_V_set = 60;
                double Theta_WPWZ_R_set = 20;

                bool Teiken_Tabel1 = true;
                bool Teiken_Tabel2 = true;
                bool Teiken_ExtraZonS = false;
                bool Teiken_Isolatie_twv = false;
                bool CV_teiken_kh_in_opp = false;
                double Conv_optisch_kh = 0;
                double Conv_optisch_refr = 0;
                double Conv_optisch_a = 0;
                double Conv_thermisch_c_eff = 0;
                // Vr is the total vessel volume from the system read; Conv_thermisch_c_eff is
                // compared against it below.
                double Vr = Vs;

                if (BepaalSysteemExtraZonneEnergie(SysteemId, out Teiken_Tabel1, out Teiken_Tabel2, out Teiken_ExtraZonS, out Teiken_Isolatie_twv, out CV_teiken_kh_in_opp, out Conv_optisch_kh, out Conv_optisch_refr, out Conv_optisch_a, out Conv_thermisch_c_eff, null))
                {
                    // multi-system
                    double multiphi_FG_j = 0.05; // Warmteverliesfactor buffervat, tabel 20.11
                    double multiPhi_0K = 0.05; // Warmteverliesfactor gedempt bypassvat, tabel 20.11
                    double multiV_opslagvat = Formules.A_sto(Vr, Trace);
                    double f_sys_sto = 1.0;
                    // Teiken_Isolatie_twv lowers the storage factor from 1.0 to 0.7.
                    if (Teiken_Isolatie_twv)
                    {
                        f_sys_sto = 0.7; // par. 21
                    }

                    double multiumeq_j_b = Formules.H_loop_p(CV_teiken_kh_in_opp, Vol, Trace);
                    double ren_lss_sto = TabelI_2.n_0(Teiken_Tabel1, Teiken_Tabel2, Teiken_ExtraZonS, opslag);
                    double multiPhiTrp = Formules.H_sto(multiphi_FG_j, multiV_opslagvat, multiPhi_0K, Trace);
                    double h_loop = Formules.h_loop(Conv_optisch_kh, Conv_optisch_refr, multiumeq_j_b, Vol, Trace);
                    double Gamma_c = 0.85; // thermisch ontwerpniveau, tabel 20.12

                    double fVol = 0;
                    // When Conv_thermisch_c_eff is at least the total volume, an error is logged
                    // and fVol stays 0, but the monthly loop still runs and still produces
                    // results.
                    if (Vr - Conv_thermisch_c_eff > 0)
                    {
                        fVol = Formules.f_sto(Vol, Vr, f_sys_sto, Conv_thermisch_c_eff, Trace);
                    }
                    else
                    {
                        this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Het opslagvatvolume voor naverwarming is even groot of groter dan het totale buffervatvolume", GeefEpgNaam(true), "Bijdrage zonne-energie", SysteemId, " ", " "));
                    }

                    // Starts at 1 and becomes 0.9 for a combined PVT system. For a new build with
                    // uncovered collectors and a known vessel volume, Tabel19_12 takes over.
                    double f_PVT_Htot = 1; // 14.4.6.2.3
                    if (zonCV)
                    {
                        f_PVT_Htot = 0.9;
                        if (!this.mBestaandeBouw && !zonZon && Vs_relevant > 0)
                        {
                            f_PVT_Htot = Tabel19_12.f_PVT_th(Vol, Vs_relevant); // 14.4.6.3.3
                        }
                    }

                    for (int i = 1; i <= 12; i++)
                    {
                        double T = Tabel21_1.t(i);
                        // Monthly irradiation is the climate factor scaled by the Tabel21_2 value
                        // for the collector's azimuth and orientation.
                        double FG = mKlimaatData.FactorZonnestraling[i] * Tabel21_2.l_sol(i, azimuth, orientation);
                        double Q_sol = 0;

                        if (extraZonS)
                        {
                            Formules.Q_bu_ls_sto(Vs, T_WPWZ_V_set, Theta_WPWZ_R_set, T, isBuis, Trace);
                        }

                        double alpha_H = 0;
                        // alpha_H is the heating share of the combined distribution demand, and it
                        // is set only when the heating demand is positive. For example, heating 300 and
                        // water 100 give 300 / 400 = 0.75.
                        if (Q_H_dis[i - 1] > 0)
                        {
                            alpha_H = Q_H_dis[i - 1] / (Q_H_dis[i - 1] + Q_W_dis[i - 1]);
                        }

                        // bepaal fractie te verschuiven sol-th energie voor verwarming (14.4.6.3.3)
                        double theta_avg = (Theta_WPWZ_R_set + Tabel21_1.T_e_avg(i)) / 2;
                        double T_0 = Formules.T_0(40, 10, theta_avg, Trace);
                        double delta_T = Formules.D_T(T_0, theta_avg, Trace);

                        double Y = Formules.Y(alpha_H, Vol, Conv_optisch_a, ren_lss_sto, Gamma_c, nu_2a, FG, T, Q_H_dis[i - 1], Trace);
                        double X = Formules.X(alpha_H, Vol, h_loop, Gamma_c, delta_T, fVol, T, Q_H_dis[i - 1], Trace);

                        // mVersie7120 below 1 uses a storage-loss correction from the supply
                        // setpoint. Newer versions first compute Q1_sol and derive the correction
                        // from the vessel volumes and the covered fraction f_Q1.
                        if (this.mVersie7120 < 1)
                        {
                            // reductie van de th-warmteafgifte naar een vertrek is volgens oude formule (Versie 7.110)
                            double Q_ren_ls_sto = Formules.Q_ren_ls_sto_corr(alpha_H, multiPhiTrp, T_WPWZ_V_set, theta_avg, T, Trace);
                            Q_sol = Formules.Q_sol(Y, X, Q_H_dis[i - 1], Q_ren_ls_sto, Trace);
                        }
                        else
                        {
                            double Q1_sol = Formules.Q1_sol(Y, X, Q_H_dis[i - 1], Trace);
                            double f_Q1 = 0;
                            if (Q_H_dis[i - 1] > 0)
                            {
                                // The covered fraction is capped at 1. For example, Q1_sol 150 on
                                // a demand of 100 gives 1, and 50 gives 0.5. A zero demand leaves
                                // it at 0.
                                f_Q1 = Math.Min(1, Q1_sol / Q_H_dis[i - 1]);
                            }

                            double Q_ren_ls_sto = Formules.Q_ren_ls_sto_corr(alpha_H, multiPhiTrp, Vr, Conv_thermisch_c_eff, f_Q1, theta_avg, T, Trace);
                            Q_sol = Formules.Q_sol(Q1_sol, Q_ren_ls_sto, Trace);
                        }

                        // The PVT factor scales each month's result, and one value is appended per
                        // month in calendar order.
                        res.Add(Formules.Q_ren(f_PVT_Htot, Q_sol, Trace));
                    }
                }
                else
                {
                    this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Niet genoeg gegevens beschikbaar om de bijdrage van thermische zonne-energie volgens methode b te bepalen", GeefEpgNaam(true), "Bijdrage zonne-energie", SysteemId, " ", " "));
                }
            }

            return res;
        }
    }
}
