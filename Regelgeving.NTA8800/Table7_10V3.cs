/*
 * Picks an effective internal mass value from the wall and floor construction weights and from
 * whether there is a lowered ceiling. The weight pair selects one of four classes through local
 * functions, and each class returns a lower value with a lowered ceiling and a higher one without.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// https://www.uitvoeringregelgevingvoorbouwen.nl/documenten/07_prestatie-indicatoren_v3_tabellen2.pdf
    /// </summary>
    static class Table7_10V3
    {
        internal static double D_m_int_eff_zi(ConstructionMethodMassType FloorWeight, ConstructionMethodMassType WallWeight, bool IsLoweredCeiling)
        {
            double TestLightWeightBuild()
            {
                if (IsLoweredCeiling) return 55;
                else return 80;
            }

            double TestMediumWeightBuild()
            {
                if (IsLoweredCeiling) return 110;
                else return 180;
            }

            double TestHeavyWeightBuild()
            {
                if (IsLoweredCeiling) return 180;
                else return 360;
            }
            double TestVeryHeavyWeightBuild()
            {
                if (IsLoweredCeiling) return 250;
                else return 450;
            }

            // With Licht walls, any non-Licht floor counts as medium. With Middel walls, a Zwaar
            // floor reaches the very heavy class: Middel walls, a Zwaar floor and no lowered
            // ceiling return 450.
            if (WallWeight == ConstructionMethodMassType.Licht)
            {
                if (FloorWeight == ConstructionMethodMassType.Licht)
                    return TestLightWeightBuild();
                else return TestMediumWeightBuild();
            }
            if (WallWeight == ConstructionMethodMassType.Middel)
            {
                if (FloorWeight == ConstructionMethodMassType.Licht)
                    return TestMediumWeightBuild();
                if (FloorWeight == ConstructionMethodMassType.Middel)
                    return TestHeavyWeightBuild();
                else return TestVeryHeavyWeightBuild();
            }
            if (WallWeight == ConstructionMethodMassType.Zwaar)
            {
                if (FloorWeight == ConstructionMethodMassType.Licht)
                    return TestHeavyWeightBuild();
                else return TestVeryHeavyWeightBuild();
            }
            // A wall weight other than Licht, Middel or Zwaar returns -1 instead of throwing.
            return -1;
        }
    }
}
