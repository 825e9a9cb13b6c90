/*
 * Fixed double constants; being const, their values are copied into referencing code at compile
 * time.
 */
namespace Regelgeving.NEN1068;

public static class Constanten
{
    public const double a_H = 0.6d;
    public const double a_C = 2d;
    public const double D_gr = 10;
    public const double l_gr = 2d;
    public const double l_eq = 3d;
    public const double R_se = 0.04d;
    public const double E = 0.0012d;
    public const double U_koz_max = 1.65d;
}
