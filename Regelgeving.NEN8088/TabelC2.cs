/*
 * Gives, for each control position r from 1 to 3, the flow as a fraction of q_vInst_1d and the
 * f_T_Reg_r weight. AantalRegelstanden returns the row count, 3.
 */
using System;

namespace Regelgeving.NEN8088
{
    public class TabelC2
    {
        public static Int32 AantalRegelstanden()
        {
            return 3;
        }
        public static Double q_v_r(Int32 r, Double q_vInst_1d)
        {
            switch (r)
            {
                case 1:
                    // Flow scales linearly: a q_vInst_1d of 200 gives 200, 120 and 80 for r = 1, 2
                    // and 3. The fractions and weights equal the f_q and t_d values in
                    // Tabel17_2015.
                    return 1.0 * q_vInst_1d;
                case 2:
                    return 0.6 * q_vInst_1d;
                case 3:
                    return 0.4 * q_vInst_1d;
                // Any r outside 1 to 3 throws RegelgevingArgumentException before any scaling.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        public static Double f_T_Reg_r(Int32 r)
        {
            switch (r)
            {
                case 1:
                    return 0.1;
                case 2:
                    return 0.6;
                case 3:
                    return 0.3;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
