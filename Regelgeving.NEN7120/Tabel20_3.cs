/*
 * Picks a factor from the ratio A_col / V_sto: 0.88 below 0.015, 0.84 up to and including 0.03,
 * otherwise 0.8.
 */
namespace Regelgeving.NEN7120
{
    public static class Tabel20_3
    {
        static Tabel20_3()
        {
        }

        public static double f_PVT_PV(double A_col, double V_sto)
        {
            // Double division by zero does not throw, so an exact 0.0 is rejected here instead.
            if (V_sto == 0.0)
            {
                throw new RegelgevingDelenDoorNulException("V_sto mag niet gelijk zijn aan 0.");
            }
            double p = A_col / V_sto;
            if (p < 0.015)
            {
                return 0.88;
            }
            else if (p <= 0.03)
            {
                return 0.84;
            }
            else
            {
                return 0.8;
            }
        }
    }
}
