/*
 * Picks a fixed n_0 value from four collector properties through nested conditions.
 */
namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel I.2.
    /// </summary>
    public static class TabelI_2
    {
        static TabelI_2()
        {
        }

        /// <summary>
        /// Afdekking and SpectraalSelectief are ignored when VlakkePlaat is false. Zonnekeur
        /// matters only for a non-flat collector or for a covered, spectrally selective flat plate.
        /// </summary>
        public static double n_0(bool VlakkePlaat, bool Afdekking, bool SpectraalSelectief, bool Zonnekeur)
        {
            double result = 0;
            if (VlakkePlaat)
            {
                if (Afdekking)
                {
                    if (SpectraalSelectief)
                    {
                        if (Zonnekeur)
                        {
                            result = 0.72;
                        }
                        else
                        {
                            result = 0.70;
                        }
                    }
                    else
                    {
                        result = 0.65;
                    }
                }
                else
                {
                    // An uncovered flat plate gives 0.75, higher than any covered one.
                    result = 0.75;
                }
            }
            else
            {
                // For the non-flat case, Zonnekeur adds 0.01.
                if (Zonnekeur)
                {
                    result = 0.41;
                }
                else
                {
                    result = 0.40;
                }
            }

            return result;
        }
    }
}
