/*
 * Runs the energy-performance calculation and turns its results into energy totals, a CO2 figure
 * and report rows. The public entry points set the mEzie or mEzieMix flag, let VoldoetEPC fill the
 * shared mResultaat, and then build the totals with MaakEzieUitvoer. BepaalTotaalEnergiegebruik is
 * the core. It loops over every energy carrier and gathers heating, tap water, cooling, summer
 * comfort, dehumidification, ventilation, lighting and auxiliary energy. It converts these to
 * primary energy with the Tabel5_4 factors, can subtract solar electricity production, and writes
 * report rows to mOpmerkingen. Most results are added with += or Add rather than assigned, so each
 * call adds onto whatever mResultaat already holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA.RegelgevingDienst;
using LorsaLin;
using DhGebouwModel;
using Regelgeving.EzieData;
using Regelgeving.NEN7120Data;
using Regelgeving.Rapportage;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        #region Methodes
        #region public
        /// <summary>
        /// Runs the full calculation, reads the totals back into the message list and derives the
        /// CO2 figure. The boolean result is the verdict of VoldoetEPC alone. Rapport is not passed
        /// to the calculation itself; it is only filled by MaakRapportEBuddy at the end.
        /// </summary>
        public bool VoerEzieBerekeningUit(bool Uitgebreid, RegelgevingRapport Rapport, out IEzieUitvoer Totalen, out double CO2tot, out RegelgevingValidatie Opmerkingen)
        {
            // Set before VoldoetEPC runs, so anything that reads mEzie during that calculation
            // sees it.
            mEzie = true;
            // Opmerkingen is the list produced by VoldoetEPC; the Ezie rows below are appended to
            // that same object.
            bool lRetval = VoldoetEPC(Uitgebreid, null, out Opmerkingen); //voer epc berekening uit

            // This instance is replaced by the out parameter of MaakEzieUitvoer; only the returned
            // list is used.
            RegelgevingValidatie lOpmerkingen = new RegelgevingValidatie();
            Totalen = MaakEzieUitvoer(mResultaat, out lOpmerkingen); // maak totalen uitvoer

            // A blank row separates the EPC messages from the Ezie totals that follow.
            Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, " ", " ", " ", null, " ", " ", " ")); // lege regel
            // Each totals row reads element 0 of its collection, so MaakEzieUitvoer must return at
            // least one entry for every carrier, otherwise the indexing fails.
            Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "E;nEPus;el [MJ]", "Ezie", " ", null, " ", Totalen.Elektriciteit[0].E_nEPus_el.ToString(0), TOTAALNAAM));
            Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Water [m3]", "Ezie", " ", null, " ", Totalen.Water[0].ToString(0), TOTAALNAAM));
            Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Aardgas [m3]", "Ezie", " ", null, " ", Totalen.Aardgas[0].Gas_tot_m3.ToString(0), TOTAALNAAM));
            Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Elektriciteit [kWh]", "Ezie", " ", null, " ", Totalen.Elektriciteit[0].Elek_tot_kWh.ToString(0), TOTAALNAAM));
            Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Stookolie [l]", "Ezie", " ", null, " ", Totalen.Stookolie[0].Olie_tot_l.ToString(0), TOTAALNAAM));
            Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Biomassa/hout [kg]", "Ezie", " ", null, " ", Totalen.BiomassaHout[0].Bio_tot_kg.ToString(0), TOTAALNAAM));
            Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Externe energie [MJ]", "Ezie", " ", null, " ", Totalen.ExterneEnergie[0].EL_tot.ToString(0), TOTAALNAAM));

            // Messages from building the totals come after the total rows, not before them.
            Opmerkingen.Items.AddRange(lOpmerkingen.Items);

            // Bereken CO2tot 
            double Aardgas = Totalen.Aardgas[0].Gas_tot * Tabel5_5.K_CO2(EnergiedragerEnum.Gas);
            // Electricity alone is first multiplied by its primary-energy factor before the CO2
            // factor is applied; the other carriers use their total directly. For example, 1000
            // with f_P_del 2 and K_CO2 0.05 gives 100.
            double Electriciteit = Totalen.Elektriciteit[0].Elek_tot * Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit) * Tabel5_5.K_CO2(EnergiedragerEnum.Elektriciteit);
            double Extern = Totalen.ExterneEnergie[0].EL_tot * Tabel5_5.K_CO2(EnergiedragerEnum.ExternWarmteKoude);
            double Stookolie = Totalen.Stookolie[0].Olie_tot * Tabel5_5.K_CO2(EnergiedragerEnum.Stookolie);
            double Biomassa = Totalen.BiomassaHout[0].Bio_tot * Tabel5_5.K_CO2(EnergiedragerEnum.Hout);

            CO2tot = (Aardgas + Electriciteit + Extern + Stookolie); // per saldo CO2 uitstoot van biomassa is = 0.

            // The report is optional; with a null Rapport only the totals, CO2 and messages are
            // produced.
            if (Rapport != null)
            {
                MaakRapportEBuddy(Rapport, Totalen);
            }

            return lRetval;
        }

        /// <summary>
        /// Sets mEzieMix and then delegates, which also sets mEzie, so both flags are true
        /// afterwards. Neither flag is reset here, so they stay set for later calls on the same
        /// instance.
        /// </summary>
        public bool VoerEzieMixBerekeningUit(bool Uitgebreid, RegelgevingRapport Rapport, out IEzieUitvoer Totalen, out double CO2tot, out RegelgevingValidatie Opmerkingen)
        {
            mEzieMix = true;

            return VoerEzieBerekeningUit(Uitgebreid, Rapport, out Totalen, out CO2tot, out Opmerkingen);
        }

        /// <summary>
        /// Overload without reporting: it decides the extended flag from the input, runs the
        /// calculation, discards all messages and returns only the totals.
        /// </summary>
        public EzieUitvoer VoerEzieBerekeningUit()
        {
            mEzie = true;
            RegelgevingValidatie lOpmerkingen = new RegelgevingValidatie();

            bool lHeeftGemeenschappelijk = false;
            // The { } pattern matches any non-null value; with no mEzieInput the extended flag
            // stays false.
            if (mEzieInput is { })
            {
                // The run is extended only when the building in mEzieInput has at least one entry
                // in KoudebruggenLD.
                lHeeftGemeenschappelijk = mEzieInput.Gebouw.KoudebruggenLD.Count > 0;
            }

            // lOpmerkingen is overwritten here and again by MaakEzieUitvoer, so messages from
            // neither call reach the caller.
            VoldoetEPC(lHeeftGemeenschappelijk, null, out lOpmerkingen); // Voer epc berekening uit

            return MaakEzieUitvoer(mResultaat, out lOpmerkingen); // Maak en vul uitvoerstructuur
        }

        /// <summary>
        /// Counts dwelling units. For a residential building it sums AantalWooneenheden over all
        /// calculation zones in double, then truncates, so 2.5 + 1.0 gives 3. An empty zone set
        /// gives 0. Any other building counts as 1.
        /// </summary>
        private int BepaalAantalWoningbouwEenheden()
        {
            double lRetval = 0;
            if (mIsWoongebouw)
            {
                foreach (EPGRekenzone lEpgRekenzone in mRekenzones.Values)
                {
                    lRetval += lEpgRekenzone.AantalWooneenheden;
                }
            }
            else
            {
                lRetval = 1;
            }

            return (int)lRetval;
        }
        /// <summary>
        /// Sums usage area A_g and A_ls over every usage function below every calculation zone
        /// whose function equals the requested one. The outputs start at 0, so a function that is
        /// not present yields 0 for both.
        /// </summary>
        private void BepaalOppervlaktes(GebruiksfunctieEnum Gebruiksfunctie, out double A_g, out double A_ls)
        {
            A_g = 0;
            A_ls = 0;

            foreach (Guid lRekenzoneId in mRekenzones.Keys)
            {
                DhBasisGuidLijst lLijst = mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(lRekenzoneId);
                for (int lFunctieIndex = 0; lFunctieIndex < lLijst.Count; lFunctieIndex++)
                {
                    if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, lLijst[lFunctieIndex])) // als meerdere rzs aan een functie gekoppeld zijn wordt dat hier extra meegenomen in de waardes..
                    {
                        if (BepaalGebruiksfunctie(lLijst[lFunctieIndex]) == Gebruiksfunctie)
                        {
                            A_g += BepaalGebruiksfunctieOppervlakte(lLijst[lFunctieIndex]); // verbruiksoppervlakte alleen gebouw
                            // Messages raised while computing A_ls go into the shared
                            // mOpmerkingen, not into a caller's list.
                            A_ls += Bereken_Als_usi(lLijst[lFunctieIndex], false, mOpmerkingen);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads the usage area of one usage function from the building model. The area including
        /// communal space is read only when the building has communal areas and the function is
        /// neither Woonfunctie nor Winkel. For example, an office in a building with communal areas
        /// reads the inclusive property, while a Woonfunctie in the same building reads the plain
        /// one.
        /// </summary>
        private double BepaalGebruiksfunctieOppervlakte(Guid GebruiksfunctieId)
        {
            double lRetval = 0.0;

            string lOppervlakte = "gebruiksopp. incl. gemeenschappelijk";
            GebruiksfunctieEnum lGebruiksfunctie = BepaalGebruiksfunctie(GebruiksfunctieId);

            if (!mHeeftGemeenschappelijk || lGebruiksfunctie == GebruiksfunctieEnum.Woonfunctie || lGebruiksfunctie == GebruiksfunctieEnum.Winkel)
            {
                lOppervlakte = "gebruiksoppervlakte";
            }

            // lRetval is an out argument, so the value read replaces the 0.0 set above.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, GebruiksfunctieId, lOppervlakte, out lRetval, null);

            return lRetval;
        }
        /// <summary>
        /// Computes total primary energy. For each carrier it asks the sub-calculations for
        /// delivered energy per use and combines them into E_EPus. It converts that to primary
        /// energy with f_P_del and books everything per carrier, per use and per month in
        /// mResultaat. A second carrier for heating or tap water is booked under its own carrier
        /// and factor. Auxiliary energy is converted once after the loop as electricity. With
        /// InclusiefPV, electricity production is split and subtracted. StuksPerPaneel is only
        /// forwarded to the production calculation.
        /// </summary>
        private double BepaalTotaalEnergiegebruik(bool InclusiefPV, RegelgevingTrace Trace, int StuksPerPaneel = 1)
        {
            // Running primary-energy total over all carriers; auxiliary energy is added after the
            // loop and solar production is subtracted in the PV branch.
            double lE_pr = 0;
            double lE_P_overig = 0;
            double lE_P_exp = 0;

            // Electricity used by the building: the electric E_EPus, any electric second-carrier
            // heating or tap water, and finally all auxiliary energy. The PV split divides
            // production against this.
            double lEP = 0;

            // Summed over all carriers and converted once at the end with the electricity factor.
            double lW_aux_tot = 0;
            // Parallel to lEnergieGebruiksDragerLevering: both get one entry at the same time, so
            // their indices always match.
            List<double> lEnergieGebruiksDragerGebruik = new List<double>();

            List<double> lEnergieGebruiksDragerLevering = new List<double>();

            int lAantal = GeefAlleKoelsystemen().Count;
            // Decided once for the whole loop; without cooling systems the cooling call is skipped
            // for every carrier.
            var lHeeftKoeling = lAantal > 0; // alle Koelsystemen die bestaan in de RZ

            // Starts at 1 and is reduced by each carrier's cooling share. What remains weights
            // summer comfort. Because it carries across iterations, electricity only sees the
            // shares of carriers up to and including itself in enumeration order. For example, a
            // share of 0.6 leaves 0.4.
            double lTotaalZonderKoeling = 1.0;

            #region energieDragersLus
            foreach (EnergiedragerEnum lCi in NEN7120Data.Enumeratie.Energiedragers())
            {
                #region energie drager variabelen
                // Monthly arrays of 12 entries; most are replaced by the out arguments of the
                // sub-calculations, and the rest stay zero when their use does not apply to this
                // carrier.
                double[] lW_Hmi = new double[12];
                double[] lW_Hmi_npref = new double[12];
                double[] lW_H_aux_mi = new double[12];
                double[] lW_hum_aux_mi = new double[12];
                double[] lW_Wmi = new double[12];
                double[] lW_Wmi_npref = new double[12];
                double[] lW_W_aux_mi = new double[12];
                double[] lW_Cmi = new double[12];
                double[] lW_C_aux_mi = new double[12];
                double[] lE_SC_mi = new double[12];
                double[] lW_Vmi = new double[12];
                double[] lW_Lmi = new double[12];

                double lW_H = 0;
                double lW_hum_ci = 0;
                double lW_hum = 0;
                double lE_gebruik = 0;
                double lW_H_aux = 0;
                double lW_hum_aux = 0;
                double lW_C_aux = 0;
                double lW_dhum_aux = 0;
                double lW_W_npref = 0;
                double lW_W_aux = 0;
                #endregion
                // The value -1 marks "no second carrier"; the npref blocks below run only when a
                // sub-calculation replaced it.
                EnergiedragerEnum lCi_H_npref = (EnergiedragerEnum)(-1);
                EnergiedragerEnum lCi_W_npref = (EnergiedragerEnum)(-1);
                bool lHNprefOK = false;

                // Tap water is computed before heating because its lHNprefOK result decides
                // whether the tap-water use is recalculated below.
                double lW_W = BepaalEnergiegebruikWarmtapwater(lCi, out lW_W_npref, out lCi_W_npref, out lW_Wmi, out lW_Wmi_npref, out lW_W_aux_mi, out lW_W_aux, out lHNprefOK, Trace);

                // Returns heating for this carrier. The out values give the heating and
                // humidification of a possible second carrier, the humidification of this carrier
                // (lW_hum_ci) and lE_gebruik, which feeds the PV lists.
                double lW_EP = BepaalEnergiegebruikVerwarming(lCi, out lW_H, out lCi_H_npref, out lW_hum_ci, out lW_hum, out lE_gebruik, out lW_Hmi, out lW_Hmi_npref, out lW_H_aux_mi, out lW_hum_aux_mi, out lW_H_aux, Trace);

                // Only carriers with positive lE_gebruik enter the PV lists, each with delivery
                // weight 1.0.
                if (lE_gebruik > 0)
                {
                    lEnergieGebruiksDragerLevering.Add(1.0);
                    lEnergieGebruiksDragerGebruik.Add(lE_gebruik);
                }

                // Replaces tap-water use by the generators of the last heating system: fraction
                // times W_W divided by generation efficiency, summed. Generators with zero
                // efficiency are skipped to avoid division by zero. For example, W_W 1000 with 0.5
                // at 0.9 and 0.5 at 1.0 gives 1055.6. Last() throws when there are no heating
                // systems.
                if (lHNprefOK)
                {
                    // voer iteratie uit
                    double lW_Wnpref = 0;
                    foreach (EPGResultaatVerwarmingOpwekker lOpwekker in mResultaat.Verwarming.Systemen.Last().Opwekkers)
                    {
                        if (lOpwekker.Opwekkingsrendement > 0)
                        {
                            lW_Wnpref += (lOpwekker.Energiefractie * lW_W / lOpwekker.Opwekkingsrendement);
                        }
                    }
                    lW_W = lW_Wnpref;
                }

                double lE_EP = lW_hum_ci;
                double lE_cool_mi = 0;
                double lE_SC = 0;
                double lW_SC = 0;

                // Without cooling, lE_cool_mi, lW_SC and the cooling month arrays stay zero for
                // this carrier.
                if (lHeeftKoeling)
                {
                    double lW_Cp;

                    lE_cool_mi = BepaalEnergiegebruikKoeling(lCi, out lW_Cmi, out lW_C_aux_mi, out lW_C_aux, out lW_Cp, out lW_SC, Trace);

                    // Shares outside the range 0 to 1 (exclusive of 0) leave the remainder
                    // unchanged.
                    if ((lW_Cp > 0) && (lW_Cp <= 1.0))
                    {
                        lTotaalZonderKoeling -= lW_Cp;
                    }
                }

                // Summer comfort is only electric, and only computed while part of the demand is
                // not covered by cooling; without cooling, lW_SC is 0 and the full share of 1
                // remains.
                if (lCi == EnergiedragerEnum.Elektriciteit)
                {
                    if (lTotaalZonderKoeling > 0.0)
                    {
                        lE_SC = BepaalEnergiegebruikZomercomfort(lW_SC, lTotaalZonderKoeling, out lE_SC_mi, Trace);
                    }
                }

                // Dehumidification is computed for every carrier, unlike ventilation and lighting.
                double lE_ovoc_mi = BepaalEnergiegebruikOntvochtiging(lCi, out lW_dhum_aux, Trace);
                double lE_V_mi = 0.0;
                double lE_L_mi = 0.0;
                // The auxiliary energy of this carrier is added to the overall total; the same
                // values are also stored per carrier at the end of the iteration.
                lW_aux_tot += Formules.W_aux_tot(lW_H_aux, lW_hum_aux, lW_C_aux, lW_dhum_aux, lW_W_aux,Trace);

                #region elektriciteitsgebruik
                // Ventilation and lighting are only counted under electricity; for other carriers
                // they stay 0.
                if (lCi == EnergiedragerEnum.Elektriciteit)
                {
                    lE_V_mi = BepaalEnergiegebruikVentilatie(out lW_Vmi, Trace);
                    lE_L_mi = BepaalEnergiegebruikVerlichting(out lW_Lmi, Trace);
                }
                #endregion

                // Cooling and summer comfort enter as one combined argument; the last argument is
                // always 0.0.
                double lE_EPus = Formules.E_EPus(lW_EP, lE_EP, lE_V_mi, lE_L_mi, (lE_cool_mi + lE_SC), lE_ovoc_mi, lW_W, 0.0,Trace);

                // Only the electric E_EPus contributes to building electricity use.
                if (lCi == EnergiedragerEnum.Elektriciteit)
                {
                    lEP += lE_EPus;
                }

                double lE_EPdel = Formules.E_EPdel(lE_EPus,Trace);
                double lP_del = Tabel5_4.f_P_del(lCi);
                // Delivered energy of this carrier becomes primary energy with the carrier's own
                // factor from Tabel5_4.
                lE_pr += Formules.E_P_del(lE_EPdel, lP_del,Trace);
                // The per-carrier total adds the same uses directly through E_P_del, not through
                // E_EPus. The carrier enum value is the array index, so the array needs a slot for
                // every carrier.
                mResultaat.EP_tot_ci[(int)lCi] += Formules.E_P_del((lW_EP + lE_EP + lE_cool_mi + lE_SC + lE_ovoc_mi + lW_W + lE_V_mi + lE_L_mi), lP_del,Trace);

                #region npref separate calc
                // Books second-carrier heating and humidification under that carrier and its own
                // factor: in the primary total, the carrier total, the per-use arrays, the monthly
                // series and E_P_H/E_P_hum.
                if (lCi_H_npref != (EnergiedragerEnum)(-1)) // alleen als zijn er twee energiedragers
                {
                    if (lCi_H_npref == EnergiedragerEnum.Elektriciteit)
                    {
                        lEP += lW_H;
                    }

                    double lPdel = Tabel5_4.f_P_del(lCi_H_npref);

                    lE_pr += Formules.E_P_del((lW_H + lW_hum), lPdel,Trace);

                    mResultaat.EP_tot_ci[(int)lCi_H_npref] += Formules.E_P_del((lW_H + lW_hum), lPdel,Trace);

                    mResultaat.Verwarming.E_H[(int)lCi_H_npref] += lW_H;
                    mResultaat.Bevochtiging.E_hum[(int)lCi_H_npref] += lW_hum;

                    // FindIndex gives -1 when no monthly series exists for this carrier; the
                    // monthly values are then skipped while the yearly sums are still booked.
                    int lIndex2 = mResultaat.Verwarming.E_H_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == lCi_H_npref; });
                    if (lIndex2 >= 0)
                    {
                        for (int i = 0; i < 12; i++)
                        {
                            mResultaat.Verwarming.E_H_mi[lIndex2].Maandwaardes[i] += lW_Hmi_npref[i];
                        }
                    }

                    mResultaat.Verwarming.E_P_H += Formules.E_P_del(lW_H, lPdel,Trace);
                    mResultaat.Bevochtiging.E_P_hum += Formules.E_P_del(lW_hum, lPdel,Trace);
                }

                // Same booking for a second tap-water carrier; tap water has no humidification
                // part.
                if (lCi_W_npref != (EnergiedragerEnum)(-1)) // alleen als zijn er twee energiedragers
                {
                    if (lCi_W_npref == EnergiedragerEnum.Elektriciteit)
                    {
                        lEP += lW_W_npref;
                    }

                    double lPdel = Tabel5_4.f_P_del(lCi_W_npref);
                    lE_pr += Formules.E_P_del(lW_W_npref, lPdel,Trace);
                    mResultaat.EP_tot_ci[(int)lCi_W_npref] += Formules.E_P_del(lW_W_npref, lPdel,Trace);
                    mResultaat.Tapwater.E_W[(int)lCi_W_npref] += lW_W_npref;

                    int lIndex2 = mResultaat.Tapwater.E_W_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == lCi_W_npref; });
                    if (lIndex2 >= 0)
                    {
                        for (int i = 0; i < 12; i++)
                        {
                            mResultaat.Tapwater.E_W_mi[lIndex2].Maandwaardes[i] += lW_Wmi_npref[i];
                        }
                    }
                    mResultaat.Tapwater.E_P_W += Formules.E_P_del(lW_W_npref, lPdel,Trace);
                }
                #endregion

                #region schema bepalen primaire energie levering per energiedrager
                // Yearly per-use values of the main carrier, indexed by carrier.
                mResultaat.Verwarming.E_H[(int)lCi] += lW_EP;
                mResultaat.Bevochtiging.E_hum[(int)lCi] += lE_EP;
                mResultaat.Koeling.E_C[(int)lCi] += lE_cool_mi;
                mResultaat.Koeling.E_SC[(int)lCi] += lE_SC;
                mResultaat.Ontvochtiging.E_dhum[(int)lCi] += lE_ovoc_mi;
                mResultaat.Tapwater.E_W[(int)lCi] += lW_W;
                mResultaat.Ventilatie.E_V[(int)lCi] += lE_V_mi;
                mResultaat.Verlichting.E_L[(int)lCi] += lE_L_mi;
                #endregion

                // Auxiliary series are always looked up under Elektriciteit, while the other
                // series use the current carrier.
                int lFIndexH_EP_mi = mResultaat.Verwarming.E_H_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == lCi; });
                int lFIndexH_EPaux_mi = mResultaat.Verwarming.E_H_aux_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == lCi; });
                int lFIndexH_aux_mi = mResultaat.Verwarming.W_H_aux_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == EnergiedragerEnum.Elektriciteit; });

                int lFIndexW_W_mi = mResultaat.Tapwater.E_W_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == lCi; });
                int lFIndexW_aux_mi = mResultaat.Tapwater.W_W_aux_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == EnergiedragerEnum.Elektriciteit; });

                int lFIndexC_E_mi = mResultaat.Koeling.E_C_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == lCi; });
                int lFIndexC_aux_mi = mResultaat.Koeling.W_C_aux_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == EnergiedragerEnum.Elektriciteit; });
                int lFIndexC_SC_mi = mResultaat.Koeling.E_SC_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == lCi; });

                int lFIndexV_mi = mResultaat.Ventilatie.E_V_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == lCi; });
                int lFIndexL_mi = mResultaat.Verlichting.E_L_mi.FindIndex((EPGResultaatMaandWaardes x) => { return x.Energiedrager == lCi; });

                // The indices found above are used without a -1 check, so each series needs an
                // entry for every carrier and the auxiliary series an electricity entry, or the
                // indexing throws.
                for (int i = 0; i < 12; i++)
                {
                    mResultaat.Verwarming.E_H_mi[lFIndexH_EP_mi].Maandwaardes[i] += lW_Hmi[i];
                    mResultaat.Verwarming.E_H_aux_mi[lFIndexH_EPaux_mi].Maandwaardes[i] += lW_H_aux_mi[i];
                    mResultaat.Verwarming.W_H_aux_mi[lFIndexH_aux_mi].Maandwaardes[i] += lW_hum_aux_mi[i];
                    mResultaat.Tapwater.E_W_mi[lFIndexW_W_mi].Maandwaardes[i] += lW_Wmi[i];
                    mResultaat.Tapwater.W_W_aux_mi[lFIndexW_aux_mi].Maandwaardes[i] += lW_W_aux_mi[i]; ;

                    // With cooling, the cooling months are booked and summer comfort gets 0.
                    // Without cooling, only the summer-comfort months from
                    // BepaalEnergiegebruikZomercomfort are booked.
                    if (lHeeftKoeling)
                    {
                        mResultaat.Koeling.E_C_mi[lFIndexC_E_mi].Maandwaardes[i] += lW_Cmi[i];
                        mResultaat.Koeling.W_C_aux_mi[lFIndexC_aux_mi].Maandwaardes[i] += lW_C_aux_mi[i]; ;
                        mResultaat.Koeling.E_SC_mi[lFIndexC_SC_mi].Maandwaardes[i] += 0.0; // gebruikersgedrag geval is alleen bij geen Koelsysteem
                    }
                    else
                    {
                        mResultaat.Koeling.E_C_mi[lFIndexC_E_mi].Maandwaardes[i] += 0.0; // gebruikersgedrag geval is alleen bij geen Koelsysteem
                        mResultaat.Koeling.W_C_aux_mi[lFIndexC_aux_mi].Maandwaardes[i] += 0.0;
                        mResultaat.Koeling.E_SC_mi[lFIndexC_SC_mi].Maandwaardes[i] += lE_SC_mi[i];
                    }

                    mResultaat.Ventilatie.E_V_mi[lFIndexV_mi].Maandwaardes[i] += lW_Vmi[i];
                    mResultaat.Verlichting.E_L_mi[lFIndexL_mi].Maandwaardes[i] += lW_Lmi[i];
                }

                // Primary energy per use for the main carrier, using the same factor as at 252.
                mResultaat.Verwarming.E_P_H += Formules.E_P_del(lW_EP, lP_del,Trace);
                mResultaat.Bevochtiging.E_P_hum += Formules.E_P_del(lE_EP, lP_del,Trace);
                mResultaat.Koeling.E_P_C += Formules.E_P_del(lE_cool_mi, lP_del,Trace);
                mResultaat.Koeling.E_P_SC += Formules.E_P_del(lE_SC, lP_del,Trace);
                mResultaat.Ontvochtiging.E_P_dhum += Formules.E_P_del(lE_ovoc_mi, lP_del,Trace);
                mResultaat.Tapwater.E_P_W += Formules.E_P_del(lW_W, lP_del,Trace);
                mResultaat.Ventilatie.E_P_V += Formules.E_P_del(lE_V_mi, lP_del,Trace);
                mResultaat.Verlichting.E_P_L += Formules.E_P_del(lE_L_mi, lP_del,Trace);

                // These lists are appended once per carrier and stay index-aligned with
                // Energiedrager. They are never cleared here, so they grow with every call.
                mResultaat.Hulpenergie.Energiedrager.Add(lCi);
                mResultaat.Hulpenergie.W_H_aux.Add(lW_H_aux);
                mResultaat.Hulpenergie.W_hum_aux.Add(lW_hum_aux);
                mResultaat.Hulpenergie.W_C_aux.Add(lW_C_aux);
                mResultaat.Hulpenergie.W_dhum_aux.Add(lW_dhum_aux);
                mResultaat.Hulpenergie.W_W_aux.Add(lW_W_aux);
                mResultaat.Hulpenergie.W_aux_tot.Add(lW_H_aux + lW_hum_aux + lW_C_aux + lW_dhum_aux + lW_W_aux);
                // Auxiliary energy is electric whatever the loop carrier, so it is added to the
                // per-use primary totals with the electricity factor.
                double lPdelung = Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit);
                mResultaat.Verwarming.E_P_H += Formules.E_P_del(lW_H_aux, lPdelung,Trace);
                mResultaat.Bevochtiging.E_P_hum += Formules.E_P_del(lW_hum_aux, lPdelung,Trace);
                mResultaat.Koeling.E_P_C += Formules.E_P_del(lW_C_aux, lPdelung,Trace);
                mResultaat.Ontvochtiging.E_P_dhum += Formules.E_P_del(lW_dhum_aux, lPdelung,Trace);
                mResultaat.Tapwater.E_P_W += Formules.E_P_del(lW_W_aux, lPdelung,Trace);
            }
            #endregion

            // The combined auxiliary energy enters lE_pr once here, and at 444 the electricity
            // carrier total, rather than inside the loop.
            double lE_pr_aux = Formules.E_P_del(lW_aux_tot, Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit), Trace);
            lE_pr += lE_pr_aux;

            // Sum of lE_gebruik over the carriers that reported positive use.
            mResultaat.Productie.E_pr_us_el_nren = System.Linq.Enumerable.Sum(lEnergieGebruiksDragerGebruik);
            lEP += lW_aux_tot;

            #region energieproductie
            double lE_pr_nEP = 0;
            double lE_pr_EP = 0;

            // Solar production is only taken into account on request; otherwise all production and
            // export values stay 0.
            if (InclusiefPV)
            {
                List<double> lA_g_us;
                List<double> lE_nEPus_el;

                // One area and one specific non-EP electricity value per counted usage function,
                // in matching order.
                BepaalSpecifiekElektriciteitsgebruik(out lA_g_us, out lE_nEPus_el);

                // Runs before E_pr_us_el reads the two carrier lists, receiving the same list
                // objects.
                BepaalProductieElektriciteit(mSystemen, lEnergieGebruiksDragerGebruik, lEnergieGebruiksDragerLevering, Trace, StuksPerPaneel);

                double lE_nEPaan = Formules.E_nEPus_el(lE_nEPus_el, lA_g_us,Trace);
                double lE_pr_us = Formules.E_pr_us_el(lEnergieGebruiksDragerLevering, lEnergieGebruiksDragerGebruik, lEP, lE_nEPaan,Trace);

                double lP_exp = Tabel5_4.f_P_exp(EnergiedragerEnum.Elektriciteit);

                // Export is computed per carrier entry from its share of total use; an empty list
                // gives no export.
                foreach (double lEnergieGebruikDrager in lEnergieGebruiksDragerGebruik)
                {
                    double lE_exp = Formules.E_exp_el(lEnergieGebruikDrager, lE_pr_us, lEnergieGebruiksDragerGebruik.Sum(),Trace);

                    lE_P_exp += Formules.E_P_exp_el(lE_exp, lP_exp,Trace);
                }

                double lE_nEP_el = 0.0;
                double lE_EP_el = 0.0;
                // Production is split into EP and non-EP parts only when both amounts are
                // non-zero; otherwise both parts stay 0 and nothing is credited.
                if ((Math.Abs(lE_nEPaan) > 0.0) && (Math.Abs(lEP) > 0.0))
                {
                    lE_nEP_el = Formules.E_pr_nEPus_el(lE_pr_us, lE_nEPaan, lEP,Trace);
                    lE_EP_el = Formules.E_pr_EPus_el(lE_pr_us, lEP, lE_nEPaan,Trace);
                }
                double E_EPdel2 = Formules.E_EPdel_el(lEP, lE_EP_el, Trace);

                double lP_pr_us = Tabel5_4.f_P_pr_us(EnergiedragerEnum.Elektriciteit);

                lE_pr_nEP = Formules.E_P_pr_nEPus(lE_nEP_el, lP_pr_us, Trace);
                // The EP part is the production factor times the EP-covered electricity.
                lE_pr_EP = lP_pr_us * lE_EP_el;

                mResultaat.Productie.E_pr_us_el = lE_pr_us;
                mResultaat.Productie.EP_pr_EP_el = lE_pr_EP;
                mResultaat.Productie.EP_pr_nEP_el = lE_pr_nEP;
                mResultaat.Productie.EP_exp_el = lE_P_exp;

                mResultaat.E_nEPus_el = lE_nEPaan;

                // Production used by the building lowers both the primary total and the
                // electricity carrier total.
                lE_pr -= lE_pr_EP;
                mResultaat.EP_tot_ci[(int)EnergiedragerEnum.Elektriciteit] -= lE_pr_EP;
            }

            double lE_pr_tot = Formules.E_P_tot(lE_pr, lE_P_overig, lE_P_exp, lE_pr_nEP, Trace);
            #endregion
            // Stored after auxiliary energy has been added.
            mResultaat.Productie.E_EPus_el = lEP;
            #region rapport
            mResultaat.EP_tot_ci[(int)EnergiedragerEnum.Elektriciteit] += lE_pr_aux;

            // Report rows: a header, eight per-use primary values, a total header and three
            // production values. Without PV the production rows show 0.
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "ENERGIEGEBRUIK", " ", " ", null, " ", " ", " "));

            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Verwarming, E;H;P", GeefEpgNaam(true), EPCNAAM, null, " ", mResultaat.Verwarming.E_P_H.ToString(0), TOTAALNAAM));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Warm tapwater, E;W;P", GeefEpgNaam(true), EPCNAAM, null, " ", mResultaat.Tapwater.E_P_W.ToString(0), TOTAALNAAM));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Koeling, E;C;P", GeefEpgNaam(true), EPCNAAM, null, " ", mResultaat.Koeling.E_P_C.ToString(0), TOTAALNAAM));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Zomercomfort, E;SC;P", GeefEpgNaam(true), EPCNAAM, null, " ", mResultaat.Koeling.E_P_SC.ToString(0), TOTAALNAAM));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Bevochtiging, E;hum;P", GeefEpgNaam(true), EPCNAAM, null, " ", mResultaat.Bevochtiging.E_P_hum.ToString(0), TOTAALNAAM));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Ontvochtiging, E;dhum;P", GeefEpgNaam(true), EPCNAAM, null, " ", mResultaat.Ontvochtiging.E_P_dhum.ToString(0), TOTAALNAAM));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Ventilatoren, E;V;P", GeefEpgNaam(true), EPCNAAM, null, " ", mResultaat.Ventilatie.E_P_V.ToString(0), TOTAALNAAM));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Verlichting, E;L;P", GeefEpgNaam(true), EPCNAAM, null, " ", mResultaat.Verlichting.E_P_L.ToString(0), TOTAALNAAM));

            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "TOTAAL", " ", " ", null, " ", " ", " "));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Elektriciteitsproductie, E;P;pr;EPus;el", GeefEpgNaam(true), EPCNAAM, null, " ", lE_pr_EP.ToString(0), TOTAALNAAM));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Elektriciteitsproductie niet epg, E;P;pr;nEPus;el", GeefEpgNaam(true), EPCNAAM, null, " ", lE_pr_nEP.ToString(0), TOTAALNAAM));
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, "Geëxporteerde elektriciteit, E;P;exp;el", GeefEpgNaam(true), EPCNAAM, null, " ", lE_P_exp.ToString(0), TOTAALNAAM));

            #endregion
            // Returns the result of E_P_tot, combining primary use, export and non-EP production.
            return lE_pr_tot;
        }

        /// <summary>
        /// Builds two parallel lists, one entry per usage function below each calculation zone that
        /// is not in TeNegerenGebruiksfuncties: its usage area and its specific electricity use
        /// from Tabel5_3. The list order follows zones and then functions.
        /// </summary>
        private void BepaalSpecifiekElektriciteitsgebruik(out List<double> A_g_us, out List<double> e_nEPus_el)
        {
            A_g_us = new List<double>();
            e_nEPus_el = new List<double>();

            foreach (Guid lRekenzoneId in mRekenzones.Keys)
            {
                DhBasisGuidLijst lFunctieLijst = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(lRekenzoneId);
                for (int lFunctieIndex = 0; lFunctieIndex < lFunctieLijst.Count; lFunctieIndex++)
                {
                    if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, lFunctieLijst[lFunctieIndex]))
                    {
                        GebruiksfunctieEnum lGebruiksfunctie = BepaalGebruiksfunctie(lFunctieLijst[lFunctieIndex]);
                        if (!TeNegerenGebruiksfuncties().Contains(lGebruiksfunctie))
                        {
                            // The same area rule as elsewhere applies, so communal space is
                            // included only for functions other than Woonfunctie and Winkel.
                            A_g_us.Add(BepaalGebruiksfunctieOppervlakte(lFunctieLijst[lFunctieIndex]));
                            e_nEPus_el.Add(Tabel5_3.e_nEPus_el(lGebruiksfunctie));
                        }
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
