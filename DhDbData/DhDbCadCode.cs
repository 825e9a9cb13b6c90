/*
 * Builds a fixed, ordered list of CAD-code specifications and checks one property record against
 * the conditions such a specification implies, logging each breach as a fatal error.
 * CadCodeVulSpecificaties appends specification objects to a list the caller supplies. Several of
 * them point through BuurSpec to an abstract partner added just before them, so the order of Add
 * calls carries meaning. CadCodeCheckRandvoorwaarden takes the owning object of one property
 * record and branches on its object type and DOT. It reports through an out error count for that
 * call and a ref container counter that the caller accumulates across calls.
 */
using System.Collections.Generic;
using LorsaLin;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using System.Collections;

namespace DhDbData
{
    namespace HealthChecks
    {
        internal partial class DhDbCadCode
        {
            /// <summary>
            /// Appends specifications without clearing the list, so a second call adds a second
            /// full set. Partner indexes are taken from the list's Count just before each abstract
            /// spec is added. Because of that they stay correct even when the list already holds
            /// entries on entry.
            /// </summary>
            private static void CadCodeVulSpecificaties(List<CadCodeSpecificatie> CadCodeSpecList, bool MerkAbstractGevonden)
            {
                // Every block here follows the same order: new object, DotRow, KenmerkDotRow,
                // AlfabetRow, then ZetWoordenEnClusterAdmin, then the extension and flags, then
                // Add. New blocks should keep that sequence, because the call follows those three
                // fields in all of them.
                CadCodeSpecificatie spec = new CadCodeSpecificatie();
                // Regel overeenkomend met CAD3_CADCODE_CADDEF_ITEM/CAD_CODE_DEF_CATEGORIE_REC
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Grondstof };
                // This is a one-element array holding the default enum value, not an empty array,
                // so its length still matches the single DotRow entry. The blocks that pair a DOT
                // with a kenmerk klasse put that klasse here instead.
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                // The alphabet rows vary in length (two or three) and in whether KortAlfabet comes
                // first. Each block states its row in full rather than sharing one.
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.KortAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                // Extension constants are shared between blocks. CAD_CODE_SOORT_EXTENSIE, for
                // example, is used by the Soort, K_Grondstof, Stapel and Materiaal blocks, so
                // changing it affects all four.
                spec.CadCodeExtensie = CAD_CODE_GRONDSTOF_EXTENSIE;
                // Each Add puts the spec at index Count. Later index captures depend on how many
                // specs come before them.
                CadCodeSpecList.Add(spec);


                // Regel overeenkomend met CAD3_CADCODE_CADDEF_ITEM/CAD_CODE_DEF_ITEM_REC
                spec = new CadCodeSpecificatie();
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Vorm };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_VORM_EXTENSIE;
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_ITEM/CAD_CODE_DEF_FAM_REC
                spec = new CadCodeSpecificatie();
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Soort };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_SOORT_EXTENSIE;
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_ITEM/CAD_CODE_DEF_MERK_REC die het abstracte merk met alle kenmerken vertelt
                spec = new CadCodeSpecificatie();
                // This is the abstract half of a pair: same DotRow, KenmerkDotRow and extension as
                // the next block, but MerkIsAbstract true.
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Vorm };
                spec.KenmerkDotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Afmetingen };
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_KENMERK_EXTENSIE;
                spec.MagAlleenInKenmerkVullen = true;
                spec.MerkModus = true;
                spec.MerkIsAbstract = true;
                spec.AlsReceptDanLegeOfTeLangeCadCode = true;
                // The index is read before Add, so it equals the position this spec lands at. With
                // an empty list on entry, the three earlier specs take 0, 1 and 2, and AbstractIdx
                // is 3.
                int AbstractIdx = CadCodeSpecList.Count;
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_ITEM/CAD_CODE_DEF_MERK_REC beschrijft ALLE afwijkende kenmerken ANDERS DAN de kenmerken bij dit merk
                spec = new CadCodeSpecificatie();
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Vorm };
                spec.KenmerkDotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Afmetingen };
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_KENMERK_EXTENSIE;
                spec.MagAlleenInKenmerkVullen = true;
                spec.MerkModus = true;
                // This is the concrete partner. It repeats the abstract spec's settings apart from
                // MerkIsAbstract, and it links back to that spec through BuurSpec.
                spec.MerkIsAbstract = false;
                spec.AlsReceptDanLegeOfTeLangeCadCode = true;
                // The partner is looked up by the captured index, so any insertion between the two
                // Add calls would point BuurSpec at the wrong spec.
                spec.BuurSpec = CadCodeSpecList[AbstractIdx];
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_GROEP/CAD_CODE_DEF_CATEGORIE_REC
                spec = new CadCodeSpecificatie();
                // This block is like the Soort block except for its DotRow, and it reuses the same
                // extension.
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_Grondstof };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_SOORT_EXTENSIE;
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_GROEP/CAD_CODE_DEF_GROEP_PATROON_REC
                spec = new CadCodeSpecificatie();
                // This is the abstract head of a three-spec group for K_PatroonOpbouw. It is the
                // only one of the three whose alphabet row has three entries, starting with
                // KortAlfabet.
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_PatroonOpbouw };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.KortAlfabet, CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_PATROONOPBOUW_EXTENSIE;
                spec.MerkModus = true;
                spec.MerkBijDoMoetEenduidigZijn = false;
                spec.SpecialCadCodesToegestaan = false;
                spec.NegeerCadCodesBuitenRange = true;
                spec.BeschouwKorteCadCodesAlsBuitenRange = true;
                spec.SpecIsbevroren = true;
                spec.MerkIsAbstract = true;
                // AbstractIdx2 is shared by the next two specs, which both take this abstract spec
                // as BuurSpec.
                int AbstractIdx2 = CadCodeSpecList.Count;
                CadCodeSpecList.Add(spec);

                // This block and the next one pass mirrored argument pairs to
                // ZetWoordenEnClusterAdmin, (-1, 312) and (313, -1), which meet at consecutive
                // values. Both hang off the same abstract spec.
                spec = new CadCodeSpecificatie();
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_PatroonOpbouw };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin(-1, 312);
                spec.CadCodeExtensie = CAD_CODE_PATROONOPBOUW_EXTENSIE;
                spec.MerkModus = true;
                spec.MerkBijDoMoetEenduidigZijn = false;
                spec.SpecialCadCodesToegestaan = false;
                spec.NegeerCadCodesBuitenRange = true;
                // Only the middle spec of each three-spec group sets MasterOfDotGroep to false,
                // here and in the K_Stapelnaam group.
                spec.MasterOfDotGroep = false;
                spec.SpecIsbevroren = true;
                spec.MerkIsAbstract = false;
                spec.BuurSpec = CadCodeSpecList[AbstractIdx2];
                CadCodeSpecList.Add(spec);

                // This third spec does not set MerkModus, MerkIsAbstract or
                // MerkBijDoMoetEenduidigZijn, so those keep whatever value a new
                // CadCodeSpecificatie starts with.
                spec = new CadCodeSpecificatie();
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_PatroonOpbouw };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin(313, -1);
                spec.CadCodeExtensie = CAD_CODE_PATROONOPBOUW_EXTENSIE;
                spec.SpecialCadCodesToegestaan = false;
                spec.NegeerCadCodesBuitenRange = true;
                spec.ToetsCadCodesBuitenRangeHeeftMerk = true;
                // BeschouwLangeCadCodesAlsBuitenRange here pairs with
                // BeschouwKorteCadCodesAlsBuitenRange on the abstract head of this group.
                spec.BeschouwLangeCadCodesAlsBuitenRange = true;
                spec.BuurSpec = CadCodeSpecList[AbstractIdx2];
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_GROEP/CAD_CODE_DEF_GROEP_KLEUR_REC
                spec = new CadCodeSpecificatie();
                // This is the abstract kenmerk spec for K_PatroonOpbouw with K_Kleur. Its
                // three-entry alphabet row differs from the two-entry row of its concrete partner
                // below.
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_PatroonOpbouw };
                spec.KenmerkDotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_Kleur };
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_KENMERK_EXTENSIE;
                spec.MagAlleenInKenmerkVullen = true;
                spec.MerkModus = true;
                spec.MerkIsAbstract = true;
                // GroepAbstractIdx is captured before Add for the same reason as AbstractIdx.
                int GroepAbstractIdx = CadCodeSpecList.Count;
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_GROEP/CAD_CODE_DEF_MERK_GROEP_REC
                spec = new CadCodeSpecificatie();
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_PatroonOpbouw };
                spec.KenmerkDotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_Kleur };
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_KENMERK_EXTENSIE;
                spec.MagAlleenInKenmerkVullen = true;
                spec.MerkModus = true;
                spec.MerkIsAbstract = false;
                spec.BuurSpec = CadCodeSpecList[GroepAbstractIdx];
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_FAM/CAD_CODE_DEF_FAM_REC
                spec = new CadCodeSpecificatie();
                // This block has the same settings as the K_Grondstof block apart from its DotRow.
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Stapel };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_SOORT_EXTENSIE;
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_MAAT/CAD_CODE_DEF_MAAT_REC
                spec = new CadCodeSpecificatie();
                // This is the abstract head of the K_Stapelnaam group. It has the same flag set as
                // the K_PatroonOpbouw head, so the two groups should be kept in step when either
                // changes.
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_Stapelnaam };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.KortAlfabet, CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_STAPELNAAM_EXTENSIE;
                spec.MerkModus = true;
                spec.MerkBijDoMoetEenduidigZijn = false;
                spec.SpecialCadCodesToegestaan = false;
                spec.NegeerCadCodesBuitenRange = true;
                spec.BeschouwKorteCadCodesAlsBuitenRange = true;
                spec.SpecIsbevroren = true;
                spec.MerkIsAbstract = true;
                // AbstractIdx3 is the BuurSpec target for the next two specs.
                int AbstractIdx3 = CadCodeSpecList.Count;
                CadCodeSpecList.Add(spec);

                spec = new CadCodeSpecificatie();
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_Stapelnaam };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                // This uses the same mirrored split as the patroon group, (-1, 179) here and (180,
                // -1) in the next block, with consecutive boundary values.
                spec.ZetWoordenEnClusterAdmin(-1, 179);
                spec.CadCodeExtensie = CAD_CODE_STAPELNAAM_EXTENSIE;
                spec.MerkModus = true;
                spec.MerkBijDoMoetEenduidigZijn = false;
                spec.SpecialCadCodesToegestaan = false;
                spec.NegeerCadCodesBuitenRange = true;
                spec.MasterOfDotGroep = false;
                spec.SpecIsbevroren = true;
                spec.MerkIsAbstract = false;
                spec.BuurSpec = CadCodeSpecList[AbstractIdx3];
                CadCodeSpecList.Add(spec);

                // Like the third patroon spec, this one leaves the merk flags at their defaults
                // and tests out-of-range codes for a merk instead.
                spec = new CadCodeSpecificatie();
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_Stapelnaam };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin(180, -1);
                spec.CadCodeExtensie = CAD_CODE_STAPELNAAM_EXTENSIE;
                spec.SpecialCadCodesToegestaan = false;
                spec.NegeerCadCodesBuitenRange = true;
                spec.ToetsCadCodesBuitenRangeHeeftMerk = true;
                spec.BeschouwLangeCadCodesAlsBuitenRange = true;
                spec.BuurSpec = CadCodeSpecList[AbstractIdx3];
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_MAAT/CAD_CODE_DEF_MAAT_KLEUR_REC
                spec = new CadCodeSpecificatie();
                // This is the abstract kenmerk spec for K_Stapelnaam with K_StapelKleur, with
                // three long alphabets against two on its partner.
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_Stapelnaam };
                spec.KenmerkDotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_StapelKleur };
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_KENMERK_EXTENSIE;
                spec.MagAlleenInKenmerkVullen = true;
                spec.MerkModus = true;
                spec.MerkIsAbstract = true;
                // MaatAbstractIdx is read before Add so the next block's BuurSpec hits this spec.
                int MaatAbstractIdx = CadCodeSpecList.Count;
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_MAAT/CAD_CODE_DEF_MERK_MAAT_REC
                spec = new CadCodeSpecificatie();
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_Stapelnaam };
                spec.KenmerkDotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_StapelKleur };
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_KENMERK_EXTENSIE;
                spec.MagAlleenInKenmerkVullen = true;
                spec.MerkModus = true;
                spec.MerkIsAbstract = false;
                spec.BuurSpec = CadCodeSpecList[MaatAbstractIdx];
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_STCK/CAD_CODE_DEF_CATEGORIE_REC
                spec = new CadCodeSpecificatie();
                // In the shown list, only this Materiaal spec receives a NietUitTeDelenCodes list.
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Materiaal };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.KortAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_SOORT_EXTENSIE;
                // The codes are literal strings, kept in this order, and they are assigned
                // unchanged to the spec below.
                string[] NietUitTeDelen = { "A-", "AA", "AB", "AC", "AD", "AE", "AF", "AG", "AH", "AI", "AJ", "AK", "AL", "AM", "AN", "AO", "AP", "AZ", "B-", "BA", "BB", "BC", "BD", "BE", "BF", "BG", "BH", "BI", "BJ", "BK", "BL", "BM", "BN", "BO", "BP", "BQ", "BR", "BS", "D-", "DA", "DB", "DC", "DD", "DE", "DF", "DJ", "DS", "G-", "GD", "GF", "GL", "GM", "GW", "GZ", "K-", "KA", "KB", "KC", "KD", "KE", "KF", "KG", "KH", "KI", "KJ", "KK", "KL", "KM", "KN", "KO", "KP", "KQ", "KR", "KS", "KT", "KU", "KV", "KW", "L-", "LA", "LB", "LC", "LD", "LE", "LF", "LJ", "LS", "M-", "ME", "ML", "MO", "MR", "S-", "SA", "SB", "SC", "SD", "SE", "SF", "SJ", "SS", "T-", "TA", "TB", "TC", "TD", "TE", "TF", "TG", "TH", "TI", "TJ", "TK", "TL", "TM", "TN", "TO", "TP", "TQ", "TR", "TS", "TT", "TU", "TV", "TW", "TX", "TY" };
                spec.NietUitTeDelenCodes = NietUitTeDelen;
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_MAT/CAD_CODE_DEF_MAT_KLEUR_REC
                spec = new CadCodeSpecificatie();
                // This is a kenmerk-only spec without MerkModus and without a BuurSpec partner.
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Materiaal };
                spec.KenmerkDotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Hoofdkleur };
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_KENMERK_EXTENSIE;
                spec.MagAlleenInKenmerkVullen = true;
                CadCodeSpecList.Add(spec);

                // This Artikel spec is the only one using CAD_CODE_NAAM_EXTENSIE.
                spec = new CadCodeSpecificatie();
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.Artikel };
                spec.KenmerkDotRow = new DhDbKlasseEnum[1];
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.KortAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_NAAM_EXTENSIE;
                CadCodeSpecList.Add(spec);

                // Regel overeenkomend met CAD3_CADCODE_CADDEF_MAT/CAD_CODE_DEF_PROD_MERK_REC die ook specialCadCodesToegestaan op true laat staan
                spec = new CadCodeSpecificatie();
                // The three DOTs are paired with the three kenmerk klassen in the same position
                // order in KenmerkDotRow. Reordering one row without the other would break that
                // pairing.
                spec.DotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.EigenProduct, DhDbKlasseEnum.Component, DhDbKlasseEnum.Montagevariant };
                spec.KenmerkDotRow = new DhDbKlasseEnum[] { DhDbKlasseEnum.K_EigenProduct, DhDbKlasseEnum.K_Component, DhDbKlasseEnum.K_Montagevariant };
                spec.AlfabetRow = new CadCodeAlfabet[] { CadCodeSpecificatie.LangAlfabet, CadCodeSpecificatie.LangAlfabet };
                spec.ZetWoordenEnClusterAdmin();
                spec.CadCodeExtensie = CAD_CODE_KENMERK_EXTENSIE;
                spec.MagAlleenInKenmerkVullen = true;
                // This is the only spec that sets a DotGroepTag, and it is the last one appended.
                spec.DotGroepTag = "CRRKM";
                CadCodeSpecList.Add(spec);
            }

            // Deze method controleert een aantal randvoorwaarden omtrent defecten in de database
            // Aangeroepen bij CADCODE_HEALTH_CHECK_CAD3_CADCODE_CADDEF_ITEM* /CADCODE_HEALTH_CHECK_CAD3_CADCODE_CADDEF_GROEP* /CADCODE_HEALTH_CHECK_CAD3_CADCODE_CADDEF_FAM* /CADCODE_HEALTH_CHECK_CAD3_CADCODE_CADDEF_MAAT* /CADCODE_HEALTH_CHECK_CAD3_CADCODE_CADDEF_MAT* /CADCODE_HEALTH_CHECK_CAD3_CADCODE_CADDEF_STCK* die de CAD3_CADCODE_CADDEF_* tabellen vervangen
            private static void CadCodeCheckRandvoorwaarden(DhDbEigenschapRec EigRec, string ItemStr, DhDbKlasseEnum CurDotEnum, DhDbKlasseEnum CurKenmerkDotEnum, bool HeeftKenmerkDot, bool MagAlleenInKenmerkVullen, bool AlsReceptDanLegeOfTeLangeCadCode, bool MerkModusEnEenduidig, Hashtable MerkBijDos, ref int AantItemContainersGevonden, out int AantError)
            {
                // The error count starts at zero on every call, so it covers only this record.
                // AantItemContainersGevonden is ref and keeps growing across calls.
                AantError = 0;
                // Only the head entry of QHoortBijAlgObject is examined, so a record tied to
                // several objects is checked against the first one alone. The cast fails with an
                // exception if that entry is not a DhDbAlgObjectRec.
                DhDbAlgObjectRec AlgObjRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
                // The string is built once and reused in every log message below.
                string AlgObjStr = AlgObjRec.MaakAlgObjStrMetType();

                // The check branches on object type three ways. Item containers and deelobjects
                // each have their own rules, and any other type is an error just for carrying the
                // property.
                if (AlgObjRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
                {
                    // The counter is raised before any check, so containers that also log errors
                    // are still counted.
                    AantItemContainersGevonden++;
                    // An item container may hold the property but not a value for it.
                    if (EigRec.Waarde != null)
                    {
                        AantError++;
                        DhDbLog.LogError("CADCODE_CADCCHRVW_ICVAL", DhDbLogSeverity.Fatal, "ItemContainer " + AlgObjStr + " heeft in eigenschap " + ItemStr + " wel een waarde: [" + EigRec.Waarde + "]");
                    }
                    DhDbKlasseRec KlasseRec = AlgObjRec.GeefKlasseRec();
                    // A container must match CurDotEnum exactly. Unlike deelobjects, a match on
                    // the kenmerk DOT is not accepted here.
                    if (CurDotEnum != KlasseRec.KlasseBasisRec.KlasseEnum)
                    {
                        AantError = AantError + 1;
                        DhDbLog.LogError("CADCODE_CADCCHRVW_ICDOT", DhDbLogSeverity.Fatal, "ItemContainer " + AlgObjStr + " voor eigenschap " + ItemStr + " zou als DOT moeten hebben: " + CurDotEnum.ToString());
                    }
                }
                else if (AlgObjRec.AlgObjectType == DhDbAlgObjectType.Deelobject)
                {
                    // Welk DOT had dit DO moeten hebben
                    DhDbKlasseRec KlasseRec = AlgObjRec.GeefKlasseRec();
                    // This is the DOT match for the main klasse of the spec.
                    bool DOTmatch = (CurDotEnum == KlasseRec.KlasseBasisRec.KlasseEnum);
                    // HeeftKenmerkDot guards the kenmerk comparison. Example: CurDotEnum Vorm,
                    // CurKenmerkDotEnum Afmetingen, object klasse Afmetingen gives DOTmatch false
                    // and DOTmatchKenmerk true, so the object passes this step.
                    bool DOTmatchKenmerk = (HeeftKenmerkDot) && (CurKenmerkDotEnum == KlasseRec.KlasseBasisRec.KlasseEnum);
                    // The checks below form one else-if chain, so only the first failing rule is
                    // reported. An object with a wrong DOT and a single-space name gets DOTERR
                    // alone.
                    if (!DOTmatch && !DOTmatchKenmerk)
                    {
                        AantError++;
                        DhDbLog.LogError("CADCODE_CADCCHRVW_DOTERR", DhDbLogSeverity.Fatal, AlgObjStr + " met onverwacht DOT heeft toch eigenschap " + ItemStr);
                    }
                    else if (AlgObjRec.Naam == " ")
                    {
                        // This is reached only when the DOT matched and the name is a single
                        // space. WaardeStr only adds the value, or its absence, to the message.
                        string WaardeStr;
                        if (EigRec.Waarde != null)
                            WaardeStr = " (waarde=[" + EigRec.Waarde + "])";
                        else
                            WaardeStr = " (zonder waarde)";
                        // A kenmerk or groepskenmerk with this name is an error whether or not the
                        // property has a value.
                        if (KlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Kenmerk)
                        {
                            AantError++;
                            DhDbLog.LogError("CADCODE_CADCCHRVW_SKIPDO11", DhDbLogSeverity.Fatal, AlgObjStr + " (kenmerk) met speciale naam heeft eigenschap " + ItemStr + WaardeStr);
                        }
                        else if (KlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.GroepsKenmerk)
                        {
                            AantError++;
                            DhDbLog.LogError("CADCODE_CADCCHRVW_SKIPDO12", DhDbLogSeverity.Fatal, AlgObjStr + " (groepskenmerk) met speciale naam heeft eigenschap " + ItemStr + WaardeStr);
                        }
                        else if (MagAlleenInKenmerkVullen)
                        {
                            // For a non-kenmerk object with this name, a kenmerk-only property is
                            // allowed as long as it is empty. Without MagAlleenInKenmerkVullen,
                            // the else branch logs an error whatever the value.
                            if (EigRec.Waarde != null)
                            {
                                AantError++;
                                DhDbLog.LogError("CADCODE_CADCCHRVW_SKIPDO2", DhDbLogSeverity.Fatal, AlgObjStr + " (non-kenmerk) met speciale naam heeft kenmerk-eigenschap " + ItemStr + " met waarde [" + EigRec.Waarde + "]");
                            }
                        }
                        else
                        {
                            AantError++;
                            DhDbLog.LogError("CADCODE_CADCCHRVW_SKIPDO3", DhDbLogSeverity.Fatal, AlgObjStr + " (non-(groeps)kenmerk) met speciale naam heeft non-kenmerk-eigenschap " + ItemStr + WaardeStr);
                        }
                    }
                    else if (AlgObjRec.Populariteit == 99)
                    {
                        // An object with Populariteit equal to 99 is an error whenever it carries
                        // the property. The value only chooses between the two message codes.
                        AantError++;
                        if (EigRec.Waarde != null)
                        {
                            DhDbLog.LogError("CADCODE_CADCCHRVW_POPXVAL", DhDbLogSeverity.Fatal, AlgObjStr + " met populariteit " + AlgObjRec.Populariteit.ToString() + " heeft eigenschap " + ItemStr + " (waarde=[" + EigRec.Waarde + "])");
                        }
                        else
                        {
                            DhDbLog.LogError("CADCODE_CADCCHRVW_POPXNOVAL", DhDbLogSeverity.Fatal, AlgObjStr + " met populariteit " + AlgObjRec.Populariteit.ToString() + " heeft eigenschap " + ItemStr + " (zonder waarde)");
                        }
                    }
                    else if ((!MagAlleenInKenmerkVullen) || DOTmatchKenmerk)
                    {
                        // This branch is reached when MagAlleenInKenmerkVullen is false or the
                        // object matched through the kenmerk DOT. A kenmerk-only spec whose object
                        // matched only CurDotEnum falls to the final branch instead.
                        bool NoSkip = true;
                        // The Hashtable indexer returns null for a missing key, so an object
                        // absent from MerkBijDos and one mapped to null both count as having no
                        // merk.
                        if ((MerkModusEnEenduidig) && ((string)MerkBijDos[AlgObjRec.Id] == null))
                        {
                            AantError++;
                            string AbstractoAlgObjStr = AlgObjRec.MaakAlgObjStrMetType();
                            if (EigRec.Waarde != null)
                            {
                                DhDbLog.LogError("CADCODE_CADCCHRVW_NOMERK1", DhDbLogSeverity.Fatal, AbstractoAlgObjStr + " zonder merk heeft toch eigenschap " + ItemStr + " (waarde=[" + EigRec.Waarde + "])");
                            }
                            else
                            {
                                DhDbLog.LogError("CADCODE_CADCCHRVW_NOMERK2", DhDbLogSeverity.Fatal, AbstractoAlgObjStr + " zonder merk heeft toch eigenschap " + ItemStr + " (zonder waarde)");
                            }
                            // Clearing NoSkip stops the missing-value check, so this branch logs
                            // at most one error per call.
                            NoSkip = false;
                        }
                        if (NoSkip && EigRec.Waarde == null)
                        {
                            // When the value is missing and AlsReceptDanLegeOfTeLangeCadCode is
                            // set, a method on the record is enough to pass. Otherwise a missing
                            // value is always an error.
                            if (AlsReceptDanLegeOfTeLangeCadCode)
                            {
                                if (!EigRec.HeeftMethode())
                                {
                                    AantError++;
                                    DhDbLog.LogError("CADCODE_CADCCHRVW_NORCPTVAL", DhDbLogSeverity.Fatal, AlgObjStr + " heeft eigenschap " + ItemStr + " zonder recept en zonder waarde");
                                }
                            }
                            else
                            {
                                AantError++;
                                DhDbLog.LogError("CADCODE_CADCCHRVW_NOVAL", DhDbLogSeverity.Fatal, AlgObjStr + " heeft eigenschap " + ItemStr + " maar zonder waarde");
                            }
                        }
                    }
                    else if(EigRec.Waarde != null)
                    {
                            // This case remains when the spec is kenmerk-only and the object
                            // matched only CurDotEnum. Such an object may carry the property empty
                            // but not with a value.
                            AantError++;
                            DhDbLog.LogError("CADCODE_CADCCHRVW_VALNOVAL", DhDbLogSeverity.Fatal, AlgObjStr + " heeft eigenschap " + ItemStr + " met waarde [" + EigRec.Waarde + "], mag geen waarde hebben");
                    }
                }
                else
                {
                    // Any object type other than item container or deelobject is reported here,
                    // with its type in the message.
                    AantError++;
                    DhDbLog.LogError("CADCODE_CADCCHRVW_AOTP", DhDbLogSeverity.Fatal, AlgObjStr + " van type " + AlgObjRec.AlgObjectType.ToString() + " heeft toch eigenschap " + ItemStr);
                }
            }

        }
    }
}
