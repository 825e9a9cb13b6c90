using LorsaLin;
using DhObject;

namespace Stramien.Gevel {
    /// <summary>
    /// Representeert het eindpantje dat eventueel aanwezig is op een pannendak.
    /// </summary>
    internal class DhKnoopLijnOnderdeelEindPan : DhKnoopLijnOnderdeelMaatvast {
        /// <summary>
        /// The name must match the item name in the build-up, so changing it breaks lookup.
        /// </summary>
        public const string OpbouwItemNaam = "eindpan";

        /// <summary>
        /// Constructor om te gebruiken binnen de Dh.Cd.Kozijnen.Model.Bouwbeelden.Construeren.Construeerbouwsels.
        /// </summary>
        /// <param name="instantie">Bouwsel</param>
        public DhKnoopLijnOnderdeelEindPan(DhInstantie instantie)
            : base(instantie) {
        }
        // ruimte voor eventuele aanvullende eigenschappen
        public double Panlatafstand {
            get { return leesDoubleWaarde("panlatafstand"); }
        }

        public double WerkendeBreedte {
            get { return leesDoubleWaarde("werkende breedte"); }
        }

        /// <summary>
        /// Haalt de minimale panlatafstand op van een pan.
        /// </summary>
        public double? GeefMinimalePanlatAfstand() {
            // Throws when the part has no instance.
            DhItem item = OpbouwInstantie.Items["panlatafstand"];
            if (item is null) {
                return null;
            }

            // Uses the range minimum when it is a double, otherwise the current value, so a fixed
            // value serves as both minimum and maximum.
            if (item.BouwkundigBereik?.GeefMinimum() is double) {
                return (double)item.BouwkundigBereik?.GeefMinimum();
            }
            if (item.Waarde is double) {
                return (double)item.Waarde;
            }
            return null;
        }

        /// <summary>
        /// Haal de maximale panlatafstand op van een pan.
        /// </summary>
        public double? GeefMaximalePanlatAfstand() {
            DhItem item = OpbouwInstantie.Items["panlatafstand"];
            if (item is null) {
                return null;
            }
            if (item.BouwkundigBereik?.GeefMaximum() is double) {
                return (double)item.BouwkundigBereik?.GeefMaximum();
            }
            if (item.Waarde is double) {
                return (double)item.Waarde;
            }
            return null;
        }
    }
}
