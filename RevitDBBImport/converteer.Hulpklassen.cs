/*
 * Provides three helper classes nested in converteer: GatDefinitieInformatie reads width, height
 * and depth from a Revit bounding box, OmschrijvingMerkType splits a hyphen-separated text into
 * description, brand and type, and FamilyNameOpbouw builds and parses family names. In
 * OmschrijvingMerkType every setter cleans its own value and reruns ReOrder, which strips brand
 * and type text from the description, so the order in which the parts are set affects the result.
 * In FamilyNameOpbouw, HerbouwFamilyName reads the name parts through their properties, normalises
 * each one and joins them in the layout chosen by Structuur. The FamilyName setter works the other
 * way and derives the NLRS prefix and the description from a given name. Its code-mapping methods
 * translate between two-digit NL-SfB codes and underscore-prefixed category abbreviations.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#region namespaces

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DhGeometrie;
using DhGeometrieBewerkingen;
using ZenneZo;
using SM = System.Math;
using DhRevitDBBCommon.Family;
using Rv = Autodesk.Revit.DB;
using DhBerichtenService;
using DhRevitDBBCommon;
using DhObject;

#endregion

namespace RevitDBBImport
{
    public partial class converteer
    {
        #region GatDefinitieInformatie

        public partial class GatDefinitieInformatie
        {

            public enum ObjectTypering
            {
                Spouw,
                Buiten,
                Binnen,
                Element,

            }
            /// <summary>
            /// Source of every size and bound property below. It must be set before any of them is
            /// read, because each getter dereferences Min and Max and a null box throws
            /// NullReferenceException.
            /// </summary>
            public BoundingBoxXYZ afmeting { get; set; }
            public DhGePunt oorsprong { get; set; }

            /// <summary>
            /// Width is the extent along X. Math.Abs keeps it positive even when Min and Max are
            /// stored swapped, e.g. Min.X 1.5 and Max.X -0.5 give 2.0.
            /// </summary>
            public double breedte
            {
                get
                {
                    return Math.Abs(this.afmeting.Max.X - this.afmeting.Min.X);
                }
            }

            /// <summary>
            /// Height comes from the Z extent, not Y, so Z is taken as the vertical axis.
            /// </summary>
            public double hoogte
            {
                get
                {
                    return Math.Abs(this.afmeting.Max.Z - this.afmeting.Min.Z);
                }
            }

            /// <summary>
            /// Depth is the Y extent, so X, Z and Y map to width, height and depth in that order.
            /// </summary>
            public double diepte
            {
                get
                {
                    return Math.Abs(this.afmeting.Max.Y - this.afmeting.Min.Y);
                }
            }

            /// <summary>
            /// The raw X lower bound as stored in the box, without Math.Abs, so it can be negative;
            /// the same holds for the other bound properties below.
            /// </summary>
            public double bMin
            {
                get
                {
                    return this.afmeting.Min.X;
                }
            }

            public double bMax
            {
                get
                {
                    return this.afmeting.Max.X;
                }
            }

            public double hMax
            {
                get
                {
                    return this.afmeting.Max.Z;
                }
            }

            public double hMin
            {
                get
                {
                    return this.afmeting.Min.Z;
                }
            }

            public double dMax
            {
                get
                {
                    return this.afmeting.Max.Y;
                }
            }

            public double dMin
            {
                get
                {
                    return this.afmeting.Min.Y;
                }
            }
        }
        #endregion


        #region OmschrijvingMerkType

        /// <summary>
        /// Keeps a description, brand and type apart. Every setter cleans its own value and then
        /// calls ReOrder, so brand and type text does not stay inside the description.
        /// </summary>
        public class OmschrijvingMerkType
        {
            /// <summary>
            /// Resets the three parts but leaves m_OrgOmschrijving, so OrgOmschrijving still
            /// returns the last raw description after Clear.
            /// </summary>
            public void Clear()
            {
                m_Omschrijving = string.Empty;
                m_Merk = string.Empty;
                m_Type = string.Empty;
            }

            string m_Omschrijving = string.Empty;
            /// <summary>
            /// Raw value last given to the Omschrijving setter, kept before ReOrder rewrites
            /// m_Omschrijving.
            /// </summary>
            string m_OrgOmschrijving = string.Empty;
            string m_Merk = string.Empty;
            string m_Type = string.Empty;

            public string Samen
            {
                get
                {
                    // Joins the parts with ' - ' and trims only the outer ends, so empty parts
                    // leave separators behind: with all three empty the result is '-  -'.
                    string samen = (m_Omschrijving + " - " + m_Merk + " - " + m_Type).Trim();
                    // The joined text is then passed to
                    // ZenneZo.Utils.VerwijderVerbodenKaraktersExtended with '_' as its second
                    // argument.
                    samen = ZenneZo.Utils.VerwijderVerbodenKaraktersExtended(samen, '_');
                    return samen;
                }
            }

            /// <summary>
            /// Opschonen tem type
            /// Voorbeeld: "Kozijnzijde 1-delig Houtwijzer 22-76x148-794x2319"
            /// area: kozijnzijde, merk:1-delig, type 22- 76x148-794x2319 --> Veel te ingewikkeld
            /// Dit moet worden 22-76x148-794x2319
            /// </summary>
            private string ControleKoppelteken(string omschrijving, string kenmerk, string bron = "-", string doel = "_")
            {
                // Rewrites the bron separator to doel where it sits between a single digit or a
                // capital A to H and kenmerk. This keeps the hyphen split in SplitsUit from
                // breaking words such as '1-delig'.
                string oms = omschrijving;
                if (!string.IsNullOrEmpty(oms))
                {
                    if (oms.Contains(bron))
                    {
                        string tmpStr = "";
                        string repStr = "";
                        // Tries the digits 1 to 23 and stops at the first digit whose rewritten
                        // form is present after the replace, including a form that was already in
                        // the text. Only one digit is handled per call: 'x 1-delig 2-delig' with
                        // kenmerk 'delig' becomes 'x 1_delig 2-delig' at i=1. Because only the
                        // character directly before bron is matched, '12-delig' is caught at i=2
                        // and becomes '12_delig'.
                        for (int i = 1; i < 24; i++)
                        {
                            tmpStr = i.ToString() + bron + kenmerk;
                            repStr = i.ToString() + doel + kenmerk;
                            oms = oms.Replace(tmpStr, repStr);
                            if (oms.Contains(repStr))
                            {
                                break;
                            }
                        }
                        // The letter pass runs whatever the digit pass did, and it also stops at
                        // the first letter whose rewritten form appears, e.g. 'A-zijde' becomes
                        // 'A_zijde'.
                        string tmpLetter = "ABCDEFGH";
                        for (int i = 0; i < tmpLetter.Length; i++)
                        {
                            char str = tmpLetter[i];
                            tmpStr = str.ToString() + bron + kenmerk;
                            repStr = str.ToString() + doel + kenmerk;
                            oms = oms.Replace(tmpStr, repStr);
                            if (oms.Contains(repStr))
                            {
                                break;
                            }
                        }
                    }
                }
                return oms;
            }

            /// <summary>
            /// Applies ControleKoppelteken for 'delig', 'zijdig', 'zijde' and 'Code' in turn, each
            /// on the output of the previous call. Matching is case-sensitive, so a lowercase
            /// 'code' is left as is.
            /// </summary>
            public string RepareerOmschrijving(string oms, string bron = "-", string doel = "_")
            {
                string tmp_Oms = oms;
                tmp_Oms = ControleKoppelteken(tmp_Oms, "delig", bron, doel);
                tmp_Oms = ControleKoppelteken(tmp_Oms, "zijdig", bron, doel);
                tmp_Oms = ControleKoppelteken(tmp_Oms, "zijde", bron, doel);
                tmp_Oms = ControleKoppelteken(tmp_Oms, "Code", bron, doel);
                return tmp_Oms;
            }

            /// <summary>
            /// Splits a 'description - brand - type' text on hyphens after RepareerOmschrijving has
            /// protected the hyphens inside words. Omschrijving is assigned before Merk and Type,
            /// and each setter reruns ReOrder, so the final description has the brand and type text
            /// removed. Example: 'Deur - Zwart - T1' splits into 'Deur ', ' Zwart ' and ' T1',
            /// which the setters trim to 'Deur', 'Zwart' and 'T1'.
            /// </summary>
            public void SplitsUit(string omschrijving)
            {
                string oms = omschrijving;
                oms = RepareerOmschrijving(oms);
                // Every remaining hyphen splits, including any in the description, which is why
                // the repair runs first.
                string[] omsm = oms.Split('-');

                if (omsm.Count() >= 3)
                {
                    int i = 0;
                    // With more than three parts and a first part that does not end in a space,
                    // parts 0 and 1 are glued without the hyphen and brand and type shift one
                    // place. For example, 'A4-papier - M - T' gives Omschrijving 'A4papier '. If
                    // the first part does end in a space, Omschrijving is not assigned here and
                    // keeps its earlier value, while brand and type come from parts 1 and 2. Any
                    // parts after the type are dropped.
                    if (omsm.Count() > 3)
                    {
                        if(omsm[0].EndsWith(" ") == false)
                        { 
                            Omschrijving = omsm[0] + omsm[1];
                            i = 1;
                        }
                    }
                    else
                    {
                        Omschrijving = omsm[i];
                    }
                    Merk = omsm[i + 1];
                    Type = omsm[i + 2];
                }
                else
                {
                    // With fewer than three parts, the whole input becomes the description, not
                    // the repaired copy, and brand and type keep their earlier values.
                    Omschrijving = omschrijving;
                }
            }

            private string VerwijderWoord(string Tekst, string Woord)
            {
                // Removes every case-sensitive occurrence of Woord. The space step runs even when
                // Woord is absent, and one pass of Replace halves runs of spaces rather than
                // collapsing them: four spaces become two, and three become two.
                if (Tekst.IndexOf(Woord) >= 0)
                {
                    Tekst = Tekst.Replace(Woord, "");
                }
                Tekst = Tekst.Replace("  ", " ");
                return Tekst;
            }

            public string VerwijderVerbodenWoorden(string Tekst)
            {
                // Null or empty text comes back unchanged. After the character helper, the
                // parenthesised qualifiers are removed only when the text contains '(' at all, and
                // the result is then trimmed. The removals are case-sensitive.
                if (string.IsNullOrEmpty(Tekst))
                {
                    return Tekst;
                }
                Tekst = ZenneZo.Utils.VerwijderVerbodenKarakters(Tekst, '_');
                if (Tekst.Contains("("))
                {
                    Tekst = VerwijderWoord(Tekst, "(houtwijzer)");
                    Tekst = VerwijderWoord(Tekst, "(standaard)");
                    Tekst = VerwijderWoord(Tekst, "(herzaagmaat)");
                    Tekst = VerwijderWoord(Tekst, "(op aanvraag)");
                    Tekst = VerwijderWoord(Tekst, "(Overige handelsmaat)");
                    Tekst = VerwijderWoord(Tekst, "(Geen gangbare handelsmaat)");
                    Tekst = VerwijderWoord(Tekst, "(Aanvullende handelsmaat)");
                    Tekst = VerwijderWoord(Tekst, "(Geen handelsmaat)");
                    Tekst = VerwijderWoord(Tekst, "(Gangbare  handelsmaat)");
                    Tekst = Tekst.Trim();
                }
                return Tekst;
            }

            public string Opschonen(string Tekst)
            {
                if (string.IsNullOrEmpty(Tekst))
                {
                    return Tekst;
                }
                // The word list is ';'-separated and holds only 'rond'. Replace runs once, so
                // 'rond rond rond' becomes 'rond rond' rather than 'rond'. Matching is
                // case-sensitive, and null or empty text is returned unchanged.
                string woordenListStr = "rond";
                char chesp = ';';
                string[] woordenList = woordenListStr.Split(chesp);
                foreach (string s in woordenList)
                {
                    if (Tekst.Contains(s))
                    {
                        string d = s + " " + s;
                        if (Tekst.Contains(d))
                        {
                            Tekst = Tekst.Replace(d, s);
                        }
                    }
                }
                return Tekst;
            }


            /// <summary>
            /// Runs from every setter, so brand or type may still be empty here; the steps below
            /// skip their removal when the part is empty or absent from the description.
            /// </summary>
            public void ReOrder()
            {
                if (string.IsNullOrEmpty(m_Omschrijving))
                {
                    return;
                }
                m_Omschrijving = m_Omschrijving.Trim();
                //Verwijder enkele woorden uit de omschrijving, zoals zaagmaat etc
                m_Omschrijving = VerwijderVerbodenWoorden(m_Omschrijving);

                m_Omschrijving = Opschonen(m_Omschrijving);

                // Brand text is removed anywhere in the description, case-sensitively. If the
                // description was exactly the brand, it becomes empty and takes the type instead,
                // e.g. description 'Zwart', brand 'Zwart' and type 'T1' give 'T1'.
                if ((string.IsNullOrEmpty(Merk) == false) && (m_Omschrijving.Contains(Merk)))
                {
                    m_Omschrijving = m_Omschrijving.Replace(Merk, "");
                    m_Omschrijving = m_Omschrijving.Replace("  ", " ");
                    if (string.IsNullOrEmpty(m_Omschrijving))
                    {
                        m_Omschrijving = m_Type;
                    }
                }

                if ((string.IsNullOrEmpty(Type) == false) && (m_Omschrijving.Contains(Type)))
                {
                    // Type is only removed when the description is longer than the type, so a
                    // description that equals the type is kept instead of becoming empty.
                    if (m_Omschrijving.Length > Type.Length)
                    {
                        if (m_Type == m_Omschrijving)
                        {
                            if (m_Type.Contains(" - "))
                            {
                                int i = m_Type.LastIndexOf(" - ");
                                if (i < m_Type.Length - 4 && i > 1)
                                {
                                    m_Type = m_Type.Remove(0, i + 3);
                                }
                            }
                        }
                        // A trailing type plus 'mm' is removed together with its unit, e.g. 'plaat
                        // 18mm' with type '18' becomes 'plaat ' rather than 'plaat mm'. Otherwise
                        // every occurrence of the type is removed.
                        if (m_Omschrijving.EndsWith(m_Type + "mm"))
                        {
                            m_Omschrijving = m_Omschrijving.Replace(m_Type + "mm", "");
                        }
                        else
                        {
                            m_Omschrijving = m_Omschrijving.Replace(Type, "");
                        }
                        m_Omschrijving = m_Omschrijving.Replace("  ", " ");
                    }
                }

                // Strips trailing hyphens and spaces left by the removals, e.g. 'Deur -' becomes
                // 'Deur'. The loop stops on an empty string because EndsWith is then false.
                while ((m_Omschrijving.EndsWith("-")) || (m_Omschrijving.EndsWith(" ")))
                {
                    m_Omschrijving = m_Omschrijving.Remove(m_Omschrijving.Length - 1, 1);
                }
                m_Omschrijving = m_Omschrijving.Trim();
            }

            public string Omschrijving
            {
                get
                {
                    return m_Omschrijving;

                }
                // The raw value is kept in m_OrgOmschrijving before ReOrder rewrites
                // m_Omschrijving. A null value is stored as is, because ReOrder returns early on
                // null or empty.
                set
                {
                    m_OrgOmschrijving = value;
                    m_Omschrijving = value;

                    ReOrder();
                }
            }

            public string OrgOmschrijving
            {
                get
                {
                    return m_OrgOmschrijving;
                }
            }

            public string Merk
            {
                get
                {
                    return m_Merk;

                }
                // Trims and cleans the brand, then reruns ReOrder so it is stripped from a
                // description set earlier. A brand set before the description is still applied,
                // because the description setter also runs ReOrder. A null value throws
                // NullReferenceException at Trim.
                set
                {
                    m_Merk = value;
                    m_Merk = m_Merk.Trim();
                    m_Merk = VerwijderVerbodenWoorden(m_Merk);
                    ReOrder();
                }
            }

            public string Type
            {
                get
                {
                    return m_Type;

                }
                // Works like Merk, but also collapses a doubled 'rond' through Opschonen before
                // ReOrder. A null value likewise throws at Trim.
                set
                {
                    m_Type = value;
                    m_Type = m_Type.Trim();
                    m_Type = VerwijderVerbodenWoorden(m_Type);
                    m_Type = Opschonen(m_Type);
                    ReOrder();


                }
            }
        }
        #endregion
        #region FamilyNameOpbouw

        public partial class FamilyNameOpbouw
        {
            /// <summary>
            /// Cached result of IsSystemFamily, valid for the abbreviation held in
            /// m_FamilyCategoryAfkoring.
            /// </summary>
            bool m_IsSystemFamily;

            /// <summary>
            /// Flags for the -WPB, -SH and -AV suffixes that HerbouwFamilyName appends;
            /// WorkplaneBased is recomputed there on the lowercase path.
            /// </summary>
            bool m_WorkplaneBased;
            bool m_Shared;
            bool m_AlwaysVertical;

            /// <summary>
            /// Selects the layout HerbouwFamilyName produces. NLRS and NLRSen give the
            /// underscore-joined form, NlSfb and BCB give plain concatenations, and any other value
            /// leaves the name unchanged.
            /// </summary>
            public StructuurStandaard Structuur
            {
                get
                {
                    return m_Structuur;
                }
                set
                {
                    m_Structuur = value;
                }
            }

            /// <summary>
            /// From NLRS version V3_2 on, ControleerFamilyCategory splits a hosted-placement code
            /// off TAG categories.
            /// </summary>
            public ZenneZo.Utils.NLRSVersie NlrsVersie
            {
                get
                {
                    return m_NlrsVersie;
                }
                set
                {
                    m_NlrsVersie = value;
                }
            }

            /// <summary>
            /// Indien vlaggetje true is, wordt alles geanalyseerd
            /// </summary>
            public bool Analyseer
            {
                get
                {
                    return m_Analyseer;
                }
                set
                {
                    m_Analyseer = value;
                }
            }

            /// <summary>
            /// Normalises a category so it starts with '_'. From V3_2, a TAG category with a hyphen
            /// loses everything from the first hyphen, and that part is stored in HostedWijzeCode
            /// with the hyphen kept: 'TAG-WA' gives category '_TAG' and code '-WA'. Any category
            /// that starts with '_TAG_' is cut to '_TAG'. Null or empty input is returned
            /// unchanged, and an already normalised value passes through unchanged.
            /// </summary>
            private string ControleerFamilyCategory(string famCat)
            {
                if (string.IsNullOrEmpty(famCat) == false)
                {
                    if (NlrsVersie >= ZenneZo.Utils.NLRSVersie.V3_2)
                    {
                        if (famCat.StartsWith("TAG-") || famCat.StartsWith("_TAG-"))
                        {
                            int i = famCat.IndexOf("-");
                            if (i > 0)
                            {
                                string tmpHostedCode = famCat;
                                famCat = famCat.Remove(i);
                                tmpHostedCode = tmpHostedCode.Remove(0, i);
                                HostedWijzeCode = tmpHostedCode;
                            }
                        }
                    }
                    if (famCat.StartsWith("_")==false)
                    {
                        famCat = "_" + famCat;
                    }
                    if (famCat.StartsWith("_TAG_"))
                    {
                        famCat = "_TAG";
                    }
                }
                return famCat;
            }

            public string FamilyCategory
            {
                get
                {
                    // The value is normalised again on every read, so a value written straight
                    // into m_FamilyCategory is still returned in normal form.
                    m_FamilyCategory = ControleerFamilyCategory(m_FamilyCategory);
                    return m_FamilyCategory;
                }
                set
                {
                    // The raw value goes to FamilyCategoryEx before normalisation, so
                    // FamilyCategoryEx keeps e.g. 'TAG-WA' while FamilyCategory returns '_TAG'.
                    FamilyCategoryEx = value;
                    m_FamilyCategory = value;

                    m_FamilyCategory = ControleerFamilyCategory(m_FamilyCategory);
                }
            }

            public string FamilyCategoryEx
            {
                get
                {
                    return m_FamilyCategoryEx;
                }
                set
                {
                    m_FamilyCategoryEx = value;
                }
            }

            /// <summary>
            /// Strips every underscore from the category and checks the result exactly against the
            /// list of system-family abbreviations. For example, '_WA' gives 'WA', which matches,
            /// while '_WIN' gives 'WIN', which does not. The result is cached with the abbreviation
            /// as key, so the list is searched again only when the category changes. An empty
            /// category gives false without touching the cache.
            /// </summary>
            private bool IsSystemFamily()
            {
                string tmp = FamilyCategory;
                if (string.IsNullOrEmpty(tmp))
                {
                    return false;
                }
                tmp = tmp.Replace("_", "");
                if (string.IsNullOrEmpty(m_FamilyCategoryAfkoring) == false)
                {
                    if (m_FamilyCategoryAfkoring == tmp)
                    {
                        return m_IsSystemFamily;
                    }
                }

                string LijstMetSystemFamilies = "CEI,FL,TO,CWA,WA,WAS,WAR,RO,ROG,ROF,ROS,RA,RAS,RAI,RAB,STR,STRP,STRL,STRR,STWA,SBS,PR,LVL,GRD,GG";
                string[] Lijst = LijstMetSystemFamilies.Split(',');
                bool issystemfamily = false;
                foreach (string s in Lijst)
                {
                    if (tmp == s)
                    {
                        issystemfamily = true;
                        break;
                    }
                }
                m_FamilyCategoryAfkoring = tmp;
                m_IsSystemFamily = issystemfamily;
                return issystemfamily;
            }

            /// <summary>
            /// Maps a two-digit NL-SfB code to a category abbreviation with a leading '_', e.g.
            /// '31' gives '_WIN' and '32' gives '_DO'. The comparison is an exact string match, so
            /// '3' or '031' fall through to '_GM'. So does '28' with any placement action other
            /// than the two generic ones. Null or empty input returns an empty string.
            /// </summary>
            public string GetCatCodeFromNlSfb(string NlSfb, DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie plaatsingsactie)
            {
                string s = string.Empty;
                if (string.IsNullOrEmpty(NlSfb) == false)
                {
                    if ("13" == NlSfb)
                    {
                        s = "_SF";
                    }
                    else if ("16" == NlSfb)
                    {
                        s = "_SF";
                    }
                    else if ("17" == NlSfb)
                    {
                        s = "_SFO";
                    }
                    else if ("21" == NlSfb)
                    {
                        s = "_WA";
                    }
                    else if ("22" == NlSfb)
                    {
                        s = "_WA";
                    }
                    else if ("23" == NlSfb)
                    {
                        s = "_FL";
                    }
                    else if ("24" == NlSfb)
                    {
                        s = "_STR";
                    }
                    else if ("27" == NlSfb)
                    {
                        s = "_RO";
                    }
                    else if ("28" == NlSfb && plaatsingsactie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.GenerieksPlaatsing)
                    {
                        s = "_SF";
                    }
                    else if ("28" == NlSfb && plaatsingsactie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.GenerieksKozijnPlaatsing)
                    {
                        s = "_SCO";
                    }
                    else if ("31" == NlSfb)
                    {
                        s = "_WIN";
                    }
                    else if ("32" == NlSfb)
                    {
                        s = "_DO";
                    }
                    else if ("37" == NlSfb)
                    {
                        s = "_WIN";
                    }
                    else if ("43" == NlSfb)
                    {
                        s = "_FL";
                    }
                    else if ("45" == NlSfb)
                    {
                        s = "_CEI";
                    }
                    else if ("47" == NlSfb)
                    {
                        s = "_RO";
                    }
                    else if ("61" == NlSfb)
                    {
                        s = "_EF";
                    }
                    else if ("62" == NlSfb)
                    {
                        s = "_EF";
                    }
                    else if ("63" == NlSfb)
                    {
                        s = "_EF";
                    }
                    else if ("64" == NlSfb)
                    {
                        s = "_EF";
                    }
                    else if ("65" == NlSfb)
                    {
                        s = "_FAD";
                    }
                    else if ("73" == NlSfb)
                    {
                        s = "_CASE";
                    }
                    else if ("74" == NlSfb)
                    {
                        s = "_PF";
                    }
                    else if ("82" == NlSfb)
                    {
                        s = "_FU";
                    }
                    else if ("86" == NlSfb)
                    {
                        s = "_FU";
                    }
                    else
                    {
                        s = "_GM";
                    }
                }
                return s;
            }

            /// <summary>
            /// Maps in the reverse direction. All underscores are removed and one is put in front,
            /// so 'WA', '_WA' and '__WA' all match '_WA'. It is not the exact inverse of
            /// GetCatCodeFromNlSfb: '_DO' maps to '30', although '32' maps to '_DO'. A null CatCode
            /// throws NullReferenceException at IndexOf.
            /// </summary>
            public string GetNlSfbFromCatCode(string CatCode)
            {
                string s = string.Empty;
                while (CatCode.IndexOf("_")>=0)
                {
                    CatCode = CatCode.Remove(CatCode.IndexOf("_"), 1);
                }
                CatCode = "_" + CatCode;

                if (string.IsNullOrEmpty(CatCode) == false)
                {
                    if (CatCode == "_SF")
                    {
                        s = "13";
                    }
                    else if (CatCode == "_SFO")
                    {
                        s = "17";
                    }
                    else if (CatCode == "_WA")
                    {
                        s = "21";
                    }
                    else if (CatCode == "_STWA")
                    {
                        s = "21";
                    }
                    else if (CatCode == "_WAS")
                    {
                        s = "41";
                    }
                    else if (CatCode == "_FL")
                    {
                        s = "23";
                    }
                    else if (CatCode == "_STR")
                    {
                        s = "24";
                    }
                    else if (CatCode == "_RA")
                    {
                        s = "24";
                    }
                    else if (CatCode == "_RO")
                    {
                        s = "27";
                    }
                    else if (CatCode == "_ROG")
                    {
                        s = "52";
                    }
                    else if (CatCode == "_ROF")
                    {
                        s = "47";
                    }
                    else if (CatCode == "_ROS")
                    {
                        s = "47";
                    }
                    else if (CatCode == "_SCO")
                    {
                        s = "28";
                    }
                    else if (CatCode == "_SBS")
                    {
                        s = "28";
                    }
                    else if (CatCode == "_WIN")
                    {
                        s = "30";
                    }
                    else if (CatCode == "_DO")
                    {
                        s = "30";
                    }
                    else if (CatCode == "_CW")
                    {
                        s = "30";
                    }
                    else if (CatCode == "_CWP")
                    {
                        s = "30";
                    }
                    else if (CatCode == "_CWM")
                    {
                        s = "30";
                    }
                    else if (CatCode == "_RAI")
                    {
                        s = "34";
                    }
                    else if (CatCode == "_RAS")
                    {
                        s = "34";
                    }
                    else if (CatCode == "_CEI")
                    {
                        s = "45";
                    }
                    else if (CatCode == "_PI")
                    {
                        s = "52";
                    }
                    else if (CatCode == "_EE")
                    {
                        s = "61";
                    }
                    else if (CatCode == "_EF")
                    {
                        s = "63";
                    }
                    else if (CatCode == "_FAD")
                    {
                        s = "65";
                    }
                    else if (CatCode == "_CASE")
                    {
                        s = "73";
                    }
                    else if (CatCode == "_PF")
                    {
                        s = "74";
                    }
                    else if (CatCode == "_FU")
                    {
                        s = "82";
                    }
                    else if (CatCode == "_FUS")
                    {
                        s = "86";
                    }
                    else if (CatCode == "_SI")
                    {
                        s = "90";
                    }
                    else if (CatCode == "_PL")
                    {
                        s = "90";
                    }
                    else if (CatCode == "_EN")
                    {
                        s = "90";
                    }
                    else if (CatCode.Contains("_TAG"))
                    {
                        s = "00";
                    }
                    else if (CatCode.Contains("_LAB"))
                    {
                        s = "00";
                    }
                    else if (CatCode.Contains("_DI"))
                    {
                        s = "00";
                    }
                    else if (CatCode.Contains("_GA"))
                    {
                        s = "00";
                    }
                    else if (CatCode.Contains("_PR"))
                    {
                        s = "00";
                    }
                    else if (CatCode.Contains("_LVL"))
                    {
                        s = "00";
                    }
                    else if (CatCode.Contains("_GR"))
                    {
                        s = "00";
                    }
                    else if (CatCode.Contains("_GG"))
                    {
                        s = "00";
                    }
                    else if (CatCode.Equals("_TB"))
                    {
                        s = "00";
                    }
                    else if (CatCode.Equals("_GM"))
                    {
                        s = "01";
                    }
                    else
                    {
                        s = "01";
                    }
                }
                return s;
            }

            /// <summary>
            /// Looks up the abbreviation for the Revit category name and stores it in CategoryCode
            /// even when the lookup returns empty, then maps it to NL-SfB. A null category returns
            /// an empty string and leaves CategoryCode unchanged.
            /// </summary>
            public string GetNlSfbFromCategory(Autodesk.Revit.DB.Category famCat)
            {
                string s = string.Empty;
                if (famCat == null)
                {
                    return s;
                }
                CategoryCode = CategorieMappingProvider.GeefCategorieNLRSAfkorting(famCat.Name);
                if (string.IsNullOrEmpty(CategoryCode) == false)
                {
                    s = GetNlSfbFromCatCode(CategoryCode);
                }
                return s;
            }

            /// <summary>
            /// Unlike the Category overload, this one overwrites CategoryCode only when the lookup
            /// finds an abbreviation, so an unknown name keeps the previous code.
            /// </summary>
            public string GetNlSfbFromCategory(string famCatName)
            {
                string s = string.Empty;
                if (string.IsNullOrEmpty(famCatName))
                {
                    return s;
                }
                string tmp = CategorieMappingProvider.GeefCategorieNLRSAfkorting(famCatName);
                if (string.IsNullOrEmpty(tmp) == false)
                {
                    CategoryCode = tmp;
                }
                if (string.IsNullOrEmpty(tmp) == false)
                {
                    s = GetNlSfbFromCatCode(tmp);
                }
                return s;
            }

            /// <summary>
            /// Storing a name also derives parts from it. The NLRS prefix comes from IsNLRS and
            /// IsNLRSen, with IsNLRSen winning when both hold, and Omschrijving is set from
            /// FamilyCaptionTrim.
            /// </summary>
            public string FamilyName
            {
                get
                {
                    return m_FamilyName;
                }
                set
                {
                    m_FamilyName = value;
                    m_FamilyName = ZenneZo.Utils.VerwijderVerbodenKaraktersExtended(m_FamilyName, '_');
                    NLRS = string.Empty;
                    if (IsNLRS)
                    {
                        NLRS = "NLRS_";
                    }
                    if (IsNLRSen)
                    {
                        NLRS = "NLRSen_";
                    }
                    //Alvast gebruiken!
                    _ = NLRS;
                    if (IsNLRS || IsNLRSen)
                    {
                        // A name that starts with 'NLRS_C_' gets the shorter 'NLRS_' prefix; once
                        // that start is found, Replace affects every occurrence in the name.
                        if(m_FamilyName.IndexOf("NLRS_C_") == 0)
                        {
                            m_FamilyName = m_FamilyName.Replace("NLRS_C_", "NLRS_");
                        }
                    }
                    // The getters are read in this order and each result overwrites ag, so ag
                    // holds the Fabrikant value when it is passed to CategoryKanHostedZijn below.
                    string ag = NlSfbCode;
                    ag = ContentDistributor;
                    ag = CategoryCode;
                    ag = Fabrikant;
                    string omsinbestand = FamilyCaptionTrim;
                    // When that check fails and the caption starts with 'UN_', the prefix is cut
                    // and the trimmed rest becomes the description, e.g. 'UN_ kast' gives 'kast'.
                    // If nothing is left, the full caption is used instead.
                    if (!CategoryKanHostedZijn(DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.GenerieksMeubilairEnInrichting, ag))
                    {
                        ag = omsinbestand;
                        if (string.IsNullOrEmpty(ag) == false)
                        {
                            if (ag.StartsWith("UN_"))
                            {
                                ag = ag.Remove(0, 3);
                                ag = ag.Trim();
                                if (ag != omsinbestand)
                                {
                                    if(string.IsNullOrEmpty(ag) == false)
                                    {
                                        Omschrijving = ag;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    Omschrijving = omsinbestand;
                }

            }

            /// <summary>
            /// Resets the name parts for reuse: analysis is switched back on, hosted placement
            /// returns to VlakOfLineair and the content distributor to
            /// converteer.ContentDistributor. Structuur, the category, the NLRS prefix and the
            /// placement flags are not reset.
            /// </summary>
            public void Clear()
            {
                Analyseer = true;
                m_FamilyName = string.Empty;
                m_HostedWijzeCode = string.Empty;
                m_HostedWijze = DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.VlakOfLineair;
                m_Omschrijving = string.Empty;
                m_HashCode = string.Empty;
                m_NlSfbCode = string.Empty;
                m_Fabrikant = string.Empty;
                m_ContentDistributor = converteer.ContentDistributor;
                m_OmschrijvingZonderHoofdletters = true;
            }

            /// <summary>
            /// Runs Clear and also switches both hash-code flags back on.
            /// </summary>
            public void ClearAndReset()
            {
                Clear();
                m_KanHashCodeHebben = true;
                m_KanHashCodeHebbenDetect = true;
            }

            /// <summary>
            /// Only checks that a name is set; the other parts may still be empty.
            /// </summary>
            public bool Ok()
            {
                if (string.IsNullOrEmpty(m_FamilyName))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Reads element.Name, so a null element throws NullReferenceException.
            /// </summary>
            public static string NLSfBFromElement(Element element)
            {
                return NLSfBFromElement(element.Name);
            }

            /// <summary>
            /// Finds the NL-SfB code inside a name that, once lowercased, has at least four
            /// characters and its first '_' after index 1. The first underscore-separated part that
            /// does not start with 'nlrs' and parses as an integer is used, padded to two digits:
            /// 'NLRS_21_WA_wand' gives '21' and 'nlrs_5_x' gives '05'. If no part parses and the
            /// name starts with 'nlrs' followed by '--' or 'xx', the result is '00'. Otherwise the
            /// result is empty.
            /// </summary>
            public static string NLSfBFromElement(string name)
            {
                string NLSfBCode = string.Empty;
                name = name.ToLower();
                if (name.Length > 3 && name.IndexOf('_') > 1)
                {
                    string[] onderdelenNaam = name.Split('_');
                    // Because the name contains '_', the split always yields at least two parts.
                    // This is therefore true whenever it is reached, and onderdelenNaam[1] below
                    // exists.
                    bool systemFamily = onderdelenNaam.Count() > 1;
                    if (systemFamily)
                    {
                        foreach (string str in onderdelenNaam)
                        {
                            if (string.IsNullOrEmpty(str) == false)
                            {
                                if (str.StartsWith("nlrs") == false)
                                {
                                    int n;
                                    if (int.TryParse(str, out n))
                                    {
                                        NLSfBCode = n.ToString();
                                        if (n < 10)
                                        {
                                            NLSfBCode = "0" + NLSfBCode;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(NLSfBCode) && systemFamily)
                    {
                        if (onderdelenNaam[0].StartsWith("nlrs"))
                        {
                            if (onderdelenNaam[1] == "--" || onderdelenNaam[1] == "xx")
                            {
                                NLSfBCode = "00";
                            }
                        }
                    }
                }
                return NLSfBCode;

            }

            /// <summary>
            /// Translates an NL-SfB layer code that contains letters to its NLRS code; purely
            /// numeric codes such as '21' come back unchanged. The code is trimmed and uppercased
            /// and, when longer than two characters, cut at the first '.'. So 'yf.1' becomes 'YF'
            /// and maps to '65'. An unmatched code returns the original input, untrimmed.
            /// </summary>
            public static string NLSfBDhLagenToNLRS(string NLSfBCode)
            {
                string tmp = NLSfBCode;
                if (string.IsNullOrEmpty(NLSfBCode) == false)
                {
                    string NLSfBCodeLow = NLSfBCode;
                    NLSfBCodeLow = NLSfBCodeLow.Trim();
                    NLSfBCodeLow = NLSfBCodeLow.ToUpper();
                    if (NLSfBCodeLow != NLSfBCodeLow.ToLower())
                    {
                        if (NLSfBCodeLow.Length > 2)
                        {
                            int ipunt = NLSfBCodeLow.IndexOf(".");
                            if (ipunt > 0)
                            {
                                NLSfBCodeLow = NLSfBCodeLow.Remove(ipunt);
                            }
                        }
                        // The two lists are parallel: the n-th entry of Obst maps to the n-th
                        // entry of Nlrs, so both must keep the same length and order.
                        string Obst = "EB;EC;YF;YG;YH;YK;BZ;DE;DG;DH;ZA";
                        string Nlrs = "04;04;65;00;00;00;05;00;00;00;04";
                        string[] Obsta = Obst.Split(';');
                        string[] Nlrsa = Nlrs.Split(';');
                        int i = 0;
                        foreach (string s in Obsta)
                        {
                            if (s == NLSfBCodeLow)
                            {
                                tmp = Nlrsa[i];
                                break;
                            }
                            i++;
                        }
                    }
                }

                return tmp;
            }

            /// <summary>
            /// When true, HerbouwFamilyName lowercases the description in NLRS names, except for a
            /// suffix and for words holding one of the HoofdletterCodesInOmschrijving codes.
            /// </summary>
            public bool OmschrijvingZonderHoofdletters
            {
                get
                {
                    return m_OmschrijvingZonderHoofdletters;
                }
                set
                {
                    m_OmschrijvingZonderHoofdletters = value;
                }
            }

            /// <summary>
            /// Built lazily and rebuilt whenever the list is null or empty, so the getter never
            /// returns an empty list.
            /// </summary>
            private List<string> HoofdletterCodesInOmschrijving
            {
                get
                {
                    if (m_HoofdletterCodesInOmschrijving == null || m_HoofdletterCodesInOmschrijving.Count == 0)
                    {
                        m_HoofdletterCodesInOmschrijving = new List<string>() { "SOLRADEX", "BCB", "APP", "PIR", "PUR", "PVC", "PE", "Rc", "L-prof", "H-prof", "U-prof" };
                    }
                    return m_HoofdletterCodesInOmschrijving;
                }
            }

            /// <summary>
            /// Takes the original description and its lowercased form, and restores word by word
            /// each original word that contains one of the codes. Words are split on single spaces
            /// and only replaced when both texts have the same number of words and more than one.
            /// For example, 'Plaat PIR 60' and 'plaat pir 60' give 'plaat PIR 60', while a lone
            /// 'PIR' stays 'pir'. Each code works on the result of the previous one, and the match
            /// is case-sensitive.
            /// </summary>
            private string ReplaceHoofdletterCodesInOmschrijving(string omsorg, string omsnew)
            {
                string retOms = string.Empty;
                List<string> codes = HoofdletterCodesInOmschrijving;
                omsorg=omsorg.Trim();
                string[] tmpors = omsorg.Split(' ');
                
                if (codes != null && codes.Count > 0)
                {
                    foreach (string s in codes)
                    {
                        if (omsorg.Contains(s))
                        {
                            omsnew = omsnew.Trim();
                            retOms = string.Empty;
                            string[] tmpnws = omsnew.Split(' ');
                            if (omsorg != null && tmpors.Count() > 1 && tmpors.Count() == tmpnws.Count())
                            {
                                //per element toetsen of de code moet worden gereplaced, in andere gevallen is de omschrijving in orginele vorm
                                int i = 0;
                                foreach (string st in tmpors)
                                {
                                    if (st.Contains(s))
                                    {
                                        retOms = retOms + " " + st;
                                    }
                                    else
                                    {
                                        retOms = retOms + " " + tmpnws[i];
                                    }
                                    i++;
                                }
                                omsnew=retOms;
                            }
                        }

                        retOms = omsnew;
                        retOms = retOms.Trim();
                    }
                }
                else
                {
                    retOms = omsnew;
                }
                
                return retOms;
            }

            /// <summary>
            /// Rebuilds m_FamilyName from the current parts and returns it. The description is
            /// cleaned of the manufacturer and the hash code and written back through Omschrijving.
            /// In the NLRS layouts it is then lowercased and joined to the other parts with
            /// underscores, while the NlSfb and BCB layouts just concatenate.
            /// </summary>
            public string HerbouwFamilyName(bool FabrikantCodeStrikt=false, bool VerwijderFabrikantUitOmschrijving=true)
            {
                bool dykp = Analyseer;
                string hc = HashCode;
                if (string.IsNullOrEmpty(hc) == false)
                {
                    hc = " " + hc;
                }
                // HostedWijzeCode and ContentDistributor are read with Analyseer forced to true,
                // and the earlier value is restored right after.
                Analyseer = true;
                string hw = HostedWijzeCode;
                _ = ContentDistributor;
                Analyseer = dykp;
                string oms = Omschrijving;
                string fb = Fabrikant;
                if (Structuur == StructuurStandaard.NLRS || Structuur == StructuurStandaard.NLRSen)
                {
                    // In the NLRS layouts an empty manufacturer becomes '_gen', which is stored
                    // through Fabrikant as well.
                    if (string.IsNullOrEmpty(fb))
                    {
                        Fabrikant = "_gen";
                        fb = Fabrikant;
                    }
                    
                    // The manufacturer without its first character is removed from the description
                    // both as written and in upper case, and underscores then become spaces. For
                    // example, manufacturer '_abc' removes 'abc' and 'ABC'. Omschrijving is
                    // written and read back, so the later steps use what the property returns.
                    if (VerwijderFabrikantUitOmschrijving && string.IsNullOrEmpty(fb) == false && (fb != "_gen") && fb.Length > 1)
                    {
                            string fb2 = fb.Remove(0, 1);
                            string fb3 = fb2.ToUpper();
                            //Ivm kozijn/hanggoot houtiwzer
                            oms = oms.Replace(fb2, string.Empty);
                            oms = oms.Replace(fb3, string.Empty);
                            oms = oms.Replace("_", " ");
                            oms = oms.Replace("  ", " ");
                            oms = oms.Trim();
                            Omschrijving = oms;
                            oms = Omschrijving;
                    }
                }
                //Verwijderen hashcode in omschrijving
                if (string.IsNullOrEmpty(hc) == false && string.IsNullOrEmpty(oms)==false && hc.Length > 1)
                {
                    oms = oms.Replace(hc, string.Empty);
                    oms = oms.Trim();
                    Omschrijving = oms;
                    oms = Omschrijving;
                }

                if (Structuur == StructuurStandaard.NLRS || Structuur == StructuurStandaard.NLRSen)
                {
                    string nlrs = NLRS;
                    string nlsfb = NlSfbCode;
                    string cat = FamilyCategory;
                    string cd = ContentDistributor;
                    string tcc = TypeCatalogCode;
                    if (OmschrijvingZonderHoofdletters)
                    {
                        // hascode is true when HashCode is empty, so the -WPB, -SH and -AV
                        // suffixes are only appended to names without a hash code.
                        bool hascode = string.IsNullOrEmpty(HashCode);
                        // WorkplaneBased is recomputed from an '_WPB_' marker in the current name
                        // or from an OpWerkvlak placement. Reading HostedWijze can itself rebuild
                        // the name while it is still Onbekend.
                        WorkplaneBased = m_FamilyName.Contains("_WPB_");
                        if (!WorkplaneBased)
                        {
                            WorkplaneBased = (this.HostedWijze == DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.OpWerkvlak);
                        }
                        string tmpOmschrijving = oms;
                        string orgOmschrijving = oms;
                        string tmpOmsLow = tmpOmschrijving.ToLower();
                        // Only one suffix is used. -wpb is looked for first, and -sh and -av are
                        // tried only while nothing has been found. A suffix already in the text
                        // counts even when its flag is off.
                        int il = tmpOmsLow.IndexOf("-wpb");
                        if (il<0 && WorkplaneBased)
                        {
                            if (hascode)
                            {
                                tmpOmschrijving += "-WPB";
                                tmpOmsLow = tmpOmschrijving.ToLower();
                            }
                            il = tmpOmsLow.IndexOf("-wpb");
                        }
                        if (il < 0)
                        {
                            il = tmpOmsLow.IndexOf("-sh");
                            if (il < 0 && Shared)
                            {
                                if (hascode)
                                {
                                    tmpOmschrijving += "-SH";
                                    tmpOmsLow = tmpOmschrijving.ToLower();
                                    il = tmpOmsLow.IndexOf("-sh");
                                }
                            }
                        }
                        if (il < 0)
                        {
                            il = tmpOmsLow.IndexOf("-av");
                            if (il < 0 && AlwaysVertical)
                            {
                                if (hascode)
                                {
                                    tmpOmschrijving += "-AV";
                                    tmpOmsLow = tmpOmschrijving.ToLower();
                                    il = tmpOmsLow.IndexOf("-av");
                                }
                            }
                        }

                        // Text from the suffix onward is uppercased and the rest lowercased, e.g.
                        // 'Kast-wpb' gives 'kast-WPB'. With no suffix, or a suffix at index 0, the
                        // whole text is lowercased. Suffixes are attached without a space, so the
                        // word counts stay equal for ReplaceHoofdletterCodesInOmschrijving.
                        if (il > 0 && il < tmpOmschrijving.Length)
                        {
                            string tmpNwOms = tmpOmschrijving.Remove(0, il);
                            tmpNwOms = tmpNwOms.ToUpper();
                            tmpOmsLow = tmpOmsLow.Remove(il);
                            tmpOmschrijving = tmpOmsLow + tmpNwOms;
                        }
                        else
                        {
                            tmpOmschrijving = tmpOmschrijving.ToLower();
                        }
                        oms = ReplaceHoofdletterCodesInOmschrijving(orgOmschrijving, tmpOmschrijving);

                    }
                    // codes of abbreviations may not contain underscores
                    nlrs = nlrs.Replace("_", "");
                    // The NL-SfB part is trimmed and cut to two characters, so '21.1' becomes
                    // '21'.
                    nlsfb = nlsfb.Replace("_", "");
                    nlsfb = nlsfb.Trim();
                    if(nlsfb.Length>2)
                    {
                        nlsfb = nlsfb.Remove(2);
                    }
                    cat = cat.Replace("_", "");
                    hw = hw.Replace("_", "");
                    hc = hc.Replace("_", "");
                    fb = fb.Replace("_", "");

                    // A non-empty code from GetFabrikantCode replaces the manufacturer text.
                    string nfb = GetFabrikantCode(fb, FabrikantCodeStrikt);
                    if (string.IsNullOrEmpty(nfb)==false)
                    {
                        if (!nfb.Equals(fb))
                        {
                            fb = nfb;
                        }
                    }

                    nlrs = nlrs.Replace("_", "");
                    cd = cd.Replace("_", "");
                    //beetje fatsoenlijke named en structuur.
                    if (string.IsNullOrEmpty(tcc))
                    {
                        // Without a type catalog code, system families leave out the
                        // hosted-placement code. Take nlrs 'NLRS', nlsfb '21', cat 'WA', oms
                        // 'binnenwand', no hash code, fb 'gen' and an empty distributor: this
                        // gives 'NLRS_21_WA_binnenwand_gen_', which is trimmed below to
                        // 'NLRS_21_WA_binnenwand_gen'. The hash code follows the description after
                        // its space, not after an underscore.
                        this.m_FamilyName = (IsSystemFamily()) ? string.Format("{0}_{1}_{2}_{3}{4}_{5}_{6}", nlrs, nlsfb, cat, oms, hc, fb, cd) : string.Format("{0}_{1}_{2}_{3}_{4}{5}_{6}_{7}", nlrs, nlsfb, cat, hw, oms, hc, fb, cd);
                    }
                    else
                    {
                        // With a type catalog code, the hosted-placement code and that code both
                        // sit between the category and the description, for system families too.
                        this.m_FamilyName = string.Format("{0}_{1}_{2}_{3}_{4}_{5}{6}_{7}_{8}", nlrs, nlsfb, cat, hw, tcc, oms, hc, fb, cd);
                    }

                    // control FamilyName
                    while (string.IsNullOrEmpty(m_FamilyName) == false && m_FamilyName.EndsWith("_"))
                    {
                        m_FamilyName = m_FamilyName.Remove(m_FamilyName.Length - 1);
                    }
                }
                else if (Structuur == StructuurStandaard.NlSfb)
                {
                    // In the NlSfb layout, code, description and hash code are concatenated
                    // without separators.
                    this.m_FamilyName = NlSfbCode + Omschrijving + hc;
                }
                else if (Structuur == StructuurStandaard.BCB)
                {
                    this.m_FamilyName = Omschrijving + hc;
                }

                return m_FamilyName;
            }

            /// <summary>
            /// Copies only when the source has a non-empty name and returns whether it did;
            /// otherwise nothing changes. An Undefined structure becomes NLRS. The FamilyName
            /// setter derives NLRS and Omschrijving from the name, and both are then overwritten
            /// with the source's own values. FamilyCategory is normalised again as it is set.
            /// </summary>
            public bool CopyFrom(FamilyNameOpbouw bron)
            {
                bool ret = false;
                if (bron != null && string.IsNullOrEmpty(bron.FamilyName) == false)
                {
                    Structuur = bron.Structuur;
                    if (this.Structuur == StructuurStandaard.Undefined)
                    {
                        this.Structuur = StructuurStandaard.NLRS;
                    }
                    KanHashCodeHebben = bron.KanHashCodeHebben;
                    HostedWijze = bron.HostedWijze;
                    this.HostedWijzeCode = bron.HostedWijzeCode;
                    Analyseer = bron.Analyseer;
                    FamilyName = bron.FamilyName;
                    NLRS = bron.NLRS;
                    NlSfbCode = bron.NlSfbCode;
                    FamilyCategory = bron.FamilyCategory;
                    Omschrijving = bron.Omschrijving;
                    HashCode = bron.HashCode;
                    Fabrikant = bron.Fabrikant;
                    ContentDistributor = bron.ContentDistributor;
                    ret = true;
                }
                return ret;
            }

            /// <summary>
            /// Returns the stored name trimmed; a null name throws NullReferenceException.
            /// </summary>
            public string FamilyCaption
            {
                get
                {
                    return m_FamilyName.Trim();
                }
            }

            public bool ShortName { get => m_ShortName; set => m_ShortName = value; }
            public bool WorkplaneBased { get => m_WorkplaneBased; set => m_WorkplaneBased = value; }
            public bool Shared { get => m_Shared; set => m_Shared = value; }
            public bool AlwaysVertical { get => m_AlwaysVertical; set => m_AlwaysVertical = value; }

            /// <summary>
            /// Resolved lazily: while the stored value is Onbekend and a name is set, each read
            /// looks it up from HostedWijzeCode and FamilyCategory.
            /// </summary>
            public DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze HostedWijze
            {
                get
                {
                    if (this.m_HostedWijze == DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.Onbekend)
                    {
                        if (string.IsNullOrEmpty(FamilyName) == false)
                        {
                            string tmp = HostedWijzeCode;
                            // The lookup uses the code as it was before HerbouwFamilyName runs, and comes first: the
                            // rebuild reads HostedWijze again, which would rebuild again while it is still Onbekend.
                            m_HostedWijze = DhRevitDBBCommon.Family.DhRvTemplateFunctionData.GetHostedWijze(tmp, FamilyCategory);
                            // When there is no hosted code, or only '_', the name is rebuilt with
                            // the strict manufacturer code off and manufacturer removal on.
                            if (string.IsNullOrEmpty(tmp) || tmp == "_")
                            {
                                HerbouwFamilyName(false, true);
                            }
                        }
                    }
                    return m_HostedWijze;
                }
                set
                {
                    m_HostedWijze = value;
                }
            }
        }
        #endregion
    }
}
