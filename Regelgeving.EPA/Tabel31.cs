/*
 * Answers four yes/no questions per warm-tap-water appliance: whether KorteLeidingen,
 * Spaardouchekop, Closeinboiler or CirculatieLeiding is possible with it. Each method is an
 * independent switch over the same 13 WarmtapwaterToestelEnum members that Tabel29 fills,
 * returning a fixed bool per member. The methods share no state and may be called in any order.
 * Any other value, such as an integer cast to the enum, reaches the default branch and throws
 * DhException instead of returning false.
 */
using LorsaLin;

namespace Regelgeving.EPA {
    /// <summary>
    /// Mogelijkheden voor warmtapwaterverwarmingstoestel
    /// </summary>
    public static class Tabel31 {

        #region Public Methods

        /// <summary>
        /// Returns kan/niet kan-optie voor gegeven toestel
        /// </summary>
        /// <param name="Toestel">WarmtapwaterToestelEnum: Toestel waarvan de optie gevraagd is</param>
        /// <returns>kan/niet kan-optie</returns>
        public static bool KanKorteLeidingen(WarmtapwaterToestelEnum Toestel) {
            // Returns true for the Combitap and Combivat variants and the three boilers, and false
            // for both geysers, Collectief and WarmteleveringDerden.
            switch (Toestel) {
                case WarmtapwaterToestelEnum.Keukengeiser:
                    return false;
                case WarmtapwaterToestelEnum.Badgeiser:
                    return false;
                case WarmtapwaterToestelEnum.CombitapCR:
                    return true;
                case WarmtapwaterToestelEnum.CombitapVR:
                    return true;
                case WarmtapwaterToestelEnum.CombitapHR:
                    return true;
                case WarmtapwaterToestelEnum.CombivatCR:
                    return true;
                case WarmtapwaterToestelEnum.CombivatVR:
                    return true;
                case WarmtapwaterToestelEnum.CombivatHR:
                    return true;
                case WarmtapwaterToestelEnum.ElektrBoiler:
                    return true;
                case WarmtapwaterToestelEnum.Gasboiler:
                    return true;
                case WarmtapwaterToestelEnum.Warmtepompboiler:
                    return true;
                case WarmtapwaterToestelEnum.Collectief:
                    return false;
                case WarmtapwaterToestelEnum.WarmteleveringDerden:
                    return false;
                // Reached only by a value outside the 13 listed members, so callers get
                // DhException rather than a default answer. An added enum member needs a case here
                // and in each of the other three switches, or every one of them throws for it.
                default:
                    throw new DhException("Warmtapwaterverwarmingstoestel is niet geimplementeerd in tabel 29.");
            }
        }

        /// <summary>
        /// Returns kan/niet kan-optie voor gegeven toestel
        /// </summary>
        /// <param name="Toestel">WarmtapwaterToestelEnum: Toestel waarvan de optie gevraagd is</param>
        /// <returns>kan/niet kan-optie</returns>
        public static bool KanSpaardouchekop(WarmtapwaterToestelEnum Toestel) {
            // Returns false only for Keukengeiser and Badgeiser. Every other listed appliance
            // returns true here, including Collectief and WarmteleveringDerden, which
            // KanKorteLeidingen rejects.
            switch (Toestel) {
                case WarmtapwaterToestelEnum.Keukengeiser:
                    return false;
                case WarmtapwaterToestelEnum.Badgeiser:
                    return false;
                case WarmtapwaterToestelEnum.CombitapCR:
                    return true;
                case WarmtapwaterToestelEnum.CombitapVR:
                    return true;
                case WarmtapwaterToestelEnum.CombitapHR:
                    return true;
                case WarmtapwaterToestelEnum.CombivatCR:
                    return true;
                case WarmtapwaterToestelEnum.CombivatVR:
                    return true;
                case WarmtapwaterToestelEnum.CombivatHR:
                    return true;
                case WarmtapwaterToestelEnum.ElektrBoiler:
                    return true;
                case WarmtapwaterToestelEnum.Gasboiler:
                    return true;
                case WarmtapwaterToestelEnum.Warmtepompboiler:
                    return true;
                case WarmtapwaterToestelEnum.Collectief:
                    return true;
                case WarmtapwaterToestelEnum.WarmteleveringDerden:
                    return true;
                // Same default as in KanKorteLeidingen: unlisted values throw rather than return
                // false.
                default:
                    throw new DhException("Warmtapwaterverwarmingstoestel is niet geimplementeerd in tabel 29.");
            }
        }

        /// <summary>
        /// Returns kan/niet kan-optie voor gegeven toestel
        /// </summary>
        /// <param name="Toestel">WarmtapwaterToestelEnum: Toestel waarvan de optie gevraagd is</param>
        /// <returns>kan/niet kan-optie</returns>
        public static bool KanCloseinboiler(WarmtapwaterToestelEnum Toestel) {
            // Returns false only for Keukengeiser. Unlike KanSpaardouchekop, Badgeiser returns
            // true here, so this is the most permissive of the four methods.
            switch (Toestel) {
                case WarmtapwaterToestelEnum.Keukengeiser:
                    return false;
                case WarmtapwaterToestelEnum.Badgeiser:
                    return true;
                case WarmtapwaterToestelEnum.CombitapCR:
                    return true;
                case WarmtapwaterToestelEnum.CombitapVR:
                    return true;
                case WarmtapwaterToestelEnum.CombitapHR:
                    return true;
                case WarmtapwaterToestelEnum.CombivatCR:
                    return true;
                case WarmtapwaterToestelEnum.CombivatVR:
                    return true;
                case WarmtapwaterToestelEnum.CombivatHR:
                    return true;
                case WarmtapwaterToestelEnum.ElektrBoiler:
                    return true;
                case WarmtapwaterToestelEnum.Gasboiler:
                    return true;
                case WarmtapwaterToestelEnum.Warmtepompboiler:
                    return true;
                case WarmtapwaterToestelEnum.Collectief:
                    return true;
                case WarmtapwaterToestelEnum.WarmteleveringDerden:
                    return true;
                default:
                    throw new DhException("Warmtapwaterverwarmingstoestel is niet geimplementeerd in tabel 29.");
            }
        }

        /// <summary>
        /// Returns kan/niet kan-optie voor gegeven toestel
        /// </summary>
        /// <param name="Toestel">WarmtapwaterToestelEnum: Toestel waarvan de optie gevraagd is</param>
        /// <returns>kan/niet kan-optie</returns>
        public static bool KanCirculatieLeiding(WarmtapwaterToestelEnum Toestel) {
            // Follows the opposite pattern to the other three methods: it returns true only for
            // Collectief and WarmteleveringDerden, and false for the remaining eleven listed
            // appliances.
            switch (Toestel) {
                case WarmtapwaterToestelEnum.Keukengeiser:
                    return false;
                case WarmtapwaterToestelEnum.Badgeiser:
                    return false;
                case WarmtapwaterToestelEnum.CombitapCR:
                    return false;
                case WarmtapwaterToestelEnum.CombitapVR:
                    return false;
                case WarmtapwaterToestelEnum.CombitapHR:
                    return false;
                case WarmtapwaterToestelEnum.CombivatCR:
                    return false;
                case WarmtapwaterToestelEnum.CombivatVR:
                    return false;
                case WarmtapwaterToestelEnum.CombivatHR:
                    return false;
                case WarmtapwaterToestelEnum.ElektrBoiler:
                    return false;
                case WarmtapwaterToestelEnum.Gasboiler:
                    return false;
                case WarmtapwaterToestelEnum.Warmtepompboiler:
                    return false;
                case WarmtapwaterToestelEnum.Collectief:
                    return true;
                case WarmtapwaterToestelEnum.WarmteleveringDerden:
                    return true;
                // Throws for unlisted values here as well. A caller checking several options for
                // one such appliance therefore stops at the first of these methods it calls.
                default:
                    throw new DhException("Warmtapwaterverwarmingstoestel is niet geimplementeerd in tabel 29.");
            }
        }

        #endregion Public Methods
    }
}
