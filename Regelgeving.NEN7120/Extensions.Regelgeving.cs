/*
 * Forwards a round-down-to-multiple helper and a linear interpolation to the like-named shared
 * Regelgeving classes, passing every argument unchanged.
 */
namespace Regelgeving.NEN7120
{
    public static partial class Extensions
    {
        public static double AfrondenOpVeelVoudNaarOnder(double getal, double veelvoud, double tolerantie = 0.0000001)
        {
            // Fully qualified because a bare Extensions or Formules inside these classes names the
            // wrapper itself and would recurse.
            return Regelgeving.Extensions.AfrondenOpVeelVoudNaarOnder(getal, veelvoud, tolerantie);
        }
    }

    public static partial class Formules
    {
        public static double InterpoleerLineair(double waarde_in_bereik_a, double bereik_a_min, double bereik_a_max, double bereik_b_min, double bereik_b_max)
        {
            return Regelgeving.Formules.InterpoleerLineair(waarde_in_bereik_a, bereik_a_min, bereik_a_max, bereik_b_min, bereik_b_max);
        }
    }
}
