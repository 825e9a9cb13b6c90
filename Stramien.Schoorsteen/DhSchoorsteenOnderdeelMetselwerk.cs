/*
 * Builds a solid masonry layer by taking the massive element from the part's own extrusion
 * geometry and giving it a new shape. The shape is the outer boundary of a given surface extruded
 * to a given height, with each hole subtracted. The result is transformed and added to the target
 * geometry.
 */
using Stramien.Gevel;
using Stramien.Geometrie;
using DhObject;
using GalreLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using LorsaLin;

namespace Stramien.Schoorsteen
{
    public class DhSchoorsteenOnderdeelMetselwerk : DhKnoopLijnOnderdeelPlaat
    {
        public DhSchoorsteenOnderdeelMetselwerk(DhInstantie instantie) : base(instantie)
        {
        }

        public DhGeMassiefElement GeefExtrusie(DhGeGeometrie doelgeom, DhGeOppervlak vlak, double hoogte, DhGeTransformatie trans)
        {
            var hetModel = this.GeefExtrusieGeom(doelgeom);
            if (hetModel == null)
            {
                return null;
            }

            // Returns null when the base model yields no massive element, so callers must check
            // the result.
            var glas = GeometrieBewerking.GeefMassiefElementUitModel3D(hetModel, hetModel.Model3D);
            if (!(glas is DhGeMassiefElement))
            {
                return null;
            }

            DhGeMassiefElement massiefGlas = glas.Copy() as DhGeMassiefElement;

            DhGeRDFEngineConcept extrusieVorm = new DhGeExtrudedPolygon(vlak.Buitenkant, hoogte, trans);
            // Holes are subtracted one at a time from the running shape; each subtraction uses a
            // copy of the shape built so far as its left operand.
            foreach (var gat in vlak.Gaten)
            {
                var gatenVorm = new DhGeExtrudedPolygon(gat, hoogte, trans);
                var nieuwVorm = new DhGeBooleanOperation((extrusieVorm.Copy() as DhGeRDFEngineConcept), gatenVorm, DhGeBooleanOperationType.Subtract);
                if (nieuwVorm != null)
                {
                    extrusieVorm = nieuwVorm;
                }
            }

            massiefGlas.Vorm = extrusieVorm;
            massiefGlas.SchaalSet = new DhGeSchaalSet(true);
            massiefGlas.Transformeer(trans);
            doelgeom.Model3D.Add(massiefGlas);
            return massiefGlas;
        }
    }
}
