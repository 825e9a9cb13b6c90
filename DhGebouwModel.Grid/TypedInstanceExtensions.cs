/*
 * Extension methods that walk a building's instance model and return related instances, mostly
 * wrapped as ITypedInstance<T>, so navigation calls can be chained by type. Each step either asks
 * InstanceTree.GetSubInstances for one StructureItem of an instance, or calls a DhInstantiesModel
 * lookup that returns a guid list. Guid lists are turned into instances with Instances and
 * narrowed with WithPartObject, and the private Chain helper joins these two steps. The long
 * room-group paths from a building down to installation rooms are therefore written as alternating
 * Chain and WithPartObject calls. Boolean helpers classify joints and constructions by testing
 * whether given ids are among an instance's part object ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGeometrie;
using DhObject;
using GalreLin;

namespace DhGebouwModel.Grid
{
    public static class TypedInstanceExtensions
    {
        /// <summary>
        /// Resolves each guid through instanceModel.GeefInstantie and keeps list order.
        /// Cast&lt;Guid&gt; throws InvalidCastException if the list yields anything other than Guid
        /// values. Results are not null-filtered, so whatever GeefInstantie gives for an id ends up
        /// in the list as is.
        /// </summary>
        public static List<DhInstantie> Instances(this DhBasisGuidLijst guids, DhInstantiesModel instanceModel)
            => guids.Cast<Guid>().Select(instanceModel.GeefInstantie).ToList();

        /// <summary>
        /// Keeps only the instances whose part object ids include partObjectId, in input order. The
        /// result is materialised with ToList, and empty input gives an empty list.
        /// </summary>
        public static List<DhInstantie> WithPartObject(this IEnumerable<DhInstantie> instances, Guid partObjectId)
            => instances.Where(instance => instance.GeefDeelObjectIds().Contains(partObjectId)).ToList();

        public static TypedInstance<T> Typed<T>(this DhInstantie instance) where T : IInstanceType
            => new TypedInstance<T>(instance);

        /// <summary>
        /// This is lazy, so every enumeration of the result creates fresh TypedInstance wrappers.
        /// </summary>
        public static IEnumerable<ITypedInstance<T>> Typed<T>(this IEnumerable<DhInstantie> instances) where T : IInstanceType
            => instances.Select(instance => instance.Typed<T>());

        /// <summary>
        /// Unwraps typed instances and drops both null wrappers and wrappers with a null Instance,
        /// so the result can be shorter than the input.
        /// </summary>
        public static List<DhInstantie> Instances<T>(this IEnumerable<ITypedInstance<T>> instances) where T : IInstanceType
            => instances.Select(instance => instance?.Instance).Where(instance => instance != null).ToList();

        /// <summary>
        /// Order is facades, common walls, layouts, then roofs; balconies are not included, unlike
        /// TopLevelConstructions. Concatenating the layout and roof lists into an IConstruction
        /// list only compiles because ITypedInstance&lt;T&gt; converts covariantly to
        /// ITypedInstance&lt;IConstruction&gt; for those element types.
        /// </summary>
        public static List<ITypedInstance<IConstruction>> Constructions(this TypedInstance<IBuilding> instance)
            => instance.Walls().Concat(instance.Layouts()).Concat(instance.Roofs()).ToList();

        public static List<ITypedInstance<IConstruction>> Facades(this ITypedInstance<IBuilding> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.BuildingFacades).Typed<IConstruction>().ToList();

        public static List<ITypedInstance<IConstruction>> CommonWalls(this ITypedInstance<IBuilding> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.BuildingCommonWalls).Typed<IConstruction>().ToList();

        /// <summary>
        /// Facades come first and common walls second; duplicates are not removed.
        /// </summary>
        public static List<ITypedInstance<IConstruction>> Walls(this TypedInstance<IBuilding> instance)
            => instance.Facades().Concat(instance.CommonWalls()).ToList();

        public static List<ITypedInstance<ILayoutConstruction>> Layouts(this ITypedInstance<IBuilding> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.BuildingLayouts).Typed<ILayoutConstruction>().ToList();

        public static List<ITypedInstance<IConstruction>> LayoutConstructions(this ITypedInstance<ILayoutConstruction> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.LayoutConstructions).Typed<IConstruction>().ToList();

        public static List<ITypedInstance<IRoofConstruction>> Roofs(this ITypedInstance<IBuilding> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.BuildingRoofs).Typed<IRoofConstruction>().ToList();

        public static List<ITypedInstance<IConstruction>> Balconies(this ITypedInstance<IBuilding> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.BuildingBalconies).Typed<IConstruction>().ToList();

        /// <summary>
        /// Follows the building's room groups and takes the first one carrying RUGSO.Bouwwerk.
        /// First throws InvalidOperationException when none matches. The cast of InstantiesModel
        /// throws InvalidCastException if the model is not a DhInstantiesModel, and the same holds
        /// for every method below that uses this cast.
        /// </summary>
        public static ITypedInstance<IBuildingRoomGroup> BuildingRoomGroup(this ITypedInstance<IBuilding> instance)
        {
            var instanceModel = (DhInstantiesModel) instance.Instance.Model.InstantiesModel;
            return new[] { instance.Instance }.Chain(instanceModel.GeefGebouwRuimtegroepen, instanceModel)
                .WithPartObject(RUGSO.Bouwwerk)
                .First().Typed<IBuildingRoomGroup>();
        }

        public static ITypedInstance<IPart> LegacyPerimeter(this ITypedInstance<IBuilding> instance)
        {
            var instanceModel = (DhInstantiesModel) instance.Instance.Model.InstantiesModel;
            // Ascending order by the ZMax of each layout's world-surface bounding box, then First,
            // picks the layout whose top is lowest. For layouts with ZMax 0.0, 2.8 and 5.6, the
            // 0.0 one is chosen. OrderBy is stable, so ties keep model order. Without layouts,
            // First throws. The layout's fillings are unwrapped, expanded to their parts, and the
            // first part carrying ODOPB.FunderingBeganeGrondvloer is returned, or null if there is
            // none.
            var perimeter = instance.Layouts().OrderBy(layout => ConstructionGeometry.GetWorldSurface(layout.Instance).BoundingBox.ZMax).First()
                .Fillings()
                .Instances<IBuildingPart>()
                .Chain(instanceModel.GeefBouwdeelOnderdelen, instanceModel)
                .WithPartObject(ODOPB.FunderingBeganeGrondvloer)
                .FirstOrDefault();
            return perimeter?.Typed<IPart>();
        }

        public static ITypedInstance<IPart> Perimeter(this ITypedInstance<IBuilding> instance)
        {
            var instanceModel = (DhInstantiesModel) instance.Instance.Model.InstantiesModel;
            // Uses the same lowest-layout selection and filling expansion as LegacyPerimeter; only
            // the part object filter differs (ODOPB.FunderingGevel). It returns null when no part
            // matches.
            var perimeter = instance.Layouts().OrderBy(layout => ConstructionGeometry.GetWorldSurface(layout.Instance).BoundingBox.ZMax).First()
                .Fillings()
                .Instances<IBuildingPart>()
                .Chain(instanceModel.GeefBouwdeelOnderdelen, instanceModel)
                .WithPartObject(ODOPB.FunderingGevel)
                .FirstOrDefault();
            return perimeter?.Typed<IPart>();
        }

        public static ITypedInstance<IUsageAreaRoomGroup> UsageArea(this ITypedInstance<IBuildingRoomGroup> instance)
        {
            var instanceModel = (DhInstantiesModel) instance.Instance.Model.InstantiesModel;
            // Takes the first sub room group carrying RUGST.GebruiksoppervlakteNEN2580 and throws
            // if there is none.
            return new[] { instance.Instance }.Chain(instanceModel.GeefRuimtegroepSubRuimtegroepen, instanceModel)
                .WithPartObject(RUGST.GebruiksoppervlakteNEN2580)
                .First().Typed<IUsageAreaRoomGroup>();
        }

        public static ITypedInstance<IEnergyBuildingRoomGroup> EnergyBuilding(this ITypedInstance<IUsageAreaRoomGroup> instance)
        {
            var instanceModel = (DhInstantiesModel) instance.Instance.Model.InstantiesModel;
            // Takes the first sub room group carrying RUGST.EnergieGebouw. Like UsageArea, it
            // throws rather than returning null when nothing matches.
            return new[] { instance.Instance }.Chain(instanceModel.GeefRuimtegroepSubRuimtegroepen, instanceModel)
                .WithPartObject(RUGST.EnergieGebouw)
                .First().Typed<IEnergyBuildingRoomGroup>();
        }

        public static ITypedInstance<IRoomGroup> UnheatedZone(this ITypedInstance<IUsageAreaRoomGroup> instance)
        {
            var instanceModel = (DhInstantiesModel) instance.Instance.Model.InstantiesModel;
            // Unlike the neighbouring lookups, a missing RUGST.OnverwarmdeZone group gives null
            // through FirstOrDefault instead of an exception.
            var unheatedZone = new[] { instance.Instance }.Chain(instanceModel.GeefRuimtegroepSubRuimtegroepen, instanceModel)
                .WithPartObject(RUGST.OnverwarmdeZone)
                .FirstOrDefault();
            return unheatedZone?.Typed<IRoomGroup>();
        }

        public static List<ITypedInstance<IClimateZoneRoomGroup>> ClimateZones(this ITypedInstance<IEnergyBuildingRoomGroup> instance)
        {
            var instanceModel = (DhInstantiesModel) instance.Instance.Model.InstantiesModel;
            // Returns every matching climate zone, not just the first; the list is empty when none
            // carries RUGST.Klimatiseringszone.
            return new[] { instance.Instance }.Chain(instanceModel.GeefRuimtegroepSubRuimtegroepen, instanceModel)
                .WithPartObject(RUGST.Klimatiseringszone).Typed<IClimateZoneRoomGroup>()
                .ToList();
        }

        public static List<ITypedInstance<ICalculationZoneRoomGroup>> CalculationZones(this ITypedInstance<IClimateZoneRoomGroup> instance)
        {
            var instanceModel = (DhInstantiesModel) instance.Instance.Model.InstantiesModel;
            // Returns all sub room groups carrying RUGST.Rekenzone, in model order.
            return new[] { instance.Instance }.Chain(instanceModel.GeefRuimtegroepSubRuimtegroepen, instanceModel)
                .WithPartObject(RUGST.Rekenzone).Typed<ICalculationZoneRoomGroup>()
                .ToList();
        }

        public static List<DhInstantie> Installations(this ITypedInstance<IBuilding> instance)
        {
            var instanceModel = (DhInstantiesModel) instance.Instance.Model.InstantiesModel;
            // Repeats the room-group path of BuildingRoomGroup, UsageArea, EnergyBuilding and
            // ClimateZones, but keeps every match at each level instead of the first. A level with
            // no match gives an empty list, not an exception. It then goes through rooms with
            // RUST.EPGInstallatieRuimte and constructions with CONSO.EPGInstallatie to the
            // building parts that GeefRuimteConstructieGatKnooplijnBouwdelen returns for those
            // constructions.
            return new[] { instance.Instance }.Chain(instanceModel.GeefGebouwRuimtegroepen, instanceModel)
                .WithPartObject(RUGSO.Bouwwerk)
                .Chain(instanceModel.GeefRuimtegroepSubRuimtegroepen, instanceModel)
                .WithPartObject(RUGST.GebruiksoppervlakteNEN2580)
                .Chain(instanceModel.GeefRuimtegroepSubRuimtegroepen, instanceModel)
                .WithPartObject(RUGST.EnergieGebouw)
                .Chain(instanceModel.GeefRuimtegroepSubRuimtegroepen, instanceModel)
                .WithPartObject(RUGST.Klimatiseringszone)
                .Chain(instanceModel.GeefRuimtegroepRuimtes, instanceModel)
                .WithPartObject(RUST.EPGInstallatieRuimte)
                .Chain(instanceModel.GeefRuimteConstructies, instanceModel)
                .WithPartObject(CONSO.EPGInstallatie)
                .Chain(instanceModel.GeefRuimteConstructieGatKnooplijnBouwdelen, instanceModel);
        }

        public static List<DhInstantie> EpgConstructions(this ITypedInstance<IBuilding> instance)
        {
            var instanceModel = (DhInstantiesModel) instance.Instance.Model.InstantiesModel;
            // Follows the same path as Installations but stops at the CONSO.EPGInstallatie
            // constructions, so Installations equals this result followed by one more Chain step.
            return new[] { instance.Instance }.Chain(instanceModel.GeefGebouwRuimtegroepen, instanceModel)
                .WithPartObject(RUGSO.Bouwwerk)
                .Chain(instanceModel.GeefRuimtegroepSubRuimtegroepen, instanceModel)
                .WithPartObject(RUGST.GebruiksoppervlakteNEN2580)
                .Chain(instanceModel.GeefRuimtegroepSubRuimtegroepen, instanceModel)
                .WithPartObject(RUGST.EnergieGebouw)
                .Chain(instanceModel.GeefRuimtegroepSubRuimtegroepen, instanceModel)
                .WithPartObject(RUGST.Klimatiseringszone)
                .Chain(instanceModel.GeefRuimtegroepRuimtes, instanceModel)
                .WithPartObject(RUST.EPGInstallatieRuimte)
                .Chain(instanceModel.GeefRuimteConstructies, instanceModel)
                .WithPartObject(CONSO.EPGInstallatie);
        }

        /// <summary>
        /// For each instance, calls f with its ObjectId, resolves the guids, and flattens the
        /// results in input order. Duplicates stay: a child listed under two parents appears twice.
        /// </summary>
        private static List<DhInstantie> Chain(this IEnumerable<DhInstantie> instances, Func<Guid, DhBasisGuidLijst> f
            , DhInstantiesModel instanceModel) =>
            instances.SelectMany(instance => f(instance.ObjectId).Instances(instanceModel)).ToList();

        public static RoofType GetRoofType(this TypedInstance<IRoofConstruction> construction)
        {
            // Fillings is evaluated twice here, and each call rebuilds its list, including the
            // building-part-group substitution.
            if (!construction.Fillings().Any())
                return RoofType.Unknown;
            // Only the first filling decides the type; later fillings are ignored.
            var delObjects = construction.Fillings().FirstOrDefault().Instance.GeefDeelObjectIds();
            // The pitched check runs first, so a filling carrying both BDSO.HellendDak and
            // BDGSO.Dakvlak is reported as Pitched.
            if (delObjects.Contains(BDSO.HellendDak))
                return RoofType.Pitched;
            if (delObjects.Contains(BDGSO.Dakvlak))
                return RoofType.Flat;
            return RoofType.Unknown;
        }

        /// <summary>
        /// A null roomGroup gives null. Otherwise it returns the first sub room group carrying
        /// partObjectId, or null.
        /// </summary>
        private static DhInstantie GetSubUsageAreaGroup(DhInstantiesModel instanceModel, DhInstantie roomGroup, Guid partObjectId)
        {
            if (roomGroup == null)
                return null;
            return instanceModel.GeefRuimtegroepSubRuimtegroepen(roomGroup.ObjectId).Instances(instanceModel)
                .WithPartObject(partObjectId)
                .FirstOrDefault();
        }

        /// <summary>
        /// Collects facades, common walls, layouts, roofs and balconies in that order into one flat
        /// list.
        /// </summary>
        public static List<ITypedInstance<IConstruction>> TopLevelConstructions(this ITypedInstance<IBuilding> instance) =>
            new IEnumerable<ITypedInstance<IConstruction>>[]
            {
                instance.Facades(),
                instance.CommonWalls(),
                instance.Layouts(),
                instance.Roofs(),
                instance.Balconies(),
            }.SelectMany(constructions => constructions).ToList();

        public static List<ITypedInstance<IOpeningConstruction>> Openings(this ITypedInstance<IConstruction> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.ConstructionOpenings).Typed<IOpeningConstruction>().ToList();

        public static List<ITypedInstance<IOpeningConstruction>> PhysicalObjects(this ITypedInstance<IConstruction> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.ConstructionPhysicalObjects).Typed<IOpeningConstruction>()
                .ToList();

        /// <summary>
        /// Unwraps the physical objects, dropping nulls, and keeps those whose part object ids
        /// include BDSO.Trap.
        /// </summary>
        public static List<DhInstantie> Stairs(this ITypedInstance<IConstruction> instance)
            => instance.PhysicalObjects().Instances().WithPartObject(BDSO.Trap);

        /// <summary>
        /// Returns the construction's fillings, but each filling that is a building part group is
        /// replaced by its composition.
        /// </summary>
        public static List<ITypedInstance<IBuildingPart>> Fillings(this ITypedInstance<IConstruction> instance)
        {
            var fillings = InstanceTree.GetSubInstances(instance.Instance, StructureItem.ConstructionFillings).Typed<IBuildingPart>()
                .ToList();
            var realFillings = new List<ITypedInstance<IBuildingPart>>();
            // A filling counts as a group when any of its part objects has Klasse
            // DhOnderdeelgroep. Cast<DhDbObject> throws if a part object is not a DhDbObject.
            foreach (var filling in fillings)
            {
                // check if it is a buildingPartGroup
                if (filling.Instance.GeefDeelObjecten().Cast<DhDbObject>().Any(deelObj => deelObj.Klasse == DhDbKlasseEnum.DhOnderdeelgroep))
                {
                    // A group whose composition comes back null is dropped, so the result can be
                    // shorter than the sub-instance list. Input order is kept.
                    var compo = DhInstanceCreator.GetCompositionFromBuildingPartGroup(filling.Instance);
                    if (compo != null)
                        realFillings.Add(compo.Typed<IBuildingPart>());
                }
                else
                {
                    realFillings.Add(filling);
                }
            }

            return realFillings;
        }

        /// <summary>
        /// Every filling is passed to GetSolarPanelLayoutFromBuildingPartGroup without the group
        /// check Fillings makes. Only non-null results are kept.
        /// </summary>
        public static List<ITypedInstance<IBuildingPartGroup>> SolarPanelLayouts(this ITypedInstance<IConstruction> instance)
        {
            var fillings = InstanceTree.GetSubInstances(instance.Instance, StructureItem.ConstructionFillings).Typed<IBuildingPartGroup>()
                .ToList();
            var solarPanelLayouts = new List<ITypedInstance<IBuildingPartGroup>>();
            foreach (var filling in fillings)
            {
                var layout = DhInstanceCreator.GetSolarPanelLayoutFromBuildingPartGroup(filling.Instance);
                if (layout != null)
                    solarPanelLayouts.Add(layout.Typed<IBuildingPartGroup>());
            }

            return solarPanelLayouts;
        }

        /// <summary>
        /// Concatenates the StructureItem.PartPanel sub instances of every solar panel layout, in
        /// layout order.
        /// </summary>
        public static List<ITypedInstance<IPart>> SolarPanelLayoutsPanels(this ITypedInstance<IConstruction> instance)
        {
            var solarPanelPanels = new List<ITypedInstance<IPart>>();
            foreach (var layout in instance.SolarPanelLayouts())
            {
                var panels = InstanceTree.GetSubInstances(layout.Instance, StructureItem.PartPanel).Typed<IPart>().ToList();
                solarPanelPanels.AddRange(panels);
            }

            return solarPanelPanels;
        }

        /// <summary>
        /// Takes the construction's world surface and returns the polygon produced by its
        /// BasisVlak's TransformeerNaarGlobaal for the surface's Buitenkant.
        /// </summary>
        public static DhGePolygoon WorldPolygon(this ITypedInstance<IConstruction> instance)
        {
            var surface = ConstructionGeometry.GetWorldSurface(instance.Instance);
            return surface.BasisVlak.TransformeerNaarGlobaal(surface.Buitenkant);
        }

        public static List<ITypedInstance<IJoint>> Joints(this ITypedInstance<IConstruction> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.ConstructionJoints).Typed<IJoint>()
                .ToList();

        public static List<ITypedInstance<IRoomFace>> RoomFaces(this ITypedInstance<IConstruction> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.ConstructionRoomFaces).Typed<IRoomFace>()
                .ToList();

        public static List<ITypedInstance<IRoom>> Rooms(this ITypedInstance<IConstruction> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.ConstructionRooms).Typed<IRoom>()
                .ToList();

        /// <summary>
        /// This overload reads StructureItem.RoomFaces from a room, while the construction overload
        /// reads StructureItem.ConstructionRoomFaces.
        /// </summary>
        public static List<ITypedInstance<IRoomFace>> RoomFaces(this ITypedInstance<IRoom> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.RoomFaces)
                .Typed<IRoomFace>()
                .ToList();

        /// <summary>
        /// Returns only the first ConstructionFillings sub instance, or null. No
        /// building-part-group substitution happens here, unlike Fillings.
        /// </summary>
        public static ITypedInstance<IOpening> Filling(this ITypedInstance<IOpeningConstruction> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.ConstructionFillings)
                .Typed<IOpening>()
                .FirstOrDefault();

        /// <summary>
        /// Returns the first OpeningFilling sub instance, or null when the opening has none.
        /// </summary>
        public static ITypedInstance<IBuildingPart> Window(this ITypedInstance<IOpening> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.OpeningFilling)
                .Typed<IBuildingPart>()
                .FirstOrDefault();

        /// <summary>
        /// Returns the first OpeningFrame sub instance, or null.
        /// </summary>
        public static ITypedInstance<IFrameBuildingPart> Frame(this ITypedInstance<IOpening> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.OpeningFrame)
                .Typed<IFrameBuildingPart>()
                .FirstOrDefault();

        /// <summary>
        /// Gathers the connections in bottom, top, left, right order. TopConnections,
        /// SideConnections and BottomConnections read subsets of the same four items.
        /// </summary>
        public static List<ITypedInstance<IConnectionPart>> Connections(this ITypedInstance<IFrameBuildingPart> instance)
            => new[] { StructureItem.BuildingPartConnectionBottom, StructureItem.BuildingPartConnectionTop, StructureItem.BuildingPartConnectionLeft, StructureItem.BuildingPartConnectionRight }
                .SelectMany(structureItem => InstanceTree.GetSubInstances(instance.Instance, structureItem))
                .Typed<IConnectionPart>()
                .ToList();
        
        public static List<ITypedInstance<IConnectionPart>> TopConnections(this ITypedInstance<IFrameBuildingPart> instance)
            => new[] { StructureItem.BuildingPartConnectionTop }
                .SelectMany(structureItem => InstanceTree.GetSubInstances(instance.Instance, structureItem))
                .Typed<IConnectionPart>()
                .ToList();
        
        public static List<ITypedInstance<IConnectionPart>> SideConnections(this ITypedInstance<IFrameBuildingPart> instance)
            => new[] { StructureItem.BuildingPartConnectionLeft, StructureItem.BuildingPartConnectionRight }
                .SelectMany(structureItem => InstanceTree.GetSubInstances(instance.Instance, structureItem))
                .Typed<IConnectionPart>()
                .ToList();
        
        public static List<ITypedInstance<IConnectionPart>> BottomConnections(this ITypedInstance<IFrameBuildingPart> instance)
            => new[] { StructureItem.BuildingPartConnectionBottom }
                .SelectMany(structureItem => InstanceTree.GetSubInstances(instance.Instance, structureItem))
                .Typed<IConnectionPart>()
                .ToList();

        /// <summary>
        /// Returns the joint's first JointConnection sub instance, or null.
        /// </summary>
        public static ITypedInstance<IConnectionPart> Connection(this ITypedInstance<IJoint> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.JointConnection)
                .Typed<IConnectionPart>()
                .FirstOrDefault();

        /// <summary>
        /// Parts come grouped by kind in the listed order: intermediary bottom, top and side, then
        /// window sill, threshold and lintel.
        /// </summary>
        public static List<ITypedInstance<IPart>> ConnectionParts(this ITypedInstance<IConnectionPart> instance) =>
            new[]
                {
                    StructureItem.PartIntermediaryBottom, StructureItem.PartIntermediaryTop, StructureItem.PartIntermediarySide,
                    StructureItem.PartWindowSill, StructureItem.PartThreshold, StructureItem.PartLintel
                }
                .SelectMany(structureItem => InstanceTree.GetSubInstances(instance.Instance, structureItem))
                .Typed<IPart>()
                .ToList();

        public static List<ITypedInstance<IObstructionPhenomenon>> Obstructions(this ITypedInstance<IConstruction> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.ConstructionObstructions).Typed<IObstructionPhenomenon>()
                .ToList();

        public static List<ITypedInstance<IOverhangPhenomenon>> Overhangs(this ITypedInstance<IConstruction> instance)
            => InstanceTree.GetSubInstances(instance.Instance, StructureItem.ConstructionOverhangs).Typed<IOverhangPhenomenon>()
                .ToList();

        /// <summary>
        /// True when either id is among the joint's part object ids. GeefDeelObjectIds is called
        /// again for each candidate id.
        /// </summary>
        public static bool IsWallWallJoint(this ITypedInstance<IJoint> instance)
            => new[] { KNST.BinnenwandBinnenwand, KNST.GevelBuitenhoek }.Any(id => instance.Instance.GeefDeelObjectIds().Contains(id));

        public static bool IsWallGroundFloorJoint(this ITypedInstance<IJoint> instance)
            => new[] { KNST.GevelVloerBeganeGrond, KNST.WSWVloerBeganeGrond }.Any(id => instance.Instance.GeefDeelObjectIds().Contains(id));

        public static bool IsWallStoreyFloorJoint(this ITypedInstance<IJoint> instance)
            => new[] { KNST.GevelVloerVerdieping, KNST.WSWVloerVerdieping }.Any(id => instance.Instance.GeefDeelObjectIds().Contains(id));

        /// <summary>
        /// A wall-layout joint is any joint that is a wall-ground-floor joint or a
        /// wall-storey-floor joint.
        /// </summary>
        public static bool IsWallLayoutJoint(this ITypedInstance<IJoint> instance) =>
            instance.IsWallGroundFloorJoint() || instance.IsWallStoreyFloorJoint();

        /// <summary>
        /// True when any of the seven listed KNST ids is among the joint's part object ids.
        /// </summary>
        public static bool IsWallRoofJoint(this ITypedInstance<IJoint> instance) =>
            new[]
            {
                KNST.ZijkantSchuinDak, KNST.SchuinDakBouwmuur, KNST.Dakvoet, KNST.DakrandPlatDak, KNST.NokLessenaarsDak,
                KNST.SchuinDakWoningscheidendeWand, KNST.PlatDakWoningscheidendeWand
            }.Any(id => instance.Instance.GeefDeelObjectIds().Contains(id));

        /// <summary>
        /// These three tests are independent, so one construction can satisfy more than one of
        /// IsFacade, IsCommonWall and IsLayout.
        /// </summary>
        public static bool IsFacade(this ITypedInstance<IConstruction> instance)
            => instance.Instance.GeefDeelObjectIds().Contains(CONST.Gevel);

        public static bool IsCommonWall(this ITypedInstance<IConstruction> instance)
            => instance.Instance.GeefDeelObjectIds().Contains(CONST.Woningscheider);

        public static bool IsLayout(this ITypedInstance<IConstruction> instance)
            => instance.Instance.GeefDeelObjectIds().Contains(CONST.PrincipePlattegrond);
    }
}
