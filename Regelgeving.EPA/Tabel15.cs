/*
 * Returns 0.9 when HRWtw is true and 0.6 otherwise.
 */
namespace Regelgeving.EPA
{
    public static class Tabel15
    {
        public static double GeefNwtw(bool HRWtw)
        {
            if (HRWtw) return 0.9; else return 0.6;
        }


    }


}
