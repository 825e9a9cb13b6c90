/*
 * Extension methods that let grid builders call the instance tree and grid geometry helpers in the
 * form instance.GetGrid(). The wrappers hold no state and pass their arguments unchanged to
 * InstanceTree, ConstructionGeometry, GridConstructionCreator, DhInstanceQueryGrid and RoofMaker,
 * so each one behaves exactly like the static method it calls. Only GetLevel, GetFloorArea and
 * GeometrieGelijk compute something themselves, from the world surface or the grid locations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using DorviNo;
using DhObject;
using DhStramien;

namespace DhGebouwModel.Grid
{
    /// <summary>
    /// Short forms for the instance tree and the grid that the grid builders call.
    /// </summary>
    public static class GridInstanceExtensions
    {
        /// <summary>
        /// Wraps a single item as a one-element sequence; because of yield, nothing runs until the
        /// sequence is enumerated.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }

        /// <summary>
        /// Forwards to InstanceTree, as do GetSubInstances, GetParents, GetParent, GetAncestor and
        /// RemoveStructureItem below.
        /// </summary>
        public static void AddStructureItem(this DhInstantie instance, Guid structureRelationId, DhInstantie structureItem) => InstanceTree.AddStructureItem(instance, structureRelationId, structureItem);

        public static IEnumerable<DhInstantie> GetSubInstances(this DhInstantie instance, Guid structureItem) => InstanceTree.GetSubInstances(instance, structureItem);

        public static List<DhInstantie> GetParents(this DhInstantie instance) => InstanceTree.GetParents(instance);

        public static DhInstantie GetParent(this DhInstantie instance) => InstanceTree.GetParent(instance);

        /// <summary>
        /// The type argument is a DhDbKlasseEnum value, passed on unchanged to
        /// InstanceTree.GetAncestor.
        /// </summary>
        public static DhInstantie GetAncestor(this DhInstantie instance, DhDbKlasseEnum type) => InstanceTree.GetAncestor(instance, type);

        /// <summary>
        /// Returns square metres, unlike GetFloorArea below, which gives the world surface area in
        /// mm2.
        /// </summary>
        public static double GetWallAreaMinusOpeningsInSquareMeters(this DhInstantie instance) => DhInstanceQueryGrid.GetWallAreaMinusOpeningsInSquareMeters(instance);

        /// <summary>
        /// The getters and setters for the grid surface, line and placement all forward to
        /// ConstructionGeometry, so reads and writes of an instance's grid geometry go through the
        /// same class.
        /// </summary>
        public static DhStramienObject GetGrid(this DhInstantie instance) => ConstructionGeometry.GetGrid(instance);

        public static DhStramienPolygoon GetGridSurface(this DhInstantie instance) => ConstructionGeometry.GetGridSurface(instance);

        public static void SetGridSurface(this DhInstantie instance, DhStramienPolygoon polygon) => ConstructionGeometry.SetGridSurface(instance, polygon);

        public static DhStramienSegment GetGridLine(this DhInstantie instance) => ConstructionGeometry.GetGridLine(instance);

        public static void RemoveStructureItem(this DhInstantie instance, Guid structureRelationId, DhInstantie structureItem) => InstanceTree.RemoveStructureItem(instance, structureRelationId, structureItem);

        public static DhStramien0DPlaatsing GetGridPlacement(this DhInstantie instance) => ConstructionGeometry.GetGridPlacement(instance);

        /// <summary>
        /// These return DhGe geometry types, where the grid getters return DhStramien types.
        /// </summary>
        public static DhGeOppervlak GetWorldSurface(this DhInstantie instance) => ConstructionGeometry.GetWorldSurface(instance);

        public static DhGeSegment GetWorldLine(this DhInstantie instance) => ConstructionGeometry.GetWorldLine(instance);

        public static DhGeTransformatie GetWorldPlacement(this DhInstantie instance) => ConstructionGeometry.GetWorldPlacement(instance);

        public static DhInstantie GetGridParent(this DhInstantie instance) => ConstructionGeometry.GetGridParent(instance);

        /// <summary>
        /// buildModel is optional and is passed on as null when omitted.
        /// </summary>
        public static void FillGridProperties(this DhInstantie instance, DhStramienObject grid, DhInstantiesModel buildModel = null) => GridConstructionCreator.FillGridProperties(instance, grid, buildModel);

        public static void SetGridLine(this DhInstantie instance, DhStramienSegment line) => ConstructionGeometry.SetGridLine(instance, line);

        public static void SetGridPlacement(this DhInstantie instance, DhStramien0DPlaatsing placement) => ConstructionGeometry.SetGridPlacement(instance, placement);

        /// <summary>
        /// isFacade is forwarded as given; this wrapper makes no choice of its own.
        /// </summary>
        public static DhGeTransformatie GetTopLevelConstructionTransformation(this DhInstantie instance, bool isFacade) => ConstructionGeometry.GetTopLevelConstructionTransformation(instance, isFacade);

        /// <summary>
        /// Extends DhGePolygoon rather than DhInstantie; the next method extends DhStramienPolygoon
        /// and converts it through RoofMaker.
        /// </summary>
        public static DhGeRichting PolygonNormal(this DhGePolygoon polygon) => ConstructionGeometry.PolygonNormal(polygon);

        public static DhGePolygoon StramienPolygoon2DhGePolygoon(this DhStramienPolygoon input) => RoofMaker.StramienPolygoon2DhGePolygoon(input);

        /// <summary>
        /// Construction and Building both call Typed&lt;T&gt; on the same instance, with
        /// IConstruction or IBuilding as the type argument.
        /// </summary>
        public static ITypedInstance<IConstruction> Construction(this DhInstantie instance) => instance.Typed<IConstruction>();

        public static ITypedInstance<IBuilding> Building(this DhInstantie instance) => instance.Typed<IBuilding>();

        /// <summary>
        /// The height (mm) of the lowest point of the construction in the world.
        /// </summary>
        public static double GetLevel(this DhInstantie instance) => ConstructionGeometry.GetWorldSurface(instance).BoundingBox.ZMin;

        /// <summary>
        /// The area (mm2) of the construction's surface in the world.
        /// </summary>
        public static double GetFloorArea(this DhInstantie instance) => ConstructionGeometry.GetWorldSurface(instance).Oppervlakte();

        /// <summary>
        /// Same grid locations in the same order.
        /// </summary>
        public static bool GeometrieGelijk(this DhStramienPolygoon polygon, DhStramienPolygoon other) =>
            other != null && polygon.Lokaties.Count == other.Lokaties.Count && polygon.Lokaties.Zip(other.Lokaties, (a, b) => a.Equals(b)).All(gelijk => gelijk);
    }
}
