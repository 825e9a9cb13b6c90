/*
 * Builds an HTML report of the regulation for the chapters chosen in the search filter. Per
 * chapter, division and subdivision it lists the articles that have at least one member passing
 * LidControle for the selected usage functions. The chapters come from one parameterised query,
 * and divisions, subdivisions, articles and members are then walked through their collections in a
 * fixed sort order. A division heading is held back until a subdivision with articles is written,
 * and an article row is held back until a passing member is found. As a result, divisions without
 * articles and articles without passing members leave nothing in the output. Each passing member
 * gets rows with its matched function names, its number, its text without links and optional
 * detail lines.
 */
using GarraVio.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Activa.CoolStorage;
using GarraVio.Model;

namespace GarraVio
{
    public class RapportWeergave
    {

        /// <summary>
        /// gbf feeds the LidControle. gebruiksfuncties holds the selected function codes that every
        /// member is checked against.
        /// </summary>
        public string GeefHtml(Gebruiksfuncties gbf, ZoekFilter zoekFilter, List<string> gebruiksfuncties)
        {
            // One LidControle instance is shared by all members in the report.
            LidControle lidControle = new LidControle(gbf);

            //String html about the Bouwbesluit
            StringBuilder htmlBouwbesluit = new StringBuilder();
            // Builds a where clause with one numbered parameter per chosen chapter, joined by OR.
            // Example: chapters "1" and "3" give "Nummer= @Hoofdstuk0 OR Nummer= @Hoofdstuk1",
            // with those two values bound.
            string queryHoofdstukken = "";
            CSParameterCollection parameters = new CSParameterCollection();
            int parameterIndex = 0;
            foreach (string hfst in zoekFilter.Hoofdstukken)
            {
                if (queryHoofdstukken != "")
                {
                    queryHoofdstukken = queryHoofdstukken + " OR ";
                }
                // The post-increment gives each chapter its own parameter name, so no two values
                // share a name.
                string parameterNaam = "@Hoofdstuk" + parameterIndex++;
                queryHoofdstukken = queryHoofdstukken + "Nummer= " + parameterNaam;
                parameters.Add(parameterNaam, hfst);
            }

            // Sorting by Nummer makes the report follow chapter order rather than the order of the
            // filter.
            CSList<Hoofdstuk> hoofdstukken = Hoofdstuk.List(queryHoofdstukken, parameters).OrderedBy("Nummer");

            foreach (Hoofdstuk hoofdstuk in hoofdstukken)
            {
                // Every chosen chapter gets its h1 heading, even when no article under it produces
                // output.
                htmlBouwbesluit.Append("<h1>" + hoofdstuk.TekstWeergave + "</h1><br>");
                foreach (Afdeling afdeling in hoofdstuk.Afdelingen.OrderedBy("Nummer"))
                {
                    // For a dummy division no h2 is written and the subdivision headings move up
                    // to h2. Otherwise they are h3.
                    int headingLevel = 2;   //Als dummy afdeling dan een Hn niveau omlaag gaan
                    String htmlAfdeling = "";   //Tijdelijk de html van de afdeling opslaan, 
                                                // met als doel minder <h2> te gebruiken als er voor de afdeling geen resultaten zijn

                    bool afdelingMetResultaat = false;

                    if (!afdeling.Dummy)
                    {
                        htmlAfdeling = "<h2>" + afdeling.TekstWeergave + "</h2><br>";
                        headingLevel = 3;
                    }

                    // Subdivisions are ordered by Naam, while chapters, divisions and members are
                    // ordered by Nummer.
                    foreach (SubAfdeling subAfdeling in afdeling.SubAfdelingen.OrderedBy("Naam"))
                    {
                        
                        // A subdivision passes in three cases: the filter asks for all building
                        // statuses, its status equals the filter, or the subdivision itself
                        // applies to all statuses.
                        if (zoekFilter.BouwStatus == BouwStatusEnum.Alle
                        || subAfdeling.BouwStatus.BouwStatusId == (int)zoekFilter.BouwStatus
                            || subAfdeling.BouwStatus.BouwStatusId == (int)BouwStatusEnum.Alle)
                        {
                            String htmlSubAfdeling = "";
                            // Dummy subdivisions get no heading of their own, so their articles
                            // follow directly under the division.
                            if (!subAfdeling.Dummy)
                            {
                                htmlSubAfdeling = "<h" + headingLevel + ">" + subAfdeling.TekstWeergave + "</h" + headingLevel + "><br>";
                            }

                            // A subdivision with articles always gets its heading and a table
                            // header row, even when none of its members pass.
                            if (subAfdeling.Artikelen.Count > 0)
                            {
                                // afdelingMetResultaat makes sure the buffered division heading is
                                // appended once per division, just before the first subdivision
                                // that has articles.
                                if (!afdelingMetResultaat)
                                {
                                    htmlBouwbesluit.Append(htmlAfdeling);
                                    afdelingMetResultaat = true;
                                }

                                htmlBouwbesluit.Append(htmlSubAfdeling);

                                htmlBouwbesluit.Append("<table>");
                                htmlBouwbesluit.Append("<tr>");
                                htmlBouwbesluit.Append("<td>Art.</td>");
                                htmlBouwbesluit.Append("<td>Lid</td>");
                                htmlBouwbesluit.Append("<td>Titel / Aangewezen gebruiksfuncties / Tekst</td>");
                                htmlBouwbesluit.Append("</tr>");

                                // Articles are ordered by prefix, then number, then suffix.
                                foreach (Artikel artikel in subAfdeling.Artikelen.OrderedBy("NummerPrefix, Nummer, NummerSuffix"))
                                {
                                    // searchResult records whether any member passed. lidTekst
                                    // buffers the member rows so the article row can be written
                                    // before them.
                                    bool searchResult = false;
                                    string lidTekst = "";
                                    foreach (Lid lid in artikel.Leden.OrderedBy("Nummer"))
                                    {
                                        if (lidControle.VoldoetLid(lid, gebruiksfuncties))
                                        {

                                            searchResult = true;

                                            // Lists the link objects through which this member
                                            // matches the selected functions.
                                            List<object> voldoetAan = lidControle.LidVoldoetAan(lid, gebruiksfuncties);

                                            string lidvoldoetaan = "";
                                            string voldoetaanGbf = ""; //comma delimited list van gebruiksfunctie
                                            string voldoetaanGbfLijst = "";
                                            // Keys get an h, s or v prefix so ids of the three
                                            // kinds stay apart, and each entity's name appears
                                            // once per member.
                                            List<String> gbfIngevuld = new List<String>();

                                            // Each match object is read back by id to get its
                                            // name. Objects of other types are skipped.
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
                                                        // A comma is added only after a name has been
                                                        // written, which avoids a leading separator.
                                                        if (voldoetaanGbf.Length > 1)
                                                            voldoetaanGbf = voldoetaanGbf + ", ";

                                                        voldoetaanGbf = voldoetaanGbf + tmpHf.Naam;
                                                        // Matches that have display text also get a "* name:
                                                        // text" line for the detail row.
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

                                            // The first row holds the matched function names in
                                            // italics. The second row holds the member number,
                                            // left empty for number 0, and the member text with
                                            // its links stripped by knipLinksUitString.
                                            lidvoldoetaan += "<tr>";
                                            lidvoldoetaan += "<td>&nbsp;</td>";
                                            lidvoldoetaan += "<td>&nbsp;</td>";
                                            lidvoldoetaan += "<td valign=\"top\"><br><em>" + voldoetaanGbf + "</em></td>";
                                            lidvoldoetaan += "</tr>";
                                            lidvoldoetaan += "<tr>";
                                            lidvoldoetaan += "<td>&nbsp;</td>";
                                            lidvoldoetaan += "<td valign=\"top\">" + (lid.Nummer > 0 ? lid.Nummer.ToString() : "") + "</td>";
                                            lidvoldoetaan += "<td>" + knipLinksUitString(lid.InhoudGedecodeerd) + "</td>";
                                            lidvoldoetaan += "</tr>";

                                            // The detail row, framed by horizontal rules, appears
                                            // only when a match had display text.
                                            if (voldoetaanGbfLijst != "")
                                            {
                                                lidvoldoetaan += "<tr>";
                                                lidvoldoetaan += "<td>&nbsp;</td>";
                                                lidvoldoetaan += "<td>&nbsp;</td>";
                                                lidvoldoetaan += @"<td><hr>" + voldoetaanGbfLijst + "<hr></td>";
                                                lidvoldoetaan += "</tr>";
                                            }

                                            // Rows of all passing members of this article are
                                            // gathered before anything is appended.
                                            lidTekst = lidTekst + lidvoldoetaan;

                                        }
                                    }

                                    // An article without passing members produces no row at all.
                                    if (searchResult)
                                    {

                                        string artikelTekst = "";
                                        artikelTekst = artikelTekst + "<tr>";
                                        artikelTekst = artikelTekst + "<td valign=\"top\"><br><strong>" + artikel.CompleetNummer + "</strong></td>";
                                        artikelTekst = artikelTekst + "<td>&nbsp;</td>";
                                        artikelTekst = artikelTekst + "<td valign=\"top\"><br><strong>" + artikel.Naam + "</strong></td>";
                                        artikelTekst = artikelTekst + "</tr>";

                                        htmlBouwbesluit.Append(artikelTekst);
                                        htmlBouwbesluit.Append(lidTekst);
                                    }
                                }

                                // The table is closed per subdivision, so each subdivision with
                                // articles gets its own table.
                                htmlBouwbesluit.Append("</table>");
                            }
                        }
                    } /*END foreach (SubAfdeling subAfdeling in afdeling.SubAfdelingen.OrderedBy("Naam"))*/

                } /*END foreach (Afdeling afdeling in hoofdstuk.Afdelingen.OrderedBy("Nummer"))*/

            } /*END foreach (Hoofdstuk hoofdstuk in hoofdstukken)*/

            return htmlBouwbesluit.ToString();
        }

        /// <summary>
        /// Removes anchor tags from member text while keeping the text inside them. Each pass cuts
        /// the first "a href" opening tag through its '&gt;'. It then cuts the first closing anchor
        /// tag left in the string, searching from the start.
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

    }
}
