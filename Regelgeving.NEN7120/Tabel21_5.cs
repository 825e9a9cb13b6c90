/*
 * F_sh_ob takes no input and always returns the constant 1; no table is stored.
 */
namespace Regelgeving.NEN7120
{
    public static class Tabel21_5
    {
        static Tabel21_5()
        {
        }

        public static double F_sh_ob()
        {
            return 1;
        }
    }
}
