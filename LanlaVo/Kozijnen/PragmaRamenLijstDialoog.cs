/*
 * Holds three shared static flags and always reports a fixed 2000 by 2000 size, whatever the flags
 * hold.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace LanlaVo.Kozijnen
{
    public static class PragmaRamenLijstDialoog
    {
        public static bool mRekLinks;
        public static bool mRekRechts;
        public static bool mFixedSize;

        public static double getXSize()
        {
            return 2000.0;
        }

        public static double getYSize()
        {
            return 2000.0;
        }
    }
}
