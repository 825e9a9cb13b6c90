/*
 * Builds systematic Revit material names from raw material data. The first overload chooses a
 * naming scheme: BCB lowercases and cleans the description and adds the prefix "bcb_"; RevitNLRS
 * takes the mapped name and puts the two-digit NLSfB code in place of "00"; any other scheme
 * returns the description as is. The second overload builds "NLRS_table3_name_manufacturer_bcb"
 * from material properties. It then inserts render-stamp details (colours, transparency,
 * reflection, texture file) and cleans the whole name.
 */
using DhGeometrie;
using ZenneZo;
using System;
using System.IO;
using System.Linq;

namespace DhRevitDBBCommon.Materialen
{
    public static class DhRvMatNaamgeving
    {
        /// <summary>
        /// Systematische materiaalnaam o.b.v. GrondstofId en omschrijving van grondstof
        /// </summary>
        /// <param name="GrondstofId"></param>
        /// <param name="Omschrijving"></param>
        /// <param name="naamgeving"> vroeger hardcoded: nlrsStd5Nlsfb_standaard</param>
        /// <param name="NLSfB"></param>
        /// <returns></returns>
        public static string GeefSystematischeMateriaalNaam(Guid GrondstofId, string Omschrijving, MateriaalNaamgeving naamgeving = MateriaalNaamgeving.BCB, int NLSfB = 0)
        {
            string systematischeMateriaalNaam = string.Empty;

            switch (naamgeving)
            {
                case MateriaalNaamgeving.BCB:
                    // Omschrijving must not be null here. The lowercased text is passed through
                    // Utils.VerwijderVerbodenKaraktersEnSpatie before "bcb_" is added in front.
                    systematischeMateriaalNaam = Omschrijving.ToLowerInvariant();
                    systematischeMateriaalNaam = Utils.VerwijderVerbodenKaraktersEnSpatie(systematischeMateriaalNaam);

                    systematischeMateriaalNaam = "bcb_" + systematischeMateriaalNaam;

                    return systematischeMateriaalNaam;

                case MateriaalNaamgeving.RevitNLRS:
                    // NLSfB is formatted to at least two digits, so 7 becomes "07". Every "00" in
                    // the mapped name is replaced, and the default 0 leaves the name unchanged.
                    return MaterialMappingProvider.GeefMateriaalNaam(GrondstofId, MateriaalNaamgeving.RevitNLRS)
                        .Replace("00", NLSfB.ToString("00"));

                default:
                    return Omschrijving;
            }
        }

        /// <summary>
        /// Systematische materiaalnaam o.b.v. eigenschappen
        /// </summary>
        /// <param name="GrondstofEigenschappen"></param>
        /// <param name="AfbeeldStempel3D"></param>
        /// <param name="NLRSOud"></param>
        /// <returns></returns>
        public static string GeefSystematischeMateriaalNaam(DhRvGrondstofEigenschappen GrondstofEigenschappen,
                                                            DhGeAfbeeldStempel3D AfbeeldStempel3D,
                                                            bool NLRSOud)
        {
            // With null properties, only this prefix goes through the final cleanup.
            string systematischeMateriaalNaam = "bcb_";

            if (GrondstofEigenschappen != null)
            {
                // The manufacturer part defaults to "gen" when none is given.
                string fabrikant = "gen";
                if (!string.IsNullOrEmpty(GrondstofEigenschappen.Fabrikant))
                    fabrikant = GrondstofEigenschappen.Fabrikant;

                if (!string.IsNullOrEmpty(fabrikant))
                    fabrikant = "_" + fabrikant;

                string grondstofnaam = GrondstofEigenschappen.Naam;

                grondstofnaam = Utils.VerwijderVerbodenKarakters(grondstofnaam, ' ');
                // The check uses the original Naam, not the cleaned one. The special no-material
                // id becomes "Abstract" when there is no stamp, and the empty Guid text when there
                // is one.
                if (GrondstofEigenschappen.Naam == DhGeElement.ZonderMateriaalId.Id.ToString())
                {
                    if (AfbeeldStempel3D == null)
                        grondstofnaam = "Abstract";
                    else
                        grondstofnaam = Guid.Empty.ToString();
                }

                if (!string.IsNullOrEmpty(grondstofnaam))
                    grondstofnaam = "_" + grondstofnaam;

                string nlrstabel3 = GrondstofEigenschappen.NlSfbTabel3;
                if (!string.IsNullOrEmpty(nlrstabel3))
                    nlrstabel3 = "_" + nlrstabel3;

                // Separators are removed from the table-3 code, so "21;22" becomes "_2122".
                nlrstabel3 = nlrstabel3.Replace(";", "");
                nlrstabel3 = nlrstabel3.Replace(",", "");

                // For example, table 3 "22", name "Beton" and no manufacturer give
                // "NLRS_22_Beton_gen_bcb". VerwerkStempel3DZakenInNaam relies on this five-part
                // shape.
                systematischeMateriaalNaam = "NLRS" + nlrstabel3 + grondstofnaam + fabrikant + "_bcb";

                systematischeMateriaalNaam = VerwerkStempel3DZakenInNaam(systematischeMateriaalNaam, AfbeeldStempel3D, NLRSOud);
            }

            // The final cleanup with '_' is applied whether or not properties were given.
            systematischeMateriaalNaam = Utils.VerwijderVerbodenKaraktersExtended(systematischeMateriaalNaam, '_');

            return systematischeMateriaalNaam;
        }
        /// <summary>
        /// Builds one info string from whichever stamp values are present and places it in the
        /// name.
        /// </summary>
        private static string VerwerkStempel3DZakenInNaam(string materiaalSysNaam, DhGeAfbeeldStempel3D stempel, bool NLRSOud)
        {
            string dieMaterialSysNaam = materiaalSysNaam;

            // A null or empty stamp leaves the name unchanged.
            if (stempel != null && !stempel.IsLeeg)
            {
                string infoString = string.Empty;

                // Tokens are joined without a separator. For example, colour (200,10,10) and
                // transparency 50 give "Kl-200-10-10KlT-50".
                if (stempel.Kleur.HasValue)
                {
                    var kleur = stempel.Kleur.Value;
                    infoString += $"Kl-{kleur.R}-{kleur.G}-{kleur.B}";
                }

                if (stempel.KleurTransparantie.HasValue)
                {
                    infoString += $"KlT-{stempel.KleurTransparantie.Value}";
                }

                if (stempel.WeerschijnFactorKleur.HasValue)
                {
                    infoString += $"KlW-{stempel.WeerschijnFactorKleur.Value}";
                }

                if (!string.IsNullOrEmpty(stempel.BestandsNaam))
                {
                    string bestandsBeschrijving = stempel.BestandsNaam;

                    bestandsBeschrijving = Path.GetFileNameWithoutExtension(bestandsBeschrijving);

                    if (!string.IsNullOrEmpty(bestandsBeschrijving))
                    {
                        infoString += $"Bmp-{bestandsBeschrijving}";
                    }
                }

                if (stempel.MengKleur.HasValue)
                {
                    var kleur = stempel.MengKleur.Value;
                    infoString += $"Mkl-{kleur.R}-{kleur.G}-{kleur.B}";
                }

                if (stempel.MengKleurTransparantie.HasValue)
                {
                    infoString += $"MkT-{stempel.MengKleurTransparantie.Value}";
                }

                if (stempel.WeerschijnFactorTextuur.HasValue)
                {
                    infoString += $"MkW-{stempel.WeerschijnFactorTextuur.Value}";
                }


                if (!string.IsNullOrEmpty(infoString))
                {
                    string[] arr = materiaalSysNaam.Split('_');
                    // With exactly five underscore-separated parts, the info goes after the third
                    // part: joined by "_" when NLRSOud is set, by a space otherwise, as in
                    // "NLRS_22_Beton Kl-200-10-10_gen_bcb". An underscore inside a part changes
                    // the count, and the info is then appended with "_".
                    if (arr.Count() == 5)
                    {
                        if (NLRSOud)
                        {
                            dieMaterialSysNaam = $"{arr[0]}_{arr[1]}_{arr[2]}_{infoString}_{arr[3]}_{arr[4]}";
                        }
                        else
                        {
                            dieMaterialSysNaam = $"{arr[0]}_{arr[1]}_{arr[2]} {infoString}_{arr[3]}_{arr[4]}";
                        }
                    }
                    else
                    {
                        dieMaterialSysNaam = $"{materiaalSysNaam}_{infoString}";
                    }
                }
            }

            return dieMaterialSysNaam;
        }
    }
}
