/*
 * Holds fixed NEN8088 factors as const doubles; C# bakes const values into calling assemblies at
 * compile time, so a changed value needs its callers rebuilt.
 */
namespace Regelgeving.NEN8088
{
    public static class Constanten
    {
        // NEN8088 11.1.16.
        public const double f_rend = 0.8;

        // NEN8088 11.1.16.
        public const double f_rend_onb_cent = 0.05;

        // NEN8088 11.1.16.
        public const double f_rend_onb_dec = 0.02;

        // NEN8088 11.1.16.
        public const double f_rend_onb_const = 0.0;

        // NEN8088 11.1.17.
        public const double c = 1.0;
    }
}
