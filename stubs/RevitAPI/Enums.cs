// Stand-in for the Revit API's enumerations of built-in categories, parameters and parameter groups
// (Autodesk.Revit.DB), with the members the add-ins name, and the parameter types and groups of the newer
// ForgeTypeId form.
using System;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        /// <summary>
        /// Values here count up from -2009000 in declaration order, so they are not the integer ids
        /// Revit assigns to these categories (in Revit, OST_Walls is -2000011); only the names
        /// match.
        /// </summary>
        OST_Areas = -2009000,
        OST_Callouts, OST_Casework, OST_Ceilings, OST_Columns, OST_Cornices, OST_CurtainGrids, OST_CurtainWallMullions,
        OST_CurtainWallPanels, OST_DetailComponents, OST_Dimensions, OST_DoorTags, OST_Doors, OST_EdgeSlab, OST_Fascia,
        OST_Floors, OST_Furniture, OST_GenericAnnotation, OST_GenericModel, OST_Grids, OST_Gutter, OST_IOSDetailGroups,
        OST_IOSModelGroups, OST_LegendComponents, OST_Levels, OST_Lines, OST_Mass, OST_Materials,
        OST_MechanicalEquipment, OST_PlumbingFixtures, OST_ProjectInformation, OST_RailingHandRail, OST_Ramps,
        OST_Reveals, OST_Roofs, OST_Rooms, OST_Sections, OST_Stairs, OST_StairsRailing, OST_StairsStringerCarriage,
        OST_StructuralFoundation, OST_StructuralFraming, OST_TextNotes, OST_TitleBlocks, OST_Viewers, OST_Viewport,
        OST_Viewports, OST_Views, OST_Walls, OST_WindowTags, OST_Windows
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        /// <summary>
        /// Apart from the explicitly set members, values count up in declaration order and do not
        /// match the integer ids Revit gives these parameters, so raw numbers from a real model
        /// will not map onto these names.
        /// </summary>
        ALL_MODEL_DESCRIPTION = -1009000,
        ALL_MODEL_FAMILY_NAME, ALL_MODEL_INSTANCE_COMMENTS, ALL_MODEL_MANUFACTURER, ALL_MODEL_MARK, ALL_MODEL_MATERIAL, ALL_MODEL_MODEL,
        ALL_MODEL_TYPE_COMMENTS, ALL_MODEL_TYPE_MARK, ALL_MODEL_URL, ASSET_DESCRIPTION, COMMON_IFC_EXPORT_ENTITY,
        COMMON_IFC_PREDEF_TYPE, DATUM_PLANE_DEFINES_ORIGIN, DATUM_VOLUME_OF_INTEREST, DESIGN_OPTION_SET_PRIMARY,
        DIM_TICK_MARK, DOOR_NUMBER, DOOR_OPERATION_TYPE, DOOR_WIDTH, DPART_OVERRIDE_FLAG_SECTION, ELEMENT_IS_CUTTING,
        ELEM_PARTITION_PARAM, ELEM_TYPE_PARAM, FAMILY_ALLOW_CUT_WITH_VOIDS, FAMILY_ALWAYS_CUT_WITH_VOID,
        FAMILY_ALWAYS_VERTICAL, FAMILY_ASYMMETRIC_PART_FLIP_VERT_FROM_CLOSED_LEFT_RIGHT, FAMILY_HEIGHT_PARAM,
        FAMILY_HOSTING_BEHAVIOR, FAMILY_LEVEL_PARAM, FAMILY_NAME_PARAM, FAMILY_ROUGH_HEIGHT_PARAM,
        FAMILY_ROUGH_WIDTH_PARAM, FAMILY_SHARED, FAMILY_STRUCT_MATERIAL_TYPE, FAMILY_WIDTH_PARAM,
        FAMILY_WORK_PLANE_BASED, FAM_SHOW_IN_PLAN_VIEWS, FASCIA_PROFILE, FLOOR_ATTR_THICKNESS_PARAM,
        FLOOR_HEIGHTABOVELEVEL_PARAM, FUNCTION_PARAM, GENERIC_NON_PLANAR, GENERIC_PROFILE, GEOM_VISIBILITY_PARAM,
        HANDRAIL_BALUSTER_PREFIX_LENGTH, HANDRAIL_BALUSTER_PRIORITY_ELEM_ID, HANDRAIL_BALUSTER_SNAP_LENGTH,
        HOST_AREA_COMPUTED, ID_PARAM, INSTANCE_FREE_HOST_OFFSET_PARAM, INSTANCE_SILL_HEIGHT_PARAM, IS_VISIBLE_PARAM,
        KEYNOTE_PARAM, LEADER_ARROWHEAD, LEGEND_COMPONENT, LEVEL_IS_BUILDING_STORY, LEVEL_OFFSET_PARAM, LEVEL_PARAM,
        LINEAR_DIM_LINE_TICK_PEN, MATERIAL_ID_PARAM, MODEL_OR_SYMBOL, OPTION_SET_ID, PHASE_CREATED, PROPERTY_SET_CLASS,
        RAILING_RAIL_ALIGNMENT_PARAM, RAILING_RAIL_INSTALLATION_SECTION_PARAM, RAILING_RAIL_JUSTIFICATION_PARAM,
        RAILING_RAIL_LATERAL_OFFSET_PARAM, RAILING_RAIL_PROFILE_PARAM, RBS_PIPE_SYSTEM_TYPE_PARAM,
        ROOF_ATTR_THICKNESS_PARAM, ROOF_LEVEL_OFFSET_PARAM, ROOM_AREA, ROOM_HEIGHT, ROOM_NAME, ROOM_NUMBER,
        ROOM_VOLUME, SHEET_SCALE, SLAB_EDGE_PROFILE, STAIRS_STRINGER_UNDERSIDE_FINISH, STRUCTURAL_MATERIAL_PARAM,
        STRUCTURAL_MATERIAL_TYPE_PARAM, STRUCTURAL_SECTION_SHAPE, SWEEP_FLIP_PROFILE_MANUAL, SWEEP_MATERIAL,
        SWEEP_PROFILE_SYMBOL, SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM, SYMBOL_FAMILY_NAME_PARAM, TEXT_FONT, UNIFORMAT_CODE,
        VERTICAL_ASSOCIATION, VIEWER_DETAIL_NUMBER, VIEWER_SHEET_NUMBER, VIEWPORT_DETAIL_NUMBER, VIEWPORT_SHEET_NAME,
        VIEWPORT_SHEET_NUMBER, VIEW_DESCRIPTION, VIEW_DETAIL_LEVEL_TRANSITION_VALUE, VIEW_NAME, VIEW_PHASE,
        VIEW_REFERENCING_DETAIL, VIEW_REFERENCING_SHEET, VIEW_TEMPLATE, VIEW_TEMPLATE_FOR_INSTANCE,
        WALL_ATTR_ROOM_BOUNDING, WALL_ATTR_WIDTH_PARAM, WALL_BASE_CONSTRAINT, WALL_BASE_OFFSET, WALL_HEIGHT_TYPE,
        WALL_KEY_REF_PARAM, WALL_TOP_IS_ATTACHED, WALL_TOP_OFFSET, WALL_USER_HEIGHT_PARAM = -1001105, WINDOW_HAND_FLIPPED,
        WINDOW_HEIGHT, WINDOW_TYPE_ID, WINDOW_WIDTH, PROFILE_FAMILY_TYPE_ID, IFC_EXPORT_ELEMENT_TYPE_AS
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1,
        PG_ADSK_MODEL_PROPERTIES, PG_ANALYSIS_RESULTS, PG_ANALYTICAL_PROPERTIES, PG_AREA, PG_CONSTRAINTS,
        PG_CONSTRUCTION, PG_DATA, PG_ELECTRICAL, PG_ELECTRICAL_LIGHTING, PG_ENERGY_ANALYSIS, PG_FIRE_PROTECTION,
        PG_GENERAL, PG_GEOMETRY, PG_IDENTITY_DATA, PG_IFC, PG_MATERIALS, PG_MECHANICAL, PG_MECHANICAL_AIRFLOW,
        PG_PLUMBING, PG_STRUCTURAL, PG_STRUCTURAL_ANALYSIS, PG_TEXT, PG_VISIBILITY
    }

    public enum WallLocationLine { WallCenterline, CoreCenterline, FinishFaceExterior, FinishFaceInterior, CoreExterior, CoreInterior }
    public enum ParameterType { Invalid, Text, Integer, Number, Length, Area, Volume, Angle, URL, Material, YesNo, Slope, FamilyType }

    public static class GroupTypeId
    {
        /// <summary>
        /// In Revit, GroupTypeId properties return schema-style identifiers under
        /// autodesk.parameter.group; in this stub the TypeId is just the enum member name, such as
        /// PG_CONSTRAINTS, and each property read builds a new ForgeTypeId.
        /// </summary>
        static ForgeTypeId G(BuiltInParameterGroup g) => new ForgeTypeId(g.ToString());
        /// <summary>
        /// This has no public Revit counterpart: it maps a stub id back by parsing its TypeId as an
        /// enum name, giving INVALID for a null id or an unknown string.
        /// </summary>
        internal static BuiltInParameterGroup Naar(ForgeTypeId f) => Enum.TryParse(f?.TypeId, out BuiltInParameterGroup g) ? g : BuiltInParameterGroup.INVALID;
        public static ForgeTypeId AdskModelProperties => G(BuiltInParameterGroup.PG_ADSK_MODEL_PROPERTIES);
        public static ForgeTypeId AnalysisResults => G(BuiltInParameterGroup.PG_ANALYSIS_RESULTS);
        public static ForgeTypeId AnalyticalProperties => G(BuiltInParameterGroup.PG_ANALYTICAL_PROPERTIES);
        public static ForgeTypeId Constraints => G(BuiltInParameterGroup.PG_CONSTRAINTS);
        public static ForgeTypeId Area => G(BuiltInParameterGroup.PG_AREA);
        public static ForgeTypeId Data => G(BuiltInParameterGroup.PG_DATA);
        public static ForgeTypeId Electrical => G(BuiltInParameterGroup.PG_ELECTRICAL);
        public static ForgeTypeId ElectricalLighting => G(BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING);
        public static ForgeTypeId EnergyAnalysis => G(BuiltInParameterGroup.PG_ENERGY_ANALYSIS);
        public static ForgeTypeId FireProtection => G(BuiltInParameterGroup.PG_FIRE_PROTECTION);
        public static ForgeTypeId General => G(BuiltInParameterGroup.PG_GENERAL);
        public static ForgeTypeId Geometry => G(BuiltInParameterGroup.PG_GEOMETRY);
        public static ForgeTypeId IdentityData => G(BuiltInParameterGroup.PG_IDENTITY_DATA);
        public static ForgeTypeId Ifc => G(BuiltInParameterGroup.PG_IFC);
        public static ForgeTypeId Materials => G(BuiltInParameterGroup.PG_MATERIALS);
        public static ForgeTypeId Mechanical => G(BuiltInParameterGroup.PG_MECHANICAL);
        public static ForgeTypeId MechanicalAirflow => G(BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW);
        public static ForgeTypeId Plumbing => G(BuiltInParameterGroup.PG_PLUMBING);
        public static ForgeTypeId Structural => G(BuiltInParameterGroup.PG_STRUCTURAL);
        public static ForgeTypeId StructuralAnalysis => G(BuiltInParameterGroup.PG_STRUCTURAL_ANALYSIS);
        public static ForgeTypeId Text => G(BuiltInParameterGroup.PG_TEXT);
    }

    public enum ViewType { Undefined, FloorPlan, EngineeringPlan, AreaPlan, CeilingPlan, Elevation, Section, Detail, ThreeD, Schedule, DraftingView, DrawingSheet, Legend, Report, ProjectBrowser, SystemBrowser, Rendering, Internal }
    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }
    public enum ViewDiscipline { Architectural = 1, Structural = 2, Mechanical = 4, Electrical = 8, Plumbing = 16, Coordination = 4095 }
    public enum MaterialFunctionAssignment { None, Structure, Substrate, Insulation, Finish1, Finish2, Membrane, StructuralDeck }
    public enum GraphicsStyleType { Projection, Cut }
    public enum FillPatternTarget { Drafting, Model }
    public enum FillPatternHostOrientation { ToView, ToHost }
    public enum HorizontalTextAlignment { Left, Center, Right }
    public enum VerticalTextAlignment { Top, Middle, Bottom }
    public enum ElementOnPhaseStatus { None, Existing, New, Temporary }
    public enum DimensionStyleType { Linear, Angular, Radial, ArcLength, SpotElevation, SpotCoordinate, Diameter, LinearFixed }
    public enum ElementTypeGroup { WallType, FloorType, RoofType, CeilingType, TextNoteType, ViewTypeFloorPlan }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Column }
}
