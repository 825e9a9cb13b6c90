/*
 * Maatvast part that turns its geometry into a single solid element, transforms it, adds it to a
 * target geometry and returns it. It returns null when the part has no object or no geometry, or
 * when the conversion yields no DhGeMassiefElement.
 */
using DhObject;
using DhGeometrie;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelKlos : DhKnoopLijnOnderdeelMaatvast
    {
        public const string OpbouwItemNaam = "klos";
        public DhKnoopLijnOnderdeelKlos(DhInstantie instantie)
            : base(instantie)
        {
        }

        public DhGeMassiefElement GeefMassiefElement(DhGeGeometrie doelgeom, DhGeTransformatie trans)
        {
            if (IsOnderdeelObjectGeen)
            {
                return null;
            }
            DhGeGeometrie geom = this.Geometrie;
            if (geom == null)
            {
                return null;
            }
            // Unlike Plaats, this merges no definitions into the target; only the solid itself is
            // added.
            DhGeElement mass = GeometrieBewerking.GeefMassiefElementUitModel3D(geom, geom.Model3D);
            if (!(mass is DhGeMassiefElement))
            {
                return null;
            }
            DhGeMassiefElement massiefKlos = mass as DhGeMassiefElement;
            massiefKlos.SchaalSet = new DhGeSchaalSet(true);
            massiefKlos.Transformeer(trans);
            doelgeom.Model3D.Add(massiefKlos);
            return massiefKlos;
        }
    }
}
