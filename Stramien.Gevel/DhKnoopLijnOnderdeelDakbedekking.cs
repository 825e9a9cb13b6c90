/*
 * Roof-covering part: uses the surface placement of DhKnoopLijnOnderdeelVlak under the name
 * "dakbedekking" and adds nothing else.
 */
using DhObject;

namespace Stramien.Gevel {
    /// <summary>
    /// Onderdeel dakbedekking.
    /// </summary>
    public class DhKnoopLijnOnderdeelDakbedekking : DhKnoopLijnOnderdeelVlak {

        #region Constanten
        public const string OpbouwItemNaam = "dakbedekking";
        #endregion

        #region Constructors
        public DhKnoopLijnOnderdeelDakbedekking(DhInstantie instantie) : base(instantie) {
        }
        #endregion
    }
}
