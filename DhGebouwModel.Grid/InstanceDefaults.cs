/*
 * Bundles one IInstanceDefault per kind of building element, so code that creates new parts can
 * ask a single object for the right default factory. The constructor fills all 29 read-only slots
 * from its arguments. HardcodedDefaults supplies a ready set in which every slot is a
 * FactoryInstanceDefault around a DhInstanceCreator method. Calling CreateInstance on a slot
 * therefore runs that creator with the given building model and search model, and yields null
 * instead of throwing when the creator fails.
 */
using DhObject;
using GalreLin;

namespace DhGebouwModel.Grid
{
    /// <summary>
    /// Holds no logic of its own: its value lies in which IInstanceDefault sits in which slot, so
    /// changing a slot's constructor argument changes what CreateInstance on that slot produces.
    /// </summary>
    public class InstanceDefaults
    {
        /// <summary>
        /// In HardcodedDefaults this slot creates a whole building through
        /// InstantiateMidTerraceHouse, one of the two creators called without a third argument.
        /// </summary>
        public IInstanceDefault Building { get; private set; }
        /// <summary>
        /// Facade, CommonWall and InteriorWall map to the facade, common-wall and interior-wall
        /// building-part creators in HardcodedDefaults, each called with null as third argument.
        /// </summary>
        public IInstanceDefault Facade { get; private set; }
        public IInstanceDefault CommonWall { get; private set; }
        public IInstanceDefault InteriorWall { get; private set; }
        /// <summary>
        /// GroundFloor and StoreyFloor are separate slots because HardcodedDefaults gives them
        /// different creators, InstantiateGroundFloorBuildingPart and
        /// InstantiateStoreyFloorBuildingPart.
        /// </summary>
        public IInstanceDefault GroundFloor { get; private set; }
        public IInstanceDefault StoreyFloor { get; private set; }
        /// <summary>
        /// RoofSloped is built as a building-part group by InstantiateRoofBuildingPartGroup with
        /// only two arguments, while RoofFlat uses InstantiateFlatRoofBuildingPart with a null
        /// third argument.
        /// </summary>
        public IInstanceDefault RoofSloped { get; private set; }
        public IInstanceDefault RoofFlat { get; private set; }
        /// <summary>
        /// The three loggia slots differ by level (top, ground and storey floor), and each gets its
        /// own loggia creator in HardcodedDefaults.
        /// </summary>
        public IInstanceDefault LoggiaTopFloor { get; private set; }
        public IInstanceDefault LoggiaGroundFloor { get; private set; }
        public IInstanceDefault LoggiaStoreyFloor { get; private set; }
        /// <summary>
        /// WindowFrame and Window are separate slots: the frame comes from
        /// InstantiateFrameBuildingPart and the window itself from
        /// InstantiateParametricWindowBuildingPart.
        /// </summary>
        public IInstanceDefault WindowFrame { get; private set; }
        public IInstanceDefault Window { get; private set; }
        public IInstanceDefault Skylight { get; private set; }
        /// <summary>
        /// Dormer, like RoofSloped, is created as a building-part group, but its creator is called
        /// with a null third argument.
        /// </summary>
        public IInstanceDefault Dormer { get; private set; }
        /// <summary>
        /// The exterior door is split into solid and glazed variants, both made by parametric
        /// creators, while InteriorDoor uses InstantiateInteriorDoorBuildingPart.
        /// </summary>
        public IInstanceDefault ExteriorDoorSolid { get; private set; }
        public IInstanceDefault ExteriorDoorWithGlass { get; private set; }
        public IInstanceDefault InteriorDoor { get; private set; }
        /// <summary>
        /// The four opening-joint slots create connection parts: OpeningJointEmpty through
        /// InstantiateOpeningConnectionPart, and the other three through the window top, bottom and
        /// side connection-part creators.
        /// </summary>
        public IInstanceDefault OpeningJointEmpty { get; private set; }
        public IInstanceDefault OpeningJointWindowTop { get; private set; }
        public IInstanceDefault OpeningJointWindowBottom { get; private set; }
        public IInstanceDefault OpeningJointWindowSide { get; private set; }
        /// <summary>
        /// BalconyPrefab maps to InstantiatePrefabBalconyGutterWallSide and BalconyFreeform to
        /// InstantiateFreeformBalcony in HardcodedDefaults.
        /// </summary>
        public IInstanceDefault BalconyPrefab { get; private set; }
        public IInstanceDefault BalconyFreeform { get; private set; }
        public IInstanceDefault SolarPanel { get; private set; }
        /// <summary>
        /// Chimney uses InstantiateBrickChimneyDefault in HardcodedDefaults.
        /// </summary>
        public IInstanceDefault Chimney { get; private set; }
        public IInstanceDefault Doorbell { get; private set; }
        /// <summary>
        /// The two installation slots map to the ventilation-system and heating/water-system
        /// building-part creators.
        /// </summary>
        public IInstanceDefault VentilationSystem { get; private set; }
        public IInstanceDefault HeatingAndWaterSystem { get; private set; }

        /// <summary>
        /// Stores each argument in the property of the same name without any check, so a null
        /// argument leaves that slot null and callers must test it before calling CreateInstance.
        /// </summary>
        public InstanceDefaults(
            IInstanceDefault building,
            IInstanceDefault facade, 
            IInstanceDefault commonWall,
            IInstanceDefault interiorWall,
            IInstanceDefault groundFloor, 
            IInstanceDefault storeyFloor,
            IInstanceDefault roofSloped,
            IInstanceDefault roofFlat,
            IInstanceDefault loggiaTopFloor,
            IInstanceDefault loggiaGroundFloor, 
            IInstanceDefault loggiaStoreyFloor,
            IInstanceDefault windowFrame, 
            IInstanceDefault window,
            IInstanceDefault skylight, 
            IInstanceDefault dormer,
            IInstanceDefault exteriorDoorSolid, 
            IInstanceDefault exteriorDoorWithGlass,
            IInstanceDefault interiorDoor, 
            IInstanceDefault openingJointEmpty,
            IInstanceDefault openingJointWindowTop, 
            IInstanceDefault openingJointWindowBottom,
            IInstanceDefault openingJointWindowSide,
            IInstanceDefault balconyPrefab,
            IInstanceDefault balconyFreeform,
            IInstanceDefault solarPanel,
            IInstanceDefault chimney,
            IInstanceDefault doorbell,
            IInstanceDefault ventilationSystem, 
            IInstanceDefault heatingAndWaterSystem)
        {
            Building = building;
            Facade = facade;
            CommonWall = commonWall;
            InteriorWall = interiorWall;
            GroundFloor = groundFloor;
            StoreyFloor = storeyFloor;
            RoofSloped = roofSloped;
            RoofFlat = roofFlat;
            LoggiaTopFloor = loggiaTopFloor;
            LoggiaGroundFloor = loggiaGroundFloor;
            LoggiaStoreyFloor = loggiaStoreyFloor;
            WindowFrame = windowFrame;
            Window = window;
            Skylight = skylight;
            Dormer = dormer;
            ExteriorDoorSolid = exteriorDoorSolid;
            ExteriorDoorWithGlass = exteriorDoorWithGlass;
            InteriorDoor = interiorDoor;
            OpeningJointEmpty = openingJointEmpty;
            OpeningJointWindowTop = openingJointWindowTop;
            OpeningJointWindowBottom = openingJointWindowBottom;
            OpeningJointWindowSide = openingJointWindowSide;
            BalconyPrefab = balconyPrefab;
            BalconyFreeform = balconyFreeform;
            SolarPanel = solarPanel;
            Chimney = chimney;
            Doorbell = doorbell;
            VentilationSystem = ventilationSystem;
            HeatingAndWaterSystem = heatingAndWaterSystem;
        }

        /// <summary>
        /// Builds a fresh InstanceDefaults with 29 new FactoryInstanceDefault objects on every
        /// read, so two reads never return the same object; keep one reference if identity or
        /// allocation matters.
        /// </summary>
        public static InstanceDefaults HardcodedDefaults
        {
            get
            {
                // Each lambda passes buildingModel and searchModel straight through to a
                // DhInstanceCreator method. 27 of them add null as a third argument, while
                // building and roofSloped call two-argument creators. Any exception from a creator
                // is caught and logged by the wrapping FactoryInstanceDefault, which then returns
                // null.
                return new InstanceDefaults(
                    building: new FactoryInstanceDefault((buildingModel, searchModel) => 
                        DhInstanceCreator.InstantiateMidTerraceHouse(buildingModel, searchModel)),
                    facade: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateFacadeBuildingPart(buildingModel, searchModel, null)),     
                    commonWall: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateCommonWallBuildingPart(buildingModel, searchModel, null)),
                    interiorWall: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateInteriorWallBuildingPart(buildingModel, searchModel, null)),
                    groundFloor: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateGroundFloorBuildingPart(buildingModel, searchModel, null)),
                    storeyFloor: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateStoreyFloorBuildingPart(buildingModel, searchModel, null)),
                    roofSloped: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateRoofBuildingPartGroup(buildingModel, searchModel)),
                    roofFlat: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateFlatRoofBuildingPart(buildingModel, searchModel, null)),
                    loggiaTopFloor: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateLoggiaTopFloorBuildingPart(buildingModel, searchModel, null)),
                    loggiaGroundFloor: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateLoggiaGroundFloorBuildingPart(buildingModel, searchModel, null)),
                    loggiaStoreyFloor: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateLoggiaStoreyFloorBuildingPart(buildingModel, searchModel, null)),
                    windowFrame: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateFrameBuildingPart(buildingModel, searchModel, null)),
                    window: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateParametricWindowBuildingPart(buildingModel, searchModel, null)),
                    skylight: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateSkylightBuildingPart(buildingModel, searchModel, null)),
                    dormer: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateDormerBuildingPartGroup(buildingModel, searchModel, null)),
                    exteriorDoorSolid: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateParametricExteriorSolidDoorBuildingPart(buildingModel, searchModel, null)),
                    exteriorDoorWithGlass: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateParametricExteriorDoorWithGlassBuildingPart(buildingModel, searchModel, null)),
                    interiorDoor: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateInteriorDoorBuildingPart(buildingModel, searchModel, null)),
                    openingJointEmpty: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateOpeningConnectionPart(buildingModel, searchModel, null)),
                    openingJointWindowTop: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateWindowTopConnectionPart(buildingModel, searchModel, null)),
                    openingJointWindowBottom: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateWindowBottomConnectionPart(buildingModel, searchModel, null)),
                    openingJointWindowSide: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateWindowSideConnectionPart(buildingModel, searchModel, null)),
                    balconyPrefab: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiatePrefabBalconyGutterWallSide(buildingModel, searchModel, null)),
                    balconyFreeform: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateFreeformBalcony(buildingModel, searchModel, null)),
                    solarPanel: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateSolarPanelPart(buildingModel, searchModel, null)),
                    chimney: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateBrickChimneyDefault(buildingModel, searchModel, null)),
                    doorbell: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateDoorbellPart(buildingModel, searchModel, null)),
                    ventilationSystem: new FactoryInstanceDefault((buildingModel, searchModel) => 
                        DhInstanceCreator.InstantiateVentilationSystemBuildingPart(buildingModel, searchModel, null)),
                    heatingAndWaterSystem: new FactoryInstanceDefault((buildingModel, searchModel) =>
                        DhInstanceCreator.InstantiateHeatingWaterSystemBuildingPart(buildingModel, searchModel, null)));
            }
        }
    }
}
