/*
 * Plate part that inherits every plate-building method of DhKnoopLijnOnderdeelPlaat unchanged and
 * only declares its own item name.
 */
using FenteNia;
using DhGeometrie;
using LorsaLin;
using DhGebouwModel;
using DhDaken;
using DhGeometrieBewerkingen;
using LantaLio;
using GalreLin;
using DhInvoegen;
using Stramien.Geometrie;
using Stramien.Gevel;
using Stramien.Ruimte;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelSpouwAfdekker : DhKnoopLijnOnderdeelPlaat {
        /// <summary>
        /// Hides the base constant, so DhKnoopLijnOnderdeelPlaat.OpbouwItemNaam still gives
        /// "plaat".
        /// </summary>
        public const string OpbouwItemNaam = "spouwafdekker";


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie">XML-schema instantie</param>
        public DhKnoopLijnOnderdeelSpouwAfdekker(DhObject.DhInstantie instantie) : base(instantie) { }
    }
}
