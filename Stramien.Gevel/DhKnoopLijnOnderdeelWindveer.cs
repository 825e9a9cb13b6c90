/*
 * Bargeboard built on the fascia board, inheriting its width handling and its profiled
 * three-argument extrusion. It repeats the two-argument extrusion choice because the fascia
 * board's solid-based helper is private.
 */
using DhGebouwModel;
using DhGebouwModel;
using DhGeometrie;
using DhObject;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelWindveer : DhKnoopLijnOnderdeelBoei {
        public const string OpbouwItemNaam = "windveer";

        public DhKnoopLijnOnderdeelWindveer(DhInstantie instantie) : base(instantie) {
        }


        /// <summary>
        /// Profiled or straight boards take the solid from GeefExtrusieGeom; all others build one
        /// from Dikte, Breedte and Lengte.
        /// </summary>
        public override DhGeMassiefElement GeefExtrusieMassiefElement(DhGeGeometrie doelgeom,
            DhGeTransformatie trans) {
            if (HeeftProfielering() || IsBoeiboordRecht()) {
                return GeefExtrusieMassiefElement3(doelgeom, trans);
            } else {
                return GeefExtrusieMassiefElement2(doelgeom, Dikte, Breedte, Lengte, trans);
            }
        }
        /// <summary>
        /// Returns null when there is no geometry or no solid; otherwise it transforms the solid
        /// and adds it to doelgeom.
        /// </summary>
        private DhGeMassiefElement GeefExtrusieMassiefElement3(DhGeometrie.DhGeGeometrie doelgeom,
            DhGeometrie.DhGeTransformatie trans) {
            DhGeGeometrie geom = GeefExtrusieGeom(doelgeom);

            if (geom is null) {
                return null;
            }
            DhGeometrie.DhGeElement element = DhKnoopLijnOnderdeelPlaat.GeefMassiefElementUitModel3D(geom, geom.Model3D);
            if ((element is not DhGeometrie.DhGeMassiefElement)) {
                return null;
            }

            DhGeometrie.DhGeMassiefElement me = element as DhGeometrie.DhGeMassiefElement;

            me?.Transformeer(trans);
            doelgeom.Model3D.Add(me);
            return me;
        }
    }
}
