/*
 * Checks the HTML made by the regulation report view and the search result view against one shared
 * regulation data set. Report tests pass a ZoekFilter and a list of codes to RapportWeergave and
 * look for fragments of the expected markup. Search tests go through Zoek, which renders every
 * result with links rooted at "r". The assertions compare exact markup, so any change in tag order
 * or spacing in the views breaks them.
 */
using System.Collections.Generic;
using GarraVio;
using GarraVio.Model;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.GarraVio007
{
    [TestClass]
    public class WeergaveTests
    {
        /// <summary>
        /// Set by Start before any test in the class runs, and handed to every report call.
        /// </summary>
        static Gebruiksfuncties gbf;

        [ClassInitialize]
        public static void Start(TestContext context) { gbf = Dh.Tests.GarraVio006.RegelgevingData.Open(); }

        /// <summary>
        /// Builds a filter from one BouwStatus plus search words parsed by ZetZoekwoorden. The "r"
        /// root shows up at the start of every expected href, for example "r/bb/2.1.htm".
        /// </summary>
        static string Zoek(string tekst, BouwStatusEnum status)
        {
            ZoekFilter filter = new ZoekFilter { BouwStatus = status };
            filter.ZetZoekwoorden(tekst);
            return new ZoekresultaatWeergave().GeefHtml(filter, "r", Synoniem.List());
        }

        [TestMethod]
        public void Rapport_AlleenArtikelenMetLedenDieVoldoen()
        {
            // With an empty filter, the codes s1 and h2 decide which leden count as met. Only
            // articles that keep at least one such lid are rendered.
            string html = new RapportWeergave().GeefHtml(gbf, new ZoekFilter(), new List<string> { "s1", "h2" });
            StringAssert.Contains(html, "<h3>§2.1 nieuwbouw</h3>");
            StringAssert.Contains(html, "<strong>Belastingen</strong></td></tr><tr><td>&nbsp;</td><td>&nbsp;</td><td valign=\"top\"><br><em>kantoorfunctie, woonfunctie</em>");
            StringAssert.Contains(html, "<hr>* kantoorfunctie: alleen boven 5 m<br><hr>");
            StringAssert.Contains(html, "<em>verblijfsruimte kantoor</em>");
            Assert.IsFalse(html.Contains("Wind en sneeuw"), "its lid is excluded through v1 below s1");
            Assert.IsFalse(html.Contains("<h2>Afdeling 1 Begrippen"), "a dummy afdeling has no heading");
        }

        [TestMethod]
        public void Rapport_HoofdstukkenEnBouwStatusFilteren()
        {
            ZoekFilter filter = new ZoekFilter { BouwStatus = BouwStatusEnum.BestaandeBouw };
            // Limiting to chapter "2" drops Hoofdstuk 1. BestaandeBouw then also drops §2.1, whose
            // rules hold for new construction only.
            filter.Hoofdstukken.Add("2");
            string html = new RapportWeergave().GeefHtml(gbf, filter, new List<string>());
            Assert.IsFalse(html.Contains("Hoofdstuk 1"));
            Assert.IsFalse(html.Contains("§2.1"), "new construction only");
            StringAssert.Contains(html, "<strong>Bestaande constructie</strong>");
            StringAssert.Contains(html, "<strong>Vloerafscheiding</strong>");
        }

        [TestMethod]
        public void Zoekresultaat_SynoniemVindtArtikelenEnDiverseRegelgeving()
        {
            // Expects one nested ul level per heading: regulation, chapter, afdeling and
            // paragraph, with the articles as links. A separate list follows for the NEN
            // documents, grouped by folder. The word "last" reaches these entries through the
            // Synoniem list.
            Assert.AreEqual("<ul><li><b>Bouwbesluit</b></li><ul><li><b>Veiligheid</b></li><ul><li><b>Afdeling 1 Sterkte bouwconstructie</b></li><ul>"
                + "<li><b>§2.1 nieuwbouw</b></li><ul><li><a href=\"r/bb/2.1.htm\">Artikel 2.1 Belastingen</a></li><li><a href=\"r/bb/2.2a.htm\">Artikel 2.2a Wind en sneeuw</a></li>"
                + "</ul></ul></ul></ul></ul><ul><li><b>NEN</b></li><ul><li><b>Constructies</b></li><ul><li><a href=\"r/NEN/Constructies/nen1990.pdf\">NEN-EN 1990</a></li></ul></ul></ul>",
                Zoek("last", BouwStatusEnum.Alle));
        }

        [TestMethod]
        public void Zoekresultaat_ToelichtingStructuurEnGeenVermelding()
        {
            StringAssert.Contains(Zoek("fundering", BouwStatusEnum.Alle), "<li><b>Artikel 2.1 Belastingen</b></li><ul><li><a href=\"r/tl/2.1.htm\">Toelichting 2.1</a></li>");
            StringAssert.Contains(Zoek("etage", BouwStatusEnum.Alle), "<li><b>§2.3</b></li><ul><li><a href=\"r/bb/2.10.htm\">");
            StringAssert.Contains(Zoek("etage", BouwStatusEnum.Alle), "<a href=\"r/DivStruc/regeling/bijlage1.htm\">Bijlage I</a>");
            Assert.IsFalse(Zoek("wind", BouwStatusEnum.BestaandeBouw).Contains("Bouwbesluit"), "2.2a is for new construction");
            // "fundering" alone finds entries, but together with "constructie" it finds none. So
            // all words must match the same entry, and an empty result is this plain message
            // rather than an empty list.
            Assert.AreEqual("Geen vermelding gevonden.", Zoek("constructie fundering", BouwStatusEnum.Alle));
        }

        [TestMethod]
        public void Zoekresultaat_NieuwbouwVindtArtikelenVoorBeide()
        {
            // Nieuwbouw still finds articles that hold for both statuses. This differs from the
            // wind search with BestaandeBouw, which drops an article meant for new construction
            // only.
            StringAssert.Contains(Zoek("etage", BouwStatusEnum.Nieuwbouw), "<li><b>§2.3</b></li><ul><li><a href=\"r/bb/2.10.htm\">");
        }
    }
}
