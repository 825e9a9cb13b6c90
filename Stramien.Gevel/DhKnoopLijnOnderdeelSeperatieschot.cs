/*
 * Knot-line part type with no behaviour of its own beyond passing its instance to the base
 * constructor.
 */
using GalreLin;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelSeperatieschot : DhKnoopLijnOnderdeel {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie">XML-schema instantie</param>
        public DhKnoopLijnOnderdeelSeperatieschot(DhObject.DhInstantie instantie) : base(instantie) {  }
    }
}
