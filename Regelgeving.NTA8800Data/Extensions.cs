namespace Regelgeving.NTA8800Data;

/// <summary>
/// Static class providing extension methods for enum types in the NTA8800 regulation.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// Converts the RoofTypeEnum to its Dutch string representation.
    /// </summary>
    /// <param name="e">The RoofTypeEnum to convert.</param>
    /// <returns>The Dutch string representation of the RoofTypeEnum.</returns>
    public static string ToStringNL(this RoofTypeEnum e)
    {
        // Every ToStringNL overload below follows the same rule: known members get fixed Dutch
        // text, and anything else falls back to Enum.ToString. The fallback gives the English
        // member name for a defined value and the plain number for an undefined one. A newly added
        // enum member therefore shows up in English until a case is written for it.
        switch (e)
        {
            case RoofTypeEnum.Flat:
                return "plat dak";
            case RoofTypeEnum.HalfFlat:
                return "half plat dak";
            case RoofTypeEnum.Pitched:
                return "schuin dak";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the BuildingPositionEnum to its Dutch string representation.
    /// </summary>
    /// <param name="e">The BuildingPositionEnum to convert.</param>
    /// <returns>The Dutch string representation of the BuildingPositionEnum.</returns>
    public static string ToStringNL(this BuildingPositionEnum e)
    {
        switch (e)
        {
            case BuildingPositionEnum.Detached:
                return "vrijstaand";
            case BuildingPositionEnum.End:
                return "hoek";
            case BuildingPositionEnum.Middle:
                return "tussen";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the EnergyCarrierEnum to its Dutch string representation.
    /// </summary>
    /// <param name="e">The EnergyCarrierEnum to convert.</param>
    /// <returns>The Dutch string representation of the EnergyCarrierEnum.</returns>
    public static string ToStringNL(this EnergyCarrierEnum e)
    {
        switch (e)
        {
            case EnergyCarrierEnum.BiomassActivityDecree:
                return "biomassa activiteitenbesluit";
            case EnergyCarrierEnum.BiomassAppendixR:
                return "biomassa bijlage R";
            case EnergyCarrierEnum.BiomassOther:
                return "biomassa overig";
            case EnergyCarrierEnum.Electricity:
                return "elektriciteit";
            case EnergyCarrierEnum.ExternalColdOther:
                return "externe koude";
            case EnergyCarrierEnum.ExternalColdSupplyWithCertificate:
                return "externe koude verklaring";
            case EnergyCarrierEnum.ExternalHeatOther:
                return "externe warmte";
            case EnergyCarrierEnum.ExternalHeatSupplyWithCertificate:
                return "externe warmte verklaring";
            case EnergyCarrierEnum.FuelOil:
                return "stookolie";
            case EnergyCarrierEnum.Gas:
                return "aardgas";
            case EnergyCarrierEnum.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the ConstructionMassType value to its Dutch string representation.
    /// </summary>
    /// <param name="e">The construction mass type value.</param>
    /// <returns>The Dutch string representation of the construction mass type value.</returns>
    public static string ToStringNL(this ConstructionMassType e)
    {
        // The class bounds include the lower limit and exclude the upper one. Exactly 250 kg/m² is
        // labelled ">= 250 en < 500", and exactly 750 falls in the top class.
        switch (e)
        {
            case ConstructionMassType.MassSmaller250:
                return "massa constructie < 250 kg/m² GO";
            case ConstructionMassType.MassBetween250and500:
                return "massa constructie >= 250 en < 500 kg/m² GO";
            case ConstructionMassType.MassBetween500and750:
                return "massa constructie >= 500 en < 750 kg/m² GO";
            case ConstructionMassType.MassGreater750:
                return "massa constructie >= 750 kg/m² GO";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the ConstructionMethodMassType value to its Dutch string representation.
    /// </summary>
    /// <param name="e">The construction method mass type value.</param>
    /// <returns>The Dutch string representation of the construction method mass type value.</returns>
    public static string ToStringNL(this ConstructionMethodMassType e)
    {
        switch (e)
        {
            case ConstructionMethodMassType.Light:
                return "licht";
            case ConstructionMethodMassType.Heavy:
                return "zwaar";
            case ConstructionMethodMassType.VeryHeavy:
                return "zeer zwaar";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts a string representation of a floor construction method mass type from Dutch to a <see cref="ConstructionMethodMassType"/>. This method modifies the caller value.
    /// </summary>
    /// <param name="e">The <see cref="ConstructionMethodMassType"/> to convert.</param>
    /// <param name="value">The string representation of the construction method mass type.</param>
    public static void FromStringNLFloor(this ref ConstructionMethodMassType e, string value)
    {
        // A null value throws here before any matching happens. Trim removes surrounding
        // whitespace, and ToLower uses the current culture, so input casing does not matter for
        // these Dutch texts.
        value = value.Trim().ToLower();

        // Matching is exact after normalisation. Spelling, the "ï" in "geïsoleerd", parentheses
        // and hyphens must all match. Any other text, including an empty string, yields Unknown.
        switch (value)
        {
            // Several descriptions deliberately share one class. Wood, timber-frame, steel-frame
            // and internally insulated floors are Light, steel-concrete and hollow-core floors are
            // Heavy, and only solid concrete floors are VeryHeavy.
            case "houten vloeren":
                e = ConstructionMethodMassType.Light;
                break;
            case "houtskeletbouw (hsb) vloeren":
                e = ConstructionMethodMassType.Light;
                break;
            case "staalframebouw (sfb) vloeren":
                e = ConstructionMethodMassType.Light;
                break;
            case "vloeren geïsoleerd aan binnenzijde":
                e = ConstructionMethodMassType.Light;
                break;
            case "staal-beton vloeren":
                e = ConstructionMethodMassType.Heavy;
                break;
            case "niet-massieve betonnen vloeren zoals kanaalplaatvloeren en cassettevloeren":
                e = ConstructionMethodMassType.Heavy;
                break;
            case "massieve betonnen vloeren":
                e = ConstructionMethodMassType.VeryHeavy;
                break;
            default:
                // The receiver is always overwritten. An unrecognised text replaces any class the
                // variable already held with Unknown, rather than leaving the old value in place.
                e = ConstructionMethodMassType.Unknown;
                break;
        }
    }

    /// <summary>
    /// Converts a string representation of a wall construction method to its corresponding <see cref="ConstructionMethodMassType"/>. This method modifies the caller value.
    /// </summary>
    /// <param name="e">The <see cref="ConstructionMethodMassType"/> to convert.</param>
    /// <param name="value">The string representation of the construction method.</param>
    public static void FromStringNLWall(this ref ConstructionMethodMassType e, string value)
    {
        // Same normalisation as the floor variant: a null value throws, and surrounding whitespace
        // and case are ignored.
        value = value.Trim().ToLower();

        // The wall texts differ from the floor texts. For example, "houtskeletbouw (hsb)" has no
        // "vloeren" suffix, so passing a floor description here gives Unknown.
        switch (value)
        {
            case "houtskeletbouw (hsb)":
                e = ConstructionMethodMassType.Light;
                break;
            case "staalframebouw (sfb)":
                e = ConstructionMethodMassType.Light;
                break;
            case "staalskeletbouw":
                e = ConstructionMethodMassType.Light;
                break;
            case "wanden geïsoleerd aan binnenzijde":
                e = ConstructionMethodMassType.Light;
                break;
            // Load-bearing masonry and concrete column-beam frames are Heavy; only the concrete
            // wall-floor frame reaches VeryHeavy.
            case "dragend metselwerk":
                e = ConstructionMethodMassType.Heavy;
                break;
            case "betonnen kolom-ligger skeletbouw":
                e = ConstructionMethodMassType.Heavy;
                break;
            case "betonnen wand-vloer skeletbouw":
                e = ConstructionMethodMassType.VeryHeavy;
                break;
            default:
                // As with floors, an unmatched text overwrites the receiver with Unknown.
                e = ConstructionMethodMassType.Unknown;
                break;
        }
    }

    /// <summary>
    /// converts the HeatingGeneratorTypeEnum to its Dutch string representation.
    /// </summary>
    /// <param name="e">The HeatingGeneratorTypeEnum to convert.</param>
    /// <returns>The Dutch string representation of the HeatingGeneratorTypeEnum.</returns>
    public static string ToStringNL(this HeatingGeneratorTypeEnum e)
    {
        switch (e)
        {
            case HeatingGeneratorTypeEnum.AirHeating:
                return "luchtverwarming";
            case HeatingGeneratorTypeEnum.Boiler:
                return "ketel";
            case HeatingGeneratorTypeEnum.BoilerWKK:
                return "WKK";
            case HeatingGeneratorTypeEnum.CentralElectric:
                return "centraal elektrisch";
            case HeatingGeneratorTypeEnum.Heatpump:
                return "warmtepomp";
            case HeatingGeneratorTypeEnum.LocalWithDrain:
                return "lokaal met afvoer";
            case HeatingGeneratorTypeEnum.LocalWithoutDrain:
                return "lokaal zonder afvoer";
            case HeatingGeneratorTypeEnum.SorptionHeatpump:
                return "sorptie warmtepomp";
            case HeatingGeneratorTypeEnum.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the type of A HeatingBoilerTypeEnum to its Dutch string representation.
    /// </summary>
    /// <param name="e">The HeatingBoilerTypeEnum to convert.</param>
    /// <returns>The Dutch string representation of the HeatingBoilerTypeEnum.</returns>
    public static string ToStringNL(this HeatingBoilerTypeEnum e)
    {
        switch (e)
        {
            case HeatingBoilerTypeEnum.CR:
                return "CR";
            case HeatingBoilerTypeEnum.HR100:
                return "HR100";
            case HeatingBoilerTypeEnum.HR104:
                return "HR104";
            case HeatingBoilerTypeEnum.HR107:
                return "HR107";
            case HeatingBoilerTypeEnum.VR:
                return "VR";
            case HeatingBoilerTypeEnum.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the HeatPumpSourceEnum value to its Dutch string representation.
    /// </summary>
    /// <param name="e">The HeatPumpSourceEnum value to convert.</param>
    /// <returns>The Dutch string representation of the HeatPumpSourceEnum value.</returns>
    public static string ToStringNL(this HeatPumpSourceEnum e)
    {
        switch (e)
        {
            case HeatPumpSourceEnum.Earth:
                return "bodem";
            case HeatPumpSourceEnum.InsideAir:
                return "ventilatieretourlucht";
            case HeatPumpSourceEnum.OutsideAir:
                return "buitenlucht";
            case HeatPumpSourceEnum.Groundwater:
                return "grondwater";
            case HeatPumpSourceEnum.SurfaceWater:
                return "oppervlaktewater";
            case HeatPumpSourceEnum.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the HydraulicTuningHeatingEnum value to its Dutch string representation.
    /// </summary>
    /// <param name="e">The HydraulicTuningHeatingEnum value.</param>
    /// <returns>The Dutch string representation of the HydraulicTuningHeatingEnum value.</returns>
    public static string ToStringNL(this HydraulicTuningHeatingEnum e)
    {
        switch (e)
        {
            case HydraulicTuningHeatingEnum.DynamicallyBalancedPerCircuit:
                return "dynamisch gebalanceerd per circuit";
            case HydraulicTuningHeatingEnum.DynamicallyBalancedPerCircuitLimitingReturn:
                return "dynamisch gebalanceerd per circuit en dynamisch geregeld";
            case HydraulicTuningHeatingEnum.DynamicallyBalancedPerCircuitSupplyReturnDifference:
                return "dynamisch gebalanceerd per circuit en dynamisch geregeld, aanvoer- retourtemperatuur verschil";
            case HydraulicTuningHeatingEnum.DynamicallyBalancedPerPanel:
                return "dynamisch gebalanceerd per paneel";
            // Both the one-pipe and two-pipe unknown members produce the same text, so this label
            // cannot be mapped back to a single member.
            case HydraulicTuningHeatingEnum.OnePipeUnknown:
            case HydraulicTuningHeatingEnum.TwoPipeUnknown:
                return "zonder inregelen of inregeling onbekend";
            case HydraulicTuningHeatingEnum.StaticallyBalancedPerCircuit:
                return "statisch gebalanceerd per circuit";
            case HydraulicTuningHeatingEnum.StaticallyBalancedPerPanel:
                return "statisch gebalanceerd per paneel";
            case HydraulicTuningHeatingEnum.StaticallyBalancedPerPanelWithBalancedGroups:
                return "statisch gebalanceerd per paneel met balancering van groepen";
            case HydraulicTuningHeatingEnum.StaticallyBalancedPerPanelWithDynamicallyBalancedGroups:
                return "statisch gebalanceerd per paneel en dynamische groepsbalans";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the values of TemperatureControlHeatingEnum to its Dutch string representation.
    /// </summary>
    /// <param name="e">The TemperatureControlHeatingEnum value to convert.</param>
    /// <returns>The Dutch string representation of the TemperatureControlHeatingEnum value.</returns>
    public static string ToStringNL(this TemperatureControlHeatingEnum e)
    {
        switch (e)
        {
            case TemperatureControlHeatingEnum.CentrallyControlled:
                return "centrale regeling / regeling in hoofdvertrek of per zone";
            case TemperatureControlHeatingEnum.IndividualPerRoom:
                return "automatische regeling per ruimte";
            case TemperatureControlHeatingEnum.IndividualPerRoomWithManualOverride:
                return "automatische regeling per ruimte met handmatig overrulen";
            case TemperatureControlHeatingEnum.NetworkControlledWithManualOverride:
                return "automatische regeling per ruimte / aangesloten op netwerk met handmatig overrulen";
            case TemperatureControlHeatingEnum.CentrallyControlledDecentralAdjustment:
                return "centrale bedrijfswijze met decentrale bijregeling";
            case TemperatureControlHeatingEnum.PControllerPerRoom:
                return "P-regelaar per individuele ruimte";
            case TemperatureControlHeatingEnum.PIControllerPerRoom:
                return "PI-regelaar per individuele ruimte";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the given enum value of <see cref="MethodOfReturn" /> to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="MethodOfReturn" /> value to convert.</param>
    /// <returns>
    /// The Dutch string representation of the specified <see cref="MethodOfReturn" /> value.
    /// </returns>
    public static string ToStringNL(this MethodOfReturn e)
    {
        switch (e)
        {
            case MethodOfReturn.FlatRate:
                return "forfaitair";
            case MethodOfReturn.DetailedMethod:
                return "gedetailleerd";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the insulation status of bends to its Dutch string representation.
    /// </summary>
    /// <param name="e">The InsulatedValvesBrackets value to convert.</param>
    /// <returns>The Dutch string representation of the insulation status of bends.</returns>
    public static string ToStringNL(this InsulatedValvesBrackets e)
    {
        switch (e)
        {
            case InsulatedValvesBrackets.Insulated:
                return "geïsoleerd";
            case InsulatedValvesBrackets.NotInsulated:
                return "niet geïsoleerd";
            case InsulatedValvesBrackets.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the Diameter enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The Diameter enum value to convert.</param>
    /// <returns>The Dutch string representation of the Diameter enum value.</returns>
    public static string ToStringNL(this Diameter e)
    {
        switch (e)
        {
            case Diameter.D10_8:
                return "10-8 mm";
            case Diameter.D12_10:
                return "12-10 mm";
            case Diameter.D15_13:
                return "15-13 mm";
            case Diameter.D22_19_8:
                return "22-19-8 mm";
            case Diameter.D28_25_6:
                return "28-25-6 mm";
            case Diameter.D35_32_4:
                return "35-32-4 mm";
            case Diameter.D42_39_4:
                return "42-39-4 mm";
            case Diameter.D54_51:
                return "54-51 mm";
            case Diameter.D67_63_2:
                return "67-63-2 mm";
            case Diameter.D80_75_8:
                return "80-75-8 mm";
            // Two different unknown members exist: the individual case shows "individueel
            // onbekend" and the other case shows plain "onbekend".
            case Diameter.UnknowIndividual:
                return "individueel onbekend";
            case Diameter.UnknowOther:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the InsulationThickness enum value to its corresponding string representation in Dutch.
    /// </summary>
    /// <param name="e">The InsulationThickness enum value to convert.</param>
    /// <returns>A string representation of the InsulationThickness enum value in Dutch.</returns>
    public static string ToStringNL(this InsulationThickness e)
    {
        switch (e)
        {
            // T0mm is labelled as having no insulation rather than as "0 mm".
            case InsulationThickness.T0mm:
                return "geen isolatie";
            case InsulationThickness.T10mm:
                return "10 mm";
            case InsulationThickness.T15mm:
                return "15 mm";
            case InsulationThickness.T20mm:
                return "20 mm";
            case InsulationThickness.T25mm:
                return "25 mm";
            case InsulationThickness.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the PumpControl enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The PumpControl enum value to convert.</param>
    /// <returns>The Dutch string representation of the PumpControl enum value.</returns>
    public static string ToStringNL(this PumpControl e)
    {
        switch (e)
        {
            case PumpControl.None:
                return "geen";
            // The label contains the Greek capital delta, so any output that shows it must handle
            // non-ASCII characters.
            case PumpControl.ConstantDeltaP:
                return "constante ΔP";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="TypeOfCirculationSystem" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="TypeOfCirculationSystem" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="TypeOfCirculationSystem" /> enum value.</returns>
    public static string ToStringNL(this TypeOfCirculationSystem e)
    {
        switch (e)
        {
            case TypeOfCirculationSystem.CvWater:
                return "cv water";
            case TypeOfCirculationSystem.Tapwater:
                return "warm tapwater";
            case TypeOfCirculationSystem.None:
                return "geen";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the type of installation to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The TypeOfInstallation enum value to convert.</param>
    /// <returns>The Dutch string representation of the type of installation.</returns>
    public static string ToStringNL(this TypeOfInstallation e)
    {
        switch (e)
        {
            case TypeOfInstallation.BoosterHeatPump:
                return "boosterwarmtepomp";
            case TypeOfInstallation.Collective:
                return "collectief";
            case TypeOfInstallation.GasBoilers:
                return "gasketels";
            case TypeOfInstallation.HeatPumpBoiler:
                return "warmtepompboiler";
            case TypeOfInstallation.HeatSupply:
                return "warmtelevering";
            case TypeOfInstallation.Individually:
                return "individueel";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="TypeOfStorageVessel" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="TypeOfStorageVessel" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="TypeOfStorageVessel" /> enum value.</returns>
    public static string ToStringNL(this TypeOfStorageVessel e)
    {
        switch (e)
        {
            case TypeOfStorageVessel.DirectlyHeatedVessel:
                return "direct gestookt";
            case TypeOfStorageVessel.IndirectlyHeatedVessel:
                return "indirect gestookt";
            case TypeOfStorageVessel.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the given <see cref="TypeOfIndirectHeatedVessel" /> to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="TypeOfIndirectHeatedVessel" /> to convert.</param>
    /// <returns>The Dutch string representation of the <paramref name="e" /> value.</returns>
    public static string ToStringNL(this TypeOfIndirectHeatedVessel e)
    {
        switch (e)
        {
            case TypeOfIndirectHeatedVessel.Biofuel:
                return "biomassa";
            case TypeOfIndirectHeatedVessel.CHP:
                return "micro wkk";
            case TypeOfIndirectHeatedVessel.CR:
                return "conventioneel";
            case TypeOfIndirectHeatedVessel.HeatSupply:
                return "warmtelevering";
            // One label covers both HR100 and HR104 because this enum has a single combined member
            // for them.
            case TypeOfIndirectHeatedVessel.HR100_104:
                return "HR100/104";
            case TypeOfIndirectHeatedVessel.HR107:
                return "HR107";
            case TypeOfIndirectHeatedVessel.VR:
                return "verbeterd rendement";
            case TypeOfIndirectHeatedVessel.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="IndividualDeviceType" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="IndividualDeviceType" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="IndividualDeviceType" /> enum value.</returns>
    public static string ToStringNL(this IndividualDeviceType e)
    {
        switch (e)
        {
            case IndividualDeviceType.GasUpTo70kW:
                return "warmwater- of combitoestel zonder gaskeur";
            case IndividualDeviceType.GasHWGaskeur:
                return "warmwatertoestel met gaskeur";
            case IndividualDeviceType.GasHWCW:
                return "warmwatertoestel met gaskeur CW";
            case IndividualDeviceType.GasKitchenGeyser:
                return "keukengeiser";
            case IndividualDeviceType.GasCombiGaskeur:
                return "combitoestel met gaskeur";
            case IndividualDeviceType.GasCombiHRCW:
                return "combitoestel gaskeur HR en CW";
            case IndividualDeviceType.GasCombiMicroCHP:
                return "combitoestel met micro WKK";
            case IndividualDeviceType.GasUnknown:
                return "gasgestookt onbekend";
            case IndividualDeviceType.ElectricHPVentilation:
                return "warmtepomp ventilatieretourlucht";
            case IndividualDeviceType.ElectricHPVentilationT:
                return "warmtepomp ventilatieretourlucht bijlage T";
            case IndividualDeviceType.CombiHPSourceOtherThanVentilation:
                return "combiwarmtepomp andere bron dan ventilatieretourlucht";
            case IndividualDeviceType.ElectricHPBottomT:
                return "warmtepomp bodem";
            case IndividualDeviceType.ElectricHPWaterT:
                return "warmtepomp water bijlage T";
            case IndividualDeviceType.HeatPumpUnknown:
                return "warmtepomp onbekend";
            case IndividualDeviceType.ElectricFlowDevice:
                return "elektrisch doorstroomtoestel";
            case IndividualDeviceType.ElectricBoiler:
                return "elektrische boiler";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="InstallationLocation" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="InstallationLocation" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="InstallationLocation" /> enum value.</returns>
    public static string ToStringNL(this InstallationLocation e)
    {
        switch (e)
        {
            case InstallationLocation.Inside:
                return "binnen";
            case InstallationLocation.Outside:
                return "buiten";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the specified <see cref="CwClass" /> value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="CwClass" /> value to convert.</param>
    /// <returns>The Dutch string representation of the specified <see cref="CwClass" /> value.</returns>
    public static string ToStringNL(this CwClass e)
    {
        switch (e)
        {
            case CwClass.CW1:
                return "CW1";
            case CwClass.CW2:
                return "CW2";
            case CwClass.CW3:
                return "CW3";
            case CwClass.CW4:
                return "CW4";
            case CwClass.CW5:
                return "CW5";
            case CwClass.CW6:
                return "CW6";
            case CwClass.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the air tightness class to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The AirTightnessClass to convert.</param>
    /// <returns>The Dutch string representation of the air tightness class.</returns>
    public static string ToStringNL(this AirTightnessClass e)
    {
        switch (e)
        {
            case AirTightnessClass.LUKA_A:
                return "klasse A";
            case AirTightnessClass.LUKA_B:
                return "klasse B";
            case AirTightnessClass.LUKA_C:
                return "klasse C";
            case AirTightnessClass.LUKA_D:
                return "klasse D";
            case AirTightnessClass.NoConduit:
                return "quatano";
            case AirTightnessClass.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="LocationAHUType" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="LocationAHUType" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="LocationAHUType" /> enum value.</returns>
    public static string ToStringNL(this LocationAHUType e)
    {
        switch (e)
        {
            case LocationAHUType.InsideHeatedZone:
                return "binnen de verwarmde zone";
            case LocationAHUType.OutsideHeatedZone:
                return "buiten de verwarmde zone";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="CoolingGeneratorTypeEnum" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="CoolingGeneratorTypeEnum" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="CoolingGeneratorTypeEnum" /> enum value.</returns>
    public static string ToStringNL(this CoolingGeneratorTypeEnum e)
    {
        switch (e)
        {
            case CoolingGeneratorTypeEnum.AbsorptionCooling:
                return "absorptie koeling";
            case CoolingGeneratorTypeEnum.AbsorptionCoolingWKK:
                return "absorptie koeling wkk";
            case CoolingGeneratorTypeEnum.CompressionCooling:
                return "compressie koeling";
            case CoolingGeneratorTypeEnum.ExternalCold:
                return "externe koudelevering";
            case CoolingGeneratorTypeEnum.FreeCooling:
                return "vrije koeling";
            case CoolingGeneratorTypeEnum.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="HydraulicTuningCoolingEnum" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="HydraulicTuningCoolingEnum" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="HydraulicTuningCoolingEnum" /> enum value.</returns>
    public static string ToStringNL(this HydraulicTuningCoolingEnum e)
    {
        switch (e)
        {
            case HydraulicTuningCoolingEnum.DynamicallyBalancedWithDynamicGroupBalancing:
                return "dynamisch gebalanceerd met dynamische groepsbalans";
            case HydraulicTuningCoolingEnum.OnePipeUnknown:
                return "onbekend / eenpijpssysteem";
            case HydraulicTuningCoolingEnum.StaticallyBalancedNoGroupBalancing:
                return "statisch gebalanceerd";
            case HydraulicTuningCoolingEnum.StaticallyBalancedWithDynamicGroupBalancing:
                return "statisch gebalanceerd met dynamische groepsbalans";
            case HydraulicTuningCoolingEnum.StaticallyBalancedWithGroupBalancing:
                return "statisch gebalanceerd en balancering van groepen";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="TemperatureControlCoolingEnum" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="TemperatureControlCoolingEnum" /> value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="TemperatureControlCoolingEnum" /> enum value.</returns>
    public static string ToStringNL(this TemperatureControlCoolingEnum e)
    {
        switch (e)
        {
            case TemperatureControlCoolingEnum.IndividualPerRoom:
                return "individueel per ruimte";
            case TemperatureControlCoolingEnum.IndividualPerRoomWithManualOverride:
                return "individueel per ruimte met handmatig overrulen";
            case TemperatureControlCoolingEnum.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="CoolingEmissionTypeEnum" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The cooling emission type enum value to convert.</param>
    /// <returns>
    /// The Dutch string representation of the cooling emission type.
    /// </returns>
    public static string ToStringNL(this CoolingEmissionTypeEnum e)
    {
        switch (e)
        {
            case CoolingEmissionTypeEnum.CeilingCooling:
                return "plafondkoeling";
            case CoolingEmissionTypeEnum.FanConvectorCeiling:
                return "ventilatorgedreven convector plafond";
            case CoolingEmissionTypeEnum.FanConvectorWall:
                return "ventilatorgedreven convector wand";
            case CoolingEmissionTypeEnum.FloorCooling:
                return "vloerkoeling";
            case CoolingEmissionTypeEnum.WallCooling:
                return "wandkoeling";
            case CoolingEmissionTypeEnum.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the specified <see cref="LightingDectectionSystem" /> value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="LightingDectectionSystem" /> value to convert.</param>
    /// <returns>The Dutch string representation of the specified <see cref="LightingDectectionSystem" /> value.</returns>
    public static string ToStringNL(this LightingDectectionSystem e)
    {
        switch (e)
        {
            case LightingDectectionSystem.AutomaticOnDimmed:
                return "automatisch aan gedimd";
            case LightingDectectionSystem.AutomaticOnOff:
                return "automatisch aan/uit";
            case LightingDectectionSystem.ManualOnAutomaticOff:
                return "handmatig aan/automatisch uit";
            case LightingDectectionSystem.ManualOnDimmed:
                return "handmatig aan gedimd";
            case LightingDectectionSystem.ManualOnOffSwitchOtherSystemsUnknown:
                return "handmatig aan/uit of onbekend";
            case LightingDectectionSystem.ManualOnOffSwitchSweepSwitch:
                return "handmatig aan met veegpulsschakeling";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="LightingSystem" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="LightingSystem" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the lighting system.</returns>
    public static string ToStringNL(this LightingSystem e)
    {
        switch (e)
        {
            case LightingSystem.Led:
                return "LED";
            case LightingSystem.LineairFluorescence:
                return "lineaire fluorescentie";
            case LightingSystem.WithoutCompensation:
                return "zonder compensatie";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the given <see cref="LightingTechnology" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="LightingTechnology" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the lighting technology.</returns>
    public static string ToStringNL(this LightingTechnology e)
    {
        switch (e)
        {
            case LightingTechnology.Compact:
                return "compact fluorescentie niet geïntegreerd";
            case LightingTechnology.LedTechnology:
                return "LED technologie";
            case LightingTechnology.T12:
                return "fluorescentie T12";
            case LightingTechnology.T5:
                return "fluorescentie T5";
            case LightingTechnology.T8Fluorescence:
                return "fluorescentie T8";
            case LightingTechnology.T8HighFrequency:
                return "fluorescentie T8 met hf voorschakelapparatuur";
            case LightingTechnology.WithoutSeparateBallast:
                return "zonder separate ballast";
            case LightingTechnology.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the specified <see cref="DaylightControl" /> value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="DaylightControl" /> value to convert.</param>
    /// <returns>A string representation of the specified <see cref="DaylightControl" /> value in Dutch.</returns>
    public static string ToStringNL(this DaylightControl e)
    {
        switch (e)
        {
            case DaylightControl.AutomaticDaylightControl:
                return "sensoren met automatisch schakelen of onbekend automatisch";
            case DaylightControl.AutomaticDaylightControlWithDimming:
                return "daglichtsensoren met automatisch dimmen";
            case DaylightControl.NoneOrManualDaylightControl:
                return "geen of handmatige daglichtregeling";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="ShowerHeatRecoveryUnitConnectionMethod" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="ShowerHeatRecoveryUnitConnectionMethod" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="ShowerHeatRecoveryUnitConnectionMethod" /> enum value.</returns>
    public static string ToStringNL(this ShowerHeatRecoveryUnitConnectionMethod e)
    {
        switch (e)
        {
            case ShowerHeatRecoveryUnitConnectionMethod.ColdPort:
                return "koudepoort";
            case ShowerHeatRecoveryUnitConnectionMethod.ColdPortAndInlet:
                return "koudepoort en inlaat toestel";
            case ShowerHeatRecoveryUnitConnectionMethod.DifferentDwtwCollective:
                return "anders / collectief";
            case ShowerHeatRecoveryUnitConnectionMethod.InletDevice:
                return "inlaat toestel";
            case ShowerHeatRecoveryUnitConnectionMethod.NoDWTW:
                return "geen douche wtw";
            case ShowerHeatRecoveryUnitConnectionMethod.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="EnergyLabel " /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="EnergyLabel " /> value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="EnergyLabel " /> enum value.</returns>
    public static string ToStringNL(this EnergyLabel e)
    {
        switch (e)
        {
            case EnergyLabel.Aplus:
                return "A+";
            case EnergyLabel.A:
                return "A";
            case EnergyLabel.B:
                return "B";
            case EnergyLabel.C:
                return "C";
            case EnergyLabel.D:
                return "D";
            case EnergyLabel.E:
                return "E";
            case EnergyLabel.F:
                return "F";
            case EnergyLabel.G:
                return "G";
            case EnergyLabel.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="LossesDueToConnections" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The LossesDueToConnections value to convert.</param>
    /// <returns>The Dutch string representation of the LossesDueToConnections value.</returns>
    public static string ToStringNL(this LossesDueToConnections e)
    {
        switch (e)
        {
            case LossesDueToConnections.NoThermalBridges:
                return "geen thermische bruggen";
            case LossesDueToConnections.BoilerInsulatedPipes:
                return "elektroboiler, geïsoleerde warmtapwaterleiding";
            case LossesDueToConnections.InsulationOfTpieces:
                return "geïsoleerde T-stukken, kleppen en aansluitpunten";
            case LossesDueToConnections.NormalOnlyStraightPartsInsulated:
                return "normaal, alleen rechte delen geïsoleerd";
            case LossesDueToConnections.NormalMoreThan4Connections:
                return "normaal, meer dan 4 aansluitingen";
            case LossesDueToConnections.Uninsulated:
                return "ongeïsoleerd";
            case LossesDueToConnections.Unknown:
                return "onbekend";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="InstallationPeriodEnum" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    public static string ToStringNL(this InstallationPeriodEnum e)
    {
        switch (e)
        {
            // The periods are written as ranges; the label for the newest period uses "heden"
            // instead of an end year.
            case InstallationPeriodEnum.Pre_1980:
                return "voor 1980";
            case InstallationPeriodEnum.Between_1980_1995:
                return "1980 - 1995";
            case InstallationPeriodEnum.From_1995:
                return "1995 - heden";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="TypeOfObstruction" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="TypeOfObstruction" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="TypeOfObstruction" /> enum value.</returns>
    public static string ToStringNL(this TypeOfObstruction e)
    {
        switch (e)
        {
            case TypeOfObstruction.CompleteObstruction:
                return "volledige belemmering";
            case TypeOfObstruction.FlatRateOverhang:
                return "constante overstek";
            case TypeOfObstruction.FlatRateParallel:
                return "constante belemmering";
            case TypeOfObstruction.FlatRateSideBarrierBoth:
                return "zijbelemmering beide zijden";
            case TypeOfObstruction.FlatRateSideBarrierLeft:
                return "zijbelemmering linkerzijde";
            case TypeOfObstruction.FlatRateSideBarrierRight:
                return "zijbelemmering rechterzijde";
            case TypeOfObstruction.MinimalObstruction:
                return "minimale belemmering";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="TypeOfObstruction" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="TypeOfObstruction" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="TypeOfObstruction" /> enum value.</returns>
    public static string ToShortStringNL(this TypeOfObstruction e)
    {
        // This is the short form of the obstruction labels, for places where the full text from
        // ToStringNL is too long. Each case must stay in step with that method.
        switch (e)
        {
            case TypeOfObstruction.CompleteObstruction:
                return "volledig";
            case TypeOfObstruction.FlatRateOverhang:
                return "overstek";
            case TypeOfObstruction.FlatRateParallel:
                return "belemmering";
            case TypeOfObstruction.FlatRateSideBarrierBoth:
                return "beide zijden";
            case TypeOfObstruction.FlatRateSideBarrierLeft:
                return "linkerzijde";
            case TypeOfObstruction.FlatRateSideBarrierRight:
                return "rechterzijde";
            case TypeOfObstruction.MinimalObstruction:
                return "minimaal";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the SummerNightVentilationType enum value to its corresponding string representation in Dutch.
    /// </summary>
    /// <param name="e">The SummerNightVentilationType enum value to convert.</param>
    /// <returns>A string representation of the SummerNightVentilationType enum value in Dutch.</returns>
    public static string ToStringNL(this SummerNightVentilationType e)
    {
        switch (e)
        {
            case SummerNightVentilationType.None:
                return "geen";
            case SummerNightVentilationType.Manual:
                return "handmatig";
            case SummerNightVentilationType.Automatic:
                return "automatisch";
            case SummerNightVentilationType.AutomaticWithTemperature:
                return "temperatuurgeregeld";
            default:
                return e.ToString();
        }
    }

    /// <summary>
    /// Converts the <see cref="SunBlindsType" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="SunBlindsType" /> to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="SunBlindsType" /> enum value.</returns>
    public static string ToStringNL(this SunBlindsType e)
    {
        // Unlike most overloads, values without a case here return "quatano" instead of the enum name.
        // An undefined or newly added member is shown as not applicable.
        switch (e)
        {
            case SunBlindsType.None:
                return "geen";
            case SunBlindsType.Screens:
                return "screen";
            case SunBlindsType.Blinds:
                return "jaloeziën";
            case SunBlindsType.RollerShutter:
                return "rolluik";
            case SunBlindsType.MetallizedFabrics:
                return "gemetalliseerde weefsels";
            case SunBlindsType.FoldingArmAwning:
                return "knikarmscherm";
            case SunBlindsType.Awning:
                return "uitvalscherm";
            default:
                return "quatano";
        }
    }

    /// <summary>
    /// Converts the <see cref="SunBlindsColorType" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="SunBlindsColorType" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="SunBlindsColorType" /> enum value.</returns>
    public static string ToStringNL(this SunBlindsColorType e)
    {
        // Values without a case fall back to "quatano", while Unknown has its own "onbekend" label.
        // Not applicable and unknown stay distinguishable.
        switch (e)
        {
            case SunBlindsColorType.Unknown:
                return "onbekend";
            case SunBlindsColorType.Dark:
                return "donker";
            case SunBlindsColorType.Other:
                return "kleur";
            case SunBlindsColorType.White:
                return "wit";
            default:
                return "quatano";
        }
    }

    /// <summary>
    /// Converts the <see cref="SunBlindsControlType" /> enum value to its corresponding Dutch string representation.
    /// </summary>
    /// <param name="e">The <see cref="SunBlindsControlType" /> enum value to convert.</param>
    /// <returns>The Dutch string representation of the <see cref="SunBlindsControlType" /> enum value.</returns>
    public static string ToStringNL(this SunBlindsControlType e)
    {
        // Values without a case give "quatano", matching the other sun blind overloads.
        switch (e)
        {
            case SunBlindsControlType.Unknown:
                return "onbekend";
            case SunBlindsControlType.ManualWithLightProtection:
                return "handbediend met lichtwering";
            case SunBlindsControlType.ManualNoLightProtection:
                return "handbediend zonder lichtwering";
            case SunBlindsControlType.Automatic:
                return "automatisch";
            default:
                return "quatano";
        }
    }

    /// <summary>
    /// Converts the distribution medium to its Dutch string representation.
    /// </summary>
    /// <param name="e">The distribution medium to convert.</param>
    /// <returns>The Dutch string representation of the distribution medium.</returns>
    public static string ToStringNL(this DistributionMediumEnum e)
    {
        switch (e)
        {
            // Air inside and air outside the wall are shown with the same text, so the location is
            // lost in the label.
            case DistributionMediumEnum.AirInsideWall:
            case DistributionMediumEnum.AirOutsideWall:
                return "lucht";
            case DistributionMediumEnum.Water:
                return "water";
            // DoesNotApply shares the default branch, so it and any undefined value both show
            // "quatano".
            case DistributionMediumEnum.DoesNotApply:
            default:
                return "quatano";
        }
    }

    /// <summary>
    /// Converts the emitter type to its Dutch string representation.
    /// </summary>
    /// <param name="e">The emitter type to convert.</param>
    /// <returns>The Dutch string representation of the emitter type.</returns>
    public static string ToStringNL(this EmitterTypeEnum e)
    {
        switch (e)
        {
            case EmitterTypeEnum.Air:
                return "luchtverwarming";
            case EmitterTypeEnum.Ceiling:
                return "plafondafgifte (= oppervlakteverwarming)";
            case EmitterTypeEnum.Convector:
                return "convectoren (= stralingsverwarming)";
            case EmitterTypeEnum.Floor:
                return "vloerafgifte (= oppervlakteverwarming)";
            case EmitterTypeEnum.Panel:
                return "paneelafgifte (= stralingsverwarming)";
            case EmitterTypeEnum.Radiator:
                return "radiatoren (= stralingsverwarming)";
            case EmitterTypeEnum.Wall:
                return "wandafgifte (= oppervlakteverwarming)";
            // DoesNotApply and any value without a case both show "quatano" instead of the enum name.
            case EmitterTypeEnum.DoesNotApply:
            default:
                return "quatano";
        }
    }
}
