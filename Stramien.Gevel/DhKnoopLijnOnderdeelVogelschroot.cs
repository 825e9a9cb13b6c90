/*
 * Extrusion part type under the item name "vogelschroot", adding only a constructor.
 */
using DhGeometrie;
using FenteNia;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelVogelschroot : DhKnoopLijnOnderdeelExtrusie {
        public const string OpbouwItemNaam = "vogelschroot";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie">XML-schema instantie</param>
        public DhKnoopLijnOnderdeelVogelschroot(DhObject.DhInstantie instantie) : base(instantie) { }
    }
}
