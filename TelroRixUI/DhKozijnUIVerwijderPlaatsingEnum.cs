/*
 * Three internal values, numbered 0 to 2 by declaration order; the default is Plaatsing.
 */
namespace TelroRixUI
{
    internal enum DhKozijnUIVerwijderPlaatsingEnum
    {
        Plaatsing,
        Verdeling,
        Rooster
    }
}
