/*
 * Fixed constants served as read-only static properties; each getter returns a literal, so the
 * values never change at run time.
 */
namespace Regelgeving.EPA
{
    public static class Tabel1
    {
        public static double Tstook { get { return 18.3168D; } }
        public static double Te { get { return 5.64D; } }
        public static int Qzon_v_acc { get { return 1200; } } //qzon_a_acc (W/m²)
        public static int qzon_z_v { get { return 855; } }
        public static int qzon_z_v_jaar { get { return 2800; } }
    }
}
