namespace Stramien.Indeling.NEN2580
{
    #region Using

    using LorsaLin;
    using DhGebouwModel;
    using DhGebouwModel.Grid;
    using DhGeometrie;
    using DhGeometrie = global::DhGeometrie;
    using DhObject;
    using Stramien.Geometrie;
    using Stramien.Ruimte;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    /// Summary description for DhGebruiksOppervlak.
    /// </summary>
    #region Class DhGebruiksOppervlak

    public class DhGebruiksOppervlak : DhOppervlakNEN2580
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dhRuimteMagazijn"></param>
        public DhGebruiksOppervlak(DhRuimteMagazijn dhRuimteMagazijn) : base(dhRuimteMagazijn)
        {
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Calculates the usable area for the given rooms and room faces.
        /// </summary>
        /// <param name="InstantieBoom">The instance tree of the building model.</param>
        /// <param name="buildingModel">The building model containing all instances.</param>
        /// <param name="searchModel">The search model for finding additional instances.</param>
        /// <param name="Rooms">The list of rooms for which to calculate the area.</param>
        /// <param name="RoomFaces">The list of room faces.</param>
        /// <remarks>
        /// For each room the room constructions and offsets are determined for the heights 0 and 1500.
        /// The usable areas of the room are cleared and the room surface at 1500 above the storey level is calculated.
        /// If that surface exists and the room is an instance in the model, the area of every layout that contains the room
        /// is added to the usable areas of the room.
        /// </remarks>

        public override void CalculateAreaForRooms(DhInstantie InstantieBoom, DhInstantiesModel buildingModel, DhModel searchModel, List<DhRuimte> Rooms, List<DhRuimtevlak> RoomFaces)
        {
            // The offsets are gathered at floor level and at 1500 above it. Only the 1500 set is
            // used for the outline.
            List<double> roomRoomFaceOffsets = new List<double> { 0, 1500 };
            List<ITypedInstance<ILayoutConstruction>> layoutConstructions = InstantieBoom.Typed<IBuilding>().Layouts();

            foreach (DhRuimte room in Rooms)
            {
                List<DhRuimtevlak> connectedFaces = new List<DhRuimtevlak>();

                Dictionary<double, List<double>> running = new Dictionary<double, List<double>>();
                Dictionary<Guid, Tuple<Guid, DhWaarde>> roomID2FaceID2hoogte = new Dictionary<Guid, Tuple<Guid, DhWaarde>>();

                this.GiveRoomConstructionsAndOffsets(InstantieBoom, room, RoomFaces, running, roomRoomFaceOffsets, connectedFaces, roomID2FaceID2hoogte);

                // Areas are cleared before recalculating, so a room without an outline at 1500, or
                // one that is not an instance, ends with no usable area.
                room.GebruiksOppervlakken.Clear();

                // The outline is taken at 1500 above the storey level, using the offsets gathered
                // for that height. The dictionary lookup assumes the call above filled the 1500
                // key.
                DhGeometrie.DhGeOppervlak areaBoundary = room.OppervlakOpHoogte(room.RoomFaces, running[1500], room.StoreyLevel + 1500);
                if (areaBoundary != null)
                {
                    if (InstantieBoom.Model[room.InstantieId] is DhInstantie)
                    {

                        foreach (ITypedInstance<ILayoutConstruction> layoutConstruction in layoutConstructions)
                        {
                            // A room gets one area entry per layout that contains it, and none if
                            // no layout lists it.
                            if (layoutConstruction.Rooms().Select(f => f.Instance.ObjectId).Contains(room.InstantieId))
                            {
                                room.GebruiksOppervlakken.AddRange(this.AreaForRoom(layoutConstruction.Instance, room, room.OppervlakOpHoogte(room.RoomFaces, running[1500], room.StoreyLevel + 1500)));
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Calculates the usable area of a room within a layout.
        /// </summary>
        /// <param name="layout">The layout instance.</param>
        /// <param name="ruimte">The room instance.</param>
        /// <param name="BinnenOppervlak">The inner surface.</param>
        /// <returns>
        /// The geometry surfaces representing the usable areas.
        /// </returns>
        /// <remarks>
        /// Stairwell openings of the layout that are larger than 4 m² and lie (partly) within the inner surface
        /// are placed as holes in the inner surface. The inner surface is returned as the usable area.
        /// </remarks>
        public override DhGeOppervlakken AreaForRoom(DhInstantie layout, DhRuimte ruimte, DhGeOppervlak BinnenOppervlak)
        {
            DhGeOppervlakken oppervlakken = new DhGeOppervlakken();

            InstanceTree.GetSubInstances(layout, GalreLin.StructureItem.ConstructionPhysicalObjects);

            // Only openings whose sub-objects include the stairwell object count as stairwell
            // openings.
            var openings = InstanceTree.GetSubInstances(layout, GalreLin.StructureItem.ConstructionOpenings).Where(j => j.GeefDeelObjectIds().Contains(GalreLin.CONST.Trapgat));

            var layoutSurface = ConstructionGeometry.GetWorldSurface(layout);

            if (layout != null)
            {
                foreach (var dhInstantie in openings)
                {
                    DhGeOppervlak openingSurface = ConstructionGeometry.GetWorldSurface(dhInstantie);

                    // Surfaces are in square millimetres, so dividing twice by 1000 gives square
                    // metres. A 2500 by 2000 mm opening is 5,000,000 mm², which is 5 m² and
                    // becomes a hole; exactly 4 m² does not.
                    if (openingSurface.Oppervlakte() / 1000 / 1000 > 4)
                    {
                        // The opening is projected onto the plane of the inner surface first, so
                        // the containment and intersection tests below compare outlines in the
                        // same plane.
                        openingSurface.Projecteer(BinnenOppervlak.BasisVlak as DhGeBasisVlakPlat);

                        DhGePolygoon openingPolygon = (openingSurface.GlobaleBuitenkant.Copy()) as DhGePolygoon;

                        bool inside = false;
                        if (openingPolygon.IsIngeslotenDoor(BinnenOppervlak.GlobaleBuitenkant, true))
                        {
                            inside = true;
                        }
                        else
                        {
                            // A copy is split here so that openingPolygon stays whole for
                            // splitting the room outline on the next lines.
                            var openingPolygoon = (openingPolygon.Copy()) as DhGePolygoon;
                            openingPolygoon.SnijEnSplits(BinnenOppervlak.GlobaleBuitenkant);

                            var connectedPolygon = (BinnenOppervlak.GlobaleBuitenkant.Copy()) as DhGePolygoon;
                            connectedPolygon.SnijEnSplits(openingPolygon);

                            // Only the first intersection piece is used as the hole. If the
                            // opening does not overlap the outline at all, no hole is placed.
                            var doorsneden = connectedPolygon.GeefDoorsnede(openingPolygoon);
                            if (doorsneden.Count != 0)
                            {
                                openingPolygon = doorsneden.FirstOrDefault();
                                inside = true;
                            }
                        }

                        if (inside)
                        {
                            DhGePolygonen polygons = new DhGePolygonen();
                            // Holes are placed in the local coordinates of the base plane, while
                            // the polygon so far is in world coordinates.
                            DhGePolygoon offsetPolygon = BinnenOppervlak.BasisVlak.TransformeerNaarLokaal(openingPolygon);
                            polygons.Add(offsetPolygon);

                            // Holes are placed on the passed-in surface itself. Each layout of a
                            // room is given its own surface by the caller.
                            BinnenOppervlak.PlaatsGaten(polygons);
                        }
                    }
                }
                oppervlakken.Add(BinnenOppervlak);
            }

            return oppervlakken;
        }


        #endregion
    }

    #endregion
}
