/*
 * Tests SVG export of a 2D model built by Model2D.Maak through three exporters: a view with
 * navigation and selection scripts, a plot with an HTML page around it, and an editor. Each test
 * builds its own model and definitions, so no state passes between tests. Only
 * ScriptsWordenGeschreven touches disk, in a temp folder of its own. Elements are found with XPath
 * on the serialised XmlDocument, using local-name() where the nested svg and defs elements are
 * namespaced.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using DhGeometrie;
using EvviFen;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.Tekenen2D
{
    [TestClass]
    public class SvgExportTests
    {
        /// <summary>
        /// Every call builds a new 400 x 300 view over the given model, so each export in a test
        /// starts from fresh view state; SelectieToestaan is switched on because the selection
        /// checks below depend on it.
        /// </summary>
        static ConversieSvgView Weergave(DhGe2DModel Model, DhGeDefinities Stijlen)
        {
            var weergave = new ConversieSvgView(400, 300) { SelectieToestaan = true };
            weergave.Modellen.Add(new DeelModel(Model));
            weergave.AfbeeldDefinities = Stijlen;
            return weergave;
        }

        [TestMethod]
        public void WeergaveDocumentMetNavigatieEnSelectie()
        {
            DhGe2DModel model = Model2D.Maak(out DhGeDefinities stijlen);
            // The callback sets Locatie to "js", and the script hrefs asserted below are expected
            // to begin with that folder.
            XmlDocument doc = Weergave(model, stijlen).Serialiseer(a => a.Locatie = "js");
            XmlElement wortel = doc.DocumentElement;
            Assert.AreEqual("400", wortel.GetAttribute("width"));
            XmlNode groep = wortel.SelectSingleNode("*[@id='_navigatable']");
            // The navigable group should hold three elements carrying selidi, and its script
            // should name the first model object's KoppelId in Guid "N" form (32 hex digits, no
            // hyphens).
            Assert.AreEqual(3, groep.SelectNodes("*[@selidi]").Count);
            StringAssert.Contains(groep.SelectSingleNode("script").InnerText, model[0].KoppelId.Id.ToString("N"));
            CollectionAssert.AreEqual(new[] { "js/SVGNavigate.min.js", "js/SVGNavigateUI.min.js", "js/SVGSelect.min.js" },
                wortel.SelectNodes("script").Cast<XmlElement>().Select(s => s.GetAttribute("href", "http://www.w3.org/1999/xlink")).ToArray());
            Assert.AreEqual(7, wortel.SelectNodes("*[local-name()='svg']/*[@nav]").Count);
            Assert.IsNotNull(wortel.SelectSingleNode("*[local-name()='defs']/*[local-name()='style'][@title='selcss']"));
        }

        [TestMethod]
        public void ScriptsWordenGeschreven()
        {
            // A Guid in the folder name keeps runs apart, and the finally block removes the folder
            // even when an assertion fails.
            string map = Path.Combine(Path.GetTempPath(), "svgscripts_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(map);
            try
            {
                ConversieSvgEdit.SchrijfScripts(map);
                // AreEquivalent ignores order but not count, so exactly these six minified scripts
                // must be written, with nothing missing and nothing extra.
                CollectionAssert.AreEquivalent(new[] { "SVGQuery", "SVGEditor", "SVGNavigate", "SVGNavigateUI", "SVGModify", "SVGConfine" },
                    Directory.GetFiles(map, "*.min.js").Select(f => Path.GetFileName(f).Replace(".min.js", "")).ToArray());
                StringAssert.Contains(File.ReadAllText(Path.Combine(map, "SVGNavigate.min.js")), "function navZoom");
            }
            finally { Directory.Delete(map, true); }
        }

        [TestMethod]
        public void TweeKeerExporterenVerplaatstHetMarkeerpuntNiet()
        {
            DhGe2DModel model = Model2D.Maak(out DhGeDefinities stijlen);
            // Each call to punt exports a freshly built view and reads the x attribute of the
            // element with selidi 2, so comparing two calls checks that export gives the same
            // result when repeated.
            Func<string> punt = () => ((XmlElement)Weergave(model, stijlen).Serialiseer().SelectSingleNode("//*[@selidi='2']")).GetAttribute("x");
            string eerste = punt();
            Assert.AreEqual(eerste, punt());
            // Single throws unless the model has exactly one control point, and its x must still
            // be 50 after two exports, so exporting must leave the model unchanged.
            Assert.AreEqual(50, model.OfType<DhGeControlePunt>().Single().Punt.x);
        }

        [TestMethod]
        public void PlotEnHtml()
        {
            DhGe2DModel model = Model2D.Maak(out DhGeDefinities stijlen);
            var plot = new ConversieSvgPlot(297, 210) { Model = model, AfbeeldDefinities = stijlen };
            plot.ZetZoomGeheel();
            XmlDocument doc = plot.Serialiseer(out string html);
            Assert.AreEqual("297mm", doc.DocumentElement.GetAttribute("width"));
            XmlElement binnen = (XmlElement)doc.DocumentElement.SelectSingleNode("*[local-name()='svg']");
            // Het model (110 x 220 na 10% marge) past in de hoogte van het blad en staat midden op het blad.
            Assert.AreEqual("105mm", binnen.GetAttribute("width"));
            // Worked numbers: the scale is 210 / 220, so the width is 110 * 210 / 220 = 105 mm,
            // and centring on the 297 mm sheet gives x = (297 - 105) / 2 = 96 mm.
            Assert.AreEqual("96mm", binnen.GetAttribute("x"));
            // html is a composite format string, and its {0} receives the file name of the SVG.
            StringAssert.Contains(string.Format(html, "plot.svg"), "<img src=\"plot.svg\" width=\"100%\" height=\"794\" />");
        }

        [TestMethod]
        public void EditorWeigertFouteAanroepen()
        {
            DhGe2DModel model = Model2D.Maak(out DhGeDefinities stijlen);
            var editor = new ConversieSvgEdit(400, 300);
            editor.Modellen.Add(new DeelModel(model));
            editor.AfbeeldDefinities = stijlen;
            // The calls are expected to fail in this order: an unknown Guid, a null script
            // callback, and a callback that leaves Locatie unset; a callback that sets Locatie
            // gives a document containing the _modifiable element.
            Assert.ThrowsException<InvalidOperationException>(() => editor.Serialiseer(Guid.NewGuid()));
            Assert.ThrowsException<ArgumentNullException>(() => editor.Serialiseer((ConversieSvg.ScriptsCallbackDelegate)null));
            Assert.ThrowsException<InvalidOperationException>(() => editor.Serialiseer(a => { }));
            XmlDocument doc = editor.Serialiseer(a => a.Locatie = "js");
            Assert.IsNotNull(doc.DocumentElement.SelectSingleNode("//*[@id='_modifiable']"));
            Assert.ThrowsException<FormatException>(() => editor.Serialiseer("_eigen"));
            // Serialising by an ObjectId gives an element whose selid is that id in "N" form,
            // while the string "_eigen" is rejected with a FormatException.
            Assert.AreEqual(model[0].ObjectId.Id.ToString("N"), editor.Serialiseer(model[0].ObjectId).GetAttribute("selid"));
            Assert.ThrowsException<IndexOutOfRangeException>(() => new ConversieSvg.NavigatieUI(5));
        }
    }
}
