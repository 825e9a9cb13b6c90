/*
 * Maps the LT flag to a factor: 0.85 when it is true and 0.75 when it is false.
 */
namespace Regelgeving.NEN7120
{
    public static class Tabel19_7
    {
        static Tabel19_7()
        {
        }

        public static double n_dis_conv(bool LT)
        {
            if (LT)
            {
                return 0.85;
            }
            else
            {
                return 0.75;
            }
        }
    }
}
