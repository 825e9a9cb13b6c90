/*
 * Gives the factor f_dhum for heat added by the auxiliary energy of pumps and fans. The factor is
 * keyed on a system number from 0 to 8 built from the heat and cold transport media. The enum
 * overload of f_dhum calls this class's own Systeemnummer and forwards the result to the int
 * overload. In every row that returns a value, LT raises the result by exactly 0.2. This mapping
 * treats geen like Onbekend and throws for heat media it does not list, whereas
 * Tabel14_5.Systeemnummer returns 0 for those.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 17.2 Factoren warmtetoevoer van hulpenergie van distributiepompen en ventilatoren
    /// </summary>
    public static class Tabel17_2
    {
        static Tabel17_2()
        {
        }

        /// <summary>
        /// Tabel 17.2 Factoren warmtetoevoer van hulpenergie van distributiepompen en ventilatoren
        /// LT staat voor De leidingen in de vloer, plafond of wand, afhankelijk van het stralingspaneel
        /// </summary>
        /// <returns>f_dhum</returns>
        public static double f_dhum(TransportEnum warmtetransport, TransportEnum koeltransport, bool LT)
        {
            // This uses Tabel17_2.Systeemnummer, not the one in Tabel14_5, so the same pair of
            // media can give a different row number or an exception.
            return f_dhum(Systeemnummer(warmtetransport, koeltransport), LT);
        }

        /// <summary>
        /// Rows 1 and 5 have geen or Onbekend as cooling medium, and both throw. Row 0 still
        /// returns a value.
        /// </summary>
        public static double f_dhum(int systeemnr, bool LT)
        {
            switch (systeemnr)
            {
                // Row 0 returns 0.2 with LT, so a system without a heat transport medium still
                // gets the LT contribution.
                case 0:
                    if (LT)
                        return 0.2;
                    return 0.0;
                case 1:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                case 2:
                    if (LT)
                        return 0.2;
                    return 0.0;
                // Rows 3 and 7, where cooling is by vloeistof, are the only rows with a non-zero
                // value without LT (0.1). Example: vloeistof heat with vloeistof cooling is row 7,
                // which gives 0.3 with LT.
                case 3:
                    if (LT)
                        return 0.3;
                    return 0.1;
                case 4:
                    if (LT)
                        return 0.2;
                    return 0.0;
                case 5:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                case 6:
                    if (LT)
                        return 0.2;
                    return 0.0;
                case 7:
                    if (LT)
                        return 0.3;
                    return 0.1;
                case 8:
                    if (LT)
                        return 0.2;
                    return 0.0;
                // Any row number outside 0 to 8 throws.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// The row is 1 for heat by lucht or koudedrager and 5 for heat by vloeistof, plus a
        /// cooling offset: geen or Onbekend 0, lucht 1, vloeistof 2, koudedrager 3. Example: lucht
        /// heat with koudedrager cooling gives 1 + 3 = 4.
        /// </summary>
        public static int Systeemnummer(TransportEnum warmtetransport, TransportEnum koeltransport)
        {
            switch (warmtetransport)
            {
                // With geen or Onbekend as heat medium, the result is row 0 and koeltransport is
                // not examined at all.
                case TransportEnum.geen:
                case TransportEnum.Onbekend:
                    return 0;
                case TransportEnum.lucht:
                case TransportEnum.koudedrager:
                    switch (koeltransport)
                    {
                        case TransportEnum.geen:
                        case TransportEnum.Onbekend:
                            return 1;
                        case TransportEnum.lucht:
                            return 2;
                        case TransportEnum.vloeistof:
                            return 3;
                        case TransportEnum.koudedrager:
                            return 4;
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                case TransportEnum.vloeistof:
                    switch (koeltransport)
                    {
                        case TransportEnum.geen:
                        case TransportEnum.Onbekend:
                            return 5;
                        case TransportEnum.lucht:
                            return 6;
                        case TransportEnum.vloeistof:
                            return 7;
                        case TransportEnum.koudedrager:
                            return 8;
                        default:
                            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                    }
                // A heat medium not listed here throws instead of giving row 0.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
