/*
 * Returns f_sh;with for a slope, orientation and building kind. Fixed values sit at 0, 45, 90 and
 * 180 degrees, and any other slope is interpolated between its two neighbouring anchors. The
 * double overload does the bracketing and calls the int overload, which holds the table, for each
 * anchor; the int overload accepts only the anchors themselves. utiliteit and automatisch change a
 * value only when both are true. Slopes outside 0..180 throw, and so do orientations missing from
 * the 45 or 90 case whenever one of those anchors is needed.
 */
using Regelgeving.Common;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public static class Tabel11_3
    {
        static Tabel11_3()
        {
        }

        /// <summary>
        /// Bepaal f_sh;with dmv lineaire interpolatie tussen de hellingen 0, 45, 90 en 180 graden.
        /// </summary>
        /// <param name="helling">Helling t.o.v. horizontaal.</param>
        /// <param name="or">Orientatie.</param>
        /// <param name="utiliteit">true: utiliteitsbouw; false woningbouw.</param>
        /// <param name="automatisch">true: Automatisch + beweegbaar; false: Vast + onbewegelijk.</param>
        public static double f_sh_with(double helling, OrientatieEnum or, bool utiliteit, bool automatisch)
        {
            double result = 0;
            if (helling == 0.0)
            {
                // The literal 0 is an int, so overload resolution picks the int overload here
                // instead of recursing into this method; the same holds for 45 and 90 below.
                result = f_sh_with(0 /*helling*/, or, utiliteit, automatisch);
            }
            else if (helling == 45.0)
            {
                result = f_sh_with(45 /*helling*/, or, utiliteit, automatisch);
            }
            else if (helling == 90)
            {
                result = f_sh_with(90 /*helling*/, or, utiliteit, automatisch);
            }
            else if (helling == 180)
            {
                // 180 is answered directly; the int overload also gives 0.0 for it.
                result = 0.0;
            }
            else if (helling > 0.0 && helling < 45.0)
            {
                // Example: helling 30, orientation Z, woningbouw gives a = 0.76 and b = 0.75, and
                // the result lies between them, two thirds of the way from 0 to 45 degrees.
                double a = f_sh_with(0, or, utiliteit, automatisch);
                double b = f_sh_with(45, or, utiliteit, automatisch);
                result = Formules.InterpoleerLineair(helling, 0.0, 45.0, a, b);
            }
            else if (45.0 < helling && helling < 90.0)
            {
                double a = f_sh_with(45, or, utiliteit, automatisch);
                double b = f_sh_with(90, or, utiliteit, automatisch);
                result = Formules.InterpoleerLineair(helling, 45.0, 90.0, a, b);
            }
            else if (90.0 < helling && helling < 180)
            {
                // The 180 anchor is always 0.0, so the factor falls from its 90-degree value
                // toward zero; for N it is 0.0 at both ends.
                double a = f_sh_with(90, or, utiliteit, automatisch);
                double b = f_sh_with(180, or, utiliteit, automatisch);
                result = Formules.InterpoleerLineair(helling, 90.0, 180.0, a, b);
            }
            else
            {
                // Reached for negative slopes, slopes above 180, and NaN, since NaN fails every
                // comparison above.
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }

            return result;
        }

        /// <summary>
        /// Bepaal f_sh;with voor een helling van 0, 45, 90 of 180 graden.
        /// </summary>
        /// <param name="helling">Helling t.o.v. horizontaal.</param>
        /// <param name="or">Orientatie.</param>
        /// <param name="utiliteit">true: utiliteitsbouw; false woningbouw.</param>
        /// <param name="automatisch">true: Automatisch + beweegbaar; false: Vast + onbewegelijk.</param>
        public static double f_sh_with(int helling, OrientatieEnum or, bool utiliteit, bool automatisch)
        {
            double result = 0;
            // Only the exact anchors 0, 45, 90 and 180 are accepted; other slopes must go through
            // the double overload.
            switch (helling)
            {
                #region 0
                // For a horizontal surface the orientation is ignored; the value is 0.76, or 0.9
                // when both utiliteit and automatisch are true.
                case 0: // helling
                    {
                        result = 0.76;
                        if (utiliteit && automatisch)
                        {
                            result = 0.9;
                        }
                        break;
                    }
                #endregion
                #region 45
                case 45: // helling
                    {
                        // Orientations fall into four groups: south-facing, east/west,
                        // north-east/north-west and north. Each group has a base value and a
                        // higher value for utiliteit with automatisch.
                        switch (or)
                        {
                            case OrientatieEnum.ZO:
                            case OrientatieEnum.Z:
                            case OrientatieEnum.ZW:
                                {
                                    result = 0.75;
                                    if (utiliteit && automatisch)
                                    {
                                        result = 0.9;
                                    }
                                    break;
                                }
                            case OrientatieEnum.O:
                            case OrientatieEnum.W:
                                {
                                    result = 0.70;
                                    if (utiliteit && automatisch)
                                    {
                                        result = 0.9;
                                    }
                                    break;
                                }
                            case OrientatieEnum.NO:
                            case OrientatieEnum.NW:
                                {
                                    result = 0.55;
                                    if (utiliteit && automatisch)
                                    {
                                        result = 0.83;
                                    }
                                    break;
                                }
                            case OrientatieEnum.N:
                                {
                                    result = 0.35;
                                    if (utiliteit && automatisch)
                                    {
                                        result = 0.53;
                                    }
                                    break;
                                }
                            // Any orientation not listed has no value at this slope and is
                            // refused.
                            default:
                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                        }
                        break;
                    }
                #endregion
                #region 90
                case 90: // helling
                    {
                        switch (or)
                        {
                            case OrientatieEnum.ZO:
                            case OrientatieEnum.Z:
                            case OrientatieEnum.ZW:
                                {
                                    result = 0.60;
                                    if (utiliteit && automatisch)
                                    {
                                        result = 0.9;
                                    }
                                    break;
                                }
                            case OrientatieEnum.O:
                            case OrientatieEnum.W:
                                {
                                    result = 0.50;
                                    if (utiliteit && automatisch)
                                    {
                                        result = 0.75;
                                    }
                                    break;
                                }
                            case OrientatieEnum.NO:
                            case OrientatieEnum.NW:
                                {
                                    result = 0.30;
                                    if (utiliteit && automatisch)
                                    {
                                        result = 0.45;
                                    }
                                    break;
                                }
                            case OrientatieEnum.N:
                                {
                                    // North at 90 degrees is 0.0 whatever utiliteit and
                                    // automatisch are.
                                    result = 0.0;
                                    break;
                                }
                            default:
                                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                        }
                        break;
                    }
                #endregion
                #region 180
                // A downward-facing surface gives 0.0 for every orientation, without checking it.
                case 180: // helling
                    {
                        result = 0.0;
                        break;
                    }
                #endregion
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }

            return result;
        }
    }
}
