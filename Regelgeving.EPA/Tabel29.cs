/*
 * Holds a fixed lookup of five double factors (Ck, Cw, Cp, Cd, Cb) for each warm-tap-water
 * appliance in WarmtapwaterToestelEnum. The static constructor fills a 13-by-5 array once, before
 * any member is first used. Each row is an appliance's numeric enum value and each column is one
 * of five column constants. Each public Geef_ method passes its own column constant to
 * GeefTabelWaarde, which turns the enum into a row index and reads that cell. No code writes the
 * array after construction, so every call for the same appliance and factor returns the same
 * number.
 */
using System;

namespace Regelgeving.EPA {

    /// <summary>
    /// Factoren voor bepaling van het normaal rendement van de installatie.
    /// </summary>
    public static class Tabel29 {

        /// <summary>
        /// Rows are appliance enum values converted to Int16 and columns are the CONST_ indices
        /// below. The row index must therefore be 0 to 12 for every appliance used, or SetValue and
        /// GetValue throw IndexOutOfRangeException.
        /// </summary>
        private static double [,] mTabel;
        /// <summary>
        /// Column indices into mTabel, 0 to 4, which must stay below the array's second dimension
        /// of 5. Each Geef_ method relies on reading with the same constant the constructor used
        /// when writing that column.
        /// </summary>
        private const int CONST_Ck = 0;
        private const int CONST_Cw = 1;
        private const int CONST_Cp = 2;
        private const int CONST_Cd = 3;
        private const int CONST_Cb = 4;

        #region Constructor

        /// <summary>
        /// Makes 65 writes, one per appliance per column, block by block. A cell that no SetValue
        /// reaches keeps the default 0.0, and GeefTabelWaarde would return it without complaint. If
        /// two enum members shared a numeric value, the later SetValue in each block would
        /// overwrite the earlier one.
        /// </summary>
        static Tabel29() {
            // 13 rows, one for each appliance listed below, and 5 columns, one for each factor.
            mTabel = new double[13, 5];

            // The Ck column holds 12.03 for the two geyser types, 13.03 for the three Combitap
            // variants and 15.03 for every other appliance.
            mTabel.SetValue(15.03, Convert.ToInt16(WarmtapwaterToestelEnum.Collectief), CONST_Ck);
            mTabel.SetValue(13.03, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapCR), CONST_Ck);
            mTabel.SetValue(13.03, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapVR), CONST_Ck);
            mTabel.SetValue(13.03, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapHR), CONST_Ck);
            mTabel.SetValue(12.03, Convert.ToInt16(WarmtapwaterToestelEnum.Keukengeiser), CONST_Ck);
            mTabel.SetValue(12.03, Convert.ToInt16(WarmtapwaterToestelEnum.Badgeiser), CONST_Ck);
            mTabel.SetValue(15.03, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatCR), CONST_Ck);
            mTabel.SetValue(15.03, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatVR), CONST_Ck);
            mTabel.SetValue(15.03, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatHR), CONST_Ck);
            mTabel.SetValue(15.03, Convert.ToInt16(WarmtapwaterToestelEnum.Gasboiler), CONST_Ck);
            mTabel.SetValue(15.03, Convert.ToInt16(WarmtapwaterToestelEnum.ElektrBoiler), CONST_Ck);
            mTabel.SetValue(15.03, Convert.ToInt16(WarmtapwaterToestelEnum.Warmtepompboiler), CONST_Ck);
            mTabel.SetValue(15.03, Convert.ToInt16(WarmtapwaterToestelEnum.WarmteleveringDerden), CONST_Ck);

            // Cw is 3.97 for all 13 appliances, so Geef_Cw returns the same value whichever listed
            // appliance is passed.
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.Collectief), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapCR), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapVR), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapHR), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.Keukengeiser), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.Badgeiser), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatCR), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatVR), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatHR), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.Gasboiler), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.ElektrBoiler), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.Warmtepompboiler), CONST_Cw);
            mTabel.SetValue(3.97, Convert.ToInt16(WarmtapwaterToestelEnum.WarmteleveringDerden), CONST_Cw);

            // From Cp on, the rows fall into groups that share a value: Collectief and the three
            // boilers get 10.7, the Combitap variants and WarmteleveringDerden get 7.1, and the
            // Combivat variants get 8.5. Keukengeiser (4.7) and Badgeiser (7.0) stand on their
            // own.
            mTabel.SetValue(10.7, Convert.ToInt16(WarmtapwaterToestelEnum.Collectief), CONST_Cp);
            mTabel.SetValue(7.1, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapCR), CONST_Cp);
            mTabel.SetValue(7.1, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapVR), CONST_Cp);
            mTabel.SetValue(7.1, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapHR), CONST_Cp);
            mTabel.SetValue(4.7, Convert.ToInt16(WarmtapwaterToestelEnum.Keukengeiser), CONST_Cp);
            mTabel.SetValue(7.0, Convert.ToInt16(WarmtapwaterToestelEnum.Badgeiser), CONST_Cp);
            mTabel.SetValue(8.5, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatCR), CONST_Cp);
            mTabel.SetValue(8.5, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatVR), CONST_Cp);
            mTabel.SetValue(8.5, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatHR), CONST_Cp);
            mTabel.SetValue(10.7, Convert.ToInt16(WarmtapwaterToestelEnum.Gasboiler), CONST_Cp);
            mTabel.SetValue(10.7, Convert.ToInt16(WarmtapwaterToestelEnum.ElektrBoiler), CONST_Cp);
            mTabel.SetValue(10.7, Convert.ToInt16(WarmtapwaterToestelEnum.Warmtepompboiler), CONST_Cp);
            mTabel.SetValue(7.1, Convert.ToInt16(WarmtapwaterToestelEnum.WarmteleveringDerden), CONST_Cp);

            // Cd keeps the same grouping as Cp; for example, Keukengeiser gets 15.4 here against
            // 4.7 in Cp.
            mTabel.SetValue(25.5, Convert.ToInt16(WarmtapwaterToestelEnum.Collectief), CONST_Cd);
            mTabel.SetValue(20.8, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapCR), CONST_Cd);
            mTabel.SetValue(20.8, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapVR), CONST_Cd);
            mTabel.SetValue(20.8, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapHR), CONST_Cd);
            mTabel.SetValue(15.4, Convert.ToInt16(WarmtapwaterToestelEnum.Keukengeiser), CONST_Cd);
            mTabel.SetValue(18.8, Convert.ToInt16(WarmtapwaterToestelEnum.Badgeiser), CONST_Cd);
            mTabel.SetValue(23.5, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatCR), CONST_Cd);
            mTabel.SetValue(23.5, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatVR), CONST_Cd);
            mTabel.SetValue(23.5, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatHR), CONST_Cd);
            mTabel.SetValue(25.5, Convert.ToInt16(WarmtapwaterToestelEnum.Gasboiler), CONST_Cd);
            mTabel.SetValue(25.5, Convert.ToInt16(WarmtapwaterToestelEnum.ElektrBoiler), CONST_Cd);
            mTabel.SetValue(25.5, Convert.ToInt16(WarmtapwaterToestelEnum.Warmtepompboiler), CONST_Cd);
            mTabel.SetValue(20.8, Convert.ToInt16(WarmtapwaterToestelEnum.WarmteleveringDerden), CONST_Cd);

            // Cb, the last column, keeps that grouping again. A full row read for Keukengeiser
            // gives Ck 12.03, Cw 3.97, Cp 4.7, Cd 15.4 and Cb 30.8.
            mTabel.SetValue(50.9, Convert.ToInt16(WarmtapwaterToestelEnum.Collectief), CONST_Cb);
            mTabel.SetValue(41.5, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapCR), CONST_Cb);
            mTabel.SetValue(41.5, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapVR), CONST_Cb);
            mTabel.SetValue(41.5, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapHR), CONST_Cb);
            mTabel.SetValue(30.8, Convert.ToInt16(WarmtapwaterToestelEnum.Keukengeiser), CONST_Cb);
            mTabel.SetValue(37.5, Convert.ToInt16(WarmtapwaterToestelEnum.Badgeiser), CONST_Cb);
            mTabel.SetValue(46.9, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatCR), CONST_Cb);
            mTabel.SetValue(46.9, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatVR), CONST_Cb);
            mTabel.SetValue(46.9, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatHR), CONST_Cb);
            mTabel.SetValue(50.9, Convert.ToInt16(WarmtapwaterToestelEnum.Gasboiler), CONST_Cb);
            mTabel.SetValue(50.9, Convert.ToInt16(WarmtapwaterToestelEnum.ElektrBoiler), CONST_Cb);
            mTabel.SetValue(50.9, Convert.ToInt16(WarmtapwaterToestelEnum.Warmtepompboiler), CONST_Cb);
            mTabel.SetValue(41.5, Convert.ToInt16(WarmtapwaterToestelEnum.WarmteleveringDerden), CONST_Cb);
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Shared reader for all Geef_ methods: it converts the appliance to its Int16 enum value
        /// as the row and unboxes the object that Array.GetValue returns back to double. A row or
        /// column outside the array bounds throws IndexOutOfRangeException, and there is no other
        /// check on the appliance.
        /// </summary>
        private static double GeefTabelWaarde(WarmtapwaterToestelEnum Toestel, int kolom) {
            return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(Toestel), kolom));
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Returns Ck for given Toestel
        /// </summary>
        /// <param name="Toestel">WarmtapwaterToestelEnum: Toestel waarvan Ck wordt gevraagd</param>
        /// <returns>Ck</returns>
        public static double Geef_Ck(WarmtapwaterToestelEnum Toestel) {
            // Example: Geef_Ck(WarmtapwaterToestelEnum.CombitapHR) reads the Ck column of that
            // appliance's row and returns 13.03.
            return GeefTabelWaarde(Toestel, CONST_Ck);
        }

        /// <summary>
        /// Returns Cw for given Toestel
        /// </summary>
        /// <param name="Toestel">WarmtapwaterToestelEnum: Toestel waarvan Cw wordt gevraagd</param>
        /// <returns>Cw</returns>
        public static double Geef_Cw(WarmtapwaterToestelEnum Toestel) {
            // Returns 3.97 for every appliance whose row the constructor wrote, since the whole Cw
            // column holds that value.
            return GeefTabelWaarde(Toestel, CONST_Cw);
        }

        /// <summary>
        /// Returns Cp for given Toestel
        /// </summary>
        /// <param name="Toestel">WarmtapwaterToestelEnum: Toestel waarvan Cp wordt gevraagd</param>
        /// <returns>Cp</returns>
        public static double Geef_Cp(WarmtapwaterToestelEnum Toestel) {
            // Example: Gasboiler returns 10.7 and Keukengeiser returns 4.7.
            return GeefTabelWaarde(Toestel, CONST_Cp);
        }

        /// <summary>
        /// Returns Cd for given Toestel
        /// </summary>
        /// <param name="Toestel">WarmtapwaterToestelEnum: Toestel waarvan Cd wordt gevraagd</param>
        /// <returns>Cd</returns>
        public static double Geef_Cd(WarmtapwaterToestelEnum Toestel) {
            // Example: Badgeiser returns 18.8 and each Combivat variant returns 23.5.
            return GeefTabelWaarde(Toestel, CONST_Cd);
        }

        /// <summary>
        /// Returns Cb for given Toestel
        /// </summary>
        /// <param name="Toestel">WarmtapwaterToestelEnum: Toestel waarvan Cb wordt gevraagd</param>
        /// <returns>Cb</returns>
        public static double Geef_Cb(WarmtapwaterToestelEnum Toestel) {
            // Example: Collectief returns 50.9, and WarmteleveringDerden returns 41.5, the same as
            // the Combitap variants.
            return GeefTabelWaarde(Toestel, CONST_Cb);
        }

        #endregion Public Methods
    }
}
