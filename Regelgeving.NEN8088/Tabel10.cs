/*
 * Looks up f_inf per VentilatiesysteemEnum value in one of two value sets chosen by Versie.
 */
using Regelgeving;

namespace Regelgeving.NEN8088
{
    public class Tabel10
    {
        /// <summary>
        /// Only Versie == 1 selects the first set; 0, 2 or any other number takes the else branch.
        /// Tabel9.f_type2 tests Versie &gt;= 1 instead, so Versie 2 takes the first branch there
        /// but the second branch here.
        /// </summary>
        public static double f_inf(VentilatiesysteemEnum systeem, int Versie)
        {
            if (Versie == 1)
            {
                switch (systeem)
                {
                    case VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer:
                        return 0.8;
                    case VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer:
                        return 0.85;
                    case VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer:
                        return 1.0;
                    case VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer:
                        // The two sets differ only here and for Ander: 1.1 and 1.05 in the first
                        // set against 1.15 and 1.08 in the second.
                        return 1.1;
                    case VentilatiesysteemEnum.Ander:
                        return 1.05;
                    default:
                        // Onbekend or any undeclared enum number throws.
                        throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX); 
                }
            }
            else
            {
                switch (systeem)
                {
                    case VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer:
                        return 0.8;
                    case VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer:
                        return 0.85;
                    case VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer:
                        return 1.0;
                    case VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer:
                        return 1.15;
                    case VentilatiesysteemEnum.Ander:
                        return 1.08;
                    default:
                        throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                }
            }
        }
    }
}
