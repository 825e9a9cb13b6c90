/*
 * Places a surface-type part over a polyline. It merges its definitions into the target and finds
 * the first model placement in a copy of its 3D model. It then adds a flat, zero-height placement
 * under that code to the target geometry.
 */
using System.Linq;
using DhGeometrie;
using DhObject;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelVlak : DhKnoopLijnOnderdeel {
        public DhKnoopLijnOnderdeelVlak(DhInstantie instantie) : base(instantie) {
        }

        public DhGeElementen Plaats(DhGeGeometrie doelGeometrie, DhGePolylijn pline, DhGeTransformatie trans) {
            // Returns an empty model rather than null, so callers can use the result without a
            // null check.
            if (IsOnderdeelObjectGeen)
                return new DhGe3DModel();

            doelGeometrie.MergeDefinities(this.Geometrie);
            DhGe3DModel model3d = (this.Geometrie.Model3D.Copy() as DhGe3DModel);
            DhGeOppervlak oppervlak = new DhGeOppervlak(new DhGePolygoon(pline));

            // plaats het eerste element
            DhGeModelPlaatsing plaatsing =
                model3d.OfType<DhGeModelPlaatsing>()
                    .FirstOrDefault(); // pakken eerste element met de juiste instantie
            if (plaatsing is null) {
                return null;
            }

            DhGe2DVlakvormigePlaatsing plaatsingVlak;
            // A code without '|' names a model definition and is resolved to that definition's
            // first placement.
            if (!plaatsing.Code.Contains('|')) {
                IDhGeModelDefinitie modelDefinitie = this.Geometrie.ModelDefinities[plaatsing.Code];
                if (modelDefinitie is null) {
                    return null;
                }

                plaatsing = modelDefinitie.Elementen.OfType<DhGeModelPlaatsing>()
                    .FirstOrDefault();
                if (plaatsing is null) {
                    return null;
                }
            }

            // "Z|abc" becomes "G|abc"; codes without "Z|" are kept as they are. The copied model
            // is returned, not this new placement.
            plaatsingVlak = new DhGe2DVlakvormigePlaatsing(plaatsing.Code.Replace("Z|", "G|"),
                new DhGeOppervlak(oppervlak), new DhGeSchaalSet(true))
            {
                HoogteInfo = new DhGeHoogteInfo(0, 0),
                WeergaveStatus = WeergaveStatusType.Verplicht
            };
            plaatsingVlak.Transformeer(trans);
            doelGeometrie.Model3D.Add(plaatsingVlak);

            return model3d;
        }
    }
}
