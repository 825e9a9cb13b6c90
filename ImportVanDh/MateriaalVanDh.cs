/*
 * Static helpers that classify material codes by their length, prefix and last character.
 */
using DhGeometrie;
using DhRevitAlgemeen;

namespace ImportVanDh
{
    class MateriaalVanDh
    {
        #region Methoden

        public static string GeefMateriaalAfkorting(DhGeObjectId MateriaalId, string MatOmschrijving)
        {
            return "B-";
        }

        /// <summary>
        /// True only for an 8-character code that starts with -L-, -L_ or -L| and ends in 3 or 0.
        /// For example, -L-ABC03 passes, while -L-ABC3 fails on length. A null code throws.
        /// </summary>
        public static bool IsSfeerLijnCode(string Code)
        {
            if (Code.Length != 8)
            {
                return false;
            }
            else
            {
                if (Code.StartsWith("-L-") || Code.StartsWith("-L_") || Code.StartsWith("-L|"))
                {
                    if (Code.EndsWith("3") || Code.EndsWith("0")) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Applies the same 8-character rule with prefix -V- or -L- and a last character of 1, 2, 4
        /// or 5, so a -L- code ending in 3 or 0 is a line code and never a surface code.
        /// </summary>
        public static bool IsSfeerVlakCode(string Code)
        {
            if (Code.Length != 8)
            {
                return false;
            }
            else
            {
                if (Code.StartsWith("-V-") || Code.StartsWith("-L-"))
                {
                    if (Code.EndsWith("1") || Code.EndsWith("2") || Code.EndsWith("4") || Code.EndsWith("5"))
                        return true;
                }
                return false;
            }
        }
        #endregion
    }
}
