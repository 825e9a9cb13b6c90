/*
 * A second set of compile-time constants; l_gr, E and U_koz_max repeat the values in Constanten,
 * and T alone is an int.
 */
namespace Regelgeving.NEN1068;

public static class Constanten2012
{
    public const double l_gr = 2d;
    public const double E = 0.0012d;
    public const double U_koz_max = 1.65d;
    public const double T_i_won = 20d;
    public const double T_e = 10.4d;
    public const double A_T_i = 2d;
    public const double A_T_e = 7.4d;
    public const int T = 1;
    public const double d = 3d;
    public const double f_u = 0.05d;
    public const double u_10 = 5d;
}
