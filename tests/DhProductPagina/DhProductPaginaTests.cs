/*
 * Tests product-page item sets. Typed items are built into sets, saved as .pp documents in a
 * temporary product-page folder and read back by name, and the object-link cache is built over all
 * saved sets. The save-and-read test calls Opstarten and sets a fresh DigiHuis path before any
 * save. It resets that path in finally, so later code does not write into the temporary folder.
 * The other tests cover an XML round trip of a single item, which item types accept a file name,
 * and reading a version 1 set.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DhProductPagina;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using T = DhProductPagina.DhPPItem.DhPPItemType;

namespace DhProductPaginaTests
{
    [TestClass]
    public class DhProductPaginaTests
    {
        /// <summary>
        /// These ids are created once per run and shared by the tests, so link lists can be
        /// compared by value.
        /// </summary>
        static readonly Guid A = Guid.NewGuid(), B = Guid.NewGuid(), C = Guid.NewGuid();

        /// <summary>
        /// Saves a set under a forced file name in the DigiHuis product-page folder. It asserts
        /// that the save succeeded and calls VerwijderCache before the set is read back by name.
        /// </summary>
        static void Sla(string naam, DhPPItemSet set)
        {
            var doc = new DhPPItemSetDocument();
            doc.ForceerBestandsNaam(Path.Combine(DhConfiguratie.GeefProductPaginaPad(DhConfiguratie.NivoType.DigiHuis), naam + ".pp"));
            doc.Inhoud = set;
            Assert.IsTrue(doc.Opslaan().Resultaat);
            doc.VerwijderCache();
        }

        [TestMethod]
        public void ItemSets_SavedLoadedAndLinked()
        {
            DhProductPagina.DhDll.Opstarten();
            DhConfiguratie.ZetDigiHuisPad(Path.Combine(Path.GetTempPath(), "pp" + Guid.NewGuid().ToString("N")));
            try
            {
                var actie = new DhPPItemSet("Actie");
                var nieuws = new DhPPItem(T.Nieuws) { Bestandsnaam = "n.html", HTMLPlaatjeBestandsnaam = "f.png", GeldigVanaf = new DateTime(2024, 3, 5, 14, 30, 0) };
                actie.Add(nieuws);
                // Inserting at index 0 pushes the news item to index 1, which is why the checks
                // below read gelezen[1] for it.
                actie.Insert(0, new DhPPItem(T.RegelgevingPagina) { Bestandsnaam = "r.html" });
                // Adding A, B, A and then removing A once leaves B, A: a duplicate is kept, and
                // the removal takes the first occurrence.
                actie.VoegtoeDeelObjectKoppeling(A); actie.VoegtoeDeelObjectKoppeling(B); actie.VoegtoeDeelObjectKoppeling(A);
                actie.VerwijderDeelObjectKoppeling(A);
                Sla("Actie", actie);
                var tweede = new DhPPItemSet("Tweede");
                tweede.VoegtoeDeelObjectKoppeling(B); tweede.VoegtoeDeelObjectKoppeling(C);
                Sla("Tweede", tweede);
                // A file without the .pp extension sits in the same folder, and the link read must
                // ignore it.
                File.WriteAllText(Path.Combine(DhConfiguratie.GeefProductPaginaPad(DhConfiguratie.NivoType.DigiHuis), "geen.txt"), "x");

                var gelezen = DhPPHelpers.GeefProductItemSet("Actie");
                Assert.AreEqual("Actie", gelezen.ItemSetNaam);
                // The regulation page is located under a Regelgeving folder, whereas the news
                // image below is located under the set name Actie.
                Assert.AreEqual(Path.Combine(@"Data\ProductPagina", "Regelgeving", "r.html"), gelezen[0].GeefBestandsSolsarenLokatie());
                Assert.AreEqual(Path.Combine(@"Data\ProductPagina", "Actie", "f.png"), gelezen[1].GeefHTMLPlaatjeSolsarenLokatie());
                Assert.IsNull(gelezen[1].GeefHTMLLeesMeerSolsarenLokatie());
                // Only the date part of GeldigVanaf survives the save and read; the time of day is
                // dropped.
                Assert.AreEqual(new DateTime(2024, 3, 5), gelezen[1].GeldigVanaf);
                CollectionAssert.AreEqual(new[] { B, A }, gelezen.GeefObjectKoppelingen().Select(k => k.ObjectId).ToArray());

                var cache = DhPPHelpers.LeesProductKoppelingen(DhConfiguratie.NivoType.DigiHuis);
                // B is linked from both sets, so the reverse lookup returns both set names.
                CollectionAssert.AreEquivalent(new[] { "Actie", "Tweede" }, cache.GeefItemSets(B).ToArray());
                CollectionAssert.AreEqual(new[] { B, C }, cache.GeefObjectId("Tweede").ToArray());
                Assert.AreEqual(0, cache.GeefObjectId("geen").Count());
            }
            finally { DhConfiguratie.ZetDigiHuisPad(null); }
        }

        [TestMethod]
        public void Item_KeepsItsIdThroughXml()
        {
            var item = new DhPPItem(T.Banner) { Bestandsnaam = "b.html" };
            var xml = new XmlDocument();
            item.XmlWrite(xml);
            var gelezen = new DhPPItem();
            gelezen.XmlRead(xml);
            Assert.AreEqual(item.ObjectId, gelezen.ObjectId);
            Assert.AreEqual("b.html", gelezen.Bestandsnaam);
        }

        [TestMethod]
        public void Items_FileNamesOnlyForTheirTypes()
        {
            // Setting a file name on a type that takes none throws at once, inside the object
            // initializer.
            Assert.ThrowsException<DhException>(() => new DhPPItem(T.VragenPagina) { Bestandsnaam = "v.html" });
            Assert.ThrowsException<DhException>(() => new DhPPItem(T.NieuwsKlein) { HTMLPlaatjeBestandsnaam = "f.png" });
            var set = new DhPPItemSet("S");
            set.Add(new DhPPItem(T.VragenPagina));
            // An item of a type without a file gives null as its location.
            Assert.IsNull(set[0].GeefBestandsSolsarenLokatie());
        }

        [TestMethod]
        public void VersionOneSet_DropsSmallLogosAndHasNoLinks()
        {
            // Builds a version 1 item element with the given numeric type and file name "b" plus
            // that number, wrapped around a base object with a new Guid.
            string item(int type) => "<DhProductPagina.DhPPItem Versie=\"1\" Type=\"" + type + "\" Bestand=\"b" + type + "\"><DhBasis.DhBasisObject Versie=\"1\" Guid=\"" + Guid.NewGuid() + "\"/></DhProductPagina.DhPPItem>";
            var xml = new XmlDocument();
            xml.LoadXml("<DhProductPagina.DhPPItemSet Versie=\"1\" GeldigVanafAanwezig=\"False\" GeldigTotAanwezig=\"False\"><DhBasis.DhBasisObjectenLijst Versie=\"1\"><DhBasis.DhBasisObject Versie=\"1\" Guid=\"" + Guid.NewGuid() +
                "\"/><ArrayElementen>" + item(5) + item(2) + item(4) + item(3) + "</ArrayElementen></DhBasis.DhBasisObjectenLijst></DhProductPagina.DhPPItemSet>");
            // Opstarten runs before XmlRead, as in the save test.
            DhProductPagina.DhDll.Opstarten();
            var set = new DhPPItemSet();
            set.XmlRead(xml.DocumentElement);
            // Of the four items read, only two remain: Banner with file b2, and a LogoGroot
            // without a file name.
            Assert.AreEqual("Banner b2,LogoGroot ", string.Join(",", Enumerable.Range(0, set.Count).Select(i => set[i].ItemType + " " + set[i].Bestandsnaam)));
            // The version 1 set has no link list, so no object links come out of it.
            Assert.AreEqual(0, set.GeefObjectKoppelingen().Count());
        }
    }
}
