/*
 * Looks up three values for a combustion appliance: B_min, f_T_verbr and q_ve_spec_verbr. The
 * appliance type picks the row, the Koeling flag lowers f_T_verbr for some appliances, and
 * Brandstof is read only for Kachel. The Boolean result tells whether a row was found.
 */
using System;

namespace Regelgeving.NEN8088
{
    public class Tabel8
    {
        /// <summary>
        /// Returns true only when the appliance, and for Kachel also the fuel, is recognised. The
        /// out values are meaningful only after a true result.
        /// </summary>
        public static Boolean RekenwaardesVerbrandingstoestel(VerbrandingstoestelEnum Verbrandingstoestel, BrandstofEnum Brandstof, Boolean Koeling,
                                                                out Double B_min, out Double f_T_verbr, out Double q_ve_spec_verbr)
        {
            // All three outputs start at 0.0, so an unrecognised appliance returns false with
            // every output at zero.
            B_min = 0.0;
            f_T_verbr = 0.0;
            q_ve_spec_verbr = 0.0;

            switch (Verbrandingstoestel)
            {
                // Geiser, Badgeiser and Gasboiler ignore Koeling and keep f_T_verbr at 0.05.
                case VerbrandingstoestelEnum.Geiser:
                    {
                        B_min = 13.0;
                        f_T_verbr = 0.05;
                        q_ve_spec_verbr = 1.62;
                        break;
                    }
                case VerbrandingstoestelEnum.OpenSfeertoestel:
                    {
                        B_min = 10.0;
                        f_T_verbr = 0.2;
                        // With Koeling, OpenSfeertoestel and the Sfeerhaard and OpenHaard rows
                        // drop from 0.2 to 0.05, while CV_ketel and Kachel drop to 0.0.
                        if (Koeling) f_T_verbr = 0.05;
                        q_ve_spec_verbr = 1.62;
                        break;
                    }
                case VerbrandingstoestelEnum.Badgeiser:
                    {
                        B_min = 35.0;
                        f_T_verbr = 0.05;
                        q_ve_spec_verbr = 0.78;
                        break;
                    }
                case VerbrandingstoestelEnum.Gasboiler:
                    {
                        B_min = 15.0;
                        f_T_verbr = 0.05;
                        q_ve_spec_verbr = 0.78;
                        break;
                    }
                case VerbrandingstoestelEnum.CV_ketel:
                    {
                        B_min = 30.0;
                        f_T_verbr = 0.2;
                        if (Koeling) f_T_verbr = 0.0;
                        q_ve_spec_verbr = 0.78;
                        break;
                    }
                case VerbrandingstoestelEnum.Sfeerhaard_nat:
                    {
                        B_min = 10.0;
                        f_T_verbr = 0.2;
                        if (Koeling) f_T_verbr = 0.05;
                        q_ve_spec_verbr = 0.78;
                        break;
                    }
                // Sfeerhaard_nat and Sfeerhaard_mech differ only in q_ve_spec_verbr, 0.78 against
                // 1.34.
                case VerbrandingstoestelEnum.Sfeerhaard_mech:
                    {
                        B_min = 10.0;
                        f_T_verbr = 0.2;
                        if (Koeling) f_T_verbr = 0.05;
                        q_ve_spec_verbr = 1.34;
                        break;
                    }
                case VerbrandingstoestelEnum.Sfeerhaard:
                    {
                        B_min = 15.0;
                        f_T_verbr = 0.2;
                        if (Koeling) f_T_verbr = 0.05;
                        q_ve_spec_verbr = 3.35;
                        break;
                    }
                case VerbrandingstoestelEnum.OpenHaard:
                    {
                        B_min = 25.0;
                        f_T_verbr = 0.2;
                        if (Koeling) f_T_verbr = 0.05;
                        q_ve_spec_verbr = 2.8;
                        break;
                    }
                case VerbrandingstoestelEnum.Kachel:
                    {
                        // f_T_verbr is set before the fuel switch. An unlisted Brandstof therefore
                        // returns false with f_T_verbr already at 0.2 (or 0.0 with Koeling), while
                        // B_min and q_ve_spec_verbr stay at 0.0.
                        f_T_verbr = 0.2;
                        if (Koeling) f_T_verbr = 0.0;
                        switch (Brandstof)
                        {
                            case BrandstofEnum.Aardgas:
                                {
                                    B_min = 10.0;
                                    q_ve_spec_verbr = 0.78;
                                    break;
                                }
                            case BrandstofEnum.Olie:
                                {
                                    B_min = 10.0;
                                    q_ve_spec_verbr = 0.32;
                                    break;
                                }
                            case BrandstofEnum.Kolen:
                                {
                                    // Example: Kachel on Kolen gives B_min 15.0 and
                                    // q_ve_spec_verbr 0.52, with f_T_verbr 0.2, or 0.0 when
                                    // Koeling is set.
                                    B_min = 15.0;
                                    q_ve_spec_verbr = 0.52;
                                    break;
                                }
                            case BrandstofEnum.VasteBrandstof:
                                {
                                    B_min = 25.0;
                                    q_ve_spec_verbr = 2.8;
                                    break;
                                }
                            default:
                                return false;
                        }
                        // This break leaves the outer switch, so a matched fuel reaches the final
                        // return true.
                        break;
                    }
                default:
                    return false;
            }
            return true;
        }
    }
}
