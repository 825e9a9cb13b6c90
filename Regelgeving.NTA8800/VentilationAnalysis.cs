/*
 * Builds the ventilation input for one climatisation zone from a building instance model, using
 * the NTA8800 rules. CollectVentilationSystem filters the zone's candidate systems and picks a
 * main system, plus a second one when a class E system is involved. Each is classified by
 * DetermineVentilationSystem, which turns category, system structure and control text into a class
 * code such as "C.4a". It then reads the properties of the main system's parts (heat recovery
 * unit, ducts, fans, air handling unit) into one Ventilation object. The private Determine helpers
 * map free-text property values to enums and numbers. Problems are reported by appending error or
 * warning items to the caller's RegelgevingValidatie.
 */
using System;
using System.Linq;

using DhGebouwModel;
using LorsaLin;
using DhOplosser;
using GalreLin;
using DorviNo;

using Regelgeving;

using Regelgeving.Common;
using Regelgeving.CommonData;

using Regelgeving.NEN7120;

using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Stateless analyser: every member is static, so calls share no state and may run in any
    /// order.
    /// </summary>
    public class VentilationAnalysis
    {
        /// <summary>
        /// Source label attached to every validation item built by GenerateError and
        /// GenerateWarning, together with the analysis name on the next line.
        /// </summary>
        private const string cNTA8800 = "NTA8800";
        private const string cNTA8800ANALYSIS = "ventilatie analyse";

        /// <summary>
        /// Returns a Ventilation for the zone, never null: when no usable main system is found, the
        /// object built on the first line is returned without system data. ClimateAg serves only as
        /// the fallback area for the second system of a class E zone, and SumZoneAg only as the
        /// divisor of f_gebouw.
        /// </summary>
        public static Ventilation CollectVentilationSystem(DhInstantiesModel Model, Guid ClimateZoneId, double ClimateAg, double SumZoneAg, DhBasisGuidLijst SystemIds, RegelgevingValidatie Result)
        {
            Ventilation Output = new Ventilation();

            // Vang de correcte IDs van de systemen

            DhBasisGuidLijst system_ids = new DhBasisGuidLijst();

            // Keeps only ventilation systems. A system marked for self-entry is kept only when its
            // parts can be resolved, that is when GetSystemIdsVentilation returns true; any other
            // ventilation system is kept unchecked.
            foreach (Guid system_id in SystemIds)
            {
                if (RegelgevingDataExtractor.IsVentilatiesysteem(Model, system_id) == true)
                {
                    if (RegelgevingDataExtractor.IsKlimaatsysteemZelfInvullen(Model, system_id) == true)
                    {
                        if (SystemAnalysis.GetSystemIdsVentilation(Model,
                            system_id, out Guid ventilation_main_supply_id, out Guid ventilation_main_extraction_id, out DhBasisGuidLijst rooms_with_own_air_intake,
                            out Guid ductsupply_main_id, out Guid ductextraction_main_id, out Guid ventilationdiffuser_main_id, out Guid wtwmain_id) == true)
                        {
                            system_ids.Add(system_id);
                        }
                    }
                    else
                    {
                        system_ids.Add(system_id);
                    }
                }
            }

            Guid system_main_id = Guid.Empty;
            Guid system_other_id = Guid.Empty;

            string system_main_vs = string.Empty;
            string system_other_vs = string.Empty;

            string system_main_ventilation_systeem_structure = string.Empty;
            // A single system is the main system. If it classifies as class E, the same id also
            // becomes the other system, reclassified with a forced structure of natural supply and
            // mechanical extraction, which lands in class C.
            if (system_ids.Count == 1)
            {
                system_main_id = system_ids[0];
                system_main_ventilation_systeem_structure = Analysis.ReadPropertyString(Model, system_main_id, PropertyIds.SystemControl);
                system_main_vs = DetermineVentilationSystem(Model, system_main_id, system_main_ventilation_systeem_structure);
                if (system_main_vs.StartsWith("e", StringComparison.OrdinalIgnoreCase) == true)
                {
                    system_other_id = system_main_id;
                    system_other_vs = DetermineVentilationSystem(Model, system_main_id, system_main_ventilation_systeem_structure, "nat. toevoer, mech. afvoer");
                }
            }
            else if (system_ids.Count == 2)
            {
                string ventilation_system_structure_0 = Analysis.ReadPropertyString(Model, system_ids[0], PropertyIds.SystemControl);
                string ventilation_system_structure_1 = Analysis.ReadPropertyString(Model, system_ids[1], PropertyIds.SystemControl);

                string ventilation_system_0 = DetermineVentilationSystem(Model, system_ids[0], ventilation_system_structure_0);
                string ventilation_system_1 = DetermineVentilationSystem(Model, system_ids[1], ventilation_system_structure_1);

                if (ventilation_system_0.StartsWith("e", StringComparison.OrdinalIgnoreCase) == true)
                {
                    system_main_id = system_ids[0];
                    system_other_id = system_ids[1];
                    system_main_ventilation_systeem_structure = ventilation_system_structure_0;
                    system_main_vs = ventilation_system_0;
                    system_other_vs = ventilation_system_1;
                }
                else if (ventilation_system_1.StartsWith("e", StringComparison.OrdinalIgnoreCase) == true)
                {
                    system_main_id = system_ids[1];
                    system_other_id = system_ids[0];
                    system_main_ventilation_systeem_structure = ventilation_system_structure_1;
                    system_main_vs = ventilation_system_1;
                    system_other_vs = ventilation_system_0;
                }
                else
                {
                    Result.Items.Add(GenerateError("Meer dan 1 ventilatiesysteem is alleen toegestaan in een combinatie met systeem E", ClimateZoneId));
                }
            }
            else if (system_ids.Count > 2)
            {
                Result.Items.Add(GenerateError("Meer dan 2 ventilatiesystemen in 1 klimatiseringszone", ClimateZoneId));
            }
            else
            {
                Result.Items.Add(GenerateError("Geen ventilatiesysteem gevonden", ClimateZoneId));
            }

            if (system_main_id != Guid.Empty)
            {
                // Replaces the empty default so that all fields below start fresh for the chosen
                // main system.
                Output = new Ventilation();
                Output.Id = system_main_id.ToString();
                Output.Description = Model.GeefInstantieNaam(system_main_id);
                Output.CodeCertificate = Analysis.ReadPropertyString(Model, system_main_id, Property.BuildingPartCertificateCode);
                Output.SystemControl = system_main_ventilation_systeem_structure;
                Output.VentilationSystem = system_main_vs;
                Output.InstalledVentilationCapacity = Analysis.ReadPropertyFlowDm3s(Model, system_main_id, PropertyIds.SystemInstalledFlowRate);
                Output.MaximumUtilizationVentingCapacity = Analysis.ReadPropertyBool(Model, system_main_id, PropertyIds.SystemMaxVentingCapacity);
                Output.PreHeating = Analysis.ReadPropertyBool(Model, system_main_id, PropertyIds.SystemPreHeating);

                // Preheating data is taken from the element linked by the natural-supply relation.
                // It is stored only when both the maximum temperature and the switch-on
                // temperature are above zero, so a half-filled element leaves all five preheat
                // fields untouched.
                if (Output.PreHeating == true)
                {
                    Guid heat_supply_element = SystemAnalysis.GetRelationId(Model, system_main_id, RelationIds.VentilationNaturalSupply);
                    if (heat_supply_element != Guid.Empty)
                    {
                        double prehea_tmaxt_power = Analysis.ReadPropertyDouble(Model, heat_supply_element, PropertyIds.SubPartPreHeatMaxPower, 0.0d, true);
                        double prehea_maxtemp = Analysis.ReadPropertyDouble(Model, heat_supply_element, PropertyIds.SubPartPreHeatMaxTemperature, 0.0d, true);
                        double prehea_ontemp = Analysis.ReadPropertyDouble(Model, heat_supply_element, PropertyIds.SubPartPreHeatOnTemperature, 0.0d, true);
                        double prehea_maxtempjump = Analysis.ReadPropertyDouble(Model, heat_supply_element, PropertyIds.SubPartPreHeatMaxTemperatureJump, 0.0d, true);
                        double prehea_airflow = Analysis.ReadPropertyPercentage(Model, system_main_id, PropertyIds.SystemPreHeatPercentage);

                        if (prehea_maxtemp > 0.0d && prehea_ontemp > 0.0d)
                        {
                            Output.PreHeatMaximumPower = prehea_tmaxt_power;
                            Output.PreHeatMaximumTemperature = prehea_maxtemp;
                            Output.PreHeatTresholdTemperature = prehea_ontemp;
                            Output.PreHeatTemperatureJump = prehea_maxtempjump;
                            Output.PreHeatAirFlowPart = prehea_airflow;
                        }
                    }
                }

                // Bepaal de onderdelen
                SystemAnalysis.GetSystemIdsVentilation(Model, system_main_id, out Guid distribution_id, out Guid ductsupply_id, out DhBasisGuidLijst roomswithownairintake,
                    out Guid fansupply_id_main, out Guid fanextraction_id_main, out Guid wtw_id_main, out Guid fanextractionpersupp_id_main);

                // bepaal de waarden
                if (wtw_id_main != Guid.Empty)
                {
                    Output.EfficiencyHRU = Analysis.ReadPropertyPercentage(Model, wtw_id_main, PropertyIds.SubPartEfficiency);
                    Output.EfficiencyHRUfromTable = DetermineEfficiencyFromTable(Model, wtw_id_main);
                    Output.EfficiencyIncludesDissipation = Analysis.ReadPropertyBool(Model, wtw_id_main, PropertyIds.SubPartEfficiencyIncDissipation);
                    Output.EfficiencyIncludesCondensation = Analysis.ReadPropertyBool(Model, wtw_id_main, PropertyIds.SubPartEfficiencyIncCondensation);
                }

                // Duct data is read from the supply duct, but only when a distribution part
                // exists. The insulation lambda is read only when an insulation thickness above
                // zero is entered and an insulation material is linked.
                if (distribution_id != Guid.Empty)
                {
                    Output.SupplyDuctLength = Analysis.ReadPropertyDistanceM(Model, ductsupply_id, PropertyIds.SubPartLength);
                    Output.SupplyDuctInsulationThickness = Analysis.ReadPropertyDistanceM(Model, ductsupply_id, PropertyIds.SubPartInsulationThickness);
                    if (Output.SupplyDuctInsulationThickness > 0.0d)
                    {
                        Guid duct_insulation_id = Analysis.GetFirstOrEmpty(Model.GeefOnderdeelMaterialen(ductsupply_id, RelationIds.Insulation));
                        if (duct_insulation_id != Guid.Empty)
                        {
                            Output.SupplyDuctInsulationLambda = Analysis.ReadPropertyDouble(Model, duct_insulation_id, PropertyIds.MaterialLambdaDry, 0.0d, false);
                        }
                    }
                    // The air tightness class is read only when the system is not class A and the
                    // supply duct has a length. For example, "A.2b", or a supply duct length of 0,
                    // gives GeenLuchttoevoerkanaal.
                    Output.DuctAirTightnessClass = DetermineAirTightnessClass(Model, distribution_id, (Output.VentilationSystem.StartsWith("A") == false && Output.SupplyDuctLength > 0.0d));
                }

                // Fan data comes from the supply fan when present, otherwise from the
                // extraction-per-supply fan.
                Guid fan_supply_id = (fansupply_id_main != Guid.Empty) ? fansupply_id_main : fanextractionpersupp_id_main;

                double recirculation_percentage = 0.0d;
                // The extraction fan supplies the E-area, the bypass, the recirculation and cold
                // recovery. The recirculation value is scaled by 100, so a stored 0.25 becomes 25.
                // It only reaches Output when a supply fan id exists below.
                if (fanextraction_id_main != Guid.Empty)
                {
                    Output.SystemE_AreaD = Analysis.ReadPropertyDouble(Model, fanextraction_id_main, PropertyIds.SubPartResidentialArea, 0.0d, true);
                    Output.VentilationSystemBypass = Analysis.ReadPropertyDouble(Model, fanextraction_id_main, PropertyIds.SubPartBypass, 0.0d, true);
                    recirculation_percentage = Analysis.ReadPropertyPercentage(Model, fanextraction_id_main, PropertyIds.SubPartRecirculation) * 100.0d;
                    Output.SystemConstantVolumeControl = Analysis.ReadPropertyString(Model, fanextraction_id_main, PropertyIds.SubPartImplementation).Contains("constant-volume");
                    Output.ColdRecovery = Analysis.ReadPropertyBool(Model, fanextraction_id_main, PropertyIds.SubPartColdRecovery);
                    string fanextraction_certcode = Analysis.ReadPropertyString(Model, fanextraction_id_main, Property.PartCertificateCode);
                    // Certificate codes are appended with a comma separator: the system's code,
                    // then the extraction fan's, then the supply fan's. For example, "X" plus "Y"
                    // becomes "X, Y", and an empty start gives just "Y".
                    if (string.IsNullOrWhiteSpace(fanextraction_certcode) == false)
                    {
                        Output.CodeCertificate += (!string.IsNullOrWhiteSpace(Output.CodeCertificate) ? ", " : "") + fanextraction_certcode;
                    }
                }

                // DC fans are recognised by "gelijkstroom" in the implementation name.
                // SinglePhaseFans is true for any single-phase value other than exactly "nee",
                // including an empty one.
                if (fan_supply_id != Guid.Empty)
                {
                    Output.ProductionYear = Analysis.ReadPropertyDoubleAsInteger(Model, fan_supply_id, PropertyIds.SubPartInstallationYear);
                    Output.DCFans = Model.GeefInstantieDeelObjectNaam(fan_supply_id, DhDbKlasseEnum.Uitvoering).Contains("gelijkstroom");
                    Output.PercentageRecirculation = recirculation_percentage;
                    Output.PercentageFlowRegulation = DetermineFlowRegulation(Model, fan_supply_id);
                    Output.FanPower = Analysis.ReadPropertyPowerW(Model, fan_supply_id, PropertyIds.SubPartPower);
                    Output.FanAxisPower = Analysis.ReadPropertyPowerW(Model, fan_supply_id, PropertyIds.SubPartAxisPower);
                    Output.FanEfficiency = Analysis.ReadPropertyDouble(Model, fan_supply_id, PropertyIds.SubPartMotorEfficiency, 0.0d, true);
                    Output.FanVoltage = Analysis.ReadPropertyDouble(Model, fan_supply_id, PropertyIds.SubPartVoltage, 0.0d, true);
                    Output.FanAmperage = Analysis.ReadPropertyDouble(Model, fan_supply_id, PropertyIds.SubPartAmperage, 0.0d, true);
                    Output.FanPowerFactor = Analysis.ReadPropertyDouble(Model, fan_supply_id, PropertyIds.SubPartPowerFactor, 0.0d, true);
                    Output.SinglePhaseFans = Analysis.ReadPropertyString(Model, fan_supply_id, PropertyIds.SubPartOnePhaseAC) != "nee";
                    Output.FanControl = DetermineFanControl(Model, fan_supply_id);
                    string fansup_certcode = Analysis.ReadPropertyString(Model, fan_supply_id, Property.PartCertificateCode);
                    if (string.IsNullOrWhiteSpace(fansup_certcode) == false)
                    {
                        Output.CodeCertificate += (!string.IsNullOrWhiteSpace(Output.CodeCertificate) ? ", " : "") + fansup_certcode;
                    }

                    // Bij ventilatoren zonder gelijkstroom wordt het bouwjaar afgetopt op 2006
                    if (Output.DCFans == false && Output.ProductionYear > 2006)
                    {
                        Output.ProductionYear = 2006;
                    }
                }

                // Luchtbehandelingskast
                string category = Model.GeefInstantieDeelObjectNaam(system_main_id, DhDbKlasseEnum.Categorie);
                // The category is lowercased for the air handling unit test. Location defaults to
                // inside the thermal envelope when the property is missing. Heating and cooling
                // are matched case-sensitively against the system structure name.
                if (category.ToLower().Contains("luchtbehandelingskast") || category.ToLower().Contains("lbk"))
                {
                    Output.AHULocation = (Analysis.ReadPropertyBool(Model, system_main_id, PropertyIds.BuildingPartInsideThermalEnvelope, true)) ? LocationAHUType.BinnenThermischeSchil : LocationAHUType.BuitenThermischeSchil;

                    if (Model.GeefInstantieDeelObjectNaam(system_main_id, DhDbKlasseEnum.Systeemopbouw).Contains("verwarming"))
                    {
                        Output.AHUAirHeating = true;
                    }

                    if (Model.GeefInstantieDeelObjectNaam(system_main_id, DhDbKlasseEnum.Systeemopbouw).Contains("koeling"))
                    {
                        Output.AHUAirCooling = true;
                    }

                    // Only the conduit length outside the envelope is collected; the inside
                    // variant of DetermineConduitLength is not called here.
                    Output.AHUConduitLengthOutside = DetermineConduitLength(Model, system_main_id, false, out bool ahu_conduit_outside_insulated);
                    Output.AHUConduitInsulated = ahu_conduit_outside_insulated;
                }

                // distributieverliezen
                bool distributionlossesexcluded = Analysis.ReadPropertyBool(Model, system_main_id, PropertyIds.SystemIndividual);
                // For non-individual systems, f_gebouw is the served area divided by the zone area
                // sum. The served area is read from the extraction fan first, then the supply fan.
                // Example: 80 m² served of 200 m² gives 0.4. When the served area is 0 or at least
                // the zone sum, f_gebouw is left unset.
                if (distributionlossesexcluded == false)
                {
                    Guid element_id = (fanextraction_id_main != Guid.Empty) ? fanextraction_id_main :
                        (fansupply_id_main != Guid.Empty) ? fansupply_id_main : Guid.Empty;

                    if (element_id != Guid.Empty)
                    {
                        double area_d = Analysis.ReadPropertyDouble(Model, element_id, PropertyIds.SubPartResidentialArea, 0.0d, true);
                        double area_g = SumZoneAg;
                        if (area_d > 0.0d && area_g > area_d)
                        {
                            Output.f_gebouw = area_d / area_g;
                        }
                    }
                }

                // For a class E combination, the other system's area is the residential area of
                // its supply fan. When that is not above zero, it falls back to the zone area
                // minus the E area: 150 minus 60 gives 90. With a single E system, this re-reads
                // the same system.
                if (system_other_id != Guid.Empty)
                {
                    Output.SystemE_VentSysOther = system_other_vs;

                    SystemAnalysis.GetSystemIdsVentilation(Model, system_other_id, out distribution_id, out ductsupply_id, out roomswithownairintake, out fansupply_id_main,
                        out fanextraction_id_main, out wtw_id_main, out fanextractionpersupp_id_main);
                    if (fansupply_id_main != Guid.Empty)
                    {
                        Output.SystemE_AreaOther = Analysis.ReadPropertyDouble(Model, fansupply_id_main, PropertyIds.SubPartResidentialArea, 0.0d, true);
                    }

                    if (Output.SystemE_AreaOther <= 0.0d)
                    {
                        Output.SystemE_AreaOther = ClimateAg - Output.SystemE_AreaD;
                    }
                }
            }
            else if (system_ids.Count > 0) // niet valide systeem gevonden
            {
                Result.Items.Add(GenerateError("Ventilatiesysteem is niet geldig", ClimateZoneId));
            }

            // Cold recovery needs an equivalence statement, so it is flagged as a warning against
            // the ventilation id rather than the zone id.
            if (Output.ColdRecovery)
            {
                Result.Items.Add(GenerateWarning("Er wordt gerekend met koudeterugwinning; hiervoor is een gelijkwaardigheidsverklaring nodig", Output.Id));
            }

            return Output;
        }

        /// <summary>
        /// Follows the first building part linked by the inside or outside conduit relation, then
        /// its conduit element. Returns that element's length, and insulated only when its
        /// implementation name equals "geïsoleerd kanaal" exactly. Without a linked building part,
        /// it returns 0 and not insulated.
        /// </summary>
        private static double DetermineConduitLength(DhInstantiesModel Model, Guid SystemId, bool Inside, out bool Insulated)
        {
            Insulated = false;

            double length = 0.0d;

            Guid search_relation_id = (Inside == true) ? RelationIds.BuildingPartConduitInside : RelationIds.BuildingPartConduitOutside;
            Guid bpart_id = Analysis.GetFirstOrEmpty(Model.GeefBouwdeelOnderdelen(SystemId, search_relation_id));
            if (bpart_id != Guid.Empty)
            {
                Guid element_id = SystemAnalysis.GetRelationId(Model, bpart_id, RelationIds.Conduit);
                length = Analysis.ReadPropertyDistanceM(Model, element_id, PropertyIds.SubPartLength);
                Insulated = (Model.GeefInstantieDeelObjectNaam(element_id, DhDbKlasseEnum.Uitvoering) == "geïsoleerd kanaal");
            }

            return length;
        }

        /// <summary>
        /// Maps the open-combustion drain text to a device type by exact, case-sensitive
        /// comparison. Any text not listed, including an empty one, stays Overig.
        /// </summary>
        private static CombustionDeviceType DetermineCombustionDeviceType(DhInstantiesModel Model, Guid DrainId)
        {
            CombustionDeviceType output = CombustionDeviceType.Overig; // fallback

            string combustion_draft_type = Analysis.ReadPropertyString(Model, DrainId, PropertyIds.SubPartOpenCombustionDrain);

            if (combustion_draft_type == "afvoerloze geiser")
            {
                output = CombustionDeviceType.AfvoerloosGeiser;
            }
            else if (combustion_draft_type == "afvoerloos sfeertoestel")
            {
                output = CombustionDeviceType.AfvoerloosSfeertoestel;
            }
            else if (combustion_draft_type == "badgeiser")
            {
                output = CombustionDeviceType.Badgeiser;
            }
            else if (combustion_draft_type == "gasboiler")
            {
                output = CombustionDeviceType.Gasboiler;
            }
            else if (combustion_draft_type == "cv ketel")
            {
                output = CombustionDeviceType.CvKetel;
            }
            else if (combustion_draft_type == "sfeerhaard natuurlijk type 1")
            {
                output = CombustionDeviceType.SfeerhaardNatuurlijkT1;
            }
            else if (combustion_draft_type == "sfeerhaard natuurlijk type 2")
            {
                output = CombustionDeviceType.SfeerhaardNatuurlijkT2;
            }
            else if (combustion_draft_type == "sfeerhaard mechanisch type 2")
            {
                output = CombustionDeviceType.SfeerhaardMechanischT2;
            }
            else if (combustion_draft_type == "open haard")
            {
                output = CombustionDeviceType.OpenHaard;
            }
            else if (combustion_draft_type == "kachel (gas)")
            {
                output = CombustionDeviceType.KachelGas;
            }
            else if (combustion_draft_type == "kachel (olie)")
            {
                output = CombustionDeviceType.KachelOlie;
            }
            else if (combustion_draft_type == "kachel (kolen")
            {
                output = CombustionDeviceType.KachelKolen;
            }
            else if (combustion_draft_type == "kachel (vaste brandstof)")
            {
                output = CombustionDeviceType.KachelVastBrandstof;
            }

            return output;
        }

        /// <summary>
        /// Returns true when the tabulated efficiency must be used. An explicit certificate flag
        /// decides first: no certificate means table. Without the flag, a missing efficiency (read
        /// as -1) or one at or below zero also means table.
        /// </summary>
        private static bool DetermineEfficiencyFromTable(DhInstantiesModel Model, Guid HruId)
        {
            bool? certificate = Analysis.ReadPropertyBool(Model, HruId, PropertyIds.SubPartCertificate, false, false);
            if (certificate.HasValue == true)
            {
                return (certificate.Value == false);
            }

            double efficiency = Analysis.ReadPropertyDouble(Model, HruId, PropertyIds.SubPartEfficiency, -1.0d, false);
            return (efficiency <= 0.0d);
        }

        /// <summary>
        /// Lowercased substring match checked in a fixed order: text containing both "smoor" and
        /// "klep" counts as DrukgestuurdeSmoor. Anything unmatched is Overig.
        /// </summary>
        private static FanControlType DetermineFanControl(DhInstantiesModel Model, Guid SystemFanId)
        {
            string fan_control = Analysis.ReadPropertyString(Model, SystemFanId, PropertyIds.SubPartFanControl).ToLower();
            if (fan_control.Contains("smoor") == true)
            {
                return FanControlType.DrukgestuurdeSmoor;
            }
            else if (fan_control.Contains("klep") == true)
            {
                return FanControlType.DrukgestuurdeKlep;
            }
            else if (fan_control.Contains("toeren") == true)
            {
                return FanControlType.DrukgestuurdToerenregeling;
            }

            return FanControlType.Overig;
        }

        /// <summary>
        /// Turns a "tot 0,x" flow control text into a percentage, for example "tot 0,6" into 60.
        /// Text without any of these phrases gives 100.
        /// </summary>
        private static double DetermineFlowRegulation(DhInstantiesModel Model, Guid SystemFanId)
        {
            double percentage_flow_regulation = 100.0d;
            string flow_control = Analysis.ReadPropertyString(Model, SystemFanId, PropertyIds.SubPartFlowControl);
            if (flow_control.Contains("tot 0,9") == true)
            {
                return 90.0d;
            }
            else if (flow_control.Contains("tot 0,8") == true)
            {
                return 80.0d;
            }
            if (flow_control.Contains("tot 0,7") == true)
            {
                return 70.0d;
            }
            if (flow_control.Contains("tot 0,6") == true)
            {
                return 60.0d;
            }
            if (flow_control.Contains("tot 0,5") == true)
            {
                return 50.0d;
            }
            if (flow_control.Contains("tot 0,4") == true)
            {
                return 40.0d;
            }
            if (flow_control.Contains("tot 0,3") == true)
            {
                return 30.0d;
            }
            if (flow_control.Contains("tot 0,2") == true)
            {
                return 20.0d;
            }
            if (flow_control.Contains("tot 0,1") == true)
            {
                return 10.0d;
            }
            // "tot 0" is contained in every earlier pattern, so this test must stay last, or every
            // value would become 0.
            if (flow_control.Contains("tot 0") == true)
            {
                return 0.0d;
            }

            return percentage_flow_regulation;
        }

        /// <summary>
        /// Without a supply duct, the result is GeenLuchttoevoerkanaal regardless of the property.
        /// With one, only the single letters a to d (in either case) map to a class; any other text
        /// is Overig.
        /// </summary>
        private static AirTightnessClass DetermineAirTightnessClass(DhInstantiesModel Model, Guid DistributionId, bool HasSupplyDuct)
        {
            AirTightnessClass output = AirTightnessClass.Overig;

            if (HasSupplyDuct == true)
            {
                string air_tightness_class = Analysis.ReadPropertyString(Model, DistributionId, PropertyIds.DistributionAirTightnessClass).ToLower();

                if (air_tightness_class == "a")
                {
                    output = AirTightnessClass.A;
                }
                else if (air_tightness_class == "b")
                {
                    output = AirTightnessClass.B;
                }
                else if (air_tightness_class == "c")
                {
                    output = AirTightnessClass.C;
                }
                else if (air_tightness_class == "d")
                {
                    output = AirTightnessClass.D;
                }
            }
            else
            {
                output = AirTightnessClass.GeenLuchttoevoerkanaal;
            }

            return output;
        }

        /// <summary>
        /// Classifies a system into a class code. An empty SystemStructure is read from the model
        /// and lowercased; a passed value replaces it, unless the category rules below override it.
        /// Spaces are stripped from Control and it is lowercased, so "5 &lt; Δp =&lt; 10 Pa"
        /// becomes "5&lt;δp=&lt;10pa". When no structure branch matches, the result stays "A.1".
        /// </summary>
        public static string DetermineVentilationSystem(DhInstantiesModel Model, Guid SystemId, string Control, string SystemStructure = "")
        {
            string output = "A.1";

            if (string.IsNullOrWhiteSpace(SystemStructure) == true)
            {
                SystemStructure = Model.GeefInstantieDeelObjectNaam(SystemId, DhDbKlasseEnum.Systeemopbouw).ToLower();
            }
            string category = Model.GeefInstantieDeelObjectNaam(SystemId, DhDbKlasseEnum.Categorie).ToLower();
            string control = Control.Replace(" ", string.Empty).ToLower();
            string heat_recovery_mode = Analysis.ReadPropertyString(Model, SystemId, PropertyIds.SystemImplementation);

            // Air handling units are recognised from the category. One with "met wtw" goes to
            // class D, and one without goes to class C, whatever its structure.
            bool ahu_present = category.Contains("luchtbehandelingskast") || (category.Contains("lbk"));
            bool ahu_present_with_wtw = (ahu_present == true && category.Contains("met wtw") == true);

            // Heat pump boiler systems use their implementation text as the structure. Free-choice
            // combinations are derived from their linked parts: a central heat recovery unit, then
            // the extraction and supply fans, then a decentral heat recovery unit.
            if (category.Contains("met warmtepompboiler") == true)
            {
                SystemStructure = heat_recovery_mode;
            }
            else if (category.Contains("vrije keuze combinatie") == true || SystemStructure.Contains("en ventilatie"))
            {
                // kijk naar de individuele onderdelen
                Guid wtw_id = SystemAnalysis.GetRelationId(Model, SystemId, RelationIds.HruCentral);
                if (wtw_id != Guid.Empty)
                {
                    SystemStructure = "mech. toevoer, mech. afvoer";
                    heat_recovery_mode = "centrale toevoer, centrale afvoer met WTW";
                }
                else
                {
                    Guid ventext_id = SystemAnalysis.GetRelationId(Model, SystemId, RelationIds.VentilationMechanicalExtraction);
                    Guid ventsup_id = SystemAnalysis.GetRelationId(Model, SystemId, RelationIds.VentilationMechanicalSupply);
                    if (ventext_id != Guid.Empty && ventsup_id != Guid.Empty)
                    {
                        SystemStructure = "mech. toevoer, mech. afvoer";
                        heat_recovery_mode = "centrale toevoer, centrale afvoer";
                    }
                    else if (ventext_id != Guid.Empty)
                    {
                        SystemStructure = "nat. toevoer, mech. afvoer";
                    }
                    else if (ventsup_id != Guid.Empty)
                    {
                        SystemStructure = "mech. toevoer, nat. afvoer";
                    }
                    else
                    {
                        wtw_id = SystemAnalysis.GetRelationId(Model, SystemId, RelationIds.HruDecentral);
                        if (wtw_id != Guid.Empty)
                        {
                            SystemStructure = "mech. toevoer, mech. afvoer";
                            heat_recovery_mode = "decentrale toevoer, decentrale afvoer met WTW";
                        }
                    }
                }
            }

            if (SystemStructure == "nat. toevoer, nat. afvoer")
            {
                // klasse A
                if (control.Contains("5<δp=<10pa") || control.Contains("5<?p=<10pa"))
                {
                    output = "A.2c";
                }
                else if (control.Contains("1<δp=<5pa") || control.Contains("1<?p=<5pa"))
                {
                    output = "A.2b";
                }
                else if (control.Contains("δp=<1pa") || control.Contains("?p=<1pa"))
                {
                    output = "A.2a";
                }
                else
                {
                    output = "A.1";
                }
            }
            else if (SystemStructure == "mech. toevoer, nat. afvoer")
            {
                // klasse B

                if (control.Contains("co2-sturing"))
                {
                    output = "B.3";
                }
                else if (control.Contains("tijdsturing"))
                {
                    output = "B.2";
                }
                else
                {
                    output = "B.1";
                }
            }
            else if (SystemStructure == "nat. toevoer, mech. afvoer" || (ahu_present == true && ahu_present_with_wtw == false))
            {
                // klasse C

                if (control.Contains("winddruksturingtoevoerδp=<1pametco2-sturingafvoerdoormetingwoonkamerentenminstehoofdslaapkamer,metzoneringenafzonderlijkeafvoerpuntenpervr") |
                    control.Contains("winddruksturingtoevoer?p=<1pametco2-sturingafvoerdoormetingwoonkamerentenminstehoofdslaapkamer,metzoneringenafzonderlijkeafvoerpuntenpervr"))
                {
                    output = "C.5b";
                }
                else if (control.Contains("winddruksturingtoevoerδp=<1pametco2-sturingafvoerdoormetingwoonkamerentenminstehoofdslaapkamer,metzonering") |
                    control.Contains("winddruksturingtoevoer?p=<1pametco2-sturingafvoerdoormetingwoonkamerentenminstehoofdslaapkamer,metzonering") ||
                    control.Contains("co2-sturing(2ofmeerzones)"))
                {
                    output = "C.5a";
                }
                else if (control.Contains("winddruksturingtoevoerδp=<1pametco2-sturingafvoerdoormetingintenminstewoonkamerenhoofdslaapkamer") |
                    control.Contains("winddruksturingtoevoer?p=<1pametco2-sturingafvoerdoormetingintenminstewoonkamerenhoofdslaapkamer") ||
                    control.Contains("winddruk(toevoer)sturingmetco2-sturingafvoerpervr"))
                {
                    output = "C.4c";
                }
                else if (control.Contains("winddruksturingtoevoerδp=<1pametco2-sturingafvoerdoormetingwoonkamer") |
                    control.Contains("winddruksturingtoevoer?p=<1pametco2-sturingafvoerdoormetingwoonkamer") ||
                    control.Contains("winddruk(toevoer)sturingmetco2-sturingafvoer"))
                {
                    output = "C.4a";
                }
                else if (control.Contains("winddruksturingtoevoerδp=<1paenco2-sturingtoevoerintenminstewoonkamerenhoofdslaapkamer,metco2-sturingafvoerdoormetingwoonkamerenhoofdslaapkamer") |
                    control.Contains("winddruksturingtoevoer?p=<1paenco2-sturingtoevoerintenminstewoonkamerenhoofdslaapkamer,metco2-sturingafvoerdoormetingwoonkamerenhoofdslaapkamer") ||
                    control.Contains("co2-sturingindirectoptoevoerpervr") ||
                    control.Contains("co2-sturing"))
                {
                    output = "C.4b";
                }
                else if (control.Contains("tijdsturingtoevoer,afvoerzonderzonering") |
                    control.Contains("tijdsturingtoe-enafvoer"))
                {
                    output = "C.3c";
                }
                else if (control.Contains("winddruk(toevoer)sturingmettijdsturingafvoer"))
                {
                    output = "C.3b";
                }
                else if (control.Contains("tijdsturing"))
                {
                    output = "C.3a";
                }
                else if (control.Contains("5<δp=<10pa") || control.Contains("5<?p=<10pa"))
                {
                    output = "C.2c";
                }
                else if (control.Contains("1<δp=<5pa") || control.Contains("1<?p=<5pa"))
                {
                    output = "C.2b";
                }
                else if (control.Contains("δp=<1pa") || control.Contains("?p=<1pa"))
                {
                    output = "C.2a";
                }
                else
                {
                    output = "C.1";
                }
            }
            else if (SystemStructure == "mech. toevoer, mech. afvoer" || (ahu_present == true && ahu_present_with_wtw == true))
            {
                // klasse D

                if ((heat_recovery_mode.Contains("centrale toevoer, centrale afvoer met WTW") | ahu_present) &&
                    (control.Contains("co2-sturingdoortenminstemetinginwoonkamerenhoofdslaapkamer,metzonering") ||
                        control.Contains("co2-sturing(2ofmeerzones)")))
                {
                    output = "D.5a";
                }
                else if (heat_recovery_mode.Contains("decentrale toevoer, decentrale afvoer met WTW") &&
                    (control.Contains("co2-sturingdoortenminstemetinginwoonkamerenhoofdslaapkamer") ||
                        control.Contains("co2-sturingdoormetinginvr") ||
                        control.Contains("co2-sturing(2ofmeerzones)")))
                {
                    output = "D.5b";
                }
                else if ((heat_recovery_mode.Contains("centrale toevoer, centrale afvoer met WTW") | ahu_present) && control.Contains("co2-sturingdoortenminstemetinginwoonkamerenhoofdslaapkamer"))
                {
                    output = "D.5c";
                }
                else if (control.Contains("tijdsturing(2ofmeerzones)") || control.Contains("tijdsturingmetzonering"))
                {
                    output = "D.4b";
                }
                else if (control.Contains("tijdsturing"))
                {
                    output = "D.4a";
                }
                else if (heat_recovery_mode.Contains("centrale toevoer, centrale afvoer met WTW") | ahu_present)
                {
                    if (control.Contains("sturing"))
                    {
                        output = "D.3";
                    }
                    else
                    {
                        output = "D.2";
                    }
                }
                else
                {
                    output = "D.1";
                }
            }
            else if (SystemStructure == "gecombineerd systeem")
            {
                // klasse E

                output = "E.1";
            }

            return output;
        }

        /// <summary>
        /// Builds an error item tagged with this analysis. InstanceId is the zone id for selection
        /// errors.
        /// </summary>
        private static RegelgevingValidatieItem GenerateError(string Message, object InstanceId = null)
        {
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, Message, VentilationAnalysis.cNTA8800, VentilationAnalysis.cNTA8800ANALYSIS, InstanceId);
        }

        /// <summary>
        /// Same as GenerateError but with warning severity. CollectVentilationSystem passes the
        /// ventilation id string here.
        /// </summary>
        private static RegelgevingValidatieItem GenerateWarning(string Message, object InstanceId = null)
        {
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, Message, VentilationAnalysis.cNTA8800, VentilationAnalysis.cNTA8800ANALYSIS, InstanceId);
        }
    }
}
