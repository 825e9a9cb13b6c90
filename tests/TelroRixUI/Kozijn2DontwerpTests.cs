/*
 * Drives the frame editor's design control the way a user would. Each test makes a session
 * current, stretches a frame to size and shows the editor. It then reaches private fields and
 * event handlers by reflection to select cells, split, merge, resize and place fillings. Every
 * check reads the grid as a rounded width x height per cell. The session factory function is
 * static, so each test installs its own session before building the editor.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DhGeometrie;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TelroRix;
using TelroRixUI;

namespace Dh.Tests.TelroRixUI075
{
    [TestClass]
    public class Kozijn2DontwerpTests
    {
        /// <summary>
        /// These are private instance members, the only kind Veld reads; Roep also accepts public
        /// ones.
        /// </summary>
        const BindingFlags Prive = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Registers a fresh session as current and sets its column and row counts. It reads the
        /// series licence, stretches a new frame to 1800 x 1200 and shows an editor. The editor's
        /// Ontwerp works on that session's active segment.
        /// </summary>
        static FormKozijnEditor Editor(int kolommen, int rijen)
        {
            var sessie = new DhKozijnSessie();
            DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => sessie);
            sessie.ZetUserInstellingenValidatie();
            sessie.GebruikerInstellingen.Kolommen = kolommen;
            sessie.GebruikerInstellingen.Rijen = rijen;
            sessie.SerieLicentie = DhKozijnSerieLicentie.Lees();
            sessie.Kozijn = new DhKozijn(1, null);
            sessie.Kozijn.kozijn_Oprekken(sessie.Kozijn.ActiefSegment.Grid, sessie, 1800, 1200, true, true, false);
            var editor = new FormKozijnEditor();
            editor.Show();
            return editor;
        }

        static T Veld<T>(Kozijn2DontwerpControl o, string naam) => (T)typeof(Kozijn2DontwerpControl).GetField(naam, Prive).GetValue(o);

        /// <summary>
        /// Calls a handler as a click would. The sender defaults to the control itself and the
        /// event args default to EventArgs.Empty.
        /// </summary>
        static void Roep(Kozijn2DontwerpControl o, string handler, object sender = null, object e = null) =>
            typeof(Kozijn2DontwerpControl).GetMethod(handler, Prive | BindingFlags.Public).Invoke(o, new[] { sender ?? o, e ?? EventArgs.Empty });

        /// <summary>Selects grid cells in the viewer and raises its selection event, as a click does.</summary>
        static void Selecteer(Kozijn2DontwerpControl o, params int[] cellen)
        {
            // The viewer knows each cell by the KoppelId of its drawing face. The same ids become
            // both the viewer's selection and the event args handed to its private handler.
            var ids = new DhGeObjectIds();
            foreach (int c in cellen)
                ids.Add(o.Segment.Grid.Vlakken[c].TekenVlak.KoppelId);
            var viewer = Veld<Dh2DViewer.Dh2DViewer>(o, "dh2DViewer1");
            viewer.Selectie = ids;
            typeof(Dh2DViewer.Dh2DViewer).GetMethod("gdictrlAanzicht_SelectieVeranderd", Prive).Invoke(viewer, new object[] { viewer, new FenleRex.SelectieVeranderdEventArgs(ids) });
        }

        static string Cellen(DhKozijnGrid grid) => Cellen(grid.Vlakken);

        /// <summary>
        /// For example, a single 1800 x 1200 cell split once gives 900x1200 900x1200, listed in the
        /// grid's own cell order.
        /// </summary>
        static string Cellen(System.Collections.Generic.IEnumerable<FrameGridCell> vlakken) => string.Join(" ", vlakken.Select(c => Math.Round(c.Bounds().Lengte) + "x" + Math.Round(c.Bounds().Hoogte)));

        [TestMethod]
        public void OntwerpDeeltEnPlaatstAlleenMetSerie()
        {
            using (FormKozijnEditor editor = Editor(1, 1))
            {
                Kozijn2DontwerpControl ontwerp = editor.Ontwerp;
                Assert.AreSame(DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment, ontwerp.Segment);
                int gewijzigd = 0;
                ontwerp.KozijnGewijzigd += (s, e) => gewijzigd++;

                Selecteer(ontwerp, 0);
                Assert.AreEqual("1800 x 1200", Veld<TelroRixUI.Controls.KozijnVullingMaat>(ontwerp, "kozijnVullingMaat1").Maten);
                // Splitting the one 1800 wide cell into a row of two halves it and raises
                // KozijnGewijzigd exactly once.
                Roep(ontwerp, "cmenu_grid_plus_splits_rij_Click");
                Assert.AreEqual("900x1200 900x1200", Cellen(ontwerp.Segment.Grid));
                Assert.AreEqual(1, gewijzigd);

                // no series is licensed: the filling trees stay empty and a click on a turn button places nothing
                Selecteer(ontwerp, 1);
                Assert.AreEqual(0, Veld<TreeView>(ontwerp, "tree_vulVast").Nodes.Count);
                Roep(ontwerp, "btn_draai_Click", Veld<Button>(ontwerp, "btn_draai01"));
                Assert.AreEqual(0, ontwerp.Segment.Aanzicht.Vullingen.Count);
            }
        }

        [TestMethod]
        public void MaatpaneelWijzigtDeKolom()
        {
            using (FormKozijnEditor editor = Editor(2, 1))
            {
                Kozijn2DontwerpControl ontwerp = editor.Ontwerp;
                Selecteer(ontwerp, 0);
                TextBox maten = Veld<TelroRixUI.Controls.KozijnVullingMaat>(ontwerp, "kozijnVullingMaat1").Controls.OfType<TextBox>().Single();
                maten.Text = "600 x 1200";
                // Enter is simulated through the text box's protected OnKeyDown. The first column
                // becomes 600, so the grid is 600 + 900 = 1500 wide, and the panel rewrites its
                // text per column and row.
                typeof(TextBox).GetMethod("OnKeyDown", Prive).Invoke(maten, new object[] { new KeyEventArgs(Keys.Enter) });
                Assert.AreEqual("600x1200 900x1200", Cellen(ontwerp.Segment.Grid));
                Assert.AreEqual(1500, Math.Round(ontwerp.Segment.Grid.Breedte));
                Assert.AreEqual("kolommen 600 900  rijen 1200", maten.Text);
            }
        }

        [TestMethod]
        public void WizardOpentHetOntwerp()
        {
            string map = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "kozijnwizard" + Guid.NewGuid().ToString("N"));
            string uit = Voorbeeld.Draai("KozijnOntwerp wizard " + map + " rij=0 info ok");
            StringAssert.Contains(uit, "rij=0: 3x3 ");
            // the info form (with the wizard's project) proposes the first free mark; OK saves the frame with it as an instance of the session's model
            StringAssert.Contains(uit, "info: merk 1");
            StringAssert.Contains(uit, "wizard Kozijn: Geslaagd, kozijn Kozijn merk 1, 2000 x 3000, in het model: True");
        }

        [TestMethod]
        public void SamenvoegenEnSplitsenVanGridvlakken()
        {
            using (FormKozijnEditor editor = Editor(3, 1))
            {
                Kozijn2DontwerpControl ontwerp = editor.Ontwerp;
                // There are three 600 wide columns. Merging the first two gives one 1200 cell and
                // empties the viewer's selection.
                Selecteer(ontwerp, 0, 1);
                Roep(ontwerp, "btn_grid_samenvoegen_Click");
                Assert.AreEqual("1200x1200 600x1200", Cellen(ontwerp.Segment.Grid));
                Assert.AreEqual(0, Veld<Dh2DViewer.Dh2DViewer>(ontwerp, "dh2DViewer1").Selectie.Count);

                // a cell that was never merged cannot be split: nothing changes
                Selecteer(ontwerp, 1);
                Roep(ontwerp, "btn_grid_splits_Click");
                Assert.AreEqual("1200x1200 600x1200", Cellen(ontwerp.Segment.Grid));

                Selecteer(ontwerp, 0);
                Roep(ontwerp, "btn_grid_splits_Click");
                // Splitting the merged cell restores three 600 columns. Ordering by KolomBegin
                // keeps the string independent of where the new cell lands in Vlakken.
                Assert.AreEqual("600x1200 600x1200 600x1200", Cellen(ontwerp.Segment.Grid.Vlakken.OrderBy(c => c.KolomBegin)));
            }
        }
    }
}
