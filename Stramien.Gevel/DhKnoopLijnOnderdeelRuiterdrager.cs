/*
 * Knot-line part derived from DhKnoopLijnOnderdeelMaatvast, under item name "ruiterdrager", that
 * adds a Kopbreedte value read from its instance.
 */
using GalreLin;
using DhGeometrie;
using DhObject;
using FenteNia;
using LorsaLin;
using Stramien.Geometrie;
using DhDaken;
using DhGebouwModel;
using LantaLio;
using Stramien.Ruimte;
using DhInvoegen;
using Stramien.Gevel;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelRuiterDrager : DhKnoopLijnOnderdeelMaatvast {
        public const string OpbouwItemNaam = "ruiterdrager";


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie">XML-schema instantie</param>
        public DhKnoopLijnOnderdeelRuiterDrager(DhObject.DhInstantie instantie) : base(instantie) { }

        public double Kopbreedte {
            // Read anew on each get from the "kopbreedte" value, with 0.0 passed as the default.
            get { return leesDoubleWaarde(@"kopbreedte", 0.0); }
        }

        
    }
}
