using DhGeometrie;
using DhObject;
using FenteNia;
using GalreLin;
using System.Collections.Generic;

namespace Stramien.Gevel {
    internal class DhKnoopLijnOnderdeelRegel : DhKnoopLijnOnderdeelExtrusie {
        public const string OpbouwItemNaam = "regel";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie">XML-schema instantie</param>
        public DhKnoopLijnOnderdeelRegel(DhInstantie instantie) : base(instantie) { }

        /// <summary>
        /// Plaats aantal stuks dit onderdeel, op de piek/voet van deze KnoopLijn.
        /// </summary>
        /// <param name="positie">De transformatie om naar het beginpunt van de Polylijn van deze kn.oopLijn te kopieren</param>
        /// <param name="aantal">Aantal te plaatsen</param>
        /// <param name="repetitie">De transformatie om naar het volgende stuk te kopieren</param>
        public virtual DhGeElementen Plaats(DhGeometrie.DhGeGeometrie doelGeometrie, DhGeometrie.DhGeTransformatie positie, int aantal = 1, DhGeometrie.DhGeTransformatie repetitie = null) {
            // Returns an empty model rather than null for a part marked as no object, so callers
            // can add the result without a check.
            if (IsOnderdeelObjectGeen) { return new DhGeometrie.DhGe3DModel(); }

            doelGeometrie.MergeDefinities(Geometrie);
            DhGeometrie.DhGe3DModel aPattern = (Geometrie.Model3D.Copy() as DhGe3DModel);
            aPattern.Transformeer(positie);
            DhGeometrie.DhGe3DModel aResult = new DhGeometrie.DhGe3DModel();
            // The pattern is placed at positie once, then each piece is copied before the pattern
            // moves by repetitie. Three pieces with a 600 mm X step land at 0, 600 and 1200 past
            // positie. Zero or negative aantal places nothing.
            for (int i = 0; i < aantal; i++) {
                aResult.AddRange(aPattern.Copy() as DhGeometrie.DhGeElementen);
                if (repetitie != null) { aPattern.Transformeer(repetitie); }
            }
            doelGeometrie.Model3D.AddRange(aResult);
            return aResult;
        }
        public virtual DhGeElementen Plaats(DhGeometrie.DhGeGeometrie doelGeometrie, DhGeometrie.DhGeTransformatie positie, int aantal, double repetitie) {
            DhGeometrie.DhGeTransformatie transRepeat = new DhGeometrie.DhGeTransformatie(new DhGePunt(repetitie, 0, 0));
            return Plaats(doelGeometrie, positie, aantal, transRepeat);
        }
    }
}
