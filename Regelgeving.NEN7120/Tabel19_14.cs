/*
 * Relates Q_dis_nren_an to CW classes in both directions. CWKlassen returns the pair of classes a
 * value falls between, and Q_dis_nren_an returns the threshold value for a class.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 19.14 - CW-klassen en de bijbehorende waarden van Q_dis_nren_an.
    /// </summary>
    public static class Tabel19_14
    {
        static Tabel19_14()
        {
        }

        /// <summary>
        /// Bepaalt de minimale en maximale CW-klasse bij de gegeven Q_dis_nren_an.
        /// </summary>
        /// <param name="Q_dis_nren_an">Q_dis_nren_an.</param>
        /// <param name="CWKlasseMin">Out: Minimaal te behalen CW-klasse.</param>
        /// <param name="CWKlasseMax">Out: Maximaal te behalen CW-klasse.</param>
        public static void CWKlassen ( double Q_dis_nren_an, out CWklasseEnum CWKlasseMin, out CWklasseEnum CWKlasseMax)
        {
            // Only this first test uses <=; the later ones use <, so a value exactly on a later
            // threshold belongs to the range starting there. Example: 6500 is not below 6500, so
            // it yields A++ to A+++.
            if (Q_dis_nren_an <= 2000)
            {
                CWKlasseMin = CWklasseEnum.A_plus;
                CWKlasseMax = CWklasseEnum.A_plus;
            }
            else if (Q_dis_nren_an < 6500)
            {
                CWKlasseMin = CWklasseEnum.A_plus;
                CWKlasseMax = CWklasseEnum.A_plusplus;
            }
            else if (Q_dis_nren_an < 9000)
            {
                CWKlasseMin = CWklasseEnum.A_plusplus;
                CWKlasseMax = CWklasseEnum.A_plusplusplus;
            }
            else if (Q_dis_nren_an < 11500)
            {
                CWKlasseMin = CWklasseEnum.A_plusplusplus;
                CWKlasseMax = CWklasseEnum.A_plusplusplusplus;
            }
            else if (Q_dis_nren_an < 14000)
            {
                CWKlasseMin = CWklasseEnum.A_plusplusplusplus;
                CWKlasseMax = CWklasseEnum.A_plusplusplusplusplus;
            }
            else
            {
                // From 14000 up, the range collapses to a single class, as it does at or below
                // 2000.
                CWKlasseMin = CWklasseEnum.A_plusplusplusplusplus;
                CWKlasseMax = CWklasseEnum.A_plusplusplusplusplus;
            }
        }

        /// <summary>
        /// Geeft Q_dis_nren_an bij de gegeven CW-klasse.
        /// </summary>
        /// <param name="CWKlasse">CW-klasse.</param>
        public static double Q_dis_nren_an(CWklasseEnum CWKlasse)
        {
            // These thresholds match those in CWKlassen, so feeding a class's value back in
            // returns that same class as CWKlasseMin for A_plus through A_plusplusplusplusplus.
            switch (CWKlasse)
            {
                case CWklasseEnum.A_plus:
                    return 2000;

                case CWklasseEnum.A_plusplus:
                    return 6500;

                case CWklasseEnum.A_plusplusplus:
                    return 9000;

                case CWklasseEnum.A_plusplusplusplus:
                    return 11500;

                case CWklasseEnum.A_plusplusplusplusplus:
                // The two highest classes listed share 14000 with A_plusplusplusplusplus, and
                // CWKlassen never returns them.
                case CWklasseEnum.A_plusplusplusplusplusplus:
                case CWklasseEnum.A_plusplusplusplusplusplusplus:
                    return 14000;
            }
            // Any class not listed returns 0 rather than throwing.
            return 0;
        }
    }
}
