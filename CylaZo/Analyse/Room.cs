/*
 * A named room stored as a list of surfaces. It is built either from given surfaces or by
 * extruding a floor plan upward by a height. Its bounding box is recomputed from every surface on
 * each read.
 */
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;

namespace CylaZo.Analyse
{
    public class Room
    {
        public string Name { get; }

        public List<DhGeOppervlak> Surfaces { get; }

        public DhGeBoundingBox BoundingBox
        {
            get
            {
                var box = new DhGeBoundingBox();
                foreach(var surface in Surfaces)
                {
                    box.Verenig(surface.BoundingBox);
                }
                return box;
            }
        }

        public Room(string name, IEnumerable<DhGeOppervlak> surfaces)
        {
            this.Name = name;
            this.Surfaces = surfaces.ToList();
        }

        public Room(string name, DhGeOppervlak floorPlan, double height)
        {
            this.Name = name;
            // The extrusion path runs from the origin to (0, 0, height), so the floor plan is
            // swept straight up along z.
            var extrusion = new DhGe3DExtrusie(floorPlan,
                new DhGePunt(), new DhGeLijnSegment(new DhGePunt(), new DhGePunt(0, 0, height)), DhGeRichting.XAs());
            this.Surfaces = AnalyseCommon.ExtrusionSurfaces(extrusion);
        }

        public Room Copy()
        {
            // Each surface is copied through its own Copy method into a new Room with the same
            // name.
            return new Room(Name, Surfaces.Select(surface => surface.Copy() as DhGeOppervlak));
        }
    }
}
