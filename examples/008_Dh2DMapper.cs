/*
 * Reads a text description of a 2D model and renders it off-screen three times with Dh2DMapper:
 * the whole model, the first element selected, and the first layer only. When DISPLAY is set, it
 * also drives a Dh2DViewer in a real window. Lees builds both the model and the style definitions
 * that mapper and viewer draw with. Elements are bound to a style by its ObjectId and to the layer
 * line that last preceded them. The viewer is steered by simulated mouse drags sent to its private
 * drawing control and by a timer that answers the modal layer dialog. Each state is saved as a PNG
 * and printed with zoom, centre and non-white pixel count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DhGeometrie;
using FenleRex;
using FenleRexToolControls;
using FenleRexToolForms;

namespace Examples
{
    /// <summary>
    /// Tekening2D INVOER.txt MAP : a 2D model from INVOER.txt, one element per line:
    ///   stijl NAAM DIKTE LIJNKLEUR [VULKLEUR]    (drawing style: line thickness and colour, solid fill)
    ///   laag NAAM                               (layer of the elements that follow)
    ///   vlak STIJL x,y x,y ...   lijn STIJL x,y x,y ...   punt STIJL x,y
    /// Dh2DMapper draws it to MAP/tekening.png (whole model), MAP/tekening_selectie.png (first element
    /// selected) and MAP/tekening_laag.png (first layer only). Under a display (xvfb-run) it then opens
    /// Dh2DViewer in a window: zooms in with the zoom tool, pans with the pan tool, drags a selection
    /// rectangle over the left half, opens the layer dialog from the context menu (leaves the last layer
    /// out) and saves each state as MAP/viewer_*.png.
    /// </summary>
    public static class Tekening2D
    {
        public static void Run(string[] args)
        {
            DhGeDefinities stijlen;
            DhGe2DModel model = Lees(args[0], out stijlen);
            string map = args[1];
            var mapper = new Dh2DMapper.Dh2DMapper(600, 400) { AchtergrondKleur = Color.White, SelectieKleur = Color.Orange, AfbeeldDefinities = stijlen, Model = model };
            // The view is fitted to the whole model before the first render, and the later mapper
            // images keep that view.
            mapper.ZetZoomGeheel();
            Bewaar(mapper, map, "tekening.png");
            var eerste = new DhGeObjectIds();
            // This needs at least one element to have been read.
            eerste.Add(model[0].KoppelId);
            mapper.Selectie = eerste;
            Bewaar(mapper, map, "tekening_selectie.png");
            // The selection is cleared so the third image differs from the first only by the layer
            // filter.
            mapper.Selectie = null;
            mapper.Lagen = new[] { model[0].Laag };
            Bewaar(mapper, map, "tekening_laag.png");
            // Without a display only the three mapper images are made.
            if (Environment.GetEnvironmentVariable("DISPLAY") != null)
                Viewer(model, stijlen, map);
        }

        /// <summary>Leest het model; regels met een fout worden gemeld en overgeslagen.</summary>
        public static DhGe2DModel Lees(string bestand, out DhGeDefinities Stijlen)
        {
            // The geometry library is started before any geometry object is built.
            DhGeometrie.DhDll.Opstarten();
            var model = new DhGe2DModel(SnedeType.BovenAanzicht);
            Stijlen = new DhGeDefinities();
            var namen = new Dictionary<string, DhGeTekenStijl>();
            var laag = new DhGeLaag("0");
            foreach (string regel in File.ReadAllLines(bestand))
            {
                // A null separator splits on any whitespace, and empty entries are dropped.
                string[] d = regel.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                // Lines with fewer than two words are skipped, so a bare "laag" is ignored.
                if (d.Length < 2 || d[0].StartsWith("#")) continue;
                try
                {
                    DhGeElement e = null;
                    // The points are the words after the second that contain a comma. For example,
                    // "lijn muur 0,0 10,0 10,5" gives three points. A stijl line has no commas, so
                    // its p is empty.
                    List<DhGePunt> p = d.Skip(2).Where(s => s.Contains(',')).Select(Punt).ToList();
                    switch (d[0])
                    {
                        case "stijl":
                            var stijl = new DhGeTekenStijl { Naam = d[1] };
                            // A stijl line needs at least four words, or d[3] throws and the catch
                            // reports it. The thickness uses invariant culture, so it is written
                            // like "0.5".
                            stijl.LijnStijl.Add(new DhGeSchaalLijnStijl(Color.FromName(d[3]), new DhGeSchaalSet(true)) { Dikte = double.Parse(d[2], CultureInfo.InvariantCulture) });
                            if (d.Length > 4) stijl.VlakStijl.Add(new DhGeVlakMassief(Color.FromName(d[4]), new DhGeSchaalSet(true)));
                            Stijlen.Add(stijl);
                            // A second style with the same name replaces the lookup entry, but
                            // both stay in Stijlen.
                            namen[d[1]] = stijl;
                            break;
                        // The layer applies to every following element until the next laag line.
                        // Before any laag line, elements go on layer "0".
                        case "laag": laag = new DhGeLaag(d[1]); break;
                        case "vlak": e = new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(p)), new DhGeSchaalSet(true)); break;
                        case "lijn": e = new DhGe1DElement(new DhGePolylijn(p), new DhGeSchaalSet(true)); break;
                        // Only the first point is used. A punt line without a point throws and is
                        // reported.
                        case "punt": e = new DhGeControlePunt(p[0], new DhGeSchaalSet(true)); break;
                        default: Console.WriteLine("onbekende regel: " + regel); break;
                    }
                    // Stijl, laag and unknown lines leave e null and end here.
                    if (e == null) continue;
                    // An element whose style name is unknown is still added, without a style id.
                    if (!namen.ContainsKey(d[1])) Console.WriteLine($"{regel}: tekenstijl {d[1]} bestaat niet");
                    else e.StijlObjectId = namen[d[1]].ObjectId;
                    e.Laag = laag;
                    model.Add(e);
                }
                catch (Exception e) { Console.WriteLine(regel + ": " + e.GetType().Name + ": " + e.Message); }
            }
            Console.WriteLine($"{bestand}: {model.Count} elementen, {Stijlen.Count} stijlen, lagen {string.Join(", ", LagenForm.VerzamelLagen(model).Select(l => l.Naam))}");
            return model;
        }

        static void Bewaar(Dh2DMapper.Dh2DMapper mapper, string map, string naam)
        {
            // ToonModel renders into a new bitmap returned through the out parameter, using the
            // mapper's current zoom, selection and layers.
            mapper.ToonModel(out Bitmap beeld);
            beeld.Save(Path.Combine(map, naam));
            Console.WriteLine($"{naam}: {beeld.Width}x{beeld.Height}, zoom {mapper.Zoom:0.####}, centrum {P(mapper.Centrum)}, {Inkt(beeld)} getekende pixels");
        }

        static void Viewer(DhGe2DModel model, DhGeDefinities stijlen, string map)
        {
            var form = new Form { ClientSize = new Size(640, 440) };
            var viewer = new Dh2DViewer.Dh2DViewer { Dock = DockStyle.Fill, AchtergrondKleur = Color.White, SelectieKleur = Color.Orange };
            form.Controls.Add(viewer);
            form.Show();
            viewer.Model = model;
            viewer.AfbeeldDefinities = stijlen;
            viewer.ZetZoomGeheel();
            viewer.ToonModel();
            viewer.SelectieVeranderd += (s, e) => Console.WriteLine($"viewer: selectie veranderd, {e.Selectie.Count} element(en)");
            // The private drawing control is taken by reflection. Sleep sends mouse events to it
            // and Toon paints it.
            var gdi = (Control)typeof(Dh2DViewer.Dh2DViewer).GetField("gdictrlAanzicht", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewer);
            // Pending window messages are handled here before the control's size is read and the
            // first image is drawn.
            Application.DoEvents();
            Toon(viewer, gdi, map, "viewer.png");
            int w = gdi.ClientSize.Width, h = gdi.ClientSize.Height;
            viewer.Tools.MuisModus = MuisModi.Zoomen;
            // This drags over the middle half. On a 640 by 400 surface, for example, it runs from
            // (160,100) to (480,300).
            Sleep(gdi, new Point(w / 4, h / 4), new Point(3 * w / 4, 3 * h / 4));
            Toon(viewer, gdi, map, "viewer_zoom.png");
            viewer.Tools.MuisModus = MuisModi.Verschuiven;
            // The pan drag moves 100 pixels to the right from the centre.
            Sleep(gdi, new Point(w / 2, h / 2), new Point(w / 2 + 100, h / 2));
            Toon(viewer, gdi, map, "viewer_pan.png");
            // The zoom is reset so the selection rectangle covers the left half of the whole
            // model. The rectangle stays one or two pixels inside the edges.
            viewer.ZetZoomGeheel();
            viewer.Tools.MuisModus = MuisModi.Selecteren;
            Sleep(gdi, new Point(1, 1), new Point(w / 2, h - 2));
            Toon(viewer, gdi, map, "viewer_selectie.png");
            // The layer dialog is modal: a timer leaves the last layer out and presses OK.
            var timer = new Timer { Interval = 200 };
            // The timer ticks every 200 ms until the dialog exists, then stops itself, so the
            // dialog is handled only once.
            timer.Tick += (s, e) =>
            {
                var dialoog = Application.OpenForms.OfType<LagenForm>().FirstOrDefault();
                if (dialoog == null) return;
                timer.Stop();
                // The dialog's controls are found by name. The last layer in the list is
                // unchecked.
                var lijst = (CheckedListBox)dialoog.Controls["clbLijst"];
                Console.WriteLine("lagen-dialoog: " + string.Join(", ", Enumerable.Range(0, lijst.Items.Count).Select(i => lijst.Items[i] + (lijst.GetItemChecked(i) ? " [x]" : " [ ]"))));
                lijst.SetItemChecked(lijst.Items.Count - 1, false);
                ((Button)dialoog.Controls["btnOK"]).PerformClick();
            };
            timer.Start();
            // The menu item is found by its text, and First throws if it is absent.
            var lagenItem = viewer.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "Lagen...");
            // This returns only after the timer presses OK, so the next line sees the changed
            // layers.
            lagenItem.PerformClick();
            Console.WriteLine("viewer: zichtbare lagen " + string.Join(", ", viewer.Lagen.Select(l => l.Naam)));
            Toon(viewer, gdi, map, "viewer_lagen.png");
            form.Close();
        }

        /// <summary>Sleept met de linkermuisknop van Van naar Tot, zoals de muis dat doet.</summary>
        static void Sleep(Control gdi, Point van, Point tot)
        {
            // The protected On* methods of the drawing control are invoked by reflection, so its
            // own mouse handlers run as they would for real input.
            Action<string, Point> muis = (naam, p) => typeof(Control).GetMethod(naam, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(gdi, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
            muis("OnMouseDown", van);
            gdi.Capture = true;
            // Four intermediate moves are sent, using integer division. From (160,100) to
            // (480,300) they are (240,150), (320,200), (400,250) and (480,300).
            for (int i = 1; i <= 4; i++)
                muis("OnMouseMove", new Point(van.X + (tot.X - van.X) * i / 4, van.Y + (tot.Y - van.Y) * i / 4));
            gdi.Capture = false;
            muis("OnMouseUp", tot);
            // The redraws caused by the drag are processed before the caller saves an image.
            Application.DoEvents();
        }

        static void Toon(Dh2DViewer.Dh2DViewer viewer, Control gdi, string map, string naam)
        {
            // The bitmap matches the control's size and is cleared to white, so Inkt counts only
            // what Teken draws.
            var beeld = new Bitmap(gdi.ClientSize.Width, gdi.ClientSize.Height);
            using (Graphics g = Graphics.FromImage(beeld))
            {
                g.Clear(Color.White);
                ((GDIViewControl.GDIViewControl)gdi).Teken(g);
            }
            beeld.Save(Path.Combine(map, naam));
            Console.WriteLine($"{naam}: zoom {viewer.Zoom:0.####}, centrum {P(viewer.Centrum)}, selectie {viewer.Selectie.Count}, {Inkt(beeld)} getekende pixels");
        }

        static int Inkt(Bitmap b)
        {
            // Counts every pixel whose ARGB differs from opaque white. This is one GetPixel call
            // per pixel, or 240000 for 600 by 400.
            int n = 0;
            for (int x = 0; x < b.Width; x++)
                for (int y = 0; y < b.Height; y++)
                    if (b.GetPixel(x, y).ToArgb() != Color.White.ToArgb()) n++;
            return n;
        }

        static DhGePunt Punt(string s)
        {
            // Parses "x,y" with invariant culture and sets z to 0, ignoring any third value. For
            // example, "3.5,2" gives (3.5,2,0).
            double[] c = s.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new DhGePunt(c[0], c[1], 0);
        }
        /// <summary>
        /// Uses at most one decimal place, so (12.34,5) prints as "(12.3,5)".
        /// </summary>
        static string P(DhGePunt p) { return string.Format(CultureInfo.InvariantCulture, "({0:0.#},{1:0.#})", p.x, p.y); }
    }
}
