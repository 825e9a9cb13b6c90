/*
 * Turns a list of specification lines (DhBestekRegels) into HTML markup or into a plain-text
 * exchange file, and builds HTML for one OSF specification taken from the current session.
 * RenderHtml walks the lines in order and keeps a little state between iterations: the last post
 * prefix, a suffix letter counter, the last line kind other than NOT, and whether a table cell is
 * open. It hands each line's text to HtmlSpt for colouring, and HtmlSpt cleans the text through
 * HtmlTekst. RenderSuf walks the same lines with similar state but writes post, selection and line
 * codes instead of text, and it skips lines whose Invul is "99". RenderOSF does not use the line
 * list and reads its data from the session's build-up controller.
 */
using System;
using System.Collections.Generic;
using BelroRia;

namespace TelteNor.Helpers
{
    /// <summary>
    /// Holds only static methods, so no state is kept between calls.
    /// </summary>
    public class BestekRenderer
    {
        /// <summary>
        /// Rendert een object als HTML. Laat alleen de geselecteerde callout tekst zien
        /// </summary>
        public static string RenderHtml(DhBestekRegels bestekRegels)
        {
            string bestekHtml = "";
            // A null list yields an empty string rather than an exception.
            if (bestekRegels == null) return bestekHtml;
            // _huid_sp holds the first six characters of the most recent KT post and _cnt the
            // character code of its suffix letter. _huid holds the kind of the most recent line
            // that is not NOT, and it decides how NOT rows are indented.
            string _huid_sp = "";
            string _huid = "";
            int _cnt = 0;

            // booTableOpen is true while a table with an open text cell is waiting for SPT, BDT or
            // NOT lines. booFirstIteration stops a <br> from being written before the first
            // visible line in that cell.
            bool booTableOpen = false;
            bool booFirstIteration = false;

            // Lines are read by index so that the default branch can look ahead at the next line.
            for (int i = 0; i <= bestekRegels.Count - 1; i++)
            {
                DhBestekRegel regel = bestekRegels[i];
                string tekst = regel.Tekst;
                string huid = regel.Post;
                

                // Keeping the last kind other than NOT lets a NOT line be indented like the SP or
                // BD block it follows.
                if (regel.Soort != "NOT")
                {
                    _huid = regel.Soort;
                }

                // SPT, BDT and NOT lines share one table. The first line of such a run opens a row
                // with two indent cells and an open text cell, and later lines of the run add to
                // that cell; any other kind first closes the open table.
                if (regel.Soort == "SPT" || regel.Soort == "BDT" || regel.Soort == "NOT")
                {
                    if (!booTableOpen)
                    {
                        bestekHtml += "<table>";
                        bestekHtml += "<tr>";

                        // A run that starts with BDT gets the BD indent classes (style3/style8)
                        // and every other run the SP ones (style2/style4), matching the SP and BD
                        // rows written below.
                        if (regel.Soort == "BDT")
                        {
                            bestekHtml += "<td class=\"bestek-style3\"></td>";
                            bestekHtml += "<td class=\"bestek-style8\"></td>";
                        }
                        else
                        {
                            bestekHtml += "<td class=\"bestek-style2\"></td>";
                            bestekHtml += "<td class=\"bestek-style4\"></td>";
                        }

                        bestekHtml += "<td class=\"bestek-style5\">";
                        booTableOpen = true;
                        // Set so that the first visible line added to the new cell gets no leading
                        // <br>.
                        booFirstIteration = true;
                    }
                }
                else
                {
                    // Closing the cell before the switch keeps the KT, SP and BD tables below from
                    // being written inside an open cell.
                    if (booTableOpen)
                    {
                        bestekHtml += "</td>";
                        bestekHtml += "</tr>";
                        bestekHtml += "</table>";
                    }
                    booTableOpen = false;
                }

                // The switch renders the line itself. SPT and BDT lines reach the default branch,
                // which writes their text into the open cell.
                switch (regel.Soort)
                {
                    case "KT":

                        // Post must be at least six characters long or Substring throws.
                        // Consecutive KT lines with the same six-character prefix get successive
                        // letters: the first gets 97 ('a'), the next 'b', and so on, and a new
                        // prefix starts again at 'a'.
                        if (huid.Substring(0, 6).CompareTo(_huid_sp) == 0)
                        {
                            _cnt++;
                        }
                        else
                        {
                            _huid_sp = huid.Substring(0, 6);
                            _cnt = 97;
                        }

                        // When the third character of the prefix is "0", the counter is set to 32
                        // (a space), and below no letter suffix is written at all.
                        if (_huid_sp.Substring(2, 1) == "0")
                        {
                            _cnt = 32;
                        }

                        bestekHtml += "<table>";
                        bestekHtml += "<tr>";
                        bestekHtml += "<td class=\"bestek-style2\">";
                        // For a post starting "123456" this writes "12.34.56-a" for the first KT
                        // line with that prefix and "12.34.56-b" for the next. For a post starting
                        // "120456" it writes "12.04.56".
                        if (_huid_sp.Substring(2, 1) == "0")
                        {
                            bestekHtml += huid.Substring(0, 2) + "." + huid.Substring(2, 2) + "." + huid.Substring(4, 2);
                        }
                        else
                        {
                            bestekHtml += huid.Substring(0, 2) + "." + huid.Substring(2, 2) + "." + huid.Substring(4, 2) + "-" + ((char)_cnt).ToString();
                        }
                        bestekHtml += "</td>";
                        bestekHtml += "<td>";
                        bestekHtml += tekst;
                        bestekHtml += "</td>";
                        bestekHtml += "</tr>";
                        bestekHtml += "</table>";

                        break;

                    // Situatiepunt SP
                    case "SP":
                        bestekHtml += "<table>";
                        bestekHtml += "<tr>";
                        bestekHtml += "<td class=\"bestek-style2\"></td>";
                        bestekHtml += "<td class=\"bestek-style4\">";
                        // An unselected SP line shows its code in grey and its text with
                        // bestek-style6; a selected one shows them in black and bestek-style7.
                        if (!regel.Geselecteerd)
                        {
                            bestekHtml += "<font color=\"#808080\">";
                        }
                        else
                        {
                            bestekHtml += "<font color=\"#000000\">";
                        }

                        bestekHtml += regel.Code;
                        bestekHtml += "</font>";
                        bestekHtml += "</td>";

                        if (regel.Geselecteerd)
                            bestekHtml += "<td class=\"bestek-style7\">";
                        else
                            bestekHtml += "<td class=\"bestek-style6\">";

                        bestekHtml += tekst;
                        bestekHtml += "</td>";
                        bestekHtml += "</tr>";
                        bestekHtml += "</table>";
                        break;

                    // Behanderdelketen BD
                    case "BD":
                        // BD lines are always drawn like selected lines: black code and
                        // bestek-style7 text, with the BD indent classes.
                        bestekHtml += "<table>";
                        bestekHtml += "<tr>";
                        bestekHtml += "<td class=\"bestek-style3\"></td>";
                        bestekHtml += "<td class=\"bestek-style8\">";
                        bestekHtml += "<font color=\"#000000\">";
                        bestekHtml += regel.Code;
                        bestekHtml += "</font>";
                        bestekHtml += "</td>";
                        bestekHtml += "<td class=\"bestek-style7\">";
                        bestekHtml += tekst;
                        bestekHtml += "</td>";
                        bestekHtml += "</tr>";
                        bestekHtml += "</table>";
                        break;

                    case "NOT":
                        // normale regel
                        bestekHtml += "<tr>";
                        // StartsWith("SP") matches both SP and SPT, so a NOT line after either one
                        // gets the SP indent. Any other preceding kind, or none at all, gives the
                        // BD indent.
                        if (_huid.StartsWith("SP"))
                        {
                            bestekHtml += "<td class=\"bestek-style2\"></td>";
                            bestekHtml += "<td class=\"bestek-style4\"></td>";
                        }
                        else
                        {
                            bestekHtml += "<td class=\"bestek-style3\"></td>";
                            bestekHtml += "<td class=\"bestek-style8\"></td>";
                        }
                        bestekHtml += "<td class=\"bestek-style5\">";

                        // NOT lines are written here without the visibility checks of the default
                        // branch. HtmlSpt gives them their own colour unless Invul is "99", which
                        // takes precedence.
                        bestekHtml += HtmlSpt(regel);

                        bestekHtml += "</td>";
                        bestekHtml += "</tr>";
                        break;

                    default:
                        // een bestekregel
                        bool booTonenRegel = true;
                        // An LR line is hidden. The checks below can only hide more lines and
                        // never make a hidden line visible again.
                        if (regel.Soort == "LR")
                        {
                            // alle regels binnen een LR
                            booTonenRegel = false;
                        }

                        // Text starting with "#" is hidden. A line with Schrap "00" and a "#"
                        // further on is a variant: it is hidden when the next line has the same
                        // Invul, and shown when it is the last line or the next Invul differs.
                        if (tekst.StartsWith("#"))
                        {
                            booTonenRegel = false;
                        }
                        else if (regel.Schrap == "00" && tekst.IndexOf("#") > 0)
                        {
                            // een variant regel
                            if (i < bestekRegels.Count - 1)
                            {
                                DhBestekRegel volgendRegel = bestekRegels[i + 1];
                                if (regel.Invul == volgendRegel.Invul)
                                {
                                    // varianttekst getoond in combi met oorspronkelijke tekst
                                    booTonenRegel = false;
                                }
                            }
                        }

                        // Empty text and Invul "99" also hide a line here.
                        if ((String.IsNullOrEmpty(tekst) || regel.Invul == "99"))
                        {
                            booTonenRegel = false;
                        }

                        if (booTonenRegel)
                        {
                            // Each visible line after the first one in the current cell is
                            // separated from the previous one by <br>.
                            if (!booFirstIteration)
                            {
                                bestekHtml += "<br>";
                            }
                            bestekHtml += HtmlSpt(regel);
                            booFirstIteration = false;
                        }
                        break;
                }
            }

            // Closes a table left open when the list ends with an SPT, BDT or NOT line.
            if (booTableOpen)
            {
                bestekHtml += "</td>";
                bestekHtml += "</tr>";
                bestekHtml += "</table>";
            }
            return bestekHtml;
        }

        /// <summary>
        /// Retourneert een HTML versie van de inhoud van een bestekregel bestande uit tekst en diverse syntax/kleurcodes.
        /// </summary>
        private static string HtmlSpt(DhBestekRegel regel)
        {
            // The branches are tried in order: Invul "99" comes before the NOT kind, which comes
            // before Schrap "00". Only the remaining lines are split by position, and a position
            // of 999 counts as not set.
            string html = "";

            // deze regel wordt afgepraat met de opdrachtgever
            // en in het Stabuboek ook niet opgenomen
            if (regel.Invul == "99")
            {
                html += "<font color=\"#0033CC\">";
                html += HtmlTekst(regel.Tekst);
                html += "</font>";
            }
            else if (regel.Soort == "NOT")
            {
                html += "<font color=\"#0099FF\">";
                html += HtmlTekst(regel.Tekst);
                html += "</font>";
            }
            //van deze regel mag worden afgeweken
            else if (regel.Schrap == "00")
            {
                html += "<font color=\"#993300\">";
                html += HtmlTekst(regel.Tekst);
                html += "</font>";
            }
            // te schrappen variant
            else if (regel.Schrap != "00")
            {
                // bekijk de regeltekst
                if (regel.Vrijetekstpos != 999)
                {
                    // er zijn schraaptewkt en vrije situatie tekst in de regel

                    // te schrappen tekst - in stabu boek wordt deze ook bruin getoond
                    if (regel.Schraptekstpos > 0 && regel.Schraptekstpos != 999)
                    {
                        // With a strike position above 0 and not 999, the text before it is
                        // written in brown. The free text from Vrijetekstpos onward is written in
                        // green in either case.
                        html += "<font color=\"#993300\">";
                        html += regel.Tekst.Substring(0, regel.Schraptekstpos);
                        html += "</font>";
                    }
                    else
                    {
                        // Without a strike position, the text before Vrijetekstpos is written as
                        // it is, without HtmlTekst cleaning.
                        html += regel.Tekst.Substring(0, regel.Vrijetekstpos);
                    }
                    // markeer de vrije situatie tektst
                    html += "<font color=\"#008040\">";
                    // Both positions must lie within Tekst, or Substring throws.
                    html += HtmlTekst(regel.Tekst.Substring(regel.Vrijetekstpos));
                    html += "</font>";
                }
                else if (regel.Schraptekstpos > 0 && regel.Schraptekstpos != 999)
                {
                    // alleen te schrappen tekst
                    html += "<font color=\"#993300\">";
                    // The part up to Schraptekstpos is brown and the rest is cleaned and left
                    // uncoloured. For example, Schraptekstpos 4 on "Deur of raam" gives a brown
                    // "Deur" followed by a plain " of raam".
                    html += regel.Tekst.Substring(0, regel.Schraptekstpos);
                    html += "</font>";
                    html += HtmlTekst(regel.Tekst.Substring(regel.Schraptekstpos));
                }
                else
                {
                    // With no positions set, the whole text is cleaned and left uncoloured.
                    html += HtmlTekst(regel.Tekst);
                }
            }
            else
            {
                html += regel.Tekst;
            }

            return html;
        }

        /// <summary>
        /// Example: "a. \nb#c\n" becomes "a.&lt;br&gt;bc". The space before the break is dropped,
        /// one trailing newline is removed, every "#" is stripped and the remaining newlines become
        /// &lt;br&gt;.
        /// </summary>
        private static string HtmlTekst(string tekst)
        {
            tekst = tekst.Replace(". \n", ".\n");
            if (tekst.EndsWith("\n"))
            {
                // Only one trailing newline is removed. A text ending in two newlines keeps one,
                // and it turns into a final <br>.
                tekst = tekst.Substring(0, tekst.Length - 1);
            }

            tekst = tekst.Replace("#", "");
            tekst = tekst.Replace("\n", "<br>");
            return tekst;
        }

        /// <summary>
        /// Rendert een object als ASCII. Het resultaat wordt gerenderd als een SUF (ASCII) bestand (Stabu normering).
        /// </summary>
        /// <returns></returns>
        public static string RenderSuf(DhBestekRegels bestekRegels)
        {
            string suf = "";
            string _header = "SellaVel.s01  STABU UITWISSELFORMAAT" + Environment.NewLine;

            _header = "SellaVel.s01  STABU UITWISSELFORMAAT" + Environment.NewLine;
            _header = _header + "#versie 102" + Environment.NewLine;
            _header = _header + "#SellaVel" + Environment.NewLine;
            _header = _header + "#datum:08/01/01" + Environment.NewLine;
            _header = _header + "#BESTEK" + Environment.NewLine;
            _header = _header + "#" + Environment.NewLine;
            // The header ends with the begin marker, and every result ends with the matching
            // @ST_END line, also for a null list.
            _header = _header + "@ST_BEGIN:" + Environment.NewLine;

            // _huid_sp and _cnt identify the current post as in RenderHtml, and _vast holds its
            // three-character version. hasSP says whether lines may be written for the post, and
            // _spt holds the last S or B line written, which is reused as the prefix of line
            // codes.
            string _huid_sp = "";
            string _huid = "";
            string _vast = "";
            int _cnt = 97;
            bool hasSP = false;

            string _spt = "";

            suf = _header;
            // A null list gives only the header, a blank line and @ST_END.
            if (bestekRegels == null)
            {
                suf += Environment.NewLine;
                suf = suf + "@ST_END" + Environment.NewLine;
                return suf;
            }

            for (int i = 0; i <= bestekRegels.Count - 1; i++)
            {
                DhBestekRegel regel = bestekRegels[i];
                string huid = regel.Post;

                // Invul "99" lines are skipped before anything else, so they neither change _huid
                // nor end a post.
                if (regel.Invul == "99")
                {
                    // deze regel wordt afgepraat met de opdrachtgever
                    // en in het Stabuboek ook niet opgenomen
                    continue;
                }

                if (regel.Soort != "NOT")
                {
                    _huid = regel.Soort;
                }

                if (regel.Soort == "KT" || regel.Soort == "SP")
                {
                    // Level must convert to a 16-bit integer or Convert throws. A level-1 KT line
                    // starts a new post. A level-1 SP line turns hasSP off, so the SP, BD and text
                    // lines after it are not written until the next level-1 KT line.
                    if (Convert.ToInt16(regel.Level) == 1)
                    {
                        if (regel.Soort == "SP")
                        {
                            hasSP = false;
                            continue;
                        }

                        // Before a new post starts, the previous one is closed with an -END line
                        // and a blank line. On the first post _huid_sp is still empty, so nothing
                        // is closed.
                        if (!String.IsNullOrEmpty(_huid_sp))
                        {
                            suf = suf + _huid_sp + ((char)_cnt).ToString() + "." + _vast + "-END" + Environment.NewLine;
                            suf = suf + Environment.NewLine;
                        }

                        // The letter follows the same rule as in RenderHtml: 'a' for a new
                        // six-character prefix, the next letter for a repeated one, and a space
                        // when the third character is "0".
                        if (huid.Substring(0, 6).CompareTo(_huid_sp) == 0)
                        {
                            _cnt++;
                        }
                        else
                        {
                            _huid_sp = huid.Substring(0, 6);
                            _cnt = 97;
                        }

                        if (_huid_sp.Substring(2, 1) == "0")
                        {
                            _cnt = 32;
                        }

                        // Versie must be empty or at least three characters long. An empty Versie
                        // gives three spaces, so the line keeps its width.
                        if (regel.Versie.Length == 0)
                        {
                            _vast = "   ";
                        }
                        else
                        {
                            _vast = regel.Versie.Substring(0, 3);
                        }



                        // Example: prefix "123456", first letter and Versie "ABCx" give the line
                        // "123456a.ABC".
                        suf = suf + _huid_sp + ((char)_cnt).ToString() + "." + _vast + Environment.NewLine;
                        hasSP = true;
                        continue;

                    }
                }


                // Only lines other than level-1 KT and SP lines get here, because those continue
                // above.
                if (regel.Soort == "SP")
                {
                    if (hasSP && regel.Geselecteerd)
                    {
                        // The code has its dots removed and is left-padded to two digits, so "1.2"
                        // becomes "12" and "3" becomes "03". Variant must be at least 13
                        // characters long and is split into 7, 3 and 3 characters. Versie falls
                        // back to three spaces, as on the post line.
                        _spt = _huid_sp + ((char)_cnt).ToString() + ".S" +
                                    regel.Code.Replace(".", "").PadLeft(2, '0') + "." + _vast + "." +
                                    regel.Variant.Substring(0, 7) + "." + regel.Variant.Substring(7, 3) + "." +
                                    regel.Variant.Substring(10, 3) + "." + (regel.Versie.Length == 0 ? "   " : regel.Versie.Substring(0, 3));

                        suf = suf + _spt + Environment.NewLine;
                    }
                }
                else if (regel.Soort == "BD")
                {
                    // A BD line is written whenever a post is active, whether or not it is
                    // selected, with B in place of S.
                    if (hasSP)
                    {
                        _spt = _huid_sp + ((char)_cnt).ToString() + ".B" +
                                    regel.Code.Replace(".", "").PadLeft(2, '0') + "." + _vast + "." +
                                    regel.Variant.Substring(0, 7) + "." + regel.Variant.Substring(7, 3) + "." +
                                    regel.Variant.Substring(10, 3) + "." + (regel.Versie.Length == 0 ? "   " : regel.Versie.Substring(0, 3));

                        suf = suf + _spt + Environment.NewLine;
                    }
                }
                else if (regel.Soort != "NOT")
                {
                    // een bestekregel
                    bool booTonenRegel = true;
                    // Visibility follows the rules of RenderHtml, except that empty text does not
                    // hide a line here.
                    if (regel.Soort == "LR")
                    {
                        // alle regels binnen een LR
                        booTonenRegel = false;
                    }

                    if (regel.Tekst.StartsWith("#"))
                    {
                        booTonenRegel = false;
                    }
                    else if (regel.Schrap == "00" && regel.Tekst.IndexOf("#") > 0)
                    {
                        // een variant regel
                        if (i < bestekRegels.Count - 1)
                        {
                            DhBestekRegel volgendRegel = bestekRegels[i + 1];
                            if (regel.Invul == volgendRegel.Invul)
                            {
                                // varianttekst getoond in combi met oorspronkelijke tekst
                                booTonenRegel = false;
                            }
                        }
                    }

                    if (booTonenRegel)
                    {

                        if (hasSP)
                        {
                            // Only lines with a Schrap other than "00" produce output, each
                            // prefixed with the last S or B line. For example, Invul "5" and
                            // Schrap "1" give "<_spt>-I05-S01".
                            if (regel.Schrap != "00")
                            {
                                suf = suf + _spt + "-I" + regel.Invul.PadLeft(2, '0') + "-S" +
                                      regel.Schrap.PadLeft(2, '0') + Environment.NewLine;

                                // The free text from Vrijetekstpos, with trailing spaces trimmed,
                                // goes on its own line indented by four spaces. Each embedded
                                // newline gets the same indent, so continuation lines line up.
                                if (regel.Vrijetekstpos != 999)
                                {
                                    // markeer de vrije situatie tektst
                                    string tmpTekst = regel.Tekst.Substring(regel.Vrijetekstpos).TrimEnd(new Char[]{' '});
                                    if (tmpTekst.Length > 0)
                                    {
                                        tmpTekst = tmpTekst.Replace("\n", "\n    ");
                                    }
                                    suf = suf + "    " + tmpTekst + Environment.NewLine;
                                }

                            }
                        }

                    }
                }
            }

            // Closes the last open post, also when an SP line switched output off.
            if (!String.IsNullOrEmpty(_huid_sp))
            {
                //laatste kenmerk LH toevoegen
                suf = suf + _huid_sp + ((char)_cnt).ToString() + "." + _vast + "-END" + Environment.NewLine;
            }

            suf = suf + "@ST_END" + Environment.NewLine;

            return suf;
        }


        
        /// <summary>
        /// Rendert een object als HTML. For now only OSF.
        /// </summary>
        public static string RenderOSF()
        {



            String tmpHTML = "";

            // The controller is taken from the session's ZoekSessie, so this method renders
            // whatever instance that controller currently holds.
            CYMELIA.OpbouwboomController tmpOpbouwController = TelteNor.Helpers.SessieHelper.ZoekSessie.OpbouwController;

            // With no instance, an empty string is returned.
            if (tmpOpbouwController.Opbouwboom.Instantie == null)
            {
                return tmpHTML;
            }

            //Automatisch valide-classificaite worden aangezet bij "alle" eigenschappen dan zijn er niet meer constructief veiligheid en trilling velden meer beschikbaar
            //we willen hier zo min mogelijk waarden veranderen
            bool tmpAltijdAlleEigenschappen = tmpOpbouwController.AltijdAlleEigenschappenTonen;
            // The flag is switched off only around the GeefEigItems call and restored right after
            // it, so later users of the controller see its old value.
            tmpOpbouwController.AltijdAlleEigenschappenTonen = false;
            List<DhObject.DhItemEigenschap> tmpEigenschappen = tmpOpbouwController.GeefEigItems(DhObject.eItemClassificatieType.DhFaseUitwerking, false);
            tmpOpbouwController.AltijdAlleEigenschappenTonen = tmpAltijdAlleEigenschappen;



            // The tree nodes are unwrapped into their OpbouwItm objects, in the same order, for
            // BepaalOSFBestek.
            List<CYMELIA.OpbouwboomController.OpbouwTak> tmpOpbouwItems = tmpOpbouwController.Opbouwboom.InstantieOpbouwItms;
            List<DhObject.DhItemOpbouw> tmpOpbouwItems2 = new List<DhObject.DhItemOpbouw>();

            for (int i = 0; i < tmpOpbouwItems.Count; i++)
            {
                DhObject.DhItemOpbouw tmpOItem = tmpOpbouwItems[i].OpbouwItm;
                tmpOpbouwItems2.Add(tmpOItem);
            }

            BelroRia.DhOSFBestek tmpOSFInfo = CYMELIA.DataExtractor.BepaalOSFBestek(tmpOpbouwController.Opbouwboom.Instantie, tmpEigenschappen, tmpOpbouwItems2);

            //Als er geen bestand bestaat kan je ook geen valide OSF bestek opslaan. Maak het leeg op nothing
            if(tmpOSFInfo == null){
                return tmpHTML;
            }

            BelroRia.DhOSFTitel tmpHoofdstuk = tmpOSFInfo.Hoofdstuk;
            // Chapter, paragraph and post each become a one-row table, with the formatted id in
            // bestek-style2 and the title beside it.
            tmpHTML = tmpHTML + String.Format("<table> <tbody><tr> <td class=\"bestek-style2\">{0}</td> <td>{1}</td> </tr></tbody></table>", DhOSFBestek.FormatteerId(tmpHoofdstuk.Id), tmpOSFInfo.Hoofdstuk.Titel);

            BelroRia.DhOSFTitel tmpParagraaf = tmpOSFInfo.Paragraaf;
            tmpHTML = tmpHTML + String.Format("<table> <tbody><tr> <td class=\"bestek-style2\">{0}</td> <td>{1}</td> </tr></tbody></table>", DhOSFBestek.FormatteerId(tmpParagraaf.Id), tmpParagraaf.Titel);

            BelroRia.DhOSFTitel tmpSubparagraaf = tmpOSFInfo.BestekPost;
            tmpHTML = tmpHTML + String.Format("<table> <tbody><tr> <td class=\"bestek-style2\">{0}</td> <td>{1}</td> </tr></tbody></table>", DhOSFBestek.FormatteerId(tmpSubparagraaf.Id), tmpSubparagraaf.Titel);


            // The instance name is shown as item "0." in the same SP layout that RenderHtml uses.
            tmpHTML = tmpHTML + String.Format("<table><tbody><tr> <td class=\"bestek-style2\"></td> <td class=\"bestek-style4\"><font color=\"#000000\">0.</font></td> <td class=\"bestek-style7\">{0}</td> </tr></tbody></table>",tmpOSFInfo.InstantieNaam);
            // EigenschapRegels and WaardeRegels are paired by index, so WaardeRegels needs at
            // least as many entries. Each pair is joined into one red cell.
            for (int i = 0; i < tmpOSFInfo.EigenschapRegels.Count; i++)
            {
                tmpHTML = tmpHTML + String.Format("<table><tbody><tr> <td class=\"bestek-style2\"></td> <td class=\"bestek-style4\"></td> <td class=\"bestek-style7\"><font color=\"#FF0000\">{0}{1}</font></td> </tr></tbody></table>", tmpOSFInfo.EigenschapRegels[i], tmpOSFInfo.WaardeRegels[i]);
            }

            return tmpHTML;
        }

    }
}
