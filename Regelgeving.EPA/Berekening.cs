/*
 * Computes an energy index and energy label for a dwelling from a building model, and can write
 * the outcome into a report. BerekenEnergieIndex drives the whole run: it derives the usable area,
 * the loss area and the transmission coefficients from the rooms' constructions.
 * BerekenTotaalEnergiegebruik then runs heating, tap water, auxiliary energy, lighting, PV and
 * micro-CHP in an order where later steps use outputs of earlier ones. The steps share two fields
 * that are recreated at the start of each run: mResultaat, which they fill with values and report
 * entries, and mOpmerkingen, which collects validation notes. System lookups are keyed on the
 * single building id and the single calculation zone found in the model, while area and room walks
 * cover every calculation zone; the report methods only read mResultaat once the numbers are
 * final.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGebouwModel;
using DorviNo;
using Regelgeving;
using Regelgeving.Rapportage;

namespace Regelgeving.EPA
{
    /// <summary>
    /// One instance carries the state of a single calculation in its fields: the model, the cached
    /// building id, the notes list and the result. Each call to BerekenEnergieIndex replaces the
    /// notes and the result, so EPAResultaat only reflects the latest run on this instance.
    /// </summary>
    public class Berekening
    {
        /// <summary>
        /// Model that every lookup in the calculation and report steps reads from. The private
        /// steps call into it directly, so it must be assigned through Gebouwmodel before
        /// BerekenEnergieIndex is called.
        /// </summary>
        private DhGebouwModel.DhGebouwModel mGebouwmodel;
        /// <summary>
        /// Notes collected by all calculation steps during one run. It is recreated at the start of
        /// BerekenEnergieIndex, so notes never carry over between runs, and only its items are
        /// handed to the caller.
        /// </summary>
        private RegelgevingValidatie mOpmerkingen;
        private Boolean mMaatwerkBerekening;
        /// <summary>
        /// Cached id of the building instance. Guid.Empty means not yet found, and the GebouwId
        /// getter then searches the model again on each access.
        /// </summary>
        private Guid mGebouwId;
        /// <summary>
        /// Result object filled step by step during a run and read back by the report methods; it
        /// is null until the first BerekenEnergieIndex call.
        /// </summary>
        private EPAResultaat mResultaat;

        /// <summary>
        /// The three texts below are passed as labels into the validation items this class writes;
        /// cEpaTotaal also heads the total row of the CO2 table.
        /// </summary>
        private const string cEpaNaam = "EPA";
        private const string cEpaTotaal = "Totaal";
        private const string cEpaNorm = "ISSO 82.3";

        /// <summary>
        /// Relation and part names used to query the model. The ventilation names drive the
        /// component-based classification in BepaalSysteemVentilatie when the distribution text
        /// matches none of its fixed descriptions.
        /// </summary>
        private const string cRelVentNatToe = "natuurlijke luchttoevoer";
        private const string cRelVentNatAf = "natuurlijke luchtafvoer";
        private const string cRelVentMechToeCent = "mechanische luchttoevoer";
        private const string cRelVentMechAfCent = "mechanische luchtafvoer";
        private const string cRelVentMechToeDec = "decentrale mechanische luchttoevoer";
        private const string cRelVentMechAfDec = "decentrale mechanische luchtafvoer";
        /// <summary>
        /// cRelWTWCent serves both the balanced-ventilation test and the path BepaalNwtw follows to
        /// find a heat-recovery unit; cRelWTW is the optional sub-relation under that unit.
        /// </summary>
        private const string cRelWTWDec = "WTW decentraal";
        private const string cRelWTWCent = "WTW centraal";
        private const string cRelWTW = "WTW";
        /// <summary>
        /// A part under this relation on the tap-water system switches on the shower heat-recovery
        /// flag in the tap-water demand.
        /// </summary>
        private const string cRelDoucheWTW = "douche WTW";
        private const string cRelLeiding = "leiding";
        /// <summary>
        /// Relation names for the solar path: a PVT system is read through cRelPaneel, any other
        /// solar system through cRelZonnecollector, and PV systems list their cells under
        /// cRelPanelen.
        /// </summary>
        private const string cRelZonneEnergieSysteem = "zonne-energiesysteem";
        private const string cRelPaneel = "paneel";
        private const string cRelPanelen = "panelen";
        private const string cRelZonnecollector = "zonnecollector";
        /// <summary>
        /// A part under this relation on the tap-water system makes a combi boiler count as a
        /// vessel (Combivat) type instead of a tap (Combitap) type.
        /// </summary>
        private const string cRelOpslagvat = "opslagvat";
        private const string cRelToebehoren = "toebehoren";
        private const string cRelCirculatiepomp = "circulatiepomp";

        /// <summary>
        /// Starts without a model and without a result, so EPAResultaat returns null until a
        /// calculation has run.
        /// </summary>
        public Berekening()
        {
            mGebouwmodel = null;
            mMaatwerkBerekening = false;
            mGebouwId = Guid.Empty;
        }

        /// <summary>
        /// Assigning a model through this property is what makes the building id be searched afresh
        /// in the new model.
        /// </summary>
        public DhGebouwModel.DhGebouwModel Gebouwmodel
        {
            set
            {
                mGebouwmodel = value;
                // A new model clears the cached building id, so it is looked up again in that
                // model.
                mGebouwId = Guid.Empty;
            }
            get
            {
                return mGebouwmodel;
            }
        }

        /// <summary>
        /// A value set here is used as is until Gebouwmodel is assigned again. When the cache is
        /// empty, the getter looks the building up; if the model holds zero or several building
        /// instances it returns Guid.Empty, and every property read keyed on the building id then
        /// receives Guid.Empty.
        /// </summary>
        public Guid GebouwId
        {
            set
            {
                mGebouwId = value;
            }
            get
            {
                if (mGebouwId == Guid.Empty && mGebouwmodel != null)
                {
                    // Asks the model for all instances of the building type, so the
                    // single-building rule below can be checked against the count.
                    DhBasisGuidLijst lijstObjecten = new DhBasisGuidLijst();
                    lijstObjecten.Add(DeelObjectIds.GebouwType);
                    DhBasisGuidLijst lijstInstanties = Gebouwmodel.GeefAlleInstanties(lijstObjecten);
                    // The building id is only derived when the model contains exactly one building
                    // instance; otherwise it stays empty.
                    if (lijstInstanties.Count == 1)
                    {
                        mGebouwId = lijstInstanties[0];
                    }
                }
                return mGebouwId;
            }
        }

        /// <summary>
        /// Exposes the result of the most recent run, also when that run stopped early because an
        /// area was not positive; in that case only Ag and the construction and floor-area entries
        /// written by BepaalVerliezen are filled.
        /// </summary>
        public EPAResultaat EPAResultaat
        {
            get
            {
                return mResultaat;
            }
        }

        /// <summary>
        /// Entry point of the calculation. It resets notes and result, derives Ag and the loss
        /// area, runs the energy steps through BerekenTotaalEnergiegebruik, turns total consumption
        /// into an energy index and label, and optionally writes a report. The return value and the
        /// Label out parameter come from the same rounded index, and Opmerkingen receives a copy of
        /// the items gathered in mOpmerkingen by every step.
        /// </summary>
        public double BerekenEnergieIndex(Boolean Uitgebreid, RegelgevingRapport Rapport, out string Label, out RegelgevingValidatie Opmerkingen)
        {
            mMaatwerkBerekening = Uitgebreid;

            Label = string.Empty;
            // The out parameter is a separate list from mOpmerkingen; the calculation steps only
            // add to the field, and the items are copied across just before each return.
            Opmerkingen = new RegelgevingValidatie();
            mOpmerkingen = new RegelgevingValidatie();
            // A fresh result is needed before any step runs, because BepaalVerliezen and the
            // energy steps add to its lists and totals rather than replacing them.
            mResultaat = new EPAResultaat();

            double totVerlies;
            double Htr_nglas;
            double Htr_glas_verw;
            double Htr_glas_onverw;

            // Ag comes from the positive usable areas of all calculation zones; several later
            // steps compute it again through BepaalAg instead of receiving it as a parameter.
            double Ag = BepaalAg();
            mResultaat.Ag = Ag;

            // Besides the four out values, this walk fills the construction, frame and floor-area
            // entries of mResultaat, so it must run once per calculation and only after the result
            // has been recreated.
            BepaalVerliezen(out totVerlies, out Htr_nglas, out Htr_glas_verw, out Htr_glas_onverw);

            // Without usable or loss area, EI cannot be formed. Only errors are returned, with
            // index 0 and an empty label.
            if (Ag <= 0 || totVerlies <= 0)
            {
                // Both checks run independently, so a model with neither area yields two error
                // items in one run.
                if (Ag <= 0)
                {
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Gebruiksoppervlakte moet groter dan 0 zijn", cEpaNorm, cEpaNaam, null, " ", Ag.ToStringOpp(), cEpaTotaal));
                }
                if (totVerlies <= 0)
                {
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Verliesoppervlakte moet groter dan 0 zijn", cEpaNorm, cEpaNaam, null, " ", totVerlies.ToStringOpp(), cEpaTotaal));
                }
                // Notes are gathered in mOpmerkingen during the calculation and copied to the out
                // parameter only at the end of each path.
                Opmerkingen.Items.AddRange(mOpmerkingen.Items);

                return 0;
            }
            // The energy steps only run once both areas are known to be positive, so every step
            // below works with a positive usable area.
            double Qtot = BerekenTotaalEnergiegebruik(Htr_nglas, Htr_glas_verw, Htr_glas_onverw);

            double qprim_toelaatbaar;
            // The formula forms the index from total use, usable area and loss area, and also
            // yields the permitted characteristic consumption, which is stored in the result only.
            double EI = Formules.Standaard.Bereken_EI(Qtot, Ag, totVerlies, out qprim_toelaatbaar);
            // EI is first truncated to three decimals and only then passed to
            // AfrondenNaarBoven(2), so digits beyond the third cannot affect the two-decimal
            // index. For example, 1.23499 becomes 1.234 before the two-decimal step. The label on
            // line 149 is taken from this rounded value, not from the raw EI.
            double EIafgerond = (Math.Truncate(EI * Math.Pow(10, 3)) / Math.Pow(10, 3)).AfrondenNaarBoven(2);

            int bouwjaar = 0;
            // The construction year is read from the building instance for the result object and
            // plays no part in the index or label.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, GebouwId, "bouwjaar", out bouwjaar);
            mResultaat.Bouwjaar = bouwjaar;

            // The usable and loss areas stored here are the values that passed the positive check
            // above; they feed the Woning table of the report.
            mResultaat.Gebruiksoppervlakte = Ag;
            mResultaat.Verliesoppervlakte = totVerlies;
            mResultaat.VerbruikTotaal = Qtot;
            // The per-carrier consumption used here is filled in by BerekenTotaalEnergiegebruik on
            // line 130, so these CO2 lines must stay after that call.
            mResultaat.CO2Gas = mResultaat.VerbruikGas * Constanten.f_CO2_gas;
            mResultaat.CO2Elektra = mResultaat.VerbruikElektra * Constanten.f_CO2_el;
            mResultaat.CO2Warmte = mResultaat.VerbruikWarmte * Constanten.f_CO2_warmte;
            // Total CO2 is the plain sum of the three carriers; electricity can be negative after
            // PV and CHP, which then lowers the total.
            mResultaat.CO2Totaal = mResultaat.CO2Gas + mResultaat.CO2Elektra + mResultaat.CO2Warmte;
            mResultaat.QprimToelaatbaar = qprim_toelaatbaar;
            mResultaat.EnergieIndex = EIafgerond;
            // The label is looked up from the rounded index, so two raw indexes that round to the
            // same value always receive the same label.
            mResultaat.EnergieLabel = global::Regelgeving.EPA.EnergieLabel.GeefLabel(EIafgerond);
            Label = "Label " + mResultaat.EnergieLabel;

            // A four-decimal truncated value is only written to the notes, next to the rounded
            // one. For example, a raw index of 1.234567 gives 1.2345 here; this value is never
            // rounded up.
            double EIafgerond4 = (Math.Truncate(EI * Math.Pow(10, 4)) / Math.Pow(10, 4));
            // These summary notes follow the energy notes that BerekenTotaalEnergiegebruik already
            // added, so the caller sees the per-post values first and the index and label last.
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Gebruiksoppervlakte, Ag", cEpaNorm, cEpaNaam, null, " ", Ag.ToStringOpp(), cEpaTotaal));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Verliesoppervlakte, Averlies", cEpaNorm, cEpaNaam, null, " ", totVerlies.ToStringOpp(), cEpaTotaal));
            // The ratio cannot divide by zero here, because Ag passed the positive check before
            // the energy steps ran.
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Qtot / Ag", cEpaNorm, cEpaNaam, null, " ", (Qtot / Ag).ToString(0), cEpaTotaal));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Energie index, EI", cEpaNorm, cEpaNaam, null, " ", EIafgerond4.ToString(4), cEpaTotaal));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Energie index, EI", cEpaNorm, cEpaNaam, null, " ", EIafgerond.ToString(2), cEpaTotaal));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Energielabel", cEpaNorm, cEpaNaam, null, " ", mResultaat.EnergieLabel, cEpaTotaal));

            Opmerkingen.Items.AddRange(mOpmerkingen.Items);

            // Without a report object the calculation still completes and fills the result; the
            // report is built only from mResultaat, after all values have been stored.
            if (Rapport != null)
            {
                MaakRapportEPA(Rapport);
            }

            return EIafgerond;
        }

        /// <summary>
        /// Runs the energy posts in a fixed order, each filling its own part of mResultaat, and
        /// combines them into total consumption. Besides returning Qtot, it sets the per-carrier
        /// totals that BerekenEnergieIndex uses for CO2, and writes the energy notes.
        /// </summary>
        private double BerekenTotaalEnergiegebruik(double Htr_nglas, double Htr_glas_verw, double Htr_glas_onverw)
        {
            Boolean Warmtepompboiler = false;
            Guid verwarmingSysteemId;
            Guid tapwaterSysteemId;
            double dverw;
            double Qbeh_verw_bruto;

            // Tap water is calculated first because its heat-pump-boiler flag feeds the
            // ventilation loss in the space-heating calculation.
            double Qtap_kj = BerekenWarmtapwater(out tapwaterSysteemId, out Warmtepompboiler);
            // Space heating also yields the system id, the gross heat demand and the coverage
            // ratio that the auxiliary-energy and micro-CHP steps below depend on.
            double Qrv = BerekenRuimteverwarming(Htr_nglas, Htr_glas_verw, Htr_glas_onverw, Warmtepompboiler, out verwarmingSysteemId, out Qbeh_verw_bruto, out dverw);
            // Auxiliary energy takes both system ids so it can re-read the heating generator and
            // the tap-water solar collector; it also needs a ventilation system in the zone to
            // produce anything.
            double Qhulp = BerekenHulpenergie(verwarmingSysteemId, tapwaterSysteemId);
            // Lighting and PV depend only on Ag and on the PV panels of the calculation zone, so
            // their values do not rely on the steps before them.
            double Qverl = BerekenVerlichting();
            double PV = BerekenFotovoltaisch();
            // Micro-CHP reuses dverw and Qbeh_verw_bruto from space heating, so it must run after
            // BerekenRuimteverwarming.
            double wkk = BerekenMicrowkk(verwarmingSysteemId, dverw, Qbeh_verw_bruto);
            // Qtot combines all consumption posts with the PV and CHP contributions in one
            // formula; the per-carrier sums below are built separately from the parts of the
            // result.
            double Qtot = Formules.Standaard.Bereken_Qtot(Qrv, Qtap_kj, Qhulp, Qverl, PV, wkk);

            // Gas and external heat only come from heating and tap water, so auxiliary energy,
            // lighting, PV and CHP add nothing to these two totals.
            mResultaat.VerbruikGas = mResultaat.Verwarming.VerbruikGas + mResultaat.Tapwater.VerbruikGas;
            mResultaat.VerbruikWarmte = mResultaat.Verwarming.VerbruikWarmte + mResultaat.Tapwater.VerbruikWarmte;
            // Electricity is a net figure: PV and CHP contributions are subtracted. It can
            // therefore be zero or negative, in which case line 212 leaves it out of the notes.
            mResultaat.VerbruikElektra = mResultaat.Verwarming.VerbruikElektra + mResultaat.Tapwater.VerbruikElektra + mResultaat.Hulpenergie.VerbruikElektra + mResultaat.Verlichting.VerbruikElektra - mResultaat.Fotovoltaisch.BijdrageElektra - mResultaat.Wkk.BijdrageElektra;

            // Header items carry blank norm and category fields so they appear as separators among
            // the notes.
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "ENERGIEGEBRUIK", " ", " ", null, " ", " "));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Ruimteverwarming, Q;rv", cEpaNorm, cEpaNaam, null, " ", Qrv.ToString(0), cEpaTotaal));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Warm tapwater, Q;tap", cEpaNorm, cEpaNaam, null, " ", Qtap_kj.ToString(0), cEpaTotaal));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Hulpenergie, Q;hulp", cEpaNorm, cEpaNaam, null, " ", Qhulp.ToString(0), cEpaTotaal));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Verlichting, Q;verl", cEpaNorm, cEpaNaam, null, " ", Qverl.ToString(0), cEpaTotaal));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Bijdrage pv-systeem, Q;pv", cEpaNorm, cEpaNaam, null, " ", PV.ToString(0), cEpaTotaal));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Bijdrage micro wkk, Q;wkk", cEpaNorm, cEpaNaam, null, " ", wkk.ToString(0), cEpaTotaal));
            if (mResultaat.Verwarming.BesparingSerre > 0)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Besparing serre, Q;serre", cEpaNorm, cEpaNaam, null, " ", mResultaat.Verwarming.BesparingSerre.ToString(0), cEpaTotaal));
            }

            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "TOTAAL", " ", " ", null, " ", " "));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Totaal energiegebruik, Q;tot", cEpaNorm, cEpaNaam, null, " ", Qtot.ToString(0), cEpaTotaal));
            // Each carrier line is only written when its consumption is positive, so a dwelling
            // without gas or external heat shows no line for those carriers.
            if (mResultaat.VerbruikGas > 0)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Energiegebruik gas [m³]", cEpaNorm, cEpaNaam, null, " ", mResultaat.VerbruikGas.ToString(0), cEpaTotaal));
            }
            if (mResultaat.VerbruikWarmte > 0)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Energiegebruik warmte [GJ]", cEpaNorm, cEpaNaam, null, " ", mResultaat.VerbruikWarmte.ToString(0), cEpaTotaal));
            }
            if (mResultaat.VerbruikElektra > 0)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Energiegebruik elektrisch [kWh]", cEpaNorm, cEpaNaam, null, " ", mResultaat.VerbruikElektra.ToString(0), cEpaTotaal));
            }

            return Qtot;
        }

        /// <summary>
        /// Finds the climate zone of the building; it is used only to read the dwelling count for a
        /// collective heating system. When no GBO is found, zones stays null and Guid.Empty is
        /// returned, so that property read goes to an empty id.
        /// </summary>
        private Guid GeefKlimatiseringszone()
        {
            DhBasisGuidLijst zones = null;
            foreach (Guid gbo in Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(GebouwId))
            {
                if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, gbo))
                {
                    zones = RegelgevingDataExtractor.GeefKlimatiseringszones(Gebouwmodel, gbo);
                }
            }
            // When several GBOs exist, the last one's zones win. An id is only returned for
            // exactly one climate zone.
            if (zones != null && zones.Count == 1)
            {
                return zones[0];
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Walks the building, its GBOs, their climate zones and the sub-groups of each zone,
        /// keeping the groups marked as calculation zones. The list is rebuilt from the model on
        /// each call; Ag, the room walks and the other steps each call it again rather than sharing
        /// one list.
        /// </summary>
        private DhBasisGuidLijst GeefRekenzones()
        {
            DhBasisGuidLijst zones = new DhBasisGuidLijst();
            foreach (Guid gbo in Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(GebouwId))
            {
                if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, gbo))
                {
                    foreach (Guid zone in RegelgevingDataExtractor.GeefKlimatiseringszones(Gebouwmodel, gbo))
                    {
                        foreach (Guid subzone in Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(zone))
                        {
                            if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, subzone))
                            {
                                zones.Add(subzone);
                            }
                        }
                    }
                }
            }
            return zones;
        }

        /// <summary>
        /// The system lookups for heating, tap water, ventilation, PV and bath are keyed on this
        /// single zone, so a model with several calculation zones gets Guid.Empty for those, while
        /// Ag and the room walks still include every zone.
        /// </summary>
        private Guid GeefRekenzone()
        {
            Guid RekenzoneId = Guid.Empty;
            DhBasisGuidLijst lijstZones = GeefRekenzones();
            // An id is only returned for exactly one calculation zone; otherwise Guid.Empty goes
            // to the extractor calls.
            if (lijstZones != null && lijstZones.Count == 1)
            {
                RekenzoneId = lijstZones[0];
            }
            return RekenzoneId;
        }

        /// <summary>
        /// Collects the rooms of every calculation zone, two group levels below the zone: zone,
        /// subzone, room group, rooms. Only rooms found at that depth are considered for losses,
        /// constructions and solar gains.
        /// </summary>
        private DhBasisGuidLijst GeefRuimtes()
        {
            DhBasisGuidLijst RuimteIds = new DhBasisGuidLijst();
            foreach (Guid rekenZoneId in GeefRekenzones())
            {
                foreach (Guid subzone in mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(rekenZoneId))
                {
                    foreach (Guid ruimtegroep in mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(subzone))
                    {
                        foreach (Guid ruimte in mGebouwmodel.GeefRuimtegroepRuimtes(ruimtegroep))
                        {
                            Boolean Binnen = true;
                            Boolean Verwarmd = true;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ruimte, "binnen", out Binnen);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ruimte, "verwarmd", out Verwarmd);

                            // Rooms that are inside or heated count, except unheated attics, which
                            // are handled separately through BepaalAUZolder.
                            if ((Binnen || Verwarmd) && !RegelgevingDataExtractor.IsOnverwarmdeZolder(Gebouwmodel, ruimte))
                            {
                                RuimteIds.Add(ruimte);
                            }
                        }
                    }
                }
            }
            return RuimteIds;
        }

        /// <summary>
        /// Uses the same walk as GeefRuimtes but keeps another set: rooms marked inside yet
        /// unheated, which BerekenWarmtewinstSerre then sorts into conservatories and balcony
        /// enclosures.
        /// </summary>
        private DhBasisGuidLijst GeefOnverwarmdeRuimtes()
        {
            DhBasisGuidLijst RuimteIds = new DhBasisGuidLijst();
            foreach (Guid rekenZoneId in GeefRekenzones())
            {
                foreach (Guid subzone in mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(rekenZoneId))
                {
                    foreach (Guid ruimtegroep in mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(subzone))
                    {
                        foreach (Guid ruimte in mGebouwmodel.GeefRuimtegroepRuimtes(ruimtegroep))
                        {
                            Boolean Binnen = false;
                            Boolean Verwarmd = true;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ruimte, "binnen", out Binnen);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ruimte, "verwarmd", out Verwarmd);

                            // Only rooms that are inside and unheated are candidates for a
                            // conservatory or balcony enclosure.
                            if (Binnen && !Verwarmd)
                            {
                                RuimteIds.Add(ruimte);
                            }
                        }
                    }
                }
            }

            return RuimteIds;
        }

        /// <summary>
        /// Lists the calculation constructions of all counted rooms; BerekenWarmtewinstTotaal uses
        /// this list to find the frames that give solar gains.
        /// </summary>
        private DhBasisGuidLijst GeefRekenconstructies()
        {
            DhBasisGuidLijst lijstConstructies = new DhBasisGuidLijst();
            foreach (Guid Ruimte in GeefRuimtes())
            {
                Boolean binnen = true;
                Boolean verwarmd = true;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Ruimte, "binnen", out binnen);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Ruimte, "verwarmd", out verwarmd);
                if (binnen || verwarmd)
                {
                    foreach (Guid Constructie in mGebouwmodel.GeefRuimteConstructies(Ruimte))
                    {
                        if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, Constructie))
                        {
                            lijstConstructies.Add(Constructie);
                        }
                    }
                }
            }
            return lijstConstructies;
        }

        /// <summary>
        /// Sums the usable floor area of every calculation zone. A zone whose property cannot be
        /// read, or whose value is zero or negative, is skipped; mOpmerkingen is passed so the
        /// extractor can record the read problem. For example, zones of 62.5 and 48.3 m² give 110.8
        /// before AfrondenOpp.
        /// </summary>
        private double BepaalAg()
        {
            double Agebouw = 0;
            foreach (Guid rekenZoneId in GeefRekenzones())
            {
                double opp = 0;

                // Only zones with a positive usable floor area contribute. The sum is rounded as a
                // floor area.
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, rekenZoneId, "gebruiksoppervlakte", out opp, mOpmerkingen))
                {
                    if (opp > 0)
                    {
                        Agebouw = Agebouw + opp;
                    }
                }
            }

            return Agebouw.AfrondenOpp();
        }

        /// <summary>
        /// Counts the units sharing the calculation zone. For example, a zone with two dwelling
        /// subzones in an apartment building of 3 and 4 units gives 1 + 3 + 4 = 8, and a zone
        /// without such subzones gives 1.
        /// </summary>
        private int BepaalAantalWooneenheden(Guid RekenzoneId)
        {
            int AantalWooneenheden = 1;
            foreach (Guid subRuimte in Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId))
            {
                if (RegelgevingDataExtractor.IsWoonfunctieGelegenInWoongebouw(Gebouwmodel, subRuimte))
                {
                    int aantal = 0;
                    // The count starts at 1 and each dwelling subzone in an apartment building
                    // adds its own number of units.
                    if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, subRuimte, "aantal wooneenheden", out aantal))
                    {
                        AantalWooneenheden += aantal;
                    }
                }
            }
            return AantalWooneenheden;
        }

        /// <summary>
        /// Collective means the system's "individueel systeem" property reads false; heating, tap
        /// water, auxiliary energy and micro-CHP all use this one test.
        /// </summary>
        private Boolean IsSysteemCollectief(Guid SysteemId)
        {
            Boolean individueel = true;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "individueel systeem", out individueel);
            return !individueel;
        }

        /// <summary>
        /// Returns true only when a declared efficiency is usable, and the out value is then that
        /// efficiency. Callers store the negation in their ...Forfaitair result fields, which the
        /// report turns into "eigen opgave" for a declared value and "forfaitair" for a table
        /// value.
        /// </summary>
        private Boolean GeefOpwekkingsrendement(Guid OpwekkerId, Boolean bVerwarming, out double Nopw)
        {
            Nopw = 0;
            bool Geverifieerd = false;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "gelijkwaardigheidsverklaring", out Geverifieerd);
            if (Geverifieerd)
            {
                // The value "…reken" is tried first and the plain property second. True is only
                // returned with an equivalence statement and a positive efficiency.
                string eigenschap = "opwekkingsrendement " + (bVerwarming ? "verwarming" : "tapwater") + " reken";
                if (!RegelgevingDataExtractor.GeefRendement(Gebouwmodel, OpwekkerId, eigenschap, out Nopw))
                {
                    eigenschap = "opwekkingsrendement " + (bVerwarming ? "verwarming" : "tapwater");
                    RegelgevingDataExtractor.GeefRendement(Gebouwmodel, OpwekkerId, eigenschap, out Nopw);
                }
                if (Nopw > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Computes the heating consumption Qrv. Heat loss and gains give the net heating demand,
        /// reduced by any conservatory saving; the system efficiency turns that into gross demand;
        /// the generator efficiency, blended with a non-preferent generator when present, and the
        /// pilot-flame losses then give Qrv. It fills mResultaat.Verwarming throughout and hands
        /// back SysteemId, the gross demand and the coverage ratio for auxiliary energy and
        /// micro-CHP.
        /// </summary>
        private double BerekenRuimteverwarming(double Htr_nglas, double Htr_glas_verw, double Htr_glas_onverw, Boolean Warmtepompboiler, out Guid SysteemId, out double Qbeh_verw_bruto, out double dverw)
        {
            // The out values are set first so an early return still leaves zeros for the callers
            // that use them.
            Qbeh_verw_bruto = 0;
            dverw = 0;

            // A new heating part replaces the one from the previous run, so fields not set below
            // keep that new object's defaults.
            mResultaat.Verwarming = new EPAResultaatVerwarming();

            Guid rekenzoneId = GeefRekenzone();
            SysteemId = RegelgevingDataExtractor.GeefVerwarmingsysteem(Gebouwmodel, rekenzoneId);
            Guid opwekkerId;
            Guid nietPreferentId;
            Guid distributieId;
            Guid afgifteId;
            // When the system's component ids cannot be resolved, heating contributes nothing: Qrv
            // is 0, SysteemId is still handed back, and the heat-loss, gain and conservatory steps
            // below never run, which also leaves the ventilation and dwelling-type results
            // unfilled.
            if (!RegelgevingDataExtractor.BepaalSysteemIdsVerwarming(Gebouwmodel, SysteemId, out opwekkerId, out nietPreferentId, out distributieId, out afgifteId))
            {
                return 0;
            }

            // Individual systems keep individueelBemeterd true; only collective systems look at
            // the metering text of the delivery part.
            Boolean collectief = IsSysteemCollectief(SysteemId);
            Boolean individueelBemeterd = true;
            if (collectief)
            {
                individueelBemeterd = IsIndividueelBemeterd(afgifteId);
            }

            VerwarmingToestelEnum werkelijkeOpwekker;
            // refOpwekker is the device the tables are read for and werkelijkeOpwekker the device
            // as described in the model; they differ for local heaters, which are calculated as a
            // CR boiler.
            VerwarmingToestelEnum refOpwekker = BepaalVerwarmingToestel(opwekkerId, collectief, out werkelijkeOpwekker);

            mResultaat.Verwarming.PreferentToestel = refOpwekker;

            // The supply-temperature class selects both the pipe-loss fraction below and the
            // Tabel19 efficiency of the generators.
            OntwerpaanvoertempEnum aanvoertemp = BepaalAanvoerTemperatuur(opwekkerId);

            Boolean VentilatieInclWTW;
            // This is the only call path for the ventilation loss, so the ventilation and
            // dwelling-type fields of the result are filled from here.
            double Qtot = BerekenWarmteverliesTotaal(Htr_nglas, Htr_glas_verw, Htr_glas_onverw, Warmtepompboiler, out VentilatieInclWTW);
            double Qint = BerekenWarmtewinstTotaal();
            // The ratio y of gains to losses sets the utilisation factor nb for the gains.
            double nb = Formules.Standaard.Bereken_Nb(Formules.Standaard.Bereken_y(Qint, Qtot));
            Boolean Bijgebouw;
            // Bijgebouw comes back true when the saving spaces are balcony enclosures; it selects
            // the higher cap below.
            double Serre = BerekenWarmtewinstSerre(VentilatieInclWTW, out Bijgebouw);

            if (Serre > 0)
            {
                // The conservatory saving is capped at 25 % of the heating demand without
                // conservatory, or 50 % for a balcony enclosure. For example, with Qstook 20000 MJ
                // and a balcony, at most 10000 MJ is saved.
                double Qstook = Formules.Standaard.Bereken_Qstook(Qtot, nb, Qint, 0);
                double maxbespaar = 0.25;
                if (Bijgebouw)
                {
                    maxbespaar = 0.5;
                }
                double maxbesparing = maxbespaar * Qstook;
                if (Serre > maxbesparing)
                {
                    Serre = maxbesparing;
                }
                mResultaat.Verwarming.BesparingSerre = Serre;
            }
            // When there is no saving, Serre is 0 and this equals the uncapped net demand that was
            // used for the cap.
            double Qstook_serre = Formules.Standaard.Bereken_Qstook(Qtot, nb, Qint, Serre);

            double nsys_max = Constanten.nsys_max;
            double rb = Constanten.rb;
            int bertab25 = 0;
            // bertab25 is 1 for individual systems and for collective systems with individual
            // metering.
            if (individueelBemeterd)
            {
                bertab25 = 1;
            }

            // The pipe-loss fraction depends on the design supply temperature: 0.06 above 55 °C,
            // 0.04 up to 55 °C and 0.02 up to 35 °C.
            double ror = 0.06;
            if (aanvoertemp == OntwerpaanvoertempEnum.KleinerGelijk55)
            {
                ror = 0.04;
            }
            else if (aanvoertemp == OntwerpaanvoertempEnum.KleinerGelijk35)
            {
                ror = 0.02;
            }
            double factorOR = 1;
            Boolean OR = true;
            Boolean Isolatie = false;
            if (HeeftGeisoleerdeLeidingen(distributieId, out OR))
            {
                Isolatie = true;
                // Insulated pipes halve the pipe-loss fraction, and a collective system multiplies
                // it by 1.5.
                factorOR = 0.5;
            }
            double factorOtherHE = 1;
            if (collectief)
            {
                factorOtherHE = 1.5;
            }
            double rorVerrekend = Formules.Standaard.Bereken_ror(ror, factorOR, factorOtherHE);

            // bertab26 is 1 when the distribution has pipes in unheated spaces; local distribution
            // sets OR to false.
            int bertab26 = 0;
            if (OR)
            {
                bertab26 = 1;
            }

            double Nsys = 0;

            // For an unknown generator or local electric heating, the system efficiency is fixed
            // at 1.
            if (refOpwekker == VerwarmingToestelEnum.Onbekend || refOpwekker == VerwarmingToestelEnum.LokaleElektrischeVerwarming)
            {
                Nsys = 1;
            }
            else
            {
                Nsys = Formules.Standaard.Bereken_Nsys(nsys_max, rb, bertab25, rorVerrekend, bertab26);
            }
            // The gross heating demand is derived from the net demand and Nsys; this value is also
            // what the coverage ratio and the micro-CHP step use.
            Qbeh_verw_bruto = Formules.Standaard.Bereken_Qbeh_verw_bruto(Qstook_serre, Nsys);

            double Qdistr = Tabel25.GeefBijdrage(0);
            // The pilot-flame loss depends on the generator type: a CR boiler always has one, a VR
            // boiler only when its property says so, and other types none.
            double Qwaakvlam = Tabel26.GeefQwaakvlam(HeeftWaakvlam(opwekkerId, refOpwekker));

            // Third-party heat supply takes precedence over the collective/individual split; the
            // chosen type also drives the Tabel19 lookup and the carrier code below.
            VerwarmingTypeEnum rekentype;
            if (IsWarmteleveringDerden(opwekkerId))
            {
                rekentype = VerwarmingTypeEnum.WarmteLeveringdDoorDerden;
            }
            else if (!collectief)
            {
                rekentype = VerwarmingTypeEnum.Individueel;
            }
            else
            {
                rekentype = VerwarmingTypeEnum.Collectief;
            }
            mResultaat.Verwarming.PreferentTypeVerwarming = rekentype;

            // binnen defaults to true and is only read for a real generator, not for an unknown
            // device or local electric heating; it selects the efficiency for the generator's
            // position, which the report labels "binnen thermische schil".
            Boolean binnen= true;
            if (werkelijkeOpwekker != VerwarmingToestelEnum.Onbekend && werkelijkeOpwekker != VerwarmingToestelEnum.LokaleElektrischeVerwarming)
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, opwekkerId, "binnen epc begrenzing", out binnen);
            }

            double nopw = 0;
            // A declared efficiency under an equivalence statement replaces the table value;
            // otherwise Tabel19 is read with the calculation type, reference device, supply
            // temperature and position.
            Boolean opwForfaitair = GeefOpwekkingsrendement(opwekkerId, true, out nopw);
            if (!opwForfaitair)
            {
                nopw = Tabel19.GeefOpwekkingsrendement(rekentype, refOpwekker, aanvoertemp, binnen);
            }

            double vermogen = 0;
            // The generator power is read in watts and stored in kW. When it cannot be read,
            // vermogen stays 0, which later makes the coverage ratio 0.
            if (RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, opwekkerId, "nominaal vermogen", out vermogen))
            {
                vermogen /= 1000.0;
                mResultaat.Verwarming.PreferentVermogen = vermogen;
            }

            double nopwVerrekend = nopw;

            // A non-preferent generator blends its efficiency with the preferent one through the
            // coverage ratio of the preferent power.
            if (nietPreferentId != Guid.Empty)
            {
                String gasverbruik = String.Empty;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, nietPreferentId, "energiedrager", out gasverbruik);
                // Any carrier text containing "gas", in any letter case, counts as gas for the
                // individual non-preferent table.
                Boolean gas = (gasverbruik.ToLower().Contains("gas"));
                VerwarmingToestelEnum werkelijk;
                VerwarmingToestelEnum nietprefOpwekker = BepaalVerwarmingToestel(nietPreferentId, collectief, out werkelijk);
                double vermogen_NietPref = 0;
                if (RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, nietPreferentId, "nominaal vermogen", out vermogen_NietPref))
                {
                    vermogen_NietPref /= 1000.0;
                }
                // For an individual system the coverage ratio uses one dwelling; for a collective
                // one the count comes from the climate zone, not from BepaalAantalWooneenheden.
                int AantalWoningen = 1;
                if (collectief)
                {
                    Guid ZoneId = GeefKlimatiseringszone();
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ZoneId, "aantal wooneenheden", out AantalWoningen);
                    // Collective systems count at least one dwelling, so the beta calculation
                    // never divides by zero or a negative number.
                    if (AantalWoningen <= 1)
                    {
                        AantalWoningen = 1;
                    }
                }
                // dverw is only computed here, so without a non-preferent generator it stays 0 and
                // the micro-CHP step later receives 0 as coverage ratio.
                dverw = BepaalDekkingsgraad(collectief, vermogen, Qbeh_verw_bruto, AantalWoningen);
                double nopwnietpref = 0;
                Boolean opwForfaitairnietpref = GeefOpwekkingsrendement(nietPreferentId, true, out nopwnietpref);
                // Without a declared value, collective systems read Tabel19 with the non-preferent
                // device, while individual ones use Tabel21 with only the gas flag and position.
                if (!opwForfaitairnietpref)
                {
                    if (collectief)
                    {
                        nopwnietpref = Tabel19.GeefOpwekkingsrendement(rekentype, nietprefOpwekker, aanvoertemp, binnen);
                    }
                    else
                    {
                        nopwnietpref = Tabel21.GeefRendementNietPreferentToestel(gas, binnen);
                    }
                }
                // The blended value replaces nopw in Qrv; nopw itself stays in the result as the
                // preferent efficiency.
                nopwVerrekend = Formules.Standaard.Bereken_Nopw_verw(dverw, nopw, nopwnietpref);

                mResultaat.Verwarming.NietPreferenteOpwekker = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, nietPreferentId);
                // The calculation type text is only stored when it differs from the real device,
                // so the report adds "Er wordt gerekend met" only in that case.
                if (nietprefOpwekker != werkelijk)
                {
                    mResultaat.Verwarming.NietPreferentRekenType = nietprefOpwekker.ToStringNL();
                }
                mResultaat.Verwarming.NietPreferentRendement = nopwnietpref;
                mResultaat.Verwarming.NietPreferentRendementForfaitair = !opwForfaitairnietpref;
                mResultaat.Verwarming.NietPreferentType = werkelijk.ToStringNL();
                mResultaat.Verwarming.NietPreferentToestel = werkelijk;
                mResultaat.Verwarming.NietPreferentVermogen = vermogen_NietPref;

                Qwaakvlam += Tabel26.GeefQwaakvlam(HeeftWaakvlam(nietPreferentId, nietprefOpwekker));
            }

            // Qrv combines gross demand, distribution contribution, the blended generator
            // efficiency and the pilot-flame losses of both generators.
            double Qrv = Formules.Standaard.Bereken_Qrv(Qbeh_verw_bruto, Qdistr, nopwVerrekend, Qwaakvlam);

            mResultaat.Verwarming.IndividueelBemeterd = individueelBemeterd;
            mResultaat.Verwarming.IndividueelSysteem = !collectief;
            mResultaat.Verwarming.LeidingenOR = OR;
            mResultaat.Verwarming.LeidingIsolatie = Isolatie;
            mResultaat.Verwarming.OptimaleRegeling = false;
            // A blank text makes the report leave out the position row for heat pumps, because
            // MaakTabelVerwarming skips blank values.
            if (werkelijkeOpwekker == VerwarmingToestelEnum.WarmtepompBodem || werkelijkeOpwekker == VerwarmingToestelEnum.WarmtepompGrondwater || werkelijkeOpwekker == VerwarmingToestelEnum.WarmtepompLucht)
            {
                mResultaat.Verwarming.PreferentBinnen = " ";
            }
            else
            {
                mResultaat.Verwarming.PreferentBinnen = binnen.ToStringNL();
            }
            mResultaat.Verwarming.PreferentDekkingsgraad = dverw;
            mResultaat.Verwarming.PreferenteOpwekker = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, opwekkerId);
            mResultaat.Verwarming.PreferentRendement = nopw;
            mResultaat.Verwarming.PreferentRendementForfaitair = !opwForfaitair;
            mResultaat.Verwarming.PreferentTemperatuur = aanvoertemp.ToStringNL();
            mResultaat.Verwarming.PreferentType = werkelijkeOpwekker.ToStringNL();
            if (werkelijkeOpwekker != refOpwekker)
            {
                mResultaat.Verwarming.PreferentRekenType = refOpwekker.ToStringNL();
            }
            // This writes the power again, with the same value as before or with 0 when the power
            // could not be read.
            mResultaat.Verwarming.PreferentVermogen = vermogen;
            mResultaat.Verwarming.Opwekkingsrendement = nopwVerrekend;
            mResultaat.Verwarming.Systeem = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SysteemId);
            mResultaat.Verwarming.Systeemrendement = Nsys;
            mResultaat.Verwarming.VerbruikTotaal = Qrv;

            // Energy carrier code: 0 is gas, 1 is electricity (local electric or any heat pump in
            // the enum range between air and ground), and 2 is heat supplied by third parties.
            Int32 eenheid = 0;
            if (rekentype == VerwarmingTypeEnum.WarmteLeveringdDoorDerden)
            {
                eenheid = 2;
            }
            else if (werkelijkeOpwekker == VerwarmingToestelEnum.LokaleElektrischeVerwarming || (werkelijkeOpwekker >= VerwarmingToestelEnum.WarmtepompLucht && werkelijkeOpwekker <= VerwarmingToestelEnum.WarmtepompBodem))
            {
                eenheid = 1;
            }
            else
            {
                eenheid = 0;
            }
            // All three formulas receive the same carrier code and Qrv, so each can produce its
            // own carrier's share of the heating consumption.
            mResultaat.Verwarming.VerbruikElektra = Formules.Standaard.Bereken_Qrv_el(eenheid, Qrv, Constanten.Nel, Constanten.Hel);
            mResultaat.Verwarming.VerbruikGas = Formules.Standaard.Bereken_Qrv_gas(eenheid, Qrv, Constanten.Hgas);
            mResultaat.Verwarming.VerbruikWarmte = Formules.Standaard.Bereken_Qrv_warmte(eenheid, Qrv);

            return Qrv;
        }

        /// <summary>
        /// Total heat loss is transmission plus ventilation over the heating season, with a fixed
        /// indoor temperature of 18 °C, the same value the report lists as an assumption; outdoor
        /// temperature and season length come from Tabel1.
        /// </summary>
        private double BerekenWarmteverliesTotaal(double Htr_nglas, double Htr_glas_verw, double Htr_glas_onverw, Boolean Warmtepompboiler, out Boolean VentilatieInclWTW)
        {
            double Ti = 18;
            double Te = Tabel1.Te;
            double tstook = Tabel1.Tstook;

            double Htransmissie = Formules.Standaard.Bereken_Htransmissie(Htr_nglas, Htr_glas_verw, Htr_glas_onverw);
            double Qtr = Formules.Standaard.Bereken_Qtransmissie(Htransmissie, Ti, Te, tstook);
            double Qventilatie = BerekenVentilatieverlies(Ti, Te, tstook, Warmtepompboiler, out VentilatieInclWTW);
            return Formules.Standaard.Bereken_Qverlies(Qtr, Qventilatie);
        }

        /// <summary>
        /// Walks every construction of every counted room, classifies its boundary and adds its
        /// parts to the loss area and to the glazed or non-glazed transmission coefficient. It also
        /// collects the floor areas of the result. Because the result lists are appended to, it
        /// must run once per calculation, after mResultaat is recreated.
        /// </summary>
        private void BepaalVerliezen(out double Averlies, out double Htr_nglas, out double Htr_glas_verw, out double Htr_glas_onverw)
        {
            Averlies = 0;
            Htr_nglas = 0;
            Htr_glas_verw = 0;
            Htr_glas_onverw = 0;
            // Attics already handled, so an attic bordering several rooms is reduced to one part
            // only once.
            DhBasisGuidLijst addedZolderInstanties = new DhBasisGuidLijst();
            foreach (Guid Ruimte in GeefRuimtes())
            {
                foreach (Guid ConstructieId in mGebouwmodel.GeefRuimteConstructies(Ruimte))
                {
                    if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, ConstructieId))
                    {
                        BegrenzingTypeEnum begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, Ruimte, ConstructieId);
                        // Constructions with an unknown boundary add neither loss area nor floor
                        // area.
                        if (begrenzing != BegrenzingTypeEnum.Onbekend)
                        {
                            List<double> opp_deel = new List<double>();
                            List<double> Uwaarde_deel = new List<double>();
                            List<Boolean> BevatGlas = new List<bool>();
                            int tel = 0;
                            // For a ground boundary only the attic route is tried: without an
                            // attic, or when the attic was already counted, tel stays 0 and the
                            // construction adds no loss area.
                            if (begrenzing == BegrenzingTypeEnum.BuitenGrond)
                            {
                                Guid zolderId = RegelgevingDataExtractor.GeefOnverwarmdeZolder(Gebouwmodel, Ruimte, ConstructieId);
                                // Each unheated attic is counted once, even when several rooms
                                // border it, and is afterwards treated as bordering outside air.
                                if (zolderId != Guid.Empty && !addedZolderInstanties.Contains(zolderId))
                                {
                                    double opp;
                                    double u;
                                    tel = BepaalAUZolder(ConstructieId, zolderId, out opp, out u);
                                    opp_deel.Add(opp);
                                    Uwaarde_deel.Add(u);
                                    BevatGlas.Add(false);
                                    // After the attic is reduced to one part, the reduction and
                                    // weighting factors below are taken for outside air.
                                    begrenzing = BegrenzingTypeEnum.BuitenLucht;
                                    addedZolderInstanties.Add(zolderId);
                                }
                            }
                            else
                            {
                                tel = BepaalAUOnderdelen(ConstructieId, begrenzing, out opp_deel, out Uwaarde_deel, out BevatGlas);
                            }
                            // tel is the number of aligned entries in the three lists, so index i
                            // refers to the same part in each list.
                            for (int i = 0; i < tel; i++)
                            {
                                // Formule 1: rekenregels methode A voor onverwarmde ruimten
                                double Ri = Tabel8.GeefReductiefactor(begrenzing);
                                // Formule 6: Transmissiecoefficient
                                double hulp = Tabel9.GeefWeegfactor(begrenzing, Uwaarde_deel[i]);
                                // The loss area is weighted by the reduction factor of the
                                // boundary type. The transmission coefficient instead uses the
                                // Tabel9 weighting factor.
                                Averlies = Averlies + (Ri * opp_deel[i]);
                                // Glass parts feed the glazed coefficient and all others the
                                // non-glazed one; the split is kept for the transmission formula.
                                if (BevatGlas[i])
                                {
                                    Htr_glas_verw += hulp * opp_deel[i] * Uwaarde_deel[i];
                                }
                                else
                                {
                                    Htr_nglas += hulp * opp_deel[i] * Uwaarde_deel[i];
                                }
                            }

                            // The element list is read again here, independent of the part lists,
                            // so floor area is collected even when the construction added no loss
                            // parts.
                            DhBasisGuidLijst lijstBouwdelen = new DhBasisGuidLijst();
                            lijstBouwdelen = Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(ConstructieId);
                            // Floor area is only collected when the construction belongs to
                            // exactly one building element.
                            if (lijstBouwdelen.Count == 1)
                            {
                                Guid BouwdeelId = lijstBouwdelen[0];
                                if (RegelgevingDataExtractor.IsBeganeGrondvloer(Gebouwmodel, BouwdeelId) || RegelgevingDataExtractor.IsVerdiepingsvloer(Gebouwmodel, BouwdeelId) || RegelgevingDataExtractor.IsVloer(Gebouwmodel, BouwdeelId))
                                {
                                    double opp = 0;
                                    RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, ConstructieId, out opp);
                                    if (opp > 0)
                                    {
                                        mResultaat.Vloeroppervlakte += opp;
                                        // Ground-floor area is part of the total floor area: a
                                        // ground floor adds to both totals.
                                        if (RegelgevingDataExtractor.IsBeganeGrondvloer(Gebouwmodel, BouwdeelId))
                                        {
                                            mResultaat.OppervlakteBeganeGrond += opp;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reduces an unheated attic to a single equivalent part for the floor it sits above. Its
        /// constructions are split into a sloped group, a flat part and other parts (steep walls),
        /// each kept as summed area and summed area × U. The return value is the number of parts
        /// produced, 1 or 0, and the part is also added to the result's construction list.
        /// </summary>
        private int BepaalAUZolder(Guid ZoldervloerId, Guid OnverwarmdeZolderId, out double Oppervlakte, out double UWaarde)
        {
            Oppervlakte = 0;
            UWaarde = 0;
            double opp_dak_hellend = 0;
            double opp_dak_plat = 0;
            double opp_overig = 0;
            double U_dak_hellend = 0;
            double U_dak_plat = 0;
            double U_overig = 0;

            foreach (Guid ConstructieId in mGebouwmodel.GeefRuimteConstructies(OnverwarmdeZolderId))
            {
                double opp = 0;
                // Area, boundary and element list are read for each attic construction;
                // constructions with zero or several elements are left out of all sums.
                RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, ConstructieId, out opp);
                BegrenzingTypeEnum begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, OnverwarmdeZolderId, ConstructieId);
                DhBasisGuidLijst lijstBouwdelen = new DhBasisGuidLijst();
                lijstBouwdelen = Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(ConstructieId);

                if (lijstBouwdelen.Count == 1)
                {
                    Guid BouwdeelId = lijstBouwdelen[0];
                    double uw;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "Rc-waarde", out uw);
                    double U;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "U-waarde", out U);
                    double helling;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "hellingshoek", out helling);
                    // A stored U-value is preferred; when it is missing and an Rc is present, U is
                    // derived with the attic's own surface resistance for a ground boundary.
                    if (U <= 0 && uw > 0)
                    {
                        U = BepaalUWaarde(BouwdeelId, begrenzing, uw, true);
                    }
                    if (RegelgevingDataExtractor.IsDak(Gebouwmodel, BouwdeelId))
                    {
                        // Roofs always go to the sloped group, whatever their angle.
                        opp_dak_hellend += opp;
                        U_dak_hellend += opp * U;
                    }
                    else if (RegelgevingDataExtractor.IsVerdiepingsvloer(Gebouwmodel, BouwdeelId) || RegelgevingDataExtractor.IsVloer(Gebouwmodel, BouwdeelId))
                    {
                        // Floors with a ground boundary form the flat part, used as the floor term
                        // of the combination; other floors join the sloped group.
                        if (begrenzing == BegrenzingTypeEnum.BuitenGrond)
                        {
                            opp_dak_plat += opp;
                            U_dak_plat += opp * U;
                        }
                        else
                        {
                            opp_dak_hellend += opp;
                            U_dak_hellend += opp * U;
                        }
                    }
                    else if (helling > 75)
                    {
                        opp_overig += opp;
                        U_overig += opp * U;
                    }
                    else
                    {
                        opp_dak_hellend += opp;
                        U_dak_hellend += opp * U;
                    }
                }
            }

            // The attic is only taken into account when it has both a floor toward the heated
            // space and a roof. Otherwise 0 parts are returned and the ceiling adds nothing to the
            // losses.
            if (U_dak_plat > 0 && U_dak_hellend > 0)
            {
                // The equivalent part gets the roof-and-wall area; the flat part's area only
                // enters through its summed A·U.
                Oppervlakte = opp_dak_hellend + opp_overig;
                // The sloped roof and walls (summed A·U) and the flat attic floor (summed A·U) are
                // combined in series over the roof-and-wall area. For example, with 50 m² of roof
                // at a summed A·U of 20 and a summed floor A·U of 40, the result is 1/(50/20 +
                // 50/40) = 0.267 W/m²K.
                UWaarde = 1 / ((opp_dak_hellend + opp_overig) / (U_dak_hellend + U_overig) + (opp_dak_hellend + opp_overig) / U_dak_plat);
                string naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, ZoldervloerId);
                EPAResultaatConstructie constructie = new EPAResultaatConstructie();
                constructie.Naam = naam;
                constructie.Oppervlakte = Oppervlakte;
                constructie.Uwaarde = UWaarde;
                constructie.Begrenzing = "onverwarmde zolder";
                constructie.BegrenzingType = BegrenzingTypeEnum.Zolder;
                mResultaat.Constructies.Add(constructie);

                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Turns one calculation construction into parts of area, U-value and glazing flag,
        /// returned as three aligned lists whose length is the return value. A frame is either
        /// taken whole or split into its sub-parts; any other element becomes one part with a
        /// U-value from its Rc. Each part also goes into the result's construction or frame lists
        /// for the report.
        /// </summary>
        private int BepaalAUOnderdelen(Guid ConstructieId, BegrenzingTypeEnum Begrenzing, out List<double> Oppervlaktes, out List<double> UWaardes, out List<Boolean> IsGlas)
        {
            Oppervlaktes = new List<double>();
            UWaardes = new List<double>();
            IsGlas = new List<Boolean>();

            double opp = 0;
            RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, ConstructieId, out opp);
            // A zero area is reported but does not stop the method: a frame can still contribute
            // through the areas of its own sub-parts.
            if (opp <= 0)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Rekenconstructie heeft geen oppervlakte", cEpaNaam, "Bepaling verliesoppervlakte", ConstructieId, " ", " "));
            }
            DhBasisGuidLijst lijstBouwdelen = new DhBasisGuidLijst();
            lijstBouwdelen = Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(ConstructieId);
            // Only a construction with exactly one element is processed; zero elements give a
            // warning and several give an error, and both cases return 0 parts.
            if (lijstBouwdelen.Count == 1)
            {
                Guid BouwdeelId = lijstBouwdelen[0];
                String bouwdeelNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, BouwdeelId);
                String constructieNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, ConstructieId);

                double uw = 0;
                double Aglas = 0;
                String orientatieStr;
                // The orientation of the construction is copied onto every part so the report can
                // group them.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ConstructieId, "oriëntatie", out orientatieStr);
                OrientatieEnum orientatie = global::Regelgeving.Enumeratie.VanStringNaarOrientatie(orientatieStr);

                if (RegelgevingDataExtractor.IsKozijn(Gebouwmodel, BouwdeelId))
                {
                    double Uk = 0;
                    double zta = 0;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "U-waarde", out Uk);
                    // When the frame itself has a U-value, it is entered as one part with that
                    // value and its sub-parts are only listed. Otherwise every door, profile,
                    // glass and panel part with an area and a U-value is entered separately.
                    Boolean Binnen = (opp > 0 && Uk > 0);
                    // Parts found in a split frame are gathered here and attached to the frame
                    // entry in the report instead of being listed on their own.
                    List<EPAResultaatConstructie> glasvlakken = new List<EPAResultaatConstructie>();
                    DhBasisGuidLijst onderdelen = new DhBasisGuidLijst();
                    // Sub-parts are collected over every relation name of the frame, so doors,
                    // profiles, glass and panels are found whatever relation holds them.
                    foreach (String relatieNaam in Gebouwmodel.GeefInstantieRelatieNamen(BouwdeelId))
                    {
                        onderdelen.AddRange(Gebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId, relatieNaam));
                    }

                    foreach (Guid constructie in onderdelen)
                    {
                        Boolean glas = false;
                        double oppKozijn = 0;
                        double Uwaarde = 0;
                        double zta2 = 0;
                        // Each sub-part type reads its own area and U properties; a sub-part of
                        // any other type keeps area 0 and is skipped below.
                        if (RegelgevingDataExtractor.IsDeur(Gebouwmodel, constructie))
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, constructie, "oppervlakte", out oppKozijn);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, constructie, "U-waarde", out Uwaarde);
                            glas = false;
                        }
                        else if (RegelgevingDataExtractor.IsKozijnprofiel(Gebouwmodel, constructie))
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, constructie, "oppervlakte", out oppKozijn);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, constructie, "U-waarde", out Uwaarde);
                            glas = false;
                        }
                        else if (RegelgevingDataExtractor.IsGlasvlak(Gebouwmodel, constructie))
                        {
                            // Glass uses its daylight area, and every glass area is added to Aglas
                            // whether or not the frame is split.
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, constructie, "daglichtoppervlakte", out oppKozijn);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, constructie, "U-waarde", out Uwaarde);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, constructie, "ZTA waarde", out zta2);
                            Aglas = Aglas + oppKozijn;
                            glas = true;
                            // The frame records the lowest positive ZTA among glass panes that
                            // have an area.
                            if (oppKozijn > 0 && (zta <= 0 || (zta2 > 0 && zta2 < zta)))
                            {
                                zta = zta2;
                            }
                        }
                        else if (RegelgevingDataExtractor.IsPaneel(Gebouwmodel, constructie))
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, constructie, "oppervlakte", out oppKozijn);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, constructie, "Rc-waarde", out uw);
                            // A panel's U comes from its Rc with the construction's boundary; a
                            // missing Rc gives U 0 plus an error note, so the panel is skipped.
                            Uwaarde = BepaalUWaarde(constructie, Begrenzing, uw, false);
                            glas = false;
                        }
                        // Sub-parts are only entered for a split frame; with a whole-frame U-value
                        // they add nothing to the losses.
                        if (!Binnen && oppKozijn > 0 && Uwaarde > 0)
                        {
                            Oppervlaktes.Add(oppKozijn);
                            UWaardes.Add(Uwaarde);
                            IsGlas.Add(glas);
                            EPAResultaatConstructie glasvlak = new EPAResultaatConstructie();
                            glasvlak.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, constructie);
                            glasvlak.Oppervlakte = oppKozijn;
                            glasvlak.Uwaarde = Uwaarde;
                            glasvlak.RCwaarde = uw;
                            // Each part keeps its own ZTA, while the whole-frame entry keeps the
                            // lowest one found.
                            glasvlak.ZTAwaarde = zta2;
                            glasvlak.Begrenzing = Begrenzing.ToStringNL();
                            glasvlak.BegrenzingType = Begrenzing;
                            glasvlak.Orientatie = orientatie;
                            glasvlakken.Add(glasvlak);
                        }
                    }
                    // A frame whose glass covers more than 60 % of its area is booked as glass.
                    // For example, 3 m² of glass in a 4 m² frame gives 0.75. The value is only
                    // used when Binnen holds, which already requires opp > 0.
                    Boolean Bijgebouw = (Aglas / opp > 0.6);
                    if (Binnen)
                    {
                        Oppervlaktes.Add(opp);
                        UWaardes.Add(Uk);
                        // The glazing flag of a whole frame depends on its glass share, so the
                        // frame lands in the glazed or the non-glazed coefficient accordingly.
                        IsGlas.Add(Bijgebouw);
                        EPAResultaatConstructie kozijn = new EPAResultaatConstructie();
                        kozijn.Naam = constructieNaam + " - " + bouwdeelNaam;
                        kozijn.Oppervlakte = opp;
                        kozijn.Uwaarde = Uk;
                        kozijn.ZTAwaarde = zta;
                        kozijn.Begrenzing = Begrenzing.ToStringNL();
                        kozijn.BegrenzingType = Begrenzing;
                        kozijn.Orientatie = orientatie;
                        mResultaat.Constructies.Add(kozijn);
                    }
                    else
                    {
                        // A split frame is reported as a frame entry holding its parts; its own
                        // area is shown, but only the parts count for the losses.
                        EPAResultaatKozijn kozijn = new EPAResultaatKozijn();
                        kozijn.Naam = bouwdeelNaam;
                        kozijn.Oppervlakte = opp;
                        kozijn.Orientatie = orientatie;
                        kozijn.Constructies = glasvlakken;
                        mResultaat.Kozijnen.Add(kozijn);
                    }
                }
                else
                {
                    // A non-frame element does not read a stored U-value; its U is always derived
                    // from its Rc.
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "Rc-waarde", out uw);
                    double Uwaarde = BepaalUWaarde(BouwdeelId, Begrenzing, uw, false);
                    // Both area and U must be positive, otherwise the element adds no part; a
                    // missing Rc has already produced an error note at that point.
                    if (opp > 0 && Uwaarde > 0)
                    {
                        Oppervlaktes.Add(opp);
                        UWaardes.Add(Uwaarde);
                        IsGlas.Add(false);
                        EPAResultaatConstructie constructie = new EPAResultaatConstructie();
                        constructie.Naam = constructieNaam + " - " + bouwdeelNaam;
                        constructie.Oppervlakte = opp;
                        constructie.Uwaarde = Uwaarde;
                        constructie.RCwaarde = uw;
                        constructie.Begrenzing = Begrenzing.ToStringNL();
                        constructie.BegrenzingType = Begrenzing;
                        constructie.Orientatie = orientatie;
                        mResultaat.Constructies.Add(constructie);
                    }
                }
            }
            else if (lijstBouwdelen.Count == 0)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, "Rekenconstructie bevat geen bouwdelen", "", "Bepaling verliesoppervlakte", ConstructieId, " ", " "));
            }
            else
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Rekenconstructie bevat meer dan één bouwdeel", "", "Bepaling verliesoppervlakte", ConstructieId, " ", " "));
            }
            return Oppervlaktes.Count;
        }

        /// <summary>
        /// Overload that reads the Rc itself and uses the normal outer surface resistance for the
        /// boundary.
        /// </summary>
        private double BepaalUWaarde(Guid InstantieId, BegrenzingTypeEnum Begrenzing)
        {
            double RcWaarde = 0;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, InstantieId, "Rc-waarde", out RcWaarde);
            return BepaalUWaarde(InstantieId, Begrenzing, RcWaarde, false);
        }

        /// <summary>
        /// Derives U from Rc with the inner surface resistance from Constanten and the outer one
        /// from Tabel10 for the boundary type; IsOnverwarmdeZolder only changes the outer one for
        /// ground boundaries.
        /// </summary>
        private double BepaalUWaarde(Guid InstantieId, BegrenzingTypeEnum Begrenzing, double RcWaarde, Boolean IsOnverwarmdeZolder)
        {
            double uwaarde = 0;
            // A missing or non-positive Rc gives U = 0 and an error note, so the part is skipped
            // by the callers that require U > 0.
            if (RcWaarde <= 0)
            {
                String bouwdeelNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, InstantieId);
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Geen geldige Rc-waarde bij " + bouwdeelNaam, cEpaNaam, "Bepaling transmissieverlies", InstantieId, " ", " "));
            }
            else
            {
                double Ri = Constanten.Ri;
                double Re = 0;
                // For a ground boundary reached through an unheated attic, the attic's surface
                // resistance is used instead of the ground one.
                if (Begrenzing == BegrenzingTypeEnum.BuitenGrond && IsOnverwarmdeZolder)
                {
                    Re = Tabel10.GeefRe(BegrenzingTypeEnum.Zolder);
                }
                else
                {
                    Re = Tabel10.GeefRe(Begrenzing);
                }
                uwaarde = Formules.Standaard.Bereken_Uwaarde(Formules.Standaard.Bereken_Rl(Ri, RcWaarde, Re));
            }
            return uwaarde;
        }

        /// <summary>
        /// Computes the ventilation heat loss from air leakage, required ventilation and any heat
        /// recovery of the zone's ventilation system, and records the ventilation and dwelling-type
        /// results. HeeftWTW reports whether heat recovery was found, which the conservatory step
        /// uses to pick its preheating type.
        /// </summary>
        private double BerekenVentilatieverlies(double Ti, double Te, double tstook, Boolean Warmtepompboiler, out Boolean HeeftWTW)
        {
            HeeftWTW = false;
            double Qventilatie = 0;
            Guid rekenzoneId = GeefRekenzone();
            Guid ventilatieId = RegelgevingDataExtractor.GeefVentilatiesysteem(Gebouwmodel, rekenzoneId);
            // Without a ventilation system the loss is 0 and neither the ventilation nor the
            // dwelling-type fields are set, so they keep their defaults in the result.
            if (ventilatieId != Guid.Empty)
            {
                VentilatiesysteemEnum refSysteem = BepaalSysteemVentilatie(ventilatieId);
                double Ag = BepaalAg();
                Boolean HellendDak;
                Boolean Kierdichting;
                // The dwelling type also yields the draught-sealing and sloped-roof flags that
                // select the average leakage value from Tabel14.
                WoningTypeEnum WoningType = BepaalWoningType(out Kierdichting, out HellendDak);
                // With an unknown dwelling type, the ventilation loss stays 0 and only an error
                // note is added.
                if (WoningType != WoningTypeEnum.Onbekend)
                {
                    double Ag_gem = Tabel14.Geef_Ag_gem(WoningType);
                    double qv_10_gem = Tabel14.Geef_qv_10_gem(WoningType, Kierdichting, HellendDak);
                    // The leakage value is scaled from the table average using the actual Ag
                    // against the average Ag for this dwelling type.
                    double qv_10 = Formules.Standaard.Bereken_qv_10(Ag, Ag_gem, qv_10_gem);
                    // A heat-pump boiler adds extra ventilation, which is why tap water is
                    // calculated before heating.
                    double qv_WPb_over = Formules.Standaard.Bereken_qv_WPb_over(Warmtepompboiler, Ag);
                    // The four Tabel11 values depend only on the reference ventilation system
                    // type.
                    double qv_i_a = Tabel11.Geef_qv_i_a(refSysteem);
                    double qv_i_kar = Tabel11.Geef_qv_i_kar(refSysteem);
                    double qv_i_min = Tabel11.Geef_qv_i_min(refSysteem);
                    double qv_i_k = Tabel11.Geef_qv_i_k(refSysteem);
                    double qv_i = Formules.Standaard.Bereken_qv_i(Ag, qv_10, qv_WPb_over, qv_i_a, qv_i_kar);
                    double nwtw = BepaalNwtw(ventilatieId);
                    double nwtw_corr = Formules.Standaard.Bereken_Nwtw_corr(nwtw);
                    double qv_i_k_bepaald = Formules.Standaard.Bereken_qv_i_k(Ag, qv_i_k);
                    double rhov = Constanten.pl;
                    int Cv = Constanten.cl;
                    // fi is fixed at 1, matching the ventilation correction factor of 1,0 that the
                    // report lists among the assumptions.
                    double fi = 1;
                    double Hventilatie = Formules.Standaard.Bereken_Hventilatie(rhov, Cv, qv_i, nwtw_corr, qv_i_k_bepaald);
                    Qventilatie = Formules.Standaard.Bereken_Qventilatie(fi, Hventilatie, Ti, Te, tstook);
                    HeeftWTW = (nwtw > 0);

                    mResultaat.Ventilatie.Systeem = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, ventilatieId);
                    mResultaat.Ventilatie.Type = refSysteem.ToStringNL();
                    mResultaat.Ventilatie.SysteemType = refSysteem;
                    mResultaat.Ventilatie.Luchtdoorlatendheid = qv_10;
                    mResultaat.Ventilatie.OverventilatieWPboiler = qv_WPb_over;
                    mResultaat.Ventilatie.RendementWTW = nwtw;
                }
                else
                {
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Onbekend woningtype", cEpaNaam, "Bepaling ventilatieverlies", GebouwId, " ", " "));
                }
                // These three fields are stored even when the type is unknown, so the report shows
                // the unknown type.
                mResultaat.WoningType = WoningType;
                mResultaat.Gebouwtype = WoningType.ToStringNL();
                mResultaat.Kierdichting = Kierdichting;
            }
            return Qventilatie;
        }

        /// <summary>
        /// Finds the heat-recovery efficiency through the central WTW relation: the first part
        /// under it, or the first sub-part under its WTW relation when that relation exists.
        /// Without central WTW the result is 0, meaning no heat recovery.
        /// </summary>
        private double BepaalNwtw(Guid SysteemId)
        {
            double nwtw = 0;
            DhBasisGuidLijst lijst = new DhBasisGuidLijst();
            DhBasisGuidLijst afgiftes = new DhBasisGuidLijst();
            if (RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, SysteemId, cRelWTWCent))
            {
                afgiftes = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelWTWCent);
                if (afgiftes.Count > 0)
                {
                    if (RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, afgiftes[0], cRelWTW))
                    {
                        lijst = Gebouwmodel.GeefOnderdeelSubOnderdelen(afgiftes[0], cRelWTW);
                    }
                    else
                    {
                        lijst = afgiftes;
                    }
                }
            }

            // The heat-recovery efficiency is only read from central WTW. A declared value is used
            // only under an equivalence statement, with the table default otherwise. Zero means no
            // heat recovery, which drives HeeftWTW.
            if (lijst.Count > 0)
            {
                Boolean Geverifieerd = false;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lijst[0], "gelijkwaardigheidsverklaring", out Geverifieerd);
                if (Geverifieerd)
                {
                    RegelgevingDataExtractor.GeefRendement(Gebouwmodel, lijst[0], "rendement", out nwtw);
                }
                // A verified but zero or negative declared value also falls back to the table
                // value.
                if (nwtw <= 0)
                {
                    nwtw = Tabel15.GeefNwtw(false);
                }
            }
            return nwtw;
        }

        /// <summary>
        /// Determines the dwelling type together with the draught-sealing and sloped-roof flags of
        /// the building. Kierdichting is true only when the property text contains "volledig" in
        /// any letter case; a property that cannot be read leaves it false.
        /// </summary>
        private WoningTypeEnum BepaalWoningType(out Boolean Kierdichting, out Boolean HellendDak)
        {
            WoningTypeEnum woningtype = WoningTypeEnum.Onbekend;
            Kierdichting = false;
            HellendDak = true;
            String kierdichting_str;
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, GebouwId, "kierdichting", out kierdichting_str))
            {
                Kierdichting = kierdichting_str.ToLower().Contains("volledig");
            }

            if (RegelgevingDataExtractor.IsWoongebouw(Gebouwmodel, GebouwId))
            {
                // In an apartment building, the last matching dwelling subzone determines the
                // type. The sloped-roof flag keeps its default of true there.
                foreach (Guid subZone in Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(GeefRekenzone()))
                {
                    String typestr;
                    if (RegelgevingDataExtractor.IsWoonfunctieGelegenInWoongebouw(Gebouwmodel, subZone) && RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, subZone, "type", out typestr))
                    {
                        woningtype = Enumeratie.VanStringNaarWoningType(typestr);
                    }
                }
            }
            else
            {
                String typestr;
                // For other buildings the "uitvoering" text gives both the type and the
                // sloped-roof flag; when it cannot be read, the type stays Onbekend and the flag
                // true.
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, GebouwId, "uitvoering", out typestr))
                {
                    woningtype = Enumeratie.VanStringNaarWoningType(typestr);
                    HellendDak = typestr.ToLower().Contains("hellend dak");
                }
            }
            return woningtype;
        }

        /// <summary>
        /// Classifies the ventilation system from its descriptions. The distribution text is
        /// compared with fixed descriptions first; otherwise the presence of natural or mechanical
        /// supply and exhaust parts and of WTW units decides. When nothing matches the result is
        /// Onbekend, which then drives the Tabel11 and Tabel36 lookups.
        /// </summary>
        private VentilatiesysteemEnum BepaalSysteemVentilatie(Guid SysteemId)
        {
            VentilatiesysteemEnum systeem = VentilatiesysteemEnum.Onbekend;
            String afgiftenaam = "";
            String afgifteEnergie = "";
            String distributienaam = "";
            String distributieEnergie = "";
            String opslagnaam = "";
            // The descriptions come back through the out parameters in the order the model
            // defines; this method only reads the third one.
            Gebouwmodel.GeefBouwdeelDeelObjecten(SysteemId, out afgiftenaam, out afgifteEnergie, out distributieEnergie, out distributienaam, out opslagnaam);
            // Exact text matches on the distribution description are tried first. Only when none
            // matches is the system classified from its components.
            if (distributieEnergie.ToLower() == "nat. toevoer, nat. afvoer")
            {
                systeem = VentilatiesysteemEnum.Natuurlijk;
            }
            else if (distributieEnergie.ToLower() == "nat. toevoer, mech. afvoer" || distributieEnergie.ToLower() == "mech. toevoer, nat. afvoer")
            {
                systeem = VentilatiesysteemEnum.Mechanisch;
                String bediening;
                // A mechanical system with time or CO2 control counts as demand-controlled.
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "bediening", out bediening))
                {
                    if (bediening.ToLower().Contains("tijdsturing") || bediening.ToLower().Contains("co2-sturing"))
                    {
                        systeem = VentilatiesysteemEnum.Vraaggestuurd;
                    }
                }
            }
            else if (distributieEnergie.ToLower() == "mech. toevoer, mech. afvoer")
            {
                systeem = VentilatiesysteemEnum.Gebalanceerd;
            }
            else
            {
                // Mechanical supply or exhaust counts whether it is central or decentral.
                Boolean NatToe = RegelgevingDataExtractor.HeeftOnderdeel(Gebouwmodel, SysteemId, cRelVentNatToe);
                Boolean MechToe = RegelgevingDataExtractor.HeeftOnderdeel(Gebouwmodel, SysteemId, cRelVentMechToeDec) || RegelgevingDataExtractor.HeeftOnderdeel(Gebouwmodel, SysteemId, cRelVentMechToeCent);
                Boolean NatAf = RegelgevingDataExtractor.HeeftOnderdeel(Gebouwmodel, SysteemId, cRelVentNatAf);
                Boolean MechAf = RegelgevingDataExtractor.HeeftOnderdeel(Gebouwmodel, SysteemId, cRelVentMechAfDec) || RegelgevingDataExtractor.HeeftOnderdeel(Gebouwmodel, SysteemId, cRelVentMechAfCent);
                Boolean WTWcentraal = RegelgevingDataExtractor.HeeftOnderdeel(Gebouwmodel, SysteemId, cRelWTWCent);
                Boolean WTWdecentraal = RegelgevingDataExtractor.HeeftOnderdeel(Gebouwmodel, SysteemId, cRelWTWDec);

                if (NatToe && NatAf)
                {
                    // Zowel natuurlijke toe- als afvoer
                    systeem = VentilatiesysteemEnum.Natuurlijk;
                }
                else if (NatToe && MechAf || MechToe && NatAf)
                {
                    // Mechanisch in combinatie met natuurlijk
                    systeem = VentilatiesysteemEnum.Mechanisch;
                    // verder uitzoeken of hij gestuurd is
                    String bediening;
                    if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "bediening", out bediening))
                    {
                        if (bediening.ToLower().Contains("tijdsturing") || bediening.ToLower().Contains("co2-sturing"))
                        {
                            systeem = VentilatiesysteemEnum.Vraaggestuurd;
                        }
                    }
                }
                else if (MechToe && MechAf || WTWcentraal)
                {
                    systeem = VentilatiesysteemEnum.Gebalanceerd;
                }
                else if (MechToe && MechAf || WTWdecentraal)
                {
                    systeem = VentilatiesysteemEnum.Decentraal;
                }
            }
            return systeem;
        }

        /// <summary>
        /// Total gains are solar gains through the glass of every frame construction plus internal
        /// gains over the heating season. Only constructions with exactly one element that is a
        /// frame contribute solar gains.
        /// </summary>
        private double BerekenWarmtewinstTotaal()
        {
            double Ag = BepaalAg();
            double tstook = Tabel1.Tstook;
            double qzon_z_v = Tabel1.qzon_z_v;
            double Qzon = 0;
            foreach (Guid Constructie in GeefRekenconstructies())
            {
                DhBasisGuidLijst onderdelen = Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(Constructie);
                if (onderdelen.Count == 1)
                {
                    Guid constructie = onderdelen[0];
                    if (RegelgevingDataExtractor.IsKozijn(Gebouwmodel, constructie))
                    {
                        double opp = 0;
                        String orientatieStr = String.Empty;
                        RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, Constructie, out opp);
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Constructie, "oriëntatie", out orientatieStr);
                        OrientatieEnum orientatie = global::Regelgeving.Enumeratie.VanStringNaarOrientatie(orientatieStr);
                        double Zreductiefactor = 0;
                        // With an unknown orientation the factor stays 0, so that frame's glass
                        // gains are multiplied by zero in the solar formula.
                        if (orientatie != OrientatieEnum.Onbekend)
                        {
                            Zreductiefactor = Tabel2.GeefOrientatieGetal(orientatie) * Tabel2.GeefBeschaduwingsreductiefactor(orientatie);
                        }
                        DhBasisGuidLijst onderdelenlijst = new DhBasisGuidLijst();
                        foreach (string relatienaam in Gebouwmodel.GeefInstantieRelatieNamen(constructie))
                        {
                            onderdelenlijst.AddRange(Gebouwmodel.GeefBouwdeelOnderdelen(constructie, relatienaam));
                        }
                        // A first pass sums the frame-profile area so the second pass can share it
                        // out over the glass panes.
                        double OppKozijnprofielen = 0;
                        foreach (Guid BouwdeelOnderdeel in onderdelenlijst)
                        {
                            double opp_hulp = 0;
                            if (RegelgevingDataExtractor.IsKozijnprofiel(Gebouwmodel, BouwdeelOnderdeel))
                            {
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelOnderdeel, "oppervlakte", out opp_hulp);
                                if (opp_hulp > 0)
                                {
                                    OppKozijnprofielen += opp_hulp;
                                }
                            }
                        }
                        foreach (Guid BouwdeelOnderdeel in onderdelenlijst)
                        {
                            double opp_hulp = 0;
                            double ZTA = 0;
                            if (RegelgevingDataExtractor.IsGlasvlak(Gebouwmodel, BouwdeelOnderdeel))
                            {
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelOnderdeel, "daglichtoppervlakte", out opp_hulp);
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelOnderdeel, "ZTA waarde", out ZTA);
                                // Panes without a daylight area or without a positive ZTA are
                                // skipped, and their share of the profile area is then not
                                // counted.
                                if (opp_hulp > 0 && ZTA > 0)
                                {
                                    // Verdeel de kozijnprofielen eerlijk over de glasstukken (er kan meer glas in een kozijn zitten met een paar profielstukken)
                                    if (OppKozijnprofielen > 0)
                                    {
                                        // Each glass pane receives a share of the frame-profile
                                        // area proportional to its share of the opening area opp.
                                        // For example, with opp 4, a pane of 1.5 and profiles of
                                        // 1.0, the pane counts as 1.5 + 1.5/4 × 1.0 = 1.875 m².
                                        opp_hulp += opp_hulp / opp * OppKozijnprofielen;
                                    }
                                    Qzon += Formules.Standaard.Bereken_Qzon(opp_hulp, ZTA, Zreductiefactor, qzon_z_v);
                                }
                            }
                        }
                    }
                }
            }

            double Qintern = Formules.Standaard.Bereken_Qintern(tstook, Ag);
            double Qwinst = Formules.Standaard.Bereken_Qwinst(Qzon, Qintern);
            return Qwinst;
        }

        /// <summary>
        /// Determines the heating saving from unheated conservatories or balcony enclosures. Each
        /// space with a known orientation gets a basic saving; the largest counts fully, the second
        /// largest is recalculated with the table for additional spaces, and further spaces add
        /// nothing. IsBalkonafdichting tells the caller which cap applies.
        /// </summary>
        private double BerekenWarmtewinstSerre(Boolean VentilatieInclWTW, out Boolean IsBalkonafdichting)
        {
            IsBalkonafdichting = false;
            double Serre = 0;
            DhBasisGuidLijst serres = new DhBasisGuidLijst();
            DhBasisGuidLijst balkons = new DhBasisGuidLijst();
            foreach (Guid onverwarmdeRuimte in GeefOnverwarmdeRuimtes())
            {
                if (RegelgevingDataExtractor.IsOnverwarmdeSerre(Gebouwmodel, onverwarmdeRuimte))
                {
                    serres.Add(onverwarmdeRuimte);
                }
                else if (RegelgevingDataExtractor.IsBalkon(Gebouwmodel, onverwarmdeRuimte))
                {
                    balkons.Add(onverwarmdeRuimte);
                }
            }

            // Conservatories and balcony enclosures cannot be combined. With both present, only an
            // error is written and no saving is given.
            if (serres.Count > 0 && balkons.Count > 0)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Serres en balkonafdichtingen kunnen niet gecombineerd worden", cEpaNaam, "Bepaling warmtewinst serre", serres[0], " ", " "));
                return Serre;
            }

            // The out flag becomes true as soon as any balcony enclosure is present; the caller
            // then uses the higher 50 % cap.
            IsBalkonafdichting = balkons.Count > 0;

            double maxbesparingH1 = 0;
            double maxbesparingH2 = 0;
            Guid RuimteH1 = Guid.Empty;
            Guid RuimteH2 = Guid.Empty;

            // Voeg de elementen aan elkaar
            serres.AddRange(balkons);

            // Balconies are appended after conservatories, but past the check above only one of
            // the two kinds can be present in the list.
            foreach (Guid serreId in serres)
            {
                OrientatieEnum orientatie = BepaalOrientatieSerre(serreId);
                if (orientatie != OrientatieEnum.Onbekend)
                {
                    EPAResultaatSerre resultaatSerre = null;
                    double Zreductiefactor = Tabel2.GeefOrientatieGetal(orientatie);
                    double Beschaduwing = Tabel2.GeefBeschaduwingsreductiefactor(orientatie);
                    // The basic table saving is scaled with the orientation number and the shading
                    // factor of the space.
                    double maxbesparing = Formules.Standaard.Bereken_Qserre_basis(BepaalWarmtewinstSerreBasis(serreId, IsBalkonafdichting, VentilatieInclWTW, out resultaatSerre), Zreductiefactor, Beschaduwing);
                    // Keeps the two largest basic savings. Only the second-largest space is
                    // recalculated below with the table for additional conservatories.
                    if (maxbesparing > maxbesparingH1)
                    {
                        // Example: savings of 300, 500 and 400 in that order end with H1 = 500 and
                        // H2 = 400; the 300 moves to H2 when 500 arrives and is then replaced by
                        // 400.
                        if (maxbesparingH1 > maxbesparingH2)
                        {
                            maxbesparingH2 = maxbesparingH1;
                            RuimteH2 = RuimteH1;
                        }
                        maxbesparingH1 = maxbesparing;
                        RuimteH1 = serreId;
                    }
                    else if (maxbesparing > maxbesparingH2)
                    {
                        maxbesparingH2 = maxbesparing;
                        RuimteH2 = serreId;
                    }
                    if (resultaatSerre != null)
                    {
                        resultaatSerre.Orientatie = orientatie;
                        mResultaat.Serres.Add(resultaatSerre);
                    }
                }
                else
                {
                    // A space with unknown orientation is reported but skipped, so it contributes
                    // no saving.
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Oriëntatie serre/balkonafdichting kan niet bepaald worden", cEpaNaam, "Bepaling warmtewinst serre", serres[0], " ", " "));
                }
            }
            if (maxbesparingH1 > 0)
            {
                // Only spaces with a known orientation were stored in RuimteH2, so the second
                // space's basic value is replaced by its extra-space value here.
                if (maxbesparingH2 > 0)
                {
                    OrientatieEnum orientatie = BepaalOrientatieSerre(RuimteH2);
                    if (orientatie != OrientatieEnum.Onbekend)
                    {
                        double Zreductiefactor = Tabel2.GeefOrientatieGetal(orientatie);
                        double Beschaduwing = Tabel2.GeefBeschaduwingsreductiefactor(orientatie);
                        EPAResultaatSerre resultaatSerre = null;
                        maxbesparingH2 = Formules.Standaard.Bereken_Qserre_basis(BepaalWarmtewinstSerreExtra(RuimteH2, IsBalkonafdichting, out resultaatSerre), Zreductiefactor, Beschaduwing);
                        if (resultaatSerre != null)
                        {
                            resultaatSerre.Orientatie = orientatie;
                            mResultaat.Serres.Add(resultaatSerre);
                        }
                    }
                }
                // With only one space, H2 is 0 and only the first saving enters the combination.
                Serre = Formules.Standaard.Bereken_Qserre(maxbesparingH1, maxbesparingH2);
            }
            return Serre;
        }

        /// <summary>
        /// Example: a space with 6 m² of south and 10 m² of west outside walls gets west; between
        /// equal areas the first one found is kept, because the comparison is strict.
        /// </summary>
        private OrientatieEnum BepaalOrientatieSerre(Guid SerreId)
        {
            OrientatieEnum orientatie = OrientatieEnum.Onbekend;
            double opp = 0;
            foreach (Guid bgconstructie in Gebouwmodel.GeefRuimteConstructies(SerreId))
            {
                // The orientation is that of the largest construction bordering outside air.
                // Constructions with an unknown orientation are skipped.
                if (RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, SerreId, bgconstructie) == BegrenzingTypeEnum.BuitenLucht)
                {
                    String orientatie_str = string.Empty;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, bgconstructie, "oriëntatie", out orientatie_str);
                    OrientatieEnum oriënt = global::Regelgeving.Enumeratie.VanStringNaarOrientatie(orientatie_str);
                    if (oriënt != OrientatieEnum.Onbekend)
                    {
                        double oppTemp = 0;
                        RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, bgconstructie, out oppTemp);
                        if (oppTemp > opp)
                        {
                            opp = oppTemp;
                            orientatie = oriënt;
                        }
                    }
                }
            }
            return orientatie;
        }

        /// <summary>
        /// Reads the basic saving for a conservatory or balcony enclosure from Tabel16 or Tabel17
        /// and fills a report entry for that space.
        /// </summary>
        private double BepaalWarmtewinstSerreBasis(Guid SerreId, Boolean IsBalkonafdichting, Boolean VentilatieInclWTW, out EPAResultaatSerre Serre)
        {
            Serre = new EPAResultaatSerre();
            Serre.IsBalkonafdichting = IsBalkonafdichting;
            double maxbesparing = 0;
            Boolean voorverwarmingAanwezig = false;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SerreId, "voorverwarming ventilatielucht", out voorverwarmingAanwezig);
            VoorverwarmingTypeEnum voorverwarming = VoorverwarmingTypeEnum.Onbekend;
            // Preheating of ventilation air is split into with and without heat recovery, based on
            // whether the ventilation step found a WTW efficiency.
            if (voorverwarmingAanwezig)
            {
                Serre.Luchtvoorverwarming = true;
                if (VentilatieInclWTW)
                {
                    voorverwarming = VoorverwarmingTypeEnum.MetVoorverwarmingVentilatieluchtInclusiefWtw;
                }
                else
                {
                    voorverwarming = VoorverwarmingTypeEnum.MetVoorverwarmingVentilatielucht;
                }
            }
            else
            {
                Serre.Luchtvoorverwarming = false;
                voorverwarming = VoorverwarmingTypeEnum.ZonderVoorverwarmingVentilatielucht;
            }
            if (IsBalkonafdichting)
            {
                Boolean volledigeBreedte = false;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SerreId, "volledige breedte woning", out volledigeBreedte);
                // enkelGlas is true when at least one pane is not single glazing and is stored as
                // DubbelGlas; Tabel17 receives it together with the negated full-width flag.
                Boolean enkelGlas = !BevatAlleenEnkelGlas(SerreId);
                maxbesparing = Tabel17.GeefBesparing(voorverwarming, enkelGlas, !volledigeBreedte);
                Serre.DubbelGlas = enkelGlas;
                Serre.HeleBreedte = volledigeBreedte;
            }
            else
            {
                Int32 aantalbouwlaagshoog = 1;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SerreId, "over aantal bouwlagen", out aantalbouwlaagshoog);
                // The number of storeys is clamped to 1..2, the range the table supports.
                if (aantalbouwlaagshoog < 1)
                {
                    aantalbouwlaagshoog = 1;
                }
                else if (aantalbouwlaagshoog > 2)
                {
                    aantalbouwlaagshoog = 2;
                }
                maxbesparing = Tabel16.GeefBesparing(voorverwarming, aantalbouwlaagshoog);
                Serre.AantalBouwlagen = aantalbouwlaagshoog;
            }
            return maxbesparing;
        }

        /// <summary>
        /// Reads the saving for the second conservatory or balcony from Tabel18, without the
        /// preheating distinction that the basic saving uses.
        /// </summary>
        private double BepaalWarmtewinstSerreExtra(Guid SerreId, Boolean IsBalkonafdichting, out EPAResultaatSerre Serre)
        {
            Serre = new EPAResultaatSerre();
            Serre.IsBalkonafdichting = IsBalkonafdichting;
            double maxbesparing = 0;
            if (IsBalkonafdichting)
            {
                Boolean bevatBoven1Glas = true;
                Boolean volledigeBreedte = false;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SerreId, "volledige breedte woning", out volledigeBreedte);
                bevatBoven1Glas = BevatAlleenEnkelGlas(SerreId);
                maxbesparing = Tabel18.GeefBesparing(!bevatBoven1Glas, !volledigeBreedte);
                Serre.DubbelGlas = !bevatBoven1Glas;
                Serre.HeleBreedte = volledigeBreedte;
            }
            else
            {
                Int32 aantalbouwlaagshoog = 1;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SerreId, "over aantal bouwlagen", out aantalbouwlaagshoog);
                // Here any storey count of 1 or less becomes 1 and any higher count becomes 2.
                if (aantalbouwlaagshoog <= 1)
                {
                    aantalbouwlaagshoog = 1;
                }
                else
                {
                    aantalbouwlaagshoog = 2;
                }
                maxbesparing = Tabel18.GeefBesparing(aantalbouwlaagshoog);
                Serre.AantalBouwlagen = aantalbouwlaagshoog;
            }
            return maxbesparing;
        }

        /// <summary>
        /// Checks all glass panes of the space's frames. One pane that is not single glazing makes
        /// the result false.
        /// </summary>
        private Boolean BevatAlleenEnkelGlas(Guid SerreId)
        {
            // Doors and windows are excluded. Without any glass panes, the result stays true.
            Boolean bevatAlleenEnkelGlas = true;
            foreach (Guid kozijn in RegelgevingDataExtractor.GeefKozijnen(Gebouwmodel, SerreId))
            {
                foreach (Guid constructie in RegelgevingDataExtractor.GeefGlasvlakken(Gebouwmodel, kozijn))
                {
                    if (!RegelgevingDataExtractor.IsDeur(Gebouwmodel, constructie) && !RegelgevingDataExtractor.IsRaam(Gebouwmodel, constructie))
                    {
                        bevatAlleenEnkelGlas &= RegelgevingDataExtractor.IsEnkelGlas(Gebouwmodel, constructie);
                    }
                }
            }
            return bevatAlleenEnkelGlas;
        }

        private Boolean IsIndividueelBemeterd(Guid AfgifteId)
        {
            Boolean bemeterd = false;
            // Without a delivery part the system counts as not individually metered.
            if (AfgifteId != Guid.Empty)
            {
                String afgiftenaam = "";
                String afgifteEnergie = "";
                String distributienaam = "";
                String distributieEnergie = "";
                String opslagnaam = "";
                // The comparison below uses the third text this call returns.
                Gebouwmodel.GeefOnderdeelDeelObjecten(AfgifteId, out distributienaam, out distributieEnergie, out afgifteEnergie, out afgiftenaam, out opslagnaam);

                // Individual metering requires an exact match of the delivery description.
                bemeterd = (afgifteEnergie.ToLower() == "individueel of collectief individueel bemeterd");
            }
            return bemeterd;
        }

        /// <summary>
        /// Third-party heat is recognised from the generator's first description containing
        /// "externe warmtebron" in any letter case; an empty id always gives false.
        /// </summary>
        private Boolean IsWarmteleveringDerden(Guid OpwekkerId)
        {
            if (OpwekkerId != Guid.Empty)
            {
                String opwekkernaam = "";
                String opwekkerEnergie = "";
                String opslagnaam = "";
                String distributienaam = "";
                String distributieEnergie = "";
                Gebouwmodel.GeefOnderdeelDeelObjecten(OpwekkerId, out opwekkernaam, out opwekkerEnergie, out opslagnaam, out distributienaam, out distributieEnergie);
                return opwekkernaam.ToLower().Contains("externe warmtebron");
            }
            return false;
        }

        /// <summary>
        /// Reads the third and fifth descriptions of the distribution part to decide whether pipes
        /// run through unheated spaces and whether they are insulated. Local distribution counts as
        /// no pipes in unheated spaces and as not insulated, so the pipe-loss factor keeps 1.
        /// </summary>
        private Boolean HeeftGeisoleerdeLeidingen(Guid DistributieId, out Boolean InOnverwarmdeRuimtes)
        {
            Boolean heeftGeisoleerdeLeidingen = false;
            InOnverwarmdeRuimtes = true;
            String type;
            String afgiftenaam = "";
            String afgifteEnergie = "";
            String distributienaam = "";
            String distributieEnergie = "";
            Gebouwmodel.GeefOnderdeelDeelObjecten(DistributieId, out afgiftenaam, out afgifteEnergie, out type, out distributienaam, out distributieEnergie);
            // Local distribution has no pipes in unheated spaces. Pipes in a heated space count as
            // insulated, and elsewhere they are insulated unless marked "ongeïsoleerd".
            if (type.ToLower() == "lokaal")
            {
                InOnverwarmdeRuimtes = false;
            }
            else if (distributieEnergie.ToLower().Contains("in verwarmde ruimte"))
            {
                InOnverwarmdeRuimtes = false;
                heeftGeisoleerdeLeidingen = true;
            }
            else
            {
                InOnverwarmdeRuimtes = true;
                // Any text not marking the pipes as uninsulated, including an empty one, counts as
                // insulated.
                if (distributieEnergie.ToLower().Contains("ongeïsoleerd"))
                {
                    heeftGeisoleerdeLeidingen = false;
                }
                else
                {
                    heeftGeisoleerdeLeidingen = true;
                }
            }
            return heeftGeisoleerdeLeidingen;
        }

        /// <summary>
        /// Maps the generator's temperature-level text to one of three supply-temperature classes.
        /// </summary>
        private OntwerpaanvoertempEnum BepaalAanvoerTemperatuur(Guid OpwekkerId)
        {
            // An unrecognised temperature level falls back to above 55 °C.
            OntwerpaanvoertempEnum aanvoertemp = OntwerpaanvoertempEnum.Groter55;

            String temperatuurNiveau = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "temperatuurniveau", out temperatuurNiveau);
            // Exact "ht" and "lt" texts are checked before the threshold texts. Example: a text
            // containing "<= 45" becomes KleinerGelijk55 and one containing "<= 30" becomes
            // KleinerGelijk35.
            if (temperatuurNiveau.ToLower() == "ht")
            {
                aanvoertemp = OntwerpaanvoertempEnum.Groter55;
            }
            else if (temperatuurNiveau.ToLower() == "lt")
            {
                aanvoertemp = OntwerpaanvoertempEnum.KleinerGelijk55;
            }
            else if (temperatuurNiveau.ToLower().Contains("<= 30") || temperatuurNiveau.ToLower().Contains("<= 35"))
            {
                aanvoertemp = OntwerpaanvoertempEnum.KleinerGelijk35;
            }
            else if (temperatuurNiveau.ToLower().Contains("<= 40") || temperatuurNiveau.ToLower().Contains("<= 45") || temperatuurNiveau.ToLower().Contains("<= 50") || temperatuurNiveau.ToLower().Contains("<= 55"))
            {
                aanvoertemp = OntwerpaanvoertempEnum.KleinerGelijk55;
            }
            else
            {
                aanvoertemp = OntwerpaanvoertempEnum.Groter55;
            }

            return aanvoertemp;
        }

        /// <summary>
        /// Maps the generator's descriptions to the device used in the tables and returns the
        /// device as modelled through WerkelijkToestel. An unrecognised description gives Onbekend
        /// for both, which later fixes the system efficiency at 1.
        /// </summary>
        private VerwarmingToestelEnum BepaalVerwarmingToestel(Guid OpwekkerId, Boolean Collectief, out VerwarmingToestelEnum WerkelijkToestel)
        {
            WerkelijkToestel = VerwarmingToestelEnum.Onbekend;
            VerwarmingToestelEnum opwekker = VerwarmingToestelEnum.Onbekend;
            String opwekkernaam = "";
            String opwekkerEnergie = "";
            String opslagnaam = "";
            String distributienaam = "";
            String distributieEnergie = "";
            Gebouwmodel.GeefOnderdeelDeelObjecten(OpwekkerId, out opwekkernaam, out opslagnaam, out opwekkerEnergie, out distributienaam, out distributieEnergie);
            // The test for "hr elektra" comes before the general "hr" test, because that text also
            // contains "hr". A collective unit becomes WKK; an individual one becomes micro-CHP,
            // with the HRe variant chosen by label.
            if (opwekkernaam.ToLower() == "cv combiketel" || opwekkernaam.ToLower() == "cv ketel" || opwekkernaam.ToLower() == "luchtverwarmingsunit")
            {
                if (opwekkerEnergie.ToLower().Contains("hr elektra-ketel") || opwekkerEnergie.ToLower().Contains("hr elektra ketel"))
                {
                    if (Collectief)
                    {
                        opwekker = VerwarmingToestelEnum.WKK;
                    }
                    else
                    {
                        string HRLabel = "";
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "HR-label", out HRLabel);
                        // Only an exact "hre" label, in any letter case, gives the HRe variant.
                        opwekker = (HRLabel.ToLower() == "hre" ? VerwarmingToestelEnum.MicroWKKHRe : VerwarmingToestelEnum.MicroWKK);
                    }
                }
                else if (opwekkerEnergie.ToLower().Contains("hr"))
                {
                    String HRlabell = "";
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "HR-label", out HRlabell);
                    // Example: label "107" gives HR107, "104" gives HR104, and any other or
                    // missing label HR100.
                    opwekker = (HRlabell.ToLower() == "107" ? VerwarmingToestelEnum.HR107ketel : (HRlabell.ToLower() == "104" ? VerwarmingToestelEnum.HR104ketel : VerwarmingToestelEnum.HR100ketel));
                }
                else if (opwekkerEnergie.ToLower().Contains("vr"))
                {
                    opwekker = VerwarmingToestelEnum.VRketel;
                }
                else if (opwekkerEnergie.ToLower().Contains("cr") || opwekkerEnergie.ToLower().Contains("conventionele"))
                {
                    opwekker = VerwarmingToestelEnum.CRketel;
                }
            }
            else if (opwekkernaam.ToLower() == "warmtepomp" || opwekkernaam.ToLower() == "combiwarmtepomp")
            {
                // The texts are tested in the order ground, groundwater, air; a heat pump matching
                // none stays Onbekend.
                if (opwekkerEnergie.ToLower().Contains("bodem"))
                {
                    opwekker = VerwarmingToestelEnum.WarmtepompBodem;
                }
                else if (opwekkerEnergie.ToLower().Contains("grondwater"))
                {
                    opwekker = VerwarmingToestelEnum.WarmtepompGrondwater;
                }
                else if (opwekkerEnergie.ToLower().Contains("lucht"))
                {
                    opwekker = VerwarmingToestelEnum.WarmtepompLucht;
                }
            }
            else if (opwekkernaam.ToLower() == "lokale verwarmer")
            {
                // For a local heater that is neither electric nor a gas stove, WerkelijkToestel
                // stays Onbekend until it is set to the CR boiler below.
                if (distributieEnergie.ToLower().Contains("elektrische"))
                {
                    WerkelijkToestel = VerwarmingToestelEnum.LokaleElektrischeVerwarming;
                }
                else if (distributieEnergie.ToLower() == "gaskachel")
                {
                    WerkelijkToestel = VerwarmingToestelEnum.LokaleGasOfOlieVerwarming;
                }
                // The actual device type is kept in WerkelijkToestel, while the calculation uses
                // the CR boiler.
                opwekker = VerwarmingToestelEnum.CRketel;         // Lokale gasverwarming is vergelijkbaar met een CR-ketel
            }
            if (WerkelijkToestel == VerwarmingToestelEnum.Onbekend)
            {
                WerkelijkToestel = opwekker;
            }
            return opwekker;
        }

        /// <summary>
        /// The coverage ratio of the preferent generator comes from Tabel20 for the beta value of
        /// power, dwelling count and gross demand, with a separate choice for collective systems.
        /// </summary>
        private Double BepaalDekkingsgraad(Boolean CollectiefSysteem, double PreferentVermogen, double BrutoWarmtebehoefte, Int32 AantalWoningen)
        {
            double dverw = 0;
            // Without a known preferent power, the coverage ratio is 0.
            if (PreferentVermogen <= 0)
            {
                dverw = 0;
            }
            else
            {
                dverw = Tabel20.GeefDekkingsgraad(Formules.Standaard.Bereken_Beta(PreferentVermogen, AantalWoningen, BrutoWarmtebehoefte), CollectiefSysteem);
            }
            return dverw;
        }

        private Boolean HeeftWaakvlam(Guid OpwekkerId, VerwarmingToestelEnum Toestel)
        {
            Boolean heeft = false;
            // Only CR and VR boilers can have a pilot flame in this check.
            if (Toestel == VerwarmingToestelEnum.CRketel)
            {
                heeft = true;
            }
            else if (Toestel == VerwarmingToestelEnum.VRketel)
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "waakvlam", out heeft);
            }
            return heeft;
        }

        /// <summary>
        /// Computes tap-water consumption: demand terms from occupants and family factor, a solar
        /// contribution, the generator efficiency or a declared correction, pipe, circulation and
        /// standby losses, plus a kitchen-boiler term. It fills mResultaat.Tapwater and the
        /// dwelling-related result fields, and reports the system id and whether the generator is a
        /// heat-pump boiler.
        /// </summary>
        private double BerekenWarmtapwater(out Guid SysteemId, out Boolean Warmtepompboiler)
        {
            Warmtepompboiler = false;
            Guid rekenzone = GeefRekenzone();
            int AantalWooneenheden = BepaalAantalWooneenheden(rekenzone);
            double Ag = BepaalAg();
            // Occupant count and family factor both come from Tabel5 by Ag, not from properties in
            // the model.
            double Aantalbewoners = Tabel5.GeefAantalBewoners(Ag);
            double gezinsfactor = Tabel5.GeefGezinsfactorGGF(Ag);

            SysteemId = RegelgevingDataExtractor.GeefTapwatersysteem(Gebouwmodel, rekenzone);
            Guid opwekkerId;
            Guid keukenboilerId;
            Guid distributieId;
            Guid afgifteId;
            if (!RegelgevingDataExtractor.BepaalSysteemIdsTapwater(Gebouwmodel, SysteemId, out opwekkerId, out keukenboilerId, out distributieId, out afgifteId))
            {
                // An unresolved system returns 0 before any tap-water or occupancy field of the
                // result is set, with Warmtepompboiler left false.
                return 0;
            }
            Boolean collectief = IsSysteemCollectief(SysteemId);

            WarmtapwaterToestelEnum werkelijkToestel;
            WarmtapwaterToestelEnum opwekker = BepaalTapwaterToestel(SysteemId, opwekkerId, out werkelijkToestel);
            // This flag feeds the extra ventilation in the heating step.
            Warmtepompboiler = (opwekker == WarmtapwaterToestelEnum.Warmtepompboiler);

            double hrww = 1;
            Boolean HeeftHrwwLabel = HeeftHRwwLabel(opwekkerId);
            if (HeeftHrwwLabel)
            {
                // An HRww label sets the factor to 0.89.
                hrww = 0.89;
            }
            double Cconv = Constanten.Cconv;
            // The C factors of all demand terms come from Tabel29 for the reference device.
            double Ck = Tabel29.Geef_Ck(opwekker);
            // bertab31RefTap stays 0; only the extra kitchen-boiler flag is set from the model.
            int bertab31RefTap = 0;
            int bertab31RefTapExtra = 0;
            // Bijverwarming k-h met elektr boiler aanwezig ?
            WarmtapwaterToestelEnum refkeukenopwekker;
            // An electric kitchen boiler adds extra tap demand and its own kitchen-boiler term on
            // line 1879.
            if (keukenboilerId != Guid.Empty && BepaalTapwaterToestel(SysteemId, keukenboilerId, out refkeukenopwekker) == WarmtapwaterToestelEnum.ElektrBoiler)
            {
                bertab31RefTapExtra = 1;
            }
            double TAPk_hoofd = Formules.Standaard.Bereken_TAPk_hoofd(Ck, bertab31RefTap, bertab31RefTapExtra, gezinsfactor);
            double Cw = Tabel29.Geef_Cw(opwekker);
            double TAPw_hoofd = Formules.Standaard.Bereken_TAPw_hoofd(Cw, gezinsfactor);
            double Cp = Tabel29.Geef_Cp(opwekker);
            double TAPp_hoofd = Formules.Standaard.Bereken_TAPp_hoofd(Cp, Aantalbewoners);
            double Cd = Tabel29.Geef_Cd(opwekker);
            double Cdak = 1;
            double D = Constanten.D;
            int bertab31Douche = 1;
            int Refwtw = 0;
            Boolean douchewtw = false;
            // A shower WTW part on the system switches the Refwtw flag of the shower term.
            if (RegelgevingDataExtractor.HeeftOnderdeel(Gebouwmodel, SysteemId, cRelDoucheWTW))
            {
                douchewtw = true;
                Refwtw = 1;
            }

            double TAPd_hoofd = Formules.Standaard.Bereken_TAPd_hoofd(Cd, Cdak, D, Aantalbewoners, bertab31Douche, Refwtw);
            double Cb = Tabel29.Geef_Cb(opwekker);
            double Bad = Constanten.BAD;
            int refbad = 0;
            Boolean badAanwezig = false;
            // A bath anywhere in the calculation zone sets refbad for the bath term.
            if (HeeftBad(rekenzone))
            {
                badAanwezig = true;
                refbad = 1;
            }
            double TAPb_hoofd = Formules.Standaard.Bereken_TAPb_hoofd(Cb, Bad, Aantalbewoners, refbad);
            double TAPww_hoofd = Formules.Standaard.Bereken_TAPww_hoofd(TAPk_hoofd, TAPw_hoofd, TAPp_hoofd, TAPd_hoofd, TAPb_hoofd);

            double Qzon = 0;
            double Qref_solar = 0;
            Boolean KeurmerkAanwezig = false;
            double Aze = 0;
            double Azne = 0;
            ZonnecollectorTypeEnum type = ZonnecollectorTypeEnum.Onbekend;
            OrientatieEnum orientatie = OrientatieEnum.Onbekend;
            HellingEnum hellingklasse = HellingEnum.Onbekend;
            double helling;
            // Returns Guid.Empty unless the first collector has a positive area and a known tilt
            // class, orientation and type; only then is a solar contribution computed.
            Guid zonnecollector = BepaalEigenschappenZonnecollector(SysteemId, out Azne, out helling, out hellingklasse, out orientatie, out type, out KeurmerkAanwezig);
            if (zonnecollector != Guid.Empty)
            {
                if (collectief)
                {
                    int qze_tap_col_m2_ref = Constanten.Qze_tap_col_m2;
                    // For collective systems, the collector area is shared out per dwelling. The
                    // dwelling count is at least 1.
                    Aze = Azne / AantalWooneenheden;
                    double Zzne_Rzne = Tabel3.GeefZze_Rze(orientatie, hellingklasse);
                    Qzon = Formules.Standaard.Bereken_Qze_tap_coll(qze_tap_col_m2_ref, Aze, Zzne_Rzne);
                }
                else
                {
                    double KeurmerkR = 1;
                    if (KeurmerkAanwezig)
                    {
                        // A quality mark raises the solar yield by a factor of 1.1.
                        KeurmerkR = 1.1;
                    }
                    // The individual path weighs the collector against reference values: yield and
                    // efficiency from Tabel32 by type and area, a volume derived from the demand,
                    // and an efficiency from Tabel33.
                    double Qze_tap_DST = Tabel32.GeefQze_tap_DST(type, Azne);
                    int Qze_tap_opv_DST = Constanten.Qze_tap_opv_DST;
                    double Vze_tap = Formules.Standaard.Bereken_Vze_tap(AantalWooneenheden, Cconv, TAPww_hoofd, Qze_tap_opv_DST);
                    double Nze_tap = Tabel33.BepaalNze_tap(Vze_tap, Azne);
                    double Nze_tap_DST = Tabel32.GeefNze_tap_DST(type, Azne);
                    double Zze_Rze = Tabel3.GeefZze_Rze(orientatie, hellingklasse);
                    double Zze_ref_DST_Rze_ref_DST = Constanten.z_ze_DST * Constanten.r_ze_DST;
                    Qref_solar = Formules.Standaard.Bereken_Qze_tap(KeurmerkR, Qze_tap_DST, Vze_tap, Nze_tap, Nze_tap_DST, Zze_Rze, Zze_ref_DST_Rze_ref_DST);
                }
                // The collector fields are only written when a usable collector was found; the
                // report's zonneboiler block depends on ZonneboilerNaam being set.
                mResultaat.Tapwater.ZonneboilerNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, zonnecollector);
                mResultaat.Tapwater.ZonneboilerOppervlakte = Azne;
                mResultaat.Tapwater.ZonneboilerType = (type == ZonnecollectorTypeEnum.ZonneboilerCombi ? "zonneboilercombi" : "zonneboiler voor tapwater");
                mResultaat.Tapwater.ZonneboilerHellingshoek = hellingklasse.ToStringNL();
                mResultaat.Tapwater.ZonneboilerHellingshoekInGraden = Convert.ToInt32(helling);
                mResultaat.Tapwater.ZonneboilerOrientatie = orientatie;
                mResultaat.Tapwater.ZonneboilerZonnekeur = KeurmerkAanwezig;
            }
            int tapCWklasse = 0;
            String cwklasse_str = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, opwekkerId, "CW-klasse", out cwklasse_str);
            // Example: "CW 4" gives class 4, "CW" ends in a letter and gives 0, and an empty value
            // also gives 0.
            int cwklasse = 0;
            // Only the last character of the CW class is parsed. A non-digit there leaves the
            // class at 0.
            if (!string.IsNullOrEmpty(cwklasse_str) && Int32.TryParse(cwklasse_str.Substring(cwklasse_str.Length - 1, 1), out cwklasse))
            {
                tapCWklasse = cwklasse;
            }
            double Cap = 1;
            double nopw = 0;
            Boolean OpwForfaitair = false;
            // OpwForfaitair is true when a declared tap-water efficiency was found; electric
            // boilers and third-party heat never read one, so they keep Cap at 1.
            switch (opwekker)
            {
                // Electric boilers and third-party heat never read a declared generator
                // efficiency.
                case WarmtapwaterToestelEnum.ElektrBoiler:
                case WarmtapwaterToestelEnum.WarmteleveringDerden:
                    break;
                default:
                    OpwForfaitair = GeefOpwekkingsrendement(opwekkerId, false, out nopw);
                    break;
            }
            if (OpwForfaitair)
            {
                double nom = 0.86;
                double k_ref_tap = 1;
                if (opwekker != WarmtapwaterToestelEnum.Warmtepompboiler)
                {
                    // The reference gross demand comes from Ag and selects the CW-class
                    // correction; it is also stored so the report shows gross demand and CW class.
                    double Qref_tap = Formules.Standaard.Bereken_Q_tap_bruto_NEN7120(Ag);
                    // Apart from the heat-pump boiler, the reference efficiency is 0.675 with a
                    // CW-class correction; for the heat-pump boiler it is 0.86 without correction.
                    nom = 0.675;
                    k_ref_tap = Tabel25_2011.GeefCorrectiefactor(tapCWklasse, Qref_tap);
                    mResultaat.Tapwater.BrutoBehoefte = Qref_tap;
                }
                // Cap multiplies the whole main tap consumption below; without a declared
                // efficiency it stays 1.
                Cap = Formules.Standaard.Bereken_C_kv(nom, k_ref_tap, nopw);
            }
            // Nspec and the standby loss come from Tabel27 for the reference device; Nspec is also
            // what the result shows as efficiency when no declared value exists.
            double Nspec = Tabel27.GeefNspec(opwekker);
            double r_ll_tap = Constanten.r_ll_tap;
            int bertab27 = 0;
            double Leidinglengte_aanrecht = 0;
            // The limited-pipe-length rule is only checked when the kitchen-tap length can be
            // read, so a kitchen geyser without that property keeps bertab27 at 0.
            if (RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, afgifteId, "leidinglengte aanrecht", out Leidinglengte_aanrecht))
            {
                // A kitchen geyser, or a kitchen tap line of at most 5 m, counts as a limited pipe
                // length.
                if (werkelijkToestel == WarmtapwaterToestelEnum.Keukengeiser || Leidinglengte_aanrecht <= 5)
                {
                    bertab27 = 1;
                }
            }
            double r_tap = Formules.Standaard.Bereken_r_tap(r_ll_tap, bertab27);
            double Qcirculatie = 0;
            // Circulation losses only apply to collective systems whose distribution description
            // mentions "collectief".
            if (collectief)
            {
                if (HeeftCirculatieleiding(distributieId))
                {
                    // The insulation test used here is the overload that looks at the pipe parts,
                    // not the one used for the heating distribution.
                    Boolean Geisoleerd = HeeftGeisoleerdeLeidingen(distributieId);
                    Qcirculatie = Formules.Standaard.Bereken_Qcirculatie(Tabel28.GeefQcirculatieBasis(Geisoleerd), Ag);
                    // Example: insulated pipes give "ja, geïsoleerd" and uninsulated ones "ja,
                    // ongeïsoleerd".
                    mResultaat.Tapwater.Circulatieleiding = "ja, " + (Geisoleerd ? "" : "on") + "geïsoleerd";
                }
                else
                {
                    mResultaat.Tapwater.Circulatieleiding = "nee";
                }
            }
            else
            {
                // Individual systems get this text as it stands; the report only shows the
                // circulation row for collective systems.
                mResultaat.Tapwater.Circulatieleiding = "quatano";
            }
            double Qstilstandsv = Tabel27.GeefQstilstandsv(opwekker);

            // Both solar values go into the main formula; at most one of them is non-zero,
            // depending on collective or individual.
            double Qtap = Formules.Standaard.Bereken_Qtap_hoofd(AantalWooneenheden, hrww, Cconv, TAPww_hoofd, Nspec, r_tap, Qcirculatie, Qstilstandsv, Qref_solar, Qzon) * Cap;

            double Qkb = Constanten.q_kb;
            // The kitchen-boiler term only applies when bertab31RefTapExtra is 1 and is counted
            // per dwelling.
            double Qtap_kb = Formules.Standaard.Bereken_Qtap_kb(AantalWooneenheden, Qkb, bertab31RefTapExtra);

            // The total tap consumption joins the main and kitchen-boiler terms; this is the value
            // the total-consumption step receives.
            double Qtap_kj = Formules.Standaard.Bereken_Qtap(Qtap, Qtap_kb);
            mResultaat.AantalWooneenheden = AantalWooneenheden;
            mResultaat.AantalBewoners = Aantalbewoners;
            mResultaat.Gezinsfactor = gezinsfactor;
            mResultaat.Tapwater.IndividueelSysteem = !collectief;
            mResultaat.Tapwater.BeperkteLeidinglengte = (bertab27 == 1);
            mResultaat.Tapwater.HRwwLabel = HeeftHrwwLabel;
            mResultaat.Tapwater.Keukenboiler = (bertab31RefTapExtra == 1);
            mResultaat.Tapwater.HeeftBad = badAanwezig;
            mResultaat.Tapwater.HeeftDoucheWTW = douchewtw;
            mResultaat.Tapwater.OnzelfstandigeWooneenheden = AantalWooneenheden;
            // The shown efficiency is the declared one when it was used, otherwise Tabel27's
            // Nspec.
            if (OpwForfaitair)
            {
                mResultaat.Tapwater.Opwekkingsrendement = nopw;
            }
            else
            {
                mResultaat.Tapwater.Opwekkingsrendement = Nspec;
            }
            mResultaat.Tapwater.OpwekkingsrendementForfaitair = !OpwForfaitair;
            mResultaat.Tapwater.Systeem = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SysteemId);
            mResultaat.Tapwater.Type = werkelijkToestel.ToStringNL();
            mResultaat.Tapwater.Toestel = werkelijkToestel;
            mResultaat.Tapwater.RekenType = opwekker.ToStringNL();
            mResultaat.Tapwater.Opwekker = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, opwekkerId);
            mResultaat.Tapwater.VerbruikTotaal = Qtap_kj;
            mResultaat.Tapwater.CWKlasse = tapCWklasse;

            // Carrier code for tap water: 0 is gas, 1 is electricity and 2 is third-party heat.
            int warmte_bertab27 = 0;
            if (opwekker == WarmtapwaterToestelEnum.WarmteleveringDerden)
            {
                warmte_bertab27 = 2;
            }
            else if (opwekker == WarmtapwaterToestelEnum.ElektrBoiler || opwekker == WarmtapwaterToestelEnum.Warmtepompboiler)
            {
                warmte_bertab27 = 1;
            }
            else
            {
                warmte_bertab27 = 0;
            }
            mResultaat.Tapwater.VerbruikWarmte = Formules.Standaard.Bereken_Qtap_warmte(warmte_bertab27, Qtap, Constanten.Hwarmte);
            // Electricity also takes the kitchen-boiler term, which only exists for an electric
            // kitchen boiler.
            mResultaat.Tapwater.VerbruikElektra = Formules.Standaard.Bereken_Qtap_el(warmte_bertab27, Qtap, Qtap_kb, Constanten.Nel, Constanten.Hel);
            mResultaat.Tapwater.VerbruikGas = Formules.Standaard.Bereken_Qtap_gas(warmte_bertab27, Qtap, Constanten.Hgas);

            return Qtap_kj;
        }

        /// <summary>
        /// Reads the first solar system under the tap-water system and its first panel or
        /// collector. All out values are reset first, so callers always get defined values; the
        /// returned id tells whether the collector is usable.
        /// </summary>
        private Guid BepaalEigenschappenZonnecollector(Guid SysteemId, out double Aze, out double Helling, out HellingEnum HellingKlasse, out OrientatieEnum Orientatie, out ZonnecollectorTypeEnum CollectorType, out Boolean Zonnekeur)
        {
            Guid zonnecollector = Guid.Empty;
            Helling = 0;
            Aze = 0;
            HellingKlasse = HellingEnum.Onbekend;
            Orientatie = OrientatieEnum.Onbekend;
            CollectorType = ZonnecollectorTypeEnum.Onbekend;
            Zonnekeur = false;

            if (SysteemId != Guid.Empty)
            {
                if (RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, SysteemId, cRelZonneEnergieSysteem))
                {
                    DhBasisGuidLijst zonnesystemen = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelZonneEnergieSysteem);
                    if (zonnesystemen.Count > 0)
                    {
                        // Only the first solar system, and its first panel or collector, is used.
                        DhBasisGuidLijst lijst = new DhBasisGuidLijst();
                        // A PVT system holds its collector data on its panels, other systems on
                        // their collector parts.
                        if (RegelgevingDataExtractor.IsPVTsysteem(Gebouwmodel, zonnesystemen[0]))
                        {
                            if (RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, zonnesystemen[0], cRelPaneel))
                            {
                                lijst = Gebouwmodel.GeefOnderdeelSubOnderdelen(zonnesystemen[0], cRelPaneel);
                            }
                        }
                        else
                        {
                            if (RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, zonnesystemen[0], cRelZonnecollector))
                            {
                                lijst = Gebouwmodel.GeefOnderdeelSubOnderdelen(zonnesystemen[0], cRelZonnecollector);
                            }
                        }
                        if (lijst.Count > 0)
                        {
                            zonnecollector = lijst[0];
                            string orientatieStr = string.Empty;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, zonnecollector, "apertuuroppervlakte", out Aze);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, zonnecollector, "hellingshoek", out Helling);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, zonnecollector, "oriëntatie", out orientatieStr);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, zonnecollector, "zonnekeur certificaat", out Zonnekeur);
                            HellingKlasse = Enumeratie.VanDoubleNaarHelling(Helling);
                            Orientatie = global::Regelgeving.Enumeratie.VanStringNaarOrientatie(orientatieStr);
                            // The collector type comes from the solar system's type name; any text
                            // other than the two exact descriptions leaves it Onbekend, which
                            // discards the collector.
                            string omschrijving = Gebouwmodel.GeefInstantieDeelObjectNaam(zonnesystemen[0], DhDbKlasseEnum.ZonneSysteemType);
                            if (omschrijving.ToLower() == "voor tapwater")
                            {
                                CollectorType = ZonnecollectorTypeEnum.ZonneboilerTapwater;
                            }
                            else if (omschrijving.ToLower() == "voor verwarming en tapwater")
                            {
                                CollectorType = ZonnecollectorTypeEnum.ZonneboilerCombi;
                            }
                        }
                    }
                }
            }
            // The collector is discarded unless its area, tilt class, orientation and system type
            // are all known.
            if (Aze <= 0 || HellingKlasse == HellingEnum.Onbekend || Orientatie == OrientatieEnum.Onbekend || CollectorType == ZonnecollectorTypeEnum.Onbekend)
            {
                zonnecollector = Guid.Empty;
            }
            return zonnecollector;
        }

        /// <summary>
        /// Reads the HRww label only for generators whose third description names one of the listed
        /// boiler or geyser types; any other generator reports no label, and hrww then stays 1.
        /// </summary>
        private Boolean HeeftHRwwLabel(Guid OpwekkerId)
        {
            Boolean HeeftHrw = false;
            String opwekkernaam = "";
            String opwekkerEnergie = "";
            String opslagnaam = "";
            String distributienaam = "";
            String distributieEnergie = "";
            Gebouwmodel.GeefOnderdeelDeelObjecten(OpwekkerId, out opwekkernaam, out opwekkerEnergie, out distributieEnergie, out distributienaam, out opslagnaam);
            if (distributieEnergie.ToLower().Contains("cw ketel") || distributieEnergie.ToLower().Contains("hrww ketel") || distributieEnergie.ToLower() == "gasgeiser" || distributieEnergie.ToLower().Contains("hr elektra ketel") || distributieEnergie.ToLower().Contains("hr elektra-ketel"))
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "HRww-label", out HeeftHrw);
            }
            return HeeftHrw;
        }

        /// <summary>
        /// Looks for a bath part in any room of the zone; the break ends the search within one
        /// room, and once found the result stays true.
        /// </summary>
        private Boolean HeeftBad(Guid RekenzoneId)
        {
            Boolean Bad = false;
            DhBasisGuidLijst ruimtes = RegelgevingDataExtractor.GeefRekenzoneRuimtes(Gebouwmodel, RekenzoneId);
            for (int i = 0; i < ruimtes.Count; i++)
            {
                DhBasisGuidLijst onderdelen = Gebouwmodel.GeefRuimteOnderdelen(ruimtes[i]);
                foreach (Guid item in onderdelen)
                {
                    if (RegelgevingDataExtractor.IsBad(Gebouwmodel, item))
                    {
                        Bad = true;
                        break;
                    }
                }
            }
            return Bad;
        }

        /// <summary>
        /// Insulated when any pipe part under the distribution has the exact description
        /// "geïsoleerde buis"; no pipe parts means not insulated.
        /// </summary>
        private Boolean HeeftGeisoleerdeLeidingen(Guid DistributieId)
        {
            Boolean Geisoleerd = false;
            DhBasisGuidLijst onderdelen = Gebouwmodel.GeefOnderdeelSubOnderdelen(DistributieId, cRelLeiding);
            foreach (Guid item in onderdelen)
            {
                String Naam = "";
                String afgiftenaam = "";
                String afgifteEnergie = "";
                String distributienaam = "";
                String distributieEnergie = "";
                Gebouwmodel.GeefOnderdeelDeelObjecten(item, out Naam, out afgiftenaam, out distributieEnergie, out distributienaam, out afgifteEnergie);
                if (distributieEnergie.ToLower() == "geïsoleerde buis")
                {
                    Geisoleerd = true;
                }
            }
            return Geisoleerd;
        }

        private Boolean HeeftCirculatieleiding(Guid DistributieId)
        {
            Boolean Circulatie = false;
            String Naam = "";
            String afgiftenaam = "";
            String afgifteEnergie = "";
            String distributienaam = "";
            String distributieEnergie = "";
            Gebouwmodel.GeefOnderdeelDeelObjecten(DistributieId, out Naam, out afgiftenaam, out distributieEnergie, out distributienaam, out afgifteEnergie);
            if (distributieEnergie.ToLower().Contains("collectief"))
            {
                Circulatie = true;
            }
            return Circulatie;
        }

        /// <summary>
        /// Maps the tap-water generator to the device used in the tables. A collective system is
        /// Collectief regardless of its generator. Combi boilers split into vessel and tap types by
        /// the buffer vessel, then by HR, VR or CR; an unrecognised description gives Onbekend.
        /// </summary>
        private WarmtapwaterToestelEnum BepaalTapwaterToestel(Guid SysteemId, Guid OpwekkerId, out WarmtapwaterToestelEnum WerkelijkToestel)
        {
            WerkelijkToestel = WarmtapwaterToestelEnum.Onbekend;
            WarmtapwaterToestelEnum opwekker = WarmtapwaterToestelEnum.Onbekend;
            Boolean individueel = true;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "individueel systeem", out individueel);
            if (!individueel)
            {
                opwekker = WarmtapwaterToestelEnum.Collectief;
            }
            else
            {
                String opwekkernaam = "";
                String opwekkerEnergie = "";
                String opslagnaam = "";
                String distributienaam = "";
                String distributieEnergie = "";
                Gebouwmodel.GeefOnderdeelDeelObjecten(OpwekkerId, out opwekkernaam, out opslagnaam, out opwekkerEnergie, out distributienaam, out distributieEnergie);
                if (opwekkernaam.ToLower() == "cv combiketel")
                {
                    if (HeeftBuffervat(SysteemId))
                    {
                        // Within each branch "hr" is tested first, so a text containing both "hr"
                        // and "vr" becomes an HR type.
                        if (opwekkerEnergie.ToLower().Contains("hr"))
                        {
                            opwekker = WarmtapwaterToestelEnum.CombivatHR;
                        }
                        else if (opwekkerEnergie.ToLower().Contains("vr"))
                        {
                            opwekker = WarmtapwaterToestelEnum.CombivatVR;
                        }
                        else if (opwekkerEnergie.ToLower().Contains("cr") || opwekkerEnergie.ToLower().Contains("conventionele"))
                        {
                            opwekker = WarmtapwaterToestelEnum.CombivatCR;
                        }
                    }
                    else
                    {
                        if (opwekkerEnergie.ToLower().Contains("hr"))
                        {
                            opwekker = WarmtapwaterToestelEnum.CombitapHR;
                        }
                        else if (opwekkerEnergie.ToLower().Contains("vr"))
                        {
                            opwekker = WarmtapwaterToestelEnum.CombitapVR;
                        }
                        else if (opwekkerEnergie.ToLower().Contains("cr") || opwekkerEnergie.ToLower().Contains("conventionele"))
                        {
                            opwekker = WarmtapwaterToestelEnum.CombitapCR;
                        }
                    }
                }
                else if (opwekkernaam.ToLower() == "warmwater toestel")
                {
                    if (opwekkerEnergie.ToLower().Contains("elektroboiler"))
                    {
                        opwekker = WarmtapwaterToestelEnum.ElektrBoiler;
                    }
                    else if (opwekkerEnergie.ToLower().Contains("warmtepompboiler"))
                    {
                        opwekker = WarmtapwaterToestelEnum.Warmtepompboiler;
                    }
                    else if (opwekkerEnergie.ToLower().Contains("gasgeiser"))
                    {
                        String typeStr;
                        // The geyser type is read from the system, not from the generator, and
                        // compared with exact letter case; any other text leaves the device
                        // Onbekend.
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "type", out typeStr);
                        if (typeStr == "badgeiser")
                        {
                            opwekker = WarmtapwaterToestelEnum.Badgeiser;
                        }
                        else if (typeStr == "keukengeiser")
                        {
                            opwekker = WarmtapwaterToestelEnum.CombitapCR; // Een keukengeiser wordt vergelijkbaar als CR-combi beschouwd
                            WerkelijkToestel = WarmtapwaterToestelEnum.Keukengeiser;
                        }
                    }
                    else if (opwekkerEnergie.ToLower().Contains("cw ketel") || opwekkerEnergie.ToLower().Contains("cw/hrww ketel"))
                    {
                        opwekker = WarmtapwaterToestelEnum.Gasboiler;
                    }
                }
                else if (opwekkernaam.ToLower().Contains("warmtepomp"))
                {
                    opwekker = WarmtapwaterToestelEnum.Warmtepompboiler;
                }
            }
            if (WerkelijkToestel == WarmtapwaterToestelEnum.Onbekend)
            {
                WerkelijkToestel = opwekker;
            }
            return opwekker;
        }

        private Boolean HeeftBuffervat(Guid SysteemId)
        {
            return RegelgevingDataExtractor.HeeftOnderdeel(Gebouwmodel, SysteemId, cRelOpslagvat);
        }

        /// <summary>
        /// Computes auxiliary electricity from the ventilation fans plus, depending on the heating
        /// calculation type, boiler pump, electronics and fan energy, collective pump energy, or
        /// the third-party heat term. It re-derives the heating devices and the ventilation type
        /// instead of taking them from earlier steps.
        /// </summary>
        private double BerekenHulpenergie(Guid VerwarmingSysteemId, Guid TapwaterSysteemId)
        {
            double Qhulp = 0;
            double Ag = BepaalAg();
            double Nel = Constanten.Nel;
            double Hel = Constanten.Hel;
            Guid RekenzoneId = GeefRekenzone();
            Guid ventilatieSysteemId = RegelgevingDataExtractor.GeefVentilatiesysteem(Gebouwmodel, RekenzoneId);
            // Without a ventilation system, auxiliary energy stays 0 and the auxiliary result
            // fields keep their defaults.
            if (ventilatieSysteemId != Guid.Empty)
            {
                Boolean collectief = IsSysteemCollectief(VerwarmingSysteemId);
                Guid refopwekker;
                Guid refnietpref;
                Guid refdistributie;
                Guid refafgifte;
                if (!RegelgevingDataExtractor.BepaalSysteemIdsVerwarming(Gebouwmodel, VerwarmingSysteemId, out refopwekker, out refnietpref, out refdistributie, out refafgifte))
                {
                    // With a ventilation system but unresolved heating ids, the method returns 0
                    // before writing any auxiliary result field.
                    return 0;
                }
                VerwarmingTypeEnum rekenType = VerwarmingTypeEnum.Individueel;
                if (IsWarmteleveringDerden(refopwekker))
                {
                    rekenType = VerwarmingTypeEnum.WarmteLeveringdDoorDerden;
                }
                else if (collectief)
                {
                    rekenType = VerwarmingTypeEnum.Collectief;
                }
                Boolean individueelBemeterd = false;
                if (collectief)
                {
                    individueelBemeterd = IsIndividueelBemeterd(refafgifte);
                }
                VerwarmingToestelEnum werkelijkToestel;
                VerwarmingToestelEnum refOpwekker = BepaalVerwarmingToestel(refopwekker, collectief, out werkelijkToestel);
                VentilatiesysteemEnum refSysteem = BepaalSysteemVentilatie(ventilatieSysteemId);
                // Fan energy applies in all three branches and comes from Tabel36 by ventilation
                // type together with Ag.
                double Qvent = Formules.Standaard.Bereken_Qvent(Tabel36.GeefQventWisselstroom(refSysteem), Ag, Nel, Hel);

                double Ppomp_cv = 0;
                double fRV_hulp = 0;
                Boolean pompregeling = false;
                if (rekenType == VerwarmingTypeEnum.Individueel)
                {
                    double Qpomp_cv = 0;
                    double Qel_cv = 0;
                    double Qvent_cv = 0;
                    // Tabel34 decides for each reference device which of pump, electronics and fan
                    // energy apply; a device without them adds 0 for that term.
                    if (Tabel34.KanPompenergie(refOpwekker))
                    {
                        Ppomp_cv = Constanten.Ppomp_cv;
                        double t_pomp_cv = Constanten.tpomp_cv;
                        // Tabel35 marks devices with pump control, which switches to the
                        // controlled running time and marks pump control in the result.
                        if (Tabel35.PompregelingKetelBijStandaardBerekening(refOpwekker))
                        {
                            t_pomp_cv = Constanten.tpomp_cv_reg;
                            pompregeling = true;
                        }
                        Qpomp_cv = Formules.Standaard.Bereken_Qpomp_cv(Ppomp_cv, t_pomp_cv, Nel, Hel);
                    }
                    if (Tabel34.KanElektronica(refOpwekker))
                    {
                        Qel_cv = Formules.Standaard.Bereken_Qel_cv(Constanten.qel_cv, Ag, Nel, Hel);
                    }
                    if (Tabel34.KanVentilatorEnergie(refOpwekker))
                    {
                        Qvent_cv = Formules.Standaard.Bereken_Qvent_cv(Constanten.qvent_cv, Ag, Nel, Hel);
                    }
                    Qhulp = Formules.Standaard.Bereken_Qhulp_ind(Qpomp_cv, Qel_cv, Qvent_cv, Qvent);
                }
                else if (rekenType == VerwarmingTypeEnum.Collectief)
                {
                    double Qhulp_el_cv_0 = Formules.Standaard.Bereken_Qhulp_el_coll_0(Ag);
                    double t_pomp_cv_coll = Constanten.tpomp_cv_coll;
                    double f_reg_cv_coll = 1;
                    Guid refCircPomp;
                    Guid refCircPompLok;
                    RegelgevingDataExtractor.BepaalCirculatiePompIds(Gebouwmodel, refafgifte, out refCircPomp, out refCircPompLok);
                    // The collective pump factor comes from the circulation pump's "regeling pomp"
                    // property; without a pump or without the property it stays 1.
                    if (refCircPomp != Guid.Empty)
                    {
                        Boolean hulp = false;
                        if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, refCircPomp, "regeling pomp", out hulp))
                        {
                            if (hulp)
                            {
                                // Pump control in a collective system sets the regulation factor
                                // to 1.1.
                                f_reg_cv_coll = 1.1;
                                pompregeling = true;
                            }
                        }
                    }

                    double f_reserve_cv = Constanten.f_reserve;
                    double Qpomp_cv = Formules.Standaard.Bereken_Qpomp_cv_coll(t_pomp_cv_coll, f_reg_cv_coll, f_reserve_cv, Nel, Hel);

                    double Qpomp_zb = 0;
                    Guid zonneref;
                    double Aze;
                    double helling;
                    HellingEnum hellingklasse;
                    OrientatieEnum orientatie;
                    ZonnecollectorTypeEnum type;
                    Boolean KeurmerkAanwezig;
                    zonneref = BepaalEigenschappenZonnecollector(TapwaterSysteemId, out Aze, out helling, out hellingklasse, out orientatie, out type, out KeurmerkAanwezig);
                    if (zonneref != Guid.Empty)
                    {
                        int AantWoningen = BepaalAantalWooneenheden(RekenzoneId);
                        // Example: 20 m² of collector on a zone of 5 units gives 4 m² per dwelling
                        // for the solar pump energy.
                        double Aze_Woning = Aze / AantWoningen;
                        double qpomp_zb_coll_ref = Constanten.qpomp_zb_coll;
                        Qpomp_zb = Formules.Standaard.Bereken_Qpomp_zb_coll(Aze_Woning, qpomp_zb_coll_ref);
                    }
                    Qhulp = Formules.Standaard.Bereken_Qhulp_coll(Qhulp_el_cv_0, Qpomp_cv, Qpomp_zb, Qvent);
                }
                else if (rekenType == VerwarmingTypeEnum.WarmteLeveringdDoorDerden)
                {
                    double Qhulp_el_derden = Formules.Standaard.Bereken_Qhulp_el_derden(Ag);
                    Qhulp = Formules.Standaard.Bereken_Qhulp_derden(Qhulp_el_derden, Qvent);
                }

                // Pump power is only set in the individual branch with pump energy and stays 0
                // otherwise; PompvermogenForfaitair is always true here, so the report labels the
                // power "forfaitair".
                mResultaat.Hulpenergie.Pompregeling = pompregeling;
                mResultaat.Hulpenergie.Pompvermogen = Ppomp_cv;
                mResultaat.Hulpenergie.PompvermogenForfaitair = true;
                mResultaat.Hulpenergie.Ventilatiesysteem = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, ventilatieSysteemId);
                mResultaat.Hulpenergie.VentilatiesysteemType = refSysteem.ToStringNL();
                mResultaat.Hulpenergie.VerbruikTotaal = Qhulp;
                mResultaat.Hulpenergie.VerbruikElektra = Formules.Standaard.Bereken_Qhulp_el(Qhulp, Constanten.Nel, Constanten.Hel);
            }
            return Qhulp;
        }

        private double BerekenVerlichting()
        {
            double Ag = BepaalAg();
            double Nel = Constanten.Nel;
            double Hel = Constanten.Hel;
            // Lighting uses a fixed specific value from Constanten together with Ag and depends on
            // nothing else in the model.
            double Qverl = Formules.Standaard.Bereken_Qverl(Constanten.qverlichting, Ag, Nel, Hel);
            mResultaat.Verlichting.VerbruikTotaal = Qverl;
            mResultaat.Verlichting.VerbruikElektra = Formules.Standaard.Bereken_Qverl_el(Qverl, Constanten.Nel, Constanten.Hel);
            return Qverl;
        }

        /// <summary>
        /// Sums the PV yield of every panel of every PV system in the calculation zone and lists
        /// each panel for the report.
        /// </summary>
        private double BerekenFotovoltaisch()
        {
            double Qpv_tot = 0;
            foreach (Guid systeem in RegelgevingDataExtractor.GeefPVsystemen(Gebouwmodel, GeefRekenzone()))
            {
                foreach (Guid cel in Gebouwmodel.GeefBouwdeelOnderdelen(systeem, cRelPanelen))
                {
                    double Nel = Constanten.Nel;
                    double f_ren = Constanten.RF_PV;
                    double spv = 0;
                    String type = string.Empty;
                    Boolean spv_forfaitair = true;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, cel, "type cel", out type);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, cel, "Watt-piek vermogen per m²", out spv);
                    // Cells count as amorphous unless their type text contains "kristallijn".
                    PVCellenTypeEnum pvtype = PVCellenTypeEnum.amorf;
                    if (type.ToLower().Contains("kristallijn"))
                    {
                        pvtype = PVCellenTypeEnum.mono_multikristallijn;
                    }
                    // Without a declared peak power per m², the table value for the cell type is
                    // used.
                    if (spv <= 0)
                    {
                        // spv_forfaitair is false when the table value is used; the result stores
                        // its negation, so WattPiekForfaitair is true for table values and the
                        // report then shows "forfaitair".
                        spv_forfaitair = false;
                        spv = Tabel37.GeefSpv(pvtype);
                    }
                    OrientatieEnum orientatie = OrientatieEnum.Onbekend;
                    HellingEnum helling = HellingEnum.Onbekend;
                    double Ap = 0;
                    double hellingshoek = 0;
                    String orientatiestr = string.Empty;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, cel, "apertuuroppervlakte", out Ap);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, cel, "oriëntatie", out orientatiestr);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, cel, "hellingshoek", out hellingshoek);
                    helling = Enumeratie.VanDoubleNaarHelling(hellingshoek);
                    orientatie = global::Regelgeving.Enumeratie.VanStringNaarOrientatie(orientatiestr);
                    if (helling != HellingEnum.Onbekend && orientatie != OrientatieEnum.Onbekend)
                    {
                        double Zpv_Rpv = Tabel4.GeefZze_PV_Rze_PV(orientatie, helling);
                        double qzon_z_v_jaar = Constanten.qzon_z_v_jaar;
                        double Qpv = Formules.Standaard.Bereken_QPV(f_ren, spv, Zpv_Rpv, Ap, qzon_z_v_jaar, Nel);
                        Qpv_tot += Qpv;
                    }
                    else
                    {
                        // A panel with an unknown tilt or orientation adds no yield but is still
                        // listed in the report.
                        mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Onbekende hellingshoek of oriëntatie bij pv-paneel", cEpaNaam, "Bepaling energiebijdrage PV cellen", cel));
                    }
                    EPAResultaatPVPaneel resultaat = new EPAResultaatPVPaneel();
                    resultaat.Type = pvtype;
                    resultaat.Hellingshoek = helling.ToStringNL();
                    resultaat.HellingshoekInGraden = Convert.ToInt32(hellingshoek);
                    resultaat.Orientatie = orientatie;
                    resultaat.PaneelOppervlakte = Ap;
                    resultaat.WattPiek = spv;
                    resultaat.WattPiekForfaitair = !spv_forfaitair;
                    mResultaat.Fotovoltaisch.Panelen.Add(resultaat);
                }
            }
            mResultaat.Fotovoltaisch.BijdrageTotaal = Qpv_tot;
            // This electricity contribution is subtracted from electricity consumption in
            // BerekenTotaalEnergiegebruik.
            mResultaat.Fotovoltaisch.BijdrageElektra = Formules.Standaard.Bereken_QPV_el(Qpv_tot, Constanten.Nel, Constanten.Hel);
            return Qpv_tot;
        }

        /// <summary>
        /// Computes the electricity produced by a CHP generator from the coverage ratio and gross
        /// heating demand handed over by the heating step. It re-derives the preferent device and
        /// contributes only for micro-CHP, its HRe variant or collective CHP; otherwise it returns
        /// 0 and leaves the Wkk fields as they are.
        /// </summary>
        private double BerekenMicrowkk(Guid SysteemId, double dverw, double Qbeh_verw_bruto)
        {
            double Qkw = 0;
            Guid refopwekker;
            Guid refnietpref;
            Guid refdistributie;
            Guid refafgifte;
            if (!RegelgevingDataExtractor.BepaalSysteemIdsVerwarming(Gebouwmodel, SysteemId, out refopwekker, out refnietpref, out refdistributie, out refafgifte))
            {
                return 0;
            }
            Boolean collectief = IsSysteemCollectief(SysteemId);
            VerwarmingToestelEnum werkelijk;
            VerwarmingToestelEnum refOpwekker = BepaalVerwarmingToestel(refopwekker, collectief, out werkelijk);
            if (refOpwekker == VerwarmingToestelEnum.MicroWKK || refOpwekker == VerwarmingToestelEnum.MicroWKKHRe || refOpwekker == VerwarmingToestelEnum.WKK)
            {
                double Nel_ref_microWKK = Constanten.Nel_marg;
                Qkw = Formules.Standaard.Bereken_Qwkk(dverw, Nel_ref_microWKK, Qbeh_verw_bruto);
                // The CHP ratio is a fixed standard value.
                mResultaat.Wkk.Ratio = 0.1;
                mResultaat.Wkk.RatioForfaitair = true;
                mResultaat.Wkk.BijdrageTotaal = Qkw;
                mResultaat.Wkk.BijdrageElektra = Formules.Standaard.Bereken_Qwkk_el(Qkw, Constanten.Nel_marg, Constanten.Hel);
            }
            return Qkw;
        }

        /// <summary>
        /// Both overloads build a left-aligned row; the three-column one adds a remark column.
        /// </summary>
        private void VoegTabelRijToe(RegelgevingRapport Rapport, string Omschrijving, string Waarde)
        {
            List<String> items = new List<string>();
            items.Add(Omschrijving);
            items.Add(Waarde);
            Rapport.NieuweTabelRijLinks(items);
        }

        private void VoegTabelRijToe(RegelgevingRapport Rapport, string Omschrijving, string Waarde, string Opmerking)
        {
            List<String> items = new List<string>();
            items.Add(Omschrijving);
            items.Add(Waarde);
            items.Add(Opmerking);
            Rapport.NieuweTabelRijLinks(items);
        }

        /// <summary>
        /// Writes the report from mResultaat in a fixed order: results, CO2, assumptions and
        /// building data; then construction data; then the installations; and finally the PV table,
        /// which only appears with a positive PV yield.
        /// </summary>
        private void MaakRapportEPA(RegelgevingRapport Rapport)
        {
            Rapport.NieuwHoofdstuk("Energieprestatie advies berekening volgens ISSO 82.3 voor woningbouw");
            Rapport.TekstRegel("EPA rekenkern versie 1.0.1");
            Rapport.LegeRegel();
            MaakTabelResultaat(Rapport);
            Rapport.LegeRegelLaag();
            MaakTabelCO2(Rapport);
            Rapport.LegeRegelLaag();
            MaakTabelUitgangspunten(Rapport);
            Rapport.LegeRegelLaag();
            MaakTabelGebouwgegevens(Rapport);
            Rapport.NieuwHoofdstuk("Bouwkundige gegevens");
            Rapport.LegeRegel();
            MaakTabelSchillen(Rapport);

            Rapport.NieuwHoofdstuk("Installatie gegevens");
            Rapport.LegeRegel();
            MaakTabelVerwarming(Rapport);
            Rapport.LegeRegel();
            MaakTabelTapwater(Rapport);
            Rapport.LegeRegel();
            MaakTabelVentilatie(Rapport);
            Rapport.LegeRegel();
            MaakTabelHulpenergie(Rapport);
            Rapport.LegeRegel();

            MaakTabelZonnestroom(Rapport);
        }

        /// <summary>
        /// Lists the consumption posts, the production posts and the carrier totals in MJ, then the
        /// index and label.
        /// </summary>
        private void MaakTabelResultaat(RegelgevingRapport Rapport)
        {
            List<String> kolomtitels = new List<string>();
            kolomtitels.Add("energiepost\n ");
            kolomtitels.Add("symbool\n ");
            kolomtitels.Add("hoeveelheid\n[MJ]");
            Rapport.NieuweTabel("Resultaten", kolomtitels);

            // Energiegebruik
            Rapport.NieuweTabelRij("ENERGIEGEBRUIK");
            Rapport.MaakCelBold(0);
            List<String> items = new List<string>();
            items.Add("Ruimteverwarming");
            items.Add("Q;rv");
            items.Add(mResultaat.Verwarming.VerbruikTotaal.ToString("F0"));
            Rapport.NieuweTabelRij(items);
            items = new List<string>();
            items.Add("Warm tapwater");
            items.Add("Q;tap");
            items.Add(mResultaat.Tapwater.VerbruikTotaal.ToString("F0"));
            Rapport.NieuweTabelRij(items);
            items = new List<string>();
            items.Add("Hulpenergie");
            items.Add("Q;hulp");
            items.Add(mResultaat.Hulpenergie.VerbruikTotaal.ToString("F0"));
            Rapport.NieuweTabelRij(items);
            items = new List<string>();
            items.Add("Verlichting");
            items.Add("Q;verl");
            items.Add(mResultaat.Verlichting.VerbruikTotaal.ToString("F0"));
            Rapport.NieuweTabelRij(items);
            Rapport.LegeTabelRij();

            // Energieproductie
            Rapport.NieuweTabelRij("ENERGIEPRODUCTIE");
            Rapport.MaakCelBold(0);
            items = new List<string>();
            items.Add("Fotovoltaïsch");
            items.Add("Q;pv");
            // Production is shown with a minus sign because it reduces the total.
            if (mResultaat.Fotovoltaisch.BijdrageTotaal > 0)
            {
                // A zero yield is shown as it is, without a minus sign.
                items.Add("-" + mResultaat.Fotovoltaisch.BijdrageTotaal.ToString("F0"));
            }
            else
            {
                items.Add(mResultaat.Fotovoltaisch.BijdrageTotaal.ToString("F0"));
            }
            Rapport.NieuweTabelRij(items);
            items = new List<string>();
            items.Add("Microwkk");
            items.Add("Q;wkk");
            if (mResultaat.Wkk.BijdrageTotaal > 0)
            {
                items.Add("-" + mResultaat.Wkk.BijdrageTotaal.ToString("F0"));
            }
            else
            {
                items.Add(mResultaat.Wkk.BijdrageTotaal.ToString("F0"));
            }
            Rapport.NieuweTabelRij(items);
            Rapport.LegeTabelRij();

            // Totaal
            Rapport.NieuweTabelRij("TOTAAL");
            Rapport.MaakCelBold(0);
            items = new List<string>();
            items.Add("Totaal energiegebruik aardgas");
            items.Add("Q;tot;gas");
            // Carrier totals are converted back to MJ from gas volume, heat and electricity;
            // electricity may be negative when production exceeds use.
            items.Add(Formules.Standaard.Bereken_Qtot_gas_MJ(mResultaat.VerbruikGas, Constanten.Hgas).ToString("F0"));
            // With heat supply, the gas row is added before the heat row; otherwise the gas row is
            // added by line 2507.
            if (mResultaat.VerbruikWarmte > 0)
            {
                Rapport.NieuweTabelRij(items);
                items = new List<string>();
                items.Add("Externe warmtelevering");
                items.Add("Q;tot;warmte");
                items.Add(Formules.Standaard.Bereken_Qtot_warmte_MJ(mResultaat.VerbruikWarmte, Constanten.Hwarmte).ToString("F0"));
            }
            Rapport.NieuweTabelRij(items);
            items = new List<string>();
            items.Add("Totaal energiegebruik elektriciteit");
            items.Add("Q;tot;el");
            items.Add(Formules.Standaard.Bereken_Qtot_el_MJ(mResultaat.VerbruikElektra, Constanten.Hel, Constanten.Nel).ToString("F0"));
            Rapport.NieuweTabelRij(items);
            items = new List<string>();
            items.Add("Totaal energiegebruik");
            items.Add("Q;tot");
            items.Add(mResultaat.VerbruikTotaal.ToString("F0"));
            Rapport.NieuweTabelRij(items);
            // The bold cells mark the description and the value of the total row.
            Rapport.MaakCelBold(0);
            Rapport.MaakCelBold(2);

            // EI en Label
            Rapport.NieuweTabelRij(" ");
            items = new List<string>();
            items.Add("Energie index");
            items.Add("EI");
            items.Add(mResultaat.EnergieIndex.ToString("F2"));
            Rapport.NieuweTabelRij(items);
            items = new List<string>();
            items.Add("Energielabel");
            items.Add(" ");
            items.Add(mResultaat.EnergieLabel);
            Rapport.NieuweTabelRij(items);
            Rapport.MaakCelBold(0);
            Rapport.MaakCelBold(2);
            Rapport.SluitTabel();
        }

        /// <summary>
        /// Writes one row for each carrier with positive consumption and a total row that is always
        /// present; the total shows CO2Totaal as computed, including a carrier that has no row of
        /// its own.
        /// </summary>
        private void MaakTabelCO2(RegelgevingRapport Rapport)
        {
            List<String> kolomtitels = new List<string>();
            kolomtitels.Add("energiedrager\n ");
            kolomtitels.Add("hoeveelheid\n ");
            kolomtitels.Add("omrekeningsfactor\n ");
            kolomtitels.Add("CO2-uitstoot\n[kg]");
            Rapport.NieuweTabel("CO2-emissie", kolomtitels);
            List<String> items = new List<string>();
            if (mResultaat.VerbruikGas > 0)
            {
                items.Add("Aardgas");
                items.Add(mResultaat.VerbruikGas.ToString("F0") + " m³");
                // Conversion factors are printed with two, three and one decimals for gas,
                // electricity and heat respectively.
                items.Add(Constanten.f_CO2_gas.ToString("F2") + " kg/m³");
                items.Add(mResultaat.CO2Gas.ToString("F0"));
                Rapport.NieuweTabelRij(items);
                items = new List<string>();
            }
            if (mResultaat.VerbruikElektra > 0)
            {
                items.Add("Elektriciteit");
                items.Add(mResultaat.VerbruikElektra.ToString("F0") + " kWh");
                items.Add(Constanten.f_CO2_el.ToString("F3") + " kg/kWh");
                items.Add(mResultaat.CO2Elektra.ToString("F0"));
                Rapport.NieuweTabelRij(items);
                items = new List<string>();
            }
            if (mResultaat.VerbruikWarmte > 0)
            {
                items.Add("Externe warmtelevering");
                items.Add(mResultaat.VerbruikWarmte.ToString("F1") + " GJ");
                items.Add(Constanten.f_CO2_warmte.ToString("F1") + " kg/GJ");
                items.Add(mResultaat.CO2Warmte.ToString("F0"));
                Rapport.NieuweTabelRij(items);
                items = new List<string>();
            }
            items.Add(cEpaTotaal);
            items.Add(" ");
            items.Add(" ");
            items.Add(mResultaat.CO2Totaal.ToString(0));
            Rapport.NieuweTabelRij(items);
            Rapport.MaakCelBold(0);
            Rapport.MaakCelBold(3);
            Rapport.SluitTabel();
        }

        /// <summary>
        /// Fixed assumptions, except the occupant count and family factor taken from the tap-water
        /// step; the temperature matches the 18 °C of the heat-loss step and the correction factor
        /// the fi of 1.
        /// </summary>
        private void MaakTabelUitgangspunten(RegelgevingRapport Rapport)
        {
            Rapport.NieuweTabel("Uitgangspunten", " ", 3);
            VoegTabelRijToe(Rapport, "type berekening", "standaard");
            VoegTabelRijToe(Rapport, "aantal bewoners", mResultaat.AantalBewoners.ToString("F1"));
            VoegTabelRijToe(Rapport, "gezinsfactor GGF", mResultaat.Gezinsfactor.ToString("F2"));
            VoegTabelRijToe(Rapport, "gemiddelde binnentemperatuur", "18 °C");
            VoegTabelRijToe(Rapport, "interne warmteproductie", "6 W/m²");
            VoegTabelRijToe(Rapport, "ventilatiecorrectiefactor", "1,0");
            Rapport.SluitTabel();
        }

        private void MaakTabelGebouwgegevens(RegelgevingRapport Rapport)
        {
            Rapport.NieuweTabel("Woning", "gebouwgegevens", 3);
            VoegTabelRijToe(Rapport, "gebruiksoppervlakte", mResultaat.Gebruiksoppervlakte.ToStringOpp() + " m²");
            VoegTabelRijToe(Rapport, "verliesoppervlakte", mResultaat.Verliesoppervlakte.ToStringOpp() + " m²");
            VoegTabelRijToe(Rapport, "woningtype", mResultaat.Gebouwtype);
            VoegTabelRijToe(Rapport, "kierdichting", mResultaat.Kierdichting.ToStringNL());
            // The dwelling-unit row only appears when the zone holds more than one unit.
            if (mResultaat.AantalWooneenheden > 1)
            {
                VoegTabelRijToe(Rapport, "aantal onzelfstandige wooneenheden", mResultaat.AantalWooneenheden.ToString());
            }
            if (mResultaat.Verwarming.BesparingSerre > 0)
            {
                VoegTabelRijToe(Rapport, "energiebesparing door serre of balkonafdichting", mResultaat.Verwarming.BesparingSerre.ToString(0) + " MJ");
            }
            VoegTabelRijToe(Rapport, " ", " ");
            VoegTabelRijToe(Rapport, "verwarmingsysteem", mResultaat.Verwarming.Systeem);
            VoegTabelRijToe(Rapport, "tapwatersysteem", mResultaat.Tapwater.Systeem);
            VoegTabelRijToe(Rapport, "ventilatiesysteem", mResultaat.Hulpenergie.Ventilatiesysteem);
            Rapport.SluitTabel();
        }

        /// <summary>
        /// Groups constructions and frames by orientation in the order of the orientation enum,
        /// skipping orientations with nothing to show. Within a group, constructions come first
        /// sorted by name, then frames sorted by name with their parts indented under them in
        /// stored order.
        /// </summary>
        private void MaakTabelSchillen(RegelgevingRapport Rapport)
        {
            List<String> kolomtitels = new List<string>();
            kolomtitels.Add("naam\n ");
            kolomtitels.Add("begrenzing\n ");
            kolomtitels.Add("oppervlakte\n[m²]");
            kolomtitels.Add("Rc-waarde\n[m²K/W]");
            kolomtitels.Add("ZTA-waarde\n ");
            kolomtitels.Add("U-waarde\n[W/m²K]");
            Rapport.NieuweTabel("Schillen", kolomtitels);
            foreach (OrientatieEnum Orientatie in global::Regelgeving.Enumeratie.GeefCompleteEnumLijst<OrientatieEnum>())
            {
                IEnumerable<EPAResultaatConstructie> lijstConstructies = mResultaat.Constructies.Where(x => x.Orientatie == Orientatie);
                IEnumerable<EPAResultaatKozijn> lijstKozijnen = mResultaat.Kozijnen.Where(x => x.Orientatie == Orientatie);
                if (lijstConstructies.Count() > 0 || lijstKozijnen.Count() > 0)
                {
                    // Constructions without a known orientation are grouped under "OVERIGE".
                    string oriënt = "OVERIGE";
                    if (Orientatie != OrientatieEnum.Onbekend)
                    {
                        oriënt = Orientatie.ToString().ToUpper();
                    }
                    Rapport.NieuweTabelRij(oriënt);
                    Rapport.MaakCelBold(0);

                    List<String> items = new List<string>();
                    foreach (EPAResultaatConstructie constructie in lijstConstructies.OrderBy(x => x.Naam))
                    {
                        items = new List<string>();
                        items.Add(" " + constructie.Naam);
                        items.Add(constructie.Begrenzing);
                        items.Add(constructie.Oppervlakte.ToString("F2"));
                        // Rc and ZTA cells stay blank when not positive; an attic part, for
                        // example, has neither.
                        if (constructie.RCwaarde > 0)
                        {
                            items.Add(constructie.RCwaarde.ToString("F2"));
                        }
                        else
                        {
                            items.Add(" ");
                        }
                        if (constructie.ZTAwaarde > 0)
                        {
                            items.Add(constructie.ZTAwaarde.ToString("F2"));
                        }
                        else
                        {
                            items.Add(" ");
                        }
                        items.Add(constructie.Uwaarde.ToString("F2"));
                        Rapport.NieuweTabelRij(items);
                    }
                    foreach (EPAResultaatKozijn kozijn in lijstKozijnen.OrderBy(x => x.Naam))
                    {
                        items = new List<string>();
                        items.Add(" " + kozijn.Naam);
                        items.Add(" ");
                        items.Add(kozijn.Oppervlakte.ToString("F2"));
                        items.Add(" ");
                        items.Add(" ");
                        items.Add(" ");
                        Rapport.NieuweTabelRij(items);
                        foreach (EPAResultaatConstructie glasvlak in kozijn.Constructies)
                        {
                            items = new List<string>();
                            items.Add("   " + glasvlak.Naam);
                            items.Add(glasvlak.Begrenzing);
                            items.Add(glasvlak.Oppervlakte.ToString("F2"));
                            if (glasvlak.RCwaarde > 0)
                            {
                                items.Add(glasvlak.RCwaarde.ToString("F2"));
                            }
                            else
                            {
                                items.Add(" ");
                            }
                            if (glasvlak.ZTAwaarde > 0)
                            {
                                items.Add(glasvlak.ZTAwaarde.ToString("F2"));
                            }
                            else
                            {
                                items.Add(" ");
                            }
                            items.Add(glasvlak.Uwaarde.ToString("F2"));
                            Rapport.NieuweTabelRij(items);
                        }
                    }
                }
            }
            Rapport.SluitTabel();
        }

        /// <summary>
        /// Shows the heating system; generator power, coverage ratio and the non-preferent
        /// generator block only appear when a non-preferent generator name is set.
        /// </summary>
        private void MaakTabelVerwarming(RegelgevingRapport Rapport)
        {
            Rapport.NieuweTabel("Verwarmingsinstallatie", mResultaat.Verwarming.Systeem, 4);
            VoegTabelRijToe(Rapport, "individueel systeem", mResultaat.Verwarming.IndividueelSysteem.ToStringNL(), " ");
            if (mResultaat.Verwarming.IndividueelSysteem)
            {
                VoegTabelRijToe(Rapport, "individuele bemetering", "quatano", " ");
            }
            else
            {
                VoegTabelRijToe(Rapport, "individuele bemetering", mResultaat.Verwarming.IndividueelBemeterd.ToStringNL(), " ");
            }
            VoegTabelRijToe(Rapport, "optimale regeling", mResultaat.Verwarming.OptimaleRegeling.ToStringNL(), " ");
            VoegTabelRijToe(Rapport, "leidingen in onverwarmde ruimten", mResultaat.Verwarming.LeidingenOR.ToStringNL(), " ");
            string isolatie = "quatano";
            // The insulation row shows a value only when pipes run through unheated spaces.
            if (mResultaat.Verwarming.LeidingenOR)
            {
                isolatie = mResultaat.Verwarming.LeidingIsolatie.ToStringNL();
            }
            VoegTabelRijToe(Rapport, "geïsoleerde leidingen", isolatie, " ");
            VoegTabelRijToe(Rapport, "systeemrendement", mResultaat.Verwarming.Systeemrendement.ToString("F3"), " ");
            // The combined efficiency is only shown when a non-preferent generator exists, since
            // only then does it differ from the preferent one.
            if (mResultaat.Verwarming.NietPreferenteOpwekker != null && mResultaat.Verwarming.NietPreferenteOpwekker != string.Empty)
            {
                VoegTabelRijToe(Rapport, "opwekkingsrendement", mResultaat.Verwarming.Opwekkingsrendement.ToString("F3"), " ");
            }
            VoegTabelRijToe(Rapport, " ", " ", " ");
            VoegTabelRijToe(Rapport, "preferente opwekker", mResultaat.Verwarming.PreferenteOpwekker);
            Rapport.MaakCelBold(0);
            string refTR = " ";
            if (!string.IsNullOrEmpty(mResultaat.Verwarming.PreferentRekenType))
            {
                refTR = "Er wordt gerekend met " + mResultaat.Verwarming.PreferentRekenType;
            }
            VoegTabelRijToe(Rapport, "type", mResultaat.Verwarming.PreferentType, refTR);
            VoegTabelRijToe(Rapport, "aanvoertemperatuur", mResultaat.Verwarming.PreferentTemperatuur, " ");
            if (!String.IsNullOrWhiteSpace(mResultaat.Verwarming.PreferentBinnen))
            {
                VoegTabelRijToe(Rapport, "binnen thermische schil", mResultaat.Verwarming.PreferentBinnen, " ");
            }
            string refOR = "forfaitair";
            if (!mResultaat.Verwarming.PreferentRendementForfaitair)
            {
                refOR = "eigen opgave";
            }
            VoegTabelRijToe(Rapport, "opwekkingsrendement", mResultaat.Verwarming.PreferentRendement.ToString("F3"), refOR);
            if (mResultaat.Verwarming.NietPreferenteOpwekker != null && mResultaat.Verwarming.NietPreferenteOpwekker != string.Empty)
            {
                VoegTabelRijToe(Rapport, "vermogen", mResultaat.Verwarming.PreferentVermogen.ToString("F1") + " kW", " ");
                VoegTabelRijToe(Rapport, "dekkingsgraad", mResultaat.Verwarming.PreferentDekkingsgraad.ToString("F2"), " ");
                VoegTabelRijToe(Rapport, " ", " ", " ");
                VoegTabelRijToe(Rapport, "niet-preferente opwekker", mResultaat.Verwarming.NietPreferenteOpwekker, " ");
                Rapport.MaakCelBold(0);
                refTR = " ";
                if (!String.IsNullOrEmpty(mResultaat.Verwarming.NietPreferentRekenType))
                {
                    refTR = "Er wordt gerekend met " + mResultaat.Verwarming.NietPreferentRekenType;
                }
                VoegTabelRijToe(Rapport, "type", mResultaat.Verwarming.NietPreferentType, refTR);
                refOR = "forfaitair";
                if (!mResultaat.Verwarming.NietPreferentRendementForfaitair)
                {
                    refOR = "eigen opgave";
                }
                VoegTabelRijToe(Rapport, "opwekkingsrendement", mResultaat.Verwarming.NietPreferentRendement.ToString("F3"), refOR);
                VoegTabelRijToe(Rapport, "vermogen", mResultaat.Verwarming.NietPreferentVermogen.ToString("F1") + " kW", " ");
            }
            Rapport.SluitTabel();
        }

        /// <summary>
        /// Shows the tap-water system; gross demand and CW class only appear when the
        /// declared-efficiency path of a non-heat-pump generator set a gross demand, and the solar
        /// block only with a usable collector.
        /// </summary>
        private void MaakTabelTapwater(RegelgevingRapport Rapport)
        {
            Rapport.NieuweTabel("Warmtapwaterinstallatie", mResultaat.Tapwater.Systeem, 4);
            VoegTabelRijToe(Rapport, "individueel systeem", mResultaat.Tapwater.IndividueelSysteem.ToStringNL(), " ");
            if (!mResultaat.Tapwater.IndividueelSysteem)
            {
                VoegTabelRijToe(Rapport, "circulatieleiding", mResultaat.Tapwater.Circulatieleiding, " ");
            }
            VoegTabelRijToe(Rapport, "beperkte leidinglengte", mResultaat.Tapwater.BeperkteLeidinglengte.ToStringNL(), " ");
            VoegTabelRijToe(Rapport, "keukenboiler aanwezig", mResultaat.Tapwater.Keukenboiler.ToStringNL(), " ");
            VoegTabelRijToe(Rapport, " ", " ", " ");
            VoegTabelRijToe(Rapport, "preferente opwekker", mResultaat.Tapwater.Opwekker);
            Rapport.MaakCelBold(0);
            string refTR = " ";
            if (!string.IsNullOrEmpty(mResultaat.Tapwater.RekenType))
            {
                refTR = "Er wordt gerekend met " + mResultaat.Tapwater.RekenType;
            }
            VoegTabelRijToe(Rapport, "type", mResultaat.Tapwater.Type, refTR);
            string refOR = "forfaitair";
            if (!mResultaat.Tapwater.OpwekkingsrendementForfaitair)
            {
                refOR = "eigen opgave";
            }
            VoegTabelRijToe(Rapport, "HRww label", mResultaat.Tapwater.HRwwLabel.ToStringNL(), " ");
            VoegTabelRijToe(Rapport, "opwekkingsrendement", mResultaat.Tapwater.Opwekkingsrendement.ToString("F3"), refOR);
            if (mResultaat.Tapwater.BrutoBehoefte > 0)
            {
                VoegTabelRijToe(Rapport, "bruto tapwaterbehoefte", mResultaat.Tapwater.BrutoBehoefte.ToString("F0") + " MJ");
                VoegTabelRijToe(Rapport, "CW klasse", mResultaat.Tapwater.CWKlasse.ToString());
            }
            if (mResultaat.Tapwater.ZonneboilerNaam != string.Empty)
            {
                VoegTabelRijToe(Rapport, " ", " ", " ");
                VoegTabelRijToe(Rapport, "zonneboiler", mResultaat.Tapwater.ZonneboilerNaam);
                Rapport.MaakCelBold(0);
                VoegTabelRijToe(Rapport, "type", mResultaat.Tapwater.ZonneboilerType);
                VoegTabelRijToe(Rapport, "apertuuroppervlakte", mResultaat.Tapwater.ZonneboilerOppervlakte.ToStringOpp() + " m²");
                VoegTabelRijToe(Rapport, "hellinghoek", mResultaat.Tapwater.ZonneboilerHellingshoek);
                VoegTabelRijToe(Rapport, "oriëntatie", mResultaat.Tapwater.ZonneboilerOrientatie.ToString().ToLower());
                VoegTabelRijToe(Rapport, "zonnekeur", mResultaat.Tapwater.ZonneboilerZonnekeur ? "ja" : "nee");
            }
            Rapport.SluitTabel();
        }

        /// <summary>
        /// The WTW efficiency and heat-pump boiler overventilation rows only appear when positive.
        /// </summary>
        private void MaakTabelVentilatie(RegelgevingRapport Rapport)
        {
            Rapport.NieuweTabel("Ventilatiesysteem", mResultaat.Ventilatie.Systeem, 4);
            VoegTabelRijToe(Rapport, "systeemtype", mResultaat.Ventilatie.Type);
            VoegTabelRijToe(Rapport, "luchtdoorlatendheid (qv10)", mResultaat.Ventilatie.Luchtdoorlatendheid.ToString(1) + " dm³/s");
            if (mResultaat.Ventilatie.RendementWTW > 0)
            {
                VoegTabelRijToe(Rapport, "rendement wtw", mResultaat.Ventilatie.RendementWTW.ToString(2));
            }
            if (mResultaat.Ventilatie.OverventilatieWPboiler > 0)
            {
                VoegTabelRijToe(Rapport, "overventilatie wp-boiler", mResultaat.Ventilatie.OverventilatieWPboiler.ToString(1) + " dm³/s");
            }
            Rapport.SluitTabel();
        }

        /// <summary>
        /// Shows ventilation type, pump control and pump power as written by the auxiliary-energy
        /// step.
        /// </summary>
        private void MaakTabelHulpenergie(RegelgevingRapport Rapport)
        {
            Rapport.NieuweTabel("Hulpenergie", " ", 4);
            VoegTabelRijToe(Rapport, "ventilatiesysteem", mResultaat.Hulpenergie.VentilatiesysteemType, " ");
            VoegTabelRijToe(Rapport, "pompregeling cv", mResultaat.Hulpenergie.Pompregeling.ToStringNL(), " ");
            string refOR = "forfaitair";
            if (!mResultaat.Hulpenergie.PompvermogenForfaitair)
            {
                refOR = "eigen opgave";
            }
            VoegTabelRijToe(Rapport, "pompvermogen cv", mResultaat.Hulpenergie.Pompvermogen.ToString("F2") + " kW", refOR);
            Rapport.SluitTabel();
        }

        private void MaakTabelZonnestroom(RegelgevingRapport Rapport)
        {
            // The PV table is only written when the total yield is positive.
            if (mResultaat.Fotovoltaisch.BijdrageTotaal > 0)
            {
                Rapport.NieuweTabel("Fotovoltaïsche cellen", " ", 4);
                // One block of four rows is written for each panel, including panels without
                // yield, as long as the total yield is positive.
                foreach (EPAResultaatPVPaneel panelen in mResultaat.Fotovoltaisch.Panelen)
                {
                    VoegTabelRijToe(Rapport, "oppervlak panelen", panelen.PaneelOppervlakte.ToString("F2") + " m²", " ");
                    VoegTabelRijToe(Rapport, "hellingshoek", panelen.Hellingshoek, " ");
                    VoegTabelRijToe(Rapport, "oriëntatie", panelen.Orientatie.ToString().ToLower(), " ");
                    string refOR = "forfaitair";
                    if (!panelen.WattPiekForfaitair)
                    {
                        refOR = "eigen opgave";
                    }
                    VoegTabelRijToe(Rapport, "Watt-piek vermogen", panelen.WattPiek.ToString("F0") + " Wp/m²", refOR);
                }
                Rapport.SluitTabel();
            }
        }
    }
}
