/*
 * Maps an airtightness class to the f_kan factor.
 */
using System;

namespace Regelgeving.NEN8088
{
    public class Tabel4
    {
        public static Double f_kan(LuchtdichtheidsklasseEnum Klasse)
        {
            switch (Klasse)
            {
                // Onbekend takes the highest factor, 1.1, which exceeds the class A value of 1.05.
                // KlasseD and ZonderKanaal share 1.0, and an undefined enum value throws
                // RegelgevingArgumentException.
                case LuchtdichtheidsklasseEnum.Onbekend:
                    return 1.1;
                case LuchtdichtheidsklasseEnum.KlasseA:
                    return 1.05;
                case LuchtdichtheidsklasseEnum.KlasseB:
                    return 1.02;
                case LuchtdichtheidsklasseEnum.KlasseC:
                    return 1.01;
                case LuchtdichtheidsklasseEnum.ZonderKanaal:
                case LuchtdichtheidsklasseEnum.KlasseD:
                    return 1.0;

                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
