/*
 * Returns a fixed free-cooling number for each of four system types and throws for any other type.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table10_34
    {
        /// <summary>
        /// Only the constant-flow type depends on domestic use.
        /// </summary>
        internal static double EER_fc(FreeCoolingType SystemType, bool DomesticUse)
        {
            switch (SystemType)
            {
                case FreeCoolingType.ConstantDebiet:
                    // Domestic use gives 14 and other use gives 16, while the two variable-flow
                    // types share 10 and TempControl gets the lowest value, 8.
                    return DomesticUse ? 14 : 16;
                case FreeCoolingType.TempControl:
                    return 8;
                case FreeCoolingType.VariableFlowDirect:
                    return 10;
                case FreeCoolingType.VariableFlowIndirect:
                    return 10;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }

        }
    }
}
