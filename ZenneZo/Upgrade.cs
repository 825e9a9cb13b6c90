/*
 * Renames parameters in a Revit family to an underscore-based naming scheme and records each
 * outcome in two static logs. Three methods work out the new name and call each other:
 * GeefUpgradedParameternaam, GeefUpgradedBCBParameternaam and ReplacedSpecifiek2. Fixed names map
 * to set replacements, BCB_ names get their own handling, and every other name goes through
 * Utils.ParameterNaamMetUnderscores. HernoemParameter decides whether a rename is needed, and
 * DoRenameParameter carries it out through the FamilyManager. A version string read from a family
 * parameter's formula decides whether SpecifiekeUpgradeParameterVoorbehandeling runs; that method
 * renames DikteStellat and rewrites the formula of HalveDikteStellat.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenneZo
{
    public class Upgrade
    {
        /// <summary>
        /// Static logs shared across all calls and documents: successful renames are stored as "old
        /// --&gt; new" entries, and failed target names are joined, each with a leading semicolon.
        /// Nothing here clears them.
        /// </summary>
        public static List<string> Log_RenamingList = new List<string>();
        public static string Log_MislukteRenamings = string.Empty;

        /// <summary>
        /// Returns the first parameter, in FamilyManager order, whose name ends with Zoekterm and
        /// is longer than it. For example, with "_x" a parameter named "breedte_x" matches but one
        /// named exactly "_x" does not. Returns null when nothing matches or famMgr is null.
        /// </summary>
        public static FamilyParameter GeefParameterMetNaamEinde(FamilyManager famMgr, string Zoekterm)
        {
            FamilyParameter famParm = null;
            if (famMgr == null) return famParm;

            foreach (FamilyParameter famP in famMgr.Parameters)
            {
                string parameterNaam = famP.Definition.Name;
                if (parameterNaam.EndsWith(Zoekterm) && parameterNaam.Length > Zoekterm.Length) { famParm = famP; break; }
            }
            return famParm;
        }

        /// <summary>
        /// Same search by prefix, which also skips names that Utils marks as Revit-internal or
        /// Revit-specific.
        /// </summary>
        public static FamilyParameter GeefParameterMetNaamStart(FamilyManager famMgr, string Zoekterm)
        {
            FamilyParameter famParm = null;
            if (famMgr == null) return famParm;

            foreach (FamilyParameter famP in famMgr.Parameters)
            {
                string parameterNaam = famP.Definition.Name;
                if (parameterNaam.StartsWith(Zoekterm) && parameterNaam.Length > Zoekterm.Length &&
                    !Utils.IsRevitInternalParameter(parameterNaam) && !Utils.IsRevitSpecificParameter(parameterNaam))
                { famParm = famP; break; }
            }
            return famParm;
        }

        /// <summary>
        /// Looks the name up directly first, then falls back to a case-sensitive scan of all
        /// parameters.
        /// </summary>
        public static FamilyParameter FamParameterAanwezig(FamilyManager famMgr, string naam)
        {
            FamilyParameter famParm = null;
            if (famMgr == null) return famParm;

            FamilyParameter FP = famMgr.get_Parameter(naam);
            if (FP != null) famParm = FP;
            if (famParm == null) foreach (FamilyParameter famP in famMgr.Parameters) { if (famP.Definition.Name.Equals(naam)) { famParm = famP; break; } }
            return famParm;
        }

        /// <summary>
        /// True when the name starts with any of the given texts; an empty array gives false.
        /// </summary>
        public static bool ParameterHeeftNaamStart(string parameternaam, string[] StartTeksten)
        {
            bool start = false;
            foreach (var t in StartTeksten) { if (parameternaam.StartsWith(t)) { start = true; break; } }
            return start;
        }

        private FamilyParameter GeefParameterNietMetNaamStart(FamilyManager famMgr, string[] StartTeksten)
        {
            FamilyParameter famParm = null;
            if (famMgr == null) return famParm;

            foreach (FamilyParameter famP in famMgr.Parameters)
            {
                foreach (string tekst in StartTeksten) { if (!famP.Definition.Name.StartsWith(tekst)) { famParm = famP; break; } }
            }
            return famParm;
        }

        /// <summary>
        /// Only the first pattern found, in the listed order, is rewritten, but every occurrence of
        /// it is; for example, "positievoid_lengtevoid" becomes "positie_void_lengtevoid".
        /// </summary>
        public static string ReplacedSpecifiek1(string parameterstring)
        {
            string replstring = parameterstring;
            if (parameterstring.Contains("positievoid")) { replstring = parameterstring.Replace("positievoid", "positie_void"); }
            else if (parameterstring.Contains("coshoek")) { replstring = parameterstring.Replace("coshoek", "cos_hoek"); }
            else if (parameterstring.Contains("bklade")) { replstring = parameterstring.Replace("bklade", "bk_lade"); }
            else if (parameterstring.Contains("breedtevoid")) { replstring = parameterstring.Replace("breedtevoid", "breedte_void"); }
            else if (parameterstring.Contains("onderzijdevoid")) { replstring = parameterstring.Replace("onderzijdevoid", "onderzijde_void"); }
            else if (parameterstring.Contains("lengtevoid")) { replstring = parameterstring.Replace("lengtevoid", "lengte_void"); }
            else if (parameterstring.Contains("sinhoek")) { replstring = parameterstring.Replace("sinhoek", "sin_hoek"); }
            return replstring;
        }

        /// <summary> Upgrade of voorbehandeling. Hernoemt alle parameternamen naar de standaardnaamgeving </summary>
        public static string ReplacedSpecifiek2(string parameternaam)
        {
            // Null or empty input gives an empty string. Matching is exact and case-sensitive, and
            // any name not listed comes back unchanged, which callers read as the sign that no
            // fixed mapping applies.
            if (string.IsNullOrEmpty(parameternaam)) return string.Empty;
            string tstr = parameternaam;

            // hier specifieke parameternamen die niet door de standaard upgrade-routine worden aangepast, toevoegen.
            if (parameternaam == "posZc") { tstr = "CON_pos_z"; }
            else if (parameternaam == "posZ") { tstr = "positie_z_loodrecht_op_het_vlak"; }
            else if (parameternaam == "posYc") { tstr = "CON_pos_y"; }
            else if (parameternaam == "posY") { tstr = "positie_y_loodrecht_op_het_vlak"; }
            else if (parameternaam == "posY") { tstr = "positie_y_loodrecht_op_het_vlak"; }
            else if (parameternaam == "DikteStellat") { tstr = "breedte_stellat"; }
            else if (parameternaam == "pos_bewegingskarakteristiek") { tstr = "POS_bewegingskarakteristiek"; }
            else if (parameternaam == Utils.BCB_Gespiegeld) { tstr = GeefUpgradedBCBParameternaam(Utils.BCB_Gespiegeld); }
            else if (parameternaam == Utils.BCB_Getekend) { tstr = GeefUpgradedBCBParameternaam(Utils.BCB_Getekend); }
            else if (parameternaam == Utils.BCB_Linksdraaiend) { tstr = GeefUpgradedBCBParameternaam(Utils.BCB_Linksdraaiend); }
            else if (parameternaam == Utils.BCB_Rechtsdraaiend) { tstr = GeefUpgradedBCBParameternaam(Utils.BCB_Rechtsdraaiend); }

            return tstr;
        }

        public static string GeefUpgradedBCBParameternaam(string parameternaam)
        {
            // For names with the BCB_ prefix and something after it, the four known flags become
            // VIS_ names, including the spellings with a capital D. Any other such name keeps
            // BCB_, and the rest of it goes through ParameterNaamMetUnderscores.
            if (parameternaam.StartsWith("BCB_") && parameternaam.Length > 4)
            {
                if (parameternaam.Equals(Utils.BCB_Gespiegeld)) { parameternaam = "VIS_gespiegeld"; }
                else if (parameternaam.Equals(Utils.BCB_Getekend)) { parameternaam = "VIS_getekend"; }
                else if (parameternaam.Equals(Utils.BCB_Linksdraaiend) || parameternaam.Equals("BCB_LinksDraaiend")) { parameternaam = "VIS_linksdraaiend"; }
                else if (parameternaam.Equals(Utils.BCB_Rechtsdraaiend) || parameternaam.Equals("BCB_RechtsDraaiend")) { parameternaam = "VIS_rechtsdraaiend"; }
                else { parameternaam = "BCB_" + Utils.ParameterNaamMetUnderscores(parameternaam.Remove(0, 4)); }
            }
            else
            {
                // Other names try the fixed mapping first and fall back to the generic underscore
                // conversion when that mapping changes nothing; for example, "posZc" becomes
                // "CON_pos_z" without the generic step.
                string replacestr = Upgrade.ReplacedSpecifiek2(parameternaam);
                if (string.IsNullOrEmpty(replacestr) || replacestr == parameternaam) { parameternaam = Utils.ParameterNaamMetUnderscores(parameternaam); }
                else { parameternaam = replacestr; }
            }
            return parameternaam;
        }

        public static string GeefUpgradedParameternaam(string parameternaam)
        {
            // Names accepted by Utils.IsBeschermdeParameter are never changed.
            if (Utils.IsBeschermdeParameter(parameternaam)) return parameternaam;
            return GeefUpgradedBCBParameternaam(parameternaam);
        }

        /// <summary>
        /// Hernoemt de parameternaam naar de underscore-naamgeving
        /// </summary>
        /// <param name="NegeerStartTeksten">Parameters die beginnen met deze teksten, worden niet hernoemd</param>
        public static bool HernoemParameter(Document doc, FamilyManager famMgr, FamilyParameter famParm, string huidigeNaam, out string nieuweNaam, string[] NegeerStartTeksten)
        {
            // The fixed mapping wins over the ignore prefixes: a name listed in ReplacedSpecifiek2
            // is renamed even if it starts with an ignored text. Only unmapped names are checked
            // against NegeerStartTeksten before the generic conversion.
            nieuweNaam = huidigeNaam;
            nieuweNaam = ReplacedSpecifiek2(nieuweNaam);
            if (nieuweNaam.Equals(huidigeNaam) && NegeerStartTeksten != null && Upgrade.ParameterHeeftNaamStart(huidigeNaam, NegeerStartTeksten)) { return false; }
            if (nieuweNaam.Equals(huidigeNaam))
            {                
                if (NegeerStartTeksten != null && Upgrade.ParameterHeeftNaamStart(huidigeNaam, NegeerStartTeksten)) { return false; }
                // hier alle parameternamen in underscore-naamgeving omzetten
                nieuweNaam = Utils.ParameterNaamMetUnderscores(nieuweNaam);
            }
            // Returns true whenever the computed name differs, whether or not Revit accepted the
            // rename. On failure nieuweNaam is cleared, so callers detect failure by an empty
            // name; false means no rename was needed or allowed.
            if (!huidigeNaam.Equals(nieuweNaam))
            {
                if (!DoRenameParameter(doc, famMgr, famParm, nieuweNaam)) { Upgrade.Log_MislukteRenamings = Upgrade.Log_MislukteRenamings + ";" + nieuweNaam; nieuweNaam = string.Empty; }
                else
                {
                    Upgrade.Log_RenamingList.Add(huidigeNaam + " --> " + nieuweNaam);
                }
                return true;
            }
            return false;
        }

        public static bool DoRenameParameter(Document doc, FamilyManager famMgr, FamilyParameter famParm, string newname)
        {
            bool gelukt = false;
            // Null arguments or an empty name fail without calling Revit.
            if (famMgr == null || famParm == null || string.IsNullOrEmpty(newname)) return gelukt;
            try
            {
                // Shared parameters are left alone and report false, and any exception from
                // RenameParameter also gives false.
                if (!famParm.IsShared) { famMgr.RenameParameter(famParm, newname); gelukt = true; }
            }
            catch (Exception ex)
            {
                string mess = ex.Message;
            }
            return gelukt;
        }

        /// <summary>
        /// Hernoemt enkelte parameters die de standaardnaamgeving nog niet hebben bij aanroep.
        /// </summary>
        public static string UpgradeParameterVoorbehandeling(Document doc, FamilyManager famMgr, FamilyParameter famParm, string parameterNaam)
        {
            // A null ignore list makes every name eligible. The result is the new name after a
            // successful rename, or empty when the name needed no change or the rename failed.
            string[] negeeroudestarts = null;
            string nieuweNaam;
            if (Upgrade.HernoemParameter(doc, famMgr, famParm, parameterNaam, out nieuweNaam, negeeroudestarts)) { return nieuweNaam; }
            return string.Empty;
        }

        // wordt gebruikt om te kijken om versienummer van fam versie 1.0.2.3 eruit te halen bv om versie vergelijking mee te kunnen doen
        private static void GeefVersieNummering(string versie, out int Main, out int SubMajor, out int SubMinor, out int Builtnumber)
        {
            Main = 0; SubMajor = 0; SubMinor = 0; Builtnumber = 0;
            if (string.IsNullOrEmpty(versie)) return;
            if (!versie.Contains('.')) return;
            string[] splits = versie.Split('.');
            if (splits.Length == 0) return;

            int nummer;
            if (int.TryParse(splits[0], out nummer)) { Main = nummer; }
            if (splits.Length > 1) { if (int.TryParse(splits[1], out nummer)) { SubMajor = nummer; } }
            if (splits.Length > 2) { if (int.TryParse(splits[2], out nummer)) { SubMinor = nummer; } }
            if (splits.Length > 3) { if (int.TryParse(splits[3], out nummer)) { Builtnumber = nummer; } }
        }

        // vergelijkt twee versienummers van de vorm 1.0.2.3
        private static bool VersieIsHoger(string bronversie, string doelversie)
        {
            // Compares part by part, main part first, and returns true only when bronversie is
            // strictly higher, so equal versions give false. Parts compare as numbers, so "1.10"
            // is higher than "1.9", and empty input also gives false.
            bool hoger = false;
            if (string.IsNullOrEmpty(bronversie) || string.IsNullOrEmpty(doelversie)) return hoger;
            int bronmain;
            int bronsubmajor;
            int bronsubminor;
            int bronbuiltnumber;
            GeefVersieNummering(bronversie, out bronmain, out bronsubmajor, out bronsubminor, out bronbuiltnumber);
            int doelmain;
            int doelsubmajor;
            int doelsubminor;
            int doelbuiltnumber;
            GeefVersieNummering(doelversie, out doelmain, out doelsubmajor, out doelsubminor, out doelbuiltnumber);

            if (bronmain > doelmain) { return true; }
            else if (bronmain < doelmain) { return false; }
            else
            {
                if (bronmain == doelmain)
                {
                    if (bronsubmajor > doelsubmajor) { return true; }
                    else if (bronsubmajor < doelsubmajor) { return false; }
                    else
                    {
                        if (bronsubmajor == doelsubmajor)
                        {
                            if (bronsubminor > doelsubminor) { return true; }
                            else if (bronsubminor > doelsubminor) { return true; }
                            else
                            {
                                if (bronsubminor == doelsubminor)
                                {
                                    if (bronbuiltnumber > doelbuiltnumber) { return true; }
                                    else return false;
                                }
                            }
                        }
                    }
                }
            }
            return hoger;
        }

        /// <summary>
        /// Hernoemt de parameter DikteStellat en zet de formule van HalveDikteStellat
        /// op de nieuwe naam / 2. Wordt alleen toegepast als de familieversie niet hoger is dan minVersie.
        /// </summary>
        public static bool SpecifiekeUpgradeParameterVoorbehandeling(Document doc, FamilyManager famMgr, string minVersie)
        {
            bool gelukt = false;
            if (doc == null || famMgr == null) return gelukt;
            if (!doc.IsValidObject) return gelukt;

            // The upgrade runs unless a minimum version is given and the family's version,
            // containing a dot, is higher than it; a missing or dot-less version never blocks it.
            // For example, family "1.5.6" with minVersie "1.5.5" skips the upgrade, while with
            // minVersie "1.5.6" it runs.
            bool upgradetoepassen = true;
            if (!string.IsNullOrEmpty(minVersie))
            {
                string fam_versiestr = GetFamilyVersion(famMgr);
                if (!string.IsNullOrEmpty(fam_versiestr))
                {
                    if (fam_versiestr.Contains('.'))
                    {
                        upgradetoepassen = !VersieIsHoger(fam_versiestr, minVersie);
                    }
                }
            }
            if (!upgradetoepassen) { return gelukt; }

            // Splitting "DikteStellat;" yields the name plus an empty entry, which the next line
            // skips.
            foreach (string writeparam in "DikteStellat;".Split(';'))
            {
                if (string.IsNullOrEmpty(writeparam)) continue;
                string oudeformuleparamnaam = writeparam;
                FamilyParameter vbfamparm = famMgr.get_Parameter(oudeformuleparamnaam);
                if (vbfamparm != null)
                {
                    // The rename goes through the fixed mapping in ReplacedSpecifiek2, so the new
                    // name is breedte_stellat. An empty result means the rename failed, and the
                    // formula step is then skipped.
                    string nieuwenaam = Upgrade.UpgradeParameterVoorbehandeling(doc, famMgr, vbfamparm, oudeformuleparamnaam);
                    if (!string.IsNullOrEmpty(nieuwenaam) && !nieuwenaam.Equals(oudeformuleparamnaam))
                    {
                        vbfamparm = famMgr.get_Parameter("HalveDikteStellat");
                        FamilyParameter famParm_dikte = famMgr.get_Parameter(nieuwenaam);
                        if (vbfamparm != null && famParm_dikte != null)
                        {
                            try
                            {
                                // eerst oude formule verwijderen in upgrade nieuwenaam anders loopt dit fout
                                string formule2 = famParm_dikte.Formula;
                                if (!string.IsNullOrEmpty(formule2))
                                {
                                    // The formula is cleared only when it mentions the old or the
                                    // new name; any other formula on the renamed parameter is
                                    // kept.
                                    if (formule2.Contains(oudeformuleparamnaam) || formule2.Contains(nieuwenaam)) { famMgr.SetFormula(famParm_dikte, null); }
                                }
                                string formuletekst = nieuwenaam + " / 2";
                                // oude formule verwijderen in halve diktestellatformule
                                string formule = vbfamparm.Formula;
                                if (!string.IsNullOrEmpty(formule))
                                {
                                    // HalveDikteStellat is rewritten only if it already has a
                                    // formula that differs from "breedte_stellat / 2"; a parameter
                                    // without a formula is left as it is. The result is true once
                                    // this block completes, even if nothing changed.
                                    if (!formule.Equals(formuletekst)) { famMgr.SetFormula(vbfamparm, formuletekst); }
                                }
                                gelukt = true;
                            }
                            catch (Exception ex)
                            {
                                string mess = ex.Message;
                            }
                        }
                    }
                }
            }
            return gelukt;
        }

        public static string GetFamilyVersion(FamilyManager famMgr)
        {
            string famVersie = string.Empty;
            if (famMgr == null) return famVersie;
            FamilyParameter FamParm = null;
            // The version is read from the formula text, not the value. NLRS_C_content_versie is
            // tried first and Versie only when that parameter is absent, so an existing first
            // parameter without a formula yields an empty string.
            FamParm = FamParameterAanwezig(famMgr, "NLRS_C_content_versie");
            if (FamParm != null)
            {
                if (FamParm.IsDeterminedByFormula) { famVersie = FamParm.Formula; }
            }
            else
            {
                FamParm = FamParameterAanwezig(famMgr, "Versie");
                if (FamParm != null) { if (FamParm.IsDeterminedByFormula) { famVersie = FamParm.Formula; }  }
            }
            if (!string.IsNullOrEmpty(famVersie))
            {
                famVersie = famVersie.Trim();
                if (famVersie.Length > 4 && famVersie.Contains("BCB "))
                {
                    famVersie = famVersie.Remove(0, famVersie.IndexOf("BCB ") + 4);
                    if (famVersie.Length > 4) { famVersie = famVersie.Remove(famVersie.Length - 1); } // 1.5.6<"> is het maximum -- "> weghalen
                }
            }
            return famVersie;
        }
    }
}
