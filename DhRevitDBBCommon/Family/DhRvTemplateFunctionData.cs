/*
 * Classifies a placement message for Revit into a conversion function, a family template name, a
 * host placement mode and a category. The main constructor resolves the category from a name and
 * runs BepaalConversieTyperingFunc, which adjusts the message and hands off to
 * BepaalConversieFunctie. It then either clears the template for system families or applies an
 * override that ControleerTemplateOverride checks on disk. IsExtrusieVorm decides whether geometry
 * counts as lineform and steers several classification branches. Static helpers convert categories
 * and host modes to and from names and short codes. Classification writes back into the message's
 * category string and placement action.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhRevitDBBCommon.Family
{
    /// <summary>
    /// Holds the mutable results of a classification. Several properties are assigned only in some
    /// branches, so values left by initialisers or by an earlier run carry into later calls on the
    /// same instance.
    /// </summary>
    public class DhRvTemplateFunctionData
    {
        /// <summary>
        /// Current category. Changing it through the DhCategoryNaam property also refreshes the
        /// cached display name. GeefDhCategoryNaam reads it when it tests the None candidate at
        /// index 0.
        /// </summary>
        private DhCategoryBenamingen m_DhCategoryNaam;
        /// <summary>
        /// Backs Plaatsoptie_SOLRADEX_Lijnvormig. When true, IsExtrusieVorm treats staalwerk and
        /// plain extrusion messages as lineform before applying its exclusion checks.
        /// </summary>
        private bool m_IsLijnvormig;
        /// <summary>
        /// When true, the Generic Models branch keeps its earlier function, so the IFC class and
        /// placement action no longer refine it. IFCPILE also no longer turns a foundation into a
        /// pile.
        /// </summary>
        private bool m_FunctieIFCOnafhankelijk;
        /// <summary>
        /// Set to true only by the wall, floor, ceiling, roof, room and area branches. Nothing in
        /// this class sets it back to false, so it starts false and stays true once set.
        /// </summary>
        private bool m_IsSystemFamily;
        private bool m_IsKozijnModuleKozijn;
        /// <summary>
        /// Starts empty, not with the default template name; the main constructor relies on this
        /// when it compares the name before and after classification.
        /// </summary>
        private string m_FamilySjabloonNaam = string.Empty;
        private ConverteerFunctie m_ConversieFunctie = ConverteerFunctie.Algemeen;
        /// <summary>
        /// Starts as Unhosted. BepaalConversieFunctie does not reset it, so a branch that assigns
        /// no host mode keeps this value or one left by an earlier run. The Generic Models .rfa
        /// test checks for exactly this value.
        /// </summary>
        private HostedPlaatsingsWijze m_HostedPlaatsingsWijze = HostedPlaatsingsWijze.Unhosted;
        /// <summary>
        /// Fallback display name, which CategoryNaam returns only while the enum category yields no
        /// display name.
        /// </summary>
        private string m_CategoryNaam = string.Empty;
        private string mOmschrijving = string.Empty;

        /// <summary>
        /// Sets only the general function and the general model template; category, document and
        /// message data keep their initial values. With no document, ControleerTemplateOverride
        /// rejects every non-empty override.
        /// </summary>
        public DhRvTemplateFunctionData()
        {
            ConversieFunctie = ConverteerFunctie.Algemeen;
            FamilySjabloonNaam = "BCB Algemeen Model";
        }

        /// <summary>
        /// Classifies Bericht immediately. InvoerOk holds the result, and FamilySjabloonNaam ends
        /// empty for system families unless the conversion is 2D or a symbol placement. An override
        /// template replaces the computed one only when it exists for this document's Revit
        /// version. VanDialoogPlaatsingsnopties marks calls whose override is kept.
        /// </summary>
        public DhRvTemplateFunctionData(DhBerichtenService.DhBerichtPlaatsingNaarRevit Bericht, Autodesk.Revit.DB.Document ProjDoc, string overrideNaam, string RevitCategory, string Omschrijving, string BCBWizardKeuze, bool BCBPlaatsoptieSOLRADEXLijnvormig, bool VanDialoogPlaatsingsnopties = false)
        {
            InvoerOk = true;

            // Stored before classification because BepaalConversieFunctie checks the square pile
            // template file through it, and ControleerTemplateOverride needs it afterwards.
            ProjectDocument = ProjDoc;

            // Resolves the caller's category name, ignoring case: "floors" matches "Floors" and
            // yields DhFloors. An unknown name yields None, which changes nothing on a fresh
            // instance.
            DhCategoryBenamingen huidigeCatNaamSetting = GeefDhCategoryNaam(RevitCategory);

            // Setting the category first gives BepaalConversieTyperingFunc a fallback for when the
            // message carries no recognisable category of its own.
            DhCategoryNaam = huidigeCatNaamSetting;

            // WizardKeuze and the lineform option must be set before classification, because
            // IsExtrusieVorm reads both.
            WizardKeuze = BCBWizardKeuze;
            Plaatsoptie_SOLRADEX_Lijnvormig = BCBPlaatsoptieSOLRADEXLijnvormig;
            mOmschrijving = Omschrijving;

            // Maps this one override spelling onto the roof-coupled general model template name
            // used elsewhere in this class, so both spellings reach the same file check.
            if (overrideNaam == "BCB Algemeen dak gekoppeld")
            {
                overrideNaam = "BCB Algemeen Model dak gekoppeld";
            }

            // Captures the name before classification. In this constructor that is still the empty
            // initial value, because nothing above assigns a template.
            string tempFamSjabloonNaam = FamilySjabloonNaam;

            // Classification may rewrite Bericht.PlaatsingsActie and Bericht.RevitCategory.
            // BepaalConversieFunctie as written always returns true, so this branch is always
            // taken with the shown code.
            InvoerOk = BepaalConversieTyperingFunc(Bericht);
            if (InvoerOk)
            {
                // eerst bepalen wat de systeemFam is, immers FB etc wordt veelal op een systeemFamily gekeyd.
                if (IsSystemFamily && !Bericht.Is2DConversieGewenst && Bericht.PlaatsingsActie != DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSymbool)
                {
                    // System families have no template file, so the template is cleared and any
                    // override is ignored. This exit is skipped for 2D conversions and symbol
                    // placements, which still need a template.
                    FamilySjabloonNaam = string.Empty;
                    return;
                }
                // tempFamSjabloonNaam held the empty initial value, and classification always
                // leaves a non-empty name, so the two always differ here. As a result an override
                // survives only when VanDialoogPlaatsingsnopties is true.
                if (!VanDialoogPlaatsingsnopties && (tempFamSjabloonNaam != FamilySjabloonNaam))  // in dat geval wordt een gebruikersvoorkeur geforceerd
                {
                    overrideNaam = string.Empty;
                }
                string resultaat;
                // An empty override returns true with resultaat equal to the current name, so
                // nothing changes. A valid override replaces the name exactly as given, without
                // the .rft suffix added for the file check.
                if (ControleerTemplateOverride(overrideNaam, out resultaat) && FamilySjabloonNaam != resultaat)
                {
                    FamilySjabloonNaam = resultaat;
                }
            }
        }
        /// <summary>
        /// Static test on the message's 3D model: it returns true as soon as one vormvaste
        /// placement has a code whose first character is '&gt;'. It returns false for a null
        /// message, missing content, or when no such element exists. It reads geometry only and
        /// touches no instance state.
        /// </summary>
        public static bool IsDitEenBCBKozijn(DhBerichtenService.DhBerichtPlaatsingNaarRevit Bericht)
        {
            bool result = false;
            // The null-conditional chain makes a missing message, content, container or model
            // yield false instead of throwing.
            if (Bericht?.Inhoud?.Container?.Model3D != null)
            {
                foreach (DhGeometrie.DhGeElement element in Bericht.Inhoud.Container.Model3D)
                {
                    if (element is DhGeometrie.DhGe3DVormvastePlaatsing plaatsing)
                    {
                        string code = (plaatsing as DhGeometrie.DhGeModelPlaatsing).Code;
                        // IsNullOrEmpty guards code[0]. For example, code ">K1" sets true and
                        // stops the loop, while "K1" or an empty code is skipped.
                        if (!String.IsNullOrEmpty(code) && code[0] == '>')
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Assigning the current value does nothing; a new value also resets the cached display
        /// name.
        /// </summary>
        public DhCategoryBenamingen DhCategoryNaam
        {
            get
            {
                return m_DhCategoryNaam;
            }
            set
            {
                if(value != m_DhCategoryNaam)
                {
                    m_DhCategoryNaam = value;
                    // GeefCategoryNaam(None) resolves to the value just stored, so CategoryNaam
                    // follows the new category. Setting None stores an empty name.
                    CategoryNaam = GeefCategoryNaam(DhCategoryBenamingen.None);
                }
            }
        }

        public bool Plaatsoptie_SOLRADEX_Lijnvormig
        {
            get
            {
                return m_IsLijnvormig;
            }
            set
            {
                m_IsLijnvormig = value;
            }
        }

        /// <summary>
        /// Maps a category to its display name; passing None (the default) means "use the current
        /// category". It returns empty when both are None or when the value has no case below.
        /// GeefDhCategoryNaam compares against these strings, so editing one changes which input
        /// names resolve to that category.
        /// </summary>
        private string GeefCategoryNaam(DhCategoryBenamingen DhCatNaam = DhCategoryBenamingen.None)
        {
            string naam = string.Empty;
            if (DhCatNaam == DhCategoryBenamingen.None)
            {
                DhCatNaam = m_DhCategoryNaam;
            }
            // Still None means there is no current category either, so the empty name is returned.
            // In GeefDhCategoryNaam, index 0 then matches only an empty input.
            if (DhCatNaam == DhCategoryBenamingen.None)
            {
                return string.Empty;
            }
            switch (DhCatNaam)
            {
                case DhCategoryBenamingen.DhSweep:
                    naam = "DhSweep";
                    break;
                case DhCategoryBenamingen.DhDetail_Items:
                    naam = "Detail Items";
                    break;
                case DhCategoryBenamingen.DhWalls:
                    naam = "Walls";
                    break;
                case DhCategoryBenamingen.DhFloors:
                    naam = "Floors";
                    break;
                case DhCategoryBenamingen.DhCeilings:
                    naam = "Ceilings";
                    break;
                case DhCategoryBenamingen.DhRoofs:
                    naam = "Roofs";
                    break;
                case DhCategoryBenamingen.DhRooms:
                    naam = "Rooms";
                    break;
                case DhCategoryBenamingen.DhArea:
                    naam = "Area";
                    break;
                case DhCategoryBenamingen.DhWindows:
                    naam = "Windows";
                    break;
                case DhCategoryBenamingen.DhAudio_Visual_Devices:
                    naam = "Audio Visual Devices";
                    break;
                case DhCategoryBenamingen.DhCurtain_Systems:
                    naam = "Curtain Systems";
                    break;
                case DhCategoryBenamingen.DhDoors:
                    naam = "Doors";
                    break;
                case DhCategoryBenamingen.DhCable_Tray_Fittings:
                    naam = "Cable Tray Fittings";
                    break;
                case DhCategoryBenamingen.DhCasework:
                    naam = "Casework";
                    break;
                case DhCategoryBenamingen.DhCommunication_Devices:
                    naam = "Communication Devices:";
                    break;
                case DhCategoryBenamingen.DhConduit_Fittings:
                    naam = "Conduit Fittings";
                    break;
                case DhCategoryBenamingen.DhData_Devices:
                    naam = "Data Devices";
                    break;
                case DhCategoryBenamingen.DhDuct_Accessories:
                    naam = "Duct Accessories";
                    break;
                case DhCategoryBenamingen.DhDuct_Fittings:
                    naam = "Duct Fittings";
                    break;
                case DhCategoryBenamingen.DhDuct_Insulations:
                    naam = "Duct Insulations";
                    break;
                case DhCategoryBenamingen.DhDuct_Linings:
                    naam = "Duct Linings";
                    break;
                case DhCategoryBenamingen.DhDucts:
                    naam = "Ducts";
                    break;
                case DhCategoryBenamingen.DhLighting_Devices:
                    naam = "Lighting Devices";
                    break;
                case DhCategoryBenamingen.DhLighting_Fixtures:
                    naam = "Lighting Fixtures";
                    break;
                case DhCategoryBenamingen.DhGeneric_Models:
                    naam = "Generic Models";
                    break;
                case DhCategoryBenamingen.DhElectrical_Fixtures:
                    naam = "Electrical Fixtures";
                    break;
                case DhCategoryBenamingen.DhFurniture:
                    naam = "Furniture";
                    break;
                case DhCategoryBenamingen.DhGeneric_Models_WPB:
                    naam = "Generic Models WPB";
                    break;
                case DhCategoryBenamingen.DhSite:
                    naam = "Site";
                    break;
                case DhCategoryBenamingen.DhStairs:
                    naam = "Stairs";
                    break;
                case DhCategoryBenamingen.DhStructural_Beam_Systems:
                    naam = "Structural Beam Systems";
                    break;
                case DhCategoryBenamingen.DhColumns:
                    naam = "Columns";
                    break;
                case DhCategoryBenamingen.DhStructural_Columns:
                    naam = "Structural Columns";
                    break;
                case DhCategoryBenamingen.DhStructural_Foundations:
                    naam = "Structural Foundations";
                    break;
                case DhCategoryBenamingen.DhStructural_Framing:
                    naam = "Structural Framing";
                    break;
                case DhCategoryBenamingen.DhTopography:
                    naam = "Topography";
                    break;
                case DhCategoryBenamingen.DhPipe_Accessories:
                    naam = "Pipe Accessories";
                    break;
                case DhCategoryBenamingen.DhConduits:
                    naam = "Conduits";
                    break;
                case DhCategoryBenamingen.DhCurtain_Panels:
                    naam = "Curtain Panels";
                    break;
                case DhCategoryBenamingen.DhCurtain_Wall_Mullions:
                    naam = "Curtain Wall Mullions";
                    break;
                case DhCategoryBenamingen.DhFurniture_Systems:
                    naam = "Furniture Systems";
                    break;
                case DhCategoryBenamingen.DhAir_Terminals:
                    naam = "Air Terminals";
                    break;
                case DhCategoryBenamingen.DhAreas:
                    naam = "Areas";
                    break;
                case DhCategoryBenamingen.DhCable_Trays:
                    naam = "Cable Trays";
                    break;
                case DhCategoryBenamingen.DhEntourage:
                    naam = "Entourage";
                    break;
                case DhCategoryBenamingen.DhDuct_Placeholders:
                    naam = "Duct Placeholders";
                    break;
                case DhCategoryBenamingen.DhElectrical_Equipment:
                    naam = "Electrical Equipment";
                    break;
                case DhCategoryBenamingen.DhFire_Protection:
                    naam = "Fire Protection";
                    break;
                case DhCategoryBenamingen.DhFire_Alarm_Devices:
                    naam = "Fire Alarm Devices";
                    break;
                case DhCategoryBenamingen.DhFlex_Ducts:
                    naam = "Flex Ducts";
                    break;
                case DhCategoryBenamingen.DhHardscape:
                    naam = "Hardscape";
                    break;
                case DhCategoryBenamingen.DhHVAC_Zones:
                    naam = "HVAC Zones";
                    break;
                case DhCategoryBenamingen.DhSpaces:
                    naam = "Spaces";
                    break;
                case DhCategoryBenamingen.DhSpecialty_Equipment:
                    naam = "Specialty Equipment";
                    break;
                case DhCategoryBenamingen.DhSprinklers:
                    naam = "Sprinklers";
                    break;
                case DhCategoryBenamingen.DhLines:
                    naam = "Lines";
                    break;
                case DhCategoryBenamingen.DhMass:
                    naam = "Mass";
                    break;
                case DhCategoryBenamingen.DhMechanical_Equipment:
                    naam = "Mechanical Equipment";
                    break;
                case DhCategoryBenamingen.DhMedical_Equipment:
                    naam = "Medical Equipment";
                    break;
                case DhCategoryBenamingen.DhNurse_Call_Devices:
                    naam = "Nurse Call Devices";
                    break;
                case DhCategoryBenamingen.DhParking:
                    naam = "Parking";
                    break;
                case DhCategoryBenamingen.DhParts:
                    naam = "Parts";
                    break;
                case DhCategoryBenamingen.DhPipe_Fittings:
                    naam = "Pipe Fittings";
                    break;
                case DhCategoryBenamingen.DhPipe_Insulations:
                    naam = "Pipe Insulations";
                    break;
                case DhCategoryBenamingen.DhPipe_Placeholders:
                    naam = "Pipe Placeholders";
                    break;
                case DhCategoryBenamingen.DhPipes:
                    naam = "Pipes";
                    break;
                case DhCategoryBenamingen.DhPlanting:
                    naam = "Planting";
                    break;
                case DhCategoryBenamingen.DhPlumbing_Fixtures:
                    naam = "Plumbing Fixtures";
                    break;
                case DhCategoryBenamingen.DhRailings:
                    naam = "Railings";
                    break;
                case DhCategoryBenamingen.DhRamps:
                    naam = "Ramps";
                    break;
                case DhCategoryBenamingen.DhRaster_Images:
                    naam = "Raster Images";
                    break;
                case DhCategoryBenamingen.DhRoads:
                    naam = "Roads";
                    break;
                case DhCategoryBenamingen.DhSecurity_Devices:
                    naam = "Security Devices";
                    break;
                case DhCategoryBenamingen.DhShaft_Openings:
                    naam = "Shaft Openings";
                    break;
                case DhCategoryBenamingen.DhStructural_Connections:
                    naam = "Structural Connections";
                    break;
                case DhCategoryBenamingen.DhStructural_Area_Reinforcement:
                    naam = "Structural Area Reinforcement";
                    break;
                case DhCategoryBenamingen.DhStructural_Path_Reinforcement:
                    naam = "Structural Path Reinforcement";
                    break;
                case DhCategoryBenamingen.DhStructural_Rebar:
                    naam = "Structural Rebar";
                    break;
                case DhCategoryBenamingen.DhStructural_Stiffeners:
                    naam = "Structural Stiffeners";
                    break;
                case DhCategoryBenamingen.DhStructural_Trusses:
                    naam = "Structural Trusses";
                    break;
                case DhCategoryBenamingen.DhTelephone_Devices:
                    naam = "Telephone_Devices";
                    break;
                case DhCategoryBenamingen.DhWires:
                    naam = "Wires";
                    break;
            }
            return naam;
        }

        /// <summary>
        /// Display name of the category. The getter prefers the name derived from the enum and
        /// caches it, so a value stored through the private setter is visible only while the enum
        /// category yields no name.
        /// </summary>
        public string CategoryNaam
        {
            get
            {
                string naam = GeefCategoryNaam(DhCategoryBenamingen.None);
                // Overwrites any stored name whenever the enum yields one. For example, with
                // DhWalls set, assigning "Rooms" still reads back as "Walls".
                if (!string.IsNullOrEmpty(naam))
                {
                    m_CategoryNaam = naam;
                }
                return m_CategoryNaam;
            }
            private set
            {
                m_CategoryNaam = value;
            }
        }

        /// <summary>
        /// Finds the category whose display name equals Naam, ignoring case under the current
        /// culture. It returns None for null or unmatched names. Index 0 is None, whose display
        /// name is the current category's, so the current category's name is tested first and
        /// mapped back to that category.
        /// </summary>
        public DhCategoryBenamingen GeefDhCategoryNaam(string Naam)
        {
            DhCategoryBenamingen result = DhCategoryBenamingen.None;
            // Walks every integer from 0 to DhWires, so the search depends on the enum values
            // having no gaps and DhWires being the highest. A value added above DhWires is never
            // found.
            for (int index = 0; index <= (int)DhCategoryBenamingen.DhWires; index++)
            {
                DhCategoryBenamingen kandidaat = (DhCategoryBenamingen)index;
                if (GeefCategoryNaam(kandidaat).Equals(Naam, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Reachable only at index 0, where a match means Naam equals the current
                    // category's name, or is empty when there is none. In that case the current
                    // category is returned instead of None; for example, with current DhDoors,
                    // Naam "doors" gives DhDoors.
                    if (m_DhCategoryNaam != kandidaat && kandidaat == DhCategoryBenamingen.None)
                    {
                        kandidaat = m_DhCategoryNaam;
                    }
                    result = kandidaat;
                    break;
                }
            }
            return result;
        }

        public ConverteerFunctie ConversieFunctie
        {
            get
            {
                // Reading Terrein converts it to Vloer and stores that, so callers never see
                // Terrein and later reads return Vloer too.
                if (m_ConversieFunctie == ConverteerFunctie.Terrein)
                {
                    m_ConversieFunctie = ConverteerFunctie.Vloer;
                }
                return m_ConversieFunctie;
            }
            set
            {
                m_ConversieFunctie = value;
            }
        }
        /// <summary>
        /// Only this class assigns the template name. The main constructor can leave it empty for
        /// system families; otherwise classification keeps it non-empty.
        /// </summary>
        public string FamilySjabloonNaam
        {
            get { return m_FamilySjabloonNaam; }
            private set
            {
                m_FamilySjabloonNaam = value;
            }
        }

        public bool IsSystemFamily
        {
            get
            {
                return m_IsSystemFamily;
            }
            private set
            {
                m_IsSystemFamily = value;
            }
        }

        /// <summary>
        /// Plain flag with no logic in this class; classification neither reads nor writes it.
        /// </summary>
        public bool IsKozijnModuleKozijn
        {
            get { return m_IsKozijnModuleKozijn; }
            set { m_IsKozijnModuleKozijn = value; }
        }

        /// <summary>
        /// Host mode chosen by classification. The public setter lets callers set it beforehand,
        /// which matters because Generic Models with an .rfa file switch to work-plane based only
        /// while this is still Unhosted.
        /// </summary>
        public HostedPlaatsingsWijze HostedPlaatsing
        {
            get
            {
                return m_HostedPlaatsingsWijze;
            }
            set
            {
                m_HostedPlaatsingsWijze = value;
            }
        }
        /// <summary>
        /// Returns the short code for a host mode. Aliases share values, so Vrijplaatsing also
        /// gives "UN". None, Invalid, gebruikTemplate and every value from 17 upward give an empty
        /// string.
        /// </summary>
        public static string CodeHostedPlaatsing(HostedPlaatsingsWijze hostedwijze)
        {
            string result = string.Empty;
            switch (hostedwijze)
            {
                case HostedPlaatsingsWijze.None:
                    result = string.Empty;
                    break;
                case HostedPlaatsingsWijze.Unhosted:
                    result = "UN";
                    break;
                case HostedPlaatsingsWijze.AdaptiveComponent:
                    result = "AC";
                    break;
                case HostedPlaatsingsWijze.CeilingBased:
                    result = "CB";
                    break;
                case HostedPlaatsingsWijze.FaceBased:
                    result = "FB";
                    break;
                case HostedPlaatsingsWijze.FloorBased:
                    result = "FLB";
                    break;
                case HostedPlaatsingsWijze.LevelBased:
                    result = "LB";
                    break;
                case HostedPlaatsingsWijze.LineBased:
                    result = "LIB";
                    break;
                case HostedPlaatsingsWijze.PatternBased:
                    result = "PB";
                    break;
                case HostedPlaatsingsWijze.RoofBased:
                    result = "RB";
                    break;
                case HostedPlaatsingsWijze.TwoLevelBased:
                    result = "TLB";
                    break;
                case HostedPlaatsingsWijze.WallBased:
                    result = "WB";
                    break;
                case HostedPlaatsingsWijze.MultiCategory:
                    result = "MC";
                    break;
                case HostedPlaatsingsWijze.ByCategory:
                    result = "BC";
                    break;
                case HostedPlaatsingsWijze.WorkplaneBased:
                    result = "WPB";
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// Parses a short host code, the reverse of CodeHostedPlaatsing, after dropping one leading
        /// underscore: "_WB" gives WallBased, and both "UH" and "UN" give Unhosted. Matching is
        /// case-sensitive. No case handles "BC", so ByCategory comes only from the default branch
        /// when FamilyCategory starts with "TAG" or "_TAG"; any other unknown code gives Invalid. A
        /// null hostedcode throws, because StartsWith is called on it.
        /// </summary>
        public static HostedPlaatsingsWijze GetHostedWijze(string hostedcode, string FamilyCategory)
        {
            HostedPlaatsingsWijze result = HostedPlaatsingsWijze.None;
            if (hostedcode.StartsWith("_"))
            {
                hostedcode = hostedcode.Remove(0, 1);
            }
            switch (hostedcode)
            {
                // An empty code, including a lone underscore after stripping, means None rather
                // than Invalid.
                case "":
                    result = HostedPlaatsingsWijze.None;
                    break;
                case "UN":
                    result = HostedPlaatsingsWijze.Unhosted;
                    break;
                case "UH":
                    result = HostedPlaatsingsWijze.Unhosted;
                    break;
                case "AC":
                    result = HostedPlaatsingsWijze.AdaptiveComponent;
                    break;
                case "CB":
                    result = HostedPlaatsingsWijze.CeilingBased;
                    break;
                case "FB":
                    result = HostedPlaatsingsWijze.FaceBased;
                    break;
                case "FLB":
                    result = HostedPlaatsingsWijze.FloorBased;
                    break;
                case "LB":
                    result = HostedPlaatsingsWijze.LevelBased;
                    break;
                case "LIB":
                    result = HostedPlaatsingsWijze.LineBased;
                    break;
                case "PB":
                    result = HostedPlaatsingsWijze.PatternBased;
                    break;
                case "RB":
                    result = HostedPlaatsingsWijze.RoofBased;
                    break;
                case "TLB":
                    result = HostedPlaatsingsWijze.TwoLevelBased;
                    break;
                case "WB":
                    result = HostedPlaatsingsWijze.WallBased;
                    break;
                case "WPB":
                    result = HostedPlaatsingsWijze.WorkplaneBased;
                    break;
                case "MC":
                    result = HostedPlaatsingsWijze.MultiCategory;
                    break;
                default:
                    // FamilyCategory is read only here, for unknown codes. For example, code "XX"
                    // with category "TAG_Deur" gives ByCategory, while with "Walls" it gives
                    // Invalid.
                    if (FamilyCategory.StartsWith("TAG")||FamilyCategory.StartsWith("_TAG"))
                    {
                        result = HostedPlaatsingsWijze.ByCategory;
                    }
                    else
                    {
                        result = HostedPlaatsingsWijze.Invalid;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Read-only description, set by the main constructor and overwritten from the message by
        /// BepaalConversieTyperingFunc.
        /// </summary>
        public string Omschrijving
        {
            get { return mOmschrijving; }
        }
        string m_WizardKeuze = string.Empty;
        /// <summary>
        /// Wizard choice supplied by the caller. IsExtrusieVorm compares it with "balustrade"
        /// exactly, case included.
        /// </summary>
        public string WizardKeuze
        {
            get
            {
                return m_WizardKeuze;
            }
            set
            {
                m_WizardKeuze = value;
            }
        }
        /// <summary>
        /// Checks that a template file exists at the configured base path plus \Revit\&lt;version
        /// number&gt;\Family Templates\ plus the name. It returns false for an empty name, a null
        /// or no longer valid document, or a missing file.
        /// </summary>
        public static bool FamilySjabloonBestaat(Autodesk.Revit.DB.Document ProjectDocument, string familysjabloon)
        {
            if (string.IsNullOrEmpty(familysjabloon) || ProjectDocument == null || !ProjectDocument.IsValidObject)
            {
                return false;
            }
            // The version folder comes from the document's application, so the same name can exist
            // for one Revit version and be missing for another.
            string sjabloonPad = System.IO.Path.Combine((LorsaLin.DhConfiguratie.GeefDigiHuisPad() + "\\Revit\\" + ProjectDocument.Application.VersionNumber + "\\Family Templates\\"), familysjabloon);
            // Appends .rft only when the name has no extension at all: "BCB Kolom" becomes "BCB
            // Kolom.rft", while a name already ending in .rft is used as is.
            if (string.IsNullOrEmpty(System.IO.Path.GetExtension(familysjabloon)))
            {
                sjabloonPad += ".rft";
            }
            if (!System.IO.File.Exists(sjabloonPad))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Hier wordt gecontroleerd of er een voorkeur is ingevuld tot override van het sjabloon.
        /// </summary>
        public bool ControleerTemplateOverride(string mogelijkeOverrideNaam, out string resultaatString)
        {
            // Sets the out value to the current name first, so the caller can assign it whatever
            // the return value is.
            resultaatString = FamilySjabloonNaam;
            if (string.IsNullOrEmpty(mogelijkeOverrideNaam))
            {
                // er is geen override, hoef dus niks te controleren
                return true;
            }
            // Detail functions never take an override; returning false keeps the detail component
            // template.
            if (ConversieFunctie == ConverteerFunctie.Detail)
            {
                return false;
            }
            string gevraagdeNaam = mogelijkeOverrideNaam;
            // Case-insensitive test, so a name containing ".rft" or ".RFT" anywhere is left
            // unchanged.
            if (!gevraagdeNaam.ToLower().Contains(".rft"))
            {
                gevraagdeNaam += ".rft";
            }

            // The file check needs ProjectDocument; without a valid document, every non-empty
            // override fails here.
            if (!FamilySjabloonBestaat(ProjectDocument, gevraagdeNaam))
            {
                return false;
            }
            // Returns the override exactly as the caller wrote it, without the suffix that was
            // added for the file check.
            resultaatString = mogelijkeOverrideNaam;
            return true;
        }

        /// <summary>
        /// Document used only for template file checks. The main constructor sets it; otherwise it
        /// stays null.
        /// </summary>
        Autodesk.Revit.DB.Document ProjectDocument { get; set; }

        /// <summary>
        /// Result of classification in the main constructor; the public setter lets callers change
        /// it too.
        /// </summary>
        public bool InvoerOk { get; set; }

        public bool FunctieIFCOnafhankelijk
        {
            get
            {
                return m_FunctieIFCOnafhankelijk;
            }
            set
            {
                m_FunctieIFCOnafhankelijk = value;
            }
        }


        /// <summary>
        /// Prepares a message for BepaalConversieFunctie. It resolves the message's category,
        /// falling back to the current one, resets function and template to the general model,
        /// copies layer, description and free directions, and may promote the placement action. A
        /// null message leaves the layer empty, the directions empty and the action ExtrusieGeom,
        /// so only the current category drives the result.
        /// </summary>
        public bool BepaalConversieTyperingFunc(DhBerichtenService.DhBerichtPlaatsingNaarRevit bericht)
        {
            DhCategoryBenamingen RevitCategory = DhCategoryBenamingen.None;
            if (bericht != null)
            {
                RevitCategory = GeefDhCategoryNaam(bericht.RevitCategory);
            }
            // A recognised message category replaces the current one, which also refreshes
            // CategoryNaam.
            if (RevitCategory != DhCategoryBenamingen.None)
            {
                DhCategoryNaam = RevitCategory;
            }
            // With an unrecognised message category, the current one is used. For example, a
            // message with category "" after the constructor set DhRoofs still classifies as a
            // roof.
            if ((RevitCategory == DhCategoryBenamingen.None) && (DhCategoryNaam != DhCategoryBenamingen.None))
            {
                RevitCategory = DhCategoryNaam;
            }
            // Reset before the message is read, so on this path BepaalConversieFunctie captures
            // "BCB Algemeen Model" as its template from before the call.
            ConversieFunctie = ConverteerFunctie.Algemeen;

            FamilySjabloonNaam = "BCB Algemeen Model";
            string tempPlaatsingsLaag = string.Empty;
            // An empty direction set is the default when there is no message or no container;
            // IsExtrusieVorm then sees zero free directions.
            DhGeometrie.DhGeRichtingen richtingen = new DhGeometrie.DhGeRichtingen();
            DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie revitActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom;

            if (bericht != null)
            {
                // This goes through the private setter, but the getter prefers the enum name, so
                // the IFC fallbacks below take effect only when no category is set. For example,
                // IFCSPACE with no category then reads back as "Rooms".
                CategoryNaam = bericht.RevitCategory;
                if (string.IsNullOrEmpty(CategoryNaam))
                {
                    if (bericht.IFCKlasse == "IFCSPACE")
                    {
                        CategoryNaam = "Rooms";
                    }
                    else if (bericht.IFCKlasse == "IFCZONE")
                    {
                        CategoryNaam = "Area";
                    }
                }
                tempPlaatsingsLaag = bericht.PlaatsingsLaag;
                mOmschrijving = bericht.Omschrijving;
                // bericht.Inhoud is read without a check here; only its container may be null.
                if (bericht.Inhoud.Container != null)
                {
                    richtingen = bericht.Inhoud.Container.GeefVrijheidsRichtingen();
                }

                revitActie = bericht.PlaatsingsActie;
                {
                    // Only plain extrusions of walls, ceilings, floors and roofs are candidates.
                    // When CYMELIA.DataExtractor.IsVlakVormigePlaatsingVoorSchil accepts the
                    // container, the message's own action becomes the system-family action. The
                    // caller then sees that changed action, and so does IsExtrusieVorm.
                    if (revitActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom)
                    {
                        switch (RevitCategory)
                        {
                            case DhCategoryBenamingen.DhWalls:
                            case DhCategoryBenamingen.DhCeilings:
                            case DhCategoryBenamingen.DhFloors:
                            case DhCategoryBenamingen.DhRoofs:
                                if (bericht.Inhoud.Container != null)
                                {
                                    if(CYMELIA.DataExtractor.IsVlakVormigePlaatsingVoorSchil(bericht.Inhoud.Container))
                                    {
                                        bericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSysFamily;
                                        revitActie = bericht.PlaatsingsActie;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            // Passes the local category and the possibly promoted action. IsExtrusieVorm later
            // reads the action from the message itself, which matches here because both were
            // updated together.
            return BepaalConversieFunctie(RevitCategory, tempPlaatsingsLaag, richtingen, bericht, revitActie);
        }

        /// <summary>
        /// Core decision table. From category, layer, free directions, message and action, it sets
        /// ConversieFunctie, FamilySjabloonNaam, HostedPlaatsing and IsSystemFamily, and may
        /// rewrite Bericht.RevitCategory. The parameter DhCategoryNaam hides the property of the
        /// same name, so every use and assignment inside refers to the parameter and the stored
        /// category never changes. It always returns true. Several branches read Bericht fields
        /// without a null check.
        /// </summary>
        public bool BepaalConversieFunctie(DhCategoryBenamingen DhCategoryNaam, string PlaatsingLaag, DhGeometrie.DhGeRichtingen VrijheidsRichtingen, DhBerichtenService.DhBerichtPlaatsingNaarRevit Bericht, DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom)

        {
            bool result = true;
            // Template name from before this call. The detail-line step at the end uses it to tell
            // whether a lineform template was already chosen.
            string orgineleFamSjabloon = FamilySjabloonNaam;

            // de eigenlijke instanntiatie van de conversietyperingsfuncties zorgt ervoor dat FSN wordt gezet.

            string ifcInvoerKlasse = string.Empty;
            if (Bericht != null)
            {
                ifcInvoerKlasse = Bericht.IFCKlasse;
            }

            bool IsAnnotSymbool = false;

            // controleren welke actie ervoor heeft gezorgd dat we hier terecht zijn gekomen;
            IsAnnotSymbool = (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsAnnotatie);
            // An annotation action starts as a symbol. Branches below may overwrite
            // ConversieFunctie, but IsAnnotSymbool stays true and forces the annotation template
            // after the switch.
            if (IsAnnotSymbool)
            {
                ConversieFunctie = ConverteerFunctie.Symbool;
            }
            else
            {
                ConversieFunctie = ConverteerFunctie.Algemeen;
            }

            // Covers direct calls that start with an empty name, such as after a system family
            // cleared it. From BepaalConversieTyperingFunc, the name is already the default.
            if (string.IsNullOrEmpty(FamilySjabloonNaam))
            {
                FamilySjabloonNaam = "BCB Algemeen Model";
            }

            string modelomschr;
            // Generic models may be redirected by keynote before the switch. Because the parameter
            // changes, the switch then takes the Planting or Entourage branch, and the message
            // category is rewritten to match.
            if ((DhCategoryNaam == DhCategoryBenamingen.DhGeneric_Models) && (Bericht != null))
            {
                // KeyNote is lowercased, so the tests below are effectively case-insensitive; it
                // must not be null on this path.
                modelomschr = Bericht.KeyNote.ToLower();
                if (ifcInvoerKlasse == "IFCANNOTATION")
                {
                    if (modelomschr.Equals("boom") || modelomschr.Equals("planten en bomen"))
                    {
                        DhCategoryNaam = DhCategoryBenamingen.DhPlanting;
                        Bericht.RevitCategory = "Planting";
                    }
                    else if (modelomschr.Equals("voertuig") || modelomschr.Contains("persoon") || modelomschr.Contains("kind") || modelomschr.Contains("vrouw") || modelomschr.Contains("man") || modelomschr.Contains("mens") || modelomschr.Contains("dier"))
                    {
                        // These are substring tests, so any keynote containing one of the words,
                        // such as "kinderwagen" containing "kind", counts as entourage. The plant
                        // test above needs an exact match.
                        DhCategoryNaam = DhCategoryBenamingen.DhEntourage;
                        Bericht.RevitCategory = "Entourage";
                    }
                }
                else if (ifcInvoerKlasse == "IFCBUILDINGELEMENTPROXY")
                {
                    // For building element proxies, only the exact keynote "voertuig" is
                    // redirected.
                    if (modelomschr.Equals("voertuig"))
                    {
                        DhCategoryNaam = DhCategoryBenamingen.DhEntourage;
                        Bericht.RevitCategory = "Entourage";
                    }
                }
            }
            // Branches that assign no template leave the one present before the switch. Branches
            // that assign no host mode keep the earlier HostedPlaatsing.
            switch (DhCategoryNaam)
            {
                // Sweeps become lineform general models on a work plane; the template stays as it
                // was.
                case DhCategoryBenamingen.DhSweep:
                    ConversieFunctie = ConverteerFunctie.AlgemeenLijnvormig;
                    HostedPlaatsing = HostedPlaatsingsWijze.WorkplaneBased;
                    break;
                // Detail items always use the detail component template, and
                // ControleerTemplateOverride refuses overrides for this function.
                case DhCategoryBenamingen.DhDetail_Items:
                    ConversieFunctie = ConverteerFunctie.Detail;
                    FamilySjabloonNaam = "BCB Detail Component";
                    break;
                // Walls, floors, ceilings and roofs become system families only for the
                // system-family action, which BepaalConversieTyperingFunc may have set. Any other
                // action leaves function and template as they were before the switch.
                case DhCategoryBenamingen.DhWalls:
                    if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSysFamily)
                    {
                        // "Wall"
                        ConversieFunctie = ConverteerFunctie.Wand;
                        IsSystemFamily = true;
                    }
                    break;
                case DhCategoryBenamingen.DhFloors:
                    if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSysFamily)
                    {
                        // "Floor"
                        ConversieFunctie = ConverteerFunctie.Vloer;
                        IsSystemFamily = true;
                    }
                    break;
                case DhCategoryBenamingen.DhCeilings:
                    if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSysFamily)
                    {
                        // "Ceiling"
                        ConversieFunctie = ConverteerFunctie.Plafond;
                        IsSystemFamily = true;
                    }
                    break;
                case DhCategoryBenamingen.DhRoofs:
                    if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSysFamily)
                    {
                        // "Roof"
                        ConversieFunctie = ConverteerFunctie.Dak;
                        IsSystemFamily = true;
                    }
                    break;
                // Rooms and areas are system families for every action, so the main constructor
                // clears their template unless the conversion is 2D or a symbol placement.
                case DhCategoryBenamingen.DhRooms:
                    ConversieFunctie = ConverteerFunctie.Ruimte;
                    IsSystemFamily = true;
                    break;
                case DhCategoryBenamingen.DhArea:
                    ConversieFunctie = ConverteerFunctie.Oppervlak;
                    IsSystemFamily = true;
                    break;
                // Windows start with the wall-hosted window template; the layer name can turn them
                // into roof openings or wandluik placements.
                case DhCategoryBenamingen.DhWindows:
                    ConversieFunctie = ConverteerFunctie.Kozijn;
                    FamilySjabloonNaam = "BCB Kozijn";
                    HostedPlaatsing = HostedPlaatsingsWijze.WallBased;
                    string laag = PlaatsingLaag;
                    if (!string.IsNullOrEmpty(laag))
                    {
                        // Takes the part before the first dot. For example, layer "37.10" gives
                        // "37", which parses to 37, while "34.2" gives 34 and goes on to the
                        // wandluik test.
                        string lagenaam = laag.ToUpper().Split('.')[0];
                        int laagnummer;
                        if (int.TryParse(lagenaam, out laagnummer) && 37 == laagnummer)
                        {
                            ConversieFunctie = ConverteerFunctie.DakOpening;
                            HostedPlaatsing = HostedPlaatsingsWijze.RoofBased;
                            FamilySjabloonNaam = "BCB Algemeen Model dak gekoppeld";
                            // Reads Bericht directly. A description containing "daklicht rond", in
                            // any case, selects the round variant of the roof-coupled template.
                            if (Bericht.Omschrijving.ToLower().Contains("daklicht rond"))
                            {
                                FamilySjabloonNaam = "BCB Algemeen Model dak gekoppeld-Rond";
                            }
                        }
                        else
                        {
                            // check voor wandluiken; die vallen op laag 34
                            if (Bericht != null)
                            {
                                // The keynote must equal "wandluik" or the description must start
                                // with it, ignoring case; the host mode stays WallBased.
                                string keynote = Bericht.KeyNote.ToLower();
                                string omschrijving = Bericht.Omschrijving.ToLower();
                                if (keynote.Equals("wandluik") || omschrijving.StartsWith("wandluik"))
                                {
                                    FamilySjabloonNaam = "BCB Algemeen Model wand gekoppeld";
                                    ConversieFunctie = ConverteerFunctie.WandOpening;
                                }
                            }
                        }
                    }
                    break;
                case DhCategoryBenamingen.DhDoors:
                    ConversieFunctie = ConverteerFunctie.Deur;
                    FamilySjabloonNaam = "BCB Deur 3D";
                    HostedPlaatsing = HostedPlaatsingsWijze.WallBased;
                    break;
                // Curtain systems reuse the door function and template but keep the earlier host
                // mode.
                case DhCategoryBenamingen.DhCurtain_Systems:
                    ConversieFunctie = ConverteerFunctie.Deur;
                    FamilySjabloonNaam = "BCB Deur 3D";
                    break;
                // Cable tray fittings share the casework template; a later detail-line action
                // turns it into "BCB Casework-Keukenblok".
                case DhCategoryBenamingen.DhCable_Tray_Fittings:
                case DhCategoryBenamingen.DhCasework:
                    ConversieFunctie = ConverteerFunctie.Algemeen;
                    FamilySjabloonNaam = "BCB Casework";
                    HostedPlaatsing = HostedPlaatsingsWijze.WorkplaneBased;
                    break;
                // Generic models are refined by action and IFC class in a fixed order, and the
                // first matching test wins. For example, an IFCBEAM with the staalwerk action is
                // decided only by IsExtrusieVorm.
                case DhCategoryBenamingen.DhGeneric_Models:
                    // IFC-independent functions keep the function set before the switch and the
                    // default template.
                    if (m_FunctieIFCOnafhankelijk)
                    {
                        break;
                    }
                    if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsStaalwerk)
                    {
                        // bij staalwerk zelf weer controleren of we niet in het geval van een ligger terechtkomen.
                        if (IsExtrusieVorm(Bericht, VrijheidsRichtingen))
                        {
                            ConversieFunctie = ConverteerFunctie.Ligger;
                        }
                    }
                    else if (ifcInvoerKlasse == "IFCBEAM")
                    {
                        // Beams and columns found in this branch change only the function; the
                        // template stays the general model.
                        ConversieFunctie = ConverteerFunctie.Ligger;
                    }
                    else if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsStructurelFamily)
                    {
                        // "Column"
                        ConversieFunctie = ConverteerFunctie.Kolom;
                    }
                    else if (ifcInvoerKlasse == "IFCCOLUMN")
                    {
                        // "Column"
                        ConversieFunctie = ConverteerFunctie.Kolom;
                    }
                    else if (Bericht != null && !string.IsNullOrEmpty(Bericht.RfaBestandsnaam) && HostedPlaatsing == HostedPlaatsingsWijze.Unhosted)
                    {
                        // A message whose .rfa file name is exactly this block file, ignoring case
                        // and folder, moves to a work plane. Any other non-empty .rfa on an
                        // unhosted placement still ends the chain without change, so the IFC class
                        // tests below are skipped.
                        if (System.IO.Path.GetFileName(Bericht.RfaBestandsnaam).Equals("BCB Algemene Vorm-Blok.rfa", StringComparison.InvariantCultureIgnoreCase))
                        {
                            HostedPlaatsing = HostedPlaatsingsWijze.WorkplaneBased;
                        }
                    }
                    else if (ifcInvoerKlasse == "IFCRAILING" || ifcInvoerKlasse == "IFCMEMBER" || ifcInvoerKlasse == "IFCCOVERING" || ifcInvoerKlasse == "IFCBUILDINGELEMENTPROXY")
                    {
                        // Railings, members, coverings and proxies become mitred lineform strips
                        // on a work plane when IsExtrusieVorm agrees; otherwise they stay general
                        // models.
                        if (IsExtrusieVorm(Bericht, VrijheidsRichtingen))
                        {
                            ConversieFunctie = ConverteerFunctie.Strook;
                            FamilySjabloonNaam = "BCB Algemeen Model Lijnvormig HoekVerdraaiing Verstek";
                            HostedPlaatsing = HostedPlaatsingsWijze.WorkplaneBased;
                        }
                    }
                    else if ((PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom) && (ifcInvoerKlasse == "IFCPLATE"))
                    {
                        // Plates placed as plain extrusions keep the general template but move to
                        // a work plane.
                        HostedPlaatsing = HostedPlaatsingsWijze.WorkplaneBased;
                    }
                    break;
                // Electrical fixtures start as shape-with-symbol. Soort and Omschrijving are
                // tested case-sensitively and must not be null when Bericht is given.
                case DhCategoryBenamingen.DhElectrical_Fixtures:
                    ConversieFunctie = ConverteerFunctie.VormMetSymbool;
                    bool unhosted = true;
                    if (Bericht != null)
                    {
                        // "BCB Electra", unhosted, is chosen when Soort contains
                        // "lichtaansluitpunt", or when both fields contain "contactdoos" and the
                        // description lacks "wand". Every other fixture, and a null Bericht, gets
                        // the wall-coupled template and WallBased.
                        if (Bericht.Soort.Contains("lichtaansluitpunt"))
                        {
                            unhosted = false;
                        }
                        else if (Bericht.Soort.Contains("contactdoos") && Bericht.Omschrijving.Contains("contactdoos") && !Bericht.Omschrijving.Contains("wand"))
                        {
                            unhosted = false;
                        }
                    }
                    if (unhosted)
                    {
                        FamilySjabloonNaam = "BCB Electra Wand gekoppeld";
                        HostedPlaatsing = HostedPlaatsingsWijze.WallBased;
                    }
                    else
                    {
                        FamilySjabloonNaam = "BCB Electra";
                        HostedPlaatsing = HostedPlaatsingsWijze.Unhosted;
                    }
                    // Recomputed with the same test as at the start, so annotation placement still
                    // ends as Symbool after VormMetSymbool was assigned.
                    IsAnnotSymbool = (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsAnnotatie);
                    if (IsAnnotSymbool)
                    {
                        ConversieFunctie = ConverteerFunctie.Symbool;
                    }
                    break;
                case DhCategoryBenamingen.DhFurniture:
                    FamilySjabloonNaam = "BCB Meubilair";
                    break;
                case DhCategoryBenamingen.DhGeneric_Models_WPB:
                    FamilySjabloonNaam = "BCB Algemeen Model WPB";
                    HostedPlaatsing = HostedPlaatsingsWijze.WorkplaneBased;
                    break;
                case DhCategoryBenamingen.DhSite:
                    FamilySjabloonNaam = "BCB Perceel";
                    break;

                // Beam systems and columns get a fixed function and template whatever the action,
                // unless annotation, detail-line or symbol handling after the switch overrides
                // them.
                case DhCategoryBenamingen.DhStructural_Beam_Systems:
                    ConversieFunctie = ConverteerFunctie.Ligger;
                    FamilySjabloonNaam = "BCB Ligger";
                    break;
                case DhCategoryBenamingen.DhColumns:
                case DhCategoryBenamingen.DhStructural_Columns:
                    ConversieFunctie = ConverteerFunctie.Kolom;
                    FamilySjabloonNaam = "BCB Kolom";
                    break;
                // Piles need IFCPILE, IFC-dependent functions and no symbol. Other foundations
                // become beams when the container has any free direction, and otherwise get the
                // plain foundation template.
                case DhCategoryBenamingen.DhStructural_Foundations:
                    if (ifcInvoerKlasse == "IFCPILE" && !m_FunctieIFCOnafhankelijk && ConversieFunctie != ConverteerFunctie.Symbool)
                    {
                        ConversieFunctie = ConverteerFunctie.Kolom;
                        FamilySjabloonNaam = "BCB Funderingspaal";
                        // The square pile template is used only when its file exists for this
                        // document's Revit version.
                        if ((Bericht.Omschrijving.ToLower().Contains("vierkant")) && (FamilySjabloonBestaat(ProjectDocument, "BCB Funderingspaal-Vierkant.rft")))
                        {
                            FamilySjabloonNaam = "BCB Funderingspaal-Vierkant";
                        }
                    }
                    else if (VrijheidsRichtingen.Count > 0)
                    {
                        // Ligger without a template change, so the foundation keeps the template
                        // from before, normally the general model.
                        ConversieFunctie = ConverteerFunctie.Ligger;
                    }
                    else
                    {
                        FamilySjabloonNaam = "BCB Fundering";
                    }
                    break;
                // Structural framing follows the action: a structural family gives a column,
                // staalwerk and detail line give a beam, and anything else gives a general model.
                case DhCategoryBenamingen.DhStructural_Framing:
                    if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsStructurelFamily)
                    {
                        ConversieFunctie = ConverteerFunctie.Kolom;
                        FamilySjabloonNaam = "BCB Kolom";
                    }
                    else if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsStaalwerk)
                    {
                        ConversieFunctie = ConverteerFunctie.Ligger;
                        FamilySjabloonNaam = "BCB Ligger";
                    }
                    else if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsDetailLijn)
                    {
                        ConversieFunctie = ConverteerFunctie.Ligger;
                        FamilySjabloonNaam = "BCB Ligger";
                    }
                    else
                    {
                        ConversieFunctie = ConverteerFunctie.Algemeen;
                    }
                    break;
                case DhCategoryBenamingen.DhTopography:
                    FamilySjabloonNaam = "BCB Perceel";
                    break;
                case DhCategoryBenamingen.DhPipe_Accessories:
                    FamilySjabloonNaam = "BCB Mechanisch Onderdeel";
                    break;
                case DhCategoryBenamingen.DhRailings:
                    // Railings always end up work-plane based; the IsExtrusieVorm result only
                    // chooses between mitred strip and general model.
                    if (!IsExtrusieVorm(Bericht, VrijheidsRichtingen))
                    {
                        ConversieFunctie = ConverteerFunctie.Algemeen;
                        FamilySjabloonNaam = "BCB Algemeen Model";
                    }
                    else
                    {
                        ConversieFunctie = ConverteerFunctie.Strook;
                        FamilySjabloonNaam = "BCB Algemeen Model Lijnvormig HoekVerdraaiing Verstek";
                    }
                    HostedPlaatsing = HostedPlaatsingsWijze.WorkplaneBased;
                    break;
                case DhCategoryBenamingen.DhEntourage:
                    ConversieFunctie = ConverteerFunctie.Algemeen;
                    // Dereferences Bericht, so entourage needs a message. The category string is
                    // written back into the message, and switches to Detail Items for a symbol
                    // placement.
                    Bericht.RevitCategory = "Entourage";
                    FamilySjabloonNaam = "BCB Entourage";
                    if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSymbool)
                    {
                        FamilySjabloonNaam = "BCB Detail Component";
                        ConversieFunctie = ConverteerFunctie.Detail;
                        Bericht.RevitCategory = "Detail Items";
                    }
                    break;
                // Annotation gives Symbool, and a symbol placement gives Detail, whose template is
                // set by the symbol step after the switch. Any other action gets the equipment
                // template on a work plane.
                case DhCategoryBenamingen.DhSpecialty_Equipment:
                    IsAnnotSymbool = (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsAnnotatie);
                    if (IsAnnotSymbool)
                    {
                        ConversieFunctie = ConverteerFunctie.Symbool;
                    }
                    else if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSymbool)
                    {
                        ConversieFunctie = ConverteerFunctie.Detail;
                    }
                    else
                    {
                        ConversieFunctie = ConverteerFunctie.Algemeen;
                        FamilySjabloonNaam = "BCB Apparatuur";
                        HostedPlaatsing = HostedPlaatsingsWijze.WorkplaneBased;
                    }
                    break;
                // Same pattern as entourage with the planting template; this branch also needs a
                // non-null Bericht.
                case DhCategoryBenamingen.DhPlanting:
                    ConversieFunctie = ConverteerFunctie.Algemeen;
                    FamilySjabloonNaam = "BCB Beplanting";
                    Bericht.RevitCategory = "Planting";
                    if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSymbool)
                    {
                        FamilySjabloonNaam = "BCB Detail Component";
                        ConversieFunctie = ConverteerFunctie.Detail;
                        Bericht.RevitCategory = "Detail Items";
                    }
                    break;
                case DhCategoryBenamingen.DhCommunication_Devices:
                case DhCategoryBenamingen.DhConduit_Fittings:
                case DhCategoryBenamingen.DhData_Devices:
                case DhCategoryBenamingen.DhDuct_Accessories:
                case DhCategoryBenamingen.DhDuct_Fittings:
                case DhCategoryBenamingen.DhDuct_Insulations:
                case DhCategoryBenamingen.DhDuct_Linings:
                case DhCategoryBenamingen.DhDucts:
                case DhCategoryBenamingen.DhLighting_Devices:
                case DhCategoryBenamingen.DhLighting_Fixtures:
                case DhCategoryBenamingen.DhStairs:
                case DhCategoryBenamingen.DhConduits:
                case DhCategoryBenamingen.DhCurtain_Panels:
                case DhCategoryBenamingen.DhCurtain_Wall_Mullions:
                case DhCategoryBenamingen.DhFurniture_Systems:
                case DhCategoryBenamingen.DhAir_Terminals:
                case DhCategoryBenamingen.DhAreas:
                case DhCategoryBenamingen.DhCable_Trays:
                case DhCategoryBenamingen.DhDuct_Placeholders:
                case DhCategoryBenamingen.DhElectrical_Equipment:
                case DhCategoryBenamingen.DhFire_Alarm_Devices:
                case DhCategoryBenamingen.DhFlex_Ducts:
                case DhCategoryBenamingen.DhHVAC_Zones:
                case DhCategoryBenamingen.DhSpaces:
                case DhCategoryBenamingen.DhSprinklers:
                case DhCategoryBenamingen.DhLines:
                case DhCategoryBenamingen.DhMass:
                case DhCategoryBenamingen.DhMechanical_Equipment:
                case DhCategoryBenamingen.DhNurse_Call_Devices:
                case DhCategoryBenamingen.DhParking:
                case DhCategoryBenamingen.DhParts:
                case DhCategoryBenamingen.DhPipe_Fittings:
                case DhCategoryBenamingen.DhPipe_Insulations:
                case DhCategoryBenamingen.DhPipe_Placeholders:
                case DhCategoryBenamingen.DhPipes:
                    // These categories keep the function and template set before the switch, and
                    // unlike the default group they get no lineform strip check.
                    break;
                case DhCategoryBenamingen.DhRoads:
                case DhCategoryBenamingen.DhAudio_Visual_Devices:
                case DhCategoryBenamingen.DhHardscape:
                case DhCategoryBenamingen.DhFire_Protection:
                case DhCategoryBenamingen.DhMedical_Equipment:
                case DhCategoryBenamingen.DhPlumbing_Fixtures:
                case DhCategoryBenamingen.DhRamps:
                case DhCategoryBenamingen.DhRaster_Images:
                case DhCategoryBenamingen.DhSecurity_Devices:
                case DhCategoryBenamingen.DhShaft_Openings:
                case DhCategoryBenamingen.DhStructural_Connections:
                case DhCategoryBenamingen.DhStructural_Area_Reinforcement:
                case DhCategoryBenamingen.DhStructural_Path_Reinforcement:
                case DhCategoryBenamingen.DhStructural_Rebar:
                case DhCategoryBenamingen.DhStructural_Stiffeners:
                case DhCategoryBenamingen.DhStructural_Trusses:
                case DhCategoryBenamingen.DhTelephone_Devices:
                case DhCategoryBenamingen.DhWires:
                // The listed categories, None and any value not handled above share this group.
                // They get the general model, a symbol when placed as annotation or as a symbol of
                // an IFCANNOTATION, and a mitred lineform strip when still general and
                // IsExtrusieVorm agrees.
                default:
                    // default is Generic Model
                    ConversieFunctie = ConverteerFunctie.Algemeen;
                    IsAnnotSymbool = false;
                    if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsAnnotatie)
                    {
                        IsAnnotSymbool = true;
                    }
                    else if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSymbool && ifcInvoerKlasse == "IFCANNOTATION")
                    {
                        IsAnnotSymbool = true;
                    }
                    if (IsAnnotSymbool)
                    {
                        ConversieFunctie = ConverteerFunctie.Symbool;
                    }
                    // Only general, non-symbol results are tested for lineform, so an annotation
                    // never becomes a strip.
                    if (ConversieFunctie == ConverteerFunctie.Algemeen && IsExtrusieVorm(Bericht, VrijheidsRichtingen))
                    {
                        ConversieFunctie = ConverteerFunctie.Strook;
                        FamilySjabloonNaam = "BCB Algemeen Model Lijnvormig HoekVerdraaiing Verstek";
                    }
                    break;
            }
            // Annotation overrides every branch above: it sets the generic annotation template,
            // the message category "Generic Annotations" when a message exists, and no host.
            if (IsAnnotSymbool)
            {
                FamilySjabloonNaam = "BCB Algemene Annotatie";
                if (Bericht != null)
                {
                    Bericht.RevitCategory = "Generic Annotations";
                }
                HostedPlaatsing = HostedPlaatsingsWijze.Unhosted;
            }
            if (!IsAnnotSymbool)
            {
                // Detail-line placement always ends as a strip. A function other than the general
                // one, such as beam or column, keeps a template already named as lineform or gets
                // the plain lineform template.
                if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsDetailLijn && ConversieFunctie != ConverteerFunctie.Algemeen)
                {
                    ConversieFunctie = ConverteerFunctie.Strook;
                    if (!FamilySjabloonNaam.StartsWith("BCB Algemeen Model Lijnvormig"))
                    {
                        FamilySjabloonNaam = "BCB Algemeen Model Lijnvormig";
                    }
                    HostedPlaatsing = HostedPlaatsingsWijze.WorkplaneBased;
                }
                else if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsDetailLijn)
                {
                    ConversieFunctie = ConverteerFunctie.Strook;
                    // For general results, the template changes only when the name before the call
                    // was not already lineform. From BepaalConversieTyperingFunc that name is the
                    // default, so the change always applies there. Casework becomes the Keukenblok
                    // casework template; everything else gets the HoekVerdraaiing lineform
                    // template.
                    if (!orgineleFamSjabloon.Contains("BCB Algemeen Model Lijnvormig"))
                    {
                        if (FamilySjabloonNaam.ToLower().Contains("casework"))
                        {
                            FamilySjabloonNaam = "BCB Casework-Keukenblok";
                        }
                        else
                        {
                            FamilySjabloonNaam = "BCB Algemeen Model Lijnvormig HoekVerdraaiing";
                        }
                        HostedPlaatsing = HostedPlaatsingsWijze.WorkplaneBased;
                    }
                }
                else if (PlaatsingsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSymbool)
                {
                    // A symbol placement that did not become an annotation turns into a detail
                    // component under Detail Items; Bericht must be set here.
                    ConversieFunctie = ConverteerFunctie.Detail;
                    Bericht.RevitCategory = "Detail Items";
                    FamilySjabloonNaam = "BCB Detail Component";
                }
            }
            return result;
        }
        /// <summary>
        /// Decides whether a message is treated as lineform. The answer uses the message's own
        /// placement action, which can differ from the action passed to BepaalConversieFunctie on
        /// direct calls. It returns false for a null message and for any action other than
        /// staalwerk, plain extrusion and detail line.
        /// </summary>
        public bool IsExtrusieVorm(DhBerichtenService.DhBerichtPlaatsingNaarRevit Bericht, DhGeometrie.DhGeRichtingen VrijheidsRichtingen)
        {

            bool isExtrusie = false;
            if (Bericht == null)
            {
                return isExtrusie;
            }

            // Lineform when the SOLRADEX lineform option is set or the container has any free
            // direction. Rounded corner lintels sent as IFCBEAM also count.
            bool isLijnvormig = (Plaatsoptie_SOLRADEX_Lijnvormig) || ((VrijheidsRichtingen.Count > 0));
            if (!isLijnvormig)
            {
                // The description test here is case-sensitive, unlike the Soort tests below.
                isLijnvormig = (Bericht.IFCKlasse == "IFCBEAM") && (Bericht.Omschrijving.Contains("hoeklatei afgerond"));
            }
            // The action is read from the message, not taken as a parameter. The system-family
            // action set by BepaalConversieTyperingFunc matches none of the branches below, so it
            // yields false.
            DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie plaatsActie = Bericht.PlaatsingsActie;
            if (plaatsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsStaalwerk)
            {
                StringComparison sc = StringComparison.CurrentCulture;
                sc = StringComparison.CurrentCultureIgnoreCase;
                isExtrusie = isLijnvormig;

                // A lintel is excluded only when the description, tested case-sensitively, names
                // one of three variants and Soort equals one of four lintel kinds, ignoring case.
                // For example, "staltonlatei" with Soort "zelfdragende vuilwerk latei" gives false
                // even with free directions.
                if ((Bericht.Omschrijving.Contains("met opleggingen") || Bericht.Omschrijving.Contains("latei neuslatei met waterhol") || Bericht.Omschrijving.Contains("staltonlatei")) && (Bericht.Soort.Equals("samenwerkende schoonwerk latei", sc) || Bericht.Soort.Equals("zelfdragende schoonwerk latei", sc) || Bericht.Soort.Equals("samenwerkende vuilwerk latei", sc) || Bericht.Soort.Equals("zelfdragende vuilwerk latei", sc)))
                {
                    isExtrusie = false;
                }
            }
            else if (plaatsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom)
            {
                StringComparison sc = StringComparison.CurrentCulture;
                sc = StringComparison.CurrentCultureIgnoreCase;

                isExtrusie = isLijnvormig;
                // Thresholds and screens drop out only when both a description keyword and an
                // exact Soort match agree.
                if (Bericht.Omschrijving.Contains("neuten") || Bericht.Omschrijving.Contains("screen"))
                {
                    if (Bericht.Soort.Equals("schuifdeurdorpel", sc) || Bericht.Soort.Equals("buitendeurdorpel", sc) || Bericht.Soort.Equals("screen", sc))
                    {
                        isExtrusie = false;
                    }
                }
                if (isExtrusie)
                {
                    // An exact "balustrade" wizard choice always excludes extrusion.
                    if (WizardKeuze == "balustrade")
                    {
                        isExtrusie = false;
                    }
                }
                if (isExtrusie)
                {
                    string omschr = Bericht.Omschrijving.ToLower();
                    string keynote = Bericht.KeyNote.ToLower();
                    string merk = Bericht.Merk.ToLower();

                    // The category is looked up from the message string rather than the switch
                    // category, so only messages that name Generic Models or Railings get the
                    // extra exclusions below.
                    DhCategoryBenamingen rvtCatNaam = GeefDhCategoryNaam(Bericht.RevitCategory);
                    if (rvtCatNaam == DhCategoryBenamingen.DhGeneric_Models)
                    {
                        if (omschr.Contains("zonnerooster"))
                        {
                            isExtrusie = false;
                        }
                        else if (omschr.Contains("zonwering"))
                        {
                            isExtrusie = false;
                        }
                        else if ((keynote.Contains("kantplank") && merk.Contains("dewin")) || (keynote.Contains("kantplank") && merk.Contains("vebo")))
                        {
                            // Kantplank keynotes are excluded only when Merk, lowercased, contains
                            // one of two specific brand substrings.
                            isExtrusie = false;
                        }
                    }
                    else if (rvtCatNaam == DhCategoryBenamingen.DhRailings)
                    {
                        // Named railing types, matched in the lowercased description, are excluded
                        // outright.
                        if (omschr.Contains("balustrade variabel") || omschr.Contains("glasbalustrade e-serie") || omschr.Contains("glasbalustrade s-serie") || omschr.Contains("glasbalustrade n-serie") || omschr.Contains("muurbevestiger"))
                        {
                            isExtrusie = false;
                        }
                        if (isExtrusie && Bericht?.Inhoud?.Container?.AfbeeldDefinities != null)
                        {
                            // Lineform railings need between 1 and 16 display definitions: 5 keeps
                            // true, while 0 or 17 gives false. A null list skips this test and
                            // keeps true.
                            isExtrusie = Bericht.Inhoud.Container.AfbeeldDefinities.Count < 17;
                            if (isExtrusie)
                            {
                                isExtrusie = Bericht.Inhoud.Container.AfbeeldDefinities.Count > 0;
                            }
                        }
                    }
                }
            }
            else if (plaatsActie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsDetailLijn)
            {
                // na wijziging naar lijnvormig model BCB wordt detaillijn uitsluitend ingezet voor lijnvormige plaatsing.
                isExtrusie = true;
            }
            return isExtrusie;
        }

        /// <summary>
        /// Conversion functions chosen by classification. The first block has distinct values 0 to
        /// 21; the later names either alias those values or continue from 22.
        /// </summary>
        public enum ConverteerFunctie
        {
            None = 0,
            Algemeen = 1,
            Wand = 2,
            Dak = 3,
            Vloer = 4,
            /// <summary>
            /// Never returned by the ConversieFunctie getter, which converts it to Vloer.
            /// </summary>
            Terrein = 5,
            Plafond = 6,
            Deur = 7,
            Kozijn = 8,
            DakOpening = 9,
            WandOpening = 10,
            Kolom = 11,
            Ligger = 12,
            Strook = 13,
            VormMetSymbool = 14,
            Symbool = 15,
            Detail = 16,
            AlgemeenLijnvormig = 17,
            Lift = 18,
            Ruimte = 19,
            Oppervlak = 20,
            End = 21,
            // the names 118-120 use for the functions above
            Generiek = Algemeen, CreateGenericModel = Algemeen, MaakWand = Wand, CreateWall = Wand, isgFamAlgemeenMuur = Wand,
            /// <summary>
            /// Aliases share the value of their target, so they compare equal to it and no switch
            /// can tell them apart. Enum.ToString may return any of the names for a shared value.
            /// </summary>
            MaakDak = Dak, CreateRoof = Dak, MaakVloer = Vloer, CreateFloor = Vloer, isgFamAlgemeenVloer = Vloer,
            MaakToposolid = Terrein, CreateToposolid = Terrein, MaakPlafond = Plafond, CreateCeiling = Plafond, MaakDeur = Deur,
            MaakKozijn = Kozijn, MaakDakOpening = DakOpening, MaakWandOpening = WandOpening, MaakKolom = Kolom, MaakLigger = Ligger,
            MaakVormMetSymbool = VormMetSymbool, MaakSymbool = Symbool, MaakDetail = Detail, MaakAlgemeenLijnvormig = AlgemeenLijnvormig,
            // and the functions only they name
            AlgemeenHelling = 22, AlgemeenTopoVlak, ConFamilyLijnPlaatsing2DAnnotatie, ConFamilyPlaatsing2DBalk, ConFamilyPlaatsing2DKolom,
            /// <summary>
            /// Values count up by one from AlgemeenHelling = 22, so these names lie above End (21)
            /// and RFA_Rookkanaal_Generiek is 39.
            /// </summary>
            ConFamilyPlaatsing3DGeneriek, CreateRevitFamilie, DrafthulpPositie, FamilieGeometryFromRftGeometry, IsHekwerk, IsTussenschot,
            NaarBeginData, NaarFamilyData, OpeningFamily, SweepFamilyMaken, ToonDialogDikteEnZwaartepunt, ToonDialogVrijTekenen,
            RFA_Rookkanaal_Generiek,
        }

        /// <summary>
        /// Categories handled by this class. Values run without gaps from 0 to 82, which
        /// GeefDhCategoryNaam relies on when it loops over integers. Their order here differs from
        /// the case order in GeefCategoryNaam; the lookup does not depend on it.
        /// </summary>
        public enum DhCategoryBenamingen
        {
            None = 0,
            DhSweep = 1,
            DhDetail_Items = 2,
            DhWalls = 3,
            DhFloors = 4,
            DhCeilings = 5,
            DhRoofs = 6,
            DhRooms = 7,
            DhArea = 8,
            DhWindows = 9,
            DhCurtain_Systems = 10,
            DhDoors = 11,
            DhAudio_Visual_Devices = 12,
            DhCable_Tray_Fittings = 13,
            DhCasework = 14,
            DhCommunication_Devices = 15,
            DhConduit_Fittings = 16,
            DhData_Devices = 17,
            DhDuct_Accessories = 18,
            DhDuct_Fittings = 19,
            DhDuct_Insulations = 20,
            DhDuct_Linings = 21,
            DhDucts = 22,
            DhFire_Protection = 23,
            DhLighting_Devices = 24,
            DhLighting_Fixtures = 25,
            DhGeneric_Models = 26,
            DhHardscape = 27,
            DhElectrical_Fixtures = 28,
            DhFurniture = 29,
            DhGeneric_Models_WPB = 30,
            DhSite = 31,
            DhStairs = 32,
            DhStructural_Beam_Systems = 33,
            DhColumns = 34,
            DhStructural_Columns = 35,
            DhStructural_Foundations = 36,
            DhStructural_Framing = 37,
            DhTopography = 38,
            DhPipe_Accessories = 39,
            DhConduits = 40,
            DhCurtain_Panels = 41,
            DhCurtain_Wall_Mullions = 42,
            DhFurniture_Systems = 43,
            DhAir_Terminals = 44,
            DhAreas = 45,
            DhCable_Trays = 46,
            DhEntourage = 47,
            DhDuct_Placeholders = 48,
            DhElectrical_Equipment = 49,
            DhFire_Alarm_Devices = 50,
            DhFlex_Ducts = 51,
            DhHVAC_Zones = 52,
            DhSpaces = 53,
            DhSpecialty_Equipment = 54,
            DhSprinklers = 55,
            DhLines = 56,
            DhMass = 57,
            DhMechanical_Equipment = 58,
            DhMedical_Equipment = 59,
            DhNurse_Call_Devices = 60,
            DhParking = 61,
            DhParts = 62,
            DhPipe_Fittings = 63,
            DhPipe_Insulations = 64,
            DhPipe_Placeholders = 65,
            DhPipes = 66,
            DhPlanting = 67,
            DhPlumbing_Fixtures = 68,
            DhRailings = 69,
            DhRamps = 70,
            DhRaster_Images = 71,
            DhRoads = 72,
            DhSecurity_Devices = 73,
            DhShaft_Openings = 74,
            DhStructural_Connections = 75,
            DhStructural_Area_Reinforcement = 76,
            DhStructural_Path_Reinforcement = 77,
            DhStructural_Rebar = 78,
            DhStructural_Stiffeners = 79,
            DhStructural_Trusses = 80,
            DhTelephone_Devices = 81,
            /// <summary>
            /// Must stay the highest value, because GeefDhCategoryNaam uses it as its loop bound.
            /// </summary>
            DhWires = 82,
        }

        /// <summary>
        /// Host placement modes. Invalid is 0 and therefore the default value of the type; None is
        /// a separate value that maps to and from an empty code.
        /// </summary>
        public enum HostedPlaatsingsWijze
        {
            Invalid = 0,
            None = 1,
            Unhosted = 2,
            WorkplaneBased = 3,
            FaceBased = 4,
            CeilingBased = 5,
            FloorBased = 6,
            RoofBased = 7,
            WallBased = 8,
            AdaptiveComponent = 9,
            TwoLevelBased = 10,
            LevelBased = 11,
            LineBased = 12,
            PatternBased = 13,
            MultiCategory = 14,
            ByCategory = 15,
            /// <summary>
            /// Aliases such as this one share a value and cannot be told apart at run time;
            /// CodeHostedPlaatsing treats them like their targets.
            /// </summary>
            Vrijplaatsing = Unhosted,
            /// <summary>
            /// Has no code in either direction: CodeHostedPlaatsing returns empty for it, and
            /// GetHostedWijze never produces it.
            /// </summary>
            gebruikTemplate = 16,
            // the names 118-120 use for the ways above
            Onbekend = Invalid, none = None, NietGehost = Unhosted, NietHosted = Unhosted, geenHost = Unhosted, Standalone = Unhosted,
            OpWerkvlak = WorkplaneBased, WerkvlakGebaseerd = WorkplaneBased, workplane = WorkplaneBased, Face = FaceBased, OpElement = FaceBased,
            /// <summary>
            /// Vloer and Wand here are host modes (FloorBased and WallBased), unrelated to the
            /// ConverteerFunctie members of the same names, which have other values.
            /// </summary>
            plafondHost = CeilingBased, floorBased = FloorBased, Vloer = FloorBased, Wand = WallBased, Wall = WallBased, wandHost = WallBased,
            WandGehost = WallBased, WallKozijn = WallBased, Lijnvormig = LineBased, LijnVormigeFamily = LineBased,
            // and the ways only they name
            VlakOfLineair = 17, Dialoog = 18, FullHosted = 19, Host = 20, Muursweep = 21, Daklijst = 22, enkelLagen = 23,
            /// <summary>
            /// Explicitly numbered 17 to 28; none of these has a short code.
            /// </summary>
            Indirecte_heterogeen = 24, Van_de_Wand = 25, Van_de_Wand_en_Dak = 26, OP_de_Wand = 27, OP_het_Dak = 28,
            // the names 116 uses (a family without host and not on a work plane is a flat wall placement), and its profiles and railings
            PlatteWandPlaatsing = Unhosted, GebaseerdPlatteWand = WorkplaneBased, Plafond = CeilingBased, Dakvlak = RoofBased,
            /// <summary>
            /// Profiel and Railing take 29 and 30; like every value from 16 upward, they give an
            /// empty code.
            /// </summary>
            FaceBasedFamilietype = FaceBased, MulticategorieTag = MultiCategory, CategorieTag = ByCategory, Profiel = 29, Railing = 30,
        }
    }
}
