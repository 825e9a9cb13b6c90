/*
 * Exposes the regulation calculations and model-structure queries behind IRegelgevingDienst as
 * thin entry points over a building model. Each call builds a fresh worker object, hands it the
 * model, runs it and returns its outputs through return values or out parameters. The workers are
 * ModelOpbouw and its subclasses, and the NEN7120, NTA8800, EBuddy, ISSO51, circularity and other
 * Berekening types. The class has no fields, so nothing is kept between calls. The NTA 8800 and
 * E-Buddy methods follow one order: analyse the model into messages, calculate only when the
 * analysis reported no errors, append a results summary, and write a PDF only when a report object
 * is supplied. Text arguments naming a type are parsed case-insensitively into enums, and many
 * methods cast the model to DhInstantiesModel before delegating.
 */
using CYMELIA.RegelgevingDienst;
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using Regelgeving.Rapportage;
using System;
using System.Collections.Generic;
using Regelgeving.NTA8800Data;
using Regelgeving.NEN7120Data;
using System.Linq;

namespace Regelgeving.Interface
{
    /// <summary>
    /// Holds no fields: every member works only on its arguments and on the objects it creates
    /// during that call.
    /// </summary>
    public class DhRegelgevingDienst : IRegelgevingDienst
    {
        /// <summary>
        /// Nothing to set up, since there is no instance state.
        /// </summary>
        public DhRegelgevingDienst()
        {
        }

        #region IRegelgevingDienst implementatie

        #region Algemeen
        /// <summary>
        /// Pass-through to the global lookup for the given class; the list is returned as
        /// DhBouwbesluitGlobaal gives it.
        /// </summary>
        public List<Guid> GeefItemIds(DorviNo.DhDbKlasseEnum klasseEnum)
        {
            return DhBouwbesluitGlobaal.GeefItemId(klasseEnum);
        }

        /// <summary>
        /// Resolves the sub-object ids for a calculation type given as text. The text is first
        /// matched case-insensitively against DhBouwbesluitBerekeningType, so "epg" and "EPG" pick
        /// the same member. Text matching no member goes to the string overload of the lookup
        /// instead. Enum.TryParse also accepts numeric text, so a digit string takes the enum
        /// branch.
        /// </summary>
        public DhBasisGuidLijst GeefDeelObjectIds(string bouwbesluitBerekeningType)
        {
            // Only a starting value: both branches below replace it with the list returned by the
            // lookup.
            DhBasisGuidLijst Result = new DhBasisGuidLijst();

            if (Enum.TryParse(bouwbesluitBerekeningType, true, out DhBouwbesluitBerekeningType bboType))
            {
                Result = DhBouwbesluitGlobaal.GeefDeelObjectIds(bboType);
            }
            else
            {
                Result = DhBouwbesluitGlobaal.GeefDeelObjectIds(bouwbesluitBerekeningType);
            }
            return Result;

        }

        /// <summary>
        /// Returns the item id for a class and a property type named as text, matched
        /// case-insensitively. Text that matches no DhBouwbesluitEigenschapType leaves Guid.Empty,
        /// so callers must read the empty guid as "no match".
        /// </summary>
        public Guid GeefItemId(DorviNo.DhDbKlasseEnum Klasse, string bouwbesluitEigenschapType)
        {
            Guid Result = Guid.Empty;

            if (Enum.TryParse(bouwbesluitEigenschapType, true, out DhBouwbesluitEigenschapType eigenschapType))
            {
                Result = DhBouwbesluitGlobaal.GeefItemId(Klasse, eigenschapType);
            }

            return Result;
        }

        /// <summary>
        /// A new ModelOpbouw is built over the model just for this one parent-class lookup of the
        /// child.
        /// </summary>
        public DorviNo.DhDbKlasseEnum GeefParentKlasseType(DhGebouwModel.DhGebouwModel Model, Guid childId)
        {
            ModelOpbouw opbouw = new ModelOpbouw(Model);
            return opbouw.GeefParentKlasseType(childId);
        }

        /// <summary>
        /// Overload without a child limit: forwards Int32.MinValue as the maximum number of
        /// children, and MagRelatie decides what that value means.
        /// </summary>
        public bool MagOpbouw(DhGebouwModel.DhGebouwModel Model, Guid OuderId, Guid KindId)
        {
            return MagOpbouw(Model, OuderId, KindId, Int32.MinValue);
        }

        /// <summary>
        /// Asks ModelOpbouw whether the child may be placed under the parent, given a cap on the
        /// parent's number of children; the answer is MagRelatie's return value.
        /// </summary>
        public bool MagOpbouw(DhGebouwModel.DhGebouwModel Model, Guid OuderId, Guid KindId, int maxAantalKinderenToegestaan)
        {
            ModelOpbouw opbouw = new ModelOpbouw(Model);
            return opbouw.MagRelatie(OuderId, KindId, maxAantalKinderenToegestaan);
        }

        /// <summary>
        /// Links the child under the parent through ModelOpbouw and returns its success flag. This
        /// method does not call MagOpbouw itself, so callers wanting the structure rules checked
        /// must ask MagOpbouw first.
        /// </summary>
        public bool KoppelInstanties(DhGebouwModel.DhGebouwModel Model, Guid OuderId, Guid KindId)
        {
            ModelOpbouw opbouw = new ModelOpbouw(Model);
            return opbouw.KoppelInstanties(OuderId, KindId);
        }

        /// <summary>
        /// Splits the ids for a named instance type into one building-object id and its sub-object
        /// ids. The text is tried against ten enum types in a fixed order: calculation type, use
        /// function, building, construction, room group, room, atmosphere phenomenon, part,
        /// activity and person. The first type that parses decides which lookup runs; later types
        /// are not tried.
        /// </summary>
        public void GeefBouwobjectEnDeelobjecten(string bouwbesluitInstantieType, out Guid BOID, out DhBasisGuidLijst DOIDs)
        {
            // Defaults that hold when the text matches none of the types: BOID stays Guid.Empty
            // and DOIDs is an empty list.
            BOID = Guid.Empty;
            DOIDs = new DhBasisGuidLijst();

            // The first successful parse wins, so a name present in several of these enums
            // resolves to the earliest one in the chain. Numeric text parses into this first type.
            if (Enum.TryParse(bouwbesluitInstantieType, true, out DhBouwbesluitBerekeningType bboType))
            {
                DOIDs = DhBouwbesluitGlobaal.GeefDeelObjectIds(bboType);
                // The lookup's list starts with the building-object id, followed by its
                // sub-objects: for [A, B, C], BOID becomes A and DOIDs ends as [B, C]. The list
                // must hold at least one id for this indexing.
                BOID = DOIDs[0];
                DOIDs.RemoveAt(0);
                return;
            }
            else if (Enum.TryParse(bouwbesluitInstantieType, true, out DhBouwbesluitGebruiksfunctieType gebrFunctieType))
            {
                DOIDs = DhBouwbesluitGlobaal.GeefObjectIds(gebrFunctieType);
                BOID = DOIDs[0];
                DOIDs.RemoveAt(0);
                return;
            }
            else if (Enum.TryParse(bouwbesluitInstantieType, true, out DhBouwbesluitGebouwType gebouwType))
            {
                DOIDs = DhBouwbesluitGlobaal.GeefObjectIds(gebouwType);
                BOID = DOIDs[0];
                DOIDs.RemoveAt(0);
                return;
            }
            else if (Enum.TryParse(bouwbesluitInstantieType, true, out DhBouwbesluitConstructieType constructieType))
            {
                DOIDs = DhBouwbesluitGlobaal.GeefObjectIds(constructieType);
                BOID = DOIDs[0];
                DOIDs.RemoveAt(0);
                return;
            }
            else if (Enum.TryParse(bouwbesluitInstantieType, true, out DhBouwbesluitRuimtegroepType ruimtegroepType1))
            {
                DOIDs = DhBouwbesluitGlobaal.GeefObjectIds(ruimtegroepType1);
                BOID = DOIDs[0];
                DOIDs.RemoveAt(0);
                return;
            }
            else if (Enum.TryParse(bouwbesluitInstantieType, true, out DhBouwbesluitRuimteType ruimteType))
            {
                DOIDs = DhBouwbesluitGlobaal.GeefObjectIds(ruimteType);
                BOID = DOIDs[0];
                DOIDs.RemoveAt(0);
                return;
            }
            else if (Enum.TryParse(bouwbesluitInstantieType, true, out DhBouwbesluitSfeerFenomeen sfeerFenomeen))
            {
                DOIDs = DhBouwbesluitGlobaal.GeefObjectIds(sfeerFenomeen);
                BOID = DOIDs[0];
                DOIDs.RemoveAt(0);
                return;
            }
            else if (Enum.TryParse(bouwbesluitInstantieType, true, out DhBouwbesluitOnderdeelType onderdeelType))
            {
                DOIDs = DhBouwbesluitGlobaal.GeefObjectIds(onderdeelType);
                BOID = DOIDs[0];
                DOIDs.RemoveAt(0);
                return;
            }
            else if (Enum.TryParse(bouwbesluitInstantieType, true, out DhBouwbesluitAktiviteitType aktiviteitType))
            {
                DOIDs = DhBouwbesluitGlobaal.GeefObjectIds(aktiviteitType);
                BOID = DOIDs[0];
                DOIDs.RemoveAt(0);
                return;
            }
            else if (Enum.TryParse(bouwbesluitInstantieType, true, out DhBouwbesluitPersoonType persoonType))
            {
                // Last candidate; if this parse fails as well, the method leaves the chain with
                // the defaults set at its start.
                DOIDs = DhBouwbesluitGlobaal.GeefObjectIds(persoonType);
                BOID = DOIDs[0];
                DOIDs.RemoveAt(0);
                return;
            }
        }
        #endregion

        #region REC Gebieden
        /// <summary>
        /// Runs the areas check on a fresh Gebieden.Berekening. The pass/fail flag and the messages
        /// come straight from it, and Rapport is handed over for it to fill.
        /// </summary>
        public bool VoldoetGebieden(DhGebouwModel.DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            return new Regelgeving.Gebieden.Berekening() { Gebouwmodel = Model }.VoldoetGebieden(Rapport, out Resultaten);
        }

        #endregion REC Gebieden

        #region Circulariteit

        /// <summary>
        /// Runs the circularity score for one building of the model and copies part of its output
        /// into the interface's result object. Messages and the optional PDF are built from the
        /// same output.
        /// </summary>
        public CircularityResults BerekenCirculariteit(DhGebouwModel.DhGebouwModel Model, Guid BuildingId, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            var output = new Circularity.Calculation() { BuildingModel = (DhInstantiesModel) Model, BuildingId = BuildingId }.CalculateCircularityScore();
            // The interface result carries these five values; the full output object is used only
            // by the summary and the PDF below.
            var result = new CircularityResults { BCI = output.BCI, OverallMCI = output.OverallMCI, OverallDP = output.OverallDP, Schaduwkosten = output.Schaduwkosten, JsonOutput = output.JsonOutput};

            // A new validation object is filled with only the summary items. No error check guards
            // the summary here, unlike the NTA 8800 and E-Buddy methods.
            Resultaten = new RegelgevingValidatie();
            Resultaten.Items.AddRange(Circularity.Report.GenerateResultsSummary(output).Items);

            // The PDF is written only when a report object is supplied; with null, the scores are
            // still calculated and returned.
            if (Rapport != null)
            {
                new Circularity.Report().GeneratePdfReport(Rapport, output);
            }

            return result;
        }


        #endregion Circulariteit

        #region NTA8800

        /// <summary>
        /// Simplest NTA 8800 check: no custom-advice (MWA) input, the CalculationTotal variant and
        /// report version 1.
        /// </summary>
        public bool VoldoetNTA8800(DhGebouwModel.DhGebouwModel Model, bool Nieuwbouw, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            // Guid.Empty is passed as the building id. The analysis fills Resultaten with its
            // messages and returns the building object that all later steps share.
            var nta88000building = NTA8800.BuildingAnalysis.AnalyseBuildingModel((DhInstantiesModel)Model, Guid.Empty, out Resultaten);

            // Set on the shared building object before the calculation below; Nieuwbouw true gives
            // ExistingBuilding false.
            nta88000building.ExistingBuilding = !Nieuwbouw;

            // The energy calculation and its summary run only when the analysis reported no
            // errors; otherwise Resultaten holds just the analysis messages.
            if (Resultaten.Fouten.Count <= 0)
            {
                NTA8800.CalculationTotal.CalculateBuildingEnergy(nta88000building, (DhInstantiesModel)Model, null, null);

                Resultaten.Items.AddRange(NTA8800.Report.GenerateResultsSummary(nta88000building).Items);
            }

            // The PDF is produced whenever a report object is given, whether or not the
            // calculation ran.
            if (Rapport != null)
            {
                new NTA8800.Report().GeneratePdfReport(Rapport, nta88000building, 1, null);
            }

            // The BENG check runs on the building object in whatever state the steps above left
            // it, including when the calculation was skipped.
            return NTA8800.CalculationTotal.CheckBengRequirements(nta88000building);
        }

        /// <summary>
        /// Versioned NTA 8800 check with optional custom advice (Maatwerkadvies). Versie picks the
        /// calculation: 1 uses CalculationTotal, 2 uses CalculationTotalV2, and every other value,
        /// such as 0, 3 or -1, uses CalculationTotalV3. The same number is passed on to the PDF
        /// report.
        /// </summary>
        public bool VoldoetNTA8800(DhGebouwModel.DhGebouwModel Model, bool Nieuwbouw, int Versie, bool Maatwerkadvies, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            var nta88000building = NTA8800.BuildingAnalysis.AnalyseBuildingModel((DhInstantiesModel)Model, Guid.Empty, out Resultaten);
            
            // mwa stays null when Maatwerkadvies is false, and that null is what the calculation
            // and the report then receive.
            MWAData mwa = null;
            if (Maatwerkadvies)
            {
                RegelgevingValidatie resultatenMWA;
                // The MWA analysis takes the building object just produced, so it must run after
                // AnalyseBuildingModel. Its messages are appended to Resultaten before the error
                // check below.
                mwa = NTA8800.MaatwerkadviesAnalysis.AnalyseParametersMWA((DhInstantiesModel)Model, nta88000building, out resultatenMWA);
                Resultaten.Items.AddRange(resultatenMWA.Items);
            }
            nta88000building.ExistingBuilding = !Nieuwbouw;
            // Both flags are set before the calculation; CalculateMWA follows whether MWA
            // parameters were gathered.
            nta88000building.CalculateMWA = Maatwerkadvies;

            // The error list is checked only after both analyses have added their messages.
            if (Resultaten.Fouten.Count <= 0)
            {
                // Hier wordt het versienummer gebruikt.
                if (Versie == 1)
                    NTA8800.CalculationTotal.CalculateBuildingEnergy(nta88000building, (DhInstantiesModel)Model, mwa, null);
                else if (Versie == 2)
                    NTA8800.CalculationTotalV2.CalculateBuildingEnergy(nta88000building, (DhInstantiesModel)Model, mwa, null);
                else
                    NTA8800.CalculationTotalV3.CalculateBuildingEnergy(nta88000building, (DhInstantiesModel)Model, mwa, null);

                Resultaten.Items.AddRange(NTA8800.Report.GenerateResultsSummary(nta88000building).Items);
            }

            if (Rapport != null)
            {
                // Versie is forwarded unchanged: for example 5 calculates with CalculationTotalV3
                // but passes 5 to the report.
                new NTA8800.Report().GeneratePdfReport(Rapport, nta88000building, Versie, mwa);
            }

            // The BENG check always uses CalculationTotal, whichever calculation variant ran
            // above.
            return NTA8800.CalculationTotal.CheckBengRequirements(nta88000building);
        }

        /// <summary>
        /// Like VoldoetNTA8800, but for a chosen building id. It is fixed to CalculationTotalV2 and
        /// report version 2, and returns a tuple of the BENG verdict and the building's Results
        /// object.
        /// </summary>
        public (bool, OutputBuilding) BerekenNTA8800(DhGebouwModel.DhGebouwModel Model, Guid BuildingId, bool Nieuwbouw, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            var nta88000building = NTA8800.BuildingAnalysis.AnalyseBuildingModel((DhInstantiesModel)Model, BuildingId, out Resultaten);

            nta88000building.ExistingBuilding = !Nieuwbouw;

            if (Resultaten.Fouten.Count <= 0)
            {
                NTA8800.CalculationTotalV2.CalculateBuildingEnergy(nta88000building, (DhInstantiesModel)Model, null, null);
                Resultaten.Items.AddRange(NTA8800.Report.GenerateResultsSummary(nta88000building).Items);
            }

            if (Rapport != null)
            {
                new NTA8800.Report().GeneratePdfReport(Rapport, nta88000building, 2, null);
            }

            // Results is read from the same building object after all steps above. The first tuple
            // item is the BENG check.
            return (NTA8800.CalculationTotal.CheckBengRequirements(nta88000building), nta88000building.Results);
        }

        #endregion Calculation NTA8800

        #region EBuddy

        /// <summary>
        /// Shortcut for the whole model (Guid.Empty) with E-Buddy on and ISSO 51 off.
        /// </summary>
        public bool ExecuteEBuddyCalculation(DhGebouwModel.DhGebouwModel Model, RegelgevingRapport Report, out IEBuddyResults Totals, out RegelgevingValidatie Results)
        {
            return ExecuteEBuddy(Model, Guid.Empty, true, false, Report, out Totals, out Results);
        }

        /// <summary>
        /// Runs the E-Buddy energy calculation for an existing building. The NTA 8800 analysis must
        /// run first, because the E-Buddy analysis takes its BuildingId and the MWA analysis takes
        /// its building object. The flags are then set and ISSO 51 data is gathered when asked for.
        /// The total is calculated only when no errors were collected. Returns true when Results
        /// holds no errors once every step has added its messages.
        /// </summary>
        public bool ExecuteEBuddy(DhGebouwModel.DhGebouwModel Model, Guid BuildingId, bool UseEBuddy, bool UseISSO51, RegelgevingRapport Report, out IEBuddyResults Totals, out RegelgevingValidatie Results)
        {
            // Given a value up front so that Totals is set when the calculation is skipped; the
            // report below casts and uses it in that case too.
            Totals = new EBuddy.EBuddyResults();

            var nta88000building = NTA8800.BuildingAnalysis.AnalyseBuildingModel((DhInstantiesModel)Model, BuildingId, out Results);

            // Takes the BuildingId from the NTA 8800 building object rather than from the
            // BuildingId argument.
            var eBuddy = EBuddy.EBuddyAnalysis.AnalyseBuildingModel((DhInstantiesModel)Model, nta88000building.BuildingId, out RegelgevingValidatie resultatenEBuddy);

            // On this path MWA parameters are always gathered and CalculateMWA is forced on; in
            // VoldoetNTA8800 both are optional.
            var mwa = NTA8800.MaatwerkadviesAnalysis.AnalyseParametersMWA((DhInstantiesModel)Model, nta88000building, out RegelgevingValidatie resultatenMWA);
            Results.Items.AddRange(resultatenMWA.Items);

            nta88000building.CalculateMWA = true;
            eBuddy.CalculationUsingEBuddy = UseEBuddy;
            eBuddy.CalculationUsingISSO51 = UseISSO51;
            // building stays null unless ISSO 51 is requested, and that null is then passed to the
            // calculation and the report.
            ISSO51.ISSO51Building building = null;
            if (UseISSO51)
            {
                building = ISSO51.ISSO51Analysis.CollectISSO51BuildingInformation(Model, nta88000building.BuildingId);
                // With ISSO 51, the low heating temperature is set equal to the high one before
                // the calculation.
                eBuddy.TemperatureHeatingLow = eBuddy.TemperatureHeatingHigh;
            }

            // E-Buddy analysis messages join Results here, after the MWA messages and before the
            // error check.
            Results.Items.AddRange(resultatenEBuddy.Items);

            // ExistingBuilding is fixed to true; this path has no new-build switch.
            nta88000building.ExistingBuilding = true;

            if (Results.Fouten.Count <= 0)
            {
                Totals = EBuddy.Calculation.CalculateTotal(nta88000building, eBuddy, building, (DhInstantiesModel)Model, mwa);

                // The cast requires CalculateTotal to have returned an EBuddyResults, as the
                // report call below also assumes.
                Results.Items.AddRange(EBuddy.Report.GenerateResultsSummary(nta88000building, (EBuddy.EBuddyResults)Totals).Items);
            }

            if (Report != null)
            {
                new EBuddy.Report().GeneratePdfReport(Report, nta88000building, eBuddy, (EBuddy.EBuddyResults)Totals, building, mwa);
            }

            // Checked after all messages, including the summary items, have been added.
            return (Results.Fouten.Count <= 0);
        }

        /// <summary>
        /// Builds a new dictionary on each call with three preset MWA profiles under Dutch keys.
        /// The default comparer makes lookups case-sensitive, so "Standaard" is not found.
        /// </summary>
        public Dictionary<string, IMWAData> GetDefaultMWAProfiles()
        {
            Dictionary<string, IMWAData> profiles = new Dictionary<string, IMWAData>();

            profiles["energiebewust"] = new MWAProfileEnergyConscious();
            profiles["standaard"] = new MWAProfileDefault();
            profiles["niet energiebewust"] = new MWAProfileNotEnergyConscious();

            return profiles;
        }

        /// <summary>
        /// Pass-through that fits graph lines to the caller's monthly temperature/energy pairs; the
        /// flag and calculatedPairs come from MaatwerkadviesGeometry.
        /// </summary>
        public bool CalculateFittingGraphLines(ITemperatureEnergyPair[] monthlyTemperatureEnergy, out ITemperatureEnergyPair[] calculatedPairs)
        {
            return NTA8800.MaatwerkadviesGeometry.DetermineFittingGraphLines(monthlyTemperatureEnergy, out calculatedPairs);
        }

        /// <summary>
        /// Builds twelve monthly pairs of outside temperature and gas energy from a full NTA 8800
        /// run with CalculationTotalV2 and the caller's MWA parameters, then fits graph lines to
        /// them. When the building analysis reports errors, both outputs stay null and false is
        /// returned.
        /// </summary>
        public bool CalculateMWAandFittingGraphLines(DhGebouwModel.DhGebouwModel buildingModel, IMWAData parametersMWA, out ITemperatureEnergyPair[] monthlyTemperatureEnergy, out ITemperatureEnergyPair[] calculatedPairs)
        {
            // Out parameters must be assigned on every path; null marks the error path.
            monthlyTemperatureEnergy = null;
            calculatedPairs = null;

            // The analysis messages stay local and are not returned to the caller.
            var nta88000building = NTA8800.BuildingAnalysis.AnalyseBuildingModel((DhInstantiesModel)buildingModel, Guid.Empty, out RegelgevingValidatie Meldingen);

            if (Meldingen.Fouten.Count <= 0)
            {
                nta88000building.ExistingBuilding = true;
                nta88000building.CalculateMWA = true;
                
                // parametersMWA is cast to the concrete MWAData type, so at runtime the argument
                // must be an MWAData or null.
                NTA8800.CalculationTotalV2.CalculateBuildingEnergy(nta88000building, (DhInstantiesModel)buildingModel, (MWAData)parametersMWA, null);

                monthlyTemperatureEnergy = new ITemperatureEnergyPair[12];
                // Months are indexed 0 to 11; month 0 pairs MonthlyOutsideTemperature[0] with that
                // month's gas energy.
                for (int month = 0; month < 12; month++)
                {
                    // Monthly gas use is multiplied by the gas conversion factor: with 100 units
                    // of gas and a factor of 2, the pair's energy value is 200.
                    var qHOmaand = NTA8800.CalculationTotal.GetMonthlyEnergyUseCarrier(nta88000building, EnergyCarrierEnum.Gas, month) * NTA8800.Conversion.GetConversionFactor(EnergyCarrierEnum.Gas);                    
                    monthlyTemperatureEnergy[month] = new NTA8800.TemperatureEnergyPair(nta88000building.MonthlyOutsideTemperature[month], qHOmaand);
                }

                // The fit's flag is returned, and calculatedPairs is filled by the fit.
                return NTA8800.MaatwerkadviesGeometry.DetermineFittingGraphLines(monthlyTemperatureEnergy, out calculatedPairs);
            }

            return false;
        }

        #endregion Calculation EBuddy


        #region EPC (7120)

        /// <summary>
        /// Runs the EPC check with NEN1068_2012 switched off and the version fields left at the
        /// Berekening's defaults.
        /// </summary>
        [Obsolete("LET OP: deze versie rekent volgens de oude NEN1068 en zal binnenkort niet meer beschikbaar zijn.")]
        public bool VoldoetEPG(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            return new NEN7120.Berekening() { Gebouwmodel = Model, NEN1068_2012 = false }.VoldoetEPC(UitgebreidRekenen, Rapport, out Resultaten);
        }
        /// <summary>
        /// Same check, with the NEN1068_2012 switch chosen by the caller; the version fields keep
        /// the Berekening's defaults.
        /// </summary>
        public bool VoldoetEPG(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, bool NEN1068_2012, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            return new NEN7120.Berekening() { Gebouwmodel = Model, NEN1068_2012 = NEN1068_2012 }.VoldoetEPC(UitgebreidRekenen, Rapport, out Resultaten);
        }

        /// <summary>
        /// NormVersie maps onto three settings. At 0 or below, NEN1068_2012 is off and both version
        /// fields are 0. At exactly 1, it is on but the versions stay 0. At 2 and above, it is on
        /// and both versions are raised to 1, so NormVersie 2 gives true, 1 and 1.
        /// </summary>
        public bool VoldoetEPG(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, int NormVersie, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            var berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = NormVersie > 0;
            berekening.Versie7120 = 0; // V5.0.8
            berekening.Versie8088 = 0; // V3.2

            // Raised only from 2 upward, so the values set just above hold for 0 and 1.
            if (NormVersie > 1)
            {
                berekening.Versie7120 = 1; // V6.0.0
                berekening.Versie8088 = 1; // V4.0                
            }

            return berekening.VoldoetEPC(UitgebreidRekenen, Rapport, out Resultaten);
        }

        /// <summary>
        /// Energy index with fixed settings: NEN1068_2012 on, both version fields at 1, and surface
        /// conversion passed as true.
        /// </summary>
        public double BerekenEpgEnergieIndex(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, int NormVersie, RegelgevingRapport Rapport, out string Energielabel, out RegelgevingValidatie Resultaten)
        {
            var berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = true;
            berekening.Versie7120 = 1;  // V6.0.0
            berekening.Versie8088 = 1; // V4.0

            var ei = berekening.BerekenEnergieIndex(UitgebreidRekenen, true, true, Rapport, out Resultaten);

            // The label is derived from the index just calculated, so this call must follow
            // BerekenEnergieIndex.
            Energielabel = berekening.BepaalEnergielabelNV(ei);
            return ei;
        }

        /// <summary>
        /// Same as the overload above, except that the caller decides whether surfaces are
        /// converted.
        /// </summary>
        public double BerekenEpgEnergieIndex(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, bool OppervlaktesOmrekenen, int NormVersie, RegelgevingRapport Rapport, out string Energielabel, out RegelgevingValidatie Resultaten)
        {
            var berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = true;
            berekening.Versie7120 = 1;  // V6.0.0
            berekening.Versie8088 = 1; // V4.0

            var ei = berekening.BerekenEnergieIndex(UitgebreidRekenen, OppervlaktesOmrekenen, true, Rapport, out Resultaten);

            Energielabel = berekening.BepaalEnergielabelNV(ei);
            return ei;
        }

        /// <summary>
        /// Energy index for one building that also returns the full result object. After the
        /// calculation, the Berekening's own Resultaten is taken and given the report data and the
        /// calculation zones.
        /// </summary>
        public double BerekenEpgEnergieIndex(DhGebouwModel.DhGebouwModel Model, Guid GebouwId, bool UitgebreidRekenen, bool OppervlaktesOmrekenen, int NormVersie, RegelgevingRapport Rapport, out RegelgevingValidatie Meldingen, out EPGResultaat Resultaat)
        {
            var berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.GebouwId = GebouwId;
            berekening.NEN1068_2012 = true;
            berekening.Versie7120 = 1;  // V6.0.0
            berekening.Versie8088 = 1; // V4.0

            var ei = berekening.BerekenEnergieIndex(UitgebreidRekenen, OppervlaktesOmrekenen, true, Rapport, out Meldingen);

            // Resultaat is the Berekening's Resultaten object itself; the two assignments below
            // set properties on that object after the calculation.
            Resultaat = berekening.Resultaten;
            Resultaat.Gebouw = berekening.VerzamelGegevensRapport();
            // Each calculation-zone key/value pair becomes a RekenzoneMetId, so the zone id
            // travels with its zone: two zones give a list of two entries in the zones'
            // enumeration order.
            Resultaat.Rekenzones = berekening.Rekenzones.Select(kv => new RekenzoneMetId { Id = kv.Key, RekenZone = kv.Value }).ToList();

            return ei;
        }

        /// <summary>
        /// E-zie run with NEN1068_2012 off. The totals, CO2 emission and messages come from
        /// Berekening.
        /// </summary>
        [Obsolete("LET OP: deze versie rekent volgens de oude NEN1068 en zal binnenkort niet meer beschikbaar zijn.")]
        public bool VoerEzieBerekeningUit(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, RegelgevingRapport Rapport, out IEzieUitvoer Totalen, out double CO2emissie, out RegelgevingValidatie Resultaten)
        {
            return new NEN7120.Berekening() { Gebouwmodel = Model, NEN1068_2012 = false }.VoerEzieBerekeningUit(UitgebreidRekenen, Rapport, out Totalen, out CO2emissie, out Resultaten);
        }
        /// <summary>
        /// Mix variant of the E-zie run, also with NEN1068_2012 off.
        /// </summary>
        public bool VoerEzieMixBerekeningUit(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, RegelgevingRapport Rapport, out IEzieUitvoer Totalen, out double CO2emissie, out RegelgevingValidatie Resultaten)
        {
            return new NEN7120.Berekening() { Gebouwmodel = Model, NEN1068_2012 = false }.VoerEzieMixBerekeningUit(UitgebreidRekenen, Rapport, out Totalen, out CO2emissie, out Resultaten);
        }
        /// <summary>
        /// E-zie run with the norm switch: both version fields are raised to 1 only when
        /// NEN1068_2012 is true, and otherwise keep the Berekening's defaults.
        /// </summary>
        public bool VoerEzieBerekeningUit(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, bool NEN1068_2012, RegelgevingRapport Rapport, out IEzieUitvoer Totalen, out double CO2emissie, out RegelgevingValidatie Resultaten)
        {
            NEN7120.Berekening berekening = new NEN7120.Berekening();

            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = NEN1068_2012;

            if (NEN1068_2012)
            {
                berekening.Versie7120 = 1; // V6.0.0
                berekening.Versie8088 = 1; // V4.0
            }

            return berekening.VoerEzieBerekeningUit(UitgebreidRekenen, Rapport, out Totalen, out CO2emissie, out Resultaten);
        }

        /// <summary>
        /// Runs the EPC check, then derives the label and the energy figures from the same
        /// Berekening, so BepaalEnergielabel must follow VoldoetEPC.
        /// </summary>
        [Obsolete("LET OP: deze versie rekent volgens de oude NEN1068 en zal binnenkort niet meer beschikbaar zijn.")]
        public bool BerekenEPC(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double CO2emissie, out string Energielabel)
        {
            NEN7120.Berekening berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = false;

            var voldoet = berekening.VoldoetEPC(UitgebreidRekenen, Rapport, out Resultaten);
            
            Energielabel = berekening.BepaalEnergielabel(out EPC, out TotaalEnergiegebruik, out Aardgas, out Elektriciteit, out CO2emissie);
            
            return voldoet;
        }

        /// <summary>
        /// Same as the overload above, with the NEN1068_2012 switch chosen by the caller.
        /// </summary>
        public bool BerekenEPC(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, bool NEN1068_2012, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double CO2emissie, out string Energielabel)
        {
            var berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = NEN1068_2012;

            var voldoet = berekening.VoldoetEPC(UitgebreidRekenen, Rapport, out Resultaten);

            Energielabel = berekening.BepaalEnergielabel(out EPC, out TotaalEnergiegebruik, out Aardgas, out Elektriciteit, out CO2emissie);

            return voldoet;
        }

        /// <summary>
        /// Extended EPC output that adds heat and the split of electricity production, with
        /// NEN1068_2012 off.
        /// </summary>
        [Obsolete("LET OP: deze versie rekent volgens de oude NEN1068 en zal binnenkort niet meer beschikbaar zijn.")]
        public bool BerekenEPC(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double Warmte, out double ProductieEPG, out double ProductieNietEPG, out double CO2emissie, out string Energielabel)
        {
            NEN7120.Berekening berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = false;

            bool voldoet = berekening.VoldoetEPC(UitgebreidRekenen, Rapport, out Resultaten);

            // EPC and the energy totals come from GeefEPC. BepaalEnergielabel below writes
            // TotaalEnergiegebruik again, so the caller receives that later value.
            EPC = berekening.GeefEPC(out TotaalEnergiegebruik, out Aardgas, out Elektriciteit, out Warmte, out CO2emissie);

            // Production figures are read from the same Berekening after the check.
            berekening.GeefProductieElektriciteit(out ProductieEPG, out ProductieNietEPG);

            // Op Label EPC wordt geen correctie toegepast
            double temp1, temp2, temp3, temp4;
            // From this call only the label and TotaalEnergiegebruik are kept. Its other outputs
            // go into temporaries that are then dropped, so the EPC set by GeefEPC stays in place.
            Energielabel = berekening.BepaalEnergielabel(out temp1, out TotaalEnergiegebruik, out temp2, out temp3, out temp4);

            return voldoet;
        }

        /// <summary>
        /// Same as the overload above, with the norm switch chosen by the caller; the version
        /// fields keep the Berekening's defaults.
        /// </summary>
        public bool BerekenEPC(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, bool NEN1068_2012, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double Warmte, out double ProductieEPG, out double ProductieNietEPG, out double CO2emissie, out string Energielabel)
        {
            NEN7120.Berekening berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = NEN1068_2012;

            bool voldoet = berekening.VoldoetEPC(UitgebreidRekenen, Rapport, out Resultaten);

            EPC = berekening.GeefEPC(out TotaalEnergiegebruik, out Aardgas, out Elektriciteit, out Warmte, out CO2emissie);

            berekening.GeefProductieElektriciteit(out ProductieEPG, out ProductieNietEPG);

            // Op Label EPC wordt geen correctie toegepast
            double temp1, temp2, temp3, temp4;
            Energielabel = berekening.BepaalEnergielabel(out temp1, out TotaalEnergiegebruik, out temp2, out temp3, out temp4);

            return voldoet;
        }

        /// <summary>
        /// Norm-version form of the extended EPC output, using the same NormVersie mapping as
        /// VoldoetEPG; no label is produced here.
        /// </summary>
        public bool BerekenEPC(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, int NormVersie, bool InclOverigVerbruik, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double Warmte, out double ProductieEPG, out double ProductieNietEPG, out double CO2emissie)
        {
            var berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = NormVersie > 0;
            berekening.Versie7120 = 0; // V5.0.8
            berekening.Versie8088 = 0; // V3.2

            if (NormVersie > 1)
            {
                berekening.Versie7120 = 1; // V6.0.0
                berekening.Versie8088 = 1; // V4.0
            }

            var voldoet = berekening.VoldoetEPC(UitgebreidRekenen, Rapport, out Resultaten);

            EPC = berekening.GeefEPC(out TotaalEnergiegebruik, out Aardgas, out Elektriciteit, out Warmte, out CO2emissie);

            berekening.GeefProductieElektriciteit(out ProductieEPG, out ProductieNietEPG);

            return voldoet;
        }

        /// <summary>
        /// Returns the Berekening's Resultaten object after the check instead of separate figures,
        /// using the same NormVersie mapping.
        /// </summary>
        public bool BerekenEPC(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, int NormVersie, RegelgevingRapport Rapport, out RegelgevingValidatie Meldingen, out EPGResultaat Resultaat)
        {
            var berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = NormVersie > 0;
            berekening.Versie7120 = 0; // V5.0.8
            berekening.Versie8088 = 0; // V3.2

            if (NormVersie > 1)
            {
                berekening.Versie7120 = 1; // V6.0.0
                berekening.Versie8088 = 1; // V4.0
            }

            var voldoet = berekening.VoldoetEPC(UitgebreidRekenen, Rapport, out Meldingen);

            Resultaat = berekening.Resultaten;

            return voldoet;
        }

        /// <summary>
        /// Collects eleven figures into a dictionary with lowercase keys such as "epc", "co2" and
        /// "beng1". The default comparer is case-sensitive, so a lookup for "EPC" is not found.
        /// </summary>
        public bool BerekenEPC(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, int NormVersie, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out Dictionary<string,double> Uitvoer)
        {
            var berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = NormVersie > 0;
            berekening.Versie7120 = 0; // V5.0.8
            berekening.Versie8088 = 0; // V3.2

            if (NormVersie > 1)
            {
                berekening.Versie7120 = 1; // V6.0.0
                berekening.Versie8088 = 1; // V4.0
            }

            var voldoet = berekening.VoldoetEPC(UitgebreidRekenen, Rapport, out Resultaten);

            double TotaalEnergiegebruik, Aardgas, Elektriciteit, Warmte, ProductieEPG, ProductieNietEPG, CO2emissie;
            double EPC = berekening.GeefEPC(out TotaalEnergiegebruik, out Aardgas, out Elektriciteit, out Warmte, out CO2emissie);
            berekening.GeefProductieElektriciteit(out ProductieEPG, out ProductieNietEPG);

            double BEM1, BEM2, BEM3;
            // The BENG indicators are read from the same Berekening after the EPC check and the
            // reads above.
            berekening.BepaalBengIndicatoren(out BEM1, out BEM2, out BEM3);

            // A new dictionary is built on each call, so the caller owns it.
            Uitvoer = new Dictionary<string, double>();
            Uitvoer["epc"] = EPC;
            Uitvoer["totaal"] = TotaalEnergiegebruik;
            Uitvoer["aardgas"] = Aardgas;
            Uitvoer["elektriciteit"] = Elektriciteit;
            Uitvoer["warmte"] = Warmte;
            Uitvoer["co2"] = CO2emissie;
            Uitvoer["productieepg"] = ProductieEPG;
            Uitvoer["productienietepg"] = ProductieNietEPG;
            Uitvoer["beng1"] = BEM1;
            Uitvoer["beng2"] = BEM2;
            Uitvoer["beng3"] = BEM3;

            return voldoet;
        }

        /// <summary>
        /// Reads the calculation starting points from a fresh Berekening; the flag comes from
        /// BepaalUitgangspunten.
        /// </summary>
        public bool BepaalEpgUitgangspunten(DhGebouwModel.DhGebouwModel Model, out RegelgevingEpgUitgangspunten Uitgangspunten)
        {
            return new NEN7120.Berekening { Gebouwmodel = Model }.BepaalUitgangspunten(out Uitgangspunten);
        }

        /// <summary>
        /// Finds a number of PV panels for the EPC requirement EPCEis, using the same NormVersie
        /// mapping as VoldoetEPG. The EPC and energy figures are then read from the same Berekening
        /// after that search.
        /// </summary>
        public int BepaalAantalPVPanelen(DhGebouwModel.DhGebouwModel Model, bool UitgebreidRekenen, int NormVersie, double EPCEis, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double Warmte, out double ProductieEPG, out double ProductieNietEPG, out double CO2emissie)
        {
            var berekening = new NEN7120.Berekening();
            berekening.Gebouwmodel = Model;
            berekening.NEN1068_2012 = NormVersie > 0;
            berekening.Versie7120 = 0; // V5.0.8
            berekening.Versie8088 = 0; // V3.2

            if (NormVersie > 1)
            {
                berekening.Versie7120 = 1; // V6.0.0
                berekening.Versie8088 = 1; // V4.0
            }

            var aantalPanelen = berekening.BepaalAantalPVPanelen(UitgebreidRekenen, EPCEis, Rapport, out Resultaten);

            EPC = berekening.GeefEPC(out TotaalEnergiegebruik, out Aardgas, out Elektriciteit, out Warmte, out CO2emissie);

            berekening.GeefProductieElektriciteit(out ProductieEPG, out ProductieNietEPG);

            return aantalPanelen;
        }

        /// <summary>
        /// Returns the use functions with their use surfaces and loss surfaces as three separate
        /// lists from Berekening.
        /// </summary>
        public void BepaalGebruiksfunctieOppervlaktes(DhGebouwModel.DhGebouwModel Model, out List<string> Gebruiksfuncties, out List<double> Gebruiksoppervlaktes, out List<double> Verliesoppervlaktes)
        {
            new NEN7120.Berekening { Gebouwmodel = Model }.BepaalGebruiksfunctieOppervlaktes(out Gebruiksfuncties, out Gebruiksoppervlaktes, out Verliesoppervlaktes);
        }

        /// <summary>
        /// EPG-named aliases of MagOpbouw; they use the base ModelOpbouw, not NEN7120.ModelOpbouw.
        /// </summary>
        public bool MagOpbouwEPG(DhGebouwModel.DhGebouwModel Model, Guid OuderId, Guid KindId)
        {
            return MagOpbouw(Model, OuderId, KindId);
        }

        public bool MagOpbouwEPG(DhGebouwModel.DhGebouwModel Model, Guid OuderId, Guid KindId, int maxAantalKinderenToegestaan)
        {
            return MagOpbouw(Model, OuderId, KindId, maxAantalKinderenToegestaan);
        }

        /// <summary>
        /// Same linking as KoppelInstanties, done with the base ModelOpbouw.
        /// </summary>
        public bool KoppelInstantiesEPG(DhGebouwModel.DhGebouwModel Model, Guid OuderId, Guid KindId)
        {
            ModelOpbouw opbouw = new ModelOpbouw(Model);
            return opbouw.KoppelInstanties(OuderId, KindId);
        }

        /// <summary>
        /// Returns fixed text; the value is not read from the NEN7120 calculation.
        /// </summary>
        public string GeefEpgVersieNummer()
        {
            return "6.1.1";
        }

        /// <summary>
        /// Writes the XML export to the project's own ProjectPad; overwrite defaults to true and is
        /// passed on to the writer.
        /// </summary>
        public bool SchrijfEPGXmlExport(DhGebouwModel.DhGebouwModelInfo GebouwModelProject, bool overwrite = true)
        {
            return NEN7120.Xml.XmlExport.SchrijfXML(GebouwModelProject, GebouwModelProject.ProjectPad, overwrite);
        }

        /// <summary>
        /// Same target path as the EPG export, written by the EP-Check writer.
        /// </summary>
        public bool SchrijfEPCheckXmlExport(DhGebouwModel.DhGebouwModelInfo GebouwModelProject, bool overwrite = true)
        {
            return NEN7120.Xml.XmlExport.SchrijfEPCheckXML(GebouwModelProject, GebouwModelProject.ProjectPad, overwrite);
        }


        /// <summary>
        /// Definitive label from the given CSJ_code and the label-model path.
        /// </summary>
        public string BepaalDefinitiefEnergieLabel(string CSJ_code, string LabelModellenPad)
        {            
            return new NEN7120.DefinitiefEnergielabel().BepaalDefinitiefEnergieLabel(CSJ_code, LabelModellenPad);
        }

        /// <summary>
        /// Definitive label for one building of the model, using the same label-model path.
        /// </summary>
        public string BepaalDefinitiefEnergieLabel(DhGebouwModel.DhGebouwModel Model, Guid GebouwId, string LabelModellenPad)
        {
            return new NEN7120.DefinitiefEnergielabel().BepaalDefinitiefEnergieLabel(Model, GebouwId, LabelModellenPad);
        }

        /// <summary>
        /// One DefinitiefEnergielabel does both steps: the label is determined first, then the
        /// characteristics are gathered into Kenmerken.
        /// </summary>
        public string BepaalKenmerkenDefinitiefEnergieLabel(DhGebouwModel.DhGebouwModel Model, Guid GebouwId, string LabelModellenPad, out List<Tuple<string, string, string, string>> Kenmerken)
        {
            var deflab = new NEN7120.DefinitiefEnergielabel();
            string label = deflab.BepaalDefinitiefEnergieLabel(Model, GebouwId, LabelModellenPad);
            deflab.GeefKenmerkenDefinitiefEnergieLabel(Model, GebouwId, out Kenmerken);

            return label;
        }

        /// <summary>
        /// Provisional label for one building.
        /// </summary>
        public string BepaalVoorlopigEnergieLabel(DhGebouwModel.DhGebouwModel Model, Guid GebouwId)
        {
            return new NEN7120.DefinitiefEnergielabel().BepaalVoorlopigEnergieLabel(Model, GebouwId);
        }

        #endregion EPC (7120)


        #region ISSO51

        /// <summary>
        /// ISSO 51 connection capacity for the whole model (Guid.Empty). The capacity is calculated
        /// first, then the messages are generated from the same Building object. The report, when
        /// asked for, is built from that object too.
        /// </summary>
        public double BerekenISSO51Aansluitvermogen(DhGebouwModel.DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            var berekening = new ISSO51.ISSO51Calculation();
            berekening.Building = ISSO51.ISSO51Analysis.CollectISSO51BuildingInformation(Model, Guid.Empty);

            var hc = berekening.CalculateBuildingHeatingCapacity();

            Resultaten = ISSO51.ISSO51Analysis.GenerateResults(berekening.Building);
            if (Rapport != null)
            {
                var rapportage = new ISSO51.Report(berekening.Building);
                rapportage.GenerateISSO51Report(Rapport);
            }
            // Returns the capacity calculated above, whatever the messages contain.
            return hc;
        }

        #endregion ISSO51


        #region EPA

        /// <summary>
        /// EPA energy index; the label and the messages come back through out parameters.
        /// </summary>
        public double BerekenEPAEnergieIndex(DhGebouwModel.DhGebouwModel Model, bool MaatwerkBerekening, RegelgevingRapport Rapport, out string Label, out RegelgevingValidatie Resultaten)
        {
            return new EPA.Berekening { Gebouwmodel = Model }.BerekenEnergieIndex(MaatwerkBerekening, Rapport, out Label, out Resultaten);
        }

        #endregion EPA

        #region Daglicht
        /// <summary>
        /// Daylight check with KrijtStrepenMag switched on.
        /// </summary>
        public bool VoldoetDaglicht(DhGebouwModel.DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            return new NEN2057.Berekening
            {
                Gebouwmodel = Model,
                KrijtStrepenMag = true
            }.VoldoetDaglicht(Rapport, out Resultaten);
        }
        #endregion Daglicht

        #region Geluid
        /// <summary>
        /// Sound check; the flag and messages come from GGG97.Berekening.
        /// </summary>
        public bool VoldoetGeluid(DhGebouwModel.DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            return new GGG97.Berekening { Gebouwmodel = Model }.VoldoetGeluid(Rapport, out Resultaten);
        }
        #endregion Geluid

        #region Ventilatie
        /// <summary>
        /// Ventilation check; the flag and messages come from Ventilatie.Berekening.
        /// </summary>
        public bool VoldoetVentilatie(DhGebouwModel.DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            return new Ventilatie.Berekening { Gebouwmodel = Model }.VoldoetVentilatie(Rapport, out Resultaten);
        }

        /// <summary>
        /// Same check, also returning the supply and exhaust points that it produces.
        /// </summary>
        public bool VoldoetVentilatie(DhGebouwModel.DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out List<IVentilatieToevoer> ToevoerPunten, out List<IVentilatieAfvoer> AfvoerPunten)
        {
            return new Ventilatie.Berekening { Gebouwmodel = Model }.VoldoetVentilatie(Rapport, out Resultaten, out ToevoerPunten, out AfvoerPunten);
        }
        #endregion Ventilatie

        #region Spui
        /// <summary>
        /// The purge-ventilation check is delegated to VoldoetDoorspuibaarheid.
        /// </summary>
        public bool VoldoetSpui(DhGebouwModel.DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            return new Spui.Berekening { Gebouwmodel = Model }.VoldoetDoorspuibaarheid(Rapport, out Resultaten);
        }
        #endregion Spui

        #region BRAND

        /// <summary>
        /// Fire-safety check; the flag and messages come from Brand.Berekening.
        /// </summary>
        public bool VoldoetBrand(DhGebouwModel.DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten)
        {
            return new Brand.Berekening { Gebouwmodel = Model }.VoldoetBrandveiligheid(Rapport, out Resultaten);
        }

        /// <summary>
        /// Links through Brand.ModelOpbouw using KoppelInstantiesSubBC.
        /// </summary>
        public bool KoppelInstantiesBrand(DhGebouwModel.DhGebouwModel Model, Guid OuderId, Guid KindId)
        {
            var opbouw = new Brand.ModelOpbouw(Model);
            return opbouw.KoppelInstantiesSubBC(OuderId, KindId);
        }

        /// <summary>
        /// Same fire builder, but linking through KoppelInstantiesRuimte.
        /// </summary>
        public bool KoppelInstantiesBrandVluchtroutes(DhGebouwModel.DhGebouwModel Model, Guid OuderId, Guid KindId)
        {
            var opbouw = new Brand.ModelOpbouw(Model);
            return opbouw.KoppelInstantiesRuimte(OuderId, KindId);
        }

        /// <summary>
        /// Asks a fresh Brand.Berekening for the geometry to show for one instance.
        /// </summary>
        public DhGeGeometrie GeefTeTonenGeometrieBrand(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            var brand = new Brand.Berekening { Gebouwmodel = Model };
            return brand.GeefTeTonenGeometrie(InstantieId);
        }
        #endregion BRAND

        #region Data
        /// <summary>
        /// Each query in this region casts the model to DhInstantiesModel and defers to the static
        /// RegelgevingDataExtractor. This class keeps no result, so every call reads the model as
        /// it is then.
        /// </summary>
        public bool IsVerblijfsgebied(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsVerblijfsgebied((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsRestgebied(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsRestgebied((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsVerblijfsruimte(DhGebouwModel.DhGebouwModel Model, Guid RuimteId)
        {
            return RegelgevingDataExtractor.IsVerblijfsruimte((DhGebouwModel.DhInstantiesModel)Model, RuimteId);
        }

        public bool IsGebouw(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsGebouw((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsGBO(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsGBO((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsGebruiksfunctie(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsGebruiksfunctie((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsEnergiePrestatieGroep(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsEnergiePrestatieGroep((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsBrandcompartiment(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsBrandcompartiment((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsSubBrandcompartiment(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsSubBrandcompartiment((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsBeschermdSubBrandcompartiment(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsBijeenkomstfunctie(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsBijeenkomstfunctie((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsBijeenkomstfunctieKinderopvang(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsBijeenkomstfunctieKinderopvang((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsRekenzone(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsRekenzone((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsGemeenschappelijkeFunctie(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsGemeenschappelijkeFunctie((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsFunctiegebied(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsFunctiegebied((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsRuimte(DhGebouwModel.DhGebouwModel Model, Guid RuimteId)
        {
            return RegelgevingDataExtractor.IsRuimte((DhGebouwModel.DhInstantiesModel)Model, RuimteId);
        }

        public bool IsVerkeersruimte(DhGebouwModel.DhGebouwModel Model, Guid RuimteId)
        {
            return RegelgevingDataExtractor.IsVerkeersruimte((DhGebouwModel.DhInstantiesModel)Model, RuimteId);
        }

        public bool IsToiletruimte(DhGebouwModel.DhGebouwModel Model, Guid RuimteId)
        {
            return RegelgevingDataExtractor.IsToiletruimte((DhGebouwModel.DhInstantiesModel)Model, RuimteId);
        }

        public bool IsBadruimte(DhGebouwModel.DhGebouwModel Model, Guid RuimteId)
        {
            return RegelgevingDataExtractor.IsBadruimte((DhGebouwModel.DhInstantiesModel)Model, RuimteId);
        }

        public bool IsRekenconstructie(DhGebouwModel.DhGebouwModel Model, Guid constructieId)
        {
            return RegelgevingDataExtractor.IsRekenconstructie((DhGebouwModel.DhInstantiesModel)Model, constructieId);
        }

        public bool IsKozijn(DhGebouwModel.DhGebouwModel Model, Guid KozijnId)
        {
            return RegelgevingDataExtractor.IsKozijn((DhInstantiesModel)Model, KozijnId);
        }

        public bool IsBinnendeurKozijn(DhGebouwModel.DhGebouwModel Model, Guid KozijnId)
        {
            return RegelgevingDataExtractor.IsBinnendeurKozijn((DhInstantiesModel)Model, KozijnId);
        }

        public bool IsSOLRADEXKozijn(DhGebouwModel.DhGebouwModel Model, Guid KozijnId)
        {
            return RegelgevingDataExtractor.IsSOLRADEXKozijn((DhInstantiesModel)Model, KozijnId);
        }

        public bool IsAbstractKozijn(DhGebouwModel.DhGebouwModel Model, Guid KozijnId)
        {
            return RegelgevingDataExtractor.IsAbstractKozijn((DhInstantiesModel)Model, KozijnId);
        }

        /// <summary>
        /// Returns the area ids for a use function from the extractor.
        /// </summary>
        public DhBasisGuidLijst GeefGebieden(DhGebouwModel.DhGebouwModel Model, Guid FunctieId)
        {
            return RegelgevingDataExtractor.GeefGebieden((DhInstantiesModel)Model, FunctieId);
        }

        public bool IsVluchtroute(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsVluchtroute((DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsOmgeving(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsOmgeving((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsLoopafstandGecorrigeerd(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsLoopafstandGecorrigeerd((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsLoopafstandWerkelijk(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsLoopafstandWerkelijk((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsBuitenwand(DhGebouwModel.DhGebouwModel Model, Guid WandId)
        {
            return RegelgevingDataExtractor.IsBuitenwand((DhGebouwModel.DhInstantiesModel)Model, WandId);
        }

        public bool IsDak(DhGebouwModel.DhGebouwModel Model, Guid DakId)
        {
            return RegelgevingDataExtractor.IsDak((DhGebouwModel.DhInstantiesModel)Model, DakId);
        }

        public bool IsBeganeGrondvloer(DhGebouwModel.DhGebouwModel Model, Guid VloerId)
        {
            return RegelgevingDataExtractor.IsBeganeGrondvloer((DhGebouwModel.DhInstantiesModel)Model, VloerId);
        }

        public bool IsLuchtBuitenBuitengeluid(DhGebouwModel.DhGebouwModel Model, Guid RuimteId)
        {
            return RegelgevingDataExtractor.IsLuchtBuitenBuitengeluid((DhGebouwModel.DhInstantiesModel)Model, RuimteId);
        }

        public bool IsWoonfunctie(DhGebouwModel.DhGebouwModel Model, Guid RuimtegroepId)
        {
            return RegelgevingDataExtractor.IsWoonfunctie((DhGebouwModel.DhInstantiesModel)Model, RuimtegroepId);
        }

        public bool IsSchil(DhGebouwModel.DhGebouwModel Model, Guid SchilId)
        {
            return RegelgevingDataExtractor.IsSchil((DhGebouwModel.DhInstantiesModel)Model, SchilId);
        }

        #endregion

        #region Opbouw

        /// <summary>
        /// Possible structure for an instance with no specific check (Onbekend), filling the two
        /// out tables from the base ModelOpbouw.
        /// </summary>
        public void GeefMogelijkeOpbouw(DhGebouwModel.DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
        {
            var opbouw = new ModelOpbouw(Model);
            opbouw.GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType.Onbekend, InstantieId, out OpbouwZelfdeNivo, out OpbouwOnderNivo);
        }

        /// <summary>
        /// Shared helper for the check-specific variants: the base ModelOpbouw with the given check
        /// type.
        /// </summary>
        private void GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType toets, DhGebouwModel.DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
        {
            var opbouw = new ModelOpbouw(Model);
            opbouw.GeefMogelijkeOpbouw(toets, InstantieId, out OpbouwZelfdeNivo, out OpbouwOnderNivo);
        }

        /// <summary>
        /// Uses Brand.ModelOpbouw with the Brand check type, where the other variants use the base
        /// builder.
        /// </summary>
        public void GeefMogelijkeOpbouwBrand(DhGebouwModel.DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
        {
            ModelOpbouw opbouw = new Brand.ModelOpbouw(Model);
            opbouw.GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType.Brand, InstantieId, out OpbouwZelfdeNivo, out OpbouwOnderNivo);
        }

        /// <summary>
        /// The escape-route variant uses the base builder with Onbekend, so it gives the same
        /// tables as GeefMogelijkeOpbouw.
        /// </summary>
        public void GeefMogelijkeOpbouwBrandVluchtroutes(DhGebouwModel.DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
        {
            GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType.Onbekend, Model, InstantieId, out OpbouwZelfdeNivo, out OpbouwOnderNivo);
        }

        public void GeefMogelijkeOpbouwDaglicht(DhGebouwModel.DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
        {
            GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType.Daglicht, Model, InstantieId, out OpbouwZelfdeNivo, out OpbouwOnderNivo);
        }

        public void GeefMogelijkeOpbouwEPG(DhGebouwModel.DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
        {
            GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType.EPG, Model, InstantieId, out OpbouwZelfdeNivo, out OpbouwOnderNivo);
        }

        public void GeefMogelijkeOpbouwGebieden(DhGebouwModel.DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
        {
            GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType.Gebieden, Model, InstantieId, out OpbouwZelfdeNivo, out OpbouwOnderNivo);
        }

        public void GeefMogelijkeOpbouwGeluid(DhGebouwModel.DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
        {
            GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType.Geluid, Model, InstantieId, out OpbouwZelfdeNivo, out OpbouwOnderNivo);
        }

        public void GeefMogelijkeOpbouwSpui(DhGebouwModel.DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
        {
            GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType.Spuitoets, Model, InstantieId, out OpbouwZelfdeNivo, out OpbouwOnderNivo);
        }

        public void GeefMogelijkeOpbouwVentilatie(DhGebouwModel.DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
        {
            GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType.Ventilatie, Model, InstantieId, out OpbouwZelfdeNivo, out OpbouwOnderNivo);
        }

        /// <summary>
        /// Each IsBepalend variant builds its own check's builder, or for Gebieden its Berekening,
        /// and returns that object's IsBepalend for the instance.
        /// </summary>
        public bool IsBepalend(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            var opbouw = new ModelOpbouw(Model);
            return opbouw.IsBepalend(InstantieId);
        }

        /// <summary>
        /// The variable has the base type, so Brand.ModelOpbouw's version runs only if IsBepalend
        /// is overridden there.
        /// </summary>
        public bool IsBepalendBrand(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            ModelOpbouw opbouw = new Brand.ModelOpbouw(Model);
            return opbouw.IsBepalend(InstantieId);
        }

        public bool IsBepalendDaglicht(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            ModelOpbouw opbouw = new NEN2057.ModelOpbouw(Model);
            return opbouw.IsBepalend(InstantieId);
        }

        /// <summary>
        /// var keeps the static type NEN7120.ModelOpbouw, so a method declared there is called even
        /// if it hides the base one.
        /// </summary>
        public bool IsBepalendEPG(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            var opbouw = new NEN7120.ModelOpbouw(Model);
            return opbouw.IsBepalend(InstantieId);
        }

        public bool IsBepalendGebieden(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            var berekening = new Regelgeving.Gebieden.Berekening { Gebouwmodel = Model };
            return berekening.IsBepalend(InstantieId);
        }

        public bool IsBepalendGeluid(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            ModelOpbouw opbouw = new GGG97.ModelOpbouw(Model);
            return opbouw.IsBepalend(InstantieId);
        }

        public bool IsBepalendSpui(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            ModelOpbouw opbouw = new Spui.ModelOpbouw(Model);
            return opbouw.IsBepalend(InstantieId);
        }

        public bool IsBepalendVentilatie(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            ModelOpbouw opbouw = new Ventilatie.ModelOpbouw(Model);
            return opbouw.IsBepalend(InstantieId);
        }

        public bool IsBepalendEPA(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            var opbouw = new EPA.ModelOpbouw(Model);
            return opbouw.IsBepalend(InstantieId);
        }

        /// <summary>
        /// AddRange copies the builder's items into a new list, so the caller gets its own list.
        /// </summary>
        public List<string> GeefRelevanteEigenschappen(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            List<string> Result = new List<string>();

            var opbouw = new ModelOpbouw(Model);

            Result.AddRange(opbouw.GeefRelevanteEigenschappen(InstantieId));

            return Result;
        }

        /// <summary>
        /// Returns the builder's list itself; the empty list created first is replaced. The
        /// variants below work the same way.
        /// </summary>
        public List<string> GeefRelevanteEigenschappenBrand(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            List<string> Result = new List<string>();

            ModelOpbouw opbouw = new Brand.ModelOpbouw(Model);
            Result = opbouw.GeefRelevanteEigenschappen(InstantieId);

            return Result;
        }

        public List<string> GeefRelevanteEigenschappenDaglicht(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            List<string> Result = new List<string>();

            ModelOpbouw opbouw = new NEN2057.ModelOpbouw(Model);
            Result = opbouw.GeefRelevanteEigenschappen(InstantieId);

            return Result;
        }

        public List<string> GeefRelevanteEigenschappenEPG(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            List<string> Result = new List<string>();

            var opbouw = new NEN7120.ModelOpbouw(Model);
            Result = opbouw.GeefRelevanteEigenschappen(InstantieId);

            return Result;
        }

        public List<string> GeefRelevanteEigenschappenGebieden(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            List<string> Result = new List<string>();

            var berekening = new Regelgeving.Gebieden.Berekening { Gebouwmodel = Model };
            Result = berekening.GeefRelevanteEigenschappen(InstantieId);

            return Result;
        }

        public List<string> GeefRelevanteEigenschappenGeluid(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            List<string> Result = new List<string>();

            ModelOpbouw opbouw = new GGG97.ModelOpbouw(Model);
            Result = opbouw.GeefRelevanteEigenschappen(InstantieId);

            return Result;
        }

        public List<string> GeefRelevanteEigenschappenSpui(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            List<string> Result = new List<string>();

            ModelOpbouw opbouw = new Spui.ModelOpbouw(Model);
            Result = opbouw.GeefRelevanteEigenschappen(InstantieId);

            return Result;
        }

        public List<string> GeefRelevanteEigenschappenVentilatie(DhGebouwModel.DhGebouwModel Model, Guid InstantieId)
        {
            List<string> Result = new List<string>();

            ModelOpbouw opbouw = new Ventilatie.ModelOpbouw(Model);
            Result = opbouw.GeefRelevanteEigenschappen(InstantieId);

            return Result;
        }

        #endregion

        #region Daglicht
        /// <summary>
        /// Daylight obstructions and overhangs for one building part with the given id lists; the
        /// flag comes from RegelgevingBerekeningen.
        /// </summary>
        public bool BerekenBelemmeringenEnOverstekken(DhGebouwModel.DhGebouwModel Model, Guid Bouwdeel, DhBasisGuidLijst Belemmeringen, DhBasisGuidLijst Overstekken)
        {
            var berekenen = new RegelgevingBerekeningen(Model, Bouwdeel, Belemmeringen, Overstekken);
            return berekenen.BerekenBelemmeringenEnOverstekken();
        }

        /// <summary>
        /// Same calculation over all obstructions and overhangs in the model.
        /// </summary>
        public bool BerekenAlleBelemmeringenEnOverstekken(DhGebouwModel.DhGebouwModel Model)
        {
            var berekenen = new RegelgevingBerekeningen { Gebouwmodel = Model };
            return berekenen.BerekenAlleBelemmeringenEnOverstekken();
        }

        /// <summary>
        /// Same as above, with GebouwId also set on the calculation.
        /// </summary>
        public bool BerekenAlleBelemmeringenEnOverstekken(DhGebouwModel.DhGebouwModel Model, Guid GebouwId)
        {
            var berekenen = new RegelgevingBerekeningen { Gebouwmodel = Model, GebouwId = GebouwId };
            return berekenen.BerekenAlleBelemmeringenEnOverstekken();
        }

        /// <summary>
        /// Pass-through to the static geometry helper for intersecting horizontal surfaces.
        /// </summary>
        public DhGeOppervlakken BepaalDoorsnedeOppervlakkenHorizontaleVlakken(DhGeOppervlakken oppervlakken1, DhGeOppervlakken oppervlakken2)
        {
            return Geometrie.RegelgevingGeometrie.BepaalDoorsnedeOppervlakkenHorizontaleVlakken(oppervlakken1, oppervlakken2);
        }

        /// <summary>
        /// Pass-through returning the lowest horizontal polygons of the given surfaces.
        /// </summary>
        public List<DhGePolygoon> GeefLaagsteHorizontalePolygonen(DhGeOppervlakken oppervlakken)
        {
            return Geometrie.RegelgevingGeometrie.GeefLaagsteHorizontalePolygonen(oppervlakken);
        }
        #endregion Daglicht

        #endregion IRegelgevingDienst implementatie
    }
}
