/*
 * Pairs a surface with the room it belongs to; the text form shows the room name followed by the
 * normal of the surface's flat base plane.
 */
using DhGeometrie;

namespace CylaZo.Analyse
{
    public class RoomSurface
    {
        public RoomSurface(DhGeOppervlak surface, Room room)
        {
            Surface = surface;
            Room = room;
        }

        public DhGeOppervlak Surface { get; set; }
        public Room Room { get; }

        public override string ToString()
        {
            return $"{Room.Name}: {(Surface.BasisVlak as DhGeBasisVlakPlat).Normaal.BoomViewerInfo}";
        }
    }
}
