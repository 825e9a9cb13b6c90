/*
 * Renders one stored regulation document as HTML for display. GeefHtml loads the document from a
 * url, replaces the first "[%prefix.number%]" marker with the members of that article, and then
 * highlights each search word outside tags and entities. Each article member is checked by
 * LidControle against the chosen usage functions: passing members are shown in full, optionally
 * preceded by the functions they match, and failing ones are struck through. GeefHtml stores its
 * arguments in fields that the helper methods read, so the helpers only work after GeefHtml has
 * set them.
 */
using Activa.CoolStorage;
using GarraVio.Model;
using System;
using System.Collections.Generic;

namespace GarraVio
{
    public class DocumentWeergave
    {
        /// <summary>
        /// Selected usage function codes. GeefInhoudLid passes them to LidControle and uses their
        /// count to decide whether to show the matched-function rows.
        /// </summary>
        private List<string> gebruiksfuncties = new List<string>();
        private ZoekFilter zoekFilter;
        /// <summary>
        /// Synonym table that MarkeerWoorden uses to map each search word to its source word.
        /// </summary>
        private CSList<Synoniem> synoniemen;
        private Gebruiksfuncties gbf;

        public string GeefHtml(string url,ZoekFilter zf, List<string> gebruiksfuncties, CSList<Synoniem> synoniemen, Gebruiksfuncties g)
        {
            // These fields must be set before the helper calls below, because the helpers read
            // them instead of taking parameters.
            this.zoekFilter = zf;
            this.gebruiksfuncties = gebruiksfuncties;
            this.synoniemen = synoniemen;
            this.gbf = g;

            string html = new GecodeerdHtmlDocument().Inlezen(url);

            // Only the first marker in the document is found and expanded.
            string artikelIdentifier = GeefArtikelIdentifier(html);

            // An empty identifier means no complete marker was found, so the document is only
            // highlighted.
            if (artikelIdentifier.Length > 0)
            {
            
                 html = LedenSamenstellen(html, artikelIdentifier);

            }

            // Highlighting runs after the article is inserted, so the inserted member texts are
            // highlighted as well.
            html = MarkeerWoorden(html, zoekFilter.Zoekwoorden);

            return html;
        }

        /// <summary>
        /// Returns the first "[%...%]" marker including its brackets, or "" when there is none.
        /// Both IndexOf calls search from the start of the string, so a "%]" that occurs before the
        /// first "[%" fails the check and "" is returned. Example: "ab[%2.15%]cd" gives start 2 and
        /// einde 8, and Substring(2, 8) is "[%2.15%]".
        /// </summary>
        private string GeefArtikelIdentifier(string html)
        {
            string artikelIdentifier = ""; // [%X.Y%]  met X = NummerPrefix en Y = Nummer

            int start = html.IndexOf("[%");
            int einde = html.IndexOf("%]");

            // Requiring einde > start + 2 rejects "[%%]", which has nothing between the brackets.
            if (start >= 0 && einde > start + 2)
            {
                artikelIdentifier = html.Substring(start, einde + 2 - start);
            }

            return artikelIdentifier;
        }


        /// <summary>
        /// Expects an identifier from GeefArtikelIdentifier that holds two integers separated by a
        /// dot. Without a dot, Substring throws, and a non-numeric part makes Convert.ToInt32
        /// throw. Example: "[%2.15%]" becomes nr "2.15", so i is 1, the prefix is 2 and the number
        /// is 15.
        /// </summary>
        private string LedenSamenstellen(string html, string artikelIdentifier)
        {
            //Verwijder [% en %]
            string nr = artikelIdentifier.Substring(2, artikelIdentifier.Length - 4);

            int i = nr.IndexOf('.');
            int artikelNummerPrefix = Convert.ToInt32(nr.Substring(0, i));
            int artikelNummer = Convert.ToInt32(nr.Substring(i + 1));

            //Haal artikel op uit Bouwbesluit
            string vervangTekst = "";

            // Looks up the article by prefix and number with a parameterised query, and uses the
            // first matching row.
            Artikel artikel = Artikel.ReadFirst("NummerPrefix=@NummerPrefix AND Nummer=@Nummer", "@NummerPrefix", artikelNummerPrefix, "@Nummer", artikelNummer);

            // A single member numbered 0 stands for an article without numbered members, so its
            // text is inserted plainly instead of as a one-item list.
            if (artikel.Leden.Count == 1 && artikel.Leden[0].Nummer == 0)
            {
                //Voeg tekst 
                vervangTekst += this.GeefInhoudLid(artikel.Leden[0]);
            }
            else
            {
                //Voeg ervoor een <ol>
                vervangTekst += "<ol>";

                // Members are sorted by Nummer, so the list items follow member order whatever
                // order storage returns them in.
                foreach (Lid lid in artikel.Leden.OrderedBy("Nummer"))
                {
                    //Voeg tekst en <li>
                    vervangTekst += "<li>" + this.GeefInhoudLid(lid) + "</li>";
                }

                //Voeg erna een </ol>
                vervangTekst += "</ol>";
            }

            // Replace substitutes every occurrence of the marker text, not only the first one.
            return html.Replace(artikelIdentifier, vervangTekst);
        }

        /// <summary>
        /// Returns the HTML of one member, always ending in two line breaks. A member that passes
        /// VoldoetLid shows its full text. A member that fails is wrapped in a del element so it
        /// appears struck through.
        /// </summary>
        private string GeefInhoudLid(Lid l)
        {
            string inhoudLid = "";

            string lidTekstGecodeerd = l.InhoudGedecodeerd;

            // A new LidControle is built for each member from the gbf field that GeefHtml set.
            LidControle lidControle = new LidControle(gbf);
            if (lidControle.VoldoetLid(l, this.gebruiksfuncties))
            {
                string lidvoldoetaan = "";
                List<object> voldoetAan = lidControle.LidVoldoetAan(l, this.gebruiksfuncties);
                string voldoetaanGbfLijst = "";
                string voldoetaanGbf = ""; //comma delimited list van gebruiksfunctie
                // Keys get an h, s or v prefix so that equal ids of a main function, a sub
                // function and a residence area are not treated as duplicates of each other. Each
                // entity is listed once even when several matches refer to it.
                List<string> gbfIngevuld = new List<string>();

                // Each match is one of three link types, and its entity is read by id to get the
                // display name. Objects of any other type are ignored.
                for (int v = 0; v < voldoetAan.Count; v++)
                {
                    object functie = voldoetAan[v];
                    if (functie is HoofdgebruiksfunctieLid)
                    {
                        HoofdgebruiksfunctieLid voldoetHfLid = functie as HoofdgebruiksfunctieLid;
                        Hoofdgebruiksfunctie tmpHf = Hoofdgebruiksfunctie.Read(voldoetHfLid.HoofdgebruiksfunctieId);
                        if (!gbfIngevuld.Contains("h" + tmpHf.HoofdgebruiksfunctieId.ToString()))
                        {
                            gbfIngevuld.Add("h" + tmpHf.HoofdgebruiksfunctieId);
                            // A separator is added only after a name has been written, so the list
                            // reads "A, B, C" without a leading comma.
                            if (voldoetaanGbf.Length > 1)
                                voldoetaanGbf = voldoetaanGbf + ", ";

                            voldoetaanGbf = voldoetaanGbf + tmpHf.Naam;
                            // Only matches that have display text get a "* name: text" line in the
                            // detail row.
                            if (voldoetHfLid.TekstWeergave != "")
                            {
                                voldoetaanGbfLijst = voldoetaanGbfLijst + "* " + tmpHf.Naam + ": " + voldoetHfLid.TekstWeergave + "<br>";
                            }
                        }
                    }
                    else if (functie is SubgebruiksfunctieLid)
                    {
                        SubgebruiksfunctieLid voldoetSfLid = functie as SubgebruiksfunctieLid;
                        Subgebruiksfunctie tmpSf = Subgebruiksfunctie.Read(voldoetSfLid.SubgebruiksfunctieId);
                        if (!gbfIngevuld.Contains("s" + tmpSf.SubgebruiksfunctieId.ToString()))
                        {
                            gbfIngevuld.Add("s" + tmpSf.SubgebruiksfunctieId);
                            if (voldoetaanGbf.Length > 1)
                                voldoetaanGbf = voldoetaanGbf + ", ";

                            voldoetaanGbf = voldoetaanGbf + tmpSf.Naam;
                            if (voldoetSfLid.TekstWeergave != "")
                            {
                                voldoetaanGbfLijst = voldoetaanGbfLijst + "* " + tmpSf.Naam + ": " + voldoetSfLid.TekstWeergave + "<br>";
                            }
                        }
                    }
                    else if (functie is VerblijfsGebiedRuimteLid)
                    {
                        VerblijfsGebiedRuimteLid voldoetVlLid = functie as VerblijfsGebiedRuimteLid;
                        VerblijfsGebiedRuimte tmpVl = VerblijfsGebiedRuimte.Read(voldoetVlLid.VerblijfsGebiedRuimteId);
                        if (!gbfIngevuld.Contains("v" + tmpVl.VerblijfsGebiedRuimteId.ToString()))
                        {
                            gbfIngevuld.Add("v" + tmpVl.VerblijfsGebiedRuimteId);
                            if (voldoetaanGbf.Length > 1)
                                voldoetaanGbf = voldoetaanGbf + ", ";

                            voldoetaanGbf = voldoetaanGbf + tmpVl.Naam;
                            if (voldoetVlLid.TekstWeergave != "")
                            {
                                voldoetaanGbfLijst = voldoetaanGbfLijst + "* " + tmpVl.Naam + ": " + voldoetVlLid.TekstWeergave + "<br>";
                            }
                        }
                    }
                }


                // These header rows are used only when there is at least one match and more than
                // one usage function is selected, as checked below. Otherwise the member text
                // appears alone.
                lidvoldoetaan = lidvoldoetaan + "<tr>";
                lidvoldoetaan = lidvoldoetaan + "<td>&nbsp;</td>";
                lidvoldoetaan = lidvoldoetaan + "<td>&nbsp;</td>";
                lidvoldoetaan = lidvoldoetaan + "<td valign=\"top\"><em>" + voldoetaanGbf + "</em></td>";
                lidvoldoetaan = lidvoldoetaan + "</tr>";

                // The detail row, framed by horizontal rules, is added only when at least one
                // match had display text.
                if (voldoetaanGbfLijst != "")
                {
                    lidvoldoetaan = lidvoldoetaan + "<tr>";
                    lidvoldoetaan = lidvoldoetaan + "<td>&nbsp;</td>";
                    lidvoldoetaan = lidvoldoetaan + "<td>&nbsp;</td>";
                    lidvoldoetaan = lidvoldoetaan + "<td>" +  "<hr>" + voldoetaanGbfLijst + "<hr>" + "</td>";
                    lidvoldoetaan = lidvoldoetaan + "</tr>";
                }

                //Het lid voldoet, hele tekst weergeven
                if (voldoetAan.Count > 0 && gebruiksfuncties.Count > 1)
                    inhoudLid = inhoudLid + lidvoldoetaan + "<br>";
                inhoudLid = inhoudLid + lidTekstGecodeerd;

            }
            else
            {
                //Het lid voldoet niet, doorhalen weergeven
                inhoudLid = inhoudLid + "<del>" + lidTekstGecodeerd + "</del>";
            }

            // Every member, passing or not, ends with two line breaks that separate it from the
            // next one.
            inhoudLid = inhoudLid + "<br><br>";

            return inhoudLid;
        }


        /// <summary>
        /// Strips anchor tags from a string but keeps the link text. Each pass removes the first "a
        /// href" opening tag up to its closing '&gt;'. It then removes the first closing anchor tag
        /// left anywhere in the string, searching from the start.
        /// </summary>
        private string knipLinksUitString(string inStr)
        {
            string verwijder = inStr;
            while (verwijder.IndexOf("<a href") > -1)
            {

                int start = verwijder.IndexOf("<a href");
                int einde = verwijder.IndexOf(">", start);
                verwijder = verwijder.Remove(start, einde - start + 1); ;

                start = verwijder.IndexOf("</a>");
                verwijder = verwijder.Remove(start, 4);


            }
            return verwijder;
        }

        /// <summary>
        /// A search word that is its own synonym source is marked yellow. Otherwise its source word
        /// is marked orange in place of the typed word. Later passes run on the already marked
        /// HTML. Because VervangTekstInHtml skips text that follows a '&lt;' with no '&gt;' in
        /// between, the style attributes of spans inserted earlier are not matched again.
        /// </summary>
        private String MarkeerWoorden(String html, List<string> woorden)
        {
            foreach (string woord in woorden)
            {
                string bronwoord = Woord.BepaalSynoniemBron(synoniemen, woord);
                if (bronwoord == woord)
                {
                    string markeerNieuweWaarde = "<span style=\"background-color: yellow;\">" + woord + "</span>";
                    html = VervangTekstInHtml(html, woord, markeerNieuweWaarde);
                }
                else
                {
                    string markeerNieuweWaardeV2 = "<span style=\"background-color: orange;\">" + bronwoord + "</span>";
                    html = VervangTekstInHtml(html, bronwoord, markeerNieuweWaardeV2);
                }
            }

            return html;
        }


        /// <summary>
        /// Vervang woord in een HTML met nieuwe waarde o.b.v. de gevonden x in html met x is gelijk aan woord.
        /// Tags, properties etc. kunnen geen resultaat opleveren.
        /// </summary>
        /// <param name="html">HTML Source"</param>
        /// <param name="woord">Woord om te vervangen</param>
        /// <param name="nieuweWaarde">Nieuwe waarde voor het woord</param>
        /// <returns></returns>
        private static string VervangTekstInHtml(string html, string woord, string nieuweWaarde)
        {
            // indexBegin is where the next forward search starts. indexBeginTag is the lowest
            // position the backward check looks at, and it is raised to the last '<' or '&' found.
            bool gereed = false;
            int indexBegin = 0;
            int indexBeginTag = indexBegin;
            while (indexBegin < html.Length && !gereed)
            {
                // The search is case-sensitive, so only exact spellings are replaced.
                int indexVindWoord = html.IndexOf(woord, indexBegin);
                if (indexVindWoord == -1)
                {
                    gereed = true;
                }
                else
                {
                    //Zoek naar < en >. Is dit niet gevonden dan mag het worden vervangen anders niet
                    bool isHtml = false;
                    // Walks back from the character before the match. A '<' met before any '>'
                    // means the match is inside a tag. An '&' up to four characters before the
                    // match counts as part of an entity. A '>' ends the walk with the match
                    // treated as plain text. Example: in "<b>kat</b>" the match "kat" at 3 meets
                    // '>' at 2 and is replaced. In "&amp;" the match "amp" at 1 meets '&' at 0 and
                    // is kept.
                    for (int i = indexVindWoord - 1; i >= indexBeginTag && !isHtml; i--)
                    {
                        if (html[i] == '<')
                        {
                            isHtml = true;
                            indexBeginTag = i;
                        }
                        else if (html[i] == '&' && indexVindWoord - i < 5)
                        {
                            isHtml = true;
                            indexBeginTag = i;
                      
                        }
                        else if (html[i] == '>')
                        {
                            //Geen html tag. Dus buiten de for loop.
                            i = -1;
                        }
                    }

                    if (isHtml)
                    {
                        // A skipped match resumes the search right after the skipped word.
                        indexBegin = indexVindWoord + woord.Length;
                    }
                    else
                    {
                        html = html.Substring(0, indexVindWoord) + nieuweWaarde + html.Substring(indexVindWoord + woord.Length);
                        // Resuming after the inserted value keeps the replacement, which contains
                        // the word itself, from being found again.
                        indexBegin = indexVindWoord + nieuweWaarde.Length;
                    }
                }
            }

            return html;
        }



    }
}
