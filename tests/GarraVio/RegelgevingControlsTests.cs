/*
 * Tests the GarraVio regulation controls against data that RegelgevingData.Open loads once for the
 * class. They cover the usage-function tree, filtered by building status with one check per path,
 * and its id sorter. They also cover looking up documents and writing JSON in the regulation tree,
 * and the favourites list. Tree contents are compared as text through Toon.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarraVio;
using GarraVio.Model;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json.Linq;

namespace Dh.Tests.GarraVio005
{
    [TestClass]
    public class RegelgevingControlsTests
    {
        /// <summary>
        /// Loaded once in Start and shared by every test in the class.
        /// </summary>
        static Gebruiksfuncties gbf;

        [ClassInitialize]
        public static void Start(TestContext context) { gbf = Dh.Tests.GarraVio006.RegelgevingData.Open(); }

        /// <summary>
        /// Flattens the tree depth first, each node before its children, so searches by Tag reach
        /// nodes at any depth.
        /// </summary>
        static IEnumerable<TreeNode> Alle(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Alle(n.Nodes)));

        /// <summary>
        /// Writes each node's text with its children in parentheses, for example
        /// woonwagen(verblijfsgebied woonwagen).
        /// </summary>
        static string Toon(TreeNodeCollection nodes) => string.Join(",", nodes.Cast<TreeNode>().Select(n => n.Text + (n.Nodes.Count == 0 ? "" : "(" + Toon(n.Nodes) + ")")));

        [TestMethod]
        public void GebruiksfunctiesBoom_FilterOpBouwStatusEnEenVinkPerPad()
        {
            using (Form form = new Form())
            {
                GebruiksfunctiesBoom boom = new GebruiksfunctiesBoom();
                form.Controls.Add(boom);
                form.Show();
                boom.Init(gbf);
                TreeView tv = boom.Controls.OfType<TreeView>().Single();
                Assert.AreEqual("woonfunctie(woonwagen(verblijfsgebied woonwagen),woonfunctie voor zorg),kantoorfunctie(verblijfsruimte kantoor),bouwwerk geen gebouw zijnde", Toon(tv.Nodes));
                int gewijzigd = 0;
                boom.SelectieGewijzigd += (s, e) => gewijzigd++;
                Alle(tv.Nodes).First(n => (string)n.Tag == "h1").Checked = true;
                // v1 lies below h1, so checking it unchecks h1; only the two explicit checks raise
                // SelectieGewijzigd, giving two events.
                Alle(tv.Nodes).First(n => (string)n.Tag == "v1").Checked = true;
                CollectionAssert.AreEqual(new[] { "v1" }, boom.GeefSelectie(), "checking v1 unchecks its ancestor h1");
                Assert.AreEqual(2, gewijzigd);
                boom.VerversBoom(BouwStatusEnum.Bestaande_Bouw);
                // For existing buildings, woonfunctie voor zorg and bouwwerk geen gebouw zijnde
                // drop out, and the checked v1 survives the refresh.
                Assert.AreEqual("woonfunctie(woonwagen(verblijfsgebied woonwagen)),kantoorfunctie(verblijfsruimte kantoor)", Toon(tv.Nodes));
                CollectionAssert.AreEqual(new[] { "v1" }, boom.GeefSelectie());
                boom.VerversBoom(BouwStatusEnum.Geheel);
                Assert.AreEqual("bouwwerk geen gebouw zijnde", tv.Nodes[2].Text, "re-added nodes are sorted back by id");
            }
        }

        [TestMethod]
        public void GebruiksfunctiesBoom_RuimtenSorterenOpId()
        {
            var sorteerder = new GebruiksfunctiesBoom.NodeSorter();
            // Room nodes carry only a Tag.
            Assert.AreEqual(1, sorteerder.Compare(new TreeNode("b") { Tag = "v12" }, new TreeNode("a") { Tag = "v2" }));
        }

        [TestMethod]
        public void RegelgevingBoom_OpzoekenSelecteertDocumentEnJsonBevatDeBoom()
        {
            using (Form form = new Form())
            {
                RegelgevingBoom boom = new RegelgevingBoom();
                form.Controls.Add(boom);
                form.Show();
                boom.Init();
                List<string> geselecteerd = new List<string>();
                boom.DocumentGeselecteerd += (s, e) => geselecteerd.Add(boom.PadVanGeselecteerdDocument);
                foreach (string key in new[] { "T2", "B4", "B1", "D2", "S1" })
                    boom.Opzoeken(new Document(key));
                CollectionAssert.AreEqual(new[] { "tl/2.1.htm", "bb/2.3.htm", "bb/1.1.htm", "NEN/Constructies/nen1991.pdf", "DivStruc/regeling/bijlage1.htm" }, geselecteerd);

                string json = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");
                boom.SchrijfBoomNaarJSON(json);
                JArray wortels = JArray.Parse(File.ReadAllText(json));
                File.Delete(json);
                CollectionAssert.AreEqual(new[] { "Bouwbesluit", "Regelingen", "NEN" }, wortels.Select(w => (string)w["title"]).ToArray());
                // Goes down from the first root, Bouwbesluit, through its second child and three
                // more levels to the node titled Artikel 2.1 Belastingen.
                JToken artikel = wortels[0]["children"][1]["children"][0]["children"][0]["children"][0];
                Assert.AreEqual("Artikel 2.1 Belastingen", (string)artikel["title"]);
                // The article's first child carries the same path that the T2 lookup selected.
                Assert.AreEqual("tl/2.1.htm", (string)artikel["children"][0]["key"]);
                Assert.AreEqual("true", (string)wortels[2]["isFolder"]);
            }
        }

        [TestMethod]
        public void Favorieten_SleutelsInVolgordeNullVoegtNietsToe()
        {
            using (FavorietenControl favorieten = new FavorietenControl())
            {
                favorieten.Initialiseer(new List<string> { "B3", "D1" });
                // The second call with null keeps B3 and D1, and Toevoegen then appends T2 at the
                // end.
                favorieten.Initialiseer(null);
                favorieten.Toevoegen(new Document("T2"));
                CollectionAssert.AreEqual(new[] { "B3", "D1", "T2" }, favorieten.GeefKeys());
                ListBox lijst = favorieten.Controls.OfType<ListBox>().Single();
                // The list shows the article title of the first key, B3, not the key itself.
                Assert.AreEqual("Artikel 2.2a Wind en sneeuw", lijst.Items[0].ToString());
                string getoond = null;
                favorieten.ToonArtikel += (s, e) => getoond = favorieten.KeyVanSelectie;
                lijst.SelectedIndex = 1;
                // Selecting the second row raises ToonArtikel with its key, D1.
                Assert.AreEqual("D1", getoond);
            }
        }
    }
}
