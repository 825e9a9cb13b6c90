/*
 * Works out photovoltaic electricity production, usable floor area, loss area and monthly solar
 * gains for the EPC calculation, reading its inputs from the building model and writing results
 * into mResultaat. BepaalProductieElektriciteit goes from each system to its panels, settles each
 * panel's slope and orientation, applies shading and yield factors, adds monthly production to
 * shared totals and appends one yearly value per accepted panel to the caller's lists.
 * Bereken_Als_tot and Bereken_Als_usi walk calculation zones, room groups, rooms and
 * constructions, weighting each area by what it borders. Bereken_Som_F_sol totals one month's
 * solar gain over openings and outdoor constructions. Every method reports problems into the
 * shared mOpmerkingen, which EP_schil_H moves into its own result and then clears.
 */
namespace Regelgeving.NEN7120
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Regelgeving;
    using Regelgeving.NEN7120Data;
    using Regelgeving.CommonData;
    using Regelgeving.Rapportage;
    using Regelgeving.EzieData;
    using LorsaLin;
    using DhGebouwModel;
    using DhGebouwModel.Grid;
    using CYMELIA;
    using Regelgeving.Warmtepomp;

    /// <summary>
    /// rekenmodule EPC
    /// </summary>
    public partial class Berekening
    {
        /// <summary>
        /// Bepaal de electriciteitsproductie door PV-systemen
        /// </summary>
        /// <param name="SysteemIds"> Lijst met guids van systemen</param>
        /// <param name="E_pr_el">Resultaat E_pr_el [MJ]</param>
        /// <param name="f_us_el">Resultaat f_us_el [-]</param>
        /// <param name="Trace"></param>
        /// <param name="StuksPerPaneel"> Aantal gelijke collectoren of pv-panelen per paneelverdeling.</param>
        private void BepaalProductieElektriciteit(DhBasisGuidLijst SysteemIds, List<double> E_pr_el, List<double> f_us_el, RegelgevingTrace Trace, int StuksPerPaneel = 1)
        {
            // Each system is handled on its own; a system that is neither a PV system nor a
            // tap-water system with a PVT solar system collects no panels and adds nothing.
            foreach (Guid SysteemId in SysteemIds)
            {
                // PaneelIds gathers panels from both routes below (direct PV panels and PVT
                // collectors), so one system can feed both into the same panel loop.
                DhBasisGuidLijst PaneelIds = new DhBasisGuidLijst();
                ModelOpbouw Opbouw = new ModelOpbouw(this.Gebouwmodel);

                //verzamel de panelen
                if (Opbouw.IsPVsysteem(SysteemId))
                {
                    // Only the first related item is checked: if it is a panel distribution, its
                    // sub-panels replace the whole list; otherwise the related items themselves
                    // are treated as panels.
                    DhBasisGuidLijst Ids = this.Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatiePanelen);
                    if ((Ids.Count > 0) && RegelgevingDataExtractor.IsPaneelverdeling(this.Gebouwmodel, Ids[0]))
                    {
                        PaneelIds.AddRange(this.Gebouwmodel.GeefOnderdeelSubOnderdelen(Ids[0], cRelatiePaneel));
                    }
                    else
                    {
                        PaneelIds.AddRange(Ids);
                    }
                }

                // With these defaults a plain PV system never gets the PVT reduction at the end,
                // because that reduction needs isPVT true and Watts above zero.
                bool isPVT = false;
                bool isGedekt = false;
                double Watts = 0;
                // PVT panels are reached through a tap-water system that has a solar-energy-system
                // relation; only the first solar system in that relation is looked at.
                if (Opbouw.IsTapwatersysteem(SysteemId) && RegelgevingDataExtractor.HeeftRelatie(this.Gebouwmodel, SysteemId, cRelatieZonneEnergieSysteem))
                {
                    DhBasisGuidLijst ZonneIds = this.Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieZonneEnergieSysteem);
                    if ((ZonneIds.Count > 0) && RegelgevingDataExtractor.IsPVTsysteem(this.Gebouwmodel, ZonneIds[0]))
                    {
                        isPVT = true;
                        if (this.HeeftRelatie(SysteemId, cRelatieOpslagvat))
                        {
                            // vermogen van opslagvat bepalen
                            DhBasisGuidLijst OpslagvatIds = this.Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieOpslagvat);
                            if (OpslagvatIds.Count > 0)
                            {
                                // The storage vessel's "vloeistof inhoud" value is read into
                                // Watts; it stays 0 when there is no vessel, and the PVT reduction
                                // further down is then skipped.
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, OpslagvatIds[0], "vloeistof inhoud", out Watts);
                            }
                        }

                        // PVT collectors are found through the panel relation of the solar system,
                        // with the same panel-distribution unfolding as for plain PV panels.
                        if (HeeftRelatie(ZonneIds[0], cRelatiePaneel))
                        {
                            DhBasisGuidLijst OnderdeelIds = new DhBasisGuidLijst();
                            //verzamel de panelen
                            DhBasisGuidLijst Ids = this.Gebouwmodel.GeefBouwdeelOnderdelen(ZonneIds[0], cRelatiePaneel);
                            if ((Ids.Count > 0) && RegelgevingDataExtractor.IsPaneelverdeling(this.Gebouwmodel, Ids[0]))
                            {
                                OnderdeelIds.AddRange(this.Gebouwmodel.GeefOnderdeelSubOnderdelen(Ids[0], cRelatiePaneel));
                            }
                            else
                            {
                                OnderdeelIds.AddRange(Ids);
                            }


                            if (OnderdeelIds.Count > 0)
                            {
                                PaneelIds.AddRange(OnderdeelIds);

                                // isGedekt takes the negated result of IsCollectorAfgedekt for the
                                // first collector only, and that one value applies to every
                                // collector of the system.
                                isGedekt = !Opbouw.IsCollectorAfgedekt(OnderdeelIds[0]); //controleer eerste collector
                            }
                        }
                    }
                }

                //verwerk de panelen
                for (int iPaneel = 0; iPaneel < PaneelIds.Count; iPaneel++)
                {
                    // These locals are declared inside the loop so that one panel's properties,
                    // defaults or fallbacks never carry over to the next panel.
                    bool isGeintegreerd = false;
                    double a_pv = 0;
                    double HellingZonnestraling = 0;
                    string OrientatieZonnestraling = string.Empty;
                    string UitvoeringIntegratie = string.Empty;
                    string SysteemNaam = RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, SysteemId);

                    // Aperture area, orientation, slope, integration flag and construction variant
                    // are read per panel; a panel can therefore come out invalid while its
                    // neighbours in the same system are accepted.
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, PaneelIds[iPaneel], "apertuuroppervlakte", out a_pv);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, PaneelIds[iPaneel], "oriëntatie", out OrientatieZonnestraling);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, PaneelIds[iPaneel], "hellingshoek", out HellingZonnestraling);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, PaneelIds[iPaneel], "geïntegreerd", out isGeintegreerd);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, PaneelIds[iPaneel], "uitvoering", out UitvoeringIntegratie);
                    // An orientation text that does not convert gives OrientatieEnum.Onbekend,
                    // which drives the fallbacks below and, if nothing resolves it, rejection of
                    // the panel.
                    OrientatieEnum OrientatieTeGebruiken = Regelgeving.Enumeratie.VanStringNaarOrientatie(OrientatieZonnestraling);

                    // controleer aantal en bepaal totale apertuuroppervlakte
                    if (StuksPerPaneel > 1)
                    {
                        double breedte;
                        double lengte;

                        RegelgevingDataExtractor.GeefAfstandInMeter(this.Gebouwmodel, PaneelIds[iPaneel], "binnenlengte", out lengte);
                        RegelgevingDataExtractor.GeefAfstandInMeter(this.Gebouwmodel, PaneelIds[iPaneel], "binnenbreedte", out breedte);

                        // When several identical panels are grouped, the area read above is
                        // replaced by count times inner width times inner length in metres; for
                        // example 3 panels of 1.0 m by 1.6 m give a_pv = 3 × 1.0 × 1.6 = 4.8 m².
                        a_pv = StuksPerPaneel * breedte * lengte;
                    }

                    //for PVT isGeintegreerd must always be false, since we don't supply heat air to meet NEN
                    if (isPVT)
                    {
                        isGeintegreerd = false;
                    }

                    // bepaal evt oriëntatie en helling volgend dakvlak
                    // hierbij gaan we uit van geïntegreerde systemen waarvan oriëntatie en/of helling niet is opgegeven
                    Guid DakVlakId = Guid.Empty;
                    // NaamTekst is only filled when an integrated panel follows a roof surface,
                    // and it is then appended to the stored result name.
                    string NaamTekst = string.Empty;
                    if (isGeintegreerd)
                    {
                        // Integrated panels on residential buildings do not look for a roof
                        // surface; a missing slope (0 or less) becomes 15 and an unknown
                        // orientation becomes south, and the values used are reported as a remark.
                        if (RegelgevingDataExtractor.IsWoongebouw(this.Gebouwmodel, mGebouwId))
                        {
                            // geen volgend dakvlak bij woongebouwen, maar vaste hoek en oriëntatie
                            if (HellingZonnestraling <= 0)
                            {
                                HellingZonnestraling = 15;
                            };

                            if (OrientatieTeGebruiken == OrientatieEnum.Onbekend)
                            {
                                OrientatieTeGebruiken = OrientatieEnum.Zuid;
                            }
                            string OpmerkingTekst = $"Het pv-systeem is gelegen op een woongebouw en krijgt helling {HellingZonnestraling} en oriëntatie {OrientatieTeGebruiken.ToShortString()}";
                            this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                                ValidatieResultaatEnum.Onbekend,
                                OpmerkingTekst,
                                this.GeefEpgNaam(true),
                                "Bijdrage zonne-energiesysteem",
                                SysteemId,
                                " ",
                                " "));
                        }
                        else
                        {
                            // For other buildings the helper gets the panel area and may replace
                            // slope and orientation through the ref arguments; an empty roof id
                            // means no suitable roof was found, which is reported as an error, yet
                            // the panel is still judged by the validity check further down.
                            BepaalOptimaleHellingEnOrientatie(a_pv, ref HellingZonnestraling, ref OrientatieTeGebruiken, out DakVlakId);
                            if (DakVlakId == Guid.Empty)
                            {
                                // geen geschikt dakvlak gevonden
                                this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                                    ValidatieResultaatEnum.Fout,
                                    "Geen geschikt dakvlak gevonden",
                                    this.GeefEpgNaam(true),
                                    "Bijdrage zonne-energiesysteem",
                                    SysteemId,
                                    " ",
                                    " "));
                            }
                            else
                            {
                                NaamTekst = RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, DakVlakId);
                                string OpmerkingTekst = $"Het pv-paneel volgt de hellingshoek en oriëntatie van dakvlak {NaamTekst}";
                                this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                                    ValidatieResultaatEnum.Onbekend,
                                    OpmerkingTekst,
                                    this.GeefEpgNaam(true),
                                    "Bijdrage zonne-energiesysteem",
                                    SysteemIds,
                                    " ",
                                    " "));
                            }
                        }
                    }
                    else
                    {
                        // A non-integrated panel with unknown orientation and a slope from 0 to
                        // 180 may borrow the orientation of a facade whose name matches the system
                        // name; integrated panels never take this route.
                        if ((OrientatieTeGebruiken == OrientatieEnum.Onbekend) &&
                            (HellingZonnestraling >= 0) &&
                            (HellingZonnestraling <= 180))
                        {
                            string GevelNaam = string.Empty;
                            // The lower-cased system name is tested for "voor" before "achter", so
                            // a name containing both picks the front facade.
                            if (SysteemNaam.ToLower().Contains("voor"))
                            {
                                GevelNaam = "voorgevel";
                            }
                            else if (SysteemNaam.ToLower().Contains("achter"))
                            {
                                GevelNaam = "achtergevel";
                            }

                            if (!string.IsNullOrEmpty(GevelNaam))
                            {
                                // Each calculation zone is searched for the first construction
                                // whose lower-cased name contains the facade word and whose
                                // orientation is known; the break stops after the first zone that
                                // supplies one.
                                foreach (EPGRekenzone Rekenzone in this.mRekenzones.Values)
                                {
                                    EPGConstructie Gevel = Rekenzone.Constructies.FirstOrDefault(x => x.Naam.ToLower().Contains(GevelNaam));
                                    if ((Gevel != null) && Gevel.Orientatie != OrientatieEnum.Onbekend)
                                    {
                                        OrientatieTeGebruiken = Gevel.Orientatie;
                                        string OpmerkingTekst = $"Het pv-paneel volgt de oriëntatie van de {GevelNaam}";
                                        this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                                                ValidatieResultaatEnum.Onbekend,
                                                OpmerkingTekst,
                                                this.GeefEpgNaam(true),
                                                "Bijdrage zonne-energiesysteem",
                                                SysteemId,
                                                " ",
                                                " "));
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // A panel is only calculated when an orientation is known and the slope is at
                    // most 180; otherwise it gets an error remark and adds nothing to the output
                    // lists or the monthly totals.
                    if ((OrientatieTeGebruiken != OrientatieEnum.Onbekend) &&
                        (HellingZonnestraling <= 180))
                    {
                        // The shading chain runs in order: shading situation of the panel,
                        // transparent fraction and remaining and disappearing glass factors, one
                        // relative shading value from those, and from that the shading factor
                        // F_sh_ob_an used in the yield formulas.
                        BouwintegratieZonnestroompanelenEnum Integratie = VanStringNaarBouwintegratie(UitvoeringIntegratie);
                        BeschaduwingSituatieEnum SituatieBeschaduwing = GeefBeschaduwingSituatie(PaneelIds[iPaneel]);
                        double FractieTransparant = 0;
                        double GlaslatfactorResterend = 0;
                        double GlaslatfactorVerdwijnend = 0;
                        BepaalRelatieveWaardesBeschaduwing(PaneelIds[iPaneel], HellingZonnestraling, out FractieTransparant, out GlaslatfactorResterend, out GlaslatfactorVerdwijnend);
                        double RelatieveWaardeBeschaduwing = BepaalRelatieveWaardeBeschaduwing(SituatieBeschaduwing, FractieTransparant, GlaslatfactorResterend, GlaslatfactorVerdwijnend);
                        double F_sh_ob_an = Bepaal_F_sh_ob_zon(SituatieBeschaduwing, HellingZonnestraling, OrientatieTeGebruiken, RelatieveWaardeBeschaduwing);
                        // The yield factor comes from Tabel20_1 per integration variant, unless
                        // the building is existing (fixed 0.75) or an Ezie input with a PV system
                        // supplies its own Opbrengstfactor; the existing-building case wins over
                        // Ezie.
                        double RF_PV = Tabel20_1.RF_pv(Integratie);
                        if (this.mBestaandeBouw)
                        {
                            RF_PV = 0.75;
                        }
                        else if (mEzie && mEzieInput != null && mEzieInput.Installaties.PVsysteem != null)
                        {
                            RF_PV = mEzieInput.Installaties.PVsysteem.Opbrengstfactor;
                        }

                        double S_PV = 0;
                        string CelTypeText = string.Empty;
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, PaneelIds[iPaneel], "type cel", out CelTypeText);
                        ZonnestroompaneelCelTypeEnum CelType = VanStringNaarCeltype(CelTypeText);
                        // The peak power per m² of the panel is used when it is above zero;
                        // otherwise a fallback is picked by cell type.
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, PaneelIds[iPaneel], "Watt-piek vermogen per m²", out S_PV);
                        // For existing buildings the two thin-film cell types get 125 and every
                        // other type 55; for new buildings Tabel20_2 gives the value for the cell
                        // type.
                        if (S_PV <= 0)
                        {
                            if (mBestaandeBouw)
                            {
                                if ((CelType == ZonnestroompaneelCelTypeEnum.CIGS_Dunnefilm_geamorf_Silicium) ||
                                    (CelType == ZonnestroompaneelCelTypeEnum.CIS_dunnefilm))
                                {
                                    S_PV = 125;
                                }
                                else
                                {
                                    S_PV = 55;
                                }
                            }
                            else
                            {
                                S_PV = Tabel20_2.S(CelType);
                            }
                        }

                        // c_s depends only on the shading factor, so it is the same for all twelve
                        // months of this panel.
                        double c_s = Tabel20_5.c_s_PV(F_sh_ob_an);
                        // These lists collect the twelve monthly irradiance and hour values so
                        // that the yearly production can be computed in one call after the month
                        // loop.
                        List<double> SolarIntensityList = new List<double>();
                        List<double> RadiationHoursList = new List<double>();

                        // bepaal maandelijkse energieproductie
                        for (int iMaand = 1; iMaand <= 12; iMaand++)
                        {
                            // Monthly irradiance is the climate data's correction factor for the
                            // month times the table value for that month, slope and orientation.
                            double SolarIntensity = mKlimaatData.FactorZonnestraling[iMaand] * Tabel21_2.l_sol(iMaand, HellingZonnestraling, OrientatieTeGebruiken);
                            SolarIntensityList.Add(SolarIntensity);
                            RadiationHoursList.Add(Tabel21_1.t(iMaand));

                            // One-element lists let the same Q_PV_opv formula that takes the full
                            // year compute a single month.
                            List<double> l_sol_list = new List<double>();
                            List<double> t_list = new List<double>();
                            l_sol_list.Add(SolarIntensity);
                            t_list.Add(Tabel21_1.t(iMaand));

                            double Q_PV_opv = Formules.Q_PV_opv(F_sh_ob_an, a_pv, l_sol_list, t_list, Trace);

                            double E_pr_el_mi = Formules.E_pr_el_PV(RF_PV, S_PV, c_s, Q_PV_opv, Trace);

                            // Months run 1 to 12 while the array index is 0 to 11; += means every
                            // accepted panel of every system adds into the same monthly totals.
                            this.mResultaat.Productie.E_pr_el_mi[iMaand - 1] += E_pr_el_mi;
                        }
                        
                        // bepaal jaarlijkse energie ten behoeve van f_us
                        double Q_PV_opv_jr = Formules.Q_PV_opv(F_sh_ob_an, a_pv, SolarIntensityList, RadiationHoursList, Trace);
                        // f_us_el receives 1.0 for every accepted panel, so it stays the same
                        // length as E_pr_el and entries at the same index belong to the same
                        // panel.
                        f_us_el.Add(1.0);
                        double E_pr_el_jr = Formules.E_pr_el_PV(RF_PV, S_PV, c_s, Q_PV_opv_jr, Trace);

                        // The PVT reduction applies only when this is a PVT system, isGedekt is
                        // true and a positive vessel value was read; it scales the yearly value
                        // only, not the monthly totals already stored.
                        if (isPVT && !isGedekt && Watts > 0)
                        {
                            double f_PVT_PV = 0;
                            if (mBestaandeBouw)
                            {
                                // Existing buildings use a fixed 0.88; new buildings get the
                                // factor from Tabel20_3 using the aperture area and the vessel
                                // value.
                                f_PVT_PV = 0.88;
                            }
                            else
                            {
                                f_PVT_PV = Tabel20_3.f_PVT_PV(a_pv, Watts);
                            }
                            E_pr_el_jr = E_pr_el_jr * f_PVT_PV;
                        }

                        // E_pr_el gets one yearly value per accepted panel, in panel order within
                        // system order.
                        E_pr_el.Add(E_pr_el_jr);

                        // bewaar resultaat
                        EPGResultaatPVSysteem OnderdeelResultaat = new EPGResultaatPVSysteem();
                        // The result name is the system name, followed by " - " and the roof name
                        // when the panel follows a roof.
                        OnderdeelResultaat.Naam = SysteemNaam;
                        if (!string.IsNullOrEmpty(NaamTekst))
                        {
                            OnderdeelResultaat.Naam = OnderdeelResultaat.Naam + " - " + NaamTekst;
                        }
                        OnderdeelResultaat.Helling = HellingZonnestraling;
                        OnderdeelResultaat.Orientatie = OrientatieTeGebruiken;
                        OnderdeelResultaat.A_PV = a_pv;
                        OnderdeelResultaat.Celtype = CelType;
                        OnderdeelResultaat.Integratie = Integratie;
                        OnderdeelResultaat.RF_PV = RF_PV;
                        OnderdeelResultaat.S_PV = S_PV;
                        OnderdeelResultaat.Beschaduwing = SituatieBeschaduwing;
                        OnderdeelResultaat.F_sh_ob_an = F_sh_ob_an;
                        OnderdeelResultaat.Q_PV_opv = Q_PV_opv_jr;
                        OnderdeelResultaat.IsPVT = isPVT;
                        // IsAfgedekt is stored as the negation of isGedekt, which gives back the
                        // IsCollectorAfgedekt result of the first collector for PVT systems; for
                        // plain PV, where isGedekt stays false, it is true.
                        OnderdeelResultaat.IsAfgedekt = !isGedekt;
                        this.mResultaat.Productie.PVSystemen.Add(OnderdeelResultaat);
                    }
                    else
                    {
                        // Rejected panels are reported with the system name so the user can find
                        // the system, even though the individual panel is not named.
                        ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                        string OnderdeelText = "Ongeldige hellingshoek of onbekende oriëntatie van een paneel in zonne-energiesysteem " + SysteemNaam;

                        this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                            Resultaat,
                            OnderdeelText,
                            this.GeefEpgNaam(true),
                            "Bijdrage zonne-energiesysteem",
                            SysteemId));
                    }
                }
            }
        }

        /// <summary>
        /// EP_schil_H divides the accumulated MJ by the total usable floor area and returns it, and
        /// it hands back every remark collected so far as a fresh validation object.
        /// </summary>
        private double EP_schil_H(out RegelgevingValidatie Opmerkingen)
        {
            double res = 0;
            double MJ = 0;
            // The area is computed before the remarks are moved, so a "no calculation zones" error
            // raised while computing it ends up in the returned remarks.
            double Ag_tot = Bereken_Ag_tot();
            Opmerkingen = new RegelgevingValidatie();

            // The thrown DhException stops the calculation and no remarks are returned.
            if (this.mGebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            foreach (System.Guid Rekenzone in this.mRekenzones.Keys)
            {
                for (int mi = 1; mi <= 12; mi++)
                {
                    double H_tot_mi = 0;
                    MJ += H_tot_mi;
                }
            }
            // Moving and then clearing mOpmerkingen makes each remark show up once; remarks added
            // later by other methods are not part of this result.
            Opmerkingen.Items.AddRange(this.mOpmerkingen.Items);
            this.mOpmerkingen.Items.Clear();
            // With no usable floor area the division is skipped, the method returns 0 and no
            // information line is added; rounding to 2 decimals only affects the message text, not
            // the returned value.
            if (Ag_tot > 0)
            {
                res = MJ / Ag_tot;
                Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "EPschil;H = " + Regelgeving.Extensions.Afronden(res, 2).ToString() + " MJ/m2", this.GeefEpgNaam(true), EPSCHILNAAM, null));
            }
            return res;
        }

        private double EP_schil_C()
        {
            double res = 0;
            return res;
        }

        private double Bereken_Ag_tot()
        {
            // Sums the "gebruiksoppervlakte" property over all instances of the calculation-zone
            // type in the model.
            double Ag_tot = 0;
            DhBasisGuidLijst RekenZoneIds = new DhBasisGuidLijst();
            RekenZoneIds.Add(DeelObjectIds.Rekenzone);
            DhBasisGuidLijst RekenZones = this.mGebouwmodel.GeefAlleInstanties(RekenZoneIds);
            // An empty model only gets an error remark; the loop then runs zero times and 0 is
            // returned.
            if (RekenZones.Count <= 0)
            {
                this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                    ValidatieResultaatEnum.Fout,
                    "Geen rekenzones gevonden in projectmodel",
                    this.GeefEpgNaam(true),
                    EPSCHILNAAM,
                    null,
                    " ",
                    " "));
            }
            for (int i = 0; i < RekenZones.Count; i++)
            {
                double A_g = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RekenZones[i], "gebruiksoppervlakte", out A_g);
                Ag_tot = Ag_tot + A_g;
            }
            return Ag_tot;
        }

        private double Bereken_Als_tot()
        {
            // Total loss area is the sum, over every calculation zone, of Bereken_Als_usi for each
            // of its room groups, called with VoorSerre false.
            double Als_tot = 0;
            DhBasisGuidLijst RekenZoneIds = new DhBasisGuidLijst();
            RekenZoneIds.Add(DeelObjectIds.Rekenzone);
            DhBasisGuidLijst Rekenzones = this.mGebouwmodel.GeefAlleInstanties(RekenZoneIds);

            // As in Bereken_Ag_tot, no zones gives an error remark and a result of 0.
            if (Rekenzones.Count <= 0)
            {
                this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                    ValidatieResultaatEnum.Fout,
                    "Geen rekenzones gevonden in projectmodel",
                    this.GeefEpgNaam(true),
                    EPSCHILNAAM,
                    null,
                    " ",
                    " "));
            }

            for (int i = 0; i < Rekenzones.Count; i++)
            {
                DhBasisGuidLijst RuimtegroepIds = new DhBasisGuidLijst();
                RuimtegroepIds = this.mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(Rekenzones[i]);
                for (int j = 0; j < RuimtegroepIds.Count; j++)
                {
                    // Bereken_Als_usi in turn walks the sub-groups of the group it is given, so
                    // the area comes from rooms two group levels below each zone.
                    Als_tot = Als_tot + Bereken_Als_usi(RuimtegroepIds[j], false, null);
                }
            }
            return Als_tot;
        }

        /// <summary>
        /// Bereken_Als_usi
        /// </summary>
        /// <param name="FunctieId"></param>
        /// <param name="VoorSerre"></param>
        /// <param name="Opmerkingen">Opmerkingen mbt bepaling FunctieId</param>
        /// <returns>res</returns>
        private double Bereken_Als_usi(Guid FunctieId, bool VoorSerre, RegelgevingValidatie Opmerkingen)
        {
            // The result is the area of each calculation construction of each qualifying room,
            // weighted by what the construction borders: 1 for outdoor air, free space or roof
            // transparency; for a normal (non-conservatory) calculation also 1 for unheated space
            // or attic and 0.7 for ground or water; 0 for everything else.
            double res = 0;
            DhBasisGuidLijst GatKnooplijnBouwdeelIds;

            // Only rooms of sub-groups of FunctieId are looked at; rooms placed directly in
            // FunctieId are not part of this loop.
            DhBasisGuidLijst Deelfuncties = this.mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(FunctieId);
            for (int iFunctieIndex = 0; iFunctieIndex < Deelfuncties.Count; iFunctieIndex++)
            {
                DhBasisGuidLijst Ruimten = this.mGebouwmodel.GeefRuimtegroepRuimtes(Deelfuncties[iFunctieIndex]);
                foreach (Guid RuimteIdGuid in Ruimten)
                {
                    bool Binnen = true;
                    bool Verwarmd = true;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RuimteIdGuid, "binnen", out Binnen);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RuimteIdGuid, "verwarmd", out Verwarmd);
                    // A room counts when it is inside or heated, and it must also not be marked as
                    // an unheated room by IsOnverwarmdeRuimte.
                    if (Binnen | Verwarmd)
                        if (!RegelgevingDataExtractor.IsOnverwarmdeRuimte(this.mGebouwmodel, RuimteIdGuid))
                        {
                            // Bepaal alle delen aanwezig in de ruimte
                            DhBasisGuidLijst ConstructieIds = this.mGebouwmodel.GeefRuimteConstructies(RuimteIdGuid);
                            foreach (Guid ConstructieIdGuid in ConstructieIds)
                            {
                                // Only calculation constructions count; other constructions of the
                                // room are skipped.
                                if (RegelgevingDataExtractor.IsRekenconstructie(this.Gebouwmodel, ConstructieIdGuid))
                                {
                                    double OppTotaal = 0;
                                    RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(this.Gebouwmodel, ConstructieIdGuid, out OppTotaal);

                                    // A zero or negative area is reported as an error, but the
                                    // construction is still processed and adds its factor times
                                    // that area.
                                    if (OppTotaal <= 0)
                                    {
                                        String Tekst = string.Format("Rekenconstructie '{0}' heeft geen oppervlakte", RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, ConstructieIdGuid));
                                        this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                                            ValidatieResultaatEnum.Fout,
                                            Tekst,
                                            this.GeefEpgNaam(true),
                                            "Bepaling verliesoppervlakte",
                                            ConstructieIdGuid,
                                            " ",
                                            " ",
                                            BepaalGebruiksfunctie(FunctieId).ToStringNL()));
                                    }

                                    GatKnooplijnBouwdeelIds = new DhBasisGuidLijst();
                                    GatKnooplijnBouwdeelIds = GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(this.mGebouwmodel, ConstructieIdGuid, false);
                                    // With exactly one building part behind the construction, the
                                    // boundary factor is applied and, if switched on, the area is
                                    // converted; with none nothing is added.
                                    if (GatKnooplijnBouwdeelIds.Count == 1)
                                    {
                                        BegrenzingTypeEnum Begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(this.Gebouwmodel, RuimteIdGuid, ConstructieIdGuid);
                                        double factor = 0;
                                        // These three boundaries count fully for conservatory and
                                        // normal calculations alike.
                                        if (Begrenzing == BegrenzingTypeEnum.BuitenLucht ||
                                            Begrenzing == BegrenzingTypeEnum.GrenstAanVrijeRuimte ||
                                            Begrenzing == BegrenzingTypeEnum.DaktransparantOfLICHTKOEPEL)
                                        {
                                            factor = 1;
                                        }
                                        else if (!VoorSerre)
                                        {
                                            // In a conservatory calculation (VoorSerre true) the
                                            // unheated, attic, ground and water boundaries keep
                                            // factor 0 and add nothing.
                                            if (Begrenzing == BegrenzingTypeEnum.GrenstAanOnverwarmdeRuimte ||
                                                Begrenzing == BegrenzingTypeEnum.Zolder)
                                            {
                                                factor = 1;
                                            }
                                            else if (Begrenzing == BegrenzingTypeEnum.BuitenGrond ||
                                                     Begrenzing == BegrenzingTypeEnum.BuitenWater)
                                            {
                                                // Ground and water count at 0.7, so for example 20
                                                // m² of floor on the ground adds 0.7 × 20 = 14 m².
                                                factor = 0.7;
                                            }
                                        }

                                        // An unknown boundary keeps factor 0 and is reported, so
                                        // the construction adds nothing but the user is told why.
                                        if (Begrenzing == BegrenzingTypeEnum.Onbekend)
                                        {
                                            String Tekst = string.Format("Begrenzing van '{0}' kan niet bepaald worden", RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, ConstructieIdGuid));
                                            this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                                                ValidatieResultaatEnum.Fout,
                                                Tekst,
                                                this.GeefEpgNaam(true),
                                                "Bepaling verliesoppervlakte",
                                                ConstructieIdGuid,
                                                " ",
                                                " ",
                                                BepaalGebruiksfunctie(FunctieId).ToStringNL()));
                                        }

                                        // Conversion from outer to inner dimensions is only done
                                        // when mOppervlakteOmrekenen is set and the single
                                        // building part is a wall or outer wall; roofs and floors
                                        // keep their area.
                                        if (this.mOppervlakteOmrekenen)
                                        {
                                            if (RegelgevingDataExtractor.IsBuitenwand(this.Gebouwmodel, GatKnooplijnBouwdeelIds[0]) ||
                                                RegelgevingDataExtractor.IsWand(this.Gebouwmodel, GatKnooplijnBouwdeelIds[0]))
                                            {
                                                OppTotaal = VanBuitenmatenNaarBinnenmaten(OppTotaal);
                                            }
                                        }
                                        res += factor * OppTotaal;
                                    }
                                    else if (GatKnooplijnBouwdeelIds.Count > 1)
                                    {
                                        // Several building parts are only accepted for models of
                                        // type Werk, using the same factors as above but with no
                                        // area conversion; other model types get an error and add
                                        // nothing.
                                        if (this.mGebouwmodel.ModelType == DhObject.InstantiesModelType.Werk)
                                        {
                                            BegrenzingTypeEnum Begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(this.Gebouwmodel, RuimteIdGuid, ConstructieIdGuid);
                                            double factor = 0;
                                            if (Begrenzing == BegrenzingTypeEnum.BuitenLucht ||
                                                Begrenzing == BegrenzingTypeEnum.GrenstAanVrijeRuimte ||
                                                Begrenzing == BegrenzingTypeEnum.DaktransparantOfLICHTKOEPEL)
                                            {
                                                factor = 1;
                                            }
                                            else if (!VoorSerre)
                                            {
                                                if (Begrenzing == BegrenzingTypeEnum.GrenstAanOnverwarmdeRuimte ||
                                                    Begrenzing == BegrenzingTypeEnum.Zolder)
                                                {
                                                    factor = 1;
                                                }
                                                else if (Begrenzing == BegrenzingTypeEnum.BuitenGrond ||
                                                         Begrenzing == BegrenzingTypeEnum.BuitenWater)
                                                {
                                                    factor = 0.7;
                                                }
                                            }

                                            if (Begrenzing == BegrenzingTypeEnum.Onbekend)
                                            {
                                                String Tekst = string.Format("Begrenzing van '{0}' kan niet bepaald worden", RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, ConstructieIdGuid));
                                                this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                                                    ValidatieResultaatEnum.Fout,
                                                    Tekst,
                                                    this.GeefEpgNaam(true),
                                                    "Bepaling verliesoppervlakte",
                                                    ConstructieIdGuid,
                                                    " ",
                                                    " ",
                                                    BepaalGebruiksfunctie(FunctieId).ToStringNL()));
                                            }
                                            res += factor * OppTotaal;
                                        }
                                        else
                                        {
                                            String Tekst = string.Format("Rekenconstructie '{0}' bevat meer dan één bouwdeel", RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, ConstructieIdGuid));
                                            this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                                                ValidatieResultaatEnum.Fout,
                                                Tekst,
                                                this.GeefEpgNaam(true),
                                                "Bepaling verliesoppervlakte",
                                                ConstructieIdGuid,
                                                " ",
                                                " ",
                                                BepaalGebruiksfunctie(FunctieId).ToStringNL()));
                                        }
                                    }
                                }
                            }
                        }
                }
            }
            // Rooms reached through several constructions are not de-duplicated; each calculation
            // construction of each room adds its own weighted area.
            return res;
        }

        /// <summary>
        /// Returns the solar gain rate for one month, summed over daylight openings and outdoor
        /// constructions; the month's hours t only multiply the values stored in mResultaat when
        /// ResultaatBewaren is set, not the returned sum.
        /// </summary>
        private double Bereken_Som_F_sol(List<EPGDaglichtopening> Daglichtopeningen, List<EPGConstructie> Constructies, int Maand, bool Koeling, bool Utiliteit, bool Serre, double AandeelTransparant, double f_zonwering, bool ResultaatBewaren, RegelgevingTrace Trace = null)
        {
            // In Ezie mode a cooling request is recalculated as a heating request, so cooling uses
            // the heating shading and absorption settings; the stored values then go into the
            // heating arrays.
            if(mEzie & Koeling)
            {
                return Bereken_Som_F_sol(Daglichtopeningen, Constructies, Maand, false, Utiliteit, Serre, AandeelTransparant, f_zonwering, ResultaatBewaren, Trace);
            }


            double res = 0;
            // t is the month's hour count from Tabel21_1 and is only used when results are stored.
            double t = Tabel21_1.t(Maand);

            foreach (EPGDaglichtopening di in Daglichtopeningen)
            {
                // An opening is accepted when its slope lies strictly between 0 and 180 with a
                // known orientation, or when the slope is 0 or less or exactly 180, where
                // orientation does not matter.
                if ((di.Helling > 0 && di.Helling < 180 && di.Orientatie != OrientatieEnum.Onbekend)
                     || (di.Helling <= 0) || di.Helling == 180)
                {
                    BeschaduwingSituatieEnum SituatieBeschaduwing = di.SituatieBeschaduwing;
                    // For cooling, movable shading that is not marked as effective for cooling
                    // (tilting or sliding screens, blinds, roller shutters) counts as no shading.
                    if (Koeling && !di.BeschaduwingVoorKoeling)
                    {
                        if (SituatieBeschaduwing == BeschaduwingSituatieEnum.KantelbareSchuifvoorziening ||
                            SituatieBeschaduwing == BeschaduwingSituatieEnum.Jaloezieen ||
                            SituatieBeschaduwing == BeschaduwingSituatieEnum.Rolluiken)
                        {
                            SituatieBeschaduwing = BeschaduwingSituatieEnum.GeenBeschaduwing;
                        }
                    }

                    double F_sh_ob = Bepaal_F_sh_ob(SituatieBeschaduwing, di.Helling, di.Orientatie, di.RelatieveWaardeBeschaduwing, Koeling);

                    double F_sh_with = 1;
                    // The sun-protection factor only differs from 1 in the cooling calculation for
                    // openings with sun protection; from version 1 of the rules roof
                    // transparencies and roof lights are left out.
                    if (Koeling && di.Zonwering)
                    {
                        if (this.mVersie7120 < 1 || di.Begrenzing != BegrenzingTypeEnum.DaktransparantOfLICHTKOEPEL)
                        {
                            F_sh_with = Formules.F_sh_gl(Tabel11_3.f_sh_with(di.Helling, di.Orientatie, Utiliteit, di.ZonweringAutomatisch), di.g_gl, Tabel11_4.g_gl_sh(di.g_gl), Trace);
                        }
                    }

                    // A_gl_a is the share of the opening area that is not glazing; for example A_w
                    // = 2 m² and A_gl = 1.5 m² give (2 − 1.5) / 2 = 0.25.
                    double A_gl_a = (di.A_w - di.A_gl) / di.A_w;
                    // In Ezie mode a share of zero or less is replaced by 0.25.
                    if (this.mEzie && A_gl_a <= 0)
                    {
                        A_gl_a = 0.25;
                    }
                    double A_sol_trans = 0;
                    if (this.mVersie7120 < 1)
                    {
                        // Before version 1, conservatories and roof transparencies use a share
                        // derived from AandeelTransparant instead of the opening's own glazing
                        // share.
                        if (Serre || di.Begrenzing == BegrenzingTypeEnum.DaktransparantOfLICHTKOEPEL)
                        {
                            // AandeelTransparant plus the tolerance goes through
                            // AfrondenOpVeelVoudNaarOnder with step 0.2, and the result is
                            // subtracted from 1.
                            double f_sol_with = 1 - (AandeelTransparant + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.2, cTolerantie);
                            A_sol_trans = Formules.A_sol_trans(F_sh_with, di.g_gl, f_sol_with, di.A_w, Trace);
                        }
                        else
                        {
                            A_sol_trans = Formules.A_sol_trans(F_sh_with, di.g_gl, A_gl_a, di.A_w, Trace);
                        };
                    }
                    else
                    {
                        A_sol_trans = Formules.A_sol_trans(F_sh_with, di.g_gl, A_gl_a, di.A_w, Trace);
                    }

                    // In Ezie mode the value computed above is replaced for openings with glazing:
                    // the months blend a value with the sun-protection factor applied to the
                    // g-value and a value mixing shaded and unshaded g-values by that factor.
                    if (this.mEzie)
                    {
                        if (di.g_gl > 0)
                        {
                            double A_sol_trans_zon = Formules.A_sol_trans(f_zonwering, di.g_gl, A_gl_a, di.A_w, Trace);
                            double A_sol_trans_bew = (f_zonwering * Tabel11_4.g_gl_sh(di.g_gl) + (1 - f_zonwering) * di.g_gl) * ((1 - A_gl_a) * di.A_w);

                            // April and October use two thirds of the mixed value and one third of
                            // the protected one, May and September the other way round, June to
                            // August only the mixed value, and all other months only the protected
                            // value.
                            if (Maand == 4 || Maand == 10)
                            {
                                A_sol_trans = (2 * A_sol_trans_bew + A_sol_trans_zon) / 3;
                            }
                            else if (Maand == 5 || Maand == 9)
                            {
                                A_sol_trans = (A_sol_trans_bew + 2 * A_sol_trans_zon) / 3;
                            }
                            else if (Maand > 5 && Maand < 9)
                            {
                                A_sol_trans = A_sol_trans_bew;
                            }
                            else
                            {
                                A_sol_trans = A_sol_trans_zon;
                            }
                        }
                    }
                    // Irradiance uses the climate correction factor for the month times the table
                    // value for the opening's month, slope and orientation, in the same way as for
                    // the PV panels.
                    double l_sol = this.mKlimaatData.FactorZonnestraling[Maand] * Tabel21_2.l_sol(Maand, di.Helling, di.Orientatie);
                    double h_r = Formules.h_r(0.9, Trace);
                    // F_r comes from the opening's U-value and area with the fixed arguments 0.04
                    // and 11 and the h_r from the line above.
                    double F_r = Formules.F_r(0.04, di.U, di.A_w, h_r, 11, Trace);
                    double F_f = 0;
                    // F_f is computed from the slope only for normal openings; for conservatories
                    // and roof transparencies it stays 0.
                    if (!Serre && di.Begrenzing != BegrenzingTypeEnum.DaktransparantOfLICHTKOEPEL)
                    {
                        F_f = Formules.F_r(di.Helling, Trace);
                    }

                    double Q_sol = 0;
                    // From version 1, roof transparencies and roof lights use F_sol_k with the
                    // transparent fraction instead of the general F_sol formula, so the shading
                    // factor and the F_f and F_r factors play no part for them.
                    if(this.mVersie7120 >= 1 && di.Begrenzing == BegrenzingTypeEnum.DaktransparantOfLICHTKOEPEL)
                    {
                        // daktransparanten nemen F_sol_k, ongeveer gelijk aan NEN 7120:2012/A4:2020
                        double FractieTransparant = di.FractieTransparant;
                        // The fraction is floored to a multiple of 0.2 after adding the tolerance;
                        // for example 0.55 gives floor(5 × 0.55...) / 5 = 2 / 5 = 0.4.
                        FractieTransparant = Math.Floor(5 * (FractieTransparant + cTolerantie)) / 5;
                        Q_sol = Formules.F_sol_k(FractieTransparant, A_sol_trans, l_sol, Trace);
                    }
                    else
                    {
                        Q_sol = Formules.F_sol(F_sh_ob, A_sol_trans, l_sol, F_f, F_r, Trace);
                    }
                    res = res + Q_sol;
                    
                    // The shading factor is written back onto the opening object itself,
                    // separately for heating and cooling, so the caller's objects change even when
                    // results are not stored.
                    if (!Koeling)
                    {
                        di.BeschaduwingsfactorWarmte = F_sh_ob;
                    }
                    else
                    {
                        di.BeschaduwingsfactorKoude = F_sh_ob;
                    }

                    // Stored monthly values are the gain rate times the month's hours, added to
                    // index Maand − 1, so repeated calls for the same month add up.
                    if (ResultaatBewaren)
                    {
                        if (Koeling)
                        {
                            this.mResultaat.Koeling.Q_C_sol_trans[(Maand - 1)] = this.mResultaat.Koeling.Q_C_sol_trans[(Maand - 1)] + Q_sol * t;
                        }
                        else
                        {
                            this.mResultaat.Verwarming.Q_H_sol_trans[(Maand - 1)] = this.mResultaat.Verwarming.Q_H_sol_trans[(Maand - 1)] + Q_sol * t;
                        }
                    }
                }
                else if ((Maand == 1) && !Koeling)
                {
                    // Invalid openings are only reported in the January heating run, so the
                    // message does not repeat for every month and for cooling.
                    this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                    ValidatieResultaatEnum.Fout,
                    "Ongeldige hellingshoek of oriëntatie bij daglichtopening " + di.Naam,
                    this.GeefEpgNaam(true),
                    "Bepaling specifieke warmtewinst",
                    null,
                    " ",
                    " "));
                }
            }

            foreach (EPGConstructie Constructie in Constructies)
            {
                // Only constructions bordering outdoor air take part; all other boundaries add no
                // opaque solar gain and get no shading factor.
                if (Constructie.Begrenzing == BegrenzingTypeEnum.BuitenLucht)
                {
                    if ((Constructie.Helling > 0 && Constructie.Helling < 180 && Constructie.Orientatie != OrientatieEnum.Onbekend)
                         || (Constructie.Helling <= 0) || Constructie.Helling == 180)
                    {
                        BeschaduwingSituatieEnum SituatieBeschaduwing = Constructie.SituatieBeschaduwing;
                        if (Koeling && !Constructie.BeschaduwingVoorKoeling)
                        {
                            if (SituatieBeschaduwing == BeschaduwingSituatieEnum.KantelbareSchuifvoorziening ||
                                SituatieBeschaduwing == BeschaduwingSituatieEnum.Jaloezieen ||
                                SituatieBeschaduwing == BeschaduwingSituatieEnum.Rolluiken)
                            {
                                SituatieBeschaduwing = BeschaduwingSituatieEnum.GeenBeschaduwing;
                            }
                        }
                        double F_sh_ob = Bepaal_F_sh_ob(SituatieBeschaduwing, Constructie.Helling, Constructie.Orientatie, Constructie.RelatieveWaardeBeschaduwing, Koeling);

                        double A_sol_dicht = 0;
                        // The first absorption argument is 0.5 for heating from version 1 of the
                        // rules and 0.8 in every other case, including all cooling runs.
                        if (!Koeling && this.mVersie7120 >= 1)
                        {
                            A_sol_dicht = Formules.A_sol_dicht(0.5, 0.04, Constructie.U, Constructie.A, Trace);
                        }
                        else
                        {
                            A_sol_dicht = Formules.A_sol_dicht(0.8, 0.04, Constructie.U, Constructie.A, Trace);
                        }
                        
                        double l_sol = this.mKlimaatData.FactorZonnestraling[Maand] * Tabel21_2.l_sol(Maand, Constructie.Helling, Constructie.Orientatie);
                        double h_r = Formules.h_r(0.9, Trace);
                        double F_r = Formules.F_r(0.04, Constructie.U, Constructie.A, h_r, 11, Trace);
                        double F_f = 0;
                        // Because only outdoor-air constructions reach this block, the
                        // roof-transparency test always passes here and F_f depends only on Serre.
                        if (!Serre && Constructie.Begrenzing != BegrenzingTypeEnum.DaktransparantOfLICHTKOEPEL)
                        {
                            F_f = Formules.F_r(Constructie.Helling, Trace);
                        }
                        // Opaque constructions always use F_sol with the shading factor, never
                        // F_sol_k.
                        double Q_sol = Formules.F_sol(F_sh_ob, A_sol_dicht, l_sol, F_f, F_r, Trace);

                        res = res + Q_sol;
                        if (!Koeling)
                        {
                            Constructie.BeschaduwingsfactorWarmte = F_sh_ob;
                        }
                        else
                        {
                            Constructie.BeschaduwingsfactorKoude = F_sh_ob;
                        }

                        if (ResultaatBewaren)
                        {
                            if (Koeling)
                            {
                                // Opaque gains are stored in the non-transparent arrays
                                // (sol_ntrans), apart from the transparent ones above, and are
                                // also multiplied by the month's hours.
                                this.mResultaat.Koeling.Q_C_sol_ntrans[Maand - 1] = this.mResultaat.Koeling.Q_C_sol_ntrans[Maand - 1] + Q_sol * t;
                            }
                            else
                            {
                                this.mResultaat.Verwarming.Q_H_sol_ntrans[Maand - 1] = this.mResultaat.Verwarming.Q_H_sol_ntrans[Maand - 1] + Q_sol * t;
                            }
                        }
                    }
                    else if ((Maand == 1) && !Koeling)
                    {
                        // As for openings, an invalid outdoor construction is only reported in the
                        // January heating run.
                        this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(
                        ValidatieResultaatEnum.Fout,
                        "Ongeldige hellingshoek of oriëntatie bij constructie " + Constructie.Naam,
                        this.GeefEpgNaam(true),
                        "Bepaling specifieke warmtewinst",
                        null,
                        " ",
                        " "));
                    }
                }
            }
            // The sum is the total gain rate for this month and mode, over both openings and
            // outdoor constructions together.
            return res;
        }
    }
}
