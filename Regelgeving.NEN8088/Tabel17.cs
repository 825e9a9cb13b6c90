/*
 * Returns the f_regfan factor from the flow-control method and the f_terugregel value. It reads
 * from a table with three bands below 0.8 and a fixed 1.0 from 0.8 upward.
 */
using System;

namespace Regelgeving.NEN8088
{
    public class Tabel17
    {

        /// <summary>
        /// Starts at 1.0 and lowers it only when f_terugregel is under 0.8 and the control method
        /// is Smoorregeling, Inlaatklepverstelling, Waaierschoepverstelling or Toerenregeling.
        /// Overige, Onbekend and any other value leave it at 1.0.
        /// </summary>
        public static Double f_regfan(DebietregelingEnum Debietregeling, Double f_terugregel)
        {
            Double f_regfan = 1.0;

            // Upper bounds are exclusive: 0.39 falls in this band, 0.4 in the next, and 0.8 or
            // more in the final else. NaN fails every comparison and also lands in the final else,
            // giving 1.0.
            if (f_terugregel < 0.4)
            {
                switch (Debietregeling)
                {
                    case DebietregelingEnum.Smoorregeling:
                        {
                            f_regfan = 0.85;
                            break;
                        }
                    case DebietregelingEnum.Inlaatklepverstelling:
                    // Inlaatklepverstelling and Waaierschoepverstelling share one value in every
                    // band.
                    case DebietregelingEnum.Waaierschoepverstelling:
                        {
                            f_regfan = 0.6;
                            break;
                        }
                    case DebietregelingEnum.Toerenregeling:
                        {
                            f_regfan = 0.35;
                            break;
                        }
                    case DebietregelingEnum.Overige:
                        {
                            f_regfan = 1.0;
                            break;
                        }
                    default:
                        break;
                }
            }
            else if (f_terugregel < 0.6)
            {
                switch (Debietregeling)
                {
                    case DebietregelingEnum.Smoorregeling:
                        {
                            f_regfan = 0.9;
                            break;
                        }
                    case DebietregelingEnum.Inlaatklepverstelling:
                    case DebietregelingEnum.Waaierschoepverstelling:
                        {
                            f_regfan = 0.65;
                            break;
                        }
                    case DebietregelingEnum.Toerenregeling:
                        {
                            // Worked example: Toerenregeling at f_terugregel 0.5 gives 0.45,
                            // compared with 0.35 below 0.4 and 0.65 from 0.6. Within each band,
                            // Toerenregeling gives the lowest factor and Smoorregeling the highest
                            // value short of 1.0.
                            f_regfan = 0.45;
                            break;
                        }
                    case DebietregelingEnum.Overige:
                        {
                            f_regfan = 1.0;
                            break;
                        }
                    default:
                        break;
                }
            }
            else if (f_terugregel < 0.8)
            {
                switch (Debietregeling)
                {
                    case DebietregelingEnum.Smoorregeling:
                        {
                            f_regfan = 0.95;
                            break;
                        }
                    case DebietregelingEnum.Inlaatklepverstelling:
                    case DebietregelingEnum.Waaierschoepverstelling:
                        {
                            f_regfan = 0.75;
                            break;
                        }
                    case DebietregelingEnum.Toerenregeling:
                        {
                            f_regfan = 0.65;
                            break;
                        }
                    case DebietregelingEnum.Overige:
                        {
                            f_regfan = 1.0;
                            break;
                        }
                    default:
                        break;
                }
            }
            else
            {
                // From 0.8 upward the control method makes no difference.
                f_regfan = 1.0;
            }

            return f_regfan;

        }
    }
}
