/*
 * Picks an intermediate offset from the emitter type, and for Direct_hoog also from fans, smart
 * control, orientation and room height. It then hands that offset with RoomHeight to
 * FormulasHeating.Delta_Theta_str and returns the result.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table9_8
    {
        internal static double Delta_Theta_str(EmitterTypeEnum EmitterType, bool FansPresent, bool Horizontal, bool SmartControl, double RoomHeight)
        {
            double Delta_Theta_str3;

            switch (EmitterType)
            {
                case EmitterTypeEnum.Direct_hoog:
                    {
                        // Fans take precedence. Without them, a room height of 6 or less gives
                        // 0.35, and a taller room gives 1.0 when Horizontal and 0.6 otherwise.
                        if (FansPresent)
                            Delta_Theta_str3 = SmartControl ? 0.25 : 0.35;
                        else if (RoomHeight <= 6)
                            Delta_Theta_str3 = 0.35;
                        else
                            Delta_Theta_str3 = (Horizontal) ? 1.0 : 0.6;
                        break;
                    }
                case EmitterTypeEnum.IRblaudirect:
                    Delta_Theta_str3 = 0.1;
                    break;
                default:
                    Delta_Theta_str3 = 0.2;
                    break;
            }
            return FormulasHeating.Delta_Theta_str(Delta_Theta_str3, RoomHeight);
        }
    }
}
