/*
 * Declares the knot-line part type with item name "ruiter"; its only member besides the constant
 * is a constructor that passes the instance to the base part.
 */
using DhGeometrie;
using FenteNia;

namespace Stramien.Gevel {

    public class DhKnoopLijnOnderdeelRuiter : DhKnoopLijnOnderdeel {
        public const string OpbouwItemNaam = "ruiter";
        



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie">XML-schema instantie</param>
        public DhKnoopLijnOnderdeelRuiter(DhObject.DhInstantie instantie) : base(instantie) { }
    }
}
