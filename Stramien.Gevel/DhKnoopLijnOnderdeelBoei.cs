/*
 * Fascia board built on the plate part. When the instance lists the Geprofileerd or Recht
 * sub-object id, its visible width lives in "hoogte" instead of "breedte", and the two-argument
 * extrusion takes a solid from GeefExtrusieGeom instead of building one from thickness, width and
 * length. Profiled boards also swap the three-argument extrusion for the first element of
 * GeefExtrusie.
 */
using System.Linq;
using LorsaLin;
using DhGebouwModel;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using GalreLin;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelBoei : DhKnoopLijnOnderdeelPlaat {
        public const string OpbouwItemNaam = "boeiboord";

        public DhKnoopLijnOnderdeelBoei(DhInstantie instantie) : base(instantie) {
        }

        /// <summary>
        /// Example: a straight board with hoogte 200 and breedte 20 reports Breedte 200.
        /// </summary>
        public override double Breedte {
            get {
                //Recht aflopende Boeiboord
                if (HeeftProfielering() || IsBoeiboordRecht()) {
                    return leesDoubleWaarde("hoogte");
                }

                return leesDoubleWaarde("breedte");
            }
        }

        /// <summary>
        /// Mirrors the getter, so a width set here reads back unchanged.
        /// </summary>
        public override void ZetBreedte(double waarde) {
            //Recht aflopende Boeiboord
            if (HeeftProfielering() || IsBoeiboordRecht()) {
                ZetEigenschap("hoogte", waarde);
            } else {
                ZetEigenschap("breedte", waarde);
            }
        }

        public override DhGeMassiefElement GeefExtrusieMassiefElement(DhGeGeometrie doelgeom,
            DhGeTransformatie trans) {
            if (HeeftProfielering() || IsBoeiboordRecht()) {
                return GeefExtrusieMassiefElement3(doelgeom, trans);
            } else {
                return GeefExtrusieMassiefElement2(doelgeom, Dikte, Breedte, Lengte, trans);
            }
        }
        /// <summary>
        /// Returns null when there is no extrusion geometry or its element is not a solid;
        /// otherwise it transforms the solid and adds it to the target.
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

        /// <summary>
        /// False when there is no instance; otherwise it checks the sub-object id list.
        /// </summary>
        public bool HeeftProfielering() {
            if (OpbouwInstantie != null) {
                if (OpbouwInstantie.GeefDeelObjectIds()
                    .Contains(ODOPB.Geprofileerd))
                    return true;
            }

            return false;
        }

        public bool IsBoeiboordRecht() {
            if (OpbouwInstantie != null) {
                if (OpbouwInstantie.GeefDeelObjectIds()
                    .Contains(ODOPB.Recht))
                    return true;
            }

            return false;
        }

        public override DhGeMassiefElement GeefExtrusieMassiefElement(DhGeometrie.DhGeGeometrie doelgeom,
            DhGeometrie.DhGePolygoon profiel, DhGeometrie.DhGeTransformatie trans) {
            // Only the profiled case differs; a straight board uses the base extrusion with the
            // given profile. The as cast yields null if the first element is not a solid.
            if (HeeftProfielering()) {
                return GeefExtrusie(doelgeom, trans).FirstOrDefault() as DhGeMassiefElement;
            }

            return base.GeefExtrusieMassiefElement(doelgeom, profiel, trans);
        }
    }
}
