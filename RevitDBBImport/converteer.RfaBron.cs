/*
 * Resolves a placement message to a row of a family (.rfa) mapping list, finds the matching family
 * file on disk and records the outcome as properties in the shared BCBEigenschappen collection.
 * CheckGebruikRfa drives the flow: GetTypeInRfaLijst loads the mapping lists for the chosen
 * source, matches the IFCClass property against each row, expands bracketed property patterns
 * through GetPatroonNaamVerwerktMetBCBParm and leaves its result in CurrentRfaData and
 * CurrentRfaParametersData. GeefBronBasisRfa then builds candidate paths under the Revit library
 * folders or the BCB location, with ZoekBestandInLibrariesMappenStructuur as a recursive fallback,
 * and CheckGebruikRfa turns the result into properties through AddEigenschap. ConversieFunctie,
 * m_RfaBronFileName and GebruikRfaBasis are instance state set along the way. GetFabrikantCode
 * stands apart: it maps a manufacturer name to a code through a lazily loaded static dictionary
 * and a one-entry cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Architecture;
using System.IO;
using System.Windows.Forms;

using DhGeometrie;

using DhRevitDBBCommon;
using DhRevitDBBCommon.Family;

using ZenneZo;

using AlroVik;


using Autodesk.Revit.Exceptions;


using Microsoft.CSharp;
using System.Resources;
using global::DhAppDhInfoLos;
using System.Windows.Media.TextFormatting;

namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// Returns the first mapping row whose IFC code, description pattern and parameters row all
        /// fit the message, or null. The row is also stored in CurrentRfaData and its parameters
        /// row in CurrentRfaParametersData. typeoms receives the type text derived for that row,
        /// which CheckGebruikRfa uses as the type catalog entry.
        /// </summary>
        private RfaData GetTypeInRfaLijst(DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, out string typeoms, RfaBronType brontype)
        {
            // Both results are cleared first, so a failed lookup returns null instead of the match
            // from an earlier message.
            CurrentRfaData = null;
            CurrentRfaParametersData = null;
            typeoms = string.Empty;

            // These stay empty when brontype is neither Autodesk nor BCB; in that case rfaLijst
            // also stays null further down, and no row can match.
            string fName = string.Empty;
            string fParamName = string.Empty;
            if (brontype == RfaBronType.Autodesk)
            {
                fName = mappinglijstAutodeskFilename;
                fParamName = mappinglijstAutodeskParametersFilename;
            }
            else if (brontype == RfaBronType.BCB)
            {
                fName = mappinglijstBCBFilename;
                fParamName = mappinglijstBCBParametersFilename;
            }

            // The parameters list is only loaded once the main list for this source turns out to
            // have rows; an empty main list returns the null set above.
            LeesMappinglijstRfa(fName, brontype);
            if (AutodeskRfaList.Count == 0 && brontype == RfaBronType.Autodesk)
            {
                return CurrentRfaData;
            }
            if (BCBRfaList.Count == 0 && brontype == RfaBronType.BCB)
            {
                return CurrentRfaData;
            }

            LeesMappinglijstRfaParameters(fParamName, brontype);

            string IFCBcbCode = string.Empty;
            // The IFC class of the element is read from the shared property named "IFCClass"
            // (matched on NaamEx). When it is missing or null, IFCBcbCode stays empty, and because
            // every row code is prefixed with "IFC" below, nothing can match.
            EigenschapDh eigOpbj = BCBEigenschappen.Eigenschappen.Where(x => x.NaamEx == "IFCClass").FirstOrDefault<EigenschapDh>();
            if (eigOpbj != null)
            {
                object obj = eigOpbj.Waarde;
                if (obj != null)
                {
                    IFCBcbCode = obj.ToString();
                }
            }

            string category = RevitBericht.RevitCategory;
            string omschrijving = RevitBericht.Omschrijving;
            // Non-empty only for "koker" descriptions; see GeefAlternatieveOmschrijving.
            string alternatiefomschrijving = GeefAlternatieveOmschrijving(omschrijving, category);

            string keynote = RevitBericht.KeyNote;

            // The list pair is picked by source type so that the matching below works the same way
            // for Autodesk and BCB rows.
            List<RfaData> rfaLijst = null;
            List<RfaParametersData> rfaParametersLijst = null;
            if (brontype == RfaBronType.Autodesk)
            {
                rfaLijst = AutodeskRfaList;
                rfaParametersLijst = AutodeskRfaParametersList;
            }
            else if (brontype == RfaBronType.BCB)
            {
                rfaLijst = BCBRfaList;
                rfaParametersLijst = BCBRfaParametersList;
            }

            bool Gevonden = false;

            if (rfaLijst != null && rfaParametersLijst != null)
            {
                // The exclusion list is the Autodesk one for both source types; any entry found as
                // a substring of the description skips all matching and the method returns null.
                foreach (string str1 in AutodeskRfaListUitsluiten)
                {
                    if (omschrijving.Contains(str1))
                    {
                        Gevonden = true;
                        break;
                    }
                }

                if (!Gevonden)
                {
                    foreach (RfaData rfaData in rfaLijst)
                    {
                        // Row codes may be stored with or without the "IFC" prefix: "BEAM" becomes
                        // "IFCBEAM" and then matches only an IFCClass value of exactly "IFCBEAM",
                        // since both StartsWith and == compare case-sensitively.
                        string ifccode = rfaData.IFCBCB;
                        if (!ifccode.StartsWith("IFC"))
                        {
                            ifccode = "IFC" + ifccode;
                        }

                        if (IFCBcbCode == ifccode)
                        {
                            // The match on IFC code alone is not enough; the description must also
                            // fit the row's KenmerkBCB pattern below, otherwise the loop goes on
                            // to the next row.
                            typeoms = omschrijving;

                            // Het type kan anders genoteerd zijn dan in de omschrijving is gebruikt.
                            if (!string.IsNullOrEmpty(alternatiefomschrijving))
                            {
                                typeoms = alternatiefomschrijving;
                            }

                            if (!string.IsNullOrEmpty(typeoms))
                            {
                                bool gelukt = false;
                                // The row pattern is expanded with property values, for example
                                // "HEA [hoogte]" with hoogte 200 becomes "HEA 200" before the
                                // forbidden-character clean-up. gelukt turns false when a
                                // placeholder could not be filled.
                                string werkpatroon1 = GetPatroonNaamVerwerktMetBCBParm(typeoms, rfaData.KenmerkBCB, out gelukt);
                                bool isMetRefAan = false;
                                // A pattern ending in "*" combined with an already known
                                // parameters row means the type text ends with the expanded
                                // TypeName; that tail is cut off, and the remaining text must then
                                // equal the pattern exactly (see below).
                                if (!string.IsNullOrEmpty(werkpatroon1) && gelukt && werkpatroon1.EndsWith("*") && CurrentRfaParametersData != null)
                                {
                                    werkpatroon1 = werkpatroon1.Remove(werkpatroon1.Length - 1);

                                    string typename = CurrentRfaParametersData.TypeName;
                                    string keynameMetRef = GetPatroonNaamVerwerktMetBCBParm(typeoms, typename, out gelukt);
                                    int idx2 = typeoms.IndexOf(keynameMetRef);
                                    // idx2 must be greater than 1, so a TypeName found at position
                                    // 0 or 1 does not cut the text and isMetRefAan stays false.
                                    if (idx2 > 1)
                                    {
                                        typeoms = typeoms.Remove(idx2);
                                        typeoms = typeoms.Trim();

                                        isMetRefAan = true;
                                    }
                                }

                                // idx is the position where the pattern occurs in typeoms, or -1.
                                // With an empty pattern, IndexOf returns 0, so every text matches.
                                int idx = -1;
                                if (!isMetRefAan)
                                {
                                    string matchstr = werkpatroon1;
                                    // The "*" is stripped here as well, for patterns that skipped
                                    // the branch above, so the wildcard itself is never searched
                                    // for.
                                    if (!string.IsNullOrEmpty(werkpatroon1) && werkpatroon1.EndsWith("*"))
                                    {
                                        matchstr = werkpatroon1.Remove(werkpatroon1.Length - 1);
                                    }
                                    idx = typeoms.IndexOf(matchstr, StringComparison.InvariantCultureIgnoreCase);
                                }
                                else if (typeoms.Equals(werkpatroon1, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    idx = 0;
                                }

                                // A row also matches when the keynote contains the expanded
                                // pattern; this test is case-sensitive, unlike the description
                                // test. In that case idx can still be -1.
                                if (idx >= 0 || keynote.IndexOf(werkpatroon1) >= 0)
                                {
                                    // The first parameters row of the same Revit category whose
                                    // expanded KenmerkBCB occurs in the type text, or whose raw
                                    // KenmerkBCB occurs in the keynote, is taken. If none fits,
                                    // CurrentRfaParametersData stays null.
                                    foreach (RfaParametersData rfaParametersData in rfaParametersLijst)
                                    {
                                        if(rfaParametersData.Category != rfaData.CategoryRfa)
                                        {
                                            continue;
                                        }

                                        string rest1;
                                        rest1 = GetPatroonNaamVerwerktMetBCBParm(typeoms, rfaParametersData.KenmerkBCB, out gelukt);
                                        if (typeoms.IndexOf(rest1, StringComparison.InvariantCultureIgnoreCase) >= 0 || keynote.IndexOf(rfaParametersData.KenmerkBCB) >= 0)
                                        {
                                            CurrentRfaParametersData = rfaParametersData;
                                            break;
                                        }
                                    }
                                    
                                    // Both branches end with ConversieFunctie set to the function
                                    // for CategoryRfa. For an empty category, GetConverteerFunctie
                                    // returns the current value, so nothing changes.
                                    if (rfaData != null && rfaData.CategoryBCB != rfaData.CategoryRfa)
                                    {
                                        ConversieFunctie = GetConverteerFunctie(rfaData.CategoryRfa);
                                    }
                                    else if(rfaData != null)
                                    {
                                        DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie tempFunctie = GetConverteerFunctie(rfaData.CategoryRfa);
                                        if (tempFunctie != ConversieFunctie)
                                        {
                                            ConversieFunctie = tempFunctie;
                                        }
                                    }

                                    string rest = string.Empty;
                                    bool ok = false;

                                    if (CurrentRfaParametersData != null)
                                    {
                                        rest = CurrentRfaParametersData.KenmerkBCB;
                                    }
                                    // With a parameters row that has a KenmerkBCB, the type text
                                    // becomes that expanded pattern. The result is written into
                                    // the row object of the mapping list itself, so later matching
                                    // against this row sees the expanded text.
                                    if (!string.IsNullOrEmpty(rest))
                                    {
                                        typeoms = GetPatroonNaamVerwerktMetBCBParm(typeoms, rest, out ok);
                                        rfaData.KenmerkBCB = typeoms;
                                    }

                                    if (CurrentRfaParametersData != null)
                                    {
                                        rest = CurrentRfaParametersData.TypeName;
                                    }
                                    // rest still holds the KenmerkBCB from above when
                                    // CurrentRfaParametersData is null, because it is only
                                    // replaced inside the null check. A row with KenmerkBCB but
                                    // empty TypeName falls through to the else branch.
                                    if (!string.IsNullOrEmpty(rest))
                                    {
                                        typeoms = GetPatroonNaamVerwerktMetBCBParm(typeoms, rest, out ok);

                                        // When TypeName cannot be filled, the fallback depends on
                                        // the type catalog. With a catalog, the "takepartof:"
                                        // marker tells CheckGebruikRfa to resolve the entry from
                                        // the catalog file. Without one, the plain description is
                                        // used. ok is forced true so the row is still accepted.
                                        if (!ok || string.IsNullOrEmpty(typeoms))
                                        {
                                            bool conTypeCat = CurrentRfaParametersData != null && CurrentRfaParametersData.HasTypeCatalog;
                                            if (conTypeCat)//Indien in typecatalog dan herkomst typecatalog, anders omschrijving
                                            {
                                                typeoms = "takepartof:" + omschrijving;
                                            }
                                            else if (!string.IsNullOrEmpty(omschrijving))
                                            {
                                                typeoms = omschrijving;

                                                // The leading pattern is removed from the
                                                // description: "HEA 200 staal" with pattern "HEA"
                                                // becomes "200 staal" after trimming. Replace
                                                // removes every occurrence, not only the leading
                                                // one.
                                                if (!string.IsNullOrEmpty(werkpatroon1) && typeoms.StartsWith(werkpatroon1))
                                                {
                                                    typeoms = typeoms.Replace(werkpatroon1, "");
                                                    typeoms = typeoms.Trim();
                                                }
                                            }
                                            ok = true;
                                        }

                                        rfaData.KenmerkRfa = typeoms;
                                    }
                                    else
                                    {
                                        // Without a TypeName, the text is cut to start at the
                                        // matched pattern, stripped of all spaces, and the BCB
                                        // notation is swapped for the Revit one. For example,
                                        // "staal HEA 200" with idx 6 becomes "HEA 200", then
                                        // "HEA200".
                                        if (idx >= 0)
                                        {
                                            typeoms = typeoms.Remove(0, idx);
                                        }
                                        typeoms = typeoms.Replace(" ", "");
                                        if (rfaData.KenmerkBCB != rfaData.KenmerkRfa)
                                        {
                                            typeoms = typeoms.Replace(rfaData.KenmerkBCB, rfaData.KenmerkRfa);
                                        }
                                    }

                                    // ok is still false when the parameters row gave no TypeName
                                    // and either no KenmerkBCB or one whose placeholders could not
                                    // all be filled. The search then stops without a match, and
                                    // later rows are not tried.
                                    if (!ok)
                                    {
                                        break;
                                    }

                                    // The first accepted row ends the search, so the order of the
                                    // mapping list decides between rows that both fit.
                                    CurrentRfaData = rfaData;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return CurrentRfaData;
        }

        /// <summary>
        /// Maps a manufacturer name to its code. The name is cleaned and uppercased, an exact
        /// dictionary key is tried first, then a scan of all keys: in strict mode the key must
        /// equal the name, otherwise the key must contain it. For example, "abc" finds a key "ABC
        /// STAAL" only when strikt is false. Without a hit the cleaned name itself is returned.
        /// Empty names and "gen" (any case) are returned without lookup.
        /// </summary>
        public static string GetFabrikantCode(string fabrikant, bool strikt = false)
        {
            string Fabrikant = FabrikantOpgeschoond(fabrikant);
            if (!string.IsNullOrEmpty(Fabrikant) && !Fabrikant.ToLower().Equals("gen"))
            {
                string fab = Fabrikant.ToUpper();

                // One-entry cache keyed on the uppercased name only. A call with a different
                // strikt value for the same name gets the cached result of the earlier call. A
                // miss is cached too, as the cleaned name.
                if (m_LastUsedFabrikant.Equals(fab) && !string.IsNullOrEmpty(m_LastUsedFabrikantCode))
                {
                    Fabrikant = m_LastUsedFabrikantCode;
                }
                else
                {
                    // An empty dictionary is put in place before loading. If loading adds no
                    // entries, the count stays 0 and the next call with a new name tries to load
                    // again.
                    if (FabrikantCodeLijst == null || FabrikantCodeLijst.Count == 0)
                    {
                        FabrikantCodeLijst = new Dictionary<string, string>();
                        LeesMappinglijstFabrikanten(mappinglijstFabrikanten);
                    }
                    if (FabrikantCodeLijst != null && FabrikantCodeLijst.Count > 0)
                    {
                        string fabcode;
                        // The exact lookup uses the uppercased name; keys are compared with the
                        // dictionary's own comparer.
                        if (FabrikantCodeLijst.TryGetValue(fab, out fabcode))
                        {
                            if (!string.IsNullOrEmpty(fabcode))
                            {
                                Fabrikant = fabcode;
                            }
                        }
                        else if (!fab.ToLower().Equals("gen"))
                        {
                            // Keys are scanned in dictionary order, and the first key that fits
                            // and has a non-empty code wins.
                            foreach (string key in FabrikantCodeLijst.Keys)
                            {
                                bool doen = false;
                                if (strikt)
                                {
                                    doen = key.Equals(fab);
                                }
                                else
                                {
                                    doen = key.Contains(fab);
                                }
                                if (doen)
                                {
                                    if (FabrikantCodeLijst.TryGetValue(key, out fabcode))
                                    {
                                        if (!string.IsNullOrEmpty(fabcode))
                                        {
                                            Fabrikant = fabcode;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The cache is updated only on this path, so calls answered from the cache
                    // leave it as it is.
                    m_LastUsedFabrikant = fab;
                    m_LastUsedFabrikantCode = Fabrikant;
                }
            }
            return Fabrikant;
        }

        /// <summary>
        /// Keeps digits, spaces, letters A to Z (either case, original case kept), '.' and '&amp;',
        /// and drops everything else. For example, "ABC-Staal (NL)" becomes "ABCStaal NL". Letters
        /// whose uppercase form is outside A to Z, such as 'é', are dropped. If nothing survives,
        /// the original string is returned unchanged; null or empty input comes back as is.
        /// </summary>
        private static string FabrikantOpgeschoond(string fabrikant)
        {
            string result = fabrikant;
            if (!string.IsNullOrEmpty(fabrikant))
            {
                string fabrikantsop = string.Empty;
                foreach (char ch in fabrikant)
                {
                    string rest = ch.ToString().ToUpper();
                    if ("0123456789 ABCDEFGHIJKLMNOPQRSTUVWXYZ.&".Contains(rest))
                    {
                        fabrikantsop += ch.ToString();
                    }
                }

                if (!string.IsNullOrEmpty(fabrikantsop) && !fabrikantsop.Equals(result))
                {
                    result = fabrikantsop;
                }
            }
            return result;
        }

        /// <summary>
        /// Gives the type text to use for hollow sections ("koker", case-sensitive) instead of the
        /// description, or an empty string when the description should be kept. The sharp-edged
        /// check comes first and applies to any category; the rounded variant is given only for
        /// structural columns.
        /// </summary>
        private string GeefAlternatieveOmschrijving(string omschrijving, string category)
        {
            string result = string.Empty;
            if(string.IsNullOrEmpty(omschrijving))
            {
                return result;
            }

            if(omschrijving.Contains("koker"))
            { 
                if (ProfielIsScherpkantig())
                {
                    if (omschrijving.Contains("vierkant"))
                    {
                        result = "koker vierkant hol scherpkantig";
                    }
                    else
                    {
                        result = "koker hol scherpkantig";
                    }
                }
                else if(category.Equals("Structural Columns", StringComparison.InvariantCulture))
                {
                    if (omschrijving.Contains("vierkant"))
                    {
                        result = "koker vierkant hol rondkantig";
                    }
                    else
                    {
                        result = "koker hol rondkantig";
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses how the family is placed from its Revit category name, compared exactly.
        /// Framing, columns and generic annotations have their own function, and any other
        /// non-empty category gets the generic 3D placement.
        /// </summary>
        private DhRvTemplateFunctionData.ConverteerFunctie GetConverteerFunctie(string category)
        {
            // An empty category keeps the current ConversieFunctie, so callers can pass a missing
            // category without resetting it.
            if(string.IsNullOrEmpty(category))
            {
                return ConversieFunctie;
            }

            if (category == "Structural Framing")
            {
                return DhRvTemplateFunctionData.ConverteerFunctie.ConFamilyPlaatsing2DBalk;
            }
            if (category == "Structural Columns")
            {
                return DhRvTemplateFunctionData.ConverteerFunctie.ConFamilyPlaatsing2DKolom;
            }
            if (category == "Generic Annotations")
            {
                return DhRvTemplateFunctionData.ConverteerFunctie.ConFamilyLijnPlaatsing2DAnnotatie;
            }

            return DhRvTemplateFunctionData.ConverteerFunctie.ConFamilyPlaatsing3DGeneriek;
        }

        /// <summary>
        /// Expands a pattern such as "HEA [hoogte]x[breedte]" by replacing each bracketed name with
        /// the value of that property. When the pattern is empty, inputstr is returned. sccs
        /// reports whether every placeholder was filled; unfilled ones become "_name_". The result
        /// is then cleaned of forbidden characters, with '_' as the replacement character, unless
        /// verwijderverbodenkarakters is false.
        /// </summary>
        private string GetPatroonNaamVerwerktMetBCBParm(string inputstr, string patroon, out bool sccs, bool verwijderverbodenkarakters = true)
        {
            string result = inputstr;

            sccs = true;

            if (!string.IsNullOrEmpty(patroon))
            {
                int idx1 = patroon.IndexOf("[");
                int idx2 = patroon.IndexOf("]");

                string eigenschapnaam = string.Empty;
                EigenschapDh eigOpbj = null;
                // Each pass handles the first "[...]" and replaces every occurrence of that
                // placeholder, so the loop ends once no brackets remain, or right away on an empty
                // "[]", which would otherwise be found again on every pass.
                while (idx1 >= 0 && idx2 >= 0)
                {
                    eigenschapnaam = patroon.Remove(idx2);
                    eigenschapnaam = eigenschapnaam.Remove(0, idx1 + 1);

                    if (!string.IsNullOrEmpty(eigenschapnaam))
                    {
                        // Dimension properties are searched before the general BCB properties (by
                        // NaamEx), so a dimension with the same name takes precedence.
                        eigOpbj = GeefDimEigenschap(eigenschapnaam);
                        if (eigOpbj == null)
                        {
                            eigOpbj = BCBEigenschappen.Eigenschappen.Where(x => x.NaamEx == eigenschapnaam).FirstOrDefault<EigenschapDh>();
                        }
                        if (eigOpbj != null)
                        {
                            object obj = eigOpbj.Waarde;
                            if (obj != null)
                            {
                                string str2 = obj.ToString();
                                // Decimal commas become dots, for example "12,5" becomes "12.5",
                                // so the expanded name does not depend on the culture the value
                                // was formatted in.
                                str2 = str2.Replace(",", ".");

                                patroon = patroon.Replace("[" + eigenschapnaam + "]", str2);
                            }
                            else
                            {
                                patroon = patroon.Replace("[" + eigenschapnaam + "]", "_" + eigenschapnaam + "_");
                                sccs = false;
                            }
                        }
                        else
                        {
                            patroon = patroon.Replace("[" + eigenschapnaam + "]", "_" + eigenschapnaam + "_");
                            sccs = false;
                        }
                    }
                    else
                    {
                        sccs = false;
                        break;
                    }

                    idx1 = patroon.IndexOf("[");
                    idx2 = patroon.IndexOf("]");
                }

                result = patroon;
            }

            if (verwijderverbodenkarakters)
            {
                result = ZenneZo.Utils.VerwijderVerbodenKarakters(result, '_');
            }

            return result;
        }

        /// <summary>
        /// Finds the .rfa file for a mapping row and reports where it lives. It returns whether the
        /// file exists, the full file name, the same path without extension (used for the type
        /// catalog .txt), whether a usable type catalog sits next to it, and the Revit version
        /// number (0 when no valid project document is available). LibSubMap names the regional
        /// library folder and replaces "Netherlands" in the row's submap when it differs.
        /// </summary>
        private bool GeefBronBasisRfa(out string RfaSourceFileName, out bool HeeftTypeCatalog, out string filepath, out int VersieNummer, RfaBronType brontype, RfaData RfaData, string LibSubMap = "Netherlands")
        {
            bool result = false;

            RfaSourceFileName = string.Empty;
            string itemCategory = RfaData.CategoryRfa;
            HeeftTypeCatalog = false;
            filepath = string.Empty;

            VersieNummer = 0;

            if (mProjectDocument != null && mProjectDocument.IsValidObject)
            {
                int.TryParse(mProjectDocument.Application.VersionNumber, out VersieNummer);
            }

            string itemName = RfaData.Naam;
            string itemSubmap = RfaData.Submap;
            if (LibSubMap != "Netherlands")
            {
                itemSubmap = itemSubmap.Replace("Netherlands", LibSubMap);
            }
            string general_datalocation = string.Empty;

            if (brontype == RfaBronType.Autodesk)
            {
                // Tevens controleren of de map van de aangegeven test-rfa gevonden wordt
                string deflocation = string.Empty;
                // general_datalocation is still empty at this point, so the library paths
                // configured in Revit are always scanned when a valid document is available.
                if (string.IsNullOrEmpty(general_datalocation) && mProjectDocument != null && mProjectDocument.IsValidObject)
                {
                    IDictionary<string, string> paths = mProjectDocument.Application.GetLibraryPaths();
                    foreach (string str2 in paths.Values)
                    {
                        // The first path under "\Autodesk\Libraries" is remembered as a fallback
                        // root, in case no path for the regional folder is found.
                        if (string.IsNullOrEmpty(deflocation) && str2.Contains("\\Autodesk\\Libraries"))
                        {
                            deflocation = str2;
                        }

                        // A regional path is cut just before the first "\<LibSubMap>", for example
                        // "…\Libraries\English\Netherlands" becomes "…\Libraries\English", so the
                        // submap from the row can be appended later.
                        if (str2.Contains("Libraries\\" + LibSubMap) || str2.Contains("Libraries\\English\\" + LibSubMap))
                        {
                            general_datalocation = str2;
                            general_datalocation = general_datalocation.Remove(general_datalocation.IndexOf("\\" + LibSubMap));
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(general_datalocation) && mProjectDocument != null && mProjectDocument.IsValidObject)
                {
                    general_datalocation = GeefPathDataLibraryLocations();
                }

                if (string.IsNullOrEmpty(general_datalocation))
                {
                    general_datalocation = deflocation;
                }

                if (!string.IsNullOrEmpty(general_datalocation) || Directory.Exists(general_datalocation))
                {
                    // The quickest try is the item name directly under the root; the recursive
                    // search only runs when that file does not exist.
                    filepath = System.IO.Path.Combine(general_datalocation, itemName);
                    RfaSourceFileName = filepath + ".rfa";
                    result = File.Exists(RfaSourceFileName);

                    if (!result)
                    {
                        result = ZoekBestandInLibrariesMappenStructuur(ref RfaSourceFileName, out filepath, itemCategory);
                    }

                    // Because && binds tighter than ||, this means: the root contains "\English\",
                    // or the version is 2022 or later and the root contains "\English". In that
                    // case the Netherlands variant of the root is used when that folder exists.
                    // The search at the next step works from RfaSourceFileName, so the new root
                    // only affects the path built further down.
                    if (!result && (general_datalocation.Contains("\\English\\") || VersieNummer >= 2022 && general_datalocation.Contains("\\English")))
                    {
                        string netherlands = string.Empty;
                        if (VersieNummer >= 2022)
                        {
                            netherlands = System.IO.Path.Combine(general_datalocation, "Netherlands\\");
                        }
                        else
                        {
                            netherlands = general_datalocation.Replace("English", "Netherlands");
                        }

                        if (Directory.Exists(netherlands))
                        {
                            general_datalocation = netherlands;
                        }

                        if (!result)
                        {
                            result = ZoekBestandInLibrariesMappenStructuur(ref RfaSourceFileName, out filepath, itemCategory);
                        }
                    }
                }
            }
            else if (brontype == RfaBronType.BCB)
            {
                general_datalocation = GeefPathBCBRfaLocations();
            }

            if (!result)
            {
                // A root ending in "Netherlands\" is stripped of that folder when the submap
                // already starts with it, so the path does not name the folder twice.
                if (!string.IsNullOrEmpty(general_datalocation) &&
                    general_datalocation.EndsWith("Netherlands\\", StringComparison.CurrentCultureIgnoreCase) &&
                    !string.IsNullOrEmpty(itemSubmap) &&
                    itemSubmap.StartsWith("\\Netherlands", StringComparison.CurrentCultureIgnoreCase))
                {
                    general_datalocation = general_datalocation.Replace("Netherlands\\", string.Empty);
                }

                if (!string.IsNullOrEmpty(general_datalocation))
                {
                    // Appending "\" and then taking GetDirectoryName removes one trailing
                    // separator: "…\Libraries\" becomes "…\Libraries". The submap is handled the
                    // same way after its leading "\" is removed.
                    if (!general_datalocation.EndsWith("\\"))
                    {
                        general_datalocation = general_datalocation + "\\";
                    }
                    general_datalocation = System.IO.Path.GetDirectoryName(general_datalocation);
                }

                if (!string.IsNullOrEmpty(itemSubmap))
                {
                    if (itemSubmap.StartsWith("\\"))
                    {
                        itemSubmap = itemSubmap.Remove(0, 1);
                    }

                    if (!itemSubmap.EndsWith("\\"))
                    {
                        itemSubmap = itemSubmap + "\\";
                    }
                    itemSubmap = System.IO.Path.GetDirectoryName(itemSubmap);
                }

                // For example, root "…\Libraries" with submap "Netherlands\Structural Framing" and
                // name "X" gives "…\Libraries\Netherlands\Structural Framing\X.rfa".
                filepath = System.IO.Path.Combine(general_datalocation, itemSubmap);
                filepath = System.IO.Path.Combine(filepath, itemName);
                RfaSourceFileName = filepath + ".rfa";

                result = File.Exists(RfaSourceFileName);
            }

            // Last resort: a recursive search from the "\Libraries" folder above the last
            // candidate path, filtered on the row's Revit category.
            if (!result)
            {
                result = ZoekBestandInLibrariesMappenStructuur(ref RfaSourceFileName, out filepath, itemCategory);
            }

            // The parameters row only claims that a type catalog exists; the claim is kept only
            // when a .txt file with the same base name sits beside the found .rfa. The
            // non-short-circuit & gives the same result as && here.
            HeeftTypeCatalog = CurrentRfaParametersData != null && CurrentRfaParametersData.HasTypeCatalog;
            if (HeeftTypeCatalog & result)
            {
                HeeftTypeCatalog = File.Exists(filepath + ".txt");//Er is foutafhandeling: Als niet bestaat => geen typcatalog gevonden
            }

            // For Revit 2022 and later, region folders are tried in turn: "Netherlands\" is
            // replaced by "US\", then "UK\", then removed. Otherwise "English\" gets "US\" and
            // then "UK\" inserted. filepath is rebuilt from whichever candidate was tried last,
            // found or not.
            if (!result && VersieNummer >= 2022)
            {
                if (RfaSourceFileName.Contains("Netherlands\\"))
                {
                    RfaSourceFileName = RfaSourceFileName.Replace("Netherlands\\", "US\\");
                    result = File.Exists(RfaSourceFileName);
                    if (!result)
                    {
                        RfaSourceFileName = RfaSourceFileName.Replace("US\\", "UK\\");
                        result = File.Exists(RfaSourceFileName);
                    }
                    if (!result)
                    {
                        RfaSourceFileName = RfaSourceFileName.Replace("UK\\", "");
                        result = File.Exists(RfaSourceFileName);
                    }
                }
                else
                {
                    RfaSourceFileName = RfaSourceFileName.Replace("English\\", "English\\US\\");
                    result = File.Exists(RfaSourceFileName);
                    if (!result)
                    {
                        RfaSourceFileName = RfaSourceFileName.Replace("US\\", "UK\\");
                        result = File.Exists(RfaSourceFileName);
                    }
                }

                filepath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(RfaSourceFileName), System.IO.Path.GetFileNameWithoutExtension(RfaSourceFileName));
                if (HeeftTypeCatalog)
                {
                    HeeftTypeCatalog = File.Exists(filepath + ".txt") && File.Exists(filepath + ".rfa");//Er is foutafhandeling: Als niet bestaat => geen typcatalog gevonden
                }
            }

            return result;
        }

        /// <summary>
        /// Decides whether the element is placed from an existing family file. It matches the
        /// message to a mapping row, locates the file, and on success adds the file name, type
        /// catalog entry, type name, material and family-specific dimensions as properties. It
        /// returns false when Autodesk files are not allowed for this source, when no row matches,
        /// or when neither file nor catalog was found.
        /// </summary>
        private bool CheckGebruikRfa(DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, RfaBronType brontype)
        {
            bool result = false;

            if (!AutodeskRfaToestaan && brontype == RfaBronType.Autodesk)
            {
                return result;
            }

            RfaBronFileName = string.Empty;

            string typecatalogEntry = string.Empty;
            RfaData rfadata = GetTypeInRfaLijst(RevitBericht, out typecatalogEntry, brontype);
            if (rfadata != null)
            {
                string Autodesk_rfaFilename = rfadata.Naam;
                string rfaOmschrijving = rfadata.Omschrijving;
                string RevitCatalogEntry = typecatalogEntry;

                //gebruiken default FamilyType?
                if (string.IsNullOrEmpty(RevitFamilyTypeName))
                {
                    ConversieLogBronVariabele = "GetTypeInRfaLijst";
                    RevitFamilyTypeName = typecatalogEntry;
                }

                bool HeeftTypeCatalog = false;
                string path = string.Empty;

                int revitversie;
                // An exception from the file lookup is swallowed. GebruikRfaBasis then keeps its
                // earlier value, and HeeftTypeCatalog stays false.
                try
                {
                    GebruikRfaBasis = GeefBronBasisRfa(out m_RfaBronFileName, out HeeftTypeCatalog, out path, out revitversie, brontype, rfadata);
                    // For Revit 2020 and later, a missing Autodesk family triggers the libraries
                    // dialog with the detected version.
                    if (!GebruikRfaBasis && brontype == RfaBronType.Autodesk && revitversie >= 2020)
                    {
                        ToonDialoogLibraries(revitversie);
                    }
                }
                catch (System.Exception ex)
                {
                    string fout = ex.Message;
                }

                // Without a base family there is no catalog entry to use, so any earlier entry is
                // cleared.
                if (!GebruikRfaBasis)
                {
                    RevitTypeCatalogEntry = string.Empty;
                }

                if (HeeftTypeCatalog || GebruikRfaBasis)
                {
                    try
                    {
                        object str2 = null;
                        EigenschapDh eig = null;
                        bool dogebruik = true;

                        if (HeeftTypeCatalog)
                        {
                            string content = string.Empty;
                            // The catalog is read line by line, joined with "\n", and commas turn
                            // into semicolons, so "a,b" becomes "a;b". An empty file ends the
                            // method with false.
                            StreamReader sr = new StreamReader(path + ".txt");
                            if (sr != null)
                            {
                                // alle regels
                                while (!sr.EndOfStream)
                                {
                                    if (!string.IsNullOrEmpty(content))
                                    {
                                        content += "\n";
                                    }

                                    string str = sr.ReadLine();
                                    str = str.Replace(",", ";");
                                    content += str;
                                }
                                result = !string.IsNullOrEmpty(content);
                                if (!result)
                                {
                                    return result;
                                }
                            }

                            //nieuwe bron, typcatalog RfaData.
                            if (RevitCatalogEntry.StartsWith("takepartof:"))
                            {
                                RevitTypeCatalogContent = content;
                                string[] types; string[] headers;
                                dogebruik = GeefHeaderEnParamData(ref RevitCatalogEntry, out types, out headers);
                            }

                            if (dogebruik)
                            {
                                str2 = content;
                                AddEigenschap(EigRevitTypeCatalogContent, "Onbekend", str2, false, ParameterSoort.Instantie);
                            }
                        }
                        else
                        {
                            // Without a catalog file the marker is removed, so "takepartof:HEA
                            // 200" becomes the plain entry "HEA 200".
                            string str1 = "takepartof:";
                            if (RevitCatalogEntry.StartsWith(str1))
                            {
                                RevitCatalogEntry = RevitCatalogEntry.Remove(0, str1.Length);
                            }
                        }

                        // Add RfaSourceFileName met de correcte volledige bestandsnaam
                        if (!string.IsNullOrEmpty(m_RfaBronFileName))
                        {
                            // The visible type property "Sjabloon" gets the family file name
                            // without folder and extension.
                            str2 = Path.GetFileNameWithoutExtension(m_RfaBronFileName);
                            AddEigenschap("Sjabloon", "Onbekend", str2, true, ParameterSoort.Type);
                        }

                        // dogebruik can only turn false inside the catalog branch, so this test
                        // amounts to dogebruik being true.
                        if ((HeeftTypeCatalog && dogebruik) || !HeeftTypeCatalog)
                        {
                            str2 = Autodesk_rfaFilename;
                            AddEigenschap(EigRevitRfaFileName, "Onbekend", str2, false, ParameterSoort.Instantie);

                            str2 = RevitCatalogEntry;
                            AddEigenschap(EigRevitTypeCatalogEntry, "Onbekend", str2, false, ParameterSoort.Instantie);

                            str2 = rfaOmschrijving;
                            AddEigenschap(EigRevitTypeName, "Onbekend", str2, false, ParameterSoort.Instantie);

                            if (!string.IsNullOrEmpty(rfadata.Materiaal))
                            {
                                str2 = rfadata.Materiaal;
                                AddEigenschap("kenmerkende grondstof", "Onbekend", str2, false, ParameterSoort.Instantie);
                            }

                            // A hollow section without a hoogte property gets hoogte set to the
                            // value of breedte. An existing hoogte is left as it is, and nothing
                            // is added when neither exists.
                            if (rfadata.Naam.Contains("Rectangular and Square Hollow Sections"))
                            {
                                double averageDimension = 0;
                                eig = GeefDimEigenschap("hoogte");
                                if (eig == null)
                                {
                                    eig = GeefDimEigenschap("breedte");
                                    if (eig != null)
                                    {
                                        eig.GeefDoubleWaarde(eig.Waarde, out averageDimension);
                                        str2 = averageDimension;
                                        AddEigenschap("hoogte", "Lengte", str2, true, ParameterSoort.Type);
                                    }
                                }
                            }
                            else if (rfadata.Naam.Contains("M_Precast-Rectangular Column"))
                            {
                                double averageDimension = 0;
                                eig = GeefDimEigenschap("vellingkantmaat");
                                if (eig == null)
                                {
                                    str2 = averageDimension;
                                    AddEigenschap("vellingkantmaat", "Lengte", str2, true, ParameterSoort.Type);
                                }
                            }
                            else if (rfadata.KenmerkBCB.Contains("raatligger"))
                            {
                                // For "raatligger" rows, parameter sorting is turned off, and the
                                // original profile height is read from the "type" property
                                // (matched on Naam, not NaamEx).
                                SorteerFamilyParameters = false;

                                eigraatligger = new raatligger();
                                eig = BCBEigenschappen.Eigenschappen.Where(a => a.Naam == "type").FirstOrDefault<EigenschapDh>();
                                if (eig != null)
                                {
                                    double oorspronkelijkhoogte = 0;
                                    eig.GeefDoubleWaarde(eig.Waarde, out oorspronkelijkhoogte);
                                    // HEA heights are reduced by a step that depends on the height
                                    // band: 200 becomes 190, 180 becomes 171, 160 becomes 152, 140
                                    // becomes 133, 120 becomes 114, and 100 becomes 96. Other
                                    // profiles keep the value read.
                                    if (rfadata.KenmerkBCB.Contains("HEA"))
                                    {
                                        if (oorspronkelijkhoogte >= 200)
                                        {
                                            oorspronkelijkhoogte -= 10.0;
                                        }
                                        else if (oorspronkelijkhoogte >= 180)
                                        {
                                            oorspronkelijkhoogte -= 9.0;
                                        }
                                        else if (oorspronkelijkhoogte >= 160)
                                        {
                                            oorspronkelijkhoogte -= 8.0;
                                        }
                                        else if (oorspronkelijkhoogte >= 140)
                                        {
                                            oorspronkelijkhoogte -= 7.0;
                                        }
                                        else if (oorspronkelijkhoogte >= 120)
                                        {
                                            oorspronkelijkhoogte -= 6.0;
                                        }
                                        else
                                        {
                                            oorspronkelijkhoogte -= 4.0;
                                        }
                                    }

                                    eigraatligger.orghoogte = oorspronkelijkhoogte;

                                    eig = GeefDimEigenschap("hoogte");
                                    if (eig != null)
                                    {
                                        eig.GeefDoubleWaarde(eig.Waarde, out oorspronkelijkhoogte);
                                        eigraatligger.hoogte = oorspronkelijkhoogte;

                                        // The derived raatligger values are only added when the
                                        // raatligger object reports ok after its height was set.
                                        if (eigraatligger.ok) //add eigenschappen
                                        {
                                            str2 = eigraatligger.orghoogte;
                                            AddEigenschap("orghoogte", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.raathoogte;
                                            AddEigenschap("raathoogte", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.buitenrand;
                                            AddEigenschap("buitenrand", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.e1;
                                            AddEigenschap("e1", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.e2;
                                            AddEigenschap("e2", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.dt1;
                                            AddEigenschap("dt1", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.dt2;
                                            AddEigenschap("dt2", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.h1;
                                            AddEigenschap("h1", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.h2;
                                            AddEigenschap("h2", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.ho;
                                            AddEigenschap("ho", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.b;
                                            AddEigenschap("b", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.phi1;
                                            AddEigenschap("phi1", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.phi2;
                                            AddEigenschap("phi2", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.wo;
                                            AddEigenschap("wo", "Lengte", str2, true, ParameterSoort.Type);
                                            str2 = eigraatligger.Spacing;
                                            AddEigenschap("Spacing", "Lengte", str2, true, ParameterSoort.Type);
                                        }
                                    }

                                    //eigeschap lengte is het patroon [lengte], is fout weg ermee.
                                    eig = GeefDimEigenschap("lengte");
                                    if (eig != null)
                                    {
                                        BCBEigenschappen.Eigenschappen.Remove(eig);
                                    }
                                }
                            }
                        }

                        // result is true here once the properties have been added. An exception
                        // after the catalog was read leaves the true set by that read, while an
                        // earlier one leaves false.
                        result = true;
                    }
                    catch (System.Exception e)
                    {
                        string str = e.Message;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds a writable property to the shared BCBEigenschappen unless one with the same NaamEx
        /// already exists. An existing value is never overwritten and the call then returns false,
        /// so the first value added under a name is the one kept. BCBEigenschappen is not created
        /// here.
        /// </summary>
        private static bool AddEigenschap(string naam, string waardetype, object waarde, bool tonen = true, ParameterSoort parameterSoort = ParameterSoort.Type)
        {
            if(string.IsNullOrEmpty(naam))
            {
                return false; 
            }

            EigenschapDh eig = BCBEigenschappen.Eigenschappen.Where(a => a.NaamEx == naam).FirstOrDefault<EigenschapDh>();
            if (eig == null)
            {
                eig = new EigenschapDh(naam, waardetype, waarde, string.Empty, false, parameterSoort, tonen, string.Empty, false);
                eig.ReadOnly = false;
                eig.ForceerZetWaarde = true;

                BCBEigenschappen.Eigenschappen.Add(eig);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as AddEigenschap, but the property is marked read-only and forced read-only, and
        /// the shared BCBEigenschappen is created when it is null.
        /// </summary>
        private static bool AddReadonlyEigenschap(string naam, string waardetype, object waarde, bool tonen = true, ParameterSoort parameterSoort = ParameterSoort.Type)
        {
            if(string.IsNullOrEmpty(naam))
            {
                return false;
            }
            if(BCBEigenschappen == null)
            {
                BCBEigenschappen = new EigenschapVanDh();
            }

            EigenschapDh eig = BCBEigenschappen.Eigenschappen.Where(a => a.NaamEx == naam).FirstOrDefault<EigenschapDh>();
            if (eig == null)
            {
                eig = new EigenschapDh(naam, waardetype, waarde, string.Empty, false, parameterSoort, tonen, string.Empty, false);
                eig.ReadOnly = true;
                eig.ForceerZetReadOnly = true;

                BCBEigenschappen.Eigenschappen.Add(eig);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches recursively for the file name of RfaSourceFileName below the "\Libraries"
        /// folder in its path. For example, "…\Libraries\English\Netherlands\Framing" is searched
        /// from "…\Libraries". When nothing is found, the name is retried without an "M_" prefix,
        /// so "M_Beam.rfa" becomes "Beam.rfa". On a hit, RfaSourceFileName and filepath (same path
        /// without extension) are updated. The result tells whether RfaSourceFileName now names an
        /// existing file.
        /// </summary>
        private bool ZoekBestandInLibrariesMappenStructuur(ref string RfaSourceFileName, out string filepath, string FamCategory = "")
        {
            filepath = string.Empty;

            string filenaam = Path.GetFileName(RfaSourceFileName);
            string directory = Path.GetDirectoryName(RfaSourceFileName);

            string libmap = "\\Libraries";

            // The cut only happens when something follows "\Libraries" (case-sensitive); otherwise
            // the folder itself is searched.
            int idx = directory.IndexOf(libmap);
            if (idx >= 0 && idx + libmap.Length < directory.Length)
            {
                directory = directory.Remove(idx + libmap.Length);
            }

            if (Directory.Exists(directory))
            {
                string[] bestanden = Directory.GetFiles(directory, filenaam, SearchOption.AllDirectories);
                if (bestanden.Count() <= 0 && filenaam.StartsWith("M_") && filenaam.Length > 2)
                {
                    filenaam = filenaam.Remove(0, 2);
                    bestanden = Directory.GetFiles(directory, filenaam, SearchOption.AllDirectories);
                }

                if (bestanden.Count() > 0)
                {
                    // One hit, or no category given, takes the first file returned. With several
                    // hits, the first whose full path contains the category (compared in
                    // lowercase) is taken. If none contains it, RfaSourceFileName keeps its old
                    // value.
                    if (bestanden.Count() < 2 || string.IsNullOrEmpty(FamCategory))
                    {
                        RfaSourceFileName = bestanden.First();
                    }
                    else
                    {
                        FamCategory = FamCategory.ToLower();
                        foreach (string adres in bestanden)
                        {
                            if (adres.ToLower().Contains(FamCategory))
                            {
                                RfaSourceFileName = adres;
                                break;
                            }
                        }
                    }

                    // filepath is rebuilt from RfaSourceFileName even when the category filter
                    // left it unchanged, so it then points at the old candidate.
                    directory = Path.GetDirectoryName(RfaSourceFileName);
                    filepath = Path.GetFileNameWithoutExtension(RfaSourceFileName);
                    filepath = Path.Combine(directory, filepath);
                }
            }

            return !string.IsNullOrEmpty(RfaSourceFileName) && File.Exists(RfaSourceFileName);
        }
    }
}
