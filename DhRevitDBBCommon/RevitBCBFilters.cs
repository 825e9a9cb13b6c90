/*
 * Classifies Revit families as BCB window or door families purely by family name. Each instance
 * overload passes its symbol's family on to the family overload.
 */
using Autodesk.Revit.DB;
using DhAfbeeldstijl;
using SolbeDex;
using Autodesk.Revit.UI;
using ZenneZo;
using static ZenneZo.ElementMetLagen;

namespace DhRevitDBBCommon
{
    public static class RevitBCBFilters
    {
        public static bool IsBCBKozijnFam(FamilyInstance FamInst)
        {
          return IsBCBKozijnFam(FamInst.Symbol.Family);
        }
        /// <summary>
        /// Two name schemes pass. The prefix is compared in upper case and "_bcb" in lower case, so
        /// casing never matters. For example, "NLRS_31_WIN_Kozijn_Bcb" and "31_win_bcb_x" both
        /// return true, but "NLRS_31_WIN_X" returns false.
        /// </summary>
        public static bool IsBCBKozijnFam(Autodesk.Revit.DB.Family Fam)
        {
          if (Fam.Name.ToUpper().StartsWith("NLRS_31_WIN_") && Fam.Name.ToLower().Contains("_bcb"))
          {
            return true;
          }
          if (Fam.Name.ToUpper().StartsWith("31_WIN_BCB"))
          {
            return true;
          }
          return false;
        }
        public static bool IsBCBDoorFam(FamilyInstance FamInst)
        {
          return IsBCBDoorFam(FamInst.Symbol.Family);
        }
        /// <summary>
        /// Same two-scheme test as the window check, using the 32_DO prefixes.
        /// </summary>
        public static bool IsBCBDoorFam(Autodesk.Revit.DB.Family Fam)
        {
          if (Fam.Name.ToUpper().StartsWith("NLRS_32_DO_") && Fam.Name.ToLower().Contains("_bcb"))
          {
            return true;
          }
          if (Fam.Name.ToUpper().StartsWith("32_DO_BCB"))
          {
            return true;
          }
          return false;
        }
    }
}
