/*
 * Linear interpolation from range a onto range b, without clamping, so values outside range a
 * extrapolate.
 */
namespace Regelgeving
{
    public static class Formules
    {
        public static double InterpoleerLineair(double waarde_in_bereik_a, double bereik_a_min, double bereik_a_max, 
                                                                           double bereik_b_min, double bereik_b_max)
        {
            if ((bereik_b_min == bereik_b_max) && (bereik_a_min == bereik_a_max))
            {
                return bereik_b_min;
            }
            else
            {
                // A value equal to a max returns b max even when range a is a single point;
                // otherwise a single-point range a throws.
                if (waarde_in_bereik_a == bereik_a_max)
                {
                    return bereik_b_max;
                }
                else if (bereik_a_min != bereik_a_max)
                {
                    // Example: 5 in [0, 10] onto [100, 200] gives (5 − 0) / (10 − 0) = 0.5, then
                    // 100 × 0.5 + 100 = 150.
                    double f = (waarde_in_bereik_a - bereik_a_min) / (bereik_a_max - bereik_a_min);
                    return ((bereik_b_max - bereik_b_min) * f + bereik_b_min);
                }
                else
                {
                    throw new RegelgevingException("Ongeldig bereik voor interpolatie");
                }
            }
        }
    }
}
