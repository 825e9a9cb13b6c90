/*
 * Tests the regulation model against the rows from RegelgevingData. The tests cover the navigation
 * trees built from it, whether a Lid applies to a selection of use functions, synonym lookup,
 * search filter words, and the parent rules of Node collections. A selection tag is a letter plus
 * an id, as the assertion messages read them: h for a Hoofdgebruiksfunctie, s for a
 * Subgebruiksfunctie, v for a VerblijfsGebiedRuimte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BasicTree;
using GarraVio.Model;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.GarraVio006
{
    [TestClass]
    public class RegelgevingModelTests
    {
        /// <summary>
        /// Opened once for the class; every LidControle in these tests reads through it.
        /// </summary>
        static Gebruiksfuncties gbf;

        [ClassInitialize]
        public static void Start(TestContext context) { gbf = RegelgevingData.Open(); }

        /// <summary>
        /// Writes Data, then the children in parentheses separated by commas, recursively; a leaf
        /// prints only its Data. For example, a root with empty Data and child "NEN" holding leaf
        /// "x" prints "(NEN(x))".
        /// </summary>
        static string Toon(Node<string> n) => n.Data + (n.Children.Count == 0 ? "" : "(" + string.Join(",", n.Children.Select(Toon)) + ")");

        /// <summary>
        /// Each call builds a new LidControle and a new tag list.
        /// </summary>
        static bool Voldoet(int lidId, params string[] tags) => new LidControle(gbf).VoldoetLid(Lid.Read(lidId), tags.ToList());

        [TestMethod]
        public void NavigatieBoom_DummyNiveausVervallenToelichtingHangtOnderArtikel()
        {
            // Afdeling 1 Begrippen and its SubAfdeling are Dummy=true, so they leave no node, and
            // Artikel 1.1 hangs directly under Hoofdstuk 1. An article's PadToelichting becomes a
            // Toelichting child, and the SubAfdeling with status algemeen shows no status name.
            Node<string> boom = NavigatieBoom.VulBoomMetBouwbesluit();
            Assert.AreEqual("(Bouwbesluit(Hoofdstuk 1 Algemene bepalingen(Artikel 1.1 Begripsbepalingen),Hoofdstuk 2 Veiligheid("
                + "Afdeling 1 Sterkte bouwconstructie(§2.1 nieuwbouw(Artikel 2.1 Belastingen(Toelichting 2.1),Artikel 2.2a Wind en sneeuw),"
                + "§2.2 bestaande bouw(Artikel 2.3 Bestaande constructie)),Afdeling 2 Vloeren(§2.3(Artikel 2.10 Vloerafscheiding)))))", Toon(boom));
            // The path runs Bouwbesluit, Hoofdstuk 2, Afdeling 1, §2.1 nieuwbouw, Artikel 2.1.
            Node<string> artikel = boom.Children[0].Children[1].Children[0].Children[0].Children[0];
            Assert.AreEqual("bb/2.1.htm", artikel.Tag);
            Assert.AreEqual("tl/2.1.htm", artikel.Children[0].Tag);
            // The paragraph node carries "-" instead of a path.
            Assert.AreEqual("-", artikel.Parent.Tag);
        }

        [TestMethod]
        public void NavigatieBoom_DiverseRegelgevingDeeltMappen()
        {
            Node<string> boom = NavigatieBoom.VulBoomMetDiverseRegelgeving();
            // The shared Map NEN/Constructies becomes one NEN node and one Constructies node
            // holding both titles. The DivRegelgevingStructuur row does not appear in this tree.
            Assert.AreEqual("(NEN(Constructies(NEN-EN 1990,NEN-EN 1991)))", Toon(boom));
            Assert.AreEqual("NEN/Constructies/nen1991.pdf", boom.Children[0].Children[0].Children[1].Tag);
        }

        [TestMethod]
        public void LidControle_DirecteKoppelingOfLegeSelectie()
        {
            Assert.IsTrue(Voldoet(3, "h2"));
            // Lid 1 has no links at all: it passes with an empty selection but fails once h1 is
            // selected.
            Assert.IsTrue(Voldoet(1));
            Assert.IsFalse(Voldoet(1, "h1"));
            Assert.IsFalse(Voldoet(3, "s1"), "a sub link without Voldoet, and none above it");
        }

        [TestMethod]
        public void LidControle_KindBeslistVoorOuder()
        {
            Assert.IsFalse(Voldoet(4, "s1"), "v1 below s1 is linked without Voldoet, though h1 above it has Voldoet");
            Assert.IsTrue(Voldoet(7, "h2"), "v2 below h2 is linked with Voldoet");
            // Lid 6 is linked only to h1. VerblijfsGebiedRuimte 1 belongs to Subgebruiksfunctie 1
            // and Hoofdgebruiksfunctie 1, so the check reaches h1 from v1.
            Assert.IsTrue(Voldoet(6, "v1"), "the nearest linked ancestor h1 decides");
        }

        [TestMethod]
        public void LidControle_EenVanMeerdereGebruiksfunctiesVolstaat()
        {
            Assert.IsTrue(Voldoet(5, "s1", "h2"), "v1 below s1 is linked without Voldoet, v2 below h2 with Voldoet");
            // With s1 alone, Lid 5 fails, because v1 is linked with Voldoet=false.
            Assert.IsFalse(Voldoet(5, "s1"));
            Assert.IsTrue(Voldoet(3, "v1", "v2"), "s1 above v1 is linked without Voldoet, h2 above v2 with Voldoet");
        }

        [TestMethod]
        public void LidVoldoetAan_DirecteKoppelingenEnDieVanOuders()
        {
            List<string> selectie = new List<string> { "s1", "h2" };
            // Lid 2 is linked only to h1 and h2, so s1 counts through its parent h1; the h2 link
            // comes first in the result.
            List<object> koppelingen = new LidControle(gbf).LidVoldoetAan(Lid.Read(2), selectie);
            CollectionAssert.AreEqual(new[] { 2, 1 }, koppelingen.Cast<HoofdgebruiksfunctieLid>().Select(k => k.HoofdgebruiksfunctieId).ToArray());
            // The selection passed in must come back unchanged.
            CollectionAssert.AreEqual(new[] { "s1", "h2" }, selectie);
            // Lid 7 has one link, to v2, which lies under h2 through its HoofdgebruiksfunctieId.
            Assert.AreEqual(2, ((VerblijfsGebiedRuimteLid)new LidControle(gbf).LidVoldoetAan(Lid.Read(7), new List<string> { "h2" }).Single()).VerblijfsGebiedRuimteId);
        }

        [TestMethod]
        public void Woord_SynoniemenInBeideRichtingenZonderHoofdletters()
        {
            var synoniemen = Synoniem.List();
            // Only last and belasting are paired in the data. Lookup ignores case, and an unknown
            // word maps to itself.
            Assert.AreEqual("belasting", Woord.BepaalSynoniemBron(synoniemen, "LAST"));
            Assert.AreEqual("dak", Woord.BepaalSynoniemBron(synoniemen, "dak"));
            // The synonyms come first, followed by the word as given.
            CollectionAssert.AreEqual(new[] { "last", "Belasting" }, Woord.BepaalAlleWoorden(synoniemen, "Belasting"));
            CollectionAssert.AreEqual(new[] { "dak" }, Woord.BepaalAlleWoorden(synoniemen, "dak"));
        }

        [TestMethod]
        public void ZoekFilter_WoordenWordenToegevoegdLegeStukkenVervallen()
        {
            ZoekFilter filter = new ZoekFilter();
            // Double and trailing spaces yield no empty words, and the second call adds to the
            // list instead of replacing it.
            filter.ZetZoekwoorden("wind  sneeuw ");
            filter.ZetZoekwoorden("last");
            CollectionAssert.AreEqual(new[] { "wind", "sneeuw", "last" }, filter.Zoekwoorden);
            Assert.AreEqual(BouwStatusEnum.Alle, filter.BouwStatus);
        }

        [TestMethod]
        public void NodeCollection_WeigertVoorouderEnZetOuder()
        {
            Node<string> a = new Node<string>("a"), b = new Node<string>("b"), c = new Node<string>("c");
            a.Children.Add(b);
            b.Children.Add(c);
            // Both adds throw: a placed under its own grandchild, and c placed directly under a
            // while it still hangs below b.
            Assert.ThrowsException<InvalidOperationException>(() => c.Children.Add(a));
            Assert.ThrowsException<InvalidOperationException>(() => a.Children.Add(c));
            Assert.AreSame(b, c.Parent);
            // Clear detaches each child and sets its Parent back to null.
            b.Children.Clear();
            Assert.IsNull(c.Parent);
            Assert.AreEqual(0, b.Children.Count);
        }
    }
}
