/*
 * Part with item name "slabbe" that replaces a solid's shape with an extruded polygon built from a
 * given profile and length. The first overload derives the solid from the part's geometry, merges
 * definitions into the target, then transforms a copy and adds it there. The second works on a
 * given solid and returns the copy without adding it anywhere.
 */
using DhObject;
using DhGeometrie;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelLoodslabbe : DhKnoopLijnOnderdeelPlaat
    {
        public const string OpbouwItemNaam = "slabbe";
        public DhKnoopLijnOnderdeelLoodslabbe(DhInstantie instantie)
            : base(instantie)
        {
        }

        public DhGeMassiefElement maakVormMassief(DhGeGeometrie doelGeometrie, double lengte, DhGePolygoon profiel, DhGeTransformatie trans)
        {
            if (IsOnderdeelObjectGeen)
                return null;
            DhGeGeometrie geom = Geometrie;
            if (geom == null)
                return null;
            DhGeMassiefElement aMassiefElement =
                GeometrieBewerking.GeefMassiefElementUitModel3D(geom, geom.Model3D) as DhGeMassiefElement;
            // Definitions are merged even when no solid is found and null is returned.
            doelGeometrie.MergeDefinities(geom);
            if (aMassiefElement != null)
            {
                DhGeMassiefElement massiefKlos = aMassiefElement.Copy() as DhGeMassiefElement;
                // Keeps the sketch plane of the first extruded polygon in the existing shape when
                // there is one; otherwise the profile is extruded in a new default
                // DhGeTransformatie.
                DhGeTransformatie sketchPlane = ((massiefKlos.Vorm as DhGePrimitivesCollection)?[0] as DhGeExtrudedPolygon)?.SketchPlane ?? new DhGeTransformatie();
                DhGeExtrudedPolygon poly = new DhGeExtrudedPolygon(profiel, lengte, sketchPlane);
                massiefKlos.Vorm = poly;
                massiefKlos.SchaalSet = new DhGeSchaalSet(true);
                massiefKlos.Transformeer(trans);
                doelGeometrie.Model3D.Add(massiefKlos);
                return massiefKlos;

            }
            return null;

        }
        public DhGeMassiefElement maakVormMassief(DhGeMassiefElement massief, double lengte, DhGePolygoon profiel)
        {
            // A null solid gives null; only the copy receives the new shape, not the solid passed
            // in.
            DhGeMassiefElement nieuwMassief = null;
            if (massief != null)
            {
                nieuwMassief = massief.Copy() as DhGeMassiefElement;
                DhGeTransformatie sketchPlane = ((nieuwMassief.Vorm as DhGePrimitivesCollection)?[0] as DhGeExtrudedPolygon)?.SketchPlane ?? new DhGeTransformatie();
                DhGeExtrudedPolygon poly = new DhGeExtrudedPolygon(profiel, lengte, sketchPlane);
                nieuwMassief.Vorm = poly;
                nieuwMassief.SchaalSet = new DhGeSchaalSet(true);
            }
            return nieuwMassief;
        }

    }
}
