/*
 * Holds switch flags for grid construction creation, each given a default by the constructor and
 * changeable afterwards through its setter.
 */
namespace DhGebouwModel.Grid
{
    public class GridConstructionCreatorDebugOverrides
    {
        /// <summary>
        /// Common walls and windows default to on; balconies, loggias, overhang and
        /// common-wall-as-facade default to off. WithAfdak is not set here and stays false.
        /// </summary>
        public GridConstructionCreatorDebugOverrides()
        {
            WithBalcony1 = false;
            WithBalcony2 = false;
            WithLoggia1 = false;
            WithLoggia2 = false;
            WithOverhang = false;
            WithCommonWalls = true;
            WithWindows = true;
            CommonWallAsFacade = false;
        }

        public bool WithCommonWalls { get; set; }
        public bool WithWindows { get; set; }

        public bool CommonWallAsFacade { get; set; }

        public bool WithBalcony1 { get; set; }
        public bool WithBalcony2 { get; set; }
        public bool WithLoggia1 { get; set; }
        public bool WithLoggia2 { get; set; }
        public bool WithOverhang { get; set; }

        /// <summary>
        /// wel of geen afdak
        /// </summary>
        public bool WithAfdak { get; set; }

        /// <summary>
        /// Returns true if either loggia flag is set; the other flags do not affect the result.
        /// </summary>
        public bool RoomCrashDebugOverridesSet()
        {
            if (WithLoggia1)
                return true;

            if (WithLoggia2)
                return true;

            return false;
        }
    }
}
