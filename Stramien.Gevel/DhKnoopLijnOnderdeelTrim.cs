using FenteNia;
using DhGeometrie;
using Stramien.Geometrie;

namespace Stramien.Gevel {
    /// <summary>
    /// Aan deze knoopLijn kunnen Trims opgehangen worden 
    /// </summary>
    
    public class DhKnoopLijnOnderdeelTrim : DhKnoopLijnOnderdeelExtrusie {
        /// <summary>
        /// The build item name is "daktrim", which differs from the class name.
        /// </summary>
        public const string OpbouwItemNaam = "daktrim";
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie">XML-schema instantie</param>
        public DhKnoopLijnOnderdeelTrim(DhObject.DhInstantie instantie) : base(instantie) { }
        

        /// <summary>
        /// Read on each access, 0.0 when not stored.
        /// </summary>
        public double OplegBreedte {
            get { return leesDoubleWaarde(@"oplegbreedte", 0.0); }
        }          
    }
}
