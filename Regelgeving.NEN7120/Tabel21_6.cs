/*
 * F_sh_ob_an takes no input and always returns the constant 1; no table is stored.
 */
namespace Regelgeving.NEN7120
{
    public static class Tabel21_6
    {
        static Tabel21_6()
        {
        }

        public static double F_sh_ob_an()
        {
            return 1;
        }
    }
}
