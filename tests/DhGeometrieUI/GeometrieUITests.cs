/*
 * Exercises the geometry viewer inside the application shell. A small geometry is saved to a
 * temporary .dhg file, read back into a new document and opened through the shell's open action.
 * The tests then find the model tree and 2D viewer by walking the control hierarchy. The first
 * test checks the tree layout and selection by node text; the second feeds the differences between
 * the loaded geometry and a modified copy into the tree, then copies an element to the clipboard.
 * Each test builds its own shell through Open and disposes it at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DhGeometrie;
using DhGeometrieUI;
using EldaRio;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhGeometrieUI045
{
    [TestClass]
    public class GeometrieUITests
    {
        /// <summary>
        /// Builds one top-view section with two elements: index 0 is a 4000 x 3000 rectangular
        /// surface and index 1 is a line from (0,0) to (5000,5000). The tests rely on this order
        /// when they index the section.
        /// </summary>
        static DhGeGeometrie Geometrie()
        {
            var geo = new DhGeGeometrie();
            var snede = new DhGe2DModel(SnedeType.BovenAanzicht);
            snede.Add(new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(new[] { new DhGePunt(0, 0, 0), new DhGePunt(4000, 0, 0), new DhGePunt(4000, 3000, 0), new DhGePunt(0, 3000, 0) })), new DhGeSchaalSet(true)));
            snede.Add(new DhGe1DElement(new DhGePolylijn(new DhGePunt(0, 0, 0), new DhGePunt(5000, 5000, 0))));
            geo.Snedes.Add(snede);
            return geo;
        }

        /// <summary>The shell as DhApp builds it with the geometry subject, and a .dhg document opened in it as DhAppOnderwerp does.</summary>
        static DhWinForm Open(DhGeGeometrie geo)
        {
            var hoofd = new DhWinForm();
            hoofd.Dialoog.Attach(hoofd, new DhHoofdMenu(hoofd));
            hoofd.MaakStandaardMenu();
            var onderwerp = new DhGeOnderwerp();
            onderwerp.Opstarten();
            onderwerp.InitialiseerDialoog(hoofd);
            hoofd.Dialoog.ShowAllControls();
            // A GUID file name keeps repeated runs from sharing a file. The file only has to exist
            // until the second document has read it, so it is deleted right after Lezen.
            string bestand = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dhg");
            // Saving and reading back through two separate documents means the shell is given the
            // deserialised geometry, not the instance passed in.
            var opslaan = new DhGeDocument();
            opslaan.ForceerBestandsNaam(bestand);
            opslaan.Inhoud = new DhGeInhoud { Container = geo };
            Assert.IsTrue(opslaan.Opslaan().Resultaat);
            var document = new DhGeDocument();
            document.ForceerBestandsNaam(bestand);
            Assert.IsTrue(document.Lezen().Resultaat);
            File.Delete(bestand);
            hoofd.Dialoog.ZetHuidig("DhGeGeometrie", ((DhGeInhoud)document.Inhoud).Container);
            Assert.IsTrue(hoofd.VoerAktieUit(new DhAktieOpenen { TeOpenen = document }));
            return hoofd;
        }

        /// <summary>
        /// Depth-first search that returns c itself when it is a T, otherwise the first match among
        /// its children in Controls order, or null when there is none.
        /// </summary>
        static T Zoek<T>(Control c) where T : Control =>
            c as T ?? c.Controls.Cast<Control>().Select(Zoek<T>).FirstOrDefault(x => x != null);

        [TestMethod]
        public void Viewer_ToontGeopendeGeometrieInBoomEnViewer()
        {
            using (var hoofd = Open(Geometrie()))
            {
                var viewer = (Control)hoofd.Dialoog.GetControl("2DViewer");
                Assert.IsInstanceOfType(viewer, typeof(DhGeom2DViewer));
                var boom = Zoek<DhGeModelDefinitieBoom>(viewer);
                var tree = Zoek<TreeView>(boom);
                // Six top-level nodes are expected, with the single section from Geometrie at
                // index 5 and its two elements as children in insertion order.
                Assert.AreEqual(6, tree.Nodes.Count);
                var snede = (DhGe2DModel)tree.Nodes[5].Tag;
                Assert.AreEqual(2, tree.Nodes[5].Nodes.Count);
                Assert.IsNotNull(Zoek<Dh2DViewer.Dh2DViewer>(viewer).Model);

                DhGeElement gekozen = null;
                // The handler captures the element reported by the selection event, so the
                // assertion can check that selecting by text reports the section's own element
                // instance.
                boom.ElementGeselecteerd += (s, e) => gekozen = e;
                Assert.IsTrue(boom.SelecteerItem(tree.Nodes[5].Nodes[1].Text));
                Assert.AreSame(snede[1], gekozen);
                Assert.AreSame(snede, boom.HuidigModel);
                // An unknown node text makes SelecteerItem return false instead of throwing.
                Assert.IsFalse(boom.SelecteerItem("bestaat niet"));
            }
        }

        [TestMethod]
        public void Boom_SelecteertVerschilEnKopieertNaarKlembord()
        {
            var geo = Geometrie();
            using (var hoofd = Open(geo))
            {
                var boom = Zoek<DhGeModelDefinitieBoom>((Control)hoofd.Dialoog.GetControl("2DViewer"));
                var tree = Zoek<TreeView>(boom);
                var snede = (DhGe2DModel)tree.Nodes[5].Tag;
                // The copy differs only in the line's end point, (6000,5000) instead of
                // (5000,5000), so the difference lies in element 1.
                var ander = Geometrie();
                ((DhGe1DElement)ander.Snedes[0][1]).Polylijn = new DhGePolylijn(new DhGePunt(0, 0, 0), new DhGePunt(6000, 5000, 0));
                var verschillen = new DhResultaten();
                // The comparison uses the current document's container, the one the tree shows, so
                // the selected node's Tag can be checked by reference against the tree's own
                // section.
                var geladen = ((DhGeInhoud)((DhGeDocument)hoofd.Dialoog.GeefHuidig("DhGeDocument")).Inhoud).Container;
                Assert.IsFalse(geladen.GeometrieEquals(ander, verschillen));
                // SelecteerVerschil is expected to select the tree node of the element named in
                // the differences, element 1 here.
                boom.SelecteerVerschil(verschillen);
                Assert.AreSame(snede[1], tree.SelectedNode.Tag);

                tree.SelectedNode = tree.Nodes[5].Nodes[0];
                // The copy is triggered through the context menu item named KopieerItem and acts
                // on the selected node, the rectangle surface. The clipboard content is then
                // compared geometrically, not by reference.
                boom.ContextMenuStrip.Items["KopieerItem"].PerformClick();
                Assert.IsTrue(DhGeKlembord.ClipboardCheck());
                Assert.IsTrue(snede[0].GeometrieEquals(DhGeKlembord.ClipboardRead(), new DhResultaten()));
            }
        }
    }
}
