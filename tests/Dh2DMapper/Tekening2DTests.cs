/*
 * Checks the 2D drawing classes on a fixed three-element model. Dh2DMapper renders the model to a
 * bitmap whose pixels are sampled at known model points. Dh2DViewer is driven inside a real form
 * by simulated mouse drags and a menu click. Model2D.Maak builds a fresh model and style set on
 * each call, tying every element to its own style and a layer. Each pixel check renders again, so
 * a mapper property set just before it shows in the sample.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DhGeometrie;
using FenleRex;
using FenleRexToolControls;
using FenleRexToolForms;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.Tekenen2D
{
    /// <summary>
    /// Een grijs vlak (0..100, laag A) en een blauwe lijn (y = 150, laag B) met een controlepunt.
    /// </summary>
    public static class Model2D
    {
        public static DhGe2DModel Maak(out DhGeDefinities Stijlen)
        {
            DhGeometrie.DhDll.Opstarten();
            Stijlen = new DhGeDefinities();
            var model = new DhGe2DModel(SnedeType.BovenAanzicht);
            var vlak = new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(new[] { new DhGePunt(0, 0, 0), new DhGePunt(100, 0, 0), new DhGePunt(100, 100, 0), new DhGePunt(0, 100, 0) }.ToList())), new DhGeSchaalSet(true));
            var lijn = new DhGe1DElement(new DhGePolylijn(new DhGePunt(0, 150, 0), new DhGePunt(100, 150, 0)), new DhGeSchaalSet(true));
            Voeg(model, Stijlen, vlak, "A", Color.Black, Color.Gray);
            Voeg(model, Stijlen, lijn, "B", Color.Blue, null);
            Voeg(model, Stijlen, new DhGeControlePunt(new DhGePunt(50, 200, 0), new DhGeSchaalSet(true)), "B", Color.Red, null);
            return model;
        }

        static void Voeg(DhGe2DModel Model, DhGeDefinities Stijlen, DhGeElement Element, string Laag, Color Lijn, Color? Vulling)
        {
            // Each element gets its own style: a 0.5 line in the colour Lijn, plus a solid fill on
            // all scales only when Vulling is given. As a result only the square is filled.
            var stijl = new DhGeTekenStijl();
            stijl.LijnStijl.Add(new DhGeSchaalLijnStijl(Lijn, new DhGeSchaalSet(true)) { Dikte = 0.5 });
            if (Vulling.HasValue) stijl.VlakStijl.Add(new DhGeVlakMassief(Vulling.Value, new DhGeSchaalSet(true)));
            Stijlen.Add(stijl);
            Element.StijlObjectId = stijl.ObjectId;
            Element.Laag = new DhGeLaag(Laag);
            Model.Add(Element);
        }
    }

    [TestClass]
    public class Tekening2DTests
    {
        static Dh2DMapper.Dh2DMapper Mapper(out DhGe2DModel Model)
        {
            Model = Model2D.Maak(out DhGeDefinities stijlen);
            var mapper = new Dh2DMapper.Dh2DMapper(200, 200) { AchtergrondKleur = Color.White, SelectieKleur = Color.Orange, AfbeeldDefinities = stijlen, Model = Model };
            // The view is 120 wide and 220 high in model units. Pixel assumes that the 220 height
            // sets the scale for both axes of the 200 x 200 bitmap.
            mapper.ZetZoom(new DhGeBoundingBox(-10, 110, -10, 210, 0, 0));
            return mapper;
        }

        // Pixel van modelpunt (x, y): de mapper beeldt -10..110 x -10..210 af op 200 x 200 (y omhoog).
        static Color Pixel(Dh2DMapper.Dh2DMapper Mapper, double x, double y)
        {
            Mapper.ToonModel(out Bitmap beeld);
            // The scale is 200/220 = 0.909, with model point (50, 100) at pixel (100, 100). For
            // example, (50, 150) maps to column 100 and row 100 - 45.5 = 54.5, which rounds to 55.
            // The point (50, 50) maps to row 145.
            double schaal = 200 / 220.0;
            return beeld.GetPixel((int)Math.Round(100 + (x - 50) * schaal), (int)Math.Round(100 - (y - 100) * schaal));
        }

        [TestMethod]
        public void BitmapToontVlakLijnEnSelectie()
        {
            var mapper = Mapper(out DhGe2DModel model);
            Assert.AreEqual(Color.Gray.ToArgb(), Pixel(mapper, 50, 50).ToArgb());
            Assert.AreEqual(Color.Blue.ToArgb(), Pixel(mapper, 50, 150).ToArgb());
            // Model y 120 lies between the square and the line, so only the background shows
            // there.
            Assert.AreEqual(Color.White.ToArgb(), Pixel(mapper, 50, 120).ToArgb());
            var ids = new DhGeObjectIds();
            ids.Add(model[0].KoppelId);
            // Selecting the square's KoppelId draws its fill in SelectieKleur.
            mapper.Selectie = ids;
            Assert.AreEqual(Color.Orange.ToArgb(), Pixel(mapper, 50, 50).ToArgb());
            // Een nieuw model maakt de selectie leeg.
            mapper.Model = Model2D.Maak(out _);
            Assert.AreEqual(0, mapper.Selectie.Count);
        }

        [TestMethod]
        public void LagenEnElementfilterLatenElementenWeg()
        {
            var mapper = Mapper(out DhGe2DModel model);
            // With only layer A shown, the line on layer B disappears while the square stays.
            // Setting Lagen to null removes the layer filter again.
            mapper.Lagen = new[] { new DhGeLaag("A") };
            Assert.AreEqual(Color.White.ToArgb(), Pixel(mapper, 50, 150).ToArgb());
            Assert.AreEqual(Color.Gray.ToArgb(), Pixel(mapper, 50, 50).ToArgb());
            mapper.Lagen = null;
            // This filter keeps everything except Elementen2D. The square, a DhGe2DElement, drops
            // out while the 1D line is still drawn.
            mapper.ElementFilter = ElementFilters.Alle & ~ElementFilters.Elementen2D;
            Assert.AreEqual(Color.White.ToArgb(), Pixel(mapper, 50, 50).ToArgb());
            Assert.AreEqual(Color.Blue.ToArgb(), Pixel(mapper, 50, 150).ToArgb());
        }

        [TestMethod]
        public void WeergaveMappingVerbergtStatus()
        {
            var mapper = Mapper(out DhGe2DModel model);
            // An element with status Markering is not drawn by default. The model is assigned
            // again before the next render.
            model[0].WeergaveStatus = WeergaveStatusType.Markering;
            mapper.Model = model;
            Assert.AreEqual(Color.White.ToArgb(), Pixel(mapper, 50, 50).ToArgb());
            // Mapping Markering to Standaard for 2D elements makes the square gray again.
            mapper.ZetWeergaveMapping(ElementFilters.Elementen2D, WeergaveStatusType.Markering, WeergaveWijze.Standaard);
            Assert.AreEqual(Color.Gray.ToArgb(), Pixel(mapper, 50, 50).ToArgb());
        }

        static void Sleep(Control Gdi, Point Van, Point Tot)
        {
            // OnMouseDown, OnMouseMove and OnMouseUp are protected on Control, so they are invoked
            // through reflection with a left-button MouseEventArgs. Capture is set only around the
            // move, as it is during a held drag.
            Action<string, Point> muis = (naam, p) => typeof(Control).GetMethod(naam, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Gdi, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
            muis("OnMouseDown", Van);
            Gdi.Capture = true;
            muis("OnMouseMove", Tot);
            Gdi.Capture = false;
            muis("OnMouseUp", Tot);
        }

        [TestMethod]
        public void ViewerZoomtVerschuiftSelecteertEnKiestLagen()
        {
            DhGe2DModel model = Model2D.Maak(out DhGeDefinities stijlen);
            using (var form = new Form { ClientSize = new Size(300, 300) })
            {
                var viewer = new Dh2DViewer.Dh2DViewer { Dock = DockStyle.Fill };
                form.Controls.Add(viewer);
                // The form is shown so that the viewer and its inner control get real client sizes
                // for the drags below.
                form.Show();
                viewer.Model = model;
                viewer.AfbeeldDefinities = stijlen;
                viewer.ZetZoomGeheel();
                // The drawing surface is a private field of the viewer, fetched by reflection so
                // that the drags can be sent to it.
                var gdi = (Control)typeof(Dh2DViewer.Dh2DViewer).GetField("gdictrlAanzicht", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewer);
                int w = gdi.ClientSize.Width, h = gdi.ClientSize.Height;
                double zoom = viewer.Zoom;

                viewer.Tools.MuisModus = MuisModi.Zoomen;
                // The zoom drag covers the middle half of each side. A rectangle of half the width
                // and height must double Zoom, within 5 percent.
                Sleep(gdi, new Point(w / 4, h / 4), new Point(3 * w / 4, 3 * h / 4));
                Assert.AreEqual(2 * zoom, viewer.Zoom, zoom * 0.05);

                viewer.Tools.MuisModus = MuisModi.Verschuiven;
                double x = viewer.Centrum.x;
                // Dragging 50 pixels to the right must move the viewed centre to a smaller x.
                Sleep(gdi, new Point(w / 2, h / 2), new Point(w / 2 + 50, h / 2));
                Assert.IsTrue(viewer.Centrum.x < x);

                viewer.ZetZoomGeheel();
                viewer.Tools.MuisModus = MuisModi.Selecteren;
                // The value -1 means SelectieVeranderd has not fired yet. The drag from the left
                // edge at mid-height to the bottom-right corner must report only the square.
                int gemeld = -1;
                viewer.SelectieVeranderd += (s, e) => gemeld = e.Selectie.Count;
                Sleep(gdi, new Point(1, h / 2), new Point(w - 1, h - 1));
                Assert.AreEqual(1, gemeld);
                Assert.AreEqual(model[0].KoppelId, viewer.Selectie[0]);

                // The timer is started before the menu click and polls every 50 ms until a
                // LagenForm is open. It then stops itself so that it acts once, unchecks layer B
                // and presses OK.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var dialoog = Application.OpenForms.OfType<LagenForm>().FirstOrDefault();
                    if (dialoog == null) return;
                    timer.Stop();
                    var lijst = (CheckedListBox)dialoog.Controls["clbLijst"];
                    lijst.SetItemChecked(lijst.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "B"), false);
                    ((Button)dialoog.Controls["btnOK"]).PerformClick();
                };
                timer.Start();
                viewer.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "Lagen...").PerformClick();
                CollectionAssert.AreEqual(new[] { "A" }, viewer.Lagen.Select(l => l.Naam).ToArray());
            }
        }
    }
}
