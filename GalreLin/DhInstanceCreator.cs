/*
 * Creates preconfigured DhInstantie objects inside a DhInstantiesModel, each from a fixed object
 * id plus descriptor ids taken from the GalreLin constant classes. Public methods pick the ids.
 * Per-kind helpers pack the descriptor ids into a DhBasisGuidLijst and end in one of two base
 * routines: Instantiate, which logs and calls MaakInstantie with the search model, or
 * InstantiateWithOutDefaults, which calls VoegInstantieToe without it. Composite methods create
 * child instances in the same model first, then link each one by writing its ObjectId into slot 0
 * of a relation item on the parent. Apart from a static logger the class keeps no state.
 */
namespace GalreLin
{
    using Common.Logging;
    using LorsaLin;
    using System;
    using System.Linq;

    using DhGebouwModel;
    using DhObject;

    /// <summary>
    /// All members are static. Each public method takes the building model that receives the new
    /// instances and the model handed on as search model, and nothing is cached between calls.
    /// </summary>
    public class DhInstanceCreator
    {
        /// <summary>
        /// Shared logger. Only Instantiate writes to it, once per call, so instances created
        /// through InstantiateWithOutDefaults leave no log line.
        /// </summary>
        private static ILog m_Logger = LogManager.GetLogger<DhInstanceCreator>();

        #region Gebouwdelen
        /// <summary>
        /// Packs the five BDG descriptor ids in the order SO, OPB, PAT, MS, KM and creates the
        /// group through InstantiateWithOutDefaults. searchModel is handed on but never reaches the
        /// model, and no log line is written. Only the two opening group methods use this path.
        /// </summary>
        private static DhInstantie InstantiateBuildingPartGroup(Guid bdg, Guid bdgSo, Guid bdgOpb, Guid bdgPat, Guid bdgMs, Guid bdgKm, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateWithOutDefaults(bdg, new DhBasisGuidLijst { bdgSo, bdgOpb, bdgPat, bdgMs, bdgKm }, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Builds the same five-id list as InstantiateBuildingPartGroup but routes it through
        /// Instantiate, so MaakInstantie receives searchModel and the call is logged. The four roof
        /// group methods and the sloped dormer use this path.
        /// </summary>
        private static DhInstantie InstantiateBuildingPartGroupWithDefaults(Guid bdg, Guid bdgSo, Guid bdgOpb, Guid bdgPat, Guid bdgMs, Guid bdgKm, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return Instantiate(bdg, new DhBasisGuidLijst { bdgSo, bdgOpb, bdgPat, bdgMs, bdgKm }, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Opening group without a door. It differs from the with-door variant only in the KM id
        /// KozijnZonderDeur, and both leave PAT and MS at their Empty ids.
        /// </summary>
        public static DhInstantie InstantiateOpeningWithoutDoorBuildingPartGroup(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPartGroup(global::GalreLin.BDG.CylebexBuitenkozijnMetFrame, global::GalreLin.BDGSO.KozijnCompleet, global::GalreLin.BDGOPB.BuitenKozijnMetFrame, global::GalreLin.BDGPAT.Empty, global::GalreLin.BDGMS.Empty, global::GalreLin.BDGKM.KozijnZonderDeur, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Uses the same ids as the opening group without a door, except for the KM id
        /// KozijnMetDeur. Like its sibling, it is created without searchModel.
        /// </summary>
        public static DhInstantie InstantiateOpeningWithDoorBuildingPartGroup(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPartGroup(global::GalreLin.BDG.CylebexBuitenkozijnMetFrame, global::GalreLin.BDGSO.KozijnCompleet, global::GalreLin.BDGOPB.BuitenKozijnMetFrame, global::GalreLin.BDGPAT.Empty, global::GalreLin.BDGMS.Empty, global::GalreLin.BDGKM.KozijnMetDeur, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Sloped roof group with panels. All four roof group methods share the SO id Dakvlak and
        /// the OPB id DakvlakMetPaneelopties. Only the BDG and KM ids choose sloped or flat, with
        /// or without panels.
        /// </summary>
        public static DhInstantie InstantiateSlopedRoofWithSolarpanelsBuildingPartGroup(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPartGroupWithDefaults(global::GalreLin.BDG.DakvlakHellendMetPanelen, global::GalreLin.BDGSO.Dakvlak, global::GalreLin.BDGOPB.DakvlakMetPaneelopties, global::GalreLin.BDGPAT.Empty, global::GalreLin.BDGMS.Empty, global::GalreLin.BDGKM.HellendMetPanelen, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Sloped roof group without panels. No covering is attached here;
        /// InstantiateRoofBuildingPartGroup adds it afterwards through AddCustomRoofTilingToRoof.
        /// </summary>
        public static DhInstantie InstantiateSlopedRoofBuildingPartGroup(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPartGroupWithDefaults(global::GalreLin.BDG.DakvlakHellendZonderPanelen, global::GalreLin.BDGSO.Dakvlak, global::GalreLin.BDGOPB.DakvlakMetPaneelopties, global::GalreLin.BDGPAT.Empty, global::GalreLin.BDGMS.Empty, global::GalreLin.BDGKM.HellendZonderPanelen, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Flat roof group with panels. It is reached directly or through
        /// InstantiateFlatRoofBuildingPartGroupWithSolarPanels, which forwards its arguments
        /// unchanged.
        /// </summary>
        public static DhInstantie InstantiateFlatRoofWithSolarpanelsBuildingPartGroup(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPartGroupWithDefaults(global::GalreLin.BDG.DakvlakPlatMetPanelen, global::GalreLin.BDGSO.Dakvlak, global::GalreLin.BDGOPB.DakvlakMetPaneelopties, global::GalreLin.BDGPAT.Empty, global::GalreLin.BDGMS.Empty, global::GalreLin.BDGKM.PlatMetPanelen, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Flat roof group without panels. InstantiateFlatRoofBuildingPart forwards here with the
        /// same arguments.
        /// </summary>
        public static DhInstantie InstantiateFlatRoofBuildingPartGroup(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPartGroupWithDefaults(global::GalreLin.BDG.DakvlakPlatZonderPanelen, global::GalreLin.BDGSO.Dakvlak, global::GalreLin.BDGOPB.DakvlakMetPaneelopties, global::GalreLin.BDGPAT.Empty, global::GalreLin.BDGMS.Empty, global::GalreLin.BDGKM.PlatZonderPanelen, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Flat-roofed dormer group, routed through InstantiateBuildingPart rather than the group
        /// helpers. That path still packs the same five ids and ends in Instantiate, so the result
        /// matches InstantiateBuildingPartGroupWithDefaults called with these ids.
        /// </summary>
        public static DhInstantie InstantiateDormerBuildingPartGroup(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BDG.DakkapelMetPlatDak, global::GalreLin.BDGSO.Dakkapel, global::GalreLin.BDGOPB.MetPlatDak, global::GalreLin.BDGPAT.EmptyDakkapel, global::GalreLin.BDGMS.EmptyDakkapel, global::GalreLin.BDGKM.EmptyDakkapel, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Sloped dormer group whose slope is written after creation. The Waarde of its
        /// BuildingPartGroupSlope item is overwritten with dormerRoofAngle, which is 13 unless the
        /// caller passes another value. No range check happens here, so 0 or a negative angle is
        /// stored as given.
        /// </summary>
        public static DhInstantie InstantiateSlopedDormerBuildingPartGroup(DhInstantiesModel buildingModel, DhModel searchModel, double dormerRoofAngle = 13, string name = null)
        {
            DhInstantie dormer = InstantiateBuildingPartGroupWithDefaults(global::GalreLin.BDG.DakkapelMetSleepDak, global::GalreLin.BDGSO.Dakkapel, global::GalreLin.BDGOPB.MetSleepDak, global::GalreLin.BDGPAT.EmptyDakkapel, global::GalreLin.BDGMS.EmptyDakkapel, global::GalreLin.BDGKM.DakkapelSleepDak, buildingModel, searchModel, name);
            dormer.Items[global::GalreLin.Property.BuildingPartGroupSlope].Waarde = dormerRoofAngle;
            return dormer;
        }

        /// <summary>
        /// Core helper for single building parts. It packs the five descriptor ids (SO, OPB, PAT,
        /// MS, KM) behind the BD id and calls Instantiate, so the part is created with searchModel
        /// and logged. Most building-part factories, and the list overload, end here.
        /// </summary>
        private static DhInstantie InstantiateBuildingPart(Guid bd, Guid bdSo, Guid bdOpb, Guid bdPat, Guid bdMs, Guid bdKm, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return Instantiate(bd, new DhBasisGuidLijst { bdSo, bdOpb, bdPat, bdMs, bdKm }, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Common wall part. Like the interior wall, it uses LagenStapelen for PAT and Beton for
        /// MS, but its BD, SO, OPB and KM ids differ.
        /// </summary>
        public static DhInstantie InstantiateCommonWallBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.WoningscheidendeWand, global::GalreLin.BDSO.WoningscheidendeWand, global::GalreLin.BDOPB.AnkerlozeSpouwmuur, global::GalreLin.BDPAT.LagenStapelen, global::GalreLin.BDMS.Beton, global::GalreLin.BDKM.Variabel, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Skylight part. It shares every id with the large variant except the KM id, which is
        /// _550x940mm here and _1140x1180mm there.
        /// </summary>
        public static DhInstantie InstantiateSkylightBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.TuimeldakraamXmm, global::GalreLin.BDSO.DakraamInDak, global::GalreLin.BDOPB.Tuimeldakraam, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM._550x940mm, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Large skylight, identical to InstantiateSkylightBuildingPart apart from the KM id
        /// _1140x1180mm.
        /// </summary>
        public static DhInstantie InstantiateSkylightLargeBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.TuimeldakraamXmm, global::GalreLin.BDSO.DakraamInDak, global::GalreLin.BDOPB.Tuimeldakraam, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM._1140x1180mm, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Creates only the chimney building part, with Empty PAT and MS ids. None of the chimney
        /// frame or flue parts further down is attached.
        /// </summary>
        public static DhInstantie InstantiateBrickChimneyDefault(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.DakdoorvoerCompleetDakdoorvoerMetFrame, global::GalreLin.BDSO.DakdoorvoerCompleet, global::GalreLin.BDOPB.DakdoorvoerMetFrame, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.EmptyDakDoorvoerFrame, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Builds a heating and tap water system as a tree. The system part is created first. Five
        /// children (combi boiler, heating and water distribution, heating and water release) are
        /// then created in the same model, and each is linked into its own structure item. Both
        /// distribution children link a duct child of their own, so one call adds eight instances.
        /// The optional name goes only to the top instance.
        /// </summary>
        public static DhInstantie InstantiateHeatingWaterSystemBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie heatingWaterSystem = InstantiateBuildingPart(global::GalreLin.BD.KlimaatsysteemVerwarmingTapwater, global::GalreLin.BDSO.Klimaatsysteem, global::GalreLin.BDOPB.VerwarmingTapwater, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.EmptyKlimaatsysteemVerwarmingTapwater, buildingModel, searchModel, name);

            // Add Default Boiler
            DhInstantie boiler = InstantiateCombiBoilerCW4(buildingModel, searchModel);
            // The boiler goes into the preferential heater item. SetStructureItem overwrites slot
            // 0 of that relation, so any id already in that slot is replaced.
            SetStructureItem(heatingWaterSystem, StructureItem.BuildingPartHeaterPreferential, boiler);

            // Add Parts
            DhInstantie heatingDistributionSystem = InstantiateHeatingDistributionSystem(buildingModel, searchModel);
            // A child's ObjectId exists only once the child has been created, so each create call
            // comes before its SetStructureItem.
            SetStructureItem(heatingWaterSystem, StructureItem.BuildingPartHeatingDistribution, heatingDistributionSystem);

            DhInstantie waterDistributionSystem = InstantiateWaterDistributionSystem(buildingModel, searchModel);
            // Water distribution uses a separate structure item from heating distribution. Each of
            // these children links its own duct under its PartDuct item.
            SetStructureItem(heatingWaterSystem, StructureItem.BuildingPartWaterDistribution, waterDistributionSystem);

            DhInstantie heatingReleaseSystem = InstantiateHeatingReleaseSystem(buildingModel, searchModel);
            // The release systems come last. Their factories write a fixed text property after
            // creation; see InstantiateHeatingReleaseSystem and InstantiateWaterReleaseSystem.
            SetStructureItem(heatingWaterSystem, StructureItem.BuildingPartHeatingRelease, heatingReleaseSystem);

            DhInstantie waterReleaseSystem = InstantiateWaterReleaseSystem(buildingModel, searchModel);
            SetStructureItem(heatingWaterSystem, StructureItem.BuildingPartWaterRelease, waterReleaseSystem);

            return heatingWaterSystem;
        }

        /// <summary>
        /// Ventilation system part with Empty PAT and MS ids. Unlike the heating system, it creates
        /// and links no child instances.
        /// </summary>
        public static DhInstantie InstantiateVentilationSystemBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.Ventilatiesysteem, global::GalreLin.BDSO.Ventilatiesysteem, global::GalreLin.BDOPB.NatToevoerMechAfvoer, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.DecentraleToevoerCentraleAfvoer, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Stairs part. All five stair methods share the SO id Trap and leave MS Empty; they differ
        /// in their BD, OPB, PAT and KM ids.
        /// </summary>
        public static DhInstantie InstantiateStairsBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.DichteTrapMetDubbelKwartUModel, global::GalreLin.BDSO.Trap, global::GalreLin.BDOPB.DichteTrap, global::GalreLin.BDPAT.MetDubbelkwartUModel, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.HoutObvTotaleAfmetingen, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Shares the OPB id DichteTrap and the PAT id MetOnderKwartModel with
        /// InstantiateStairsClosedLowerQuater. The BD and KM ids differ: HoutVariabel_LinksDraaiend
        /// here, HoutVariabelOud there.
        /// </summary>
        public static DhInstantie InstantiateStairsClosedLowerQuarterTurningLeft(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.DichteTrapMetOnderkwartLinksDraaiend, global::GalreLin.BDSO.Trap, global::GalreLin.BDOPB.DichteTrap, global::GalreLin.BDPAT.MetOnderKwartModel, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.HoutVariabel_LinksDraaiend, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Lower-quarter stair with KM HoutVariabelOud. See the left-turning variant for the ids
        /// the two share.
        /// </summary>
        public static DhInstantie InstantiateStairsClosedLowerQuater(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.DichteTrapMetOnderkwart, global::GalreLin.BDSO.Trap, global::GalreLin.BDOPB.DichteTrap, global::GalreLin.BDPAT.MetOnderKwartModel, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.HoutVariabelOud, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Upper-quarter stair: OPB DichteTrap with PAT MetBovenkwart and KM HoutVariabel.
        /// </summary>
        public static DhInstantie InstantiateStairsClosedUpperQuarter(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.DichteTrapMetBovenkwartHoutVariabel, global::GalreLin.BDSO.Trap, global::GalreLin.BDOPB.DichteTrap, global::GalreLin.BDPAT.MetBovenkwart, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.HoutVariabel, buildingModel, searchModel, name);
        }

        /// <summary>
        /// The spiral stair is the only stair method using OPB OpenTrap. Its PAT is Spiltrap and
        /// its KM is Staal.
        /// </summary>
        public static DhInstantie InstantiateSpiralStairs(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.OpenTrapSpiltrapStaal, global::GalreLin.BDSO.Trap, global::GalreLin.BDOPB.OpenTrap, global::GalreLin.BDPAT.Spiltrap, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.Staal, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Flat roof as a single BD building part with warm roof ids and PAT LagenStapelen.
        /// InstantiateFlatRoofBuildingPart, by contrast, returns a building part group.
        /// </summary>
        public static DhInstantie InstantiateFlatRoofBuildingPartOud(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.WarmDak, global::GalreLin.BDSO.VlakDak, global::GalreLin.BDOPB.WarmDakHoutenBalklaag, global::GalreLin.BDPAT.LagenStapelen, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.BitumenGeisoleerdeDakplaat, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Forwards to InstantiateFlatRoofBuildingPartGroup. The result is therefore a group built
        /// from BDG ids, not a single BD part like InstantiateFlatRoofBuildingPartOud.
        /// </summary>
        public static DhInstantie InstantiateFlatRoofBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateFlatRoofBuildingPartGroup(buildingModel, searchModel, name);
        }

        /// <summary>
        /// Alias for InstantiateFlatRoofWithSolarpanelsBuildingPartGroup with the same arguments
        /// and result.
        /// </summary>
        public static DhInstantie InstantiateFlatRoofBuildingPartGroupWithSolarPanels(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateFlatRoofWithSolarpanelsBuildingPartGroup(buildingModel, searchModel, name);
        }

        /// <summary>
        /// Bare frame part with Empty PAT and MS ids and KM EmptyFrame.
        /// </summary>
        public static DhInstantie InstantiateFrameBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.KozijnFrame, global::GalreLin.BDSO.KozijnFrame, global::GalreLin.BDOPB.RechtKozijnInWand, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.EmptyFrame, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Parametric exterior door with glass. The three parametric door and window methods share
        /// OPB Ontwerpkozijn, PAT Enkelvoudig and MS OntwerpkozijnHout.
        /// </summary>
        public static DhInstantie InstantiateParametricExteriorDoorWithGlassBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.OntwerpdeurkozijnHout, global::GalreLin.BDSO.Deurkozijn, global::GalreLin.BDOPB.Ontwerpkozijn, global::GalreLin.BDPAT.Enkelvoudig, global::GalreLin.BDMS.OntwerpkozijnHout, global::GalreLin.BDKM.BinnendraaiendLinksGlas, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Solid door variant. It has the same SO, OPB, PAT and MS ids as the glazed door, with
        /// different BD and KM ids.
        /// </summary>
        public static DhInstantie InstantiateParametricExteriorSolidDoorBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.OntwerpDeurkozijnHoutBinnendraaiendLinks_Massief, global::GalreLin.BDSO.Deurkozijn, global::GalreLin.BDOPB.Ontwerpkozijn, global::GalreLin.BDPAT.Enkelvoudig, global::GalreLin.BDMS.OntwerpkozijnHout, global::GalreLin.BDKM.BinnendraaiendLinks_Massief, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Parametric window. It uses SO Raamkozijn where the doors use Deurkozijn, and KM
        /// DraaiBuiten.
        /// </summary>
        public static DhInstantie InstantiateParametricWindowBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.OntwerpraamkozijnHout, global::GalreLin.BDSO.Raamkozijn, global::GalreLin.BDOPB.Ontwerpkozijn, global::GalreLin.BDPAT.Enkelvoudig, global::GalreLin.BDMS.OntwerpkozijnHout, global::GalreLin.BDKM.DraaiBuiten, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Interior door part with MS HoutenKozijn and the KM id _880x2115.
        /// </summary>
        public static DhInstantie InstantiateInteriorDoorBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.BinnendeurkozijnInmetsel, global::GalreLin.BDSO.BinnendeurkozijnInmetsel, global::GalreLin.BDOPB.EnkeleStompeDeur, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.HoutenKozijn, global::GalreLin.BDKM._880x2115, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Interior wall part with PAT LagenStapelen, MS Beton and the KM id _80mm.
        /// </summary>
        public static DhInstantie InstantiateInteriorWallBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.Binenwand, global::GalreLin.BDSO.Binnenwand, global::GalreLin.BDOPB.EnkeleWand, global::GalreLin.BDPAT.LagenStapelen, global::GalreLin.BDMS.Beton, global::GalreLin.BDKM._80mm, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Concrete canopy. The three canopy methods share SO Luifel and OPB Afdak and differ only
        /// in BD and KM ids.
        /// </summary>
        public static DhInstantie InstantiateCanopyConcreteBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.LuifelAfdakBeton, global::GalreLin.BDSO.Luifel, global::GalreLin.BDOPB.Afdak, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.LuifelBeton, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Steel canopy: BD LuifelAfdakStaal with KM LuifelStaal.
        /// </summary>
        public static DhInstantie InstantiateCanopySteelBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.LuifelAfdakStaal, global::GalreLin.BDSO.Luifel, global::GalreLin.BDOPB.Afdak, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.LuifelStaal, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Plastic canopy: BD LuifelAfdakKunststof with KM LuifelKunststof.
        /// </summary>
        public static DhInstantie InstantiateCanopyPlasticBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.LuifelAfdakKunststof, global::GalreLin.BDSO.Luifel, global::GalreLin.BDOPB.Afdak, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.LuifelKunststof, buildingModel, searchModel, name);
        }

        /// <summary>
        /// PV system building part with Empty PAT and MS. No panel layout part is created or linked
        /// here; InstantiatePVSystemPanelLayoutPart is a separate call.
        /// </summary>
        public static DhInstantie InstantiatePVSystem(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.PVSysteem, global::GalreLin.BDSO.PVSysteem, global::GalreLin.BDOPB.ZonneEnergieopwekking, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.PVSysteemEmpty, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Pergola against the facade. It shares SO Luifel with the canopies but has its own OPB,
        /// PergolaAanGevel.
        /// </summary>
        public static DhInstantie InstantiatePergolaBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.LuifelPergolaAanGevel, global::GalreLin.BDSO.Luifel, global::GalreLin.BDOPB.PergolaAanGevel, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.PergolaEmpty, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Piers with a beam, also under SO Luifel, with OPB PenantenMetBalk. No brick pier parts
        /// are created or linked here.
        /// </summary>
        public static DhInstantie InstantiatePiersWithBeamBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.LuifelPenantenMetBalk, global::GalreLin.BDSO.Luifel, global::GalreLin.BDOPB.PenantenMetBalk, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.PenantenMetBalkEmpty, buildingModel, searchModel, name);
        }

        /// <summary>
        /// List overload. Dos must hold at least six ids: index 0 is the BD id, and indices 1 to 5
        /// are SO, OPB, PAT, MS and KM. Entries past index 5 are ignored, and a shorter list makes
        /// the indexer read past its end.
        /// </summary>
        public static DhInstantie InstantiateBuildingPart(DhBasisGuidLijst Dos, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(Dos[0], Dos[1], Dos[2], Dos[3], Dos[4], Dos[5], buildingModel, searchModel, name);
        }

        /// <summary>
        /// Ground floor. Creates the floor, then a parquet part, and writes the parquet's ObjectId
        /// into slot 0 of the floor's BuildingPartFloorCovering relation. Each call adds two
        /// instances, and the name goes only to the floor.
        /// </summary>
        public static DhInstantie InstantiateGroundFloorBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie floor = InstantiateBuildingPart(global::GalreLin.BD.BeganeGrondvloerOngeïsoleerdeVrijdragendeVloerMetKruipruimteSysteemvloer240mm, global::GalreLin.BDSO.BeganeGrondvloer, global::GalreLin.BDOPB.OngeïsoleerdeVrijdragendeVloerMetKruipruimte, global::GalreLin.BDPAT.LagenStapelen, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.SysteemvloerVrijdragendeVloerMetkruipruimte, buildingModel, searchModel, name);
            // If the covering item's Waarde is not a DhRelatie, the as-cast yields null. The
            // indexer assignment then throws NullReferenceException, after both instances are
            // already in the model.
            DhInstantie parket = InstantiateParquetPart(buildingModel, searchModel);
            (floor.Items[global::GalreLin.StructureItem.BuildingPartFloorCovering].Waarde as DhRelatie)[0] = parket.ObjectId;
            return floor;
        }

        /// <summary>
        /// Storey floor. It follows the ground floor's linking pattern but uses a laminate covering
        /// instead of parquet.
        /// </summary>
        public static DhInstantie InstantiateStoreyFloorBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie floor = InstantiateBuildingPart(global::GalreLin.BD.VerdiepingsvloerOngeisoleerdeVloer240mm, global::GalreLin.BDSO.Verdiepingsvloer, global::GalreLin.BDOPB.OngeisoleerdeVloer, global::GalreLin.BDPAT.LagenStapelen, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.SysteemvloerOngeisoleerd, buildingModel, searchModel, name);
            // The local is named parket, but it holds the part returned by
            // InstantiateLaminatePart.
            DhInstantie parket = InstantiateLaminatePart(buildingModel, searchModel);
            (floor.Items[global::GalreLin.StructureItem.BuildingPartFloorCovering].Waarde as DhRelatie)[0] = parket.ObjectId;
            return floor;
        }

        /// <summary>
        /// Loggia top floor. It uses the same ids as the storey floor, but creates and links no
        /// covering, so it adds a single instance.
        /// </summary>
        public static DhInstantie InstantiateLoggiaTopFloorBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(global::GalreLin.BD.VerdiepingsvloerOngeisoleerdeVloer240mm, global::GalreLin.BDSO.Verdiepingsvloer, global::GalreLin.BDOPB.OngeisoleerdeVloer, global::GalreLin.BDPAT.LagenStapelen, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.SysteemvloerOngeisoleerd, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Loggia storey floor: the same ids and laminate covering as
        /// InstantiateStoreyFloorBuildingPart.
        /// </summary>
        public static DhInstantie InstantiateLoggiaStoreyFloorBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie floor = InstantiateBuildingPart(global::GalreLin.BD.VerdiepingsvloerOngeisoleerdeVloer240mm, global::GalreLin.BDSO.Verdiepingsvloer, global::GalreLin.BDOPB.OngeisoleerdeVloer, global::GalreLin.BDPAT.LagenStapelen, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.SysteemvloerOngeisoleerd, buildingModel, searchModel, name);
            DhInstantie laminate = InstantiateLaminatePart(buildingModel, searchModel);
            (floor.Items[global::GalreLin.StructureItem.BuildingPartFloorCovering].Waarde as DhRelatie)[0] = laminate.ObjectId;
            return floor;
        }

        /// <summary>
        /// Loggia ground floor. It also uses the storey floor ids (Verdiepingsvloer,
        /// OngeisoleerdeVloer), not the ground floor ids, plus a laminate covering.
        /// </summary>
        public static DhInstantie InstantiateLoggiaGroundFloorBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie floor = InstantiateBuildingPart(global::GalreLin.BD.VerdiepingsvloerOngeisoleerdeVloer240mm, global::GalreLin.BDSO.Verdiepingsvloer, global::GalreLin.BDOPB.OngeisoleerdeVloer, global::GalreLin.BDPAT.LagenStapelen, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.SysteemvloerOngeisoleerd, buildingModel, searchModel, name);
            DhInstantie laminate = InstantiateLaminatePart(buildingModel, searchModel);
            (floor.Items[global::GalreLin.StructureItem.BuildingPartFloorCovering].Waarde as DhRelatie)[0] = laminate.ObjectId;
            return floor;
        }

        /// <summary>
        /// Facade wall: an uncovered cavity wall part whose outer leaf relation gets a newly
        /// created brick part in slot 0. MS Kalkzandsteen stays on the wall itself.
        /// </summary>
        public static DhInstantie InstantiateFacadeBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie wall = InstantiateBuildingPart(global::GalreLin.BD.OngeisoleerdeSpouwmuur, global::GalreLin.BDSO.Buitenwand, global::GalreLin.BDOPB.OngeisoleerdeSpouwmuur, global::GalreLin.BDPAT.LagenStapelen, global::GalreLin.BDMS.Kalkzandsteen, global::GalreLin.BDKM.EmptyOngeisoleerdeSpouwmuur, buildingModel, searchModel, name);
            // The brick part comes from InstantiateBrickPart. Only its ObjectId is written into
            // the wall's BuildingPartOuterLeaf relation.
            DhInstantie brick = InstantiateBrickPart(buildingModel, searchModel);
            (wall.Items[global::GalreLin.StructureItem.BuildingPartOuterLeaf].Waarde as DhRelatie)[0] = brick.ObjectId;
            return wall;
        }

        /// <summary>
        /// Single-leaf facade built from literal GUIDs instead of named constants, passed in the
        /// usual order BD, SO, OPB, PAT, MS, KM. The SO and PAT GUIDs are the same in all three
        /// literal-GUID facade methods.
        /// </summary>
        public static DhInstantie InstantiateSingleLeafFacadeBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(new Guid("fce68147-116d-4bb2-a59d-9a195c7426cd"),
                new Guid("5d3db6f6-758c-4986-9348-95f788fb02c0"),
                new Guid("73941142-afd6-4d56-9452-46a3d665281c"),
                new Guid("31bf989d-0763-496e-9041-797a90dfb768"),
                new Guid("f2cb0958-5871-48e5-9f5c-c5ca9eb6f3c6"),
                new Guid("5aa6e67f-e444-43ab-b920-2a4e7087fa60"),
                buildingModel, searchModel, name);
        }

        /// <summary>
        /// Facade with retention wall. It shares its MS GUID with the filled cavity variant, while
        /// its BD, OPB and KM GUIDs are its own.
        /// </summary>
        public static DhInstantie InstantiateFacadeWithRetentionWallBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(new Guid("ed9a591c-3879-462b-9d7c-e98341ea1c68"),
                new Guid("5d3db6f6-758c-4986-9348-95f788fb02c0"),
                new Guid("5fe82596-1975-4ecb-93c0-d9fe15f893d7"),
                new Guid("31bf989d-0763-496e-9041-797a90dfb768"),
                new Guid("9ebb098f-b2f2-4569-b444-c5bf313c7e7e"),
                new Guid("ae75900c-7981-4aed-b75d-c4b6f3b93a3d"),
                buildingModel, searchModel, name);
        }

        /// <summary>
        /// Filled cavity wall facade. It has the same SO, PAT and MS GUIDs as the retention wall
        /// variant, with its own BD, OPB and KM GUIDs.
        /// </summary>
        public static DhInstantie InstantiateFacadeWithFilledCavityWallBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateBuildingPart(new Guid("5c51467d-27c7-49d9-aeb8-0b3e8cbec08d"),
                new Guid("5d3db6f6-758c-4986-9348-95f788fb02c0"),
                new Guid("823ad3fa-b8c1-41d4-aa8b-ffe33cccb381"),
                new Guid("31bf989d-0763-496e-9041-797a90dfb768"),
                new Guid("9ebb098f-b2f2-4569-b444-c5bf313c7e7e"),
                new Guid("722719e5-6ddd-47d1-9b16-2af002e6fb5f"),
                buildingModel, searchModel, name);
        }

        /// <summary>
        /// Single sloped roof part under SO HellendDak, with tiling added by
        /// AddCustomRoofTilingToRoof. Each call adds three instances: the roof, a covering part and
        /// a tile material.
        /// </summary>
        public static DhInstantie InstantiateRoofBuildingPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie roof = InstantiateBuildingPart(global::GalreLin.BD.CylebexOngeisoleerdDak, global::GalreLin.BDSO.HellendDak, global::GalreLin.BDOPB.OngeisoleerdDak, global::GalreLin.BDPAT.LagenStapelen, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.Empty, buildingModel, searchModel, name);
            AddCustomRoofTilingToRoof(roof, buildingModel, searchModel);
            return roof;
        }

        /// <summary>
        /// Creates a roof covering part, links it to the roof, then creates a tile material and
        /// links that into the covering. The covering goes into the roof's own
        /// BuildingPartRoofCovering item when the indexer returns one. Otherwise it goes into the
        /// same item on the roof's Composition instance. If neither holds the item, the covering
        /// stays in the model unlinked, but the tile material is still created and linked to it.
        /// </summary>
        public static void AddCustomRoofTilingToRoof(DhInstantie roof, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // Add Default Roof tiling
            var tiles = InstantiateRoofCoveringPart(buildingModel, searchModel);

            // Add Default Roof Tiles to combination item in the roof
            if (roof.Items[global::GalreLin.StructureItem.BuildingPartRoofCovering] != null)
            {
                // Roof item is set in building part
                (roof.Items[global::GalreLin.StructureItem.BuildingPartRoofCovering].Waarde as DhRelatie)[0] = tiles.ObjectId;
            }
            else
            {
                // Fallback: look the item up on the instance referenced by slot 0 of the roof's
                // Composition structure item. Null means no such instance could be resolved.
                DhInstantie composition = GetCompositionFromBuildingPartGroup(roof);
                if (composition != null)
                {
                    // If the composition lacks the item too, nothing is linked at this step.
                    if (composition.Items[global::GalreLin.StructureItem.BuildingPartRoofCovering] != null)
                    {
                        (composition.Items[global::GalreLin.StructureItem.BuildingPartRoofCovering].Waarde as DhRelatie)[0] = tiles.ObjectId;
                    }
                }
            }

            // Add Tiles material to combination item in the tiles
            var roofTile = InstantiateRoofTilesMaterial(buildingModel, searchModel);
            (tiles.Items[global::GalreLin.StructureItem.PartRoofTile].Waarde as DhRelatie)[0] = roofTile.ObjectId;
        }

        /// <summary>
        /// Finds the first structure item whose ObjectId equals StructureItem.Composition and
        /// resolves its first related id in the roof's own model. Returns null when no such item
        /// exists, its relation is null or empty, or the id resolves to something that is not a
        /// DhInstantie. Cast throws InvalidCastException if an element before the match is not a
        /// DhItemOpbouw.
        /// </summary>
        public static DhInstantie GetCompositionFromBuildingPartGroup(DhInstantie roof)
        {
            var item = (DhItemOpbouw)roof.GeefOpbouwItems().Cast<DhItemOpbouw>().Where(x => x.ObjectId == StructureItem.Composition).FirstOrDefault();

            if (item != null && item.Relatie != null && item.Relatie.Count > 0)
            {
                // Only the id in slot 0 is resolved; any later ids in the relation are ignored.
                return roof.Model[item.Relatie[0]] as DhInstantie;
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetCompositionFromBuildingPartGroup, keyed on StructureItem.SolarPanels.
        /// It returns null under the same conditions.
        /// </summary>
        public static DhInstantie GetSolarPanelLayoutFromBuildingPartGroup(DhInstantie roof)
        {
            var item = (DhItemOpbouw)roof.GeefOpbouwItems().Cast<DhItemOpbouw>().Where(x => x.ObjectId == StructureItem.SolarPanels).FirstOrDefault();

            if (item != null && item.Relatie != null && item.Relatie.Count > 0)
            {
                return roof.Model[item.Relatie[0]] as DhInstantie;
            }

            return null;
        }

        /// <summary>
        /// Sloped roof group with panels, plus tiling. AddCustomRoofTilingToRoof falls back to the
        /// composition when the group has no covering item of its own. There is no name parameter,
        /// so no name is written.
        /// </summary>
        public static DhInstantie InstantiateRoofBuildingPartGroupWithSolarPanels(DhInstantiesModel buildingModel, DhModel searchModel)
        {
            DhInstantie roof = InstantiateSlopedRoofWithSolarpanelsBuildingPartGroup(buildingModel, searchModel);
            AddCustomRoofTilingToRoof(roof, buildingModel, searchModel);
            return roof;
        }

        /// <summary>
        /// Sloped roof group without panels, plus tiling, created in the same three steps as the
        /// panel variant.
        /// </summary>
        public static DhInstantie InstantiateRoofBuildingPartGroup(DhInstantiesModel buildingModel, DhModel searchModel)
        {
            DhInstantie roof = InstantiateSlopedRoofBuildingPartGroup(buildingModel, searchModel);
            AddCustomRoofTilingToRoof(roof, buildingModel, searchModel);
            return roof;
        }

        /// <summary>
        /// Links child under parent by writing child.ObjectId into slot 0 of the relation stored in
        /// the parent's structureItem item, replacing the id already there. A child with the
        /// parent's own ObjectId is refused with DhException before anything is written.
        /// </summary>
        private static void SetStructureItem(DhInstantie parent, Guid structureItem, DhInstantie child)
        {
            if (parent.ObjectId == child.ObjectId)
            {
                throw new DhException("Kan instantie niet onder zichzelf hangen");
            }

            (parent.Items[structureItem].Waarde as DhRelatie)[0] = child.ObjectId;
        }

        #endregion Gebouwdelen

        #region Sfn
        /// <summary>
        /// Ambiance phenomenon helper with only two descriptor ids, SO then KM. It is created
        /// through InstantiateWithOutDefaults, so searchModel is not passed on and nothing is
        /// logged.
        /// </summary>
        private static DhInstantie InstantiateAmbiancePhenomenon(Guid sfn, Guid sfnso, Guid sfnkm, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateWithOutDefaults(sfn, new DhBasisGuidLijst { sfnso, sfnkm }, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Obstruction phenomenon. Like the building factories and two roof group methods, it takes
        /// no name parameter, so the name item is left as created.
        /// </summary>
        public static DhInstantie InstantiateObstruction(DhInstantiesModel buildingModel, DhModel searchModel)
        {
            return InstantiateAmbiancePhenomenon(global::GalreLin.SFN.Obstruction, global::GalreLin.SFNSO.Obstruction, global::GalreLin.SFNKM.EmptyObstruction, buildingModel, searchModel);
        }
        /// <summary>
        /// Overhang phenomenon: the same shape as InstantiateObstruction, with the Overhang ids.
        /// </summary>
        public static DhInstantie InstantiateOverhang(DhInstantiesModel buildingModel, DhModel searchModel)
        {
            return InstantiateAmbiancePhenomenon(global::GalreLin.SFN.Overhang, global::GalreLin.SFNSO.Overhang, global::GalreLin.SFNKM.EmptyOverhang, buildingModel, searchModel);
        }
        #endregion Sfn

        #region Gebouw
        /// <summary>
        /// Building helper. It places five descriptor ids in the order FNC, STR, OPB, TYP, KM
        /// behind the GEB id and creates the building through InstantiateWithOutDefaults.
        /// </summary>
        private static DhInstantie InstantiateBuilding(Guid geb, Guid gebFnc, Guid gebStr, Guid gebOpb, Guid gebTyp, Guid gebKm, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateWithOutDefaults(geb, new DhBasisGuidLijst { gebFnc, gebStr, gebOpb, gebTyp, gebKm }, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Corner-roof apartment. The three building factories share STR WoningStramien and TYP
        /// Jaren50, and none takes a name.
        /// </summary>
        public static DhInstantie InstantiateRoofCornerApartment(DhInstantiesModel buildingModel, DhModel searchModel)
        {
            return InstantiateBuilding(GEB.Portiekflat, GEBFNC.Portiekflat, GEBSTR.WoningStramien, GEBOPB.Hoekdak, GEBTYP.Jaren50, GEBKM.Empty, buildingModel, searchModel);
        }
        /// <summary>
        /// Mid-terrace house. It differs from the end-terrace house only in the OPB id
        /// (Tussenwoning versus Hoekwoning); both use KM Empty2, where the apartment uses Empty.
        /// </summary>
        public static DhInstantie InstantiateMidTerraceHouse(DhInstantiesModel buildingModel, DhModel searchModel)
        {
            return InstantiateBuilding(GEB.Eengezinswoning, GEBFNC.Eengezinswoning, GEBSTR.WoningStramien, GEBOPB.Tussenwoning, GEBTYP.Jaren50, GEBKM.Empty2, buildingModel, searchModel);
        }
        /// <summary>
        /// End-terrace house with OPB Hoekwoning; otherwise identical to
        /// InstantiateMidTerraceHouse.
        /// </summary>
        public static DhInstantie InstantiateEndTerraceHouse(DhInstantiesModel buildingModel, DhModel searchModel)
        {
            return InstantiateBuilding(GEB.Eengezinswoning, GEBFNC.Eengezinswoning, GEBSTR.WoningStramien, GEBOPB.Hoekwoning, GEBTYP.Jaren50, GEBKM.Empty2, buildingModel, searchModel);
        }
        #endregion Gebouw

        #region Base
        /// <summary>
        /// Main creation path. Logs the object id and every descriptor id, asks the building model
        /// to create the instance through MaakInstantie with searchModel, then writes the optional
        /// name. For a list holding ids a and b, the log reads "Instantiating instance with BOID x
        /// and DOIDS a, b".
        /// </summary>
        private static DhInstantie Instantiate(Guid boId, DhBasisGuidLijst doIds, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            // The ids are joined with ", " only for the log line; the same list object is then
            // passed to MaakInstantie.
            m_Logger.Info($"Instantiating instance with BOID {boId} and DOIDS {string.Join(", ", doIds.Cast<Guid>().Select(guid => guid.ToString()))}");
            DhInstantie instantie = buildingModel.MaakInstantie(searchModel, boId, doIds);

            // A null name leaves the name item as created. Any other string is written to the item
            // whose key Property.Name returns for the new instance.
            if (name != null)
            {
                instantie.Items[global::GalreLin.Property.Name(instantie)].Waarde = name;
            }
            return instantie;
        }
        /// <summary>
        /// Alternative creation path. It adds the instance with VoegInstantieToe and fetches it
        /// with GeefInstantie using the returned value. searchModel is accepted but not passed on,
        /// and no log line is written; name handling matches Instantiate.
        /// </summary>
        private static DhInstantie InstantiateWithOutDefaults(Guid boId, DhBasisGuidLijst doIds, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie instantie = buildingModel.GeefInstantie(buildingModel.VoegInstantieToe(boId, doIds));

            if (name != null)
            {
                instantie.Items[global::GalreLin.Property.Name(instantie)].Waarde = name;
            }
            return instantie;
        }

        #endregion Base

        #region Con
        /// <summary>
        /// Construction helper. It places four descriptor ids in the order VO, ST, SO, KM behind
        /// the CON id and creates the construction through InstantiateWithOutDefaults.
        /// </summary>
        private static DhInstantie InstantiateConstruction(Guid con, Guid conVo, Guid conSt, Guid conSo, Guid conKm, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateWithOutDefaults(con, new DhBasisGuidLijst { conVo, conSt, conSo, conKm }, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Layout construction with VO Stramien and ST PrincipePlattegrond. It is the only
        /// construction factory that uses VO Stramien.
        /// </summary>
        public static DhInstantie InstantiateLayoutConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexIndelingsprincipePrincipePlattegrond, CONVO.Stramien, CONST.PrincipePlattegrond, CONSO.Indelingsprincipe, CONKM.Nieuw1, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Facade construction. SO VerticaalVlak is shared with the common wall and interior wall
        /// constructions, which differ in their CON, ST and KM ids.
        /// </summary>
        public static DhInstantie InstantiateFacadeConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexVerticaalVlakGevel, CONVO.ConceptueleConstructie, CONST.Gevel, CONSO.VerticaalVlak, CONKM.Nieuw2, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Common wall construction with ST Woningscheider and KM Nieuw3.
        /// </summary>
        public static DhInstantie InstantiateCommonWallConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexVerticaalVlakWoningScheider, CONVO.ConceptueleConstructie, CONST.Woningscheider, CONSO.VerticaalVlak, CONKM.Nieuw3, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Interior wall construction with ST Binnenwand and KM Nieuw4.
        /// </summary>
        public static DhInstantie InstantiateInteriorWallConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexVerticaalVlakBinnenwand, CONVO.ConceptueleConstructie, CONST.Binnenwand, CONSO.VerticaalVlak, CONKM.Nieuw4, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Roof construction, the only one with SO Dakconstructie; its KM is Onderlegger.
        /// </summary>
        public static DhInstantie InstantiateRoofConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexDakConstructie, CONVO.ConceptueleConstructie, CONST.Dak, CONSO.Dakconstructie, CONKM.Onderlegger, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Floor construction under SO HorizontaalVlak, which the balcony construction also uses.
        /// </summary>
        public static DhInstantie InstantiateFloorConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexHorizontaalVlakVloer, CONVO.ConceptueleConstructie, CONST.Vloer, CONSO.HorizontaalVlak, CONKM.Nieuw6, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Window opening construction. The window, roof window, dormer, roof chimney, TrapGat,
        /// LoggiaGat and VideGat constructions share SO GatConstructie and differ in their CON, ST
        /// and KM ids.
        /// </summary>
        public static DhInstantie InstantiateWindowConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexGatConstructieKozijn, CONVO.ConceptueleConstructie, CONST.Kozijn, CONSO.GatConstructie, CONKM.Nieuw7, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Roof window opening with ST Dakraam and KM OnderleggerDakraam.
        /// </summary>
        public static DhInstantie InstantiateRoofWindowConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexGatConstructieDakraam, CONVO.ConceptueleConstructie, CONST.Dakraam, CONSO.GatConstructie, CONKM.OnderleggerDakraam, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Dormer opening with ST Dakkapel. It is a separate instance from the dormer building part
        /// groups.
        /// </summary>
        public static DhInstantie InstantiateDormerConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexGatConstructieDakkapel, CONVO.ConceptueleConstructie, CONST.Dakkapel, CONSO.GatConstructie, CONKM.OnderleggerDakkapel, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Roof chimney opening with ST Dakdoorvoer and KM OnderleggerDakdoorvoer.
        /// </summary>
        public static DhInstantie InstantiateRoofChimneyConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexGatConstructieDakdoorvoer, CONVO.ConceptueleConstructie, CONST.Dakdoorvoer, CONSO.GatConstructie, CONKM.OnderleggerDakdoorvoer, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Stair opening with ST Trapgat and KM OnderleggerTrapgat.
        /// </summary>
        public static DhInstantie InstantiateTrapGatConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexGatConstructieTrapgat, CONVO.ConceptueleConstructie, CONST.Trapgat, CONSO.GatConstructie, CONKM.OnderleggerTrapgat, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Loggia opening with ST LoggiaGat and KM OnderleggerLoggiagat.
        /// </summary>
        public static DhInstantie InstantiateLoggiaGatConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexGatConstructieLoggia, CONVO.ConceptueleConstructie, CONST.LoggiaGat, CONSO.GatConstructie, CONKM.OnderleggerLoggiagat, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Vide opening with ST VideGat and KM OnderleggerVide.
        /// </summary>
        public static DhInstantie InstantiateVideGatConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.GatConstructieVide, CONVO.ConceptueleConstructie, CONST.VideGat, CONSO.GatConstructie, CONKM.OnderleggerVide, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Room face construction with SO Vlak. VO EmptyEPGInstallatie is shared with the EPG
        /// installation construction.
        /// </summary>
        public static DhInstantie InstantiateRoomFaceConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexVlakRuimtevlak, CONVO.EmptyEPGInstallatie, CONST.Ruimtevlak, CONSO.Vlak, CONKM.Nieuw8, buildingModel, searchModel, name);
        }

        /// <summary>
        /// EPG installation construction, with Empty ids for VO, ST and KM.
        /// </summary>
        public static DhInstantie InstantiateEPGInstallationConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.EPGInstallatie, CONVO.EmptyEPGInstallatie, CONST.EmptyEPGInstallatie, CONSO.EPGInstallatie, CONKM.EmptyEPGInstallatie, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Balcony construction under SO HorizontaalVlak, with ST Balkon.
        /// </summary>
        public static DhInstantie InstantiateBalconyConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateConstruction(CON.CylebexHorizontaalVlakBalkon, CONVO.ConceptueleConstructie, CONST.Balkon, CONSO.HorizontaalVlak, CONKM.OnderleggerBalkon, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Takes CON ids but is built through InstantiateRoomGroup. Unlike the other constructions,
        /// it therefore goes through Instantiate with searchModel and is logged. The packed order
        /// still comes out as VO, ST, SO, KM, the same as InstantiateConstruction.
        /// </summary>
        public static DhInstantie InstantiateCalculationConstruction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(CON.RekenConstructie, CONVO.EmptyRekenConstructie, CONST.EmptyRekenConstructie, CONSO.RekenConstructie, CONKM.EmptyRekenConstructie, buildingModel, searchModel, name);
        }

        #endregion Con

        #region Knoop

        /// <summary>
        /// Joint helper. It packs the descriptor ids in the order ST, SO, OPB, KM behind the KN id
        /// and creates the joint through Instantiate.
        /// </summary>
        private static DhInstantie InstantiateJoint(Guid kn, Guid knSt, Guid knSo, Guid knOpb, Guid knKm, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return Instantiate(kn, new DhBasisGuidLijst { knSt, knSo, knOpb, knKm }, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Credentials overload. BouwObject becomes the KN id; SoortType goes to the ST slot, Soort
        /// to SO, Opbouw to OPB and Kenmerk to KM.
        /// </summary>
        public static DhInstantie InstantiateJoint(JointCredentials credentials, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(credentials.BouwObject, credentials.SoortType, credentials.Soort, credentials.Opbouw, credentials.Kenmerk, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Ground floor to facade joint. The four floor-to-wall joints share SO KnoopVloerWand and
        /// OPB Standaard.
        /// </summary>
        public static DhInstantie InstantiateGroundFloorFacadeJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.CylebexGevelVloerBeganeGrond, KNST.GevelVloerBeganeGrond, KNSO.KnoopVloerWand, KNOPB.Standaard, KNKM.OnderleggerGevelVloerBeganeGrond, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Storey floor to facade joint. It differs from the ground floor version in its KN, ST and
        /// KM ids.
        /// </summary>
        public static DhInstantie InstantiateStoreyFloorFacadeJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.CylebexGevelVloerVerdieping, KNST.GevelVloerVerdieping, KNSO.KnoopVloerWand, KNOPB.Standaard, KNKM.OnderleggerGevelVloerVerdieping, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Storey floor to common wall joint, with ST WSWVloerVerdieping.
        /// </summary>
        public static DhInstantie InstantiateStoreyFloorCommonWallJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.CylebexWSWVloerVerdieping, KNST.WSWVloerVerdieping, KNSO.KnoopVloerWand, KNOPB.Standaard, KNKM.OnderleggerWSWVloerVerdieping, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Ground floor to common wall joint, with ST WSWVloerBeganeGrond.
        /// </summary>
        public static DhInstantie InstantiateGroundFloorCommonWallJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.CylebexWSWVloerBeganeGrond, KNST.WSWVloerBeganeGrond, KNSO.KnoopVloerWand, KNOPB.Standaard, KNKM.OnderleggerWSWVloerBeganeGrond, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Layout roof joint, the only joint here with SO KnoopVloerDak.
        /// </summary>
        public static DhInstantie InstantiateLayoutRoofJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.CylebexDakVloerVerdieping, KNST.DakVloerVerdieping, KNSO.KnoopVloerDak, KNOPB.Standaard, KNKM.OnderleggerDakVloerVerdieping, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Window side joint. The three window joints share SO KnoopWandKozijn and each uses its
        /// own OPB id: KozijnAansluitingZijkant, KozijnAansluitingOnder or KozijnAansluitingBoven.
        /// </summary>
        public static DhInstantie InstantiateWindowSideJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.ZijaansluitingKozijn, KNST.ZijaansluitingKozijn, KNSO.KnoopWandKozijn, KNOPB.KozijnAansluitingZijkant, KNKM.OnderleggerKozijnZijkant, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Dormer side joint. The three dormer joints share SO KnoopDak_dakkapel and OPB
        /// DakkapelAansluitingDak.
        /// </summary>
        public static DhInstantie InstantiateDormerSideJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.ZijaansluitingDakkapelOnderlegger, KNST.ZijaansluitingDakkapel, KNSO.KnoopDak_dakkapel, KNOPB.DakkapelAansluitingDak, KNKM.OnderleggerDakkapelZijaansluiting, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Dormer upper joint, with KM OnderleggerDakkapelBovenaansluiting.
        /// </summary>
        public static DhInstantie InstantiateDormerUpperJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.BovenaansluitingDakkapelOnderlegger, KNST.BovenaansluitingDakkapel, KNSO.KnoopDak_dakkapel, KNOPB.DakkapelAansluitingDak, KNKM.OnderleggerDakkapelBovenaansluiting, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Dormer under joint, with KM OnderleggerDakkapelOnderaansluiting.
        /// </summary>
        public static DhInstantie InstantiateDormerUnderJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.OnderaansluitingDakkapelOnderlegger, KNST.OnderaansluitingDakkapel, KNSO.KnoopDak_dakkapel, KNOPB.DakkapelAansluitingDak, KNKM.OnderleggerDakkapelOnderaansluiting, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Window bottom joint, with OPB KozijnAansluitingOnder and KM OnderleggerKozijnOnder.
        /// </summary>
        public static DhInstantie InstantiateWindowBottomJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.OnderaansluitingKozijn, KNST.OnderaansluitingKozijn, KNSO.KnoopWandKozijn, KNOPB.KozijnAansluitingOnder, KNKM.OnderleggerKozijnOnder, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Window top joint, with OPB KozijnAansluitingBoven and KM OnderleggerKozijnBoven.
        /// </summary>
        public static DhInstantie InstantiateWindowTopJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.BovenaansluitingKozijn, KNST.BovenaansluitingKozijn, KNSO.KnoopWandKozijn, KNOPB.KozijnAansluitingBoven, KNKM.OnderleggerKozijnBoven, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Facade to roof side joint under SO KnoopDak_wand, with OPB ZijkantDakStandaard and KM
        /// OnderleggerMetOverstek.
        /// </summary>
        public static DhInstantie InstantiateFacadeRoofJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.ZijkantSchuinDakZijkantDakStandaardOnderlegger, KNST.ZijkantSchuinDak, KNSO.KnoopDak_wand, KNOPB.ZijkantDakStandaard, KNKM.OnderleggerMetOverstek, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Building wall to sloped roof joint, also under SO KnoopDak_wand but with OPB Standaard.
        /// </summary>
        public static DhInstantie InstantiateBuildingWallRoofJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.SchuinDakBouwmuur, KNST.SchuinDakBouwmuur, KNSO.KnoopDak_wand, KNOPB.Standaard, KNKM.OnderleggerDakBouwmuur, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Common wall roof joint, taken from the predefined
        /// JointCredentials.RoofCommonWallRoofEdge through the credentials overload.
        /// </summary>
        public static DhInstantie InstantiateCommonWallRoofJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(JointCredentials.RoofCommonWallRoofEdge, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Gutter joint. It shares its KN, ST, SO and OPB ids with the overhooks gutter joint and
        /// differs only in KM OnderleggerGootOpBeugels.
        /// </summary>
        public static DhInstantie InstantiateGutterJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.DakvoetStandaardOnderlegger, KNST.Dakvoet, KNSO.KnoopDak_wand, KNOPB.DakvoetStandaard, KNKM.OnderleggerGootOpBeugels, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Overhooks gutter joint, with KM OnderleggerOverhoekseGoot.
        /// </summary>
        public static DhInstantie InstantiateOverhooksGutterJoint(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateJoint(KN.DakvoetStandaardOnderlegger, KNST.Dakvoet, KNSO.KnoopDak_wand, KNOPB.DakvoetStandaard, KNKM.OnderleggerOverhoekseGoot, buildingModel, searchModel, name);
        }

        #endregion Knoop

        #region Mat
        /// <summary>
        /// Material helper. It packs five descriptor ids (GRS, SO, VO, MS, KM) behind the MAT id
        /// and creates the material through Instantiate.
        /// </summary>
        private static DhInstantie InstantiateMaterial(Guid mat, Guid matGrs, Guid matSo, Guid matVo, Guid matMs, Guid matKm, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return Instantiate(mat, new DhBasisGuidLijst { matGrs, matSo, matVo, matMs, matKm }, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Roof tile material. The MAT ids go through InstantiatePart, which also packs five ids
        /// behind the first and ends in Instantiate. AddCustomRoofTilingToRoof links the result
        /// into a covering part's PartRoofTile item.
        /// </summary>
        public static DhInstantie InstantiateRoofTilesMaterial(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.MAT.KeramischeTussenPan, global::GalreLin.MATGRS.Terracotta, global::GalreLin.MATSO.Tussenpan, global::GalreLin.MATVO.OVHTussenpan, global::GalreLin.MATMS.NelskampOVHPanH13, global::GalreLin.MATKM.NormaleZijsluitingNatuurrood, buildingModel, searchModel, name);
        }

        #endregion Mat

        #region Obd
        /// <summary>
        /// Part helper. It packs five descriptor ids (SO, OPB, PAT, MS, KM) behind the OD id and
        /// creates the part through Instantiate; nearly every factory in this region ends here.
        /// </summary>
        private static DhInstantie InstantiatePart(Guid od, Guid odSo, Guid odOpb, Guid odPat, Guid odMs, Guid odKm, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return Instantiate(od, new DhBasisGuidLijst { odSo, odOpb, odPat, odMs, odKm }, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Opening-only window connection part. The four window connection parts share SO
        /// AansluitingKozijn and have Empty PAT and MS.
        /// </summary>
        public static DhInstantie InstantiateOpeningConnectionPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.AlleenGatAansluitingKozijn, global::GalreLin.ODSO.AansluitingKozijn, global::GalreLin.ODOPB.AlleenGatAansluitingKozijn, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.AlleenGatAansluitingKozijn, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Bottom connection part; its OD, OPB and KM ids are all named OnderAansluitingKozijn.
        /// </summary>
        public static DhInstantie InstantiateWindowBottomConnectionPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.OnderAansluitingKozijn, global::GalreLin.ODSO.AansluitingKozijn, global::GalreLin.ODOPB.OnderAansluitingKozijn, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.OnderAansluitingKozijn, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Top connection part; its OD, OPB and KM ids are all named BovenAansluitingKozijn.
        /// </summary>
        public static DhInstantie InstantiateWindowTopConnectionPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.BovenAansluitingKozijn, global::GalreLin.ODSO.AansluitingKozijn, global::GalreLin.ODOPB.BovenAansluitingKozijn, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.BovenAansluitingKozijn, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Side connection part; its OD, OPB and KM ids are all named ZijAansluitingKozijn.
        /// </summary>
        public static DhInstantie InstantiateWindowSideConnectionPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.ZijAansluitingKozijn, global::GalreLin.ODSO.AansluitingKozijn, global::GalreLin.ODOPB.ZijAansluitingKozijn, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.ZijAansluitingKozijn, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Doorbell part with OPB Drukschakelaar and KM Afgerond.
        /// </summary>
        public static DhInstantie InstantiateDoorbellPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.Deurbel, global::GalreLin.ODSO.Deurbel, global::GalreLin.ODOPB.Drukschakelaar, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.Afgerond, buildingModel, searchModel, name);
        }

        /// <summary>
        /// PV panel part with PAT MultikristallijnSilicium and MS Abstract.
        /// </summary>
        public static DhInstantie InstantiateSolarPanelPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.PVPaneelMultikristallijnSiliciumGeplaatstVanaf2018, global::GalreLin.ODSO.PVPaneel, global::GalreLin.ODOPB.VlakkePlaatMetAfdekking, global::GalreLin.ODPAT.MultikristallijnSilicium, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.GeplaatstVanaf2018, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Panel part under SO PVTPaneel with PAT AmorfSilicium. It shares OPB
        /// VlakkePlaatMetAfdekking and MS Abstract with the PV panel.
        /// </summary>
        public static DhInstantie InstantiateSolarPanel2Part(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.PVTPaneelVlakkePlaatMetAfdekkingAmorfSiliciumAmorf55, global::GalreLin.ODSO.PVTPaneel, global::GalreLin.ODOPB.VlakkePlaatMetAfdekking, global::GalreLin.ODPAT.AmorfSilicium, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.Amorf55, buildingModel, searchModel, name);
        }

        /// <summary>
        /// PV panel layout part with SO Empty, OPB Paneelverdeling and PAT Berekend.
        /// </summary>
        public static DhInstantie InstantiatePVSystemPanelLayoutPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.PaneelverdelingBerekendVoorPVSysteem, global::GalreLin.ODSO.Empty, global::GalreLin.ODOPB.Paneelverdeling, global::GalreLin.ODPAT.Berekend, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.VoorPVSysteemBerekend, buildingModel, searchModel, name);
        }

        /// <summary>
        /// PVT panel layout part, with the same shape as the PV layout and the PVT OD and KM ids.
        /// </summary>
        public static DhInstantie InstantiatePVTSystemPanelLayoutPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.PaneelverdelingBerekendVoorPVTSysteem, global::GalreLin.ODSO.Empty, global::GalreLin.ODOPB.Paneelverdeling, global::GalreLin.ODPAT.Berekend, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.VoorPVTSysteemBerekend, buildingModel, searchModel, name);
        }

        public static DhInstantie InstantiateSolarCollectorSystemPanelLayoutPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.PaneelverdelingBerekendVoorPVTSysteem, global::GalreLin.ODSO.Empty, global::GalreLin.ODOPB.Paneelverdeling, global::GalreLin.ODPAT.Berekend, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.VoorPVTSysteemBerekend, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Prefab chimney part under SO Schoorsteen. Chimney parts 1 to 3 all use PAT Dakdoorvoer.
        /// </summary>
        public static DhInstantie InstantiateChimney1Part(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.SchoorsteenPrefab, global::GalreLin.ODSO.Schoorsteen, global::GalreLin.ODOPB.MetDoorvoeren, global::GalreLin.ODPAT.Dakdoorvoer, global::GalreLin.ODMS.UbbinkKompakt, global::GalreLin.ODKM.RGA_LTV_MV_WTWø150mmEnRiool, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Two-pipe flue element under SO RookgasDoorvoerElement, with KM _100_150mm.
        /// </summary>
        public static DhInstantie InstantiateChimney2Part(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.RookgasDoorvoerelementTweepijps, global::GalreLin.ODSO.RookgasDoorvoerElement, global::GalreLin.ODOPB.Tweepijps, global::GalreLin.ODPAT.Dakdoorvoer, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM._100_150mm, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Double-walled flue element. It has the same SO as Chimney2Part, with OPB Dubbelwandig
        /// and KM DubbelwandigPlatteKop.
        /// </summary>
        public static DhInstantie InstantiateChimney3Part(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.RookgasDoorvoerelementDubbelwandigPlatteKop, global::GalreLin.ODSO.RookgasDoorvoerElement, global::GalreLin.ODOPB.Dubbelwandig, global::GalreLin.ODPAT.Dakdoorvoer, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.DubbelwandigPlatteKop, buildingModel, searchModel, name);
        }

        public static DhInstantie InstantiateChimney4Part(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.BD.DakdoorvoerCompleetDakdoorvoerMetFrame, global::GalreLin.BDSO.DakdoorvoerCompleet, global::GalreLin.BDOPB.DakdoorvoerMetFrame, global::GalreLin.BDPAT.Empty, global::GalreLin.BDMS.Empty, global::GalreLin.BDKM.EmptyDakDoorvoerFrame, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Brick part with PAT Halfsteensverband, MS Baksteen and KM _100mm.
        /// InstantiateFacadeBuildingPart links one into a wall's outer leaf.
        /// </summary>
        public static DhInstantie InstantiateBrickPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.WandMetselwerk, global::GalreLin.ODSO.Wand, global::GalreLin.ODOPB.Metselwerk, global::GalreLin.ODPAT.Halfsteensverband, global::GalreLin.ODMS.Baksteen, global::GalreLin.ODKM._100mm, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Roof covering part with OPB PannenAfwerking and PAT GewoonPanverband.
        /// AddCustomRoofTilingToRoof creates one per call and links tile material into its
        /// PartRoofTile item.
        /// </summary>
        public static DhInstantie InstantiateRoofCoveringPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.PannendakAfwerking, global::GalreLin.ODSO.Dakafwerking, global::GalreLin.ODOPB.PannenAfwerking, global::GalreLin.ODPAT.GewoonPanverband, global::GalreLin.ODMS.NelskampPannendak, global::GalreLin.ODKM.OVHPanH13, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Parquet floor finish with Empty PAT and MS. InstantiateGroundFloorBuildingPart links it
        /// as the floor covering.
        /// </summary>
        public static DhInstantie InstantiateParquetPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.VloerAfwerkingParketHout, global::GalreLin.ODSO.Vloerafwerking, global::GalreLin.ODOPB.Parket, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.EmptyParket, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Laminate floor finish with PAT LosGelegd and KM TextuurHoutnerf. The storey floor and
        /// two of the loggia floors link it as their covering.
        /// </summary>
        public static DhInstantie InstantiateLaminatePart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.VloerAfwerkingLaminaatHdf, global::GalreLin.ODSO.Vloerafwerking, global::GalreLin.ODOPB.Laminaat, global::GalreLin.ODPAT.LosGelegd, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.TextuurHoutnerf, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Wall-hung toilet combination part with Empty PAT and MS.
        /// </summary>
        public static DhInstantie InstantiateClosetCombinationPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.WandToiletmetBril, global::GalreLin.ODSO.ToiletCombinatie, global::GalreLin.ODOPB.WandToiletMetBril, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.EmptyToiletCombinatie, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Shower mixing tap part under SO TapKraan, with PAT Muurmontage and KM
        /// MetDoucheGarnituur.
        /// </summary>
        public static DhInstantie InstantiateShowerMixingFaucetThermoregulatorWallBasedGarnischPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.DouchemengkraanThermostaatMetDouchegarnituur, global::GalreLin.ODSO.TapKraan, global::GalreLin.ODOPB.DouchemengkraanThermostaat, global::GalreLin.ODPAT.Muurmontage, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.MetDoucheGarnituur, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Prefab balcony slab with KM AfvoerGevelzijde. The three balcony slab methods share SO
        /// Balkonplaat, OPB PrefabPlaat and MS Abstract.
        /// </summary>
        public static DhInstantie InstantiatePrefabBalconyGutterWallSide(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.BalkonplaatPrefabPlaatAfvoerGevelzijde, global::GalreLin.ODSO.Balkonplaat, global::GalreLin.ODOPB.PrefabPlaat, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.AfvoerGevelzijde, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Prefab balcony slab with KM AfvoerBalustradezijde; otherwise shaped like the facade-side
        /// variant.
        /// </summary>
        public static DhInstantie InstantiatePrefabBalconyGutterOutside(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.BalkonplaatPrefabPlaatAfvoerBalustradezijde, global::GalreLin.ODSO.Balkonplaat, global::GalreLin.ODOPB.PrefabPlaat, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.AfvoerBalustradezijde, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Freeform balcony slab with KM VrijeVorm, still under OPB PrefabPlaat.
        /// </summary>
        public static DhInstantie InstantiateFreeformBalcony(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.BalkonplaatVrijeVorm, global::GalreLin.ODSO.Balkonplaat, global::GalreLin.ODOPB.PrefabPlaat, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.VrijeVorm, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Chimney frame in the roof face. The six chimney frame methods share SO SchoorsteenFrame
        /// and MS Abstract.
        /// </summary>
        public static DhInstantie InstantiateBrickChimneyFrameRoofface(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.SchoorsteenFrameSchoorsteenInDakvlak, global::GalreLin.ODSO.SchoorsteenFrame, global::GalreLin.ODOPB.SchoorsteenInDakvlak, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.SchoorsteenInDakVlak, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Left-connected roof-face frame. It has the same OD and OPB ids as
        /// InstantiateBrickChimneyFrameRoofface, with KM AansluitingLinks_mandelig_.
        /// </summary>
        public static DhInstantie InstantiateBrickChimneyFrameRooffaceLeft(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.SchoorsteenFrameSchoorsteenInDakvlak, global::GalreLin.ODSO.SchoorsteenFrame, global::GalreLin.ODOPB.SchoorsteenInDakvlak, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.AansluitingLinks_mandelig_, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Right-connected counterpart, with KM AansluitingRechts_mandelig_.
        /// </summary>
        public static DhInstantie InstantiateBrickChimneyFrameRooffaceRight(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.SchoorsteenFrameSchoorsteenInDakvlak, global::GalreLin.ODSO.SchoorsteenFrame, global::GalreLin.ODOPB.SchoorsteenInDakvlak, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.AansluitingRechts_mandelig_, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Ridge frame with OPB SchoorsteenOpNokMidden and KM SchoorsteenOpNok.
        /// </summary>
        public static DhInstantie InstantiateBrickChimneyFrameRoofRidge(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.SchoorsteenFrameSchoorsteenOpNokMidden, global::GalreLin.ODSO.SchoorsteenFrame, global::GalreLin.ODOPB.SchoorsteenOpNokMidden, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.SchoorsteenOpNok, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Left ridge-edge frame. It shares OPB SchoorsteenOpNokKopgevel with the right variant and
        /// has its own OD and KM ids.
        /// </summary>
        public static DhInstantie InstantiateBrickChimneyFrameRoofRidgeEdgeLeft(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.SchoorsteenFrameSchoorsteenOpNokKopgevelLinks, global::GalreLin.ODSO.SchoorsteenFrame, global::GalreLin.ODOPB.SchoorsteenOpNokKopgevel, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.SchoorsteenOpNokKopgevelLinks, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Right ridge-edge frame, with its own OD and KM ids.
        /// </summary>
        public static DhInstantie InstantiateBrickChimneyFrameRoofRidgeEdgeRight(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.SchoorsteenFrameSchoorsteenOpNokKopgevelRechts, global::GalreLin.ODSO.SchoorsteenFrame, global::GalreLin.ODOPB.SchoorsteenOpNokKopgevel, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.SchoorsteenOpNokKopgevelRechts, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Brick pier part under SO WandElement, with MS Baksteen.
        /// </summary>
        public static DhInstantie InstantiateBrickPierPart(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.PenantBaksteen, global::GalreLin.ODSO.WandElement, global::GalreLin.ODOPB.Penant, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Baksteen, global::GalreLin.ODKM.PenantBaksteenEmpty, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Flat roof panel mounting frame, with PAT PlatdakMontage.
        /// </summary>
        public static DhInstantie InstantiateFlatroofSolarpanelSupport(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.ZonnepaneelMontageframePlatDak, global::GalreLin.ODSO.ZonnepaneelMontage, global::GalreLin.ODOPB.Montageframe, global::GalreLin.ODPAT.PlatdakMontage, global::GalreLin.ODMS.Abstract, global::GalreLin.ODKM.ZonnepaneelFrameEmpty, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Foundation-facade knot created as an OD part through InstantiatePart, not through the
        /// joint helpers. Its KM is EigenWaardeKnoopFunderingGevel.
        /// </summary>
        public static DhInstantie InstantiatePerimeter(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.KnoopFunderingGevel, global::GalreLin.ODSO.Knoop, global::GalreLin.ODOPB.FunderingGevel, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.EigenWaardeKnoopFunderingGevel, buildingModel, searchModel, name);
        }

        /// <summary>
        /// CV duct part with KM _22x1_2mm. InstantiateHeatingDistributionSystem links one under
        /// PartDuct.
        /// </summary>
        public static DhInstantie InstantiateCvDuct(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.CvLeidingBuis, global::GalreLin.ODSO.CvLeiding, global::GalreLin.ODOPB.BuisLeiding, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM._22x1_2mm, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Supply pipe part with KM OngeisoleerdVariabel. InstantiateWaterDistributionSystem links
        /// one under PartDuct.
        /// </summary>
        public static DhInstantie InstantiateSupplyPipe(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(global::GalreLin.OD.AanvoerleidingBuis, global::GalreLin.ODSO.Aanvoerleiding, global::GalreLin.ODOPB.BuisLeiding, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.OngeisoleerdVariabel, buildingModel, searchModel, name);
        }

        /// <summary>
        /// Combi boiler part. After creation, ZetEigenschap sets PartWithinEPCLimits to true and
        /// PartHRwwLabel to false. The heating water system links it as the preferential heater.
        /// </summary>
        public static DhInstantie InstantiateCombiBoilerCW4(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie boiler = InstantiatePart(global::GalreLin.OD.CvCombiketelCW4, global::GalreLin.ODSO.CvCombiketel, global::GalreLin.ODOPB.HR_CW_Ketel, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.Variabel, buildingModel, searchModel, name);
            boiler.ZetEigenschap(global::GalreLin.Property.PartWithinEPCLimits, true);
            boiler.ZetEigenschap(global::GalreLin.Property.PartHRwwLabel, false);
            return boiler;
        }

        /// <summary>
        /// Heating distribution system part with a new CV duct linked under its PartDuct item. Each
        /// call adds two instances, and the name goes only to the system.
        /// </summary>
        public static DhInstantie InstantiateHeatingDistributionSystem(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie distributionSystem = InstantiatePart(global::GalreLin.OD.NTA8800DistributieSysteemTweepijpsSysteem, global::GalreLin.ODSO.Distributiesysteem, global::GalreLin.ODOPB.Tweepijpssysteem, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.LeidingisolatieOnbekendGeheelInGeconditioneerdeRuimte, buildingModel, searchModel, name);

            DhInstantie cvDuct = InstantiateCvDuct(buildingModel, searchModel);
            SetStructureItem(distributionSystem, StructureItem.PartDuct, cvDuct);

            return distributionSystem;
        }

        /// <summary>
        /// Tap water distribution system. It writes the text "onbekend" to PartInsulationValves,
        /// then links a new supply pipe under PartDuct.
        /// </summary>
        public static DhInstantie InstantiateWaterDistributionSystem(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie distributionSystem = InstantiatePart(global::GalreLin.OD.DistributiesysteemTapwaterIndividueelTapwater, global::GalreLin.ODSO.DistributiesysteemTapwater, global::GalreLin.ODOPB.IndividueelTapwater, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.EmptyDistributiesysteemTapwater, buildingModel, searchModel, name);
            distributionSystem.ZetEigenschap(global::GalreLin.Property.PartInsulationValves, "onbekend");

            DhInstantie supplyPipe = InstantiateSupplyPipe(buildingModel, searchModel);
            SetStructureItem(distributionSystem, StructureItem.PartDuct, supplyPipe);

            return distributionSystem;
        }

        /// <summary>
        /// Heating release system whose PartTemperatureClassHeating is written as the string
        /// "65/55". The value is stored as text, not as numbers.
        /// </summary>
        public static DhInstantie InstantiateHeatingReleaseSystem(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie releaseSystem = InstantiatePart(global::GalreLin.OD.AfgiftesysteemVerwarming, global::GalreLin.ODSO.AfgiftesysteemVerwarming, global::GalreLin.ODOPB.IndividueelOfCollectiefIndividueelBemeterd, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.EmptyAfgiftesysteemVerwarming, buildingModel, searchModel, name);
            releaseSystem.ZetEigenschap(global::GalreLin.Property.PartTemperatureClassHeating, "65/55");
            return releaseSystem;
        }

        /// <summary>
        /// Tap water release system whose PartDiameterDuctKitchenSink is set to the string
        /// "8&lt;diameter&lt;=10".
        /// </summary>
        public static DhInstantie InstantiateWaterReleaseSystem(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            DhInstantie releaseSystem = InstantiatePart(global::GalreLin.OD.AfgiftesysteemTapwater, global::GalreLin.ODSO.AfgiftesysteemTapwater, global::GalreLin.ODOPB.VoorWoning, global::GalreLin.ODPAT.Empty, global::GalreLin.ODMS.Empty, global::GalreLin.ODKM.EmptyAfgiftesysteemTapwater, buildingModel, searchModel, name);
            releaseSystem.ZetEigenschap(global::GalreLin.Property.PartDiameterDuctKitchenSink, "8<diameter<=10");
            return releaseSystem;
        }

        /// <summary>
        /// Part built from literal GUIDs, passed in the InstantiatePart order OD, SO, OPB, PAT, MS,
        /// KM.
        /// </summary>
        public static DhInstantie GootOmzetting(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiatePart(new Guid("553cbfc5-1e30-47c5-8c7b-edb775814e02"),
                new Guid("4eb3efb6-628c-41b2-aa4c-b29d1d0d8611"),
                new Guid("71ed4cf3-7214-4558-a05d-448d76e4905e"),
                new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"),
                new Guid("df97e305-246c-453b-9f6b-a255994329a7"),
                new Guid("3470a2d6-2056-4f1c-a444-605c08644e9c"),
                buildingModel, searchModel, name);
        }
        #endregion Obd

        #region Rug
        /// <summary>
        /// Room group helper. It packs four descriptor ids (SO, ST, OPB, KM) behind the RUG id and
        /// creates the group through Instantiate.
        /// </summary>
        private static DhInstantie InstantiateRoomGroup(Guid rug, Guid rugSo, Guid rugSt, Guid rugOpb, Guid rugKm, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return Instantiate(rug, new DhBasisGuidLijst { rugSo, rugSt, rugOpb, rugKm }, buildingModel, searchModel, name);
        }
        /// <summary>
        /// House room group with OPB WoonfunctiesNietInWoongebouw. SO Bouwwerk is shared with the
        /// apartment group.
        /// </summary>
        public static DhInstantie InstantiateHouseRoomGroup(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.Woning, global::GalreLin.RUGSO.Bouwwerk, global::GalreLin.RUGST.Woning, global::GalreLin.RUGOPB.WoonfunctiesNietInWoongebouw, global::GalreLin.RUGKM.EmptyWoning, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Apartment room group with OPB WoonfunctiesInWoongebouw.
        /// </summary>
        public static DhInstantie InstantiateApartmentRoomGroup(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.Woongebouw, global::GalreLin.RUGSO.Bouwwerk, global::GalreLin.RUGST.Woongebouw, global::GalreLin.RUGOPB.WoonfunctiesInWoongebouw, global::GalreLin.RUGKM.EmptyWoongebouw, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Usage area group. The three area methods share SO OppervlakteNEN2580 and OPB
        /// EmptyoppervlakteNEN2580 and differ in RUG, ST and KM.
        /// </summary>
        public static DhInstantie InstantiateUsageArea(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.NEN2580Gebruiksoppervlakte, global::GalreLin.RUGSO.OppervlakteNEN2580, global::GalreLin.RUGST.GebruiksoppervlakteNEN2580, global::GalreLin.RUGOPB.EmptyoppervlakteNEN2580, global::GalreLin.RUGKM.EmptyGebruiksoppervlakteNEN2580, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Gross floor area group, with ST BrutoVloeroppervlakteNEN2580.
        /// </summary>
        public static DhInstantie InstantiateGrossArea(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.NEN2580BrutoVloeroppervlakte, global::GalreLin.RUGSO.OppervlakteNEN2580, global::GalreLin.RUGST.BrutoVloeroppervlakteNEN2580, global::GalreLin.RUGOPB.EmptyoppervlakteNEN2580, global::GalreLin.RUGKM.EmptyBrutoVloeroppervlakteNEN2580, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Net floor area group, with ST NettoVloeroppervlakteNEN2580.
        /// </summary>
        public static DhInstantie InstantiateNetArea(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.NEN2580NettoVloeroppervlakte, global::GalreLin.RUGSO.OppervlakteNEN2580, global::GalreLin.RUGST.NettoVloeroppervlakteNEN2580, global::GalreLin.RUGOPB.EmptyoppervlakteNEN2580, global::GalreLin.RUGKM.EmptyNettoVloeroppervlakteNEN2580, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Residential function group, with OPB BouwbesluitRuimten.
        /// </summary>
        public static DhInstantie InstantiateResidentialFunction(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.Woonfunctie, global::GalreLin.RUGSO.Woonfunctie, global::GalreLin.RUGST.EmptyWoonfunctie, global::GalreLin.RUGOPB.BouwbesluitRuimten, global::GalreLin.RUGKM.EmptyWoonfunctie, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Residential area under SO Bouwbesluitgebied, which the misc area shares.
        /// </summary>
        public static DhInstantie InstantiateResidentialArea(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.Verblijfsgebied, global::GalreLin.RUGSO.Bouwbesluitgebied, global::GalreLin.RUGST.Verblijfsgebied, global::GalreLin.RUGOPB.EmptyVerblijfsgebied, global::GalreLin.RUGKM.EmptyVerblijfsgebied, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Misc area, with ST Restgebied.
        /// </summary>
        public static DhInstantie InstantiateMiscArea(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.Restgebied, global::GalreLin.RUGSO.Bouwbesluitgebied, global::GalreLin.RUGST.Restgebied, global::GalreLin.RUGOPB.EmptyRestgebied, global::GalreLin.RUGKM.EmptyRestgebied, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Climate zone. The climate zone, calculation zone and energy building share their RUG,
        /// SO, OPB and KM ids and differ only in ST.
        /// </summary>
        public static DhInstantie InstantiateClimateZone(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.Energieprestiegroep, global::GalreLin.RUGSO.Energieprestatiegroep, global::GalreLin.RUGST.Klimatiseringszone, global::GalreLin.RUGOPB.EmptyEnergieprestatiegroep, global::GalreLin.RUGKM.EnergieprestatieRuimte, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Calculation zone, with ST Rekenzone.
        /// </summary>
        public static DhInstantie InstantiateCalculationZone(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.Energieprestiegroep, global::GalreLin.RUGSO.Energieprestatiegroep, global::GalreLin.RUGST.Rekenzone, global::GalreLin.RUGOPB.EmptyEnergieprestatiegroep, global::GalreLin.RUGKM.EnergieprestatieRuimte, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Own-plot environment group. It shares OPB and KM EmptyOmgeving with the outside-plot
        /// group.
        /// </summary>
        public static DhInstantie InstantiateEnvironmentOwnPlot(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.OmgevingEigenPerceel, global::GalreLin.RUGSO.OmgevingEigenPerceel, global::GalreLin.RUGST.EmptyOmgeving, global::GalreLin.RUGOPB.EmptyOmgeving, global::GalreLin.RUGKM.EmptyOmgeving, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Outside-plot environment, with ST EmptyOmgeving2.
        /// </summary>
        public static DhInstantie InstantiateEnvironmentOutsidePlot(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.OmgevingBuitenPerceel, global::GalreLin.RUGSO.OmgevingBuitenPerceel, global::GalreLin.RUGST.EmptyOmgeving2, global::GalreLin.RUGOPB.EmptyOmgeving, global::GalreLin.RUGKM.EmptyOmgeving, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Energy building group, with ST EnergieGebouw.
        /// </summary>
        public static DhInstantie InstantiateEnergyBuilding(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.Energieprestiegroep, global::GalreLin.RUGSO.Energieprestatiegroep, global::GalreLin.RUGST.EnergieGebouw, global::GalreLin.RUGOPB.EmptyEnergieprestatiegroep, global::GalreLin.RUGKM.EnergieprestatieRuimte, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Unheated zone. It has its own RUG id but the same SO, OPB and KM ids as the climate
        /// zone.
        /// </summary>
        public static DhInstantie InstantiateUnheatedZone(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoomGroup(global::GalreLin.RUG.EnergieprestatiegroepOnverwarmdeZone, global::GalreLin.RUGSO.Energieprestatiegroep, global::GalreLin.RUGST.OnverwarmdeZone, global::GalreLin.RUGOPB.EmptyEnergieprestatiegroep, global::GalreLin.RUGKM.EnergieprestatieRuimte, buildingModel, searchModel, name);
        }
        #endregion Rug
        #region Ru
        /// <summary>
        /// Room helper. Creates the room through Instantiate, then removes from the building model
        /// every instance whose id is listed in the room's RoomFaces relation. The ids themselves
        /// are not cleared from that relation here.
        /// </summary>
        private static DhInstantie InstantiateRoom(Guid ru, Guid ruSo, Guid ruSt, Guid ruOpb, Guid ruKm, DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            // The list is packed as ST, SO, OPB, KM, not in parameter order, so the caller's ruSt
            // lands in the first slot and ruSo in the second.
            DhInstantie room = Instantiate(ru, new DhBasisGuidLijst { ruSt, ruSo, ruOpb, ruKm }, buildingModel, searchModel, name);

            DhItemOpbouw relaties = room.Items[StructureItem.RoomFaces] as DhItemOpbouw;
            // The as-cast yields null for a missing item or one of another type. Together with the
            // null-conditional, this means no removal happens when either the item or its relation
            // list is null.
            if (relaties?.Relatie != null)
            {
                for (int i = 0; i < relaties.Relatie.Count; i++)
                {
                    buildingModel.VerwijderInstantie(relaties.Relatie[i]);
                }
            }

            return room;
        }

        /// <summary>
        /// Residential room. All thirteen room factories use OPB Standaard.
        /// </summary>
        public static DhInstantie InstantiateResidentialRoom(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.VerblijfsRuimte, global::GalreLin.RUSO.VerblijfsRuimte, global::GalreLin.RUST.Empty, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.Empty, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Crawl space room under SO OverigeRuimte, with ST Kruipruimte.
        /// </summary>
        public static DhInstantie InstantiateCrawlSpace(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.Kruipruimte, global::GalreLin.RUSO.OverigeRuimte, global::GalreLin.RUST.Kruipruimte, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.Empty, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Outside air handled as a room: SO Buiten, ST Lucht and KM Buitengeluid.
        /// </summary>
        public static DhInstantie InstantiateOutsideAir(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.LuchtBuiten, global::GalreLin.RUSO.Buiten, global::GalreLin.RUST.Lucht, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.Buitengeluid, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Outside soil under SO Buiten, with ST Bodem.
        /// </summary>
        public static DhInstantie InstantiateOutsideSoil(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.BodemBuiten, global::GalreLin.RUSO.Buiten, global::GalreLin.RUST.Bodem, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.Empty, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Left neighbour room. It differs from the right neighbour only in KM (BurenLinks versus
        /// BurenRechts).
        /// </summary>
        public static DhInstantie InstantiateNeighborLeft(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.Buren, global::GalreLin.RUSO.Binnenruimte, global::GalreLin.RUST.Buren, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.BurenLinks, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Right neighbour room, with KM BurenRechts.
        /// </summary>
        public static DhInstantie InstantiateNeighborRight(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.Buren, global::GalreLin.RUSO.Binnenruimte, global::GalreLin.RUST.Buren, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.BurenRechts, buildingModel, searchModel, name);
        }
        /// <summary>
        /// EPG installation room under SO EnergiePrestatieRuimte.
        /// </summary>
        public static DhInstantie InstantiateInstallationRoom(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.EPGInstallatieRuimte, global::GalreLin.RUSO.EnergiePrestatieRuimte, global::GalreLin.RUST.EPGInstallatieRuimte, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.Empty, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Toilet room. It shares RU and SO SanitaireRuimte with the bathroom and differs only in
        /// ST.
        /// </summary>
        public static DhInstantie InstantiateToiletRoom(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.SanitaireRuimte, global::GalreLin.RUSO.SanitaireRuimte, global::GalreLin.RUST.ToiletRuimte, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.Empty, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Bathroom, with ST BadRuimte.
        /// </summary>
        public static DhInstantie InstantiateBathRoom(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.SanitaireRuimte, global::GalreLin.RUSO.SanitaireRuimte, global::GalreLin.RUST.BadRuimte, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.Empty, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Circulation room, with RU, SO and ST all VerkeersRuimte.
        /// </summary>
        public static DhInstantie InstantiateCirculation(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.VerkeersRuimte, global::GalreLin.RUSO.VerkeersRuimte, global::GalreLin.RUST.VerkeersRuimte, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.Empty, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Technical room, with RU, SO and ST all TechnischeRuimte.
        /// </summary>
        public static DhInstantie InstantiateTechnicalRoom(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.TechnischeRuimte, global::GalreLin.RUSO.TechnischeRuimte, global::GalreLin.RUST.TechnischeRuimte, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.Empty, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Misc room. It shares RU, SO and KM OverigeRuimte with the storage room and differs only
        /// in ST.
        /// </summary>
        public static DhInstantie InstantiatemiscRoom(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.OverigeRuimte, global::GalreLin.RUSO.OverigeRuimte, global::GalreLin.RUST.OverigeRuimte, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.OverigeRuimte, buildingModel, searchModel, name);
        }
        /// <summary>
        /// Storage room, with ST BergRuimte.
        /// </summary>
        public static DhInstantie InstantiateStorageRoom(DhInstantiesModel buildingModel, DhModel searchModel, string name = null)
        {
            return InstantiateRoom(global::GalreLin.RU.OverigeRuimte, global::GalreLin.RUSO.OverigeRuimte, global::GalreLin.RUST.BergRuimte, global::GalreLin.RUOPB.Standaard, global::GalreLin.RUKM.OverigeRuimte, buildingModel, searchModel, name);
        }

        #endregion Ru
    }
}
