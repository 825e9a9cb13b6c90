/*
 * Returns the constant 1.0 from f_PVT_PV, taking no inputs.
 */
namespace Regelgeving.NEN7120
{
    public static class Tabel20_4
    {
        static Tabel20_4()
        {
        }

        public static double f_PVT_PV()
        {
            return 1.0;
        }
    }
}
